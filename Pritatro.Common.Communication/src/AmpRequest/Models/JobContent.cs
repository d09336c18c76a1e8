/*
 * Job payload: the number of user deferrals allowed and the file descriptions.
 */
using System.Collections.Generic;

namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class JobContent
    {
        public int UserDefersAllowed { get; set; }
        public List<FileDescription> Files { get; set; }
    }
}
