/*
 * Reads and writes DailyAtten state for one employee and date, and works out processing dates from
 * the Month table. The Month lookup reads the month before the requested one and then the
 * requested one, deriving the day processing resumes from the earlier row. The day-lock setter
 * writes the DayLock column, the two existence checks read it back into this.DayLock, and CallFill
 * copies a whole DailyAtten row into the object's properties, so the lock checks rely on a DayLock
 * already loaded when rechecking is turned off. All methods build SQL in the shared sb builder
 * with positional ? parameters and report failures through the ex field and their return value
 * rather than by throwing.
 */
using Microsoft.VisualBasic;
using PelriZa.Interface;
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        /// <summary>
        /// Writes DTFrom and ProcessDT values from Month into the ref arguments, first for the
        /// month before mMonth/mYear and then for that month itself; mMonth and mYear change only
        /// locally. Exceptions are stored in ex and the ref values keep whatever was set before the
        /// failure.
        /// </summary>
        public void GetProcessMonthDateForMonthlySummary(int mMonth, int mYear, ref DateTime mProcessFromDt, ref DateTime mFromDt, ref DateTime mToDt)
        {
            DbDataReader rd = null; // To read data from Data Base...
            try
            {
                // ==========Getting ProcessMonthDate for MonthlySummaryReport... for main searching Month
                int FMonth = mMonth;
                int FYear = mYear;

                BraneBex.GetCommand(ref mCmd1);
                for (int i = 0; i <= 1; i++)
                {
                    sb = new StringBuilder();
                    // Skips the second lookup when the first pass found no previous-month row and
                    // the caller passed no start date; a caller-supplied mProcessFromDt lets the
                    // second pass run even without a previous row.
                    if ((mProcessFromDt == default(DateTime)) && i > 0)
                        break;

                    sb.Append(" SELECT ProcessDT,DTFrom FROM Month WHERE year=? AND mnth=? ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@year", OleDbType.Integer);
                    mCmd1.Parameters.Add("@mnth", OleDbType.Integer);

                    if (i == 0)
                    {
                        // Pass 0 steps back one month, wrapping January to December of the year
                        // before, so month 1 looks up month 12 of the prior year and month 3 looks
                        // up month 2.
                        if (mMonth == 1)
                        {
                            mMonth = 12; mYear -= 1;
                        }
                        else
                        {
                            mMonth -= 1;
                        }
                    }
                    else
                    {
                        mMonth = FMonth;
                        mYear = FYear;
                    }

                    mCmd1.Parameters["@year"].Value = mYear;
                    mCmd1.Parameters["@mnth"].Value = mMonth;
                    mCmd1.CommandText = sb.ToString();
                 rd =    objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    if (rd.HasRows == true)
                    {
                        rd.Read();
                        // Only the first row found sets mProcessFromDt, to the day after
                        // ProcessDT: if the previous month was processed up to day 25, processing
                        // resumes on day 26. mFromDt and mToDt take each found row in turn, so the
                        // requested month's row, when present, replaces the previous month's
                        // values.
                        if (mProcessFromDt == default(DateTime))
                            mProcessFromDt = Convert.ToDateTime(rd["ProcessDT"]).AddDays(1);
                        mFromDt = Convert.ToDateTime(rd["DTFrom"]);
                        mToDt = Convert.ToDateTime(rd["ProcessDT"]);
                    }
                    rd.Close();
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                // Closing in finally releases the reader when an exception interrupts either pass;
                // the IsClosed check avoids closing it twice.
                if (rd != null)
                    if (!rd.IsClosed)
                        rd.Close();
            }
        }






        /// <summary>
        /// This Method is to set day lock flag for some record...
        /// </summary>
        public bool SetDailyAttenDayLock(int lEmpCode, DateTime lDate, int lDayLock)
        {
            try
            {
                // An employee code of 0 returns false without touching the database; otherwise the
                // update reports true once it runs, whether or not a row matched, and a failure
                // stores the exception in ex.
                if (lEmpCode == 0)
                    return false;

                sb = new StringBuilder();
                sb.Append("UPDATE DailyAtten SET DayLock = ? ");
                // Dt is compared for equality, so lDate must carry the same time of day as the
                // stored value for the row to match.
                sb.Append(" WHERE emp_code = ? AND Dt = ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters must follow the order of the ? marks: lock value, employee code,
                // date.
                mCmd1.Parameters.Add("@DayLock", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                mCmd1.Parameters["@DayLock"].Value = lDayLock;
                mCmd1.Parameters["@emp_code"].Value = lEmpCode;
                mCmd1.Parameters["@Dt"].Value = lDate;

              
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
            finally
            {

            }
        }







        /// <summary>
        /// This method is to check if daily atten has record or not...
        /// </summary>
        public bool IsRecordExistsInDailyAtten(int pEmpCode, DateTime pDt, ref OleDbCommand mCmd1, bool pDoReCheckDayLockfrmDB = true)
        {
            // The mCmd1 argument hides the class field of the same name, and it serves only to
            // carry text and parameters to objDB.ExecReader; its earlier parameters and text are
            // replaced. Returns true when a row exists for the employee and date.
            DbDataReader rd = null; // To read data from Data Base...
            bool MRet = false;

            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, DayLock from DailyAtten where emp_code=? and Dt=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pDt", OleDbType.Date).Value = pDt;
                mCmd1.CommandText = sb.ToString();

               rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rd.HasRows == true)
                {
                    rd.Read();
                    // With rechecking on, a non-null DayLock refreshes this.DayLock; when it is
                    // off, or the column is null, the property keeps whatever an earlier call such
                    // as CallFill left in it.
                    if (pDoReCheckDayLockfrmDB)
                    {
                        if (rd["DayLock"] != System.DBNull.Value)
                            this.DayLock = Convert.ToInt32(rd["DayLock"]);
                    }
                    MRet = true;
                }
                rd.Close();

                // An exception after a row was found returns the true already in MRet; before that
                // it returns false, and either way the exception is kept in ex.
                return MRet;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return MRet;
            }
            finally
            {
                if (rd != null)
                    if (!rd.IsClosed)
                        rd.Close();
            }
        }





        /// <summary>
        /// This method is to check if daily atten has record or not at time of import from other database tables...
        /// If record exists then also it will check for day lock for that employee for that particular date... this day lock would come by select query
        /// </summary>
        /// <returns>true only if the record exists and the day is locked</returns>
        public bool IsRecordExistsInDailyAttenForImport(int pEmpCode, DateTime pDt, bool pDoReCheckDayLockfrmDB = true)
        {
            // Same lookup as IsRecordExistsInDailyAtten but on the class's own mCmd1, fetched
            // before the try so a GetCommand failure reaches the caller.
            DbDataReader rd = null; // To read data from Data Base...
            bool MRet = false;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, DayLock from DailyAtten where emp_code=? and Dt=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pDt", OleDbType.Date).Value = pDt;
                mCmd1.CommandText = sb.ToString();

               rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (rd.HasRows == true)
                {
                    rd.Read();
                    if (pDoReCheckDayLockfrmDB)
                    {
                        if (rd["DayLock"] != System.DBNull.Value)
                            this.DayLock = Convert.ToInt32(rd["DayLock"]);
                    }

                    // The test reads this.DayLock rather than the row, so with rechecking off or a
                    // null column the answer comes from the value loaded earlier; a missing row
                    // leaves MRet false whatever DayLock holds.
                    if (this.DayLock == 1)
                    {
                        MRet = true;
                    }
                    else
                        MRet = false;
                }
                rd.Close();
                return MRet;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return MRet;
            }
            finally
            {
                if (rd != null)
                    if (!rd.IsClosed)
                        rd.Close();
            }
        }


        /// <summary>
        /// This method is to fill object in employee wise by passing emp_code...
        /// </summary>
        /// <returns>1 as Found, 0 as Not Found and -1 if any Error...</returns>
        public int CallFill(int pEmpCode, DateTime pDt)
        {
            // Copies one DailyAtten row for the employee and date into this object's properties;
            // when no row exists it returns 0 and no property changes.
            DbDataReader rd = null; // To read data from Data Base...
            int MRet = 0;

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" Select ShiftId, ShiftInTime");
                sb.Append(", ShiftOutTime, InTime, OutTime, TotHrs");
                sb.Append(", LateHrs, EarlyHrs, ExtraHrs, OtHrs");
                sb.Append(", DAType1, DailyAtten.Portion, DAType2, Remarks");
                sb.Append(", VehicleID, LateMark, gr_code, br_code");
                sb.Append(", dept, CardPunch, InTimeApprov, OutTimeApprov");
                sb.Append(", InOTApprov, OutOTApprov, nOtHrs, UploadId");
                sb.Append(", UDAType1, UDAType2, IsTransferred, Co_plus_credit");
                sb.Append(", LM_ABS, ActOTHrs, EffectiveHrs, mnth_year");
                sb.Append(", BusRouteId, EffectiveHrsOT, EffectiveHrsShift, CompMinHrs");
                sb.Append(", LatemarkIn, LatemarkOut, DayLock, InLateMark");
                sb.Append(", OutLateMark,srno  ");
                sb.Append(",IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP");
                sb.Append(",CutOffRollOverTime, OldDaType1, OldDaType2 ");
                sb.Append(",AT1,AT2,AT3,AT4,AT5,AT6,AT7,AT8,AT9,AT10");
                sb.Append(",AF1,AF2,AF3,AF4,AF5,AF6,AF7,AF8,AF9,AF10 ");
                sb.Append(" ,BodyTemp ");
                sb.Append(" from DailyAtten ");
                sb.Append(" where emp_code = ? and  Dt = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = pDt;
                rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (rd.HasRows == true)
                {
                    MRet = 1;
                    rd.Read();
                    // Columns checked against DBNull keep their previous value when null, so an
                    // instance reused for another row can carry over ShiftId, shift and punch
                    // times, UploadId, mnth_year, BusRouteId, DayLock and the late-mark fields.
                    if (rd["ShiftId"] != System.DBNull.Value)
                        this.ShiftId = Convert.ToInt32(rd["ShiftId"]);
                    if (rd["ShiftInTime"] != System.DBNull.Value)
                        this.ShiftInTime = Convert.ToDateTime(rd["ShiftInTime"]);
                    if (rd["ShiftOutTime"] != System.DBNull.Value)
                        this.ShiftOutTime = Convert.ToDateTime(rd["ShiftOutTime"]);
                    if (rd["InTime"] != System.DBNull.Value)
                        this.InTime = Convert.ToDateTime(rd["InTime"]);
                    if (rd["OutTime"] != System.DBNull.Value)
                        this.OutTime = Convert.ToDateTime(rd["OutTime"]);

                    // Appending an empty string turns DBNull into an empty string and Val turns
                    // that into 0, so a null TotHrs, or any other column read this way, becomes 0
                    // instead of keeping the old value.
                    this.TotHrs = Convert.ToDecimal(Conversion.Val(rd["TotHrs"] + ""));
                    this.LateHrs = Convert.ToDecimal(Conversion.Val(rd["LateHrs"] + ""));
                    this.EarlyHrs = Convert.ToDecimal(Conversion.Val(rd["EarlyHrs"] + ""));
                    this.ExtraHrs = Convert.ToDecimal(Conversion.Val(rd["ExtraHrs"] + ""));
                    this.OtHrs = Convert.ToDecimal(Conversion.Val(rd["OtHrs"] + ""));
                    // String columns get an empty string for null in the same way.
                    this.DAType1 = Convert.ToString(rd["DAType1"] + "");
                    this.Portion = Convert.ToDecimal(Conversion.Val(rd["Portion"] + ""));
                    this.DAType2 = Convert.ToString(rd["DAType2"] + "");
                    this.Remarks = Convert.ToString(rd["Remarks"] + "");
                    // VehicleID, IsTransferred and srno are converted without a null check, so a
                    // null in any of them throws, the method returns -1, and properties assigned
                    // before that point keep their new values.
                    this.VehicleID = Convert.ToInt32(rd["VehicleID"]);
                    this.LateMark = Convert.ToDecimal(Conversion.Val(rd["LateMark"] + ""));
                    this.gr_code = Convert.ToString(rd["gr_code"] + "");
                    this.br_code = Convert.ToString(rd["br_code"] + "");
                    this.dept = Convert.ToString(rd["dept"] + "");
                    this.CardPunch = Convert.ToDecimal(Conversion.Val(rd["CardPunch"] + ""));
                    this.InTimeApprov = Convert.ToString(rd["InTimeApprov"] + "");
                    this.OutTimeApprov = Convert.ToString(rd["OutTimeApprov"] + "");
                    this.InOTApprov = Convert.ToString(rd["InOTApprov"] + "");
                    this.OutOTApprov = Convert.ToString(rd["OutOTApprov"] + "");
                    this.nOtHrs = Convert.ToDecimal(Conversion.Val(rd["nOtHrs"] + ""));
                    if (rd["UploadId"] != System.DBNull.Value)
                        this.UploadId = Convert.ToInt32(rd["UploadId"]);
                    this.UDAType1 = Convert.ToString(rd["UDAType1"] + "");
                    this.UDAType2 = Convert.ToString(rd["UDAType2"] + "");
                    this.IsTransferred = Convert.ToInt32(rd["IsTransferred"]);
                    this.Co_plus_credit = Convert.ToDecimal(Conversion.Val(rd["Co_plus_credit"] + ""));
                    this.LM_ABS = Convert.ToDecimal(Conversion.Val(rd["LM_ABS"] + ""));
                    this.ActOTHrs = Convert.ToDecimal(Conversion.Val(rd["ActOTHrs"] + ""));
                    this.EffectiveHrs = Convert.ToDecimal(Conversion.Val(rd["EffectiveHrs"] + ""));
                    if (rd["mnth_year"] != System.DBNull.Value)
                        this.mnth_year = Convert.ToInt32(rd["mnth_year"]);
                    if (rd["BusRouteId"] != System.DBNull.Value)
                        this.BusRouteId = Convert.ToInt32(rd["BusRouteId"]);
                    this.EffectiveHrsOT = Convert.ToDecimal(Conversion.Val(rd["EffectiveHrsOT"] + ""));
                    this.EffectiveHrsShift = Convert.ToDecimal(Conversion.Val(rd["EffectiveHrsShift"] + ""));
                    this.CompMinHrs = Convert.ToDecimal(Conversion.Val(rd["CompMinHrs"] + ""));
                    this.LatemarkIn = Convert.ToDecimal(Conversion.Val(rd["LatemarkIn"] + ""));
                    this.LatemarkOut = Convert.ToDecimal(Conversion.Val(rd["LatemarkOut"] + ""));
                    if (rd["DayLock"] != System.DBNull.Value)
                        this.DayLock = Convert.ToInt32(rd["DayLock"]);
                    if (rd["InLateMark"] != System.DBNull.Value)
                        this.InLateMark = Convert.ToDecimal(Conversion.Val(rd["InLateMark"] + ""));
                    if (rd["OutLateMark"] != System.DBNull.Value)
                        this.OutLateMark = Convert.ToDecimal(Conversion.Val(rd["OutLateMark"] + ""));

                    this.srno = Convert.ToInt32(rd["srno"]);
                    // The flag columns go through Val and Convert.ToByte, so null gives 0, while a
                    // value outside 0 to 255 throws and the method returns -1.
                    this.IsWO = Convert.ToByte(Conversion.Val(rd["IsWO"] + ""));
                    this.IsPH = Convert.ToByte(Conversion.Val(rd["IsPH"] + ""));
                    this.IsLeave = Convert.ToByte(Conversion.Val(rd["IsLeave"] + ""));
                    this.ISSwipe = Convert.ToByte(Conversion.Val(rd["ISSwipe"] + ""));
                    this.IsFirstHalfDP = Convert.ToByte(Conversion.Val(rd["IsFirstHalfDP"] + ""));
                    this.IsSecondHalfDP = Convert.ToByte(Conversion.Val(rd["IsSecondHalfDP"] + ""));
                    this.CutOffRollOverTime = Convert.ToDecimal(Conversion.Val(rd["CutOffRollOverTime"] + ""));
                    this.OldDaType1 = Convert.ToString(rd["OldDaType1"] + "");
                    this.OldDaType2 = Convert.ToString(rd["OldDaType2"] + "");
                    this.AT1 = Convert.ToDecimal(Conversion.Val(rd["AT1"] + ""));
                    this.AT2 = Convert.ToDecimal(Conversion.Val(rd["AT2"] + ""));
                    this.AT3 = Convert.ToDecimal(Conversion.Val(rd["AT3"] + ""));
                    this.AT4 = Convert.ToDecimal(Conversion.Val(rd["AT4"] + ""));
                    this.AT5 = Convert.ToDecimal(Conversion.Val(rd["AT5"] + ""));
                    this.AT6 = Convert.ToDecimal(Conversion.Val(rd["AT6"] + ""));
                    this.AT7 = Convert.ToDecimal(Conversion.Val(rd["AT7"] + ""));
                    this.AT8 = Convert.ToDecimal(Conversion.Val(rd["AT8"] + ""));
                    this.AT9 = Convert.ToDecimal(Conversion.Val(rd["AT9"] + ""));
                    this.AT10 = Convert.ToDecimal(Conversion.Val(rd["AT10"] + ""));
                    this.AF1 = Convert.ToDecimal(Conversion.Val(rd["AF1"] + ""));
                    this.AF2 = Convert.ToDecimal(Conversion.Val(rd["AF2"] + ""));
                    this.AF3 = Convert.ToDecimal(Conversion.Val(rd["AF3"] + ""));
                    this.AF4 = Convert.ToDecimal(Conversion.Val(rd["AF4"] + ""));
                    this.AF5 = Convert.ToDecimal(Conversion.Val(rd["AF5"] + ""));
                    this.AF6 = Convert.ToDecimal(Conversion.Val(rd["AF6"] + ""));
                    this.AF7 = Convert.ToDecimal(Conversion.Val(rd["AF7"] + ""));
                    this.AF8 = Convert.ToDecimal(Conversion.Val(rd["AF8"] + ""));
                    this.AF9 = Convert.ToDecimal(Conversion.Val(rd["AF9"] + ""));
                    this.AF10 = Convert.ToDecimal(Conversion.Val(rd["AF10"] + ""));

                    this.BodyTemp = Convert.ToDecimal(Conversion.Val(rd["BodyTemp"] + ""));
                    
                    // emp_code and Dt are set last, only after every column converted without
                    // error, so they always name the row the other properties came from.
                    this.emp_code = pEmpCode;
                    this.Dt = pDt;

                }
                rd.Close();
                return MRet;
            }
            catch (Exception ex)
            {
                // Any failure, including a conversion error partway through the row, is kept in ex
                // and reported as -1, distinct from 0 for no row.
                this.ex = ex;
                return -1;
            }
            finally
            {
                if (rd != null)
                    if (!rd.IsClosed)
                        rd.Close();
            }
        }






    }
}
