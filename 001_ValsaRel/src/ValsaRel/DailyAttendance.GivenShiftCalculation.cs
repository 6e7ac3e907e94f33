/*
 * Recalculates one employee's attendance summary for one date and saves it as a DailyAtten row
 * through DailyAttenInfo. The method first settles which shift applies: from ShiftTrans
 * assignments for yesterday, today and tomorrow plus their cutoff times, and it may move the
 * working date by a day so a night-shift swipe lands on the right day. Next it reads approved and
 * cancelled leave. When a live swipe time is passed, it takes the first in and last out swipes
 * inside the shift's cutoff window and works out hours, grace, late marks and the half-day
 * attendance types. Weekly-off, holiday, sandwich, OT, CO+ and compensation rules then adjust the
 * result before it is saved, shift rules run, and swipes are stamped with the day. The shared sb,
 * mCmd1 and objDB are reused for every query, so each step clears and rebuilds its text and
 * parameters; failures are reported through the errorMsg and ex fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using TorriTix;
using WebConnection;
using HRUserSetup;
using BridaFen;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Entry point for both live and batch work. A non-null CurrentEntryTime marks a live call:
        /// shift selection then looks at the punch time, swipes are read and hours computed. A null
        /// one only re-derives types from leave, weekly offs and holidays. Callers that process
        /// many rows can pass pobjEmpInfo, pobjUserSetup and objShifts so they are not reloaded for
        /// each row; a non-null objShifts skips the ShiftTrans lookup entirely. doNotUpdadteShift
        /// keeps the date and shift from being moved by the cutoff rules even on a live call.
        /// </summary>
        public void UpdateDailyAttendance2015_NEW(int mEmpCode, DateTime mDate, string InOut, System.Nullable<DateTime> CurrentEntryTime = default(System.Nullable<DateTime>), EmpInfo pobjEmpInfo = null, HRUserSetup.PayslipUserSetUp pobjUserSetup = null, bool doNotUpdadteShift = false, Shifts objShifts = null)
        {
            // -----------------------------------------------------
            // When process daily attendence entry, When 
            // CurrentEntryTime is not null means object classs call this method.
            // otherwise user want to  re-process daily attendence.
            // -----------------------------------------------------

            DbDataReader Mrdr = null, objDataReader = null;

            // Hour totals for the day. Like the other hour values here they are handled as
            // hours.minutes: the compensation step splits them on the decimal point, and OT
            // rounding reads the fraction times 100 as minutes. So 8.30 means eight hours thirty
            // minutes, not eight and three tenths.
            double MTotHrs = 0, MExtraHrs = 0, MLateHrs = 0, MEarlyHrs = 0;
            // Effective hours from CalculateEffectiveHours; they are saved, and they replace the
            // total when the setup asks for it and both values are positive.
            double mEffectiveHrs = 0;

            // Working time and extra time kept as TimeSpans, so lunch, early-arrival and
            // late-leaving adjustments can be applied before conversion back to hours.minutes.
            TimeSpan hrsWork = default(TimeSpan);
            TimeSpan hrsExtra = default(TimeSpan);

            // Signed gaps against the shift times. A negative late gap means an early arrival and
            // a negative early gap means staying past shift end; the OT and deduction rules depend
            // on these signs.
            TimeSpan timeDiffLate = default(TimeSpan);
            TimeSpan timeDiffEarly = default(TimeSpan);

            // Scheduled shift length, and the effective-hours span used to recompute extra time.
            TimeSpan timeDiffAll = default(TimeSpan);
            TimeSpan timeDiffEffectiveHrs = default(TimeSpan);

            // Total late mark for the day and its in and out parts. mMaxLateMark is the per-day
            // cap from LateMarkNo divided by DayAbsentNo.
            double mLateMark = 0;
            double mMaxLateMark = 0;
            double mInLateMark = 0;
            double mOutLateMark = 0;
            // Portion of the day that the types cover, saved as Portion. 1 means mType1 covers the
            // whole day with mType2 set to "---"; 0.5 means mType1 and mType2 each cover one half;
            // 0 means nothing has been decided yet, which the default rules near the end check
            // for.
            double mDoubleType1 = 0;

            // OT hours, and the second OT figure built from late arrival and early leaving; both
            // may first be seeded from approved values in the stored row.
            double mOT = 0;
            double mnOT = 0;

            // First in swipe and last out swipe inside the cutoff window. InTime2 keeps an
            // out-type swipe found when no in swipe exists, so a single swipe still reaches the
            // saved row.
            DateTime? InTime = default(DateTime?);
            DateTime? OutTime = default(DateTime?);
            DateTime? InTime2 = default(DateTime?);
            // Scheduled in and out times from the resolved shift. They feed the late, early and
            // extra calculations and are saved with the day.
            DateTime mShiftInTime = default(DateTime);
            DateTime mShiftOutTime = default(DateTime);

            // Attendance type codes for the first and second half, each with a user-facing type
            // looked up in mView by SpineType. Every lookup reads mView[0], so each code assigned
            // here needs a matching row in the attendance-type table.
            string mType1 = "";
            string mType2 = "";
            // Employee weekly-off list, wrapped in commas later so single tokens can be matched.
            string mWeeklyOffs = "";
            string mUserAttenType1 = "";
            string mUserAttenType2 = "";
            // OT approval flags written to the row; they only become "Y" under the hour-based OT
            // rule with OtApprov on.
            string mInOtApprov = "N";
            string mOutOtApprov = "N";

            // Set by the weekly-off and holiday checks and later used to gate OT and late OT by
            // DayOT and DayLate.
            bool WeeklyOff = false;
            bool PublicHoliday = false;

            // chkCardPunch counts the swipes found: one for a first in and one for a last out, so
            // 0 to 2. nCP is the employee's CardPunch setting and defaults to 2 when that is null.
            // Comparisons such as nCP > chkCardPunch decide "swipes missing", and nCP of 0 lets
            // days be counted present without swipes.
            int chkCardPunch = 0;
            Int16 nCP = 2;
            EmpInfo mEmpInfo = pobjEmpInfo;
            PayslipUserSetUp objPayslipUserSetUp = pobjUserSetup;

            // Row index into the ShiftTrans selections, left at 0 so the first matching row is
            // used. The cancellation loop later reuses it as its counter, after the shift lookups
            // have run.
            int KeyValue = 0;
            DataSet ds = new DataSet();

            // sb is the class's shared builder; every query step clears it before appending new
            // SQL.
            sb = new StringBuilder();
            int shiftId = 0;
            // Assignment ids for today, tomorrow and yesterday. The resolved shiftId is picked
            // from these three by the cutoff rules, and 0 means no shift was found.
            int mTodayShiftId = 0;
            int mAfterShiftId = 0;
            int mBeforeShiftId = 0;
            // Start of the pay month containing mDate. Monthly grace, late-mark grace and CO+
            // totals sum DailyAtten rows from this date up to the day being processed.
            DateTime mMonthStartDate = default(DateTime);
            // True when a stored DailyAtten row already exists for the day. Swipe removal,
            // approved-time overrides, the sandwich rules and the error cleanup all depend on it.
            bool mUpdatedAtten = false;

            // Running grace used and instance counts from earlier days of the month, kept
            // separately for late arrival and early leaving. The late and early amounts are in
            // minutes.
            double mLateGraceUsed = 0;
            double mLateGraceCount = 0;
            double mEarlyGraceUsed = 0;
            double mEarlyGraceCount = 0;
            double mGraceTemp = 0;
            double mLateMins = 0;
            double mEarlyMins = 0;
            // Total hours after deductions but before monthly grace. The value is restored just
            // before OT, so grace only affects the day's classification, not the saved or OT
            // hours.
            double mActualTotHrs = 0;

            // Leave state: RefTransNo holds the cancelled leave's number while its cancellations
            // are looked up; mLeaveCancelled and mSwipesRemoved steer later rules; mIsLeave marks
            // that an approved leave row covers the day.
            int RefTransNo = 0;
            bool mLeaveCancelled = false;
            bool mSwipesRemoved = false;
            bool mIsLeave = false;

            // Flags saved as IsWO, IsPH and ISSwipe. isSwipe is set only when a swipe is actually
            // found, and the leave-restoration rules near the end require it.
            byte isWO = 0;
            byte isPH = 0;
            byte isSwipe = 0;

            // Leave types and portion left by the last leave row processed. They carry over
            // between leave rows, so a later row can keep an OD half from an earlier one, and they
            // are saved as OldDaType1 and OldDaType2.
            string mLeaveType1 = "";
            string mLeaveType2 = "";
            double lvDaysCreditAlt = 0;

            // Negative minute offset from the shift's NShiftCutOff to the start of the swipe
            // window: -(CutOffRollOverTime + 1440). It stays 0 on non-live calls, so the window
            // there collapses to the cutoff itself.
            double mCalcEffectiveTotHrs = 0;
            // CO+ credit earned from the month's OT, saved as Co_plus_credit.
            double mCoPlusCredit = 0;

            // Cutoff times of today's and yesterday's shift masters, compared when the shift
            // changes between the two days.
            DateTime todayCutOff = default(DateTime);
            DateTime beforeCutOff = default(DateTime);

            // "NON" means the sandwich check found nothing; CheckForAbsent may replace it with a
            // type such as "WO/PH".
            string mAbsentCheck = "NON";
            string mExcludeWOPH = "";
            string mAttenRemarks = "";
            string mRemarks = "";

            try
            {
                // Loads attendance settings only when the caller did not pass them; both setting
                // calls are made before any setting is read.
                if (objPayslipUserSetUp == null)
                {
                    objPayslipUserSetUp = new PayslipUserSetUp(mProvider);
                    objPayslipUserSetUp.getAttendanceSetting();
                    objPayslipUserSetUp.GetAttenSett();
                }
                // Loads the employee record by code when it was not supplied; CardPunch, wklyoff,
                // Grade and EmpTCode are read from it later.
                if (mEmpInfo == null)
                {
                    mEmpInfo = new EmpInfo(mProvider);
                    mEmpInfo.CallFill_EmpInfo(mEmpCode);
                }

                sb = new StringBuilder();

                // A null CardPunch keeps the default of 2 required swipes.
                if (mEmpInfo.CardPunch != null)
                {
                    nCP = Convert.ToInt16(mEmpInfo.CardPunch);
                }

                mWeeklyOffs = mEmpInfo.wklyoff;

                DailyAttenInfo obj_DA_Info = new DailyAttenInfo(mProvider);

                // Finds the pay-month row whose DTFrom..DTto range contains mDate. If several rows
                // match, the last one read wins. With no match the calendar month is used; for
                // example, a date in mid-March gives the 1st of March.
                sb.Remove(0, sb.Length);
                sb.Append(" select DTFrom from month where DTFrom<=? and DTto>=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add(new OleDbParameter("@dtfrom", OleDbType.DBDate)).Value = mDate;
                mCmd1.Parameters.Add(new OleDbParameter("@dtto", OleDbType.DBDate)).Value = mDate;
                mCmd1.CommandText = sb.ToString();

                objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objDataReader.HasRows)
                {
                    while (objDataReader.Read())
                    {
                        if (objDataReader["DTFrom"] != System.DBNull.Value)
                        {
                            mMonthStartDate = Convert.ToDateTime(objDataReader["DTFrom"]);
                        }
                    }
                }
                else
                {
                    mMonthStartDate = new DateTime(mDate.Year, mDate.Month, 1);
                }
                // The reader must be closed before objDB runs its next command.
                objDataReader.Close();

                DataSet objAttenType = new DataSet();
                DataView mView = new DataView();

                // Attendance-type master used as a lookup view. Each type assignment below sets
                // RowFilter to one SpineType and reads UserAttenType from the first row.
                objAttenType = FillAttenType(true);

                if (objAttenType != null)
                {
                    mView.Table = objAttenType.Tables[0];
                }

                // Shift lookup happens only when no shift object was passed; otherwise the
                // caller's shift and its ShiftId are used as given.
                if (objShifts == null)
                {
                    // Live punches for employees flagged for auto shift run AssignAutoShift first,
                    // so that assignment is in ShiftTrans before the rows below are read.
                    if (mEmpCode != 0 && CurrentEntryTime != null && Conversion.Val(mEmpInfo.EmpAssignAutoShift + "") == 1)
                    {
                        // Call the Shift assignment method.
                        AssignAutoShift(mEmpCode, Convert.ToDateTime(CurrentEntryTime), objPayslipUserSetUp.AltSwipeDate);
                    }

                    objShifts = new Shifts(mProvider);

                    sb.Clear();
                    // Reads every assignment dated up to mDate + 1, so tomorrow's row is included
                    // for the next-day shift check.
                    sb.Append(" Select TransId,ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? and dt <= ? ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add(new OleDbParameter("@empCode1", OleDbType.Integer)).Value = mEmpCode;
                    mCmd1.Parameters.Add(new OleDbParameter("@dt_today", OleDbType.DBDate)).Value = mDate.AddDays(1);
                    mCmd1.CommandText = sb.ToString();

                    ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    // Prepared query that loads a shift master through its assignment row. Only
                    // @TransId changes between the executions below.
                    sb.Append(" SELECT  Shifts.*   ");
                    sb.Append(" FROM Shifts, ShiftTrans ");
                    sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                    sb.Append(" AND ShiftTrans.TransId = ? ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add(new OleDbParameter("@TransId", OleDbType.Integer));
                    mCmd1.CommandText = sb.ToString();

                    object objTemp = null;
                    DateTime todayInTime = default(DateTime);
                    DateTime beforeInTime = default(DateTime);
                    DateTime todayOutTime = default(DateTime);
                    DateTime beforeOutTime = default(DateTime);

                    DataRow[] objRows = null;
                    DataRow[] objRows1 = null;
                    DataRow[] objRows2 = null;
                    // Latest assignment effective on or before today. The DataTable expression
                    // needs # date delimiters and an invariant MM/dd/yyyy format, or the filter
                    // would depend on the current culture. A DBNull result means no assignment
                    // exists and objRows stays null.
                    objTemp = ds.Tables[0].Compute("max(dt)", "dt <=#" + mDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (!(objTemp == System.DBNull.Value))
                    {
                        objRows = ds.Tables[0].Select("dt=#" + Convert.ToDateTime(objTemp).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }

                    // Assignment in effect yesterday, found the same way with mDate - 1.
                    objTemp = ds.Tables[0].Compute("max(dt)", "dt <=#" + mDate.AddDays(-1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (!(objTemp == System.DBNull.Value))
                    {
                        objRows1 = ds.Tables[0].Select("dt=#" + Convert.ToDateTime(objTemp).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }

                    // When the first row returned is dated exactly today and nothing covered
                    // yesterday, today's rows stand in for yesterday. That keeps the three-row
                    // check below from failing on the first day of an employee's assignments.
                    if (ds.Tables[0].Rows.Count >= 1)
                    {
                        if (mDate == Convert.ToDateTime(ds.Tables[0].Rows[0]["dt"]))
                        {
                            if (objRows != null)
                            {
                                if (objRows1 == null)
                                {
                                    objRows1 = objRows;
                                }
                            }
                        }
                    }

                    // Assignment in effect tomorrow. The query already bounded rows to mDate + 1,
                    // so this picks the newest row on or before that date.
                    objTemp = ds.Tables[0].Compute("max(dt)", "dt <=#" + mDate.AddDays(1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (!(objTemp == System.DBNull.Value))
                    {
                        objRows2 = ds.Tables[0].Select("dt=#" + Convert.ToDateTime(objTemp).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }

                    // All three days must have an assignment; otherwise shiftId stays 0, no swipes
                    // are read, and a live call ends with "Shift is not assigned".
                    if (objRows != null && objRows1 != null && objRows2 != null)
                    {
                        // today shift master
                        if (Strings.InStr(1, "," + Convert.ToString(objRows[KeyValue]["AltShiftDays"]) + ",", "," + DateAndTime.Weekday(mDate, FirstDayOfWeek.Sunday).ToString() + ",", CompareMethod.Binary) > 0)
                            mTodayShiftId = Convert.ToInt32(objRows[KeyValue]["SaturdayShiftId"]);
                        else
                            mTodayShiftId = Convert.ToInt32(objRows[KeyValue]["ShiftId"]);
                        // next day shift master
                        if (Strings.InStr(1, "," + Convert.ToString(objRows[KeyValue]["AltShiftDays"]) + ",", "," + DateAndTime.Weekday(mDate.AddDays(1), FirstDayOfWeek.Sunday).ToString() + ",", CompareMethod.Binary) > 0)
                            mAfterShiftId = Convert.ToInt32(objRows2[KeyValue]["SaturdayShiftId"]);
                        else
                            mAfterShiftId = Convert.ToInt32(objRows2[KeyValue]["ShiftId"]);
                        // Yesterday shift master
                        if (Strings.InStr(1, "," + Convert.ToString(objRows[KeyValue]["AltShiftDays"]) + ",", "," + DateAndTime.Weekday(mDate.AddDays(-1), FirstDayOfWeek.Sunday).ToString() + ",", CompareMethod.Binary) > 0)
                            mBeforeShiftId = Convert.ToInt32(objRows1[KeyValue]["SaturdayShiftId"]);
                        else
                            mBeforeShiftId = Convert.ToInt32(objRows1[KeyValue]["ShiftId"]);

                        // When all three days share one shift there is no boundary to resolve, and
                        // the punch time is not examined.
                        if ((mTodayShiftId == mBeforeShiftId) && (mTodayShiftId == mAfterShiftId))
                        {
                            shiftId = mTodayShiftId;
                        }
                        else
                        {
                            // Only live calls may choose a neighbouring day's shift by punch time;
                            // re-processing and doNotUpdadteShift calls keep today's shift.
                            if (CurrentEntryTime != null && !doNotUpdadteShift)
                            {
                                // Today's shift differs from yesterday's, so both shift masters
                                // are loaded to compare their cutoff times.
                                if ((mTodayShiftId != mBeforeShiftId))
                                {
                                    // Yesterday's master is loaded through its assignment TransId.
                                    // If no row comes back, the cutoff, in and out times stay at
                                    // DateTime defaults (midnight).
                                    mCmd1.Parameters["@TransId"].Value = Convert.ToInt32(objRows1[KeyValue]["TransId"]);
                                    objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (objDataReader.HasRows)
                                    {
                                        objDataReader.Read();
                                        beforeCutOff = Convert.ToDateTime(objDataReader["NShiftCutOff"]);
                                        beforeInTime = Convert.ToDateTime(objDataReader["InTime"]);
                                        beforeOutTime = Convert.ToDateTime(objDataReader["OutTime"]);
                                    }
                                    objDataReader.Close();

                                    // Same lookup for today's assignment; only the TransId
                                    // parameter is changed on the shared prepared command.
                                    mCmd1.Parameters["@TransId"].Value = Convert.ToInt32(objRows[KeyValue]["TransId"]);
                                    objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (objDataReader.HasRows)
                                    {
                                        objDataReader.Read();
                                        todayCutOff = Convert.ToDateTime(objDataReader["NShiftCutOff"]);
                                        todayInTime = Convert.ToDateTime(objDataReader["InTime"]);
                                        todayOutTime = Convert.ToDateTime(objDataReader["OutTime"]);
                                    }
                                    objDataReader.Close();

                                    // Only the time of day is compared. When today's cutoff is
                                    // earlier, today's cutoff decides. A punch at or before it, on
                                    // a shift starting after it, belongs to yesterday's shift:
                                    // cutoff 06:00, shift in 22:00, punch 02:00 gives
                                    // mBeforeShiftId. A punch after the cutoff, on a shift
                                    // starting before it, takes mAfterShiftId.
                                    if (todayCutOff.TimeOfDay < beforeCutOff.TimeOfDay)
                                    {
                                        // Previous one round off shift
                                        if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay <= todayCutOff.TimeOfDay && todayInTime.TimeOfDay > todayCutOff.TimeOfDay)
                                        {
                                            shiftId = mBeforeShiftId;
                                        }
                                        else if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay > todayCutOff.TimeOfDay && todayInTime.TimeOfDay < todayCutOff.TimeOfDay)
                                        {
                                            shiftId = mAfterShiftId;
                                        }
                                        else
                                        {
                                            shiftId = mTodayShiftId;
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise yesterday's cutoff decides, with the same two
                                        // tests against yesterday's shift start; anything else
                                        // stays on today's shift.
                                        if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay <= beforeCutOff.TimeOfDay && beforeInTime.TimeOfDay > beforeCutOff.TimeOfDay)
                                        {
                                            shiftId = mBeforeShiftId;
                                        } // BEFORE SHIFT
                                        else if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay > beforeCutOff.TimeOfDay && beforeInTime.TimeOfDay < beforeCutOff.TimeOfDay)
                                        {
                                            shiftId = mAfterShiftId;
                                        } // After shift
                                        else
                                        {
                                            shiftId = mTodayShiftId;
                                        }
                                    }
                                }
                                else if (mTodayShiftId == mBeforeShiftId)
                                {
                                    shiftId = mTodayShiftId;
                                }
                            }
                            else
                            {
                                shiftId = mTodayShiftId;
                            }
                        }

                        // Loads the chosen shift's times for mDate. CallFillShifts takes the date,
                        // so its InTime, OutTime and NShiftCutOff carry that date; the swipe
                        // window below relies on this.
                        objShifts.CallFillShifts(shiftId, mDate, false);

                        // A live punch may move the working date. Example: night shift 22:00 to
                        // 06:00 with cutoff 08:00 and a punch at 03:00. The punch is at or before
                        // the cutoff and the shift starts after it, so mDate becomes yesterday and
                        // the shift is reloaded for it. Every later query and the saved row then
                        // use the moved date.
                        if (CurrentEntryTime != null && !doNotUpdadteShift)
                        {
                            if ((Convert.ToDateTime(CurrentEntryTime).TimeOfDay <= objShifts.NShiftCutOff.TimeOfDay) && objShifts.InTime.TimeOfDay > objShifts.NShiftCutOff.TimeOfDay)
                            {
                                mDate = mDate.AddDays(-1);
                                objShifts.CallFillShifts(shiftId, mDate, false);
                            }
                            else if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay > objShifts.NShiftCutOff.TimeOfDay && (objShifts.OutTime.TimeOfDay < objShifts.NShiftCutOff.TimeOfDay && (objShifts.InTime.TimeOfDay < objShifts.OutTime.TimeOfDay)))
                            {
                                mDate = mDate.AddDays(1);
                                objShifts.CallFillShifts(shiftId, mDate, false);
                            }
                        }
                    }
                }
                else
                {
                    // A shift passed by the caller is used as loaded, without cutoff-based date
                    // moves.
                    shiftId = objShifts.ShiftId;
                }

                if (shiftId != 0)
                {
                    // With ConsiderLowercutoff on, the window end becomes the earlier of today's
                    // and tomorrow's cutoffs, so swipes that belong to tomorrow's earlier shift
                    // are not claimed today.
                    if (objPayslipUserSetUp.ConsiderLowercutoff == "Y")
                    {
                        Shifts objTmpShift = null;

                        // mAfterShiftId is still 0 when the caller supplied the shift. Tomorrow's
                        // shift is then read from tempAttenEmpShift, and a non-null AltShiftId
                        // there overrides ShiftId.
                        if (mAfterShiftId == 0)
                        {
                            OleDbCommand objTmpCmd = null;
                            WebConnection.BraneBex.GetCommand(ref objTmpCmd);

                            sb.Clear();
                            sb.Append(" SELECT dt, Emp_code, ShiftId, AltShiftId FROM tempAttenEmpShift WHERE Emp_code = ? AND dt = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add(new OleDbParameter("@Emp_code", OleDbType.Integer)).Value = mEmpCode;
                            mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.DBDate)).Value = mDate.AddDays(1);
                            Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (Mrdr != null)
                            {
                                if (Mrdr.HasRows)
                                {
                                    Mrdr.Read();
                                    // Conversion.Val on the text form turns DBNull or empty values
                                    // into 0, so a missing id leaves mAfterShiftId at 0 and the
                                    // cutoff adjustment is skipped.
                                    mAfterShiftId = Convert.ToInt32(Conversion.Val(Mrdr["ShiftId"] + ""));
                                    if (!(Mrdr["AltShiftId"] == System.DBNull.Value))
                                    {
                                        mAfterShiftId = Convert.ToInt32(Conversion.Val(Mrdr["AltShiftId"] + ""));
                                    }
                                }
                                Mrdr.Close();
                            }
                        }
                        // Tomorrow's shift is loaded for mDate, and its cutoff replaces today's
                        // only when it is earlier. The cutoff can be lowered here, never raised.
                        if (mAfterShiftId != 0)
                        {
                            if (!(shiftId == mAfterShiftId))
                            {
                                objTmpShift = new Shifts(mProvider);
                                objTmpShift.CallFillShifts(mAfterShiftId, mDate, false);

                                if (objShifts.NShiftCutOff > objTmpShift.NShiftCutOff)
                                {
                                    objShifts.NShiftCutOff = objTmpShift.NShiftCutOff;
                                }
                            }
                        }
                    }

                    // Swapping comes from the payslip setup; a value that cannot be converted to a
                    // byte turns the mode off (0).
                    try
                    {
                        objShifts.Swapping = Convert.ToByte(objPayslipUserSetUp.Swapping);
                    }
                    catch (Exception)
                    {
                        objShifts.Swapping = 0;
                    }

                    string mImportedAppType = "";
                    string mImportedUserType = "";

                    // Separate command for the cancellation lookup that runs inside the leave
                    // loop, while mCmd1's reader Mrdr is still open.
                    OleDbCommand objSqlCmd = null;
                    WebConnection.BraneBex.GetCommand(ref objSqlCmd);

                    sb.Clear();
                    // Approved ('A') or cancelled ('C') leave that covers mDate, original entries
                    // only (RefTransNo null). Rows are processed in LeaveType descending,
                    // ApprovedDate, TransNo order, and each row can overwrite the types, so for a
                    // given half the last row in that order wins.
                    sb.Append(" select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate, ");
                    sb.Append(" leaveTrans.AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, leaveType, ");
                    sb.Append(" AppStatus, RefTransNo, Remarks from LeaveTrans ");
                    sb.Append(" Where emp_code =? And ? >=FromDate and ? <= toDate ");
                    sb.Append(" And (AppStatus ='A' or AppStatus='C') and RefTransNo is null order by LeaveType desc, ApprovedDate, leavetrans.TransNo asc ");

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer)).Value = mEmpCode;
                    mCmd1.Parameters.Add(new OleDbParameter("@fromDate", OleDbType.DBDate)).Value = mDate;
                    mCmd1.Parameters.Add(new OleDbParameter("@toDate", OleDbType.DBDate)).Value = mDate;
                    Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (Mrdr.HasRows)
                    {
                        while (Mrdr.Read())
                        {
                            mIsLeave = true;

                            // An empty AppType is treated as "OD", and "CO" is stored as "CO-",
                            // matching the SpineType codes in the lookup view.
                            mImportedAppType = Convert.ToString(Mrdr["AppType"] + "");
                            mRemarks = Convert.ToString(Mrdr["Remarks"] + "");
                            if (mImportedAppType == "")
                            {
                                mImportedAppType = "OD";
                            }

                            if (mImportedAppType == "CO")
                            {
                                mImportedAppType = "CO-";
                            }

                            // On the leave's first day Type1 and HalfType1 decide the split: "H"
                            // with "F" sets the first half, "H" with "S" sets the second half, and
                            // anything else takes the whole day.
                            if (Convert.ToDateTime(Mrdr["fromdate"]) == mDate)
                            {
                                if (Convert.ToString(Mrdr["Type1"] + "") == "H")
                                {
                                    if (Convert.ToString(Mrdr["HalfType1"] + "") == "F")
                                    {
                                        mType1 = mImportedAppType;
                                        mUserAttenType1 = Convert.ToString(Mrdr["UserAppType"] + "");
                                        // mLeaveType2 still holds the previous leave row's second
                                        // half. When that was OD, it is kept beside this row's
                                        // first half instead of being lost.
                                        if (mLeaveType2 == "OD")
                                        {
                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType2 = mLeaveType2;
                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    else if (Convert.ToString(Mrdr["HalfType1"] + "") == "S")
                                    {
                                        mType2 = mImportedAppType;
                                        mUserAttenType2 = Convert.ToString(Mrdr["UserAppType"] + "");
                                        if (mLeaveType1 == "OD")
                                        {
                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType1 = mLeaveType1;
                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    // Any half-day leave sets the portion to 0.5, so the other
                                    // half is filled by swipes or by the DP/ABS defaults.
                                    mDoubleType1 = 0.5;
                                }
                                else
                                {
                                    mType1 = mImportedAppType;
                                    mUserAttenType1 = Convert.ToString(Mrdr["UserAppType"] + "");
                                    mDoubleType1 = 1;
                                }
                            }
                            else if (Convert.ToDateTime(Mrdr["todate"]) == mDate)
                            {
                                if (Convert.ToString(Mrdr["Type2"] + "") == "H")
                                {
                                    if (Convert.ToString(Mrdr["HalfType2"] + "") == "F")
                                    {
                                        mType1 = mImportedAppType;
                                        mUserAttenType1 = Convert.ToString(Mrdr["UserAppType"] + "");
                                        if (mLeaveType2 == "OD")
                                        {
                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType2 = mLeaveType2;
                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    else if (Convert.ToString(Mrdr["HalfType2"] + "") == "S")
                                    {
                                        mType2 = mImportedAppType;
                                        mUserAttenType2 = Convert.ToString(Mrdr["UserAppType"] + "");
                                        if (mLeaveType1 == "OD")
                                        {
                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType1 = mLeaveType1;
                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    mDoubleType1 = 0.5;
                                }
                                else
                                {
                                    mType1 = mImportedAppType;
                                    mUserAttenType1 = Convert.ToString(Mrdr["UserAppType"] + "");
                                    mDoubleType1 = 1;
                                }
                            }
                            else
                            {
                                mType1 = mImportedAppType;
                                mUserAttenType1 = Convert.ToString(Mrdr["UserAppType"] + "");
                                mDoubleType1 = 1;
                            }

                            // For a cancelled leave, the approved cancellation entries that
                            // reference it (RefTransNo = this TransNo) are read. Each one covering
                            // mDate undoes the leave for the day.
                            RefTransNo = 0;
                            mLeaveCancelled = false;
                            if (Convert.ToString(Mrdr["AppStatus"]) == "C")
                            {
                                RefTransNo = Convert.ToInt32(Mrdr["TransNo"]);
                                sb.Clear();
                                sb.Append(" Select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate, ");
                                sb.Append(" leaveTrans.AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, leaveType, ");
                                sb.Append(" AppStatus, remarks from LeaveTrans ");
                                sb.Append(" Where emp_code =? And RefTransNo =? And leavetrans.AppStatus='A' ");
                                sb.Append(" order by ApprovedDate asc ");
                                objSqlCmd.CommandText = sb.ToString();
                                objSqlCmd.Parameters.Clear();
                                objSqlCmd.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer)).Value = mEmpCode;
                                objSqlCmd.Parameters.Add(new OleDbParameter("@tempRefTransNo", OleDbType.Integer)).Value = RefTransNo;

                                // ds is replaced with the cancellation rows; the ShiftTrans rows
                                // it held are no longer needed at this point.
                                ds.Clear();
                                ds = objDB.ExecDataSet(objSqlCmd.CommandText, objSqlCmd.Parameters);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    for (KeyValue = 0; KeyValue < ds.Tables[0].Rows.Count; KeyValue++)
                                    {
                                        // Only cancellation entries whose range includes mDate
                                        // apply. The day then stops counting as leave, and the
                                        // remark is set for the saved row.
                                        if (mDate >= Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["fromdate"]) && mDate <= Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["todate"]))
                                        {
                                            mIsLeave = false;
                                            mLeaveCancelled = true;
                                            mImportedAppType = Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "");
                                            mRemarks = "Leave OR OD cancelled";
                                            if (mImportedAppType == "")
                                            {
                                                mImportedAppType = "OD";
                                            }
                                            if (mImportedAppType == "CO")
                                            {
                                                mImportedAppType = "CO-";
                                            }
                                            // Cancelled OD or CO+ leaves the half undecided
                                            // ("---"), so swipes classify it.
                                            if (mImportedAppType == "OD" || mImportedAppType == "CO+")
                                            {
                                                mImportedAppType = "---";
                                            }
                                            else
                                            {
                                                // When re-processing, a cancelled leave on a past
                                                // date becomes "DP" for employees needing no swipes
                                                // (nCP 0) and "ABS" otherwise. Today or later stays
                                                // "---". On a live call the type is blanked instead,
                                                // so the swipe rules below decide.
                                                if (CurrentEntryTime == null)
                                                {
                                                    if (mDate >= Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["fromdate"]) && mDate <= Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["todate"]))
                                                    {
                                                        if (mDate < DateTime.Now.Date)
                                                        {
                                                            if (nCP == 0)
                                                            {
                                                                mImportedAppType = "DP";
                                                            }
                                                            else
                                                            {
                                                                mImportedAppType = "ABS";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            mImportedAppType = "---";
                                                        }
                                                    }
                                                    if (mImportedAppType != "---")
                                                    {
                                                        mView.RowFilter = "SpineType='" + mImportedAppType + "'";
                                                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        mImportedUserType = mView[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        mImportedUserType = "---";
                                                    }
                                                }
                                                else
                                                {
                                                    mImportedAppType = "";
                                                }
                                            }

                                            // Re-applies the cancellation per half, using the
                                            // cancellation row's own first-day or last-day flags.
                                            // An OD carried from an earlier leave row is restored
                                            // for its half instead of the cancelled type.
                                            if (Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["fromdate"]) == mDate)
                                            {
                                                if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["Type1"]) == "H")
                                                {
                                                    if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["HalfType1"] + "") == "F")
                                                    {
                                                        if (mLeaveType1 == "OD")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType1 = mLeaveType1;
                                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            mType1 = mImportedAppType;
                                                            mUserAttenType1 = mImportedUserType;
                                                        }

                                                        // When the leave being cancelled covered the full
                                                        // day (portion 1), the half not cancelled takes the
                                                        // cancellation row's AppType. An empty AppType there
                                                        // means "OD".
                                                        if (mDoubleType1 >= 1)
                                                        {
                                                            if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "") == "")
                                                            {
                                                                mType2 = "OD";
                                                                mView.RowFilter = "SpineType='" + mType2 + "'";
                                                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                mType2 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "");
                                                                mUserAttenType2 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["UserAppType"] + "");
                                                            }
                                                        }
                                                    }
                                                    else if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["HalfType1"] + "") == "S")
                                                    {
                                                        if (mLeaveType2 == "OD")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType2 = mLeaveType2;
                                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            mType2 = mImportedAppType;
                                                            mUserAttenType2 = mImportedUserType;
                                                        }
                                                        if (mDoubleType1 >= 1)
                                                        {
                                                            if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "") == "")
                                                            {
                                                                mType1 = "OD";
                                                                mView.RowFilter = "SpineType='" + mType1 + "'";
                                                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                mType1 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "");
                                                                mUserAttenType1 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["UserAppType"] + "");
                                                            }
                                                        }
                                                    }
                                                    // A half-day cancellation always leaves a 0.5
                                                    // portion.
                                                    mDoubleType1 = 0.5;
                                                }
                                                else
                                                {
                                                    // Whole-day cancellation: OD halves from earlier
                                                    // leave rows are restored with their earlier portion
                                                    // (lvDaysCreditAlt); with no OD, the cancelled day's
                                                    // derived type fills the whole day.
                                                    if (mLeaveType1 == "OD" || mLeaveType2 == "OD")
                                                    {
                                                        if (mLeaveType1 != "")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType1 = mLeaveType1;
                                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        mDoubleType1 = lvDaysCreditAlt;
                                                        if (mLeaveType2 != "")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType2 = mLeaveType2;
                                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        mType1 = mImportedAppType;
                                                        mUserAttenType1 = mImportedUserType;
                                                        mDoubleType1 = 1;
                                                    }
                                                }
                                            }
                                            else if (Convert.ToDateTime(ds.Tables[0].Rows[KeyValue]["todate"]) == mDate)
                                            {
                                                if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["Type2"] + "") == "H")
                                                {
                                                    if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["HalfType2"] + "") == "F")
                                                    {
                                                        if (mLeaveType1 == "OD")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType1 = mLeaveType1;
                                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            mType1 = mImportedAppType;
                                                            mUserAttenType1 = mImportedUserType;
                                                        }

                                                        if (mDoubleType1 >= 1)
                                                        {
                                                            if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "") == "")
                                                            {
                                                                mType2 = "OD";
                                                                mView.RowFilter = "SpineType='" + mType2 + "'";
                                                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                mType2 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "");
                                                                mUserAttenType2 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["UserAppType"] + "");
                                                            }
                                                        }
                                                    }
                                                    else if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["HalfType2"] + "") == "S")
                                                    {
                                                        if (mLeaveType2 == "OD")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType2 = mLeaveType2;
                                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            mType2 = mImportedAppType;
                                                            mUserAttenType2 = mImportedUserType;
                                                        }
                                                        if (mDoubleType1 >= 1)
                                                        {
                                                            if (Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "") == "")
                                                            {
                                                                mType1 = "OD";
                                                                mView.RowFilter = "SpineType='" + mType1 + "'";
                                                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                mType1 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["AppType"] + "");
                                                                mUserAttenType1 = Convert.ToString(ds.Tables[0].Rows[KeyValue]["UserAppType"] + "");
                                                            }
                                                        }
                                                    }
                                                    mDoubleType1 = 0.5;
                                                }
                                                else
                                                {
                                                    if (mLeaveType1 == "OD" || mLeaveType2 == "OD")
                                                    {
                                                        if (mLeaveType1 != "")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType1 = mLeaveType1;
                                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                        }
                                                        mDoubleType1 = lvDaysCreditAlt;
                                                        if (mLeaveType2 != "")
                                                        {
                                                            mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            mType2 = mLeaveType2;
                                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();

                                                            // On the last-day path, restoring a second-half OD
                                                            // sets the portion back to 1.
                                                            mDoubleType1 = 1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        mType1 = mImportedAppType;
                                                        mUserAttenType1 = mImportedUserType;
                                                        mDoubleType1 = 1;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Cancellation on a day inside the range: an earlier
                                                // first-half OD is kept, otherwise the derived type
                                                // covers the full day.
                                                if (mLeaveType1 == "OD")
                                                {
                                                    mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                                    mType1 = mLeaveType1;
                                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                                }
                                                else
                                                {
                                                    mType1 = mImportedAppType;
                                                    mUserAttenType1 = mImportedUserType;
                                                }
                                                mDoubleType1 = 1;
                                            }
                                        }
                                    }
                                }
                            }
                            // The row's outcome is stored so the next leave row and the later OD
                            // and CO+ rules can see it; "CO" is normalised to "CO-" as for
                            // AppType.
                            mLeaveType1 = mType1;
                            mLeaveType2 = mType2;
                            lvDaysCreditAlt = mDoubleType1;

                            if (mLeaveType1 == "CO")
                            {
                                mLeaveType1 = "CO-";
                            }
                            if (mLeaveType2 == "CO")
                            {
                                mLeaveType2 = "CO-";
                            }
                        }
                    }

                    Mrdr.Close();

                    // For employees needing at most one swipe, the empty half of a half-day leave
                    // is counted as "DP" without swipes.
                    if (nCP == 0 || nCP == 1)
                    {
                        if (mDoubleType1 == 0.5)
                        {
                            if (mType1 == "")
                            {
                                mType1 = "DP";
                                mView.RowFilter = "SpineType='" + mType1 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            }

                            if (mType2 == "")
                            {
                                mType2 = "DP";
                                mView.RowFilter = "SpineType='" + mType2 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                            }
                        }
                    }

                    // Loads any stored row for the day into obj_DA_Info. A return of 1 marks the
                    // day as already saved, and its approval flags and times are reused below.
                    if (obj_DA_Info.CallFill(mEmpCode, mDate) == 1)
                    {
                        mUpdatedAtten = true;
                    }
                    if (CurrentEntryTime != null)
                    {
                        // Start of the swipe window in minutes before the shift's NShiftCutOff.
                        // With CutOffRollOverTime 0 and a cutoff of 06:00, the start is 06:00 the
                        // day before; it is cut to whole minutes and one minute is added, giving
                        // 06:01. The window therefore spans one day plus any roll-over time and
                        // excludes the previous cutoff minute.
                        mCalcEffectiveTotHrs = (objShifts.CutOffRollOverTime + 1440) * -1;

                        if (mUpdatedAtten)
                        {
                            // On a stored day with a full-day leave of the listed types, the
                            // window's swipes are set to 'X', with their original in_out kept in
                            // OriIn_Out. They stop counting for the day but can be restored later.
                            if (objShifts.RemoveSwipeOndayOfApp == 1)
                            {
                                if (mDoubleType1 == 1 && (Strings.InStr(1, ",PL,SL,CL,CO-,OD,OTH,L1,L2,L3,L4,L5,LWP,", "," + mType1 + ",", CompareMethod.Binary) >= 1))
                                {
                                    sb.Clear();
                                    sb.Append(" Update attendence set in_out='X', OriIn_Out=in_out ");
                                    // SwipeDt = day or null restricts the change to swipes not
                                    // already claimed by another date.
                                    sb.Append(" where in_out<> 'X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime1", OleDbType.DBTimeStamp));
                                    mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime2", OleDbType.DBTimeStamp));
                                    mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer));
                                    mCmd1.Parameters.Add(new OleDbParameter("@SwipeDt", OleDbType.DBDate));
                                    mCmd1.Parameters["@entryDatetime1"].Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1);
                                    mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = mDate.Date;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                    mSwipesRemoved = true;
                                }
                                // When a full-day leave was cancelled, swipes set to 'X' in the
                                // window get their original in_out back from OriIn_Out.
                                if (mDoubleType1 == 1 && mLeaveCancelled == true)
                                {
                                    sb.Clear();
                                    sb.Append(" Update attendence set in_out=OriIn_Out  ");
                                    sb.Append(" where in_out='X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime1", OleDbType.DBTimeStamp));
                                    mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime2", OleDbType.DBTimeStamp));
                                    mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer));
                                    mCmd1.Parameters.Add(new OleDbParameter("@SwipeDt", OleDbType.DBDate));
                                    mCmd1.Parameters["@entryDatetime1"].Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1);
                                    mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = mDate.Date;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                        }
                        // With effective-hours mode and MarkInOutAsX both on,
                        // RemoveSubsequentSwipe is given the same window bounds as the swipe
                        // queries below.
                        if (objPayslipUserSetUp.Atten_CalcEffectiveTotHrs == "1" && objPayslipUserSetUp.MarkInOutAsX == "Y")
                        {
                            int argmEmpCode = mEmpCode;
                            System.Nullable<DateTime> arglNextROTime = default(System.Nullable<DateTime>);
                            RemoveSubsequentSwipe(argmEmpCode, arglNextROTime, new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1), objShifts.NShiftCutOff);
                        }

                        // First swipe in the window whose in_out is 'I' or 'Z', and that is
                        // unclaimed or already claimed by this date.
                        sb.Clear();
                        sb.Append(" select Min(entryDatetime) from attendence ");
                        sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                        sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add(new OleDbParameter("@in_out1", OleDbType.VarChar));
                        mCmd1.Parameters.Add(new OleDbParameter("@in_out2", OleDbType.VarChar));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime1", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime2", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer));
                        mCmd1.Parameters.Add(new OleDbParameter("@SwipeDt", OleDbType.DBDate));
                        mCmd1.Parameters["@in_out1"].Value = "I";
                        mCmd1.Parameters["@in_out2"].Value = "Z";
                        mCmd1.Parameters["@entryDatetime1"].Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1);
                        mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff; // NOTE: Do Not Change
                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                        mCmd1.Parameters["@SwipeDt"].Value = mDate.Date;

                        Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (Mrdr.HasRows)
                        {
                            while (Mrdr.Read())
                            {
                                // MIN returns a single row even when nothing matches, so HasRows
                                // is always true here; the DBNull test decides whether an in swipe
                                // exists.
                                if (Mrdr[0] == System.DBNull.Value)
                                {
                                    InTime = default(DateTime?);
                                }
                                else
                                {
                                    InTime = Convert.ToDateTime(Mrdr[0]);
                                    chkCardPunch += 1;
                                    isSwipe = 1;
                                }
                            }
                        }
                        Mrdr.Close();

                        // Last 'O' or 'Z' swipe in the same window. When an in swipe exists, only
                        // swipes strictly after it count, so one 'Z' swipe cannot serve as both in
                        // and out.
                        sb.Clear();
                        sb.Append(" select Max(entryDatetime) from attendence ");
                        sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                        sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                        if (InTime != null)
                        {
                            sb.Append(" AND entryDatetime > ? ");
                        }
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@in_out1", OleDbType.VarChar));
                        mCmd1.Parameters.Add(new OleDbParameter("@in_out2", OleDbType.VarChar));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime1", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime2", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer));
                        mCmd1.Parameters.Add(new OleDbParameter("@SwipeDt", OleDbType.DBDate));
                        if (InTime != null)
                        {
                            mCmd1.Parameters.Add(new OleDbParameter("@Intime", OleDbType.DBTimeStamp));
                            mCmd1.Parameters["@Intime"].Value = InTime;
                        }
                        mCmd1.Parameters["@in_out1"].Value = "O";
                        mCmd1.Parameters["@in_out2"].Value = "Z";
                        mCmd1.Parameters["@entryDatetime1"].Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1);
                        mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                        mCmd1.Parameters["@SwipeDt"].Value = mDate.Date;

                        Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                        if (Mrdr.HasRows)
                        {
                            while (Mrdr.Read())
                            {
                                if (Mrdr[0] == System.DBNull.Value)
                                {
                                    OutTime = default(DateTime?);
                                }
                                else
                                {
                                    // With no in swipe, the out-type swipe is kept aside in
                                    // InTime2, and OutTime stays null so no hours are computed. It
                                    // is still counted in chkCardPunch.
                                    if (InTime == null)
                                    {
                                        InTime2 = Convert.ToDateTime(Mrdr[0]);
                                    }
                                    else
                                    {
                                        OutTime = Convert.ToDateTime(Mrdr[0]);
                                    }

                                    chkCardPunch += 1;
                                    isSwipe = 1;
                                }
                            }
                        }
                        Mrdr.Close();
                    }
                }
                // A live call without a resolved shift stops here without saving, and the caller
                // sees errorMsg.
                if (CurrentEntryTime != null && shiftId == 0)
                {
                    errorMsg = "Shift is not assigned";
                    return;
                }

                mShiftInTime = objShifts.InTime;
                mShiftOutTime = objShifts.OutTime;

                // On a leave day whose swipes were all set to 'X', the call is handled as a
                // re-process: nulling CurrentEntryTime skips the hour and swipe-based
                // classification below.
                if (InTime == null && OutTime == null)
                {
                    if (mIsLeave)
                    {
                        if (mSwipesRemoved && CurrentEntryTime != null)
                        {
                            CurrentEntryTime = default(DateTime?);
                        }
                    }
                }

                if (CurrentEntryTime != null)
                {
                    if (shiftId != 0)
                    {
                        // On an already stored day, approved in or out times from that row replace
                        // the swipe times. Approved OT figures are also kept as the starting OT
                        // values.
                        if (mUpdatedAtten)
                        {
                            if (obj_DA_Info.InTimeApprov.ToUpper() == "Y")
                            {
                                InTime = Convert.ToDateTime(obj_DA_Info.ShiftInTime);
                            }
                            if (obj_DA_Info.OutTimeApprov.ToUpper() == "Y")
                            {
                                OutTime = Convert.ToDateTime(obj_DA_Info.ShiftOutTime);
                            }
                            if (obj_DA_Info.InOTApprov.ToUpper() == "Y")
                            {
                                mOT = (double)obj_DA_Info.OtHrs;
                            }
                            if (obj_DA_Info.OutOTApprov.ToUpper() == "Y")
                            {
                                mnOT = (double)obj_DA_Info.nOtHrs;
                            }
                        }
                    }
                    if (shiftId != 0)
                    {
                        if (InTime == null)
                        {
                            MLateHrs = 0;
                        }
                        if (OutTime == null)
                        {
                            MEarlyHrs = 0;
                        }
                        // Scheduled shift length, later used to recompute extra time from
                        // effective hours.
                        timeDiffAll = TimeDiffTimeFormat(mShiftOutTime, mShiftInTime);
                        // Both swipes present. Example: shift 09:00 to 18:00, in 09:20, out 18:40.
                        // Worked time is 9.20; late is 0.20 (in minus shift in); early is -0.40
                        // (shift out minus out, negative for staying late); extra is 9.20 minus
                        // the scheduled 9.00, giving 0.20.
                        if (InTime != null && OutTime != null)
                        {
                            hrsWork = TimeDiffTimeFormat(Convert.ToDateTime(OutTime), Convert.ToDateTime(InTime));
                            MTotHrs = TimeSpanToDouble(hrsWork, false);
                            timeDiffLate = TimeDiffTimeFormat(Convert.ToDateTime(InTime), mShiftInTime);
                            MLateHrs = TimeSpanToDouble(timeDiffLate, false);
                            timeDiffEarly = TimeDiffTimeFormat(mShiftOutTime, Convert.ToDateTime(OutTime));
                            MEarlyHrs = TimeSpanToDouble(timeDiffEarly, false);
                            hrsExtra = Convert.ToDateTime(OutTime) - Convert.ToDateTime(InTime) - (mShiftOutTime - mShiftInTime);
                            MExtraHrs = TimeSpanToDouble(hrsExtra, false);
                        }
                        else if (InTime != null)
                        {
                            timeDiffLate = TimeDiffTimeFormat(Convert.ToDateTime(InTime), mShiftInTime);
                            MLateHrs = TimeSpanToDouble(timeDiffLate, false);
                        }
                        else if (OutTime != null)
                        {
                            timeDiffEarly = TimeDiffTimeFormat(mShiftOutTime, Convert.ToDateTime(OutTime));
                            MEarlyHrs = TimeSpanToDouble(timeDiffEarly, false);
                        }
                    }
                    else
                    {
                        if (InTime == null)
                        {
                            MTotHrs = 0;
                            MLateHrs = 0;
                            MEarlyHrs = 0;
                            MExtraHrs = 0;
                        }
                        else if (OutTime == null)
                        {
                            MTotHrs = 0;
                            MLateHrs = 0;
                            MEarlyHrs = 0;
                            MExtraHrs = 0;
                        }
                        else
                        {
                            hrsWork = TimeDiffTimeFormat(Convert.ToDateTime(OutTime), Convert.ToDateTime(InTime));
                            MTotHrs = TimeSpanToDouble(hrsWork, false);
                            MLateHrs = 0;
                            MEarlyHrs = 0;
                            MExtraHrs = 0;
                        }
                    }

                    // In effective-hours mode, positive effective hours replace the raw span when
                    // the raw span is positive too. Extra time is then recomputed against the
                    // scheduled length.
                    if (objPayslipUserSetUp.Atten_CalcEffectiveTotHrs == "1")
                    {
                        timeDiffEffectiveHrs = CalculateEffectiveHours(mEmpCode, default(DateTime?), InTime, OutTime);
                        mEffectiveHrs = TimeSpanToDouble(timeDiffEffectiveHrs, false);
                        if (MTotHrs > 0)
                        {
                            if (mEffectiveHrs > 0)
                            {
                                hrsWork = timeDiffEffectiveHrs;
                                MTotHrs = mEffectiveHrs;
                                hrsExtra = hrsWork - timeDiffAll;
                                MExtraHrs = TimeSpanToDouble(hrsExtra, false);
                            }
                        }
                    }

                    // Compensation: a previous day's stored CompMinHrs can cover late arrival
                    // today. The fix is a manual in swipe (OfficeWork 'M', OriIn_out 'K') placed
                    // earlier than the real in time.
                    if (InTime != null && objShifts.CalcCompensation == 1)
                    {
                        bool mCompEntryExists = false;
                        double mPrevCompHrs = 0;
                        double mCompHrs = 0;

                        // Checks for a manual compensation swipe already inserted for this date,
                        // so re-processing does not add a second one.
                        sb.Clear();
                        sb.Append(" SELECT emp_code FROM Attendence ");
                        sb.Append(" WHERE emp_code = ? AND dt = ? AND OfficeWork = ? AND OriIn_out = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                        mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.Date)).Value = mDate.Date;
                        mCmd1.Parameters.Add(new OleDbParameter("@OfficeWork", OleDbType.VarChar)).Value = "M";
                        mCmd1.Parameters.Add(new OleDbParameter("@OriIn_out", OleDbType.VarChar)).Value = "K";
                        objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objDataReader != null)
                        {
                            if (objDataReader.HasRows)
                            {
                                mCompEntryExists = true;
                            }
                            objDataReader.Close();
                        }

                        if (!mCompEntryExists)
                        {
                            sb.Clear();
                            sb.Append(" SELECT CompMinHrs FROM DailyAtten ");
                            sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                            mCmd1.Parameters.Add(new OleDbParameter("@Dt1", OleDbType.Date)).Value = mDate.Date.AddDays(-1);
                            objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (objDataReader != null)
                            {
                                if (objDataReader.HasRows)
                                {
                                    objDataReader.Read();
                                    // CompMinHrs is stored in minutes; ConvertToHrs turns it into
                                    // hours.minutes for comparing with today's late gap.
                                    mPrevCompHrs = ConvertToHrs(Convert.ToInt32(Conversion.Val(objDataReader["CompMinHrs"] + "")));
                                }
                                objDataReader.Close();
                            }

                            // Example: shift in 09:00, actual in 10:30, previous credit 1.00. Late
                            // is 1.30, capped to 1.00. The in time moves back one hour and zero
                            // minutes to 09:30, whose time of day becomes hour 9 and minute 30 for
                            // the new swipe. The comparison uses the full date and time of both
                            // values.
                            if (InTime > objShifts.InTime && mPrevCompHrs > 0)
                            {
                                mCompHrs = TimeSpanToDouble(TimeDiffTimeFormat(Convert.ToDateTime(InTime), objShifts.InTime), false);
                                if (mCompHrs > mPrevCompHrs)
                                {
                                    mCompHrs = mPrevCompHrs;
                                }
                                DateTime mCompInTime = Convert.ToDateTime(InTime);
                                // The hours.minutes value is formatted with two decimals and split
                                // on the point: the whole part is subtracted as hours and the
                                // fraction digits as minutes.
                                mCompInTime = mCompInTime.AddHours(-Conversion.Val(string.Format("{0:0.00}", mCompHrs).Split('.')[0]));
                                mCompInTime = mCompInTime.AddMinutes(-Conversion.Val(string.Format("{0:0.00}", mCompHrs).Split('.')[1]));
                                mCompHrs = TimeSpanToDouble(mCompInTime.TimeOfDay, false);

                                string[] mCompParts = string.Format("{0:0.00}", mCompHrs).Split('.');
                                int mCompHour = 0;
                                int mCompMinute = 0;
                                if (mCompParts != null)
                                {
                                    if (mCompParts.Length == 2)
                                    {
                                        mCompHour = Convert.ToInt32(Conversion.Val(mCompParts[0] ?? ""));
                                        mCompMinute = Convert.ToInt32(Conversion.Val(mCompParts[1] ?? ""));
                                    }
                                }

                                sb.Clear();
                                sb.Append(" INSERT INTO Attendence ");
                                sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime) VALUES ");
                                sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                // SrNo comes from GetMaxID before the insert.
                                mCmd1.Parameters.Add(new OleDbParameter("@SrNo", OleDbType.Integer)).Value = WebConnection.DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                                mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.Date)).Value = mDate.Date;
                                mCmd1.Parameters.Add(new OleDbParameter("@in_out", OleDbType.VarChar)).Value = "I";
                                // entry_time is a time-only column stored on a fixed base date,
                                // and the base date depends on the database type in use.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case 1:
                                    case 2:
                                    case 4:
                                        {
                                            mCmd1.Parameters.Add(new OleDbParameter("@entry_time", OleDbType.Date)).Value = new DateTime(1900, 1, 1, mCompHour, mCompMinute, 0);
                                            break;
                                        }
                                    case 3:
                                        {
                                            mCmd1.Parameters.Add(new OleDbParameter("@entry_time", OleDbType.Date)).Value = new DateTime(1899, 12, 30, mCompHour, mCompMinute, 0);
                                            break;
                                        }
                                }
                                mCmd1.Parameters.Add(new OleDbParameter("@OfficeWork", OleDbType.VarChar)).Value = "M";
                                mCmd1.Parameters.Add(new OleDbParameter("@OriIn_out", OleDbType.VarChar)).Value = "K";
                                // EntryDateTime carries the real date with the compensated time,
                                // so the swipe queries above will find it on the next run.
                                mCmd1.Parameters.Add(new OleDbParameter("@EntryDateTime", OleDbType.Date)).Value = new DateTime(mDate.Year, mDate.Month, mDate.Day, mCompHour, mCompMinute, 0);
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            else
                            {
                                // When today needs no compensation but the previous day had
                                // credit, that credit in minutes is written to the previous day's
                                // AF1, unless that day is locked.
                                if (mPrevCompHrs > 0)
                                {
                                    sb.Clear();
                                    sb.Append(" Update DailyAtten SET AF1 = ? ");
                                    sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add(new OleDbParameter("@AF1", OleDbType.Currency)).Value = ConvertToMinutes(mPrevCompHrs);
                                    mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                                    mCmd1.Parameters.Add(new OleDbParameter("@Dt1", OleDbType.Date)).Value = mDate.Date.AddDays(-1);
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                        }
                    }

                    // Lunch is deducted from the TimeSpan only on days with worked hours; MTotHrs
                    // is recomputed from hrsWork below.
                    if (objShifts.ReduceLunchHr == 1 && MTotHrs > 0)
                    {
                        hrsWork = hrsWork.Subtract(new TimeSpan(0, Convert.ToInt32(objShifts.LunchBreakTime), 0));
                    }
                    // A negative late gap means an early arrival. Adding it removes the early
                    // minutes from worked and extra time: in at 08:30 for a 09:00 shift cuts 30
                    // minutes from both.
                    if (objShifts.RemoveLateHrinTotHrDayWork == 1 && MLateHrs < 0 && MTotHrs > 0)
                    {
                        hrsWork = hrsWork.Add(timeDiffLate);
                        hrsExtra = hrsExtra.Add(timeDiffLate);
                    }
                    // In the same way, time after shift end (negative early gap) is removed when
                    // the shift excludes it from day work.
                    if (objShifts.RemoveEarlyHrinTotHrDayWork == 1 && MEarlyHrs < 0 && MTotHrs > 0)
                    {
                        hrsWork = hrsWork.Add(timeDiffEarly);
                        hrsExtra = hrsExtra.Add(timeDiffEarly);
                    }
                    // MTotHrs and MExtraHrs are recomputed from the adjusted TimeSpans, and
                    // mActualTotHrs keeps the value before any grace is applied.
                    MTotHrs = TimeSpanToDouble(hrsWork, false);
                    MExtraHrs = TimeSpanToDouble(hrsExtra, false);
                    mActualTotHrs = MTotHrs;

                    // Monthly grace on total hours for day work
                    if (MTotHrs < objShifts.TotalHrs && MTotHrs > objShifts.HalfHrs && objShifts.MnthlyGraceTimeDayWork > 0)
                    {
                        double mGraceUsed = 0;
                        double mGraceCount = 0;

                        sb.Remove(0, sb.Length);
                        // Earlier short days this month with positive hours below their shift
                        // total, filtered by DayWorkCal: 0 counts DP, WOP and PHP days, 1 only DP,
                        // 2 only WOP and PHP.
                        sb.Append(" select totHrs,shifts.Totalhrs from DailyAtten, ");
                        sb.Append(" shifts  where dailyatten.shiftid=shifts.shiftid ");
                        sb.Append(" and totHrs > 0 and totHrs < shifts.TotalHrs ");
                        sb.Append(" and DailyAtten.Portion=1 and  emp_code=? and Dt < ?  and Dt >= ? ");
                        if (objShifts.DayWorkCal == 0)
                        {
                            sb.Append(" and (DAType1='DP' or DAType1='WOP' or DAType1='PHP') ");
                        }
                        else if (objShifts.DayWorkCal == 1)
                        {
                            sb.Append(" and (DAType1='DP') ");
                        }
                        else if (objShifts.DayWorkCal == 2)
                        {
                            sb.Append(" and (DAType1='WOP' or DAType1='PHP') ");
                        }
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@emp_Code", OleDbType.Integer)).Value = mEmpCode;
                        mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.DBDate)).Value = mDate;
                        mCmd1.Parameters.Add(new OleDbParameter("@monthStartDt", OleDbType.DBDate)).Value = mMonthStartDate;
                        mCmd1.CommandText = sb.ToString();
                        objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objDataReader.HasRows)
                        {
                            while (objDataReader.Read())
                            {
                                // Each short day uses its shortfall in minutes from the grace
                                // budget. Shift total 9.00 and worked 8.40 use 20 minutes and one
                                // instance.
                                mGraceUsed = mGraceUsed + ConvertToMinutes(Conversion.Val(objDataReader["TotalHrs"] + "")) - ConvertToMinutes(Conversion.Val(objDataReader["totHrs"] + ""));
                                mGraceCount++;
                            }
                        }
                        objDataReader.Close();

                        // Grace is given while instances and minutes remain, and never on a leave
                        // day.
                        if (objShifts.MnthGraceInstanceDayWork > mGraceCount && objShifts.MnthlyGraceTimeDayWork > mGraceUsed && !mIsLeave)
                        {
                            // The top-up is limited by the smaller of the daily grace and what is
                            // left this month. Example: total 9.00, worked 8.40, daily 15, monthly
                            // 60 with 50 used. The 10 minutes left are below 15, and the 20-minute
                            // gap is not below 10, so hours become 8.50.
                            if (objShifts.MnthlyGraceTimeDayWork - mGraceUsed < objShifts.DailyGraceTimeDayWork)
                            {
                                if (ConvertToMinutes(objShifts.TotalHrs) - ConvertToMinutes(MTotHrs) < objShifts.MnthlyGraceTimeDayWork - mGraceUsed)
                                {
                                    MTotHrs = objShifts.TotalHrs;
                                }
                                else
                                {
                                    MTotHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(MTotHrs) + (objShifts.MnthlyGraceTimeDayWork - mGraceUsed)));
                                }
                            }
                            else
                            {
                                // With enough monthly grace left, only the daily grace limits the
                                // top-up: a gap smaller than it lifts the day to full hours;
                                // otherwise the daily grace minutes are added.
                                if (ConvertToMinutes(objShifts.TotalHrs) - ConvertToMinutes(MTotHrs) < objShifts.DailyGraceTimeDayWork)
                                {
                                    MTotHrs = objShifts.TotalHrs;
                                }
                                else
                                {
                                    MTotHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(MTotHrs) + objShifts.DailyGraceTimeDayWork));
                                }
                            }
                        }
                    }

                    // Late marks are computed only for shifts with LateMark on.
                    if (objShifts.LateMark == 1)
                    {
                        if (MLateHrs > 0)
                        {
                            mLateMins = ConvertToMinutes(MLateHrs);
                            if (objShifts.MnthIntimeGraceForLMark > 0)
                            {
                                // Earlier late days this month count against the monthly late
                                // grace. Each day uses at most the daily grace: a day 25 minutes
                                // late with a 10-minute daily grace uses 10.
                                sb.Remove(0, sb.Length);
                                sb.Append(" select LateHrs from dailyAtten ");
                                sb.Append(" where LateHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add(new OleDbParameter("@emp_Code", OleDbType.Integer)).Value = mEmpCode;
                                mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.DBDate)).Value = mDate;
                                mCmd1.Parameters.Add(new OleDbParameter("@monthStartDt", OleDbType.DBDate)).Value = mMonthStartDate;
                                // With HalfdayLatemark on, days with an ABS half are left out of
                                // the grace count.
                                if (objShifts.HalfdayLatemark == 1)
                                {
                                    sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                }
                                mCmd1.CommandText = sb.ToString();
                                objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (objDataReader.HasRows)
                                {
                                    while (objDataReader.Read())
                                    {
                                        mGraceTemp = ConvertToMinutes(Conversion.Val(objDataReader["LateHrs"] + ""));
                                        if (mGraceTemp > objShifts.DailyIntimeGraceForLMark)
                                        {
                                            mLateGraceUsed += objShifts.DailyIntimeGraceForLMark;
                                        }
                                        else
                                        {
                                            mLateGraceUsed += mGraceTemp;
                                        }
                                        mLateGraceCount++;
                                        mGraceTemp = 0;
                                    }
                                }
                                objDataReader.Close();
                            }
                            // Grace applies while daily grace is set, monthly minutes remain and
                            // the instance limit is not reached. Example: late 25, daily 10,
                            // monthly 30 with 25 used: the smaller of 10 and 5 is taken, leaving
                            // 20 late minutes. If the late minutes do not exceed the grace, they
                            // become 0 but MLateHrs stays as recorded.
                            if (objShifts.DailyIntimeGraceForLMark > 0 && objShifts.MnthIntimeGraceForLMark - mLateGraceUsed > 0 && objShifts.MnthIntimeGraceInstForLMark > mLateGraceCount)
                            {
                                if (Math.Min(objShifts.DailyIntimeGraceForLMark, objShifts.MnthIntimeGraceForLMark - mLateGraceUsed) < mLateMins)
                                {
                                    mLateMins -= Math.Min(objShifts.DailyIntimeGraceForLMark, objShifts.MnthIntimeGraceForLMark - mLateGraceUsed);
                                    MLateHrs = ConvertToHrs(Convert.ToInt32(mLateMins));
                                }
                                else
                                {
                                    mLateMins = 0;
                                }
                            }
                        }
                        // MinAsLatemark counts late minutes directly as marks; otherwise
                        // CalculateLateMark converts them and fills the in and out parts through
                        // its ref arguments.
                        if (mLateMins > 0)
                        {
                            if (objShifts.MinAsLatemark == 1)
                            {
                                mLateMark = mLateMins;
                                mInLateMark = mLateMins;
                            }
                            else
                            {
                                mLateMark = CalculateLateMark(shiftId, mLateMins, 0, ref mInLateMark, ref mOutLateMark, mType1, mDoubleType1);
                            }
                            // No in-late mark when the first half holds another type. With
                            // LateMarkCal 1, WOP, PHP and CO+ days still keep their mark.
                            if (mType1 != "DP" && mType1 != "" && (objShifts.LateMarkCal != 1 || (mType1 != "WOP" && mType1 != "PHP" && mType1 != "CO+")))
                            {
                                mLateMark = 0;
                                mInLateMark = 0;
                            }
                        }
                        // Early leaving mirrors late arrival, using the early grace fields and
                        // earlier EarlyHrs rows.
                        if (MEarlyHrs > 0)
                        {
                            mEarlyMins = ConvertToMinutes(MEarlyHrs);
                            if (objShifts.MnthOuttimeGraceForLMark > 0)
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(" select EarlyHrs from dailyAtten ");
                                sb.Append(" where EarlyHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add(new OleDbParameter("@emp_Code", OleDbType.Integer)).Value = mEmpCode;
                                mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.DBDate)).Value = mDate;
                                mCmd1.Parameters.Add(new OleDbParameter("@monthStartDt", OleDbType.DBDate)).Value = mMonthStartDate;
                                if (objShifts.HalfdayLatemark == 1)
                                {
                                    sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                }
                                mCmd1.CommandText = sb.ToString();
                                objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                mGraceTemp = 0;
                                if (objDataReader.HasRows)
                                {
                                    while (objDataReader.Read())
                                    {
                                        mGraceTemp = ConvertToMinutes(Conversion.Val(objDataReader["EarlyHrs"] + ""));
                                        if (mGraceTemp > objShifts.DailyOuttimeGraceForLMark)
                                        {
                                            mEarlyGraceUsed += objShifts.DailyOuttimeGraceForLMark;
                                        }
                                        else
                                        {
                                            mEarlyGraceUsed += mGraceTemp;
                                        }
                                        mEarlyGraceCount++;
                                        mGraceTemp = 0;
                                    }
                                }
                                objDataReader.Close();
                            }
                            if (objShifts.DailyOuttimeGraceForLMark > 0 && objShifts.MnthOuttimeGraceForLMark - mEarlyGraceUsed > 0 && objShifts.MnthOuttimeGraceInstForLMark > mEarlyGraceCount)
                            {
                                if (Math.Min(objShifts.DailyOuttimeGraceForLMark, objShifts.MnthOuttimeGraceForLMark - mEarlyGraceUsed) < mEarlyMins)
                                {
                                    mEarlyMins -= Math.Min(objShifts.DailyOuttimeGraceForLMark, objShifts.MnthOuttimeGraceForLMark - mEarlyGraceUsed);
                                    MEarlyHrs = ConvertToHrs(Convert.ToInt32(mEarlyMins));
                                }
                                else
                                {
                                    mEarlyMins = 0;
                                }
                            }
                            if (mEarlyMins > 0)
                            {
                                if (objShifts.MinAsLatemark == 1)
                                {
                                    // In minute mode, early minutes are added only when the second
                                    // half is DP, "---", or the day is a full portion.
                                    if (mType2 == "DP" || mType2 == "---" || mDoubleType1 >= 1)
                                    {
                                        mLateMark += Convert.ToInt32(mEarlyMins);
                                        mOutLateMark += Convert.ToInt32(mEarlyMins);
                                    }
                                }
                                else
                                {
                                    mLateMark += CalculateLateMark(shiftId, 0, mEarlyMins, ref mInLateMark, ref mOutLateMark, mType2, mDoubleType1);
                                }
                                // On a full-portion day whose type is not DP (and not an exempt
                                // WOP, PHP or CO+ under LateMarkCal 1), all late marks are
                                // cleared.
                                if (mDoubleType1 == 1 && (mType1 != "DP" && mType1 != "" && (objShifts.LateMarkCal != 1 || (mType1 != "WOP" && mType1 != "PHP" && mType1 != "CO+"))))
                                {
                                    mLateMark = 0;
                                    mOutLateMark = 0;
                                }
                            }
                        }
                        // Per-day cap of LateMarkNo / DayAbsentNo, rounded. With 6 and 3 the cap
                        // is 2, so a mark of 5 becomes 2. With Atten_HalfOfMaxLateMark "1", a mark
                        // under the cap but above half of it becomes half the cap: cap 4 and mark
                        // 3 gives 2.
                        if (Convert.ToDouble(objShifts.DayAbsentNo) > 0)
                        {
                            mMaxLateMark = Math.Round(Convert.ToDouble(objShifts.LateMarkNo) / Convert.ToDouble(objShifts.DayAbsentNo), 0);
                            if (mLateMark >= mMaxLateMark)
                            {
                                mLateMark = mMaxLateMark;
                            }
                            else if (mLateMark > mMaxLateMark / 2 && Convert.ToString(objPayslipUserSetUp.Atten_HalfOfMaxLateMark ?? "").Trim() == "1")
                            {
                                mLateMark = mMaxLateMark / 2;
                            }
                        }
                    }
                    // Employees needing at most one swipe in swapping mode get no late mark unless
                    // the setup enables single-swipe late marks.
                    if (objShifts.Swapping == 1 && (nCP == 0 || nCP == 1) && objPayslipUserSetUp.Atten_SingleSwipeLateMark == "0")
                    {
                        mLateMark = 0;
                    }
                    // Missing swipes default to midnight of mDate. The later checks and the saved
                    // row always get a value, and midnight on both sides is later read as "no
                    // swipe data".
                    if (InTime == null)
                    {
                        InTime = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    }
                    if (OutTime == null)
                    {
                        OutTime = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    }

                    // Day classification, first matching rule wins. In swapping mode, fewer swipes
                    // than required make the day absent whatever the hours say.
                    if (objShifts.Swapping == 1 && nCP > chkCardPunch)
                    {
                        mView.RowFilter = "SpineType='ABS'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType1 = "ABS";
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                        mAttenRemarks = "Swipes missing (less then required)";
                    }
                    else if ((objShifts.DayWork == 1 || objShifts.IsLateCutOffTime == 1) && (Conversion.Val(objShifts.DayWorkCal + "") == 0 || Conversion.Val(objShifts.DayWorkCal + "") == 1))
                    {
                        // In swapping mode, an employee needing no swipes, or one swipe with at
                        // least one found, is present for the full day unless on leave.
                        if (objShifts.Swapping == 1 && nCP == 0 && !mIsLeave)
                        {
                            mView.RowFilter = "SpineType='DP'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "DP";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if (objShifts.Swapping == 1 && nCP == 1 && !mIsLeave && chkCardPunch >= nCP)
                        {
                            mView.RowFilter = "SpineType='DP'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "DP";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if (objShifts.Swapping == 1 && chkCardPunch < nCP)
                        {
                            mView.RowFilter = "SpineType='ABS'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "ABS";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                            mAttenRemarks = "Swipes missing (less then required)";
                        }
                        else if (MTotHrs >= objShifts.TotalHrs && (objShifts.IsLateCutOffTime == 0 && objShifts.IsLateCutOffOutTime == 0))
                        {
                            mView.RowFilter = "SpineType='DP'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "DP";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if (MTotHrs >= objShifts.HalfHrs && (objShifts.IsLateCutOffTime == 0 && objShifts.IsLateCutOffOutTime == 0))
                        {
                            if (TimeDiff(Convert.ToDateTime(InTime), mShiftInTime) > TimeDiff(mShiftOutTime, Convert.ToDateTime(OutTime)))
                            {
                                mView.RowFilter = "SpineType='ABS'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "ABS";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                                mAttenRemarks = "Late entry (In Cutoff) ";
                                mView.RowFilter = "SpineType='DP'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType2 = "DP";
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                            }
                            else
                            {
                                mView.RowFilter = "SpineType='DP'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "DP";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                                mView.RowFilter = "SpineType='ABS'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType2 = "ABS";
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                                mAttenRemarks = "Early going (Out Cutoff) ";
                            }
                        }
                        else if ((objShifts.IsLateCutOffTime == 1 || objShifts.IsLateCutOffOutTime == 1) && nCP > 1)
                        {
                            // In before InCutOffTime starts as a full DP. Hours short of full but
                            // at least half drop the later or earlier half, whichever side has
                            // more deviation. Hours under half make the whole day ABS.
                            if (Convert.ToDateTime(InTime) < Convert.ToDateTime(objShifts.InCutOffTime) && objShifts.IsLateCutOffTime == 1)
                            {
                                mView.RowFilter = "SpineType='DP'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "DP";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 1;
                                if (objShifts.TotalHrs > 0 && MTotHrs < objShifts.TotalHrs && MTotHrs >= objShifts.HalfHrs)
                                {
                                    if (MLateHrs > MEarlyHrs)
                                    {
                                        mView.RowFilter = "SpineType='ABS'";
                                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                                        mType1 = "ABS";
                                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                        mDoubleType1 = 0.5;
                                        mAttenRemarks = "Total Hrs not completed";
                                        if (mType2 == "")
                                        {
                                            mView.RowFilter = "SpineType='DP'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType2 = "DP";
                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (mType1 == "")
                                        {
                                            mView.RowFilter = "SpineType='DP'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType1 = "DP";
                                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                        }
                                        mDoubleType1 = 0.5;
                                        if (mType2 == "")
                                        {
                                            mView.RowFilter = "SpineType='ABS'";
                                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mType2 = "ABS";
                                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                            mAttenRemarks = "Total Hrs not completed";
                                        }
                                    }
                                }
                                if (objShifts.TotalHrs > 0 && MTotHrs < objShifts.HalfHrs)
                                {
                                    mView.RowFilter = "SpineType='ABS'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType1 = "ABS";
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                    mDoubleType1 = 1;
                                    mType2 = "---";
                                    mUserAttenType2 = "---";
                                    mAttenRemarks = "Total Hrs not completed";
                                }
                            }
                            // In at or after InCutOffTime, or out at or before InCutOffTime_Out,
                            // makes the first half ABS and the second DP. Halves holding leave are
                            // left alone unless that leave was cancelled.
                            if ((Convert.ToDateTime(InTime) >= Convert.ToDateTime(objShifts.InCutOffTime) || Convert.ToDateTime(OutTime) <= objShifts.InCutOffTime_Out) && objShifts.IsLateCutOffTime == 1)
                            {
                                if (mLeaveCancelled || mType1 == "" || mType1 == "DP")
                                {
                                    mView.RowFilter = "SpineType='ABS'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType1 = "ABS";
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                    mDoubleType1 = 0.5;
                                    mAttenRemarks = "Late entry (In Cutoff)";
                                }
                                if (mLeaveCancelled || mType2 == "" || mType2 == "DP")
                                {
                                    mView.RowFilter = "SpineType='DP'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType2 = "DP";
                                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                    mDoubleType1 = 0.5;
                                }
                            }
                            // Out at or before OutCutOffTime, or in after OutCutOffTime_In, makes
                            // the second half ABS.
                            if ((Convert.ToDateTime(OutTime) <= Convert.ToDateTime(objShifts.OutCutOffTime) || Convert.ToDateTime(InTime) > objShifts.OutCutOffTime_In) && objShifts.IsLateCutOffOutTime == 1)
                            {
                                if (mLeaveCancelled || mType2 == "" || mType2 == "DP")
                                {
                                    mView.RowFilter = "SpineType='ABS'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType2 = "ABS";
                                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                    mDoubleType1 = 0.5;
                                    mAttenRemarks = "Early going (out Cutoff)";
                                }
                            }
                            // A late-cutoff day left with a DP second half but under half hours
                            // loses that half too.
                            if (Convert.ToDateTime(InTime) >= Convert.ToDateTime(objShifts.InCutOffTime) && mType2 == "DP" && objShifts.HalfHrs > 0 && MTotHrs < objShifts.HalfHrs && objShifts.IsLateCutOffTime == 1)
                            {
                                if (mLeaveCancelled || mType2 == "" || mType2 == "DP")
                                {
                                    mView.RowFilter = "SpineType='ABS'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType2 = "ABS";
                                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                    mDoubleType1 = 0.5;
                                    mAttenRemarks = "Early going (out Cutoff)";
                                }
                            }
                            // Two ABS halves collapse into one full-day ABS.
                            if (mType1 == "ABS" && mType2 == "ABS")
                            {
                                mView.RowFilter = "SpineType='ABS'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "ABS";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 1;
                                mType2 = "---";
                                mUserAttenType2 = "---";
                            }
                        }
                        else
                        {
                            // Any case not covered above is a full-day ABS unless leave covers the
                            // day.
                            if (!mIsLeave)
                            {
                                mView.RowFilter = "SpineType='ABS'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "ABS";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 1;
                                mType2 = "---";
                                mUserAttenType2 = "---";
                            }
                        }
                    }
                    else
                    {
                        // For other shifts, no hours with both times still at the midnight default
                        // means no swipe data, and the day is absent; any swipe otherwise makes it
                        // a full DP unless on leave.
                        if (MTotHrs == 0 && InTime == mDate.Date && OutTime == mDate.Date)
                        {
                            mView.RowFilter = "SpineType='ABS'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "ABS";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                            mAttenRemarks = "Swipe data not available";
                        }
                        else
                        {
                            if (!mIsLeave)
                            {
                                mView.RowFilter = "SpineType='DP'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "DP";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 1;
                                mType2 = "---";
                                mUserAttenType2 = "---";
                            }
                        }
                    }
                }
                else
                {
                    // Re-processing without a live swipe only sets the shift times and midnight
                    // defaults; the types come from leave and the rules below.
                    mShiftInTime = objShifts.InTime;
                    mShiftOutTime = objShifts.OutTime;
                    if (InTime == null)
                    {
                        InTime = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    }
                    if (OutTime == null)
                    {
                        OutTime = new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0);
                    }
                }

                //*** Weekend ***
                mWeeklyOffs = "," + mWeeklyOffs + ",";
                // Weekly-off tokens join the weekday number (Sunday = 1) to
                // GlobalFunctions.WeekNumber of the day of month. If WeekNumber gives 2 for a
                // Saturday, the token ",72," must appear in the wrapped list. A shift flagged
                // IsWeeklyOff also counts.
                if (mWeeklyOffs.Contains("," + DateAndTime.Weekday(mDate, FirstDayOfWeek.Sunday).ToString() + GlobalFunctions.WeekNumber(mDate.Day).ToString() + ",") || (objShifts.IsWeeklyOff == 1))
                {
                    isWO = 1;
                    WeeklyOff = true;
                    // Day-work shifts counting weekly-off work (DayWorkCal 0 or 2) are classified
                    // by hours and swipes. ConvertWOPtoCo turns worked weekly-off time into "CO+"
                    // instead of "WOP".
                    if (objShifts.DayWork == 1 && ((Conversion.Val(objShifts.DayWorkCal + "") == 0 || Conversion.Val(objShifts.DayWorkCal + "") == 2)))  // WO work days treat as regular days
                    {
                        // With two required swipes, less than half hours stays a plain weekly off;
                        // between half and full hours one half is worked and the other stays WO.
                        if ((MTotHrs < objShifts.HalfHrs) && (nCP == 2))
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "WO";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if ((MTotHrs < objShifts.TotalHrs) && (nCP == 2))
                        {
                            if (objShifts.ConvertWOPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "WOP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 0.5;
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                            mType2 = "WO";
                        }
                        else if ((objShifts.DayWork == 1) && ((nCP > chkCardPunch) || (nCP == 0)))
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "WO";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            if (objShifts.ConvertWOPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "WOP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();

                            // Otherwise a half-day result with an ABS second half keeps the half
                            // split with WO in that half; any other result becomes a full worked
                            // weekly off.
                            if (mType2 == "ABS" && mDoubleType1 < 1)
                            {
                                mType2 = "WO";
                                mView.RowFilter = "SpineType='" + mType2 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                            }
                            else
                            {
                                mDoubleType1 = 1;
                                mType2 = "---";
                                mUserAttenType2 = "---";
                            }
                        }
                    }
                    else if (objShifts.Swapping == 1)
                    {
                        // In swapping mode only the swipe count decides: enough swipes make a full
                        // worked weekly off, too few a plain weekly off.
                        if ((nCP > chkCardPunch) || (nCP == 0))
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "WO";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            if (objShifts.ConvertWOPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "WOP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                    }
                    else if ((objShifts.DayWork == 1 && Conversion.Val(objShifts.DayWorkCal + "") == 1) || (objShifts.DayWork == 0 && MTotHrs > 0))
                    {
                        if ((nCP == 0))
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "WO";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            if (objShifts.ConvertWOPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "WOP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                    }
                    else
                    {
                        mView.RowFilter = "SpineType='WO'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType1 = "WO";
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }

                    // A full-day OD leave on a weekly off becomes a full worked weekly off.
                    if ((mLeaveType1 == "OD") && (lvDaysCreditAlt == 1) && (isWO == 1))
                    {
                        if (objShifts.ConvertWOPtoCo == 1)
                        {
                            mType1 = "CO+";
                        }
                        else
                        {
                            mType1 = "WOP";
                        }
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }
                    // A first-half OD on a weekly off becomes a half worked weekly off, with WO in
                    // the other half when it is empty or ABS; a second-half OD works the same way
                    // in reverse.
                    if ((mLeaveType1 == "OD") && (lvDaysCreditAlt == 0.5) && (isWO == 1) && ((mType1 != "CO+") && (mType1 != "WOP") && (mDoubleType1 == 1)))
                    {
                        if (objShifts.ConvertWOPtoCo == 1)
                        {
                            mType1 = "CO+";
                        }
                        else
                        {
                            mType1 = "WOP";
                        }
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = lvDaysCreditAlt;

                        if (mType2 == "---" || mType2 == "ABS")
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType2 = "WO";
                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                        }
                    }
                    else if ((mLeaveType2 == "OD") && (lvDaysCreditAlt == 0.5) && (isWO == 1))
                    {
                        if (objShifts.ConvertWOPtoCo == 1)
                        {
                            mType2 = "CO+";
                        }
                        else
                        {
                            mType2 = "WOP";
                        }
                        mView.RowFilter = "SpineType='" + mType2 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = lvDaysCreditAlt;

                        if (mType1 == "---" || mType1 == "ABS")
                        {
                            mView.RowFilter = "SpineType='WO'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "WO";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        }
                    }

                    // With LateMarkCal 0, weekly offs carry no late marks.
                    if (Conversion.Val(objShifts.LateMarkCal + "") == 0)
                    {
                        mLateMark = 0;
                        mInLateMark = 0;
                        mOutLateMark = 0;
                    }
                }
                //*** End Weekend ***

                //*** Holiday ***
                sb.Remove(0, sb.Length);
                // Holidays are matched through the employee's calendar; a match overrides the
                // weekly-off result with the same kind of rules using PH, PHP and ConvertPHPtoCo.
                sb.Append(" SELECT Holidays.Dt FROM empinfo,Holidays WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                sb.Append(" and empinfo.emp_code=? and Holidays.Dt=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer));
                mCmd1.Parameters.Add(new OleDbParameter("@Dt", OleDbType.DBDate));
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;

                Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (Mrdr.HasRows)
                {
                    isPH = 1;
                    PublicHoliday = true;
                    if (objShifts.DayWork == 1 && ((Conversion.Val(objShifts.DayWorkCal + "") == 0 || Conversion.Val(objShifts.DayWorkCal + "") == 2)))
                    {
                        // Less than half hours with two required swipes keeps the holiday; half to
                        // full hours splits it by the larger of the late-arrival and early-leaving
                        // gaps, as for regular days.
                        if ((MTotHrs < objShifts.HalfHrs) && (nCP == 2))
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if ((MTotHrs < objShifts.TotalHrs) && (MTotHrs >= objShifts.HalfHrs) && (nCP == 2))
                        {
                            // to check in and out late to make only half present
                            if (TimeDiff(Convert.ToDateTime(InTime), mShiftInTime) > TimeDiff(mShiftOutTime, Convert.ToDateTime(OutTime)))
                            {
                                mView.RowFilter = "SpineType='PH'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType1 = "PH";
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                                if (objShifts.ConvertPHPtoCo == 1)
                                {
                                    mType2 = "CO+";
                                }
                                else
                                {
                                    mType2 = "PHP";
                                }
                                mView.RowFilter = "SpineType='" + mType2 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                            }
                            else
                            {
                                if (objShifts.ConvertPHPtoCo == 1)
                                {
                                    mType1 = "CO+";
                                }
                                else
                                {
                                    mType1 = "PHP";
                                }
                                mView.RowFilter = "SpineType='" + mType1 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;

                                mView.RowFilter = "SpineType='PH'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mType2 = "PH";
                                mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 0.5;
                            }
                        }
                        else if (objShifts.Swapping == 1 && ((nCP > chkCardPunch) || (nCP == 0)))
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else if (objShifts.DayWork == 1 && ((nCP > chkCardPunch) || (nCP == 0)))
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            if (objShifts.ConvertPHPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "PHP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                    }
                    else if (objShifts.Swapping == 1)
                    {
                        if ((nCP > chkCardPunch) || (nCP == 0))
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            // In swapping mode with enough swipes, a half-day result keeps its
                            // split. Worked halves (DP or WOP) become PHP or CO+; empty, ABS or WO
                            // halves become PH.
                            if (mDoubleType1 == 0.5)
                            {
                                if (mType1 == "DP" || mType1 == "WOP")
                                {
                                    if (objShifts.ConvertPHPtoCo == 1)
                                    {
                                        mType1 = "CO+";
                                    }
                                    else
                                    {
                                        mType1 = "PHP";
                                    }
                                    mView.RowFilter = "SpineType='" + mType1 + "'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                }
                                if (mType2 == "DP" || mType2 == "WOP")
                                {
                                    if (objShifts.ConvertPHPtoCo == 1)
                                    {
                                        mType2 = "CO+";
                                    }
                                    else
                                    {
                                        mType2 = "PHP";
                                    }
                                    mView.RowFilter = "SpineType='" + mType2 + "'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                }

                                if (mType1 == "---" || mType1 == "ABS" || mType1 == "WO")
                                {
                                    mView.RowFilter = "SpineType='PH'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType1 = "PH";
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                }
                                if (mType2 == "---" || mType2 == "ABS" || mType2 == "WO")
                                {
                                    mView.RowFilter = "SpineType='PH'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType2 = "PH";
                                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                                }
                            }
                            else
                            {
                                // For a full-day result, an ABS or WO day becomes a plain holiday;
                                // any other day becomes a full worked holiday.
                                if ((mType1 == "ABS" || mType1 == "WO") && mDoubleType1 == 1)
                                {
                                    mType1 = "PH";
                                }
                                else
                                {
                                    if (objShifts.ConvertPHPtoCo == 1)
                                    {
                                        mType1 = "CO+";
                                    }
                                    else
                                    {
                                        mType1 = "PHP";
                                    }
                                }
                                mView.RowFilter = "SpineType='" + mType1 + "'";
                                mView.RowStateFilter = DataViewRowState.CurrentRows;
                                mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                mDoubleType1 = 1;
                                mType2 = "---";
                                mUserAttenType2 = "---";
                            }
                        }
                    }
                    else if ((objShifts.DayWork == 1 && Conversion.Val(objShifts.DayWorkCal + "") == 1) || (objShifts.DayWork == 0 && MTotHrs > 0))
                    {
                        if ((nCP == 0))
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                        else
                        {
                            if (objShifts.ConvertPHPtoCo == 1)
                            {
                                mType1 = "CO+";
                            }
                            else
                            {
                                mType1 = "PHP";
                            }
                            mView.RowFilter = "SpineType='" + mType1 + "'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                            mDoubleType1 = 1;
                            mType2 = "---";
                            mUserAttenType2 = "---";
                        }
                    }
                    else
                    {
                        mView.RowFilter = "SpineType='PH'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType1 = "PH";
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }

                    // OD leave on a holiday becomes worked holiday time, full or half, in the same
                    // pattern as on weekly offs.
                    if ((mLeaveType1 == "OD") && (lvDaysCreditAlt == 1) && (isPH == 1))
                    {
                        if (objShifts.ConvertPHPtoCo == 1)
                        {
                            mType1 = "CO+";
                        }
                        else
                        {
                            mType1 = "PHP";
                        }
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }
                    if ((mLeaveType1 == "OD") && (lvDaysCreditAlt == 0.5) && (isPH == 1) && ((mType1 != "CO+") && (mType1 != "PHP") && (mDoubleType1 == 1)))
                    {
                        if (objShifts.ConvertPHPtoCo == 1)
                        {
                            mType1 = "CO+";
                        }
                        else
                        {
                            mType1 = "PHP";
                        }
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = lvDaysCreditAlt;

                        if (mType2 == "---" || mType2 == "ABS")
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType2 = "PH";
                            mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                        }
                    }
                    else if ((mLeaveType2 == "OD") && (lvDaysCreditAlt == 0.5) && (isPH == 1))
                    {
                        if (objShifts.ConvertPHPtoCo == 1)
                        {
                            mType2 = "CO+";
                        }
                        else
                        {
                            mType2 = "PHP";
                        }
                        mView.RowFilter = "SpineType='" + mType2 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = lvDaysCreditAlt;

                        if (mType1 == "---" || mType1 == "ABS")
                        {
                            mView.RowFilter = "SpineType='PH'";
                            mView.RowStateFilter = DataViewRowState.CurrentRows;
                            mType1 = "PH";
                            mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        }
                    }

                    // With LateMarkCal 0, holidays carry no late marks.
                    if (Conversion.Val(objShifts.LateMarkCal + "") == 0)
                    {
                        mLateMark = 0;
                        mInLateMark = 0;
                        mOutLateMark = 0;
                    }
                }

                Mrdr.Close();
                // Sandwich rules run only for days already stored and not locked (DayLock 0 or
                // null).
                if (mUpdatedAtten)
                {
                    if (!(obj_DA_Info.DayLock > 0))
                    {
                        // AltSandwichRule picks CheckForAbsent_new, which also gets the day's
                        // type, instead of CheckForAbsent.
                        if (objPayslipUserSetUp.Atten_BetweenWOPH == "1")
                        {
                            if (objPayslipUserSetUp.AltSandwichRule == "Y")
                            {
                                mAbsentCheck = CheckForAbsent_new(mEmpCode, mDate, mType1);
                            }
                            else
                            {
                                mAbsentCheck = CheckForAbsent(mEmpCode, mDate);
                            }
                        }
                        // With Atten_BetweenWOPHtoABS "1", a "WO/PH" result on a WO or PH day
                        // keeps the day's own type.
                        if (mAbsentCheck == "WO/PH" && objPayslipUserSetUp.Atten_BetweenWOPHtoABS == "1" && (mType1 == "PH" || mType1 == "WO"))
                        {
                            mAbsentCheck = mType1;
                        }

                        // sandwich rules for exclude weekly offs and holidays use for checking
                        sb.Clear();
                        // The employee grade's excludeWOPH setting comes from leave_info; a
                        // missing row leaves it empty.
                        sb.Append(" SELECT excludeWOPH FROM leave_info Where leave_info.gr_code = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@gr_code", OleDbType.VarChar)).Value = mEmpInfo.Grade;
                        Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (Mrdr.HasRows)
                        {
                            Mrdr.Read();
                            mExcludeWOPH = Convert.ToString(Mrdr["excludeWOPH"] + "");
                        }
                        Mrdr.Close();

                        // Applies only to WO or PH days. When the check found something and
                        // Atten_BetweenWOPH is on, BetweenWOPHtoABS "0" makes the first half ABS
                        // with a "Sandwich rule" remark, and "1" sets it to the returned type.
                        if ((mAbsentCheck != "NON" && objPayslipUserSetUp.Atten_BetweenWOPHtoAll == "2" && mType1 == "WO") || (mAbsentCheck != "NON" && objPayslipUserSetUp.Atten_BetweenWOPHtoAll == "1" && mType1 == "PH") || (mAbsentCheck != "NON" && ((mType1 == "WO") || (mType1 == "PH"))) || (mExcludeWOPH == "1" && (mType1 == "WO" || mType1 == "PH")))
                        {
                            if (mAbsentCheck != "NON" && objPayslipUserSetUp.Atten_BetweenWOPH == "1")
                            {
                                if ((objPayslipUserSetUp.Atten_BetweenWOPHtoABS == "0"))
                                {
                                    mView.RowFilter = "SpineType='ABS'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType1 = "ABS";
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                    mAttenRemarks = "Sandwich rule";
                                }
                                else if ((objPayslipUserSetUp.Atten_BetweenWOPHtoABS == "1"))
                                {
                                    mView.RowFilter = "SpineType='" + mAbsentCheck + "'";
                                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                                    mType1 = mAbsentCheck;
                                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                                }
                            }
                        }
                    }
                }
                // Monthly grace is dropped here: OT and the saved total use the hours after
                // deductions but before grace.
                MTotHrs = mActualTotHrs;

                // OT is computed only when the shift allows OT. DayOT 0 allows any day, 1 only
                // regular days, 2 only weekly offs and holidays.
                if (objShifts.OverTime == 1 && (objShifts.DayOT == 0 || (objShifts.DayOT == 1 && !WeeklyOff && !PublicHoliday) || (objShifts.DayOT == 2 && (WeeklyOff || PublicHoliday))))
                {
                    // for OT's
                    if ((objShifts.WeeklyOffHrsOT == 1) && (WeeklyOff || PublicHoliday)) // OT entire working hrs on weekly off and holiday
                    {
                        if ((objShifts.InOtApprov == 0 && objShifts.OutOtApprov == 0))
                        {
                            mOT = MTotHrs;
                        }
                    }
                    else
                    {
                        // Hour-based OT uses extra hours above MinOTHrs. IncludeinOT "Y" pays all
                        // of them; otherwise only the excess. Extra 2.30 with a minimum of 0.30
                        // gives 2.00.
                        if ((objShifts.OTType == "H")) // Weekend Hour OT
                        {
                            if ((MExtraHrs > 0 && MExtraHrs > objShifts.MinOTHrs))
                            {
                                if ((objShifts.IncludeinOT == "Y"))
                                {
                                    mOT = MExtraHrs;
                                }
                                else
                                {
                                    mOT = (GetTimeDiff(ConvertToTime(MExtraHrs), ConvertToTime(objShifts.MinOTHrs)));
                                }
                                if ((objShifts.OtApprov == 1))
                                {
                                    mInOtApprov = "Y";
                                    mOutOtApprov = "Y";
                                }
                            }
                        }
                        else
                        {
                            // With approval on, in-OT comes from early arrival (negative late)
                            // above MinInOTHrs, and out-OT from staying late (negative early)
                            // above MinOutOTHrs. Each side that requires approval counts only if
                            // the stored row has it approved.
                            if ((objShifts.OtApprov == 1))
                            {
                                //Calculate InOT
                                if (MLateHrs < 0 && Math.Abs(MLateHrs) > objShifts.MinInOTHrs && ((objShifts.InOtApprov == 1 && obj_DA_Info.InOTApprov.ToUpper() == "Y") || objShifts.InOtApprov == 0))
                                {
                                    if ((objShifts.IncludeinOT == "Y"))
                                    {
                                        mOT = Math.Abs(MLateHrs);
                                    }
                                    else
                                    {
                                        mOT = (GetTimeDiff(ConvertToTime(Math.Abs(MLateHrs)), ConvertToTime(objShifts.MinInOTHrs)));
                                    }
                                }
                                //Calculate OutOT
                                if (MEarlyHrs < 0 && Math.Abs(MEarlyHrs) > objShifts.MinOutOTHrs && ((objShifts.OutOtApprov == 1 && obj_DA_Info.OutOTApprov.ToUpper() == "Y") || objShifts.OutOtApprov == 0))
                                {
                                    if ((objShifts.IncludeinOT == "Y"))
                                    {
                                        // Out-OT is added to in-OT with AddTime, in hours.minutes,
                                        // so minutes carry at 60 rather than 100. Without
                                        // IncludeinOT, MinOutOTHrs is taken off the combined
                                        // total.
                                        mOT = AddTime(ConvertToTime(Math.Abs(MEarlyHrs)), ConvertToTime(mOT));
                                    }
                                    else
                                    {
                                        mOT = AddTime(ConvertToTime(mOT), ConvertToTime(Math.Abs(MEarlyHrs)));
                                        mOT = (GetTimeDiff(ConvertToTime(mOT), ConvertToTime(objShifts.MinOutOTHrs)));
                                    }
                                }
                            }
                            else
                            {
                                // Without approval the same in and out OT are computed directly.
                                // Here the out-side minimum is taken off the out part before it is
                                // added.
                                if (MLateHrs < 0 && Math.Abs(MLateHrs) > objShifts.MinInOTHrs)
                                {
                                    if ((objShifts.IncludeinOT == "Y"))
                                    {
                                        mOT = Math.Abs(MLateHrs);
                                    }
                                    else
                                    {
                                        mOT = GetTimeDiff(ConvertToTime(Math.Abs(MLateHrs)), ConvertToTime(objShifts.MinInOTHrs));
                                    }
                                }
                                if (MEarlyHrs < 0 && Math.Abs(MEarlyHrs) > objShifts.MinOutOTHrs)
                                {
                                    if ((objShifts.IncludeinOT == "Y"))
                                    {
                                        mOT = AddTime(ConvertToTime(Math.Abs(MEarlyHrs)), ConvertToTime(mOT));
                                    }
                                    else
                                    {
                                        mOT = AddTime(ConvertToTime(mOT), ConvertToTime(GetTimeDiff(ConvertToTime(Math.Abs(MEarlyHrs)), ConvertToTime(objShifts.MinOutOTHrs))));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    mOT = 0;
                }

                // With WorkHrsAsOT, a regular day worked for at most half hours counts the whole
                // time as OT.
                if (Convert.ToString(objShifts.WorkHrsAsOT ?? "").ToUpper() == "Y" && MTotHrs <= objShifts.HalfHrs && !WeeklyOff && !PublicHoliday)
                {
                    mOT = MTotHrs;
                }

                // ------- ------
                // Set maximum OT hours
                // ------- ------
                if (objShifts.MaxOTHrs > 0)
                {
                    // MaxOTHrs caps OT when it is set.
                    mOT = Math.Min(objShifts.MaxOTHrs, mOT);
                }

                if (objShifts.RoundOffDailyOT == 1 && mOT > 0)
                {
                    double remMin = 0;
                    // The fraction times 100 is read as minutes: 2.47 gives 47. The shift's 'T'
                    // LateMark range containing 47 supplies the rounded minutes, such as 45,
                    // giving 2.45. A value of 60 or more rounds up to 3.00, and with no matching
                    // range OT is unchanged.
                    remMin = Math.Round((mOT - Math.Floor(mOT)), 2) * 100;

                    if (remMin > 0)
                    {
                        sb.Clear();
                        sb.Append(" select LateMark from LateMark where Timefrom <= ? And Timeto >= ? ");
                        sb.Append(" and shiftId=? and TimeType = 'T' ");

                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@Timefrom", OleDbType.Integer)).Value = Convert.ToInt32(remMin);
                        mCmd1.Parameters.Add(new OleDbParameter("@Timeto", OleDbType.Integer)).Value = Convert.ToInt32(remMin);
                        mCmd1.Parameters.Add(new OleDbParameter("@shiftId", OleDbType.Integer)).Value = shiftId;

                        Mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                        if (Mrdr.HasRows)
                        {
                            Mrdr.Read();

                            if (Conversion.Val(Mrdr["LateMark"] + "") < 60)
                            {
                                mOT = Math.Floor(mOT) + (Conversion.Val(Mrdr["LateMark"] + "") / 100);
                            }
                            else
                            {
                                mOT = Math.Floor(mOT) + 1;
                            }
                        }
                        Mrdr.Close();
                    }
                }

                // Late OT (mnOT) collects late arrival above LateAllowHrs plus any early leaving,
                // only on days with hours. DayLate limits it to regular days (1) or weekly offs
                // and holidays (2).
                if (objShifts.LateOT == 1 && (objShifts.DayLate == 0 || (objShifts.DayLate == 1 && !WeeklyOff && !PublicHoliday) || (objShifts.DayLate == 2 && (WeeklyOff || PublicHoliday))))
                {
                    if ((MTotHrs != 0))
                    {
                        if ((MLateHrs > Convert.ToDouble(objShifts.LateAllowHrs)))
                        {
                            mnOT = Math.Abs(MLateHrs);
                        }
                        if ((MEarlyHrs > 0))
                        {
                            mnOT = AddTime(ConvertToTime(mnOT), ConvertToTime(Math.Abs(MEarlyHrs)));
                        }
                    }
                }

                // Auto CO+ credit compares this month's OT minutes, up to and including mDate,
                // with the minutes already paid out as credit.
                if ((objShifts.CalcAutoCO_plus == 1) && (MTotHrs > 0))
                {
                    mCoPlusCredit = 0;
                    double totOTinMin = 0;
                    double CoCrMin = 0;

                    sb.Clear();
                    sb.Append(" select sum(OTHrs) from DailyAtten ");
                    sb.Append(" where  emp_code=? and Dt<=? and Dt>=? ");
                    // With OTApprovalReq, only approved OT days count; with MinDailyOTMinutes,
                    // only days above that minimum (converted to hours.minutes) are summed.
                    if ((objShifts.OTApprovalReq == 1))
                    {
                        sb.Append(" and (InOTApprov='Y' or OutOTApprov='Y') ");
                    }
                    if ((objShifts.MinDailyOTMinutes > 0))
                    {
                        sb.Append(" and OTHrs > ");
                        sb.Append(ConvertToHrs(Convert.ToInt32(objShifts.MinDailyOTMinutes)));
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                    mCmd1.Parameters.Add(new OleDbParameter("@Dt1", OleDbType.Date)).Value = mDate;
                    mCmd1.Parameters.Add(new OleDbParameter("@Dt2", OleDbType.Date)).Value = mMonthStartDate;

                    objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if ((objDataReader != null))
                    {
                        if ((objDataReader.HasRows))
                        {
                            while (objDataReader.Read())
                            {
                                totOTinMin = ConvertToMinutes(Conversion.Val(objDataReader[0] + ""));
                            }
                        }
                        objDataReader.Close();
                    }

                    sb.Clear();
                    sb.Append(" select sum(Co_plus_credit) from DailyAtten ");
                    sb.Append(" where Co_plus_credit>0 and  emp_code= ? and Dt<=? and Dt>=? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                    mCmd1.Parameters.Add(new OleDbParameter("@Dt1", OleDbType.Date)).Value = mDate;
                    mCmd1.Parameters.Add(new OleDbParameter("@Dt2", OleDbType.Date)).Value = mMonthStartDate;

                    objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if ((objDataReader != null))
                    {
                        if ((objDataReader.HasRows))
                        {
                            while (objDataReader.Read())
                            {
                                // Credit already given is turned back into minutes: sum of credit
                                // × OTminutesForCo / DayCoCredit.
                                CoCrMin = Conversion.Val(objDataReader[0] + "") * objShifts.OTminutesForCo / objShifts.DayCoCredit;
                            }
                        }
                        objDataReader.Close();
                    }

                    // Each full block of unpaid OT minutes earns DayCoCredit. Example: 240 minutes
                    // per block, 0.5 per block, 600 OT minutes, 0.5 already credited (240
                    // minutes): (600 − 240) / 240 rounds down to 1, so the credit is 0.5.
                    if (totOTinMin > CoCrMin)
                    {
                        if ((objShifts.OTminutesForCo > 0))
                        {
                            mCoPlusCredit = ((int)((totOTinMin - CoCrMin) / objShifts.OTminutesForCo)) * objShifts.DayCoCredit;
                        }
                    }
                }

                int mCompMinHrs = 0;
                double mtempCompHrs = 0;

                // Staying past shift end (negative early) earns compensation minutes from the
                // shift's 'S' LateMark table. They are saved as CompMinHrs, and the next day's run
                // reads them from its previous day.
                if ((objShifts.CalcCompensation == 1))
                {
                    if ((MEarlyHrs < 0))
                    {
                        sb.Clear();
                        sb.Append(" SELECT LateMark FROM LateMark ");
                        sb.Append(" WHERE Timefrom <= ? AND Timeto >=? AND shiftId =? AND TimeType = ?");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add(new OleDbParameter("@Timefrom", OleDbType.Double)).Value = ConvertToMinutes(MEarlyHrs) * -1;
                        mCmd1.Parameters.Add(new OleDbParameter("@Timeto", OleDbType.Double)).Value = ConvertToMinutes(MEarlyHrs) * -1;
                        mCmd1.Parameters.Add(new OleDbParameter("@shiftId", OleDbType.Integer)).Value = objShifts.ShiftId;
                        mCmd1.Parameters.Add(new OleDbParameter("@TimeType", OleDbType.VarChar)).Value = "S";

                        objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                        if ((objDataReader != null))
                        {
                            if ((objDataReader.HasRows))
                            {
                                while (objDataReader.Read())
                                {
                                    mCompMinHrs = Convert.ToInt32(Conversion.Val(objDataReader["LateMark"] + ""));
                                    mtempCompHrs = ConvertToHrs(mCompMinHrs);
                                }
                            }
                            objDataReader.Close();
                        }

                        // When the earned hours reach the day's total, manual in and out swipes at
                        // shift times are inserted for the next day. For a night shift the out
                        // swipe lands two days ahead.
                        if (mtempCompHrs >= MTotHrs && MTotHrs > 0)
                        {
                            sb.Clear();
                            sb.Append(" INSERT INTO Attendence ");
                            sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime) ");
                            sb.Append(" VALUES (?, ?, ?, ?, ?, ?, ?, ?) ");

                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add(new OleDbParameter("@SrNo", OleDbType.Integer));
                            mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer));
                            mCmd1.Parameters.Add(new OleDbParameter("@dt", OleDbType.Date));
                            mCmd1.Parameters.Add(new OleDbParameter("@in_out", OleDbType.VarChar));
                            mCmd1.Parameters.Add(new OleDbParameter("@entry_time", OleDbType.Date));
                            mCmd1.Parameters.Add(new OleDbParameter("@OfficeWork", OleDbType.VarChar));
                            mCmd1.Parameters.Add(new OleDbParameter("@OriIn_out", OleDbType.VarChar));
                            mCmd1.Parameters.Add(new OleDbParameter("@EntryDateTime", OleDbType.Date));

                            mCmd1.Parameters["@SrNo"].Value = WebConnection.DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                            mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                            mCmd1.Parameters["@dt"].Value = mDate.Date.AddDays(1);
                            mCmd1.Parameters["@in_out"].Value = "I";
                            mCmd1.Parameters["@entry_time"].Value = objShifts.InTime;
                            mCmd1.Parameters["@OfficeWork"].Value = "M";
                            mCmd1.Parameters["@OriIn_out"].Value = "K";
                            mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(mDate.Date.AddDays(1).Year, mDate.Date.AddDays(1).Month, mDate.Date.AddDays(1).Day, objShifts.InTime.Hour, objShifts.InTime.Minute, 0);
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            // The same prepared command is reused for the out swipe; only SrNo,
                            // in_out, entry_time and EntryDateTime change.
                            mCmd1.Parameters["@SrNo"].Value = WebConnection.DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                            mCmd1.Parameters["@in_out"].Value = "O";
                            mCmd1.Parameters["@entry_time"].Value = objShifts.OutTime;
                            if (Convert.ToString(objShifts.nightshift ?? "") == "Y")
                            {
                                mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(mDate.Date.AddDays(2).Year, mDate.Date.AddDays(2).Month, mDate.Date.AddDays(2).Day, objShifts.OutTime.Hour, objShifts.OutTime.Minute, 0);
                            }
                            else
                            {
                                mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(mDate.Date.AddDays(1).Year, mDate.Date.AddDays(1).Month, mDate.Date.AddDays(1).Day, objShifts.OutTime.Hour, objShifts.OutTime.Minute, 0);
                            }
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                }

                // A full portion with two real user types is corrected to a half split.
                if (mUserAttenType1 != "---" && mUserAttenType1 != "" && mUserAttenType2 != "---" && mUserAttenType2 != "" && mDoubleType1 == 1)
                {
                    mDoubleType1 = 0.5;
                }

                // With nothing decided on a past or current date, an employee needing no swipes in
                // swapping mode is a full DP.
                if ((mType1 == "") && (mType2 == "") && (mDoubleType1 == 0))
                {
                    if ((mDate <= DateTime.Now.Date) && (nCP == 0) && objShifts.Swapping == 1)
                    {
                        mView.RowFilter = "SpineType='DP'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType1 = "DP";
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mDoubleType1 = 1;
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }
                }

                // Any other undecided day up to today defaults to a full ABS; future days stay
                // empty and are not saved.
                if ((mType1 == "") && (mType2 == "") && (mDoubleType1 == 0) && (mDate <= DateTime.Now.Date))
                {
                    mView.RowFilter = "SpineType='ABS'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType1 = "ABS";
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                    mDoubleType1 = 1;
                    mType2 = "---";
                    mUserAttenType2 = "---";
                    mAttenRemarks = "Default ABS (Swipe not available)";
                }

                // A swiped day marked ABS that had leave gets its leave type back. A half-day
                // leave then pairs with ABS in the other half.
                if ((mType1 == "ABS") && (isSwipe == 1) && (mLeaveType1 != "" && mLeaveType1 != "---"))
                {
                    mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType1 = mLeaveType1;
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();

                    if ((lvDaysCreditAlt == 0.5) && mType2 == "---")
                    {
                        mDoubleType1 = lvDaysCreditAlt;
                        mView.RowFilter = "SpineType='ABS'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType2 = "ABS";
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                    }
                }

                // A second-half leave is restored beside a full ABS only when the portion was
                // half.
                if ((mType1 == "ABS") && (isSwipe == 1) && (mLeaveType2 != "" && mLeaveType2 != "---"))
                {
                    if ((lvDaysCreditAlt == 0.5) && mType2 == "---")
                    {
                        mDoubleType1 = lvDaysCreditAlt;
                        mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mType2 = mLeaveType2;
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                    }
                }

                // An ABS second half on a swiped day takes the recorded leave type: the first-half
                // type under a full-day leave, or the second-half type whenever one exists.
                if ((mType2 == "ABS") && (isSwipe == 1) && (mLeaveType1 != "") && (lvDaysCreditAlt == 1))
                {
                    mView.RowFilter = "SpineType='" + mLeaveType1 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType2 = mLeaveType1;
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                }
                if ((mType2 == "ABS") && (isSwipe == 1) && (mLeaveType2 != ""))
                {
                    mView.RowFilter = "SpineType='" + mLeaveType2 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType2 = mLeaveType2;
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                }

                // OD falling on a weekly off or holiday is shown as worked weekly off or worked
                // holiday.
                if ((isWO == 1) && (mType1 == "OD"))
                {
                    mView.RowFilter = "SpineType='WOP'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType1 = "WOP";
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                }
                if ((isWO == 1) && (mType2 == "OD"))
                {
                    mView.RowFilter = "SpineType='WOP'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType2 = "WOP";
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                }
                if ((isPH == 1) && (mType1 == "OD"))
                {
                    mView.RowFilter = "SpineType='PHP'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType1 = "PHP";
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                }
                if ((isPH == 1) && (mType2 == "OD"))
                {
                    mView.RowFilter = "SpineType='PHP'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mType2 = "PHP";
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                }

                // CO+ full day leave is not converted to WOP or PHP.
                if ((mLeaveType1 == "CO+") && (lvDaysCreditAlt == 1) && (mType1 == "DP" || mType1 == "OD" || mType1 == "WOP" || mType1 == "PHP" || mType1 == "WO" || mType1 == "PH"))
                {
                    mType1 = mLeaveType1;
                    mView.RowFilter = "SpineType='" + mType1 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                    mDoubleType1 = 1;
                    mType2 = "---";
                    mUserAttenType2 = "---";
                }
                // Half-day CO+ leave takes its own half; a full-day type is moved to the other
                // half first.
                if ((mLeaveType1 == "CO+") && (lvDaysCreditAlt == 0.5) && (mType1 == "DP" || mType1 == "OD" || mType1 == "WOP" || mType1 == "PHP" || mType1 == "WO" || mType1 == "PH"))
                {
                    if (mDoubleType1 == 1)
                    {
                        mType2 = mType1;
                        mView.RowFilter = "SpineType='" + mType2 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                    }
                    mType1 = mLeaveType1;
                    mView.RowFilter = "SpineType='" + mType1 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                    mDoubleType1 = lvDaysCreditAlt;
                }
                else if ((mLeaveType2 == "CO+") && (lvDaysCreditAlt == 0.5) && (mType2 == "DP" || mType2 == "OD" || mType2 == "WOP" || mType2 == "PHP" || mType2 == "WO" || mType2 == "PH"))
                {
                    if (mDoubleType1 == 1)
                    {
                        mType1 = mType2;
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                    }
                    mType2 = mLeaveType2;
                    mView.RowFilter = "SpineType='" + mType2 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                    mDoubleType1 = lvDaysCreditAlt;
                }
                // A second-half CO+ fills an empty second half next to a full-day present or off
                // type, making the day half and half.
                if ((mLeaveType2 == "CO+") && (lvDaysCreditAlt == 0.5) && ((mType1 == "DP" || mType1 == "OD" || mType1 == "WOP" || mType1 == "PHP" || mType1 == "WO" || mType1 == "PH") && (mDoubleType1 == 1) && (mType2 == "---")))
                {
                    mType2 = mLeaveType2;
                    mView.RowFilter = "SpineType='" + mType2 + "'";
                    mView.RowStateFilter = DataViewRowState.CurrentRows;
                    mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                    mDoubleType1 = lvDaysCreditAlt;
                }
                // Identical halves merge into one full-day type.
                if (mType1 == mType2 && mType2 != "")
                {
                    mDoubleType1 = 1;
                    mType2 = "---";
                    mUserAttenType2 = "---";
                }

                // Any half still empty on a half-day result becomes ABS, with a remark.
                if (mDoubleType1 == 0.5)
                {
                    if (mType1 == "")
                    {
                        mType1 = "ABS";
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                        mAttenRemarks = "Data not available";
                    }
                    if (mType2 == "")
                    {
                        mType2 = "ABS";
                        mView.RowFilter = "SpineType='" + mType2 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType2 = mView[0]["UserAttenType"].ToString();
                        mAttenRemarks = "Data not available";
                    }
                }

                if (objPayslipUserSetUp.ConsiderDPOnSwipeInentry == "Y")
                {
                    // With ConsiderDPOnSwipeInentry, an ABS day with at least one swipe becomes DP
                    // while the current time is still inside the swipe window.
                    if ((mType1 == "ABS") && (mDoubleType1 == 1) && (chkCardPunch >= 1) && (DateTime.Now >= new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1)) && (DateTime.Now <= objShifts.NShiftCutOff))
                    {
                        mType1 = "DP";
                        mView.RowFilter = "SpineType='" + mType1 + "'";
                        mView.RowStateFilter = DataViewRowState.CurrentRows;
                        mUserAttenType1 = mView[0]["UserAttenType"].ToString();
                    }
                }

                // Nothing is saved for an undecided day (both types empty and portion 0).
                if ((mType1 == "" && mType2 == "" && mDoubleType1 == 0) == false)
                {
                    if ((mType1 == "DP" || mType2 == "DP"))
                    {
                        // When the flag is off, SwipeRequestUserAttenType keeps whatever value the
                        // field already held.
                        if (ConsiderSwipeReqUserAttenTypeforRecal)
                        {
                            //Get User Attn Type from Swipe Req
                            SwipeRequest clsSwipeRequest = new SwipeRequest(mProvider);
                            SwipeRequestUserAttenType = clsSwipeRequest.GetSwipeTransUserAttenType(mEmpCode, mDate, true);
                        }
                        if ((mType1 == "DP" && SwipeRequestUserAttenType != string.Empty))
                        {
                            mUserAttenType1 = SwipeRequestUserAttenType;
                        }
                        if ((mType2 == "DP") && (SwipeRequestUserAttenType != string.Empty))
                        {
                            mUserAttenType2 = SwipeRequestUserAttenType;
                        }
                    }
                    // A full-day result always stores "---" in the second half.
                    if (mDoubleType1 == 1 && mType2 == "")
                    {
                        mType2 = "---";
                        mUserAttenType2 = "---";
                    }

                    // Half days with an ABS half, and full ABS days, drop late marks when the
                    // shift's matching Halfday/Fullday setting is on.
                    if ((objShifts.HalfdayLatemark == 1 && mDoubleType1 != 1 && mLateMark > 0) && ((mType1 == "ABS" || mType2 == "ABS")))
                    {
                        mLateMark = 0;
                        mInLateMark = 0;
                        mOutLateMark = 0;
                    }

                    if ((objShifts.FulldayLatemark == 1 && mDoubleType1 == 1 && mLateMark > 0) && mType1 == "ABS")
                    {
                        mLateMark = 0;
                        mInLateMark = 0;
                        mOutLateMark = 0;
                    }

                    obj_DA_Info.srno = 0;
                    if (shiftId != 0)
                    {
                        obj_DA_Info.ShiftId = Convert.ToInt32(shiftId);
                    }
                    else
                    {
                        obj_DA_Info.ShiftId = default(int?);
                    }
                    obj_DA_Info.ShiftInTime = Convert.ToDateTime(mShiftInTime);
                    obj_DA_Info.ShiftOutTime = Convert.ToDateTime(mShiftOutTime);

                    obj_DA_Info.InTime = InTime;
                    obj_DA_Info.OutTime = OutTime;

                    // With no in swipe found but an out-type swipe in InTime2, that swipe is saved
                    // as the out time so the single swipe still shows.
                    if ((InTime == new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0)) && (OutTime == new DateTime(mDate.Year, mDate.Month, mDate.Day, 0, 0, 0)) && InTime2 != null)
                    {
                        obj_DA_Info.OutTime = InTime2;
                    }

                    obj_DA_Info.TotHrs = (decimal)MTotHrs;
                    obj_DA_Info.LateHrs = (decimal)MLateHrs;
                    obj_DA_Info.EarlyHrs = (decimal)MEarlyHrs;
                    obj_DA_Info.ExtraHrs = (decimal)MExtraHrs;
                    obj_DA_Info.OtHrs = (decimal)mOT;
                    obj_DA_Info.EffectiveHrs = (decimal)mEffectiveHrs;
                    obj_DA_Info.DAType1 = mType1;
                    obj_DA_Info.Portion = (decimal)mDoubleType1;
                    obj_DA_Info.DAType2 = mType2;

                    // The combined remarks are cut to 50 characters before saving.
                    if ((mAttenRemarks + " " + mRemarks).Length > 50)
                    {
                        obj_DA_Info.Remarks = (mAttenRemarks + " " + mRemarks).Substring(0, 50);
                    }
                    else
                    {
                        obj_DA_Info.Remarks = mAttenRemarks + " " + mRemarks;
                    }
                    obj_DA_Info.LateMark = (decimal)mLateMark;
                    obj_DA_Info.InLateMark = (decimal)mInLateMark;
                    obj_DA_Info.OutLateMark = (decimal)mOutLateMark;
                    obj_DA_Info.gr_code = "";
                    obj_DA_Info.br_code = "";
                    obj_DA_Info.dept = "";
                    obj_DA_Info.CardPunch = chkCardPunch;
                    obj_DA_Info.InOTApprov = mInOtApprov;
                    obj_DA_Info.OutOTApprov = mOutOtApprov;
                    obj_DA_Info.nOtHrs = (decimal)mnOT;
                    obj_DA_Info.UploadId = 0;
                    obj_DA_Info.UDAType1 = mUserAttenType1;
                    obj_DA_Info.UDAType2 = mUserAttenType2;
                    obj_DA_Info.IsWO = isWO;
                    obj_DA_Info.IsPH = isPH;
                    obj_DA_Info.ISSwipe = isSwipe;
                    obj_DA_Info.IsLeave = (byte)(mIsLeave ? 1 : 0);

                    // Leave types are saved as the old types, so later re-processing can see which
                    // leave the day had.
                    obj_DA_Info.OldDaType1 = mLeaveType1;
                    obj_DA_Info.OldDaType2 = mLeaveType2;
                    obj_DA_Info.emp_code = mEmpCode;
                    obj_DA_Info.Dt = mDate;
                    obj_DA_Info.CompMinHrs = mCompMinHrs;
                    obj_DA_Info.Co_plus_credit = Convert.ToDecimal(mCoPlusCredit);
                    // Saves the row; SaveDailyAtten's error state is copied to this object's
                    // errorMsg and ex.
                    obj_DA_Info.SaveDailyAtten(true);

                    errorMsg = obj_DA_Info.errorMsg;
                    if (obj_DA_Info.ex != null)
                    {
                        ex = obj_DA_Info.ex;
                    }

                    // Applies the additional rules of the shift setup to the saved day.
                    try
                    {
                        if (shiftId != 0)
                        {
                            // Extra shift rules are UPDATE templates. $UPDATEVAL$ and $WHERECOND$
                            // come from each rule row, and SHIFT_LUNCH, SHIFT_DINNER and SHIFT_TEA
                            // are replaced with the shift's break minutes. Only unlocked rows are
                            // changed, and rows missing either part are skipped.
                            DataTable DT = objShifts.GetShiftAdditionalRules(shiftId, true);

                            if (DT != null)
                            {
                                if (DT.Rows.Count > 0)
                                {
                                    Dictionary<string, string> colDic = new Dictionary<string, string>();
                                    colDic.Add("SHIFT_LUNCH", Convert.ToString(Conversion.Val(objShifts.LunchBreakTime + "")));
                                    colDic.Add("SHIFT_DINNER", Convert.ToString(Conversion.Val(objShifts.DinnerBreakTime + "")));
                                    colDic.Add("SHIFT_TEA", Convert.ToString(Conversion.Val(objShifts.TeaBreakTime + "")));

                                    StringBuilder sb1 = new StringBuilder();
                                    sb1.Append(" UPDATE DailyAtten SET $UPDATEVAL$ , Remarks = '[Additional Rule]' ");
                                    sb1.Append(" WHERE (DayLock = 0 AND emp_code = ? AND Dt = ?) ");
                                    sb1.Append(" AND ($WHERECOND$) ");

                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer)).Value = mEmpCode;
                                    mCmd1.Parameters.Add(new OleDbParameter("@Dt", OleDbType.Date)).Value = mDate;

                                    StringBuilder sb3 = new StringBuilder();

                                    for (int ruleIndex = 0; ruleIndex < DT.Rows.Count; ruleIndex++)
                                    {
                                        if (Convert.ToString(DT.Rows[ruleIndex]["UpdateValues"] + "").Trim() != string.Empty && Convert.ToString(DT.Rows[ruleIndex]["CondValues"] + "").Trim() != string.Empty)
                                        {
                                            sb3.Clear();
                                            sb3.Append(sb1.ToString());
                                            sb3.Replace("$UPDATEVAL$", Convert.ToString(DT.Rows[ruleIndex]["UpdateValues"] + ""));
                                            sb3.Replace("$WHERECOND$", Convert.ToString(DT.Rows[ruleIndex]["CondValues"] + ""));

                                            if (colDic.Count > 0)
                                            {
                                                // Every token is replaced in the whole statement, so
                                                // the break values apply in both the SET and WHERE
                                                // parts.
                                                foreach (var KeyValue1 in colDic)
                                                {
                                                    sb3.Replace(KeyValue1.Key, KeyValue1.Value);
                                                }
                                            }

                                            mCmd1.CommandText = sb3.ToString();

                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Swipes in the window that no date has claimed get SwipeDt set to this date,
                    // so later runs for other dates skip them. The bounds here are strict, unlike
                    // the inclusive bounds of the swipe queries.
                    if (chkCardPunch > 0)  // Mark swipes as processed
                    {
                        sb.Clear();
                        sb.Append(" Update attendence Set SwipeDt = ? ");
                        sb.Append(" where entryDatetime > ? and entryDatetime < ? and emp_code=? ");
                        sb.Append(" and Swipedt is null ");

                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add(new OleDbParameter("@SwipeDt", OleDbType.DBDate));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime1", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@entryDatetime2", OleDbType.DBTimeStamp));
                        mCmd1.Parameters.Add(new OleDbParameter("@mEmpCode", OleDbType.Integer));

                        mCmd1.Parameters["@SwipeDt"].Value = mDate.Date;
                        mCmd1.Parameters["@entryDatetime1"].Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Year, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Month, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Day, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Hour, objShifts.NShiftCutOff.AddMinutes(mCalcEffectiveTotHrs).Minute, 0).AddMinutes(1);
                        mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
            }
            catch (OleDbException Err)
            {
                // On a database error, a row created by this call is deleted if unlocked; a row
                // that existed before the call is left as it was.
                ex = Err;
                mCmd1.CommandText = "Delete from DailyAtten Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add(new OleDbParameter("@emp_code", OleDbType.Integer));
                mCmd1.Parameters.Add(new OleDbParameter("@Dt", OleDbType.DBDate));
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = mDate;
                if (!mUpdatedAtten) objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // The message names the employee's EmpTCode and the date, which by now may have
                // been moved by the cutoff rules.
                errorMsg = "Error can not add record to destination.[Daily Summary]" + System.Environment.NewLine + "Emp Code : " + mEmpInfo.EmpTCode + " For Date :" + mDate.ToString() + System.Environment.NewLine;
                errorMsg = errorMsg + "Message : " + Err.Message;
            }
            catch (Exception eErr)
            {
                // Other errors only record the exception and message; no cleanup is attempted.
                ex = eErr;
                errorMsg = "Error can not add record to destination.[Daily Summary]" + System.Environment.NewLine + "Emp Code : " + mEmpInfo.EmpTCode + " For Date :" + mDate.ToString() + System.Environment.NewLine;
                errorMsg = errorMsg + "Message : " + eErr.Message;
            }
            finally
            {
                // Either reader can still be open when an error breaks out mid-query; both are
                // closed here.
                if (Mrdr != null)
                {
                    if (!Mrdr.IsClosed) Mrdr.Close();
                }
                if (objDataReader != null)
                {
                    if (!objDataReader.IsClosed) objDataReader.Close();
                }
            }
        }
    }
}
