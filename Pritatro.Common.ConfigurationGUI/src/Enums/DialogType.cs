namespace Pritatro.Common.ConfigurationGUI.Enums
{
    /// <summary>
    /// Defines the type of the dialog, Open dialog or Save dialog
    /// </summary>
    public enum DialogType
    {
        Open,
        Save
    }
}
