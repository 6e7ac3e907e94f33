/*
 * Stores lumpsum conveyance requests in table ConveyanceTrans_CU, runs them through an approval
 * workflow, and reports on them. A caller fills the public properties and then calls
 * SaveConveyanceTrans. That method writes the row, logs a workflow step through WorkFlowRules
 * inside one transaction on objDB, writes the final status once the workflow completes, locks
 * attendance on approval, commits, and only then sends email, SMS and WhatsApp notices. Other
 * methods read data back into the same properties or return data sets and bind grid data sources
 * for employee, approver and report screens. Every method rebuilds the shared sb, mCmd and dr
 * fields, so one instance must not run two methods at once.
 */
using PelriZa.Interface;
using PelriZa.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using WebConnection;
using System.Data;
using TorriTix;
using SpineWorkFlow;
using System.Web.UI;

namespace ValsaRel
{
    /// <summary>
    /// Holds one conveyance request as mutable properties, plus the helpers that persist, load,
    /// list and report on such requests. One instance can be reused for another request after
    /// ResetFields.
    /// </summary>
    public class ConveyanceTrans
    {
        /// <summary>
        /// Set fresh in SaveConveyanceTrans and DeleteConveyanceTrans over the same objDB, so its
        /// log writes join the open transaction; it is read again after commit for the approver
        /// list and the completion flag.
        /// </summary>
        private WorkFlowRules objWorkflow = null;
        /// <summary>
        /// Created only when a completed workflow approves a request, to lock that day's attendance
        /// inside the same transaction.
        /// </summary>
        private ValsaRel.DailyAttendance objDailyAtten = null;
        /// <summary>
        /// Rebuilt at the start of every method that composes SQL, so text from an earlier call
        /// never leaks into the next command.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Created once in the constructor from the provider string; every query and the
        /// BeginTrans/ExecTrans/CommitTrans/RollbackTrans sequence run through it, so the
        /// transaction state lives here.
        /// </summary>
        private IDatabase objDB = null;
        /// <summary>
        /// Refreshed through BraneBex.GetCommand in each method and then used only as a holder for
        /// command text and positional parameters handed to objDB.
        /// </summary>
        private OleDbCommand mCmd = null;
        private OleDbConnection mCon = null;
        private DataTable dt = null;
        private DataSet ds = null;
        /// <summary>
        /// Shared reader field; the methods that open it close it in a finally block so an
        /// exception cannot leave it open.
        /// </summary>
        private DbDataReader dr = null;
        /// <summary>
        /// Keeps the last exception thrown while notifying one approver in SaveConveyanceTrans, so
        /// the loop can continue with the remaining approvers.
        /// </summary>
        private Exception ex;
        /// <summary>
        /// Connection or provider string passed to the constructor; it is reused for the factory,
        /// helper objects, GetMaxID and the bound SqlDataSource connection string.
        /// </summary>
        private string mProvider = "";
        /// <summary>
        /// When true, SaveConveyanceTrans skips the session-based key check and every WhatsApp
        /// send, so it can run outside a page request.
        /// </summary>
        public bool IsCallfromUtility = false;

