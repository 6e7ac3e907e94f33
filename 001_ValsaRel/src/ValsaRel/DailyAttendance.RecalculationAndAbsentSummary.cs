/*
 * Rebuilds daily attendance rows from raw punches over a date range, and builds absent/present
 * summary data sets for reports. The recalculation takes every employee in the roster query day by
 * day. For each day it reads the shift from tempAttenEmpShift and pulls that employee's punches
 * inside the shift's cut-off window from Attendence. It feeds those punches one at a time into
 * UpdateDailyAttendance2015_NEW, or calls UpdateDailyAttendance2015 once when there are none, then
 * makes a second pass over weekly-off and holiday rows. The instance members sb, mCmd1, objDB,
 * mProvider and ex are shared by all three methods, so sb and mCmd1 are reset before each query is
 * built. The report methods build one aggregate query whose grouping, joins and date expression
 * depend on Groupby and BraneBex.GDatabaseType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Microsoft.VisualBasic;
using PelriZa.Interface;
using WebConnection;
using HRUserSetup;
using PelriZa;
using TorriTix;
using BridaFen;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region Recalculate Attendance

        /// <summary>
        /// Recalculate Attendance for the given date range
        /// </summary>
        /// <param name="pFromDate">From date</param>
        /// <param name="pToDate">To Date</param>
        /// <param name="IsSwipeDtSettoNull">Pass False if it is calling from Monthly or Yearly Recalculation Process</param>
        public bool ReCalculateAttendance_NEW(DateTime pFromDate, DateTime pToDate, string pFilter, bool IsSwipeDtSettoNull = true)
        {
            // Holds emp_code, do_join and do_resign per employee; the day loop reads these
            // columns, not the EmpInfo object, to skip days before joining and to stop after
            // resigning.
            DataTable dtEmpList = new DataTable();

            DataTable dtAttenData = null;
            // All of these commands are prepared once, before the loops, with empty parameters;
            // inside the loops only the parameter values change.
            OleDbCommand objAttenCmd = null;
            OleDbCommand objAttenCmd1 = null;
            OleDbCommand objDailyAttenCmd = null;
            OleDbCommand cmdEmployeeShift = null;
            System.Data.Common.DbDataReader objReader = null;

            BridaFen.EmpInfo objEmp = null;
            PayslipUserSetUp objPayUserSetup = null;
            // Set only when a punch's Swipedt is empty, and reset after every punch, so one
            // punch's result never carries over to the next.
            bool blnSwipeDtProcessed = false;
            // Day cursor; it is reset to pFromDate at the start of each employee.
            DateTime dt = pFromDate;
            DateTime? In;
            DateTime? Out;
            DateTime? EntryDateTime;
            // Stays 0 when no shift row exists for the day or ShiftId is blank; such days are
            // skipped entirely.
            int ShiftID = 0;
            Shifts shifts = null;
            // Negative minute offset from the shift cut-off back to the start of that day's punch
            // window.
            double preMins = 0;
            try
            {
                shifts = new Shifts(mProvider);
                string strEmpCodeList = string.Empty;
                // When the sandwich-leave check fails, nothing is updated: the method logs and
                // returns false. strEmpCodeList is filled through ref, and it decides which of the
                // two messages is written.
                if (!isSandWichLeavesAssigned(ref strEmpCodeList, pFilter))
                {
                    if(strEmpCodeList == "")
                    {
                        TorriTix.GlobalFunctions.WriteLog("Can not start recalculation process as Sandwich leave(s) not configured for WO/PH", "Attendance", "Recalculate");
                    }
                    else
                    {
                        // The collected list carries trailing commas, which Trim(',') strips
                        // before it goes into the log text.
                        TorriTix.GlobalFunctions.WriteLog("Can not start recalculation process as Sandwich leave(s) not configured for WO/PH and for grade" + strEmpCodeList.Trim(','), "Attendance", "Recalculate");
                    }

                    return false;
                }
                //Build Query to get salary roster for all employee
                sb = new StringBuilder();
                // Attendance settings are loaded once here and passed to every update call for
                // every employee and day.
                objPayUserSetup = new PayslipUserSetUp(mProvider);
                objPayUserSetup.getAttendanceSetting();
                objPayUserSetup.GetAttenSett();

                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                // Roster query: only empinfo rows with checker='Y' whose employment overlaps the
                // range at all.
                sb.Append(" SELECT empinfo.emp_code, empinfo.do_resign, empinfo.do_join FROM empinfo ");
                sb.Append(" where empinfo.checker='Y' ");
                // OLE DB binds ? markers by position, so the Add calls below must follow this
                // order. For a 1st–31st range, someone who joined on the 15th or resigned on the
                // 10th is still listed.
                sb.Append(" And (empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                // pFilter is appended as raw SQL after a condition, so it must be empty or start
                // with a conjunction such as " and ".
                sb.Append(pFilter);
                sb.Append(" ORDER BY empinfo.emp_code ");
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;

                mCmd1.CommandText = sb.ToString();

                // The Add calls above have already set the parameter values, so the command is
                // executed as-is.
                dtEmpList = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                //Condition added to avoid Query execution in case of IsSwipeDtSettoNull = False
                if (IsSwipeDtSettoNull == true)
                {

                    // Clears Swipedt on every non-'X' punch in the range for the listed employees,
                    // so every later punch is seen as not yet applied. When IsSwipeDtSettoNull is
                    // false, existing Swipedt values remain and only punches whose Swipedt is
                    // already empty are replayed after the first.
                    sb.Clear();
                    sb.Append(" UPDATE ");
                    // The UPDATE takes a different shape for each database type. Type 2 gets
                    // UPDATE Attendence SET ... FROM the join. Type 3 wraps the join and WHERE in
                    // a subquery that is closed and given its SET clause at the end. Type 4 puts
                    // SET directly after the join.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" Attendence SET Swipedt = NULL FROM ");
                            break;
                        case 3:
                            sb.Append(" (SELECT Swipedt FROM ");
                            break;
                    }
                    sb.Append(" Attendence INNER JOIN empinfo on empinfo.emp_code=Attendence.emp_code ");


                    switch (BraneBex.GDatabaseType)
                    { 
                        case 4:
                            sb.Append(" SET Swipedt = NULL ");
                            break;
                    }

                    sb.Append(" WHERE 1=1 ");
                    //START: Optimization of Recalculation Query
                    sb.Append(" and Attendence.In_Out <> 'X' ");
                    // The Attendence.Dt bounds come before the employment bounds in the text, and
                    // the four parameters below are added in that same order.
                    sb.Append(" and Attendence.Dt >=? and Attendence.Dt <= ?  ");
                    //END: Optimization of Recalculation Query
                    sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                    sb.Append(pFilter);

                    switch (BraneBex.GDatabaseType)
                    {
                        case 3:
                            sb.Append(") SET Swipedt = NULL ");
                            break;
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    //START: Optimization of Recalculation Query
                    mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                    //END: Optimization of Recalculation Query
                    mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

                StringBuilder sbPunch = new StringBuilder();
                // Punches are selected by EntryDateTime rather than Dt, so punches inside the
                // shift window that fall on the neighbouring calendar date are included. Sorting
                // by dt and Entry_Time makes row 0 the earliest punch.
                sbPunch.Append(" select srno,In_Out,Entry_Time, EntryDateTime from Attendence where emp_code=? ");
                sbPunch.Append(" AND EntryDateTime >= ? AND EntryDateTime <= ? ");
                sbPunch.Append(" and Attendence.In_Out <> 'X' ");
                sbPunch.Append(" order by dt,Entry_Time ");

                // The three parameters are added without values; emp_code and the two window ends
                // are set per employee and day.
                BraneBex.GetCommand(ref objAttenCmd1);

                objAttenCmd1.CommandText = sbPunch.ToString();
                objAttenCmd1.Parameters.Clear();

                objAttenCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                objAttenCmd1.Parameters.Add("@Dt1", OleDbType.Date);
                objAttenCmd1.Parameters.Add("@Dt2", OleDbType.Date);

                BraneBex.GetCommand(ref objAttenCmd);
                // Reads Swipedt from the database at the moment each punch is reached, so it sees
                // any value written earlier in the same run, not the value captured when the punch
                // list was read.
                objAttenCmd.CommandText = "Select Swipedt from Attendence where srno = ? and Attendence.In_Out <> 'X' ";
                objAttenCmd.Parameters.Clear();

                objAttenCmd.Parameters.Add("@srno", OleDbType.Integer);

                BraneBex.GetCommand(ref objDailyAttenCmd);

                // Used after replaying punches to check whether the employee already has a
                // DailyAtten row for the day.
                objDailyAttenCmd.CommandText = "Select srno from DailyAtten where emp_code=? and Dt=? ";
                objDailyAttenCmd.Parameters.Clear();

                objDailyAttenCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                objDailyAttenCmd.Parameters.Add("@Dt", OleDbType.Date);

                //START: Fetching Employee Shift
                BraneBex.GetCommand(ref cmdEmployeeShift);

                // Per-day shift assignment; a non-null AltShiftId takes precedence over ShiftId.
                cmdEmployeeShift.CommandText = " SELECT dt, Emp_code, ShiftId, AltShiftId FROM tempAttenEmpShift WHERE Emp_code = ? AND dt = ? ";
                cmdEmployeeShift.Parameters.Clear();
                cmdEmployeeShift.Parameters.Add("@Emp_code", OleDbType.Integer);
                cmdEmployeeShift.Parameters.Add("@dt", OleDbType.Date);

                //END: Fetching Employee Shift

                //For Every Employee
                for (int i = 0; i < dtEmpList.Rows.Count; i++)
                {

                    // A fresh EmpInfo is filled per employee and passed to every update call for
                    // that employee's days.
                    objEmp = new EmpInfo(mProvider);
                    objEmp.CallFill_EmpInfo(Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]));

                    dt = pFromDate;

                    //For every day for an emp
                    while (dt.Date <= pToDate.Date)
                    {
                        // Days before joining are stepped over. A resignation date earlier than
                        // the day ends this employee's loop, since every later day is also after
                        // resigning. A null do_resign converts to "" and never breaks.
                        if (Convert.ToDateTime(dtEmpList.Rows[i]["do_join"]).Date > dt.Date)
                        {
                            dt = dt.AddDays(1);
                            continue;
                        }

                        if (Convert.ToString(dtEmpList.Rows[i]["do_resign"]) != "" && Convert.ToDateTime(dtEmpList.Rows[i]["do_resign"]).Date < dt.Date)
                        {
                            break;
                        }

                        //START: Fetching Employee Shift

                        cmdEmployeeShift.Parameters["@Emp_code"].Value = Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]);
                        // dt carries the time of pFromDate, and later days come from AddDays, so
                        // the same time of day is compared against tempAttenEmpShift.dt.
                        cmdEmployeeShift.Parameters["@dt"].Value = dt;

                        ShiftID = 0;
                        // The reader is closed right after reading one row, before any other query
                        // for this day runs.
                        objReader = objDB.ExecReader(cmdEmployeeShift.CommandText, cmdEmployeeShift.Parameters);
                        if (objReader != null)
                        {
                            if (objReader.HasRows == true)
                            {
                                objReader.Read();
                                // Conversion.Val turns blank or non-numeric text into 0, so a
                                // blank ShiftId behaves like a missing row.
                                ShiftID = Convert.ToInt32(Conversion.Val(Convert.ToString(objReader["ShiftId"])));

                                if (objReader["AltShiftId"] != DBNull.Value)
                                {
                                    ShiftID = Convert.ToInt32(Conversion.Val(Convert.ToString(objReader["AltShiftId"])));
                                }

                            }
                            objReader.Close();
                        }

                        //Get Swipes for an emp for each day
                        if (ShiftID == 0)
                        {
                            // No shift means no punch replay and no DailyAtten update for this
                            // day.
                            dt = dt.AddDays(1);
                            continue;
                        }
                        {
                            // Loads the shift for this ID and day; NShiftCutOff and
                            // CutOffRollOverTime below come from this call.
                            shifts.CallFillShifts(ShiftID, dt);
                            //shifts.ShiftCutOff gives the month and day of next day, so a dummy day is added 
                            preMins = ((shifts.CutOffRollOverTime + 1440) * -1);
                            objAttenCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]);
                            // The start is rebuilt without seconds, then moved one minute later,
                            // so a punch at exactly the previous cut-off minute belongs to the
                            // previous day's window. Example: cut-off next day 06:00 with rollover
                            // 0 gives a window from 06:01 today to 06:00 tomorrow, inclusive.
                            objAttenCmd1.Parameters["@Dt1"].Value = (new DateTime(shifts.NShiftCutOff.AddMinutes(preMins).Year, shifts.NShiftCutOff.AddMinutes(preMins).Month, shifts.NShiftCutOff.AddMinutes(preMins).Day, shifts.NShiftCutOff.AddMinutes(preMins).Hour, shifts.NShiftCutOff.AddMinutes(preMins).Minute, 00)).AddMinutes(1);
                            // The end bound is the cut-off itself, seconds kept, and the query
                            // uses <=.
                            objAttenCmd1.Parameters["@Dt2"].Value = shifts.NShiftCutOff;
                            dtAttenData = new DataTable();

                            DataSet dsTemp = null;
                            // If ExecDataSet returns null, dtAttenData stays the empty table made
                            // above, so the no-punch branch runs.
                            dsTemp = objDB.ExecDataSet(objAttenCmd1.CommandText, objAttenCmd1.Parameters);

                            if (dsTemp != null)
                            {
                                dtAttenData = dsTemp.Tables[0];

                            }

                            if (dtAttenData != null)
                            {
                                // The first punch is always applied, whatever its Swipedt, through
                                // UpdateDailyAttendance2015_NEW with the shift object. With zero
                                // punches the day is written once through
                                // UpdateDailyAttendance2015 with null punch values.
                                if (dtAttenData.Rows.Count > 0)
                                {
                                    //Update Attendance with first punch
                                    if (string.IsNullOrEmpty(Convert.ToString(dtAttenData.Rows[0]["EntryDateTime"])))
                                        EntryDateTime = null;
                                    else
                                        EntryDateTime = Convert.ToDateTime(dtAttenData.Rows[0]["EntryDateTime"]);

                                    // A DBNull EntryDateTime converts to "", which is why the
                                    // check above maps it to null instead of calling
                                    // Convert.ToDateTime.
                                    UpdateDailyAttendance2015_NEW(
                                        Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]),
                                        dt,
                                        Convert.ToString(dtAttenData.Rows[0]["In_Out"]),
                                        EntryDateTime, objEmp, objPayUserSetup, true, shifts);
                                }
                                else
                                    UpdateDailyAttendance2015(
                                        Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]),
                                        dt, null, null, objEmp, objPayUserSetup, false);

                                // Punches after the first are applied in window order, each only
                                // if its Swipedt is empty when it is reached.
                                if (dtAttenData.Rows.Count > 1)
                                {
                                    //For every swipe
                                    for (int j = 1; j < dtAttenData.Rows.Count; j++)
                                    {

                                        // The punch is looked up again by srno. If no row comes
                                        // back, the flag stays false and the punch is skipped.
                                        objAttenCmd.Parameters["@srno"].Value = Convert.ToInt32(dtAttenData.Rows[j]["srno"]);
                                        objReader = objDB.ExecReader(objAttenCmd.CommandText, objAttenCmd.Parameters);

                                        if (objReader != null)
                                        {
                                            if (objReader.HasRows == true)
                                            {
                                                objReader.Read();
                                                //Recalculate Attendance only if never processed before, i.e., If 'SwipeDt' is null
                                                if (string.IsNullOrEmpty(Convert.ToString(objReader["Swipedt"])))
                                                    blnSwipeDtProcessed = true;
                                            }
                                            objReader.Close();
                                        }

                                        if (blnSwipeDtProcessed)
                                        {
                                            //Update Attendance with each punch
                                            if (string.IsNullOrEmpty(Convert.ToString(dtAttenData.Rows[j]["EntryDateTime"])))
                                                EntryDateTime = null;
                                            else
                                                EntryDateTime = Convert.ToDateTime(dtAttenData.Rows[j]["EntryDateTime"]);

                                            // Same call as for the first punch, made once per
                                            // punch whose Swipedt was empty, in ascending time
                                            // order.
                                            UpdateDailyAttendance2015_NEW(
                                                Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]),
                                                dt,
                                                Convert.ToString(dtAttenData.Rows[j]["In_Out"]),
                                                EntryDateTime, objEmp, objPayUserSetup, true, shifts);
                                        }
                                        // Cleared unconditionally so the next punch is judged only
                                        // on its own Swipedt.
                                        blnSwipeDtProcessed = false;

                                    }

                                }


                                // After replay, if no DailyAtten row exists for the day, one is
                                // written through UpdateDailyAttendance2015 with null punches.
                                if (dtAttenData.Rows.Count > 0)
                                {
                                    objDailyAttenCmd.Parameters["@emp_code"].Value = Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]);
                                    objDailyAttenCmd.Parameters["@Dt"].Value = dt;
                                    objReader = objDB.ExecReader(objDailyAttenCmd.CommandText, objDailyAttenCmd.Parameters);
                                    if (objReader != null)
                                    {
                                        if (objReader.HasRows == false)
                                        {
                                            // The reader is closed before the update call in this
                                            // branch, and separately in the else branch, so it is
                                            // never left open after this check.
                                            objReader.Close();
                                            //if no previous record found, Add record
                                            UpdateDailyAttendance2015(
                                            Convert.ToInt32(dtEmpList.Rows[i]["emp_code"]),
                                            dt, null, null, objEmp, objPayUserSetup, false);
                                        }
                                        else
                                        {
                                            objReader.Close();
                                        }
                                    }
                                }
                            }

                            // Advances to the next day for the same employee.
                            dt = dt.AddDays(1);
                            TorriTix.GlobalFunctions.WriteLog(errorMsg, ex, "Attendance", "Recalculate");
                        }
                    }
                }

                //START: sandwich-leave configuration
                BraneBex.GetCommand(ref objDailyAttenCmd);
                sb.Remove(0, sb.Length);
                sb.Append("Select DailyAtten.dt, DailyAtten.emp_code ");
                sb.Append(" FROM DailyAtten  ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code = DailyAtten.emp_code ");
                sb.Append(" where 1=1 ");
                // A row qualifies when either day type is WO or PH and portion is at least 1; rows
                // with a smaller portion are left as they are.
                sb.Append(" and (datype1='WO' OR datype1='PH' OR datype2='WO' OR datype2='PH') AND DailyAtten.portion >= 1 ");
                sb.Append(" and DailyAtten.Dt >=? and DailyAtten.Dt <= ?  ");
                sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                sb.Append(pFilter);
                // Ordered by employee and then date, so each employee's weekend and holiday days
                // are revisited in date order.
                sb.Append(" ORDER BY DailyAtten.emp_code, DailyAtten.dt ");

                objDailyAttenCmd.CommandText = sb.ToString();
                objDailyAttenCmd.Parameters.Clear();

                // Four ? markers, in text order: the two DailyAtten.Dt bounds, then do_resign and
                // do_join.
                objDailyAttenCmd.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                objDailyAttenCmd.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                objDailyAttenCmd.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                objDailyAttenCmd.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;
                DataTable dt1 = new DataTable();
                dt1 = GlobalFunctions.getDataTable(objDB.ExecDataSet(objDailyAttenCmd.CommandText, objDailyAttenCmd.Parameters));

                // With each Weekend or Holiday, Sandwich Leave Calculation
                if (dt1 != null)
                {
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        // Unlike the main loop, no EmpInfo is passed here, and the punch arguments
                        // are null.
                        UpdateDailyAttendance2015(
                            Convert.ToInt32(dt1.Rows[i]["emp_code"]),
                            Convert.ToDateTime(dt1.Rows[i]["dt"]), null, null, null, objPayUserSetup, false);
                    }
                }

                //END: sandwich-leave configuration

                return true;
            }
            catch (Exception e)
            {
                // The exception is kept in ex and logged, and false is returned; callers see the
                // same result as a failed sandwich-leave check.
                ex = e;
                TorriTix.GlobalFunctions.WriteLog(e, "Attendance", "Recalculate");
                return false;
            }
            finally
            {
                // Also covers an exception thrown between an ExecReader call and its Close, so the
                // last reader opened is closed on every exit path.
                if (objReader != null)
                    if (!objReader.IsClosed)
                        objReader.Close();
            }
        }

        #endregion

        #region Reports

        #region Absent Resent Summary

        /// <summary>
        /// Get Absent Resent Summary Report
        /// </summary>
        /// <param name="mFilter">Employee filter</param>
        /// <param name="mForDate">From date</param>
        /// <param name="mToDate">To date</param>
        /// <param name="AbsntType">DAtype for absent calculation</param>
        /// <param name="Groupby">Grouping</param>
        public DataSet GetAbsntPrsntSummReptData_OLD(string mFilter, string mForDate, string mToDate, string AbsntType, string Groupby, string strEmpStatus)
        {
            // Returns one row per group: Portion summed by sex ('M', 'F' or 'O') into absent,
            // present ('DP') and total columns. On any exception it returns null and leaves the
            // exception in GlobalFunctions.gException.
            OleDbDataAdapter da = new OleDbDataAdapter();
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {

                sb.Append(" SELECT ");
                // "Dt" groups by a year-and-month text label built in each database type's own
                // syntax. The same expression is repeated in GROUP BY and ORDER BY further down,
                // so the three must stay identical.
                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case 4:
                            sb.Append(" CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case 3:
                            sb.Append(" to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    // Any other Groupby value is pasted in as the grouping column, aliased Grp. It
                    // must name a column reachable through DailyAtten, empinfo or the join chosen
                    // below.
                    sb.Append(Groupby);
                }

                sb.Append("   Grp ,");
                // AbsntType is pasted inside parentheses, so it must be a comma-separated list of
                // quoted codes. A row counts once if either day type matches, adding its full
                // Portion. Example: DAType1 in the list, DAType2 'DP', Portion 1 adds 1 to AbMale
                // and 1 to PMale.
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' AND ( DailyAtten.DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR DailyAtten.DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) AbMale, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'F' AND ( DailyAtten.DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR DailyAtten.DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) AbFemale, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'O' AND ( DailyAtten.DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR DailyAtten.DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) AbOther, ");

                // Present columns count rows where either day type is 'DP', summing Portion the
                // same way as the absent columns.
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' AND ( DailyAtten.DAType1 IN ('DP') ");
                sb.Append(" OR DailyAtten.DAType2 IN ('DP')) ");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) PMale, ");

                sb.Append(" SUM(CASE WHEN   empinfo.sex = 'F' AND ( DailyAtten.DAType1 IN ('DP') ");
                sb.Append(" OR DailyAtten.DAType2 IN ('DP')) ");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) PFemale, ");

                sb.Append(" SUM(CASE WHEN   empinfo.sex = 'O' AND  (DailyAtten.DAType1 IN ('DP') ");
                sb.Append(" OR DailyAtten.DAType2 IN ('DP')) ");
                sb.Append(" THEN DailyAtten.Portion ELSE 0 END) POther, ");

                // Totals add Portion for every row of that sex regardless of day type. A sex value
                // other than M, F or O is counted in no column.
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' then DailyAtten.Portion ELSE 0 END) TotMale, ");
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'F' then DailyAtten.Portion ELSE 0 END) TotFemale, ");
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'O' then DailyAtten.Portion ELSE 0 END) TotOther ");

                sb.Append(" FROM DailyAtten INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                // The join is picked by the exact Groupby text so that the grouping column from
                // the master table is available. Values not listed, such as "Dt" or "emp_name",
                // add no join.
                switch (Groupby)
                {
                    case "GroupName":
                        sb.Append(" inner join EmpGroup on empinfo.GroupId = EmpGroup.GroupID  ");
                        break;
                    case "branch":
                        sb.Append(" inner join empbranch on empinfo.br_code = empbranch.branch  ");
                        break;
                    case "empdept.dept":
                        sb.Append(" inner join empdept on empinfo.dept = empdept.dept ");
                        break;
                    case "grade":
                        sb.Append(" inner join empgrade on empinfo.gr_code = empgrade.grade ");
                        break;
                    case "DesigName":
                        sb.Append(" inner join DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                        break;

                    case "DivisionName":
                        sb.Append(" inner join DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                        break;
                    case "UnitName":
                        sb.Append(" inner join EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                        break;
                    case "CategoryName":
                        sb.Append(" inner join EmpCategory on EmpCategory.CategoryID = empinfo.CategoryID  ");
                        break;
                }

                // The two date parameters are added right after this, matching the first two ?
                // markers, before mFilter and SetEmployeeStatus extend the text.
                sb.Append(" where 1 = 1 and Dt >= ? and Dt <= ? ");

                mCmd1.Parameters.Clear();

                // Convert.ToDateTime throws on text it cannot parse, which lands in the catch and
                // returns null.
                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(mForDate);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mToDate);

                // mFilter is raw SQL placed after the date conditions, so it must start with a
                // conjunction.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // The command and builder are passed by ref, so the status filter is appended
                // before GROUP BY is added below.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");


                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" Group by Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            sb.Append(" order by Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case 4:
                            sb.Append(" GROUP BY CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            sb.Append(" ORDER BY CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case 3:
                            sb.Append(" Group by to_char(Dt, 'MON-YYYY') ");
                            sb.Append(" order by to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" Group by " + Groupby);
                    // Grouping by emp_name also groups by emp_code, so two employees with the same
                    // name stay in separate rows.
                    if (Groupby == "emp_name")
                    {
                        sb.Append(" ,empinfo.emp_code ");
                    }
                    sb.Append("  order by " + Groupby);
                }

                mCmd1.CommandText = sb.ToString();

                ds = new DataSet();

                // The empty DataSet created above is replaced by whatever ExecDataSet returns,
                // which is passed straight back to the caller.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception e)
            {
                // Callers must check for null and read GlobalFunctions.gException for the cause.
                GlobalFunctions.gException = e;
                return null;
            }
        }

        /// <summary>
        /// Get Absent Resent Summary Report Data
        /// </summary>
        /// <param name="mFilter">Employee Filter</param>
        /// <param name="mForDate">From date</param>
        /// <param name="mToDate">To date</param>
        /// <param name="AbsntType">DAtype for absent calculation</param>
        /// <param name="Groupby">Grouping</param>
        /// <param name="strEmpStatus">Employee Status filter</param>
        /// <param name="IsCallForArchive">Archive Data</param>
        public DataSet GetAbsntPrsntSummReptData_02012024(string mFilter, string mForDate, string mToDate, string AbsntType, string Groupby, string strEmpStatus, bool IsCallForArchive = false)
        {
            // Builds the same summary query as the method above, but every attendance column is
            // qualified by a table name chosen from IsCallForArchive. This lets the one query text
            // read either the live or the archived attendance rows.
            OleDbDataAdapter da = new OleDbDataAdapter();
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                //decide DailyAtten or DailyAttenArchiveList based on request
                string mDBTableUsedAtten = "DailyAtten";

                // With IsCallForArchive true, every qualified reference, including the FROM and
                // the join to empinfo, uses DailyAttenArchiveList instead of DailyAtten.
                if (IsCallForArchive)
                {
                    mDBTableUsedAtten = "DailyAttenArchiveList";

                }

                sb.Append(" SELECT ");
                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case 4:
                            sb.Append(" CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case 3:
                            sb.Append(" to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    sb.Append(Groupby);
                }

                sb.Append("   Grp ,");

                // Each CASE inserts the chosen table name, so the aggregate columns match
                // whichever table is in the FROM clause.
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' AND ( " + mDBTableUsedAtten + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) AbMale, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'F' AND ( " + mDBTableUsedAtten + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) AbFemale, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'O' AND ( " + mDBTableUsedAtten + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) AbOther, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' AND ( " + mDBTableUsedAtten + ".DAType1 IN ('DP') ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) PMale, ");

                sb.Append(" SUM(CASE WHEN   empinfo.sex = 'F' AND ( " + mDBTableUsedAtten + ".DAType1 IN ('DP') ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) PFemale, ");

                sb.Append(" SUM(CASE WHEN   empinfo.sex = 'O' AND  (" + mDBTableUsedAtten + ".DAType1 IN ('DP') ");
                sb.Append(" OR " + mDBTableUsedAtten + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + mDBTableUsedAtten + ".Portion ELSE 0 END) POther, ");

                sb.Append(" SUM(CASE WHEN empinfo.sex = 'M' then " + mDBTableUsedAtten + ".Portion ELSE 0 END) TotMale, ");
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'F' then " + mDBTableUsedAtten + ".Portion ELSE 0 END) TotFemale, ");
                sb.Append(" SUM(CASE WHEN empinfo.sex = 'O' then " + mDBTableUsedAtten + ".Portion ELSE 0 END) TotOther ");


                // The join to empinfo is on emp_code, so archived rows need a matching empinfo row
                // to be counted.
                sb.Append(" FROM " + mDBTableUsedAtten + " INNER JOIN empinfo ON " + mDBTableUsedAtten + ".emp_code = empinfo.emp_code ");
                switch (Groupby)
                {
                    case "GroupName":
                        sb.Append(" inner join EmpGroup on empinfo.GroupId = EmpGroup.GroupID  ");
                        break;
                    case "branch":
                        sb.Append(" inner join empbranch on empinfo.br_code = empbranch.branch  ");
                        break;
                    case "empdept.dept":
                        sb.Append(" inner join empdept on empinfo.dept = empdept.dept ");
                        break;
                    case "grade":
                        sb.Append(" inner join empgrade on empinfo.gr_code = empgrade.grade ");
                        break;
                    case "DesigName":
                        sb.Append(" inner join DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                        break;

                    case "DivisionName":
                        sb.Append(" inner join DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                        break;
                    case "UnitName":
                        sb.Append(" inner join EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                        break;
                    case "CategoryName":
                        sb.Append(" inner join EmpCategory on EmpCategory.CategoryID = empinfo.CategoryID  ");
                        break;
                }

                // Dt is unqualified here and in the Dt grouping expressions, so it resolves to the
                // attendance table unless a joined master table also has a Dt column.
                sb.Append(" where 1 = 1 and Dt >= ? and Dt <= ? ");

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(mForDate);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mToDate);

                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // Applied after mFilter, in the same order as the method above, so both methods
                // produce the same WHERE layout.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");


                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" Group by Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            sb.Append(" order by Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case 4:
                            sb.Append(" GROUP BY CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            sb.Append(" ORDER BY CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case 3:
                            sb.Append(" Group by to_char(Dt, 'MON-YYYY') ");
                            sb.Append(" order by to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" Group by " + Groupby);
                    // As above, emp_name grouping keeps same-named employees apart by also
                    // grouping on empinfo.emp_code.
                    if (Groupby == "emp_name")
                    {
                        sb.Append(" ,empinfo.emp_code ");
                    }
                    sb.Append("  order by " + Groupby);
                }

                mCmd1.CommandText = sb.ToString();

                ds = new DataSet();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception e)
            {
                // Failure returns null with the exception left in GlobalFunctions.gException, the
                // same contract as the method above.
                GlobalFunctions.gException = e;
                return null;
            }
        }


        #endregion
        #endregion        
    }
}
