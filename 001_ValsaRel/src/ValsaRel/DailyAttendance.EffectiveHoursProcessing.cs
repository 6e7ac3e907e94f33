/*
 * Repairs each employee's swipe records for days in a date range where the DailyAtten row shows
 * negative LateHrs or EarlyHrs and AT3 is not 1. For such a day it may insert a made-up 'I' swipe
 * at shift start or a made-up 'O' swipe at shift end, tagged UserMacName 'EffUtility'. It then
 * marks the day's other swipes that fall outside the shift window as 'X', keeping the old value in
 * OriIn_Out, and drops one now-redundant swipe inside the window. Last, it sets AT3 = 1 on the
 * DailyAtten row. Every query shares the single command mCmd1 and the class fields sb, objDB,
 * errorMsg and ex, so each step rebuilds CommandText and clears Parameters before it runs.
 * StartProcessingUtility runs the newer EffectiveHoursUtility in the background and reports
 * failure through UtilityProgressChanged.
 */
using System;
using WebConnection;
using System.Data;
using System.Text;
using System.Data.OleDb;
using PelriZa;
using Microsoft.VisualBasic;
using TorriTix;
namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns true after every matching DailyAtten row has been handled, false after the first
        /// exception. Each row is handled in its own steps with no transaction around them, so
        /// inserts and updates made before a failure stay in place. Rows already done have AT3 = 1
        /// and are left out of the next run, so a rerun picks up from the first unfinished row.
        /// mFilter is added to the WHERE clause as it is, so it must begin with its own AND and may
        /// use any column of the joined tables.
        /// </summary>
        public bool EffectiveHoursUtilityOLD(string fromDate, string toDate, string mFilter)
        {
            // mCmd1 is filled by reference before the first use, and every statement in this
            // method runs through it.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            // DS holds the days to fix; Ds3, Ds4 and Ds5 hold the lookups for one swipe; DS1 is
            // reused for several lookups later in the loop.
            DataSet DS, DS1, Ds3, Ds4, Ds5;
            int EmpCode = 0, mSrno = 0, mSrno1 = 0;
            string Dt = "", EarlyHrs = "", LateHrs = "", mDt = "", mInOut = "";
            // Written to OfficeWork on every inserted swipe, so the made-up rows always carry "E".
            string OriIn_Out = "E";
            // InBool and OutBool record whether this row got a made-up 'I' or 'O'. They are reset
            // only inside their branches, so a value can carry over from an earlier row; the later
            // checks test LateHrs or EarlyHrs again to stop that.
            bool InBool = false;
            bool OutBool = false;
            DateTime SwipDt, LateHrsDt = DateTime.Now, EarlyHrsDt = DateTime.Now, vShiftInTime, vShiftOutTime,vInTime,vOutTime, EntryTime;
            try
            {
                // The joins bring no columns into the SELECT; they are there so that mFilter can
                // test division, category, group, unit, designation, grade, branch or department
                // columns.
                sb.Append(" SELECT DailyAtten.SrNo,empinfo.Emp_code,DailyAtten.Dt,DailyAtten.ShiftID,DailyAtten.ShiftInTime,DailyAtten.ShiftOutTime,DailyAtten.InTime,DailyAtten.OutTime,DailyAtten.LateHrs,DailyAtten.EarlyHrs ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" LEFT JOIN Empinfo on EmpInfo.Emp_code = DailyAtten.Emp_code ");
                sb.Append(" LEFT JOIN DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" WHERE Dt >= ? and Dt <= ? ");
                // A day is picked only when at least one of the two values is negative and the AT3
                // mark is not yet set.
                sb.Append(" AND (EarlyHrs < 0 or LateHrs < 0) and AT3 <> 1 ");
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds '?' markers by position, not by name, so the two parameters must be
                // added in the same order as the markers: from date first, then to date.
                mCmd1.Parameters.Add("@dtfrom", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@dtfrom"].Value = fromDate;
                mCmd1.Parameters["@dtTo"].Value = toDate;

                DS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (DS.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                    {
                        // Each column is joined to string.Empty before converting, which turns
                        // DBNull into a string. For a null time column that string cannot be
                        // parsed, so Convert.ToDateTime throws, the run stops in the catch block,
                        // and the log shows this row's EmpCode and Dt.
                        mSrno = Convert.ToInt32(DS.Tables[0].Rows[i]["SrNo"] + string.Empty);
                        EmpCode = Convert.ToInt32(DS.Tables[0].Rows[i]["Emp_code"] + string.Empty);
                        Dt = Convert.ToString(DS.Tables[0].Rows[i]["dt"] + string.Empty);
                        // These four values are full date-times. They are compared directly with
                        // EntryDateTime below, so shift windows that cross midnight are compared
                        // correctly.
                        vShiftInTime = Convert.ToDateTime(DS.Tables[0].Rows[i]["ShiftInTime"] + string.Empty);
                        vShiftOutTime = Convert.ToDateTime(DS.Tables[0].Rows[i]["ShiftOutTime"] + string.Empty);
                        vInTime = Convert.ToDateTime(DS.Tables[0].Rows[i]["InTime"] + string.Empty);
                        vOutTime = Convert.ToDateTime(DS.Tables[0].Rows[i]["OutTime"] + string.Empty);
                        LateHrs = Convert.ToString(DS.Tables[0].Rows[i]["LateHrs"] + string.Empty);
                        EarlyHrs = Convert.ToString(DS.Tables[0].Rows[i]["EarlyHrs"] + string.Empty);

                        // A new builder is needed here because sb still holds the text of the
                        // previous statement.
                        sb = new StringBuilder();
                        // Conversion.Val reads the leading number of the string, so "-0.25" counts
                        // as late and gives the made-up 'I' path; zero or a positive value skips
                        // it.
                        if (Conversion.Val(LateHrs) < 0)
                        {
                            InBool = false;
                            // mDt starts as the DailyAtten day and is replaced by the dt of an
                            // existing 'I' swipe on that swipe day, if there is one. It later
                            // becomes the Swipedt of the inserted row.
                            mDt = Dt;
                            mInOut = "";
                            sb.Append(" SELECT entry_time,dt FROM attendence ");
                            sb.Append(" WHERE in_out = 'I' AND emp_code = ? ");
                            sb.Append(" AND swipedt = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@empcode", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@swipedt", System.Data.OleDb.OleDbType.Date);
                            mCmd1.Parameters["@empcode"].Value = EmpCode;
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(Dt);

                            Ds3 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                            if (Ds3.Tables[0].Rows.Count > 0)
                            {
                                // Only the first returned row is read; with several 'I' swipes the
                                // database's row order decides which dt is used.
                                mDt = Convert.ToString(Ds3.Tables[0].Rows[0]["dt"] + string.Empty);
                            }

                            sb = new StringBuilder();
                            // Finds the latest 'I' or 'O' swipe before shift start that belongs to
                            // this swipe day or has no swipe day. 'X' rows are left out, so rows
                            // already dropped are never chosen.
                            sb.Append(" SELECT MAX(EntryDateTime) maxTime ");
                            sb.Append(" FROM attendence ");
                            sb.Append(" WHERE (in_out='O' or in_out='I') AND entryDatetime < ? ");
                            sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@entryDatetime1", System.Data.OleDb.OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.DBDate);
                            // Parameters are added in marker order: the time bound, then the
                            // employee, then the day.
                            mCmd1.Parameters["@entryDatetime1"].Value = vShiftInTime;
                            mCmd1.Parameters["@mEmpCode"].Value = EmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(Dt);

                            Ds4 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                            if (Ds4.Tables[0].Rows.Count > 0)
                            {
                                // MAX returns one row even when nothing matches, with a null
                                // value, so the null check decides whether a prior swipe exists.
                                // If none exists, mInOut stays blank and no insert happens.
                                if (Ds4.Tables[0].Rows[0]["maxTime"] != DBNull.Value)
                                {
                                    SwipDt = Convert.ToDateTime(Ds4.Tables[0].Rows[0]["maxTime"] + string.Empty);
                                    sb = new StringBuilder();
                                    // A second lookup is needed because MAX gives only the time.
                                    // It matches on time and employee alone, so if two rows share
                                    // that exact time, the first one returned supplies IN_OUT.
                                    sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ? ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@EntryDateTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                    mCmd1.Parameters["@EntryDateTime"].Value = SwipDt;
                                    mCmd1.Parameters.Add("@Empcode", System.Data.OleDb.OleDbType.Integer);
                                    mCmd1.Parameters["@Empcode"].Value = EmpCode;

                                    Ds5 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                    if (Ds5.Tables[0].Rows.Count > 0)
                                    {
                                        mInOut = Convert.ToString(Ds5.Tables[0].Rows[0]["IN_OUT"] + string.Empty);
                                    }
                                }
                            }

                            if ((mInOut != "O") & (mInOut != "") & (mInOut != "X"))
                            {
                                sb = new StringBuilder();
                                // The nine '?' markers match the nine parameters that follow, in
                                // column order, with Entry_Time in fifth place.
                                sb.Append(" INSERT INTO Attendence (Srno,emp_code,dt,In_Out,Entry_Time,OfficeWork,Swipedt,UserMacName,EntryDateTime) ");
                                sb.Append(" VALUES (?,?,?,?,?,?,?,?,?) ");

                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@srno", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@empCode", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@dt", System.Data.OleDb.OleDbType.Date);
                                mCmd1.Parameters.Add("@Inout", System.Data.OleDb.OleDbType.VarChar);
                                // The Entry_Time parameter type depends on BraneBex.GDatabaseType.
                                // It is added between @Inout and @officeWork so that it binds to
                                // the fifth marker. Only the values 1 to 4 are handled.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case 1:
                                        mCmd1.Parameters.Add("@EntryTime", System.Data.OleDb.OleDbType.DBTime);
                                        break;
                                    case 2:
                                    case 3:
                                    case 4:
                                        mCmd1.Parameters.Add("@EntryTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                        break;
                                }
                                mCmd1.Parameters.Add("@officeWork", System.Data.OleDb.OleDbType.VarChar);
                                mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.Date);
                                mCmd1.Parameters.Add("@UserMacName", System.Data.OleDb.OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime", System.Data.OleDb.OleDbType.Date);

                                // DbCommon.GetMaxID gives the Srno value written into the new row.
                                // This happens just before the insert, so each made-up row gets
                                // its own call.
                                mSrno1 = DbCommon.GetMaxID("Attendence", "Srno", mProvider);

                                mCmd1.Parameters["@srno"].Value = mSrno1;
                                mCmd1.Parameters["@empCode"].Value = EmpCode;
                                // The dt column takes the calendar day of the actual in-time, not
                                // the shift day.
                                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(vInTime.Date);
                                mCmd1.Parameters["@Inout"].Value = "I";
                                switch (BraneBex.GDatabaseType)
                                {
                                    case 1:
                                        // Type 1 takes a bare time of day. Types 2, 3 and 4 take
                                        // the same clock time placed on the fixed base day shown
                                        // in each case, and seconds are kept in all cases.
                                        mCmd1.Parameters["@EntryTime"].Value = new TimeSpan(vShiftInTime.Hour, vShiftInTime.Minute, vShiftInTime.Second);
                                        break;
                                    case 2:
                                    case 4:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1900, 1, 1, vShiftInTime.Hour, vShiftInTime.Minute, vShiftInTime.Second);
                                        break;
                                    case 3:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1899, 12, 30, vShiftInTime.Hour, vShiftInTime.Minute, vShiftInTime.Second);
                                        break;
                                }
                                mCmd1.Parameters["@officeWork"].Value = OriIn_Out;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mDt);
                                // The 'EffUtility' tag marks the row as made up; the cleanup query
                                // below uses it to leave these rows alone.
                                mCmd1.Parameters["@UserMacName"].Value = "EffUtility";
                                // EntryDateTime is the in-time's day plus the shift start's hour
                                // and minute, and the seconds are dropped. Example: in-time 09:40
                                // and shift start 09:00:30 give 09:00:00 on the in-time's day,
                                // while Entry_Time keeps 09:00:30.
                                EntryTime = Convert.ToDateTime(vInTime);
                                EntryTime = EntryTime.Date;
                                EntryTime = EntryTime.AddHours(vShiftInTime.Hour);
                                LateHrsDt = Convert.ToDateTime(EntryTime.AddMinutes(vShiftInTime.Minute));
                                mCmd1.Parameters["@entryDatetime"].Value = LateHrsDt;

                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                // Set only after the insert succeeds, so the later step that drops
                                // an extra 'I' inside the shift runs only when a made-up 'I' now
                                // exists.
                                InBool = true;
                            }
                        }
                        sb = new StringBuilder();
                        // This is the same flow as the late branch, turned around for the end of
                        // the shift: it looks for 'O' swipes, the first swipe after shift end, and
                        // inserts an 'O'.
                        if (Conversion.Val(EarlyHrs) < 0)
                        {
                            OutBool = false;
                            mDt = Dt;
                            mInOut = "";
                            sb.Append(" SELECT entry_time,dt FROM attendence ");
                            sb.Append(" WHERE in_out = 'O' AND emp_code = ? ");
                            sb.Append(" AND swipedt = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@empcode", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@swipedt", System.Data.OleDb.OleDbType.Date);
                            mCmd1.Parameters["@empcode"].Value = EmpCode;
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(Dt);

                            Ds3 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                            if (Ds3.Tables[0].Rows.Count > 0)
                            {
                                mDt = Convert.ToString(Ds3.Tables[0].Rows[0]["dt"] + string.Empty);
                            }

                            sb = new StringBuilder();
                            // Finds the earliest 'I' or 'O' swipe after shift end for this swipe
                            // day, or with no swipe day. MIN returns a null row when nothing
                            // matches, which the null check below handles.
                            sb.Append(" SELECT MIN(EntryDateTime) minTime ");
                            sb.Append(" FROM attendence ");
                            sb.Append(" WHERE (in_out='O' or in_out='I') AND entryDatetime > ? ");
                            sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@entryDatetime2", System.Data.OleDb.OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.DBDate);
                            mCmd1.Parameters["@entryDatetime2"].Value = vShiftOutTime;
                            mCmd1.Parameters["@mEmpCode"].Value = EmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(Dt);

                            Ds4 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                            if (Ds4.Tables[0].Rows.Count > 0)
                            {
                                if (Ds4.Tables[0].Rows[0]["minTime"] != DBNull.Value)
                                {
                                    SwipDt = Convert.ToDateTime(Ds4.Tables[0].Rows[0]["minTime"] + string.Empty);
                                    sb = new StringBuilder();
                                    sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ? ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@EntryDateTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                    mCmd1.Parameters["@EntryDateTime"].Value = SwipDt;
                                    mCmd1.Parameters.Add("@Empcode", System.Data.OleDb.OleDbType.Integer);
                                    mCmd1.Parameters["@Empcode"].Value = EmpCode;

                                    Ds5 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                    if (Ds5.Tables[0].Rows.Count > 0)
                                    {
                                        mInOut = Convert.ToString(Ds5.Tables[0].Rows[0]["IN_OUT"] + string.Empty);
                                    }
                                }
                            }

                            if ((mInOut != "I") & (mInOut != "") & (mInOut != "X"))
                            {
                                sb = new StringBuilder();
                                sb.Append(" INSERT INTO Attendence (Srno,emp_code,dt,In_Out,Entry_Time,OfficeWork,Swipedt,UserMacName,EntryDateTime) ");
                                sb.Append(" VALUES (?,?,?,?,?,?,?,?,?) ");

                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@srno", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@empCode", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@dt", System.Data.OleDb.OleDbType.Date);
                                mCmd1.Parameters.Add("@Inout", System.Data.OleDb.OleDbType.VarChar);
                                switch (BraneBex.GDatabaseType)
                                {
                                    case 1:
                                        mCmd1.Parameters.Add("@EntryTime", System.Data.OleDb.OleDbType.DBTime);
                                        break;
                                    case 2:
                                    case 3:
                                    case 4:
                                        mCmd1.Parameters.Add("@EntryTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                        break;
                                }
                                mCmd1.Parameters.Add("@officeWork", System.Data.OleDb.OleDbType.VarChar);
                                mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.Date);
                                mCmd1.Parameters.Add("@UserMacName", System.Data.OleDb.OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime", System.Data.OleDb.OleDbType.Date);

                                mSrno1 = DbCommon.GetMaxID("Attendence", "Srno", mProvider);

                                mCmd1.Parameters["@srno"].Value = mSrno1;
                                mCmd1.Parameters["@empCode"].Value = EmpCode;
                                // The dt column takes the calendar day of the actual out-time.
                                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(vOutTime.Date);
                                mCmd1.Parameters["@Inout"].Value = "O";
                                switch (BraneBex.GDatabaseType)
                                {
                                    case 1:
                                        mCmd1.Parameters["@EntryTime"].Value = new TimeSpan(vShiftOutTime.Hour, vShiftOutTime.Minute, vShiftOutTime.Second);
                                        break;
                                    case 2:
                                    case 4:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1900, 1, 1, vShiftOutTime.Hour, vShiftOutTime.Minute, vShiftOutTime.Second);
                                        break;
                                    case 3:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1899, 12, 30, vShiftOutTime.Hour, vShiftOutTime.Minute, vShiftOutTime.Second);
                                        break;
                                }
                                mCmd1.Parameters["@officeWork"].Value = OriIn_Out;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mDt);
                                mCmd1.Parameters["@UserMacName"].Value = "EffUtility";
                                // The same time rule as the in side: the out-time's day plus the
                                // shift end's hour and minute, with no seconds. Example: out-time
                                // 18:25 and shift end 18:00 give 18:00 on that day.
                                EntryTime = Convert.ToDateTime(vOutTime);
                                EntryTime = EntryTime.Date;
                                EntryTime = EntryTime.AddHours(vShiftOutTime.Hour);
                                EarlyHrsDt = EntryTime.AddMinutes(vShiftOutTime.Minute);
                                mCmd1.Parameters["@entryDatetime"].Value = EarlyHrsDt;

                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                OutBool = true;
                            }
                        }

                        sb = new StringBuilder();
                        sb.Append(" SELECT Srno,Emp_code,SwipeDt,EntryDateTime FROM Attendence WHERE Emp_code = ? and SwipeDt = ? AND In_Out <>'X' AND UserMacName <> 'EffUtility' ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@EmpCode", System.Data.OleDb.OleDbType.Integer);
                        mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.Date);
                        mCmd1.Parameters["@EmpCode"].Value = EmpCode;
                        // Dt is passed as a string here; the provider converts it for the Date
                        // parameter.
                        mCmd1.Parameters["@SwipeDt"].Value = Dt;

                        DS1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (DS1.Tables[0].Rows.Count > 0)
                        {
                            for (int j = 0; j < DS1.Tables[0].Rows.Count; j++)
                            {
                                SwipDt = Convert.ToDateTime(DS1.Tables[0].Rows[j]["EntryDateTime"] + string.Empty);
                                mSrno1 = Convert.ToInt32(DS1.Tables[0].Rows[j]["Srno"] + string.Empty);
                                // Strict comparisons keep swipes that fall exactly on shift start
                                // or end. A swipe earlier than the start or later than the end is
                                // turned into 'X'; OriIn_Out keeps the old value so it can be
                                // looked up later.
                                if (SwipDt < vShiftInTime)
                                {
                                    sb = new StringBuilder();
                                    // OriIn_Out is set from In_Out before In_Out changes. The SET
                                    // list reads the values from before the update, so the
                                    // original direction is kept.
                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                    sb.Append(" where srno = ?  ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@srNo", System.Data.OleDb.OleDbType.Integer);
                                    mCmd1.Parameters["@srNo"].Value = mSrno1;

                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }

                                if (SwipDt > vShiftOutTime)
                                {
                                    sb = new StringBuilder();
                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                    sb.Append(" where srno = ? ");

                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@srNo", System.Data.OleDb.OleDbType.Integer);
                                    mCmd1.Parameters["@srNo"].Value = mSrno1;

                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                        }

                        // Runs only when a made-up 'O' was inserted for this row. EarlyHrs is
                        // tested again because OutBool may still hold true from an earlier row.
                        if (OutBool)
                        {
                            if (Conversion.Val(EarlyHrs) < 0)
                            {
                                sb = new StringBuilder();
                                // Finds the latest remaining 'I' or 'O' strictly inside the shift
                                // window. The made-up 'O' at shift end is not strictly inside, so
                                // it is not chosen.
                                sb.Append(" SELECT MAX(EntryDateTime) maxTime ");
                                sb.Append(" FROM attendence ");
                                sb.Append(" WHERE (in_out='O' or in_out='I') AND entryDatetime > ?  and entryDatetime < ? ");
                                sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@entryDatetime1", System.Data.OleDb.OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", System.Data.OleDb.OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.DBDate);
                                mCmd1.Parameters["@entryDatetime1"].Value = vShiftInTime;
                                mCmd1.Parameters["@entryDatetime2"].Value = vShiftOutTime;
                                mCmd1.Parameters["@mEmpCode"].Value = EmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(Dt);

                                DS1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                if (DS1.Tables[0].Rows.Count > 0)
                                {
                                    if (DS1.Tables[0].Rows[0]["maxTime"] != DBNull.Value)
                                    {
                                        SwipDt = Convert.ToDateTime(DS1.Tables[0].Rows[0]["maxTime"] + string.Empty);

                                        sb = new StringBuilder();
                                        sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ?  ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@EntryDateTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                        mCmd1.Parameters["@EntryDateTime"].Value = SwipDt;
                                        mCmd1.Parameters.Add("@Empcode", System.Data.OleDb.OleDbType.Integer);
                                        mCmd1.Parameters["@Empcode"].Value = EmpCode;

                                        DS1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                        if (DS1.Tables[0].Rows.Count > 0)
                                        {
                                            if (DS1.Tables[0].Rows[0]["IN_OUT"] != DBNull.Value)
                                            {
                                                // Only an 'O' is dropped, so the made-up 'O' is the
                                                // only close of the day. Example: swipes I 08:50, O
                                                // 17:00 and O 18:25 with shift 09:00–18:00 leave I
                                                // 09:00 and O 18:00 as the active pair. If the
                                                // latest swipe inside is an I, nothing changes.
                                                if (Convert.ToString(DS1.Tables[0].Rows[0]["IN_OUT"] + string.Empty) == "O")
                                                {
                                                    mSrno1 = Convert.ToInt32(DS1.Tables[0].Rows[0]["SrNo"] + string.Empty);

                                                    sb = new StringBuilder();
                                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                                    sb.Append(" where srno = ? ");

                                                    mCmd1.CommandText = sb.ToString();
                                                    mCmd1.Parameters.Clear();
                                                    mCmd1.Parameters.Add("@srNo", System.Data.OleDb.OleDbType.Integer);
                                                    mCmd1.Parameters["@srNo"].Value = mSrno1;

                                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The mirror step for a made-up 'I': it drops the earliest 'I' inside the
                        // window, if there is one, so the shift-start 'I' opens the day. LateHrs
                        // is tested again for the same carried-over flag reason.
                        if (InBool)
                        {
                            if (Conversion.Val(LateHrs) < 0)
                            {
                                sb = new StringBuilder();
                                // The alias is MinTime here and is read back under that exact name
                                // below.
                                sb.Append(" SELECT MIN(EntryDateTime) MinTime ");
                                sb.Append(" FROM attendence ");
                                sb.Append(" WHERE (in_out='O' or in_out='I') AND entryDatetime > ?  and entryDatetime < ? ");
                                sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@entryDatetime1", System.Data.OleDb.OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@entryDatetime2", System.Data.OleDb.OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@mEmpCode", System.Data.OleDb.OleDbType.Integer);
                                mCmd1.Parameters.Add("@SwipeDt", System.Data.OleDb.OleDbType.DBDate);
                                mCmd1.Parameters["@entryDatetime1"].Value = vShiftInTime;
                                mCmd1.Parameters["@entryDatetime2"].Value = vShiftOutTime;
                                mCmd1.Parameters["@mEmpCode"].Value = EmpCode;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(Dt);

                                DS1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                if (DS1.Tables[0].Rows.Count > 0)
                                {
                                    if (DS1.Tables[0].Rows[0]["MinTime"] != DBNull.Value)
                                    {
                                        SwipDt = Convert.ToDateTime(DS1.Tables[0].Rows[0]["MinTime"] + string.Empty);

                                        sb = new StringBuilder();
                                        sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ? ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@EntryDateTime", System.Data.OleDb.OleDbType.DBTimeStamp);
                                        mCmd1.Parameters["@EntryDateTime"].Value = SwipDt;
                                        mCmd1.Parameters.Add("@Empcode", System.Data.OleDb.OleDbType.Integer);
                                        mCmd1.Parameters["@Empcode"].Value = EmpCode;

                                        DS1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                        if (DS1.Tables[0].Rows.Count > 0)
                                        {
                                            if (DS1.Tables[0].Rows[0]["IN_OUT"] != DBNull.Value)
                                            {
                                                if (Convert.ToString(DS1.Tables[0].Rows[0]["IN_OUT"] + string.Empty) == "I")
                                                {
                                                    mSrno1 = Convert.ToInt32(DS1.Tables[0].Rows[0]["SrNo"] + string.Empty);

                                                    sb = new StringBuilder();
                                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                                    sb.Append(" where srno = ? ");

                                                    mCmd1.CommandText = sb.ToString();
                                                    mCmd1.Parameters.Clear();
                                                    mCmd1.Parameters.Add("@srNo", System.Data.OleDb.OleDbType.Integer);
                                                    mCmd1.Parameters["@srNo"].Value = mSrno1;

                                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        sb = new StringBuilder();
                        // Setting AT3 = 1 takes this DailyAtten row out of the main query's range,
                        // so later runs do not process the same day again.
                        sb.Append(" Update DailyAtten Set AT3 = 1 WHERE Srno = ? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Srno", System.Data.OleDb.OleDbType.Integer);
                        // mSrno is the DailyAtten SrNo read at the top of this row. mSrno1 held
                        // swipe serials in the steps above.
                        mCmd1.Parameters["@SrNo"].Value = mSrno;

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                // Also returned when no row matched, with no changes made.
                return true;
            }
            catch(Exception EX)
            {
                // The exception is stored in the ex field and the message in errorMsg, so callers
                // can read them after a false return.
                ex = EX;
                // EmpCode and Dt hold the values of the row being handled when the exception was
                // thrown. They keep their starting values if the first query itself failed.
                errorMsg = "Error Occured while processing Swipe based Effective hours utility "
                    + Environment.NewLine + "Emp Code : " + EmpCode + " For Date: " + Dt.ToString() +Environment.NewLine ;
                errorMsg = errorMsg + "Message :" + ex.Message;
                TorriTix.GlobalFunctions.WriteLog(errorMsg.ToString(), "Atten.Activities", "Muster Update Utility");
                return false;
            }
        }

        /// <summary>
        /// Raised with -1 when starting the background run fails or errorMsg is not blank. It is
        /// called with no null check, so a subscriber must be attached before
        /// StartProcessingUtility is called.
        /// </summary>
        public event UtilityProgress UtilityProgressChanged;
        /// <summary>
        /// Starts EffectiveHoursUtility (the four-argument version with strEmpstatus), not the
        /// method above, on a background thread, and returns without waiting for it to finish.
        /// </summary>
        public bool StartProcessingUtility(string fromdate ,string todate,string mFilter, string strEmpstatus)
        {
            try
            {
                EffectiveHoursGenerationInvoker objInvoker = EffectiveHoursUtility;
                // No callback or EndInvoke is used, so the background run's return value and any
                // exception it throws are not seen here.
                objInvoker.BeginInvoke(fromdate, todate, mFilter, strEmpstatus, null, null);
                // errorMsg is read as soon as BeginInvoke returns. The background run may not have
                // finished, so this test reflects whatever errorMsg holds at that moment.
                if (Convert.ToString(errorMsg+"").Trim() == string.Empty)
                {
                    return true;
                }
                UtilityProgressChanged(this, -1);
                return false;

            }
            catch(Exception)
            {
                // This overwrites any earlier errorMsg, so callers see this fixed text instead of
                // the exception message.
                this.errorMsg = "Failed to Process Swipe based utility.";
                UtilityProgressChanged(this, -1);
                return false;
            }
        }
    }
}
