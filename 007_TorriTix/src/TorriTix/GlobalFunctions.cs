/*
 * Static helpers used across the web application: spelling and rounding rupee amounts, formatting
 * and checking dates and times, sending email and SMS, HTML builders for alert mails, menus and
 * dashboard links, SQL condition fragments for employee status, XML and text logging, and
 * user-data file paths. The email and SMS entry points start background threads that call the
 * matching Asyncro method, which reports through the shared static ErrMessage. The menu builders
 * read one flat DataTable in which TopMenuId, menu_id and sub_menu_id link three levels, and the
 * dashboard builder forms its page links the same way. WriteLog and WriteLogText do nothing until
 * LogFilePath is set, while ClassExceptionLog writes under the application base folder on its own.
 * Many helpers read HttpContext.Current and its session, so they need a current request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Net.Mail;
using System.Web;
using System.Net;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Data.OleDb;
using System.Web.Configuration;
using System.Configuration;
using System.Web.Security;
using System.Xml.Linq;
using System.Web.UI;
using System.Data;
using Microsoft.VisualBasic;



namespace TorriTix
{
    public class GlobalFunctions
    {

        public static Exception gException = null;
        public static string GErrorMsg = "";

        public enum SpineUserRole : int
        {
            EMPLOYEE = 1,
            ADMIN = 2,
            HR = 3,
            HR_ATTEN = 4,
            HR_LEAVE = 5,
            HR_REIM = 6,
            HR_EXPENSE = 7,
            HR_TRAINING = 8,
            HR_PMS = 9,
            HR_MIS = 10,
            CLIENT = 11,
            CANDIDATE = 12,
            FACULTY = 13,
            SECURITYGUARD = 14
        }

        /// <summary>
        /// Written by the background email senders with the outcome of their last attempt, and by
        /// the thread-starting methods when a thread cannot start. It is one static value shared by
        /// every thread and request, so it holds whichever send finished last, not necessarily the
        /// caller's own.
        /// </summary>
        public static string ErrMessage { get; set; }
        public static string SMTPHost { get; set; }
        public static string SMTPPort { get; set; }
        public static string SMTPUserName { get; set; }
        public static string SMTPPassword { get; set; }
        public static string EnableSSL { get; set; }
        public static string EnableTLS12 { get; set; }

        /// <summary>
        /// SplitData and getSplitChar use their own literal hyphen, so changing this field does not
        /// change how they split.
        /// </summary>
        public static string SplitChar = "-";
        public static string HODCaption = "Manager";
        public static string TaxRegime_Yr = "Taxregime_2526";

        public const int MaximumBodyTemp = 120;

        /// <summary>
        /// Spells a rupee amount with Indian grouping (Crore, Lacs, Thousand, Hundred) and an
        /// optional "and N paisa". After rounding to two places, the rupee and fraction parts are
        /// cut from the decimal's string form, then each tier is peeled off from the largest with
        /// division and remainder and spelled by GetWord. 1234567.89 gives words for Twelve Lacs,
        /// Thirty Four Thousand, Five Hundred, Sixty Seven and Eighty Nine paisa.
        /// </summary>
        public static string ConvertNumberToWord(decimal nNumber)
        {
            long lRN = 0;
            long lPaisa = 0;
            string stemp = "";

            // Rounding first keeps at most two fraction digits, so the paisa part below always
            // fits in two digits.
            nNumber = Math.Round(nNumber, 2);

            // The split looks for '.', so it relies on the current culture writing the decimal
            // separator as a point; an integral value such as 250 has no point and all of it goes
            // to rupees.
            if (nNumber.ToString().IndexOf('.') == -1)
            {
                // Amounts at or above 2,147,483,648 make Convert.ToInt32 throw OverflowException,
                // and nothing in this method catches it.
                lRN = Convert.ToInt32(nNumber);
            }
            else
            {
                lRN = Convert.ToInt32(nNumber.ToString().Substring(0, nNumber.ToString().IndexOf('.')));
                // The fraction text is right-padded to two digits so that ".5" means 50 paisa, not
                // 5: 1.5 yields lPaisa 50, while 1.05 yields 5.
                lPaisa = Convert.ToInt32(nNumber.ToString().Substring(nNumber.ToString().IndexOf('.') + 1,
                        nNumber.ToString().Length - (nNumber.ToString().IndexOf('.') + 1)).PadRight(2, '0'));
            }

            string sReturn = "";

            // Each tier takes the quotient as the count to spell and keeps the remainder for the
            // next tier: 12,345,678 spells GetWord(1, "Crore") and leaves 2,345,678.
            if (lRN >= 10000000)
            {
                sReturn = sReturn + " " + GetWord(lRN / 10000000, "Crore");
                lRN = lRN % 10000000;
            }

            // Continuing the trace, 2,345,678 spells GetWord(23, "Lacs") and leaves 45,678 for the
            // Thousand tier.
            if (lRN >= 100000)
            {
                sReturn = sReturn + " " + GetWord(lRN / 100000, "Lacs");
                lRN = lRN % 100000;
            }

            if (lRN >= 1000)
            {
                sReturn = sReturn + " " + GetWord(lRN / 1000, "Thousand");
                lRN = lRN % 1000;
            }


            if (lRN >= 100)
            {
                sReturn = sReturn + " " + GetWord(lRN / 100, "Hundred");
                lRN = lRN % 100;
            }


            // From 20 upward GetWord spells tens and units together (67 gives Sixty Seven); below
            // 20 a single word covers the value.
            if (lRN >= 20)
            {
                sReturn = sReturn + " " + GetWord(lRN, "");
                lRN = lRN % 10;
            }
            else if (lRN > 0)
            {
                sReturn = sReturn + " " + GetWord(lRN, "");
                lRN = 0;
            }

            // A zero fraction makes GetWord skip its loop and return only spaces, so the Trim test
            // below drops the whole "and ... paisa" part.
            stemp = GetWord(lPaisa, " ");

            if (stemp.Trim() != "")
            {
                sReturn = sReturn + " and " + stemp + " paisa";
            }

            // Replace collapses each pair of spaces once; a longer run left by empty suffixes can
            // still leave two spaces inside, and Trim removes only the ends.
            return sReturn.Replace("  ", " ").Trim();
        }


        /// <summary>
        /// Spells a value below a thousand and appends sPrefix as the unit word that follows it.
        /// The loop peels off hundreds by recursion, then a tens word, then one word for 1 to 19:
        /// 345 with "Thousand" gives "Three Hundred Forty Five Thousand" with extra spaces. Zero
        /// skips the loop and returns only a space and the unit.
        /// </summary>
        public static string GetWord(long nNumber, string sPrefix)
        {
            long N = nNumber;
            string s = "";

            while (N > 0)
            {
                if (N > 100)
                {
                    s = s + " " + GetWord(N / 100, "Hundred");
                    N = N % 100;
                }
                else if (N >= 20)
                {
                    // The tens word comes from the tens digit, and the units digit is left for the
                    // next pass: 45 gives Forty, then Five.
                    s = s + " " + GetTwentyWord(N / 10);
                    N = N % 10;
                }
                else
                {
                    s = s + " " + GetLessThanTwentyWord(N);
                    N = 0;
                }
            }
            s = s + " " + sPrefix;
            return s;
        }

        /// <summary>
        /// Maps a tens digit from 2 to 9 to its word; any other digit, including 0 and 1, gives an
        /// empty string because teens are spelled by GetLessThanTwentyWord.
        /// </summary>
        public static string GetTwentyWord(long nNumber)
        {
            string s = "";
            long M = nNumber;
            switch (M)
            {
                case 2:
                    s = "Twenty";
                    break;
                case 3:
                    s = "Thirty";
                    break;
                case 4:
                    s = "Forty";
                    break;
                case 5:
                    s = "Fifty";
                    break;
                case 6:
                    s = "Sixty";
                    break;
                case 7:
                    s = "Seventy";
                    break;
                case 8:
                    s = "Eighty";
                    break;
                case 9:
                    s = "Ninety";
                    break;
            }
            return s;
        }
        /// <summary>
        /// Maps 1 through 19 to their words; 0 and anything else give an empty string, which adds
        /// nothing to the spelled text.
        /// </summary>
        public static string GetLessThanTwentyWord(long nNumber)
        {
            string s = "";

            long M = nNumber;
            switch (M)
            {
                case 1:
                    s = "One";
                    break;
                case 2:
                    s = "Two";
                    break;
                case 3:
                    s = "Three";
                    break;
                case 4:
                    s = "Four";
                    break;
                case 5:
                    s = "Five";
                    break;
                case 6:
                    s = "Six";
                    break;
                case 7:
                    s = "Seven";
                    break;
                case 8:
                    s = "Eight";
                    break;
                case 9:
                    s = "Nine";
                    break;
                case 10:
                    s = "Ten";
                    break;
                case 11:
                    s = "Eleven";
                    break;
                case 12:
                    s = "Twelve";
                    break;
                case 13:
                    s = "Thirteen";
                    break;
                case 14:
                    s = "Fourteen";
                    break;
                case 15:
                    s = "Fifteen";
                    break;
                case 16:
                    s = "Sixteen";
                    break;
                case 17:
                    s = "Seventeen";
                    break;
                case 18:
                    s = "Eighteen";
                    break;
                case 19:
                    s = "Nineteen";
                    break;
            }
            return s;
        }

        /// <summary>
        /// Filters a key press for numeric text boxes. Digits, backspace (code 8) and the point
        /// pass unchanged; any other key is replaced with character code 12, both in the event
        /// itself and in the returned value.
        /// </summary>
        public static char KeyReturn(KeyPressEventArgs e, bool DecimalAllow)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != 8 && !((e.KeyChar == '.')))
            {
                e.KeyChar = (char)12;
            }
            return e.KeyChar;
        }

        /// <summary>
        /// Formats a number with DecimalCount places for display when a field loses focus. Zero
        /// yields "0.00" whatever the count, a count outside 1 to 4 yields an empty string, and the
        /// current culture's decimal separator is used.
        /// </summary>
        public static string Numeric_Lostfocus(float txt, int DecimalCount)
        {
            string Strvalue = "";
            // Conversion.Val serves only the zero test here; the float itself is what gets
            // formatted.
            if (Conversion.Val(txt) != 0)
            {
                switch (DecimalCount)
                {
                    case 1:
                        Strvalue = string.Format("{0:0.0}", txt);
                        break;
                    case 2:
                        Strvalue = string.Format("{0:0.00}", txt);
                        break;
                    case 3:
                        Strvalue = string.Format("{0:0.000}", txt);
                        break;
                    case 4:
                        Strvalue = string.Format("{0:0.0000}", txt);
                        break;
                }
            }
            else
            {
                Strvalue = "0.00";
            }
            return Strvalue;
        }

        /// <summary>
        /// Same rules as the float overload, applied to doubles: 0 gives "0.00", counts 1 to 4 give
        /// that many places, and any other count gives "".
        /// </summary>
        public static string Numeric_Lostfocus(double txt, int DecimalCount)
        {
            string Strvalue = "";
            if (Conversion.Val(txt) != 0)
            {
                switch (DecimalCount)
                {
                    case 1:
                        Strvalue = string.Format("{0:0.0}", txt);
                        break;
                    case 2:
                        Strvalue = string.Format("{0:0.00}", txt);
                        break;
                    case 3:
                        Strvalue = string.Format("{0:0.000}", txt);
                        break;
                    case 4:
                        Strvalue = string.Format("{0:0.0000}", txt);
                        break;
                }
            }
            else
            {
                Strvalue = "0.00";
            }
            return Strvalue;
        }

        /// <summary>
        /// Parses txt with Conversion.Val, which reads the leading number and ignores the rest.
        /// "12.5kg" with a count of 2 formats as 12.50, and text with no leading number counts as
        /// zero, giving "0.00".
        /// </summary>
        public static string Numeric_Lostfocus(string txt, int DecimalCount)
        {
            string Strvalue = "";
            if (Conversion.Val(txt) != 0)
            {
                switch (DecimalCount)
                {
                    case 1:
                        Strvalue = string.Format("{0:0.0}", Conversion.Val(txt));
                        break;
                    case 2:
                        Strvalue = string.Format("{0:0.00}", Conversion.Val(txt));
                        break;
                    case 3:
                        Strvalue = string.Format("{0:0.000}", Conversion.Val(txt));
                        break;
                    case 4:
                        Strvalue = string.Format("{0:0.0000}", Conversion.Val(txt));
                        break;
                }
            }
            else
            {
                Strvalue = "0.00";
            }
            return Strvalue;
        }

        /// <summary>
        /// Two-digit month code for 1 to 12, so 7 becomes "07". Any other number gives an empty
        /// string, and a yyyyMM key built from that result would be short.
        /// </summary>
        public static string GetMonthID(int monthNo)
        {
            string strRet = "";
            switch (monthNo)
            {
                case 1:
                    strRet = "01";
                    break;
                case 2:
                    strRet = "02";
                    break;
                case 3:
                    strRet = "03";
                    break;
                case 4:
                    strRet = "04";
                    break;
                case 5:
                    strRet = "05";
                    break;
                case 6:
                    strRet = "06";
                    break;
                case 7:
                    strRet = "07";
                    break;
                case 8:
                    strRet = "08";
                    break;
                case 9:
                    strRet = "09";
                    break;
                case 10:
                    strRet = "10";
                    break;
                case 11:
                    strRet = "11";
                    break;
                case 12:
                    strRet = "12";
                    break;

            }
            return strRet;
        }

        /// <summary>
        /// Builds the text for the first day of the following month in month/day/year order, with
        /// December rolling over to month 1 of mYear + 1, then steps back one day. The text passes
        /// through FormatDate with format number 6 and then through Convert.ToDateTime, so both
        /// parses use the current culture, which has to read the month first for the result to be
        /// the last day of mMonth.
        /// </summary>
        public static DateTime GetLastDateOfMonth(int mMonth, int mYear)
        {
            DateTime tempDate = Convert.ToDateTime(FormatDate((mMonth == 12 ? 1 : mMonth + 1) + "/01/" + (mMonth == 12 ? mYear + 1 : mYear), 6));
            return Convert.ToDateTime(tempDate).AddDays(-1);
        }


        /// <summary>
        /// Accepts only text that Information.IsDate can parse and that splits on '-' into a
        /// two-character day, a three-character month and a two-character year, such as 05-Jan-24.
        /// A four-digit year or a slash form fails the length checks.
        /// </summary>
        public static bool ValidateDate(string mDate)
        {
            if (Information.IsDate(mDate) == false)
                return false;

            string[] separator = { "-" };
            string[] strlist;

            strlist = mDate.Split(separator, StringSplitOptions.None);

            // validate other parts like - date, year etc.

            if (strlist.Length != 3)
                return false;

            // The day must be written with two characters, so 5-Jan-24 fails even though it parses
            // as a date.
            if (strlist[0].Length != 2)
                return false;

            if (Convert.ToInt16(strlist[0]) < 1 && Convert.ToInt16(strlist[0]) > 32)
                return false;

            // The month part must be exactly three characters, as with an abbreviated month name.
            if (strlist[1].Length != 3)
                return false;

            if (strlist[2].Length != 2)
                return false;

            return true;
        }

        /// <summary>
        /// Checks a time string in one of two shapes, chosen by AMPMFromat: "h:mm am" style with
        /// hours 1 to 12 and an am or pm marker, or 24-hour "h:mm" with hours 0 to 23. Minutes must
        /// be 0 to 59 in both. Leading zeros are optional, so "9:05 pm" and "9:5" each pass their
        /// own checks.
        /// </summary>
        public static bool ValidateTime(string mTime, bool AMPMFromat)
        {
            // Splitting on both the colon and the space turns "09:30 PM" into three parts: hour,
            // minute and marker.
            string[] delim = { ":", " " };
            string[] strlist = mTime.Split(delim, StringSplitOptions.None);
            int n;

            if (AMPMFromat == true)       //hh:mm:ss //(1-12):(00-59):(am/pm)
            {
                // The cap of eight characters fits "hh:mm am"; a seconds part makes the string
                // longer or adds a fourth part, and either way it fails.
                if (mTime.Length > 8)
                    return false;

                if (strlist.Length != 3)
                    return false;

                // TryParse guards both numeric parts first, so the Convert.ToInt32 calls below
                // cannot throw.
                if (!int.TryParse(strlist[0], out n) || !int.TryParse(strlist[1], out n))
                    return false;

                if (Convert.ToInt32(strlist[0]) < 1 || Convert.ToInt32(strlist[0]) > 12)
                    return false;

                if (Convert.ToInt32(strlist[1]) < 0 || Convert.ToInt32(strlist[1]) > 59)
                    return false;

                // The marker is compared case-insensitively, so "AM" and "pm" both pass.
                if (strlist[2].ToLower() != "pm" && strlist[2].ToLower() != "am")
                    return false;
            }
            else     //hh:mm      // (0-23):(00-59)
            {
                // At most five characters, as in "23:59". The split then has to give exactly two
                // parts, so "7:05 " with a trailing space fails because the space adds an empty
                // third part.
                if (mTime.Length > 5)
                    return false;

                if (strlist.Length != 2)
                    return false;

                if (!int.TryParse(strlist[0], out n) || !int.TryParse(strlist[1], out n))
                    return false;

                if (Convert.ToInt32(strlist[0]) < 0 || Convert.ToInt32(strlist[0]) > 23)
                    return false;

                if (Convert.ToInt32(strlist[1]) < 0 || Convert.ToInt32(strlist[1]) > 59)
                    return false;
            }
            return true;
        }


        //formateNo=0 to 133
        public static string FormatDate(DateTime mDate, int formatNo)
        {
            // Format 133 bypasses the list and uses dd-MMM-yyyy with the current culture's month
            // names. Any other number picks that entry from the en-US standard format list, and an
            // index past the end of the list throws.
            CultureInfo enUS = new CultureInfo("en-US", false);

            if (formatNo == 133)
                return string.Format("{0:dd-MMM-yyyy}", mDate);
            else
                return mDate.GetDateTimeFormats(enUS).GetValue(formatNo).ToString();
        }

        /// <summary>
        /// Returns "" for empty text and for "&amp;nbsp;". Format 133 parses with TryParse and
        /// gives "" for unparseable text, while other formats use Convert.ToDateTime, which throws
        /// FormatException on the same text, so the two paths differ on bad input.
        /// </summary>
        public static string FormatDate(string mDate, int formatNo)
        {
            if (mDate != "&nbsp;" && mDate != "")
            {
                CultureInfo enUS = new CultureInfo("en-US", false);

                if (formatNo == 133)
                {
                    DateTime dt;
                    if (DateTime.TryParse(mDate, out dt))
                        return string.Format("{0:dd-MMM-yyyy}", dt);
                    else return string.Empty;
                }
                else
                    return Convert.ToDateTime(mDate).GetDateTimeFormats(enUS).GetValue(formatNo).ToString();
            }
            else
                return "";
        }

        /// <summary>
        /// Parses the time text with Convert.ToDateTime, which assumes today's date when only a
        /// time is given, and returns the chosen en-US format entry. Empty text and "&amp;nbsp;"
        /// give "", and unparseable text throws.
        /// </summary>
        public static string FormatTime(string mTime, int formatNo)
        {
            if (mTime != "&nbsp;" && mTime != "")
            {
                CultureInfo enUS = new CultureInfo("en-US", false);
                return Convert.ToDateTime(mTime).GetDateTimeFormats(enUS).GetValue(formatNo).ToString();
            }
            else
                return "";
        }

        // The format numbers of FormatDate and FormatTime by name: 133 dd-MMM-yyyy, 3 MM/dd/yyyy
        // (en-US's day, month and year in digits), 131 MMMM yyyy, 107 hh:mm AM.
        public enum DATETIME { Display = 133 }
        /// <summary>
        /// Both members are 133, so either name yields the dd-MMM-yyyy output of FormatDate.
        /// </summary>
        public enum DateFormat { Format_dd_MMM_yyyy = 133, ddMonthyyyy = Format_dd_MMM_yyyy }
        public enum dateFormat { ddmmyyyy = 3 }
        public enum gFormatDate { MonthCharYear = 131 }
        public enum TIMEFORMAT { HH_MM_AM = 107 }

        /// <summary>
        /// Default display form: FormatDate(date) equals FormatDate(date, 133), the dd-MMM-yyyy
        /// text.
        /// </summary>
        public static string FormatDate(DateTime mDate)
        {
            return FormatDate(mDate, (int)DATETIME.Display);
        }

        /// <summary>
        /// The typed overloads only cast the enum to its number and defer to FormatDate(DateTime,
        /// int), so an enum member and its raw number give identical text.
        /// </summary>
        public static string FormatDate(DateTime mDate, DATETIME format)
        {
            return FormatDate(mDate, (int)format);
        }

        public static string FormatDate(DateTime mDate, DateFormat format)
        {
            return FormatDate(mDate, (int)format);
        }

        public static string FormatDate(DateTime mDate, gFormatDate format)
        {
            return FormatDate(mDate, (int)format);
        }

        /// <summary>
        /// Casts the format to its number and defers to the string overload, keeping that
        /// overload's handling of empty text and "&amp;nbsp;".
        /// </summary>
        public static string FormatDate(string mDate, DateFormatType format)
        {
            return FormatDate(mDate, (int)format);
        }

        /// <summary>
        /// Casts to the format number and defers to FormatTime(string, int).
        /// </summary>
        public static string FormatTime(string mTime, TIMEFORMAT format)
        {
            return FormatTime(mTime, (int)format);
        }

        /// <summary>
        /// Week of the month for a day number: floor(day / 7 + 0.9) puts days 1 to 7 in week 1,
        /// days 8 to 14 in week 2, and so on. Day 7 computes 1 + 0.9 = 1.9 and floors to 1; day 8
        /// computes about 1.14 + 0.9 = 2.04 and gives 2. Day 0 gives 0.
        /// </summary>
        public static int WeekNumber(int mDay)
        {
            double tempWeekNo = 0;
            tempWeekNo = Convert.ToSingle(mDay) / 7 + 0.9;
            return Convert.ToInt32(Math.Floor(tempWeekNo));
        }

        /// <summary>
        /// Week of the year under the current culture's calendar, with weeks starting on Sunday and
        /// week 1 being the first week that has at least four days of the new year. The first days
        /// of January can therefore be numbered 52 or 53.
        /// </summary>
        public static int WeekNumber_year(DateTime mDay)
        {
            CultureInfo ciCurr = CultureInfo.CurrentCulture;
            int weekNum = ciCurr.Calendar.GetWeekOfYear(mDay, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Sunday);

            return weekNum;
        }

        /// <summary>
        /// Packs a year and a month into a yyyyMM integer. (12, 3) pads to "0012" and "03" and
        /// returns 1203, because leading zeros vanish in the integer; a four-digit year gives the
        /// six digits that GetLastDateOfMonth(int) and GetStartDateOfMonth expect.
        /// </summary>
        public static int MonthYear(int mYear, int mMonth)
        {
            string sYear = String.Format("{0:0000}", Convert.ToDouble(mYear));
            string sMonth = String.Format("{0:00}", Convert.ToDouble(mMonth));

            return Convert.ToInt32(sYear + sMonth);
        }

        /// <summary>
        /// Sends synchronously on the calling thread and returns whether SmtpClient.Send completed.
        /// The parameterless SmtpClient takes its host, port and credentials from the application's
        /// mail settings configuration. A failure returns false without setting ErrMessage, and
        /// this overload does not read the EnableTLS12 setting.
        /// </summary>
        public static bool SendEMail(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML, string mBCC, string mCC)
        {
            MailMessage MailMsg;
            SmtpClient smtpClient = new SmtpClient();
            MailAddress from;

            try
            {
                // MailMessage parses both address strings and throws FormatException for a
                // malformed one, which ends in false.
                MailMsg = new MailMessage(fromAddress, toAddresss);
                MailMsg.Body = msgBody;
                MailMsg.Subject = msgSubject;
                MailMsg.IsBodyHtml = IsbodyHTML;
                // An empty string skips the copy lists, and MailAddressCollection.Add accepts
                // several comma-separated addresses in one string. A null value passes this check
                // and makes Add throw, which also ends in false.
                if (mBCC != "")
                    MailMsg.Bcc.Add(mBCC);
                if (mCC != "")
                    MailMsg.CC.Add(mCC);
                smtpClient.Send(MailMsg);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Base64-encodes the UTF-8 bytes and moves the first two characters to the end: "ab"
        /// encodes as "YWI=" and is returned as "I=YW". ServerDecodeData undoes the rotation before
        /// decoding, so the two methods have to change together. Base64 text is empty or at least
        /// four characters long, so the length test only skips the empty case.
        /// </summary>
        public static string ServerEncodeData(string str)
        {
            StringBuilder encoded_Txt = new StringBuilder();
            UTF8Encoding encoder = new UTF8Encoding();
            byte[] utf8Bytes = encoder.GetBytes(str);

            string sbase64_txt = Convert.ToBase64String(utf8Bytes);

            string stemp = sbase64_txt;
            if (sbase64_txt.Length > 1)
                stemp = sbase64_txt.Substring(2) + sbase64_txt.Substring(0, 2);

            return stemp;
        }

        /// <summary>
        /// Moves the last two characters back to the front and Base64-decodes, so "I=YW" becomes
        /// "YWI=" and then "ab". Empty input returns "". When the rotated text is not valid Base64,
        /// the FormatException is swallowed, DecodedByte stays null, and GetString then throws
        /// ArgumentNullException to the caller; IsConnectionEncrypted builds its answer on that
        /// exception.
        /// </summary>
        public static string ServerDecodeData(string str)
        {
            Byte[] DecodedByte = null;
            string decoded_txt = "";

            if (str != "")
            {
                string stemp = str;
                if (str.Length > 1)
                    stemp = str.Substring(str.Length - 2) + str.Substring(0, str.Length - 2);

                try
                {
                    DecodedByte = Convert.FromBase64String(stemp);
                }
                catch (FormatException fe)
                {

                }
                UTF8Encoding encoder = new UTF8Encoding();
                decoded_txt = encoder.GetString(DecodedByte);
            }
            return decoded_txt;
        }

        /// <summary>
        /// Hands the send to a background thread running SendEMailAsyncro and returns at once, so
        /// true means only that the thread started; the real outcome lands in ErrMessage later. A
        /// background thread does not keep the process alive, so a send still running at shutdown
        /// is abandoned.
        /// </summary>
        public static bool SendEMail(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML)
        {
            try
            {
                System.Threading.Thread thread = new System.Threading.Thread((System.Threading.ThreadStart)delegate()
                {
                    SendEMailAsyncro(fromAddress, toAddresss, msgSubject, msgBody, IsbodyHTML);
                });

                thread.IsBackground = true;
                thread.Start();

                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds and sends one message with the configured SmtpClient, records success or the
        /// exception message in ErrMessage, and returns the same outcome. When the appSettings
        /// value EnableTLS12 is "YES", it switches ServicePointManager to TLS 1.2, a process-wide
        /// setting that also applies to every later connection in the application.
        /// </summary>
        public static bool SendEMailAsyncro(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML)
        {
            MailMessage MailMsg = null;
            SmtpClient smtpClient = new SmtpClient();
            MailAddress from = null;

            try
            {
                MailMsg = new MailMessage(fromAddress, toAddresss);
                MailMsg.Body = msgBody;
                MailMsg.Subject = msgSubject;
                MailMsg.IsBodyHtml = IsbodyHTML;

                // A missing key reads as "" through the null coalescing, so only an explicit "YES"
                // changes the protocol, and the comparison is case-sensitive.
                if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() != string.Empty)
                {
                    if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() == "YES")
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                smtpClient.Send(MailMsg);
                ErrMessage = "Email send successfully";
                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Background variant for a body with one inline image. It returns true once the thread
        /// starts; the worker's outcome is not reported anywhere, because that SendEMailAsyncro
        /// overload never writes ErrMessage.
        /// </summary>
        public static bool SendEMail(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML, bool callFromUtility, string ImgName)
        {
            try
            {
                System.Threading.Thread thread = new System.Threading.Thread((System.Threading.ThreadStart)delegate()
                {
                    SendEMailAsyncro(fromAddress, toAddresss, msgSubject, msgBody, IsbodyHTML, callFromUtility, ImgName);
                });

                thread.IsBackground = true;
                thread.Start();

                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Attaches the file at ImgName and gives it a random Content-ID from 100000 to 9999998.
        /// Every "tempimage" in the body is replaced with "cid:" plus that id, so an HTML img whose
        /// src is tempimage shows the attachment inline. A missing file makes the Attachment
        /// constructor throw, and the method returns false.
        /// </summary>
        public static bool SendEMailAsyncro(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML, bool callFromUtility, string ImgName)
        {
            MailMessage MailMsg;
            SmtpClient smtpClient = new SmtpClient();
            MailAddress from;

            try
            {
                MailMsg = new MailMessage(fromAddress, toAddresss);
                Attachment att = new Attachment(ImgName.ToString());
                Random rnd = new Random();
                att.ContentId = rnd.Next(100000, 9999999).ToString();
                msgBody = msgBody.Replace("tempimage", "cid:" + att.ContentId);
                MailMsg.Body = msgBody;
                MailMsg.Attachments.Add(att);
                MailMsg.Subject = msgSubject;
                MailMsg.IsBodyHtml = IsbodyHTML;
                smtpClient.Send(MailMsg);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Strips the line-break and bold tags that email bodies use, turning breaks into spaces,
        /// then sends on a background thread; true means only that the thread started.
        /// </summary>
        public static bool SendSMS(string mURL, string senderId, string userId, string userPassword, string mobileid, string smsBody)
        {
            try
            {
                smsBody = smsBody.Replace("<br/>", " ");
                smsBody = smsBody.Replace("<br />", " ");
                smsBody = smsBody.Replace("<b>", "");
                smsBody = smsBody.Replace("</b>", "");

                System.Threading.Thread thread = new System.Threading.Thread((System.Threading.ThreadStart)delegate()
                {
                    SendSMSAsyncro(mURL, senderId, userId, userPassword, mobileid, smsBody);
                });

                thread.IsBackground = true;
                thread.Start();

                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending SMS : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds a GET URL entirely from the root web.config appSettings and requests it, without
        /// reading the response body. The query holds the mobile key and number, then the
        /// URL-encoded message, then sender, user and password pairs; each pair is added only when
        /// its key setting or its value setting is non-empty. With MobPre "m" and MsgPre "t", the
        /// query reads "m=" plus MobNoPre and the number, then "&amp;t=" and the encoded text.
        /// </summary>
        public static bool SendSMSAsyncro(string mURL, string senderId, string userId, string userPassword, string mobileid, string smsBody)
        {
            System.Text.StringBuilder mStrSMSUrl = new System.Text.StringBuilder();
            string mURLString;

            try
            {
                mURL = "";
                senderId = "";
                userId = " ";
                userPassword = "";

                // OpenWebConfiguration("~") loads the application's root configuration on each
                // call. An appSettings key used below that is absent gives a null entry whose
                // Value access throws, so every key has to exist, even if its value is empty, or
                // the send returns false.
                Configuration config = WebConfigurationManager.OpenWebConfiguration("~");
                AppSettingsSection section = (AppSettingsSection)config.GetSection("appSettings");


                // Without SMSUrl, the text starts with the mobile key, WebRequest.Create cannot
                // form a URI from it, and the send ends in false.
                if (section.Settings["SMSUrl"].Value != "")
                {
                    mStrSMSUrl.Append(section.Settings["SMSUrl"].Value);
                    mStrSMSUrl.Append("?");
                }
                mStrSMSUrl.Append(section.Settings["MobPre"].Value);
                mStrSMSUrl.Append("=");

                if (section.Settings["MobNoPre"].Value != "")
                    mStrSMSUrl.Append(section.Settings["MobNoPre"].Value);

                mStrSMSUrl.Append(mobileid);
                mStrSMSUrl.Append("&");
                mStrSMSUrl.Append(section.Settings["MsgPre"].Value);
                mStrSMSUrl.Append("=");
                // Only the message is URL-encoded; the other values go into the query exactly as
                // configured.
                mStrSMSUrl.Append(HttpUtility.UrlEncode(smsBody));
                if (section.Settings["SenderIdPre"].Value != "" || section.Settings["SenderIdVal"].Value != "")
                {
                    mStrSMSUrl.Append("&");
                    mStrSMSUrl.Append(section.Settings["SenderIdPre"].Value);
                    mStrSMSUrl.Append("=");
                    mStrSMSUrl.Append(section.Settings["SenderIdVal"].Value);
                }
                if (section.Settings["UserIdPre"].Value != "" || section.Settings["UserIdVal"].Value != "")
                {
                    mStrSMSUrl.Append("&");
                    mStrSMSUrl.Append(section.Settings["UserIdPre"].Value);
                    mStrSMSUrl.Append("=");
                    mStrSMSUrl.Append(section.Settings["UserIdVal"].Value);
                }
                if (section.Settings["PassPre"].Value != "" || section.Settings["PassVal"].Value != "")
                {
                    mStrSMSUrl.Append("&");
                    mStrSMSUrl.Append(section.Settings["PassPre"].Value);
                    mStrSMSUrl.Append("=");
                    mStrSMSUrl.Append(section.Settings["PassVal"].Value);

                }

                WebRequest webRequest = WebRequest.Create(mStrSMSUrl.ToString());
                webRequest.Credentials = CredentialCache.DefaultCredentials;

                try
                {
                    // GetResponse throws WebException for failure status codes and network errors,
                    // and the inner catch turns that into false. The response is closed at once to
                    // release the connection.
                    HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                    webResponse.Close();
                }
                catch (System.Web.HttpException ex1)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns "a,b,,c" into 'a','b','c' for an SQL IN list, dropping empty entries. Input with
        /// no non-empty entries leaves the builder empty, and the final Remove at index -1 then
        /// throws ArgumentOutOfRangeException to the caller.
        /// </summary>
        public static string GetInStringPara(string mString)
        {
            StringBuilder spara = new StringBuilder();
            string[] delim = { "," };
            string[] strArrayRecords;
            strArrayRecords = mString.Split(delim, StringSplitOptions.RemoveEmptyEntries);

            spara.Remove(0, spara.Length);
            for (int i = 0; i < strArrayRecords.Length; i++)
            {
                spara.Append("'");
                spara.Append(strArrayRecords[i].ToString());
                spara.Append("',");

            }
            // Removes the comma after the last quoted item.
            spara.Remove(spara.Length - 1, 1);

            return spara.ToString();
        }

        /// <summary>
        /// Rounds to the nearest ten rupees. The amount is first rounded to a whole rupee with
        /// halves going away from zero; then the last digit decides, 0 to 4 rounding down and 5 to
        /// 9 rounding up. 1234.5 becomes 1235 with remainder 5, so 1240; 1234.4 becomes 1234 with
        /// remainder 4, so 1230. For negatives DivRem gives a negative remainder, which is always
        /// below 5, so -1236 becomes -1230.
        /// </summary>
        public static double roundRupee(double amt)
        {
            double retAmt = 0;
            long tempAmt = 0;
            long remainder = 0;

            amt = Math.Round(amt, MidpointRounding.AwayFromZero);
            tempAmt = Convert.ToInt64(Math.Round(amt, MidpointRounding.AwayFromZero));
            tempAmt = Math.DivRem(tempAmt, 10, out remainder);
            if (remainder < 5)
                retAmt = amt - remainder;
            else
                retAmt = amt + (10 - remainder);

            return retAmt;


        }

        /// <summary>
        /// Splits on every hyphen and keeps empty parts, so "A--B" gives three parts with an empty
        /// middle one.
        /// </summary>
        public static string[] SplitData(string mStr)
        {
            string[] delim = { "-" };
            string[] strRetArray;
            strRetArray = mStr.Split(delim, StringSplitOptions.None);
            return strRetArray;
        }

        /// <summary>
        /// Returns a new one-element separator array holding a hyphen, for callers of String.Split;
        /// it does not read the SplitChar field.
        /// </summary>
        public static string[] getSplitChar()
        {
            string[] delim = { "-" };

            return delim;
        }

        /// <summary>
        /// Reads the template file at mPath line by line and replaces the %modulename%,
        /// %bodymessage%, %urlpath% and %Companyname% placeholders case-sensitively. The lines are
        /// joined with nothing between them, and a placeholder split across two lines is not found.
        /// On any error, such as a missing file, it returns whatever was built so far, which may be
        /// "".
        /// </summary>
        public static string generateEmailMsg(string mPath, string modulename, string mMsg, string mUrl, string mCompName)
        {
            StringBuilder stBuilder = new StringBuilder();
            string mStr = "";

            try
            {
                FileStream objfilestream = new FileStream(mPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader objstreamreader = new StreamReader(objfilestream);
                while ((mStr = objstreamreader.ReadLine()) != null)
                {
                    //read all information from file to a string 
                    mStr = mStr.Replace("%modulename%", modulename);
                    mStr = mStr.Replace("%bodymessage%", mMsg);
                    mStr = mStr.Replace("%urlpath%", mUrl);
                    mStr = mStr.Replace("%Companyname%", mCompName);
                    stBuilder.Append(mStr);
                }

            }
            catch (Exception ex)
            {

            }

            return stBuilder.ToString();
        }

        // The templates GetEmailTemplate knows by its TemplateFor.
        public static class EmailType
        {
            /// <summary>
            /// GetEmailTemplate compares TemplateFor with this value to decide whether to render
            /// the Approve and Reject buttons.
            /// </summary>
            public const string Approve_Reject = "Approve_Reject";
            public const string FinalApp_Status = "FinalApp_Status";
        }

        /// <summary>
        /// Plain alert with no buttons: TemplateFor is empty, so the title gets the " HR Alert - "
        /// prefix and the message is signed HRD.
        /// </summary>
        public static string GetEmailTemplate(string App_Title, string EmpName_TCode, string App_Msg, string Login_Url)
        {
            return GetEmailTemplate(App_Title, EmpName_TCode, App_Msg, Login_Url, "", "", "", "");
        }

        /// <summary>
        /// Builds an HTML alert table: a header row with the coloured title, a body row with the
        /// bold EmpName_TCode followed by App_Msg, optional Approve and Reject buttons, an optional
        /// login link, a sign-off and a footer. TemplateFor shapes the parts: "Approve_Reject" adds
        /// buttons, "bday_annv" drops the prefix and the bold name and signs "From : " plus
        /// EmpName_TCode, "EmailNotiConfig" leaves the sign-off blank, and "Delete" picks its own
        /// colour. An exception, such as a null App_Msg outside the Delete case, returns "".
        /// </summary>
        public static string GetEmailTemplate(string App_Title, string EmpName_TCode, string App_Msg, string Login_Url, string Approve_Url, string Reject_Url, string Company_Name, string TemplateFor)
        {
            try
            {
                StringBuilder stBuilder = new StringBuilder();

                stBuilder.Append("<table style='font-family: Verdana; font-size:18px; border: #B7B7B7 thin solid'");
                stBuilder.Append(" cellpadding='8px' cellspacing='0' width='100%'>");

                stBuilder.Append("<tbody>");
                stBuilder.Append("<tr style='height: 24px; background-color: #efefef'>");
                stBuilder.Append("<td style='font-size: 1.2em; width: 75%; color: ");

                // Colour precedence: "Delete" wins, then the message is searched
                // case-insensitively for "rejected", "lapsed" and "approved" in that order, so a
                // message mentioning both rejected and approved gets the rejected colour.
                if (TemplateFor == "Delete")
                    stBuilder.Append("#FF5353;");
                else if (App_Msg.ToLower().Contains("rejected"))
                    stBuilder.Append("#CF4D4D;");
                else if (App_Msg.ToLower().Contains("lapsed"))
                    stBuilder.Append("goldenrod;");
                else if (App_Msg.ToLower().Contains("approved"))
                    stBuilder.Append("green;");
                else
                    stBuilder.Append("#336699;");

                stBuilder.Append(" border-bottom: #B7B7B7 thin solid'>");

                if (TemplateFor != "bday_annv")
                    stBuilder.Append(" HR Alert - ");

                stBuilder.Append(App_Title);
                stBuilder.Append("</td>");
                stBuilder.Append("<td style='font-size: 0.7em; width: 25%; color: #808080; text-align: right; border-bottom: #B7B7B7 thin solid'>");
                stBuilder.Append("(Auto Generated @teldador)");
                stBuilder.Append("</td>");
                stBuilder.Append("</tr>");
                stBuilder.Append("<tr>");
                stBuilder.Append("<td style='font-size: 0.8em; width: 25%; color: #6c6c6c' colSpan='2'>");
                stBuilder.Append("<br/>");
                stBuilder.Append("<p>");
                stBuilder.Append("<span style='font-weight: bold'>");

                if (TemplateFor != "bday_annv")
                    stBuilder.Append(EmpName_TCode);

                stBuilder.Append("</span>");
                stBuilder.Append(App_Msg);
                stBuilder.Append("</p>");


                if (TemplateFor == "Approve_Reject")
                {
                    // Buttons appear only when at least one URL is non-blank, and each button is
                    // emitted for its own non-blank URL.
                    if (Convert.ToString(Approve_Url ?? "").Trim() != string.Empty || Convert.ToString(Reject_Url ?? "").Trim() != string.Empty)
                    {
                        stBuilder.Append("<p>Please take following appropriate action </p>");

                        stBuilder.Append("<table>");
                        if (Convert.ToString(Approve_Url ?? "").Trim() != string.Empty)
                        {
                            stBuilder.Append("<td><a id=loginurl1 style='font-weight: bold; background-color: #449d44; color: #fff; ");
                            stBuilder.Append(" width: 85px; height: 30px; padding: 4px; font-size: 12px; text-align: center;");
                            stBuilder.Append(" border-style: none; text-decoration: none; white-space: nowrap; display: block;line-height: 28px;' href='");

                            stBuilder.Append(Approve_Url);
                            stBuilder.Append("'>Approve</a></td>");
                        }

                        // The inner table is closed on both paths: after the Reject cell when a
                        // reject URL exists, or by the else branch, so an approve-only message
                        // still gets a closed table.
                        if (Convert.ToString(Reject_Url ?? "").Trim() != string.Empty)
                        {
                            stBuilder.Append("<td><span style='font-weight: bold; font-size: 13px;color: #676161;'>");
                            stBuilder.Append("OR");
                            stBuilder.Append("</span></td>");

                            stBuilder.Append("<td><a id=loginurl0 style='font-weight: bold; text-decoration: none; background-color: #c9302c;");
                            stBuilder.Append("border-color: #ac2925; width: 85px; height: 30px; color: #fff; padding: 4px;");
                            stBuilder.Append("font-size: 12px; text-align: center; display: block; line-height: 28px;' href='");
                            stBuilder.Append(Reject_Url);
                            stBuilder.Append("'>Reject</a></td></table>");
                        }
                        else
                            stBuilder.Append("</table>");
                    }
                }

                // The login link block does not depend on TemplateFor and appears whenever
                // Login_Url is non-blank.
                if (Convert.ToString(Login_Url ?? "").Trim() != string.Empty)
                {

                    stBuilder.Append("For further details please login to the link mentioned below.");
                    stBuilder.Append("<br/>");
                    stBuilder.Append("Login URL : ");
                    stBuilder.Append("<a id=loginurl style='font-weight: bold; color: #2967a5; text-decoration: none' href='");
                    stBuilder.Append(Login_Url);
                    stBuilder.Append("'>Click Here</a>");
                    stBuilder.Append("<br/>");
                }

                stBuilder.Append("<p>");

                // Sign-off: "bday_annv" mails name the sender from EmpName_TCode,
                // "EmailNotiConfig" has none, and every other kind is signed HRD.
                if (TemplateFor == "bday_annv")
                {
                    stBuilder.Append("From : ");
                    stBuilder.Append(EmpName_TCode);
                }
                else if (TemplateFor == "EmailNotiConfig")
                { }
                else
                    stBuilder.Append("HRD");

                stBuilder.Append("<br/>");
                stBuilder.Append("<span style='font-weight: bold'>");
                stBuilder.Append("</span>");
                stBuilder.Append("</p>");

                stBuilder.Append("<br/>");
                stBuilder.Append("</td>");
                stBuilder.Append("</tr>");
                stBuilder.Append("<tr>");
                stBuilder.Append("<td style='font-size: 0.7em; width: 100%; color: #6c6c6c; height: 18px; background-color: #f4f4f4; border-top: #B7B7B7 thin solid'");
                stBuilder.Append(" colSpan='2'>");
                stBuilder.Append("* This is a system generated Email. Please do not reply.");
                stBuilder.Append("</td>");
                stBuilder.Append("</tr>");
                stBuilder.Append("</tbody>");
                stBuilder.Append("</table>");

                return stBuilder.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        public static string MaxVouchNo(string str, ref string ErrStr)
        {
            try
            {
                string mTemp = "";
                string mNo = "";
                string mAccountNo = "";
                string mRet = "";
                string mChrNo = "";
                int i = 0;
                int ThreeSize = 0;

                mTemp = str;
                i = mTemp.Length;
                // Walks back from the end while characters are numeric. The loop stops at index 1,
                // so the first character always stays in the prefix: "12345" keeps "1" and
                // increments "2345", giving "12346".
                for (; i > 1; i--)
                {
                    mChrNo = mTemp.Substring(i - 1, 1);
                    if (Information.IsNumeric(mChrNo) == false)
                    {
                        break;
                    }
                    mNo = mChrNo + mNo.Trim();
                }
                // The carry case, where the incremented number has one more digit than the current
                // one (99 to 100), so one fewer padding zero is needed. For "INV0099", mNo "0099"
                // is 99, and 4 - 2 - 1 gives one zero in front of "100".
                if (Convert.ToString(Convert.ToDouble(mNo)).Length < Convert.ToString(Convert.ToDouble(mNo) + 1).Length)
                {
                    // When there is no padding to give up, as in "99", nothing is added and the
                    // number simply grows by a digit.
                    if (mNo.Length < Convert.ToString(Convert.ToDouble(mNo) + 1).Length) { }
                    else
                    {
                        ThreeSize = mNo.Length - Convert.ToString(Convert.ToDouble(mNo)).Trim().Length - 1;
                        mAccountNo = new string('0', ThreeSize);
                    }

                }
                else
                {
                    if (mNo.Trim() != "")
                    {
                        // Without a carry, the padding is the digit count minus the significant
                        // digits: "0012" gives 4 - 2 = 2 zeros in front of 13.
                        ThreeSize = mNo.Length - Convert.ToString(Convert.ToDouble(mNo)).Trim().Length;
                        mAccountNo = new string('0', ThreeSize);
                    }
                }
                // The result joins the prefix before the trailing digits, the padding, and the
                // incremented value.
                mRet = mTemp.Substring(0, mTemp.Length - mNo.Trim().Length) + mAccountNo + Convert.ToString(Convert.ToDouble(mNo) + 1);
                return mRet;
            }
            catch (NullReferenceException ex)
            {
                ErrStr = ex.Message;
                return "";
            }
            catch (Exception ex)
            {
                ErrStr = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Points a SqlDataSource at an OLE DB connection. The query becomes the select command,
        /// the provider name is fixed, and mProvider carries the encoded connection string, which
        /// ServerDecodeData turns back into plain text.
        /// </summary>
        public static void ConnectGrid(ref SqlDataSource mSqlSource, string qry, string mProvider)
        {
            mSqlSource.SelectCommand = qry;
            mSqlSource.ProviderName = "System.Data.Oledb";
            mSqlSource.ConnectionString = ServerDecodeData(mProvider);
        }

        /// <summary>
        /// Loads ~/UserData/EmailTemplate/&lt;TemplateName&gt;.html and replaces each dictionary
        /// key with its value wherever it appears. Keys are applied in the dictionary's enumeration
        /// order, so a value that contains a later key gets replaced too. A null dictionary returns
        /// the file unchanged, and a missing file or a missing HttpContext returns "".
        /// </summary>
        public static string CreateTemplate(string TemplateName, Dictionary<string, string> Dict)
        {
            string sReturn = "";
            try
            {
                sReturn = File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/UserData/EmailTemplate/" + TemplateName + ".html"));

                if (Dict != null)
                {
                    for (int i = 0; i < Dict.Count; i++)
                    {
                        if (sReturn.Contains(Dict.Keys.ElementAt(i)))
                        {
                            sReturn = sReturn.Replace(Dict.Keys.ElementAt(i), Dict.Values.ElementAt(i));
                        }
                    }
                    return sReturn;
                }
                else
                    return sReturn;
            }
            catch (Exception ex)
            {
                return "";
            }

        }

        // The DbType of a SqlDataSource parameter of the given type.
        public static DbType SqlDbType(TypeCode typeCode)
        {
            // TypeCode.DateTime maps to DbType.DateTime and TypeCode.String to DbType.String, for
            // use when adding SqlDataSource parameters.
            return Parameter.ConvertTypeCodeToDbType(typeCode);
        }

        /// <summary>
        /// Returns the first table of the DataSet after removing it from that set; a DataTable can
        /// belong to only one DataSet, so the caller can then add it elsewhere. The source set is
        /// changed, and its other tables shift down by one. Null input or a set with no tables
        /// returns null.
        /// </summary>
        public static DataTable getDataTable(DataSet dsSource)
        {
            try
            {
                DataTable dtReturn = new DataTable();
                if (dsSource != null)
                {
                    if (dsSource.Tables.Count > 0)
                    {
                        dtReturn = dsSource.Tables[0];
                        dsSource.Tables.Remove(dtReturn);
                    }
                    else
                        dtReturn = null;
                }
                else
                    dtReturn = null;
                return dtReturn;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        //   To decode form html encoded string
        public static string HtmlDecode(string pValue)
        {
            // Null passes through; otherwise the result is trimmed. HttpContext.Current has to
            // exist, or the call throws to the caller.
            if (pValue == null)
                return pValue;
            string tReturn = (HttpContext.Current.Server.HtmlDecode(pValue)).Trim();
            return tReturn;
        }

        //   To encode to html encoded string
        public static string HtmlEncode(string pValue)
        {
            // Mirror of HtmlDecode: null passes through, the output is trimmed, and an HTTP
            // context is required.
            if (pValue == null)
                return pValue;
            string tReturn = (HttpContext.Current.Server.HtmlEncode(pValue)).Trim();
            return tReturn;
        }

        /// <summary>
        /// Prefix for the file names of WriteLog and WriteLogText: the date as ddMMyyyy and the
        /// extension are appended directly, so a value ending in a directory separator gives one
        /// file per day inside that folder. While it is empty, both log methods write nothing.
        /// </summary>
        private static string _LogFilePath = string.Empty;
        public static string LogFilePath
        {
            get { return _LogFilePath; }
            set { _LogFilePath = value; }
        }

        
        /// <summary>
        /// Message-only entry; the exception is null.
        /// </summary>
        public static void WriteLog(string pLogMsg, string pModule = "", string pSubModule = "")
        {
            WriteLog(pLogMsg, null, pModule, pSubModule);
        }

        /// <summary>
        /// Exception-only entry; the exception's own message is logged as exMsg because no text
        /// message is given.
        /// </summary>
        public static void WriteLog(Exception pException, string pModule = "", string pSubModule = "")
        {
            WriteLog(null, pException, pModule, pSubModule);
        }

        /// <summary>
        /// Appends one logEntry element to the day's XML file under LogFilePath. The entry holds
        /// module, submodule, date, 12-hour time, the message or the exception message, a short
        /// source and location taken from the stack trace, and the client IP. The first entry of a
        /// day creates the folder and the file; later entries load the whole document, append and
        /// save it again. Every failure is swallowed, so logging never throws into the caller.
        /// </summary>
        public static void WriteLog(string pLogMsg, Exception pException, string pModule = "", string pSubModule = "")
        {

            try
            {
                pLogMsg = Convert.ToString(pLogMsg ?? "").Trim();
                if (pLogMsg == string.Empty && pException == null)
                    return;

                if (_LogFilePath.Trim() == string.Empty)
                    return;

                // One file per calendar day: the prefix, today's date as ddMMyyyy, and ".xml".
                var LogPath = _LogFilePath.Trim() + string.Format("{0:ddMMyyyy}", DateTime.Now) + ".xml";
                var fileName = string.Empty;
                var methodName = string.Empty;
                var lineNum = string.Empty;
                int startAt = 0;
                int endAt = 0;
                int lastDot = 0;
                string ip = string.Empty;

                try
                {
                    // The request's client address is used when there is an HTTP context; outside
                    // a request the property access throws, and the catch leaves ip empty.
                    ip = Convert.ToString(System.Web.HttpContext.Current.Request.UserHostAddress ?? "");
                }
                catch
                {
                    ip = string.Empty;
                }

                try
                {
                    // Falls back to the second address of this machine's host entry; with fewer
                    // than two addresses the index throws and ip stays empty.
                    if (ip.Trim() == string.Empty)
                        ip = Dns.GetHostAddresses(Dns.GetHostName())[1].ToString();
                }
                catch
                {
                    ip = string.Empty;
                }

                if (pException != null)
                {
                    if (Convert.ToString(pException.StackTrace ?? "").Trim() != string.Empty)
                    {
                        if (Convert.ToString(pException.StackTrace ?? "").Contains("\\") && Convert.ToString(pException.StackTrace ?? "").Contains(".") && Convert.ToString(pException.StackTrace ?? "").Contains(":"))
                        {
                            startAt = Convert.ToString(pException.StackTrace ?? "").Trim().LastIndexOf("\\");
                            fileName = Convert.ToString(pException.StackTrace ?? "").Trim().Substring(startAt + 1);
                            lastDot = fileName.LastIndexOf(".");
                            methodName = fileName.Substring(0, lastDot);
                            endAt = fileName.LastIndexOf(":");
                            lineNum = fileName.Substring(endAt + 1);
                            if (methodName.Length > 0)
                                methodName = " " + methodName;

                            if (lineNum.Length > 0)
                                lineNum = " " + lineNum;
                        }
                    }
                }
                // A new file gets the XML declaration and the root "log" element around its first
                // entry; the else branch appends to DocumentElement and so needs that root to
                // exist.
                if (!File.Exists(LogPath))
                {
                    FileInfo fi = new FileInfo(LogPath);
                    fi.Directory.Create();

                    XmlTextWriter xmw = new XmlTextWriter(LogPath, null);

                    xmw.Formatting = Formatting.Indented;
                    xmw.WriteStartDocument(false);
                    xmw.WriteStartElement("log");
                    xmw.WriteStartElement("logEntry");
                    xmw.WriteElementString("Module", Convert.ToString(pModule ?? ""));
                    xmw.WriteElementString("SubModule", Convert.ToString(pSubModule ?? ""));
                    xmw.WriteElementString("Date", string.Format("{0:dd-MMM-yyyy}", DateTime.Now));
                    xmw.WriteElementString("Time", string.Format("{0:hh:mm tt}", DateTime.Now));

                    // Msg and exMsg are alternatives: the exception's own message is written only
                    // when no text message was given, while exMsgDetail is written for every
                    // exception.
                    if (pLogMsg != string.Empty)
                        xmw.WriteElementString("Msg", pLogMsg);

                    if (pException != null)
                    {
                        if (pLogMsg == string.Empty)
                            xmw.WriteElementString("exMsg", Convert.ToString(pException.Message ?? ""));

                        xmw.WriteElementString("exMsgDetail", Convert.ToString(pException.Source ?? "") + methodName + lineNum);
                    }

                    xmw.WriteElementString("IP", ip);
                    xmw.WriteEndElement();

                    xmw.WriteEndElement();
                    xmw.WriteEndDocument();
                    xmw.Flush();
                    xmw.Close();
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    // Loading and saving the whole file for each entry keeps it well-formed XML,
                    // at a cost that grows with the number of entries that day.
                    doc.Load(LogPath);

                    XmlNode xmlnode = doc.CreateNode(XmlNodeType.Element, "logEntry", "");

                    XmlElement xmlmodule = doc.CreateElement("Module"); xmlmodule.InnerText = Convert.ToString(pModule ?? "");
                    xmlnode.AppendChild(xmlmodule);

                    XmlElement xmlsubmodule = doc.CreateElement("SubModule"); xmlsubmodule.InnerText = Convert.ToString(pSubModule ?? "");
                    xmlnode.AppendChild(xmlsubmodule);

                    XmlElement xmldate = doc.CreateElement("Date"); xmldate.InnerText = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
                    xmlnode.AppendChild(xmldate);

                    XmlElement xmltime = doc.CreateElement("Time"); xmltime.InnerText = string.Format("{0:hh:mm tt}", DateTime.Now);
                    xmlnode.AppendChild(xmltime);

                    if (pLogMsg != string.Empty)
                    {
                        XmlElement xmlmsg = doc.CreateElement("Msg"); xmlmsg.InnerText = pLogMsg;
                        xmlnode.AppendChild(xmlmsg);
                    }

                    if (pException != null)
                    {
                        if (pLogMsg == string.Empty)
                        {
                            XmlElement xmlexmsg = doc.CreateElement("exMsg"); xmlexmsg.InnerText = Convert.ToString(pException.Message ?? "");
                            xmlnode.AppendChild(xmlexmsg);
                        }

                        XmlElement xmlexmsgdetail = doc.CreateElement("exMsgDetail"); xmlexmsgdetail.InnerText = Convert.ToString(pException.Source ?? "") + methodName + lineNum;
                        xmlnode.AppendChild(xmlexmsgdetail);
                    }

                    XmlElement xmlip = doc.CreateElement("IP"); xmlip.InnerText = ip;
                    xmlnode.AppendChild(xmlip);

                    doc.DocumentElement.AppendChild(xmlnode);
                    doc.Save(LogPath);
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Reversible character shift, applied only when uCode is 27; any other code returns the
        /// text unchanged. Each character code moves by 21, added or subtracted by position: when
        /// the length is even, odd positions (1-based) add and even positions subtract, and when
        /// the length is odd the signs swap. "ab" becomes "v" (97 + 21) and "M" (98 - 21), giving
        /// "vM".
        /// </summary>
        public static string EnCodePwd(String mPwd, byte uCode)
        {
            String mRet = "";
            byte temp = 0;
            int I = 1;

            if (uCode == 27)
            {
                if (mPwd.Length > 0)
                {
                    while ((I <= mPwd.Length))
                    {
                        // Convert.ToByte throws OverflowException when the shifted code leaves the
                        // range 0 to 255, for example a character below code 21 in a subtracting
                        // position. Strings.Asc and Chr use the system ANSI code page for codes
                        // above 127.
                        temp = Convert.ToByte(Strings.Asc(Strings.Mid(mPwd, I, 1)) + Math.Round(Convert.ToDouble(21)) * ((I / 2.0 == ((int)(I / 2.0))) ? -1 : 1) * ((Strings.Len(mPwd) / 2.0 == ((int)(Strings.Len(mPwd) / 2.0))) ? 1 : -1));
                        mRet = mRet + Strings.Chr(temp).ToString();
                        I++;
                    }
                }
            }
            else
                mRet = mPwd;

            return mRet;
        }


        /// <summary>
        /// Inverse of EnCodePwd for uCode 27. 527 * 4 / 100 is 21.08, which rounds to 21, the same
        /// step, and the product of the two sign factors equals the encoder's, so subtracting it
        /// cancels the shift: "vM" returns to "ab". Other codes return the text unchanged.
        /// </summary>
        public static string dCodePwd(string mPwd, byte uCode)
        {
            String mRet = "";
            byte temp = 0;
            int I = 1;

            if (uCode == 27)
            {
                if (mPwd.Length > 0)
                {
                    while ((I <= mPwd.Length))
                    {
                        temp = Convert.ToByte(Strings.Asc(Strings.Mid(mPwd, I, 1)) - Math.Round(Convert.ToDouble(527) * 4 / 100) * ((I / 2.0 == ((int)(I / 2.0))) ? 1 : -1) * ((Strings.Len(mPwd) / 2.0 == ((int)(Strings.Len(mPwd) / 2.0))) ? -1 : 1));
                        mRet = mRet + Strings.Chr(temp).ToString();
                        I += 1;
                    }
                }
            }
            else
                mRet = mPwd;

            return mRet;
        }

        /// <summary>
        /// Draws random bytes one at a time from the cryptographic generator and keeps only codes
        /// 49 to 57 and 97 to 122, that is the digits 1 to 9 and lowercase a to z; 0 never appears.
        /// Only 35 of the 256 byte values are kept, so about seven draws are needed per character.
        /// A size of zero or less returns "".
        /// </summary>
        public static string GetRandomString(int size)
        {
            string mRet = string.Empty;
            int tmp = 0;
            byte[] buffer = new byte[1];
            int I = 1;

            using (System.Security.Cryptography.RandomNumberGenerator r = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                while ((I <= size))
                {
                    r.GetBytes(buffer);
                    tmp = buffer[0];
                    if ((tmp >= 49 && tmp <= 57) || (tmp >= 97 && tmp <= 122))
                    {
                        mRet += Strings.Chr(tmp).ToString();
                        I += 1;
                    }
                }
            }

            return mRet;
        }

        /// <summary>
        /// Accepts the literal "pannotavbl" in any case. Otherwise it requires exactly ten
        /// characters shaped as five capitals, four digits and a capital, with "P" as the fourth
        /// character. "ABCPE1234F" passes, while "ABCDE1234F" fails on the fourth character.
        /// </summary>
        public static bool ValidatePANNo(string mPAN)
        {

            int mCnt = 0;

            if (mPAN.ToLower() == "pannotavbl")
                return true;
            // Length is checked before trimming, so padding spaces count and make the string fail.
            if (mPAN.Length != 10)
                return false;
            if (mPAN.Trim().Contains("!") || mPAN.Trim().Contains("#") || mPAN.Trim().Contains("@") || mPAN.Trim().Contains("$") || mPAN.Trim().Contains("%") || mPAN.Trim().Contains("&") || mPAN.Trim().Contains("^") || mPAN.Trim().Contains("*") || mPAN.Trim().Contains("?") || mPAN.Trim().Contains("<") || mPAN.Trim().Contains(">") || mPAN.Trim().Contains("(") || mPAN.Trim().Contains(")") || mPAN.Trim().Contains(",") || mPAN.Trim().Contains(".") || mPAN.Trim().Contains(":") || mPAN.Trim().Contains("~") || mPAN.Trim().Contains("`") || mPAN.Trim().Contains("_") || mPAN.Trim().Contains("-") || mPAN.Trim().Contains("+") || mPAN.Trim().Contains("/") || mPAN.Trim().Contains(@"\") || mPAN.Trim().Contains("[") || mPAN.Trim().Contains("]") || mPAN.Trim().Contains("{") || mPAN.Trim().Contains("}") || mPAN.Trim().Contains("=") || mPAN.Trim().Contains("'") || mPAN.Trim().Contains(Convert.ToString(Strings.Chr(34))) || mPAN.Trim().Contains(";"))
                return false;
            //don't allow special char //don't allow space 

            for (mCnt = 0; mCnt < 5; mCnt++)
            {
                // Codes 60 to 90 span '<', '=', '>', '?', '@' and A to Z. The punctuation list
                // above already rejects those five, so only capital letters get through here, and
                // lowercase letters fail.
                if (Strings.Asc(mPAN.Trim().Substring(mCnt, 1)) < 60 || Strings.Asc(mPAN.Trim().Substring(mCnt, 1)) > 90)
                    return false;
            }

            if (Strings.Asc(mPAN.Trim().Substring(9, 1)) < 60 || Strings.Asc(mPAN.Trim().Substring(9, 1)) > 90)
                return false;

            //if pos 4 is not P 
            if (mPAN.Trim().Substring(3, 1) != "P")
                return false;

            // Positions 6 to 9 must be the digits 0 to 9 (codes 48 to 57).
            for (mCnt = 5; mCnt < 9; mCnt++)
            {
                if (Strings.Asc(mPAN.Trim().Substring(mCnt, 1)) < 48 || Strings.Asc(mPAN.Trim().Substring(mCnt, 1)) > 57)
                    return false;
            }

            return true;

        }

        /// <summary>
        /// Renders a dictionary as a two-row HTML table: one header cell per key, then one value
        /// cell per value in the same order. A key that also appears in dFilter gets a data-
        /// attribute named after its filter value, so key "Amount" with filter "amt" gives &lt;td
        /// data-amt&gt;. Null or empty details yield "".
        /// </summary>
        public static string FormatWorkFlowAppDetails(Dictionary<string, string> dDetails, Dictionary<string, string> dFilter)
        {
            try
            {
                StringBuilder sbTemp = new StringBuilder();
                StringBuilder sbLabel = new StringBuilder();
                StringBuilder sbValue = new StringBuilder();

                // A null filter is replaced by a dictionary holding only an empty key, so the
                // Contains test below needs no null check.
                if (dFilter == null)
                {
                    dFilter = new Dictionary<string, string>();
                    dFilter.Add("", "");
                }

                if (dDetails != null)
                {
                    if (dDetails.Count > 0)
                    {
                        // The table is opened in the label builder and closed in the value
                        // builder, so the two have to be joined in this order.
                        sbLabel.Append("<table>");
                        sbLabel.Append("<tr class='SpineTDLight'>");

                        sbValue.Append("<tr>");
                        foreach (var dItem in dDetails)
                        {
                            sbLabel.Append("<th>");
                            sbLabel.Append(dItem.Key);
                            sbLabel.Append("</th>");

                            if (dFilter.Keys.Contains(dItem.Key))
                            {
                                sbValue.Append("<td data-");
                                sbValue.Append(dFilter[dItem.Key]);
                                sbValue.Append(">");
                            }
                            else
                                sbValue.Append("<td>");

                            sbValue.Append(dItem.Value);
                            sbValue.Append("</td>");
                        }
                        sbLabel.Append("</tr>");
                        sbValue.Append("</tr>");
                        sbValue.Append("</table>");
                    }
                }
                sbTemp.Append(sbLabel.ToString());
                sbTemp.Append(sbValue.ToString());

                return sbTemp.ToString();
            }
            catch (Exception ex)
            {
                return String.Empty;
            }
        }



        /// <summary>
        /// Background send with a file attachment; true means the thread started. The worker
        /// records success in ErrMessage, but not a failed send.
        /// </summary>
        public static bool SendEMaildWithAttachment(string fromAddress, string toAddresss, string msgSubject, string msgBody, string msgAttachment, bool IsbodyHTML)
        {
            try
            {
                System.Threading.Thread thread = new System.Threading.Thread((System.Threading.ThreadStart)delegate()
                {
                    SendEMailAttchAsyncro(fromAddress, toAddresss, msgSubject, msgBody, msgAttachment, IsbodyHTML);
                });

                thread.IsBackground = true;
                thread.Start();

                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Attaches the file at msgAttachment by its path, applies the EnableTLS12 rule and sends.
        /// A missing file makes the Attachment constructor throw, which ends in false.
        /// </summary>
        public static bool SendEMailAttchAsyncro(string fromAddress, string toAddresss, string msgSubject, string msgBody, string msgAttachment, bool IsbodyHTML)
        {
            MailMessage MailMsg = null;
            SmtpClient smtpClient = new SmtpClient();
            MailAddress from = null;

            try
            {
                MailMsg = new MailMessage(fromAddress, toAddresss);
                MailMsg.Body = msgBody;
                MailMsg.Subject = msgSubject;
                MailMsg.Attachments.Add(new Attachment(msgAttachment));
                MailMsg.IsBodyHtml = IsbodyHTML;

                if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() != string.Empty)
                {
                    if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() == "YES")
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                smtpClient.Send(MailMsg);
                ErrMessage = "Email send successfully";
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Fixed list of menu_info SrId values that GetWebPayrollDBRestrictedMenusStr excludes from
        /// menu queries; adding or removing an id here changes which menus that filter hides.
        /// </summary>
        public static List<int> GetWebPayrollDBRestrictedMenusList()
        {
            try
            {
                List<int> restrictedMenusList = new List<int>();

                restrictedMenusList.Add(326);
                restrictedMenusList.Add(629);
                restrictedMenusList.Add(328);
                restrictedMenusList.Add(329);
                restrictedMenusList.Add(330);
                restrictedMenusList.Add(331);
                restrictedMenusList.Add(332);
                restrictedMenusList.Add(333);
                restrictedMenusList.Add(334);
                restrictedMenusList.Add(335);
                restrictedMenusList.Add(336);
                restrictedMenusList.Add(337);
                restrictedMenusList.Add(637);
                restrictedMenusList.Add(638);

                restrictedMenusList.Add(338);
                restrictedMenusList.Add(452);
                restrictedMenusList.Add(458);
                restrictedMenusList.Add(459);
                restrictedMenusList.Add(509);

                restrictedMenusList.Add(327);
                restrictedMenusList.Add(465);
                restrictedMenusList.Add(466);

                restrictedMenusList.Add(460);
                restrictedMenusList.Add(510);
                restrictedMenusList.Add(463);
                restrictedMenusList.Add(461);
                restrictedMenusList.Add(668);
                restrictedMenusList.Add(462);
                restrictedMenusList.Add(628);
                restrictedMenusList.Add(669);
                restrictedMenusList.Add(670);

                restrictedMenusList.Add(627);
                restrictedMenusList.Add(467);
                restrictedMenusList.Add(468);
                restrictedMenusList.Add(469);

                restrictedMenusList.Add(131);

                return restrictedMenusList;
            }
            catch (Exception ex)
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Produces " AND menu_info.SrId not in  (326,629,...) " for appending to a WHERE clause,
        /// so the query has to have menu_info as a table name or alias. The ids come from code as
        /// integers and are joined with commas.
        /// </summary>
        public static string GetWebPayrollDBRestrictedMenusStr()
        {
            try
            {
                List<int> restrictedMenusList = GetWebPayrollDBRestrictedMenusList();
                string restrictedMenusStr = " AND menu_info.SrId not in  (" + string.Join(",", restrictedMenusList) + ") ";
                return restrictedMenusStr;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the boolean "IsWebPayrollDB" from the session. When the value was never set, the
        /// request is transferred to SessionExp.aspx, and other errors go to ErrorPage.aspx.
        /// Server.Transfer ends the current request by raising ThreadAbortException, which is
        /// rethrown unchanged so the general handler does not catch it and transfer a second time.
        /// </summary>
        public static bool IsWebPayrollDB()
        {
            // A new Page is used only to reach the current request's Session and Server objects.
            Page currentPage = new Page();
            try
            {
                bool IsTorravanWebPayrollDB = false;
                bool IsTorravanWebPayrollDB_Set = false;

                if (currentPage.Session != null)
                {
                    if (currentPage.Session["IsWebPayrollDB"] != null)
                    {
                        IsTorravanWebPayrollDB_Set = true;
                        IsTorravanWebPayrollDB = Convert.ToBoolean(currentPage.Session["IsWebPayrollDB"]);
                    }
                }

                // The _Set flag separates a stored false, which is returned, from no value at all,
                // which sends the request to SessionExp.aspx.
                if (!IsTorravanWebPayrollDB_Set)
                    currentPage.Server.Transfer("~/SessionExp.aspx", false);

                return IsTorravanWebPayrollDB;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                currentPage.Server.Transfer("~/ErrorPage.aspx", false);
                return false;
            }
        }

        /// <summary>
        /// Creates the change-log table used with InsertUpdateDt: eight string columns keyed by
        /// ctrlID, so each control appears at most once. The menu and module names become column
        /// defaults, trimmed and cut to 100 characters, so every row added later inherits them. A
        /// null name throws on Trim, and the method returns null.
        /// </summary>
        public static DataTable CreateSettingsLogTable(string DTopMenuName, string DModuleName)
        {
            DataTable dtSetLog = null;
            try
            {
                dtSetLog = new DataTable();

                dtSetLog.Columns.Add(new DataColumn("TopMenuName", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("ModuleName", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("fieldCaption", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("ctrlID", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("oldValue", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("newValue", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("LogDesc", Type.GetType("System.String")));
                dtSetLog.Columns.Add(new DataColumn("ActionId", Type.GetType("System.String")));

                // With ctrlID as the primary key, adding a second row for the same control raises
                // ConstraintException.
                dtSetLog.PrimaryKey = new DataColumn[] { dtSetLog.Columns["ctrlID"] };

                if (DTopMenuName.Trim() != "")
                {
                    if (DTopMenuName.Trim().Length > 100)
                        dtSetLog.Columns["TopMenuName"].DefaultValue = DTopMenuName.Trim().Substring(0, 100);
                    else
                        dtSetLog.Columns["TopMenuName"].DefaultValue = DTopMenuName.Trim();
                }

                if (DModuleName.Trim() != "")
                {
                    if (DModuleName.Trim().Length > 100)
                        dtSetLog.Columns["ModuleName"].DefaultValue = DModuleName.Trim().Substring(0, 100);
                    else
                        dtSetLog.Columns["ModuleName"].DefaultValue = DModuleName.Trim();
                }

                // newValue starts as DBNull and is filled only when InsertUpdateDt sees a changed
                // value, so a row still holding DBNull was not changed.
                dtSetLog.Columns["newValue"].DefaultValue = System.DBNull.Value;

                return dtSetLog;
            }
            catch (Exception ex)
            {
                dtSetLog = null;
                return null;
            }
        }

        /// <summary>
        /// Records setting changes in the table from CreateSettingsLogTable. "I" stores a control's
        /// starting value. "U" later compares the control's current value and, if it differs, fills
        /// newValue, ActionId and a LogDesc sentence. "C" adds a free-text row with the title as
        /// LogDesc. Tables missing the needed columns, unknown actions and all errors, such as a
        /// repeated ctrlID on an "I" or "C" row, change nothing.
        /// </summary>
        public static void InsertUpdateDt(DataTable dt, string mTitle, string ctrlID, string ctrlValue, string mAction, string mUserAction)
        {
            try
            {
                if (dt != null)
                {
                    mTitle = mTitle.Trim();
                    // Values are trimmed before they are stored and compared, so a change in
                    // surrounding spaces alone is not logged.
                    ctrlValue = ctrlValue.Trim();
                    if (dt.Columns.Contains("ctrlID") && dt.Columns.Contains("oldValue") && dt.Columns.Contains("newValue") && dt.Columns.Contains("fieldCaption"))
                    {
                        if (mAction == "I")
                        {
                            DataRow drAdd = dt.NewRow();
                            drAdd["fieldCaption"] = mTitle;
                            drAdd["ctrlID"] = ctrlID;
                            drAdd["oldValue"] = ctrlValue;
                            drAdd["ActionId"] = mUserAction;
                            dt.Rows.Add(drAdd);
                        }
                        else if (mAction == "U")
                        {
                            string OldValue = "";
                            string ONV = "";
                            string NV = "";
                            // Single quotes are doubled so that a ctrlID containing a quote still
                            // forms a valid filter expression.
                            DataRow[] drRows = dt.Select("ctrlID = '" + (ctrlID ?? "").Replace("'", "''") + "'");
                            if (drRows != null)
                            {
                                if (drRows.Length > 0)
                                {
                                    if (Convert.ToString(drRows[0]["oldValue"]) != ctrlValue)
                                    {
                                        drRows[0]["newValue"] = ctrlValue;
                                        drRows[0]["ActionId"] = mUserAction;

                                        // Empty values are written as "Blank": "Grace Days" going
                                        // from "" to "7" logs "Grace Days has been changed from
                                        // Blank to 7". The sentence is cut to 255 characters.
                                        OldValue = Convert.ToString(drRows[0]["oldValue"]).Trim() == "" ? "Blank" : Convert.ToString(drRows[0]["oldValue"]).Trim();
                                        ONV = ctrlValue.Trim() == "" ? "Blank" : ctrlValue.Trim();
                                        NV = Convert.ToString(drRows[0]["fieldCaption"]) + " has been changed from " + OldValue + " to " + ONV;
                                        if (NV.Length > 255)
                                            drRows[0]["LogDesc"] = NV.Substring(0, 255);
                                        else
                                            drRows[0]["LogDesc"] = NV;
                                    }
                                }
                            }
                        }
                        else if (mAction == "C")
                        {
                            DataRow drAdd = dt.NewRow();
                            drAdd["ctrlID"] = ctrlID;
                            drAdd["newValue"] = ctrlValue;
                            if (mTitle.Length > 255)
                                drAdd["LogDesc"] = mTitle.Substring(0, 255);
                            else
                                drAdd["LogDesc"] = mTitle;
                            drAdd["ActionId"] = mUserAction;
                            dt.Rows.Add(drAdd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Builds a three-level nested ul menu from flat rows. Rows with a TopMenuId are top
        /// entries. A row belongs to a top entry when the first two characters of its menu_id, read
        /// as a number, equal that TopMenuId, so "0305" belongs under TopMenuId 3. A row belongs to
        /// a second-level entry when its sub_menu_id equals that entry's menu_id numerically. Every
        /// link is "#". A menu_id shorter than two characters makes Substring throw, and the method
        /// returns "".
        /// </summary>
        public static string GenrateV502MenuStrVer1(DataTable dt)
        {
            StringBuilder sbMenu = new StringBuilder();
            try
            {
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        List<DataRow> TopMenuEnumerable = null;
                        List<DataRow> Menu_idEnumerable = null;
                        List<DataRow> SubMenu_idEnumerable = null;

                        sbMenu.Append("<ul class='cd-dropdown-content'>");
                        // The whole table is scanned again for each top entry and each
                        // second-level entry, so the work grows with the square of the row count.
                        TopMenuEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["TopMenuId"]) != string.Empty).ToList();
                        if (TopMenuEnumerable != null)
                        {
                            if (TopMenuEnumerable.Count > 0)
                            {
                                foreach (DataRow drFirstLevel in TopMenuEnumerable)
                                {
                                    //Top Menu Name 
                                    sbMenu.Append("<li class='has-children'>");
                                    sbMenu.Append("<a href='#' >");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                    sbMenu.Append("</a>");
                                    sbMenu.Append("<ul class='cd-secondary-dropdown is-hidden'>");
                                    sbMenu.Append("<li class='go-back'>");
                                    sbMenu.Append("<a href='#0' >");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                    sbMenu.Append("</a>");
                                    sbMenu.Append("</li>");

                                    Menu_idEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["menu_id"]) != string.Empty && Convert.ToInt32(Conversion.Val(Convert.ToString(x["menu_id"]).Substring(0, 2))) == Convert.ToInt32(Conversion.Val(Convert.ToString(drFirstLevel["TopMenuId"])))).ToList();
                                    if (Menu_idEnumerable != null)
                                    {
                                        if (Menu_idEnumerable.Count > 0)
                                        {
                                            foreach (DataRow drSecondLevel in Menu_idEnumerable)
                                            {
                                                //Top->First Menu Name 
                                                sbMenu.Append("<li class='has-children'>");
                                                sbMenu.Append("<a href='#'>");
                                                sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]));
                                                sbMenu.Append("</a>");
                                                sbMenu.Append("<ul class='is-hidden cd-thirdLevel-content'>");
                                                sbMenu.Append("<li class='go-back'>");
                                                sbMenu.Append("<a href='#0'>");
                                                sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]));
                                                sbMenu.Append("</a>");
                                                sbMenu.Append("</li>");

                                                SubMenu_idEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["sub_menu_id"]) != string.Empty && Convert.ToInt32(Conversion.Val(Convert.ToString(x["sub_menu_id"]))) == Convert.ToInt32(Conversion.Val(Convert.ToString(drSecondLevel["menu_id"])))).ToList();
                                                if (SubMenu_idEnumerable != null)
                                                {
                                                    foreach (DataRow drThirdLevel in SubMenu_idEnumerable)
                                                    {
                                                        sbMenu.Append("<li>");
                                                        sbMenu.Append("<a href='#'>");
                                                        sbMenu.Append(Convert.ToString(drThirdLevel["menu_title"]));
                                                        sbMenu.Append("</a>");
                                                        sbMenu.Append("</li>");
                                                    }
                                                }

                                                sbMenu.Append("</ul>");
                                                sbMenu.Append("</li>");
                                            }
                                        }
                                    }
                                    sbMenu.Append("</ul>");
                                    sbMenu.Append("</li>");

                                }
                            }

                        }

                        sbMenu.Append("</ul>");
                    }
                }
                return sbMenu.ToString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the main menu HTML and, through avlbPageList, a comma-terminated list of every
        /// reachable page path; the row table is first stored in Session["MenuList"]. Levels are
        /// linked as in GenrateV502MenuStrVer1, but a second-level entry is emitted only when it
        /// has third-level rows, and third-level entries are flat links carrying data- attributes
        /// for the search boxes and the menu position. Any exception returns "", and the page list
        /// is then not filled.
        /// </summary>
        public static string GenrateV502MenuStr(DataTable dt, string baseStr, ref string avlbPageList)
        {
            try
            {
                Page page = new Page();
                if (page.Session != null)
                    page.Session["MenuList"] = dt;

                StringBuilder sbMenu = new StringBuilder();
                StringBuilder anchorPath = new StringBuilder();
                StringBuilder avlbPage = new StringBuilder();
                int dividerNo = 0;
                avlbPageList = string.Empty;

                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        List<DataRow> TopMenuEnumerable = null;
                        List<DataRow> Menu_idEnumerable = null;
                        List<DataRow> SubMenu_idEnumerable = null;


                        sbMenu.Append("<div id='MenuContent' class='sml_brow'>");

                        sbMenu.Append("<ul class='cd-dropdown-content'>");


                        sbMenu.Append("<li class='first-mnu-level globalMnuSrch'>");
                        sbMenu.Append("<a class='firstLevel-header globalMnuSrch' href='#'>");
                        sbMenu.Append("<div class='cd-menu-search'>");
                        sbMenu.Append("<input type='text' id='globalMenuSearch' placeholder='Search....' >");
                        sbMenu.Append("</div>");
                        sbMenu.Append("</a>");
                        sbMenu.Append("</li>");

                        // Top entries are all rows with a non-empty TopMenuId, taken in table
                        // order, so the order of the caller's rows becomes the menu order.
                        TopMenuEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["TopMenuId"]) != string.Empty).ToList();
                        if (TopMenuEnumerable != null)
                        {
                            if (TopMenuEnumerable.Count > 0)
                            {
                                foreach (DataRow drFirstLevel in TopMenuEnumerable)
                                {
                                    //Top Menu Name 
                                    sbMenu.Append("<li onclick='ChangePos(this);' onmouseover='ResizeMenuBlocks(this);' class='has-children first-mnu-level'>");
                                    sbMenu.Append("<a ");
                                    sbMenu.Append(" data-firstlvl-p='");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_order"]).Trim());
                                    sbMenu.Append("'");

                                    sbMenu.Append(" class='firstLevel-header' href='#' >");

                                    sbMenu.Append("<i class='");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_ico"]));
                                    sbMenu.Append("'></i>");

                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                    sbMenu.Append("</a>");
                                    sbMenu.Append("<ul class='cd-secondary-dropdown is-hidden menu-details'>");
                                    sbMenu.Append("<div class='cd-menu-search'>");
                                    sbMenu.Append("<span class='firstLevel-MenuName'>");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                    sbMenu.Append("</span>");
                                    sbMenu.Append("<input type='text' class='searchMenu' placeholder='Search....' onkeyup='searchMenu(this);'>");
                                    sbMenu.Append("</div>");
                                    sbMenu.Append("<li class='go-back'>");
                                    sbMenu.Append("<a href='#0' >");
                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                    sbMenu.Append("</a>");
                                    sbMenu.Append("</li>");

                                    Menu_idEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["menu_id"]) != string.Empty && Convert.ToInt32(Conversion.Val(Convert.ToString(x["menu_id"]).Substring(0, 2))) == Convert.ToInt32(Conversion.Val(Convert.ToString(drFirstLevel["TopMenuId"])))).ToList();
                                    if (Menu_idEnumerable != null)
                                    {
                                        // dividerNo restarts for each top entry and counts only
                                        // the second-level blocks actually emitted, giving
                                        // data-sequence 1, 2, 3 within that top menu.
                                        dividerNo = 0;
                                        if (Menu_idEnumerable.Count > 0)
                                        {
                                            foreach (DataRow drSecondLevel in Menu_idEnumerable)
                                            {
                                                //Top->First Menu Name 
                                                SubMenu_idEnumerable = dt.AsEnumerable().Where(x => Convert.ToString(x["sub_menu_id"]) != string.Empty && Convert.ToInt32(Conversion.Val(Convert.ToString(x["sub_menu_id"]))) == Convert.ToInt32(Conversion.Val(Convert.ToString(drSecondLevel["menu_id"])))).ToList();

                                                if (SubMenu_idEnumerable != null && SubMenu_idEnumerable.Count() > 0)
                                                {
                                                    dividerNo++;
                                                    sbMenu.Append("<li data-menublock ");
                                                    sbMenu.Append(" data-sequence = ");
                                                    sbMenu.Append(dividerNo);
                                                    sbMenu.Append(" onclick='ChangePos(this);' class='has-children'>");
                                                    sbMenu.Append("<a class='secondLevel-header' href='#'>");

                                                    sbMenu.Append("<div class='");
                                                    sbMenu.Append(Convert.ToString(drSecondLevel["menu_ico"]));
                                                    sbMenu.Append("'></div>");

                                                    sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]));
                                                    sbMenu.Append("</a>");
                                                    sbMenu.Append("<ul class='is-hidden cd-thirdLevel-content'>");
                                                    sbMenu.Append("<li class='go-back'>");
                                                    sbMenu.Append("<a class='hidden' href='#0'>");
                                                    sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]));
                                                    sbMenu.Append("</a>");
                                                    sbMenu.Append("<a class='mobile-title' href='#0'>");
                                                    sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]));
                                                    sbMenu.Append(" -> ");
                                                    sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]));
                                                    sbMenu.Append("</a>");
                                                    sbMenu.Append("</li>");

                                                    for (int i = 0; i < SubMenu_idEnumerable.Count; i++)
                                                    {
                                                        // Lays third-level links out in rows of three: items
                                                        // 1 and 2 (0-based) get a " | " separator before
                                                        // them, item 3 gets a line break, item 4 a
                                                        // separator, and so on, while item 0 gets neither.
                                                        if (i % 3 != 0)
                                                        {
                                                            sbMenu.Append("<a href='#' class='menu-separator'>&nbsp;|&nbsp;</a>");
                                                        }
                                                        else if (i != 0)
                                                        {
                                                            sbMenu.Append("<br class='menu-linebreak' />");
                                                        }
                                                        sbMenu.Append("<a ");
                                                        sbMenu.Append(" data-firstlvl='");
                                                        sbMenu.Append(Convert.ToString(drFirstLevel["menu_order"]).Trim());
                                                        sbMenu.Append("'");
                                                        sbMenu.Append(" data-secondlvl='");
                                                        sbMenu.Append(Convert.ToString(drSecondLevel["menu_order"]).Trim());
                                                        sbMenu.Append("'");
                                                        sbMenu.Append(" data-thirdlvl-p='");
                                                        sbMenu.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_order"]).Trim());
                                                        sbMenu.Append("'");
                                                        sbMenu.Append(" data-MenuNav1_2='");
                                                        sbMenu.Append(Convert.ToString(drFirstLevel["menu_title"]).Trim());
                                                        sbMenu.Append(" > ");
                                                        sbMenu.Append(Convert.ToString(drSecondLevel["menu_title"]).Trim());
                                                        sbMenu.Append("'");
                                                        sbMenu.Append(" data-MenuNav3='");
                                                        sbMenu.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_title"]).Trim());
                                                        sbMenu.Append("'");
                                                        // The entry with SrId 841 opens in a new browser
                                                        // tab.
                                                        if (Conversion.Val(Convert.ToString(SubMenu_idEnumerable[i]["SrId"])) == 841)
                                                        {
                                                            sbMenu.Append(" target='_blank' ");
                                                        }
                                                        sbMenu.Append(" href='");
                                                        anchorPath.Clear();
                                                        // An empty menu_asp gives a "#" link and adds
                                                        // nothing to the page list.
                                                        if (Convert.ToString(SubMenu_idEnumerable[i]["menu_asp"]).Trim() == string.Empty)
                                                        {
                                                            anchorPath.Append("#");
                                                        }
                                                        else
                                                        {
                                                            // The href is baseStr, "/", and menu_asp with every
                                                            // "~/" removed, so baseStr B and
                                                            // "~/Leave/Apply.aspx" give "B/Leave/Apply.aspx".
                                                            anchorPath.Append(baseStr);
                                                            anchorPath.Append("/");
                                                            anchorPath.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_asp"]).Replace("~/", ""));
                                                            // The page list keeps the application-relative form,
                                                            // adding "~/" when menu_asp lacks it. A
                                                            // one-character menu_asp makes Substring throw, and
                                                            // the whole menu comes back "".
                                                            if (Convert.ToString(SubMenu_idEnumerable[i]["menu_asp"]).Substring(0, 2) != "~/")
                                                            {
                                                                avlbPage.Append("~/");
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_asp"]));
                                                            }
                                                            else
                                                            {
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_asp"]));
                                                            }

                                                            // mnusr=menu_<TopMenuId>_<menu_order> is appended
                                                            // with "&" when the path already has a query and
                                                            // with "?" otherwise, in the same way for the href
                                                            // and the page list. With TopMenuId 3 and menu_order
                                                            // 2, the link ends "?mnusr=menu_3_2" and the list
                                                            // gets "~/Leave/Apply.aspx?mnusr=menu_3_2,".
                                                            if (anchorPath.ToString().Contains("?"))
                                                            {
                                                                anchorPath.Append("&mnusr=menu_");
                                                                anchorPath.Append(Convert.ToString(SubMenu_idEnumerable[i]["TopMenuId"]));
                                                                anchorPath.Append("_");
                                                                anchorPath.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_order"]));

                                                                avlbPage.Append("&mnusr=menu_");
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["TopMenuId"]));
                                                                avlbPage.Append("_");
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_order"]));

                                                                avlbPage.Append(",");
                                                            }
                                                            else
                                                            {
                                                                anchorPath.Append("?mnusr=menu_");
                                                                anchorPath.Append(Convert.ToString(SubMenu_idEnumerable[i]["TopMenuId"]));
                                                                anchorPath.Append("_");
                                                                anchorPath.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_order"]));

                                                                avlbPage.Append("?mnusr=menu_");
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["TopMenuId"]));
                                                                avlbPage.Append("_");
                                                                avlbPage.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_order"]));

                                                                avlbPage.Append(",");
                                                            }
                                                        }
                                                        sbMenu.Append(anchorPath.ToString());
                                                        sbMenu.Append("'>");
                                                        sbMenu.Append(Convert.ToString(SubMenu_idEnumerable[i]["menu_title"]));
                                                        sbMenu.Append("</a>");
                                                    }

                                                    sbMenu.Append("</ul>");
                                                    sbMenu.Append("</li>");
                                                }
                                            }
                                        }
                                    }

                                    sbMenu.Append("</ul>");
                                    sbMenu.Append("</li>");

                                }
                            }

                        }

                        sbMenu.Append("</ul>");
                        sbMenu.Append("</div>");
                    }
                }

                avlbPageList = avlbPage.ToString();
                return sbMenu.ToString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the dashboard shortcut bar. For each fixed srid in the HR and Manager maps, it
        /// looks up that row's menu_asp in dt and, when one exists, makes a link in the same form
        /// as GenrateV502MenuStr, with the mnusr value from the row's TopMenuId and menu_order. The
        /// HR row is visible, the Manager row is hidden when an HR row exists, and the toggle
        /// switch is added only when both exist. When neither has links, the result is "".
        /// </summary>
        public static string GenrateDashboarLinks(DataTable dt, string baseStr)
        {
            StringBuilder sbMenu = new StringBuilder();
            try
            {
                Dictionary<int, string> dLinks_HR = new Dictionary<int, string>();
                Dictionary<int, string> dLinks_Manager = new Dictionary<int, string>();
                Dictionary<string, string> dRetLink_HR = new Dictionary<string, string>();
                Dictionary<string, string> dRetLink_Manager = new Dictionary<string, string>();
                bool IsDash_HR = false;
                bool IsDash_Manager = false;


                string strHR = "HR";
                string strLeave = "Leave";
                string strAttn = "Attendance";
                string strReimb = "Reimbursement";
                string strRecrt = "Recruitment";
                string strTimeS = "TimeSheet";
                string strExpse = "Expense";
                string strTravl = "Travel";
                string strPMS = "PMS";

                // Icon classes keyed by module name. getMenuLinksTD looks up each link's module
                // here, so a module added to the link maps needs an entry in this map too.
                Dictionary<string, string> dModuleWiseIcons = new Dictionary<string, string>{
                                                                    { strHR, "fas fa-female" },
                                                                    { strLeave, "fa fa-edit" },
                                                                    { strAttn, "far fa-clock" },
                                                                    { strReimb, "fas fa-funnel-dollar" },
                                                                    { strRecrt, "fas fa-user-graduate" },
                                                                    { strTimeS, "fas fa-book-reader" },
                                                                    { strExpse, "fas fa-flask" },
                                                                    { strTravl, "fas fa-bus" },
                                                                    { strPMS, "far fa-bookmark" },
                                                                };

                #region "HR Links"
                //HR Dashboard Links
                dLinks_HR.Add(500, strHR);
                dLinks_HR.Add(501, strLeave);
                dLinks_HR.Add(502, strAttn);
                dLinks_HR.Add(503, strReimb);
                dLinks_HR.Add(687, strRecrt);
                dLinks_HR.Add(688, strTimeS);
                dLinks_HR.Add(766, strExpse);
                dLinks_HR.Add(764, strTravl);
                dLinks_HR.Add(765, strPMS);
                #endregion

                #region "Manager Links"
                //Manager Dashboard links
                dLinks_Manager.Add(755, strLeave);
                dLinks_Manager.Add(756, strAttn);
                dLinks_Manager.Add(757, strReimb);
                dLinks_Manager.Add(758, strTimeS);
                dLinks_Manager.Add(773, strExpse);
                dLinks_Manager.Add(774, strTravl);
                dLinks_Manager.Add(775, strPMS);
                #endregion

                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        string avlbPageList = string.Empty;
                        string menuId = "";
                        string menuOrder = "";
                        StringBuilder strBase = new StringBuilder();

                        #region HR Links
                        // srid values are compared numerically through Conversion.Val, so "0500"
                        // or "500 " in the table still match key 500, and only the first matching
                        // row is used.
                        foreach (var item in dLinks_HR)
                        {
                            avlbPageList = string.Empty;
                            menuId = "";
                            menuOrder = "";
                            avlbPageList = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["menu_asp"])).FirstOrDefault();

                            // A srid that is missing from dt, or whose menu_asp is empty, gives no
                            // link for that module.
                            if (Convert.ToString(avlbPageList ?? "") != string.Empty)
                            {
                                menuId = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["TopMenuId"])).FirstOrDefault();
                                menuOrder = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["menu_order"])).FirstOrDefault();
                                strBase.Clear();
                                strBase.Append(baseStr);
                                strBase.Append("/");
                                strBase.Append(avlbPageList.Replace("~/", ""));
                                if (strBase.ToString().Contains("?"))
                                {
                                    strBase.Append("&mnusr=menu_");
                                    strBase.Append(menuId);
                                    strBase.Append("_");
                                    strBase.Append(menuOrder);
                                }
                                else
                                {
                                    strBase.Append("?mnusr=menu_");
                                    strBase.Append(menuId);
                                    strBase.Append("_");
                                    strBase.Append(menuOrder);
                                }

                                // Each module name appears only once in each link map, so this Add
                                // cannot meet a duplicate key.
                                dRetLink_HR.Add(item.Value, strBase.ToString());
                            }
                        }
                        #endregion

                        #region Manager Links
                        foreach (var item in dLinks_Manager)
                        {
                            avlbPageList = string.Empty;
                            menuId = "";
                            menuOrder = "";

                            avlbPageList = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["menu_asp"])).FirstOrDefault();

                            if (Convert.ToString(avlbPageList ?? "") != string.Empty)
                            {
                                menuId = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["TopMenuId"])).FirstOrDefault();
                                menuOrder = dt.AsEnumerable().Where(x => Conversion.Val(Convert.ToString(x["srid"])) == item.Key).Select(x => Convert.ToString(x["menu_order"])).FirstOrDefault();
                                strBase.Clear();
                                strBase.Append(baseStr);
                                strBase.Append("/");
                                strBase.Append(avlbPageList.Replace("~/", ""));
                                if (strBase.ToString().Contains("?"))
                                {
                                    strBase.Append("&mnusr=menu_");
                                    strBase.Append(menuId);
                                    strBase.Append("_");
                                    strBase.Append(menuOrder);
                                }
                                else
                                {
                                    strBase.Append("?mnusr=menu_");
                                    strBase.Append(menuId);
                                    strBase.Append("_");
                                    strBase.Append(menuOrder);
                                }

                                dRetLink_Manager.Add(item.Value, strBase.ToString());
                            }
                        }
                        #endregion
                    }
                }


                // A module gets a link only with a non-empty value, so these flags tell whether
                // each row has anything to show.
                IsDash_HR = dRetLink_HR.Any(x => x.Value != "");
                IsDash_Manager = dRetLink_Manager.Any(x => x.Value != "");

                if ((IsDash_HR || IsDash_Manager))
                {
                    sbMenu.Append(" <div class='header-positiondwe'><div class='top-header-link'><table class='dashTopTable'><tbody>");
                    if (IsDash_HR)
                    {
                        sbMenu.Append("<tr class='trHrMenu'>");
                        getMenuLinksTD(sbMenu, dRetLink_HR, dModuleWiseIcons);
                        sbMenu.Append("</tr>");
                    }
                    if (IsDash_Manager)
                    {
                        sbMenu.Append("<tr class='trManagerMenu'");
                        // When both rows exist the Manager row starts hidden; the checkbox below
                        // calls the page script ToggleDashboardLinks when it changes.
                        sbMenu.Append((IsDash_HR ? " style='display:none'>" : ">"));
                        getMenuLinksTD(sbMenu, dRetLink_Manager, dModuleWiseIcons);
                        sbMenu.Append("</tr>");
                    }

                    sbMenu.Append("</tbody></table>");
                    // The switch is emitted only when both rows exist; with a single row there is
                    // nothing to switch between.
                    if ((IsDash_HR && IsDash_Manager))
                    {
                        sbMenu.Append(" <div class='divSwitch'><label class='dash__Switch'> ");
                        sbMenu.Append(" <input class='dash__Switch-input' id='chkDashboard' type='checkbox' onchange='ToggleDashboardLinks();' /> ");
                        sbMenu.Append(" <span class='dash__Switch-label' data-on='Manager' data-off='HR'></span> ");
                        sbMenu.Append(" <span class='dash__Switch-handle'></span></label></div></div>");
                    }
                    sbMenu.Append("</div></div>");
                }
                return sbMenu.ToString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Appends two cells for each module with a non-empty link: an icon cell, and a cell whose
        /// titled link opens in a new tab. The module name is used in the titles, in CSS class
        /// suffixes such as icnLeave and lblLeave, and as the icon lookup key, which throws
        /// KeyNotFoundException for a module absent from the icon map.
        /// </summary>
        private static void getMenuLinksTD(StringBuilder sbMenu, Dictionary<string, string> dicHrMenus, Dictionary<string, string> dicModuleWiseIcons)
        {
            foreach (var itemDash in dicHrMenus)
            {
                if (itemDash.Value != "")
                {
                    sbMenu.Append("<td title='");
                    sbMenu.Append(itemDash.Key);
                    sbMenu.Append(" Dashboard");
                    sbMenu.Append("'><span class='dot icon-span icn" + itemDash.Key + " '><i class='");
                    sbMenu.Append(dicModuleWiseIcons[itemDash.Key]);
                    sbMenu.Append("'></i></span></td>");
                    sbMenu.Append("<td title='");
                    sbMenu.Append(itemDash.Key);
                    sbMenu.Append(" Dashboard");
                    sbMenu.Append("'><div class='link-box'><a href='");
                    sbMenu.Append(itemDash.Value);
                    sbMenu.Append("' target='_blank' ><span class='dashTitle lbl" + itemDash.Key + "'> ");
                    sbMenu.Append(itemDash.Key);
                    sbMenu.Append("</span></a></div></td>");
                }
            }
        }

        //month = MMMM, MMM 
        public static string ReturnMonthID(string txt)
        {
            // Matches case-insensitively against full English month names and three-letter
            // abbreviations, so "SEP" and "September" both give "09". Other spellings such as
            // "Sept" give "", and null throws on ToLower.
            string returnMonthId = "";
            switch (txt.ToLower())
            {
                case "january":
                case "jan":
                    returnMonthId = "01";
                    break;
                case "february":
                case "feb":
                    returnMonthId = "02";
                    break;
                case "march":
                case "mar":
                    returnMonthId = "03";
                    break;
                case "april":
                case "apr":
                    returnMonthId = "04";
                    break;
                case "may":
                    returnMonthId = "05";
                    break;
                case "june":
                case "jun":
                    returnMonthId = "06";
                    break;
                case "july":
                case "jul":
                    returnMonthId = "07";
                    break;
                case "august":
                case "aug":
                    returnMonthId = "08";
                    break;
                case "september":
                case "sep":
                    returnMonthId = "09";
                    break;
                case "october":
                case "oct":
                    returnMonthId = "10";
                    break;
                case "november":
                case "nov":
                    returnMonthId = "11";
                    break;
                case "december":
                case "dec":
                    returnMonthId = "12";
                    break;
            }

            return returnMonthId;
        }

        /// <summary>
        /// Treats a string as encoded when ServerDecodeData completes; the decoded value is
        /// discarded. Text that is not valid Base64 after the rotation makes decoding throw
        /// ArgumentNullException, giving false, while an empty string or any rotated Base64 text
        /// counts as encoded.
        /// </summary>
        public static bool IsConnectionEncrypted(string EncryptedConnString)
        {
            bool IsEncrypted = true;
            try
            {
                GlobalFunctions.ServerDecodeData(EncryptedConnString);
                IsEncrypted = true;                
            }
            catch (Exception ex)
            {
                IsEncrypted = false;
            } 

            return IsEncrypted;
        }

        /// <summary>
        /// Quotes and joins a list for an SQL IN list: the items a and b give 'a','b', and a null
        /// or empty list gives "".
        /// </summary>
        public static string ConvertToSingleQuoteString(List<string> lstString)
        {
            string rtStr = string.Empty;
            if (lstString != null && lstString.Count > 0)
                rtStr = "'" + string.Join("','", lstString) + "'";
            return rtStr;
        }
         
        /// <summary>
        /// Appends one logEntry to ErrorInfo/&lt;ddMMyyyy&gt;.xml under the application base
        /// directory, independent of LogFilePath. The entry holds the user message, an empty
        /// UserCode, the IP, and the exception's message, source and full stack trace. The first
        /// entry of a day creates the file with its root element; later entries load, extend and
        /// save it. All failures are swallowed.
        /// </summary>
        public static void ClassExceptionLog(string userMsg, Exception ex)
        {
            try
            {
                string Flpath = System.AppDomain.CurrentDomain.BaseDirectory + "ErrorInfo";

                string strIPAdd = "";
                try
                {
                    strIPAdd = Convert.ToString(System.Web.HttpContext.Current.Request.UserHostAddress ?? "");
                }
                catch
                {

                }
                if (strIPAdd == "")
                {
                    // Outside a request, the machine's first host address is used. Unlike in
                    // WriteLog, this lookup has no guard of its own, so a failure here skips the
                    // whole entry.
                    strIPAdd = Dns.GetHostAddresses(Dns.GetHostName())[0].ToString();
                }
                if (!Directory.Exists(Flpath))
                {
                    Directory.CreateDirectory(Flpath);
                }
                string logPath = Path.Combine(Flpath, string.Format("{0:ddMMyyyy}", DateTime.Now) + ".xml");
                if (!File.Exists(logPath))
                {
                    XmlTextWriter xmw = new XmlTextWriter(logPath, null);
                    xmw.Formatting = Formatting.Indented;
                    xmw.WriteStartDocument(false);
                    xmw.WriteStartElement("log");
                    xmw.WriteStartElement("logEntry");
                    xmw.WriteElementString("UserMsg", Convert.ToString(userMsg ?? ""));
                    xmw.WriteElementString("UserCode", "");
                    xmw.WriteElementString("IP", strIPAdd);
                    if (ex != null)
                    {
                        xmw.WriteElementString("exMsg", Convert.ToString(ex.Message ?? ""));
                        xmw.WriteElementString("exSource", Convert.ToString(ex.Source ?? ""));
                        xmw.WriteElementString("exStackTrace", Convert.ToString(ex.StackTrace ?? ""));
                    }
                    xmw.WriteElementString("Date", string.Format("{0:dd-MMM-yyyy}", DateTime.Now));
                    xmw.WriteElementString("Time", string.Format("{0:hh:mm tt}", DateTime.Now));
                    xmw.WriteEndElement();
                    xmw.WriteEndElement();
                    xmw.WriteEndDocument();
                    xmw.Flush();
                    xmw.Close();
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(logPath);

                    XmlNode xmlnode = doc.CreateNode(XmlNodeType.Element, "logEntry", "");

                    XmlElement xmlUserMsg = doc.CreateElement("UserMsg"); xmlUserMsg.InnerText = Convert.ToString(userMsg ?? "");
                    XmlElement xmlUserCode = doc.CreateElement("UserCode"); xmlUserCode.InnerText = "";
                    XmlElement xmlIP = doc.CreateElement("IP"); xmlIP.InnerText = strIPAdd;

                    xmlnode.AppendChild(xmlUserMsg);
                    xmlnode.AppendChild(xmlUserCode);
                    xmlnode.AppendChild(xmlIP);

                    if (ex != null)
                    {
                        XmlElement xmlexMsg = doc.CreateElement("exMsg"); xmlexMsg.InnerText = Convert.ToString(ex.Message ?? "");
                        XmlElement xmlexSource = doc.CreateElement("exSource"); xmlexSource.InnerText = Convert.ToString(ex.Source ?? "");
                        XmlElement xmlexStackTrace = doc.CreateElement("exStackTrace"); xmlexStackTrace.InnerText = Convert.ToString(ex.StackTrace ?? "");
                        xmlnode.AppendChild(xmlexMsg);
                        xmlnode.AppendChild(xmlexSource);
                        xmlnode.AppendChild(xmlexStackTrace);
                    }

                    XmlElement xmlDate = doc.CreateElement("Date"); xmlDate.InnerText = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
                    XmlElement xmltime = doc.CreateElement("Time"); xmltime.InnerText = string.Format("{0:hh:mm tt}", DateTime.Now);

                    xmlnode.AppendChild(xmlDate);
                    xmlnode.AppendChild(xmltime);

                    doc.DocumentElement.AppendChild(xmlnode);
                    doc.Save(logPath);
                }
            }
            catch { }
        }


        /// <summary>
        /// Appends an employee-status condition on strAlias to a WHERE clause and adds matching
        /// positional parameters dated today. Code "1" keeps rows with Do_resign on or after today
        /// and do_join on or before today, "2" keeps Do_resign on or before today, and "3" keeps
        /// EmpStatus 'A'. Any other code, such as "", adds no status condition. The checker filter
        /// is appended in every case.
        /// </summary>
        public static void SetEmployeeStatus(ref OleDbCommand mCmd, ref StringBuilder sb, string strEmpStatus, string strAlias = "empinfo")
        {          
            if (strEmpStatus == "1")
            {
                sb.Append(" and ").Append(strAlias).Append(".Do_resign >= ?");
                sb.Append(" and ").Append(strAlias).Append(".do_join <= ? ");
                // OLE DB binds '?' markers by position, not by name, so these parameters have to
                // be added where the two markers fall in the final SQL; parameters for markers
                // earlier in the text must already be in the collection.
                mCmd.Parameters.Add("@Do_resign", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
                mCmd.Parameters.Add("@Do_Join", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
            }
            else if (strEmpStatus == "2")
            {
                sb.Append(" and ").Append(strAlias).Append(".Do_resign <= ? ");
                mCmd.Parameters.Add("@Do_resign", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
            }
            else if (strEmpStatus == "3")
            {
                sb.Append(" AND ").Append(strAlias).Append(".EmpStatus='A' ");
            }
            sb.Append(SetEmpCheckerFilter(strAlias));
        }

        /// <summary>
        /// Same conditions for a SqlDataSource. The dates are passed as today's date text with
        /// TypeCode.DateTime, to be converted back when the select runs, and they bind by position
        /// in the same way.
        /// </summary>
        public static void SetEmployeeStatus(ref SqlDataSource mSqlDataSource, ref StringBuilder sb, string strEmpStatus, string strAlias = "empinfo")
        {
            if (strEmpStatus == "1")
            {
                sb.Append(" and ").Append(strAlias).Append(".Do_resign >= ? ");
                sb.Append(" and ").Append(strAlias).Append(".do_join <= ? ");
                mSqlDataSource.SelectParameters.Add("@Do_resign", System.TypeCode.DateTime, System.DateTime.Today.ToString());
                mSqlDataSource.SelectParameters.Add("@do_join", System.TypeCode.DateTime, System.DateTime.Today.ToString());
            }
            else if (strEmpStatus == "2")
            {
                sb.Append(" and ").Append(strAlias).Append(".Do_resign <= ? ");
                mSqlDataSource.SelectParameters.Add("@Do_resign", System.TypeCode.DateTime, System.DateTime.Today.ToString());
            }
            else if (strEmpStatus == "3")
            {
                sb.Append(" AND ").Append(strAlias).Append(".EmpStatus='A' ");
            }
            sb.Append(SetEmpCheckerFilter(strAlias));
        }

        /// <summary>
        /// Sets the status field to "1", the code that SetEmployeeStatus turns into the Do_resign
        /// and do_join conditions dated today.
        /// </summary>
        public static void SetEmployeeStatusPage(ref HiddenField hdnEmpStatus)
        {
            hdnEmpStatus.Value = "1";
        }



        /// <summary>
        /// Splits SetEmployeeStatus into two calls, for queries whose text and parameters are built
        /// at different times. With setparam "" it appends only the SQL text, checker filter
        /// included; with "1" it adds only the parameter values for the same status. Any other
        /// setparam does nothing. Both calls need the same strEmpStatus so that markers and values
        /// match in number.
        /// </summary>
        public static void SetEmployeeStatus_Paramwise(ref OleDbCommand mCmd, ref StringBuilder sb, string strEmpStatus, string strAlias = "empinfo", string setparam = "")
        {
            if (strEmpStatus == "1")
            {
                if (setparam == "")
                {
                    sb.Append(" and ").Append(strAlias).Append(".Do_resign >= ? ");
                    sb.Append(" and ").Append(strAlias).Append(".do_join <= ? ");
                }
                if (setparam == "1")
                {
                    mCmd.Parameters.Add("@Do_resign", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
                    mCmd.Parameters.Add("@Do_Join", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
                }
            }
            else if (strEmpStatus == "2")
            {
                if (setparam == "")
                {
                    sb.Append(" and ").Append(strAlias).Append(".Do_resign <= ? ");
                }
                if (setparam == "1")
                {
                    mCmd.Parameters.Add("@Do_resign", System.Data.OleDb.OleDbType.DBDate).Value = System.DateTime.Today.Date;
                }
            }
            else if (strEmpStatus == "3")
            {
                if (setparam == "")
                {
                    sb.Append(" AND ").Append(strAlias).Append(".EmpStatus='A' ");
                }
            }

            if (setparam == "")
            {
                sb.Append(SetEmpCheckerFilter(strAlias));
            }
        }

        /// <summary>
        /// SqlDataSource form of the two-pass variant, with the same setparam rules.
        /// </summary>
        public static void SetEmployeeStatus_Paramwise(ref SqlDataSource mSqlDataSource, ref StringBuilder sb, string strEmpStatus, string strAlias = "empinfo", string setparam = "")
        {
            if (strEmpStatus == "1")
            {
                if (setparam == "")
                {
                    sb.Append(" and ").Append(strAlias).Append(".Do_resign >= ? ");
                    sb.Append(" and ").Append(strAlias).Append(".do_join <= ? ");
                }
                if (setparam == "1")
                {
                    mSqlDataSource.SelectParameters.Add("@Do_resign", System.TypeCode.DateTime, System.DateTime.Today.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", System.TypeCode.DateTime, System.DateTime.Today.ToString());
                }
            }
            else if (strEmpStatus == "2")
            {
                if (setparam == "")
                {
                    sb.Append(" and ").Append(strAlias).Append(".Do_resign <= ? ");
                }
                if (setparam == "1")
                {
                    mSqlDataSource.SelectParameters.Add("@Do_resign", System.TypeCode.DateTime, System.DateTime.Today.ToString());
                }
            }
            else if (strEmpStatus == "3")
            {
                if (setparam == "")
                {
                    sb.Append(" AND ").Append(strAlias).Append(".EmpStatus='A' ");
                }
            }
            if (setparam == "")
            {
                sb.Append(SetEmpCheckerFilter(strAlias));
            }
        }

        /// <summary>
        /// Takes a yyyyMM number, as built by MonthYear, and returns the last day of that month by
        /// going to the first, adding a month and stepping back a day, so February comes out right
        /// in leap years. A value that is not six digits long returns today's date, and a month
        /// outside 1 to 12 makes the DateTime constructor throw to the caller.
        /// </summary>
        public static DateTime GetLastDateOfMonth(int year_month)
        {
            DateTime eomDate;
            int yrNo = 0;
            int monthNo=0;
            DateTime newDate;

            if (year_month.ToString().Length == 6)
            {
                yrNo= Convert.ToInt32( year_month.ToString().Substring(0,4));
                monthNo = Convert.ToInt32(year_month.ToString().Substring(4, 2));
                newDate = new DateTime(yrNo, monthNo, 1);
                newDate = newDate.AddMonths(1);
                eomDate = newDate.AddDays(-1);
                return eomDate;
            }
           else
            {
                newDate = System.DateTime.Today;
                return newDate.Date;
            }
                
        }

        /// <summary>
        /// Returns the first day of a yyyyMM month. A value that is not six digits long returns
        /// today's date, and an invalid month throws.
        /// </summary>
        public static DateTime GetStartDateOfMonth(int year_month)
        {
            DateTime eomDate;
            int yrNo = 0;
            int monthNo = 0;

            if (year_month.ToString().Length == 6)
            {
                yrNo = Convert.ToInt32(year_month.ToString().Substring(0, 4));
                monthNo = Convert.ToInt32(year_month.ToString().Substring(4, 2));
                eomDate = new DateTime(yrNo, monthNo, 1);
                return eomDate;
            }
            else
            {
                return System.DateTime.Today.Date;
            }
        }

        /// <summary>
        /// Appends the trimmed message as one line to the day's .txt file under LogFilePath,
        /// creating the folder on first use. An empty message or an empty path writes nothing, and
        /// errors are swallowed. File.AppendText creates the file when it is missing, so both
        /// branches write the same way.
        /// </summary>
        public static void WriteLogText(string pLogMsg, string pModule = "", string pSubModule = "")
        {

            try
            {
                pLogMsg = Convert.ToString(pLogMsg ?? "").Trim();
                if (pLogMsg == string.Empty)
                    return;

                if (_LogFilePath.Trim() == string.Empty)
                    return;

                var LogPath = _LogFilePath.Trim() + string.Format("{0:ddMMyyyy}", DateTime.Now) + ".txt";

                if (!File.Exists(LogPath))
                {
                    FileInfo fi = new FileInfo(LogPath);
                    fi.Directory.Create();

                    using (StreamWriter sw = File.AppendText(LogPath))
                    {
                        sw.WriteLine(pLogMsg);
                    }

                }
                else
                {
                    using (StreamWriter sw = File.AppendText(LogPath))
                    {
                        sw.WriteLine(pLogMsg);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Builds an HTML table of temperature readings over several calls that share sb. The call
        /// with count 0 replaces sb with a new builder and writes the heading and header row, each
        /// non-final call adds one row, and a call with isFinalCall closes the table. Every call
        /// returns the text so far, so the final result is the complete table. isIncludeEmpDetails
        /// has to match on every call for the columns to line up, and a first call with a non-zero
        /// count and a null sb returns "".
        /// </summary>
        public static string CreateBodyTempMessage(string EmpName, string EmpTcode, string BodyTemp, string strDate, int count, bool isFinalCall, ref StringBuilder sb, bool isIncludeEmpDetails = true)
        {
            try
            {
                if (!isFinalCall)
                {
                    if (count == 0)
                    {
                        sb = new StringBuilder();
                        if (isIncludeEmpDetails)
                        {
                            sb.Append(" Body temperature for following Employee(s) is more than permissible body temperature. </br> ");
                        }
                        sb.Append(" <table class='table table-bordered table-condensed'> ");
                        if (isIncludeEmpDetails)
                        {
                            sb.Append(" <th> ");
                            sb.Append(" Employee Name ");
                            sb.Append(" </th> ");
                            sb.Append(" <th> ");
                            sb.Append(" Employee Code ");
                            sb.Append(" </th> ");
                        }
                        sb.Append(" <th class='text-right'> ");
                        sb.Append(" Captured Temp. ");
                        sb.Append(" </th> ");
                        sb.Append(" <th> ");
                        sb.Append(" For Date ");
                        sb.Append(" </th> ");
                        sb.Append(" <tbody> ");
                    }

                    sb.Append(" <tr> ");
                    if (isIncludeEmpDetails)
                    {
                        sb.Append(" <td> ");
                        sb.Append(EmpName);
                        sb.Append(" </td> ");
                        sb.Append(" <td> ");
                        sb.Append(EmpTcode);
                        sb.Append(" </td> ");
                    }
                    sb.Append(" <td class='text-right'> ");
                    sb.Append(BodyTemp);
                    sb.Append(" </td> ");
                    sb.Append(" <td> ");
                    sb.Append(strDate);
                    sb.Append(" </td> ");
                    sb.Append(" </tr>  ");


                }
                else
                {
                    sb.Append(" </tbody> ");
                    sb.Append(" </table> ");
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                string exStr = ex.Message;
                return "";
            }
        }
         
        /// <summary>
        /// For an employee value of the form code_$_status, applies the status to the radio list
        /// and status field without changing hdnEmp, and returns the code part. A value without
        /// "_$_" returns "" and changes nothing.
        /// </summary>
        public static string SetEmpStatusRDB_VB(ref HiddenField hdnEmp, ref RadioButtonList rdb, ref HiddenField hdnEmpStatus)
        {
            string empCode = "";
            if (hdnEmp.Value.Contains("_$_"))
            {
                string[] delim = { "_$_" };
                string[] arrRecords;
                arrRecords = hdnEmp.Value.Split(delim, StringSplitOptions.None);

                GlobalFunctions.SetEmpStatusRDB(ref hdnEmp, ref rdb, ref hdnEmpStatus, false);
                empCode = arrRecords[0];
            }
            return empCode;
        }

        /// <summary>
        /// Splits "code_$_status" from the employee field, selects the radio item for the status
        /// letter, and writes hdnEmpStatus as the selected value followed by "&amp;F_EmpCode=" and
        /// the code: "E01_$_L" selects "2" and gives "2&amp;F_EmpCode=E01". A status of "undefined"
        /// keeps the current selection, an unknown letter throws KeyNotFoundException, and a value
        /// without "_$_" copies only the selected value.
        /// </summary>
        public static void SetEmpStatusRDB(ref HiddenField hdnEmp, ref RadioButtonList rdb, ref HiddenField hdnEmpStatus, bool isChangeHdnEmp = true)
        {
            if (hdnEmp.Value.Contains("_$_"))
            {
                string[] delim = { "_$_" };
                string[] arrRecords;
                arrRecords = hdnEmp.Value.Split(delim, StringSplitOptions.None);

                // The letters map to the status codes that SetEmployeeStatus understands; "All"
                // maps to "", the code that adds no status condition.
                Dictionary<string, string> dEmpStatus = new Dictionary<string, string>{
                                                                    { "A", "3" },
                                                                    { "C", "1" },
                                                                    { "L", "2" },
                                                                    { "All", "" },
                                                                };
                if (isChangeHdnEmp)
                {
                    hdnEmp.Value = arrRecords[0];
                }
                if (arrRecords[1] != "undefined")
                {
                    rdb.SelectedValue = dEmpStatus[arrRecords[1]];
                }
                if (isChangeHdnEmp)
                {
                    hdnEmpStatus.Value = rdb.SelectedValue + "&F_EmpCode=" + hdnEmp.Value;
                }
                else
                {
                    hdnEmpStatus.Value = rdb.SelectedValue + "&F_EmpCode=" + arrRecords[0];
                }
            }
            else
            {
                hdnEmpStatus.Value = rdb.SelectedValue;
            }
        }
        
        /// <summary>
        /// Condition keeping only rows whose checker is 'Y'; each status builder appends it
        /// whenever it writes SQL text.
        /// </summary>
        public static string SetEmpCheckerFilter(string strAlias = "empinfo")
        {
            return " and " + strAlias + ".checker = 'Y' ";
        }

        public static void ResetEmpFilter(HiddenField hdnEmp, System.Web.UI.WebControls.TextBox txtEmp)
        {
            hdnEmp.Value = txtEmp.Text = string.Empty;
        }

        /// <summary>
        /// Current local time with the milliseconds dropped.
        /// </summary>
        public static DateTime getDateTimeNow()
        {
            return new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute,System.DateTime.Now.Second);
        }

        /// <summary>
        /// MapDocPath from the session, trimmed, or "" when it is unset. It needs a request with
        /// session state, as HttpContext.Current.Session is read directly.
        /// </summary>
        public static string GetMapDocPath()
        {
            return Convert.ToString(HttpContext.Current.Session["MapDocPath"] ?? "").Trim();

        }

        // The employee status codes of EmpInfo.EmpStatus.
        public static class EmployeeStatus
        {
            /// <summary>
            /// The same letter that the status code "3" filter writes into SQL as EmpStatus='A'.
            /// </summary>
            public const string Active = "A";
        }

        // The days before a coming leaving date within which it is shown: the portal's setting in the session.
        public static string getAppearEmpLeftDays()
        {
            // Val reads the leading number, so a setting of "15" or "15 days" gives "15", and a
            // missing setting gives "0".
            return Convert.ToString((int)Conversion.Val(Convert.ToString(HttpContext.Current.Session["AppearEmpLeftDays"] ?? "")));
        }

        public static string GetUserDataPath()
        {
            return GenrateUserDataPath(string.Empty, string.Empty);
        }

        public static string GetUserDataPath(string moduleDirectory)
        {
            return GenrateUserDataPath(moduleDirectory, string.Empty);
        }

        public static string GetUserDataPath(string moduleDirectory, string fileName)
        {
            return GenrateUserDataPath(moduleDirectory, fileName);
        }

        /// <summary>
        /// Combines the session's MapDocPath with an optional module folder and file name. When the
        /// session value UseCommonUserData is "Y" the combined path is returned as is; otherwise it
        /// is mapped under the application root with Server.MapPath. An empty MapDocPath returns
        /// "". Any error is logged through ClassExceptionLog, and ":" is returned.
        /// </summary>
        private static string GenrateUserDataPath(string moduleDirectory, string fileName)
        {
            try
            {
                string mapPath = "";
                string retPath = string.Empty;

                mapPath = GetMapDocPath();

                moduleDirectory = Convert.ToString(moduleDirectory ?? "").Trim();
                fileName = Convert.ToString(fileName ?? "").Trim();

                if (mapPath == string.Empty)
                {
                    return retPath;
                }
                if (mapPath != string.Empty)
                {
                    // Leading separators are trimmed because Path.Combine discards every part
                    // before one that starts with a separator; "/Docs" plus "/Leave" would
                    // otherwise become just "/Leave".
                    mapPath = mapPath.TrimStart(Path.DirectorySeparatorChar);
                    mapPath = mapPath.TrimStart(Path.AltDirectorySeparatorChar);
                }

                if (moduleDirectory != string.Empty)
                {
                    moduleDirectory = moduleDirectory.TrimStart(Path.DirectorySeparatorChar);
                    moduleDirectory = moduleDirectory.TrimStart(Path.AltDirectorySeparatorChar);
                }
                if (fileName != string.Empty)
                {
                    fileName = fileName.TrimStart(Path.DirectorySeparatorChar);
                    fileName = fileName.TrimStart(Path.AltDirectorySeparatorChar);
                }

                if (Convert.ToString(HttpContext.Current.Session["UseCommonUserData"] ?? "")== "Y")
                {
                    retPath = Path.Combine(mapPath, moduleDirectory, fileName);
                }
                else
                {
                    // "~/" plus the relative combination maps to a physical path inside the
                    // application, so MapDocPath "Docs" and module "Leave" resolve to the
                    // Docs\Leave folder of the application.
                    retPath = HttpContext.Current.Server.MapPath("~/" + Path.Combine(mapPath, moduleDirectory, fileName));
                }

                return retPath;

            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while generating UserData path. [" + moduleDirectory + "/" + fileName + "]", ex);
                return ":";
            }
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for missing, invalid or inaccessible
        /// paths, so this catch seldom runs.
        /// </summary>
        public static bool CheckFileExists(string filePath)
        { 
            try
            {
                return File.Exists(filePath);              
            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while checking file Exists. [" + filePath + "]", ex);                
                return false;
            }
        }

        /// <summary>
        /// Returns true when the file is gone afterwards: File.Delete does nothing for a missing
        /// file in an existing folder, and a missing folder is logged but still counts as success.
        /// Other errors, such as a file in use or denied access, are logged and return false.
        /// </summary>
        public static bool DeleteFile(string filePath)
        {
            try
            {
                System.IO.File.Delete(filePath);
                return true;
            }
            catch (DirectoryNotFoundException ex1)
            {
                ClassExceptionLog("Directory not found, while Deleting file. [" + filePath + "]", ex1);
                return true;
            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while Deleting file. [" + filePath + "]", ex);                
                return false;
            }
        }

        /// <summary>
        /// True only when the file existed and was deleted. msg is "File not found to delete" when
        /// the file was absent and "File not deleted" when deletion failed.
        /// </summary>
        public static bool CheckFileExists_Delete(string filePath, ref string msg)
        {
            try
            {
                bool isExists = false;
                msg = string.Empty;
                if (CheckFileExists(filePath))
                {
                    isExists = DeleteFile(filePath);
                }
                else
                {
                    msg = "File not found to delete";
                }
                if (!isExists)
                {
                    if (msg == string.Empty)
                    {
                        msg = "File not deleted";
                    }
                }

                return isExists;
            }
            catch (Exception ex)
            {
                msg = "File not deleted";
                ClassExceptionLog("Some error occured, while checking file Exists and Deleting file. [" + filePath + "]", ex);                
                return false;
            }
        }

        /// <summary>
        /// Directory.Exists returns false instead of throwing for bad or inaccessible paths.
        /// </summary>
        public static bool CheckDirectoryExists(string filePath)
        {
            try
            {
                return Directory.Exists(filePath);
            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while checking directory Exists. [" + filePath + "]", ex);               
                return false;
            }
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders and succeeds when the
        /// folder already exists.
        /// </summary>
        public static bool CreateDirectory(string filePath)
        {
            try
            {
                Directory.CreateDirectory(filePath);
                return true;
            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while Creating directory. [" + filePath + "]", ex);                
                return false;
            }
        }

        /// <summary>
        /// True when the folder already exists or was created; a failed check or a failed create is
        /// logged and returns false.
        /// </summary>
        public static bool CheckDirectoryExists_Create(string filePath)
        {
            try
            {
                bool isExists = false;
                try
                { isExists = Directory.Exists(filePath); }
                catch (Exception ex1)
                {
                    ClassExceptionLog("Some error occured, while checking directory Exists. [" + filePath + "]", ex1);
                    return false;
                }
                if (!isExists)
                {
                    isExists = CreateDirectory(filePath);
                }
                return isExists;
            }
            catch (Exception ex)
            {
                ClassExceptionLog("Some error occured, while checking directory Exists or Creating directory. [" + filePath + "]", ex);               
                return false;
            }
        }

        /// <summary>
        /// Turns an email-style message into SMS text. It removes the login URL and the two stock
        /// login phrases from the message, puts the session company name and " - " in front, and
        /// appends one " Please do login with this link " phrase with the URL when the URL is
        /// non-blank. The message "Leave approved. Please do login with this link U" with URL U
        /// becomes "&lt;company&gt; - Leave approved. Please do login with this link U".
        /// </summary>
        public static string GetSMSTemplate(string paramLoginUrl, string paramAppMsg)
        {
            System.Text.StringBuilder ret = new StringBuilder();
            string strRet=string.Empty;
            string compName = string.Empty;

            if (Convert.ToString(paramLoginUrl ?? "") != string.Empty)
            {
                paramAppMsg = paramAppMsg.Replace(paramLoginUrl, "");
            }
            try
            {
                // The company name comes from the session through a new Page; without a session it
                // stays "", and the text starts with " - ".
                Page oPage = new Page();
                compName = Convert.ToString(oPage.Session["companyname"]);
            }
            catch (Exception ex1)
            {

            }
            paramAppMsg = paramAppMsg.Replace(" Please do login with this link ", "");
            paramAppMsg = paramAppMsg.Replace("You can check by login with this link ", "");

            try
            {
                ret.Clear();
                ret.Append(compName).Append(" - ");
                ret.Append(paramAppMsg); 

                // A null paramLoginUrl passes the first check but throws on Trim here, so the
                // method returns "".
                if (paramLoginUrl.Trim() != string.Empty)
                {
                    ret.Append(" Please do login with this link ").Append(paramLoginUrl);
                }
                strRet = ret.ToString();
                
                return strRet;
            }
            catch(Exception ex)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Background send with an optional calendar attachment; true means the thread started, and
        /// the worker records the outcome in ErrMessage.
        /// </summary>
        public static bool SendEMailICS(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML, string strAttachment = "")
        {
            try
            {
                System.Threading.Thread thread = new System.Threading.Thread((System.Threading.ThreadStart)delegate ()
                {
                    SendEMailICSAsyncro(fromAddress, toAddresss, msgSubject, msgBody, IsbodyHTML, strAttachment);
                });

                thread.IsBackground = true;
                thread.Start();

                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the message, and when strAttachment is non-empty attaches it as a file named
        /// event.ics built from its UTF-8 bytes, marked as an attachment rather than inline. The
        /// EnableTLS12 rule applies, and success or failure is written to ErrMessage.
        /// </summary>
        public static bool SendEMailICSAsyncro(string fromAddress, string toAddresss, string msgSubject, string msgBody, bool IsbodyHTML, string strAttachment = "")
        {
            MailMessage MailMsg = null;
            SmtpClient smtpClient = new SmtpClient();
            MailAddress from = null;

            try
            {
                MailMsg = new MailMessage(fromAddress, toAddresss);
                MailMsg.Body = msgBody;
                MailMsg.Subject = msgSubject;
                MailMsg.IsBodyHtml = IsbodyHTML;

                if (strAttachment != "")
                {
                    Attachment attachment = new Attachment(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strAttachment)), "event.ics");

                    attachment.ContentDisposition.Inline = false;
                    attachment.ContentDisposition.DispositionType = "attachment";

                    MailMsg.Attachments.Add(attachment);
                }

                if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() != string.Empty)
                {
                    if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["EnableTLS12"] ?? "").Trim() == "YES")
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                smtpClient.Send(MailMsg);
                ErrMessage = "Email send successfully";
                return true;
            }
            catch (Exception ex)
            {
                ErrMessage = "Error occured while sending email : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns iCalendar text for a single event using the REQUEST method. The event has a
        /// fresh UID, the summary "Interview Schedule", an organizer, description and location from
        /// the arguments, and a display reminder 15 minutes before the start. Start and end are
        /// both dtevent converted to UTC, so the event has no length. The VTIMEZONE block names
        /// strTZID with zero offsets. Errors return "".
        /// </summary>
        public static string GetCalendarEventFile(DateTime dtevent, string strTZID= "India Standard Time",string strPRODID="", string strOrganizerName="", string strOrganizerEmail="", string strDesc="", string strLocation="")
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("BEGIN:VCALENDAR");
                sb.AppendLine("METHOD:REQUEST");
                sb.AppendLine("VERSION:2.0");
                sb.AppendLine("BEGIN:VTIMEZONE");
                sb.AppendLine("TZID:" + strTZID);
                sb.AppendLine("BEGIN:STANDARD"); 
                sb.AppendLine("DTSTART:16010101T000000");
                sb.AppendLine("TZOFFSETFROM:+0000");
                sb.AppendLine("TZOFFSETTO:+0000");
                sb.AppendLine("END:STANDARD");
                sb.AppendLine("END:VTIMEZONE");
                sb.AppendLine("PRODID:-" + strPRODID);
                sb.AppendLine("BEGIN:VEVENT");
                sb.AppendLine("ORGANIZER;CN=" + strOrganizerName + ":" + strOrganizerEmail + "");
                // A new GUID on each call makes every generated file a separate event rather than
                // an update to an earlier one.
                sb.AppendLine("UID:" + Guid.NewGuid().ToString());
                sb.AppendLine("DTSTAMP:" + DateTime.UtcNow.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"));
                // ToUniversalTime treats a DateTime of unspecified kind as server local time, so
                // dtevent has to be given in the server's time zone; the 'Z' suffix marks the
                // written value as UTC.
                sb.AppendLine("DTSTART;TZID=India Standard Time:" + dtevent.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"));
                sb.AppendLine("DTEND;TZID=India Standard Time:" + dtevent.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"));
                sb.AppendLine("SUMMARY:Interview Schedule");
                sb.AppendLine("DESCRIPTION:" + strDesc + "");
                sb.AppendLine("LOCATION:" + strLocation + "");
                sb.AppendLine("CLASS:PUBLIC");
                sb.AppendLine("PRIORITY:5");
                sb.AppendLine("TRANSP:OPAQUE");
                sb.AppendLine("STATUS:CONFIRMED");
                sb.AppendLine("SEQUENCE:0");
                sb.AppendLine("BEGIN:VALARM");  
                sb.AppendLine("DESCRIPTION:REMINDER");
                sb.AppendLine("TRIGGER;RELATED=START:-PT15M");
                sb.AppendLine("ACTION:DISPLAY");
                sb.AppendLine("END:VALARM");
                sb.AppendLine("END:VEVENT");
                sb.AppendLine("END:VCALENDAR");
                return  sb.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }
    }
}
