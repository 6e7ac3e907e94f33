namespace DailyAttenRecalc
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
            this.SpineDailyAttenRecalcInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // SpineDailyAttenRecalcInstaller1
            // 
            this.SpineDailyAttenRecalcInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.SpineDailyAttenRecalcInstaller1.Password = null;
            this.SpineDailyAttenRecalcInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "Recalculate the daily attendance for Spine HR";
            this.serviceInstaller1.DisplayName = "ValsaRel_Recalc";
            this.serviceInstaller1.ServiceName = "SpineDailyAttenRecalc";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.SpineDailyAttenRecalcInstaller1,
            this.serviceInstaller1});

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller SpineDailyAttenRecalcInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;
    }
}
