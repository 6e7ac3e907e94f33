/*
 * Copies authentication, SMS and SMTP settings from the application's web.config into database
 * tables through HomePageComp. Each method reads the matching table first and saves only when that
 * read returns no rows, so a configuration already in the database is not overwritten. Keys
 * missing from appSettings leave the matching property unset. Exceptions are caught inside each
 * method and not passed to the caller.
 */
#pragma warning disable
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Net.Mail;
using System.Net.Mime;
using PelriZa;

namespace SpineWorkFlow
{   
    public partial class WebUpgrade
    {
        private void SaveAzureConfigurationInTable()
        {
            try
            {
                BridaFen.HomePageComp objHomePageComp = new BridaFen.HomePageComp();
                System.Data.DataTable dtServer = new System.Data.DataTable();
                dtServer = objHomePageComp.GetAuthenticationConfig();
                // Seeding happens only when no authentication configuration row exists. Once one
                // is stored, web.config changes to these keys are no longer copied.
                if (dtServer.Rows.Count == 0)
                {
                    // OpenWebConfiguration("~") opens the web.config at the application root. Its
                    // appSettings indexer returns null for a missing key, which is why each key is
                    // checked before its Value is read.
                    System.Configuration.Configuration rootWebConfig =
                        System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
                    System.Configuration.AppSettingsSection appSettings =
                        (System.Configuration.AppSettingsSection)rootWebConfig.GetSection("appSettings");
                    if (appSettings.Settings["google_client_id"] != null)
                    {
                        objHomePageComp.GoogleClientId = appSettings.Settings["google_client_id"].Value;
                    }
                    if (appSettings.Settings["google_client_secret"] != null)
                    {
                        objHomePageComp.GoogleClientSecret = appSettings.Settings["google_client_secret"].Value;
                    }
                    if (appSettings.Settings["google_redirect_url"] != null)
                    {
                        objHomePageComp.GoogleRedirectUrl = appSettings.Settings["google_redirect_url"].Value;
                    }
                    if (appSettings.Settings["AzureAD_tenant_id"] != null)
                    {
                        objHomePageComp.AzureADTenantId = appSettings.Settings["AzureAD_tenant_id"].Value;
                    }
                    if (appSettings.Settings["AzureAD_client_id"] != null)
                    {
                        objHomePageComp.AzureADClientId = appSettings.Settings["AzureAD_client_id"].Value;
                    }
                    if (appSettings.Settings["AzureAD_client_secret"] != null)
                    {
                        objHomePageComp.AzureADClientSecret = appSettings.Settings["AzureAD_client_secret"].Value;
                    }
                    if (appSettings.Settings["AzureAD_redirect_url"] != null)
                    {
                        objHomePageComp.AzureADRedirectUrl = appSettings.Settings["AzureAD_redirect_url"].Value;
                    }
                    if (appSettings.Settings["AzureAD_redirect_logouturl"] != null)
                    {
                        objHomePageComp.AzureADRedirectLogoutUrl = appSettings.Settings["AzureAD_redirect_logouturl"].Value;
                    }
                    // The modification time is the server's local clock, set just before the
                    // single save call.
                    objHomePageComp.AuthLastModifiedDate = DateTime.Now;
                    objHomePageComp.SaveAuthenticationConfig();
                }
            }
            catch (Exception Ex)
            {
            }
        }
        private void SaveSMTPAndSMSConfigurationInTable()
        {
            try
            {
                BridaFen.HomePageComp objHomePageComp = new BridaFen.HomePageComp();
                System.Data.DataTable dtServer = new System.Data.DataTable();
                // SMS and SMTP are checked separately. One can be seeded while the other already
                // exists, and an SMS save has already happened if the SMTP part later fails.
                dtServer = objHomePageComp.GetSMSConfig();
                System.Configuration.Configuration rootWebConfig =
                    System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
                System.Configuration.AppSettingsSection appSettings =
                    (System.Configuration.AppSettingsSection)rootWebConfig.GetSection("appSettings");

                if (dtServer.Rows.Count == 0)
                {
                    if (appSettings.Settings["SMSUrl"] != null)
                    {
                        objHomePageComp.SMSUrl = appSettings.Settings["SMSUrl"].Value;
                    }
                    if (appSettings.Settings["SenderIdPre"] != null)
                    {
                        // The appSettings keys end in "Pre" while the properties end in "Par".
                        // Edits must keep the key text as written, or the value is silently
                        // skipped.
                        objHomePageComp.SenderIdPar = appSettings.Settings["SenderIdPre"].Value;
                    }
                    if (appSettings.Settings["SenderIdVal"] != null)
                    {
                        objHomePageComp.SenderIdVal = appSettings.Settings["SenderIdVal"].Value;
                    }
                    if (appSettings.Settings["UserIdPre"] != null)
                    {
                        objHomePageComp.UserIdPar = appSettings.Settings["UserIdPre"].Value;
                    }
                    if (appSettings.Settings["UserIdVal"] != null)
                    {
                        objHomePageComp.UserIdVal = appSettings.Settings["UserIdVal"].Value;
                    }
                    if (appSettings.Settings["PassPre"] != null)
                    {
                        objHomePageComp.PassPar = appSettings.Settings["PassPre"].Value;
                    }
                    if (appSettings.Settings["PassVal"] != null)
                    {
                        objHomePageComp.PassVal = appSettings.Settings["PassVal"].Value;
                    }
                    if (appSettings.Settings["MobPre"] != null)
                    {
                        objHomePageComp.MobPar = appSettings.Settings["MobPre"].Value;
                    }
                    if (appSettings.Settings["MsgPre"] != null)
                    {
                        objHomePageComp.MsgPar = appSettings.Settings["MsgPre"].Value;
                    }
                    if (appSettings.Settings["MobNoPre"] != null)
                    {
                        objHomePageComp.MobNoPrePar = appSettings.Settings["MobNoPre"].Value;
                    }
                    objHomePageComp.SMSLastModifiedDate = DateTime.Now;
                    objHomePageComp.SaveSMSConfig();
                }
                dtServer = new System.Data.DataTable();
                dtServer = objHomePageComp.GetSMTPConfig();
                if (dtServer.Rows.Count == 0)
                {
                    // SMTP values come from the system.net/mailSettings section group rather than
                    // appSettings.
                    System.Net.Configuration.MailSettingsSectionGroup xxx =
                        (System.Net.Configuration.MailSettingsSectionGroup)rootWebConfig.GetSectionGroup("system.net/mailSettings");
                    // A missing host or user name is stored as "". The password is copied as is
                    // and is not given that fallback.
                    objHomePageComp.SMTPHost = Convert.ToString(xxx.Smtp.Network.Host ?? "");
                    // Port is already an integer. Conversion.Val turns it into a double and
                    // Convert.ToInt32 back, so 587 stays 587.
                    objHomePageComp.SMTPPort = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(xxx.Smtp.Network.Port));
                    objHomePageComp.SMTPUserName = Convert.ToString(xxx.Smtp.Network.UserName ?? "");
                    objHomePageComp.SMTPPassword = xxx.Smtp.Network.Password;
                    // The boolean SSL flag is stored as a byte: true gives 1 and false gives 0.
                    objHomePageComp.EnableSSL =
                        Convert.ToByte(xxx.Smtp.Network.EnableSsl ? 1 : 0);
                    objHomePageComp.LastModifiedDate = DateTime.Now;
                    // EnableTLS12 defaults to "NO". It takes the appSettings value only when that
                    // key exists, so a key set to "YES" stores "YES".
                    objHomePageComp.EnableTLS12 = "NO";
                    if (appSettings.Settings["EnableTLS12"] != null)
                    {
                        objHomePageComp.EnableTLS12 = appSettings.Settings["EnableTLS12"].Value;
                    }
                    objHomePageComp.SaveSMTPConfig();
                }
            }
            catch (Exception Ex)
            {
            }

        }
    }
}
