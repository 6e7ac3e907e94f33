/*
 * Holds the state that the home page's business object shares across its partial parts, and runs
 * two employee lookups against the session's database. The constructor must run first, because it
 * reads the provider string from the session and builds objDB, which every query goes through.
 * GetMasterIds copies one empinfo row into the master-id properties. EmpAprPeriod_PMSCatWise runs
 * nothing itself; it only returns a subquery for another query to embed.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using WebConnection;

namespace BridaFen
{
    // Members the home page pieces read and the portal sets: the poll of the day, the
    // employee's masters, access and document categories, the control grid of a page.
    public partial class HomePageComp
    {
        /// <summary>
        /// The poll is held in four fixed option slots; the caption, count and share with the same
        /// digit belong to the same option.
        /// </summary>
        public int mPollID { get; set; }
        public string mPollText { get; set; }
        public short mPollType { get; set; }
        public string mOptType1 { get; set; }
        public string mOptType2 { get; set; }
        public string mOptType3 { get; set; }
        public string mOptType4 { get; set; }
        public int mOptVal1 { get; set; }
        public int mOptVal2 { get; set; }
        public int mOptVal3 { get; set; }
        public int mOptVal4 { get; set; }
        public double mOpt1Per { get; set; }
        public double mOpt2Per { get; set; }
        public double mOpt3Per { get; set; }
        public double mOpt4Per { get; set; }
        /// <summary>
        /// GetMasterIds fills these from empinfo; each keeps its earlier value when the employee
        /// has no row.
        /// </summary>
        public string GradeID { get; set; }
        public string BranchID { get; set; }
        public string DeptID { get; set; }
        public string UnitID { get; set; }
        public string CategoryID { get; set; }
        public string GroupId { get; set; }
        public int CallFromAdminUser { get; set; }
        public string AllowGR { get; set; }
        public string AllowBR { get; set; }
        public string AllowDEPT { get; set; }
        public string AllowDIV { get; set; }
        public string AllowGRP { get; set; }
        public string AllowUNIT { get; set; }
        public string AllowCAT { get; set; }
        public string RestrictGR { get; set; }
        public string RestrictBR { get; set; }
        public string RestrictDEPT { get; set; }
        public string RestrictDIV { get; set; }
        public string RestrictGRP { get; set; }
        public string RestrictUNIT { get; set; }
        public string RestrictCAT { get; set; }
        public int DocCategoryId { get; set; }
        public string DocCategoryName { get; set; }
        public int WebFlag { get; set; }
        public string strModule_ID { get; set; }
        public GridView gv { get; set; }

        // The portal makes the home page's business object without arguments: it works on the
        // database of the session (Session["Provider"]).
        public HomePageComp()
        {
            // Convert.ToString turns a missing session entry into an empty string, so the factory
            // gets empty text rather than null.
            mProvider = Convert.ToString(System.Web.HttpContext.Current.Session["Provider"]);
            // objDB is the one gateway for every query of this class. mProvider is kept as well,
            // because the feature list hands it to a SqlDataSource as its connection string.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }

        // The appraisal periods open to the employee's PMS category: those for every category
        // (PMSCategoryIDs empty) or whose comma list of categories holds his.
        private string EmpAprPeriod_PMSCatWise(int mEmpCode, string with_nolock)
        {
            string mList, mCat;
            // Only the string-concatenation syntax differs per database; MySQL and Oracle are
            // named, and anything else falls to the SQL Server form.
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.MySQL:
                    // Both the stored list and the employee's category are wrapped in commas so
                    // that only whole entries match. The list "3,12" becomes ",3,12,", which
                    // matches the pattern "%,12,%" for category 12 but not "%,2,%" for category 2.
                    mList = "CONCAT(',', AppraisalPeriod.PMSCategoryIDs, ',')";
                    mCat = "CONCAT('%,', empinfo.PMSCategoryId, ',%')";
                    break;
                case (int)BraneBex.GetDatabaseType.Oracle:
                    mList = "',' || AppraisalPeriod.PMSCategoryIDs || ','";
                    mCat = "'%,' || empinfo.PMSCategoryId || ',%'";
                    break;
                default:
                    mList = "',' + AppraisalPeriod.PMSCategoryIDs + ','";
                    // The category is cast to text so that + joins strings rather than trying
                    // numeric addition.
                    mCat = "'%,' + CAST(empinfo.PMSCategoryId AS VARCHAR(10)) + ',%'";
                    break;
            }
            // with_nolock is placed after each table name, so it must be table-hint text or empty.
            // The employee code is an int and goes straight into the text without quoting. The two
            // tables are cross-joined, and the WHERE narrows empinfo to the one employee.
            return " SELECT AppraisalPeriod.PeriodId FROM AppraisalPeriod " + with_nolock + ", empinfo " + with_nolock +
                   " WHERE empinfo.emp_code = " + mEmpCode + " AND (AppraisalPeriod.PMSCategoryIDs IS NULL OR " + mList + " LIKE " + mCat + ") ";
        }

        // The employee's grade, branch, department, designation, division, unit, category and
        // group, which decide whether a poll is meant for him.
        public void GetMasterIds(int pEmpCode)
        {
            BraneBex.GetCommand(ref mCmd1);
            // OleDb binds by position, so the parameter name is only a label for the single ?
            // below.
            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
            DataSet ds = objDB.ExecDataSet("SELECT GradeId, BranchId, DeptId, DesigId, DivisionId, UnitId, CategoryId, GroupId FROM empinfo WHERE emp_code = ?", mCmd1.Parameters);
            // An unknown employee code returns quietly and leaves the master ids from any earlier
            // call in place.
            if (ds.Tables[0].Rows.Count == 0) return;
            DataRow dr = ds.Tables[0].Rows[0];
            // Convert.ToString maps a database NULL to an empty string, so unset masters come back
            // as "" rather than null.
            GradeID = Convert.ToString(dr["GradeId"]);
            BranchID = Convert.ToString(dr["BranchId"]);
            DeptID = Convert.ToString(dr["DeptId"]);
            DesigId = Convert.ToString(dr["DesigId"]);
            DivisionId = Convert.ToString(dr["DivisionId"]);
            UnitID = Convert.ToString(dr["UnitId"]);
            CategoryID = Convert.ToString(dr["CategoryId"]);
            GroupId = Convert.ToString(dr["GroupId"]);
        }
    }
}
