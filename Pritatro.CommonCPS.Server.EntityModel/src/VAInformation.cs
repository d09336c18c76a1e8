/*
 * Value-added information: a type, name and URL. The PCR subclass adds nothing, and the APX
 * subclass adds a Duration.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel {
    public class VAInformation {
        public VAType VAType { get; set; }
        public string VAName { get; set; }
        public string URL { get; set; }
    }

    public class PCRVAInformation : VAInformation {
    }

    public class APXVAInformation : VAInformation {
        public int Duration { get; set; }
    }
}
