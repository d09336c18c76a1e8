/*
 * Gives IDBNodeVisitor implementers empty virtual begin and end hooks for records and ref sets, so
 * a subclass overrides only the callbacks it needs.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    public abstract class DBNodeVisitorBase : IDBNodeVisitor
    {
        public virtual void VisitRecord_Begin(Record record)
        {
        }
        public virtual void VisitRefSet_Begin(RefSet refSet)
        {
        }
        public virtual void VisitRefSet_End(RefSet refSet)
        {
        }
        public virtual void VisitRecord_End(Record record)
        {
        }
    }
}
