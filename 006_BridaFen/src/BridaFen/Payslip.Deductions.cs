/*
 * Builds the deduction section of a payslip as a table of two columns, display name and amount,
 * for one employee, either for a single month or summed over a range of months. Both overloads run
 * the same steps: load the payslip user setup, query PayslipDed, and split the rows by suptype,
 * supsubtype and intype through separate filtered copies. They then net or add the extra amounts
 * into the base rows, label or drop the extra rows by setup flags, and strip every column except
 * col_name and AllowVal. They share the builder sb, the command cmdAtten, objDB and objUserSetup
 * with the rest of the class, and they read mGrade and mLangId when language names are on. A
 * failure is stored in GlobalFunctions.gException and gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using SpineEssData;
using TorriTix;
using PelriZa.Interface;
using WebConnection;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        /// <summary>
        /// Reads the information of  PayslipDed for specified monthyear.
        /// And returns a DataSet containing resultant information
        /// </summary>
        /// <param name="mEmpCode">Employee Code</param>
        /// <param name="mMnthYear">Month year</param>
        /// <returns>returns the result DataSet</returns>
        public DataSet PayslipDed(int mEmpCode, int mMnthYear)
        {
            // At the end this set is rebuilt to hold only the edited copy of the query result. On
            // failure the method returns null instead, so callers must check for it.
            DataSet ds = new DataSet();
            // dvDed holds the base deduction rows that get edited. The other four views each sit
            // on their own copy of the query table and serve only as lookups by col_code.
            DataView dvDed = new DataView();
            DataView dvSupDed = new DataView();
            DataView dvSupDedFNF = new DataView();
            DataView dvSuppAmt = new DataView();
            DataView dvSuppParentAmt = new DataView();
            int i = 0, j = 0;
            string sColName;
            bool blnCombineAmt = false;

            try
            {
                //************** Setup objUserSetup
                objUserSetup = new HRUserSetup.PayslipUserSetUp(Provider);
                // The setup is reloaded on every call, and both loading calls run before any
                // WebCombineAmt or other Web* flag is read below.
                objUserSetup.ReturnPayslipSetup();
                objUserSetup.getWebStdSetting();
                // When WebCombineAmt is 1, arrear amounts are folded into the base rows and every
                // supplementary or arrear row is dropped. Any other value keeps those rows as
                // separate labelled lines, subject to the per-type flags.
                if (objUserSetup.WebCombineAmt == 1)
                {
                    blnCombineAmt = true;
                }
                //************ Ends objUserSetup

                sb.Remove(0, sb.Length);
                sb.Append(" Select ");
                // The columns from GetColForSql come first in the select list. This matters
                // because the netting loop below addresses amounts by ordinal 0 through
                // GSpinePayColNo rather than by name.
                sb.Append(DbCommon.GetColForSql("d", ",", true, "", "s", true, 1));
                sb.Append(",emp_code,col_code,col_name,suptype,supsubtype,intype,salYear,ColOrder from PayslipDed");
                sb.Append(" where ");
                // The two ? markers are positional for OLE DB, so the parameters must be added in
                // the order employee code, then month-year. The names given to the parameters do
                // not bind them.
                sb.Append(" PayslipDed.slip=1 and emp_code=? and SalYear=?");
                // Grouping by suptype, supsubtype and intype keeps the base, S/N, S/F, A/P and A/A
                // entries for one col_code as distinct rows, which the views below then separate.
                sb.Append(" group by emp_code,salYear,suptype,supsubtype,col_code, col_name,intype,ColOrder ");
                sb.Append(" Order by ColOrder,col_code,Intype asc,suptype desc");

                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year", OleDbType.Integer);
                cmdAtten.Parameters["@EmpCode"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year"].Value = mMnthYear;

                // ExecDataSet returns the result in Tables[0]. Every view below takes its own
                // Copy, so edits through dvDed never change the lookup views or the original
                // table.
                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);


                //********* Dataview -- starts

                dvDed.Table = ds.Tables[0].Copy();
                // Base rows are those with an empty or null suptype. Only amount columns are
                // edited in the loop, so neither this filter nor the col_code sort moves a row
                // while index i is in use.
                dvDed.RowFilter = "suptype='' or suptype is null";
                dvDed.Sort = "col_code asc";
                dvDed.AllowEdit = true;
                dvDed.AllowNew = true;
                dvDed.RowStateFilter = DataViewRowState.CurrentRows;

                dvSupDed.Table = ds.Tables[0].Copy();
                // Each lookup view is sorted on col_code because DataView.Find searches the sort
                // key. Find returns -1 when the code has no row of that type.
                dvSupDed.RowFilter = "suptype='S' and supsubtype='N' ";
                dvSupDed.AllowEdit = true;
                dvSupDed.Sort = "col_code asc";
                dvSupDed.RowStateFilter = DataViewRowState.CurrentRows;

                dvSupDedFNF.Table = ds.Tables[0].Copy();
                dvSupDedFNF.RowFilter = "suptype='S' and supsubtype='F' ";
                dvSupDedFNF.AllowEdit = true;
                dvSupDedFNF.Sort = "col_code asc";
                dvSupDedFNF.RowStateFilter = DataViewRowState.CurrentRows;

                dvSuppAmt.Table = ds.Tables[0].Copy();
                dvSuppAmt.RowFilter = "suptype='A' and Intype='A'";
                dvSuppAmt.Sort = "col_code asc";
                dvSuppAmt.RowStateFilter = DataViewRowState.CurrentRows;

                // The language column list depends on mGrade and mLangId, so both must be set
                // before this call for the translated names to match.
                if (mIsMultiLang)
                {
                    dsLangCol = LanguageColumnList(mGrade, mLangId);
                }
                if (blnCombineAmt)
                {
                    // The A/P view is built only in combine mode. Otherwise kSuppParentAmt is
                    // forced to -1 and this view stays empty.
                    dvSuppParentAmt.Table = ds.Tables[0].Copy();
                    dvSuppParentAmt.RowFilter = "suptype='A' and Intype='P'";
                    dvSuppParentAmt.Sort = "col_code asc";
                    dvSuppParentAmt.RowStateFilter = DataViewRowState.CurrentRows;

                }

                //********* Dataview -- Ends


                for (i = 0; i < dvDed.Count; i++)
                {
                    // Each index is the position of the same col_code in one type-specific view,
                    // or -1 when that type has no row for this code.
                    int kSupDed = dvSupDed.Find(dvDed[i]["col_code"]);
                    int kSupDedFNF = dvSupDedFNF.Find(dvDed[i]["col_code"]);
                    int kSuppAmt = dvSuppAmt.Find(dvDed[i]["col_code"]);
                    int kSuppParentAmt = blnCombineAmt ? dvSuppParentAmt.Find(dvDed[i]["col_code"]) : -1;
                    // Ordinals 0 through GSpinePayColNo are treated as amounts. Conversion.Val
                    // turns null or non-numeric text into 0, so a missing amount counts as zero.
                    for (j = 0; j < BraneBex.GSpinePayColNo + 1; j++)
                    {
                        if (blnCombineAmt)
                        {
                            // In combine mode A/A amounts are subtracted and A/P amounts added.
                            // For example, base 1000 with A/A 200 and A/P 300 gives 1100. S/N and
                            // S/F amounts are not touched here.
                            if (kSuppAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSuppAmt[kSuppAmt][j]));
                            }
                            if (kSuppParentAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) + Conversion.Val(Convert.ToString(dvSuppParentAmt[kSuppParentAmt][j]));
                            }
                        }
                        else
                        {
                            // In separate mode the S/N, S/F and A/A amounts are all taken out of
                            // the base row so each can show on its own line. For example, base
                            // 1500 with S/N 200, S/F 100 and A/A 50 leaves 1150.
                            if (kSupDed >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSupDed[kSupDed][j]));
                            }
                            if (kSupDedFNF >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSupDedFNF[kSupDedFNF][j]));
                            }
                            if (kSuppAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSuppAmt[kSuppAmt][j]));
                            }
                        }

                    }

                }

                // Clearing the filter exposes the supplementary and arrear rows again. dvDed.Count
                // now equals the table's row count, which the loops below rely on while they index
                // dvDed.Table.Rows directly in query order.
                dvDed.RowFilter = "";
                dvDed.Sort = "col_code asc";
                dvDed.RowStateFilter = DataViewRowState.CurrentRows;

                // AllowVal is added without a type, so it is a string column. The later zero tests
                // parse it again with Conversion.Val.
                dvDed.Table.Columns.Add("AllowVal");
                for (i = 0; i < dvDed.Count; i++)
                {
                    // Each row's amount is read from the column named s followed by its col_code,
                    // after the netting above. For example, col_code 12 reads column s12.
                    sColName = "s" + dvDed.Table.Rows[i]["col_code"];
                    dvDed.Table.Rows[i]["AllowVal"] = Conversion.Val(Convert.ToString(dvDed.Table.Rows[i][sColName]));

                    if (mIsMultiLang)
                    {
                        // Only base rows get a translated name appended, as the name, a dash and
                        // the lcol_name of the first matching language row. The DefaultView filter
                        // is reset for each row.
                        if (Convert.ToString(dvDed.Table.Rows[i]["SupType"]) == "")
                        {
                            dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + dvDed.Table.Rows[i]["col_code"] +
                                                               "'";
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                            if (dsLangCol.Tables[0].DefaultView.Count > 0)
                            {
                                dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + " - " +
                                                                  Convert.ToString(
                                                                      dsLangCol.Tables[0].DefaultView[0][
                                                                          "lcol_name"]);
                            }
                        }

                    }


                    if (blnCombineAmt)
                    {
                        
                    }
                    else
                    {
                        // In separate mode the extra rows keep their own lines, and they are told
                        // apart by the suffix appended to col_name.
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Supplementary";
                        }
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Supp. FNF";
                        }
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Arrears";
                        }

                    }

                }

                // A while loop is used because RemoveAt shifts the later rows down. i advances
                // only when the current row is kept, so no row is skipped.
                i = 0;
                while (i < dvDed.Count)
                {
                    // In combine mode every S/N, S/F, A/P and A/A row is removed, as is any base
                    // row whose AllowVal is zero, so only non-zero base lines remain.
                    if (blnCombineAmt)
                    {
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(Convert.ToString(dvDed.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                    else
                    {
                        // In separate mode S/N, S/F and A/P rows are removed only when their Web*
                        // flag is 0. A/A rows are always removed, and any remaining row with a
                        // zero AllowVal is dropped.
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddSupplimen == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddFNF == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P" && objUserSetup.WebAddArrears == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(Convert.ToString(dvDed.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                }

                //Prepare Payslip Ded Columns
                for (int ii = 0; ii < dvDed.Table.Rows.Count; ii++)
                {
                    // Only the base rows kept on the slip contribute. Their col_codes are joined
                    // with commas onto whatever mPayslipDedColumnCodes already held; for example,
                    // an empty field and codes 3 and 7 give 3,7.
                    if (Convert.ToString(dvDed.Table.Rows[ii]["suptype"]).ToUpper() != "A" && Convert.ToString(dvDed.Table.Rows[ii]["suptype"]).ToUpper() != "S")
                    {
                        if (mPayslipDedColumnCodes == "")
                        {
                            mPayslipDedColumnCodes = Convert.ToString(dvDed.Table.Rows[ii]["col_code"]);
                        }
                        else
                        {
                            mPayslipDedColumnCodes = mPayslipDedColumnCodes + "," + Convert.ToString(dvDed.Table.Rows[ii]["col_code"]);
                        }
                    }
                }

                //To remove multiple columns
                for (i = 0; i < dvDed.Table.Columns.Count; i++)
                {
                    // Each column other than col_name and AllowVal is removed, and i steps back so
                    // the column that shifts into slot i is examined. A removal at index 0 does
                    // not step back, so the column that moves into slot 0 is left for the
                    // RemoveAt(0) after the loop.
                    if (dvDed.Table.Columns[i].ColumnName.ToLower() != "col_name" && dvDed.Table.Columns[i].ColumnName.ToLower() != "allowval")
                    {
                        dvDed.Table.Columns.Remove(dvDed.Table.Columns[i]);
                        if (i > 0)
                        {
                            i--;
                        }
                    }
                }

                // This drops the column that the pass above leaves in slot 0, so the table ends
                // with col_name followed by AllowVal.
                dvDed.Table.Columns.RemoveAt(0);
                // The original query table is discarded and the edited copy takes its place. The
                // Add succeeds because a table made by Copy belongs to no DataSet yet.
                ds.Tables.Clear();
                ds.Tables.Add(dvDed.Table);

                return ds;
            }

            catch (Exception ex)
            {
                // Errors are not rethrown: the exception is kept in GlobalFunctions.gException and
                // the caller gets null.
                GlobalFunctions.gException = ex;
                ds = null; return null;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Reads the Information of  PayslipDed between month year range
        /// </summary>
        /// <param name="mEmpCode"> Employee Code</param>
        /// <param name="frMnthYear"> First month Year</param>
        /// <param name="toMnthYear">Second Monthyear</param>
        /// <returns>Returns the result DataSet</returns>
        public DataSet PayslipDed(int mEmpCode, int frMnthYear, int toMnthYear)
        {
            // This overload runs the same steps as the single-month one over a range of months. It
            // reads only rows with Webflag 1 that are no earlier than
            // ESSDataFilter.PayslipMnthYear, and it does not build mPayslipDedColumnCodes.
            DataSet ds = new DataSet();
            DataView dvDed = new DataView();
            DataView dvSupDed = new DataView();
            DataView dvSupDedFNF = new DataView();
            DataView dvSuppAmt = new DataView();
            DataView dvSuppParentAmt = new DataView();
            int i = 0, j = 0;
            string sColName;
            bool blnCombineAmt = false;

            try
            {
                //************** Setup objUserSetup
                objUserSetup = new HRUserSetup.PayslipUserSetUp(Provider);
                objUserSetup.ReturnPayslipSetup();
                objUserSetup.getWebStdSetting();
                if (objUserSetup.WebCombineAmt == 1)
                {
                    blnCombineAmt = true;
                }
                //************ Ends objUserSetup


                sb.Remove(0, sb.Length);
                sb.Append(" Select ");
                sb.Append(DbCommon.GetColForSql("d", ",", true, "", "s", true, 1));
                // SalYear is neither selected nor grouped, so the rows for one col_code and type
                // across every month in the range fold into a single row.
                sb.Append(" ,emp_code,col_code,col_name,suptype,supsubtype,intype,ColOrder from PayslipDed");
                sb.Append(" where ");
                sb.Append(" slip=1 and ");

                // Four positional ? markers bind in the order the parameters are added below:
                // employee code, range start, range end, then ESSDataFilter.PayslipMnthYear.
                sb.Append(" emp_code=? and");
                sb.Append(" SalYear>=? and SalYear<=?");
                sb.Append(" and slip=1 and Webflag=1 ");

                // With two lower bounds, the effective start is the later of frMnthYear and
                // ESSDataFilter.PayslipMnthYear. For example, bounds 5 and 9 start the range at 9.
                sb.Append(" and SalYear>=?");

                sb.Append(" group by emp_code,suptype,col_code, col_name,supsubtype,intype, ColOrder ");
                sb.Append(" Order by ColOrder, col_code,Intype asc,suptype desc");

                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);
                cmdAtten.Parameters.Add("@PayslipMnthYear", OleDbType.Integer);
                cmdAtten.Parameters["@EmpCode"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                cmdAtten.Parameters["@PayslipMnthYear"].Value = ESSDataFilter.PayslipMnthYear;

                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);


                //********* Dataview -- starts

                dvDed.Table = ds.Tables[0].Copy();
                // The views, netting, labelling and pruning below repeat the single-month overload
                // step for step, so the two copies must be changed together.
                dvDed.RowFilter = "suptype='' or suptype is null";
                dvDed.Sort = "col_code asc";
                dvDed.AllowEdit = true;
                dvDed.AllowNew = true;
                dvDed.RowStateFilter = DataViewRowState.CurrentRows;

                dvSupDed.Table = ds.Tables[0].Copy();
                dvSupDed.RowFilter = "suptype='S' and supsubtype='N' ";
                dvSupDed.AllowEdit = true;
                dvSupDed.Sort = "col_code asc";
                dvSupDed.RowStateFilter = DataViewRowState.CurrentRows;

                dvSupDedFNF.Table = ds.Tables[0].Copy();
                dvSupDedFNF.RowFilter = "suptype='S' and supsubtype='F' ";
                dvSupDedFNF.AllowEdit = true;
                dvSupDedFNF.Sort = "col_code asc";
                dvSupDedFNF.RowStateFilter = DataViewRowState.CurrentRows;

                dvSuppAmt.Table = ds.Tables[0].Copy();
                dvSuppAmt.RowFilter = "suptype='A' and Intype='A'";
                dvSuppAmt.Sort = "col_code asc";
                dvSuppAmt.RowStateFilter = DataViewRowState.CurrentRows;


                if (mIsMultiLang)
                {
                    dsLangCol = LanguageColumnList(mGrade, mLangId);
                }
                if (blnCombineAmt)
                {
                    dvSuppParentAmt.Table = ds.Tables[0].Copy();
                    dvSuppParentAmt.RowFilter = "suptype='A' and Intype='P'";
                    dvSuppParentAmt.Sort = "col_code asc";
                    dvSuppParentAmt.RowStateFilter = DataViewRowState.CurrentRows;

                }

                //********* Dataview -- Ends


                for (i = 0; i < dvDed.Count; i++)
                {
                    int kSupDed = dvSupDed.Find(dvDed[i]["col_code"]);
                    int kSupDedFNF = dvSupDedFNF.Find(dvDed[i]["col_code"]);
                    int kSuppAmt = dvSuppAmt.Find(dvDed[i]["col_code"]);
                    int kSuppParentAmt = blnCombineAmt ? dvSuppParentAmt.Find(dvDed[i]["col_code"]) : -1;
                    for (j = 0; j < BraneBex.GSpinePayColNo + 1; j++)
                    {
                        // Combine mode adds A/P and subtracts A/A; separate mode subtracts S/N,
                        // S/F and A/A. This applies to each of the GSpinePayColNo + 1 leading
                        // ordinals.
                        if (blnCombineAmt)
                        {
                            if (kSuppAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSuppAmt[kSuppAmt][j]));
                            }
                            if (kSuppParentAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) + Conversion.Val(Convert.ToString(dvSuppParentAmt[kSuppParentAmt][j]));
                            }
                        }
                        else
                        {
                            if (kSupDed >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSupDed[kSupDed][j]));
                            }
                            if (kSupDedFNF >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSupDedFNF[kSupDedFNF][j]));
                            }
                            if (kSuppAmt >= 0)
                            {
                                dvDed[i][j] = Conversion.Val(Convert.ToString(dvDed[i][j])) - Conversion.Val(Convert.ToString(dvSuppAmt[kSuppAmt][j]));
                            }
                        }

                    }
                }

                dvDed.RowFilter = "";
                dvDed.Sort = "col_code asc";
                dvDed.RowStateFilter = DataViewRowState.CurrentRows;

                // Because rows were grouped across the months of the range, AllowVal here holds
                // the range figure for each code after netting.
                dvDed.Table.Columns.Add("AllowVal");
                for (i = 0; i < dvDed.Count; i++)
                {
                    sColName = "s" + dvDed.Table.Rows[i]["col_code"];
                    dvDed.Table.Rows[i]["AllowVal"] = Conversion.Val(Convert.ToString(dvDed.Table.Rows[i][sColName]));
                    if (mIsMultiLang)
                    {
                        if (Convert.ToString(dvDed.Table.Rows[i]["SupType"]) == "")
                        {
                            dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + dvDed.Table.Rows[i]["col_code"] +
                                                               "'";
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                            if (dsLangCol.Tables[0].DefaultView.Count > 0)
                            {
                                dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + " - " +
                                                                  Convert.ToString(
                                                                      dsLangCol.Tables[0].DefaultView[0][
                                                                          "lcol_name"]);
                            }
                        }

                    }

                    if (blnCombineAmt)
                    {
                        
                    }
                    else
                    {
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Supplementary";
                        }
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Supp. FNF";
                        }
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvDed.Table.Rows[i]["col_name"] = dvDed.Table.Rows[i]["col_name"] + "-Arrears";
                        }

                    }

                }
                
                // The removal rules match the single-month overload. Combine mode keeps only
                // non-zero base rows; separate mode also keeps extra rows whose Web* flag is not
                // 0.
                i = 0;
                while (i < dvDed.Count)
                {
                    if (blnCombineAmt)
                    {
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(Convert.ToString(dvDed.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                    else
                    {
                        if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "N" && dvDed.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddSupplimen == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "S" && dvDed.Table.Rows[i]["SupSubType"].ToString() == "F" && dvDed.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddFNF == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "P" && objUserSetup.WebAddArrears == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (dvDed.Table.Rows[i]["SupType"].ToString() == "A" && dvDed.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(Convert.ToString(dvDed.Table.Rows[i]["AllowVal"])) == 0)
                        {
                            dvDed.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                }

                //To remove multiple columns
                for (i = 0; i < dvDed.Table.Columns.Count; i++)
                {
                    // The column pruning is the same as in the single-month overload; the
                    // RemoveAt(0) after the loop clears the column left in slot 0.
                    if (dvDed.Table.Columns[i].ColumnName.ToLower() != "col_name" && dvDed.Table.Columns[i].ColumnName.ToLower() != "allowval")
                    {
                        dvDed.Table.Columns.Remove(dvDed.Table.Columns[i]);
                        if (i > 0)
                        {
                            i--;
                        }
                    }
                }

                dvDed.Table.Columns.RemoveAt(0);
                ds.Tables.Clear();
                ds.Tables.Add(dvDed.Table);

                return ds;
            }

            catch (Exception ex)
            {
                // Unlike the single-month overload, this one also stores the message in
                // GlobalFunctions.GErrorMsg.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                ds = null; return null;
            }
            finally
            {

            }

        }



    }
}
