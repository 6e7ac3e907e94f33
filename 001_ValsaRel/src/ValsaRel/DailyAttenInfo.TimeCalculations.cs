/*
 * Provides the time arithmetic and data helpers for daily attendance. Times are carried as "hh.mm"
 * strings or decimals whose digits after the point are minutes, not fractions of an hour. TotalCal
 * adds or subtracts two such values, ConvertToHrs and ConvertToMinute convert between minute
 * counts and that form, and the GetHH_MM methods and GenerateDate convert between it and DateTime.
 * The data methods all reuse the class-level sb builder and mCmd1 command, so each call rebuilds
 * them and overwrites the text and parameters of the previous call. On failure they return null,
 * false or an empty result instead of throwing.
 */
#region "Namespace Mentioned"
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using TorriTix;
using System.Web.UI.WebControls;
using PelriZa.Interface;
using WebConnection;
#endregion
namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        #region "Variable Declaration"

        /// <summary>
        /// Random number generator
        /// http://tools.ietf.org/html/rfc1750
        /// </summary>
        #endregion

        #region "Property"

        #endregion

        #region "Function"

        #region "Generate Date"
        private DateTime GenerateDate(string[] mSplit, DateTime dtOutTime)
        {
            // Builds a DateTime on dtOutTime's calendar day from an hour part and a minute part.
            // An empty array returns dtOutTime unchanged. Otherwise both mSplit[0] and mSplit[1]
            // are read, so the array must hold two parts.
            DateTime dt = dtOutTime;
            if (mSplit.Length > 0)
            {
                // Hours of 24 or more roll into the next day. For example, "25" and "30" on the
                // 5th give 01:30 on the 6th.
                if (System.Convert.ToInt32(mSplit[0]) > 23)
                {
                    double dHrs = Conversion.Val(mSplit[0]) - 24;
                    // A minute part of zero becomes one minute in this branch only, so "24","00"
                    // gives 00:01 on the next day rather than midnight.
                    double dMints = Conversion.Val(mSplit[1]) == 0 ? 1 : Conversion.Val(mSplit[1]);
                    // Turning the date into its short date string and back keeps only the date, at
                    // midnight, before hours and minutes are added.
                    DateTime dd = Convert.ToDateTime(dtOutTime.ToShortDateString());
                    dd = dd.AddDays(1);
                    dd = dd.AddHours(dHrs);
                    dt = dd.AddMinutes(dMints);
                }
                else
                {
                    DateTime dd = Convert.ToDateTime(dtOutTime.ToShortDateString());
                    dd = dd.AddHours(Conversion.Val(mSplit[0]));
                    dt = dd.AddMinutes(Conversion.Val(mSplit[1]));
                }
            }
            return dt;
        }
        #endregion

        #region "T-Add-Tot Function"
        /// <summary>
        /// Adds or subtracts two signed "hh.mm" times and returns a signed "hh.mm" string. The
        /// signs choose the operation: when both signs match, the magnitudes are added, and when
        /// they differ, the smaller magnitude is taken from the larger one, which also sets the
        /// result's sign. Each value is expected to contain a '.' separator.
        /// </summary>
        private string TotalCal(string TimeStr1, string TimeStr2)
        {
            string mSign = string.Empty;
            string mTotSign = string.Empty;
            string Tothrs = string.Empty;
            string Totmints = string.Empty;
            string Time1hrs = string.Empty;
            string Time1mints = string.Empty;
            string timestr2hrs = string.Empty;
            string timestr2mints = string.Empty;
            string[] Splitvalsa;
            const string cmSplit = ".";

            // An empty string counts as zero so that the sign checks and the splits below have
            // text to work on.
            if (TimeStr1 == "") TimeStr1 = "00.00";
            if (TimeStr2 == "") TimeStr2 = "00.00";

            // Both negative: the magnitudes are added and the total is marked negative, so
            // "-01.00" and "-00.30" give "-01.30".
            if (TimeStr2.Substring(0, 1) == "-" && TimeStr1.Substring(0, 1) == "-")
            {
                mSign = "+"; 
                mTotSign = "-";
                TimeStr2 = TimeStr2.Replace("-", "");
                TimeStr1 = TimeStr1.Replace("-", "");
            }
            else
            {
                // Only the second value is negative. If its magnitude is larger, the result is
                // negative. Otherwise mSign "-" marks a subtraction with a positive result. Equal
                // magnitudes take the second path and give a positive "00.00".
                if (TimeStr2.Substring(0, 1) == "-")
                {
                    if (Math.Abs(Convert.ToDecimal(TimeStr2)) > Math.Abs(Convert.ToDecimal(TimeStr1)))
                    {
                        mTotSign = "-";
                    }
                    else
                    {
                        mTotSign = "";
                        mSign = "-";
                    }
                    TimeStr2 = TimeStr2.Replace("-", "");
                }
                else if (TimeStr1.Substring(0, 1) == "-")
                {
                    // Mirror of the case above, with the first value negative.
                    if (Math.Abs(Convert.ToDecimal(TimeStr1)) > Math.Abs(Convert.ToDecimal(TimeStr2)))
                    {
                        mTotSign = "-";
                    }
                    else
                    {
                        mTotSign = "";
                        mSign = "-";
                    }
                    TimeStr1 = TimeStr1.Replace("-", "");
                }
                else
                {
                    // Both positive: a plain addition with no sign on the result.
                    mSign = "+";
                    mTotSign = "";
                }
            }

            if (TimeStr1 != "")
            {
                // Pads single-digit parts in some cases so that the decimal comparison below
                // orders the values by minutes. For example, "0.5" becomes "0.05" and is then read
                // as five minutes. Values that match none of the cases are left as they are.
                Splitvalsa = TimeStr1.Split(cmSplit.ToCharArray());
                if (Splitvalsa.Length > 0)
                {
                    if (Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 0 && Convert.ToInt32(Conversion.Val(Splitvalsa[1])) == 0)
                    {
                        TimeStr1 = Splitvalsa[0] + "." + Splitvalsa[1];
                    }
                    else if (Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 0)
                    {
                        TimeStr1 = Splitvalsa[0] + "." + (Convert.ToInt32(Splitvalsa[1]) >= 10 ? Splitvalsa[1] : "0" + Splitvalsa[1]);
                    }
                    else if (Convert.ToInt32(Conversion.Val(Splitvalsa[1])) == 0 && Convert.ToInt32(Conversion.Val(Convert.ToString(Splitvalsa[1].Length))) != 2)
                    {
                        // A zero minute part that is not two characters long pads only the hour,
                        // so "5.0" becomes "05.0".
                        TimeStr1 = (Convert.ToInt32(Splitvalsa[0]) >= 10 ? Splitvalsa[0] : "0" + Splitvalsa[0]) + "." + Splitvalsa[1];
                    }
                    else if (Convert.ToInt32(Conversion.Val(Convert.ToString(Splitvalsa[0].Length))) == 2 && Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 2)
                    {
                        // Applies only when the hour text is two characters and its value is 2, as
                        // in "02.5", which becomes "02.05".
                        TimeStr1 = (Convert.ToInt32(Splitvalsa[0]) >= 10 ? Splitvalsa[0] : "0" + Splitvalsa[0]) + "." + (Convert.ToInt32(Splitvalsa[1]) >= 10 ? Splitvalsa[1] : "0" + Splitvalsa[1]);
                    }
                }
            }
            // Applies to the second value the same padding rules used for the first.
            if (TimeStr2 != "")
            {
                Splitvalsa = TimeStr2.Split(cmSplit.ToCharArray());
                if (Splitvalsa.Length > 0)
                {
                    if (Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 0 && Convert.ToInt32(Conversion.Val(Splitvalsa[1])) == 0)
                    {
                        TimeStr2 = Splitvalsa[0] + "." + Splitvalsa[1];
                    }
                    else if (Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 0)
                    {
                        TimeStr2 = Splitvalsa[0] + "." + (Convert.ToInt32(Splitvalsa[1]) >= 10 ? Splitvalsa[1] : "0" + Splitvalsa[1]);
                    }
                    else if (Convert.ToInt32(Conversion.Val(Splitvalsa[1])) == 0 && Convert.ToInt32(Conversion.Val(Convert.ToString(Splitvalsa[1].Length))) != 2)
                    {
                        TimeStr2 = (Convert.ToInt32(Splitvalsa[0]) >= 10 ? Splitvalsa[0] : "0" + Splitvalsa[0]) + "." + Splitvalsa[1];
                    }
                    else if (Convert.ToInt32(Conversion.Val(Convert.ToString(Splitvalsa[0].Length))) == 2 && Convert.ToInt32(Conversion.Val(Splitvalsa[0])) == 2)
                    {
                        TimeStr2 = (Convert.ToInt32(Splitvalsa[0]) >= 10 ? Splitvalsa[0] : "0" + Convert.ToInt32(Splitvalsa[0])) + "." + (Convert.ToInt32(Splitvalsa[1]) >= 10 ? Splitvalsa[1] : "0" + Splitvalsa[1]);
                    }
                }
            }

            // The larger magnitude always becomes the first operand (Time1), so a subtraction
            // never leaves negative hours. The sign was already set above.
            if (Math.Abs(Convert.ToDecimal(TimeStr2)) > Math.Abs(Convert.ToDecimal(TimeStr1)))
            {
                Splitvalsa = TimeStr2.Split(cmSplit.ToCharArray());
                if (Splitvalsa.Length > 1)
                {
                    Time1hrs = Splitvalsa[0];
                    Time1mints = Splitvalsa[1];
                }
                Splitvalsa = TimeStr1.Split(cmSplit.ToCharArray());
                if (Splitvalsa.Length > 0)
                {
                    timestr2hrs = Splitvalsa[0];
                    timestr2mints = Splitvalsa[1];
                }
            }
            else
            {
                Splitvalsa = TimeStr1.Split(cmSplit.ToCharArray());
                if (Splitvalsa.Length > 1)
                {
                    Time1hrs = Splitvalsa[0];
                    Time1mints = Splitvalsa[1];
                }

                if (Math.Abs(Convert.ToDecimal(TimeStr2)) > 0)
                {
                    Splitvalsa = TimeStr2.Split(cmSplit.ToCharArray());
                    if (Splitvalsa.Length > 1)
                    {
                        timestr2hrs = Splitvalsa[0];
                        timestr2mints = Splitvalsa[1];
                    }
                }
                else
                {
                    // A zero second value is used as 0 hours and 0 minutes without being split.
                    timestr2hrs = "0";
                    timestr2mints = "0";
                }
            }
            // Addition with a carry: "01.45" plus "00.30" gives 75 minutes, which becomes 15, and
            // 1+0+1 hours, giving "02.15".
            if (mSign == "+")
            {
                Totmints = Convert.ToString(Convert.ToInt32(Time1mints) + Convert.ToInt32(timestr2mints));
                if (Convert.ToDecimal(Totmints) >= 60)
                {
                    Totmints = Convert.ToString(Convert.ToInt32(Totmints) - 60);
                    Tothrs = Convert.ToString(Convert.ToInt32(Time1hrs) + Convert.ToInt32(timestr2hrs) + 1);
                }
                else
                {
                    Tothrs = Convert.ToString(Convert.ToInt32(Time1hrs) + Convert.ToInt32(timestr2hrs));
                }
            }
            else
            {
                // Subtraction with a borrow: "02.15" minus "00.30" gives -15 minutes, which
                // becomes 45, and 2-0-1 hours, giving "01.45".
                Totmints = Convert.ToString(Convert.ToInt32(Time1mints) - Convert.ToInt32(timestr2mints));
                if (Convert.ToDecimal(Totmints) < 0)
                {
                    Totmints = Convert.ToString(Convert.ToInt32(Totmints) + 60);
                    // After the +60 borrow, this applies only if the minute difference was below
                    // -60, which two-digit minutes do not produce.
                    if (Convert.ToDecimal(Totmints) < 0) Totmints = Convert.ToString(Math.Abs(Convert.ToDecimal(Totmints)));
                    Tothrs = Convert.ToString(Convert.ToInt32(Time1hrs) - Convert.ToInt32(timestr2hrs) - 1);
                }
                else
                {
                    Tothrs = Convert.ToString(Convert.ToInt32(Time1hrs) - Convert.ToInt32(timestr2hrs));
                }
            }
            // Pads hours and minutes below 10 with a leading zero and puts the sign in front. For
            // example, 0 hours and 30 minutes with no sign give "00.30".
            string ConvHrs = mTotSign + (Convert.ToInt32(Conversion.Val(Tothrs)) >= 10 ? Tothrs : "0" + Tothrs) + "." + (Convert.ToInt32(Conversion.Val(Totmints)) >= 10 ? Totmints : "0" + Totmints);
            return ConvHrs.Trim();
        }
        #endregion
        
        #region "Convert Mints To Hour for nonsalinc"
        /// <summary>
        /// Turns a minute count into an h.mm decimal. The hour fraction is rounded to hundredths,
        /// then scaled to minutes out of 60. For example, 90 gives "1.50", then 50/100*60 = 30,
        /// giving 1.30.
        /// </summary>
        private decimal ConvertToHrs(decimal mMints)
        {
            string Hrs = string.Empty;
            string Mints = string.Empty;
            string strValue = string.Empty;
            const string mSplit = ".";

            // Splitting on '.' assumes the current culture formats this value with '.' as the
            // decimal separator.
            strValue = string.Format("{0:0.00}", mMints / 60);
            if (strValue != "")
            {
                string[] Splitvals = strValue.Split(mSplit.ToCharArray());
                if (Splitvals.Length > 1)
                {
                    Hrs = Splitvals[0];
                    Mints = Splitvals[1];
                }
                // For 125 minutes, 2.0833 is formatted as "2.08", and 8/100*60 = 4.8 rounds to 5,
                // giving 2.05. The largest fraction, .99, gives 59.4, which rounds to 59, so
                // minutes never reach 60.
                Mints = Convert.ToString(Math.Round(Convert.ToDecimal(Mints) / 100 * 60));
                // A single-digit minute is padded so that 5 minutes reads as .05 and not .5.
                if (Mints.Length == 1) Mints = "0" + Mints;

                return Convert.ToDecimal(Hrs + "." + Mints);
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region "Convert Hour To Minute"
        /// <summary>
        /// Reverses ConvertToHrs: h.mm decimal to a minute count. Zero or negative input returns 0.
        /// For example, 2.05 gives 2*60+5 = 125.
        /// </summary>
        private decimal ConvertToMinute(decimal TotTime)
        {
            string strHrsMints = string.Empty;
            string hrs = string.Empty;
            string mints = string.Empty;

            const string cmSplit = ".";

            if (TotTime <= 0)
            {
                return 0;
            }
            else
            {
                // Relies on the decimal's string form keeping its scale, so 1.30 stays "1.30" and
                // becomes 90 minutes. Like ConvertToHrs, it assumes '.' is the decimal separator.
                strHrsMints = Convert.ToString(TotTime);
                if (strHrsMints.Contains("."))
                {
                    string[] Splitvals;
                    Splitvals = strHrsMints.Split(cmSplit.ToCharArray());

                    if (Splitvals.Length > 0)
                    {
                        hrs = Splitvals[0];
                        mints = Splitvals[1];
                    }
                }
                else
                {
                    hrs = strHrsMints;
                    mints = "0";
                }
                // A one-digit fraction is read as tens of minutes, so 1.3 gives "30" and then 90
                // minutes.
                if (mints.Length == 1) mints = mints + "0";
                return Convert.ToDecimal(hrs) * 60 + Convert.ToDecimal(mints);
            }
        }
        #endregion

        #region "Convert Date In To Hour"
        /// <summary>
        /// Returns a DateTime's hour and minute as an h.mm decimal, for example 09:05 as 9.05. Any
        /// exception returns 0.
        /// </summary>
        private decimal GetHH_MM_Old(DateTime dtVal)
        {
            try
            {
                decimal strHrs = default(decimal);
                Int32 intHrs = 0;
                Int32 intMin = 0;
                string strValue = string.Empty;
                string strHrs1 = string.Empty;
                intHrs = dtVal.Hour;
                intMin = dtVal.Minute;

                intHrs = intHrs >= 10 ? intHrs : Convert.ToInt32("0" + Convert.ToString(intHrs));
                intMin = intMin >= 10 ? intMin : Convert.ToInt32("0" + Convert.ToString(intMin));

                // Hours below 10 get a leading zero in the text. Minutes are not padded at this
                // point, so 09:05 is first "09.5".
                if (Convert.ToString(intHrs).Length < 2)
                { strHrs1 = Convert.ToString("0" + Convert.ToString(intHrs)); }
                if (strHrs1 != "")
                { strValue = strHrs1 + "." + intMin; }
                else
                { strValue = intHrs + "." + intMin; }
                const string mSplit = ".";
                string[] Splitvals = strValue.Split(mSplit.ToCharArray());

                // Pads both parts to two digits before the parse. Without this, "9.5" would parse
                // as 9.50, which reads as 09:50 instead of 09:05.
                strHrs = Convert.ToDecimal((Convert.ToInt32(Splitvals[0]) >= 10 ? Splitvals[0] : "0" + Splitvals[0]) + "." + (Convert.ToInt32(Splitvals[1]) >= 10 ? Splitvals[1] : "0" + Splitvals[1]));
                return strHrs;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the hour and minute as a two-digit "HH.mm" string, for example 07:05 as "07.05".
        /// Any exception returns "0".
        /// </summary>
        private string GetHH_MM(DateTime dtVal)
        {
            string strHrs = "0";
            try
            {
                Int32 intHrs = 0;
                Int32 intMin = 0;
                string strValue = string.Empty;
                string strHrs1 = string.Empty;

                intHrs = dtVal.Hour;
                intMin = dtVal.Minute;
                strValue = string.Format("{0:00}", intHrs) + "." + string.Format("{0:00}", intMin);
                return strValue;
            }
            catch (Exception)
            {
                return strHrs;
            }
        }

        #endregion

        #region Private Sub CreateDailyAttenMemo() As Boolean

        /// <summary>
        /// Makes sure DailyAtten_Memorandum exists. It probes the table, and if the probe fails, it
        /// creates the table as an empty copy of Dailyatten's columns.
        /// </summary>
        private void CreateDailyAttenMemo()
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                /*For DailyAtten_Memorandum table if not exists*/
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // WHERE 1=2 returns no rows, so this only checks that the table can be queried.
                sb.Append(" SELECT * FROM DailyAtten_Memorandum WHERE 1=2 ");
                //=====================================================//
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                //=====================================================//
            }
            catch (Exception)
            {
                // Any exception from the probe is taken to mean the table is absent. Errors from
                // the create statement are ignored.
                try
                {
                    //=====================================================//
                    sb.Clear();
                    // The copy-structure syntax differs by database: SQL Server uses SELECT INTO,
                    // and Access and MySQL use CREATE TABLE AS. Any other type leaves the command
                    // text empty.
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess :
                            sb.Append(" Create table DailyAtten_Memorandum as select * FROM Dailyatten where 1=2 ");
                            break;
                        case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer :
                            sb.Append(" SELECT * INTO DailyAtten_Memorandum  FROM Dailyatten where 1=2 ");
                            break;
                        case (int)WebConnection.BraneBex.GetDatabaseType.MySQL :
                            sb.Append(" Create table DailyAtten_Memorandum as select * FROM Dailyatten where 1=2 ");
                            break;
                    }
                    //=====================================================//
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    //=====================================================//
                }
                catch (Exception) { }
            }
        }
       
        #endregion

       
        #region "GetFenceDetailsForMobile"
        /// <summary>
        /// Lists fences whose ReqStatus is 2, optionally limited to a shift and to an employee. A
        /// value of 0 for either argument means that filter is not applied.
        /// </summary>
        public DataSet GetFenceDetailsForMobile(int intShiftId = 0, Int32 empCode = 0)
        {
            DataSet dsData = null;
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" SELECT FenceID,FenceName FROM FenceMaster WHERE ReqStatus = 2 ");

                // The placeholders are positional '?' marks, so parameters must be added in the
                // same order as their clauses. The shift parameter therefore comes before the
                // employee parameter.
                mCmd1.Parameters.Clear();
                if (intShiftId != 0)
                {
                    sb.Append(" and FenceID in ( ");
                    sb.Append("Select FenceId from fencetrans where ShiftId = ? )");

                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = intShiftId;
                }
                if (empCode != 0)
                {
                    sb.Append(" and FenceID in ( ");
                    sb.Append("Select FenceId from EmpFenceTrans where Emp_code = ? )");

                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = empCode;
                }

                mCmd1.CommandText = sb.ToString();
                // If ExecDataSet throws, the catch returns this empty DataSet. A failure before
                // this line returns null.
                dsData = new DataSet();
                dsData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsData;
            }
            catch (Exception ex)
            {
                return dsData;
            }
        }
        #endregion

        #region "getFenceMasteDetailsForAppr"
        /// <summary>
        /// Fills the caller's SqlDataSource with fences and their employee details for approval.
        /// The LEFT JOIN keeps fences whose employee code has no empinfo row, with null names.
        /// </summary>
        public void getFenceMasteDetailsForAppr(ref SqlDataSource SqlDataSource1, string mStatus = "")
        {
            sb = new StringBuilder();
            sb.Append(" SELECT FenceID,fenceMaster.emp_code,Empinfo.Emp_Name,empinfo.emp_t_code, ");
            sb.Append(" FenceName,NEX,NEY,NWX,NWY,fenceMaster.SEX,SEY,SWX,SWY,ReqStatus,FenceMaster.CreatedOn ");
            sb.Append(" From FenceMaster ");
            sb.Append(" LEFT JOIN empinfo ON empinfo.emp_code = FenceMaster.emp_code ");
            sb.Append(" WHERE 1=1");

            // An empty mStatus adds neither the ReqStatus clause nor its parameter, so all
            // statuses are listed.
            if (mStatus != "")
                sb.Append(" AND ReqStatus = ? ");

            // The filter text from SetEmpCheckerFilter goes after the status clause and before
            // ORDER BY, so it must form a complete AND condition.
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            sb.Append(" ORDER BY FenceName ");
            SqlDataSource1.SelectParameters.Clear();
            if (mStatus != "")
            {
                // The parameter name differs from the column name, but it binds by position to the
                // single '?' placeholder.
                SqlDataSource1.SelectParameters.Add("@AppStatus", TypeCode.String, mStatus);
            }

            // The command, provider and connection are all set before GetSqlDataSource is called,
            // and that call receives the fully configured source.
            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }
        #endregion

        #region "Get DaType Details"
        /// <summary>
        /// Returns the distinct SpineType and UserAttenType pairs from AttenTypemaster. On an
        /// exception it returns null.
        /// </summary>
        public DataTable GetDaTypeDetailsForMusterImport()
        {
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            DataTable dt = null;
            try
            {
                sb.Append(" SELECT DISTINCT SpineType, UserAttenType FROM AttenTypemaster ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();                
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {               
                return dt;
            }
        }
        #endregion

        /// <summary>
        /// Returns true when DailyAtten has a row for the employee on the given date. If
        /// pDoReCheckDayLockfrmDB is true, it also loads that row's DayLock into the class-level
        /// DayLock. Otherwise DayLock keeps its earlier value.
        /// </summary>
        public bool IsRecordExistsInMuster_PartialRecal(int pEmpCode, DateTime pDt, bool pDoReCheckDayLockfrmDB = true)
        {
            System.Data.Common.DbDataReader dr = null;
            bool isTrue = false;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, DayLock from DailyAtten where emp_code=? and Dt=? ");
                //======================================================================//
                mCmd1.Parameters.Clear();
                // Parameters are added in placeholder order: employee code first, then date.
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pDt", OleDbType.Date).Value = pDt;
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    // Only the first matching row is read. A null DayLock leaves the current value
                    // unchanged.
                    dr.Read();
                    if (pDoReCheckDayLockfrmDB)
                        if (dr["DayLock"] != System.DBNull.Value) DayLock = Convert.ToInt32(dr["DayLock"]);
                    isTrue = true;
                }
                dr.Close();
                return isTrue;
            }
            catch (Exception e)
            {
                // The exception is stored in the class-level ex field instead of being thrown. The
                // result is true only if the row was found before the failure.
                ex = e;
                return isTrue;
            }
            finally
            {
                // Closes the reader even when the query or the read throws.
                if (dr != null)
                    if (!dr.IsClosed) dr.Close();
            }
        }
        public DataSet GetTimeZoneFormatDetails()
        {
            DataSet dsData = null;
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" SELECT Id,TimeZoneDisplay,TimeZoneUserDisplay FROM TimeZoneMast WHERE isActive = 1 ");
                sb.Append(" ORDER BY Id ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dsData = new DataSet();
                dsData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsData;
            }
            catch (Exception ex)
            {
                return dsData;
            }
        }
        public int RandomNumber(int min, int max)
        {
            return _random.Next(min, max);
        }
        #endregion

        private delegate bool UpdateFenceFlagInvoker(byte FenceFlag, int TransID);
    }
}
