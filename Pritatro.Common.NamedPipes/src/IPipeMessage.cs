namespace Pritatro.Common.NamedPipes
{
    /// <summary>
    /// An installer hand-off sent to the updater service: the package, its SHA-256 (Base64), the
    /// executable inside it and that executable's arguments.
    /// </summary>
    public interface IPipeMessage
    {
        string FilePath { get; }

        string Arguments { get; }

        string Hash { get; }

        string ExecutableFileName { get; }
    }
}
