namespace Pritatro.Common.CommonEntity
{
    public enum ServerHostType
    {
        /// <summary>
        /// Host role: JP, DP or mixed.
        /// </summary>
        JP,
        DP,
        Mixed,
    }
}
