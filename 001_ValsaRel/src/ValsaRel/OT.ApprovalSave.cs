/*
 * Saves an overtime request row and drives it through the approval workflow inside one database
 * transaction. It then notifies the employee and approvers by email, SMS and WhatsApp once the
 * data is committed. The single method writes OTApprovalExtn, logs the workflow step, and on final
 * approval stamps the final status and approver. When OT-to-CO conversion is configured, it also
 * copies approved hours into DailyAtten and rebuilds a monthly leave adjustment in LeaveAdjTrans.
 * Many object fields (EmpCode, ReqId, ReqDt, AppStatus, the hour fields, objDB, mCmd1, sb) are
 * read and overwritten along the way, so they must be filled before the call and hold updated
 * values after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpineWorkFlow;

using Microsoft.VisualBasic;
using System.Data.OleDb;

namespace ValsaRel
{
    public partial class OT
    {
        /// <summary>
        /// Returns false when actual OT hours are zero, when the workflow log cannot be added
        /// (after rolling back), or when an exception is thrown before commit. Returns true once
        /// the transaction has committed, even if a later notification step throws. IsLapsed skips
        /// the request insert or update and only logs the workflow step; HRFinalAction is passed to
        /// the workflow log and decides whether employee hours stand in for HOD hours; EmpCall
        /// keeps a first submission at one pending level instead of approving it.
        /// </summary>
        public bool SaveOTApproval(bool IsLapsed = false, bool HRFinalAction = false, bool EmpCall = false)
        {
            // NoLevels is the stage count given to AddWorkflowLog and later to the same-stage
            // approver mail; AppActionTypeId is the workflow action code taken from AppStatus.
            int NoLevels = 0; int AppActionTypeId = 0;
            string Appr_Remark_ESS = string.Empty;
            // AllowFieldName and AllowFieldValue hold the attendance group's OTAllow and
            // COPlusAllow settings; a non-empty value turns on the matching DailyAtten update
            // during OT-to-CO conversion.
            string AllowFieldName = string.Empty, AllowFieldValue = string.Empty;
            string OTFieldName = string.Empty, COPlusFieldName = string.Empty;
            string LeaveType = string.Empty;
            // Day lengths in hours from the attendance group; they turn a month's CO-plus minutes
            // into whole and half leave days.
            decimal FullDayHrs = decimal.Zero, HalfDayHrs = decimal.Zero;
            // Tracks whether CommitTrans has run, so the catch block only rolls back uncommitted
            // work and reports success for committed work.
            bool committed = false;

            HRUserSetup.PayslipUserSetUp objSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
            AttenGroupMaster objAttGrp = null;
            // A new Page is used only to reach the current request's session, which supplies the
            // module key, company name and the logged-in user's name.
            Page oPg = new Page();
            SpineEssData.SpineEssData ObjHRValidate = new SpineEssData.SpineEssData();
            int ClientId = 0;
            string CompanyName = "";
            // Utility callers have no web session, so ClientId stays 0 and CompanyName stays empty
            // for them; this also turns off the client-specific SMS and WhatsApp branches further
            // down.
            if (!IsCallfromUtility)
            {
                if (IsCallfromMobile)
                {
                    bool blnCheckValidation = ObjHRValidate.ValidateHRMobile(Convert.ToString(oPg.Session["ModuleKey"]));
                }
                else
                {
                    bool blnCheckValidation = ObjHRValidate.ValidateEssKey(Convert.ToString(oPg.Session["ModuleKey"]));
                }
                // ClientID is read after validation, and the validation call is what fills it.
                ClientId = ObjHRValidate.ClientID;
                CompanyName = Convert.ToString(oPg.Session["companyname"]);
            }

            // The OT settings must be loaded before the OTtoCOPlusApproval flag and the OTtoCO
            // column and leave-type names are read.
            objSetup.getOTSetting(); //get OT settings
            string ClientKeyCode = "";
            ClientKeyCode = Convert.ToString(objSetup.OTtoCOPlusApproval ?? "");
            // Conversion settings are read only when this flag is "1"; otherwise the column names,
            // leave type and day lengths stay empty or zero, and the conversion block after final
            // approval is skipped because it checks the same flag.
            if (ClientKeyCode == "1")//if conversion from OT to CO  on HOD approval
            {
                OTFieldName = objSetup.OTtoCO_OTHours;
                COPlusFieldName = objSetup.OTtoCO_COPlusHours;
                LeaveType = objSetup.OTtoCO_LeaveType;
                objAttGrp = new AttenGroupMaster(mProvider);
                objAttGrp.Emp_Code = EmpCode;
                // The employee's attendance group has to be filled before the group master, so
                // that the master row whose allow flags and day hours are read here belongs to
                // this employee.
                objAttGrp.FillEmpAttenGroup();
                objAttGrp.FillAttenGroupMaster();
                AllowFieldName = objAttGrp.OTAllow;
                AllowFieldValue = objAttGrp.COPlusAllow;
                FullDayHrs = objAttGrp.FullDayHrs;
                HalfDayHrs = objAttGrp.HalfDayHrs;
            }
            // sb is an object-level builder that is replaced here and then cleared and reused for
            // every statement built in this method.
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                // A request with zero actual OT is logged to the ErrorInfo folder and rejected
                // before any database work or transaction starts. This relies on
                // HttpContext.Current for MapPath, so it needs a live web request.
                if (OTHrsActual == 0)
                {
                    StringBuilder sbErrLog = new StringBuilder();
                    sbErrLog.Append(" Can not add OT Request, as OT Hours is zero");
                    sbErrLog.Append(" (OT Date: " + ReqDt);
                    sbErrLog.Append(" ,In OTHrs : " + InOTHrsActual);
                    sbErrLog.Append(" ,Out OTHrs : " + OutOTHrsActual);
                    sbErrLog.Append(" ,Total OTHrs : " + OTHrsActual);
                    sbErrLog.Append(" ) ");
                    sbErrLog.Append(" Emp: ");
                    sbErrLog.Append(EmpCode);
                    sbErrLog.Append(" Entry On:  ");
                    sbErrLog.Append(Convert.ToString(System.DateTime.Now));

                    TorriTix.GlobalFunctions.LogFilePath = System.Web.HttpContext.Current.Server.MapPath("~/ErrorInfo/");
                    TorriTix.GlobalFunctions.WriteLog(sbErrLog.ToString(),
                                  "Time", "OT");
                    return false;
                }
                if (IsLapsed)
                {

                }
                else
                {
                    // ReqId 0 means a new request, so an INSERT is built; any other value updates
                    // the existing row with that ReqId. Action records which one ran.
                    if (ReqId == 0)
                    {
                        sb.Append("Insert into OTApprovalExtn(Emp_code, dt, hod_empCode, OtHrsByHOD,");
                        sb.Append(" AprOTHrs, AppStatus, IsEditable,Remark, AprFeedbck, ReqDt, AprDt, ");
                        sb.Append(" InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                        sb.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs,OTCategoryId,COPlusHrsEmp,COPlusHrsHOD, ");
                        sb.Append(" DocName,ReqId) values (");
                        // The placeholders are positional, so the 26 markers must stay in the same
                        // order as the 26 parameters added below; the last marker is ReqId.
                        sb.Append("?,?,?,?,");
                        sb.Append(" ?,?,?,?,?,?,?,");
                        sb.Append(" ?,?,?,?,?,?,");
                        sb.Append(" ?,?,?,?,?,?,?, ");
                        sb.Append(" ?,?)");

                        // The id fetched here is bound as the new row's ReqId and kept on the
                        // object. The workflow log, the final status updates and the notifications
                        // then all address the same row.
                        ReqId = WebConnection.DbCommon.GetMaxID("OTApprovalExtn", "ReqId",mProvider);
                        Action = "I";
                    }
                    else
                    {
                        // The UPDATE has 25 SET markers followed by the WHERE ReqId marker. This
                        // lets one parameter list, which ends with ReqId, serve both statements.
                        sb.Append("Update OTApprovalExtn SET Emp_code=?, dt=?, hod_empCode=?, OtHrsByHOD=?,");
                        sb.Append(" AprOTHrs=?, AppStatus=?, IsEditable=?, Remark=?, AprFeedbck=?, ReqDt=?,AprDt=?, ");
                        sb.Append(" InOTHrsActual=?,OutOTHrsActual=?,OTHrsActual=?,InOTHrsByEMP=?,OutOTHrsByEMP=?,OTHrsByEMP=?,");
                        sb.Append(" InOTHrsByHOD=?, OutOTHrsByHOD=?,AprInOTHrs=?,AprOutOTHrs=?, OTCategoryId=?");
                        sb.Append(" ,COPlusHrsEmp=?,COPlusHrsHOD=? ");
                        sb.Append(" ,DocName=? ");
                        sb.Append(" where ReqId=?");

                        Action = "U";
                    }

                    mCmd1.CommandText = sb.ToString();
                    // OleDb binds parameters by position, not by name; the names only serve as
                    // keys for setting values, so adding or reordering a column means changing the
                    // SQL text and this list together.
                    mCmd1.Parameters.Clear();

                    //Insert and Update parameters
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                    mCmd1.Parameters.Add("@hod_empCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@OtHrsByHOD", OleDbType.Double);
                    mCmd1.Parameters.Add("@AprOTHrs", OleDbType.Double);
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@AprFeedbck", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@ReqDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@AprDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@InOTHrsActual", OleDbType.Double);
                    mCmd1.Parameters.Add("@OutOTHrsActual", OleDbType.Double);
                    mCmd1.Parameters.Add("@OTHrsActual", OleDbType.Double);
                    mCmd1.Parameters.Add("@InOTHrsByEMP", OleDbType.Double);
                    mCmd1.Parameters.Add("@OutOTHrsByEMP", OleDbType.Double);
                    mCmd1.Parameters.Add("@OTHrsByEMP", OleDbType.Double);
                    mCmd1.Parameters.Add("@InOTHrsByHOD", OleDbType.Double);
                    mCmd1.Parameters.Add("@OutOTHrsByHOD", OleDbType.Double);
                    mCmd1.Parameters.Add("@AprInOTHrs", OleDbType.Double);
                    mCmd1.Parameters.Add("@AprOutOTHrs", OleDbType.Double);
                    mCmd1.Parameters.Add("@OTCategoryId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@COPlusHrsEmp", OleDbType.Double);
                    mCmd1.Parameters.Add("@COPlusHrsHOD", OleDbType.Double);
                    mCmd1.Parameters.Add("@DocName", OleDbType.VarChar);

                    //for update where clause
                    mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);

                    mCmd1.Parameters["@Emp_code"].Value = EmpCode;
                    mCmd1.Parameters["@dt"].Value = App_date;
                    mCmd1.Parameters["@hod_empCode"].IsNullable = true;
                    // With no HOD on the request, the HOD column is stored as null, and the
                    // approver remark is blanked so no feedback is saved without an approver.
                    if (hod_empCode == 0)
                    {
                        mCmd1.Parameters["@hod_empCode"].Value = System.DBNull.Value;
                        Appr_Remark_ESS = string.Empty;
                    }
                    else
                    {
                        mCmd1.Parameters["@hod_empCode"].Value = hod_empCode;
                        Appr_Remark_ESS = Appr_Remark;
                    }
                    mCmd1.Parameters["@OtHrsByHOD"].Value = OtHrsByHOD;
                    mCmd1.Parameters["@AprOTHrs"].Value = AprOTHrs;
                    // The row is always written as initiated here, whatever AppStatus holds; the
                    // real final status is written only later, when the workflow reports
                    // completion.
                    mCmd1.Parameters["@AppStatus"].Value = "I";
                    mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                    mCmd1.Parameters["@Remark"].Value = Remark;
                    mCmd1.Parameters["@AprFeedbck"].Value = Appr_Remark_ESS;
                    mCmd1.Parameters["@ReqDt"].Value = ReqDt;
                    mCmd1.Parameters["@AprDt"].IsNullable = true;
                    // A missing approval date becomes a database null instead of a default date
                    // value.
                    if (AprDt == null)
                        mCmd1.Parameters["@AprDt"].Value = System.DBNull.Value;
                    else
                        mCmd1.Parameters["@AprDt"].Value = AprDt;
                    mCmd1.Parameters["@InOTHrsActual"].Value = InOTHrsActual;
                    mCmd1.Parameters["@OutOTHrsActual"].Value = OutOTHrsActual;
                    mCmd1.Parameters["@OTHrsActual"].Value = OTHrsActual;
                    mCmd1.Parameters["@InOTHrsByEMP"].Value = InOTHrsByEMP;
                    mCmd1.Parameters["@OutOTHrsByEMP"].Value = OutOTHrsByEMP;
                    mCmd1.Parameters["@OTHrsByEMP"].Value = OTHrsByEMP;
                    mCmd1.Parameters["@InOTHrsByHOD"].Value = InOTHrsByHOD;
                    mCmd1.Parameters["@OutOTHrsByHOD"].Value = OutOTHrsByHOD;
                    mCmd1.Parameters["@AprInOTHrs"].Value = AprInOTHrs;
                    mCmd1.Parameters["@AprOutOTHrs"].Value = AprOutOTHrs;
                    mCmd1.Parameters["@OTCategoryId"].IsNullable = true;
                    // OTCategoryId is optional; a missing category is stored as null so the column
                    // stays empty.
                    if (OTCategoryId != null)
                        mCmd1.Parameters["@OTCategoryId"].Value = OTCategoryId;
                    else
                        mCmd1.Parameters["@OTCategoryId"].Value = System.DBNull.Value;
                    mCmd1.Parameters["@COPlusHrsEmp"].Value = COPlusHrsEmp;
                    mCmd1.Parameters["@COPlusHrsHOD"].Value = COPlusHrsHOD;
                    mCmd1.Parameters["@DocName"].IsNullable = true;
                    // A null or empty document name is both stored as null, so the column never
                    // holds an empty string.
                    if (DocName == "" || DocName == null)
                        mCmd1.Parameters["@DocName"].Value = System.DBNull.Value;
                    else
                        mCmd1.Parameters["@DocName"].Value = DocName;
                    // ReqId fills the INSERT's ReqId column or the UPDATE's WHERE clause,
                    // depending on which statement was built.
                    mCmd1.Parameters["@ReqId"].Value = ReqId; //for the update where clause
                }

                // The transaction starts only after the statement is built and the request id is
                // chosen. Everything from the request write to the final conversion rows commits
                // or rolls back together.
                objDB.BeginTrans();
                if (IsLapsed)
                {
                }
                else
                {
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                if (AppStatus == "I")
                {
                    AppActionTypeId = 0;//Action=Initiation
                }
                else if (AppStatus == "A")
                {
                    AppActionTypeId = 2;
                    ApprAction = 2;
                }
                else if (AppStatus == "R")
                {
                    AppActionTypeId = 3;
                    ApprAction = 3;
                }
                else if (AppStatus == "L")
                {
                    AppActionTypeId = 4;
                    ApprAction = 4;
                }

                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB,mProvider);
                objWorkflow.ActualApproverCode = ActualApproverCode;

                // 17 is the workflow module id for OT; the same id is used again below for the
                // stage lookup and the all-HOD mail.
                objWorkflow.WorkModule_ID = 17; //OT Module
                objWorkflow.Feedback_Apr = Appr_Remark;
                // A zero from the Workflow_Log stage lookup means nothing has yet been logged for
                // this request in module 17, so the level count must be decided here.
                NoLevels = objWorkflow.GetMaxStage(objWorkflow.WorkModule_ID, ReqId, "Workflow_Log","",0);
                if (NoLevels == 0)
                {
                    // On a first log, an employee's own submission (EmpCall) starts at one level
                    // and keeps its status. Any other non-HOD caller, or a HOD caller, is treated
                    // as an approval: status becomes A and the level count comes from the
                    // employee's configured stage for this HOD.
                    if (!IsCallFromHOD)
                    {
                        if (EmpCall)
                        {
                            NoLevels = 1;
                        }
                        else
                        {
                            AppStatus = "A";
                            AppActionTypeId = 2;//2-Approved
                            NoLevels = objWorkflow.GetEmployeeStage(objWorkflow.WorkModule_ID, hod_empCode, EmpCode, "");
                            ApprAction = 2;
                        }
                    }
                    else
                    {
                        AppStatus = "A";
                        AppActionTypeId = 2;//2-Approved
                        NoLevels = objWorkflow.GetEmployeeStage(objWorkflow.WorkModule_ID, hod_empCode, EmpCode, "");
                        ApprAction = 2;
                    }

                }
                Dictionary<string, string> AppDetailslist = null;
                // Request details are gathered into AppDetailslist and formatted into the text the
                // workflow stores with the log entry.
                objWorkflow.App_Details = TorriTix.GlobalFunctions.FormatWorkFlowAppDetails(this.GetWorkFlowAppDetails(ref AppDetailslist), AppDetailslist);

                //To Save in WorkFlow(if any levels are defined in work_Flow)   
                if (objWorkflow.AddWorkflowLog(ReqId, EmpCode, objWorkflow.WorkModule_ID, AppActionTypeId, App_date, NoLevels, HRFinalAction))//var EmpCode is EMp_code property
                {
                    // The extra updates run only when this log entry closes the workflow; an
                    // intermediate approval leaves the row at its initiated status.
                    if (objWorkflow.WorkflowCompleted)
                    {
                        // Writes the final status, locks the row with IsEditable N, stores the
                        // approver remark and stamps today's date with no time part.
                        mCmd1.CommandText = "Update OTApprovalExtn Set AppStatus=?,IsEditable=?, AprFeedbck=?, AprDt=? Where ReqId=?";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@AprFeedbck", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@AprDt", OleDbType.Date);
                        mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);

                        mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                        mCmd1.Parameters["@IsEditable"].Value = "N";
                        mCmd1.Parameters["@AprFeedbck"].Value = Appr_Remark;
                        mCmd1.Parameters["@AprDt"].Value = System.DateTime.Now.Date;
                        mCmd1.Parameters["@ReqId"].Value = ReqId;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        // The IS NULL guard keeps the first recorded final approver; a later save
                        // of the same request does not overwrite it.
                        mCmd1.CommandText = "UPDATE OTApprovalExtn SET Appr_empcode = ? WHERE ReqId = ? AND Appr_empcode IS NULL ";
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Appr_empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);

                        mCmd1.Parameters["@Appr_empcode"].IsNullable = true;
                        mCmd1.Parameters["@Appr_empcode"].Value = FinalApproverEmpCode;
                        mCmd1.Parameters["@ReqId"].Value = ReqId;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        // On an HR final approval, the employee's claimed hours become the HOD
                        // hours, but only where the HOD left them empty or zero, so HOD-entered
                        // values survive.
                        if ((HRFinalAction) && (AppStatus == "A"))
                        {
                            mCmd1.CommandText = "Update OTApprovalExtn Set InOTHrsByHOD=InOTHrsByEMP, OutOTHrsByHOD=OutOTHrsByEMP, OtHrsByHOD=OTHrsByEMP,COPlusHrsHOD=COPlusHrsEmp Where ReqId=?" +
                                                " AND (OtHrsByHOD IS NULL OR OtHrsByHOD = 0 )";
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                            mCmd1.Parameters["@ReqId"].Value = ReqId;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        // OT-to-CO conversion runs only for approved requests when the
                        // OTtoCOPlusApproval setting was "1" at the start of this call.
                        if (ClientKeyCode == "1" && AppStatus == "A")
                        {
                            sb = new StringBuilder();
                            // The DailyAtten column name comes from the OT settings and is placed
                            // directly into the SQL, so it must name a real column; the
                            // HOD-approved OT hours are written for the request date.
                            if (AllowFieldName != "")
                            {
                                sb.Append(" UPDATE DailyAtten SET ");
                                sb.Append(OTFieldName);
                                sb.Append(" = ? ");
                                sb.Append(" WHERE  emp_code = ? AND Dt = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@OTHrs", OleDbType.Double);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                                mCmd1.Parameters["@OTHrs"].Value = OtHrsByHOD;
                                mCmd1.Parameters["@emp_code"].Value = EmpCode;
                                mCmd1.Parameters["@Dt"].Value = ReqDt;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }

                            // The CO-plus part needs an existing OTApprovalExtn row for this
                            // employee and date that claims CO-plus hours; without one, nothing is
                            // written for CO-plus.
                            if (AllowFieldValue != "")
                            {
                                sb.Clear();
                                sb.Append(" select COPlusHrsEmp From OTApprovalExtn ");
                                sb.Append(" WHERE Emp_code = ? AND ReqDt = ? and COPlusHrsEmp > 0 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                                mCmd1.Parameters["@emp_code"].Value = EmpCode;
                                mCmd1.Parameters["@Dt"].Value = ReqDt;
                                dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                                bool IsCoRecord = false;
                                DateTime MonthStartDt;
                                DateTime MonthEndDt;
                                int TotalOTMinutes = 0;
                                if (dr != null)
                                {
                                    if (dr.HasRows)
                                    {
                                        IsCoRecord = true;
                                    }
                                    // The reader is closed before the next command runs on the
                                    // same connection inside the transaction; every later reader
                                    // in this block follows the same open, read, close order.
                                    dr.Close();
                                    if (IsCoRecord)
                                    {
                                        sb.Clear();
                                        sb.Append(" UPDATE DailyAtten SET ");
                                        sb.Append(COPlusFieldName);
                                        sb.Append(" = ? ");
                                        sb.Append(" WHERE  emp_code = ? AND Dt = ? ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@COPlusHrs", OleDbType.Double);
                                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                        mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                                        // The HOD-approved CO-plus hours go into the configured
                                        // CO-plus column of the day's attendance row before the
                                        // monthly total is summed, so the total includes this day.
                                        mCmd1.Parameters["@COPlusHrs"].Value = COPlusHrsHOD;
                                        mCmd1.Parameters["@emp_code"].Value = EmpCode;
                                        mCmd1.Parameters["@Dt"].Value = ReqDt;
                                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                        sb.Clear();
                                        // Finds the payroll month whose DTFrom to DTto range holds
                                        // the request date; if no such row exists, the calendar
                                        // month of the request date is used, from day 1 to the
                                        // last day given by DaysInMonth.
                                        sb.Append(" select DTFrom,DTto from month where DTFrom<=? and DTto>=? ");
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = ReqDt;
                                        mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = ReqDt;

                                        mCmd1.CommandText = sb.ToString();
                                        dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                                        if (dr.HasRows)
                                        {
                                            dr.Read();
                                            MonthStartDt = Convert.ToDateTime(dr["DTFrom"]);
                                            MonthEndDt = Convert.ToDateTime(dr["DTto"]);
                                        }
                                        else
                                        {
                                            MonthStartDt = new DateTime(ReqDt.Year, ReqDt.Month, 1);
                                            MonthEndDt = new DateTime(ReqDt.Year, ReqDt.Month, DateTime.DaysInMonth(ReqDt.Year, ReqDt.Month));
                                        }
                                        dr.Close();

                                        sb.Clear();
                                        string strFormula = "";
                                        // The database type picks how the InMinutes function is
                                        // called: type 2 calls it through the dbo schema, types 3
                                        // and 4 call it unqualified. The $field$ token is then
                                        // replaced with the CO-plus column name.
                                        switch (WebConnection.BraneBex.GDatabaseType)
                                        {
                                            case 2:
                                                { strFormula = "Sum([dbo].[InMinutes]($field$))"; break; }
                                            case 3:
                                            case 4:
                                                { strFormula = "Sum(InMinutes($field$))"; break; }
                                        }
                                        strFormula = strFormula.Replace("$field$", COPlusFieldName);
                                        sb.Append(" select ");
                                        sb.Append(strFormula);
                                        sb.Append(" as TotalOTMinutes From DailyAtten ");
                                        sb.Append(" WHERE Emp_code = ? ");
                                        sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ?");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                                        mCmd1.Parameters.Add("@MonthStartDt", OleDbType.Date).Value = MonthStartDt;
                                        mCmd1.Parameters.Add("@MonthEndDt", OleDbType.Date).Value = MonthEndDt;
                                        dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                                        if (dr.HasRows)
                                        {
                                            dr.Read();
                                            // Val turns the summed value into a number, and the
                                            // conversion rounds it to whole minutes; with no rows
                                            // the total stays 0 and no leave adjustment is made.
                                            TotalOTMinutes = Convert.ToInt32(Conversion.Val(dr["TotalOTMinutes"]));
                                        }
                                        dr.Close();

                                        if (TotalOTMinutes > 0)
                                        {
                                            decimal Amount;
                                            Amount = decimal.Zero;
                                            int iFull, iHalf;
                                            // The decimal division is truncated to whole days, and
                                            // the remainder after full days is divided into half
                                            // days. Example: FullDayHrs 8, HalfDayHrs 4, 780
                                            // minutes gives 780/480 = 1 full day, remainder 300,
                                            // 300/240 = 1 half day, Amount 1.5.
                                            iFull = FullDayHrs > decimal.Zero ? (int)(TotalOTMinutes / (FullDayHrs * 60)) : 0;
                                            iHalf = HalfDayHrs > decimal.Zero ? (int)(TotalOTMinutes % (FullDayHrs * 60) / (HalfDayHrs * 60)) : 0;
                                            Amount = iFull + (iHalf * Convert.ToDecimal(0.5));
                                            // Fewer minutes than one half day give Amount 0, and
                                            // then no leave adjustment is deleted or inserted.
                                            if (Amount > decimal.Zero)
                                            {
                                                sb.Clear();
                                                sb.Append("select do_join from empinfo where emp_code=? ");
                                                mCmd1.Parameters.Clear();
                                                mCmd1.CommandText = sb.ToString();
                                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                                                dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                                                DateTime DOJ = default(DateTime);
                                                if (dr.HasRows)
                                                {
                                                    dr.Read();
                                                    DOJ = Convert.ToDateTime(dr["do_join"]);
                                                }
                                                dr.Close();

                                                // For an employee who joined inside the month, the
                                                // adjustment date moves to the joining date. With no
                                                // empinfo row, DOJ stays at the minimum date and the
                                                // month start is kept.
                                                if (MonthStartDt < DOJ)
                                                    MonthStartDt = DOJ;

                                                sb.Clear();
                                                sb.Append(" Delete From LeaveAdjTrans ");
                                                // The month's earlier system-made adjustment for
                                                // this leave type is removed first. Its date,
                                                // employee, leave type and the fixed remark marker
                                                // identify it. Each approval then leaves exactly one
                                                // row carrying the recomputed month total instead of
                                                // adding to the old one.
                                                sb.Append(" Where RequestDt=? AND emp_code=? AND AppType=? AND  Remark='#SYETEM_CONVERTED_COHRS'");
                                                mCmd1.Parameters.Clear();
                                                mCmd1.Parameters.Add("@RequestDt", WebConnection.BraneBex.OleDbDateTime()).Value = MonthStartDt;
                                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar).Value = LeaveType;
                                                mCmd1.CommandText = sb.ToString();
                                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                                sb.Clear();
                                                sb.Append(" INSERT INTO LeaveAdjTrans(RequestDt,emp_code,EnchDays,UserAppType,AppType,");
                                                sb.Append(" Remark,AdjType,AppStatus,IsEditable,Appr_emp_code,Appr_Remark,Appr_Date,TransNo)  ");
                                                sb.Append(" VALUES(?, ?, ?, ?, ?");
                                                sb.Append(" ,?, ?, ?, ?, ?, ?, ?, ?)");
                                                // The TransNo for the new row is fetched inside the
                                                // running transaction, but through the provider
                                                // rather than objDB.
                                                int MaxNo = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                                mCmd1.Parameters.Clear();
                                                mCmd1.Parameters.Add("@RequestDt", WebConnection.BraneBex.OleDbDateTime()).Value = MonthStartDt;
                                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                                                // The leave days are stored negated, so an Amount of
                                                // 1.5 is saved as EnchDays -1.5.
                                                mCmd1.Parameters.Add("@EnchDays", OleDbType.Decimal).Value = Amount * (-1);
                                                mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar).Value = LeaveType;
                                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar).Value = LeaveType;
                                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";
                                                mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt).Value = 2;
                                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = "A";
                                                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar).Value = "N";
                                                // The conversion row is saved already approved and
                                                // locked, credited to the final approver and dated
                                                // at the adjusted month start.
                                                mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer).Value = FinalApproverEmpCode;
                                                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";
                                                mCmd1.Parameters.Add("@Appr_Date", WebConnection.BraneBex.OleDbDateTime()).Value = MonthStartDt;
                                                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = MaxNo;
                                                mCmd1.CommandText = sb.ToString();
                                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                            }
                                        }
                                    }
                                }
                            }

                        }



                    }

                    // From here on the request data is durable. Any later exception makes the
                    // catch block return true, so notification failures never undo the saved
                    // request.
                    objDB.CommitTrans(true);
                    committed = true;
                    // Runs only after a successful commit, so it sees the committed request data.
                    SaveEmpHrsData();
                    //Send Email
                    string Status = string.Empty;
                    string Temp = "";
                    string SMSMessage = "";
                    string MsgToEmpSub = "";
                    string ApproverName = "", AppUpdateType = "", ToCompName = "", EmpToEmail_WF = "";
                    string URLAppBody = string.Empty;
                    string AppBody = string.Empty;
                    string AppHeader = string.Empty;
                    string Seperator = "%0a";
                    string ChatTemp = string.Empty;
                    string ChatTempSub = string.Empty;
                    string PushMessage = string.Empty;

                    // A separate setup object is loaded with web, attendance and OT settings for
                    // the notification steps; the mail address, SMS gateway and per-channel
                    // switches all come from it.
                    HRUserSetup.PayslipUserSetUp objHRSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                    BridaFen.EmpInfo ObjEmpInfo = new BridaFen.EmpInfo(mProvider);

                    objHRSetup.WebUserSetup();
                    objHRSetup.GetOtherWebUserSetup();
                    objHRSetup.GetAttenSett();
                    objHRSetup.getOTSetting();
                    // Loads the requesting employee's name, code, email and mobile used throughout
                    // the messages below.
                    ObjEmpInfo.CallFill_EmpInfo(EmpCode);

                    AppHeader = "O.T Request";

                    // EmpName_WF is an object field, so the name built here stays on the object
                    // after the call.
                    EmpName_WF = ObjEmpInfo.EmpName + " - " + ObjEmpInfo.EmpTCode; //Which Employees' Request(used for sending mail to workflow approvers)

                    // Despite its name, ApproverName holds the requesting employee's name and
                    // code; it is the subject of the "has applied" text and of the same-stage
                    // mail.
                    ApproverName = ObjEmpInfo.EmpName + " - " + ObjEmpInfo.EmpTCode;
                    ToCompName = compName;
                    URLAppBody = objHRSetup.MailUrl;
                    // The login hint is added only when a mail URL is configured; otherwise
                    // AppBody is empty and every message simply ends without it.
                    AppBody = ((objHRSetup.MailUrl != "") ? (" Please do login with this link " + objHRSetup.MailUrl) : "");
                    string strAppType = "OT";
                    // The label follows the HOD-approved hours: OT hours 2 with CO-plus 0 gives
                    // "OT", both above 0 give "OT/CO". When both are 0 the default "OT" is kept.
                    if (OtHrsByHOD > 0 && COPlusHrsHOD > 0)
                    { strAppType = "OT/CO"; }
                    else if (OtHrsByHOD > 0 && COPlusHrsHOD == 0)
                    { strAppType = "OT"; }
                    else if (OtHrsByHOD == 0 && COPlusHrsHOD > 0)
                    { strAppType = "CO"; }
                    // A rejected request has no meaningful HOD hours, so the label is taken from
                    // the hours the employee claimed instead.
                    if (AppStatus == "R")
                    {
                        if (OTHrsByEMP > 0 && COPlusHrsEmp > 0)
                        { strAppType = "OT/CO"; }
                        else if (OTHrsByEMP > 0 && COPlusHrsEmp == 0)
                        { strAppType = "OT"; }
                        else if (OTHrsByEMP == 0 && COPlusHrsEmp > 0)
                        { strAppType = "CO"; }
                    }
                    // While the workflow is still open, every approver in the current approver
                    // list is told about the pending request.
                    if (!objWorkflow.WorkflowCompleted)  //if first level-mail is send to all approvers because there is competion of approval between them
                    {
                        System.Data.DataTable dtAppr = null;
                        if (objWorkflow.DsApproverList != null)
                        {
                            // With no approver list, dtAppr stays null and no approver message is
                            // sent.
                            dtAppr = objWorkflow.DsApproverList.ToTable();
                        }
                        EmpEmail_WF = ObjEmpInfo.EmailAdd;
                        AppUpdateType = " has applied O.T request for the date " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6);
                        MsgToEmpSub = ApproverName + AppUpdateType + AppBody;
                        Temp = TorriTix.GlobalFunctions.GetEmailTemplate(AppHeader,
                                            ApproverName, AppUpdateType, URLAppBody, "", "", ToCompName, "");

                        if (dtAppr != null)
                        {
                            // Each approver is handled in its own try block, so a failed email or
                            // SMS for one approver is kept in ex and the loop goes on to the next.
                            for (int ApprCount = 0; ApprCount < dtAppr.Rows.Count; ApprCount++)
                            {
                                try
                                {
                                    EmpToEmail_WF = "";
                                    ApproverMobile = "";
                                    // Appending an empty string makes a null email or mobile value
                                    // come out as an empty string instead of failing.
                                    EmpToEmail_WF = Convert.ToString(dtAppr.Rows[ApprCount]["Email"] + "");//Since Workflow has B.Email,H-Email
                                    if (Convert.ToString(objHRSetup.OTEmailAppr ?? "") == "1") //if email acknowledgement is there
                                    {
                                         // The sender is the admin address when one is set,
                                         // otherwise the employee's own email. A lapsed request
                                         // that was not an HR action gets an auto-escalated tag in
                                         // the subject.
                                         TorriTix.GlobalFunctions.SendEMail(((objHRSetup.AdminEmailAdd != "") ? (objHRSetup.AdminEmailAdd) : (EmpEmail_WF)),
                                                               EmpToEmail_WF, "OT Request : " + EmpName_WF +
                                                               (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), Temp, true);
                                    }
                                    ApproverMobile = Convert.ToString(dtAppr.Rows[ApprCount]["mob_tel"] + "");
                                    // ClientId is 0 for utility callers, so this branch runs only
                                    // for web callers with this client id whose request has a HOD.
                                    // It texts both the employee and the approver, naming the
                                    // logged-in user from the session.
                                    if (ClientId == 1836)
                                    {
                                        if (hod_empCode > 0)
                                        {
                                            string strMsgSub = "";
                                            string strMsgSub1 = "";
                                            strMsgSub1 = Convert.ToString(oPg.Session["EmpName"]) + " - " + Convert.ToString(oPg.Session["EmpTCode"]);
                                            strMsgSub = "Your " + strAppType + " application request for day " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6) + " made by Application manager " + strMsgSub1 + " -" + CompanyName;
                                            TorriTix.GlobalFunctions.SendSMS(objHRSetup.SMSUrl, objHRSetup.SMSSender, objHRSetup.SMSUserId, objHRSetup.SMSPassword, ObjEmpInfo.Mobile, strMsgSub);
                                            if (!IsCallfromUtility)
                                            {
                                                //Send Message from Login Application
                                                if (ObjHRValidate.isSaasClient)
                                                {
                                                    if (ObjHRValidate.EnableWhatsAPP)
                                                    {
                                                        // The separator is a URL-encoded line feed, so two
                                                        // of them put a blank line between the message and
                                                        // the login hint.
                                                        PushMessage = strMsgSub + Seperator + Seperator + AppBody.Trim();
                                                        ObjHRValidate.SendWhatsAPP(PushMessage, ObjEmpInfo.Mobile, "YOUR_WHATSAPP_APP_ID");
                                                    }
                                                }
                                            }
                                            strMsgSub = "";
                                            strMsgSub = "Please approve the " + strAppType + " request made by Application Manager " + strMsgSub1 + " for " + ApproverName + " dated " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6) + " -" + CompanyName;
                                            TorriTix.GlobalFunctions.SendSMS(objHRSetup.SMSUrl, objHRSetup.SMSSender, objHRSetup.SMSUserId, objHRSetup.SMSPassword, ApproverMobile, strMsgSub);
                                            if (!IsCallfromUtility)
                                            {
                                                //Send Message from Login Application
                                                if (ObjHRValidate.isSaasClient)
                                                {
                                                    if (ObjHRValidate.EnableWhatsAPP)
                                                    {
                                                        PushMessage = strMsgSub + Seperator + Seperator + AppBody.Trim();
                                                        ObjHRValidate.SendWhatsAPP(PushMessage, ApproverMobile, "YOUR_WHATSAPP_APP_ID");
                                                    }
                                                }
                                            }

                                        }
                                    }

                                    // The standard approver SMS, and its WhatsApp copy, depends
                                    // only on the OT SMS switch and is independent of the
                                    // client-specific branch above.
                                    if (Convert.ToString(objHRSetup.OTSMSAppr ?? "") == "1") //if sms acknowledgement is there
                                    {
                                        string strConvMsg = MsgToEmpSub;
                                        strConvMsg = TorriTix.GlobalFunctions.GetSMSTemplate(Convert.ToString(URLAppBody ?? "").Trim(), strConvMsg);
                                        TorriTix.GlobalFunctions.SendSMS(objHRSetup.SMSUrl, objHRSetup.SMSSender, objHRSetup.SMSUserId, objHRSetup.SMSPassword, ApproverMobile, strConvMsg);
                                        // WhatsApp failures are swallowed here, so an SMS already
                                        // sent is not reported as an error for this approver.
                                        try
                                        {
                                            if (!IsCallfromUtility)
                                            {
                                                //Send Message from Login Application
                                                if (ObjHRValidate.isSaasClient)
                                                {
                                                    if (ObjHRValidate.EnableWhatsAPP)
                                                    {
                                                        PushMessage = ApproverName + AppUpdateType + Seperator + Seperator + AppBody;
                                                        ObjHRValidate.SendWhatsAPP(PushMessage, ApproverMobile, "YOUR_WHATSAPP_APP_ID");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                }
                                catch (Exception er)
                                {
                                    ex = er;
                                }
                            }
                        }
                    }
                    else if (objWorkflow.WorkflowCompleted)
                    {
                        // Once the workflow is complete, an approval with the no-HR-approval
                        // setting Y copies the HOD hours into the approved-hours columns and
                        // pushes them to daily attendance.
                        if (AppStatus == "A" && Convert.ToString(objHRSetup.NOHrAprOT ?? "") == "Y")
                        {
                            sb.Clear();
                            mCmd1.CommandText = "Update OTApprovalExtn Set AprInOTHrs=InOTHrsByHOD, AprOutOTHrs=OutOTHrsByHOD, AprOTHrs=OtHrsByHOD Where ReqId=? ";
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                            mCmd1.Parameters["@ReqId"].Value = ReqId;
                            // This update runs through ExecNonQuery after the commit, so it is not
                            // part of the transaction above.
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            if (HRFinalAction)
                            {
                                // For an HR final action, the employee's claimed hours replace the
                                // in-memory HOD values, in line with the earlier database copy,
                                // before the attendance update.
                                OtHrsByHOD = OTHrsByEMP;
                                InOTHrsByHOD = InOTHrsByEMP;
                                OutOTHrsByHOD = OutOTHrsByEMP;
                            }
                            UpdateOTDailyAttenHR(OtHrsByHOD, EmpCode, ReqDt, InOTHrsByHOD, OutOTHrsByHOD, OTHrsActual);
                        }

                        // The employee is loaded again, since the final action may be taken by
                        // someone other than the requester, and the message goes to the request
                        // owner.
                        ObjEmpInfo.CallFill_EmpInfo(EmpCode);
                        EmpEmail_WF = ObjEmpInfo.EmailAdd;  //HR can Approve Other's Request
                        EmpMobile_WF = ObjEmpInfo.Mobile;
                        EmpName_WF = ObjEmpInfo.EmpName;
                        // The admin address becomes the sender when set; otherwise EmpToEmail_WF
                        // keeps its empty starting value in this branch.
                        if (objHRSetup.AdminEmailAdd != "")
                        {
                            EmpToEmail_WF = objHRSetup.AdminEmailAdd;
                        }
                        // The sentence is completed by the status. Example: an approval yields
                        // "Your O.T request for the date … has been Approved. ". A lapsed request
                        // adds "Lapsed. " and leaves Status empty.
                        AppUpdateType = "Your O.T request for the date " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6) + " has been ";
                        if (AppStatus == "A")
                        {
                            AppUpdateType += "Approved. ";
                            Status = "Approved";
                        }
                        else if (AppStatus == "R")
                        {
                            AppUpdateType += "Rejected. ";
                            Status = "Rejected";
                        }
                        else
                        {
                            AppUpdateType += "Lapsed. ";
                        }

                        MsgToEmpSub = AppUpdateType + AppBody;
                        Temp = TorriTix.GlobalFunctions.GetEmailTemplate(AppHeader,
                                        "", AppUpdateType, URLAppBody, "", "", ToCompName, "FinalApp_Status");

                        // The HOD copy takes "Your" out of the employee text and names the
                        // employee instead, and the subject carries the same final status.
                        ChatTemp = TorriTix.GlobalFunctions.GetEmailTemplate(AppHeader,
                                        ObjEmpInfo.EmpName + " - " + ObjEmpInfo.EmpTCode, AppUpdateType.Replace("Your", ""), URLAppBody, "", "", ToCompName, "FinalApp_Status");
                        ChatTempSub = "Final Approval " + Status + " " + ObjEmpInfo.EmpName + " - " + ObjEmpInfo.EmpTCode + " O.T Request";
                        try
                        {
                            if (Convert.ToString(objHRSetup.OTEmailEmp ?? "") == "1")
                            {
                                TorriTix.GlobalFunctions.SendEMail(EmpToEmail_WF, EmpEmail_WF, "Re : OT Request " + Status + " " +
                                           (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), Temp, true);
                            }

                            // For this client id the employee gets a direct SMS and WhatsApp with
                            // the final status; every other client uses the configurable SMS
                            // switch instead.
                            if (ClientId == 1836)
                            {
                                string strMsgSub = "";
                                strMsgSub = "Your " + strAppType + " application has been " + Status + " for the date " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6) + " -" + CompanyName;
                                TorriTix.GlobalFunctions.SendSMS(objHRSetup.SMSUrl, objHRSetup.SMSSender, objHRSetup.SMSUserId, objHRSetup.SMSPassword, EmpMobile_WF, strMsgSub);
                                try
                                {
                                    if (!IsCallfromUtility)
                                    {
                                        if (ObjHRValidate.isSaasClient)
                                        {
                                            if (ObjHRValidate.EnableWhatsAPP)
                                            {
                                                PushMessage = strMsgSub + Seperator + Seperator + AppBody.Trim();
                                                ObjHRValidate.SendWhatsAPP(PushMessage, EmpMobile_WF, "YOUR_WHATSAPP_APP_ID");
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            else
                            {
                                // The standard employee SMS is sent only when the OT employee SMS
                                // switch is "1", built from the same text as the email through the
                                // SMS template.
                                if (Convert.ToString(objHRSetup.OTSMSEmp ?? "") == "1")
                                {
                                    SMSMessage = MsgToEmpSub;
                                    SMSMessage = TorriTix.GlobalFunctions.GetSMSTemplate(URLAppBody, SMSMessage);
                                    TorriTix.GlobalFunctions.SendSMS(objHRSetup.SMSUrl, objHRSetup.SMSSender, objHRSetup.SMSUserId, objHRSetup.SMSPassword, EmpMobile_WF, SMSMessage);
                                    try
                                    {
                                        if (!IsCallfromUtility)
                                        {
                                            //Send Message from Login Application
                                            if (ObjHRValidate.isSaasClient)
                                            {
                                                if (ObjHRValidate.EnableWhatsAPP)
                                                {
                                                    PushMessage = AppUpdateType + Seperator + Seperator + AppBody.Trim();
                                                    ObjHRValidate.SendWhatsAPP(PushMessage, EmpMobile_WF, "YOUR_WHATSAPP_APP_ID");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }

                        }
                        catch (Exception er)
                        {
                            // A notification failure is kept in the object's ex field and does not
                            // change the result, because the data is already committed.
                            ex = er;

                        }
                        // Only approvers at or above the lowest stage recorded for this request
                        // receive the final-status mail; when no stage is found, the filter stays
                        // empty.
                        int iMinStageForApp = GetMinStageForApp(17, ReqId, "");//17: WorkModuleID for OT
                        string sFilter = string.Empty;
                        if (iMinStageForApp > 0)
                        {
                            sFilter = " (w_Stage>= " + iMinStageForApp + ")";  //w_Stage:stage from which approvers are selected.
                        }
                        // The auto-escalated tag is added under the same rule as the employee
                        // email, lapsed and not an HR final action.
                        objWorkflow.SendMailAllHODFinalAppStatus(objHRSetup.AdminEmailAdd, ChatTemp, ChatTempSub + (IsLapsed && !HRFinalAction ? " [Auto escalated] " : ""), 17, EmpCode, sFilter, "N");
                    }

                    //Same Stage Approver can see Final Approval status email.
                    if (objHRSetup.EmailSameStgAppr_OT == "1" && !IsLapsed && FinalApproverEmpCode != 0)
                    {
                        // Approvers at the final approver's stage get a copy of the final status.
                        // This runs only when the setting is "1", the request is not lapsed and a
                        // final approver code is set, whether or not the workflow completed in
                        // this call.
                        string SameSubject = "";

                        // ApproverName is the requesting employee here. A status other than A or R
                        // leaves Status at whatever earlier steps set, which is empty for a
                        // request still in the workflow.
                        AppUpdateType = "<b>" + ApproverName + "</b>";
                        AppUpdateType += " O.T application request for the period " + TorriTix.GlobalFunctions.FormatDate(ReqDt, 6);
                        if (AppStatus == "A")
                        {
                            Status = "Approved";
                        }
                        else if (AppStatus == "R")
                        {
                            Status = "Rejected";
                        }

                        AppUpdateType += " is ";
                        AppUpdateType += Status;
                        // The #ApproverName# token is left in the text as written; the text is
                        // passed on to SendEmailSameStageApprover.
                        AppUpdateType += " by <b> #ApproverName# </b>";

                        AppBody = TorriTix.GlobalFunctions.GetEmailTemplate(AppHeader,
                                       "", AppUpdateType, URLAppBody, "", "", ToCompName, "FinalApp_Status");
                        SameSubject = "O.T Request :" + ObjEmpInfo.EmpName + " - " + ObjEmpInfo.EmpTCode + "  is  " + Status;

                        // NoLevels is the level count decided before the workflow log, passed so
                        // the same-stage lookup works on the same stage structure.
                        objWorkflow.SendEmailSameStageApprover(AppBody, SameSubject, objWorkflow.WorkModule_ID, EmpCode, FinalApproverEmpCode, NoLevels, objHRSetup);
                    }

                    // Reaching here means the request data is committed; notification errors
                    // caught above do not change this result.
                    return true; //if data is inserted properly
                }
                else
                {
                    // A failed workflow log undoes the request insert or update written earlier in
                    // the same transaction.
                    objDB.RollbackTrans(true);
                    return false; // if data cannot be inserted
                }
            }
            catch (Exception ex)
            {
                // The catch variable shadows the ex field, so this.ex is needed to store the
                // exception on the object.
                this.ex = ex;
                // Before commit, every write in the transaction is undone and false is returned.
                // After commit, nothing is rolled back and true is returned, so a late failure
                // still reports the saved request.
                if (!committed)
                    objDB.RollbackTrans(true);
                return committed; // if any exception is there
            }
        }

    }
}
