using System;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Names the entity field a summary property is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SummaryFieldDefinitionAttribute : Attribute
    {
        public SummaryFieldDefinitionAttribute(string fieldName, Type entity)
        {
            FieldName = fieldName;
            Entity = entity;
        }

        public string FieldName { get; }

        public Type Entity { get; }
    }
}
