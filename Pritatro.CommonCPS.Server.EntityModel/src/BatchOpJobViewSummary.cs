/*
 * Adds nothing to JobSummaryViewEntity and serves only as a separate type.
 */
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class BatchOpJobViewSummary : JobSummaryViewEntity
    { 
    }
}
