/*
 * Decides which shift an attendance swipe belongs to and records it, and supports the
 * recalculation service. AssignAutoShift and AssignAutoShift2019 read ShiftTrans for an existing
 * assignment and, when none applies, pick the auto shift whose InTime lies nearest the swipe time,
 * then insert a ShiftTrans row for the day. DeleteAutoshiftAssignForRecal clears earlier
 * auto-shift assignments through a DailyAttenInfo helper, and AddNotification posts running and
 * done alerts. The remaining methods read a month's start date, list shifts flagged AutoShift = 1
 * and test for day-locked records. The SQL written here runs through the shared mCmd1 command, sb
 * builder and objDB with positional '?' marks, so parameters must be added in the order their
 * marks appear.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;

using System.Linq;
using System.Text;
using TorriTix;
using PelriZa.Interface;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns isValidData unchanged unless recalDeleteAutoShiftData is 'Y' and the delete
        /// fails with an exception recorded on the helper; then it returns false and stores and
        /// logs that message in RecalculateFromServiceMsg. mFilter selects which employees are
        /// read, and recalDonotDeleteWeekOffShift is passed straight to DeleteAutoShiftAssignData.
        /// </summary>
        public bool DeleteAutoshiftAssignForRecal(string recalDeleteAutoShiftData, DateTime recalculateFromDate, DateTime recalculateToDate, bool isValidData, string mFilter = "", string recalDonotDeleteWeekOffShift = "N")
        {
            if (recalDeleteAutoShiftData == "Y")
            {
                //*****Delete Autoshift Assignment for Employees who are getting applied for Autoshift******
                DailyAttenInfo objDLTemp = new DailyAttenInfo(mProvider);
                DataSet dsEmpDetails = new DataSet();

                dsEmpDetails = objDLTemp.GetEmployeeWithAutoShiftAssign(mFilter);

                // With no employees returned nothing is deleted and isValidData comes back as
                // given.
                if (dsEmpDetails.Tables[0].Rows.Count > 0)
                {
                    // Codes are converted to integers and joined with commas, e.g. codes 12 and 7
                    // become "12,7", passed as one string together with the date range.
                    string EmpCodeSelList = string.Join(",",dsEmpDetails.Tables[0].AsEnumerable().Select(p => Convert.ToInt32(p["Emp_Code"]).ToString()));
                    string strEmpCodeSelList = EmpCodeSelList.ToString();
                    if (strEmpCodeSelList != "")
                    {
                        if (!objDLTemp.DeleteAutoShiftAssignData(strEmpCodeSelList, recalculateFromDate, recalculateToDate, recalDonotDeleteWeekOffShift))
                        {
                            // A false result with no exception on the helper leaves isValidData as
                            // it was.
                            if (objDLTemp.ex != null)
                            {
                                isValidData = false;
                                RecalculateFromServiceMsg = objDLTemp.ex.Message;

                                GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                            }
                        }
                    }
                }
            }

            return isValidData;
        }

        /// <summary>
        /// Posts a web alert whose subject and body say whether the recalculation service is
        /// running or done, stamped with the current local time as day, abbreviated month,
        /// two-digit year and 24-hour time. The alert uses user id 0 and serial number "0"; any
        /// exception returns false.
        /// </summary>
        private bool AddNotification(bool isProcessStarted)
        {
            try
            {


                int mDbSrNo = 0;
                int mUserId = 0;
                string mSubject = string.Empty;
                string mBody = string.Empty;

                if (isProcessStarted)
                {
                    mSubject = "Recalculation In Progress";
                    mBody = "Recalculate Service Process Running [" + DateTime.Now.ToString("dd-MMM-yy HH:mm") + "]";
                }
                else
                {
                    mSubject = "Recalculation Done";
                    mBody = "Recalculate Service Process Completed [" + DateTime.Now.ToString("dd-MMM-yy HH:mm") + "]";
                }

                return DbCommon.AddWebAlert(mUserId, mDbSrNo.ToString(), mSubject, mBody, string.Empty, 0);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the DTFrom value of the month row for year and month as trimmed text, or an
        /// empty string when no row matches or the query fails. Only the first row read is used
        /// although several columns are selected.
        /// </summary>
        public string GetAttendanceMonthStartDate(int year, int month)
        {
            DbDataReader objRdr = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                string dateFrom = string.Empty;

                sb = new StringBuilder();
                sb.Append(" SELECT tot_day, year, mnth, ProcessDT, DTFrom, DTto ");
                sb.Append(" FROM month ");
                sb.Append(" WHERE year = ? AND mnth = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mYear", OleDbType.Integer);
                mCmd1.Parameters["@mYear"].Value = year;

                mCmd1.Parameters.Add("@mMonth", OleDbType.Integer);
                mCmd1.Parameters["@mMonth"].Value = month;

                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        objRdr.Read();
                        dateFrom = Convert.ToString(objRdr["DTFrom"]).Trim();
                    }
                    objRdr.Close();
                }

                return dateFrom;
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                // The finally block closes the reader when an exception left it open; the normal
                // path has already closed it.
                if (objRdr != null)
                {
                    if (!objRdr.IsClosed)
                    {
                        objRdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the employee has a ShiftTrans row for the swipe's day, creating one from the
        /// nearest auto shift when none exists. Returns false for employee code 0 or on any
        /// exception, and true otherwise, including when nothing was inserted. chkAltSwipeDate 'Y'
        /// turns on the alternate swipe date check below.
        /// </summary>
        public bool AssignAutoShift(int pEmpCode, DateTime pEntryDateTime, string chkAltSwipeDate)
        {
            DbDataReader objRdr = null;
            try
            {
                if (pEmpCode == 0)
                {
                    return false;
                }

                string mFlag = "ForAutoShift";
                int mShiftId = 0;
                int mFinalShiftId = 0;
                int mPrevShiftId = 0;
                int mNextShiftId = 0;
                bool mShiftAssigned = false;
                bool mIsTransBetweenYShiftCutoffAndShiftCutOff = false;
                // mStd is the swipe's calendar day at midnight; mTmpTime keeps only hour and
                // minute on a fixed base date so it can be compared with the time values stored in
                // Shifts.InTime.
                DateTime mStd = new DateTime(pEntryDateTime.Year, pEntryDateTime.Month, pEntryDateTime.Day, 0, 0, 0);
                DateTime mTmpTime = new DateTime(1900, 1, 1, pEntryDateTime.Hour, pEntryDateTime.Minute, 0);

                // Database type 3 uses a different base date from types 1, 2 and 4; any other type
                // keeps the default set above.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        mTmpTime = new DateTime(1900, 1, 1, pEntryDateTime.Hour, pEntryDateTime.Minute, 0);
                        break;
                    case 3:
                        mTmpTime = new DateTime(1899, 12, 30, pEntryDateTime.Hour, pEntryDateTime.Minute, 0);
                        break;
                }

                TimeSpan mAbsValPrevDiff = new TimeSpan();
                TimeSpan mAbsValNextDiff = new TimeSpan();
                // The employee's auto shift clause is fetched once and later spliced into both
                // nearest-shift queries.
                string mEmpDefaultAutoShiftsLst = GetEmployeeAutoShifts(((int)pEmpCode), "Atten");
                Shifts objShifts = new Shifts(mProvider);
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" SELECT ShiftId, Dt, SaturdayShiftId ");
                sb.Append(" FROM ShiftTrans ");
                sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                // The previous day's assignment is checked first because a swipe after midnight
                // may still belong to a shift that began the day before.
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd.AddDays(-1);
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        if (objRdr.Read())
                        {
                            mShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                        }
                    }
                    objRdr.Close();
                }

                if (mShiftId != 0)
                {
                    // With yesterday's shift loaded, a swipe in the 24 hours ending at its
                    // NShiftCutOff is tied to that shift. Example: a cutoff at 06:00 today covers
                    // swipes from 06:00 yesterday to 06:00 today, and no new assignment is made
                    // for today.
                    objShifts.CallFillShifts(((int)mShiftId), mStd.AddDays(-1), false);

                    if (pEntryDateTime >= objShifts.NShiftCutOff.AddDays(-1) && pEntryDateTime <= objShifts.NShiftCutOff)
                    {
                        mIsTransBetweenYShiftCutoffAndShiftCutOff = true;
                    }
                }

                // With the alternate swipe check on, a swipe inside that window can still be
                // released for today's assignment.
                if ((mIsTransBetweenYShiftCutoffAndShiftCutOff) && (Convert.ToString(chkAltSwipeDate ?? "") == "Y"))
                {
                    bool isAltSwipeExists = false;
                    bool isLastOutTimeExists = false;
                    DateTime mAltSwipeDate = new DateTime();
                    DateTime mYsMaxOutTime = new DateTime();

                    sb.Clear();
                    sb.Append(" SELECT AltSwipeDt FROM Attendence ");
                    sb.Append(" WHERE emp_code = ? AND EntryDateTime = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date).Value = pEntryDateTime;
                    objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (objRdr != null)
                    {
                        if (objRdr.HasRows)
                        {
                            if (objRdr.Read())
                            {
                                if (!(objRdr["AltSwipeDt"] == DBNull.Value))
                                {
                                    mAltSwipeDate = Convert.ToDateTime(objRdr["AltSwipeDt"]);
                                    isAltSwipeExists = true;
                                }
                            }
                        }
                        objRdr.Close();
                    }

                    if (isAltSwipeExists == true)
                    {
                        sb.Clear();
                        // Finds the last out swipe ('O' or 'Z') without an alternate date on the
                        // day before the alternate swipe date.
                        sb.Append(" select Max(entryDatetime) YsMaxOutTime from Attendence ");
                        sb.Append(" where emp_code = ? and Swipedt = ? and (in_out='O' or in_out='Z') and AltSwipeDt is null  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date).Value = mAltSwipeDate.AddDays(-1);
                        objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objRdr != null)
                        {
                            if (objRdr.HasRows)
                            {
                                if (objRdr.Read() && objRdr["YsMaxOutTime"] != DBNull.Value)
                                {
                                    isLastOutTimeExists = true;
                                    mYsMaxOutTime = Convert.ToDateTime(objRdr["YsMaxOutTime"]);
                                }
                            }
                            objRdr.Close();
                        }

                    }

                    // A swipe at or after that last out and no later than one day past the cutoff
                    // clears the flag, so the code below assigns a shift for today.
                    if (isLastOutTimeExists && (pEntryDateTime >= mYsMaxOutTime && pEntryDateTime <= objShifts.NShiftCutOff.AddDays(1)))
                    {
                        mIsTransBetweenYShiftCutoffAndShiftCutOff = false;
                    }
                }

                // A shift is chosen and inserted only when the swipe is not tied to yesterday's
                // shift and today has no ShiftTrans row yet.
                if (!mIsTransBetweenYShiftCutoffAndShiftCutOff)
                {
                    sb.Clear();
                    sb.Append(" SELECT ShiftId, Dt, SaturdayShiftId ");
                    sb.Append(" FROM ShiftTrans ");
                    sb.Append(" WHERE emp_code = ? AND Dt = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                    objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (objRdr != null)
                    {
                        if (objRdr.HasRows)
                        {
                            if (objRdr.Read())
                            {
                                mShiftAssigned = true;
                            }
                        }
                        objRdr.Close();
                    }

                    if (!mShiftAssigned)
                    {
                        mCmd1.Parameters.Clear();
                        // The single @InTime parameter stays bound for both the previous and next
                        // shift queries, since the collection is not cleared between them.
                        mCmd1.Parameters.Add("@InTime", OleDbType.Date).Value = mTmpTime;
                        sb.Clear();
                        sb.Append(" SELECT ShiftId, ShiftCode, InTime, OutTime ");
                        sb.Append(" FROM Shifts WHERE InTime = ");
                        // Picks the shift with the latest InTime at or before the swipe time among
                        // shifts with ForAutoShift = 1; the employee's clause is applied inside
                        // the subquery and again to the outer select, so the chosen row passes it
                        // too.
                        sb.Append(" (SELECT MAX(InTime) FROM Shifts WHERE InTime <= ? ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        sb.Append(" AND ");
                        sb.Append(mFlag);
                        sb.Append(" = 1) AND ");
                        sb.Append(mFlag);
                        sb.Append(" = 1 ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        mCmd1.CommandText = sb.ToString();
                        objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objRdr != null)
                        {
                            if (objRdr.HasRows)
                            {
                                if (objRdr.Read())
                                {
                                    mPrevShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                    // mAbsValPrevDiff is how far the swipe lies after that shift's
                                    // start.
                                    mAbsValPrevDiff = mTmpTime - Convert.ToDateTime(objRdr["InTime"]);
                                }
                            }
                            objRdr.Close();
                        }

                        sb.Clear();
                        sb.Append(" SELECT ShiftId, ShiftCode, InTime, OutTime ");
                        sb.Append(" FROM Shifts WHERE InTime = ");
                        sb.Append(" (SELECT MIN(InTime) FROM Shifts WHERE InTime >= ? ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        sb.Append(" AND ");
                        sb.Append(mFlag);
                        sb.Append(" = 1) AND ");
                        sb.Append(mFlag);
                        sb.Append(" = 1 ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        mCmd1.CommandText = sb.ToString();
                        objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objRdr != null)
                        {
                            if (objRdr.HasRows)
                            {
                                if (objRdr.Read())
                                {
                                    mNextShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                    // mAbsValNextDiff is how far the next shift's start lies after
                                    // the swipe.
                                    mAbsValNextDiff = Convert.ToDateTime(objRdr["InTime"]) - mTmpTime;
                                }
                            }
                            objRdr.Close();
                        }

                        // The nearer start wins and a tie goes to the next shift. Example: a swipe
                        // at 08:50 with shifts at 08:00 and 09:00 gives 50 and 10 minutes, so the
                        // 09:00 shift is chosen.
                        if (mAbsValPrevDiff < mAbsValNextDiff)
                        {
                            mFinalShiftId = mPrevShiftId;
                        }
                        else
                        {
                            mFinalShiftId = mNextShiftId;
                        }

                        // When only one side found a shift the other diff stays zero and the
                        // comparison can pick the empty side: with only a previous shift 30
                        // minutes back, 30 is not less than zero, mNextShiftId 0 is chosen, and
                        // these checks fall back to the shift that was found.
                        if (mFinalShiftId == 0 && mPrevShiftId != 0)
                        {
                            mFinalShiftId = mPrevShiftId;
                        }

                        if (mFinalShiftId == 0 && mNextShiftId != 0)
                        {
                            mFinalShiftId = mNextShiftId;
                        }

                        if (mFinalShiftId != 0)
                        {
                            sb.Clear();
                            // The new row takes GetMaxID for TransId, the chosen shift for both
                            // ShiftId and SaturdayShiftId and "7" for AltShiftDays.
                            sb.Append(" INSERT INTO ShiftTrans(TransId, emp_code, ShiftId, Dt, SaturdayShiftId, AltShiftDays) ");
                            sb.Append(" VALUES(?, ?, ?, ?, ?, ?) ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                            mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mFinalShiftId;
                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                            mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = mFinalShiftId;
                            mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = "7";
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Closes a reader left open by an exception.
                if (objRdr != null)
                    if (!objRdr.IsClosed) objRdr.Close();
            }
        }

        /// <summary>
        /// Works in two modes. With pCallforAutoShift true it looks for a ShiftTrans row covering
        /// the swipe and, if none, picks the nearest AutoShifts entry and may move the assignment
        /// day by one; with it false it takes the shift assigned on the swipe's day or the latest
        /// earlier one. It then inserts a ShiftTrans row with cutoffs for that day if there is
        /// none, and in the second mode fills in missing cutoffs on an existing row. Returns false
        /// for employee code 0 or on any exception, else true.
        /// </summary>
        public bool AssignAutoShift2019(int pEmpCode, DateTime pEntryDateTime, bool pCallforAutoShift, string pIn_OutMode, string pAllocateShiftBasedOnInTime, DateTime? pAllocateShiftIfInTime)
        {
            DbDataReader objRdr = null;
            try
            {
                if (pEmpCode == 0)
                {
                    return false;
                }

                double mDiffTime = 0;

                int mShiftId = 0;
                int mPrevShiftId = 0;
                int mNextShiftId = 0;
                int mSaturdayShiftId = 0;
                int mAltShiftDays = 0;
                int mPrevAutoShiftStartDate = 0;
                int mNextAutoShiftStartDate = 0;
                int mDayOffSet = 0;
                int mTransId = 0;
                bool mShiftAssigned = false;
                bool mDayShiftAssigned = false;
                bool mSetShiftCutoff = false;

                DateTime mStd = new DateTime(pEntryDateTime.Year, pEntryDateTime.Month, pEntryDateTime.Day, 0, 0, 0);
                // For types 1, 2 and 4 the base date is one day later than in AssignAutoShift, so
                // AutoShifts.InTime values may lie on the day before, the same day or the day
                // after it; the start-day index below reads that difference.
                DateTime mTmpTime = new DateTime(1900, 1, 2, pEntryDateTime.Hour, pEntryDateTime.Minute, 0);
                DateTime mShift_Start_Cutoff, mShift_End_Cutoff;
                TimeSpan mAbsValPrevDiff = new TimeSpan();
                TimeSpan mAbsValNextDiff = new TimeSpan();

                Shifts objShifts = new Shifts(mProvider);
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                if (pCallforAutoShift)
                {

                    string mEmpDefaultAutoShiftsLst;
                    mEmpDefaultAutoShiftsLst = GetEmployeeAutoShifts(((int)pEmpCode), "Atten");

                    if(mEmpDefaultAutoShiftsLst != string.Empty)
                    {
                        // The whole clause is upper-cased and every SHIFTS becomes AUTOSHIFTS so
                        // it can be applied to the AutoShifts queries below.
                        mEmpDefaultAutoShiftsLst = mEmpDefaultAutoShiftsLst.ToUpper().Replace("SHIFTS", "AUTOSHIFTS");   
                    }


                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            mTmpTime = new DateTime(1900, 1, 2 , pEntryDateTime.Hour, pEntryDateTime.Minute, 0);
                            break;
                        case 3:
                            mTmpTime = new DateTime(1899, 12, 30, pEntryDateTime.Hour, pEntryDateTime.Minute, 0);
                            break;
                    }

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = pEmpCode;

                    sb.Clear();
                    sb.Append(" Select TransId, ShiftId, emp_code, Dt, SaturdayShiftId, UploadId, ");
                    sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? ");

                    //if InTime >= Allocate Shift based on Hour, Use Date instead of Time from ShiftTrans
                    if (pAllocateShiftBasedOnInTime == "Y" && pIn_OutMode == "I" && pEntryDateTime >= Convert.ToDateTime(pAllocateShiftIfInTime))
                    {
                        // A null pAllocateShiftIfInTime converts to DateTime.MinValue, so with the
                        // flag 'Y' every in-swipe takes this date match.
                        sb.Append(" AND Dt = ? ");
                        mCmd1.Parameters.Add("@Dt", OleDbType.DBDate).Value = pEntryDateTime.Date;
                    }
                    else
                    {
                        // Otherwise a row matches when its stored cutoff window contains the
                        // swipe; the same timestamp is bound to both marks.
                        sb.Append(" AND shift_start_cutoff <= ? AND shift_end_cutoff >= ? ");
                        mCmd1.Parameters.Add("@shift_start_cutoff", OleDbType.DBTimeStamp).Value = pEntryDateTime;
                        mCmd1.Parameters.Add("@shift_end_cutoff", OleDbType.DBTimeStamp).Value = pEntryDateTime;
                    }

                    mCmd1.CommandText = sb.ToString();
                    objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    if (objRdr != null)
                    {
                        if (objRdr.HasRows)
                        {
                            if (objRdr.Read())
                            {
                                mShiftAssigned = true;
                            }
                        }
                        objRdr.Close();
                    }

                    // A covering row leaves mShiftId at 0, so the later steps only read the day
                    // and write nothing.
                    if (!mShiftAssigned)
                    {
                        sb.Clear();
                        sb.Append(" SELECT ShiftId, ShiftCode, InTime ");
                        sb.Append(" FROM AutoShifts WHERE InTime = ");
                        sb.Append(" (SELECT MAX(InTime) FROM AutoShifts WHERE InTime <= ? ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        sb.Append(" ) ");
                        sb.Append(mEmpDefaultAutoShiftsLst);

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // This @InTime parameter stays bound for the following Min query as well.
                        mCmd1.Parameters.Add("@InTime", OleDbType.Date).Value = mTmpTime;
                        objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objRdr != null)
                        {
                            if (objRdr.HasRows)
                            {
                                if (objRdr.Read())
                                {
                                    mPrevShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                    mAbsValPrevDiff = mTmpTime - Convert.ToDateTime(objRdr["InTime"]);
                                    // the shift's start day against the swipe's: 1 the day before, 2 the same day, 3 the day after
                                    mPrevAutoShiftStartDate = (Convert.ToDateTime(objRdr["InTime"]).Date - mTmpTime.Date).Days + 2;
                                }
                            }
                            objRdr.Close();
                        }

                        sb.Clear();
                        sb.Append(" SELECT ShiftId, ShiftCode, InTime ");
                        sb.Append(" FROM AutoShifts WHERE InTime = ");
                        sb.Append(" (SELECT Min(InTime) FROM AutoShifts WHERE InTime >= ? ");
                        sb.Append(mEmpDefaultAutoShiftsLst);
                        sb.Append(" ) ");
                        sb.Append(mEmpDefaultAutoShiftsLst);

                        mCmd1.CommandText = sb.ToString();
                        objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (objRdr != null)
                        {
                            if (objRdr.HasRows)
                            {
                                if (objRdr.Read())
                                {
                                    mNextShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                    mAbsValNextDiff = Convert.ToDateTime(objRdr["InTime"]) - mTmpTime;
                                    mNextAutoShiftStartDate = (Convert.ToDateTime(objRdr["InTime"]).Date - mTmpTime.Date).Days + 2;

                                }
                            }
                            objRdr.Close();
                        }

                        // Selection follows AssignAutoShift, nearer start wins and a tie goes to
                        // next, and the chosen side's start-day index sets mDayOffSet. Example: a
                        // chosen InTime dated one day before mTmpTime gives index 1 and offset -1,
                        // so the row is written for the day before the swipe; index 2 keeps offset
                        // 0.
                        if (mAbsValPrevDiff < mAbsValNextDiff)
                        {
                            mShiftId = mPrevShiftId;
                            
                            if (mPrevAutoShiftStartDate == 1)
                            {
                                mDayOffSet = -1;
                            }
                            if (mPrevAutoShiftStartDate == 3)
                            {
                                mDayOffSet = 1;
                            }
                        }
                        else
                        {
                            mShiftId = mNextShiftId;
                            
                            if (mNextAutoShiftStartDate == 1)
                            {
                                mDayOffSet = -1;
                            }
                            if (mNextAutoShiftStartDate == 3)
                            {
                                mDayOffSet = 1;
                            }
                        }

                        // These fallbacks cover the case where only one side found a shift and the
                        // zero diff of the missing side won the comparison.
                        if (mShiftId == 0 && mPrevShiftId != 0)
                        {
                            mShiftId = mPrevShiftId;

                            if (mPrevAutoShiftStartDate == 1)
                            {
                                mDayOffSet = -1;
                            }
                            if (mPrevAutoShiftStartDate == 3)
                            {
                                mDayOffSet = 1;
                            }

                        }

                        if (mShiftId == 0 && mNextShiftId != 0)
                        {
                            mShiftId = mNextShiftId;

                            if (mNextAutoShiftStartDate == 1)
                            {
                                mDayOffSet = -1;
                            }
                            if (mNextAutoShiftStartDate == 3)
                            {
                                mDayOffSet = 1;
                            }

                        }
                    }
                }

                // mStd now names the day the shift belongs to; with offset 0 it stays the swipe's
                // own day.
                mStd = mStd.AddDays(mDayOffSet);

                sb.Clear();
                sb.Append(" SELECT TransId, emp_code, ShiftId, Dt, SaturdayShiftId, UploadId, AltShiftDays, ");
                sb.Append(" Emp_code_Alt, shift_start_cutoff, shift_end_cutoff from ShiftTrans WHERE emp_Code = ? and dt = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        if (objRdr.Read())
                        {
                            mDayShiftAssigned = true;

                            // In the non-auto mode the day's row supplies shift, Saturday shift,
                            // alternate days and TransId, and a null shift_start_cutoff marks that
                            // cutoffs still need writing.
                            if (!pCallforAutoShift)
                            {
                                mTransId = Convert.ToInt32(objRdr["TransId"]);
                                mShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                mSaturdayShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["SaturdayShiftId"])));
                                mAltShiftDays = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["AltShiftDays"])));

                                if (objRdr["shift_start_cutoff"] == DBNull.Value)
                                {
                                    mSetShiftCutoff = false;
                                }
                                else
                                {
                                    mSetShiftCutoff = true;
                                }

                            }
                        }
                    }
                    objRdr.Close();
                }

                //If no shift is found for the day, take the latest earlier assignment.
                if (mShiftId == 0 && !pCallforAutoShift)
                {
                    sb.Clear();
                    sb.Append(" SELECT TransId, emp_code, ShiftId, Dt, SaturdayShiftId, UploadId, AltShiftDays, ");
                    sb.Append(" Emp_code_Alt, shift_start_cutoff, shift_end_cutoff ");
                    sb.Append(" FROM ShiftTrans WHERE Emp_code = ? AND Dt = (Select MAX(dt) FROM ShiftTrans WHERE Emp_code = ? AND Dt <= ?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer).Value = pEmpCode;
                    mCmd1.Parameters.Add("@emp_code2", OleDbType.Integer).Value = pEmpCode;
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                    objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (objRdr != null)
                    {
                        if (objRdr.HasRows)
                        {
                            if (objRdr.Read())
                            {
                                mShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["ShiftId"])));
                                mSaturdayShiftId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["SaturdayShiftId"])));
                                mAltShiftDays = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objRdr["AltShiftDays"])));
                            }
                        }
                        objRdr.Close();
                    }
                }

                // Nothing is written when no shift was found in either mode.
                if (mShiftId != 0)
                {

                    //If shift not assigned for the day, assign it together with its cutoffs.

                    if (!mDayShiftAssigned)
                    {

                        // CallFillShifts loads the shift for mStd; a ShiftId of 0 afterwards means
                        // it was not loaded and nothing is written.
                        objShifts.CallFillShifts(Convert.ToInt32(mShiftId), mStd, false);
                        if (objShifts.ShiftId != 0)
                        {
                            // The window runs back 1440 minutes plus CutOffRollOverTime from
                            // NShiftCutOff, truncated to the minute and moved one minute forward,
                            // and ends at NShiftCutOff. Example: roll-over 0 and a cutoff at 06:00
                            // today give a start of 06:01 yesterday; roll-over 60 gives 05:01
                            // yesterday.
                            mDiffTime = (objShifts.CutOffRollOverTime + 1440) * -1;

                            //For implementing overshift concept for 24Hrs shift
                            mShift_Start_Cutoff = Convert.ToDateTime(new DateTime(objShifts.NShiftCutOff.AddMinutes(mDiffTime).Year, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Month, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Day, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Hour, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Minute, 0)).AddMinutes(1);
                            mShift_End_Cutoff = Convert.ToDateTime(objShifts.NShiftCutOff);

                            sb.Clear();
                            sb.Append(" INSERT INTO ShiftTrans(TransId, emp_code, ShiftId, Dt, SaturdayShiftId, AltShiftDays, ");
                            sb.Append(" shift_start_cutoff, shift_end_cutoff) ");
                            sb.Append(" VALUES(?, ?, ?, ?, ?, ?, ");
                            sb.Append(" ?, ?) ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                            
                            // Auto mode writes the chosen shift as both shift ids with "7"
                            // alternate days; otherwise the values read from the day's or the
                            // earlier row are copied to the new day.
                            if (pCallforAutoShift)
                            {
                                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mShiftId;
                                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = mShiftId;
                                mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = "7";
                            }
                            else
                            {
                                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mShiftId;
                                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = mSaturdayShiftId;
                                mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = mAltShiftDays;

                            }

                            mCmd1.Parameters.Add("@shift_start_cutoff", OleDbType.Date).Value = mShift_Start_Cutoff;
                            mCmd1.Parameters.Add("@shift_end_cutoff", OleDbType.Date).Value = mShift_End_Cutoff;

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                    else if (!pCallforAutoShift && !mSetShiftCutoff)
                    {
                        //If shift alredy assigned and Cutoff not defined, Define Cutoff only

                        objShifts.CallFillShifts(Convert.ToInt32(mShiftId), mStd, false);
                        if (objShifts.ShiftId != 0)
                        {
                            // The cutoffs are computed the same way as for a new row.
                            mDiffTime = (objShifts.CutOffRollOverTime + 1440) * -1;

                            //For implementing overshift concept for 24Hrs shift
                            mShift_Start_Cutoff = Convert.ToDateTime(new DateTime(objShifts.NShiftCutOff.AddMinutes(mDiffTime).Year, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Month, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Day, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Hour, objShifts.NShiftCutOff.AddMinutes(mDiffTime).Minute, 0)).AddMinutes(1);
                            mShift_End_Cutoff = Convert.ToDateTime(objShifts.NShiftCutOff);

                            sb.Clear();
                            // Only the two cutoff columns change, on the row found by the TransId
                            // read earlier together with employee and day.
                            sb.Append(" UPDATE ShiftTrans SET shift_start_cutoff = ? , shift_end_cutoff = ? ");
                            sb.Append(" WHERE TransId = ? AND emp_code = ? AND Dt = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@shift_start_cutoff", OleDbType.Date).Value = mShift_Start_Cutoff;
                            mCmd1.Parameters.Add("@shift_end_cutoff", OleDbType.Date).Value = mShift_End_Cutoff;
                            mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = mTransId;
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mStd;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        }
                    }


                }
                // True is returned whether or not a row was written.
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (objRdr != null)
                    if (!objRdr.IsClosed) objRdr.Close();
            }
        }

        /// <summary>
        /// Returns every Shifts row with AutoShift = 1 (id, code, in and out times), or null on any
        /// error.
        /// </summary>
        private DataTable GetAutoShiftsList()
        {
            try
            {
                DataTable objTable = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT ShiftId, ShiftCode, InTime, OutTime ");
                sb.Append(" FROM Shifts ");
                sb.Append(" WHERE AutoShift = 1 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return objTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when the employee has at least one DailyAtten record with DayLock = 1
        /// between mDtFrom and mDtTo inclusive. A failed query also returns false, so an error
        /// cannot be told apart from no lock.
        /// </summary>
        public bool chkIsDayLock(int mEmpCode, DateTime mDtFrom, DateTime mDtTo)
        {
            DbDataReader objRdr = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool isLock = false;
                sb = new StringBuilder();
                sb.Append(" SELECT srno ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" WHERE  DayLock=1 ");
                sb.Append(" AND emp_code=? ");
                sb.Append(" AND Dt>=? AND Dt<=?  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@DtFrom", OleDbType.DBDate).Value = mDtFrom;
                mCmd1.Parameters.Add("@DtTo", OleDbType.DBDate).Value = mDtTo;
                objRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objRdr != null)
                {
                    if (objRdr.HasRows)
                    {
                        // HasRows is enough here; no row is read.
                        isLock = true;
                    }
                    objRdr.Close();
                }
                return isLock;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (objRdr != null)
                {
                    if (!objRdr.IsClosed)
                    {
                        objRdr.Close();
                    }
                }
            }
        }
    }
}
