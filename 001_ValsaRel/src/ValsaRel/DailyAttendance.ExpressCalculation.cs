/*
 * Recomputes one employee's attendance-muster row for one day and saves it through DailyAttenInfo.
 * UpdateDailyAttendance2019 first settles the shift row and working date, then builds the day's
 * status in a fixed order: approved or cancelled leave, the saved muster row, the sandwich check,
 * weekly offs and holidays, swipe-based hours with late marks and cut-off rules, work on weekly
 * offs and holidays, overtime, comp-off credit and compensation. A closing pass puts leave back
 * into halves, fills placeholders and trims late marks before saving. After saving, the shift's
 * additional SQL rules run and the day's swipes are stamped with SwipeDt, so queries for other
 * days skip them. Every query goes through the shared mCmd1 command, the sb builder and objDB, so
 * each step clears parameters and text before reuse, and failures are reported through the
 * errorMsg and ex fields instead of being thrown.
 */
using Microsoft.VisualBasic;
using TorriTix;
using BridaFen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// With CurrentEntryTime set, the method reads the day's swipes and computes hours; InOut
        /// carries that swipe's I, O or Z code for the auto-shift step. With CurrentEntryTime null
        /// the swipe-reading part is skipped, unless the setup asks for a missed swipe to be looked
        /// up. Passing pobjEmpInfo and pobjUserSetup avoids reloading them on every call. Nothing
        /// is returned: the outcome is the saved DailyAtten row, the swipe updates in Attendence
        /// and ShiftTrans, and the errorMsg and ex fields when a step fails.
        /// </summary>
        public void UpdateDailyAttendance2019(Int32 mEmpCode, DateTime mDate, string InOut, DateTime? CurrentEntryTime = null, 
            EmpInfo pobjEmpInfo = null, HRUserSetup.PayslipUserSetUp pobjUserSetup = null, bool doNotUpdadteShift = false)
        {
            // rows and auxRows are reused for many readers in turn. The finally block closes
            // whichever one is still open when an exception ends a step early.
            DbDataReader rows = null;
            // Hours are kept twice: as TimeSpan for arithmetic and as doubles from
            // TimeSpanToDouble for comparisons and storage. Further down, the doubles are handled
            // as hours.minutes, with the fraction times 100 read as minutes, so 1.30 means one
            // hour thirty rather than one and three tenths.
            double workedHrs = 0, extraHrs = 0, lateHrs = 0, earlyHrs = 0, shiftHrs = 0, effectiveHrs = 0;
            TimeSpan workedSpan = new TimeSpan();
            TimeSpan extraSpan = new TimeSpan();
            TimeSpan lateSpan = new TimeSpan();
            TimeSpan earlySpan = new TimeSpan();
            TimeSpan shiftSpan = new TimeSpan();
            TimeSpan effectiveSpan = new TimeSpan();
            // lateMark totals the day's late marks. inLateMark and outLateMark hold the shares
            // from late arrival and early departure, so the closing pass can remove one share when
            // only one half of the day is worked. portion is the part of the day the types
            // describe: 1 for a whole day, and 0.5 when daType1 and daType2 each cover a half.
            double lateMark = 0, maxLateMark = 0, inLateMark = 0, outLateMark = 0, portion = 0, otHrs = 0, nOtHrs = 0;
            // inTime and outTime stay null until a swipe is found. savedInTime and savedOutTime
            // keep the real swipes while approved shift times stand in for the calculation.
            // outOnlyTime holds an out swipe found when there was no in swipe, so it can be shown
            // without being used for hours.
            DateTime? inTime = null, outTime = null, savedInTime = null, savedOutTime = null, outOnlyTime = null;
            DateTime shiftInTime, shiftOutTime;
            // daType1 and daType2 are the internal codes for the first and second half of the day
            // (SpineType values such as DP, ABS, WO, PH). userDaType1 and userDaType2 are the
            // matching display labels looked up in typeView. "---" in the second half marks a
            // whole-day status.
            string daType1 = "", daType2 = "", weeklyOffDays = "", userDaType1 = "", userDaType2 = "", inOtApprov = "N", outOtApprov = "N";
            bool isWeeklyOffDay = false, isHolidayDay = false, skipSave = false;
            int srNo = 0, swipeCount = 0;
            // Number of swipes the employee must make for a counted day. It is 2 unless
            // empInfo.CardPunch gives another value; 0 and 1 switch on the no-swipe and
            // single-swipe rules below.
            short requiredSwipes = 2;
            EmpInfo empInfo = pobjEmpInfo;
            HRUserSetup.PayslipUserSetUp userSetup = pobjUserSetup;
            int rowIndex = 0;
            DataSet shiftData = new DataSet();
            sb = new StringBuilder();
            int shiftId = 0;
            DbDataReader auxRows = null;
            // Working date the row is saved under. It starts as the requested date but is replaced
            // by the Dt of the matched ShiftTrans row, so a swipe after midnight that falls inside
            // the previous day's shift window is attributed to that previous day.
            DateTime attenDate = mDate;
            // First day of the pay period holding the date. It is the lower bound for the
            // month-to-date grace, overtime and comp-off totals, so those totals never reach into
            // an earlier period.
            DateTime monthStart = new DateTime();
            // True when a DailyAtten row already existed for the day. It enables the sandwich
            // check and the swipe clean-up, and it decides whether the error handler may delete
            // the row.
            bool hasAttenRecord = false;
            // Month-to-date grace already used (in minutes) and how many days used it, kept
            // separately for in-time and out-time grace. actualWorkedHrs keeps the hours before
            // the monthly day-work grace, so the stored total and overtime use real hours.
            double usedInGrace = 0, inGraceCount = 0, usedOutGrace = 0, outGraceCount = 0, prevMinutes = 0, lateMinutes = 0, earlyMinutes = 0, actualWorkedHrs = 0;
            int refTransNo = 0;
            // isLeave is true when an approved leave (not a comp-off credit) covers the day;
            // isCancelled is true when an approved cancellation covers it.
            Boolean isCancelled = false, isLeave = false;
            // Flags stored on the row as IsWO, IsPH and ISSwipe; swipeFlag turns 1 once any in or
            // out swipe is found.
            byte weeklyOffFlag = 0, holidayFlag = 0, swipeFlag = 0;
            // leaveType1, leaveType2 and leavePortion remember what the leave rows alone produced,
            // before the saved row, swipes, weekly offs and holidays rewrite daType1 and daType2.
            // The closing pass uses them to put leave back into halves that ended up absent.
            String leaveType1 = "", leaveType2 = "";
            double leavePortion = 0;
            // cutOffOffset is a negative minute count that walks back from the shift's end cut-off
            // to the start of its swipe window. coPlusCredit is the comp-off credit earned on this
            // day.
            double cutOffOffset = 0, coPlusCredit = 0;
            // Field reset per call; it is set from the SL row's SLMode and checked after saving.
            SlHlafPayMode = "";
            // sandwichStatus keeps "NON" unless the sandwich check returns something else; any
            // other value counts as sandwiched below. The three remark parts are joined with "|"
            // before saving.
            string sandwichStatus = "NON", excludeWOPH = "", ruleRemark = "", leaveRemark = "", swipeRemark = "", remarks = "";
            // Compensation minutes from the shift's slab table. They are saved as CompMinHrs and
            // read back by the next day's calculation as the late-arrival offset.
            int compMinutes = 0;
            // Y when shifts are allocated from the time of the first in swipe. allocateFromTime is
            // that cut-in time on the swipe's date, and nextDayInTime is one minute before the
            // next day's first in swipe.
            string allocateByInTime = "N";
            DateTime? allocateFromTime = null, nextDayInTime = null;
            // End of the shift's swipe window. It starts from the shift's NShiftCutOff and may be
            // pulled earlier by the next day's in swipe.
            DateTime shiftCutOff = new DateTime();
            // How many days after the working date the next-day in swipe may be looked for.
            int maxOutDays = 1;
            try
            {
                // Setup and employee data are loaded only when the caller didn't supply them.
                // getAttendanceSetting and GetAttenSett both run before any setting is read below.
                if (userSetup == null)
                {
                    userSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                    userSetup.getAttendanceSetting();
                    userSetup.GetAttenSett();
                }
                // Fills the employee data for the code: card-punch count, weekly offs, grade,
                // auto-shift flag and the display code used in error messages. Everything below
                // reads these fields.
                if (empInfo == null)
                {
                    empInfo = new EmpInfo(mProvider);
                    empInfo.CallFill_EmpInfo(mEmpCode);
                }

                // The ?? "" guard makes a null setting compare as empty, so only an exact "Y"
                // switches allocation by in time on.
                allocateByInTime = Convert.ToString(userSetup.AllocateShiftBasedOnInTime ?? "");
                // Val yields 0 for an empty or non-numeric setting. maxOutDays then becomes 0,
                // which gives the next-day search below an upper bound earlier than its lower
                // bound, so that search finds nothing.
                maxOutDays = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(userSetup.AllocateShftMaxOutTmeDay ?? ""));

                // Builds the allocation cut-in time on the swipe's own date from the HH:mm
                // setting; for "08:30" and a swipe at 07:50 the value is 08:30 that day. A setting
                // without a colon throws here, and the call ends in the general catch with nothing
                // saved.
                if (CurrentEntryTime != null && allocateByInTime == "Y")
                {
                    allocateFromTime = new DateTime(Convert.ToDateTime(CurrentEntryTime).Year, Convert.ToDateTime(CurrentEntryTime).Month, Convert.ToDateTime(CurrentEntryTime).Day,
                        Convert.ToInt32(Convert.ToString(userSetup.AllocateShiftIfInTime ?? "").Split(':')[0]), Convert.ToInt32(Convert.ToString(userSetup.AllocateShiftIfInTime ?? "").Split(':')[1]), 0);
                }

                if (mEmpCode != 0 && CurrentEntryTime != null && Microsoft.VisualBasic.Conversion.Val("" + empInfo.EmpAssignAutoShift) == 1)
                {
                    if (Convert.ToString(userSetup.AsignAutoSiftforIZFlag??"").Trim() == "Y")
                    {
                        if(Convert.ToString(InOut??"").Trim().ToUpper() == "I" || Convert.ToString(InOut??"").Trim().ToUpper() == "Z")
                        { 
                            AssignAutoShift2019(mEmpCode, Convert.ToDateTime(CurrentEntryTime), true, Convert.ToString(InOut??"").Trim().ToUpper(), allocateByInTime, allocateFromTime);
                        }
                    }
                    else
                    {
                        AssignAutoShift2019(mEmpCode, Convert.ToDateTime(CurrentEntryTime), true, Convert.ToString(InOut??"").Trim().ToUpper(), allocateByInTime, allocateFromTime);
                    }
                }

                // Non-auto employees still go through AssignAutoShift2019, with the false flag and
                // blank allocation arguments. Both calls run before the ShiftTrans lookup, so any
                // shift row they write is seen by that lookup.
                if (mEmpCode != 0 && CurrentEntryTime != null && Microsoft.VisualBasic.Conversion.Val("" + empInfo.EmpAssignAutoShift) == 0)
                {
                    AssignAutoShift2019(mEmpCode, Convert.ToDateTime(CurrentEntryTime), false, String.Empty, String.Empty, null);
                }

                // sb is a class field. A fresh builder here means nothing the calls above appended
                // can leak into the queries below.
                sb = new StringBuilder();

                // A null CardPunch keeps the default of two swipes.
                if (empInfo.CardPunch != null)
                {
                    requiredSwipes = Convert.ToInt16(empInfo.CardPunch);
                }

                // Comma-separated weekly-off codes; they are wrapped in commas later so each code
                // is matched whole.
                weeklyOffDays = empInfo.wklyoff;

                // shifts is filled only when a shift id is known, but the closing pass reads its
                // fields in either case.
                Shifts shifts = new Shifts(mProvider);

                // objAttendance both reads any existing DailyAtten row and carries the properties
                // that are set and saved at the end.
                DailyAttenInfo objAttendance = new DailyAttenInfo(mProvider);

                // Finds the pay period containing the requested date in the month table. When
                // several rows match, the last non-null DTFrom read wins; when none match, the
                // calendar month's first day is used.
                sb.Remove(0, sb.Length);
                sb.Append(" select DTFrom from month where DTFrom<=? and DTto>=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = mDate;
                mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = mDate;
                mCmd1.CommandText = sb.ToString();
                auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (auxRows.HasRows)
                {
                    while (auxRows.Read())
                    {
                        if (auxRows["DTFrom"] != DBNull.Value)
                        {
                            monthStart = Convert.ToDateTime(auxRows["DTFrom"]);
                        }
                    }
                }
                else
                {
                    monthStart = new DateTime(mDate.Year, mDate.Month, 1);
                }
                auxRows.Close();
                sb.Clear();

                if (CurrentEntryTime != null && !(Convert.ToString(InOut??"").Trim().ToUpper() == "I" && allocateByInTime == "Y" && CurrentEntryTime >= Convert.ToDateTime(allocateFromTime)))
                {
                    sb.Append(" Select TransId,ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? ");
                    sb.Append(" AND shift_start_cutoff <= ? AND shift_end_cutoff >= ? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = mEmpCode;
                    mCmd1.Parameters.Add("@shift_start_cutoff", OleDbType.Date).Value = CurrentEntryTime;
                    mCmd1.Parameters.Add("@shift_end_cutoff", OleDbType.Date).Value = CurrentEntryTime;
                    mCmd1.CommandText = sb.ToString();
                    shiftData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                }
                else
                {
                    sb.Append(" Select TransId,ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? and dt = ? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = mEmpCode;
                    mCmd1.Parameters.Add("@dt_today", OleDbType.DBDate).Value = mDate;
                    mCmd1.CommandText = sb.ToString();
                    shiftData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                }
                // Only the first returned row is used. With no row, shiftId stays 0 and attenDate
                // stays the requested date, and the swipe, hours and day-work rules below are all
                // skipped.
                if (shiftData != null)
                {
                    if (shiftData.Tables.Count > 0 && shiftData.Tables[0].Rows.Count > 0)
                    {
                        shiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(shiftData.Tables[0].Rows[0]["ShiftId"]));
                        attenDate = Convert.ToDateTime(shiftData.Tables[0].Rows[0]["dt"]);
                    }
                }

                DataSet attenTypes = new DataSet();
                DataView typeView = new DataView();

                // typeView maps internal SpineType codes to the display labels saved in UDAType1
                // and UDAType2. Every lookup reads typeView[0], so each code assigned below (DP,
                // ABS, WO, PH, WOP, PHP, CO+, OD and leave codes) must have a row in this table.
                // Otherwise the lookup throws and the call ends in the catch.
                attenTypes = FillAttenType(true);

                if (attenTypes != null)
                {
                    typeView.Table = attenTypes.Tables[0];
                }

                string mAppType = "", mAppType1 = "";
                OleDbCommand leaveCmd = null;

                // A separate command is used for the cancellation query because it runs while the
                // reader opened through mCmd1 is still being read.
                BraneBex.GetCommand(ref leaveCmd);

                // Reads approved (A) and cancelled (C) original leave and OD applications that
                // cover the working date. RefTransNo is null only on originals; cancellation
                // requests point to them and are read separately. The ORDER BY sorts LeaveType O
                // rows other than CO+ apart from the rest, then by approval date and TransNo. The
                // order matters because each row overwrites the half-day types set by the one
                // before.
                sb.Clear();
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
                mCmd1.Parameters.Add("@fromDate", OleDbType.DBDate).Value = attenDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.DBDate).Value = attenDate;
                rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Each row rebuilds daType1, daType2 and portion, merging with the previous row's
                // result held in leaveType1, leaveType2 and leavePortion. Example: an OD for the
                // second half followed by a CL for the first half puts OD in daType2 on the first
                // pass. The second pass puts CL in daType1 and re-applies the remembered OD in
                // daType2, with portion 0.5.
                if (rows.HasRows)
                {
                    while (rows.Read())
                    {
                        isLeave = true;
                        // A blank AppType is treated as OD, CO becomes CO-, and CO+ is not counted
                        // as leave, so a CO+ day still goes through the swipe rules.
                        mAppType = Convert.ToString(rows["AppType"]);
                        leaveRemark = Convert.ToString(rows["Remarks"]);
                        if (mAppType == "")
                        {
                            mAppType = "OD";
                        }
                        if (mAppType == "CO")
                        {
                            mAppType = "CO-";
                        }
                        if (mAppType == "CO+")
                        {
                            isLeave = false;
                        }
                        // On the application's first day, Type1 H marks a half day. HalfType1 F
                        // puts the leave in the first half and S in the second; any other Type1
                        // covers the whole day.
                        if (Convert.ToDateTime(rows["fromdate"]) == attenDate)
                        {
                            if (Convert.ToString(rows["Type1"]) == "H")
                            {
                                if (Convert.ToString(rows["HalfType1"]) == "F")
                                {
                                    daType1 = mAppType;
                                    userDaType1 = Convert.ToString(rows["UserAppType"]);
                                    // An OD remembered from an earlier row for the second half is
                                    // re-applied there, because this row only fills the first
                                    // half.
                                    if (leaveType2 == "OD")
                                    {
                                        // Every label lookup in this method works this way: filter
                                        // the view to one SpineType and read row 0. The filter
                                        // stays set until the next lookup replaces it.
                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = leaveType2;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                    }
                                    // A full-day OD from an earlier row keeps the second half as
                                    // OD when this row takes only the first half.
                                    if (leaveType1 == "OD" && leavePortion == 1)
                                    {
                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = leaveType1;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                    }
                                }
                                else if (Convert.ToString(rows["HalfType1"]) == "S")
                                {
                                    daType2 = mAppType;
                                    userDaType2 = Convert.ToString(rows["UserAppType"]);
                                    // Mirror case: this row takes the second half, so an earlier
                                    // first-half OD is put back in the first half.
                                    if (leaveType1 == "OD")
                                    {
                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = leaveType1;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    }
                                }
                                // Either half-day case leaves portion at 0.5.
                                portion = 0.5;
                            }
                            else
                            {
                                // Whole-day leave on the first day clears the second half, since
                                // one type covers the day.
                                daType1 = mAppType;
                                userDaType1 = Convert.ToString(rows["UserAppType"]);
                                portion = 1;
                                daType2 = "";
                                userDaType2 = "";
                            }
                        }
                        else if (Convert.ToDateTime(rows["todate"]) == attenDate)
                        {
                            // On the last day of a multi-day application, Type2 and HalfType2
                            // decide the half, with the same H, F and S meaning as on the first
                            // day.
                            if (Convert.ToString(rows["Type2"]) == "H")
                            {
                                if (Convert.ToString(rows["HalfType2"]) == "F")
                                {
                                    daType1 = mAppType;
                                    userDaType1 = Convert.ToString(rows["UserAppType"]);
                                    if (leaveType2 == "OD")
                                    {
                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = leaveType2;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                    }
                                    if (leaveType1 == "OD" && leavePortion == 1)
                                    {
                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = leaveType1;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                    }
                                }
                                else if (Convert.ToString(rows["HalfType2"]) == "S")
                                {
                                    daType2 = mAppType;
                                    userDaType2 = Convert.ToString(rows["UserAppType"]);
                                    if (leaveType1 == "OD")
                                    {
                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = leaveType1;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    }
                                }
                                portion = 0.5;
                            }
                            else
                            {
                                daType1 = mAppType;
                                userDaType1 = Convert.ToString(rows["UserAppType"]);
                                portion = 1;
                                daType2 = "";
                                userDaType2 = "";
                            }
                        }
                        else
                        {
                            // Days strictly between the first and last day of the application are
                            // always whole-day leave.
                            daType1 = mAppType;
                            userDaType1 = Convert.ToString(rows["UserAppType"]);
                            portion = 1;
                            daType2 = "";
                            userDaType2 = "";
                        }
                        // Cancellation state is reset per row, so one cancelled application
                        // doesn't mark later ones.
                        refTransNo = 0;
                        isCancelled = false;
                        // For a cancelled application, the approved cancellation requests pointing
                        // at its TransNo are read in approval order. shiftData is reused to hold
                        // them, since the shift id and date were already taken from it.
                        if (Convert.ToString(rows["AppStatus"]) == "C")
                        {
                            refTransNo = Convert.ToInt32(rows["TransNo"]);
                            sb.Clear();
                            sb.Append(" Select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate, ");
                            sb.Append(" leaveTrans.AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, leaveType, ");
                            sb.Append(" AppStatus, remarks from LeaveTrans ");
                            sb.Append(" Where emp_code =? And RefTransNo =? And leavetrans.AppStatus='A' ");
                            sb.Append(" order by ApprovedDate asc ");
                            leaveCmd.CommandText = sb.ToString();
                            leaveCmd.Parameters.Clear();
                            leaveCmd.Parameters.Add("@mEmpCode", OleDbType.Integer).Value = mEmpCode;
                            leaveCmd.Parameters.Add("@tempRefTransNo", OleDbType.Integer).Value = refTransNo;
                            shiftData.Clear();
                            shiftData = objDB.ExecDataSet(leaveCmd.CommandText, leaveCmd.Parameters);
                            if (shiftData.Tables[0].Rows.Count > 0)
                            {
                                for (rowIndex = 0; rowIndex < shiftData.Tables[0].Rows.Count; rowIndex++)
                                {
                                    DataRow cancelRow = shiftData.Tables[0].Rows[rowIndex];
                                    // Only a cancellation whose range covers the working date
                                    // changes the day. The leave then stops counting, and the
                                    // cancelled part gets a replacement type.
                                    if (attenDate >= Convert.ToDateTime(cancelRow["fromdate"]) && attenDate <= Convert.ToDateTime(cancelRow["todate"]))
                                    {
                                        isLeave = false;
                                        isCancelled = true;
                                        mAppType = Convert.ToString(cancelRow["AppType"]);
                                        leaveRemark = "Leave OR OD cancelled";
                                        // The replacement type depends on what was cancelled. A
                                        // cancelled OD or CO+ leaves a "---" placeholder. For
                                        // other leave on a recalculation, a past date becomes DP
                                        // for employees needing no swipes and ABS for others,
                                        // while today or a future date gets "---". With a live
                                        // swipe the type is left blank, so the swipe rules decide.
                                        if (mAppType == "")
                                        {
                                            mAppType = "OD";
                                        }
                                        if (mAppType == "CO")
                                        {
                                            mAppType = "CO-";
                                        }
                                        if (mAppType == "OD" || mAppType == "CO+")
                                        {
                                            mAppType = "---";
                                        }
                                        else
                                        {
                                            if (CurrentEntryTime == null)
                                            {
                                                if (attenDate >= Convert.ToDateTime(cancelRow["fromdate"]) && attenDate <= Convert.ToDateTime(cancelRow["todate"]))
                                                {
                                                    if (attenDate < DateTime.Now.Date)
                                                    {
                                                        if (requiredSwipes == 0)
                                                        {
                                                            mAppType = "DP";
                                                        }
                                                        else
                                                        {
                                                            mAppType = "ABS";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        mAppType = "---";
                                                    }
                                                }
                                                if (mAppType != "---")
                                                {
                                                    // Display label for the replacement; "---" is copied
                                                    // as its own label without a lookup.
                                                    typeView.RowFilter = "SpineType='" + mAppType + "'";
                                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                    mAppType1 = typeView[0]["UserAttenType"].ToString();
                                                }
                                                else
                                                {
                                                    mAppType1 = "---";
                                                }
                                            }
                                            else
                                            {
                                                mAppType = "";
                                            }
                                        }
                                        // A half-day cancellation on the application's first day
                                        // replaces only the cancelled half. If an earlier row left
                                        // OD in that half, the OD is restored; otherwise the
                                        // replacement type is used.
                                        if (Convert.ToDateTime(cancelRow["fromdate"]) == attenDate)
                                        {
                                            if (Convert.ToString(cancelRow["Type1"]) == "H")
                                            {
                                                if (Convert.ToString(cancelRow["HalfType1"]) == "F")
                                                {
                                                    if (leaveType1 == "OD")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType1 = leaveType1;
                                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        daType1 = mAppType;
                                                        userDaType1 = mAppType1;
                                                    }
                                                    // portion still holds the value from the original
                                                    // row here, so 1 means the application covered the
                                                    // whole day and the half not cancelled keeps it,
                                                    // with OD for a blank AppType. Example: a full-day
                                                    // CL cancelled for the first half puts the
                                                    // replacement in daType1 and CL in daType2, then
                                                    // portion drops to 0.5.
                                                    if (portion >= 1)
                                                    {
                                                        if (Convert.ToString(cancelRow["AppType"]) == "")
                                                        {
                                                            daType2 = "OD";
                                                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            daType2 = Convert.ToString(cancelRow["AppType"]);
                                                            userDaType2 = Convert.ToString(cancelRow["UserAppType"]);
                                                        }
                                                    }
                                                }
                                                else if (Convert.ToString(cancelRow["HalfType1"]) == "S")
                                                {
                                                    if (leaveType2 == "OD")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType2 = leaveType2;
                                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        daType2 = mAppType;
                                                        userDaType2 = mAppType1;
                                                    }
                                                    if (portion >= 1)
                                                    {
                                                        if (Convert.ToString(cancelRow["AppType"]) == "")
                                                        {
                                                            daType1 = "OD";
                                                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            daType1 = Convert.ToString(cancelRow["AppType"]);
                                                            userDaType1 = Convert.ToString(cancelRow["UserAppType"]);
                                                        }
                                                    }
                                                }
                                                // portion becomes 0.5 whichever half was cancelled.
                                                portion = 0.5;
                                            }
                                            else
                                            {
                                                // A whole-day cancellation restores any OD
                                                // remembered from earlier rows, with the remembered
                                                // portion. Without one, the whole day takes the
                                                // replacement type.
                                                if (leaveType1 == "OD" || leaveType2 == "OD")
                                                {
                                                    if (leaveType1 != "")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType1 = leaveType1;
                                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    portion = leavePortion;
                                                    if (leaveType2 != "")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType2 = leaveType2;
                                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                }
                                                else
                                                {
                                                    daType1 = mAppType;
                                                    userDaType1 = mAppType1;
                                                    portion = 1;
                                                }
                                            }
                                        }
                                        else if (Convert.ToDateTime(cancelRow["todate"]) == attenDate)
                                        {
                                            // Same handling when the cancellation's last day is
                                            // the working date; in this branch, a remembered
                                            // second-half OD also resets portion to 1.
                                            if (Convert.ToString(cancelRow["Type2"]) == "H")
                                            {
                                                if (Convert.ToString(cancelRow["HalfType2"]) == "F")
                                                {
                                                    if (leaveType1 == "OD")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType1 = leaveType1;
                                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        daType1 = mAppType;
                                                        userDaType1 = mAppType1;
                                                    }
                                                    if (portion >= 1)
                                                    {
                                                        if (Convert.ToString(cancelRow["AppType"]) == "")
                                                        {
                                                            daType2 = "OD";
                                                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            daType2 = Convert.ToString(cancelRow["AppType"]);
                                                            userDaType2 = Convert.ToString(cancelRow["UserAppType"]);
                                                        }
                                                    }
                                                }
                                                else if (Convert.ToString(cancelRow["HalfType2"]) == "S")
                                                {
                                                    if (leaveType2 == "OD")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType2 = leaveType2;
                                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    else
                                                    {
                                                        daType2 = mAppType;
                                                        userDaType2 = mAppType1;
                                                    }
                                                    if (portion >= 1)
                                                    {
                                                        if (Convert.ToString(cancelRow["AppType"]) == "")
                                                        {
                                                            daType1 = "OD";
                                                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                        }
                                                        else
                                                        {
                                                            daType1 = Convert.ToString(cancelRow["AppType"]);
                                                            userDaType1 = Convert.ToString(cancelRow["UserAppType"]);
                                                        }
                                                    }
                                                }
                                                portion = 0.5;
                                            }
                                            else
                                            {
                                                if (leaveType1 == "OD" || leaveType2 == "OD")
                                                {
                                                    if (leaveType1 != "")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType1 = leaveType1;
                                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                    }
                                                    portion = leavePortion;
                                                    if (leaveType2 != "")
                                                    {
                                                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                        daType2 = leaveType2;
                                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                        portion = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    daType1 = mAppType;
                                                    userDaType1 = mAppType1;
                                                    portion = 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A cancellation whose range runs through the date
                                            // replaces the whole day, unless an earlier row left
                                            // OD in the first half.
                                            if (leaveType1 == "OD")
                                            {
                                                typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                daType1 = leaveType1;
                                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                            }
                                            else
                                            {
                                                daType1 = mAppType;
                                                userDaType1 = mAppType1;
                                            }
                                            portion = 1;
                                        }
                                    }
                                }
                            }
                        }
                        // Snapshot of what the leave rows produced, taken before the saved row,
                        // sandwich check, weekly offs and swipes can change daType1 and daType2.
                        // leavePortion is taken after the collapse below but before the SL
                        // scaling.
                        leaveType1 = daType1;
                        leaveType2 = daType2;
                        // The same type in both halves is stored as one whole-day type.
                        if (daType1 == daType2 && daType2 != "")
                        {
                            portion = 1;
                            daType2 = "";
                            userDaType2 = "";
                        }
                        leavePortion = portion;
                        // Normalises a plain CO to CO- in the snapshot, so later comparisons
                        // against leave codes match.
                        if (leaveType1 == "CO")
                        {
                            leaveType1 = "CO-";
                        }
                        if (leaveType2 == "CO")
                        {
                            leaveType2 = "CO-";
                        }
                        // Sick leave scales portion by the numeric SLMode. A half-day SL with
                        // SLMode 2 gives 0.5 × 2 = 1, which counts as a full day and skips the
                        // swipe rules; SLMode 0 or blank gives 0. The raw mode is kept in
                        // SlHlafPayMode for the AF2 update after saving.
                        if (daType1 == "SL" || daType2 == "SL")
                        {
                            portion = portion * Microsoft.VisualBasic.Conversion.Val(Convert.ToString(rows["SLMode"]));
                            SlHlafPayMode = Convert.ToString(rows["SLMode"]);
                        }
                    }
                }
                // After the loop, daType1, daType2 and portion are those left by the last row
                // processed.
                rows.Close();

                // An existing DailyAtten row replaces the leave-derived types, portion and WO/PH
                // flags as the starting point. The leave-derived values survive in leaveType1,
                // leaveType2 and leavePortion.
                if(objAttendance.CallFill(mEmpCode, attenDate) == 1){
                    hasAttenRecord = true ;
                    daType1 = objAttendance.DAType1;
                    daType2 = objAttendance.DAType2;
                    userDaType1 = objAttendance.UDAType1;
                    userDaType2 = objAttendance.UDAType2;
                    portion = Microsoft.VisualBasic.Conversion.Val(objAttendance.Portion);
                    weeklyOffFlag = objAttendance.IsWO;
                    holidayFlag = objAttendance.IsPH;
                }


                // Set when the sandwich check re-types the day. The day is then saved without the
                // weekly-off, holiday or swipe rules.
                Boolean FlgCheckForAbsent = false;

                if (hasAttenRecord)
                {
                    // The sandwich check runs only for an existing, unlocked row (DayLock 0 or
                    // less).
                    if (!(objAttendance.DayLock > 0))
                    {
                        // Atten_BetweenWOPH 1 turns the check on. AltSandwichRule Y chooses
                        // CheckForAbsent_new, which also receives the day's first-half type.
                        if (userSetup.Atten_BetweenWOPH == "1")
                        {
                            if (userSetup.AltSandwichRule == "Y")
                            {
                                sandwichStatus = CheckForAbsent_new(mEmpCode, attenDate, daType1);
                            }
                            else
                            {
                                sandwichStatus = CheckForAbsent(mEmpCode, attenDate);
                            }
                        }

                        // When the check answers WO/PH, the mode keeps the day's own type and the
                        // day itself is PH or WO, the status becomes that type. The re-typing
                        // below then writes WO or PH rather than the combined code.
                        if (sandwichStatus == "WO/PH" && userSetup.Atten_BetweenWOPHtoABS == "1" && (daType1 == "PH" || daType1 == "WO"))
                        {
                            sandwichStatus = daType1;
                        }

                        // Grade-level flag from leave_info. Only the first matching row is read,
                        // and a grade with no row leaves the flag empty.
                        sb.Clear();
                        sb.Append(" SELECT excludeWOPH FROM leave_info Where leave_info.gr_code = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar).Value = empInfo.Grade;
                        rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (rows.HasRows)
                        {
                            rows.Read();
                            excludeWOPH = Convert.ToString(rows["excludeWOPH"]);
                        }
                        rows.Close();

                        // Atten_BetweenWOPHtoAll selects which sandwiched days are re-typed: 2 for
                        // weekly offs only, 1 for holidays only, 0 for both. excludeWOPH 1 lets
                        // any WO or PH day through this test, but the inner test still needs a
                        // sandwich status and the check switched on, so the flag changes nothing
                        // alone.
                        if ((sandwichStatus != "NON" && userSetup.Atten_BetweenWOPHtoAll == "2" && daType1 == "WO") ||
                            (sandwichStatus != "NON" && userSetup.Atten_BetweenWOPHtoAll == "1" && daType1 == "PH") ||
                            (sandwichStatus != "NON" && userSetup.Atten_BetweenWOPHtoAll == "0" && (daType1 == "WO" || daType1 == "PH")) ||
                            excludeWOPH == "1" && (daType1 == "WO" || daType1 == "PH"))
                        {
                            if (sandwichStatus != "NON" && userSetup.Atten_BetweenWOPH == "1")
                            {
                                // Mode 0 marks the sandwiched day absent. Mode 1 writes the status
                                // returned by the check, which must be a SpineType in the type
                                // table.
                                if (userSetup.Atten_BetweenWOPHtoABS == "0")
                                {
                                    typeView.RowFilter = "SpineType='ABS'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "ABS";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    ruleRemark = "Sandwich rule";
                                    FlgCheckForAbsent = true;
                                }
                                else if (userSetup.Atten_BetweenWOPHtoABS == "1")
                                {
                                    typeView.RowFilter = "SpineType='" + sandwichStatus + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = sandwichStatus;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    ruleRemark = "Sandwich rule";
                                    FlgCheckForAbsent = true;
                                }
                            }
                        }
                    }
                }
                // The whole weekly-off, holiday, swipe and hours calculation is skipped in two
                // cases: the day is covered by non-cancelled leave worth more than half a day, or
                // the sandwich check already re-typed it. A half-day leave, a cancelled leave, a
                // CO+, or a half SL scaled to 0.5 or less still goes through the calculation.
                if (!((isLeave && !isCancelled && portion > 0.5) || FlgCheckForAbsent))
                {
                    // Leading and trailing commas let Contains match whole codes: "17,27" becomes
                    // ",17,27,", so ",27," matches but ",7," does not.
                    weeklyOffDays = "," + weeklyOffDays + ",";

                    // Alternate-week off days use codes made of the weekday digit plus a second
                    // digit: 8 applies in even-numbered weeks of the year, 7 in odd-numbered
                    // weeks. DateAndTime.Weekday with Sunday first gives 1 for Sunday through 7
                    // for Saturday, so ",78," matches a Saturday in an even week.
                    Boolean evenWeekOff, oddWeekOff;

                    evenWeekOff = false;
                    oddWeekOff = false;

                    // The week-parity test runs only when the list contains one of these
                    // alternate-week codes.
                    if ((weeklyOffDays.Contains(",18,") || weeklyOffDays.Contains(",17,")) || weeklyOffDays.Contains(",28,") || weeklyOffDays.Contains(",27,") || weeklyOffDays.Contains(",38,") ||
                          weeklyOffDays.Contains(",37,") || weeklyOffDays.Contains(",48,") || weeklyOffDays.Contains(",47,") || weeklyOffDays.Contains(",58,") || weeklyOffDays.Contains(",57,") ||
                          weeklyOffDays.Contains(",68,") || weeklyOffDays.Contains(",67,") || weeklyOffDays.Contains(",78,") || weeklyOffDays.Contains(",77,"))
                    {
                        if (GlobalFunctions.WeekNumber_year(attenDate) % 2 == 0)
                        {
                            if (weeklyOffDays.Contains("," + DateAndTime.Weekday(attenDate, FirstDayOfWeek.Sunday) + "8,"))
                            {
                                evenWeekOff = true;
                            }
                        }
                        else
                        {
                            if (weeklyOffDays.Contains("," + DateAndTime.Weekday(attenDate, FirstDayOfWeek.Sunday) + "7,"))
                            {
                                oddWeekOff = true;
                            }
                        }
                    }

                    // Other codes pair the weekday digit with the value GlobalFunctions.WeekNumber
                    // returns for the day of the month. A match makes the whole day WO with
                    // portion 1 for now, overwriting leave or saved types. The weekly-off rules
                    // after the hours calculation decide the final type.
                    if (weeklyOffDays.Contains("," + DateAndTime.Weekday(attenDate, FirstDayOfWeek.Sunday) + GlobalFunctions.WeekNumber(attenDate.Day) + ",") || oddWeekOff || evenWeekOff)
                    {
                        weeklyOffFlag = 1;
                        isWeeklyOffDay = true;
                        typeView.RowFilter = "SpineType='WO'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "WO";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                    }
                    // Holidays come from the employee's calendar. This check runs after the
                    // weekly-off test, so a day that is both ends up PH here.
                    sb.Remove(0, sb.Length);
                    sb.Append(" SELECT Holidays.Dt FROM empinfo,Holidays WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                    sb.Append(" and empinfo.emp_code=? and Holidays.Dt=? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                    mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                    mCmd1.Parameters["@Dt"].Value = attenDate;
                    rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (rows.HasRows)
                    {
                        holidayFlag = 1;
                        isHolidayDay = true;
                        typeView.RowFilter = "SpineType='PH'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "PH";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                    }
                    // The rest of the calculation needs a shift. With shiftId 0, the types from
                    // leave, the saved row, weekly off or holiday go straight to the closing pass,
                    // and no in or out time is stored.
                    if (shiftId != 0)
                    {
                        // Loads the shift's times, cut-offs and rule flags for the working date;
                        // shiftCutOff starts at the shift's end cut-off.
                        shifts.CallFillShifts(shiftId, attenDate, false);
                        shiftCutOff = shifts.NShiftCutOff;
                        // With allocation by in time, the window ends one minute before the
                        // employee's first in swipe on the next day at or after the allocation
                        // time. That swipe is searched for up to the end of the working date plus
                        // maxOutDays. Example: allocation 08:00 and a next-day first in at 08:10
                        // end the window at 08:09 the next day. Only swipes stamped with the next
                        // day's date or not yet stamped are considered.
                        if (allocateByInTime == "Y" && allocateFromTime != null)
                        {
                            Boolean FlgIfNextDayEntry = false;
                            sb.Clear();
                            sb.Append(" select Min(entryDatetime) from attendence ");
                            sb.Append(" where in_out = 'I' and entryDatetime >= ? ");
                            sb.Append(" and entryDatetime <= ? ");
                            sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                            mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, Convert.ToDateTime(allocateFromTime).Hour, Convert.ToDateTime(allocateFromTime).Minute, 0)).AddDays(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 23, 59, 59).AddDays(maxOutDays);
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date.AddDays(1);
                            // Min returns one row even when nothing matches, with a null value, so
                            // the DBNull test rather than HasRows tells whether a swipe exists.
                            rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (rows.HasRows)
                            {
                                while (rows.Read())
                                {
                                    if(rows[0] != DBNull.Value)
                                    {
                                        nextDayInTime = Convert.ToDateTime(rows[0]).AddMinutes(-1);
                                        FlgIfNextDayEntry = true;
                                    }
                                }
                            }
                            rows.Close();

                            // The shortened cut-off is written back to the ShiftTrans row, so
                            // later lookups by swipe time see the same window end.
                            if(FlgIfNextDayEntry)
                            {
                                shiftCutOff = Convert.ToDateTime(nextDayInTime);
                                sb.Clear();
                                mCmd1.CommandText = "UPDATE Shifttrans SET shift_end_cutoff = ? Where Emp_code=? AND ShiftId=? AND Dt=? ";

                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@shift_end_cutoff", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                                mCmd1.Parameters["@shift_end_cutoff"].Value = nextDayInTime;
                                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                                mCmd1.Parameters["@ShiftId"].Value = shiftId;
                                mCmd1.Parameters["@Dt"].Value = attenDate;
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                        if (Convert.ToString(userSetup.CheckMissingSwipeRecalculate ?? "") == "Y" && CurrentEntryTime == null)
                        {
                            // The window opens CutOffRollOverTime + 1440 minutes before the end
                            // cut-off. With a roll-over of 0 and an end cut-off of 06:00 next day,
                            // it runs from 06:01 on the working date to 06:00 the next day. The
                            // start is cut to the whole minute and moved on one minute, so it
                            // begins just after the minute one day before the end cut-off.
                            cutOffOffset = (shifts.CutOffRollOverTime + 1440) * -1;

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
                            mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                            rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (rows.HasRows)
                            {
                                while (rows.Read())
                                {
                                    if (rows[0] != DBNull.Value)
                                    {
                                        CurrentEntryTime = Convert.ToDateTime(rows[0]);
                                    }
                                }
                            }
                            rows.Close();
                        }

                        // Swapping comes from the user setup. Any value Convert.ToByte rejects
                        // falls back to 0, which turns off the swipe-count rules.
                        try
                        {
                            shifts.Swapping = Convert.ToByte(userSetup.Swapping);
                        }
                        catch (Exception)
                        {
                            shifts.Swapping = 0;
                        }
                        // Employees needing no swipe or one swipe are taken as present in a half
                        // that the leave left blank.
                        if (requiredSwipes == 0 || requiredSwipes == 1)
                        {
                            if (portion == 0.5)
                            {
                                if (daType1 == "")
                                {
                                    daType1 = "DP";
                                    typeView.RowFilter = "SpineType='" + daType1 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                }
                                if (daType2 == "")
                                {
                                    daType2 = "DP";
                                    typeView.RowFilter = "SpineType='" + daType2 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType2 = typeView[0]["UserAttenType"].ToString();
                                }
                            }
                        }
                        // With RemoveSwipeOndayOfApp, a full-day leave that was cancelled gets its
                        // swipes back. Every swipe marked X in the window returns to the in_out
                        // kept in OriIn_Out, so the reads below count them again.
                        if (shifts.RemoveSwipeOndayOfApp == 1)
                        {
                            if (portion == 1 && isCancelled)
                            {
                                cutOffOffset = (shifts.CutOffRollOverTime + 1440) * -1;

                                sb.Clear();
                                sb.Append(" Update attendence set in_out=OriIn_Out  ");
                                sb.Append(" where in_out='X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                                mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                                mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                        // Swipe reading and the hours calculation run only for a live swipe or for
                        // a missed swipe found above.
                        if (CurrentEntryTime != null)
                        {
                            cutOffOffset = (shifts.CutOffRollOverTime + 1440) * -1;

                            // For an existing row on a full-day leave, the day's swipes are hidden
                            // by marking them X and keeping the original code in OriIn_Out. The
                            // leave codes in the built-in list are hidden unless the shift's
                            // DoNotRmvSwipeForLeaveTypes excludes them; with "OD" in that setting,
                            // swipes on a full-day OD stay usable.
                            if (hasAttenRecord)
                            {
                                if (shifts.RemoveSwipeOndayOfApp == 1)
                                {
                                    string DonotChangesForLeaveDAType = ",PL,SL,CL,CO-,OD,OTH,L1,L2,L3,L4,L5,LWP,OL,";
                                    string mDoNotRmvSwipeForLeaveTypes = Convert.ToString(shifts.DoNotRmvSwipeForLeaveTypes ?? "");

                                    List<string> list = new List<string>();

                                    list.AddRange(DonotChangesForLeaveDAType.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => Convert.ToString(t)).ToList());

                                    List<string> list1 = new List<string>();
                                    list1.AddRange(mDoNotRmvSwipeForLeaveTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToString(s)).ToList());

                                    List<string> list2 = list.Except(list1).ToList();

                                    if (portion == 1 && list2.Contains(daType1))
                                    {
                                        sb.Clear();
                                        sb.Append(" Update attendence set in_out='X', OriIn_Out=in_out ");
                                        // The in_out<>'X' filter keeps a second pass from
                                        // overwriting OriIn_Out with X, which would lose the
                                        // original code.
                                        sb.Append(" where in_out<> 'X' and entryDatetime >= ? and entryDatetime <= ? and emp_code = ? and (SwipeDt = ? OR Swipedt is null) ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                                        mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                                        mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                                        mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                                        mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                        mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                    // Same restore as above for a cancelled full-day leave,
                                    // repeated on the live-swipe path for an existing row.
                                    if (portion == 1 && isCancelled)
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
                                        mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                                        mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                                        mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                        mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }

                            // Short-leave settings are loaded and short leave is recalculated for
                            // the same window, except during a partial recalculation.
                            if(!doPartialRecalc)
                            { 
                                userSetup.GetShortLeaveSettings();
                                RecalcShortLeave(shifts, userSetup, cutOffOffset, attenDate, mEmpCode);
                            }

                            // When effective hours are in use and MarkInOutAsX is Y,
                            // RemoveSubsequentSwipe runs over the window before the first and last
                            // swipes are read.
                            if (userSetup.Atten_CalcEffectiveTotHrs == "1" && userSetup.MarkInOutAsX == "Y")
                            {
                                RemoveSubsequentSwipe(mEmpCode, null, Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1), shiftCutOff);
                            }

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
                            mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                            rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (rows.HasRows)
                            {
                                while (rows.Read())
                                {
                                    if (rows[0] == DBNull.Value)
                                    {
                                        inTime = null;
                                    }
                                    else
                                    {
                                        inTime = Convert.ToDateTime(rows[0]);
                                        swipeCount++;
                                        swipeFlag = 1;
                                    }
                                }
                            }
                            rows.Close();

                            // With SaveSwipeRemarkToMuster Y, the employee remark saved with the
                            // in swipe is carried into the muster remarks; with several rows, the
                            // last one read wins.
                            if (Convert.ToString(userSetup.SaveSwipeRemarkToMuster ?? "") == "Y")
                            {
                                if (inTime != null)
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
                                    mCmd1.Parameters["@entryDatetime"].Value = inTime;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                                    rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (rows.HasRows)
                                    {
                                        while (rows.Read())
                                        {
                                            swipeRemark = Convert.ToString(rows["MobEmpRemark"]);
                                        }
                                    }
                                    rows.Close();
                                }
                            }

                            // The out time is the latest O or Z swipe in the window. When an in
                            // time exists it must also be later than that, so a single Z swipe
                            // cannot serve as both in and out. Without an in time, a found out
                            // swipe goes to outOnlyTime and outTime stays null, so no hours are
                            // computed from it.
                            sb.Clear();
                            sb.Append(" select Max(entryDatetime) from attendence ");
                            sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                            sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                            if (inTime != null)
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
                            if (inTime != null)
                            {
                                mCmd1.Parameters.Add("@Intime", OleDbType.DBTimeStamp);
                                mCmd1.Parameters["@Intime"].Value = inTime;
                            }
                            mCmd1.Parameters["@in_out1"].Value = "O";
                            mCmd1.Parameters["@in_out2"].Value = "Z";
                            mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                            rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (rows.HasRows)
                            {
                                while (rows.Read())
                                {
                                    if (rows[0] == DBNull.Value)
                                    {
                                        outTime = null;
                                    }
                                    else
                                    {
                                        if (inTime == null)
                                        {
                                            outOnlyTime = Convert.ToDateTime(rows[0]);
                                        }
                                        else
                                        {
                                            outTime = Convert.ToDateTime(rows[0]);
                                        }
                                        // The out swipe counts toward swipeCount even when it
                                        // lands in outOnlyTime, so an out-only day still meets a
                                        // one-swipe requirement.
                                        swipeCount++;
                                        swipeFlag = 1;
                                    }
                                }
                            }
                            rows.Close();

                            // An out-swipe remark replaces any remark taken from the in swipe.
                            if (Convert.ToString(userSetup.SaveSwipeRemarkToMuster ?? "") == "Y")
                            {
                                if (outTime != null)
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
                                    mCmd1.Parameters["@entryDatetime"].Value = outTime;
                                    mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                                    mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                                    rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (rows.HasRows)
                                    {
                                        while (rows.Read())
                                        {
                                            swipeRemark = Convert.ToString(rows["MobEmpRemark"]);
                                        }
                                    }
                                    rows.Close();
                                }
                            }
                            // Body temperature is saved only on a full calculation: the highest
                            // reading in the window from GetMaxBodyTemp, flagged with
                            // SaveBodyTemp.
                            if(!doPartialRecalc || objAttendanceRecalculate == null)
                            { 
                                if (Convert.ToString(userSetup.CaptureTemp ?? "").Trim() == "Y")
                                {
                                    DateTime mMinDateTime = new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0).AddMinutes(1);
                                    DateTime mMaxDateTime = shiftCutOff;
                                    objAttendance.SaveBodyTemp = true;
                                    objAttendance.BodyTemp = GetMaxBodyTemp(mEmpCode, mMinDateTime, mMaxDateTime, attenDate);
                                }
                            }
                        }

                        shiftInTime = shifts.InTime;
                        shiftOutTime = shifts.OutTime;

                        // A live entry with no swipes on a leave day is dropped. The day then
                        // skips the hours and presence rules and keeps its leave types.
                        if (inTime == null && outTime == null)
                        {
                            if (isLeave && CurrentEntryTime != null)
                            {
                                CurrentEntryTime = null;
                            }
                        }
                        if (CurrentEntryTime != null)
                        {
                            if (shiftId != 0)
                            {
                                if (hasAttenRecord)
                                {
                                    // Approved corrections on the existing row take over for the
                                    // calculation. The approved shift in or out time replaces the
                                    // swipe, and the real swipe is kept to be restored before
                                    // saving. Approved OT values from the row are carried in as
                                    // well.
                                    if (objAttendance.InTimeApprov.ToUpper() == "Y")
                                    {
                                        savedInTime = inTime;
                                        inTime = Convert.ToDateTime(objAttendance.ShiftInTime);
                                    }

                                    if (objAttendance.OutTimeApprov.ToUpper() == "Y")
                                    {
                                        savedOutTime = outTime;
                                        outTime = Convert.ToDateTime(objAttendance.ShiftOutTime);
                                    }
                                    if (objAttendance.InOTApprov.ToUpper() == "Y")
                                    {
                                        otHrs = (double)objAttendance.OtHrs;
                                    }
                                    if (objAttendance.OutOTApprov.ToUpper() == "Y")
                                    {
                                        nOtHrs = (double)objAttendance.nOtHrs;
                                    }
                                }
                            }
                            // Sign convention: lateHrs is in time minus shift start, positive when
                            // late and negative when early. earlyHrs is shift end minus out time,
                            // positive when leaving early and negative when staying on. The
                            // overtime rules read the negative values as extra time.
                            if (shiftId != 0)
                            {
                                if (inTime == null)
                                {
                                    lateHrs = 0;
                                }
                                if (outTime == null)
                                {
                                    earlyHrs = 0;
                                }
                                shiftSpan = TimeDiffTimeFormat(Convert.ToDateTime(shiftOutTime), Convert.ToDateTime(shiftInTime));
                                shiftHrs = TimeSpanToDouble(shiftSpan, false);
                                // Late and early are measured only against swipes that exist. A
                                // day with just an in swipe gets no early figure and no worked
                                // hours.
                                if (inTime != null && outTime != null)
                                {
                                    workedSpan = TimeDiffTimeFormat(Convert.ToDateTime(outTime), Convert.ToDateTime(inTime));
                                    workedHrs = TimeSpanToDouble(workedSpan, false);
                                    lateSpan = TimeDiffTimeFormat(Convert.ToDateTime(inTime), shiftInTime);
                                    lateHrs = TimeSpanToDouble(lateSpan, false);
                                    earlySpan = TimeDiffTimeFormat(shiftOutTime, Convert.ToDateTime(outTime));
                                    earlyHrs = TimeSpanToDouble(earlySpan, false);

                                    // extraSpan is worked length minus shift length: swipes 08:45
                                    // and 18:30 on a 09:00–18:00 shift give 9:45 − 9:00 = 0:45.
                                    extraSpan = Convert.ToDateTime(outTime) - Convert.ToDateTime(inTime) - (shiftOutTime - shiftInTime);
                                    extraHrs = TimeSpanToDouble(extraSpan, false);
                                }
                                else if (inTime != null)
                                {
                                    lateSpan = TimeDiffTimeFormat(Convert.ToDateTime(inTime), shiftInTime);
                                    lateHrs = TimeSpanToDouble(lateSpan, false);
                                }
                                else if (outTime != null)
                                {
                                    earlySpan = TimeDiffTimeFormat(shiftOutTime, Convert.ToDateTime(outTime));
                                    earlyHrs = TimeSpanToDouble(earlySpan, false);
                                }
                            }
                            else
                            {
                                // Without a shift there is nothing to be late or early against, so
                                // only worked hours from a full in/out pair are computed.
                                if (inTime == null)
                                {
                                    workedHrs = 0;
                                    lateHrs = 0;
                                    earlyHrs = 0;
                                    extraHrs = 0;
                                }
                                else if (outTime == null)
                                {
                                    workedHrs = 0;
                                    lateHrs = 0;
                                    earlyHrs = 0;
                                    extraHrs = 0;
                                }
                                else
                                {
                                    if (inTime != null && outTime != null)
                                    {
                                        workedSpan = TimeDiffTimeFormat(Convert.ToDateTime(outTime), Convert.ToDateTime(inTime));
                                        workedHrs = TimeSpanToDouble(workedSpan, false);
                                    }
                                    else
                                    {
                                        workedHrs = 0;
                                    }
                                    lateHrs = 0;
                                    earlyHrs = 0;
                                    extraHrs = 0;
                                }
                            }

                            // With Atten_CalcEffectiveTotHrs 1, CalculateEffectiveHours over the
                            // in/out pair replaces the worked span when both are positive, and
                            // extra is recomputed against the shift span.
                            if (userSetup.Atten_CalcEffectiveTotHrs == "1")
                            {
                                if (inTime != null && outTime != null)
                                {
                                    effectiveSpan = CalculateEffectiveHours(mEmpCode, null, inTime, outTime);
                                    effectiveHrs = TimeSpanToDouble(effectiveSpan, false);
                                }
                                else
                                {
                                    effectiveHrs = 0;
                                }

                                if (workedHrs > 0)
                                {
                                    if (effectiveHrs > 0)
                                    {
                                        workedSpan = effectiveSpan;
                                        workedHrs = effectiveHrs;
                                        extraSpan = workedSpan - shiftSpan;
                                        extraHrs = TimeSpanToDouble(extraSpan, false);
                                    }
                                }
                            }

                            if (inTime != null && shifts.CalcCompensation == 1)
                            {
                                Boolean FlgIFAbsent = false;
                                Double nPrevDayCompMinHAlfHrs = 0, nInMarkedCompMinHAlfHrs = 0;
                                sb.Clear();
                                sb.Append(" SELECT emp_code FROM Attendence ");
                                sb.Append(" WHERE emp_code = ? AND dt = ? AND OfficeWork = ? AND OriIn_out = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = attenDate.Date;
                                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar).Value = "M";
                                mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar).Value = "K";
                                auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (auxRows != null)
                                {
                                    if (auxRows.HasRows)
                                    {
                                        FlgIFAbsent = true;
                                    }
                                    auxRows.Close();
                                }
                                if (!FlgIFAbsent)
                                {
                                    sb.Clear();
                                    sb.Append(" SELECT CompMinHrs FROM DailyAtten ");
                                    sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                    mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = attenDate.Date.AddDays(-1);
                                    auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (auxRows != null)
                                    {
                                        if (auxRows.HasRows)
                                        {
                                            auxRows.Read();
                                            // CompMinHrs is stored in minutes and converted to
                                            // hours here.
                                            nPrevDayCompMinHAlfHrs = ConvertToHrs(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + auxRows["CompMinHrs"])));
                                        }
                                        auxRows.Close();
                                    }
                                    if (inTime > shifts.InTime && nPrevDayCompMinHAlfHrs > 0)
                                    {
                                        nInMarkedCompMinHAlfHrs = TimeSpanToDouble(TimeDiffTimeFormat(Convert.ToDateTime(inTime), shifts.InTime), false);
                                        if (nInMarkedCompMinHAlfHrs > nPrevDayCompMinHAlfHrs)
                                        {
                                            nInMarkedCompMinHAlfHrs = nPrevDayCompMinHAlfHrs;
                                        }
                                        // The hours.minutes value is formatted with two decimals
                                        // and split at the point. The whole part is subtracted as
                                        // hours and the fraction as minutes, and the resulting
                                        // time of day is turned back into hours.minutes for the
                                        // insert.
                                        nInMarkedCompMinHAlfHrs = TimeSpanToDouble(Convert.ToDateTime(inTime).AddHours(-Microsoft.VisualBasic.Conversion.Val(string.Format("{0:0.00}", nInMarkedCompMinHAlfHrs).Split('.')[0]))
                                            .AddMinutes(-Microsoft.VisualBasic.Conversion.Val(string.Format("{0:0.00}", nInMarkedCompMinHAlfHrs).Split('.')[1]))
                                            .TimeOfDay, false);

                                        string[] arrHrsMin = String.Format("{0:0.00}", nInMarkedCompMinHAlfHrs).Split('.');
                                        Int32 nHrs = 0;
                                        Int32 nMin = 0;
                                        if (arrHrsMin != null)
                                        {
                                            if (arrHrsMin.Length == 2)
                                            {
                                                nHrs = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(arrHrsMin[0] ?? ""));
                                                nMin = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(arrHrsMin[1] ?? ""));
                                            }
                                        }

                                        sb.Clear();
                                        sb.Append(" INSERT INTO Attendence ");
                                        sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime,UserMacName) VALUES ");
                                        sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?, ?) ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        // SrNo comes from DbCommon.GetMaxID for the Attendence
                                        // table.
                                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                        mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = attenDate.Date;
                                        mCmd1.Parameters.Add("@in_out", OleDbType.VarChar).Value = "I";

                                        // entry_time stores only the time, on a constant base
                                        // date: 1900-01-01 for SQL Server and MySQL, 1899-12-30
                                        // for Oracle.
                                        switch (BraneBex.GDatabaseType)
                                        {
                                            case (Int16)BraneBex.GetDatabaseType.SqlServer:
                                            case (Int16)BraneBex.GetDatabaseType.MySQL:
                                                mCmd1.Parameters.Add("@entry_time", OleDbType.Date).Value = new DateTime(1900, 1, 1, nHrs, nMin, 0);
                                                break;
                                            case (Int16)BraneBex.GetDatabaseType.Oracle:
                                                mCmd1.Parameters.Add("@entry_time", OleDbType.Date).Value = new DateTime(1899, 12, 30, nHrs, nMin, 0);
                                                break;
                                        }

                                        mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar).Value = "M";
                                        mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar).Value = "K";
                                        mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date).Value = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, nHrs, nMin, 0);
                                        // UserMacName marks the row as added by the system.
                                        mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar).Value = "Auto added for compensation hrs.";
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                    else
                                    {
                                        // When today is not late, the previous day's unused credit
                                        // goes to that day's AF1 in minutes, provided the row is
                                        // unlocked.
                                        if (nPrevDayCompMinHAlfHrs > 0)
                                        {
                                            sb.Clear();
                                            sb.Append(" Update DailyAtten SET AF1 = ? ");
                                            sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                                            mCmd1.CommandText = sb.ToString();
                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@AF1", OleDbType.Currency).Value = ConvertToMinutes(nPrevDayCompMinHAlfHrs);
                                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                            mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = attenDate.Date.AddDays(-1);
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                    }
                                }
                            }

                            // With ReduceLunchHr, LunchBreakTime is taken off the worked span as
                            // minutes.
                            if (shifts.ReduceLunchHr == 1 && workedHrs > 0)
                            {
                                workedSpan = workedSpan.Subtract(new TimeSpan(0, Convert.ToInt32(shifts.LunchBreakTime), 0));
                            }

                            // Time before shift start (negative late) and after shift end
                            // (negative early) can be dropped from worked and extra hours.
                            // Example: an in at 08:45 on a 09:00 shift adds −0:15, and a worked
                            // span of 9:45 becomes 9:30.
                            if (shifts.RemoveLateHrinTotHrDayWork == 1 && lateHrs < 0 && workedHrs > 0)
                            {
                                workedSpan = workedSpan.Add(lateSpan);
                                extraSpan = extraSpan.Add(lateSpan);
                            }
                            if (shifts.RemoveEarlyHrinTotHrDayWork == 1 && earlyHrs < 0 && workedHrs > 0)
                            {
                                workedSpan = workedSpan.Add(earlySpan);
                                extraSpan = extraSpan.Add(earlySpan);
                            }

                            // Doubles are refreshed from the spans so the lunch and early/late
                            // adjustments take effect.
                            workedHrs = TimeSpanToDouble(workedSpan, false);
                            extraHrs = TimeSpanToDouble(extraSpan, false);

                            // Real worked hours are kept before the grace top-up and put back
                            // before overtime and saving, so the top-up only affects the day's
                            // classification.
                            actualWorkedHrs = workedHrs;

                            // Monthly day-work grace applies to a day short of total hours but
                            // over half. Earlier short full-portion days this pay period, filtered
                            // by type per DayWorkCal, give the minutes and instances already used.
                            // If instances and minutes remain and the day isn't leave, the
                            // shortfall is covered by up to the smaller of the daily grace and the
                            // monthly remainder.
                            if (workedHrs < shifts.TotalHrs && workedHrs > shifts.HalfHrs && shifts.MnthlyGraceTimeDayWork > 0)
                            {
                                double TotMnthlyMinApplied = 0, AppliedInstance = 0;
                                sb.Remove(0, sb.Length);
                                sb.Append(" select totHrs,shifts.Totalhrs from DailyAtten, ");
                                sb.Append(" shifts  where dailyatten.shiftid=shifts.shiftid ");
                                sb.Append(" and totHrs > 0 and totHrs < shifts.TotalHrs ");
                                sb.Append(" and DailyAtten.Portion=1 and  emp_code=? and Dt < ?  and Dt >= ? ");
                                if (shifts.DayWorkCal == 0)
                                {
                                    sb.Append(" and (DAType1='DP' or DAType1='WOP' or DAType1='PHP') ");
                                }
                                else if (shifts.DayWorkCal == 1)
                                {
                                    sb.Append(" and (DAType1='DP') ");
                                }
                                else if (shifts.DayWorkCal == 2)
                                {
                                    sb.Append(" and (DAType1='WOP' or DAType1='PHP') ");
                                }
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                                mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = attenDate;
                                mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStart;
                                mCmd1.CommandText = sb.ToString();
                                auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (auxRows.HasRows)
                                {
                                    while (auxRows.Read())
                                    {
                                        // Each earlier short day adds its shortfall (shift total
                                        // minus worked, in minutes) and one instance.
                                        TotMnthlyMinApplied += ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val("" + auxRows["TotalHrs"])) - ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val("" + auxRows["totHrs"]));
                                        AppliedInstance++;
                                    }
                                }
                                auxRows.Close();
                                // Example: total 9.00, worked 8.40 (20 minutes short), daily grace
                                // 30, monthly grace 60 with 45 used. The remainder of 15 is below
                                // the daily 30 and does not cover the 20, so 15 minutes are added
                                // and worked becomes 8.55, still short.
                                if (shifts.MnthGraceInstanceDayWork > AppliedInstance && shifts.MnthlyGraceTimeDayWork > TotMnthlyMinApplied && !isLeave)
                                {
                                    // When the monthly remainder is smaller than the daily grace,
                                    // the remainder is the limit; otherwise the daily grace is.
                                    if (shifts.MnthlyGraceTimeDayWork - TotMnthlyMinApplied < shifts.DailyGraceTimeDayWork)
                                    {
                                        if (ConvertToMinutes(shifts.TotalHrs) - ConvertToMinutes(workedHrs) < shifts.MnthlyGraceTimeDayWork - TotMnthlyMinApplied)
                                        {
                                            workedHrs = shifts.TotalHrs;
                                        }
                                        else
                                        {
                                            workedHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(workedHrs) + (shifts.MnthlyGraceTimeDayWork - TotMnthlyMinApplied)));
                                        }
                                    }
                                    else
                                    {
                                        if (ConvertToMinutes(shifts.TotalHrs) - ConvertToMinutes(workedHrs) < shifts.DailyGraceTimeDayWork)
                                        {
                                            workedHrs = shifts.TotalHrs;
                                        }
                                        else
                                        {
                                            workedHrs = ConvertToHrs(Convert.ToInt32(ConvertToMinutes(workedHrs) + shifts.DailyGraceTimeDayWork));
                                        }
                                    }
                                }
                            }

                            // Late marks are computed only when the shift has LateMark 1.
                            if (shifts.LateMark == 1)
                            {
                                if (lateHrs > 0)
                                {
                                    lateMinutes = ConvertToMinutes(lateHrs);
                                    // Each earlier late day this pay period used up the smaller of
                                    // its late minutes and the daily grace. With HalfdayLatemark,
                                    // days with an absent half are left out of that count.
                                    if (shifts.MnthIntimeGraceForLMark > 0)
                                    {
                                        sb.Remove(0, sb.Length);
                                        sb.Append(" select LateHrs from dailyAtten ");
                                        sb.Append(" where LateHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                                        mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = attenDate;
                                        mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStart;

                                        if (shifts.HalfdayLatemark == 1)
                                        {
                                            sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                        }

                                        mCmd1.CommandText = sb.ToString();
                                        auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                                        if (auxRows.HasRows)
                                        {
                                            while (auxRows.Read())
                                            {
                                                prevMinutes = ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val("" + auxRows["LateHrs"]));
                                                if (prevMinutes > shifts.DailyIntimeGraceForLMark)
                                                {
                                                    usedInGrace = usedInGrace + shifts.DailyIntimeGraceForLMark;
                                                }
                                                else
                                                {
                                                    usedInGrace = usedInGrace + prevMinutes;
                                                }
                                                inGraceCount++;
                                                prevMinutes = 0;
                                            }
                                        }
                                        auxRows.Close();
                                    }
                                    // Grace applies when there is a daily grace, monthly minutes
                                    // remain and the instance limit isn't reached. It takes the
                                    // smaller of the daily grace and the monthly remainder off
                                    // today's late minutes. Example: daily 10, monthly 30, earlier
                                    // days late 15 and 5 use 10 + 5 = 15; 25 minutes late today
                                    // keeps 25 − 10 = 15, and lateHrs is updated to match.
                                    if (shifts.DailyIntimeGraceForLMark > 0 && shifts.MnthIntimeGraceForLMark - usedInGrace > 0 && shifts.MnthIntimeGraceInstForLMark > inGraceCount)
                                    {
                                        if (Math.Min(shifts.DailyIntimeGraceForLMark, (shifts.MnthIntimeGraceForLMark - usedInGrace)) < lateMinutes)
                                        {
                                            lateMinutes = lateMinutes - Math.Min(shifts.DailyIntimeGraceForLMark, (shifts.MnthIntimeGraceForLMark - usedInGrace));
                                            lateHrs = ConvertToHrs(Convert.ToInt32(lateMinutes));
                                        }
                                        else
                                        {
                                            // Lateness within the grace gives no late mark;
                                            // lateHrs keeps its value and is stored unchanged.
                                            lateMinutes = 0;
                                        }
                                    }
                                }
                                if (lateMinutes > 0)
                                {
                                    // MinAsLatemark 1 uses the late minutes themselves as the
                                    // mark. Otherwise CalculateLateMark converts them and fills
                                    // inLateMark and outLateMark through its ref arguments.
                                    if (shifts.MinAsLatemark == 1)
                                    {
                                        lateMark = lateMinutes;
                                        inLateMark = lateMinutes;
                                    }
                                    else
                                    {
                                        lateMark = CalculateLateMark(shiftId, lateMinutes, 0, ref inLateMark, ref outLateMark, daType1, portion);
                                    }
                                }

                                // Early departure goes through the same monthly grace, using the
                                // out-time settings and the EarlyHrs history.
                                if (earlyHrs > 0)
                                {
                                    earlyMinutes = ConvertToMinutes(earlyHrs);
                                    if (shifts.MnthOuttimeGraceForLMark > 0)
                                    {
                                        sb.Remove(0, sb.Length);
                                        sb.Append(" select EarlyHrs from dailyAtten ");
                                        sb.Append(" where EarlyHrs > 0 and emp_Code = ? and dt < ? and dt >=? ");
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@emp_Code", OleDbType.Integer).Value = mEmpCode;
                                        mCmd1.Parameters.Add("@dt", OleDbType.DBDate).Value = attenDate;
                                        mCmd1.Parameters.Add("@monthStartDt", OleDbType.DBDate).Value = monthStart;

                                        if (shifts.HalfdayLatemark == 1)
                                        {
                                            sb.Append(" AND DaType1<>'ABS' and DaType2<>'ABS'");
                                        }

                                        mCmd1.CommandText = sb.ToString();
                                        auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                        prevMinutes = 0;
                                        if (auxRows.HasRows)
                                        {
                                            while (auxRows.Read())
                                            {
                                                prevMinutes = ConvertToMinutes(Microsoft.VisualBasic.Conversion.Val("" + auxRows["EarlyHrs"]));
                                                if (prevMinutes > shifts.DailyOuttimeGraceForLMark)
                                                {
                                                    usedOutGrace = usedOutGrace + shifts.DailyOuttimeGraceForLMark;
                                                }
                                                else
                                                {
                                                    usedOutGrace = usedOutGrace + prevMinutes;
                                                }
                                                outGraceCount++;
                                                prevMinutes = 0;
                                            }
                                        }
                                        auxRows.Close();
                                    }

                                    if (shifts.DailyOuttimeGraceForLMark > 0 && shifts.MnthOuttimeGraceForLMark - usedOutGrace > 0 && shifts.MnthOuttimeGraceInstForLMark > outGraceCount)
                                    {
                                        if (Math.Min(shifts.DailyOuttimeGraceForLMark, (shifts.MnthOuttimeGraceForLMark - usedOutGrace)) < earlyMinutes)
                                        {
                                            earlyMinutes = earlyMinutes - Math.Min(shifts.DailyOuttimeGraceForLMark, (shifts.MnthOuttimeGraceForLMark - usedOutGrace));
                                            earlyHrs = ConvertToHrs(Convert.ToInt32(earlyMinutes));
                                        }
                                        else
                                        {
                                            earlyMinutes = 0;
                                        }
                                    }

                                    if (earlyMinutes > 0)
                                    {
                                        if (shifts.MinAsLatemark == 1)
                                        {
                                            // In minutes mode, an early departure adds nothing on
                                            // a half-day split when the second half holds a type
                                            // other than DP or "---".
                                            if (daType2 != "DP" && daType2 != "---" && portion == 0.5)
                                            {
                                                lateMark = lateMark + 0;
                                            }
                                            else
                                            {
                                                lateMark = lateMark + Convert.ToInt32(earlyMinutes);
                                                outLateMark = outLateMark + Convert.ToInt32(earlyMinutes);
                                            }
                                        }
                                        else
                                        {
                                            lateMark = lateMark + CalculateLateMark(shiftId, 0, earlyMinutes, ref inLateMark, ref outLateMark, daType2, portion);
                                        }
                                    }
                                }

                                // lateMark is capped at LateMarkNo ÷ DayAbsentNo, rounded with
                                // Math.Round's default to-even rule: 3 and 1 cap at 3, while 5 and
                                // 2 give 2.5, which rounds to 2. With Atten_HalfOfMaxLateMark 1, a
                                // total above half the cap but below it drops to half: cap 3 and
                                // mark 2 give 1.5.
                                if (Convert.ToDouble(shifts.DayAbsentNo) > 0)
                                {
                                    maxLateMark = Math.Round(Convert.ToDouble(shifts.LateMarkNo) / Convert.ToDouble(shifts.DayAbsentNo), 0);
                                    if (lateMark >= maxLateMark)
                                    {
                                        lateMark = maxLateMark;
                                    }
                                    else if (lateMark > maxLateMark / 2 && Convert.ToString(userSetup.Atten_HalfOfMaxLateMark ?? "").Trim() == "1")
                                    {
                                        lateMark = maxLateMark / 2;
                                    }
                                }
                            }
                            // Employees needing no swipe or one swipe under Swapping get no late
                            // mark when Atten_SingleSwipeLateMark is 0.
                            if (shifts.Swapping == 1 && (requiredSwipes == 0 || requiredSwipes == 1) && userSetup.Atten_SingleSwipeLateMark == "0")
                            {
                                lateMark = 0;
                            }
                            // Missing times become midnight of the working date. Later steps test
                            // for these placeholders, and they are what is saved when no swipe
                            // exists.
                            if (inTime == null)
                            {
                                inTime = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0);
                            }
                            if (outTime == null)
                            {
                                outTime = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0);
                            }

                            // Under Swapping, fewer swipes than required makes the whole day
                            // absent before any hours rule is tried.
                            if (shifts.Swapping == 1 && requiredSwipes > swipeCount)
                            {
                                typeView.RowFilter = "SpineType='ABS'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                daType1 = "ABS";
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                                ruleRemark = "Swipes missing (less then required)";
                            }
                            else if ((shifts.DayWork == 1 || shifts.IsLateCutOffTime == 1) && (Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 1))
                            {
                                // Day-work and cut-off rules apply for DayWorkCal 0 or 1 when
                                // DayWork or the in cut-off is on; the branches are tried in order
                                // and the first match sets the day. First, under Swapping, an
                                // employee who needs no swipe, or needs one and has it, is present
                                // for the whole day unless on leave.
                                if (shifts.Swapping == 1 && requiredSwipes == 0 && !isLeave)
                                {
                                    typeView.RowFilter = "SpineType='DP'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "DP";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (shifts.Swapping == 1 && requiredSwipes == 1 && !isLeave && swipeCount >= requiredSwipes)
                                {
                                    typeView.RowFilter = "SpineType='DP'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "DP";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (shifts.Swapping == 1 && swipeCount < requiredSwipes)
                                {
                                    typeView.RowFilter = "SpineType='ABS'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "ABS";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                    ruleRemark = "Swipes missing (less then required)";
                                }
                                else if (workedHrs >= shifts.TotalHrs && (shifts.IsLateCutOffTime == 0 && shifts.IsLateCutOffOutTime == 0))
                                {
                                    // Full hours with neither cut-off rule on make the day
                                    // present.
                                    typeView.RowFilter = "SpineType='DP'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "DP";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (workedHrs >= shifts.HalfHrs && workedHrs < shifts.TotalHrs && (shifts.IsLateCutOffTime == 1 || shifts.IsLateCutOffOutTime == 0))
                                {
                                    // Between half and full hours the day is split, with the
                                    // absent half on the side where TimeDiff reports the bigger
                                    // gap. Example on a 09:00–18:00 shift: in at 10:30 and out at
                                    // 18:00 put the larger gap at the start, so the first half is
                                    // ABS and the second DP.
                                    if (TimeDiff(Convert.ToDateTime(inTime), shiftInTime) > TimeDiff(shiftOutTime, Convert.ToDateTime(outTime)))
                                    {
                                        typeView.RowFilter = "SpineType='ABS'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "ABS";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;
                                        ruleRemark = "Late entry (In Cutoff) ";

                                        typeView.RowFilter = "SpineType='DP'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = "DP";
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;
                                    }
                                    else
                                    {
                                        typeView.RowFilter = "SpineType='DP'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "DP";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        typeView.RowFilter = "SpineType='ABS'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = "ABS";
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;
                                        ruleRemark = "Early going (Out Cutoff) ";
                                    }
                                }
                                else if ((shifts.IsLateCutOffTime == 1 || shifts.IsLateCutOffOutTime == 1) && requiredSwipes > 1)
                                {
                                    // Cut-off rules for employees needing two swipes. An in swipe
                                    // before InCutOffTime starts from a full present day and then
                                    // checks hours: under half hours makes the day absent, and
                                    // over full hours keeps it whole.
                                    if (Convert.ToDateTime(inTime) < Convert.ToDateTime(shifts.InCutOffTime) && shifts.IsLateCutOffTime == 1)
                                    {
                                        typeView.RowFilter = "SpineType='DP'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "DP";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;

                                        // Between half and full hours, lateness heavier than early
                                        // departure makes the first half absent, with DP put into
                                        // an empty second half; otherwise the second half becomes
                                        // absent.
                                        if (shifts.TotalHrs > 0 && workedHrs < shifts.TotalHrs && workedHrs >= shifts.HalfHrs)
                                        {
                                            if (lateHrs > earlyHrs)
                                            {
                                                typeView.RowFilter = "SpineType='ABS'";
                                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                daType1 = "ABS";
                                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                portion = 0.5;
                                                ruleRemark = "Total Hrs not completed";
                                                if (daType2 == "")
                                                {
                                                    typeView.RowFilter = "SpineType='DP'";
                                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                    daType2 = "DP";
                                                    userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                }
                                            }
                                            else
                                            {
                                                if (daType1 == "")
                                                {
                                                    typeView.RowFilter = "SpineType='DP'";
                                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                    daType1 = "DP";
                                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                                }
                                                portion = 0.5;
                                                if (daType2 == "" || portion == .5)
                                                {
                                                    typeView.RowFilter = "SpineType='ABS'";
                                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                                    daType2 = "ABS";
                                                    userDaType2 = typeView[0]["UserAttenType"].ToString();
                                                    ruleRemark = "Total Hrs not completed";
                                                }
                                            }
                                        }

                                        if (shifts.TotalHrs > 0 && workedHrs < shifts.HalfHrs)
                                        {
                                            typeView.RowFilter = "SpineType='ABS'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType1 = "ABS";
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                            portion = 1;
                                            daType2 = "---";
                                            userDaType2 = "---";
                                            ruleRemark = "Total Hrs not completed";
                                        }

                                        if (shifts.TotalHrs > 0 && workedHrs > shifts.TotalHrs && portion == 1)
                                        {
                                            daType2 = "---";
                                            userDaType2 = "---";
                                        }
                                    }
                                    // An in swipe at or after InCutOffTime, or an out swipe at or
                                    // before InCutOffTime_Out, makes the first half absent unless
                                    // it already holds a type other than DP (a cancelled leave
                                    // doesn't protect it). The second half becomes DP on the same
                                    // terms, except when the first half is OD or CO+ at a
                                    // whole-day portion.
                                    if ((Convert.ToDateTime(inTime) >= Convert.ToDateTime(shifts.InCutOffTime) || Convert.ToDateTime(outTime) <= shifts.InCutOffTime_Out) && shifts.IsLateCutOffTime == 1)
                                    {
                                        if (isCancelled || daType1 == "" || daType1 == "DP")
                                        {
                                            typeView.RowFilter = "SpineType='ABS'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType1 = "ABS";
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                            portion = 0.5;
                                            ruleRemark = "Late entry (In Cutoff)";
                                        }
                                        if ((isCancelled || daType2 == "" || daType2 == "DP") && (portion < 1 || daType1 != "OD" && daType1 != "CO+"))
                                        {
                                            typeView.RowFilter = "SpineType='DP'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "DP";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                            portion = 0.5;
                                        }
                                    }

                                    // If that leaves DP in the second half but fewer than half the
                                    // hours were worked, the second half is marked absent too.
                                    if ((Convert.ToDateTime(inTime) >= Convert.ToDateTime(shifts.InCutOffTime) || Convert.ToDateTime(outTime) <= shifts.InCutOffTime_Out) && daType2 == "DP" && shifts.HalfHrs > 0 && workedHrs < shifts.HalfHrs && shifts.IsLateCutOffTime == 1)
                                    {
                                        if (isCancelled || daType2 == "" || daType2 == "DP")
                                        {
                                            typeView.RowFilter = "SpineType='ABS'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "ABS";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                            portion = 0.5;
                                            ruleRemark = "Early going (out Cutoff)";
                                        }
                                    }

                                    // With the out cut-off on, an out swipe at or before
                                    // OutCutOffTime, or an in swipe at or after OutCutOffTime_In,
                                    // makes the second half absent unless it already holds a type
                                    // other than DP.
                                    if ((Convert.ToDateTime(outTime) <= Convert.ToDateTime(shifts.OutCutOffTime) || Convert.ToDateTime(inTime) >= shifts.OutCutOffTime_In) && shifts.IsLateCutOffOutTime == 1)
                                    {
                                        if (isCancelled || daType2 == "" || daType2 == "DP")
                                        {
                                            typeView.RowFilter = "SpineType='ABS'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "ABS";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                            portion = 0.5;
                                            ruleRemark = "Early going (out Cutoff)";
                                        }
                                    }
                                    // Leaving at or after the out cut-off on a whole DP day clears
                                    // an absent second half left by the steps above.
                                    if (Convert.ToDateTime(outTime) >= Convert.ToDateTime(shifts.OutCutOffTime) && shifts.IsLateCutOffOutTime == 1)
                                    {
                                        if (daType1 == "DP" && daType2 == "ABS" && portion == 1)
                                        {
                                            daType2 = "---";
                                            userDaType2 = "---";
                                        }
                                    }
                                    if(Convert.ToDateTime(inTime) >= Convert.ToDateTime(shifts.InCutOffTime) &&  daType2 == "DP" && shifts.HalfHrs > 0 && workedHrs < shifts.HalfHrs && shifts.IsLateCutOffTime == 1)
                                    {
                                        if (isCancelled || daType2 == "" || daType2 == "DP")
                                        {
                                            typeView.RowFilter = "SpineType='ABS'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "ABS";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                            portion = 0.5;
                                            ruleRemark = "Early going (out Cutoff)";
                                        }
                                    }

                                    // Two absent halves are stored as one whole-day ABS.
                                    if (daType1 == "ABS" && daType2 == "ABS")
                                    {
                                        typeView.RowFilter = "SpineType='ABS'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "ABS";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                                else
                                {
                                    // Day-work rules are on but no case matched, so the day is
                                    // absent unless on leave.
                                    if (!isLeave)
                                    {
                                        typeView.RowFilter = "SpineType='ABS'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "ABS";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                            }
                            else
                            {
                                // Without day-work rules, presence depends only on having swipes.
                                // No worked hours with both times at the midnight placeholder is
                                // absent; anything else is present unless on leave.
                                if (workedHrs == 0 && inTime == attenDate.Date && outTime == attenDate.Date)
                                {
                                    typeView.RowFilter = "SpineType='ABS'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "ABS";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                    ruleRemark = "Swipe data not available";
                                }
                                else
                                {
                                    if (!isLeave)
                                    {
                                        typeView.RowFilter = "SpineType='DP'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "DP";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no entry to process, only placeholder times are set and the
                            // types found so far stand.
                            shiftInTime = shifts.InTime;
                            shiftOutTime = shifts.OutTime;
                            if (inTime == null)
                            {
                                inTime = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0);
                            }
                            if (outTime == null)
                            {
                                outTime = new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0);
                            }
                        }

                        // Shift-based weekly off: true when the requested date's ShiftTrans row
                        // points at a shift with IsWeeklyOff 1. The loaded shift's own flag is
                        // used only when the query returns no data set.
                        Boolean chkIsWO = Convert.ToBoolean(shifts.IsWeeklyOff);

                        sb.Clear();
                        sb.Append(" Select TransId,ShiftTrans.ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                        sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Inner Join Shifts On Shifts.ShiftID =  ShiftTrans.ShiftID");
                        sb.Append(" Where emp_code = ? and dt = ? And IsWeeklyOff = 1");

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = mEmpCode;
                        mCmd1.Parameters.Add("@dt_today", OleDbType.DBDate).Value = mDate;
                        mCmd1.CommandText = sb.ToString();

                        DataSet woShiftData = new DataSet();

                        woShiftData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (woShiftData != null)
                        {
                            if (woShiftData.Tables[0].Rows.Count > 0)
                            {
                                chkIsWO = true;
                            }
                            else
                            {
                                chkIsWO = false;
                            }
                        }

                        // Weekly-off rules decide whether work on a weekly off counts as worked
                        // weekly off (WOP, or CO+ when ConvertWOPtoCo is 1) or plain WO. Under
                        // DayWork with DayWorkCal 0 or 2, hours and swipe counts decide; under
                        // Swapping, swipe counts decide; otherwise DayWorkCal 1 or any worked
                        // hours decide.
                        if ((weeklyOffDays.Contains("," + DateAndTime.Weekday(attenDate, FirstDayOfWeek.Sunday) + GlobalFunctions.WeekNumber(attenDate.Day) + ",") || oddWeekOff || evenWeekOff) || chkIsWO)
                        {
                            weeklyOffFlag = 1;
                            isWeeklyOffDay = true;

                            if (shifts.DayWork == 1 && (Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 2))
                            {
                                // For two-swipe employees, under half the hours is a plain weekly
                                // off. Between half and full hours the day is split, with WO on
                                // the side where TimeDiff reports the bigger gap and the worked
                                // type on the other.
                                if (workedHrs < shifts.HalfHrs && requiredSwipes == 2)
                                {
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "WO";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (workedHrs < shifts.TotalHrs && workedHrs >= shifts.HalfHrs && requiredSwipes == 2)
                                {
                                    if (TimeDiff(Convert.ToDateTime(inTime), shiftInTime) > TimeDiff(shiftOutTime, Convert.ToDateTime(outTime)))
                                    {
                                        typeView.RowFilter = "SpineType='WO'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "WO";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        if (shifts.ConvertWOPtoCo == 1)
                                        {
                                            daType2 = "CO+";
                                        }
                                        else
                                        {
                                            daType2 = "WOP";
                                        }
                                        typeView.RowFilter = "SpineType='" + daType2 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        // A first-half OD left by the leave rows turns that half
                                        // into the worked type too, and two equal halves collapse
                                        // to a whole day.
                                        if (leaveType1 == "OD")
                                        {
                                            if (shifts.ConvertWOPtoCo == 1)
                                            {
                                                daType1 = "CO+";
                                            }
                                            else
                                            {
                                                daType1 = "WOP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                            if (daType1 == daType2)
                                            {
                                                daType2 = "---";
                                                userDaType2 = "---";
                                                portion = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (shifts.ConvertWOPtoCo == 1)
                                        {
                                            daType1 = "CO+";
                                        }
                                        else
                                        {
                                            daType1 = "WOP";
                                        }

                                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        typeView.RowFilter = "SpineType='WO'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = "WO";
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        if (leaveType2 == "OD")
                                        {
                                            if (shifts.ConvertWOPtoCo == 1)
                                            {
                                                daType2 = "CO+";
                                            }
                                            else
                                            {
                                                daType2 = "WOP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                            if (daType1 == daType2)
                                            {
                                                daType2 = "---";
                                                userDaType2 = "---";
                                                portion = 1;
                                            }
                                        }
                                    }
                                }
                                else if (shifts.DayWork == 1 && (requiredSwipes > swipeCount || requiredSwipes == 0))
                                {
                                    // Under DayWork, too few swipes, or an employee needing none,
                                    // gives a plain weekly off.
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "WO";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    // Otherwise the first half is the worked type. An absent
                                    // second half on a half-day split becomes WO, and any other
                                    // case is a whole worked day.
                                    if (shifts.ConvertWOPtoCo == 1)
                                    {
                                        daType1 = "CO+";
                                    }
                                    else
                                    {
                                        daType1 = "WOP";
                                    }
                                    typeView.RowFilter = "SpineType='" + daType1 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    if (daType2 == "ABS" && portion < 1)
                                    {
                                        daType2 = "WO";
                                        typeView.RowFilter = "SpineType='" + daType2 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                    }
                                    else
                                    {
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                            }
                            else if (shifts.Swapping == 1)
                            {
                                // Under Swapping, enough swipes on a half-day split turn DP halves
                                // into the worked type and "---", ABS, WO or PH halves into WO. On
                                // a whole day, an ABS, WO or PH day stays WO and anything else
                                // becomes a whole worked day.
                                if (requiredSwipes > swipeCount || requiredSwipes == 0)
                                {
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "WO";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    if (portion == 0.5)
                                    {
                                        if (daType1 == "DP")
                                        {
                                            if (shifts.ConvertWOPtoCo == 1)
                                            {
                                                daType1 = "CO+";
                                            }
                                            else
                                            {
                                                daType1 = "WOP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType2 == "DP")
                                        {
                                            if (shifts.ConvertWOPtoCo == 1)
                                            {
                                                daType2 = "CO+";
                                            }
                                            else
                                            {
                                                daType2 = "WOP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType1 == "---" || daType1 == "ABS" || daType1 == "WO" || daType1 == "PH")
                                        {
                                            typeView.RowFilter = "SpineType='WO'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType1 = "WO";
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType2 == "---" || daType2 == "ABS" || daType2 == "WO" || daType2 == "PH")
                                        {
                                            typeView.RowFilter = "SpineType='WO'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "WO";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        if ((daType1 == "ABS" || daType1 == "WO" || daType1 == "PH") && portion == 1)
                                        {
                                            daType1 = "WO";
                                        }
                                        else
                                        {
                                            if (shifts.ConvertWOPtoCo == 1)
                                            {
                                                daType1 = "CO+";
                                            }
                                            else
                                            {
                                                daType1 = "WOP";
                                            }
                                        }
                                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                            }
                            else if ((shifts.DayWork == 1 && Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 1) || (shifts.DayWork == 0 && workedHrs > 0))
                            {
                                // DayWorkCal 1, or hours worked with no day-work rule, makes the
                                // whole day worked, except for an employee needing no swipes, who
                                // gets WO.
                                if (requiredSwipes == 0)
                                {
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "WO";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    if (shifts.ConvertWOPtoCo == 1)
                                    {
                                        daType1 = "CO+";
                                    }
                                    else
                                    {
                                        daType1 = "WOP";
                                    }
                                    typeView.RowFilter = "SpineType='" + daType1 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                            }
                            else
                            {
                                typeView.RowFilter = "SpineType='WO'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                daType1 = "WO";
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                            }

                            // OD from the leave rows on a weekly off counts as work. A full-day OD
                            // makes the whole day the worked type. A half-day OD makes its half
                            // the worked type, with the other half WO when it held "---", ABS, WO
                            // or PH.
                            if (leaveType1 == "OD" && leavePortion == 1 && weeklyOffFlag == 1)
                            {
                                if (shifts.ConvertWOPtoCo == 1)
                                {
                                    daType1 = "CO+";
                                }
                                else
                                {
                                    daType1 = "WOP";
                                }
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                            }
                            if (leaveType1 == "OD" && leavePortion == .5 && weeklyOffFlag == 1 && daType1 != "CO+" && daType1 != "WOP" && portion == 1)
                            {
                                if (shifts.ConvertWOPtoCo == 1)
                                {
                                    daType1 = "CO+";
                                }
                                else
                                {
                                    daType1 = "WOP";
                                }
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = leavePortion;

                                if (daType2 == "---" || daType2 == "ABS" || daType2 == "WO" || daType2 == "PH")
                                {
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType2 = "WO";
                                    userDaType2 = typeView[0]["UserAttenType"].ToString();
                                }
                            }
                            else if (leaveType2 == "OD" && leavePortion == .5 && weeklyOffFlag == 1)
                            {
                                if (shifts.ConvertWOPtoCo == 1)
                                {
                                    daType2 = "CO+";
                                }
                                else
                                {
                                    daType2 = "WOP";
                                }
                                typeView.RowFilter = "SpineType='" + daType2 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType2 = typeView[0]["UserAttenType"].ToString();
                                portion = leavePortion;
                                if (daType1 == "---" || daType1 == "ABS" || daType1 == "WO" || daType1 == "PH")
                                {
                                    typeView.RowFilter = "SpineType='WO'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "WO";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                }
                            }
                            // With LateMarkCal 0, late marks are cleared on weekly offs.
                            if (Microsoft.VisualBasic.Conversion.Val("" + shifts.LateMarkCal) == 0)
                            {
                                lateMark = 0;
                                inLateMark = 0;
                                outLateMark = 0;
                            }
                        }

                        // Holiday rules mirror the weekly-off ones, using PH, PHP and
                        // ConvertPHPtoCo. They run after the weekly-off rules, so on a day that is
                        // both, the holiday outcome is final.
                        if (isHolidayDay)
                        {
                            holidayFlag = 1;
                            isHolidayDay = true;

                            if (shifts.DayWork == 1 && (Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 0 || Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 2))
                            {
                                if (workedHrs < shifts.HalfHrs && requiredSwipes == 2)
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (workedHrs < shifts.TotalHrs && workedHrs >= shifts.HalfHrs && requiredSwipes == 2)
                                {
                                    if (TimeDiff(Convert.ToDateTime(inTime), shiftInTime) > TimeDiff(shiftOutTime, Convert.ToDateTime(outTime)))
                                    {
                                        typeView.RowFilter = "SpineType='PH'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType1 = "PH";
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        if (shifts.ConvertPHPtoCo == 1)
                                        {
                                            daType2 = "CO+";
                                        }
                                        else
                                        {
                                            daType2 = "PHP";
                                        }
                                        typeView.RowFilter = "SpineType='" + daType2 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;
                                    }
                                    else
                                    {
                                        if (shifts.ConvertPHPtoCo == 1)
                                        {
                                            daType1 = "CO+";
                                        }
                                        else
                                        {
                                            daType1 = "PHP";
                                        }
                                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;

                                        typeView.RowFilter = "SpineType='PH'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        daType2 = "PH";
                                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        portion = 0.5;
                                    }
                                }
                                else if (shifts.Swapping == 1 && (requiredSwipes > swipeCount || requiredSwipes == 0))
                                {
                                    // Here the Swapping test sits inside the DayWork branch: too
                                    // few swipes, or none required, gives a plain holiday.
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else if (shifts.DayWork == 1 && (requiredSwipes > swipeCount || requiredSwipes == 0))
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    if (shifts.ConvertPHPtoCo == 1)
                                    {
                                        daType1 = "CO+";
                                    }
                                    else
                                    {
                                        daType1 = "PHP";
                                    }
                                    typeView.RowFilter = "SpineType='" + daType1 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                            }
                            else if (shifts.Swapping == 1)
                            {
                                if (requiredSwipes > swipeCount || requiredSwipes == 0)
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    // On a half-day split, DP, WOP and PHP halves become the
                                    // holiday worked type, and "---", ABS, WO and PH halves become
                                    // PH.
                                    if (portion == 0.5)
                                    {
                                        if (daType1 == "DP" || daType1 == "WOP" || daType1 == "PHP")
                                        {
                                            if (shifts.ConvertPHPtoCo == 1)
                                            {
                                                daType1 = "CO+";
                                            }
                                            else
                                            {
                                                daType1 = "PHP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType2 == "DP" || daType2 == "WOP" || daType2 == "PHP")
                                        {
                                            if (shifts.ConvertPHPtoCo == 1)
                                            {
                                                daType2 = "CO+";
                                            }
                                            else
                                            {
                                                daType2 = "PHP";
                                            }
                                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType1 == "---" || daType1 == "ABS" || daType1 == "WO" || daType1 == "PH")
                                        {
                                            typeView.RowFilter = "SpineType='PH'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType1 = "PH";
                                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        }
                                        if (daType2 == "---" || daType2 == "ABS" || daType2 == "WO" || daType2 == "PH")
                                        {
                                            typeView.RowFilter = "SpineType='PH'";
                                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                            daType2 = "PH";
                                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        if ((daType1 == "ABS" || daType1 == "WO" || daType1 == "PH") && portion == 1)
                                        {
                                            daType1 = "PH";
                                        }
                                        else
                                        {
                                            if (shifts.ConvertPHPtoCo == 1)
                                            {
                                                daType1 = "CO+";
                                            }
                                            else
                                            {
                                                daType1 = "PHP";
                                            }
                                        }
                                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                                        portion = 1;
                                        daType2 = "---";
                                        userDaType2 = "---";
                                    }
                                }
                            }
                            else if ((shifts.DayWork == 1 && Microsoft.VisualBasic.Conversion.Val("" + shifts.DayWorkCal) == 1) || (shifts.DayWork == 0 && workedHrs > 0))
                            {
                                if (requiredSwipes == 0)
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                                else
                                {
                                    if (shifts.ConvertPHPtoCo == 1)
                                    {
                                        daType1 = "CO+";
                                    }
                                    else
                                    {
                                        daType1 = "PHP";
                                    }
                                    typeView.RowFilter = "SpineType='" + daType1 + "'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                    portion = 1;
                                    daType2 = "---";
                                    userDaType2 = "---";
                                }
                            }
                            else
                            {
                                typeView.RowFilter = "SpineType='PH'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                daType1 = "PH";
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                            }

                            if (leaveType1 == "OD" && leavePortion == 1 && holidayFlag == 1)
                            {
                                if (shifts.ConvertPHPtoCo == 1)
                                {
                                    daType1 = "CO+";
                                }
                                else
                                {
                                    daType1 = "PHP";
                                }
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                            }
                            // Unlike the weekly-off version, only a "---" or ABS other half
                            // becomes PH here.
                            if (leaveType1 == "OD" && leavePortion == .5 && holidayFlag == 1 && daType1 != "CO+" && daType1 != "PHP" && portion == 1)
                            {
                                if (shifts.ConvertPHPtoCo == 1)
                                {
                                    daType1 = "CO+";
                                }
                                else
                                {
                                    daType1 = "PHP";
                                }
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = leavePortion;

                                if (daType2 == "---" || daType2 == "ABS")
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType2 = "PH";
                                    userDaType2 = typeView[0]["UserAttenType"].ToString();
                                }
                            }
                            else if (leaveType2 == "OD" && leavePortion == .5 && holidayFlag == 1)
                            {
                                if (shifts.ConvertPHPtoCo == 1)
                                {
                                    daType2 = "CO+";
                                }
                                else
                                {
                                    daType2 = "PHP";
                                }
                                typeView.RowFilter = "SpineType='" + daType2 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType2 = typeView[0]["UserAttenType"].ToString();
                                portion = leavePortion;
                                if (daType1 == "---" || daType1 == "ABS")
                                {
                                    typeView.RowFilter = "SpineType='PH'";
                                    typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                    daType1 = "PH";
                                    userDaType1 = typeView[0]["UserAttenType"].ToString();
                                }
                            }
                            if (Microsoft.VisualBasic.Conversion.Val("" + shifts.LateMarkCal) == 0)
                            {
                                lateMark = 0;
                                inLateMark = 0;
                                outLateMark = 0;
                            }
                        }

                        rows.Close();

                        // Overtime and saving use the real worked hours, without the monthly grace
                        // top-up.
                        workedHrs = actualWorkedHrs;

                        // Overtime applies when the shift allows it and the day matches DayOT: 0
                        // for every day, 1 for working days only, 2 for weekly offs and holidays
                        // only. Outside these, otHrs becomes 0, which drops any approved value
                        // carried from the saved row.
                        if (shifts.OverTime == 1 &&
                            (shifts.DayOT == 0 || (shifts.DayOT == 1 && !isWeeklyOffDay && !isHolidayDay) || (shifts.DayOT == 2 && (isWeeklyOffDay || isHolidayDay))))
                        {
                            // WeeklyOffHrsOT counts all worked hours on a weekly off or holiday as
                            // overtime when neither in nor out overtime needs approval. When
                            // approval is required, the approved value read from the saved row
                            // stands.
                            if (shifts.WeeklyOffHrsOT == 1 && (isWeeklyOffDay || isHolidayDay))
                            {
                                if (shifts.InOtApprov == 0 && shifts.OutOtApprov == 0)
                                {
                                    otHrs = workedHrs;
                                }
                            }
                            else
                            {
                                // OTType H takes the extra hours over the shift length once they
                                // exceed MinOTHrs. IncludeinOT Y keeps all of them; otherwise
                                // GetTimeDiff takes off the minimum. OtApprov 1 marks both sides
                                // approved.
                                if (shifts.OTType == "H")
                                {
                                    if (extraHrs > 0 && extraHrs > shifts.MinOTHrs)
                                    {
                                        if (shifts.IncludeinOT == "Y")
                                        {
                                            otHrs = extraHrs;
                                        }
                                        else
                                        {
                                            otHrs = GetTimeDiff(ConvertToTime(extraHrs), ConvertToTime(shifts.MinOTHrs));
                                        }
                                        if (shifts.OtApprov == 1)
                                        {
                                            inOtApprov = "Y";
                                            outOtApprov = "Y";
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise overtime comes from arriving before shift start by
                                    // more than MinInOTHrs and leaving after shift end by more
                                    // than MinOutOTHrs, read from the negative late and early
                                    // values. With OtApprov 1, a side that needs approval counts
                                    // only when the saved row has approved it. Any qualifying side
                                    // first resets otHrs, so a carried approved value is replaced.
                                    if (shifts.OtApprov == 1)
                                    {
                                        if (lateHrs < 0 && Math.Abs(lateHrs) > shifts.MinInOTHrs && ((shifts.InOtApprov == 1 && objAttendance.InOTApprov.ToUpper() == "Y") || shifts.InOtApprov == 0) ||
                                            (earlyHrs < 0 && Math.Abs(earlyHrs) > shifts.MinOutOTHrs && ((shifts.OutOtApprov == 1 && objAttendance.OutOTApprov.ToUpper() == "Y") || shifts.OutOtApprov == 0)))
                                        {
                                            otHrs = 0;
                                        }
                                        // In-side overtime is the early arrival itself with
                                        // IncludeinOT Y, or the arrival less MinInOTHrs through
                                        // GetTimeDiff otherwise.
                                        if (lateHrs < 0 && Math.Abs(lateHrs) > shifts.MinInOTHrs && ((shifts.InOtApprov == 1 && objAttendance.InOTApprov.ToUpper() == "Y") || shifts.InOtApprov == 0))
                                        {
                                            if (shifts.IncludeinOT == "Y")
                                            {
                                                otHrs = Math.Abs(lateHrs);
                                            }
                                            else
                                            {
                                                otHrs = GetTimeDiff(ConvertToTime(Math.Abs(lateHrs)), ConvertToTime(shifts.MinInOTHrs));
                                            }
                                        }
                                        // Out-side overtime is added to the in-side figure with
                                        // AddTime. Without IncludeinOT, this approval branch takes
                                        // MinOutOTHrs off the combined total.
                                        if (earlyHrs < 0 && Math.Abs(earlyHrs) > shifts.MinOutOTHrs && ((shifts.OutOtApprov == 1 && objAttendance.OutOTApprov.ToUpper() == "Y") || shifts.OutOtApprov == 0))
                                        {
                                            if (shifts.IncludeinOT == "Y")
                                            {
                                                otHrs = AddTime(ConvertToTime(Math.Abs(earlyHrs)), ConvertToTime(otHrs));
                                            }
                                            else
                                            {
                                                otHrs = AddTime(ConvertToTime(otHrs), ConvertToTime(Math.Abs(earlyHrs)));
                                                otHrs = GetTimeDiff(ConvertToTime(otHrs), ConvertToTime(shifts.MinOutOTHrs));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (lateHrs < 0 && Math.Abs(lateHrs) > shifts.MinInOTHrs || earlyHrs < 0 && Math.Abs(earlyHrs) > shifts.MinOutOTHrs)
                                        {
                                            otHrs = 0;
                                        }
                                        if (lateHrs < 0 && Math.Abs(lateHrs) > shifts.MinInOTHrs)
                                        {
                                            if (shifts.IncludeinOT == "Y")
                                            {
                                                otHrs = Math.Abs(lateHrs);
                                            }
                                            else
                                            {
                                                otHrs = GetTimeDiff(ConvertToTime(Math.Abs(lateHrs)), ConvertToTime(shifts.MinInOTHrs));
                                            }
                                        }
                                        // In the no-approval branch, MinOutOTHrs is taken off the
                                        // out side alone before adding. Example: arriving 20
                                        // minutes early with MinInOTHrs 15 and staying 45 minutes
                                        // with MinOutOTHrs 30 qualifies both sides.
                                        if (earlyHrs < 0 && Math.Abs(earlyHrs) > shifts.MinOutOTHrs)
                                        {
                                            if (shifts.IncludeinOT == "Y")
                                            {
                                                otHrs = AddTime(ConvertToTime(Math.Abs(earlyHrs)), ConvertToTime(otHrs));
                                            }
                                            else
                                            {
                                                otHrs = AddTime(ConvertToTime(otHrs), ConvertToTime(GetTimeDiff(ConvertToTime(Math.Abs(earlyHrs)), ConvertToTime(shifts.MinOutOTHrs))));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            otHrs = 0;
                        }

                        // WorkHrsAsOT Y counts a working day of half the hours or fewer entirely
                        // as overtime.
                        if (Convert.ToString(shifts.WorkHrsAsOT ?? "").ToUpper() == "Y" && workedHrs <= shifts.HalfHrs && !isWeeklyOffDay && !isHolidayDay)
                        {
                            otHrs = workedHrs;
                        }

                        // A positive MaxOTHrs caps daily overtime.
                        if (shifts.MaxOTHrs > 0)
                        {
                            otHrs = Math.Min(shifts.MaxOTHrs, otHrs);
                        }

                        // Daily overtime rounding looks up the minutes part in the shift's
                        // LateMark slabs of type T. A slab value below 60 replaces the minutes, a
                        // value of 60 or more rounds up to the next hour, and no matching slab
                        // leaves otHrs unchanged.
                        if (shifts.RoundOffDailyOT == 1 && otHrs > 0)
                        {
                            double OtMnt = 0;
                            // The fraction of the hours.minutes value, rounded to two places and
                            // multiplied by 100, is the minute count. For 2.47 that is 47; a 45–59
                            // slab worth 45 gives 2.45, and one worth 60 gives 3.
                            OtMnt = (Math.Round(otHrs - Math.Floor(otHrs), 2)) * 100;

                            if (OtMnt > 0)
                            {
                                sb.Clear();
                                sb.Append(" select LateMark from LateMark where Timefrom <= ? And Timeto >= ? ");
                                sb.Append(" and shiftId=? and TimeType = 'T' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@Timefrom", OleDbType.Integer).Value = Convert.ToInt32(OtMnt);
                                mCmd1.Parameters.Add("@Timeto", OleDbType.Integer).Value = Convert.ToInt32(OtMnt);
                                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer).Value = shiftId;
                                rows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (rows.HasRows)
                                {
                                    rows.Read();
                                    if (Microsoft.VisualBasic.Conversion.Val("" + rows["LateMark"]) < 60)
                                    {
                                        otHrs = Math.Floor(otHrs) + (Microsoft.VisualBasic.Conversion.Val("" + rows["LateMark"]) / 100);
                                    }
                                    else
                                    {
                                        otHrs = Math.Floor(otHrs) + 1;
                                    }
                                }
                                rows.Close();
                            }
                        }

                        // nOtHrs, computed when LateOT applies, comes from lateness and early
                        // leaving. DayLate limits the days the same way DayOT does, and days with
                        // an absent half or a WOP/PHP first half are skipped.
                        if (shifts.LateOT == 1 && (shifts.DayLate == 0 || (shifts.DayLate == 1 && !isWeeklyOffDay && !isHolidayDay) || (shifts.DayLate == 2 && (isWeeklyOffDay || isHolidayDay))) && daType1 != "ABS" && daType2 != "ABS" && daType1 != "WOP" && daType1 != "PHP")
                        {
                            // Lateness over LateAllowHrs counts in full. Within the allowance it
                            // counts only with Atten_ConsiderEarlyHrsNOT 1, and then with its
                            // sign, so early arrival reduces the total. Early leaving adds to it;
                            // with the setting on, staying beyond shift end subtracts, and a day
                            // worked to at least the shift length ends at 0.
                            if (workedHrs != 0)
                            {
                                if (lateHrs > Convert.ToDouble(shifts.LateAllowHrs))
                                {
                                    nOtHrs = Math.Abs(lateHrs);
                                }
                                else
                                {
                                    if (userSetup.Atten_ConsiderEarlyHrsNOT == "1")
                                    {
                                        nOtHrs = lateHrs;
                                    }
                                }
                                if (earlyHrs > 0)
                                {
                                    nOtHrs = AddTime(ConvertToTime(nOtHrs), ConvertToTime(Math.Abs(earlyHrs)));
                                }
                                else
                                {
                                    if (userSetup.Atten_ConsiderEarlyHrsNOT == "1")
                                    {
                                        if (earlyHrs < 0)
                                        {
                                            nOtHrs = TimeSpanToDouble((ConvertToTime(nOtHrs).Subtract(ConvertToTime(Math.Abs(earlyHrs)))), false);
                                        }
                                        else
                                        {
                                            nOtHrs = AddTime(ConvertToTime(nOtHrs), ConvertToTime(Math.Abs(earlyHrs)));
                                        }
                                    }
                                }
                                if (userSetup.Atten_ConsiderEarlyHrsNOT == "1")
                                {
                                    if (workedHrs >= shiftHrs)
                                    {
                                        nOtHrs = 0;
                                    }
                                }
                            }
                        }
                        // Automatic comp-off. Month-to-date overtime minutes before today (summed
                        // through the database's InMinutes function) plus today's qualifying
                        // overtime make the total. Credits earned earlier this period are turned
                        // back into minutes with OTminutesForCo ÷ DayCoCredit and taken off, and
                        // each full OTminutesForCo block left earns DayCoCredit.
                        if (shifts.CalcAutoCO_plus == 1 && workedHrs > 0)
                        {
                            coPlusCredit = 0;
                            Double mOTMinCount = 0, mCoCredit = 0;

                            sb.Clear();
                            switch (BraneBex.GDatabaseType)
                            {
                                case (Int16)BraneBex.GetDatabaseType.SqlServer:
                                    sb.Append(" select sum([dbo].[InMinutes](OTHrs)) from DailyAtten ");
                                    break;
                                case (Int16)BraneBex.GetDatabaseType.Oracle:
                                case (Int16)BraneBex.GetDatabaseType.MySQL:
                                    sb.Append(" select sum(InMinutes(OTHrs)) from DailyAtten ");
                                    break;
                            }
                            sb.Append(" where  emp_code=? and Dt<? and Dt>=? ");
                            if (shifts.OTApprovalReq == 1)
                            {
                                sb.Append(" and (InOTApprov='Y' or OutOTApprov='Y') ");
                            }
                            // The minimum-minutes threshold is written into the SQL as text from
                            // ConvertToHrs rather than passed as a parameter; with OTApprovalReq,
                            // only approved days count.
                            if (shifts.MinDailyOTMinutes > 0)
                            {
                                sb.Append(" and OTHrs > ");
                                sb.Append(ConvertToHrs(Convert.ToInt32(shifts.MinDailyOTMinutes)));
                            }

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            // Dt < ? excludes today's row, so recalculating a day doesn't count
                            // its own earlier overtime or credit.
                            mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = attenDate;
                            mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = monthStart;
                            auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (auxRows != null)
                            {
                                if (auxRows.HasRows)
                                {
                                    while (auxRows.Read())
                                    {
                                        mOTMinCount = Convert.ToDouble(Conversion.Val("" + auxRows[0]));
                                    }
                                }
                                auxRows.Close();
                            }

                            if (shifts.OTApprovalReq == 1)
                            {
                                if (objAttendance.InOTApprov == "Y" || objAttendance.OutOTApprov == "Y")
                                {
                                    if (shifts.MinDailyOTMinutes > 0)
                                    {
                                        double mLocnOTMin = ConvertToMinutes(otHrs);
                                        mOTMinCount = mOTMinCount + (mLocnOTMin > shifts.MinDailyOTMinutes ? mLocnOTMin : 0);
                                    }
                                    else
                                    {
                                        mOTMinCount = mOTMinCount + ConvertToMinutes(otHrs);
                                    }
                                }
                            }
                            else
                            {
                                if (shifts.MinDailyOTMinutes > 0)
                                {
                                    double mLocnOTMin = ConvertToMinutes(otHrs);
                                    mOTMinCount = mOTMinCount + (mLocnOTMin > shifts.MinDailyOTMinutes ? mLocnOTMin : 0);
                                }
                                else
                                {
                                    mOTMinCount = mOTMinCount + ConvertToMinutes(otHrs);
                                }
                            }

                            sb.Clear();
                            sb.Append(" select sum(Co_plus_credit) from DailyAtten ");
                            sb.Append(" where Co_plus_credit>0 and  emp_code= ? and Dt<? and Dt>=? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = attenDate;
                            mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = monthStart;
                            auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (auxRows != null)
                            {
                                if (auxRows.HasRows)
                                {
                                    while (auxRows.Read())
                                    {
                                        // The SUM returns one row. A zero DayCoCredit makes this
                                        // NaN or infinity, so the comparison below fails and no
                                        // credit is given.
                                        mCoCredit = Convert.ToDouble(Conversion.Val("" + auxRows[0])) * shifts.OTminutesForCo / shifts.DayCoCredit;
                                    }
                                }
                                auxRows.Close();
                            }

                            // Example: OTminutesForCo 240, DayCoCredit 0.5, 600 overtime minutes
                            // including today, and earlier credits of 0.5 (240 minutes). 600 − 240
                            // = 360 holds one full block, so coPlusCredit is 0.5.
                            if (mOTMinCount > mCoCredit)
                            {
                                if (shifts.OTminutesForCo > 0)
                                {
                                    coPlusCredit = (int)((mOTMinCount - mCoCredit) / shifts.OTminutesForCo) * shifts.DayCoCredit;
                                }
                            }
                        }
                        // Compensation earning: staying beyond shift end (negative earlyHrs) is
                        // looked up in the shift's LateMark slabs of type S to give compensation
                        // minutes. These are saved in CompMinHrs for the next day's late-arrival
                        // offset.
                        compMinutes = 0;
                        double CompHrs = 0;
                        if (shifts.CalcCompensation == 1)
                        {
                            if (earlyHrs < 0)
                            {
                                sb.Clear();
                                sb.Append(" SELECT LateMark FROM LateMark ");
                                sb.Append(" WHERE Timefrom <= ? AND Timeto >=? AND shiftId =? AND TimeType = ?");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                // The slab is found by the stayed-on minutes turned positive.
                                mCmd1.Parameters.Add("@Timefrom", OleDbType.Double).Value = ConvertToMinutes(earlyHrs) * -1;
                                mCmd1.Parameters.Add("@Timeto", OleDbType.Double).Value = ConvertToMinutes(earlyHrs) * -1;
                                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer).Value = shifts.ShiftId;
                                mCmd1.Parameters.Add("@TimeType", OleDbType.VarChar).Value = "S";
                                auxRows = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (auxRows != null)
                                {
                                    if (auxRows.HasRows)
                                    {
                                        while (auxRows.Read())
                                        {
                                            compMinutes = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + auxRows["LateMark"]));
                                            CompHrs = ConvertToHrs(compMinutes);
                                        }
                                    }
                                    auxRows.Close();
                                }
                                if (CompHrs >= workedHrs && workedHrs > 0)
                                {
                                    sb.Clear();
                                    sb.Append(" INSERT INTO Attendence ");
                                    sb.Append(" (SrNo, emp_code, dt, in_out, entry_time, OfficeWork, OriIn_out, EntryDateTime,UserMacName) ");
                                    sb.Append(" VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?) ");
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
                                    mCmd1.Parameters["@SrNo"].Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                    mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                                    // Compensation swipes go on the day after the working date;
                                    // for a night shift the O swipe goes on the day after that.
                                    mCmd1.Parameters["@dt"].Value = attenDate.Date.AddDays(1);
                                    mCmd1.Parameters["@in_out"].Value = "I";
                                    mCmd1.Parameters["@entry_time"].Value = shifts.InTime;
                                    mCmd1.Parameters["@OfficeWork"].Value = "M";
                                    mCmd1.Parameters["@OriIn_out"].Value = "K";
                                    mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(attenDate.Date.AddDays(1).Year, attenDate.Date.AddDays(1).Month, attenDate.Date.AddDays(1).Day, shifts.InTime.Hour, shifts.InTime.Minute, 0);
                                    mCmd1.Parameters["@UserMacName"].Value = "Auto added for compensation hrs.";
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                    // The same command is reused for the O row with a new SrNo;
                                    // only in_out, entry_time and EntryDateTime change.
                                    mCmd1.Parameters["@SrNo"].Value = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                                    mCmd1.Parameters["@in_out"].Value = "O";
                                    mCmd1.Parameters["@entry_time"].Value = shifts.OutTime;

                                    if (Convert.ToString(shifts.nightshift ?? "") == "Y")
                                    {
                                        mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(attenDate.Date.AddDays(2).Year, attenDate.Date.AddDays(2).Month, attenDate.Date.AddDays(2).Day, shifts.OutTime.Hour, shifts.OutTime.Minute, 0);
                                    }
                                    else
                                    {
                                        mCmd1.Parameters["@EntryDateTime"].Value = new DateTime(attenDate.Date.AddDays(1).Year, attenDate.Date.AddDays(1).Month, attenDate.Date.AddDays(1).Day, shifts.OutTime.Hour, shifts.OutTime.Minute, 0);
                                    }

                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                        }

                        // Unless KeepOgInOutReg is set, the real swipes replace the approved
                        // times, so the stored in and out times are the actual ones while the
                        // hours already used the approved times.
                        if (Convert.ToString(userSetup.KeepOgInOutReg ?? "") == "")
                        {
                            if (objAttendance.InTimeApprov.ToUpper() == "Y")
                            {
                                inTime = savedInTime;
                            }
                            if (objAttendance.OutTimeApprov.ToUpper() == "Y")
                            {
                                outTime = savedOutTime;
                            }
                        }

                        // Shift times are stored with the row; for a day without a shift they are
                        // cleared in the closing pass.
                        objAttendance.ShiftInTime = Convert.ToDateTime(shiftInTime);
                        objAttendance.ShiftOutTime = Convert.ToDateTime(shiftOutTime);
                    }
                }

                // Closing pass, reached whether or not the calculation above ran. It fills gaps,
                // puts leave back, applies the final conversions and saves.
                if (!skipSave)
                {
                    // Two real half-day labels mean a split day, so a whole-day portion is halved.
                    if (userDaType1 != "---" && userDaType1 != "" && userDaType2 != "---" && userDaType2 != "" && portion == 1 )
                    {
                        portion = 0.5;
                    }

                    // A past or current day with no type at all becomes DP for a no-swipe employee
                    // under Swapping, and ABS otherwise.
                    if (daType1 == "" && daType2 == "" && portion == 0 && attenDate <= DateTime.Now.Date && requiredSwipes == 0 && shifts.Swapping == 1)
                    {
                        typeView.RowFilter = "SpineType='DP'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "DP";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                    }
                    if (daType1 == "" && daType2 == "" && portion == 0 && attenDate <= DateTime.Now.Date)
                    {
                        typeView.RowFilter = "SpineType='ABS'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "ABS";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                        ruleRemark = "Default ABS (Swipe not available)";
                    }

                    // When swipes exist but the first half came out absent, the leave type from
                    // the leave rows goes back in. With a half-day leave and a whole-day absence,
                    // the other half stays ABS at portion 0.5.
                    if (daType1 == "ABS" && swipeFlag == 1 && leaveType1 != "" && leaveType1 != "---")
                    {
                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = leaveType1;
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        if (leavePortion == .5 && daType2 == "---")
                        {
                            portion = leavePortion;

                            typeView.RowFilter = "SpineType='ABS'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            daType2 = "ABS";
                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                        }
                    }
                    // A second-half leave likewise fills the placeholder second half of an absent
                    // day, at portion 0.5.
                    if (daType1 == "ABS" && swipeFlag == 1 && leaveType2 != "" && leaveType2 != "---")
                    {
                        if (leavePortion == .5 && daType2 == "---")
                        {
                            portion = leavePortion;

                            typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            daType2 = leaveType2;
                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                        }
                    }
                    // An absent second half takes the leave type back: the first-half leave type
                    // for a full-day leave, the second-half leave type otherwise.
                    if (daType2 == "ABS" && swipeFlag == 1 && leaveType1 != "" && leaveType1 != "---" && leavePortion == 1)
                    {
                        typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType2 = leaveType1;
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                    }
                    if (daType2 == "ABS" && swipeFlag == 1 && leaveType2 != "" && leaveType2 != "---" && leavePortion != 1)
                    {
                        typeView.RowFilter = "SpineType='" + leaveType2 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType2 = leaveType2;
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                    }

                    // OD on a weekly off is stored as WOP and on a holiday as PHP; the CO+
                    // conversion below may change these again.
                    if (weeklyOffFlag == 1 && daType1 == "OD")
                    {
                        typeView.RowFilter = "SpineType='WOP'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "WOP";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                    }
                    if (weeklyOffFlag == 1 && daType2 == "OD")
                    {
                        typeView.RowFilter = "SpineType='WOP'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType2 = "WOP";
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                    }

                    if (holidayFlag == 1 && daType1 == "OD")
                    {
                        typeView.RowFilter = "SpineType='PHP'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType1 = "PHP";
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                    }
                    if (holidayFlag == 1 && daType2 == "OD")
                    {
                        typeView.RowFilter = "SpineType='PHP'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        daType2 = "PHP";
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                    }

                    // A full-day CO+ application overrides a present, OD, worked or off day as a
                    // whole-day CO+.
                    if (leaveType1 == "CO+" && leavePortion == 1 && (daType1 == "DP" || daType1 == "OD" || daType1 == "WOP" || daType1 == "PHP" || daType1 == "WO" || daType1 == "PH"))
                    {
                        daType1 = leaveType1;
                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                    }

                    // For a half-day CO+ on a whole day, the existing type moves to the other half
                    // and the CO+ takes its own half at portion 0.5.
                    if (leaveType1 == "CO+" && leavePortion == .5 && (daType1 == "DP" || daType1 == "OD" || daType1 == "WOP" || daType1 == "PHP" || daType1 == "WO" || daType1 == "PH"))
                    {
                        if (portion == 1)
                        {
                            daType2 = daType1;
                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                        }
                        daType1 = leaveType1;
                        typeView.RowFilter = "SpineType='" + daType1 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        userDaType1 = typeView[0]["UserAttenType"].ToString();
                        portion = leavePortion;
                    }
                    else if (leaveType2 == "CO+" && leavePortion == .5 && (daType2 == "DP" || daType2 == "OD" || daType2 == "WOP" || daType2 == "PHP" || daType2 == "WO" || daType2 == "PH"))
                    {
                        if (portion == 1)
                        {
                            daType1 = daType2;
                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                        }
                        daType2 = leaveType2;
                        typeView.RowFilter = "SpineType='" + daType2 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                        portion = leavePortion;
                    }
                    // A second-half CO+ on a whole day with "---" in the second half fills that
                    // half.
                    if (leaveType2 == "CO+" && leavePortion == .5 && ((daType1 == "DP" || daType1 == "OD" || daType1 == "WOP" || daType1 == "PHP" || daType1 == "WO" || daType1 == "PH") && portion == 1 && daType2 == "---"))
                    {
                        daType2 = leaveType2;
                        typeView.RowFilter = "SpineType='" + daType2 + "'";
                        typeView.RowStateFilter = DataViewRowState.CurrentRows;
                        userDaType2 = typeView[0]["UserAttenType"].ToString();
                        portion = leavePortion;
                    }
                    if (daType1 == daType2 && daType2 != "")
                    {
                        portion = 1;
                        daType2 = "---";
                        userDaType2 = "---";
                    }

                    // A split day with an empty half has that half marked absent.
                    if (portion == .5)
                    {
                        if (daType1 == "")
                        {
                            daType1 = "ABS";
                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                            ruleRemark = "Data not available";
                        }
                        if (daType2 == "")
                        {
                            daType2 = "ABS";
                            typeView.RowFilter = "SpineType='" + daType2 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            userDaType2 = typeView[0]["UserAttenType"].ToString();
                            ruleRemark = "Data not available";
                        }
                    }
                    // With ConsiderDPOnSwipeInentry Y, a whole-day ABS with at least one swipe
                    // shows as DP while the current time is still inside the shift window, so a
                    // day in progress isn't saved as absent.
                    if (userSetup.ConsiderDPOnSwipeInentry == "Y")
                    {
                        if (daType1 == "ABS" && portion == 1 && swipeCount >= 1 && DateTime.Now >= new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0).AddMinutes(1) && DateTime.Now <= shiftCutOff)
                        { 
                            daType1 = "DP";
                            typeView.RowFilter = "SpineType='" + daType1 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                        }
                    }

                    // Saving happens unless both types are empty and portion is 0, which leaves a
                    // future day with no leave, off day or swipe unsaved.
                    if (!(daType1 == "" && daType2 == "") || !(portion == 0))
                    {
                        // Present halves may show the label from the employee's swipe request.
                        // ConsiderSwipeReqUserAttenTypeforRecal refreshes that label from
                        // GetSwipeTransUserAttenType first, and an empty label leaves the usual
                        // one.
                        if (daType1 == "DP" || daType2 == "DP")
                        {
                            if (ConsiderSwipeReqUserAttenTypeforRecal)
                            {
                                SwipeRequest mSwipeRequest = new SwipeRequest(mProvider);
                                SwipeRequestUserAttenType = mSwipeRequest.GetSwipeTransUserAttenType(mEmpCode, attenDate, true);
                            }
                            if (daType1 == "DP" && SwipeRequestUserAttenType != String.Empty)
                            {
                                userDaType1 = SwipeRequestUserAttenType;
                            }
                            if (daType2 == "DP" && SwipeRequestUserAttenType != String.Empty)
                            {
                                userDaType2 = SwipeRequestUserAttenType;
                            }
                        }
                            
                        // A whole day gets "---" in an empty second half.
                        if (portion == 1 && daType2 == "")
                        {
                            daType2 = "---";
                            userDaType2 = "---";
                        }
                        if (daType1 == "---" && userDaType1 == "" && portion != .5)
                        {
                            userDaType1 = "---";
                        }

                        // Days already past can't stay pending. "---" halves become ABS, except a
                        // whole-day "---" second half, and two absent halves collapse to one.
                        if (attenDate < DateTime.Now.Date)
                        {
                            if (daType1 == "---")
                            {
                                daType1 = "ABS";
                                userDaType1 = "ABS";
                            }
                            if (daType2 == "---" && portion != 1)
                            {
                                daType2 = "ABS";
                                userDaType2 = "ABS";
                            }

                            if (daType1 == "ABS" && daType2 == "ABS")
                            {
                                typeView.RowFilter = "SpineType='ABS'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                daType1 = "ABS";
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                                portion = 1;
                                daType2 = "---";
                                userDaType2 = "---";
                            }
                        }

                        // The CO+ conversion of worked weekly-off and holiday halves is applied
                        // once more, to cover types written by the closing pass.
                        if (weeklyOffFlag == 1 && shifts.ConvertWOPtoCo == 1)
                        {
                            if (daType1 == "WOP")
                            {
                                daType1 = "CO+";
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                            }
                            if (daType2 == "WOP")
                            {
                                daType2 = "CO+";
                                typeView.RowFilter = "SpineType='" + daType2 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType2 = typeView[0]["UserAttenType"].ToString();
                            }
                        }

                        if (holidayFlag == 1 && shifts.ConvertPHPtoCo == 1)
                        {
                            if (daType1 == "PHP")
                            {
                                daType1 = "CO+";
                                typeView.RowFilter = "SpineType='" + daType1 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType1 = typeView[0]["UserAttenType"].ToString();
                            }
                            if (daType2 == "PHP")
                            {
                                daType2 = "CO+";
                                typeView.RowFilter = "SpineType='" + daType2 + "'";
                                typeView.RowStateFilter = DataViewRowState.CurrentRows;
                                userDaType2 = typeView[0]["UserAttenType"].ToString();
                            }
                        }

                        if (daType1 == daType2 && daType2 != "")
                        {
                            portion = 1;
                            daType2 = "---";
                            userDaType2 = "---";
                        }

                        // A whole-day absence with no swipes takes the first-half leave type when
                        // only the first half held leave.
                        if (daType1 == "ABS" && daType2 == "---" && swipeFlag == 0 && portion == 1 && leaveType1 != "" && leaveType2 == "")
                        {
                            typeView.RowFilter = "SpineType='" + leaveType1 + "'";
                            typeView.RowStateFilter = DataViewRowState.CurrentRows;
                            daType1 = leaveType1;
                            userDaType1 = typeView[0]["UserAttenType"].ToString();
                        }

                        // Late marks stay only where the employee was due to work. A whole day of
                        // any type other than DP loses them, though WOP, PHP and CO+ keep them
                        // when LateMarkCal is 1. On a split day, the in share is removed when the
                        // first half isn't DP and the out share when the second isn't. Example: 1
                        // in and 1 out on a CL/DP day leave a mark of 1.
                        if (daType1 != "DP" && daType1 != "" && (shifts.LateMarkCal != 1 || (daType1 != "WOP" && daType1 != "PHP" && daType1 != "CO+")) && portion == 1)
                        {
                            lateMark = 0;
                            inLateMark = 0;
                            outLateMark = 0;
                        }
                        if (daType1 != "DP" && daType1 != "" && (shifts.LateMarkCal != 1 || (daType1 != "WOP" && daType1 != "PHP" && daType1 != "CO+")) && portion != 1)
                        {
                            lateMark = lateMark - inLateMark;
                            inLateMark = 0;
                        }
                        if (daType2 != "DP" && daType2 != "" && (shifts.LateMarkCal != 1 || (daType2 != "WOP" && daType2 != "PHP" && daType2 != "CO+")) && portion != 1)
                        {
                            lateMark = lateMark - outLateMark;
                            outLateMark = 0;
                        }

                        // HalfdayLatemark clears late marks on split days with an absent half, and
                        // FulldayLatemark clears them on whole absent days.
                        if (shifts.HalfdayLatemark == 1 && portion != 1 && lateMark > 0 && (daType1 == "ABS" || daType2 == "ABS"))
                        {
                            lateMark = 0;
                            inLateMark = 0;
                            outLateMark = 0;
                        }
                        if (shifts.FulldayLatemark == 1 && portion == 1 && lateMark > 0 && daType1 == "ABS")
                        {
                            lateMark = 0;
                            inLateMark = 0;
                            outLateMark = 0;
                        }

                        // The record is filled from the results. gr_code, br_code and dept are
                        // left blank, and CardPunch holds the number of swipes actually found (0
                        // to 2).
                        objAttendance.srno = srNo;
                        if (shiftId != 0)
                        {
                            objAttendance.ShiftId = shiftId;
                        }
                        else
                        {
                            objAttendance.ShiftId = null;
                        }
                        if (shiftId == 0)
                        {
                            objAttendance.ShiftInTime = null;
                            objAttendance.ShiftOutTime = null;
                        }
                        objAttendance.InTime = inTime;
                        objAttendance.OutTime = outTime;
                        // A day with only an out swipe keeps the placeholder in time but stores
                        // the real out swipe.
                        if (inTime == new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0) && outTime == new DateTime(attenDate.Year, attenDate.Month, attenDate.Day, 0, 0, 0) && outOnlyTime != null)
                        {
                            objAttendance.OutTime = outOnlyTime;
                        }
                        objAttendance.TotHrs = (decimal)workedHrs;
                        objAttendance.LateHrs = (decimal)lateHrs;
                        objAttendance.EarlyHrs = (decimal)earlyHrs;
                        objAttendance.ExtraHrs = (decimal)extraHrs;
                        objAttendance.OtHrs = (decimal)otHrs;
                        objAttendance.EffectiveHrs = (decimal)effectiveHrs;
                        objAttendance.DAType1 = daType1;
                        objAttendance.Portion = (decimal)portion;
                        objAttendance.DAType2 = daType2;

                        // Remarks join the rule, leave and swipe remarks with "|" between
                        // non-empty parts, e.g. "Sandwich rule|Leave OR OD cancelled", cut to 255
                        // characters.
                        if (ruleRemark != String.Empty)
                        {
                            remarks = ruleRemark;
                            if (leaveRemark != String.Empty || swipeRemark != String.Empty)
                                remarks = remarks + "|";
                        }
                        if (leaveRemark != String.Empty)
                        {
                            remarks = remarks + leaveRemark;
                            if (swipeRemark != String.Empty)
                                remarks = remarks + "|";
                        }
                        remarks = remarks + swipeRemark;

                        if (remarks.Length > 255)
                        {
                            objAttendance.Remarks = remarks.Substring(0, 255);
                        }
                        else
                        {
                            objAttendance.Remarks = remarks;
                        }

                        // A partial recalculation keeps the remarks and day lock of the record
                        // being recalculated.
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                            objAttendance.Remarks = objAttendanceRecalculate.Remarks;
                            objAttendance.DayLock = objAttendanceRecalculate.DayLock;
                        }

                        objAttendance.LateMark = (decimal)lateMark;
                        objAttendance.InLateMark = (decimal)inLateMark;
                        objAttendance.OutLateMark = (decimal)outLateMark;

                        objAttendance.gr_code = "";
                        objAttendance.br_code = "";
                        objAttendance.dept = "";
                        objAttendance.CardPunch = (decimal)swipeCount;

                        objAttendance.InOTApprov = inOtApprov;
                        objAttendance.OutOTApprov = outOtApprov;
                        objAttendance.nOtHrs = (decimal)nOtHrs;

                        objAttendance.UploadId = 0;
                        objAttendance.UDAType1 = userDaType1;
                        objAttendance.UDAType2 = userDaType2;

                        objAttendance.IsWO = weeklyOffFlag;
                        objAttendance.IsPH = holidayFlag;
                        objAttendance.ISSwipe = swipeFlag;

                        objAttendance.IsLeave = (Byte)(isLeave ? 1 : 0);
                        // The leave-derived types are stored alongside the final ones.
                        objAttendance.OldDaType1 = leaveType1;
                        objAttendance.OldDaType2 = leaveType2;

                        objAttendance.emp_code = mEmpCode;
                        objAttendance.Dt = attenDate;

                        objAttendance.CompMinHrs = (decimal)compMinutes;
                        objAttendance.Co_plus_credit = Convert.ToDecimal(coPlusCredit);

                        // SaveDailyAtten gets false on a partial recalculation and true otherwise.
                        // Its error message and exception are copied to this object's fields.
                        if (doPartialRecalc && objAttendanceRecalculate != null)
                        {
                            objAttendance.SaveDailyAtten(false);
                        }
                        else
                        {
                            objAttendance.SaveDailyAtten(true);
                        }
                        errorMsg = objAttendance.errorMsg;
                        if (objAttendance.ex != null)
                        {
                            ex = objAttendance.ex;
                        }

                        // SL pay mode 2 also sets AF2 to 1 on the unlocked row just saved.
                        if (SlHlafPayMode == "2")
                        {
                            sb.Clear();
                            sb.Append(" Update DailyAtten SET AF2 = ? ");
                            sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AF2", OleDbType.Currency).Value = Convert.ToDouble(1);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                            mCmd1.Parameters.Add("@Date", OleDbType.Date).Value = attenDate;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }

                        // RecalcEffectiveOTHrs runs only when the day has overtime.
                        if (otHrs > 0)
                        {
                            RecalcEffectiveOTHrs(otHrs, mEmpCode, attenDate);
                        }

                        // Shift additional rules: each rule row with both UpdateValues and
                        // CondValues becomes an UPDATE of this employee's row for the day,
                        // normally limited to DayLock 0. Any exception in this block is caught and
                        // ignored, so the saved row and the SwipeDt stamping below still go ahead.
                        try
                        {
                            if (userSetup.DoNotExecuteShiftAddRule != "Y")
                            {
                                if (shiftId != 0)
                                {
                                    DataTable dtshiftadditional = shifts.GetShiftAdditionalRules(shiftId, true);
                                    if (dtshiftadditional != null)
                                    {
                                        if (dtshiftadditional.Rows.Count > 0)
                                        {
                                            // Tokens replaced inside the rule text: the shift's
                                            // lunch, dinner and tea break values, the employee
                                            // code, and the date written as a literal in each
                                            // database's own syntax.
                                            Dictionary<string, string> mDicvalues = new Dictionary<string, string>();

                                            mDicvalues.Add("SHIFT_LUNCH", Convert.ToString(Conversion.Val("" + shifts.LunchBreakTime)));
                                            mDicvalues.Add("SHIFT_DINNER", Convert.ToString(Conversion.Val("" + shifts.DinnerBreakTime)));
                                            mDicvalues.Add("SHIFT_TEA", Convert.ToString(Conversion.Val("" + shifts.TeaBreakTime)));
                                            mDicvalues.Add("@@empcode", Convert.ToString(mEmpCode));
                                            switch (BraneBex.GDatabaseType)
                                            {
                                                case (Int16)BraneBex.GetDatabaseType.SqlServer:
                                                    mDicvalues.Add("@@tdate", "convert(datetime ,'" + Convert.ToString(attenDate) + "')");
                                                    break;
                                                case (Int16)BraneBex.GetDatabaseType.Oracle:
                                                    mDicvalues.Add("@@tdate", "to_date('" + attenDate.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "', 'dd.MM.YYYY')");
                                                    break;
                                                case (Int16)BraneBex.GetDatabaseType.MySQL:
                                                    mDicvalues.Add("@@tdate", "CAST('" + attenDate.ToString("yyyy-MM-dd HH:mm:ss") + "' AS DATETIME)");
                                                    break;
                                            }

                                            StringBuilder sbMuster = new StringBuilder();

                                            sbMuster.Append(" UPDATE DailyAtten SET $UPDATEVAL$ ");
                                            sbMuster.Append(" WHERE (DayLock = 0 AND emp_code = ? AND Dt = ?) ");
                                            sbMuster.Append(" AND ($WHERECOND$) ");

                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = attenDate;

                                            StringBuilder sbParam = new StringBuilder();
                                            for (int mRcntr = 0; mRcntr < dtshiftadditional.Rows.Count; mRcntr++)
                                            {
                                                if ((Convert.ToString(dtshiftadditional.Rows[mRcntr]["UpdateValues"])).Trim() != String.Empty && (Convert.ToString(dtshiftadditional.Rows[mRcntr]["CondValues"])).Trim() != String.Empty)
                                                {
                                                    sbParam.Clear();
                                                    if (Regex.IsMatch(Convert.ToString(dtshiftadditional.Rows[mRcntr]["UpdateValues"]).ToLower(), @"\s*remarks\s*="))
                                                    {
                                                        sbParam.Append(sbMuster.ToString().Replace(",Remarks = '[Additional Rule]'", ""));
                                                    }
                                                    else
                                                    {
                                                        sbParam.Append(sbMuster.ToString());
                                                    }
                                                    // ExecDayLock 1 removes the DayLock = 0 condition,
                                                    // so the rule also updates locked rows.
                                                    if (Convert.ToInt32(Conversion.Val(Convert.ToString(dtshiftadditional.Rows[mRcntr]["ExecDayLock"]))) == 1)
                                                    {
                                                        sbParam.Replace("DayLock = 0 AND ", "");
                                                    }

                                                    // The rule's SET and WHERE fragments are inserted
                                                    // first and the tokens replaced after, so tokens
                                                    // inside the rule text are replaced too. The
                                                    // employee code and date stay as the two parameters.
                                                    sbParam.Replace("$UPDATEVAL$", Convert.ToString(dtshiftadditional.Rows[mRcntr]["UpdateValues"]));
                                                    sbParam.Replace("$WHERECOND$", Convert.ToString(dtshiftadditional.Rows[mRcntr]["CondValues"]));

                                                    if (mDicvalues.Count > 0)
                                                    {
                                                        foreach (KeyValuePair<string, string> keyVal in mDicvalues)
                                                        {
                                                            sbParam.Replace(keyVal.Key, keyVal.Value);
                                                        }
                                                    }

                                                    mCmd1.CommandText = sbParam.ToString();
                                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Swipes in the window with no SwipeDt yet are stamped with the working
                        // date. Queries for other days accept only their own date or null, so they
                        // no longer pick these swipes up.
                        if (swipeCount > 0)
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
                            mCmd1.Parameters["@SwipeDt"].Value = attenDate.Date;
                            mCmd1.Parameters["@entryDatetime1"].Value = Convert.ToDateTime(new DateTime(shifts.NShiftCutOff.AddMinutes(cutOffOffset).Year, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Month, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Day, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Hour, shifts.NShiftCutOff.AddMinutes(cutOffOffset).Minute, 0)).AddMinutes(1);
                            mCmd1.Parameters["@entryDatetime2"].Value = Convert.ToDateTime(shiftCutOff);
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                }
            }
            catch (OleDbException mex)
            {
                // On a database error, the row for the day is deleted only if it is unlocked and
                // no row existed before this call, so only a row created during this call is
                // removed.
                mCmd1.CommandText = "Delete from DailyAtten Where emp_code=? And Dt=? and ( DayLock=0 or DayLock is null) ";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@Dt"].Value = attenDate;
                if (!hasAttenRecord)
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                ex = mex;
                // The message names the employee's EmpTCode and the working date, followed by the
                // provider's message.
                errorMsg = "Error can not add record to destination.[Daily Summary]" + Environment.NewLine + "Emp Code : " + empInfo.EmpTCode + " For Date :" + attenDate.ToString() + Environment.NewLine;
                errorMsg = errorMsg + "Message : " + mex.Message;
            }
            catch (Exception mex)
            {
                // Any other failure, such as a type code missing from the type table or a
                // malformed setting, is reported the same way without deleting anything.
                ex = mex;
                errorMsg = "Error can not add record to destination.[Daily Summary]" + Environment.NewLine + "Emp Code : " + empInfo.EmpTCode + " For Date :" + attenDate.ToString() + Environment.NewLine;
                errorMsg = errorMsg + "Message : " + mex.Message;
            }
            finally
            {
                // Closes whichever readers are still open after an early exit.
                if (rows != null)
                    if (!rows.IsClosed) rows.Close();
                if (auxRows != null)
                    if (!auxRows.IsClosed) auxRows.Close();
            }
        }
    }
}
