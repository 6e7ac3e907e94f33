/*
 * Saves one shift definition, held in the fields of the partial Shifts class, to the Shifts table.
 * It inserts a new row when ShiftId is zero and updates the existing row otherwise. SaveFillShifts
 * builds the SQL text in the shared sb builder, takes a command through BraneBex.GetCommand, binds
 * 97 positional OleDb parameters from the class's fields and hands the text and parameters to
 * objDB.ExecNonQuery. Time values are bound unchanged for SQL Server, Access and MySQL, and cut
 * down to their time of day on a fixed base date for Oracle. Failures do not reach the caller:
 * OleDb errors become a message in ErrMsg, and any other exception is kept in the ex field.
 */
using System;
using System.Data.OleDb;
using WebConnection;

namespace ValsaRel
{
    public partial class Shifts
    {
        /// <summary>
        /// Writes the current field values as one row. On return, either the row was written, or
        /// ErrMsg holds a message for an OleDb error, or ex holds another exception, so the caller
        /// has to check both ErrMsg and ex to learn the outcome. ErrMsg is only assigned on the
        /// OleDb error path, so the value the caller passed in survives a successful save. Because
        /// ShiftId is overwritten on insert, calling this twice on the same object inserts once and
        /// then updates that same row.
        /// </summary>
        public void SaveFillShifts(ref string ErrMsg)
        {
            // Everything, including the ID lookup and the command setup, runs inside the try, so a
            // failure at any step is reported through ErrMsg or ex rather than thrown to the
            // caller.
            try
            {
                // A fresh builder on each call, so text from an earlier save never ends up in this
                // statement.
                sb = new System.Text.StringBuilder();
                // mCmd1 is filled by the helper through ref. Only its CommandText and Parameters
                // are used below, because execution goes through objDB.
                BraneBex.GetCommand(ref mCmd1);

                // A ShiftId of zero marks a shift not yet stored; any other value is treated as
                // the key of an existing row to update.
                if (ShiftId == 0)
                {
                    // ShiftId takes the value DbCommon.GetMaxID returns for the ShiftId column of
                    // Shifts. Because @ShiftId is bound from this field after the switch, that
                    // value is what the INSERT writes as the new row's key, and the field keeps it
                    // after the call.
                    ShiftId = DbCommon.GetMaxID("Shifts", "ShiftId", mProvider);
                    // OleDb binds ? placeholders by position, not by name, so this column list
                    // must stay in exactly the order the parameters are added below: 97 columns,
                    // 97 question marks and 97 parameters, with ShiftId last. Adding or moving a
                    // column here means making the same change in the placeholder list, in the
                    // UPDATE text and in the Parameters.Add sequence.
                    sb.Append(" INSERT INTO Shifts (ShiftCode,InTime,OutTime, ");
                    sb.Append(" NShiftCutOff, InCutOffTime, OutCutOffTime, ");
                    sb.Append(" InCutOffTime_Out, OutCutOffTime_In, ");
                    sb.Append(" nightshift, ");
                    sb.Append(" MinOTHrs,OTType,IncludeinOT,TotalHrs,HalfHrs,MinInOTHrs, ");
                    sb.Append(" MinOutOTHrs,PassWord,Swapping,LateMark,LateMarkNo,");
                    sb.Append(" DayAbsentNo,LateMarkCal,MinAsLatemark,GraceLateMarkNo, ");
                    sb.Append(" DayWork,BetweenWOPH,DayWorkCal,ShowMemoTimeOnly, ");
                    sb.Append(" OverTime,DayOT,OtApprov,OtRoundOff,InOtApprov, ");
                    sb.Append(" OutOtApprov,WeeklyOffHrsOT,LateOT,LateAllowHrs, ");
                    sb.Append(" DayLate,SubSeqLatemark,WorkHrsAsOT,IsWeeklyOff, ");
                    sb.Append(" MaxOTHrs,IsLateCutOffTime,ShiftEmail, ");
                    sb.Append(" IsLateCutOffOutTime,Remark,ISOtToCO,OtCoFrom,OtCoTo, ");
                    sb.Append(" TeaBreakTime,LunchBreakTime,DinnerBreakTime,HalfdayLatemark, ");
                    sb.Append(" ReduceLunchHr,ConvertWOPtoCo,ConvertPHPtoCo, ");
                    sb.Append(" RemoveSwipeOndayOfApp,CalcCompensation,CalcLateMarkABS, ");
                    sb.Append(" DailyIntimeGraceForLMark,MnthIntimeGraceForLMark,MnthIntimeGraceInstForLMark, ");
                    sb.Append(" DailyOuttimeGraceForLMark,MnthOuttimeGraceForLMark,MnthOuttimeGraceInstForLMark, ");
                    sb.Append(" MnthlyGraceTimeDayWork,MnthGraceInstanceDayWork,DailyGraceTimeDayWork, ");
                    sb.Append(" RemoveLateHrinTotHrDayWork,RemoveEarlyHrinTotHrDayWork,RoundOffDailyOT, ");
                    sb.Append(" CalcAutoCO_plus,MinDailyOTMinutes,DayCoCredit,OTminutesForCo, ");
                    sb.Append(" co_CfVariable,OTApprovalReq,");
                    sb.Append(" AllowGrade, AllowBranch, AllowDept, AllowGroup, AllowUnit, ");
                    sb.Append(" AllowCategory, AllowDivision, AllowDesig, ");
                    sb.Append(" CutOffRollOverTime, isNotWorkShift, ");
                    sb.Append(" ForAutoShift, ");
                    sb.Append(" FulldayLatemark, CoEnchReduceHrs_CU, CoEnchConsiderLateHrs_CU, WaveOffCOHours_CU, ");
                    sb.Append(" RestrictHalfDayLeave, IsAvlShiftChange, ");
                    sb.Append(" DoNotRmvSwipeForLeaveTypes, ");
                    sb.Append(" IsPunchesThoughUtiliy, ");
                    sb.Append(" ShiftId)");
                    // Up to the AllowDesig group each placeholder line mirrors a column line, but
                    // from the FulldayLatemark group on the groupings differ (two then five marks
                    // against four, two, one and one columns). When editing, count the whole list
                    // against the 97 columns rather than line by line.
                    sb.Append(" Values(?,?,?, ");
                    sb.Append(" ?,?,?,");
                    sb.Append(" ?,?, ");
                    sb.Append(" ?, ");
                    sb.Append(" ?,?,?,?,?,?, ");
                    sb.Append(" ?,?,?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?, ");
                    sb.Append(" ?,?,?,?, ");
                    sb.Append(" ?,?,");
                    sb.Append(" ?,?,?,?,?,");
                    sb.Append(" ?,?,?,");
                    sb.Append(" ?,?,");
                    sb.Append(" ?, ");
                    sb.Append(" ?,?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ");
                    sb.Append(" ?) ");

                }
                else
                {
                    // Sets the same columns in the same order as the INSERT, except ShiftId, which
                    // moves to the WHERE clause. Since ShiftId is still the last placeholder, the
                    // single parameter list built below serves both statements. With ShiftId = 7,
                    // every column of the row whose key is 7 is rewritten, and nothing changes if
                    // no such row exists.
                    sb.Append(" UPDATE SHIFTS SET ShiftCode=?,InTime=?,OutTime=?, ");
                    sb.Append(" NShiftCutOff=?, InCutOffTime=?, OutCutOffTime=?, ");
                    sb.Append(" InCutOffTime_Out=?, OutCutOffTime_In=?, ");
                    sb.Append(" nightshift=?, ");
                    sb.Append(" MinOTHrs=?,OTType=?,IncludeinOT=?,TotalHrs=?,HalfHrs=?, ");
                    sb.Append(" MinInOTHrs=?,MinOutOTHrs=?,PassWord=?,Swapping=?,LateMark=?, ");
                    sb.Append(" LateMarkNo=?,DayAbsentNo=?,LateMarkCal=?,MinAsLatemark=?, ");
                    sb.Append(" GraceLateMarkNo=?,DayWork=?,BetweenWOPH=?,DayWorkCal=?, ");
                    sb.Append(" ShowMemoTimeOnly=?,OverTime=?,DayOT=?,OtApprov=?, ");
                    sb.Append(" OtRoundOff=?,InOtApprov=?,OutOtApprov=?,WeeklyOffHrsOT=?, ");
                    sb.Append(" LateOT=?,LateAllowHrs=?,DayLate=?,SubSeqLatemark=?, ");
                    sb.Append(" WorkHrsAsOT=?,IsWeeklyOff=?,MaxOTHrs=?, ");
                    sb.Append(" IsLateCutOffTime=?,ShiftEmail=?, ");
                    sb.Append(" IsLateCutOffOutTime=?,Remark=?,ISOtToCO=?,OtCoFrom=?,OtCoTo=?, ");
                    sb.Append(" TeaBreakTime=?,LunchBreakTime=?,DinnerBreakTime=?, ");
                    sb.Append(" HalfdayLatemark=?, ");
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
                    sb.Append(" , FulldayLatemark = ?, CoEnchReduceHrs_CU=?, CoEnchConsiderLateHrs_CU=?, WaveOffCOHours_CU=? ");
                    sb.Append(" , RestrictHalfDayLeave = ?, IsAvlShiftChange=?, DoNotRmvSwipeForLeaveTypes=? ");
                    sb.Append(" , IsPunchesThoughUtiliy=? ");
                    sb.Append(" Where ShiftId=? ");
                }

                // Both branches leave the finished statement in sb. The text is copied onto the
                // command so it can be passed on together with the parameter collection.
                mCmd1.CommandText = sb.ToString();
                // Clearing first keeps parameters from any earlier use of the command out of the
                // positional list, where they would shift every value against its placeholder.
                mCmd1.Parameters.Clear();
                // The @ names are only used further down to look parameters up when setting
                // values; the order of these Add calls decides which placeholder each value fills.
                mCmd1.Parameters.Add("@ShiftCode", OleDbType.VarChar);
                // The seven time parameters take their OleDb type from BraneBex.OleDbDateTime
                // instead of a fixed OleDbType, so that one helper decides the type for all of
                // them.
                mCmd1.Parameters.Add("@InTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@OutTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@NShiftCutOff", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@InCutOffTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@OutCutOffTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@InCutOffTime_Out", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@OutCutOffTime_In", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@nightshift", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MinOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@OTType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IncludeinOT", OleDbType.VarChar);
                mCmd1.Parameters.Add("@TotalHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@HalfHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@MinInOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@MinOutOTHrs", OleDbType.Double);
                // Each parameter's OleDbType fixes how its field value is sent: TinyInt here and
                // for the other small settings, Double for fields such as MinOTHrs and TotalHrs,
                // and VarChar for text such as Remark. A field value that cannot convert to its
                // declared type fails when the statement runs and ends up in the catch blocks.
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
                mCmd1.Parameters.Add("@IsWeeklyOff", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@MaxOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@IsLateCutOffTime", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShiftEmail", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsLateCutOffOutTime", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ISOtToCO", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@OtCoFrom", OleDbType.Double);
                mCmd1.Parameters.Add("@OtCoTo", OleDbType.Double);
                mCmd1.Parameters.Add("@TeaBreakTime", OleDbType.Double);
                mCmd1.Parameters.Add("@LunchBreakTime", OleDbType.Double);
                mCmd1.Parameters.Add("@DinnerBreakTime", OleDbType.Double);
                mCmd1.Parameters.Add("@HalfdayLatemark", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ReduceLunchHr", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ConvertWOPtoCo", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ConvertPHPtoCo", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@RemoveSwipeOndayOfApp", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@CalcCompensation", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@CalcLateMarkABS", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@DailyIntimeGraceForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthIntimeGraceForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthIntimeGraceInstForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@DailyOuttimeGraceForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthOuttimeGraceForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthOuttimeGraceInstForLMark", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthlyGraceTimeDayWork", OleDbType.Double);
                mCmd1.Parameters.Add("@MnthGraceInstanceDayWork", OleDbType.Double);
                mCmd1.Parameters.Add("@DailyGraceTimeDayWork", OleDbType.Double);
                mCmd1.Parameters.Add("@RemoveLateHrinTotHrDayWork", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@RemoveEarlyHrinTotHrDayWork", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@RoundOffDailyOT", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@CalcAutoCO_plus", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@MinDailyOTMinutes", OleDbType.Double);
                mCmd1.Parameters.Add("@DayCoCredit", OleDbType.Double);
                mCmd1.Parameters.Add("@OTminutesForCo", OleDbType.Double);
                mCmd1.Parameters.Add("@co_CfVariable", OleDbType.VarChar);
                mCmd1.Parameters.Add("@OTApprovalReq", OleDbType.TinyInt);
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
                mCmd1.Parameters.Add("@CoEnchReduceHrs_CU", OleDbType.Double);
                mCmd1.Parameters.Add("@CoEnchConsiderLateHrs_CU", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WaveOffCOHours_CU", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RestrictHalfDayLeave", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@IsAvlShiftChange", OleDbType.TinyInt);
                // These twelve parameters can receive DBNull.Value below when their source field
                // is null, so they are marked nullable before any value is set.
                mCmd1.Parameters["@InCutOffTime"].IsNullable = true;
                mCmd1.Parameters["@OutCutOffTime"].IsNullable = true;
                mCmd1.Parameters["@InCutOffTime_Out"].IsNullable = true;
                mCmd1.Parameters["@OutCutOffTime_In"].IsNullable = true;
                mCmd1.Parameters["@AllowGrade"].IsNullable = true;
                mCmd1.Parameters["@AllowBranch"].IsNullable = true;
                mCmd1.Parameters["@AllowDept"].IsNullable = true;
                mCmd1.Parameters["@AllowGroup"].IsNullable = true;
                mCmd1.Parameters["@AllowUnit"].IsNullable = true;
                mCmd1.Parameters["@AllowCategory"].IsNullable = true;
                mCmd1.Parameters["@AllowDivision"].IsNullable = true;
                mCmd1.Parameters["@AllowDesig"].IsNullable = true;
                // These two are added after the nullable settings but still before @ShiftId. That
                // matches their place as the two columns just before ShiftId in both statements,
                // so a new column has to be added in this spot too, not at the very end.
                mCmd1.Parameters.Add("@DoNotRmvSwipeForLeaveTypes", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsPunchesThoughUtiliy", OleDbType.TinyInt);
                // @ShiftId must stay the last parameter, because it is the last INSERT column and
                // the WHERE key of the UPDATE.
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);

                // ShiftCode is bound as it is held; there is no null check here as there is for
                // the cut-off times.
                mCmd1.Parameters["@ShiftCode"].Value = ShiftCode;

                // Only the seven time parameters depend on the database type. Everything after the
                // switch is bound the same way for every type.
                switch (BraneBex.GDatabaseType)
                {
                    // SQL Server, Access and MySQL receive InTime, OutTime and NShiftCutOff
                    // exactly as held, date part included.
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            mCmd1.Parameters["@InTime"].Value = InTime;
                            mCmd1.Parameters["@OutTime"].Value = OutTime;
                            mCmd1.Parameters["@NShiftCutOff"].Value = NShiftCutOff;
                            // A null cut-off time is sent as DBNull.Value, so the column is stored
                            // empty; otherwise the value goes through Convert.ToDateTime before
                            // binding. The same test repeats for each of the four cut-off fields.
                            if (InCutOffTime != null)
                            {
                                mCmd1.Parameters["@InCutOffTime"].Value = Convert.ToDateTime(InCutOffTime);
                            }
                            else
                            {
                                mCmd1.Parameters["@InCutOffTime"].Value = DBNull.Value;
                            }

                            if (OutCutOffTime != null)
                            {
                                mCmd1.Parameters["@OutCutOffTime"].Value = Convert.ToDateTime(OutCutOffTime);
                            }
                            else
                            {
                                mCmd1.Parameters["@OutCutOffTime"].Value = DBNull.Value;
                            }
                            if (InCutOffTime_Out != null)
                            {
                                mCmd1.Parameters["@InCutOffTime_Out"].Value = Convert.ToDateTime(InCutOffTime_Out);
                            }
                            else
                            {
                                mCmd1.Parameters["@InCutOffTime_Out"].Value = DBNull.Value;
                            }
                            if (OutCutOffTime_In != null)
                            {
                                mCmd1.Parameters["@OutCutOffTime_In"].Value = Convert.ToDateTime(OutCutOffTime_In);
                            }
                            else
                            {
                                mCmd1.Parameters["@OutCutOffTime_In"].Value = DBNull.Value;
                            }
                            break;
                        }
                    // For Oracle, the three required times are rebuilt on a fixed base date so
                    // that only the hour, minute and second are stored.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        {
                            // Example: an InTime of 09:30:15.500 on any date becomes 1899-12-30
                            // 09:30:15, so the date and the milliseconds are dropped. dt1 and dt2
                            // do the same for OutTime and NShiftCutOff, and the result is the same
                            // whatever date the fields carried.
                            DateTime dt = new DateTime(1899, 12, 30, InTime.Hour, InTime.Minute, InTime.Second);
                            DateTime dt1 = new DateTime(1899, 12, 30, OutTime.Hour, OutTime.Minute, OutTime.Second);
                            DateTime dt2 = new DateTime(1899, 12, 30, NShiftCutOff.Hour, NShiftCutOff.Minute, NShiftCutOff.Second);
                            mCmd1.Parameters["@InTime"].Value = dt;
                            mCmd1.Parameters["@OutTime"].Value = dt1;
                            mCmd1.Parameters["@NShiftCutOff"].Value = dt2;
                            // The optional cut-off times are bound as in the other branch: null
                            // becomes DBNull.Value, and any other value goes through
                            // Convert.ToDateTime without being moved onto the base date.
                            if (InCutOffTime != null)
                            {
                                mCmd1.Parameters["@InCutOffTime"].Value = Convert.ToDateTime(InCutOffTime);
                            }
                            else
                            {
                                mCmd1.Parameters["@InCutOffTime"].Value = DBNull.Value;
                            }

                            if (OutCutOffTime != null)
                            {
                                mCmd1.Parameters["@OutCutOffTime"].Value = Convert.ToDateTime(OutCutOffTime);
                            }
                            else
                            {
                                mCmd1.Parameters["@OutCutOffTime"].Value = DBNull.Value;
                            }
                            if (InCutOffTime_Out != null)
                            {
                                mCmd1.Parameters["@InCutOffTime_Out"].Value = Convert.ToDateTime(InCutOffTime_Out);
                            }
                            else
                            {
                                mCmd1.Parameters["@InCutOffTime_Out"].Value = DBNull.Value;
                            }
                            if (OutCutOffTime_In != null)
                            {
                                mCmd1.Parameters["@OutCutOffTime_In"].Value = Convert.ToDateTime(OutCutOffTime_In);
                            }
                            else
                            {
                                mCmd1.Parameters["@OutCutOffTime_In"].Value = DBNull.Value;
                            }

                            break;
                        }


                }

                // From here each value is set by looking its parameter up by name, so the order of
                // these assignments does not matter; the positional order was already fixed by the
                // Add calls.
                mCmd1.Parameters["@nightshift"].Value = nightshift;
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
                mCmd1.Parameters["@IsWeeklyOff"].Value = IsWeeklyOff;
                mCmd1.Parameters["@MaxOTHrs"].Value = MaxOTHrs;
                mCmd1.Parameters["@IsLateCutOffTime"].Value = IsLateCutOffTime;
                mCmd1.Parameters["@ShiftEmail"].Value = ShiftEmail;
                mCmd1.Parameters["@IsLateCutOffOutTime"].Value = IsLateCutOffOutTime;
                mCmd1.Parameters["@Remark"].Value = Remark;
                // ISOtToCO, OtCoFrom and OtCoTo are each tested for null, and a null is replaced
                // by DBNull.Value so the column is written as NULL.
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

                mCmd1.Parameters["@TeaBreakTime"].Value = TeaBreakTime;
                mCmd1.Parameters["@LunchBreakTime"].Value = LunchBreakTime;
                mCmd1.Parameters["@DinnerBreakTime"].Value = DinnerBreakTime;
                mCmd1.Parameters["@HalfdayLatemark"].Value = HalfdayLatemark;
                mCmd1.Parameters["@ReduceLunchHr"].Value = ReduceLunchHr;
                mCmd1.Parameters["@ConvertWOPtoCo"].Value = ConvertWOPtoCo;
                mCmd1.Parameters["@ConvertPHPtoCo"].Value = ConvertPHPtoCo;
                mCmd1.Parameters["@RemoveSwipeOndayOfApp"].Value = RemoveSwipeOndayOfApp;
                mCmd1.Parameters["@CalcCompensation"].Value = CalcCompensation;
                mCmd1.Parameters["@CalcLateMarkABS"].Value = CalcLateMarkABS;
                mCmd1.Parameters["@DailyIntimeGraceForLMark"].Value = DailyIntimeGraceForLMark;
                mCmd1.Parameters["@MnthIntimeGraceForLMark"].Value = MnthIntimeGraceForLMark;
                mCmd1.Parameters["@MnthIntimeGraceInstForLMark"].Value = MnthIntimeGraceInstForLMark;
                mCmd1.Parameters["@DailyOuttimeGraceForLMark"].Value = DailyOuttimeGraceForLMark;
                mCmd1.Parameters["@MnthOuttimeGraceForLMark"].Value = MnthOuttimeGraceForLMark;
                mCmd1.Parameters["@MnthOuttimeGraceInstForLMark"].Value = MnthOuttimeGraceInstForLMark;
                mCmd1.Parameters["@MnthlyGraceTimeDayWork"].Value = MnthlyGraceTimeDayWork;
                mCmd1.Parameters["@MnthGraceInstanceDayWork"].Value = MnthGraceInstanceDayWork;
                mCmd1.Parameters["@DailyGraceTimeDayWork"].Value = DailyGraceTimeDayWork;
                mCmd1.Parameters["@RemoveLateHrinTotHrDayWork"].Value = RemoveLateHrinTotHrDayWork;
                mCmd1.Parameters["@RemoveEarlyHrinTotHrDayWork"].Value = RemoveEarlyHrinTotHrDayWork;
                mCmd1.Parameters["@RoundOffDailyOT"].Value = RoundOffDailyOT;
                mCmd1.Parameters["@CalcAutoCO_plus"].Value = CalcAutoCO_plus;
                mCmd1.Parameters["@MinDailyOTMinutes"].Value = MinDailyOTMinutes;
                mCmd1.Parameters["@DayCoCredit"].Value = DayCoCredit;
                mCmd1.Parameters["@OTminutesForCo"].Value = OTminutesForCo;
                mCmd1.Parameters["@co_CfVariable"].Value = co_CfVariable;
                mCmd1.Parameters["@OTApprovalReq"].Value = OTApprovalReq;
                // The Allow values are read from the mAllow fields. A null field stores NULL in
                // the matching column, which is what these parameters were marked nullable for.
                if (mAllowGrade != null)
                    mCmd1.Parameters["@AllowGrade"].Value = mAllowGrade; else mCmd1.Parameters["@AllowGrade"].Value = DBNull.Value;
                if (mAllowBranch != null)
                    mCmd1.Parameters["@AllowBranch"].Value = mAllowBranch; else mCmd1.Parameters["@AllowBranch"].Value = DBNull.Value;
                if (mAllowDept != null)
                    mCmd1.Parameters["@AllowDept"].Value = mAllowDept; else mCmd1.Parameters["@AllowDept"].Value = DBNull.Value;
                if (mAllowGroup != null)
                    mCmd1.Parameters["@AllowGroup"].Value = mAllowGroup; else mCmd1.Parameters["@AllowGroup"].Value = DBNull.Value;
                if (mAllowUnit != null)
                    mCmd1.Parameters["@AllowUnit"].Value = mAllowUnit; else mCmd1.Parameters["@AllowUnit"].Value = DBNull.Value;
                if (mAllowCategory != null)
                    mCmd1.Parameters["@AllowCategory"].Value = mAllowCategory; else mCmd1.Parameters["@AllowCategory"].Value = DBNull.Value;
                if (mAllowDivision != null)
                    mCmd1.Parameters["@AllowDivision"].Value = mAllowDivision; else mCmd1.Parameters["@AllowDivision"].Value = DBNull.Value;
                if (mAllowDesig != null)
                    mCmd1.Parameters["@AllowDesig"].Value = mAllowDesig; else mCmd1.Parameters["@AllowDesig"].Value = DBNull.Value;
                mCmd1.Parameters["@CutOffRollOverTime"].Value = CutOffRollOverTime;
                mCmd1.Parameters["@isNotWorkShift"].Value = isNotWorkShift;
                mCmd1.Parameters["@ForAutoShift"].Value = ForAutoShift;
                mCmd1.Parameters["@FulldayLatemark"].Value = FulldayLatemark;
                mCmd1.Parameters["@CoEnchReduceHrs_CU"].Value = CoEnchReduceHrs_CU;
                mCmd1.Parameters["@CoEnchConsiderLateHrs_CU"].Value = CoEnchConsiderLateHrs_CU;
                mCmd1.Parameters["@WaveOffCOHours_CU"].Value = WaveOffCOHours_CU;
                mCmd1.Parameters["@RestrictHalfDayLeave"].Value = RestrictHalfDayLeave;
                mCmd1.Parameters["@IsAvlShiftChange"].Value = IsAvlShiftChange;
                mCmd1.Parameters["@DoNotRmvSwipeForLeaveTypes"].Value = DoNotRmvSwipeForLeaveTypes;
                mCmd1.Parameters["@IsPunchesThoughUtiliy"].Value = IsPunchesThoughUtiliy;
                // Bound last. On the INSERT path this is the value just taken from GetMaxID; on
                // the UPDATE path it selects which row the WHERE clause changes.
                mCmd1.Parameters["@ShiftId"].Value = ShiftId;



                // The command is not executed here; its text and parameter collection are passed
                // to objDB.ExecNonQuery, and an OleDbException raised by that call lands in the
                // first catch.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (System.Data.OleDb.OleDbException dbErr)
            {
                // The error code is compared as text against this one value, which the code
                // reports as an already existing record. Every other OleDb error gets the general
                // message, and the exception detail is not kept.
                if (dbErr.ErrorCode.ToString() == "-2147217873")
                    ErrMsg = "Cannot Save data, Record already exists.";
                else
                    ErrMsg = "Cannot save data.";
            }
            catch (Exception err)
            {
                // Any exception other than an OleDbException is stored in the ex field and ErrMsg
                // is left as it was, so callers must read ex to detect this case.
                ex = err;
            }
            finally
            {

            }
        }
    }
}
