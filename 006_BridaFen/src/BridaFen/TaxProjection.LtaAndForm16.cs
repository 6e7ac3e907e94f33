/*
 * Builds and runs parameterised SQL over the expenses, EmpLTA, reim_mas, form16 and empinfo tables
 * for employee tax screens. Grid-facing methods write a SELECT text and its parameters into a
 * caller's SqlDataSource and pass it to objDB.GetSqlDataSource. The other methods run their text
 * through objDB with the shared mCmd1 command and return a DataTable, a count or a success flag.
 * Every query uses positional ? placeholders, so parameters are always added in the same order
 * their placeholders appear in the text. mCmd1 and, in several methods, the sb field are instance
 * state reassigned on each call, so calls on one instance must not overlap; SaveEmpLTA is the only
 * method that wraps its writes in a transaction.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using PelriZa;
using WebConnection;
using TorriTix;

namespace BridaFen
{
    public partial class TaxProjection : EmpInfo
    {
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        public void PerksListAdmin(ref SqlDataSource mSqlDataSource1, string mFromDt, string mToDt, string mPaymentType, string mProposedType, string mFilter, string WithDocFilter, string strEmpStatus, bool ForPaymentDropDown = false)
        {
            // Parameters must be added in the order their ? placeholders appear: the two dates,
            // then type and type_of_payment, then IsHouseLetOut, then whatever SetEmployeeStatus
            // adds.
            StringBuilder sb = new StringBuilder();
            string mType = string.Empty, mTypeOfPayment = string.Empty, mHousingType = string.Empty; // HDFC, LIC, REPAYMNT

            // Expense rows are joined to their employee and limited to an inclusive date range;
            // when mFromDt and mToDt are equal, only rows whose dt equals that value match.
            sb.Append(" select expenses.sr_no, expenses.emp_code, empinfo.emp_t_code, ");
            sb.Append(" empinfo.emp_name, dt, type, type_of_payment, ");
            sb.Append(" decamt, webdecamt, amt, WebMadeAmt, ");
            sb.Append(" docname, expenses.nar, expenses.stayingin, expenses.HOwnerPan, expenses.ApproverRemark,IsHouseLetOut ");
            sb.Append(" from expenses inner join empinfo ");
            sb.Append(" on expenses.emp_code = empinfo.emp_code ");
            sb.Append(" where 1=1 and dt >= ? and dt <= ? ");

            // Oracle and MSSQL get separate filter text. The Oracle branch also accepts NULL in
            // decamt or amt and tests DocName only for NULL. The MSSQL branch requires decamt or
            // amt to be exactly 0 and treats an empty DocName the same as a NULL one.
            if (BraneBex.GDatabaseType == 3) // Oracle
            {
                // ForPaymentDropDown skips the Declared/Made filter, so every row in the range is
                // returned whichever amounts are filled.
                if (!ForPaymentDropDown)
                {
                    // 'Declared' picks rows where webdecamt is non-zero but decamt is still zero
                    // (or NULL under Oracle), and 'Made' does the same with webmadeamt and amt;
                    // any other mProposedType adds no amount filter.
                    if (mProposedType == "Declared")
                    {
                        sb.Append(" and webdecamt <> 0 and (decamt =0 or decamt is null) ");
                    }
                    else if (mProposedType == "Made")
                    {
                        sb.Append("and webmadeamt <> 0 and (amt =0 or amt is null) ");
                    }
                }
                // WithDocFilter 'Y' keeps rows with a document name and 'N' keeps rows without
                // one; any other value leaves documents unfiltered.
                if (WithDocFilter == "Y")
                {
                    sb.Append(" AND expenses.DocName is not null ");
                }
                else if (WithDocFilter == "N")
                {
                    sb.Append(" AND expenses.DocName is  null ");
                }
            }
            else // MSSQL
            {
                if (!ForPaymentDropDown)
                {
                    if (mProposedType == "Declared")
                    {
                        // Under MSSQL a row whose decamt is NULL does not satisfy decamt = 0,
                        // because a comparison with NULL is never true.
                        sb.Append(" and webdecamt <> 0 and decamt = 0 ");
                    }
                    else if (mProposedType == "Made")
                    {
                        sb.Append("and webmadeamt <> 0 and amt = 0 ");
                    }
                }
                if (WithDocFilter == "Y")
                {
                    sb.Append(" AND ( expenses.DocName is not null AND expenses.DocName <> '' ) ");
                }
                else if (WithDocFilter == "N")
                {
                    sb.Append(" AND ( expenses.DocName is  null OR expenses.DocName='' ) ");
                }
            }

            // 'All' skips the type filter entirely. Any other value is turned into type codes
            // further down, and the two placeholders here must stay in step with the parameters
            // added there.
            if (mPaymentType != "All")  
            {
                sb.Append(" and Expenses.type = ? and Expenses.type_of_payment = ? ");
            }

            // Rows flagged IsProjOnly are excluded, and a NULL flag counts as not projection-only;
            // getExistingExpensesCount and the three report methods use the same test.
            sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
            // mFilter is appended as raw SQL with no parameters of its own, so it must contain no
            // ? placeholders or the positional binding below would shift.
            sb.Append(mFilter);
            
            // A data source passed in again would otherwise keep the previous call's parameters,
            // and they would bind to the new placeholders out of order.
            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectParameters.Add("@dtfrom", DbType.Date, mFromDt);
            mSqlDataSource1.SelectParameters.Add("@dtto", DbType.Date, mToDt);

            if (mPaymentType != "All")
            {
                // GetInvestmentTags splits the single payment-type key into the type code, the
                // type_of_payment code and a housing value through its three ref outputs.
                GetInvestmentTags(mPaymentType, ref mType, ref mTypeOfPayment, ref mHousingType);
                mSqlDataSource1.SelectParameters.Add("@type", DbType.String, mType);
                mSqlDataSource1.SelectParameters.Add("@typeofpayment", TypeCode.String, mTypeOfPayment);
                // Only the D/D combination gets an extra IsHouseLetOut condition, bound to the
                // housing value. It is appended after mFilter, which keeps the order intact only
                // because mFilter carries no placeholders.
                if (mType == "D" && mTypeOfPayment == "D")
                {
                    sb.Append(" and IsHouseLetOut = ? ");
                    mSqlDataSource1.SelectParameters.Add("@IsHouseLetOut", DbType.String, mHousingType);
                }
            }
            // Runs while the WHERE clause is still open and after all other parameters are added.
            // It receives both the builder and the data source by ref, so any condition it appends
            // can be paired with a parameter in the matching position.
            GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo"); 

            // ORDER BY must come after every condition, so it is appended only once all filters
            // are in place.
            sb.Append(" order by empinfo.emp_t_code, dt ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            // Provider name and connection string come from objDB and the Provider member, so the
            // grid query runs against the same database as the rest of this class.
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = Provider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        public bool SaveEmpLTA(Int32 mEmp_Code, string mCol_code, Int32 mExmpYear1, Int32 mExmpYear2, System.Collections.Generic.List<string> mExemptedList)
        {
            // Replaces an employee's yearly exemption flags for one column over an inclusive year
            // range. Existing rows in the range are deleted, then one row per year is inserted,
            // all inside one transaction so a failure leaves the old rows in place.
            try
            {
                StringBuilder sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                //DELETE EXISTING ROW IF ANY
                sb.Remove(0, sb.Length);
                // Deleting the whole range first means a year that already has a row never gets a
                // duplicate. Years dropped from mExemptedList are rewritten as 'N' rather than
                // left as 'Y'.
                sb.Append("DELETE FROM EmpLTA WHERE Emp_Code=? And Col_code=? And ExmpYear>=? And ExmpYear<=? ");
                // The transaction starts before the delete so the delete and every insert commit
                // or roll back together.
                objDB.BeginTrans();
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Col_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ExmpYear1", OleDbType.Integer);
                mCmd1.Parameters.Add("@ExmpYear2", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = mEmp_Code;
                mCmd1.Parameters["@Col_code"].Value = mCol_code;
                mCmd1.Parameters["@ExmpYear1"].Value = mExmpYear1;
                mCmd1.Parameters["@ExmpYear2"].Value = mExmpYear2;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                //INSERT

                sb.Remove(0, sb.Length);
                // Parameters are rebuilt because the insert has a different set and order of
                // placeholders than the delete.
                sb.Append("INSERT INTO EmpLTA(Emp_Code, Col_code, ExmpYear, Exempted) ");
                sb.Append(" VALUES(?, ?, ?, ?) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Col_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ExmpYear", OleDbType.Integer);
                mCmd1.Parameters.Add("@Exempted", OleDbType.VarChar);
                mCmd1.Parameters["@Emp_Code"].Value = mEmp_Code;
                mCmd1.Parameters["@Col_code"].Value = mCol_code;
                // Example: years 2020 to 2023 with mExemptedList holding "2021" and "2023" insert
                // 2020 N, 2021 Y, 2022 N and 2023 Y. If mExmpYear1 is greater than mExmpYear2,
                // nothing is deleted or inserted and the empty transaction still commits.
                for (Int32 iYear = mExmpYear1; iYear <= mExmpYear2; iYear++)
                {
                    mCmd1.Parameters["@ExmpYear"].Value = iYear;
                    // The list is matched by string, so entries must be the plain digits
                    // Convert.ToString(int) produces. " 2021" or "02021" would not match, and that
                    // year would be saved as 'N'.
                    if (mExemptedList.Contains(Convert.ToString(iYear)))
                        mCmd1.Parameters["@Exempted"].Value = "Y";
                    else
                        mCmd1.Parameters["@Exempted"].Value = "N";
                    // Emp_Code and Col_code keep the values set before the loop; only the year and
                    // the flag change between executions.
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                // An exception in the delete or in any insert rolls back the whole set and is
                // reported only through the false return.
                objDB.RollbackTrans(true);
                return false;
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Get Semployee By Column
        // mFilterCond: sql strings used in filtering empinfo table, used here when filtering by Department/Grade/Category
        public void GetLTAEmpList(ref SqlDataSource SqlDataSource1, string mColumn, Int32 mYear1, Int32 mYear2, string mFilterCond)
        {
            // Produces one row per empinfo employee with three columns per year in the range. The
            // per-year columns are written into the SELECT text because column lists cannot be
            // bound as parameters.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name ");
                Int32 iCnt = 0;
                //dynamically building custom columns
                for (Int32 iYear = mYear1; iYear <= mYear2; iYear++)
                {
                    iCnt = iCnt + 1; //Only one purpose to give unique name to each Column

                    // YearN sums 1 for a 'Y' row and 0 for any other flag in that year. With no
                    // row for that year the outer CASE has no ELSE, so the sum is NULL. Example:
                    // years 2021 to 2022 give Year1, Amount1, Form161, Year2, Amount2, Form162,
                    // with Year1 referring to 2021.
                    sb.Append(", SUM(CASE ExmpYear WHEN ");
                    sb.Append(iYear);
                    sb.Append(" THEN (CASE Exempted WHEN 'Y' THEN 1 ");
                    // Aliases are wrapped in double quotes, which both Oracle and MSSQL accept as
                    // quoted identifiers.
                    sb.Append(" ELSE 0 END) END) AS \"");
                    sb.Append("Year");
                    sb.Append(iCnt);
                    // AmountN and Form16N are empty-string columns that this query never fills.
                    sb.Append("\", '' AS \"Amount");
                    sb.Append(iCnt);
                    sb.Append("\", '' AS \"Form16");
                    sb.Append(iCnt);
                    sb.Append("\"");
                }
                // The year and column conditions sit in the ON clause rather than the WHERE.
                // Employees with no matching EmpLTA rows therefore still appear, with NULL year
                // columns, instead of being dropped by the left join.
                sb.Append(" FROM empinfo LEFT JOIN EmpLTA ");
                sb.Append(" ON empinfo.emp_code = EmpLTA.Emp_Code ");
                sb.Append(" AND (EmpLTA.ExmpYear >= ? AND EmpLTA.ExmpYear <= ? AND EmpLTA.Col_code = ?) ");
                sb.Append(" WHERE 1=1 ");
                // mFilterCond is raw SQL over empinfo with no parameters of its own. It is
                // appended after the three placeholders in the ON clause.
                sb.Append(mFilterCond);
                sb.Append(" GROUP BY empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name ");
                sb.Append(" ORDER BY empinfo.emp_t_code, empinfo.emp_name ");
                SqlDataSource1.SelectCommand = sb.ToString();
                SqlDataSource1.SelectParameters.Clear();
                // Parameter order matches the ON clause: lower year, upper year, then the column
                // code.
                SqlDataSource1.SelectParameters.Add("@ExmpYear1", DbType.Int32, Convert.ToString(mYear1));
                SqlDataSource1.SelectParameters.Add("@ExmpYear2", DbType.Int32, Convert.ToString(mYear2));
                SqlDataSource1.SelectParameters.Add("@Col_code", DbType.String, mColumn);
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = Provider;
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception)
            {
                // Nothing to do
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Get LTA Amount from Reim_mas for any specified years
        public DataTable GetLTAEmpAmt(string mColumn, Int32 mYear1, Int32 mYear2, string mFilterCond)
        {
            // Returns one row per employee that has reim_mas rows for the column in the range,
            // with one summed supportingamt column per year. Employees without such rows are
            // absent rather than shown as zero.
            DataTable dtbl = new DataTable();
            try
            {
                StringBuilder sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT reim_mas.emp_code");
                for (Int32 iYear = mYear1; iYear <= mYear2; iYear++)
                {
                    // The year is taken from the first four characters of year1, so a value
                    // starting with 2021 counts toward 2021. Columns are named by the year itself,
                    // e.g. "2021Amount", unlike the counter-based names in GetLTAEmpList.
                    sb.Append(", SUM(CASE WHEN LEFT(year1, 4) = ");
                    sb.Append(iYear);
                    // The alias must be quoted because it starts with a digit.
                    sb.Append(" THEN supportingamt ELSE 0 END) as \"");
                    sb.Append(iYear);
                    sb.Append("Amount\"");
                }
                // empinfo is joined so that mFilterCond can refer to its columns; only
                // reim_mas.emp_code and the year sums are returned.
                sb.Append(" FROM reim_mas, empinfo WHERE reim_mas.emp_code = empinfo.emp_code ");
                // The three placeholders bind in order to col_code, the lower year and the upper
                // year, matching the parameters added below.
                sb.Append(" And col_code=? And LEFT(year1,4)>=? And LEFT(year1,4)<=? ");
                sb.Append(mFilterCond);
                sb.Append(" GROUP BY reim_mas.emp_code ");
                sb.Append(" ORDER BY reim_mas.emp_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@col_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@year1", OleDbType.Integer);
                mCmd1.Parameters.Add("@year2", OleDbType.Integer);
                mCmd1.Parameters["@col_code"].Value = mColumn;
                mCmd1.Parameters["@year1"].Value = mYear1;
                mCmd1.Parameters["@year2"].Value = mYear2;

                // A query error returns null rather than an empty table, so callers must check for
                // null before reading rows.
                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception)
            {
                dtbl = null;
                return null;
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Get list of employees with Form16 uploaded
        public DataTable GetForm16EmpList(Int32 mYear1, Int32 mYear2, string mFilterCond)
        {
            // Returns one row per employee with form16 rows in the inclusive ForYear range that
            // also passes mFilterCond. Employees with none are absent, and null is returned on any
            // failure.
            DataTable dtbl = new DataTable();
            try
            {
                StringBuilder sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append("SELECT form16.emp_code");
                for (Int32 iYear = mYear1; iYear <= mYear2; iYear++)
                {
                    // Each year column counts the employee's form16 rows for that ForYear, so 1 or
                    // more means at least one exists. Example: rows for 2021, 2021 and 2023 with
                    // range 2021 to 2023 give 2021Form16 = 2, 2022Form16 = 0 and 2023Form16 = 1.
                    sb.Append(", SUM(CASE ForYear WHEN ");
                    sb.Append(iYear);
                    sb.Append(" THEN 1 ELSE 0 END) AS \"");
                    sb.Append(iYear);
                    sb.Append("Form16\"");
                }
                sb.Append(" FROM form16, empinfo ");
                sb.Append(" WHERE form16.emp_code = empinfo.emp_code AND ");
                // Only the two year bounds are placeholders, so mFilterCond appended next must
                // carry none.
                sb.Append(" form16.ForYear>=? AND form16.ForYear<=? ");
                sb.Append(mFilterCond);
                sb.Append(" GROUP BY form16.emp_code ");
                sb.Append(" ORDER BY form16.emp_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@year1", OleDbType.Integer);
                mCmd1.Parameters.Add("@year2", OleDbType.Integer);
                mCmd1.Parameters["@year1"].Value = mYear1;
                mCmd1.Parameters["@year2"].Value = mYear2;

                dtbl = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtbl;
            }
            catch (Exception)
            {
                dtbl = null;
                return null;
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        // For EmpFlagsAgain.aspx page

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Update Deductions In Empinfo Table
        public Int32 EmpFlag_emp_code { get; set; }
        public string EmpFlag_emp_name { get; set; }
        /// <summary>
        /// These EmpFlag properties carry one employee's flags into UpdateEmpFlag. Set them before
        /// calling it, since it writes every property mapped in its SET clause, and byte flags left
        /// unset go in as 0.
        /// </summary>
        public byte EmpFlag_pf_flag { get; set; }
        public byte EmpFlag_esic_flag { get; set; }
        public byte EmpFlag_lab_flag { get; set; }
        public string EmpFlag_desig { get; set; }
        public string EmpFlag_emp_t_code { get; set; }
        public string EmpFlag_stayingin { get; set; }
        public string EmpFlag_SurchargeApp { get; set; }
        public byte EmpFlag_Add80D { get; set; }
        public byte EmpFlag_Add80DD { get; set; }
        public byte EmpFlag_pf_noncont { get; set; }
        public string EmpFlag_NRIFlag { get; set; }
        public byte EmpFlag_Add80D1 { get; set; }
        public string EmpFlag_IsLwfManager { get; set; }
        public string EmpFlag_IsProfessional { get; set; }
        public string EmpFlag_IsSupervisor { get; set; }
        public string EmpFlag_IsDirector { get; set; }
		
        /// <summary>
        /// Writes the EmpFlag values onto the empinfo row whose emp_code equals EmpFlag_emp_code,
        /// without a transaction. It returns true whenever the statement runs without an exception,
        /// even if no row matched; any exception yields false.
        /// </summary>
        public bool UpdateEmpFlag()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" UPDATE empinfo SET Add80D1=?, Add80D=?, Add80DD=?, ");
                sb.Append(" NRIFlag=?, pf_noncont=?, IsProfessional=?, IsLwfManager=?, ");
                sb.Append(" IsSupervisor=?, lab_flag=?, pf_flag=?, esic_flag=?, SurchargeApp=?, ");
                sb.Append(" desig=?, stayingin=?, IsDirector=? ");
                // emp_code is the last placeholder because the WHERE follows the SET list. The
                // parameters below are added in exactly this order, since OleDb binds ? by
                // position, not by name.
                sb.Append(" WHERE emp_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Byte flags are bound as TinyInt and text flags as VarChar, matching the property
                // types.
                mCmd1.Parameters.Add("@Add80D1", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Add80D", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Add80DD", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@NRIFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@pf_noncont", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@IsProfessional", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsLwfManager", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsSupervisor", OleDbType.VarChar);
                mCmd1.Parameters.Add("@lab_flag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@pf_flag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@esic_flag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SurchargeApp", OleDbType.VarChar);
                mCmd1.Parameters.Add("@desig", OleDbType.VarChar);
                mCmd1.Parameters.Add("@stayingin", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsDirector", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@Add80D1"].Value = EmpFlag_Add80D1;
                mCmd1.Parameters["@Add80D"].Value = EmpFlag_Add80D;
                mCmd1.Parameters["@Add80DD"].Value = EmpFlag_Add80DD;
                mCmd1.Parameters["@NRIFlag"].Value = EmpFlag_NRIFlag;
                mCmd1.Parameters["@pf_noncont"].Value = EmpFlag_pf_noncont;
                mCmd1.Parameters["@IsProfessional"].Value = EmpFlag_IsProfessional;
                mCmd1.Parameters["@IsLwfManager"].Value = EmpFlag_IsLwfManager;
                mCmd1.Parameters["@IsSupervisor"].Value = EmpFlag_IsSupervisor;
                mCmd1.Parameters["@lab_flag"].Value = EmpFlag_lab_flag;
                mCmd1.Parameters["@pf_flag"].Value = EmpFlag_pf_flag;
                mCmd1.Parameters["@esic_flag"].Value = EmpFlag_esic_flag;
                mCmd1.Parameters["@SurchargeApp"].Value = EmpFlag_SurchargeApp;
                mCmd1.Parameters["@desig"].Value = EmpFlag_desig;
                mCmd1.Parameters["@stayingin"].Value = EmpFlag_stayingin;
                mCmd1.Parameters["@IsDirector"].Value = EmpFlag_IsDirector;
                mCmd1.Parameters["@emp_code"].Value = EmpFlag_emp_code;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;

            }
            finally
            {
                // nothing to do
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Get employees with Tax Details
        public void GetEmpFlagList(ref SqlDataSource mSqlDataSource1, string mFilterCond, string mStatus)
        {
            // Lists employees with their tax flag columns, filtered by mFilterCond and optionally
            // by leaving and joining dates relative to today, and ordered by emp_t_code.
            try
            {
                StringBuilder sb = new StringBuilder();
                DateTime dtemp;
                mSqlDataSource1.SelectParameters.Clear();

                sb.Append(" Select emp_code, emp_name, emp_t_code, ");
                sb.Append(" Add80D1, Add80D, Add80DD, NRIFlag, pf_noncont, IsProfessional, ");
                sb.Append(" IsLwfManager, IsSupervisor, lab_flag, pf_flag, esic_flag, ");
                sb.Append(" SurchargeApp, desig, stayingin, IsDirector ");
                sb.Append(" from empinfo Where 1=1 ");
                sb.Append(mFilterCond);

                // Status "1" keeps employees who joined on or before today and whose do_left is
                // today or later. A NULL do_left fails the comparison and drops the row.
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    // Today's date at midnight is passed as a string and typed as DateTime for the
                    // data source to convert.
                    mSqlDataSource1.SelectParameters.Add("@do_left", TypeCode.DateTime, (dtemp = DateTime.Now).Date.ToString());
                    mSqlDataSource1.SelectParameters.Add("@do_join", TypeCode.DateTime, (dtemp = DateTime.Now).Date.ToString());
                }
                // Status "2" keeps employees whose do_left is on or before today; any other status
                // value adds no date filter.
                if (mStatus == "2")
                {
                    sb.Append(" and empinfo.do_left <= ? ");
                    mSqlDataSource1.SelectParameters.Add("@do_left", TypeCode.DateTime, (dtemp = DateTime.Today).Date.ToString());

                }

                sb.Append(" Order by empinfo.emp_t_code ");
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = Provider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
                // Nothing to do
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        // Checks if Employee Tax Details exists in designated period
        /// <summary>
        /// Get Employee's Existing Expenses count For Selected Period
        /// </summary>
        /// <param name="pEmp_Code"></param>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="pErrMsg"></param>
        /// <returns></returns>
        public Int32 getExistingExpensesCount(Int32 pEmp_Code, DateTime pFromDate, DateTime pToDate, ref string pErrMsg)
        {
            // Returns how many non-projection expense rows the employee has between the two dates
            // inclusive. On failure it also returns 0 but sets pErrMsg, so a caller must check
            // pErrMsg to tell no rows from a failed query; on success pErrMsg is left untouched.
            try
            {
                Int32 iCount = 0;
                System.Data.Common.DbDataReader mysqlReader = null;

                BraneBex.GetCommand(ref mCmd1);
                // This reuses the instance sb field, replaced with a new builder so earlier text
                // is discarded.
                sb = new StringBuilder();

                sb.Append(" SELECT COUNT(*) AS TotalCount FROM expenses ");
                sb.Append(" WHERE emp_code = ? AND dt >= ? AND dt <= ? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dtFrm", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);

                mCmd1.Parameters["@emp_code"].Value = pEmp_Code;
                mCmd1.Parameters["@dtFrm"].Value = pFromDate;
                mCmd1.Parameters["@dtTo"].Value = pToDate;
                mysqlReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // COUNT(*) yields one row even when nothing matches, and the guard keeps iCount at
                // 0 if the reader has none.
                if (mysqlReader.HasRows)
                {
                    mysqlReader.Read();
                    // Appending an empty string turns the value into text, and Conversion.Val of
                    // empty text is 0, so a DBNull count reads as zero instead of throwing.
                    iCount = Convert.ToInt32(Conversion.Val(mysqlReader["TotalCount"] + ""));
                }

                mysqlReader.Close();
                return iCount;
            }
            catch (Exception)
            {
                pErrMsg = "Failed to check existing data.";
                return 0;
            }
            finally
            {
                // nothing to do
            }
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        //Function to GetFrmlaMonth
        private string GetFrmlaMonth(int startmonth, int ProjectedMonth, string mSeparatorText = "", bool mSumText = false)
        {
            // Builds a separator-joined list of frmla_MM names for up to ProjectedMonth months
            // after startmonth, in an April-to-March sequence that ends at March.
            string mMonth = "";
            try
            {
                // Only the last two digits are kept, so a value like 202406 becomes 6 and a plain
                // 6 stays 6.
                startmonth = Convert.ToInt32(Strings.Right(startmonth.ToString(), 2));
                // An empty separator defaults to a comma, and '^' means no separator, so the names
                // run together.
                if (mSeparatorText == "")
                    mSeparatorText = ",";
                if (mSeparatorText == "^")
                    mSeparatorText = "";

                int i, j;
                int k = 1;

                j = 1;
                if (!mSumText)
                {
                    // For a start month from April through November, the months after it up to
                    // December come first, then the loop below continues with January to March.
                    // Example: startmonth 6 and ProjectedMonth 3 give frmla_07,frmla_08,frmla_09,
                    // and k reaching 4 stops the January-to-March loop.
                    if (startmonth >= 4 & startmonth < 12)
                    {
                        for (i = startmonth + 1; i <= 12; i++)
                        {
                            if (k <= ProjectedMonth)
                            {
                                if (mMonth == "")
                                    mMonth = "frmla_" + Strings.Right("0" + i, 2) + mSeparatorText;
                                else
                                    mMonth = mMonth + "frmla_" + Strings.Right("0" + i, 2) + mSeparatorText;
                                k = k + 1;
                            }
                        }
                        j = 1;
                    }
                    else if (startmonth < 4)
                        j = startmonth + 1;
                    // A start month of January to March begins the run at the next month. December
                    // leaves j at 1 and takes January to March. Example: startmonth 2 with
                    // ProjectedMonth 5 gives only frmla_03, because the sequence ends at March.
                    for (i = j; i <= 3; i++)
                    {
                        if (k <= ProjectedMonth)
                        {
                            if (mMonth == "")
                                mMonth = "frmla_" + Strings.Right("0" + i, 2) + mSeparatorText;
                            else
                                mMonth = mMonth + "frmla_" + Strings.Right("0" + i, 2) + mSeparatorText;
                            k = k + 1;
                        }
                    }
                }

                // Cuts off the trailing separator left by the last appended name; with an empty
                // separator nothing is removed.
                if (Strings.Len(mMonth) > 0)
                {
                    mMonth = Strings.Left(mMonth, Strings.Len(mMonth) - Strings.Len(mSeparatorText));
                }
                else
                {
                    // When no month was added, the result falls back to frmla_04. This happens
                    // when mSumText is true, when ProjectedMonth is 0 or less, or when startmonth
                    // is 3, which makes the loop run from 4 to 3 and add nothing.
                    mMonth = "frmla_04";
                }
            }
            catch (System.Exception)
            {
                throw;
            }
            return mMonth;
        }
        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------

        //-------------------------------------------------------
        //Show rent details in Proof of Rent paid
        public DataTable HRAReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            // Returns the employee's rent rows (type P, type_of_payment R) in the inclusive date
            // range, summed per distinct owner name, address lines and PAN. It returns null on any
            // failure, including date strings Convert.ToDateTime cannot parse.
            try
            {
                DataTable dtTemp = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                // dec
                string mdecamt = "";
                // "dec" sums the decamt column; any other callFrom sums amt. The column name is
                // written into the SQL text, but it only ever takes one of these two fixed values.
                if (callFrom == "dec")
                {
                    mdecamt = "decamt";
                }
                else
                {
                    mdecamt = "amt";
                }

                //--------------- Section For House Rent
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, ");
                sb.Append("Sum(" + mdecamt + ") as Rent, HOwnerName, HOwnerAdd1, HOwnerAdd2,HOwnerAdd3,HOwnerAdd4 , HOwnerPan ");
                sb.Append(" FROM expenses ");
                sb.Append(" Where expenses.type='P' and expenses.type_of_payment='R' ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                // Every owner field is grouped, so the same owner entered with a different address
                // line or PAN shows as a separate row.
                sb.Append(" GROUP BY emp_code, HOwnerName, HOwnerAdd1, HOwnerAdd2,HOwnerAdd3,HOwnerAdd4 , HOwnerPan ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);

                dtTemp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtTemp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        //-------------------------------------------------------

        //-------------------------------------------------------
        /// <summary>
        /// Get LenderReport
        /// </summary>
        /// <param name="mEmpCode"></param>
        /// <param name="mFromDate"></param>
        /// <param name="mToDate"></param>
        /// <param name="callFrom"></param>
        /// <returns></returns>
        //Show Tehsil/Lender detail in House Loan Informations
        public DataTable LenderReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            // Same shape as HRAReport but over housing-loan rows (type H, type_of_payment L). It
            // also groups by LenderType and returns the sum as Interest.
            try
            {
                DataTable dtTemp = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                // dec
                string mdecamt = "";
                if (callFrom == "dec") { mdecamt = "decamt"; } else { mdecamt = "amt"; }
                //--------------- Section For House Loan

                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, Sum(" + mdecamt + ") as Interest, HOwnerName, HOwnerAdd1, HOwnerAdd2,HOwnerAdd3,HOwnerAdd4 , HOwnerPan,LenderType ");
                sb.Append(" FROM expenses ");
                sb.Append(" Where expenses.type='H' and expenses.type_of_payment='L'  ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(" GROUP BY emp_code, HOwnerName, HOwnerAdd1, HOwnerAdd2,HOwnerAdd3,HOwnerAdd4 , HOwnerPan,LenderType ");
                // HAVING drops lender groups whose sum is exactly zero, or NULL when every amount
                // is NULL; HRAReport has no such filter.
                sb.Append(" Having Sum (").Append(mdecamt).Append(") <> 0");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);
                dtTemp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtTemp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        //-------------------------------------------------------

        //-------------------------------------------------------
        //show Section 80 C (Investments)
        /// <summary>
        /// Get Section80CReport
        /// </summary>
        /// <param name="mEmpCode"></param>
        /// <param name="mFromDate"></param>
        /// <param name="mToDate"></param>
        /// <param name="callFrom"></param>
        /// <returns></returns>
        public DataTable Section80CReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            // Combines investment rows (type M, type_of_payment I), summed per narration, with
            // housing-loan repayment rows (type P, type_of_payment H), summed into one row
            // labelled 'Housing Loan Repayment'. It returns null on any failure.
            try
            {
                DataTable dtTemp = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                // dec
                string mdecamt = "";
                if (callFrom == "dec")
                {
                    mdecamt = "decamt";
                }
                else
                {
                    mdecamt = "amt";
                }

                sb = new StringBuilder();
                sb.Append(" select emp_code, Sum(" + mdecamt + ") as Amount, nar ");
                sb.Append(" FROM expenses ");
                sb.Append(" Where (type = 'M' AND type_of_payment ='I')  ");
                sb.Append(" AND emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(" GROUP BY emp_code, nar ");
                // UNION requires both halves to return the same columns in the same order, and it
                // also removes rows that are identical across them.
                sb.Append(" UNION ");
                sb.Append(" select emp_code, Sum(" + mdecamt + ") as Amount, 'Housing Loan Repayment' as nar ");
                sb.Append(" FROM expenses ");
                sb.Append(" Where (type = 'P' AND type_of_payment ='H')  ");
                sb.Append(" AND emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(" GROUP BY emp_code ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Each half has its own three placeholders, so the employee and date values are
                // supplied twice, in the order the halves appear.
                mCmd1.Parameters.Add("@EmpCode1", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@FromDate1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@ToDate1", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.Parameters.Add("@EmpCode2", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@FromDate2", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@ToDate2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                dtTemp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtTemp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        //-------------------------------------------------------
               
    }
}
