/*
 * Tags a property with a record set name, a field name, a DataUsage and a PACType. AllowMultiple
 * lets one property carry several such tags.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.DefineAttributes
{
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ForBLNodeAttribute : Attribute
    {
        private DataUsage dataUsage;
        private string recSetName;
        private string _ChildItemName;
        private PACType _PAC;

        public DataUsage DataUsage
        {
            get
            {
                return dataUsage;
            }

            private set
            {
                dataUsage = value;
            }
        }

        public string RecSetName
        {
            get
            {
                return recSetName;
            }

            private set
            {
                recSetName = value;
            }
        }

        /// <summary>
        /// fieldID
        /// </summary>
        public string ChildItemName
        {
            get
            {
                return _ChildItemName;
            }

            private set
            {
                _ChildItemName = value;
            }
        }

        public PACType PAC
        {
            get
            {
                return _PAC;
            }

            // PAC is the only property with a public setter, so it can also be given as a named
            // argument where the attribute is applied.
            set
            {
                _PAC = value;
            }
        }

        /// <summary>
        /// Private, so the attribute can only be applied with at least the record set and field
        /// names.
        /// </summary>
        private ForBLNodeAttribute()
        {
        }

        /// <summary>
        /// Without explicit values, DataUsage defaults to READWRITE and PAC to UNRESTRICT. The
        /// fieldID argument is stored as ChildItemName.
        /// </summary>
        public ForBLNodeAttribute(
            string recSetName,
            string fieldID,
            DataUsage dataUsage = DataUsage.READWRITE,
            PACType pac = PACType.UNRESTRICT)
        {
            RecSetName = recSetName;
            ChildItemName = fieldID;
            DataUsage = dataUsage;
            PAC = pac;
        }
    }
}
