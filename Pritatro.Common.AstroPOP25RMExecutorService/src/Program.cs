/*
 * Forwards the process entry point, Autofac container configuration and executor runs to
 * MainProgram, so a caller can build a container first and then pass it to RunExecutor.
 */
using Autofac;

using Microsoft.Win32;

namespace Pritatro.Common.AstroPOP25RMExecutorService
{
    public static class Program
    {
        static void Main(string[] args)
        {
            MainProgram.Main(args);
        }

        public static IContainer ConfigureApplicationAndCreateDependencyContainer(string[] args)
        {
            return (MainProgram.ConfigureApplicationAndCreateDependencyContainer(args));
        }

        public static void RunExecutor(IContainer container, params string[] args)
        {
            MainProgram.RunExecutor(container, args);
        }
    }
}
