/*
 * Entry point that hands one SpineDailyAttenRecalc instance to ServiceBase.Run, which blocks while
 * the service control manager drives it.
 */
using System.ServiceProcess;

namespace DailyAttenRecalc
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[] { new SpineDailyAttenRecalc() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
