namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    /// <summary>
    /// The executor as MainProgram runs it: started and stopped once, from a console or a launcher
    /// (a Windows service runs it as a ServiceBase).
    /// </summary>
    internal interface IApplicationService
    {
        void Start();

        void Stop();
    }
}
