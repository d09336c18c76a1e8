/*
 * Starts the updater as a Windows service when given no arguments, or runs it in the console when
 * the first argument is /console. Any exception escaping either path ends the process with exit
 * code -1.
 */
using System;

namespace RMUpdaterService
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                if (args.Length <= 0)
                {
                    System.ServiceProcess.ServiceBase.Run(new RMUpdaterService());
                }
                else
                {
                    // Any other first argument does nothing, so the process just exits.
                    if (args[0].Equals("/console"))
                    {
                        using (RMUpdaterService service = new RMUpdaterService())
                        {
                            service.RunService(false);
                        }
                    }
                }
            }
            catch
            {
                Environment.Exit(-1);
            }
        }
    }
}
