/*
 * Reads and maintains project departments and the links from employees and employee groups to
 * them, for the timesheet screens. Each method builds its SQL in the shared sb field and the
 * shared mCmd1 command, then runs it through objDB, either directly or by filling a caller's
 * SqlDataSource. Positional ? placeholders are used, so parameters are always added in the same
 * order as their placeholders appear in the text. Failures are mostly caught, stored in this.ex,
 * and turned into null, false or 0 results rather than thrown. Because sb and mCmd1 are instance
 * fields reused by every method, calls on one TimeSheet instance must not overlap.
 */
#region Imports

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Text;
using WebConnection;

using TorriTix;
using PelriZa;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

#endregion

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns the employee's code in a one-row result when they had a qualifying attendance
        /// entry between the two dates but have no timesheetMast row for SheetId. Otherwise the
        /// result has no rows. On any failure it returns null and keeps the exception in this.ex.
        /// </summary>
        public DataSet EmployeeTSDefaulter(string strFromDate, string strToDate, int SheetId, int EmpCode)
        {
            DataSet ds = null;
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {

                sb.Append(" SELECT	DISTINCT empinfo.emp_code FROM	empinfo ");
                sb.Append(" INNER JOIN DailyAtten ON empinfo.Emp_Code=DailyAtten.emp_code   ");
                // A day qualifies when either of the two DailyAtten type columns holds one of the
                // listed codes, and only employees whose EmpStatus is 'A' are considered; DISTINCT
                // keeps one row per employee however many days match.
                sb.Append(" Where	EmpStatus='A' AND  (DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+') OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+'))    ");
                sb.Append(" AND Dailyatten.Dt>=? AND Dailyatten.Dt<=?  ");
                // The NOT IN subquery drops employees who already have a timesheet header for this
                // sheet, so a row comes back only for those still missing one.
                sb.Append(" AND  empinfo.emp_code NOT IN    (SELECT timesheetMast.emp_code   FROM  timesheetMast    WHERE SheetId= ? )  ");
                sb.Append(" And empinfo.emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                // Parameters are added in placeholder order: from date, to date, sheet, employee.
                // Convert.ToDateTime throws on an unparsable date string, which lands in the catch
                // below.
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = Convert.ToDateTime(strFromDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = Convert.ToDateTime(strToDate);
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = SheetId;
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = EmpCode;
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;


            }
            catch (Exception ex)
            {
                // ds is still null on this path, so callers must test for null before reading
                // tables.
                this.ex = ex;
                return ds;
            }


        }




        /// <summary>
        /// Fills the caller's data source with one page of checked ('Y') employee groups in one
        /// project department, together with the remarks of the matching subgroups at each of the
        /// five account levels.
        /// </summary>
        public void TSGroupMasterGrid(ref SqlDataSource mSqlDataSource, string mFilterCond, string strPageSize, string strPageIndex, int mProjectDeptID)
        {
            try
            {
                sb = new StringBuilder();

                sb.Append(" Select GroupName, GroupID, GroupAccNo1, GroupAccNo2, GroupAccNo3, GroupAccNo4, GroupAccNo5, G1Remark, ");
                sb.Append(" G2Remark, G3Remark, G4Remark, G5Remark from (");


                sb.Append(" select GroupName, GroupID, GroupAccNo1 ,GroupAccNo2 ,GroupAccNo3, GroupAccNo4, GroupAccNo5, G1Remark,  G2Remark, ");
                sb.Append(" G3Remark, G4Remark,  G5Remark , ROW_NUMBER() OVER ( ORDER BY GroupName) as RowIndex from ( ");
                sb.Append(" SELECT distinct GroupName, EmpGroup.GroupID, GroupAccNo1 ,GroupAccNo2 ,GroupAccNo3, ");
                sb.Append(" GroupAccNo4 , GroupAccNo5 ,EmpSubGroup.Remark G1Remark,  e2.Remark G2Remark, e3.Remark G3Remark, ");
                sb.Append(" e4.Remark G4Remark, e5.Remark G5Remark ");
                // Each LEFT JOIN takes the subgroup whose name equals the group's account number
                // at that level and whose GroupID equals the level number (1 to 5). A level with
                // no match yields a null remark instead of dropping the group.
                sb.Append(" FROM EmpGroup LEFT JOIN EmpSubGroup ON EmpGroup.GroupAccNo1 = EmpSubGroup.subgroupname And EmpSubGroup.GroupID = 1 ");
                sb.Append(" LEFT JOIN EmpSubGroup e2 ON EmpGroup.GroupAccNo2 = e2.subgroupname   And e2.GroupID = 2 ");
                sb.Append(" LEFT JOIN EmpSubGroup e3 ON EmpGroup.GroupAccNo3 = e3.subgroupname  And e3.GroupID = 3 ");
                sb.Append(" LEFT JOIN EmpSubGroup e4 ON EmpGroup.GroupAccNo4 = e4.subgroupname  And e4.GroupID = 4 ");
                sb.Append(" LEFT JOIN EmpSubGroup e5 ON EmpGroup.GroupAccNo5 = e5.subgroupname   And e5.GroupID = 5 WHERE EmpGroup.Checker = 'Y' ");
                // mFilterCond is spliced in as raw text right after the Checker test, so it must
                // be empty or begin with a connector such as " and".
                sb.Append(mFilterCond);
                sb.Append(" and EmpGroup.ProjectDeptID=");
                sb.Append(mProjectDeptID);
                sb.Append(")t");


                // RowIndex numbers the groups by GroupName from 1. With page index 2 and page size
                // 10 the window is RowIndex > 20 and <= 30, giving rows 21 to 30. Conversion.Val
                // turns a non-numeric page string into 0, so index 0 returns the first page.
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

                // The OPTION hint is appended only when BraneBex.GDatabaseType equals 2; other
                // types get the query unchanged.
                if (BraneBex.GDatabaseType != 2)
                {

                }
                else
                    sb.Append(" OPTION (MAXRECURSION 0)  ");
                mSqlDataSource.SelectCommand = sb.ToString();
                // Any exception here is dropped without being stored in this.ex, so a failed load
                // leaves the caller no error to read.
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gets project department list
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        public void GetProjectDeptList(ref SqlDataSource mSqlDataSource1)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // Rows come back newest ID first.
                sb.Append("select ProjectDeptID,ProjectDeptName,");
                sb.Append(" ProjectDeptDesc from projectdept order by ProjectDeptID desc");
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                // The data source is pointed at mProvider and objDB's provider before the select
                // text is set, so it queries the same database as the rest of this class.
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Update new record of project department
        /// </summary>
        /// <returns></returns>
        public bool SaveProjectDept(ref string ErrorMsg)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // A ProjectDeptId of 0 selects the insert path; any other value updates that
                // existing row.
                if (ProjectDeptId == 0)//Add new case
                {
                    // The duplicate test compares the upper-cased name. When a duplicate is found,
                    // ErrorMsg is overwritten with a fixed message and nothing is written.
                    if (DbCommon.CheckDuplicateRecord("projectdept", "ProjectDeptName", BraneBex.ConvertUpperCase(ProjectDepartmentName), objDB, ref ErrorMsg, "ProjectDepartmentName", ProjectDeptId))
                    {
                        ErrorMsg = "Name already exist";
                        return false;
                    }
                    sb.Append(" Insert into projectdept( ");
                    sb.Append(" ProjectDeptName,ProjectDeptDesc,ProjectDeptID)");
                    sb.Append(" Values ");
                    sb.Append(" (?, ?,?)");
                    // The new ID is stored on the object before the parameters are bound, so the
                    // insert uses it and the object keeps the saved row's ID afterwards.
                    ProjectDeptId = DbCommon.GetMaxID("projectdept", "ProjectDeptID", mProvider);
                }
                else//Edit case
                {
                    sb.Append(" update projectdept ");
                    sb.Append(" set ProjectDeptName=?,ProjectDeptDesc=? ");
                    sb.Append(" where ProjectDeptID=? ");
                }
                // One parameter list serves both statements because both take name, description
                // and ID in that placeholder order. Reordering either SQL text would bind values
                // to the wrong columns.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ProjectDeptName", OleDbType.VarChar).Value = ProjectDepartmentName;
                mCmd1.Parameters.Add("@ProjectDeptDesc", OleDbType.VarChar).Value = ProjectDepartmentDesc;
                mCmd1.Parameters.Add("@ProjectDeptID", OleDbType.Integer).Value = ProjectDeptId;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                // Any failure, including the duplicate check or the ID lookup throwing, reports
                // "Record not saved." and returns false.
                ErrorMsg = "Record not saved.";
                return false;

            }
        }

        /// <summary>
        /// Deletes project department
        /// </summary>
        /// <returns></returns>
        public bool DeleteProjectDept(ref string ErrorMsg)
        {
            bool success = true;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // Deletion is refused while any EmpGroup or EmpUserLogin row still refers to this
                // department. The second check runs only if the first finds no reference.
                if ((DbCommon.CheckRecordReference("EmpGroup", "ProjectDeptId", this.ProjectDeptId, objDB, ref ErrorMsg)) || (DbCommon.CheckRecordReference("EmpUserLogin", "ProjectDeptId", this.ProjectDeptId, objDB, ref ErrorMsg)))
                {
                    ErrorMsg = "Some records can not be deleted,as it is reference to another entry. ";
                    success = false;
                    return success;
                }
                // Only the row matching the object's ProjectDeptId is removed.
                sb.Append(" delete from projectdept");
                sb.Append(" where ProjectDeptID=?");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ProjectDeptID", OleDbType.Integer).Value = ProjectDeptId;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                success = true;
                return success;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                ErrorMsg = "Record not deleted.";
                return false;

            }
        }


        /// <summary>
        /// Reports whether the employee's login row carries a positive project department ID. A
        /// missing row, a null value or 0 all give false.
        /// </summary>
        public bool CheckEmpProjectDept(int mEmp_Code)
        {
            DbDataReader mdr = null;
            try
            {
                bool mBoolProjectDeptAvalable = false;
                int iProjectDepartmentID = 0;

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select ProjectDeptID from empuserlogin where emp_code=? ");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = mEmp_Code;
                mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mdr != null)
                {
                    if (mdr.HasRows)
                    {

                        if (mdr.Read())
                        {
                            // A null column plus "" gives an empty string, which Conversion.Val
                            // turns into 0, so a null department counts as not assigned.
                            iProjectDepartmentID = Convert.ToInt32(Conversion.Val(mdr["ProjectDeptID"] + ""));
                            if (iProjectDepartmentID > 0)
                                mBoolProjectDeptAvalable = true;
                        }
                    }
                    mdr.Close();
                }
                return mBoolProjectDeptAvalable;


            }
            catch (Exception aex)
            {


                this.ex = aex;
                // On an exception the method answers true, so a lookup failure is treated as if a
                // department were assigned.
                return true;
            }
            finally
            {
                // The finally block closes the reader only when an exception skipped the normal
                // Close above.
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Gets projectDept ID 
        /// </summary>
        public int GetPojectDeptID(int mEmp_Code, int mGroupID)
        {
            DbDataReader mdr = null;
            int mProjectDeptID = 0;
            try
            {


                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // An employee code above 0 takes precedence. For (5, 9) only EmpUserLogin is read,
                // for employee 5, and the group is ignored. When both are 0 or less, no SELECT
                // text is built.
                if (mEmp_Code > 0)
                {
                    sb.Append(" SELECT ProjectDeptID FROM EmpUserLogin WHERE emp_code=? ");
                }
                else if (mGroupID > 0)
                {
                    sb.Append(" SELECT ProjectDeptID FROM EmpGroup WHERE GroupID=? ");



                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameter selection mirrors the branch above, so exactly one parameter exists
                // for the one placeholder.
                if (mEmp_Code > 0)
                {
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = mEmp_Code;
                }
                else if (mGroupID > 0)
                {
                    mCmd1.Parameters.Add("@GroupID", OleDbType.Integer).Value = mGroupID;
                }
                mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mdr != null)
                {
                    if (mdr.HasRows)
                    {

                        if (mdr.Read())
                        {
                            // Only the first row is read. A null ProjectDeptID becomes 0 through
                            // Conversion.Val, the same value returned when nothing is found or an
                            // exception occurs.
                            mProjectDeptID = Convert.ToInt32(Conversion.Val(mdr["ProjectDeptID"] + ""));
                        }
                    }
                    mdr.Close();
                }
                return mProjectDeptID;
            }
            catch (Exception aex)
            {


                this.ex = aex;
                return mProjectDeptID;
            }
            finally
            {
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Assigns project department to employee
        /// </summary>
        /// <returns></returns>
        public bool SaveEmpTimeSheet(string mProjectDeptId, string mEmpIds)
        {
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb = new StringBuilder();
                // Sets or clears the project department on the login row of a single employee
                // code.
                sb.Append("Update EmpUserLogin set ProjectDeptId=?");
                sb.Append(" where Emp_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ProjectDeptId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                // The department parameter is marked nullable so that DBNull can be sent when the
                // assignment is being removed.
                mCmd1.Parameters["@ProjectDeptId"].IsNullable = true;
                // A blank or whitespace-only department string clears the employee's department
                // instead of setting one.
                if (mProjectDeptId.Trim() == "")
                {
                    mCmd1.Parameters["@ProjectDeptId"].Value = System.DBNull.Value;

                }
                else
                {
                    mCmd1.Parameters["@ProjectDeptId"].Value = mProjectDeptId;
                }
                // mEmpIds is bound as the single Emp_code value, so one call updates the rows for
                // one employee code.
                mCmd1.Parameters["@Emp_code"].Value = mEmpIds;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                // Failures return false without storing the exception in this.ex.
                return false;
            }
        }






        /// <summary>
        /// Loads employees with their project department name into the caller's data source,
        /// exposing the department ID under the column name GroupID.
        /// </summary>
        public bool getEmpProjectDept(ref SqlDataSource mSqlDataSource1, string mProjectDeptId, string mFilter, string strEmpStatus = "")
        {
            try
            {
                sb = new StringBuilder();
                mSqlDataSource1.SelectParameters.Clear();
                sb.Append(" SELECT empinfo.emp_code, emp_t_code, emp_name, ");
                sb.Append(" empUserLogin.ProjectDeptId as GroupID,ProjectDeptName ");
                sb.Append(" FROM empUserLogin LEFT JOIN ProjectDept ");
                sb.Append(" ON empUserLogin.ProjectDeptId=ProjectDept.ProjectDeptId INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code=empUserLogin.emp_code ");
                sb.Append(" WHERE 1=1   ");
                // "All" adds no department filter, an empty string selects employees with no
                // department, and any other value filters on that ID through a bound parameter.
                if (mProjectDeptId != "All")
                {
                    if (mProjectDeptId == "")
                    {
                        sb.Append(" And empUserLogin.ProjectDeptId IS NULL ");
                    }
                    else if (mProjectDeptId != "")
                    {
                        sb.Append(" And empUserLogin.ProjectDeptId = ?");
                        mSqlDataSource1.SelectParameters.Add("@ProjectDeptId", DbType.Int32, mProjectDeptId);
                    }
                }
                // mFilter is appended as raw SQL after the department test, so it must be empty or
                // start with a connector such as " And".
                sb.Append(mFilter);
                // The employee status step runs before ORDER BY is appended, so the builder it
                // receives still ends inside the WHERE clause.
                GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");


                sb.Append(" Order by empinfo.emp_t_code");
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Gets project information 
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        public void GetProjectDetails(ref SqlDataSource mSqlDataSource1)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("select ProjectDeptID,ProjectDeptName,");
                sb.Append(" ProjectDeptDesc from projectdept");
                // Unlike GetProjectDeptList, this clears any earlier select parameters and returns
                // the departments in no set order.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;

            }
        }

        /// <summary>
        /// Checks whether a project is assigned to the employee
        /// </summary>
        /// <returns></returns>
        public bool isProjectAssigned()
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // A match needs three things together: a group in the employee's project
                // department, and that group's ID listed as a ProjectId for the same employee in
                // TimeSheetProjListView.
                sb.Append(" Select groupId from empGroup  ");
                sb.Append(" Inner Join EmpUserLogin on EmpGroup.ProjectDeptID = EmpUserLogin.ProjectDeptID  ");
                sb.Append(" Inner Join TimeSheetProjListView on  EmpGroup.groupid = TimeSheetProjListView.ProjectId ");
                sb.Append(" and EmpUserLogin.Emp_code= TimeSheetProjListView.Emp_code ");
                sb.Append(" where EmpUserLogin.emp_code= ? ");

                if (BraneBex.GDatabaseType != 2)
                {
                }
                else
                    sb.Append(" OPTION (MAXRECURSION 0)  ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                // The emp_code field must be set before calling, since it is the only input to the
                // query.
                mCmd1.Parameters["@empCode"].Value = emp_code;
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable((objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));

                // A null table makes the lifted comparison false, so a failed conversion reads as
                // "not assigned".
                if (dt?.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;

                return false;
            }


        }

        /// <summary>
        /// Assigns default project
        /// </summary>
        /// <returns></returns>
        public bool AssignDefaulProject()
        {
            BraneBex.GetCommand(ref mCmd1);
            bool mSucess = false;
            try
            {
                sb = new StringBuilder();

                // Employees with a null or empty department are given department 1, and then
                // groups are given the same.
                sb.Append(" Update EmpUserLogin set ProjectDeptId=1 ");
                sb.Append(" where ProjectDeptid is null or ProjectDeptid ='' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The builder is cleared so the second statement does not carry the first one's
                // text.
                sb.Clear();
                sb.Append(" Update EmpGroup SET  ProjectDeptId=1 ");
                sb.Append(" WHERE ProjectDeptID IS NULL OR ProjectDeptID='' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // true is returned only when both updates finish without an exception.
                mSucess = true;
            }
            catch (Exception)
            {
                mSucess = false;
            }
            return mSucess;
        }






        /// <summary>
        /// Builds a one-table DataSet of the distinct account numbers and subgroup remarks at the
        /// level named by pCalfrm. It is narrowed by group IDs, project department and the levels
        /// already chosen above. The table is named after the level column, and null is returned on
        /// any failure.
        /// </summary>
        public DataSet GetAllGroupAccNoList(string pGroupIds, string pCalfrm, string pGroupAccNo1, string pGroupAccNo2, string pGroupAccNo3, string pGroupAccNo4, int mProjectDeptID)
        {
            DataSet mDs = null;
            DataTable dt = null;
            try
            {
                // IScompatible runs its own query through sb and mCmd1, so it has to be called
                // before sb is rebuilt here and before mCmd1 is prepared at the end.
                bool IsSQLServer2016 = IScompatible();
                sb = new StringBuilder();
                mDs = new DataSet();
                Dictionary<string, string> mDict = new Dictionary<string, string>();
                List<OleDbParameter> mParams = new List<OleDbParameter>();

                // Null or padded level values become trimmed strings, so an empty string means "no
                // selection at this level".
                pGroupAccNo1 = Convert.ToString(pGroupAccNo1 == null ? "" : pGroupAccNo1).Trim();
                pGroupAccNo2 = Convert.ToString(pGroupAccNo2 == null ? "" : pGroupAccNo2).Trim();
                pGroupAccNo3 = Convert.ToString(pGroupAccNo3 == null ? "" : pGroupAccNo3).Trim();
                pGroupAccNo4 = Convert.ToString(pGroupAccNo4 == null ? "" : pGroupAccNo4).Trim();

                // The lookup only accepts the five level column names. Any other pCalfrm throws
                // KeyNotFoundException, so the method returns null, and only these names are ever
                // spliced into the SQL as mkey.
                mDict.Add("GroupAccNo1", "GroupAccNo1");
                mDict.Add("GroupAccNo2", "GroupAccNo2");
                mDict.Add("GroupAccNo3", "GroupAccNo3");
                mDict.Add("GroupAccNo4", "GroupAccNo4");
                mDict.Add("GroupAccNo5", "GroupAccNo5");
                string mkey = mDict[pCalfrm];

                // The level is the last character of the column name, so "GroupAccNo3" gives 3.
                int mLevel = Convert.ToInt32(Conversion.Val(mkey.Substring(mkey.Length - 1)));

                sb.Append(" SELECT DISTINCT ");
                sb.Append(mkey);
                sb.Append(", EmpSubGroup.Remark  ");
                sb.Append(" FROM empgroup INNER JOIN EmpUserLogin ON EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");
                sb.Append(" INNER JOIN EmpSubGroup on subgroupname = ");
                sb.Append(mkey);
                sb.Append(" WHERE ");
                sb.Append(mkey);
                sb.Append(" IS NOT NULL ");
                sb.Append(" and EmpSubGroup.GroupId = ");
                // The same last character is written as the subgroup GroupId, so level 3 reads
                // subgroups with GroupId 3.
                sb.Append(mkey[mkey.Length - 1]);

                // The extra test that excludes empty strings is added only when
                // BraneBex.GDatabaseType equals 2.
                if (BraneBex.GDatabaseType == 2)
                {
                    sb.Append(" AND ");
                    sb.Append(mkey);
                    sb.Append(" <> '' ");
                }

                if (pGroupIds != "")
                {
                    sb.Append(" AND EmpGroup.GroupId IN ( ");
                    if (BraneBex.GDatabaseType == 2)
                    {


                        // In this branch the group IDs come from the session employee's
                        // comma-separated ProjectIds in TimeSheetProjList, split by STRING_SPLIT.
                        // pGroupIds then only decides whether the IN filter is added. A missing
                        // session value becomes employee 0 through Conversion.Val.
                        if (IsSQLServer2016)
                        {
                            Page page = new Page();
                            string empcode = Convert.ToString(page.Session["empcode"]);
                            sb.Append(" SELECT value AS Item FROM STRING_SPLIT((SELECT ProjectIds FROM  TimeSheetProjList WHERE Emp_Code=?), ',')  ");
                            mParams.Add(new OleDbParameter("@EmpCode", OleDbType.Integer) { Value = Convert.ToInt32(Conversion.Val(empcode)) });

                        }
                        else
                        {
                            // Otherwise pGroupIds is inserted as raw text and must be a
                            // comma-separated list that is valid inside IN ( ).
                            sb.Append(pGroupIds);
                        }

                    }
                    else
                    {

                        sb.Append(pGroupIds);

                    }



                    sb.Append(")");

                }
                if (mProjectDeptID > 0)
                {
                    // The department ID is written as a literal number and adds no placeholder, so
                    // the parameter order is unaffected.
                    sb.Append(" And EmpUserLogin.ProjectDeptID=");
                    sb.Append(mProjectDeptID);
                }


                // Level 1 is filtered only when a value is given; an empty level 1 adds no null
                // test.
                if (pGroupAccNo1 != string.Empty)
                {
                    sb.Append(" and GroupAccNo1 = ?");
                    mParams.Add(new OleDbParameter("@GroupAccNo1", OleDbType.VarChar) { Value = pGroupAccNo1 });
                }


                if (pGroupAccNo2 != string.Empty)
                {
                    sb.Append(" and GroupAccNo2 = ?");
                    mParams.Add(new OleDbParameter("@GroupAccNo2", OleDbType.VarChar) { Value = pGroupAccNo2 });
                }
                else if (mLevel > 2)
                {
                    sb.Append(" and ( GroupAccNo2 IS NULL ");
                    if (BraneBex.GDatabaseType != 2)
                    { }
                    else
                        sb.Append(" OR GroupAccNo2 = '' ");
                    sb.Append(" ) ");
                }


                if (pGroupAccNo3 != string.Empty)
                {
                    sb.Append(" and GroupAccNo3 = ?");
                    mParams.Add(new OleDbParameter("@GroupAccNo3", OleDbType.VarChar) { Value = pGroupAccNo3 });
                }
                else if (mLevel > 3)
                {
                    sb.Append(" and ( GroupAccNo3 IS NULL ");
                    if (BraneBex.GDatabaseType != 2)
                    { }
                    else
                        sb.Append(" OR GroupAccNo3 = '' ");
                    sb.Append(" ) ");
                }


                if (pGroupAccNo4 != string.Empty)
                {
                    sb.Append(" and GroupAccNo4 = ?");
                    mParams.Add(new OleDbParameter("@GroupAccNo4", OleDbType.VarChar) { Value = pGroupAccNo4 });
                }
                else if (mLevel > 4)
                {
                    sb.Append(" and ( GroupAccNo4 IS NULL ");
                    if (BraneBex.GDatabaseType != 2)
                    { }
                    else
                        sb.Append(" OR GroupAccNo4 = '' ");
                    sb.Append(" ) ");
                }
                sb.Append(" ORDER BY ");
                sb.Append(mkey);



                // The command is prepared only after the text is built. mParams was filled in the
                // same order the ? placeholders were appended: session employee first, then levels
                // 1 to 4.
                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                foreach (OleDbParameter mParam in mParams)
                    mCmd1.Parameters.Add(mParam);
                dt = GlobalFunctions.getDataTable((objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));
                // The table takes the level column's name, so callers can find it in the DataSet
                // by pCalfrm.
                dt.TableName = mkey;
                mDs.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown pCalfrm, returns null with nothing stored in
                // this.ex.
                mDs = null;
            }

            return mDs;
        }


        /// <summary>
        /// Gets time sheet project list
        /// </summary>
        public DataTable GetTimeSheetProjList()
        {
            // Returns every employee's ProjectIds row from TimeSheetProjList, or null if the query
            // or the conversion throws.
            sb = new StringBuilder();
            var dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select emp_code, ProjectIds From TimeSheetProjList ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable((objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));

            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
            finally
            {

            }
            return dt;
        }


        /// <summary>
        /// Reports whether the current database's compatibility level is at least 130. For any
        /// BraneBex.GDatabaseType other than 2 it returns false without querying.
        /// </summary>
        public bool IScompatible()
        {
            DbDataReader mdr = null;
            bool status = false;
            try
            {
                if (BraneBex.GDatabaseType == 2)
                {
                    BraneBex.GetCommand(ref mCmd1);
                    sb = new StringBuilder();
                    sb.Append("  SELECT compatibility_level FROM sys.databases WHERE name = DB_NAME() ");
                    mCmd1.CommandText = sb.ToString();
                    mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mdr != null)
                    {
                        if (mdr.HasRows)
                        {
                            mdr.Read();
                            int level = Convert.ToInt32(mdr["compatibility_level"] + "");
                            // 130 is the compatibility level from which SQL Server accepts
                            // STRING_SPLIT, the function GetAllGroupAccNoList depends on when this
                            // returns true.
                            if (level >= 130)
                            {
                                status = true;
                            }
                            else
                            {
                                status = false;
                            }
                        }
                        mdr.Close();
                    }
                }
                return status;
            }
            catch (Exception ex)
            {
                // On an exception the value of status at that moment is returned, which is false
                // unless the level had already been read.
                return status;
            }
            finally
            {
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }
            }

        }
    }



}
