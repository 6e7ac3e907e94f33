/*
 * RunInstaller lets install tools find this class. InitializeComponent adds the process and
 * service installers.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace SpineDailyAttenAPI
{
    [System.ComponentModel.RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
