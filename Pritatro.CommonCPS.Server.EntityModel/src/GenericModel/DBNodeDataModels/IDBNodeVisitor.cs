/*
 * Visitor callbacks for a tree of Record and RefSet nodes, with a Begin call and an End call for
 * each node type.
 */
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    public interface IDBNodeVisitor
    {
        void VisitRecord_Begin(Record record);

        void VisitRefSet_Begin(RefSet refSet);

        void VisitRefSet_End(RefSet refSet);

        void VisitRecord_End(Record record);
    }
}
