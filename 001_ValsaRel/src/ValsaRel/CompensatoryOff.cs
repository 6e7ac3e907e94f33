/*
 * Records compensatory-off applications in compofftrans_cu and carries them through the approval
 * workflow. SaveCompensatoryOff writes the application and adds a workflow log step through
 * WorkFlowRules. On the last step it writes the final status and, for an approval, locks that
 * day's attendance through DailyAttendance, all in one objDB transaction; messages go out only
 * after the commit. Other methods feed SqlDataSource objects or DataSets for employee, approver
 * and report views, load one application into the properties, delete one with its workflow log,
 * test for clashes and total CO plus hours. sb, mCmd1 and ds are rebuilt by each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WebConnection;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using TorriTix;
using SpineWorkFlow;
using System.Data.OleDb;
using PelriZa.Interface;
using System.Text.RegularExpressions;

namespace ValsaRel
{
    /// <summary>
    /// The public properties hold one application keyed by TransNo; GetCompoffTrans_CUDetails fills
    /// them and SaveCompensatoryOff writes them.
    /// </summary>
    public class CompensatoryOff
    {        
        /// <summary>
        /// Holds the last exception caught by SaveCompensatoryOff, DeleteCompoffTrans_CU or
        /// GetCompoffTrans_CUDetails, including a failure to message one approver, which does not
        /// stop the others.
        /// </summary>
        public System.Exception ex = null;
        private StringBuilder sb;
        DataSet ds;
        /// <summary>
        /// Created only when a completed workflow ends in approval.
        /// </summary>
        DailyAttendance objDailyAtten = null;
        /// <summary>
        /// Created anew by each save and each delete.
        /// </summary>
        WorkFlowRules objWorkflow = null;
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        /// <summary>
        /// Also used as the ConnectionString of every SqlDataSource this class fills.
        /// </summary>
        string mProvider = "";
        private IDatabase objDB = null;

        /// <summary>
        /// When true, the save skips the steps that read Session through a new Page and the
        /// WhatsApp sends that depend on them; Session is only reachable inside a web request.
        /// </summary>
        public bool IsCallfromUtility = false;
        public CompensatoryOff(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        #region Public Properties
        /// <summary>
        /// A value of 0 makes SaveCompensatoryOff insert and take a new number; any other value
        /// updates that row.
        /// </summary>
        public int TransNo { get; set; }

        public int EmpCode { get; set; }

        public DateTime AppDt { get; set; }

        public DateTime ForDt { get; set; }

        /// <summary>
        /// The list queries turn 1 to 4 into "Additional Work", "Absentasim", "Worked on weekly
        /// off" and "Worked on paid holiday"; any other value shows as NULL there.
        /// </summary>
        public byte CatId { get; set; }

        public DateTime ActualInTime { get; set; }

        public DateTime ActualOutTime { get; set; }

        public double? TotWrkHrs { get; set; }

        public double? ExtraWrkHrs { get; set; }

        public double? COPlusHrs { get; set; }

        public string Remark { get; set; }

        public string AppStatus { get; set; }

        /// <summary>
        /// Set to "N" when the workflow completes; CompOffDataEditable picks out rows marked "N".
        /// </summary>
        public string IsEditable { get; set; }

        public int ApprCode { get; set; }

        public string ApprRemark { get; set; }

        /// <summary>
        /// A missing value is written as NULL by the save.
        /// </summary>
        public DateTime? ApprDate { get; set; }

        public double? LateHrs { get; set; }
        public string Userkey { get; set; }
        public string GUID { get; set; }

        public string ApproverEmail { get; set; }

        public string ApproverName { get; set; }

        public string ApproverMobile { get; set; }

        public string ApproverTCode { get; set; }

        public string EmpEmail_WF { get; set; }

        public string EmpName_WF { get; set; }

        public string EmpMobile_WF { get; set; }

        public string EmpTcode_WF { get; set; }

        public string MailUrl { get; set; }

        public string SendEmailToAppr { get; set; }

        public string SendSMSToAppr { get; set; }

        public string SendEmailToEmp { get; set; }

        public string SendSMSToEmp { get; set; }
        #endregion

        /// <summary>
        /// Saves the application and moves it one workflow step. IsLapsed skips the insert or
        /// update and only logs the step and sends messages; HRFinalAction goes to AddWorkflowLog
        /// and keeps "[Auto escalated]" out of subjects. Returns false when the log step or the
        /// attendance lock fails, and true once committed even if a later message step throws.
        /// </summary>
        public bool SaveCompensatoryOff(bool IsLapsed = false, bool HRFinalAction = false)
        {
            int Stage = 0, workflowAction = 0;
            bool committed = false;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // On a lapse no insert or update is built or run; only the workflow steps below
                // act on the existing TransNo.
                if(IsLapsed)
                {
                    // append nothing
                }
                else
                { 
                if (TransNo == 0)
                {
                    sb.Append(" Insert into compofftrans_cu (EmpCode, AppDt, ForDt, ");
                    sb.Append(" CatId, ActualInTime, ActualOutTime, TotWrkHrs, ");
                    sb.Append(" ExtraWrkHrs, COPlusHrs, Remark, AppStatus, IsEditable, ");
                    // TransNo is last in the insert list, as in the update's WHERE, so the
                    // seventeen parameters below serve both statements in one order.
                    sb.Append(" ApprCode, ApprRemark, ApprDate, LateHrs, TransNo) Values ");
                    sb.Append(" ( ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?) ");
                    // The number from DbCommon.GetMaxID is stored before the insert and becomes
                    // the App_ID of the workflow log entry below; the property keeps it after a
                    // failure too.
                    TransNo = DbCommon.GetMaxID("compofftrans_cu", "TransNo", mProvider);
                
                }
                else
                {
                    sb.Append(" UPDATE compofftrans_cu SET EmpCode= ?, AppDt= ?, ForDt= ?, CatId= ?, ActualInTime= ?,");
                    sb.Append(" ActualOutTime= ?, TotWrkHrs= ?, ExtraWrkHrs= ?, COPlusHrs= ?, Remark= ?, ");
                    sb.Append(" AppStatus= ?, IsEditable= ?, ApprCode= ?, ApprRemark= ?, ApprDate= ?, LateHrs=? ");
                    sb.Append(" WHERE TransNo=? ");
                   }
                mCmd1.CommandText = sb.ToString();
                // Placeholders bind by position, so each Add below follows the column order shared
                // by both statements.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@AppDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ForDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@CatId", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ActualInTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ActualOutTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@TotWrkHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@ExtraWrkHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@COPlusHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ApprCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@ApprRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ApprDate", OleDbType.DBDate);
                mCmd1.Parameters["@ApprDate"].IsNullable = true;
                mCmd1.Parameters.Add("@LateHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                

                //set the values
                mCmd1.Parameters["@EmpCode"].Value = EmpCode;
                mCmd1.Parameters["@AppDt"].Value = AppDt;
                mCmd1.Parameters["@ForDt"].Value = ForDt;
                mCmd1.Parameters["@CatId"].Value = CatId;
                mCmd1.Parameters["@ActualInTime"].Value = ActualInTime;
                mCmd1.Parameters["@ActualOutTime"].Value = ActualOutTime;
                mCmd1.Parameters["@TotWrkHrs"].Value = TotWrkHrs;
                mCmd1.Parameters["@ExtraWrkHrs"].Value = ExtraWrkHrs;
                mCmd1.Parameters["@COPlusHrs"].Value = COPlusHrs;
                mCmd1.Parameters["@Remark"].Value = Remark;
                // Insert and update always write "I"; the status in AppStatus reaches the row only
                // once the workflow completes.
                mCmd1.Parameters["@AppStatus"].Value = "I";
                mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                mCmd1.Parameters["@ApprCode"].Value = ApprCode;
                mCmd1.Parameters["@ApprRemark"].Value = ApprRemark;
                // A null ApprDate is sent as DBNull, which IsNullable above allows.
                if (!ApprDate.HasValue)
                {
                    mCmd1.Parameters["@ApprDate"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ApprDate"].Value = ApprDate;
                }
                mCmd1.Parameters["@LateHrs"].Value = LateHrs;
                mCmd1.Parameters["@TransNo"].Value = TransNo;
                   }
                // The transaction opens only after the statement is built and covers the
                // application row, the workflow log and the final update below.
                objDB.BeginTrans();
                if(IsLapsed)
                {
                    // do nothing
                } else objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //set then action to apply on workflow
                if (AppStatus == "I")
                {
                    // Any status other than I, A, R or L, such as O, keeps the action at 0.
                    workflowAction = 0;  // 0-Applied
                }
                else if (AppStatus == "A")
                {
                    workflowAction = 2; // 2-Approved
                }
                else if (AppStatus == "R")
                {
                    workflowAction = 3; // 3-Rejected
                }
                else if (AppStatus == "L")
                {
                    workflowAction = 4; // 4-Lapsed
                }
                //cover the work approval details
                objWorkflow = new WorkFlowRules(objDB, mProvider);
                // The WorkFlowRules object was given the same objDB that holds the open
                // transaction.
                objWorkflow.ActualApproverCode = ApprCode;
                objWorkflow.WorkModule_ID = (int)WorkFlowRules.Modules.CompOff;

                objWorkflow.Feedback_Apr = ApprRemark;
                Dictionary<string, string> dWFilter = null;
                // The dictionary from GetWorkFlowAppDetails lists date, times, hours and remark;
                // dWFilter stays null and is passed along as it is.
                objWorkflow.App_Details = GlobalFunctions.FormatWorkFlowAppDetails(GetWorkFlowAppDetails(ref dWFilter), dWFilter);
                // The stage is read for this module and TransNo; 0 means no earlier log entry, so
                // a first application starts at stage 1.
                Stage = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, TransNo, "Workflow_Log", "", 0);
                if (Stage == 0) Stage = 1;
                //add the work into the worlflow log table
                if (objWorkflow.AddWorkflowLog(TransNo, EmpCode, objWorkflow.WorkModule_ID, workflowAction, AppDt, Stage, HRFinalAction))
                {
                    //check if the workflow has completed
                    if (objWorkflow.WorkflowCompleted)
                    {
                        // Reached when WorkflowCompleted is set after AddWorkflowLog. The six
                        // placeholders are status, editable flag, approver, date, remark and
                        // TransNo, matching the six parameters below.
                        mCmd1.CommandText = "Update compofftrans_cu Set AppStatus=?,IsEditable=?,ApprCode=?,ApprDate=?, ApprRemark=? Where TransNo=?";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@ApprCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ApprDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@ApprRemark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);                        

                        mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd1.Parameters["@IsEditable"].Value = "N";
                        mCmd1.Parameters["@ApprCode"].Value = ApprCode;
                        // The approval date written is today's date, not the ApprDate property.
                        mCmd1.Parameters["@ApprDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@ApprRemark"].Value = ApprRemark;
                        mCmd1.Parameters["@TransNo"].Value = TransNo;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        //update the dailyatten table with the work request
                        if (AppStatus == "A")
                        {
                            // Only an approval locks attendance; LockEmpAtten receives objDB and
                            // mCmd1 so it works inside the open transaction. If it fails, the
                            // rollback also removes the log step and any insert or update from
                            // this call.
                            objDailyAtten = new DailyAttendance(mProvider);
                            if (!objDailyAtten.LockEmpAtten(objDB, mCmd1, EmpCode, ForDt))
                            {
                                objDB.RollbackTrans(true);
                                return false;
                            }
                        }
                    }

                    // committed is set right after the commit so any exception in the messages
                    // below makes the catch return true without a rollback.
                    objDB.CommitTrans(true);
                    committed = true;
                        #region Send Mail/SMS
                        // The reports sent from here are mail, SMS and WhatsApp, built after the
                        // data is already committed.
                        bool MailRecd = true;
                        bool MailRecdEmp = true;
                        string Message = "";
                        string strMessage = "";
                        string empname = string.Empty;
                        string mailUrl = "";

                        string finalAppStatus = "", finalAppMessage = "", statusMessage = "", MessageSection2 = "";
                        string pDear = "", pCC = "", emailaddress = "", mobileno = "";
                        string SubjectAlert = "", arrapprover = "", hodEmail = "", hodMob = "", HODName = "";
                        DataTable dtMail = null;
                        // Its two setup calls run before any of the admin address, mail URL or SMS
                        // settings below are read.
                        HRUserSetup.PayslipUserSetUp objPSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                        BridaFen.EmpInfo objEMailFill = new BridaFen.EmpInfo(mProvider);
                        objPSetup.WebUserSetup();
                        objPSetup.GetOtherWebUserSetup();
                        // Fills the applicant's name, code and email used in subjects and as the
                        // fallback sender.
                        objEMailFill.CallFill_EmpInfo(EmpCode);
                        string MailType = "CO Encashment Request";
                        SubjectAlert = objEMailFill.EmpName + " - " + objEMailFill.EmpTCode;
                        string EmpDetail = objEMailFill.EmpName + " - " + objEMailFill.EmpTCode;
                        arrapprover = "";
                        mailUrl = objPSetup.MailUrl;
                        // Example: with MailUrl set, " Please do login with this link " plus the
                        // URL is appended to messages; with MailUrl empty nothing is appended.
                        statusMessage = objPSetup.MailUrl != "" ? " Please do login with this link " + objPSetup.MailUrl : "";
                        //Mail and SMS to the Immediate Approver-------------------    
                        if (!objWorkflow.WorkflowCompleted)
                        {
                            // Before the last step the next approvers from DsApproverList get mail
                            // and SMS; after it the employee learns the outcome and every HOD gets
                            // a copy.
                            if (MailRecd)
                            {
                              
                                dtMail = null;
                                // With no approver list, dtMail stays null and no approver is
                                // messaged.
                                if (objWorkflow.DsApproverList != null)
                                {
                                    dtMail = objWorkflow.DsApproverList.ToTable();
                                }
                                emailaddress = objEMailFill.EmailAdd;

                                strMessage = " has applied CO Encashment request for the date " + GlobalFunctions.FormatDate(ForDt, GlobalFunctions.DATETIME.Display);

                                Message = EmpDetail + strMessage + statusMessage;

                                pDear = GlobalFunctions.GetEmailTemplate(MailType, EmpDetail, strMessage, mailUrl, "", "", pCC,"");

                                string msgBody = string.Empty;
                                // "%0a" is the URL encoding of a line feed, used to break lines in
                                // the WhatsApp text.
                                string newLineWhatsApp = "%0a";
                                SpineEssData.SpineEssData objSpineEssData = new SpineEssData.SpineEssData();
                                Page page = new Page();
                                if (!IsCallfromUtility)
                                {
                                    // Runs before isSaasClient and EnableWhatsAPP are read below,
                                    // and only inside a web request, as is the WhatsApp text.
                                    objSpineEssData.ValidateEssKey(Convert.ToString(page.Session["ModuleKey"]));
                                    msgBody = EmpDetail + " has applied CO Encashment request for the date " + GlobalFunctions.FormatDate(ForDt, GlobalFunctions.DATETIME.Display) + newLineWhatsApp + newLineWhatsApp + statusMessage;
                                }

                                if (dtMail != null)
                                {
                                    for (int I = 0; I < dtMail.Rows.Count; I++)
                                    {
                                        // Each approver has its own try, so one failed send is
                                        // stored in ex and the loop goes on to the next row.
                                        try
                                        {
                                            hodEmail = string.Empty;
                                            mobileno = string.Empty;

                                            //send mail to immediate approver
                                            hodEmail = Convert.ToString(dtMail.Rows[I]["Email"]);
                                            // Sent from the admin address when one is set, else
                                            // from the applicant's own address; "[Auto escalated]"
                                            // is added when IsLapsed is true and HRFinalAction is
                                            // false.
                                            GlobalFunctions.SendEMail(objPSetup.AdminEmailAdd != "" ? objPSetup.AdminEmailAdd : emailaddress, hodEmail, "CO Encashment Request : " + SubjectAlert + (IsLapsed == true && HRFinalAction == false ? " [Auto escalated] " : ""), pDear, true);
                                            
                                            //send sms to immediate approver
                                            mobileno = Convert.ToString(dtMail.Rows[I]["mob_tel"]);
                                            string finalMessage = Message;
                                            finalMessage = GlobalFunctions.GetSMSTemplate(Convert.ToString(mailUrl ?? "").Trim(), finalMessage);
                                            GlobalFunctions.SendSMS(objPSetup.SMSUrl, objPSetup.SMSSender, objPSetup.SMSUserId, objPSetup.SMSPassword, mobileno, finalMessage);

                                            // WhatsApp errors are ignored and do not touch ex.
                                            try
                                            {
                                                if (!IsCallfromUtility)
                                                {
                                                    if (objSpineEssData.isSaasClient)
                                                    {
                                                        if (objSpineEssData.EnableWhatsAPP)
                                                        {
                                                            objSpineEssData.SendWhatsAPP(msgBody, mobileno, "DALRITIX");
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            this.ex = ex;
                                        }

                                    }
                                }
                            }
                        }
                        else if (objWorkflow.WorkflowCompleted)//Mail and SMS to Employee Final Approval Status-------------------     
                        {
                            if (MailRecdEmp)
                            {
                                // Reloads the employee so the mobile number for the SMS is at
                                // hand.
                                objEMailFill.CallFill_EmpInfo(EmpCode);
                                emailaddress = objEMailFill.EmailAdd;
                                mobileno = objEMailFill.Mobile;
                                empname = objEMailFill.EmpName;
                                // The sender is the admin address when set; otherwise hodEmail
                                // keeps its empty starting value.
                                if (objPSetup.AdminEmailAdd != "")
                                {
                                    hodEmail = objPSetup.AdminEmailAdd;
                                }

                                strMessage = "Your CO Encashment request for the date " + GlobalFunctions.FormatDate(ForDt, GlobalFunctions.DATETIME.Display) + " has been ";
                                string msgBody = string.Empty;
                                string newLineWhatsApp = "%0a";
                                SpineEssData.SpineEssData objSpineEssData = new SpineEssData.SpineEssData();
                                Page page = new Page();
                                if (!IsCallfromUtility)
                                {
                                    objSpineEssData.ValidateEssKey(Convert.ToString(page.Session["ModuleKey"]));
                                }

                                // Example: AppStatus "A" gives "Your CO Encashment request for the
                                // date <date> has been Approved. "; any code other than A or R
                                // reads "Lapsed." and leaves finalAppStatus empty.
                                if (AppStatus == "A")
                                {
                                    strMessage += "Approved. ";
                                    finalAppStatus = "Approved";
                                }
                                else if (AppStatus == "R")
                                {
                                    strMessage += "Rejected. ";
                                    finalAppStatus = "Rejected";
                                }
                                else
                                {
                                    strMessage += "Lapsed. ";
                                }
                                
                                Message = strMessage + statusMessage;

                                pDear = GlobalFunctions.GetEmailTemplate(MailType, "", strMessage, mailUrl, "", "", pCC, "FinalApp_Status");
                                // The HOD copy drops "Your" and names the employee with code
                                // instead.
                                finalAppMessage = GlobalFunctions.GetEmailTemplate(MailType, (objEMailFill.EmpName + " - " + objEMailFill.EmpTCode), strMessage.Replace("Your", ""), mailUrl, "", "", pCC, "FinalApp_Status");
                                MessageSection2 = "Final Approval " + finalAppStatus + " " + objEMailFill.EmpName + " - " + objEMailFill.EmpTCode + " CO Encashment Request ";
                                msgBody = strMessage + newLineWhatsApp + newLineWhatsApp + statusMessage + newLineWhatsApp;
                                // Failures sending mail, SMS or WhatsApp to the employee are
                                // ignored and not stored; the HOD copy after this block runs
                                // outside this try, so its exception reaches the outer catch,
                                // which returns true.
                                try
                                {
                                    //send the mail to employee
                                    GlobalFunctions.SendEMail(hodEmail, emailaddress, "Re : CO Encashment Request " + finalAppStatus + " " + (IsLapsed == true && HRFinalAction == false ? " [Auto escalated] " : ""), pDear, true);
                                    Message = GlobalFunctions.GetSMSTemplate(mailUrl, Message);

                                    GlobalFunctions.SendSMS(objPSetup.SMSUrl, objPSetup.SMSSender, objPSetup.SMSUserId, objPSetup.SMSPassword, mobileno, Message);

                                    if (!IsCallfromUtility)
                                    {
                                        if (objSpineEssData.isSaasClient)
                                        {
                                            if (objSpineEssData.EnableWhatsAPP)
                                            {
                                                objSpineEssData.SendWhatsAPP(msgBody, mobileno, "DALRITIX");

                                            }
                                        }
                                    }
                                }
                                catch (Exception _ex) { }
                                
                            }

                            //send copy of final approval status to all HOD's
                            objWorkflow.SendMailAllHODFinalAppStatus(objPSetup.AdminEmailAdd, finalAppMessage, MessageSection2 + (IsLapsed == true && HRFinalAction == false ? " [Auto escalated] " : ""),
                                        (int)WorkFlowRules.Modules.CompOff, EmpCode, "", "N");
                        }
                        #endregion
                    
                }
                else
                {
                    // AddWorkflowLog returned false, so the insert or update of this call is
                    // undone.
                    objDB.RollbackTrans(true);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                
                this.ex = ex;
                // A failure before the commit rolls back and returns false; after it the data
                // stays and true is returned.
                if (!committed)
                    objDB.RollbackTrans(true);
                return committed;
            }
        }

        /// <summary>
        /// method to fill the compo details
        /// </summary>
        /// <param name="mSqlDataSource">sqldatasource object of the caller</param>
        /// <param name="empCode">employee code</param>
        /// <param name="fordate">work date</param>
        /// <param name="mTransno">trans no. of the worked for</param>
        public void FillCompensatoryDetails(ref SqlDataSource mSqlDataSource, int empCode,string fordate,int mTransno)
        {
            sb = new StringBuilder();
            // With a TransNo the saved application is read, its columns aliased to the dailyatten
            // names with NULL for DAType1, DAType2 and ShiftId, so both branches give the same
            // columns; with 0 the employee's attendance row for that date is read.
            if (mTransno != 0)
            {
                sb.Append(" SELECT ActualInTime InTime, ActualOutTime OutTime, TotWrkHrs TotHrs, ");
                sb.Append(" ExtraWrkHrs ExtraHrs, null DAType1, null DAType2, ");
                sb.Append(" null ShiftId, LateHrs FROM compofftrans_cu ");
                sb.Append(" WHERE TransNo= ? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@TransNo", TypeCode.Int32, Convert.ToString(mTransno));
            }
            else
            {
                sb.Append(" SELECT InTime, OutTime, TotHrs, ExtraHrs, DAType1, ");
                sb.Append(" DAType2, ShiftId, LateHrs FROM dailyatten ");
                sb.Append(" WHERE emp_code= ? AND dt= ? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@emp_code", TypeCode.Int32, Convert.ToString(empCode));
                // fordate arrives as text and is typed as a date by the data source parameter.
                mSqlDataSource.SelectParameters.Add("@dt", DbType.Date, fordate);
            }
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        //get the employee compensatory details
        //this method invokes the sqldatasource object
        public void GetCompensatoryList(ref SqlDataSource mSqlDataSource1, int empcode, string reportType)
        {
            sb = new StringBuilder();
            sb.Append(" SELECT TransNo, empinfo.emp_t_code, empinfo.emp_name, ForDt, ");
            sb.Append(" CASE WHEN CatId=1 THEN 'Additional Work' WHEN  CatId=2 THEN 'Absentasim' ");
            sb.Append(" WHEN  CatId=3 THEN 'Worked on weekly off' WHEN  CatId=4 THEN 'Worked on paid holiday' END CatId, ");
            sb.Append(" ExtraWrkHrs, COPlusHrs, Remark, AppStatus, email, mob_tel ");
            sb.Append(" FROM compofftrans_cu INNER JOIN empinfo  ");
            sb.Append(" ON compofftrans_cu.empcode=empinfo.emp_code ");
            sb.Append(" WHERE compofftrans_cu.empcode = ? ");
            mSqlDataSource1.SelectParameters.Clear();
            Parameter p = new Parameter("@empcode", TypeCode.Int32, empcode.ToString());
            mSqlDataSource1.SelectParameters.Add(p);
            // "History" adds no status filter. Each other known report type sets one status code;
            // an unknown type leaves the status parameter without a value.
            if (reportType != "History")
            {
                sb.Append(" AND AppStatus= ?  ");
                Parameter p1 = new Parameter("@AppStatus", TypeCode.String);
                mSqlDataSource1.SelectParameters.Add(p1);
                if (reportType == "In Process")
                {
                    p1.DefaultValue = "I";
                }
                else if (reportType == "On Hold")
                {
                    p1.DefaultValue = "O";
                }
                else if (reportType == "Rejected")
                {
                    p1.DefaultValue = "R";
                }
                else if (reportType == "Approved")
                {
                    p1.DefaultValue = "A";
                }                
                else if (reportType == "Lapsed")
                {
                    p1.DefaultValue = "L";
                }
            }

            //MultiCheckerChanges
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));


            // Rows come out by work date, oldest first.
            sb.Append(" ORDER BY ForDt ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        // delete the compo entry from compofftrans_cu
        public bool DeleteCompoffTrans_CU(int pTransNo)
        {
            // Removes the application and its workflow log whatever its status.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" DELETE FROM compofftrans_cu WHERE TransNo= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = pTransNo;
                // The row delete and the workflow log delete share one transaction; if
                // DeleteWorkFlowLog returns false, the rollback keeps the row.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objWorkflow = new WorkFlowRules(objDB, mProvider);
                // The module id is the same one the save used when writing the log.
                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(WorkFlowRules.Modules.CompOff), pTransNo))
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
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// get details of compensatory transaction
        /// </summary>
        /// <param name="mTransNO">trans no.</param>
        public void GetCompoffTrans_CUDetails(int mTransNO)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT EmpCode, emp_t_code, emp_name, email, mob_tel, AppDt, ForDt, ");
                sb.Append(" CatId, ActualInTime, ActualOutTime, TotWrkHrs, ExtraWrkHrs, COPlusHrs, ");
                sb.Append(" Remark, AppStatus, IsEditable, ApprCode, ApprRemark, ApprDate, LateHrs ");
                sb.Append(" FROM compofftrans_cu INNER JOIN empinfo ");
                sb.Append(" ON compofftrans_cu.EmpCode = empinfo.emp_code ");
                sb.Append(" WHERE TransNo = ? ");

                //MultiCheckerChanges
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                mCmd1.Parameters["@TransNo"].Value = mTransNO;
                // The TransNo parameter binds to the single ? in the WHERE clause.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        // No matching row leaves every property as it was and sets no exception.
                        if (dr.Read())
                        {
                            EmpCode = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["EmpCode"])));
                            AppDt = Convert.ToDateTime(dr["AppDt"]);
                            ForDt = Convert.ToDateTime(dr["ForDt"]);
                            CatId = Convert.ToByte(dr["CatId"]);
                            // A NULL in any of these date columns makes Convert.ToDateTime throw;
                            // the catch stores it in ex and the fields after it keep their old
                            // values.
                            ActualInTime = Convert.ToDateTime(dr["ActualInTime"]);
                            ActualOutTime = Convert.ToDateTime(dr["ActualOutTime"]);
                            // The hour columns turn NULL into null rather than 0, so the nullable
                            // properties tell "not recorded" from zero.
                            if (dr["TotWrkHrs"] == DBNull.Value)
                            {
                                TotWrkHrs = null;
                            }
                            else
                            {
                                TotWrkHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(dr["TotWrkHrs"]));
                            }
                            if (dr["ExtraWrkHrs"] == DBNull.Value)
                            {
                                ExtraWrkHrs = null;
                            }
                            else
                            {
                                ExtraWrkHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(dr["ExtraWrkHrs"]));
                            }
                            if (dr["COPlusHrs"] == DBNull.Value)
                            {
                                COPlusHrs = null;
                            }
                            else
                            {
                                COPlusHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(dr["COPlusHrs"]));
                            }
                            if (dr["LateHrs"] == DBNull.Value)
                            {
                                LateHrs = null;
                            }
                            else
                            {
                                LateHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(dr["LateHrs"]));
                            }
                            Remark = Convert.ToString(dr["Remark"]);
                            AppStatus = Convert.ToString(dr["AppStatus"]);
                            IsEditable = Convert.ToString(dr["IsEditable"]);
                            // A NULL approver code becomes 0 through Val.
                            ApprCode = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["ApprCode"])));
                            ApprRemark = Convert.ToString(dr["ApprRemark"]);
                            if (dr["ApprDate"] == DBNull.Value)
                            {
                                ApprDate = null;
                            }
                            else
                            {
                                ApprDate = Convert.ToDateTime(dr["ApprDate"]);
                            }
                            // The _WF fields come from the empinfo join and are filled only in
                            // this method.
                            EmpName_WF = Convert.ToString(dr["emp_name"]);
                            EmpTcode_WF = Convert.ToString(dr["emp_t_code"]);
                            EmpEmail_WF = Convert.ToString(dr["email"]);
                            EmpMobile_WF = Convert.ToString(dr["mob_tel"]);
                        }
                    }
                    dr.Close();
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// get admin sqldatasource. this sql datasource is used to bring compo entries for approval
        /// </summary>
        /// <param name="mSqlDataSource">sql data source object of caller</param>
        /// <param name="mReportType">type of report - history or recent applications</param>
        /// <param name="mEmpCode">employee code</param>
        public void GetAdminSqlNew(SqlDataSource mSqlDataSource, string mReportType, string mEmpCode)
        {
            string FilterFromDate = string.Empty;
            string Action_ID = string.Empty;
            // The report type picks the action id: Recent 0, Approved 2, Rejected 3, Lapsed 4; any
            // other type leaves it empty.
            if (mReportType == "Recent Applications")
            {
                Action_ID = "0";
            }
            else if (mReportType == "Approved Applications") // A
            {
                Action_ID = "2";
            }
            else if (mReportType == "Rejected Applications") // R
            {
                Action_ID = "3";
            }
            else if (mReportType == "Lapsed Applications") // L
            {
                Action_ID = "4";
            }
            sb = new StringBuilder();
            mSqlDataSource.SelectParameters.Clear();
            // The first select lists applications waiting at a workflow stage this approver is set
            // up for, joined through WorkflowEmpinfo and WorkFlow_Rule on stage, level and module;
            // it runs for "Recent Applications" and "History".
            if (mReportType == "Recent Applications" || mReportType == "History")
            {
                sb.Append(" SELECT compofftrans_cu.TransNo, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, compofftrans_cu.AppDt as appDate, ");
                sb.Append(" compofftrans_cu.ForDt, CASE WHEN compofftrans_cu.CatId=1 THEN 'Additional Work' ");
                sb.Append(" WHEN compofftrans_cu.CatId=2 THEN 'Absentasim' WHEN compofftrans_cu.CatId=3 THEN 'Worked on weekly off' ");
                sb.Append(" WHEN compofftrans_cu.CatId=4 THEN 'Worked on paid holiday' END  CatId, compofftrans_cu.ExtraWrkHrs, ");
                sb.Append(" compofftrans_cu.COPlusHrs, compofftrans_cu.ApprRemark, WorkFlow_Log.Action_Id ");
                sb.Append(" FROM WorkflowEmpinfo INNER JOIN WorkFlow_Log ");
                sb.Append(" ON WorkflowEmpinfo.emp_code = WorkFlow_Log.emp_code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage AND  WorkflowEmpinfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID  INNER JOIN compofftrans_cu ");
                sb.Append(" ON WorkFlow_Log.App_ID = compofftrans_cu.TransNo ");
                sb.Append(" INNER JOIN empinfo ON  empinfo.emp_code = compofftrans_cu.EmpCode ");
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, Convert.ToInt32(WorkFlowRules.Modules.CompOff).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, mEmpCode);

                int aprEmpCode;
                // A non-numeric mEmpCode leaves aprEmpCode at 0; since the value is an int, only
                // digits reach the SQL text below.
                int.TryParse(mEmpCode, out aprEmpCode);
                // Example: mEmpCode "57" gives LIKE '%,57,%', which matches ",12,57," but not
                // ",157,"; the code must have a comma on each side in AvlbApproverList.
                sb.Append(" AND WorkFlow_Log.AvlbApproverList ");
                sb.Append(" LIKE ");
                sb.Append(" '%,");
                sb.Append(aprEmpCode);
                sb.Append(",%' ");
            }
            // The second select lists applications where this approver is the assigned or the
            // actual approver of a log entry; it runs for every type except "Recent Applications"
            // and is joined with UNION for "History".
            if (mReportType != "Recent Applications")
            {
                if (mReportType == "History")
                {
                    sb.Append(" Union ");
                }

                sb.Append(" SELECT compofftrans_cu.TransNo, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, compofftrans_cu.AppDt as appDate, ");
                sb.Append(" compofftrans_cu.ForDt, CASE WHEN compofftrans_cu.CatId=1 THEN 'Additional Work' ");
                sb.Append(" WHEN compofftrans_cu.CatId=2 THEN 'Absentasim' WHEN compofftrans_cu.CatId=3 THEN 'Worked on weekly off' ");
                sb.Append(" WHEN compofftrans_cu.CatId=4 THEN 'Worked on paid holiday' END  CatId, compofftrans_cu.ExtraWrkHrs, ");
                sb.Append(" compofftrans_cu.COPlusHrs, compofftrans_cu.ApprRemark, WorkFlow_Log.Action_Id ");
                sb.Append(" FROM empinfo INNER JOIN compofftrans_cu ");
                sb.Append(" on empinfo.emp_code = compofftrans_cu.EmpCode INNER JOIN WorkFlow_Log ");
                sb.Append(" on compofftrans_cu.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND ( WorkFlow_Log.Apr_Emp_Code = ? or WorkFlow_Log.Apr_Emp_Code_Actual = ?) ");

                // Only the exact value "H" adds this filter.
                if (mReportType == "H")
                {
                    sb.Append(" AND (WorkFlow_Log.Action_ID = 2 OR WorkFlow_Log.Action_ID = 3 OR WorkFlow_Log.Action_ID = 4) ");
                }

                // Parameters are added in placeholder order: module and approver for the first
                // select, then module and the approver twice for the second.
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID_his", DbType.Int32, Convert.ToInt32(WorkFlowRules.Modules.CompOff).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code1_his", DbType.Int32, mEmpCode);
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_Actual_his", DbType.Int32, mEmpCode);

            }
            // For every type except "History" the action filter goes onto whichever select was
            // appended last.
            if (mReportType != "History")
            {
                sb.Append(" AND WorkFlow_Log.Action_ID = ? ");
                mSqlDataSource.SelectParameters.Add("@Action_ID", DbType.Int32, Action_ID);
            }

            if (FilterFromDate.Trim() != string.Empty)
            {
                sb.Append(" AND compofftrans_cu.AppDt >= ? ");
                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, FilterFromDate);
            }

            //MultiCheckerChanges
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            // appDate is the alias both selects share, so this ordering works across the UNION.
            sb.Append(" ORDER BY appDate DESC, TransNo ");


            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);

        }

        /// <summary>
        /// This dataset gives the records of compo off applications where appstatus is I (inprocess) and action_id is o (for applied),
        /// thus this gives the list of records which can be edited from the employee side.
        /// </summary>
        /// <returns></returns>
        public DataSet CompOffDataEditable()
        {
            // The rows returned are the ones the employee can no longer change.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            ds = new DataSet();
            try
            {
                sb.Append(" SELECT distinct compofftrans_cu.TransNo  ");
                sb.Append(" FROM compofftrans_cu, WorkFlow_Log  ");
                sb.Append(" WHERE compofftrans_cu.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND compofftrans_cu.EmpCode = ? ");
                // A TransNo is returned when any of these holds: a log entry was viewed, the row
                // is marked not editable, or its status has left "I".
                sb.Append(" AND (WorkFlow_Log.Viewed_Flag='Y' OR compofftrans_cu.IsEditable='N' OR compofftrans_cu.AppStatus<>'I') ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = Convert.ToInt32(WorkFlowRules.Modules.CompOff);
                mCmd1.Parameters["@EmpCode"].Value = EmpCode;
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                // On error the ds field is cleared and null returned.
                this.ds = null;
                return null;
            }
        }

        /// <summary>
        /// Compensatory List Report For Admin
        /// </summary>
        /// <returns></returns>
        public DataSet CompensatoryListReport(int mApproverEmpCode, string mFilter, string ForFromDt, string FortoDt, string IsHOD, string pApproverEmpCode, string mCompOffCategory, string mStatus, string strEmpStatus)
        {
            // Returns applications with employee name and code, filtered by whichever arguments
            // are not empty, or null on error.
            ds = new DataSet();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                ds = new DataSet();
                sb = new StringBuilder();
                sb.Append(" SELECT EmpCode, empinfo.emp_name, empinfo.emp_t_code, AppDt, ForDt, ");
                sb.Append(" CatId, ExtraWrkHrs, COPlusHrs, AppStatus, Remark ");
                sb.Append(" FROM compofftrans_cu INNER JOIN empinfo ");
                sb.Append(" ON compofftrans_cu.EmpCode = empinfo.emp_code ");
                sb.Append(" WHERE 1=1 ");
                mCmd1.Parameters.Clear();
                // The range applies only when both ends are given; one alone is ignored. Text that
                // Convert.ToDateTime cannot parse throws and yields null.
                if (ForFromDt != "" && FortoDt != "")
                {
                    sb.Append(" AND compofftrans_cu.ForDt >= ? ");
                    sb.Append(" AND compofftrans_cu.ForDt <= ? ");
                    mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                    mCmd1.Parameters["@fromDt"].Value = Convert.ToDateTime(ForFromDt);
                    mCmd1.Parameters["@toDt"].Value = Convert.ToDateTime(FortoDt);
                }
                // mFilter is raw SQL; it must begin with its own AND and hold no ?, since
                // parameters bind in the order they are added here.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                // "Y" limits rows to employees this approver covers at a level above 1;
                // mApproverEmpCode is an int, so only a number enters the text.
                if (IsHOD == "Y")
                {
                    sb.Append(" AND compofftrans_cu.EmpCode IN ( ");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append(Convert.ToInt32(WorkFlowRules.Modules.CompOff).ToString());
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(mApproverEmpCode);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }
                if (pApproverEmpCode != "")
                {
                    // Keeps only the pieces that parse as integers: "12, x, 40" becomes "12,40".
                    // With no valid piece both IN lists are empty.
                    string approverCodes = string.Join(",", pApproverEmpCode.Split(',').Select(c => c.Trim()).Where(c => { int n; return int.TryParse(c, out n); }));
                    sb.Append(" AND compofftrans_cu.EmpCode IN ( ");
                    sb.Append(" SELECT WorkFlow_log.emp_code ");
                    sb.Append(" FROM WorkFlow_log ");
                    sb.Append(" WHERE WorkFlow_log.WorkModule_ID = ");
                    sb.Append(Convert.ToInt32(WorkFlowRules.Modules.CompOff).ToString());
                    sb.Append(" AND (WorkFlow_log.Apr_Emp_Code in ( ");
                    sb.Append(approverCodes);
                    sb.Append(" ) OR WorkFlow_log.Apr_Emp_Code_actual in ( ");
                    sb.Append(approverCodes);
                    sb.Append(" ))) ");
                }
                if (mCompOffCategory != "")
                {
                    // Category and status parameters follow the dates, in the order their ?
                    // appear.
                    sb.Append(" AND compofftrans_cu.CatId= ? ");
                    mCmd1.Parameters.Add("@CatId", OleDbType.Integer);
                    mCmd1.Parameters["@CatId"].Value = Convert.ToInt32(mCompOffCategory);
                }
                if (mStatus != "")
                {
                    sb.Append(" AND compofftrans_cu.AppStatus= ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = mStatus;
                }

                // Receives the command and builder by reference and runs last, so anything it adds
                // follows the other placeholders.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");


                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;


            }
            catch (Exception ex)
            {
                this.ds = null;
                return null;
            }
        }
        /// <summary>
        /// Sums COPlusHrs per employee over the given filters, grouped by code and name and ordered
        /// by name; returns null on error.
        /// </summary>
        public DataSet CompensatorySummaryReport(string pForFromDt, string pFortoDt, string pCatId, string mstatus, string pFilter, string strEmpStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT empinfo.Emp_T_Code, empinfo.Emp_Name, Sum(COPlusHrs) COPlusHrs ");
                sb.Append(" FROM compofftrans_cu INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code = compofftrans_cu.EmpCode ");
                sb.Append(" Where 1=1 ");
                // pFilter comes before the date condition; with no ? inside it, the dates still
                // bind first.
                sb.Append(pFilter);
                mCmd1.Parameters.Clear();
                // The range applies only when both ends are given.
                if (pForFromDt != "" && pFortoDt != "")
                {
                    sb.Append(" AND compofftrans_cu.ForDt>=? AND compofftrans_cu.ForDt<= ? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = Convert.ToDateTime(pForFromDt);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = Convert.ToDateTime(pFortoDt);
                }
                if (pCatId != "")
                {
                    sb.Append(" AND CatId=? ");
                    mCmd1.Parameters.Add("@CatId", OleDbType.Integer).Value = Convert.ToInt32(pCatId);
                }
                if (mstatus != "")
                {
                    sb.Append(" AND AppStatus= ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = mstatus;
                }

                //MultiCheckerChanges

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Both selected non-aggregate columns are grouped on, which the SUM needs.
                sb.Append(" Group By empinfo.emp_t_code, empinfo.emp_name ");
                sb.Append(" ORDER BY empinfo.emp_name ");
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public bool CheckCompensatoryExist() //used to check compoff for "In Process" or "Approved" 
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                bool Exists = false;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT TransNo, EmpCode, AppDt, ForDt, CatId, ActualInTime, ActualOutTime, TotWrkHrs, ExtraWrkHrs, ");
                sb.Append(" COPlusHrs, Remark, AppStatus, Remark, IsEditable, ApprCode, ApprRemark, ApprDate ");
                sb.Append(" FROM compofftrans_cu ");
                mCmd1.Parameters.Clear();

                // Three placeholders in order: TransNo, EmpCode, ForDt, matching the three
                // parameters below.
                sb.Append(" WHERE TransNo <> ? AND EmpCode = ? ");
                sb.Append(" AND ForDt= ? AND (AppStatus='I' OR AppStatus='A' ) ");
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                mCmd1.Parameters.Add("@ForDt", OleDbType.Date).Value = ForDt;

                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        Exists = true;
                    }
                    dr.Close();
                }

                return Exists;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (dr.IsClosed == false)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds label and value pairs describing the application for the workflow record. A null
        /// ExtraWrkHrs or COPlusHrs becomes "" through Convert.ToString; dFilter is left untouched.
        /// Returns null on an exception.
        /// </summary>
        private Dictionary<string, string> GetWorkFlowAppDetails(ref Dictionary<string, string> dFilter)
        {
            try
            {
                Dictionary<string, string> dApp = new Dictionary<string, string>();
                dApp.Add("For Date", GlobalFunctions.FormatDate(ForDt, GlobalFunctions.DATETIME.Display));
                dApp.Add("In time", GlobalFunctions.FormatTime(Convert.ToString(ActualInTime), GlobalFunctions.TIMEFORMAT.HH_MM_AM));
                dApp.Add("Out time", GlobalFunctions.FormatTime(Convert.ToString(ActualOutTime), GlobalFunctions.TIMEFORMAT.HH_MM_AM));
                // The hours are shown as their plain string form, with no rounding.
                dApp.Add("Extra Hrs", Convert.ToString(ExtraWrkHrs));
                dApp.Add("COPlus Hrs", Convert.ToString(COPlusHrs));
                dApp.Add("Remark", Convert.ToString(Remark ?? ""));
                return dApp;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Clears the application for a new entry: TransNo 0 so the next save inserts, dates set to
        /// the current time, hours to 0 rather than null. LateHrs and the approver and contact
        /// properties keep their values.
        /// </summary>
        public void ResetFields()
        {
            TransNo = 0;
            EmpCode = 0;
            AppDt = GlobalFunctions.getDateTimeNow();
            ForDt = GlobalFunctions.getDateTimeNow();
            CatId = 0;
            ActualInTime = GlobalFunctions.getDateTimeNow();
            ActualOutTime = GlobalFunctions.getDateTimeNow();
            TotWrkHrs = 0;
            ExtraWrkHrs = 0;
            COPlusHrs = 0;
            Remark = string.Empty;
            AppStatus = string.Empty;
            IsEditable = string.Empty;
            ApprCode = 0;
            ApprRemark = string.Empty;
            ApprDate = null;
            Userkey = string.Empty;
            GUID = string.Empty;
        }

        /// <summary>
        /// Totals CO plus hours of in-process and approved applications whose ForDt lies in the
        /// inclusive range; pTransno above 0 leaves that one application out. Example: 4 and 3.5
        /// give 7.5.
        /// </summary>
        public double GetTotCOPlusHrs(int pEmpCode, DateTime pFromDt, DateTime pToDt, int pTransno = 0)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                double COPlusHrs = 0;
                
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT SUM(COPlusHrs) TotCOPlusHrs FROM compofftrans_cu WHERE empcode=? ");
                sb.Append(" AND ForDt >=? AND ForDt <=? AND (AppStatus ='A' or AppStatus='I') ");

                if (pTransno > 0)
                { 
                    sb.Append(" and TransNo <>  ");
                    // pTransno is an int, so only a number enters the SQL text.
                    sb.Append(pTransno);
                }


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                mCmd1.Parameters["@empcode"].Value = pEmpCode;
                mCmd1.Parameters["@fromDt"].Value = pFromDt;
                mCmd1.Parameters["@toDt"].Value = pToDt;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            // With no matching rows SUM gives NULL, which becomes "" and then 0.
                            COPlusHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["TotCOPlusHrs"])));
                        }
                    }
                    dr.Close();
                }
                return COPlusHrs;
            }
            catch (Exception ex)
            {
                // Any exception gives 0, the same as having no hours.
                return 0;
            }
        }
    }
    
}
