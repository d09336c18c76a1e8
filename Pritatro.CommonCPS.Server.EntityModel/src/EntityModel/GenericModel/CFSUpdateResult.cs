using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EntityModel.GenericModel
{
	/// <summary>
	/// the concurrency feature status update result class
	/// </summary>
	[Serializable]
	[DataContract]
	public class CFSUpdateResult
	{
		/// <summary>
		/// Summary of the radio after the feature status update; it travels with the feature
		/// objects changed in the same operation.
		/// </summary>
		[DataMember]
		public RadioSummary RadioSummary { get; set; }

		[DataMember]
		public RadioFeatureObjs RadioFeatureObjs { get; set; }
	}

	/// <summary>
	/// this class would record the radio feature obj created,removed,updated in the service operation
	/// </summary>
	[Serializable]
	[DataContract]
	public class RadioFeatureObjs
	{
		/// <summary>
		/// None of these lists is initialised, so each may be null after deserialization when the
		/// sender omitted it.
		/// </summary>
		[DataMember]
		public List<RadioFeatureSummary> CreatedList { get; set; }
		[DataMember]
		public List<RadioFeatureSummary> RemovedList { get; set; }
		[DataMember]
		public List<RadioFeatureSummary> UpdatedList { get; set; }
		/// <summary>
		/// Nullable, so "no group" stays distinct from Guid.Empty.
		/// </summary>
		[DataMember]
		public Guid? GroupUUID { get; set; }
	}
}
