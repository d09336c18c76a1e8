/*
 * Models an option id of one of two kinds: an ASTRO option built on ASTRO_OptionIDs, and a PCR
 * option built on PCR_CFSFeatureCode that also carries a register count and a notice. The abstract
 * base gives both kinds a resource id and an integer. It defines equality so that two definitions
 * match only when they are the same concrete type with the same integer. KnownType and XmlInclude
 * attributes let the data contract and XML serializers write either subclass wherever the base
 * type is declared, and short XML names keep the XML small.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ASTRO_OptionIDDefinition))]
    [KnownType(typeof(PCR_OptionIDDefinition))]
    [System.Xml.Serialization.XmlInclude(typeof(ASTRO_OptionIDDefinition))]
    [System.Xml.Serialization.XmlInclude(typeof(PCR_OptionIDDefinition))]
    public abstract class OptionIDDefinition:IEquatable<OptionIDDefinition>
    {
        [System.Xml.Serialization.XmlIgnore]
        public abstract string ResourceID
        {
            get;
        }

        [System.Xml.Serialization.XmlIgnore]
        public abstract int OptionInt
        {
            get;
        }

        public OptionIDDefinition()
        {

        }

        /// <summary>
        /// Compares the concrete type first, so an ASTRO and a PCR definition with the same
        /// OptionInt differ. Within one type, only OptionInt counts, so a PCR definition's count
        /// and notice play no part.
        /// </summary>
        public bool Equals(OptionIDDefinition other)
        {
            if (Object.ReferenceEquals(other, null))
            {
                return false;
            }
            if (this.GetType() == other.GetType())
            {
                if (this.OptionInt == other.OptionInt)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var o = obj as OptionIDDefinition;
            if(o== null)
            {
                return false;
            }
            return this.Equals(o);
        }

        /// <summary>
        /// Hashes the integer alone, so equal definitions share a hash. Definitions of the two
        /// kinds with the same integer also collide, and equality then tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return this.OptionInt.GetHashCode();
        }

        /// <summary>
        /// Handles null on either side before calling Equals: two nulls are equal, and a single
        /// null is not.
        /// </summary>
        public static bool operator==(OptionIDDefinition a ,OptionIDDefinition b)
        {
            if(Object.ReferenceEquals(a,b))
            {
                return true;
            }

            if(Object.ReferenceEquals(a,null) || Object.ReferenceEquals(b,null))
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(OptionIDDefinition a, OptionIDDefinition b)
        {
            return !(a==b);
        }
    }

    [Serializable]
    [DataContract]
    [System.Xml.Serialization.XmlType("AO")]
    public class ASTRO_OptionIDDefinition : OptionIDDefinition
    {
        /// <summary>
        /// Written as attribute v in XML, under the short element type name AO.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlAttribute("v")]
        public ASTRO_OptionIDs OptionID
        {
            get;
            set;
        }


        public ASTRO_OptionIDDefinition()
        {

        }
        public ASTRO_OptionIDDefinition(ASTRO_OptionIDs OptionID)
        {
            this.OptionID = OptionID;
        }

        /// <summary>
        /// Enum.TryParse accepts a member name, case sensitive, or a numeric string, and a number
        /// is accepted even when no member has that value. Null or any other text throws
        /// ArgumentException.
        /// </summary>
        public ASTRO_OptionIDDefinition(string String_OptionID)
        {
            ASTRO_OptionIDs OpID;
            if (!Enum.TryParse(String_OptionID, out OpID))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,"Cannot parse Enum {0} from String_OptionID {1}", "ASTRO_OptionIDs", String_OptionID));
            }
            this.OptionID = OpID;
        }

        public override string ResourceID
        {
            get
            {
                // Gives the member name, or the number as text when the value has no named member.
                return this.OptionID.ToString();
            }
        }

        public override int OptionInt
        {
            get
            {
                return (int)this.OptionID;
            }
        }
    }


    [Serializable]
    [DataContract]
    [System.Xml.Serialization.XmlType("PO")]
    public class PCR_OptionIDDefinition:OptionIDDefinition
    {
        [DataMember]
        [System.Xml.Serialization.XmlAttribute("v")]
        public PCR_CFSFeatureCode OptionID
        {
            get;
            set;
        }


        public PCR_OptionIDDefinition()
        {

        }

        /// <summary>
        /// OptionNotice may be left null, and OptionRegisterCount starts at 0.
        /// </summary>
        public PCR_OptionIDDefinition(PCR_CFSFeatureCode OptionID,string OptionNotice=null)
        {
            this.OptionID = OptionID;
            this.OptionNotice = OptionNotice;
        }

        public PCR_OptionIDDefinition(string String_OptionID, string OptionNotice = null)
        {
            PCR_CFSFeatureCode OpID;
            if (!Enum.TryParse(String_OptionID, out OpID))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Cannot parse Enum {0} from String_OptionID {1}", "PCR_CFSFeatureCode", String_OptionID));
            }
            this.OptionID = OpID;
            this.OptionNotice = OptionNotice;
        }

        [DataMember]
        [System.Xml.Serialization.XmlAttribute("c")]
        public int OptionRegisterCount
        {
            
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize methods by naming convention. A count of 0 leaves
        /// attribute c out of the XML, and a missing attribute reads back as 0.
        /// </summary>
        public bool ShouldSerializeOptionRegisterCount()
        {
            return OptionRegisterCount != 0;
        }

        [DataMember]
        [System.Xml.Serialization.XmlAttribute("n")]
        public string OptionNotice
        {
            get;
            set;
        }

        /// <summary>
        /// A null, empty or whitespace-only notice leaves attribute n out, and such a notice reads
        /// back as null.
        /// </summary>
        public bool ShouldSerializeOptionNotice()
        {
            return !string.IsNullOrWhiteSpace(OptionNotice);
        }

        public override string ResourceID
        {
            get
            {
                return this.OptionID.ToString();
            }
        }

        public override int OptionInt
        {
            get
            {
                return (int)this.OptionID;
            }
        }
    }
}
