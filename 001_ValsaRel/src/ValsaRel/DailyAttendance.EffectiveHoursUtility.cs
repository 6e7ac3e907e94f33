/*
 * Repairs punch records so that employees flagged late or early are credited with their shift
 * times, then writes approved overtime or CO-plus hours into the daily attendance table. For each
 * DailyAtten row in a date range whose late or early value is negative and whose AT3 flag is not
 * 1, it ensures a punch exists at exactly the shift-in or shift-out moment. If there is no such
 * punch, it inserts one tagged "EffUtility". If one exists with the opposite direction, it voids
 * that punch. It then voids other real punches outside the shift window and sets AT3 to 1 so the
 * row is skipped on later runs. Both methods share the class-level command mCmd1 and builder sb,
 * clearing parameters and rebuilding text before each statement.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using PelriZa.Interface;
using WebConnection;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns true after all matching rows are processed and false if any statement fails.
        /// Each row runs up to four lookups, up to two inserts or updates, cleanup updates and a
        /// final AT3 update. No transaction is opened here, so rows handled before a failure keep
        /// their changes.
        /// </summary>
        public bool EffectiveHoursUtility(string fromDate, string toDate, string mFilter, string strEmpStatus)
        {
            // mCmd1 is obtained by ref and reused for every statement in this method; each step
            // clears Parameters before adding its own.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet objDsAtten, ObjDsSwipeMaxInTime, objDsExistIn;
            Int32 mEmpCode = 0;
            Int32 mCodeSr1 = 0;
            Int32 mCodeSr = 0;
            Int32 mSrNo1 = 0;
            string mSwipeDt1 = "";
            string EarlyIn_InOut = "";
            string maxininTime = "";
            string mindoutTime = "";
            string mDt = "";
            // Every punch this method inserts uses "E" for OfficeWork.
            string mOfficeWork = "E";
            bool Chk_i = false;
            bool Chk_o = false;
            bool Chk_I_exists = false;
            bool Chk_O_exists = false;

            Decimal Progress = 0;
            try
            {
                mCmd1.Parameters.Clear();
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
                // Only rows with a negative EarlyHrs or LateHrs are selected. AT3 <> 1 excludes
                // rows this method already finished, because the last step of each iteration sets
                // AT3 to 1.
                sb.Append(" AND (EarlyHrs < 0 or LateHrs < 0) and AT3 <> 1 ");
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                mCmd1.Parameters.Add("@dtfrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);
                mCmd1.Parameters["@dtfrom"].Value = fromDate;
                mCmd1.Parameters["@dtTo"].Value = toDate;

                // sb and mCmd1 are passed by ref so the helper can extend both. It runs after the
                // date parameters are added, so anything it appends follows the two date
                // placeholders in positional order.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");


                mCmd1.CommandText = sb.ToString();
                objDsAtten = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                if (objDsAtten.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < objDsAtten.Tables[0].Rows.Count; i++)
                    {

                        // The offset of 10 keeps progress from starting at 0. With 90 rows, row 0
                        // reports 10/100·100 = 10 and row 89 reports 99/100·100 = 99. The call
                        // after the loop then reports 100.
                        Progress = ((((decimal)(i))+10) / ((decimal)(objDsAtten.Tables[0].Rows.Count+10))) * 100;
                        UtilityProgressChanged((object)this, Convert.ToInt32(Progress));

                        // mCodeSr1 holds the DailyAtten SrNo that is marked done at the end of
                        // this iteration. mEmpCode and mDt also feed the error message if a later
                        // step fails.
                        mCodeSr1 = Convert.ToInt32(objDsAtten.Tables[0].Rows[i]["SrNo"]);
                        mEmpCode = Convert.ToInt32(objDsAtten.Tables[0].Rows[i]["Emp_code"]);
                        mDt = Convert.ToString(objDsAtten.Tables[0].Rows[i]["dt"]);
                        DateTime mShiftInTime = Convert.ToDateTime(objDsAtten.Tables[0].Rows[i]["ShiftInTime"]);
                        DateTime mShiftOutTime = Convert.ToDateTime(objDsAtten.Tables[0].Rows[i]["ShiftOutTime"]);
                        DateTime mInTime = Convert.ToDateTime(objDsAtten.Tables[0].Rows[i]["InTime"]);
                        DateTime mOutTime = Convert.ToDateTime(objDsAtten.Tables[0].Rows[i]["OutTime"]);
                        string mLateHrs = Convert.ToString(objDsAtten.Tables[0].Rows[i]["LateHrs"]);
                        string mEarlyHrs = Convert.ToString(objDsAtten.Tables[0].Rows[i]["EarlyHrs"]);

                        // The per-row flags and found times are reset here so results from the
                        // previous employee or day cannot leak into this one.
                        EarlyIn_InOut = "";
                        maxininTime = "";
                        mindoutTime = "";

                        Chk_i = false;
                        Chk_o = false;
                        Chk_I_exists = false;
                        Chk_O_exists = false;





                        #region (FOR LATE INOUT)
                        // Late branch: the target is a punch at exactly mShiftInTime.
                        // Conversion.Val of the stored text decides the branch, and an empty value
                        // gives 0, which skips it.
                        if (Conversion.Val(mLateHrs) < 0)
                        {
                            Chk_i = false;
                            sb = new StringBuilder();
                            // The dt of an existing In punch for that swipe date becomes the
                            // SwipeDt of any inserted punch. With no In punch, the DailyAtten date
                            // is used.
                            sb.Append(" SELECT entry_time,dt FROM attendence ");
                            sb.Append(" WHERE in_out = 'I' AND emp_code = ? ");
                            sb.Append(" AND swipedt = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@swipedt", OleDbType.Date);
                            mCmd1.Parameters["@empcode"].Value = mEmpCode;
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(mDt);

                            DataSet objDsInEntry = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                            if (objDsInEntry.Tables[0].Rows.Count > 0)
                            {
                                mSwipeDt1 = Convert.ToString(objDsInEntry.Tables[0].Rows[0]["dt"]);
                            }
                            else
                            {
                                mSwipeDt1 = mDt;
                            }

                            sb = new StringBuilder();
                            // This lookup asks for a punch whose EntryDateTime equals the shift-in
                            // moment for this employee, on this swipe date or with no swipe date.
                            // Any non-null hit therefore means the shift-in punch is already
                            // present.
                            sb.Append(" SELECT EntryDateTime maxTime ");
                            sb.Append(" FROM attendence ");
                            sb.Append(" WHERE entryDatetime = ? ");
                            sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                            mCmd1.Parameters["@entryDatetime1"].Value = mShiftInTime;
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mDt);

                            ObjDsSwipeMaxInTime = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                            if (ObjDsSwipeMaxInTime.Tables[0].Rows.Count > 0)
                            {
                                // For a hit, its direction and SrNo are read, so a matching punch
                                // recorded as an Out can be voided below instead of adding a
                                // duplicate.
                                if (ObjDsSwipeMaxInTime.Tables[0].Rows[0]["maxTime"] != System.DBNull.Value)
                                {
                                    DateTime z1 = Convert.ToDateTime(ObjDsSwipeMaxInTime.Tables[0].Rows[0]["maxTime"]);
                                    maxininTime = Convert.ToString(z1);

                                    sb = new StringBuilder();
                                    sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.DBTimeStamp);
                                    mCmd1.Parameters["@EntryDateTime"].Value = z1;
                                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                                    mCmd1.Parameters["@Empcode"].Value = mEmpCode;

                                    objDsExistIn = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                                    if (objDsExistIn.Tables[0].Rows.Count > 0)
                                    {
                                        EarlyIn_InOut = Convert.ToString(objDsExistIn.Tables[0].Rows[0]["IN_OUT"]);
                                        mCodeSr = Convert.ToInt32(objDsExistIn.Tables[0].Rows[0]["SrNo"]);
                                    }
                                }
                                // Chk_i becomes true only when the found time equals mShiftInTime
                                // after a round trip through a string. If nothing is found, it
                                // stays false and an In punch is inserted.
                                if (maxininTime != "")
                                {
                                    if (Convert.ToDateTime(maxininTime) != mShiftInTime)
                                        Chk_i = false;
                                    else
                                        Chk_i = true;
                                }
                            }



                            if (Chk_i == false)
                            {
                                sb = new StringBuilder();
                                // The nine columns map positionally to the nine ? marks. The
                                // parameters below are added in exactly this column order.
                                sb.Append(" INSERT INTO Attendence (Srno,emp_code,dt,In_Out,Entry_Time,OfficeWork,Swipedt,UserMacName,EntryDateTime) ");
                                sb.Append(" VALUES (?,?,?,?,?,?,?,?,?) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                mCmd1.Parameters.Add("@Inout", OleDbType.VarChar);
                                // Entry_Time is time-only. PostgreSQL gets a DBTime parameter, and
                                // the other listed databases get a timestamp carrying a fixed
                                // date. For any other GDatabaseType no @EntryTime parameter is
                                // added, and the value assignment below would fail.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                                        mCmd1.Parameters.Add("@EntryTime", OleDbType.DBTime);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                    case (int)BraneBex.GetDatabaseType.MsAccess:
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mCmd1.Parameters.Add("@EntryTime", OleDbType.DBTimeStamp);
                                        break; 
                                }
                                

                                mCmd1.Parameters.Add("@officeWork", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.Date);
                                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime", OleDbType.Date);
                                // The new Srno comes from DbCommon.GetMaxID on Attendence.Srno and
                                // is read just before the insert.
                                mSrNo1 = DbCommon.GetMaxID("Attendence", "Srno", mProvider);
                                mCmd1.Parameters["@srno"].Value = mSrNo1;
                                mCmd1.Parameters["@empCode"].Value = mEmpCode;
                                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(mInTime.Date);
                                mCmd1.Parameters["@Inout"].Value = "I";

                                // The time of day is stored on each engine's conventional base
                                // date: a bare TimeSpan for PostgreSQL, 1900-01-01 for SQL Server,
                                // Oracle and MySQL, and 1899-12-30 (the Access zero date) for
                                // Access.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                                        mCmd1.Parameters["@EntryTime"].Value = new TimeSpan(mShiftInTime.Hour, mShiftInTime.Minute, mShiftInTime.Second);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1900, 1, 1, mShiftInTime.Hour, mShiftInTime.Minute, mShiftInTime.Second);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.MsAccess:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1899, 12, 30, mShiftInTime.Hour, mShiftInTime.Minute, mShiftInTime.Second);
                                        break;
                                }
                                mCmd1.Parameters["@officeWork"].Value = mOfficeWork;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mSwipeDt1);
                                // The "EffUtility" marker lets the cleanup query below skip
                                // punches this method created, so they are never voided by the
                                // shift-window check.
                                mCmd1.Parameters["@UserMacName"].Value = "EffUtility";
                                // EntryDateTime is the InTime date plus the shift-in hour and
                                // minute, with seconds dropped. InTime 09:47 on some day with
                                // shift-in 09:30:15 gives 09:30:00 on that day. Because seconds
                                // are dropped, a shift time with seconds will not equal this value
                                // on a rerun.
                                DateTime d = Convert.ToDateTime(mInTime);
                                d = d.Date;
                                d = d.AddHours(mShiftInTime.Hour);
                                DateTime aa = Convert.ToDateTime(d.AddMinutes(mShiftInTime.Minute));
                                mCmd1.Parameters["@entryDatetime"].Value = aa;


                                objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                                Chk_I_exists = true;
                            }
                            else
                            {
                                if (Chk_i == true)
                                {
                                    // A punch already sitting at the shift-in moment but recorded
                                    // as Out is voided. Its original direction is kept in
                                    // OriIn_out and In_Out becomes 'X'. An existing In needs no
                                    // change.
                                    if (EarlyIn_InOut == "O")
                                    {
                                        sb = new StringBuilder();
                                        sb.Append(" Update Attendence Set OriIn_out = In_Out,In_Out = 'X' where srno = ? ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                        mCmd1.Parameters["@SrNo"].Value = mCodeSr;

                                        objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                                    }
                                }

                            }
                        }
                        #endregion

                        // Early branch, mirroring the late branch for the shift-out moment. It
                        // uses In/Out the other way round: it looks for an 'O' punch, inserts an
                        // 'O', and voids a matching 'I'.
                        sb = new StringBuilder();
                        #region (FOR Early Inout)

                        // Runs independently of the late branch, so a row negative in both values
                        // can gain both an In and an Out punch in one pass.
                        if (Conversion.Val(mEarlyHrs) < 0)
                        {
                            Chk_o = false;
                            sb = new StringBuilder();
                            sb.Append(" SELECT entry_time,dt FROM attendence ");
                            sb.Append(" WHERE in_out = 'O' AND emp_code = ? ");
                            sb.Append(" AND swipedt = ? ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@swipedt", OleDbType.Date);
                            mCmd1.Parameters["@empcode"].Value = mEmpCode;
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(mDt);

                            DataSet objDsInEntry = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                            if (objDsInEntry.Tables[0].Rows.Count > 0)
                            {
                                mSwipeDt1 = Convert.ToString(objDsInEntry.Tables[0].Rows[0]["dt"]);
                            }
                            else
                            {
                                mSwipeDt1 = mDt;
                            }

                            sb = new StringBuilder();

                            sb = new StringBuilder();
                            // The minTime alias is only a column name; the query still matches
                            // EntryDateTime exactly to mShiftOutTime.
                            sb.Append(" SELECT EntryDateTime minTime ");
                            sb.Append(" FROM attendence ");
                            sb.Append(" WHERE entryDatetime = ? ");
                            sb.Append(" AND emp_code = ? And (SwipeDt = ? OR SwipeDt is null ) ");

                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);
                            mCmd1.Parameters["@entryDatetime2"].Value = mShiftOutTime;
                            mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                            mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mDt);

                            ObjDsSwipeMaxInTime = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);


                            if (ObjDsSwipeMaxInTime.Tables[0].Rows.Count > 0)
                            {
                                if (ObjDsSwipeMaxInTime.Tables[0].Rows[0]["minTime"] != System.DBNull.Value)
                                {
                                    DateTime z = Convert.ToDateTime(ObjDsSwipeMaxInTime.Tables[0].Rows[0]["minTime"]);
                                    mindoutTime = Convert.ToString(z);

                                    sb = new StringBuilder();
                                    sb.Append(" SELECT IN_OUT,SrNo FROM Attendence WHERE EntryDateTime = ? AND Emp_Code = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@EntryDateTime", OleDbType.DBTimeStamp);
                                    mCmd1.Parameters["@EntryDateTime"].Value = z;
                                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                                    mCmd1.Parameters["@Empcode"].Value = mEmpCode;

                                    objDsExistIn = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);


                                    if (objDsExistIn.Tables[0].Rows.Count > 0)
                                    {
                                        EarlyIn_InOut = Convert.ToString(objDsExistIn.Tables[0].Rows[0]["IN_OUT"]);
                                        mCodeSr = Convert.ToInt32(objDsExistIn.Tables[0].Rows[0]["SrNo"]);
                                    }

                                }

                                if (mindoutTime != "")
                                {
                                    // As with the In side, Chk_o is true only for an exact match
                                    // with mShiftOutTime.
                                    if (Convert.ToDateTime(mindoutTime) != mShiftOutTime)
                                        Chk_o = false;
                                    else
                                        Chk_o = true;
                                }
                            }


                            // Inserts the missing Out punch with the same column order, Srno
                            // source and per-database Entry_Time handling as the In insert.
                            if (Chk_o == false)
                            {
                                sb = new StringBuilder();
                                sb.Append(" INSERT INTO Attendence (Srno,emp_code,dt,In_Out,Entry_Time,OfficeWork,Swipedt,UserMacName,EntryDateTime) ");
                                sb.Append(" VALUES (?,?,?,?,?,?,?,?,?) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                                mCmd1.Parameters.Add("@Inout", OleDbType.VarChar);
                                
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                                        mCmd1.Parameters.Add("@EntryTime", OleDbType.DBTime);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                    case (int)BraneBex.GetDatabaseType.MsAccess:
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mCmd1.Parameters.Add("@EntryTime", OleDbType.DBTimeStamp);
                                        break;
                                }

                                mCmd1.Parameters.Add("@officeWork", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@SwipeDt", OleDbType.Date);
                                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@entryDatetime", OleDbType.Date);
                                mSrNo1 = DbCommon.GetMaxID("Attendence", "Srno", mProvider);
                                mCmd1.Parameters["@srno"].Value = mSrNo1;
                                mCmd1.Parameters["@empCode"].Value = mEmpCode;
                                // dt and EntryDateTime take their date from OutTime, not the
                                // DailyAtten date, so a shift ending after midnight lands on the
                                // OutTime day.
                                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(mOutTime.Date);
                                mCmd1.Parameters["@Inout"].Value = "O";
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                                        mCmd1.Parameters["@EntryTime"].Value = new TimeSpan(mShiftOutTime.Hour, mShiftOutTime.Minute, mShiftOutTime.Second);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1900, 1, 1, mShiftOutTime.Hour, mShiftOutTime.Minute, mShiftOutTime.Second);
                                        break;
                                    case (int)BraneBex.GetDatabaseType.MsAccess:
                                        mCmd1.Parameters["@EntryTime"].Value = new DateTime(1899, 12, 30, mShiftOutTime.Hour, mShiftOutTime.Minute, mShiftOutTime.Second);
                                        break;
                                        
                                }
                                mCmd1.Parameters["@officeWork"].Value = mOfficeWork;
                                mCmd1.Parameters["@SwipeDt"].Value = Convert.ToDateTime(mSwipeDt1);
                                mCmd1.Parameters["@UserMacName"].Value = "EffUtility";
                                // The OutTime date plus the shift-out hour and minute: OutTime
                                // 17:05 with shift-out 18:00:00 gives 18:00:00 that day.
                                DateTime dd = Convert.ToDateTime(mOutTime);
                                dd = dd.Date;
                                dd = dd.AddHours(mShiftOutTime.Hour);
                                DateTime c1 = dd.AddMinutes(mShiftOutTime.Minute);
                                mCmd1.Parameters["@entryDatetime"].Value = c1;

                                objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                                Chk_O_exists = true;


                            }
                            else
                            {
                                if (Chk_o == true)
                                {
                                    // A punch at the shift-out moment recorded as In is voided so
                                    // the day does not end on an In.
                                    if (EarlyIn_InOut == "I")
                                    {
                                        sb = new StringBuilder();
                                        sb.Append(" Update Attendence Set OriIn_out = In_Out,In_Out = 'X' where srno = ? ");

                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                        mCmd1.Parameters["@SrNo"].Value = mCodeSr;

                                        objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                                    }
                                }
                            }
                        }
                        #endregion

                        // Cleanup runs for every selected row, whether or not either branch ran.
                        // It loads the employee's active punches for the day that this method did
                        // not create, so the shift-boundary punches survive.
                        sb = new StringBuilder();
                        sb.Append(" SELECT Srno,Emp_code,SwipeDt,EntryDateTime FROM Attendence WHERE Emp_code = ? and SwipeDt = ? AND In_Out <>'X' AND UserMacName <> 'EffUtility' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@SwipeDt", OleDbType.Date);
                        mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                        mCmd1.Parameters["@SwipeDt"].Value = mDt;
                        DataSet objDsAtten2 = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);

                        if (objDsAtten2.Tables[0].Rows.Count > 0)
                        {
                            for (int j = 0; j < objDsAtten2.Tables[0].Rows.Count; j++)
                            {
                                DateTime dsInOutEntry = Convert.ToDateTime(objDsAtten2.Tables[0].Rows[j]["EntryDateTime"]);
                                mSrNo1 = Convert.ToInt32(objDsAtten2.Tables[0].Rows[j]["Srno"]);
                                // Any real punch before the full shift-in DateTime is voided.
                                // OriIn_Out keeps the old direction, so the change can be traced.
                                if (dsInOutEntry < mShiftInTime)
                                {
                                    sb = new StringBuilder();
                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                    sb.Append(" where srno = ?  ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@srNo", OleDbType.Integer);
                                    mCmd1.Parameters["@srNo"].Value = mSrNo1;
                                    objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                                }
                                // Any real punch after the shift-out DateTime is voided the same
                                // way. A punch exactly on a boundary is kept.
                                if (dsInOutEntry > mShiftOutTime)
                                {
                                    sb = new StringBuilder();
                                    sb.Append(" UPDATE Attendence SET OriIn_Out = In_Out, In_Out = 'X' ");
                                    sb.Append(" where srno = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@srNo", OleDbType.Integer);
                                    mCmd1.Parameters["@srNo"].Value = mSrNo1;
                                    objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                                }
                            }
                        }


                        sb = new StringBuilder();
                        // Setting AT3 to 1 is what removes this DailyAtten row from the next run's
                        // selection. It is the last write for the row, so a failure before it
                        // leaves the row eligible again.
                        sb.Append(" Update DailyAtten Set AT3 = 1 WHERE Srno = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Srno", OleDbType.Integer);
                        mCmd1.Parameters["@SrNo"].Value = mCodeSr1;
                        objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                    }

                }

                // When no rows matched, the loop never reports, so this sends 100 to signal
                // completion. After a full loop, the last reported value is below 100 and this
                // closes it.
                if (Progress < 100)
                {
                    UtilityProgressChanged((object)this, 100);
                }
                return true;
            }
            catch (Exception Ex)
            {
                // The exception is kept in the class-level ex field and errorMsg. The message
                // names the last employee and date read, which is the row being processed when the
                // failure happened. It is written to the log and the method returns false.
                ex = Ex;
                errorMsg = "Error Occured while processing Swipe based Effective hours utility " + Environment.NewLine + "Emp Code : " + mEmpCode + " For Date: " + mDt.ToString() + Environment.NewLine;
                errorMsg += "Message :" + Ex.Message;

                TorriTix.GlobalFunctions.WriteLog(errorMsg.ToString(), "Atten.Activities", "Muster Update Utility");
                return false;
            }
        }

        /// <summary>
        /// Copies HOD-approved hours from approved ('A') OT approval rows into a DailyAtten column
        /// for dates in the range. With SelectedHours "1", OtHrsByHOD goes into the column named by
        /// OTHrs; with "2", COPlusHrsHOD goes into the column named by COPlusHrs. Returns false on
        /// any exception.
        /// </summary>
        public bool UpdateOTHours_COPlusHours(string OTHrs, string COPlusHrs, string mfilters, string SelectedHours, string FromDate, string ToDate)
        {
            try
            {
                sb = new StringBuilder();
                // Only SQL Server, Access, Oracle and MySQL build statement text. For any other
                // GDatabaseType, or a SelectedHours other than "1" or "2", sb stays empty.
                switch (BraneBex.GDatabaseType)
                {
                    #region SQL
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        if (SelectedHours == "1")
                        {
                            sb.Append(" UPDATE dailyatten SET ");
                            // OTHrs is spliced in as a column name, not bound, so it must be a
                            // DailyAtten column name as stored.
                            sb.Append(OTHrs);
                            sb.Append(" = OtHrsByHOD FROM otapprovalextn INNER JOIN dailyatten ON otapprovalextn.emp_code=dailyatten.emp_code ");
                            sb.Append(" INNER JOIN empinfo ON otapprovalextn.emp_code=empinfo.emp_code ");
                            // Only approvals with a positive approved value are copied, so a zero
                            // or negative approval never overwrites existing hours.
                            sb.Append(" AND otapprovalextn.ReqDt=dailyatten.dt WHERE appstatus='A' AND OtHrsByHOD > 0 ");
                            sb.Append(" AND dailyatten.dt>=? and dailyatten.dt<=? ");
                            
                            if (mfilters != "")
                            {   
                                // mfilters is raw SQL appended after the date range and may refer
                                // to empinfo columns, since empinfo is joined.
                                sb.Append(mfilters);
                            }
                        }
                        else if (SelectedHours == "2")
                        {
                            sb.Append(" UPDATE dailyatten SET ");
                            sb.Append(COPlusHrs);
                            sb.Append(" = COPlusHrsHOD FROM otapprovalextn INNER JOIN dailyatten ON otapprovalextn.emp_code=dailyatten.emp_code ");
                            sb.Append(" INNER JOIN empinfo ON otapprovalextn.emp_code=empinfo.emp_code ");
                            sb.Append(" AND otapprovalextn.ReqDt=dailyatten.dt WHERE appstatus='A' AND COPlusHrsHOD > 0 ");
                            sb.Append(" AND dailyatten.dt>=? and dailyatten.dt<=? ");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                        }
                        break;
                    #endregion
                    #region ACCESS
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        if (SelectedHours == "1")
                        {
                            // Access and Oracle use a correlated subquery plus a matching EXISTS,
                            // so rows without an approval are not set to null. The date range
                            // therefore appears twice, giving four placeholders.
                            sb.Append(" update dailyatten  set (");
                            sb.Append(OTHrs);
                            sb.Append(")=(select OtHrsByHOD  from otapprovalextn, empinfo ");
                            sb.Append(" where dailyatten.emp_code = otapprovalextn.emp_code ");
                            sb.Append(" and otapprovalextn.emp_code = empinfo.emp_code ");
                            sb.Append(" and otapprovalextn.reqdt = dailyatten.dt ");
                            sb.Append(" and otapprovalextn.appstatus = 'A' ");
                            sb.Append(" and otapprovalextn.othrsbyhod > 0 ");
                            sb.Append(" and dailyatten.dt >= datevalue(?) and dailyatten.dt <= datevalue(?) ");
                            // mfilters is appended inside both subqueries so that the value source
                            // and the EXISTS guard select the same rows.
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                            sb.Append(") ");
                            sb.Append(" where exists(select 1 from otapprovalextn,empinfo ");
                            sb.Append(" where dailyatten.emp_code = otapprovalextn.emp_code ");
                            sb.Append(" and otapprovalextn.emp_code = empinfo.emp_code ");
                            sb.Append(" and otapprovalextn.reqdt = dailyatten.dt ");
                            sb.Append(" and otapprovalextn.appstatus = 'A' ");
                            sb.Append(" and otapprovalextn.othrsbyhod > 0 ");
                            sb.Append(" and dailyatten.dt >= datevalue(?) and dailyatten.dt <= datevalue(?)");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                            sb.Append(") ");
                        }
                        else if (SelectedHours == "2")
                        {
                            sb.Append(" update dailyatten  set (");
                            sb.Append(COPlusHrs);
                            sb.Append(")=(select COPlusHrsHOD  from otapprovalextn, empinfo ");
                            sb.Append(" where dailyatten.emp_code = otapprovalextn.emp_code ");
                            sb.Append(" and otapprovalextn.emp_code = empinfo.emp_code ");
                            sb.Append(" and otapprovalextn.reqdt = dailyatten.dt ");
                            sb.Append(" and otapprovalextn.appstatus = 'A' ");
                            sb.Append(" and otapprovalextn.COPlusHrsHOD > 0 ");
                            sb.Append(" and dailyatten.dt >= datevalue(?) and dailyatten.dt <= datevalue(?) ");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                            sb.Append(") ");
                            sb.Append(" where exists(select 1 from otapprovalextn,empinfo ");
                            sb.Append(" where dailyatten.emp_code = otapprovalextn.emp_code ");
                            sb.Append(" and otapprovalextn.emp_code = empinfo.emp_code ");
                            sb.Append(" and otapprovalextn.reqdt = dailyatten.dt ");
                            sb.Append(" and otapprovalextn.appstatus = 'A' ");
                            sb.Append(" and otapprovalextn.COPlusHrsHOD > 0 ");
                            sb.Append(" and dailyatten.dt >= datevalue(?) and dailyatten.dt <= datevalue(?)");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                            sb.Append(") ");



                        }
                        break;
                    #endregion
                    #region MySQL
                    case (int)BraneBex.GetDatabaseType.MySQL:

                        if (SelectedHours == "1")
                        {
                            // MySQL's multi-table UPDATE puts the joins before SET. dailyatten.
                            // qualifies the target column to avoid ambiguity with the joined
                            // tables.
                            sb.Append(" UPDATE otapprovalextn INNER JOIN dailyatten ON otapprovalextn.emp_code=dailyatten.emp_code ");
                            sb.Append(" INNER JOIN empinfo ON otapprovalextn.emp_code=empinfo.emp_code ");
                            sb.Append(" AND otapprovalextn.ReqDt=dailyatten.dt SET dailyatten.");
                            sb.Append(OTHrs);
                            sb.Append(" = OtHrsByHOD WHERE appstatus='A' AND OtHrsByHOD > 0 ");
                            sb.Append(" AND dailyatten.dt>=? and dailyatten.dt<=? ");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                        }
                        else if (SelectedHours == "2")
                        {
                            sb.Append(" UPDATE otapprovalextn INNER JOIN dailyatten ON otapprovalextn.emp_code=dailyatten.emp_code ");
                            sb.Append(" INNER JOIN empinfo ON otapprovalextn.emp_code=empinfo.emp_code ");
                            sb.Append(" AND otapprovalextn.ReqDt=dailyatten.dt SET dailyatten.");
                            sb.Append(COPlusHrs);
                            sb.Append(" = COPlusHrsHOD WHERE appstatus='A' AND COPlusHrsHOD > 0 ");
                            sb.Append(" AND dailyatten.dt>=? and dailyatten.dt<=? ");
                            if (mfilters != "")
                            {
                                sb.Append(mfilters);
                            }
                        }
                        break;
                    #endregion
                }
                // datevalue is an Access function, so for Oracle each datevalue(?) is reduced to a
                // bare ?; the placeholder count stays four.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle) sb.Replace("datevalue(?)", "?");

                
                
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The first pair of dates fills the first two ? marks in every dialect. FromDate
                // and ToDate must parse with Convert.ToDateTime, or the method returns false
                // before anything runs.
                mCmd1.Parameters.Add("@dtfrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);
                mCmd1.Parameters["@dtfrom"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@dtTo"].Value = Convert.ToDateTime(ToDate);
                // Only the two-subquery form needs the second pair. Adding them for SQL Server or
                // MySQL would leave more parameters than placeholders.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MsAccess || BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle)
                {
                    mCmd1.Parameters.Add("@dtfrom2", OleDbType.Date).Value = Convert.ToDateTime(FromDate);
                    mCmd1.Parameters.Add("@dtTo2", OleDbType.Date).Value = Convert.ToDateTime(ToDate);
                }

                objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);



                return true;
            }
            catch (Exception)
            {
                // Any failure, including a bad date string or a database error, returns false
                // without logging.
                return false;
            }
        }


    }
}
