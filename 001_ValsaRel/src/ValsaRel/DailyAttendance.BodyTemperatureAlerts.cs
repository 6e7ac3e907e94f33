/*
 * Reads the attendance settings that control body-temperature capture and, when alerts are
 * switched on, gathers what a sender needs: the allowed maximum, the admin address, an HTML email
 * body, an SMS text and an HR recipient table. Both templates carry the literal tokens #EMPNAME#,
 * #EMPTCODE#, #MAXTEMP# and #ATTENDATE# for a caller to fill in per employee. A separate query
 * builder fetches distinct employees by a comma-separated list of Emp_t_code values, optionally
 * limited to one approver's workflow. Failures are caught and returned as null or an empty string
 * instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using PelriZa.Interface;
using System.Data.OleDb;
using PelriZa;
using TorriTix;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns null when capture is off, so callers must null-check. The message extras (admin
        /// address, templates, HR list) are filled only when at least one of email or SMS is
        /// enabled; otherwise those properties keep their defaults.
        /// </summary>
        public AttenCaptureBodyTemp GetAttenCaptureBodyTemp()
        {
            try
            {
                AttenCaptureBodyTemp objAtt = null;

                HRUserSetup.PayslipUserSetUp objPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);

                objPayslipUserSetUp.GetAttenSett();
                // The "Y" check here is case-sensitive after trimming, while the email and SMS
                // flags below are upper-cased first, so a stored "y" turns capture off but still
                // enables a channel.
                if (Convert.ToString(objPayslipUserSetUp.CaptureTemp ?? "").Trim() == "Y")
                {
                    objAtt = new AttenCaptureBodyTemp();
                    objAtt.CaptureBodyTemp = true;
                    // Conversion.Val reads only the leading numeric part of the string: "37.5C"
                    // gives 37.5, and an empty or non-numeric value gives 0.
                    objAtt.MaxBodyTempAllowed = Convert.ToDecimal(Conversion.Val(objPayslipUserSetUp.CaptureMaxTemp ?? ""));
                    objAtt.SendEmail = (Convert.ToString(objPayslipUserSetUp.SendTempEmailHR ?? "").ToUpper() == "Y" ? true : false);
                    objAtt.SendSMS = (Convert.ToString(objPayslipUserSetUp.SendTempSmsHR ?? "").ToUpper() == "Y" ? true : false);

                    if (objAtt.SendEmail || objAtt.SendSMS)
                    {
                        // GetOtherWebUserSetup is called only on this branch, so AdminEmailAdd is
                        // populated only when a channel is enabled.
                        objPayslipUserSetUp.GetOtherWebUserSetup();

                        objAtt.AdminEmailAdd = objPayslipUserSetUp.AdminEmailAdd;
                        // An empty login URL is passed, so the "Click Here" link block is left out
                        // of the email body.
                        objAtt.EmailTemplate = GetEmailTemplate("");
                        objAtt.SMSTemplate = GetSMSTemplate();

                        BridaFen.EmpInfo objEmpInfo = new BridaFen.EmpInfo(mProvider);
                        objAtt.dtHRList = objEmpInfo.GetHREmpListGRBRCols("3,4");
                    }
                }

                return objAtt;

            }

            catch (Exception)
            {
                // An exception gives the same null as capture being off, so the caller cannot tell
                // the two cases apart.
                return null;
            }
        }

        /// <summary>
        /// Builds a two-row-plus-footer HTML table: a header with the alert title, a body with the
        /// placeholder tokens, an optional login link, an HRD sign-off and a no-reply footer.
        /// </summary>
        private string GetEmailTemplate(string Login_Url)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<table style='font-family: Verdana; font-size:18px; border: #B7B7B7 thin solid'");
                sb.Append(" cellpadding='8px' cellspacing='0' width='100%'>");
                sb.Append("<tbody>");

                sb.Append("<tr style='height: 24px; background-color: #efefef'>");
                sb.Append("<td style='font-size: 1.2em; width: 75%; color: ");
                sb.Append("#f36658;");
                sb.Append(" border-bottom: #B7B7B7 thin solid'>");
                sb.Append(" Body temperature Alert ");
                sb.Append("</td>");

                sb.Append("<td style='font-size: 0.7em; width: 25%; color: #808080; text-align: right; border-bottom: #B7B7B7 thin solid'>");
                sb.Append("(Auto Generated @teldador)");
                sb.Append("</td>");

                sb.Append("</tr>");

                sb.Append("<tr>");
                sb.Append("<td style='font-size: 0.8em; width: 25%; color: #6c6c6c' colSpan='2'>");

                sb.Append("<p>");

                sb.Append("<br/>");
                sb.Append("Body temperature for ");
                sb.Append("<span style='font-weight: bold'>");
                sb.Append("#EMPNAME#");
                sb.Append(" - ");
                sb.Append("#EMPTCODE#");
                sb.Append("</span>");

                sb.Append(" more than permissible body temperature.");

                sb.Append("<br/>");
                sb.Append("Captured body temperature : ");
                sb.Append("<span style='font-weight: bold'>");
                sb.Append("#MAXTEMP#");
                sb.Append("</span>");
                sb.Append(" for date : ");

                sb.Append("<span style='font-weight: bold'>");
                sb.Append("#ATTENDATE#");
                sb.Append("</span>");

                sb.Append("<br/>");

                sb.Append("Kindly make a note of it.");
                sb.Append("</p>");

                // A null or whitespace-only URL skips the link; a non-empty one is inserted into
                // the href exactly as given.
                if (Convert.ToString(Login_Url ?? "").Trim() != string.Empty)
                {
                    sb.Append("For further details please login to the link mention below.");
                    sb.Append("<br/>");
                    sb.Append("Login URL : ");
                    sb.Append("<a id=loginurl style='font-weight: bold; color: #2967a5; text-decoration: none' href='");
                    sb.Append(Login_Url);
                    sb.Append("'>Click Here</a>");
                    sb.Append("<br/>");
                }

                sb.Append("<p>");

                sb.Append("HRD");

                sb.Append("<br/>");
                sb.Append("<span style='font-weight: bold'>");
                sb.Append("</span>");
                sb.Append("</p>");

                sb.Append("<br/>");

                sb.Append("</td>");
                sb.Append("</tr>");

                sb.Append("<tr>");
                sb.Append("<td style='font-size: 0.7em; width: 100%; color: #6c6c6c; height: 18px; background-color: #f4f4f4; border-top: #B7B7B7 thin solid'");
                sb.Append(" colSpan='2'>");
                sb.Append("* This is a system generated Email. Please do not reply.");
                sb.Append("</td>");
                sb.Append("</tr>");

                sb.Append("</tbody>");
                sb.Append("</table>");

                return sb.ToString();
            }

            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Plain-text counterpart of the email body with the same four tokens, split into lines by
        /// Environment.NewLine.
        /// </summary>
        private string GetSMSTemplate()
        {
            try
            {
                StringBuilder strmessage = new StringBuilder();

                strmessage.Append("Body temperature for ");
                strmessage.Append("#EMPNAME#");
                strmessage.Append(" - ");
                strmessage.Append("#EMPTCODE#");
                strmessage.Append(" more than permissible body temperature.");

                strmessage.Append(System.Environment.NewLine);
                strmessage.Append("Captured body temperature : ");
                strmessage.Append("#MAXTEMP#");
                strmessage.Append(" for date : ");

                strmessage.Append("#ATTENDATE#");

                strmessage.Append(System.Environment.NewLine);

                strmessage.Append("Kindly make a note of it.");

                return strmessage.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null on any failure, including a null strEmpCodes, which throws at Split. When
        /// intApprCode is 0 or less, intModuleId is ignored.
        /// </summary>
        public System.Data.DataTable getEmpForAttenImages(string strEmpCodes, int intApprCode = 0, int intModuleId = 0, string strFilter = "")
        {
            DataTable objData = null;
            try
            {

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append(" Select DISTINCT empinfo.emp_code,empinfo.Emp_t_code,empinfo.emp_name ");
                // The approver branch joins empinfo to its workflow rows and keeps only employees
                // at a level other than 1 with checker 'Y' for the given module.
                if (intApprCode > 0)
                {
                    sb.Append(" FROM empinfo,WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where empinfo.emp_code = WorkFlowEmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlowEmpInfo.Apr_level_id <> 1  ");

                    // OleDb binds by position, so the module and approver parameters must be added
                    // in the same order as their two ? marks above and before the code list.
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = intModuleId;
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = intApprCode;

                }

                else
                {
                    sb.Append(" from Empinfo ");
                    sb.Append(" Where 1=1 ");
                }

                sb.Append(" AND Emp_t_code in ( ");
                // Each code gets its own ? and parameter with spaces and single quotes removed:
                // "'A1', B2" binds "A1" and "B2". An empty string still yields one ? bound to "".
                string[] mEmpCodes = strEmpCodes.Split(',');
                for (int i = 0; i < mEmpCodes.Length; i++)
                {
                    sb.Append(i == 0 ? "?" : ",?");
                    mCmd1.Parameters.Add("@Emp_t_code" + i, OleDbType.VarChar).Value = mEmpCodes[i].Trim().Trim('\'');
                }
                sb.Append(" ) ");
                // strFilter is inserted as raw SQL between the IN list and ORDER BY, so it must
                // begin with a connector such as AND.
                sb.Append(strFilter);
                sb.Append(" ORDER BY empinfo.Emp_t_code ");

                mCmd1.CommandText = sb.ToString();


                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
