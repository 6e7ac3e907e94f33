/*
 * Payslip lookups against the payroll tables, built on the shared query builder sb and the command
 * fields mCmd1 and cmd1, which each method clears or replaces before use. CostToCompany1 is the
 * main path: it loads grade and web settings, reads the employee's pay heads, and values the
 * allowance, deduction and employer-contribution heads through one DataView by changing its
 * filter. Heads valued at zero are dropped, the table is cut down to a fixed set of columns, and
 * reimbursement heads are merged in. The smaller methods return the weekly-off mode, notes, the
 * ESIC prefix, a month range, employee codes and attendance years. Most failures are caught,
 * stored in TorriTix.GlobalFunctions and turned into null or "".
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using Microsoft.VisualBasic;
using TorriTix;
using HRUserSetup;
using WebConnection;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        #region YearWise Payslip functions...
        /// <summary>
        /// Returns, for one employee, the highest and lowest mnth_year among Atten rows with
        /// webflag 1 at or after startMonthYr, together with the leaving month as yyyymm text and
        /// the joining date. startMonthYr is written into the SQL as an integer literal, and the
        /// employee code is bound to the single ? marker. Returns null on error after recording the
        /// exception.
        /// </summary>
        public DataSet FillYearlyPeriod(int mEmpcode, int startMonthYr)
        {
            DataSet result = new DataSet();
            // The command is fetched before its text is set; the parameter collection is cleared
            // further down so values left from an earlier call are not sent again.
            BraneBex.GetCommand(ref this.mCmd1);
            // sb is shared by every method in the class, so any text left from a previous query
            // must be removed first.
            this.sb.Remove(0, this.sb.Length);
            try
            {
                // GDatabaseType picks the SQL dialect: 1 Access, 2 SQL Server, 3 Oracle, 4 MySQL.
                // Any other value leaves the builder empty, so an empty command text is executed.
                switch (BraneBex.GDatabaseType)
                {
                    case 1: //MS Access
                        this.sb.Append(" SELECT  Max(mnth_year) as MaxYr,Min(mnth_year) as MinYr, Atten.emp_code, ");
                        // Builds leftMonth_Year as the year followed by a two-digit month.
                        // right('0'+month,2) turns month 3 into "03", so a leaving date in March
                        // of year Y gives "Y03", the same yyyymm form as mnth_year.
                        this.sb.Append(" cstr(year(do_left)) + right('0'+ cstr(month(do_left)) ,2) as leftMonth_Year ");
                        this.sb.Append(" , do_join ");
                        this.sb.Append(" FROM Atten,empinfo where atten.emp_code=empinfo.emp_code  ");
                        this.sb.Append(" and Atten.emp_code=? and atten.webflag=1 ");
                        this.sb.Append(" and mnth_year>=");
                        this.sb.Append(startMonthYr);
                        this.sb.Append(" group by Atten.emp_code,do_left, do_join ");
                        break;

                    case 4: //MySQL
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT  Max(mnth_year) as MaxYr,Min(mnth_year) as MinYr, Atten.emp_code,  ");
                        // MySQL version of the same padding, using Concat instead of +.
                        sb.Append(" Concat(year(do_left) , right(Concat('0',month(do_left)),2))  as leftMonth_Year " );
                        sb.Append(" , do_join ");
                        sb.Append(" FROM Atten,empinfo where atten.emp_code=empinfo.emp_code  and Atten.emp_code= ? and  ");
                        sb.Append(" atten.webflag=1   and mnth_year>=");
                        sb.Append(startMonthYr);
                        sb.Append(" group by Atten.emp_code,do_left, do_join ");
                        break;

                    case 2: //MSSQL
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT  Max(mnth_year) as MaxYr,Min(mnth_year) as MinYr, Atten.emp_code, " );
                        // SQL Server needs explicit varchar casts before + concatenates the year
                        // and the padded month.
                        sb.Append(" cast(year(do_left)as varchar) + right('0'+ cast(month(do_left) as varchar) ,2) as leftMonth_Year " );
                        sb.Append(" , do_join ");
                        sb.Append(" FROM Atten,empinfo where atten.emp_code=empinfo.emp_code " );
                        sb.Append(" and Atten.emp_code=? and atten.webflag=1  " );
                        sb.Append(" and mnth_year>=");
                        sb.Append(startMonthYr);
                        sb.Append(" group by Atten.emp_code,do_left, do_join ");
                        break;

                    case 3: //oracle
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT  Max(mnth_year) as MaxYr,Min(mnth_year) as MinYr, Atten.emp_code, " );
                        // Oracle's 'MM' format already returns two digits, so no padding step is
                        // needed.
                        sb.Append(" to_char(do_left,'yyyy') || to_char(do_left,'MM') as leftMonth_Year " );
                        sb.Append(" , do_join " );
                        sb.Append(" FROM Atten,empinfo where atten.emp_code=empinfo.emp_code " );
                        sb.Append(" and Atten.emp_code=? and atten.webflag=1  " );
                        sb.Append(" and mnth_year>=");
                        sb.Append(startMonthYr);
                        sb.Append(" group by Atten.emp_code,do_left, do_join ");
                        break;
                }

                this.mCmd1.CommandText = this.sb.ToString();
                this.mCmd1.Parameters.Clear();
                // The query has a single ? marker, so this one parameter fills it whatever its
                // name.
                this.mCmd1.Parameters.Add("@Empcode",OleDbType.Integer );
                this.mCmd1.Parameters["@Empcode"].Value = mEmpcode;
                // objDB receives the command text and the parameter collection separately and
                // returns the filled DataSet.
                result = this.objDB.ExecDataSet(this.mCmd1.CommandText, (DbParameterCollection)this.mCmd1.Parameters);
                return result;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Reads WklyOff for the given grade into the field mWeeklyOff and returns it. When no
        /// empgrade row matches, the field keeps its current value and that value is returned. On
        /// an exception it returns "" after recording the error.
        /// </summary>
        public string ReturnWklyOff(string agrade)
        {
            DbDataReader mdr = null;
            BraneBex.GetCommand(ref this.mCmd1);
            try
            {
                mCmd1.CommandText = " SELECT WklyOff from empgrade where grade=?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@grade", OleDbType.VarChar);
                mCmd1.Parameters["@grade"].Value = agrade;
                mdr = objDB.ExecReader(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters);
                // Only the first matching row is read; HasRows guards the Read so an empty result
                // does not touch the field.
                if (mdr.HasRows)
                {
                    mdr.Read();

                    mWeeklyOff = Convert.ToString(mdr["WklyOff"]);
                }
                // The reader is closed on the success path as well; the finally block checks
                // IsClosed so it does not close it twice.
                mdr.Close();
                return mWeeklyOff;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                return "";
            }
            finally
            {
                if (mdr != null)
                {
                    if (mdr.IsClosed == false)
                    {
                        mdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the notes text from atten1 for an exact employee, month (yyyymm) and note type,
        /// taking only the first match. Returns "" when nothing matches or on any exception; unlike
        /// the other methods, it does not record the exception.
        /// </summary>
        public string ReturnStdNotes(int pEmpCode, int pMnthYear, string pNoteType)
        {
            DbDataReader mdr = null;
            BraneBex.GetCommand(ref this.mCmd1);
            string mNotes = "";
            try
            {
                mCmd1.CommandText = " select emp_code,mnth_year,notes from atten1 where emp_code=? and mnth_year=? and NoteType=?";
                mCmd1.Parameters.Clear();
                // Parameters are added in the same order as the ? markers: emp_code, mnth_year,
                // NoteType.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters.Add("@NoteType", OleDbType.VarChar);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@mnth_year"].Value = pMnthYear;
                mCmd1.Parameters["@NoteType"].Value = pNoteType;

                mdr = objDB.ExecReader(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters);
                if (mdr.HasRows)
                {
                    mdr.Read();

                    mNotes = Convert.ToString(mdr["notes"]);
                }
                mdr.Close();
                return mNotes;
            }
            catch (Exception )
            {
                return "";
            }
            finally
            {
                if (mdr != null)
                {
                    if (mdr.IsClosed == false)
                    {
                        mdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds an ESIC prefix by joining up to four code columns, each followed by "-":
        /// esic_prefix, esic_compcode, esic_subcode and Esic_genevacode. Empty columns are skipped,
        /// so values "AB", "12", "" and "7" give "AB-12-7-". The codes come from user_info when no
        /// branch is given, otherwise from the empbranch row for that branch.
        /// </summary>
        public string ReturnESICPrefix(string mBranchName)
        {
            DbDataReader mdr = null;
            BraneBex.GetCommand(ref this.mCmd1);

            string mESICPrefix = "";

            // Replaces the shared sb field with a new builder, so later users of this.sb work on
            // this instance.
            sb = new StringBuilder();
            try
            {
                if (mBranchName == "")
                {
                    // An empty branch name reads the company-level codes from user_info without
                    // adding any parameter.
                    mCmd1.CommandText = " Select esic_prefix,esic_compcode,esic_subcode,Esic_genevacode from user_info";
                }
                else
                {
                    mCmd1.CommandText = " Select esic_prefix,esic_compcode,esic_subcode,Esic_genevacode from empbranch where branch=?";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@branch", OleDbType.VarChar);
                    mCmd1.Parameters["@branch"].Value = mBranchName;
                }
                mdr = objDB.ExecReader(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters);
                if (mdr.HasRows)
                {
                    mdr.Read();
                    // Convert.ToString turns DBNull into "", so null columns are skipped just like
                    // empty ones.
                    if (Convert.ToString(mdr["esic_prefix"]) != "")
                    {
                        sb.Append(mdr["esic_prefix"]);
                        sb.Append("-");
                    }
                    if (Convert.ToString(mdr["esic_compcode"]) != "")
                    {
                        sb.Append(mdr["esic_compcode"]);
                        sb.Append("-");
                    }
                    if (Convert.ToString(mdr["esic_subcode"]) != "")
                    {
                        sb.Append(mdr["esic_subcode"]);
                        sb.Append("-");
                    }
                    if (Convert.ToString(mdr["Esic_genevacode"]) != "")
                    {
                        sb.Append(mdr["Esic_genevacode"]);
                        sb.Append("-");
                    }
                    mESICPrefix = sb.ToString();
                }
                mdr.Close();
                return mESICPrefix;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                return "";
            }
            finally
            {
                if (mdr != null)
                {
                    if (mdr.IsClosed == false)
                    {
                        mdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// function to returns the CTC to Company...
        /// </summary>
        public DataSet CostToCompany1(int mEmpCode, string mGrade, string mBranch,string pfFlag, Boolean mWoman = false)
        {
            // Declared outside the try so the outer finally can close the reader used for basic.
            // The method returns one table whose rows each carry col_code, col_name, AllowVal,
            // ColType, FebPTAmt, ColNarr, PrintOrder and round_to. ColType is A for A/B heads, D
            // for deductions, O or T for V heads and R for reimbursements. It returns null on
            // error.
            DbDataReader rsMonthly_daily = null;
            try
            {
                DataSet ds = new DataSet();
                DataView dvInfo = new DataView();
                DataView dvRM = new DataView();
                string mColCode = "";
                string mWklyOff = string.Empty;
                string mMonthlyDaily = string.Empty;
                float mTotAllow = 0;

                double mPtax = 0;
                double mTot = 0;

                int CurPeriod = 0;
                // Current period as yyyymm: Strings.Right("0"+month,2) pads month 7 to "07", so
                // the value reads as the four-digit year followed by 07.
                CurPeriod = Convert.ToInt32(System.DateTime.Now.Year.ToString() + Convert.ToString(Strings.Right("0" + System.DateTime.Now.Month.ToString(), 2)));

                objTaxProj = new TaxProjection(Provider);
                GradeSetUp PermDeduct = new GradeSetUp(Provider);
                PayslipUserSetUp WebUserSetUp = new PayslipUserSetUp(Provider);
                // The IsWebPayrollDB session flag decides how PermDeduct is loaded, and also
                // whether col_mast joins emppay on GradeId or gr_code. PermDeduct then supplies
                // the head codes (PfCont, Ptax, PF, Esic and others) that the query and the
                // filters below compare against. HttpContext.Current is read directly, so outside
                // a web request the access throws and the catch returns null.
                if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"])) 
                {
                    PermDeduct.ReturnGradeSetup_PayNxNO();
                }
                else
                {
                    PermDeduct.ReturnGradeSetup(mGrade);
                }

                // The grade's WklyOff value later serves as the calculation mode passed to
                // CalcBasic.
                mWklyOff = ReturnWklyOff(mGrade);
                // These two calls fill the IncludePTinCTC, IncludePFinCTC and IncludeESICinCTC
                // flags that decide which statutory heads count toward the total.
                WebUserSetUp.GetOtherWebUserSetup();
                WebUserSetUp.getWebStdSetting();


                //-------generating query...
                switch (BraneBex.GDatabaseType)
                {
                    case 1: //MS Access
                        this.sb.Remove(0, this.sb.Length);

                        // emppay.* brings in one column per head code, which is why later steps
                        // read each head's amount as dvInfo[z][col_code].
                        this.sb.Append(" SELECT col_mast.col_code, col_mast.col_name, col_mast.loan_part,col_mast.LoanInt,emppay.* ");
                        this.sb.Append(" ,col_mast.ColNarr, col_mast.PrintOrder, col_mast.round_to ");
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]))
                        {
                            this.sb.Append(" FROM col_mast INNER JOIN emppay ON col_mast.GradeId = emppay.GradeId where");
                        }
                        else
                        {
                            this.sb.Append(" FROM col_mast INNER JOIN emppay ON col_mast.gr_code = emppay.gr_code where ");
                        }
                        // Reimbursement heads (f_slab 'R') are excluded here and loaded by a
                        // separate query at the end.
                        this.sb.Append(" col_mast.f_slab <>'R' ");
                        // Keeps every A head, D heads with loan_part 0 or 2 and no loan interest,
                        // the configured contribution codes, and any loan_part 9 head.
                        this.sb.Append(" and (left(col_code,1)='a' or (left(col_code,1)='d' ");
                        this.sb.Append(" and (col_mast.loan_part=0 or col_mast.loan_part=2)");
                        this.sb.Append(" and col_mast.LoanInt=0)");

                        // Codes are embedded as literals, and any single quote is doubled so a
                        // code containing one stays inside its literal.
                        if (PermDeduct.PfCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PfCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PFCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PFCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.EsicECont != "") { this.sb.Append(" or col_code='" + PermDeduct.EsicECont.Replace("'", "''") + "'"); }
                        // Closes the OR group opened at "and (left(...", so f_slab, IsExclCTC and
                        // emp_code still apply to every row.
                        this.sb.Append(" or col_mast.loan_part = 9 ) ");
                        this.sb.Append(" and IsExclCTC=0 ");

                        this.sb.Append(" And emppay.emp_code=?");

                        // Sorts by letter and then by the numeric remainder, so A1, A2, A10 come
                        // out in that order rather than A1, A10, A2.
                        this.sb.Append(" ORDER BY left(col_code,1),csng(mid(col_code,2,len(col_code)-1))");
                        break;

                    case 2: //MSSQL
                    case 4: //MySQL
                        this.sb.Remove(0, this.sb.Length);
                        this.sb.Append(" SELECT col_mast.col_code, col_mast.col_name, col_mast.loan_part,col_mast.LoanInt,emppay.*");
                        this.sb.Append(" ,col_mast.ColNarr, col_mast.PrintOrder, col_mast.round_to ");
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]))
                        {
                            this.sb.Append(" FROM col_mast INNER JOIN emppay ON col_mast.GradeId = emppay.GradeId where");
                        }
                        else
                        {
                            this.sb.Append(" FROM col_mast INNER JOIN emppay ON col_mast.gr_code = emppay.gr_code where ");
                        }
                        this.sb.Append(" col_mast.f_slab <>'R'  ");
                        this.sb.Append(" and (left(col_code,1)='a' or (left(col_code,1)='d' ");
                        this.sb.Append(" and (col_mast.loan_part=0 or col_mast.loan_part=2)");
                        this.sb.Append(" and col_mast.LoanInt=0)");

                        if (PermDeduct.PfCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PfCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PFCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PFCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.EsicECont != "") { this.sb.Append(" or col_code='" + PermDeduct.EsicECont.Replace("'", "''") + "'"); }
                        this.sb.Append(" or col_mast.loan_part = 9 ) ");
                        this.sb.Append(" and IsExclCTC=0 ");
                        this.sb.Append(" And emppay.emp_code=?");

                        // SQL Server and MySQL share the query body but need different numeric
                        // casts for the sort.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                this.sb.Append(" order by left(col_code,1),convert(real,substring(col_code,2,len(col_code)-1))");
                                break;
                            case 4:
                                this.sb.Append(" order by left(col_code,1),convert(substring(col_code,2,length(col_code)-1), signed integer)");
                                break;
                        }
                        break;

                    case 3: //oracle

                        this.sb.Remove(0, this.sb.Length);
                        this.sb.Append(" SELECT col_mast.col_code, col_mast.col_name, col_mast.loan_part,col_mast.LoanInt,emppay.*");
                        this.sb.Append(" ,col_mast.ColNarr, col_mast.PrintOrder, col_mast.round_to ");
                        // The Oracle text places the emp_code marker early, but it is still the
                        // only ?, so the single parameter below fills it.
                        this.sb.Append(" FROM col_mast,emppay where col_mast.gr_code = emppay.gr_code and emppay.emp_code=?");
                        this.sb.Append(" and col_mast.f_slab <>'R'  ");
                        this.sb.Append(" and (substr(col_code,1,1)='a' or (substr(col_code,1,1)='d' ");
                        this.sb.Append(" and (col_mast.loan_part=0 or col_mast.loan_part=2)");
                        this.sb.Append(" and col_mast.LoanInt=0)");

                        if (PermDeduct.PfCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PfCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont.Replace("'", "''") + "'"); }
                        if (PermDeduct.PFCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PFCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.PenCont_Trust != "") { this.sb.Append(" or col_code='" + PermDeduct.PenCont_Trust.Replace("'", "''") + "'"); }
                        if (PermDeduct.EsicECont != "") { this.sb.Append(" or col_code='" + PermDeduct.EsicECont.Replace("'", "''") + "'"); }
                        this.sb.Append(" or col_mast.loan_part = 9 ) ");
                        this.sb.Append(" and IsExclCTC=0 ");

                        this.sb.Append(" order by SUBSTR(col_code,1,1),TO_NUMBER(SUBSTR(col_code,2,length(col_code)-1))");
                        break;


                }

                //--------execute query...
                BraneBex.GetCommand(ref this.cmd1);
                // From here on the method uses cmd1, a different command field from mCmd1.
                this.cmd1.CommandText = this.sb.ToString();
                this.cmd1.Parameters.Clear();
                this.cmd1.Parameters.Add("@empCode", OleDbType.Integer);
                this.cmd1.Parameters["@empCode"].Value = mEmpCode;

                ds = this.objDB.ExecDataSet(this.cmd1.CommandText, (DbParameterCollection)this.cmd1.Parameters);

                // Copy gives a table that belongs to no DataSet, which lets it be added to ds as
                // the returned table at the end.
                dvInfo.Table = ds.Tables[0].Copy();
                dvInfo.AllowEdit = true;
                dvInfo.AllowNew = true;

                // AllowVal holds each head's final amount, ColType its category letter, and
                // FebPTAmt the total returned by CalcPTax alongside the tax.
                dvInfo.Table.Columns.Add("AllowVal", System.Type.GetType("System.Decimal"));
                dvInfo.Table.Columns["AllowVal"].DefaultValue = 0;
                dvInfo.Table.Columns.Add("ColType");

                dvInfo.Table.Columns.Add("FebPTAmt", System.Type.GetType("System.Decimal"));
                dvInfo.Table.Columns["FebPTAmt"].DefaultValue = 0;

                // AddRow inserts a row at position 0 with only col_code and col_name set. The
                // filter matches it through 'B%', because the table's default case-insensitive
                // comparison lets the lowercase "basic" match.
                AddRow(dvInfo.Table, "basic", "BASIC");
                dvInfo.RowFilter = "col_code like 'A%' or col_code like 'B%'";
                dvInfo.RowStateFilter = DataViewRowState.CurrentRows;

                int z = 0;
                mTotAllow = 0;
                double mBasic = 0;
                // A count of 1 means the synthetic basic row is the only allowance row, so no
                // emppay columns are available and basic is read directly from EmpPay.
                if (dvInfo.Count == 1)
                {

                    try
                    {
                        this.sb.Clear();
                        this.sb.Append(" select basic from EmpPay where emp_code = ? ");

                            this.cmd1.CommandText = this.sb.ToString();
                            this.cmd1.Parameters.Clear();
                            this.cmd1.Parameters.Add("@emp_code", OleDbType.VarChar).Value = mEmpCode;
                            rsMonthly_daily = this.objDB.ExecReader(this.cmd1.CommandText, (DbParameterCollection)this.cmd1.Parameters);

                            // Failures here, including an empty result on Read, are swallowed by
                            // the empty catch, and mBasic stays 0.
                            if (rsMonthly_daily != null)
                            {
                                rsMonthly_daily.Read();
                                // Conversion.Val returns 0 for empty or non-numeric text, so a
                                // null basic gives 0.
                                mBasic = Conversion.Val(Convert.ToString(rsMonthly_daily["basic"]));
                                rsMonthly_daily.Close();
                            }
                    }
                    catch { }
                    finally
                    {
                        if (rsMonthly_daily != null)
                        {
                            if (rsMonthly_daily.IsClosed == false) rsMonthly_daily.Close();
                        }
                    }
                }
                // z advances only when a row is kept. Delete removes the row from a CurrentRows
                // view, so the next row moves into position z.
                while (z < dvInfo.Count)
                {
                    mColCode = Convert.ToString(dvInfo[z]["col_code"]);

                    try
                    {
                        if(mColCode == "basic")
                        {
                            // Takes the first non-blank month_daily value among the view's rows
                            // and passes it to CalcBasic as the monthly/daily flag.
                            mMonthlyDaily = (from x in dvInfo.ToTable().AsEnumerable()
                                             where Convert.ToString(x["month_daily"]).Trim() != string.Empty
                                             select Convert.ToString(x["month_daily"])).FirstOrDefault();
                            if (dvInfo.Count == 1)
                            {
                                dvInfo[z]["AllowVal"] = CalcBasic(mWklyOff, mBasic, mMonthlyDaily);
                            }
                            else
                            {
                                // The synthetic row has no emppay data, so basic is taken from the
                                // "basic" column of the next row, a real head row that carries
                                // emppay.*.
                                dvInfo[z]["AllowVal"] = CalcBasic(mWklyOff, Conversion.Val(Convert.ToString(dvInfo[z + 1][mColCode])), mMonthlyDaily);
                            }
                        }
                        else
                        {
                            // Other heads read the emppay column named after their own code, so
                            // head A3 takes the value of emppay's A3 column.
                            dvInfo[z]["AllowVal"] = Conversion.Val(Convert.ToString(dvInfo[z][mColCode]));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Zero or unparseable amounts drop the head. Each kept head is tagged A and
                    // added to mTotAllow.
                    if (Conversion.Val(Convert.ToString(dvInfo[z]["AllowVal"])) == 0)
                    {
                        dvInfo.Delete(z);
                    }
                    else
                    {
                        dvInfo[z]["ColType"] = "A";
                        mTotAllow += (float)Conversion.Val(Convert.ToString(dvInfo[z]["AllowVal"]));
                        z = z + 1;
                    }
                }

                //DEDUCTIONS    ...added cond col_mast.LoanInt==0 to exclude Loan Ded. 
                dvInfo.RowFilter = "col_code like 'D%' and (loan_part=0 or loan_part=2) and LoanInt=0";
                // Changing RowFilter re-indexes the view to D heads with loan_part 0 or 2 and
                // LoanInt 0, so z starts again at 0.
                dvInfo.RowStateFilter = DataViewRowState.CurrentRows;

                z = 0;

                // The first pass touches only the Ptax head and deletes nothing, so z always
                // advances.
                while (z < dvInfo.Count)
                {
                    mColCode = Convert.ToString(dvInfo[z]["col_code"]);

                    if (PermDeduct.Ptax.ToLower() == Convert.ToString(dvInfo[z]["col_code"]).ToLower())
                    {
                        if (WebUserSetUp.IncludePTinCTC == "Y")
                        {
                            // CalcPTax fills mTot and mPtax by reference; the tax goes into the
                            // head column and AllowVal, and mTot goes into FebPTAmt.
                            mPtax = this.objTaxProj.CalcPTax(ref mTot, ref mPtax, mEmpCode, CurPeriod, mWoman);

                            dvInfo[z][mColCode] = mPtax;
                            dvInfo[z]["AllowVal"] = mPtax;
                            dvInfo[z]["FebPTAmt"] = mTot;
                        }
                        else
                        {
                            mPtax = 0;

                            dvInfo[z][mColCode] = 0;
                            dvInfo[z]["AllowVal"] = 0;
                            dvInfo[z]["FebPTAmt"] = 0;
                        }
                    }
                    z = z + 1;
                }
                z = 0;
                // The second pass sets AllowVal from each head's own column, except Ptax, which
                // already holds the computed tax. It then zeroes statutory heads that are
                // excluded.
                while (z < dvInfo.Count)
                {
                    mColCode = Convert.ToString(dvInfo[z]["col_code"]);

                    if (PermDeduct.Ptax.ToLower() != mColCode.ToLower())
                    {
                        dvInfo[z]["AllowVal"] = Conversion.Val(Convert.ToString(dvInfo[z][mColCode]));
                    }

                    // PF, TPF, TVPF and Vpf heads are zeroed when pfFlag is "0" or IncludePFinCTC
                    // is "N". The codes are compared case-insensitively through ToUpper.
                    if ((PermDeduct.PF.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.TPF.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.TVPF.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.Vpf.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    // PTFlag and ESICFlag are instance members, not parameters, so they must be
                    // set before this method runs.
                    if ((PermDeduct.Ptax.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (PTFlag == "0" || WebUserSetUp.IncludePTinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.Esic.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (ESICFlag == "0" || WebUserSetUp.IncludeESICinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    // Zero amounts are deleted with the same shifting-index rule as before;
                    // surviving rows are tagged D.
                    if (Conversion.Val(Convert.ToString(dvInfo[z]["AllowVal"])) == 0)
                    {
                        dvInfo.Delete(z);
                    }
                    else
                    {
                        dvInfo[z]["ColType"] = "D";
                        z = z + 1;
                    }

                }

                //ER CONTRIBUTION....
                dvInfo.RowFilter = " col_code like 'V%' ";
                // Switches the view to V heads, the employer contributions, and values them the
                // same way.
                dvInfo.RowStateFilter = DataViewRowState.CurrentRows;

                z = 0;
                while (z < dvInfo.Count)
                {
                    mColCode = Convert.ToString(dvInfo[z]["col_code"]);
                    dvInfo[z]["AllowVal"] = Conversion.Val(Convert.ToString(dvInfo[z][mColCode]));

                    // PF and pension contributions, including the trust variants, follow the PF
                    // flags; EsicECont follows the ESIC flags.
                    if ((PermDeduct.PfCont.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.PenCont.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.EsicECont.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (ESICFlag == "0" || WebUserSetUp.IncludeESICinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.PFCont_Trust.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }

                    if ((PermDeduct.PenCont_Trust.ToUpper() == Convert.ToString(dvInfo[z]["col_code"]).ToUpper() && (pfFlag == "0" || WebUserSetUp.IncludePFinCTC == "N")))
                    {
                        dvInfo[z]["AllowVal"] = 0;
                    }
                    if (Conversion.Val(Convert.ToString(dvInfo[z]["AllowVal"])) == 0)
                    {
                        dvInfo.Delete(z);
                    }
                    else
                    {
                        // Kept V heads are tagged O, or T when their loan_part is 9.
                        dvInfo[z]["ColType"] = "O";
                        if (Convert.ToInt32(dvInfo[z]["loan_part"]) == 9)
                        {
                            dvInfo[z]["ColType"] = "T";
                        }

                        z = z + 1;
                    }

                }
                // Removes every column except the eight kept names, advancing z only when a column
                // stays, because RemoveAt shifts later columns down. This leaves the same columns
                // as the reimbursement query so Merge lines them up. Rows removed through the view
                // stay in the table in Deleted state, since no AcceptChanges follows.
                z = 0;
                while (z < dvInfo.Table.Columns.Count)
                {
                    if (dvInfo.Table.Columns[z].ColumnName.ToLower() != "allowval" && dvInfo.Table.Columns[z].ColumnName.ToLower() != "col_code"
                        && dvInfo.Table.Columns[z].ColumnName.ToLower() != "coltype" && dvInfo.Table.Columns[z].ColumnName.ToLower() != "col_name"
                        && dvInfo.Table.Columns[z].ColumnName.ToLower() != "febptamt" && dvInfo.Table.Columns[z].ColumnName.ToLower() != "colnarr"
                        && dvInfo.Table.Columns[z].ColumnName.ToLower() != "printorder" && dvInfo.Table.Columns[z].ColumnName.ToLower() != "round_to")
                    {
                        dvInfo.Table.Columns.RemoveAt(z);
                    }
                    else
                    {
                        z = z + 1;
                    }
                }

                //For Reimbursement....                

                sb.Remove(0, sb.Length);

                // Per reimbursement head, takes the highest CTCAmt as allowVal with ColType 'R'.
                // Only heads whose highest YearAmt is above 0 are kept.
                sb.Append(" SELECT col_mast.col_code,col_mast.col_name, max(reim_mas.CTCAmt) as allowVal,'R' as ColType");
                sb.Append(" ,col_mast.ColNarr, col_mast.PrintOrder, col_mast.round_to ");
                sb.Append("  FROM col_mast,reim_mas where col_mast.gr_code = reim_mas.gr_code ");
                sb.Append("  AND col_mast.col_code = reim_mas.col_code ");
                // The parameters are added in the order of the markers: emp_code, year1, year2.
                // Both year markers receive the current yyyymm, so a row qualifies when its
                // year1..year2 range contains the current month.
                sb.Append("  and emp_code=? and year1<=? and year2>=? and f_slab='R' AND IsExclCTC=0 ");
                sb.Append("  group by col_mast.col_code,col_mast.col_name ");
                sb.Append(" ,col_mast.ColNarr, col_mast.PrintOrder, col_mast.round_to ");
                sb.Append("  having max(reim_mas.YearAmt)>0  ");

                this.cmd1.CommandText = sb.ToString();
                this.cmd1.Parameters.Clear();
                this.cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                this.cmd1.Parameters.Add("@Year1", OleDbType.Integer);
                this.cmd1.Parameters.Add("@Year2", OleDbType.Integer);

                this.cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                // "{0:0000}" and "{0:00}" pad the year and month, so month 4 gives "04" and the
                // value is a six-digit yyyymm.
                this.cmd1.Parameters["@Year1"].Value = Convert.ToInt32(string.Format("{0:0000}", DateTime.Today.Year) + string.Format("{0:00}", DateTime.Today.Month));
                this.cmd1.Parameters["@Year2"].Value = Convert.ToInt32(string.Format("{0:0000}", DateTime.Today.Year) + string.Format("{0:00}", DateTime.Today.Month));


                // Detaches the first result's tables before ds is replaced by the reimbursement
                // result.
                ds.Tables.Clear();
                ds = this.objDB.ExecDataSet(this.cmd1.CommandText, (DbParameterCollection)this.cmd1.Parameters);

                // The FebPTAmt column is added so the reimbursement table has every column of
                // dvInfo.Table; it stays null on R rows.
                dvRM.Table = ds.Tables[0].Copy();
                dvRM.Table.Columns.Add("FebPTAmt", System.Type.GetType("System.Decimal"));

                // With no primary key on either table, Merge appends the reimbursement rows after
                // the pay-head rows.
                dvInfo.Table.Merge(dvRM.Table);

                //--------

                ds.Tables.Clear();
                // The copied table belonged to no DataSet, so it can be added here as the single
                // returned table.
                ds.Tables.Add(dvInfo.Table);

                return ds;

				
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                return null;
            }
            finally
            {
                // Closes the basic reader if an exception left it open.
                if (rsMonthly_daily != null)
                {
                    if (rsMonthly_daily.IsClosed == false) rsMonthly_daily.Close();
                }
            }
        }

        /// <summary>
        /// Converts a daily basic rate into a monthly amount when month_daily is "D". Mode A
        /// multiplies by 365/12, B by 360/12, and N, Y, W or C by 312/12. With a daily rate of 120,
        /// mode B gives 120*360/12 = 3600 and mode A gives 3650. Monthly rows, other modes and
        /// amounts of 0 or less are returned unchanged.
        /// </summary>
        static double CalcBasic(string mBasicCalcMode, double EmpPay_Basic, string month_daily)
        {
            try
            {
                // A null month_daily becomes "", which matches no branch, so the amount is
                // returned unchanged.
                month_daily = Convert.ToString(month_daily ?? "").Trim();
                if (EmpPay_Basic > 0)
                {
                    if (month_daily == "D" && mBasicCalcMode == "A")
                    {
                        EmpPay_Basic = EmpPay_Basic * 365 / 12;
                        if (EmpPay_Basic < 0)
                        {
                            EmpPay_Basic = 0;
                        }
                    }
                    else if (month_daily == "D" && mBasicCalcMode == "B")
                    {
                        EmpPay_Basic = EmpPay_Basic * 360 / 12;
                        if (EmpPay_Basic < 0)
                        {
                            EmpPay_Basic = 0;
                        }
                    }
                    else if (month_daily == "D" && (mBasicCalcMode == "N" || mBasicCalcMode == "Y" || mBasicCalcMode == "W" || mBasicCalcMode == "C"))
                    {
                        EmpPay_Basic = EmpPay_Basic * 312 / 12;
                        if (EmpPay_Basic < 0)
                        {
                            EmpPay_Basic = 0;
                        }
                    }

                }

                return EmpPay_Basic;
            }
            catch(Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to return the list of employee codes within a filter 
        /// </summary>
        /// <returns>List<string>list of empcodes</returns>
        public List<string> getEmployeeList(int mFromPeriod, int mToPeriod, string mFilter)
        {
            // Collects the distinct employee codes that have atten rows with mnth_year in the
            // inclusive range. mFilter is appended after the range, so it must be empty or begin
            // with " and" and may refer to atten or EmpInfo columns. Returns an empty list when
            // nothing matches and null on any exception, without recording it.
            List<string> mEmpCodes = new List<string>();
            DbDataReader mrs = null;
            try
            {
                // Replaces the shared sb field with a new builder before appending.
                sb = new StringBuilder();
                

                BraneBex.GetCommand(ref this.mCmd1);
                sb.Append("SELECT DISTINCT atten.Emp_Code from atten, EmpInfo ");
                sb.Append(" where atten.Emp_Code = EmpInfo.Emp_Code and atten.mnth_year>=? ");
                sb.Append(" and atten.mnth_year<=? " + mFilter);

                this.mCmd1.CommandText = sb.ToString();
                this.mCmd1.Parameters.Clear();

                this.mCmd1.Parameters.Add("@mFromPeriod", OleDbType.Integer);
                this.mCmd1.Parameters.Add("@mToPeriod", OleDbType.Integer);
                this.mCmd1.Parameters["@mFromPeriod"].Value = mFromPeriod;
                this.mCmd1.Parameters["@mToPeriod"].Value = mToPeriod;

                mrs = objDB.ExecReader(this.mCmd1.CommandText, (DbParameterCollection)this.mCmd1.Parameters);
                if (mrs.HasRows == true)
                {
                    while (mrs.Read())
                    {
                        // Codes are returned as strings whatever their column type in the
                        // database.
                        mEmpCodes.Add(Convert.ToString(mrs["emp_code"]));
                    }
                }
                return mEmpCodes;
            }
            catch (Exception)
            {
                mEmpCodes = null;
                return null;
            }
            finally
            {
                if (mrs != null)
                {
                    if (mrs.IsClosed == false)
                    {
                        mrs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a row at index 0 with only its first two columns set, so it sits ahead of every
        /// existing row in an unsorted view. A null table raises NullReferenceException, which is
        /// swallowed; other exceptions reach the caller.
        /// </summary>
        void AddRow(DataTable ds, string ColCode, string ColName)
        {
            try
            {
                DataRow dr = ds.NewRow();
                dr[0] = ColCode;
                dr[1] = ColName;
                ds.Rows.InsertAt(dr, 0);
            }
            catch (System.NullReferenceException)
            {
            }
        }
        #endregion
        /// <summary>
        /// Returns the distinct Year values in atten in ascending order, or null after recording
        /// the exception.
        /// </summary>
        public DataSet DistinctYear()
        {
            DataSet result = new DataSet();
            try
            {
                BraneBex.GetCommand(ref this.cmd1);

                //"Distinct Year in Atten"
                this.cmd1.CommandText = "SELECT distinct Year FROM atten order by Year asc";

                // The query has no markers, so no parameters are added to cmd1 before it runs.
                result = this.objDB.ExecDataSet(this.cmd1.CommandText, (DbParameterCollection)this.cmd1.Parameters);
                return result;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                return null;
            }
        }

         
    }
}
