/*
 * Turns one employee's rows from the PayslipAllow table into allowance listings for the web
 * payslip. Both methods build a grouped, parameterised query in the shared sb builder and run it
 * through cmdAtten and objDB. Each then copies the result into several DataViews, split by the
 * suptype, supsubtype and intype codes. Supplementary and adjustment amounts are added to or
 * subtracted from the regular row with the same col_code, column by column. Zero-value rows,
 * unwanted rows and surplus columns are then dropped. PayslipAllow returns one name/amount table
 * for a month range, while MonthlyCompAllow pivots the same data into one row per allowance and
 * one column per month.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using WebConnection;
using System.Collections.Generic;
using TorriTix;
using PelriZa;
using HRUserSetup;
using Microsoft.VisualBasic;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        /// <summary>
        /// Payslip for Multiple Allowance
        /// </summary>
        public DataSet PayslipAllow(int mEmpCode, int frMnthYear, int toMnthYear)
        {
            // Builds the allowance list for one employee over SalYear values frMnthYear to
            // toMnthYear and returns a DataSet whose single table holds each allowance name and
            // its amount. Regular rows are netted against the supplementary and adjustment rows
            // that share their col_code. The WebCombineAmt setting decides which of those rows are
            // folded into the regular figure and which are shown as their own labelled lines.
            DataSet ds = new DataSet();
            DataView tDV = new DataView();
            DataView sDV = new DataView();
            DataView mDV = new DataView();
            DataView oDV = new DataView();
            DataView arDV = new DataView();
            int i = 0;
            int j = 0;
            string c = null;
            // by is true when the payslip setup asks for combined amounts (WebCombineAmt == 1). It
            // selects the netting branch, the labelling and the removal rules further down.
            bool by = false;
            try
            {
                objUserSetup = new PayslipUserSetUp(Provider);

                // Both setup loads run before WebCombineAmt and the WebAdd flags are read, because
                // those values come from objUserSetup.
                objUserSetup.ReturnPayslipSetup();
                objUserSetup.getWebStdSetting();
                if (objUserSetup.WebCombineAmt == 1)
                {
                    by = true;
                }

                // sb is shared, so it is emptied before the query is built. OleDb placeholders are
                // positional, so the parameters must be added in the order emp_code, lower
                // SalYear, upper SalYear whatever their names are.
                sb.Remove(0, sb.Length);
                sb.Append(" Select sum(new_basic) as sNew_Basic,");
                // The generated column list is spliced into the select. Later steps read columns
                // named s plus col_code, and the netting loops address amount columns by ordinal
                // starting at position 0, where sNew_Basic sits.
                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                sb.Append(",emp_code,col_code,col_name,suptype,supsubtype,intype,ColOrder from PayslipAllow");
                sb.Append(" where  slip=1 and  emp_code=? and SalYear>=? and SalYear<=?  and Webflag=1 ");
                // Grouping includes suptype, supsubtype and intype, so one col_code can yield
                // several rows: the regular row with empty or null suptype plus any S or A rows.
                sb.Append(" group by emp_code,suptype,supsubtype,col_code, col_name,intype,ColOrder");
                sb.Append(" Order by  ColOrder,col_code,Intype asc,suptype desc");
                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);
                cmdAtten.Parameters["@EmpCode"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);
                // Each view gets its own Copy of the result table, so its filter and edits stay
                // independent. All copies share the same column order, which lets column j of one
                // view be combined with column j of another.
                tDV.Table = ds.Tables[0].Copy();
                // tDV holds the regular rows that are netted and finally returned. Its filter is
                // lifted later so the other row kinds can be labelled and removed.
                tDV.RowFilter = "suptype='' or suptype is null";

                tDV.Sort = "col_code asc";
                tDV.AllowEdit = true;
                tDV.AllowNew = true;
                tDV.RowStateFilter = DataViewRowState.CurrentRows;

                sDV.Table = ds.Tables[0].Copy();
                // sDV holds supplementary rows with supsubtype N, mDV those with supsubtype F, and
                // oDV rows with suptype A and intype A. Only the non-combined branch reads sDV and
                // mDV.
                sDV.RowFilter = "suptype='S'and supsubtype='N'";
                sDV.AllowEdit = true;
                sDV.Sort = "col_code asc";
                sDV.RowStateFilter = DataViewRowState.CurrentRows;

                mDV.Table = ds.Tables[0].Copy();
                mDV.RowFilter = "suptype='S' and supsubtype='F'";
                mDV.AllowEdit = true;
                mDV.Sort = "col_code asc";
                mDV.RowStateFilter = DataViewRowState.CurrentRows;

                oDV.Table = ds.Tables[0].Copy();
                oDV.RowFilter = "suptype='A' and Intype='A'";
                oDV.Sort = "col_code asc";
                oDV.RowStateFilter = DataViewRowState.CurrentRows;

                if (mIsMultiLang == true)
                {
                    // The language column list is loaded only when mIsMultiLang is set, and it is
                    // read below only under the same flag.
                    dsLangCol = LanguageColumnList(mGrade, mLangId);
                }
                if (by == true)
                {
                    // arDV (suptype A, intype P) gets a table only in combined mode, and it is
                    // read only inside the by branch below.
                    arDV.Table = ds.Tables[0].Copy();
                    arDV.RowFilter = "suptype='A' and Intype='P'";
                    arDV.Sort = "col_code asc";
                    arDV.RowStateFilter = DataViewRowState.CurrentRows;
                }
                i = 0;

                // Every regular row and every amount column 0 to GSpinePayColNo is adjusted by the
                // first row with the same col_code in each other view. Conversion.Val of the
                // concatenated cell turns DBNull or blank into 0. Example in combined mode:
                // regular 1000, A/A row 200 and A/P row 50 give 1000 - 200 + 50 = 850.
                for (i = 0; i < tDV.Count; i++)
                {
                    for (j = 0; j <= BraneBex.GSpinePayColNo; j++)
                    {
                        if (by == true)
                        {
                            if (oDV.Count > 0)
                            {
                                for (int ivcnt = 0; ivcnt < oDV.Count; ivcnt++)
                                {
                                    if (tDV[i]["col_code"].ToString() == oDV[ivcnt]["col_code"].ToString())
                                    {
                                        tDV[i][j] = Conversion.Val(string.Concat(tDV[i][j])) - Conversion.Val(string.Concat(oDV[ivcnt][j]));
                                        break;
                                    }
                                }
                            }
                            if (arDV.Count > 0)
                            {
                                for (int ivcnt = 0; ivcnt < arDV.Count; ivcnt++)
                                {
                                    if (tDV[i]["col_code"].ToString() == arDV[ivcnt]["col_code"].ToString())
                                    {
                                        tDV[i][j] = Conversion.Val(string.Concat(tDV[i][j])) + Conversion.Val(string.Concat(arDV[ivcnt][j]));
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without combining, the S/N, S/F and A/A amounts are all subtracted
                            // from the regular row, e.g. 1000 - 100 - 30 - 20 = 850. The S rows
                            // can then appear below as separate labelled lines, and the A/A rows
                            // are always removed.
                            if (sDV.Count > 0)
                            {
                                for (int ivcnt = 0; ivcnt < sDV.Count; ivcnt++)
                                {
                                    if (tDV[i]["col_code"].ToString() == sDV[ivcnt]["col_code"].ToString())
                                    {
                                        tDV[i][j] = Conversion.Val(string.Concat(tDV[i][j])) - Conversion.Val(string.Concat(sDV[ivcnt][j]));
                                        break;
                                    }
                                }
                            }
                            if (mDV.Count > 0)
                            {
                                for (int ivcnt = 0; ivcnt < mDV.Count; ivcnt++)
                                {
                                    if (tDV[i]["col_code"].ToString() == mDV[ivcnt]["col_code"].ToString())
                                    {
                                        tDV[i][j] = Conversion.Val(string.Concat(tDV[i][j])) - Conversion.Val(string.Concat(mDV[ivcnt][j]));
                                        break;
                                    }
                                }
                            }
                            if (oDV.Count > 0)
                            {
                                for (int ivcnt = 0; ivcnt < oDV.Count; ivcnt++)
                                {
                                    if (tDV[i]["col_code"].ToString() == oDV[ivcnt]["col_code"].ToString())
                                    {
                                        tDV[i][j] = Conversion.Val(string.Concat(tDV[i][j])) - Conversion.Val(string.Concat(oDV[ivcnt][j]));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Clearing the filter exposes every row kind again, so the labelling and removal
                // passes also see supplementary and arrears rows.
                tDV.RowFilter = "";
                tDV.Sort = "col_code asc";
                tDV.RowStateFilter = DataViewRowState.CurrentRows;

                // AllowVal is added without a type, so it is a string column. Its value is parsed
                // back with Conversion.Val when zero rows are removed.
                tDV.Table.Columns.Add("AllowVal");
                i = 0;
                // These passes index tDV.Table.Rows directly with a counter bounded by tDV.Count,
                // which matches the table's row count now that the filter is empty.
                for (i = 0; i < tDV.Count; i++)
                {
                    // A row's amount is read, after netting, from the column named s followed by
                    // its col_code; col_code 7, for example, reads column s7.
                    c = "s" + (tDV.Table.Rows[i]["col_code"]);
                    tDV.Table.Rows[i]["AllowVal"] = Conversion.Val(string.Concat(tDV.Table.Rows[i][c]));
                    // In multi-language mode only regular rows get the translated name appended,
                    // looked up by col_code in dsLangCol. The first match wins, and a missing
                    // translation leaves the name unchanged.
                    if (mIsMultiLang == true)
                    {
                        if (Convert.ToString(string.Concat(tDV.Table.Rows[i]["SupType"])) == "")
                        {
                            dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + tDV.Table.Rows[i]["col_code"] + "'";
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                            if (dsLangCol.Tables[0].DefaultView.Count > 0)
                            {
                                tDV.Table.Rows[i]["col_name"] = tDV.Table.Rows[i]["col_name"] + " - " + Convert.ToString(string.Concat(dsLangCol.Tables[0].DefaultView[0]["lcol_name"]));
                            }
                        }

                    }
                    if (by == true)
                    {
                        //nothing
                    }
                    else
                    {
                        // Non-combined mode labels the separate kinds: S/N/A as Supplementary,
                        // S/F/A as Supp. FNF, and any A/P row as Arrears.
                        if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "N" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows[i]["col_name"] = tDV.Table.Rows[i]["col_name"] + "-Supplementary";
                        }
                        if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "F" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows[i]["col_name"] = tDV.Table.Rows[i]["col_name"] + "-Supp. FNF";
                        }

                        if (tDV.Table.Rows[i]["SupType"].ToString() == "A" && tDV.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            tDV.Table.Rows[i]["col_name"] = tDV.Table.Rows[i]["col_name"] + "-Arrears";
                        }


                    }
                }
                i = 0;
                // Rows are removed in place, so i advances only when the current row is kept;
                // after a removal the next row has slid into position i.
                while (i < tDV.Count)
                {
                    // Combined mode removes S/N/A, S/F/A, A/P and A/A rows and keeps other rows
                    // only if their amount is non-zero. The A/P and A/A amounts were already
                    // folded into the regular rows above.
                    if (by == true)
                    {
                        if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "N" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "F" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }

                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "A" && tDV.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "A" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(string.Concat(tDV.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        // Otherwise supplementary, FNF and arrears lines stay unless their
                        // WebAddSupplimen, WebAddFNF or WebAddArrears setting is 0. A/A rows and
                        // zero amounts are always removed.
                        if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "N" && tDV.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddSupplimen == 0)
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "S" && tDV.Table.Rows[i]["SupSubType"].ToString() == "F" && tDV.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddFNF == 0)
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "A" && tDV.Table.Rows[i]["InType"].ToString() == "P" && objUserSetup.WebAddArrears == 0)
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (tDV.Table.Rows[i]["SupType"].ToString() == "A" && tDV.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(string.Concat(tDV.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            tDV.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                i = 0;
                // Drops every column except col_name and AllowVal. After a removal at i > 0 the
                // counter steps back, so the column that slid into i is checked next. A removal at
                // i == 0 does not step back, so the column that slides into position 0 is passed
                // over.
                for (i = 0; i < tDV.Table.Columns.Count; i++)
                {
                    if (tDV.Table.Columns[i].ColumnName.ToLower() != "col_name" && tDV.Table.Columns[i].ColumnName.ToLower() != "allowval")
                    {
                        tDV.Table.Columns.Remove(tDV.Table.Columns[i]);
                        if (i > 0)
                            i--;
                    }
                }
                // That passed-over column at position 0 is removed here. For example, sNew_Basic
                // goes at i == 0 and the column after it is dropped by this call.
                tDV.Table.Columns.RemoveAt(0);

                // The returned DataSet holds only the trimmed table, in place of the raw query
                // result.
                ds.Tables.Clear();
                ds.Tables.Add(tDV.Table);
                return ds;
            }
            catch (Exception ex)
            {
                // Failures are reported only through the global exception and message fields;
                // callers receive null and must check for it.
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Monthly compensation
        /// </summary>
        public DataSet MonthlyCompAllow(int mEmpCode, int frMnthYear, int toMnthYear, string mFilterCond)
        {
            // Builds a month-by-month allowance grid for one employee, with one row per allowance
            // name in Particulars and one Double column per month from frMnthYear to toMnthYear.
            // SalYear values are yyyymm integers, and the query rows are netted per month before
            // being pivoted.
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            DataView dvS = new DataView();
            DataView mdv = new DataView();
            DataView Arv = new DataView();

            DataTable dt = new DataTable();
            DataColumn dc;
            DataRow dr = null;
            // dt is the output grid. Its month columns are added in the loop below, one per month,
            // before any row is filled.
            dt.Columns.Add("Particulars", Type.GetType("System.String"));
            int i = 0;
            int j = 0;
            int Mnth = 0;
            int k = 0;
            string tCol = null;
            string Mnthyear = "";
            DataSet dsAllow = new DataSet();
            int ivcnt = 0;
            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" Select sum(new_basic) as sNew_Basic,");
                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                sb.Append(",SalYear,col_code,col_name,suptype,supsubtype,intype,ColOrder from PayslipAllow");
                sb.Append(" where emp_code=? And SalYear>=? and SalYear<=?  and Webflag=1 and slip=1  ");
                // A non-empty mFilterCond is appended verbatim after "and", so it must be a
                // complete SQL condition over PayslipAllow columns. An empty string adds nothing.
                if (mFilterCond != "")
                {
                    sb.Append(" and ");
                    sb.Append(mFilterCond);
                }
                // Grouping by SalYear gives each col_code and row kind its own row for every
                // month.
                sb.Append(" group by SalYear,suptype,col_code, col_name,supsubtype,intype,ColOrder");
                sb.Append(" Order by  ColOrder,col_code,Intype asc,suptype desc");
                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@emp_code", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);
                cmdAtten.Parameters["@emp_code"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);

                // Mnth is the number of month steps between the two yyyymm values. Each value is
                // split into month and year, rebuilt as mm/01/yyyy text, passed through
                // FormatDate, parsed and given to DateDiff. Example: 202311 to 202402 gives 3, so
                // the loop below runs 4 times.
                Mnth = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Month, Convert.ToDateTime(TorriTix.GlobalFunctions.FormatDate(frMnthYear.ToString().Substring(4, 2) + "/01/" + frMnthYear.ToString().Substring(0, 4), 6)), Convert.ToDateTime(TorriTix.GlobalFunctions.FormatDate(toMnthYear.ToString().Substring(4, 2) + "/01/" + toMnthYear.ToString().Substring(0, 4), 6))));
                // frMnthYear is stepped back by one so that the increment at the top of each pass
                // lands on the first month.
                frMnthYear = frMnthYear - 1;
                dv.Table = ds.Tables[0].Copy();
                mdv.Table = ds.Tables[0].Copy();
                dvS.Table = ds.Tables[0].Copy();
                Arv.Table = ds.Tables[0].Copy();
                for (k = 0; k <= Mnth; k++)
                {
                    frMnthYear = frMnthYear + 1;
                    // Stepping past December gives month 13, e.g. 202312 + 1 = 202313, which is
                    // rewritten as January of the next year, 202401.
                    if (Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)) > 12)
                    {
                        frMnthYear = Convert.ToInt32(Convert.ToString(Convert.ToInt32(frMnthYear.ToString().Substring(0, 4)) + 1) + "01");
                    }

                    dc = new DataColumn();
                    dc.DataType = Type.GetType("System.Double");
                    // Column names are the abbreviated month name from MonthName plus the year,
                    // e.g. Jan 2024 under an English culture. The pivot below rebuilds the same
                    // text from SalYear, so the two must match.
                    dc.ColumnName = Convert.ToString(DateAndTime.MonthName(Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)), true) + " " + frMnthYear.ToString().Substring(0, 4));
                    dt.Columns.Add(dc);
                    // Each pass narrows all four views to the current month, so netting only
                    // combines rows with the same SalYear. Unlike in PayslipAllow, dvS here takes
                    // every supplementary row whatever its supsubtype.
                    dv.RowFilter = "(suptype='' or suptype is null) and SalYear=" + frMnthYear + "";
                    dv.Sort = "ColOrder,col_code asc";
                    dv.AllowEdit = true;
                    dv.AllowNew = true;
                    dv.RowStateFilter = DataViewRowState.CurrentRows;


                    dvS.RowFilter = "suptype='S'  and SalYear=" + frMnthYear + "";
                    dvS.AllowEdit = true;
                    dvS.Sort = "ColOrder,col_code asc";
                    dvS.RowStateFilter = DataViewRowState.CurrentRows;

                    Arv.RowFilter = "suptype='A' and Intype='A'  and SalYear=" + frMnthYear + "";
                    Arv.Sort = "ColOrder,col_code asc";
                    Arv.RowStateFilter = DataViewRowState.CurrentRows;

                    mdv.RowFilter = "suptype='A' and Intype='P'  and SalYear=" + frMnthYear + "";
                    mdv.Sort = "ColOrder,col_code asc";
                    mdv.RowStateFilter = DataViewRowState.CurrentRows;

                    // The session flag IsWebPayrollDB picks the netting. When set, supplementary
                    // and A/P amounts are added, e.g. 500 + 60 + 40 = 600. Otherwise A/A amounts
                    // are subtracted and A/P amounts added, e.g. 500 - 100 + 40 = 440.
                    if (Convert.ToBoolean(System.Web.HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                    {
                        // Edits go through dv into its own table copy. The first col_code match in
                        // each view is used, and Val turns blank cells into 0.
                        for (i = 0; i < dv.Count; i++)
                        {
                            for (j = 0; j <= BraneBex.GSpinePayColNo; j++)
                            {
                                for (ivcnt = 0; ivcnt <= dvS.Count - 1; ivcnt++)
                                {
                                    if (dv[i]["col_code"].ToString() == dvS[ivcnt]["col_code"].ToString())
                                    {
                                        dv[i][j] = Conversion.Val(string.Concat(dv[i][j])) + Conversion.Val(string.Concat(dvS[ivcnt][j]));
                                        break;
                                    }
                                }

                                for (ivcnt = 0; ivcnt <= mdv.Count - 1; ivcnt++)
                                {
                                    if (dv[i]["col_code"].ToString() == mdv[ivcnt]["col_code"].ToString())
                                    {
                                        dv[i][j] = Conversion.Val(string.Concat(dv[i][j])) + Conversion.Val(string.Concat(mdv[ivcnt][j]));
                                        break;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        for (i = 0; i <= dv.Count - 1; i++)
                        {
                            for (j = 0; j <= BraneBex.GSpinePayColNo; j++)
                            {
                                for (ivcnt = 0; ivcnt <= Arv.Count - 1; ivcnt++)
                                {
                                    if (dv[i]["col_code"].ToString() == Arv[ivcnt]["col_code"].ToString())
                                    {
                                        dv[i][j] = Conversion.Val(string.Concat(dv[i][j])) - Conversion.Val(string.Concat(Arv[ivcnt][j]));
                                        break;

                                    }
                                }
                                for (ivcnt = 0; ivcnt <= mdv.Count - 1; ivcnt++)
                                {
                                    if (dv[i]["col_code"].ToString() == mdv[ivcnt]["col_code"].ToString())
                                    {
                                        dv[i][j] = Conversion.Val(string.Concat(dv[i][j])) + Conversion.Val(string.Concat(mdv[ivcnt][j]));
                                        break;

                                    }
                                }
                            }
                        }
                    }

                    // Filters are cleared at the end of each pass so the next month's filter
                    // starts from the whole table.
                    dv.RowFilter = "";
                    Arv.RowFilter = "";
                    dvS.RowFilter = "";
                    mdv.RowFilter = "";
                }
                dv.RowFilter = "";
                dv.Sort = "ColOrder,col_code asc";
                dv.RowStateFilter = DataViewRowState.CurrentRows;
                // After the loop, AllowVal is derived from the s plus col_code column as in
                // PayslipAllow. S rows are then tagged Supplementary and A/P rows Arrears.
                dv.Table.Columns.Add("AllowVal");

                for (i = 0; i < dv.Count; i++)
                {
                    tCol = "s" + dv.Table.Rows[i]["col_code"];
                    dv.Table.Rows[i]["AllowVal"] = Conversion.Val(string.Concat(dv.Table.Rows[i][tCol]));

                    if (dv.Table.Rows[i]["SupType"].ToString() == "S")
                    {
                        dv.Table.Rows[i]["col_name"] = dv.Table.Rows[i]["col_name"] + "-Supplementary";
                    }

                    if (dv.Table.Rows[i]["SupType"].ToString() == "A" && dv.Table.Rows[i]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows[i]["col_name"] = dv.Table.Rows[i]["col_name"] + "-Arrears";
                    }
                }
                i = 0;
                // i stays in place when a row is removed. A/A, S with intype A, A/P and
                // zero-amount rows are removed, and other rows with a non-zero amount stay.
                while (i < dv.Count)
                {
                    if (dv.Table.Rows[i]["SupType"].ToString() == "A" && dv.Table.Rows[i]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(i);
                    }
                    else if (dv.Table.Rows[i]["SupType"].ToString() == "S" && dv.Table.Rows[i]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(i);
                    }
                    else if (dv.Table.Rows[i]["SupType"].ToString() == "A" && dv.Table.Rows[i]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows.RemoveAt(i);
                    }
                    else if (Conversion.Val(string.Concat(dv.Table.Rows[i]["AllowVal"])) == 0)
                    {
                        dv.Table.Rows.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                i = 0;
                // Keeps col_name, AllowVal and SalYear, which the pivot needs. The stepping and
                // the RemoveAt(0) that follows work as in PayslipAllow, dropping the column left
                // at position 0 after the first removal.
                for (i = 0; i < dv.Table.Columns.Count; i++)
                {
                    if (dv.Table.Columns[i].ColumnName.ToLower() != "col_name" && dv.Table.Columns[i].ColumnName.ToLower() != "allowval" && dv.Table.Columns[i].ColumnName.ToLower() != "salyear")
                    {
                        dv.Table.Columns.Remove(dv.Table.Columns[i]);
                        if (i > 0)
                            i--;
                    }
                }
                dv.Table.Columns.RemoveAt(0);
                if (k == 0)
                {
                    dsAllow.Tables.Clear();
                }
                dv.RowFilter = "";
                dvS.RowFilter = "";
                Arv.RowFilter = "";
                tCol = "";
                // Rows are read in view order, and a new output row starts whenever col_name
                // differs from the previous row. A finished row is added only when the next name
                // begins, or after the loop. Each AllowVal goes into the column named for its
                // SalYear, so 202402 fills Feb 2024 under an English culture. Months with no row
                // stay DBNull, and a name that reappears after a different one starts a second
                // output row.
                for (i = 0; i < dv.Count; i++)
                {
                    if (tCol != Convert.ToString(dv[i]["col_name"]))
                    {

                        if (tCol != "")
                        {
                            dt.Rows.Add(dr);
                        }
                        dr = dt.NewRow();
                        dr["Particulars"] = dv[i]["col_name"];
                        Mnthyear = Convert.ToString(DateAndTime.MonthName(Convert.ToInt32(dv[i]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[i]["SalYear"].ToString().Substring(0, 4));
                        dr[Mnthyear] = dv[i]["AllowVal"];
                        tCol = Convert.ToString(dv[i]["col_name"]);
                        Mnthyear = "";
                    }


                    Mnthyear = Convert.ToString(DateAndTime.MonthName(Convert.ToInt32(dv[i]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[i]["SalYear"].ToString().Substring(0, 4));
                    dr[Mnthyear] = dv[i]["AllowVal"];
                    Mnthyear = "";
                }

                // The last row is added here. dr stays null when no allowance rows survive, which
                // leaves the grid with month columns but no rows.
                if (dr != null)
                {
                    dt.Rows.Add(dr);
                }
                dsAllow.Tables.Add(dt);
                return dsAllow;

            }
            catch (Exception ex)
            {
                // As in PayslipAllow, the error goes to the TorriTix.GlobalFunctions fields and
                // null is returned, so callers must test for null.
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
            finally
            {
            }
        }
    }
}
