/*
 * Builds shift schedules, validates attendance entries, produces shift reports and reads and
 * writes single ShiftTrans records, all through the shared command mCmd1, string builder sb, table
 * dt and database object objDB. GetRosterData is the main roster path: GetRosterDefination
 * supplies the roster's start date and starting week, FillShiftRosterTransList supplies the weekly
 * plan, getcountweekId gives the cycle length, and a day-by-day loop assigns a shift to each date.
 * The single-record methods share the instance fields mTransId, mEmpCode, mShiftId, mDt,
 * mSaturdayShiftId and mAltShiftDays. GetShiftTransSingleDetail fills those fields and
 * SaveShiftTransSingle writes them back, so a nonzero mTransId turns a save into an update.
 * Queries use OleDb positional "?" markers, so parameters must be added in the same order as the
 * markers; their names are not used for matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using TorriTix;
using WebConnection;
using System.Web.UI.WebControls;
using System.Web.UI;
using Microsoft.VisualBasic.CompilerServices;

namespace ValsaRel
{
    public partial class Shifts
    {
        #region Shift Sheet
        /// <summary>
        /// Expands a roster's repeating weekly plan into one row per calendar day from the roster
        /// start date up to pToDate, with columns Date, DayOfWeek (Monday 1 to Sunday 7),
        /// WeekNumber (calendar weeks counted from 1) and ShiftId. It returns an empty table and
        /// sets pErrMsg when the definition or plan is missing or any step throws. pErrMsg is not
        /// cleared here, so a non-empty value passed in skips plan loading and also yields an empty
        /// table.
        /// </summary>
        public System.Data.DataTable GetRosterData(System.DateTime pToDate, Int32 pRosterId, ref string pErrMsg)
        {
            System.Data.DataTable objTblResult = new System.Data.DataTable();
            System.Data.DataTable objDtRstDef = new System.Data.DataTable();
            System.Data.DataTable objDStemp = new System.Data.DataTable();
            Boolean IsContinue = true;
            System.Text.StringBuilder objSb = new System.Text.StringBuilder();
            ShiftRosterMast mRosterMast = null;
            try
            {
                // Only row 0 of the definition is used later, for RosterStDate and RWeekId;
                // ShiftId from this query is not read.
                objTblResult = GetRosterDefination(pRosterId);
                if (objTblResult.Rows.Count == 0)
                {
                    mRosterMast = new ShiftRosterMast(mProvider);
                    mRosterMast.CallfillRosterMaster(pRosterId);
                    pErrMsg = "Roster Implementation  Not found for Roster \"" + mRosterMast.RosterName + "\"";
                }

                // The plan is loaded only when no earlier step set an error, which also keeps
                // Rows[0] from being read on an empty definition.
                if (Convert.ToString(pErrMsg ?? "") == "")
                {
                    DateTime RosterStDate = Convert.ToDateTime(objTblResult.Rows[0][("RosterStDate")].ToString());
                    // DayOfWeek numbers Sunday as 0, but the plan stores Sunday as 7, hence the
                    // remap. A start on Sunday with RWeekId 2 asks for plan rows from week 2, day
                    // 7 onward.
                    objDtRstDef = FillShiftRosterTransList(pRosterId, Convert.ToInt32(objTblResult.Rows[0][("RWeekId")].ToString()), (Convert.ToInt32(RosterStDate.DayOfWeek) == 0 ? 7 : Convert.ToInt32(RosterStDate.DayOfWeek)));
                    if (objDtRstDef.Rows.Count == 0)
                    {
                        mRosterMast = new ShiftRosterMast(mProvider);
                        mRosterMast.CallfillRosterMaster(pRosterId);
                        pErrMsg = "Roster Plan Not Found for Roster \"" + mRosterMast.RosterName + "\".";
                    }
                }

                if (objDtRstDef.Rows.Count > 0)
                {
                    objDStemp.Columns.Add("Date", typeof(string));
                    objDStemp.Columns.Add("DayOfWeek", typeof(Int32));
                    objDStemp.Columns.Add("WeekNumber", typeof(Int32));
                    objDStemp.Columns.Add("ShiftId", typeof(Int32));

                    // WkNo numbers the output's calendar weeks, while RWeekId tracks the position
                    // in the roster's repeating cycle, starting from the definition's week.
                    Int32 WkNo = 1;
                    Int32 RWeekId = Convert.ToInt32(objTblResult.Rows[0][("RWeekId")].ToString());
                    // This is the highest RWeekId in the plan, which is the cycle length. If it is
                    // 0, RWeekId exceeds it on every pass and is reset to 1, so every day uses
                    // week 1.
                    Int32 countweeid = getcountweekId(pRosterId);
                    DateTime startdate = Convert.ToDateTime(objTblResult.Rows[0]["RosterStDate"]);

                    // Each pass adds the row for startdate before checking the end, so pToDate
                    // itself is included. If pToDate is on or before the start date, exactly one
                    // row (the start date) is produced.
                    while (IsContinue)
                    {
                        // Wraps the cycle. With a 2-week plan starting Saturday in week 2:
                        // Saturday and Sunday use week 2, Monday raises RWeekId to 3, and this
                        // check turns it back to 1 for Monday's row.
                        if (RWeekId > countweeid)
                        {
                            RWeekId = 1;
                        }
                        Int32 dayNumber = (Int32)startdate.DayOfWeek;
                        dayNumber = (dayNumber == 0 ? 7 : dayNumber);
                        // The lookup filters by week and day, so the seqOrder ordering of the plan
                        // table does not matter here. FirstOrDefault yields 0 when the plan has no
                        // entry for that week and day.
                        var ShiftId = objDtRstDef.AsEnumerable().Where(row => row.Field<int>("RWeekId") == RWeekId && row.Field<int>("RWeekDayNo") == dayNumber).Select(row => row.Field<int>("ShiftId")).FirstOrDefault();
                        objDStemp.Rows.Add(GlobalFunctions.FormatDate(startdate, 6), dayNumber, WkNo, ShiftId);

                        if (startdate >= pToDate)
                        {
                            IsContinue = false;
                            break;
                        }

                        startdate = startdate.AddDays(1);
                        // The week changes only on Monday, so a partial first week keeps the
                        // starting RWeekId and WkNo 1 until the first Monday.
                        if (startdate.DayOfWeek == DayOfWeek.Monday)
                        {
                            RWeekId = RWeekId + 1;
                            WkNo = WkNo + 1;
                        }
                    }
                }

                return objDStemp;
            }
            catch (Exception ex)
            {
                // The exception is kept in the ex field for callers. The table returned may
                // already hold the rows added before the failure.
                this.ex = ex;
                pErrMsg = "Some Internal Error occurred.";
                return objDStemp;
            }
        }
        /// <summary>
        /// Returns the highest RWeekId in ShiftRosterTrans for the roster, read from the first
        /// column of the reader. It returns 0 when there are no rows, when MAX yields NULL, or when
        /// anything throws.
        /// </summary>
        public Int32 getcountweekId(Int32 rostrid)
        {
            System.Data.Common.DbDataReader mDataReader = null;
            try
            {
                Int32 weekid = 0;
                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = "SELECT  max(RWeekId )  FROM ShiftRosterTrans where rosterid=?";

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@rosterid", OleDbType.Integer).Value = rostrid;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader != null)
                {
                    if (mDataReader.HasRows == true)
                    {
                        mDataReader.Read();
                        // Concatenating with "" turns DBNull into an empty string, and Val of an
                        // empty string is 0, so a roster with no plan rows gives 0 here rather
                        // than throwing.
                        weekid = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mDataReader[0] + ""));
                    }

                    mDataReader.Close();
                }
                return weekid;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                // The reader is closed on every exit path, including the exception path that
                // returns 0.
                if (mDataReader != null)
                {
                    if (mDataReader.IsClosed == false)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the distinct ShiftId, RosterStDate and RWeekId rows from ShiftRosterDef for one
        /// roster, with no date restriction. Errors are rethrown to the caller; GetRosterData
        /// catches them.
        /// </summary>
        public DataTable GetRosterDefination(Int32 pRosterId)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select distinct ShiftId,RosterStDate,RWeekId ");
                sb.Append(" From ShiftRosterDef  ");
                sb.Append(" where RosterId = ? ");

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@RosterId", OleDbType.Integer).Value = pRosterId;

                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Like GetRosterDefination, but limited to the definition rows whose RosterStDate is the
        /// latest one on or before pDt for this roster. With starts on two dates and pDt between
        /// them, only the earlier start's rows come back.
        /// </summary>
        public DataTable GetRosterDef(DateTime pDt, Int32 pRosterId, string mFitlerCond)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select distinct ShiftId,RosterStDate,RWeekId from  ");
                sb.Append(" ShiftRosterDef  ");
                // The subquery picks the latest start date not after pDt. If no start date
                // qualifies, MAX is NULL, the equality matches nothing, and the table is empty.
                sb.Append(" where RosterStDate = (select MAX(RosterStDate) from ShiftRosterDef where RosterStDate <= ? ");
                sb.Append(" and RosterId = ? ) ");
                sb.Append(" and RosterId = ? ");

                // mFitlerCond is appended after "RosterId = ?" as raw SQL, so it must begin with
                // its own connector, such as " and ...". It must add no further "?" markers,
                // because only three parameters are supplied.
                if (mFitlerCond != "")
                {
                    sb.Append(mFitlerCond);
                }

                mCmd1.Parameters.Clear();

                // The three values map to the three markers in text order: the date and RosterId
                // inside the subquery, then the outer RosterId. This is why RosterId is added
                // twice.
                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = pDt;
                mCmd1.Parameters.Add("@RosterId", OleDbType.Integer).Value = pRosterId;
                mCmd1.Parameters.Add("@RosterId2", OleDbType.Integer).Value = pRosterId;

                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the roster's plan rows, with shift codes, ordered to start from the given week
        /// and weekday and wrap around to the start of the cycle. Rows whose ShiftId has no Shifts
        /// row are dropped by the inner join.
        /// </summary>
        public DataTable FillShiftRosterTransList(Int32 mRosterId, Int32 pWeekId, Int32 pWeekDayNo)
        {
            sb = new StringBuilder();
            DataSet mDS = new DataSet();
            dt = new DataTable();
            try
            {


                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT ShiftRosterTransId, RosterId, RWeekId, RWeekDayNo, ShiftRosterTrans.ShiftId, ");
                sb.Append(" 0 as seqOrder, Shifts.ShiftCode ");
                sb.Append(" FROM ShiftRosterTrans ");
                sb.Append(" inner join Shifts on ShiftRosterTrans.ShiftId=Shifts.ShiftId ");
                // The first half takes positions at or after (pWeekId, pWeekDayNo) and tags them
                // seqOrder 0. For week 2, day 3, this is week 2 days 3 to 7 and all later weeks.
                sb.Append(" where RosterId = ?  and ( RWeekId > ? or ( RWeekId = ? and RWeekDayNo >= ? )) ");

                sb.Append(" Union All ");

                sb.Append(" SELECT ShiftRosterTransId, RosterId, RWeekId, RWeekDayNo,  ShiftRosterTrans.ShiftId, ");
                sb.Append(" 1 as seqOrder, Shifts.ShiftCode ");
                sb.Append(" FROM ShiftRosterTrans ");
                sb.Append(" inner join Shifts on ShiftRosterTrans.ShiftId=Shifts.ShiftId ");
                // The second half takes the positions before the starting point and tags them
                // seqOrder 1, so they sort after the first half. For week 2, day 3, this is all of
                // week 1 and week 2 days 1 and 2.
                sb.Append(" where RosterId = ?  and  (RWeekId < ? or ( RWeekId = ? and RWeekDayNo < ? )) ");

                sb.Append(" order by seqOrder, RWeekId, RWeekDayNo ");

                mCmd1.Parameters.Clear();

                // Eight values for eight markers, in text order: roster, week, week, day for the
                // first SELECT, then the same four for the second.
                mCmd1.Parameters.Add("@mRosterId1", OleDbType.Integer).Value = mRosterId;
                mCmd1.Parameters.Add("@pWeekId1", OleDbType.Integer).Value = pWeekId;
                mCmd1.Parameters.Add("@pWeekId2", OleDbType.Integer).Value = pWeekId;
                mCmd1.Parameters.Add("@pWeekDayNo1", OleDbType.Integer).Value = pWeekDayNo;
                mCmd1.Parameters.Add("@mRosterId2", OleDbType.Integer).Value = mRosterId;
                mCmd1.Parameters.Add("@pWeekId3", OleDbType.Integer).Value = pWeekId;
                mCmd1.Parameters.Add("@pWeekId4", OleDbType.Integer).Value = pWeekId;
                mCmd1.Parameters.Add("@pWeekDayNo2", OleDbType.Integer).Value = pWeekDayNo;

                mCmd1.CommandText = sb.ToString();

                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                dt = mDS.Tables[0];

                return dt;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion

        #region Attendance Sheet
        /// <summary>
        /// Returns true only when DailyAtten has no row for this employee on exactly this date. An
        /// existing row, or any exception, gives false, so a database error cannot be told apart
        /// from a duplicate.
        /// </summary>
        public bool ValidateDailyAttenEntry(Int32 pEmp_code, DateTime pDt)
        {
            System.Data.Common.DbDataReader mDataReader = null;
            try
            {
                bool flag = true;
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT srno, emp_code, Dt FROM DailyAtten ");
                sb.Append(" WHERE emp_code = ? AND Dt = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // The parameters are created first and given values by name afterwards, but they
                // are bound by the order of the Add calls: emp_code first, then Dt.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                mCmd1.Parameters["@emp_code"].Value = pEmp_code;
                mCmd1.Parameters["@Dt"].Value = pDt;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader.HasRows == true) flag = false;
                mDataReader.Close();
                return flag;
            }
            catch (Exception)
            {
                return false;
            }
            finally { if (mDataReader != null) if (mDataReader.IsClosed == false) mDataReader.Close(); }
        }
        #endregion
        #region Shift List
        /// <summary>
        /// Lists shifts with a fixed set of columns. SelectItems, when not empty, is appended after
        /// a comma as extra select columns. FilterCondition is appended after "Where 1 = 1", so it
        /// must start with " and".
        /// </summary>
        public DataTable GetShiftListData(string FilterCondition, string SelectItems)
        {

            sb = new StringBuilder();
            DataSet mDS = new DataSet();
            dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" select ShiftCode, nightshift, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs, ");
                sb.Append(" IsWeeklyOff, ShiftEmail, Remark, ForAutoShift  ");

                if (SelectItems != "")
                {
                    sb.Append(", " + SelectItems);
                }

                sb.Append(" from Shifts Where 1 = 1 ");

                if (FilterCondition != "")
                {
                    sb.Append(FilterCondition);
                }

                mCmd1.CommandText = sb.ToString();

                // No parameters are added here; the command's current parameter collection is
                // passed through as it stands.
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                dt = mDS.Tables[0];

                return dt;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Lists employees with their shift codes for each row in a date range. frmTbl "Attendance"
        /// reads DailyAtten; any other value reads ShiftTrans. The result is sorted by employee
        /// name and code. frmDt and ToDd are parsed by Convert.ToDateTime, and a string that does
        /// not parse throws and is rethrown.
        /// </summary>
        public System.Data.DataTable GetEmpWiseShiftReport(string FilterCondition, string frmDt, string ToDd, string frmTbl, Int32 Apr_emp_code, string CallFrm, string strEmpStatus)
        {

            sb = new StringBuilder();
            DataSet mDS = new DataSet();
            dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                if (frmTbl == "Attendance")
                {
                    sb.Append(" SELECT empinfo.emp_name, DailyAtten.emp_code, Shifts.ShiftCode,  ");
                    sb.Append(" empinfo.emp_t_code, Shifts.nightshift, Shifts.IsWeeklyOff ");
                    sb.Append(" FROM DailyAtten INNER JOIN ");
                    sb.Append(" empinfo ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN Shifts ON DailyAtten.ShiftId = ");
                    sb.Append(" Shifts.ShiftId Where 1 = 1 ");
                    sb.Append(" and DailyAtten.Dt >= ? and DailyAtten.Dt <= ? ");
                    // For "hod", rows are limited to employees for whom Apr_emp_code is an
                    // approver above level 1 under WorkModule_ID 10 in the workflow tables. Any
                    // other CallFrm value applies no approver filter.
                    if (CallFrm == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in (");

                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id "); 
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                        // Apr_emp_code is an Int32, so it is appended as its decimal text rather
                        // than bound as a parameter.
                        sb.Append(Apr_emp_code);
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }
                }
                else
                {
                    sb.Append(" SELECT empinfo.emp_name, ShiftTrans.emp_code, Shifts.ShiftCode, ");
                    sb.Append(" empinfo.emp_t_code, Shifts.nightshift, Shifts.IsWeeklyOff ");
                    sb.Append(" FROM ShiftTrans INNER JOIN ");
                    sb.Append(" empinfo ON ShiftTrans.emp_code = empinfo.emp_code INNER JOIN Shifts ON ShiftTrans.ShiftId = ");
                    sb.Append(" Shifts.ShiftId Where 1 = 1 ");
                    sb.Append(" and ShiftTrans.Dt >= ? and ShiftTrans.Dt <= ? ");
                    if (CallFrm == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in (");

                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                        sb.Append(Apr_emp_code);
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }
                }

                if (FilterCondition != "")
                {
                    sb.Append(FilterCondition);
                }

                mCmd1.Parameters.Clear();
                // The two date parameters must be added before SetEmployeeStatus runs, so that
                // anything it adds to mCmd1 follows them, matching the order of the markers in the
                // text.
                mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date).Value = Convert.ToDateTime(frmDt);
                mCmd1.Parameters.Add("@Dt1", System.Data.OleDb.OleDbType.Date).Value = Convert.ToDateTime(ToDd);

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // ORDER BY is appended last because FilterCondition and the employee-status text
                // are appended to the WHERE clause before it.
                sb.Append(" order by empinfo.emp_name, empinfo.emp_code ");

                mCmd1.CommandText = sb.ToString();

                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                dt = mDS.Tables[0];

                return dt;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }
        /// <summary>
        /// Counts employees per shift on one date, split by empinfo.sex. As in the other report,
        /// frmTbl picks DailyAtten or ShiftTrans and CallFrm "hod" limits rows to the approver's
        /// employees.
        /// </summary>
        public System.Data.DataTable GetShiftWiseCountReport(string FilterCondition, string ForDt, string frmTbl, Int32 Apr_emp_code, string CallFrm, string strEmpStatus)
        {
            sb = new StringBuilder();
            DataSet mDS = new DataSet();
            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                if (frmTbl == "Attendance")
                {
                    sb.Append(" SELECT Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, ");
                    // COUNT ignores NULLs, and a CASE with no ELSE yields NULL for non-matching
                    // rows, so each column counts only its own sex. total counts every joined row,
                    // including sex values other than M, F and O.
                    sb.Append(" Count(case when empinfo.sex = 'M' then 1 end) as male,  Count(case when ");
                    sb.Append(" empinfo.sex = 'F' then 1 end) as female,  Count(case when  empinfo.sex = 'O' then 1 end) as Other, COUNT(*) as total from DailyAtten INNER JOIN ");
                    sb.Append(" empinfo ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN Shifts ON DailyAtten.ShiftId = ");
                    sb.Append(" Shifts.ShiftId Where 1 = 1 ");
                    sb.Append(" and DailyAtten.Dt  = ?");
                    if (CallFrm == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in (");

                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                        sb.Append(Apr_emp_code);
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }
                }
                else
                {
                    sb.Append(" SELECT Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, ");
                    sb.Append(" Count(case when empinfo.sex = 'M' then 1 end) as male,  Count(case when ");
                    sb.Append(" empinfo.sex = 'F' then 1 end) as female,Count(case when  empinfo.sex = 'O' then 1 end) as Other, COUNT(*) as total from ShiftTrans INNER JOIN ");
                    sb.Append(" empinfo ON ShiftTrans.emp_code = empinfo.emp_code INNER JOIN Shifts ON ShiftTrans.ShiftId = ");
                    sb.Append(" Shifts.ShiftId Where 1 = 1 ");
                    sb.Append(" and ShiftTrans.Dt  = ?");
                    if (CallFrm == "hod")
                    {
                        sb.Append(" and empinfo.emp_code in (");

                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                        sb.Append(Apr_emp_code);
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }
                }
                mCmd1.Parameters.Clear();
                // The date is the first parameter because its marker comes before any that
                // FilterCondition or SetEmployeeStatus may add.
                mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date).Value = Convert.ToDateTime(ForDt);
                if (FilterCondition != "")
                {
                    sb.Append(FilterCondition);
                }

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Grouping uses the shift code with its in and out times, giving one row per shift
                // that has at least one employee on that date.
                sb.Append(" group by Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime ");

                mCmd1.CommandText = sb.ToString();

                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                dt = mDS.Tables[0];

                return dt;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion
        #region Single Shift List
        /// <summary>
        /// Writes the instance fields to ShiftTrans. When mTransId is 0 it inserts, after refusing
        /// a second row for the same employee and date; otherwise it updates the row with that
        /// TransId. It returns false with msg "Record already exists" or "Record not saved", and
        /// true otherwise.
        /// </summary>
        public bool SaveShiftTransSingle(ref string msg)
        {
            System.Data.Common.DbDataReader mDataReader = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                msg = string.Empty;

                if (mTransId == 0)
                {
                    sb.Append(" SELECT TransId FROM ShiftTrans ");
                    sb.Append(" WHERE emp_code = ? AND Dt = ? ");

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mDt;

                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    if (mDataReader != null)
                    {
                        if (mDataReader.HasRows == true)
                        {
                            mDataReader.Read();
                            // On a duplicate, mTransId is set to the existing row's id before
                            // returning false. A later save on the same object will therefore
                            // update that existing row instead of inserting.
                            mTransId = Convert.ToInt32(mDataReader["TransId"]);
                            msg = "Record already exists";
                        }
                        mDataReader.Close();
                    }
                    if (msg.Trim() != string.Empty)
                    {
                        return false;
                    }

                    sb.Clear();

                    sb.Append(" INSERT INTO ShiftTrans(emp_code, ShiftId, Dt, SaturdayShiftId, AltShiftDays, TransId) ");
                    sb.Append(" Values (?, ?, ?, ?, ?, ?) ");

                    // The new TransId is taken from GetMaxID on ShiftTrans.TransId and stays in
                    // mTransId after the insert, so a following save updates the same row.
                    mTransId = WebConnection.DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                }
                else
                {
                    // Updates every column, including Dt and emp_code, without the duplicate check
                    // done for inserts.
                    sb.Append(" UPDATE ShiftTrans SET emp_code = ?, ShiftId = ?, Dt = ?, SaturdayShiftId = ?, AltShiftDays = ? ");
                    sb.Append(" WHERE TransId = ? ");
                }
                mCmd1.CommandText = sb.ToString();

                // One parameter list serves both statements because TransId is the last marker in
                // each: the last VALUES slot of the INSERT and the WHERE clause of the UPDATE.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = mShiftId;
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mDt;
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = mSaturdayShiftId;
                mCmd1.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = mAltShiftDays;
                mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = mTransId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {
                msg = "Record not saved";
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (mDataReader.IsClosed == false)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }
        #endregion
        #region Shift Display Detail
        /// <summary>
        /// Loads one ShiftTrans row by id into the instance fields and the ShiftTransfer_ display
        /// strings, ready for SaveShiftTransSingle to update it. If no row matches, or an exception
        /// occurs, nothing is reported. Fields keep their earlier values, or hold whatever was
        /// assigned before the failure.
        /// </summary>
        public void GetShiftTransSingleDetail(Int32 pTransId)
        {
            System.Data.Common.DbDataReader mDataReader = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT ShiftTrans.TransId, ShiftTrans.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" ShiftTrans.ShiftId, Shifts.ShiftCode, ShiftTrans.Dt, ");
                sb.Append(" ShiftTrans.SaturdayShiftId, SatShift.ShiftCode SatShiftShiftCode, ");
                sb.Append(" ShiftTrans.UploadId, ShiftTrans.AltShiftDays, ShiftTrans.Emp_code_Alt, ");
                sb.Append(" Shifts.InTime, Shifts.OutTime, SatShift.InTime SatShiftInTime, SatShift.OutTime SatShiftOutTime ");
                sb.Append(" FROM ShiftTrans INNER JOIN empinfo ");
                sb.Append(" ON ShiftTrans.emp_code = empinfo.emp_code INNER JOIN Shifts ");
                // Shifts is joined a second time as SatShift for the Saturday shift. Because both
                // are inner joins, a row whose ShiftId or SaturdayShiftId has no Shifts row is not
                // found at all.
                sb.Append(" ON ShiftTrans.ShiftId = Shifts.ShiftId INNER JOIN Shifts SatShift ");
                sb.Append(" ON ShiftTrans.SaturdayShiftId = SatShift.ShiftId ");
                sb.Append(" WHERE ShiftTrans.TransId = ? ");


                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = pTransId;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader != null)
                {
                    if (mDataReader.HasRows == true)
                    {
                        mDataReader.Read();

                        // The display strings have the forms "name-code" and "InTime ~
                        // OutTime-ShiftId", with both times passed through FormatDate with format
                        // code 106.
                        ShiftTransfer_EmployeeName = Convert.ToString(mDataReader["emp_name"]).Trim() + "-" + Convert.ToString(mDataReader["emp_code"]).Trim();
                        ShiftTransfer_NormalShift = GlobalFunctions.FormatDate(Convert.ToString(mDataReader["InTime"]), 106) + " ~ " + GlobalFunctions.FormatDate(Convert.ToString(mDataReader["OutTime"]), 106) + "-" + Convert.ToString(mDataReader["ShiftId"]).Trim();
                        ShiftTransfer_AlternateShift = GlobalFunctions.FormatDate(Convert.ToString(mDataReader["SatShiftInTime"]), 106) + " ~ " + GlobalFunctions.FormatDate(Convert.ToString(mDataReader["SatShiftOutTime"]), 106) + "-" + Convert.ToString(mDataReader["SaturdayShiftId"]).Trim();

                        // mTransId is set last; after a successful load it is nonzero, which
                        // switches SaveShiftTransSingle to its update branch.
                        mEmpCode = Convert.ToInt32(mDataReader["emp_code"]);
                        mShiftId = Convert.ToInt32(mDataReader["ShiftId"]);
                        mDt = Convert.ToDateTime(mDataReader["Dt"]);
                        mSaturdayShiftId = Convert.ToInt32(mDataReader["SaturdayShiftId"]);
                        mAltShiftDays = Convert.ToString(mDataReader["AltShiftDays"]);
                        mTransId = Convert.ToInt32(mDataReader["TransId"]);
                    }
                    mDataReader.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (mDataReader != null)
                    if (mDataReader.IsClosed == false)
                        mDataReader.Close();
            }
        }
        #endregion

        #region Display Shift List
        /// <summary>
        /// Configures the given SqlDataSource to list ShiftTrans rows with employee, both shift
        /// codes and the matching DailyAtten daylock, newest date first. The date filters apply
        /// only when both FromDt and ToDt are non-empty. Exceptions are swallowed, which can leave
        /// the data source partly configured.
        /// </summary>
        public void GetShiftTransSingleList(ref System.Web.UI.WebControls.SqlDataSource pSqlDataSource, string pFilterCond, string FromDt, string ToDt, string strEmpStatus = "")
        {

            try
            {

                sb = new System.Text.StringBuilder();
                pSqlDataSource.SelectParameters.Clear();

                sb.Append(" SELECT distinct ShiftTrans.TransId, ShiftTrans.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" ShiftTrans.ShiftId, Shifts.ShiftCode, ShiftTrans.Dt, ");
                sb.Append(" ShiftTrans.SaturdayShiftId, SatShift.ShiftCode SatShiftShiftCode, ");
                sb.Append(" ShiftTrans.UploadId, ShiftTrans.AltShiftDays, ShiftTrans.Emp_code_Alt ");
                sb.Append(" ,DailyAtten.daylock ");
                sb.Append(" FROM ShiftTrans INNER JOIN empinfo ");
                sb.Append(" ON ShiftTrans.emp_code = empinfo.emp_code INNER JOIN Shifts ");
                sb.Append(" ON ShiftTrans.ShiftId = Shifts.ShiftId INNER JOIN Shifts SatShift ");
                sb.Append(" ON ShiftTrans.SaturdayShiftId = SatShift.ShiftId ");
                // The LEFT JOIN keeps shift rows that have no attendance row; daylock is then
                // NULL.
                sb.Append(" left join DailyAtten ON DailyAtten.emp_code = empinfo.emp_code  And ShiftTrans.Dt = DailyAtten.Dt ");
                if (FromDt != "" && ToDt != "")
                {
                    // These bounds are in the join condition, not in WHERE, so they limit which
                    // attendance rows attach without dropping shift rows. The "is null" branch
                    // keeps unmatched rows in the join.
                    sb.Append(" And (DailyAtten.Dt >=? and DailyAtten.Dt <=? OR DailyAtten.Dt is null) ");
                }
                sb.Append(" WHERE 1=1 ");
                if (FromDt != "" && ToDt != "")
                {
                    sb.Append(" AND ShiftTrans.Dt>=? AND ShiftTrans.Dt<=?");
                }

                // pFilterCond is appended unconditionally after "WHERE 1=1", so it must be empty
                // or start with " AND".
                sb.Append(pFilterCond);
                // This call, with last argument "", runs while the SQL text is still being built.
                // The second call, with "1", runs after the date parameters are added, so anything
                // it adds comes after the four dates.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref pSqlDataSource, ref sb, strEmpStatus, "empinfo", "");

                sb.Append(" ORDER BY ShiftTrans.Dt DESC ");

                // Four values for the four markers in text order: the two join bounds, then the
                // two WHERE bounds.
                if (FromDt != "" && ToDt != "")
                {
                    pSqlDataSource.SelectParameters.Add("@FromDt", System.TypeCode.DateTime, FromDt);
                    pSqlDataSource.SelectParameters.Add("@ToDt", System.TypeCode.DateTime, ToDt);
                    pSqlDataSource.SelectParameters.Add("@Dt1", System.TypeCode.DateTime, FromDt);
                    pSqlDataSource.SelectParameters.Add("@Dt2", System.TypeCode.DateTime, ToDt);
                }
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref pSqlDataSource, ref sb, strEmpStatus, "empinfo", "1");
                pSqlDataSource.SelectCommand = sb.ToString();
                pSqlDataSource.ProviderName = objDB.ProviderName;
                pSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref pSqlDataSource);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region [Shifts_RBR]

        /// <summary>
        /// Deletes the ShiftTrans row with the given TransId. It returns true once the command
        /// runs, because the affected-row count is not checked. Any exception gives false with
        /// pErrMsg "Record not deleted".
        /// </summary>
        public bool DeleteShiftTransSingle(Int32 pTransId, ref string pErrMsg)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                pErrMsg = string.Empty;

                sb = new System.Text.StringBuilder();

                sb.Append(" DELETE FROM ShiftTrans WHERE TransId = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransId", OleDbType.Integer).Value = pTransId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {
                pErrMsg = "Record not deleted";
                return false;
            }
        }

        #endregion [Shifts_RBR]
    }
}
