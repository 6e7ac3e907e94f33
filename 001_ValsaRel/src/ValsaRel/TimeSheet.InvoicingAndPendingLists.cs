/*
 * Builds and runs the month-by-month dashboard queries for timesheets: invoiceable day factors,
 * employees who have not submitted, and approvers with pending items. It also loads the years that
 * have timesheet data and suggests project names as the user types. Each report method picks one
 * of three SQL dialects from BraneBex.GDatabaseType, appends optional group and HOD filters, and
 * then adds OleDb parameters in the same order as the "?" placeholders. The instance methods share
 * the fields mCmd1, sb, objDB and ex. On failure they return null and leave the exception in ex.
 * The static name lookup uses its own command and database object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using WebConnection; //Import the namespaces Created to Hold the database Related stuff
using System.Data.Common;
using PelriZa.Interface;
using PelriZa.Factory;
using TorriTix;


namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Workflow module number inlined as a literal into every workflow filter in this file,
        /// both in the HOD scoping subqueries and in the pending-list workmodule_id test, so
        /// changing it changes which WorkFlow_Rule and workflow_log rows all three reports match.
        /// </summary>
        private const int TimeSheetModuleId = 12;

        #region TimeSheet Reports
        /// <summary>
        /// Returns one row per calendar month with a "label" column holding the abbreviated month
        /// name and a "value" column holding the summed dayfactor of approved timesheet lines
        /// marked invoiceable. Only employees with active status who were employed across the whole
        /// range count. Empty filter strings are ignored. pCallFrom "HOD" limits the result to
        /// employees that pApr_emp_code approves above level 1. It returns null on any exception.
        /// </summary>
        public DataTable GetTimeSheetInvoicablehours(DateTime pFromDt, DateTime pToDt, string ProjName, string ddlGroupAccNo1, string ddlGroupAccNo2, string ddlGroupAccNo3, string ddlGroupAccNo4, string ddlGroupAccNo5, string pCallFrom = "", int pApr_emp_code = 0)
        {
            DataTable dtbl = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);  // Getting the Database Command from Generic Class

                // sb is a field shared by the methods of this class, so it is replaced rather than
                // appended to; reusing the old builder would carry the previous query's text into
                // this one.
                sb = new StringBuilder();

                //Filling the Month Names
                switch (BraneBex.GDatabaseType)
                {
                    // Types 2 and 4 share one branch because their join and filter text is
                    // identical; only the month-label and GROUP BY expressions differ, chosen
                    // inline by testing for type 4 (DATE_FORMAT) against type 2
                    // (DATENAME/CONVERT/FORMAT). Any other type matches no case, so sb stays empty
                    // and the command text is an empty string.
                    case 2:
                    case 4:
                        // The result columns are aliased "label" and "value" in every dialect, so
                        // callers can read the same column names whichever database type is
                        // active.
                        sb.Append(BraneBex.GDatabaseType == 4 ? " SELECT DATE_FORMAT(DayWisePropSum.transdate,'%b') label, sum(dayfactor) value " : " SELECT CONVERT(varchar(3),DATENAME(MONTH,DayWisePropSum.transdate)) label, sum(dayfactor) value ");
                        sb.Append(" FROM TimeSheetMast INNER JOIN empinfo ");
                        sb.Append(" ON TimeSheetMast.emp_code=empinfo.emp_code ");
                        sb.Append(" INNER JOIN TimeSheetMastList ");
                        sb.Append(" ON TimeSheetMast.sheetmastid=TimeSheetMastList.sheetmastid INNER JOIN DayWisePropSum ");
                        // Day rows are tied to a sheet line by both the sheet id and the project
                        // id (masterval), and the EmpGroup join on MasterVal treats that same
                        // project id as a group id, which is what lets the group-name and
                        // GroupAccNo filters apply to the project.
                        sb.Append(" ON TimeSheetMastList.projid=DayWisePropSum.masterval AND TimeSheetMast.sheetmastid=DayWisePropSum.sheetmastid ");
                        sb.Append(" INNER JOIN EmpGroup ON EmpGroup.GroupID= DayWisePropSum.MasterVal ");
                        // These four "?" placeholders are bound by position, not by name. They
                        // must stay the first four, in this order, to match the first four
                        // parameters added below.
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND TimeSheetMast.AppStatus='A' AND TimeSheetMastList.Invoiceable= 1  ");
                        // do_join is compared with the from date and do_left with the to date, so
                        // an employee counts only if employed for the whole range. For a range
                        // from the 1st to the 31st, someone who joined on the 10th is excluded.
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        // Each filter is added only when its argument differs from string.Empty. A
                        // null argument is not equal to string.Empty, so it also adds a
                        // placeholder, and the parameter block below then binds a null value to
                        // it.
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        // The test is an exact, case-sensitive comparison with "HOD". When it
                        // matches, the subquery keeps only employees whose workflow approver
                        // record, above level 1 and for this module, names pApr_emp_code.
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            // pApr_emp_code and TimeSheetModuleId are integers written straight
                            // into the text rather than bound, so this subquery adds no
                            // placeholder and does not shift the positional parameter order.
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        // Grouping is by month name plus two-digit month number with no year, so
                        // the same month in two different years merges into one row. A range
                        // running from November of one year to February of the next gives the rows
                        // Nov, Dec, Jan and Feb, but a range longer than twelve months sums both
                        // Januaries into a single Jan value. No ORDER BY is added, so row order is
                        // left to the database.
                        sb.Append(BraneBex.GDatabaseType == 4 ? " GROUP BY DATE_FORMAT(DayWisePropSum.transdate,'%b'), DATE_FORMAT(DayWisePropSum.transdate,'%m') " : " GROUP BY DATENAME(MONTH,DayWisePropSum.transdate), FORMAT(DayWisePropSum.transdate ,'MM') ");
                        break;

                    // Same query as the branch above, written with to_char and to_number for the
                    // to_char dialect. Any change to the filters must be repeated in both
                    // branches.
                    case 3:
                        sb.Append(" SELECT (to_char(DayWisePropSum.transdate,'Mon')) label, sum(dayfactor) value ");
                        sb.Append(" FROM TimeSheetMast INNER JOIN empinfo ");
                        sb.Append(" ON TimeSheetMast.emp_code=empinfo.emp_code INNER JOIN TimeSheetMastList ");
                        sb.Append(" ON TimeSheetMast.sheetmastid=TimeSheetMastList.sheetmastid INNER JOIN DayWisePropSum ");
                        sb.Append(" ON TimeSheetMastList.projid=DayWisePropSum.masterval AND TimeSheetMast.sheetmastid=DayWisePropSum.sheetmastid INNER JOIN EmpGroup ");
                        sb.Append(" ON EmpGroup.GroupID= DayWisePropSum.MasterVal ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND TimeSheetMast.AppStatus='A' AND TimeSheetMastList.Invoiceable= 1 ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        // The month number is converted with to_number so the grouping carries a
                        // numeric month next to the 'Mon' label, mirroring the second GROUP BY key
                        // used in the other dialect.
                        sb.Append(" GROUP BY (to_char(DayWisePropSum.transdate,'Mon')), to_number(to_char(DayWisePropSum.transdate,'mm')) ");
                        break;
                }
                // Parameters are cleared first because mCmd1 is a shared field and may still hold
                // the previous query's bindings. The names given to Add are only labels; OleDb
                // binds "?" markers by position, so the order of these Add calls must match the
                // order of the placeholders in the text.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@transdate1", OleDbType.Date);
                mCmd1.Parameters["@transdate1"].Value = pFromDt;
                mCmd1.Parameters.Add("@transdate2", OleDbType.Date);
                mCmd1.Parameters["@transdate2"].Value = pToDt;
                // do_join is bound to the from date and do_left to the to date, matching the third
                // and fourth placeholders.
                mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                mCmd1.Parameters["@do_join"].Value = pFromDt;
                mCmd1.Parameters.Add("@do_left", OleDbType.Date);
                mCmd1.Parameters["@do_left"].Value = pToDt;
                // Optional parameters are added under exactly the same conditions and in the same
                // sequence as their placeholders were appended. Adding or reordering a filter in
                // only one place makes every later value bind to the wrong column.
                if (ProjName != string.Empty)
                {
                    mCmd1.Parameters.Add("@groupname", OleDbType.VarChar).Value = ProjName;
                }
                if (ddlGroupAccNo1 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo1", OleDbType.VarChar).Value = ddlGroupAccNo1;
                }
                if (ddlGroupAccNo2 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo2", OleDbType.VarChar).Value = ddlGroupAccNo2;
                }
                if (ddlGroupAccNo3 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo3", OleDbType.VarChar).Value = ddlGroupAccNo3;
                }
                if (ddlGroupAccNo4 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo4", OleDbType.VarChar).Value = ddlGroupAccNo4;
                }
                if (ddlGroupAccNo5 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo5", OleDbType.VarChar).Value = ddlGroupAccNo5;
                }
                // The command text is built from sb and passed together with the parameter
                // collection to objDB.ExecDataSet. GlobalFunctions.getDataTable turns the result
                // into the returned table.
                mCmd1.CommandText = sb.ToString();
                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception ex)
            {
                // The exception is stored in the ex field instead of being rethrown, so callers
                // must treat a null return as failure and read ex for the cause.
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns one row per month with the abbreviated month name as "label" and, as "value",
        /// the number of distinct employees who have attendance of a listed type on a timesheet
        /// period boundary date but no timesheet submitted. The group filters apply to the
        /// employee's login department group rather than to a project line. It returns null on any
        /// exception.
        /// </summary>
        public DataTable GetTimeSheetEmployeeDefaulters(DateTime pFromDt, DateTime pToDt, string ProjName, string ddlGroupAccNo1, string ddlGroupAccNo2, string ddlGroupAccNo3, string ddlGroupAccNo4, string ddlGroupAccNo5, string pCallFrom = "", int pApr_emp_code = 0)
        {
            DataTable dtbl = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);  // Getting the Database Command from Generic Class

                sb = new StringBuilder();

                //Filling the Month Names
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        // The outer SELECT counts distinct emp_code over the inner result tt, so
                        // an employee who matches on several boundary dates in one month, or
                        // through several groups, counts once for that month.
                        sb.Append(BraneBex.GDatabaseType == 4 ? " SELECT DATE_FORMAT(dt,'%b') label, COUNT( DISTINCT tt.emp_code) value from ( " : " SELECT convert(varchar(3),DATENAME(MONTH,dt)) label, COUNT( DISTINCT tt.emp_code) value from ( ");
                        sb.Append(" SELECT DailyAtten.dt, DailyAtten.emp_code FROM DailyAtten INNER JOIN empinfo ");
                        // This LEFT JOIN to the set of employees with a submitted sheet, combined
                        // with "t.emp_code IS NULL" in the WHERE clause, keeps only employees who
                        // have no such sheet. The subquery has no date condition, so a submitted
                        // sheet in any period removes the employee from every month.
                        sb.Append(" ON DailyAtten.emp_code=empinfo.emp_code LEFT JOIN ( SELECT DISTINCT TimesheetMast.emp_code ");
                        sb.Append(" FROM ( TimesheetMast INNER JOIN TimesheetMastList ");
                        // Submittohod1 = 1 is part of the join condition, so only submitted sheets
                        // that also have a matching day row and group place an employee in t.
                        sb.Append(" ON TimesheetMast.sheetmastid=TimesheetMastList.sheetmastid AND TimesheetMast.Submittohod1= 1 ");
                        sb.Append(" INNER JOIN DayWisePropSum ");
                        sb.Append(" ON TimesheetMastList.sheetmastid=DayWisePropSum.sheetmastid ");
                        sb.Append(" and TimesheetMastList.EffectiveDt=DayWisePropSum.TransDate ");
                        sb.Append(" INNER JOIN EmpGroup ON  DayWisePropSum.MasterVal = EmpGroup.GroupID ) )t   ");
                        // Attendance days are kept only when the day equals some timesheetdef from
                        // date or to date, so days inside a period but not at either end are not
                        // examined.
                        sb.Append(" ON DailyAtten.emp_code=t.emp_code INNER JOIN timesheetdef ON (DailyAtten.dt = timesheetdef.fromdt or DailyAtten.dt = timesheetdef.todt) ");
                        // An attendance row qualifies if either DAType1 or DAType2 is one of the
                        // listed codes. empstatus='A' sits in the ON clause of the timesheetdef
                        // join, so it filters rows before the WHERE clause runs.
                        sb.Append(" AND empstatus='A' WHERE t.emp_code IS NULL AND (DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+') OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) ");
                        // These are the only two placeholders inside the inner query, and they
                        // come before the group-filter placeholders appended later, so the from
                        // and to dates must be the first two parameters.
                        sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ? ");
                        // The HOD scope restricts the attendance rows inside tt, before the
                        // department join. Its values are inlined integers, so it adds no
                        // placeholder.
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        // Employees are linked to EmpGroup through EmpUserLogin.ProjectDeptID. An
                        // employee with no login row, or whose ProjectDeptID matches no group,
                        // drops out of the count.
                        sb.Append(" )tt inner join EmpUserLogin on tt.emp_code=EmpUserLogin.emp_code ");    
                        sb.Append(" inner join EmpGroup on EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                        // These conditions are appended right after the ON clause of the EmpGroup
                        // join, so they become part of that inner join's condition. Because the
                        // join is inner, they still remove employees whose department group does
                        // not match.
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        // As in the invoiceable report, grouping ignores the year, so the same
                        // month in different years falls into one row.
                        sb.Append(BraneBex.GDatabaseType == 4 ? " GROUP BY DATE_FORMAT(dt,'%b'), DATE_FORMAT(dt,'%m') " : " GROUP BY DATENAME(MONTH,dt), FORMAT(dt,'MM') ");
                        // The query hint is T-SQL syntax and sets the recursion limit to
                        // unlimited. It is appended only for type 2, because the DATE_FORMAT
                        // dialect of type 4 shares this branch but would not accept it.
                        if (BraneBex.GDatabaseType != 4)
                        {
                            sb.Append(" option (maxrecursion 0) ");
                        }
                        break;

                    // Mirrors the branch above in the to_char dialect and has no query hint.
                    // Filter changes must be made in both branches.
                    case 3:
                        sb.Append(" select to_char(dt,'Mon') label, COUNT( DISTINCT tt.emp_code) value from ( ");
                        sb.Append(" select DailyAtten.dt, DailyAtten.emp_code FROM DailyAtten INNER JOIN empinfo ");
                        sb.Append(" ON DailyAtten.emp_code=empinfo.emp_code LEFT JOIN ( SELECT DISTINCT TimesheetMast.emp_code ");
                        sb.Append(" FROM ( TimesheetMast INNER JOIN TimesheetMastList ");
                        sb.Append(" ON TimesheetMast.sheetmastid=TimesheetMastList.sheetmastid AND TimesheetMast.Submittohod1= 1 ");
                        sb.Append(" INNER JOIN DayWisePropSum ");
                        sb.Append(" ON TimesheetMastList.sheetmastid=DayWisePropSum.sheetmastid ");
                        sb.Append(" and TimesheetMastList.EffectiveDt=DayWisePropSum.TransDate ");
                        sb.Append(" INNER JOIN EmpGroup ON  DayWisePropSum.MasterVal = EmpGroup.GroupID ) )t   ");
                        sb.Append(" ON DailyAtten.emp_code=t.emp_code INNER JOIN timesheetdef ON (DailyAtten.dt = timesheetdef.fromdt or DailyAtten.dt = timesheetdef.todt) ");
                        sb.Append(" AND empstatus='A' WHERE t.emp_code IS NULL AND (DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+') OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) ");
                        sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ? ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        sb.Append(" )tt inner join EmpUserLogin on tt.emp_code=EmpUserLogin.emp_code ");
                        sb.Append(" inner join EmpGroup on EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        sb.Append(" GROUP BY (to_char(dt,'Mon')), to_number(to_char(dt,'mm')) ");
                        break;
                }
                // Only two date parameters come first here, bound to the inner DailyAtten.dt
                // range. Unlike the invoiceable report there are no employment-date parameters, so
                // the group filters start at the third position.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters["@dt1"].Value = pFromDt;
                mCmd1.Parameters.Add("@dt2", OleDbType.Date);
                mCmd1.Parameters["@dt2"].Value = pToDt;
                if (ProjName != string.Empty)
                {
                    mCmd1.Parameters.Add("@groupname", OleDbType.VarChar).Value = ProjName;
                }
                if (ddlGroupAccNo1 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo1", OleDbType.VarChar).Value = ddlGroupAccNo1;
                }
                if (ddlGroupAccNo2 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo2", OleDbType.VarChar).Value = ddlGroupAccNo2;
                }
                if (ddlGroupAccNo3 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo3", OleDbType.VarChar).Value = ddlGroupAccNo3;
                }
                if (ddlGroupAccNo4 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo4", OleDbType.VarChar).Value = ddlGroupAccNo4;
                }
                if (ddlGroupAccNo5 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo5", OleDbType.VarChar).Value = ddlGroupAccNo5;
                }
                mCmd1.CommandText = sb.ToString();
                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns one row per month with the abbreviated month name as "label" and, as "value",
        /// the number of distinct approvers holding a not-yet-acted workflow entry for submitted
        /// timesheets still in status 'I'. Apr_Emp_Code above zero narrows the count to that one
        /// approver. pCallFrom "HOD" with pApr_emp_code separately narrows the employees through
        /// the workflow approver subquery. It returns null on any exception.
        /// </summary>
        public DataTable GetTimeSheetHODPendingList(DateTime pFromDt, DateTime pToDt, int Apr_Emp_Code, string ProjName, string ddlGroupAccNo1, string ddlGroupAccNo2, string ddlGroupAccNo3, string ddlGroupAccNo4, string ddlGroupAccNo5, string pCallFrom = "", int pApr_emp_code = 0)
        {
            DataTable dtbl = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);  // Getting the Database Command from Generic Class

                sb = new StringBuilder();
                // Parameters are cleared before the switch here rather than after it; either way
                // the collection is empty before the first Add below.
                mCmd1.Parameters.Clear();
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Append(BraneBex.GDatabaseType == 4 ? " SELECT DATE_FORMAT(DayWisePropSum.TransDate,'%b') label , " : " SELECT CONVERT(varchar(3), DATENAME(MONTH,DayWisePropSum.TransDate)) label , ");
                        // Counting distinct apr_emp_code means several pending sheets waiting on
                        // the same approver in one month add 1, not one per sheet.
                        sb.Append(" COUNT(DISTINCT workflow_log.apr_emp_code) value ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN TimeSheetMast ");
                        sb.Append(" ON DayWisePropSum.SheetMastId = TimeSheetMast.SheetMastId ");
                        sb.Append(" INNER JOIN EmpGroup ON DayWisePropSum.masterval = EmpGroup.groupid ");
                        // workflow_log rows are matched by app_id equal to the sheet id. The
                        // workmodule_id condition in the WHERE clause keeps only entries for this
                        // module.
                        sb.Append(" INNER JOIN workflow_log ON TimeSheetMast.SheetMastId = workflow_log.app_id ");
                        sb.Append(" WHERE  DayWisePropSum.TransDate >= ? AND DayWisePropSum.TransDate <= ? ");
                        // Only sheets flagged as submitted to HOD level 1 and still in AppStatus
                        // 'I' are considered.
                        sb.Append(" AND SubmitToHOD1= 1 AND TimeSheetMast.AppStatus ='I' ");
                        sb.Append(" AND workmodule_id= ");
                        sb.Append(TimeSheetModuleId);
                        // A value of 0 or below adds no placeholder and counts every approver. A
                        // positive value adds a placeholder that sits right after the two dates,
                        // so its parameter must be added third.
                        if (Apr_Emp_Code > 0)
                        {
                            sb.Append(" AND workflow_log.apr_emp_code = ?");
                        }
                        // action_id = 0 limits the count to workflow entries with no action
                        // recorded yet.
                        sb.Append("  AND action_id= 0 ");
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        // This subquery inlines pApr_emp_code, which is a separate argument from
                        // Apr_Emp_Code. The first narrows employees by approver assignment, the
                        // second narrows the workflow_log approver.
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        sb.Append(BraneBex.GDatabaseType == 4 ? " GROUP BY DATE_FORMAT(DayWisePropSum.TransDate,'%b'), DATE_FORMAT(DayWisePropSum.TransDate,'%m') " : " GROUP BY DATENAME(MONTH,DayWisePropSum.TransDate), FORMAT(DayWisePropSum.TransDate,'MM') ");
                        break;

                    case 3:
                        sb.Append(" SELECT (to_char(DayWisePropSum.TransDate,'Mon')) label,");
                        sb.Append(" COUNT(DISTINCT workflow_log.apr_emp_code) value ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN TimeSheetMast ");
                        sb.Append(" ON DayWisePropSum.SheetMastId = TimeSheetMast.SheetMastId ");
                        sb.Append(" INNER JOIN EmpGroup ON DayWisePropSum.masterval = EmpGroup.groupid ");
                        sb.Append(" INNER JOIN workflow_log ON TimeSheetMast.SheetMastId = workflow_log.app_id ");
                        sb.Append(" WHERE  DayWisePropSum.TransDate >= ? AND DayWisePropSum.TransDate <= ? ");
                        sb.Append(" AND SubmitToHOD1= 1 AND TimeSheetMast.AppStatus ='I' ");
                        sb.Append(" AND workmodule_id= ");
                        sb.Append(TimeSheetModuleId);
                        if (Apr_Emp_Code > 0)
                        {
                            sb.Append(" AND workflow_log.apr_emp_code = ?");
                        }
                        sb.Append("  AND action_id= 0 ");
                        if (ProjName != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.groupname = ? ");
                        }
                        if (ddlGroupAccNo1 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                        }
                        if (ddlGroupAccNo2 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                        }
                        if (ddlGroupAccNo3 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                        }
                        if (ddlGroupAccNo4 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                        }
                        if (ddlGroupAccNo5 != string.Empty)
                        {
                            sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                        }
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append(TimeSheetModuleId);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY (to_char(DayWisePropSum.TransDate,'Mon')), to_number(to_char(DayWisePropSum.TransDate,'mm')) ");
                        break;
                }
                // The bindings follow the placeholder order: from date, to date, then the optional
                // approver code, then the optional group filters.
                mCmd1.Parameters.Add("@TransDate1", OleDbType.Date);
                mCmd1.Parameters["@TransDate1"].Value = pFromDt;
                mCmd1.Parameters.Add("@TransDate2", OleDbType.Date);
                mCmd1.Parameters["@TransDate2"].Value = pToDt;
                // Added under the same Apr_Emp_Code > 0 test that appended its placeholder, so the
                // two stay aligned. The integer value is passed with a VarChar type label.
                if (Apr_Emp_Code > 0)
                {
                    mCmd1.Parameters.Add("@apr_emp_code", OleDbType.VarChar).Value = Apr_Emp_Code;
                }
                if (ProjName != string.Empty)
                {
                    mCmd1.Parameters.Add("@groupname", OleDbType.VarChar).Value = ProjName;
                }
                if (ddlGroupAccNo1 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo1", OleDbType.VarChar).Value = ddlGroupAccNo1;
                }
                if (ddlGroupAccNo2 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo2", OleDbType.VarChar).Value = ddlGroupAccNo2;
                }
                if (ddlGroupAccNo3 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo3", OleDbType.VarChar).Value = ddlGroupAccNo3;
                }
                if (ddlGroupAccNo4 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo4", OleDbType.VarChar).Value = ddlGroupAccNo4;
                }
                if (ddlGroupAccNo5 != string.Empty)
                {
                    mCmd1.Parameters.Add("@GroupAccNo5", OleDbType.VarChar).Value = ddlGroupAccNo5;
                }
                mCmd1.CommandText = sb.ToString();
                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        #endregion TimeSheet Reports

        /// <summary>
        /// Returns the distinct four-digit years that appear in DayWisePropSum transaction dates as
        /// one text column, TSYear, newest first, for filling a year list. It returns null on any
        /// exception.
        /// </summary>
        public DataTable FillYearforTimeSheet()
        {
            DataTable dtbl = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);  // Getting the Database Command from Generic Class

                sb = new StringBuilder();

                //Filling the Financial Year in the Drop Down List
                switch (BraneBex.GDatabaseType)
                {
                    // datename returns the year as text, so the DISTINCT and DESC ordering compare
                    // strings. For four-digit years this gives the same order as comparing
                    // numbers: values 2021, 2023 and 2022 come back as "2023", "2022", "2021".
                    case 2:
                        sb.Append(" SELECT DISTINCT datename(year,DayWisePropSum.transdate) TSYear ");
                        sb.Append(" FROM DayWisePropSum ");
                        sb.Append(" ORDER BY datename(year, DayWisePropSum.transdate) DESC ");
                        break;

                    case 3:
                        sb.Append(" SELECT DISTINCT to_char(DayWisePropSum.transdate,'yyyy') TSYear ");
                        sb.Append(" FROM DayWisePropSum ");
                        sb.Append(" ORDER BY to_char(DayWisePropSum.transdate,'yyyy') DESC ");
                        break;

                    case 4:
                        sb.Append(" SELECT DISTINCT DATE_FORMAT(DayWisePropSum.transdate,'%Y') TSYear ");
                        sb.Append(" FROM DayWisePropSum ");
                        sb.Append(" ORDER BY DATE_FORMAT(DayWisePropSum.transdate,'%Y') DESC ");
                        break;
                }
                // The query has no placeholders. The collection is still cleared so that bindings
                // left on the shared mCmd1 by an earlier report are not sent with it.
                mCmd1.Parameters.Clear();
                mCmd1.CommandText = sb.ToString();
                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns the names of groups with Checker 'Y' that start with prefixText, in alphabetical
        /// order. It is static, so it opens its own database object from mProvider instead of using
        /// objDB. It returns an empty list when nothing matches and null on any exception, without
        /// recording the exception anywhere.
        /// </summary>
        public static List<string> GetProjectNameList(string prefixText, string mProvider)
        {
            DbDataReader dbRd = null;
            try
            {
                // The IDatabase instance comes from GalroNor.CreateFactory using the provider text
                // passed in by the caller.
                IDatabase Database = GalroNor.CreateFactory(mProvider);
                OleDbCommand Cmd = null;

                BraneBex.GetCommand(ref Cmd);
                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT GroupName FROM EmpGroup ");
                // LIKE with a trailing wildcard makes this a prefix match. The single placeholder
                // is bound by the one parameter added below.
                sb.Append(" WHERE EmpGroup.Checker='Y' AND GroupName LIKE ? ");
                sb.Append(" ORDER BY GroupName ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                // "%" is appended after the prefix: "Pro" becomes "Pro%", which matches names such
                // as "Project A" and "Prowess". An empty prefix becomes "%" and returns every
                // checked group. Any % or _ typed by the user stays a wildcard because the prefix
                // is not escaped.
                Cmd.Parameters.Add("@GroupName", OleDbType.VarChar).Value = prefixText + "%";
                List<string> GroupNmList = new List<string>();
                // A null reader skips the loop and the method returns an empty list. A reader with
                // no rows also returns an empty list.
                dbRd = Database.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (dbRd != null)
                {
                    if (dbRd.HasRows)
                    {
                        while (dbRd.Read())
                        {
                            GroupNmList.Add(dbRd["GroupName"].ToString());
                        }
                    }
                    // The reader is closed as soon as all rows are read, on the normal path,
                    // before the list is returned.
                    dbRd.Close();
                }
                return GroupNmList;
            }
            catch (Exception)
            {
                // Any failure, including one from the factory or from reading a row, makes the
                // method return null rather than a partial list.
                return null;
            }
            finally
            {
                // The finally block closes the reader only if an exception left it open. After a
                // normal run it is already closed, so IsClosed prevents a second Close.
                if (dbRd != null)
                {
                    if (!dbRd.IsClosed)
                    {
                        dbRd.Close();
                    }
                }
            }
        }
    }
}
