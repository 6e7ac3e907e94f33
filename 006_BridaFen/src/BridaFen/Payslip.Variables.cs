/*
 * Builds per-employee payslip report tables from PayslipVar or PayslipDed rows. Each row holds one
 * pay head (col_code, col_name) for one month (SalYear as yyyyMM), a run of amount columns, and
 * suptype, supsubtype and intype codes that mark supplementary and arrear entries. Both methods
 * query through the shared sb builder and cmdAtten command and copy the result into DataViews
 * filtered by those codes. They adjust each regular row's amounts by its matching special rows,
 * read the amount from the column named "s" plus col_code into AllowVal, then drop unwanted or
 * zero rows and trim the columns. MonthlyCompDedOld pivots a month range into one row per head,
 * while PayslipVariables returns one month as name and amount pairs.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;
using System.Web;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        // this is old version which used to apply hardcoded etc supplimemntory column in web report
        public DataSet MonthlyCompDedOld(int mEmpCode, int frMnthYear, int toMnthYear, string mFilterCond, string pType)
        {
            // Returns a DataSet with one table holding Particulars plus one Double column per
            // month from frMnthYear to toMnthYear. Both bounds must be six-digit yyyyMM integers;
            // anything shorter makes a Substring call throw, which ends in the catch and a null
            // result. pType "d" reads PayslipDed and any other value reads PayslipVar.
            DataSet dsMonthlyComp = new DataSet();

            // Monthly Manpower Order
            DataView dView = new DataView();
            // supplimeneatory
            DataView dViewSup = new DataView();
            // FNF
            DataView dViewFNF = new DataView();

            // Arrear Variable
            DataView dViewArrersAdj = new DataView();

            // Output table of the pivot: Particulars is added now, and month columns are added one
            // per pass of the month loop.
            DataTable dtMonthlyComp = new DataTable();
            DataColumn dcs;
            DataRow dRows = null;

            dtMonthlyComp.Columns.Add("Particulars", typeof(string));

            int i;
            int j;
            int y;
            int x;
            string mOldCol;
            string mcol;
            int diffmonth;
            // The DataSet actually returned; dsMonthlyComp only carries the raw query result.
            DataSet dsConfigVal = new DataSet();

            try
            {
                // sb is a class-level builder shared with PayslipVariables, so it is emptied
                // before every query is built.
                sb.Remove(0, sb.Length);
                sb.Append(" Select ");
                // With the web payroll session flag and pType "v", the column list comes from
                // GetColForSql_NXV200 and iColNo below becomes 200; otherwise GetColForSql is used
                // with GSpinePayColNo amount columns.
                if (System.Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                {
                    sb.Append(DbCommon.GetColForSql_NXV200(pType, ",", true, "", "s", true, 1));
                }
                else
                {
                    sb.Append(DbCommon.GetColForSql(pType, ",", true, "", "s", true, 1));
                }
                // The amount columns lead the select list and these fields follow, so the integer
                // column indexes 0 to iColNo-1 used in the adjustment loop address the amount
                // columns.
                sb.Append(",SalYear,col_code,col_name,suptype,supsubtype,intype from ");
                sb.Append(pType == "d" ? "PayslipDed" : "PayslipVar");
                sb.Append(" where emp_code=? And SalYear>=? and SalYear<=? ");
                sb.Append(" and Webflag=1 ");
                // Rows of PayslipVar are not restricted by slip, while PayslipDed rows must have
                // slip=1.
                if (pType != "v")
                {
                    sb.Append(" and slip=1 ");
                }
                // mFilterCond is appended verbatim after " and ", so it must be a complete
                // condition over the selected table; an empty string adds nothing.
                if (mFilterCond != "")
                {
                    sb.Append(" and ");
                    sb.Append(mFilterCond);
                }
                // Grouping gives one row per month, head and supplementary code combination, which
                // the later Find and filter steps rely on to meet each code once per head.
                sb.Append(" group by SalYear,suptype,col_code, col_name,supsubtype,intype ");
                sb.Append(" Order by  col_code,Intype asc,suptype desc");

                // The three ? markers are bound by position under OleDb, so parameters must be
                // added in the order employee, lower month, upper month; the names only serve to
                // set their values.
                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@emp_code", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);
                cmdAtten.Parameters["@emp_code"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                dsMonthlyComp = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);

                // Each yyyyMM bound is rebuilt as MM/01/yyyy and the whole-month difference is
                // taken. For example, 202311 to 202402 gives 3, so four month columns are made.
                diffmonth = Convert.ToInt32(DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Month, Convert.ToDateTime(GlobalFunctions.FormatDate((frMnthYear.ToString().Substring(4, 2) + "/01/" + frMnthYear.ToString().Substring(0, 4)), 6)), Convert.ToDateTime(GlobalFunctions.FormatDate((toMnthYear.ToString().Substring(4, 2) + "/01/" + toMnthYear.ToString().Substring(0, 4)), 6)), FirstDayOfWeek.Sunday, FirstWeekOfYear.System));

                // Steps one month back because the loop adds one before using the value. For
                // example, 202401 becomes 202400 and then 202401 on the first pass, so month 00
                // never names a column.
                frMnthYear = frMnthYear - 1;

                // Each view gets its own copy of the result, so adjusting amounts through dView
                // never changes the values the arrear views read.
                dView.Table = dsMonthlyComp.Tables[0].Copy();

                dViewSup.Table = dsMonthlyComp.Tables[0].Copy();

                dViewArrersAdj.Table = dsMonthlyComp.Tables[0].Copy();

                dViewFNF.Table = dsMonthlyComp.Tables[0].Copy();

                // Number of leading amount columns the adjustment loop walks; it must match the
                // column builder chosen above.
                int iColNo = BraneBex.GSpinePayColNo;
                if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                {
                    iColNo = 200;
                }

                // Runs diffmonth+1 times, once per month in the range; a negative diffmonth skips
                // the loop and no month columns are created.
                for (j = 0; j <= diffmonth; j++)
                {
                    frMnthYear = frMnthYear + 1;
                    // Rolls the month over the year end. For example, 202312 plus one is 202313,
                    // which is rewritten as 202401.
                    if (Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)) > 12)
                    {
                        frMnthYear = Convert.ToInt32((Convert.ToString(Convert.ToInt32(frMnthYear.ToString().Substring(0, 4)) + 1) + "01"));
                    }

                    dcs = new DataColumn();
                    dcs.DataType = Type.GetType("System.Double");

                    // Column name is the abbreviated month name, a space and the year. The pivot
                    // below rebuilds this exact string from SalYear, so both formats must stay
                    // identical.
                    dcs.ColumnName = Convert.ToString(DateAndTime.MonthName(Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)), true) + " " + frMnthYear.ToString().Substring(0, 4));
                    dtMonthlyComp.Columns.Add(dcs);

                    // Regular rows of this month are those whose suptype is blank or null.
                    dView.RowFilter = "(suptype='' or suptype is null) and SalYear=" + frMnthYear;
                    dView.Sort = "col_code asc";
                    dView.AllowEdit = true;
                    dView.AllowNew = true;
                    dView.RowStateFilter = DataViewRowState.CurrentRows;

                    dViewSup.RowFilter = "suptype='S'  and SalYear=" + frMnthYear;
                    dViewSup.AllowEdit = true;
                    dViewSup.Sort = "col_code asc";
                    dViewSup.RowStateFilter = DataViewRowState.CurrentRows;

                    // Arrear rows are split by intype: A rows are taken away from the regular
                    // amount and P rows are added to it.
                    dViewArrersAdj.RowFilter = "suptype='A' and Intype='A'  and SalYear=" + frMnthYear;
                    dViewArrersAdj.Sort = "col_code asc";
                    dViewArrersAdj.RowStateFilter = DataViewRowState.CurrentRows;

                    dViewFNF.RowFilter = "suptype='A' and Intype='P'  and SalYear=" + frMnthYear;
                    dViewFNF.Sort = "col_code asc";
                    dViewFNF.RowStateFilter = DataViewRowState.CurrentRows;

                    // For each regular head and each amount column, the first A/A row with the
                    // same col_code is subtracted and the first A/P row is added. For example,
                    // 10000 less 1500 plus 400 leaves 8900.
                    for (i = 0; i <= dView.Count - 1; i++)
                    {
                        for (x = 0; x < iColNo; x++)
                        {
                            for (y = 0; y <= dViewArrersAdj.Count - 1; y++)
                            {
                                if (dView[i]["col_code"].ToString() == dViewArrersAdj[y]["col_code"].ToString())
                                {
                                    // Conversion.Val on an empty or null value gives 0, so a
                                    // missing amount on either side counts as zero.
                                    dView[i][x] = Conversion.Val(Convert.ToString(dView[i][x])) - Conversion.Val(Convert.ToString(dViewArrersAdj[y][x]));
                                    break;
                                }
                            }

                            for (y = 0; y <= dViewFNF.Count - 1; y++)
                            {
                                if (dView[i]["col_code"].ToString() == dViewFNF[y]["col_code"].ToString())
                                {
                                    dView[i][x] = Conversion.Val(Convert.ToString(dView[i][x])) + Conversion.Val(Convert.ToString(dViewFNF[y][x]));
                                    break;
                                }
                            }
                        }
                    }

                    dView.RowFilter = "";
                    dViewSup.RowFilter = "";

                    dViewArrersAdj.RowFilter = "";
                    dViewFNF.RowFilter = "";
                }

                // The view now shows every row of the month range sorted by col_code, which the
                // pivot below relies on to keep one head's months together.
                dView.RowFilter = "";
                dView.Sort = "col_code asc";
                dView.RowStateFilter = DataViewRowState.CurrentRows;


                // AllowVal is added without a type, so it holds strings; later steps read it back
                // through Conversion.Val.
                dView.Table.Columns.Add("AllowVal");

                // Walks Table.Rows by index rather than the sorted view. With no filter both have
                // the same count, and table order is the query's ORDER BY.
                for (i = 0; i <= dView.Count - 1; i++)
                {
                    // Each row's own amount sits in the column named "s" plus its col_code; the
                    // other amount columns are dropped later.
                    mcol = "s" + dView.Table.Rows[i]["col_code"];
                    if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                    {
                        // In the 200-column mode AllowVal is set only when the number in the
                        // second and third characters of col_code is at most 200. Otherwise it
                        // stays null, reads as 0, and the row is removed below.
                        if (Convert.ToInt32(Convert.ToString(dView.Table.Rows[i]["col_code"]).Substring(1, 2)) <= 200)
                        {
                            dView.Table.Rows[i]["AllowVal"] = Conversion.Val(Convert.ToString(dView.Table.Rows[i][mcol]));
                        }
                    }
                    else
                    {
                        dView.Table.Rows[i]["AllowVal"] = Conversion.Val(Convert.ToString(dView.Table.Rows[i][mcol]));
                    }

                    if (dView.Table.Rows[i]["SupType"].ToString() == "S")
                    {
                        dView.Table.Rows[i]["col_name"] = dView.Table.Rows[i]["col_name"] + "-Supplementary";
                    }
                    if (dView.Table.Rows[i]["SupType"].ToString() == "A" && dView.Table.Rows[i]["InType"].ToString() == "P")
                    {
                        dView.Table.Rows[i]["col_name"] = dView.Table.Rows[i]["col_name"] + "-Arrears";
                    }
                }

                i = 0;
                // RemoveAt shifts the next row into the same index, so the index only advances
                // when a row is kept. Rows dropped are A/A, S/A, A/P and any with a zero AllowVal.
                while (i < dView.Count)
                {
                    if (dView.Table.Rows[i]["SupType"].ToString() == "A" && dView.Table.Rows[i]["InType"].ToString() == "A")
                    {
                        dView.Table.Rows.RemoveAt(i); // remove data of suppliment arrears
                    }
                    else if (dView.Table.Rows[i]["SupType"].ToString() == "S" && dView.Table.Rows[i]["InType"].ToString() == "A")
                    {
                        dView.Table.Rows.RemoveAt(i); // remove data of suppliment arrears
                    }
                    else if (dView.Table.Rows[i]["SupType"].ToString() == "A" && dView.Table.Rows[i]["InType"].ToString() == "P")
                    {
                        dView.Table.Rows.RemoveAt(i); // remove data of suppliment arrears
                    }
                    else if (Conversion.Val(Convert.ToString(dView.Table.Rows[i]["AllowVal"])) == 0)
                    {
                        dView.Table.Rows.RemoveAt(i);  // remove data where val =0
                    }
                    else
                    {
                        i = i + 1;
                    }
                }

                // Keeps only col_name, AllowVal and SalYear. After a removal at i>0 the index
                // steps back so the shifted column is checked. Removing column 0 does not step
                // back, so the column sliding into index 0 is passed over.
                for (i = 0; i <= dView.Table.Columns.Count - 1; i++)
                {
                    if (dView.Table.Columns[i].ColumnName.ToLower() != "col_name" && dView.Table.Columns[i].ColumnName.ToLower() != "allowval" && dView.Table.Columns[i].ColumnName.ToLower() != "salyear")
                    {
                        dView.Table.Columns.Remove(dView.Table.Columns[i]);
                        if (i > 0)
                        {
                            i = i - 1;
                        }
                    }
                }

                // Drops the column left at index 0 by the loop above, which is not expected to be
                // one of the kept three.
                dView.Table.Columns.RemoveAt(0);

                // j is 0 here only when the month loop never ran, that is when toMnthYear is
                // before frMnthYear.
                if (j == 0)
                {
                    dsConfigVal.Tables.Clear();
                }

                dView.RowFilter = "";
                dViewArrersAdj.RowFilter = "";
                dViewSup.RowFilter = "";

                // mOldCol holds the head name of the output row being filled; empty means no row
                // has been started.
                mOldCol = "";
                // do this loop seperately as if two parameters ie allowance descripton and type dept in same column and there value is in single row then loop will smoothly retrieve value
                for (i = 0; i <= dView.Count - 1; i++)
                {
                    // A new name closes the previous row and starts another. For example, Basic in
                    // Jan 2024 with 5000 and Basic in Feb 2024 with 5100 give one Basic row with
                    // both months. A name that returns later, not next to itself, starts a second
                    // row.
                    if (mOldCol != Convert.ToString(dView[i]["col_name"]))
                    {
                        if (mOldCol != "")
                        {
                            dtMonthlyComp.Rows.Add(dRows);
                        }
                        dRows = dtMonthlyComp.NewRow();
                        dRows["Particulars"] = dView[i]["col_name"];

                        // The target column name is rebuilt from the row's SalYear in the same
                        // format used when the month columns were added.
                        mcol = (Convert.ToString(DateAndTime.MonthName(Convert.ToInt32((dView[i]["SalYear"].ToString()).Substring(4, 2)), true) + " ") + (dView[i]["SalYear"].ToString()).Substring(0, 4));
                        dRows[mcol] = dView[i]["AllowVal"];
                        mOldCol = Convert.ToString(dView[i]["col_name"]);
                        mcol = "";
                    }
                    else
                    {
                        mcol = (Convert.ToString(DateAndTime.MonthName(Convert.ToInt32((dView[i]["SalYear"].ToString()).Substring(4, 2)), true) + " ") + (dView[i]["SalYear"].ToString()).Substring(0, 4));
                        dRows[mcol] = dView[i]["AllowVal"];
                        mcol = "";
                    }
                }
                // dRows stays null when no row survived, and the table is then returned with only
                // its header columns.
                if (dRows != null)
                {
                    dtMonthlyComp.Rows.Add(dRows);
                }
                // dtMonthlyComp was created here and belongs to no other DataSet, so it can be
                // added.
                dsConfigVal.Tables.Add(dtMonthlyComp);
                return dsConfigVal;
            }
            catch (Exception exc)
            {
                // Error details go to shared GlobalFunctions fields, and callers see only a null
                // result.
                GlobalFunctions.gException = exc;
                GlobalFunctions.GErrorMsg = exc.Message;
                dsMonthlyComp = null;
                return null;
            }
            finally
            {
            }
        }

        // ********** Payslip Variables ***********
        //   Display payslip monthly report (salvar.aspx) NPS Version	 
        public DataSet PayslipVariables(int mEmpCode, int mMnthYear)
        {
            // Returns one month (mMnthYear as yyyyMM) for one employee as a table of col_name and
            // AllowVal. WebCombineAmt from the web setup picks between two modes: folding arrears
            // into the regular line, or showing supplementary, FNF and arrear lines separately.
            DataSet dsMonthlyComp = new DataSet();
            DataView dView = new DataView();
            // supplimeneatory
            DataView dViewSup = new DataView();
            // supplimeneatory(FNF)
            DataView dViewSupNFF = new DataView();
            // Arrear Supplimentary
            DataView dViewArrersSupp = new DataView();
            //DataView for arrear add amount
            DataView dViewArrersAdj = new DataView();

            int row;
            int c;
            string mcol;
            bool mAdjArr = false;
            try
            {
                // Loads the payslip and web settings. WebCombineAmt, WebAddSupplimen, WebAddFNF
                // and WebAddArrears read later all come from this setup object.
                objUserSetup = new HRUserSetup.PayslipUserSetUp(Provider);
                objUserSetup.ReturnPayslipSetup();

                // method to retrive web datatables settings and assign it to hrusersetup
                objUserSetup.getWebStdSetting();
                if (objUserSetup.WebCombineAmt == 1)
                {
                    mAdjArr = true;
                }

                sb.Remove(0, sb.Length);
                sb.Append(" Select ");
                // Always the standard variable column builder, so the adjustment loop below walks
                // GSpinePayColNo-based column indexes.
                sb.Append(DbCommon.GetColForSql("v", ",", true, "", "s", true, 1));
                // Add Sorting Order to fetch Proper Allowance/Deduction
                sb.Append(",emp_code,col_code,col_name,suptype,supsubtype,intype,salYear, ColOrder from PayslipVar");
                // Only slip=1 rows of the single month are read.
                sb.Append(" where  slip=1 and emp_code=? and SalYear=?");
                sb.Append(" group by emp_code,salYear,suptype,supsubtype,col_code, col_name,intype,ColOrder ");
                // This ORDER BY fixes the row order of the returned table, because rows are later
                // read and returned in table order, not view order.
                sb.Append(" Order by ColOrder,col_code,Intype asc,suptype desc");

                // Placeholders are positional under OleDb, so the employee parameter must be added
                // before the month.
                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year", OleDbType.Integer);
                cmdAtten.Parameters["@EmpCode"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year"].Value = mMnthYear;
                dsMonthlyComp = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);

                // Regular rows have blank or null suptype. The col_code sort on every view is what
                // lets Find look rows up by col_code below.
                dView.Table = dsMonthlyComp.Tables[0].Copy();
                //change made on 20-Jan-2012 for changed payslip masters
                dView.RowFilter = "suptype='' or suptype is null";
                dView.Sort = "col_code asc";
                dView.AllowEdit = true;
                dView.AllowNew = true;
                dView.RowStateFilter = DataViewRowState.CurrentRows;

                dViewSup.Table = dsMonthlyComp.Tables[0].Copy();
                // S rows are split by supsubtype into N (supplementary) and F (supplementary FNF)
                // views.
                dViewSup.RowFilter = "suptype='S' and supsubtype='N' ";
                dViewSup.AllowEdit = true;
                dViewSup.Sort = "col_code asc";
                dViewSup.RowStateFilter = DataViewRowState.CurrentRows;

                dViewSupNFF.Table = dsMonthlyComp.Tables[0].Copy();
                dViewSupNFF.RowFilter = "suptype='S' and supsubtype='F' ";
                dViewSupNFF.AllowEdit = true;
                dViewSupNFF.Sort = "col_code asc";
                dViewSupNFF.RowStateFilter = DataViewRowState.CurrentRows;

                dViewArrersAdj.Table = dsMonthlyComp.Tables[0].Copy();
                dViewArrersAdj.RowFilter = "suptype='A' and Intype='A'";
                dViewArrersAdj.Sort = "col_code asc";
                dViewArrersAdj.RowStateFilter = DataViewRowState.CurrentRows;

                // dsLangCol is loaded only in multi-language mode and read later only under the
                // same flag.
                if (mIsMultiLang)
                {
                    dsLangCol = LanguageColumnList(mGrade, mLangId);
                }

                // for Setting Arrear Adj according to Web dt setting
                if (mAdjArr)
                {
                    // The A/P view is built only in combine mode; outside it iArrSupp is forced to
                    // -1, so this view is never read.
                    dViewArrersSupp.Table = dsMonthlyComp.Tables[0].Copy();
                    dViewArrersSupp.RowFilter = "suptype='A' and Intype='P'";
                    dViewArrersSupp.Sort = "col_code asc";
                    dViewArrersSupp.RowStateFilter = DataViewRowState.CurrentRows;
                }

                row = 0;
                c = 0;

                //For AllowVal
                while (row <= dView.Count - 1)
                {
                    c = 0;
                    // Find searches on the col_code sort key and returns a matching row's index,
                    // or -1 when the head has no such entry.
                    int iAdj = dViewArrersAdj.Find(dView[row]["col_code"]);
                    int iArrSupp = mAdjArr ? dViewArrersSupp.Find(dView[row]["col_code"]) : -1;
                    int iSup = dViewSup.Find(dView[row]["col_code"]);
                    int iSupNFF = dViewSupNFF.Find(dView[row]["col_code"]);
                    // The do-while covers columns 0 through GSpinePayColNo inclusive, so it always
                    // runs at least once.
                    do
                    {
                        // Combine mode subtracts the A/A amount and adds the A/P amount. For
                        // example, 12000 less 2000 plus 500 leaves 10500 on the regular line.
                        if (mAdjArr)
                        {
                            //then payslip allowance will be calculated by adding adjustment amount
                            if (iAdj < 0)
                            {
                            }
                            else
                            {
                                dView[row][c] = Conversion.Val(Convert.ToString(dView[row][c])) - Conversion.Val(Convert.ToString(dViewArrersAdj[iAdj][c]));
                            }

                            if (iArrSupp < 0)
                            {
                            }
                            else
                            {
                                dView[row][c] = Conversion.Val(Convert.ToString(dView[row][c])) + Conversion.Val(Convert.ToString(dViewArrersSupp[iArrSupp][c]));
                            }
                        }
                        else
                        {
                            // Separate mode subtracts the S/N, S/F and A/A amounts and leaves A/P
                            // untouched. For example, 12000 less 1000 supplementary leaves 11000,
                            // and the 1000 can appear on its own line below.
                            if (iSup < 0)
                            {
                            }
                            else
                            {
                                dView[row][c] = Conversion.Val(Convert.ToString(dView[row][c])) - Conversion.Val(Convert.ToString(dViewSup[iSup][c]));
                            }

                            if (iSupNFF < 0)
                            {
                            }
                            else
                            {
                                dView[row][c] = Conversion.Val(Convert.ToString(dView[row][c])) - Conversion.Val(Convert.ToString(dViewSupNFF[iSupNFF][c]));
                            }

                            if (iAdj < 0)
                            {
                            }
                            else
                            {
                                dView[row][c] = Conversion.Val(Convert.ToString(dView[row][c])) - Conversion.Val(Convert.ToString(dViewArrersAdj[iAdj][c]));
                            }
                        }

                        c = c + 1;
                    }
                    while (c <= BraneBex.GSpinePayColNo);
                    row = row + 1;
                }

                // Clearing the filter exposes every row, special ones included, for the AllowVal
                // and removal passes.
                dView.RowFilter = "";
                dView.Sort = "col_code asc";
                dView.RowStateFilter = DataViewRowState.CurrentRows;

                dView.Table.Columns.Add("AllowVal");
                row = 0;
                for (row = 0; row <= dView.Count - 1; row++)
                {
                    mcol = "s" + dView.Table.Rows[row]["col_code"];

                    // Each row's own amount is read from the column named "s" plus its col_code.
                    dView.Table.Rows[row]["AllowVal"] = Conversion.Val(Convert.ToString(dView.Table.Rows[row][mcol]));

                    // if mulitlanguge then convert desc into new lang
                    if (mIsMultiLang)
                    {
                        // Convert.ToString of a null field gives "", so this matches both blank
                        // and null suptype, that is regular rows only.
                        if (Convert.ToString(dView.Table.Rows[row]["SupType"]) == "")
                        {
                            // col_code is quoted as text in the filter, and the first match
                            // supplies the translated name appended after " - ".
                            dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + (dView.Table.Rows[row]["col_code"]) + "'";
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                            if (dsLangCol.Tables[0].DefaultView.Count > 0)
                            {
                                dView.Table.Rows[row]["col_name"] = dView.Table.Rows[row]["col_name"] + " - " + Convert.ToString(dsLangCol.Tables[0].DefaultView[0]["lcol_name"]);
                            }
                        }
                    }

                    if (mAdjArr)
                    {
                        //do nothing
                    }
                    else
                    {
                        // Labels are added only in separate mode; in combine mode these rows are
                        // all removed below.
                        if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "N" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            dView.Table.Rows[row]["col_name"] = dView.Table.Rows[row]["col_name"] + "-Supplementary";
                        }
                        if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "F" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            dView.Table.Rows[row]["col_name"] = dView.Table.Rows[row]["col_name"] + "-Supp. FNF";                            
                        }
                        if (dView.Table.Rows[row]["SupType"].ToString() == "A" && dView.Table.Rows[row]["InType"].ToString() == "P")
                        {
                            dView.Table.Rows[row]["col_name"] = dView.Table.Rows[row]["col_name"] + "-Arrears";
                        }
                    }
                }

                row = 0;
                // RemoveAt shifts the next row into the same index, so the index only advances
                // when a row is kept.
                while (row < dView.Count)
                {
                    if (mAdjArr)
                    {
                        if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "N" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "F" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "A" && dView.Table.Rows[row]["InType"].ToString() == "P")
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "A" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            // Remove data of Basic Arrear Add
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (Conversion.Val(Convert.ToString(dView.Table.Rows[row]["AllowVal"])) == 0)
                        {
                            // remove data where val =0
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else
                        {
                            row = row + 1;
                        }
                    }
                    else
                    {
                        // In separate mode each special line is kept only when its web setting is
                        // nonzero. A/A rows and zero amounts are always removed.
                        if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "N" && dView.Table.Rows[row]["InType"].ToString() == "A" && objUserSetup.WebAddSupplimen == 0)
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "S" && dView.Table.Rows[row]["SupSubType"].ToString() == "F" && dView.Table.Rows[row]["InType"].ToString() == "A" && objUserSetup.WebAddFNF == 0)
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "A" && dView.Table.Rows[row]["InType"].ToString() == "P" && objUserSetup.WebAddArrears == 0)
                        {
                            // remove data of suppliment arrears
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (dView.Table.Rows[row]["SupType"].ToString() == "A" && dView.Table.Rows[row]["InType"].ToString() == "A")
                        {
                            // Remove data of Basic Arrear Add
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else if (Conversion.Val(Convert.ToString(dView.Table.Rows[row]["AllowVal"])) == 0)
                        {
                            // remove data where val =0
                            dView.Table.Rows.RemoveAt(row);
                        }
                        else
                        {
                            row = row + 1;
                        }
                    }
                }

                // Keeps only col_name and AllowVal, using the same step-back rule as the older
                // method. The column shifted into index 0 after its removal is skipped here.
                for (c = 0; c <= dView.Table.Columns.Count - 1; c++)
                {
                    if (dView.Table.Columns[c].ColumnName.ToLower() != "col_name" && dView.Table.Columns[c].ColumnName.ToLower() != "allowval")
                    {
                        dView.Table.Columns.Remove(dView.Table.Columns[c]);
                        if (c > 0)
                        {
                            c = c - 1;
                        }
                    }
                }
                // Drops the column left at index 0 by the loop above.
                dView.Table.Columns.RemoveAt(0);

                // The query table is discarded. dView.Table came from Copy() and so belongs to no
                // DataSet, which lets it be added here.
                dsMonthlyComp.Tables.Clear();
                dsMonthlyComp.Tables.Add(dView.Table);

                return dsMonthlyComp;
            }
            catch (Exception exc)
            {
                // Only the exception object is stored, and the caller receives null.
                GlobalFunctions.gException = exc;
                dsMonthlyComp = null;
                return null;
            }
            finally
            {
            }
        }
    }
}
