/*
 * Filter criteria for listing compatible configurations. The constructor sets the strings to
 * empty, the mandatory set list to an empty list and NeedPortableOrMobile to None, so unset
 * criteria are empty rather than null.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System;
using System.Collections.Generic;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ParameterClasses
{
    public class FilterParameter_OfListCompatibleConfiguration
    {

        public FilterParameter_OfListCompatibleConfiguration()
        {
            NeedPortableOrMobile = PortableOrMobileEnum.None;
            ModelNumber = string.Empty;
            FlashCode = string.Empty;
            MandatorySetsList = new List<string>();
            ConfigurationName = string.Empty;
        }
        public List<string> MandatorySetsList { set; get; }

        public PortableOrMobileEnum NeedPortableOrMobile { set; get; }


        public string ModelNumber { set; get; }

        public string FlashCode { set; get; }

        public String ConfigurationName { set; get; }

    }
}
