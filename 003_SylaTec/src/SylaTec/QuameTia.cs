/*
 * Static helpers for spelling amounts out in words, incrementing the trailing number of a code
 * string, rounding money values, and calendar arithmetic built around yyyyMM integers such as
 * 202403. ConvertNumberToWord peels one place group off the amount at a time and hands each to
 * GetWord, which uses getPrefix for the group name and GetTwentyWord and GetLessThanTwentyWord for
 * the digits. Many date helpers go through the yyyyMM form: MonthYear packs it,
 * GetYearFromMnthYear and GetMnthFromMnthYear split it by string position, and the month-start,
 * month-end, month-difference, period and list helpers build on them. The public static fields are
 * the only shared state; Default_DataFormat is read by FormatDate and reset by the constructor.
 * YearPatternType numbers double as the raw ints that GetYearAsPerYearPatternFromMnthYear takes
 * and GetYearPattern returns.
 */
#region "Default Imports"
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Globalization;
#endregion

namespace SylaTec {
    /// <summary>
    /// Common Function Use Within any Application.
    /// </summary>
    public class QuameTia
    {
        /// <summary>
        /// Common Function Use Within any Application.
        /// </summary>
        public QuameTia()
        {
            // Writes a static field, so creating any instance sets the date format back to
            // dd-MMM-yyyy for every caller of FormatDate, undoing any earlier change to
            // Default_DataFormat.
            Default_DataFormat = dd_MMM_yyyy_Dash;
        }

        /// <summary>
        /// Equals the formatNo that FormatDate(string, int) treats as its dd-MMM-yyyy case; other
        /// formatNo values index into the en-US GetDateTimeFormats list.
        /// </summary>
        public static int dateFormatNo = 133;
        public static int timeFormat24Hr = 108;
        public static int timeFormat12Hr = 106;
        public static string dd_MMM_yyyy_Dash = "dd-MMM-yyyy";
        public static string dd_MM_yyyy_Dash = "dd-MM-yyyy";
        public static string m_d_yyyy_Dash = "M-d-yyyy";

        /// <summary>
        /// Static field initializers run in textual order, so this must stay below
        /// dd_MMM_yyyy_Dash; placed above it, it would read that field before its assignment and
        /// get null.
        /// </summary>
        public static string Default_DataFormat = dd_MMM_yyyy_Dash;

        public static bool IsUpgradeStarted = false;

        /// <summary>
        /// The numeric values are relied on as plain ints: GetYearAsPerYearPatternFromMnthYear
        /// compares its cal argument against them and GetYearPattern returns them, so renumbering a
        /// member changes what those methods mean. ReturnPeriod defines each pattern's start month;
        /// there Financial starts in month 4 and February in month 3.
        /// </summary>
        public enum YearPatternType
        {
            Financial = 0,
            Calendar = 1,
            June = 2,
            November = 3,
            July = 4,
            August = 5,
            September = 6,
            October = 7,
            February = 8,
            May = 9
        }

        /// <summary>
        /// Selects the rule in RoundOffNetSalary; NoRoundOff, like any value not listed there,
        /// returns the amount unchanged.
        /// </summary>
        public enum RndOffNetSalary
        {
            NoRoundOff = 0,
            NearToRupee = 1,
            NextToRupee = 2,
            PriorToRupee = 3,
            NearTo10Rupee = 4,
            NextTo10Rupee = 5
        }
        /// <summary>
        /// Converts the number to word.
        /// </summary>
        /// <param name="currId">The curr id.</param>
        /// <param name="nNumber">The n number.</param>
        /// <param name="NumberText">The number text.</param>
        /// <param name="PaisaText">The paisa text.</param>
        /// <returns>System.String.</returns>
        public static string ConvertNumberToWord(int currId, double nNumber, string NumberText = "Rupees", string PaisaText = "Paisa")
        {
            long mMainNo;
            long mDecimalNo = 0;
            string mDesiNoText = "";
            int mCurrVal = currId;
            // Rounding to two places first keeps the fractional part to at most two digits, so it
            // can be read directly as paisa; the amount is then split at '.' in its ToString text
            // into whole and fraction parts.
            nNumber = System.Math.Round(nNumber, 2);


            if (nNumber.ToString().IndexOf('.') == -1)
            {
                mMainNo = Convert.ToInt64(nNumber);
            }
            else
            {
                var mainArr = nNumber.ToString().Split('.');
                mMainNo = Convert.ToInt64(mainArr[0]);
                // A single fraction digit is a tenth, so it is padded with a zero: 12.5 gives "5",
                // read as 50 paisa, not 5.
                mDecimalNo = mainArr[1].Length == 1 ? Convert.ToInt64(mainArr[1] + "0") : Convert.ToInt64(mainArr[1]);
            }

            mDesiNoText = "";

            // Top group. With currId up to 1 the amount is cut into crores of 10,000,000;
            // otherwise into millions of 1,000,000, which leaves less than a million so the next
            // step is skipped. 250,000,000 with currId 1 gives GetWord(25, "Crore").
            if (mMainNo >= (100 * 10000 * 10))
            {
                if(mCurrVal <=1 )
                {
                    mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (10000000), getPrefix(mCurrVal, 1), mCurrVal);
                    mMainNo = mMainNo % (10000000);
                }                
                else
                {
                    mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (1000000), getPrefix(mCurrVal, 1), mCurrVal);
                    mMainNo = mMainNo % (1000000);
                }
                }

