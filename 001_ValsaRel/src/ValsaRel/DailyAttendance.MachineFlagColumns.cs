/*
 * Derives per-day attendance values in DailyAtten from the raw punch rows in Attendence, for a
 * date range with an optional machine, time window, shift and employee filter. UpdateAt1At2 first
 * marks the matching punches with In_Out='X' and keeps the old value in OriIn_out. It then stores,
 * for each DailyAtten row, the earliest marked in-punch as AT1 and the latest marked out-punch as
 * AT2, as hour.minute numbers. UpdateAF1AF4Column sets a caller-named DailyAtten column to '1' for
 * each employee/day that still has unmarked punches. Both methods reuse the class fields mCmd1, sb
 * and objDB, rebuilding the SQL text and clearing the OleDb parameters before each statement.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using TorriTix;
namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region ' AT1 / AT2  '
        /// <summary>
        /// Returns true once every DailyAtten row in range has been processed, including when none
        /// match. FromTime and ToTime are "HH:mm" strings and are used only when both are
        /// non-empty. mFilter is raw SQL text joined after existing conditions, so a non-empty
        /// value needs a leading AND. blDoNotUpdate true keeps AT1 or AT2 unchanged for days with
        /// no matching marked punch; false writes 0 to them.
        /// </summary>
        public bool UpdateAt1At2(string MachineName, string FromDate, string ToDate,string FromTime, string ToTime, int pShiftId, string mFilter = "", string strEmpStatus = "", bool blDoNotUpdate = false)
        {
            BraneBex.GetCommand(ref mCmd1);
            // sb is a class-level builder shared with the other method; it is replaced before each
            // statement so no earlier text carries over.
            sb = new StringBuilder();
            DataSet mDs = null;
            DataSet mDsT = null;
            String mInDate = "";
            string mOutDate = "";
            string AT1TimingHour = "";
            string AT1TimingMinute = "";
            string AT2TimingHour = "";
            string AT2TimingMinute = "";
            string[] Separator = {":" };
            // The same hour and minute are held on two base dates. The *NULL pair on 1900-01-01 is
            // bound for SQL Server and MySQL, and the other pair on 1899-12-30 for Oracle. For
            // "08:30" both become 08:30:00, because seconds are always 0.
            DateTime? mfromtimeNULL = null;
            DateTime? mtotimeNULL = null;
            DateTime? mfromtime = null;
            DateTime? mtotime = null;
            int mCount = 0;
            // This parsing runs before the try block, so a time without a colon, such as "0830",
            // or with non-numeric parts throws out of the method instead of returning false.
            if (FromTime != "" && ToTime != "")
            {
                string[] mfromtimeArray = FromTime.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                string[] mtimeArray = ToTime.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                mfromtimeNULL = new DateTime(1900, 1, 1, Int32.Parse(mfromtimeArray[0]), Int32.Parse(mfromtimeArray[1]), 0);
                mtotimeNULL = new DateTime(1900, 1, 1, Int32.Parse(mtimeArray[0]), Int32.Parse(mtimeArray[1]), 0);

                mfromtime = new DateTime(1899, 12, 30, Int32.Parse(mfromtimeArray[0]), Int32.Parse(mfromtimeArray[1]), 0);
                mtotime = new DateTime(1899, 12, 30, Int32.Parse(mtimeArray[0]), Int32.Parse(mtimeArray[1]), 0);
            }
            try
            {
                // Marks every matching punch as 'X' and saves its previous value in OriIn_out. The
                // AT1/AT2 aggregates below read only rows with In_out='X' and OriIn_out 'I' or
                // 'O', so this update must run before them.
                sb.Append(" UPDATE Attendence SET OriIn_out=In_Out, In_Out='X' ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // SQL Server and MySQL remove any existing ' - srno' suffix before
                        // appending it, so re-marking leaves one copy; the Oracle branch appends
                        // on every run. A database type not listed here leaves UserIPAdd
                        // unchanged.
                        sb.Append(" , UserIPAdd = REPLACE(Isnull(UserIPAdd,''), ' - ' + CAST(srno AS NVARCHAR(50)), '') +  ' - ' + CAST(srno AS NVARCHAR(50)) ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" ,UserIPAdd = UserIPAdd || ' - ' || TO_CHAR(srno) ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" , UserIPAdd = CONCAT(REPLACE(IFNULL(UserIPAdd,''), CONCAT(' - ', srno), ''), ' - ', srno) ");
                        break;
                }
                // Rows already marked are skipped, so a second run over the same range does not
                // overwrite OriIn_out with 'X'.
                sb.Append(" WHERE In_Out<>'X' ");
                sb.Append(" AND Swipedt>= ? AND Swipedt<= ? ");
                if (MachineName != "")
                {
                    sb.Append(" AND UserMacName = ?   ");
                }
                if (FromTime != "" && ToTime != "")
                {
                    sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                }
                
                // OleDb binds '?' placeholders by position, not by name. The parameters below are
                // therefore added in the order their placeholders appear in sb: dates, machine,
                // time window, shift subquery, then the employee subquery.
                mCmd1.Parameters.Clear();
                if (pShiftId > 0)
                {
                    // With a shift given, only employees having a DailyAtten row on that shift in
                    // the range are marked. mFilter is applied inside this subquery and again in
                    // the empinfo subquery below, so its text must be valid in both places.
                    sb.Append(" And emp_code In ( Select DailyAtten.emp_code From DailyAtten ");
                    sb.Append(" Inner Join empinfo On empinfo.emp_code = DailyAtten.emp_code ");
                    sb.Append(" Where DailyAtten.ShiftID=? AND dt>= ? AND dt<= ? ");
                    sb.Append(mFilter);
                    sb.Append(" )");
                }
                
                mCmd1.Parameters.Add("@Fromdate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                // Convert.ToDateTime parses with the current culture, so FromDate and ToDate must
                // be in a form it accepts; a bad value throws inside the try and the method
                // returns false.
                mCmd1.Parameters["@Fromdate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate);
                if (MachineName != "")
                {
                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                    mCmd1.Parameters["@UserMacName"].Value = MachineName;
                }
                if (FromTime != "" && ToTime != "")
                {
                    mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                    mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);

                    // Binds the base-date pair prepared before the try. For any other database
                    // type the two time parameters are added but given no value.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtimeNULL);
                            mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotimeNULL);
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtime);
                            mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotime);
                            break;
                    }
                }
                if (pShiftId > 0)
                {
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Fromdate1", OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDate1", OleDbType.Date);
                    mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                    mCmd1.Parameters["@Fromdate1"].Value = Convert.ToDateTime(FromDate);
                    mCmd1.Parameters["@ToDate1"].Value = Convert.ToDateTime(ToDate);
                }

                // Always limits the marking to employees in empinfo. SetEmployeeStatus receives
                // the command and builder at the point where its text joins the statement, so
                // anything it adds to mCmd1 follows the '?' order.
                sb.Append(" And emp_code In ( Select emp_code From empinfo Where 1=1 ");
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                sb.Append(" )");

                mCmd1.CommandText = sb.ToString();
                

                // The statement runs through objDB with the assembled text and parameter
                // collection; mCmd1 only carries them.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                //Step1:Popolating Get  record from Dailyatten MachineName & Time not required as the process get the Date Before set AT1 
                sb = new StringBuilder();
                // Clearing here drops the marking parameters before SetEmployeeStatus is called
                // for this query, whose text precedes the dt placeholders.
                mCmd1.Parameters.Clear();
                sb.Append(" SELECT srno,Dailyatten.emp_code,dt,Intime,OutTime ");
                sb.Append(" FROM Dailyatten ");
                sb.Append(" Inner Join empinfo On empinfo.emp_code = DailyAtten.emp_code ");
                sb.Append(" WHERE 1=1 ");
                     GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                    // Because machine and time window are not applied here, every employee/day in
                    // range is visited. With blDoNotUpdate false, this means even days without
                    // matching punches get AT1 and AT2 set to 0.
                    sb.Append(" AND dt>= ? AND dt<= ? ");
                if (pShiftId > 0)
                {
                    sb.Append(" And DailyAtten.ShiftID=? ");
                }
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTO", OleDbType.Date);
                mCmd1.Parameters["@dtFrom"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@dtTO"].Value = Convert.ToDateTime(ToDate);
                if (pShiftId > 0)
                {
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                }
                mDs = new DataSet();
                // One row per DailyAtten day; only emp_code and dt are read in the loop.
                mDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);


                //Header
                if (mDs.Tables[0].Rows.Count > 0)
                {
                    for (int _RowNo = 0; _RowNo < mDs.Tables[0].Rows.Count; _RowNo++)
                    {

                        //update AT1 Column 
                        sb = new StringBuilder();
                        // Aggregates the in-punches marked by the first UPDATE for this employee
                        // and day. Being an aggregate without GROUP BY, it returns one row even
                        // when nothing matches, with a NULL minimum and a count of 0.
                        sb.Append(" SELECT MIN(entry_time) MinEntryTime,COUNT(entry_time) EntryTimeCount ");
                        sb.Append(" FROM attendence ");
                        // With a shift, joining DailyAtten on emp_code and Dt keeps only punches
                        // on days assigned to that shift.
                        if (pShiftId > 0)
                        {
                            sb.Append(" inner join DailyAtten on Attendence.emp_code=DailyAtten.emp_code ");
                            sb.Append(" And Attendence.Dt=DailyAtten.Dt ");
                        }
                        sb.Append(" WHERE ");
                        sb.Append(" attendence.emp_code = ? ");
                        sb.Append(" AND In_out='X' and OriIn_out='I' ");
                        sb.Append(" and Swipedt=? ");
                        if (MachineName != "")
                        {
                            sb.Append(" AND UserMacName = ?  ");
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                        }
                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }
                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();

                        // Parameter order follows the placeholders: emp_code, Swipedt, then the
                        // optional machine, times and shift.
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = Convert.ToInt32(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["emp_code"]));
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date).Value = Convert.ToDateTime(mDs.Tables[0].Rows[_RowNo]["dt"]);
                        if (MachineName != "")
                        {
                            mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                            mCmd1.Parameters["@UserMacName"].Value = MachineName;
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtimeNULL);
                                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotimeNULL);
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtime);
                                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotime);
                                    break;
                            }
                        }
                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                        }
                        mDsT = new DataSet();
                        // This runs once per DailyAtten row, so each day costs up to four round
                        // trips: two aggregates and two updates.
                        mDsT = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        if (mDsT.Tables[0].Rows.Count > 0)
                        {
                            // A NULL MinEntryTime converts to an empty string, which goes to the
                            // "00.00" branch and yields AT1 = 0.
                            mCount = Convert.ToInt32(mDsT.Tables[0].Rows[0]["EntryTimeCount"]);
                            mInDate = Convert.ToString(mDsT.Tables[0].Rows[0]["MinEntryTime"]);
                            if (mInDate != "" && mInDate != "0")
                            {

                                // Builds a zero-padded hour.minute string from the earliest punch:
                                // 09:05 gives "09" and "05", then "09.05". Minutes stay base 60,
                                // so 9.59 is followed by 10.00.
                                AT1TimingHour = Convert.ToDateTime(mInDate).Hour < 10 ? "0" + Convert.ToDateTime(mInDate).Hour : Convert.ToDateTime(mInDate).Hour.ToString();
                                AT1TimingMinute = Convert.ToDateTime(mInDate).Minute < 10 ? "0" + Convert.ToDateTime(mInDate).Minute : Convert.ToDateTime(mInDate).Minute.ToString();
                                mInDate = AT1TimingHour  + "." + AT1TimingMinute ;
                            }
                            else
                            {
                                mInDate = "00.00";
                            }
                        }


                        //Update Record
                        if (mCount > 0 || blDoNotUpdate==false )
                        {
                            // AT1 is written when a marked in-punch exists, or always when
                            // blDoNotUpdate is false. With blDoNotUpdate true and no in-punch,
                            // mCount is 0 and the stored AT1 stays; with it false, AT1 becomes 0.
                            sb = new StringBuilder();
                            sb.Append(" UPDATE DailyAtten SET AT1=? ");
                            sb.Append(" WHERE emp_code=? AND dt= ? ");
                            if (pShiftId > 0)
                            {
                                sb.Append(" And DailyAtten.ShiftID=? ");
                            }
                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AT1", OleDbType.Double);
                            mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@dt", OleDbType.Date);
                            // Val reads the leading number of the string, so "09.05" becomes 9.05
                            // and "00.00" becomes 0.
                            mCmd1.Parameters["@AT1"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mInDate));
                            mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["emp_code"]));
                            mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["dt"]));
                            if (pShiftId > 0)
                            {
                                mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                                mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                            }
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        // Reset so the AT2 decision cannot reuse the in-punch count if its own
                        // query returns no row.
                        mCount = 0;

                        #region "AT2"
                        sb = new StringBuilder();
                        // Same pattern as AT1, using the latest marked out-punch (OriIn_out='O')
                        // of the day.
                        sb.Append(" SELECT MAX(entry_time) MaxOutTime ,COUNT(entry_time) CountOutTime ");
                        sb.Append(" FROM attendence ");
                        if (pShiftId > 0)
                        {
                            sb.Append(" inner join DailyAtten on Attendence.emp_code=DailyAtten.emp_code ");
                            sb.Append(" And Attendence.Dt=DailyAtten.Dt ");
                        }
                        sb.Append(" WHERE ");
                        sb.Append(" attendence.emp_code= ? AND In_out='X' AND OriIn_out='O' ");
                        sb.Append(" AND Swipedt= ? ");
                        if (MachineName != "")
                        {
                            sb.Append(" AND UserMacName = ?  ");
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                        }
                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }
                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date);

                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(mDs.Tables[0].Rows[_RowNo]["emp_code"]);
                        mCmd1.Parameters["@Swipedt"].Value = Convert.ToDateTime(mDs.Tables[0].Rows[_RowNo]["dt"]);
                        if (MachineName != "")
                        {
                            mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                            mCmd1.Parameters["@UserMacName"].Value = MachineName;
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtimeNULL);
                                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotimeNULL);
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(mfromtime);
                                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(mtotime);
                                    break;
                            }
                        }
                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                        }
                        mDsT = new DataSet();
                        mDsT = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDsT.Tables[0].Rows.Count > 0)
                        {
                            mCount = Convert.ToInt32(mDsT.Tables[0].Rows[0]["CountOutTime"]);
                            mOutDate = Convert.ToString(mDsT.Tables[0].Rows[0]["MaxOutTime"]);
                            if (mOutDate != "" && mOutDate != "0")
                            {

                                // For example, a latest out-punch at 17:45 yields "17.45" and AT2
                                // = 17.45.
                                AT2TimingHour = Convert.ToDateTime(mOutDate).Hour < 10 ? "0" + Convert.ToDateTime(mOutDate).Hour : Convert.ToDateTime(mOutDate).Hour.ToString();
                                AT2TimingMinute = Convert.ToDateTime(mOutDate).Minute < 10 ? "0" + Convert.ToDateTime(mOutDate).Minute : Convert.ToDateTime(mOutDate).Minute.ToString();
                                mOutDate = AT2TimingHour + "." + AT2TimingMinute;
                            }
                            else
                            {
                                mOutDate = "00.00";
                            }
                        }
                        // Same rule as AT1: AT2 is skipped only when blDoNotUpdate is true and the
                        // day has no marked out-punch.
                        if (mCount > 0 || blDoNotUpdate==false )
                        {
                            sb = new StringBuilder();
                            sb.Append(" UPDATE DailyAtten SET AT2=? ");
                            sb.Append(" WHERE emp_code=? AND dt= ? ");
                            if (pShiftId > 0)
                            {
                                sb.Append(" And DailyAtten.ShiftID=? ");
                            }
                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AT2", OleDbType.Double);
                            mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@dt", OleDbType.Date);
                            mCmd1.Parameters["@AT2"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mOutDate));
                            mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["emp_code"]));
                            mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["dt"]));
                            if (pShiftId > 0)
                            {
                                mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                                mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                            }
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        #endregion
                    }
                }

                // Also reached when no DailyAtten row matched, so true does not mean any row
                // changed.
                return true;
            }
            catch (Exception)
            {
                // Any failure in a query or conversion ends the loop early. Statements already
                // sent are not undone here, and the caller sees only false.
                return false;
            }
        }
        #endregion

        #region ' In_Out 1,4  '
        /// <summary>
        /// Flags each employee/day that has punches not yet marked 'X' by setting ColumnName to '1'
        /// in DailyAtten. Filters match UpdateAt1At2, except that the range is tested on dt and
        /// there is no shift filter. The column is never reset, so days without punches keep their
        /// stored value.
        /// </summary>
        public bool UpdateAF1AF4Column(string MachineName, string FromDate, string ToDate, string FromTime, string ToTime, string mFilter = "", string strEmpStatus = "", string ColumnName = "")
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet mDs = null;
            string[] Separator = { ":"};
            try
            {
                // Parsed inside the try, unlike in UpdateAt1At2, so a malformed time returns
                // false.
                DateTime? mfromtimeNULL = null;
                DateTime? mtotimeNULL = null;
                DateTime? mfromtime = null;
                DateTime? mtotime = null;
                if (FromTime != "" && ToTime != "")
                {
                    string[] mfromtimeArray = FromTime.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                    string[] mtimeArray = ToTime.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                    mfromtimeNULL = new DateTime(1900, 1, 1, Int32.Parse(mfromtimeArray[0]), Int32.Parse(mfromtimeArray[1]), 0);
                    mtotimeNULL = new DateTime(1900, 1, 1, Int32.Parse(mtimeArray[0]), Int32.Parse(mtimeArray[1]), 0);

                    mfromtime = new DateTime(1899, 12, 30, Int32.Parse(mfromtimeArray[0]), Int32.Parse(mfromtimeArray[1]), 0);
                    mtotime = new DateTime(1899, 12, 30, Int32.Parse(mtimeArray[0]), Int32.Parse(mtimeArray[1]), 0);
                }

                //Step1:Popoulating Get  record from Attendence MachineName &  Time 
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                // Groups the unmarked punches by employee and day; each result row names one
                // DailyAtten row to flag. HAVING count(*) > 0 holds for every group, so it removes
                // no rows.
                sb.Append(" select count(*) as _count,Attendence.emp_code ,Dt  ");
                sb.Append(" from Attendence  ");
                sb.Append(" inner join empinfo on empinfo.emp_code = Attendence.emp_code ");
                sb.Append(" WHERE 1=1 ");
                // Excludes punches already marked by UpdateAt1At2, so days whose punches all went
                // through that marking are not flagged.
                sb.Append(" and In_Out<>'X' ");
                // Called right after Clear and before the date parameters are added, matching
                // where its text sits ahead of the dt placeholders.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);

                sb.Append(" AND dt>= ? AND dt<= ? ");
                if (MachineName != "")
                {
                    sb.Append(" AND UserMacName = ?  ");
                }
                if (FromTime != "" && ToTime != "")
                {
                    sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                }
                sb.Append(" group by Attendence.emp_code,Dt  ");
                sb.Append(" having count(*) >0 ");


                mCmd1.CommandText = sb.ToString();

                
                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTO", OleDbType.Date);
                mCmd1.Parameters["@dtFrom"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@dtTO"].Value = Convert.ToDateTime(ToDate);
                if (MachineName != "")
                {
                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                    mCmd1.Parameters["@UserMacName"].Value = MachineName;
                }
                if (FromTime != "" && ToTime != "")
                {
                    mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                    mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                    // Same base-date choice as UpdateAt1At2: the 1899-12-30 value for Oracle, and
                    // the 1900-01-01 value for every other type.
                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle ? mfromtime : mfromtimeNULL);
                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle ? mtotime : mtotimeNULL);
                }
                mDs = new DataSet();
                mDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                //Step2:Updating In_Out Column
                if (mDs.Tables[0].Rows.Count > 0)
                {
                    // A column name cannot be bound as a parameter, so it is concatenated into the
                    // statement. Only a plain identifier of letters, digits and underscores, not
                    // starting with a digit, is accepted, and null counts as empty. The check runs
                    // only when rows were found, so with no rows the method returns true whatever
                    // ColumnName holds.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(ColumnName ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
                    {
                        return false;
                    }
                    for (int _RowNo = 0; _RowNo < mDs.Tables[0].Rows.Count; _RowNo++)
                    {
                        sb = new StringBuilder();
                        // Each update targets one DailyAtten row by the grouped emp_code and dt; a
                        // day with no DailyAtten row updates nothing.
                        sb.Append(" UPDATE DailyAtten SET " + ColumnName + "='1' ");
                        sb.Append(" WHERE emp_code=? AND dt= ? ");
                        mCmd1.CommandText = sb.ToString(); 

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["emp_code"]));
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(Convert.ToString(mDs.Tables[0].Rows[_RowNo]["dt"]));
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }

                // Also true when no group was found and nothing was updated.
                return true;
            }
            catch (Exception)
            {
                // Parse, query and conversion errors all come back as false, with no detail passed
                // to the caller.
                return false;
            }
        }
        #endregion
    }
}
