/*
 * Builds and runs SQL for timesheet approval lists, saves and reads an employee's assigned project
 * list, sends assignment notifications, and produces day-wise reports grouped by a configurable
 * master table. Every query is assembled in a StringBuilder with positional "?" placeholders, so
 * parameters must be added in exactly the order their placeholders appear in the text. The methods
 * share class state: sb and mCmd1 are rebuilt on each call, objDB runs the statements, emp_code
 * and ProjectIds carry the employee and project list between FillTimeSheetProjList and
 * SaveTimeSheetProjList, and MasterTable, MasterId and MasterName are spliced into the report SQL,
 * so they must be set before any report method is called. Failures are reported through return
 * values (false or null) rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Drawing.Imaging;
using System.Web.UI.WebControls.WebParts;
using System.Web.Configuration;
using System.Xml.Linq;
using System.Net.NetworkInformation;
using System.Data.Common;
using PelriZa.Interface;
using System.Web.Security.AntiXss;
using System.Security.Cryptography;
using HRUserSetup;
using SpineEssData;
using WebConnection;
using TorriTix;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Configures the passed SqlDataSource, replacing its parameters and command, to list
        /// timesheets in the approval workflow for approver empCode, narrowed by reportType. An
        /// unrecognised reportType leaves statusType empty, which drops the Action_ID filter so
        /// every workflow action is listed.
        /// </summary>
        public void GetAdminSql(ref SqlDataSource mSqlDataSource, string reportType, string empCode, bool isShowNotSubmit = false)
        {
            string WebTmFilter = "";
            PayslipUserSetUp dbsetting = new PayslipUserSetUp();
            // A non-empty value becomes a date lower bound on fromdt in both halves of the query;
            // an empty value means no date cutoff.
            WebTmFilter = dbsetting.getWebDataFilter("TimeWebDataFilter", "TimeSheetDtFilter");
            StringBuilder sb = new StringBuilder();
            sb.Remove(0, sb.Length);

            // These codes match the App_Status values the query computes, so "Approved
            // Applications" gives "2", compares Action_ID=2 and lists rows whose App_Status is 2.
            string statusType = "";
            if (reportType == "Recent Applications")
                statusType = "0";
            else if (reportType == "Approved Applications")
                statusType = "2";
            else if (reportType == "Rejected Applications")
                statusType = "3";
            else if (reportType == "Lapsed Applications")
                statusType = "4";


            // Placeholders bind by position, so leftover parameters from an earlier call on the
            // same source would shift every value; the collection is cleared before any are added.
            mSqlDataSource.SelectParameters.Clear();

            // The flag stays true only when isShowNotSubmit is set and the status is "0" or empty.
            // For example, "Recent Applications" with isShowNotSubmit true gives !(true && true)
            // || false, which is false, so the flag stays true and the union is built; "Approved
            // Applications" gives !(true && false), which is true, so the flag is cleared.
            bool IsAddedInsideQuery = true;
            if (!(isShowNotSubmit && (statusType == "0" || statusType == "")) || !isShowNotSubmit)
            {
                IsAddedInsideQuery = false;
            }

            // Both branches produce the same columns and filters; they differ only in join syntax,
            // with nested parenthesised INNER JOINs in one and comma joins with conditions in
            // WHERE in the other.
            switch (BraneBex.GDatabaseType)
            {
                case 1:
                case 2:
                case 4:
                    if (IsAddedInsideQuery)
                    {
                        // This opening is closed by ")T" at the end of the union block, so the
                        // final ORDER BY sorts the combined rows; both pieces depend on the same
                        // flag and must change together.
                        sb.Append(" Select * from ( ");
                    }
                    sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name,");
                    // For a rejected sheet whose log row has Action_ID 0, the sheet's own remark
                    // is shown in place of the approver feedback.
                    sb.Append(" fromdt, todt, AppDate, AppTime, case when (Action_ID =0 and TimeSheetMast.AppStatus='R') ");
                    sb.Append(" then remark else Feedback_Apr end Feedback_Apr, ");
                    sb.Append(" AppStatus, SheetMastId,TimeSheetMast.SheetId, ");
                    sb.Append(" TimeSheetMast.emp_code, TimeSheetDef.SheetDesc, ");
                    // A sheet with AppStatus 'R' always reports 3 whatever its log action is, so
                    // it appears in the "Rejected Applications" view; other sheets report their
                    // workflow Action_ID.
                    sb.Append(" (CASE WHEN TimeSheetMast.AppStatus = 'R' THEN 3 ELSE WorkFlow_Log.Action_ID END) AS App_Status ");
                    sb.Append(" , TimeSheetMast.SubmitToHOD1 ");
                    sb.Append(" FROM (((TimeSheetDef INNER JOIN TimeSheetMast ");
                    sb.Append(" ON TimeSheetDef.SheetId = TimeSheetMast.SheetId) INNER JOIN empinfo ");
                    sb.Append(" ON TimeSheetMast.emp_code = empinfo.emp_code) INNER JOIN WorkFlow_Log ");
                    sb.Append(" ON TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID) ");
                    // These first two placeholders bind to @WorkModule_ID and @Apr_Emp_Code, which
                    // are added below in that order.
                    sb.Append(" WHERE WorkFlow_Log.WorkModule_ID=?");
                    sb.Append(" AND WorkFlow_Log.Apr_Emp_Code=? ");
                    break;

                case 3:
                    if (IsAddedInsideQuery)
                    {
                        sb.Append(" Select * from ( ");
                    }
                    sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name,");
                    sb.Append(" fromdt, todt, AppDate, AppTime, case when (Action_ID =0 and TimeSheetMast.AppStatus='R') ");
                    sb.Append(" then remark else Feedback_Apr end Feedback_Apr, ");
                    sb.Append(" AppStatus, SheetMastId,TimeSheetMast.SheetId, ");
                    sb.Append(" TimeSheetMast.emp_code, TimeSheetDef.SheetDesc, ");
                    sb.Append(" (CASE WHEN TimeSheetMast.AppStatus = 'R' THEN 3 ELSE WorkFlow_Log.Action_ID END) AS App_Status ");
                    sb.Append(" , TimeSheetMast.SubmitToHOD1 ");
                    sb.Append(" FROM empinfo,TimeSheetMast,WorkFlow_Log,TimeSheetDef ");
                    sb.Append(" WHERE TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID ");
                    sb.Append(" AND empinfo.emp_code = TimeSheetMast.Emp_code ");
                    sb.Append(" AND TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
                    sb.Append(" AND WorkFlow_Log.WorkModule_ID=?");
                    sb.Append(" AND WorkFlow_Log.Apr_Emp_Code=? ");
                    break;
            }

            // The rejected list keeps only SubmitToHOD1 = 0, the unfiltered list keeps submitted
            // sheets plus unsubmitted rejected ones, and every other status keeps only
            // SubmitToHOD1 = 1.
            if (statusType == "3")
                sb.Append(" AND TimeSheetMast.SubmitToHOD1 = 0 ");
            else if (statusType == "")
                sb.Append(" AND ((TimeSheetMast.SubmitToHOD1 = 0 AND TimeSheetMast.AppStatus = 'R') OR TimeSheetMast.SubmitToHOD1 = 1) ");
            else
                sb.Append(" AND TimeSheetMast.SubmitToHOD1 = 1 ");

            // The module enum is converted to int and then to string because this Add overload
            // takes the value as a string together with its DbType.
            mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, (Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheeet)).ToString());
            mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, empCode);
            // The Action_ID clause and its parameter are added together, keeping text and
            // parameter order aligned. For "3" a row matches either a rejection action or sheet
            // status 'R'; for "0" sheets already marked 'R' are excluded.
            if (statusType != "")
            {
                if (statusType == "3")
                    sb.Append(" And ( Action_ID=? OR TimeSheetMast.AppStatus='R') ");
                else if (statusType == "0")
                    sb.Append(" And ( Action_ID=? And TimeSheetMast.AppStatus<>'R') ");
                else
                    sb.Append(" And (Action_ID=? ) ");

                mSqlDataSource.SelectParameters.Add("@Action_ID", DbType.Int32, statusType);
            }
            // The date parameter is added right after the Action_ID one because its placeholder
            // follows the Action_ID placeholder in the text.
            if (WebTmFilter != "")
            {
                sb.Append(" and fromdt >= ? ");
                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, WebTmFilter);
            }
            // The returned text is appended after all of the first half's placeholders; no
            // parameters are added for it here.
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));


            // Without the union this is the last clause, so it sorts directly; with the union,
            // sorting is done once on the wrapped result instead.
            if (!IsAddedInsideQuery)
                sb.Append(" Order by TimeSheetMast.AppDate desc,TimeSheetMast.SheetMastId desc ");



            // The second half adds sheets still at AppStatus 'I' with SubmitToHOD1 = 0, which need
            // no WorkFlow_Log row, for employees who list empCode as an approver under the
            // module's workflow rule. UNION drops rows identical in every column across both
            // halves.
            if (IsAddedInsideQuery)
            {
                sb.Append(" Union ");
                sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name, fromdt, todt, AppDate, AppTime, ");
                sb.Append(" remark Feedback_Apr, AppStatus, SheetMastId, ");
                sb.Append(" TimeSheetMast.SheetId, TimeSheetMast.emp_code, TimeSheetDef.SheetDesc, ");
                // This derives App_Status from the status letter so it uses the same codes as the
                // first half; because the WHERE keeps only 'I', rows from this half always show 0.
                sb.Append(" (CASE WHEN TimeSheetMast.AppStatus = 'I' THEN 0 ");
                sb.Append(" WHEN TimeSheetMast.AppStatus = 'A' THEN 2 ");
                sb.Append(" WHEN TimeSheetMast.AppStatus = 'R' THEN 3 ");
                sb.Append(" WHEN TimeSheetMast.AppStatus = 'L' THEN 4 END) AS App_Status, ");
                sb.Append(" TimeSheetMast.SubmitToHOD1 ");
                sb.Append(" FROM TimeSheetDef INNER JOIN TimeSheetMast " +
                            " ON TimeSheetDef.SheetId = TimeSheetMast.SheetId " +
                            " INNER JOIN empinfo " +
                            " ON TimeSheetMast.emp_code = empinfo.emp_code " +
                            " WHERE TimeSheetMast.AppStatus='I' And TimeSheetMast.AppStatus<>'R' AND TimeSheetMast.SubmitToHOD1 = 0 ");

                // This half needs its own copy of the date parameter because each "?" consumes one
                // parameter in turn.
                if (WebTmFilter != "")
                {
                    sb.Append(" and fromdt >= ? ");
                    mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, WebTmFilter);
                }
                // The two subquery placeholders bind to the second pair of @WorkModule_ID and
                // @Apr_Emp_Code added after the closing ")T".
                sb.Append(" and TimeSheetMast.emp_code in ( " +
                            " SELECT WorkFlowEmpInfo.emp_code " +
                            " FROM WorkFlowEmpInfo ,WorkFlow_Rule  " +
                            " Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   " +
                            " And WorkFlow_Rule.WorkModule_ID = ? " +
                            " And WorkFlowEmpInfo.Apr_Emp_Code = ? ) ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" )T Order by AppDate desc, SheetMastId desc  ");
                // These repeat the first pair's values and must be added last, since their
                // placeholders are the last ones in the text.
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, (Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheeet)).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, empCode);
            }



            // The command, provider name and connection string all come from this call and from
            // class state before the source is handed to objDB.GetSqlDataSource.
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Persists the ProjectIds field for emp_code and then notifies the employee; lstProjName
        /// is used only to build the message text. Returns true once the database write succeeds
        /// even if notification fails, and false if the lookup or the write throws.
        /// </summary>
        public bool SaveTimeSheetProjList(List<string> lstProjName, string pCalfrom = "")
        {
            // Declared outside the try so the finally block can close the reader if a later step
            // throws.
            DbDataReader dr = null;
            sb = new StringBuilder();
            bool blnRecordExit = false;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT Emp_Code FROM TimeSheetProjList ");
                sb.Append(" WHERE Emp_Code=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = emp_code;
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the existence of a row is checked; its contents are not read.
                if (dr.HasRows)
                    blnRecordExit = true;
                dr.Close();

                // An existing row with a blank list is deleted, a missing row is inserted, even
                // with a blank list, and an existing row with a non-blank list is updated.
                // Whitespace-only counts as blank because of Trim; a null ProjectIds throws here,
                // which makes the method return false.
                if (blnRecordExit && ProjectIds.Trim() == string.Empty)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" DELETE FROM TimeSheetProjList ");
                    sb.Append(" WHERE emp_code=? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                else
                {
                    if (!blnRecordExit)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append(" INSERT INTO TimeSheetProjList ( ");
                        sb.Append(" ProjectIds, emp_code) VALUES ");
                        sb.Append(" ( ?, ? ) ");
                    }
                    else
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append(" UPDATE TimeSheetProjList SET ");
                        sb.Append(" ProjectIds=? WHERE emp_code=? ");
                    }
                    // Both the INSERT and the UPDATE have the ProjectIds placeholder first and the
                    // emp_code placeholder second, so this one order of Add calls serves both
                    // statements.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ProjectIds", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                    mCmd1.Parameters["@ProjectIds"].Value = ProjectIds;
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }



                // Everything from here on builds and sends notifications; its exceptions are
                // stored in ex and do not change the return value.
                string sEmailTemplateShort = "";
                string mNotificationMsg = "";
                string mEmailTemplateTitle;
                string sURL = "";
                string PlainMessage = "";
                string empTCode = "", empName = "";
                string AdminEmailAddress = "";
                string EmployeeEmailAddress = "";
                string EmpMobile = "";
                string CCEmail = "";
                StringBuilder sbProjName = new StringBuilder();

                mEmailTemplateTitle = "Notification for TimeSheet Project(s)";
                // The two Get calls run before any of this instance's properties are read below:
                // MailUrl, AdminEmailAdd, the send flags and the SMS settings.
                HRUserSetup.PayslipUserSetUp p = new HRUserSetup.PayslipUserSetUp(mProvider);
                BridaFen.EmpInfo em = new BridaFen.EmpInfo(mProvider);
                p.GetOtherWebUserSetup();
                p.GetTimeSheetSett();
                string WhtappMessage = string.Empty;
                // "%0a" is a URL-encoded line feed and is used only in the WhatsApp text; the
                // email uses HTML and the SMS joins names with commas.
                string NL = "%0a";
                string moduleName = p.MailUrl;
                // The employee details are filled for emp_code before EmailAdd and Mobile are read
                // from them.
                em.CallFill_EmpInfo(emp_code);

                empTCode = string.Empty;
                empTCode = em.EmpName + " - " + em.EmpTCode;
                EmployeeEmailAddress = em.EmailAdd;
                EmpMobile = em.Mobile;
                // When the setting is empty, AdminEmailAddress stays empty and is passed as is to
                // SendEMail.
                if (p.AdminEmailAdd != "")
                    AdminEmailAddress = p.AdminEmailAdd;

                try
                {
                    // pCalfrom chooses the wording. Any other value, including the default "",
                    // leaves all three intro texts empty, so the messages carry only the table or
                    // the names.
                    if (pCalfrom == "btnAdd" || pCalfrom == "btnProjectAdd")
                    {
                        sEmailTemplateShort = "Following is the list of Timesheet Project(s) assigned to you.";
                        PlainMessage = "Following is the list of Timesheet Project(s) assigned to you. ";
                        WhtappMessage = "Following is the list of Timesheet Project(s) assigned to you. " + NL;
                    }
                    else if (pCalfrom == "btnRemove" || pCalfrom == "btnProjectRemove")
                    {
                        sEmailTemplateShort = "Following is the list of Timesheet Project(s) unassigned to you.";
                        PlainMessage = "Following is the list of Timesheet Project(s) unassigned to you. ";

                        WhtappMessage = "Following is the list of Timesheet Project(s) unassigned to you. " + NL;
                    }


                    // The HTML table has one header row, then one row per project name numbered
                    // from 1.
                    StringBuilder sbCheckBox = new StringBuilder();
                    sbCheckBox.Append("<br/>");
                    sbCheckBox.Append("<br/>");
                    sbCheckBox.Append("<table style='font-family: Verdana; border: #B7B7B7 thin solid;border-bottom: none; width:500px;'");
                    sbCheckBox.Append(" cellpadding='8px' cellspacing='0'>");
                    sbCheckBox.Append("<tr style='height: 24px; background-color: #efefef'>");
                    sbCheckBox.Append("<td style='font-size: 1.2em; color: #336699; border-bottom: #B7B7B7 thin solid;width:45px'>");
                    sbCheckBox.Append("SrNo");
                    sbCheckBox.Append("</td>");
                    sbCheckBox.Append("<td style='font-size: 1.2em; color: #336699; border-bottom: #B7B7B7 thin solid; width:300px;'>");
                    sbCheckBox.Append("Project Name");
                    sbCheckBox.Append("</td>");
                    sbCheckBox.Append("</tr>");

                    for (int i = 0; i < lstProjName.Count; i++)
                    {
                        sbCheckBox.Append(" <tr style='border: #B7B7B7 thin solid'> ");
                        sbCheckBox.Append(" <td style='border-bottom: #B7B7B7 thin solid'> ");
                        sbCheckBox.Append(i + 1);
                        sbCheckBox.Append(" </td> ");
                        sbCheckBox.Append(" <td style='border-bottom: #B7B7B7 thin solid;font-size: 15px;'> ");
                        sbCheckBox.Append(lstProjName[i]);
                        sbCheckBox.Append(" </td> ");
                        sbCheckBox.Append(" </tr> ");
                        // For ["Alpha", "Beta"] with "btnAdd", PlainMessage becomes "...assigned
                        // to you. Alpha,Beta" and WhtappMessage becomes "...assigned to you.
                        // %0aAlpha, Beta".
                        if (i == 0)
                        {
                            PlainMessage = PlainMessage + lstProjName[i];
                            WhtappMessage = WhtappMessage + lstProjName[i];
                        }
                        else
                        {
                            PlainMessage = PlainMessage + "," + lstProjName[i];
                            WhtappMessage = WhtappMessage + ", " + lstProjName[i];
                        }
                    }
                    // Trim(',') removes commas only at the two ends, which happens only when the
                    // first or last project name itself starts or ends with a comma.
                    PlainMessage = PlainMessage.Trim(',');
                    sbCheckBox.Append("</table>");
                    sEmailTemplateShort = sEmailTemplateShort + sbCheckBox.ToString();
                    // The template receives the title, the intro plus table, and MailUrl as the
                    // module name; sURL is always empty here.
                    mNotificationMsg = GlobalFunctions.GetEmailTemplate(mEmailTemplateTitle, "", sEmailTemplateShort, moduleName, "", "", sURL, "");
                    if (pCalfrom == "btnRemove" || pCalfrom == "btnProjectRemove")
                    {
                        // Every "#336699" in the finished template is recoloured, including the
                        // table header cells, so removal notices look different from assignment
                        // notices.
                        mNotificationMsg = mNotificationMsg.Replace("#336699", "#CF4D4D");
                    }

                    // Both send flags must be exactly "Y"; any other value, including lower-case
                    // "y", turns the channel off.
                    if (p.SendMailToEmpAssignRemoveProj == "Y")
                    {
                        GlobalFunctions.SendEMail(AdminEmailAddress, EmployeeEmailAddress, "Notification for TimeSheet Project(s)", mNotificationMsg, true);
                    }

                    // The SMS text comes from GetSMSTemplate with MailUrl, where null becomes "".
                    // WhatsApp is attempted only inside this branch, so turning SMS off also turns
                    // WhatsApp off.
                    if (p.SendSMSToEmpAssignRemoveProj == "Y")
                    {
                        PlainMessage = GlobalFunctions.GetSMSTemplate(Convert.ToString(p.MailUrl ?? "").Trim(), PlainMessage);
                        GlobalFunctions.SendSMS(p.SMSUrl, p.SMSSender, p.SMSUserId, p.SMSPassword, EmpMobile, PlainMessage);

                        // WhatsApp errors are swallowed here, so they neither reach ex nor stop
                        // the method; the SMS has already been sent by this point.
                        try
                        {
                            System.Web.UI.Page pgCurrentPage = new System.Web.UI.Page();
                            SpineEssData.SpineEssData objCls = new SpineEssData.SpineEssData();
                            // The session's "ModuleKey" value, or "" when it is null, is validated
                            // before the isSaasClient and EnableWhatsAPP flags are read.
                            objCls.ValidateEssKey(Convert.ToString(pgCurrentPage.Session["ModuleKey"]));
                            if (objCls.isSaasClient)
                            {
                                if (objCls.EnableWhatsAPP)
                                {
                                    // Two line breaks and MailUrl are appended after the project
                                    // list before sending.
                                    WhtappMessage = WhtappMessage + NL + NL + Convert.ToString(p.MailUrl ?? "").Trim();

                                    objCls.SendWhatsAPP(WhtappMessage, EmpMobile, "WHATSAPP_SENDER_ID");
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                catch (Exception exc)
                {
                    ex = exc;
                }

                // Reached whether or not the notifications succeeded, because only the database
                // steps above can make the method return false.
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Closes the reader if an exception was thrown before its explicit Close ran.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Loads the stored project list for emp_code into ProjectIds, setting it to "" when no row
        /// exists, so SaveTimeSheetProjList can later compare against it and write it back. Returns
        /// false on any error.
        /// </summary>
        public bool FillTimeSheetProjList()
        {
            DbDataReader dr = null;
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT Emp_Code, ProjectIds FROM ");
                sb.Append(" TimeSheetProjList WHERE Emp_Code=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = emp_code;
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    // Concatenating "" turns a DBNull value into an empty string; only the first
                    // row is read even if several rows share the emp_code.
                    ProjectIds = Convert.ToString(dr["ProjectIds"] + "");
                }
                else
                    ProjectIds = "";
                dr.Close();
                return true;
            }
            catch
            {
                // On failure ProjectIds keeps whatever value it held before the call.
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Returns one row per distinct combination of day factor, employee, master display name,
        /// date and master value for positive day factors, or null on any error. MasterTable,
        /// MasterId and MasterName are spliced in as SQL text, so they must name a matching table,
        /// key column and display column before this is called.
        /// </summary>
        public DataSet TSEmployeeGroupReport(string mFilterCond, string mFromDt, string mToDt, string strEmpStatus, string strAppStatus)
        {
            DataSet mDataSet = new DataSet();

            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // The two branches differ only in that branch 3 also restricts rows through
                // EmpUserLogin.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        sb.Append(" select distinct DayWisePropSum.dayfactor, DayWisePropSum.empcode, empinfo.emp_t_code, ");
                        sb.Append(" empinfo.emp_name,");
                        sb.Append(MasterName);
                        sb.Append(" as  groupname, DayWisePropSum.TransDate, ");
                        sb.Append(" DayWisePropSum.MasterVal ");
                        sb.Append(" from DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" on DayWisePropSum.SheetMastId=TimeSheetMast.SheetMastId ");
                        sb.Append(" inner join  ");
                        sb.Append(MasterTable);
                        sb.Append(" on DayWisePropSum.MasterVal = ");
                        sb.Append(MasterId);
                        sb.Append(" inner join empinfo on DayWisePropSum.EmpCode=empinfo.emp_code ");
                        // "1=1" lets every optional filter begin with AND. mFilterCond is appended
                        // verbatim with no parameters of its own, so it must start with a
                        // connective and contain no placeholders.
                        sb.Append(" where 1=1 and DayWisePropSum.dayfactor>0 ");
                        break;
                    case 3:
                        //EmpGroup entries therefore Join with EmpUserLogin is required.
                        sb.Append(" select distinct DayWisePropSum.dayfactor, DayWisePropSum.empcode, empinfo.emp_t_code, ");
                        sb.Append(" empinfo.emp_name,");
                        sb.Append(MasterName);
                        sb.Append(" as  groupname, DayWisePropSum.TransDate, ");
                        sb.Append(" DayWisePropSum.MasterVal ");
                        sb.Append(" from DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" on DayWisePropSum.SheetMastId=TimeSheetMast.SheetMastId ");
                        sb.Append(" inner join  ");
                        sb.Append(MasterTable);
                        sb.Append(" on DayWisePropSum.MasterVal = ");
                        sb.Append(MasterId);
                        sb.Append(" inner join empinfo on DayWisePropSum.EmpCode=empinfo.emp_code ");
                        // The join names EmpGroup directly, so this branch forms a valid query
                        // only when MasterTable is EmpGroup; rows are kept only when the
                        // employee's login row has the same ProjectDeptID.
                        sb.Append(" inner join EmpUserLogin on EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                        sb.Append(" And DayWisePropSum.EmpCode=EmpUserLogin.emp_code ");
                        sb.Append(" where 1=1 and DayWisePropSum.dayfactor>0 ");
                        break;
                }
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // Both dates are required, and one alone applies no date filter. They are parsed
                // with Convert.ToDateTime under the current culture; unparseable text throws, and
                // the method returns null. Both bounds are inclusive.
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and DayWisePropSum.TransDate >= ? and DayWisePropSum.TransDate <= ? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDt);
                }
                // strAppStatus is compared to the AppStatus letter, for example "A"; an empty
                // value skips the filter.
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }
                //Employee Status
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Rows are sorted by employee name, then by the master display name.
                sb.Append(" Order by empinfo.emp_name,");
                sb.Append(MasterName);
                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception es)
            {
                // The exception details are discarded; callers must treat null as failure.
                mDataSet = null;
                return null;
            }
        }


        /// <summary>
        /// Runs a single query for every database type. Up to five extra expressions are returned
        /// as Group1 to Group5, and dates are filtered on TimeSheetMastList.ActualDt rather than
        /// TransDate. chkdontshowproject removes the groupname column and its sort key but keeps
        /// the master-table join, so rows still need a matching master row. Returns null on any
        /// error.
        /// </summary>
        public DataSet TSEmployeeGroupReport2(string mFilterCond, string mFromDt, string mToDt, string mGroupFld1, string mGroupFld2, string mGroupFld3, string mGroupFld4, string mGroupFld5, string strEmpStatus, string strAppStatus, bool chkdontshowproject)
        {
            DataSet mDataSet = new DataSet();

            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT distinct DayWisePropSum.dayfactor, DayWisePropSum.empcode, ");
                sb.Append(" empinfo.emp_t_code, empinfo.emp_name, ");
                if (!chkdontshowproject)
                {
                    sb.Append(MasterName);
                    sb.Append(" as  groupname, ");
                }
                sb.Append(" DayWisePropSum.TransDate, ");
                sb.Append(" DayWisePropSum.MasterVal ");


                // Each non-empty mGroupFldN is a raw SQL expression aliased to the double-quoted
                // name "GroupN". Aliases are fixed by position, so Group3 exists only when
                // mGroupFld3 is set.
                if (mGroupFld1 != "")
                {
                    sb.Append(",");
                    sb.Append(mGroupFld1);
                    sb.Append(" as \"Group1\"");
                }

                if (mGroupFld2 != "")
                {
                    sb.Append(",");
                    sb.Append(mGroupFld2);
                    sb.Append(" as \"Group2\"");
                }

                if (mGroupFld3 != "")
                {
                    sb.Append(",");
                    sb.Append(mGroupFld3);
                    sb.Append(" as \"Group3\"");
                }

                if (mGroupFld4 != "")
                {
                    sb.Append(",");
                    sb.Append(mGroupFld4);
                    sb.Append(" as \"Group4\"");
                }

                if (mGroupFld5 != "")
                {
                    sb.Append(",");
                    sb.Append(mGroupFld5);
                    sb.Append(" as \"Group5\"");
                }

                sb.Append(" FROM DayWisePropSum INNER JOIN TimeSheetMast ");
                sb.Append(" ON DayWisePropSum.SheetMastId = TimeSheetMast.SheetMastId ");
                sb.Append(" INNER JOIN  ");
                sb.Append(MasterTable);
                sb.Append(" ON DayWisePropSum.MasterVal = ");
                sb.Append(MasterId);
                sb.Append(" INNER JOIN empinfo ON DayWisePropSum.EmpCode = empinfo.emp_code ");
                // This join can yield one row per TimeSheetMastList row of a sheet; DISTINCT
                // collapses the rows that are identical in all selected columns.
                sb.Append(" INNER JOIN TimeSheetMastList ");
                sb.Append(" ON TimeSheetMastList.SheetMastId = TimeSheetMast.SheetMastId ");
                sb.Append(" WHERE DayWisePropSum.dayfactor > 0 ");
                // For mGroupFld1 "a.x" and mGroupFld2 "b.y" this produces " AND ((a.x IS NOT NULL
                // OR a.x <> '') OR (b.y IS NOT NULL OR b.y <> '')) ". The opening "AND ((" and the
                // closing ")" come only from field 1, so group fields must be filled from the
                // first one onward.
                if (mGroupFld1 != "")
                {
                    sb.Append(" AND ((");
                    sb.Append(mGroupFld1);
                    sb.Append(" IS NOT NULL OR ");
                    sb.Append(mGroupFld1);
                    sb.Append(" <> '')");
                }

                if (mGroupFld2 != "")
                {
                    sb.Append(" OR (");
                    sb.Append(mGroupFld2);
                    sb.Append(" IS NOT NULL OR ");
                    sb.Append(mGroupFld2);
                    sb.Append(" <> '')");
                }

                if (mGroupFld3 != "")
                {
                    sb.Append(" OR (");
                    sb.Append(mGroupFld3);
                    sb.Append(" IS NOT NULL OR ");
                    sb.Append(mGroupFld3);
                    sb.Append(" <> '')");
                }

                if (mGroupFld4 != "")
                {
                    sb.Append(" OR (");
                    sb.Append(mGroupFld4);
                    sb.Append(" IS NOT NULL OR ");
                    sb.Append(mGroupFld4);
                    sb.Append(" <> '')");
                }

                if (mGroupFld5 != "")
                {
                    sb.Append(" OR (");
                    sb.Append(mGroupFld5);
                    sb.Append(" IS NOT NULL OR ");
                    sb.Append(mGroupFld5);
                    sb.Append(" <> '')");
                }

                // Closes the outer parenthesis that was opened with field 1.
                if (mGroupFld1 != "")
                {
                    sb.Append(") ");
                }
                // The raw filter is appended after the group clause, so it joins the query with
                // its own leading connective.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // Both dates are required; the bounds are inclusive and apply to ActualDt on each
                // list row.
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" AND timesheetMastList.ActualDt >= ? AND timesheetMastList.ActualDt <= ? ");

                    // Adding a parameter and setting its Value in one statement has the same
                    // effect as the two-step form used elsewhere.
                    mCmd1.Parameters.Add("@ActualFromDate", OleDbType.DBDate).Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters.Add("@ActualToDate", OleDbType.DBDate).Value = Convert.ToDateTime(mToDt);
                }
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                //Employee Status
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");


                // MasterName is used as a sort key only when it is also selected, matching the
                // column list above.
                sb.Append(" ORDER BY empinfo.emp_name ");
                if (!chkdontshowproject)
                {
                    sb.Append(",");
                    sb.Append(MasterName);
                }
                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception es)
            {
                mDataSet = null;
                return null;
            }
        }


        /// <summary>
        /// Totals the day factor per employee and master value, for example rows of 0.5, 1 and 1
        /// for one employee and project give TotalVal 2.5. Returns null on any error.
        /// </summary>
        public DataSet TSProjectWiseSummaryReport(string mFilterCond, string mFromDt, string mToDt, string strEmpStatus, string strAppStatus)
        {

            try
            {
                DataSet mDataSet = new DataSet();
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        sb.Append(" select SUM(DayWisePropSum.dayfactor) AS TotalVal, DayWisePropSum.empcode, empinfo.emp_t_code, ");
                        sb.Append(" empinfo.emp_name,");
                        sb.Append(MasterName);
                        sb.Append(" as  groupname, DayWisePropSum.MasterVal ");
                        sb.Append(" from DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" on DayWisePropSum.SheetMastId=TimeSheetMast.SheetMastId ");
                        sb.Append(" inner join  ");
                        sb.Append(MasterTable);
                        sb.Append(" on DayWisePropSum.MasterVal = ");
                        sb.Append(MasterId);
                        sb.Append(" inner join empinfo on DayWisePropSum.EmpCode=empinfo.emp_code ");
                        sb.Append(" where 1=1 and DayWisePropSum.dayfactor>0 ");
                        break;
                    case 3:
                        //EmpGroup entries therefore Join with EmpUserLogin is required.
                        sb.Append(" select SUM(DayWisePropSum.dayfactor) AS TotalVal, DayWisePropSum.empcode, empinfo.emp_t_code, ");
                        sb.Append(" empinfo.emp_name,");
                        sb.Append(MasterName);
                        sb.Append(" as  groupname, DayWisePropSum.MasterVal ");
                        sb.Append(" from DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" on DayWisePropSum.SheetMastId=TimeSheetMast.SheetMastId ");
                        sb.Append(" inner join  ");
                        sb.Append(MasterTable);
                        sb.Append(" on DayWisePropSum.MasterVal = ");
                        sb.Append(MasterId);
                        sb.Append(" inner join empinfo on DayWisePropSum.EmpCode=empinfo.emp_code ");
                        sb.Append(" inner join EmpUserLogin on EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                        sb.Append(" and DayWisePropSum.EmpCode=EmpUserLogin.emp_code ");
                        sb.Append(" where 1=1 and DayWisePropSum.dayfactor>0 ");
                        break;
                }

                // A whitespace-only filter is skipped here; a null filter throws, and the method
                // returns null.
                if (mFilterCond.Trim() != string.Empty)
                {
                    sb.Append(mFilterCond);
                }

                // Here SetEmployeeStatus runs before the date and status filters, so anything it
                // adds comes before the date placeholders, unlike in the two reports above.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                if (mFromDt.Trim() != string.Empty && mToDt.Trim() != string.Empty)
                {
                    sb.Append(" and DayWisePropSum.TransDate >= ? and DayWisePropSum.TransDate <= ? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDt);
                }

                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                // The GROUP BY lists every non-aggregated selected column, including MasterName,
                // so any change to the selected columns needs a matching change here.
                sb.Append(" GROUP BY DayWisePropSum.empcode, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(MasterName);
                sb.Append(" , DayWisePropSum.MasterVal ");
                sb.Append(" ORDER BY empinfo.emp_name,");
                sb.Append(MasterName);
                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                // Any error, including an unparseable date, yields null.
                return null;
            }
        }



    }
}
