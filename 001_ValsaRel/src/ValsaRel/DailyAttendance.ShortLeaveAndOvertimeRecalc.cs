/*
 * Regenerates the synthetic swipes for approved short time off on one working date, and reconciles
 * the day's overtime with approved OT extensions. RecalcShortLeave works through the class's
 * shared command (mCmd1), string builder (sb) and swipe fields. It stages values on those fields,
 * calls SaveAttendenceNew once for each swipe it needs, and restores every field in finally so the
 * caller's state survives. The daily calculation calls it before reading the in and out swipes, so
 * the added swipes count toward that day. RecalcEffectiveOTHrs runs after the daily row is saved
 * and only rewrites rows that are not day-locked.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using PelriZa.Interface;
using TorriTix;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// objShifts must already be loaded for the working date, because its InTime, OutTime and
        /// NShiftCutOff bound every query here. mRollOverMin is added to NShiftCutOff to find the
        /// window start, so callers pass a negative minute count; the daily calculation passes
        /// −(CutOffRollOverTime + 1440). transDt's date is compared with SwipeDt, so only swipes
        /// that are unclaimed or already claimed for this date are used.
        /// </summary>
        public void RecalcShortLeave(Shifts objShifts, HRUserSetup.PayslipUserSetUp objUserSetup, double mRollOverMin, DateTime transDt, int shEmp_Code)
        {
            // Shared by the first-in and last-out queries. Each use closes it, and finally closes
            // it again if an exception left it open.
            DbDataReader Reader = null;

            // Every instance field overwritten before SaveAttendenceNew is copied here and written
            // back in finally. The caller's pending swipe, user and device values therefore
            // survive this method, even when a query throws.
            string _OfficeWork = OfficeWork;
            string _UserIPAddress = UserIPAddress;
            AttenCaptureBodyTemp _objAttenCapBodyTemp = objAttenCaptureBodyTemp;
            decimal _BodyTemp = BodyTemp;
            string _MachineName = UserMacName;
            string _LoginSysUSer = LoginSysUser;
            int _Emp_Code = EmpCode;
            string _OriIn_Out = OriIn_Out;
            int _RecStatus = recordStatus;
            int _ReqFrom = ReqFrom;
            DateTime _AttenDate = AttenDate;
            string _InOutType = InOutType;
            DateTime _EntryTime = EntryTime;

            try
            {
                DateTime? mIntime = null;
                DateTime? mOuttime = null;

                // sb is a class field; replacing it here discards any text the caller had built in
                // it.
                sb = new StringBuilder();
                sb.Clear();

                // Short time off....
                sb.Append(" DELETE FROM attendence ");
                // Rows this method generated on an earlier run carry ReqFrom = ShortLeave.
                // Deleting those between shift InTime and OutTime before recomputing lets a rerun
                // regenerate them without stacking copies. Rows already marked 'X' are left
                // untouched.
                sb.Append(" WHERE emp_code=? AND entryDatetime >= ? AND entryDatetime <= ? ");
                sb.Append(" AND in_out <> 'X' ");
                sb.Append(" AND ReqFrom = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds parameters by position, not by name, so each Add must follow the
                // order of the '?' markers in the command text.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = shEmp_Code;
                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.Date).Value = objShifts.InTime;
                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.Date).Value = objShifts.OutTime;
                mCmd1.Parameters.Add("@ReqFrom", OleDbType.Integer).Value = DailyAttendance.Source.ShortLeave;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // first in punch
                sb.Clear();
                // Earliest 'I' or 'Z' swipe inside the working date's cutoff window, ignoring
                // swipes already stamped for another date.
                sb.Append(" select Min(entryDatetime) minInTime from attendence ");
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
                OleDbParameter idtpObj = mCmd1.Parameters["@entryDatetime1"];

                // Window start is NShiftCutOff plus mRollOverMin, truncated to whole minutes, plus
                // one minute. Example: a cutoff of 06:00 on the next day with mRollOverMin of
                // −1470 gives 05:30 on the working date, which becomes 05:31. The window then runs
                // from 05:31 to the next day's 06:00, inclusive.
                idtpObj.Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Year, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Month, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Day, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Hour, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Minute, 00).AddMinutes(1);
                mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                mCmd1.Parameters["@mEmpCode"].Value = shEmp_Code;
                mCmd1.Parameters["@SwipeDt"].Value = transDt.Date;

                Reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (Reader != null)
                {
                    if (Reader.Read())
                    {
                        // MIN over no rows yields one NULL row, so mIntime stays null when the
                        // employee has no in swipe.
                        if (Reader["minInTime"] != DBNull.Value)
                        {
                            mIntime = Convert.ToDateTime(Reader["minInTime"]);
                        }
                    }
                    Reader.Close();
                }



                // last out punch
                sb.Clear();
                sb.Append(" select Max(entryDatetime) maxOutTime from attendence ");
                sb.Append(" where (in_out=? or in_out=?) and entryDatetime >= ? and entryDatetime <= ? ");
                sb.Append(" and emp_code=?  And (SwipeDt = ? OR SwipeDt is null ) ");
                // Requiring the out swipe to be strictly later than the first in stops a lone 'Z'
                // swipe from serving as both the first in and the last out.
                if (mIntime != null)
                { sb.Append(" AND entryDatetime > ? "); }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@in_out1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@in_out2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                if (mIntime != null)
                {
                    // Added after the fixed parameters because its '?' was appended last.
                    mCmd1.Parameters.Add("@Intime", OleDbType.DBTimeStamp);
                    mCmd1.Parameters["@Intime"].Value = mIntime;
                }

                mCmd1.Parameters["@in_out1"].Value = "O";
                mCmd1.Parameters["@in_out2"].Value = "Z";
                OleDbParameter fotpObj = mCmd1.Parameters["@entryDatetime1"];
                fotpObj.Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Year, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Month, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Day, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Hour, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Minute, 00).AddMinutes(1);
                mCmd1.Parameters["@entryDatetime2"].Value = objShifts.NShiftCutOff;
                mCmd1.Parameters["@mEmpCode"].Value = shEmp_Code;
                mCmd1.Parameters["@SwipeDt"].Value = transDt.Date;

                Reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (Reader != null)
                {
                    if (Reader.Read())
                    {
                        if (Reader["maxOutTime"] != DBNull.Value)
                        {
                            mOuttime = Convert.ToDateTime(Reader["maxOutTime"]);
                        }
                    }
                    Reader.Close();
                }

                DataTable dt = new DataTable();

                sb.Clear();
                // Short-leave rows that survived the delete above form dt: those inside the cutoff
                // window but outside shift InTime..OutTime. dt is the snapshot used for the
                // duplicate check before each insert; rows inserted later in this call are not
                // added to it.
                sb.Append(" SELECT emp_code,In_out,Entrydatetime,reqfrom FROM Attendence ");
                sb.Append(" WHERE emp_code=? AND entryDatetime >= ? and entryDatetime <= ? ");
                sb.Append(" AND ReqFrom = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = shEmp_Code;
                OleDbParameter idtp2Obj = mCmd1.Parameters.Add("@entryDatetime1", OleDbType.Date);
                idtp2Obj.Value = new DateTime(objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Year, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Month, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Day, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Hour, objShifts.NShiftCutOff.AddMinutes(mRollOverMin).Minute, 00).AddMinutes(1);
                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.Date).Value = objShifts.NShiftCutOff;
                mCmd1.Parameters.Add("@ReqFrom", OleDbType.Integer).Value = DailyAttendance.Source.ShortLeave;
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // ColBInPres and ColCInPres mean the first in is after shift start. ColbetweenOut
                // and ColAOutPres mean the last out is before shift end. ColBetweenPres means both
                // punches exist. ColCInPres and ColAOutPres are set only when
                // Late_EarlyComingManualPunch is "Y", and each flag drives its own insert below.
                bool ColBInPres = false, ColCInPres = false, ColBetweenPres = false, SwipeExists = false, ColAOutPres = false, ColbetweenOut = false;
                int ExWorkingMinIn = 0, ExWorkingMinOut = 0;
                if (mIntime != null)
                {
                    if (Convert.ToDateTime(mIntime) > objShifts.InTime)
                    {
                        ColBInPres = true;
                    }
                }
                if (objUserSetup.Late_EarlyComingManualPunch == "Y")
                {
                    if (mIntime != null)
                    {
                        if (Convert.ToDateTime(mIntime) > objShifts.InTime)
                        {
                            ColCInPres = true;
                        }
                    }
                    if (mOuttime != null)
                    {
                        if (Convert.ToDateTime(mOuttime) < objShifts.OutTime)
                        {
                            ColAOutPres = true;
                        }
                    }
                }
                if (mOuttime != null)
                {
                    if (Convert.ToDateTime(mOuttime) < objShifts.OutTime)
                    {
                        ColbetweenOut = true;
                    }
                }
                if (mIntime != null && mOuttime != null)
                {
                    ColBetweenPres = true;
                }
                // GetShortLeaveForRecalc is queried only when some flag is set, so a day with no
                // punches at all generates nothing. A null result also skips every insert.
                if (ColBInPres || ColbetweenOut || ColBetweenPres || ColAOutPres || ColCInPres)
                {
                    DataTable dtLveDet = GetShortLeaveForRecalc(shEmp_Code, transDt.Date, objShifts.ShiftId);
                    if (dtLveDet != null)
                    {
                        // These fields describe the swipe to insert. SaveAttendenceNew takes no
                        // arguments, so each insert below changes only AttenDate, InOutType and
                        // EntryTime before calling it. ReqFrom = ShortLeave is what lets the
                        // delete at the top of this method find these rows on the next run.
                        OfficeWork = "N";
                        UserIPAddress = "N.A";
                        objAttenCaptureBodyTemp = null;
                        BodyTemp = 0;
                        UserMacName = "[Short Time Off]";
                        LoginSysUser = String.Empty;
                        EmpCode = shEmp_Code;
                        OriIn_Out = null;
                        errorMsg = String.Empty;
                        recordStatus = 0;
                        AddSwipeForShortLeave = true;
                        ReqFrom = (int)DailyAttendance.Source.ShortLeave;

                        if (ColBInPres == true)
                        {
                            // Minutes come from the first row with LeaveReqType 1. Conversion.Val
                            // turns blank or non-numeric text into 0, and FirstOrDefault gives 0
                            // when no such row exists, so in either case the insert is skipped.
                            ExWorkingMinIn = Convert.ToInt32(dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 1).Select(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["Lve_Minutes"])))).FirstOrDefault());
                            if (ExWorkingMinIn > 0)
                            {
                                // Inserts an 'I' swipe that many minutes before the first in, but
                                // never before shift start. Shift in 09:00, first in 10:30, 60
                                // minutes: the swipe goes at 09:30. With 120 minutes, 08:30 is not
                                // after 09:00, so the else branch uses 09:00.
                                AttenDate = Convert.ToDateTime(mIntime).AddMinutes(ExWorkingMinIn * -1).Date;
                                InOutType = "I";
                                if (objShifts.InTime < Convert.ToDateTime(mIntime).AddMinutes(ExWorkingMinIn * -1))
                                {
                                    EntryTime = Convert.ToDateTime(mIntime).AddMinutes(ExWorkingMinIn * -1);
                                    // The duplicate check is exact DateTime equality against the
                                    // dt snapshot, so a stored row that differs by seconds counts
                                    // as a different swipe.
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                                else if (objShifts.InTime >= Convert.ToDateTime(mIntime).AddMinutes(ExWorkingMinIn * -1))
                                {
                                    EntryTime = objShifts.InTime;
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                            }
                        }
                        if (ColCInPres == true)
                        {
                            ExWorkingMinIn = Convert.ToInt32(dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 1).Select(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["Lve_Minutes"])))).FirstOrDefault());
                            if (ExWorkingMinIn > 0)
                            {
                                // The same type-1 minutes here only gate the insert. An 'O' swipe
                                // is placed one minute before the first in, clamped to shift
                                // start, closing the gap that the 'I' swipe above opens. A first
                                // in at 10:30 gives an 'O' at 10:29.
                                AttenDate = Convert.ToDateTime(mIntime).AddMinutes(-1).Date;
                                InOutType = "O";
                                if (objShifts.InTime < Convert.ToDateTime(mIntime).AddMinutes(-1))
                                {
                                    EntryTime = Convert.ToDateTime(mIntime).AddMinutes(-1);
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                                else if (objShifts.InTime >= Convert.ToDateTime(mIntime).AddMinutes(-1))
                                {
                                    EntryTime = objShifts.InTime;
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                            }
                        }
                        if (ColAOutPres == true)
                        {
                            // Type-2 minutes gate an 'I' swipe one minute after the last out,
                            // clamped to shift end. A last out at 16:00 gives an 'I' at 16:01.
                            ExWorkingMinOut = Convert.ToInt32(dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 2).Select(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["Lve_Minutes"])))).FirstOrDefault());
                            if (ExWorkingMinOut > 0)
                            {
                                AttenDate = Convert.ToDateTime(mOuttime).AddMinutes(1).Date;
                                InOutType = "I";
                                // When shift end falls before last out plus one minute, the swipe
                                // is dated by shift end, matching the clamped EntryTime chosen
                                // below.
                                if (objShifts.OutTime < Convert.ToDateTime(mOuttime).AddMinutes(1))
                                {
                                    AttenDate = Convert.ToDateTime(objShifts.OutTime).Date;
                                }
                                if (objShifts.OutTime > Convert.ToDateTime(mOuttime).AddMinutes(1))
                                {
                                    EntryTime = Convert.ToDateTime(mOuttime).AddMinutes(1);
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                                else if (objShifts.OutTime <= Convert.ToDateTime(mOuttime).AddMinutes(1))
                                {
                                    EntryTime = objShifts.OutTime;
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                            }
                        }
                        if (ColbetweenOut == true)
                        {
                            ExWorkingMinOut = Convert.ToInt32(dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 2).Select(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["Lve_Minutes"])))).FirstOrDefault());
                            if (ExWorkingMinOut > 0)
                            {
                                // Inserts an 'O' swipe the type-2 minutes after the last out,
                                // clamped to shift end. Shift out 18:00, last out 16:00, 60
                                // minutes: 'O' at 17:00. With 180 minutes, 19:00 exceeds 18:00, so
                                // 18:00 is used.
                                AttenDate = Convert.ToDateTime(mOuttime).AddMinutes(ExWorkingMinOut).Date;
                                InOutType = "O";
                                if (objShifts.OutTime < Convert.ToDateTime(mOuttime).AddMinutes(ExWorkingMinOut))
                                {
                                    AttenDate = Convert.ToDateTime(objShifts.OutTime).Date;
                                }
                                if (objShifts.OutTime > Convert.ToDateTime(mOuttime).AddMinutes(ExWorkingMinOut))
                                {
                                    EntryTime = Convert.ToDateTime(mOuttime).AddMinutes(ExWorkingMinOut);
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                                else if (objShifts.OutTime <= Convert.ToDateTime(mOuttime).AddMinutes(ExWorkingMinOut))
                                {
                                    EntryTime = objShifts.OutTime;
                                    SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                    if (!SwipeExists)
                                    {
                                        SaveAttendenceNew();
                                    }
                                }
                            }
                        }
                        if (ColBetweenPres == true)
                        {
                            // Type-3 rows carry explicit from and to times, parsed through their
                            // string form. With no type-3 row, FirstOrDefault returns
                            // default(DateTime), which the checks below treat as absent.
                            DateTime dtLveFrom = dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 3).Select(x => Convert.ToDateTime(Convert.ToString(x["Leave_FromTime"]))).FirstOrDefault();
                            DateTime dtLveTo = dtLveDet.AsEnumerable().Where(x => Convert.ToInt32(Conversion.Val(Convert.ToString(x["LeaveReqType"]))) == 3).Select(x => Convert.ToDateTime(Convert.ToString(x["Leave_ToTime"]))).FirstOrDefault();

                            // An 'O' at the leave start is added only when the start lies after
                            // shift start. An 'I' at the leave end is added only when the end lies
                            // before shift end. A leave that covers either shift boundary
                            // therefore adds just one side.
                            if (dtLveFrom != default(DateTime) && dtLveFrom > objShifts.InTime)
                            {
                                AttenDate = dtLveFrom.Date;
                                InOutType = "O";
                                EntryTime = dtLveFrom;
                                SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                if (!SwipeExists)
                                {
                                    SaveAttendenceNew();
                                }
                            }
                            if (dtLveTo != default(DateTime) && dtLveTo < objShifts.OutTime)
                            {
                                AttenDate = dtLveTo.Date;
                                InOutType = "I";
                                EntryTime = dtLveTo;
                                SwipeExists = dt.AsEnumerable().Any(x => Convert.ToDateTime(x["Entrydatetime"]) == EntryTime);
                                if (!SwipeExists)
                                {
                                    SaveAttendenceNew();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack, and finally still restores the fields.
                throw;
            }
            finally
            {
                if (Reader != null)
                {
                    if (!Reader.IsClosed)
                        Reader.Close();
                }
                // AddSwipeForShortLeave is true only while this method inserts, and is cleared
                // here on every exit.
                AddSwipeForShortLeave = false;
                OfficeWork = _OfficeWork;
                UserIPAddress = _UserIPAddress;
                objAttenCaptureBodyTemp = _objAttenCapBodyTemp;
                BodyTemp = _BodyTemp;
                UserMacName = _MachineName;
                LoginSysUser = _LoginSysUSer;
                EmpCode = _Emp_Code;
                OriIn_Out = _OriIn_Out;
                recordStatus = _RecStatus;
                ReqFrom = _ReqFrom;
                AttenDate = _AttenDate;
                InOutType = _InOutType;
                EntryTime = _EntryTime;
            }
        }

        /// <summary>
        /// Applies approved OT extension figures to the day's DailyAtten row, or withdraws the
        /// approval when none matches. OtHrs is the overtime just computed for the day; the daily
        /// calculation calls this only when it is above zero.
        /// </summary>
        public void RecalcEffectiveOTHrs(double OtHrs, int mEmpCode, DateTime transDt)
        {
            try
            {
                DbDataReader Reader = null;

                double AprInOTHrs = 0;
                double AprOutOTHrs = 0;
                double AprOTHrs = 0;
                double OTHrsActual = 0;

                sb.Clear();
                sb.Append(" Select AprInOTHrs, AprOutOTHrs, AprOTHrs, OTHrsActual From otapprovalextn ");
                // Only rows with AppStatus 'A' for this employee and date are considered.
                sb.Append(" WHere AppStatus = 'A' And emp_code = ? And ReqDt = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@Date", OleDbType.Date).Value = transDt;

                Reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (Reader != null)
                {
                    if (Reader.HasRows)
                    {
                        // Each row issues its own UPDATE on the same day, so with several approved
                        // rows the last one read decides the stored values.
                        while (Reader.Read())
                        {
                            AprInOTHrs = Conversion.Val(Convert.ToString(Reader["AprInOTHrs"]));
                            AprOutOTHrs = Conversion.Val(Convert.ToString(Reader["AprOutOTHrs"]));
                            AprOTHrs = Conversion.Val(Convert.ToString(Reader["AprOTHrs"]));
                            OTHrsActual = Conversion.Val(Convert.ToString(Reader["OTHrsActual"]));
                            
                            // Approved values apply only when the computed OT equals the
                            // OTHrsActual recorded with the approval, compared exactly as doubles.
                            // If the day's OT has changed since approval, or AprOTHrs is zero, the
                            // else branch withdraws the approval.
                            if(OtHrs == OTHrsActual && AprOTHrs > 0)
                            {
                                sb.Clear();
                                sb.Append(" UPDATE DailyAtten SET LateHrs=?, EarlyHrs=?, OTHrs=?, EffectiveHrsOT = ?,  ");
                                sb.Append(" InOTApprov = ?,OutOTApprov = ?, ActOTHrs = ? ");
                                sb.Append(" WHERE emp_code = ? AND Dt = ?");
                                // Locked days (DayLock non-zero) are never rewritten.
                                sb.Append(" and ( DayLock=0 or DayLock is null) ");
                                mCmd1.CommandText = sb.ToString();

                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@LateHrs", OleDbType.Double);
                                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Double);
                                mCmd1.Parameters.Add("@OTHrs", OleDbType.Double);
                                mCmd1.Parameters.Add("@EffectiveHrsOT", OleDbType.Double);
                                mCmd1.Parameters.Add("@InOTApprov", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@OutOTApprov", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@ActOTHrs", OleDbType.Double);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                                // Approved in-side and out-side OT are stored negated. That is the
                                // form in which the daily calculation's overtime step reads early
                                // arrival and late departure from LateHrs and EarlyHrs.
                                mCmd1.Parameters["@LateHrs"].Value = (AprInOTHrs * -1);
                                mCmd1.Parameters["@EarlyHrs"].Value = (AprOutOTHrs * -1);
                                mCmd1.Parameters["@OTHrs"].Value = AprOTHrs;
                                mCmd1.Parameters["@EffectiveHrsOT"].Value = AprOTHrs;
                                mCmd1.Parameters["@InOTApprov"].Value = "Y";
                                mCmd1.Parameters["@OutOTApprov"].Value = "Y";
                                // ActOTHrs keeps the computed figure, while OTHrs and
                                // EffectiveHrsOT take the approved one.
                                mCmd1.Parameters["@ActOTHrs"].Value = OtHrs;
                                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                                mCmd1.Parameters["@Dt"].Value = transDt;

                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            else
                            {
                                sb.Clear();
                                // Resets the approval flags and effective OT, but leaves OTHrs,
                                // LateHrs and EarlyHrs as the daily calculation saved them.
                                sb.Append(" UPDATE DailyAtten SET EffectiveHrsOT = 0, InOTApprov = 'N',OutOTApprov = 'N', ActOTHrs = 0 ");
                                sb.Append(" WHERE emp_code = ? AND Dt = ?");
                                sb.Append(" and ( DayLock=0 or DayLock is null) ");
                                mCmd1.CommandText = sb.ToString();

                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                                mCmd1.Parameters.Add("@Date", OleDbType.Date).Value = transDt;
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                    Reader.Close();
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
