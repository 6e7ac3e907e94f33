/*
 * Waives small late marks on daily attendance rows for a date range, up to a per-employee grace
 * quota, and also holds helpers for attendance table upkeep. The waiver methods first copy
 * LateMark into AF5 for the whole selection. They then walk each employee's rows with a positive
 * LateMark in date order and check three small shortfalls: late arrival, early leaving and
 * effective-hours loss beyond the lunch allowance. Each shortfall that passes lowers LateMark,
 * sets its own flag column and uses one grace slot. Every method reuses the instance fields mCmd1,
 * sb and objDB, so calls on one instance must not overlap. GetEmpPayColumnData returns a value
 * column followed by emp_code, which is the column layout UpdateDailyattenAFColVal reads.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web;
using PelriZa;
using TorriTix;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using WebConnection;
using SpineEssData;
using static Microsoft.VisualBasic.Conversion;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region "Public Function Section" 
        /// <summary>
        /// Returns true once every selected employee is processed, or false if any step throws.
        /// intNoOfGraceLateMark is the number of waivers allowed per employee, not per row. A
        /// single row can use up to three of them: late, early and effective-hours. With the
        /// default of 0, no row is waived, but the AF5 copy still runs.
        /// </summary>
        public bool GraceLateMarkWaiveOff(string fromDate, string ToDate, string mFilter = "", string strEmpStatus = "", int intNoOfGraceLateMark = 0)
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataTable DtEmp = null;
            DataTable DtRecords = null;
            DataTable dt = null;
            Int32 intTotalAvail = 0;
            Int32 intvalshiftid = 0;
            double dblvalLateHrs = 0;
            double dblvalEarlyHrs = 0;
            double dblLateMarkValue = 0;
            double dblLateTotal = 0;
            double dblEffectiveHrsTotal = 0;
            double dblShiftTotalHrs = 0;
            double dblvalTotalHrs = 0;
            double dblLunchBreakHrsValue = 0;
            TimeSpan tsTotalHourWorked;
            try
            {
                // Copies each row's current LateMark into AF5 for the range before any waiver
                // lowers it, so AF5 keeps the value from before the waiver.
                sb.Append(" Update DailyAtten set AF5 = LateMark ");
                sb.Append(" WHERE dt >= ? AND dt <= ? ");
                // OleDb binds "?" placeholders by position, not by name, so the Add calls must
                // follow the order in which the placeholders appear in the text: from date first,
                // then to date.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = Convert.ToString(fromDate);
                mCmd1.Parameters["@dt1"].Value = Convert.ToString(ToDate);

                // SetEmployeeStatus receives both the command and the builder, so whatever it
                // appends lands after the two date placeholders. mFilter is pasted in as raw SQL
                // after "Where 1=1", so it must be empty or begin with a connector such as " And
                // ...".
                sb.Append(" And emp_code In ( Select emp_code From empinfo Where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref this.mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                sb.Append(" )");
                this.mCmd1.CommandText = sb.ToString();
                // This runs once, for all matching employees, before the per-employee loop. Its
                // effect therefore stays even if a later step throws.
                this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);

                sb.Clear();
                // Builds the employee list from the same status and filter as the AF5 update, so
                // the loop visits the same people whose rows were copied.
                sb.Append(" Select emp_code, emp_name From empinfo Where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref this.mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                this.mCmd1.CommandText = sb.ToString();
                DtEmp = new DataTable();
                DtEmp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // With no matching employees nothing is waived, and the method still returns true
                // after the AF5 copy.
                if (DtEmp.Rows.Count > 0)
                {
                    TimeSpan tsShiftTotalHrs;
                    for (int j = 0; j < DtEmp.Rows.Count; j++)
                    {
                        // Resets the grace counter for each employee, so the quota applies per
                        // person. Example: with a quota of 2, each employee can have at most two
                        // waivers in the range.
                        intTotalAvail = 0;
                        sb.Clear();
                        // The join to shifts supplies the shift id and LunchBreakTime. The
                        // LateMark>0 filter means only rows that already carry a penalty are
                        // visited, and ORDER BY dt makes the quota go to the earliest dates first.
                        sb.Append(" SELECT DailyAtten.emp_code,DailyAtten.ShiftIntime,DailyAtten.ShiftOutTime,DailyAtten.Dt,DailyAtten.shiftid ");
                        sb.Append(" ,DailyAtten.OutTime,DailyAtten.InTime,shifts.nShiftcutoff,Dailyatten.Srno,Shifts.Shiftid ");
                        sb.Append(" ,DailyAtten.LateHrs,DailyAtten.EarlyHrs,DailyAtten.AF7,DailyAtten.AF8,DailyAtten.AF9,DailyAtten.InLateMark ");
                        sb.Append(" ,DailyAtten.OutLateMark, DailyAtten.LateMark,Shifts.Nightshift,Shifts.Intime as Shift_InTime ");
                        sb.Append(" ,Shifts.Outtime as Shift_OutTime,shifts.LunchBreakTime , DailyAtten.TotHrs , DailyAtten.EffectiveHrs");
                        sb.Append(" from	DailyAtten,shifts ");
                        sb.Append(" where	DailyAtten.shiftid=shifts.shiftid and DailyAtten.LateMark>0 ");
                        sb.Append(" AND DailyAtten.emp_code= ? ");
                        sb.Append(" AND DailyAtten.dt >= ? ");
                        sb.Append(" AND DailyAtten.dt<= ? ");
                        sb.Append(" ORDER BY DailyAtten.dt ");
                        this.mCmd1.CommandText = sb.ToString();
                        // Parameters are cleared and rebuilt for each employee, in placeholder
                        // order: emp_code, from date, to date.
                        this.mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DtEmp.Rows[j]["emp_code"]);
                        mCmd1.Parameters["@dt"].Value = Convert.ToString(fromDate);
                        mCmd1.Parameters["@dt1"].Value = Convert.ToString(ToDate);
                        DtRecords = new DataTable();
                        DtRecords = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (DtRecords.Rows.Count > 0)
                        {
                            for (int k = 0; k < DtRecords.Rows.Count; k++)
                            {
                                // Once the quota is used up, later rows for this employee are
                                // skipped entirely. Example: with a quota of 2 and late hours of
                                // 0.05 on three dates, only the first two dates are waived.
                                if (intTotalAvail < intNoOfGraceLateMark)
                                {
                                    intvalshiftid = Convert.ToInt32(DtRecords.Rows[k]["Shiftid"]);
                                    dblvalLateHrs = Val(DtRecords.Rows[k]["LateHrs"]);
                                    tsShiftTotalHrs = TimeDiffTimeFormat(Convert.ToDateTime(DtRecords.Rows[k]["ShiftOutTime"]), Convert.ToDateTime(DtRecords.Rows[k]["ShiftIntime"]));
                                    dblShiftTotalHrs = TimeSpanToDouble(tsShiftTotalHrs, false);
                                    // LunchBreakTime is read raw for each row here and scaled by
                                    // 0.01 further down, so each row starts from its own shift's
                                    // value.
                                    dblLunchBreakHrsValue = Val(DtRecords.Rows[k]["LunchBreakTime"]);
                                    // Only late hours above zero and at most 0.10 qualify. A row
                                    // with 0.12 late hours gets no late waiver, but it can still
                                    // qualify in the early and effective-hours checks below.
                                    if (dblvalLateHrs > 0 && dblvalLateHrs <= 0.10)
                                    {
                                        // CalculateLateMarkOld gets the late value in the second
                                        // argument and zero in the third. A non-positive result
                                        // means no waiver, no update and no grace slot used.
                                        dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, dblvalLateHrs, 0);
                                        if (dblLateMarkValue > 0)
                                        {
                                            sb.Clear();
                                            // The test uses LateMark as fetched, before any update
                                            // to this row. The subtraction happens inside the
                                            // database, so a second waiver on the same row
                                            // subtracts from the already reduced value.
                                            if (Val(DtRecords.Rows[k]["LateMark"]) > 0)
                                            {
                                                sb.Append(" Update DailyAtten set LateMark = LateMark - ?  , AF7 = 1 ");
                                            }
                                            else
                                            {
                                                sb.Append(" Update DailyAtten set LateMark = 0  , AF7 = 1 ");
                                            }
                                            // srno picks out the single attendance row, so only
                                            // that day's record changes.
                                            sb.Append(" WHERE srno = ? ");
                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                            mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                            mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                            mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                            this.mCmd1.CommandText = sb.ToString();
                                            this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                            // The counter rises only after an update is actually
                                            // issued.
                                            intTotalAvail += 1;
                                        }
                                    }

                                    // The quota is checked again because the late step may have
                                    // used the last slot. Example: with a quota of 1, a row waived
                                    // for lateness gets no early waiver.
                                    dblvalEarlyHrs = Val(DtRecords.Rows[k]["EarlyHrs"]);
                                    if (intTotalAvail < intNoOfGraceLateMark)
                                    {
                                        if (dblvalEarlyHrs > 0 && dblvalEarlyHrs <= 0.10)
                                        {
                                            // Early hours go in the third argument with zero late
                                            // hours, so CalculateLateMarkOld works on the leaving
                                            // side. A waiver here sets AF8 instead of AF7.
                                            dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, 0, dblvalEarlyHrs);
                                            if (dblLateMarkValue > 0)
                                            {
                                                sb.Clear();
                                                if (Val(DtRecords.Rows[k]["LateMark"]) > 0)
                                                {
                                                    sb.Append(" Update DailyAtten set LateMark = LateMark - ?  , AF8 = 1 ");
                                                }
                                                else
                                                {
                                                    sb.Append(" Update DailyAtten set LateMark = 0  , AF8 = 1 ");
                                                }
                                                sb.Append(" WHERE srno = ? ");
                                                mCmd1.Parameters.Clear();
                                                mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                                mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                                mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                                this.mCmd1.CommandText = sb.ToString();
                                                this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                                intTotalAvail += 1;
                                            }
                                        }
                                    }

                                    // Resets the per-row total so nothing from the previous date
                                    // carries over.
                                    dblLateTotal = 0;
                                    dblEffectiveHrsTotal = 0;
                                    // Requests the in/out report for this one employee on this one
                                    // date (both dates are the row's dt) and reads m_EffHrsLost
                                    // from its first table.
                                    DataSet DsResult1 = this.DailyInOutReport("", Convert.ToInt32(DtEmp.Rows[j]["emp_code"]), Convert.ToDateTime(DtRecords.Rows[k]["dt"]), Convert.ToDateTime(DtRecords.Rows[k]["dt"]), "", "", "", 0, true, false, false, 0, "", "1", "N", "Y", false, false);
                                    DataTable dtEmpShift = new DataTable();
                                    dtEmpShift = DsResult1.Tables[0];
                                    if (dtEmpShift != null && dtEmpShift.Rows.Count > 0)
                                    {
                                        for (int l = 0; l < dtEmpShift.Rows.Count; l++)
                                        {
                                            // The first report row replaces the total and later
                                            // rows are added to it. AddTime and ConvertToTime do
                                            // the adding in time form rather than as plain
                                            // decimals.
                                            if (l == 0)
                                            {
                                                // Math.Abs counts a negative m_EffHrsLost as a loss
                                                // of the same size.
                                                dblEffectiveHrsTotal = AddTime(ConvertToTime(0), ConvertToTime(Math.Abs(Convert.ToDouble(dtEmpShift.Rows[l]["m_EffHrsLost"]))));
                                            }
                                            else
                                            {
                                                dblEffectiveHrsTotal = AddTime(ConvertToTime(Math.Abs(Convert.ToDouble(dtEmpShift.Rows[l]["m_EffHrsLost"]))), ConvertToTime(dblEffectiveHrsTotal));
                                            }
                                        }
                                    }
                                    if (dtEmpShift != null && dtEmpShift.Rows.Count > 0)
                                    {
                                        // Scales the stored lunch value by one hundredth. Example:
                                        // 30 becomes 0.30, which is then compared with the
                                        // effective-hours total.
                                        dblLunchBreakHrsValue = dblLunchBreakHrsValue * (0.01);
                                        // Only a loss beyond the lunch allowance counts. A total
                                        // equal to or below the allowance leads to no waiver.
                                        if (dblEffectiveHrsTotal > dblLunchBreakHrsValue)
                                        {
                                            // Example: a total of 0.35 with a lunch allowance of
                                            // 0.30 gives a valdiff of 0.05, which passes the 0.10
                                            // check below.
                                            double valdiff = (dblEffectiveHrsTotal - dblLunchBreakHrsValue);
                                            if (intTotalAvail < intNoOfGraceLateMark)
                                            {
                                                if (valdiff > 0 && valdiff <= 0.10)
                                                {
                                                    // The excess is passed as late hours, so it goes
                                                    // through the same calculation as the late-arrival
                                                    // step.
                                                    dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, valdiff, 0);
                                                    if (dblLateMarkValue > 0)
                                                    {
                                                        sb.Clear();
                                                        if (Val(DtRecords.Rows[k]["LateMark"]) > 0)
                                                        {
                                                            // AF9 marks that this row's waiver came from the
                                                            // effective-hours check. AF7 and AF8 mark the late
                                                            // and early checks.
                                                            sb.Append(" Update DailyAtten set LateMark = LateMark - ?  , AF9 = 1 ");
                                                        }
                                                        else
                                                        {
                                                            sb.Append(" Update DailyAtten set LateMark = 0  , AF9 = 1 ");
                                                        }
                                                        sb.Append(" WHERE srno = ? ");
                                                        mCmd1.Parameters.Clear();
                                                        mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                                        mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                                        mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                                        mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                                        this.mCmd1.CommandText = sb.ToString();
                                                        this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                                        intTotalAvail += 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Updates are issued one by one outside any transaction, so rows already changed
                // stay changed if a later step fails.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, from the database or from converting a null column, ends
                // processing and reports false.
                return false;
            }
        }

        /// <summary>
        /// Takes the same inputs and follows the same flow as GraceLateMarkWaiveOff. The
        /// differences are that the new LateMark is computed in memory and clamped at zero, and
        /// that the effective-hours loss comes from CalculateEffectiveHours and GetTimeDiff instead
        /// of the in/out report.
        /// </summary>
        public bool GraceLateMarkWaiveOff_Old(string fromDate, string ToDate, string mFilter = "", string strEmpStatus = "", int intNoOfGraceLateMark = 0)
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataTable DtEmp = null;
            DataTable DtRecords = null;
            DataTable dt = null;
            Int32 intTotalAvail = 0;
            Int32 intvalshiftid = 0;
            double dblvalLateHrs = 0;
            double dblvalEarlyHrs = 0;
            double dblLateMarkValue = 0;
            double dblLateTotal = 0;
            double dblEffectiveHrsTotal = 0;
            double dblShiftTotalHrs = 0;
            double dblvalTotalHrs = 0;
            double dblLunchBreakHrsValue = 0;
            try
            {
                sb.Append(" Update DailyAtten set AF5 = LateMark ");
                sb.Append(" WHERE dt >= ? AND dt <= ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = Convert.ToString(fromDate);
                mCmd1.Parameters["@dt1"].Value = Convert.ToString(ToDate);

                sb.Append(" And emp_code In ( Select emp_code From empinfo Where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref this.mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                sb.Append(" )");
                this.mCmd1.CommandText = sb.ToString();
                this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);

                sb.Clear();
                sb.Append(" Select emp_code, emp_name From empinfo Where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref this.mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                this.mCmd1.CommandText = sb.ToString();
                DtEmp = new DataTable();
                DtEmp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (DtEmp.Rows.Count > 0)
                {
                    TimeSpan tsTotalHrs;
                    TimeSpan tsShiftTotalHrs;
                    for (int j = 0; j < DtEmp.Rows.Count; j++)
                    {
                        intTotalAvail = 0;
                        sb.Clear();
                        sb.Append(" SELECT DailyAtten.emp_code,DailyAtten.ShiftIntime,DailyAtten.ShiftOutTime,DailyAtten.Dt,DailyAtten.shiftid ");
                        sb.Append(" ,DailyAtten.OutTime,DailyAtten.InTime,shifts.nShiftcutoff,Dailyatten.Srno,Shifts.Shiftid ");
                        sb.Append(" ,DailyAtten.LateHrs,DailyAtten.EarlyHrs,DailyAtten.AF7,DailyAtten.AF8,DailyAtten.AF9,DailyAtten.InLateMark ");
                        sb.Append(" ,DailyAtten.OutLateMark, DailyAtten.LateMark,Shifts.Nightshift,Shifts.Intime as Shift_InTime ");
                        sb.Append(" ,Shifts.Outtime as Shift_OutTime,shifts.LunchBreakTime , DailyAtten.TotHrs , DailyAtten.EffectiveHrs");
                        sb.Append(" from	DailyAtten,shifts ");
                        sb.Append(" where	DailyAtten.shiftid=shifts.shiftid and DailyAtten.LateMark>0 ");
                        sb.Append(" AND DailyAtten.emp_code= ? ");
                        sb.Append(" AND DailyAtten.dt >= ? ");
                        sb.Append(" AND DailyAtten.dt<= ? ");
                        sb.Append(" ORDER BY DailyAtten.dt ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(DtEmp.Rows[j]["emp_code"]);
                        mCmd1.Parameters["@dt"].Value = Convert.ToString(fromDate);
                        mCmd1.Parameters["@dt1"].Value = Convert.ToString(ToDate);
                        DtRecords = new DataTable();
                        DtRecords = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                        if (DtRecords.Rows.Count > 0)
                        {
                            for (int k = 0; k < DtRecords.Rows.Count; k++)
                            {
                                if (intTotalAvail < intNoOfGraceLateMark)
                                {
                                    intvalshiftid = Convert.ToInt32(DtRecords.Rows[k]["Shiftid"]);
                                    dblvalLateHrs = Val(DtRecords.Rows[k]["LateHrs"]);
                                    tsShiftTotalHrs = TimeDiffTimeFormat(Convert.ToDateTime(DtRecords.Rows[k]["ShiftOutTime"]), Convert.ToDateTime(DtRecords.Rows[k]["ShiftIntime"]));
                                    dblShiftTotalHrs = TimeSpanToDouble(tsShiftTotalHrs, false);
                                    dblLunchBreakHrsValue = Val(DtRecords.Rows[k]["LunchBreakTime"]);
                                    if (dblvalLateHrs > 0 && dblvalLateHrs <= 0.10)
                                    {
                                        dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, dblvalLateHrs, 0);
                                        if (dblLateMarkValue > 0)
                                        {
                                            // Subtracts the waiver from the current LateMark and
                                            // floors the result at zero. Example: a LateMark of 1
                                            // with a waiver of 0.5 writes 0.5, and a LateMark of
                                            // 0.3 with a waiver of 0.5 writes 0.
                                            dblLateMarkValue = Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue > 0 ? Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue : 0;
                                            sb.Clear();
                                            sb.Append(" Update DailyAtten set LateMark = ?  , AF7 = 1 ");
                                            // Writing the reduced value back into the DataRow
                                            // means the early step reads 0.5, not the original 1,
                                            // when it computes its own subtraction for the same
                                            // row.
                                            DtRecords.Rows[k]["LateMark"] = dblLateMarkValue;
                                            sb.Append(" WHERE srno = ? ");
                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                            mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                            mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                            mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                            this.mCmd1.CommandText = sb.ToString();
                                            this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                            intTotalAvail += 1;
                                        }
                                    }

                                    dblvalEarlyHrs = Val(DtRecords.Rows[k]["EarlyHrs"]);
                                    // The quota check and the 0.10 range are combined into one
                                    // condition here. The outcome is the same as the nested checks
                                    // in the newer method.
                                    if (intTotalAvail < intNoOfGraceLateMark && dblvalEarlyHrs > 0 && dblvalEarlyHrs <= 0.10)
                                    {
                                        dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, 0, dblvalEarlyHrs);
                                        if (dblLateMarkValue > 0)
                                        {
                                            dblLateMarkValue = Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue > 0 ? Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue : 0;
                                            sb.Clear();
                                            sb.Append(" Update DailyAtten set LateMark = ? , AF8 = 1 ");
                                            DtRecords.Rows[k]["LateMark"] = dblLateMarkValue;
                                            sb.Append(" WHERE srno = ? ");
                                            mCmd1.Parameters.Clear();
                                            mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                            mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                            mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                            mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                            this.mCmd1.CommandText = sb.ToString();
                                            this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                            intTotalAvail += 1;
                                        }
                                    }

                                    dblLateTotal = 0;
                                    dblEffectiveHrsTotal = 0;
                                    // Night shifts ("Y") pass no shift times, and day shifts ("N")
                                    // pass the shift in and out times. GetTimeDiff then compares
                                    // the shift length with the worked hours.
                                    if (Convert.ToString(DtRecords.Rows[k]["Nightshift"]) == "Y")
                                    {
                                        tsTotalHrs = CalculateEffectiveHours(Convert.ToInt32(DtEmp.Rows[j]["emp_code"]), Convert.ToDateTime(DtRecords.Rows[k]["dt"]), null, null);
                                        dblvalTotalHrs = TimeSpanToDouble(tsTotalHrs, false);
                                        dblEffectiveHrsTotal = GetTimeDiff(ConvertToTime(dblShiftTotalHrs), ConvertToTime(dblvalTotalHrs));
                                    }
                                    // For any Nightshift value other than "Y" or "N", the total
                                    // stays at zero. The lunch comparison below then fails for any
                                    // non-negative lunch value.
                                    if (Convert.ToString(DtRecords.Rows[k]["Nightshift"]) == "N")
                                    {
                                        tsTotalHrs = CalculateEffectiveHours(Convert.ToInt32(DtEmp.Rows[j]["emp_code"]), Convert.ToDateTime(DtRecords.Rows[k]["dt"]), Convert.ToDateTime(DtRecords.Rows[k]["ShiftIntime"]), Convert.ToDateTime(DtRecords.Rows[k]["ShiftOutTime"]));
                                        dblvalTotalHrs = TimeSpanToDouble(tsTotalHrs, false);
                                        dblEffectiveHrsTotal = GetTimeDiff(ConvertToTime(dblShiftTotalHrs), ConvertToTime(dblvalTotalHrs));
                                    }
                                    dblLunchBreakHrsValue = dblLunchBreakHrsValue * (0.01);
                                    if (dblEffectiveHrsTotal > dblLunchBreakHrsValue)
                                    {
                                        double valdiff = (dblEffectiveHrsTotal - dblLunchBreakHrsValue);
                                        if (intTotalAvail < intNoOfGraceLateMark)
                                        {
                                            if (valdiff > 0 && valdiff <= 0.10)
                                            {
                                                dblLateMarkValue = CalculateLateMarkOld(intvalshiftid, valdiff, 0);
                                                if (dblLateMarkValue > 0)
                                                {
                                                    // The clamped value is not written back to the
                                                    // DataRow, because this is the last step for the
                                                    // row.
                                                    dblLateMarkValue = Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue > 0 ? Val(DtRecords.Rows[k]["LateMark"]) - dblLateMarkValue : 0;
                                                    sb.Clear();
                                                    sb.Append(" Update DailyAtten set LateMark = ? , AF9 = 1 ");
                                                    sb.Append(" WHERE srno = ? ");
                                                    mCmd1.Parameters.Clear();
                                                    mCmd1.Parameters.Add("@LateMark", OleDbType.Double);
                                                    mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                                    mCmd1.Parameters["@LateMark"].Value = dblLateMarkValue;
                                                    mCmd1.Parameters["@srno"].Value = Convert.ToInt32(DtRecords.Rows[k]["srno"]);
                                                    this.mCmd1.CommandText = sb.ToString();
                                                    this.objDB.ExecNonQuery(mCmd1.CommandText, this.mCmd1.Parameters);
                                                    intTotalAvail += 1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Empties DataNo_WebNew and YrSumTemp. On Access it also tries to add indexes on
        /// attendence and DailyAtten. It returns false if the clearing throws or if TableList
        /// reports failure.
        /// </summary>
        public bool ResetTemp()
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            bool bAns = true;
            try
            {
                // PostgreSQL and Access use DELETE and SQL Server uses TRUNCATE. For any other
                // database type the switch matches nothing, and the tables are left as they are.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        //PostgreSQL, PostgreSQLAzure & Access
                        sb.Append(" delete from DataNo_WebNew ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);

                        sb = new System.Text.StringBuilder();
                        sb.Append(" delete from YrSumTemp ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        //SQL
                        sb.Append(" truncate table DataNo_WebNew ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);

                        sb = new System.Text.StringBuilder();
                        sb.Append(" truncate table YrSumTemp ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                        break;
                }
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MsAccess)
                {
                    // A false result from TableList only sets the return value. The index steps
                    // below still run.
                    if (!TableList())
                    {
                        bAns = false;
                    }

                    // Each index gets its own try with an empty catch, so any error, such as the
                    // index already existing, is swallowed and does not stop the remaining
                    // indexes.
                    try
                    {
                        sb = new System.Text.StringBuilder();
                        sb.Append(" create index attendence_InOut on attendence(In_out) ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        sb = new System.Text.StringBuilder();
                        sb.Append(" create index attendence_Swipedt on attendence(Swipedt) ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        sb = new System.Text.StringBuilder();
                        sb.Append(" create index DailyAtten_DaType1 on DailyAtten(DaType1) ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        sb = new System.Text.StringBuilder();
                        sb.Append(" create index DailyAtten_DaType2 on DailyAtten(DaType2) ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reaching this point returns true unless TableList set bAns to false.
                return bAns;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes extra DailyAtten rows so that each emp_code and dt pair keeps exactly one row.
        /// It returns false if any query or delete throws, and rows already deleted stay deleted.
        /// </summary>
        public bool Delete_DuplicateMusterEntries()
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataSet ds = null;
            DataSet ds1 = null;
            try
            {
                // Finds each emp_code and date pair that occurs more than once. Pairs with a
                // single row never reach the delete loop.
                sb.Append(" select emp_code,dt ");
                sb.Append(" from dailyatten ");
                sb.Append(" group by emp_code,dt ");
                sb.Append(" having count(emp_code)>1 ");
                this.mCmd1.CommandText = sb.ToString();
                ds = this.objDB.ExecDataSet(this.mCmd1.CommandText, this.mCmd1.Parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        sb = new System.Text.StringBuilder();
                        // The srno query has no ORDER BY, so the row kept is whichever one the
                        // database returns first.
                        sb.Append(" SELECT srno FROM dailyatten WHERE emp_code = ? AND dt = ? ");
                        this.mCmd1.CommandText = sb.ToString();
                        this.mCmd1.Parameters.Clear();
                        this.mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        this.mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        this.mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(ds.Tables[0].Rows[i]["emp_code"]);
                        this.mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["dt"]);
                        ds1 = this.objDB.ExecDataSet(this.mCmd1.CommandText, this.mCmd1.Parameters);
                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            for (int j = 0; j < ds1.Tables[0].Rows.Count; j++)
                            {
                                // Skips index 0 and deletes the rest. Example: srnos 10, 11 and 12
                                // returned in that order leave 10 and delete 11 and 12.
                                if (j > 0)
                                {
                                    sb = new System.Text.StringBuilder();
                                    sb.Append(" Delete from DailyAtten where srno = ? ");
                                    this.mCmd1.CommandText = sb.ToString();
                                    this.mCmd1.Parameters.Clear();
                                    this.mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    this.mCmd1.Parameters["@SrNo"].Value = Convert.ToInt32(ds1.Tables[0].Rows[j]["srno"]);
                                    this.objDB.ExecNonQuery(this.mCmd1.CommandText, this.mCmd1.Parameters);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the distinct UserMacName values from Attendence, or null if the query throws.
        /// </summary>
        public DataSet GetMachineName()
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataSet ds1 = null;
            try
            {
                sb.Append(" SELECT DISTINCT UserMacName FROM Attendence WHERE (UserMacName <> '' OR UserMacName is not null) ");
                this.mCmd1.CommandText = sb.ToString();
                ds1 = this.objDB.ExecDataSet(this.mCmd1.CommandText, this.mCmd1.Parameters);
                return ds1;
            }
            catch
            {
                return ds1;
            }
        }
        /// <summary>
        /// Lists the names of EmpPay columns that match the pattern 'v%', in table order, as the
        /// first table of the result. Returns null if the query throws.
        /// </summary>
        public DataSet GetEmpPayColumnName()
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataSet ds1 = null;
            try
            {
                sb.Append("select COLUMN_NAME from information_schema.columns where table_name='EmpPay' and column_name like 'v%' order by ORDINAL_POSITION ");
                this.mCmd1.CommandText = sb.ToString();
                ds1 = this.objDB.ExecDataSet(this.mCmd1.CommandText, this.mCmd1.Parameters);
                return ds1;
            }
            catch
            {
                return ds1;
            }
        }
        /// <summary>
        /// Reads the chosen EmpPay columns with emp_code added as the last column, joined to
        /// empinfo. Returns null on failure.
        /// </summary>
        public DataSet GetEmpPayColumnData(string FilterColVal,string FilterCondition)
        {
            BraneBex.GetCommand(ref this.mCmd1);
            sb = new System.Text.StringBuilder();
            DataSet ds1 = null;
            try
            {
                sb.Append("select   ");
                // FilterColVal is pasted into the select list as is. When a single column is
                // given, the result has the value in column 0 and emp_code in column 1, which is
                // the layout UpdateDailyattenAFColVal reads.
                sb.Append(FilterColVal);
                sb.Append(",EmpPay.emp_code FROM EmpPay ");
                sb.Append("inner join empinfo on empinfo.emp_code= EmpPay.emp_code ");
                sb.Append("Where 1=1");
                // FilterCondition follows "Where 1=1" with no space between them, so it must be
                // empty or start with a space and a connector, such as " And ...".
                sb.Append(FilterCondition);
                this.mCmd1.CommandText = sb.ToString();
                ds1 = this.objDB.ExecDataSet(this.mCmd1.CommandText, this.mCmd1.Parameters);
                return ds1;
            }
            catch
            {
                return ds1;
            }
        }
        /// <summary>
        /// Copies per-employee values from dt into the named DailyAtten column for every date from
        /// fDate to tDate inclusive. All updates share one transaction, so either all of them
        /// commit or a failure rolls them all back and returns false.
        /// </summary>
        public bool UpdateDailyattenAFColVal(DataTable dt,DateTime fDate,DateTime tDate, string DailyatentColName)
        {
            // The column name is concatenated into the SQL, so only a plain identifier is
            // accepted. Example: "AF3" passes, while "3AF" or "AF 3" returns false before any
            // database work.
            if (!Regex.IsMatch(DailyatentColName ?? "", @"^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return false;
            }
            try
            {
                BraneBex.GetCommand(ref this.mCmd1);
                // The transaction starts before the loop, and each update goes through ExecTrans
                // so that it joins the transaction.
                objDB.BeginTrans();
                for (int i = 0;i<=dt.Rows.Count-1;i++)
                {
                    // Column 1 is read as the employee code and column 0 as the value, matching
                    // the layout GetEmpPayColumnData returns. EmpCode is an instance field, so it
                    // keeps the last code processed.
                    EmpCode = Convert.ToInt32(dt.Rows[i][1].ToString());
                    string colVal = Convert.ToString(dt.Rows[i][0].ToString());

                    sb = new System.Text.StringBuilder();
                    sb.Append(" UPDATE DailyAtten SET " + DailyatentColName + " = ? ");
                    sb.Append("where DailyAtten.emp_code= ?   ");
                    sb.Append(" and Dt>=? ");
                    sb.Append(" and Dt<=? ");
                    // Parameters are added in placeholder order: value, emp_code, from date, to
                    // date.
                    this.mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@colName", OleDbType.VarChar);
                    mCmd1.Parameters["@colName"].Value = colVal;
                    mCmd1.Parameters.Add("@empCode", OleDbType.VarChar);
                    mCmd1.Parameters["@empCode"].Value = EmpCode;
                    mCmd1.Parameters.Add("@dt", OleDbType.Date);
                    mCmd1.Parameters["@dt"].Value = fDate;
                    mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                    mCmd1.Parameters["@dt1"].Value = tDate;

                    this.mCmd1.CommandText = sb.ToString();
                    this.objDB.ExecTrans(this.mCmd1.CommandText, this.mCmd1.Parameters);
                }
                // An empty dt runs the loop zero times, commits an empty transaction and returns
                // true.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                // Any exception inside the loop, such as a non-numeric code in column 1, rolls
                // back every update made so far in this call.
                objDB.RollbackTrans(true);
                return false;
            }
        }
        #endregion
    }
}
