namespace Pritatro.Common.CommonEntity
{
	/// <summary>
	/// Language enumeration.
	/// </summary>
	public enum LanguageCode
	{
		/// <summary>
		/// Enum for en_US.
		/// </summary>
		en_US,

		/// <summary>
		/// Enum for es_ES.
		/// </summary>
		es_ES,

		/// <summary>
		/// Enum for fr_FR.
		/// </summary>
		fr_FR,

		/// <summary>
		/// Enum for he_IL.
		/// </summary>
		he_IL,

		/// <summary>
		/// Enum for pt_PT.
		/// </summary>
		pt_PT,

		/// <summary>
		/// Enum for ru_RU.
		/// </summary>
		ru_RU,

		/// <summary>
		/// Enum for Chinese traditional.
		/// </summary>
		zh_CHT,
	}

	/// <summary>
	/// Switch over options for system change
	/// </summary>
	public enum SwitchOverOptions
	{
		/// <summary>
		/// Perform the command without any extra action
		/// </summary>
		None,

		/// <summary>
		/// Wait until time of day before changing over the system
		/// </summary>
		DelayTOD,

		/// <summary>
		/// When switching systems, don't send the pn
		/// </summary>
		SuppressPN,
	}

	/// <summary>
	/// Types of Resource
	/// </summary>
	public enum ResourceType
	{
		/// <summary>
		/// Enum for Add.
		/// </summary>
		Add,

		/// <summary>
		/// Enum for Dispatch.
		/// </summary>
		Dispatch,
	}
}
