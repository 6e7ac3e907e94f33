/*
 * Builds the SQL behind employee search and several multi-select lookups: employees, job
 * descriptions, job roles narrowed by job description ids, skills narrowed by job role ids,
 * org-chart employees, expense heads and appraisal years. EmployeeMaster_LeftTrack runs its query
 * at once through the IDatabase that GalroNor.CreateFactory returns for mProvider, and returns a
 * DataTable. Every other method fills in the caller's SqlDataSource and passes it to
 * idb.GetSqlDataSource. The employee queries also append the RestrictALL and AllowALL session
 * fragments. Every method catches its own errors, stores them in GlobalFunctions.gException and
 * does not rethrow.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;
using System.Text;
using WebConnection;
using Microsoft.VisualBasic;
using TorriTix;
namespace BridaFen
{
    public partial class SearchData
    {
        #region EmployeeMaster
        /// <summary>
        /// Returns checked employees (checker 'Y') ordered by emp_code, or null on any failure, so
        /// callers must test for null and read GlobalFunctions.gException. Optional clauses come in
        /// this order: the status filter, the caller's filter, the session restrictions, then the
        /// approver subquery when mCalfrm is "hod".
        /// </summary>
        public static DataTable EmployeeMaster_LeftTrack(string mfilter, string mProvider, string Status, string mCalfrm = "", string mAprEmpCode = "")
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);
            OleDbCommand oCmd = null;
            DataTable dt = new DataTable();
            // oCmd only carries the parameter collection and the final text to idb.ExecDataSet.
            // Its placeholders are positional "?" marks, so parameters must be added in the same
            // order as they appear in the text.
            BraneBex.GetCommand(ref oCmd);
            try
            {
                mSelectQuery.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSelectQuery.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mSelectQuery.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' ");
                mSelectQuery.Append(GetEmpStatsuFilter(Status));
                if (mfilter != "")
                {
                    // The caller's filter may come with or without a leading "and", compared
                    // case-insensitively. For example, "empinfo.dept='HR'" becomes " And
                    // empinfo.dept='HR'", while "AND empinfo.dept='HR'" is appended unchanged.
                    if ((mfilter.Trim().Substring(0, 3).ToLower()) != "and")
                    {
                        mSelectQuery.Append(" And ");
                    }
                    mSelectQuery.Append(mfilter);
                }


                // The session restriction clauses are added only when PayrollUser reads as zero
                // and isEmployee is zero. Both RestrictALL and AllowALL must be present; if either
                // is missing, neither is added.
                if ((Conversion.Val(pg.Session["PayrollUser"]?.ToString()) == 0 && isEmployee == 0))
                {
                    if (pg.Session["RestrictALL"] != null & pg.Session["AllowALL"] != null)
                    {
                        mSelectQuery.Append(" And ");
                        mSelectQuery.Append(Convert.ToString(pg.Session["RestrictALL"]));
                        mSelectQuery.Append(" And ");
                        mSelectQuery.Append(Convert.ToString(pg.Session["AllowALL"]));
                    }
                }


                // For "hod" the list narrows to employees whose workflow row names mAprEmpCode as
                // approver, under rules for the WorkModule_ID_TimeSheet module and at an approval
                // level other than 1. This adds the query's only parameter.
                if (mCalfrm == "hod")
                {
                    mSelectQuery.Append(" and empinfo.emp_code in ( ");
                    mSelectQuery.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule  ");
                    mSelectQuery.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    mSelectQuery.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=?");
                    oCmd.Parameters.AddWithValue("@Apr_Emp_Code", mAprEmpCode);
                    mSelectQuery.Append(" And WorkFlow_Rule.WorkModule_ID=");
                    mSelectQuery.Append(WorkModule_ID_TimeSheet);
                    mSelectQuery.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    mSelectQuery.Append(")");
                }
                mSelectQuery.Append(" order by empinfo.emp_code asc");
                oCmd.CommandText = mSelectQuery.ToString();
                // idb.ExecDataSet receives the text and the positional parameters, and
                // GlobalFunctions.getDataTable turns its result into the table that is returned.
                dt = GlobalFunctions.getDataTable(idb.ExecDataSet(oCmd.CommandText, oCmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                dt = null;
                return null;
            }
        }
        /// <summary>
        /// Points the data source at the distinct job description names, sorted by name, with JDId
        /// exposed as JDId_Id. The query takes no parameters, and Colpos is always set to 1.
        /// </summary>
        public static void GetJDNameMultiSelect(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            string mSearch = "";
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSelectQuery.Append(" SELECT distinct JDName, JDId as JDId_Id FROM JDMaster ");
                mSelectQuery.Append(" ORDER BY JDName ");
                // The select text, provider name and connection string are all set before
                // idb.GetSqlDataSource gets the source. If an exception occurs, the source stays
                // as far as it was configured.
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists distinct job roles linked through JDRoles to the given job descriptions, sorted by
        /// role name. mJDId is a comma-separated id list; an empty string drops the filter and
        /// returns roles for every job description.
        /// </summary>
        public static void GetRolesMultiSelect(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mJDId)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);
            try
            {
                // Parameters are cleared first so entries from an earlier call on the same data
                // source don't shift the positional "?" bindings.
                mSqlDataSource.SelectParameters.Clear();
                mSelectQuery.Append(" select distinct JobRoleMaster.JobRoleName, JobRoleMaster.JobRoleId as JobRoleId_Id ");
                mSelectQuery.Append(" from JobRoleMaster inner join JDRoles ");
                mSelectQuery.Append(" on JobRoleMaster.JobRoleId=JDRoles.JobRoleId inner join JDMaster ");
                mSelectQuery.Append(" on JDMaster.JDId=JDRoles.JDId ");
                // "1=1" lets the optional id filter always begin with "And".
                mSelectQuery.Append(" where 1=1 ");
                if (mJDId != string.Empty)
                {
                    mSelectQuery.Append(" And JDMaster.JDId in (");
                    // Each id gets one placeholder and one trimmed parameter. For example, "3, 7"
                    // yields "in (?,?)" bound to @JDId0 = "3" and @JDId1 = "7".
                    string[] mJDIds = mJDId.Split(',');
                    for (int mIndex = 0; mIndex < mJDIds.Length; mIndex++)
                    {
                        mSelectQuery.Append(mIndex == 0 ? "?" : ",?");
                        mSqlDataSource.SelectParameters.Add("@JDId" + mIndex, mJDIds[mIndex].Trim());
                    }
                    mSelectQuery.Append(")");
                }
                mSelectQuery.Append(" order by JobRoleMaster.JobRoleName ");
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists distinct skills linked through JobSkills to the given job roles, sorted by skill
        /// name, with the same comma-list handling as GetRolesMultiSelect. It can therefore take
        /// the role ids chosen from that list.
        /// </summary>
        public static void GetSkillsMultiSelect(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mJobRoleId)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSqlDataSource.SelectParameters.Clear();
                mSelectQuery.Append(" SELECT DISTINCT ");
                mSelectQuery.Append(" SkillName, ");
                mSelectQuery.Append(" skillmast.SkillId as SkillId_Id ");
                mSelectQuery.Append(" FROM skillmast INNER JOIN JobSkills ");
                mSelectQuery.Append(" ON skillmast.SkillId=JobSkills.SkillId INNER JOIN JobRoleMaster ");
                mSelectQuery.Append(" ON JobRoleMaster.JobRoleId=JobSkills.JobRoleId ");
                mSelectQuery.Append(" WHERE 1=1 ");
                if (mJobRoleId != string.Empty)
                {
                    mSelectQuery.Append(" And JobRoleMaster.JobRoleId in (");
                    // For example, "12,15" yields "in (?,?)" bound to @JobRoleId0 = "12" and
                    // @JobRoleId1 = "15". An empty string skips this block entirely.
                    string[] mJobRoleIds = mJobRoleId.Split(',');
                    for (int mIndex = 0; mIndex < mJobRoleIds.Length; mIndex++)
                    {
                        mSelectQuery.Append(mIndex == 0 ? "?" : ",?");
                        mSqlDataSource.SelectParameters.Add("@JobRoleId" + mIndex, mJobRoleIds[mIndex].Trim());
                    }
                    mSelectQuery.Append(")");
                }
                mSelectQuery.Append(" order by SkillName ");
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists checked employees that appear in OrgChartView, with the same columns as
        /// EmployeeMaster_LeftTrack. Here the session restrictions apply whenever both values
        /// exist, with no PayrollUser check.
        /// </summary>
        public static void GetOrgChartEmployees(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string Status)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);
            try
            {
                mSelectQuery.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSelectQuery.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department, empinfo.gr_code as Grade  ");
                mSelectQuery.Append(" from OrgChartView inner join empinfo ON OrgChartView.Emp_Code = empinfo.Emp_Code ");
                mSelectQuery.Append(" where empinfo.checker='Y'  ");
                mSelectQuery.Append(GetEmpStatsuFilter(Status));
                mSqlDataSource.SelectParameters.Clear();
                if (pg.Session["RestrictALL"] != null & pg.Session["AllowALL"] != null)
                {
                    mSelectQuery.Append(" And ");
                    mSelectQuery.Append(Convert.ToString(pg.Session["RestrictALL"]));
                    mSelectQuery.Append(" And ");
                    mSelectQuery.Append(Convert.ToString(pg.Session["AllowALL"]));
                }
                // Keeps rows whose org-chart resign date is today or later and whose head employee
                // is active (EmpStatus 'A') with a resign date of today or later. The two "?"
                // marks are filled in order by the two parameters below.
                mSelectQuery.Append(" and  OrgChartView.do_resign >= ? and OrgChartView.HeadEmpCode  in(select emp_code from empinfo where  empinfo.EmpStatus ='A' and empinfo.Do_resign >= ?)");
                mSelectQuery.Append(" order by empinfo.emp_code asc");
                // Both parameters carry today's date, passed as a string typed as DateTime.
                mSqlDataSource.SelectParameters.Add("@Do_resign", TypeCode.DateTime, DateTime.Today.ToString());
                mSqlDataSource.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, DateTime.Today.ToString());
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Returns one row for each expense name and ExpenseID pair found in OthExpenseAssign.
        /// Because of the left join, an assigned ID with no OtherExpense row comes back with a null
        /// name.
        /// </summary>
        public static void GetExpenseHead(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);

            try
            {

                mSelectQuery.Append(" select OtherExpense.ExpenseName,OthExpenseAssign.ExpenseID ");
                mSelectQuery.Append(" from OthExpenseAssign  ");
                mSelectQuery.Append(" left join OtherExpense  on  OthExpenseAssign.ExpenseID = OtherExpense.ExpenseID  ");
                mSelectQuery.Append(" where OthExpenseAssign.ExpenseID in(select  ExpenseID from OthExpenseAssign group by ExpenseID) ");
                // Grouping collapses repeated assignments of the same expense into one row.
                mSelectQuery.Append(" group by OtherExpense.ExpenseName,OthExpenseAssign.ExpenseID  ");
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }

            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists each appraisal year in PastAppraisalInfo once. Year is bracketed in the query, and
        /// with no ORDER BY the database decides the row order.
        /// </summary>
        public static void AppraisalYear(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder mSelectQuery = new StringBuilder();
            Colpos = 1;
            Page pg = new Page();
            IDatabase idb = GalroNor.CreateFactory(mProvider);

            try
            {

                mSelectQuery.Append(" select [Year] from PastAppraisalInfo ");
                mSelectQuery.Append(" group by  [Year]  ");
                mSqlDataSource.SelectCommand = mSelectQuery.ToString();
                mSqlDataSource.ProviderName = idb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                idb.GetSqlDataSource(ref mSqlDataSource);
            }

            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        #endregion
    }
}
