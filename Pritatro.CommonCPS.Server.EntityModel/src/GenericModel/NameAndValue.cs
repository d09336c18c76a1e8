/*
 * Pairs a name with a value of any type and a flag saying whether the value is to be localized.
 * Name and the flag serialize as XML attributes.
 */
using System;
using System.Xml.Serialization;
namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    public class NameAndValue
    {
        private NameAndValue()
        {
        }

        /// <summary>
        /// Leaves ValueShallLocalize false.
        /// </summary>
        public NameAndValue(String Name, object value) : this(Name, value, false) { }
        public NameAndValue(String Name, object value, bool valueShallLocalize)
        {
            this.Name = Name;
            this.Value = value;
            this.ValueShallLocalize = valueShallLocalize;
        }

        [XmlAttribute]
        public String Name { get; set; }
        public object Value { get; set; }
        [XmlAttribute]
        public bool ValueShallLocalize { get; set; }
    }
}
