// Stand-in for the Visual Basic runtime (Microsoft.VisualBasic.dll). Mono on Debian no longer
// ships it, and NuGet's package lacks Conversion and DateAndTime for .NET Framework. Only the
// members the code calls, written from how it calls them; compiled into the library.
using System;
using System.Globalization;
using System.Text;

namespace Microsoft.VisualBasic
{
    public enum CompareMethod { Binary = 0, Text = 1 }
    public enum DateInterval { Year, Quarter, Month, DayOfYear, Day, WeekOfYear, Weekday, Hour, Minute, Second }
    public enum FirstDayOfWeek { System = 0, Sunday = 1, Monday = 2, Tuesday = 3, Wednesday = 4, Thursday = 5, Friday = 6, Saturday = 7 }
    public enum FirstWeekOfYear { System = 0, Jan1 = 1, FirstFourDays = 2, FirstFullWeek = 3 }

    public static partial class Conversion
    {
        // The number at the start of a text: blanks are passed over, reading stops at the first
        // character that can't belong to it; "&H" and "&O" read hexadecimal and octal.
        public static double Val(string s)
        {
            if (s == null) return 0;
            var sb = new StringBuilder();
            int i = 0;
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
            if (i + 1 < s.Length && s[i] == '&' && (char.ToUpperInvariant(s[i + 1]) == 'H' || char.ToUpperInvariant(s[i + 1]) == 'O'))
            {
                int radix = char.ToUpperInvariant(s[i + 1]) == 'H' ? 16 : 8;
                long v = 0;
                for (i += 2; i < s.Length; i++)
                {
                    int d = Uri.IsHexDigit(s[i]) ? Convert.ToInt32(s[i].ToString(), 16) : 99;
                    if (d >= radix) break;
                    v = v * radix + d;
                }
                return v;
            }
            bool point = false, exponent = false, digits = false;
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (c == ' ' || c == '\t' || c == '\n' || c == '\r') continue;
                if (char.IsDigit(c)) { sb.Append(c); digits = true; }
                else if ((c == '+' || c == '-') && (sb.Length == 0 || char.ToUpperInvariant(sb[sb.Length - 1]) == 'E')) sb.Append(c);
                else if (c == '.' && !point && !exponent) { sb.Append(c); point = true; }
                else if ((c == 'e' || c == 'E' || c == 'd' || c == 'D') && digits && !exponent) { sb.Append('E'); exponent = true; }
                else break;
            }
            string num = sb.ToString().TrimEnd('E', '+', '-');
            double r;
            return double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : 0;
        }

        public static double Val(char c) { return char.IsDigit(c) ? c - '0' : 0; }

