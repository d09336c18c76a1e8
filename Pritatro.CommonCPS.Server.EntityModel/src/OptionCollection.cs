/*
 * Holds a list of option entries and converts it to XML and radio features. OptionDesItem is one
 * option: a tag, an id, a product family, a status and a visibility flag. Defaults are left out of
 * the XML and restored by the constructor. OptionsCollection serializes the list through the
 * shared zipped-XML helper. On reading, it falls back to an embedded XSLT that rewrites older XML
 * before deserializing. It also turns each option into a RadioFeature and offers lookups by option
 * number, which compare OptionID.OptionInt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Common;
using Pritatro.CommonCPS.CommonContract;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using System.IO;
using System.Xml.Xsl;
using System.Text;
using System.Reflection;
using Pritatro.CommonCPS.Server;

namespace Pritatro.CommonCPS.Server.EntityModel {

    /// <summary>
    /// One option. XML names are shortened to t, ID, s, v and f to keep the serialized text small.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OptionDesItem {

        /// <summary>
        /// These defaults match the values that ShouldSerializeOptionStatus and
        /// ShouldSerializeVisible leave out, so an omitted attribute reads back as New or visible.
        /// </summary>
        private OptionDesItem() {
            Visible = true;
            OptionStatus = OptionStatusEnum.New;
        }

        public OptionDesItem(string OptionTag, OptionIDDefinition OptionID, ProductFamily productFamily)
            : this() {
            this.OptionTag = OptionTag;
            this.OptionID = OptionID;
            this.OptionProductFamily = productFamily;
        }

        [DataMember]
        [XmlAttribute("t")]
        public string OptionTag { get; set; }

        [DataMember]
        [XmlElement("ID")]
        public OptionIDDefinition OptionID { get; set; }

        /// <summary>
        /// Neither XmlIgnore nor a missing DataMember lets this value survive either serializer, so
        /// it must be set again after reading.
        /// </summary>
        [XmlIgnore]
        public OptionIDDefinition ParentOptionID { get; set; }

        [DataMember]
        [XmlAttribute("s")]
        public OptionStatusEnum OptionStatus { get; set; }

        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize pattern. A New option writes no "s" attribute,
        /// while a Removed or Locked one writes it.
        /// </summary>
        public bool ShouldSerializeOptionStatus() {
            return OptionStatus != OptionStatusEnum.New;
        }

        [DataMember]
        [XmlAttribute("v")]
        public bool Visible { get; set; }

        /// <summary>
        /// The "v" attribute is written only for hidden options.
        /// </summary>
        public bool ShouldSerializeVisible() {
            return !Visible;
        }

        [DataMember]
        [XmlAttribute("f")]
        public ProductFamily OptionProductFamily { get; set; }

        /// <summary>
        /// Every status except Locked counts as editable, Removed included.
        /// </summary>
        [XmlIgnore]
        public bool Editable {
            get { return OptionStatus != OptionStatusEnum.Locked; }
        }

        /// <summary>
        /// Only Locked and New count as active; Removed and any other status do not.
        /// </summary>
        [XmlIgnore]
        public bool IsActive {
            get {
                return OptionStatus == OptionStatusEnum.Locked || OptionStatus == OptionStatusEnum.New;
            }
        }
    }

    /// <summary>
    /// Serialized as element "Os", with each option as a child "O".
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlType("Os")]
    public class OptionsCollection {

        /// <summary>
        /// Starts with an empty list, so the lookups work on a new collection.
        /// </summary>
        public OptionsCollection() {
            OptionsList = new List<OptionDesItem>();
        }

        [DataMember]
        [XmlElement("O")]
        public List<OptionDesItem> OptionsList { get; set; }

        /// <summary>
        /// The counterpart of DeserializeFromXML, which tries this zipped format first.
        /// </summary>
        public string SerializeToXML() {
            return Serializer.Serialize_ToXMLZipString(this);
        }

        /// <summary>
        /// Any exception from the zipped read, whatever the cause, falls back to the older-format
        /// path. Errors on that path are not caught here.
        /// </summary>
        public static OptionsCollection DeserializeFromXML(string xmlString) {
            try {
                return Serializer.Deserialize_FromXMLZipString(xmlString, typeof(OptionsCollection)) as OptionsCollection;
            } catch {
                return DeserializeFromXMLBackward(xmlString);
            }
        }



        /// <summary>
        /// Loads the text as plain XML, rewrites it with the XSLT embedded in this assembly into
        /// the current shape, and then deserializes the result as a plain XML string. If the
        /// resource is missing, XmlReader.Create receives null and throws.
        /// </summary>
        private static OptionsCollection DeserializeFromXMLBackward(string xmlString) {
            XmlDocument originalDoc = new XmlDocument();
            originalDoc.LoadXml(xmlString);

            StringBuilder backwardBuilder = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Encoding = Encoding.UTF8;
            writerSettings.Indent = true;
            // The transform writes into a StringBuilder, so the output is indented text without an
            // XML declaration.
            writerSettings.OmitXmlDeclaration = true;


            using (XmlWriter xWriter = XmlWriter.Create(backwardBuilder, writerSettings)) {
                XslCompiledTransform xlstTransform = new XslCompiledTransform();

                var thisAsm = Assembly.GetExecutingAssembly();
                using (Stream resourceFileStream = thisAsm.GetManifestResourceStream("Pritatro.CommonCPS.Server.EntityModel.GenericModel.ApplyMVOArgs.OptionsCollectionBackward.xslt")) {
                    using (XmlReader xlRender = XmlReader.Create(resourceFileStream)) {
                        xlstTransform.Load(xlRender);
                    }
                }


                // The transform runs with no XSLT arguments.
                xlstTransform.Transform(originalDoc.CreateNavigator(), null, xWriter);

                return Serializer.Deserialize_FromXMLString(backwardBuilder.ToString(), typeof(OptionsCollection)) as OptionsCollection;
            }
        }

        /// <summary>
        /// Deserializes first, so it takes the same format fallback as DeserializeFromXML.
        /// </summary>
        public static List<RadioFeature> GetRadioFeatures(string xmlString, ProductFamily productFamily) {
            return DeserializeFromXML(xmlString).GetRadioFeatures(productFamily);
        }

        /// <summary>
        /// Builds one RadioFeature per option, in list order. Each feature gets a null first
        /// argument, Guid.Empty, the option number, and the mapped status passed twice. For
        /// example, a hidden Locked option becomes an Immutable feature with IsVisible false.
        /// </summary>
        public List<RadioFeature> GetRadioFeatures(ProductFamily productFamily) {
            List<RadioFeature> radioFeatures = new List<RadioFeature>();
            foreach (var item in OptionsList) {
                FeatureStatus featureStatus = GetFeatureStatusByOptionStatus(item.OptionStatus);
                string notice = string.Empty;
                // Only PCR option ids carry a notice; all others pass an empty string.
                if (item.OptionID is PCR_OptionIDDefinition) {
                    notice = (item.OptionID as PCR_OptionIDDefinition).OptionNotice;
                }
                var radioFeature = RadioFeature.CreateRadioFeature(null, Guid.Empty, item.OptionID.OptionInt,
                    (int)featureStatus, (int)featureStatus, false, (int)RadioFeatureDefaultMask.Tab_GroupSelectorDefaultRadioFeatureMask, 0, 0, notice);
                radioFeature.IsVisible = item.Visible;
                radioFeatures.Add(radioFeature);
            }
            return radioFeatures;
        }

        /// <summary>
        /// Removed→Disabled, Locked→Immutable, New→Editable; any other status maps to None.
        /// </summary>
        private static FeatureStatus GetFeatureStatusByOptionStatus(OptionStatusEnum OptionStatus) {
            switch (OptionStatus) {
                case OptionStatusEnum.Removed:
                    return FeatureStatus.Disabled;
                case OptionStatusEnum.Locked:
                    return FeatureStatus.Immutable;
                case OptionStatusEnum.New:
                    return FeatureStatus.Editable;
                default:
                    return FeatureStatus.None;
            }
        }
        /// <summary>
        /// Matches on both option number and product family, so the same number under another
        /// family gives false.
        /// </summary>
        public bool ContainOption(OptionDesItem option) {
            if (OptionsList == null) {
                return false;
            }
            return (OptionsList.FirstOrDefault(op => op.OptionID.OptionInt == option.OptionID.OptionInt && op.OptionProductFamily == option.OptionProductFamily) != null);
        }

        /// <summary>
        /// Matches on the option number alone, in any product family.
        /// </summary>
        public bool ContainOptionID(int optionID) {
            if (OptionsList == null) {
                return false;
            }
            return (OptionsList.FirstOrDefault(option => option.OptionID.OptionInt == optionID) != null);
        }

        /// <summary>
        /// Returns the first option with this number, or null if there is none or the list is null.
        /// </summary>
        public OptionDesItem GetOptionByID(int optionID_Int) {
            if (OptionsList == null) {
                return null;
            }
            return OptionsList.FirstOrDefault(option => option.OptionID.OptionInt == optionID_Int);
        }

        /// <summary>
        /// Compares with the == operator on the id objects, unlike the integer overload above.
        /// </summary>
        public OptionDesItem GetOptionByID(OptionIDDefinition optionID) {
            if (OptionsList == null) {
                return null;
            }
            return OptionsList.FirstOrDefault(option => option.OptionID == optionID);
        }

        /// <summary>
        /// Every value is 1. Two options with the same OptionInt throw CommonException even if
        /// their families differ. For example, ids 5, 7, 5 throw on the third item.
        /// </summary>
        public Dictionary<OptionDesItem, int> GetOptionDesItemDic() {
            var OptionDesItemDic = new Dictionary<OptionDesItem, int>();
            foreach (OptionDesItem option in OptionsList) {
                if (OptionDesItemDic.Keys.Select(existing => existing.OptionID.OptionInt).Contains(option.OptionID.OptionInt))
                    throw new CommonException("Record have duplication option");
                OptionDesItemDic.Add(option, 1);
            }
            return OptionDesItemDic;
        }

        /// <summary>
        /// True only when the list exists and holds at least one option.
        /// </summary>
        public bool IsNeedToSerialize {
            get { return OptionsList != null && OptionsList.Count > 0; }
        }
    }
}
