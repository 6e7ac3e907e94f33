/*
 * Builds and runs the SQL behind the timesheet project (group) and employee pickers: paged and
 * unpaged group lists, matching record counts, employees by project department, sheet status
 * counts and lists of timesheet entries. Every method rebuilds the shared builder `sb` and, where
 * it runs a query directly, the shared command `mCmd1`. Queries run through `objDB`, either bound
 * into a caller's `SqlDataSource` or read into a `DataTable` or reader. `MasterName`, `MasterId`
 * and `MasterTable` come from the class and choose columns and filters. Placeholders are
 * positional `?` marks, so parameters must be added in the same order as their marks appear in the
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WebConnection;
using System.Data;
using TorriTix;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using PelriZa;
using System.Data.Common;
using HRUserSetup;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Fills the caller's data source with one page of distinct groups for timesheet entry,
        /// labelled with the captions set up in `PayslipUserSetUp`. Filters on department, project
        /// list, group accounting values, active flag and, when `IsCallFromTsEntry` is true, the
        /// projects assigned to `Empcode`. A non-empty `IsSearch` returns every matching row
        /// instead of a page. On any exception the method returns without signalling, and
        /// `SelectParameters` may already have been cleared.
        /// </summary>
        public void getTSEntryProject(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProjfilter, string pDefaultServerTimeMode, string G1, string G2, string G3, string G4, string G5, string pShowActiveProject, string strPageSize, string strPageIndex, string strFilterCondi, string IsSearch, bool IsCallFromTsEntry = false, string Empcode = "")
        {
            try
            {
                // The result chooses how the assigned projects are joined on SQL Server: true
                // splits the stored `ProjectIds` text in place, false joins the
                // `TimeSheetProjListView` view.
                bool AtParanLevelIssue = IScompatible();
                PayslipUserSetUp objPayslipUserSetUp = new PayslipUserSetUp(mProvider);
                // Loads the timesheet settings so the caption properties read below are filled
                // before they are used as column aliases.
                objPayslipUserSetUp.GetTimeSheetSett();

                sb = new StringBuilder();
                // Parameters are cleared first because the data source may arrive with parameters
                // from an earlier call, and stale ones would shift every positional `?`.
                mSqlDataSource.SelectParameters.Clear();
                sb.Append(" Select Distinct ");
                // The caption becomes a quoted column alias, so the grid header shows the
                // configured text; a blank or null caption falls back to `MasterName`.
                sb.Append(" MasterName As \"");
                if (Convert.ToString(objPayslipUserSetUp.TSGrpCaption ?? "").Trim() != string.Empty)
                {
                    sb.Append(objPayslipUserSetUp.TSGrpCaption);
                }
                else
                    sb.Append("MasterName");
                sb.Append("\", MasterId");
                //for group accounting field
                if (MasterName.ToLower() == "empgroup.groupname")
                {
                    // Group accounting columns exist only on `EmpGroup`, so they are selected,
                    // with their captions or `Group1` to `Group5`, only when the master is the
                    // group name.
                    sb.Append(", GroupAccNo1 As \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc1Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc1Caption);
                    }
                    else
                        sb.Append("Group1");
                    sb.Append("\", GroupAccNo2 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc2Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc2Caption);
                    }
                    else
                        sb.Append("Group2");
                    sb.Append("\", GroupAccNo3 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc3Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc3Caption);
                    }
                    else
                        sb.Append("Group3");
                    sb.Append("\", GroupAccNo4 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc4Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc4Caption);
                    }
                    else
                        sb.Append("Group4");
                    sb.Append("\", GroupAccNo5 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc5Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc5Caption);
                    }
                    else
                        sb.Append("Group5");
                    sb.Append("\"");
                }
                // The inner query numbers the rows and the outer query applies DISTINCT, the
                // paging window and the final order.
                sb.Append(" FROM (");
                sb.Append(" SELECT " + MasterName + " as MasterName, " + MasterId + " as MasterId");
                //for group accounting field
                if (MasterName.ToLower() == "empgroup.groupname")
                {
                    sb.Append(", EmpGroup.GroupAccNo1, EmpGroup.GroupAccNo2, EmpGroup.GroupAccNo3   ");
                    sb.Append(", EmpGroup.GroupAccNo4, EmpGroup.GroupAccNo5 ");
                }
                // Rows are numbered by `GroupName` before paging, so page boundaries follow group
                // name order.
                sb.Append(" , ROW_NUMBER() OVER (ORDER BY GroupName) as RowIndex ");
                sb.Append(" FROM " + MasterTable);
                // Fetch projects from TimeSheetProjListView at Tsentry calling time 
                if (IsCallFromTsEntry)
                {
                    if (WebConnection.BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                    {
                        if (AtParanLevelIssue) // Get Projects From TimeSheetProjList table 
                        {
                            // Wrapping `ProjectIds` in `STRING_SPLIT` turns a stored list such as
                            // `3,5,12` into three rows, and joining them to `GroupId` keeps only
                            // groups 3, 5 and 12. This `?` comes first in the text, so `@Emp_Code`
                            // is added here, before any WHERE parameter.
                            sb.Append(" inner join (SELECT value AS ProjectId FROM STRING_SPLIT((SELECT ProjectIds FROM  TimeSheetProjList WHERE Emp_Code=?), ',')) A On A.ProjectId = EmpGroup.GroupId   ");
                            mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Empcode);
                        }
                        else
                            sb.Append(" inner join TimeSheetProjListView on EmpGroup.GroupId = TimeSheetProjListView.ProjectId   ");
                    }
                    else
                        sb.Append(" inner join TimeSheetProjListView on EmpGroup.GroupId = TimeSheetProjListView.ProjectId   ");
                }

                // `1=1` lets every later condition start with AND, whichever ones are present.
                sb.Append(" WHERE 1=1 ");
                if (MasterTable.ToLower() == "empgroup")
                {
                    // Keeps groups whose department appears in `EmpUserLogin`. With a blank
                    // `Empcode` the subquery has no WHERE, so every department found in
                    // `EmpUserLogin` qualifies.
                    sb.Append(" and EmpGroup.ProjectDeptID in (select ProjectDeptID from EmpUserLogin ");
                    if (Empcode.Trim() != "")
                    {
                        sb.Append(" WHERE ");
                        sb.Append(" EmpUserLogin.Emp_Code = ? ");
                        mSqlDataSource.SelectParameters.Add("@Emp_Code2", DbType.Int32, Empcode);
                    }
                    sb.Append(" ) ");
                }
                // `mProjfilter` is a ready-made list of ids placed inside `IN ( )` as written, for
                // example `4,9` gives `MasterId IN ( 4,9 )`.
                if (mProjfilter.Trim() != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(MasterId);
                    sb.Append(" IN ( ");
                    sb.Append(mProjfilter);
                    sb.Append(" ) ");
                }

                // Fetch projects from TimeSheetProjListView at Tsentry calling time 
                if (IsCallFromTsEntry)
                {
                    // The view path filters the view by employee here in WHERE. The split path
                    // already bound the employee inside the join, so it adds nothing more.
                    if (WebConnection.BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                    {
                        if (AtParanLevelIssue == false)  // Get Projects From TimeSheetProjList table 
                        {
                            sb.Append(" AND ");
                            sb.Append(" TimeSheetProjListView.Emp_Code = ? ");
                            mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Empcode);
                        }
                    }
                    else
                    {
                        sb.Append(" AND ");
                        sb.Append(" TimeSheetProjListView.Emp_Code = ? ");
                        mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Empcode);
                    }
                }
                // Appended directly after the previous condition, so the caller's text must start
                // with its own connector such as AND.
                sb.Append(strFilterCondi);
                // Lower-case qualifier for the accounting columns; each non-empty `G1` to `G5`
                // adds one equality test and one string parameter, in order.
                string tablename = "empgroup";
                if (G1 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(tablename + "" + ".GroupAccNo1 = ? ");
                    mSqlDataSource.SelectParameters.Add("@G1", DbType.String, G1);
                }
                if (G2 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(tablename + "" + ".GroupAccNo2 = ? ");
                    mSqlDataSource.SelectParameters.Add("@G2", DbType.String, G2);
                }
                if (G3 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(tablename + "" + ".GroupAccNo3 = ? ");
                    mSqlDataSource.SelectParameters.Add("@G3", DbType.String, G3);
                }
                if (G4 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(tablename + "" + ".GroupAccNo4 = ? ");
                    mSqlDataSource.SelectParameters.Add("@G4", DbType.String, G4);
                }
                if (G5 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(tablename + "" + ".GroupAccNo5 = ? ");
                    mSqlDataSource.SelectParameters.Add("@G5", DbType.String, G5);
                }
                // The active flag is tested only for the group master, because `IsActive` is read
                // from `empgroup`.
                if (pShowActiveProject == "Y" && MasterName.ToLower() == "empgroup.groupname")
                {
                    sb.Append(" AND empgroup.IsActive = 1 ");
                }
                sb.Append(" ) a ");
                // Page window: with page index 2 and page size 10 the text reads `RowIndex > 2 *
                // 10 and RowIndex <= ( 2 + 1) * 10`, which gives rows 21 to 30. `Conversion.Val`
                // turns non-numeric text into 0, so a bad index gives the first page and a bad
                // size gives no rows.
                if (IsSearch == "")
                {
                    sb.Append("  WHERE RowIndex > ");
                    sb.Append(Convert.ToInt32(Conversion.Val(strPageIndex)));
                    sb.Append(" * ");
                    sb.Append(Convert.ToInt32(Conversion.Val(strPageSize)));
                    sb.Append(" and RowIndex <= ( ");
                    sb.Append(Convert.ToInt32(Conversion.Val(strPageIndex)));
                    sb.Append(" + 1) *  ");
                    sb.Append(Convert.ToInt32(Conversion.Val(strPageSize)));
                }
                sb.Append(" ORDER BY MasterName");

                if (IsCallFromTsEntry)
                {
                    int DatabaseType = WebConnection.BraneBex.GDatabaseType;
                    switch (DatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                            // Added only for timesheet entry calls on SQL Server; other database
                            // types get no hint.
                            sb.Append(" OPTION (MAXRECURSION 0)  ");
                            break;
                    }
                }

                // The finished text, provider and connection are set on the data source before
                // `objDB` prepares it, so the bound grid runs this query.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts the distinct group names that match the same kind of filters as
        /// `getTSEntryProject`, so the caller can work out the number of pages. Returns 0 when
        /// nothing is read or on any exception.
        /// </summary>
        public int GetTotalRecords(string mProjfilter, string pShowActiveProject, string G1, string G2, string G3, string G4, string G5, string strFilterCondi, string pEmpCode = "", bool IsCallFromTsEntry = false)
        {
            int TotalRecords = 0;
            DbDataReader objRdr = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // Counts distinct names rather than rows, because the joins can repeat one group.
                sb.Append(" Select Count(distinct GroupName) as TotalRecords from empgroup ");

                // Fetch projects from TimeSheetProjListView at Tsentry calling time 
                if (IsCallFromTsEntry)
                {
                    // Unlike the listing, this count always joins the view and never uses the
                    // split path.
                    sb.Append(" inner join TimeSheetProjListView on EmpGroup.GroupId = TimeSheetProjListView.ProjectId ");
                }
                sb.Append(" where 1=1 ");


                sb.Append(" and EmpGroup.ProjectDeptID in ( select ProjectDeptID from EmpUserLogin ");
                if (pEmpCode != "")
                {
                    sb.Append(" where EmpUserLogin.Emp_Code = ? ");
                    // `Conversion.Val` turns the code into a number; text such as `12A` reads as
                    // 12.
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(pEmpCode));
                }
                sb.Append(")");
                if (IsCallFromTsEntry)
                {
                    sb.Append(" and TimeSheetProjListView.Emp_Code = ? ");
                    // Uses the same employee code again; when `pEmpCode` is blank this compares
                    // against 0.
                    mCmd1.Parameters.Add("@Emp_Code2", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(pEmpCode));
                }

                if (mProjfilter.Trim() != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(MasterId);
                    sb.Append(" IN ( ");
                    sb.Append(mProjfilter);
                    sb.Append(" ) ");
                }
                sb.Append(strFilterCondi);
                // These tests use unqualified column names, unlike the listing, which prefixes
                // `empgroup`.
                if (G1 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" GroupAccNo1 = ? ");
                    mCmd1.Parameters.Add("@G1", OleDbType.VarWChar).Value = G1;
                }
                if (G2 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" GroupAccNo2 = ? ");
                    mCmd1.Parameters.Add("@G2", OleDbType.VarWChar).Value = G2;
                }
                if (G3 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" GroupAccNo3 = ? ");
                    mCmd1.Parameters.Add("@G3", OleDbType.VarWChar).Value = G3;
                }
                if (G4 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" GroupAccNo4 = ? ");
                    mCmd1.Parameters.Add("@G4", OleDbType.VarWChar).Value = G4;
                }
                if (G5 != string.Empty)
                {
                    sb.Append(" AND ");
                    sb.Append(" GroupAccNo5 = ? ");
                    mCmd1.Parameters.Add("@G5", OleDbType.VarWChar).Value = G5;
                }
                if (pShowActiveProject == "Y")
                {
                    sb.Append(" AND empgroup.IsActive = 1 ");
                }

                // The hint is added on SQL Server whether or not this is a timesheet entry call.
                if (WebConnection.BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                    sb.Append(" OPTION (MAXRECURSION 0) ");

                mCmd1.CommandText = sb.ToString();
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        // The count query yields one row; the loop keeps the last value read.
                        while (objRdr.Read())
                        {
                            TotalRecords = Convert.ToInt32(Conversion.Val(Convert.ToString(objRdr["TotalRecords"])));
                        }
                    }
                    objRdr.Close();
                }

                return TotalRecords;

            }
            catch (Exception)
            {
                // Any failure reports 0 records instead of raising.
                return TotalRecords;
            }
            finally
            {
                // Closes the reader if the normal path returned or failed before its own Close.
                if (objRdr != null)
                {
                    if (!objRdr.IsClosed)
                    {
                        objRdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the codes of the employees whose stored `ProjectIds` list contains `pProjectId`,
        /// joined by commas, for example `101,205`. Returns an empty string for project 0, for no
        /// matches and on any exception.
        /// </summary>
        public string GetProjectAssignedEmps(int pProjectId, string pFilterCond)
        {
            DbDataReader objRdr=null;
            try
            {
                // 0 means no project is chosen, so no query is run.
                if (pProjectId == 0)
                { return string.Empty; }

                string emps = string.Empty;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT emp_code, ProjectIds ");
                sb.Append(" FROM TimeSheetProjList ");
                sb.Append(" WHERE 1=1 ");


                // Each database type has its own string concatenation syntax; a type not listed
                // gets no project condition, so every row passes.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // Both the list and the sought id are wrapped in commas, so id 5 matches
                        // `,3,5,12,` but not `,15,`, and ids at the start or end of the list still
                        // match.
                        sb.Append(" AND ','" + " + ProjectIds + " + "',' like '%," + pProjectId + ",%' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" AND Concat(',' , ProjectIds , ',') like '%," + pProjectId + ",%' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" AND ',' || ProjectIds || ',' like '%," + pProjectId + ",%' ");
                        break;
                }

                // Extra caller condition, appended as written after the project test.
                sb.Append(pFilterCond);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        while (objRdr.Read())
                        {
                            // Each code is trimmed and followed by a comma, so two rows give
                            // `101,205,`.
                            emps = emps + Convert.ToString(objRdr["emp_code"]).Trim() + ",";
                        }
                    }
                    objRdr.Close();
                }
                if (emps.Trim() != string.Empty)
                {
                    // Cuts at the last comma, turning `101,205,` into `101,205`.
                    emps = emps.Remove(emps.LastIndexOf(","));
                }

                return emps;

            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                if (objRdr != null)
                {
                    if (!objRdr.IsClosed) objRdr.Close();
                }
            }
        }

        /// <summary>
        /// Binds every group approved by the checker, in name order, with the remark of the
        /// sub-group named in each of its five accounting fields.
        /// </summary>
        public void TSGroupMaster(ref SqlDataSource mSqlDataSource, string mFilterCond)
        {
            try
            {

                // To get the Group Master as per selected EMP USER LOGIN PROJECT MAPPING
                sb = new StringBuilder();
                sb.Append(" SELECT distinct GroupName, EmpGroup.GroupID, GroupAccNo1 AS Group1, ");
                sb.Append(" GroupAccNo2 AS Group2 ,GroupAccNo3 AS Group3, GroupAccNo4 AS Group4, ");
                sb.Append(" GroupAccNo5 AS Group5 ,EmpSubGroup.Remark G1Remark, ");
                sb.Append(" e2.Remark G2Remark, e3.Remark G3Remark, e4.Remark G4Remark, e5.Remark G5Remark ");
                // `EmpSubGroup` is joined five times under different aliases, one per accounting
                // field. LEFT JOIN keeps a group whose field has no matching sub-group, and its
                // remark comes back as null.
                sb.Append(" FROM EmpGroup LEFT JOIN EmpSubGroup ");
                sb.Append(" ON EmpGroup.GroupAccNo1=EmpSubGroup.subgroupname LEFT JOIN EmpSubGroup e2 ");
                sb.Append(" ON EmpGroup.GroupAccNo2=e2.subgroupname  LEFT JOIN EmpSubGroup e3 ");
                sb.Append(" ON EmpGroup.GroupAccNo3=e3.subgroupname LEFT JOIN EmpSubGroup e4 ");
                sb.Append(" ON EmpGroup.GroupAccNo4=e4.subgroupname LEFT JOIN EmpSubGroup e5 ");
                sb.Append(" ON EmpGroup.GroupAccNo5=e5.subgroupname ");
                // Only groups whose `Checker` is `Y` are listed; `mFilterCond` then narrows by
                // login rights and must start with its own connector.
                sb.Append(" WHERE EmpGroup.Checker = 'Y' ");

                // To filter records as per login rights
                sb.Append(mFilterCond);
                sb.Append(" ORDER BY GroupName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Paged version of the group master: the same joins and checker filter, with configured
        /// captions as column headers and one page of rows chosen by the page index and size.
        /// </summary>
        public void TSGroupMaster(ref SqlDataSource mSqlDataSource, string mFilterCond, string strPageSize, string strPageIndex)
        {
            try
            {
                PayslipUserSetUp objPayslipUserSetUp = new PayslipUserSetUp(mProvider);
                objPayslipUserSetUp.GetTimeSheetSett();

                // To get the Group Master as per selected EMP USER LOGIN PROJECT MAPPING
                sb = new StringBuilder();

                // The group name caption falls back to `Group` here, where the listing for
                // timesheet entry falls back to `MasterName`.
                sb.Append("Select GroupName As \"");
                if (Convert.ToString(objPayslipUserSetUp.TSGrpCaption ?? "").Trim() != string.Empty)
                {
                    sb.Append(objPayslipUserSetUp.TSGrpCaption);
                }
                else
                    sb.Append("Group");
                sb.Append("\" , GroupID ");
                //for group accounting field
                if (MasterName.ToLower() == "empgroup.groupname")
                {
                    sb.Append(", GroupAccNo1 As \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc1Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc1Caption);
                    }
                    else
                        sb.Append("Group1");
                    sb.Append("\", GroupAccNo2 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc2Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc2Caption);
                    }
                    else
                        sb.Append("Group2");
                    sb.Append("\", GroupAccNo3 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc3Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc3Caption);
                    }
                    else
                        sb.Append("Group3");
                    sb.Append("\", GroupAccNo4 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc4Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc4Caption);
                    }
                    else
                        sb.Append("Group4");
                    sb.Append("\", GroupAccNo5 AS \"");
                    if (Convert.ToString(objPayslipUserSetUp.TSGrpAcc5Caption ?? "").Trim() != string.Empty)
                    {
                        sb.Append(objPayslipUserSetUp.TSGrpAcc5Caption);
                    }
                    else
                        sb.Append("Group5");
                    sb.Append("\"");
                }
                // Remark columns are selected outside only when the inner query below produces
                // them under the same condition; the two checks must stay in step.
                if (MasterName.ToLower() == "empgroup.groupname")
                    sb.Append(" ,G1Remark, G2Remark, G3Remark, G4Remark, G5Remark ");
                sb.Append(" FROM (");
                sb.Append(" SELECT distinct GroupName, EmpGroup.GroupID ");
                //for group accounting field
                if (MasterName.ToLower() == "empgroup.groupname")
                {
                    sb.Append(", EmpGroup.GroupAccNo1, EmpGroup.GroupAccNo2, EmpGroup.GroupAccNo3   ");
                    sb.Append(", EmpGroup.GroupAccNo4, EmpGroup.GroupAccNo5, ");
                    sb.Append(" EmpSubGroup.Remark G1Remark,  e2.Remark G2Remark, e3.Remark G3Remark, ");
                    sb.Append(" e4.Remark G4Remark, e5.Remark G5Remark  ");
                }
                // Rows are numbered in group name order inside the derived table, so the outer
                // WHERE can cut one page from the list.
                sb.Append(" , ROW_NUMBER() OVER (ORDER BY GroupName) as RowIndex ");
                sb.Append(" FROM EmpGroup LEFT JOIN EmpSubGroup  ");
                sb.Append(" ON EmpGroup.GroupAccNo1=EmpSubGroup.subgroupname LEFT JOIN EmpSubGroup e2   ");
                sb.Append(" ON EmpGroup.GroupAccNo2=e2.subgroupname  LEFT JOIN EmpSubGroup e3   ");
                sb.Append(" ON EmpGroup.GroupAccNo3=e3.subgroupname LEFT JOIN EmpSubGroup e4   ");
                sb.Append(" ON EmpGroup.GroupAccNo4=e4.subgroupname LEFT JOIN EmpSubGroup e5   ");
                sb.Append(" ON EmpGroup.GroupAccNo5=e5.subgroupname  WHERE EmpGroup.Checker = 'Y'   ");
                // To filter records as per login rights
                sb.Append(mFilterCond);
                // Same window as the entry listing: index 0 and size 25 give rows 1 to 25. No
                // search switch exists here, so paging always applies.
                sb.Append(" ) a WHERE ");
                sb.Append("  RowIndex > ");
                sb.Append(Convert.ToInt32(Conversion.Val(strPageIndex)));
                sb.Append(" * ");
                sb.Append(Convert.ToInt32(Conversion.Val(strPageSize)));
                sb.Append(" and RowIndex <= ( ");
                sb.Append(Convert.ToInt32(Conversion.Val(strPageIndex)));
                sb.Append(" + 1) *  ");
                sb.Append(Convert.ToInt32(Conversion.Val(strPageSize)));
                sb.Append(" ORDER BY GroupName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts approved groups for paging the group master, optionally limited to one project
        /// department. Returns 0 when nothing is read or on any exception.
        /// </summary>
        public int GetTotalRecords(string strSearch, string pCalFrom = "", int pProjectDeptID = 0)
        {
            DbDataReader objRdr=null;
            int _TotalRecords = 0;
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select  Count(groupname) TotalRecords FROM EmpGroup ");
                // Unlike the listings, each sub-group join also requires `GroupID` 1 to 5 to match
                // the field's slot.
                sb.Append(" LEFT JOIN EmpSubGroup ON EmpGroup.GroupAccNo1 = EmpSubGroup.subgroupname And EmpSubGroup.GroupID = 1 ");
                sb.Append(" LEFT JOIN EmpSubGroup e2 ON EmpGroup.GroupAccNo2 = e2.subgroupname   And e2.GroupID = 2 ");
                sb.Append(" LEFT JOIN EmpSubGroup e3 ON EmpGroup.GroupAccNo3 = e3.subgroupname  And e3.GroupID = 3 ");
                sb.Append(" LEFT JOIN EmpSubGroup e4 ON EmpGroup.GroupAccNo4 = e4.subgroupname  And e4.GroupID = 4 ");
                sb.Append(" LEFT JOIN EmpSubGroup e5 ON EmpGroup.GroupAccNo5 = e5.subgroupname   And e5.GroupID = 5 ");
                sb.Append(" where  EmpGroup.Checker = 'Y'  ");
                // Search text is appended as written and must start with its own connector.
                sb.Append(strSearch);

                // to get projects as per project department of login employee
                if (pCalFrom == "emp" || pCalFrom == "empproject")
                {
                    // For calls from `emp` or `empproject`, department 7 adds `And ProjectDeptID=
                    // 7 And ProjectDeptID IS NOT NULL`.
                    sb.Append(" And ProjectDeptID= ");
                    sb.Append(pProjectDeptID);
                    sb.Append(" And ProjectDeptID IS NOT NULL ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        while (objRdr.Read())
                        {
                            // The count arrives as one row; the last value read is kept.
                            _TotalRecords = Convert.ToInt32(Conversion.Val(Convert.ToString(objRdr["TotalRecords"])));
                        }
                    }
                    objRdr.Close();
                }
                return _TotalRecords;

            }
            catch (Exception)
            {
                return _TotalRecords;
            }
            finally
            {
                if (objRdr != null)
                {
                    if (!objRdr.IsClosed) objRdr.Close();
                }
            }
        }

        /// <summary>
        /// Binds the active employees of one project department, ordered by name. Skill ids, the
        /// caller's filter and session rules can narrow the list, and errors are stored in
        /// `GlobalFunctions.gException` instead of being raised.
        /// </summary>
        public void TSEmpMaster(ref SqlDataSource mSqlDataSource, string mFilterCond, int mProjectDeptID, string mSkillIDs = "", string isCallFrom = "", string AssignedListCall = "")
        {
            try
            {
                sb = new StringBuilder();

                // For `btnProjectUnAssigned` the department is taken from the employee's own login
                // record, and the project list is left-joined so employees with no assignments are
                // kept.
                if (AssignedListCall == "btnProjectUnAssigned")
                {
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, '' As ProjectIds ");
                    sb.Append(" FROM empinfo INNER JOIN EmpUserLogin ");
                    sb.Append(" on empinfo.Emp_Code = EmpUserLogin.Emp_Code LEFT JOIN TimeSheetProjList ");
                    sb.Append(" ON empinfo.emp_code = TimeSheetProjList.emp_code ");
                    sb.Append(" WHERE empinfo.EmpStatus = 'A' ");
                    // The checker filter text for `empinfo` comes from `GlobalFunctions` and is
                    // added right after the status test.
                    sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                    sb.Append(" and EmpUserLogin.ProjectDeptID= ");
                    sb.Append(mProjectDeptID);
                }
                else
                {
                    // Employees are reached through the department's groups, and a department
                    // usually has many groups, so DISTINCT keeps one row per employee.
                    sb.Append(" SELECT DISTINCT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, '' As ProjectIds ");
                    sb.Append(" from empinfo inner join EmpUserLogin on empinfo.Emp_Code=EmpUserLogin.Emp_Code ");
                    sb.Append(" inner join EmpGroup on EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID ");
                    sb.Append(" WHERE empinfo.EmpStatus = 'A' ");
                    sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                    sb.Append(" and EmpGroup.ProjectDeptID= ");
                    sb.Append(mProjectDeptID);
                }

                // `mFilterCond` is appended as written and must start with its own connector.
                sb.Append(mFilterCond); // to handle the checker auth filter

                // For search Employees by skill
                if (mSkillIDs != "")
                {
                    // `mSkillIDs` is a comma list placed inside `IN ( )`, keeping employees who
                    // hold at least one of those skills.
                    sb.Append(" AND empinfo.emp_code in ( SELECT emp_code FROM EmpSkill WHERE skillid in ( ");
                    sb.Append(mSkillIDs);
                    sb.Append(" ) ) ");

                }

                // to filter emp as per checker
                if (isCallFrom.Trim().ToLower() != "hod")
                {

                    // The two session rules are added only when both are present, and never for a
                    // `hod` call; the check ignores case and surrounding spaces.
                    System.Web.UI.Page p = new System.Web.UI.Page();
                    if (p.Session["AllowALL"] != null && p.Session["RestrictALL"] != null)
                    {
                        sb.Append(" AND ");
                        sb.Append(System.Convert.ToString(p.Session["AllowALL"]));
                        sb.Append(" AND ");
                        sb.Append(System.Convert.ToString(p.Session["RestrictALL"]));

                    }

                }

                // to display employee master in sorted order by employee name
                sb.Append(" ORDER BY empinfo.emp_name ");

                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // The exception is kept for later inspection and the data source keeps whatever
                // was set before the failure.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Returns one row with the number of timesheets for sheet `mSheetId` in each status: in
        /// process, approved, rejected and lapsed. Returns null on any exception.
        /// </summary>
        public DataTable GetTimeSheetDefApplicationStatus(int mSheetId, string mFilterCond)
        {
            try
            {
                DataTable dt = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // To get the Time Sheet Source Details for Application Status
                sb.Append(" SELECT ");
                // Each CASE scores 1 for its status code and 0 otherwise, so one pass gives all
                // four counts. With no matching sheets, SUM yields null rather than 0.
                sb.Append(" SUM(CASE Appstatus WHEN 'I' THEN 1 ELSE 0 END) AS InprocessCount, ");
                sb.Append(" SUM(CASE Appstatus WHEN 'A' THEN 1 ELSE 0 END) AS ApprovedCount, ");
                sb.Append(" SUM(CASE Appstatus WHEN 'R' THEN 1 ELSE 0 END) AS RejectedCount, ");
                sb.Append(" SUM(CASE Appstatus WHEN 'L' THEN 1 ELSE 0 END) AS LapsedCount ");
                sb.Append(" FROM TimeSheetMast WHERE SheetId = ? ");
                // To filter records as per login rights
                sb.Append(mFilterCond);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The sheet id is the only parameter, and its `?` comes before any text in
                // `mFilterCond`.
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = mSheetId;
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct values of one `EmpGroup` column named by `pForField`, leaving out
        /// nulls and, where tested, empty strings, for use as filter choices. Returns null on any
        /// exception.
        /// </summary>
        public DataTable GetGroupAccNo(string pForField, string pFilterCond)
        {
            try
            {
                // to get Group Accounting Field's distinct values

                DataTable dt = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT ");
                sb.Append(pForField);
                sb.Append(" FROM EmpGroup WHERE 1=1 AND ");
                sb.Append(pForField);
                sb.Append(" IS NOT NULL ");

                // Empty strings are dropped only for SQL Server, MySQL and PostgreSQL; Oracle
                // stores an empty string as NULL, so the IS NOT NULL test already covers it there.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND ");
                        sb.Append(pForField);
                        sb.Append(" <> '' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" AND ");
                        sb.Append(pForField);
                        sb.Append(" <> '' ");
                        break;
                }
                // Caller condition appended as written; it must start with its own connector.
                sb.Append(pFilterCond);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the timesheet entries with employee, sheet, project and day factor details,
        /// filtered by sheet, open entries, date range, caller conditions and employee status,
        /// sorted by `OrderBy`. Returns null on any exception.
        /// </summary>
        public System.Data.DataTable GetNotFinishedTimesheetProjectList(int pSheetMastId, bool pOnlyNotFinishedRecords, string pFilterCond, string EffFromDt, string EffToDt, string OrderBy, string strEmpStatus)
        {
            try
            {
                DataTable dt = null;
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb = new StringBuilder();
                sb.Append(" SELECT TimeSheetMast.SheetMastId, TimeSheetMast.SheetId, TimeSheetMastList.SrNo, TimeSheetMast.emp_code, TimeSheetMastList.ProjId, ");
                sb.Append(" empinfo.emp_T_code, empinfo.emp_name, TimeSheetDef.SheetDesc, EmpGroup.GroupName, TimeSheetMastList.EffectiveDt, ");
                sb.Append(" TimeSheetMastList.ActualDt, TimeSheetMastList.FromTime, TimeSheetMastList.ToTime, ");
                // The shift times are returned as empty placeholders so the result still has those
                // columns.
                sb.Append(" '' as shiftIntime, '' as shiftOutTime, TimeSheetMastList.Invoiceable, ");
                sb.Append(" TimeSheetMastList.workHrs,DayWisePropSum.DayFactor, TimeSheetMastList.TSRemark, TimeSheetMastList.HrEmp_code, TimeSheetMastList.HrRemark ");
                sb.Append(" FROM TimeSheetMast INNER JOIN TimeSheetDef ");
                sb.Append(" ON TimeSheetMast.SheetId = TimeSheetDef.SheetId INNER JOIN TimeSheetMastList ");
                sb.Append(" ON TimeSheetMast.SheetMastId = TimeSheetMastList.SheetMastId INNER JOIN empinfo ");
                sb.Append(" ON TimeSheetMast.emp_code = empinfo.emp_code INNER JOIN DayWisePropSum ");
                // INNER JOIN on employee, date and project means an entry with no matching
                // `DayWisePropSum` row is left out.
                sb.Append(" ON TimeSheetMast.emp_code = DayWisePropSum.EmpCode AND TimeSheetMastList.EffectiveDt = DayWisePropSum.TransDate ");
                sb.Append(" AND TimeSheetMastList.ProjId = DayWisePropSum.MasterVal INNER JOIN EmpGroup ");
                sb.Append(" ON EmpGroup.GroupID=TimeSheetMastList.ProjId  ");
                sb.Append(" WHERE 1=1 ");

                // The value is compared with `TimeSheetMast.SheetId`; 0 skips the sheet filter.
                if (pSheetMastId != 0)
                {
                    sb.Append(" AND TimeSheetMast.SheetId = ? ");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = pSheetMastId;
                }

                if (pOnlyNotFinishedRecords == true)
                {
                    // Entries with no end time are the ones not yet finished.
                    sb.Append(" AND TimeSheetMastList.ToTime IS NULL ");
                }

                // The range applies only when both dates are given; each is parsed with the
                // current culture and both ends are inclusive.
                if (EffFromDt != "" && EffToDt != "")
                {
                    sb.Append(" And TimeSheetMastList.EffectiveDt >=? And TimeSheetMastList.EffectiveDt<=? ");
                    mCmd1.Parameters.Add("@EffFromDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffFromDt"].Value = Convert.ToDateTime(EffFromDt);
                    mCmd1.Parameters.Add("@EffToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffToDt"].Value =Convert.ToDateTime(EffToDt);

                }
                sb.Append(pFilterCond);
                // `SetEmployeeStatus` receives both the command and the builder, so any condition
                // or parameter it adds comes after the date placeholders, keeping the `?` order
                // intact.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // `OrderBy` is appended as written and must be a non-empty column list, or the
                // query ends with a bare ORDER BY.
                sb.Append(" ORDER BY ");
                sb.Append(OrderBy);
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                // A failed query gives null, not an empty table, so callers must check for null.
                return null;
            }
        }
    }
}
