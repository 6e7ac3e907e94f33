/*
 * Builds queries over reim_mas, reim_trans, atten, Suplimen, col_mast and stdreim and runs them
 * through a database wrapper created in the constructor. Methods taking a ref SqlDataSource only
 * fill in its select text, provider, connection string and parameters, then pass it to
 * objDB.GetSqlDataSource; the others execute through objDB and return a DataSet, DataTable or
 * number. SQL is assembled in the shared builder sb, branching on BraneBex.GDatabaseType where
 * dialects differ, with values bound to positional ? markers. FromYear, ToYear and the transaction
 * dates must be set before the data-source methods that read them. Errors are caught and stored in
 * GlobalFunctions.gException, not thrown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text;
using System.Data;
using WebConnection;
using TorriTix;
using PelriZa;
using PelriZa.Interface;
using PelriZa.Factory;
using Microsoft.VisualBasic;

namespace BridaFen
{
    /// <summary>
    /// Calls on one instance must not overlap, because every method replaces the shared builder sb
    /// and two of them also reuse the shared command mCmd1.
    /// </summary>
    public class ReimMast
    {
        private double mOpBalance = 0;
        private double mBalanceAmt = 0;
        private double mExemptAmt = 0;
        /// <summary>
        /// Filled by BraneBex.GetCommand in GetReimPeriod and GetstdReimSetting; it only carries
        /// the text and parameter collection handed to objDB, and each use clears its parameters
        /// first so bindings from an earlier query do not carry over.
        /// </summary>
        private OleDbCommand mCmd1;
        public int FromYear { set { mFromYear = value; } get { return mFromYear; } }
        public int ToYear { set { mToYear = value; } get { return mToYear; } }
        /// <summary>
        /// The data-source methods do not read this property: they bind the employee from the
        /// session field named EmpCode through SessionParameter.
        /// </summary>
        public int EmpCode { set { mEmpCode = value; } get { return mEmpCode; } }
        /// <summary>
        /// TransFromDate and TransToDate are the inclusive transdate bounds bound by
        /// ReimVouchEntry.
        /// </summary>
        public DateTime TransFromDate { set { mTransFromDate = value; } get { return mTransFromDate; } }
        public DateTime TransToDate { set { mTransToDate = value; } get { return mTransToDate; } }
        public double OpBalance { set { mOpBalance = value; } get { return mOpBalance; } }
        public double BalanceAmt { set { mBalanceAmt = value; } get { return mBalanceAmt; } }
        public double ExemptAmt { set { mExemptAmt = value; } get { return mExemptAmt; } }
        private StringBuilder sb;
        private int mEmpCode;
        private int mFromYear;
        private int mToYear;
        private DateTime mTransFromDate;
        private DateTime mTransToDate;
        private string ErrMsg = "";
        private string mProvider = "";
        private IDatabase objDB = null;
        /// <summary>
        /// The same string is passed to GalroNor.CreateFactory to obtain objDB, which supplies
        /// ProviderName and runs every query, and is later copied into each SqlDataSource's
        /// ConnectionString.
        /// </summary>
        public ReimMast(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Column codes are written into the SQL text as identifiers, which cannot be bound as ?
        /// parameters, so every character except letters, digits and underscore is dropped; for
        /// example "Col 1;--" becomes "Col1". Null or empty input comes back unchanged, and
        /// char.IsLetterOrDigit also accepts non-ASCII letters.
        /// </summary>
        private static string SafeColumnName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            StringBuilder cleaned = new StringBuilder();
            foreach (char c in name)
            {
                if (char.IsLetterOrDigit(c) || c == '_')
                    cleaned.Append(c);
            }
            return cleaned.ToString();
        }

        /// <summary>
        /// Sets up a data source that lists, month by month within the year range, the atten column
        /// named by ColCode plus any Suplimen amounts paid in that month as UsedAmt, and the same
        /// sum for IncColCode as MnthlyInc when that code is not empty.
        /// </summary>
        public void ReimUsed(string ColCode, string IncColCode, ref SqlDataSource mSqlDataSource1)
        {
            // Both codes are cleaned before use, because they end up in the select list, in the
            // subquery's Sum() calls and in its aliases in every dialect below.
            ColCode = SafeColumnName(ColCode);
            IncColCode = SafeColumnName(IncColCode);
            sb = new StringBuilder();
            try
            {
                // Only the month-name expression and the null-to-zero function differ between
                // dialects; if GDatabaseType matches no case, sb stays empty and the data source
                // receives an empty SelectCommand.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT  iif(atten.mnth=1,'January', iif(atten.mnth=2,'February',");
                            sb.Append(" iif(atten.mnth=3,'March', iif(atten.mnth=4,'April', iif(atten.mnth=5,'May',");
                            sb.Append(" iif(atten.mnth=6,'June', iif(atten.mnth=7,'July', iif(atten.mnth=8,'August',");
                            sb.Append(" iif(atten.mnth=9,'September', iif(atten.mnth=10,'October', iif(atten.mnth=11,");
                            sb.Append(" 'November', iif(atten.mnth=12,'December')))))))))))) AS PaidMonth,atten." + ColCode + " + IIF(Suplimen." + ColCode + " Is Null,0) as  UsedAmt ");
                            sb.Append(IncColCode != "" ? ", atten." + IncColCode + "+ IIF(Suplimen." + IncColCode + " Is Null, 0) as MnthlyInc" : "");
                            sb.Append(" FROM atten " );
                            // The subquery totals Suplimen per employee and PaidIn month, so
                            // several rows for one month collapse into one before the join, and
                            // the left join keeps atten months that have none. Suplimen rows are
                            // picked by their own mnth_year within the range but matched to atten
                            // by PaidIn. Example: an atten value of 1000 and two Suplimen rows of
                            // 200 and 300 paid in that month give UsedAmt 1500.
                            sb.Append(" Left Join  (Select emp_code, PaidIn, Sum(" + ColCode + ") As " + ColCode + (IncColCode != "" ? ", Sum(" + IncColCode + ") As " + IncColCode : "") + " From Suplimen ");
                            sb.Append(" Where Suplimen.emp_code=? and Suplimen.mnth_year>=? and Suplimen.mnth_year<=?  Group By emp_code, PaidIn");
                            sb.Append(" ) Suplimen On Suplimen.emp_code = atten.emp_code And Suplimen.PaidIn = atten.mnth_year ");
                            // The subquery's three ? markers come before the outer Where's three,
                            // which is why the parameter list below repeats employee, from-year
                            // and to-year twice.
                            sb.Append(" Where atten.emp_code=? and atten.mnth_year>=? and atten.mnth_year<=? order by atten.mnth_year ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT  " );
                            // CASE has no ELSE, so a mnth outside 1 to 12 gives a null PaidMonth;
                            // Isnull turns a missing Suplimen total into 0 so that UsedAmt is not
                            // null.
                            sb.Append(" CASE atten.mnth WHEN 1 THEN 'January' ");
                            sb.Append(" WHEN 2 THEN 'February' ");
                            sb.Append(" WHEN 3 THEN 'March' ");
                            sb.Append(" WHEN 4 THEN 'April' ");
                            sb.Append(" WHEN 5 THEN 'May' ");
                            sb.Append(" WHEN 6 THEN 'June' ");
                            sb.Append(" WHEN 7 THEN 'July' ");
                            sb.Append(" WHEN 8 THEN 'August' ");
                            sb.Append(" WHEN 9 THEN 'September'");
                            sb.Append(" WHEN 10 THEN 'October'");
                            sb.Append(" WHEN 11 THEN 'November'");
                            sb.Append(" WHEN 12 THEN 'December' END AS PaidMonth,atten." + ColCode + " + Isnull(Suplimen." + ColCode + ",0) as  UsedAmt ");
                            sb.Append(IncColCode != "" ? ", atten." + IncColCode + "+ Isnull(Suplimen." + IncColCode + ", 0) as MnthlyInc" : "");
                            sb.Append(" FROM atten " );
                            sb.Append(" Left Join  (Select emp_code, PaidIn, Sum(" + ColCode + ") As " + ColCode + (IncColCode != "" ? ", Sum(" + IncColCode + ") As " + IncColCode : "") + " From Suplimen ");
                            sb.Append(" Where Suplimen.emp_code=? and Suplimen.mnth_year>=? and Suplimen.mnth_year<=?  Group By emp_code, PaidIn");
                            sb.Append(" ) Suplimen On Suplimen.emp_code = atten.emp_code And Suplimen.PaidIn = atten.mnth_year ");
                            sb.Append(" Where atten.emp_code=? and atten.mnth_year>=? and atten.mnth_year<=? order by atten.mnth_year ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT  " );
                            // DECODE without a default likewise gives null for an unmatched month,
                            // and Nvl supplies the zero.
                            sb.Append(" DECODE(atten.mnth,1,'January', ");
                            sb.Append(" 2,'February', ");
                            sb.Append(" 3,'March', ");
                            sb.Append(" 4,'April', ");
                            sb.Append(" 5,'May', ");
                            sb.Append(" 6,'June', ");
                            sb.Append(" 7,'July', ");
                            sb.Append(" 8,'August', ");
                            sb.Append(" 9,'September',");
                            sb.Append(" 10,'October',");
                            sb.Append(" 11,'November',");
                            sb.Append(" 12,'December') AS PaidMonth,atten." + ColCode + " + Nvl(Suplimen." + ColCode + ",0) as  UsedAmt ");
                            sb.Append(IncColCode != "" ? ", atten." + IncColCode + "+ Nvl(Suplimen." + IncColCode + ", 0) as MnthlyInc" : "");
                            sb.Append(" FROM atten " );
                            sb.Append(" Left Join  (Select emp_code, PaidIn, Sum(" + ColCode + ") As " + ColCode + (IncColCode != "" ? ", Sum(" + IncColCode + ") As " + IncColCode : "") + " From Suplimen " );
                            sb.Append(" Where Suplimen.emp_code=? and Suplimen.mnth_year>=? and Suplimen.mnth_year<=?  Group By emp_code, PaidIn");
                            sb.Append(" ) Suplimen On Suplimen.emp_code = atten.emp_code And Suplimen.PaidIn = atten.mnth_year ");
                            sb.Append(" Where atten.emp_code=? and atten.mnth_year>=? and atten.mnth_year<=? order by atten.mnth_year ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Remove(0, sb.Length);
                            // ELT returns the mnth-th string of its list and null when mnth is
                            // below 1 or above 12; Ifnull supplies the zero.
                            sb.Append(" SELECT ELT(atten.mnth,'January','February','March','April','May','June','July','August','September','October','November','December')");
                            sb.Append(" AS PaidMonth,atten." + ColCode + " + Ifnull(Suplimen." + ColCode + ",0) as  UsedAmt ");
                            sb.Append(IncColCode != "" ? ", atten." + IncColCode + "+ Ifnull(Suplimen." + IncColCode + ", 0) as MnthlyInc" : "");
                            sb.Append(" FROM atten " );
                            sb.Append(" Left Join  (Select emp_code, PaidIn, Sum(" + ColCode + ") As " + ColCode + (IncColCode != "" ? ", Sum(" + IncColCode + ") As " + IncColCode : "") + " From Suplimen ");
                            sb.Append(" Where Suplimen.emp_code=? and Suplimen.mnth_year>=? and Suplimen.mnth_year<=?  Group By emp_code, PaidIn");
                            sb.Append(" ) Suplimen On Suplimen.emp_code = atten.emp_code And Suplimen.PaidIn = atten.mnth_year ");
                            sb.Append(" Where atten.emp_code=? and atten.mnth_year>=? and atten.mnth_year<=? order by atten.mnth_year ");
                        }
                        break;
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;

                mSqlDataSource1.ConnectionString = mProvider;

                // The ? markers are positional, so the parameters are added in exactly the order
                // of the markers: p1 to p3 fill the Suplimen subquery and p4 to p6 the outer atten
                // filter. The employee comes from the session field EmpCode, and the years are
                // captured as strings from FromYear and ToYear at this point.
                SessionParameter p1 = new SessionParameter("emp_code", System.TypeCode.Int32, "EmpCode");
                Parameter p2 = new Parameter("@Year1", System.TypeCode.Int32, mFromYear.ToString());
                Parameter p3 = new Parameter("@Year2", System.TypeCode.Int32, mToYear.ToString());
                SessionParameter p4 = new SessionParameter("emp_code", System.TypeCode.Int32, "EmpCode");
                Parameter p5 = new Parameter("@Year1", System.TypeCode.Int32, mFromYear.ToString());
                Parameter p6 = new Parameter("@Year2", System.TypeCode.Int32, mToYear.ToString());

                // The same data source may be passed in again, and leftover parameters from an
                // earlier call would shift every later marker.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(p1);
                mSqlDataSource1.SelectParameters.Add(p2);
                mSqlDataSource1.SelectParameters.Add(p3);
                mSqlDataSource1.SelectParameters.Add(p4);
                mSqlDataSource1.SelectParameters.Add(p5);
                mSqlDataSource1.SelectParameters.Add(p6);
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, and the data source keeps whatever settings were
                // made before the failure, so callers must check this global.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Sets up a data source of reim_trans rows for one column code within the TransFromDate to
        /// TransToDate range, newest first. Unlike in ReimUsed, ColCode is bound as the fourth ?
        /// parameter rather than written into the text, so it is not cleaned. All four database
        /// types share one query.
        /// </summary>
        public void ReimVouchEntry(string ColCode, ref SqlDataSource mSqlDataSource1)
        {
            sb = new StringBuilder();
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT  transdate as Voucher_Date,Amt_Approve as Claimed_Amt,");
                            sb.Append(" Narration as Remark FROM reim_trans Where emp_code=?");
                            sb.Append(" and transdate>=? and transdate<=? and col_code=?");
                            sb.Append(" order by transdate desc");
                        }
                        break;
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;

                SessionParameter p1 = new SessionParameter("emp_code", System.TypeCode.Int32, "EmpCode");
                // Only the date part of each bound is passed, as a short-date string that the
                // Parameter converts back using its DateTime type code.
                Parameter p2 = new Parameter("@TransFrom", System.TypeCode.DateTime, mTransFromDate.ToShortDateString());
                Parameter p3 = new Parameter("@TransTo", System.TypeCode.DateTime, mTransToDate.ToShortDateString());
                Parameter p4 = new Parameter("@ColCode", System.TypeCode.String, ColCode);
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(p1);
                mSqlDataSource1.SelectParameters.Add(p2);
                mSqlDataSource1.SelectParameters.Add(p3);
                mSqlDataSource1.SelectParameters.Add(p4);

                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Sets up a data source of each col_mast head's reim_mas figures for the session employee
        /// and the exact FromYear and ToYear period, joining on both column code and grade code.
        /// </summary>
        public void GetReimDetails(ref SqlDataSource mSqlDatasource1)
        {
            sb = new StringBuilder();
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT col_mast.col_name AS PaymentHead, col_mast.Col_Code ,reim_mas.OpBal,");
                            sb.Append(" reim_mas.YearAmt AS Yr_amt, reim_mas.Used_amount, reim_mas.Bal_amount,");
                            sb.Append(" reim_mas.AvailableBal AS Available_bal,SupportingAmt as Exempted_Amt,Increment_col_code,AvailableAmt");
                            sb.Append(" FROM col_mast INNER JOIN reim_mas");
                            sb.Append(" ON (col_mast.col_code = reim_mas.col_code) AND (col_mast.gr_code = reim_mas.gr_code)");
                            sb.Append(" where reim_mas.emp_code=? and reim_mas.Year1=? and reim_mas.Year2=?");
                        }
                        break;
                    // This branch writes the join as a comma list with its conditions in the Where
                    // clause, so both branches end inside a Where clause, which the shared filter
                    // appended below relies on.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT col_mast.col_name AS PaymentHead, col_mast.Col_Code,reim_mas.OpBal,");
                            sb.Append(" reim_mas.YearAmt AS Yr_amt, reim_mas.Used_amount, reim_mas.Bal_amount,");
                            sb.Append(" reim_mas.AvailableBal AS Available_bal,SupportingAmt as Exempted_Amt,Increment_col_code,AvailableAmt");
                            sb.Append(" FROM col_mast,reim_mas");
                            sb.Append(" where (col_mast.col_code = reim_mas.col_code) AND (col_mast.gr_code = reim_mas.gr_code)");
                            sb.Append(" and reim_mas.emp_code=? and reim_mas.Year1=? and reim_mas.Year2=?");
                        }
                        break;
                }
                // Appended after the switch for every dialect, this drops rows whose seven amounts
                // sum to zero: an all-zero row, but also a row with OpBal 100 and Used_amount -100
                // and the rest zero. With an unmatched database type, sb holds only this fragment.
                sb.Append(" and (reim_mas.OpBal+reim_mas.YearAmt+reim_mas.Used_amount+reim_mas.Bal_amount+reim_mas.AvailableBal+SupportingAmt+AvailableAmt)<>0 ");
                mSqlDatasource1.SelectCommand = sb.ToString();
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                mSqlDatasource1.ConnectionString = mProvider;

                // Three markers and three parameters in the same order: the employee from the
                // session, then FromYear and ToYear.
                SessionParameter p1 = new SessionParameter("@emp_code", System.TypeCode.Int32, "EmpCode");
                Parameter p2 = new Parameter("@Year1", System.TypeCode.Int32, mFromYear.ToString());
                Parameter p3 = new Parameter("@Year2", System.TypeCode.Int32, mToYear.ToString());

                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add(p1);
                mSqlDatasource1.SelectParameters.Add(p2);
                mSqlDatasource1.SelectParameters.Add(p3);
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Returns the distinct Year1 and Year2 pairs in reim_mas whose Year1 is at least
        /// ESSDataFilter.ReimMnthYear, latest first; an empCode of 0 covers all employees, and any
        /// other value restricts the result to that employee.
        /// </summary>
        public DataSet GetReimPeriod(int empCode)
        {
            sb = new StringBuilder();

            DataSet dsReimPeriod = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT distinct reim_mas.year1, reim_mas.year2");
                sb.Append(" FROM reim_mas ");
                sb.Append(" where reim_mas.year1>= ?");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@year1", OleDbType.Integer);
                mCmd1.Parameters["@year1"].Value = ESSDataFilter.ReimMnthYear;
                // The employee clause and its parameter are added together, so the query has
                // either one marker and one parameter or two of each.
                if (empCode != 0)
                {
                    sb.Append(" And emp_code=?");
                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                    mCmd1.Parameters["@Empcode"].Value = empCode;
                }
                sb.Append(" order by reim_mas.year1 desc");
                mCmd1.CommandText = sb.ToString();
                dsReimPeriod = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsReimPeriod;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                // The DataSet returned here is the empty one created at the start, not null, so
                // callers cannot tell an error from no rows without checking gException.
                return dsReimPeriod;
            }
        }

        /// <summary>
        /// Returns the reim_mas rows, with their col_mast names, for one employee and grade whose
        /// period covers the whole requested range: Year1 &lt;= mFromYear and Year2 &gt;= mToYear.
        /// Example: a 2023 to 2024 row matches a request of 2023 to 2024 or 2024 to 2024, but not
        /// 2022 to 2024. The parameters shadow the fields of the same names, so the instance's
        /// properties are neither read nor changed.
        /// </summary>
        public DataSet GetReimDetails(int mEmpCode, string mGrade,int mFromYear, int mToYear)
        {
            OleDbCommand objCmd1 = null;
            sb = new StringBuilder();
            DataSet dsReimDetails = new DataSet();
            try
            {
                BraneBex.GetCommand(ref objCmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT col_mast.col_name AS PaymentHead, col_mast.col_Code,reim_mas.OpBal,");
                            sb.Append(" reim_mas.YearAmt AS Yr_amt, reim_mas.Used_amount, reim_mas.Bal_amount,");
                            sb.Append(" reim_mas.AvailableBal AS Available_bal,SupportingAmt as Exempted_Amt,AvailableAmt, ");
                            sb.Append(" reim_mas.Year1,reim_mas.Year2 FROM col_mast INNER JOIN reim_mas");
                            sb.Append(" ON (col_mast.col_code = reim_mas.col_code) ");
                            sb.Append(" AND (col_mast.gr_code = reim_mas.gr_code)");
                            sb.Append(" where reim_mas.emp_code=? and reim_mas.Year1<=? ");
                            sb.Append(" and reim_mas.Year2>=? and reim_mas.gr_code=? order by reim_mas.col_code");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT col_mast.col_name AS PaymentHead, col_mast.col_Code,reim_mas.OpBal,");
                            sb.Append(" reim_mas.YearAmt AS Yr_amt, reim_mas.Used_amount, reim_mas.Bal_amount,");
                            sb.Append(" reim_mas.AvailableBal AS Available_bal,SupportingAmt as Exempted_Amt, AvailableAmt, ");
                            sb.Append(" reim_mas.Year1,reim_mas.Year2 FROM col_mast,reim_mas");
                            sb.Append(" where (col_mast.col_code = reim_mas.col_code) ");
                            sb.Append(" AND (col_mast.gr_code = reim_mas.gr_code)");
                            sb.Append(" and reim_mas.emp_code=? and reim_mas.Year1<=? ");
                            sb.Append(" and reim_mas.Year2>=? and reim_mas.gr_code=? ");
                            sb.Append(" order by reim_mas.col_code");
                        }
                        break;
                }
                objCmd1.CommandText = sb.ToString();
                objCmd1.Parameters.Clear();
                // Parameters are added in marker order (employee, from-year, to-year, grade) and
                // their values are set by name afterwards; the grade is the only text parameter.
                objCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                objCmd1.Parameters.Add("@Year1", OleDbType.Integer);
                objCmd1.Parameters.Add("@Year2", OleDbType.Integer);
                objCmd1.Parameters.Add("@mGrade", OleDbType.VarChar);
                objCmd1.Parameters["@emp_code"].Value = mEmpCode;
                objCmd1.Parameters["@Year1"].Value = mFromYear;
                objCmd1.Parameters["@Year2"].Value = mToYear;
                objCmd1.Parameters["@mGrade"].Value = mGrade;


                dsReimDetails = objDB.ExecDataSet(objCmd1.CommandText, objCmd1.Parameters);
                return dsReimDetails;
            }
            catch (Exception ex)
            {
                // Unlike GetReimPeriod, this overload returns null on failure and also copies the
                // message to GlobalFunctions.GErrorMsg.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                dsReimDetails = null;
                return null;
            }
            finally
            {
            }
		}
        
        /// <summary>
        /// Reads one amount from reim_mas for an employee, column code and year. It reads
        /// SupportingAmt when IsMadeOrDec starts with M or m, or when ActualExemptInDec is "1", and
        /// TaxDecAmt otherwise. Both are aliased Exempted_Amt, so the code that reads the value is
        /// the same either way.
        /// </summary>
        public double ReimExemptionAmt(int mEmpCode, int mFromYear, string mColCode, string IsMadeOrDec, string ActualExemptInDec = "0")
        {
            DbDataReader objDataReader = null;
            OleDbCommand objCmd1 = null;
            double Amt = 0;
            sb = new StringBuilder(); BraneBex.GetCommand(ref objCmd1);
            try
            {
                sb.Remove(0, sb.Length);

                sb.Append (" SELECT ");
                // An empty IsMadeOrDec makes Substring throw, and a null one throws as well; both
                // end in the catch and return 0.
                if (IsMadeOrDec.Substring(0, 1).ToUpper() == "M" || ActualExemptInDec == "1")
                {
                    sb.Append(" SupportingAmt ");
                }
                else
                {
                    sb.Append(" TaxDecAmt ");
                }
                sb.Append(" as Exempted_Amt");
                
                sb.Append(" FROM reim_mas where reim_mas.emp_code=? and ");
                sb.Append(" reim_mas.Year1<=? and reim_mas.Year2>? and reim_mas.col_code=?");
                objCmd1.CommandText = sb.ToString();
                objCmd1.Parameters.Clear();
                objCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                objCmd1.Parameters.Add("@Year1", OleDbType.Integer);
                objCmd1.Parameters.Add("@Year2", OleDbType.Integer);
                objCmd1.Parameters.Add("@ColCode", OleDbType.VarChar);
                objCmd1.Parameters["@emp_code"].Value = mEmpCode;
                objCmd1.Parameters["@Year1"].Value = mFromYear;
                // Both year markers receive mFromYear, so the matching row must start at or before
                // that year and end strictly after it: for 2023, a 2023 to 2024 row matches but a
                // 2022 to 2023 row does not.
                objCmd1.Parameters["@Year2"].Value = mFromYear;
                objCmd1.Parameters["@Colcode"].Value = mColCode;
                objDataReader = objDB.ExecReader(objCmd1.CommandText, objCmd1.Parameters);
                // Only the first row is read when several match. Appending "" turns DBNull into an
                // empty string, which Conversion.Val reads as 0, so a null amount also gives 0.
                if (objDataReader.HasRows)
                {
                    objDataReader.Read();
                    Amt = Conversion.Val(objDataReader["Exempted_Amt"] + "");
                }
                objDataReader.Close();
                return Amt;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return Amt = 0;
            }
            finally
            {
                // The reader is closed on the normal path and again here only if it is still open,
                // so an exception after ExecReader does not leave it open.
                if (objDataReader != null)
                {
                    if (!objDataReader.IsClosed)
                    {
                        objDataReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the stdreim rows (gr_code, col_code, ProjBasedon) for one grade code through the
        /// shared mCmd1. On failure it returns the empty DataTable created at the start, with the
        /// exception kept in gException.
        /// </summary>
        public DataTable GetstdReimSetting(string pgr_code)
		{
			DataTable dt = new System.Data.DataTable();
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
			try
			{
				sb.Remove(0, sb.Length);
				sb.Append(" select gr_code,col_code,ProjBasedon from stdreim where gr_code=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters["@gr_code"].Value = pgr_code;
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
			}
			catch (Exception ex)
			{
				GlobalFunctions.gException = ex;
				return dt;
			}
		}
    }
}
