/*
 * Builds one employee's daily attendance row for one date from raw punch records and writes it to
 * DailyAtten. UpdateDailyAttendance first loads attendance policy and the employee's card-punch
 * and weekly-off settings. It then finds the shift in force on that date and takes the first and
 * last punch, searching either side of noon across adjacent days when the shift is a night shift.
 * From those times it derives worked, late, early and extra hours, a late-mark value, an
 * attendance type pair with a portion, and overtime figures. Weekly-off and holiday rules can
 * replace the type chosen from hours, and the result is inserted or written over an unlocked
 * existing row. The class members mCmd1, objDB, sb, ex, mProvider and DayLock are shared with the
 * class's other members.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace ValsaRel {
    public partial class DailyAttendance {
        /// <summary>
        /// mEmpCode and mDate select the employee and the attendance day. InOut is only ever
        /// compared with "O"; for a night shift that value changes which days are searched and
        /// moves the stored date back one day. Errors are not rethrown: they are kept in the ex
        /// member and the method returns normally, so callers have to look at ex to learn of a
        /// failure.
        /// </summary>
        public void UpdateDailyAttendance(int mEmpCode, DateTime mDate, string InOut) {
            OleDbCommand mCommandMax = null;
            OleDbCommand mCommandMin = null;
            OleDbCommand mCommandOut = null;
            OleDbParameterCollection mParamtr = null;
            System.Data.Common.DbDataReader mRes = null;

            DataSet mDS;
            DataView mDV;
            double mTotHrs = 0;
            double mExHrs = 0;
            double mLeHrs = 0;
            double mErHrs = 0;
            double mHalfHrs = 0;
            double mDayHrs = 0;
            double mOtHrs = 0;
            double mSfHrs = 0;
            double mMinOTHrs = 0;
            double mMinIOTHrs = 0;
            double mMOutOTHrs = 0;
            double mOvEx = 0;
            double mDayMessageTime = 0;
            double mPortion = 0;
            // Punch times start as the parse of "00:00", which carries the current date at
            // midnight. Every later "no punch found" test compares against the same parse, so only
            // a result equal to it counts as a missing punch.
            DateTime mInTime = Convert.ToDateTime("00:00");
            DateTime mOutTime = Convert.ToDateTime("00:00");
            // Shift times stay null until a shift row is read, or until the no-shift branch sets
            // them to the "00:00" sentinel. The later .Value reads run only when mShiftId is
            // non-zero, and only the shift-row branch can make it non-zero.
            Nullable<DateTime> mShInTime;
            mShInTime = null;
            Nullable<DateTime> mShOutTime;
            mShOutTime = null;
            string mNShNShift = "";
            string mOTType = "";
            string mExInc = "";
            string mAType1 = "";
            string mAType2 = "";
            string mWeeklyOffDays = "";
            string mUDAType1 = "";
            string mUDAType2 = "";
            string mInOT = "N";
            string mOutOT = "N";
            byte mIsWeeklyOff = 0;
            bool IsWeeklyOff = false;
            bool IsHoliday = false;
            int mSrno = 0;
            bool mNewRow = false;
            int mShiftId = 0;
            int mCardPunch = 0;
            short mEmpCardPunch = 0;
            BridaFen.EmpInfo mEmpInfo;
            HRUserSetup.PayslipUserSetUp objUserSetUp;
            string mCheckDateOfMax = "";

            try {
                // sb is a shared builder. Each query below clears it with Remove(0, Length) before
                // appending, because appending without clearing would join two SQL texts together.
                sb = new System.Text.StringBuilder();

                //********************************************************************************
                // get personnel policy
                //********************************************************************************
                objUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);
                // AttendanceSetup loads the general policy. Most fields from LateMark to DayLate
                // are then overwritten from the shift row when one is found, so shift-level
                // settings win for this day. Swapping is not overwritten here and keeps its
                // general value.
                objUserSetUp.AttendanceSetup();

                mEmpInfo = new BridaFen.EmpInfo(mProvider);
                mEmpInfo.CallFill_EmpInfo(mEmpCode);

                // The employee's CardPunch setting is compared later with mCardPunch, the value
                // ReturnTime writes back by reference. That comparison decides absent, weekly-off
                // and holiday types whenever Swapping is on.
                mEmpCardPunch = Convert.ToInt16(mEmpInfo.CardPunch);

                // Weekly-off days arrive as a comma-separated list and are matched as whole tokens
                // further down.
                mWeeklyOffDays = mEmpInfo.wklyoff;

                sb.Remove(0, sb.Length);

                // Three reusable punch queries are built with positional ? placeholders. OleDb
                // binds by order, not by the @ names, so each Parameters.Add sequence must follow
                // its placeholder order. mCommandMax takes the latest punch with either of two
                // in_out codes for the date.
                sb.Append(" select max(entry_time) from attendence ");
                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?");

                WebConnection.BraneBex.GetCommand(ref mCommandMax);

                mCommandMax.CommandText = sb.ToString();

                mCommandMax.Parameters.Add("@in_out1", OleDbType.VarChar);
                mCommandMax.Parameters.Add("@in_out2", OleDbType.VarChar);
                mCommandMax.Parameters.Add("@mDate", OleDbType.DBDate);
                mCommandMax.Parameters.Add("@mEmpCode", OleDbType.Integer);

                sb.Remove(0, sb.Length);

                // mCommandMin takes the earliest punch. In the night-shift path its text is
                // replaced, but its four parameters are kept and a fifth is added.
                sb.Append(" select min(entry_time) from attendence ");
                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?");

                WebConnection.BraneBex.GetCommand(ref mCommandMin);

                mCommandMin.CommandText = sb.ToString();

                mCommandMin.Parameters.Add("@in_out1", OleDbType.VarChar);
                mCommandMin.Parameters.Add("@in_out2", OleDbType.VarChar);
                mCommandMin.Parameters.Add("@mDate", OleDbType.DBDate);
                mCommandMin.Parameters.Add("@mEmpCode", OleDbType.Integer);

                sb.Remove(0, sb.Length);

                // mCommandOut takes the latest punch at or after the earliest punch matched by its
                // own subquery, so the out time found is never earlier than that earliest punch.
                // The subquery repeats the four filters, which is why the command has eight
                // parameters.
                sb.Append(" select max(entry_time) from attendence ");
                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=? ");
                sb.Append(" And entry_time >=(select min(entry_time) from attendence ");
                sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?) ");

                WebConnection.BraneBex.GetCommand(ref mCommandOut);

                mCommandOut.CommandText = sb.ToString();

                mCommandOut.Parameters.Add("@in_out1", OleDbType.VarChar);
                mCommandOut.Parameters.Add("@in_out2", OleDbType.VarChar);
                mCommandOut.Parameters.Add("@mDate", OleDbType.DBDate);
                mCommandOut.Parameters.Add("@mEmpCode", OleDbType.Integer);
                mCommandOut.Parameters.Add("@in_out3", OleDbType.VarChar);
                mCommandOut.Parameters.Add("@in_out4", OleDbType.VarChar);
                mCommandOut.Parameters.Add("@mDate1", OleDbType.DBDate);
                mCommandOut.Parameters.Add("@mEmpCode1", OleDbType.Integer);

                sb.Remove(0, sb.Length);

                // Joins the employee's shift assignment to Shifts twice: once for the regular
                // shift, and once under the SatShifts alias for the Saturday shift. It also
                // returns the policy columns of the regular shift.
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
                sb.Append(" Shifts.DayLate as mDayLate, shifts.IsWeeklyOff ");

                // Database type 3 writes the table alias without AS, while types 1, 2 and 4 use
                // AS.
                switch (WebConnection.BraneBex.GDatabaseType) {
                    case 1:
                    case 2:
                    case 4:
                        sb.Append(" FROM Shifts,Shifts AS SatShifts, ShiftTrans ");
                        break;
                    case 3:
                        sb.Append(" FROM Shifts,Shifts SatShifts, ShiftTrans ");
                        break;
                }

                sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                // The subquery picks the latest ShiftTrans date on or before mDate for this
                // employee, so an assignment stays in force until a newer one starts. Example:
                // with assignments dated the 1st and the 15th and mDate on the 20th, the 15th is
                // used. emp_code is bound twice because the outer query filters on it again.
                sb.Append(" AND ShiftTrans.Dt=(select max(dt) from shifttrans ");
                sb.Append(" WHERE dt<=?  AND emp_code=?) AND ShiftTrans.emp_code=? ");

                WebConnection.BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = sb.ToString();
                // mCmd1 is a shared member command. Every query below clears its Parameters before
                // adding new ones, because leftover parameters would shift the positional binding.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code2", OleDbType.Integer);

                mCmd1.Parameters["@dt"].Value = mDate;
                mCmd1.Parameters["@emp_code1"].Value = mEmpCode;
                mCmd1.Parameters["@emp_code2"].Value = mEmpCode;

                mDS = new DataSet();
                mDV = new DataView();

                // objDB.ExecDataSet receives only mCmd1's text and parameters; mCmd1 itself is
                // never executed directly in this method.
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // When no shift row is found, the else branch below treats the day as shift-less:
                // shift id 0, sentinel shift times, and plain earliest and latest punches.
                if (mDS != null && mDS.Tables[0].Rows.Count > 0) {
                    mDV.Table = mDS.Tables[0];

                    if (mDV.Count > 0) {
                        // Shift-level policy values are copied as strings. GraceLateMarkNo goes
                        // through Conversion.Val with an empty string appended, so a DBNull
                        // becomes "" and yields 0 instead of throwing.
                        objUserSetUp.LateMark = mDV[0]["mLateMark"].ToString();
                        objUserSetUp.LateMarkNo = mDV[0]["mLateMarkNo"].ToString();
                        objUserSetUp.DayAbsentNo = mDV[0]["mDayAbsentNo"].ToString();
                        objUserSetUp.LateMarkCal = mDV[0]["mLateMarkCal"].ToString();
                        objUserSetUp.MinAsLatemark = mDV[0]["mMinAsLatemark"].ToString();
                        objUserSetUp.GraceLateMarkNo = Conversion.Val(mDV[0]["mgracelatemarkno"] + "");
                        objUserSetUp.DayWork = mDV[0]["mDayWork"].ToString();
                        objUserSetUp.BetweenWOPH = mDV[0]["mBetweenWOPH"].ToString();
                        objUserSetUp.DayWorkCal = mDV[0]["mDayWorkCal"].ToString();
                        objUserSetUp.OverTime = mDV[0]["mOverTime"].ToString();
                        objUserSetUp.DayOT = mDV[0]["mDayOT"].ToString();
                        objUserSetUp.OtApprov = mDV[0]["mOtApprov"].ToString();
                        objUserSetUp.InOtApprov = mDV[0]["mInOtApprov"].ToString();
                        objUserSetUp.OutOtApprov = mDV[0]["mOutOtApprov"].ToString();
                        objUserSetUp.WeeklyOffHrsOT = mDV[0]["mWeeklyOffHrsOT"].ToString();
                        objUserSetUp.LateOT = mDV[0]["mLateOT"].ToString();
                        objUserSetUp.LateOTGrace = mDV[0]["mLateAllowHrs"].ToString();
                        objUserSetUp.DayLate = mDV[0]["mDayLate"].ToString();
                        // Convert.ToByte throws on a DBNull IsWeeklyOff. That exception lands in
                        // the general catch, and the day is left unwritten.
                        mIsWeeklyOff = Convert.ToByte(mDV[0]["IsWeeklyOff"]);

                        // On a Saturday the Saturday shift's id, times and night flag are used,
                        // and on other days the regular shift's. The policy columns copied above
                        // always come from the regular shift.
                        if (mDate.DayOfWeek == DayOfWeek.Saturday) {
                            mShiftId = Convert.ToInt16(mDV[0]["SShiftId"]);
                            mShInTime = Convert.ToDateTime(mDV[0]["SInTime"]);
                            mShOutTime = Convert.ToDateTime(mDV[0]["SOutTime"]);
                            mNShNShift = Convert.ToString(mDV[0]["Snightshift"]);
                        } else {
                            mShiftId = Convert.ToInt16(mDV[0]["NShiftId"]);
                            mShInTime = Convert.ToDateTime(mDV[0]["NInTime"]);
                            mShOutTime = Convert.ToDateTime(mDV[0]["NOutTime"]);
                            mNShNShift = Convert.ToString(mDV[0]["Nnightshift"]);
                        }

                        // A night-shift flag of "Y" switches to searches split at noon: an in
                        // punch is sought after noon and an out punch before noon, on the
                        // previous, current or next day depending on InOut. Any other flag uses
                        // the plain earliest and latest punches of mDate.
                        if (mNShNShift == "Y") {
                            sb.Remove(0, sb.Length);

                            sb.Append(" select Min(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                            // Both commands get a fifth placeholder for the noon boundary, and
                            // their existing four parameters are reused unchanged.
                            mCommandMin.CommandText = sb.ToString();

                            sb.Remove(0, sb.Length);

                            sb.Append(" select Max(entry_time) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time < ?");

                            mCommandMax.CommandText = sb.ToString();

                            OleDbParameter mPara1;
                            OleDbParameter mPara2;

                            // Database type 2 binds the boundary as a full timestamp and the other
                            // types as a time of day. Each assignment below sets the value in the
                            // matching form.
                            if (WebConnection.BraneBex.GDatabaseType == 2) {
                                mPara1 = new OleDbParameter("@entry_time1", OleDbType.DBTimeStamp);
                                mPara2 = new OleDbParameter("@entry_time2", OleDbType.DBTimeStamp);
                            } else {
                                mPara1 = new OleDbParameter("@entry_time1", OleDbType.DBTime);
                                mPara2 = new OleDbParameter("@entry_time2", OleDbType.DBTime);
                            }

                            // Inserting at index 4 places the new parameter after the four
                            // existing ones, matching the fifth ? in the new texts.
                            mCommandMax.Parameters.Insert(4, mPara1);
                            mCommandMin.Parameters.Insert(4, mPara2);

                            // mCheckDateTime, noon on 1 January 1900, is the boundary for type 2.
                            // Other types bind the TimeOfDay of mCheckDateOfMax, which is 12:00:00
                            // whenever mDate has no time part, whatever day it holds. The day
                            // offsets built into mCheckDateOfMax therefore do not change the bound
                            // value.
                            DateTime mCheckDateTime = new DateTime(1900, 1, 1, 12, 0, 0);
                            if (InOut == "O") {
                                // check for swapping.. 10.2 to 12 pm entry for previous day if out
                                mCheckDateOfMax = mDate.AddDays(-1).AddHours(12).ToString();

                                if (WebConnection.BraneBex.GDatabaseType == 2) {
                                    mCommandMin.Parameters[4].Value = mCheckDateTime;
                                } else {
                                    mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                }
                                // On the out side, the in punch is first sought on the previous
                                // day after noon. Example: with an in at 21:00 on the 9th, an out
                                // at 06:00 on the 10th and mDate the 10th, this finds the 21:00 in
                                // from the 9th.
                                mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate.AddDays(-1), "I", "Z", ref mCardPunch);
                                // If nothing was found, the search moves to the earliest in after
                                // noon on mDate itself. If that also finds nothing, the operator
                                // flips and it takes the earliest in before noon on mDate.
                                if (mInTime == Convert.ToDateTime("00:00")) {
                                    sb.Remove(0, sb.Length);

                                    sb.Append(" select Min(entry_time) from attendence ");
                                    sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                                    mCommandMin.CommandText = sb.ToString();

                                    if (WebConnection.BraneBex.GDatabaseType == 2) {
                                        mCommandMin.Parameters[4].Value = mCheckDateTime;
                                    } else {
                                        mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                    }
                                    mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate, "I", "Z", ref mCardPunch);
                                    if (mInTime == Convert.ToDateTime("00:00")) {
                                        sb.Remove(0, sb.Length);

                                        sb.Append(" select Min(entry_time) from attendence ");
                                        sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time < ?");

                                        mCommandMin.CommandText = sb.ToString();

                                        if (WebConnection.BraneBex.GDatabaseType == 2) {
                                            mCommandMin.Parameters[4].Value = mCheckDateTime;
                                        } else {
                                            mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                        }
                                        mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate, "I", "Z", ref mCardPunch);
                                    }
                                }

                                // check for swapping.. 10.2 to 12 pm entry for current day if out
                                mCheckDateOfMax = mDate.AddHours(12).ToString();

                                if (WebConnection.BraneBex.GDatabaseType == 2) {
                                    mCommandMax.Parameters[4].Value = mCheckDateTime;
                                } else {
                                    mCommandMax.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                }
                                // The out punch is the latest before noon on mDate. If none
                                // exists, the text flips to after noon on the same day; only the
                                // comparison operator changes, so the bound noon value stays the
                                // same.
                                mOutTime = ReturnTime(ref mCommandMax, mEmpCode, mDate, "O", "Z", ref mCardPunch);
                                if (mOutTime == Convert.ToDateTime("00:00")) {
                                    sb.Remove(0, sb.Length);

                                    sb.Append(" select Max(entry_time) from attendence ");
                                    sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                                    mCommandMax.CommandText = sb.ToString();

                                    mCheckDateOfMax = mDate.AddHours(12).ToString();

                                    if (WebConnection.BraneBex.GDatabaseType == 2) {
                                        mCommandMax.Parameters[4].Value = mCheckDateTime;
                                    } else {
                                        mCommandMax.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                    }
                                    mOutTime = ReturnTime(ref mCommandMax, mEmpCode, mDate, "O", "Z", ref mCardPunch);
                                }
                            } else {
                                // check for swapping.. 10.2 to 12 pm entry for current day if it
                                mCheckDateOfMax = mDate.AddHours(12).ToString();

                                if (WebConnection.BraneBex.GDatabaseType == 2) {
                                    mCommandMin.Parameters[4].Value = mCheckDateTime;
                                } else {
                                    mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                }
                                // On the in side, for any InOut other than "O", the in punch is
                                // the earliest after noon on mDate. If none exists, the search
                                // moves to the next day, first after noon and then before noon.
                                mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate, "I", "Z", ref mCardPunch);
                                if (mInTime == Convert.ToDateTime("00:00")) {
                                    sb.Remove(0, sb.Length);

                                    sb.Append(" select Min(entry_time) from attendence ");
                                    sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                                    mCommandMin.CommandText = sb.ToString();

                                    // now search for the entry after 12 pm. possibly missed entry or fake entry..

                                    mCheckDateOfMax = mDate.AddDays(1).AddHours(12).ToString();

                                    if (WebConnection.BraneBex.GDatabaseType == 2) {
                                        mCommandMin.Parameters[4].Value = mCheckDateTime;
                                    } else {
                                        mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                    }
                                    mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate.AddDays(1), "I", "Z", ref mCardPunch);
                                    if (mInTime == Convert.ToDateTime("00:00")) {
                                        sb.Remove(0, sb.Length);

                                        sb.Append(" select Min(entry_time) from attendence ");
                                        sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time < ?");

                                        mCommandMin.CommandText = sb.ToString();

                                        mCheckDateOfMax = mDate.AddDays(1).AddHours(12).ToString();

                                        if (WebConnection.BraneBex.GDatabaseType == 2) {
                                            mCommandMin.Parameters[4].Value = mCheckDateTime;
                                        } else {
                                            mCommandMin.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                        }
                                        mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate.AddDays(1), "I", "Z", ref mCardPunch);
                                    }
                                }

                                // check for swapping.. 10.2 to 12 pm entry for next day if it is out..
                                mCheckDateOfMax = mDate.AddDays(1).AddHours(12).ToString();

                                if (WebConnection.BraneBex.GDatabaseType == 2) {
                                    mCommandMax.Parameters[4].Value = mCheckDateTime;
                                } else {
                                    mCommandMax.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                }
                                // The out punch is the latest before noon on the next day; if none
                                // exists, the latest after noon on mDate is used. Example: with an
                                // in at 21:00 on the 9th, an out at 06:00 on the 10th and mDate
                                // the 9th, the out time is 06:00.
                                mOutTime = ReturnTime(ref mCommandMax, mEmpCode, mDate.AddDays(1), "O", "Z", ref mCardPunch);
                                if (mOutTime == Convert.ToDateTime("00:00")) {
                                    sb.Remove(0, sb.Length);

                                    sb.Append(" select Max(entry_time) from attendence ");
                                    sb.Append(" where (in_out=? or in_out=?) and dt=? and emp_code=?  And entry_time > ?");

                                    mCommandMax.CommandText = sb.ToString();

                                    mCheckDateOfMax = mDate.AddHours(12).ToString();

                                    if (WebConnection.BraneBex.GDatabaseType == 2) {
                                        mCommandMax.Parameters[4].Value = mCheckDateTime;
                                    } else {
                                        mCommandMax.Parameters[4].Value = Convert.ToDateTime(mCheckDateOfMax).TimeOfDay;
                                    }
                                    mOutTime = ReturnTime(ref mCommandMax, mEmpCode, mDate, "O", "Z", ref mCardPunch);
                                }
                            }
                        } else {
                            // For a day shift the earliest punch is the in time. The out time
                            // comes from mCommandOut, the only call that passes the extra true
                            // argument, which goes with its eight-parameter query.
                            mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate, "I", "Z", ref mCardPunch);
                            mOutTime = ReturnTime(ref mCommandOut, mEmpCode, mDate, "O", "Z", ref mCardPunch, true);
                        }
                    }
                } else {
                    // With no shift assignment, the shift times become the sentinel, so the later
                    // TimeOfDay reads and the DailyAtten write see midnight instead of null.
                    mShiftId = 0;
                    mShInTime = Convert.ToDateTime("00:00");
                    mShOutTime = Convert.ToDateTime("00:00");

                    mInTime = ReturnTime(ref mCommandMin, mEmpCode, mDate, "I", "Z", ref mCardPunch);
                    mOutTime = ReturnTime(ref mCommandOut, mEmpCode, mDate, "O", "Z", ref mCardPunch, true);
                }

                // The hour figures depend on whether a shift is known and whether it is a night
                // shift. A single punch gives zero total and extra hours, and that one time is
                // measured against both the shift start and the shift end to fill late and early
                // hours.
                if (mShiftId != 0) {
                    if (mNShNShift != "Y") {
                        if (mInTime == Convert.ToDateTime("00:00")) {
                            mTotHrs = 0;
                            mExHrs = 0;
                            mLeHrs = GetTimeDiff(mOutTime.TimeOfDay, mShInTime.Value.TimeOfDay, false);
                            mErHrs = GetTimeDiff(mShOutTime.Value.TimeOfDay, mOutTime.TimeOfDay, false);
                        } else if (mOutTime == Convert.ToDateTime("00:00")) {
                            mTotHrs = 0;
                            mExHrs = 0;
                            mLeHrs = GetTimeDiff(mInTime.TimeOfDay, mShInTime.Value.TimeOfDay, false);
                            mErHrs = GetTimeDiff(mShOutTime.Value.TimeOfDay, mInTime.TimeOfDay, false);
                        } else {
                            // When both punches are present, total is out against in, late is in
                            // against shift start, and early is shift end against out. mOvEx holds
                            // the shift length, and extra hours compare the worked span with the
                            // shift span. Example: a 09:00–18:00 shift with punches at 08:30 and
                            // 19:00 compares a 10:30 span with 9:00.
                            mTotHrs = GetTimeDiff(mOutTime.TimeOfDay, mInTime.TimeOfDay);
                            mLeHrs = GetTimeDiff(mInTime.TimeOfDay, mShInTime.Value.TimeOfDay, false);
                            mErHrs = GetTimeDiff(mShOutTime.Value.TimeOfDay, mOutTime.TimeOfDay, false);
                            mOvEx = GetTimeDiff(mShOutTime.Value.TimeOfDay, mShInTime.Value.TimeOfDay);
                            mExHrs = GetTimeDiff(mOutTime.TimeOfDay.Subtract(mInTime.TimeOfDay), mShOutTime.Value.TimeOfDay.Subtract(mShInTime.Value.TimeOfDay));
                        }
                    } else {
                        // Night shifts use GetNightShiftTimeDiff, with the argument order
                        // differing per figure as written. Spans for extra hours come from
                        // NightShiftTimeDiff rather than the plain subtraction used for day
                        // shifts, which for 22:00 to 06:00 would give minus 16 hours.
                        if (mInTime == Convert.ToDateTime("00:00")) {
                            mTotHrs = 0;
                            mExHrs = 0;
                            mLeHrs = GetNightShiftTimeDiff(mShInTime.Value.TimeOfDay, mOutTime.TimeOfDay, false);
                            mErHrs = GetNightShiftTimeDiff(mShOutTime.Value.TimeOfDay, mOutTime.TimeOfDay, false);
                        } else if (mOutTime == Convert.ToDateTime("00:00")) {
                            mTotHrs = 0;
                            mExHrs = 0;
                            mLeHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, mShInTime.Value.TimeOfDay, false);
                            mErHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, mShOutTime.Value.TimeOfDay, false);
                        } else {
                            mTotHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, mOutTime.TimeOfDay);
                            mLeHrs = GetNightShiftTimeDiff(mInTime.TimeOfDay, mShInTime.Value.TimeOfDay, false);
                            mErHrs = GetNightShiftTimeDiff(mShOutTime.Value.TimeOfDay, mOutTime.TimeOfDay, false);
                            mOvEx = GetNightShiftTimeDiff(mShInTime.Value.TimeOfDay, mShOutTime.Value.TimeOfDay);
                            mExHrs = GetTimeDiff(NightShiftTimeDiff(mInTime.TimeOfDay, mOutTime.TimeOfDay), NightShiftTimeDiff(mShInTime.Value.TimeOfDay, mShOutTime.Value.TimeOfDay));
                        }
                        // On the out side the date steps back one day after the punches are read.
                        // The weekly-off check, the holiday check and the DailyAtten row then all
                        // use the day the shift started.
                        if (InOut == "O") {
                            mDate = mDate.AddDays(-1);
                        }
                    }
                } else {
                    // Without a shift, only total hours are kept, and only when both punches
                    // exist; late, early and extra hours stay zero.
                    if (mInTime == Convert.ToDateTime("00:00")) {
                        mTotHrs = 0;
                        mLeHrs = 0;
                        mErHrs = 0;
                        mOvEx = 0;
                        mExHrs = 0;
                    } else if (mOutTime == Convert.ToDateTime("00:00")) {
                        mTotHrs = 0;
                        mLeHrs = 0;
                        mErHrs = 0;
                        mOvEx = 0;
                        mExHrs = 0;
                    } else {
                        mTotHrs = GetTimeDiff(mOutTime.TimeOfDay, mInTime.TimeOfDay);
                        mLeHrs = 0;
                        mErHrs = 0;
                        mOvEx = 0;
                        mExHrs = 0;
                    }
                }

                // A late mark is counted only when LateMark is "1" and the day shows positive late
                // or early hours. With MinAsLatemark "1" it is the sum of both figures in whole
                // minutes; otherwise CalculateLateMarkOld derives it from the shift id and both
                // figures.
                if (objUserSetUp.LateMark == "1") {
                    if (mLeHrs > 0 || mErHrs > 0) {
                        if (objUserSetUp.MinAsLatemark == "1") {
                            // Each part is rounded to an int on its own by Convert.ToInt32 before
                            // the two are added, and that rounding takes halves to the even
                            // neighbour.
                            mDayMessageTime = Convert.ToInt32(ConvertToTime(mLeHrs).TotalMinutes) + Convert.ToInt32(ConvertToTime(mErHrs).TotalMinutes);
                        } else {
                            mDayMessageTime = CalculateLateMarkOld(mShiftId, mLeHrs, mErHrs);
                        }
                    }

                    // When DayAbsentNo is above zero, the late mark is capped against a threshold
                    // of LateMarkNo divided by DayAbsentNo, rounded. At or above the threshold it
                    // becomes the threshold; above half the threshold it becomes half; otherwise
                    // it is unchanged. Example: LateMarkNo 3 and DayAbsentNo 1 give 3, so 5
                    // becomes 3, 2 becomes 1.5 and 1 stays 1. Math.Round takes halves to even, so
                    // 5 divided by 2 gives 2.
                    if (Convert.ToDouble(objUserSetUp.DayAbsentNo) > 0) {
                        Double mDayAbsentHourInLatemark;

                        mDayAbsentHourInLatemark = Math.Round((Convert.ToDouble(objUserSetUp.LateMarkNo) / Convert.ToDouble(objUserSetUp.DayAbsentNo)), 0);

                        if (mDayMessageTime >= mDayAbsentHourInLatemark) {
                            mDayMessageTime = mDayAbsentHourInLatemark;

                        } else if (mDayMessageTime > mDayAbsentHourInLatemark / 2) {
                            mDayMessageTime = mDayAbsentHourInLatemark / 2;

                        }
                    }

                }

                // With Swapping on, an employee whose CardPunch setting is 0 or 1 never carries a
                // late mark.
                if (objUserSetUp.Swapping == "1") {
                    if (mEmpCardPunch == 0 || mEmpCardPunch == 1) {
                        mDayMessageTime = 0;
                    }
                }

                //********************************************************************
                // calculate overtime..
                //********************************************************************
                sb.Remove(0, sb.Length);

                // Reads the day and half-day thresholds and the overtime rules of the selected
                // shift. When no row matches, defaults apply: zero hours, OTType "H" and
                // IncludeinOT "N". Conversion.Val applied to value + "" turns nulls into 0.
                sb.Append(" select TotalHrs,HalfHrs,OTType,MinOTHrs,IncludeinOT,MinInOTHrs, ");
                sb.Append(" MinOutOTHrs from Shifts where shiftId =? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer);

                mCmd1.Parameters["@shiftId"].Value = mShiftId;

                mRes = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mRes.HasRows) {
                    mRes.Read();
                    mHalfHrs = Conversion.Val(mRes["HalfHrs"] + "");
                    mDayHrs = Conversion.Val(mRes["TotalHrs"] + "");
                    mOTType = Convert.ToString(mRes["OTType"]);
                    mMinOTHrs = Conversion.Val(mRes["MinOTHrs"] + "");
                    mMinIOTHrs = Conversion.Val(mRes["MinInOTHrs"] + "");
                    mMOutOTHrs = Conversion.Val(mRes["MinOutOTHrs"] + "");
                    mExInc = Convert.ToString(mRes["IncludeinOT"]);
                } else {
                    mHalfHrs = 0;
                    mDayHrs = 0;
                    mOTType = "H";
                    mMinOTHrs = 0;
                    mMinIOTHrs = 0;
                    mMOutOTHrs = 0;
                    mExInc = "N";
                }
                // The reader is closed before mRes is reused for the next query, because the
                // finally block closes only whichever reader mRes last held.
                mRes.Close();

                mDS = new DataSet();
                mDV = new DataView();

                // check full day hours and half day hours..
                mDS = FillAttenType(true);
                if (mDS != null) {
                    mDV.Table = mDS.Tables[0];
                }

                // With Swapping on and the employee's CardPunch setting above mCardPunch, the
                // whole day is marked absent and the late mark is cleared, before any hour checks
                // run.
                if (objUserSetUp.Swapping == "1" && mEmpCardPunch > mCardPunch) {
                    mDV.RowFilter = "SpineType='ABS'";
                    mDV.RowStateFilter = DataViewRowState.CurrentRows;
                    mAType1 = "ABS";
                    mUDAType1 = mDV[0]["UserAttenType"].ToString();
                    mPortion = 1;
                    mAType2 = "---";
                    mUDAType2 = "---";
                    mDayMessageTime = 0;
                } else if (objUserSetUp.DayWork == "1" && (Conversion.Val(objUserSetUp.DayWorkCal) == 0 || Conversion.Val(objUserSetUp.DayWorkCal) == 1)) {
                    if (objUserSetUp.Swapping == "1" && mEmpCardPunch == 0) {
                        mDV.RowFilter = "SpineType='DP'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "DP";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    } else if (objUserSetUp.Swapping == "1" && mEmpCardPunch == 1 && !(mCardPunch < mEmpCardPunch)) {
                        mDV.RowFilter = "SpineType='DP'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "DP";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";

                        // normal day hours and week hours are equal to one full day
                    } else if (mTotHrs >= mDayHrs) {
                        mDV.RowFilter = "SpineType='DP'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "DP";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";

                        // normal day hours is greater than or equal to half day hours..
                    } else if (mTotHrs >= mHalfHrs) {
                        if (mNShNShift != "Y") {
                            // For a half split, the in-side figure is compared with the out-side
                            // figure. When the in-side figure is larger the first half is ABS and
                            // the second DP; otherwise the first is DP and the second ABS.
                            // mPortion 0.5 records the split.
                            if (GetTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShInTime).TimeOfDay, false) > GetTimeDiff(Convert.ToDateTime(mShOutTime).TimeOfDay, mOutTime.TimeOfDay, false)) {
                                mDV.RowFilter = "SpineType='ABS'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType1 = "ABS";
                                mUDAType1 = mDV[0]["UserAttenType"].ToString();
                                mPortion = 0.5;
                                mDV.RowFilter = "SpineType='DP'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType2 = "DP";
                                mUDAType2 = mDV[0]["UserAttenType"].ToString();
                            } else {
                                mDV.RowFilter = "SpineType='DP'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType1 = "DP";
                                mUDAType1 = mDV[0]["UserAttenType"].ToString();
                                mPortion = 0.5;
                                mDV.RowFilter = "SpineType='ABS'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType2 = "ABS";
                                mUDAType2 = mDV[0]["UserAttenType"].ToString();
                            }
                        } else {

                            // Night shifts make the same choice, but both figures come from
                            // GetNightShiftTimeDiff.
                            if (GetNightShiftTimeDiff(mInTime.TimeOfDay, Convert.ToDateTime(mShInTime).TimeOfDay, false) > GetNightShiftTimeDiff(Convert.ToDateTime(mShOutTime).TimeOfDay, mOutTime.TimeOfDay, false)) {
                                mDV.RowFilter = "SpineType='ABS'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType1 = "ABS";
                                mUDAType1 = mDV[0]["UserAttenType"].ToString();
                                mPortion = 0.5;
                                mDV.RowFilter = "SpineType='DP'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType2 = "DP";
                                mUDAType2 = mDV[0]["UserAttenType"].ToString();
                            } else {
                                mDV.RowFilter = "SpineType='DP'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType1 = "DP";
                                mUDAType1 = mDV[0]["UserAttenType"].ToString();
                                mPortion = 0.5;
                                mDV.RowFilter = "SpineType='ABS'";
                                mDV.RowStateFilter = DataViewRowState.CurrentRows;
                                mAType2 = "ABS";
                                mUDAType2 = mDV[0]["UserAttenType"].ToString();
                            }
                        }


                        // normal day hours is absent till half day hours
                    } else {
                        mDV.RowFilter = "SpineType='ABS'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "ABS";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    }
                } else if (mTotHrs == 0 && mInTime == Convert.ToDateTime("00:00") && mOutTime == Convert.ToDateTime("00:00")) {
                    // normal day hours is absent till half day hours
                    mDV.RowFilter = "SpineType='ABS'";
                    // Outside the DayWork hour rules, the day is absent only when no punch was
                    // found at all and total hours are zero. Any punch, even a single one, makes
                    // it a full present day.
                    mDV.RowStateFilter = DataViewRowState.CurrentRows;
                    mAType1 = "ABS";
                    mUDAType1 = mDV[0]["UserAttenType"].ToString();
                    mPortion = 1;
                    mAType2 = "---";
                    mUDAType2 = "---";
                } else {
                    mDV.RowFilter = "SpineType='DP'";
                    mDV.RowStateFilter = DataViewRowState.CurrentRows;
                    mAType1 = "DP";
                    mUDAType1 = mDV[0]["UserAttenType"].ToString();
                    mPortion = 1;
                    mAType2 = "---";
                    mUDAType2 = "---";
                }

                // check weekly off..
                mWeeklyOffDays = "," + mWeeklyOffDays + ",";
                // The token is the Visual Basic weekday number (Sunday 1 to Saturday 7 under the
                // default first day) followed directly by the WeekNumber result for the day of the
                // month. Example: a Saturday with a WeekNumber result of 2 looks for ",72,". A
                // shift IsWeeklyOff flag of 1 also makes the day a weekly off.
                if (mWeeklyOffDays.Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mDate).ToString() + (TorriTix.GlobalFunctions.WeekNumber(mDate.Day).ToString() + ",")) || mIsWeeklyOff == 1) {
                    // day must be weekly off
                    IsWeeklyOff = true;
                    // Under DayWork with DayWorkCal 0 or 1, hours on a weekly off decide the type.
                    // Below HalfHrs the day stays WO. Below TotalHrs it is a half WOP with portion
                    // 0.5, where only the second half's user type is filled and DAType2 stays
                    // "---". At full hours it is WOP, unless the CardPunch setting exceeds
                    // mCardPunch, which keeps WO.
                    if (objUserSetUp.DayWork == "1" && (Conversion.Val(objUserSetUp.DayWorkCal) == 0 || Conversion.Val(objUserSetUp.DayWorkCal) == 1)) {
                        if (mTotHrs < mHalfHrs) {
                            mDV.RowFilter = "SpineType='WO'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WO";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else if (mTotHrs < mDayHrs) {
                            mDV.RowFilter = "SpineType='WOP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WOP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();
                            mPortion = 0.5;
                            mDV.RowFilter = "SpineType='WO'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mUDAType2 = mDV[0]["UserAttenType"].ToString();
                            mAType2 = "---";
                        } else if (objUserSetUp.DayWork == "1" && mEmpCardPunch > mCardPunch) {
                            mDV.RowFilter = "SpineType='WO'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WO";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else {
                            mDV.RowFilter = "SpineType='WOP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WOP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();
                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        }
                    } else if (objUserSetUp.DayWork == "1") {
                        if (mEmpCardPunch > mCardPunch) {
                            mDV.RowFilter = "SpineType='WO'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WO";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else {
                            mDV.RowFilter = "SpineType='WOP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "WOP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        }
                    } else if (objUserSetUp.DayWork == "1" && Conversion.Val(objUserSetUp.DayWorkCal) == 1) {
                        mDV.RowFilter = "SpineType='WOP'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "WOP";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    } else {
                        mDV.RowFilter = "SpineType='WO'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "WO";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();

                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    }

                    // A LateMarkCal of 0 clears any late mark on a weekly off.
                    if (Conversion.Val(objUserSetUp.LateMarkCal) == 0) {
                        mDayMessageTime = 0;
                    }
                }

                //check holiday
                sb.Remove(0, sb.Length);

                // The holiday check uses mDate after any step back for out-side night shifts. It
                // matches the employee's calendar against Holidays on that exact date. A holiday
                // replaces the type chosen so far, including a weekly off.
                sb.Append(" SELECT Holidays.Dt FROM empinfo,Holidays WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                sb.Append(" and empinfo.emp_code=? and Holidays.Dt=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;

                mRes = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mRes.HasRows) {
                    IsHoliday = true;
                    // Holiday types follow the weekly-off rules using PH and PHP, with two
                    // differences. The half case also stores PH as DAType2, and the full-hours
                    // case tests Swapping together with the punch check.
                    if (objUserSetUp.DayWork == "1" && (Conversion.Val(objUserSetUp.DayWorkCal) == 0 || Conversion.Val(objUserSetUp.DayWorkCal) == 1)) {
                        if (mTotHrs < mHalfHrs) {
                            mDV.RowFilter = "SpineType='PH'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PH";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();
                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else if (mTotHrs < mDayHrs) {
                            mDV.RowFilter = "SpineType='PHP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PHP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();
                            mPortion = 0.5;
                            mDV.RowFilter = "SpineType='PH'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType2 = "PH";
                            mUDAType2 = mDV[0]["UserAttenType"].ToString();
                        } else if (objUserSetUp.Swapping == "1" && mEmpCardPunch > mCardPunch) {
                            mDV.RowFilter = "SpineType='PH'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PH";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else {
                            mDV.RowFilter = "SpineType='PHP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PHP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();
                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        }
                    } else if (objUserSetUp.Swapping == "1") {
                        if (mEmpCardPunch > mCardPunch) {
                            mDV.RowFilter = "SpineType='PH'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PH";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        } else {
                            mDV.RowFilter = "SpineType='PHP'";
                            mDV.RowStateFilter = DataViewRowState.CurrentRows;
                            mAType1 = "PHP";
                            mUDAType1 = mDV[0]["UserAttenType"].ToString();

                            mPortion = 1;
                            mAType2 = "---";
                            mUDAType2 = "---";
                        }
                    } else if (objUserSetUp.DayWork == "1" && Conversion.Val(objUserSetUp.DayWorkCal) == 1) {
                        mDV.RowFilter = "SpineType='PHP'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "PHP";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();
                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    } else {
                        mDV.RowFilter = "SpineType='PH'";
                        mDV.RowStateFilter = DataViewRowState.CurrentRows;
                        mAType1 = "PH";
                        mUDAType1 = mDV[0]["UserAttenType"].ToString();

                        mPortion = 1;
                        mAType2 = "---";
                        mUDAType2 = "---";
                    }

                    // A LateMarkCal of 0 clears the late mark on a holiday as well.
                    if (Conversion.Val(objUserSetUp.LateMarkCal) == 0) {
                        mDayMessageTime = 0;
                    }
                }
                mRes.Close();

                //**************************************************************
                // approval check..
                //**************************************************************
                if (objUserSetUp.OverTime == "1" && (objUserSetUp.DayOT == "0" || (objUserSetUp.DayOT == "1" && (IsWeeklyOff || IsHoliday)) || (objUserSetUp.DayOT == "2" && IsWeeklyOff == false && IsHoliday))) {
                    // With WeeklyOffHrsOT "1", all hours worked on a weekly off or holiday become
                    // overtime. OtApprov "1" then marks both the in and out overtime flags "Y".
                    if (objUserSetUp.WeeklyOffHrsOT == "1" && (IsWeeklyOff || IsHoliday)) {
                        //separate for weekoff ot..
                        mSfHrs = mTotHrs;
                        if (objUserSetUp.OtApprov == "1") {
                            mInOT = "Y";
                            mOutOT = "Y";
                        }
                    } else {
                        // for weekofffrs entry 
                        if (mOTType == "H") {
                            // if auto generated overtime is not necessary
                            if (objUserSetUp.OtApprov == "1") {
                                // OTType "H" pays only extra hours beyond the shift span, and only
                                // when OtApprov is "1" and those hours exceed MinOTHrs.
                                // IncludeinOT "Y" keeps the full extra; otherwise GetTimeDiff
                                // takes the minimum off. Example: an extra of 3 with a minimum of
                                // 1 passes the test, and with "Y" 3 is stored.
                                mInOT = "Y";
                                mOutOT = "Y";
                                if (mExHrs > 0 && mExHrs > mMinOTHrs) {
                                    if (mExInc == "Y") {
                                        mSfHrs = mExHrs;
                                    } else {
                                        mSfHrs = GetTimeDiff(ConvertToTime(mExHrs), ConvertToTime(mMinOTHrs));
                                    }
                                }
                            }
                        } else {
                            // if auto generated overtime is necessary
                            if (objUserSetUp.OtApprov == "1") {
                                // Other OT types build overtime from both ends of the shift. A
                                // negative late figure whose size exceeds MinInOTHrs gives the in
                                // part, and a negative early figure beyond MinOutOTHrs is added to
                                // it through AddTime as the out part. With OtApprov on, each part
                                // also needs its own InOtApprov or OutOtApprov flag.
                                if (mLeHrs < 0 && Math.Abs(mLeHrs) > mMinIOTHrs && objUserSetUp.InOtApprov == "1") {
                                    if (mExInc == "Y") {
                                        mSfHrs = Math.Abs(mLeHrs);

                                    } else {
                                        mSfHrs = GetTimeDiff(ConvertToTime(Math.Abs(mLeHrs)), ConvertToTime(mMinIOTHrs));
                                    }
                                    if (objUserSetUp.InOtApprov == "1") {
                                        mInOT = "Y";
                                    }
                                }

                                if (mErHrs < 0 && Math.Abs(mErHrs) > mMOutOTHrs && objUserSetUp.OutOtApprov == "1") {
                                    if (mExInc == "Y") {
                                        mSfHrs = AddTime(ConvertToTime(Math.Abs(mErHrs)), ConvertToTime(mSfHrs));
                                    } else {
                                        // When minimums are excluded, the out part is first added
                                        // to the in part, and MinOutOTHrs is then taken off the
                                        // combined sum rather than off the out part alone.
                                        mSfHrs = AddTime(ConvertToTime(mSfHrs), ConvertToTime(Math.Abs(mErHrs)));
                                        mSfHrs = GetTimeDiff(ConvertToTime(mSfHrs), ConvertToTime(mMOutOTHrs));
                                    }
                                    if (objUserSetUp.OutOtApprov == "1") {
                                        mOutOT = "Y";
                                    }
                                }
                            } else {
                                // Without OtApprov, the same in and out parts are computed with no
                                // per-side approval test.
                                if (mLeHrs < 0 && Math.Abs(mLeHrs) > mMinIOTHrs) {
                                    if (mExInc == "Y") {
                                        mSfHrs = Math.Abs(mLeHrs);
                                    } else {
                                        mSfHrs = GetTimeDiff(ConvertToTime(Math.Abs(mLeHrs)), ConvertToTime(mMinIOTHrs));
                                    }
                                    mInOT = "Y"; // for editing..
                                }

                                if (mErHrs < 0 && Math.Abs(mErHrs) > mMOutOTHrs) {
                                    if (mExInc == "Y") {
                                        mSfHrs = AddTime(ConvertToTime(Math.Abs(mErHrs)), ConvertToTime(mSfHrs));
                                    } else {
                                        mSfHrs = AddTime(ConvertToTime(mSfHrs), ConvertToTime(Math.Abs(mErHrs)));
                                        mSfHrs = GetTimeDiff(ConvertToTime(mSfHrs), ConvertToTime(mMOutOTHrs));
                                    }
                                    mOutOT = "Y"; // for editing..
                                }
                            }
                        }
                    }
                } else {
                    mSfHrs = 0;
                }

                //******************************************************************
                // calc extra late hours..
                //******************************************************************
                if (objUserSetUp.LateOT == "1") {
                    // Late hours for nOtHrs follow LateOT, with DayLate selecting days the same
                    // way DayOT does, and are computed only when total hours are non-zero. Late
                    // hours above LateOTGrace count in full, and positive early hours are added to
                    // them.
                    if (objUserSetUp.DayLate == "0" || (objUserSetUp.DayLate == "1" && (IsWeeklyOff || IsHoliday)) || (objUserSetUp.DayLate == "2" && IsWeeklyOff == false && IsHoliday)) {
                        if (mTotHrs != 0) {
                            if (mLeHrs > Convert.ToDouble(objUserSetUp.LateOTGrace)) {
                                mOtHrs = Math.Abs(mLeHrs);
                            }
                            if (mErHrs > 0) {
                                mOtHrs = AddTime(ConvertToTime(mOtHrs), ConvertToTime(Math.Abs(mErHrs)));
                            }
                        }
                    }
                }

                //*******************************
                // insert record..
                //*******************************

                // check record exist or not else do insert..
                mCmd1.CommandText = "Select srno,DAType1,InTime from DailyAtten Where emp_code=? And Dt=?";
                // Looks up an existing row for this employee and date; its srno decides between
                // insert and update.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;
                mRes = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // if srno is not getting then take max id else take srno
                if (mRes.HasRows) {
                    mRes.Read();
                    // A stored srno of 0 is treated as no row, so it also takes the insert path.
                    mSrno = Convert.ToInt32(mRes[0]);
                } else {
                    mSrno = 0;
                }
                mRes.Close();

                // mNewRow is set before the insert runs, so a database error from this point on
                // lets the catch block delete this day's unlocked row.
                if (mSrno == 0) {
                    mNewRow = true;
                    sb.Remove(0, sb.Length);

                    sb.Append(" Insert into DailyAtten ");
                    sb.Append(" (srno,ShiftId,ShiftInTime,ShiftOutTime,InTime,OutTime,TotHrs,");
                    sb.Append(" LateHrs,EarlyHrs,ExtraHrs,OtHrs,DAType1,DailyAtten.Portion,DAType2,Remarks,");
                    sb.Append(" LateMark,gr_code,br_code,dept,CardPunch,");
                    sb.Append(" InOTApprov,OutOTApprov,nOtHrs,UploadId,UDAType1,UDAType2,DayLock,emp_code,Dt) Values  ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ? ) ");

                    // The new srno comes from GetMaxID on DailyAtten.srno.
                    mSrno = WebConnection.DbCommon.GetMaxID("DailyAtten", "srno", mProvider);
                } else {
                    sb.Remove(0, sb.Length);

                    // The update rewrites every column, including srno with its own value. It
                    // touches only rows whose DayLock is 0 or null, so a locked day is left
                    // unchanged and no error is raised.
                    sb.Append(" Update DailyAtten Set ");
                    sb.Append(" srno=?, ShiftId=?, ShiftInTime=?, ShiftOutTime=?,");
                    sb.Append(" InTime=?, OutTime=?, TotHrs=?, LateHrs=?,");
                    sb.Append(" EarlyHrs=?, ExtraHrs=?, OtHrs=?, DAType1=?,");
                    sb.Append(" DailyAtten.Portion=?, DAType2=?, Remarks=?, ");
                    sb.Append(" LateMark=?, gr_code=?, br_code=?, dept=?,");
                    sb.Append(" CardPunch=?,  InOTApprov=?,");
                    sb.Append(" OutOTApprov=?, nOtHrs=?, UploadId=?, UDAType1=?, UDAType2=?, DayLock=? Where emp_code=? And Dt=?  and ( DayLock=0 or DayLock is null)  ");
                }

                // The insert columns and the update assignments share one order ending with
                // emp_code and Dt, so the single positional parameter list below serves both
                // statements.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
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
                mCmd1.Parameters.Add("@DayLock", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@srno"].Value = mSrno;
                mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                // Shift and punch times are stored as time of day only, so the sentinel midnight
                // of a missing punch is stored as 00:00:00.
                mCmd1.Parameters["@ShiftInTime"].Value = Convert.ToDateTime(mShInTime).TimeOfDay;
                mCmd1.Parameters["@ShiftOutTime"].Value = Convert.ToDateTime(mShOutTime).TimeOfDay;
                mCmd1.Parameters["@InTime"].Value = mInTime.TimeOfDay;
                mCmd1.Parameters["@OutTime"].Value = mOutTime.TimeOfDay;
                mCmd1.Parameters["@TotHrs"].Value = mTotHrs;
                mCmd1.Parameters["@LateHrs"].Value = mLeHrs;
                mCmd1.Parameters["@EarlyHrs"].Value = mErHrs;
                mCmd1.Parameters["@ExtraHrs"].Value = mExHrs;
                mCmd1.Parameters["@OtHrs"].Value = mSfHrs;
                mCmd1.Parameters["@DAType1"].Value = mAType1;
                mCmd1.Parameters["@Portion"].Value = mPortion;
                mCmd1.Parameters["@DAType2"].Value = mAType2;
                mCmd1.Parameters["@Remarks"].Value = "";
                // The late-mark value goes to LateMark, mSfHrs to OtHrs and the late hours to
                // nOtHrs. Remarks and the group, branch and dept codes are written empty, and
                // UploadId is written as 0.
                mCmd1.Parameters["@LateMark"].Value = mDayMessageTime;
                mCmd1.Parameters["@gr_code"].Value = "";
                mCmd1.Parameters["@br_code"].Value = "";
                mCmd1.Parameters["@dept"].Value = "";
                mCmd1.Parameters["@CardPunch"].Value = mCardPunch;
                mCmd1.Parameters["@InOTApprov"].Value = mInOT;
                mCmd1.Parameters["@OutOTApprov"].Value = mOutOT;
                mCmd1.Parameters["@nOtHrs"].Value = mOtHrs;
                mCmd1.Parameters["@UploadId"].Value = 0;
                mCmd1.Parameters["@UDAType1"].Value = mUDAType1;
                mCmd1.Parameters["@UDAType2"].Value = mUDAType2;
                // DayLock comes from a class member, so an insert or update can lock the row it
                // writes.
                mCmd1.Parameters["@DayLock"].Value = DayLock;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (OleDbException dbException) {
                // A database error is stored in ex. When this call took the insert path, any
                // unlocked DailyAtten row for the employee and date is deleted, using mDate after
                // any night-shift step back.
                ex = dbException;
                mCmd1.CommandText = "Delete from DailyAtten Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;

                if (mNewRow) objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

            }
            catch (Exception exception) {
                // Any other error is only stored in ex, and no cleanup runs.
                ex = exception;
            }
            finally {
                // Closes whichever reader mRes last held, if it is still open.
                if (mRes != null) {
                    if (!mRes.IsClosed) mRes.Close();
                }
            }
        }

    }
}
