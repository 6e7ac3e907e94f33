/*
 * Builds SELECT statements for lookup lists of organisation master data and binds each one to a
 * caller-supplied SqlDataSource, setting its provider name and connection string and then passing
 * it to the IDatabase that GalroNor.CreateFactory returns for the given provider. Most lookups
 * share one pipeline: a base query limited to Checker='Y' rows, an optional caller filter, row
 * restrictions read from session keys and rewritten from empinfo names to the master table, an
 * extra filter stored for the current request, and an ORDER BY. Callers set those per-request
 * values through the static properties before running a lookup. Exceptions raised while a query is
 * built or bound are caught and stored in GlobalFunctions.gException; the DataTable overload of
 * BranchMaster returns null instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using System.Web.UI;
using PelriZa.Interface;
using PelriZa.Factory;
using TorriTix;
using WebConnection;

namespace BridaFen
{
    #region SearchData
    public partial class SearchData
    {
        #region Prop
        /// <summary>
        /// Per-request flag read by the lookups. It is 0 when never set in this request or when
        /// there is no HttpContext. When it is 0, the master lookups add the session Restrict/Allow
        /// conditions; any other value skips them. When it is 1, GetProjectListReport narrows
        /// groups to the employees handled by the given approver. The getter unboxes the stored
        /// object straight to byte, so the value must be stored as a byte, which the setter's type
        /// already ensures.
        /// </summary>
        public static byte isEmployee
        {
            get { object v = GetRequestValue("SearchData.isEmployee"); return v == null ? (byte)0 : (byte)v; }
            set { SetRequestValue("SearchData.isEmployee", value); }
        }
        /// <summary>
        /// Extra SQL condition that GradeMaster and GradeMasterWithId append verbatim after the
        /// session restrictions and just before ORDER BY. No connector is added in front of it, so
        /// a stored value must start with its own " And ". When it is unset the getter returns
        /// null, and callers append an empty string in its place.
        /// </summary>
        public static string GradeMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.GradeMasterFilterCond"); }
            set { SetRequestValue("SearchData.GradeMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition that both BranchMaster and BranchMasterWithId append verbatim, with no added
        /// connector, right before " order by Branch". It is null when unset.
        /// </summary>
        public static string BranchMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.BranchMasterFilterCond"); }
            set { SetRequestValue("SearchData.BranchMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition appended as-is by DepartmentMaster and DepartmentMasterWithId just before "
        /// order by dept". It needs its own leading And.
        /// </summary>
        public static string DepartmentMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.DepartmentMasterFilterCond"); }
            set { SetRequestValue("SearchData.DepartmentMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition appended as-is by DivisionMaster before ORDER BY. It is read against the
        /// DivisionMaster table and must carry its own connector.
        /// </summary>
        public static string DivisionMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.DivisionMasterFilterCond"); }
            set { SetRequestValue("SearchData.DivisionMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition appended as-is by UnitMaster before " order by UnitName". It must carry its
        /// own leading connector.
        /// </summary>
        public static string UnitMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.UnitMasterFilterCond"); }
            set { SetRequestValue("SearchData.UnitMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition appended as-is by CategoryMaster before " order by CategoryName". It must
        /// carry its own leading connector.
        /// </summary>
        public static string CategoryMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.CategoryMasterFilterCond"); }
            set { SetRequestValue("SearchData.CategoryMasterFilterCond", value); }
        }

        /// <summary>
        /// Condition shared by GroupMaster and GroupMasterWithGroupAcc. Both append it verbatim
        /// before " order by GroupName", so a value set for one also affects the other within the
        /// same request.
        /// </summary>
        public static string GroupMasterFilterCond
        {
            get { return (string)GetRequestValue("SearchData.GroupMasterFilterCond"); }
            set { SetRequestValue("SearchData.GroupMasterFilterCond", value); }
        }

        /// <summary>
        /// Reads from HttpContext.Items, which lives for a single request, so a value set in one
        /// request is never seen by the next. Outside a request, for example on a background thread
        /// with no current context, it returns null.
        /// </summary>
        private static object GetRequestValue(string key)
        {
            HttpContext ctx = HttpContext.Current;
            return ctx != null ? ctx.Items[key] : null;
        }

        /// <summary>
        /// Stores the value only when a current HttpContext exists. Without one the write is
        /// silently dropped, and a later read returns null, which the getters turn into 0 or null.
        /// </summary>
        private static void SetRequestValue(string key, object value)
        {
            HttpContext ctx = HttpContext.Current;
            if (ctx != null)
            {
                ctx.Items[key] = value;
            }
        }
        #endregion
        StringBuilder sb;
        private const int WorkModule_ID_Leave = 1;
        private const int WorkModule_ID_Training = 2;
        private const int WorkModule_ID_Expense = 3;
        private const int WorkModule_ID_Attendance = 4;
        private const int WorkModule_ID_Reimbursement = 5;
        private const int WorkModule_ID_MISHR = 6;
        private const int WorkModule_ID_ExitRoute = 7;
        private const int WorkModule_ID_QueryHR = 8;
        private const int WorkModule_ID_PMS = 9;
        private const int WorkModule_ID_SwipeRequest = 10;
        private const int WorkModule_ID_Recruitment = 11;
        private const int WorkModule_ID_TimeSheet = 12;
        private const int WorkModule_ID_TravelDesk = 13;
        private const int WorkModule_ID_RequestDesk = 14;
        private const int WorkModule_ID_AppraisalTarget = 15;
        private const int WorkModule_ID_HODLogin = 16;
        private const int WorkModule_ID_OTApproval = 17;
        private const int WorkModule_ID_FlexiBasket = 18;
        private const int WorkModule_ID_ConfirmationRequest = 19;
        private const int WorkModule_ID_LoanAdjustment = 20;
        private const int WorkModule_ID_LeaveEncashment = 21;
        private const int WorkModule_ID_ExitClearance = 22;
        private const int WorkModule_ID_AssetsBooking = 25;
        private const int WorkModule_ID_ShortLeave = 26;
        private const int WorkModule_ID_Survey = 3000;
        string mProvider = "";
        IDatabase objDBLocal = null;
        /// <summary>
        /// Keeps the provider string and creates an IDatabase for it through the factory. The
        /// static lookups below do not use this instance state; each one builds its own IDatabase
        /// from the provider argument.
        /// </summary>
        public SearchData(string mProvider)
        {
            this.mProvider = mProvider;
            objDBLocal = GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Returns grade names only and sets Colpos to 0. A non-empty mFilterCond whose trimmed
        /// text does not begin with "and" gets " And " in front. For example, "Grade='G1'" becomes
        /// " And Grade='G1'", while "and Grade='G1'" is appended unchanged. Session restrictions
        /// apply only when Conversion.Val of Session["PayrollUser"] is 0 and isEmployee is 0. A
        /// missing PayrollUser converts to an empty string, Val("") is 0, and so the restrictions
        /// are added.
        /// </summary>
        public static void GradeMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 0;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                // The trailing space lets the filter and restriction fragments be appended
                // directly after the base WHERE clause.
                sb.Append("select Grade from empgrade where empgrade.Checker='Y' ");
                if (mFilterCond != "")
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    // Both RestrictGR and AllowGR must be present; if only one exists, neither is
                    // added. Each is written against empinfo.gr_code and rewritten for this table.
                    // For example, "empinfo.gr_code in ('G1')" becomes "empgrade.Grade in ('G1')".
                    // String.Replace is case-sensitive, so "EmpInfo" would be left unchanged.
                    if (page.Session["RestrictGR"] != null && page.Session["AllowGR"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictGR"]).Replace("empinfo", "empgrade").Replace("gr_code", "Grade"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowGR"]).Replace("empinfo", "empgrade").Replace("gr_code", "Grade"));
                    }
                }
                sb.Append(GradeMasterFilterCond ?? "");
                sb.Append(" order by empgrade.Grade ");
                // The statement is handed to the data source as text. The provider name comes from
                // the factory-created database, and the connection string is the provider argument
                // itself.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                // Control returns normally to the caller. The data source may still hold whatever
                // was assigned before the failure, so callers must check gException to detect an
                // error.
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Same query as GradeMaster plus the grade id aliased Grade_Id, with Colpos set to 1. The
        /// session restrictions here depend only on isEmployee being 0. The PayrollUser value is
        /// not consulted, so payroll users are still restricted.
        /// </summary>
        public static void GradeMasterWithId(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select Grade,GradeId as Grade_Id from empgrade where empgrade.Checker='Y' ");
                if (mFilterCond != "")
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictGR"] != null && page.Session["AllowGR"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictGR"]).Replace("empinfo", "empgrade").Replace("gr_code", "Grade"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowGR"]).Replace("empinfo", "empgrade").Replace("gr_code", "Grade"));
                    }
                }
                sb.Append(GradeMasterFilterCond ?? "");
                sb.Append(" order by empgrade.Grade ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Branch-name lookup with Colpos 0. It has the same filter, PayrollUser/isEmployee gate
        /// and per-request filter as GradeMaster. The session strings are rewritten from
        /// empinfo/br_code to empbranch/Branch.
        /// </summary>
        public static void BranchMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 0;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" select Branch from empbranch where empbranch.Checker='Y' ");
                if (mFilterCond != "")
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictBR"] != null && page.Session["AllowBR"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictBR"]).Replace("empinfo", "empbranch").Replace("br_code", "Branch"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowBR"]).Replace("empinfo", "empbranch").Replace("br_code", "Branch"));
                    }
                }
                sb.Append(BranchMasterFilterCond ?? "");
                sb.Append(" order by Branch");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Lists the distinct non-null UserMacName values from the attendence table with Colpos 0.
        /// For SQL Server and MySQL, empty strings are also excluded. Any other database type gets
        /// only the IS NOT NULL test. The mFilterCond argument is not added to this query.
        /// </summary>
        public static void MacName(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 0;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT DISTINCT UserMacName FROM attendence WHERE UserMacName IS NOT NULL ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" and UserMacName <> '' ");
                        break;
                }
                sb.Append(" ORDER BY UserMacName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }
        /// <summary>
        /// Branch names plus BranchId aliased Branch_Id, with Colpos 1. The session restrictions
        /// apply whenever isEmployee is 0, regardless of PayrollUser.
        /// </summary>
        public static void BranchMasterWithId(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" select Branch,BranchId as Branch_Id from empbranch where empbranch.Checker='Y' ");
                if (mFilterCond != "")
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictBR"] != null && page.Session["AllowBR"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictBR"]).Replace("empinfo", "empbranch").Replace("br_code", "Branch"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowBR"]).Replace("empinfo", "empbranch").Replace("br_code", "Branch"));
                    }
                }
                sb.Append(BranchMasterFilterCond ?? "");
                sb.Append(" order by Branch");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Returns branch rows as a DataTable instead of binding a data source. mFilterCond is
        /// appended right after the base WHERE clause without any check or added connector, so the
        /// caller must supply a leading And. No session restrictions or per-request filter are
        /// added. The command's parameters are cleared so it carries no values, and only its text
        /// and empty parameter list go to ExecDataSet.
        /// </summary>
        public static DataTable BranchMaster(string mProvider, string mFilterCond)
        {
            OleDbCommand objCmdSelect = null;
            DataTable dtb = new DataTable();
            // Fills objCmdSelect through the reference parameter; the command is created before
            // the try and so sits outside the catch.
            BraneBex.GetCommand(ref objCmdSelect);
            StringBuilder sb = new StringBuilder();
            IDatabase objLocalDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" select Branch from empbranch where empbranch.Checker='Y' ");
                sb.Append(mFilterCond);
                sb.Append(" order by Branch");
                objCmdSelect.CommandText = sb.ToString();
                objCmdSelect.Parameters.Clear();
                dtb = GlobalFunctions.getDataTable(objLocalDB.ExecDataSet(objCmdSelect.CommandText, objCmdSelect.Parameters));
                return dtb;
            }
            catch (Exception)
            {
                // Any failure while querying or converting yields null rather than an empty table,
                // so callers must null-check the result.
                dtb = null;
                return null;
            }
        }

        /// <summary>
        /// Returns dept aliased as Department with Colpos 0. Unlike the grade and branch lookups, a
        /// filter made only of whitespace counts as empty here. For the session restrictions only
        /// the table name empinfo is rewritten to empdept; column names in RestrictDEPT/AllowDEPT
        /// are kept as written.
        /// </summary>
        public static void DepartmentMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 0;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select dept as Department from empdept where empdept.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictDEPT"] != null && page.Session["AllowDEPT"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictDEPT"]).Replace("empinfo", "empdept"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowDEPT"]).Replace("empinfo", "empdept"));
                    }
                }
                sb.Append(DepartmentMasterFilterCond ?? "");
                sb.Append(" order by dept");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Returns dept and deptid aliased dept_id with Colpos 1, and takes no caller filter.
        /// Restrictions depend on isEmployee alone. DepartmentMasterFilterCond is still appended,
        /// so per-request narrowing stays available.
        /// </summary>
        public static void DepartmentMasterWithId(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select dept , deptid as dept_id from empdept where empdept.Checker='Y' ");
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictDEPT"] != null && page.Session["AllowDEPT"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictDEPT"]).Replace("empinfo", "empdept"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowDEPT"]).Replace("empinfo", "empdept"));
                    }
                }
                sb.Append(DepartmentMasterFilterCond ?? "");
                sb.Append(" order by dept");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Returns DivisionName and DivisionId aliased Division_Id with Colpos 1.
        /// RestrictDIV/AllowDIV have empinfo replaced by DivisionMaster and are added only when
        /// PayrollUser evaluates to 0 and isEmployee is 0.
        /// </summary>
        public static void DivisionMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            string StrFilterCond = "";
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select DivisionName,DivisionId as Division_Id  from DivisionMaster where DivisionMaster.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictDIV"] != null && page.Session["AllowDIV"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictDIV"]).Replace("empinfo", "DivisionMaster"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowDIV"]).Replace("empinfo", "DivisionMaster"));
                    }
                }
                sb.Append(DivisionMasterFilterCond ?? "");
                sb.Append(" order by DivisionName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Returns UnitName and UnitId aliased Unit_Id from EmpUnit with Colpos 1. The session
        /// strings RestrictUNIT/AllowUNIT are retargeted from empinfo to EmpUnit under the same
        /// PayrollUser and isEmployee gate.
        /// </summary>
        public static void UnitMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select UnitName,UnitId as Unit_Id  from EmpUnit where EmpUnit.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictUNIT"] != null && page.Session["AllowUNIT"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictUNIT"]).Replace("empinfo", "EmpUnit"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowUNIT"]).Replace("empinfo", "EmpUnit"));
                    }
                }
                sb.Append(UnitMasterFilterCond ?? "");
                sb.Append(" order by UnitName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Returns CategoryName and CategoryId aliased Category_Id from EmpCategory with Colpos 1.
        /// The session strings RestrictCAT/AllowCAT are rewritten to EmpCategory under the same
        /// gate as the other masters.
        /// </summary>
        public static void CategoryMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select CategoryName, CategoryId as Category_Id from EmpCategory where EmpCategory.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictCAT"] != null && page.Session["AllowCAT"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictCAT"]).Replace("empinfo", "EmpCategory"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowCAT"]).Replace("empinfo", "EmpCategory"));
                    }
                }
                sb.Append(CategoryMasterFilterCond ?? "");
                sb.Append(" order by CategoryName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Lists batch master rows that have at least one matching atten row; DISTINCT collapses
        /// the duplicates the join would produce for a batch with many attendance rows. Only rows
        /// with batchfor = 0 are kept. There is no Checker test, no session restriction, no
        /// per-request filter and no ORDER BY, so row order is left to the database. Colpos is 1
        /// although five columns are returned.
        /// </summary>
        public static void BatchMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {
            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                // The \t characters are tabs, which SQL treats as ordinary whitespace.
                sb.Append("SELECT\tDISTINCT  BatchMast.BatchCode,BatchMast.Batchid,  BatchMast.Remark, BatchMast.mnth_year, Date_of_process ");
                sb.Append("from\tbatchmast   ");
                sb.Append("INNER JOIN atten ON batchmast.BatchId = atten.BatchId     ");
                sb.Append("\tWHERE batchfor = 0    ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Returns GroupName and GroupId aliased Group_Id from EmpGroup with Colpos 1.
        /// RestrictGRP/AllowGRP are rewritten to EmpGroup and added only when PayrollUser is 0 and
        /// isEmployee is 0.
        /// </summary>
        public static void GroupMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("select GroupName, GroupId as Group_Id from EmpGroup where EmpGroup.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (Conversion.Val(Convert.ToString(page.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (page.Session["RestrictGRP"] != null && page.Session["AllowGRP"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictGRP"]).Replace("empinfo", "EmpGroup"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowGRP"]).Replace("empinfo", "EmpGroup"));
                    }
                }
                sb.Append(GroupMasterFilterCond ?? "");
                sb.Append(" order by GroupName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Returns groups that appear on travel expense lines, using an IN subquery over the
        /// distinct non-null groupid values of TravelExpenseTrans. A positive intEmpCode joins in
        /// the expense masters. The isEmployee flag then adds the approver filter inside the
        /// subquery, and the closing parenthesis before ORDER BY ends that subquery.
        /// </summary>
        public static void GetProjectListReport(ref SqlDataSource mSqlDataSource, string mProvider, int intEmpCode)
        {
            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append("SELECT GroupID, GroupName FROM EmpGroup WHERE GroupID IN(");
                sb.Append(" Select distinct groupid from TravelExpenseTrans ");
                if (intEmpCode > 0)
                {
                    sb.Append(" Inner Join TravelExpenseMast  ");
                    sb.Append(" On TravelExpenseMast.VouchNo = TravelExpenseTrans.VouchNo ");
                }
                sb.Append(" where groupid is not null ");
                // Worked example: with isEmployee 1 and intEmpCode 42, only expense vouchers whose
                // Emp_Code belongs to an employee who has 42 as an approver in work module 3 are
                // kept, with approval level 1 excluded. The 3 is the same value as
                // WorkModule_ID_Expense. The employee code is an int, so its text is only digits
                // or a minus sign.
                if (isEmployee == 1)
                {
                    StringBuilder sbEmpCode = new StringBuilder();
                    sbEmpCode.Append(" AND TravelexpenseMast.Emp_Code In ( ");
                    sbEmpCode.Append(" SELECT WorkFlowEmpInfo.emp_code   ");
                    sbEmpCode.Append(" FROM WorkFlowEmpInfo INNER JOIN WorkFlow_Rule   ");
                    sbEmpCode.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id    ");
                    sbEmpCode.Append(" Where WorkFlow_Rule.WorkModule_ID = 3 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sbEmpCode.Append(intEmpCode);
                    sbEmpCode.Append(" AND WorkFlowEmpInfo.apr_level_id <> 1 ) ");
                    sb.Append(sbEmpCode);
                }
                sb.Append(") ORDER BY GroupName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Lists employees whose WebUserGroupIds contain the id 19, ordered by emp_t_code. The
        /// stored parameters are cleared first so none from an earlier use of the same data source
        /// are carried into this query, which is then passed by reference to SetEmployeeStatus.
        /// </summary>
        public static void getOnboardHr(ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            mSqlDataSource.SelectParameters.Clear();
            try
            {
                // Wrapping the comma-separated list in commas makes the LIKE match 19 only as a
                // whole element. For example, "5,19,30" becomes ",5,19,30," and matches, while
                // "119" becomes ",119," and does not. SQL Server joins the strings with +, and
                // MySQL uses CONCAT. For any other database type no SELECT text is produced here.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" select emp_code,emp_T_code,Emp_name from empinfo where 1=1 AND ");
                        sb.Append(" (',' + WebUserGroupIds + ',') like '%,19,%' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select emp_code,emp_T_code,Emp_name from empinfo where 1=1 AND ");
                        sb.Append(" CONCAT(',', WebUserGroupIds, ',') like '%,19,%' ");
                        break;
                }
                // The status and checker conditions are appended after the group test and before
                // ORDER BY, so their order in the builder matters.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, "1", "empinfo");
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" order by emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }
        /// <summary>
        /// Lists every benefit item with its id, sorted by name. There is no Checker or session
        /// filter, and intEmpCode does not change the query.
        /// </summary>
        public static void getBIK_ItemMaster(ref SqlDataSource mSqlDataSource, string mProvider, int intEmpCode)
        {
            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" Select ItemId, ItemName ");
                sb.Append(" From BIK_ItemMaster Order By ItemName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Same row selection as GroupMaster, plus the five GroupAccNo columns aliased Group1 to
        /// Group5, with Colpos 1. The session restrictions depend on isEmployee only, not on
        /// PayrollUser. GroupMasterFilterCond, which GroupMaster also uses, is appended before
        /// ORDER BY.
        /// </summary>
        public static void GroupMasterWithGroupAcc(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {


            StringBuilder sb = new StringBuilder();
            string StrFilterCond = "";
            Colpos = 1;
            Page page = new Page();
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT GroupName, GroupId as Group_Id, EmpGroup.GroupAccNo1 AS Group1, EmpGroup.GroupAccNo2 AS Group2, ");
                sb.Append(" EmpGroup.GroupAccNo3 AS Group3, EmpGroup.GroupAccNo4 AS Group4, EmpGroup.GroupAccNo5 AS Group5 ");
                sb.Append(" FROM EmpGroup where EmpGroup.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                if (isEmployee == 0)
                {
                    if (page.Session["RestrictGRP"] != null && page.Session["AllowGRP"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["RestrictGRP"]).Replace("empinfo", "EmpGroup"));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(page.Session["AllowGRP"]).Replace("empinfo", "EmpGroup"));
                    }
                }
                sb.Append(GroupMasterFilterCond ?? "");
                sb.Append(" order by GroupName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }


        /// <summary>
        /// Returns DesigName and DesigId aliased Desig_Id for Checker='Y' designations with Colpos
        /// 1. The optional caller filter is the only extra condition: no session restriction or
        /// per-request filter is applied.
        /// </summary>
        public static void DesigMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCond = "")
        {
            Colpos = 1;
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                // Unlike the other lookups, the builder is created inside the try, and no Page is
                // used because this query needs no session values.
                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT DesigName, DesigId as Desig_Id ");
                sb.Append(" FROM DesigMaster WHERE DesigMaster.Checker='Y' ");
                if (mFilterCond.Trim() != string.Empty)
                {
                    if (mFilterCond.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilterCond);
                }
                sb.Append(" ORDER BY DesigName");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
            }
        }
    }
    #endregion
}
