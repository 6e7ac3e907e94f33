/*
 * Builds and runs the employee-wise timesheet report queries and a few lookups, all as partial
 * methods of TimeSheet that share the mCmd1 command and the sb field assigned a new StringBuilder.
 * Each report follows the same path. It gets mCmd1 from BraneBex.GetCommand, resets the text and
 * parameters and appends a fixed SELECT with its joins. It then adds optional filters after a
 * neutral WHERE 1=1, lets GlobalFunctions.SetEmployeeStatus extend the command, appends ORDER BY
 * and runs it through objDB.ExecDataSet. Because every method overwrites the same shared fields,
 * calls must not overlap on one TimeSheet instance. Errors are swallowed and become null, 0 or
 * true, so callers can only detect failure from those return values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Web;
using System.Data.Common;
using WebConnection;
using TorriTix;
using PelriZa;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns one row per timesheet line from timesheetMastList, joined to its sheet
        /// definition, employee, project group, the employee's own group and the last workflow
        /// step. An empty string switches its filter off. Any exception returns null rather than an
        /// empty table, including a date string that Convert.ToDateTime cannot parse or a
        /// non-numeric sheet or project id.
        /// </summary>
        public DataTable TSEmpWiseDetailsReport(string mFilter, string mSheetId, string mProjectId, string mTSInvoicable, string mAppStatus, int mApproverEmpCode, string ActualFromDate = "", string ActualToDate = "", int mIsHOD = 0, string strEmpStatus = "")
        {
            try
            {
                DataTable mDtbl = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                // Parameters are cleared because mCmd1 is reused across methods. OleDb binds '?'
                // placeholders by position, not by name, so each Add below must stay in the same
                // order as its clause in the text.
                mCmd1.Parameters.Clear();

                sb.Append(" SELECT timesheetdef.SheetDesc, empinfo.emp_t_code, empinfo.emp_name, timesheetMastList.ActualDt, ");
                sb.Append(" timesheetMastList.FromTime, timesheetMastList.ToTime, ");
                sb.Append(" timesheetMastList.workHrs, EmpGroup.GroupName, timesheetMast.AppStatus, ");
                sb.Append(" timesheetMastList.TsRemark, timesheetMastList.Invoiceable,EmpInfo.dept ");
                sb.Append(" ,Itemval ");
                sb.Append(" ,EmpGroup.GroupAlias,EmpGroup.GroupAccNo1,EmpGroup.GroupAccNo2,EmpGroup.GroupAccNo3,EmpGroup.GroupAccNo4,EmpGroup.GroupAccNo5 ");
                // Rejected sheets ('R') show the master's own Remark. Every other status shows the
                // approver feedback from the latest workflow log row, or NULL when there is none.
                sb.Append(" , Case When timesheetMast.AppStatus = 'R' Then timesheetMast.Remark Else workflow_log.Feedback_Apr End as ManagerRemark ");
                sb.Append(" ,EmpinfoApprover.emp_t_code As ApproverTCode ,EmpinfoApprover.emp_name As ApproverName ");
                sb.Append(" , EmpGroup1.GroupName As EmployeeGroup");   // For Time Seet By Employee Group
                sb.Append(" FROM timesheetMast INNER JOIN timesheetdef ");
                sb.Append(" ON timesheetMast.sheetId=timesheetdef.sheetId INNER JOIN empinfo ");
                sb.Append(" ON timesheetMast.emp_code =empinfo.emp_code INNER JOIN timesheetMastList ");
                sb.Append(" ON timesheetMastList.SheetMastID=timesheetMast.SheetMastID INNER JOIN EmpGroup ");
                sb.Append(" ON timesheetMastList.ProjId= EmpGroup.GroupID ");
                sb.Append(" Left JOIN EmpGroup EmpGroup1  ON empinfo.GroupId= EmpGroup1.GroupID  ");
                // Left joins keep sheets that have no workflow record, and their approver and
                // remark columns come back NULL. The module condition sits in the ON clause rather
                // than in WHERE, so it does not turn the left join into an inner one.
                sb.Append(" Left JOIN workflowmaxstagelist  ON workflowmaxstagelist.app_id=timesheetMast.SheetMastID  ");

                // The TimeSheet module enum is converted to its number and written straight into
                // the text. It limits the workflow join to timesheet records, and the HOD subquery
                // below uses the same number.
                sb.Append(" AND workflowmaxstagelist.WorkModule_ID = " + Convert.ToUInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet));

                // Matching maxstage to w_stage pairs each sheet with the log entry of the highest
                // stage reached, not with every stage's entry. The last left join then names the
                // employee recorded as the actual approver at that stage.
                sb.Append(" Left JOIN workflow_log  ON workflow_log.app_id=workflowmaxstagelist.app_id AND maxstage=w_stage   ");
                sb.Append(" And workflow_log.workmodule_id=workflowmaxstagelist.workmodule_id    ");
                sb.Append(" Left JOIN empinfo EmpinfoApprover  ON EmpinfoApprover.emp_code=workflow_log.Apr_Emp_Code_Actual  ");

                // WHERE 1=1 is always true, so every optional filter below can begin with AND
                // whichever of them are present.
                sb.Append(" WHERE 1=1 ");

                // HOD mode keeps only employees for whom mApproverEmpCode is an approver above
                // level 1 in the timesheet workflow rules. mApproverEmpCode is an int, so it is
                // concatenated directly rather than bound as a parameter.
                if(mIsHOD ==1)
                    {
                    sb.Append(" AND empinfo.emp_code IN (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = " + Convert.ToUInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet));
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = " + mApproverEmpCode);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }

                // mSheetId stays a string and is given to an Integer parameter as-is. The provider
                // converts it when the command runs, so a non-numeric value fails at execution and
                // the method returns null.
                if (mSheetId != "")
                {
                    sb.Append(" AND timesheetdef.SheetId= ? ");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = mSheetId;
                }

                if (mProjectId != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupId= ? ");
                    mCmd1.Parameters.Add("@GroupID", OleDbType.Integer);
                    mCmd1.Parameters["@GroupID"].Value = mProjectId;
                }
                if (mTSInvoicable != string.Empty)
                {
                    sb.Append(" AND timesheetMastList.Invoiceable= ? ");
                    mCmd1.Parameters.Add("@Invoiceable", OleDbType.VarChar);
                    mCmd1.Parameters["@Invoiceable"].Value = mTSInvoicable;
                }
                if (mAppStatus != string.Empty)
                {
                    sb.Append(" AND timesheetMast.AppStatus= ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = mAppStatus;
                }

                // The date range applies only when both bounds are non-empty, and both bounds are
                // inclusive. With one bound missing, no date filter is added at all rather than an
                // open-ended one.
                if (ActualFromDate != "" && ActualToDate != "")
                {
                    sb.Append(" AND timesheetMastList.ActualDt >= ? AND timesheetMastList.ActualDt <= ? ");
                    mCmd1.Parameters.Add("@ActualFromDate", OleDbType.DBDate).Value = Convert.ToDateTime(ActualFromDate);
                    mCmd1.Parameters.Add("@ActualToDate", OleDbType.DBDate).Value = Convert.ToDateTime(ActualToDate);
                }
                // mFilter is appended verbatim as SQL text, so it must begin with its own
                // connector such as AND. It must also add no '?' placeholder, because no parameter
                // is added for it.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                // SetEmployeeStatus is passed the command, the text and strEmpStatus by reference
                // after the last filter and before ORDER BY. Anything it adds therefore lands
                // inside the WHERE clause and after all the parameters above.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Ordering by sheet, employee name, date and then start time keeps each employee's
                // lines together and in time order within each sheet.
                sb.Append(" ORDER BY timesheetdef.SheetDesc, empinfo.emp_name, timesheetMastList.ActualDt, timesheetMastList.FromTime ");
                mCmd1.CommandText = sb.ToString();
                mDtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                return mDtbl;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Summary variant that reads DayWisePropSum instead of timesheetMastList, giving one row
        /// per sheet, employee, project and TransDate with DayFactor in place of hours. The
        /// ActualDt and workHrs aliases give these fields the same column names as
        /// TSEmpWiseDetailsReport. There is no invoiceable or date filter, and it returns null on
        /// any error.
        /// </summary>
        public DataTable TSEmpWiseSummaryReport(string mFilter, string mSheetId, string mProjectId, string mAppStatus, int mApproverEmpCode, int mIsHOD = 0, string strEmpStatus = "")
        {
            try
            {
                DataTable mDtbl = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                mCmd1.Parameters.Clear();

                sb.Append(" SELECT timesheetdef.SheetDesc, empinfo.emp_t_code, empinfo.emp_name, DayWisePropSum.TransDate as ActualDt, ");
                sb.Append(" DayWisePropSum.DayFactor as workHrs, EmpGroup.GroupName, timesheetMast.AppStatus, EmpInfo.dept ");
                sb.Append(" ,EmpGroup.GroupAlias,EmpGroup.GroupAccNo1,EmpGroup.GroupAccNo2,EmpGroup.GroupAccNo3,EmpGroup.GroupAccNo4,EmpGroup.GroupAccNo5 ");
                sb.Append(" , Case When timesheetMast.AppStatus = 'R' Then timesheetMast.Remark Else workflow_log.Feedback_Apr End as ManagerRemark ");
                sb.Append(" ,EmpinfoApprover.emp_t_code As ApproverTCode ,EmpinfoApprover.emp_name As ApproverName ");
                sb.Append(" , EmpGroup1.GroupName As EmployeeGroup");   // For Time Seet By Employee Group
                sb.Append(" FROM timesheetMast INNER JOIN timesheetdef ");
                sb.Append(" ON timesheetMast.sheetId=timesheetdef.sheetId INNER JOIN empinfo ");
                sb.Append(" ON timesheetMast.emp_code =empinfo.emp_code INNER JOIN DayWisePropSum ");
                sb.Append(" ON DayWisePropSum.SheetMastID=timesheetMast.SheetMastID INNER JOIN EmpGroup ");
                // DayWisePropSum.MasterVal is matched to EmpGroup.GroupID, so the project filter
                // below selects summary rows through that column.
                sb.Append(" ON DayWisePropSum.MasterVal= EmpGroup.GroupID ");
                sb.Append(" Left JOIN EmpGroup EmpGroup1  ON empinfo.GroupId= EmpGroup1.GroupID  ");
                sb.Append(" Left JOIN workflowmaxstagelist  ON workflowmaxstagelist.app_id=timesheetMast.SheetMastID  ");

                sb.Append(" AND workflowmaxstagelist.WorkModule_ID = " + Convert.ToUInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet));

                sb.Append(" Left JOIN workflow_log  ON workflow_log.app_id=workflowmaxstagelist.app_id AND maxstage=w_stage   ");
                sb.Append(" And workflow_log.workmodule_id=workflowmaxstagelist.workmodule_id    ");
                sb.Append(" Left JOIN empinfo EmpinfoApprover  ON EmpinfoApprover.emp_code=workflow_log.Apr_Emp_Code_Actual  ");
                sb.Append(" WHERE 1=1 ");

                // Same HOD restriction as the detail report, built with the same module number and
                // an approver level above 1.
                if (mIsHOD == 1)
                {
                    sb.Append(" AND empinfo.emp_code IN (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = " + Convert.ToUInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet));
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = " + mApproverEmpCode);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }

                if (mSheetId != "")
                {
                    sb.Append(" AND timesheetdef.SheetId= ? ");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = mSheetId;
                }

                if (mProjectId != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupId= ? ");
                    mCmd1.Parameters.Add("@GroupID", OleDbType.Integer);
                    mCmd1.Parameters["@GroupID"].Value = mProjectId;
                }
                if (mAppStatus != string.Empty)
                {
                    sb.Append(" AND timesheetMast.AppStatus= ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = mAppStatus;
                }
                // mFilter is raw SQL text with the same rules as in the detail report: it needs a
                // leading connector and must have no '?' placeholders.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                
                
                // This condition is appended after every optional filter, so it always applies.
                // Days whose DayFactor is 0 or negative are dropped, while 0.25 is kept.
                sb.Append(" And DayWisePropSum.DayFactor > 0 ");
                
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // The summary has no FromTime, so ordering stops at TransDate.
                sb.Append(" ORDER BY timesheetdef.SheetDesc, empinfo.emp_name, DayWisePropSum.TransDate");
                mCmd1.CommandText = sb.ToString();
                mDtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDtbl;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Slimmer detail report that returns employee code and name, EffectiveDt, GroupAccNo1 to
        /// GroupAccNo3, the line remark, hours and the master Remark. It uses inner joins only, so
        /// no approver columns appear and lines without a project group are dropped. Its date range
        /// filters EffectiveDt rather than ActualDt.
        /// </summary>
        public DataTable TSEmpWiseDetailsReport2(string mFilter, string mSheetId, int mApproverEmpCode, string strFromDt, string strToDt, int mIsHOD = 0, string strEmpStatus = "", string strAppStatus = "")
        {
            try
            {
                DataTable mDtbl = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                mCmd1.Parameters.Clear();

                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, timesheetMastList.EffectiveDt, ");
                sb.Append(" EmpGroup.GroupAccNo1, EmpGroup.GroupAccNo2, EmpGroup.GroupAccNo3, ");
                sb.Append(" timesheetMastList.TsRemark, timesheetMastList.workHrs,timesheetMast.Remark ");


                sb.Append(" FROM timesheetMast INNER JOIN timesheetdef ");
                sb.Append(" ON timesheetMast.sheetId=timesheetdef.sheetId INNER JOIN empinfo ");
                sb.Append(" ON timesheetMast.emp_code =empinfo.emp_code INNER JOIN timesheetMastList ");
                sb.Append(" ON timesheetMastList.SheetMastID=timesheetMast.SheetMastID INNER JOIN EmpGroup ");
                sb.Append(" ON timesheetMastList.ProjId= EmpGroup.GroupID ");

                // The extra 1=1 terms are always true and do not change the result. Filters below
                // still start with AND.
                sb.Append(" WHERE 1=1  AND  1=1  AND  1=1 ");

                if (mIsHOD == 1)
                {
                    sb.Append(" AND empinfo.emp_code IN (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = " + Convert.ToUInt32(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet));
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = " + mApproverEmpCode);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }
                if (mSheetId != "")
                {
                    sb.Append(" AND timesheetdef.SheetId= ? ");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = mSheetId;
                }
                // Here mFilter goes in before the date clause. The '?' order is therefore SheetId,
                // then the two dates, then AppStatus, matching the order the parameters are added.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                if (strFromDt != "" && strToDt != "")
                {
                    sb.Append(" and timesheetMastList.EffectiveDt >= ? and timesheetMastList.EffectiveDt <= ? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(strFromDt);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(strToDt);
                }
                // The status filter is applied only when a status is given. With an empty
                // strAppStatus, rows of every approval status are returned.
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" ORDER BY empinfo.emp_name, timesheetMastList.EffectiveDt ");
                mCmd1.CommandText = sb.ToString();
                mDtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return mDtbl;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a DataSet of six tables. Tables 0–4 hold the distinct non-empty values of
        /// GroupAccNo1 to GroupAccNo5, each sorted and named after its column, and table 5 holds
        /// ProjectDept rows. A non-empty pGroupIds is placed verbatim inside IN ( ), so "3,7"
        /// yields GroupId IN ( 3,7). Any failure discards the whole set and returns null, even if
        /// some tables were already added.
        /// </summary>
        public DataSet GetGroupAccNoList(string pGroupIds, int mProjectDeptID = 0, string mfilter = "")
        {
            sb = new System.Text.StringBuilder();
            DataSet mDSet = null;
            DataTable mDtbl = null, mDtbl1 = null, mDtbl2 = null, mDtbl3 = null, mDtbl4 = null, mDtbl5 = null;
            try
            {
                mDSet = new DataSet();
                BraneBex.GetCommand(ref mCmd1);

                //GroupAccNo1
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT DISTINCT GroupAccNo1  FROM empgroup  ");
                // The inner join on ProjectDeptID can produce one row per matching login, which
                // DISTINCT collapses to one row per account value. Groups whose department has no
                // EmpUserLogin row are left out entirely.
                sb.Append(" Inner Join EmpUserLogin  on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" where GroupAccNo1 IS NOT NULL ");

                // SQL Server and MySQL also exclude empty strings. Other database types get only
                // the IS NOT NULL test, and Oracle already stores an empty string as NULL.
                switch (BraneBex.GDatabaseType)
                {

                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND GroupAccNo1 <> '' ");
                        break;

                }
                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    sb.Append(pGroupIds);
                    sb.Append(")");
                }
                // mfilter is appended only together with the department condition. When
                // mProjectDeptID is 0 or negative, mfilter is ignored.
                if (mProjectDeptID > 0)
                {
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                    sb.Append(mfilter);
                }
                sb.Append(" ORDER BY GroupAccNo1 ");

                mCmd1.CommandText = sb.ToString();
                mDtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // Naming each table lets callers fetch a list by column name instead of by
                // position in the set.
                mDtbl.TableName = "GroupAccNo1";
                mDSet.Tables.Add(mDtbl);

                //GroupAccNo2
                sb.Remove(0, sb.Length);
                // Same query shape as the GroupAccNo1 block, repeated for GroupAccNo2. The five
                // blocks differ only in the column and table name, so a filter change has to be
                // made in all five to keep the lists consistent.
                sb.Append(" SELECT DISTINCT GroupAccNo2  FROM empgroup ");
                sb.Append(" Inner Join EmpUserLogin on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" where GroupAccNo2 IS NOT NULL  ");

                switch (BraneBex.GDatabaseType)
                {

                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND GroupAccNo2 <> '' ");
                        break;

                }
                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    sb.Append(pGroupIds);
                    sb.Append(")");
                }
                if (mProjectDeptID > 0)
                {
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                    sb.Append(mfilter);
                }
                sb.Append(" ORDER BY GroupAccNo2 ");

                mCmd1.CommandText = sb.ToString();
                mDtbl1 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                mDtbl1.TableName = "GroupAccNo2";
                mDSet.Tables.Add(mDtbl1);

                //GroupAccNo3
                sb.Remove(0, sb.Length);
                // Third of the five account-number lists. Its filters mirror the blocks above.
                sb.Append(" SELECT DISTINCT GroupAccNo3  FROM empgroup ");
                sb.Append(" Inner Join EmpUserLogin on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" where GroupAccNo3 IS NOT NULL ");

                switch (BraneBex.GDatabaseType)
                {

                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND GroupAccNo3 <> '' ");
                        break;

                }
                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    sb.Append(pGroupIds);
                    sb.Append(")");
                }
                if (mProjectDeptID > 0)
                {
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                    sb.Append(mfilter);
                }
                sb.Append(" ORDER BY GroupAccNo3 ");

                mCmd1.CommandText = sb.ToString();
                mDtbl2 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                mDtbl2.TableName = "GroupAccNo3";
                mDSet.Tables.Add(mDtbl2);

                //GroupAccNo4
                sb.Remove(0, sb.Length);
                // Fourth account-number list, with the same join, empty-string rule and filters.
                sb.Append(" SELECT DISTINCT GroupAccNo4  FROM empgroup ");
                sb.Append(" Inner Join EmpUserLogin on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" where GroupAccNo4 IS NOT NULL ");

                switch (BraneBex.GDatabaseType)
                {

                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND GroupAccNo4 <> '' ");
                        break;

                }
                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    sb.Append(pGroupIds);
                    sb.Append(")");
                }
                if (mProjectDeptID > 0)
                {
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                    sb.Append(mfilter);
                }
                sb.Append(" ORDER BY GroupAccNo4 ");

                mCmd1.CommandText = sb.ToString();
                mDtbl3 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                mDtbl3.TableName = "GroupAccNo4";
                mDSet.Tables.Add(mDtbl3);

                //GroupAccNo5
                sb.Remove(0, sb.Length);
                // Last account-number list, filling the table at index 4 of the set.
                sb.Append(" SELECT DISTINCT GroupAccNo5  FROM empgroup ");
                sb.Append(" Inner Join EmpUserLogin  on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" where GroupAccNo5 IS NOT NULL  ");

                switch (BraneBex.GDatabaseType)
                {

                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND GroupAccNo5 <> '' ");
                        break;

                }
                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    sb.Append(pGroupIds);
                    sb.Append(")");
                }
                if (mProjectDeptID > 0)
                {
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                    sb.Append(mfilter);
                }
                sb.Append(" ORDER BY GroupAccNo5 ");

                mCmd1.CommandText = sb.ToString();
                mDtbl4 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                mDtbl4.TableName = "GroupAccNo5";
                mDSet.Tables.Add(mDtbl4);

                // ProjectDept
                sb.Remove(0, sb.Length);
                // The ProjectDept list is not joined to groups or logins, and mfilter is not
                // applied here. Without a department id it returns every department, and with one
                // it returns at most that department.
                sb.Append(" SELECT ProjectDeptID, ProjectDeptName FROM ProjectDept ");
                if (mProjectDeptID > 0)
                {
                    sb.Append(" Where ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                }
                sb.Append(" ORDER BY ProjectDeptName ");

                mCmd1.CommandText = sb.ToString();
                mDtbl5 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                mDtbl5.TableName = "ProjectDept";
                mDSet.Tables.Add(mDtbl5);

            }
            catch (Exception)
            {
                mDSet = null;
            }

            return mDSet;
        }

        /// <summary>
        /// Counts the distinct TransDate values for one employee and sheet within the inclusive
        /// range whose DayFactor total is above zero. For example, rows on the 1st (0.5 and 0.5),
        /// the 2nd (0) and the 3rd (1) group into sums of 1, 0 and 1. HAVING keeps two dates, so
        /// the result is 2.
        /// </summary>
        public int GetFieldDaysCount(int mEmpCode, string mFromTransDate, string mToTransDate, int mSheetMastId)
        {
            DataTable mDtbl = new DataTable();
            int FieldCount = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT TransDate FROM DayWisePropSum WHERE empcode = ? ");
                sb.Append(" AND TransDate >= ? AND TransDate <= ? AND SheetMastId = ? ");
                sb.Append(" GROUP BY TransDate HAVING SUM(DayFactor) > 0  ");
                mCmd1.CommandText = sb.ToString();
                // Parameters are added in placeholder order: empcode, from date, to date,
                // SheetMastId. The names are ignored in binding.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters["@empcode"].Value = mEmpCode;

                mCmd1.Parameters.Add("@TransDate1", OleDbType.DBDate);
                mCmd1.Parameters["@TransDate1"].Value = Convert.ToDateTime(mFromTransDate);

                mCmd1.Parameters.Add("@TransDate2", OleDbType.DBDate);
                mCmd1.Parameters["@TransDate2"].Value = Convert.ToDateTime(mToTransDate);

                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = mSheetMastId;

                mDtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                // A null or empty table leaves the count at 0. Since parse and query errors also
                // return 0, callers cannot tell an error from a range with no counted days.
                if (mDtbl != null)
                {
                    if (mDtbl.Rows.Count > 0)
                    { FieldCount = mDtbl.Rows.Count; }
                }

                return FieldCount;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Resolves a project name and an employee ticket code. It returns the project's GroupId
        /// only when TimesheetProjList lists that project for the employee, and 0 otherwise.
        /// emp_code receives the employee's code when found. If emp_t_code is unknown, emp_code
        /// keeps the caller's value, and that value is used in the membership check.
        /// </summary>
        public int ValidateProjNameEmpCode(string mProjectname, string mEmp_t_Code, ref int emp_code)
        {
            DbDataReader dtrdr = null;
            DataTable mDtbl = new DataTable();
            int GroupId = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                // Only the first row read is used, so duplicate group names resolve to whichever
                // row the database returns first.
                sb.Append(" SELECT groupid FROM empgroup WHERE groupname= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@groupname", OleDbType.VarChar);
                mCmd1.Parameters["@groupname"].Value = mProjectname;
                dtrdr = objDB.ExecReader (mCmd1.CommandText,mCmd1.Parameters);
                if (dtrdr != null)
                {
                    if (dtrdr.HasRows)
                    {
                        if (dtrdr.Read())
                        {
                            GroupId = Convert.ToInt32(dtrdr["groupid"]);
                        }
                    }
                    // The reader is closed before mCmd1 is reused for the next query. The finally
                    // block covers the case where an exception skips this line.
                    dtrdr.Close();
                }

                sb.Clear();
                sb.Append(" SELECT emp_code FROM empinfo WHERE emp_t_code= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_t_code", OleDbType.VarChar);
                mCmd1.Parameters["@emp_t_code"].Value = mEmp_t_Code;
                dtrdr = objDB.ExecReader (mCmd1.CommandText,mCmd1.Parameters);
                if (dtrdr != null)
                {
                    if (dtrdr.HasRows)
                    {
                        if (dtrdr.Read())
                        {
                            emp_code = Convert.ToInt32(dtrdr["emp_code"]);
                        }
                    }
                    dtrdr.Close();
                }
                // When no group matches the name, the membership query is skipped and 0 is
                // returned, though emp_code may already have been set.
                if (GroupId != 0)
                {
                    sb.Clear();
                    sb.Append(" SELECT emp_code, ProjectIds ");
                    sb.Append(" FROM TimesheetProjList ");
                    sb.Append(" WHERE 1=1 ");
                    // Wrapping ProjectIds in commas makes LIKE match whole ids only. For GroupId
                    // 12, ',5,12,30,' matches '%,12,%' but ',5,112,' does not. Each branch uses
                    // that database's string concatenation. For any other database type no clause
                    // is added, and any TimesheetProjList row for the employee counts as
                    // membership.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:  //SQL Server
                            sb.Append(" AND ',' + ProjectIds + ',' like '%," + GroupId + ",%' ");
                            break;
                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:  //MySqlDB
                            sb.Append(" AND Concat(',' , ProjectIds , ',') like '%," + GroupId + ",%' ");
                            break;
                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:  //Oracle
                            sb.Append(" AND ',' || ProjectIds || ',' like '%," + GroupId + ",%' ");
                            break;
                    }
                    // The employee condition is bound as the only '?' parameter. GroupId is an int
                    // and is concatenated directly into the LIKE pattern above.
                    sb.Append(" AND emp_code = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mDtbl =TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet (mCmd1.CommandText,mCmd1.Parameters));
                    if (mDtbl != null)
                    {
                        if (mDtbl.Rows.Count > 0)
                        { return GroupId; }
                        else
                        { GroupId = 0; }
                    }
                }
                return GroupId;
            }
            catch (Exception)
            {
                // Errors return 0, the same as a failed lookup, and emp_code may already hold a
                // value written before the error.
                return 0;
            }
            finally
            {
                if (dtrdr != null)
                {
                    if (!dtrdr.IsClosed) dtrdr.Close();
                }
            }
        }
        /// <summary>
        /// Reports whether any TimeSheetMast row exists for this sheet definition and employee.
        /// Checking HasRows is enough, so no row is read.
        /// </summary>
        public bool CheckTimeSheetEntryExists(int mSheetID, int mEmp_Code)
        {
            DbDataReader dtrdr = null;
            try
            {

                bool blnTimesheetexists = false;
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT SheetMastId,Sheetid FROM TimeSheetMast ");
                sb.Append(" WHERE Sheetid= ? AND emp_code= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Sheetid", OleDbType.Integer).Value = mSheetID;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;
                dtrdr = objDB.ExecReader (mCmd1.CommandText,mCmd1.Parameters);
                if (dtrdr != null)
                {
                    if (dtrdr.HasRows)
                    {
                        blnTimesheetexists = true;
                    }
                    dtrdr.Close();
                }
                // If the reader is null, the flag stays false and the method reports that no entry
                // exists.
                return blnTimesheetexists;
            }
            catch (Exception ex)
            {
                // On error the exception is assigned to this.ex and true is returned, so a failed
                // check reads the same as an existing entry.
                this.ex = ex;
                return true;
            }
            finally
            {
                // Runs on every path and closes a reader that an exception left open. The IsClosed
                // test avoids a second Close after the normal path already closed it.
                if (dtrdr != null)
                {
                    if (!dtrdr.IsClosed)
                    {
                        dtrdr.Close();
                    }
                }
            }
        }
    }
}
