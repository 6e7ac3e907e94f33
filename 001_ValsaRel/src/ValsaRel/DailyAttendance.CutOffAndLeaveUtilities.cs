/*
 * Writes and reads attendance and leave data for the partial DailyAttendance class, always through
 * the shared mCmd1 command, the sb builder and objDB. AddAttendanceDataBasedOnShiftCutOffTime
 * finds unlocked attendance days on shifts flagged IsPunchesThoughUtiliy. For each such day it
 * inserts or updates an automatic in punch shortly after the shift's NShiftCutOff on that day, and
 * an out punch shortly before it on the next day. The leave readers each build one SELECT, bind
 * filter values as positional ? parameters in marker order, and return the result or null. Because
 * every method resets and reuses the same instance fields, two calls on one instance cannot run at
 * once without mixing their text and parameters.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using TorriTix;
using WebConnection;
using PelriZa.Interface;


namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns "True" when the shift query finds at least one row and every punch is written,
        /// "False" when it finds none, and "Error" when any step throws. Rows written before an
        /// exception stay, since no transaction is opened here. FromDate and ToDate must parse with
        /// Convert.ToDateTime. sFilter and strShiftFilter are appended to the SQL text as given, so
        /// they must be valid fragments.
        /// </summary>
        public string AddAttendanceDataBasedOnShiftCutOffTime(string FromDate, string ToDate, string sFilter, string strSetUpAfterMinutes, string strSetUpBeforeMinutes, string strShiftFilter, string strEmpStatus = "")
        {

            // The shift query and every per-row punch statement reuse this one mCmd1, clearing its
            // parameters between statements.
            BraneBex.GetCommand(ref mCmd1);
            DataSet ds = null;
            DataSet ds1 = null;
            int mSrNo1 = 0;
            int mSrNo2 = 0;

            sb = new StringBuilder();

            try
            {
                // A blank or "0" offset falls back to 1 minute, so the generated in punch is never
                // exactly at the cut-off; "5" gives 5. A non-numeric value throws, and the method
                // returns "Error".
                int minNewentry = (strSetUpAfterMinutes == "" || strSetUpAfterMinutes == "0" ? 1 : Convert.ToInt32(strSetUpAfterMinutes));
                // The same rule applies to the out punch offset, which is subtracted from the
                // cut-off instead of added.
                int minNewUpdate = (strSetUpBeforeMinutes == "" || strSetUpBeforeMinutes == "0" ? 1 : Convert.ToInt32(strSetUpBeforeMinutes));

                sb = new StringBuilder();

                // first get the shifts whose punches are generated through the utility
                sb.Append(" Select\tShiftTrans.TransId,ShiftTrans.emp_code,ShiftTrans.ShiftId,ShiftTrans.Dt, Shifts.NShiftCutOff ");
                sb.Append(" From\tShiftTrans ");
                sb.Append(" Inner Join Shifts On Shifts.ShiftId = ShiftTrans.ShiftId And Shifts.IsPunchesThoughUtiliy = 1 ");
                // Joining DailyAtten on the same shift, day and employee limits the run to days
                // that already have an attendance row for that shift. DayLock = 0 skips locked
                // days, so they never get new punches.
                sb.Append(" Inner Join DailyAtten On DailyAtten.ShiftId = ShiftTrans.ShiftId And DailyAtten.Dt = ShiftTrans.Dt ");
                sb.Append(" And DailyAtten.emp_code = ShiftTrans.emp_code And DailyAtten.DayLock = 0");
                sb.Append(" Inner Join empinfo On empinfo.emp_code = ShiftTrans.emp_code  ");
                // CardPunch = 2 on the employee and CardPunch > 0 on the day narrow the set
                // further; the two ? markers take FromDate and ToDate in that order.
                sb.Append(" Where empinfo.CardPunch = 2 And DailyAtten.CardPunch > 0 And DailyAtten.DayLock = 0 ");
                sb.Append(" And ShiftTrans.Dt >= ? AND ShiftTrans.Dt<= ? ");
                if (sFilter != "") { sb.Append(sFilter); }
                // strShiftFilter is placed inside In (...) as written, so it must be a comma list
                // of shift ids such as "3,7".
                if (strShiftFilter != "") { sb.Append("And ShiftTrans.ShiftId in (" + strShiftFilter + ")"); }

                // OleDb binds ? markers by position, not by name, so parameters are added in
                // exactly the order their markers appear in the text.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate);
                // Called after this half's date parameters, so whatever it adds to the text and
                // the parameter list comes after the first two markers and before the Union.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // The second half repeats the query but matches the shift through SaturdayShiftId,
                // so days on that alternate shift also get punches. Union drops any row both
                // halves return.
                sb.Append(" Union ");
                sb.Append(" Select\tShiftTrans.TransId,ShiftTrans.emp_code,ShiftTrans.ShiftId,ShiftTrans.Dt, Shifts.NShiftCutOff ");
                sb.Append(" From\tShiftTrans ");
                sb.Append(" Inner Join Shifts On Shifts.ShiftId = ShiftTrans.SaturdayShiftId And Shifts.IsPunchesThoughUtiliy = 1 ");
                sb.Append(" Inner Join DailyAtten On DailyAtten.ShiftId = ShiftTrans.SaturdayShiftId And DailyAtten.Dt = ShiftTrans.Dt ");
                sb.Append(" And DailyAtten.emp_code = ShiftTrans.emp_code And DailyAtten.DayLock = 0");
                sb.Append(" Inner Join empinfo On empinfo.emp_code = ShiftTrans.emp_code  ");
                sb.Append(" Where empinfo.CardPunch = 2 And DailyAtten.CardPunch > 0 And DailyAtten.DayLock = 0 ");
                sb.Append(" And ShiftTrans.Dt >= ? AND ShiftTrans.Dt<= ? ");
                if (sFilter != "") { sb.Append(sFilter); }
                if (strShiftFilter != "") { sb.Append("And ShiftTrans.SaturdayShiftId in (" + strShiftFilter + ")"); }

                // New names are needed because the first pair is still in the collection; these
                // bind to the third and fourth ? markers.
                mCmd1.Parameters.Add("@FromDate1", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate1", OleDbType.Date);
                mCmd1.Parameters["@FromDate1"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate1"].Value = Convert.ToDateTime(ToDate);
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // With no matching day the method returns "False" and writes nothing.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Each row yields two punches: an in punch dated Dt and an out punch dated
                        // Dt plus one day. Both are looked up by the same swipedt, so a rerun
                        // updates them instead of adding duplicates.
                        DateTime NextInDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        // Only the clock part of the cut-off is used. With a cut-off of 08:00 and
                        // minNewentry 5 the result is 08:05, so dateTime becomes Dt at 08:05 with
                        // seconds set to zero. A cut-off of 23:58 plus 5 gives 00:03, which is
                        // still placed on Dt because only hour and minute are copied.
                        DateTime NShiftCutOff = Convert.ToDateTime(Convert.ToString(ds.Tables[0].Rows[i]["NShiftCutOff"] + "")).AddMinutes(minNewentry);
                        int Minutes = NShiftCutOff.Minute;
                        int Hours = NShiftCutOff.Hour;
                        DateTime dateTime = new DateTime(NextInDate.Year, NextInDate.Month, NextInDate.Day, Hours, Minutes, 0);

                        // entry_time is sent in a different form per BraneBex.GDatabaseType: a
                        // TimeSpan for type 1, or the clock on one of two fixed base dates, one
                        // for types 2 and 4 and another for type 3. All three are built here and
                        // the switches below pick one.
                        DateTime dt = new DateTime(1900, 1, 1, Hours, Minutes, NShiftCutOff.Second);
                        DateTime dt1 = new DateTime(1899, 12, 30, Hours, Minutes, NShiftCutOff.Second);
                        TimeSpan t = new TimeSpan(Hours, Minutes, NShiftCutOff.Second);
                        

                        sb = new StringBuilder();
                        // Finds an existing automatic in punch for this employee and day, marked
                        // by OfficeWork 'A' and In_Out 'I'; only the first srno returned is used.
                        sb.Append(" Select\tsrno From\tAttendence  ");
                        sb.Append(" Inner Join empinfo On empinfo.emp_code = Attendence.emp_code  ");
                        sb.Append(" Where OfficeWork = 'A' And In_Out = 'I' ");
                        sb.Append(" And empinfo.emp_code = ? ");
                        sb.Append(" AND swipedt = ? ");

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(ds.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        // Runs after the two parameters, so its additions follow those two
                        // markers.
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        mCmd1.CommandText = sb.ToString();
                        ds1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        mSrNo1 = 0;
                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            mSrNo1 = Convert.ToInt32(ds1.Tables[0].Rows[0]["srno"]);
                        }

                        sb = new StringBuilder();
                        mCmd1.Parameters.Clear();

                        // An mSrNo1 of 0 means no punch exists yet, so a new row is inserted.
                        // Otherwise only the found row's time, entry stamp and user fields are
                        // updated, and its other columns keep their values.
                        if (mSrNo1 == 0)
                        {
                            // The new key comes from DbCommon.GetMaxID and is bound to the
                            // eleventh marker through the shared @SrNo parameter added after the
                            // branch.
                            mSrNo2 = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                            sb.Append(" INSERT INTO Attendence (emp_code,dt, in_out, OfficeWork,Swipedt, entry_time,EntryDateTime,UserIPAdd,UserMacName,LoginSysUser,SrNo) ");
                            sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?) ");

                            // These five parameters exist only for INSERT and fill its first five
                            // markers. The six added after the branch fill the remaining six,
                            // which follow the same order as the six UPDATE markers, so one tail
                            // serves both statements.
                            mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@dt", OleDbType.Date);
                            mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@swipedt", OleDbType.Date);

                            mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(ds.Tables[0].Rows[i]["emp_code"] + "");
                            mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                            mCmd1.Parameters["@inout"].Value = "I";
                            mCmd1.Parameters["@OfficeWork"].Value = "A";
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        }
                        else
                        {
                            // In the update case the existing srno becomes the WHERE key, bound
                            // last through @SrNo.
                            mSrNo2 = mSrNo1;
                            sb.Append(" Update Attendence  Set entry_time = ?, EntryDateTime = ? ,UserIPAdd = ? ,UserMacName = ? ,LoginSysUser = ? ");
                            sb.Append(" Where SrNo = ?");
                        }
                        mCmd1.CommandText = sb.ToString();
                        // Type 1 binds entry_time as DBTime, and types 2 to 4 as DBTimeStamp. Any
                        // other type adds no @entryTime parameter, so the later lookup by that
                        // name throws and the method returns "Error".
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                                mCmd1.Parameters.Add("@entryTime", OleDbType.DBTime);
                                break;
                            case 2:
                            case 3:
                            case 4:
                                mCmd1.Parameters.Add("@entryTime", OleDbType.DBTimeStamp);
                                break;
                        }
                        mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                        mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                                mCmd1.Parameters["@entryTime"].Value = t;
                                break;
                            case 2:
                            case 4:
                                mCmd1.Parameters["@entryTime"].Value = dt;
                                break;
                            case 3:
                                mCmd1.Parameters["@entryTime"].Value = dt1;
                                break;
                        }

                        // EntryDateTime carries the full generated moment, day plus clock, while
                        // entry_time carries only the clock in the database-specific form.
                        mCmd1.Parameters["@EntryDateTime"].Value = dateTime;
                        // mUserIPAdd, mUserMacName and mLoginSysUser are instance fields, stamped
                        // on every generated punch.
                        mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd;
                        mCmd1.Parameters["@UserMacName"].Value = mUserMacName;
                        mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;
                        mCmd1.Parameters["@SrNo"].Value = mSrNo2;
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb = new StringBuilder();
                        // The out punch belongs to the next calendar day, so NextInDate is
                        // reloaded from Dt and moved one day forward.
                        NextInDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        NextInDate = NextInDate.AddDays(1);
                        // subtract the minutes for the out punch
                        NShiftCutOff = Convert.ToDateTime(Convert.ToString(ds.Tables[0].Rows[i]["NShiftCutOff"] + "")).AddMinutes(-minNewUpdate);
                        // With a cut-off of 08:00 and minNewUpdate 10 the result is 07:50, so
                        // dateTime becomes Dt plus one day at 07:50.
                        Minutes = NShiftCutOff.Minute;
                        Hours = NShiftCutOff.Hour;
                        dateTime = new DateTime(NextInDate.Year, NextInDate.Month, NextInDate.Day, Hours, Minutes, 0);

                        dt = new DateTime(1900, 1, 1, Hours, Minutes, NShiftCutOff.Second);
                        dt1 = new DateTime(1899, 12, 30, Hours, Minutes, NShiftCutOff.Second);
                        t = new TimeSpan(Hours, Minutes, NShiftCutOff.Second);
                        sb = new StringBuilder();
                        sb.Append(" Select\tsrno From\tAttendence  ");
                        sb.Append(" Inner Join empinfo On empinfo.emp_code = Attendence.emp_code  ");
                        // This is the same lookup as for the in punch, but with In_Out 'O'. It
                        // still matches swipedt against Dt, not the next day, because that is the
                        // swipedt the insert below stores.
                        sb.Append(" Where OfficeWork = 'A' And In_Out = 'O' ");
                        sb.Append(" And empinfo.emp_code = ? ");
                        sb.Append(" AND swipedt = ? ");

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(ds.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        mCmd1.CommandText = sb.ToString();
                        ds1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        mSrNo1 = 0;
                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            mSrNo1 = Convert.ToInt32(ds1.Tables[0].Rows[0]["srno"]);
                        }

                        sb = new StringBuilder();
                        mCmd1.Parameters.Clear();

                        if (mSrNo1 == 0)
                        {
                            mSrNo2 = DbCommon.GetMaxID("attendence", "SrNo", mProvider);
                            sb.Append(" INSERT INTO Attendence (emp_code,dt, in_out, OfficeWork,Swipedt, entry_time,EntryDateTime,UserIPAdd,UserMacName,LoginSysUser,SrNo) ");
                            sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?) ");

                            mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@dt", OleDbType.Date);
                            mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@swipedt", OleDbType.Date);

                            mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(ds.Tables[0].Rows[i]["emp_code"] + "");
                            // dt holds the next day while swipedt keeps Dt, which ties the out
                            // punch to the shift day it closes.
                            mCmd1.Parameters["@dt"].Value = NextInDate;
                            mCmd1.Parameters["@inout"].Value = "O";
                            mCmd1.Parameters["@OfficeWork"].Value = "A";
                            mCmd1.Parameters["@swipedt"].Value = Convert.ToDateTime(ds.Tables[0].Rows[i]["Dt"] + "");
                        }
                        else
                        {
                            mSrNo2 = mSrNo1;
                            sb.Append(" Update Attendence  Set entry_time = ?, EntryDateTime = ? ,UserIPAdd = ? ,UserMacName = ? ,LoginSysUser = ? ");
                            sb.Append(" Where SrNo = ?");
                        }
                        mCmd1.CommandText = sb.ToString();
                        // Same database-specific binding as for the in punch, now with the out
                        // punch's clock values.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                                mCmd1.Parameters.Add("@entryTime", OleDbType.DBTime);
                                break;
                            case 2:
                            case 3:
                            case 4:
                                mCmd1.Parameters.Add("@entryTime", OleDbType.DBTimeStamp);
                                break;
                        }
                        mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                        mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                                mCmd1.Parameters["@entryTime"].Value = t;
                                break;
                            case 2:
                            case 4:
                                mCmd1.Parameters["@entryTime"].Value = dt;
                                break;
                            case 3:
                                mCmd1.Parameters["@entryTime"].Value = dt1;
                                break;
                        }

                        mCmd1.Parameters["@EntryDateTime"].Value = dateTime;
                        mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd;
                        mCmd1.Parameters["@UserMacName"].Value = mUserMacName;
                        mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;
                        mCmd1.Parameters["@SrNo"].Value = mSrNo2;

                        // The loop moves to the next shift day only after both the in and out
                        // statements have run.
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    // Reached only when every row was processed without an exception.
                    return "True";
                }
                else
                {
                    return "False";
                }
            }
            catch (Exception e)
            {
                // The exception detail is not kept; callers see only the string.
                return "Error";
            }
        }

        /// <summary>
        /// Returns one row per employee grade and leave-year window whose Year1 to Year2 range
        /// contains the current year and month, for the requested leave types. mLeaveType is a
        /// comma list, and mFilter is appended as a SQL fragment. On any exception the method
        /// returns ds, which is null if the failure came before the query ran.
        /// </summary>
        public DataSet GetLeaveLapsedUtilityGradeData(string mFilter,string mLeaveType,string strEmpStatus)
        {
            DataSet ds = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                StringBuilder sb;
                DateTime mCurrDate;
                String mMonth;
                string mYearMonth;
                
                // Converting through the short date string drops the time of day; only year and
                // month are used afterwards.
                mCurrDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                mMonth = (mCurrDate.Month < 10) ? ("0" + mCurrDate.Month.ToString()) : mCurrDate.Month.ToString();

               

                // Builds a six-character year-month key. A month of 3 is padded to "03" and placed
                // after the four-digit year, so the key sorts in calendar order.
                mYearMonth = Convert.ToString(mCurrDate.Year) + mMonth;

                sb = new StringBuilder();
                sb.Append(" SELECT\tempinfo.gr_code,LeaveRegisterOpBal.Year1,LeaveRegisterOpBal.Year2 ");
                sb.Append(" FROM\tLeaveRegisterOpBal ");
                sb.Append(" inner join empinfo on empinfo.emp_code = LeaveRegisterOpBal.emp_code ");
                // The key is written into the text as digits, so Between only works when Year1 and
                // Year2 hold the same year-month form.
                sb.Append(" WHERE\t" + mYearMonth + " Between year1 And year2  ");

                if (!string.IsNullOrEmpty(mLeaveType))
                {
                    // Each entry is trimmed of spaces and then of single quotes, so both CO,L1 and
                    // 'CO', 'L1' bind as CO and L1. Each entry gets its own ? marker and a
                    // parameter named by its index.
                    string[] mLeaveTypes = mLeaveType.Split(',');
                    sb.Append(" AND LeaveRegisterOpBal.AttenType In (");
                    for (int i = 0; i < mLeaveTypes.Length; i++)
                    {
                        sb.Append(i == 0 ? "?" : ",?");
                        mCmd1.Parameters.Add("@LeaveType" + i, OleDbType.VarChar).Value = mLeaveTypes[i].Trim().Trim('\'');
                    }
                    sb.Append(") ");
                }
                else
                {
                    // Without a list, the query falls back to a fixed set of types.
                    sb.Append(" AND LeaveRegisterOpBal.AttenType In ('CO','L1','L2','L3','L4','L5') ");
                }
                
                // mFilter is appended before the employee status step. Any parameters that step
                // adds therefore come after the leave-type parameters, matching marker order.
                sb.Append(mFilter);
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // Grouping collapses employees into one row per grade and window, and ordering by
                // year1 puts earlier windows first.
                sb.Append(" Group\tBy empinfo.gr_code,LeaveRegisterOpBal.Year1,LeaveRegisterOpBal.Year2  ");
                sb.Append(" ORDER\tBY LeaveRegisterOpBal.year1  ");


                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                return ds;
            }
        }



        /// <summary>
        /// Returns each distinct UserAppType found in LeaveAdjTrans, using GROUP BY to remove
        /// repeats, or null if the query throws.
        /// </summary>
        public DataTable GetLeaveType()
        {

            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append("select UserAppType ");
                sb.Append(" from LeaveAdjTrans ");
                sb.Append(" group by UserAppType ");
                mCmd1.CommandText = sb.ToString();
                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

            }
            catch (Exception EX)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns pending rows, highest TransNo first, for one of three kinds chosen by
        /// UtilityType. "1" reads in-process LeaveTrans rows with LeaveType '---', "2" reads
        /// in-process AttenSwipeTrans rows, and "3" reads approved LeaveAdjTrans rows with AdjType
        /// 2. The date range applies only when both FromDate and Todate have values. mFilter is
        /// appended as a SQL fragment in each branch, and any exception returns null.
        /// </summary>
        public DataTable GetLeaveInprocessData(string mFilter, DateTime? FromDate, DateTime? Todate, string UtilityType, string strEmpStatus = "", string LeaveType = "")
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                if (UtilityType == "1")
                {
                    // WF ranks each application's WorkFlow_Log rows for module 1 by w_Stage,
                    // highest first, so rn = 1 is its latest stage.
                    sb.Append(" WITH WF AS ( ");
                    sb.Append(" SELECT ");
                    sb.Append(" App_ID, ");
                    sb.Append(" w_Stage, ");
                    sb.Append(" Action_ID, ");
                    sb.Append(" ROW_NUMBER() OVER ( ");
                    sb.Append(" PARTITION BY App_ID ");
                    sb.Append(" ORDER BY w_Stage DESC ) AS rn ");
                    sb.Append(" FROM WorkFlow_Log ");
                    sb.Append(" WHERE WorkModule_ID = 1 ) ");
                    // The outer select wraps the union as A, so date conditions can be appended
                    // after WHERE 1=1 without knowing which half a row came from.
                    sb.Append("SELECT TransNo,emp_t_code,emp_name,Appdate,FromDate,ToDate,UserAppType,AppDay FROM ( ");
                    sb.Append(" SELECT ");
                    sb.Append(" LeaveTrans.TransNo, ");
                    sb.Append(" empinfo.emp_code, ");
                    sb.Append(" empinfo.emp_t_code, ");
                    sb.Append(" empinfo.emp_name, ");
                    sb.Append(" LeaveTrans.Appdate, ");
                    sb.Append(" LeaveTrans.FromDate, ");
                    sb.Append(" LeaveTrans.ToDate, ");
                    sb.Append(" LeaveTrans.UserAppType, ");
                    sb.Append(" LeaveTrans.AppDay ");
                    sb.Append(" FROM LeaveTrans ");
                    sb.Append(" INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code = LeaveTrans.emp_code ");
                    sb.Append(" INNER JOIN WF ");
                    sb.Append(" ON LeaveTrans.TransNo = WF.App_ID ");
                    sb.Append(" AND WF.rn = 1 ");
                    // The first half keeps in-process rows whose latest stage has an Action_ID
                    // other than 0. A row whose latest Action_ID is 0 is left out entirely,
                    // because the second half excludes every row that has a log entry.
                    sb.Append(" WHERE LeaveTrans.AppStatus = 'I' ");
                    sb.Append(" AND LeaveTrans.LeaveType = '---' ");
                    sb.Append(" AND WF.Action_ID <> 0 ");
                    // Status and mFilter are applied inside each half, so SetEmployeeStatus is
                    // called twice and any parameters it adds appear twice, in marker order.
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                    sb.Append(" UNION ");
                    sb.Append(" SELECT ");
                    sb.Append(" LeaveTrans.TransNo, ");
                    sb.Append(" empinfo.emp_code, ");
                    sb.Append(" empinfo.emp_t_code, ");
                    sb.Append(" empinfo.emp_name, ");
                    sb.Append(" LeaveTrans.Appdate, ");
                    sb.Append(" LeaveTrans.FromDate, ");
                    sb.Append(" LeaveTrans.ToDate, ");
                    sb.Append(" LeaveTrans.UserAppType, ");
                    sb.Append(" LeaveTrans.AppDay ");
                    sb.Append(" FROM LeaveTrans ");
                    sb.Append(" INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code = LeaveTrans.emp_code ");
                    sb.Append(" WHERE LeaveTrans.AppStatus = 'I' ");
                    sb.Append(" AND LeaveTrans.LeaveType = '---' ");
                    // The second half keeps in-process rows with no WorkFlow_Log entry for module
                    // 1 at all; Union also drops exact duplicates.
                    sb.Append(" AND LeaveTrans.TransNo NOT IN ");
                    sb.Append(" (SELECT App_ID FROM WorkFlow_Log WHERE WorkModule_ID = 1) ");
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                    sb.Append(" ) A WHERE 1=1 ");
                }
                else if (UtilityType == "2")
                {
                    // The same two-part pattern is used for AttenSwipeTrans with module 10, and
                    // rows with ReqType 2 are excluded in both halves.
                    sb.Append(" WITH WF AS ( ");
                    sb.Append(" SELECT ");
                    sb.Append(" App_ID, ");
                    sb.Append(" w_Stage, ");
                    sb.Append(" Action_ID, ");
                    sb.Append(" ROW_NUMBER() OVER ( ");
                    sb.Append(" PARTITION BY App_ID ");
                    sb.Append(" ORDER BY w_Stage DESC ) AS rn ");
                    sb.Append(" FROM WorkFlow_Log ");
                    sb.Append(" WHERE WorkModule_ID = 10 ) ");
                    // App_date is this kind's date column, which is why the date filter below uses
                    // A.App_date.
                    sb.Append(" SELECT TransNo,emp_t_code,emp_name,App_date,FromDate,InOutMode,InTime,OutTime FROM ( ");
                    sb.Append(" SELECT ");
                    sb.Append(" AttenSwipeTrans.TransNo, ");
                    sb.Append(" empinfo.emp_code, ");
                    sb.Append(" empinfo.emp_t_code, ");
                    sb.Append(" empinfo.emp_name, ");
                    sb.Append(" AttenSwipeTrans.App_date, ");
                    sb.Append(" AttenSwipeTrans.FromDate, ");
                    sb.Append(" AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime, ");
                    sb.Append(" AttenSwipeTrans.OutTime ");
                    sb.Append(" FROM AttenSwipeTrans ");
                    sb.Append(" INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code = AttenSwipeTrans.emp_code ");
                    sb.Append(" INNER JOIN WF ");
                    sb.Append(" ON AttenSwipeTrans.TransNo = WF.App_ID ");
                    sb.Append(" AND WF.rn = 1 ");
                    sb.Append(" WHERE AttenSwipeTrans.AppStatus = 'I' ");
                    sb.Append(" AND WF.Action_ID <> 0 ");
                    sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                    sb.Append(" UNION ");
                    sb.Append(" SELECT ");
                    sb.Append(" AttenSwipeTrans.TransNo, ");
                    sb.Append(" empinfo.emp_code, ");
                    sb.Append(" empinfo.emp_t_code, ");
                    sb.Append(" empinfo.emp_name, ");
                    sb.Append(" AttenSwipeTrans.App_date, ");
                    sb.Append(" AttenSwipeTrans.FromDate, ");
                    sb.Append(" AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime, ");
                    sb.Append(" AttenSwipeTrans.OutTime ");
                    sb.Append(" FROM AttenSwipeTrans ");
                    sb.Append(" INNER JOIN empinfo ");
                    sb.Append(" ON empinfo.emp_code = AttenSwipeTrans.emp_code ");
                    sb.Append(" WHERE AttenSwipeTrans.AppStatus = 'I' ");
                    sb.Append(" AND AttenSwipeTrans.TransNo NOT IN ");
                    sb.Append(" (SELECT App_ID FROM WorkFlow_Log WHERE WorkModule_ID = 10) ");
                    sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                    sb.Append(" ) A WHERE 1=1 ");
                }
                else if (UtilityType == "3")
                {
                    sb.Append(" select ");
                    sb.Append(" Transno, ");
                    sb.Append(" empinfo.emp_t_code, ");
                    sb.Append(" emp_name, ");
                    sb.Append(" RequestDt, ");
                    sb.Append(" UserAppType, ");
                    // ISNULL inside CONCAT treats a missing remark as empty and joins the two with
                    // a space. For example, Remark 'ok' with no Appr_Remark gives 'ok '.
                    sb.Append(" CONCAT(ISNULL(Remark,''), ' ', ISNULL(Appr_Remark,'')) AS Remark, ");
                    // For database type 4, every ISNULL( written so far is rewritten to IFNULL(.
                    // The Replace runs over the whole builder, so it must come after the CONCAT
                    // line.
                    if (BraneBex.GDatabaseType == 4) sb.Replace("ISNULL(", "IFNULL(");
                    // ABS turns stored enchdays into positive counts, so -2 shows as 2.
                    sb.Append(" ABS(enchdays) as Enchdays ");
                    sb.Append(" from LeaveAdjTrans ");
                    sb.Append(" inner join empinfo ");
                    sb.Append(" on empinfo.emp_code = LeaveAdjTrans.emp_code ");
                    sb.Append(" where AppStatus='A' and AdjType=2 ");
                    // Only a non-empty LeaveType adds the condition and its parameter. The
                    // parameter is added before SetEmployeeStatus, so it binds to the first
                    // marker.
                    if (LeaveType != "")
                    {
                        sb.Append(" and UserAppType= ? ");
                        mCmd1.Parameters.Add("@LeaveType", OleDbType.VarChar).Value = LeaveType ?? "";
                    }
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append(mFilter);
                }

                // Both bounds are required; with only one, no date filter is applied.
                if (FromDate.HasValue && Todate.HasValue)
                {
                    if (UtilityType == "3")
                    {
                        // Type 3 has no A wrapper, so these conditions go straight onto the WHERE
                        // built above. They compare only the date part of RequestDt, so a request
                        // at any time on Todate's day matches when Todate has no time part.
                        sb.Append(" AND CONVERT(date,RequestDt) >= ? ");
                        sb.Append(" AND CONVERT(date,RequestDt) <= ? ");
                        // Type 4 uses DATE(RequestDt) in place of CONVERT; this Replace also runs
                        // over the whole text.
                        if (BraneBex.GDatabaseType == 4) sb.Replace("CONVERT(date,RequestDt)", "DATE(RequestDt)");
                    }
                    else if (UtilityType == "2")
                    {
                        sb.Append(" AND A.App_date >= ? ");
                        sb.Append(" AND A.App_date <= ? ");
                    }
                    else
                    {
                        // Type 1 filters on the outer Appdate column of A.
                        sb.Append(" AND A.Appdate >= ? ");
                        sb.Append(" AND A.Appdate <= ? ");
                    }
                    // The date parameters are added last because their markers are the last in the
                    // text.
                    mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = FromDate;
                    mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = Todate;
                }
                // Every kind is sorted with the highest TransNo first.
                sb.Append(" ORDER BY TransNo DESC ");

                mCmd1.CommandText = sb.ToString();
                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception EX)
            {
                return null;
            }
        }
    }
}
