/*
 * Rebuilds one DailyAtten row for an employee and date from the raw punches in the attendence
 * table. It first looks at the shift in effect on the previous day to learn whether it is a night
 * shift and where its cut-off time lies, then loads the shift for the date and fetches the first
 * In and last Out punch inside the matching date and cut-off window. The punches become total,
 * late, early and extra hours, which together with the shift thresholds and the PayslipUserSetUp
 * settings choose the day-type codes and portion; weekly-off and holiday rules can then overwrite
 * them before overtime and late-overtime hours are worked out. The result is inserted, or written
 * over an existing unlocked row, and exceptions are caught without being rethrown. mCmd1, objDB
 * and mProvider are not declared here and are shared with the rest of the class.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using TorriTix;
using BridaFen;
using HRUserSetup;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// mDate is the attendance date and CurrentEntryTime the clock time of the punch being
        /// processed; only InOut == "O" is tested, to tell an out punch from any other. For a night
        /// shift with an out punch, mDate is moved back one day during the hours step, so the
        /// weekly-off check, the holiday check and the saved row all use the earlier day. Nothing
        /// is returned; the only output is the DailyAtten write.
        /// </summary>
        public void UpdateDailyAttendanceNew(int mEmpCode, DateTime mDate, string InOut, DateTime CurrentEntryTime)
        {
            // Separate commands for the In and Out punch lookups. Each is obtained through
            // BraneBex.GetCommand only on the path that uses it, and the fallback path hands mCmd2
            // and mCmd3 to ReturnTime by reference instead.
            OleDbCommand mCmd2 = null;
            OleDbCommand mCmd3 = null;
            OleDbCommand mCmd4 = null;
            DataSet mDataSet = default(DataSet);
            DataView mDataView = default(DataView);
            // Hour values are doubles, and later arithmetic on them goes through ConvertToTime,
            // AddTime and GetTimeDiff rather than plain addition. mLateHrs and mEarlyHrs can end
            // up negative; the overtime step counts the size of a negative late value as
            // in-overtime and the size of a negative early value as out-overtime.
            double mTotHrs = 0;
            double mLateHrs = 0;
            double mEarlyHrs = 0;
            double mLateMark = 0;
            double mExOutHrs = 0;
            double mExInHrs = 0;
            // Portion saved with the day types. The whole-day branches set it to 1 and most
            // split-day branches set it to 0.5, with DType1 as the first half and DType2 as the
            // second.
            double nPortion = 0;
            double mHalfHrs = 0;
            double mFullHrs = 0;
            double mMinOTHrs = 0;
            double mMinInOTHrs = 0;
            double mMinOutOTHrs = 0;
            // Cut-off switches read from the shift row. Only a value of exactly 1 turns a rule on,
            // and only then is the matching cut-off time loaded into mInCutOffTime or
            // mOutCutOffTime.
            double mIsLateCutOffTime = 0;
            double mIsLateCutOffOutTime = 0;
            double mOTHrs = 0;
            double mnOTHrs = 0;
            // A missing punch is shown as Convert.ToDateTime("00:00"). Every "no punch" test below
            // compares against the same expression, so a lookup that finds nothing must set the
            // variable back to it and not to some other zero value.
            DateTime mInTime = Convert.ToDateTime("00:00");
            DateTime mOutTime = Convert.ToDateTime("00:00");
            // These stay null when no shift or cut-off is loaded. Convert.ToDateTime on a null
            // value gives DateTime.MinValue, so the TimeOfDay of an unloaded time is 00:00 when it
            // is compared or saved.
            DateTime? mShiftInTime = null;
            DateTime? mShiftOutTime = null;
            DateTime? mInCutOffTime = null;
            DateTime? mOutCutOffTime = null;
            DateTime BaseDate;
            // Night-shift flag; "Y" means night shift. It is first set from the previous day's
            // shift to pick the lookup date, and then overwritten by the flag of the shift
            // actually used for mDate.
            string nShiftFlg = "";
            string OTType = "";
            string OTApp = "";
            string DType1 = "";
            string DType2 = "";
            string UDType1 = "";
            string UDType2 = "";
            // Overtime approval flags start at "N"; only the overtime step sets them to "Y".
            string InOtApprov = "N";
            string OutOTApprov = "N";
            string WeeklyOffDayOn = "";
            // IsWeeklyOff column of the chosen shift; the value 1 makes every day on that shift a
            // weekly off, whatever the employee's weekday list says.
            byte ShiftWeeklyOff = 0;
            bool IsWeeklyOff = false;
            bool IsHoliday = false;
            int mSrno = 0;
            // Becomes true only just before the insert text is built. The OleDbException handler
            // deletes the row only when this is set, so a failure while updating an existing row
            // never removes it.
            bool mNewRow = false;
            int nShiftId = 0;
            int nCardPunch = 0;
            // The employee's CardPunch setting, held as a short. It is compared with nCardPunch,
            // which goes up by one for each In or Out lookup that returns a time; a setting higher
            // than the count found marks the day absent, weekly off or holiday under the rules
            // below.
            short mUseCardPunchEntryType = 0;
            // Default cut-off is 12:00. The cut-off tests below compare only TimeOfDay, but the
            // whole BaseDate value, date part included, is also sent as the entry_time bound in
            // the punch queries.
            if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
            {
                BaseDate = new DateTime(1900,1,1,12,0,0);
            }
            else
            {
                BaseDate = new DateTime(1899,12,30,12,0,0);
            }
            // Set true for a day shift whose stored cut-off is not 12:00, so that day shift also
            // takes the cut-off windowed punch lookup used by night shifts.
            bool MainFRecord = false;
            try
            {
                // The query text for each step is rebuilt from an empty buffer before it is used,
                // which is why every query below starts by clearing it.
                sb = new System.Text.StringBuilder();
                // AttendanceSetup runs before the shift columns are copied into obj below.
                // Swapping is read by several rules later, but nothing in this method assigns it.
                PayslipUserSetUp obj = new PayslipUserSetUp(mProvider);
                obj.AttendanceSetup();
                EmpInfo mEmp = new EmpInfo(mProvider);
                // Loads the employee record; CardPunch, wklyoff, Grade, Branch and Dept are read
                // from it later.
                mEmp.CallFill_EmpInfo(mEmpCode);
                mUseCardPunchEntryType = System.Convert.ToInt16(mEmp.CardPunch);
                // Comma-separated list of weekly-off tokens, matched against the weekday and week
                // number of mDate in the weekly-off step.
                WeeklyOffDayOn = mEmp.wklyoff;
                sb.Remove(0, sb.Length);

                //Selecting Shift for Night Shift Cut-Off time
                sb.Append(" SELECT Shifts.nightshift as Nnightshift, Shifts.NShiftCutOff ");
                // Shifts is joined by ShiftId and SatShifts by SaturdayShiftId as inner joins, so
                // no row comes back if the Saturday shift is missing. The subquery picks the
                // employee's latest ShiftTrans date on or before the parameter date, which makes
                // the assignment effective-dated.
                sb.Append(" FROM Shifts,Shifts SatShifts,ShiftTrans ");
                sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                sb.Append(" AND ShiftTrans.Dt=(select max(dt) from shifttrans ");
                sb.Append(" WHERE dt<=? AND emp_code=?) AND ShiftTrans.emp_code=? ");

                // mCmd1 is prepared once here and reused for every later query and for the final
                // insert or update; each use replaces its text and clears its parameters first.
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OLE DB binds "?" placeholders by position, so these parameters must be added in
                // the same order as the placeholders: date, employee code for the subquery,
                // employee code for the outer filter. The names only serve for setting values.
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code2", OleDbType.Integer);
                // Uses the shift of the day before mDate. An early-morning punch can belong to a
                // night shift that started the previous evening, and that shift's flag and cut-off
                // decide how the current punch is read.
                mCmd1.Parameters["@dt"].Value = mDate.AddDays(-1);
                mCmd1.Parameters["@emp_code1"].Value = mEmpCode;
                mCmd1.Parameters["@emp_code2"].Value = mEmpCode;
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // With no assignment on or before the previous day, the flag becomes "N" and
                // BaseDate keeps its 12:00 default.
                if (mDataSet.Tables[0].Rows.Count > 0)
                {
                    if (Convert.ToString(mDataSet.Tables[0].Rows[0]["Nnightshift"]) == "Y")
                    {
                        nShiftFlg = "Y";
                    }
                    if (!(mDataSet.Tables[0].Rows[0]["Nnightshift"] == System.DBNull.Value))
                    {
                        // The shift's NShiftCutOff replaces the default, date part included, so
                        // this stored value is what the entry_time parameters carry later.
                        BaseDate = Convert.ToDateTime(mDataSet.Tables[0].Rows[0]["NShiftCutOff"]);
                    }
                }
                else
                {
                    nShiftFlg = "N";
                }

                mDataSet = null;

                sb.Remove(0, sb.Length);
                // Loads both the weekday shift (N columns) and the Saturday shift (S columns) of
                // the same assignment, together with the shift's late-mark, day-work and overtime
                // rule columns.
                sb.Append(" SELECT ShiftTrans.ShiftId as NShiftId, Shifts.InTime as NInTime,");
                sb.Append(" Shifts.OutTime as NOutTime,Shifts.TotalHrs as NTotalHrs,  ");
                sb.Append(" Shifts.HalfHrs as NHalfHrs, Shifts.nightshift as Nnightshift, ");
                sb.Append(" ShiftTrans.SaturdayShiftId as SShiftId ,SatShifts.InTime as SInTime,");
                sb.Append(" SatShifts.OutTime as SOutTime, SatShifts.TotalHrs as STotalHrs,");
                sb.Append(" SatShifts.HalfHrs as SHalfHrs, SatShifts.nightshift as Snightshift,");
                sb.Append(" Shifts.PassWord as mPassWord, ");
                sb.Append(" Shifts.LateMark as mLateMark,Shifts.LateMarkNo as mLateMarkNo, ");
                sb.Append(" Shifts.DayAbsentNo as mDayAbsentNo,Shifts.LateMarkCal as mLateMarkCal, ");
                sb.Append(" Shifts.MinAsLatemark as mMinAsLatemark,Shifts.GraceLateMarkNo as mGraceLateMarkNo, ");
                sb.Append(" Shifts.DayWork as mDayWork,Shifts.BetweenWOPH as mBetweenWOPH, ");
                sb.Append(" Shifts.DayWorkCal as mDayWorkCal,Shifts.ShowMemoTimeOnly as mShowMemoTimeOnly, ");
                sb.Append(" Shifts.OverTime as mOverTime,Shifts.DayOT as mDayOT,Shifts.OtApprov as mOtApprov, ");
                sb.Append(" Shifts.OtRoundOff as mOtRoundOff,Shifts.InOtApprov as mInOtApprov, ");
                sb.Append(" Shifts.OutOtApprov as mOutOtApprov,Shifts.WeeklyOffHrsOT as mWeeklyOffHrsOT, ");
                sb.Append(" Shifts.LateOT as mLateOT,Shifts.LateAllowHrs as mLateAllowHrs, ");
                sb.Append(" Shifts.DayLate as mDayLate, Shifts.NShiftCutOff, shifts.IsWeeklyOff ");
                // Only the FROM clause differs between database types: types 1, 4 and SQL Server
                // alias the second Shifts table with AS, and type 3 uses the bare alias.
                switch(BraneBex.GDatabaseType)
                {
                    case 1:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case 4:
                        {
                            sb.Append(" FROM Shifts,Shifts AS SatShifts, ShiftTrans ");
                            break;
                        }
                    case 3:
                        {
                            sb.Append(" FROM Shifts,Shifts SatShifts, ShiftTrans ");
                            break;
                        }
                }
                sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                sb.Append(" AND ShiftTrans.Dt=(select max(dt) from shifttrans ");
                sb.Append(" WHERE dt<=? AND emp_code=?) AND ShiftTrans.emp_code=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("emp_code1", OleDbType.Integer);
                mCmd1.Parameters.Add("emp_code2", OleDbType.Integer);
                // An out punch before the cut-off, with the previous day on a night shift, belongs
                // to that earlier shift. Example: cut-off 12:00, out punch at 06:30 with nShiftFlg
                // "Y" gives dt = mDate - 1; an out punch at 14:00 or any in punch uses mDate.
                if (InOut == "O" && CurrentEntryTime.TimeOfDay < BaseDate.TimeOfDay && nShiftFlg == "Y")
                {
                    //if Out Entry Previous Day & Night Shift then -1
                    mCmd1.Parameters["dt"].Value = mDate.AddDays(-1);
                }
                else
                {
                    //current day
                    mCmd1.Parameters["dt"].Value = mDate;
                }
                mCmd1.Parameters["emp_code1"].Value = mEmpCode;
                mCmd1.Parameters["emp_code2"].Value = mEmpCode;
                mDataSet = new DataSet();
                mDataView = new DataView();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // The fallback else below belongs to this null check. When ExecDataSet returns a
                // dataset with no rows, neither the shift path nor ReturnTime runs, so nShiftId
                // stays 0 and both punch times stay at the "00:00" marker.
                if (mDataSet != null)
                {
                    mDataView.Table = mDataSet.Tables[0];
                    if (mDataView.Count > 0)
                    {
                        // Shift rules are copied as strings and compared later with "0", "1" or
                        // "2" or passed through Conversion.Val. The rules stay as AttendanceSetup
                        // left them when no shift row is found.
                        obj.LateMark = mDataView[0]["mLateMark"].ToString();
                        obj.LateMarkNo = mDataView[0]["mLateMarkNo"].ToString();
                        obj.DayAbsentNo = mDataView[0]["mDayAbsentNo"].ToString();
                        obj.LateMarkCal = mDataView[0]["mLateMarkCal"].ToString();
                        obj.MinAsLatemark = mDataView[0]["mMinAsLatemark"].ToString();
                        // Conversion.Val turns blank or non-numeric text into 0 instead of
                        // throwing.
                        obj.GraceLateMarkNo = Conversion.Val(Convert.ToString(mDataView[0]["mgracelatemarkno"]));
                        obj.DayWork = mDataView[0]["mDayWork"].ToString();
                        obj.BetweenWOPH = mDataView[0]["mBetweenWOPH"].ToString();
                        obj.DayWorkCal = mDataView[0]["mDayWorkCal"].ToString();
                        obj.OverTime = mDataView[0]["mOverTime"].ToString();
                        obj.DayOT = mDataView[0]["mDayOT"].ToString();
                        obj.OtApprov = mDataView[0]["mOtApprov"].ToString();
                        obj.InOtApprov = mDataView[0]["mInOtApprov"].ToString();
                        obj.OutOtApprov = mDataView[0]["mOutOtApprov"].ToString();
                        obj.WeeklyOffHrsOT = mDataView[0]["mWeeklyOffHrsOT"].ToString();
                        obj.LateOT = mDataView[0]["mLateOT"].ToString();
                        obj.LateOTGrace = mDataView[0]["mLateAllowHrs"].ToString();
                        obj.DayLate = mDataView[0]["mDayLate"].ToString();
                        // Convert.ToByte of the column; the value 1 later forces the weekly-off
                        // handling.
                        ShiftWeeklyOff = Convert.ToByte(mDataView[0]["IsWeeklyOff"]);
                        // The weekday test uses mDate as passed, before any night-shift move back,
                        // and picks the Saturday shift's id, times and night flag only when mDate
                        // is a Saturday.
                        if (mDate.DayOfWeek == DayOfWeek.Saturday)
                        {
                            nShiftId = Convert.ToInt16(mDataView[0]["SShiftId"]);
                            mShiftInTime = Convert.ToDateTime(mDataView[0]["SInTime"]);
                            mShiftOutTime = Convert.ToDateTime(mDataView[0]["SOutTime"]);
                            nShiftFlg = Convert.ToString(mDataView[0]["Snightshift"]);
                        }
                        else
                        {
                            nShiftId = Convert.ToInt16(mDataView[0]["NShiftId"]);
                            mShiftInTime = Convert.ToDateTime(mDataView[0]["NInTime"]);
                            mShiftOutTime = Convert.ToDateTime(mDataView[0]["NOutTime"]);
                            nShiftFlg = Convert.ToString(mDataView[0]["Nnightshift"]);
                        }
                        // Reads the weekday (N) columns. Example: shift 09:00–18:00 with cut-off
                        // 05:00 has in < out and a cut-off other than 12:00, so MainFRecord
                        // becomes true; the same shift with cut-off 12:00 takes the plain same-day
                        // lookup.
                        if (Convert.ToDateTime(mDataView[0]["NInTime"]) < Convert.ToDateTime(mDataView[0]["NOutTime"]) & Convert.ToDateTime(mDataView[0]["NShiftCutOff"]).TimeOfDay != Convert.ToDateTime("12:00:00").TimeOfDay)
                        {
                            MainFRecord = true;
                        }
                        // Cut-off windowed lookup: In and Out punches are looked for on either
                        // side of the cut-off clock time, and possibly on a neighbouring date, so
                        // that a shift crossing midnight is matched to the right punches.
                        if (nShiftFlg == "Y" || MainFRecord == true)
                        {
                            sb.Remove(0, sb.Length);
                            // Punch type "Z" is accepted by both the In and the Out queries, so a
                            // single Z punch can supply either time.
                            sb.Append(" select Min(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                            BraneBex.GetCommand(ref mCmd2);
                            mCmd2.CommandText = sb.ToString();
                            mCmd2.Parameters.Clear();
                            mCmd2.Parameters.Add("@in_out1", OleDbType.VarChar);
                            mCmd2.Parameters.Add("@in_out2", OleDbType.VarChar);
                            mCmd2.Parameters.Add("@mDate", OleDbType.DBDate);
                            mCmd2.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            // The entry_time bound is sent as DBTimeStamp for SQL Server and as
                            // DBTime for the other database types.
                            if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                            {
                                mCmd2.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                            }
                            else
                            {
                                mCmd2.Parameters.Add("@entry_time", OleDbType.DBTime);
                            }
                            mCmd2.Parameters["@in_out1"].Value = "I";
                            mCmd2.Parameters["@in_out2"].Value = "Z";
                            // Example with night shift 22:00–06:00 and cut-off 12:00: an out punch
                            // at 06:05 on day D is before the cut-off, so the In search uses D - 1
                            // with entry_time > cut-off and finds, say, 21:58; the Out search
                            // below then uses "<" on day D and finds 06:05. The hours step moves
                            // mDate back, so the row is saved under D - 1.
                            if (CurrentEntryTime.TimeOfDay < BaseDate.TimeOfDay)
                            {
                                //if Current Entry Time < Cut Off Time for Night Shift then previous day
                                mCmd2.Parameters["@mDate"].Value = mDate.AddDays(-1);
                            }
                            else
                            {
                                mCmd2.Parameters["@mDate"].Value = mDate;
                            }
                            mCmd2.Parameters["@mEmpCode"].Value = mEmpCode;
                            // entry_time is compared with the whole BaseDate value, not only its
                            // clock part.
                            mCmd2.Parameters["@entry_time"].Value = BaseDate;
                            using (var reader = objDB.ExecReader(mCmd2.CommandText, mCmd2.Parameters))
                            {
                                // An aggregate query returns one row. A NULL result means no punch
                                // and resets the marker; a value sets the time and counts one
                                // punch.
                                while (reader.Read())
                                {
                                    if (reader[0] == System.DBNull.Value)
                                    {
                                        mInTime = Convert.ToDateTime("00:00");
                                    }
                                    else
                                    {
                                        mInTime = Convert.ToDateTime(reader[0]);
                                        nCardPunch = nCardPunch + 1;
                                    }
                                }
                            }
                            BraneBex.GetCommand(ref mCmd4);
                            // Before the cut-off the latest Out is searched below the cut-off
                            // time, otherwise above it.
                            if (CurrentEntryTime.TimeOfDay < BaseDate.TimeOfDay)
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(" select Max(entry_time) from attendence ");
                                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time < ?");
                                mCmd4.CommandText = sb.ToString();
                            }
                            else
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(" select Max(entry_time) from attendence ");
                                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");
                                mCmd4.CommandText = sb.ToString();
                            }
                            mCmd4.Parameters.Clear();
                            mCmd4.Parameters.Add("@in_out1", OleDbType.VarChar);
                            mCmd4.Parameters.Add("@in_out2", OleDbType.VarChar);
                            mCmd4.Parameters.Add("@mDate", OleDbType.DBDate);
                            mCmd4.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                            {
                                mCmd4.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                            }
                            else
                            {
                                mCmd4.Parameters.Add("@entry_time", OleDbType.DBTime);
                            }
                            mCmd4.Parameters["@in_out1"].Value = "O";
                            mCmd4.Parameters["@in_out2"].Value = "Z";
                            // An out punch searches its own date. For any other punch the Out
                            // search moves to the next day, where the end of a shift that crossed
                            // midnight is recorded.
                            if (InOut == "O")
                            {
                                //if Current Entry is Out then current date 
                                mCmd4.Parameters["@mDate"].Value = mDate;
                            }
                            else
                            {
                                //otherwise next Date for Saturday Night Shift
                                mCmd4.Parameters["@mDate"].Value = mDate.AddDays(1);
                            }
                            mCmd4.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd4.Parameters["@entry_time"].Value = BaseDate;
                            using (var reader = objDB.ExecReader(mCmd4.CommandText, mCmd4.Parameters))
                            {
                                while (reader.Read())
                                {
                                    if (reader[0] == System.DBNull.Value)
                                    {
                                        mOutTime = Convert.ToDateTime("00:00");
                                    }
                                    else
                                    {
                                        mOutTime = Convert.ToDateTime(reader[0]);
                                        nCardPunch = nCardPunch + 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // if it is General Day --- not Night Shift Day
                            sb.Remove(0, sb.Length);
                            sb.Append(" select min(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?");
                            BraneBex.GetCommand(ref mCmd2);
                            mCmd2.CommandText = sb.ToString();
                            mCmd2.Parameters.Add("@in_out1", OleDbType.VarChar);
                            mCmd2.Parameters.Add("@in_out2", OleDbType.VarChar);
                            mCmd2.Parameters.Add("@mDate", OleDbType.DBDate);
                            mCmd2.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd2.Parameters["@in_out1"].Value = "I";
                            mCmd2.Parameters["@in_out2"].Value = "Z";
                            mCmd2.Parameters["@mDate"].Value = mDate;
                            mCmd2.Parameters["@mEmpCode"].Value = mEmpCode;
                            using (var reader = objDB.ExecReader(mCmd2.CommandText, mCmd2.Parameters))
                            {
                                while (reader.Read())
                                {
                                    if (reader[0] == System.DBNull.Value)
                                    {
                                        mInTime = Convert.ToDateTime("00:00");
                                    }
                                    else
                                    {
                                        mInTime = Convert.ToDateTime(reader[0]);
                                        nCardPunch = nCardPunch + 1;
                                    }
                                }
                            }

                            // The latest O or Z punch of mDate becomes the Out time. The subquery
                            // repeats the same type, date and employee filter, and its eight
                            // parameters are added in the order of the placeholders.
                            sb.Remove(0, sb.Length);
                            sb.Append(" select max(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=? ");
                            sb.Append(" And entry_time >=(select min(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?) ");
                            BraneBex.GetCommand(ref mCmd3);
                            mCmd3.CommandText = sb.ToString();
                            mCmd3.Parameters.Add("@in_out1", OleDbType.VarChar);
                            mCmd3.Parameters.Add("@in_out2", OleDbType.VarChar);
                            mCmd3.Parameters.Add("@mDate", OleDbType.DBDate);
                            mCmd3.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd3.Parameters.Add("@in_out3", OleDbType.VarChar);
                            mCmd3.Parameters.Add("@in_out4", OleDbType.VarChar);
                            mCmd3.Parameters.Add("@mDate1", OleDbType.DBDate);
                            mCmd3.Parameters.Add("@mEmpCode1", OleDbType.Integer);
                            mCmd3.Parameters["@in_out1"].Value = "O";
                            mCmd3.Parameters["@in_out2"].Value = "Z";
                            mCmd3.Parameters["@mDate"].Value = mDate;
                            mCmd3.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd3.Parameters["@in_out3"].Value = "O";
                            mCmd3.Parameters["@in_out4"].Value = "Z";
                            mCmd3.Parameters["@mDate1"].Value = mDate;
                            mCmd3.Parameters["@mEmpCode1"].Value = mEmpCode;
                            using (var reader = objDB.ExecReader(mCmd3.CommandText, mCmd3.Parameters))
                            {
                                while (reader.Read())
                                {
                                    if (reader[0] == System.DBNull.Value)
                                    {
                                        mOutTime = Convert.ToDateTime("00:00");
                                    }
                                    else
                                    {
                                        mOutTime = Convert.ToDateTime(reader[0]);
                                        nCardPunch = nCardPunch + 1;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs when the shift query returned no dataset at all. Shift id and shift
                    // times are zeroed, and ReturnTime fills both punch times and updates
                    // nCardPunch through its ref argument.
                    nShiftId = 0;
                    mShiftInTime = Convert.ToDateTime("00:00");
                    mShiftOutTime = Convert.ToDateTime("00:00");
                    mInTime = ReturnTime(ref mCmd2, mEmpCode, mDate, "I", "Z", ref nCardPunch, false);
                    mOutTime = ReturnTime(ref mCmd3, mEmpCode, mDate, "O", "Z", ref nCardPunch, true);
                }
                // Hours step: day shifts use GetTimeDiff on clock times and night shifts use
                // GetNightShiftTimeDiff, because a night shift's Out time is earlier on the clock
                // than its In time.
                if ((nShiftId != 0))
                {
                    if (nShiftFlg != "Y")
                    {
                        // With only an Out punch, late and early are both measured from that Out
                        // time. With only an In punch, both are measured from the In time. Total
                        // and extra hours stay 0 in either case.
                        if (mInTime == Convert.ToDateTime("00:00"))
                        {
                            mTotHrs = 0;
                            mExOutHrs = 0;
                            mLateHrs = GetTimeDiff(mOutTime.TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay,false);
                            mEarlyHrs = GetTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, mOutTime.TimeOfDay,false);
                        }
                        else if (mOutTime == Convert.ToDateTime("00:00"))
                        {
                            mTotHrs = 0;
                            mExOutHrs = 0;
                            mLateHrs = GetTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay,false);
                            mEarlyHrs = GetTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, Convert.ToDateTime(mInTime).TimeOfDay,false);
                        }
                        else
                        {
                         // Example: shift 09:00–18:00 with punches 09:30–19:00. Total hours come
                         // from 19:00 against 09:30, late from 09:30 against 09:00, and early from
                         // 18:00 against 19:00. Extra hours compare the worked span 9:30 (Out
                         // minus In) with the shift span 9:00.
                         mTotHrs = GetTimeDiff(mOutTime.TimeOfDay, mInTime.TimeOfDay);
                        mLateHrs = GetTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay,false);
                        mEarlyHrs = GetTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, mOutTime.TimeOfDay,false);
                        mExInHrs = GetTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay);
                            mExOutHrs = GetTimeDiff(mOutTime.TimeOfDay.Subtract(mInTime.TimeOfDay), Convert.ToDateTime(mShiftOutTime).TimeOfDay.Subtract(Convert.ToDateTime(mShiftInTime).TimeOfDay));
                        }
                    }
                    else
                    {
                        // Same cases as the day-shift branch, but measured with the night-shift
                        // helpers so spans that cross midnight are handled.
                        if (mInTime == Convert.ToDateTime("00:00"))
                        {
                            mTotHrs = 0;
                            mExOutHrs = 0;
                            mLateHrs = GetNightShiftTimeDiff(Convert.ToDateTime(mShiftInTime).TimeOfDay, mOutTime.TimeOfDay,false);
                            mEarlyHrs = GetNightShiftTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, mOutTime.TimeOfDay,false);

                        }
                        else if (mOutTime == Convert.ToDateTime("00:00"))
                        {
                            mTotHrs = 0;
                            mExOutHrs = 0;
                            mLateHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay,false);
                            mEarlyHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShiftOutTime).TimeOfDay,false);
                        }
                        else
                        {
                        mTotHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, mOutTime.TimeOfDay);
                        mLateHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShiftInTime).TimeOfDay,false);
                        mEarlyHrs = GetNightShiftTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay, mOutTime.TimeOfDay,false);
                        mExInHrs = GetNightShiftTimeDiff(Convert.ToDateTime(mShiftInTime).TimeOfDay, Convert.ToDateTime(mShiftOutTime).TimeOfDay);
                            // The two spans are built with NightShiftTimeDiff and then compared
                            // with GetTimeDiff, mirroring the day-shift extra-hours calculation.
                            mExOutHrs = GetTimeDiff(NightShiftTimeDiff(mInTime.TimeOfDay, mOutTime.TimeOfDay), NightShiftTimeDiff(Convert.ToDateTime(mShiftInTime).TimeOfDay, Convert.ToDateTime(mShiftOutTime).TimeOfDay));
                        }
                        // Moves an out punch's night shift back to the date the shift began. Every
                        // later step, including the weekly-off check, the holiday lookup and the
                        // row key, uses the moved date.
                        if (InOut == "O")
                        {
                            mDate = mDate.AddDays((-1));
                        }
                    }
                }
                else
                {
                    //return 0 when no shift assigned
                    if (mInTime == Convert.ToDateTime("00:00"))
                    {
                        mTotHrs = 0;
                        mLateHrs = 0;
                        mEarlyHrs = 0;
                        mExOutHrs = 0;
                        mExInHrs = 0;
                    }
                    else if (mOutTime == Convert.ToDateTime("00:00"))
                    {
                        mTotHrs = 0;
                        mLateHrs = 0;
                        mEarlyHrs = 0;
                        mExOutHrs = 0;
                        mExInHrs = 0;
                    }
                    else
                    {
                    // Without a shift only total hours are kept, and only when both punches exist;
                    // every other hour value is 0.
                    mTotHrs = GetTimeDiff(mOutTime.TimeOfDay, mInTime.TimeOfDay);
                    mLateHrs = 0;
                    mEarlyHrs = 0;
                    mExOutHrs = 0;
                    mExInHrs = 0;
                }
                }
                // for LateMark Calculation
                if (obj.LateMark == "1")
                {
                    // A late mark is counted only when the employee was late in or left early.
                    if (mLateHrs > 0 || mEarlyHrs > 0)
                    {
                        if (obj.MinAsLatemark == "1")
                        {
                            // Minute mode: the late mark is the late time in minutes plus the
                            // early time in minutes, each converted through ConvertToTime.
                            TimeSpan ts = ConvertToTime(mLateHrs);
                            mLateMark = Convert.ToInt32(ts.TotalMinutes);
                            ts = ConvertToTime(mEarlyHrs);
                            mLateMark = mLateMark + Convert.ToInt32(ts.TotalMinutes);
                        }
                        else
                        {
                            // Otherwise the count comes from CalculateLateMarkOld for the shift.
                            mLateMark = CalculateLateMarkOld(nShiftId, mLateHrs, mEarlyHrs);
                        }
                    }

                    if (Convert.ToDouble(obj.DayAbsentNo) > 0)
                    {
                        // Caps the late mark by LateMarkNo / DayAbsentNo, rounded with Math.Round,
                        // which rounds halves to even (5/2 = 2.5 gives 2). Example with a cap of
                        // 3: a mark of 4 becomes 3; a mark of 2 is above 1.5 and becomes 1.5; a
                        // mark of 1 stays 1. A DayAbsentNo of 0 skips the cap.
                        double TempLMCal = Math.Round(Convert.ToDouble(obj.LateMarkNo) / Convert.ToDouble(obj.DayAbsentNo), 0);
                        if (mLateMark >= TempLMCal)
                        {
                            mLateMark = TempLMCal;
                        }
                        else if (mLateMark > TempLMCal / 2)
                        {
                            mLateMark = TempLMCal / 2;
                        }
                    }


                }


                //For CARD SWAPPING
                if (obj.Swapping == "1" && (mUseCardPunchEntryType == 0 || mUseCardPunchEntryType == 1))
                {
                    // With card swapping on and a punch setting of 0 or 1, late and early times
                    // give no late mark.
                    mLateMark = 0;
                }

                // Loads the day thresholds, overtime settings and cut-off rules of the chosen
                // shift. With no matching row (nShiftId 0, for example) all thresholds become 0,
                // OTType "H" and OTApp "N".
                sb.Remove(0, sb.Length);
                sb.Append(" select TotalHrs,HalfHrs,OTType,MinOTHrs,IncludeinOT,MinInOTHrs, ");
                sb.Append(" MinOutOTHrs,InCutOffTime,IsLateCutOffTime,OutCutOffTime,IsLateCutOffOutTime ");
                sb.Append(" from Shifts where shiftId = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer);
                mCmd1.Parameters["@shiftId"].Value = nShiftId;
                using (var reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters))
                {
                    if (reader.Read())
                    {
                        mHalfHrs = Conversion.Val(Convert.ToString(reader["HalfHrs"]));
                        mFullHrs = Conversion.Val(Convert.ToString(reader["TotalHrs"]));
                        OTType = Convert.ToString(reader["OTType"]);
                        mMinOTHrs = Conversion.Val(Convert.ToString(reader["MinOTHrs"]));
                        mMinInOTHrs = Conversion.Val(Convert.ToString(reader["MinInOTHrs"]));
                        mMinOutOTHrs = Conversion.Val(Convert.ToString(reader["MinOutOTHrs"]));
                        OTApp = Convert.ToString(reader["IncludeinOT"]);
                        mIsLateCutOffTime = Conversion.Val(Convert.ToString(reader["IsLateCutOffTime"]));
                        mIsLateCutOffOutTime = Conversion.Val(Convert.ToString(reader["IsLateCutOffOutTime"]));
                        // The cut-off times are read only when their switch is 1; otherwise they
                        // stay null.
                        if (mIsLateCutOffTime == 1)
                        {
                            mInCutOffTime = Convert.ToDateTime(reader["InCutOffTime"]);
                        }
                        if (mIsLateCutOffOutTime == 1)
                        {
                            mOutCutOffTime = Convert.ToDateTime(reader["OutCutOffTime"]);
                        }
                    }
                    else
                {
                    mHalfHrs = 0;
                    mFullHrs = 0;
                    OTType = "H";
                    mMinOTHrs = 0;
                    mMinInOTHrs = 0;
                    mMinOutOTHrs = 0;
                    OTApp = "N";
                }
                }
                mDataSet = new DataSet();
                mDataView = new DataView();
                // FillAttenType supplies the attendance type table. Each rule below filters this
                // view by SpineType and reads UserAttenType from the first match; an empty match
                // throws, the general handler at the end catches it, and no row is written.
                mDataSet = FillAttenType(true);
                if ((mDataSet != null))
                {
                    mDataView.Table = mDataSet.Tables[0];
                }

                //For ABS HalfDay and WOP use this 
                if (obj.Swapping == "1" && mUseCardPunchEntryType > nCardPunch)
                {
                    // Swapping on and fewer punches found than the setting asks for makes a full
                    // absent day with no late mark. Example: CardPunch 2 with only an In punch
                    // gives nCardPunch 1, and 2 > 1.
                    mDataView.RowFilter = "SpineType='ABS'";
                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                    DType1 = "ABS";
                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                    nPortion = 1;
                    DType2 = "---";
                    UDType2 = "---";
                    mLateMark = 0;

                }
                else if ((obj.DayWork == "1" | mIsLateCutOffTime == 1) & (Conversion.Val(obj.DayWorkCal) == 0 | Conversion.Val(obj.DayWorkCal) == 1))
                {
                    // Reached when day work counting or the in cut-off rule is on and DayWorkCal
                    // is 0 or 1. The single & and | evaluate both sides but give the same truth
                    // values as && and ||. With swapping on and a punch setting of 0, the day is
                    // fully present whatever the hours.
                    if (obj.Swapping == "1" && mUseCardPunchEntryType == 0)
                    {
                        mDataView.RowFilter = "SpineType='DP'";
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "DP";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    else if (obj.Swapping == "1" && mUseCardPunchEntryType == 1 && !(nCardPunch < mUseCardPunchEntryType))
                    {
                        // With swapping on and a punch setting of 1, one punch found is enough for
                        // a full present day.
                        mDataView.RowFilter = "SpineType='DP'";
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "DP";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    else if (mTotHrs >= mFullHrs & (mIsLateCutOffTime == 0 & mIsLateCutOffOutTime == 0))
                    {
                        //if 1 day hrs more than daywork then only full day present
                        mDataView.RowFilter = "SpineType='DP'";
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "DP";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    else if (mTotHrs >= mHalfHrs & (mIsLateCutOffTime == 0 & mIsLateCutOffOutTime == 0))
                    {
                        // Half-day case: the half with the larger gap is marked absent. Example:
                        // late by 1.5 against early by 0.25 makes the first half absent and the
                        // second present; the reverse marks the second half absent.
                        if (nShiftFlg != "Y")
                        {
                            // Late and early are measured again here with GetTimeDiff rather than
                            // reusing mLateHrs and mEarlyHrs.
                            if (GetTimeDiff(mInTime.TimeOfDay,Convert.ToDateTime(mShiftInTime).TimeOfDay,false) > GetTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay,Convert.ToDateTime(mOutTime).TimeOfDay,false))
                            {
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType1 = "ABS";
                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    nPortion = 0.5;
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType2 = "DP";
                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                                }
                            else
                            {
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType1 = "DP";
                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    nPortion = 0.5;
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType2 = "ABS";
                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                            }
                        }
                        else
                        {
                            // Night-shift version of the same half choice, measured with
                            // GetNightShiftTimeDiff.
                            if (GetNightShiftTimeDiff(mInTime.TimeOfDay,Convert.ToDateTime(mShiftInTime).TimeOfDay,false) > GetNightShiftTimeDiff(Convert.ToDateTime(mShiftOutTime).TimeOfDay,mOutTime.TimeOfDay,false))
                            {
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType1 = "ABS";
                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    nPortion = 0.5;
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType2 = "DP";
                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                                }
                            else
                            {
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType1 = "DP";
                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    nPortion = 0.5;
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    DType2 = "ABS";
                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                            }
                        }
                    }
                    else if ((mIsLateCutOffTime == 1 | mIsLateCutOffOutTime == 1))
                    {
                        // Cut-off rules run in order and each later block can overwrite the one
                        // before. Example with in cut-off 09:30: an In at 09:45 gives ABS/DP; an
                        // Out at or before the out cut-off then sets the second half to ABS too;
                        // the final block merges ABS/ABS into one full absent day with portion 1.
                        if (mInTime.TimeOfDay < Convert.ToDateTime(mInCutOffTime).TimeOfDay & mIsLateCutOffTime == 1)
                        {
                            // if time is less then cut off time then calculate attendance as per cut-off time 
                            mDataView.RowFilter = "SpineType='DP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "DP";
                            nPortion = 1;
                            DType2 = "---";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            UDType2 = "---";
                            // An In before the cut-off starts as a full present day. Hours between
                            // half and full days split it, with the absent half taken from the
                            // larger of late and early.
                            if (mFullHrs > 0 & mTotHrs < mFullHrs & mTotHrs > mHalfHrs)
                            {
                                if (mLateHrs > mEarlyHrs)
                                {
                                    DType1 = "ABS";
                                    nPortion = 0.5;
                                    DType2 = "DP";
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                                }
                                else
                                {
                                    DType1 = "DP";
                                    nPortion = 0.5;
                                    DType2 = "ABS";
                                    mDataView.RowFilter = "SpineType='DP'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                                    mDataView.RowFilter = "SpineType='ABS'";
                                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                    UDType2 = mDataView[0]["UserAttenType"].ToString();
                                }
                            }
                            // Fewer hours than a half day makes the whole day absent. This check
                            // needs a full-day threshold above 0, so shifts without thresholds
                            // keep the present day.
                            if (mFullHrs > 0 & mTotHrs < mHalfHrs)
                            {
                                DType1 = "ABS";
                                nPortion = 1;
                                DType2 = "---";
                                mDataView.RowFilter = "SpineType='ABS'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                UDType2 = "---";
                            }
                        }
                        // An In at or after the in cut-off makes the first half absent and the
                        // second present.
                        if (mInTime.TimeOfDay >= Convert.ToDateTime(mInCutOffTime).TimeOfDay & mIsLateCutOffTime == 1)
                        {
                            DType1 = "ABS";
                            nPortion = 0.5;
                            DType2 = "DP";
                            // in after the in cut-off: first half is absent
                            mDataView.RowFilter = "SpineType='ABS'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            mDataView.RowFilter = "SpineType='DP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType2 = mDataView[0]["UserAttenType"].ToString();
                        }
                        // An Out at or before the out cut-off makes the second half absent; DType1
                        // is left as the earlier blocks set it.
                        if (mOutTime.TimeOfDay <= Convert.ToDateTime(mOutCutOffTime).TimeOfDay & mIsLateCutOffOutTime == 1)
                        {
                            nPortion = 0.5;
                            DType2 = "ABS";
                            mDataView.RowFilter = "SpineType='ABS'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType2 = mDataView[0]["UserAttenType"].ToString();
                        }
                        // A late In that also worked less than a half day loses the second half as
                        // well.
                        if (mInTime.TimeOfDay >= Convert.ToDateTime(mInCutOffTime).TimeOfDay & DType2 == "DP" & mHalfHrs > 0 & mTotHrs < mHalfHrs & mIsLateCutOffTime == 1)
                        {
                            nPortion = 0.5;
                            DType2 = "ABS";
                            mDataView.RowFilter = "SpineType='ABS'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType2 = mDataView[0]["UserAttenType"].ToString();
                        }
                        // Both halves absent collapse into one full absent day.
                        if (DType1 == "ABS" & DType2 == "ABS")
                        {
                            DType1 = "ABS";
                            nPortion = 1;
                            DType2 = "---";
                            mDataView.RowFilter = "SpineType='ABS'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            UDType2 = "---";
                        }
                    }
                    else
                    {
                        // Neither full nor half hours reached and no cut-off rule on: full absent
                        // day.
                        mDataView.RowFilter = "SpineType='ABS'";
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "ABS";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    // below condition only check for T.Hrs = O/O & It In & Out time = 00:00  and only for General Staff % other general setting
                }
                else if (mTotHrs == 0 & mInTime == Convert.ToDateTime("00:00") & mOutTime == Convert.ToDateTime("00:00"))
                {
                    // Reached only when day work counting and the in cut-off rule are both off. A
                    // day with no punches and no hours is absent, and any other day is fully
                    // present.
                    mDataView.RowFilter = "SpineType='ABS'";
                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                    DType1 = "ABS";
                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                    nPortion = 1;
                    DType2 = "---";
                    UDType2 = "---";
                }
                else
                {
                    mDataView.RowFilter = "SpineType='DP'";
                    mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                    DType1 = "DP";
                    UDType1 = mDataView[0]["UserAttenType"].ToString();
                    nPortion = 1;
                    DType2 = "---";
                    UDType2 = "---";
                }


                //FOR PHP & WOP
                string mWeeklyOffDayOn = "," + WeeklyOffDayOn + ",";

                //For Weekly Off and Holiday
                if (mWeeklyOffDayOn.Contains("," + (DateAndTime.Weekday(mDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday)).ToString() + TorriTix.GlobalFunctions.WeekNumber(mDate.Day).ToString() + ",") || ShiftWeeklyOff == 1)
                {
                    // Tokens are weekday (Sunday = 1) joined with GlobalFunctions.WeekNumber of
                    // the day of the month, and the list is wrapped in commas so only whole tokens
                    // match. Example: weekday 1 and week number 2 give ",12,", which does not
                    // match inside ",112,". The shift's IsWeeklyOff flag alone also makes the day
                    // a weekly off.
                    IsWeeklyOff = true;
                    // Weekly-off handling overwrites the working-day result above.
                    if (obj.DayWork == "1" & (Conversion.Val(obj.DayWorkCal) == 0 | Conversion.Val(obj.DayWorkCal) == 1))
                    {
                        //FOR WEEKLY OFF AND ON HALF DAY 
                        if (mTotHrs < mHalfHrs && mUseCardPunchEntryType == 2)
                        {
                            // With a punch setting of 2, work below half a day keeps the plain
                            // weekly off and work below a full day gives a half
                            // weekly-off-present.
                            mDataView.RowFilter = "SpineType='WO'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WO";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                        else if (mTotHrs < mFullHrs && mUseCardPunchEntryType == 2)
                        {
                            mDataView.RowFilter = "SpineType='WOP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WOP";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 0.5;
                            mDataView.RowFilter = "SpineType='WO'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            UDType2 = mDataView[0]["UserAttenType"].ToString();
                            DType2 = "---";
                        }
                        else if (obj.DayWork == "1" && mUseCardPunchEntryType > nCardPunch)
                        {
                            // Fewer punches than the setting asks for keeps the weekly off;
                            // otherwise the whole day counts as weekly-off-present.
                            mDataView.RowFilter = "SpineType='WO'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WO";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                        else
                        {
                            mDataView.RowFilter = "SpineType='WOP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WOP";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                    }
                    else if (obj.DayWork == "1")
                    {
                        // FOR WEEKLY OFF ON ABS BUT CONSIDERED AS WOP IF WEEKLY OFF ON PRESENT IS SET
                        if (mUseCardPunchEntryType > nCardPunch)
                        {
                            // Day work on with another DayWorkCal value: punches short of the
                            // setting leave a plain weekly off, enough punches give
                            // weekly-off-present.
                            mDataView.RowFilter = "SpineType='WO'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WO";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                        else
                        {
                            mDataView.RowFilter = "SpineType='WOP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "WOP";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                    }
                    else if (obj.DayWork == "1" & Conversion.Val(obj.DayWorkCal) == 1)
                    {
                        // 1 FOR WEEKLY OFF AS PRESENT
                        mDataView.RowFilter = "SpineType='WOP'";
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "WOP";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    else
                    {
                        // 0 FOR WEEKLY OFF AS ABSENT
                        mDataView.RowFilter = "SpineType='WO'";
                        // Day work off: the day is a plain weekly off whatever was punched.
                        mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                        DType1 = "WO";
                        UDType1 = mDataView[0]["UserAttenType"].ToString();
                        nPortion = 1;
                        DType2 = "---";
                        UDType2 = "---";
                    }
                    // A LateMarkCal of 0 drops late marks on weekly-off days.
                    if (Conversion.Val(obj.LateMarkCal) == 0)
                    {
                        mLateMark = 0;
                    }
                }


                sb.Remove(0, sb.Length);
                // A holiday is a Holidays row for the employee's EmpCalendar on mDate, the
                // night-shift-adjusted date included. This runs after the weekly-off step, so a
                // day that is both ends with the holiday result.
                sb.Append(" SELECT Holidays.Dt FROM empinfo,Holidays WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                sb.Append(" and empinfo.emp_code=? and Holidays.Dt=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;

                using (var reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters))
                {
                    if (reader.HasRows)
                    {
                        IsHoliday = true;
                        // The holiday ladder mirrors the weekly-off one: under half a day gives a
                        // holiday, under a full day a half holiday-present, and swapping with
                        // punches short of the setting a plain holiday.
                        if (obj.DayWork == "1" & (Conversion.Val(obj.DayWorkCal) == 0 | Conversion.Val(obj.DayWorkCal) == 1))
                            if (mTotHrs < mHalfHrs)
                            {
                                mDataView.RowFilter = "SpineType='PH'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PH";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 1;
                                DType2 = "---";
                                UDType2 = "---";
                            }
                            else if (mTotHrs < mFullHrs)
                            {
                                mDataView.RowFilter = "SpineType='PHP'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PHP";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 0.5;
                                mDataView.RowFilter = "SpineType='PH'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType2 = "PH";
                                UDType2 = mDataView[0]["UserAttenType"].ToString();
                            }
                            else if (obj.Swapping == "1" && mUseCardPunchEntryType > nCardPunch)
                            {
                                mDataView.RowFilter = "SpineType='PH'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PH";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 1;
                                DType2 = "---";
                                UDType2 = "---";
                            }
                            else
                            {
                                mDataView.RowFilter = "SpineType='PHP'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PHP";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 1;
                                DType2 = "---";
                                UDType2 = "---";
                            }
                        else if (obj.Swapping == "1")
                            if (mUseCardPunchEntryType > nCardPunch)
                            {
                                // Swapping on: punches short of the setting leave a plain holiday,
                                // enough punches give holiday-present.
                                mDataView.RowFilter = "SpineType='PH'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PH";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 1;
                                DType2 = "---";
                                UDType2 = "---";
                            }
                            else
                            {
                                mDataView.RowFilter = "SpineType='PHP'";
                                mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                                DType1 = "PHP";
                                UDType1 = mDataView[0]["UserAttenType"].ToString();
                                nPortion = 1;
                                DType2 = "---";
                                UDType2 = "---";
                            }
                        else if (obj.DayWork == "1" & Conversion.Val(obj.DayWorkCal) == 1)
                        {
                            mDataView.RowFilter = "SpineType='PHP'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "PHP";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                        else
                        {
                            // Otherwise a plain holiday, whatever was punched.
                            mDataView.RowFilter = "SpineType='PH'";
                            mDataView.RowStateFilter = DataViewRowState.CurrentRows;

                            DType1 = "PH";
                            UDType1 = mDataView[0]["UserAttenType"].ToString();
                            nPortion = 1;
                            DType2 = "---";
                            UDType2 = "---";
                        }
                        // A LateMarkCal of 0 drops late marks on holidays.
                        if (Conversion.Val(obj.LateMarkCal) == 0)
                        {
                            mLateMark = 0;
                        }
                    }
                }

                bool CalcOT;
                // Overtime applies only when OverTime is "1". DayOT "0" allows it on every day and
                // "1" only on days that are neither weekly off nor holiday; values not handled
                // give no overtime.
                if (!(obj.OverTime == "1"))
                {
                    CalcOT = false;
                }
                else if (obj.DayOT == "0")
                {
                    CalcOT = true;
                }
                else if (obj.DayOT == "1")
                {
                    CalcOT = !(IsWeeklyOff == true || IsHoliday == true);
                }
                else if (obj.DayOT == "2")
                {
                    CalcOT = IsWeeklyOff == true && IsHoliday == true;
                }
                else
                {
                    CalcOT = false;
                }
                if (CalcOT)
                {
                    // With WeeklyOffHrsOT on, all hours worked on a weekly off or holiday count as
                    // overtime, and both approval flags follow OtApprov.
                    if (obj.WeeklyOffHrsOT == "1" & (IsWeeklyOff == true | IsHoliday == true))
                    {
                        mOTHrs = mTotHrs;
                        if (obj.OtApprov == "1")
                        {
                            InOtApprov = "Y";
                            OutOTApprov = "Y";
                        }
                    }
                    else
                    {
                        // OTType "H" pays only the extra hours beyond the shift span, and only
                        // when OtApprov is "1".
                        if (OTType == "H")
                        {
                            if (obj.OtApprov == "1")
                            {
                                InOtApprov = "Y";
                                OutOTApprov = "Y";
                                // The extra must exceed the minimum. Example: extra 1.5 with a
                                // minimum of 0.5 pays all 1.5 when OTApp is "Y"; otherwise the 0.5
                                // is taken off through GetTimeDiff.
                                if (mExOutHrs > 0 && mExOutHrs > mMinOTHrs)
                                {
                                    if (OTApp == "Y")
                                    {
                                        mOTHrs = mExOutHrs;
                                    }
                                    else
                                    {
                                        mOTHrs = GetTimeDiff(ConvertToTime(mExOutHrs),ConvertToTime(mMinOTHrs));
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (obj.OtApprov == "1")
                            {
                                // Other OT types pay in-overtime for arriving before shift start
                                // (negative late) and out-overtime for staying after shift end
                                // (negative early), each above its own minimum and gated by the
                                // matching InOtApprov or OutOtApprov setting.
                                if (mLateHrs < 0 && Math.Abs(mLateHrs) > mMinInOTHrs && obj.InOtApprov == "1")
                                {
                                    if (OTApp == "Y")
                                    {
                                        mOTHrs = Math.Abs(mLateHrs);
                                    }
                                    else
                                    {
                                        mOTHrs = GetTimeDiff(ConvertToTime(Math.Abs(mLateHrs)),ConvertToTime(mMinInOTHrs));
                                    }
                                    if (obj.InOtApprov == "1")
                                    {
                                        InOtApprov = "Y";
                                    }
                                }
                                if (mEarlyHrs < 0 && Math.Abs(mEarlyHrs) > mMinOutOTHrs && obj.OutOtApprov == "1")
                                {
                                    if (OTApp == "Y")
                                    {
                                        // Out-overtime is added to any in-overtime already found.
                                        // Without OTApp "Y" the out minimum is taken off the
                                        // combined total, not off the out part alone.
                                        mOTHrs = AddTime(ConvertToTime(Math.Abs(mEarlyHrs)),ConvertToTime(mOTHrs));
                                    }
                                    else
                                    {
                                        mOTHrs = AddTime(ConvertToTime(mOTHrs), ConvertToTime(Math.Abs(mEarlyHrs)));
                                        //if cumulative ot then first reduce then minus
                                        mOTHrs = GetTimeDiff(ConvertToTime(mOTHrs), ConvertToTime(mMinOutOTHrs));
                                    }
                                    if (obj.OutOtApprov == "1")
                                    {
                                        OutOTApprov = "Y";
                                    }
                                }
                            }
                            else
                            {
                                // Without OtApprov the same rules apply without the per-side
                                // settings, and each side that yields overtime marks itself
                                // approved.
                                if (mLateHrs < 0 && Math.Abs(mLateHrs) > mMinInOTHrs)
                                {
                                    if (OTApp == "Y")
                                    {
                                        mOTHrs = Math.Abs(mLateHrs);
                                    }
                                    else
                                    {
                                        mOTHrs = GetTimeDiff(ConvertToTime(Math.Abs(mLateHrs)), ConvertToTime(mMinInOTHrs));
                                    }
                                    InOtApprov = "Y";
                                }
                                if (mEarlyHrs < 0 && Math.Abs(mEarlyHrs) > mMinOutOTHrs)
                                {
                                    if (OTApp == "Y")
                                    {
                                        mOTHrs = AddTime(ConvertToTime(Math.Abs(mEarlyHrs)), ConvertToTime(mOTHrs));
                                    }
                                    else
                                    {
                                        //if cumulative ot then first add for abs early time then minus 
                                        mOTHrs = AddTime(ConvertToTime(mOTHrs), ConvertToTime(Math.Abs(mEarlyHrs)));
                                        mOTHrs = GetTimeDiff(ConvertToTime(mOTHrs), ConvertToTime(mMinOutOTHrs));
                                    }
                                    OutOTApprov = "Y";
                                }
                            }

                        }
                    }
                }
                else
                {
                    mOTHrs = 0;
                }

                bool CalcLateOT;
                // Late overtime applies only when LateOT is "1": DayLate "0" on every day, "1"
                // only on working days and "2" only on weekly-off or holiday days.
                if (!(obj.LateOT == "1"))
                {
                    CalcLateOT = false;
                }
                else if (obj.DayLate == "0")
                {
                    CalcLateOT = true;
                }
                else if (obj.DayLate == "1")
                {
                    CalcLateOT = !(IsHoliday == true || IsWeeklyOff == true);
                }
                else if (obj.DayLate == "2")
                {
                    CalcLateOT = IsWeeklyOff == true || IsHoliday == true;
                }
                else
                {
                    CalcLateOT = false;
                }
                if (CalcLateOT)
                {
                    // A day with no total hours gets no late overtime. Late time above the
                    // LateOTGrace value starts the total, and any early leaving is added to it.
                    if (!(mTotHrs == 0))
                    {
                        if (mLateHrs > Convert.ToDouble(obj.LateOTGrace))
                        {
                            mnOTHrs = Math.Abs(mLateHrs);
                        }
                        if (mEarlyHrs > 0)
                        {
                            mnOTHrs = AddTime(ConvertToTime(mnOTHrs),ConvertToTime(Math.Abs(mEarlyHrs)));
                        }
                    }
                }

                // *************OT Calculation End************
                // Storing Portion for WOP/PHP/LP/EP/HFP etc...
                mCmd1.CommandText = "Select srno,DAType1,InTime from DailyAtten Where emp_code=? And Dt=?";
                // An existing row for the employee and the possibly moved-back date decides
                // between insert and update; mSrno 0 means no row exists.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;
                using (var reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters))
                {
                    if (reader.Read())
                    {
                        mSrno = Convert.ToInt32(reader[0]);
                    }
                    else
                    {
                        mSrno = 0;
                    }
                }

                if (mSrno == 0)
                {
                    // Insert path: the column list ends with emp_code and Dt, so one parameter
                    // list in the same order serves both the insert and the update below.
                    mNewRow = true;
                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into DailyAtten ");
                    sb.Append(" (srno,ShiftId,ShiftInTime,ShiftOutTime,InTime,OutTime,TotHrs,");
                    sb.Append(" LateHrs,EarlyHrs,ExtraHrs,OtHrs,DAType1,DailyAtten.Portion,DAType2,Remarks,");
                    sb.Append(" LateMark,gr_code,br_code,dept,CardPunch,");
                    sb.Append(" InOTApprov,OutOTApprov,nOtHrs,UploadId,UDAType1,UDAType2,emp_code,Dt) Values  ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ? ) ");
                    // The new serial number comes from DbCommon.GetMaxID for the srno column of
                    // DailyAtten, fetched after the insert text is built.
                    mSrno = DbCommon.GetMaxID("DailyAtten", "srno", mProvider);
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update DailyAtten Set ");
                    sb.Append(" srno=?, ShiftId=?, ShiftInTime=?, ShiftOutTime=?,");
                    sb.Append(" InTime=?, OutTime=?, TotHrs=?, LateHrs=?,");
                    sb.Append(" EarlyHrs=?, ExtraHrs=?, OtHrs=?, DAType1=?,");
                    sb.Append(" DailyAtten.Portion=?, DAType2=?, Remarks=?, ");
                    sb.Append(" LateMark=?, gr_code=?, br_code=?, dept=?,");
                    sb.Append(" CardPunch=?,  InOTApprov=?,");
                    // The DayLock condition leaves a locked row unchanged; the update then touches
                    // no rows and does not raise an error.
                    sb.Append(" OutOTApprov=?, nOtHrs=?, UploadId=?, UDAType1=?, UDAType2=? Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Positional binding again: this order must match both the insert column order and
                // the update SET order, with emp_code and Dt last.
                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ShiftInTime", OleDbType.DBTime);
                mCmd1.Parameters.Add("@ShiftOutTime", OleDbType.DBTime);
                mCmd1.Parameters.Add("@InTime", OleDbType.DBTime);
                mCmd1.Parameters.Add("@OutTime", OleDbType.DBTime);
                mCmd1.Parameters.Add("@TotHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@LateHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@ExtraHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@OtHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@DAType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Portion", OleDbType.Single);
                mCmd1.Parameters.Add("@DAType2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LateMark", OleDbType.Single);
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@br_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@dept", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CardPunch", OleDbType.Single);
                mCmd1.Parameters.Add("@InOTApprov", OleDbType.VarChar);
                mCmd1.Parameters.Add("@OutOTApprov", OleDbType.VarChar);
                mCmd1.Parameters.Add("@nOtHrs", OleDbType.Single);
                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@srno"].Value = mSrno;
                mCmd1.Parameters["@ShiftId"].Value = nShiftId;
                // Times are saved as TimeOfDay values with DBTime, so date parts are dropped. Null
                // shift times and missing punches are saved as 00:00.
                mCmd1.Parameters["@ShiftInTime"].Value = Convert.ToDateTime(mShiftInTime).TimeOfDay;
                mCmd1.Parameters["@ShiftOutTime"].Value = Convert.ToDateTime(mShiftOutTime).TimeOfDay;
                mCmd1.Parameters["@InTime"].Value = mInTime.TimeOfDay;
                mCmd1.Parameters["@OutTime"].Value = mOutTime.TimeOfDay;
                mCmd1.Parameters["@TotHrs"].Value = mTotHrs;
                mCmd1.Parameters["@LateHrs"].Value = mLateHrs;
                mCmd1.Parameters["@EarlyHrs"].Value = mEarlyHrs;
                // The ExtraHrs column holds mExOutHrs, the worked span compared with the shift
                // span.
                mCmd1.Parameters["@ExtraHrs"].Value = mExOutHrs;
                mCmd1.Parameters["@OtHrs"].Value = mOTHrs;
                mCmd1.Parameters["@DAType1"].Value = DType1;
                mCmd1.Parameters["@Portion"].Value = nPortion;
                mCmd1.Parameters["@DAType2"].Value = DType2;
                // Remarks is saved empty and UploadId as 0 on every write from this method.
                mCmd1.Parameters["@Remarks"].Value = "";
                mCmd1.Parameters["@LateMark"].Value = mLateMark;
                mCmd1.Parameters["@gr_code"].Value = mEmp.Grade;
                mCmd1.Parameters["@br_code"].Value = mEmp.Branch;
                mCmd1.Parameters["@dept"].Value = mEmp.Dept;
                mCmd1.Parameters["@CardPunch"].Value = nCardPunch;
                mCmd1.Parameters["@InOTApprov"].Value = InOtApprov;
                mCmd1.Parameters["@OutOTApprov"].Value = OutOTApprov;
                mCmd1.Parameters["@nOtHrs"].Value = mnOTHrs;
                mCmd1.Parameters["@UploadId"].Value = 0;
                mCmd1.Parameters["@UDAType1"].Value = UDType1;
                mCmd1.Parameters["@UDAType2"].Value = UDType2;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;
                // A single statement writes the row; the method runs no transaction of its own.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (OleDbException dbException)
            {
                ex = dbException;
                //To Suppress Terminate transaction error for Insert Operation
                mCmd1.CommandText = "Delete from DailyAtten Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ";
                // Database errors remove the row for this employee and date, unless it is locked,
                // but only when this call was inserting it.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;
                if (mNewRow) objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

            }
            catch (Exception exc)
            {
                // Any other exception, such as a conversion failure or an empty attendance-type
                // filter, ends the method with nothing written and is not rethrown.
                ex = exc;
            }
        }
    }
}
