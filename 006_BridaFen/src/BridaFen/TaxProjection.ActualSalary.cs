/*
 * Builds the actual-salary side of one employee's tax projection for a range of YYYYMM periods. It
 * first totals the taxable pay heads over the whole range and corrects them for supplementary
 * arrears. It then repeats that work month by month to work out each head's exemption, including
 * the house-rent exemption. From there it derives the final HRA figure and the accommodation,
 * hotel, vehicle, loan and annual-accretion perks. Last come the capped deduction amounts, all
 * returned as three tables. Nearly every step reads or writes members of the partial class (sb,
 * cmd1, dsTemp, dvPerks, FinYear, the perk totals), so these must be set up before the call. The
 * method ends by calling ProjectDeduction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using System.Web;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;

namespace BridaFen
{
    public partial class TaxProjection:EmpInfo
    {
        /// <summary>
        /// mFromPeriod and mToPeriod are YYYYMM integers: the month loop reads characters 4-5 as
        /// the month. IntMadeOrDec picks which amount column of the expenses table is read, and
        /// Taxregime_2021 equal to 1 switches off every ex_limit exemption. On success the method
        /// returns a DataSet holding ActualTotalAllowance, MonthlyExemption and ReimExemption, in
        /// that order. Any exception makes it return null instead.
        /// </summary>
        DataSet ActualSalary(int mEmpCode, int mFromPeriod, int mToPeriod, string IntMadeOrDec, byte Taxregime_2021)
        {
            // Collects the result tables. Each table added here comes from a Copy(), or from a
            // table built here or returned by ReimbursementExumption, never from dsTemp itself.
            // That matters because a DataTable can belong to only one DataSet at a time.
            DataSet mRetSet = new DataSet();
            // dsTemp, dvActualAtten and dvMonthlyAtten are not declared in this method, so they
            // are class members. Assigning new instances here discards whatever an earlier call
            // left in them. Other code that reads them after this call sees this run's data.
            dsTemp = new DataSet();
            dvActualAtten = new DataView();
            DataSet dsTemp2;
            DataRow dr;
            DataView dvAdjustment;
            DataView dvSupAdjust = new DataView();
            dvMonthlyAtten = new DataView();
            DataView dvMonthly = new DataView();
            DataView dvMonthlyProvision = new DataView();
            DataView dvMonthlyLoan = new DataView();
            DataView dvHouseRent = new DataView();
            int mMonthYear = 0;
            double HRABasicandSpecPay = 0.0;
            double tempHRA = 0.0;
            double PrevHRA = 0.0;
            double BaseHRA = 0.0;
            double BaseHRASal = 0.0;
            double TotalRentAmt = 0.0;
            double PrevBasicSalary = 0.0;
            double mRetSalary = 0.0;
            double mRetRentAmt = 0.0;
            double ProjectedSalary = 0.0;
            double TotalHRAExempt = 0.0;
            double dt1 = 0.0, dt2 = 0.0, dt3 = 0.0, dt4 = 0.0;
            // Both HRA totals start at zero on every call. If a later HRA branch finds no rent
            // rows and never assigns TotalFinalHRA, the ReimExemption table reports an HRA
            // exemption of 0.
            TotalActualHRA = 0.0;
            TotalFinalHRA = 0.0;
            int i = 0, j = 0, k = 0;
            double AmtForEduOfSelf;
            DataView dvTemp;
            string[] ArrItems;
            int ii;
            string[] ArrItems1;
            int jj;
            string metro;
            string nonMetro;
            string semiMetro;
            double AccomodationPerkRecrov;

            // The catch at the end stores the exception and its message in GlobalFunctions and
            // returns null. Callers must therefore check for null rather than expect an exception.
            // A failed query, a missing column or a failed conversion anywhere below all end
            // there.
            try
            {
                //Multiple Salary,Regular Arrear and Incrementpolicy
                sb.Remove(0, sb.Length);
                // Sums each taxable pay head over the whole period, with no per-month split.
                // GetColForSql supplies the summed pay columns. Later code reads a head's amount
                // from the column named "s" plus its col_code, so that list must produce those
                // names. Rows group on every descriptive column, so one col_code can return more
                // than one row when, say, Intype or ex_limit differ between months; the merge loop
                // below folds those back together.
                sb.Append(" Select sum(new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                sb.Append(" ,PayslipAllow.emp_code,col_code,col_name,PayslipAllow.Intype,f_slab,slip,");
                sb.Append(" loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                sb.Append(" AccountCode,OppAccountCode,PayslipAllow.P_day ");
                sb.Append(" from PayslipAllow ");
                sb.Append(" Where PayslipAllow.emp_code=? and PayslipAllow.SalYear>=? ");
                sb.Append(" and PayslipAllow.SalYear<=?  and ( taxable=1 or taxable=2)  and Webflag=1 ");
                sb.Append(" group by PayslipAllow.emp_code,col_code,col_name,PayslipAllow.Intype,");
                sb.Append(" f_slab,slip,loan_part,taxable,tax_percent,round_to,ex_limit,");
                sb.Append(" LoanInt,ActualBasis,AccountCode,OppAccountCode,P_day ");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@salyear1", OleDbType.Integer);
                cmd1.Parameters.Add("@salyear2", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@salyear1"].Value = mFromPeriod;
                cmd1.Parameters["@salyear2"].Value = mToPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                dvActualAtten.Table = dsTemp.Tables[0].Copy();

                // When this flag is 1, every row's ex_limit becomes 0. The monthly exemption logic
                // then never takes its ex_limit branch. For example, a head with ex_limit 1600 and
                // tax_percent 0 would otherwise be exempt up to 1600 a month; with the flag it
                // gets no exemption from that branch.
                if (Taxregime_2021 == 1)
                {
                    dvActualAtten.Table.AsEnumerable().ToList().ForEach(a=> a.SetField("ex_limit",0));
                }

                // A DataView filter where Intype is empty or null keeps only ordinary pay heads,
                // hiding the Intype 'A' and 'P' rows. The col_code sort matters: the adjustment
                // loop pairs rows by position, and the merge loop needs equal codes to sit next to
                // each other.
                dvActualAtten.RowFilter = " Intype='' or Intype is null";
                dvActualAtten.Sort = "col_code asc";
                dvActualAtten.AllowEdit = true;
                dvActualAtten.AllowNew = true;
                dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;
                //Adjustment in, Paid in Next Month
                sb.Remove(0, sb.Length);
                // Arrear adjustments booked (AdjustIn) inside the range but paid (PaidIn) after
                // mToPeriod. These sums are subtracted from the period totals below. Only heads
                // whose col_code starts with 'a' are included, and Atten rows must carry webflag
                // 1.
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                sb.Append(" ,Suplimen.emp_code,col_code from Suplimen,Atten,empInfo,Col_mast ");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.AdjustIn ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code and suplimen.emp_code=? ");
                sb.Append(" and suplimen.AdjustIn >= ? and suplimen.AdjustIn <= ? ");
                sb.Append(" and suplimen.SupType='A'  and suplimen.PaidIn >? And atten.webflag=1  ");
                // Database type 3 has no LEFT function, so SUBSTR does the same first-character
                // test there. Every other type value uses LEFT.
                if (BraneBex.GDatabaseType != 3)
                    sb.Append("  and left(col_code,1)='a'");
                else
                    sb.Append("  and substr(col_code,1,1)='a'");
                sb.Append(" group by suplimen.emp_code,col_code");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjInFrom", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjInTo", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidIn", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@AdjInFrom"].Value = mFromPeriod;
                cmd1.Parameters["@AdjInTo"].Value = mToPeriod;
                cmd1.Parameters["@PaidIn"].Value = mToPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                // When the query returns rows, a copy of the first row is appended with col_code
                // set to "New_basic". The result set therefore ends with an extra row carrying the
                // first row's amounts under the basic-pay code.
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    dr = dsTemp.Tables[0].NewRow();
                    for (i = 0; i < dsTemp.Tables[0].Columns.Count; i++)
                        dr[i] = dsTemp.Tables[0].Rows[0][i];
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvSupAdjust.Table = dsTemp.Tables[0].Copy();
                sb.Remove(0, sb.Length);

                //Adjustment Paid In, But Adjustment in Same Month
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                // The opposite case: arrears paid inside the range (PaidIn between the bounds) for
                // months adjusted before mFromPeriod. These sums are added to the period totals,
                // because the payment falls in the range while its adjustment month does not.
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                sb.Append(" ,Suplimen.emp_code,col_code from Suplimen,Atten,empInfo,Col_mast");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.PaidIn ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code ");
                sb.Append(" and suplimen.emp_code= ? and atten.Webflag=1 ");
                if (BraneBex.GDatabaseType != 3)
                    sb.Append("  and left(col_code,1)='a'");
                else
                    sb.Append("  and substr(col_code,1,1)='a'");
                sb.Append(" and suplimen.PaidIn >= ? and suplimen.PaidIn <= ? ");
                sb.Append(" and suplimen.SupType='A' and suplimen.AdjustIn < ? ");
                sb.Append(" group by suplimen.emp_code,col_code");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidInFrom", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidInTo", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjIn", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@PaidInFrom"].Value = mFromPeriod;
                cmd1.Parameters["@PaidInTo"].Value = mToPeriod;
                cmd1.Parameters["@AdjIn"].Value = mFromPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    dr = dsTemp.Tables[0].NewRow();
                    for (i = 0; i < dsTemp.Tables[0].Columns.Count; i++)
                        dr[i] = dsTemp.Tables[0].Rows[0][i];
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvAdjustment = new DataView();
                dvAdjustment.Table = dsTemp.Tables[0].Copy();

                // Applies both adjustment sets to the period totals. Rows are paired by position
                // i, and columns by position j over the first GSpinePayColNo + 1 columns. This
                // relies on all three queries listing sNew_Basic followed by the same
                // helper-generated columns in the same order. A row index past the end of an
                // adjustment view is left alone.
                for (i = 0; i < dvActualAtten.Count; i++)
                {
                    if (dvSupAdjust.Count > 0 || dvAdjustment.Count > 0)
                    {
                        for (j = 0; j < BraneBex.GSpinePayColNo + 1; j++)
                        {
                            if (dvSupAdjust.Count > 0)
                            {
                                if (i < dvSupAdjust.Count)
                                    dvActualAtten[i][j] = Conversion.Val(dvActualAtten[i][j] + "") - Conversion.Val(dvSupAdjust[i][j] + "");
                            }
                            if (dvAdjustment.Count > 0)
                            {
                                if (i < dvAdjustment.Count)
                                    dvActualAtten[i][j] = Conversion.Val(dvActualAtten[i][j] + "") + Conversion.Val(dvAdjustment[i][j] + "");
                            }
                        }
                    }
                    // A head whose loan_part is 10 counts toward basic salary. Its col_code is
                    // added to BasicCode, a comma-delimited list. Wrapping the code in commas for
                    // the Contains test matches whole codes only, so "a1" is not found inside
                    // ",a10,", and a code already present is not added twice.
                    if (Convert.ToByte(dvActualAtten[i]["loan_part"]) == 10)//10=Calculate Basic
                    {
                        if (!(BasicCode.Contains("," + dvActualAtten[i]["col_code"].ToString() + ",")))
                            BasicCode = BasicCode + dvActualAtten[i]["col_code"].ToString() + ",";
                    }
                }

                // Clearing the filter makes the view show every row of the table. The loop below
                // indexes Table.Rows[i] while counting with the view. Those two counts only agree
                // because no filter is active and removed rows leave the table entirely.
                dvActualAtten.RowFilter = ""; ;
                dvActualAtten.Sort = "col_code asc";
                dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;

                // These columns are appended after the positional adjustment loop has run, so they
                // do not shift the column positions it used. ActualAmt is filled below. The others
                // are added empty in this method and are left for later code.
                dvActualAtten.Table.Columns.Add("ActualAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ActualExemptAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("SalAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ProjAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ProjExemptAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("TotalAllowance", Type.GetType("System.Double"));
                i = 0;
                TotalActualHRAForYrly = 0;
                while (i < dvActualAtten.Count)
                {
                    // Copies each head's own summed column into ActualAmt. For example, a row with
                    // col_code "a5" takes the value of column "sa5". Conversion.Val of value + ""
                    // turns DBNull or text into a number, and anything unparsable becomes 0.
                    ColName = "s" + dvActualAtten.Table.Rows[i]["col_code"];
                    dvActualAtten.Table.Rows[i]["ActualAmt"] = Conversion.Val(dvActualAtten.Table.Rows[i][ColName] + "");
                    // Adds up the HRA head for the yearly HRA total, using only ordinary rows. A
                    // DBNull Intype also prints as "", so it counts here. The comparison ignores
                    // case.
                    if (ColName.ToUpper() == ("s" + objGrade.Hra).ToUpper() && dvActualAtten.Table.Rows[i]["InType"].ToString() == "")
                        TotalActualHRAForYrly = TotalActualHRAForYrly + Conversion.Val(dvActualAtten.Table.Rows[i][ColName] + "");
                    // Intype 'A' and 'P' rows are dropped, and so is any head whose amount is
                    // zero. i only advances when a row stays, because RemoveAt shifts the next row
                    // into position i.
                    if (dvActualAtten.Table.Rows[i]["InType"].ToString() == "A" || dvActualAtten.Table.Rows[i]["InType"].ToString() == "P")
                        dvActualAtten.Table.Rows.RemoveAt(i);
                    else if (Conversion.Val(dvActualAtten.Table.Rows[i]["ActualAmt"] + "") == 0)
                        dvActualAtten.Table.Rows.RemoveAt(i);
                    else
                        i++;
                }

                //RegularArrier and Increamentpolicy
                i = 0; ColName = ""; j = 0; k = 0;
                // Folds rows that share a col_code into the first of them, relying on the col_code
                // sort to keep them adjacent. j marks the first row of the current code and k
                // counts code groups already seen. Example: rows a3=100, a3=50, a4=20 leave a3=150
                // and a4=20. i is not advanced after a removal, because the next row moves into
                // position i.
                while (i < dvActualAtten.Count)
                {
                    if (ColName == dvActualAtten[i]["col_code"].ToString() && ColName != "")
                    {
                        if (k > 0)
                        {
                            dvActualAtten[j]["ActualAmt"] = Conversion.Val(dvActualAtten[j]["ActualAmt"] + "") + Conversion.Val(dvActualAtten[i]["ActualAmt"] + "");
                            dvActualAtten.Table.Rows.Remove(dvActualAtten[i].Row);
                            k = 1;
                        }
                    }
                    else
                    {
                        ColName = dvActualAtten[i]["col_code"].ToString();
                        j = i;
                        i++;
                        k++;
                    }
                }

                // The merged period totals become the first result table. The table object itself
                // is added, so later edits to dvActualAtten.Table would also show in the returned
                // set.
                dvActualAtten.Table.TableName = "ActualTotalAllowance";
                mRetSet.Tables.Add(dvActualAtten.Table);

                //Multiple Salary/Regular Arrears/ Increment Policy
                sb.Remove(0, sb.Length);
                // Same adjustment query as before, but grouped by AdjustIn as well, so each sum
                // can be matched against a single month in the month loop below.
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                sb.Append(" ,Suplimen.emp_code,col_code,suplimen.AdjustIn from Suplimen,Atten,empInfo,Col_mast ");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.AdjustIn ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code and suplimen.emp_code=? ");
                sb.Append(" and suplimen.AdjustIn >= ? and suplimen.AdjustIn <= ? ");
                sb.Append(" and suplimen.SupType='A'  and suplimen.PaidIn >? And atten.webflag=1  ");
                if (BraneBex.GDatabaseType != 3)
                    sb.Append("  and left(col_code,1)='a'");
                else
                    sb.Append("  and substr(col_code,1,1)='a'");
                sb.Append(" group by suplimen.emp_code,col_code,suplimen.AdjustIn");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjInFrom", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjInTo", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidIn", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@AdjInFrom"].Value = mFromPeriod;
                cmd1.Parameters["@AdjInTo"].Value = mToPeriod;
                cmd1.Parameters["@PaidIn"].Value = mToPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    dr = dsTemp.Tables[0].NewRow();
                    for (i = 0; i < dsTemp.Tables[0].Columns.Count; i++)
                        dr[i] = dsTemp.Tables[0].Rows[0][i];
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvSupAdjust = new DataView();
                dvSupAdjust.Table = dsTemp.Tables[0].Copy();

                //Adjusted earlier, but showed now...
                sb.Remove(0, sb.Length);
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                // Same query as the paid-in-range adjustment, grouped by PaidIn as well so the
                // month loop can match on the payment month.
                sb.Append(" ,Suplimen.emp_code,col_code, suplimen.PaidIn from Suplimen,Atten,empInfo,Col_mast");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.PaidIn ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code ");
                sb.Append(" and suplimen.emp_code= ? and atten.Webflag=1 ");
                if (BraneBex.GDatabaseType != 3)
                    sb.Append("  and left(col_code,1)='a'");
                else
                    sb.Append("  and substr(col_code,1,1)='a'");
                sb.Append(" and suplimen.PaidIn >= ? and suplimen.PaidIn <= ? ");
                sb.Append(" and suplimen.SupType='A' and suplimen.AdjustIn < ? ");
                sb.Append(" group by suplimen.emp_code,col_code,suplimen.PaidIn");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidInFrom", OleDbType.Integer);
                cmd1.Parameters.Add("@PaidInTo", OleDbType.Integer);
                cmd1.Parameters.Add("@AdjIn", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@PaidInFrom"].Value = mFromPeriod;
                cmd1.Parameters["@PaidInTo"].Value = mToPeriod;
                cmd1.Parameters["@AdjIn"].Value = mFromPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    dr = dsTemp.Tables[0].NewRow();
                    for (i = 0; i < dsTemp.Tables[0].Columns.Count; i++)
                        dr[i] = dsTemp.Tables[0].Rows[0][i];
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvAdjustment = new DataView();
                dvAdjustment.Table = dsTemp.Tables[0].Copy();

                // Reloads payslip data grouped by SalYear so each head has one row per month. Rows
                // with suptype 'S' are excluded. In SQL, suptype <> 'S' is not true when suptype
                // is null, so such rows would also drop out; the type 3 branch adds "or suptype is
                // null" to keep them.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select sum(new_basic) as sNew_Basic,");
                        sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                        sb.Append(" ,PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,PayslipAllow.Intype,");
                        sb.Append(" f_slab,slip,loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                        sb.Append(" AccountCode,OppAccountCode,PayslipAllow.P_day ");
                        sb.Append(" from PayslipAllow ");
                        sb.Append(" Where PayslipAllow.emp_code=? and PayslipAllow.SalYear>=? ");
                        sb.Append(" and PayslipAllow.SalYear<=? and ( taxable=1 or taxable=2) and suptype <>'S' and Webflag=1 ");
                        sb.Append(" group by PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,");
                        sb.Append(" PayslipAllow.Intype,f_slab,slip,loan_part,taxable,tax_percent,round_to,");
                        sb.Append(" ex_limit,LoanInt,ActualBasis,AccountCode,OppAccountCode,P_day ");
                        break;
                    case 3:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select sum(new_basic) as sNew_Basic,");
                        sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                        sb.Append(" ,PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,PayslipAllow.Intype,");
                        sb.Append(" f_slab,slip,loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                        sb.Append(" AccountCode,OppAccountCode,PayslipAllow.P_day ");
                        sb.Append(" from PayslipAllow ");
                        sb.Append(" Where PayslipAllow.emp_code=? and PayslipAllow.SalYear>=? ");
                        sb.Append(" and PayslipAllow.SalYear<=? and ( taxable=1 or taxable=2) and ( suptype <>'S' or suptype is null) and Webflag=1 ");
                        sb.Append(" group by PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,");
                        sb.Append(" PayslipAllow.Intype,f_slab,slip,loan_part,taxable,tax_percent,round_to,");
                        sb.Append(" ex_limit,LoanInt,ActualBasis,AccountCode,OppAccountCode,P_day ");
                        break;
                }

                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                cmd1.Parameters.Add("@salyear1", OleDbType.Integer);
                cmd1.Parameters.Add("@salyear2", OleDbType.Integer);
                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@salyear1"].Value = mFromPeriod;
                cmd1.Parameters["@salyear2"].Value = mToPeriod;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);

                // Four independent copies of the same monthly rows serve different roles.
                // dvMonthly keeps pre-adjustment figures, dvMonthlyAtten carries the exemption
                // work, dvMonthlyProvision holds Intype 'A' rows and dvMonthlyLoan holds Intype
                // 'P' rows. dvMonthly and dvMonthlyAtten share filters and sort, so index i points
                // at the same head and month in both.
                dvMonthly.Table = dsTemp.Tables[0].Copy();
                dvMonthly.AllowEdit = true;
                dvMonthly.AllowNew = true;
                dvMonthly.Sort = "col_code asc";

                dvMonthlyAtten.Table = dsTemp.Tables[0].Copy();

                // Zeroes ex_limit again for the monthly copy, since it is a fresh copy of the
                // query result. The other three copies keep their original ex_limit values.
                if (Taxregime_2021 == 1)
                {
                    dvMonthlyAtten.Table.AsEnumerable().ToList().ForEach(a => a.SetField("ex_limit", 0));
                }

                dvMonthlyAtten.AllowEdit = true;
                dvMonthlyAtten.AllowNew = true;
                dvMonthlyAtten.Sort = "col_code asc";
                dvMonthlyProvision.Table = dsTemp.Tables[0].Copy();
                dvMonthlyProvision.AllowEdit = true;
                dvMonthlyProvision.Sort = "col_code asc";
                dvMonthlyLoan.Table = dsTemp.Tables[0].Copy();
                dvMonthlyLoan.AllowEdit = true;
                dvMonthlyLoan.Sort = "col_code asc";

                // These are the exemption work columns of the monthly table. HRAExempt is filled
                // only for the HRA head. AttenAmt holds each row's amount before adjustment, which
                // caps exemptions later.
                dvMonthlyAtten.Table.Columns.Add("MonthlyAmt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("MonthlyExemptAmt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("HRAExempt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("AttenAmt", Type.GetType("System.Double"));

                dvMonthly.Table.Columns.Add("AttenAmt", Type.GetType("System.Double"));
                dvMonthly.Table.Columns.Add("MonthlyAmt", Type.GetType("System.Double"));

                // Walks month by month from mFromPeriod to mToPeriod. Filtering each view to one
                // SalYear at a time lets adjustments be matched against that month alone.
                mMonthYear = mFromPeriod;
                while (mMonthYear <= mToPeriod)
                {

                    dvMonthly.RowFilter = "";
                    dvMonthlyAtten.RowFilter = "";
                    dvMonthlyProvision.RowFilter = "";
                    dvMonthlyLoan.RowFilter = "";


                    dvMonthly.RowFilter = "(Intype='' or Intype is null)" + " and SalYear=" + mMonthYear;
                    dvMonthly.RowStateFilter = DataViewRowState.CurrentRows;
                    dvMonthlyAtten.RowFilter = "(Intype='' or Intype is null)" + " and SalYear=" + mMonthYear;
                    dvMonthlyAtten.RowStateFilter = DataViewRowState.CurrentRows;
                    dvMonthlyProvision.RowFilter = "Intype='A'" + "and SalYear=" + mMonthYear;
                    dvMonthlyProvision.RowStateFilter = DataViewRowState.CurrentRows;
                    dvMonthlyLoan.RowFilter = "Intype='P'" + "and SalYear=" + mMonthYear;
                    dvMonthlyLoan.RowStateFilter = DataViewRowState.CurrentRows;

                    for (i = 0; i < dvMonthlyAtten.Count; i++)
                    {
                        // Records the unadjusted amount of the row's own head into AttenAmt in
                        // both tables. It is taken before the adjustment loop runs, so it reflects
                        // what the payslip showed for that month.
                        ColName = "s" + dvMonthlyAtten[i]["col_code"];
                        dvMonthlyAtten[i]["AttenAmt"] = Conversion.Val(dvMonthlyAtten[i][ColName] + "");
                        dvMonthly[i]["AttenAmt"] = Conversion.Val(dvMonthlyAtten[i][ColName] + "");
                        for (j = 0; j < BraneBex.GSpinePayColNo + 1; j++)
                        {
                            // Only the first row of each adjustment view is checked. Its AdjustIn
                            // (or PaidIn) is compared with this row's month. On a match the first
                            // GSpinePayColNo + 1 columns are shifted by position: AdjustIn amounts
                            // are subtracted and PaidIn amounts are added.
                            if (dvSupAdjust.Count > 0)
                            {
                                if (Conversion.Val(dvMonthlyAtten[i]["salYear"] + "") == Conversion.Val(dvSupAdjust[0]["AdjustIn"] + ""))
                                    dvMonthlyAtten[i][j] = Conversion.Val(dvMonthlyAtten[i][j] + "") - Conversion.Val(dvSupAdjust[0][j] + "");
                            }
                            if (dvAdjustment.Count > 0)
                            {
                                if (Conversion.Val(dvMonthlyAtten[i]["salYear"] + "") == Conversion.Val(dvAdjustment[0]["PaidIn"] + ""))
                                    dvMonthlyAtten[i][j] = Conversion.Val(dvMonthlyAtten[i][j] + "") + Conversion.Val(dvAdjustment[0][j] + "");
                            }
                        }
                    }
                    // Moves to the next YYYYMM value. Adding 1 to a December value gives month 13,
                    // and the check rolls it over to January of the next year. For example, YYYY12
                    // becomes YYYY13, which is rewritten as (YYYY+1)01.
                    mMonthYear = mMonthYear + 1;
                    if (Convert.ToInt32(mMonthYear.ToString().Substring(4, 2)) > 12)
                        mMonthYear = Convert.ToInt32(Convert.ToString(Convert.ToInt32(mMonthYear.ToString().Substring(0, 4)) + 1) + "01");
                }

                // The SalYear part of the filter is dropped, so each view now shows every month of
                // the range at once.
                dvMonthly.RowFilter = "Intype='' or Intype is null";
                dvMonthly.RowStateFilter = DataViewRowState.CurrentRows;

                dvMonthlyAtten.RowFilter = "Intype='' or Intype is null";
                dvMonthlyProvision.RowFilter = "Intype='A'";
                dvMonthlyProvision.RowStateFilter = DataViewRowState.CurrentRows;
                dvMonthlyLoan.RowFilter = "Intype='P'";
                dvMonthlyLoan.RowStateFilter = DataViewRowState.CurrentRows;

                i = 0;
                // MonthlyAmt takes each row's own head column after adjustment, and the same value
                // is written into dvMonthly. Rows with Intype 'A' or 'P' are removed from both
                // tables at the same index, so the two tables stay aligned row for row.
                while (i < dvMonthlyAtten.Count)
                {
                    ColName = "s" + dvMonthlyAtten.Table.Rows[i]["col_code"];
                    dvMonthlyAtten.Table.Rows[i]["MonthlyAmt"] = Conversion.Val(dvMonthlyAtten.Table.Rows[i][ColName] + "");
                    dvMonthly.Table.Rows[i]["MonthlyAmt"] = Conversion.Val(dvMonthlyAtten.Table.Rows[i][ColName] + "");
                    if (dvMonthlyAtten.Table.Rows[i]["InType"].ToString() == "A"
                        || dvMonthlyAtten.Table.Rows[i]["InType"].ToString() == "P")
                    {
                        dvMonthlyAtten.Table.Rows.RemoveAt(i);
                        dvMonthly.Table.Rows.RemoveAt(i);
                    }
                    else
                        i = i + 1;
                }

                // Fetches the rent entries for the financial year. Each row is matched to a month
                // below through its mnths column.
                dsTemp2 = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, true);
                dvHouseRent.Table = dsTemp2.Tables[0].Copy();

                // After this sort, rows run month by month, with heads in col_code order inside
                // each month. Both views use the same sort so index i still refers to the same row
                // in each.
                dvMonthlyAtten.Sort = "SalYear,Col_code asc";
                dvMonthly.Sort = "SalYear,Col_code asc";
                dvMonthly.RowStateFilter = DataViewRowState.CurrentRows;
                TotalActualHRA = 0;

                // Works out each monthly row's exemption in MonthlyExemptAmt. The result is then
                // capped by the amounts actually paid. Along the way the loop builds
                // ProjectedSalary and the HRA figures.
                for (i = 0; i < dvMonthlyAtten.Count; i++)
                {
                    // When Reimbursement is set, heads with f_slab R, XR or F1 skip the
                    // exemption-limit logic. They still go through the capping step after it.
                    if (!(Reimbursement && ((dvMonthlyAtten[i]["f_slab"].ToString() == "R" || dvMonthlyAtten[i]["f_slab"].ToString() == "XR") || dvMonthlyAtten[i]["f_slab"].ToString() == "F1")))
                    {
                        // A positive ex_limit is a fixed exemption. Its treatment depends on
                        // loan_part: 6 is spread monthly, 2 goes to the child branch, and any
                        // other value uses the limit directly.
                        if (Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") > 0)
                        {
                            if (Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) != 2 && (Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) != 6))
                            {
                                // When ex_limit equals conveyanceAmt or 19200, the conveyance
                                // amount replaces it, or the higher handicap amount if Handicap is
                                // set. Any other limit is used as it stands.
                                if (Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") != conveyanceAmt && Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") != 19200)
                                {
                                    dvMonthlyAtten[i]["MonthlyExemptAmt"] = Convert.ToSingle(dvMonthlyAtten[i]["ex_limit"]);
                                }
                                else
                                {
                                    if (Handicap)
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = conveyanceHandicap;
                                    else
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = conveyanceAmt;
                                }
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = Convert.ToDouble(Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"]) + "");
                            }
                            else if (Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) != 2 && (Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) == 6))
                            {
                                // For loan_part 6 the yearly limit is divided by 12. For example,
                                // a limit of 19200 that maps to a conveyanceAmt of 19200 gives
                                // 1600 a month.
                                if (Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") == conveyanceAmt || Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") == 19200)
                                {
                                    if (Handicap)
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = conveyanceHandicap / 12;
                                    else
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = conveyanceAmt / 12;
                                }
                                else
                                {
                                    dvMonthlyAtten[i]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") / 12;
                                }
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = Convert.ToDouble(Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"]) + "");
                                // For current or later financial years, the month of joining or
                                // leaving is prorated by days present. For example, 1600 for a
                                // 30-day month with 15 days present becomes 1600 / 30 * 15 = 800.
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32(CurrentFinYr))
                                {
                                    if (IsNewJoinee && mMonthOfJoin == Convert.ToInt32(dvMonthlyAtten[i]["SalYear"]))
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = (Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") / mTotDaysinFirstMonth) * mDaysPresentInFirstMonth;
                                    if (IsLeaving && mMonthOfLeft == Convert.ToInt32(dvMonthlyAtten[i]["SalYear"]))
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = (Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") / mTotDaysinLastMonth) * mDaysPresentInLastMonth;
                                }

                            }
                            else
                            {
                                // The child branch multiplies the limit by the number of children
                                // and divides by 12. Children in a hostel count at twice the
                                // limit. For example, a limit of 100 with 2 children and 1 in a
                                // hostel gives 200/12 + 200/12, about 33.33 a month.
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = ((Convert.ToSingle(dvMonthlyAtten[i]["ex_limit"]) * NoOfChild) / 12);
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") + (Convert.ToSingle(dvMonthlyAtten[i]["ex_limit"]) * NoOfChildInHostel * 2) / 12;
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32(CurrentFinYr))
                                {
                                    if (IsNewJoinee && mMonthOfJoin == Convert.ToInt32(dvMonthlyAtten[i]["SalYear"]))
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = (Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") / mTotDaysinFirstMonth) * mDaysPresentInFirstMonth;
                                    if (IsLeaving && mMonthOfLeft == Convert.ToInt32(dvMonthlyAtten[i]["SalYear"]))
                                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = (Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") / mTotDaysinLastMonth) * mDaysPresentInLastMonth;
                                }
                            }
                            // From FinYear 1819 onward, any head whose ex_limit is 19200 or 15000
                            // gets no exemption, overriding everything above. FinYear codes are
                            // compared as integers.
                            if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819") && (Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") == 19200 || Conversion.Val(dvMonthlyAtten[i]["ex_limit"] + "") == 15000))
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = 0;
                        }
                        else
                        {
                            // With no fixed limit, a tax_percent strictly between 0 and 100
                            // exempts the untaxed share of the month's amount. For example, an
                            // amount of 1000 with tax_percent 40 gives "600.00". It is stored as a
                            // two-decimal string in the double column.
                            if (Convert.ToInt32(dvMonthlyAtten[i]["tax_percent"]) > 0 && Convert.ToInt32(dvMonthlyAtten[i]["tax_percent"]) != 100)
                                dvMonthlyAtten[i]["MonthlyExemptAmt"] = string.Format("{0:0.00}", Conversion.Val(dvMonthlyAtten[i]["MonthlyAmt"] + "") * (100 - Convert.ToSingle(dvMonthlyAtten[i]["tax_percent"])) / 100);
                        }
                    }

                    // A positive exemption on a head that is neither loan_part 2 nor 6 is replaced
                    // by the full adjusted monthly amount. For loan_part 2 or 6, or when no
                    // exemption was set, the value is capped at the unadjusted AttenAmt. If
                    // AttenAmt is not positive the exemption becomes 0. Example: exemption 1600
                    // against AttenAmt 1200 gives 1200.
                    if (Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") > 0 && Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) != 2 && (Convert.ToInt16(dvMonthlyAtten[i]["loan_part"]) != 6))
                    {
                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[i]["MonthlyAmt"] + "");
                    }
                    else
                    {
                        if (Conversion.Val(dvMonthly[i]["AttenAmt"] + "") > 0)
                        {
                            dvMonthlyAtten[i]["MonthlyExemptAmt"] = Conversion.Val(dvMonthly[i]["AttenAmt"] + "") - Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "") < 0 ? Conversion.Val(dvMonthly[i]["AttenAmt"] + "") : Conversion.Val(dvMonthlyAtten[i]["MonthlyExemptAmt"] + "");
                        }
                        else
                        {
                            dvMonthlyAtten[i]["MonthlyExemptAmt"] = 0.0;
                        }
                    }

                    // Adds the month's basic pay, DA, every head listed in BasicCode and any other
                    // loan_part 10 head into ProjectedSalary. The annual HRA branch later uses
                    // this total as its salary base. The last test skips heads already counted by
                    // the DA or BasicCode checks.
                    if (dvMonthlyAtten[i]["col_code"].ToString() == "new_basic")
                        ProjectedSalary = ProjectedSalary + Conversion.Val(dvMonthlyAtten[i]["sNew_basic"] + "");
                    if (dvMonthlyAtten[i]["col_code"].ToString() == objGrade.DA)
                        ProjectedSalary = ProjectedSalary + Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.DA] + "");
                    if (BasicCode != ",")
                    {
                        if (BasicCode.Contains("," + dvMonthlyAtten[i]["col_code"].ToString() + ","))
                            ProjectedSalary = ProjectedSalary + Conversion.Val(dvMonthlyAtten[i]["s" + dvMonthlyAtten[i]["col_code"].ToString()] + "");
                    }
                    if (Convert.ToInt32(dvMonthlyAtten[i]["loan_part"]) == 10 && dvMonthlyAtten[i]["col_code"].ToString() != "new_basic" && dvMonthlyAtten[i]["col_code"].ToString() != objGrade.DA && !BasicCode.Contains("," + dvMonthlyAtten[i]["col_code"].ToString() + ","))
                        ProjectedSalary = ProjectedSalary + Conversion.Val(dvMonthlyAtten[i]["s" + dvMonthlyAtten[i]["col_code"].ToString()] + "");
                    //END basic & DA
                    if (Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.Hra] + "") > 0 && dvMonthlyAtten[i]["col_code"].ToString() == objGrade.Hra)
                    {
                        // The salary base for HRA is basic plus DA plus every BasicCode head, all
                        // read from this same HRA row. That row carries every summed column for
                        // its month.
                        if (BasicCode != ",")
                        {
                            HRABasicandSpecPay = Conversion.Val(dvMonthlyAtten[i]["sNew_basic"] + "") + Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.DA] + "");
                            ArrItems = BasicCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            for (ii = 0; ii < ArrItems.Length; ii++)
                            {
                                HRABasicandSpecPay = HRABasicandSpecPay + Conversion.Val(dvMonthlyAtten[i]["s" + ArrItems[ii]] + "");
                            }
                        }
                        else
                        {
                            HRABasicandSpecPay = Conversion.Val(dvMonthlyAtten[i]["sNew_basic"] + "") + Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.DA] + "");
                        }
                        // Finds the rent entry for the same month. The mnths filter uses the two
                        // month digits of SalYear, for example "04".
                        dvHouseRent.RowFilter = "mnths=" + dvMonthlyAtten[i]["SalYear"].ToString().Substring(4, 2);
                        dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                        // Resetting these three values means a month with no rent entry gets an
                        // HRA exemption of 0. In that case the rules below pick the smallest of
                        // three zeros.
                        BaseHRA = 0.0;
                        BaseHRASal = 0.0;
                        tempHRA = 0.0;

                        if (dvHouseRent.Count > 0)//Frrom Empperk ED Rent Amt
                        {
                            mRetRentAmt = mRetRentAmt + Conversion.Val(dvHouseRent[0]["RentAmt"] + "");
                            // The exemption is the smallest of: rent minus 10% of salary (never
                            // below 0), 50% of salary when stayingin is "M" or 40% otherwise, and
                            // the HRA actually paid. Example: salary 30000, rent 12000, HRA 15000,
                            // stayingin "M" gives min(9000, 15000, 15000) = 9000.
                            BaseHRA = (Conversion.Val(dvHouseRent[0]["RentAmt"] + "") - (0.1 * HRABasicandSpecPay));
                            if (BaseHRA <= 0)
                                BaseHRA = 0;
                            if (dvHouseRent[0]["stayingin"].ToString() == "M")
                                BaseHRASal = 0.5 * HRABasicandSpecPay;
                            else
                                BaseHRASal = 0.4 * HRABasicandSpecPay;
                            tempHRA = Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.Hra] + "");
                            mRetSalary = mRetSalary + HRABasicandSpecPay;
                        }


                        dvMonthlyAtten.RowStateFilter = DataViewRowState.CurrentRows;

                        if (BaseHRA >= 0 && BaseHRA <= tempHRA)
                            tempHRA = BaseHRA;
                        if (BaseHRASal >= 0 && BaseHRASal <= tempHRA)
                            tempHRA = BaseHRASal;
                        dvMonthlyAtten[i]["MonthlyExemptAmt"] = tempHRA;
                        dvMonthlyAtten[i]["HRAExempt"] = tempHRA;
                        // In mode 2 the running actual total adds the exempt amount. In any other
                        // mode it adds the HRA paid, and only for months that have rent.
                        // HRALastSalary keeps the salary base of the latest HRA month, which mode
                        // 2 reuses.
                        if (ReturnUserHRAExempt == 2)
                            TotalActualHRA = TotalActualHRA + tempHRA;
                        else if (dvHouseRent.Count > 0)
                            TotalActualHRA = TotalActualHRA + Conversion.Val(dvMonthlyAtten[i]["s" + objGrade.Hra] + "");
                        TotalHRAExempt = TotalHRAExempt + tempHRA;
                        HRALastSalary = HRABasicandSpecPay;
                        HRABasicandSpecPay = 0;
                    }
                }

                // Mode 0 only narrows the adjustment view to basic, DA and BasicCode rows. Because
                // the next test covers only modes 1 and 2, mode 0 and any other value also fall
                // into the annual computation.
                if (ReturnUserHRAExempt == 0) //All Months HRA
                {
                    ColName = "col_code='New_basic' or col_code='" + objGrade.DA + "'";
                    if (BasicCode != ",")
                    {
                        ArrItems1 = BasicCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (jj = 0; jj < ArrItems1.Length; jj++)
                        {
                            ColName = ColName + " or col_code='" + ArrItems1[jj] + "'";
                        }
                    }
                    dvAdjustment.RowFilter = ColName;
                    dvAdjustment.RowStateFilter = DataViewRowState.CurrentRows;
                }

                if (ReturnUserHRAExempt == 1 || ReturnUserHRAExempt == 2)
                {
                    if (ReturnUserHRAExempt == 1)//Last Salary HRA
                    {
                        dsTemp2.Tables.Clear();
                        // Mode 1 reruns the rent query from LastProcessedDate to year end to find
                        // the rent still to come. Each remaining entry adds the projected HRA and
                        // the projected salary base once. StayingIn ends up with the value from
                        // the last entry.
                        dsTemp2 = ReturnHouseRentEntries(mEmpCode, LastProcessedDate, FinEndDate, true);
                        dvHouseRent.Table = dsTemp2.Tables[0].Copy();
                        if (dvHouseRent.Count > 0)
                        {
                            PrevHRA = 0;
                            TotalRentAmt = 0;
                            PrevBasicSalary = 0;
                            for (int irent = 0; irent < dvHouseRent.Count; irent++)
                            {
                                StayingIn = dvHouseRent[irent]["stayingin"].ToString();
                                TotalRentAmt = TotalRentAmt + Conversion.Val(dvHouseRent[irent]["RentAmt"] + "");

                                if (ProjLastSalary && SalaryMonth != 12)
                                {
                                    PrevHRA = PrevHRA + BaseProjHRA;
                                    PrevBasicSalary = PrevBasicSalary + BaseProjHRASalary;
                                }
                                else
                                {
                                    PrevHRA = PrevHRA + BaseProjHRA;
                                    PrevBasicSalary = PrevBasicSalary + BaseProjHRASalary;
                                }
                            }//END FOR
                            // Combines actual and projected figures. The final HRA is the smallest
                            // of total HRA, total rent minus 10% of total salary (never below 0),
                            // and 50% or 40% of total salary. For example, HRA 120000, rent excess
                            // 90000 and salary share 150000 give 90000.
                            TotalFinalHRA = TotalActualHRA + PrevHRA;
                            TotalRentAmt = mRetRentAmt + TotalRentAmt - (mRetSalary + PrevBasicSalary) * 0.1;
                            if (StayingIn == "M")
                                PrevBasicSalary = 0.5 * (mRetSalary + PrevBasicSalary);
                            else
                                PrevBasicSalary = 0.4 * (mRetSalary + PrevBasicSalary);

                            if (TotalRentAmt < 0)
                                TotalRentAmt = 0;

                            if (TotalRentAmt >= 0 && TotalRentAmt <= TotalFinalHRA)
                                TotalFinalHRA = TotalRentAmt;
                            if (PrevBasicSalary >= 0 && PrevBasicSalary <= TotalFinalHRA)
                                TotalFinalHRA = PrevBasicSalary;
                        }

                        else
                        {
                            PrevHRA = 0;
                            TotalRentAmt = 0;
                            PrevBasicSalary = 0;
                            dsTemp2.Tables.Clear();
                            // When no rent remains, the whole year is queried again with the flag
                            // set to false. Only actual figures are used, and stayingin comes from
                            // the first entry. If this query is empty too, TotalFinalHRA stays at
                            // 0.
                            dsTemp2 = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, false);
                            dvHouseRent.Table = dsTemp2.Tables[0].Copy();
                            if (dvHouseRent.Count > 0)
                            {
                                StayingIn = dvHouseRent[0]["stayingin"].ToString();
                                TotalFinalHRA = TotalActualHRA + PrevHRA;
                                TotalRentAmt = mRetRentAmt + TotalRentAmt - (mRetSalary + PrevBasicSalary) * 0.1;
                                if (StayingIn == "M")
                                    PrevBasicSalary = 0.5 * mRetSalary;
                                else
                                    PrevBasicSalary = 0.4 * mRetSalary;

                                if (TotalRentAmt < 0)
                                    TotalRentAmt = 0;

                                if (TotalRentAmt >= 0 && TotalRentAmt <= TotalFinalHRA)
                                    TotalFinalHRA = TotalRentAmt;
                                if (PrevBasicSalary >= 0 && PrevBasicSalary <= TotalFinalHRA)
                                    TotalFinalHRA = PrevBasicSalary;
                            }
                        }
                    }
                    else//ProjectedANd ActualHRAALL
                    {
                        PrevHRA = 0;
                        TotalRentAmt = 0;
                        PrevBasicSalary = 0;
                        dsTemp2.Tables.Clear();
                        // Mode 2 caps each remaining rent entry on its own and adds up the
                        // results. The monthly salary is HRALastSalary when ProjLastSalary is set,
                        // otherwise ProjHRASalary / SalaryMonth. Each entry is capped by its rent
                        // minus 10% of that salary, by HRALast, and by 50% or 40% of that salary.
                        dsTemp2 = ReturnHouseRentEntries(mEmpCode, LastProcessedDate, FinEndDate, false);
                        dvHouseRent.Table = dsTemp2.Tables[0].Copy();
                        TotalFinalHRA = 0;
                        if (dvHouseRent.Count > 0)
                        {
                            for (int irent = 0; irent < dvHouseRent.Count; irent++)
                            {
                                StayingIn = dvHouseRent[irent]["stayingin"].ToString();
                                TotalRentAmt = Conversion.Val(dvHouseRent[irent]["RentAmt"] + "") - (ProjLastSalary ? HRALastSalary * 0.1 : (ProjHRASalary / SalaryMonth) * 0.1);

                                if (TotalRentAmt < 0)
                                    TotalRentAmt = 0;

                                // The starting cap is TotalActualHRA when ProjLastSalary is set
                                // and BaseProjHRA otherwise. Each rule below can only lower it.
                                tempAmt = (ProjLastSalary ? TotalActualHRA : BaseProjHRA);
                                if (TotalRentAmt >= 0 && TotalRentAmt <= tempAmt)
                                    tempAmt = TotalRentAmt;
                                if (HRALast >= 0 && HRALast <= tempAmt)
                                    tempAmt = HRALast;

                                if (StayingIn == "M")
                                    PrevBasicSalary = 0.5 * (ProjLastSalary ? HRALastSalary : (ProjHRASalary / SalaryMonth));
                                else
                                    PrevBasicSalary = 0.4 * (ProjLastSalary ? HRALastSalary : (ProjHRASalary / SalaryMonth));

                                if (PrevBasicSalary >= 0 && PrevBasicSalary <= tempAmt)
                                    tempAmt = PrevBasicSalary;

                                TotalFinalHRA = TotalFinalHRA + tempAmt;

                            }//end for
                        }
                    }
                }
                else
                {
                    ////Annual entry
                    TotalRentAmt = 0;
                    PrevBasicSalary = 0;
                    dsTemp2.Tables.Clear();
                    // The annual branch sets StayingIn from the first rent entry of the year, or
                    // to an empty string when there is none.
                    dsTemp2 = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, false);
                    dvHouseRent.Table = dsTemp2.Tables[0].Copy();
                    if (dsTemp2.Tables[0].Rows.Count > 0)
                    {
                        StayingIn = dvHouseRent[0]["stayingin"].ToString();
                    }
                    else
                    {
                        StayingIn = "";
                    }
                    // Annual HRA adds previous-job, projected and actual yearly HRA. Rent comes
                    // from the "RP" perk entry, less 10% of every salary component. dvPerks.Find
                    // returns -1 for a missing key, and indexing with -1 throws, which sends
                    // control to the catch.
                    TotalFinalHRA = mPrevHRA + ProjHRA + TotalActualHRAForYrly;
                    TotalRentAmt = Conversion.Val(dvPerks[dvPerks.Find("RP")]["RentAmt"] + "") - 0.1 * (ProjectedSalary + ProjHRASalary + PrevBasic + PrevDA);
                    if (TotalRentAmt < 0)
                        TotalRentAmt = 0;
                    // Only "M" (50%) and "N" (40%) set a salary share. For any other StayingIn,
                    // PrevBasicSalary stays 0, and the cap below then sets TotalFinalHRA to 0
                    // whenever it was not negative.
                    if (StayingIn == "M")
                        PrevBasicSalary = (ProjectedSalary + ProjHRASalary + PrevBasic + PrevDA) * 0.5;
                    else if (StayingIn == "N")
                        PrevBasicSalary = (ProjectedSalary + ProjHRASalary + PrevBasic + PrevDA) * 0.4;

                    if (TotalRentAmt >= 0 && TotalRentAmt <= TotalFinalHRA)
                        TotalFinalHRA = TotalRentAmt;
                    if (PrevBasicSalary >= 0 && PrevBasicSalary <= TotalFinalHRA)
                        TotalFinalHRA = PrevBasicSalary;
                }

                // The two user-setup values pass through Conversion.Val and become booleans, where
                // any nonzero number means true. The resulting salary is the base for the
                // accommodation and hotel perks.
                AccomodationSalary = CalulateAccommodationSalary(Convert.ToBoolean(Conversion.Val(objUserSetup.IncludeDAforAcc + "")), Convert.ToBoolean(Conversion.Val(objUserSetup.ExcludePrevJobAcc + "")));

                //24-08-2020 exclude Accomodation
                if (objGrade.ExcludeAccomodation != "")
                {
                    // ExcludeAccomodation is an SQL expression taken from the grade and placed
                    // directly into the query. Its sum over the period in atten is subtracted from
                    // the accommodation salary.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select Sum(");
                    sb.Append(objGrade.ExcludeAccomodation);
                    sb.Append(") as tempAmt from atten where 1=1 ");
                    sb.Append(" and emp_code=?");
                    sb.Append(" and mnth_year>=? and mnth_year<=?");
                    cmd1.CommandText = sb.ToString();
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    cmd1.Parameters.Add("@Fromperiod", OleDbType.Integer);
                    cmd1.Parameters.Add("@Toperiod", OleDbType.Integer);
                    cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                    cmd1.Parameters["@Fromperiod"].Value = mFromPeriod;
                    cmd1.Parameters["@Toperiod"].Value = mToPeriod;
                    dsTemp.Tables.Clear();
                    dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                    if (dsTemp.Tables.Count > 0)
                    {
                        if (dsTemp.Tables[0].Rows.Count > 0)
                        {
                            AccomodationSalary = AccomodationSalary - Conversion.Val(dsTemp.Tables[0].Rows[0]["tempAmt"] + "");
                        }
                    }
                    // The same expression read from emppay is treated as a monthly figure and
                    // multiplied by SalaryMonth. For example, 2000 over 4 months removes 8000. The
                    // result is then floored at 0 before use.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select ");
                    sb.Append(objGrade.ExcludeAccomodation);
                    sb.Append(" as tempAmt from emppay where 1=1 ");
                    sb.Append(" and emp_code=?");
                    cmd1.CommandText = sb.ToString();
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                    dsTemp.Tables.Clear();
                    dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                    if (dsTemp.Tables.Count > 0)
                    {
                        if (dsTemp.Tables[0].Rows.Count > 0)
                        {
                            AccomodationSalary = AccomodationSalary - (Conversion.Val(dsTemp.Tables[0].Rows[0]["tempAmt"] + "") * SalaryMonth);
                        }
                    }
                }
                //End


                if (AccomodationSalary < 0) AccomodationSalary = 0;
                // The expenses rows for the financial year drive every perk below. The amount
                // column is aliased mAmt so the filters and formulas work the same whichever
                // source column is chosen.
                sb.Remove(0, sb.Length);
                // "W" reads WebDecAmt with no IsProjOnly filter. "D" reads decamt and any other
                // value reads amt, and both of those skip rows marked as projection-only.
                if (IntMadeOrDec == "W")
                {
                    sb.Append(" select WebDecAmt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur,");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue,LeasedByEmployer, dt ");
                    sb.Append("  from expenses where 1=1 ");
                }
                else if (IntMadeOrDec == "D")
                {
                    sb.Append(" select decamt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur,");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue,LeasedByEmployer,dt  ");
                    sb.Append("   from expenses where 1=1 ");
                    sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                }
                else
                {
                    sb.Append(" select amt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur, ");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue,LeasedByEmployer,dt ");
                    sb.Append(" from expenses where 1=1 ");
                    sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                }

                sb.Append(" and emp_code=?");
                sb.Append(" and dt>=? and dt<=?");

                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@FromDate", OleDbType.Date);
                cmd1.Parameters.Add("@ToDate", OleDbType.Date);
                cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                cmd1.Parameters["@FromDate"].Value = FinStartDate;
                cmd1.Parameters["@ToDate"].Value = FinEndDate;
                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);


                dvHouseRent.Table = dsTemp.Tables[0].Copy();


                // Selects accommodation entries with a positive amount. Because the filter already
                // requires mAmt > 0, the scaling step inside the loop applies to every row here.
                dvHouseRent.RowFilter = "type='P' and type_of_payment='A' and  mAmt>0";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    // Only the first selected row's LeasedByEmployer decides the branch for all
                    // rows. "0" takes the rate-based calculation; anything else, including null,
                    // takes the lease calculation.
                    if (Convert.ToString(dvHouseRent[0]["LeasedByEmployer"] + "") == "0")
                    {

                        for (int irent = 0; irent < dvHouseRent.Count; irent++)
                        {
                            // Entries dated on or after the fixed cut-off date use the current
                            // rate settings. Earlier entries also use them when FinYear is 2223 or
                            // less, and use the Pre settings in later years.
                            DateTime oldValueDate = new DateTime(2023, 09, 01);

                            metro = "0";
                            nonMetro = "0";
                            semiMetro = "0";

                            if (Convert.ToDateTime(dvHouseRent[irent]["dt"] + "") >= oldValueDate)
                            {
                                metro = objUserSetup.AccoMetro ;
                                nonMetro = objUserSetup.AccoNonMetro ;
                                semiMetro = objUserSetup.AccoSemiMetro ;
                            }
                            else
                            {
                                if (Convert.ToInt32(FinYear) <= Convert.ToInt32("2223"))
                                {
                                    metro = objUserSetup.AccoMetro;
                                    nonMetro = objUserSetup.AccoNonMetro;
                                    semiMetro = objUserSetup.AccoSemiMetro;
                                }
                                else
                                {
                                    metro = objUserSetup.AccoMetroPre;
                                    nonMetro = objUserSetup.AccoNonMetroPre;
                                    semiMetro = objUserSetup.AccoSemiMetroPre;
                                }
                            }

                            // A rate setting that is not positive falls back to 20 for M, 15 for N
                            // and 20 for S. Any other stayingin leaves RateOfAccomodationPerk at
                            // its previous value.
                            if (dvHouseRent[irent]["stayingin"].ToString() == "M")
                            {
                                if (Conversion.Val(metro ?? "") > 0)
                                    RateOfAccomodationPerk = Conversion.Val(metro ?? "");
                                else
                                    RateOfAccomodationPerk = 20;
                            }
                            else if (dvHouseRent[irent]["stayingin"].ToString() == "N")
                            {
                                if (Conversion.Val(nonMetro ?? "") > 0)
                                    RateOfAccomodationPerk = Conversion.Val(nonMetro ?? "");
                                else
                                    RateOfAccomodationPerk = 15;
                            }
                            else if (dvHouseRent[irent]["stayingin"].ToString() == "S")
                            {
                                if (Conversion.Val(semiMetro ?? "") > 0)
                                    RateOfAccomodationPerk = Conversion.Val(semiMetro ?? "");
                                else
                                    RateOfAccomodationPerk = 20;
                            }

                            // The perk is the rate share of the accommodation salary, limited to
                            // rent_value when that is positive. For example, salary 600000 at 20%
                            // gives 120000; with rent_value 100000 it becomes 100000.
                            if (Conversion.Val(dvHouseRent[irent]["rent_value"] + "") > 0)
                                calamt = Math.Min(Conversion.Val(dvHouseRent[irent]["rent_value"] + ""), AccomodationSalary * RateOfAccomodationPerk / 100);
                            else
                                calamt = AccomodationSalary * RateOfAccomodationPerk / 100;
                            // Adds 10% of the furniture cost minus rent_per_a, taken per month and
                            // multiplied by the total months counted (mPrevFor + NoOfMonths +
                            // SalaryMonth). A negative total is raised to 0.
                            calamt = calamt + (((0.1 * Conversion.Val(dvHouseRent[irent]["cost_of_fur"] + "")) - Conversion.Val(dvHouseRent[irent]["rent_per_a"] + "")) / 12) * (mPrevFor + NoOfMonths + (SalaryMonth));

                            if (calamt < 0) calamt = 0;
                            // The result is scaled by the entry's months over the total months,
                            // with the total capped at 12. For example, 100000 with mAmt 6 and 12
                            // total months gives 50000. The result adds to AccommodationPerk
                            // rather than replacing it.
                            if (Conversion.Val(dvHouseRent[irent]["mAmt"] + "") > 0)
                            {
                                calamt = calamt * Conversion.Val(dvHouseRent[irent]["mAmt"] + "");
                                calamt = calamt / (((mPrevFor + NoOfMonths + (SalaryMonth)) < 12) ? (mPrevFor + NoOfMonths + (SalaryMonth)) : 12);
                            }
                            AccommodationPerk = AccommodationPerk + calamt;
                        }//For    
                    }
                    else
                    {
                        // Lease branch. It uses its own accommodation salary and its own expenses
                        // query, which reads the lease rent, the furniture rent and the employee's
                        // recoveries.
                        double LeaseAccomodationSalary = 0.0;
                        double RentAccoValue = 0.0;
                        double RentofFurniture = 0.0;
                        double RentAccoValueRecEmp = 0.0;
                        double Furnaccoval = 0.0;
                        double RentAccoValueFromEmp = 0.0;
                        double TotalRentAccoValue = 0.0;
                        double TotalFurnitureValue = 0.0;
                        double RecrAmtFromEmp = 0.0;
                        double NoOfMonths_ = 0.0;
                        double MonthChecking = 0.0;
                        double RateOfFurniturePerk = 10;

                        LeaseAccomodationSalary = CalulateAccommodationSalaryForLeaseByEmployee(Convert.ToBoolean(Conversion.Val(objUserSetup.IncludeDAforAcc + "")), Convert.ToBoolean(Conversion.Val(objUserSetup.ExcludePrevJobAcc + "")));
                        sb.Remove(0, sb.Length);
                        // "M" reads amt and "D" reads decamt as the month count Mnths. The shared
                        // filters below are appended to whichever select was built.
                        if (IntMadeOrDec == "M")
                        {
                            sb.Append(" select amt as Mnths,stayingin,rent_value,rent_per_a,cost_of_fur,PerkValue,RecrAmtFromEmp ");
                            sb.Append(" ,LeaseRentAmt,rent_of_fur,rent_of_fur_RecrEmp ");
                            sb.Append(" ,dt ");
                            sb.Append("  from expenses where 1=1 ");
                        }
                        else if (IntMadeOrDec == "D")
                        {
                            sb.Append(" select decamt as Mnths,stayingin,rent_value,rent_per_a,cost_of_fur,PerkValue,RecrAmtFromEmp ");
                            sb.Append(" ,LeaseRentAmt,rent_of_fur,rent_of_fur_RecrEmp ");
                            sb.Append(" , dt ");
                            sb.Append(" from expenses where  1=1 ");
                        }

                        sb.Append(" and emp_code=? ");
                        sb.Append(" and dt>=? and dt<=? ");
                        sb.Append(" and type='P' and type_of_payment='A' ");
                        
                        cmd1.CommandText = sb.ToString();
                        cmd1.Parameters.Clear();
                        cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        cmd1.Parameters.Add("@FromDate", OleDbType.Date);
                        cmd1.Parameters.Add("@ToDate", OleDbType.Date);
                        cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                        cmd1.Parameters["@FromDate"].Value = FinStartDate;
                        cmd1.Parameters["@ToDate"].Value = FinEndDate;
                        dsTemp2 = null;
                        dsTemp2 = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                        if (dsTemp2 != null)
                        {
                            DataView dvAssets = new DataView(dsTemp2.Tables[0]);
                            if (dvAssets.Count > 0)
                            {
                                for (int irent = 0; irent < dvAssets.Count; irent++)
                                {
                                    // Each entry's lease value is LeaseRentAmt times its months.
                                    // MonthChecking is NoOfMonths + SalaryMonth, capped at 12.
                                    NoOfMonths_ = Conversion.Val(dvAssets[irent]["Mnths"] + "");//For Actuals In Months

                                    RentAccoValue = (Conversion.Val(dvAssets[irent]["LeaseRentAmt"] + "") * Conversion.Val(dvAssets[irent]["Mnths"] + ""));
                                    RentAccoValueRecEmp = (Conversion.Val(dvAssets[irent]["RecrAmtFromEmp"] + ""));
                                    MonthChecking = NoOfMonths + (SalaryMonth);
                                    MonthChecking = MonthChecking > 12 ? 12 : MonthChecking;

                                    DateTime oldValueDate = new DateTime(2023, 09, 01);
                                    double percentValue = 15;
                                    if (Convert.ToDateTime(dvAssets[irent]["dt"] + "") >= oldValueDate)
                                    {
                                        percentValue = 10;
                                    }
                                    else
                                    {
                                        percentValue = 15;
                                    }

                                    // The cap is 10% of the lease salary from the cut-off date
                                    // onward and 15% before it, prorated by months. For example,
                                    // 480000 at 10% for 6 of 12 months gives 24000. Lease rent of
                                    // 30000 is limited to that; less a recovery of 4000 it gives
                                    // 20000. The running total is never allowed below 0.
                                    AccomodationPerkRecrov = LeaseAccomodationSalary * percentValue / 100 * NoOfMonths_ / (MonthChecking);
                                    RentAccoValueFromEmp = Math.Min(RentAccoValue, AccomodationPerkRecrov);
                                    TotalRentAccoValue = TotalRentAccoValue + RentAccoValueFromEmp - RentAccoValueRecEmp;//modified lease to perk
                                    TotalRentAccoValue = TotalRentAccoValue < 0 ? 0 : TotalRentAccoValue;

                                    // With a positive furniture cost, the perk is 10% of the cost
                                    // per MonthChecking month, times the entry's months. Otherwise
                                    // it is rent_of_fur times the months. The monthly recovery
                                    // times the months is subtracted. For example, cost 60000 over
                                    // 6 of 12 months gives 3000, and less 1200 it gives 1800.
                                    RentofFurniture = Conversion.Val(dvAssets[irent]["cost_of_fur"] + "");
                                    Furnaccoval = Conversion.Val(dvAssets[irent]["rent_of_fur"]+ "");
                                    RecrAmtFromEmp = Conversion.Val(dvAssets[irent]["rent_of_fur_RecrEmp"] + "") * NoOfMonths_;
                                    if (RentofFurniture > 0)
                                    {
                                        Furnaccoval = Convert.ToDouble(Conversion.Val((Conversion.Val((RentofFurniture > 0) ? RentofFurniture : Furnaccoval) * RateOfFurniturePerk / 100 / MonthChecking * NoOfMonths_) + ""));
                                    }
                                    else
                                    {
                                        Furnaccoval = Convert.ToDouble(Conversion.Val((RentofFurniture > 0) ? RentofFurniture : Furnaccoval) * NoOfMonths_);
                                    }

                                    TotalFurnitureValue = TotalFurnitureValue + Furnaccoval - RecrAmtFromEmp;//modified lease to perk
                                }
                                // In this branch AccommodationPerk is assigned, not added to.
                                // Math.Round to 0 digits uses .NET's default round-half-to-even
                                // rule.
                                AccommodationPerk = Math.Round(TotalRentAccoValue + TotalFurnitureValue, 0);
                            }
                            else
                            {
                                AccommodationPerk = 0;
                            }
                        }
                    }
                }
                else
                {
                    //Normal Perks
                    dvHouseRent.RowFilter = "type='P' and type_of_payment='A' and mAmt=0";
                    // Entries with a zero amount are not prorated. Their stated Perkvalue is added
                    // to AccommodationPerk as it is.
                    dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                    if (dvHouseRent.Count > 0)
                    {
                        for (int irent = 0; irent < dvHouseRent.Count; irent++)
                        {
                            AccommodationPerk = AccommodationPerk + Conversion.Val(dvHouseRent[irent]["Perkvalue"] + "");
                        }
                    }
                }

                // The hotel perk is the "HA" amount, limited to 24% of the accommodation salary.
                // For example, salary 500000 gives a cap of 120000. It stays untouched when the HA
                // amount is not positive.
                if (Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "") > 0)
                {
                    if (Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "") < AccomodationSalary * 0.24)
                    {
                        HotelAccomodationPerk = Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "");
                    }
                    else
                    {
                        HotelAccomodationPerk = AccomodationSalary * 0.24;
                    }
                }


                //Vehicle Perk Start
                dt1 = 0.0; dt2 = 0.0; dt3 = 0.0;
                // Only the first type 1 vehicle entry counts. For providedfor "O" the base is 0.
                // For "B" it is a fixed yearly amount chosen by vehiexpby and hp, with smaller
                // amounts for FinYear below 910. Any other providedfor value leaves it at 0.
                dvHouseRent.RowFilter = "type='1' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {

                    if (dvHouseRent[0]["providedfor"].ToString() == "O")
                    {
                        dt1 = 0;
                    }
                    else if (dvHouseRent[0]["providedfor"].ToString() == "B")
                    {
                        if (dvHouseRent[0]["vehiexpby"].ToString() == "R" && dvHouseRent[0]["hp"].ToString() == "L")
                            dt1 = Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 14400 : 21600;
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "R" && dvHouseRent[0]["hp"].ToString() == "G")
                            dt1 = Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 19200 : 28800;
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "E" && dvHouseRent[0]["hp"].ToString() == "L")
                            dt1 = Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 4800 : 7200;
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "E" && dvHouseRent[0]["hp"].ToString() == "G")
                            dt1 = Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 7200 : 10800;
                        // The yearly figure is prorated by the entry's months, for example 21600
                        // for 6 months gives 10800. A zero amount sets it to 0.
                        if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                        {
                            dt1 = (dt1 * Conversion.Val(dvHouseRent[0]["mAmt"] + "")) / 12;
                        }
                        else { dt1 = 0; }

                    }

                    // A driver adds 10800 a year (7200 for FinYear below 910), prorated the same
                    // way. For example, 6 months adds 5400.
                    if (dvHouseRent[0]["driver"].ToString() == "1" && (dvHouseRent[0]["providedfor"].ToString() != "O" || dvHouseRent[0]["providedfor"].ToString() == "B"))
                    {
                        if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                        {
                            dt1 = dt1 + (Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 7200 : 10800) * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12;
                        }
                    }
                }
                dvHouseRent.RowFilter = "type='2' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {

                    // For type 2 and type 3 vehicles, the perk is 10% of the vehicle value plus
                    // the matching "E2" or "E3" perk amount. It is prorated by months when the
                    // entry's amount is positive and used in full otherwise.
                    dt2 = Conversion.Val(dvHouseRent[0]["VehicleValue"]+ "") * 0.1 + Conversion.Val(dvPerks[dvPerks.Find("E2")]["RentAmt"] + "");
                    if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                    {
                        dt2 = (dt2 * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12);
                    }

                }
                dvHouseRent.RowFilter = "type='3' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {

                    dt3 = Conversion.Val(dvHouseRent[0]["VehicleValue"] + "") * 0.1 + Conversion.Val(dvPerks[dvPerks.Find("E3")]["RentAmt"] + "");
                    if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                    {
                        dt3 = dt3 * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12;

                    }
                }
                VehiclePerk = dt1 + dt2 + dt3;

                //Vehicle Perk End

                //AnnualAccretion Start
                AmtForEduOfSelf = 0;
                // The annual accretion perk is the sum of the amounts of every type C entry.
                dvHouseRent.RowFilter = "type='C' and type_of_payment='A'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    for (int irent = 0; irent < dvHouseRent.Count; irent++)
                    {
                        AmtForEduOfSelf = AmtForEduOfSelf + Conversion.Val(dvHouseRent[irent]["mAmt"] + "");
                    }
                }
                //AnnualAccretion End

                //LoanPerk Start
                dvTemp = new DataView();
                dt4 = 0;

                sb.Remove(0, sb.Length);
                // Totals loan transactions up to year end for loans with a non-zero tax category,
                // grouped by entry type. Types C, G, S and R are added together; any other type is
                // ignored.
                sb.Append(" SELECT sum(loantrans.amt) as BalAmt, EntryType from loantrans, empLoan");
                sb.Append(" Where empLoan.loan_no = loantrans.loan_no ");
                sb.Append(" and empLoan.LoanTaxCategory<>0 And empLoan.emp_code =? and ");
                sb.Append(" loantrans.dt<=? group by EntryType");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@DtFrom", OleDbType.Date);
                cmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                cmd1.Parameters["@DtFrom"].Value = FinEndDate;
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);


                dvTemp.Table = dsTemp.Tables[0].Copy();
                for (i = 0; i < dvTemp.Count; i++)
                {
                    if (dvTemp[i]["EntryType"].ToString() == "C" || dvTemp[i]["EntryType"].ToString() == "G")
                    {
                        dt4 = dt4 + Conversion.Val(dvTemp[i]["BalAmt"] + "");
                    }
                    if (dvTemp[i]["EntryType"].ToString() == "S" || dvTemp[i]["EntryType"].ToString() == "R")
                    {
                        dt4 = dt4 + Conversion.Val(dvTemp[i]["BalAmt"] + "");
                    }
                }
                // The interest perk is computed only when that total exceeds 20000. Each loan not
                // marked loan_part 1 and taken by year end is then projected separately.
                if (dt4 > 20000)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" select loan_code,intcode,date_taken,bal_loan,loan_amt,int_amount,");
                    sb.Append(" loan_no,CommIntDate ,CommIntRate,LoanTaxCategory,emp_code,HugLoan ");
                    sb.Append(" from emploan,col_mast Where emploan.loan_code=col_mast.col_code ");
                    sb.Append(" and emploan.gr_code=col_mast.gr_code and emp_code=? and date_taken<=? and col_mast.loan_part<>1");

                    cmd1.CommandText = sb.ToString();
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    cmd1.Parameters.Add("@date_taken", OleDbType.Date);
                    cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                    cmd1.Parameters["@date_taken"].Value = Convert.ToDateTime(GlobalFunctions.FormatDate(FinEndDate, 6));
                    dsTemp.Tables.Clear();
                    dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);

                    for (i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
                    {
                        // The start period is the loan's YYYYMM, raised to mFromPeriod if the loan
                        // is older. The rate comes from the setup row keyed by FinYear, "LOANRATE"
                        // and the loan's category, for example "1920LOANRATE2". A loan with no
                        // matching setup row adds nothing.
                        LoanMnthYear = Convert.ToInt32(Convert.ToDateTime(dsTemp.Tables[0].Rows[i]["date_taken"]).Year + "" + string.Format("{0:00}", Convert.ToDateTime(dsTemp.Tables[0].Rows[i]["date_taken"]).Month));
                        if (mFromPeriod > LoanMnthYear)
                            LoanMnthYear = mFromPeriod;
                        dvLoanSetup.RowFilter = "SetupType='" + FinYear + "LOANRATE" + dsTemp.Tables[0].Rows[i]["LoanTaxCategory"].ToString() + "'";
                        dvLoanSetup.RowStateFilter = DataViewRowState.CurrentRows;
                        if (dsTemp.Tables[0].Rows[i]["HugLoan"].ToString() == "Y")
                            IsHouseLoan = true;
                        else
                            IsHouseLoan = false;
                        if (dvLoanSetup.Count > 0)
                        {
                            if (dsTemp.Tables[0].Rows[i]["LoanTaxCategory"].ToString() != "0")
                                LoanPerk = LoanPerk + LoanIntrestProjection(Convert.ToInt32(dsTemp.Tables[0].Rows[i]["loan_no"]), LoanMnthYear, mToPeriod, Conversion.Val(dvLoanSetup[0]["SetupValue"] + ""), IsHouseLoan);
                        }
                    }
                }

                // Loan perk entries (type I, payment L) are added directly. Like the interest
                // projections above, they add to LoanPerk's existing value, which this method
                // never resets.
                dvHouseRent.RowFilter = "type='I' and type_of_payment='L'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    for (int irent = 0; irent < dvHouseRent.Count; irent++)
                    {
                        LoanPerk = LoanPerk + Conversion.Val(dvHouseRent[irent]["mAmt"] + "");
                    }
                }
                //LoanPerk End
                dvMonthlyAtten.Table.TableName = "MonthlyExemption";
                // The monthly exemption table becomes the second result table.
                mRetSet.Tables.Add(dvMonthlyAtten.Table);

                // If ReimbursementExumption returns a view without a table, an empty table with
                // Col_Name, Col_Amt and Type is created so that the rows below always have a table
                // to go into.
                dvReim = ReimbursementExumption(IntMadeOrDec);
                if (dvReim.Table != null)
                {
                    dvReim.Table.TableName = "ReimExemption";
                    mRetSet.Tables.Add(dvReim.Table);
                }
                else
                {
                    DataTable dtReim = new DataTable("ReimExemption");
                    DataColumn dcColName = new DataColumn("Col_Name", Type.GetType("System.String"));
                    DataColumn dcColAmt = new DataColumn("Col_Amt", Type.GetType("System.Double"));
                    DataColumn dcType = new DataColumn("Type", Type.GetType("System.String"));
                    dtReim.Columns.Add(dcColName);
                    dtReim.Columns.Add(dcColAmt);
                    dtReim.Columns.Add(dcType);
                    dvReim.Table = dtReim;
                    mRetSet.Tables.Add(dvReim.Table);
                }

                // Rows are added by position as name, amount, type. This assumes the table's first
                // three columns are in that order when ReimbursementExumption supplies it.
                dvReim.Table.Rows.Add(new object[] { "HRA", TotalFinalHRA, "Exemption" });
                dvReim.Table.Rows.Add(new object[] { "Accommodation", AccommodationPerk, "Perks" });
                dvReim.Table.Rows.Add(new object[] { "Vehicle", VehiclePerk, "Perks" });
                dvReim.Table.Rows.Add(new object[] { "Loan", LoanPerk, "Perks" });
                dvReim.Table.Rows.Add(new object[] { "AnnualAccretion", AmtForEduOfSelf, "Perks" });
                dvReim.Table.Rows.Add(new object[] { "HotelAccomodationPerk", HotelAccomodationPerk, "Perks" });

                // For FinYear below 910, only the car perk amounts above 14400 (small) and 19200
                // (big) are reported. From 910 onward the full amounts are reported.
                if (Convert.ToInt32(FinYear) < Convert.ToInt32("0910"))
                {
                    if (Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + "") > 14400)
                        dvReim.Table.Rows.Add(new object[] { "SmallCar", Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + "") - 14400, "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "SmallCar", 0, "Perks" });
                    if (Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + "") > 19200)
                        dvReim.Table.Rows.Add(new object[] { "BigCar", Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + "") - 19200, "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "BigCar", 0, "Perks" });
                }
                else
                {
                    dvReim.Table.Rows.Add(new object[] { "SmallCar", Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + ""), "Perks" });
                    dvReim.Table.Rows.Add(new object[] { "BigCar", Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + ""), "Perks" });
                }
                // An other-vehicle amount of 600 or less reports 0 in every year. Above 600, 600
                // is deducted only before 910; for example, 1000 reports 400 then and 1000
                // afterwards.
                if (Conversion.Val(dvPerks[dvPerks.Find("EO")]["RentAmt"] + "") > 600)
                    dvReim.Table.Rows.Add(new object[] { "OtherVehicle", Conversion.Val(dvPerks[dvPerks.Find("EO")]["RentAmt"] + "") - (Convert.ToInt32(FinYear) < Convert.ToInt32("0910") ? 600 : 0), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "OtherVehicle", 0, "Perks" });

                // These two perk amounts are reported uncapped.
                dvReim.Table.Rows.Add(new object[] { "OtherExemption", Conversion.Val(dvPerks[dvPerks.Find("UF")]["RentAmt"]+ ""), "Perks" });
                dvReim.Table.Rows.Add(new object[] { "Movable Assets", Conversion.Val(dvPerks[dvPerks.Find("UA")]["RentAmt"]+ ""), "Perks" });

                // Splits the house-property loss entries into a let-out total (dt2), an other
                // total (dt4) and a grand total (dt1). All counters are reset first because the
                // vehicle code above reused them.
                dvPerks.RowFilter = "mtype='LH'";
                dt1 = 0; dt2 = 0; dt3 =0;dt4=0;
                for (int iReim = 0; iReim < dvPerks.Count; iReim++)
                {
                    dt1 = dt1 + Conversion.Val(dvPerks[iReim]["RentAmt"] + "");
                    if (Convert.ToString(dvPerks[iReim]["IsHouseLetOut"] + "") == "Y")
                    {
                        dt2= dt2 +Conversion.Val(dvPerks[iReim]["RentAmt"] + "");
                    }
                    else
                    {
                        dt4= dt4 +Conversion.Val(dvPerks[iReim]["RentAmt"] + "");
                    }
                }
                // From FinYear 1718 the let-out part is capped at LOSSHP99 and the other part at
                // 200000. When AddDeductionHpLoss is "1" their sum is capped at 200000 as well.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1718"))
                {
                    dt2 = Math.Min(Conversion.Val(objUserSetup.LOSSHP99), dt2);
                    dt4 = Math.Min(200000, dt4);
                    dt3 = dt2 + dt4;
                    if (AddDeductionHpLoss == "1")
                    {
                        dt3 = Math.Min(200000, dt3);
                    }
                }
                // For FinYear 1314 to 1617, the non-let-out part is capped at LOSSHP99 and the
                // let-out part is added in full. Before 1314, dt3 stays 0.
                if (Convert.ToInt32(FinYear) >= 1314 && Convert.ToInt32(FinYear) <= 1617)
                {
                    dt3 = Math.Min(Conversion.Val(objUserSetup.LOSSHP99), dt1 - dt2) + dt2;
                }

                // Extra entries add the part above LOSSHP99, capped at 50000 from FinYear 1617 and
                // at 100000 before that. Example for FinYear 1516 with LOSSHP99 at 150000, dt1
                // 250000 and entries 80000: 150000 + min(100000, 80000, 100000) = 230000.
                if (Convert.ToInt32(FinYear) >= 1314 && HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, "Y") > 0 && (dt1 - dt2) > Conversion.Val(objUserSetup.LOSSHP99))
                {
                    if (Convert.ToInt32(FinYear) >= 1617)
                        dt3 = dt3 + Math.Min(50000, Math.Min(HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, "Y"), dt1 - dt2 - Conversion.Val(objUserSetup.LOSSHP99)));
                    else if (Convert.ToInt32(FinYear) >= 1314 && Convert.ToInt32(FinYear) < 1617)
                        dt3 = dt3 + Math.Min(100000, Math.Min(HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, "Y"), dt1 - dt2 - Conversion.Val(objUserSetup.LOSSHP99)));
                }
                dvReim.Table.Rows.Add(new object[] {"HPLoss", dt3, "Perks"});

                dvPerks.RowFilter = "";
                // From FinYear 1112 the "DD" entries are split into those with IsHouseLetOut "N"
                // (dt1) and all others (dt2). Each part is capped separately, with a higher limit
                // for seniors or when the matching flags are set. Before 1112, a single amount
                // goes through the cascade of flag-based limits below.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                {
                    dvPerks.RowFilter = "mtype='DD'";
                    dt1 = 0; dt2 = 0; dt3 = 0;
                    for (int iReim = 0; iReim < dvPerks.Count; iReim++)
                    {
                        if (Convert.ToString(dvPerks[iReim]["IsHouseLetOut"] + "") == "N")
                        {
                            dt1 = dt1 + Conversion.Val(dvPerks[iReim]["RentAmt"] + "");
                        }
                        else
                        {
                            dt2 = dt2 + Conversion.Val(dvPerks[iReim]["RentAmt"] + "");
                        }
                    }
                    dvPerks.RowFilter = "";
                    dvPerks.RowStateFilter = DataViewRowState.CurrentRows;
                    if (IsSeniorCitizen(mToPeriod) || Convert.ToBoolean(SpouseSrCitizen))
                    {
                        if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                            dt3 = Math.Min(Conversion.Val(objUserSetup.E80D) + 25000, dt1);
                        else
                            dt3 = Math.Min(Conversion.Val(objUserSetup.E80D) + 5000, dt1);
                    }
                    else
                    {
                        dt3 = Math.Min(Conversion.Val(objUserSetup.E80D), dt1);
                    }
                    
                    if (Add80d == "1" || Add80DSSR == "1")
                    {
                        if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                            dt3 = dt3 + Math.Min(Conversion.Val(objUserSetup.E80D) + 25000, dt2);
                        else
                            dt3 = dt3 + Math.Min(Conversion.Val(objUserSetup.E80D) + 5000, dt2);
                    }
                    else
                    {
                        dt3 = dt3 + Math.Min(Conversion.Val(objUserSetup.E80D), dt2);
                    }
                    // This row supplies only the name and amount, so its Type column is left at
                    // its default.
                    dvReim.Table.Rows.Add(new object[] { "80D", dt3 });
                }
                else
                {
                    if (IsSeniorCitizen(mToPeriod) && Add80d == "1")
                        dvReim.Table.Rows.Add(new object[] { "80D", Math.Min(Conversion.Val(objUserSetup.E80D) + 25000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks" });
                    else if (Add80d == "1")
                        dvReim.Table.Rows.Add(new object[] { "80D", Math.Min(Conversion.Val(objUserSetup.E80D) + 20000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks" });
                    else if (Add80d1 == "1")
                        dvReim.Table.Rows.Add(new object[] { "80D", Math.Min(Conversion.Val(objUserSetup.E80D) + 15000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks" });
                    else if (IsSeniorCitizen(mToPeriod))
                        dvReim.Table.Rows.Add(new object[] { "80D", Math.Min(Conversion.Val(objUserSetup.E80D) + 5000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "80D", Math.Min(Conversion.Val(objUserSetup.E80D), Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks" });
                }
                

                //80DD START
                if (Add80dd == "1")
                {
                    // With Add80dd set, a row is added only from FinYear 910, using the raised
                    // limit. Without it, a row with the base limit is always added.
                    if (Convert.ToInt32(FinYear) >= Convert.ToInt32("0910"))
                        dvReim.Table.Rows.Add(new object[] { "80DD", Math.Min(Conversion.Val(objUserSetup.E80DD) + 50000, Conversion.Val(dvPerks[dvPerks.Find("DH")]["RentAmt"] + "")), "Perks" });
                }
                else
                    dvReim.Table.Rows.Add(new object[] { "80DD", Math.Min(Conversion.Val(objUserSetup.E80DD), Conversion.Val(dvPerks[dvPerks.Find("DH")]["RentAmt"] + "")), "Perks" });
                //80DD END
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                {
                    // From 1819, seniors (or Add80d) and super seniors (or Add80DSSR) both get
                    // E80DDB plus 60000. From 1516, the raises are 20000 and 40000. Earlier years
                    // raise the limit by 20000 only for seniors or Add80d.
                    if ((IsSeniorCitizen(mToPeriod) || Add80d == "1") && !(IsSuperSeniorCitizen(mToPeriod)))
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB) + 60000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });

                    else if (IsSuperSeniorCitizen(mToPeriod)  || Add80DSSR == "1")
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB) + 60000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                }
                else if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516"))
                {
                    if ((IsSeniorCitizen(mToPeriod) || Add80d == "1") && !(IsSuperSeniorCitizen(mToPeriod)))
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB) + 20000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });

                    else if (IsSuperSeniorCitizen(mToPeriod) || Add80DSSR == "1")
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB) + 40000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                }
                else
                {
                    if (IsSeniorCitizen(mToPeriod) || Add80d == "1")
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB) + 20000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                    else
                        dvReim.Table.Rows.Add(new object[] { "80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks" });
                }
               
                // Both branches report MedicalSSR as 0.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516") && IsSuperSeniorCitizen(mToPeriod))
                    dvReim.Table.Rows.Add(new object[] { "MedicalSSR", 0, "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "MedicalSSR", 0, "Perks" });

                // Each deduction is the smaller of the user-setup limit and the matching dvPerks
                // amount. 80G and, before FinYear 1617, 80GG are reported uncapped. Handicap
                // raises the 80U limit by 50000 from 1112 and by 25000 before that.
                dvReim.Table.Rows.Add(new object[] { "80E", Math.Min(Conversion.Val(objUserSetup.E80E), Conversion.Val(dvPerks[dvPerks.Find("DE")]["RentAmt"]+ "")), "Perks" });
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                    dvReim.Table.Rows.Add(new object[] { "80U", Math.Min(Conversion.Val(objUserSetup.E80U) + Convert.ToDouble(Handicap ? 50000 : 0), Conversion.Val(dvPerks[dvPerks.Find("DU")]["RentAmt"]+ "")), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80U", Math.Min(Conversion.Val(objUserSetup.E80U) + Convert.ToDouble(Handicap ? 25000 : 0), Conversion.Val(dvPerks[dvPerks.Find("DU")]["RentAmt"]+ "")), "Perks" });
                dvReim.Table.Rows.Add(new object[] { "80G", Conversion.Val(dvPerks[dvPerks.Find("DG")]["RentAmt"]+ ""), "Perks" });
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1617"))
                    dvReim.Table.Rows.Add(new object[] { "80GG", Math.Min(Conversion.Val(objUserSetup.M80GG), Conversion.Val(dvPerks[dvPerks.Find("DR")]["RentAmt"]+ "")), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80GG", Conversion.Val(dvPerks[dvPerks.Find("DR")]["RentAmt"]+ ""), "Perks" });

                // InvestAmt starts from the "IM" amount and later has the "HP" housing-loan amount
                // added. Both are also reported as rows.
                InvestAmt = Conversion.Val(dvPerks[dvPerks.Find("IM")]["RentAmt"] + "");
                dvReim.Table.Rows.Add(new object[] { "Investment", Conversion.Val(dvPerks[dvPerks.Find("IM")]["RentAmt"]+ ""), "Perks" });
                // 80CCF is reported only for FinYear 1011 and 1112 and is 0 otherwise. 80CCG is
                // reported from 1213, 80CCD(1B) from 1516 and 80CCD2 from 1112; each is 0 before
                // its year.
                if (Convert.ToInt32(FinYear) == Convert.ToInt32("1011") || Convert.ToInt32(FinYear) == Convert.ToInt32("1112"))
                    dvReim.Table.Rows.Add(new object[] { "80CCF", Math.Min(Conversion.Val(objUserSetup.E80CCF), Conversion.Val(dvPerks[dvPerks.Find("IB")]["RentAmt"]+ "")), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80CCF", 0, "Perks" });

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1213"))
                    dvReim.Table.Rows.Add(new object[] { "80CCG", Math.Min(Conversion.Val(objUserSetup.E80CCG), Conversion.Val(dvPerks[dvPerks.Find("DQ")]["RentAmt"]+ "")), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80CCG", 0, "Perks" });

                // Besides the capped row, the raw "DT" amount is reported under its own name with
                // an empty type, so later code can see the uncapped figure.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516"))
                {
                    dvReim.Table.Rows.Add(new object[] { "80CCD(1B)", Math.Min(Conversion.Val(objUserSetup.E80CCD_1B), Conversion.Val(dvPerks[dvPerks.Find("DT")]["RentAmt"]+ "")), "Perks" });
                    dvReim.Table.Rows.Add(new object[] { "80CCD(1B)_DT", Conversion.Val(dvPerks[dvPerks.Find("DT")]["RentAmt"]+ ""), "" });
                }
                else
                {
                    dvReim.Table.Rows.Add(new object[] { "80CCD(1B)", 0, "Perks" });
                    dvReim.Table.Rows.Add(new object[] { "80CCD(1B)_DT", 0, "" });
                }

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                    dvReim.Table.Rows.Add(new object[] { "80CCD2", Conversion.Val(dvPerks[dvPerks.Find("DS")]["RentAmt"] + ""), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80CCD2", 0, "Perks" });

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1314"))
                    dvReim.Table.Rows.Add(new object[] { "80EE", Math.Min(Conversion.Val(objUserSetup.E80EE), Conversion.Val(dvPerks[dvPerks.Find("DL")]["RentAmt"] + "")), "Perks" });
                else
                    dvReim.Table.Rows.Add(new object[] { "80EE", 0, "Perks" });

                InvestAmt = InvestAmt + Conversion.Val(dvPerks[dvPerks.Find("HP")]["RentAmt"] + "");
                dvReim.Table.Rows.Add(new object[] { "HousingLoan", Conversion.Val(dvPerks[dvPerks.Find("HP")]["RentAmt"]+ ""), "Perks" });
                dvReim.Table.Rows.Add(new object[] { "80CCC", Math.Min(Conversion.Val(objUserSetup.E80CCC), Conversion.Val(dvPerks[dvPerks.Find("DC")]["RentAmt"]+ "")), "Perks" });
                // From FinYear 1920, three more capped deductions are reported. From above 1819,
                // seniors get the 80TTB row and everyone else the 80TTA row, never both.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1920"))
                {
                    dvReim.Table.Rows.Add(new object[] { "80EEA", Math.Min(Conversion.Val(objUserSetup.m80EEA), Conversion.Val(dvPerks[dvPerks.Find("DA")]["RentAmt"]+ "")), "Perks" });
                    dvReim.Table.Rows.Add(new object[] { "80EEB", Math.Min(Conversion.Val(objUserSetup.m80EEB), Conversion.Val(dvPerks[dvPerks.Find("DB")]["RentAmt"]+ "")), "Perks" });
                    dvReim.Table.Rows.Add(new object[] { "80GGC", Math.Min(Conversion.Val(objUserSetup.m80GGC), Conversion.Val(dvPerks[dvPerks.Find("DP")]["RentAmt"] + "")), "Perks" });
                }
                if (Convert.ToInt32(FinYear) > Convert.ToInt32("1819"))
                {
                    if (IsSeniorCitizen(mToPeriod))
                    {
                        dvReim.Table.Rows.Add(new object[] { "80TTB", Math.Min(Conversion.Val(objUserSetup.m80TTB), Conversion.Val(dvPerks[dvPerks.Find("DW")]["RentAmt"]+ "")), "Perks" });
                    }
                    else
                    {
                        dvReim.Table.Rows.Add(new object[] { "80TTA", Math.Min(Conversion.Val(objUserSetup.m80TTA), Conversion.Val(dvPerks[dvPerks.Find("DV")]["RentAmt"]+ "")), "Perks" });
                    }
                }

                // ProjectDeduction runs last, once every perk and exemption field for this
                // employee has been set. If it throws, the catch below discards the already-built
                // result set.
                ProjectDeduction(mEmpCode, mFromPeriod, mToPeriod);

                return mRetSet;
            }
            catch (Exception ex)
            {
                // Records the failure in GlobalFunctions and returns null. Tables already added to
                // mRetSet are dropped with it.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                mRetSet = null;
            }
            return mRetSet;
        }

    }

}
