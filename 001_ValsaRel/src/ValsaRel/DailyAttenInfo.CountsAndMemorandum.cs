/*
 * Runs the attendance queries and updates for one employee or a filtered set: month-to-date
 * absence and late-mark totals, an attendance list for a date range, the API configuration row
 * used for table replacement, bulk removal of assigned shifts, and the muster and memorandum
 * report data. Every method follows the same path: it takes a command from
 * WebConnection.BraneBex.GetCommand into the shared mCmd1 field, builds SQL in the shared sb
 * builder, binds values to positional ? placeholders in the order they appear, and hands the text
 * and parameters to objDB. Because mCmd1 and sb are reassigned on every call, two calls on one
 * instance must not run at the same time. Errors never propagate out of the try blocks: readers
 * return 0, null or unchanged values, and writers return false, some also keeping the exception in
 * ex.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using PelriZa;
using PelriZa.Interface;
using System.Text;
using SpineEssData;
using WebConnection;
using TorriTix;
using System.Globalization;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        // function to Get Absent Count
        #region "GetEmpAttendanceCount" 
        public double GetABS_Count(int pEmpCode)
        {
            // Sums Portion over every DailyAtten row of the employee in the current calendar month
            // where either day-type slot is ABS, so a row with portion 0.5 adds half a day; any
            // exception yields 0, which callers cannot tell apart from no absences.
            DbDataReader mDr = null;
            try
            {
                double vrtVal = 0;
                DateTime mCurrDt;
                mCurrDt = System.DateTime.Now.Date;
                // Month bounds come from today's date: day 1, then one month later less one day,
                // which always lands on the last day of the month, for example day 31 for a 31-day
                // month or day 28 or 29 for February.
                DateTime startOfMonth = new DateTime(mCurrDt.Year, mCurrDt.Month, 1);
                DateTime endOfMonth = startOfMonth.AddMonths(1).AddDays(-1);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT SUM(DailyAtten.portion) ABS_Count FROM DailyAtten ");
                sb.Append(" WHERE emp_code = ? AND DailyAtten.dt >= ? AND DailyAtten.dt <= ? ");
                sb.Append(" AND (DAType1 = 'ABS' or DAType2 = 'ABS') ");

                mCmd1.CommandText = sb.ToString();
                // Clearing matters because mCmd1 is a shared command that may still hold
                // parameters from an earlier call; OleDb binds by position, so the order employee,
                // start, end must follow the three ? marks.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@dt1"].Value = startOfMonth;
                mCmd1.Parameters["@dt2"].Value = endOfMonth;

                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if ((mDr != null))
                {
                    if (mDr.HasRows == true)
                    {
                        mDr.Read();
                        // SUM gives NULL when no row matches; Convert.ToString turns that into an
                        // empty string and Val of a single space gives 0, while a stored total
                        // such as 2.5 parses to 2.5.
                        vrtVal = Conversion.Val(' ' + Convert.ToString(mDr["ABS_Count"]));
                    }
                    mDr.Close();
                }
                return vrtVal;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                // Closing here as well releases the reader when an exception is thrown after
                // ExecReader; the IsClosed check avoids a second Close after the normal path.
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }
        #endregion

        // function to Get Late Mark Count
        #region "GetLateMark_Count" 
        public void GetLateMark_Count(int pEmpCode, ref int pInLateMark, ref int pOutLateMark, ref int pTotalLateMark)
        {
            // Totals the in, out and combined late marks for the current calendar month into the
            // three ref arguments. An aggregate without grouping still returns one row when
            // nothing matches, and its NULL sums become 0; if the query throws or no reader comes
            // back, the arguments keep the values the caller passed in.
            DbDataReader mDr = null;
            try
            {
                DateTime mCurrDt;
                mCurrDt = System.DateTime.Now.Date;
                DateTime startOfMonth = new DateTime(mCurrDt.Year, mCurrDt.Month, 1);
                DateTime endOfMonth = startOfMonth.AddMonths(1).AddDays(-1);

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT SUM(InLateMark) InLateMarkCnt, SUM(OutLateMark) OutLateMarkCnt, SUM(InLateMark + OutLateMark) TotalLateMarkCnt ");
                sb.Append(" FROM DailyAtten WHERE emp_code = ? AND DailyAtten.dt >= ? AND DailyAtten.dt <= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTO", OleDbType.Date);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@dtFrom"].Value = startOfMonth;
                mCmd1.Parameters["@dtTO"].Value = endOfMonth;

                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if ((mDr != null))
                {
                    if (mDr.HasRows == true)
                    {
                        mDr.Read();
                        // Convert.ToInt32 on the double from Val rounds to the nearest whole
                        // number with halves going to the even neighbour, so a sum of 2.5 becomes
                        // 2 and 3.5 becomes 4.
                        pInLateMark = Convert.ToInt32(Conversion.Val(' ' + Convert.ToString(mDr["InLateMarkCnt"])));
                        pOutLateMark = Convert.ToInt32(Conversion.Val(' ' + Convert.ToString(mDr["OutLateMarkCnt"])));
                        pTotalLateMark = Convert.ToInt32(Conversion.Val(' ' + Convert.ToString(mDr["TotalLateMarkCnt"])));
                    }
                    mDr.Close();
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
            }
        }
        #endregion

        #region "Attendance"   
        #region "GetEmployeeAttendnace"
        /// <summary>
        /// Returns the DailyAtten rows of one employee from dtFrom to dtTo inclusive, with the
        /// UDAType2 marker '---' replaced by an empty string; any error returns null.
        /// </summary>
        public DataSet GetEmpAttendance(int EmpCode,System.DateTime dtFrom,System.DateTime dtTo)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                DataSet ds = new DataSet();

                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT emp_code,  dt, DAType1, DAType2, ");
                sb.Append(" DailyAtten.Portion, UDAType1, (CASE WHEN UDAType2 = '---' then '' ELSE UDAType2 END) AS UDAType2 ");
                sb.Append(" FROM dailyatten  ");
                sb.Append(" WHERE emp_Code = ? AND dt >= ? AND dt <= ? ");

                // Both date parameters share the name @dt, which works because OleDb binds by
                // position: the first value fills dt >= ? and the second dt <= ?, so dtFrom must
                // be added before dtTo.
                mCmd1.Parameters.Add("@emp_Code",OleDbType.Integer).Value= EmpCode;
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = dtFrom;
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = dtTo;
                mCmd1.CommandText = sb.ToString();
                 ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion
        #endregion

        #region "GetApiConfigDetails"   

        #region "GetApiConfigDetails" 
        /// <summary>
        /// Reads the table name and the stored select and update query strings for one API
        /// transaction number from APIConfig; any error returns null.
        /// </summary>
        public DataSet GetApiConfigDetailsForTableReplace(Int32 ApiTransId)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                DataSet ds = new DataSet();

                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT UserTabName,SelQueryStr,UpQueryStr ");
                sb.Append(" FROM APIConfig ");
                sb.Append(" WHERE UserTransNo = ? ");

                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = ApiTransId;
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {

            }
        }
        #endregion

        #region "SaveNewTabName" 
        /// <summary>
        /// Overwrites the three configuration columns for TransNo and reports true once the
        /// statement runs, even when no row has that number, since the affected-row count is not
        /// checked; any failure returns false without recording the exception.
        /// </summary>
        public bool SaveNewTabName(Int32 TransNo, string UpdQry, string SelQry, string TabName)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                sb.Append(" Update ApiConfig Set UserTabName = ? "
                    + ",SelQueryStr = ?"
                    + ",UpQueryStr = ?"
                    + " Where UserTransNo = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // Parameters are added in the order of the ? marks, table name, select query,
                // update query, transaction number, which differs from the argument order where
                // UpdQry comes before SelQry.
                mCmd1.Parameters.Add("@TabName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SelQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UpQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer);

                mCmd1.Parameters["@TabName"].Value = TabName;
                mCmd1.Parameters["@SelQueryStr"].Value = SelQry;
                mCmd1.Parameters["@UpQueryStr"].Value = UpdQry;
                mCmd1.Parameters["@UserTransNo"].Value = TransNo;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally { 
            
            }
        }
        #endregion
        #endregion

        #region "Auto Shift Assign"
        // function to Get Employee with Auto shift
        #region "GetEmployeeWithAutoShiftAssign" 
        public DataSet GetEmployeeWithAutoShiftAssign(String mFilter)
        {
            // Lists employees whose login row has AssignAutoShift = 1, with DISTINCT keeping one
            // row per combination when the join repeats an employee. GetCommand runs before the
            // try, so a failure there reaches the caller; a query failure returns null.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            DataSet ds = null;
            try
            {

                sb.Append(" SELECT DISTINCT EmpInfo.emp_code,EmpInfo.emp_name,EmpInfo.emp_T_Code,EmpUserLogin.AssignAutoShift ");
                sb.Append(" FROM EmpUserLogin ");
                sb.Append(" INNER JOIN Empinfo ON EmpUserLogin.emp_code = Empinfo.Emp_code ");
                sb.Append(" WHERE AssignAutoShift = 1 ");
                // mFilter is appended as raw SQL right after the fixed condition and no parameters
                // are bound, so it must be empty or a complete clause starting with AND or OR and
                // must contain no ? marks.
                sb.Append(mFilter);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                return ds;
            }
            finally
            {
            }
        }
        #endregion

        #region "DeleteAutoShiftAssignData"   
        public Boolean DeleteAutoShiftAssignData
            (String EmpCodes, DateTime fromDate, DateTime toDate, string recDonotDeleteWeekOffShift)
        {
            try
            {
                // Removes ShiftTrans rows for the listed employees from fromDate to toDate
                // inclusive; on failure it returns false and keeps the exception in ex.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                List<int> empCodeList = GetEmpCodeList(EmpCodes);
                // One ? per parsed code builds the IN list; for EmpCodes "'12', 15, x" the list
                // holds 12 and 15 and the clause becomes in(?,? ).
                StringBuilder inList = new StringBuilder();
                for (int i = 0; i < empCodeList.Count; i++)
                {
                    inList.Append(i == 0 ? "?" : ",?");
                }

                sb.Append(" DELETE FROM ShiftTrans WHERE Emp_code in(" + inList.ToString() + " )  and Dt >= ? and Dt <= ? ");
                // Only the exact string Y keeps rows whose shift is marked IsWeeklyOff = 1; any
                // other value, including lower-case y or null, deletes those rows too.
                if (recDonotDeleteWeekOffShift == "Y")
                {
                    sb.Append(" AND shiftid Not IN (SELECT shiftid  FROM shifts WHERE IsWeeklyOff = 1) ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Employee parameters go first and the two dates after them, matching the order of
                // the ? marks in the text.
                for (int i = 0; i < empCodeList.Count; i++)
                {
                    mCmd1.Parameters.Add("@EmpCode" + i, OleDbType.Integer).Value = empCodeList[i];
                }
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@To", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = fromDate;
                mCmd1.Parameters["@To"].Value = toDate;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Splits a comma-separated list and trims spaces, then single quotes, then spaces again,
        /// so both 7 and ' 7 ' give 7. Tokens that are not whole numbers in invariant format are
        /// dropped without notice, duplicates are kept, and null or empty input gives an empty
        /// list.
        /// </summary>
        private static List<int> GetEmpCodeList(string empCodes)
        {
            List<int> list = new List<int>();
            if (string.IsNullOrEmpty(empCodes))
            {
                return list;
            }
            foreach (string code in empCodes.Split(','))
            {
                int value;
                if (int.TryParse(code.Trim().Trim('\'').Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    list.Add(value);
                }
            }
            return list;
        }
        #endregion
        #endregion

        #region "statutory reports"


        #region "GetReport"
        // function to fetch data for shift register report (Used for List data)
        public DataTable GetMusterDtlsForMemorandum(DateTime mfromDate, DateTime mtoDate,
            string mFilters, String strEmpStatus = "")
        {
            // Joins DailyAtten with empinfo on emp_code for rows that have a shift and fall
            // between the two dates inclusive, ordered by date then employee name, and returns the
            // result table or null on failure.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            DataTable dt = null;
            try
            {
                sb.Append(" SELECT DailyAtten.srno,DailyAtten.Dt,empinfo.emp_name,empinfo.emp_t_code, ");
                sb.Append(" DailyAtten.InTime,DailyAtten.OutTime,empinfo.emp_code, ");
                sb.Append(" DailyAtten.ShiftOutTime ,DailyAtten.ShiftInTime, ");
                sb.Append(" DailyAtten.DAType1,DailyAtten.DAType2,DailyAtten.UDAType1, ");
                sb.Append(" DailyAtten.shiftid,DailyAtten.Othrs,DailyAtten.Latehrs,DailyAtten.Earlyhrs, ");
                sb.Append(" DailyAtten.UDatype2,DailyAtten.Portion,DailyAtten.TotHrs ");
                sb.Append(" FROM DailyAtten,empinfo ");
                sb.Append(" WHERE DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" AND Dailyatten.shiftid is not null ");
                sb.Append(" AND DailyAtten.Dt >= ? AND DailyAtten.Dt <= ? ");
                // mFilters is inserted as raw SQL after the date range, so it must start with AND
                // and add no ? marks, or the positions of any parameters bound later would shift.
                sb.Append(mFilters);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = mfromDate;
                mCmd1.Parameters["@ToDate"].Value = mtoDate;
                // SetEmployeeStatus receives both the builder and the command after the two date
                // parameters exist, so anything it appends follows mFilters; ORDER BY is added
                // only afterwards so it stays last in the statement.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY DailyAtten.Dt,empinfo.emp_name ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet
                    (mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                return dt;
            }
            finally
            {
            }
        }
        #endregion
        // function to delete memorandum data
        #region "DeleteRecdsFromMemorandum"   
        private bool DeleteRecdsFromMemorandum(DateTime mFromDate, DateTime mToDate,
            String pFilter,String strEmpStatus="")
        {
            try
            {
                // Deletes DailyAtten_Memorandum rows whose employee joins to EmpInfo within the
                // date range and filter, using the DELETE alias FROM join form; the status clause
                // is added the same way as in the muster query.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" DELETE DailyAtten_Memorandum FROM DailyAtten_Memorandum INNER JOIN EmpInfo ");
                sb.Append(" ON DailyAtten_Memorandum.emp_code=EmpInfo.emp_code ");
                sb.Append(" WHERE dt >=? AND dt <= ? ");
                sb.Append(pFilter);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date);
                mCmd1.Parameters.Add("@todt", OleDbType.Date);
                mCmd1.Parameters["@fromDt"].Value = mFromDate;
                mCmd1.Parameters["@todt"].Value = mToDate;
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                mCmd1.CommandText = sb.ToString();
                // The delete goes through BeginTrans and ExecTrans on objDB rather than
                // ExecNonQuery, so it runs inside the transaction opened here; on failure the
                // method returns false and records the exception in ex.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }
        #endregion
        // function to fetch data for in out report from memorandum data (Used for List data)
        #region "GetInOtrRpt"
        public DataTable GetInOtrRpt_Memorandum(DateTime mfromDate, DateTime mtoDate,
            String mGender, string mFilters,String strEmpStatus)
        {
            // Reads memorandum attendance rows joined to empinfo for the date range, optionally
            // limited to one Sex value, ordered by date ascending; returns null on failure.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            DataTable dt = null;
            try
            {
                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Sex, Dt, DAType1, ");
                sb.Append(" DAType2 ,DailyAtten_Memorandum.Portion, UDAType1, UDAType2, ShiftInTime, ShiftOutTime, DailyAtten_Memorandum.InTime, ");
                sb.Append(" DailyAtten_Memorandum.OutTime, TotHrs, ExtraHrs, LateHrs, EarlyHrs, OtHrs ");
                sb.Append(" FROM DailyAtten_Memorandum INNER JOIN empinfo ");
                sb.Append(" ON DailyAtten_Memorandum.emp_code = empinfo.emp_code ");
                // WHERE 1=1 lets every later condition, including mFilters and any status clause,
                // start with AND.
                sb.Append(" WHERE 1=1 ");
                sb.Append(" AND DailyAtten_Memorandum.Dt >= ? AND DailyAtten_Memorandum.Dt <= ? ");
                // The Sex condition and its parameter are added under the same test, so the third
                // ? exists only when its value does; a null mGender is not equal to the empty
                // string and therefore also adds the condition.
                if (mGender != "")
                {
                    sb.Append(" AND Sex = ? ");
                }
                sb.Append(mFilters);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = mfromDate;
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@ToDate"].Value = mtoDate;
                if (mGender != "")
                {
                    mCmd1.Parameters.Add("@Sex", OleDbType.VarChar);
                    mCmd1.Parameters["@Sex"].Value = mGender;
                }

                // The status clause is appended after mFilters and the optional Sex parameter,
                // keeping placeholders and parameters in the same order, and before ORDER BY.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY DailyAtten_Memorandum.Dt asc ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet
                    (mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                return dt;
            }
            finally
            {
            }

        }

        #endregion

        // function to Get All Shift Information
        #region "GetAllShift" 
        private DataTable GetAllShift()
        {
            // Returns every column of every row in shifts, with no filter or order, or null when
            // the query fails; GetCommand runs before the try, so a failure there reaches the
            // caller.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            DataTable dt = null;
            try
            {

                sb.Append(" SELECT * FROM shifts ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet
                    (mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                return dt;
            }
            finally
            {

            }
        }
        #endregion
        #endregion
    }
}
