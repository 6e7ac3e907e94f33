/*
 * Declares the contact details of an approver and of the employee, the mail link, and four send
 * switches for email and SMS, all as read-write strings.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;
using System.Web.SessionState;
using System.Security.Principal;
using TorriTix;
using SpineWorkFlow.Interfaces;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.Configuration;

namespace SpineWorkFlow
{
    public interface IEmail
    {
        #region Outlook Settings
        string ApproverEmail { set; get; }
        string ApproverName { set; get; }
        string ApproverMobile { set; get; }
        string ApproverTCode { set; get; }
        string EmpEmail_WF { set; get; }
        string EmpName_WF { set; get; }
        string EmpMobile_WF { set; get; }
        string EmpTcode_WF { set; get; }
        string MailUrl { set; get; }
        /// <summary>
        /// The four Send* members are strings, not booleans, so how on and off are encoded is left
        /// to the implementer.
        /// </summary>
        string SendEmailToAppr { set; get; }
        string SendSMSToAppr { set; get; }
        string SendEmailToEmp { set; get; }
        string SendSMSToEmp { set; get; }
        #endregion

    }
}
