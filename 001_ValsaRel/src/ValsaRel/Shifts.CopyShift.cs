/*
 * Copies one shift's settings onto another and reads and stores shift additional rules. It does
 * this through the partial class's shared command mCmd1, StringBuilder sb, database object objDB
 * and error field ex. CopyShift loads the source shift into the object's fields and writes those
 * fields over the destination row with one positional UPDATE. It then hands the same command to
 * SaveCopyShiftLateMark, which replaces the destination's LateMark rows with the source's rows,
 * all inside one transaction that CopyShift commits or rolls back. The additional-rule methods
 * bind a grid source, return a shift's rule table, load one rule into fields by RuleId, or wrap
 * the rule save in a transaction; since sb and mCmd1 are shared, each method resets them before
 * building its own text.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;
using System.Web;
using TorriTix;

namespace ValsaRel
{
    public partial class Shifts
    {

        /// <summary>
        /// Returns true only when the destination shift row has been updated and its late-mark rows
        /// replaced, both committed together. Any failure returns false, and once the transaction
        /// has begun the partial work is rolled back.
        /// </summary>
        public bool CopyShift(int SourceShiftID, int DestinationShiftID)
        {
            try
            {
                // The UPDATE below takes every value from this object's fields, so the source
                // shift is passed to CallFillShifts before any field is read. A non-null ex after
                // that call ends the copy with false before anything is written.
                CallFillShifts(SourceShiftID, null, false);
                if (ex != null) { return false; }

                // Every column except ShiftId is overwritten, so the destination keeps only its
                // own key. Its shift code and any other column not listed here are left as they
                // were.
                sb = new StringBuilder();
                sb.Append(" UPDATE SHIFTS SET ");
                sb.Append(" MinOTHrs=?,OTType=?,IncludeinOT=?,TotalHrs=?,HalfHrs=?, ");
                sb.Append(" MinInOTHrs=?,MinOutOTHrs=?,PassWord=?,Swapping=?,LateMark=?, ");
                sb.Append(" LateMarkNo=?,DayAbsentNo=?,LateMarkCal=?,MinAsLatemark=?, ");
                sb.Append(" GraceLateMarkNo=?,DayWork=?,BetweenWOPH=?,DayWorkCal=?, ");
                sb.Append(" ShowMemoTimeOnly=?,OverTime=?,DayOT=?,OtApprov=?, ");
                sb.Append(" OtRoundOff=?,InOtApprov=?,OutOtApprov=?,WeeklyOffHrsOT=?, ");
                sb.Append(" LateOT=?,LateAllowHrs=?,DayLate=?,SubSeqLatemark=?, ");
                sb.Append(" WorkHrsAsOT=?,  MaxOTHrs=?, ShiftEmail=?, ");//AddedAt25Dec2015            
                sb.Append(" ISOtToCO=?,OtCoFrom=?,OtCoTo=?, ");
                sb.Append(" TeaBreakTime=?,LunchBreakTime=?,DinnerBreakTime=?, HalfdayLatemark=?, ");//Added At16Jan2016
                sb.Append(" ReduceLunchHr=?,ConvertWOPtoCo=?,ConvertPHPtoCo=?, ");
                sb.Append(" RemoveSwipeOndayOfApp=?,CalcCompensation=?,CalcLateMarkABS=?, ");
                sb.Append(" DailyIntimeGraceForLMark=?,MnthIntimeGraceForLMark=?,MnthIntimeGraceInstForLMark=?, ");
                sb.Append(" DailyOuttimeGraceForLMark=?,MnthOuttimeGraceForLMark=?,MnthOuttimeGraceInstForLMark=?, ");
                sb.Append(" MnthlyGraceTimeDayWork=?,MnthGraceInstanceDayWork=?,DailyGraceTimeDayWork=?, ");
                sb.Append(" RemoveLateHrinTotHrDayWork=?,RemoveEarlyHrinTotHrDayWork=?,RoundOffDailyOT=?, ");
                sb.Append(" CalcAutoCO_plus=?,MinDailyOTMinutes=?,DayCoCredit=?,OTminutesForCo=?, ");
                sb.Append(" co_CfVariable=?,OTApprovalReq=?, ");
                sb.Append(" AllowGrade=?, AllowBranch=?, AllowDept=?, AllowGroup=?, AllowUnit=?, ");
                sb.Append(" AllowCategory=?, AllowDivision=?, AllowDesig=?, ");
                sb.Append(" CutOffRollOverTime=?, isNotWorkShift=?, ");
                sb.Append(" ForAutoShift=? ");
                sb.Append(" ,FulldayLatemark=? ");
                sb.Append(" ,DoNotRmvSwipeForLeaveTypes=? ");
                sb.Append(" Where ShiftId=? ");

                // mCmd1 is fetched fresh here and later passed by ref to SaveCopyShiftLateMark,
                // which replaces its text and parameters. The UPDATE text must therefore be
                // executed before that call.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                // Clearing first matters because mCmd1 is shared with the other methods and may
                // still carry parameters from an earlier query.
                mCmd1.Parameters.Clear();

                // OLE DB binds each ? by position, not by the parameter name. The Add calls must
                // follow the exact column order of the SET list, and a new column needs its Add at
                // the matching place.
                mCmd1.Parameters.Add("@MinOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@OTType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IncludeinOT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@TotalHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@HalfHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@MinInOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@MinOutOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@PassWord", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Swapping", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@LateMark", OleDbType.TinyInt);

                mCmd1.Parameters.Add("@LateMarkNo", OleDbType.Double);
                mCmd1.Parameters.Add("@DayAbsentNo", OleDbType.Double);
                mCmd1.Parameters.Add("@LateMarkCal", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@MinAsLatemark", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@GraceLateMarkNo", OleDbType.Double);
                mCmd1.Parameters.Add("@DayWork", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@BetweenWOPH", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DayWorkCal", OleDbType.TinyInt);

                mCmd1.Parameters.Add("@ShowMemoTimeOnly", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OverTime", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DayOT", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OtApprov", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OtRoundOff", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@InOtApprov", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OutOtApprov", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@WeeklyOffHrsOT", OleDbType.TinyInt);


                mCmd1.Parameters.Add("@LateOT", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@LateAllowHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@DayLate", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SubSeqLatemark", OleDbType.TinyInt);

                mCmd1.Parameters.Add("@WorkHrsAsOT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MaxOTHrs", OleDbType.Double);

                mCmd1.Parameters.Add("@ShiftEmail", OleDbType.VarChar); //AddedAt25Dec2015
                mCmd1.Parameters.Add("@ISOtToCO", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OtCoFrom", OleDbType.Double);
                mCmd1.Parameters.Add("@OtCoTo", OleDbType.Double);


                mCmd1.Parameters.Add("@TeaBreakTime", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@LunchBreakTime", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@DinnerBreakTime", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@HalfdayLatemark", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@ReduceLunchHr", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@ConvertWOPtoCo", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@ConvertPHPtoCo", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@RemoveSwipeOndayOfApp", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@CalcCompensation", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@CalcLateMarkABS", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DailyIntimeGraceForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthIntimeGraceForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthIntimeGraceInstForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@DailyOuttimeGraceForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthOuttimeGraceForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthOuttimeGraceInstForLMark", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthlyGraceTimeDayWork", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@MnthGraceInstanceDayWork", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@DailyGraceTimeDayWork", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@RemoveLateHrinTotHrDayWork", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@RemoveEarlyHrinTotHrDayWork", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@RoundOffDailyOT", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@CalcAutoCO_plus", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@MinDailyOTMinutes", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@DayCoCredit", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@OTminutesForCo", OleDbType.Double);//Added At16Jan2016
                mCmd1.Parameters.Add("@co_CfVariable", OleDbType.VarChar);//Added At16Jan2016
                mCmd1.Parameters.Add("@OTApprovalReq", OleDbType.TinyInt);//Added At16Jan2016
                mCmd1.Parameters.Add("@AllowGrade", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowBranch", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowDept", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowGroup", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowUnit", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowCategory", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowDivision", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AllowDesig", OleDbType.VarChar);

                mCmd1.Parameters.Add("@CutOffRollOverTime", OleDbType.Double);
                mCmd1.Parameters.Add("@isNotWorkShift", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ForAutoShift", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@FulldayLatemark", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DoNotRmvSwipeForLeaveTypes", OleDbType.VarChar);

                // Added last because the WHERE placeholder is the last ? in the text; moving it
                // would bind the destination id to a SET column.
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);

                // Only the eight Allow columns are marked nullable, matching the values below that
                // can become DBNull.Value when empty.
                mCmd1.Parameters["@AllowGrade"].IsNullable = true;
                mCmd1.Parameters["@AllowBranch"].IsNullable = true;
                mCmd1.Parameters["@AllowDept"].IsNullable = true;
                mCmd1.Parameters["@AllowGroup"].IsNullable = true;
                mCmd1.Parameters["@AllowUnit"].IsNullable = true;
                mCmd1.Parameters["@AllowCategory"].IsNullable = true;
                mCmd1.Parameters["@AllowDivision"].IsNullable = true;
                mCmd1.Parameters["@AllowDesig"].IsNullable = true;

                // The values are set by name after all parameters exist, so their order here does
                // not matter, only the order of the Add calls above.
                mCmd1.Parameters["@MinOTHrs"].Value = MinOTHrs;
                mCmd1.Parameters["@OTType"].Value = OTType;
                mCmd1.Parameters["@IncludeinOT"].Value = IncludeinOT;
                mCmd1.Parameters["@TotalHrs"].Value = TotalHrs;

                mCmd1.Parameters["@HalfHrs"].Value = HalfHrs;
                mCmd1.Parameters["@MinInOTHrs"].Value = MinInOTHrs;
                mCmd1.Parameters["@MinOutOTHrs"].Value = MinOutOTHrs;
                mCmd1.Parameters["@PassWord"].Value = PassWord;

                mCmd1.Parameters["@Swapping"].Value = Swapping;
                mCmd1.Parameters["@LateMark"].Value = LateMark;

                mCmd1.Parameters["@LateMarkNo"].Value = LateMarkNo;
                mCmd1.Parameters["@DayAbsentNo"].Value = DayAbsentNo;
                mCmd1.Parameters["@LateMarkCal"].Value = LateMarkCal;
                mCmd1.Parameters["@MinAsLatemark"].Value = MinAsLatemark;
                mCmd1.Parameters["@GraceLateMarkNo"].Value = GraceLateMarkNo;
                mCmd1.Parameters["@DayWork"].Value = DayWork;
                mCmd1.Parameters["@BetweenWOPH"].Value = BetweenWOPH;
                mCmd1.Parameters["@DayWorkCal"].Value = DayWorkCal;

                mCmd1.Parameters["@ShowMemoTimeOnly"].Value = ShowMemoTimeOnly;
                mCmd1.Parameters["@OverTime"].Value = OverTime;
                mCmd1.Parameters["@DayOT"].Value = DayOT;
                mCmd1.Parameters["@OtApprov"].Value = OtApprov;
                mCmd1.Parameters["@OtRoundOff"].Value = OtRoundOff;
                mCmd1.Parameters["@InOtApprov"].Value = InOtApprov;
                mCmd1.Parameters["@OutOtApprov"].Value = OutOtApprov;
                mCmd1.Parameters["@WeeklyOffHrsOT"].Value = WeeklyOffHrsOT;

                mCmd1.Parameters["@LateOT"].Value = LateOT;
                mCmd1.Parameters["@LateAllowHrs"].Value = LateAllowHrs;
                mCmd1.Parameters["@DayLate"].Value = DayLate;
                mCmd1.Parameters["@SubSeqLatemark"].Value = SubSeqLatemark;

                mCmd1.Parameters["@WorkHrsAsOT"].Value = WorkHrsAsOT;
                mCmd1.Parameters["@MaxOTHrs"].Value = MaxOTHrs;

                mCmd1.Parameters["@ShiftEmail"].Value = ShiftEmail;//AddedAt25Dec2015

                // A null ISOtToCO, OtCoFrom or OtCoTo is sent as DBNull.Value, so the destination
                // column is cleared rather than left holding its old value.
                if (ISOtToCO != null)
                {
                    mCmd1.Parameters["@ISOtToCO"].Value = ISOtToCO;
                }
                else
                {
                    mCmd1.Parameters["@ISOtToCO"].Value = DBNull.Value;
                }
                if (OtCoFrom != null)
                {
                    mCmd1.Parameters["@OtCoFrom"].Value = OtCoFrom;
                }
                else
                {
                    mCmd1.Parameters["@OtCoFrom"].Value = DBNull.Value;
                }
                if (OtCoTo != null)
                {
                    mCmd1.Parameters["@OtCoTo"].Value = OtCoTo;
                }
                else
                {
                    mCmd1.Parameters["@OtCoTo"].Value = DBNull.Value;
                }

                mCmd1.Parameters["@TeaBreakTime"].Value = TeaBreakTime;//Added At16Jan2016
                mCmd1.Parameters["@LunchBreakTime"].Value = LunchBreakTime;//Added At16Jan2016
                mCmd1.Parameters["@DinnerBreakTime"].Value = DinnerBreakTime;//Added At16Jan2016
                mCmd1.Parameters["@HalfdayLatemark"].Value = HalfdayLatemark;//Added At16Jan2016
                mCmd1.Parameters["@ReduceLunchHr"].Value = ReduceLunchHr;//Added At16Jan2016
                mCmd1.Parameters["@ConvertWOPtoCo"].Value = ConvertWOPtoCo;//Added At16Jan2016
                mCmd1.Parameters["@ConvertPHPtoCo"].Value = ConvertPHPtoCo;//Added At16Jan2016
                mCmd1.Parameters["@RemoveSwipeOndayOfApp"].Value = RemoveSwipeOndayOfApp;//Added At16Jan2016
                mCmd1.Parameters["@CalcCompensation"].Value = CalcCompensation;//Added At16Jan2016
                mCmd1.Parameters["@CalcLateMarkABS"].Value = CalcLateMarkABS;
                mCmd1.Parameters["@DailyIntimeGraceForLMark"].Value = DailyIntimeGraceForLMark;//Added At16Jan2016
                mCmd1.Parameters["@MnthIntimeGraceForLMark"].Value = MnthIntimeGraceForLMark;//Added At16Jan2016
                mCmd1.Parameters["@MnthIntimeGraceInstForLMark"].Value = MnthIntimeGraceInstForLMark;//Added At16Jan2016
                mCmd1.Parameters["@DailyOuttimeGraceForLMark"].Value = DailyOuttimeGraceForLMark;//Added At16Jan2016
                mCmd1.Parameters["@MnthOuttimeGraceForLMark"].Value = MnthOuttimeGraceForLMark;//Added At16Jan2016
                mCmd1.Parameters["@MnthOuttimeGraceInstForLMark"].Value = MnthOuttimeGraceInstForLMark;//Added At16Jan2016
                mCmd1.Parameters["@MnthlyGraceTimeDayWork"].Value = MnthlyGraceTimeDayWork;//Added At16Jan2016
                mCmd1.Parameters["@MnthGraceInstanceDayWork"].Value = MnthGraceInstanceDayWork;//Added At16Jan2016
                mCmd1.Parameters["@DailyGraceTimeDayWork"].Value = DailyGraceTimeDayWork;//Added At16Jan2016
                mCmd1.Parameters["@RemoveLateHrinTotHrDayWork"].Value = RemoveLateHrinTotHrDayWork;//Added At16Jan2016
                mCmd1.Parameters["@RemoveEarlyHrinTotHrDayWork"].Value = RemoveEarlyHrinTotHrDayWork;//Added At16Jan2016
                mCmd1.Parameters["@RoundOffDailyOT"].Value = RoundOffDailyOT;//Added At16Jan2016
                mCmd1.Parameters["@CalcAutoCO_plus"].Value = CalcAutoCO_plus;//Added At16Jan2016
                mCmd1.Parameters["@MinDailyOTMinutes"].Value = MinDailyOTMinutes;//Added At16Jan2016
                mCmd1.Parameters["@DayCoCredit"].Value = DayCoCredit;//Added At16Jan2016
                mCmd1.Parameters["@OTminutesForCo"].Value = OTminutesForCo;//Added At16Jan2016
                mCmd1.Parameters["@co_CfVariable"].Value = co_CfVariable;//Added At16Jan2016
                mCmd1.Parameters["@OTApprovalReq"].Value = OTApprovalReq;//Added At16Jan2016

                // Both null and a value whose string form is empty become DBNull.Value. For
                // example, an empty mAllowGrade stores NULL in AllowGrade, while any non-empty
                // value is passed through unchanged; the same rule repeats for each Allow field
                // below.
                if (mAllowGrade != null && Convert.ToString(mAllowGrade) != "")////AddedAt27March2017
                {
                    mCmd1.Parameters["@AllowGrade"].Value = mAllowGrade;
                }
                else
                {
                    mCmd1.Parameters["@AllowGrade"].Value = DBNull.Value;
                }
                if (mAllowBranch != null && Convert.ToString(mAllowBranch) != "")
                {
                    mCmd1.Parameters["@AllowBranch"].Value = mAllowBranch;
                }
                else
                {
                    mCmd1.Parameters["@AllowBranch"].Value = DBNull.Value;
                }
                if (mAllowDept != null && Convert.ToString(mAllowDept) != "")
                {
                    mCmd1.Parameters["@AllowDept"].Value = mAllowDept;
                }
                else
                {
                    mCmd1.Parameters["@AllowDept"].Value = DBNull.Value;
                }
                if (mAllowGroup != null && Convert.ToString(mAllowGroup) != "")
                {
                    mCmd1.Parameters["@AllowGroup"].Value = mAllowGroup;
                }
                else
                {
                    mCmd1.Parameters["@AllowGroup"].Value = DBNull.Value;
                }
                if (mAllowUnit != null && Convert.ToString(mAllowUnit) != "")
                {
                    mCmd1.Parameters["@AllowUnit"].Value = mAllowUnit;
                }
                else
                {
                    mCmd1.Parameters["@AllowUnit"].Value = DBNull.Value;
                }
                if (mAllowCategory != null && Convert.ToString(mAllowCategory) != "")
                {
                    mCmd1.Parameters["@AllowCategory"].Value = mAllowCategory;
                }
                else
                {
                    mCmd1.Parameters["@AllowCategory"].Value = DBNull.Value;
                }
                if (mAllowDivision != null && Convert.ToString(mAllowDivision) != "")
                {
                    mCmd1.Parameters["@AllowDivision"].Value = mAllowDivision;
                }
                else
                {
                    mCmd1.Parameters["@AllowDivision"].Value = DBNull.Value;
                }
                if (mAllowDesig != null && Convert.ToString(mAllowDesig) != "")
                {
                    mCmd1.Parameters["@AllowDesig"].Value = mAllowDesig;
                }
                else
                {
                    mCmd1.Parameters["@AllowDesig"].Value = DBNull.Value;
                }

                mCmd1.Parameters["@CutOffRollOverTime"].Value = CutOffRollOverTime;
                mCmd1.Parameters["@isNotWorkShift"].Value = isNotWorkShift;
                mCmd1.Parameters["@ForAutoShift"].Value = ForAutoShift;
                mCmd1.Parameters["@FulldayLatemark"].Value = FulldayLatemark;
                mCmd1.Parameters["@DoNotRmvSwipeForLeaveTypes"].Value = DoNotRmvSwipeForLeaveTypes;

                // Only the key comes from DestinationShiftID; every SET value above came from the
                // source shift's fields.
                mCmd1.Parameters["@ShiftId"].Value = DestinationShiftID;

                // The transaction opens here, after all values are bound, so a failure while
                // building the command never leaves an open transaction from this method.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                #region Added for LateMark on 16-jun-2016
                // The late-mark copy reuses mCmd1 and runs through objDB.ExecTrans, like the
                // UPDATE, and never commits or rolls back itself. Its result alone decides whether
                // the row update is kept.
                if (SaveCopyShiftLateMark(SourceShiftID, DestinationShiftID, ref mCmd1))
                {
                    objDB.CommitTrans(true);
                    return true;
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }
                #endregion                
            }
            catch (Exception)
            {

                // Any exception after BeginTrans undoes the UPDATE and any late-mark deletes or
                // inserts already run.
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Replaces all LateMark rows of pDestShiftId with copies of pSourceShiftId's rows. It
        /// relies on the caller's open transaction and never begins, commits or rolls back. The
        /// caller's command is reused through mCmd, so its previous text and parameters are lost.
        /// </summary>
        public bool SaveCopyShiftLateMark(int pSourceShiftId, int pDestShiftId, ref OleDbCommand mCmd)
        {
            try
            {
                // The source rows are read before anything is deleted, so copying a shift onto
                // itself still has its rows in memory. ShiftLateMarkList is also called before sb
                // is reset because it reassigns sb itself.
                DataTable dt = ShiftLateMarkList(pSourceShiftId);
                // A null table means the read failed; returning false before the delete leaves the
                // destination rows untouched.
                if (dt == null) { return false; }
                //Delete Existing Shift LateMark
                sb = new StringBuilder();
                // All existing destination rows go first, so the copy replaces rather than merges.
                // Two identical copies leave the same set of rows, not duplicates.
                sb.Append("Delete FROM LateMark WHERE ShiftId=?");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd.Parameters["@ShiftId"].Value = pDestShiftId;
                objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);

                // Check whether records available
                if (dt.Rows.Count == 0)
                {
                    // With no source rows the delete alone stands, so the destination ends with no
                    // late-mark rows and the copy still counts as a success.
                    return true;
                }

                //Save Well
                sb.Clear();
                // The six placeholders bind by position, so the Add calls below follow the column
                // order TimeType, TimeFrom, TimeTo, LateMark, ShiftId, SrNo.
                sb.Append("Insert Into LateMark (TimeType,TimeFrom,TimeTo, ");
                sb.Append("LateMark,ShiftId,SrNo) Values (?,?,?,?,?,?) ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@TimeType", OleDbType.VarChar);
                mCmd.Parameters.Add("@TimeFrom", OleDbType.Integer);
                mCmd.Parameters.Add("@TimeTo", OleDbType.Integer);
                mCmd.Parameters.Add("@LateMark", OleDbType.Double);
                mCmd.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd.Parameters.Add("@SrNo", OleDbType.Integer);

                // The command text and parameter list are built once; each pass only changes the
                // values and runs the same insert.
                for (int x = 0; x < dt.Rows.Count; x++)
                {
                    // srno is a class field, not a local, and is fetched again for every row
                    // through DbCommon.GetMaxID on LateMark.srno before that row's values are
                    // bound.
                    srno = DbCommon.GetMaxID("LateMark", "srno", objDB);
                    mCmd.Parameters["@TimeType"].Value = Convert.ToString(dt.Rows[x]["TimeType"]);
                    // Conversion.Val reads the leading number of the text and yields 0 for empty
                    // or non-numeric text, so a DBNull TimeFrom becomes 0. Convert.ToInt32 then
                    // rounds halves to even, so "10.7" gives 11 and "10.5" gives 10.
                    mCmd.Parameters["@TimeFrom"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dt.Rows[x]["TimeFrom"])));
                    mCmd.Parameters["@TimeTo"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dt.Rows[x]["TimeTo"])));
                    // LateMark keeps its fraction because it goes to a Double parameter: "0.5"
                    // stays 0.5, and text such as "2x" becomes 2.
                    mCmd.Parameters["@LateMark"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dt.Rows[x]["LateMark"])));
                    mCmd.Parameters["@ShiftId"].Value = pDestShiftId;
                    mCmd.Parameters["@SrNo"].Value = srno;

                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                }
                return true;
            }
            catch (Exception Ex)
            {
                // The exception is swallowed and reported only as false; CopyShift then rolls back
                // the whole copy.
                return false;
            }
        }

        /// <summary>
        /// Returns the SrNo, TimeType, TimeFrom, TimeTo and LateMark rows for one shift, or null
        /// when the query throws. A shift with no rows gives whatever getDataTable returns for the
        /// empty result, which SaveCopyShiftLateMark treats as zero rows.
        /// </summary>
        public DataTable ShiftLateMarkList(int mShiftId)
        {
            try
            {
                sb = new StringBuilder();

                // A local command is used instead of the shared mCmd1, so calling this while
                // CopyShift still holds mCmd1 does not disturb that command.
                OleDbCommand mCmd = null;
                WebConnection.BraneBex.GetCommand(ref mCmd);

                sb.Append("Select SrNo,TimeType,TimeFrom,TimeTo,LateMark ");
                sb.Append("From LateMark Where ShiftId=? ");

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();

                // The single ? in the WHERE clause takes this one positional parameter.
                mCmd.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mShiftId;

                return TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
            }
            catch (Exception)
            {
                // Null here, not an empty table, is the signal callers check to tell a failed read
                // from a shift with no late marks.
                return null;
            }
        }

        /// <summary>
        /// Points a SqlDataSource at every additional rule joined to its shift code, sorted by
        /// ShiftCode then OrderNo, and lets objDB finish setting it up. Errors are not thrown but
        /// stored in ex for the caller to check.
        /// </summary>
        public void FillShiftAdditionalRules(ref SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();

            try
            {
                sb.Append(" Select RuleId, ShiftAdditionalRules.ShiftId, ShiftCode, ");
                sb.Append(" OrderNo, UpdateValues, CondValues, IsActive, ShiftAdditionalRules.RuleRemark ");
                sb.Append(" ,ExecDayLock ");
                // The INNER JOIN drops any rule whose ShiftId has no matching Shifts row, so such
                // rules never appear in the bound list.
                sb.Append(" From ShiftAdditionalRules INNER JOIN Shifts ");
                sb.Append(" ON ShiftAdditionalRules.ShiftId = Shifts.ShiftId");
                sb.Append(" ORDER BY ShiftCode,OrderNo ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                // Provider and connection come from objDB.ProviderName and mProvider so the data
                // source reaches the same database as the rest of the class.
                mSqlDataSource.ConnectionString = mProvider;

                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex) { ex = Ex; }
        }

        /// <summary>
        /// Returns one shift's rules ordered by OrderNo, only active ones by default. It returns
        /// null both for shift id 0 and on any error, so a caller cannot tell those two cases
        /// apart.
        /// </summary>
        public DataTable GetShiftAdditionalRules(int pShiftId, bool pIsActive = true)
        {
            try
            {
                // Id 0 short-circuits before mCmd1 is touched or any query runs.
                if (pShiftId == 0) return null;
                DataTable dt = new DataTable();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT RuleId, ShiftId, OrderNo, UpdateValues, CondValues,IsActive, RuleRemark ");
                sb.Append(" ,ExecDayLock ");
                sb.Append(" FROM ShiftAdditionalRules ");
                sb.Append(" WHERE ShiftId = ? ");
                // With pIsActive false the IsActive filter is left out and every rule of the shift
                // comes back, active or not.
                if (pIsActive == true)
                    sb.Append(" AND IsActive = 1 ");
                sb.Append(" ORDER BY OrderNo ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                // The empty table created above is replaced by the query result; it is only a
                // placeholder until this line.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception Ex)
            {
                // A query failure is not stored in ex here, unlike the Fill methods; null is the
                // only sign.
                return null;
            }
        }

        /// <summary>
        /// Loads one rule into the object's fields, using the current RuleId field as the key.
        /// Nothing is returned: on no match the fields keep their old values, and on an error the
        /// exception goes to ex.
        /// </summary>
        public void FillShiftAdditionalRulesDetails()
        {
            DbDataReader drShift = null;

            try
            {
                sb = new StringBuilder();
                sb.Append("Select RuleId, ShiftId, OrderNo, UpdateValues, CondValues,IsActive,RuleRemark ");
                sb.Append(" ,ExecDayLock ");
                sb.Append(" From ShiftAdditionalRules ");
                sb.Append(" WHERE RuleId=? ");

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // RuleId must be set before the call, since it is read here as the lookup key and
                // then overwritten from the row.
                mCmd1.Parameters.Add("@RuleId", OleDbType.Integer).Value = RuleId;
                drShift = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // A null reader skips loading, so the fields stay as they were and ex is not set.
                if (drShift != null)
                {
                    if (drShift.HasRows)
                    {
                        while (drShift.Read())
                        {
                            // RuleId selects at most what the query returns; if several rows
                            // matched, each pass overwrites the fields and the last row wins.
                            RuleId = Convert.ToInt32(drShift["RuleId"]);
                            ShiftId = Convert.ToInt32(drShift["ShiftId"]);
                            OrderNo = Convert.ToInt32(drShift["OrderNo"]);
                            UpdateValues = Convert.ToString(drShift["UpdateValues"]);
                            CondValues = Convert.ToString(drShift["CondValues"]);
                            // Val turns an empty or DBNull IsActive into 0 and any numeric text
                            // into its value before the byte conversion. For example, "1" gives 1,
                            // and an empty value gives 0.
                            IsActive = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(drShift["IsActive"])));
                            ShiftAddRuleRemark = Convert.ToString(drShift["RuleRemark"]);
                            // ExecDayLock goes straight through Convert.ToInt32, so a DBNull value
                            // throws. That exception lands in ex, with the fields assigned earlier
                            // in this pass already changed.
                            ExecDayLock = Convert.ToInt32(drShift["ExecDayLock"]);
                        }
                    }
                    // The reader is closed here on the normal path; the finally block covers the
                    // exception path where this line is never reached.
                    drShift.Close();
                }
            }
            catch (Exception Ex) { ex = Ex; }
            finally
            {
                // IsClosed is checked so a reader already closed above is not closed a second
                // time.
                if (drShift != null)
                {
                    if (!drShift.IsClosed)
                    {
                        drShift.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the overload that takes a command inside one transaction. It commits when that
        /// overload returns true and rolls back when it returns false or throws.
        /// </summary>
        public bool SaveAdditionalShiftRules()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                objDB.BeginTrans();

                // mCmd1 is fetched fresh and passed by ref, so the overload works on the shared
                // command within the transaction opened just above.
                if (SaveAdditionalShiftRules(ref mCmd1))
                {
                    objDB.CommitTrans(true);
                    return true;
                }
                else
                { 
                    objDB.RollbackTrans(true);
                    return false;
                }
            }
            catch (Exception) 
            { 
                // Rolling back here covers failures both inside the overload and while getting the
                // command or opening the transaction.
                objDB.RollbackTrans(true);
                return false;
            }
        }
    }
}
