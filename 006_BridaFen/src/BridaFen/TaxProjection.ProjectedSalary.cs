/*
 * Projects an employee's taxable salary for the rest of a financial year and merges it with what
 * has already been paid, returning a DataSet of per-allowance actual, projected and exempt amounts
 * plus a month-wise TDS table. The one method first loads employee, grade, tax, loan and perk
 * setup into class fields. It then counts processed months in Atten to work out how many months
 * remain (SalaryMonth) and builds projected rows either from the last processed payslip or from
 * the employee's standing pay structure. ActualSalary supplies the actual figures, into which the
 * projected rows are merged, with exemptions capped against limits already used. Much state lives
 * in shared class fields (sb, cmd1, dvAtten, dvActualAtten, the HRA totals), so the steps must run
 * in the order shown.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Text;
using WebConnection;
using TorriTix;
using Microsoft.VisualBasic;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BridaFen
{
    public partial class TaxProjection : EmpInfo
    {
        #region Tax Projection For 07:08

        /// <summary>
        /// Periods are yyyymm integers such as 202404, and the code slices them with Substring(0,4)
        /// for the year and Substring(4,2) for the month. Taxregime_2021 = 1 zeroes the tax setup
        /// limits and every ex_limit, so no projected exemption is granted. Returns null when the
        /// loan setup or perks are missing, or when any exception is caught; otherwise returns the
        /// DataSet built by ActualSalary, trimmed and extended here.
        /// </summary>
        public DataSet ProjectedSalary0708(int mEmpCode, int mFromPeriod, int mToPeriod, byte Taxregime_2021 = 0)
        {
            System.Data.Common.DbDataReader dsDataReader = null;
            // sb is a class-level builder shared with the rest of the class; it is recreated here
            // and cleared before each query is built.
            sb = new StringBuilder();
            DataSet dsTempResult = new DataSet();
            DataSet dsAttenIncome = new DataSet();
            // dvAtten is a class field. If no projection is needed it stays an empty view with no
            // table, and the merge loops near the end then find nothing in it.
            dvAtten = new DataView();
            DataSet dsResults;
            DataView dvTempDeduction = new DataView();
            DataView dvTempIncome = new DataView();
            DataRow drAssignItem;
            double mTemp = 0;
            int mRecord = 0;
            int mCurRow = 0;
            // The fields keep the periods exactly as passed. The later cap on mToPeriod from the
            // leaving date changes only the local parameter, not this.mToPeriod.
            this.mFromPeriod = mFromPeriod;
            this.mToPeriod = mToPeriod;

            // These three fields are reset on every call, so values from an earlier call cannot
            // leak in; SalaryMonth stays 0 unless one of the month rules below sets it.
            ColName = "";
            FinYear = "";
            SalaryMonth = 0;
            try
            {
                // Prepares the shared cmd1. Every query below reuses it and clears its parameters
                // each time.
                BraneBex.GetCommand(ref cmd1);
                // Runs before any read of employee fields such as mdoleft, Grade, DoJoin,
                // ResignDate, Handicap and NoOfChild further down.
                CallFill_EmpInfo(mEmpCode);
                //Setting up Superannuation and senior Citizen 
                SeniorCitizen = IsSeniorCitizen(mToPeriod);
                SuperSeniorCitizen = IsSuperSeniorCitizen(mToPeriod);

                if (mdoleft != null)
                {
                    // When a leaving date exists, the end period is cut back to the leaving
                    // period. That period is built by joining the four-digit year with GetMonthID
                    // of the month, and Math.Min keeps whichever period comes first.
                    mToPeriod = Math.Min(mToPeriod, Convert.ToInt32(Convert.ToString(Convert.ToDateTime(mdoleft).Year) + Convert.ToString(TorriTix.GlobalFunctions.GetMonthID(Convert.ToDateTime(mdoleft).Month))));
                }

                // dr here is a settings object, not a DataRow. Both setup loaders must run before
                // any of its fields (mAddDeductionHPLoss, WebReimType, WebProjectionType,
                // WebMadeOrDec, ExmpAmt_Allowance) are read.
                HRUserSetup.PayslipUserSetUp dr = new HRUserSetup.PayslipUserSetUp(Provider);
                dr.getWebStdSetting();
                dr.getForm16StdSetup();
                AddDeductionHpLoss = Convert.ToString(dr.mAddDeductionHPLoss ?? "");
                // Picks the grade setup source. Both paths then take the HRA and DA column codes
                // from objGrade, and later steps compare allowance col_codes against them.
                if (IsCallFrmWebPayrollDB == true)
                {
                    objGrade.ReturnGradeSetup_PayNxNO();
                    HRACode = objGrade.Hra;
                    DACode = objGrade.DA;
                }

                else
                {
                    objGrade.ReturnGradeSetup(Grade);
                    HRACode = objGrade.Hra;
                    DACode = objGrade.DA;
                }

                // FinYear is a four-character string. Later its halves are each prefixed with
                // "20", so "1516" becomes 2015 and 2016, and it is compared numerically against
                // "1516" and "1819".
                FinYear = FinYearAlias((mFromPeriod).ToString(), (mToPeriod).ToString());
                if (Convert.ToInt32(FinYear) < Convert.ToInt32("1516"))
                {
                    NoOfChildInHostel = 0; //No Hostel Child for Assesment Year before 16
                }
                // Builds "MM/01/yyyy" from the from-period, e.g. 201504 gives "04/01/2015". The
                // end date is the last day of the to-period's month, taken after any cap from the
                // leaving date.
                FinStartDate = Convert.ToDateTime(GlobalFunctions.FormatDate((mFromPeriod).ToString().Substring(4, 2) + "/01/" + (mFromPeriod).ToString().Substring(0, 4), 6));
                FinEndDate = GlobalFunctions.GetLastDateOfMonth(Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)), Convert.ToInt32((mToPeriod).ToString().Substring(0, 4)));
                objUserSetup.ReturnTaxSetup(FinYear);

                // Must follow ReturnTaxSetup, because it zeroes the limits that call has just
                // loaded.
                if (Taxregime_2021 == 1)
                {
                    objUserSetup.SetTaxLimitZero();
                }

                // Copies tax and web settings into class fields that the projection steps below
                // and ActualSalary read.
                ReturnUserHRAExempt = Convert.ToByte(objUserSetup.HRAExcempt);
                Reimbursement = dr.WebReimType;
                ProjLastSalary = dr.WebProjectionType;
                mIncRoundRs10 = objUserSetup.IncRoundRs10;
                ActualExemptInDec = objUserSetup.ActualExemptInDec;
                NPSCont80CCD2 = objUserSetup.NPSCont80CCD2;
                exmp_Allowance = Convert.ToString(dr.ExmpAmt_Allowance ?? "");

                // Chooses the "M", "D" or stored mode passed to PerkEntries and ActualSalary. A
                // null setting falls back to "D", and a stored setting is used only when
                // ValidateFinancialYear accepts the current date; otherwise "M" is forced.
                if (dr.WebMadeOrDec != null)
                {
                    if (!ValidateFinancialYear(Convert.ToDateTime(DateTime.Now.ToString())))
                    {
                        IntMadeOrDec = "M";
                    }
                    else
                    {
                        IntMadeOrDec = dr.WebMadeOrDec;
                    }
                }
                else
                {
                    IntMadeOrDec = "D";
                }

                // The web amount projection flag overrides every choice above with "W" and writes
                // it back to dr as well.
                if (mIsWebAmtProj == true)
                {
                    IntMadeOrDec = "W";
                    dr.WebMadeOrDec = "W";
                }



                // A missing loan setup for the year ends the call with null before any salary work
                // is done.
                dvLoanSetup = objUserSetup.ReturnLOANSetup(FinYear);

                if (dvLoanSetup == null)
                {
                    return null;
                }
                // Perks for the financial-year date range are required; null here also aborts with
                // null.
                dvPerks = PerkEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec);

                if (dvPerks == null)
                {
                    return null;
                }

                EmpLeftJoinDetails(mEmpCode, FinStartDate, FinEndDate, Convert.ToDateTime(DoJoin), Convert.ToDateTime(ResignDate));
                // Picks the pair of amounts that later lines compare against ex_limit: 9600/19200
                // before FinYear 1516, 19200/38400 from then on.
                if (Convert.ToInt32(FinYear) < Convert.ToInt32("1516"))
                {
                    conveyanceAmt = 9600;
                    conveyanceHandicap = 19200;
                }
                else
                {
                    conveyanceAmt = 19200;
                    conveyanceHandicap = 38400;
                }
                // Aggregates the processed months in the period range. The parameters are
                // positional "?" markers under OleDb, so they must be added in the order emp_code,
                // from-period, to-period.
                sb.Remove(0, sb.Length);
                sb.Append(" Select count(*) as NoofRecords,max(mnth_year) as MaxMnth_year,");
                sb.Append(" min(mnth_year) as MinMnth_year from Atten ");
                sb.Append(" Where emp_code=? And mnth_year>=? And mnth_year<=?  and Webflag=1 ");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@FromYear", OleDbType.Integer);
                cmd1.Parameters.Add("@ToYear", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@FromYear"].Value = mFromPeriod;
                cmd1.Parameters["@ToYear"].Value = mToPeriod;

                // An aggregate query normally returns one row even with no matches; in that case
                // MAX and MIN come back as DBNull, which the branches below handle.
                dsDataReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (dsDataReader.HasRows)
                {
                    dsDataReader.Read();
                    if (dsDataReader["MaxMnth_year"] == DBNull.Value)
                    {
                        // With no processed month, the last processed period becomes March of the
                        // from-year, e.g. from 202404 gives 202403.
                        LastProcessedIn = Convert.ToInt32(Convert.ToString(mFromPeriod).Substring(0, 4) + "03");
                    }
                    else
                    {
                        LastProcessedIn = Convert.ToInt32(dsDataReader["MaxMnth_year"]);

                        // If the employee left in a month earlier than the latest processed month,
                        // the leaving month counts as the last processed one.
                        if (mMonthOfLeft != 0 && mMonthOfLeft < LastProcessedIn)
                        {
                            LastProcessedIn = mMonthOfLeft;
                        }

                    }

                    // FirstProcessedMonth keeps its previous value when no month is processed; the
                    // new-joinee rule below checks it for 0.
                    if (dsDataReader["MinMnth_year"] != DBNull.Value)
                    {
                        FirstProcessedMonth = Convert.ToInt32(dsDataReader["MinMnth_year"]);
                    }

                    if (dsDataReader["NoofRecords"] == DBNull.Value)
                    {
                        NoOfMonths = 0;
                    }
                    else
                    {
                        NoOfMonths = Convert.ToInt32(dsDataReader["NoofRecords"]);
                    }

                }

                // The reader is closed before cmd1 is reused; LastProcessedDate becomes the first
                // day of the month after the last processed one, e.g. 202312 gives 1 Jan 2024.
                dsDataReader.Close();
                LastProcessedDate = Convert.ToDateTime(LastProcessedIn.ToString().Substring(4, 2) + "/01/" + LastProcessedIn.ToString().Substring(0, 4));
                LastProcessedDate = LastProcessedDate.AddMonths(1);

                // Months left to project, counted from months only, with April–December (month >
                // 3) and January–March in different halves of the year. Both after March: 202306
                // to 202312 gives 6. Both up to March: 202401 to 202403 gives 2.
                if (Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)) > 3 && Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) > 3)
                {
                    SalaryMonth = (Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) - Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)));
                }

                else if (Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)) <= 3 && Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) <= 3)
                {
                    SalaryMonth = (Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) - Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)));
                }
                else if (Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)) > 3 && Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) <= 3)
                {
                    SalaryMonth = 9 + Convert.ToInt32((mToPeriod).ToString().Substring(4, 2)) - Convert.ToInt32(LastProcessedIn.ToString().Substring(4, 2)) + 3;
                }
                // Passes the start and end calendar years taken from FinYear, e.g. "2324" gives
                // 2023 and 2024.
                GetPreviousSalary(mEmpCode, Convert.ToInt32("20" + FinYear.Substring(0, 2)), Convert.ToInt32("20" + FinYear.Substring(2, 2)));

                // A full 12 months is projected only when nothing remains by the month count, the
                // from-period is not before the last processed month, it falls in the current
                // year, and today is in April or May.
                if (SalaryMonth == 0 && Convert.ToInt32(mFromPeriod.ToString()) >= LastProcessedIn && Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)) == DateTime.Today.Year && (DateTime.Today.Month == 4 || DateTime.Today.Month == 5))
                {
                    SalaryMonth = 12;
                }
                else if (SalaryMonth == 0 && IsNewJoinee == true && FirstProcessedMonth == 0)
                {
                    // A new joinee with no processed month is projected from the month before
                    // joining to FinEndDate: joining 15 Aug 2023 and ending 31 Mar 2024 give
                    // 12×(2024−2023) + 3 − 7 = 8.
                    SalaryMonth = (12) * (FinEndDate.Year - Convert.ToDateTime(DoJoin).AddMonths(-1).Year) + FinEndDate.Month - Convert.ToDateTime(DoJoin).AddMonths(-1).Month;
                }

                // These two checks run after the rules above and override them: joining in the end
                // month, or a single-period request for the month already processed, means no
                // projection.
                if (MonthYear(Convert.ToDateTime(DoJoin)) == mToPeriod)
                {
                    SalaryMonth = 0;
                }
                if (mFromPeriod == mToPeriod && mToPeriod == LastProcessedIn)
                {
                    SalaryMonth = 0;
                }

                if (SalaryMonth == 0)
                {
                    //No Projection Required.
                }

                else
                {
                    //If he was processed in the selected month this query would not be run
                    if (ProjLastSalary == true && SalaryMonth != 12)
                    {
                        sb.Remove(0, sb.Length);
                        // The branches differ only in SQL dialect: case 3 accepts null SupType and
                        // null Intype where the other types use equality and an empty Intype. The
                        // result must contain columns named "s" + col_code, because the projection
                        // loop reads SalAmt from them.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" Select sum(tot_day) as stot_days,sum(day_present+sk_leave+cas_leave+");
                                sb.Append(" priv_leave+compen_leave_enjoy +OthLeave) as sDays, sum(new_basic) as sNew_Basic,");
                                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                                sb.Append(" ,PayslipAllow.emp_code,PayslipAllow.col_code,PayslipAllow.col_name,");
                                sb.Append(" PayslipAllow.Intype,PayslipAllow.f_slab,PayslipAllow.slip,");
                                sb.Append(" PayslipAllow.loan_part,PayslipAllow.taxable,PayslipAllow.tax_percent,");
                                sb.Append(" PayslipAllow.round_to,PayslipAllow.ex_limit,PayslipAllow.LoanInt,");
                                sb.Append(" PayslipAllow.ActualBasis,PayslipAllow.AccountCode,PayslipAllow");
                                sb.Append(".OppAccountCode,PayslipAllow.P_day,PayslipAllow.month_daily ");
                                sb.Append(" from PayslipAllow,PayslipLeave");
                                sb.Append(" Where PayslipAllow.emp_code = PayslipLeave.emp_code ");
                                sb.Append(" and PayslipAllow.SalYear = PayslipLeave.SalYear ");
                                sb.Append(" and PayslipAllow.SupType = PayslipLeave.SupType ");
                                sb.Append(" and PayslipAllow.emp_code=? and PayslipAllow.SalYear=? ");
                                sb.Append(" and (PayslipAllow.Intype='' or PayslipAllow.Intype='A')");
                                sb.Append(" and (PayslipAllow.taxable=1 or PayslipAllow.taxable=2)");
                                sb.Append(" and (PayslipAllow.actualbasis='N' or PayslipAllow.actualbasis is null)  and Webflag=1  ");
                                sb.Append(" group by PayslipAllow.emp_code,PayslipAllow.col_code,PayslipAllow.col_name,");
                                sb.Append(" PayslipAllow.Intype,PayslipAllow.f_slab,PayslipAllow.slip,PayslipAllow.loan_part,");
                                sb.Append(" PayslipAllow.taxable,PayslipAllow.tax_percent,PayslipAllow.round_to,");
                                sb.Append(" PayslipAllow.ex_limit,PayslipAllow.LoanInt,PayslipAllow.ActualBasis,");
                                sb.Append(" PayslipAllow.AccountCode,PayslipAllow.OppAccountCode,PayslipAllow.P_day,");
                                sb.Append(" PayslipAllow.month_daily order by  PayslipAllow.emp_code,PayslipAllow.col_code");
                                break;

                            case 3:
                                sb.Append(" Select sum(tot_day) as stot_days,sum(day_present+sk_leave+cas_leave+");
                                sb.Append(" priv_leave+compen_leave_enjoy +OthLeave) as sDays, sum(new_basic) as sNew_Basic,");
                                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                                sb.Append(" ,PayslipAllow.emp_code,PayslipAllow.col_code,PayslipAllow.col_name,");
                                sb.Append(" PayslipAllow.Intype,PayslipAllow.f_slab,PayslipAllow.slip,");
                                sb.Append(" PayslipAllow.loan_part,PayslipAllow.taxable,PayslipAllow.tax_percent,");
                                sb.Append(" PayslipAllow.round_to,PayslipAllow.ex_limit,PayslipAllow.LoanInt,");
                                sb.Append(" PayslipAllow.ActualBasis,PayslipAllow.AccountCode,PayslipAllow");
                                sb.Append(".OppAccountCode,PayslipAllow.P_day,PayslipAllow.month_daily ");
                                sb.Append(" from PayslipAllow,PayslipLeave");
                                sb.Append(" Where PayslipAllow.emp_code = PayslipLeave.emp_code ");
                                sb.Append(" and PayslipAllow.SalYear = PayslipLeave.SalYear ");
                                sb.Append(" and ( PayslipAllow.SupType is null or PayslipAllow.SupType = PayslipLeave.SupType )");
                                sb.Append(" and PayslipAllow.emp_code=? and PayslipAllow.SalYear=? ");
                                sb.Append(" and (PayslipAllow.Intype is null or PayslipAllow.Intype='A')");
                                sb.Append(" and (PayslipAllow.taxable=1 or PayslipAllow.taxable=2)");
                                sb.Append(" and (PayslipAllow.actualbasis='N' or PayslipAllow.actualbasis is null)  and Webflag=1  ");
                                sb.Append(" group by PayslipAllow.emp_code,PayslipAllow.col_code,PayslipAllow.col_name,");
                                sb.Append(" PayslipAllow.Intype,PayslipAllow.f_slab,PayslipAllow.slip,PayslipAllow.loan_part,");
                                sb.Append(" PayslipAllow.taxable,PayslipAllow.tax_percent,PayslipAllow.round_to,");
                                sb.Append(" PayslipAllow.ex_limit,PayslipAllow.LoanInt,PayslipAllow.ActualBasis,");
                                sb.Append(" PayslipAllow.AccountCode,PayslipAllow.OppAccountCode,PayslipAllow.P_day,");
                                sb.Append(" PayslipAllow.month_daily order by  PayslipAllow.emp_code,PayslipAllow.col_code");
                                break;
                        }
                        cmd1.Parameters.Clear();

                        cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        cmd1.Parameters.Add("@salyear", OleDbType.Integer);
                        cmd1.Parameters["@emp_code"].Value = mEmpCode;
                        // SalYear is matched against the last processed yyyymm period.
                        cmd1.Parameters["@salyear"].Value = LastProcessedIn;


                        cmd1.CommandText = sb.ToString();
                        dsTempResult = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);

                    }

                    else
                    {
                        //Whole Month Of Salary is Left
                        switch (BraneBex.GDatabaseType)
                        {
                            // Projects from the standing pay structure. stot_days and sDays are
                            // fixed at 1 so their ratio leaves amounts unscaled, and only
                            // col_codes beginning with "a" are taken.
                            case 1:
                            case 2:
                            case 4:
                                sb.Remove(0, sb.Length);
                                sb.Append(" SELECT 1 as stot_days,1 as sDays,new_basic as sNew_Basic,");
                                sb.Append(DbCommon.GetColForSql("a", ",", false, "", "s", true, 1));
                                sb.Append(" ,emp_code,col_code,col_name,f_slab,");
                                sb.Append(" slip,loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                                sb.Append(" AccountCode,OppAccountCode,'' as Intype,P_day,month_daily FROM  ");
                                sb.Append(" emppay INNER JOIN col_mast ON emppay.gr_code = col_mast.gr_code");
                                sb.Append(" Where Emp_code=? and ( taxable=1 or taxable=2) ");
                                sb.Append(" and (actualbasis='N' or actualbasis is null) ");
                                sb.Append(" and LEFT(col_code,1)='a' ");
                                sb.Append(" order by emp_code,col_code ");
                                break;

                            case 3:
                                sb.Remove(0, sb.Length);
                                sb.Append(" SELECT 1 as stot_days,1 as sDays,new_basic as sNew_Basic,");
                                sb.Append(DbCommon.GetColForSql("a", ",", false, "", "s", true, 1));
                                sb.Append(" ,emp_code,col_code,col_name,f_slab,");
                                sb.Append(" slip,loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                                sb.Append(" AccountCode,OppAccountCode,'' as Intype,P_day,month_daily FROM  ");
                                sb.Append(" emppay,col_mast Where emppay.gr_code = col_mast.gr_code");
                                sb.Append(" And Emp_code=? and ( taxable=1 or taxable=2) ");
                                sb.Append(" and (actualbasis='N' or actualbasis is null) ");
                                sb.Append(" and SUBSTR(col_code,1,1)='a' ");
                                sb.Append(" order by emp_code,col_code ");
                                break;
                        }
                        cmd1.Parameters.Clear();

                        cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        cmd1.Parameters["@emp_code"].Value = mEmpCode;

                        cmd1.CommandText = sb.ToString();
                        dsTempResult = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                        // Adds a synthetic New_basic row so basic pay is projected like any
                        // allowance. It takes new_basic and month_daily from the first fetched
                        // row, or 0 when no row came back.
                        drAssignItem = dsTempResult.Tables[0].NewRow();
                        drAssignItem["col_code"] = "New_basic";
                        drAssignItem["col_name"] = "New_basic";
                        if (dsTempResult.Tables[0].Rows.Count > 0)
                        {
                            drAssignItem["sNew_Basic"] = dsTempResult.Tables[0].Rows[0]["sNew_Basic"];
                            drAssignItem["month_daily"] = dsTempResult.Tables[0].Rows[0]["month_daily"];
                        }
                        else
                        {
                            drAssignItem["sNew_Basic"] = 0;
                            drAssignItem["month_daily"] = 0;
                        }
                        dsTempResult.Tables[0].Rows.Add(drAssignItem);
                    }
                    // Both views get their own copies of the query table, so edits and removals in
                    // one do not reach the other.
                    dvAtten.Table = dsTempResult.Tables[0].Copy();
                    if (Taxregime_2021 == 1)
                    {
                        // Under Taxregime_2021 every ex_limit becomes 0, which skips all the
                        // exemption branches further down.
                        dvAtten.Table.AsEnumerable().ToList().ForEach(a => a.SetField("ex_limit", 0));
                    }

                    dvAtten.RowFilter = "Intype='' or Intype is null";
                    dvAtten.AllowEdit = true;
                    dvAtten.AllowNew = true;
                    dvAtten.RowStateFilter = DataViewRowState.CurrentRows;

                    dvTempIncome.Table = dsTempResult.Tables[0].Copy();
                    dvTempIncome.RowFilter = "Intype='A'";
                    dvTempIncome.AllowEdit = true;
                    dvTempIncome.AllowNew = true;

                    dvTempIncome.RowStateFilter = DataViewRowState.CurrentRows;
                    //Find Allowance where Amount is negative(recoverable)

                    for (mCurRow = 0; mCurRow < dvAtten.Count; mCurRow++)
                    {
                        for (mRecord = 0; mRecord < (BraneBex.GSpinePayColNo + 3); mRecord++)
                        {
                            if (dvTempIncome.Count > 0 && mCurRow < dvTempIncome.Count)
                            {
                                dvAtten[mCurRow][mRecord] = Conversion.Val(dvAtten[mCurRow][mRecord]) - Conversion.Val(dvTempIncome[mCurRow][mRecord]);
                            }
                        }
                    }
                    dvAtten.RowFilter = "";
                    dvAtten.Sort = "col_code asc";
                    dvAtten.RowStateFilter = DataViewRowState.CurrentRows;
                    // These six double columns hold the per-allowance results. Later steps and the
                    // final column whitelist refer to them by name.
                    dvAtten.Table.Columns.Add("SalAmt", Type.GetType("System.Double"));
                    dvAtten.Table.Columns.Add("ProjAmt", Type.GetType("System.Double"));
                    dvAtten.Table.Columns.Add("ActualAmt", Type.GetType("System.Double"));
                    dvAtten.Table.Columns.Add("ProjExemptAmt", Type.GetType("System.Double"));
                    dvAtten.Table.Columns.Add("ActualExemptAmt", Type.GetType("System.Double"));
                    dvAtten.Table.Columns.Add("TotalAllowance", Type.GetType("System.Double"));
                    mCurRow = 0;
                    // Moves each row's amount into SalAmt and removes 'A' rows and rows with a
                    // negative amount. The index advances only when a row is kept, because
                    // RemoveAt shifts the later rows down.
                    while (mCurRow < dvAtten.Count)
                    {
                        ColName = "s" + dvAtten.Table.Rows[mCurRow]["col_code"];
                        dvAtten.Table.Rows[mCurRow]["SalAmt"] = Conversion.Val(dvAtten.Table.Rows[mCurRow][ColName]);
                        if (dvAtten.Table.Rows[mCurRow]["Intype"].ToString() == "A")
                        {
                            dvAtten.Table.Rows.RemoveAt(mCurRow);

                        }
                        else if (Conversion.Val(dvAtten.Table.Rows[mCurRow]["SalAmt"]) < 0)
                        {
                            dvAtten.Table.Rows.RemoveAt(mCurRow);

                        }
                        else
                        {
                            mCurRow = mCurRow + 1;
                        }
                    }
                    //This part Updating dvAtten.Table for Reimbursements
                    dsAttenIncome = objReim.GetReimDetails(mEmpCode, Grade, mFromPeriod, mFromPeriod);
                    var ds = objReim.GetstdReimSetting(Grade);

                    for (mCurRow = 0; mCurRow < dvAtten.Count; mCurRow++)
                    {
                        int ProjBasedonVal = 0;
                        if (ds != null)
                        {
                            if (ds.Rows.Count > 0)
                            {
                                // The ProjBasedon flag for this col_code from the reimbursement
                                // settings. FirstOrDefault gives 0 when no setting matches or the
                                // table is empty.
                                ProjBasedonVal = ds.AsEnumerable().Where(x => Convert.ToString(x["col_code"]).Trim() == dvAtten[mCurRow]["col_code"].ToString()).Select(x => Convert.ToInt32(Conversion.Val(x["ProjBasedon"]))).FirstOrDefault();

                            }
                        }

                        mTemp = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * Conversion.Val(dvAtten[mCurRow]["stot_days"]) / Conversion.Val(dvAtten[mCurRow]["sDays"]) * SalaryMonth;

                        // Monthly fixed rows with p_day 1 scale the last month's amount by
                        // stot_days/sDays, e.g. 1000×30/25×4 = 4800 for four months. A 12-month
                        // projection or sDays of 0 uses the flat monthly amount instead. Rows with
                        // taxable 2 leave ProjAmt empty.
                        if (dvAtten[mCurRow]["Month_Daily"].ToString() == "M"
                        && dvAtten[mCurRow]["f_slab"].ToString() == "F"
                        && dvAtten[mCurRow]["p_day"].ToString() == "1")
                        {
                            if (Conversion.Val(dvAtten[mCurRow]["taxable"]) != 2)
                            {
                                if (SalaryMonth != 12 && Conversion.Val(dvAtten[mCurRow]["sDays"]) > 0)
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * Conversion.Val(dvAtten[mCurRow]["stot_days"]) / Conversion.Val(dvAtten[mCurRow]["sDays"]) * SalaryMonth;
                                }
                                else
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * SalaryMonth;
                                }
                            }
                        }
                        else if (dvAtten[mCurRow]["Month_Daily"].ToString() == "M"
                        && (dvAtten[mCurRow]["f_slab"].ToString() == "XD" || dvAtten[mCurRow]["f_slab"].ToString() == "XR" || dvAtten[mCurRow]["f_slab"].ToString() == "F1")
                        && ProjBasedonVal == 1)
                        {
                            if (Conversion.Val(dvAtten[mCurRow]["taxable"]) != 2)
                            {
                                if (SalaryMonth != 12 && Conversion.Val(dvAtten[mCurRow]["sDays"]) > 0)
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * Conversion.Val(dvAtten[mCurRow]["stot_days"]) / Conversion.Val(dvAtten[mCurRow]["sDays"]) * SalaryMonth;
                                }
                                else
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * SalaryMonth;
                                }
                            }
                        }
                        else if (dvAtten[mCurRow]["f_slab"].ToString() == "R"
                        || dvAtten[mCurRow]["f_slab"].ToString() == "XR"
                        || dvAtten[mCurRow]["f_slab"].ToString() == "F1")//R,Esic Slab
                        {
                            for (int rec = 0; rec < dsAttenIncome.Tables[0].Rows.Count; rec++)
                            {
                                if (dvAtten[mCurRow]["col_code"].ToString().ToLower()
                                == dsAttenIncome.Tables[0].Rows[rec]["col_code"].ToString().ToLower())
                                {
                                    if (Conversion.Val(dsAttenIncome.Tables[0].Rows[rec]["bal_amount"]) > 0
                                    && Conversion.Val(dvAtten[mCurRow]["taxable"]) != 4)
                                    {
                                        dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dsAttenIncome.Tables[0].Rows[rec]["bal_amount"]);
                                    }
                                    else
                                    {
                                        dvAtten[mCurRow]["ProjAmt"] = 0;
                                    }
                                }
                            }
                        }

                        //Basic Projection 
                        else if (dvAtten[mCurRow]["col_code"].ToString().ToLower() == "new_basic")
                        {
                            if (SalaryMonth != 12 && Conversion.Val(dvAtten[mCurRow]["sDays"]) > 0)
                            {
                                dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * Conversion.Val(dvAtten[mCurRow]["stot_days"]) / Conversion.Val(dvAtten[mCurRow]["sDays"]) * SalaryMonth;
                            }
                            else
                            {
                                if (Convert.ToString(dvAtten[mCurRow]["month_daily"]) == "D")
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * SalaryMonth * 30;
                                }
                                else
                                {
                                    dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * SalaryMonth;
                                }

                            }
                        }
                        else//No Slab
                        {
                            dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["SalAmt"]) * SalaryMonth;
                        }

                        // BasicCode is a comma-separated list, and codes are matched with commas
                        // on both sides, so "a1" is not found inside ",a10,". New codes are added
                        // with a trailing comma.
                        if (Conversion.Val(dvAtten[mCurRow]["loan_part"]) == 10)
                        {
                            if (!BasicCode.Contains("," + dvAtten[mCurRow]["col_code"].ToString() + ","))
                            {
                                BasicCode = BasicCode + dvAtten[mCurRow]["col_code"].ToString() + ",";
                            }
                        }

                        // Basic, the DA column and BasicCode columns are added to the HRA salary
                        // base, both as a monthly figure and as a projected total. Division by
                        // SalaryMonth is safe here because this block runs only when SalaryMonth
                        // is not 0. These fields are added to here and are not reset in this
                        // method.
                        HRACode = objGrade.Hra;
                        if (dvAtten[mCurRow]["col_code"].ToString().ToLower() == "new_basic")
                        {
                            BaseProjHRASalary = BaseProjHRASalary + (Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) / SalaryMonth);
                            ProjHRASalary = ProjHRASalary + Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                        }

                        if (objGrade.DA == dvAtten[mCurRow]["col_code"].ToString())
                        {
                            BaseProjHRASalary = BaseProjHRASalary + (Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) / SalaryMonth);
                            ProjHRASalary = ProjHRASalary + Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                        }

                        if (objGrade.Hra == dvAtten[mCurRow]["col_code"].ToString())
                        {
                            BaseProjHRA = Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) / SalaryMonth;
                            ProjHRA = ProjHRA + Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                            HRALast = Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                        }

                        if (BasicCode.Contains("," + dvAtten[mCurRow]["col_code"].ToString() + ","))
                        {
                            BaseProjHRASalary = BaseProjHRASalary + (Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) / SalaryMonth);
                            ProjHRASalary = ProjHRASalary + Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                        }

                        //Setting up Projected Tax Exempt Amount
                        if (Reimbursement == true && ((dvAtten[mCurRow]["f_slab"].ToString() == "R" || dvAtten[mCurRow]["f_slab"].ToString() == "XR") || dvAtten[mCurRow]["f_slab"].ToString() == "F1"))
                        {
                            dvAtten[mCurRow]["ProjExemptAmt"] = 0;
                        }

                        else
                        {
                            // An ex_limit that matches conveyanceAmt or 19200 is treated as the
                            // conveyance limit and replaced by the handicap or normal amount. Any
                            // other limit is used unchanged as the annual exemption.
                            if (Conversion.Val(dvAtten[mCurRow]["ex_limit"]) > 0)
                            {
                                if ((Conversion.Val(dvAtten[mCurRow]["loan_part"]) != 2) && (Conversion.Val(dvAtten[mCurRow]["loan_part"]) != 6))
                                {//if it is not a conveyance allowance
                                    if (Conversion.Val(dvAtten[mCurRow]["ex_limit"]) != conveyanceAmt && Conversion.Val(dvAtten[mCurRow]["ex_limit"]) != 19200)
                                    {
                                        dvAtten[mCurRow]["ProjExemptAmt"] = Convert.ToSingle(dvAtten[mCurRow]["ex_limit"]);
                                    }
                                    else
                                    {
                                        //if it is a conveyance, and the employee is a handicapper getting more exemption
                                        if (Handicap == true)
                                        {
                                            dvAtten[mCurRow]["ProjExemptAmt"] = conveyanceHandicap;
                                        }
                                        else
                                        {
                                            dvAtten[mCurRow]["ProjExemptAmt"] = conveyanceAmt;
                                        }
                                    }

                                }
                                else if ((Conversion.Val(dvAtten[mCurRow]["loan_part"]) != 2) && (Conversion.Val(dvAtten[mCurRow]["loan_part"]) == 6))
                                {// Conveyance with amount >19200
                                    if (Conversion.Val(dvAtten[mCurRow]["ex_limit"]) == conveyanceAmt || Conversion.Val(dvAtten[mCurRow]["ex_limit"]) == 19200)
                                    {
                                        if (Handicap)
                                        {
                                            dvAtten[mCurRow]["ProjExemptAmt"] = conveyanceHandicap / 12;
                                        }
                                        else
                                        {
                                            dvAtten[mCurRow]["ProjExemptAmt"] = conveyanceAmt / 12;
                                        }
                                    }
                                    else
                                    {
                                        dvAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvAtten[mCurRow]["ex_limit"]) / 12;
                                    }
                                    dvAtten[mCurRow]["ProjExemptAmt"] = Convert.ToDouble(Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"])) * SalaryMonth;
                                }
                                else //if it is a children Education Allowance
                                {
                                    dvAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvAtten[mCurRow]["ex_limit"]) * NoOfChild / 12 * SalaryMonth;
                                    dvAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"]) + ((Conversion.Val(dvAtten[mCurRow]["ex_limit"]) * NoOfChildInHostel * 2 / 12) * SalaryMonth);
                                }
                                // From FinYear 1819 on, rows whose ex_limit is 19200 or 15000 get
                                // no projected exemption.
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819") && (Conversion.Val(dvAtten[mCurRow]["ex_limit"]) == 19200 || Conversion.Val(dvAtten[mCurRow]["ex_limit"]) == 15000))
                                {
                                    dvAtten[mCurRow]["ProjExemptAmt"] = 0;
                                }

                            }
                            else if (Conversion.Val(dvAtten[mCurRow]["tax_percent"]) > 0 && Conversion.Val(dvAtten[mCurRow]["tax_percent"]) != 100) // equals amount is exampt like 100%
                            {
                                dvAtten[mCurRow]["ProjAmt"] = string.Format("{0:0.00}", Conversion.Val(dvAtten[mCurRow]["tax_percent"]) * NoOfChild * SalaryMonth / 100);
                                dvAtten[mCurRow]["ProjAmt"] = string.Format("{0:0.00}", Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) + (Conversion.Val(dvAtten[mCurRow]["tax_percent"]) * NoOfChildInHostel * 2 * SalaryMonth / 100));
                            }
                            // The projected exemption can never exceed the projected amount:
                            // ProjAmt 5000 with an exemption of 8000 gives 5000.
                            dvAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) - Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"]) < 0 ? Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) : Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"]);
                        }
                        // For taxable 4 with a limit, the projected amount is reduced to its
                        // taxable part.
                        if (Conversion.Val(dvAtten[mCurRow]["Taxable"]) == 4 && Conversion.Val(dvAtten[mCurRow]["ex_limit"]) > 0)
                        {
                            dvAtten[mCurRow]["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["ProjAmt"]) - Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"]);
                        }
                    }
                }
                dsTempResult.Tables.Clear();
                // The lines below read dvActualAtten and dvMonthlyAtten right after this call, and
                // the projection columns are merged into dvActualAtten.
                dsResults = ActualSalary(mEmpCode, mFromPeriod, mToPeriod, IntMadeOrDec, Taxregime_2021);
                dvActualAtten.RowFilter = "";
                // Find below searches on the Sort key, so sorting by col_code must come first.
                // Only projected rows with a positive ProjAmt are considered; DBNull amounts fail
                // the filter.
                dvActualAtten.Sort = "col_code";
                dvAtten.RowFilter = "ProjAmt>0";
                dvAtten.RowStateFilter = DataViewRowState.CurrentRows;
                for (mCurRow = 0; mCurRow < dvAtten.Count; mCurRow++)
                {
                    // Projected allowances with no actual row are added to the actual table, so
                    // every allowance appears once in the output.
                    if (dvActualAtten.Find(dvAtten[mCurRow]["col_code"]) == -1)
                    {
                        drAssignItem = dvActualAtten.Table.NewRow();
                        drAssignItem["col_code"] = dvAtten[mCurRow]["col_code"].ToString();
                        drAssignItem["col_name"] = dvAtten[mCurRow]["col_name"].ToString();
                        drAssignItem["ProjAmt"] = Conversion.Val(dvAtten[mCurRow]["ProjAmt"]);
                        drAssignItem["ProjExemptAmt"] = Conversion.Val(dvAtten[mCurRow]["ProjExemptAmt"]);
                        dvActualAtten.Table.Rows.Add(drAssignItem);
                    }
                }

                dvAtten.RowFilter = "";
                dvAtten.RowStateFilter = DataViewRowState.CurrentRows;
                dvActualAtten.RowFilter = "";
                dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;
                // Copies ProjAmt and ProjExemptAmt from the projected row with the same col_code,
                // ignoring case, then totals actual plus projected.
                for (mCurRow = 0; mCurRow < dvActualAtten.Count; mCurRow++)
                {
                    for (mRecord = 0; mRecord < dvAtten.Count; mRecord++)
                    {
                        if (dvActualAtten[mCurRow]["col_code"].ToString().ToLower()
                        == dvAtten[mRecord]["col_code"].ToString().ToLower())
                        {
                            dvActualAtten[mCurRow]["ProjAmt"] = dvAtten[mRecord]["ProjAmt"];
                            dvActualAtten[mCurRow]["ProjExemptAmt"] = dvAtten[mRecord]["ProjExemptAmt"];
                            break;
                        }
                    }
                    dvActualAtten[mCurRow]["TotalAllowance"] = Conversion.Val(dvActualAtten[mCurRow]["ProjAmt"]) + Conversion.Val(dvActualAtten[mCurRow]["ActualAmt"]);
                    // sa1 holds the numeric part after the first character of col_code: "a12"
                    // gives 12, and "New_basic" gives 0 because "ew_basic" is not numeric.
                    dvActualAtten[mCurRow]["sa1"] = Information.IsNumeric(dvActualAtten[mCurRow]["col_code"].ToString().Substring(1)) ? Conversion.Val(dvActualAtten[mCurRow]["col_code"].ToString().Substring(1)) : (double)0;

                }
                // Adds the monthly exemptions onto ActualExemptAmt. Each monthly row adds to the
                // first matching actual row only.
                for (mCurRow = 0; mCurRow < dvMonthlyAtten.Count; mCurRow++)
                {
                    for (mRecord = 0; mRecord < dvActualAtten.Count; mRecord++)
                    {
                        if (dvActualAtten[mRecord]["col_code"].ToString().ToLower() == dvMonthlyAtten[mCurRow]["col_code"].ToString().ToLower())
                        {
                            dvActualAtten[mRecord]["ActualExemptAmt"] = Conversion.Val(dvActualAtten[mRecord]["ActualExemptAmt"]) + Conversion.Val(dvMonthlyAtten[mCurRow]["MonthlyExemptAmt"]);
                            break;
                        }
                    }
                }

                if (Reimbursement)
                {
                    // Under reimbursement processing, a matching 'Reim' row replaces
                    // ActualExemptAmt rather than adding to it.
                    dvTempDeduction.Table = dsResults.Tables["ReimExemption"];
                    dvTempDeduction.RowFilter = "Type='Reim'";
                    dvTempDeduction.RowStateFilter = DataViewRowState.CurrentRows;

                    for (mCurRow = 0; mCurRow < dvActualAtten.Count; mCurRow++)
                    {
                        for (mRecord = 0; mRecord < dvTempDeduction.Count; mRecord++)
                        {
                            if (dvActualAtten[mCurRow]["col_code"].ToString().ToLower() == dvTempDeduction[mRecord]["Col_Name"].ToString().ToLower())
                            {
                                dvActualAtten[mCurRow]["ActualExemptAmt"] = Conversion.Val(dvTempDeduction[mRecord]["Col_Amt"]);
                                break;
                            }
                        }
                        // Caps the projection so actual plus projected exemption stays within the
                        // limit. With conveyanceAmt 19200, actual 12000 and projected 9600, the
                        // sum 21600 exceeds the limit, so projected becomes 7200.
                        if ((Conversion.Val(dvActualAtten[mCurRow]["loan_part"]) != 2) && Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) > 0 && (Conversion.Val(dvActualAtten[mCurRow]["taxable"]) == 1 || Conversion.Val(dvActualAtten[mCurRow]["taxable"]) == 2))
                        {
                            //Projecting Conveyance Amount if already taken exemption for conveyance
                            if (Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == conveyanceAmt || Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == 19200)
                            {
                                if (Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]) + Conversion.Val(dvActualAtten[mCurRow]["ProjExemptAmt"]) > conveyanceAmt)
                                {
                                    dvActualAtten[mCurRow]["ProjExemptAmt"] = conveyanceAmt - Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]);
                                }
                            }
                            else
                            {
                                if (Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]) + Conversion.Val(dvActualAtten[mCurRow]["ProjExemptAmt"]) > Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]))
                                {
                                    dvActualAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) - Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]);
                                }
                            }
                        }

                        // From FinYear 1819 on, limits of 19200 or 15000 give no exemption at all,
                        // actual or projected; this applies only under reimbursement processing.
                        if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819") && (Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == 19200 || Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == 15000))
                        {
                            dvActualAtten[mCurRow]["ProjExemptAmt"] = 0;
                            dvActualAtten[mCurRow]["ActualExemptAmt"] = 0;
                        }
                    }
                }
                else
                {
                    // Same cap as above, without the reimbursement override and without the
                    // FinYear 1819 zeroing.
                    for (mCurRow = 0; mCurRow < dvActualAtten.Count; mCurRow++)
                    {
                        //Projecting Conveyance Amount if already taken exemption for conveyance
                        if ((Conversion.Val(dvActualAtten[mCurRow]["loan_part"]) != 2) && Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) > 0 && (Conversion.Val(dvActualAtten[mCurRow]["taxable"]) == 1 || Conversion.Val(dvActualAtten[mCurRow]["taxable"]) == 2))
                        {
                            if (Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == conveyanceAmt || Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) == 19200)
                            {
                                if (Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]) + Conversion.Val(dvActualAtten[mCurRow]["ProjExemptAmt"]) > conveyanceAmt)
                                {
                                    dvActualAtten[mCurRow]["ProjExemptAmt"] = conveyanceAmt - Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]);
                                }
                            }
                            else
                            {
                                if (Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]) + Conversion.Val(dvActualAtten[mCurRow]["ProjExemptAmt"]) > Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]))
                                {
                                    dvActualAtten[mCurRow]["ProjExemptAmt"] = Conversion.Val(dvActualAtten[mCurRow]["ex_limit"]) - Conversion.Val(dvActualAtten[mCurRow]["ActualExemptAmt"]);
                                }
                            }
                        }
                    }
                }
                // Keeping only the required columns
                for (mCurRow = 0; mCurRow < dsResults.Tables.Count; mCurRow++)
                {
                    mRecord = 0;
                    while (mRecord < dsResults.Tables[mCurRow].Columns.Count)
                    {
                        if (!(dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "col_code"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "col_name"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "col_amt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "actualamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "actualexemptamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "salamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "projamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "projexemptamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "totalallowance"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "monthlyamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "monthlyexemptamt"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "hraexempt"
                          || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "type"
                           || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "loan_part"
                         || dsResults.Tables[mCurRow].Columns[mRecord].ColumnName.ToLower() == "sa1"
                            ))
                        {
                            dsResults.Tables[mCurRow].Columns.Remove(dsResults.Tables[mCurRow].Columns[mRecord].ColumnName);
                        }
                        else
                        {
                            mRecord = mRecord + 1;
                        }

                    }
                }

                //Monthwise TDS

                if (LastProcessedIn >= mFromPeriod)
                {
                    DataTable dt = new DataTable();
                    int checkPeriod = 0;
                    if (LastProcessedIn > mToPeriod)
                    {
                        checkPeriod = mToPeriod;
                    }
                    else
                    {
                        checkPeriod = LastProcessedIn;
                    }

                    // One column per month, April to March. The abbreviated names written below
                    // (such as "Apr") must match these names.
                    dt.Columns.Add(new DataColumn("Apr", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("May", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Jun", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Jul", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Aug", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Sep", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Oct", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Nov", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Dec", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Jan", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Feb", Type.GetType("System.Double")));
                    dt.Columns.Add(new DataColumn("Mar", Type.GetType("System.Double")));
                    DataRow dr1 = dt.NewRow();
                    // At December the counter jumps to the next year's "00" month, and the loop
                    // increment then lands on January: 202312 becomes 202400, then 202401.
                    for (int i = mFromPeriod; i <= checkPeriod; i++)
                    {
                        dr1[Microsoft.VisualBasic.DateAndTime.MonthName(Convert.ToInt32(Convert.ToString(i).Substring(4, 2)), true)] = CalculateColAmt(mEmpCode, i, i, "TDS");
                        if (Convert.ToInt32(Convert.ToString(i).Substring(4, 2)) == 12)
                        {
                            i = Convert.ToInt32(Convert.ToString(i).Substring(0, 4)) + 1;
                            i = Convert.ToInt32(Convert.ToString(i + "00"));
                        }
                    }

                    dt.Rows.Add(dr1);
                    if (dt.Rows.Count > 0)
                    {
                        // Months the loop never reached stay DBNull, which prints as empty, so
                        // those columns are dropped. Walking backwards keeps the indexes valid
                        // while removing.
                        for (int i = dt.Columns.Count - 1; i >= 0; i--)
                        {
                            if (Convert.ToString(dt.Rows[0][i]).Trim() == string.Empty)
                            {
                                dt.Columns.RemoveAt(i);
                            }
                        }
                    }
                    if (dt.Columns.Count > 0)
                    {
                        dt.TableName = "dtAllMonthTDS";
                        dsResults.Tables.Add(dt);
                    }
                }
                // The monthly exemption table was only needed for the merge above and is removed
                // before the result is returned.
                dsResults.Tables.Remove("MonthlyExemption");
                return dsResults;
            }

            catch (Exception er)
            {
                // Errors are stored in global fields and null is returned, the same value as for
                // missing setup, so callers need GErrorMsg to tell the two apart.
                TorriTix.GlobalFunctions.gException = er;
                TorriTix.GlobalFunctions.GErrorMsg = er.Message;
                return null;
            }
        }
        #endregion
    }

}