            // For currId up to 1 this takes lacs of 100,000 from amounts between one and ten
            // million, e.g. 1,234,567 gives Twelve Lacs and leaves 34,567. For other ids this is
            // where amounts from one to ten million get their Million part, e.g. 3,500,000 gives
            // Three Million and leaves 500,000.
            if (mMainNo >= 100 * 10000 )
            {
                if (mCurrVal <= 1)
                {
                    mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (100000), getPrefix(mCurrVal, 2), mCurrVal);
                    mMainNo = mMainNo % (100000);
                }
                else
                {
                    mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (1000000), getPrefix(mCurrVal, 1), mCurrVal);
                    mMainNo = mMainNo % (1000000);
                }
            }
            
            // Reached by amounts under a million. With currId up to 1 the group is named Lacs
            // (250,000 gives Two Lacs); otherwise it is named Hundred Thousand.
            if (mMainNo >= 100 * 1000)
            {
                mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (100000), getPrefix(mCurrVal, 2), mCurrVal);
                mMainNo = mMainNo % (100000);
            }

            if (mMainNo >= 1000)
            {
                // When thousands follow, a preceding Hundred Thousand is shortened so the two
                // groups read as one number: 250,000 with currId above 1 first gives "Two Hundred
                // Thousand", which becomes "Two Hundred" plus "Fifty Thousand". Without thousands,
                // as with 200,000, the full "Two Hundred Thousand" stays.
                mDesiNoText = mDesiNoText.Replace("Hundred Thousand", "Hundred");
                mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (1000), getPrefix(mCurrVal, 3), mCurrVal);
                mMainNo = mMainNo % (1000);
            }

            // Hundreds digit, 1 to 9 at this point, named with the prefix for group 4.
            if (mMainNo >= 100)
            {
                mDesiNoText = mDesiNoText + " " + GetWord(mMainNo / (100), getPrefix(mCurrVal, 4), mCurrVal);
                mMainNo = mMainNo % (100);
            }

            // GetWord writes tens and units together, so the remainder assigned here is not read
            // again; numbers under 20 go through GetLessThanTwentyWord in one piece.
            if (mMainNo >= 20)
            {
                mDesiNoText = mDesiNoText + " " + GetWord(mMainNo, "", mCurrVal);
                mMainNo = mMainNo % 10;
            }
            else if (mMainNo > 0)
            {
                mDesiNoText = mDesiNoText + " " + GetWord(mMainNo, "", mCurrVal);
                mMainNo = 0;
            }

            // The currency word is added even when the whole part is zero, so 0 yields just
            // "Rupees" with the default text.
            mDesiNoText = mDesiNoText + " " + NumberText;

            // For PaisaText
            string mPaisaText = GetWord(mDecimalNo, " ", mCurrVal);
            // GetWord returns only its prefix for zero, here a space, so a zero fraction trims to
            // empty and no "and ... Paisa" part is added.
            if (mPaisaText.Trim() != "")
            {
                mDesiNoText = mDesiNoText + " and " + mPaisaText + " " + PaisaText;
            }

            // Every piece is joined with leading spaces, so spacing is tidied here: pairs of
            // spaces become one in a single pass and the ends are trimmed. For 1234567.89 with
            // currId 1 the pieces are Twelve Lacs, Thirty Four Thousand, Five Hundred, Sixty
            // Seven, Rupees, and Eighty Nine Paisa.
            return mDesiNoText.Replace("  ", " ").Trim();
           
        }

        public static string getPrefix(int currencyId, int preNum)
        {
            // The map is rebuilt on every call. currencyId up to 1 names the groups Crore, Lacs,
            // Thousand, Hundred; any other id names them Million, Hundred Thousand, Thousand,
            // Hundred. preNum must be 1 to 4, or the indexer throws KeyNotFoundException.
            var preList = new Dictionary<int, string>();
            if (currencyId <= 1)
            {
                preList.Add(1,"Crore");
                preList.Add(2,"Lacs");
                preList.Add(3,"Thousand");
                preList.Add(4,"Hundred");

            }
            else
            {
                preList.Add(1, "Million");
                preList.Add(2, "Hundred Thousand");
                preList.Add(3, "Thousand");
                preList.Add(4, "Hundred");
            }
            return preList[preNum];
        }

        public static string GetWord(long nNumber, string sPrefix, int  currencyId)
        {
           
            long mNo = nNumber;
            string mStrText = "";

                // Builds words left to right by peeling off the largest part: above 100 the
                // hundreds are written by a recursive call with the Hundred prefix, 20 and up give
                // a tens word, and under 20 a single word ends the loop. 345 gives " Three
                // Hundred", then " Forty", then " Five". The prefix is appended even for zero, and
                // leading and doubled spaces are left for the caller to tidy.
                while (mNo > 0)
                {

                    if (mNo > 100)
                    {
                        mStrText = mStrText + " " + GetWord(mNo / 100, getPrefix(currencyId,4), currencyId);
                        mNo = mNo % 100;
                    }
                    else if (mNo >= 20)
                    {
                    mStrText = mStrText + " " + GetTwentyWord(mNo / 10);
                        mNo = mNo % 10;
                    }

                    else
                    {
                    mStrText = mStrText + " " + GetLessThanTwentyWord(mNo);
                        mNo = 0;
                    }
                }
            mStrText = mStrText + " " + sPrefix;
            return mStrText;

        }
        /// <summary>
        /// Takes the tens digit, 2 to 9; any other value, including 0 and 1, returns an empty
        /// string.
        /// </summary>
        public static string GetTwentyWord(long nNumber)
        {
            string sText = "";
            switch (nNumber)
            {
                case 2:
                    sText = "Twenty";
                    break;
                case 3:
                    sText = "Thirty";
                    break;
                case 4:
                    sText = "Forty";
                    break;
                case 5:
                    sText = "Fifty";
                    break;
                case 6:
                    sText = "Sixty";
                    break;
                case 7:
                    sText = "Seventy";
                    break;
                case 8:
                    sText = "Eighty";
                    break;
                case 9:
                    sText = "Ninety";
                    break;
            }
            return sText;
        }
        /// <summary>
        /// Covers 1 to 19; 0 and anything larger return an empty string.
        /// </summary>
        public static string GetLessThanTwentyWord(long nNumber)
        {
            string sText = "";
            switch (nNumber)
            {
                case 1:
                    sText = "One";
                    break;
                case 2:
                    sText = "Two";
                    break;
                case 3:
                    sText = "Three";
                    break;
                case 4:
                    sText = "Four";
                    break;
                case 5:
                    sText = "Five";
                    break;
                case 6:
                    sText = "Six";
                    break;
                case 7:
                    sText = "Seven";
                    break;
                case 8:
                    sText = "Eight";
                    break;
                case 9:
                    sText = "Nine";
                    break;
                case 10:
                    sText = "Ten";
                    break;
                case 11:
                    sText = "Eleven";
                    break;
                case 12:
                    sText = "Twelve";
                    break;
                case 13:
                    sText = "Thirteen";
                    break;
                case 14:
                    sText = "Fourteen";
                    break;
                case 15:
                    sText = "Fifteen";
                    break;
                case 16:
                    sText = "Sixteen";
                    break;
                case 17:
                    sText = "Seventeen";
                    break;
                case 18:
                    sText = "Eighteen";
                    break;
                case 19:
                    sText = "Nineteen";
                    break;
            }
            return sText;
        }

        /// <summary>
        /// Increments the number at the end of a code while keeping its zero padding and width
        /// where possible, e.g. "INV0012" becomes "INV0013". A code with no trailing digits gets
        /// "1" appended, so "ABC" becomes "ABC1". Any exception, such as one from a null code, puts
        /// its message in ErrStr and returns an empty string; ErrStr is left untouched on success.
        /// </summary>
        public static string MaxVouchNo(string str, ref string ErrStr)
        {
            try
            {
                string mStr = null;
                string mChar = "";
                string mDigits = "";
                string mNullStr = "";
                string mStrNumPart = "";
                int i = 0;
                int mLen = 0;
                mStr = str;
                mLen = mStr.Length;
                // Walks back from the last character and stops at the first non-digit; the loop
                // ends at the second character, so the first character always stays in the prefix.
                for (i = mLen; i >= 2; i += -1)
                {
                    mChar = mStr.Substring(i - 1, 1);
                    if (!Information.IsNumeric(mChar))
                    {
                        break;
                    }
                    mDigits = mChar + mDigits.Trim();
                }
                // When adding one gains a digit, as 99 to 100, one fewer padding zero is kept so
                // the width stays the same: "INV0099" has digits "0099", 4 - 2 - 1 gives one zero,
                // and the result is "INV0100". If the digit run has no room, as in "A9", no zeros
                // are added and it becomes "A10".
                if (Convert.ToString(Conversion.Val(mDigits) + "").Length < Convert.ToString(Conversion.Val(mDigits) + 1d).Length)
                {
                    if (mDigits.Length >= Convert.ToString(Conversion.Val(mDigits) + 1d).Length)
                    {
                        mNullStr = new string('0', mDigits.Length - Convert.ToString(Conversion.Val(mDigits) + "").Trim().Length - 1);
                    }
                }
                else
                {
                    if (!string.Equals(mDigits.Trim(), string.Empty))
                    {
                        // Otherwise the padding is the run's length minus the value's length:
                        // "0012" keeps 4 - 2 = 2 zeros. An empty run skips this, leaving no
                        // padding.
                        mNullStr = new string('0', mDigits.Length  - (Convert.ToString(Conversion.Val(mDigits) + "").Trim().Length));
                    }
                }

                // Keeps everything before the digit run unchanged.
                mStrNumPart = mStr.Substring(0, mStr.Length - mDigits.Trim().Length);
                return mStrNumPart + mNullStr + Convert.ToString(Conversion.Val(mDigits) + 1d);
            }
            catch (Exception ex)
            {
                ErrStr = ex.Message;
                return "";
            }
        }
        /// <summary>
        /// Devide Week Wise.
        /// </summary>
        /// <param name="mDay">
        /// Input Day Number.
        /// </param>
        /// <returns>Week Number</returns>
        /// <remarks>this is implimentation in payroll</remarks>
        public static int WeekNumber(int mDay)
        {
            double mWkno = 0;

            // Maps a day of the month to its week by adding 0.9 to day/7 and flooring, which for
            // whole days works like rounding up: days 1 to 7 give 1, 8 to 14 give 2, and 29 to 31
            // give 5. Day 7 gives 1.9, floored to 1.
            mWkno = (Convert.ToSingle(mDay) / 7f) + 0.9;

            return Convert.ToInt32(Math.Floor(mWkno));
        }

        /// <summary>
        /// RoundOffFunction
        /// </summary>
        public static double roundRupee(double amt)
        {
            double mRet = 0;
            long mAmt = 0;
            long mRem = 0;

            // Rounds to whole rupees first, midpoints away from zero, then moves to the nearest
            // ten using the last digit: 1234.4 becomes 1234 with remainder 4 and goes down to
            // 1230; 1234.6 becomes 1235 with remainder 5 and goes up to 1240.
            amt = Math.Round(amt, MidpointRounding.AwayFromZero);
            mAmt = Convert.ToInt64(Math.Round(amt, MidpointRounding.AwayFromZero));
            mAmt = Math.DivRem(mAmt, 10, out mRem);
            if (mRem < 5)
            {
                mRet = amt - mRem;
            }
            else
            {
                mRet = amt + (10 - mRem);
            }
            return mRet;

        }
        /// <summary>
        /// Get Month ID
        /// </summary>
        public static string GetMonthID(int monthNo)
        {
            // Gives the two-digit month text; numbers outside 1 to 12 return an empty string.
            string retst = "";
            switch (monthNo)
            {
                case 1:
                    retst = "01";
                    break;
                case 2:
                    retst = "02";
                    break;
                case 3:
                    retst = "03";
                    break;
                case 4:
                    retst = "04";
                    break;
                case 5:
                    retst = "05";
                    break;
                case 6:
                    retst = "06";
                    break;
                case 7:
                    retst = "07";
                    break;
                case 8:
                    retst = "08";
                    break;
                case 9:
                    retst = "09";
                    break;
                case 10:
                    retst = "10";
                    break;
                case 11:
                    retst = "11";
                    break;
                case 12:
                    retst = "12";
                    break;
            }
            return retst;

        }

        /// <summary>
        /// Get Last Date of Month
        /// </summary>
        public static DateTime GetLastDateOfMonth(int mMonth, int mYear)
        {
            DateTime dt;
            DateTime retDt;
            // Steps to the first of the next month and back one day, so leap years come out right:
            // month 2 of 2024 gives the 29th. An invalid month or year throws
            // ArgumentOutOfRangeException from the DateTime constructor.
            dt = new DateTime(mYear, mMonth, 1);
            dt = dt.AddMonths(1);
            retDt = dt.AddDays(-1);
            return retDt;
        }


        public static int MonthYear(DateTime dt)
        {
            // Packs year and month as yyyyMM, e.g. a date in month 3 of 2024 gives 202403.
            // DateTime.MinValue is treated as no date and gives 0, which the 6-digit checks
            // elsewhere reject.
            if ((dt != DateTime.MinValue))
            {
                string mYr = string.Format("{0:0000}", Convert.ToDouble(dt.Year));
                string mMn = string.Format("{0:00}", Convert.ToDouble(dt.Month));
                return Convert.ToInt32(mYr + mMn);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Same packing without checks: month 13 would give 202413, and the month-start and
        /// month-end helpers would then throw when building that date.
        /// </summary>
        public static int MonthYear(int mYear, int mMonth)
        {
            string mYr = string.Format("{0:0000}", Convert.ToDouble(mYear));
            string mMn = string.Format("{0:00}", Convert.ToDouble(mMonth));
            return Convert.ToInt32(mYr + mMn);
        }

        public static string[] SplitData(string mStr, char mSeperator)
        {
            var mArrStr = mStr.Split(mSeperator);
            return mArrStr;
        }

        public static DateTime GetLastDateOfMonth(int month_year)
        {

            DateTime dt;
            int mYr = 0;
            int mMnth = 0;
            // Only a 6-digit yyyyMM value is parsed; anything else, including 0, returns today's
            // date instead of throwing. 202402 gives the 29th of month 2.
            if (month_year.ToString().Length == 6)
            {
                mYr = Convert.ToInt32(month_year.ToString().Substring(0, 4));
                mMnth = Convert.ToInt32(month_year.ToString().Substring(4, 2));
                dt = new DateTime(mYr, mMnth, 1);
                dt = dt.AddMonths(1);
                return dt.AddDays(-1d);
            }
            else
            {
                return DateTime.Today;
            }

        }

        public static DateTime GetLastDateOfMonth(DateTime date)
        {
            DateTime dt;
            int mYr = 0;
            int mMnth = 0;
            // Goes through the yyyyMM form, which drops the time of day, so the result is at
            // midnight; a MinValue date packs to 0 and comes back unchanged.
            int month_year = MonthYear(date);
            if (month_year.ToString().Length == 6)
            {
                mYr = Convert.ToInt32(month_year.ToString().Substring(0, 4));
                mMnth = Convert.ToInt32(month_year.ToString().Substring(4, 2));
                dt = new DateTime(mYr, mMnth, 1);
                dt = dt.AddMonths(1);
                return dt.AddDays(-1d);
            }
            else
            {
                return date;
            }

        }

        public static DateTime GetStartDateOfMonth(int month_year)
        {

            DateTime dt;
            int mYr = 0;
            int mMnth = 0;
            // A value that is not 6 digits returns today's date at midnight instead of throwing.
            if (month_year.ToString().Length == 6)
            {
                mYr = Convert.ToInt32(month_year.ToString().Substring(0, 4));
                mMnth = Convert.ToInt32(month_year.ToString().Substring(4, 2));
                dt = new DateTime(mYr, mMnth, 1);
                return dt;
            }
            else
            {
                return DateTime.Today.Date;
            }

        }

        public static int GetMonthDiff(DateTime todate, DateTime fromdate, bool DayBase = true)
        {

            // Counts calendar month boundaries between the dates, e.g. month 1 to month 3 of the
            // same year gives 2. With DayBase one more is added when the end day is past the start
            // day or the two values are identical, time included, so day 10 of month 1 to day 20
            // of month 3 gives 3, and equal dates give 1.
            int returnValue = (12 * (todate.Year - fromdate.Year)) + (todate.Month - fromdate.Month);
            if (DayBase)
            {
                if (((int)(todate.Day - fromdate.Day) > 0) || (todate == fromdate))
                {
                    returnValue += 1;
                }
            }
            return returnValue;

        }
        public static int GetMonthDiff(int toMnthYear, int fromMnthYear, bool DayBase = true)
        {

            // Widens the range to the last day of the end month and the first day of the start
            // month, so with DayBase the count is inclusive: 202401 to 202403 gives 2 plus 1, that
            // is 3. Values that are not 6 digits become today's date through those helpers.
            DateTime todate = GetLastDateOfMonth(toMnthYear);
            DateTime fromdate = GetStartDateOfMonth(fromMnthYear);

            int returnValue = (12 * (todate.Year - fromdate.Year)) + (todate.Month - fromdate.Month);
            if (DayBase)
            {
                if (((int)(todate.Day - fromdate.Day) > 0) || (todate == fromdate))
                {
                    returnValue += 1;
                }
            }
            return returnValue;

        }
        public static int GetDaysDiff(DateTime todate, DateTime fromdate, bool DayBase = true)
        {
            // TimeSpan.Days drops any part day; DayBase adds one to count both ends, so the 1st to
            // the 31st of a month gives 31.
            int daysDiff = (todate - fromdate).Days;
            if (DayBase)
            {
                daysDiff += 1;
            }

            return daysDiff;
        }


        public static int IntValue(double val, bool onLowerSide = true)
        {
            int retVal = 0;
            // With onLowerSide the value is cut toward zero (2.7 gives 2, -2.7 gives -2);
            // otherwise it is pushed away from zero (2.2 gives 3, -2.2 gives -3). Values outside
            // the int range throw OverflowException.
            if (onLowerSide)
            {
                if (val < 0)
                {
                    retVal = Convert.ToInt32(Math.Ceiling(val));

                }
                else
                {
                    retVal = Convert.ToInt32(Math.Floor(val));
                }
            }
            else
            {
                if (val < 0)
                {
                    retVal = Convert.ToInt32(Math.Floor(val));

                }
                else
                {
                    retVal = Convert.ToInt32(Math.Ceiling(val));
                }
            }
            return retVal;

        }
        public static DateTime GetStartDateOfMonth(DateTime date)
        {

            DateTime dt;
            int mYr = 0;
            int mMnth = 0;
            // Same yyyyMM round trip as GetLastDateOfMonth(DateTime); the result is the 1st at
            // midnight, and a date that does not pack to 6 digits, such as MinValue, is returned
            // as given.
            int month_year = MonthYear(date);
            if (month_year.ToString().Length == 6)
            {
                mYr = Convert.ToInt32(month_year.ToString().Substring(0, 4));
                mMnth = Convert.ToInt32(month_year.ToString().Substring(4, 2));
                dt = new DateTime(mYr, mMnth, 1);
                return dt;
            }
            else
            {
                return date;
            }
        }

        /// <summary>
        /// ReturnMonthDay
        /// <para>Return Number of Days in a Month</para>
        /// </summary>
        public static int ReturnMonthDay(int mnth_year)
        {
            // Splits yyyyMM and asks DateTime for the month length; 0 or a month outside 1 to 12
            // throws ArgumentOutOfRangeException.
            return DateTime.DaysInMonth(GetYearFromMnthYear(mnth_year), GetMnthFromMnthYear(mnth_year));
        }
        /// <summary>
        /// ReturnMonthDay
        /// <para>Return Number of Days in a Month</para>
        /// </summary>
        public static int ReturnMonthDay(int year, int month)
        {
            return DateTime.DaysInMonth(year, month);
        }

        public static int ReturnSaturdayNo(DateTime dt)
        {
            int returnSaturdayNo = 0;
            // Gives which occurrence of its weekday a date is within its month, by the same day/7
            // + 0.9 floor as WeekNumber: the 9th is the second of its weekday, the 23rd the
            // fourth.
            returnSaturdayNo = Convert.ToInt32(Math.Floor((dt.Day / 7f) + 0.9f));

            return returnSaturdayNo;
        }

        public static int ReturnWklyOff(string WeekId, int monthId, int yearId)
        {
            DateTime fromDate = new DateTime(yearId, monthId, 1);
            DateTime toDate = fromDate.AddMonths(1).AddDays(-1);
            int woINo = 0;
            DateTime tempDt = fromDate;
            // Checks every day of the month, the loop bound being the month's length minus one.
            // Each day is coded as its weekday number, Sunday 1 through Saturday 7, followed by
            // its occurrence in the month, and counted when that two-digit code appears anywhere
            // in WeekId. A WeekId of "72,74" counts the second and fourth Saturdays, giving 2 in
            // any month.
            for (int i = 0; i <= (toDate - fromDate).TotalDays; i++)
            {
                if (WeekId.Contains((Convert.ToString(((int)tempDt.DayOfWeek) + 1)) + ReturnSaturdayNo(tempDt).ToString()))
                {
                    woINo = woINo + 1;
                }
                tempDt = tempDt.AddDays(1);
            }
            return woINo;
        }

        public static int ReturnWklyOff(int monthId, int yearId)
        {
            DateTime fromDate = new DateTime(yearId, monthId, 1);
            DateTime toDate = fromDate.AddMonths(1).AddDays(-1);
            int woINo = 0;
            for (int i = 0; i <= (toDate - fromDate).TotalDays; i++)
            {
                // Counts the Sundays by building each date of the month from the loop index.
                var tempDt = new DateTime(yearId, monthId, i + 1);
                if (tempDt.DayOfWeek == DayOfWeek.Sunday)
                {
                    woINo = woINo + 1;
                }
            }
            return woINo;
        }

        /// <summary>
        /// Double Round
        /// </summary>
        public static double RoundOff(double val, int decimals)
        {
            double retVal = 0;
            // Midpoints go away from zero instead of to even, so 2.5 with 0 places gives 3, not 2.
            retVal = Math.Round(val, decimals, MidpointRounding.AwayFromZero);
            return retVal;
        }

        public static decimal RoundOff(decimal val, int decimals)
        {
            decimal retVal = 0;
            retVal = default(decimal);
            // Decimal holds midpoints exactly, so 2.345 with 2 places gives 2.35.
            retVal = Math.Round(val, decimals, MidpointRounding.AwayFromZero);
            return retVal;
        }
        /// <summary>
        /// Double Round
        /// </summary>
        public static string RoundOffFormat(double val, int decimals)
        {
            double temp = 0;
            // Rounds first, then pads with as many zeros after the point as decimals asks for, so
            // 3.1 with 2 gives "3.10".
            string patt = new string('0', decimals);
            temp = Math.Round(val, decimals, MidpointRounding.AwayFromZero);
            string newtemp = (temp).ToString("0." + patt);
            return newtemp;
        }


        /// <summary>
        /// Double Round
        /// </summary>
        public static string RoundOffFormat(float val, int decimals)
        {
            double temp = 0;
            string patt = new string('0', decimals);
            // The float is widened to double before rounding, so rounding works on the float's
            // exact binary value.
            temp = Math.Round(val, decimals, MidpointRounding.AwayFromZero);
            string newtemp = (temp).ToString("0." + patt);
            return newtemp;
        }

        public static double Ceiling(double value, double significance)
        {
            // The remainder is compared after rounding to two places because a floating-point
            // remainder of an exact multiple can fall just short of the step: 0.3 % 0.1 is about
            // 0.09999999999999998, so 0.3 is kept rather than raised to 0.4.
            if (!(Math.Round((value % significance), 2) == significance))
            {
                if (((value % significance) != 0))
                {
                    // Raises to the next multiple by truncating the quotient and adding one step:
                    // Ceiling(23, 5) takes 23 / 5 = 4.6, cuts it to 4, and returns 20 + 5 = 25. A
                    // value already on a multiple, such as 25, is returned as it is.
                    return (int)(value / significance) * significance + significance;
                }
            }
            return Convert.ToDouble(value);
        }
        public static string GetMonthName(int mnth, string format = "MMM")
        {
            string[] longFormat = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            string[] shortFormat = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            // Month 0 gives an empty string; "MMMM" gives the full name and any other format the
            // three-letter one. A month outside 0 to 12 throws IndexOutOfRangeException.
            if (mnth != 0)
            {
                switch (format)
                {
                    case string mm when mm == "MMMM":
                        return longFormat[mnth - 1];
                    default:
                        return shortFormat[mnth - 1];
                }
            }
            else
            {
                return "";
            }
        }
        public static string GetMonthYearName(int mnth, int  year, string format = "MMM")
        {
            string retstr = "";
            string mnt = GetMonthName(mnth, format);
            // Month 3 and year 2024 give "Mar - 2024"; month 0 gives " - 2024".
            retstr = mnt + " - " + year;
            return retstr;
        }

        public static string GetMonthYearName(int mnth_year, string format = "MMM")
        {
            string retstr = "";
            retstr = GetMonthName(GetMnthFromMnthYear(mnth_year), format) + " - " + GetYearFromMnthYear(mnth_year);
            return retstr;
        }
        public static int GetMnthFromMnthYear(int mnth_year)
        {
            // Reads the digits after the fourth character of the yyyyMM text, so 202403 gives 3;
            // zero or negative values give 0.
            return mnth_year > 0 ? Convert.ToInt32(mnth_year.ToString().Substring(4)) : 0;
        }

        public static int GetYearFromMnthYear(int mnth_year)
        {
            // Reads the first four characters of the text, so the input must be a full yyyyMM
            // value; 202403 gives 2024.
            return mnth_year > 0 ? Convert.ToInt32(mnth_year.ToString().Substring(0, 4)) : 0;
        }

        /// <summary>
        /// Devide Year in  month as per given period ID
        /// </summary>
        public static int ReturnPeriod(YearPatternType cal, int yr, ref int toYear)
        {
            int calYrNo = 0;

            // Returns the first month of the period as yyyyMM and puts the last month in toYear by
            // gluing month text to the year: Financial with 2024 gives 202404 through 202503,
            // Calendar gives 202401 through 202412. A value not listed returns 0 and leaves toYear
            // as passed.
            switch (cal)
            {
                case YearPatternType.Financial:
                    calYrNo = Convert.ToInt32(yr + "04");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "03");
                    break;
                case YearPatternType.Calendar:
                    calYrNo = Convert.ToInt32(yr + "01");
                    toYear = Convert.ToInt32(Convert.ToString(yr) + "12");
                    break;
                case YearPatternType.June:
                    calYrNo = Convert.ToInt32(yr + "06");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "05");
                    break;
                case YearPatternType.November:
                    calYrNo = Convert.ToInt32(yr + "11");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "10");
                    break;
                case YearPatternType.July:
                    calYrNo = Convert.ToInt32(yr + "07");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "06");
                    break;
                case YearPatternType.August:
                    calYrNo = Convert.ToInt32(yr + "08");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "07");
                    break;
                case YearPatternType.September:
                    calYrNo = Convert.ToInt32(yr + "09");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "08");
                    break;
                case YearPatternType.October:
                    calYrNo = Convert.ToInt32(yr + "10");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "09");
                    break;
                // The February pattern runs from month 3 of yr to month 2 of the next year.
                case YearPatternType.February:
                    calYrNo = Convert.ToInt32(yr + "03");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "02");
                    break;
                case YearPatternType.May:
                    calYrNo = Convert.ToInt32(yr + "05");
                    toYear = Convert.ToInt32(Convert.ToString(yr + 1) + "04");
                    break;
            }

            return calYrNo;
        }
        /// <summary>
        /// Calculate Age
        /// </summary>
        public static int CalculateAge(DateTime birthDate)
        {
            int age = 0;
            long ageMonths = 0;

            // DateDiff with DateInterval.Month counts month boundaries and ignores days, so one
            // month is taken back when today's day of the month is still before the birth day.
            // Birth on day 20 of month 8, today on day 15 of month 3 in a year 34 higher: 34 * 12
            // - 5 = 403 boundaries, 402 after the day check, and 402 / 12 = 33.
            ageMonths = DateAndTime.DateDiff(DateInterval.Month, birthDate, DateTime.Now.Date, FirstDayOfWeek.Sunday);
            if (DateTime.Now.Date.Day < birthDate.Day)
                ageMonths -= 1;
            // ageMonths / 12 is whole-number division on a long, so the age is already truncated
            // before IntValue.
            age = IntValue(ageMonths / 12, true);
            return age;

        }

        public static DateTime CalculateRetireDate(DateTime birthDate, int yrs)
        {
            // Takes the date yrs years later and rebuilds it from year, month and day, which drops
            // the time of day; AddYears turns the 29th of month 2 into the 28th when the target
            // year is not a leap year.
            DateTime retDate = new DateTime(birthDate.AddYears(yrs).Year, birthDate.AddYears(yrs).Month, birthDate.AddYears(yrs).Day);
            return retDate;

        }
        public static int CalculateServiceMonth(DateTime joiningDt, DateTime? resignDt = null)
        {
            int retServiceMonth = 0;
            // A resignation date that is today or later, or none at all, counts as still serving,
            // so the count runs to today. One day is added to the end date before a plain
            // calendar-month difference with DayBase false, so an end on the last day of a month
            // counts that month: joining on the 1st of month 1 and leaving on the 31st of month 3
            // gives month 4 minus month 1, that is 3.
            if ((resignDt != null) && ((DateTime)resignDt < DateTime.Now.Date))
            {
                return GetMonthDiff(Convert.ToDateTime(resignDt).Date.AddDays(1), joiningDt, false);
            }
            else
            {
                retServiceMonth = GetMonthDiff(DateTime.Now.Date.AddDays(1), joiningDt, false);
                return retServiceMonth;
            }
        }
        public static int CalculateServiceMonth(DateTime todate, DateTime fromdate)
        {
            int retServiceMonth = 0;
            // Same count as above between explicit dates. A call with two DateTime arguments binds
            // to this overload, since it needs no nullable conversion; the other is reached with
            // one argument or a DateTime? argument.
            retServiceMonth = GetMonthDiff(todate.AddDays(1), fromdate, false);
            return retServiceMonth;
        }
        /// <summary>
        /// Devide Year in  month as per given period ID
        /// </summary>
        public static DateTime ReturnPeriod(YearPatternType cal, int yr, ref DateTime toYear)
        {
            DateTime calYrNo = default(DateTime);

            // Same periods as the yyyyMM overload, as full dates: start on the 1st of the start
            // month and end on the last day of the period's final month.
            switch (cal)
            {
                case YearPatternType.Financial:
                    calYrNo = new DateTime(yr, 4, 1);
                    toYear = new DateTime(yr + 1, 3, 31);
                    break;
                case YearPatternType.Calendar:
                    calYrNo = new DateTime(yr, 1, 1);
                    toYear = new DateTime(yr, 12, 31);
                    break;
                case YearPatternType.June:
                    calYrNo = new DateTime(yr, 6, 1);
                    toYear = new DateTime(yr + 1, 5, 31);
                    break;
                case YearPatternType.November:
                    calYrNo = new DateTime(yr, 11, 1);
                    toYear = new DateTime(yr + 1, 10, 31);
                    break;
                case YearPatternType.July:
                    calYrNo = new DateTime(yr, 7, 1);
                    toYear = new DateTime(yr + 1, 6, 30);
                    break;
                case YearPatternType.August:
                    calYrNo = new DateTime(yr, 8, 1);
                    toYear = new DateTime(yr + 1, 7, 31);
                    break;
                case YearPatternType.September:
                    calYrNo = new DateTime(yr, 9, 1);
                    toYear = new DateTime(yr + 1, 8, 31);
                    break;
                case YearPatternType.October:
                    calYrNo = new DateTime(yr, 10, 1);
                    toYear = new DateTime(yr + 1, 9, 30);
                    break;
                case YearPatternType.February:
                    // Goes through the month-end helper so the period's last day is the 28th or
                    // 29th by leap year.
                    calYrNo = GetStartDateOfMonth(MonthYear(yr, 3));
                    toYear = GetLastDateOfMonth(MonthYear(yr + 1, 2));
                    break;
                case YearPatternType.May:
                    calYrNo = new DateTime(yr, 5, 1);
                    toYear = new DateTime(yr + 1, 4, 30);
                    break;
            }

            return calYrNo;
        }

        /// <summary>
        /// Get Field Type Name And Size For User
        /// </summary>
        public static string GetFieldTypeNameAndSizeForUser(int FieldTypeId, string KeyInfo = "", string FieldSize = "")
        {
            string retType = "";
            // Null arguments are treated as empty so the comparisons and concatenation below
            // behave as for "".
            if (FieldSize == null)
                FieldSize = "";
            if (KeyInfo == null)
                KeyInfo = "";

            // Maps a field type id to the label shown for it. Ids 4, 5, 6, 7, 9 and 11 give
            // "Number" with the size in brackets when one is given, e.g. "Number  (10)" with two
            // spaces; 1, 8 and 14 give "Custom" when KeyInfo is "C". Ids 2, 10 and any id not
            // listed give an empty string.
            switch (FieldTypeId)
            {

                case 1:
                    {
                        retType = KeyInfo == "C" ? "Custom" : "";
                        break;
                    }
                case 2:
                    {
                        retType = "";
                        break;
                    }

                case 3:
                    {
                        retType = "Character " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 4:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 5:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 6:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 7:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 8:
                    {
                        retType = KeyInfo == "C" ? "Custom" : "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 9:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 10:
                    {
                        retType = "";
                        break;
                    }

                case 11:
                    {
                        retType = "Number " + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }

                case 12:
                    {
                        retType = "Date and Time|(DD-MMM-YYYY)";
                        break;
                    }

                case 13:
                    {
                        retType = "Time";
                        break;
                    }

                // Custom Field
                case 14:
                    {
                        retType = KeyInfo == "C" ? "Custom" : "Text" + (FieldSize != "" ? " (" + FieldSize + ")" : "");
                        break;
                    }
            }

            return retType;
        }

        /// <summary>
        /// Format Date As Per Requirement
        /// </summary>
        public static string FormatDate(DateTime mDate, int formatNo)
        {
            return mDate.ToString(Default_DataFormat);

        }

        public static string FormatDate(DateTime mDate, string format)
        {
            // Only the empty string falls back to Default_DataFormat; a null format reaches
            // DateTime.ToString as null, which gives the general format.
            if (format == string.Empty)
            {
                format = Default_DataFormat;
            }

            return mDate.ToString(format);
        }
        /// <summary>
        /// Format Date As Per Requirement
        /// </summary>
        public static string FormatDate(string mDate, int formatNo)
        {
            // Blank cells, either empty or the literal "&nbsp;" text, give an empty string.
            if (mDate != "&nbsp;" && mDate != "")
            {
                IFormatProvider mrefFormat = new CultureInfo("en-US", false);

                // For formatNo 133 the text is parsed with TryParse, so an unparsable date gives
                // an empty string instead of an exception; parsing and the month abbreviation both
                // follow the current culture.
                if (formatNo == 133)
                {
                    DateTime date;
                    if (DateTime.TryParse(mDate, out date))
                    {
                        return string.Format("{0:dd-MMM-yyyy}", date);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // Any other formatNo parses the text with Convert.ToDateTime, which throws
                    // FormatException on bad input, then picks that position from the en-US
                    // renderings of every standard pattern; a position past the end of that array
                    // throws IndexOutOfRangeException.
                    return Convert.ToDateTime(mDate).GetDateTimeFormats(mrefFormat).GetValue(formatNo).ToString();
                }

            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Format Time As Per Requirement
        /// </summary>
        public static string FormatTime(string mTime, int formatNo)
        {
            if (mTime != "&nbsp;" && mTime != "")
            {
                IFormatProvider mrefFormat = new CultureInfo("en-US", false);
                // Uses the same position lookup as the non-133 path of FormatDate(string, int),
                // with the same exceptions.
                return Convert.ToDateTime(mTime).GetDateTimeFormats(mrefFormat).GetValue(formatNo).ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Return Month For ESIC Which  High Salary
        /// </summary>
        public static int ReturnMonthforEsic(int mnth_year)
        {
            // Returns the first month of the half-year, starting in month 4 or month 10, that
            // holds the given yyyyMM: 202405 gives 202404, 202411 gives 202410, and 202402 gives
            // 202310 of the previous year.
            if (GetMnthFromMnthYear(mnth_year) < 10 && GetMnthFromMnthYear(mnth_year) >= 4)
            {
                return MonthYear(GetYearFromMnthYear(mnth_year), 4);
                // Month 4,5,6,7,8,9
            }
            else if (GetMnthFromMnthYear(mnth_year) < 4)
            {
                return MonthYear(GetYearFromMnthYear(mnth_year) - 1, 10);
                // Month 1,2,3
            }
            else
            {
                return MonthYear(GetYearFromMnthYear(mnth_year), 10);
                // Month 10,11,12 
            }
        }


        public static int CheckForDecember(int mnth_year, string addOrSub)
        {
            int year = 0;
            int month = 0;
            // "A" in any case moves one month forward and any other text one month back, rolling
            // the year at the ends: 202412 with "A" gives 202501 and 202401 with "S" gives 202312.
            // A null addOrSub throws NullReferenceException.
            if (addOrSub.ToUpper() == "A")
            {
                year = GetMnthFromMnthYear(mnth_year) == 12 ? GetYearFromMnthYear(mnth_year) + 1 : GetYearFromMnthYear(mnth_year);
                month = GetMnthFromMnthYear(mnth_year) == 12 ? 1 : GetMnthFromMnthYear(mnth_year) + 1;
            }
            else
            {
                year = GetMnthFromMnthYear(mnth_year) == 1 ? GetYearFromMnthYear(mnth_year) - 1 : GetYearFromMnthYear(mnth_year);
                month = GetMnthFromMnthYear(mnth_year) == 1 ? 12 : GetMnthFromMnthYear(mnth_year) - 1; ;
            }
            return MonthYear(year, month);
        }
        /// <summary>
        /// MonthYear List
        /// </summary>
        public static List<int> MonthYearList(int fromMnthYear, int toMnthYear)
        {
            // Only both values 0 give null; a single 0 becomes the current month through
            // GetStartDateOfMonth.
            if (fromMnthYear == 0 && toMnthYear == 0)
            {
                return null;
            }
            var list = new List<int>();
            // Both ends are taken as the first of their months and the list includes both, so
            // 202311 to 202402 gives 202311, 202312, 202401, 202402; a start after the end gives
            // an empty list.
            DateTime fromDate = GetStartDateOfMonth(fromMnthYear);
            DateTime toDate = GetStartDateOfMonth(toMnthYear);
            while (fromDate <= toDate)
            {
                list.Add(MonthYear(fromDate.Year, fromDate.Month));
                fromDate = fromDate.AddMonths(1);
            }
            return list;
        }

        public static double Round5Paise(double value)
        {

            double returnValue = 0;
            return returnValue = 0;

        }

        public static string GetRandomNumber(int noOfDigit = 6)
        {
            Random rndAc = new Random();
            // Next excludes its upper bound, so the number has nine digits, and the first
            // noOfDigit of them are kept; noOfDigit must be 0 to 9, or Substring throws
            // ArgumentOutOfRangeException.
            string bnkNo = rndAc.Next(111111111, 999999999).ToString();
            bnkNo = bnkNo.Substring(0, noOfDigit);
            return bnkNo;


        }

        public static string GetFinancialYear(DateTime dt)
        {
            if (dt == DateTime.MinValue)
            {
                return "";
            }
            else
            {
                int frmYear = 0;
                int toYear = 0;
                // Years run from month 4 to month 3: a date in month 4 or later of 2024 gives
                // "2024-2025", and months 1 to 3 of 2024 give "2023-2024". MinValue gives "".
                if ((int)dt.Month > 3)
                {
                    frmYear = dt.Year;
                    toYear = dt.Year + 1;
                }
                else
                {
                    frmYear = dt.Year - 1;
                    toYear = dt.Year;
                }
                return frmYear + "-" + toYear;
            }
        }

        public static double RoundOffNetSalary(double value, RndOffNetSalary rndOffNet)
        {

            double returnValue = 0;
            switch (rndOffNet)
            {
                case RndOffNetSalary.NearToRupee:
                    // Math.Round without a mode rounds midpoints to even, so 2.5 gives 2 and 3.5
                    // gives 4.
                    returnValue = Math.Round(value, 0);
                    break;
                case RndOffNetSalary.NextToRupee:
                    // Adding 0.49 then rounding pushes any fraction of at least one paisa up to
                    // the next rupee: 100.01 gives 101, while 100.00 stays 100.
                    returnValue = Math.Round(value + 0.49, 0, MidpointRounding.AwayFromZero);
                    break;
                case RndOffNetSalary.PriorToRupee:
                    // Rounding to paise before flooring keeps a value like 100.999 from dropping
                    // to 100; it becomes 101.00 and stays 101, while 100.99 drops to 100.
                    returnValue = Math.Floor(Math.Round(value, 2));
                    break;
                case RndOffNetSalary.NearTo10Rupee:
                    // Shifts down half a rupee, rounds to whole rupees, then rounds to the nearest
                    // ten, midpoints to even: 1234.6 gives 1234.1, then 1234, then 123.4 rounded
                    // to 123, so 1230; 1236 gives 1235.5, then 1236, then 123.6 rounded to 124, so
                    // 1240.
                    returnValue = Math.Round(Math.Round(value - 0.5, 0) / 10, 0) * 10;
                    break;
                case RndOffNetSalary.NextTo10Rupee:
                    // First moves up to the next whole rupee as NextToRupee does, then to the
                    // nearest ten, midpoints to even: 1236.2 gives 1237, then 123.7 rounded to
                    // 124, so 1240.
                    returnValue = Math.Round(Math.Round(value + 0.49, 0, MidpointRounding.AwayFromZero) / 10, 0) * 10;
                    break;
                default:
                    returnValue = value;
                    break;
            }
            return returnValue;

        }
        public static bool ValidateMonthYear(string data, ref int mnth_year)
        {
            try
            {
                // Accepts text shaped like "Mar-2024": a three-character part before the first
                // dash and a four-character part after it. Any exception, including one from a
                // null string or a failed parse, gives false, and mnth_year is set only on
                // success.
                if (data.Contains("-"))
                {
                    string[] parts = data.Split('-');
                    if (parts[0].Trim().Length != 3)
                        return false;
                    if (parts[1].Trim().Length != 4)
                        return false;
                    // Its value is discarded; the conversion only makes a non-numeric year part
                    // throw and so return false.
                    Convert.ToInt32(parts[1]);
                    // The whole text must also parse as a date under the current culture;
                    // MonthYear drops the parsed day, giving e.g. 202403.
                    mnth_year = MonthYear(Convert.ToDateTime(data));

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        public static int GetYearAsPerYearPatternFromMnthYear(int mnth_year, int cal)
        {
            int month = GetMnthFromMnthYear(mnth_year);
            int year = GetYearFromMnthYear(mnth_year);
            // cal carries YearPatternType values as ints. Months before the pattern's start month
            // belong to the period that began the year before, so the year drops by one: with cal
            // 0, Financial starting in month 4, 202402 gives 2023, matching ReturnPeriod's 202304
            // to 202403 period. Calendar (1) and any value not listed leave the year as it is.
            if (cal == 0)
            {
                // Financial
                if (month >= 1 && month <= 3)
                {
                    year = year - 1;
                }
            }
            else if (cal == 2)
            {
                if (month >= 1 && month <= 5)
                {
                    year = year - 1;
                }
            }
            else if (cal == 4)
            {
                if (month >= 1 && month <= 6)
                {
                    year = year - 1;
                }
            }
            else if (cal == 5)
            {

                if (month >= 1 && month <= 7)
                {
                    year = year - 1;
                }
            }
            else if (cal == 6)
            {
                if (month >= 1 && month <= 8)
                {
                    year = year - 1;
                }
            }
            else if (cal == 7)
            {
                if (month >= 1 && month <= 9)
                {
                    year = year - 1;
                }
            }
            else if (cal == 3)
            {
                if (month >= 1 && month <= 10)
                {
                    year = year - 1;
                }
            }
            else if (cal == 8)
            {
                if (month >= 1 && month <= 2)
                {
                    year = year - 1;
                }
            }
            else if (cal == 9)
            {
                if (month >= 1 && month <= 4)
                {
                    year = year - 1;
                }
            }

            return year;

        }

        /// <summary>
        /// RoundOff to 10 Rupees
        /// </summary>
        public static double roundRupee(double amt, int RndOff = 1)
        {
            double mRet = 0;
            long mAmt = 0;
            long mRem = 0;
            amt = Math.Round(amt, MidpointRounding.AwayFromZero);
            mAmt = Convert.ToInt64(Math.Round(amt, MidpointRounding.AwayFromZero));
            mAmt = Math.DivRem(mAmt, 10, out mRem);
            // A call with only an amount binds to the one-parameter roundRupee above, since C#
            // prefers the overload that needs no default argument. RndOff 1 goes to the nearest
            // ten like that overload; 2 goes up to the next ten unless already on one (1231 gives
            // 1240, 1230 stays); any other RndOff returns 0.
            if (RndOff == 1)
                mRet = mRem < 5 ? amt - mRem : amt + (10 - mRem);
            else if (RndOff == 2)
                mRet = mRem == 0 ? amt : amt + (10 - mRem);
            return mRet;
        }

        public static int GetYearPattern(int mnthYear)
        {
            int month = 0;
            // The month is read from the digits after the fourth character; if they do not parse,
            // month stays 0, and an input shorter than four digits makes Substring throw.
            int.TryParse(mnthYear.ToString().Substring(4), out month);
            int yrID = 0;
            // Maps a period's start month back to its YearPatternType, the reverse of
            // ReturnPeriod: month 3 gives February and month 1 Calendar. Month 4, and any month
            // with no pattern, falls through to 0, which is Financial.
            if (month == 1)
            {
                yrID = (int)YearPatternType.Calendar;
            }
            else if (month == 3)
            {
                yrID = (int)YearPatternType.February;
            }
            else if (month == 5)
            {
                yrID = (int)YearPatternType.May;
            }
            else if (month == 6)
            {
                yrID = (int)YearPatternType.June;
            }
            else if (month == 7)
            {
                yrID = (int)YearPatternType.July;
            }
            else if (month == 8)
            {
                yrID = (int)YearPatternType.August;
            }
            else if (month == 9)
            {
                yrID = (int)YearPatternType.September;
            }
            else if (month == 10)
            {
                yrID = (int)YearPatternType.October;
            }
            else if (month == 11)
            {
                yrID = (int)YearPatternType.November;
            }

            return yrID;
        }
    }
}
