/*
 * Builds and runs the workflow dashboard queries: per-status request counts for one employee, the
 * list of work modules, grouped request counts and the detail rows behind them for approvers, and
 * the modules a given employee can act on as approver. Each method starts a new builder in the
 * shared sb field, takes a command from BraneBex.GetCommand into mCmd1, and appends SQL text. It
 * adds OleDb parameters in the same order as the ? placeholders, then runs the query through
 * objDB. Placeholders bind by position, so a new condition must add its parameter exactly where
 * its ? falls in the text. Branches on BraneBex.GDatabaseType choose the SQL dialect, and any
 * exception ends in a null result, or in no result at all for getAppRequestDetails.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using PelriZa;
using WebConnection;
using ValsaRel;
using BridaFen;
using System.Data.SqlClient;
using System.Data.Common;
using TorriTix;
using HRUserSetup;
using Microsoft.VisualBasic;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {

        /// <summary>
        /// Returns one row that counts the employee's requests in one module by
        /// Workflow_log.Action_Id 0, 2, 3 and 4, plus a total of all matching rows. pModule picks
        /// the Leave, Swipe or OT table to join, and pWorkModuleId decides whether a start-date
        /// filter applies. pFilterCond is either a leave keyword translated below or SQL text
        /// appended unchanged. Returns null on any exception.
        /// </summary>
        public DataSet GetEmployeeCountList(int pWorkModuleId, int pEmpCode, string pModule, string pFilterCond)
        {
            DataSet ds = null;
            string mFilterFromDate = "";

            try
            {

                {




                    PayslipUserSetUp ObPayslipUserSetUp = new PayslipUserSetUp();
                    // For module 1 the date comes from LeaveMnthYear. Its first four digits are
                    // taken as the year and digits five and six as the month, so YYYYMM becomes
                    // the string MM/01/YYYY. A value of zero leaves the filter empty, and
                    // Substring throws if the number has fewer than six digits.
                    if (pWorkModuleId == 1)
                    {
                        if (BridaFen.ESSDataFilter.LeaveMnthYear != 0)
                        {
                            mFilterFromDate = Convert.ToString(BridaFen.ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01" + "/" + Convert.ToString(BridaFen.ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        }
                    }
                    else if (pWorkModuleId == 10 || pWorkModuleId == 17)
                    { mFilterFromDate = ObPayslipUserSetUp.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter"); }



                    //OT Req, Swipe Req
                    BraneBex.GetCommand(ref mCmd1);
                    // sb and mCmd1 are instance fields shared by every method here, so a new
                    // builder is created and a command fetched before any text is written.
                    sb = new StringBuilder();
                    char dbl = (Strings.Chr(34));
                    sb.Append(" select  ");



                    // All dialects produce the same five columns. Access has no CASE expression
                    // and uses iif, SQL Server and MySQL share CASE, and Oracle uses decode with
                    // double-quoted aliases because square-bracket aliases are not Oracle syntax.
                    switch (BraneBex.GDatabaseType)
                    {

                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(" sum( iif(Workflow_log.Action_Id=0,1,0)) as [In Process], ");
                            sb.Append(" sum( iif(Workflow_log.Action_Id=2,1,0)) as [Approved], ");
                            sb.Append(" sum( iif(Workflow_log.Action_Id=3,1,0)) as [Rejected], ");
                            sb.Append(" sum( iif(Workflow_log.Action_Id=4,1,0)) as [Lapsed], ");
                            sb.Append(" count(*) as [All] ");

                            break;
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:

                            sb.Append(" sum( case Workflow_log.Action_Id when 0 then 1 else 0 end ) as [In Process], ");
                            sb.Append(" sum( case Workflow_log.Action_Id when 2 then 1 else 0 end ) as [Approved], ");
                            sb.Append(" sum( case Workflow_log.Action_Id when 3 then 1 else 0 end ) as [Rejected], ");
                            sb.Append(" sum( case Workflow_log.Action_Id when 4 then 1 else 0 end ) as [Lapsed], ");
                            sb.Append(" count(*) as [All] ");

                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" sum( decode(Workflow_log.Action_Id,0,1,0)) as " + (Strings.Chr(34)) + "In Process" + (Strings.Chr(34)) + ",");
                            sb.Append(" sum( decode(Workflow_log.Action_Id,2,1,0)) as " + (Strings.Chr(34)) + "Approved" + (Strings.Chr(34)) + ",");
                            sb.Append(" sum( decode(Workflow_log.Action_Id,3,1,0)) as " + (Strings.Chr(34)) + "Rejected" + (Strings.Chr(34)) + ",");
                            sb.Append(" sum( decode(Workflow_log.Action_Id,4,1,0)) as " + (Strings.Chr(34)) + "Lapsed" + (Strings.Chr(34)) + ",");
                            sb.Append("count(*) as " + (Strings.Chr(34)) + "All" + (Strings.Chr(34)));

                            break;

                    }


                    // The FROM clause and the optional date condition depend on pModule. This date
                    // ? comes before the module and employee placeholders appended later, which is
                    // why its parameter is added before theirs.
                    if (pModule == "Leave")
                    {
                        sb.Append(" from Workflow_log, LeaveTrans ");
                        sb.Append(" Where Workflow_log.App_ID=LeaveTrans.Transno ");
                        if (mFilterFromDate != "")
                        {
                            sb.Append(" And LeaveTrans.FromDate >= ? ");
                        }


                        // The keywords LEAVE, CO+ and OD are replaced with ready conditions on
                        // LeaveType and AppType. Any other pFilterCond text, including that for
                        // Swipe and OT, passes through as given.
                        if (pFilterCond == "LEAVE")
                        {
                            // Oracle stores an empty string as NULL, and NOT IN with a NULL member
                            // matches no rows. The Oracle form therefore leaves '' out of the list
                            // and excludes NULL AppType explicitly.
                            if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle)
                            {
                                pFilterCond = " And LeaveType<>'O' and AppType not in ('CO+') and AppType is not null ";
                            }
                            else
                            {
                                pFilterCond = " And LeaveType<>'O' and AppType not in ('','CO+') ";
                            }
                        }
                        else if (pFilterCond == "CO+")
                        {
                            pFilterCond = "And LeaveType='O' and (AppType='CO+')";
                        }
                        else if (pFilterCond == "OD")
                        {
                            // In Oracle an empty AppType is already NULL, so the NULL test alone
                            // covers both cases the other dialects check.
                            if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle)
                            {
                                pFilterCond = "And LeaveType='O' and AppType is NULL";
                            }
                            else
                            {
                                pFilterCond = "And LeaveType='O' and (AppType='' or AppType is NULL)";
                            }
                        }
                    }
                    else if (pModule == "Swipe")
                    {
                        sb.Append(" from Workflow_log, AttenSwipeTrans ");
                        sb.Append(" Where Workflow_log.App_ID=AttenSwipeTrans.TransNo ");
                        if (mFilterFromDate != "")
                        {
                            sb.Append(" And AttenSwipeTrans.FromDate >= ? ");
                        }
                    }
                    else if (pModule == "OT")
                    {
                        sb.Append(" from Workflow_log, OTApproval ");
                        sb.Append(" Where Workflow_log.App_ID=OTApproval.ReqId ");
                        if (mFilterFromDate != "")
                        {
                            sb.Append(" And OTApproval.ReqDt >= ? ");
                        }

                    }

                    // Only this query's values may remain in the collection. The date parameter
                    // has to go in first so that it binds to the first ? in the text.
                    mCmd1.Parameters.Clear();

                    if (mFilterFromDate != "")
                    {
                        mCmd1.Parameters.Add("@FilterFromDate", OleDbType.Date);
                        mCmd1.Parameters["@FilterFromDate"].Value = mFilterFromDate;
                    }




                    // Appended after the FROM clause and the optional date, so the placeholders
                    // run date, module, employee, and the parameters below follow that order.
                    sb.Append(" and Workflow_log.WorkModule_id = ? ");
                    sb.Append(" And Workflow_log.emp_code = ? ");

                    // pFilterCond is plain SQL text with no parameter. Its leading And joins it to
                    // the conditions above, and an empty string adds nothing.
                    sb.Append(pFilterCond);


                    mCmd1.CommandText = (sb.ToString());

                    // Added after the optional date parameter, in the same order as their ?
                    // placeholders.
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                    mCmd1.Parameters["@WorkModule_ID"].Value = pWorkModuleId;
                    mCmd1.Parameters["@emp_code"].Value = pEmpCode;

                    ds = new DataSet();
                    ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    return ds;

                }
            }
            catch (Exception ex)
            {
                // A failure while building or running the query never reaches the caller; the
                // method falls through to return null.
                ds = null;
            }
            return null;
        }

        /// <summary>
        /// Returns WorkModule_ID and WorkModule_Name for every module except the listed IDs, as the
        /// first table of the result. It returns null only if the query throws.
        /// </summary>
        public DataTable getWorkModuleNames()
        {
            DataTable dt = new DataTable();
            sb = new StringBuilder();
            try
            {

                BraneBex.GetCommand(ref mCmd1);
                sb.Append("SELECT WorkModule_ID, WorkModule_Name FROM WorkModule_Mast");

                sb.Append(" where WorkModule_ID Not In (16, 4, 8, 2, 9)"); // Page Related and Travel Desk

                mCmd1.CommandText = (sb.ToString());

                DataSet ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // A null DataSet, or one with no tables, leaves the empty DataTable created at the
                // start, so callers get an empty table rather than null.
                if (ds != null)
                {
                    if (ds.Tables.Count > 0) { dt = ds.Tables[0]; }
                }

                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
            }
            return null;
        }

        /// <summary>
        /// Counts WorkflowSummary requests grouped by module and Action_ID, joined to module names
        /// and employees. mFilter is raw SQL placed after the module condition, and the date range
        /// applies only when both dates are given. mApr_Emp_Code limits the rows to one actual
        /// approver, and mStatus 1 or 2 limits them to current or former employees. Module 15 is
        /// left out of the main query and, when mAppraisalTargetIds is non-empty, is counted in a
        /// second UNION ALL query limited to those App_IDs.
        /// </summary>
        public DataTable getAppRequestCount(string mFilter, string mFromDt, string mToDt, string mApr_Emp_Code, string mStatus, string mAppraisalTargetIds)
        {
            DataTable dt = new DataTable();

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();



                sb.Append("SELECT COUNT(WorkflowSummary.App_ID) AS AppCount, WorkModule_Mast.WorkModule_Name, ");
                sb.Append(" WorkflowSummary.Action_ID, WorkflowSummary.WorkModule_id ");
                sb.Append(" FROM WorkflowSummary INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkflowSummary.WorkModule_id = WorkModule_Mast.WorkModule_ID ");

                sb.Append(" INNER JOIN empinfo ON WorkflowSummary.emp_code = empinfo.emp_code ");

                sb.Append(" where WorkModule_Mast.WorkModule_id <> 15 " + mFilter);

                // Both bounds are inclusive and are parsed with Convert.ToDateTime, so a date that
                // cannot be parsed throws and the method returns null.
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and WorkflowSummary.WorkLogDate >=? and WorkflowSummary.WorkLogDate <=? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                    mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDt);

                }
                if (mApr_Emp_Code != "")
                {
                    sb.Append(" and WorkflowSummary.Apr_emp_code_Actual=? ");
                    mCmd1.Parameters.Add("@Apr_emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_emp_code"].Value = Convert.ToInt32(mApr_Emp_Code);

                }
                // Current employees
                if (mStatus == "1")
                {
                    // Keeps employees who joined on or before now and resign on or after now. Both
                    // parameters take the current time from GlobalFunctions.getDateTimeNow.
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date);
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                    mCmd1.Parameters["@Do_resign"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@do_join"].Value = GlobalFunctions.getDateTimeNow();

                }
                // Former employees
                if (mStatus == "2")
                {
                    // Keeps employees who resigned on or before now. An mStatus other than 1 or 2
                    // adds no employee condition at all.
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date);
                    mCmd1.Parameters["@Do_resign"].Value = GlobalFunctions.getDateTimeNow();

                }

                // With target IDs, the first SELECT gets its own GROUP BY here, and the GROUP BY
                // appended after this block belongs to the second SELECT. Without them, that later
                // GROUP BY closes the single query. A null mAppraisalTargetIds throws on Trim and
                // leads to a null result.
                if (mAppraisalTargetIds.Trim() != string.Empty)
                {
                    sb.Append(" GROUP BY WorkModule_Mast.WorkModule_Name, WorkflowSummary.WorkModule_id,");
                    sb.Append(" WorkflowSummary.Action_ID ");
                    sb.Append(" UNION ALL ");
                    sb.Append(" SELECT COUNT(WorkflowSummary.App_ID) AS AppCount, WorkModule_Mast.WorkModule_Name, ");
                    sb.Append(" WorkflowSummary.Action_ID, WorkflowSummary.WorkModule_id ");
                    sb.Append(" FROM WorkflowSummary INNER JOIN WorkModule_Mast ");
                    sb.Append(" ON WorkflowSummary.WorkModule_id = WorkModule_Mast.WorkModule_ID ");

                    sb.Append(" INNER JOIN empinfo ON WorkflowSummary.emp_code = empinfo.emp_code ");

                    sb.Append(" where WorkModule_Mast.WorkModule_id = 15");

                    // Each comma-separated ID becomes one ? and one integer parameter. For
                    // example, "5, 7" gives IN(?,?) with @TargetId0 = 5 and @TargetId1 = 7. An
                    // empty or non-numeric entry, such as one left by a trailing comma, makes
                    // Convert.ToInt32 throw.
                    string[] mTargetIds = mAppraisalTargetIds.Split(',');
                    sb.Append(" AND WorkflowSummary.App_ID IN(");
                    for (int i = 0; i < mTargetIds.Length; i++)
                    {
                        sb.Append(i == 0 ? "?" : ",?");
                        mCmd1.Parameters.Add("@TargetId" + i, OleDbType.Integer);
                        mCmd1.Parameters["@TargetId" + i].Value = Convert.ToInt32(mTargetIds[i].Trim());
                    }
                    // mFilter is repeated so the appraisal rows follow the same extra conditions
                    // as the main query.
                    sb.Append(") " + mFilter);

                    if (mFromDt != "" && mToDt != "")
                    {
                        sb.Append(" and WorkflowSummary.WorkLogDate >=? and WorkflowSummary.WorkLogDate <=? ");
                        // The second query repeats every condition with its own parameters. The
                        // names get a 1 suffix because the collection is indexed by name, and a
                        // repeated name would make the indexer reach the first parameter again.
                        // Binding still follows the order of the Add calls.
                        mCmd1.Parameters.Add("@FromDate1", OleDbType.Date);
                        mCmd1.Parameters.Add("@ToDate1", OleDbType.Date);
                        mCmd1.Parameters["@FromDate1"].Value = Convert.ToDateTime(mFromDt);
                        mCmd1.Parameters["@ToDate1"].Value = Convert.ToDateTime(mToDt);

                    }
                    if (mApr_Emp_Code != "")
                    {
                        sb.Append(" and WorkflowSummary.Apr_emp_code_Actual=? ");
                        mCmd1.Parameters.Add("@Apr_emp_code1", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_emp_code1"].Value = Convert.ToInt32(mApr_Emp_Code);

                    }
                    // Current employees
                    if (mStatus == "1")
                    {
                        sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                        mCmd1.Parameters.Add("@Do_resign1", OleDbType.Date);
                        mCmd1.Parameters.Add("@do_join1", OleDbType.Date);
                        mCmd1.Parameters["@Do_resign1"].Value = GlobalFunctions.getDateTimeNow();
                        mCmd1.Parameters["@do_join1"].Value = GlobalFunctions.getDateTimeNow();

                    }
                    // Former employees
                    if (mStatus == "2")
                    {
                        sb.Append(" and empinfo.Do_resign <= ? ");
                        mCmd1.Parameters.Add("@Do_resign1", OleDbType.Date);
                        mCmd1.Parameters["@Do_resign1"].Value = GlobalFunctions.getDateTimeNow();

                    }
                }


                sb.Append(" GROUP BY WorkModule_Mast.WorkModule_Name, WorkflowSummary.WorkModule_id,");
                sb.Append(" WorkflowSummary.Action_ID ");

                // The ORDER BY applies to the whole result, union included. Oracle and MySQL get
                // unqualified column names, the way a union's output columns are referenced, and
                // any database type not listed, Access among them, gets no ordering.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" ORDER BY WorkflowSummary.WorkModule_id, WorkflowSummary.Action_ID");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" ORDER BY WorkModule_id, Action_ID");
                        break;
                }



                mCmd1.CommandText = (sb.ToString());

                DataSet ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0) { dt = ds.Tables[0]; }
                }

                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
            }
            return null;
        }

        /// <summary>
        /// Fills the caller's SqlDataSource with the requests behind one count cell: one Action_ID
        /// and module, with the requester's code and name, the actual approver's code and name, and
        /// the log date and time. The approver join is LEFT, so a request with no matching approver
        /// still appears with empty approver columns. Parameters are added as strings with a
        /// TypeCode, in ? order, and any exception is swallowed.
        /// </summary>
        public void getAppRequestDetails(ref SqlDataSource mSqlDataSource, string mAction_Id, string mModule_Id, string mFilter, string mFromDt, string mToDt, string mApr_Emp_Code, string mStatus)
        {
            try
            {
                sb = new StringBuilder();
                mSqlDataSource.SelectParameters.Clear();

                sb.Append("SELECT App_ID, Action_ID, WorkModule_id, ");
                sb.Append(" WorkflowSummary.emp_code, EmpInfo.Emp_T_Code as ECode , EmpInfo.Emp_Name as EName, ");
                sb.Append(" Apr_emp_code_Actual, Appr.Emp_T_Code as ACode, Appr.Emp_Name as AName, ");
                sb.Append(" App_Date, WorkflowSummary.WorkLogDate, WorkflowSummary.WorkLogTime, Feedback_Apr ");
                sb.Append(" FROM WorkflowSummary INNER JOIN EmpInfo ");
                sb.Append(" on WorkflowSummary.emp_code = EmpInfo.emp_code LEFT JOIN EmpInfo Appr ");
                sb.Append(" on WorkflowSummary.Apr_emp_code_Actual = Appr.emp_code ");
                // mFilter is SQL text placed right after the two fixed conditions. Their
                // parameters are added immediately below, so they stay first in binding order.
                sb.Append(" where WorkflowSummary.Action_ID=? and WorkflowSummary.WorkModule_id=? " + mFilter + "" + " ");

                mSqlDataSource.SelectParameters.Add("@Action_ID", TypeCode.Int32, mAction_Id);
                mSqlDataSource.SelectParameters.Add("@WorkModule_id", TypeCode.Int32, mModule_Id);

                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and WorkflowSummary.WorkLogDate >=? and WorkflowSummary.WorkLogDate <=? ");
                    mSqlDataSource.SelectParameters.Add("@FromDt", TypeCode.DateTime, mFromDt);
                    mSqlDataSource.SelectParameters.Add("@ToDt", TypeCode.DateTime, mToDt);

                }
                if (mApr_Emp_Code != "")
                {
                    sb.Append(" and WorkflowSummary.Apr_emp_code_Actual=? ");
                    mSqlDataSource.SelectParameters.Add("@Apr_emp_code_Actual", TypeCode.Int32, mApr_Emp_Code);

                }

                // Current employees
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    // The same condition as in getAppRequestCount, but it compares against
                    // midnight today rather than the current time. The value is passed as text and
                    // converted back through the DateTime TypeCode.
                    mSqlDataSource.SelectParameters.Add("@Do_resign", TypeCode.DateTime, DateTime.Now.Date.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, DateTime.Now.Date.ToString());

                }
                // Former employees
                if (mStatus == "2")
                {
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    // DateTime.Today equals DateTime.Now.Date, so both status branches compare
                    // against the start of today.
                    mSqlDataSource.SelectParameters.Add("@Do_resign", TypeCode.DateTime, DateTime.Today.ToString());

                }

                sb.Append(" order by WorkflowSummary.App_Date ");

                mSqlDataSource.SelectCommand = sb.ToString();
                // The data source is handed on by reference only after its command text and every
                // parameter are set.
                objDB.GetSqlDataSource(ref  mSqlDataSource);
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Returns one row per module where the employee is an approver above level 1. It adds a
        /// Recruitment row if the employee sits on any interview panel and a Substitute Approval
        /// row if they are the alternate on any leave transaction, then tags every row with a
        /// ModuleId code. The three ? placeholders, one per union part, all receive pAprEmpCode in
        /// the order the parameters are added.
        /// </summary>
        public DataSet IsApproverInWorkflow(int pAprEmpCode)
        {
            DataSet ds = null;
            try
            {

                Boolean isPayrollExists = false;
                int payrollCount = 0;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT COUNT(*) as AprCount, WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                sb.Append(" FROM WorkFlowEmpinfo,WorkFlow_Rule, workmodule_mast ");
                sb.Append(" where Apr_Emp_Code = ? ");
                sb.Append(" And WorkFlow_Rule.Apr_level_Id = WorkFlowEmpinfo.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = workmodule_mast.WorkModule_ID ");
                sb.Append(" And WorkFlow_Rule.Apr_level_Id<>1 ");
                sb.Append(" group by WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                sb.Append(" having COUNT(*) > 0 ");

                // Check whether the user is an interviewer
                sb.Append(" Union ALL ");
                sb.Append(" SELECT COUNT(*) as AprCount, 0 as WorkModule_ID,'Recruitment' as WorkModule_name, emp_code ");
                sb.Append(" FROM InterviewPanel where emp_code = ? group by emp_code ");

                // Substitute approval
                sb.Append(" Union ALL ");
                // The count is aliased Transno here, but a UNION takes its column names from the
                // first SELECT, so the value still lands in AprCount and AltEmp_code lands in
                // Apr_Emp_Code.
                sb.Append(" SELECT COUNT(*) as Transno, 0 as WorkModule_ID,'Substitute Approval' as WorkModule_name, AltEmp_code As emp_code ");
                sb.Append(" FROM LeaveTrans where AltEmp_code = ? group by AltEmp_code ");


                mCmd1.CommandText = (sb.ToString());
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@AltEmp_code", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code"].Value = pAprEmpCode;
                mCmd1.Parameters["@Emp_Code"].Value = pAprEmpCode;
                mCmd1.Parameters["@AltEmp_code"].Value = pAprEmpCode;

                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // ds.Tables[0] is read directly, so a null DataSet or a missing table throws here
                // and the method returns null.
                if (ds.Tables[0].Rows.Count > 0)
                {

                    // ModuleId is a new string column. Rows whose WorkModule_name matches none of
                    // the names below keep DBNull there, and names are compared exactly, case
                    // included.
                    ds.Tables[0].Columns.Add(new DataColumn("ModuleId", System.Type.GetType("System.String")));
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Application" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Encashment" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Substitute Approval")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "LEAVE";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Training")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "TRAINING";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Expense")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "EXPENSE";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "MIS HR")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "INCENTIVEHR";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Loan Adjustment")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "ESSADV";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "QueryHR")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "QUERYHR";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Appraisal Target")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "PMS")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Attendance" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Short Time Off")
                        {
                            // If both an Attendance row and a Short Time Off row exist,
                            // payrollCount keeps the count of whichever comes later rather than
                            // their sum. Conversion.Val reads leading numeric text and yields 0
                            // when there is none.
                            ds.Tables[0].Rows[i]["ModuleId"] = "ATTENDENCE";
                            // Count of production benefits approvers
                            payrollCount = Convert.ToInt32(Conversion.Val(Convert.ToString(ds.Tables[0].Rows[i]["AprCount"])));
                            isPayrollExists = true;
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "OTApproval")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "OT";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Reimbursement")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "REIM";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Route" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Clearance")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "EXITREQ";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Confirmation Request")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "EMPCONFIRM";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "SwipeRequest")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "SWIPE";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "TimeSheet")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "TIMESHEET";
                        }

                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "TravelDesk")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "TRAVELDESK";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0001" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0002" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0003" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0004" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0005" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0006" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0007" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0008" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0009" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0010" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0011" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0012" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0013" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0014" || Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0015")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "REQUESTDESK";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Recruitment")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "RECRUITMENT";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "FlexiBasket")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "FLEXI";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Lumpsum Conveyance_LB")
                        {
                            // These two module names are reused unchanged as their own ModuleId.
                            ds.Tables[0].Rows[i]["ModuleId"] = "Lumpsum Conveyance_LB";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Compensatory Off_LB")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "Compensatory Off_LB";
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[i]["WorkModule_name"]) == "Assets Booking")
                        {
                            ds.Tables[0].Rows[i]["ModuleId"] = "ASSETBOOKING";
                        }
                    }

                }







                // The extra PRODUCTIONBENEFITS row is added only when an Attendance or Short Time
                // Off row was found. It reuses that row's approver count and the requested
                // employee code, and its ModuleId equals its module name.
                if (isPayrollExists)
                {
                    DataRow dr = ds.Tables[0].NewRow();
                    dr["AprCount"] = payrollCount;
                    dr["WorkModule_ID"] = "26";
                    dr["WorkModule_name"] = "PRODUCTIONBENEFITS";
                    dr["Apr_Emp_Code"] = pAprEmpCode;
                    dr["ModuleId"] = "PRODUCTIONBENEFITS";
                    ds.Tables[0].Rows.Add(dr);
                }

                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
            }
            return null;

        }
    }
}
