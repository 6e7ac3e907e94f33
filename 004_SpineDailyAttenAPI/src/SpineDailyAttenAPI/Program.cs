/*
 * Hosts the attendance service under the Windows service controller. ServiceBase.Run blocks until
 * the service stops.
 */
using System.ServiceProcess;

namespace SpineDailyAttenAPI
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new SpineDailyAttenAPI()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
