/*
 * Keeps the last contact time read from an APX radio, linked through the Radio navigation
 * property.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class RadioActivityData : IEntity
    {
        /// <summary>
        /// Nothing is set here, so both the radio link and LastContactTime start null.
        /// </summary>
        public RadioActivityData()
        {
        }

        #region Navigation Properties

        [DataMember]
        public virtual APXRadio Radio { get; set; }
        #endregion

        #region Write-only Properties
        /// <summary>
        /// Date/Time read from radio
        /// </summary>
        [DataMember]
        public DateTime? LastContactTime { get; set; }
        #endregion

    }
}
