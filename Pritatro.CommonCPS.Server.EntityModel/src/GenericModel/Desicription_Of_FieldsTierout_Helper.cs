/*
 * Tells whether a field is tiered out by matching its UIPropertyName, either in a list or in an
 * XML string that is first deserialized into that list. Exactly one entry must match; no match or
 * several matches throw CommonException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    public class Desicription_Of_FieldsTierout_Helper
    {
        public bool IsTieredOut(List<Desicription_Of_FieldsTierout> List_Desicription_Of_FieldsTierout, String UIPropertyName, String BLRecSetName = null)
        {
            // Where is lazy, so Count and First each walk the list. Two entries with
            // UIPropertyName "Power" give Count 2 and throw. A null list throws
            // ArgumentNullException here, and so does a string whose deserialized result fails the
            // as-cast in the other overload.
            var items = List_Desicription_Of_FieldsTierout.Where((item) => { return item.UIPropertyName == UIPropertyName; });
            if (items.Count() != 1)
            {
                throw new CommonException("Failed when query Tieredout property of field.");
            }
            return items.First().TieredOut;
        }


        public bool IsTieredOut(String string_Desicription_Of_FieldsTierout, String UIPropertyName, String BLRecSetName = null)
        {
            var List_Desicription_Of_FieldsTierout = global::Pritatro.CommonCPS.CommonContract.Serializer.Deserialize_FromXMLString(string_Desicription_Of_FieldsTierout, typeof(List<Desicription_Of_FieldsTierout>)) as List<Desicription_Of_FieldsTierout>;

            return IsTieredOut(List_Desicription_Of_FieldsTierout, UIPropertyName, BLRecSetName);
        }
    }
}