        public static double Val(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is string) return Val((string)o);
            if (o is bool) return (bool)o ? -1 : 0;
            if (o is IConvertible && !(o is DateTime) && !(o is char)) return Convert.ToDouble(o, CultureInfo.InvariantCulture);
            return Val(Convert.ToString(o, CultureInfo.InvariantCulture));
        }

        public static decimal Int(decimal d) { return Math.Floor(d); }
        public static double Int(double d) { return Math.Floor(d); }
    }

    public static partial class Strings
    {
        /// <summary>
        /// Casts straight to a char. Visual Basic's Chr maps 128 to 255 through the current ANSI
        /// code page and throws outside -32768 to 65535.
        /// </summary>
        public static char Chr(int code) { return (char)code; }
        /// <summary>
        /// Returns the UTF-16 code unit. Visual Basic's Asc converts characters above 127 through
        /// the current ANSI code page, so results can differ for those characters.
        /// </summary>
        public static int Asc(char c) { return c; }
        /// <summary>
        /// An empty string throws IndexOutOfRangeException here, whereas Visual Basic's Asc throws
        /// ArgumentException; a null string throws NullReferenceException.
        /// </summary>
        public static int Asc(string s) { return s[0]; }
        public static int Len(string s) { return s == null ? 0 : s.Length; }
        public static string Left(string s, int length) { return s == null ? "" : s.Substring(0, Math.Min(length, s.Length)); }
        public static string Right(string s, int length) { return s == null ? "" : s.Substring(Math.Max(0, s.Length - length)); }
        public static string Mid(string s, int start) { return Mid(s, start, int.MaxValue); }
        public static string Mid(string s, int start, int length)
        {
            if (s == null || start > s.Length) return "";
            return s.Substring(start - 1, Math.Min(length, s.Length - start + 1));
        }
        // The 1-based place of one text in another, 0 where it is not found.
        public static int InStr(int start, string s1, string s2, CompareMethod compare = CompareMethod.Binary)
        {
            s1 = s1 ?? ""; s2 = s2 ?? "";
            if (start > s1.Length) return s2.Length == 0 && start == s1.Length + 1 ? start : 0;
            var how = compare == CompareMethod.Text ? StringComparison.CurrentCultureIgnoreCase : StringComparison.Ordinal;
            return s1.IndexOf(s2, start - 1, how) + 1;
        }
        public static int InStr(string s1, string s2, CompareMethod compare = CompareMethod.Binary) { return InStr(1, s1, s2, compare); }
    }

    public static partial class Information
    {
        public static bool IsNumeric(object o)
        {
            if (o == null || o is DBNull || o is DateTime) return false;
            if (o is IConvertible && !(o is string) && !(o is char)) return true;
            double d;
            // Text starting with "&H" or "&O" fails this parse and gives false, while Visual
            // Basic's IsNumeric accepts such hexadecimal and octal strings as numbers.
            return double.TryParse(Convert.ToString(o).Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out d);
        }
        public static bool IsDate(object o)
        {
            if (o is DateTime) return true;
            DateTime d;
            return o is string && DateTime.TryParse((string)o, out d);
        }
    }

    public static partial class DateAndTime
    {
        public static DateTime Now { get { return DateTime.Now; } }
        public static DateTime Today { get { return DateTime.Today; } }
        public static int Year(DateTime d) { return d.Year; }
        public static int Month(DateTime d) { return d.Month; }
        public static int Hour(DateTime d) { return d.Hour; }
        public static int Minute(DateTime d) { return d.Minute; }
        public static int Second(DateTime d) { return d.Second; }

        // 1 for the first day of the week given, up to 7.
        public static int Weekday(DateTime d, FirstDayOfWeek firstDay = FirstDayOfWeek.Sunday)
        {
            int first = firstDay == FirstDayOfWeek.System ? (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek : (int)firstDay - 1;
            return ((int)d.DayOfWeek - first + 7) % 7 + 1;
        }

        public static string MonthName(int month, bool abbreviate = false)
        {
            var f = CultureInfo.CurrentCulture.DateTimeFormat;
            return abbreviate ? f.GetAbbreviatedMonthName(month) : f.GetMonthName(month);
        }

        private static DateInterval Interval(string code)
        {
            switch (code.ToLowerInvariant())
            {
                case "yyyy": return DateInterval.Year;
                case "q": return DateInterval.Quarter;
                case "m": return DateInterval.Month;
                case "y": return DateInterval.DayOfYear;
                case "d": return DateInterval.Day;
                case "w": return DateInterval.Weekday;
                case "ww": return DateInterval.WeekOfYear;
                case "h": return DateInterval.Hour;
                case "n": return DateInterval.Minute;
                case "s": return DateInterval.Second;
                default: throw new ArgumentException("Interval '" + code + "' is not valid.");
            }
        }

        public static DateTime DateAdd(DateInterval interval, double number, DateTime date)
        {
            switch (interval)
            {
                case DateInterval.Year: return date.AddYears((int)number);
                case DateInterval.Quarter: return date.AddMonths((int)number * 3);
                case DateInterval.Month: return date.AddMonths((int)number);
                case DateInterval.WeekOfYear: return date.AddDays((int)number * 7);
                case DateInterval.Hour: return date.AddHours((long)number);
                case DateInterval.Minute: return date.AddMinutes((long)number);
                case DateInterval.Second: return date.AddSeconds((long)number);
                default: return date.AddDays((int)number);
            }
        }
        public static DateTime DateAdd(string interval, double number, object date) { return DateAdd(Interval(interval), number, Convert.ToDateTime(date)); }

        // How many interval boundaries lie between two dates.
        public static long DateDiff(DateInterval interval, DateTime date1, DateTime date2,
            FirstDayOfWeek dayOfWeek = FirstDayOfWeek.Sunday, FirstWeekOfYear weekOfYear = FirstWeekOfYear.Jan1)
        {
            switch (interval)
            {
                case DateInterval.Year: return date2.Year - date1.Year;
                case DateInterval.Quarter: return (date2.Year - date1.Year) * 4 + (date2.Month - 1) / 3 - (date1.Month - 1) / 3;
                case DateInterval.Month: return (date2.Year - date1.Year) * 12 + date2.Month - date1.Month;
                case DateInterval.Weekday: return (long)(date2.Date - date1.Date).TotalDays / 7;
                case DateInterval.WeekOfYear:
                    return ((long)(date2.Date.AddDays(1 - Weekday(date2, dayOfWeek)) - date1.Date.AddDays(1 - Weekday(date1, dayOfWeek))).TotalDays) / 7;
                case DateInterval.Hour: return (long)(date2 - date1).TotalHours;
                case DateInterval.Minute: return (long)(date2 - date1).TotalMinutes;
                case DateInterval.Second: return (long)(date2 - date1).TotalSeconds;
                default: return (long)(date2.Date - date1.Date).TotalDays;
            }
        }
        public static long DateDiff(string interval, object date1, object date2,
            FirstDayOfWeek dayOfWeek = FirstDayOfWeek.Sunday, FirstWeekOfYear weekOfYear = FirstWeekOfYear.Jan1)
        {
            return DateDiff(Interval(interval), Convert.ToDateTime(date1), Convert.ToDateTime(date2), dayOfWeek, weekOfYear);
        }
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public static partial class Conversions
    {
        public static string ToString(object value) { return value == null ? null : Convert.ToString(value); }
    }
}
