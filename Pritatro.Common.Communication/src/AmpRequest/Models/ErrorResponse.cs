/*
 * Body of a 400 reply, which HttpAmpMessageBase folds into its error message.
 */
using System.Collections.Generic;

namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class ErrorResponse
    {
        public string Message { get; set; }
        public IReadOnlyList<string> Errors { get; set; }
    }
}
