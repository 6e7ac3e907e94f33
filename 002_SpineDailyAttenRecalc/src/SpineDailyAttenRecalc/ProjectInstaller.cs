/*
 * Installer whose designer setup registers the service to run under the LocalSystem account.
 */
namespace DailyAttenRecalc
{
    using System.ComponentModel;
    using System.Configuration.Install;

    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
