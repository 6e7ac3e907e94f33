/*
 * Loads and queries an employee's monthly attendance summary from the MonthlyAtten table, and
 * builds the list of months used to pick a period. CallFill copies one MonthlyAtten row into this
 * object's fields. IsRecordExistsInMonthlyAtten only tests whether such a row exists, and
 * GetMonthlySummaryMonths lists the months an employee has rows for. FillAttenMonths and
 * FillAttenMonths_Old set up a SqlDataSource that lists Month rows from the first daily attendance
 * date onward. All methods share the sb builder field and run their queries through objDB, and
 * none of them throws: a failure is stored in the ex field, so a caller must check ex to tell an
 * error from an empty result.
 */
using System;
using System.Web.UI.WebControls;
using System.Text;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

using PelriZa;
using PelriZa.Interface;
using WebConnection;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        //Call Display Method for Getting Data

        #region Public Methods

        public void CallFill(int pEmpCode, Int32 pMnthYear, ref OleDbCommand mCmd1)
        {
            // Declared outside the try so the finally block can still close the reader when the
            // query or a conversion fails partway.
            DbDataReader dr = null;
            try
            {
                // sb is an instance field that every method here replaces, so one instance should
                // serve one query at a time.
                sb = new StringBuilder();
                sb = new StringBuilder();

                #region SQL
                // Each column name selected here must match a name read from the reader below;
                // reading a column that is not selected throws IndexOutOfRangeException, which
                // ends in the catch.
                sb.Append(" Select  srno, day_present, sk_leave");
                sb.Append(", priv_leave, cas_leave, compen_leave_enjoy, compen_leave_accrued");
                sb.Append(", OthLeave, wkly_off, paid_holiday, leave_wo_pay");
                sb.Append(", day_absent, ot_hours, TotHrs, LateHrs");
                sb.Append(", EarlyHrs, ExtraHrs, LateMark, Paid_Holiday_Paid");
                sb.Append(", Wkly_Off_paid, gr_code, br_code, dept");
                sb.Append(", not_hours, Extra_Off, WklyOffHrs, L1");
                sb.Append(", L1_increm, L1_ench, L2, L2_increm");
                sb.Append(", L2_ench, L3, L3_increm, L3_ench");
                sb.Append(", L4, L4_increm, L4_ench, L5");
                sb.Append(", L5_increm, L5_ench, ActOTHrs, EffectiveHrs");
                sb.Append(", EffectiveHrsOT, EffectiveHrsShift, CompMinHrs, LatemarkIn");
                sb.Append(", LatemarkOut, AF1, AF2, AF3");
                sb.Append(", AF4, AF5, AF6, AF7");
                sb.Append(", AF8, AF9, AF10, AT1");
                sb.Append(", AT2, AT3, AT4, AT5");
                sb.Append(", AT6, AT7, AT8, AT9");
                sb.Append(", AT10  ");
                sb.Append(" , Adj_PL,Adj_CL,Adj_SL,Adj_OL,Adj_COM,Adj_L1,Adj_L2,Adj_L3,Adj_L4,Adj_L5  ");
                sb.Append(" ,Adj_LWP,Ench_PL,Ench_CL,Ench_SL,Ench_OL,Ench_COM,Ench_L1,Ench_L2,Ench_L3  ");
                sb.Append("  ,Ench_L4,Ench_L5,Ench_LWP ");

                sb.Append(" from MonthlyAtten ");
                sb.Append(" where emp_code= ? and mnth_year =? ");

                mCmd1.CommandText = sb.ToString();
                // OLE DB binds ? markers by position, not by name, so clearing first and then
                // adding empCode before MnthYear is what pairs them with emp_code and mnth_year;
                // swapping the two Add calls would query the wrong row without any error.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@MnthYear", OleDbType.Integer).Value = pMnthYear;
                #endregion

                // mCmd1 only carries the text and parameters here; objDB.ExecReader runs the
                // query.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                
                // With no matching row nothing is assigned, so every field, emp_code and mnth_year
                // included, keeps whatever value it held before the call.
                if (dr.HasRows)
                {
                    // Only the first row is read; any further rows with the same key are ignored.
                    dr.Read();
                    //Row 1
                    srno = Convert.ToInt32(dr["srno"]);
                    // Appending "" turns DBNull into text, and Conversion.Val returns 0 when the
                    // text has no leading number, so a null column loads as 0 instead of throwing;
                    // for example, a stored 1.5 becomes 1.5 and a null becomes 0. srno, on the
                    // line above, lacks this guard, so a null srno throws into the catch and every
                    // later field stays unchanged.
                    day_present = Convert.ToDecimal(Conversion.Val(dr["day_present"] + ""));
                    sk_leave = Convert.ToDecimal(Conversion.Val(dr["sk_leave"] + ""));
                    priv_leave = Convert.ToDecimal(Conversion.Val(dr["priv_leave"] + ""));
                    cas_leave = Convert.ToDecimal(Conversion.Val(dr["cas_leave"] + ""));
                    compen_leave_enjoy = Convert.ToDecimal(Conversion.Val(dr["compen_leave_enjoy"] + ""));
                    compen_leave_accrued = Convert.ToDecimal(Conversion.Val(dr["compen_leave_accrued"] + ""));
                    OthLeave = Convert.ToDecimal(Conversion.Val(dr["OthLeave"] + ""));
                    wkly_off = Convert.ToDecimal(Conversion.Val(dr["wkly_off"] + ""));
                    paid_holiday = Convert.ToDecimal(Conversion.Val(dr["paid_holiday"] + ""));
                    leave_wo_pay = Convert.ToDecimal(Conversion.Val(dr["leave_wo_pay"] + ""));
                    //Row 2
                    day_absent = Convert.ToDecimal(Conversion.Val(dr["day_absent"] + ""));
                    ot_hours = Convert.ToDecimal(Conversion.Val(dr["ot_hours"] + ""));
                    TotHrs = Convert.ToDecimal(Conversion.Val(dr["TotHrs"] + ""));
                    LateHrs = Convert.ToDecimal(Conversion.Val(dr["LateHrs"] + ""));
                    EarlyHrs = Convert.ToDecimal(Conversion.Val(dr["EarlyHrs"] + ""));
                    ExtraHrs = Convert.ToDecimal(Conversion.Val(dr["ExtraHrs"] + ""));
                    LateMark = Convert.ToDecimal(Conversion.Val(dr["LateMark"] + ""));
                    Paid_Holiday_Paid = Convert.ToDecimal(Conversion.Val(dr["Paid_Holiday_Paid"] + ""));
                    //Row 3
                    Wkly_Off_paid = Convert.ToDecimal(Conversion.Val(dr["Wkly_Off_paid"] + ""));
                    // These codes are kept as text; appending to a string makes a null column come
                    // back as an empty string rather than null.
                    gr_code = Convert.ToString(dr["gr_code"] + "");
                    br_code = Convert.ToString(dr["br_code"] + "");
                    dept = Convert.ToString(dr["dept"] + "");
                    not_hours = Convert.ToDecimal(Conversion.Val(dr["not_hours"] + ""));
                    Extra_Off = Convert.ToDecimal(Conversion.Val(dr["Extra_Off"] + ""));
                    WklyOffHrs = Convert.ToDecimal(Conversion.Val(dr["WklyOffHrs"] + ""));
                    //Row 4
                    L1 = Convert.ToDecimal(Conversion.Val(dr["L1"] + ""));
                    L1_increm = Convert.ToDecimal(Conversion.Val(dr["L1_increm"] + ""));
                    L1_ench = Convert.ToDecimal(Conversion.Val(dr["L1_ench"] + ""));
                    L2 = Convert.ToDecimal(Conversion.Val(dr["L2"] + ""));
                    L2_increm = Convert.ToDecimal(Conversion.Val(dr["L2_increm"] + ""));
                    L2_ench = Convert.ToDecimal(Conversion.Val(dr["L2_ench"] + ""));
                    L3 = Convert.ToDecimal(Conversion.Val(dr["L3"] + ""));
                    L3_increm = Convert.ToDecimal(Conversion.Val(dr["L3_increm"] + ""));
                    L3_ench = Convert.ToDecimal(Conversion.Val(dr["L3_ench"] + ""));
                    //Row 5
                    L4 = Convert.ToDecimal(Conversion.Val(dr["L4"] + ""));
                    L4_increm = Convert.ToDecimal(Conversion.Val(dr["L4_increm"] + ""));
                    L4_ench = Convert.ToDecimal(Conversion.Val(dr["L4_ench"] + ""));
                    L5 = Convert.ToDecimal(Conversion.Val(dr["L5"] + ""));
                    L5_increm = Convert.ToDecimal(Conversion.Val(dr["L5_increm"] + ""));
                    L5_ench = Convert.ToDecimal(Conversion.Val(dr["L5_ench"] + ""));
                    ActOTHrs = Convert.ToDecimal(Conversion.Val(dr["ActOTHrs"] + ""));
                    EffectiveHrs = Convert.ToDecimal(Conversion.Val(dr["EffectiveHrs"] + ""));
                    //Row 6
                    EffectiveHrsOT = Convert.ToDecimal(Conversion.Val(dr["EffectiveHrsOT"] + ""));
                    EffectiveHrsShift = Convert.ToDecimal(Conversion.Val(dr["EffectiveHrsShift"] + ""));
                    CompMinHrs = Convert.ToDecimal(Conversion.Val(dr["CompMinHrs"] + ""));
                    LatemarkIn = Convert.ToDecimal(Conversion.Val(dr["LatemarkIn"] + ""));
                    LatemarkOut = Convert.ToDecimal(Conversion.Val(dr["LatemarkOut"] + ""));
                    AF1 = Convert.ToDecimal(Conversion.Val(dr["AF1"] + ""));
                    AF2 = Convert.ToDecimal(Conversion.Val(dr["AF2"] + ""));
                    AF3 = Convert.ToDecimal(Conversion.Val(dr["AF3"] + ""));
                    //Row 7
                    AF4 = Convert.ToDecimal(Conversion.Val(dr["AF4"] + ""));
                    AF5 = Convert.ToDecimal(Conversion.Val(dr["AF5"] + ""));
                    AF6 = Convert.ToDecimal(Conversion.Val(dr["AF6"] + ""));
                    AF7 = Convert.ToDecimal(Conversion.Val(dr["AF7"] + ""));
                    AF8 = Convert.ToDecimal(Conversion.Val(dr["AF8"] + ""));
                    AF9 = Convert.ToDecimal(Conversion.Val(dr["AF9"] + ""));
                    AF10 = Convert.ToDecimal(Conversion.Val(dr["AF10"] + ""));
                    AT1 = Convert.ToDecimal(Conversion.Val(dr["AT1"] + ""));
                    //Row 8
                    AT2 = Convert.ToDecimal(Conversion.Val(dr["AT2"] + ""));
                    AT3 = Convert.ToDecimal(Conversion.Val(dr["AT3"] + ""));
                    AT4 = Convert.ToDecimal(Conversion.Val(dr["AT4"] + ""));
                    AT5 = Convert.ToDecimal(Conversion.Val(dr["AT5"] + ""));
                    AT6 = Convert.ToDecimal(Conversion.Val(dr["AT6"] + ""));
                    AT7 = Convert.ToDecimal(Conversion.Val(dr["AT7"] + ""));
                    AT8 = Convert.ToDecimal(Conversion.Val(dr["AT8"] + ""));
                    //Row 9
                    AT9 = Convert.ToDecimal(Conversion.Val(dr["AT9"] + ""));
                    AT10 = Convert.ToDecimal(Conversion.Val(dr["AT10"] + ""));
                    Adj_PL = Convert.ToDecimal(Conversion.Val(dr["Adj_PL"] + ""));
                    Adj_CL = Convert.ToDecimal(Conversion.Val(dr["Adj_CL"] + ""));
                    Adj_SL = Convert.ToDecimal(Conversion.Val(dr["Adj_SL"] + ""));
                    Adj_OL = Convert.ToDecimal(Conversion.Val(dr["Adj_OL"] + ""));
                    Adj_COM = Convert.ToDecimal(Conversion.Val(dr["Adj_COM"] + ""));
                    Adj_L1 = Convert.ToDecimal(Conversion.Val(dr["Adj_L1"] + ""));
                    Adj_L2 = Convert.ToDecimal(Conversion.Val(dr["Adj_L2"] + ""));
                    Adj_L3 = Convert.ToDecimal(Conversion.Val(dr["Adj_L3"] + ""));
                    Adj_L4 = Convert.ToDecimal(Conversion.Val(dr["Adj_L4"] + ""));
                    //Row 10
                    Adj_L5 = Convert.ToDecimal(Conversion.Val(dr["Adj_L5"] + ""));
                    Adj_LWP = Convert.ToDecimal(Conversion.Val(dr["Adj_LWP"] + ""));
                    Ench_PL = Convert.ToDecimal(Conversion.Val(dr["Ench_PL"] + ""));
                    Ench_CL = Convert.ToDecimal(Conversion.Val(dr["Ench_CL"] + ""));
                    Ench_SL = Convert.ToDecimal(Conversion.Val(dr["Ench_SL"] + ""));
                    Ench_OL = Convert.ToDecimal(Conversion.Val(dr["Ench_OL"] + ""));
                    Ench_COM = Convert.ToDecimal(Conversion.Val(dr["Ench_COM"] + ""));
                    Ench_L1 = Convert.ToDecimal(Conversion.Val(dr["Ench_L1"] + ""));
                    Ench_L2 = Convert.ToDecimal(Conversion.Val(dr["Ench_L2"] + ""));
                    Ench_L3 = Convert.ToDecimal(Conversion.Val(dr["Ench_L3"] + ""));
                    //Row 11
                    Ench_L4 = Convert.ToDecimal(Conversion.Val(dr["Ench_L4"] + ""));
                    Ench_L5 = Convert.ToDecimal(Conversion.Val(dr["Ench_L5"] + ""));
                    Ench_LWP = Convert.ToDecimal(Conversion.Val(dr["Ench_LWP"] + ""));

                    // The key fields are set last, and only after every column above has converted
                    // without error.
                    emp_code = pEmpCode;
                    mnth_year = pMnthYear;
                }
                // Closing here frees the reader on the normal path; the finally block closes it
                // again only if an exception skipped this line.
                dr.Close();
            }
            catch (Exception ex)
            {
                // The error is not rethrown. The exception is kept in the ex field and the method
                // returns normally, so callers check ex.
                this.ex = ex;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }


        }
        public bool IsRecordExistsInMonthlyAtten(int pEmpCode, Int32 pMnthYr, ref System.Data.OleDb.OleDbCommand mCmd1)
        {
            DbDataReader dr = null;
            // rP stays false unless a row is found, so both a missing row and a failed query
            // return false; only ex tells the two apart.
            bool rP = false;

            try
            {
                sb = new StringBuilder();

                // Only existence matters, so just the key column is selected and no row is ever
                // read.
                sb.Append(" SELECT emp_code from MonthlyAtten where emp_code=? and mnth_year=? ");

                // Parameters are added in placeholder order, emp_code then mnth_year, because OLE
                // DB ignores their names.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pMnthYr", OleDbType.Integer).Value = pMnthYr;
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {
                    rP = true;
                }

                dr.Close();

                // Returning inside the try still runs the finally block, which finds the reader
                // already closed.
                return rP;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return rP;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same month list as FillAttenMonths, but puts the earliest daily attendance
        /// date in an inline subquery, so no select parameters are needed. When DailyAttenView is
        /// empty, the subquery yields null, every comparison fails and no months are returned,
        /// whereas FillAttenMonths falls back to today.
        /// </summary>
        public void FillAttenMonths_Old(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mFilterCond)
        {
            try
            {
                sb = new StringBuilder();

                sb.Append(" Select DTFrom AS FromDate , DTTO AS ToDate , Mnth AS Month , Year ");
                sb.Append(" From Month ");
                sb.Append(" Where DTFrom >= ( Select Min(Dt) FROM DailyAttenView) ");
                // mFilterCond is appended straight after a WHERE condition in each half of the
                // UNION, so it must be empty or begin with a connector such as AND.
                sb.Append(mFilterCond);
                // UNION joins the months that start on or after the first attendance date with the
                // month that contains that date, and drops duplicates. For a first date on the
                // 15th, the first half returns the later months and the second half adds the month
                // spanning the 15th.
                sb.Append(" UNION ");
                sb.Append(" Select DTFrom AS FromDate , DTTO AS ToDate , Mnth AS Month , Year ");
                sb.Append(" From Month ");
                sb.Append(" Where (Select Min(Dt) FROM DailyAttenView) >= DTFrom AND (Select Min(Dt) FROM DailyAttenView) <= DTTO ");
                sb.Append(mFilterCond);
                sb.Append(" Order By FromDate Desc ");


                mSqlDataSource1.SelectParameters.Clear();


                // The data source takes its provider from objDB and its connection string from
                // mProvider, so it can run the select itself when a control binds to it.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }

            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        public void FillAttenMonths(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mFilterCond)
        {
            try
            {
                sb = new StringBuilder();

                DataSet ds = new DataSet();

                // mCmd1 here is the instance field, not a parameter, and BraneBex.GetCommand is
                // called on it before use.
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select Min(Dt) Dt FROM DailyAttenView  ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                // The earliest attendance date is fetched first so the month query can take it as
                // a plain parameter instead of a subquery.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);


                // Defaults to the current time, so with no daily attendance the list starts at the
                // month that contains today.
                DateTime mDate = System.DateTime.Now;

                // MIN over an empty view still returns one row whose Dt is null, so the DBNull
                // check, not the row count, is what triggers the fallback to today.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Dt"] != DBNull.Value)
                {
                    mDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["Dt"]);
                }

                

                sb = new StringBuilder();

                sb.Append(" Select DTFrom AS FromDate , DTTO AS ToDate , Mnth AS Month , Year ");
                sb.Append(" From Month ");
                sb.Append(" Where DTFrom >= ? ");
                sb.Append(mFilterCond);
                sb.Append(" UNION ");
                sb.Append(" Select DTFrom AS FromDate , DTTO AS ToDate , Mnth AS Month , Year ");
                sb.Append(" From Month ");
                sb.Append(" Where ? >= DTFrom AND ? <= DTTO ");
                sb.Append(mFilterCond);
                sb.Append(" Order By FromDate Desc ");


                // Clearing first stops parameters from an earlier call from piling up ahead of the
                // three ? markers. Those markers bind by position, so the same date fills the
                // first half's lower bound and both sides of the second half's range test.
                mSqlDataSource1.SelectParameters.Clear();

                // Pass Parameters to mSqlDataSource

                mSqlDataSource1.SelectParameters.Add("@dt1", TypeCode.DateTime, mDate.ToString());
                mSqlDataSource1.SelectParameters.Add("@dt2", TypeCode.DateTime, mDate.ToString());
                mSqlDataSource1.SelectParameters.Add("@dt3", TypeCode.DateTime, mDate.ToString());

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }

            catch (Exception ex)
            {
                // As in the other methods, a failure is reported only through ex, and the data
                // source keeps whatever settings were applied before the error.
                this.ex = ex;
            }
        }

        /// <summary>
        /// Returns the distinct mnth_year values that an employee has rows for, newest first.
        /// </summary>
        public DataSet GetMonthlySummaryMonths(string strEmpCode)
        {
            try
            {
                sb = new StringBuilder();

                DataSet ds = new DataSet();

                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT DISTINCT mnth_Year FROM MonthlyAtten  ");
                sb.Append(" WHERE emp_code = ? ");
                sb.Append(" ORDER BY mnth_year DESC ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // strEmpCode is converted inside the try, so a non-numeric code ends in the catch
                // and returns null rather than throwing.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(strEmpCode);

                return ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            }

            catch (Exception ex)
            {
                this.ex = ex;
                // A null return means the query or the code conversion failed; the cause is in ex.
                return null;
            }
        }
        #endregion //Public Member Methods
    }

}
