namespace Pritatro.Common.CommonEntity
{
    public enum PNMode
    {
        /// <summary>
        /// PN mode: none, with PN or without PN.
        /// </summary>
        None,
        WithPN,
        WithoutPN
    }
}
