/*
 * Saves an employee's time sheet header in TimeSheetMast and its per-day rows in DayWisePropSum,
 * and writes the workflow log, all inside one objDB transaction. It then sends mail, SMS and
 * SendWhatsAPP notices to the approver or to the employee. SaveTimeSheeetMast drives the whole
 * path: it inserts or updates the header, calls a SaveTimeSheetTrans overload for the detail rows,
 * and then either commits early or hands over to the workflow rules, whose WorkflowCompleted flag
 * later picks the notice text. All methods share mCmd1, sb, objDB, objWorkflow and ex, so each one
 * fetches the command again through GetCommand before using it. Failures are recorded in ex rather
 * than thrown. The check, delete and max-date methods read or remove rows in the same tables by
 * SheetId, emp_code or SheetMastId.
 */
using System;
using System.Linq;
using System.Text;
using PelriZa.Interface;
using System.Data.OleDb;
using System.Data.Common;
using System.Data;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns true once the header and details are committed, even if a later notice step
        /// fails, and false after a rollback. An id of 0 inserts a new header and any other value
        /// updates that row. The key in use is written back to SheetMastId, which every later step
        /// reads.
        /// </summary>
        public bool SaveTimeSheeetMast(int id)
        {
            System.Data.DataSet mDs = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable();
            // These are filled by reference from FillEmpSheet only for mobile requests; they then
            // name the weekday columns and bound the date range in SaveTimeSheetTrans.
            DateTime mFrmDate = new DateTime();
            DateTime mToDate = new DateTime();
            bool mRetFlag = false;
            // Set right after a commit, so the outer catch can tell whether the data is already
            // saved and return true instead of rolling back.
            bool mCommitted = false;
            int sWorkflow_Stage = 0;
            int sStatusDef_ID = 0;
            int xFinalMaxStage = 0;
            SheetMastId = id;
            // Maps the one-letter AppStatus to the status id passed to AddWorkflowLog: I→0, O→1,
            // A→2, R→3, L→4. Any other letter keeps 0. The HOD branch further down overrides this
            // to 2.
            if (AppStatus == "I")
            {
                sStatusDef_ID = 0;
            }
            else if (AppStatus == "O")
            {
                sStatusDef_ID = 1;
            }
            else if (AppStatus == "A")
            {
                sStatusDef_ID = 2;
            }
            else if (AppStatus == "R")
            {
                sStatusDef_ID = 3;
            }
            else if (AppStatus == "L")
            {
                sStatusDef_ID = 4;
            }
            try
            {
                // Mobile callers do not pass the grid, so the week is reloaded through
                // FillEmpSheet and its first table is used; other callers use mTransGrid. The test
                // trims and lowercases, so " MobileApp " also matches.
                if (System.Convert.ToString(RequestFrom ?? "").Trim().ToLower() == "mobileapp")
                {
                    mDs = FillEmpSheet(SheetId, 0, emp_code, ref mFrmDate, ref mToDate, ref xFinalMaxStage, false, "", "");

                    if (mDs != null)
                    {
                        if (mDs.Tables[0] != null)
                        {
                            dt = mDs.Tables[0];
                        }
                    }
                }
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // Status L forces the approver path, so a lapsed sheet never rewrites the header
                // or detail rows and goes straight to the workflow log.
                if (AppStatus == "L")
                    IsApprover = true;

                // Employee path: the header and its detail rows are written under the transaction
                // opened further down, so a failure in the details also undoes the header.
                if (!IsApprover)
                {
                    // The HODEmpCode column and its extra ? are appended under the same
                    // IsCallFromHOD test, which keeps the column count and placeholder count
                    // equal: 11 or 12 in all.
                    if (SheetMastId == 0)
                    {
                        sb.Append(" Insert into TimeSheetMast (SheetId, emp_code, IsEditable, AppDate,");
                        sb.Append(" AppTime, ApproveDate, ApproveTime, AppStatus, Remark, SubmitToHOD1, ");
                        if (IsCallFromHOD)
                        {
                            sb.Append(" HODEmpCode, ");
                        }
                        sb.Append(" SheetMastId) ");
                        sb.Append(" Values ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,");
                        if (IsCallFromHOD)
                        {
                            sb.Append(" ? , ");
                        }
                        sb.Append(" ?) ");

                        // The new key comes from GetMaxID before the transaction opens; it becomes
                        // SheetMastId for the header, for every detail row and for the workflow
                        // log.
                        SheetMastId = WebConnection.DbCommon.GetMaxID("TimeSheetMast", "SheetMastId", mProvider);
                        // On mobile only a new header forces detail rows to be written. For a
                        // mobile update, the details are written only if AddTransRecords already
                        // holds "y".
                        if(System.Convert.ToString(RequestFrom ?? "").Trim().ToLower() == "mobileapp")
                        {
                            AddTransRecords = "y";
                        }
                        
                    }
                    else
                    {
                        sb.Append(" UPDATE TimeSheetMast SET ");
                        sb.Append(" SheetId=?, emp_code=?, IsEditable=?, AppDate=?,");
                        sb.Append(" AppTime=?, ApproveDate=?, ApproveTime=?, AppStatus=?,");
                        sb.Append(" Remark=?, SubmitToHOD1=? ");
                        if (IsCallFromHOD)
                        {
                            sb.Append(" ,HODEmpCode = ? ");
                        }
                        // SheetMastId is the last placeholder in both the insert and the update
                        // text, matching the last parameter added below.
                        sb.Append(" Where SheetMastId=? ");
                    }

                    // OleDb binds ? placeholders by position, not by name, so the Add order below
                    // must follow the placeholder order of both SQL forms; the names only serve
                    // the lookups by key.
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer); //1
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer); //2
                    mCmd1.Parameters.Add("@IsEditable", OleDbType.TinyInt); //3
                    mCmd1.Parameters.Add("@AppDate", OleDbType.DBDate); //4
                    mCmd1.Parameters.Add("@AppTime", WebConnection.BraneBex.OleDbDateTime()); //5
                    mCmd1.Parameters.Add("@ApproveDate", OleDbType.DBDate); //6
                    mCmd1.Parameters.Add("@ApproveTime", WebConnection.BraneBex.OleDbDateTime()); //7
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar); //8
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar); //9
                    mCmd1.Parameters.Add("@SubmitToHOD1", OleDbType.TinyInt); //10
                    // Added between SubmitToHOD1 and SheetMastId, exactly where the SQL placed the
                    // extra column.
                    if (IsCallFromHOD)
                    {
                        mCmd1.Parameters.Add("@HODEmpCode", OleDbType.Integer).Value = HODEmpCode;
                    }
                    mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer); //10 or 11

                    mCmd1.Parameters["@ApproveDate"].IsNullable = true;
                    mCmd1.Parameters["@ApproveTime"].IsNullable = true;

                    mCmd1.Parameters["@SheetId"].Value = SheetId;
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                    mCmd1.Parameters["@AppDate"].Value = AppDate;
                    mCmd1.Parameters["@AppTime"].Value = AppTime;
                    // An empty ApproveDate or ApproveTime is sent as DBNull, which is why both
                    // parameters are marked nullable above.
                    if (ApproveDate != null)
                    {
                        mCmd1.Parameters["@ApproveDate"].Value = ApproveDate;
                    }
                    else
                    {
                        mCmd1.Parameters["@ApproveDate"].Value = DBNull.Value;
                    }
                    if (ApproveTime.HasValue)
                    {
                        mCmd1.Parameters["@ApproveTime"].Value = ApproveTime;
                    }
                    else
                    {
                        mCmd1.Parameters["@ApproveTime"].Value = DBNull.Value;
                    }
                    mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                    mCmd1.Parameters["@Remark"].Value = Remark;
                    mCmd1.Parameters["@SubmitToHOD1"].Value = SubmitToHOD1;
                    mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                    // Auto approve changes only the stored values, not the AppStatus property. The
                    // row is saved as approved and submitted with a fixed remark, and the branch
                    // just below then commits and returns true without a workflow log.
                    if(TimesheetAutoApproveOnSubmit)
                    {
                        mCmd1.Parameters["@AppStatus"].Value = "A";
                        mCmd1.Parameters["@Remark"].Value = "[Auto Approved on submit]";
                        mCmd1.Parameters["@SubmitToHOD1"].Value = 1;
                    }
                    // The transaction opens only after the SQL and its parameters are ready; both
                    // the header and the detail rows go through ExecTrans.
                    objDB.BeginTrans();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    
                    // Both overloads reuse mCmd1 and overwrite its text and parameters, so the
                    // header command is gone after this call.
                    if (System.Convert.ToString(RequestFrom ?? "").Trim().ToLower() == "mobileapp")
                    {
                        if (System.Convert.ToString(AddTransRecords ?? "").Trim().ToLower() == "y")
                        {
                            mRetFlag = SaveTimeSheetTrans(SheetMastId, dt, mFrmDate, mToDate, ref mCmd1);
                        }
                        else
                        {
                            mRetFlag = true;
                        }
                    }
                    else
                    {
                        mRetFlag = SaveTimeSheetTrans(SheetMastId, mTransGrid, ref mCmd1);
                    }
                    // A detail failure rolls back the header as well and returns false without
                    // setting ex.
                    if (!mRetFlag)
                    {
                        objDB.RollbackTrans(true);
                        return false;
                    }
                    //Submit to Supervisor
                    if (SubmitToHOD1 == 0 || TimesheetAutoApproveOnSubmit)
                    {
                        if (mRetFlag)
                        {
                            objDB.CommitTrans(true);
                            return true;
                        }
                        else
                        {
                            objDB.RollbackTrans(true);
                            return false;
                        }
                    }
                }
                else
                {
                    // Approver path: no header or detail write; the transaction opens only for the
                    // workflow log and the status update.
                    objDB.BeginTrans();
                    mRetFlag = true;
                }
                
                //Save to Workflow & TimeSheetMast
                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB, mProvider);
                // A rejection skips the workflow log; its status change is written in the separate
                // block below.
                if(AppStatus=="R")
                {
                    //No need to Save Workflow Log
                }
                else if(mRetFlag)
                {
                    try
                    {
                        objWorkflow.WorkModule_ID = System.Convert.ToByte(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                        objWorkflow.Feedback_Apr = Remark;

                        objWorkflow.ActualApproverCode = this.ActualApproverCode;
                        // The stage is the highest one already logged for this sheet. A result of
                        // 0 means nothing is logged yet, so a first submission is logged as stage
                        // 1.
                        sWorkflow_Stage = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, SheetMastId, "Workflow_Log", "", 0);
                        if (sWorkflow_Stage == 0)
                        {
                            sWorkflow_Stage = 1;
                        }
                        // When an HOD acts, the sheet is logged as approved at that HOD's own
                        // stage for this employee, and the HOD becomes Apr_emp_code. Changing the
                        // AppStatus property here also makes the later notice text read Approved.
                        if(IsCallFromHOD)
                        {
                            this.AppStatus = "A";
                            sStatusDef_ID = 2;
                            sWorkflow_Stage = objWorkflow.GetEmployeeStage(objWorkflow.WorkModule_ID, HODEmpCode,
                                emp_code, "");
                            Apr_emp_code = HODEmpCode;
                        }
                        // AddWorkflowLog sets WorkflowCompleted when the last stage is reached.
                        // Only then is the header locked (IsEditable 0) and stamped with the
                        // approval time and approver. The transaction commits in both cases.
                        if (objWorkflow.AddWorkflowLog(SheetMastId, emp_code, objWorkflow.WorkModule_ID, sStatusDef_ID, AppDate, sWorkflow_Stage, false))
                        {
                            if (objWorkflow.WorkflowCompleted)
                            {
                                //Update TimeSheetMast Status
                                mCmd1.CommandText = "Update TimeSheetMast Set AppStatus=?, IsEditable=?, ApproveDate=?, ApproveTime=?, Remark=?, Apr_emp_code=? Where SheetMastId=?";
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar); //1
                                mCmd1.Parameters.Add("@IsEditable", OleDbType.TinyInt); //2
                                mCmd1.Parameters.Add("@AprroveDate", OleDbType.DBDate); //3
                                mCmd1.Parameters.Add("@AprroveTime", WebConnection.BraneBex.OleDbDateTime()); //4
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar); //5
                                mCmd1.Parameters.Add("@Apr_emp_code", OleDbType.Integer); //6
                                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer); //7

                                mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                                mCmd1.Parameters["@IsEditable"].Value = 0;
                                mCmd1.Parameters["@AprroveDate"].Value = DateTime.Now.Date;
                                mCmd1.Parameters["@AprroveTime"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                                mCmd1.Parameters["@Remark"].Value = Remark;
                                mCmd1.Parameters["@Apr_emp_code"].Value = Apr_emp_code;
                                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            objDB.CommitTrans(true);
                            mCommitted = true;
                        }
                        else
                        {
                            objDB.RollbackTrans(true);
                            return false;
                        }
                    }
                    catch(Exception exp)
                    {
                        objDB.RollbackTrans(true);
                        ex = exp;
                        return false;
                    }
                }
                // A rejection reopens the sheet for editing (IsEditable 1) and clears
                // SubmitToHOD1, so the employee can submit again; the approve date and time record
                // when it was rejected.
                if(AppStatus == "R")
                {
                    try
                    {
                        //Update TimeSheetMast Status
                        mCmd1.CommandText = "Update TimeSheetMast Set AppStatus=?, IsEditable=?, ApproveDate=?, ApproveTime=?, Remark=?, SubmitToHOD1=? Where SheetMastId=?";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar); //1
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.TinyInt); //2
                        mCmd1.Parameters.Add("@AprroveDate", OleDbType.DBDate); //3
                        mCmd1.Parameters.Add("@AprroveTime", WebConnection.BraneBex.OleDbDateTime()); //4
                        mCmd1.Parameters.Add("@Remark", OleDbType.VarChar); //5
                        mCmd1.Parameters.Add("@SubmitToHOD1", OleDbType.TinyInt); //6
                        mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer); //7

                        mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd1.Parameters["@IsEditable"].Value = 1;
                        mCmd1.Parameters["@AprroveDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@AprroveTime"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                        mCmd1.Parameters["@Remark"].Value = Remark;
                        mCmd1.Parameters["@SubmitToHOD1"].Value = 0;
                        mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        objDB.CommitTrans(true);
                        mCommitted = true;
                    }
                    catch (Exception exp)
                    {
                        objDB.RollbackTrans(true);
                        ex = exp;
                        return false;
                    }
                }

                // Notice stage, reached only after a commit; failures here go to ex and do not
                // change the true result. The template slots are: dgMsg the title, dcMsg the
                // employee label, deMsg the login URL, dfMsg the company name, and ddMsg plain
                // text reused for the SendWhatsAPP body.
                string mEmailBody = "";
                string sMsg = "";
                string yMsg = "";
                string daMsg = "";
                string dbMsg = "";
                string dcMsg = "";
                string ddMsg = "";
                string deMsg = "";
                string dfMsg = "";
                string dgMsg = "";
                string dhMsg = string.Empty;
                HRUserSetup.PayslipUserSetUp objwebuserstp = new HRUserSetup.PayslipUserSetUp(mProvider);
                BridaFen.EmpInfo objEmp = new BridaFen.EmpInfo(mProvider);
                objwebuserstp.WebUserSetup();
                objwebuserstp.GetOtherWebUserSetup();
                dgMsg = "Time Sheet";
                dcMsg = EmpName_WF + " - " + EmpTcode_WF;
                dfMsg = compName;
                deMsg = objwebuserstp.MailUrl;
                ddMsg = string.Empty;
                dbMsg = "";
                // %0a is a URL-encoded line feed; it separates the lines of the SendWhatsAPP text,
                // while the SMS text below uses \n.
                string mCRLF = "%0a";
                System.Web.UI.Page iPage = new System.Web.UI.Page();
                SpineEssData.SpineEssData odata = new SpineEssData.SpineEssData();
                // Validates the session's ModuleKey through the mobile or the ESS check before
                // isSaasClient and EnableWhatsAPP are read from odata.
                if (IsCallfromMobile)
                {
                    odata.ValidateHRMobile(System.Convert.ToString(iPage.Session["ModuleKey"]));
                }
                else
                {
                    odata.ValidateEssKey(System.Convert.ToString(iPage.Session["ModuleKey"]));
                }
                // The workflow is still open, so this is either a rejection or a submission moving
                // to the next approver. Approver details are copied from objWorkflow only on
                // submission; a rejection sends from the ApproverEmail already held.
                if(objWorkflow.WorkflowCompleted == false)
                {
                    if (AppStatus == "R")
                    {
                        sMsg = "Your time sheet for the period " + TorriTix.GlobalFunctions.FormatDate(FromDt, 6) + " to " + TorriTix.GlobalFunctions.FormatDate(ToDt, 6) + " has been Rejected.";
                        yMsg = " Your time sheet for the period " + TorriTix.GlobalFunctions.FormatDate(FromDt, 6) + " to " + TorriTix.GlobalFunctions.FormatDate(ToDt, 6) + " has been Rejected.";
                    }
                    else
                    {
                        ApproverEmail = objWorkflow.ApproverEmail;
                        ApproverName = objWorkflow.ApproverName;
                        ApproverMobile = objWorkflow.ApproverMobile;
                        sMsg = EmpName_WF + " has submited time sheet for the period " + TorriTix.GlobalFunctions.FormatDate(FromDt, 6) + " to " + TorriTix.GlobalFunctions.FormatDate(ToDt, 6);
                        yMsg = " has submited time sheet for the period " + TorriTix.GlobalFunctions.FormatDate(FromDt, 6) + " to " + TorriTix.GlobalFunctions.FormatDate(ToDt, 6);
                    }
                    ddMsg = sMsg;
                    // yMsg has no employee name because dcMsg carries it in its own slot, e.g. "
                    // has submited time sheet for the period X to Y".
                    mEmailBody = TorriTix.GlobalFunctions.GetEmailTemplate(dgMsg, dcMsg, yMsg, deMsg, "", "", dfMsg, "Approve_Reject");
                    try
                    {
                        if (AppStatus == "R")
                        {
                            // A rejection mail goes from the approver to the employee, and the SMS
                            // and SendWhatsAPP notices go to objEmp.Mobile.
                            TorriTix.GlobalFunctions.SendEMail(ApproverEmail, EmpEmail_WF, "Re : Time sheet submission Rejected ", mEmailBody, true);

                            //Send SMS
                            sMsg = TorriTix.GlobalFunctions.GetSMSTemplate(deMsg, sMsg);
                            TorriTix.GlobalFunctions.SendSMS(objwebuserstp.SMSUrl, objwebuserstp.SMSSender, objwebuserstp.SMSUserId, objwebuserstp.SMSPassword, objEmp.Mobile, sMsg);
                            //Send WhatsApp Online Message
                            try
                            {
                                if (odata.isSaasClient)
                                {
                                    if (odata.EnableWhatsAPP)
                                    {
                                        dhMsg = ddMsg + mCRLF + mCRLF + "Please do login with this link" + deMsg;
                                        odata.SendWhatsAPP(dhMsg, objEmp.Mobile, "SKKSPINE");
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                        else
                        { //Send Mail
                            // A submission mail is sent from the admin address when one is set,
                            // otherwise from the employee's own address, to the approver; the SMS
                            // and SendWhatsAPP notices go to the approver's mobile from the
                            // workflow.
                            TorriTix.GlobalFunctions.SendEMail(((objwebuserstp.AdminEmailAdd != "") ? objwebuserstp.AdminEmailAdd : EmpEmail_WF), ApproverEmail, "Time Sheet submitted : " + EmpName_WF, mEmailBody, true);
                            //Send SMS
                            sMsg = TorriTix.GlobalFunctions.GetSMSTemplate(deMsg, sMsg);
                            TorriTix.GlobalFunctions.SendSMS(objwebuserstp.SMSUrl, objwebuserstp.SMSSender, objwebuserstp.SMSUserId, objwebuserstp.SMSPassword, ApproverMobile, sMsg);
                            //Send WhatsApp Online Message
                            try
                            {
                                if (odata.isSaasClient)
                                {
                                    if (odata.EnableWhatsAPP)
                                    {
                                        dhMsg = ddMsg + mCRLF + mCRLF + "Please do login with this link" + deMsg;
                                        odata.SendWhatsAPP(dhMsg, ApproverMobile, "SKKSPINE");
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        ex = exp;
                    }
                    
                }
                else if(objWorkflow.WorkflowCompleted == true)
                {
                    // The employee's details are reloaded from emp_code so the final status
                    // reaches their mail and mobile.
                    objEmp.CallFill_EmpInfo(emp_code);
                    EmpEmail_WF = objEmp.EmailAdd;
                    EmpMobile_WF = objEmp.Mobile;
                    EmpName_WF = objEmp.EmpName;
                    sMsg = "Your time sheet for the period " + TorriTix.GlobalFunctions.FormatDate(FromDt, 6) + " to " + TorriTix.GlobalFunctions.FormatDate(ToDt, 6) + " has been ";
                    string vAction = string.Empty;
                    // The status word comes from AppStatus: A gives Approved, R gives Rejected,
                    // and L or any other letter gives Lapsed.
                    if (AppStatus == "A")
                    {
                        sMsg += "Approved. ";
                        vAction = "Approved";
                    }
                    else if (AppStatus == "R")
                    {
                        sMsg += "Rejected. ";
                        vAction = "Rejected";
                    }
                    else
                    {
                        sMsg += "Lapsed. ";
                        vAction = "Lapsed";
                    }

                    yMsg = sMsg;
                    ddMsg = sMsg;
                    mEmailBody = TorriTix.GlobalFunctions.GetEmailTemplate(dgMsg, "", yMsg, deMsg, "", "", dfMsg, "FinalApp_Status");
                    // The HOD copy puts the employee name and code in the header slot and drops
                    // "Your", so "Your time sheet for ... has been Approved. " becomes " time
                    // sheet for ... has been Approved. ".
                    daMsg = TorriTix.GlobalFunctions.GetEmailTemplate(dgMsg, objEmp.EmpName + " - " + objEmp.EmpTCode, yMsg.Replace("Your", ""), deMsg, "", "", dfMsg, "FinalApp_Status");
                    dbMsg = dbMsg = "Final Approval " + vAction + " " + objEmp.EmpName + " - " + objEmp.EmpTCode + " Time sheet";

                    // The login link is appended only when MailUrl is set; sMsg is then wrapped by
                    // GetSMSTemplate.
                    if (objwebuserstp.MailUrl != "")
                    {
                        sMsg = sMsg + "\n\n Please do login with this link " + objwebuserstp.MailUrl;
                    }
                    try
                    {
                        //Send Mail
                        TorriTix.GlobalFunctions.SendEMail(ApproverEmail, EmpEmail_WF, "Re : Time sheet submission " + vAction, mEmailBody, true);
                        //Send SMS
                        sMsg = TorriTix.GlobalFunctions.GetSMSTemplate(deMsg, sMsg);
                        TorriTix.GlobalFunctions.SendSMS(objwebuserstp.SMSUrl, objwebuserstp.SMSSender, objwebuserstp.SMSUserId, objwebuserstp.SMSPassword, objEmp.Mobile, sMsg);
                        //Send WhatsApp Online Message
                        try
                        {
                            if (odata.isSaasClient)
                            {
                                if (odata.EnableWhatsAPP)
                                {
                                    dhMsg = ddMsg + mCRLF + mCRLF + "Please do login with this link" + objwebuserstp.MailUrl;
                                    odata.SendWhatsAPP(dhMsg, objEmp.Mobile, "SKKSPINE");
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (Exception exp)
                    {
                        ex = exp;
                    }
                    // All HODs are told the final status. This call is outside the try, so an
                    // error here goes to the outer catch, which still returns true because the
                    // data is committed.
                    objWorkflow.SendMailAllHODFinalAppStatus((objwebuserstp.AdminEmailAdd != "") ? objwebuserstp.AdminEmailAdd : string.Empty, daMsg, dbMsg, (byte)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet, emp_code, "", "N");
                }
                return true;
            }
            catch (Exception exp)
            {
                // Every path that reaches the notice stage has already committed, so a notice
                // error returns true here; the rollback below covers only failures before a
                // commit.
                if (mCommitted)
                {
                    ex = exp;
                    return true;
                }
                objDB.RollbackTrans(true);
                ex = exp;
                return false;
            }
            finally
            {

            }
        }
        /// <summary>
        /// Returns true if this employee already has a submitted header (SubmitToHOD1 1) for
        /// SheetId. Any error also returns true, so a failed check reads the same as already
        /// submitted.
        /// </summary>
        public bool CheckIfTSAlreadySubmitted()
        {
            DbDataReader mDr = null;
            try
            {
                bool aFlag = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select sheetmastid from timesheetmast where sheetid=? and emp_code=? AND SubmitToHOD1=1 ");

                mCmd1.Parameters.Add("@sheetid", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@sheetid"].Value = SheetId;
                mCmd1.Parameters["@emp_code"].Value = emp_code;
                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only HasRows is checked and no row is read, so one match or several both give
                // true.
                if (mDr != null)
                {
                    if (mDr.HasRows)
                    {
                        aFlag = true;
                    }
                    mDr.Close();
                }
                return aFlag;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Returns true if the sheet has any detail row with DayFactor above zero.
        /// SaveTimeSheetTrans writes 0 there, so rows it has just created do not count. Any error
        /// returns true.
        /// </summary>
        public bool CheckIfTSDataExist()
        {
            DbDataReader mDr = null;
            try
            {
                bool aFlag = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select EmpCode From DayWisePropSum Where DayFactor > 0 And SheetMastId=? ");
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr != null)
                {
                    if (mDr.HasRows) { aFlag = true; }
                    mDr.Close();
                }
                return aFlag;
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the detail rows, the TimeSheetMastList rows and the header in that order, then
        /// the workflow log, all in one transaction. If DeleteWorkFlowLog returns false, everything
        /// rolls back. Each statement has one ?, so the single parameter is reused unchanged.
        /// </summary>
        public bool DeleteTimeSheetEntry(int mSheetMastId)
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            // Stored so that the DeleteWorkFlowLog call below uses the same id.
            SheetMastId = mSheetMastId;
            try
            {
                mCmd1.CommandText = "Delete from DayWisePropSum where SheetMastId = ? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = mSheetMastId;
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                mCmd1.CommandText = " Delete from TimeSheetMastList Where SheetMastId = ? ";
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                mCmd1.CommandText = " Delete from TimeSheetMast Where SheetMastId = ? ";
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB, mProvider);
                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet), SheetMastId))
                {
                    objDB.CommitTrans(true);
                    return true;
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }
            }
            catch (Exception exp)
            {
                objDB.RollbackTrans(true);
                ex = exp;
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns the day after the latest ToDt in timesheetDef, the first date no defined period
        /// covers; if the maximum ToDt is the 7th, the result is the 8th. With no rows, a NULL
        /// maximum or any error, today's date is returned.
        /// </summary>
        public DateTime GetTimeSheetMaxDate()
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            DateTime mDt = DateTime.Now.Date;
            DbDataReader mDr = null;
            try
            {
                mCmd1.CommandText = "Select Max(ToDt) as tMaxDate from timesheetDef ";
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr.HasRows)
                {
                    mDr.Read();
                    if (mDr["tMaxDate"] != DBNull.Value)
                    {
                        mDt = Convert.ToDateTime(mDr["tMaxDate"]).AddDays(1);
                    }
                }
                mDr.Close();
                return mDt;
            }
            catch (Exception)
            {
                return mDt;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Expands each grid row into one DayWisePropSum row per day. WeekDay1..WeekDay7 are
        /// renamed to the date strings of aFrmDate through aFrmDate+6, so the loop can parse each
        /// column name back into its date. A null table returns false, and the caller then rolls
        /// back the header. The renaming changes the caller's table.
        /// </summary>
        private bool SaveTimeSheetTrans(int aSheetMastId, System.Data.DataTable dtTimeSheetDetails, DateTime aFrmDate, DateTime aToDate, ref OleDbCommand mCmd1)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                if (dtTimeSheetDetails != null)
                {
                    // The dates round-trip through Convert.ToString and Convert.ToDateTime in the
                    // current culture. A column from index 2 onward that is not a renamed weekday
                    // fails to parse and ends in the catch.
                    dtTimeSheetDetails.Columns["WeekDay1"].ColumnName = Convert.ToString(aFrmDate);
                    dtTimeSheetDetails.Columns["WeekDay2"].ColumnName = Convert.ToString(aFrmDate.AddDays(1));
                    dtTimeSheetDetails.Columns["WeekDay3"].ColumnName = Convert.ToString(aFrmDate.AddDays(2));
                    dtTimeSheetDetails.Columns["WeekDay4"].ColumnName = Convert.ToString(aFrmDate.AddDays(3));
                    dtTimeSheetDetails.Columns["WeekDay5"].ColumnName = Convert.ToString(aFrmDate.AddDays(4));
                    dtTimeSheetDetails.Columns["WeekDay6"].ColumnName = Convert.ToString(aFrmDate.AddDays(5));
                    dtTimeSheetDetails.Columns["WeekDay7"].ColumnName = Convert.ToString(aFrmDate.AddDays(6));

                    sb.Append(" INSERT INTO DayWisePropSum ");
                    sb.Append(" (EmpCode, TransDate, MasterType, MasterVal, MasterText, ");
                    sb.Append(" DayFactor,ReportFactor, SheetMastId) VALUES ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?) ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                    mCmd1.Parameters.Add("@MasterText", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                    mCmd1.Parameters.Add("@ReportFactor", OleDbType.Currency);
                    mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);

                    for (int i = 0; i < dtTimeSheetDetails.Rows.Count; i++)
                    {
                        for (int j = 0; j < dtTimeSheetDetails.Columns.Count; j++)
                        {
                            // Columns 0 and 1 are skipped as day columns; column 0 supplies
                            // MasterVal for every day of the row.
                            if (j > 1)
                            {
                                // Days after aToDate end the row early. With aFrmDate on a Monday
                                // and aToDate on a Friday, the Saturday column breaks the loop, so
                                // each grid row gives five inserts.
                                if (Convert.ToDateTime(dtTimeSheetDetails.Columns[j].ColumnName) > aToDate)
                                {
                                    break;
                                }
                                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                                mCmd1.Parameters["@TransDate"].Value = Convert.ToDateTime(dtTimeSheetDetails.Columns[j].ColumnName);
                                mCmd1.Parameters["@MasterType"].Value = MasterType;
                                // Val reads the leading number of the text, so "12 - Task" gives
                                // 12 and text with no leading digits gives 0.
                                mCmd1.Parameters["@MasterVal"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dtTimeSheetDetails.Rows[i][0])));
                                mCmd1.Parameters["@MasterText"].Value = "";
                                // DayFactor and ReportFactor are always 0 here, so these rows only
                                // link a master value to each day; CheckIfTSDataExist does not
                                // count them.
                                mCmd1.Parameters["@DayFactor"].Value = 0;
                                mCmd1.Parameters["@ReportFactor"].Value = 0;
                                mCmd1.Parameters["@SheetMastId"].Value = aSheetMastId;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any insert error returns false; the exception is not kept in ex, and the caller
                // rolls back the whole transaction.
                return false;
            }
        }

    }

    
}
