/*
 * Builds month-by-month comparison tables of an employee's payslip amounts: one for allowance
 * lines, and one for deduction or variable lines. Each method runs a parameterised OleDb query
 * over a yyyymm range, using the class's shared sb builder, cmdAtten command and objDB connection.
 * It then works on four copies of the result, split by suptype and Intype, to fold arrears and
 * supplementary amounts into the regular rows one month at a time. Next it takes each row's own
 * amount from the column named "s" plus its col_code, drops adjustment rows and zero rows, and
 * pivots what remains into a table with a Particulars column and one Double column per month, such
 * as "Jan 2024". Both methods return a new DataSet holding that table, or null after recording the
 * exception in GlobalFunctions.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using PelriZa.Interface;
using TorriTix;
using SpineEssData;
using System.Data.OleDb;
using WebConnection;

#endregion

namespace BridaFen
{
    /// <summary>
    /// Summary description for Payslip.
    /// </summary>
    public partial class Payslip : EmpInfo
    {
        /// <summary>
        /// Returns the allowance comparison table for mEmpCode between frMnthYear and toMnthYear,
        /// both yyyymm integers such as 202401. Values of any other length make the Substring calls
        /// throw, which ends in the null return.
        /// </summary>
        public DataSet  MonthlyCompAllowOld(int mEmpCode, int frMnthYear, int toMnthYear, string mFilterCond)
       {
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            DataView dvSup = new DataView();
            DataView dvPay = new DataView();
            DataView dvDeduct = new DataView();
            DataTable dt1 = new DataTable();
            DataColumn dc1;
            DataRow dr1=null;
            // dt1 is the output table: Particulars holds the line name, and the month loop adds
            // one Double column per month.
            dt1.Columns.Add("Particulars",System.Type.GetType("System.String"));
            int j = 0;
            int k = 0;
            int i = 0;
            int d = 0;
            string SearchExpression;
            string Paticulars="";
            int monIndex=0;
            // mainDs is the returned container; dt1 is the only table it receives.
            DataSet mainDs=new DataSet();

            
            try
            {
                // sb is shared by the class, so it is emptied first; otherwise this query would be
                // appended to earlier text.
                sb.Remove(0, sb.Length);
                sb.Append(" Select sum(new_basic) as sNew_Basic,");
                // GetColForSql supplies the amount columns. Later code reads them both by position
                // k and by the name "s" plus a col_code, so their order and the "s" prefix passed
                // here both matter.
                sb.Append(DbCommon.GetColForSql("a", ",", true, "", "s", true, 1));
                sb.Append(",SalYear,col_code,col_name,suptype,supsubtype,intype,ColOrder from PayslipAllow");
                // Only rows with Webflag=1 and slip=1 whose SalYear lies inside the inclusive
                // range are read.
                sb.Append(" where emp_code=? And SalYear>=? and SalYear<=?  and Webflag=1 and slip=1  ");
                if (mFilterCond != "")
                {
                    // The condition text is inserted as it stands, so it must be a valid SQL
                    // predicate over PayslipAllow's columns.
                    sb.Append(" and "+ mFilterCond);
                }
                // Grouping yields one row per month, adjustment type and column code, with its
                // amounts summed.
                sb.Append(" group by SalYear,suptype,col_code, col_name,supsubtype,intype,ColOrder");
                sb.Append(" Order by  ColOrder,col_code,Intype asc,suptype desc");
                // GetCommand prepares cmdAtten; only its text and parameters are passed on to
                // objDB.
                BraneBex.GetCommand(ref  cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                // OleDb binds ? markers by position, so these three parameters must be added in
                // the same order as the emp_code marker and the two SalYear markers appear.
                cmdAtten.Parameters.Add("@emp_code", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);                   
                cmdAtten.Parameters["@emp_code"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);
                // monIndex is the month count from start to end. Each yyyymm is rewritten as
                // mm/01/yyyy, passed through GlobalFunctions.FormatDate and converted to a date,
                // and DateDiff counts months between them. For 202311 to 202402 this gives 3, so
                // the loop below runs four times.
                monIndex = System.Convert.ToInt32(DateAndTime.DateDiff("M", System.Convert.ToDateTime(GlobalFunctions.FormatDate(frMnthYear.ToString().Substring(4,2) + "/01/" + frMnthYear.ToString().Substring(0,4),6)), System.Convert.ToDateTime(GlobalFunctions.FormatDate(toMnthYear.ToString().Substring(4, 2) + "/01/" + toMnthYear.ToString().Substring(0, 4), 6)), FirstDayOfWeek.Sunday, FirstWeekOfYear.System));
                // Stepped back one month because the loop increments before use; this way the
                // first pass handles the start month.
                frMnthYear--;
                // These are four independent copies of the result, and each gets its own filter
                // per month. Edits made through dv change only dv's copy, and that copy is the
                // source for everything after the month loop.
                dv.Table = ds.Tables[0].Copy();
                dvDeduct.Table = ds.Tables[0].Copy();
                dvPay.Table = ds.Tables[0].Copy();
                dvSup.Table = ds.Tables[0].Copy();
                for (i = 0; i <=monIndex; i++)
                {
                    frMnthYear++;
                    // Rolls over past December: 202312 becomes 202313, month 13 passes this test,
                    // and the value is rebuilt as 202401.
                    if (System.Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)) > 12)
                    {
                        frMnthYear = System.Convert.ToInt32(System.Convert.ToString((System.Convert.ToInt32(frMnthYear.ToString().Substring(0, 4)) + 1) + "01"));
                    }
                    dc1 = new DataColumn();
                    dc1.DataType = System.Type.GetType("System.Double");
                    // The column name is the abbreviated month name and the year, e.g. "Jan 2024".
                    // The pivot at the end writes into columns by this same text, so both must be
                    // built the same way.
                    dc1.ColumnName = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)), true) + " " + frMnthYear.ToString().Substring(0, 4));
                    dt1.Columns.Add(dc1);
                    // Per month, dv holds the regular rows (blank or null suptype), dvPay holds
                    // suptype A with Intype A, and dvSup holds suptype A with Intype P.
                    dv.RowFilter = "(suptype='' or suptype is null) and SalYear=" + frMnthYear;
                    dv.Sort = "ColOrder,col_code asc";
                    dv.AllowEdit = true;
                    dv.AllowNew = true;
                    dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvDeduct.RowFilter = "suptype='S'  and SalYear=" +frMnthYear;
                    dvDeduct.AllowEdit = true;
                    dvDeduct.Sort = "ColOrder,col_code asc";
                    dvDeduct.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvPay.RowFilter = "suptype='A' and Intype='A'  and SalYear=" + frMnthYear;
                    dvPay.Sort = "ColOrder,col_code asc";
                    dvPay.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvSup.RowFilter = "suptype='A' and Intype='P'  and SalYear=" + frMnthYear;
                    dvSup.Sort = "ColOrder,col_code asc";
                    dvSup.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                    // For each regular row and each column position from 0 to GSpinePayColNo, the
                    // first A/A row with the same col_code is subtracted and the first A/P row
                    // with the same col_code is added. For example, regular 1000, A/A 200 and A/P
                    // 150 give 950. Position 0 is sNew_Basic. Blank or non-numeric cells count as
                    // 0 through Conversion.Val.
                    for (j=0;j < dv.Count;j++)
                    {
                        for (k=0;k < BraneBex.GSpinePayColNo + 1;k++)
                        {
                            for (d=0;d < dvPay.Count;d++)
                            {
                                if (dv[j]["col_code"].ToString() == dvPay[d]["col_code"].ToString())
                                {
                                    dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) - Conversion.Val(string.Concat(dvPay[d][k]));
                                    break;
                                }
                            }
                            for (d=0;d < dvSup.Count;d++)
                            {
                                if (dv[j]["col_code"].ToString() == dvSup[d]["col_code"].ToString())
                                {
                                    dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) + Conversion.Val(string.Concat(dvSup[d][k]));
                                    break;
                                }
                            }
                        }
                    }
                    dv.RowFilter = "";
                    dvPay.RowFilter = "";
                    dvDeduct.RowFilter = "";
                    dvSup.RowFilter = "";
                }
                dv.RowFilter = "";
                dv.Sort = "ColOrder,col_code asc";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                // AllowVal is added without a type, so it is a string column; Conversion.Val reads
                // it back as a number when rows are filtered.
                dv.Table.Columns.Add("AllowVal");
                for (j=0;j < dv.Count;j++)
                {
                    // Each row's own amount sits in the column named "s" plus its col_code;
                    // col_code 12 reads column s12. The view is unfiltered here, so every table
                    // row is visited, in table order.
                    SearchExpression = "s" + dv.Table.Rows[j]["col_code"];
                    dv.Table.Rows[j]["AllowVal"] = (double)Conversion.Val(string.Concat(dv.Table.Rows[j][SearchExpression]));
                    if (dv.Table.Rows[j]["SupType"].ToString() == "S")
                    {
                        // The suffixes make supplementary and arrears lines separate particulars,
                        // because the pivot groups rows by col_name.
                        dv.Table.Rows[j]["col_name"] = dv.Table.Rows[j]["col_name"] + "-Supplementary";
                    }
                    if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows[j]["col_name"] = dv.Table.Rows[j]["col_name"] + "-Arrears";
                    }
                    ;
                }

                // A row is kept only if it is not A/A, S/A or A/P and its AllowVal is nonzero. j
                // advances only when a row stays, because RemoveAt shifts the next row into slot
                // j. What remains are regular rows and supplementary rows whose Intype is not A.
                for (j=0;j < dv.Count;)
                {
                    if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (dv.Table.Rows[j]["SupType"].ToString() == "S" && dv.Table.Rows[j]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (Conversion.Val(string.Concat(dv.Table.Rows[j]["AllowVal"])) == 0.0)
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }

                // Drops every column except col_name, AllowVal and SalYear, compared
                // case-insensitively. After a removal j steps back so that the loop's increment
                // revisits the shifted column. The exception is slot 0: the column that slides
                // into slot 0 is passed over.
                for (j = 0; j < dv.Table.Columns.Count; j++)
                {
                    if (dv.Table.Columns[j].ColumnName.ToLower() != "col_name" && dv.Table.Columns[j].ColumnName.ToLower() != "allowval" && dv.Table.Columns[j].ColumnName.ToLower() != "salyear")
                    {
                        dv.Table.Columns.Remove(dv.Table.Columns[j]);
                        if (j > 0)
                        {
                            j--;
                        }
                    }
                }
                // Removes the column passed over at slot 0, leaving SalYear, col_name and
                // AllowVal, provided it was not one of those three.
                dv.Table.Columns.RemoveAt(0);
                // The month loop leaves i at monIndex + 1, so i is 0 only when the loop never ran;
                // mainDs is still empty either way.
                if(i==0)
                {
                    mainDs.Tables.Clear();
                }
                //need to convert dvresult into a structure having rows in one column and  colums vary row wise
                dv.RowFilter = "";
                dvPay.RowFilter = "";
                dvDeduct.RowFilter = "";
                string rName="";
                // Pivot step: the view is sorted by ColOrder then col_code, and consecutive rows
                // with the same col_name fill one output row. Each row writes its AllowVal into
                // the month column named from its SalYear. A name that reappears after a different
                // name starts a second output row, so rows of one name must sort together.
                for (j = 0; j < dv.Count; j++)
                {
                    if (rName != System.Convert.ToString(dv[j]["col_name"]))
                    {
                        if (rName != "")
                        {
                            // The finished row for the previous name is added only when the next
                            // name starts; the last row is added after the loop.
                            dt1.Rows.Add(dr1);
                        }
                        dr1 = dt1.NewRow();
                        dr1["Particulars"] = dv[j]["col_name"];
                        Paticulars = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(dv[j]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[j]["SalYear"].ToString().Substring(0, 4));
                        dr1[Paticulars] = dv[j]["AllowVal"];
                        rName = System.Convert.ToString(dv[j]["col_name"]);
                        Paticulars="";
                        continue;
                    }

                    Paticulars = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(dv[j]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[j]["SalYear"].ToString().Substring(0, 4));
                    dr1[Paticulars] = dv[j]["AllowVal"];
                    Paticulars = "";
                 
                }
                // dr1 stays null when no rows survived, so a table with headers but no rows is
                // still returned.
                if(dr1!=null)
                {
                    dt1.Rows.Add(dr1);
                }
                mainDs.Tables.Add(dt1);

                return mainDs;
            }
            catch (System.Exception ex)
            {
                // Errors are not thrown to the caller: the exception and its message go to
                // GlobalFunctions and null is returned, so callers must test for null.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds the same monthly table for deductions (pType "d", read from PayslipDed) or, for
        /// any other pType, from PayslipVar; pType is also passed to the column builder. No
        /// new_basic sum or ColOrder column is selected, so column position 0 is the first built
        /// amount column.
        /// </summary>
        public  DataSet MonthlyCompDed (int mEmpCode, int frMnthYear, int toMnthYear, string mFilterCond, string pType)
       {
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            DataView dvSup = new DataView();
            DataView dvPay = new DataView();
            DataView dvDeduct = new DataView();
            DataTable dt1 = new DataTable();
            DataColumn dc1;
            DataRow dr1=null;
            dt1.Columns.Add("Particulars", System.Type.GetType("System.String"));
            int j = 0;
            int k = 0;
            int i = 0;
            int d = 0;
            string SearchExpression;
            string Paticulars,rName;
            int monIndex=0;
            DataSet mainDs=new DataSet();


            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" Select ");
                // The session flag IsWebPayrollDB switches variable lines to GetColForSql_NXV200,
                // and a missing session value converts to false. Reading it needs a current HTTP
                // request with session state.
                if(Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                {
                    sb.Append(DbCommon.GetColForSql_NXV200(pType, ",", true, "", "s", true, 1));
                }
                else
                {
                    sb.Append(DbCommon.GetColForSql(pType, ",", true, "", "s", true, 1));
                }
                sb.Append(",SalYear,col_code,col_name,suptype,supsubtype,intype from ");
                if (pType == "d")
                {
                    sb.Append("PayslipDed");
                }
                else
                {
                    sb.Append("PayslipVar");
                }
                sb.Append(" where emp_code=? And SalYear>=? and SalYear<=? ");
                sb.Append(" and Webflag=1 ");
                // The slip=1 condition is left out for variable lines only.
                if (pType != "v")
                {
                    sb.Append(" and slip=1 ");
                }
                if (mFilterCond != "")
                {
                    sb.Append(" and " + mFilterCond);
                }
                sb.Append(" group by SalYear,suptype,col_code, col_name,supsubtype,intype ");
                // Ordering here is by col_code alone, and the views below sort the same way.
                sb.Append(" Order by  col_code,Intype asc,suptype desc");
                BraneBex.GetCommand(ref  cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                cmdAtten.Parameters.Add("@emp_code", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year1", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year2", OleDbType.Integer);
                cmdAtten.Parameters["@emp_code"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year1"].Value = frMnthYear;
                cmdAtten.Parameters["@Mnth_Year2"].Value = toMnthYear;
                ds = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);
                // Months from start to end, counted as in the allowance method; 202401 to 202401
                // gives 0, which means one pass.
                monIndex = System.Convert.ToInt32(DateAndTime.DateDiff("M", System.Convert.ToDateTime(GlobalFunctions.FormatDate(frMnthYear.ToString().Substring(4, 2) + "/01/" + frMnthYear.ToString().Substring(0, 4), 6)), System.Convert.ToDateTime(GlobalFunctions.FormatDate(toMnthYear.ToString().Substring(4, 2) + "/01/" + toMnthYear.ToString().Substring(0, 4), 6)), FirstDayOfWeek.Sunday, FirstWeekOfYear.System));
                frMnthYear--;
                dv.Table = ds.Tables[0].Copy();
                dvDeduct.Table = ds.Tables[0].Copy();
                dvPay.Table = ds.Tables[0].Copy();
                dvSup.Table = ds.Tables[0].Copy();
                for (i = 0; i <= monIndex; i++)
                {
                    frMnthYear++;
                    if (System.Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)) > 12)
                    {
                        frMnthYear = System.Convert.ToInt32(System.Convert.ToString((System.Convert.ToInt32(frMnthYear.ToString().Substring(0, 4)) + 1) + "01"));
                    }
                    dc1 = new DataColumn();
                    dc1.DataType = System.Type.GetType("System.Double");
                    dc1.ColumnName = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(frMnthYear.ToString().Substring(4, 2)), true) + " " + frMnthYear.ToString().Substring(0, 4));
                    dt1.Columns.Add(dc1);
                    dv.RowFilter = "(suptype='' or suptype is null) and SalYear=" + frMnthYear;
                    dv.Sort = "col_code asc";
                    dv.AllowEdit = true;
                    dv.AllowNew = true;
                    dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvDeduct.RowFilter = "suptype='S'  and SalYear=" + frMnthYear;
                    dvDeduct.AllowEdit = true;
                    dvDeduct.Sort = "col_code asc";
                    dvDeduct.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvPay.RowFilter = "suptype='A' and Intype='A'  and SalYear=" + frMnthYear;
                    dvPay.Sort = "col_code asc";
                    dvPay.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                    dvSup.RowFilter = "suptype='A' and Intype='P'  and SalYear=" + frMnthYear;
                    dvSup.Sort = "col_code asc";
                    dvSup.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                    // vNVar is the number of column positions adjusted per row: GSpinePayColNo
                    // normally, and 200 for variable lines under the web payroll flag. Unlike the
                    // allowance loop, positions run only up to vNVar - 1.
                    int vNVar = BraneBex.GSpinePayColNo;
                    if(Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                    {
                        vNVar = 200;
                    }
                    // Under the web payroll flag, the first S row and the first A/P row with the
                    // same col_code are both added to the regular row, e.g. 500 + 40 + 10 = 550.
                    // Otherwise the A/A amount is subtracted and the A/P amount added, as for
                    // allowances.
                    if(Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]))
                    {
                        for (j=0;j < dv.Count;j++)
                        {
                            for (k=0;k < vNVar;k++)
                            {
                                for (d=0;d < dvDeduct.Count;d++)
                                {
                                    if (dv[j]["col_code"].ToString() == dvDeduct[d]["col_code"].ToString())
                                    {
                                        dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) + Conversion.Val(string.Concat(dvDeduct[d][k]));
                                        break;
                                    }
                                }
                                for (d=0;d < dvSup.Count;d++)
                                {
                                    if (dv[j]["col_code"].ToString() == dvSup[d]["col_code"].ToString())
                                    {
                                        dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) + Conversion.Val(string.Concat(dvSup[d][k]));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (j=0;j < dv.Count;j++)
                        {
                            for (k=0;k < vNVar;k++)
                            {
                                for (d=0;d < dvPay.Count;d++)
                                {
                                    if (dv[j]["col_code"].ToString() == dvPay[d]["col_code"].ToString())
                                    {
                                        dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) - Conversion.Val(string.Concat(dvPay[d][k]));
                                        break;
                                    }
                                }
                                for (d=0;d < dvSup.Count;d++)
                                {
                                    if (dv[j]["col_code"].ToString() == dvSup[d]["col_code"].ToString())
                                    {
                                        dv[j][k] = Conversion.Val(string.Concat(dv[j][k])) + Conversion.Val(string.Concat(dvSup[d][k]));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    dv.RowFilter = "";
                    dvPay.RowFilter = "";
                    dvDeduct.RowFilter = "";
                    dvSup.RowFilter = "";
                }
                dv.RowFilter = "";
                dv.Sort = "col_code asc";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                dv.Table.Columns.Add("AllowVal");
                for (j=0;j < dv.Count;j++)
                {
                    SearchExpression = "s" + dv.Table.Rows[j]["col_code"];
                    // For web payroll variable lines, the col_code text after its first character
                    // is read as an integer, and only values up to 200 get an AllowVal. A value of
                    // 150 is taken; 201 leaves AllowVal empty, which reads as 0 and drops the row
                    // below. A non-numeric remainder throws and ends in the null return.
                    if(Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) && pType == "v")
                    {
                        if(System.Convert.ToInt32(System.Convert.ToString(dv.Table.Rows[j]["col_code"]).Substring(1,System.Convert.ToString(dv.Table.Rows[j]["col_code"]).Length - 1)) <= 200)
                        {
                            dv.Table.Rows[j]["AllowVal"] = (double)Conversion.Val(string.Concat(dv.Table.Rows[j][SearchExpression]));

                        }
                    }
                    else
                    {
                         dv.Table.Rows[j]["AllowVal"] = (double)Conversion.Val(string.Concat(dv.Table.Rows[j][SearchExpression]));
                    }
                    
                    if (dv.Table.Rows[j]["SupType"].ToString() == "S")
                    {
                        dv.Table.Rows[j]["col_name"] = dv.Table.Rows[j]["col_name"] + "-Supplementary";
                    }
                    if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows[j]["col_name"] = dv.Table.Rows[j]["col_name"] + "-Arrears";
                    }
                    ;
                }

                // Same keep rule as for allowances: only regular rows, and S rows whose Intype is
                // not A, with a nonzero AllowVal remain.
                for (j = 0; j < dv.Count; )
                {
                    if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (dv.Table.Rows[j]["SupType"].ToString() == "S" && dv.Table.Rows[j]["InType"].ToString() == "A")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (dv.Table.Rows[j]["SupType"].ToString() == "A" && dv.Table.Rows[j]["InType"].ToString() == "P")
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else if (Conversion.Val(string.Concat(dv.Table.Rows[j]["AllowVal"])) == 0.0)
                    {
                        dv.Table.Rows.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }

                // Same column pruning as in the allowance method; the RemoveAt(0) below drops the
                // column passed over at slot 0.
                for (j = 0; j < dv.Table.Columns.Count; j++)
                {
                    if (dv.Table.Columns[j].ColumnName.ToLower() != "col_name" && dv.Table.Columns[j].ColumnName.ToLower() != "allowval" && dv.Table.Columns[j].ColumnName.ToLower() != "salyear")
                    {
                        dv.Table.Columns.Remove(dv.Table.Columns[j]);
                        if (j > 0)
                        {
                            j--;
                        }
                    }
                }
                dv.Table.Columns.RemoveAt(0);
                if(i==0)
                {
                    mainDs.Tables.Clear();
                }
                dv.RowFilter = "";
                dvPay.RowFilter = "";
                dvDeduct.RowFilter = "";
                rName="";
                // Pivots as in the allowance method; under the col_code sort, a name's months are
                // adjacent when its rows share one col_code.
                for (j = 0; j < dv.Count; j++)
                {
                    if (rName != System.Convert.ToString(dv[j]["col_name"]))
                    {
                        if (rName != "")
                        {
                            dt1.Rows.Add(dr1);

                        }
                        dr1 = dt1.NewRow();
                        dr1["Particulars"] = dv[j]["col_name"];
                        Paticulars = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(dv[j]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[j]["SalYear"].ToString().Substring(0, 4));
                        dr1[Paticulars] = dv[j]["AllowVal"];
                        rName = System.Convert.ToString(dv[j]["col_name"]);
                        Paticulars="";
                        continue;
                    }
                    Paticulars = System.Convert.ToString(DateAndTime.MonthName(System.Convert.ToInt32(dv[j]["SalYear"].ToString().Substring(4, 2)), true) + " " + dv[j]["SalYear"].ToString().Substring(0, 4));
                    dr1[Paticulars] = dv[j]["AllowVal"];
                    Paticulars = "";
                }
                if(dr1!=null)
                {
                    dt1.Rows.Add(dr1);
                }
                mainDs.Tables.Add(dt1);

                return mainDs;
            }
            catch(System.Exception ex)
            {
                // Same error handling: GlobalFunctions holds the exception and its message, and
                // the caller receives null.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                ds=null;
                return null;
            }
            finally
            {
            }
        }
    }
}
