/*
 * Builds and runs the SQL behind timesheet approval and defaulter reporting: approver lookups over
 * a date range, project assignment reports, a check that a date falls in an active sheet, an
 * overlap check for time entries, and defaulter lists for reminder mail. Every method follows the
 * same path: it takes the command through WebConnection.BraneBex.GetCommand into the shared mCmd1,
 * rebuilds the shared sb, adds OLE DB parameters in the exact order of the ? placeholders, and
 * hands the text and parameters to objDB. Because sb and mCmd1 are overwritten on each call, their
 * contents only hold for the call in progress. Failures are stored in the ex field instead of
 * being thrown, and each method returns a fixed fallback: null for the queries and true for the
 * two checks.
 */
using System;
using System.Linq;
using System.Text;
using TorriTix;

namespace ValsaRel
{
    /// <summary>
    /// Business and Data Access Layer Class for TimeSheet. 
    /// </summary>
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns the name and code of each employee who appears as workflow_log.apr_emp_code for
        /// the timesheet module against an employee who has a sheet with SubmitToHOD1 = 1 and
        /// AppStatus 'I' and at least one daywisepropsum row dated from pFromDt to pToDt, both ends
        /// inclusive. DISTINCT collapses the repeats that the joins produce, one for each matching
        /// day row and log row. On any failure it stores the exception in ex and returns null.
        /// </summary>
        public System.Data.DataTable GetApproverNameList_Old(DateTime pFromDt, DateTime pToDt)
        {
            System.Data.DataTable dtbl = new System.Data.DataTable();

            try
            {

                // mCmd1 is passed by reference so GetCommand can hand back the command this call
                // fills; its parameter list is cleared below before use.
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT DISTINCT empinfo.emp_name , empinfo.emp_code ");
                sb.Append(" FROM daywisepropsum INNER JOIN TimeSheetMast  ");
                sb.Append(" ON daywisepropsum.sheetmastid =TimeSheetMast.sheetmastid INNER JOIN workflow_log ");
                sb.Append(" ON TimeSheetMast.emp_code=workflow_log.emp_code INNER JOIN empinfo ");
                // The module id is the integer value of the TimeSheet enum member, so only
                // workflow_log rows for the timesheet module join through.
                sb.Append(" ON workflow_log.apr_emp_code= empinfo.emp_code WHERE workmodule_id= " + (int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                sb.Append(" AND SubmitToHOD1= 1 AND TimeSheetMast.AppStatus = 'I' ");
                // OLE DB binds the two ? placeholders by position, not by the names given below,
                // so @transdate1 must be added before @transdate2; swapping them would turn the
                // range around.
                sb.Append(" AND daywisepropsum.transdate >= ? AND  daywisepropsum.transdate <= ? ");

                // Clearing removes any parameters already on the command, which would otherwise
                // shift the positional binding of the two dates.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@transdate1", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@transdate1"].Value = pFromDt;

                mCmd1.Parameters.Add("@transdate2", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@transdate2"].Value = pToDt;

                mCmd1.CommandText = sb.ToString();


                dtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtbl;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }
        /// <summary>
        /// Returns the same approvers as GetApproverNameList_Old but builds the list differently.
        /// The inner query collects the distinct apr_emp_code values for the date range, and the
        /// outer query reads name and code from empinfo for those codes. Duplicates are removed
        /// inside the IN, so the joins can multiply rows there without adding rows to the result.
        /// </summary>
        public System.Data.DataTable GetApproverNameList(DateTime pFromDt, DateTime pToDt)
        {
            System.Data.DataTable dtbl = new System.Data.DataTable();

            try
            {


                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT\tempinfo.emp_name , empinfo.emp_code From\tempinfo Where\temp_code  In ( ");
                sb.Append(" Select\tdistinct workflow_log.apr_emp_code ");
                sb.Append(" FROM daywisepropsum INNER JOIN TimeSheetMast  ");
                sb.Append(" ON daywisepropsum.sheetmastid =TimeSheetMast.sheetmastid INNER JOIN workflow_log ");
                // The join to empinfo inside the subquery keeps only approver codes that have an
                // empinfo row.
                sb.Append(" ON TimeSheetMast.emp_code=workflow_log.emp_code INNER JOIN empinfo ");
                sb.Append(" ON workflow_log.apr_emp_code= empinfo.emp_code WHERE workmodule_id= " + (int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                sb.Append(" AND SubmitToHOD1= 1 AND TimeSheetMast.AppStatus = 'I' ");
                // Both bounds are inclusive. When pFromDt is later than pToDt no day row can
                // match, and the result has no rows.
                sb.Append(" AND daywisepropsum.transdate >= ? AND  daywisepropsum.transdate <= ? ");
                sb.Append(" ) ");

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@transdate1", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@transdate1"].Value = pFromDt;

                mCmd1.Parameters.Add("@transdate2", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@transdate2"].Value = pToDt;

                mCmd1.CommandText = sb.ToString();


                dtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtbl;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Builds one of several project assignment reports, chosen by pGroupBy and pReportType,
        /// and returns the DataSet from objDB. 'A' lists rows present in TimeSheetProjListView,
        /// ordered by employee code for 'E' or by group name for 'P'. 'U' lists what is absent from
        /// it. Each block clears sb first and the blocks are tested in order, so when several
        /// match, the last one wins. In the 'A' blocks, zero in pProjID or pEmpCode means no
        /// filter; in the 'U' blocks, a non-zero value selects the block. IsCalfromHOD must equal
        /// "hod" exactly, case-sensitive, to add the approver filter.
        /// </summary>
        public System.Data.DataSet TimeSheetProjectReport(string pGroupBy, string pReportType, int pProjID, int pEmpCode, string IsCalfromHOD = "", int mAprEmpCode = 0)
        {
            try
            {

                System.Data.DataSet ds = new System.Data.DataSet();
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // Lists each active employee with checker 'Y' together with every EmpGroup they
                // appear under in TimeSheetProjListView, but only where the group's ProjectDeptID
                // matches one in the employee's EmpUserLogin rows.
                if (pGroupBy == "E" && pReportType == "A")
                {
                    sb.Clear();
                    sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, EmpGroup.Groupname ");
                    sb.Append(" FROM EmpGroup INNER JOIN TimeSheetProjListView ");
                    sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code=TimeSheetProjListView.Emp_Code ");
                    sb.Append(" INNER JOIN EmpUserLogin ON EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                    sb.Append(" and empinfo.emp_code=EmpUserLogin.emp_code ");
                    sb.Append(" WHERE empinfo.checker ='Y' and empinfo.EmpStatus ='A' ");

                    if (pProjID != 0)
                    {
                        sb.Append(" AND TimeSheetProjListView.ProjectId = " + pProjID);
                    }
                    if (pEmpCode != 0)
                    {
                        sb.Append(" AND empinfo.emp_code=" + pEmpCode);
                    }
                    // The subquery keeps employees whose WorkFlow_EmpInfo row names mAprEmpCode as
                    // a timesheet-module approver at a level other than 1. With the default
                    // mAprEmpCode of 0 it matches only rows whose approver code is 0.
                    if (IsCalfromHOD == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in ( ");
                        sb.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                        sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=" + mAprEmpCode);
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID= " + (int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                        sb.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(" ) ");
                    }
                    if (pGroupBy == "E")
                    {
                        // GlobalFunctions.SetEmpCheckerFilter returns further SQL text for the
                        // empinfo alias, which must be appended before ORDER BY.
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                    }

                    sb.Append(" ORDER BY empinfo.emp_t_code ");

                    // The hint is added only on SQL Server. OPTION must be the last clause there,
                    // which is why it is appended after ORDER BY; other databases get the query
                    // without it.
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" option (maxrecursion 0) ");
                            break;
                    }
                }

                // Uses the same joins and filters as the block above, sorted by group name and
                // then by employee name.
                if (pGroupBy == "P" && pReportType == "A")
                {
                    sb.Clear();
                    sb.Append(" SELECT EmpGroup.Groupname, empinfo.emp_t_code, empinfo.Emp_name ");
                    sb.Append(" FROM TimeSheetProjListView INNER JOIN empinfo ");
                    sb.Append(" ON TimeSheetProjListView.Emp_Code=empinfo.Emp_Code INNER JOIN EmpGroup ");
                    sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId ");
                    sb.Append(" INNER JOIN EmpUserLogin ON EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                    sb.Append(" and empinfo.emp_code=EmpUserLogin.emp_code ");
                    sb.Append(" WHERE empinfo.checker ='Y' AND empinfo.EmpStatus ='A' ");

                    if (pProjID != 0)
                    {
                        sb.Append(" AND TimeSheetProjListView.ProjectId =" + pProjID);
                    }
                    if (pEmpCode != 0)
                    {
                        sb.Append(" AND empinfo.emp_code= " + pEmpCode);
                    }
                    if (IsCalfromHOD == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in ( ");
                        sb.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                        sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=" +  mAprEmpCode);
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID= " + (int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                        sb.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(" ) ");
                    }
                    sb.Append(" ORDER BY EmpGroup.Groupname, empinfo.Emp_name  ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" option (maxrecursion 0) ");
                            break;
                    }

                }

                // Lists the unassigned projects for one employee: groups with Checker 'Y' in a
                // ProjectDeptID the employee has in EmpUserLogin, whose GroupID is not among that
                // employee's ProjectIds in TimeSheetProjListView.
                if (pEmpCode != 0 && pReportType == "U")
                {
                    sb.Clear();
                    sb.Append(" SELECT GroupName FROM EmpGroup inner join EmpUserLogin ");
                    sb.Append(" on EmpGroup.ProjectDeptID=EmpUserLogin.ProjectDeptID ");
                    sb.Append(" WHERE EmpGroup.Checker ='Y' and GroupID not in (select ProjectId ");
                    sb.Append(" from TimeSheetProjListView where TimeSheetProjListView.emp_code=" + pEmpCode);
                    sb.Append(" ) ");
                    sb.Append(" AND EmpUserLogin.emp_code= " + pEmpCode);

                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                            sb.Append(" option (maxrecursion 0) ");
                            break;
                    }
                }

                // Lists the unassigned employees for one project: active employees with checker
                // 'Y' who share the project's ProjectDeptID and are not in TimeSheetProjListView
                // for that ProjectId.
                if (pProjID != 0 && pReportType == "U")
                {
                    sb.Clear();
                    sb.Append(" select empinfo.emp_t_code, empinfo.emp_name from empinfo inner join EmpUserLogin ");
                    sb.Append(" on empinfo.emp_code=EmpUserLogin.emp_code inner join EmpGroup ");
                    sb.Append(" on EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID ");
                    sb.Append(" WHERE empinfo.checker ='Y' and empinfo.EmpStatus ='A' ");
                    sb.Append(" And EmpGroup.GroupID= " + pProjID);
                    sb.Append(" And EmpUserLogin.emp_code not in ( select emp_code from TimeSheetProjListView where ProjectId="+ pProjID+")");
                    sb.Append(" ORDER BY empinfo.emp_t_code ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" option (maxrecursion 0) ");
                            break;
                    }
                }
                // With both codes set, this block runs after the two above and replaces their
                // text. For example, pEmpCode 5 and pProjID 7 with 'U' enter all three blocks, and
                // only this query runs. It returns that one employee only when the employee is in
                // the project's department but not assigned to it.
                if (pEmpCode != 0 && pProjID != 0 && pReportType == "U")
                {
                    sb.Clear();
                    sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name from empinfo inner join EmpUserLogin ");
                    sb.Append(" on empinfo.emp_code=EmpUserLogin.emp_code inner join EmpGroup ");
                    sb.Append(" on EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID ");
                    sb.Append(" WHERE empinfo.checker ='Y' and empinfo.EmpStatus ='A' And EmpGroup.GroupID=");
                    sb.Append(pProjID);
                    sb.Append(" And empinfo.emp_code=" + pEmpCode);
                    sb.Append(" and EmpGroup.GroupID not in (select ProjectId ");
                    sb.Append(" FROM TimeSheetProjListView where ProjectId=" + pProjID);
                    sb.Append(" And TimeSheetProjListView.emp_code=" + pEmpCode + ")");
                    sb.Append(" ORDER BY empinfo.emp_t_code ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                            sb.Append(" option (maxrecursion 0) ");
                            break;
                    }
                }

                // Lists employees with no TimeSheetProjList row at all. Unlike the other branches,
                // emp_t_code is returned under the column name emp_code.
                if (pProjID == 0 && pEmpCode == 0 && pReportType == "U")
                {
                    sb.Clear();
                    sb.Append(" SELECT emp_t_code as emp_code,Emp_name FROM empinfo ");
                    sb.Append(" WHERE emp_code NOT IN ");
                    sb.Append(" (SELECT emp_code FROM TimeSheetProjList) ");
                    if (IsCalfromHOD == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in ( ");
                        sb.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                        sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=" + mAprEmpCode);
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID= " + (int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                        sb.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(" ) ");
                    }
                    sb.Append(" ORDER BY Emp_code ");

                }

                // None of the branches uses ? placeholders; every value is written into the text
                // itself.
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns true only when an active TimesheetDef period covers mTSDt and mEmp_Code has at
        /// least one timesheetprojlist row. The second query runs only if the first one found a
        /// period. A failure stores the exception in ex and returns true, the same value as a
        /// passing check.
        /// </summary>
        public bool CheckTSWeekDefAndProjAssigned(DateTime mTSDt, int mEmp_Code)
        {
            System.Data.Common.DbDataReader dr = null;

            try
            {
                bool functionReturnValue = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        // BETWEEN includes both FromDt and ToDt, so a date on a period's first or
                        // last day still counts.
                        sb.Append(" SELECT SheetID from TimesheetDef where ? between FromDt AND ToDt ");
                        sb.Append(" AND IsActive=1 ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT SheetID from TimesheetDef where ? between FromDt AND ToDt ");
                        sb.Append(" AND IsActive=1 ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // On Oracle only the date part is sent. If ToDt is stored at midnight, a value of
                // 15:00 on a period's last day fails BETWEEN when sent in full, but passes once
                // the time is removed. The other databases receive the full value.
                mCmd1.Parameters.Add("@TSDt", System.Data.OleDb.OleDbType.Date).Value =
                    WebConnection.BraneBex.GDatabaseType == (int)WebConnection.BraneBex.GetDatabaseType.Oracle ? mTSDt.Date : mTSDt;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only HasRows is read. The reader is closed at once so that dr and the command
                // can be reused for the second query.
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        functionReturnValue = true;
                    }
                    dr.Close();
                }
                if (functionReturnValue)
                {
                    sb.Clear();

                    sb.Append(" SELECT emp_code FROM timesheetprojlist ");
                    sb.Append(" WHERE emp_code= ? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            functionReturnValue = true;
                        }
                        else
                        {
                            // This is set explicitly because functionReturnValue is still true
                            // from the first query.
                            functionReturnValue = false;
                        }
                        dr.Close();
                    }
                }

                return functionReturnValue;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return true;
            }
            finally
            {
                // Closes a reader that was left open when an exception came between opening it and
                // closing it.
                if ((dr != null))
                {
                    if ((dr.IsClosed == false)) dr.Close();
                }

            }

        }

        /// <summary>
        /// Finds the outer bounds of the active timesheet periods within pFromDt to pToDt, widened
        /// to whole months. The first value is the first day of the month of the earliest period
        /// starting on or after pFromDt. The second is the last day of the month of the latest
        /// period ending on or before pToDt. Each database gets its own SQL for the same month
        /// arithmetic, and both values come back as rows of one TSDate column joined by UNION.
        /// </summary>
        public System.Data.DataTable GetTSEmpDefaultrsFromToDate(DateTime pFromDt, DateTime pToDt)
        {
            System.Data.DataTable dtbl = new System.Data.DataTable();

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        // EOMONTH(Fromdt,-1) is the last day of the previous month, and adding one
                        // day gives the 1st of Fromdt's month, so a period starting on the 18th
                        // yields the 1st of that month. Min or Max over no rows gives one NULL
                        // row. UNION merges equal rows, so the result has a single row when both
                        // values are equal or both are NULL.
                        sb.Append(" SELECT Min(DATEADD(DAY,1,EOMONTH(Fromdt,-1))) TSDate FROM timesheetdef ");
                        sb.Append(" WHERE fromdt >= ? AND IsActive=1 ");
                        sb.Append(" UNION ");
                        sb.Append(" SELECT Max(EOMONTH(ToDt)) TSDate FROM timesheetdef ");
                        sb.Append(" WHERE todt <= ? AND IsActive=1 ");
                        break;

                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        // MySQL uses the same arithmetic: LAST_DAY of the date one month earlier,
                        // plus one day, is the first day of Fromdt's month.
                        sb.Append(" SELECT Min(DATE_ADD(LAST_DAY(DATE_SUB(Fromdt, INTERVAL 1 MONTH)), INTERVAL 1 DAY)) TSDate FROM timesheetdef ");
                        sb.Append(" WHERE fromdt >= ? AND IsActive=1 ");
                        sb.Append(" UNION ");
                        sb.Append(" SELECT Max(LAST_DAY(ToDt)) TSDate FROM timesheetdef ");
                        sb.Append(" WHERE todt <= ? AND IsActive=1 ");
                        break;

                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        // Oracle uses TRUNC to the month, and an ordered subquery with rownum=1
                        // instead of Min and Max. rownum is applied to the already ordered inner
                        // result, so it keeps the earliest Fromdt and the latest ToDt. When no
                        // period matches, that half returns no row instead of a NULL row.
                        sb.Append(" SELECT TRUNC(Fromdt, 'MONTH') TSDate FROM (SELECT Fromdt FROM TimeSheetDef ");
                        sb.Append(" WHERE Fromdt >= ? AND IsActive=1 ");
                        sb.Append(" ORDER BY Fromdt ASC ) WHERE rownum=1 ");
                        sb.Append(" UNION ");
                        sb.Append(" SELECT LAST_DAY(ToDt) TSDate FROM ( SELECT Todt FROM TimeSheetDef ");
                        sb.Append(" WHERE ToDt <= ? AND IsActive=1 ");
                        sb.Append(" ORDER BY ToDt DESC ) WHERE rownum=1 ");
                        break;

                }
                mCmd1.Parameters.Clear();

                // Binding is by position: @fromdt fills the first ? and @todt the second, which
                // matches the order of the two halves.
                mCmd1.Parameters.Add("@fromdt", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@fromdt"].Value = pFromDt;

                mCmd1.Parameters.Add("@todt", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@todt"].Value = pToDt;

                mCmd1.CommandText = sb.ToString();


                dtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtbl;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Reports whether the employee already has a TimeSheetMastList entry with the same
        /// EffectiveDt and ActualDt whose time span overlaps mFromTime to mToTime. It returns true
        /// on a clash, and also on any failure, with the exception kept in ex. When IsUpdate is
        /// set, the row with SrNo pSrNo is left out, so an entry being edited does not clash with
        /// itself.
        /// </summary>
        public bool CheckIsDuplictaeTSEntry( DateTime mFromTime, DateTime mToTime
                                            , DateTime mEffectiveDt, DateTime mActualDt, int pSrNo, bool IsUpdate, int intEmpCode)
        {
            System.Data.Common.DbDataReader dr = null;

            try
            {
                bool functionReturnValue = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" Select fromtime,totime ");
                sb.Append(" from TimeSheetMast inner join TimeSheetMastList  ");
                sb.Append(" on TimeSheetMast.sheetmastid=TimeSheetMastList.sheetmastid ");
                sb.Append(" WHERE EffectiveDt=? AND ActualDt=? AND emp_code=? ");

                sb.Append(" AND ( ");
                // The three tests catch an existing span that contains the new start, one that
                // contains the new end, and one that lies wholly inside the new span. An existing
                // 10:00-12:00 entry matches the first test against a new 11:00-13:00. Against a
                // new 12:00-13:00 nothing matches, because the first two tests are strict and the
                // third needs the old span inside the new one.
                sb.Append(" (fromtime< ? and totime > ? ) OR  ");
                sb.Append(" (fromtime< ? and totime > ? ) OR ");
                sb.Append(" (fromtime>= ?  and totime <= ? )  ");
                sb.Append(" ) ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EffectiveDt", System.Data.OleDb.OleDbType.Date).Value = mEffectiveDt;
                mCmd1.Parameters.Add("@ActualDt", System.Data.OleDb.OleDbType.Date).Value = mActualDt;
                mCmd1.Parameters.Add("@EmpCode", System.Data.OleDb.OleDbType.Integer).Value = intEmpCode;
                // Parameters bind by position, so they are added in the order the ? marks appear:
                // start and start for the first test, end and end for the second, then start and
                // end for the third. OLE DB ignores the names.
                mCmd1.Parameters.Add("@LocalFromTime1", System.Data.OleDb.OleDbType.Date).Value = mFromTime;
                mCmd1.Parameters.Add("@LocalFromTime2", System.Data.OleDb.OleDbType.Date).Value = mFromTime;
                mCmd1.Parameters.Add("@LocalToTime1", System.Data.OleDb.OleDbType.Date).Value = mToTime;
                mCmd1.Parameters.Add("@LocalToTime2", System.Data.OleDb.OleDbType.Date).Value = mToTime;
                mCmd1.Parameters.Add("@LocalFromTime3", System.Data.OleDb.OleDbType.Date).Value = mFromTime;
                mCmd1.Parameters.Add("@LocalToTime3", System.Data.OleDb.OleDbType.Date).Value = mToTime;
                if (IsUpdate)
                {
                    // This is appended after the closing parenthesis so it applies to the whole
                    // overlap test, and its parameter is added last to keep the positional order.
                    sb.Append(" and SrNo <> ? ");
                    mCmd1.Parameters.Add("@SrNo", System.Data.OleDb.OleDbType.Integer).Value = pSrNo;
                }

                mCmd1.CommandText = sb.ToString();

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {

                    if (dr.HasRows)
                    {
                        functionReturnValue = true;
                    }
                    dr.Close();
                }
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return true;
            }
            finally
            {
                if ((dr != null))
                {
                    if ((dr.IsClosed == false))
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the data for timesheet reminder mail. With IsCallForExtndtl false, it lists, for
        /// all active employees mapped to projects, sheets that ended unsubmitted and employees
        /// with no such timesheet master rows. With it true, it lists the active sheets one
        /// employee has not filled between their joining date and today. GetCommand and the
        /// StringBuilder run outside the try, so a failure there is thrown to the caller; later
        /// failures store the exception in ex and return null.
        /// </summary>
        public System.Data.DataSet TSDefaulterSheetDtlForEmail(bool IsCallForExtndtl, int EmpCode, string doJoin)
        {
            System.Data.DataSet dset = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            try
            {
                if (!IsCallForExtndtl)
                {

                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        // On Oracle the whole UNION is wrapped in a derived table, closed below
                        // with alias t, so that ORDER BY FromDt applies to the combined result.
                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" Select* from( ");
                            break;
                    }
                    // The first part takes sheets that have ended and have a TimeSheetMast row for
                    // the employee with SubmitToHOD1 = 0, tagged NotSubmitted. A row is kept only
                    // if DailyAtten shows one of the listed attendance types within that sheet's
                    // FromDt to ToDt.
                    sb.Append(" SELECT empinfo.emp_code, emp_name, emp_t_code,email,TimeSheetdef.FromDt,TimeSheetdef.ToDt,TimeSheetdef.SheetDesc,TimeSheetDef.SheetId,SubmitToHOD1,'NotSubmitted' as TStatus ");
                    sb.Append(" ,empinfo.do_join ");
                    sb.Append(" FROM TimeSheetDef ");
                    sb.Append(" LEFT JOIN TimeSheetMast on TimeSheetMast.SheetId = TimeSheetDef.SheetId  ");
                    sb.Append(" INNER JOIN empinfo ON TimeSheetMast.emp_code = empinfo.emp_code  ");
                    sb.Append(" INNER JOIN TimeSheetProjList ON TimeSheetProjList.emp_code = empinfo.emp_code ");
                    sb.Append(" INNER JOIN EmpUserLogin on empinfo.emp_code=EmpUserLogin.emp_code INNER JOIN EmpGroup ");
                    sb.Append(" ON EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID INNER JOIN TimeSheetProjListView ");
                    sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId And EmpUserLogin.Emp_Code=TimeSheetProjListView.Emp_Code ");
                    sb.Append(" WHERE EmpStatus = 'A' and SubmitToHOD1 = 0 and todt < ? AND TimeSheetdef.IsActive = 1 ");
                    sb.Append(" And empinfo.emp_code In ( Select emp_code From DailyAtten Where\t(DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+')  ");
                    sb.Append(" OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) AND Dailyatten.Dt>=TimeSheetDef.FromDt AND Dailyatten.Dt<=TimeSheetDef.ToDt )  ");
                    // SetEmployeeStatus_Paramwise receives the command and the builder by
                    // reference. It is called with the same arguments after each of the three
                    // SELECTs in the UNION.
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");

                    sb.Append(" UNION ");
                    
                    // The second part takes employees mapped to a project who have no
                    // TimeSheetMast row at all for any ended, active sheet with qualifying
                    // attendance, tagged NotFilled. The sheet columns are NULL because no single
                    // sheet is named, and UNION needs the same column count as the first part.
                    sb.Append(" SELECT empinfo.emp_code, emp_name, emp_t_code,email,Null,Null,Null,Null,Null,'NotFilled' as TStatus ");
                    sb.Append(" ,empinfo.do_join ");
                    sb.Append(" FROM empinfo  ");
                    sb.Append(" INNER JOIN TimeSheetProjList ON TimeSheetProjList.emp_code = empinfo.emp_code ");
                    sb.Append(" INNER JOIN EmpUserLogin on empinfo.emp_code=EmpUserLogin.emp_code INNER JOIN EmpGroup ");
                    sb.Append(" ON EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID INNER JOIN TimeSheetProjListView ");
                    sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId And EmpUserLogin.Emp_Code=TimeSheetProjListView.Emp_Code ");
                    sb.Append(" WHERE EmpStatus = 'A' and empinfo.emp_code not in (Select Emp_code from TimeSheetMast  ");
                    sb.Append(" INNER JOIN TimeSheetDef ON TimeSheetMast.SheetId = TimeSheetDef.SheetId  ");
                    sb.Append(" WHERE todt < ? AND TimeSheetdef.IsActive = 1  ");
                    sb.Append(" And TimeSheetMast.emp_code In ( Select emp_code From DailyAtten Where\t(DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+')  ");
                    sb.Append(" OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) AND Dailyatten.Dt>=TimeSheetDef.FromDt AND Dailyatten.Dt<=TimeSheetDef.ToDt )  ");
                    sb.Append("  ) ");
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");

                    sb.Append(" UNION ");
                    // The third part looks only at unsubmitted masters: employees with no ended,
                    // active, qualifying sheet where SubmitToHOD1 = 0 are also tagged NotFilled.
                    // UNION drops rows that are identical to the second part, and one employee can
                    // still appear under both statuses.
                    sb.Append(" SELECT empinfo.emp_code, emp_name, emp_t_code,email,Null,Null,Null,Null,Null,'NotFilled' as TStatus ");
                    sb.Append(" ,empinfo.do_join ");

                    sb.Append(" FROM empinfo  ");
                    sb.Append(" INNER JOIN TimeSheetProjList ON TimeSheetProjList.emp_code = empinfo.emp_code ");
                    sb.Append(" INNER JOIN EmpUserLogin on empinfo.emp_code=EmpUserLogin.emp_code INNER JOIN EmpGroup ");
                    sb.Append(" ON EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID INNER JOIN TimeSheetProjListView ");
                    sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId And EmpUserLogin.Emp_Code=TimeSheetProjListView.Emp_Code ");
                    sb.Append(" WHERE EmpStatus = 'A' and empinfo.emp_code not in (Select Emp_code from TimeSheetMast  ");
                    sb.Append(" INNER JOIN TimeSheetDef ON TimeSheetMast.SheetId = TimeSheetDef.SheetId  ");
                    sb.Append(" WHERE todt < ? AND TimeSheetdef.IsActive = 1 AND TimeSheetMast.submittohod1 = 0 ");
                    sb.Append(" And TimeSheetMast.emp_code In ( Select emp_code From DailyAtten Where\t(DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+')  ");
                    sb.Append(" OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) AND Dailyatten.Dt>=TimeSheetDef.FromDt AND Dailyatten.Dt<=TimeSheetDef.ToDt )  ");
                    sb.Append(" ) ");
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");

                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" ) t ");
                            break;
                    }
                    sb.Append(" ORDER BY FromDt ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" OPTION (MAXRECURSION 0) ");
                            break;
                    }
                }
                else
                {
                    // Gives extended detail for one employee: active sheets that end before today
                    // and on or after the joining date, and whose SheetId has no TimeSheetMast row
                    // for that employee, ordered by start date.
                    sb.Append(" SELECT SheetId, FromDt, ToDt, SheetDesc,'NotFilled' as TStatus ");
                    sb.Append(" FROM TimeSheetDef ");
                    sb.Append(" WHERE SheetId NOT IN ( ");
                    sb.Append(" SELECT SheetId FROM TimeSheetMast ");
                    sb.Append(" INNER JOIN TimeSheetProjList ON TimeSheetProjList.emp_code = TimeSheetMast.emp_code  ");
                    sb.Append(" INNER JOIN Empinfo on TimeSheetMast.emp_code = Empinfo.emp_code ");
                    sb.Append(" WHERE TimeSheetMast.emp_code = ? ");
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");
                    
                    sb.Append(" ) ");
                    sb.Append(" AND ToDt < ? AND ToDt >= ? AND TimeSheetdef.IsActive = 1  ");
                    sb.Append(" ORDER BY TimeSheetdef.FromDt ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" OPTION (MAXRECURSION 0) ");
                            break;
                    }
                }
                mCmd1.CommandText = sb.ToString();

                if (!IsCallForExtndtl)
                {
                    // Every date bound here is DateTime.Now.Date. Because todt < ? is strict, a
                    // sheet whose ToDt is today is not yet counted as ended.
                    mCmd1.Parameters.Add("@todt1", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Date;
                    mCmd1.Parameters.Add("@ToDt2", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Date;
                    mCmd1.Parameters.Add("@ToDt3", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Date;
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                }
                else
                {
                    // The order follows the text: the employee code for TimeSheetMast.emp_code =
                    // ?, then the SetEmployeeStatus_Paramwise call with its extra argument, then
                    // today for ToDt < ? and the joining date for ToDt >= ?.
                    mCmd1.Parameters.Add("@empcode", System.Data.OleDb.OleDbType.Integer).Value = EmpCode;
                    TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                    mCmd1.Parameters.Add("@ToDt2", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Date;
                    // Convert.ToDateTime parses doJoin with the current culture. Unparsable text
                    // throws and ends in the catch, and a null string gives DateTime.MinValue,
                    // which leaves no lower bound.
                    mCmd1.Parameters.Add("@do_join2", System.Data.OleDb.OleDbType.DBDate).Value = Convert.ToDateTime(doJoin);
                }
                dset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dset;
            }
            catch (Exception ex)
            {
                // dset has not been assigned at this point, so callers receive null.
                this.ex = ex;
                return dset;
            }
        }
       
    }
}