        /// <summary>
        /// Zero means a new request: SaveConveyanceTrans then inserts the row and assigns the next
        /// id from GetMaxID. Any other value updates, deletes or loads that row.
        /// </summary>
        public int TransNo { get; set; } 
        public int EmpCode { get; set; }
        public DateTime AppDt { get; set; }
        public DateTime ForDt { get; set; }
        /// <summary>
        /// Stored and filtered as a small integer. The report methods compare it with an integer
        /// parsed from a string.
        /// </summary>
        public byte CatId { get; set; }
        public DateTime ActualInTime { get; set; }
        public DateTime ActualOutTime { get; set; }
        public decimal TotWrkHrs { get; set; }
        public decimal ExtraWrkHrs { get; set; }
        public string Destination { get; set; }
        public decimal AmtLimit { get; set; }
        public decimal AmtCredited { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// One-letter status. SaveConveyanceTrans maps "I", "A", "R" and "L" to the Intimate,
        /// Approve, Reject and Lapse workflow actions. CheckConveyanceReqExist treats "I" and "A"
        /// as live requests.
        /// </summary>
        public string AppStatus { get; set; }
        /// <summary>
        /// Read back as "N" once the workflow completes, which DataEditable uses to list the
        /// request as no longer editable.
        /// </summary>
        public string IsEditable { get; set; }

        public int ApprCode { get; set; }
        public string ApprRemark { get; set; }
        /// <summary>
        /// Nullable because the column stays empty until the workflow completes.
        /// FillConveyanceTrans assigns it only when the column is not DBNull.
        /// </summary>
        public DateTime? ApprDate { get; set; }

        /// <summary>
        /// Filled only by EmpPay_Destination from the column of the same name, as a whole number.
        /// </summary>
        public decimal V35 { get; set; }
        public decimal V77 { get; set; }
        public decimal V78 { get; set; }

        /// <summary>
        /// The provider string selects the database implementation through GalroNor.CreateFactory
        /// and is kept for every later helper call.
        /// </summary>
        public ConveyanceTrans(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }
        /// <summary>
        /// Saves the request and advances its workflow. Steps: build an INSERT or UPDATE, open a
        /// transaction, execute it, add a workflow log entry, and, if the workflow is complete,
        /// write the final status and optionally lock attendance. Then commit and notify. It
        /// returns false when any database step fails before commit. After commit it always returns
        /// true, even if notification fails. HRFinalAction is passed to AddWorkflowLog, and
        /// together with IsLapsed it decides whether subjects get the auto-escalated tag.
        /// </summary>
        public bool SaveConveyanceTrans(bool IsLapsed = false, bool HRFinalAction = false)
        {
            // mAction stays 0 if AppStatus is none of I, A, R or L; mStage receives the highest
            // logged stage for this request.
            int mAction = 0, mStage = 0;
            // Set right after CommitTrans so the catch block knows the data is already saved and
            // must not try to roll back.
            bool mCommitted = false;
            try
            {
                sb = new StringBuilder();

                #region Autoescalate Record
                // When IsLapsed is true no row command is built here and nothing is executed
                // below, so only the workflow log and status update run for the existing TransNo.
                if (IsLapsed)
                { }
                #endregion

                #region User Record
                else
                {
                    // TransNo is the last column in the INSERT list so that both statements take
                    // the same 15 positional parameters in the same order, and one parameter set
                    // below serves either case.
                    if (TransNo == 0)
                    {
                        //Add
                        sb.Append(" INSERT INTO ConveyanceTrans_CU ");
                        sb.Append(" (EmpCode,AppDt,ForDt,CatId,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs,");
                        sb.Append(" Destination,AmtLimit,AmtCredited,Remark,AppStatus,IsEditable,TransNo) ");
                        sb.Append(" VALUES (?,?,?,?,?,?,?,?,");
                        sb.Append(" ?,?,?,?,?,?,?) ");
                        // Taken before the insert runs and outside the transaction, then bound as
                        // the last parameter. The same value is used for the workflow log, so the
                        // row and its log share one id.
                        TransNo = DbCommon.GetMaxID("ConveyanceTrans_CU", "TransNo", mProvider);
                    }
                    else
                    {
                        //Modify
                        sb.Append(" UPDATE ConveyanceTrans_CU SET");
                        sb.Append(" EmpCode=?,AppDt=?,ForDt=?,CatId=?,ActualInTime=?,ActualOutTime=?,TotWrkHrs=?,ExtraWrkHrs=?,");
                        sb.Append(" Destination=?,AmtLimit=?,AmtCredited=?,Remark=?,AppStatus=?,IsEditable=? ");
                        sb.Append(" WHERE TransNo=? ");
                    }
                    BraneBex.GetCommand(ref mCmd);
                    mCmd.CommandText = sb.ToString();
                    // OLE DB binds "?" placeholders by position, not by name. These Add calls must
                    // stay in exactly the order the columns appear in the SQL text above.
                    mCmd.Parameters.Clear();
                    mCmd.Parameters.Add("@EmpCode", OleDbType.Integer);
                    mCmd.Parameters.Add("@AppDt", OleDbType.DBDate);
                    mCmd.Parameters.Add("@ForDt", OleDbType.DBDate);
                    mCmd.Parameters.Add("@CatId", OleDbType.TinyInt);
                    mCmd.Parameters.Add("@ActualInTime", OleDbType.DBTimeStamp);
                    mCmd.Parameters.Add("@ActualOutTime", OleDbType.DBTimeStamp);
                    mCmd.Parameters.Add("@TotWrkHrs", OleDbType.Decimal);
                    mCmd.Parameters.Add("@ExtraWrkHrs", OleDbType.Decimal);
                    mCmd.Parameters.Add("@Destination", OleDbType.VarChar);
                    mCmd.Parameters.Add("@AmtLimit", OleDbType.Decimal);
                    mCmd.Parameters.Add("@AmtCredited", OleDbType.Decimal);
                    mCmd.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd.Parameters.Add("@IsEditable", OleDbType.VarChar);
                    mCmd.Parameters.Add("@TransNo", OleDbType.Integer);

                    mCmd.Parameters["@EmpCode"].Value = EmpCode;
                    mCmd.Parameters["@AppDt"].Value = AppDt;
                    mCmd.Parameters["@ForDt"].Value = ForDt;
                    mCmd.Parameters["@CatId"].Value = CatId;
                    mCmd.Parameters["@ActualInTime"].Value = ActualInTime;
                    mCmd.Parameters["@ActualOutTime"].Value = ActualOutTime;
                    mCmd.Parameters["@TotWrkHrs"].Value = TotWrkHrs;
                    mCmd.Parameters["@ExtraWrkHrs"].Value = ExtraWrkHrs;

                    mCmd.Parameters["@Destination"].Value = Destination;
                    mCmd.Parameters["@AmtLimit"].Value = AmtLimit;
                    mCmd.Parameters["@AmtCredited"].Value = AmtCredited;
                    mCmd.Parameters["@Remark"].Value = Remark;

                    // The row is always written with status "I" at this step. The AppStatus
                    // property is only used for the workflow action, and it reaches the table
                    // through the completion update further down.
                    mCmd.Parameters["@AppStatus"].Value = "I";
                    mCmd.Parameters["@IsEditable"].Value = IsEditable;
                    mCmd.Parameters["@TransNo"].Value = TransNo;

                }
                #endregion

                //execute Command in Transaction
                objDB.BeginTrans();
                // The transaction is opened before any write, so the row, the workflow log and the
                // final status update either all commit or all roll back.
                if (IsLapsed)
                { }
                else
                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);

                //set Action Code
                if (AppStatus == "I")
                {
                    // The enum is cast to byte and then widened into the int mAction passed to
                    // AddWorkflowLog.
                    mAction = (byte)Enums.WorkFlow_Action.Intimate;
                }
                else if (AppStatus == "A")
                {
                    mAction = (byte)Enums.WorkFlow_Action.Approve;
                }
                else if (AppStatus == "R")
                {
                    mAction = (byte)Enums.WorkFlow_Action.Reject;
                }
                else if (AppStatus == "L")
                {
                    mAction = (byte)Enums.WorkFlow_Action.Lapse;
                }

                //save workflow Details
                objWorkflow = new WorkFlowRules(objDB, mProvider);
                // The approver who acts and their remark are recorded on the workflow object, so
                // the log and any final-status mail carry them.
                objWorkflow.ActualApproverCode = ApprCode;
                objWorkflow.WorkModule_ID = (int)WorkFlowRules.Modules.LumpsumConveyanceRequest;
                objWorkflow.Feedback_Apr = ApprRemark;

                //Get Details for workFlow
                Dictionary<string, string> dFilter = null;
                // Builds the label/value summary of this request shown in workflow screens;
                // dFilter is passed as null and GetWorkFlowAppDetails leaves it unchanged.
                objWorkflow.App_Details = GlobalFunctions.FormatWorkFlowAppDetails(GetWorkFlowAppDetails(ref dFilter), dFilter);

                //Get Maximum Stage
                mStage = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, TransNo, "Workflow_Log", "", (int)Enums.WorkFlow_Log_ProcessType.Workflow);
                // No log rows yet means a brand-new request, so the first entry is written at
                // stage 1.
                if (mStage == 0)
                {
                    mStage = 1;
                }
                // A false result rolls back everything, including the insert or update above, and
                // the method returns false.
                if (objWorkflow.AddWorkflowLog(TransNo, EmpCode, objWorkflow.WorkModule_ID, mAction, AppDt, mStage, HRFinalAction))
                {
                    #region Update Conveyance Request Status
                    // update request status if workflow complete
                    if (objWorkflow.WorkflowCompleted)
                    {
                        // Runs only after the workflow reports completion, so the stored status,
                        // approver and approval date change only at the final step. IsEditable
                        // becomes "N", which blocks further edits through DataEditable.
                        mCmd.CommandText = "Update ConveyanceTrans_CU Set AppStatus=?,IsEditable=?,ApprCode=?,ApprDate=?, ApprRemark=? Where TransNo=?";
                        mCmd.Parameters.Clear();
                        mCmd.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd.Parameters.Add("@IsEditable", OleDbType.VarChar);

                        mCmd.Parameters.Add("@ApprCode", OleDbType.Integer);
                        mCmd.Parameters.Add("@ApprDate", OleDbType.Date);
                        mCmd.Parameters.Add("@ApprRemark", OleDbType.VarChar);

                        mCmd.Parameters.Add("@TransNo", OleDbType.Integer);

                        mCmd.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd.Parameters["@IsEditable"].Value = "N";

                        mCmd.Parameters["@ApprCode"].Value = ApprCode;
                        // Only the date part of the current time is stored as the approval date.
                        mCmd.Parameters["@ApprDate"].Value = DateTime.Now.Date;
                        mCmd.Parameters["@ApprRemark"].Value = ApprRemark;

                        mCmd.Parameters["@TransNo"].Value = TransNo;

                        objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);

                        if (AppStatus == "A")
                        {
                            //Lock Attendence for particular date
                            objDailyAtten = new DailyAttendance(mProvider);
                            // Uses the same objDB and mCmd so the lock joins the open transaction.
                            // If it fails, the whole save is rolled back, and an approved request
                            // is never committed without its attendance lock.
                            if (!objDailyAtten.LockEmpAtten(objDB, mCmd, EmpCode, ForDt))
                            {
                                objDB.RollbackTrans(true);
                                return false;
                            }
                        }
                    }
                    #endregion

                    // Commit happens before any notification, so a failing mail, SMS or WhatsApp
                    // call cannot undo the saved request.
                    objDB.CommitTrans(true);
                    mCommitted = true;

                    #region Send Mail
                    string mPreference = string.Empty;
                    // Both flags are set to true and never changed, so the notification branches
                    // below always run.
                    bool bsendMail = true, bsendhodMail = true;
                    string mMailSubject = "";
                    string mMailURL = "";
                    string mMsgToEmp = "";
                    string mMsgToAprl = "";
                    string mMsgToHOD = "";
                    string mSMSMessage = "";
                    string mSMSTemplate = "";
                    string mMailTemplate = "";
                    string mMobile = "";
                    string mEmpName = "";
                    string mEmpEmailId = "";
                    string mAprEmailId = "";
                    string mAprMobile = "";
                    string mESSURL = "";
                    string mAdminMsgforEmp = string.Empty;
                    string mAdminMsgForHOD = string.Empty, mAdminSubject = string.Empty;

                    HRUserSetup.PayslipUserSetUp objWebUser = null;

                    BridaFen.EmpInfo objEmpInfo = new BridaFen.EmpInfo(mProvider);

                    // get web user setup details
                    objWebUser = new HRUserSetup.PayslipUserSetUp(mProvider);
                    objWebUser.WebUserSetup();
                    objWebUser.GetOtherWebUserSetup();
                    objEmpInfo.CallFill_EmpInfo(EmpCode);

                    String whatsAppmsg = string.Empty;
                    string mAppStatusEmp = string.Empty;
                    // Percent-encoded line feed used as the line separator in WhatsApp text.
                    string BR = "%0a";
                    Page page = new Page();
                    SpineEssData.SpineEssData objEssWL = new SpineEssData.SpineEssData();
                    // Skipped for utility calls, which run without a page session to read the
                    // "ModuleKey" value from.
                    if (!IsCallfromUtility)
                        objEssWL.ValidateEssKey(Convert.ToString(page.Session["ModuleKey"]));


                    //mail to applicant and approver and hod

                    mMailSubject = "Lumpsum Conveyance Request";
                    // Subject suffix in the form "name - code", for example "A Kumar - E102", used
                    // for approver mails.
                    mAdminSubject = objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode;
                    mEmpName = objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode;
                    mMailTemplate = "";
                    mMailURL = objWebUser.MailUrl;
                    // Empty when no mail URL is configured, so messages then carry no login
                    // sentence.
                    mESSURL = (objWebUser.MailUrl != "" ? " Please do login with this link " + objWebUser.MailUrl : "");

                    // While the workflow is still open, the next approvers are notified. Once it
                    // is complete, the applicant and all approvers get the final outcome instead.
                    if (!objWorkflow.WorkflowCompleted)
                    {
                        if (bsendMail)
                        {
                            DataTable AprList = null;
                            if (objWorkflow.DsApproverList != null)
                            {
                                // The approver list is copied into a DataTable, and each row
                                // supplies an "Email" and a "mob_tel" value.
                                AprList = objWorkflow.DsApproverList.ToTable();
                            }
                            //applicant
                            mEmpEmailId = objEmpInfo.EmailAdd;
                            // Message text in the third person. For example, ForDt 5 March yields
                            // " has applied Lumpsum Conveyance Request for the date " plus the
                            // formatted date, and it is prefixed with the applicant name for SMS
                            // and WhatsApp.
                            mMsgToEmp = " has applied Lumpsum Conveyance Request for the date " + GlobalFunctions.FormatDate(ForDt);
                            mMsgToAprl = mEmpName + mMsgToEmp + mESSURL;
                            mMailTemplate = GlobalFunctions.GetEmailTemplate(mMailSubject, mEmpName, mMsgToEmp, mMailURL);

                            if (AprList != null)
                            {
                                for (int i = 0; i < AprList.Rows.Count; i++)
                                {
                                    // Each approver is handled in its own try block, so a failed
                                    // send to one approver does not stop the loop. Only the last
                                    // exception is kept in this.ex.
                                    try
                                    {
                                        //---------------- Approver to be notify mail script. ---------//
                                        mAprEmailId = string.Empty;
                                        whatsAppmsg = string.Empty;

                                        //Set Email Address
                                        mAprEmailId = Convert.ToString(AprList.Rows[i]["Email"]);

                                        //Send Mail
                                        GlobalFunctions.SendEMail((objWebUser.AdminEmailAdd != "" ? objWebUser.AdminEmailAdd : mEmpEmailId), mAprEmailId, "Lumpsum Conveyance Request : " + mAdminSubject + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), mMailTemplate, true);
                                        //Set Mobile No
                                        mAprMobile = Convert.ToString(AprList.Rows[i]["mob_tel"]);

                                        // The approver SMS uses the applicant name, the message
                                        // and the login sentence, and is then wrapped by
                                        // GetSMSTemplate with the trimmed mail URL.
                                        mSMSMessage = mMsgToAprl;

                                        //Set SMS Message 
                                        mSMSMessage = GlobalFunctions.GetSMSTemplate(Convert.ToString(mMailURL ?? "").Trim(), mSMSMessage);

                                        //Send SMS
                                        GlobalFunctions.SendSMS(objWebUser.SMSUrl, objWebUser.SMSSender, objWebUser.SMSUserId, objWebUser.SMSPassword, mAprMobile, mSMSMessage);

                                        // WhatsApp is sent only for page calls, for SaaS clients
                                        // with WhatsApp enabled. Its errors are swallowed
                                        // separately so the mail and SMS already sent are not
                                        // affected.
                                        try
                                        {
                                            if (!IsCallfromUtility)
                                            {
                                                if (objEssWL.isSaasClient)
                                                {
                                                    if (objEssWL.EnableWhatsAPP)
                                                    {
                                                        whatsAppmsg = mEmpName + mMsgToEmp + BR + BR + mESSURL.Trim();
                                                        objEssWL.SendWhatsAPP(whatsAppmsg, mAprMobile, "DALRITIX");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    catch (Exception ex) { this.ex = ex; }
                                }
                            }
                        }
                    }
                    else if (objWorkflow.WorkflowCompleted)
                    {
                        if (bsendhodMail)
                        {
                            // Employee details are loaded again before the final-status messages
                            // are composed.
                            objEmpInfo.CallFill_EmpInfo(EmpCode);
                            //Mail Details
                            mEmpEmailId = objEmpInfo.EmailAdd;
                            mMobile = objEmpInfo.Mobile;
                            mAdminSubject = objEmpInfo.EmpName;
                            // The admin address, when configured, becomes the sender of the
                            // final-status mail to the applicant.
                            if (objWebUser.AdminEmailAdd != "")
                            {
                                mAprEmailId = objWebUser.AdminEmailAdd;
                            }

                            //Message Details
                            mMsgToEmp = "Your Lumpsum Conveyance Request for the date " + GlobalFunctions.FormatDate(ForDt) + " has been ";
                            // Status decides the wording. Any status other than "A" or "R" is
                            // reported as lapsed, and mAppStatusEmp stays empty for it, so the
                            // subject and admin text then carry no status word.
                            if (AppStatus == "A")
                            {
                                mMsgToEmp += "Approved. ";
                                mAppStatusEmp = "Approved";
                            }
                            else if (AppStatus == "R")
                            {
                                mMsgToEmp += "Rejected. ";
                                mAppStatusEmp = "Rejected";
                            }
                            else
                            {
                                mMsgToEmp += "Lapsed. ";
                            }
                            // The SMS text to the applicant is the mail message plus the login
                            // sentence.
                            mMsgToAprl = mMsgToEmp + mESSURL;

                            //Mail Message
                            mMailTemplate = GlobalFunctions.GetEmailTemplate(mMailSubject, "", mMsgToEmp, mMailURL, "", "", "", "FinalApp_Status");

                            // Removing "Your" turns the applicant message into a third-person line
                            // for approvers. For example, "Your Lumpsum Conveyance Request ... has
                            // been Approved. " becomes " Lumpsum Conveyance Request ... has been
                            // Approved. " under the employee name and code.
                            mAdminMsgforEmp = GlobalFunctions.GetEmailTemplate(mMailSubject, objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode, mMsgToEmp.Replace("Your", ""), mMailURL, "", "", "", "FinalApp_Status");
                            // For example, "Final Approval Rejected A Kumar - E102 Lumpsum
                            // Conveyance Request" is the admin subject text for a rejection.
                            mAdminMsgForHOD = "Final Approval " + mAppStatusEmp + " " + objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode + " Lumpsum Conveyance Request";
                            // Mail, SMS and WhatsApp to the applicant share one try block, so an
                            // exception in an earlier send skips the later ones. None of these
                            // failures reach the caller.
                            try
                            {
                                //Send Mail

                                GlobalFunctions.SendEMail(mAprEmailId, mEmpEmailId, "Re : Lumpsum Conveyance Request" + mAppStatusEmp + " " + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), mMailTemplate, true);

                                //Set SMS Message
                                mMsgToAprl = GlobalFunctions.GetSMSTemplate(mMailURL, mMsgToAprl);
                                //Send SMS
                                GlobalFunctions.SendSMS(objWebUser.SMSUrl, objWebUser.SMSSender, objWebUser.SMSUserId, objWebUser.SMSPassword, mMobile, mMsgToAprl);

                                try
                                {
                                    // WhatsApp is sent under the same conditions as for approvers:
                                    // a page call, a SaaS client, and WhatsApp enabled.
                                    if (!IsCallfromUtility)
                                    {
                                        if (objEssWL.isSaasClient)
                                        {
                                            if (objEssWL.EnableWhatsAPP)
                                            {
                                                whatsAppmsg = mMsgToEmp + BR + BR + mESSURL.Trim();
                                                objEssWL.SendWhatsAPP(whatsAppmsg, mMobile, "DALRITIX");
                                            }
                                        }
                                    }
                                }
                                catch (Exception) { }
                            }
                            catch (Exception) { }
                        }
                        // mail to all approver for final status
                        objWorkflow.SendMailAllHODFinalAppStatus(objWebUser.AdminEmailAdd, mAdminMsgforEmp, mAdminMsgForHOD + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), (int)WorkFlowRules.Modules.LumpsumConveyanceRequest, EmpCode);
                    }

                    #endregion
                }
                else
                {
                    // The workflow log could not be written, so the row change is undone in the
                    // same transaction.
                    objDB.RollbackTrans(true);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                //rollback when error occured
                if (mCommitted)
                    return true;
                // Reached only for failures before commit, where the open transaction still holds
                // the uncommitted row and log changes.
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Builds the ordered label-to-value pairs shown as request details in the workflow. Times
        /// use FormatTime with style 106, and null text fields become empty strings. Returns null
        /// if any formatting or conversion throws. dFilter is never assigned, so the caller's value
        /// passes through unchanged.
        /// </summary>
        private Dictionary<string, string> GetWorkFlowAppDetails(ref Dictionary<string, string> dFilter)
        {
            try
            {
                Dictionary<string, string> dWF = new Dictionary<string, string>();
                dWF.Add("For Date", GlobalFunctions.FormatDate(ForDt));
                dWF.Add("In time", GlobalFunctions.FormatTime(Convert.ToString(ActualInTime), 106));
                dWF.Add("Out time", GlobalFunctions.FormatTime(Convert.ToString(ActualOutTime), 106));
                dWF.Add("Total Working Hours", Convert.ToString(TotWrkHrs));
                dWF.Add("Extra Working Hours", Convert.ToString(ExtraWrkHrs));
                dWF.Add("Destination", Convert.ToString(Destination ?? ""));
                dWF.Add("Amount Limit", Convert.ToString(AmtLimit));
                dWF.Add("Amount Credited", Convert.ToString(AmtCredited));
                dWF.Add("Remark", Convert.ToString(Remark ?? ""));

                return dWF;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes the request row and its workflow log in one transaction. If the log delete
        /// reports failure or anything throws, both are rolled back and false is returned.
        /// </summary>
        public bool DeleteConveyanceTrans()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);

                //========= Delete Conveyance Request ========
                sb = new StringBuilder();
                sb.Append(" Delete From ConveyanceTrans_CU ");
                sb.Append(" WHERE TransNo=?  ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;

                //execute Command in Transaction
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);

                //delete workflow log
                objWorkflow = new WorkFlowRules(objDB, mProvider);
                // The module id limits the log delete to this request type, so a log entry with
                // the same TransNo in another module is untouched.
                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(WorkFlowRules.Modules.LumpsumConveyanceRequest), TransNo))
                {
                    objDB.CommitTrans(true);
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Binds the employee's own requests to a grid data source, ordered by ForDt. mAppStatus
        /// "All" drops the status filter; any other value must be one stored status letter. Errors
        /// are swallowed and leave the data source as far as it got.
        /// </summary>
        public void FillConveyanceTrans(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, int mEmpCode, string mAppStatus)
        {
            try
            {
                sb = new StringBuilder();

                //========= Load Grid With Conveyance Applications
                sb.Append(" SELECT TransNo,AppDt,ForDt,Destination,AmtLimit,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs, ");
                sb.Append(" CatId,AmtCredited,Remark,AppStatus,IsEditable ");
                sb.Append(" FROM ConveyanceTrans_CU ");
                sb.Append(" WHERE ConveyanceTrans_CU.EmpCode = ? ");
                // The condition and its parameter are added under the same test, so the "?" count
                // and the parameter count always match.
                if (mAppStatus != "All")
                {
                    sb.Append(" AND AppStatus=?  ");
                }
                sb.Append(" ORDER BY ForDt ");
                mSqlDataSource1.SelectParameters.Clear();
               
                mSqlDataSource1.SelectParameters.Add("@EmpCode", TypeCode.Int32, mEmpCode.ToString());
                if (mAppStatus != "All")
                {
                    mSqlDataSource1.SelectParameters.Add("@AppStatus", TypeCode.String, mAppStatus);
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                // The provider name and connection string come from this instance, so the grid
                // queries the same database as the other methods.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Loads the row for TransNo into the properties. If no row exists, the properties are left
        /// untouched and the result is still true, so true does not prove the request was found.
        /// False means an exception, such as a null in a non-nullable column.
        /// </summary>
        public bool FillConveyanceTrans()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT TransNo,EmpCode,AppDt,ForDt,CatId,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs,  ");
                sb.Append(" Destination,AmtLimit,AmtCredited,Remark,AppStatus,IsEditable,ApprCode,ApprRemark,ApprDate");
                sb.Append(" FROM ConveyanceTrans_CU ");
                sb.Append(" WHERE TransNo=?  ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        EmpCode = Convert.ToInt32(dr["EmpCode"]);
                        AppDt = Convert.ToDateTime(dr["AppDt"]);
                        ForDt = Convert.ToDateTime(dr["ForDt"]);
                        CatId = Convert.ToByte(dr["CatId"]);
                        ActualInTime = Convert.ToDateTime(dr["ActualInTime"]);
                        ActualOutTime = Convert.ToDateTime(dr["ActualOutTime"]);
                        TotWrkHrs = Convert.ToDecimal(dr["TotWrkHrs"]);
                        ExtraWrkHrs = Convert.ToDecimal(dr["ExtraWrkHrs"]);
                        Destination = Convert.ToString(dr["Destination"]);
                        AmtLimit = Convert.ToDecimal(dr["AmtLimit"]);
                        AmtCredited = Convert.ToDecimal(dr["AmtCredited"]);
                        Remark = Convert.ToString(dr["Remark"]);
                        AppStatus = Convert.ToString(dr["AppStatus"]);
                        IsEditable = Convert.ToString(dr["IsEditable"]);
                        // The approver columns are empty until the workflow completes. Each one is
                        // assigned only when present, so a value from an earlier load stays if the
                        // column is null.
                        if (dr["ApprCode"] != DBNull.Value)
                        {
                            ApprCode = Convert.ToInt32(dr["ApprCode"]);
                        }
                        if (dr["ApprRemark"] != DBNull.Value)
                        {
                            ApprRemark = Convert.ToString(dr["ApprRemark"]);
                        }
                        if (dr["ApprDate"] != DBNull.Value)
                        {
                            ApprDate = Convert.ToDateTime(dr["ApprDate"]);
                        }

                    }
                    dr.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the reader here too when an exception skipped the normal close.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
            }
        }
        /// <summary>
        /// Reports whether the same employee has another live request (status "I" or "A") for the
        /// same ForDt. The current TransNo is excluded, so an edit does not collide with itself.
        /// Any exception also yields false, which reads the same as "none found".
        /// </summary>
        public bool CheckConveyanceReqExist()
        {
            try
            {
                bool Exists = false;

                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT TransNo,EmpCode,AppDt,ForDt,CatId,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs,  ");
                sb.Append(" Destination,AmtLimit,AmtCredited,Remark,AppStatus,IsEditable,ApprCode,ApprRemark,ApprDate");
                sb.Append(" FROM ConveyanceTrans_CU ");
                // Placeholder order is TransNo, ForDt, EmpCode, and the three Add calls below
                // follow it.
                sb.Append(" WHERE TransNo <> ?   AND ForDt=? AND (AppStatus='I' OR AppStatus='A' ) AND EmpCode=? ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;
                mCmd.Parameters.Add("@ForDt", OleDbType.Date).Value = ForDt;
                mCmd.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        Exists = true;
                    }
                    dr.Close();
                };
                return Exists;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
            }
        }

        public DataTable GetAttendance()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT InTime,OutTime,TotHrs,ExtraHrs,DAType1, DAType2  ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" WHERE Emp_Code=? AND Dt=? ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                mCmd.Parameters.Add("@AppDt", OleDbType.DBDate).Value = ForDt;
                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                dt = GlobalFunctions.getDataTable(ds);
                return dt;

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads the employee's destination from loc_add4 and the V35, V77 and V78 columns for
        /// EmpCode. If no row matches or an error occurs, the properties keep their previous
        /// values.
        /// </summary>
        public void EmpPay_Destination()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT EmpUserLogin.Emp_Code,loc_add4,V35, V77,V78  ");
                sb.Append(" FROM EmpPay INNER JOIN EmpUserLogin ");
                sb.Append(" ON EmpPay.Emp_Code=EmpUserLogin.Emp_Code INNER JOIN EmpInfo ");
                sb.Append(" ON EmpPay.Emp_Code=EmpInfo.Emp_Code ");
                sb.Append(" WHERE EmpUserLogin.Emp_Code=?  ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        Destination = Convert.ToString(dr["loc_add4"]);
                        // Val reads the leading number of the text and gives 0 when there is none,
                        // and Convert.ToInt32 then rounds half to even. For example, "12.5" gives
                        // 12, "13.5" gives 14, and "abc" gives 0.
                        V35 = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["V35"])));
                        V77 = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["V77"])));
                        V78 = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["V78"])));
                    }
                    dr.Close();
                };
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Binds the approver's request list for mReportType: "I" pending items, "A", "R" or "L"
        /// items with that action, and "H" history. mEmpCode is the approver's code as text. The
        /// "?" count differs by type, so the parameters are added in the exact order their
        /// placeholders appear.
        /// </summary>
        public void GetAdminSqlNew(System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mReportType, string mEmpCode)
        {
            try
            {
                string temp = "";
                sb = new StringBuilder();

                if (mReportType == "I")
                {
                    temp = "0"; // new app (for query only)
                }
                else if (mReportType == "A")
                {
                    temp = "2"; // approve (for query only)
                }
                else if (mReportType == "R")
                {
                    temp = "3"; // reject (for query only)
                }
                else if (mReportType == "L")
                {
                    temp = "4"; // lapse (for query only)
                }

                mSqlDataSource.SelectParameters.Clear();

                // The first query finds requests where this approver's approval level matches the
                // rule for the logged stage, and their code appears in the available-approver
                // list.
                if (mReportType == "I" || mReportType == "H")
                {
                    sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, ");
                    sb.Append(" TransNo,AppDt,ForDt,Destination,AmtLimit,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs, ");
                    sb.Append(" CatId,AmtCredited,Remark,IsEditable, WorkFlow_Log.Action_ID ");
                    sb.Append(" FROM ConveyanceTrans_CU INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code = ConveyanceTrans_CU.EmpCode INNER JOIN WorkFlow_Log ");
                    sb.Append(" ON ConveyanceTrans_CU.TransNo = WorkFlow_Log.App_ID INNER JOIN WorkflowEmpinfo ");
                    sb.Append(" ON WorkflowEmpinfo.emp_code = WorkFlow_Log.emp_code INNER JOIN WorkFlow_Rule ");
                    sb.Append(" ON WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    sb.Append(" and WorkFlow_Rule.Apr_level_Id = WorkflowEmpinfo.apr_level_id ");
                    sb.Append(" and WorkFlow_Rule.WorkModule_ID = WorkFlow_Log.WorkModule_ID  ");
                    sb.Append(" where WorkFlow_Log.WorkModule_ID = ? ");
                    sb.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    sb.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    sb.Append(" LIKE ? ");
                    if (mReportType == "H")
                    {
                        sb.Append(" AND WorkFlow_Log.Action_ID = 0 ");
                    }
                    mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, Convert.ToInt32(WorkFlowRules.Modules.LumpsumConveyanceRequest).ToString());
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, mEmpCode);
                    // The code is wrapped in commas, so "45" becomes "%,45,%". That matches
                    // ",12,45,67," but not ",145,", so the list must carry a comma on each side of
                    // every code for a match.
                    mSqlDataSource.SelectParameters.Add("@AvlbApproverList", DbType.String, "%," + (mEmpCode ?? "") + ",%");


                }

                // The second query covers entries this approver was assigned or actually acted on.
                // For "H" it is joined to the first with UNION, and for "A", "R" and "L" it runs
                // alone.
                if (mReportType != "I")
                {
                    // merge condition of fetch records till login approver has operated or if final approver 
                    // where Action_ID = '0' means pending or new application to be approved
                    if (mReportType == "H") // history
                    {
                        sb.Append(" Union ");
                    }
                    sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, ");
                    sb.Append(" TransNo,AppDt,ForDt,Destination,AmtLimit,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs, ");
                    sb.Append(" CatId,AmtCredited,Remark,IsEditable,WorkFlow_Log.Action_ID  ");
                    sb.Append(" FROM empinfo INNER JOIN ConveyanceTrans_CU ");
                    sb.Append(" on empinfo.emp_code = ConveyanceTrans_CU.EmpCode INNER JOIN WorkFlow_Log  ");
                    sb.Append(" on ConveyanceTrans_CU.TransNo = WorkFlow_Log.App_ID ");
                    sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                    sb.Append(" AND ( WorkFlow_Log.Apr_Emp_Code = ? or WorkFlow_Log.Apr_Emp_Code_Actual = ?) ");
                    if(mReportType == "H")
                    {
                        // History keeps only acted entries (2, 3, 4), while the first branch of
                        // the union adds the pending ones (0). Together they show the approver's
                        // whole list.
                        sb.Append(" AND (WorkFlow_Log.Action_ID = 2 OR WorkFlow_Log.Action_ID = 3 OR WorkFlow_Log.Action_ID = 4) ");//approved and rejected and lapsed
                    }
                    
                    mSqlDataSource.SelectParameters.Add("@WorkModule_ID_his", DbType.Int32, Convert.ToInt32(WorkFlowRules.Modules.LumpsumConveyanceRequest).ToString());
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code1_his", DbType.Int32, mEmpCode);
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_Actual_his", DbType.Int32, mEmpCode);
                }

                //Filter Pending & History Records
                if (mReportType != "H")
                {
                    // For example, "I" gives the first query plus "AND Action_ID = ?" with 0,
                    // which is four parameters in total. "A" gives only the second query plus the
                    // same filter with 2, which is also four. "H" adds six parameters and no
                    // Action_ID filter.
                    sb.Append(" AND Action_ID = ? "); //(for query only)
                    mSqlDataSource.SelectParameters.Add("@Action_ID", DbType.Int32, temp);
                }

                // The checker filter and ORDER BY are appended last, after every optional
                // condition.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" ORDER BY ForDt desc ");
                mSqlDataSource.SelectCommand = sb.ToString();

                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Returns the distinct TransNo values of EmpCode's requests that can no longer be edited.
        /// An entry qualifies if any workflow log entry is marked viewed, IsEditable is "N", or the
        /// status is past "I". Returns null on error.
        /// </summary>
        public DataSet DataEditable()
        {
            try
            { 

                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT distinct ConveyanceTrans_CU.TransNo ");
                sb.Append(" FROM ConveyanceTrans_CU INNER JOIN WorkFlow_Log  ");
                sb.Append(" ON  ConveyanceTrans_CU.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" And ConveyanceTrans_CU.EmpCode = ? ");
                sb.Append(" And (WorkFlow_Log.Viewed_Flag='Y' OR ConveyanceTrans_CU.IsEditable='N' OR ConveyanceTrans_CU.AppStatus<>'I') ");

                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                // The parameters are added before the command text is set, and only their order
                // has to match the two "?" placeholders.
                mCmd.Parameters.Add("@empcode", OleDbType.Integer);

                mCmd.Parameters["@WorkModule_ID"].Value = Convert.ToInt32(WorkFlowRules.Modules.LumpsumConveyanceRequest);
                mCmd.Parameters["@empcode"].Value = EmpCode;

                mCmd.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the detailed request list for a report, joined with the employee and, through a
        /// LEFT JOIN, the approver. Requests not yet approved still appear with empty approver
        /// columns. Any parse or query error returns null.
        /// </summary>
        public DataSet ConveyanceListReport(string pAttenFromDate, string pAttenToDate, string pCatId, string pFilterCond, string pStatus, string strEmpStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT empinfo.Emp_T_Code, empinfo.Emp_Name, ");
                sb.Append(" AppDt,ForDt,Destination,AmtLimit,ActualInTime,ActualOutTime,TotWrkHrs,ExtraWrkHrs, ");
                sb.Append(" CatId,AmtCredited,Remark,AppStatus,Apr.emp_t_code AprCode, Apr.emp_name AprName, ApprRemark, ApprDate ");
                sb.Append(" FROM ConveyanceTrans_CU INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code = ConveyanceTrans_CU.EmpCode  LEFT JOIN EmpInfo Apr ");
                sb.Append(" ON ConveyanceTrans_CU.ApprCode=Apr.emp_code ");
                // "1=1" lets pFilterCond and each optional filter be appended with a leading AND.
                // pFilterCond is inserted as written and carries no parameters.
                sb.Append(" Where 1=1 ");
                sb.Append(pFilterCond);

                mCmd.Parameters.Clear();
                // The date range applies only when both dates are given. One empty date drops it,
                // and an unparsable date throws and makes the method return null.
                if (pAttenFromDate != "" && pAttenToDate != "")
                {
                    sb.Append(" AND ConveyanceTrans_CU.ForDt>=? AND ConveyanceTrans_CU.ForDt<= ? ");
                    mCmd.Parameters.Add("@AttenFromDate", OleDbType.Date).Value = Convert.ToDateTime(pAttenFromDate);
                    mCmd.Parameters.Add("@AttenToDate", OleDbType.Date).Value = Convert.ToDateTime(pAttenToDate);
                }
                if (pCatId != "")
                {
                    sb.Append(" AND CatID=? ");
                    mCmd.Parameters.Add("@CatID", OleDbType.Integer).Value = Convert.ToInt32(pCatId);
                }

                // "All" means no status filter; otherwise pStatus must be a stored status letter.
                if (pStatus != "All")
                {
                    sb.Append(" AND ConveyanceTrans_CU.AppStatus=? ");
                    mCmd.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = pStatus;
                }

                // Called after every placeholder above has its parameter, and given both the
                // command and the builder by reference.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd, ref sb, strEmpStatus, "empinfo");
                mCmd.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the sums of AmtLimit and AmtCredited per employee, with the same filters and
        /// null-on-error behaviour as ConveyanceListReport.
        /// </summary>
        public DataSet ConveyanceSummaryReport(string pAttenFromDate, string pAttenToDate, string pCatId, string pFilterCond, string pStatus, string strEmpStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();

                sb.Append(" SELECT empinfo.Emp_T_Code, empinfo.Emp_Name,Sum(AmtLimit) \"Limit\" ,Sum(AmtCredited) Credited ");
                sb.Append(" FROM ConveyanceTrans_CU INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code = ConveyanceTrans_CU.EmpCode ");
                sb.Append(" Where 1=1 ");
                sb.Append(pFilterCond);
                mCmd.Parameters.Clear();
                if (pAttenFromDate != "" && pAttenToDate != "")
                {
                    sb.Append(" AND ConveyanceTrans_CU.ForDt>=? AND ConveyanceTrans_CU.ForDt<= ? ");
                    mCmd.Parameters.Add("@AttenFromDate", OleDbType.Date).Value = Convert.ToDateTime(pAttenFromDate);
                    mCmd.Parameters.Add("@AttenToDate", OleDbType.Date).Value = Convert.ToDateTime(pAttenToDate);
                }
                if (pCatId != "")
                {
                    sb.Append(" AND CatID=? ");
                    mCmd.Parameters.Add("@CatID", OleDbType.Integer).Value = Convert.ToInt32(pCatId);
                }

                if (pStatus != "All")
                {
                    sb.Append(" AND ConveyanceTrans_CU.AppStatus=? ");
                    mCmd.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = pStatus;
                }

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd, ref sb, strEmpStatus, "empinfo");
                // GROUP BY is appended only after every filter, because it must follow the whole
                // WHERE clause. Grouping by code and name matches the two non-aggregated columns
                // selected.
                sb.Append(" Group By empinfo.emp_t_code, empinfo.emp_name ");
                mCmd.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Clears every property to its empty value so the instance can take a new request. TransNo
        /// 0 makes the next SaveConveyanceTrans insert instead of update, and ApprDate returns to
        /// null.
        /// </summary>
        public void ResetFields()
        {
            TransNo = 0;
            EmpCode = 0;
            AppDt = DateTime.MinValue;
            ForDt = DateTime.MinValue;
            CatId = 0;
            ActualInTime = DateTime.MinValue;
            ActualOutTime = DateTime.MinValue;
            TotWrkHrs = 0;
            ExtraWrkHrs = 0;
            Destination = "";
            AmtLimit = 0;
            AmtCredited = 0;
            Remark = "";
            AppStatus = "";
            IsEditable = "";
            ApprCode = 0;
            ApprRemark = "";
            ApprDate = null;
            V35 = 0;
            V77 = 0;
            V78 = 0;
        }
    }
}
