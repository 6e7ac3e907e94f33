/*
 * Rebuilds and saves one employee's daily attendance summary for a date from shift assignments,
 * swipes, approved leave, weekly offs and holidays. The shift is picked from the assignments in
 * force on the previous, current and next day, and a live swipe near the shift cut-off can move
 * the calculation to a neighbouring date. Leave rows set provisional half-day types. The first In
 * and last Out swipe inside a window ending at the cut-off give the hours. Later stages override
 * the types for weekly offs, holidays, the sandwich rule and CO+. Errors go to errorMsg and ex
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using WebConnection;
using TorriTix;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Recomputes the DailyAtten row for mEmpCode on mDate, or on the day before or after when
        /// a live swipe falls across the shift cut-off. CurrentEntryTime drives everything
        /// swipe-related. When it is null, and the missing-swipe setting does not fill it, no
        /// swipes are read, hours stay zero, and only leave, weekly off and holiday rules set the
        /// day type. Passing pobjEmpInfo and pobjUserSetup skips reloading them. doNotUpdadteShift
        /// keeps today's shift and the date fixed. Nothing is returned: results go to the database
        /// and to errorMsg and ex.
        /// </summary>
        public void UpdateDailyAttendance2015_current(int mEmpCode, DateTime mDate, string InOut
            , DateTime? CurrentEntryTime = null, BridaFen.EmpInfo pobjEmpInfo = null, HRUserSetup.PayslipUserSetUp pobjUserSetup = null,
            bool doNotUpdadteShift = false)
        {
            // Two readers let a second query run while a first result is still in use. The finally
            // block at the end closes whichever one an exception leaves open.
            DbDataReader mDataReader = null;
            DbDataReader mDataReader1 = null;
            // Hour figures exist twice: as TimeSpan values for arithmetic and as doubles from
            // TimeSpanToDouble for comparing and saving. Later steps split these doubles at the
            // decimal point into hours and minutes. The compensation step moves a time back by the
            // digits after the point as minutes, and the round-off step compares them with 60. So
            // the fraction is handled as minutes, not as a decimal part of an hour.
            double TotHrs = 0, extraHrs = 0, LateHrs = 0, EarlyHrs = 0, ShiftHrs = 0, tEffective = 0;
            TimeSpan tHrsTS = new TimeSpan();
            TimeSpan extraHrsTS = new TimeSpan();
            TimeSpan LateHrsTS = new TimeSpan();
            TimeSpan EarlyHrsTS = new TimeSpan();
            TimeSpan ShiftHrsTS = new TimeSpan();
            TimeSpan EffectiveHrsTS = new TimeSpan();
            // tMark is the late mark saved for the day. It is split into the part caused by
            // arriving (tstntInLateMark) and the part caused by leaving (tstntOutLateMark), so
            // either part can be removed when its half turns into a non-worked type. tHrs2 becomes
            // the saved Portion: 1 when one type covers the day, 0.5 when each half has its own
            // type. InOutOTHrs is saved as OtHrs and InOutOTHrs2 as nOtHrs.
            double tMark = 0, reqLMark = 0, tstntInLateMark = 0, tstntOutLateMark = 0, tHrs2 = 0, InOutOTHrs = 0, InOutOTHrs2 = 0;
            // InTime and OutTime hold the chosen swipes, or approved regularised times. When no
            // swipe is found they end up as midnight of mdate. Later checks compare against that
            // midnight value to recognise a day without swipes.
            DateTime? InTime = null;
            DateTime? OutTime = null;
            // OutTimeNoIn keeps an Out swipe found when there was no In swipe. It is saved as the
            // Out time only when both In and Out ended up as the midnight placeholder, so it never
            // feeds the hour calculation.
            DateTime? OutTimeNoIn = null;
            // InTime2 and OutTime2 keep the raw swipe times whenever an approved regularisation
            // replaces them. With KeepOgInOutReg set, these raw values are saved instead of the
            // approved ones.
            DateTime? InTime2 = null;
            DateTime? OutTime2 = null;
            DateTime InTime1, OutTime1;
            // AutoInAppType1 and AutoInAppType2 carry the internal type code (SpineType) of the
            // first and second half. AutoAtteType1 and AutoAtteType2 carry the matching
            // user-facing label read from the attendance-type view. A second half of "---" marks
            // one type spanning the whole day. InOutOTHrsApp and InOutOTHrsApp2 are saved as the
            // in and out OT approval flags.
            string AutoInAppType1 = "", AutoInAppType2 = "", holidays = "", AutoAtteType1 = "", AutoAtteType2 = "", InOutOTHrsApp = "N", InOutOTHrsApp2 = "N";
            bool flgWO = false, flgPH = false;
            int rowSrNo = 0, mCounter = 0;
            // mCardPunch is the number of swipes the employee needs. The classification compares
            // it with mCounter, the number actually found, and reports "Swipes missing" when fewer
            // were found. The value 2 applies when the employee record has no CardPunch. The
            // values 0 and 1 have their own branches throughout.
            short mCardPunch = 2;
            BridaFen.EmpInfo objEmpInfo = pobjEmpInfo;
            HRUserSetup.PayslipUserSetUp objUserSetup = pobjUserSetup;
            // j stays 0 while the shift is chosen, so only the first ShiftTrans row matching each
            // date is used. The cancellation loop later reuses j as its counter.
            int j = 0;
            DataSet mDataSet = new DataSet();
            sb = new System.Text.StringBuilder();
            // NotAssignedShiftId ends up as the shift this day is calculated with, and is saved as
            // ShiftId. ShiftId, SaturdayShift and SundayShift hold the shift assigned for mDate,
            // for the following day and for the previous day.
            int NotAssignedShiftId = 0, ShiftId = 0, SaturdayShift = 0, SundayShift = 0;
            // mdate starts as the requested date but moves one day back or forward when a live
            // swipe belongs to a neighbouring day's shift. Every query and the saved row use
            // mdate. The shift-level weekly-off query still uses mDate.
            DateTime mdate = mDate;
            // Start of the pay month containing mDate. The month-to-date grace, late-mark and CO+
            // queries count earlier rows from this date up to the day before mdate.
            DateTime monthStartDt = new DateTime();
            // True when CallFill found data for mdate. It gates approval handling, swipe removal
            // on leave days and the sandwich rule. It also decides whether a database error
            // deletes the day's row.
            bool flgFound = false;
            // Month-to-date grace already used by earlier days. mnth_LateHrs2 and
            // mnth_LateHrs_Inst1 cover arriving late; mnth_LateHrs and mnth_LateHrs_Inst cover
            // leaving early. LateHrs2 holds one earlier day's minutes while they are summed.
            double mnth_LateHrs2 = 0, mnth_LateHrs_Inst1 = 0, mnth_LateHrs = 0, mnth_LateHrs_Inst = 0, LateHrs2 = 0;
            // LateMins and EarlyMins are the late and early minutes left after grace, and they are
            // the inputs to the late mark. savedTotHrs keeps the total from before the monthly
            // grace top-up.
            double LateMins = 0, EarlyMins = 0, savedTotHrs = 0;
            int tempRefTransNo = 0;
            // flgRefLeave means a cancelled application was replaced by an approved referencing
            // row covering the day. flgOnL means the employee is on leave, which stops several
            // swipe rules from overwriting the leave types.
            bool flgRefLeave = false, flgLockDay = false, flgOnL = false;
            // Saved as IsWO, IsPH and ISSwipe. boolWO and boolPH also gate the OD-to-WOP/PHP and
            // CO+ conversions near the end.
            byte boolWO = 0, boolPH = 0, boolISSwipe = 0;
            // Leave-derived types for the first and second half. Inside the leave loop they still
            // hold the previous leave row's result, so an earlier OD row shapes how a later row
            // fills the other half. After the loop they are used to put leave back over ABS when
            // swipes exist. They are saved as OldDaType1 and OldDaType2.
            string swipDAType = "", swipDPType = "";
            // Portion implied by the leave rows: 1 for a full day, 0.5 for a half day, taken
            // before any SL scaling. The weekly-off, holiday and final steps compare it with 1 and
            // 0.5 to tell whether leave covers one half or the whole day.
            double tportion = 0;
            bool flgOSM = false, flgLate = false;
            // Negative minute offset from NShiftCutOff to the start of the day's swipe window. It
            // stays 0 unless a swipe path computes it.
            double temp1 = 0;
            // Compensatory-off credit earned on this day from month-to-date OT. It is saved as
            // Co_plus_credit.
            double empCOPlus = 0;
            // Set when an alternate-day shift was picked for any of the three days. It only
            // changes the wording of the error when no shift resolves.
            bool flgAltShift = false;
            // Class member reset on every call. The leave loop sets it from SLMode for SL leave,
            // and the value "2" triggers the AF2 and Portion updates after the row is saved.
            SlHlafPayMode = "";
            // Cut-off times of today's and yesterday's shifts. They are loaded only when a live
            // swipe must choose between differing shifts.
            DateTime CrNShiftCutOff = new DateTime();
            DateTime PrevNShiftCutOff = new DateTime();
            // "NON" means no sandwich case. Only a different value returned by CheckForAbsent or
            // CheckForAbsent_new lets the sandwich step change the day type.
            string Sandwich = "NON";
            string strExcludeWOPH = "";
            // Three remark sources are joined with "|" before saving. The last classification step
            // that sets strRemarksAtten wins. strRemarksLeave comes from the last leave row read,
            // or the cancellation text. strRemarksSwipe comes from the Out swipe when there is
            // one, else from the In swipe.
            string strRemarksAtten = "";
            string strRemarksLeave = "";
            string strRemarksSwipe = "";
            string fnRemarks = "";
            // Working values for one leave row. InOutAppType1 is the row's AppType after
            // normalisation. InOutAppType2 is the label looked up for a cancellation outcome.
            string InOutAppType1 = "", InOutAppType2 = "";

            try
            {
                // Any exception from here is turned into errorMsg and ex by the two catches at the
                // end and is not rethrown. This includes the deliberate "Shift is not assigned"
                // throw and a failed type lookup.
                try
                {
                    // Settings and employee data are loaded only when the caller did not supply
                    // them. A caller processing many days can pass one loaded instance of each for
                    // all of them.
                    if (objUserSetup == null)
                    {
                        objUserSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                        objUserSetup.getAttendanceSetting();
                        objUserSetup.GetAttenSett();
                    }
                    if (objEmpInfo == null)
                    {
                        objEmpInfo = new BridaFen.EmpInfo(mProvider);
                        objEmpInfo.CallFill_EmpInfo(mEmpCode);
                    }
                    if (!doPartialRecalc || objAttendanceRecalculate == null)
                    {
                        if (mEmpCode != 0 && CurrentEntryTime != null && Microsoft.VisualBasic.Conversion.Val(objEmpInfo.EmpAssignAutoShift + "") == 1)
                        {
                            if (Convert.ToString(objUserSetup.AsignAutoSiftforIZFlag ?? "").Trim() == "Y")
                            {
                                if (Convert.ToString(InOut ?? "").Trim().ToUpper() == "I" || Convert.ToString(InOut ?? "").Trim().ToUpper() == "Z")
                                {
                                    AssignAutoShift(mEmpCode, Convert.ToDateTime(CurrentEntryTime), objUserSetup.AltSwipeDate);
                                }
                            }
                            else
                            {
                                AssignAutoShift(mEmpCode, Convert.ToDateTime(CurrentEntryTime), objUserSetup.AltSwipeDate);
                            }
                        }
                    }
                    sb = new System.Text.StringBuilder();
                    // CardPunch replaces the default of 2 only when the employee record has a
                    // value.
                    if (objEmpInfo.CardPunch.HasValue == true)
                    {
                        mCardPunch = Convert.ToInt16(objEmpInfo.CardPunch);
                    }
                    // Weekly-off codes for the employee as a comma-separated list. The weekly-off
                    // step wraps the list in commas and searches it for codes built from the
                    // weekday.
                    holidays = objEmpInfo.wklyoff;
                    Shifts objShift = new Shifts(mProvider);
                    DailyAttenInfo objDailyAttenInfo = new DailyAttenInfo(mProvider);
                    sb.Remove(0, sb.Length);
                    //check dated for monthstart date
                    sb.Append(" select DTFrom from month where DTFrom<=? and DTto>=? ");
                    // Commands use positional ? placeholders, so parameters must be added in the
                    // same order as the placeholders; the names are only labels. Here both
                    // placeholders get mDate, which selects the month row whose DTFrom..DTto range
                    // contains it.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = mDate;
                    mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = mDate;
                    mCmd1.CommandText = sb.ToString();
                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // Without a matching month row, the first day of the calendar month is used.
                    // If several rows match, the last one read wins.
                    if (mDataReader1.HasRows)
                    {
                        while (mDataReader1.Read())
                        {
                            if (mDataReader1["DTFrom"] != DBNull.Value)
                            {
                                monthStartDt = Convert.ToDateTime(mDataReader1["DTFrom"]);
                            }
                        }
                    }
                    else
                    {
                        monthStartDt = new DateTime(mDate.Year, mDate.Month, 1);
                    }
                    mDataReader1.Close();
                    sb.Clear();
                    // Reads every shift transaction of the employee dated up to the day after
                    // mDate. This makes the next day's assignment available when choosing between
                    // neighbouring shifts.
                    sb.Append(" Select TransId,ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? and dt <= ? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = mEmpCode;
                    mCmd1.Parameters.Add("@dt_today", OleDbType.DBDate).Value = mDate.AddDays(1);
                    mCmd1.CommandText = sb.ToString();
                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    // The attendance-type table behind dv maps each internal SpineType to its
                    // UserAttenType label. Every later lookup sets RowFilter and reads dv[0],
                    // which assumes a matching row exists. A SpineType with no row makes dv[0]
                    // throw. The generic catch then reports the error, and the day's row is not
                    // written.
                    DataSet atClone = new DataSet();
                    DataView dv = new DataView();
                    atClone = FillAttenType(true);
                    if (atClone != null)
                    {
                        dv.Table = atClone.Tables[0];
                    }
                    sb.Clear();
                    // Prepared query returning the Shifts row behind one shift transaction. The
                    // TransId value is filled in just before each execution during shift
                    // selection.
                    sb.Append(" SELECT  Shifts.*   ");
                    sb.Append(" FROM Shifts, ShiftTrans ");
                    sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                    sb.Append(" AND ShiftTrans.TransId = ? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@TransId", OleDbType.Integer);
                    mCmd1.CommandText = sb.ToString();
                    object obj = null;
                    DateTime CrInTime = new DateTime();
                    DateTime PrevInTime = new DateTime();
                    DateTime CrOutTime = new DateTime();
                    DateTime PrevOutTime = new DateTime();
                    // The ShiftTrans rows in force yesterday (0), today (1) and tomorrow (2). Each
                    // array stays null when no transaction is in force on that day.
                    DataRow[] drShiftTrans1 = null, drShiftTrans0 = null, drShiftTrans2 = null;
                    // Compute finds the latest transaction date on or before mDate, which is the
                    // assignment in force today; Select then fetches the rows with exactly that
                    // date. DataTable expressions need dates as #MM/dd/yyyy# literals, hence the
                    // invariant-culture format. When no row qualifies, Compute returns DBNull and
                    // the array stays null.
                    obj = mDataSet.Tables[0].Compute("max(dt)", "dt <=#" + mDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (obj != DBNull.Value)
                    {
                        drShiftTrans1 = mDataSet.Tables[0].Select("dt=#" + Convert.ToDateTime(obj).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }
                    // The same lookup for the day before mDate gives the assignment in force
                    // yesterday.
                    obj = mDataSet.Tables[0].Compute("max(dt)", "dt <=#" + mDate.AddDays(-1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (obj != DBNull.Value)
                    {
                        drShiftTrans0 = mDataSet.Tables[0].Select("dt=#" + Convert.ToDateTime(obj).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }
                    // When nothing is in force yesterday but a transaction starts exactly on
                    // mDate, yesterday borrows today's rows. This way the employee's first
                    // assigned day still has all three arrays and reaches the calculation.
                    if (mDataSet.Tables[0].Rows.Count >= 1 && drShiftTrans0 == null)
                    {
                        for (int i = 0; i < mDataSet.Tables[0].Rows.Count; i++)
                        {
                            if (mDate == Convert.ToDateTime(mDataSet.Tables[0].Rows[i]["dt"]))
                            {
                                if (drShiftTrans1 != null)
                                {
                                    if (drShiftTrans0 == null)
                                    {
                                        drShiftTrans0 = drShiftTrans1;
                                    }
                                }
                            }
                        }
                    }
                    // The same lookup for the day after mDate. The ShiftTrans query above already
                    // fetched rows up to that day.
                    obj = mDataSet.Tables[0].Compute("max(dt)", "dt <=#" + mDate.AddDays(1).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    if (obj != DBNull.Value)
                    {
                        drShiftTrans2 = mDataSet.Tables[0].Select("dt=#" + Convert.ToDateTime(obj).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#");
                    }
                    // The leave and swipe calculation runs only when assignments exist for
                    // yesterday, today and tomorrow. Otherwise control skips to the second shift
                    // check below. For a live swipe that check throws, because NotAssignedShiftId
                    // is still 0.
                    if (drShiftTrans1 != null && drShiftTrans0 != null && drShiftTrans2 != null)
                    {
                        // AltShiftDays holds weekday numbers (Sunday = 1) on which SaturdayShiftId
                        // replaces ShiftId. Wrapping both sides in commas makes the match exact.
                        // Example: AltShiftDays "1,7" on a Saturday gives ",1,7,", which contains
                        // ",7,", so today uses SaturdayShiftId. A value of "17" would not match
                        // ",7,".
                        if (("," + Convert.ToString(drShiftTrans1[j]["AltShiftDays"]) + ",").Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + ","))
                        {
                            flgAltShift = true;
                            ShiftId = Convert.ToInt32(drShiftTrans1[j]["SaturdayShiftId"]);
                        }
                        else
                        {
                            ShiftId = Convert.ToInt32(drShiftTrans1[j]["ShiftId"]);
                        }
                        // Tomorrow's and yesterday's shifts are chosen with the same AltShiftDays
                        // list from today's row, tested against those days' weekday numbers. The
                        // shift ids are read from tomorrow's and yesterday's rows.
                        if (("," + Convert.ToString(drShiftTrans1[j]["AltShiftDays"]) + ",").Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mDate.AddDays(1), Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + ","))
                        {
                            flgAltShift = true;
                            SaturdayShift = Convert.ToInt32(drShiftTrans2[j]["SaturdayShiftId"]);
                        }
                        else
                        {
                            SaturdayShift = Convert.ToInt32(drShiftTrans2[j]["ShiftId"]);
                        }
                        if (("," + Convert.ToString(drShiftTrans1[j]["AltShiftDays"]) + ",").Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mDate.AddDays(-1), Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + ","))
                        {
                            flgAltShift = true;
                            SundayShift = Convert.ToInt32(drShiftTrans0[j]["SaturdayShiftId"]);
                        }
                        else
                        {
                            SundayShift = Convert.ToInt32(drShiftTrans0[j]["ShiftId"]);
                        }
                        // When all three days share one shift there is nothing to resolve, and
                        // that shift is used.
                        if (ShiftId == SundayShift && ShiftId == SaturdayShift)
                        {
                            NotAssignedShiftId = ShiftId;
                        }
                        else
                        {
                            // Only a live swipe with shift updates allowed chooses among differing
                            // neighbouring shifts. A recalculation without a swipe, or a call with
                            // doNotUpdadteShift, always uses today's shift.
                            if (CurrentEntryTime != null && doNotUpdadteShift == false)
                            {
                                // Yesterday's shift differs from today's, so both shifts' cut-off,
                                // In and Out times are loaded through the prepared query. If a
                                // query returns no row, the values keep their default of midnight,
                                // so their TimeOfDay is zero.
                                if (ShiftId != SundayShift)
                                {
                                    // The previous day's transaction is read first, then today's,
                                    // each by its TransId. The reader is closed before the command
                                    // is executed again.
                                    mCmd1.Parameters["@TransId"].Value = Convert.ToInt32(drShiftTrans0[j]["TransId"]);
                                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (mDataReader1.HasRows)
                                    {
                                        mDataReader1.Read();
                                        PrevNShiftCutOff = Convert.ToDateTime(mDataReader1["NShiftCutOff"]);
                                        PrevInTime = Convert.ToDateTime(mDataReader1["InTime"]);
                                        PrevOutTime = Convert.ToDateTime(mDataReader1["OutTime"]);
                                    }
                                    mDataReader1.Close();
                                    mCmd1.Parameters["@TransId"].Value = Convert.ToInt32(drShiftTrans1[j]["TransId"]);
                                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (mDataReader1.HasRows)
                                    {
                                        mDataReader1.Read();
                                        CrNShiftCutOff = Convert.ToDateTime(mDataReader1["NShiftCutOff"]);
                                        CrInTime = Convert.ToDateTime(mDataReader1["InTime"]);
                                        CrOutTime = Convert.ToDateTime(mDataReader1["OutTime"]);
                                    }
                                    mDataReader1.Close();
                                    // The earlier of the two cut-off times decides, measured
                                    // against the In time of the shift that owns it. A swipe at or
                                    // before that cut-off, for a shift whose In is after the
                                    // cut-off, goes to yesterday's shift. A swipe after the
                                    // cut-off, for a shift starting before it, goes to tomorrow's
                                    // shift. Anything else keeps today's. Example: today In 22:00
                                    // with cut-off 06:00, yesterday cut-off 08:00; a swipe at
                                    // 05:30 picks yesterday's shift.
                                    if (CrNShiftCutOff.TimeOfDay < PrevNShiftCutOff.TimeOfDay)
                                    {
                                        if ((Convert.ToDateTime(CurrentEntryTime)).TimeOfDay <= CrNShiftCutOff.TimeOfDay && CrInTime.TimeOfDay > CrNShiftCutOff.TimeOfDay)
                                        {
                                            NotAssignedShiftId = SundayShift;
                                        }
                                        else if ((Convert.ToDateTime(CurrentEntryTime)).TimeOfDay > CrNShiftCutOff.TimeOfDay && CrInTime.TimeOfDay < CrNShiftCutOff.TimeOfDay)
                                        {
                                            NotAssignedShiftId = SaturdayShift;
                                        }
                                        else
                                        {
                                            NotAssignedShiftId = ShiftId;
                                        }
                                    }
                                    else
                                    {
                                        // The same decision, using yesterday's cut-off and In
                                        // time, when yesterday's cut-off is the earlier one or
                                        // both are equal.
                                        if ((Convert.ToDateTime(CurrentEntryTime)).TimeOfDay <= PrevNShiftCutOff.TimeOfDay && PrevInTime.TimeOfDay > PrevNShiftCutOff.TimeOfDay)
                                        {
                                            NotAssignedShiftId = SundayShift;
                                        }
                                        else if ((Convert.ToDateTime(CurrentEntryTime)).TimeOfDay > PrevNShiftCutOff.TimeOfDay && PrevInTime.TimeOfDay < PrevNShiftCutOff.TimeOfDay)
                                        {
                                            NotAssignedShiftId = SaturdayShift;
                                        }
                                        else
                                        {
                                            NotAssignedShiftId = ShiftId;
                                        }
                                    }
                                }
                                else if (ShiftId == SundayShift)
                                {
                                    // Yesterday matches today and only tomorrow differs, so
                                    // today's shift is used without any cut-off test.
                                    NotAssignedShiftId = ShiftId;
                                }
                            }
                            else
                            {
                                // Without a live swipe, or with doNotUpdadteShift, today's shift
                                // is used even when the neighbours differ.
                                NotAssignedShiftId = ShiftId;
                            }
                        }
                        // Partial recalculation always uses the shift recorded in
                        // objAttendanceRecalculate, overriding the choice above.
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                            NotAssignedShiftId = objAttendanceRecalculate.ShiftId;
                        }
                        // A live swipe with no resolved shift stops the calculation here. The
                        // generic catch prefixes the message with the employee code and date.
                        if (CurrentEntryTime != null && NotAssignedShiftId == 0)
                        {
                            if (flgAltShift == true)
                            {
                                errorMsg = "Alternate Shift is not assigned";
                            }
                            else
                            {
                                errorMsg = "Shift is not assigned";
                            }
                            throw new Exception(errorMsg);
                        }
                        // Loads the chosen shift's settings and times for mdate. Its InTime,
                        // OutTime and NShiftCutOff are later used as full date-times bounding the
                        // swipe window, so they must belong to the date actually being calculated.
                        // That is why the shift is reloaded whenever mdate moves.
                        objShift.CallFillShifts(NotAssignedShiftId, mdate, false);
                        if (CurrentEntryTime != null && doNotUpdadteShift == false)
                        {
                            // A live swipe can belong to a neighbouring date. At or before the
                            // cut-off of a shift whose In is after the cut-off, it counts for the
                            // previous day: shift 22:00-06:00, cut-off 08:00, swipe 05:55 moves
                            // mdate back one day. After the cut-off of a day shift whose Out is
                            // before the cut-off, it counts for the next day: shift 09:00-17:00,
                            // cut-off 19:00, swipe 20:30 moves mdate forward.
                            if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay <= objShift.NShiftCutOff.TimeOfDay &&
                                    objShift.InTime.TimeOfDay > objShift.NShiftCutOff.TimeOfDay)
                            {
                                mdate = mDate.AddDays(-1);
                                objShift.CallFillShifts(NotAssignedShiftId, mdate, false);
                            }
                            else if (Convert.ToDateTime(CurrentEntryTime).TimeOfDay > objShift.NShiftCutOff.TimeOfDay &&
                                         objShift.OutTime.TimeOfDay < objShift.NShiftCutOff.TimeOfDay && objShift.InTime.TimeOfDay < objShift.OutTime.TimeOfDay)
                            {
                                mdate = mDate.AddDays(1);
                                objShift.CallFillShifts(NotAssignedShiftId, mdate, false);
                            }
                        }
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                        }
                        else
                        {
                            // This step is skipped in partial recalculation. With
                            // ConsiderLowercutoff "Y", the next day's shift is loaded for the same
                            // mdate. If its cut-off is earlier, it replaces this shift's cut-off,
                            // so today's swipe window ends no later than the next day's cut-off.
                            if (objUserSetup.ConsiderLowercutoff == "Y")
                            {
                                Shifts objShifts1 = new Shifts(mProvider);
                                if (SaturdayShift != ShiftId)
                                    objShifts1.CallFillShifts(SaturdayShift, mdate, true);
                                else
                                    objShifts1.CallFillShifts(SaturdayShift, mdate, false);

                                // The comparison uses full date-times, so the earlier cut-off
                                // moment wins.
                                if (objShift.NShiftCutOff > objShifts1.NShiftCutOff)
                                {
                                    objShift.NShiftCutOff = objShifts1.NShiftCutOff;
                                }
                            }
                        }

                        if (Convert.ToString(objUserSetup.CheckMissingSwipeRecalculate ?? "") == "Y" && CurrentEntryTime == null && objShift.ShiftId > 0)
                        {
                            // temp1 is a negative minute offset: one day (1440 minutes) plus
                            // CutOffRollOverTime before NShiftCutOff. Example: cut-off 06:00 on
                            // day D+1 with CutOffRollOverTime 0 gives a start of 06:00 on day D;
                            // with 60 it gives 05:00 on day D.
                            temp1 = (objShift.CutOffRollOverTime + 1440) * -1;
                            sb.Clear();
                            sb.Append(" select Min(entryDatetime) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                            sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@in_out1", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@in_out2", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                            mCmd1.Parameters["@in_out1"].Value = "I";
                            mCmd1.Parameters["@in_out2"].Value = "Z";
                            // The window start is the cut-off moved by temp1, truncated to whole
                            // minutes and advanced by one minute. The end is the cut-off itself.
                            // With cut-off 06:00 on D+1 and roll-over 0, the window runs from
                            // 06:01 on D to 06:00 on D+1, so a swipe exactly at the previous day's
                            // cut-off is left to that day. Every swipe query and update below
                            // rebuilds this same window.
                            mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            // Only swipes that are not yet stamped with a date, or are stamped
                            // with mdate, are considered. The stamping step at the end keeps a
                            // swipe from counting for two days.
                            mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                            mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader.HasRows == true)
                            {
                                while (mDataReader.Read())
                                {
                                    if (mDataReader[0] != DBNull.Value)
                                    {
                                        CurrentEntryTime = Convert.ToDateTime(mDataReader[0]);
                                    }
                                }
                            }
                            mDataReader.Close();
                        }

                        //------Swap In - Out
                        try
                        {
                            // Swapping from the user setup overrides the shift's own value, and
                            // any value Convert.ToByte cannot convert becomes 0. Many branches
                            // below act only when Swapping is exactly 1.
                            objShift.Swapping = Convert.ToByte(objUserSetup.Swapping);
                        }
                        catch (Exception)
                        {
                            objShift.Swapping = 0;
                        }
                        InOutAppType1 = "";
                        InOutAppType2 = "";
                        // A second command is used for the nested cancellation query, so mCmd1's
                        // text and parameters are left alone while the leave reader is open.
                        OleDbCommand mCmd2 = null;
                        BraneBex.GetCommand(ref mCmd2);
                        sb.Clear();
                        // Selects approved (A) and cancelled (C) applications covering mdate,
                        // excluding rows that themselves reference another application. Rows are
                        // ordered first by the CASE value for LeaveType 'O' rows other than CO+,
                        // then by approval date and TransNo. Each row overwrites the types set by
                        // the previous one, so the last row read mostly decides the outcome.
                        sb.Append(" select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate, ");
                        sb.Append(" leaveTrans.AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, leaveType, ");
                        sb.Append(" AppStatus, RefTransNo, Remarks,slmode from LeaveTrans ");
                        sb.Append(" Where emp_code =? And ? >=FromDate and ? <= toDate ");
                        sb.Append(" And(AppStatus = 'A' or AppStatus = 'C') and RefTransNo is null ");
                        sb.Append(" ORDER BY Case When LeaveType = 'O' and AppType<> 'CO+' Then LeaveType end desc, ");
                        sb.Append(" ApprovedDate, leavetrans.TransNo asc  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer).Value = mEmpCode;
                        // Both bounds get mdate: the row's FromDate must be on or before it and
                        // its ToDate on or after it.
                        mCmd1.Parameters.Add("@fromDate", OleDbType.DBDate).Value = mdate;
                        mCmd1.Parameters.Add("@toDate", OleDbType.DBDate).Value = mdate;
                        mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDataReader.HasRows)
                        {
                            while (mDataReader.Read())
                            {
                                // Every covering row marks the day as leave. flgOnL is saved as
                                // IsLeave and is cleared again when a cancelled row has an
                                // approved replacement covering the day.
                                flgOnL = true;
                                InOutAppType1 = Convert.ToString(mDataReader["AppType"] + "");
                                strRemarksLeave = Convert.ToString(mDataReader["Remarks"] + "");
                                // An empty AppType is treated as OD, and CO as CO-, so the rest of
                                // the method sees only these codes.
                                if (InOutAppType1 == "")
                                {
                                    InOutAppType1 = "OD";
                                }
                                if (InOutAppType1 == "CO")
                                {
                                    InOutAppType1 = "CO-";
                                }

                                // On the first day of the range, Type1 and HalfType1 describe the
                                // day. "H" makes it a half day with portion 0.5: "F" fills the
                                // first-half slot and "S" the second-half slot. Any other Type1
                                // fills the first slot for the whole day with portion 1 and clears
                                // the second slot.
                                if (Convert.ToDateTime(mDataReader["fromdate"]) == mdate)
                                {
                                    if (Convert.ToString(mDataReader["Type1"] + "") == "H")
                                    {
                                        if (Convert.ToString(mDataReader["HalfType1"] + "") == "F")
                                        {
                                            AutoInAppType1 = InOutAppType1;
                                            AutoAtteType1 = Convert.ToString(mDataReader["UserAppType"] + "");
                                            // An OD recorded by an earlier row is kept in the
                                            // other half: a second-half OD stays there, and a
                                            // full-day OD (tportion 1) is carried into the second
                                            // half.
                                            if (swipDPType == "OD")
                                            {
                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = swipDPType;
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                            }
                                            if (swipDAType == "OD" && tportion == 1)
                                            {
                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = swipDAType;
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                            }
                                            flgOSM = true;
                                        }
                                        else if (Convert.ToString(mDataReader["HalfType1"] + "") == "S")
                                        {
                                            // Second-half leave. An OD left in the first half by
                                            // an earlier row is kept there.
                                            AutoInAppType2 = InOutAppType1;
                                            AutoAtteType2 = Convert.ToString(mDataReader["UserAppType"] + "");
                                            if (swipDAType == "OD")
                                            {
                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType1 = swipDAType;
                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                            }
                                            flgLate = true;
                                        }
                                        // tHrs2 here is the portion of this leave row. The
                                        // cancellation logic below reads it to tell whether the
                                        // cancelled application covered the full day.
                                        tHrs2 = 0.5;
                                    }
                                    else
                                    {
                                        AutoInAppType1 = InOutAppType1;
                                        AutoAtteType1 = Convert.ToString(mDataReader["UserAppType"] + "");
                                        tHrs2 = 1;
                                        AutoInAppType2 = "";
                                        AutoAtteType2 = "";
                                    }
                                }
                                else if (Convert.ToDateTime(mDataReader["todate"]) == mdate)
                                {
                                    // The last day of a multi-day range is resolved the same way
                                    // with the to-date fields Type2 and HalfType2.
                                    if (Convert.ToString(mDataReader["Type2"] + "") == "H")
                                    {
                                        if (Convert.ToString(mDataReader["HalfType2"] + "") == "F")
                                        {
                                            AutoInAppType1 = InOutAppType1;
                                            AutoAtteType1 = Convert.ToString(mDataReader["UserAppType"] + "");
                                            if (swipDPType == "OD")
                                            {
                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = swipDPType;
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                            }
                                            if (swipDAType == "OD" && tportion == 1)
                                            {
                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = swipDAType;
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                            }
                                            flgOSM = true;
                                        }
                                        else if (Convert.ToString(mDataReader["HalfType2"] + "") == "S")
                                        {
                                            AutoInAppType2 = InOutAppType1;
                                            AutoAtteType2 = Convert.ToString(mDataReader["UserAppType"] + "");
                                            if (swipDAType == "OD")
                                            {
                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType1 = swipDAType;
                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                            }
                                            flgLate = true;
                                        }
                                        tHrs2 = 0.5;
                                    }
                                    else
                                    {
                                        AutoInAppType1 = InOutAppType1;
                                        AutoAtteType1 = Convert.ToString(mDataReader["UserAppType"] + "");
                                        tHrs2 = 1;
                                        AutoInAppType2 = "";
                                        AutoAtteType2 = "";
                                    }
                                }
                                else
                                {
                                    // Days strictly inside the range are always full-day leave.
                                    AutoInAppType1 = InOutAppType1;
                                    AutoAtteType1 = Convert.ToString(mDataReader["UserAppType"] + "");
                                    tHrs2 = 1;
                                    AutoInAppType2 = "";
                                    AutoAtteType2 = "";
                                }
                                tempRefTransNo = 0;
                                flgRefLeave = false;
                                // For a cancelled application (AppStatus C), approved rows that
                                // reference it through RefTransNo and cover mdate are looked up.
                                // Such a row replaces the leave for this day: the employee is no
                                // longer on leave, and flgRefLeave marks the day for swipe
                                // restoration and cut-off handling.
                                if (Convert.ToString(mDataReader["AppStatus"]) == "C")
                                {
                                    // The TransNo of the cancelled row is the key that referencing
                                    // rows point to.
                                    tempRefTransNo = Convert.ToInt32(mDataReader["TransNo"]);
                                    sb.Clear();
                                    sb.Append(" Select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate, ");
                                    sb.Append(" leaveTrans.AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, leaveType, ");
                                    sb.Append(" AppStatus, remarks from LeaveTrans ");
                                    sb.Append(" Where emp_code =? And RefTransNo =? And leavetrans.AppStatus='A' ");
                                    // Referencing rows are read oldest approval first, so the most
                                    // recently approved replacement is applied last and wins.
                                    sb.Append(" order by ApprovedDate asc ");
                                    mCmd2.CommandText = sb.ToString();
                                    mCmd2.Parameters.Clear();
                                    mCmd2.Parameters.Add("@mEmpCode", OleDbType.Integer).Value = mEmpCode;
                                    mCmd2.Parameters.Add("@tempRefTransNo", OleDbType.Integer).Value = tempRefTransNo;
                                    // mDataSet is reused for the referencing rows; its ShiftTrans
                                    // rows are not read after this point.
                                    mDataSet.Clear();
                                    mDataSet = objDB.ExecDataSet(mCmd2.CommandText, mCmd2.Parameters);

                                    if (mDataSet.Tables[0].Rows.Count > 0)
                                    {
                                        for (j = 0; j < mDataSet.Tables[0].Rows.Count; j++)
                                        {
                                            // Only referencing rows whose range includes mdate
                                            // change the day.
                                            if (mdate >= Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["fromdate"]) &&
                                                    mdate <= Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["todate"]))
                                            {
                                                flgOnL = false;
                                                flgRefLeave = true;
                                                InOutAppType1 = Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "");
                                                // This remark replaces the cancelled application's
                                                // own remark.
                                                strRemarksLeave = "Leave OR OD cancelled";

                                                if (InOutAppType1 == "")
                                                {
                                                    InOutAppType1 = "OD";
                                                }
                                                if (InOutAppType1 == "CO")
                                                {
                                                    InOutAppType1 = "CO-";
                                                }
                                                // The replacing row's type decides what remains. OD
                                                // or CO+ leave nothing ("---"). For other types, a
                                                // recalculation without a live swipe sets past dates
                                                // to DP when no swipes are needed (mCardPunch 0) and
                                                // to ABS otherwise, and today or later to "---".
                                                // With a live swipe the slot is left blank, so the
                                                // swipe classification decides.
                                                if (InOutAppType1 == "OD" || InOutAppType1 == "CO+")
                                                {
                                                    InOutAppType1 = "---";
                                                }
                                                else
                                                {
                                                    if (CurrentEntryTime == null)
                                                    {
                                                        if (mdate >= Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["fromdate"]) &&
                                                    mdate <= Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["todate"]))
                                                        {
                                                            // Dates before today are settled as DP or ABS. Today
                                                            // and later dates stay "---" until swipes arrive.
                                                            if (mdate < DateTime.Now.Date)
                                                            {
                                                                if (mCardPunch == 0)
                                                                {
                                                                    InOutAppType1 = "DP";
                                                                }
                                                                else
                                                                {
                                                                    InOutAppType1 = "ABS";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                InOutAppType1 = "---";
                                                            }
                                                        }
                                                        // Looks up the user label for the outcome. "---" has
                                                        // no lookup and is copied as is.
                                                        if (InOutAppType1 != "---")
                                                        {
                                                            dv.RowFilter = "SpineType='" + InOutAppType1 + "'";
                                                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                            InOutAppType2 = dv[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            InOutAppType2 = "---";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        InOutAppType1 = "";
                                                    }
                                                }
                                                // Places the cancellation outcome in the correct
                                                // half. On the first day of the range, a half-day
                                                // type fills its half with the outcome, or keeps an
                                                // OD left by an earlier row. When the cancelled
                                                // application had covered the whole day, the other
                                                // half takes the replacing row's own type, or OD
                                                // when that type is blank.
                                                if (Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["fromdate"]) == mdate)
                                                {
                                                    if (Convert.ToString(mDataSet.Tables[0].Rows[j]["Type1"]) == "H")
                                                    {
                                                        if (Convert.ToString(mDataSet.Tables[0].Rows[j]["HalfType1"] + "") == "F")
                                                        {
                                                            if (swipDAType == "OD")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType1 = swipDAType;
                                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                AutoInAppType1 = InOutAppType1;
                                                                AutoAtteType1 = InOutAppType2;
                                                            }
                                                            // tHrs2 >= 1 here means the cancelled row was a full
                                                            // day. The half that was not cancelled takes the
                                                            // replacing row's AppType (OD if blank) with its
                                                            // UserAppType label.
                                                            if (tHrs2 >= 1)
                                                            {
                                                                if (Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "") == "")
                                                                {
                                                                    AutoInAppType2 = "OD";
                                                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                                }
                                                                else
                                                                {
                                                                    AutoInAppType2 = Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "");
                                                                    AutoAtteType2 = Convert.ToString(mDataSet.Tables[0].Rows[j]["UserAppType"] + "");
                                                                }
                                                            }
                                                        }
                                                        else if (Convert.ToString(mDataSet.Tables[0].Rows[j]["HalfType1"] + "") == "S")
                                                        {
                                                            // Second-half variant. An earlier second-half OD, or
                                                            // a full-day OD, is kept in the second slot;
                                                            // otherwise the outcome goes there. For a full-day
                                                            // original, the first half takes the replacing row's
                                                            // type.
                                                            if (swipDPType == "OD")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType2 = swipDPType;
                                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            else if (swipDAType == "OD" && tportion == 1)
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType2 = swipDAType;
                                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                AutoInAppType2 = InOutAppType1;
                                                                AutoAtteType2 = InOutAppType2;
                                                            }
                                                            if (tHrs2 >= 1)
                                                            {
                                                                if (Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "") == "")
                                                                {
                                                                    AutoInAppType1 = "OD";
                                                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                                }
                                                                else
                                                                {
                                                                    AutoInAppType1 = Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "");
                                                                    AutoAtteType1 = Convert.ToString(mDataSet.Tables[0].Rows[j]["UserAppType"] + "");
                                                                }
                                                            }
                                                        }
                                                        // A half day on the first day of the range always
                                                        // leaves portion 0.5, whichever half was set.
                                                        tHrs2 = 0.5;
                                                    }
                                                    else
                                                    {
                                                        // Full-day cancellation on the first day. If an
                                                        // earlier row left OD in either half, those OD
                                                        // halves are kept with that row's portion; otherwise
                                                        // the outcome fills the whole day with portion 1.
                                                        if (swipDAType == "OD" || swipDPType == "OD")
                                                        {
                                                            if (swipDAType != "")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType1 = swipDAType;
                                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            tHrs2 = tportion;
                                                            if (swipDPType != "")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType2 = swipDPType;
                                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            AutoInAppType1 = InOutAppType1;
                                                            AutoAtteType1 = InOutAppType2;
                                                            tHrs2 = 1;
                                                        }
                                                    }
                                                }
                                                else if (Convert.ToDateTime(mDataSet.Tables[0].Rows[j]["todate"]) == mdate)
                                                {
                                                    // The last day of the range uses the same rules with
                                                    // Type2 and HalfType2.
                                                    if (Convert.ToString(mDataSet.Tables[0].Rows[j]["Type2"] + "") == "H")
                                                    {
                                                        if (Convert.ToString(mDataSet.Tables[0].Rows[j]["HalfType2"] + "") == "F")
                                                        {
                                                            if (swipDAType == "OD")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType1 = swipDAType;
                                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                AutoInAppType1 = InOutAppType1;
                                                                AutoAtteType1 = InOutAppType2;
                                                            }
                                                            if (tHrs2 >= 1)
                                                            {
                                                                if (Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "") == "")
                                                                {
                                                                    AutoInAppType2 = "OD";
                                                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                                }
                                                                else
                                                                {
                                                                    AutoInAppType2 = Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "");
                                                                    AutoAtteType2 = Convert.ToString(mDataSet.Tables[0].Rows[j]["UserAppType"] + "");
                                                                }
                                                            }
                                                        }
                                                        else if (Convert.ToString(mDataSet.Tables[0].Rows[j]["HalfType2"] + "") == "S")
                                                        {
                                                            if (swipDPType == "OD")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType2 = swipDPType;
                                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            else
                                                            {
                                                                AutoInAppType2 = InOutAppType1;
                                                                AutoAtteType2 = InOutAppType2;
                                                            }
                                                            if (tHrs2 >= 1)
                                                            {
                                                                if (Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "") == "")
                                                                {
                                                                    AutoInAppType1 = "OD";
                                                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                                }
                                                                else
                                                                {
                                                                    AutoInAppType1 = Convert.ToString(mDataSet.Tables[0].Rows[j]["AppType"] + "");
                                                                    AutoAtteType1 = Convert.ToString(mDataSet.Tables[0].Rows[j]["UserAppType"] + "");
                                                                }
                                                            }
                                                        }
                                                        tHrs2 = 0.5;
                                                    }
                                                    else
                                                    {
                                                        // Full-day cancellation on the last day. Earlier OD
                                                        // halves are kept. When a second-half OD exists, the
                                                        // portion becomes 1; otherwise it is the earlier
                                                        // row's portion.
                                                        if (swipDAType == "OD" || swipDPType == "OD")
                                                        {
                                                            if (swipDAType != "")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType1 = swipDAType;
                                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                            }
                                                            tHrs2 = tportion;
                                                            if (swipDPType != "")
                                                            {
                                                                dv.RowFilter = "SpineType='" + swipDPType + "'";
                                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                                AutoInAppType2 = swipDPType;
                                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                                tHrs2 = 1;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            AutoInAppType1 = InOutAppType1;
                                                            AutoAtteType1 = InOutAppType2;
                                                            tHrs2 = 1;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Days inside the range keep an earlier first-half
                                                    // OD. Otherwise the outcome fills the whole day with
                                                    // portion 1.
                                                    if (swipDAType == "OD")
                                                    {
                                                        dv.RowFilter = "SpineType='" + swipDAType + "'";
                                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                        AutoInAppType1 = swipDAType;
                                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        AutoInAppType1 = InOutAppType1;
                                                        AutoAtteType1 = InOutAppType2;
                                                    }
                                                    tHrs2 = 1;
                                                }
                                            }
                                        }
                                    }
                                }

                                // This row's result becomes the leave-derived halves read by the
                                // next row and by the later steps. They are copied before the
                                // collapse below, so when both halves are equal, swipDPType still
                                // holds the type while the saved second half becomes blank.
                                swipDAType = AutoInAppType1;
                                swipDPType = AutoInAppType2;
                                // The same type in both halves counts as one full-day type:
                                // portion 1 and an empty second half. Example: a first-half CL
                                // from one row and a second-half CL from another become CL for the
                                // whole day.
                                if (AutoInAppType1 == AutoInAppType2 && AutoInAppType2 != "")
                                {
                                    tHrs2 = 1;
                                    AutoInAppType2 = "";
                                    AutoAtteType2 = "";
                                }
                                // tportion records the leave portion before the SL scaling below.
                                tportion = tHrs2;

                                // Raw AppType values copied from referencing rows can still be
                                // "CO", so they are normalised to "CO-" like the main rows.
                                if (swipDAType == "CO")
                                {
                                    swipDAType = "CO-";
                                }
                                if (swipDPType == "CO")
                                {
                                    swipDPType = "CO-";
                                }
                                // SL leave multiplies the portion by the numeric value of SLMode,
                                // which is 0 when SLMode is not a number. Example: half-day SL
                                // with SLMode "2" gives 0.5 * 2 = 1. The raw SLMode is kept for
                                // the updates after saving.
                                if (AutoInAppType1 == "SL" || AutoInAppType2 == "SL")
                                {
                                    tHrs2 = tHrs2 * Microsoft.VisualBasic.Conversion.Val(mDataReader["SLMode"] + "");
                                    SlHlafPayMode = Convert.ToString(mDataReader["SLMode"] + "");
                                }
                            }
                        }
                        mDataReader.Close();
                        // For employees who need 0 or 1 swipe, an empty half on a half-day leave
                        // defaults to DP.
                        if (mCardPunch == 0 || mCardPunch == 1)
                        {
                            if (tHrs2 == 0.5)
                            {
                                if (AutoInAppType1 == "")
                                {
                                    AutoInAppType1 = "DP";
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                }
                                if (AutoInAppType2 == "")
                                {
                                    AutoInAppType2 = "DP";
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                }
                            }
                        }

                        // CallFill loads the DailyAtten data for mEmpCode and mdate into
                        // objDailyAttenInfo, and a result of 1 sets flgFound. The loaded approval
                        // flags, regularised times and DayLock are read further down.
                        if (objDailyAttenInfo.CallFill(mEmpCode, mdate) == 1)
                        {
                            flgFound = true;
                        }
                        // When the shift removes swipes on leave days, a full-day leave cancelled
                        // by a referencing row restores swipes earlier marked X to their original
                        // in_out value. This runs even without a live swipe.
                        if (objShift.RemoveSwipeOndayOfApp == 1)
                        {
                            if (tHrs2 == 1 && flgRefLeave == true)
                            {
                                // The window offset is computed here too, because this restoration
                                // can run before any swipe path has set it.
                                temp1 = (objShift.CutOffRollOverTime + 1440) * -1;
                                sb.Clear();
                                sb.Append(" Update attendence set in_out=OriIn_Out  ");
                                sb.Append(" where in_out='X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                                mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }

                        // The rest of this block needs a swipe to anchor it. Without
                        // CurrentEntryTime, the day is classified from leave, weekly off and
                        // holidays only.
                        if (CurrentEntryTime != null)
                        {
                            temp1 = (objShift.CutOffRollOverTime + 1440) * -1;
                            if (flgFound == true)
                            {
                                // On a day with existing data and full-day leave of a type in the
                                // fixed list, swipes in the window are marked X. Because the In
                                // and Out queries read only I, O and Z, those swipes drop out of
                                // this calculation. Types outside the fixed list, such as WOP,
                                // never remove swipes.
                                if (objShift.RemoveSwipeOndayOfApp == 1)
                                {
                                    string tAllLeaveTypes = ",PL,SL,CL,CO-,OD,OTH,L1,L2,L3,L4,L5,LWP,OL,";
                                    string tDoNoRmvSwpLeaveType = Convert.ToString(objShift.DoNotRmvSwipeForLeaveTypes ?? "");
                                    List<string> lstAllLeaveTypes = new List<string>();
                                    lstAllLeaveTypes.AddRange(tAllLeaveTypes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                                    List<string> lstDoNotRmvLeaveTypes = new List<string>();
                                    lstDoNotRmvLeaveTypes.AddRange(tDoNoRmvSwpLeaveType.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                                    // Except removes the shift's DoNotRmvSwipeForLeaveTypes from
                                    // the fixed list. With "OD,CO-" excluded, PL, SL, CL and the
                                    // rest still remove swipes. Values are compared exactly as
                                    // written.
                                    List<string> lstRmvSwpLeaveTypes = lstAllLeaveTypes.Except(lstDoNotRmvLeaveTypes).ToList();
                                    if (tHrs2 == 1 && lstRmvSwpLeaveTypes.Contains(AutoInAppType1))
                                    {
                                        sb.Clear();
                                        // X marks a swipe as removed, and its original in_out is
                                        // kept in OriIn_Out so the restore update can put it back.
                                        // Rows already marked X are skipped, so their saved
                                        // original is not overwritten with X.
                                        sb.Append(" Update attendence set in_out='X', OriIn_Out=in_out ");
                                        sb.Append(" where in_out<> 'X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                        mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                        mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                                        mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                        mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                        flgLockDay = true;
                                    }
                                    // A full-day leave cancelled by a referencing row brings back
                                    // swipes previously marked X, so the day is calculated from
                                    // them again.
                                    if (tHrs2 == 1 && flgRefLeave == true)
                                    {
                                        sb.Clear();
                                        sb.Append(" Update attendence set in_out=OriIn_Out  ");
                                        sb.Append(" where in_out='X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                        mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                        mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                                        mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                        mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }

                            // Short-leave settings are loaded and RecalcShortLeave runs before the
                            // swipes are read, except in partial recalculation. It receives the
                            // same window offset and date.
                            if (!doPartialRecalc)
                            {
                                objUserSetup.GetShortLeaveSettings();
                                RecalcShortLeave(objShift, objUserSetup, temp1, mdate, mEmpCode);
                            }

                            // In effective-hours mode with MarkInOutAsX "Y", RemoveSubsequentSwipe
                            // processes the swipes of the day's window before the first In and
                            // last Out are chosen.
                            if (objUserSetup.Atten_CalcEffectiveTotHrs == "1")
                            {
                                if (objUserSetup.MarkInOutAsX == "Y")
                                {
                                    RemoveSubsequentSwipe(mEmpCode, null, ((new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1)), (objShift.NShiftCutOff));
                                }
                            }

                            //----IN
                            if (doPartialRecalc && objAttendanceRecalculate != null)
                            {
                                // Partial recalculation takes the In time from
                                // objAttendanceRecalculate and counts it as a swipe instead of
                                // querying.
                                InTime = Convert.ToDateTime(objAttendanceRecalculate.InTime);
                                mCounter += 1;
                                boolISSwipe = 1;
                            }
                            else
                            {
                                sb.Clear();
                                sb.Append(" select Min(entryDatetime) from attendence ");
                                sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                                sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@in_out1", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@in_out2", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                mCmd1.Parameters["@in_out1"].Value = "I";
                                mCmd1.Parameters["@in_out2"].Value = "Z";
                                mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                                mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (mDataReader.HasRows == true)
                                {
                                    while (mDataReader.Read())
                                    {
                                        // Min over no matching rows still returns one row holding
                                        // NULL, so HasRows alone does not mean a swipe was found.
                                        if (mDataReader[0] == DBNull.Value)
                                        {
                                            InTime = null;
                                        }
                                        else
                                        {
                                            InTime = Convert.ToDateTime(mDataReader[0]);
                                            mCounter += 1;
                                            boolISSwipe = 1;
                                        }
                                    }
                                }
                                mDataReader.Close();
                            }
                            //----remarks update
                            if (Convert.ToString(objUserSetup.SaveSwipeRemarkToMuster ?? "") == "Y")
                            {
                                // With SaveSwipeRemarkToMuster "Y", the remark stored with the In
                                // swipe becomes the swipe remark. It is matched by exact swipe
                                // time, employee and date.
                                if (InTime != null)
                                {
                                    sb.Clear();
                                    sb.Append(" select MobEmpRemark from attendence ");
                                    sb.Append(" where entryDatetime = ? ");
                                    sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@entryDatetime", OleDbType.DBTimeStamp);
                                    mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                    mCmd1.Parameters["@entryDatetime"].Value = InTime;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (mDataReader.HasRows == true)
                                    {
                                        while (mDataReader.Read())
                                        {
                                            strRemarksSwipe = Convert.ToString(mDataReader["MobEmpRemark"] + "");
                                        }
                                    }
                                    mDataReader.Close();
                                }
                            }

                            //----OUT
                            if (doPartialRecalc && objAttendanceRecalculate != null)
                            {
                                // Partial recalculation takes the Out time from its object as
                                // well, so it always counts two swipes in total.
                                OutTime = Convert.ToDateTime(objAttendanceRecalculate.OutTime);
                                mCounter += 1;
                                boolISSwipe = 1;
                            }
                            else
                            {
                                // The latest swipe typed O or Z becomes the Out time. When an In
                                // was found, the Out must be strictly later, so a single Z swipe
                                // cannot be both. Example: a lone Z at 09:05 becomes the In time,
                                // no Out is found, and mCounter stays 1.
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
                                mCmd1.Parameters.Add("@in_out1", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@in_out2", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                                if (InTime != null)
                                {
                                    // This extra parameter is added last, matching the extra
                                    // placeholder appended at the end of the query.
                                    mCmd1.Parameters.Add("@Intime", OleDbType.DBTimeStamp);
                                    mCmd1.Parameters["@Intime"].Value = InTime;
                                }

                                mCmd1.Parameters["@in_out1"].Value = "O";
                                mCmd1.Parameters["@in_out2"].Value = "Z";
                                mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, objShift.NShiftCutOff.AddMinutes(temp1).Minute, 0)).AddMinutes(1);
                                mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (mDataReader.HasRows == true)
                                {
                                    while (mDataReader.Read())
                                    {
                                        if (mDataReader[0] == DBNull.Value)
                                        {
                                            OutTime = null;
                                        }
                                        else
                                        {
                                            // With no In swipe, the Out swipe is still counted in
                                            // mCounter but kept apart in OutTimeNoIn. Hours, late
                                            // and early are therefore not computed from a
                                            // one-sided pair.
                                            if (InTime == null)
                                            {
                                                OutTimeNoIn = Convert.ToDateTime(mDataReader[0]);
                                            }
                                            else
                                            {
                                                OutTime = Convert.ToDateTime(mDataReader[0]);
                                            }
                                            mCounter += 1;
                                            boolISSwipe = 1;
                                        }
                                    }
                                }
                                mDataReader.Close();
                            }
                            //----remarks update
                            if (Convert.ToString(objUserSetup.SaveSwipeRemarkToMuster ?? "") == "Y")
                            {
                                // When an Out swipe exists, its remark replaces the In swipe's
                                // remark, even when the Out remark is empty.
                                if (OutTime != null)
                                {
                                    sb.Clear();
                                    sb.Append(" select MobEmpRemark from attendence ");
                                    sb.Append(" where entryDatetime = ? ");
                                    sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@entryDatetime", OleDbType.DBTimeStamp);
                                    mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                                    mCmd1.Parameters["@entryDatetime"].Value = OutTime;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;

                                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (mDataReader.HasRows == true)
                                    {
                                        while (mDataReader.Read())
                                        {
                                            strRemarksSwipe = Convert.ToString(mDataReader["MobEmpRemark"] + "");
                                        }
                                    }
                                    mDataReader.Close();
                                }
                            }

                            // Body temperature is skipped in partial recalculation. With
                            // CaptureTemp "Y", GetMaxBodyTemp over the day's window supplies the
                            // value saved with the row.
                            if (!(doPartialRecalc && objAttendanceRecalculate != null))
                            {
                                if (Convert.ToString(objUserSetup.CaptureTemp ?? "").Trim() == "Y")
                                {
                                    DateTime dtIn = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, objShift.NShiftCutOff.AddMinutes(temp1).Minute, 0)).AddMinutes(1);
                                    DateTime dtOut = objShift.NShiftCutOff;
                                    objDailyAttenInfo.SaveBodyTemp = true;
                                    objDailyAttenInfo.BodyTemp = GetMaxBodyTemp(mEmpCode, dtIn, dtOut, mdate);
                                }
                            }
                        }
                    }

                    // Repeats the shift check for the path where the ShiftTrans block was skipped
                    // because one of the three days had no assignment. On that path
                    // NotAssignedShiftId is still 0.
                    if (CurrentEntryTime != null && NotAssignedShiftId == 0)
                    {
                        if (flgAltShift == true)
                        {
                            errorMsg = "Alternate Shift is not assigned";
                        }
                        else
                        {
                            errorMsg = "Shift is not assigned";
                        }
                        throw new Exception(errorMsg);
                    }

                    // Scheduled In and Out of the chosen shift. They are saved as ShiftInTime and
                    // ShiftOutTime and are the reference for late, early and extra hours.
                    InTime1 = objShift.InTime;
                    OutTime1 = objShift.OutTime;
                    // A live swipe on a leave day with no In swipe and no paired Out drops
                    // CurrentEntryTime. The swipe-based classification is then skipped and the
                    // leave types stay.
                    if (InTime == null && OutTime == null)
                    {
                        if (flgOnL == true && CurrentEntryTime != null)
                        {
                            CurrentEntryTime = null;
                        }
                    }
                    if (CurrentEntryTime != null)
                    {
                        if (NotAssignedShiftId != 0)
                        {
                            // Existing data with approved regularisation: approved In or Out times
                            // replace the swipes, and the raw swipes are kept in InTime2 and
                            // OutTime2.
                            if (flgFound == true)
                            {
                                if (objDailyAttenInfo.InTimeApprov.ToUpper() == "Y")
                                {
                                    InTime2 = InTime;
                                    InTime = Convert.ToDateTime(objDailyAttenInfo.ShiftInTime);
                                }
                                if (objDailyAttenInfo.OutTimeApprov.ToUpper() == "Y")
                                {
                                    OutTime2 = OutTime;
                                    OutTime = Convert.ToDateTime(objDailyAttenInfo.ShiftOutTime);
                                }
                                if (objDailyAttenInfo.InOTApprov.ToUpper() == "Y")
                                {
                                    // Approved OT flags copy OtHrs into InOutOTHrs and nOtHrs into
                                    // InOutOTHrs2 as starting values. The overtime steps below may
                                    // keep, replace or reset them.
                                    InOutOTHrs = Convert.ToDouble(objDailyAttenInfo.OtHrs);
                                }
                                if (objDailyAttenInfo.OutOTApprov.ToUpper() == "Y")
                                {
                                    InOutOTHrs2 = Convert.ToDouble(objDailyAttenInfo.nOtHrs);
                                }
                            }
                        }

                        // Hours are computed from the pair of times. Later steps treat LateHrs as
                        // positive when the In swipe is after the shift's In and negative when
                        // earlier. They treat EarlyHrs as positive when the Out swipe is before
                        // the shift's Out and negative when later.
                        if (NotAssignedShiftId != 0)
                        {
                            if (InTime == null)
                            {
                                LateHrs = 0;
                            }
                            if (OutTime == null)
                            {
                                EarlyHrs = 0;
                            }
                            // Shift length comes from the scheduled In and Out. It is used for the
                            // effective-hours extra time and the late-OT check.
                            ShiftHrsTS = TimeDiffTimeFormat(OutTime1, InTime1);
                            ShiftHrs = TimeSpanToDouble(ShiftHrsTS, false);
                            if (InTime != null && OutTime != null)
                            {
                                tHrsTS = TimeDiffTimeFormat(Convert.ToDateTime(OutTime), Convert.ToDateTime(InTime));
                                TotHrs = TimeSpanToDouble(tHrsTS, false);
                                LateHrsTS = TimeDiffTimeFormat(Convert.ToDateTime(InTime), InTime1);
                                LateHrs = TimeSpanToDouble(LateHrsTS, false);
                                EarlyHrsTS = TimeDiffTimeFormat(OutTime1, Convert.ToDateTime(OutTime));
                                EarlyHrs = TimeSpanToDouble(EarlyHrsTS, false);
                                // Extra time is computed from TimeSpans as worked duration minus
                                // scheduled duration, negative on a short day. Example: In 08:50
                                // and Out 18:20 on a 09:00-18:00 shift give 9:30 worked and 30
                                // minutes extra.
                                extraHrsTS = Convert.ToDateTime(OutTime) - Convert.ToDateTime(InTime) - (OutTime1 - InTime1);
                                extraHrs = TimeSpanToDouble(extraHrsTS, false);
                            }
                            else if (InTime != null)
                            {
                                // With only one side present, only the late or the early figure is
                                // computed, and total and extra stay 0.
                                LateHrsTS = TimeDiffTimeFormat(Convert.ToDateTime(InTime), InTime1);
                                LateHrs = TimeSpanToDouble(LateHrsTS, false);
                            }
                            else if (OutTime != null)
                            {
                                EarlyHrsTS = TimeDiffTimeFormat(OutTime1, Convert.ToDateTime(OutTime));
                                EarlyHrs = TimeSpanToDouble(EarlyHrsTS, false);
                            }
                        }
                        else
                        {
                            if (InTime == null)
                            {
                                TotHrs = 0;
                                LateHrs = 0;
                                EarlyHrs = 0;
                                extraHrs = 0;
                            }
                            else if (OutTime == null)
                            {
                                TotHrs = 0;
                                LateHrs = 0;
                                EarlyHrs = 0;
                                extraHrs = 0;
                            }
                            else
                            {
                                tHrsTS = TimeDiffTimeFormat(Convert.ToDateTime(OutTime), Convert.ToDateTime(InTime));
                                TotHrs = TimeSpanToDouble(tHrsTS, false);
                                LateHrs = 0;
                                EarlyHrs = 0;
                                extraHrs = 0;
                            }
                        }
                        // In effective-hours mode, a positive result from CalculateEffectiveHours
                        // for an In/Out pair replaces the total. Extra hours are then recomputed
                        // against the shift length.
                        if (objUserSetup.Atten_CalcEffectiveTotHrs == "1")
                        {
                            if (InTime != null && OutTime != null)
                            {
                                EffectiveHrsTS = CalculateEffectiveHours(mEmpCode, null, InTime, OutTime);
                                tEffective = TimeSpanToDouble(EffectiveHrsTS, false);
                            }
                            else
                            {
                                tEffective = 0;
                            }
                            if (TotHrs > 0)
                            {
                                if (tEffective > 0)
                                {
                                    tHrsTS = EffectiveHrsTS;
                                    TotHrs = tEffective;
                                    extraHrsTS = tHrsTS - ShiftHrsTS;
                                    extraHrs = TimeSpanToDouble(extraHrsTS, false);
                                }
                            }
                        }
                        //---compensation of previous day's extra hours
                        if (InTime != null && objShift.CalcCompensation == 1)
                        {
                            // Compensation is handled once per day. An auto-inserted swipe already
                            // present for this date (OfficeWork M, OriIn_out K) means the credit
                            // was used earlier.
                            bool flgCompExists = false;
                            double prevCompHrs = 0;
                            double compAdjHrs = 0;
                            sb.Clear();
                            sb.Append(" SELECT emp_code FROM Attendence ");
                            sb.Append(" WHERE emp_code = ? AND dt = ? AND OfficeWork = ? AND OriIn_out = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = mdate.Date;
                            mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar).Value = "M";
                            mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar).Value = "K";
                            mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader1 != null)
                            {
                                if (mDataReader1.HasRows)
                                {
                                    flgCompExists = true;
                                }
                                mDataReader1.Close();
                            }
                            // The previous day's CompMinHrs, stored in minutes by the compensation
                            // step further down, is converted to hours.
                            if (!flgCompExists)
                            {
                                sb.Clear();
                                sb.Append(" SELECT CompMinHrs FROM DailyAtten ");
                                sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                // The credit is read from the previous calendar day's row.
                                mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = mdate.Date.AddDays(-1);
                                mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (mDataReader1 != null)
                                {
                                    if (mDataReader1.HasRows)
                                    {
                                        mDataReader1.Read();
                                        prevCompHrs = ConvertToHrs(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mDataReader1["CompMinHrs"] + "")));
                                    }
                                    mDataReader1.Close();
                                }
                                if (InTime > objShift.InTime && prevCompHrs > 0)
                                {
                                    compAdjHrs = TimeSpanToDouble(TimeDiffTimeFormat(Convert.ToDateTime(InTime), objShift.InTime), false);
                                    if (compAdjHrs > prevCompHrs)
                                    {
                                        compAdjHrs = prevCompHrs;
                                    }
                                    DateTime compInTime = Convert.ToDateTime(InTime);
                                    // The adjustment's text form is split at the decimal point
                                    // into whole hours and minutes, so a value printed as 1.15
                                    // moves the time back one hour and fifteen minutes.
                                    compInTime = compInTime.AddHours(-Microsoft.VisualBasic.Conversion.Val(string.Format("{0:0.00}", compAdjHrs).Split(new char[] { '.' })[0]));
                                    compInTime = compInTime.AddMinutes(-Microsoft.VisualBasic.Conversion.Val(string.Format("{0:0.00}", compAdjHrs).Split(new char[] { '.' })[1]));
                                    // The new time of day is converted back and split the same way
                                    // to get the hour and minute of the inserted swipe.
                                    compAdjHrs = TimeSpanToDouble(compInTime.TimeOfDay, false);
                                    string[] compParts = string.Format("{0:0.00}", compAdjHrs).Split(new char[] { '.' });
                                    int compHour = 0;
                                    int compMinute = 0;
                                    if (compParts != null)
                                    {
                                        if (compParts.Length == 2)
                                        {
                                            compHour = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(compParts[0] ?? ""));
                                            compMinute = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(compParts[1] ?? ""));
                                        }
                                    }
                                    sb.Clear();
                                    sb.Append(" INSERT INTO Attendence ");
                                    sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime,UserMacName) VALUES ");
                                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?, ?) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    // The new SrNo comes from DbCommon.GetMaxID on the Attendence
                                    // table.
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                    mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = mdate.Date;
                                    mCmd1.Parameters.Add("@in_out", OleDbType.VarChar).Value = "I";
                                    // entry_time carries only the time of day; the base date
                                    // attached to it depends on the database type.
                                    switch (BraneBex.GDatabaseType)
                                    {
                                        case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                            mCmd1.Parameters.Add("@entry_time", OleDbType.Date).Value = new DateTime(1900, 1, 1, compHour, compMinute, 0);
                                            break;
                                        case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                            mCmd1.Parameters.Add("@entry_time", OleDbType.Date).Value = new DateTime(1899, 12, 30, compHour, compMinute, 0);
                                            break;
                                    }
                                    mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar).Value = "M";
                                    mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar).Value = "K";
                                    // EntryDateTime combines mdate with the computed hour and
                                    // minute. UserMacName carries a fixed note marking the row as
                                    // auto-inserted.
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date).Value = new DateTime(mdate.Year, mdate.Month, mdate.Day, compHour, compMinute, 0);
                                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar).Value = "Auto added for compensation hrs.";
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                else
                                {
                                    // Not late, or no credit: any credit is written to the
                                    // previous day's AF1 in minutes, unless that day is locked.
                                    if (prevCompHrs > 0)
                                    {
                                        sb.Clear();
                                        sb.Append(" Update DailyAtten SET AF1 = ? ");
                                        sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@AF1", OleDbType.Currency).Value = ConvertToMinutes(prevCompHrs);
                                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                        mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = mdate.Date.AddDays(-1);
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                        }
                        // LunchBreakTime minutes are deducted from the TimeSpan only; the double
                        // totals are refreshed after all adjustments. The TotHrs > 0 test limits
                        // this to days with a complete pair.
                        if (objShift.ReduceLunchHr == 1 && TotHrs > 0)
                        {
                            tHrsTS = tHrsTS.Subtract(new TimeSpan(0, Convert.ToInt32(objShift.LunchBreakTime), 0));
                        }
                        // When early arrival must not count, the negative LateHrsTS is added to
                        // total and extra: arriving 08:30 for a 09:00 shift removes 30 minutes
                        // from both. Time after the shift's end is removed the same way with
                        // EarlyHrsTS.
                        if (objShift.RemoveLateHrinTotHrDayWork == 1 && LateHrs < 0 && TotHrs > 0)
                        {
                            tHrsTS = tHrsTS.Add(LateHrsTS);
                            extraHrsTS = extraHrsTS.Add(LateHrsTS);
                        }
                        if (objShift.RemoveEarlyHrinTotHrDayWork == 1 && EarlyHrs < 0 && TotHrs > 0)
                        {
                            tHrsTS = tHrsTS.Add(EarlyHrsTS);
                            extraHrsTS = extraHrsTS.Add(EarlyHrsTS);
                        }
                        // The doubles are refreshed from the adjusted TimeSpans.
                        TotHrs = TimeSpanToDouble(tHrsTS, false);
                        extraHrs = TimeSpanToDouble(extraHrsTS, false);
                        // The total from before the monthly grace is kept and restored before
                        // overtime. The grace therefore only affects the day-type classification,
                        // not the saved hours or OT.
                        savedTotHrs = TotHrs;
                        //---monthly grace on day work
                        if (TotHrs < objShift.TotalHrs && TotHrs > objShift.HalfHrs && objShift.MnthlyGraceTimeDayWork > 0)
                        {
                            // A day between half and full shift hours can be topped up from a
                            // monthly grace pool. Earlier days this month count as used instances
                            // when they have portion 1, a total above zero but below the shift
                            // total, and a DAType1 allowed by DayWorkCal.
                            double graceUsedMins = 0;
                            double graceUsedInst = 0;
                            sb.Remove(0, sb.Length);
                            sb.Append(" select totHrs,shifts.Totalhrs from DailyAtten, ");
                            sb.Append(" shifts  where dailyatten.shiftid=shifts.shiftid ");
                            sb.Append(" and totHrs > 0 and totHrs < shifts.TotalHrs ");
                            sb.Append(" and DailyAtten.Portion=1 and  emp_code=? and Dt < ?  and Dt >= ? ");
                            // DayWorkCal chooses which earlier days count toward used grace: 0
                            // takes DP, WOP and PHP days, 1 only DP, and 2 only WOP and PHP.
                            if (objShift.DayWorkCal == 0)
                            {
                                sb.Append(" and (DAType1='DP' or DAType1='WOP' or DAType1='PHP') ");
                            }
                            else if (objShift.DayWorkCal == 1)
                            {
                                sb.Append(" and (DAType1='DP') ");
                            }
                            else if (objShift.DayWorkCal == 2)
                            {
                                sb.Append(" and (DAType1='WOP' or DAType1='PHP') ");
                            }
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = mdate;
                            mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStartDt;
                            mCmd1.CommandText = sb.ToString();
                            mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader1.HasRows)
                            {
                                while (mDataReader1.Read())
                                {
                                    // Each earlier short day adds its shortfall, shift total minus
                                    // worked, in minutes.
                                    graceUsedMins = graceUsedMins + ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val(mDataReader1["TotalHrs"] + "")) - ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val(mDataReader1["totHrs"] + ""));
                                    graceUsedInst++;
                                }
                            }
                            mDataReader1.Close();
                            // Grace applies only while instances and minutes remain and the
                            // employee is not on leave. The top-up is the smaller of the remaining
                            // monthly minutes and the daily grace, and never exceeds the shift
                            // total. Example: shift 9:00, worked 8:40, monthly 60 with 50 used,
                            // daily 15: 10 minutes remain, the 20-minute shortfall exceeds them,
                            // so the total becomes 8:50.
                            if (objShift.MnthGraceInstanceDayWork > graceUsedInst && objShift.MnthlyGraceTimeDayWork > graceUsedMins && !flgOnL)
                            {
                                if (objShift.MnthlyGraceTimeDayWork - graceUsedMins < objShift.DailyGraceTimeDayWork)
                                {
                                    if (ConvertToMinutes(objShift.TotalHrs) - ConvertToMinutes(TotHrs) < objShift.MnthlyGraceTimeDayWork - graceUsedMins)
                                    {
                                        TotHrs = objShift.TotalHrs;
                                    }
                                    else
                                    {
                                        TotHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(TotHrs) + (objShift.MnthlyGraceTimeDayWork - graceUsedMins)));
                                    }
                                }
                                else
                                {
                                    if (ConvertToMinutes(objShift.TotalHrs) - ConvertToMinutes(TotHrs) < objShift.DailyGraceTimeDayWork)
                                    {
                                        TotHrs = objShift.TotalHrs;
                                    }
                                    else
                                    {
                                        TotHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(TotHrs) + objShift.DailyGraceTimeDayWork));
                                    }
                                }
                            }
                        }
                        //---late mark
                        if (objShift.LateMark == 1)
                        {
                            // Late arrival is turned into late marks. A monthly in-time grace
                            // first absorbs part of it. Each earlier late day this month uses its
                            // late minutes capped at the daily grace and counts as an instance.
                            // With HalfdayLatemark 1, days with an ABS half are left out of that
                            // count.
                            if (LateHrs > 0)
                            {
                                LateMins = ConvertToMinutes(LateHrs);
                                if (objShift.MnthIntimeGraceForLMark > 0)
                                {
                                    sb.Remove(0, sb.Length);
                                    sb.Append(" select LateHrs from dailyAtten ");
                                    sb.Append(" where LateHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                                    mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = mdate;
                                    mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStartDt;
                                    if (objShift.HalfdayLatemark == 1)
                                    {
                                        sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                    }
                                    mCmd1.CommandText = sb.ToString();
                                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (mDataReader1.HasRows)
                                    {
                                        while (mDataReader1.Read())
                                        {
                                            // Each earlier late day contributes at most the daily
                                            // grace: 25 late minutes with a daily grace of 10
                                            // count as 10 used.
                                            LateHrs2 = ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val(mDataReader1["LateHrs"] + ""));
                                            if (LateHrs2 > objShift.DailyIntimeGraceForLMark)
                                            {
                                                mnth_LateHrs2 += objShift.DailyIntimeGraceForLMark;
                                            }
                                            else
                                            {
                                                mnth_LateHrs2 += LateHrs2;
                                            }
                                            mnth_LateHrs_Inst1++;
                                            LateHrs2 = 0;
                                        }
                                    }
                                    mDataReader1.Close();
                                }
                                // While grace and instances remain, lateness is reduced by the
                                // smaller of the daily grace and the remaining monthly grace.
                                // Example: late 25, daily 10, monthly 30 with 25 used: 5 minutes
                                // are removed, leaving 20. When the grace covers all of it, only
                                // LateMins becomes 0, and LateHrs keeps the raw figure for saving
                                // and OT.
                                if (objShift.DailyIntimeGraceForLMark > 0 && (objShift.MnthIntimeGraceForLMark - mnth_LateHrs2) > 0 && objShift.MnthIntimeGraceInstForLMark > mnth_LateHrs_Inst1)
                                {
                                    if (Math.Min(objShift.DailyIntimeGraceForLMark, (objShift.MnthIntimeGraceForLMark - mnth_LateHrs2)) < LateMins)
                                    {
                                        LateMins -= Math.Min(objShift.DailyIntimeGraceForLMark, (objShift.MnthIntimeGraceForLMark - mnth_LateHrs2));
                                        LateHrs = ConvertToHrs(Convert.ToInt32(LateMins));
                                    }
                                    else
                                    {
                                        LateMins = 0;
                                    }
                                }
                            }
                            // With MinAsLatemark, the remaining minutes are themselves the mark
                            // and all of it is the arrival part. Otherwise CalculateLateMark
                            // produces the mark from the shift, the minutes, the first-half type
                            // and the portion, filling the in and out parts by reference.
                            if (LateMins > 0)
                            {
                                if (objShift.MinAsLatemark == 1)
                                {
                                    tMark = LateMins;
                                    tstntInLateMark = LateMins;
                                }
                                else
                                {
                                    tMark = CalculateLateMark(NotAssignedShiftId, LateMins, 0, ref tstntInLateMark, ref tstntOutLateMark, AutoInAppType1, tHrs2);
                                }
                            }
                            // Early leaving goes through the same grace scheme, using the out-time
                            // settings and the EarlyHrs of earlier days.
                            if (EarlyHrs > 0)
                            {
                                EarlyMins = ConvertToMinutes(EarlyHrs);
                                if (objShift.MnthOuttimeGraceForLMark > 0)
                                {
                                    sb.Remove(0, sb.Length);
                                    sb.Append(" select EarlyHrs from dailyAtten ");
                                    sb.Append(" where EarlyHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                                    mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = mdate;
                                    mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStartDt;
                                    if (objShift.HalfdayLatemark == 1)
                                    {
                                        sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                    }
                                    mCmd1.CommandText = sb.ToString();
                                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    // LateHrs2 is reused as the scratch value for earlier days'
                                    // early minutes.
                                    LateHrs2 = 0;
                                    if (mDataReader1.HasRows)
                                    {
                                        while (mDataReader1.Read())
                                        {
                                            LateHrs2 = ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val(mDataReader1["EarlyHrs"] + ""));
                                            if (LateHrs2 > objShift.DailyOuttimeGraceForLMark)
                                            {
                                                mnth_LateHrs += objShift.DailyOuttimeGraceForLMark;
                                            }
                                            else
                                            {
                                                mnth_LateHrs += LateHrs2;
                                            }
                                            mnth_LateHrs_Inst++;
                                            LateHrs2 = 0;
                                        }
                                    }
                                    mDataReader1.Close();
                                }
                                if (objShift.DailyOuttimeGraceForLMark > 0 && (objShift.MnthOuttimeGraceForLMark - mnth_LateHrs) > 0 && objShift.MnthOuttimeGraceInstForLMark > mnth_LateHrs_Inst)
                                {
                                    if (Math.Min(objShift.DailyOuttimeGraceForLMark, (objShift.MnthOuttimeGraceForLMark - mnth_LateHrs)) < EarlyMins)
                                    {
                                        EarlyMins -= Math.Min(objShift.DailyOuttimeGraceForLMark, (objShift.MnthOuttimeGraceForLMark - mnth_LateHrs));
                                        EarlyHrs = ConvertToHrs(Convert.ToInt32(EarlyMins));
                                    }
                                    else
                                    {
                                        EarlyMins = 0;
                                    }
                                }
                                if (EarlyMins > 0)
                                {
                                    if (objShift.MinAsLatemark == 1)
                                    {
                                        // In minute mode, early minutes add nothing to the mark
                                        // when the second half is a half-day type other than DP or
                                        // "---".
                                        if ((AutoInAppType2 != "DP" && AutoInAppType2 != "---" && tHrs2 == 0.5))
                                        {
                                            tMark = tMark + 0;
                                        }
                                        else
                                        {
                                            // Otherwise the early minutes add to both the total
                                            // mark and its leaving part.
                                            tMark = tMark + Convert.ToInt32(EarlyMins);
                                            tstntOutLateMark = tstntOutLateMark + Convert.ToInt32(EarlyMins);
                                        }
                                    }
                                    else
                                    {
                                        // CalculateLateMark receives the early minutes with the
                                        // second-half type and the portion, and adds to the in and
                                        // out parts by reference.
                                        tMark = tMark + CalculateLateMark(NotAssignedShiftId, 0, EarlyMins, ref tstntInLateMark, ref tstntOutLateMark, AutoInAppType2, tHrs2);
                                    }
                                }
                            }
                            // The mark is capped at LateMarkNo / DayAbsentNo, rounded with .NET's
                            // default banker's rounding (2.5 becomes 2). Example: LateMarkNo 3 and
                            // DayAbsentNo 1 cap a mark of 5 at 3. With Atten_HalfOfMaxLateMark
                            // "1", a mark of 2, above 1.5 but below 3, becomes 1.5.
                            if (Convert.ToDouble(objShift.DayAbsentNo) > 0)
                            {
                                reqLMark = Math.Round(Convert.ToDouble(objShift.LateMarkNo) / Convert.ToDouble(objShift.DayAbsentNo), 0);
                                if (tMark >= reqLMark)
                                {
                                    tMark = reqLMark;
                                }
                                else if (tMark > reqLMark / 2 && Convert.ToString(objUserSetup.Atten_HalfOfMaxLateMark ?? "").Trim() == "1")
                                {
                                    tMark = reqLMark / 2;
                                }
                            }
                        }
                        //For Single swaping
                        if (objShift.Swapping == 1 && (mCardPunch == 1 || mCardPunch == 0) && objUserSetup.Atten_SingleSwipeLateMark == "0")
                        {
                            // Single-swipe employees: with Swapping 1 and a requirement of 0 or 1
                            // swipe, the mark and its arrival part are cleared unless
                            // Atten_SingleSwipeLateMark allows them. When no swipes are needed,
                            // every mark is cleared.
                            tMark = 0;
                            tstntInLateMark = 0;
                        }
                        if (objShift.Swapping == 1 && mCardPunch == 0)
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                        // Missing times become midnight of mdate, the placeholder later tests use
                        // to mean no swipe.
                        if (InTime == null)
                        {
                            InTime = new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0);
                        }
                        if (OutTime == null)
                        {
                            OutTime = new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0);
                        }
                        //---attendance type from swipes
                        if (objShift.Swapping == 1 && mCardPunch > mCounter)
                        {
                            // Swipe-based day type. With Swapping 1 and fewer swipes than needed,
                            // the whole day is ABS. Example: two needed, one found.
                            dv.RowFilter = "SpineType='ABS'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoInAppType1 = "ABS";
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                            strRemarksAtten = "Swipes missing (less then required)";
                        }
                        else if ((objShift.DayWork == 1 || objShift.IsLateCutOffTime == 1) && (Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 1))
                        {
                            // Day-work or late-cut-off shifts with DayWorkCal 0 or 1 are
                            // classified by the first branch that matches. With Swapping 1 and not
                            // on leave, employees needing no swipe are DP outright, and those
                            // needing one are DP once they have at least one swipe.
                            if (objShift.Swapping == 1 && mCardPunch == 0 && !flgOnL)
                            {
                                dv.RowFilter = "SpineType='DP'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "DP";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (objShift.Swapping == 1 && mCardPunch == 1 && !flgOnL && !(mCounter < mCardPunch))
                            {
                                dv.RowFilter = "SpineType='DP'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "DP";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (objShift.Swapping == 1 && mCounter < mCardPunch)
                            {
                                dv.RowFilter = "SpineType='ABS'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "ABS";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                                strRemarksAtten = "Swipes missing (less then required)";
                            }
                            else if (TotHrs >= objShift.TotalHrs && (objShift.IsLateCutOffTime == 0 && objShift.IsLateCutOffOutTime == 0))
                            {
                                // Without cut-off rules, full shift hours give DP for the whole
                                // day. At least half the hours give one DP half and one ABS half.
                                dv.RowFilter = "SpineType='DP'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "DP";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (TotHrs >= objShift.HalfHrs && (objShift.IsLateCutOffTime == 0 && objShift.IsLateCutOffOutTime == 0))
                            {
                                // The half with more lost time becomes ABS. Example: In 11:00 on a
                                // 09:00 shift with an on-time Out makes the first half ABS with
                                // "Late entry". An on-time In with an early Out makes the second
                                // half ABS.
                                if (TimeDiff(Convert.ToDateTime(InTime), InTime1) > TimeDiff(OutTime1, Convert.ToDateTime(OutTime)))
                                {
                                    dv.RowFilter = "SpineType='ABS'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "ABS";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    strRemarksAtten = "Late entry (In Cutoff) ";
                                    dv.RowFilter = "SpineType='DP'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType2 = "DP";
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                }
                                else
                                {
                                    dv.RowFilter = "SpineType='DP'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "DP";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    dv.RowFilter = "SpineType='ABS'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType2 = "ABS";
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    strRemarksAtten = "Early going (Out Cutoff) ";
                                }
                            }
                            else if ((objShift.IsLateCutOffTime == 1 || objShift.IsLateCutOffOutTime == 1) && mCardPunch > 1)
                            {
                                // Cut-off rules (IsLateCutOffTime or IsLateCutOffOutTime) apply to
                                // employees needing more than one swipe. An In before InCutOffTime
                                // first gives DP for the day, and the hour checks below may split
                                // it.
                                if (Convert.ToDateTime(InTime) < Convert.ToDateTime(objShift.InCutOffTime) && objShift.IsLateCutOffTime == 1)
                                {
                                    dv.RowFilter = "SpineType='DP'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "DP";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    // Between half and full hours the larger of LateHrs and
                                    // EarlyHrs decides. More lateness makes the first half ABS and
                                    // a blank second half DP. Otherwise a blank second half
                                    // becomes ABS and a blank first half DP.
                                    if (objShift.TotalHrs > 0 && TotHrs < objShift.TotalHrs && TotHrs >= objShift.HalfHrs)
                                    {
                                        if (LateHrs > EarlyHrs)
                                        {
                                            dv.RowFilter = "SpineType='ABS'";
                                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                                            AutoInAppType1 = "ABS";
                                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                            tHrs2 = 0.5;
                                            strRemarksAtten = "Total Hrs not completed";
                                            if (AutoInAppType2 == "")
                                            {
                                                dv.RowFilter = "SpineType='DP'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = "DP";
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AutoInAppType1 == "")
                                            {
                                                dv.RowFilter = "SpineType='DP'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType1 = "DP";
                                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                            }
                                            tHrs2 = 0.5;
                                            if (AutoInAppType2 == "")
                                            {
                                                dv.RowFilter = "SpineType='ABS'";
                                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                                AutoInAppType2 = "ABS";
                                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                                strRemarksAtten = "Total Hrs not completed";
                                            }
                                        }
                                    }
                                    // Below half hours the whole day is ABS, even with an In
                                    // before the cut-off.
                                    if (objShift.TotalHrs > 0 && TotHrs < objShift.HalfHrs)
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = "ABS";
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 1;
                                        AutoInAppType2 = "---";
                                        AutoAtteType2 = "---";
                                        strRemarksAtten = "Total Hrs not completed";
                                    }
                                }
                                // An In at or after InCutOffTime, or an Out at or before
                                // InCutOffTime_Out, makes the first half ABS when it is blank, DP
                                // or came from a cancellation.
                                if ((Convert.ToDateTime(InTime) >= Convert.ToDateTime(objShift.InCutOffTime) || Convert.ToDateTime(OutTime) <= objShift.InCutOffTime_Out) && objShift.IsLateCutOffTime == 1)
                                {
                                    if (flgRefLeave || AutoInAppType1 == "" || AutoInAppType1 == "DP")
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = "ABS";
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 0.5;
                                        strRemarksAtten = "Late entry (In Cutoff)";
                                    }
                                    // The second half then becomes DP, unless the first half still
                                    // holds a full-day OD or CO+ from leave.
                                    if ((flgRefLeave || AutoInAppType2 == "" || AutoInAppType2 == "DP") && (tHrs2 < 1 || (AutoInAppType1 != "OD" && AutoInAppType1 != "CO+")))
                                    {
                                        dv.RowFilter = "SpineType='DP'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "DP";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 0.5;
                                    }
                                }
                                // If the second half is DP but total hours are below half, it
                                // becomes ABS too.
                                if ((Convert.ToDateTime(InTime) >= Convert.ToDateTime(objShift.InCutOffTime) || Convert.ToDateTime(OutTime) <= objShift.InCutOffTime_Out) && AutoInAppType2 == "DP" && objShift.HalfHrs > 0 && TotHrs < objShift.HalfHrs && objShift.IsLateCutOffTime == 1)
                                {
                                    if (flgRefLeave || AutoInAppType2 == "" || AutoInAppType2 == "DP")
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "ABS";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 0.5;
                                        strRemarksAtten = "Early going (out Cutoff)";
                                    }
                                }
                                // An Out at or before OutCutOffTime, or an In at or after
                                // OutCutOffTime_In, makes the second half ABS when it is blank, DP
                                // or came from a cancellation.
                                if ((Convert.ToDateTime(OutTime) <= Convert.ToDateTime(objShift.OutCutOffTime) || Convert.ToDateTime(InTime) >= objShift.OutCutOffTime_In) && objShift.IsLateCutOffOutTime == 1)
                                {
                                    if (flgRefLeave || AutoInAppType2 == "" || AutoInAppType2 == "DP")
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "ABS";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 0.5;
                                        strRemarksAtten = "Early going (out Cutoff)";
                                    }
                                }
                                if (Convert.ToDateTime(InTime) >= Convert.ToDateTime(objShift.InCutOffTime) && AutoInAppType2 == "DP" && objShift.HalfHrs > 0 && TotHrs < objShift.HalfHrs && objShift.IsLateCutOffTime == 1)
                                {
                                    if (flgRefLeave || AutoInAppType2 == "" || AutoInAppType2 == "DP")
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "ABS";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                        tHrs2 = 0.5;
                                        strRemarksAtten = "Early going (out Cutoff)";
                                    }
                                }
                                // Two ABS halves are saved as one full-day ABS.
                                if (AutoInAppType1 == "ABS" && AutoInAppType2 == "ABS")
                                {
                                    dv.RowFilter = "SpineType='ABS'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "ABS";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                            else
                            {
                                // Any other case without leave is a full-day ABS. This covers
                                // hours below half without cut-off rules, or cut-off rules for
                                // someone needing at most one swipe.
                                if (!flgOnL)
                                {
                                    dv.RowFilter = "SpineType='ABS'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "ABS";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        else
                        {
                            // Shifts without these rules: no swipes at all (zero hours and both
                            // times at the midnight placeholder) give ABS, and any swipe gives DP
                            // unless the employee is on leave.
                            if (TotHrs == 0 && InTime == new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0) && OutTime == new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0))
                            {
                                dv.RowFilter = "SpineType='ABS'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "ABS";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                                strRemarksAtten = "Swipe data not available";
                            }
                            else
                            {
                                if (!flgOnL)
                                {
                                    dv.RowFilter = "SpineType='DP'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "DP";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a live swipe no hours are computed, but the scheduled times and
                        // the midnight placeholders are still set for saving.
                        InTime1 = objShift.InTime;
                        OutTime1 = objShift.OutTime;
                        if (InTime == null)
                        {
                            InTime = new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0);
                        }
                        if (OutTime == null)
                        {
                            OutTime = new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0);
                        }
                    }

                    //---check weekly off
                    holidays = "," + holidays + ",";
                    // Wrapping the list in commas lets each code be matched exactly with Contains.
                    bool flgSatTime = false, flgSunTime = false;
                    // Codes made of a weekday number followed by 7 or 8 depend on
                    // GlobalFunctions.WeekNumber_year(mdate). When it is even, the weekday
                    // followed by 8 is looked for; when it is odd, the weekday followed by 7.
                    // Example: a Saturday (weekday 7) with an even value matches ",78,". The C#
                    // concatenation appends the digit as text.
                    if (holidays.Contains(",18,") || holidays.Contains(",17,") || holidays.Contains(",28,") || holidays.Contains(",27,") || holidays.Contains(",38,") || holidays.Contains(",37,")
                            || holidays.Contains(",48,") || holidays.Contains(",47,") || holidays.Contains(",58,") || holidays.Contains(",57,") || holidays.Contains(",68,")
                            || holidays.Contains(",67,") || holidays.Contains(",78,") || holidays.Contains(",77,"))
                    {
                        if (TorriTix.GlobalFunctions.WeekNumber_year(mdate) % 2 == 0)
                        {
                            if (holidays.Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mdate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + 8 + ","))
                            {
                                flgSatTime = true;
                            }
                        }
                        else
                        {
                            if (holidays.Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mdate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + 7 + ","))
                            {
                                flgSunTime = true;
                            }
                        }
                    }
                    // The shift's own IsWeeklyOff flag is the default. Whenever the query returns
                    // a dataset, the flag is replaced by whether a ShiftTrans row dated exactly
                    // mDate with this weekly-off shift exists.
                    bool flgShiftwo = Convert.ToBoolean(objShift.IsWeeklyOff);

                    //--At shift level
                    sb.Clear();
                    sb.Append(" Select TransId,ShiftTrans.ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Inner Join Shifts On Shifts.ShiftID =  ShiftTrans.ShiftID");
                    sb.Append(" Where emp_code = ? and dt = ? And Shifts.ShiftId = ? And IsWeeklyOff = 1");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = mEmpCode;
                    mCmd1.Parameters.Add("@dt_today", OleDbType.DBDate).Value = mDate;
                    mCmd1.Parameters.Add("@ShiftId1", OleDbType.Integer).Value = objShift.ShiftId;
                    mCmd1.CommandText = sb.ToString();
                    DataSet mDs = new DataSet();
                    mDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDs != null)
                    {
                        if (mDs.Tables[0].Rows.Count > 0)
                        {
                            flgShiftwo = true;
                        }
                        else
                        {
                            flgShiftwo = false;
                        }
                    }

                    // The day is a weekly off when any of these holds: the code made from the
                    // weekday number followed by the value GlobalFunctions.WeekNumber gives for
                    // the day of the month is listed (weekday 1 with a value of 2 gives ",12,"), a
                    // week-parity code matched, or the shift marks the day.
                    if (holidays.Contains("," + Microsoft.VisualBasic.DateAndTime.Weekday(mdate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + TorriTix.GlobalFunctions.WeekNumber(mdate.Day) + ",")
                            || flgSunTime == true || flgSatTime == true || flgShiftwo == true)
                    {
                        boolWO = 1;
                        flgWO = true;
                        // Weekly off with day-work counted (DayWork 1, DayWorkCal 0 or 2) and two
                        // swipes needed. Below half hours the day is WO. Between half and full
                        // hours, one half is WO and the other WOP (CO+ when ConvertWOPtoCo is 1),
                        // and the half with more lost time becomes WO.
                        if (objShift.DayWork == 1 && (Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 2))
                        {
                            if (TotHrs < objShift.HalfHrs && mCardPunch == 2)
                            {
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "WO";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (TotHrs < objShift.TotalHrs && TotHrs >= objShift.HalfHrs && mCardPunch == 2)
                            {
                                if (TimeDiff(Convert.ToDateTime(InTime), InTime1) > TimeDiff(OutTime1, Convert.ToDateTime(OutTime)))
                                {
                                    dv.RowFilter = "SpineType='WO'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "WO";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    if (objShift.ConvertWOPtoCo == 1)
                                    {
                                        AutoInAppType2 = "CO+";//--- for 2nd HALF
                                    }
                                    else
                                    {
                                        AutoInAppType2 = "WOP";//--- for 2nd HALF
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    // A first-half OD from leave turns that half into WOP or CO+
                                    // as well. If both halves end up equal, the day is saved as
                                    // one full-day type.
                                    if (swipDAType == "OD")
                                    {
                                        if (objShift.ConvertWOPtoCo == 1)
                                        {
                                            AutoInAppType1 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType1 = "WOP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                        if (AutoInAppType1 == AutoInAppType2)
                                        {
                                            AutoInAppType2 = "---";
                                            AutoAtteType2 = "---";
                                            tHrs2 = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    if (objShift.ConvertWOPtoCo == 1)
                                    {
                                        AutoInAppType1 = "CO+";//--- for First HALF
                                    }
                                    else
                                    {
                                        AutoInAppType1 = "WOP";//--- for First HALF
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    dv.RowFilter = "SpineType='WO'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType2 = "WO";
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    // A second-half OD from leave is converted the same way in the
                                    // mirrored case.
                                    if (swipDPType == "OD")
                                    {
                                        if (objShift.ConvertWOPtoCo == 1)
                                        {
                                            AutoInAppType2 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType2 = "WOP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                        if (AutoInAppType1 == AutoInAppType2)
                                        {
                                            AutoInAppType2 = "---";
                                            AutoAtteType2 = "---";
                                            tHrs2 = 1;
                                        }
                                    }
                                }
                            }
                            else if (objShift.DayWork == 1 && (mCardPunch > mCounter || mCardPunch == 0))
                            {
                                // Day-work shifts with too few swipes, or none needed, keep a
                                // plain WO.
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "WO";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                // Other weekly offs with work become WOP or CO+. A partial day
                                // whose second half was ABS gets WO in that half.
                                if (objShift.ConvertWOPtoCo == 1)
                                {
                                    AutoInAppType1 = "CO+";
                                }
                                else
                                {
                                    AutoInAppType1 = "WOP";
                                }
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                if (AutoInAppType2 == "ABS" && tHrs2 < 1)
                                {
                                    AutoInAppType2 = "WO";
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                }
                                else
                                {
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        else if (objShift.Swapping == 1)
                        {
                            // With Swapping 1, too few swipes give WO. On a half day, DP halves
                            // become WOP/CO+ and "---" or ABS halves become WO. On a full day, ABS
                            // becomes WO and anything else WOP/CO+.
                            if (mCardPunch > mCounter || mCardPunch == 0)
                            {
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "WO";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                if (tHrs2 == 0.5)
                                {
                                    if (AutoInAppType1 == "DP")
                                    {
                                        if (objShift.ConvertWOPtoCo == 1)
                                        {
                                            AutoInAppType1 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType1 = "WOP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType2 == "DP")
                                    {
                                        if (objShift.ConvertWOPtoCo == 1)
                                        {
                                            AutoInAppType2 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType2 = "WOP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType1 == "---" || AutoInAppType1 == "ABS")
                                    {
                                        dv.RowFilter = "SpineType='WO'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = "WO";
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType2 == "---" || AutoInAppType2 == "ABS")
                                    {
                                        dv.RowFilter = "SpineType='WO'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "WO";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    }
                                }
                                else
                                {
                                    if (AutoInAppType1 == "ABS" && tHrs2 == 1)
                                    {
                                        // The WO code set here is looked up like the others below.
                                        AutoInAppType1 = "WO";
                                    }
                                    else
                                    {
                                        if (objShift.ConvertWOPtoCo == 1)
                                        {
                                            AutoInAppType1 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType1 = "WOP";
                                        }
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        else if ((objShift.DayWork == 1 && Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 1) || (objShift.DayWork == 0 && TotHrs > 0))
                        {
                            // DayWorkCal 1, or no day-work rule with hours recorded: when no
                            // swipes are needed the day is WO, otherwise WOP or CO+.
                            if (mCardPunch == 0)
                            {
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "WO";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                if (objShift.ConvertWOPtoCo == 1)
                                {
                                    AutoInAppType1 = "CO+";
                                }
                                else
                                {
                                    AutoInAppType1 = "WOP";
                                }
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                        }
                        else
                        {
                            // Remaining weekly offs are plain WO for the whole day.
                            dv.RowFilter = "SpineType='WO'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoInAppType1 = "WO";
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }
                        // A full-day OD from leave on a weekly off makes the whole day WOP or CO+.
                        // A half-day OD converts only its half, and the other half becomes WO when
                        // it was "---" or ABS.
                        if (swipDAType == "OD" && tportion == 1 && boolWO == 1)
                        {
                            if (objShift.ConvertWOPtoCo == 1)
                            {
                                AutoInAppType1 = "CO+";
                            }
                            else
                            {
                                AutoInAppType1 = "WOP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }

                        if (swipDAType == "OD" && tportion == 0.5 && boolWO == 1 && (AutoInAppType1 != "CO+" && AutoInAppType1 != "WOP" && tHrs2 == 1))
                        {
                            if (objShift.ConvertWOPtoCo == 1)
                            {
                                AutoInAppType1 = "CO+";
                            }
                            else
                            {
                                AutoInAppType1 = "WOP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = tportion;
                            if (AutoInAppType2 == "---" || AutoInAppType2 == "ABS")
                            {
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType2 = "WO";
                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            }
                        }
                        else if (swipDPType == "OD" && tportion == 0.5 && boolWO == 1)
                        {
                            if (objShift.ConvertWOPtoCo == 1)
                            {
                                AutoInAppType2 = "CO+";
                            }
                            else
                            {
                                AutoInAppType2 = "WOP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = tportion;
                            if (AutoInAppType1 == "---" || AutoInAppType1 == "ABS")
                            {
                                dv.RowFilter = "SpineType='WO'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "WO";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            }
                        }

                        // With LateMarkCal 0, no late marks are kept on weekly offs.
                        if (Microsoft.VisualBasic.Conversion.Val(objShift.LateMarkCal) == 0)
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                    }

                    //---check holidays
                    sb.Remove(0, sb.Length);
                    // The day is a holiday when the employee's calendar lists mdate. The holiday
                    // rules mirror the weekly-off ones with PH and PHP (CO+ when ConvertPHPtoCo is
                    // 1). They run afterwards, so a holiday overrides a weekly-off result, with WO
                    // treated like ABS and WOP like DP.
                    sb.Append(" SELECT Holidays.Dt FROM empinfo,Holidays WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                    sb.Append(" and empinfo.emp_code=? and Holidays.Dt=? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                    mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                    mCmd1.Parameters["@Dt"].Value = mdate;
                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDataReader.HasRows == true)
                    {
                        boolPH = 1;
                        flgPH = true;
                        // Day-work on holidays with DayWorkCal 0 or 2 and two swipes needed: below
                        // half hours PH; between half and full, one half PH and the other PHP or
                        // CO+, chosen by lost time.
                        if (objShift.DayWork == 1 && (Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 2))
                        {
                            if (TotHrs < objShift.HalfHrs && mCardPunch == 2)
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (TotHrs < objShift.TotalHrs && TotHrs >= objShift.HalfHrs && mCardPunch == 2)
                            {
                                if (TimeDiff(Convert.ToDateTime(InTime), InTime1) > TimeDiff(OutTime1, Convert.ToDateTime(OutTime)))
                                {
                                    dv.RowFilter = "SpineType='PH'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType1 = "PH";
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    if (objShift.ConvertPHPtoCo == 1)
                                    {
                                        AutoInAppType2 = "CO+";
                                    }
                                    else
                                    {
                                        AutoInAppType2 = "PHP";
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                }
                                else
                                {
                                    if (objShift.ConvertPHPtoCo == 1)
                                    {
                                        AutoInAppType1 = "CO+";
                                    }
                                    else
                                    {
                                        AutoInAppType1 = "PHP";
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                    dv.RowFilter = "SpineType='PH'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoInAppType2 = "PH";
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 0.5;
                                }
                            }
                            else if (objShift.Swapping == 1 && (mCardPunch > mCounter || mCardPunch == 0))
                            {
                                // With too few swipes, or none needed, the holiday is PH for the
                                // whole day. This is checked first for Swapping 1, then for
                                // day-work shifts.
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else if (objShift.DayWork == 1 && (mCardPunch > mCounter || mCardPunch == 0))
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                if (objShift.ConvertPHPtoCo == 1)
                                {
                                    AutoInAppType1 = "CO+";
                                }
                                else
                                {
                                    AutoInAppType1 = "PHP";
                                }
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                // A partial second half that was ABS or WO becomes PH; otherwise
                                // the holiday is one full-day type.
                                if ((AutoInAppType2 == "ABS" || AutoInAppType2 == "WO") && tHrs2 < 1)
                                {
                                    AutoInAppType2 = "PH";
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                }
                                else
                                {
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        else if (objShift.Swapping == 1)
                        {
                            // With Swapping 1, too few swipes give PH. On a half day, DP or WOP
                            // becomes PHP/CO+, and "---", ABS or WO becomes PH. On a full day, ABS
                            // or WO becomes PH and anything else PHP/CO+.
                            if (mCardPunch > mCounter || mCardPunch == 0)
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                if (tHrs2 == 0.5)
                                {
                                    if (AutoInAppType1 == "DP" || AutoInAppType1 == "WOP")
                                    {
                                        if (objShift.ConvertPHPtoCo == 1)
                                        {
                                            AutoInAppType1 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType1 = "PHP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType2 == "DP" || AutoInAppType2 == "WOP")
                                    {
                                        if (objShift.ConvertPHPtoCo == 1)
                                        {
                                            AutoInAppType2 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType2 = "PHP";
                                        }
                                        dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType1 == "---" || AutoInAppType1 == "ABS" || AutoInAppType1 == "WO")
                                    {
                                        dv.RowFilter = "SpineType='PH'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = "PH";
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    }
                                    if (AutoInAppType2 == "---" || AutoInAppType2 == "ABS" || AutoInAppType2 == "WO")
                                    {
                                        dv.RowFilter = "SpineType='PH'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType2 = "PH";
                                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                    }
                                }
                                else
                                {
                                    if ((AutoInAppType1 == "ABS" || AutoInAppType1 == "WO") && tHrs2 == 1)
                                    {
                                        AutoInAppType1 = "PH";
                                    }
                                    else
                                    {
                                        if (objShift.ConvertPHPtoCo == 1)
                                        {
                                            AutoInAppType1 = "CO+";
                                        }
                                        else
                                        {
                                            AutoInAppType1 = "PHP";
                                        }
                                    }
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    tHrs2 = 1;
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        else if ((objShift.DayWork == 1 && Microsoft.VisualBasic.Conversion.Val(objShift.DayWorkCal) == 1) || (objShift.DayWork == 0 && TotHrs > 0))
                        {
                            if (mCardPunch == 0)
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                            else
                            {
                                if (objShift.ConvertPHPtoCo == 1)
                                {
                                    AutoInAppType1 = "CO+";
                                }
                                else
                                {
                                    AutoInAppType1 = "PHP";
                                }
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                tHrs2 = 1;
                                AutoInAppType2 = "---";
                                AutoAtteType2 = "---";
                            }
                        }
                        else
                        {
                            dv.RowFilter = "SpineType='PH'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoInAppType1 = "PH";
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }
                        // OD from leave on a holiday is converted as on a weekly off: a full-day
                        // OD makes the day PHP/CO+, a half-day OD only its half.
                        if (swipDAType == "OD" && tportion == 1 && boolPH == 1)
                        {
                            if (objShift.ConvertPHPtoCo == 1)
                            {
                                AutoInAppType1 = "CO+";
                            }
                            else
                            {
                                AutoInAppType1 = "PHP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }

                        if (swipDAType == "OD" && tportion == 0.5 && boolPH == 1 && (AutoInAppType1 != "CO+" && AutoInAppType1 != "PHP" && tHrs2 == 1))
                        {
                            if (objShift.ConvertPHPtoCo == 1)
                            {
                                AutoInAppType1 = "CO+";
                            }
                            else
                            {
                                AutoInAppType1 = "PHP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = tportion;
                            if (AutoInAppType2 == "---" || AutoInAppType2 == "ABS")
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType2 = "PH";
                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            }
                        }
                        else if (swipDPType == "OD" && tportion == 0.5 && boolPH == 1)
                        {
                            if (objShift.ConvertPHPtoCo == 1)
                            {
                                AutoInAppType2 = "CO+";
                            }
                            else
                            {
                                AutoInAppType2 = "PHP";
                            }
                            dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            tHrs2 = tportion;
                            if (AutoInAppType1 == "---" || AutoInAppType1 == "ABS")
                            {
                                dv.RowFilter = "SpineType='PH'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoInAppType1 = "PH";
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            }
                        }

                        // With LateMarkCal 0, late marks are dropped on holidays as well.
                        if (Microsoft.VisualBasic.Conversion.Val(objShift.LateMarkCal) == 0)
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                    }
                    // The holiday reader stays open through the branches above and is closed only
                    // here.
                    mDataReader.Close();

                    //---sandwich rule
                    if (flgFound == true)
                    {
                        // The sandwich rule applies only to days with existing data that are not
                        // locked. With Atten_BetweenWOPH "1", the configured check returns NON or
                        // a sandwich result.
                        if (!(objDailyAttenInfo.DayLock > 0))
                        {
                            if (objUserSetup.Atten_BetweenWOPH == "1")
                            {
                                if (objUserSetup.AltSandwichRule == "Y")
                                {
                                    // CheckForAbsent_new also receives the current first-half
                                    // type.
                                    Sandwich = CheckForAbsent_new(mEmpCode, mdate, AutoInAppType1);
                                }
                                else
                                {
                                    Sandwich = CheckForAbsent(mEmpCode, mdate);
                                }
                            }
                            // A "WO/PH" result on a WO or PH day becomes the day's own type when
                            // Atten_BetweenWOPHtoABS is "1".
                            if (Sandwich == "WO/PH" && objUserSetup.Atten_BetweenWOPHtoABS == "1"
                            && (AutoInAppType1 == "PH" || AutoInAppType1 == "WO"))
                            {
                                Sandwich = AutoInAppType1;
                            }
                            //-----for Exclude grade
                            sb.Clear();
                            // excludeWOPH of the employee's grade. When it is "1", any WO or PH
                            // day passes the type test below, but a change still needs a sandwich
                            // result other than NON.
                            sb.Append(" SELECT excludeWOPH FROM leave_info Where leave_info.gr_code = ? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar).Value = objEmpInfo.Grade;
                            mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader.HasRows)
                            {
                                mDataReader.Read();
                                strExcludeWOPH = Convert.ToString(mDataReader["excludeWOPH"] + "");
                            }
                            mDataReader.Close();

                            // Atten_BetweenWOPHtoAll chooses the days the rule touches: "2" WO
                            // only, "1" PH only, "0" both. The day then becomes ABS with the
                            // remark "Sandwich rule" when Atten_BetweenWOPHtoABS is "0", or the
                            // sandwich result's type when it is "1".
                            if ((Sandwich != "NON" && objUserSetup.Atten_BetweenWOPHtoAll == "2" && AutoInAppType1 == "WO") || (Sandwich != "NON" && objUserSetup.Atten_BetweenWOPHtoAll == "1" && AutoInAppType1 == "PH") || (Sandwich != "NON" && objUserSetup.Atten_BetweenWOPHtoAll == "0" && (AutoInAppType1 == "WO" || AutoInAppType1 == "PH")) || (strExcludeWOPH == "1" && (AutoInAppType1 == "WO" || AutoInAppType1 == "PH")))
                            {
                                if (Sandwich != "NON" && objUserSetup.Atten_BetweenWOPH == "1")
                                {
                                    if (objUserSetup.Atten_BetweenWOPHtoABS == "0")
                                    {
                                        dv.RowFilter = "SpineType='ABS'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = "ABS";
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                        strRemarksAtten = "Sandwich rule";
                                    }
                                    else if (objUserSetup.Atten_BetweenWOPHtoABS == "1")
                                    {
                                        dv.RowFilter = "SpineType='" + Sandwich + "'";
                                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                                        AutoInAppType1 = Sandwich;
                                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                    }
                                }
                            }
                        }
                    }

                    // Restores the total from before the monthly grace, so OT and the saved total
                    // use the hours actually recorded.
                    TotHrs = savedTotHrs;
                    //---overtime
                    if (objShift.OverTime == 1 && (objShift.DayOT == 0 || (objShift.DayOT == 1 && flgWO == false && flgPH == false)
                        || (objShift.DayOT == 2 && (flgWO == true || flgPH == true))))
                    {
                        // This block runs only when the shift allows OT on this kind of day: DayOT
                        // 0 on every day, 1 only on working days, 2 only on weekly offs and
                        // holidays. Otherwise OT is 0, which also drops approved OT copied
                        // earlier. WeeklyOffHrsOT on a weekly off or holiday makes all hours OT
                        // when neither side needs approval.
                        if (objShift.WeeklyOffHrsOT == 1 && (flgWO == true || flgPH == true))
                        {
                            if (objShift.InOtApprov == 0 && objShift.OutOtApprov == 0)
                            {
                                InOutOTHrs = TotHrs;
                            }
                        }
                        else
                        {
                            // With OTType "H", extra hours beyond MinOTHrs count. IncludeinOT "Y"
                            // pays all extra hours; otherwise only the part above the minimum is
                            // paid, so 1:30 extra with a 0:30 minimum gives 1:30 or 1:00. OtApprov
                            // sets both approval flags to Y.
                            if (objShift.OTType == "H")
                            {
                                if (extraHrs > 0 && extraHrs > objShift.MinOTHrs)
                                {
                                    if (objShift.IncludeinOT == "Y")
                                    {
                                        InOutOTHrs = extraHrs;
                                    }
                                    else
                                    {
                                        InOutOTHrs = GetTimeDiff(ConvertToTime(extraHrs), ConvertToTime(objShift.MinOTHrs));
                                    }
                                    if (objShift.OtApprov == 1)
                                    {
                                        InOutOTHrsApp = "Y";
                                        InOutOTHrsApp2 = "Y";
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise OT comes from arriving early (negative LateHrs) beyond
                                // MinInOTHrs and leaving late (negative EarlyHrs) beyond
                                // MinOutOTHrs. With OtApprov, each side also needs approval on the
                                // existing data when the shift requires it.
                                if (objShift.OtApprov == 1)
                                {
                                    if ((LateHrs < 0 && Math.Abs(LateHrs) > objShift.MinInOTHrs && ((objShift.InOtApprov == 1 && objDailyAttenInfo.InOTApprov.ToUpper() == "Y") || objShift.InOtApprov == 0))
                                            || (EarlyHrs < 0 && Math.Abs(EarlyHrs) > objShift.MinOutOTHrs && ((objShift.OutOtApprov == 1 && objDailyAttenInfo.OutOTApprov.ToUpper() == "Y") || objShift.OutOtApprov == 0)))
                                    {
                                        // If either side qualifies, the starting value is reset,
                                        // so the sides below are added to zero rather than to
                                        // approved OT.
                                        InOutOTHrs = 0;
                                    }
                                    if (LateHrs < 0 && Math.Abs(LateHrs) > objShift.MinInOTHrs && ((objShift.InOtApprov == 1 && objDailyAttenInfo.InOTApprov.ToUpper() == "Y") || objShift.InOtApprov == 0))
                                    {
                                        if (objShift.IncludeinOT == "Y")
                                        {
                                            InOutOTHrs = Math.Abs(LateHrs);
                                        }
                                        else
                                        {
                                            InOutOTHrs = GetTimeDiff(ConvertToTime(Math.Abs(LateHrs)), ConvertToTime(objShift.MinInOTHrs));
                                        }
                                    }
                                    if (EarlyHrs < 0 && Math.Abs(EarlyHrs) > objShift.MinOutOTHrs && ((objShift.OutOtApprov == 1 && objDailyAttenInfo.OutOTApprov.ToUpper() == "Y") || objShift.OutOtApprov == 0))
                                    {
                                        if (objShift.IncludeinOT == "Y")
                                        {
                                            InOutOTHrs = AddTime(ConvertToTime(Math.Abs(EarlyHrs)), ConvertToTime(InOutOTHrs));
                                        }
                                        else
                                        {
                                            InOutOTHrs = AddTime(ConvertToTime(InOutOTHrs), ConvertToTime(Math.Abs(EarlyHrs)));
                                            InOutOTHrs = GetTimeDiff(ConvertToTime(InOutOTHrs), ConvertToTime(objShift.MinOutOTHrs));
                                        }
                                    }
                                }
                                else
                                {
                                    // Without OtApprov, the same sides count without any approval
                                    // check.
                                    if ((LateHrs < 0 && Math.Abs(LateHrs) > objShift.MinInOTHrs) || EarlyHrs < 0 && Math.Abs(EarlyHrs) > objShift.MinOutOTHrs)
                                    {
                                        InOutOTHrs = 0;
                                    }
                                    if (LateHrs < 0 && Math.Abs(LateHrs) > objShift.MinInOTHrs)
                                    {
                                        if (objShift.IncludeinOT == "Y")
                                        {
                                            InOutOTHrs = Math.Abs(LateHrs);
                                        }
                                        else
                                        {
                                            InOutOTHrs = GetTimeDiff(ConvertToTime(Math.Abs(LateHrs)), ConvertToTime(objShift.MinInOTHrs));
                                        }
                                    }
                                    if (EarlyHrs < 0 && Math.Abs(EarlyHrs) > objShift.MinOutOTHrs)
                                    {
                                        if (objShift.IncludeinOT == "Y")
                                        {
                                            InOutOTHrs = AddTime(ConvertToTime(Math.Abs(EarlyHrs)), ConvertToTime(InOutOTHrs));
                                        }
                                        else
                                        {
                                            InOutOTHrs = AddTime(ConvertToTime(InOutOTHrs), ConvertToTime(GetTimeDiff(ConvertToTime(Math.Abs(EarlyHrs)), ConvertToTime(objShift.MinOutOTHrs))));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        InOutOTHrs = 0;
                    }
                    // WorkHrsAsOT "Y": on a working day where total hours do not exceed half the
                    // shift, all of them count as OT.
                    if (Convert.ToString(objShift.WorkHrsAsOT ?? "").ToUpper() == "Y" && TotHrs <= objShift.HalfHrs && flgWO == false && flgPH == false)
                    {
                        InOutOTHrs = TotHrs;
                    }
                    // MaxOTHrs caps the daily OT.
                    if (objShift.MaxOTHrs > 0)
                    {
                        InOutOTHrs = Math.Min(objShift.MaxOTHrs, InOutOTHrs);
                    }
                    //-------roundoff to nearest.
                    if (objShift.RoundOffDailyOT == 1 && InOutOTHrs > 0)
                    {
                        // Round-off looks up the two-digit fraction of OT, read as minutes, in the
                        // shift's LateMark rows of type T by range. A mapped value below 60
                        // replaces the fraction, and 60 or more rounds up to the next hour.
                        // Example: 2.47 gives 47; a row mapping it to 60 yields 3.00, one mapping
                        // it to 45 yields 2.45. Without a matching row, OT is unchanged.
                        double xx = 0;
                        // Convert.ToInt32 rounds to the nearest integer, so a product like 46.999
                        // from binary arithmetic still looks up 47.
                        xx = Math.Round(InOutOTHrs - Math.Floor(InOutOTHrs), 2) * 100;
                        if (xx > 0)
                        {
                            sb.Clear();
                            sb.Append(" select LateMark from LateMark where Timefrom <= ? And Timeto >= ? ");
                            sb.Append(" and shiftId=? and TimeType = 'T' ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Timefrom", OleDbType.Integer).Value = Convert.ToInt32(xx);
                            mCmd1.Parameters.Add("@Timeto", OleDbType.Integer).Value = Convert.ToInt32(xx);
                            mCmd1.Parameters.Add("@shiftId", OleDbType.Integer).Value = NotAssignedShiftId;
                            mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader.HasRows)
                            {
                                mDataReader.Read();
                                if (Microsoft.VisualBasic.Conversion.Val(mDataReader["LateMark"] + "") < 60)
                                {
                                    InOutOTHrs = Math.Floor(InOutOTHrs) + Microsoft.VisualBasic.Conversion.Val(mDataReader["LateMark"] + "") / 100;
                                }
                                else
                                {
                                    InOutOTHrs = Math.Floor(InOutOTHrs) + 1;
                                }
                            }
                            mDataReader.Close();
                        }
                    }
                    //-------LateOT Method.
                    if (objShift.LateOT == 1 && (objShift.DayLate == 0 || (objShift.DayLate == 1 && flgWO == false && flgPH == false)
                        || (objShift.DayLate == 2 && (flgWO == true || flgPH == true))) && AutoInAppType1 != "ABS" && AutoInAppType2 != "ABS" && AutoInAppType1 != "WOP" && AutoInAppType1 != "PHP")
                    {
                        // Late OT (nOtHrs) runs on days allowed by DayLate and not ABS, WOP or
                        // PHP. Lateness beyond LateAllowHrs counts in full, and early leaving is
                        // added. With Atten_ConsiderEarlyHrsNOT "1", lateness within the allowance
                        // keeps its sign, staying late is subtracted, and the figure drops to 0
                        // once hours reach the shift length. Example: late 0:20 with allowance
                        // 0:10 and early 0:15 gives 0:35.
                        if (TotHrs != 0)
                        {
                            if (LateHrs > Convert.ToDouble(objShift.LateAllowHrs))
                            {
                                InOutOTHrs2 = Math.Abs(LateHrs);
                            }
                            else
                            {
                                if (objUserSetup.Atten_ConsiderEarlyHrsNOT == "1")
                                {
                                    InOutOTHrs2 = LateHrs;
                                }
                            }
                            if (EarlyHrs > 0)
                            {
                                InOutOTHrs2 = AddTime(ConvertToTime(InOutOTHrs2), ConvertToTime(Math.Abs(EarlyHrs)));
                            }
                            else
                            {
                                if (objUserSetup.Atten_ConsiderEarlyHrsNOT == "1")
                                {
                                    if (EarlyHrs < 0)
                                    {
                                        InOutOTHrs2 = TimeSpanToDouble(ConvertToTime(InOutOTHrs2) - ConvertToTime(Math.Abs(EarlyHrs)), false);
                                    }
                                    else
                                    {
                                        InOutOTHrs2 = AddTime(ConvertToTime(InOutOTHrs2), ConvertToTime(Math.Abs(EarlyHrs)));
                                    }
                                }
                            }
                            if (objUserSetup.Atten_ConsiderEarlyHrsNOT == "1")
                            {
                                if (TotHrs >= ShiftHrs)
                                {
                                    InOutOTHrs2 = 0;
                                }
                            }
                        }
                    }
                    //---Auto CO+
                    if (objShift.CalcAutoCO_plus == 1 && TotHrs > 0)
                    {
                        // Auto CO+ sums the OT minutes of earlier days this month, with the select
                        // clause chosen by database type. The sum can be limited to approved days
                        // and to days above MinDailyOTMinutes. Today's OT is then added under the
                        // same rules.
                        empCOPlus = 0;
                        double totOTHrs = 0;
                        double empComMin = 0;
                        sb.Clear();
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                                {
                                    sb.Append(" select sum([dbo].[InMinutes](OTHrs)) from DailyAtten ");
                                    break;
                                }
                            case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                {
                                    sb.Append(" select sum(InMinutes(OTHrs)) from DailyAtten ");
                                    break;
                                }
                        }
                        sb.Append(" where  emp_code=? and Dt<? and Dt>=? ");
                        if (objShift.OTApprovalReq == 1)
                        {
                            sb.Append(" and (InOTApprov='Y' or OutOTApprov='Y') ");
                        }
                        if (objShift.MinDailyOTMinutes > 0)
                        {
                            sb.Append(" and OTHrs > ");
                            // The minimum goes into the query text as the value ConvertToHrs
                            // gives, while today's OT is compared with it in minutes.
                            sb.Append(ConvertToHrs(Convert.ToInt32(objShift.MinDailyOTMinutes)));
                        }
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                        mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = mdate;
                        mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = monthStartDt;
                        mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDataReader1 != null)
                        {
                            if (mDataReader1.HasRows)
                            {
                                while (mDataReader1.Read())
                                {
                                    totOTHrs = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDataReader1[0] + ""));
                                }
                            }
                            mDataReader1.Close();
                        }
                        // Today's OT counts only when approval is present where required, and only
                        // when it exceeds the daily minimum.
                        if (objShift.OTApprovalReq == 1)
                        {
                            if (objDailyAttenInfo.InOTApprov == "Y" || objDailyAttenInfo.OutOTApprov == "Y")
                            {
                                if (objShift.MinDailyOTMinutes > 0)
                                {
                                    double empOTmin = ConvertToMinutes(InOutOTHrs);
                                    totOTHrs += empOTmin > objShift.MinDailyOTMinutes ? empOTmin : 0;
                                }
                                else
                                {
                                    totOTHrs += ConvertToMinutes(InOutOTHrs);
                                }
                            }
                        }
                        else
                        {
                            if (objShift.MinDailyOTMinutes > 0)
                            {
                                double empOTmin = ConvertToMinutes(InOutOTHrs);
                                totOTHrs += empOTmin > objShift.MinDailyOTMinutes ? empOTmin : 0;
                            }
                            else
                            {
                                totOTHrs += ConvertToMinutes(InOutOTHrs);
                            }
                        }
                        // CO+ already credited this month is turned back into OT minutes: credit ×
                        // OTminutesForCo / DayCoCredit.
                        sb.Clear();
                        sb.Append(" select sum(Co_plus_credit) from DailyAtten ");
                        sb.Append(" where Co_plus_credit>0 and  emp_code= ? and Dt<? and Dt>=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                        mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = mdate;
                        mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = monthStartDt;
                        mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDataReader1 != null)
                        {
                            if (mDataReader1.HasRows)
                            {
                                while (mDataReader1.Read())
                                {
                                    empComMin = Microsoft.VisualBasic.Conversion.Val(mDataReader1[0] + "") * objShift.OTminutesForCo / objShift.DayCoCredit;
                                }
                            }
                            mDataReader1.Close();
                        }
                        // Only whole blocks of OTminutesForCo left over earn credit, each worth
                        // DayCoCredit. Example: 240-minute blocks worth 0.5, 600 minutes of OT and
                        // 0.5 already credited (240 minutes) leave 360 minutes, which is one
                        // block, so this day gets 0.5. The int cast drops the partial block.
                        if (totOTHrs > empComMin)
                        {
                            if (objShift.OTminutesForCo > 0)
                            {
                                empCOPlus = (int)((totOTHrs - empComMin) / objShift.OTminutesForCo) * objShift.DayCoCredit;
                            }
                        }
                    }
                    //---compensation hours for early going
                    int compMinutes = 0;
                    double compHrs = 0;
                    // Compensation: time after the shift's end (negative EarlyHrs) is looked up,
                    // as positive minutes, in the shift's LateMark rows of type S. The mapped
                    // minutes are saved as CompMinHrs, which the next day's compensation step
                    // reads as its credit.
                    if (objShift.CalcCompensation == 1)
                    {
                        if (EarlyHrs < 0)
                        {
                            sb.Clear();
                            sb.Append(" SELECT LateMark FROM LateMark ");
                            sb.Append(" WHERE Timefrom <= ? AND Timeto >=? AND shiftId =? AND TimeType = ?");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Timefrom", OleDbType.Double).Value = ConvertToMinutes(EarlyHrs) * -1;
                            mCmd1.Parameters.Add("@Timeto", OleDbType.Double).Value = ConvertToMinutes(EarlyHrs) * -1;
                            mCmd1.Parameters.Add("@shiftId", OleDbType.Integer).Value = objShift.ShiftId;
                            mCmd1.Parameters.Add("@TimeType", OleDbType.VarChar).Value = "S";
                            mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (mDataReader1 != null)
                            {
                                if (mDataReader1.HasRows)
                                {
                                    while (mDataReader1.Read())
                                    {
                                        compMinutes = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mDataReader1["LateMark"] + ""));
                                        compHrs = ConvertToHrs(compMinutes);
                                    }
                                }
                                mDataReader1.Close();
                            }
                            // When the compensation is at least the hours worked, shift-length In
                            // and Out swipes are inserted for the next day, marked like the other
                            // auto-inserted swipes. For a night shift, the Out lands two days
                            // after mdate.
                            if (compHrs >= TotHrs && TotHrs > 0)
                            {
                                DateTime nextDay = mdate.Date.AddDays(1);
                                sb.Clear();
                                sb.Append(" INSERT INTO Attendence ");
                                sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime,UserMacName) ");
                                sb.Append(" VALUES (?, ?, ?, ?, ?, ?, ?, ?,?) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entry_time", OleDbType.Date);
                                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                                // Each inserted row takes a new SrNo. The same command is reused
                                // for the Out row with its values changed.
                                mCmd1.Parameters["@SrNo"].Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                                mCmd1.Parameters["@dt"].Value = nextDay;
                                mCmd1.Parameters["@in_out"].Value = "I";
                                mCmd1.Parameters["@entry_time"].Value = objShift.InTime;
                                mCmd1.Parameters["@OfficeWork"].Value = "M";
                                mCmd1.Parameters["@OriIn_out"].Value = "K";
                                mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, objShift.InTime.Hour, objShift.InTime.Minute, 0);
                                mCmd1.Parameters["@UserMacName"].Value = "Auto added for compensation hrs.";
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                mCmd1.Parameters["@SrNo"].Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                mCmd1.Parameters["@in_out"].Value = "O";
                                mCmd1.Parameters["@entry_time"].Value = objShift.OutTime;
                                if (Convert.ToString(objShift.nightshift ?? "") == "Y")
                                {
                                    DateTime outDay = mdate.Date.AddDays(2);
                                    mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(outDay.Year, outDay.Month, outDay.Day, objShift.OutTime.Hour, objShift.OutTime.Minute, 0);
                                }
                                else
                                {
                                    mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, objShift.OutTime.Hour, objShift.OutTime.Minute, 0);
                                }
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }

                    //---final attendance type
                    if (AutoAtteType1 != "---" && AutoAtteType1 != "" && AutoAtteType2 != "---" && AutoAtteType2 != "" && tHrs2 == 1)
                    {
                        // Two real types with portion 1 means each half has its own type, so the
                        // portion becomes 0.5.
                        tHrs2 = 0.5;
                    }
                    // Nothing has been decided for a past or current date. On Swapping 1,
                    // employees needing no swipes get DP; everyone else gets ABS with a remark.
                    // Future dates stay empty and are not saved below.
                    if (AutoInAppType1 == "" && AutoInAppType2 == "" && tHrs2 == 0 && mdate <= DateTime.Now.Date && mCardPunch == 0 && objShift.Swapping == 1)
                    {
                        dv.RowFilter = "SpineType='DP'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType1 = "DP";
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = 1;
                        AutoInAppType2 = "---";
                        AutoAtteType2 = "---";
                    }
                    if (AutoInAppType1 == "" && AutoInAppType2 == "" && tHrs2 == 0 && mdate <= DateTime.Now.Date)
                    {
                        dv.RowFilter = "SpineType='ABS'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType1 = "ABS";
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = 1;
                        AutoInAppType2 = "---";
                        AutoAtteType2 = "---";
                        strRemarksAtten = "Default ABS (Swipe not available)";
                    }
                    // Swipes exist but the first half ended ABS, so leave is put back: a
                    // first-half leave type replaces ABS. If that leave was a half day over a
                    // full-day ABS, the second half becomes ABS. A second-half leave fills the
                    // second half instead.
                    if (AutoInAppType1 == "ABS" && boolISSwipe == 1 && (swipDAType != "" && swipDAType != "---"))
                    {
                        dv.RowFilter = "SpineType='" + swipDAType + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType1 = swipDAType;
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        if (tportion == 0.5 && AutoInAppType2 == "---")
                        {
                            tHrs2 = tportion;
                            dv.RowFilter = "SpineType='ABS'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoInAppType2 = "ABS";
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                        }
                    }
                    if (AutoInAppType1 == "ABS" && boolISSwipe == 1 && (swipDPType != "" && swipDPType != "---"))
                    {
                        if (tportion == 0.5 && AutoInAppType2 == "---")
                        {
                            tHrs2 = tportion;
                            dv.RowFilter = "SpineType='" + swipDPType + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoInAppType2 = swipDPType;
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                        }
                    }
                    // A second half left ABS takes the full-day leave type when tportion is 1, or
                    // the second-half leave type otherwise.
                    if (AutoInAppType2 == "ABS" && boolISSwipe == 1 && swipDAType != "" && swipDAType != "---" && tportion == 1)
                    {
                        dv.RowFilter = "SpineType='" + swipDAType + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType2 = swipDAType;
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                    }
                    if (AutoInAppType2 == "ABS" && boolISSwipe == 1 && swipDPType != "" && swipDPType != "---" && tportion != 1)
                    {
                        dv.RowFilter = "SpineType='" + swipDPType + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType2 = swipDPType;
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                    }
                    // OD on a weekly off becomes WOP and on a holiday PHP. When both apply, the
                    // weekly-off conversion comes first, so the half becomes WOP.
                    if (boolWO == 1 && AutoInAppType1 == "OD")
                    {
                        dv.RowFilter = "SpineType='WOP'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType1 = "WOP";
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                    }
                    if (boolWO == 1 && AutoInAppType2 == "OD")
                    {
                        dv.RowFilter = "SpineType='WOP'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType2 = "WOP";
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                    }
                    if (boolPH == 1 && AutoInAppType1 == "OD")
                    {
                        dv.RowFilter = "SpineType='PHP'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType1 = "PHP";
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                    }
                    if (boolPH == 1 && AutoInAppType2 == "OD")
                    {
                        dv.RowFilter = "SpineType='PHP'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoInAppType2 = "PHP";
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                    }
                    // CO+ leave overrides worked or off types. A full-day CO+ replaces the whole
                    // day. For a half-day CO+ in the first half, an existing full-day type moves
                    // to the second half. Example: WOP for the day plus a first-half CO+ gives CO+
                    // then WOP, portion 0.5.
                    if (swipDAType == "CO+" && tportion == 1 && (AutoInAppType1 == "DP" || AutoInAppType1 == "OD" || AutoInAppType1 == "WOP" || AutoInAppType1 == "PHP" || AutoInAppType1 == "WO" || AutoInAppType1 == "PH"))
                    {
                        AutoInAppType1 = swipDAType;
                        dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = 1;
                        AutoInAppType2 = "---";
                        AutoAtteType2 = "---";
                    }
                    if (swipDAType == "CO+" && tportion == 0.5 && (AutoInAppType1 == "DP" || AutoInAppType1 == "OD" || AutoInAppType1 == "WOP" || AutoInAppType1 == "PHP" || AutoInAppType1 == "WO" || AutoInAppType1 == "PH"))
                    {
                        if (tHrs2 == 1)
                        {
                            AutoInAppType2 = AutoInAppType1;
                            dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                        }
                        AutoInAppType1 = swipDAType;
                        dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = tportion;
                    }
                    else if (swipDPType == "CO+" && tportion == 0.5 && (AutoInAppType2 == "DP" || AutoInAppType2 == "OD" || AutoInAppType2 == "WOP" || AutoInAppType2 == "PHP" || AutoInAppType2 == "WO" || AutoInAppType2 == "PH"))
                    {
                        if (tHrs2 == 1)
                        {
                            // Mirror case: a second-half CO+ moves a full-day type into the first
                            // half.
                            AutoInAppType1 = AutoInAppType2;
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        }
                        AutoInAppType2 = swipDPType;
                        dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = tportion;
                    }
                    // A second-half CO+ also fills a "---" second half when the first half holds a
                    // full-day worked or off type.
                    if (swipDPType == "CO+" && tportion == 0.5 && ((AutoInAppType1 == "DP" || AutoInAppType1 == "OD" || AutoInAppType1 == "WOP" || AutoInAppType1 == "PHP" || AutoInAppType1 == "WO" || AutoInAppType1 == "PH") && tHrs2 == 1 && AutoInAppType2 == "---"))
                    {
                        AutoInAppType2 = swipDPType;
                        dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                        dv.RowStateFilter = DataViewRowState.CurrentRows;
                        AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                        tHrs2 = tportion;
                    }
                    // Equal halves collapse into one full-day type.
                    if (AutoInAppType1 == AutoInAppType2 && AutoInAppType2 != "")
                    {
                        tHrs2 = 1;
                        AutoInAppType2 = "---";
                        AutoAtteType2 = "---";
                    }
                    // Any half still blank on a half day becomes ABS with the remark "Data not
                    // available".
                    if (tHrs2 == 0.5)
                    {
                        if (AutoInAppType1 == "")
                        {
                            AutoInAppType1 = "ABS";
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            strRemarksAtten = "Data not available";
                        }
                        if (AutoInAppType2 == "")
                        {
                            AutoInAppType2 = "ABS";
                            dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            strRemarksAtten = "Data not available";
                        }
                    }
                    // With ConsiderDPOnSwipeInentry "Y", a full-day ABS with at least one swipe is
                    // shown as DP while the current time is still inside the day's swipe window.
                    if (objUserSetup.ConsiderDPOnSwipeInentry == "Y")
                    {
                        // The window bounds are rebuilt from NShiftCutOff and temp1 exactly as for
                        // the swipe queries.
                        if (AutoInAppType1 == "ABS" && tHrs2 == 1 && mCounter >= 1
                            && DateTime.Now >= (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, objShift.NShiftCutOff.AddMinutes(temp1).Minute, 0)).AddMinutes(1)
                            && DateTime.Now <= objShift.NShiftCutOff)
                        {
                            AutoInAppType1 = "DP";
                            dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                            dv.RowStateFilter = DataViewRowState.CurrentRows;
                            AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                        }
                    }
                    // A day left with no types and no portion is not saved, which is the outcome
                    // for future dates with nothing recorded.
                    if (!(AutoInAppType1 == "" && AutoInAppType2 == "" && tHrs2 == 0))
                    {
                        // For DP halves, the user label can come from a swipe request.
                        // SwipeRequestUserAttenType is a class member refreshed only when
                        // ConsiderSwipeReqUserAttenTypeforRecal is set; otherwise its current
                        // value is used. An empty value leaves the labels alone.
                        if (AutoInAppType1 == "DP" || AutoInAppType2 == "DP")
                        {
                            if (ConsiderSwipeReqUserAttenTypeforRecal)
                            {
                                SwipeRequest sr = new SwipeRequest(mProvider);
                                SwipeRequestUserAttenType = sr.GetSwipeTransUserAttenType(mEmpCode, mdate, true);
                            }
                            if (AutoInAppType1 == "DP" && SwipeRequestUserAttenType != string.Empty)
                            {
                                AutoAtteType1 = SwipeRequestUserAttenType;
                            }
                            if (AutoInAppType2 == "DP" && SwipeRequestUserAttenType != string.Empty)
                            {
                                AutoAtteType2 = SwipeRequestUserAttenType;
                            }
                        }
                        // A full-day type with an empty second half gets the "---" placeholder. A
                        // first half of "---" with no label gets the same label.
                        if (tHrs2 == 1 && AutoInAppType2 == "")
                        {
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }
                        if (AutoInAppType1 == "---" && AutoAtteType1 == "" && tHrs2 != 0.5)
                        {
                            AutoAtteType1 = "---";
                        }
                        // One swipe needed, none found, half day: blank or DP halves become ABS
                        // for past dates and "---" for today or later.
                        if (mCardPunch == 1 && mCounter == 0 && tHrs2 == 0.5)
                        {
                            if (AutoInAppType1 == "" || AutoInAppType1 == "DP")
                            {
                                if (mdate < DateTime.Now.Date)
                                {
                                    AutoInAppType1 = "ABS";
                                    dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                                }
                                else
                                {
                                    AutoInAppType1 = "---";
                                    AutoAtteType1 = "---";
                                }
                            }
                            if (AutoInAppType2 == "" || AutoInAppType2 == "DP")
                            {
                                if (mdate < DateTime.Now.Date)
                                {
                                    AutoInAppType2 = "ABS";
                                    dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                                }
                                else
                                {
                                    AutoInAppType2 = "---";
                                    AutoAtteType2 = "---";
                                }
                            }
                        }
                        // For past dates no half may stay "---". The first half becomes ABS. A
                        // second half on a half day becomes DP if any swipe exists, else ABS.
                        // These labels are set to the codes directly, without the view lookup.
                        if (mdate < DateTime.Now.Date)
                        {
                            if (AutoInAppType1 == "---")
                            {
                                AutoInAppType1 = "ABS";
                                AutoAtteType1 = "ABS";
                            }
                            if (AutoInAppType2 == "---" && !(tHrs2 == 1))
                            {
                                if (mCounter > 0)
                                {
                                    AutoInAppType2 = "DP";
                                    AutoAtteType2 = "DP";
                                }
                                else
                                {
                                    AutoInAppType2 = "ABS";
                                    AutoAtteType2 = "ABS";
                                }
                            }
                        }
                        // Final conversion of WOP to CO+ on weekly offs and of PHP to CO+ on
                        // holidays, when the shift asks for it.
                        if (boolWO == 1 && objShift.ConvertWOPtoCo == 1)
                        {
                            if (AutoInAppType1 == "WOP")
                            {
                                AutoInAppType1 = "CO+";
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            }
                            if (AutoInAppType2 == "WOP")
                            {
                                AutoInAppType2 = "CO+";
                                dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            }
                        }
                        if (boolPH == 1 && objShift.ConvertPHPtoCo == 1)
                        {
                            if (AutoInAppType1 == "PHP")
                            {
                                AutoInAppType1 = "CO+";
                                dv.RowFilter = "SpineType='" + AutoInAppType1 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType1 = dv[0]["UserAttenType"].ToString();
                            }
                            if (AutoInAppType2 == "PHP")
                            {
                                AutoInAppType2 = "CO+";
                                dv.RowFilter = "SpineType='" + AutoInAppType2 + "'";
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                AutoAtteType2 = dv[0]["UserAttenType"].ToString();
                            }
                        }
                        // The conversions can make both halves equal, so they are collapsed again.
                        if (AutoInAppType1 == AutoInAppType2 && AutoInAppType2 != "")
                        {
                            tHrs2 = 1;
                            AutoInAppType2 = "---";
                            AutoAtteType2 = "---";
                        }
                        // Late marks survive only on worked halves. A full-day type other than DP
                        // clears all marks, except WOP, PHP or CO+ when LateMarkCal is 1. On a
                        // half day, a non-DP first half removes the arrival part and a non-DP
                        // second half the leaving part. Example: a mark of 2 made of 1 in and 1
                        // out, with first half CL, becomes 1.
                        if (AutoInAppType1 != "DP" && AutoInAppType1 != "" && (objShift.LateMarkCal != 1 || (AutoInAppType1 != "WOP" && AutoInAppType1 != "PHP" && AutoInAppType1 != "CO+")) && tHrs2 == 1)
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                        if (AutoInAppType1 != "DP" && AutoInAppType1 != "" && (objShift.LateMarkCal != 1 || (AutoInAppType1 != "WOP" && AutoInAppType1 != "PHP" && AutoInAppType1 != "CO+")) && tHrs2 != 1)
                        {
                            tMark -= tstntInLateMark;
                            tstntInLateMark = 0;
                        }
                        if (AutoInAppType2 != "DP" && AutoInAppType2 != "" && (objShift.LateMarkCal != 1 || (AutoInAppType2 != "WOP" && AutoInAppType2 != "PHP" && AutoInAppType2 != "CO+")) && tHrs2 != 1)
                        {
                            tMark -= tstntOutLateMark;
                            tstntOutLateMark = 0;
                        }
                        // HalfdayLatemark drops the marks on a half day with an ABS half;
                        // FulldayLatemark drops them on a full-day ABS.
                        if (objShift.HalfdayLatemark == 1 && tHrs2 != 1 && tMark > 0 && (AutoInAppType1 == "ABS" || AutoInAppType2 == "ABS"))
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                        if (objShift.FulldayLatemark == 1 && tHrs2 == 1 && tMark > 0 && AutoInAppType1 == "ABS")
                        {
                            tMark = 0;
                            tstntInLateMark = 0;
                            tstntOutLateMark = 0;
                        }
                        objDailyAttenInfo.srno = rowSrNo;
                        // With no resolved shift, ShiftId is saved as null.
                        if (NotAssignedShiftId != 0)
                        {
                            objDailyAttenInfo.ShiftId = Convert.ToInt32(NotAssignedShiftId);
                        }
                        else
                        {
                            objDailyAttenInfo.ShiftId = null;
                        }
                        objDailyAttenInfo.ShiftInTime = InTime1;
                        objDailyAttenInfo.ShiftOutTime = OutTime1;
                        // KeepOgInOutReg "Y" saves the raw swipe times instead of the approved
                        // regularised ones. A raw time is null when no swipe existed.
                        if (Convert.ToString(objUserSetup.KeepOgInOutReg ?? "") == "Y")
                        {
                            if (objDailyAttenInfo.InTimeApprov.ToUpper() == "Y")
                            {
                                InTime = InTime2;
                            }
                            if (objDailyAttenInfo.OutTimeApprov.ToUpper() == "Y")
                            {
                                OutTime = OutTime2;
                            }
                        }
                        objDailyAttenInfo.InTime = InTime;
                        objDailyAttenInfo.OutTime = OutTime;
                        // Only an Out swipe without an In swipe: it is still saved as the Out
                        // time.
                        if (InTime == new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0) && OutTime == new DateTime(mdate.Year, mdate.Month, mdate.Day, 0, 0, 0) && OutTimeNoIn != null)
                        {
                            objDailyAttenInfo.OutTime = OutTimeNoIn;
                        }
                        objDailyAttenInfo.TotHrs = (decimal)TotHrs;
                        objDailyAttenInfo.LateHrs = (decimal)LateHrs;
                        objDailyAttenInfo.EarlyHrs = (decimal)EarlyHrs;
                        objDailyAttenInfo.ExtraHrs = (decimal)extraHrs;
                        objDailyAttenInfo.OtHrs = (decimal)InOutOTHrs;
                        objDailyAttenInfo.EffectiveHrs = (decimal)tEffective;
                        objDailyAttenInfo.DAType1 = AutoInAppType1;
                        // Portion is the final tHrs2; the SL step after saving can rewrite it.
                        objDailyAttenInfo.Portion = (decimal)tHrs2;
                        objDailyAttenInfo.DAType2 = AutoInAppType2;
                        // Remarks are joined with "|" in the order attendance, leave, swipe, each
                        // only when present, then cut to 255 characters. Example: "Sandwich rule"
                        // and "Leave OR OD cancelled" give "Sandwich rule|Leave OR OD cancelled".
                        if (strRemarksAtten != string.Empty)
                        {
                            fnRemarks = strRemarksAtten;
                            if (strRemarksLeave != string.Empty || strRemarksSwipe != string.Empty)
                            {
                                fnRemarks += "|";
                            }
                        }
                        if (strRemarksLeave != string.Empty)
                        {
                            fnRemarks += strRemarksLeave;
                            if (strRemarksSwipe != string.Empty)
                            {
                                fnRemarks += "|";
                            }
                        }
                        fnRemarks += strRemarksSwipe;

                        if (fnRemarks.Length > 255)
                        {
                            objDailyAttenInfo.Remarks = fnRemarks.Substring(0, 255);
                        }
                        else
                        {
                            objDailyAttenInfo.Remarks = fnRemarks;
                        }
                        // Partial recalculation keeps the remarks and lock supplied with it.
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                            objDailyAttenInfo.Remarks = objAttendanceRecalculate.Remarks;
                            objDailyAttenInfo.DayLock = objAttendanceRecalculate.DayLock;
                        }
                        objDailyAttenInfo.LateMark = (decimal)tMark;
                        objDailyAttenInfo.InLateMark = (decimal)tstntInLateMark;
                        objDailyAttenInfo.OutLateMark = (decimal)tstntOutLateMark;
                        objDailyAttenInfo.gr_code = "";
                        objDailyAttenInfo.br_code = "";
                        objDailyAttenInfo.dept = "";
                        // CardPunch on the row stores the number of swipes found, not the number
                        // needed.
                        objDailyAttenInfo.CardPunch = mCounter;
                        objDailyAttenInfo.InOTApprov = InOutOTHrsApp;
                        objDailyAttenInfo.OutOTApprov = InOutOTHrsApp2;
                        objDailyAttenInfo.nOtHrs = (decimal)InOutOTHrs2;
                        objDailyAttenInfo.UploadId = 0;
                        objDailyAttenInfo.UDAType1 = AutoAtteType1;
                        objDailyAttenInfo.UDAType2 = AutoAtteType2;
                        // IsWO, IsPH, ISSwipe and IsLeave record which conditions applied,
                        // independent of the final types.
                        objDailyAttenInfo.IsWO = boolWO;
                        objDailyAttenInfo.IsPH = boolPH;
                        objDailyAttenInfo.ISSwipe = boolISSwipe;
                        objDailyAttenInfo.IsLeave = (byte)(flgOnL ? 1 : 0);
                        // OldDaType1 and OldDaType2 keep the leave-derived halves beside the final
                        // types.
                        objDailyAttenInfo.OldDaType1 = swipDAType;
                        objDailyAttenInfo.OldDaType2 = swipDPType;
                        objDailyAttenInfo.emp_code = mEmpCode;
                        objDailyAttenInfo.Dt = mdate;
                        // CompMinHrs stores today's compensation minutes, which the next day's
                        // calculation reads as its credit.
                        objDailyAttenInfo.CompMinHrs = compMinutes;
                        objDailyAttenInfo.Co_plus_credit = Convert.ToDecimal(empCOPlus);

                        // SaveDailyAtten is called with false for partial recalculation and true
                        // otherwise. Errors it records are copied to this object's errorMsg and
                        // ex.
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                            objDailyAttenInfo.SaveDailyAtten(false);
                        }
                        else
                        {
                            objDailyAttenInfo.SaveDailyAtten(true);
                        }

                        errorMsg = objDailyAttenInfo.errorMsg;
                        if (objDailyAttenInfo.ex != null)
                        {
                            ex = objDailyAttenInfo.ex;
                        }

                        // SL with SLMode "2" sets AF2 to 1 on the saved row, unless the row is
                        // locked.
                        if (SlHlafPayMode == "2")
                        {
                            sb.Clear();
                            sb.Append(" Update DailyAtten SET AF2 = ? ");
                            sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AF2", OleDbType.Currency).Value = Convert.ToDouble(1);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@Date", OleDbType.Date).Value = mdate;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        // On a weekly off or holiday, SL with SLMode "2" saves a full-day portion
                        // of 1 as 2 and leaves other portions unchanged.
                        if (SlHlafPayMode == "2" && (AutoInAppType1 == "SL" || AutoInAppType2 == "SL") && (flgWO == true || flgPH == true))
                        {
                            decimal PortionNew;
                            if ((decimal)tHrs2 == decimal.One)
                            {
                                PortionNew = (decimal)tHrs2 * 2;
                            }
                            else
                            {
                                PortionNew = (decimal)tHrs2;
                            }
                            sb.Clear();
                            sb.Append(" Update DailyAtten SET DailyAtten.Portion = ? ");
                            sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Portion", OleDbType.Decimal).Value = PortionNew;
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@Date", OleDbType.Date).Value = mdate;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        // Positive OT is passed to RecalcEffectiveOTHrs after the row is saved.
                        if (InOutOTHrs > 0)
                        {
                            RecalcEffectiveOTHrs(InOutOTHrs, mEmpCode, mdate);
                        }
                        //---shift additional rules
                        try
                        {
                            // Shift additional rules are stored SQL fragments. For each rule with
                            // both UpdateValues and CondValues, they replace $UPDATEVAL$ and
                            // $WHERECOND$ in an UPDATE of this day's row. SHIFT_LUNCH,
                            // SHIFT_DINNER, SHIFT_TEA, @@empcode and @@tdate are then replaced by
                            // the break minutes, the employee code and a database-specific date
                            // literal. Any failure here is swallowed, so the saved day stays as
                            // written.
                            if (objUserSetup.DoNotExecuteShiftAddRule != "Y")
                            {
                                if (NotAssignedShiftId != 0)
                                {
                                    DataTable dt = objShift.GetShiftAdditionalRules(NotAssignedShiftId, true);
                                    if (dt != null)
                                    {
                                        if (dt.Rows.Count > 0)
                                        {
                                            Dictionary<string, string> keyValues = new Dictionary<string, string>();
                                            keyValues.Add("SHIFT_LUNCH", Convert.ToString(Microsoft.VisualBasic.Conversion.Val(objShift.LunchBreakTime + "")));
                                            keyValues.Add("SHIFT_DINNER", Convert.ToString(Microsoft.VisualBasic.Conversion.Val(objShift.DinnerBreakTime + "")));
                                            keyValues.Add("SHIFT_TEA", Convert.ToString(Microsoft.VisualBasic.Conversion.Val(objShift.TeaBreakTime + "")));
                                            keyValues.Add("@@empcode", Convert.ToString(mEmpCode));
                                            switch (BraneBex.GDatabaseType)
                                            {
                                                case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                                                    {
                                                        keyValues.Add("@@tdate", "convert(datetime ,'" + Convert.ToString(mdate) + "')");
                                                        break;
                                                    }

                                                case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                                    {
                                                        keyValues.Add("@@tdate", "to_date('" + mdate.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "', 'dd.MM.YYYY')");
                                                        break;
                                                    }

                                                case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                                    {
                                                        keyValues.Add("@@tdate", "CAST('" + mdate.ToString("yyyy-MM-dd HH:mm:ss") + "' AS DATETIME)");
                                                        break;
                                                    }
                                            }
                                            System.Text.StringBuilder sbRule = new System.Text.StringBuilder();
                                            sbRule.Append(" UPDATE DailyAtten SET $UPDATEVAL$ ");
                                            sbRule.Append(" WHERE (DayLock = 0 AND emp_code = ? AND Dt = ?) ");
                                            sbRule.Append(" AND ($WHERECOND$) ");
                                            // The emp_code and Dt parameters are added once and
                                            // reused for every rule's command.
                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mdate;

                                            for (int r = 0; r < dt.Rows.Count; r++)
                                            {
                                                if (Convert.ToString(dt.Rows[r]["UpdateValues"] + "").Trim() != string.Empty
                                                    && Convert.ToString(dt.Rows[r]["CondValues"] + "").Trim() != string.Empty)
                                                {
                                                    string cmdText = sbRule.ToString();
                                                    // ExecDayLock 1 removes the DayLock = 0 condition,
                                                    // so that rule also changes locked rows.
                                                    if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dt.Rows[r]["ExecDayLock"] + "")) == 1)
                                                    {
                                                        cmdText = cmdText.Replace("DayLock = 0 AND ", "");
                                                    }
                                                    cmdText = cmdText.Replace("$UPDATEVAL$", Convert.ToString(dt.Rows[r]["UpdateValues"] + ""));
                                                    cmdText = cmdText.Replace("$WHERECOND$", Convert.ToString(dt.Rows[r]["CondValues"] + ""));
                                                    // Placeholders are replaced throughout the command
                                                    // text, including inside the rule's own fragments.
                                                    if (keyValues.Count > 0)
                                                    {
                                                        foreach (KeyValuePair<string, string> pair in keyValues)
                                                        {
                                                            cmdText = cmdText.Replace(pair.Key, pair.Value);
                                                        }
                                                    }
                                                    mCmd1.CommandText = cmdText;

                                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                        // After any swipe was used, unstamped swipes in the window get SwipeDt =
                        // mdate. Swipe queries accept only SwipeDt equal to their day or null, so
                        // a stamped swipe no longer counts for a neighbouring day whose window
                        // overlaps.
                        if (mCounter > 0)
                        {
                            sb.Clear();
                            sb.Append(" Update attendence Set SwipeDt = ? ");
                            sb.Append(" where entryDatetime >= ? and entryDatetime <= ? and emp_code = ? ");
                            sb.Append(" and Swipedt is null ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);

                            mCmd1.Parameters["@SwipeDt"].Value = mdate.Date;
                            mCmd1.Parameters["@entryDatetime1"].Value = (new DateTime(objShift.NShiftCutOff.AddMinutes(temp1).Year, objShift.NShiftCutOff.AddMinutes(temp1).Month, objShift.NShiftCutOff.AddMinutes(temp1).Day, objShift.NShiftCutOff.AddMinutes(temp1).Hour, (objShift.NShiftCutOff.AddMinutes(temp1)).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = objShift.NShiftCutOff;
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                }
                catch (OleDbException oleEx)
                {
                    // A database error deletes the day's row, unless it is locked, when CallFill
                    // had found nothing. It then reports the employee's EmpTCode, the date and the
                    // message.
                    ex = oleEx;
                    mCmd1.CommandText = "Delete from DailyAtten Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                    mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                    mCmd1.Parameters["@Dt"].Value = mdate;
                    if (!flgFound) objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    errorMsg = "Error can not add record to destination.[Daily Summary]" + Environment.NewLine + "Emp Code : " + objEmpInfo.EmpTCode + " For Date : " + mdate.ToString("dd-MMM-yyyy") + Environment.NewLine;
                    errorMsg = errorMsg + "Message : " + oleEx.Message;
                }
                catch (Exception exc)
                {
                    // Any other error, including the shift check and failed type lookups, is
                    // reported the same way without deleting anything.
                    ex = exc;
                    errorMsg = "Error can not add record to destination.[Daily Summary]" + Environment.NewLine + "Emp Code : " + objEmpInfo.EmpTCode + " For Date : " + mdate.ToString("dd-MMM-yyyy") + Environment.NewLine;
                    errorMsg = errorMsg + "Message : " + exc.Message;
                }
            }
            finally
            {
                // Closes readers left open when an exception interrupted a query.
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed) mDataReader.Close();
                }
                if (mDataReader1 != null)
                {
                    if (!mDataReader1.IsClosed) mDataReader1.Close();
                }
            }
        }
    }
}
