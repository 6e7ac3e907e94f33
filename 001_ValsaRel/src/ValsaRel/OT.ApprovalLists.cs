/*
 * Builds and runs the overtime-approval queries for the partial class OT, using its shared command
 * mCmd1, builder sb, database wrapper objDB and provider string mProvider. getEmpUnderHod collects
 * the employees an approver oversees, and DataEditable uses that list to find requests that may no
 * longer be edited. GetAdminSql and GetAdminSqlNew do not run their SQL; they configure a caller's
 * SqlDataSource with a command and positional parameters for the approver's list views.
 * FillOTApproval loads one OTApprovalExtn row into the class fields, ResetFields clears them, and
 * DeleteOTApproval removes a request and its workflow log in one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Text;
using PelriZa;
using PelriZa.Interface;
using WebConnection;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TorriTix;
using SpineWorkFlow;

namespace ValsaRel
{
    public partial class OT
    {
        #region Methods
        /// <summary>
        /// Returns the codes of active employees, employed on today's date, whose overtime workflow
        /// names pApr_emp_code as approver at a level other than 1, joined with commas; for
        /// example, rows 101 and 205 give "101,205". Returns an empty string when no rows match or
        /// the query throws.
        /// </summary>
        public string getEmpUnderHod(int pApr_emp_code)
        {
            DbDataReader rdr = null;
            try
            {
                string MyEmpCodes = string.Empty;
                // Resets the shared command before use, so anything a caller had built in mCmd1 or
                // sb is discarded.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT WorkFlow_EmpInfo.Emp_Code ");
                sb.Append(" FROM WorkFlow_EmpInfo INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN empinfo ");
                sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                // OleDb binds "?" markers by position, so the four parameters below are added in
                // the order their markers appear.
                sb.Append(" WHERE workmodule_id = ? AND apr_emp_code = ? ");
                sb.Append(" AND WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                sb.Append(" AND empinfo.checker = 'Y' and empinfo.EmpStatus = 'A' ");
                // With both dates set to today, this keeps only employees who joined on or before
                // today and whose leaving date is today or later.
                sb.Append(" AND empinfo.do_left >= ? And empinfo.do_join <= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_id", OleDbType.Integer).Value = (int)SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve;
                mCmd1.Parameters.Add("@apr_emp_code", OleDbType.Integer).Value = pApr_emp_code;

                // Only the date part is passed, so an employee whose do_left is today still
                // matches.
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = DateTime.Now.Date;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Now.Date;

                rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rdr.HasRows == true)
                {
                    while (rdr.Read())
                    {
                        // The first code is stored alone, and later codes are prefixed with a
                        // comma, so the result never starts or ends with a comma.
                        if (MyEmpCodes == string.Empty)
                        {
                            MyEmpCodes = Convert.ToString(rdr["Emp_Code"] + "").Trim();
                        }
                        else
                        {
                            MyEmpCodes = MyEmpCodes + "," + Convert.ToString(rdr["Emp_Code"] + "").Trim();
                        }
                    }
                }
                // Closing here returns the reader before the result is returned; the finally block
                // only closes it if an exception skipped this line.
                rdr.Close();

                return MyEmpCodes;
            }
            catch (Exception)
            {
                // An error gives the same empty string as "no employees", so callers cannot tell
                // the two apart.
                return string.Empty;
            }
            finally
            {
                if (rdr != null) { if (!rdr.IsClosed) { rdr.Close(); } }
            }
        }

        /// <summary>
        /// Deletes the OTApprovalExtn row for mReqId and the overtime workflow log for the same id,
        /// committing only if both succeed; returns false and rolls back otherwise, leaving any
        /// exception in the ex field.
        /// </summary>
        public bool DeleteOTApproval(int mReqId)
        {
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.CommandText = "Delete from OTApprovalExtn Where ReqId = ? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters["@ReqId"].Value = mReqId;

                // The extension delete and the workflow-log delete run in one transaction, so a
                // request is never left with only one of the two removed.
                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB, mProvider);

                // The workflow helper is built on the same objDB, so its log delete takes part in
                // the open transaction.
                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(WorkFlowRules.Modules.Overtime_Approve), mReqId))
                {
                    objDB.CommitTrans(true);
                }
                else
                {
                    objDB.RollbackTrans(true);
                    // A false result from the log delete also undoes the OTApprovalExtn delete
                    // above.
                    return false;
                }

                return true;
            }
            catch (Exception Ex)
            {
                // The exception is kept in the shared ex field rather than rethrown, so the bool
                // is the only failure signal.
                ex = Ex;
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Configures mSqlDataSource to list overtime requests sent to the approver empCode, picked
        /// by reportType, instead of running the query directly. Errors are stored in ex and the
        /// data source may be left partly set up.
        /// </summary>
        public void GetAdminSql(System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string reportType, string empCode)
        {
            string MydtFilter = "";
            HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp();
            // A non-empty value from this setting becomes a lower bound on the request date
            // further down; an empty value means no date filter.
            MydtFilter = obj.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            string mAction_ID = "";

            try
            {
                Parameter parm = null;
                Parameter parmm = null;
                Parameter parmmm = null;

                StringBuilder strSQLCommand = new StringBuilder();
                strSQLCommand.Remove(0, strSQLCommand.Length);

                // Maps the report name to a workflow Action_ID: Recent 0, Approved 2, Rejected 3,
                // Lapsed 4. "History" and any other name leave it empty.
                if (reportType == "Recent Applications") mAction_ID = "0";
                else if (reportType == "Approved Applications") mAction_ID = "2";
                else if (reportType == "Rejected Applications") mAction_ID = "3";
                else if (reportType == "Lapsed Applications") mAction_ID = "4";

                strSQLCommand.Append(" SELECT OTApprovalExtn.ReqId, OTApprovalExtn.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                // Shift_Code is returned as an empty constant so the result still carries a column
                // of that name.
                strSQLCommand.Append(" '' as Shift_Code, ReqDt, DailyAtten.OtHrs, OtHrsByHOD, Remark, ");
                strSQLCommand.Append(" workflow_log.Feedback_Apr AS Apr_Rmrk, hod_empCode, IsEditable, OTApprovalExtn.dt ");
                strSQLCommand.Append(" FROM empinfo, OTApprovalExtn, WorkFlow_Log, DailyAtten ");
                strSQLCommand.Append(" Where OTApprovalExtn.ReqId = WorkFlow_Log.App_ID ");
                strSQLCommand.Append(" And empinfo.emp_code = OTApprovalExtn.Emp_code ");
                strSQLCommand.Append(" AND OTApprovalExtn.emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt ");
                strSQLCommand.Append(" And WorkFlow_Log.WorkModule_ID = ? ");
                strSQLCommand.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
                // Parameters are added in the same order as the "?" markers, since positional
                // binding ignores the names.
                parm = new Parameter("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(WorkFlowRules.Modules.Overtime_Approve).ToString());
                parmm = new Parameter("@Apr_Emp_Code", TypeCode.Int32, empCode);
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add(parm);
                mSqlDataSource.SelectParameters.Add(parmm);

                // History lists every action, so it is the only report with no Action_ID filter
                // and no third parameter.
                if (reportType != "History")
                {
                    strSQLCommand.Append(" And Action_ID = ? ");
                    parmmm = new Parameter("@Action_ID", TypeCode.Int32, mAction_ID);
                    mSqlDataSource.SelectParameters.Add(parmmm);
                }

                // The date parameter is added last because its marker is the last "?" in the
                // command.
                if (MydtFilter != "")
                {
                    strSQLCommand.Append(" And OTApprovalExtn.ReqDt >= ? ");
                    mSqlDataSource.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, MydtFilter);
                }

                strSQLCommand.Append(" Order by OTApprovalExtn.ReqDt desc, empinfo.emp_name asc");
                mSqlDataSource.SelectCommand = strSQLCommand.ToString();
                // Provider and connection come from objDB and mProvider so the data source reaches
                // the same database as the rest of the class.
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;

                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                // Any failure is only recorded in ex; the caller gets no exception and must check
                // ex.
                ex = Ex;
            }
        }

        /// <summary>
        /// Configures mSqlDataSource for an approver's overtime list by reportType. Recent
        /// Applications uses only the pending branch, Approved, Rejected and Lapsed use only the
        /// acted-on branch, and History unions both. CheckAppstatus adds the AppStatus column to
        /// each branch.
        /// </summary>
        public void GetAdminSqlNew(System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string reportType, string empCode, bool CheckAppstatus = false)
        {
            try
            {
                string MydtFilter = "";
                string mAction_ID = "";
                HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp();
                MydtFilter = obj.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");


                StringBuilder strSQLCommand = new StringBuilder();
                strSQLCommand.Remove(0, strSQLCommand.Length);

                if (reportType == "Recent Applications") mAction_ID = "0";
                else if (reportType == "Approved Applications") mAction_ID = "2";
                else if (reportType == "Rejected Applications") mAction_ID = "3";
                else if (reportType == "Lapsed Applications") mAction_ID = "4";

                // Parameters are cleared once here and then added branch by branch, so their order
                // follows the "?" markers across the whole built command, UNION included.
                mSqlDataSource.SelectParameters.Clear();

                // This branch finds requests whose employee has this approver in WorkflowEmpinfo
                // at the level of the log's current stage.
                if (reportType == "Recent Applications" || reportType == "History")
                {
                    strSQLCommand.Append(" SELECT OTApprovalExtn.ReqId, OTApprovalExtn.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                    strSQLCommand.Append(" Shifts.ShiftCode, OTApprovalExtn.ReqDt, DailyAtten.OtHrs, OtHrsByHOD, OTApprovalExtn.Remark, ");
                    strSQLCommand.Append(" workflow_log.Feedback_Apr AS Apr_Rmrk, hod_empCode, OTApprovalExtn.IsEditable, ");
                    strSQLCommand.Append(" OTApprovalExtn.dt, WorkFlow_Log.Action_ID ");

                    strSQLCommand.Append(" , Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime ");

                    strSQLCommand.Append(" ,InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                    strSQLCommand.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs,AprOTHrs, ");
                    strSQLCommand.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs ");
                    strSQLCommand.Append(" ,Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov,  ");

                    strSQLCommand.Append(" OTApprovalExtn.OTCategoryId, LeaveReasons.Remark AS OTCategory");

                    strSQLCommand.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");

                    strSQLCommand.Append(" ,COPlusHrsEmp,COPlusHrsHOD,OTAllow,COPlusAllow,DocName  ");

                    if (CheckAppstatus == true)
                    {
                        strSQLCommand.Append(", OTApprovalExtn.AppStatus ");
                    }

                    strSQLCommand.Append(" , WorkFlow_Log.Viewed_Flag ");

                    strSQLCommand.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                    strSQLCommand.Append(" ON empinfo.emp_code = OTApprovalExtn.Emp_code INNER JOIN DailyAtten ");
                    strSQLCommand.Append(" ON OTApprovalExtn.emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt ");
                    strSQLCommand.Append(" INNER JOIN Shifts ON DailyAtten.ShiftId = Shifts.ShiftId ");
                    strSQLCommand.Append(" INNER JOIN WorkFlow_Log ");
                    strSQLCommand.Append(" ON OTApprovalExtn.ReqId = WorkFlow_Log.App_ID INNER JOIN WorkFlow_Rule ");
                    strSQLCommand.Append(" ON WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    strSQLCommand.Append(" AND WorkFlow_Rule.WorkModule_ID = WorkFlow_Log.WorkModule_ID INNER JOIN WorkflowEmpinfo ");
                    strSQLCommand.Append(" ON WorkflowEmpinfo.emp_code = OTApprovalExtn.emp_code AND ");
                    strSQLCommand.Append(" WorkflowEmpinfo.apr_level_id = WorkFlow_Rule.Apr_level_Id Left Join LeaveReasons ");
                    strSQLCommand.Append(" ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId Left Join EmpAttenGroup ");
                    strSQLCommand.Append(" ON OTApprovalExtn.Emp_Code=EmpAttenGroup.Emp_Code ");
                    strSQLCommand.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                    strSQLCommand.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mSqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(WorkFlowRules.Modules.Overtime_Approve).ToString());
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, empCode);

                    // AvlbApproverList is matched as a comma-bounded list: for empCode "12" the
                    // pattern is '%,12,%', which matches ",5,12,9," but not ",112,".
                    strSQLCommand.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    strSQLCommand.Append(" LIKE ");
                    strSQLCommand.Append(" '%,");
                    int lAprEmpCode;
                    // Only a value that parses as an int goes into the pattern; otherwise the
                    // pattern becomes '%,,%'.
                    strSQLCommand.Append(int.TryParse(empCode, out lAprEmpCode) ? lAprEmpCode.ToString() : string.Empty);
                    strSQLCommand.Append(",%' ");

                    // For History this branch is limited to pending entries (Action_ID 0) and gets
                    // its own date parameter, since the trailing filters below apply only to the
                    // second branch.
                    if (reportType == "History")
                    {
                        strSQLCommand.Append(" AND WorkFlow_Log.Action_ID = 0 ");
                        if (MydtFilter != "")
                        {
                            strSQLCommand.Append(" AND OTApprovalExtn.ReqDt >= ? ");
                            mSqlDataSource.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, MydtFilter);
                        }
                    }



                }

                // The second branch matches logs this employee approved either as Apr_Emp_Code or
                // as Apr_Emp_Code_Actual, without the stage join.
                if (reportType != "Recent Applications")
                {
                    // The UNION needs both SELECTs to list the same columns in the same order,
                    // including the optional AppStatus column, so the two column lists must be
                    // changed together.
                    if (reportType == "History") strSQLCommand.Append(" Union ");

                    strSQLCommand.Append(" SELECT OTApprovalExtn.ReqId, OTApprovalExtn.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                    strSQLCommand.Append(" Shifts.ShiftCode, OTApprovalExtn.ReqDt, DailyAtten.OtHrs, OtHrsByHOD, OTApprovalExtn.Remark, ");
                    strSQLCommand.Append(" workflow_log.Feedback_Apr AS Apr_Rmrk, hod_empCode, OTApprovalExtn.IsEditable, ");
                    strSQLCommand.Append(" OTApprovalExtn.dt, WorkFlow_Log.Action_ID ");

                    strSQLCommand.Append(" , Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime ");

                    strSQLCommand.Append(" ,InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                    strSQLCommand.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs,AprOTHrs, ");
                    strSQLCommand.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs ");
                    strSQLCommand.Append(" ,Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov,  ");

                    strSQLCommand.Append(" OTApprovalExtn.OTCategoryId, LeaveReasons.Remark AS OTCategory");

                    strSQLCommand.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");

                    strSQLCommand.Append(" ,COPlusHrsEmp,COPlusHrsHOD,OTAllow,COPlusAllow,DocName  ");

                    if (CheckAppstatus == true)
                    {
                        strSQLCommand.Append(", OTApprovalExtn.AppStatus ");
                    }

                    strSQLCommand.Append(" , WorkFlow_Log.Viewed_Flag ");

                    strSQLCommand.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                    strSQLCommand.Append(" ON empinfo.emp_code = OTApprovalExtn.Emp_code INNER JOIN DailyAtten ");
                    strSQLCommand.Append(" ON OTApprovalExtn.emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt ");
                    strSQLCommand.Append(" INNER JOIN Shifts ON DailyAtten.ShiftId = Shifts.ShiftId ");
                    strSQLCommand.Append(" INNER JOIN WorkFlow_Log ");
                    strSQLCommand.Append(" ON OTApprovalExtn.ReqId = WorkFlow_Log.App_ID Left Join LeaveReasons ");
                    strSQLCommand.Append(" ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId Left Join EmpAttenGroup ");
                    strSQLCommand.Append(" ON OTApprovalExtn.Emp_Code=EmpAttenGroup.Emp_Code ");
                    strSQLCommand.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                    // The employee code is bound twice here, once for each marker, by the two
                    // parameters added below.
                    strSQLCommand.Append(" AND (WorkFlow_Log.Apr_Emp_Code=? OR WorkFlow_Log.Apr_Emp_Code_Actual=?) ");
                    if (reportType == "History") strSQLCommand.Append(" AND (WorkFlow_Log.Action_ID = 2 OR WorkFlow_Log.Action_ID = 3 OR WorkFlow_Log.Action_ID = 4) ");


                    // The "1" suffixes keep these entries separate from the first branch's
                    // parameters of the same meaning.
                    mSqlDataSource.SelectParameters.Add("@WorkModule_ID1", TypeCode.Int32, Convert.ToInt32(WorkFlowRules.Modules.Overtime_Approve).ToString());
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code1", TypeCode.Int32, empCode);
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_Actual", DbType.Int32, empCode);
                }

                // Whatever filters are appended from here on attach to the last SELECT built: the
                // pending branch for Recent, the acted-on branch otherwise.
                if (reportType != "History")
                {
                    strSQLCommand.Append(" And WorkFlow_Log.Action_ID = ? ");
                    mSqlDataSource.SelectParameters.Add("@Action_ID", TypeCode.Int32, mAction_ID);
                }

                // For History this is the second date parameter, applying the same lower bound to
                // the acted-on branch.
                if (MydtFilter != "")
                {
                    strSQLCommand.Append(" And OTApprovalExtn.ReqDt >= ? ");
                    mSqlDataSource.SelectParameters.Add("@FilterFromDate1", System.Data.DbType.Date, MydtFilter);
                }
                // The checker filter is appended as plain text and adds no parameters, so the
                // parameter order is unchanged.
                strSQLCommand.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                strSQLCommand.Append(" ORDER BY ReqDt desc, emp_name asc");

                mSqlDataSource.SelectCommand = strSQLCommand.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;

                // As in GetAdminSql, failures are only recorded in ex.
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                ex = Ex;
            }
        }

        /// <summary>
        /// Returns a DataSet of ReqIds that should be treated as not editable, for the employee
        /// mEmpCode when EmpCall is true or for an approver otherwise; returns null if the query
        /// throws.
        /// </summary>
        public DataSet DataEditable(int mEmpCode, bool EmpCall = false, bool AvoidRejectedApp = false)
        {
            string EmpUnderHodCodes = string.Empty;
            if (EmpCall == false)
            {
                // getEmpUnderHod resets mCmd1 and sb, so this call must stay before the command
                // and builder for this query are prepared.
                EmpUnderHodCodes = getEmpUnderHod(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mEmpCode + "")));
            }

            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            // By default a request counts as locked when marked not editable or when its status is
            // not 'I'; the first branch also counts requests whose log shows Viewed_Flag 'Y'.
            string ResendCondition = "OTApprovalExtn.IsEditable='N' OR OTApprovalExtn.AppStatus<>'I'";
            string BlockResend = "WorkFlow_Log.Viewed_Flag='Y' OR OTApprovalExtn.IsEditable='N' OR OTApprovalExtn.IsEditable='N' OR OTApprovalExtn.AppStatus<>'I'";
            // With AvoidRejectedApp, only requests with status 'A' or 'I' count as locked, so a
            // rejected one, for example, stays open for resending.
            if (AvoidRejectedApp)
            {
                ResendCondition = "OTApprovalExtn.AppStatus in('A','I')";
                BlockResend = "OTApprovalExtn.AppStatus in('A','I')";
            }

            try
            {
                sb.Append(" SELECT DISTINCT OTApprovalExtn.ReqId ");
                sb.Append(" FROM OTApprovalExtn INNER JOIN WorkFlow_Log ");
                sb.Append(" ON OTApprovalExtn.ReqId = WorkFlow_Log.App_ID ");
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? AND ");
                // The first branch matches by requester for an employee call and by stored
                // approver (hod_empCode) for an approver call.
                if (EmpCall)
                {
                    sb.Append(" OTApprovalExtn.Emp_code = ? ");
                }
                else
                {
                    sb.Append(" OTApprovalExtn.hod_empCode = ? ");
                }
                // The second branch checks OTApprovalExtn alone, without the workflow log, and is
                // joined to the first by UNION, which drops duplicate ReqIds.
                sb.Append(" AND ("+ BlockResend + ") ");
                sb.Append(" UNION ");
                sb.Append(" SELECT DISTINCT OTApprovalExtn.ReqId ");
                sb.Append(" FROM OTApprovalExtn ");
                sb.Append(" WHERE 1=1 AND ");
                if (EmpCall)
                {
                    sb.Append(" OTApprovalExtn.Emp_code = ? ");
                    sb.Append(" AND (OTApprovalExtn.IsEditable='N' OR OTApprovalExtn.AppStatus<>'I') ");
                }
                else
                {
                    // For an approver with subordinates, their codes are written into an IN list
                    // with no marker; with none, the approver's own code is bound instead.
                    if (EmpUnderHodCodes != string.Empty)
                    {
                        sb.Append(" OTApprovalExtn.Emp_code IN (");
                        sb.Append(EmpUnderHodCodes);
                        sb.Append(")");
                    }
                    else
                    {
                        sb.Append(" OTApprovalExtn.hod_empCode = ? ");
                    }
                    // For an approver call, a subordinate's request also counts as locked when it
                    // has no hod_empCode or names a different approver than mEmpCode.
                    sb.Append(" AND (" + ResendCondition + " OR OTApprovalExtn.hod_empCode IS NULL OR OTApprovalExtn.hod_empCode <> ");
                    sb.Append(mEmpCode);
                    sb.Append(") ");
                }

                // Markers in order: module id, then mEmpCode for the first branch, then mEmpCode
                // again only when the second branch used a "?".
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = Convert.ToInt32(WorkFlowRules.Modules.Overtime_Approve);

                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters["@empcode"].Value = mEmpCode;

                // An employee call never fills EmpUnderHodCodes, so it always gets this second
                // code, matching its Emp_code marker.
                if (EmpUnderHodCodes == string.Empty)
                {
                    mCmd1.Parameters.Add("@empcode1", OleDbType.Integer);
                    mCmd1.Parameters["@empcode1"].Value = mEmpCode;
                }

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception)
            {
                // A query failure returns null rather than an empty DataSet, so callers must check
                // for null.
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Loads request pReqId from OTApprovalExtn into the class fields. If no row is found the
        /// fields keep their previous values, and if reading fails ResetFields clears them.
        /// </summary>
        public void FillOTApproval(int pReqId)
        {
            DbDataReader rdr = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT ReqId, Emp_code, dt, OtHrsByHOD, AppStatus, IsEditable, ");
                sb.Append(" Remark, AprFeedbck, ReqDt, AprDt, hod_empCode, AprOTHrs, ");
                sb.Append(" InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                sb.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs, OTCategoryId,COPlusHrsEmp,COPlusHrsHOD ");

                sb.Append(" ,DocName ");

                sb.Append(" FROM OTApprovalExtn WHERE ReqId = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters["@ReqId"].Value = pReqId;

                rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // ReqId is the lookup key, so at most the first row read is used.
                if (rdr.HasRows == true)
                {
                    if (rdr.Read())
                    {
                        // Appending "" turns DBNull into an empty string, which Val reads as 0, so
                        // a null code becomes 0 instead of throwing.
                        ReqId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(rdr["ReqId"] + ""));
                        EmpCode = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(rdr["Emp_code"] + ""));
                        // A null dt or ReqDt leaves the previous value in place, while a null
                        // AprDt below sets AprDt to null.
                        if (rdr["dt"] != DBNull.Value) App_date = Convert.ToDateTime(rdr["dt"]);
                        AppStatus = Convert.ToString(rdr["AppStatus"]);
                        IsEditable = Convert.ToString(rdr["IsEditable"]);
                        Remark = Convert.ToString(rdr["Remark"]);
                        Appr_Remark = Convert.ToString(rdr["AprFeedbck"]);
                        if (rdr["ReqDt"] != DBNull.Value) ReqDt = Convert.ToDateTime(rdr["ReqDt"]);
                        if (rdr["AprDt"] != DBNull.Value) AprDt = Convert.ToDateTime(rdr["AprDt"]); else AprDt = null;
                        hod_empCode = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(rdr["hod_empCode"] + ""));
                        AprOTHrs = Microsoft.VisualBasic.Conversion.Val(rdr["AprOTHrs"]);
                        OtHrsByHOD = Microsoft.VisualBasic.Conversion.Val(rdr["OtHrsByHOD"]);

                        InOTHrsActual = Microsoft.VisualBasic.Conversion.Val(rdr["InOTHrsActual"] + "");
                        OutOTHrsActual = Microsoft.VisualBasic.Conversion.Val(rdr["OutOTHrsActual"] + "");
                        OTHrsActual = Microsoft.VisualBasic.Conversion.Val(rdr["OTHrsActual"] + "");

                        InOTHrsByEMP = Microsoft.VisualBasic.Conversion.Val(rdr["InOTHrsByEMP"] + "");
                        OutOTHrsByEMP = Microsoft.VisualBasic.Conversion.Val(rdr["OutOTHrsByEMP"] + "");
                        OTHrsByEMP = Microsoft.VisualBasic.Conversion.Val(rdr["OTHrsByEMP"] + "");

                        InOTHrsByHOD = Microsoft.VisualBasic.Conversion.Val(rdr["InOTHrsByHOD"] + "");
                        OutOTHrsByHOD = Microsoft.VisualBasic.Conversion.Val(rdr["OutOTHrsByHOD"] + "");

                        AprInOTHrs = Microsoft.VisualBasic.Conversion.Val(rdr["AprInOTHrs"] + "");
                        AprOutOTHrs = Microsoft.VisualBasic.Conversion.Val(rdr["AprOutOTHrs"] + "");

                        if (rdr["OTCategoryId"] != null)
                        {
                            OTCategoryId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(rdr["OTCategoryId"] + ""));
                        }

                        COPlusHrsEmp = Microsoft.VisualBasic.Conversion.Val(rdr["COPlusHrsEmp"] + "");
                        COPlusHrsHOD = Microsoft.VisualBasic.Conversion.Val(rdr["COPlusHrsHOD"] + "");

                        // A null DocName becomes an empty string through the "" appended before
                        // conversion.
                        DocName = Convert.ToString(rdr["DocName"] + "");
                    }
                }
                rdr.Close();
            }
            catch (Exception)
            {
                // On failure the partly loaded fields are cleared through ResetFields.
                ResetFields();
            }
            finally
            {
                if (rdr != null) { if (!rdr.IsClosed) rdr.Close(); }
            }
        }

        /// <summary>
        /// Clears the main request fields, used when FillOTApproval fails. The per-part hour
        /// fields, category, comp-off hours and document name are not touched and keep their
        /// values.
        /// </summary>
        public void ResetFields()
        {
            ReqId = 0;
            EmpCode = 0;
            OtHrsByHOD = 0;
            AppStatus = string.Empty;
            IsEditable = string.Empty;
            Remark = string.Empty;
            Appr_Remark = string.Empty;
            // ReqDt is reset to the current date and time from GlobalFunctions rather than left
            // empty, while AprDt becomes null.
            ReqDt = GlobalFunctions.getDateTimeNow();
            AprDt = null;
            hod_empCode = 0;
            AprOTHrs = 0;
        }

        #endregion
    }
}
