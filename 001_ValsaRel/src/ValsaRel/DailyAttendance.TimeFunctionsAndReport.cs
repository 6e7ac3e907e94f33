/*
 * Converts punch times and time spans into hours-dot-minutes doubles, where the digits after the
 * point are minutes and not a decimal fraction, and builds the attendance queries behind the
 * employee month, year and daily reports. The private helpers turn DateTime or TimeSpan
 * differences into that form, and ConvertToHrs and ConvertToMinutes convert between it and plain
 * minutes. The query methods reuse the instance fields mCmd1 and sb and reset them on entry, so
 * each call rebuilds its SQL and positional ? parameters from scratch before passing them to
 * objDB. On failure the query methods record the exception in TorriTix.GlobalFunctions and return
 * null instead of throwing.
 */
using Microsoft.VisualBasic;
using PelriZa.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region " Function "

        /// <summary>
        /// Runs the four-parameter form of the punch lookup; the full overload below explains how
        /// the result and CardPunch are produced.
        /// </summary>
        private DateTime ReturnTime(ref OleDbCommand mCmd1, int mEmpCode, DateTime mDate, string in_out1, string in_out2, ref int CardPunch)
        {
            return ReturnTime(ref mCmd1, mEmpCode, mDate, in_out1, in_out2, ref CardPunch, false);
        }

        /// <summary>
        /// Fills the positional parameters of an already prepared command and returns the punch
        /// time it reads. mCmd1 must already hold at least four parameters, or eight when
        /// IsSubQuery is true, in the order of the ? marks in its text, because values are set by
        /// index and none are added here. CardPunch is a running count owned by the caller and
        /// rises by one for each non-null value read, so calls for the in and out punches of one
        /// day can share it.
        /// </summary>
        private DateTime ReturnTime(ref OleDbCommand mCmd1, int mEmpCode, DateTime mDate, string in_out1, string in_out2, ref int CardPunch, bool IsSubQuery)
        {

            DbDataReader objDBDR = null;
            // Stays at DateTime.MinValue when the query returns no rows, and that is the value
            // returned in that case, not midnight of today.
            DateTime mTime = new DateTime();


            try
            {

                mCmd1.Parameters[0].Value = in_out1;
                mCmd1.Parameters[1].Value = in_out2;
                mCmd1.Parameters[2].Value = mDate;
                mCmd1.Parameters[3].Value = mEmpCode;

                // The sub-query form repeats the same four values, in the same order, in the
                // second half of the parameter list for the second set of ? marks.
                if (IsSubQuery == true)
                {
                    mCmd1.Parameters[4].Value = in_out1;
                    mCmd1.Parameters[5].Value = in_out2;
                    mCmd1.Parameters[6].Value = mDate;
                    mCmd1.Parameters[7].Value = mEmpCode;
                }



                objDBDR = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objDBDR.HasRows)
                {
                    // Every row is read and each one overwrites mTime, so with several rows the
                    // last one decides the result while CardPunch counts all the non-null ones.
                    while (objDBDR.Read())
                    {
                        if (objDBDR[0] == DBNull.Value)
                        {
                            // A null punch becomes midnight of the current date, because
                            // Convert.ToDateTime on a time-only string takes today's date, and it
                            // is not counted as a punch.
                            mTime = Convert.ToDateTime("00:00");
                        }
                        else
                        {
                            mTime = Convert.ToDateTime(objDBDR[0]);
                            CardPunch = CardPunch + 1;
                        }
                    }

                }


                objDBDR.Close();

                return Convert.ToDateTime(mTime);
            }
            catch (Exception)
            {
                
                // Any failure, including a missing parameter index, is swallowed and gives the
                // same midnight-of-today value as a null punch; CardPunch keeps whatever count it
                // had reached when the failure happened.
                mTime = Convert.ToDateTime("00:00");
                return Convert.ToDateTime(mTime);
            }
            finally
            {
                // The normal path has already closed the reader, so this check only acts when an
                // exception left it open.
                if (objDBDR != null)
                {
                    if (objDBDR.IsClosed == false)
                    {
                        objDBDR.Close();
                    }
                }
            }


        }

        /// <summary>
        /// Returns toDate minus fromDate in hours-dot-minutes form, with whole days folded into the
        /// hours. For example 1 day 2 hours 5 minutes gives 2 + 24 = 26, then "26.05", so 26.05.
        /// The sign is applied by hand afterwards because the string is built from absolute parts.
        /// </summary>
        private double TimeDiff(DateTime toDate, DateTime fromDate)
        {
            double a;
            TimeSpan tempTime= toDate - fromDate;
            double val = Math.Abs(tempTime.Days*24);
            // Hours and day-hours are added as numbers before the dot is joined on, and
            // Strings.Right pads minutes to two digits, so 7 minutes becomes "07"; "2.7" would be
            // read back by ConvertToMinutes as 70 minutes. Parsing needs the current culture to
            // accept '.' as the decimal separator.
            a = Convert.ToDouble(Math.Abs(tempTime.Hours) + val+"." + Strings.Right("0" + Math.Abs(tempTime.Minutes),2));
            a = Math.Abs(a);
            // All components of a TimeSpan share its sign, so any negative one means the whole
            // span is negative and the figure is negated.
            if(tempTime.Days>=0 && tempTime.Hours>= 0 && tempTime.Minutes >= 0)
            {
            }
            else
            {
                a = a * -1;
            }
            return a;
            
        }

        /// <summary>
        /// Does the same hours-dot-minutes conversion as TimeDiff on a span that is already
        /// computed. With IsAbsolute true a negative span is clamped to 0 and not returned
        /// negative, so -1:30 gives 0 instead of -1.3.
        /// </summary>
        private double TimeSpanToDouble(TimeSpan tempt1, bool IsAbsolute=false)
        {
            double val, a;

            val = Math.Abs(tempt1.Days * 24);

            if(IsAbsolute==true)
            {
                a = Convert.ToDouble(Math.Abs(tempt1.Hours) + val + "." + Strings.Right("0" + Math.Abs(tempt1.Minutes), 2));
                if (tempt1.Days >= 0 && tempt1.Hours >= 0 && tempt1.Minutes >= 0)
                {

                }
                else
                {
                    a = 0;
                }
            }
            else
            {
                a = Convert.ToDouble(Math.Abs(tempt1.Hours) + val + "." + Strings.Right("0" + Math.Abs(tempt1.Minutes), 2));
                a = Math.Abs(a);
                if (tempt1.Days >= 0 && tempt1.Hours >= 0 && tempt1.Minutes >= 0)
                {

                }
                else
                {
                    a = a * -1;
                }
            }

            return a;

        }

        /// <summary>
        /// Returns the raw TimeSpan for callers that need to add or compare spans before converting
        /// them to hours-dot-minutes.
        /// </summary>
        private TimeSpan TimeDiffTimeFormat(DateTime toDate, DateTime fromDate)
        {
            TimeSpan tempTime = toDate - fromDate;
            return tempTime;
        }

        /// <summary>
        /// Returns t1 minus t2 as hours-dot-minutes but reads only Hours and Minutes, so whole days
        /// are left out: 18:30 minus 09:15 gives 9.15, and 09:00 minus 10:30 gives -1.3, meaning
        /// one hour thirty.
        /// </summary>
        private double GetTimeDiff(TimeSpan t1, TimeSpan t2)
        {
            TimeSpan tempTime = t1.Subtract(t2);
            double a = Convert.ToDouble(Math.Abs(tempTime.Hours) + "." + Strings.Right("0" + Math.Abs(tempTime.Minutes), 2));
            if (tempTime.Hours < 0 || tempTime.Minutes < 0) a = a * -1;
            return a;
        }

        /// <summary>
        /// Turns a minute count into hours-dot-minutes: 125 splits into 2 and 5, is built as "2.05"
        /// and returned as 2.05, while 130 gives "2.10", which becomes 2.1. Integer division and %
        /// keep the sign of totalMins, so -125 gives -2 and -5; the string is built from absolute
        /// values and the result is negated to -2.05. Zero skips the work and returns 0.
        /// </summary>
        public double ConvertToHrs(int totalMins)
        {
            String mstr;
            double totHrs = 0;
            try
            {
                int mHH = 0, mMM = 0;
                if (totalMins != 0)
                {
                    mHH = totalMins / 60;
                    mMM = totalMins % 60;
                    // Single-digit minutes get a leading zero, so 5 minutes is .05 and not .5,
                    // which ConvertToMinutes would read as 50 minutes.
                    if (Math.Abs(mMM) < 10)
                        mstr = Convert.ToString(Math.Abs(mHH)) + ".0" + Convert.ToString(Math.Abs(mMM));
                    else
                        mstr = Convert.ToString(Math.Abs(mHH)) + "." + Convert.ToString(Math.Abs(mMM));

                    if (mHH < 0 | mMM < 0)
                    {
                        totHrs = Convert.ToDouble(mstr) * -1;
                    }
                    else
                    {
                        totHrs = Convert.ToDouble(mstr);
                    }

                }
                return totHrs;
            }
            catch (Exception)
            {
                // totHrs is only assigned after a successful parse, so any failure here returns 0.
                return totHrs;
            }


        }

        /// <summary>
        /// Reverses ConvertToHrs by splitting the value's text at the point, taking the whole part
        /// as hours and the first two digits after the point as minutes. For 2.05 the parts are "2"
        /// and "05", giving 120 + 5 = 125; for 2.1 the fraction is padded to "10", giving 130.
        /// Negative input uses absolute hours and is negated at the end, so -2.05 gives -125, and
        /// any failure returns 0.
        /// </summary>
        public double ConvertToMinutes(double mVal)
        {

            //'Can be used for Converting Total Hrs Into Minutes
            int Minutes = 0;
            double totMin;
            try
            {

                string[] mHrsSplit = mVal.ToString().Split('.');

                double Hours = Math.Abs(Conversion.Val(mHrsSplit[0]) * 60);
                if (mHrsSplit.Length > 1)
                {
                    // Appending "0" before taking two characters makes a one-digit fraction mean
                    // tens of minutes, because a value such as 2.10 prints as "2.1".
                    Minutes = Convert.ToInt32(Strings.Left(mHrsSplit[1] + "0", 2));
                }
                if (mVal < 0)
                {
                    totMin = (Hours + Minutes) * -1;
                }
                else
                {
                    totMin = Hours + Minutes;
                }

                return totMin;
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// As in the two-argument GetTimeDiff, days are not part of the figure, but
        /// AllowNegetiveVal sets the sign rule: true keeps negatives and false clamps any negative
        /// span to 0, so 09:00 minus 10:30 gives -1.3 or 0.
        /// </summary>
        private double GetTimeDiff(TimeSpan t1, TimeSpan t2, bool AllowNegetiveVal)
        {

            //if AllowNegetiveVal is false then any negetive value will be return 0;

            TimeSpan tempTime = t1.Subtract(t2);
            double a = Convert.ToDouble(Math.Abs(tempTime.Hours) + "." + Strings.Right("0" + Math.Abs(tempTime.Minutes), 2));
            if (AllowNegetiveVal == true && (tempTime.Days < 0 || tempTime.Hours < 0 || tempTime.Minutes < 0))
            {
                a = a * -1;
            }
            if (AllowNegetiveVal == false)
            {
                if (tempTime.Days >= 0 && tempTime.Hours >= 0 && tempTime.Minutes >= 0)
                {

                }
                else
                {
                    a = 0;
                }
            }
            return a;
        }

        /// <summary>
        /// Adds two spans and returns the sum in hours-dot-minutes with days folded into the hours:
        /// 20:00 plus 6:30 is 1 day 2:30, which gives 2 + 24 = 26 and so 26.3.
        /// </summary>
        private double AddTime(TimeSpan t1, TimeSpan t2)
        {
            TimeSpan tempTime = t1.Add(t2);
            double a;
            double val = Math.Abs(tempTime.Days * 24);

            a = Convert.ToDouble(Math.Abs(tempTime.Hours) + val + "." + Strings.Right("0" + Math.Abs(tempTime.Minutes), 2));

            if (tempTime.Days >= 0 && tempTime.Hours >= 0 && tempTime.Minutes >= 0)
            {

            }
            else
            {
                a = a * -1;
            }
            return a;
        }

        /// <summary>
        /// Returns the span between t1 and t2 in hours-dot-minutes and treats a pair on opposite
        /// sides of noon as a shift that crosses midnight. The 23:55 and 00:05 constants add up to
        /// 24:00, so the crossing branches work out to 24:00 minus the afternoon time plus the
        /// morning time.
        /// </summary>
        private double GetNightShiftTimeDiff(TimeSpan t1, TimeSpan t2)
        {
            TimeSpan EndDt = Convert.ToDateTime("23:55").TimeOfDay;
            TimeSpan StDt = Convert.ToDateTime("00:05").TimeOfDay;
            TimeSpan diff = new TimeSpan();

            // Here t1 is in the afternoon and t2 in the morning: 22:00 and 06:00 give 1:55 + 0:05
            // = 2:00, plus 6:00 = 8:00, so 8. When both are exactly 12:00 this branch is the one
            // taken.
            if (t2 <= Convert.ToDateTime("12:00").TimeOfDay & t1 >= Convert.ToDateTime("12:00").TimeOfDay)
            {
                diff = EndDt.Subtract(t1).Add(StDt);
                diff = diff.Add(t2);

            }
            else if (t1 <= Convert.ToDateTime("12:00").TimeOfDay & t2 >= Convert.ToDateTime("12:00").TimeOfDay)
            {
                // This is the mirror case, with t1 in the morning and t2 in the afternoon, so
                // 06:00 and 22:00 also give 8:00.
                diff = EndDt.Subtract(t2).Add(StDt);
                diff = diff.Add(t1);

            }
            else
            {
                // Both times are on the same side of noon, so this is plain t2 minus t1; it is
                // negative when t2 is earlier, and the check below turns that into 0.
                diff = t2.Subtract(t1);

            }


            // Only Hours and Minutes are read, so a difference that reaches a full day adds
            // nothing to the figure for its days.
            double valdiff = Convert.ToDouble(Math.Abs(diff.Hours) + "." + Strings.Right("0" + Math.Abs(diff.Minutes), 2));

            if (diff.Days >= 0 && diff.Hours >= 0 && diff.Minutes >= 0)
            {

            }
            else
            {
                valdiff = 0;
            }
            return valdiff;

        }

        /// <summary>
        /// Uses the same midnight-crossing rule as the two-argument overload. When both times are
        /// on one side of noon, though, the order is t1 minus t2, the reverse of that overload, and
        /// AllowNegetiveVal decides whether a negative result is kept or clamped to 0.
        /// </summary>
        private double GetNightShiftTimeDiff(TimeSpan t1, TimeSpan t2, bool AllowNegetiveVal)
        {
            TimeSpan EndDt = Convert.ToDateTime("23:55").TimeOfDay;
            TimeSpan StDt = Convert.ToDateTime("00:05").TimeOfDay;
            TimeSpan diff = new TimeSpan();

            if (t2 <= Convert.ToDateTime("12:00").TimeOfDay & t1 >= Convert.ToDateTime("12:00").TimeOfDay)
            {
                diff = EndDt.Subtract(t1).Add(StDt);
                diff = diff.Add(t2);

            }
            else if (t1 <= Convert.ToDateTime("12:00").TimeOfDay & t2 >= Convert.ToDateTime("12:00").TimeOfDay)
            {
                diff = EndDt.Subtract(t2).Add(StDt);
                diff = diff.Add(t1);

            }
            else
            {
                // The order is reversed here, so 10:00 and 08:00 give 2:00 (2), while 08:00 and
                // 10:00 give -2 or 0 depending on AllowNegetiveVal.
                diff = t1.Subtract(t2);

            }


            double valdiff = Convert.ToDouble(Math.Abs(diff.Hours) + "." + Strings.Right("0" + Math.Abs(diff.Minutes), 2));

            if (AllowNegetiveVal == true && (diff.Days < 0 || diff.Hours < 0 || diff.Minutes < 0))
            {
                valdiff = valdiff * -1;
            }
            if (AllowNegetiveVal == false)
            {
                if (diff.Days >= 0 && diff.Hours >= 0 && diff.Minutes >= 0)
                {

                }
                else
                {
                    valdiff = 0;
                }
            }
            return valdiff;

        }



        /// <summary>
        /// Always applies the crossing-midnight formula, 24:00 minus t1 plus t2, and returns the
        /// result as a TimeSpan, so 22:00 to 06:00 gives 8:00. Callers must pass a pair that really
        /// crosses midnight, since the side of noon is not checked and 08:00 to 10:00 gives
        /// 1.02:00.
        /// </summary>
        private TimeSpan NightShiftTimeDiff(TimeSpan t1, TimeSpan t2)
        {
            TimeSpan EndDt = Convert.ToDateTime("23:55").TimeOfDay;
            TimeSpan StDt = Convert.ToDateTime("00:05").TimeOfDay;
            TimeSpan diff = new TimeSpan();

            diff = EndDt.Subtract(t1).Add(StDt);
            diff = diff.Add(t2);

            return diff;
        }
        /// <summary>
        /// Parses an hours-dot-minutes double back into a TimeSpan: 7.3 prints as "7.3", its
        /// fraction is padded to "30" and the result is 7:30, while a whole number such as 8 gives
        /// 8:00. Like the other parsers, it needs the printed value to use '.'.
        /// </summary>
        private TimeSpan ConvertToTime(double d1)
        {

            TimeSpan t;
            string[] strVal = new string[] { "." };
            string[] convVal = Convert.ToString(d1).Split(strVal, StringSplitOptions.None);
            if (convVal.Length > 1)
            {
                // Only the first two fraction digits are used, so the fraction must already hold
                // two-digit minutes and not a decimal part of an hour.
                t = new TimeSpan(Convert.ToInt32(convVal[0]), Convert.ToInt32(Convert.ToString(convVal[1] + "0").Substring(0, 2)), 0);
            }
            else
            {
                t = new TimeSpan(Convert.ToInt32(convVal[0]), 0, 0);
            }
            return t;

        }

        /// <summary>
        /// Returns t1 minus t2 as a TimeSpan, with no conversion and no clamping of negatives.
        /// </summary>
        private TimeSpan TimeDiff(TimeSpan t1, TimeSpan t2, bool OnlyTime)
        {
            TimeSpan tempTime =new TimeSpan();
            tempTime= t1.Subtract(t2);

            return tempTime;
        }

        #endregion
        #region " Get Attendance Mnth and Year from DailyAtten "

        /// <summary>
        /// Returns a one-row DataSet holding the employee's latest attendance date as six-digit
        /// year-and-month text (yyyyMM), read from the archive table when IsCallForArchive is true.
        /// The value is null when the employee has no rows, because MAX over no rows is null.
        /// </summary>
        public DataSet GetMaxAttendanceMnthYear(int mEmpCode, bool IsCallForArchive = false)
        {

            DataSet objData = new DataSet();


            // mCmd1 is an instance field, so it is refreshed here and its parameters are cleared
            // below before this query's single parameter is added.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            string strAttendanceTable = "DailyAtten";
            if (IsCallForArchive == true)
                strAttendanceTable = "DailyAttenArchiveList";

            try
            {
                // Each database family gets its own date-formatting function, and SQL Server
                // shares FORMAT with MsAccess. A type not listed leaves sb empty, so the command
                // text is blank.
                switch (Convert.ToInt32(WebConnection.BraneBex.GDatabaseType))
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:

                        sb.Remove(0, sb.Length);
                        // Only the two fixed table names above are joined into the text; the
                        // employee code goes through the ? parameter.
                        sb.Append(" SELECT FORMAT(MAX(dt),'yyyyMM') FROM "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ");

                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                    case (int)WebConnection.BraneBex.GetDatabaseType.PostgreeDB:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT to_char(MAX(dt),'yyyyMM') from "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ");

                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT date_format(MAX(dt),'%Y%m') FROM "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ");

                        break;
                   
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();


                // OleDb treats the name only as a label and binds values to ? marks by position,
                // so the single parameter fills the single mark.
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                mCmd1.Parameters["@Empcode"].Value = mEmpCode;


                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objData;


            }
            catch (Exception ex)
            {

                // Errors are stored in the global fields and not thrown, so callers must check for
                // a null return and read GErrorMsg for the message.
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                objData = null; ;
                return null;


            }
        }


        /// <summary>
        /// Returns the distinct years in which the employee has attendance rows, oldest first, one
        /// row per year, from the live or archive table. The year is a number for MySQL and text
        /// for the other listed types, so readers should convert the column value and not cast it.
        /// </summary>
        public DataSet AttendenceYear(int mEmpCode, bool IsCallForArchive = false)
        {

            DataSet objData = new DataSet();


            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            string strAttendanceTable = "DailyAtten";
            if (IsCallForArchive == true)
                strAttendanceTable = "DailyAttenArchiveList";

            try
            {
                switch (Convert.ToInt32(WebConnection.BraneBex.GDatabaseType))
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT Year(dt) FROM "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ORDER BY 1 Asc ");
                        
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT cast(year(dt) as nvarchar) FROM "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ORDER BY 1 Asc");

                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.PostgreeDB:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT Convert(year(dt),char) FROM " + strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ORDER BY 1 Asc");
                        
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT to_char(dt,'yyyy') from "+ strAttendanceTable + " WHERE "+ strAttendanceTable + ".emp_code=? ORDER BY 1 Asc");
                        
                        break;
                    
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();


                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer );
                mCmd1.Parameters["@Empcode"].Value = mEmpCode;


                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objData;


            }
            catch (Exception ex)
            {

                // Uses the same error handling as GetMaxAttendanceMnthYear: the globals are set
                // and null is returned.
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
                objData = null; ;
                return null;


            }
        }


        #endregion


        #region " Daily Attendence Report "

        /// <summary>
        /// Builds the daily attendance listing for one employee, or for all employees when mEmpCode
        /// is 0. It joins Empinfo for code and name and left-joins Shifts, so days with no matching
        /// shift still appear with null shift columns, and sorts by date ascending.
        /// </summary>
        public DataSet DailyAttendenceReport(int mEmpCode, string mFromDate, string mToDate, string mFilterCond,bool CallfromMobile=false)
        {

            DataSet objData = new DataSet();


            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();


            try
            {

                sb.Append(" SELECT DailyAtten.emp_code, emp_t_code, emp_name, Dt,");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, ShiftInTime, ShiftOutTime, ");
                sb.Append(" UDAType1, DailyAtten.Portion, UDAType2, DailyAtten.LateMark, DAType1,DAType2,");
                sb.Append(" TotHrs, LateHrs, OtHrs, Shifts.ShiftCode  ");

                // The mobile caller gets one extra column at the end, so the positions of the
                // columns before it are the same in both forms.
                if(CallfromMobile==true)
                {
                    sb.Append(",Shifts.nightshift " );
                }

                sb.Append(" FROM ");
                            
                sb.Append(" DailyAtten inner join Empinfo ");
                sb.Append(" on DailyAtten.emp_code=Empinfo.emp_code left join Shifts ");
                sb.Append(" on DailyAtten.ShiftID=Shifts.ShiftId");
                sb.Append(" Where 1=1 ");

                mCmd1.Parameters.Clear();

                // Parameters are added in the same order as their ? marks are appended, which
                // OleDb's positional binding needs; a filter whose text comes earlier must also
                // add its parameter earlier.
                if (mEmpCode != 0)
                {
                    sb.Append(" And DailyAtten.emp_code=?");
                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer );
                    mCmd1.Parameters["@Empcode"].Value = mEmpCode;
                }


                // The date range applies only when both ends are given, and with either one empty
                // no date filter is used. Both ends are inclusive, and the strings must parse with
                // Convert.ToDateTime under the current culture, or the catch returns null.
                if (mFromDate != "" && mToDate != "")
                {
                    sb.Append(" And DailyAtten.dt>=? and DailyAtten.dt<=? ");
                    mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
                }




                // mFilterCond is added word for word after the built conditions, so it must start
                // with its own AND and contain no ? marks, because no parameters are added for it.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }

                sb.Append(" ORDER BY Dt ASC ");

                mCmd1.CommandText = sb.ToString();

                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objData;


            }
            catch (Exception ex)
            {

                // Only the exception is stored here; unlike the year and month queries, GErrorMsg
                // is not set.
                TorriTix.GlobalFunctions.gException = ex;
                objData = null;
                return null;


            }
        }
        /// <summary>
        /// Reports attendance with more filters than DailyAttendenceReport: in and out time
        /// windows, a total-hours range, late marks, day type and an optional approver scope. With
        /// pHRView true it reads every employee; otherwise it keeps only employees mapped to an
        /// approval level of the attendance work-flow module, and only one approver's when
        /// mApproverEmpCode is non-zero. Each optional filter adds its text and its parameters
        /// together, in the order of the ? marks.
        /// </summary>
        public DataSet DailyAttendenceReport_old(int mApproverEmpCode, string mFromDate, string mToDate, string mFromInTime, string mToInTime, string mFromOutTime, string mToOutTime, bool OnlyLatemared, float mtotHrsFrom, float mtotHrsTo, string mDpType, string mFilterCond, int mEmpCode, bool pHRView, string mOrderby = "", string strEmpStatus = "")
        {
            DataSet objData = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            string[] spliter = { ":" };
            sb = new StringBuilder();
            string newInTimeFrom;
            string newInTimeTo;
            string newOutTimeFrom;
            string newOutTimeTo;

            try
            {
                mCmd1.Parameters.Clear();

                sb.Append(" SELECT distinct DailyAtten.emp_code, Empinfo.emp_t_code, Empinfo.emp_name, DailyAtten.Dt,");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, DailyAtten.ShiftInTime, DailyAtten.ShiftOutTime, ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.Portion, DailyAtten.UDAType2, DailyAtten.LateMark, DailyAtten.DAType1,DailyAtten.DAType2,");
                sb.Append(" DailyAtten.TotHrs, DailyAtten.LateHrs, DailyAtten.OtHrs ");

                if (pHRView == true)
                {
                    sb.Append(" FROM DailyAtten, Empinfo ");
                    sb.Append(" WHERE DailyAtten.emp_code = Empinfo.emp_code ");
                }
                else
                {

                    // The WHERE conditions below link these comma-joined tables, and DISTINCT in
                    // the select removes repeated rows that the joins produce when an employee
                    // matches several work-flow rows.
                    sb.Append(" FROM WorkFlow_EmpInfo,WorkFlow_Rule,DailyAtten,Empinfo ");
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = DailyAtten.emp_code ");
                    sb.Append(" AND DailyAtten.emp_code = Empinfo.emp_code ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");

                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    // The module id is the first parameter, so its ? must stay first in the text.
                    mCmd1.Parameters["@WorkModule_ID"].Value =(int)SpineWorkFlow.WorkFlowRules.Modules.Attendance;

                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;
                    }


                }

                if (mEmpCode != 0)
                {
                    sb.Append(" And DailyAtten.emp_code=? ");

                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                    mCmd1.Parameters["@Empcode"].Value = mEmpCode;
                }

                if (mFromDate != "" && mToDate != "")
                {
                    sb.Append(" And DailyAtten.dt>=? and DailyAtten.dt<=? ");
                    mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);

                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);

                }


                // The in-time window applies only when both bounds are given as "HH:mm" text, and
                // both bounds are inclusive. The split sits outside the inner try, so a null bound
                // reaches the outer catch and the whole method returns null.
                if (mFromInTime != "" && mToInTime != "")
                {
                    string[] str = mFromInTime.Split(spliter, StringSplitOptions.RemoveEmptyEntries);
                    string[] str1 = mToInTime.Split(spliter, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        // These DateTime values are built only to check the parts. An hour outside
                        // 0-23, a minute outside 0-59, a non-number or a missing part throws
                        // before any SQL or parameter is added, and the empty catch then drops the
                        // whole in-time filter.
                        DateTime dtfromInTime = new DateTime(1900, 1, 1,int.Parse(str[0]), int.Parse(str[1]), 0);
                        DateTime dtToInTime = new DateTime(1900, 1, 1, int.Parse(str1[0]), int.Parse(str1[1]), 0);

                        // Joining the parts without the colon gives an HHMM number for SQL Server,
                        // so "08:05" becomes "0805" and then 805.
                        newInTimeFrom = Convert.ToString(str[0] + str[1]);
                        newInTimeTo = Convert.ToString(str1[0] + str1[1]);

                        // Database types with no case here, such as MsAccess, add neither text nor
                        // parameters, so no in-time filter is applied for them.
                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                                // The database side builds the same HHMM number from the stored
                                // time, with hour 8 and minute 5 giving '8' and '05', so 805, and
                                // compares it as an integer.
                                sb.Append(" AND (Convert(INT,concat (datepart(hh,DailyAtten.InTime) , Right(concat('0',datepart(MI,DailyAtten.InTime)), 2))) >= ? ");
                                sb.Append(" AND Convert(INT,concat(datepart(hh,DailyAtten.InTime) , Right(concat('0',datepart(MI,DailyAtten.InTime)), 2))) <= ? ");
                                sb.Append(" ) ");

                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                // Oracle and MySQL compare minutes since midnight instead, with
                                // hour and minute bound separately, so 08:05 becomes 8 * 60 + 5 =
                                // 485 on both sides.
                                sb.Append(" AND ( to_number(to_char(DailyAtten.InTime,'hh24')) * 60 + to_number(to_char(DailyAtten.InTime,'mi')) >= ? * 60 + ?) ");
                                sb.Append(" AND ( to_number(to_char(DailyAtten.InTime,'hh24')) * 60 + to_number(to_char(DailyAtten.InTime,'mi')) <= ? * 60 + ?) ");

                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                                sb.Append(" AND ( HOUR(DailyAtten.InTime) * 60 + MINUTE(DailyAtten.InTime) >= ? * 60 + ?) ");
                                sb.Append(" AND ( HOUR(DailyAtten.InTime) * 60 + MINUTE(DailyAtten.InTime) <= ? * 60 + ?) ");

                                break;

                        }

                        // The parameter additions follow the same database switch, so their count
                        // and order match the ? marks just added: two for SQL Server and four for
                        // Oracle and MySQL.
                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                                mCmd1.Parameters.Add("@NewInTimefr", OleDbType.Integer);
                                mCmd1.Parameters.Add("@NewInTimeto", OleDbType.Integer);

                                mCmd1.Parameters["@NewInTimefr"].Value = Convert.ToInt32(Conversion.Val(newInTimeFrom));
                                mCmd1.Parameters["@NewInTimeto"].Value = Convert.ToInt32(Conversion.Val(newInTimeTo));

                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                            case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                mCmd1.Parameters.Add("@InTimehh", OleDbType.Integer);
                                mCmd1.Parameters.Add("@InTimemm", OleDbType.Integer);

                                mCmd1.Parameters.Add("@InTimehh1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@InTimemm1", OleDbType.Integer);

                                // The order is lower-bound hour, lower-bound minute, upper-bound
                                // hour, upper-bound minute, matching the two ? * 60 + ? pairs in
                                // the text.
                                mCmd1.Parameters["@InTimehh"].Value = Convert.ToInt32(Conversion.Val(str[0]));
                                mCmd1.Parameters["@InTimemm"].Value = Convert.ToInt32(Conversion.Val(str[1]));

                                mCmd1.Parameters["@InTimehh1"].Value = Convert.ToInt32(Conversion.Val(str1[0]));
                                mCmd1.Parameters["@InTimemm1"].Value = Convert.ToInt32(Conversion.Val(str1[1]));

                                break;


                        }


                    }
                    catch (Exception)
                    {
                    }

                }

                // The out-time window is handled like the in-time one but against
                // DailyAtten.OutTime; here the split is inside the try, so a null bound only drops
                // this filter through the empty catch.
                if (mFromOutTime != "" && mToOutTime != "")
                {
                    try
                    {

                        string[] str = mFromOutTime.Split(spliter, StringSplitOptions.RemoveEmptyEntries);
                        string[] str1 = mToOutTime.Split(spliter, StringSplitOptions.RemoveEmptyEntries);

                        DateTime dtfromOutTime = new DateTime(1900, 1, 1, int.Parse(str[0]), int.Parse(str[1]), 0);
                        DateTime dtToOutTime = new DateTime(1900, 1, 1, int.Parse(str1[0]), int.Parse(str1[1]), 0);

                        newOutTimeFrom = Convert.ToString(str[0] + str[1]);
                        newOutTimeTo = Convert.ToString(str1[0] + str1[1]);
                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                                sb.Append(" AND (Convert(INT,concat (datepart(hh,DailyAtten.OutTime) , Right(concat('0',datepart(MI,DailyAtten.OutTime)), 2))) >= ? ");
                                sb.Append(" AND Convert(INT,concat(datepart(hh,DailyAtten.OutTime) , Right(concat('0',datepart(MI,DailyAtten.OutTime)), 2))) <= ? ");
                                sb.Append(" ) ");


                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                sb.Append(" AND ( to_number(to_char(DailyAtten.OutTime,'hh24')) * 60 + to_number(to_char(DailyAtten.OutTime,'mi')) >= ? * 60 + ?) ");
                                sb.Append(" AND ( to_number(to_char(DailyAtten.OutTime,'hh24')) * 60 + to_number(to_char(DailyAtten.OutTime,'mi')) <= ? * 60 + ?) ");

                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                                sb.Append(" AND ( HOUR(DailyAtten.OutTime) * 60 + MINUTE(DailyAtten.OutTime) >= ? * 60 + ?) ");
                                sb.Append(" AND ( HOUR(DailyAtten.OutTime) * 60 + MINUTE(DailyAtten.OutTime) <= ? * 60 + ?) ");


                                break;

                        }

                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:

                                mCmd1.Parameters.Add("@NewOutTimeFr", OleDbType.Integer);
                                mCmd1.Parameters.Add("@NewOutTimeTo", OleDbType.Integer);

                                mCmd1.Parameters["@NewOutTimeFr"].Value = Convert.ToInt32(Conversion.Val(newOutTimeFrom));
                                mCmd1.Parameters["@NewOutTimeTo"].Value = Convert.ToInt32(Conversion.Val(newOutTimeTo));

                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                            case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                mCmd1.Parameters.Add("@OutTimehh", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OutTimemm", OleDbType.Integer);

                                mCmd1.Parameters.Add("@OutTimehh1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OutTimemm1", OleDbType.Integer);

                                mCmd1.Parameters["@OutTimehh"].Value = Convert.ToInt32(Conversion.Val(str[0]));
                                mCmd1.Parameters["@OutTimemm"].Value = Convert.ToInt32(Conversion.Val(str[1]));

                                mCmd1.Parameters["@OutTimehh1"].Value = Convert.ToInt32(Conversion.Val(str1[0]));
                                mCmd1.Parameters["@OutTimemm1"].Value = Convert.ToInt32(Conversion.Val(str1[1]));

                                break;

                        }


                    }
                    catch (Exception)
                    {

                    }
                }


                // The total-hours range is used only when both bounds are non-zero, so a range
                // that starts at 0 turns the filter off; both bounds are inclusive.
                if (mtotHrsFrom != 0 & mtotHrsTo != 0)
                {
                    sb.Append(" And DailyAtten.TotHrs>=? and DailyAtten.TotHrs<=? ");
                    mCmd1.Parameters.Add("@FromTotHrs", OleDbType.Single);
                    mCmd1.Parameters.Add("@ToTotHrs", OleDbType.Single);

                    mCmd1.Parameters["@FromTotHrs"].Value = mtotHrsFrom;
                    mCmd1.Parameters["@ToTotHrs"].Value = mtotHrsTo;
                }

                if (OnlyLatemared == true)
                {
                    // This fixed condition needs no parameter and keeps only rows with a positive
                    // LateMark.
                    sb.Append(" And DailyAtten.LateMark > 0 ");
                }

                if (mDpType != "")
                {
                    // The same day type is bound twice, once for each ? mark, so a row matches
                    // when either UDAType column equals it.
                    sb.Append(" And (DailyAtten.UDAType1=? or DailyAtten.UDAType2=?) ");
                    mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                    mCmd1.Parameters["@UDAType1"].Value = mDpType;
                    mCmd1.Parameters["@UDAType2"].Value = mDpType;
                }

                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // The builder and command are passed by reference, so anything SetEmployeeStatus
                // adds lands after mFilterCond and before ORDER BY.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // When mOrderby is given it becomes the first sort key, ascending, ahead of date
                // ascending and in-time descending; like mFilterCond it is raw SQL text.
                sb.Append(" ORDER BY ");
                if (mOrderby != "")
                {
                    sb.Append(mOrderby);
                    sb.Append(" asc,");
                }
                sb.Append(" Dt asc,InTime desc ");

                mCmd1.CommandText = sb.ToString();
                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objData;
            }
            catch (Exception ex)
            {
                // Only the exception is recorded, and any failure while building or running the
                // query returns null.
                TorriTix.GlobalFunctions.gException = ex;

                objData = null;
                return null;
            }

        }
        #endregion


    }
}
