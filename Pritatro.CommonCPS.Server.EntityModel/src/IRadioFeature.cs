using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Can be accepted by IRadioFeatureVisitor
    /// </summary>
    public interface IRadioFeature
    {
        void Accept(IRadioFeatureVisitor visitor);
    }

    /// <summary>
    /// Visitor which operate on IRadioFeature
    /// </summary>
    public interface IRadioFeatureVisitor
    {
        void Visit(RadioFeatureSet radioFeature);
    }
}
