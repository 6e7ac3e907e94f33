/*
 * Loads, saves and deletes shift definitions and their late-mark rows through positional OleDb
 * commands, all sharing the instance fields sb, mCmd1, objDB and ex. Read methods copy one
 * database row into this object's fields, and write methods take their values from those same
 * fields, so a caller fills or sets fields before saving. CallFillShifts can also pin the shift's
 * time-of-day values to a given transaction day, moving values that fall before InTime onto the
 * next day. Every method catches its own exceptions and stores them in ex (some also fill an error
 * string), so callers must inspect ex or the message rather than expect a throw. Deleting a shift
 * first checks ShiftTrans for references, then removes the shift and its late marks, and finally
 * writes a web log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using Microsoft.VisualBasic;
using WebConnection;

namespace ValsaRel
{
    public partial class Shifts
    {
        /// <summary>
        /// Inserts or updates one LateMark row from the fields TimeType, TimeFrom, TimeTo,
        /// mLateMark, ShiftId and srno. A zero srno selects an insert; any other value updates the
        /// row that matches both ShiftId and srno.
        /// </summary>
        public void SaveFillLateMark()
        {
            try
            {
                sb = new StringBuilder();

                // BraneBex.GetCommand is handed mCmd1 by ref, so it may replace the shared command
                // object before it is reused here.
                BraneBex.GetCommand(ref mCmd1);

                // A zero srno is the "new row" marker, and it is overwritten with the id from
                // DbCommon.GetMaxID. After an insert the field therefore holds that id, so a
                // second call on the same object updates that row instead of inserting again.
                if (srno == 0)
                {
                    srno = DbCommon.GetMaxID("LateMark", "srno", mProvider);
                    // Both statements put their placeholders in the same order: TimeType,
                    // TimeFrom, TimeTo, LateMark, ShiftId, SrNo. That lets the single parameter
                    // list below serve either branch.
                    sb.Append("Insert Into LateMark (TimeType,TimeFrom,TimeTo, ");
                    sb.Append("LateMark,ShiftId,SrNo) Values (?,?,?,?,?,?) ");
                }

                else
                {
                    sb.Append("Update LateMark Set TimeType=?,TimeFrom=?, ");
                    sb.Append("TimeTo=?,LateMark=? Where ShiftId=? And SrNo=? ");
                }
                mCmd1.CommandText = sb.ToString();
                // OleDb binds "?" placeholders by position, not by name. The Add calls must stay
                // in the SQL's column order, and reordering them would write values into the wrong
                // columns.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TimeType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@TimeFrom", OleDbType.Integer);
                mCmd1.Parameters.Add("@TimeTo", OleDbType.Integer);
                mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@TimeType"].Value = TimeType;
                mCmd1.Parameters["@TimeFrom"].Value = TimeFrom;
                mCmd1.Parameters["@TimeTo"].Value = TimeTo;
                mCmd1.Parameters["@LateMark"].Value = mLateMark;
                mCmd1.Parameters["@ShiftId"].Value = ShiftId;
                mCmd1.Parameters["@SrNo"].Value = srno;
                // Failures are not rethrown. They end up in ex, and the insert or update may
                // simply not have happened.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception exc) { ex = exc; }
        }

        /// <summary>
        /// Copies one Shifts row, chosen by mShiftId, into this object's fields. When transDate is
        /// given, it then turns the stored time-of-day values into full date-times on that day or
        /// the following day. DoNotIncludeRollover forces CutOffRollOverTime to zero, so
        /// NShiftCutOff is computed without the extra minutes.
        /// </summary>
        public void CallFillShifts(int mShiftId, DateTime? transDate, bool DoNotIncludeRollover = false)
        {
            DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();

                // The SELECT list must name every column read from dr below. A column missing from
                // the list makes dr[name] throw, and that exception is only recorded in ex.
                BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select ShiftCode,InTime,OutTime, ");
                sb.Append("nightshift,MinOTHrs,OTType,IncludeinOT, ");
                sb.Append("TotalHrs,HalfHrs,MinInOTHrs,MinOutOTHrs,PassWord, ");
                sb.Append("Swapping,LateMark,LateMarkNo,DayAbsentNo,LateMarkCal, ");
                sb.Append("MinAsLatemark,GraceLateMarkNo,DayWork,BetweenWOPH, ");
                sb.Append("DayWorkCal,ShowMemoTimeOnly,OverTime,DayOT,OtApprov, ");
                sb.Append("OtRoundOff,InOtApprov,OutOtApprov,WeeklyOffHrsOT, ");
                sb.Append("LateOT,LateAllowHrs,DayLate,SubSeqLatemark,NShiftCutOff, ");
                sb.Append("WorkHrsAsOT,IsWeeklyOff,MaxOTHrs,InCutOffTime, ");
                sb.Append("OutCutOffTime,IsLateCutOffTime,ShiftEmail, ");
                sb.Append("InCutOffTime_Out, OutCutOffTime_In, ");
                sb.Append("IsLateCutOffOutTime,Remark,ISOtToCO,OtCoFrom,OtCoTo, ");
                sb.Append("TeaBreakTime,LunchBreakTime,DinnerBreakTime, ");
                sb.Append("HalfdayLatemark, ");
                sb.Append("ReduceLunchHr,ConvertWOPtoCo,ConvertPHPtoCo, ");
                sb.Append("RemoveSwipeOndayOfApp,CalcCompensation,CalcLateMarkABS, ");
                sb.Append("DailyIntimeGraceForLMark,MnthIntimeGraceForLMark,MnthIntimeGraceInstForLMark, ");
                sb.Append("DailyOuttimeGraceForLMark,MnthOuttimeGraceForLMark,MnthOuttimeGraceInstForLMark, ");
                sb.Append("MnthlyGraceTimeDayWork,MnthGraceInstanceDayWork,DailyGraceTimeDayWork, ");
                sb.Append("RemoveLateHrinTotHrDayWork,RemoveEarlyHrinTotHrDayWork,RoundOffDailyOT, ");
                sb.Append("CalcAutoCO_plus,MinDailyOTMinutes,DayCoCredit,OTminutesForCo, ");
                sb.Append("co_CfVariable,OTApprovalReq, ");
                sb.Append(" AllowGrade, AllowBranch, AllowDept, AllowGroup, ");
                sb.Append(" AllowUnit, AllowCategory, AllowDivision, AllowDesig, ");
                sb.Append(" CutOffRollOverTime,isNotWorkShift, ");
                sb.Append(" ForAutoShift ");
                sb.Append(" ,FulldayLatemark, CoEnchReduceHrs_CU, CoEnchConsiderLateHrs_CU, WaveOffCOHours_CU ");
                sb.Append(" , RestrictHalfDayLeave, IsAvlShiftChange ");
                sb.Append(" ,DoNotRmvSwipeForLeaveTypes ");
                sb.Append(" ,IsPunchesThoughUtiliy ");
                sb.Append(" From Shifts Where ShiftId=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // When no row matches, nothing is assigned and ShiftId is not changed, so every
                // field keeps what a previous call left in it.
                if (dr.HasRows)
                {
                    dr.Read();
                    ShiftCode = Convert.ToString(dr["ShiftCode"]);

                    // Columns converted directly, such as Convert.ToByte(dr[...]), throw on
                    // DBNull. The catch then leaves this and all later fields unassigned, and the
                    // exception sits in ex.
                    InTime = Convert.ToDateTime(dr["InTime"]);
                    OutTime = Convert.ToDateTime(dr["OutTime"]);
                    nightshift = Convert.ToString(dr["nightshift"]);
                    MinOTHrs = Convert.ToDouble(dr["MinOTHrs"]);
                    OTType = Convert.ToString(dr["OTType"]);
                    IncludeinOT = Convert.ToString(dr["IncludeinOT"]);
                    // Going through Conversion.Val(Convert.ToString(...)) maps DBNull to "" and
                    // then to 0, and reads only the leading number of a text value. These columns
                    // therefore never throw on null.
                    TotalHrs = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["TotalHrs"])));
                    HalfHrs = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["HalfHrs"])));
                    MinInOTHrs = Convert.ToDouble(dr["MinInOTHrs"]);
                    MinOutOTHrs = Convert.ToDouble(dr["MinOutOTHrs"]);
                    PassWord = Convert.ToByte(dr["PassWord"]);
                    Swapping = Convert.ToByte(dr["Swapping"]);
                    LateMark = Convert.ToByte(dr["LateMark"]);
                    LateMarkNo = Convert.ToDouble(dr["LateMarkNo"]);
                    DayAbsentNo = Convert.ToDouble(dr["DayAbsentNo"]);
                    LateMarkCal = Convert.ToByte(dr["LateMarkCal"]);
                    MinAsLatemark = Convert.ToByte(dr["MinAsLatemark"]);
                    GraceLateMarkNo = Convert.ToDouble(dr["GraceLateMarkNo"]);
                    DayWork = Convert.ToByte(dr["DayWork"]);
                    BetweenWOPH = Convert.ToByte(dr["BetweenWOPH"]);
                    DayWorkCal = Convert.ToByte(dr["DayWorkCal"]);
                    ShowMemoTimeOnly = Convert.ToByte(dr["ShowMemoTimeOnly"]);
                    OverTime = Convert.ToByte(dr["OverTime"]);
                    DayOT = Convert.ToByte(Conversion.Val(Convert.ToString(dr["DayOT"])));
                    OtApprov = Convert.ToByte(dr["OtApprov"]);
                    OtRoundOff = Convert.ToByte(dr["OtRoundOff"]);
                    InOtApprov = Convert.ToByte(dr["InOtApprov"]);
                    OutOtApprov = Convert.ToByte(dr["OutOtApprov"]);
                    WeeklyOffHrsOT = Convert.ToByte(dr["WeeklyOffHrsOT"]);
                    LateOT = Convert.ToByte(dr["LateOT"]);
                    LateAllowHrs = Convert.ToDouble(dr["LateAllowHrs"]);
                    DayLate = Convert.ToByte(dr["DayLate"]);
                    SubSeqLatemark = Convert.ToByte(dr["SubSeqLatemark"]);
                    NShiftCutOff = Convert.ToDateTime(dr["NShiftCutOff"]);
                    WorkHrsAsOT = Convert.ToString(dr["WorkHrsAsOT"]);
                    IsWeeklyOff = Convert.ToByte(dr["IsWeeklyOff"]);
                    MaxOTHrs = Convert.ToDouble(dr["MaxOTHrs"]);

                    // The four cut-off times are assigned only when the column is not null. A null
                    // column leaves the field at its previous value, which the null checks further
                    // down then test.
                    if (dr["InCutOffTime"] != DBNull.Value)
                    {
                        InCutOffTime = Convert.ToDateTime(dr["InCutOffTime"]);
                    }
                    if (dr["OutCutOffTime"] != DBNull.Value)
                    {
                        OutCutOffTime = Convert.ToDateTime(dr["OutCutOffTime"]);
                    }
                    if (dr["InCutOffTime_Out"] != DBNull.Value)
                    {
                        InCutOffTime_Out = Convert.ToDateTime(dr["InCutOffTime_Out"]);
                    }
                    if (dr["OutCutOffTime_In"] != DBNull.Value)
                    {
                        OutCutOffTime_In = Convert.ToDateTime(dr["OutCutOffTime_In"]);
                    }

                    IsLateCutOffTime = Convert.ToByte(dr["IsLateCutOffTime"]);
                    ShiftEmail = Convert.ToString(dr["ShiftEmail"]);
                    IsLateCutOffOutTime = Convert.ToByte(Conversion.Val(Convert.ToString(dr["IsLateCutOffOutTime"])));
                    Remark = Convert.ToString(dr["Remark"]);

                    // These OT-to-CO values are guarded the same way, so a null column keeps the
                    // field's earlier value instead of becoming zero.
                    if (dr["ISOtToCO"] != DBNull.Value) { ISOtToCO = Convert.ToByte(dr["ISOtToCO"]); }
                    if (dr["OtCoFrom"] != DBNull.Value) { OtCoFrom = Convert.ToDouble(dr["OtCoFrom"]); }
                    if (dr["OtCoTo"] != DBNull.Value) { OtCoTo = Convert.ToDouble(dr["OtCoTo"]); }
                    TeaBreakTime = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["TeaBreakTime"])));
                    LunchBreakTime = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["LunchBreakTime"])));
                    DinnerBreakTime = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["DinnerBreakTime"])));
                    HalfdayLatemark = Convert.ToByte(dr["HalfdayLatemark"]);
                    ReduceLunchHr = Convert.ToByte(dr["ReduceLunchHr"]);
                    ConvertWOPtoCo = Convert.ToByte(dr["ConvertWOPtoCo"]);
                    ConvertPHPtoCo = Convert.ToByte(dr["ConvertPHPtoCo"]);
                    RemoveSwipeOndayOfApp = Convert.ToByte(dr["RemoveSwipeOndayOfApp"]);
                    CalcCompensation = Convert.ToByte(dr["CalcCompensation"]);
                    CalcLateMarkABS = Convert.ToByte(dr["CalcLateMarkABS"]);
                    DailyIntimeGraceForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["DailyIntimeGraceForLMark"])));
                    MnthIntimeGraceForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthIntimeGraceForLMark"])));
                    MnthIntimeGraceInstForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthIntimeGraceInstForLMark"])));
                    DailyOuttimeGraceForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["DailyOuttimeGraceForLMark"])));
                    MnthOuttimeGraceForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthOuttimeGraceForLMark"])));
                    MnthOuttimeGraceInstForLMark = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthOuttimeGraceInstForLMark"])));
                    MnthlyGraceTimeDayWork = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthlyGraceTimeDayWork"])));
                    MnthGraceInstanceDayWork = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["MnthGraceInstanceDayWork"])));
                    DailyGraceTimeDayWork = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["DailyGraceTimeDayWork"])));
                    RemoveLateHrinTotHrDayWork = Convert.ToByte(dr["RemoveLateHrinTotHrDayWork"]);
                    RemoveEarlyHrinTotHrDayWork = Convert.ToByte(dr["RemoveEarlyHrinTotHrDayWork"]);
                    RoundOffDailyOT = Convert.ToByte(dr["RoundOffDailyOT"]);
                    CalcAutoCO_plus = Convert.ToByte(dr["CalcAutoCO_plus"]);
                    // Conversion.Val is given the raw column value here, not a string.
                    MinDailyOTMinutes = Conversion.Val(dr["MinDailyOTMinutes"]);
                    DayCoCredit = Conversion.Val(dr["DayCoCredit"]);
                    OTminutesForCo = Conversion.Val(dr["OTminutesForCo"]);
                    co_CfVariable = Convert.ToString(dr["co_CfVariable"]);
                    OTApprovalReq = Convert.ToByte(dr["OTApprovalReq"]);

                    mAllowGrade = Convert.ToString(dr["AllowGrade"]);
                    mAllowBranch = Convert.ToString(dr["AllowBranch"]);
                    mAllowDept = Convert.ToString(dr["AllowDept"]);
                    mAllowGroup = Convert.ToString(dr["AllowGroup"]);
                    mAllowUnit = Convert.ToString(dr["AllowUnit"]);
                    mAllowCategory = Convert.ToString(dr["AllowCategory"]);
                    mAllowDivision = Convert.ToString(dr["AllowDivision"]);
                    mAllowDesig = Convert.ToString(dr["AllowDesig"]);
                    // The rollover is a number of minutes, added to NShiftCutOff when transDate is
                    // given. For example, 120 moves a 04:00 cut-off to 06:00.
                    CutOffRollOverTime = Conversion.Val(Convert.ToString(dr["CutOffRollOverTime"]));
                    if (DoNotIncludeRollover)
                        CutOffRollOverTime = 0;
                    isNotWorkShift = Convert.ToByte(Conversion.Val(Convert.ToString(dr["isNotWorkShift"])));
                    ForAutoShift = Convert.ToByte(Conversion.Val(Convert.ToString(dr["ForAutoShift"])));

                    FulldayLatemark = Convert.ToByte(dr["FulldayLatemark"]);
                    CoEnchReduceHrs_CU = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["CoEnchReduceHrs_CU"])));
                    CoEnchConsiderLateHrs_CU = Convert.ToString(dr["CoEnchConsiderLateHrs_CU"]);
                    WaveOffCOHours_CU = Convert.ToString(dr["WaveOffCOHours_CU"]);
                    RestrictHalfDayLeave = Convert.ToByte(dr["RestrictHalfDayLeave"]);
                    IsAvlShiftChange = Convert.ToByte(dr["IsAvlShiftChange"]);
                    DoNotRmvSwipeForLeaveTypes = Convert.ToString(dr["DoNotRmvSwipeForLeaveTypes"]);
                    IsPunchesThoughUtiliy = Convert.ToByte(dr["IsPunchesThoughUtiliy"]);

                    // ShiftId is set only after every column has been read. A conversion failure
                    // above leaves it at the old id even though some fields already hold the new
                    // shift's values.
                    ShiftId = mShiftId;

                    // Without transDate, all time fields stay exactly as read from the database,
                    // with whatever date part the column carried.
                    if (transDate != null)
                    {
                        bool DtIsChgd = false;
                        // Each time field below starts again from transDate, because the block
                        // before it may have added a day to mTransDate.
                        DateTime mTransDate = Convert.ToDateTime(transDate);
                        // A cut-off whose time-of-day is earlier than InTime is treated as
                        // belonging to the next day. With InTime 22:00 and InCutOffTime 02:00, the
                        // result is 02:00 on transDate+1; a cut-off of 23:30 stays on transDate.
                        // Seconds are dropped.
                        if (InCutOffTime != null)
                        {
                            if (Convert.ToDateTime(InCutOffTime).TimeOfDay < InTime.TimeOfDay)
                                mTransDate = mTransDate.AddDays(1);
                            InCutOffTime = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, Convert.ToDateTime(InCutOffTime).Hour, Convert.ToDateTime(InCutOffTime).Minute, 0);
                        }

                        mTransDate = Convert.ToDateTime(transDate);
                        if (OutCutOffTime != null)
                        {
                            if (Convert.ToDateTime(OutCutOffTime).TimeOfDay < InTime.TimeOfDay)
                                mTransDate = mTransDate.AddDays(1);
                            OutCutOffTime = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, Convert.ToDateTime(OutCutOffTime).Hour, Convert.ToDateTime(OutCutOffTime).Minute, 0);
                        }


                        mTransDate = Convert.ToDateTime(transDate);
                        if (OutCutOffTime_In != null)
                        {
                            if (Convert.ToDateTime(OutCutOffTime_In).TimeOfDay < InTime.TimeOfDay)
                                mTransDate = mTransDate.AddDays(1);
                            OutCutOffTime_In = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, Convert.ToDateTime(OutCutOffTime_In).Hour, Convert.ToDateTime(OutCutOffTime_In).Minute, 0);
                        }

                        mTransDate = Convert.ToDateTime(transDate);
                        if (InCutOffTime_Out != null)
                        {
                            if (Convert.ToDateTime(InCutOffTime_Out).TimeOfDay < InTime.TimeOfDay)
                                mTransDate = mTransDate.AddDays(1);
                            InCutOffTime_Out = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, Convert.ToDateTime(InCutOffTime_Out).Hour, Convert.ToDateTime(InCutOffTime_Out).Minute, 0);
                        }

                        // The same rule is applied to OutTime. For a night shift of 22:00 to
                        // 06:00, OutTime becomes 06:00 on transDate+1; for 09:00 to 18:00 it stays
                        // on transDate.
                        mTransDate = Convert.ToDateTime(transDate);
                        if (OutTime.TimeOfDay < InTime.TimeOfDay)
                            mTransDate = mTransDate.AddDays(1);
                        OutTime = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, OutTime.Hour, OutTime.Minute, 0);

                        // DtIsChgd records whether the night-shift cut-off was already moved to
                        // the next day. The rollover check below reads it.
                        mTransDate = Convert.ToDateTime(transDate);
                        if (NShiftCutOff.TimeOfDay < InTime.TimeOfDay)
                        {
                            mTransDate = mTransDate.AddDays(1);
                            DtIsChgd = true;
                        }
                        // These two values are built with AddHours/AddMinutes on mTransDate
                        // itself, not from its Year/Month/Day. Any time-of-day carried in
                        // transDate is added into both of them, unlike the other fields.
                        NShiftCutOff_WithOut_RollOver = mTransDate.AddHours(NShiftCutOff.Hour).AddMinutes(NShiftCutOff.Minute);
                        // Example: InTime 08:00, NShiftCutOff 04:00 and rollover 120. The cut-off
                        // falls before InTime, so the base is transDate+1 at 04:00, and
                        // NShiftCutOff becomes transDate+1 at 06:00. NShiftCutOff_WithOut_RollOver
                        // stays at 04:00.
                        NShiftCutOff = mTransDate.AddHours(NShiftCutOff.Hour).AddMinutes(NShiftCutOff.Minute).AddMinutes(CutOffRollOverTime);

                        // One extra day is added only when the un-rolled cut-off's time-of-day is
                        // before InTime, no day was added above, and a rollover is in force. These
                        // conditions stop the value from being moved forward twice.
                        if (NShiftCutOff_WithOut_RollOver.TimeOfDay < InTime.TimeOfDay && DtIsChgd == false && CutOffRollOverTime != 0)
                        {
                            NShiftCutOff = NShiftCutOff.AddDays(1);
                        }

                        // InTime is anchored last and never moved to the next day, because every
                        // comparison above uses it as the reference. Its seconds are dropped here
                        // as well.
                        mTransDate = Convert.ToDateTime(transDate);
                        InTime = new DateTime(mTransDate.Year, mTransDate.Month, mTransDate.Day, InTime.Hour, InTime.Minute, 0);
                    }
                }
                // The reader is closed on the normal path. The finally block closes it only if an
                // exception left it open.
                dr.Close();
            }
            catch (Exception exc) { ex = exc; }
            finally
            {
                if (dr != null) { if (!dr.IsClosed) dr.Close(); }
            }
        }

        /// <summary>
        /// Loads one LateMark row by SrNo into TimeType, TimeFrom, TimeTo and mLateMark. It does
        /// not read ShiftId, so that field keeps whatever the object already held.
        /// </summary>
        public void CallFillLateMark(int mSrNo)
        {
            DbDataReader dr=null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select TimeType,TimeFrom,TimeTo,LateMark ");
                sb.Append("From LateMark Where SrNo=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = mSrNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // srno is set only when the row exists. If the lookup misses, srno keeps its old
                // value, and a later SaveFillLateMark acts on that value instead of mSrNo.
                if (dr.HasRows)
                {
                    dr.Read();
                    srno = mSrNo;
                    TimeType = Convert.ToString(dr["TimeType"]);
                    TimeFrom = Convert.ToInt32(dr["TimeFrom"]);
                    TimeTo = Convert.ToInt32(dr["TimeTo"]);
                    // A null LateMark column is read as 0 through Conversion.Val rather than
                    // throwing.
                    mLateMark = Conversion.Val(Convert.ToString(dr["LateMark"]));
                }
                dr.Close();
            }
            catch (Exception exc)
            { ex = exc; }
            finally {
                if (dr != null) { if (!dr.IsClosed) { dr.Close(); } } 
            }
        }

        /// <summary>
        /// Deletes one shift and its LateMark rows, but only when no ShiftTrans row refers to the
        /// shift either as ShiftID or as SaturdayShiftId. Any refusal or failure is reported by
        /// making ErrMsg non-empty; success leaves ErrMsg untouched.
        /// </summary>
        private void DeleteShifts(int mShiftId, ref string ErrMsg)
        {
            sb = new StringBuilder();
            DbDataReader dr = null;
            bool Flg = false;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // The same id is bound twice, because each "?" is a separate positional parameter.
                sb.Append(" Select TransID From ShiftTrans ");
                sb.Append(" Where ShiftID= ? OR SaturdayShiftId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                mCmd1.Parameters["@SaturdayShiftId"].Value = mShiftId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        // A single referencing row is enough to block the deletion. In that case
                        // nothing is deleted and no log entry is written.
                        Flg = true;
                        ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                    }
                    dr.Close();
                }
                if (Flg == false)
                {
                    // The shift code has to be read before the Shifts row is deleted, because the
                    // log description below is built from it. Note that FillShiftCode replaces sb
                    // and may replace mCmd1, so both are rebuilt after this call.
                    FillShiftCode(mShiftId);
                    sb.Clear();
                    // The shift row and its late marks are deleted as two separate statements. If
                    // the second one fails, the exception goes to ErrMsg, but the shift row is
                    // already gone.
                    sb.Append(" Delete From Shifts Where ShiftId= ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append(" Delete From LateMark Where ShiftId= ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    // The log text reads "Shift : <code>, deleted ".
                    StringBuilder strDesc = new StringBuilder();
                    strDesc.Clear();

                    strDesc.Append("Shift : ");
                    strDesc.Append(ShiftCode);
                    strDesc.Append(", deleted ");

                    saveSettingsDeleteRoster(Convert.ToString(strDesc));
                }
            }
            catch (Exception exc)
            {
                // An exception message becomes ErrMsg, so DeleteShiftMaster treats a failure the
                // same way as a blocked deletion and stops.
                ErrMsg = exc.Message;
                ex = exc;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Writes a deletion entry to the user web log for the Time menu, Shift Definition module.
        /// It runs only after the deletes have succeeded, and it swallows every exception, so a
        /// logging failure never shows up as a failed deletion.
        /// </summary>
        private static void saveSettingsDeleteRoster(string strdesc)
        {
            try
            {
                System.Web.UI.Page objPage = new System.Web.UI.Page();
                WebConnection.UserWebLog objSV = new WebConnection.UserWebLog();
                BridaFen.HomePageComp objHomePageComp = new BridaFen.HomePageComp();

                objSV.LogDesc = strdesc;
                objSV.TopMenuName = "Time";
                objSV.ModuleName = "Define -> Shift Definition";
                // The employee code comes from the session key "EmpCode". A missing value converts
                // to 0.
                objSV.Emp_code = Convert.ToInt32(objPage.Session["EmpCode"]);
                objSV.UserType = 2;
                // Rebuilding the date from its parts keeps the current time but drops fractions of
                // a second.
                objSV.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
           DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                objSV.ActionId = 3;
                // The user's address is taken from the current HTTP request, so this needs an
                // active request context.
                objSV.UserIP = HttpContext.Current.Request.UserHostAddress;

                objSV.saveUserWebLog(false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sets ShiftCode from the Shifts row with the given id. If no row matches, ShiftCode keeps
        /// its previous value, and errors go to ex.
        /// </summary>
        public void FillShiftCode(int id)
        {
            DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT  shiftcode FROM Shifts WHERE ShiftId =? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameter name does not matter, because OleDb binds by position and this is
                // the only placeholder.
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                mCmd1.Parameters["@SheetId"].Value = id;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    ShiftCode = Convert.ToString(dr["shiftcode"]);
                }
                dr.Close();
            }
            catch (Exception exc)
            {
                ex = exc;
            }
            finally
            {
                if (dr != null) { if (!dr.IsClosed) { dr.Close(); } }
            }
        }

        /// <summary>
        /// Deletes every shift whose id appears in a comma-separated list, one at a time through
        /// DeleteShifts. ErrMsg must be empty on entry: any non-empty value after a DeleteShifts
        /// call, including one the caller passed in, ends the loop.
        /// </summary>
        public void DeleteShiftMaster(string mShiftId, ref string ErrMsg)
        {
            try
            {
                sb = new StringBuilder();
                // With RemoveEmptyEntries, doubled or trailing commas are ignored. For example,
                // "5,,7," yields the ids 5 and 7.
                string[] mWage = { "," };
                if (mShiftId != "")
                {
                    string[] arrWage = mShiftId.Split(mWage, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < arrWage.Length; i++)
                    {
                        try
                        {
                            // A non-numeric entry makes Convert.ToInt32 throw. The inner catch
                            // skips that entry, and the loop goes on with the next id.
                            DeleteShifts(Convert.ToInt32(arrWage[i]), ref ErrMsg);
                            // Processing stops at the first refused or failed id, and its specific
                            // message is replaced with a generic one. Shifts earlier in the list
                            // stay deleted.
                            if (ErrMsg != "")
                            {
                                ErrMsg = "Record can not be deleted as it has reference with another entry";
                                return;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception exc) { ex = exc; }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes the single LateMark row with the given SrNo, whatever shift it belongs to.
        /// Errors are stored in ex.
        /// </summary>
        public void DeleteLateMark(int mSrNo)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" Delete From LateMark Where SrNo=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = mSrNo;
                // Setting CommandText after the parameters is fine, because both are in place
                // before the command runs.
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception exc)
            { ex = exc; }
            finally
            {
            }
        }

        /// <summary>
        /// Returns true and clears ErrorMsg when no Shifts row has the current ShiftCode field
        /// value. It returns false with a message when one exists. Before calling, the caller must
        /// have set ShiftCode.
        /// </summary>
        public bool CheckDuplicate(ref string ErrorMsg)
        {
            DbDataReader dr=null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select ShiftCode From Shifts Where ShiftCode=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftCode", OleDbType.VarChar);
                mCmd1.Parameters["@ShiftCode"].Value = ShiftCode;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // One matching row is enough to report a duplicate. The comparison is whatever
                // equality the database applies to ShiftCode.
                if (dr.HasRows)
                {
                    dr.Close();
                    ErrorMsg = "Cannot Save data. Record already exists.";
                    return false;
                }
                else
                {
                    ErrorMsg = "";
                    return true;
                }
            }
            catch (Exception)
            {
                // On a database error it returns false but leaves ErrorMsg as it was, so a false
                // result may come with an empty or stale message.
                return false;
            }
            finally { 
                if (dr != null) { if (!dr.IsClosed) { dr.Close(); } } 
            }
        }
    }
}
