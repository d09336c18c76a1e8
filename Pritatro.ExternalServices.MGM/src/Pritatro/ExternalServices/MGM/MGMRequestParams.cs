/*
 * Holds the values sent in requests: a single member id, or a group's id, display name, subject
 * and member list. The properties are get-only, so the constructor fixes each instance.
 */
using System.Collections.Generic;

namespace Pritatro.ExternalServices.MGM
{
    /// <summary>
    /// Wraps one id so that it serializes as an object with a memberId field.
    /// </summary>
    public struct MemberId
    {
        public string memberId { get; set; }

        public MemberId(string Id)
        {
            this.memberId = Id;
        }
    }

    public class MGMRequestParams : IMGMRequestParams
    {
        public string MemberId { get; }

        public string GroupId { get; }

        public string DisplayName { get; }

        public string Subject { get; }

        public List<MemberId> Members { get; }


        /// <summary>
        /// Only MemberId is set; all group properties stay null.
        /// </summary>
        public MGMRequestParams(string sMemberId)
        {
            this.MemberId = sMemberId;
        }
        public MGMRequestParams(string groupGroupId, string groupDisplayName, string groupSubject, List<MemberId> radioIds)
        {
            GroupId = groupGroupId;
            DisplayName = groupDisplayName;
            Subject = groupSubject;
            Members = radioIds;
        }
    }
    public interface IMGMRequestParams
    {
        string MemberId { get; }
        string GroupId { get; }
        string DisplayName { get; }
        string Subject { get; }
        List<MemberId> Members { get; }
    }
}
