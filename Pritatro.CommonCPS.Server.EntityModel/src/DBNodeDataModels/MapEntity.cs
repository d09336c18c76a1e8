/*
 * Describes one stored link between a parent and a child, each named by UUID and a type name,
 * together with the link's navigation field, relation type, order and checksum.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.ComponentModel.DataAnnotations;

namespace Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels
{
    public class MapEntity
    {
        [Key]
        public int Id { get; set; }
        public Guid ParentUUID { get; set; }
        public Guid ChildUUID { get; set; }
        [MaxLength(200)]
        public string ParentType { get; set; }
        [MaxLength(200)]
        public string ChildType { get; set; }
        [MaxLength(400)]
        public string NaviFieldName { get; set; }
        public RelationType RelationType { get; set; }
        public int Order { get; set; }
        public string Checksum { get; set; }

        /// <summary>
        /// New links start at Order 1 unless the caller sets another value.
        /// </summary>
        public MapEntity()
        {
            Order = 1;
        }
    }
}
