/*
 * Options for selecting an MVO: product family, version, product identifier, model number and
 * region, plus two option collections. The constructor creates both collections so that neither is
 * null until a caller replaces it.
 */
using System;
using System.Xml.Serialization;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace Pritatro.CommonCPS.Server.EntityModel {
    public class SelectMVOArguments {
        public ProductFamily CurrentProductFamily { get; set; }

        public string Version { get; set; }

        public string ProductIdentifier { get; set; }

        public string ModelNumber { get; set; }

        /// <summary>
        /// Both collections start empty, so callers can add to them without a null check.
        /// </summary>
        public SelectMVOArguments() {
            Options = new OptionsCollection();
            AppOptions = new OptionsCollection();
        }

        public OptionsCollection Options { get; set; }

        public OptionsCollection AppOptions { get; set; }

        public RegionName Region { get; set; }
    }
}
