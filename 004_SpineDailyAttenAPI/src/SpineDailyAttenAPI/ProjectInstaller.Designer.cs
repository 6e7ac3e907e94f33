namespace SpineDailyAttenAPI
{
    partial class ProjectInstaller
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DailyAttenAPIProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.SpineDailyAttenAPIServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // DailyAttenAPIProcessInstaller
            // 
            this.DailyAttenAPIProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.DailyAttenAPIProcessInstaller.Password = null;
            this.DailyAttenAPIProcessInstaller.Username = null;
            // 
            // SpineDailyAttenAPIServiceInstaller
            // 
            this.SpineDailyAttenAPIServiceInstaller.Description = "Read data from client and push to spine payroll/HR database";
            this.SpineDailyAttenAPIServiceInstaller.DisplayName = "ValsaRel_Service";
            this.SpineDailyAttenAPIServiceInstaller.ServiceName = "DailyAttenAPI";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.DailyAttenAPIProcessInstaller,
            this.SpineDailyAttenAPIServiceInstaller});

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller DailyAttenAPIProcessInstaller;
        private System.ServiceProcess.ServiceInstaller SpineDailyAttenAPIServiceInstaller;
    }
}
