/*
 * Records, checks, routes and removes short time-off requests (late coming, early going, or a
 * break inside working hours) kept in ShortLeaveTrans, and builds the list and report queries that
 * web pages bind to. SaveShortLeaveTrans is the main path: ValidateInstanceSettings checks
 * attendance-group limits, then the row is written and handed to WorkFlowRules inside one database
 * transaction. After that, email, SMS and WhatsApp notices go out, and attendance is recalculated
 * once an approval is final. Most methods share the scratch builder sb and the command mCmd1 and
 * rebuild their text and parameters each time, while the public properties carry one request in
 * and out.
 */
#region NameSpaces

using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Data.OleDb;
using WC = WebConnection.BraneBex;
using WebConnection;
using TorriTix;
using Microsoft.VisualBasic;

using SpineWorkFlow;
using HRUserSetup;
using BridaFen;
using System.Collections.Generic;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;
using SpineEssData;

#endregion

namespace ValsaRel
{
    #region "Class ShortLeaves"
    /// <summary>
    /// This is used for delete, revoke and approval of Short Leaves
    /// Short Leaves are of three types 
    /// 1. Late Coming (Shift InTime)
    /// 2. Early Going (Shift OutTime)
    /// 3. Time Off in the break between working hours.
    /// </summary>
    public class ShortLeaves
    {
        #region "Class Declarations & Constructor"

        /// <summary>
        /// Shared scratch builder for SQL and link text. Most methods replace it, but
        /// getDTForInstance only clears and reuses the current instance, so it must already exist
        /// when validation runs.
        /// </summary>
        StringBuilder sb;
        private object objPage = null;
        /// <summary>
        /// Set by SaveShortLeaveTrans, DeleteShortLeaveTrans, DeleteShortLeaveHR and
        /// GetEmp_ApprDetails, each of which creates a fresh WorkFlowRules, so the field only
        /// reflects the most recent operation.
        /// </summary>
        WorkFlowRules objWorkflow = null;
        /// <summary>
        /// objAttenGroupMaster and objShortLeavesSettings are filled by ValidateInstanceSettings on
        /// every call. objAttenInfo is created only when a limit needs the process-month window.
        /// </summary>
        AttenGroupMaster objAttenGroupMaster = null;
        ShortLeavesSettings objShortLeavesSettings = null;
        DailyAttenInfo objAttenInfo = null;
        /// <summary>
        /// Assigned only in SaveShortLeaveTrans after commit. Inside that method a local variable
        /// of the same name hides this field, so the settings read for notifications come from the
        /// local instance.
        /// </summary>
        PayslipUserSetUp objUserSetUp = null;
        /// <summary>
        /// Shared command used as a holder for CommandText and positional parameters, which are
        /// then handed to objDB for execution. It is passed by ref to WC.GetCommand at the start of
        /// most methods.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        /// <summary>
        /// Provider value given to GalroNor.CreateFactory, to every helper object created here, and
        /// as ConnectionString to the SqlDataSource controls built below.
        /// </summary>
        String mProvider = "";

        // Common-BL Settings 
        public Exception ex = null;
        /// <summary>
        /// Database wrapper created from mProvider by both constructors. Every statement and the
        /// BeginTrans, ExecTrans, CommitTrans and RollbackTrans calls go through it. It is also
        /// passed into WorkFlowRules before the workflow log is written between BeginTrans and
        /// CommitTrans.
        /// </summary>
        IDatabase objDB = null;
        /// <summary>
        /// Filled only by the parameterless constructor from the session; with the provider
        /// constructor it stays empty. It is passed as the company name into email templates.
        /// </summary>
        string compName = "";

        /// <summary>
        /// Chooses which module-key check runs on SpineEssData after a workflow save:
        /// ValidateHRMobile when true, ValidateEssKey otherwise.
        /// </summary>
        public bool IsCallfromMobile = false;

