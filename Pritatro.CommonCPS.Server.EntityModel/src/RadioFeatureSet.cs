/*
 * Radio feature row with id, parent, capacity, status and visibility that takes part in visitor
 * dispatch through IRadioFeature.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class RadioFeatureSet:IRadioFeature
    {
        public int FeatureID { get; set; }
        public int? DisplayParentFeatureID { get; set; }
        public string FeatureName { get; set; }
        public int FeatureCapacityCount { get; set; }
        public string FeatureNotice { get; set; }
        public RadioFeatureStatus Status { get; set; }
        public string ErrorMessage { get; set; }
        public bool Visible { get; set; }

        public void Accept(IRadioFeatureVisitor visitor)
        {
            // Passing this calls the visitor's Visit overload that fits RadioFeatureSet, chosen
            // when this class compiles.
            visitor.Visit(this);
        }
    }
}
