/*
 * Computes one employee's actual taxable salary figures for a yyyymm period range and returns a
 * DataSet of three tables: per-column totals, per-month exemption rows, and named exemption, perk
 * and deduction amounts. PayslipAllow totals are offset by Suplimen arrears rows, and the month
 * rows feed an HRA exemption whose year figure depends on ReturnUserHRAExempt. Perks come from
 * expenses, loan tables and dvPerks, and many deductions take the lesser of a setup limit and the
 * declared amount. Every query reuses the shared sb, cmd1 and dsTemp, and results also land in
 * fields such as TotalFinalHRA, VehiclePerk and LoanPerk. Any exception yields null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using WebConnection;
using TorriTix;
namespace BridaFen
{
    public partial class TaxProjection :EmpInfo
    {
        #region - ActualSalary -

        /// <summary>
        /// mFromPeriod and mToPeriod are six-digit year-month integers; the month loop further down
        /// depends on that layout when it rolls month 13 into January of the next year.
        /// IntMadeOrDec picks which amount column of expenses feeds the perk step: "W" reads
        /// WebDecAmt, "D" reads decamt, and any other value reads amt. The method returns dsOut on
        /// success and null after any exception, so callers must check for null before reading
        /// tables.
        /// </summary>
        private DataSet ActualSalary_old(int mEmpCode, int mFromPeriod, int mToPeriod, string IntMadeOrDec)
        {
            // dsOut collects the tables handed back to the caller, in this order:
            // ActualTotalAllowance, MonthlyExemption and ReimExemption.
            DataSet dsOut = new DataSet();
            // dsTemp, dvActualAtten and dvMonthlyAtten are instance fields, not locals, so each
            // call replaces whatever an earlier call left in them, and members that read them
            // afterwards see this call's results.
            dsTemp = new DataSet();
            dvActualAtten = new DataView();
            DataSet ds;
            DataRow dr;
            DataView dvRevAtten = new DataView();
            DataView dvSupplimenA = new DataView();
            dvMonthlyAtten = new DataView();
            DataView dvMAllow = new DataView();
            DataView dvRevenue = new DataView();
            DataView PAllow = new DataView();
            DataView dvHouseRent = new DataView();
            int mMnthYear;
            double mAmt = 0;

            double mMonthlyExemptAmt = 0;
            double MHRA = 0;
            double MHRA1 = 0;
            double MHRAAmt = 0;
            double TotHRAAmt = 0;
            double mEx = 0;
            double mDaOn3 = 0;
            double mDaOnHra = 0;
            double NoOfFamilyMembers = 0;
            // The HRA steps below add into these two fields, so they are zeroed before any query
            // runs. AccommodationPerk and LoanPerk, by contrast, are only ever added to in this
            // method, so any value they hold on entry stays inside the final totals.
            TotalActualHRA = 0;
            TotalFinalHRA = 0;

            int j = 0;
            int k = 0;
            int l = 0;
            try
            {
                // Sums every allowance column per column definition for the whole period, keeping
                // only taxable kinds 1 and 2 and rows with Webflag=1. The grouping yields one row
                // per col_code and attribute set, and the generated sum columns are the ones later
                // read back by the name "s" followed by the row's col_code.
                sb.Remove(0, sb.Length); // clear the str builder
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

                // The text uses ? placeholders, which OLE DB binds by position, so the parameters
                // must be added in the same order as the placeholders appear; their names are only
                // labels. Every later query in this method follows the same pattern.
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
               
                // Works on a copy so that this view's table can later be added to dsOut, because a
                // DataTable may belong to only one DataSet. The filter keeps regular rows (empty
                // or null Intype), and the col_code sort fixes the row order used by the
                // positional adjustment loop below.
                dvActualAtten.Table = dsTemp.Tables[0].Copy();
                dvActualAtten.RowFilter = "Intype='' or Intype is null";
                dvActualAtten.Sort = "col_code asc";
                dvActualAtten.AllowEdit = true;
                dvActualAtten.AllowNew = true;
                dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;

                // Revenue Entries
                sb.Remove(0, sb.Length); // clear the str builder
                // Collects type 'A' supplementary amounts whose AdjustIn month lies inside the
                // period but whose PaidIn month is after mToPeriod, limited to col_codes starting
                // with 'a'. The loop below subtracts these from the period totals.
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                sb.Append(" ,Suplimen.emp_code,col_code,suplimen.AdjustIn from Suplimen,Atten,empInfo,Col_mast ");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.AdjustIn ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code and suplimen.emp_code=? ");
                sb.Append(" and suplimen.AdjustIn >= ? and suplimen.AdjustIn <= ? ");
                sb.Append(" and suplimen.SupType='A'  and suplimen.PaidIn >? And atten.webflag=1  ");
                // Database type 3 needs substr instead of left for the first-character test;
                // everything else in the query text is shared.
                if (BraneBex.GDatabaseType != 3)
                {
                    sb.Append("  and left(col_code,1)='a'");
                }
                else
                {
                    sb.Append("  and substr(col_code,1,1)='a'");
                }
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
                    // When any rows came back, a copy of the first result row is appended with its
                    // col_code set to "New_basic". Every column is copied by position first, then
                    // col_code is overwritten, so the new row carries the first row's sums under
                    // the basic-pay code.
                    dr = dsTemp.Tables[0].NewRow();
                    for (j = 0; j < dsTemp.Tables[0].Columns.Count; j++)
                    {
                        dr[j] = dsTemp.Tables[0].Rows[0][j];
                    }
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvRevAtten.Table = dsTemp.Tables[0].Copy();

                // Revenue Entries..
                sb.Remove(0, sb.Length); // clear the str builder
                // Collects type 'A' supplementary amounts paid inside the period (PaidIn within
                // range) for months before it (AdjustIn earlier than mFromPeriod). The loop below
                // adds these onto the period totals.
                sb.Append(" Select sum(Suplimen.new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "Suplimen", "s", true, 1));
                sb.Append(" ,Suplimen.emp_code,col_code, suplimen.PaidIn from Suplimen,Atten,empInfo,Col_mast");
                sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
                sb.Append(" And Atten.Emp_code=Suplimen.Emp_code ");
                sb.Append(" And Atten.mnth_year=Suplimen.PaidIn ");
                sb.Append(" and EmpInfo.gr_code=col_mast.gr_code ");
                sb.Append(" and suplimen.emp_code= ? and atten.Webflag=1 ");
                if (BraneBex.GDatabaseType != 3)
                {
                    sb.Append("  and left(col_code,1)='a'");
                }
                else
                {
                    sb.Append("  and substr(col_code,1,1)='a'");
                }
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
                // AdjIn takes mFromPeriod, so only arrears for months before the period start
                // count here; arrears for months inside the period already appear in PayslipAllow.
                cmd1.Parameters["@AdjIn"].Value = mFromPeriod;

                dsTemp.Tables.Clear();
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    dr = dsTemp.Tables[0].NewRow();
                    for (j = 0; j < dsTemp.Tables[0].Columns.Count; j++)
                    {
                        dr[j] = dsTemp.Tables[0].Rows[0][j];
                    }
                    dr["col_code"] = "New_basic";
                    dsTemp.Tables[0].Rows.Add(dr);
                }
                dvSupplimenA.Table = dsTemp.Tables[0].Copy();

                // Now Modify Actual Attendance
                for (j = 0; j < dvActualAtten.Count; j++)
                {
                    // Rows are paired by position j and not matched by col_code, and only the
                    // first GSpinePayColNo+1 columns (sNew_Basic and then the generated sums) are
                    // touched. Both supplementary queries must therefore list their sum columns in
                    // the same order as the PayslipAllow query.
                    if (dvRevAtten.Count > 0 || dvSupplimenA.Count > 0)
                    {
                        for (k = 0; k < BraneBex.GSpinePayColNo + 1; k++)
                        {
                            if (dvRevAtten.Count > 0 && j < dvRevAtten.Count)
                            {
                                // The + "" turns DBNull into an empty string, which Conversion.Val
                                // reads as 0, so missing amounts count as zero instead of
                                // throwing. The j < Count guard skips rows that have no partner in
                                // the supplementary result.
                                dvActualAtten[j][k] = Conversion.Val(dvActualAtten[j][k] + "") - Conversion.Val(dvRevAtten[j][k] + "");
                            }
                            if (dvSupplimenA.Count > 0 && j < dvSupplimenA.Count)
                            {
                                dvActualAtten[j][k] = Conversion.Val(dvActualAtten[j][k] + "") + Conversion.Val(dvSupplimenA[j][k] + "");
                            }
                        }
                    }

                    // A loan_part of 10 marks a column that is added to the basic-pay base used by
                    // the HRA and salary totals below. BasicCode is a comma-delimited list;
                    // wrapping col_code in commas prevents a partial match, e.g. "a1" inside
                    // ",a12,". Convert.ToByte throws on a null loan_part, and the catch then turns
                    // the whole result into null.
                    if (Convert.ToByte(dvActualAtten[j]["loan_part"]) == 10)
                    {
                        if (BasicCode.Contains("," + dvActualAtten[j]["col_code"].ToString() + ",") == false)
                        {
                            BasicCode = BasicCode + dvActualAtten[j]["col_code"].ToString() + ",";
                        }
                    }
                }
                // Here Delete Actual Attendance Row with Srev Blank..
                dvActualAtten.RowFilter = "";
                // With the row filter cleared just above, the view now also covers the A and P
                // rows, so the next loop can see and delete them. The col_code sort stays in place
                // for the merge pass that follows.
                dvActualAtten.Sort = "col_code asc";
                dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;
                
                // Adds the result columns to the copied table. Only ActualAmt is filled in this
                // method; the other five are added so the returned table always has them.
                dvActualAtten.Table.Columns.Add("ActualAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ActualExemptAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("SalAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ProjAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("ProjExemptAmt", Type.GetType("System.Double"));
                dvActualAtten.Table.Columns.Add("TotalAllowance", Type.GetType("System.Double"));
                j = 0;
                TotalActualHRAForYrly = 0;
                // The loop bound comes from the unfiltered view, while rows are addressed through
                // Table.Rows. After a RemoveAt, j stays where it is because the next row has moved
                // into that index; j advances only when a row is kept.
                while (j < dvActualAtten.Count)
                {
                    // ColName is a shared field. Prefixing "s" selects the row's own sum column,
                    // e.g. col_code "a03" reads column "sa03".
                    ColName = "s" + dvActualAtten.Table.Rows[j]["col_code"];
                    dvActualAtten.Table.Rows[j]["ActualAmt"] = Conversion.Val(dvActualAtten.Table.Rows[j][ColName].ToString());

                    // Adds up the HRA column over regular rows for the yearly HRA calculation,
                    // comparing names in upper case so case differences between col_code and
                    // objGrade.Hra don't matter.
                    if (ColName.ToUpper() == ("s" + objGrade.Hra).ToUpper() && dvActualAtten.Table.Rows[j]["InType"].ToString() == "")
                    {
                        TotalActualHRAForYrly = TotalActualHRAForYrly + Conversion.Val(dvActualAtten.Table.Rows[j][ColName] + "");
                    }

                    // Drops the A and P rows, and also any row whose own column totals zero.
                    // Example: a row with col_code "a05" and sa05 = 0 is removed, even if other
                    // sum columns on that row are non-zero.
                    if (dvActualAtten.Table.Rows[j]["InType"].ToString() == "A" ||
                        dvActualAtten.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dvActualAtten.Table.Rows.RemoveAt(j);
                    }
                    else if (Conversion.Val(dvActualAtten.Table.Rows[j]["ActualAmt"] + "") == 0)
                    {
                        dvActualAtten.Table.Rows.RemoveAt(j);
                    }
                    else
                    {
                        j = j + 1;
                    }
                }

                // Merges consecutive rows sharing a col_code (the view is sorted by it) into the
                // first row of each group, at index k. Example: rows a01 100, a01 50, a02 30
                // become a01 150 and a02 30. Removing row j moves the next row into index j, so j
                // advances only when a new col_code starts. Since l is 1 or more after the first
                // row, every duplicate is merged.
                j = 0;
                ColName = "";
                k = 0;
                l = 0;
                while (j < dvActualAtten.Count)
                {
                    if (ColName == dvActualAtten[j]["col_code"].ToString() && ColName != "")
                    {
                        if (l > 0)
                        {
                            dvActualAtten[k]["ActualAmt"] = Conversion.Val(dvActualAtten[k]["ActualAmt"] + "") + Conversion.Val(dvActualAtten[j]["ActualAmt"] + "");
                            dvActualAtten.Table.Rows.Remove(dvActualAtten[j].Row);
                            l = 1;
                        }
                    }
                    else
                    {
                        ColName = dvActualAtten[j]["col_code"].ToString();
                        k = j;
                        j++;
                        l = l + 1;
                    }
                }

                // The table is a copy that belongs to no other DataSet, which is why it can be
                // attached to dsOut directly.
                dvActualAtten.Table.TableName = "ActualTotalAllowance";

                dsOut.Tables.Add(dvActualAtten.Table);

                // Fetches the same totals again, grouped additionally by SalYear, so there is one
                // row per column per month. Rows with suptype 'S' are excluded.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        {
                            sb.Remove(0, sb.Length); // clear the str builder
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
                        }
                    case 3:
                        {
                            sb.Remove(0, sb.Length); // clear the str builder
                            sb.Append(" Select sum(new_basic) as sNew_Basic,");
                            sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                            sb.Append(" ,PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,PayslipAllow.Intype,");
                            sb.Append(" f_slab,slip,loan_part,taxable,tax_percent,round_to,ex_limit,LoanInt,ActualBasis,");
                            sb.Append(" AccountCode,OppAccountCode,PayslipAllow.P_day ");
                            sb.Append(" from PayslipAllow ");
                            sb.Append(" Where PayslipAllow.emp_code=? and PayslipAllow.SalYear>=? ");
                            // In SQL a NULL suptype fails the <> 'S' test, so database type 3 adds
                            // an explicit IS NULL check to keep rows without a suptype; for types
                            // 1, 2 and 4 those rows drop out.
                            sb.Append(" and PayslipAllow.SalYear<=? and ( taxable=1 or taxable=2) and ( suptype <>'S' or suptype is null) and Webflag=1 ");
                            sb.Append(" group by PayslipAllow.emp_code,PayslipAllow.SalYear,col_code,col_name,");
                            sb.Append(" PayslipAllow.Intype,f_slab,slip,loan_part,taxable,tax_percent,round_to,");
                            sb.Append(" ex_limit,LoanInt,ActualBasis,AccountCode,OppAccountCode,P_day ");
                            break;
                        }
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

                // Four independent copies of the monthly result are made so that each view can
                // carry its own filter and added columns. PAllow and dvMonthlyAtten are later
                // removed from and sorted in step, so index j refers to the same row in both.
                PAllow.Table = dsTemp.Tables[0].Copy();
                PAllow.AllowEdit = true;
                PAllow.AllowNew = true;
                PAllow.Sort = "col_code asc";
                
                dvMonthlyAtten.Table = dsTemp.Tables[0].Copy();
                dvMonthlyAtten.AllowEdit = true;
                dvMonthlyAtten.AllowNew = true;
                dvMonthlyAtten.Sort = "col_code asc";

                dvMAllow.Table = dsTemp.Tables[0].Copy();
                dvMAllow.AllowEdit = true;
                dvMAllow.Sort = "col_code asc";

                dvRevenue.Table = dsTemp.Tables[0].Copy();
                dvRevenue.AllowEdit = true;
                dvRevenue.Sort = "col_code asc";

                // MonthlyAmt, MonthlyExemptAmt and HRAExempt hold the per-month results. AttenAmt
                // keeps the unadjusted amount, which PAllow also stores and which later serves as
                // the ceiling for the exemption.
                dvMonthlyAtten.Table.Columns.Add("MonthlyAmt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("MonthlyExemptAmt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("HRAExempt", Type.GetType("System.Double"));
                dvMonthlyAtten.Table.Columns.Add("AttenAmt", Type.GetType("System.Double"));
                PAllow.Table.Columns.Add("AttenAmt", Type.GetType("System.Double"));
                PAllow.Table.Columns.Add("MonthlyAmt", Type.GetType("System.Double"));

                j = 0;

                // Walks the period one month at a time, e.g. 202404 through 202503, filtering each
                // view to that month's rows.
                mMnthYear = mFromPeriod;
                while (mMnthYear <= mToPeriod)
                {
                    PAllow.RowFilter = "";
                    dvMonthlyAtten.RowFilter = "";
                    dvRevenue.RowFilter = "";
                    dvMAllow.RowFilter = "";

                    // PAllow and dvMonthlyAtten get identical filters and the same col_code sort,
                    // so both views list the same rows at the same indexes inside this loop.
                    PAllow.RowFilter = "(Intype='' or Intype is null) and SalYear=" + mMnthYear;
                    PAllow.RowStateFilter = DataViewRowState.CurrentRows;
                    dvMonthlyAtten.RowFilter = "(Intype='' or Intype is null) and SalYear=" + mMnthYear;
                    dvMonthlyAtten.RowStateFilter = DataViewRowState.CurrentRows;
                    dvRevenue.RowFilter = "Intype='A'" + "and SalYear=" + mMnthYear;
                    dvRevenue.RowStateFilter = DataViewRowState.CurrentRows;
                    dvMAllow.RowFilter = "Intype='P'" + "and SalYear=" + mMnthYear;
                    dvMAllow.RowStateFilter = DataViewRowState.CurrentRows;

                    for (j = 0; j < dvMonthlyAtten.Count; j++)
                    {
                        ColName = "s" + dvMonthlyAtten[j]["col_code"];
                        // AttenAmt is captured before the arrears adjustment below, so it keeps
                        // the amount as recorded for that month.
                        dvMonthlyAtten[j]["AttenAmt"] = Conversion.Val(dvMonthlyAtten[j][ColName].ToString());
                        PAllow[j]["AttenAmt"] = Conversion.Val(dvMonthlyAtten[j][ColName].ToString());
                        for (l = 0; l < BraneBex.GSpinePayColNo + 1; l++)
                        {
                            // Only the first row of each supplementary result is used here. A
                            // month equal to that row's AdjustIn loses the arrears, and a month
                            // equal to that row's PaidIn gains them, column by column across the
                            // leading sum columns.
                            if (dvRevAtten.Count > 0 && Conversion.Val(dvMonthlyAtten[j]["salYear"] + "") ==
                                Conversion.Val(dvRevAtten[0]["AdjustIn"] + ""))
                            {
                                dvMonthlyAtten[j][l] = Conversion.Val(dvMonthlyAtten[j][l] + "") -
                                Conversion.Val(dvRevAtten[0][l] + "");
                            }
                            if (dvSupplimenA.Count > 0 && Conversion.Val(dvMonthlyAtten[j]["salYear"] + "") ==
                                Conversion.Val(dvSupplimenA[0]["PaidIn"] + ""))
                            {
                                dvMonthlyAtten[j][l] = Conversion.Val(dvMonthlyAtten[j][l] + "") +
                                Conversion.Val(dvSupplimenA[0][l] + "");
                            }
                        }
                    }
                    // Steps to the next month; when the month digits pass 12 they roll over, e.g.
                    // 202412 becomes 202413, is detected as month 13, and is rebuilt as 202501.
                    mMnthYear = mMnthYear + 1;

                    // Further Offsetting
                    if (Convert.ToInt32(mMnthYear.ToString().Substring(4, 2)) > 12)
                    {
                        mMnthYear = Convert.ToInt32(Convert.ToString(Convert.ToInt32(mMnthYear.ToString().Substring(0, 4)) + 1) + "01");
                    }
                }
                // Filters return to all months for regular rows, so the following pass and the
                // exemption loop see the whole period.
                PAllow.RowFilter = "Intype='' or Intype is null";
                PAllow.RowStateFilter = DataViewRowState.CurrentRows;
                dvMonthlyAtten.RowFilter = "Intype='' or Intype is null";
                dvRevenue.RowFilter = "Intype='A'";
                dvRevenue.RowStateFilter = DataViewRowState.CurrentRows;
                dvMAllow.RowFilter = "Intype='P'";
                dvMAllow.RowStateFilter = DataViewRowState.CurrentRows;
                j = 0;

                // Fills MonthlyAmt from each row's own sum column and removes A and P rows from
                // both copies at the same index. This keeps dvMonthlyAtten and PAllow aligned row
                // for row, which the exemption loop depends on when it reads PAllow[j].
                while (j < dvMonthlyAtten.Count)
                {
                    ColName = "s" + dvMonthlyAtten.Table.Rows[j]["col_code"];
                    dvMonthlyAtten.Table.Rows[j]["MonthlyAmt"] = Conversion.Val(dvMonthlyAtten.Table.Rows[j][ColName].ToString());
                    PAllow.Table.Rows[j]["MonthlyAmt"] = Conversion.Val(dvMonthlyAtten.Table.Rows[j][ColName].ToString());
                    if (dvMonthlyAtten.Table.Rows[j]["InType"].ToString() == "A" ||
                        dvMonthlyAtten.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dvMonthlyAtten.Table.Rows.RemoveAt(j);
                        PAllow.Table.Rows.RemoveAt(j);
                    }
                    else
                    {
                        j = j + 1;
                    }
                }
                // Here Getting House Rent Entry..
                ds = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, true);
                // Rent entries for the whole financial year are copied into dvHouseRent. The loop
                // below reads their mnths, RentAmt and stayingin columns, matching each row to a
                // month.
                dvHouseRent.Table = ds.Tables[0].Copy();

                // Compute Total Basic
                dvMonthlyAtten.Sort = "SalYear,Col_code asc";
                // Both views are re-sorted by SalYear and then col_code, so PAllow[j] keeps
                // matching dvMonthlyAtten[j] and rows go through in month order.
                PAllow.Sort = "SalYear,Col_code asc";
                PAllow.RowStateFilter = DataViewRowState.CurrentRows;

                // TotalActualHRA is zeroed again because this loop adds each month's HRA figure
                // into it.
                TotalActualHRA = 0;
                for (j = 0; j < dvMonthlyAtten.Count; j++)
                {
                    // Compute Monthly Exempt Amount
                    if (Reimbursement && ((dvMonthlyAtten[j]["f_slab"].ToString() == "R" || dvMonthlyAtten[j]["f_slab"].ToString() == "XR") || dvMonthlyAtten[j]["f_slab"].ToString() == "F1"))
                    {
                    }
                    else
                    {
                        // Reimbursement rows with f_slab R, XR or F1 skip these rules. Otherwise a
                        // positive ex_limit sets the exemption by loan_part: 2 means a per-child
                        // amount, 6 means an annual limit spread over 12 months, and anything else
                        // means ex_limit as a monthly amount. Without an ex_limit, tax_percent
                        // decides the exemption instead.
                        if (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") > 0)
                        {
                            if (Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) != 2 && Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) != 6)
                            {
                                // An ex_limit equal to conveyanceAmt or 19200 is replaced by the
                                // conveyance figure, which is conveyanceHandicap when Handicap is
                                // set and conveyanceAmt otherwise.
                                if (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") != conveyanceAmt && Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") != 19200)
                                {
                                    dvMonthlyAtten[j]["MonthlyExemptAmt"] = System.Convert.ToSingle(dvMonthlyAtten[j]["ex_limit"]);
                                }
                                else
                                {
                                    if (Handicap)
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = conveyanceHandicap;
                                    }
                                    else
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = conveyanceAmt;
                                    }
                                }

                                // Re-stores the value as a plain double read back through
                                // Conversion.Val, so the value from the float conversion above
                                // lands in the column as a number.
                                dvMonthlyAtten[j]["MonthlyExemptAmt"] = Convert.ToDouble(Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"]) + "");
                            }
                            else if (Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) != 2 && Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) == 6)
                            {
                                // For loan_part 6 the annual figure is divided by 12. Example:
                                // ex_limit 24000 gives 2000 a month.
                                if (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") == conveyanceAmt ||
                                    Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") == 19200)
                                {
                                    if (Handicap)
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = conveyanceHandicap / 12;
                                    }
                                    else
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = conveyanceAmt / 12;
                                    }
                                }
                                else
                                {
                                    dvMonthlyAtten[j]["MonthlyExemptAmt"] = (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "")) / 12;
                                }

                                dvMonthlyAtten[j]["MonthlyExemptAmt"] = Convert.ToDouble(Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"]) + "");

                                // From the current financial year on, the joining and leaving
                                // months are prorated by days present. Example: 2000 for a 30-day
                                // month with 15 days present gives 2000 / 30 * 15 = 1000.
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32(CurrentFinYr))
                                {
                                    if (IsNewJoinee && mMonthOfJoin == Convert.ToInt32(dvMonthlyAtten[j]["SalYear"]))
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") / mTotDaysinFirstMonth *
                                        mDaysPresentInFirstMonth;
                                    }
                                    if (IsLeaving && mMonthOfLeft == Convert.ToInt32(dvMonthlyAtten[j]["SalYear"]))
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") / mTotDaysinLastMonth *
                                        mDaysPresentInLastMonth;
                                    }
                                }
                            }
                            else
                            {
                                // For loan_part 2, ex_limit counts once per child and twice per
                                // child in hostel, spread over 12 months. Example: ex_limit 1200,
                                // NoOfChild 2 and NoOfChildInHostel 1 give 1200*2/12 + 1200*1*2/12
                                // = 200 + 200 = 400.
                                dvMonthlyAtten[j]["MonthlyExemptAmt"] = (Convert.ToSingle(dvMonthlyAtten[j]["ex_limit"]) * NoOfChild) / 12;
                                dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "")
                                + ((Convert.ToSingle(dvMonthlyAtten[j]["ex_limit"]) * NoOfChildInHostel * 2) / 12);
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32(CurrentFinYr))
                                {
                                    if (IsNewJoinee && mMonthOfJoin == Convert.ToInt32(dvMonthlyAtten[j]["SalYear"]))
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") / mTotDaysinFirstMonth *
                                        mDaysPresentInFirstMonth;
                                    }
                                    if (IsLeaving && mMonthOfLeft == Convert.ToInt32(dvMonthlyAtten[j]["SalYear"]))
                                    {
                                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") / mTotDaysinLastMonth *
                                        mDaysPresentInLastMonth;
                                    }
                                }
                            }
                            // FinYear goes through Convert.ToInt32, so these string literals
                            // compare as numbers; "1819" is 1819 and "0910" is 910. From 1819 on,
                            // rows with ex_limit 19200 or 15000 get no exemption.
                            if (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") == 19200)
                            {
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                                {
                                    dvMonthlyAtten[j]["MonthlyExemptAmt"] = 0;
                                }
                            }
                            if (Conversion.Val(dvMonthlyAtten[j]["ex_limit"] + "") == 15000)
                            {
                                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                                {
                                    dvMonthlyAtten[j]["MonthlyExemptAmt"] = 0;
                                }
                            }
                        }
                        else if (Convert.ToInt32(dvMonthlyAtten[j]["tax_percent"]) > 0 && Convert.ToInt32(dvMonthlyAtten[j]["tax_percent"]) != 100)
                        {
                            // For a partly taxable column, the exempt share is MonthlyAmt times
                            // the untaxed percentage, rounded to two decimals as text that the
                            // Double column converts back. Example: MonthlyAmt 1000 with
                            // tax_percent 60 gives 400.00. Rows with tax_percent 0 or 100 get
                            // nothing here.
                            dvMonthlyAtten[j]["MonthlyExemptAmt"] = string.Format("{0:0.00}", (Conversion.Val(dvMonthlyAtten[j]["MonthlyAmt"] + "") * (100 - Convert.ToSingle(dvMonthlyAtten[j]["tax_percent"])) / 100));
                        }
                    }

                    // A positive exemption on a loan_part other than 2 or 6 is replaced by the
                    // whole MonthlyAmt of the row. For loan_part 2 or 6, or when no exemption was
                    // set (a null cell reads as 0), the figure is capped by the unadjusted
                    // AttenAmt from PAllow.
                    if (Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") > 0 && Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) != 2 && Convert.ToInt16(dvMonthlyAtten[j]["loan_part"]) != 6)
                    {
                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(dvMonthlyAtten[j]["MonthlyAmt"] + "");
                    }
                    else
                    {
                        if (Conversion.Val(PAllow[j]["AttenAmt"] + "") > 0)
                        {
                            // Takes the lesser of AttenAmt and the computed exemption. Example:
                            // AttenAmt 800 and exemption 2000 give 800. When AttenAmt is 0 or
                            // less, the exemption becomes 0.
                            dvMonthlyAtten[j]["MonthlyExemptAmt"] = Conversion.Val(PAllow[j]["AttenAmt"] + "") -
                            Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "") < 0 ? Conversion.Val(PAllow[j]["AttenAmt"] + "") :
                                Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"] + "");
                        }
                        else
                        {
                            dvMonthlyAtten[j]["MonthlyExemptAmt"] = 0;
                        }
                    }
                    
                    // mDaOn3 builds a period-wide salary base from basic pay, the grade's DA
                    // column and the BasicCode columns. The yearly HRA branch further down uses
                    // it. The basic column is read as "sNew_basic"; DataRow lookups fall back to a
                    // case-insensitive match, so this finds sNew_Basic.
                    if (dvMonthlyAtten[j]["col_code"].ToString() == "new_basic")
                    {
                        mDaOn3 = mDaOn3 + Conversion.Val(dvMonthlyAtten[j]["sNew_basic"] + "");
                    }
                    if (dvMonthlyAtten[j]["col_code"].ToString() == objGrade.DA)
                    {
                        mDaOn3 = mDaOn3 + Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.DA] + "");
                    }
                    if (BasicCode != ",")
                    {
                        if (BasicCode.Contains("," + dvMonthlyAtten[j]["col_code"].ToString() + ",") == true)
                        {
                            mDaOn3 = mDaOn3 + Conversion.Val(dvMonthlyAtten[j]["s" + dvMonthlyAtten[j]["col_code"].ToString()] + "");
                        }
                    }
                    // Catches loan_part 10 columns not already counted through new_basic, DA or
                    // BasicCode, so no column is added twice.
                    if (Convert.ToInt32(dvMonthlyAtten[j]["loan_part"]) == 10 && (dvMonthlyAtten[j]["col_code"].ToString() != "new_basic" && dvMonthlyAtten[j]["col_code"].ToString() != objGrade.DA && BasicCode.Contains("," + dvMonthlyAtten[j]["col_code"].ToString() + ",") == false))
                    {
                        mDaOn3 = mDaOn3 + Conversion.Val(dvMonthlyAtten[j]["s" + dvMonthlyAtten[j]["col_code"].ToString()] + "");
                    }

                    // HRA rows with a positive HRA amount get a rent-based exemption. mDaOnHra is
                    // that month's basic plus DA, plus each BasicCode column when BasicCode holds
                    // any codes.
                    if (Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.Hra] + "") > 0 && dvMonthlyAtten[j]["col_code"].ToString() == objGrade.Hra)
                    {
                        if (BasicCode != ",")
                        {
                            mDaOnHra = Conversion.Val(dvMonthlyAtten[j]["sNew_basic"] + "") + Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.DA] + "");
                            string[] cc = BasicCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int bb = 0; bb < cc.Length; bb++)
                            {
                                mDaOnHra = mDaOnHra + Conversion.Val(dvMonthlyAtten[j]["s" + cc[bb]] + "");
                            }
                        }
                        else
                        {
                            mDaOnHra = Conversion.Val(dvMonthlyAtten[j]["sNew_basic"] + "") +
                            Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.DA] + "");
                        }
                        // Picks the rent entry for this row's month from the month digits of
                        // SalYear, e.g. 202405 gives the filter mnths=05.
                        dvHouseRent.RowFilter = "mnths=" + dvMonthlyAtten[j]["SalYear"].ToString().Substring(4, 2);
                        dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                        MHRA = 0;
                        MHRA1 = 0;
                        MHRAAmt = 0;
                        if (dvHouseRent.Count > 0)
                        {
                            TotHRAAmt = TotHRAAmt + Conversion.Val(dvHouseRent[0]["RentAmt"] + "");
                            // The rent excess is rent minus 10% of the month's salary base,
                            // floored at 0. MHRA1 is 50% of the base when stayingin is "M" and 40%
                            // otherwise. mEx accumulates the base over every month that has rent,
                            // for the year-level formulas below.
                            MHRA = Conversion.Val(dvHouseRent[0]["RentAmt"] + "") - (0.1 * mDaOnHra);
                            if (MHRA <= 0)
                            {
                                MHRA = 0;
                            }

                            if (dvHouseRent[0]["stayingin"].ToString() == "M")
                            {
                                MHRA1 = 0.5 * mDaOnHra;
                            }
                            else
                            {
                                MHRA1 = 0.4 * mDaOnHra;
                            }
                            MHRAAmt = Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.Hra] + "");
                            mEx = mEx + mDaOnHra;
                        }
                        dvMonthlyAtten.RowStateFilter = DataViewRowState.CurrentRows;

                        // The exemption is the least of HRA received, rent excess and the
                        // percentage limit. Example: base 20000, HRA 8000, rent 7000, stayingin
                        // "M" give 5000, 10000 and 8000, so 5000. Without a rent entry all three
                        // stay 0 and the exemption is 0.
                        if (MHRA >= 0 && MHRA <= MHRAAmt)
                        {
                            MHRAAmt = MHRA;
                        }
                        if (MHRA1 >= 0 && MHRA1 <= MHRAAmt)
                        {
                            MHRAAmt = MHRA1;
                        }
                        dvMonthlyAtten[j]["MonthlyExemptAmt"] = MHRAAmt;
                        dvMonthlyAtten[j]["HRAExempt"] = MHRAAmt;

                        // Mode 2 adds the computed exemption to TotalActualHRA. Other modes add
                        // the HRA actually received, but only in months that have a rent entry.
                        if (ReturnUserHRAExempt == 2)
                        {
                            TotalActualHRA = TotalActualHRA + MHRAAmt;
                        }
                        else
                        {
                            if (dvHouseRent.Count > 0)
                            {
                                TotalActualHRA = TotalActualHRA + Conversion.Val(dvMonthlyAtten[j]["s" + objGrade.Hra] + "");
                            }
                        }
                        NoOfFamilyMembers = NoOfFamilyMembers + MHRAAmt;
                        // HRALastSalary ends as the salary base of the last HRA row in SalYear
                        // order. Mode 2 below uses it as the monthly base when ProjLastSalary is
                        // set.
                        HRALastSalary = mDaOnHra;
                        mDaOnHra = 0;
                    }

                }

                if (ReturnUserHRAExempt == 0)
                {
                    ColName = "col_code='New_basic' or col_code='" + objGrade.DA + "'";
                    if (BasicCode != ",")
                    {
                        string[] AA = BasicCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int BB = 0; BB < AA.Length; BB++)
                        {
                            ColName = ColName + " or col_code='" + AA[BB] + "'";
                        }
                    }
                    dvSupplimenA.RowFilter = ColName;
                    dvSupplimenA.RowStateFilter = DataViewRowState.CurrentRows;
                }

                // ReturnUserHRAExempt chooses the yearly HRA method. Mode 1 recomputes the
                // least-of-three rule over actual plus projected months. Mode 2 adds a per-entry
                // projection onto the months already computed. Any other value applies the rule
                // once to yearly totals taken from dvPerks.
                if (ReturnUserHRAExempt == 1 || ReturnUserHRAExempt == 2)
                {
                    if (ReturnUserHRAExempt == 1)
                    {
                        ds.Tables.Clear();
                        // Mode 1 loads rent entries from LastProcessedDate to FinEndDate. Each
                        // entry adds its rent, one BaseProjHRA and one BaseProjHRASalary, and the
                        // last entry's stayingin decides the percentage.
                        ds = ReturnHouseRentEntries(mEmpCode, LastProcessedDate, FinEndDate, true);
                        dvHouseRent.Table = ds.Tables[0].Copy();
                        if (dvHouseRent.Count > 0)
                        {
                            TotalFinalHRA = 0;
                            MHRAAmt = 0;
                            MHRA = 0;
                            MHRA1 = 0;
                            for (int hr = 0; hr < dvHouseRent.Count; hr++)
                            {
                                StayingIn = dvHouseRent[hr]["stayingin"].ToString();
                                MHRAAmt = MHRAAmt + Conversion.Val(dvHouseRent[hr]["RentAmt"] + "");
                                if (ProjLastSalary && SalaryMonth != 12)
                                {
                                    TotalFinalHRA = TotalFinalHRA + BaseProjHRA;
                                    MHRA1 = MHRA1 + BaseProjHRASalary;
                                }
                                else
                                {
                                    TotalFinalHRA = TotalFinalHRA + BaseProjHRA;
                                    MHRA1 = MHRA1 + BaseProjHRASalary;
                                }
                            }

                            // Example: TotalActualHRA 40000, two entries with rent 7000,
                            // BaseProjHRA 8000 and BaseProjHRASalary 20000, TotHRAAmt 35000, mEx
                            // 100000, stayingin "N". This gives HRA 56000, rent excess 35000 +
                            // 14000 - 0.1 * 140000 = 35000, and limit 0.4 * 140000 = 56000, so
                            // TotalFinalHRA is 35000.
                            TotalFinalHRA = TotalActualHRA + TotalFinalHRA;
                            MHRAAmt = TotHRAAmt + MHRAAmt - ((mEx + MHRA1) * 0.1);
                            if (StayingIn == "M")
                            {
                                MHRA1 = 0.5 * (mEx + MHRA1);
                            }
                            else
                            {
                                MHRA1 = 0.4 * (mEx + MHRA1);
                            }
                            if (MHRAAmt < 0)
                            {
                                MHRAAmt = 0;
                            }

                            if (MHRAAmt >= 0 && MHRAAmt <= TotalFinalHRA)
                            {
                                TotalFinalHRA = MHRAAmt;
                            }
                            if (MHRA1 >= 0 && MHRA1 <= TotalFinalHRA)
                            {
                                TotalFinalHRA = MHRA1;
                            }
                        }
                        else
                        {
                            TotalFinalHRA = 0;
                            MHRAAmt = 0;
                            MHRA = 0;
                            MHRA1 = 0;
                            ds.Tables.Clear();
                            // With no entries after LastProcessedDate, the whole year's entries
                            // are loaded again with the last argument false. The rule then runs on
                            // actual figures only: TotalActualHRA, TotHRAAmt less 10% of mEx, and
                            // 50% or 40% of mEx taken from the first entry's stayingin.
                            ds = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, false);
                            dvHouseRent.Table = ds.Tables[0].Copy();
                            if (dvHouseRent.Count > 0)
                            {
                                StayingIn = dvHouseRent[0]["stayingin"].ToString();
                                TotalFinalHRA = TotalActualHRA + TotalFinalHRA;
                                MHRAAmt = TotHRAAmt + MHRAAmt - ((mEx + MHRA1) * 0.1);
                                if (StayingIn == "M")
                                {
                                    MHRA1 = 0.5 * (mEx);
                                }
                                else
                                {
                                    MHRA1 = 0.4 * (mEx);
                                }
                                if (MHRAAmt < 0)
                                {
                                    MHRAAmt = 0;
                                }

                                if (MHRAAmt >= 0 && MHRAAmt <= TotalFinalHRA)
                                {
                                    TotalFinalHRA = MHRAAmt;
                                }
                                if (MHRA1 >= 0 && MHRA1 <= TotalFinalHRA)
                                {
                                    TotalFinalHRA = MHRA1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Mode 2 starts from zero and sums one capped figure per rent entry from
                        // LastProcessedDate to FinEndDate. mEx is cleared so the actual-months
                        // base plays no part here.
                        TotalFinalHRA = 0;
                        MHRAAmt = 0;
                        MHRA = 0;
                        MHRA1 = 0;
                        mEx = 0;
                        ds.Tables.Clear();
                        ds = ReturnHouseRentEntries(mEmpCode, LastProcessedDate, FinEndDate, false);
                        dvHouseRent.Table = ds.Tables[0].Copy();
                        TotalFinalHRA = 0;
                        if (dvHouseRent.Count > 0)
                        {
                            for (int hr = 0; hr < dvHouseRent.Count; hr++)
                            {
                                StayingIn = dvHouseRent[hr]["stayingin"].ToString();
                                // The monthly salary base is HRALastSalary when ProjLastSalary is
                                // set, else ProjHRASalary spread over SalaryMonth. Example:
                                // ProjHRASalary 120000 over 6 months gives 20000, so rent 7000
                                // leaves an excess of 5000.
                                MHRAAmt = Conversion.Val(dvHouseRent[hr]["RentAmt"] + "") - ((ProjLastSalary) ? HRALastSalary * 0.1 : (ProjHRASalary / SalaryMonth * 0.1));
                                if (MHRAAmt < 0)
                                {
                                    MHRAAmt = 0;
                                }
                                // tempAmt starts as the HRA figure (TotalActualHRA or BaseProjHRA)
                                // and is then lowered to the rent excess, HRALast and the 50% or
                                // 40% limit whenever one of these is smaller and not negative.
                                tempAmt = (ProjLastSalary) ? TotalActualHRA : BaseProjHRA;
                                if (MHRAAmt >= 0 && MHRAAmt <= tempAmt)
                                {
                                    tempAmt = MHRAAmt;
                                }
                                if (HRALast >= 0 && HRALast <= tempAmt)
                                {
                                    tempAmt = HRALast;
                                }

                                if (StayingIn == "M")
                                {
                                    MHRA1 = 0.5 * ((ProjLastSalary) ? HRALastSalary : (ProjHRASalary / SalaryMonth));
                                }
                                else
                                {
                                    MHRA1 = 0.4 * ((ProjLastSalary) ? HRALastSalary : (ProjHRASalary / SalaryMonth));
                                }
                                if (MHRA1 >= 0 && MHRA1 <= tempAmt)
                                {
                                    tempAmt = MHRA1;
                                }
                                TotalFinalHRA += tempAmt;
                            }
                        }                        
                    }
                }
                else
                {
                    // The default branch works on yearly totals: HRA is earlier-job HRA
                    // (mPrevHRA), projected HRA and the actual yearly HRA, and the salary base is
                    // mDaOn3 plus projected and earlier basic and DA.
                    TotalFinalHRA = 0;
                    MHRA = 0;
                    MHRA1 = 0;
                    mEx = 0;
                    ds.Tables.Clear();
                    ds = ReturnHouseRentEntries(mEmpCode, FinStartDate, FinEndDate, false);
                    dvHouseRent.Table = ds.Tables[0].Copy();
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        StayingIn = dvHouseRent[0]["stayingin"].ToString();
                    }
                    else
                    {
                        StayingIn = "";
                    }
                    TotalFinalHRA = mPrevHRA + ProjHRA + TotalActualHRAForYrly;
                    // dvPerks.Find looks up "RP" in the view's sort column and returns -1 when no
                    // row matches. Indexing with -1 throws, which the catch turns into a null
                    // result. The same holds for every dvPerks lookup below.
                    MHRAAmt = Conversion.Val(dvPerks[dvPerks.Find("RP")]["RentAmt"] + "") - (0.1 * (mDaOn3 + ProjHRASalary + PrevBasic + PrevDA));
                    if (MHRAAmt < 0)
                    {
                        MHRAAmt = 0;
                    }
                    // MHRA1 was reset to 0, so when StayingIn is neither "M" nor "N" (including
                    // when there are no rent entries) the limit stays 0. The final minimum then
                    // sets TotalFinalHRA to 0 whenever that total isn't negative.
                    if (StayingIn == "M")
                    {
                        MHRA1 = ((mDaOn3 + ProjHRASalary + PrevBasic + PrevDA) * 0.5);
                    }
                    else if (StayingIn == "N")
                    {
                        MHRA1 = ((mDaOn3 + ProjHRASalary + PrevBasic + PrevDA) * 0.4);
                    }
                    if (MHRAAmt >= 0 && MHRAAmt <= TotalFinalHRA)
                    {
                        TotalFinalHRA = MHRAAmt;
                    }
                    if (MHRA1 >= 0 && MHRA1 <= TotalFinalHRA)
                    {
                        TotalFinalHRA = MHRA1;
                    }

                }


                // Both setup switches count as on when their numeric value isn't 0. The result is
                // the salary base for the accommodation perk, reduced below by the grade's
                // excluded columns.
                AccomodationSalary = CalulateAccommodationSalary(Conversion.Val(objUserSetup.IncludeDAforAcc) != 0, Conversion.Val(objUserSetup.ExcludePrevJobAcc) != 0);
                if (objGrade.ExcludeAccomodation != "")
                {
                    sb.Remove(0, sb.Length); // clear the str builder
                    sb.Append(" Select Sum(");
                    // ExcludeAccomodation is placed verbatim into the SELECT as a column
                    // expression. Its sum over atten for the period is subtracted from the base.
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

                    sb.Remove(0, sb.Length); // clear the str builder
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
                            // The same expression read from emppay is a monthly figure, multiplied
                            // by SalaryMonth to cover the projected months.
                            AccomodationSalary = AccomodationSalary - (Conversion.Val(dsTemp.Tables[0].Rows[0]["tempAmt"] + "") * SalaryMonth);
                        }
                    }
                }
                // The base never goes below 0, so a large exclusion can't produce a negative perk.
                if (AccomodationSalary < 0)
                {
                    AccomodationSalary = 0;
                }
                // Perks Computation..
                sb.Remove(0, sb.Length);
                // IntMadeOrDec picks the amount column, returned under the alias mAmt. The "D" and
                // default queries leave out rows flagged IsProjOnly; the "W" query keeps them.
                if (IntMadeOrDec == "W")
                {
                    sb.Append(" select WebDecAmt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur,");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue from expenses where 1=1 ");
                }
                else if (IntMadeOrDec == "D")
                {
                    sb.Append(" select decamt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur,");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue  from expenses where 1=1 ");
                    sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                }
                else
                {
                    sb.Append(" select amt as mAmt,stayingin,rent_value,rent_per_a,cost_of_fur, ");
                    sb.Append(" providedfor,vehiexpby,hp,driver,type,type_of_payment,VehicleValue,Perkvalue from expenses where 1=1 ");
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

                // The expenses result replaces the house rent data in dvHouseRent, and each filter
                // below picks one kind of perk. Accommodation rows are type 'P' with payment 'A'.
                dvHouseRent.Table = dsTemp.Tables[0].Copy();
                dvHouseRent.RowFilter = "type='P' and type_of_payment='A' and  mAmt>0";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                
                if (dvHouseRent.Count > 0)
                {
                    for (j = 0; j < dvHouseRent.Count; j++)
                    {
                        // The rate is the setup percentage when positive, else 20 for "M", 15 for
                        // "N" and 20 for "S". Any other stayingin leaves RateOfAccomodationPerk at
                        // the value it already held.
                        if (dvHouseRent[j]["stayingin"].ToString() == "M")
                        {
                            if (Conversion.Val(objUserSetup.AccoMetro) > 0)
                            {                                
                                RateOfAccomodationPerk = Conversion.Val(objUserSetup.AccoMetro);
                            }
                            else
                            {
                                RateOfAccomodationPerk = 20;
                            }                           
                        }
                        else if (dvHouseRent[j]["stayingin"].ToString() == "N")
                        {
                            if (Conversion.Val(objUserSetup.AccoNonMetro) > 0)
                            {
                                RateOfAccomodationPerk = Conversion.Val(objUserSetup.AccoNonMetro);
                            }
                            else
                            {
                                RateOfAccomodationPerk = 15;
                            }
                        }
                        else if (dvHouseRent[j]["stayingin"].ToString() == "S")
                        {
                            if (Conversion.Val(objUserSetup.AccoSemiMetro) > 0)
                            {
                                RateOfAccomodationPerk = Conversion.Val(objUserSetup.AccoSemiMetro);
                            }
                            else
                            {
                                RateOfAccomodationPerk = 20;
                            }
                        }
                        // The perk is the lesser of rent_value and the salary-based amount when
                        // rent_value is positive. Example: base 600000 at 15% gives 90000, so
                        // rent_value 80000 gives 80000.
                        if (Conversion.Val(dvHouseRent[j]["rent_value"] + "") > 0)
                        {
                            calamt = Math.Min(Conversion.Val(dvHouseRent[j]["rent_value"] + ""), (AccomodationSalary * RateOfAccomodationPerk / 100));
                        }
                        else
                        {
                            calamt = (AccomodationSalary * RateOfAccomodationPerk / 100);
                        }
                        // Adds 10% of furniture cost minus rent_per_a, per month, times the months
                        // counted (mPrevFor + NoOfMonths + SalaryMonth). Example: furniture
                        // 120000, rent_per_a 0 and 12 months add 12000. A negative total is
                        // floored to 0.
                        calamt = calamt + (0.1 *
                        Conversion.Val(dvHouseRent[j]["cost_of_fur"] + "") -
                        Conversion.Val(dvHouseRent[j]["rent_per_a"] + "")) / 12 * (mPrevFor + NoOfMonths + SalaryMonth);
                        if (calamt < 0)
                        {
                            calamt = 0;
                        }
                        // A positive mAmt scales the perk by mAmt over the month count, capped at
                        // 12. Example: 102000 with mAmt 6 over 12 months gives 51000.
                        if (Conversion.Val(dvHouseRent[j]["mAmt"] + "") > 0)
                        {
                            calamt = calamt * Conversion.Val(dvHouseRent[j]["mAmt"] + "");
                            calamt = calamt / ((mPrevFor + NoOfMonths + SalaryMonth) < 12 ? (mPrevFor + NoOfMonths + SalaryMonth) : 12);
                        }
                        AccommodationPerk = AccommodationPerk + calamt;
                    }
                }
                else
                {
                    // When no accommodation row carries an amount, the rows with mAmt 0 contribute
                    // their stored Perkvalue instead.
                    dvHouseRent.RowFilter = "type='P' and type_of_payment='A' and mAmt=0";
                    dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                    if (dvHouseRent.Count > 0)
                    {
                        for (j = 0; j < dvHouseRent.Count; j++)
                        {
                            AccommodationPerk = AccommodationPerk + Conversion.Val(dvHouseRent[j]["Perkvalue"] + "");
                        }
                    }
                }
                // The "HA" amount counts in full up to 24% of the accommodation base, and is
                // capped at that share above it. When the amount is 0, HotelAccomodationPerk keeps
                // its prior value.
                if (Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "") > 0)
                {
                    if (Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "") < (AccomodationSalary * 0.24))
                    {
                        HotelAccomodationPerk = Conversion.Val(dvPerks[dvPerks.Find("HA")]["RentAmt"] + "");
                    }
                    else
                    {
                        HotelAccomodationPerk = AccomodationSalary * 0.24;
                    }
                }

                // MHRAAmt, mEx and mAmt are reused here as the three vehicle perk parts, for types
                // 1, 2 and 3. Only the first row of each type is read.
                MHRAAmt = 0;
                mEx = 0;
                mAmt = 0;
                dvHouseRent.RowFilter = "type='1' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    // Type 1 gives no perk when providedfor is "O". When it is "B", a fixed yearly
                    // figure is picked by vehiexpby and hp, using the smaller figure when FinYear
                    // is below 910.
                    if (dvHouseRent[0]["providedfor"].ToString() == "O")
                    {
                        MHRAAmt = 0;
                    }
                    else if (dvHouseRent[0]["providedfor"].ToString() == "B")
                    {
                        if (dvHouseRent[0]["vehiexpby"].ToString() == "R" && dvHouseRent[0]["hp"].ToString() == "L")
                        {
                            MHRAAmt = (Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 14400 : 21600;
                        }
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "R" && dvHouseRent[0]["hp"].ToString() == "G")
                        {
                            MHRAAmt = (Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 19200 : 28800;
                        }
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "E" && dvHouseRent[0]["hp"].ToString() == "L")
                        {
                            MHRAAmt = (Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 4800 : 7200;
                        }
                        else if (dvHouseRent[0]["vehiexpby"].ToString() == "E" && dvHouseRent[0]["hp"].ToString() == "G")
                        {
                            MHRAAmt = (Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 7200 : 10800;
                        }

                        // The yearly figure is scaled by mAmt twelfths, e.g. 21600 with mAmt 6
                        // gives 10800, and becomes 0 when mAmt isn't positive.
                        if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                        {
                            MHRAAmt = MHRAAmt * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12;
                        }
                        else
                        {
                            MHRAAmt = 0;
                        }
                    }

                    // Any providedfor other than "O" with driver "1" adds the driver figure,
                    // scaled the same way, but only when mAmt is positive.
                    if (dvHouseRent[0]["driver"].ToString() == "1" &&
                        (dvHouseRent[0]["providedfor"].ToString() != "O"
                        || dvHouseRent[0]["providedfor"].ToString() == "B"))
                    {
                        if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                        {
                            MHRAAmt = MHRAAmt + (((Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 7200 : 10800) *
                            Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12);
                        }
                    }
                }

                dvHouseRent.RowFilter = "type='2' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    // Types 2 and 3 take 10% of VehicleValue plus the E2 or E3 amount from
                    // dvPerks. The sum is scaled by mAmt twelfths only when mAmt is positive;
                    // otherwise it is used unscaled.
                    mEx = (Conversion.Val(dvHouseRent[0]["VehicleValue"] + "") * 0.1) +
                    (Conversion.Val(dvPerks[dvPerks.Find("E2")]["RentAmt"] + ""));
                    if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                    {
                        mEx = mEx * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12;
                    }
                }

                dvHouseRent.RowFilter = "type='3' and type_of_payment='V'";
                dvHouseRent.RowStateFilter = DataViewRowState.CurrentRows;
                if (dvHouseRent.Count > 0)
                {
                    mAmt = Conversion.Val(dvHouseRent[0]["VehicleValue"] + "") * 0.1 +
                    (Conversion.Val(dvPerks[dvPerks.Find("E3")]["RentAmt"] + ""));
                    if (Conversion.Val(dvHouseRent[0]["mAmt"] + "") > 0)
                    {
                        mAmt = mAmt * Conversion.Val(dvHouseRent[0]["mAmt"] + "") / 12;
                    }
                }
                // VehiclePerk is overwritten, not added to, with the sum of the three parts.
                VehiclePerk = MHRAAmt + mEx + mAmt;

                DataView dvLoan = new DataView();
                double xLoanAmt = 0;

                sb.Remove(0, sb.Length);
                // Sums loan transactions by EntryType up to FinEndDate for loans whose
                // LoanTaxCategory isn't 0. Types C, G, S and R all add to the balance; other types
                // are ignored.
                sb.Append(" SELECT sum(loantrans.amt) as BalAmt, EntryType from loantrans, empLoan");
                sb.Append(" Where empLoan.loan_no = loantrans.loan_no ");
                sb.Append(" and empLoan.LoanTaxCategory<>0 And empLoan.emp_code =? and  loantrans.dt<=? group by EntryType");
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@DtFrom", OleDbType.Date);
                cmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                cmd1.Parameters["@DtFrom"].Value = FinEndDate;
                dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);

                dvLoan.Table = dsTemp.Tables[0].Copy();
                for (j = 0; j < dvLoan.Count; j++)
                {
                    if (dvLoan[j]["EntryType"].ToString() == "C" || dvLoan[j]["EntryType"].ToString() == "G")
                    {
                        xLoanAmt = xLoanAmt + Conversion.Val(dvLoan[j]["BalAmt"] + "");
                    }
                    if (dvLoan[j]["EntryType"].ToString() == "S" || dvLoan[j]["EntryType"].ToString() == "R")
                    {
                        xLoanAmt = xLoanAmt + Conversion.Val(dvLoan[j]["BalAmt"] + "");
                    }
                }

                // Interest is projected only when the balance is above 20000; at 20000 or less,
                // LoanPerk is left unchanged.
                if (xLoanAmt > 20000)
                {
                    // Call project loan intrerst..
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
                    cmd1.Parameters["@date_taken"].Value = Convert.ToDateTime(GlobalFunctions.FormatDate(FinEndDate));
                    dsTemp.Tables.Clear();
                    dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                    for (int LI = 0; LI < dsTemp.Tables[0].Rows.Count; LI++)
                    {
                        // LoanMnthYear is the yyyymm of date_taken, raised to mFromPeriod when the
                        // loan is older. Example: a loan from 2019-07 gives 201907, which becomes
                        // mFromPeriod if that is later.
                        LoanMnthYear = Convert.ToInt32(Convert.ToDateTime(dsTemp.Tables[0].Rows[LI]["date_taken"]).Year.ToString() +
                            string.Format("{0:00}", Convert.ToDateTime(dsTemp.Tables[0].Rows[LI]["date_taken"]).Month));
                        if (mFromPeriod > LoanMnthYear)
                        {
                            LoanMnthYear = mFromPeriod;
                        }
                        // The rate key joins FinYear, "LOANRATE" and the loan's tax category. A
                        // loan without a matching setup row adds no interest.
                        dvLoanSetup.RowFilter = "SetupType='" +
                        FinYear + "LOANRATE" +
                        dsTemp.Tables[0].Rows[LI]["LoanTaxCategory"].ToString() + "'";
                        dvLoanSetup.RowStateFilter = DataViewRowState.CurrentRows;
                        if (dsTemp.Tables[0].Rows[LI]["HugLoan"].ToString() == "Y")
                        {
                            IsHouseLoan = true;
                        }
                        else IsHouseLoan = false;
                        if (dvLoanSetup.Count > 0)
                        {                            
                            // Each qualifying loan's projected interest from LoanMnthYear to
                            // mToPeriod at the setup rate is added onto LoanPerk. HugLoan "Y"
                            // marks it as a house loan for that call.
                            if (dsTemp.Tables[0].Rows[LI]["LoanTaxCategory"].ToString() != "0")
                            {
                                LoanPerk = LoanPerk + LoanIntrestProjection(Convert.ToInt32(dsTemp.Tables[0].Rows[LI]["loan_no"]),
                                LoanMnthYear, mToPeriod, Conversion.Val(dvLoanSetup[0]["SetupValue"] + ""), IsHouseLoan);
                            }
                        }
                    }
                }

                // The monthly table is a private copy, so it can join dsOut just like the actual
                // table.
                dvMonthlyAtten.Table.TableName = "MonthlyExemption";
                dsOut.Tables.Add(dvMonthlyAtten.Table);

                // Reminbursment.
                dvReim = ReimbursementExumption(IntMadeOrDec);
                // When ReimbursementExumption returns a view without a table, an empty table with
                // the same three columns is built so that the fixed rows below always have
                // somewhere to go.
                if (dvReim.Table != null)
                {
                    dvReim.Table.TableName = "ReimExemption";
                    dsOut.Tables.Add(dvReim.Table);
                }
                else
                {
                    DataTable dv = new DataTable("ReimExemption");
                    DataColumn colname = new DataColumn("Col_Name", Type.GetType("System.String"));
                    DataColumn colAmt = new DataColumn("Col_Amt", Type.GetType("System.Double"));
                    DataColumn colType = new DataColumn("Type", Type.GetType("System.String"));
                    dv.Columns.Add(colname);
                    dv.Columns.Add(colAmt);
                    dv.Columns.Add(colType);
                    dvReim.Table = dv;
                    dsOut.Tables.Add(dvReim.Table);
                }
                // Rows.Add fills columns in order, so whatever table dvReim holds must start with
                // name, amount and type columns. The rows are added in a fixed order, with
                // "Exemption" or "Perks" as type.
                dvReim.Table.Rows.Add("HRA", TotalFinalHRA, "Exemption");
                dvReim.Table.Rows.Add("Accommodation", AccommodationPerk, "Perks");
                dvReim.Table.Rows.Add("Vehicle", VehiclePerk, "Perks");
                dvReim.Table.Rows.Add("Loan", LoanPerk, "Perks");
                dvReim.Table.Rows.Add("HotelAccomodationPerk", HotelAccomodationPerk, "Perks");
                // Before 910, SmallCar and BigCar count only the part above 14400 and 19200, or 0.
                // From 910 on, the full ES and EB amounts are used.
                if (Convert.ToInt32(FinYear) < Convert.ToInt32("0910"))
                {
                    if (Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + "") > 14400)
                    {
                        dvReim.Table.Rows.Add("SmallCar", Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + "") - 14400, "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("SmallCar", 0, "Perks");
                    }
                    if (Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + "") > 19200)
                    {
                        dvReim.Table.Rows.Add("BigCar", Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + "") - 19200, "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("BigCar", 0, "Perks");
                    }
                }
                else
                {
                    dvReim.Table.Rows.Add("SmallCar", Conversion.Val(dvPerks[dvPerks.Find("ES")]["RentAmt"] + ""), "Perks");
                    dvReim.Table.Rows.Add("BigCar", Conversion.Val(dvPerks[dvPerks.Find("EB")]["RentAmt"] + ""), "Perks");
                }

                // Amounts of 600 or less always give 0. Above 600, 600 is taken off only before
                // 910. Example: 800 gives 200 before and 800 after.
                if (Conversion.Val(dvPerks[dvPerks.Find("EO")]["RentAmt"] + "") > 600)
                {
                    dvReim.Table.Rows.Add("OtherVehicle", Conversion.Val(dvPerks[dvPerks.Find("EO")]["RentAmt"] + "") -
                    ((Convert.ToInt32(FinYear) < Convert.ToInt32("0910")) ? 600 : 0), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("OtherVehicle", 0, "Perks");
                }
                dvReim.Table.Rows.Add("OtherExemption", Conversion.Val(dvPerks[dvPerks.Find("UF")]["RentAmt"] + ""), "Perks");
                dvReim.Table.Rows.Add("Movable Assets", Conversion.Val(dvPerks[dvPerks.Find("UA")]["RentAmt"] + ""), "Perks");

                dvPerks.RowFilter = "mtype='LH'";

                // LH rows are split by IsHouseLetOut: "Y" amounts go to mMonthlyExemptAmt and all
                // others to mEx, with mAmt holding the total. Before 1314 the HPLoss figure stays
                // 0.
                mAmt = 0;
                mMonthlyExemptAmt = 0;
                MHRAAmt = 0;
                mEx = 0;
                for (j = 0; j < dvPerks.Count; j++)
                {
                    mAmt = mAmt + Conversion.Val(dvPerks[j]["RentAmt"] + "");
                    if (Convert.ToString(dvPerks[j]["IsHouseLetOut"] + "") == "Y")
                    {
                        mMonthlyExemptAmt = mMonthlyExemptAmt + Conversion.Val(dvPerks[j]["RentAmt"] + "");
                    }
                    else
                    {
                        mEx = mEx + Conversion.Val(dvPerks[j]["RentAmt"] + "");
                    }
                }
                // From 1718, the let-out part is capped at LOSSHP99 and the other part at 200000,
                // and the two are added.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1718"))
                {
                    mMonthlyExemptAmt = Math.Min(Conversion.Val(objUserSetup.LOSSHP99 + ""), mMonthlyExemptAmt);
                    mEx = Math.Min(200000, mEx);
                    MHRAAmt = mMonthlyExemptAmt + mEx;
                }
                // For 1314 to 1617, the part not let out is capped at LOSSHP99 and the let-out
                // part is added uncapped. Example: LOSSHP99 150000, total 250000, none let out
                // gives 150000.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1314") && Convert.ToInt32(FinYear) <= Convert.ToInt32("1617"))
                {
                    MHRAAmt = Math.Min(Conversion.Val(objUserSetup.LOSSHP99 + ""), mAmt - mMonthlyExemptAmt) + mMonthlyExemptAmt;
                }
                // When HouseLossEntries with "Y" is positive and the part not let out exceeds
                // LOSSHP99, the excess is added, capped by HouseLossEntries with "" and by 50000
                // from 1617 or 100000 for earlier years.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1314") &&
                    HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, "Y") > 0 &&
                    (mAmt - mMonthlyExemptAmt) > Conversion.Val(objUserSetup.LOSSHP99 + ""))
                {
                    if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1617"))
                    {
                        MHRAAmt = MHRAAmt + Math.Min(50000, Math.Min(HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, ""),
                        (mAmt - mMonthlyExemptAmt - Conversion.Val(objUserSetup.LOSSHP99 + ""))));
                    }
                    else if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1314"))
                    {
                        MHRAAmt = MHRAAmt + Math.Min(100000, Math.Min(HouseLossEntries(mEmpCode, FinStartDate, FinEndDate, IntMadeOrDec, ""),
                        (mAmt - mMonthlyExemptAmt - Conversion.Val(objUserSetup.LOSSHP99 + ""))));
                    }
                }
                dvReim.Table.Rows.Add("HPLoss", MHRAAmt, "Perks");
                dvPerks.RowFilter = "";

                // From 1112, DD rows are split: IsHouseLetOut "N" amounts into MHRAAmt and
                // everything else into MHRA. Each part is capped separately and the two capped
                // parts are added.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                {
                    dvPerks.RowFilter = "mtype='DD'";
                    MHRAAmt = 0;
                    MHRA = 0;
                    mEx = 0;
                    for (j = 0; j < dvPerks.Count; j++)
                    {
                        if (Convert.ToString(dvPerks[j]["IsHouseLetOut"] + "") == "N")
                        {
                            MHRAAmt = MHRAAmt + Conversion.Val(dvPerks[j]["RentAmt"] + "");
                        }
                        else
                        {                            
                            MHRA = MHRA + Conversion.Val(dvPerks[j]["RentAmt"] + "");
                        }
                    }
                    dvPerks.RowFilter = "";
                    dvPerks.RowStateFilter = DataViewRowState.CurrentRows;

                    // The first part's cap is E80D, raised by 25000 from 1819 or by 5000 before
                    // that, when IsSeniorCitizen holds. Example: E80D 25000, FinYear 1920, senior,
                    // claim 60000 gives 50000.
                    if (IsSeniorCitizen(mToPeriod))
                    {
                        if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                        {
                            mEx = Math.Min(Conversion.Val(objUserSetup.E80D + "") + 25000, MHRAAmt);
                        }
                        else
                        {
                            mEx = Math.Min(Conversion.Val(objUserSetup.E80D + "") + 5000, MHRAAmt);
                        }
                    }
                    else
                    {
                        mEx = Math.Min(Conversion.Val(objUserSetup.E80D + ""), MHRAAmt);
                    }

                    // The second part's cap is raised the same way when Add80d or Add80DSSR is
                    // "1".
                    if (Add80d == "1" || Add80DSSR == "1")
                    {
                        if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                        {
                            mEx = mEx + Math.Min(Conversion.Val(objUserSetup.E80D + "") + 25000, MHRA);
                        }
                        else
                        {
                            mEx = mEx + Math.Min(Conversion.Val(objUserSetup.E80D + "") + 5000, MHRA);
                        }
                    }
                    else
                    {
                        mEx = mEx + Math.Min(Conversion.Val(objUserSetup.E80D + ""), MHRA);
                    }
                    // This row is added with only a name and an amount, so its type column stays
                    // empty, unlike the older-year 80D rows.
                    dvReim.Table.Rows.Add("80D", mEx);
                }
                else
                {
                    // Before 1112 the cap is E80D plus 25000, 20000, 15000 or 5000 according to
                    // the first matching flag, applied to the single DD amount.
                    if (IsSeniorCitizen(mToPeriod) == true && Add80d == "1")
                    {
                        dvReim.Table.Rows.Add("80D", Math.Min(Conversion.Val(objUserSetup.E80D + "") + 25000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks");
                    }
                    else if (Add80d == "1")
                    {
                        dvReim.Table.Rows.Add("80D", Math.Min(Conversion.Val(objUserSetup.E80D + "") + 20000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks");
                    }
                    else if (Add80d1 == "1")
                    {
                        dvReim.Table.Rows.Add("80D", Math.Min(Conversion.Val(objUserSetup.E80D + "") + 15000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks");
                    }
                    else if (IsSeniorCitizen(mToPeriod))
                    {
                        dvReim.Table.Rows.Add("80D", Math.Min(Conversion.Val(objUserSetup.E80D + "") + 5000, Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("80D", Math.Min(Conversion.Val(objUserSetup.E80D + ""), Conversion.Val(dvPerks[dvPerks.Find("DD")]["RentAmt"] + "")), "Perks");
                    }
                }

                // With Add80dd "1" from 910, the cap is E80DD plus 50000. When Add80dd isn't "1",
                // the cap is E80DD alone.
                if (Add80dd == "1")
                {
                    if (Convert.ToInt32(FinYear) >= Convert.ToInt32("0910"))
                    {
                        dvReim.Table.Rows.Add("80DD", Math.Min(Conversion.Val(objUserSetup.E80DD + "") + 50000, Conversion.Val(dvPerks[dvPerks.Find("DH")]["RentAmt"] + "")), "Perks");
                    }
                    else if (Convert.ToInt32(FinYear) >= Convert.ToInt32("0910"))
                    {
                        dvReim.Table.Rows.Add("80DD", Math.Min(Conversion.Val(objUserSetup.E80DD + "") + 25000, Conversion.Val(dvPerks[dvPerks.Find("DH")]["RentAmt"] + "")), "Perks");
                    }
                }
                else
                {
                    dvReim.Table.Rows.Add("80DD", Math.Min(Conversion.Val(objUserSetup.E80DD + ""), Conversion.Val(dvPerks[dvPerks.Find("DH")]["RentAmt"] + "")), "Perks");
                }

                // The 80DDB raise depends on year and status. From 1819 it is 60000 for seniors,
                // for Add80d, for super seniors and for Add80DSSR. From 1516 it is 20000 for the
                // first group and 40000 for the second. Earlier it is 20000 for seniors or Add80d.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1819"))
                {
                    if ((IsSeniorCitizen(mToPeriod) || Add80d == "1") && IsSuperSeniorCitizen(mToPeriod) == false)
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + "") + 60000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                    else if (IsSuperSeniorCitizen(mToPeriod) || Add80DSSR == "1")
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + "") + 60000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + ""), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                }
                else if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516"))
                {
                    if ((IsSeniorCitizen(mToPeriod) || Add80d == "1") && IsSuperSeniorCitizen(mToPeriod) == false)
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + "") + 20000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                    else if (IsSuperSeniorCitizen(mToPeriod) || Add80DSSR == "1")
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + "") + 40000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + ""), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                }
                else
                {
                    if ((IsSeniorCitizen(mToPeriod) || Add80d == "1"))
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + "") + 20000, Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                    else
                    {
                        dvReim.Table.Rows.Add("80DDB", Math.Min(Conversion.Val(objUserSetup.E80DDB + ""), Conversion.Val(dvPerks[dvPerks.Find("DM")]["RentAmt"] + "")), "Perks");
                    }
                }


                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516") && IsSuperSeniorCitizen(mToPeriod))
                {
                    dvReim.Table.Rows.Add("MedicalSSR", 0, "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("MedicalSSR", 0, "Perks");
                }

                // 80E and 80U are capped by their setup limits, with 25000 added to the 80U limit
                // when Handicap is set. 80G takes the DG amount uncapped.
                dvReim.Table.Rows.Add("80E", Math.Min(Conversion.Val(objUserSetup.E80E + ""), Conversion.Val(dvPerks[dvPerks.Find("DE")]["RentAmt"] + "")), "Perks");
                dvReim.Table.Rows.Add("80U", Math.Min(Conversion.Val(objUserSetup.E80U + "") +
                Convert.ToDouble(Handicap ? 25000 : 0), Conversion.Val(dvPerks[dvPerks.Find("DU")]["RentAmt"] + "")), "Perks");
                dvReim.Table.Rows.Add("80G", Conversion.Val(dvPerks[dvPerks.Find("DG")]["RentAmt"] + ""), "Perks");

                // From 1617, 80GG is capped at M80GG; earlier the DR amount counts in full.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1617"))
                {
                    dvReim.Table.Rows.Add("80GG", Math.Min(Conversion.Val(objUserSetup.M80GG + ""), Conversion.Val(dvPerks[dvPerks.Find("DR")]["RentAmt"] + "")), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("80GG", Conversion.Val(dvPerks[dvPerks.Find("DR")]["RentAmt"] + ""), "Perks");
                }
                // InvestAmt starts from the IM amount here and gets the HP amount added further
                // down. The Investment row therefore shows IM alone, while the InvestAmt field
                // ends with both.
                InvestAmt = Conversion.Val(dvPerks[dvPerks.Find("IM")]["RentAmt"] + "");
                dvReim.Table.Rows.Add("Investment", Conversion.Val(dvPerks[dvPerks.Find("IM")]["RentAmt"] + ""), "Perks");

                // 80CCF is non-zero only when FinYear is exactly 1011 or 1112.
                if (Convert.ToInt32(FinYear) == Convert.ToInt32("1011") || Convert.ToInt32(FinYear) == Convert.ToInt32("1112"))
                {
                    dvReim.Table.Rows.Add("80CCF", Math.Min(Conversion.Val(objUserSetup.E80CCF + ""), Conversion.Val(dvPerks[dvPerks.Find("IB")]["RentAmt"] + "")), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("80CCF", 0, "Perks");
                }

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1213"))
                {
                    dvReim.Table.Rows.Add("80CCG", Math.Min(Conversion.Val(objUserSetup.E80CCG + ""), Conversion.Val(dvPerks[dvPerks.Find("DQ")]["RentAmt"] + "")), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("80CCG", 0, "Perks");
                }

                // From 1516, the capped 80CCD(1B) row is paired with an uncapped 80CCD(1B)_DT row
                // whose type is empty.
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1516"))
                {
                    dvReim.Table.Rows.Add("80CCD(1B)", Math.Min(Conversion.Val(objUserSetup.E80CCD_1B + ""), Conversion.Val(dvPerks[dvPerks.Find("DT")]["RentAmt"] + "")), "Perks");
                    dvReim.Table.Rows.Add("80CCD(1B)_DT", Conversion.Val(dvPerks[dvPerks.Find("DT")]["RentAmt"] + ""), "");
                }
                else
                {
                    dvReim.Table.Rows.Add("80CCD(1B)", 0, "Perks");
                    dvReim.Table.Rows.Add("80CCD(1B)_DT", 0, "");
                }

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                {
                    dvReim.Table.Rows.Add("80CCD2", Conversion.Val(dvPerks[dvPerks.Find("DS")]["RentAmt"] + ""), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("80CCD2", 0, "Perks");
                }

                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1314"))
                {
                    dvReim.Table.Rows.Add("80EE", Math.Min(Conversion.Val(objUserSetup.E80EE + ""), Conversion.Val(dvPerks[dvPerks.Find("DL")]["RentAmt"] + "")), "Perks");
                }
                else
                {
                    dvReim.Table.Rows.Add("80EE", 0, "Perks");
                }

                // HousingLoan shows the HP amount uncapped, and 80CCC is capped at E80CCC.
                InvestAmt = InvestAmt + Conversion.Val(dvPerks[dvPerks.Find("HP")]["RentAmt"] + "");
                dvReim.Table.Rows.Add("HousingLoan", Conversion.Val(dvPerks[dvPerks.Find("HP")]["RentAmt"] + ""), "Perks");
                dvReim.Table.Rows.Add("80CCC", Math.Min(Conversion.Val(objUserSetup.E80CCC + ""), Conversion.Val(dvPerks[dvPerks.Find("DC")]["RentAmt"] + "")), "Perks");

                // Project Reminbursements.
                ProjectDeduction(mEmpCode, mFromPeriod, mToPeriod);
                // ProjectDeduction runs only after every row above has been added, and it takes
                // the same employee and period.
                return dsOut;
            }
            catch (Exception ex)
            {
                // The exception and its message are stored in GlobalFunctions for the caller, and
                // null is returned in place of the partly built DataSet.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                dsOut = null;
                return null;
            }
            finally
            {
            }
        }

        #endregion - ActualSalary -

    }
}
