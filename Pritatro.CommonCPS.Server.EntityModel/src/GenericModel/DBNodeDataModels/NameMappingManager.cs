/*
 * Maps field names between BLL names and RM names for each set type, using set metadata read once
 * from an embedded XML resource. On first access, Instance runs initialize, which opens the
 * resource named by SetInfo.EmResPath from the assembly of Configuration.
 * SetInfoUtils.GetAllSetInfo parses each Set element and its Field elements into SetInfo objects,
 * and initialize keys them by SetType. Each SetInfo builds its forward lookup (BLL name to
 * FieldInfo) and its reverse lookup (RM name to FieldInfo) the first time either is used. When a
 * set type or a field is unknown, the lookup returns a FieldInfo with the same name on both sides
 * and no encryption, so the map methods never return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Pritatro.Common.CommonLib;
using System.Xml.Linq;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    /// <summary>
    /// The private constructor means Instance is the only way to get an object.
    /// </summary>
    public sealed class NameMappingManager
    {
        /// <summary>
        /// Keyed by SetType and filled once in initialize, then only read. GetAllSetInfo already
        /// merges repeated set types, so ToDictionary meets each key only once and does not throw.
        /// </summary>
        private Dictionary<string, SetInfo> setInfoDic;

        private NameMappingManager()
        {
        }

        private static NameMappingManager initialize()
        {
            var mananger = new NameMappingManager();

            // The stream is disposed as soon as parsing finishes; the parsed SetInfo objects keep
            // all the data.
            using (var stream = EmbeddedResourceManager.GetStream(typeof(Configuration).Assembly, SetInfo.EmResPath))
            {
                mananger.setInfoDic = SetInfoUtils.GetAllSetInfo(stream)
                                                    .ToDictionary(k => k.SetType, v => v);
            }

            return mananger;
        }

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory is thread-safe by default, so initialize runs at most
        /// once even when several threads touch Instance first. If initialize throws, the exception
        /// is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<NameMappingManager> lazy = new Lazy<NameMappingManager>(() => initialize());

        public static NameMappingManager Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// Get Field , from config file, or BLL to Radio Mapping
        /// </summary>
        public FieldInfo GetForwardMap(string SetType, string FieldName)
        {
            FieldInfo result = null;
            // For an unknown set type, GetForwardMap("X", "Name") returns a new FieldInfo with
            // BLLFieldName and RMFieldName both "Name". For a known set, SetInfo supplies the
            // entry or the same kind of fallback. A FieldInfo found in the map is the cached
            // instance, so changing it changes later lookups.
            SetInfo setInfo = GetSetInfo(SetType);
            if (setInfo != null)
            {
                result = setInfo.GetForwardMap(FieldName);
            }
            else
            {
                result = new FieldInfo
                {
                    BLLFieldName = FieldName,
                    RMFieldName = FieldName,
                    IsNeedToEncrypt = false
                };
            }
            return result;
        }

        /// <summary>
        /// Get Field , from config file, or Radio to BLL Mapping
        /// </summary>
        public FieldInfo GetReverseMap(string SetType, string FieldName)
        {
            FieldInfo result = null;

            // Same pattern as GetForwardMap, but it looks up by RM name; unknown sets or fields
            // fall back to a FieldInfo with the same name on both sides.
            SetInfo setInfo = GetSetInfo(SetType);
            if (setInfo != null)
            {
                result = setInfo.GetReverseMap(FieldName);
            }
            else
            {
                result = new FieldInfo
                {
                    BLLFieldName = FieldName,
                    RMFieldName = FieldName,
                    IsNeedToEncrypt = false
                };
            }

            return result;
        }

        /// <summary>
        /// Get Sets Info from config file
        /// </summary>
        public SetInfo GetSetInfo(string SetType)
        {
            // A null SetType throws ArgumentNullException from the dictionary. A missing key
            // returns null, which the two map methods treat as an unknown set.
            if (setInfoDic.ContainsKey(SetType))
            {
                return setInfoDic[SetType];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets all shared sets from config file.
        /// </summary>
        public List<string> ListAllSharedSets()
        {
            // GetAllSetInfo stores Shareable lower-cased, so this upper-case compare accepts
            // "true" in any casing. A set without the attribute has null and is left out.
            return (from item in setInfoDic
                    where item.Value.Shareable != null && item.Value.Shareable.ToUpperInvariant() == "TRUE"
                    select item.Value.SetType).ToList();
        }
    }

    /// <summary>
    /// Parse BLLMetaData.xml to memory.
    /// </summary>
    public static class SetInfoUtils
    {
        public static List<SetInfo> GetAllSetInfo(Stream inputStream)
        {
            // Keyed by SetType, so Set elements that repeat a SetType add their fields to the
            // first SetInfo; SetAlias and Shareable come only from the first occurrence.
            var setInfos = new Dictionary<string, SetInfo>();

            // A stream that can't be read gives an empty list, not an error.
            if (inputStream.CanRead)
            {
                var root = XElement.Load(inputStream);
                // Descendants finds Set elements at any depth under the root, not only its direct
                // children.
                var sets = root.Descendants("Set");
                foreach (var set in sets)
                {
                    // A Set without a SetType attribute throws NullReferenceException here.
                    string setType = set.Attribute("SetType").Value;

                    XAttribute tmpAttribute = set.Attribute("SetAlias");
                    // A missing or empty SetAlias becomes string.Empty, never null.
                    string setAlias = tmpAttribute != null && !string.IsNullOrEmpty(tmpAttribute.Value) ? tmpAttribute.Value : string.Empty;

                    tmpAttribute = set.Attribute("Shareable");
                    // A missing or whitespace Shareable stays null; otherwise it is lower-cased,
                    // e.g. "True" becomes "true".
                    string shareable = tmpAttribute != null && !string.IsNullOrWhiteSpace(tmpAttribute.Value) ? tmpAttribute.Value.ToLowerInvariant() : null;

                    SetInfo setInfo = null;

                    if (!setInfos.TryGetValue(setType, out setInfo))
                    {
                        setInfo = new SetInfo { SetType = setType, SetAlias = setAlias, Shareable = shareable };
                        setInfos.Add(setType, setInfo);
                    }

                    // Descendants also picks up Field elements nested deeper inside this Set.
                    var fields = set.Descendants("Field");
                    foreach (var field in fields)
                    {
                        // The three required attributes must exist: a missing one throws
                        // NullReferenceException. IsNeedToEncrypt must read true or false in any
                        // casing, or bool.Parse throws FormatException.
                        var fieldInfo = new FieldInfo
                        {
                            BLLFieldName = field.Attribute("BLLFieldName").Value,
                            RMFieldName = field.Attribute("RMFieldName").Value,
                            IsNeedToEncrypt = bool.Parse(field.Attribute("IsNeedToEncrypt").Value)
                        };

                        // IsLocked is optional: when it is absent or unparsable, the property
                        // keeps its default of false.
                        tmpAttribute = field.Attribute("IsLocked");
                        bool result = false;
                        if (tmpAttribute != null && bool.TryParse(tmpAttribute.Value, out result))
                        {
                            fieldInfo.IsLocked = result;
                        }

                        // IsMoved follows the same rule: absent or unparsable leaves it false.
                        tmpAttribute = field.Attribute("IsMoved");
                        bool moved = false;
                        if (tmpAttribute != null && bool.TryParse(tmpAttribute.Value, out moved))
                        {
                            fieldInfo.IsMoved = moved;
                        }

                        // Add throws ArgumentException if one SetType repeats a BLLFieldName,
                        // including across merged Set elements.
                        setInfo.FieldInfos.Add(fieldInfo.BLLFieldName, fieldInfo);
                    }
                }
            }

            return setInfos.Values.ToList();
        }
    }

    public class SetInfo
    {
        /// <summary>
        /// The manifest name of the embedded XML resource that initialize reads.
        /// </summary>
        public const string EmResPath = "Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels.BLLMetaData.xml";
        public string SetType { set; get; }

        public string SetAlias { set; get; }

        /// <summary>
        /// Filled by GetAllSetInfo through the internal setter's assembly. Each key is the field's
        /// BLLFieldName.
        /// </summary>
        public Dictionary<String, FieldInfo> FieldInfos { get; internal set; }

        public string Shareable { set; get; }


        /// <summary>
        /// Both maps are built from FieldInfos on the first lookup; FieldInfos entries added after
        /// that are not in them.
        /// </summary>
        private Dictionary<string, FieldInfo> forwardMap;
        private Dictionary<string, FieldInfo> reverseMap;
        /// <summary>
        /// v_isInitialized is checked inside the lock so only one thread builds the maps;
        /// isInitialized is the check made before taking the lock.
        /// </summary>
        private volatile bool v_isInitialized = false;
        private bool isInitialized = false;

        /// <summary>
        /// forwardMap Get Field , from config file, or BLL to Radio Mapping
        /// </summary>
        public FieldInfo GetForwardMap(string BLLFieldName)
        {
            if (!this.isInitialized)
            {
                initialized();
            }

            FieldInfo result = null;

            // An unknown BLL name falls back to a FieldInfo with the same name on both sides:
            // GetForwardMap("Alias") with no entry returns BLLFieldName and RMFieldName both
            // "Alias".
            if (!forwardMap.TryGetValue(BLLFieldName, out result))
            {
                result = new FieldInfo
                {
                    BLLFieldName = BLLFieldName,
                    RMFieldName = BLLFieldName,
                    IsNeedToEncrypt = false
                };
            }

            return result;
        }

        /// <summary>
        /// reverseMap Get Field , from config file, or Radio to BLL Mapping
        /// </summary>
        public FieldInfo GetReverseMap(string RMFieldName)
        {
            if (!this.isInitialized)
            {
                initialized();
            }

            FieldInfo result = null;

            // If two fields share one RMFieldName, the reverse map keeps only one of them, so a
            // reverse lookup of that name returns the one written last.
            if (!reverseMap.TryGetValue(RMFieldName, out result))
            {
                result = new FieldInfo
                {
                    BLLFieldName = RMFieldName,
                    RMFieldName = RMFieldName,
                    IsNeedToEncrypt = false,
                };
            }

            return result;
        }

        public SetInfo()
        {
            this.FieldInfos = new Dictionary<string, FieldInfo>();
        }

        /// <summary>
        /// Builds both maps from FieldInfos. The forward map has exactly one entry per field,
        /// because its keys come from FieldInfos' own keys. In the reverse map, a later field with
        /// a repeated RMFieldName overwrites the earlier entry through the indexer instead of
        /// throwing.
        /// </summary>
        private void initialized()
        {
            lock (this)
            {
                if (!this.v_isInitialized)
                {
                    this.forwardMap = new Dictionary<string, FieldInfo>();
                    this.reverseMap = new Dictionary<string, FieldInfo>();

                    foreach (var field in FieldInfos.Values)
                    {
                        forwardMap[field.BLLFieldName] = field;
                        reverseMap[field.RMFieldName] = field;
                    }

                    // Both flags are set only after both maps are filled, so a thread that sees
                    // them set finds complete maps.
                    this.v_isInitialized = true;
                    this.isInitialized = true;
                }
            }
        }
    }

    public class FieldInfo
    {
        public string BLLFieldName { set; get; }
        public string RMFieldName { set; get; }
        /// <summary>
        /// Fallback entries built by the lookups always have this set to false.
        /// </summary>
        public bool IsNeedToEncrypt { set; get; }

        /// <summary>
        /// This field is only indicate whether the field is locked in web or not.
        /// It is not to judge whether can locked or not. IsLockable is result.
        /// </summary>
        public bool IsLocked { set; get; }
        /// <summary>
        /// Set only from the optional IsMoved attribute; false when the attribute is absent.
        /// </summary>
        public bool IsMoved { set; get; }
    }
}