        //Exception from Email & SMS using common utility
        public bool IsCallfromUtility = false;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mProvider"></param>
        public ShortLeaves(string mProvider)
        {
            // Kept for the factory call below and for every helper object and SqlDataSource later
            // built from this instance.
            this.mProvider = mProvider;

            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Reads provider, company code and company name from the session of a new Page, then
        /// builds objDB from that provider. compCode is the public property that is later encoded
        /// into approval links.
        /// </summary>
        public ShortLeaves()
        {
            Page objPage = new Page();


            mProvider = Convert.ToString(objPage.Session["provider"]);
            compCode = Convert.ToString(objPage.Session["companycode"]);
            compName = Convert.ToString(objPage.Session["companyname"]);

            objDB = GalroNor.CreateFactory(mProvider);

        }

        #region "Enum"
        /// <summary>
        /// The numeric values match the LeaveReqType byte stored in ShortLeaveTrans, although the
        /// methods below compare against the literals 1, 2 and 3 instead of these members.
        /// </summary>
        public enum ReqType : int
        {
            LateComing = 1,
            EarlyGoing = 2,
            BreakBetweenWorkingHours = 3
        }
        #endregion
        #endregion

        #region "Properties Area"

        /// <summary>
        /// This function gets and sets TransNo for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int TransNo
        {
            // Zero marks a new request: SaveShortLeaveTrans then inserts it and assigns the new
            // number. A positive value makes it update that row and makes getDTForInstance and
            // ValidateBreakBTWHrs leave that row out.
            get;  set;
        }

        /// <summary>
        /// This function gets and sets Emp_Code for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int EmpCode
        {
            get;  set;
        }

        /// <summary>
        /// This function gets and sets AppDate for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public DateTime AppDate
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets ReqDate for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public DateTime ReqDate
        {
            get;  set;
        }

        /// <summary>
        /// This function gets and sets LeaveReqType for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public byte LeaveReqType
        {
            // Holds 1, 2 or 3 as in ReqType. Only 3 keeps Leave_FromTime and Leave_ToTime; the
            // other types write both as NULL.
            get;
            set;
        }


        /// <summary>
        /// Display text for the request type, used only in notification bodies. It is not saved,
        /// not loaded by GetShortLeaveTransDetails and not cleared by ResetFields.
        /// </summary>
        public string LeaveReqTypetxt
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets LeaveMinutes for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int LeaveMinutes
        {
            // Saved as NULL when zero. The minute-limit checks add this value to the minutes
            // already booked.
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets LeaveFromTime for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public DateTime? LeaveFromTime
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets LeaveToTime for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public DateTime? LeaveToTime
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets ShiftID for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int ShiftID
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets Remark for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets AppliedByEmp_Code for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int? AppliedByEmp_Code
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets AppliedBY for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public byte AppliedBY
        {
            // 1 saves no AppliedBy_Emp_Code, 2 makes the row non-editable, and 3 saves it as
            // already approved and skips the workflow. The report query labels these Employee,
            // Manager and HR.
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets AppStatus for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string AppStatus
        {
            // I, A, R or L, mapped to workflow ActionID 0, 2, 3 and 4 in SaveShortLeaveTrans. It
            // is written back to the row only when the workflow completes.
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets IsEditable for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string IsEditable
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets ApprEmp_Code for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int? ApprEmp_Code
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets ApprDate for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public DateTime? ApprDate
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets ApprRemark for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string ApprRemark
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets EmpEmail_WF for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string EmpEmail_WF
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets EmpName_WF for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string EmpName_WF
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets EmpMobile_WF for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string EmpMobile_WF
        {
            get;
            set;
        }
        /// <summary>
        /// This function gets and sets EmpTcode_WF for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string EmpTcode_WF
        {
            get;
            set;
        }

        /// <summary>
        /// This functions gets and sets the FinalApproverEmpCode for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int FinalApproverEmpCode
        {
            // Sent to the workflow as ActualApproverCode and written as Appr_Emp_Code when the
            // workflow completes. A zero value suppresses the same-stage approver email.
            get;set;
        }

        /// <summary>
        /// This functions gets and sets the HODEmpCode for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public int HODEmpCode
        {
            get;
            set;
        }

        /// <summary>
        /// This functions gets and sets the ApproverEmail for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string ApproverEmail
        {
            get;
            set;
        }

        /// <summary>
        /// This functions gets and sets the ApproverMobile for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string ApproverMobile
        {
            get;
            set;
        }

        /// <summary>
        /// This functions gets and sets the Userkey for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string Userkey
        {
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets the GUID for LeaveTrans
        /// This property can be gets and sets on both Get and Set modes
        /// </summary>
        public string GUID
        {
            // Passed to the workflow, with null turned into an empty string.
            get;
            set;
        }

        /// <summary>
        /// This functions gets and sets the IsCallFromHOD for LeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public bool IsCallFromHOD
        {
            // Takes effect only when no workflow log exists yet for TransNo. The request is then
            // approved at the HOD's own stage, and HODEmpCode becomes the final approver.
            get;
            set;
        }

        /// <summary>
        /// This function gets and sets compCode Values for ShortLeaveTrans
        /// This property can be used on both Get and Set modes
        /// </summary>
        public string compCode
        {
            get;
            set;
        }

        /// <summary>
        /// This property gets and sets forApproval
        /// This property can be used on both Get and Set Modes
        /// </summary>
        public bool forApproval
        {
            // When true, SaveShortLeaveTrans skips validation and the insert or update, and only
            // records the workflow action for the existing TransNo.
            get;
            set;
        }

        /// <summary>
        /// This is error message, which will not be logged in the error.txt file.
        /// So it will not be shown to Technical Team.
        /// While displaying ErrorMsg, please display in Red Color.
        /// </summary>
        public string ErrorMsg
        {
            // Reset to empty by ValidateInstanceSettings. It is set by the first rule that fails
            // there, and also by getDTForInstance, getInstanceCountMinutes, ValidateBreakBTWHrs
            // and ReCalculateOnShortTimeOff.
            get;
            set;
        }

        public DateTime InTime { get; set; }
        public DateTime OutTime { get; set; }

        /// <summary>
        /// Markup text shown in final and same-stage messages for request types other than 3. A
        /// class name and tags are stripped before use, and that stripping overwrites this
        /// property.
        /// </summary>
        public string TimeTxt { get; set; }
        #endregion

        #region "Funtions Area"

        /// <summary>
        /// This function is used to save record in shortleavetrans 
        /// Return type is Boolean
        /// </summary>
        /// <param name="IsLapsed"></param>
        /// <returns></returns>
        public bool SaveShortLeaveTrans(bool IsLapsed = false, bool HRFinalAction = false)
        {
            // Filled only when the settings hold a mail URL; it is then appended to the SMS and
            // WhatsApp texts sent to approvers.
            string strLoginLink = "";
            // Set once CommitTrans has run, so the catch block knows not to roll back. The catch
            // then returns true, so a failure while sending notifications after commit still
            // reports the save as successful.
            bool committed = false;

            sb = new StringBuilder();
            
            // mCmd1 is shared with ValidateInstanceSettings, which rewrites its text and
            // parameters through getDTForInstance. That is why the insert or update below is built
            // only after validation.
            WC.GetCommand(ref mCmd1);

            try
            {
                // For Attendance Settings Checking in Instance Level
                // [17/02-2016] 
                // And checking for escalations.
                if (!this.forApproval)
                {
                    // Limit and date checks run only for new and edited requests; an approval call
                    // skips them. A failure returns false with ErrorMsg set, before any
                    // transaction starts.
                    if (!this.ValidateInstanceSettings())
                    {
                        return false;
                    }
                }

                // Lapsed and approval calls bind nothing here. The statement in mCmd1 is executed
                // only for the normal save, so whatever it holds is not run for them.
                if (!IsLapsed)
                {
                    if (!this.forApproval)
                    {
                        sb.Clear();

                        // For New Transaction
                        if (TransNo == 0)
                        {
                            // OleDb binds the ? markers by position, so the parameter Adds below
                            // must follow this column order. TransNo is last in both the insert
                            // and the update text.
                            sb.Append(" Insert into ShortLeaveTrans (Emp_Code, App_Date, Req_Date, LeaveReqType, ");
                            sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID, Remark, AppliedBy_Emp_Code, ");
                            sb.Append(" AppliedBY, AppStatus, IsEditable, Appr_Emp_Code, Appr_Date, Appr_Remark, TransNo ) ");
                            sb.Append(" Values ( ?, ?, ?, ?, ");
                            sb.Append(" ?, ?, ?, ?, ?, ?, ");
                            sb.Append(" ?, ?, ?, ?, ?, ?, ? ) ");

                            // The new key comes from DbCommon.GetMaxID before the row exists and
                            // is kept in TransNo. The insert binds it, and the workflow log later
                            // uses it as the application id.
                            TransNo = DbCommon.GetMaxID("ShortLeaveTrans", "TransNo", mProvider);
                        }

                        // For Modifying Transactions
                        else
                        {
                            // Editing rewrites every column, including status and approver fields,
                            // for the row with this TransNo.
                            sb.Append(" Update ShortLeaveTrans Set Emp_Code=?, App_Date=?, Req_Date=?, LeaveReqType=?, ");
                            sb.Append(" Leave_Minutes=?, Leave_FromTime=?, Leave_ToTime=?, Shift_ID=?, Remark=?, AppliedBy_Emp_Code=?, ");
                            sb.Append(" AppliedBY=?, AppStatus=?, IsEditable=?, Appr_Emp_Code=?, Appr_Date=?, Appr_Remark=? ");
                            sb.Append(" Where TransNo=? ");
                        }

                        mCmd1.CommandText = sb.ToString();
                        // Clear is needed because mCmd1 still holds the parameters the validation
                        // queries added.
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_Date", BraneBex.OleDbDateTime());
                        mCmd1.Parameters.Add("@Req_Date", BraneBex.OleDbDateTime());
                        mCmd1.Parameters.Add("@LeaveReqType", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Leave_Minutes", OleDbType.Integer);
                        // The nullable parameters are the ones that may receive DBNull below.
                        mCmd1.Parameters["@Leave_Minutes"].IsNullable = true;
                        mCmd1.Parameters.Add("@Leave_FromTime", BraneBex.OleDbDateTime());
                        mCmd1.Parameters["@Leave_FromTime"].IsNullable = true;
                        mCmd1.Parameters.Add("@Leave_ToTime", BraneBex.OleDbDateTime());
                        mCmd1.Parameters["@Leave_ToTime"].IsNullable = true;
                        mCmd1.Parameters.Add("@Shift_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                        mCmd1.Parameters["@Remark"].IsNullable = true;
                        mCmd1.Parameters.Add("@AppliedBy_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@AppliedBy_Emp_Code"].IsNullable = true;
                        mCmd1.Parameters.Add("@AppliedBY", OleDbType.Integer);
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Appr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Appr_Emp_Code"].IsNullable = true;
                        mCmd1.Parameters.Add("@Appr_Date", OleDbType.DBDate);
                        mCmd1.Parameters["@Appr_Date"].IsNullable = true;
                        mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                        mCmd1.Parameters["@Appr_Remark"].IsNullable = true;
                        mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);

                        mCmd1.Parameters["@Emp_Code"].Value = EmpCode;
                        mCmd1.Parameters["@App_Date"].Value = AppDate;
                        mCmd1.Parameters["@Req_Date"].Value = ReqDate;
                        mCmd1.Parameters["@LeaveReqType"].Value = LeaveReqType;

                        // Conversion.Val on the int's own text returns the same number, so 0 is
                        // stored as NULL while 30 is stored as 30.
                        if (Convert.ToInt32(Conversion.Val(LeaveMinutes.ToString())) == 0)
                        {
                            mCmd1.Parameters["@Leave_Minutes"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@Leave_Minutes"].Value = LeaveMinutes;
                        }

                        // Only a break between working hours (type 3) keeps its from and to times;
                        // types 1 and 2 store NULL even if the properties hold values.
                        if (Convert.ToInt32(Conversion.Val(LeaveReqType.ToString())) != 3)
                        {
                            mCmd1.Parameters["@Leave_FromTime"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@Leave_FromTime"].Value = LeaveFromTime;
                        }
                        if (Convert.ToInt32(Conversion.Val(LeaveReqType.ToString())) != 3)
                        {
                            mCmd1.Parameters["@Leave_ToTime"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@Leave_ToTime"].Value = LeaveToTime;
                        }

                        mCmd1.Parameters["@Shift_ID"].Value = ShiftID;
                        // A null, empty or whitespace-only remark is stored as NULL.
                        if (Convert.ToString(Remark ?? "").Trim() == "")
                        {
                            mCmd1.Parameters["@Remark"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@Remark"].Value = Remark;
                        }


                        // A request by the employee (1) leaves AppliedBy_Emp_Code NULL; manager
                        // and HR requests record who applied.
                        if (Convert.ToInt32(Conversion.Val(AppliedBY.ToString())) == 1)
                        {
                            mCmd1.Parameters["@AppliedBy_Emp_Code"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@AppliedBy_Emp_Code"].Value = AppliedByEmp_Code;
                        }
                        mCmd1.Parameters["@AppliedBY"].Value = AppliedBY;
                        // An HR entry (3) is saved already approved, with the applier as approver
                        // and AppDate as approval date; every other source starts in process.
                        // IsEditable is not set in this branch because the check below sets it to
                        // N for 3.
                        if (AppliedBY == 3)
                        {
                            mCmd1.Parameters["@AppStatus"].Value = "A";
                            mCmd1.Parameters["@Appr_Emp_Code"].Value = AppliedByEmp_Code;
                            mCmd1.Parameters["@Appr_Date"].Value = AppDate;
                        }
                        else
                        {
                            mCmd1.Parameters["@AppStatus"].Value = "I";
                            mCmd1.Parameters["@IsEditable"].Value = "Y";
                            mCmd1.Parameters["@Appr_Emp_Code"].Value = DBNull.Value;
                            mCmd1.Parameters["@Appr_Date"].Value = DBNull.Value;
                        }

                        // Manager (2) and HR (3) entries can't be edited afterwards; only employee
                        // entries keep Y.
                        if (AppliedBY == 2 || AppliedBY == 3)
                        {
                            mCmd1.Parameters["@IsEditable"].Value = "N";
                        }
                        // Appr_Remark is always NULL at save time; a remark is written only by the
                        // completion update further down.
                        mCmd1.Parameters["@Appr_Remark"].Value = DBNull.Value;
                        mCmd1.Parameters["@TransNo"].Value = TransNo;
                    }
                }

                // For Handling Errors 
                objDB.BeginTrans();

                // For Transactions
                if (!IsLapsed)
                {
                    if (!this.forApproval)
                    {
                        // The insert or update runs inside the open transaction, so a refused
                        // workflow step below rolls it back as well.
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        //For approving at HR level
                        if (AppliedBY == 3)
                        {
                            // HR entries commit here and recalculate attendance for the single
                            // request date, skipping the workflow and all notifications.
                            objDB.CommitTrans(true);

                            //For recalculating attendance after movement approved
                            ReCalculateOnShortTimeOff(ReqDate, ReqDate, EmpCode);

                            return true;
                        }
                    }
                }

                //Begin For Workflow
                PayslipUserSetUp objUserSetUp = new PayslipUserSetUp(mProvider);
                // This local PayslipUserSetUp hides the objUserSetUp field. Every unqualified
                // objUserSetUp below, including the notification flags, refers to this instance.
                objUserSetUp.GetAttenSett();
                objUserSetUp.GetShortLeaveSettings();
                //End For Workflow

                int ActionID = 0;
                if (AppStatus == "I")
                {
                    ActionID = 0;
                }
                else if (AppStatus == "A")
                {
                    ActionID = 2;
                }
                else if (AppStatus == "R")
                {
                    ActionID = 3;
                }
                else if (AppStatus == "L")
                {
                    ActionID = 4;
                }

                // Built on objDB, so the log entry is written while the transaction opened above
                // is still pending.
                objWorkflow = new WorkFlowRules(objDB, mProvider);

                objWorkflow.ActualApproverCode = FinalApproverEmpCode;
                objWorkflow.UserKey = this.Userkey;
                objWorkflow.WorkModule_ID = (int)(WorkFlowRules.Modules.ShortLeaves);
                objWorkflow.Feedback_Apr = ApprRemark;
                objWorkflow.GUID = this.GUID == null ? "" : this.GUID;

                objUserSetUp.WebUserSetup();
                objUserSetUp.GetOtherWebUserSetup();

                // Email auto-approval is on only for the exact setting Y.
                if (objUserSetUp.ShortLeaveEmailApprove == "Y")
                {
                    objWorkflow.AllowEmailAutoApprove = true;
                }
                else
                {
                    objWorkflow.AllowEmailAutoApprove = false;
                }

                // By default to check whether it is first stage approval or second stage approval.
                int i = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, this.TransNo, "Workflow_Log", "", 0);

                // No log yet means this is the first action on the request. An HOD call becomes an
                // approval at the HOD's stage from GetEmployeeStage, with the HOD recorded as
                // final approver; otherwise the request enters stage 1. A non-zero stage passes
                // through unchanged.
                if (i == 0)
                {
                    if (IsCallFromHOD)
                    {
                        this.AppStatus = "A";
                        ActionID = 2;
                        i = objWorkflow.GetEmployeeStage(objWorkflow.WorkModule_ID, this.HODEmpCode, this.EmpCode);

                        FinalApproverEmpCode = this.HODEmpCode;

                    }
                    else
                    {
                        i = 1;
                    }
                }
                Dictionary<string, string> dFilter = null;

                // dFilter is filled by GetWorkFlowAppDetails and passed along with the field list;
                // if that helper fails, it returns null.
                objWorkflow.App_Details = GlobalFunctions.FormatWorkFlowAppDetails(this.GetWorkFlowAppDetails(ref dFilter), dFilter);

                // A false result means the workflow refused the action. The else branch then rolls
                // back the ShortLeaveTrans write as well.
                bool blnWFAuto = objWorkflow.AddWorkflowLog(this.TransNo, EmpCode, objWorkflow.WorkModule_ID, ActionID, AppDate, i, HRFinalAction);

                if (blnWFAuto)
                {
                    // Only the step that completes the workflow copies the final status, approver
                    // and remark back onto the row and locks it; intermediate steps leave the row
                    // unchanged.
                    if (objWorkflow.WorkflowCompleted)
                    {
                        // AppStatus may have been changed to A by the HOD branch above. Appr_Date
                        // here is today's date, not AppDate.
                        mCmd1.CommandText = " Update ShortLeaveTrans Set AppStatus=?, IsEditable=?, Appr_Date=?, Appr_Emp_Code = ?, Appr_Remark=? Where TransNo=?";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Appr_Date", OleDbType.Date);
                        mCmd1.Parameters.Add("@Appr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);

                        mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd1.Parameters["@IsEditable"].Value = "N";
                        mCmd1.Parameters["@Appr_Date"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@Appr_Emp_Code"].Value = this.FinalApproverEmpCode;
                        mCmd1.Parameters["@Appr_Remark"].Value = Convert.ToString(this.ApprRemark == null ? "" : this.ApprRemark);
                        mCmd1.Parameters["@TransNo"].Value = TransNo;

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    // Everything after this commit is notification and recalculation, so a failure
                    // there no longer undoes the save.
                    objDB.CommitTrans(true);
                    committed = true;

                    // The employee's contact details are copied into the _WF properties for use as
                    // sender and recipient below.
                    EmpInfo objEmpInfo = new EmpInfo(mProvider);
                    objEmpInfo.CallFill_EmpInfo(this.EmpCode);

                    this.EmpEmail_WF = objEmpInfo.EmailAdd;
                    this.EmpMobile_WF = objEmpInfo.Mobile;
                    this.EmpName_WF = objEmpInfo.EmpName;
                    this.EmpTcode_WF = objEmpInfo.EmpTCode;

                    string msgform = string.Empty;
                    string ApprStatus = string.Empty;
                    string msgTo = "";
                    string msgTo2 = "";
                    string msgTo3 = "";
                    string msgTocc = "";

                    string msgSubject = "";
                    string strLogApv = "";
                    // To Show Approve / Reject Links in Logs.
                    string strLogSts = ""; // To Show Approve / Reject Links in Logs.

                    string strSubject = "Apply short Time Off";
                    // msgTo names the employee as "name - code", msgTo2 carries the company name
                    // and msgTocc the mail URL into each template.
                    msgTo = EmpName_WF + " - " + EmpTcode_WF;
                    msgTo2 = compName;
                    msgTocc = objUserSetUp.MailUrl;

                    string notifyMsg = "";
                    // Line separator used only in the WhatsApp texts; the HTML bodies use <br/>.
                    string newLine = "%0a";

                    // For Whatsapp Msg
                    string whatsappMsg1 = "";
                    string whatsappMsg2 = "";
                    Page objPage = new Page();
                    SpineEssData.SpineEssData objSpineEssData = new SpineEssData.SpineEssData();
                    // Utility callers skip the module-key check here and every WhatsApp send
                    // below. Other callers validate the session's ModuleKey, and IsCallfromMobile
                    // picks between ValidateHRMobile and ValidateEssKey.
                    if (!this.IsCallfromUtility)
                    {
                        if (this.IsCallfromMobile)
                        {
                            objSpineEssData.ValidateHRMobile(Convert.ToString(objPage.Session["ModuleKey"]));
                        }
                        else
                        {
                            objSpineEssData.ValidateEssKey(Convert.ToString(objPage.Session["ModuleKey"]));
                        }
                    }
                    // This sets the field, not the local above; the notification code keeps
                    // reading the local instance.
                    this.objUserSetUp = new PayslipUserSetUp();
                    this.objUserSetUp.GetAttenSett();

                    // A pending workflow notifies each approver in DsApproverList; a completed one
                    // notifies the employee, HR and the managers.
                    if (!objWorkflow.WorkflowCompleted)
                    {
                        DataTable dt = null;

                        if (objWorkflow.DsApproverList != null)
                        {
                            // DsApproverList is turned into a table only when the workflow
                            // supplied one; otherwise no approver is notified.
                            dt = objWorkflow.DsApproverList.ToTable();
                        }

                        // When an admin address is configured, it replaces the employee's address
                        // as the sender of approver emails.
                        if (objUserSetUp.AdminEmailAdd != "")
                        {
                            EmpEmail_WF = objUserSetUp.AdminEmailAdd;
                        }

                        // For Smart Notifications
                        msgform = " has applied Short Time Off for the date " + GlobalFunctions.FormatDate(ReqDate, 6);

                        // notifyMsg keeps only the first sentence, before the HTML details are
                        // appended, for use in the WhatsApp text.
                        notifyMsg = msgform;

                        msgform += ".<br/>Request Type : " + LeaveReqTypetxt;
                        msgform += "<br/>For Minutes : " + LeaveMinutes;

                        // From and to times appear only for type 3, matching what is stored.
                        if (LeaveReqType == 3)
                        {
                            msgform += "<br/>From Time : " + GlobalFunctions.FormatTime(LeaveFromTime.ToString(), 106) + " to " + GlobalFunctions.FormatTime(LeaveToTime.ToString(), 106);
                        }
                        msgform += Convert.ToString(Remark ?? "").Trim() != string.Empty ? "<br/><br/>Remark : " + Remark : "";
                        msgform += "<br/>";

                        string strAppDtlsForEmailActions = string.Empty;
                        strAppDtlsForEmailActions = msgform;

                        // Without a mail URL, the SMS and WhatsApp texts carry no login sentence.
                        if (objUserSetUp.MailUrl != "")
                        {
                            strLoginLink = " Please do login with this link " + objUserSetUp.MailUrl;
                        }
                        else
                        {
                            strLoginLink = "";
                        }

                        // For Smart Notifications
                        // For Approvers for first level.
                        msgSubject = msgTo + msgform + strLoginLink;

                        // Each approver row supplies guid, Email and mob_tel. A null table sends
                        // nothing.
                        if (dt != null)
                        {
                            for (int x = 0; x < dt.Rows.Count; x++)
                            {
                                // Send Email
                                if (Convert.ToString(objUserSetUp.ShortLeaveEmailApprove ?? "") == "Y")
                                {
                                    // Links take the form MailUrl?emid=<encoded guid>&cmp=<encoded
                                    // company code>&reqst=<encoded A or R>, one for each action.
                                    // When email approval is off, both link strings stay empty and
                                    // the template gets no action links.
                                    sb.Clear();

                                    sb.Append(objUserSetUp.MailUrl);
                                    sb.Append("?emid=");
                                    sb.Append(GlobalFunctions.ServerEncodeData(Convert.ToString(dt.Rows[x]["guid"]).Trim()));
                                    sb.Append("&cmp=");
                                    sb.Append(GlobalFunctions.ServerEncodeData(compCode));

                                    strLogApv = string.Empty;
                                    strLogApv = sb.ToString();
                                    strLogApv += "&reqst=";
                                    strLogApv += GlobalFunctions.ServerEncodeData("A"); // Approve Request

                                    strLogSts = string.Empty;
                                    strLogSts = sb.ToString();
                                    strLogSts += "&reqst=";
                                    strLogSts += GlobalFunctions.ServerEncodeData("R");
                                }

                                msgTo3 = string.Empty;
                                // The template is built for each approver so that the links carry
                                // that approver's guid.
                                msgTo3 = GlobalFunctions.GetEmailTemplate(strSubject, msgTo, strAppDtlsForEmailActions, msgTocc, strLogApv, strLogSts, msgTo2, "Approve_Reject");
                                // Each approver's sends are wrapped separately, so a mail or SMS
                                // failure for one is stored in ex and the loop moves on to the
                                // next.
                                try
                                {
                                    ApproverEmail = string.Empty;
                                    ApproverMobile = string.Empty;

                                    if (objUserSetUp.EmailToManagerShortLeave == "Y")
                                    {
                                        ApproverEmail = Convert.ToString(dt.Rows[x]["Email"]).Trim();
                                        // The subject gains [Auto escalated] only when the request
                                        // lapsed and this is not an HR final action.
                                        GlobalFunctions.SendEMail(EmpEmail_WF, ApproverEmail, "Short Time Off (" + msgTo + ")" + ((IsLapsed && !HRFinalAction) ? " [Auto escalated] " : ""), msgTo3, true);
                                    }
                                    if (objUserSetUp.SMSToManagerShortLeave == "Y")
                                    {
                                        ApproverMobile = Convert.ToString(dt.Rows[x]["mob_tel"]).Trim();
                                        string strSmsMsg = msgSubject;

                                        strSmsMsg = GlobalFunctions.GetSMSTemplate(Convert.ToString(msgTocc ?? "").Trim(), strSmsMsg);

                                        GlobalFunctions.SendSMS(objUserSetUp.SMSUrl, objUserSetUp.SMSSender, objUserSetUp.SMSUserId, objUserSetUp.SMSPassword, ApproverMobile, strSmsMsg);

                                        // For Whatsapp Msg
                                        try
                                        {
                                            // WhatsApp is tried only inside the SMS branch, only
                                            // for non-utility calls, and only when the
                                            // SpineEssData client flags allow it; its errors are
                                            // ignored.
                                            if (!this.IsCallfromUtility)
                                            {
                                                if (objSpineEssData.isSaasClient)
                                                {
                                                    if (objSpineEssData.EnableWhatsAPP)
                                                    {
                                                        ApproverMobile = Convert.ToString(dt.Rows[x]["mob_tel"]).Trim();
                                                        // Joins the employee label, the first sentence, the
                                                        // type and the minutes with newLine, then adds the
                                                        // login sentence.
                                                        whatsappMsg1 = msgTo+ notifyMsg+newLine+ "Request Type :"+ LeaveReqTypetxt + newLine + "For Minutes :"+LeaveMinutes+ newLine+ newLine +strLoginLink.Trim();
                                                        objSpineEssData.SendWhatsAPP(whatsappMsg1, ApproverMobile, "SKKSPINE");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex10)
                                        {

                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.ex = ex;
                                    // To avoid Crash for Email and SMS Server error.
                                }
                            }
                        }
                    }
                    else if (objWorkflow.WorkflowCompleted)
                    {
                        // An admin address, if set, becomes the sender of the employee's final
                        // email; otherwise ApproverEmail keeps whatever value it already had.
                        if (objUserSetUp.AdminEmailAdd != "")
                        {
                            ApproverEmail = objUserSetUp.AdminEmailAdd;
                        }
                        // For Smart Notifications
                        msgform = "Short Time Off request of " + msgTo + " for the date " + GlobalFunctions.FormatDate(ReqDate, 6) + " has been ";

                        // A gives Approved and R gives Rejected. Any other status is worded as
                        // lapsed and leaves ApprStatus empty in the subjects.
                        if (AppStatus == "A")
                        {
                            msgform += "Approved. ";
                            ApprStatus = "Approved";
                        }
                        else if (AppStatus == "R")
                        {
                            msgform += "Rejected. ";
                            ApprStatus = "Rejected";
                        }
                        else
                        {
                            msgform += "Lapsed. ";
                        }

                        notifyMsg = msgform;

                        msgform += "<br/>Request Type : " + LeaveReqTypetxt;
                        msgform += "<br/>For Minutes : " + LeaveMinutes;
                        if (LeaveReqType == 3)
                        {
                            msgform += "<br/>From Time : " + GlobalFunctions.FormatTime(LeaveFromTime.ToString(), 106) + " to " + GlobalFunctions.FormatTime(LeaveToTime.ToString(), 106);
                        }
                        else if (!string.IsNullOrEmpty(TimeTxt))
                        {
                            // For En-Cash Short Time Off
                            TimeTxt = TimeTxt.Replace("float-right", "");
                            // These replacements remove a style class and line breaks and reword
                            // the label so the text fits in one message line. They overwrite
                            // TimeTxt itself, so the same-stage message below sees the stripped
                            // text.
                            TimeTxt = TimeTxt.Replace("<br/>", "");
                            TimeTxt = TimeTxt.Replace("To Time", " to ");

                            msgform += "<br/>" + TimeTxt;
                        }
                        msgform += Convert.ToString(Remark ?? "").Trim() != string.Empty ? "<br/><br/>Remark : " + Remark : "";
                        msgform += "<br/>";

                        // The approver's remark is shown only for rejections.
                        if (AppStatus == "R")
                        {
                            msgform += "Manager Remark : " + ApprRemark;
                            msgform += "<br/>";
                        }
                        msgform += "<br/>";

                        // For Email.
                        string strFinalMsg = " " + msgform;

                        // For Email Notification for Employee or Manager after final outcome of request
                        msgTo3 = GlobalFunctions.GetEmailTemplate(strSubject, "", strFinalMsg, msgTocc, "", "", msgTo2, "FinalApp_Status");

                        // Employee notices go out only if email or SMS to the employee is enabled.
                        // WhatsApp is tried inside the same block, so it also depends on one of
                        // these flags.
                        if (objUserSetUp.EmailToEmpShortLeave == "Y" || objUserSetUp.SMSToEmpShortLeave == "Y")
                        {
                            try
                            {

                                if (objUserSetUp.EmailToEmpShortLeave == "Y")
                                {
                                    // Sent from ApproverEmail to the employee's address loaded
                                    // from EmpInfo.
                                    GlobalFunctions.SendEMail(ApproverEmail, EmpEmail_WF, "Short Time Off Request " + ApprStatus + " " + ((IsLapsed && !HRFinalAction) ? " [Auto escalated] " : ""), msgTo3, true);
                                }
                                if (objUserSetUp.SMSToEmpShortLeave == "Y")
                                {
                                    // The SMS uses the message text wrapped by the SMS template,
                                    // not the HTML email template.
                                    msgform = GlobalFunctions.GetSMSTemplate(msgTocc, msgform);
                                    GlobalFunctions.SendSMS(objUserSetUp.SMSUrl, objUserSetUp.SMSSender, objUserSetUp.SMSUserId, objUserSetUp.SMSPassword, EmpMobile_WF, msgform);
                                }

                                // For Whatsapp Msg
                                try
                                {
                                    if (!this.IsCallfromUtility)
                                    {
                                        if (objSpineEssData.isSaasClient)
                                        {
                                            if (objSpineEssData.EnableWhatsAPP)
                                            {
                                                // Unlike the email, this text always includes the
                                                // Remark and Manager Remark labels, even when they
                                                // are empty, and ends with the URL held in msgTocc.
                                                whatsappMsg2 = notifyMsg + newLine + "Request Type : " + LeaveReqTypetxt + newLine + "For Minutes : " + LeaveMinutes + newLine + "Remark : " + Remark + newLine + newLine + "Manager Remark : " + ApprRemark + newLine + newLine + "Please do login with this link" + msgTocc.Trim() ;
                                                objSpineEssData.SendWhatsAPP(whatsappMsg2, EmpMobile_WF, "SKKSPINE");
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex10)
                                {

                                }


                            }
                            catch (Exception ex)
                            {
                                this.ex = ex;
                                // To avoid Crash for Email and SMS Server error.
                            }
                        }

                        // Send the Email Confirmation To HR related to the final outcome of the workflow to the mail address given in the settings.

                        // To Show on Main body
                        msgTo3 = GlobalFunctions.GetEmailTemplate(strSubject, objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode, strFinalMsg.Replace("Your", ""), msgTocc, "", "", msgTo2, "FinalApp_Status");

                        // Subject of the summary mail sent to the admin address and all of the
                        // employee's managers.
                        string strFinalSubject = "Final Approval " + ApprStatus + " " + objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode + " Short Time Off Apply ";

                        // Sending email to Admin and all managers of emp.
                        objWorkflow.SendMailAllHODFinalAppStatus(objUserSetUp.AdminEmailAdd, msgTo3, strFinalSubject + ((IsLapsed && !HRFinalAction) ? " [Auto escalated] " : ""), (int)(WorkFlowRules.Modules.ShortLeaves), EmpCode, "", "N");


                    }



                    bool blnSameStageApr = false;


                    // Same-stage approvers are told of the action only when this setting is Y, the
                    // request did not lapse and a final approver code is known. i is the stage
                    // worked out above.
                    if (objUserSetUp.EmailSameStgApprShortLeave == "Y")
                    {
                        blnSameStageApr = true;
                    }

                    if (blnSameStageApr == true && (!IsLapsed) && this.FinalApproverEmpCode != 0)
                    {
                        msgform = @"<b>" + msgTo + @"</b> short Time Off request for the date " + GlobalFunctions.FormatDate(ReqDate, 6) + " has been ";

                        if (AppStatus == "A")
                        {
                            ApprStatus = "Approved";
                        }
                        else if (AppStatus == "R")
                        {
                            ApprStatus = "Rejected";
                        }
                        msgform += " is ";
                        msgform += ApprStatus;
                        // The #ApproverName# token is passed unchanged to
                        // SendEmailSameStageApprover.
                        msgform += " by <b> #ApproverName# </b>";

                        msgform += "<br/>Request Type : " + LeaveReqTypetxt;
                        msgform += "<br/>For Minutes : " + LeaveMinutes;

                        if (LeaveReqType == 3)
                        {
                            msgform += "<br/>From Time : " + GlobalFunctions.FormatTime(LeaveFromTime.ToString(), 106) + " to " + GlobalFunctions.FormatTime(LeaveToTime.ToString(), 106);
                        }
                        else if (!string.IsNullOrEmpty(TimeTxt))
                        {
                            // For En-Cash Short Time Off
                            TimeTxt = TimeTxt.Replace("float-right", "");
                            TimeTxt = TimeTxt.Replace("<br/>", "");
                            TimeTxt = TimeTxt.Replace("To Time", " to ");

                            msgform += "<br/>" + TimeTxt;
                        }
                        msgform += Convert.ToString(Remark ?? "").Trim() != string.Empty ? "<br/><br/>Remark : " + Remark : "";
                        msgform += "<br/>";

                        if (AppStatus == "R")
                        {
                            msgform += "Manager Remark : " + ApprRemark;
                            msgform += "<br/>";
                        }

                        msgform += "<br/>";

                        msgTo3 = GlobalFunctions.GetEmailTemplate(strSubject, "", msgform, msgTocc, "", "", msgTo2, "FinalApp_Status");

                        // msgTo is reused here as the subject line for the same-stage email.
                        msgTo = " Short Time Off Request for " + objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode + "  is  " + ApprStatus;
                        // Sending Email To Same Stage Approver
                        objWorkflow.SendEmailSameStageApprover(msgTo3, msgTo, objWorkflow.WorkModule_ID, EmpCode, FinalApproverEmpCode, i, objUserSetUp);
                    }

                    // Attendance is recalculated only for a completed approval, over the single
                    // request date; rejections and pending steps leave attendance as it was.
                    if (objWorkflow.WorkflowCompleted && AppStatus == "A")
                    {
                        //For recalculating attendance after movement approved
                        ReCalculateOnShortTimeOff(ReqDate, ReqDate, EmpCode);
                    }
                    return true;
                }
                else
                {
                    // Rolls back the ShortLeaveTrans write together with any pending workflow
                    // changes, so a refused step leaves no partial request.
                    objDB.RollbackTrans(true);
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Before commit, an exception rolls back and returns false. After commit, it
                // returns true with the exception kept in ex.
                this.ex = ex;

                if (!committed)
                    objDB.RollbackTrans(true);
                return committed;
            }
        }

        /// <summary>
        /// Builds the label and value pairs shown as application details in the workflow. Any type
        /// other than 1 or 2 is labelled as a break, and times are added only for type 3. dFilter
        /// maps the Request Date label to the ReqDate field name. Any exception returns null and
        /// leaves dFilter as it was.
        /// </summary>
        private Dictionary<string, string> GetWorkFlowAppDetails(ref Dictionary<string, string> dFilter)
        {
            try
            {
                Dictionary<string, string> Flds = new Dictionary<string, string>();

                Flds.Add("Request Date", GlobalFunctions.FormatDate(ReqDate, 6));
                Flds.Add("Request Type", (LeaveReqType == 1 ? "Late Coming" : (LeaveReqType == 2 ? "Early Going" : "Break Between Working Hours")));
                // Minutes go through Conversion.Val, so 0 is shown as 0 rather than blank.
                Flds.Add("Minutes", (Convert.ToString(Conversion.Val(LeaveMinutes.ToString()))));

                if (LeaveReqType == 3)
                {
                    Flds.Add("From Time", GlobalFunctions.FormatTime(Convert.ToString(LeaveFromTime), 106));
                    Flds.Add("To Time", GlobalFunctions.FormatTime(Convert.ToString(LeaveToTime), 106));
                }

                Flds.Add("Remark", Convert.ToString(Remark == null ? "" : Remark));

                // To Plan for Application has been Modified, in case we are giving All.
                dFilter = new Dictionary<string, string>();
                dFilter.Add("Request Date", "ReqDate");


                return Flds;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an approver's inbox or history query into mSqlDataSource. Recent Applications
        /// uses only the first select, with Action_ID 0. Approved, Rejected and Lapsed use only the
        /// second select, with Action_ID 2, 3 or 4. History joins pending rows from the first
        /// select with decided rows from the second through UNION.
        /// </summary>
        public void GetAdminSqlNew(ref SqlDataSource mSqlDataSource, string reportType, string empCode)
        {
            string settingsFromDate = string.Empty;
            string action_Id = string.Empty;

            HRUserSetup.PayslipUserSetUp obj_HRPUS = new HRUserSetup.PayslipUserSetUp();
            // An empty filter date means no lower Req_Date bound is added.
            settingsFromDate = obj_HRPUS.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            // Any other report type leaves action_Id empty; History never binds it.
            if (reportType == "Recent Applications")
            {
                action_Id = "0";
            }
            else if (reportType == "Approved Applications")
            {
                action_Id = "2";
            }
            else if (reportType == "Rejected Applications")
            {
                action_Id = "3";
            }
            else if (reportType == "Lapsed Applications")
            {
                action_Id = "4";
            }

            sb = new StringBuilder();
            // SelectParameters are bound by position against the ? markers, so each Add must come
            // right after the text that introduces its marker.
            mSqlDataSource.SelectParameters.Clear();

            // Recent Applications and History both start with the select that finds requests
            // waiting at a stage where this employee is an approver.
            if (reportType == "Recent Applications" || reportType == "History")
            {
                sb.Append(" select TransNo, empinfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, Req_Date, LeaveReqType, ");
                sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID,  AppliedBy_Emp_Code, AppliedBY, ");
                sb.Append(" AppStatus, Appr_Date, Remark, Appr_Remark, IsEditable, Appr_Emp_Code, ");
                sb.Append(" Action_ID, Feedback_Apr, WorkLogDate, ShortLeaveTrans.App_Date ");
                sb.Append(" FROM WorkflowEmpinfo INNER JOIN WorkFlow_Log ");
                sb.Append(" ON WorkflowEmpinfo.emp_code = WorkFlow_Log.emp_code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage AND ");
                sb.Append(" WorkflowEmpinfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" inner join ShortLeaveTrans  ON WorkFlow_Log.App_ID = ShortLeaveTrans.TransNo ");
                sb.Append(" INNER JOIN empinfo ON empinfo.emp_code = ShortLeaveTrans.Emp_Code ");
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, ((int)WorkFlowRules.Modules.ShortLeaves).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, empCode);
                sb.Append(" AND WorkFlow_Log.AvlbApproverList ");
                sb.Append(" LIKE ");
                // The approver list is matched on a comma-wrapped code. empCode 105 gives
                // '%,105,%', which matches ',12,105,7,' but not ',1050,'. Conversion.Val turns a
                // null or non-numeric code into 0.
                sb.Append(" '%," + Convert.ToInt32(Conversion.Val(empCode ?? "")) + ",%' ");

                if (reportType == "History")
                {
                    sb.Append(" AND WorkFlow_Log.Action_ID = 0 "); // Display only Pending Authorizations
                    if (settingsFromDate.Trim() != string.Empty)
                    {
                        sb.Append(" AND ShortLeaveTrans.Req_Date >= ? ");
                        mSqlDataSource.SelectParameters.Add("@FilterFromDate1", DbType.Date, settingsFromDate);
                    }
                }
            }
            // The second select finds requests where this employee is the recorded or the actual
            // approver on the log.
            if (reportType != "Recent Applications")
            {
                if (reportType == "History")
                {
                    // UNION also removes rows that appear in both halves.
                    sb.Append(" UNION ");
                }
                sb.Append(" select TransNo, empinfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, Req_Date, LeaveReqType, ");
                sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID,  AppliedBy_Emp_Code, AppliedBY, ");
                sb.Append(" AppStatus, Appr_Date, Remark, Appr_Remark, IsEditable, Appr_Emp_Code, ");
                sb.Append(" Action_ID, Feedback_Apr, WorkLogDate, ShortLeaveTrans.App_Date ");
                sb.Append(" FROM empinfo INNER JOIN ShortLeaveTrans ");
                sb.Append(" ON empinfo.emp_code = ShortLeaveTrans.Emp_Code INNER JOIN WorkFlow_Log ");
                sb.Append(" ON ShortLeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" Where WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND (WorkFlow_Log.Apr_Emp_Code = ? or WorkFlow_Log.Apr_Emp_Code_Actual = ?) ");
                if (reportType == "History")
                {
                    sb.Append(" AND (WorkFlow_Log.Action_ID = 2 OR WorkFlow_Log.Action_ID = 3 OR WorkFlow_Log.Action_ID = 4) "); // Display only Approved / Rejected / Lapsed Authorizations 
                }
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID_his", DbType.Int32, ((int)WorkFlowRules.Modules.ShortLeaves).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_his", DbType.Int32, empCode);
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_Actual", DbType.Int32, empCode);
            }


            // For every type except History, this marker attaches to the last select in the text.
            if (reportType != "History")
            {
                sb.Append(" AND WorkFlow_Log.Action_ID = ? ");
                mSqlDataSource.SelectParameters.Add("@Action_ID", DbType.Int32, action_Id);
            }

            // This date filter also attaches to the last select. In History it therefore limits
            // the decided rows, while the pending rows get their own filter above.
            if (settingsFromDate.Trim() != string.Empty)
            {
                sb.Append(" AND ShortLeaveTrans.Req_Date >= ? ");
                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, settingsFromDate);
            }

            // The checker filter attaches to the last select as well. The ORDER BY then sorts the
            // whole result, newest request date first.
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            sb.Append(" ORDER BY Req_Date DESC, TransNo ");

            mSqlDataSource.SelectCommand = sb.ToString();
            // The data source takes objDB's provider name and mProvider as its connection string
            // before it is passed to objDB.GetSqlDataSource.
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource);
        }


        /// <summary>
        /// This function is used to generate the sql for ShortLeaveTrans table
        /// Return Type is void
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        /// <param name="EmpCode"></param>
        /// <param name="reportType"></param>
        /// <param name="mCalfrom"></param>
        public void GetEmpSql(ref SqlDataSource mSqlDataSource1, int EmpCode, string reportType, string mCalfrom)
        {
            // Builds one employee's request list. hod limits it to employees for whom ApprEmp_Code
            // is an approver above level 1, and to requests that ApprEmp_Code applied. hr adds the
            // session restriction clauses and only HR-entered requests. History shows every
            // status; other report types bind one AppStatus code.
            Page objPage = new Page();

            string settingsFromDate = string.Empty;
            HRUserSetup.PayslipUserSetUp obj_HRPUS = new HRUserSetup.PayslipUserSetUp();
            settingsFromDate = obj_HRPUS.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            sb = new StringBuilder();
            sb.Append(" select TransNo, empinfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, Req_Date, LeaveReqType, ");
            sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID,  AppliedBy_Emp_Code, AppStatus, ");
            sb.Append(" Appr_Date, Remark, Appr_Remark, IsEditable, Appr_Emp_Code, EmpInfoAppliedBY.Emp_name AppliedBy_Emp_name, ");
            sb.Append(" EmpInfoAppliedBY.emp_t_code AppliedBy_emp_t_code, App_Date, AppliedBY from ShortLeaveTrans inner join empinfo ");
            sb.Append(" on ShortLeaveTrans.emp_code=empinfo.emp_code LEFT JOIN EmpInfo EmpInfoAppliedBY");
            sb.Append(" ON ShortLeaveTrans.AppliedBy_Emp_Code = EmpInfoAppliedBY.emp_code  ");
            sb.Append(" WHERE 1=1 ");
            sb.Append(" and ShortLeaveTrans.emp_code = ? ");
            if (mCalfrom.ToLower() == "hod")
            {
                sb.Append(" and empinfo.emp_code in (");
                sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                sb.Append(((int)WorkFlowRules.Modules.ShortLeaves).ToString());
                sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                // ApprEmp_Code is written into the text directly, so it must be set before an hod
                // call.
                sb.Append(ApprEmp_Code);
                sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
            }
            else if (mCalfrom.ToLower() == "hr")
            {
                // The restriction clauses are added only when both session values exist.
                if (objPage.Session["RestrictALL"] != null && objPage.Session["AllowALL"] != null)
                {
                    sb.Append(" And ");
                    sb.Append(Convert.ToString(objPage.Session["RestrictALL"]));
                    sb.Append(" And ");
                    sb.Append(Convert.ToString(objPage.Session["AllowALL"]));
                }

                // The HR view lists only requests entered by HR (AppliedBY 3).
                sb.Append(" and AppliedBY = 3 ");
            }

            mSqlDataSource1.SelectParameters.Clear();
            // Positional order is the employee code, then AppStatus, then the from-date filter,
            // then AppliedBy_Emp_Code, matching the order in which their markers appear in the
            // text.
            Parameter paaramempcode = new Parameter("@empcode", TypeCode.Int32, EmpCode.ToString());
            mSqlDataSource1.SelectParameters.Add(paaramempcode);

            if (reportType != "History")
            {
                sb.Append(" AND AppStatus= ?  ");
                Parameter parmReportType = new Parameter("@AppStatus", TypeCode.String);
                mSqlDataSource1.SelectParameters.Add(parmReportType);

                // In Process gives I, On Hold O, Rejected R, Approved A and Lapsed L.
                if (reportType == "In Process")
                {
                    parmReportType.DefaultValue = "I";
                }
                else if (reportType == "On Hold")
                {
                    parmReportType.DefaultValue = "O";
                }
                else if (reportType == "Rejected")
                {
                    parmReportType.DefaultValue = "R";
                }
                else if (reportType == "Approved")
                {
                    parmReportType.DefaultValue = "A";
                }
                else if (reportType == "Lapsed")
                {
                    parmReportType.DefaultValue = "L";
                }
            }

            if (settingsFromDate != System.String.Empty)
            {
                sb.Append(" And ShortLeaveTrans.Req_Date >= ? ");
                mSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, settingsFromDate);

            }

            // To show only the sublevel employees can view pending/rejected requests.
            if (mCalfrom.ToLower() == "hod")
            {
                // The hod view keeps only requests that this approver applied for the employee.
                sb.Append(" and AppliedBy_Emp_Code=? ");
                mSqlDataSource1.SelectParameters.Add("@AppliedBy_Emp_Code", TypeCode.Int32, ApprEmp_Code.ToString());

            }

            sb.Append(" ORDER BY ShortLeaveTrans.Req_Date DESC");

            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// This function gets the dataset for the Selected Employee
        /// Return type is DataSet
        /// </summary>
        /// <returns></returns>
        public DataSet GetHRSql_ShortLeave(bool isHR, string HRFilterCond, string appFromDate, string appToDate, string AppStatus)
        {

            // Returns the HR grid rows. HRFilterCond is appended as SQL text only when isHR is
            // true. Each optional filter adds its marker and parameter together, so their
            // positions stay aligned. A failed date conversion or query stores the exception in ex
            // and returns null.
            try
            {
                WC.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet ds = new DataSet();

                sb.Append(" select TransNo, empinfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, Req_Date, LeaveReqType, ");
                sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID,  AppliedBy_Emp_Code, AppStatus, ");
                sb.Append(" Appr_Date, Remark, Appr_Remark, IsEditable, Appr_Emp_Code, EmpInfoAppliedBY.Emp_name AppliedBy_Emp_name, ");
                sb.Append(" EmpInfoAppliedBY.emp_t_code AppliedBy_emp_t_code, App_Date, AppliedBY from ShortLeaveTrans inner join empinfo ");
                sb.Append(" on ShortLeaveTrans.emp_code=empinfo.emp_code LEFT JOIN EmpInfo EmpInfoAppliedBY");
                sb.Append(" ON ShortLeaveTrans.AppliedBy_Emp_Code = EmpInfoAppliedBY.emp_code  ");
                sb.Append(" Where 1=1 ");

                if (isHR)
                {
                    sb.Append(HRFilterCond);
                }

                // The application date range applies only when both ends are given; one empty end
                // drops the range entirely.
                if (appFromDate != "" && appToDate != "")
                {
                    sb.Append(" And ShortLeaveTrans.App_date >= ? And ShortLeaveTrans.App_date <= ? ");
                    // Convert.ToDateTime parses with the current culture; a string it can't read
                    // throws and ends in the catch.
                    mCmd1.Parameters.Add("@appFromDate", OleDbType.Date).Value = Convert.ToDateTime(appFromDate);
                    mCmd1.Parameters.Add("@appToDate", OleDbType.Date).Value = Convert.ToDateTime(appToDate);
                }

                if (AppStatus != "")
                {
                    sb.Append(" and AppStatus=? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = AppStatus;
                }

                mCmd1.CommandText = sb.ToString();
                return objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
            }

            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// This function is used to get the details of short leave based on TransNo.
        /// Return type is void
        /// </summary>
        /// <param name="mTransNO"></param>
        public void GetShortLeaveTransDetails(int mTransNO)
        {

            // Loads one request into the properties. When no row matches, the properties keep
            // their earlier values and no error is raised.
            DbDataReader dr = null;

            try
            {

                sb = new StringBuilder();

                WC.GetCommand(ref mCmd1);

                sb.Append(" select TransNo, empinfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, email, mob_tel, App_Date, Req_Date, ");
                sb.Append(" LeaveReqType, Leave_Minutes, Leave_FromTime, Leave_ToTime, Shift_ID, Remark, AppliedBy_Emp_Code, AppliedBY, ");
                sb.Append(" AppStatus, IsEditable, Appr_Emp_Code from ShortLeaveTrans inner join empinfo ");

                sb.Append(" on ShortLeaveTrans.emp_code=empinfo.emp_code ");
                sb.Append(" WHERE ShortLeaveTrans.TransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                mCmd1.Parameters["@TransNo"].Value = mTransNO;

                // The reader is closed after the read and, on the error path, in finally.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {

                    if (dr.HasRows)
                    {

                        if (dr.Read())
                        {
                            EmpCode = Convert.ToInt32(Conversion.Val(dr["Emp_Code"].ToString()));
                            AppDate = Convert.ToDateTime(dr["App_Date"]);
                            ReqDate = Convert.ToDateTime(dr["Req_Date"]);


                            LeaveReqType = Convert.ToByte(dr["LeaveReqType"]);
                            // Null numeric columns become 0 through Conversion.Val, so a NULL
                            // Leave_Minutes reads back as 0.
                            LeaveMinutes = Convert.ToInt32(Conversion.Val(dr["Leave_Minutes"].ToString()));
                            // Null times are skipped, leaving LeaveFromTime and LeaveToTime at
                            // their previous values.
                            if (dr["Leave_FromTime"] != DBNull.Value)
                            {
                                LeaveFromTime = Convert.ToDateTime(dr["Leave_FromTime"]);
                            }

                            if (dr["Leave_ToTime"] != DBNull.Value)
                            {
                                LeaveToTime = Convert.ToDateTime(dr["Leave_ToTime"]);
                            }

                            ShiftID = Convert.ToInt32(Conversion.Val(dr["Shift_ID"].ToString()));
                            Remark = Convert.ToString(dr["Remark"]);
                            // A NULL AppliedBy_Emp_Code reads back as 0, not null, and the same
                            // holds for Appr_Emp_Code below.
                            AppliedByEmp_Code = Convert.ToInt32(Conversion.Val(dr["AppliedBy_Emp_Code"].ToString()));
                            AppliedBY = Convert.ToByte(Conversion.Val(dr["AppliedBY"].ToString()));

                            AppStatus = Convert.ToString(dr["AppStatus"]);
                            IsEditable = Convert.ToString(dr["IsEditable"]);
                            ApprEmp_Code = Convert.ToInt32(Conversion.Val(dr["Appr_Emp_Code"].ToString()));
                          
                        }
                    }

                    dr.Close();

                }

            }
            catch (Exception ex)
            {
                // Errors are only recorded in ex, so the void return can't tell a failed load from
                // a missing row.
                this.ex = ex;
            }
            finally
            {
                // Closes the reader when an exception skipped the Close above.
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
        /// This function is used to Delete Transactions
        /// Return Type is Boolean
        /// </summary>
        /// <returns></returns>
        public bool DeleteShortLeaveTrans()
        {
            // Logging 
            int DelEmp_Code = 0, DelAppr_Emp_Code = 0;
            // DelAppMsg is overwritten before use; only the employee code and the approver list
            // from GetEmp_ApprDetails are needed.
            string DelAppMsg = "";
            bool committed = false;

            DataSet ds = null;
            // Read before the delete, because the approver lookup needs the request and its
            // workflow log, and the transaction below removes both.
            ds = GetEmp_ApprDetails(TransNo, ref DelEmp_Code, ref DelAppr_Emp_Code, ref DelAppMsg);

            try
            {

                sb = new StringBuilder();
                WC.GetCommand(ref mCmd1);

                mCmd1.Parameters.Clear();
                sb.Append(" DELETE FROM ShortLeaveTrans ");
                sb.Append(" WHERE TransNo=? ");
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;

                mCmd1.CommandText = sb.ToString();

                // The row and its workflow log are deleted in one transaction; if
                // DeleteWorkFlowLog returns false, both deletes are rolled back.
                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //Send Email to Manager if Admin Revoke for approved or pending request
                objWorkflow = new WorkFlowRules(objDB, mProvider);

                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(WorkFlowRules.Modules.ShortLeaves), TransNo))
                {
                    objDB.CommitTrans(true);
                    committed = true;

                    // Settings are loaded only after commit, so a failure from here on still
                    // returns true through the catch.
                    PayslipUserSetUp objUserSetUp = new PayslipUserSetUp(mProvider);
                    objUserSetUp.GetOtherWebUserSetup();
                    objUserSetUp.GetShortLeaveSettings();

                    // The revoke email body is built from this object's properties (ReqDate,
                    // LeaveReqTypetxt, LeaveMinutes, times, Remark), not from the deleted row, so
                    // these must be loaded before the call.
                    if (objUserSetUp.RevokeEmailToManagerShortLeave == "Y")
                    {
                        EmpInfo objEmpInfo = new EmpInfo(mProvider);
                        objEmpInfo.CallFill_EmpInfo(DelEmp_Code);

                        DelAppMsg = " had applied an application for Short Time Off request for the date " + GlobalFunctions.FormatDate(ReqDate, 6) + " has now been revoked.";

                        DelAppMsg += "<br/>Request Type : " + LeaveReqTypetxt;
                        DelAppMsg += "<br/>For Minutes : " + LeaveMinutes;
                        if (LeaveReqType == 3)
                        {
                            DelAppMsg += "<br/>From Time : " + GlobalFunctions.FormatTime(LeaveFromTime.ToString(), 106) + " to " + GlobalFunctions.FormatTime(LeaveToTime.ToString(), 106);
                        }
                        DelAppMsg += Convert.ToString(Remark ?? "").Trim() != string.Empty ? "<br/><br/>Remark : " + Remark : "";
                        DelAppMsg += "<br/>";

                        string strMsg = string.Empty;
                        // The template receives the employee label, the body, the mail URL and the
                        // company name, with no action links.
                        strMsg = GlobalFunctions.GetEmailTemplate("Short Time Off", objEmpInfo.EmpName + " - " + objEmpInfo.EmpTCode, DelAppMsg, objUserSetUp.MailUrl, "", "", compName, "Delete");

                        if (ds != null)
                        {
                            if (ds.Tables.Count > 0)
                            {
                                // Sends one email per approver at the level the request had
                                // reached. The sender is the admin address when set, otherwise the
                                // employee's own.
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    string strDelEmpEmailID = string.Empty;
                                    strDelEmpEmailID = Convert.ToString(ds.Tables[0].Rows[i]["Email"]);
                                    GlobalFunctions.SendEMail(objUserSetUp.AdminEmailAdd != "" ? objUserSetUp.AdminEmailAdd : objEmpInfo.EmailAdd, strDelEmpEmailID, objEmpInfo.EmpName + " " + objEmpInfo.EmpTCode + " Application Revoked", strMsg, true);
                                }
                            }
                        }

                    }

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
                // As in the save path, an exception after commit still returns true; here the
                // exception is not stored.
                if (!committed)
                    objDB.RollbackTrans(true);
                return committed;
            }
        }

        /// <summary>
        /// This function checks which records can't be edited
        /// Return type is DataSet
        /// </summary>
        /// <returns></returns>
        public DataSet DataEditable()
        {
            // Returns the employee's request numbers that must not be edited. These are requests
            // whose workflow log was viewed, that are marked non-editable or that have left status
            // I, plus every non-editable request whether or not it has a log. Returns null on
            // error.
            WC.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {

                // distinct together with UNION yields each locked TransNo once.
                sb.Append(" SELECT distinct ShortLeaveTrans.TransNo ");
                sb.Append(" FROM ShortLeaveTrans inner join WorkFlow_Log  ");
                sb.Append(" on ShortLeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" And WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" And ShortLeaveTrans.emp_code = ? ");
                sb.Append(" And (WorkFlow_Log.Viewed_Flag='Y' OR ShortLeaveTrans.IsEditable='N' ");
                sb.Append(" OR ShortLeaveTrans.AppStatus<>'I') ");
                sb.Append(" UNION ");
                sb.Append(" Select TransNo from ShortLeaveTrans ");
                sb.Append(" Where IsEditable = 'N' AND emp_code = ? ");

                mCmd1.Parameters.Clear();
                // Three positional parameters: the module id and employee code for the join, then
                // the employee code again for the second select.
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@empcode2", OleDbType.Integer);


                mCmd1.Parameters["@WorkModule_ID"].Value = Convert.ToInt32(WorkFlowRules.Modules.ShortLeaves);
                mCmd1.Parameters["@empcode"].Value = EmpCode;
                mCmd1.Parameters["@empcode2"].Value = EmpCode;

                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;

            }

            catch (Exception ex)
            {
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// This function resets all properties to its default values
        /// </summary>
        public void ResetFields()
        {

            // Clears the request properties before reuse. LeaveFromTime and LeaveToTime become
            // DateTime's default value rather than null, while ApprDate becomes null. forApproval,
            // IsCallFromHOD, LeaveReqTypetxt, TimeTxt, InTime and OutTime keep their values.
            TransNo = 0;
            EmpCode = 0;
            AppDate = new DateTime();
            ReqDate = new DateTime();
            LeaveReqType = 0;
            LeaveMinutes = 0;
            LeaveFromTime = new DateTime();
            LeaveToTime = new DateTime();
            ShiftID = 0;
            Remark = "";
            AppliedByEmp_Code = 0;
            AppliedBY = 0;
            AppStatus = "";
            IsEditable = "";
            ApprEmp_Code = 0;
            ApprDate = null;
            ApprRemark = "";
            EmpEmail_WF = "";
            EmpName_WF = "";
            EmpMobile_WF = "";
            EmpTcode_WF = "";
            FinalApproverEmpCode = 0;
            HODEmpCode = 0;
            ApproverEmail = "";
            ApproverMobile = "";
            Userkey = "";
            GUID = "";
            compCode = "";
            ErrorMsg = "";
        }

        /// <summary>
        /// This function checks whether the selected ReqDate is Past date and DP, 
        /// ABS, WOP, PHP, CO- has been taken against that date.
        /// Return type is Boolean
        /// </summary>
        /// <returns></returns>
        public bool IsPastDateEntry()
        {
            // True when the DailyAtten row for EmpCode on ReqDate carries one of the listed codes
            // in either DAType1 or DAType2. No row, a null table or any error gives false.
            WC.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataTable dt = new DataTable();
            try
            {

                // Only the row count matters; Srno is selected just to test whether a row exists.
                sb.Append(" SELECT Srno FROM DailyAtten  ");
                sb.Append(" WHERE Emp_Code=? AND dt =?");
                sb.Append(" AND (DAType1 IN ('DP', 'ABS', 'WOP', 'PHP', 'CO-') ");
                sb.Append(" OR DAType2 IN ('DP', 'ABS', 'WOP', 'PHP', 'CO-')) ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                mCmd1.Parameters["@empcode"].Value = EmpCode;
                mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(ReqDate);
                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dt != null)
                {
                    return dt.Rows.Count > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// This function is to make validations during short leave request
        /// Attendance group wise settings are considered.
        /// Return type is boolean
        /// </summary>
        /// <returns></returns>
        public bool ValidateInstanceSettings()
        {
            // Checks the request against the employee's attendance-group settings in a fixed
            // order: request type allowed, today, past and future windows, blocked weekdays, a
            // blocked day-of-month range, then instance and minute limits per day, month and year.
            // The first failing rule sets ErrorMsg and returns false, and an unexpected exception
            // gives a generic message. It needs sb and mCmd1 already set up, because
            // getDTForInstance reuses them.
            try
            {
                ErrorMsg = "";

                // ReqDate is compared to midnight today, so a ReqDate with a time part would never
                // equal it.
                DateTime datCurrentDate = DateTime.Today.Date;

                // The employee's attendance group decides which ShortLeavesSettings apply.
                objAttenGroupMaster = new AttenGroupMaster(mProvider);
                objAttenGroupMaster.Emp_Code = EmpCode;
                objAttenGroupMaster.FillEmpAttenGroup();

                objShortLeavesSettings = new ShortLeavesSettings(mProvider);
                objShortLeavesSettings.FillShortLeavesSettings(objAttenGroupMaster.AttenGroupId);

                // Each request type is allowed only when its flag is exactly 1.
                if (objShortLeavesSettings.AllowLateComing != 1 && LeaveReqType == 1)
                {
                    ErrorMsg = "Short Time Off for Request Type Late Coming not allowed.";
                    return false;
                }

                if (objShortLeavesSettings.AllowEarlyGoing != 1 && LeaveReqType == 2)
                {
                    ErrorMsg = "Short Time Off for Request Type Early Going not allowed.";
                    return false;
                }

                if (objShortLeavesSettings.AllowBreakBtwnWrkHrs != 1 && LeaveReqType == 3)
                {
                    ErrorMsg = "Short Time Off for Request Type Break Between Working Hours not allowed.";
                    return false;
                }

                // Today is refused unless AllowTodayDt is exactly 1.
                if (objShortLeavesSettings.AllowTodayDt != 1 && ReqDate == datCurrentDate)
                {
                    ErrorMsg = "Short Time Off for today's date is not allowed.";
                    return false;
                }

                // With past dates allowed, the window reaches AllowPastDtDays back. If today is
                // the 20th and the setting is 7 days, the 13th is the earliest date, so the 12th
                // is refused.
                if (objShortLeavesSettings.AllowPastDt == 1 && ReqDate < datCurrentDate.AddDays(-objShortLeavesSettings.AllowPastDtDays))
                {
                    ErrorMsg = "Short Time Off before " + GlobalFunctions.FormatDate(datCurrentDate.AddDays(-objShortLeavesSettings.AllowPastDtDays), 6) + " not allowed.";
                    return false;
                }

                // With past dates off, anything before today is refused; today itself is governed
                // by the rule above.
                if (objShortLeavesSettings.AllowPastDt == 0 && ReqDate < datCurrentDate)
                {
                    ErrorMsg = "Short Time Off for Past date is not allowed";
                    return false;
                }

                if (objShortLeavesSettings.AllowFutureDt == 0 && ReqDate > datCurrentDate)
                {
                    ErrorMsg = "Short Time Off for Future date is not allowed";
                    return false;
                }

                // The future window works the same way: if today is the 20th and the setting is 10
                // days, dates up to the 30th pass.
                if (objShortLeavesSettings.AllowFutureDt == 1 && ReqDate > datCurrentDate.AddDays(objShortLeavesSettings.AllowFutureDtDays))
                {
                    ErrorMsg = "Short Time Off after " + GlobalFunctions.FormatDate(datCurrentDate.AddDays(objShortLeavesSettings.AllowFutureDtDays), 6) + " not allowed.";
                    return false;
                }

                // The setting is a comma list of three-letter English day names. ReqDate's day
                // name is cut to its first three letters (Saturday gives Sat) and compared
                // case-sensitively.
                string[] NotAllowedDays = objShortLeavesSettings.NotAllowedDays.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                string _DayOfweek1 = "";

                _DayOfweek1 = this.ReqDate.DayOfWeek.ToString().Substring(0, 3);

                if (NotAllowedDays.Length != 0)
                {
                    if (NotAllowedDays.Contains(_DayOfweek1))
                    {
                        ErrorMsg = "Short Time Off is not allowed on " + ReqDate.DayOfWeek.ToString();
                        return false;
                    }
                }

                // The blocked day-of-month range may wrap across months; -1 at either end means
                // the last day of ReqDate's month. For example, from -1 and to 5 in a 30-day month
                // becomes from 30 to 5.
                if (objShortLeavesSettings.NotAllowedBtwnDays == 1)
                {
                    int resetSttngsFromDay = objShortLeavesSettings.NotAllowedBtwnDaysFrmDay == -1 ? getTotalDaysMonth(this.ReqDate) : objShortLeavesSettings.NotAllowedBtwnDaysFrmDay;
                    int resetSttngsToDay = objShortLeavesSettings.NotAllowedBtwnDaysToDay == -1 ? getTotalDaysMonth(this.ReqDate) : objShortLeavesSettings.NotAllowedBtwnDaysToDay;
                    int ReqDateDay = this.ReqDate.Day;

                    int frmMonthCounter = 0;
                    int toMonthCounter = 0;

                    // Example with from 25 and to 5. A ReqDate on the 3rd gives the 25th of last
                    // month to the 5th of this month and is refused. The 27th gives the 25th of
                    // this month to the 5th of next month and is refused. The 10th gives the 25th
                    // to the 5th of this month, an empty range, so it passes.
                    if (resetSttngsFromDay > resetSttngsToDay)
                    {
                        if (ReqDateDay <= resetSttngsToDay)
                        {
                            frmMonthCounter = -1;
                        }
                        if (ReqDateDay >= resetSttngsFromDay)
                        {
                            toMonthCounter = 1;
                        }
                    }

                    // The range ends are formatted by getDayForReqDate and parsed back with
                    // Convert.ToDateTime under the current culture.
                    DateTime resFrmDt = Convert.ToDateTime(getDayForReqDate(resetSttngsFromDay, frmMonthCounter));
                    DateTime resToDt = Convert.ToDateTime(getDayForReqDate(resetSttngsToDay, toMonthCounter));

                    // Both ends of the blocked range are inclusive.
                    if (ReqDate >= resFrmDt && ReqDate <= resToDt)
                    {
                        ErrorMsg = "Short Time Off not allowed between " + getDayForReqDate(resetSttngsFromDay, frmMonthCounter) + " to " + getDayForReqDate(resetSttngsToDay, toMonthCounter);
                        return false;
                    }
                }

                // Existing requests in status A or I, excluding this TransNo when editing. A null
                // table skips all limit checks.
                DataTable dtInst = getDTForInstance();

                if (dtInst != null)
                {
                    // Daily Validation
                    if (objShortLeavesSettings.InstLimit_Daily > 0)
                    {
                        int iDaily = getInstanceCountMinutes(dtInst, 1);

                        // Instance limits count only existing requests, so >= refuses the new one:
                        // with a daily limit of 2 and 2 requests already on ReqDate, the new
                        // request is refused.
                        if (iDaily >= objShortLeavesSettings.InstLimit_Daily)
                        {
                            ErrorMsg = "Short Time Off request exceeds Daily Instance limit.";
                            return false;
                        }
                    }

                    // Monthly Validation
                    if (objShortLeavesSettings.InstLimit_Monthly > 0)
                    {
                        // The monthly instance window follows InstLimit_MnthPattern; the minute
                        // check below uses its own MinLimit_MnthPattern.
                        int iMonth = getInstanceCountMinutes(dtInst, 2, false, objShortLeavesSettings.InstLimit_MnthPattern);

                        // -1 means the attendance cycle for ReqDate is not defined, and ErrorMsg
                        // is already set.
                        if (iMonth == -1)
                        {
                            return false;
                        }

                        if (iMonth >= objShortLeavesSettings.InstLimit_Monthly)
                        {
                            ErrorMsg = "Short Time Off request exceeds Monthly Instance limit.";
                            return false;
                        }
                    }

                    // Yearly Validation
                    if (objShortLeavesSettings.InstLimit_Yearly > 0)
                    {
                        // Yearly checks pass 0 as the month pattern, so getInstanceCountMinutes
                        // takes its year branch.
                        int iYear = getInstanceCountMinutes(dtInst, 3, false, 0, objShortLeavesSettings.InstLimit_YrPattern);

                        if (iYear >= objShortLeavesSettings.InstLimit_Yearly)
                        {
                            ErrorMsg = "Short Time Off request exceeds Yearly Instance limit.";
                            return false;
                        }
                    }

                    // Daily Validation
                    if (objShortLeavesSettings.MinLimit_Daily > 0)
                    {
                        int iDaily = getInstanceCountMinutes(dtInst, 1, true);

                        // Minute totals already include this request, so > is used. With a limit
                        // of 60, 40 booked plus 30 requested gives 70 and is refused, while 40
                        // plus 20 passes.
                        if (iDaily > objShortLeavesSettings.MinLimit_Daily)
                        {
                            ErrorMsg = "Short Time Off request exceeds Daily Minutes limit.";
                            return false;
                        }
                    }

                    // Monthly Validation
                    if (objShortLeavesSettings.MinLimit_Monthly > 0)
                    {
                        int iMonth = getInstanceCountMinutes(dtInst, 2, true, objShortLeavesSettings.MinLimit_MnthPattern);

                        if (iMonth == -1)
                        {
                            return false;
                        }

                        if (iMonth > objShortLeavesSettings.MinLimit_Monthly)
                        {
                            ErrorMsg = "Short Time Off request exceeds Monthly Minutes limit.";
                            return false;
                        }
                    }

                    // Yearly Validation
                    if (objShortLeavesSettings.MinLimit_Yearly > 0)
                    {
                        int iYear = getInstanceCountMinutes(dtInst, 3, true, 0, objShortLeavesSettings.MinLimit_YrPattern);

                        if (iYear > objShortLeavesSettings.MinLimit_Yearly)
                        {
                            ErrorMsg = "Short Time Off request exceeds Yearly Minutes limit.";
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                ErrorMsg = "Something went wrong while validating attendance group wise settings.";
                return false;
            }
        }

        /// <summary>
        /// This function is to get DayForReqDate
        /// Return type is string
        /// </summary>
        /// <param name="Day"></param>
        /// <param name="MonthCounter"></param>
        /// <returns></returns>
        private string getDayForReqDate(int Day, int MonthCounter)
        {
            // Shifts ReqDate's month by MonthCounter (-1, 0 or +1), with year rollover, and clamps
            // the day to that month. December with +1 gives January of the next year, and January
            // with -1 gives December of the previous year. Day 31 in February 2023 becomes the
            // 28th. The date is returned as text through FormatDate.
            int month = (this.ReqDate.Month + MonthCounter > 12 ? 1 : this.ReqDate.Month + MonthCounter);
            int year = (this.ReqDate.Month + MonthCounter > 12 ? this.ReqDate.Year + 1 : this.ReqDate.Year);
            if (this.ReqDate.Month + MonthCounter < 1)
            {
                month = 12;
                year = this.ReqDate.Year - 1;
            }

            return GlobalFunctions.FormatDate(new DateTime(year, month, Math.Min(Day, DateTime.DaysInMonth(year, month))), 6);
        }

        /// <summary>
        /// This function is used to get total days of month.
        /// Return type is int
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private int getTotalDaysMonth(DateTime dt)
        {
            // February 2024 gives 29. Used for the -1 last-day setting and the calendar-month
            // window.
            return DateTime.DaysInMonth(dt.Year, dt.Month);
        }



        /// <summary>
        /// Loads the minutes and dates of the employee's approved and in-process requests for the
        /// limit checks. It clears and reuses the shared sb and mCmd1, which is why
        /// SaveShortLeaveTrans builds its own statement only after validation. Errors set ErrorMsg
        /// and return null, which makes the caller skip the limits.
        /// </summary>
        private DataTable getDTForInstance()
        {

            try
            {
                sb.Clear();
                sb.Append(" Select Leave_Minutes,Req_Date from ShortLeaveTrans where AppStatus in ('A','I') AND emp_code=? ");
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters["@empcode"].Value = EmpCode;

                // When editing, the stored copy of this request is left out so that only the new
                // values count.
                if (TransNo > 0)
                {
                    sb.Append(" and TransNo != ?");
                    mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                    mCmd1.Parameters["@TransNo"].Value = TransNo;
                }

                mCmd1.CommandText = sb.ToString();

                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {

                ErrorMsg = "Something Went wrong while validating instance.";
                return null;
            }

        }

        /// <summary>
        /// InsType 1 keeps rows whose Req_Date equals ReqDate; 2 and 3 keep rows inside a window. A
        /// non-zero month pattern picks a month window: 1 is the calendar month, other values the
        /// process month from DailyAttenInfo. Zero picks a year window: year pattern 1 is the
        /// calendar year, otherwise April to March. Returns the row count, or with isMinutes the
        /// summed Leave_Minutes plus LeaveMinutes.
        /// </summary>
        private int getInstanceCountMinutes(DataTable dtMinutes, int InsType, bool isMinutes = false, int InstMonthPtrn = 0, int instYearPattrn = 0)
        {
            DataTable dt = dtMinutes;
            bool blnData = true;

            if (InsType == 1)
            {
                // Matches on the full DateTime, so a stored Req_Date with a time part would not
                // equal ReqDate.
                var res = (from x in dt.AsEnumerable() where Convert.ToDateTime(x["Req_Date"]) == ReqDate select x);
                if (res.Any())
                {
                    // CopyToDataTable throws on an empty sequence, hence the Any check and the
                    // blnData flag.
                    dt = res.CopyToDataTable();
                }
                else
                {
                    blnData = false;
                }
            }
            else
            {
                DateTime dtFrom = default(DateTime), dtTo = default(DateTime);

                if (InstMonthPtrn != 0)
                {
                    if (InstMonthPtrn == 1)
                    {
                        dtFrom = new DateTime(ReqDate.Year, ReqDate.Month, 1);
                        dtTo = new DateTime(ReqDate.Year, ReqDate.Month, this.getTotalDaysMonth(ReqDate));
                    }
                    else
                    {
                        // Getting Process Month From the Axis.
                        objAttenInfo = new DailyAttenInfo(mProvider);
                        objAttenInfo.GetProcessMonthDateForLeave(ReqDate, ref dtFrom, ref dtTo);

                        // An undefined cycle returns -1 with ErrorMsg set;
                        // ValidateInstanceSettings checks for -1 only on the monthly limits.
                        if (dtFrom == DateTime.MinValue || dtTo == DateTime.MinValue)
                        {
                            ErrorMsg = "Can not apply short Time Off as attendance cycle not defined.";
                            return -1;
                        }
                    }
                }
                else
                {
                    if (instYearPattrn == 1)
                    {
                        dtFrom = new DateTime(ReqDate.Year, 1, 1);
                        dtTo = new DateTime(ReqDate.Year, 12, 31);
                    }
                    else
                    {
                        // ReqDate in February 2024 gives 1 April 2023 to 31 March 2024; ReqDate in
                        // May 2024 gives 1 April 2024 to 31 March 2025.
                        int year = ReqDate.Month < 4 ? ReqDate.Year - 1 : ReqDate.Year;

                        dtFrom = new DateTime(year, 4, 1);
                        dtTo = new DateTime(year + 1, 3, 31);
                    }
                }

                if (InsType == 2 || InsType == 3)
                {
                    // Both window ends are inclusive.
                    var res = (from x in dt.AsEnumerable() where Convert.ToDateTime(x["Req_Date"]) >= dtFrom && Convert.ToDateTime(x["Req_Date"]) <= dtTo select x);
                    if (res.Any())
                    {
                        dt = res.CopyToDataTable();
                    }
                    else
                    {
                        blnData = false;
                    }
                }
            }

            if (blnData)
            {
                if (isMinutes)
                {

                    // Stored minutes of the matched rows plus LeaveMinutes: 20 and 15 stored with
                    // 30 requested returns 65.
                    int min = (from x in dt.AsEnumerable() select Convert.ToInt32(x["Leave_Minutes"])).Sum();
                    return min + LeaveMinutes;
                }
                else
                {
                    return dt.Rows.Count;
                }

            }
            else
            {
                // With no matching rows, the count is 0 and the minute total is just this
                // request's minutes.
                return isMinutes ? LeaveMinutes : 0;
            }
        }

        /// <summary>
        /// This function is used to Get Short Leave For Record Delete
        /// Return type is void
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        /// <param name="strFilterCondition"></param>
        /// <param name="dtFrom"></param>
        /// <param name="dtTo"></param>
        /// <param name="dtAppFrom"></param>
        /// <param name="dtAppTo"></param>
        /// <param name="strEmpStatus"></param>
        public void GetShortLeaveForDelete(ref SqlDataSource mSqlDataSource1, string strFilterCondition, string dtFrom, string dtTo, string dtAppFrom, string dtAppTo, string strEmpStatus)
        {
            // Builds the HR list of approved requests that can be removed, joined to shift and
            // applier details. Filters are appended in text order together with their parameters:
            // employee status from SetEmployeeStatus, request dates, application dates, the
            // strFilterCondition text and the session restriction clauses.
            Page objPage = new Page();

            mSqlDataSource1.SelectParameters.Clear();

            sb = new StringBuilder();
            sb.Append(" select  TransNo, ShortLeaveTrans.emp_code, empinfo.Emp_T_code, empinfo.Emp_name , App_Date, Req_Date, ");
            sb.Append(" Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, LeaveReqType, Leave_Minutes, Leave_FromTime, ");
            sb.Append(" Leave_ToTime, Appr_Date, ShortLeaveTrans.Remark, Appr_Remark, AppliedBY, AppliedBy_Emp_Code, ");
            sb.Append(" AppEmpinfo.emp_T_Code AppByEmp_T_Code , AppEmpinfo.emp_name AppByEmp_Name From ShortLeaveTrans ");
            sb.Append(" INNER JOIN empinfo ON ShortLeaveTrans.emp_code = empinfo.emp_code ");
            sb.Append(" LEFT JOIN empinfo AppEmpinfo ON ShortLeaveTrans.AppliedBy_Emp_Code = AppEmpinfo.emp_code ");
            sb.Append(" INNER JOIN Shifts ON Shifts.ShiftID = ShortLeaveTrans.Shift_ID ");
            // Only approved requests appear. The INNER JOIN on Shifts also drops any request whose
            // Shift_ID has no shift row.
            sb.Append(" WHERE 1=1 AND AppStatus='A' ");

            // Called before the date filters, so anything it appends comes before their markers.
            GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");

            // For Filter Condition.
            if (dtFrom != "" && dtTo != "")
            {
                sb.Append(" And ShortLeaveTrans.Req_Date >= ?  AND ShortLeaveTrans.Req_Date <= ?");

                mSqlDataSource1.SelectParameters.Add("@FromDate", DbType.Date, dtFrom);
                mSqlDataSource1.SelectParameters.Add("@ToDate", DbType.Date, dtTo);
            }

            // For Filter Condition.
            if (dtAppFrom != "" && dtAppTo != "")
            {
                sb.Append(" And ShortLeaveTrans.App_Date >= ?  AND ShortLeaveTrans.App_Date <= ?");

                mSqlDataSource1.SelectParameters.Add("@FromDate", DbType.Date, dtAppFrom);
                mSqlDataSource1.SelectParameters.Add("@ToDate", DbType.Date, dtAppTo);
            }

            // To add filter case.
            if (strFilterCondition.Trim() != "")
            {
                // strFilterCondition is added as SQL text as given; an empty or whitespace value
                // adds nothing.
                sb.Append(strFilterCondition);
            }

            if (objPage.Session["RestrictALL"] != null && objPage.Session["AllowALL"] != null)
            {
                sb.Append(" And ");
                sb.Append(Convert.ToString(objPage.Session["RestrictALL"]));
                sb.Append(" And ");
                sb.Append(Convert.ToString(objPage.Session["AllowALL"]));
            }

            sb.Append(" ORDER BY ShortLeaveTrans.Req_Date DESC");

            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// This function is used to Delete Short Leave
        /// Return type is Boolean
        /// </summary>
        /// <returns></returns>
        public bool DeleteShortLeaveHR()
        {
            // Deletes the request and its workflow log in one transaction, with no notifications.
            // Any failure, including a false result from DeleteWorkFlowLog, rolls back and returns
            // false.
            try
            {
                sb = new StringBuilder();
                WC.GetCommand(ref mCmd1);

                mCmd1.Parameters.Clear();
                sb.Append(" DELETE FROM ShortLeaveTrans ");
                sb.Append(" WHERE TransNo=? ");
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;
                mCmd1.CommandText = sb.ToString();

                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // As in DeleteShortLeaveTrans, the row goes first, then the log is removed through
                // a WorkFlowRules built on the same objDB.
                objWorkflow = new WorkFlowRules(objDB, mProvider);

                if (!objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(WorkFlowRules.Modules.ShortLeaves), TransNo))
                {
                    objDB.RollbackTrans(true);
                    return false;
                }
                objDB.CommitTrans(true);

                return true;

            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                return false;
            }

        }

        /// <summary>
        /// This function is used to get UDA and DA type
        /// Return type is DataTable
        /// </summary>
        /// <returns></returns>
        public DataTable getUDAType()
        {
            // Returns the UDAType and DAtype columns of the DailyAtten row for EmpCode on ReqDate;
            // null on error.
            WC.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            try
            {
                sb.Clear();
                sb.Append(" Select UDAType1, UDAType2, DAtype1, DAtype2 from DailyAtten where emp_code=? and Dt=? ");
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                mCmd1.Parameters["@empcode"].Value = EmpCode;
                mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(ReqDate);

                mCmd1.CommandText = sb.ToString();

                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        ///This function is used to get Short Leave RPT DS
        ///Return type is DataSet
        /// </summary>
        /// <param name="mReqfromDt"></param>
        /// <param name="mReqToDate"></param>
        /// <param name="mAppfromDt"></param>
        /// <param name="mAppToDate"></param>
        /// <param name="mReqType"></param>
        /// <param name="mStatus"></param>
        /// <param name="mISHOD"></param>
        /// <param name="ApprEmp_Code"></param>
        /// <param name="mfilter"></param>
        /// <returns></returns>
        public DataSet GetShortLeaveRptDS(String mReqfromDt, String mReqToDate, String mAppfromDt, String mAppToDate, String mReqType, String mStatus, string mISHOD, string ApprEmp_Code, string mfilter, int mApproverEmp, string strEmpStatus)
        {

            // Report rows, with type, applier and status codes turned into words by CASE. mfilter
            // is appended as SQL text. When mISHOD is Y or mApproverEmp is positive, rows are
            // limited to employees this approver handles above level 1, and mApproverEmp takes
            // precedence over the ApprEmp_Code string. Optional filters then add markers and
            // parameters in the same order. Errors return null.
            WC.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {

                sb.Append(" SELECT empinfo.emp_name, empinfo.emp_t_code, TransNo, shortleaveTrans.Emp_Code, App_Date, Req_Date, ");
                // Any type other than 1 or 2 is labelled as a break, and any status other than I,
                // A or R as lapsed.
                sb.Append(" case when LeaveReqType=1 then 'Late Coming' when LeaveReqType=2 then 'Early Going' else 'Break between Working Hours' end LeaveReqType, ");
                sb.Append(" Leave_Minutes, Leave_FromTime, Leave_ToTime, shortleaveTrans.Shift_ID, shortleaveTrans.Remark, AppliedBy_Emp_Code, ");
                sb.Append(" case when AppliedBY=1 then 'Employee' when AppliedBY=2 then 'Manager' else 'HR' end AppliedBY, ");
                sb.Append(" case when AppStatus='I' then 'In Process' when AppStatus='A' then 'Approved' when AppStatus='R' then 'Rejected' else 'Lapsed' end AppStatus, ");
                sb.Append(" IsEditable, Appr_Emp_Code, Appr_Date, Appr_Remark, AppliedByEmp.Emp_Name AppliedByEmpName, AppliedByEmp.Emp_t_code AppliedByEmpCode, ");
                sb.Append(" ApprInfo.Emp_Name MangerName,  ApprInfo.Emp_t_code ManagerCode, ShiftCode, InTime, OutTime ");
                sb.Append(" FROM shortleaveTrans inner join empinfo on shortleaveTrans.emp_code=empinfo.emp_code inner join shifts ");
                sb.Append(" ON shortleaveTrans.Shift_ID=shifts.ShiftId left join empinfo AppliedByEmp ");
                sb.Append(" ON shortleaveTrans.AppliedBy_Emp_Code=AppliedByEmp.emp_code left join empinfo ApprInfo ");
                sb.Append(" ON shortleaveTrans.Appr_Emp_Code=ApprInfo.emp_code ");
                sb.Append(" WHERE 1=1 ");

                sb.Append(mfilter);

                if (mISHOD == "Y" || mApproverEmp > 0)
                {
                    sb.Append(" and empinfo.emp_code in (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append(Convert.ToInt32(WorkFlowRules.Modules.ShortLeaves).ToString());
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                    if (mApproverEmp > 0)
                    {
                        sb.Append(mApproverEmp);
                    }
                    else
                    {
                        // Conversion.Val turns a null or non-numeric ApprEmp_Code into 0.
                        sb.Append(Convert.ToInt32(Conversion.Val(ApprEmp_Code ?? "")));
                    }
                    sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }

                // Parameters are cleared only now, after the text-only parts, since none of those
                // add markers.
                mCmd1.Parameters.Clear();

                if (mReqType.Trim() != "")
                {
                    sb.Append(" and LeaveReqType=? ");
                    // The type arrives as a string and is bound to an integer parameter.
                    mCmd1.Parameters.Add("@LeaveReqType", OleDbType.Integer).Value = mReqType;

                }


                if (mStatus.Trim() != "")
                {
                    sb.Append(" and AppStatus= ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = mStatus;
                }

                if (mReqfromDt.Trim() != "" && mReqToDate.Trim() != "")
                {
                    sb.Append(" And shortleaveTrans.Req_Date >= ? And shortleaveTrans.Req_Date <= ? ");
                    mCmd1.Parameters.Add("@ReqFromDate", OleDbType.Date).Value = Convert.ToDateTime(mReqfromDt);
                    mCmd1.Parameters.Add("@ReqToDate", OleDbType.Date).Value = Convert.ToDateTime(mReqToDate);
                }

                if (mAppfromDt.Trim() != "" && mAppToDate.Trim() != "")
                {
                    sb.Append(" And shortleaveTrans.App_Date >= ? And shortleaveTrans.App_Date <= ? ");
                    mCmd1.Parameters.Add("@ReqFromDate", OleDbType.Date).Value = Convert.ToDateTime(mAppfromDt);
                    mCmd1.Parameters.Add("@ReqToDate", OleDbType.Date).Value = Convert.ToDateTime(mAppToDate);
                }

                // Employee-status filtering is added last, after the date filters, so any
                // parameters it adds follow theirs.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" ORDER BY Req_Date DESC ");
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {

                ds = null;

                return null;
            }
        }

        /// <summary>
        /// This function is used to Get the Employee And Approver Details.
        /// This function is used to Get the HOD Employee Name With Code, which is used in the Notification
        /// Return type is DataSet
        /// </summary>
        /// <param name=" DelTransNo"></param>
        /// <param name="DelEmp_Code"></param>
        /// <param name="DelAppr_Emp_Code"></param>
        /// <param name="DelAppMsg"></param>
        /// <returns></returns>
        public DataSet GetEmp_ApprDetails(int DelTransNo, ref int DelEmp_Code, ref int DelAppr_Emp_Code, ref string DelAppMsg)
        {
            // Finds who must be told when a request is revoked. It reads the request's employee
            // code and date, then the first workflow log row for the request to get its approval
            // level, and then asks WorkFlowRules for that employee's approvers at that level. No
            // log row means no level and a null result; an error resets the ref outputs to 0 and
            // empty and returns null.
            DataSet ds = null;
            DbDataReader dr = null;
            try
            {
                string WFStage = string.Empty;
                // This local builder hides the shared sb, so the method leaves the field
                // untouched.
                StringBuilder sb = new StringBuilder();

                WC.GetCommand(ref mCmd1);

                sb.Remove(0, sb.Length);

                sb.Append("SELECT Emp_Code, LeaveReqType, Req_Date, Leave_Minutes, ");
                sb.Append(" Leave_FromTime, Leave_ToTime FROM ShortLeaveTrans ");
                sb.Append(" WHERE TransNo = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);

                mCmd1.Parameters["@TransNo"].Value = DelTransNo;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {

                    dr.Read();

                    DelEmp_Code = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["Emp_code"])));

                    // DelAppMsg holds the formatted request date followed by " for".
                    DelAppMsg = GlobalFunctions.FormatDate(Convert.ToString(dr["Req_Date"]), 6) + " for";

                }

                dr.Close();

                sb.Clear();
                // Joins the log to the rule on stage and module to read the approval level of the
                // request's log row.
                sb.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, ");
                sb.Append(" WorkFlow_Log.w_Stage, WorkFlow_Log.Apr_Emp_Code, WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" FROM WorkFlow_Log INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" WHERE WorkFlow_Log.workmodule_id  = ? ");
                sb.Append(" AND WorkFlow_Log.Emp_code = ? AND WorkFlow_Log.App_id = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);

                mCmd1.Parameters["@WorkModule_ID"].Value = (int)WorkFlowRules.Modules.ShortLeaves;
                mCmd1.Parameters["@emp_code"].Value = DelEmp_Code;
                mCmd1.Parameters["@App_ID"].Value = DelTransNo;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {

                    // Only the first matching log row is read; it supplies both the approver code
                    // and the level.
                    dr.Read();

                    DelAppr_Emp_Code = Convert.ToInt32(Conversion.Val(dr["Apr_Emp_Code"].ToString()));
                    WFStage = Convert.ToString(dr["Apr_level_Id"]).Trim();

                }

                dr.Close();

                // An empty level means no log row was found. The method then returns null, and
                // DeleteShortLeaveTrans sends no revoke email.
                if (WFStage.Trim() != string.Empty)
                {

                    objWorkflow = new WorkFlowRules(mProvider);

                    // The level filter is passed as text, with the level turned into a number by
                    // Conversion.Val.
                    ds = objWorkflow.GetApproverList((int)WorkFlowRules.Modules.ShortLeaves, DelEmp_Code, " AND WorkFlowEmpInfo.apr_level_id=" + Convert.ToInt32(Conversion.Val(WFStage)), true);

                }

                return ds;

            }
            catch (Exception)
            {

                DelEmp_Code = 0;
                DelAppr_Emp_Code = 0;
                DelAppMsg = "";
                ds = null;

                return null;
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


        public bool ValidateBreakBTWHrs(DateTime dtFromTime, DateTime dtToTime)
        {

            try
            {
                WC.GetCommand(ref mCmd1);
                bool blnValidate = true;

                sb = new StringBuilder();
                sb.Clear();
                // Only breaks (type 3) on the same date can overlap.
                sb.Append(" Select Leave_FromTime, Leave_ToTime, Req_Date, AppStatus, TransNo from ShortLeaveTrans where LeaveReqType = 3 and emp_code = ? and Req_Date = ? ");
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters["@empcode"].Value = EmpCode;

                mCmd1.Parameters.Add("@Req_Date", OleDbType.Date);
                mCmd1.Parameters["@Req_Date"].Value = ReqDate;

                if (TransNo > 0)
                {
                    sb.Append(" and TransNo != ?");
                    mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                    mCmd1.Parameters["@TransNo"].Value = TransNo;
                }

                mCmd1.CommandText = sb.ToString();

                DataTable dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime DBFromTime;
                    DateTime DBToTime;
                    string DBAppSts = "";

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DBFromTime = Convert.ToDateTime(dt.Rows[i]["Leave_FromTime"]);
                        DBToTime = Convert.ToDateTime(dt.Rows[i]["Leave_ToTime"]);
                        DBAppSts = Convert.ToString(dt.Rows[i]["AppStatus"]);

                        // The status check skips rejected and lapsed breaks, so they never block a
                        // new request.
                        if (dtFromTime <= DBToTime && DBFromTime <= dtToTime && (DBAppSts == "I" || DBAppSts == "A"))
                        {
                            ErrorMsg = "For requested time record already exist, Please check (App. Id " + Convert.ToString(dt.Rows[i]["TransNo"]) + ")";
                            blnValidate = false;
                            break;
                        }
                    }
                }

                return blnValidate;
            }

            catch (Exception)
            {
                ErrorMsg = "Something Went wrong while validating instance.";
                return false;
            }
        }


        /// <summary>
        /// This fucntion is used to get the recalculated Daily atten info for the given employee code and date range
        /// </summary>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="Empcode"></param>
        /// <returns></returns>
        public bool ReCalculateOnShortTimeOff(DateTime pFromDate, DateTime pToDate, int Empcode)
        {
            // Runs DailyAttendance.ReCalculateAttendance twice for the date range and employee,
            // first with the flag false and then with it true. Returns true when both calls
            // finish, or false with ErrorMsg set on an exception; SaveShortLeaveTrans ignores the
            // result.
            bool re = true;

            try
            {
                DailyAttendance objDailyAttendance = new DailyAttendance(mProvider);

                objDailyAttendance.ReCalculateAttendance(pFromDate, pToDate, " and empinfo.emp_code in (" + Empcode + ") AND  1=1 ", false);
                objDailyAttendance.ReCalculateAttendance(pFromDate, pToDate, " and empinfo.emp_code in (" + Empcode + ") AND  1=1 ", true);

                return re;
            }
            catch (Exception)
            {
                ErrorMsg = "Something Went wrong.";
                return false;
            }

        }

        #endregion
    }
    #endregion
}
