namespace Pritatro.Common.LogUtility
{
    /// <summary>
    /// A destination of log lines; a logger hands every line to each enabled appender.
    /// </summary>
    public interface IAppender
    {
        string Name { get; set; }

        bool IsEnabled { get; }

        void DoAppend(object sender, LoggingEventArgs e);

        void Close();
    }
}
