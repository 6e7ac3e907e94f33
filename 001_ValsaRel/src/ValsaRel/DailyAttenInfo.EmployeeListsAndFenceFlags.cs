/*
 * Builds and runs SQL through the shared command mCmd1, the shared StringBuilder sb and the objDB
 * helper to serve attendance, leave, late-mark, early-going and geofence screens and utilities.
 * Most methods rebuild sb from scratch, reset mCmd1 through BraneBex.GetCommand, then bind values
 * to positional "?" placeholders, so parameters must be added in the same order as their
 * placeholders appear in the text. SQL that differs by platform is chosen by switching on
 * BraneBex.GDatabaseType. Fence flags are written in the background through UpdateFenceFlag, and
 * GetFenceFlagDetails reads only rows whose flag is still null. Failures are caught, and the
 * method returns null, false, 0 or a partly built result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WebConnection;
using TorriTix;
using PelriZa.Interface;
using System.Data.SqlClient;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        #region Functions

        /// <summary>
        /// Returns a DataSet with two tables. "ApprovedApp" holds leave days already posted in
        /// DailyAtten within the range. "InProcessApp" holds leaveTrans applications with status
        /// 'I' that overlap the range. On any error the result is null rather than a partial set.
        /// </summary>
        public DataSet getR12Data(DateTime fromDate, DateTime toDate)
        {
            // The posted-day list uses 'CO-' and adds 'OD' and 'WO'. The application list uses
            // 'CO' and includes the empty string, so applications with a blank AppType also match.
            string strLeaveTypes = " ('PL', 'CL', 'SL', 'OL', 'CO-', 'L1', 'L2', 'L3', 'L4', 'L5', 'OD', 'WO') ";
            string strLeaveAppTypes = " ('', 'PL', 'CL', 'SL', 'OL', 'CO', 'L1', 'L2', 'L3', 'L4', 'L5') ";
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataTable dt1 = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Clear();
                // The two halves of a DailyAtten day are read as two SELECTs, first-half columns
                // tagged dtype 'F' and second-half columns tagged 'S'. They are wrapped in an
                // outer SELECT so that ORDER BY sorts the combined rows. UNION also drops rows
                // that come out identical.
                sb.Append(" Select * from ( ");
                sb.Append(" Select dt,UDATYPE1 as UdaType,'F' as dtype,empinfo.dept,empinfo.Emp_Name,DesigMaster.DesigName,DailyAtten.portion,DailyAtten.Remarks,empinfo.emp_code ");
                sb.Append(" from DailyAtten inner join empinfo ");
                sb.Append(" ON empinfo.emp_code = DailyAtten.emp_code LEFT JOIN DesigMaster  ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" where dt >=? and dt <= ? and ");
                sb.Append(" DaType1 in " + strLeaveTypes);
                // This call is made once for each UNION branch while the text is built, and later
                // matched by the two calls that carry the extra "1" argument.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");
                sb.Append(" Union ");
                sb.Append(" Select dt,UDATYPE2 as UdaType,'S' as dtype ,empinfo.dept,empinfo.Emp_Name,DesigMaster.DesigName,DailyAtten.portion,DailyAtten.Remarks,empinfo.emp_code ");
                sb.Append(" from DailyAtten inner join empinfo ");
                sb.Append(" ON empinfo.emp_code = DailyAtten.emp_code LEFT JOIN DesigMaster  ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" where dt >=? and dt <= ? and ");
                sb.Append(" DaType2 in " + strLeaveTypes);
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");
                sb.Append(" )T ORDER BY dt, emp_code, UdaType ");
                // OleDb binds by position, so the four values follow placeholder order: from and
                // to for the first-half branch, then from and to again for the second-half branch.
                // The names only label them.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@fromDate2", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate2", OleDbType.DBDate);
                mCmd1.Parameters["@fromDate1"].Value = fromDate;
                mCmd1.Parameters["@toDate1"].Value = toDate;
                mCmd1.Parameters["@fromDate2"].Value = fromDate;
                mCmd1.Parameters["@toDate2"].Value = toDate;
                // Called twice, once for each of the two text-side calls made while building the
                // UNION, after the date parameters are in place.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "ApprovedApp";
                sb.Clear();
                sb.Append(" Select FromDate, ToDate, UserAppType as UdaType, empinfo.dept, empinfo.Emp_Name, DesigMaster.DesigName, ");
                sb.Append(" type1, halftype1, type2, halftype2, leaveTrans.Remarks, empinfo.emp_code   ");
                sb.Append(" from leaveTrans inner join empinfo  ");
                sb.Append(" ON empinfo.emp_code = leaveTrans.emp_code LEFT JOIN DesigMaster  ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                // Matches an application whose start or end falls inside the range. With a range
                // of 10 to 20, an application from 5 to 12 is caught by the ToDate test and one
                // from 18 to 25 by the FromDate test.
                sb.Append(" where ((FromDate >=? and FromDate <= ?) or (ToDate >=? and ToDate <= ?)) and ");
                sb.Append(" ( ( Leavetype = '---' and  AppType in " + strLeaveAppTypes + " ) ");
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" OR (Leavetype = 'O' and AppType = '' ) ) ");
                        break;
                    // Oracle stores an empty string as NULL, so the "other" leave type is tested
                    // with Is Null there instead of comparing to ''.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" OR (Leavetype = 'O' and AppType Is Null) ) ");
                        break;
                }
                // Only top-level applications (no reference transaction) that are still in process
                // ('I') are listed.
                sb.Append(" and leaveTrans.Reftransno is null and leaveTrans.appstatus='I'  ");
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");
                sb.Append(" ORDER BY FromDate, empinfo.emp_code, UdaType ");
                // The same four positional values are reused for the four placeholders in the
                // overlap test: from, to, from, to.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@fromDate2", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate2", OleDbType.DBDate);
                mCmd1.Parameters["@fromDate1"].Value = fromDate;
                mCmd1.Parameters["@toDate1"].Value = toDate;
                mCmd1.Parameters["@fromDate2"].Value = fromDate;
                mCmd1.Parameters["@toDate2"].Value = toDate;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                dt1 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt1.TableName = "InProcessApp";
                ds.Tables.Add(dt);
                ds.Tables.Add(dt1);
                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
            }
            return ds;
        }


        /// <summary>
        /// Lists active employees' leave applications, either in process ('I') or approved ('A'),
        /// that start strictly after TodaysDate. A leave starting on TodaysDate itself is excluded.
        /// Returns null on error.
        /// </summary>
        public DataSet GetEmpLeaveDetailsForFutureDaysForUtility(DateTime TodaysDate, string strfilterCondition = "")
        {
            try
            {
                DataSet ds = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT empinfo.emp_name,empinfo.br_code,divisionmaster.divisionName, ");
                sb.Append(" leavetrans.fromdate, leavetrans.todate, leavetrans.leaveType, leavetrans.UserAppType AS AppType ,leavetrans.AppStatus ");
                sb.Append(" ,leavetrans.AppDay ,empinfo.emp_t_code, empinfo.gr_code, DesigMaster.DesigName, ");
                sb.Append(" EmpUnit.UnitName, empinfo.dept, EmpCategory.categoryname ");
                sb.Append(" FROM leavetrans INNER JOIN empinfo ");
                sb.Append(" ON leavetrans.emp_code=empinfo.emp_code Left JOIN divisionmaster ");
                sb.Append(" ON divisionmaster.divisionid=empinfo.divisionid ");
                sb.Append(" left join empgrade ON empinfo.gr_code = empgrade.grade ");
                sb.Append(" left join EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" left join empdept ON empinfo.DeptId = empdept.DeptId ");
                sb.Append(" left join DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" left join EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" WHERE empinfo.empstatus='A' ");
                sb.Append(" and (leavetrans.AppStatus='I' or leavetrans.AppStatus='A') AND LeaveTrans.RefTransNo IS NULL ");
                sb.Append(" and leavetrans.fromdate>? ");
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo");
                // strfilterCondition is raw SQL placed after the WHERE conditions. It must begin
                // with its own AND, and it must add no "?" placeholders, since only one date value
                // is bound.
                sb.Append(strfilterCondition);
                sb.Append(" order by emp_name ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters["@FromDate"].Value = TodaysDate;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {

                return null;
            }
        }

        /// <summary>
        /// Counts distinct employees with an in swipe ('I' or 'Z') on pSwipeDt, grouped by a
        /// caller-chosen column. Returns null on any error, including a malformed pGroupBy.
        /// </summary>
        public DataSet DailySummaryWithoutOutSwipe(DateTime pSwipeDt, string pGroupBy, string pFilter, string strEmpStatus, int Apr_emp_code, string CallFrm)
        {
            DataSet mdataset;
            try
            {
                mdataset = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                // pGroupBy is four '$'-separated parts: the join table, the grouping expression,
                // and the two join columns. For example
                // "EmpUnit$EmpUnit.UnitName$EmpInfo.UnitID$EmpUnit.UnitID" gives "SELECT
                // EmpUnit.UnitName GroupBy ... INNER JOIN EmpUnit ON EmpInfo.UnitID =
                // EmpUnit.UnitID ... GROUP BY EmpUnit.UnitName". Fewer than four parts throw on
                // indexing, which the catch turns into null.
                string[] strGroupBy = pGroupBy.Split('$');
                sb = new StringBuilder();
                sb.Append(" SELECT ");
                sb.Append(strGroupBy[1]);
                sb.Append(" GroupBy , ");
                sb.Append(" Count(distinct Attendence.Emp_code) EmpCount ");
                sb.Append(" FROM Attendence INNER JOIN EmpInfo ");
                sb.Append(" ON EmpInfo.Emp_Code=Attendence.Emp_code ");
                sb.Append(" INNER JOIN ");
                sb.Append(strGroupBy[0]);
                sb.Append(" ON  ");
                sb.Append(strGroupBy[2]);
                sb.Append(" = ");
                sb.Append(strGroupBy[3]);
                sb.Append(" WHERE ( In_out='I' OR In_out='Z') AND Swipedt = ? ");
                sb.Append(pFilter);

                // For the "hod" caller, rows are limited to employees for whom Apr_emp_code
                // approves at a workflow level above 1 in workflow module 4. The code is written
                // into the text as a literal, not bound as a parameter.
                if (CallFrm == "hod")
                {
                    sb.Append(" and empinfo.emp_code in (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID =");
                    sb.Append(4);
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(Apr_emp_code);
                    sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }

                mCmd1.Parameters.Clear();
                // This is the only bound value, matching the single "?" on Swipedt. Any status
                // filter is added by the next call, before the GROUP BY is appended.
                mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = pSwipeDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" GROUP BY ");
                sb.Append(strGroupBy[1]);
                mCmd1.CommandText = sb.ToString();
                mdataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mdataset;
            }
            catch (Exception ex)
            {
                mdataset = null;
            }
            return null;
        }

        /// <summary>
        /// Sets Daylock to 1 on unlocked DailyAtten rows in the date range that also pass pFilter
        /// and the checker filter. Returns the affected row count, so rows already locked are not
        /// counted. A rerun over the same range returns 0, and an error also returns 0 with the
        /// exception kept in ex.
        /// </summary>
        public int LockDailyAttenData(DateTime pFromDate, DateTime pToDate, string pFilter)
        {
            sb = new StringBuilder();
            try
            {
                int mCnt = 0;
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" UPDATE ");
                // Each platform needs its own form of a joined UPDATE. SQL Server uses "UPDATE
                // DailyAtten SET ... FROM DailyAtten INNER JOIN ...". Oracle updates an inline
                // view, "UPDATE (SELECT Daylock FROM ... WHERE ...) SET Daylock = 1". MySQL uses
                // "UPDATE DailyAtten INNER JOIN ... SET ... WHERE". The three switches place each
                // fragment around the shared join and WHERE text.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" DailyAtten SET Daylock = 1 FROM ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" (SELECT Daylock FROM ");
                        break;
                }
                sb.Append(" DailyAtten INNER JOIN empinfo on empinfo.emp_code = DailyAtten.emp_code ");
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SET Daylock = 1 ");
                        break;
                }
                sb.Append(" WHERE Daylock = 0 AND DailyAtten.Dt >= ? AND DailyAtten.Dt <= ?  ");
                sb.Append(pFilter);
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    // Closes the Oracle inline view opened before the join and applies the SET
                    // after it, so the filters above fall inside the view.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" ) SET Daylock = 1 ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The two date values bind to the two Dt placeholders in order. pFilter and the
                // checker filter are expected to add none.
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@ToDt", OleDbType.Date).Value = pToDate;
                mCnt = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return mCnt;
            }
            catch (Exception exc)
            {
                ex = exc;
                return 0;
            }
        }

        /// <summary>
        /// Lists employees marked late (LateMark above zero) on pDt, with their shift start and
        /// actual in time, ordered by name. A pShiftId of 0 means all shifts. Returns null on
        /// error.
        /// </summary>
        public DataSet EmpListWithLateMark(DateTime pDt, int pShiftId, string pFilter)
        {
            DataSet mEmpListWithLateMark;
            try
            {
                mEmpListWithLateMark = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.ShiftInTime,DailyAtten.InTime ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code ");
                sb.Append(" WHERE DailyAtten.LateMark > 0 And DailyAtten.Dt=? ");
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate).Value = pDt;
                // The ShiftID placeholder and its parameter are added together, so positional
                // binding stays aligned whether or not the filter is used.
                if (pShiftId != 0)
                {
                    sb.Append(" And DailyAtten.ShiftID = ? ");
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer).Value = pShiftId;
                }
                sb.Append(pFilter);
                sb.Append(" ORDER BY EmpInfo.Emp_Name ");
                mCmd1.CommandText = sb.ToString();
                mEmpListWithLateMark = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mEmpListWithLateMark;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same shape as EmpListWithLateMark but selects rows with EarlyHrs above zero and returns
        /// shift end and actual out time. A pShiftId of 0 again means all shifts.
        /// </summary>
        public DataSet EmpListWithEarlyGoing(DateTime pDt, int pShiftId, string pFilter)
        {
            DataSet mEmpListWithEarlyGoing;
            try
            {
                mEmpListWithEarlyGoing = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.ShiftOutTime,DailyAtten.OutTime ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code ");
                sb.Append(" WHERE DailyAtten.EarlyHrs > 0 And DailyAtten.Dt=? ");
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate).Value = pDt;
                if (pShiftId != 0)
                {
                    sb.Append(" And DailyAtten.ShiftID = ? ");
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer).Value = pShiftId;
                }
                sb.Append(pFilter);
                sb.Append(" ORDER BY EmpInfo.Emp_Name ");
                mCmd1.CommandText = sb.ToString();
                mEmpListWithEarlyGoing = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mEmpListWithEarlyGoing;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists employees on leave for either half of pDt, with the first-half type from the first
        /// SELECT and the second-half type from the second. The code list here includes 'LWP'.
        /// UNION removes a row only when both halves give the same type and remarks.
        /// </summary>
        public DataSet EmpListOnLeave(DateTime pDt, string pFilter)
        {

            DataSet mEmpListOnLeave;
            try
            {
                mEmpListOnLeave = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.Dt,DailyAtten.UDAType1, DailyAtten.Remarks ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten  ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code  ");
                sb.Append(" WHERE DAType1 IN ('PL','CL','SL','OL','CO-', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP')  ");
                sb.Append(" AND DailyAtten.Dt=? ");
                // pFilter is appended to both branches, so it must be valid in each SELECT and
                // must not add placeholders, since only two date values are bound.
                sb.Append(pFilter);
                sb.Append(" Union ");
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.Dt,DailyAtten.UDAType2, DailyAtten.Remarks ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten  ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code ");
                sb.Append(" WHERE DAType2 IN ('PL','CL','SL','OL','CO-', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP') ");
                sb.Append(" AND DailyAtten.Dt=? ");
                sb.Append(pFilter);
                sb.Append(" ORDER BY Emp_Name ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Dt1", OleDbType.DBDate).Value = pDt;
                mCmd1.Parameters.Add("@Dt2", OleDbType.DBDate).Value = pDt;
                mEmpListOnLeave = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mEmpListOnLeave;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Range form of EmpListOnLeave covering pFromDt to pToDt inclusive, without remarks. Its
        /// rows are ordered by date, then name.
        /// </summary>
        public DataSet EmpListOnLeave(DateTime pFromDt, DateTime pToDt, string pFilter)
        {

            DataSet mEmpListOnLeave;
            try
            {
                mEmpListOnLeave = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.Dt,DailyAtten.UDAType1 ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten  ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code  ");
                sb.Append(" WHERE DAType1 IN ('PL','CL','SL','OL','CO-', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP')  ");
                sb.Append(" AND DailyAtten.Dt >=? AND DailyAtten.Dt <=? ");
                sb.Append(pFilter);
                sb.Append(" Union ");
                sb.Append(" Select EmpInfo.Emp_T_Code, EmpInfo.Emp_Name,EmpInfo.Dept,DailyAtten.Dt,DailyAtten.UDAType2 ");
                sb.Append(" FROM EmpInfo INNER JOIN DailyAtten  ");
                sb.Append(" ON EmpInfo.Emp_Code=DailyAtten.Emp_Code ");
                sb.Append(" WHERE DAType2 IN ('PL','CL','SL','OL','CO-', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP') ");
                sb.Append(" AND DailyAtten.Dt >=? AND DailyAtten.Dt <=? ");
                sb.Append(pFilter);
                sb.Append(" ORDER BY Dt,Emp_Name ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Four positional values: from and to for the first-half branch, then from and to
                // for the second-half branch.
                mCmd1.Parameters.Add("@DtFrom1", OleDbType.DBDate).Value = pFromDt;
                mCmd1.Parameters.Add("@DtTo1", OleDbType.DBDate).Value = pToDt;
                mCmd1.Parameters.Add("@DtFrom2", OleDbType.DBDate).Value = pFromDt;
                mCmd1.Parameters.Add("@DtTo2", OleDbType.DBDate).Value = pToDt;
                mEmpListOnLeave = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mEmpListOnLeave;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the FenceIDs linked to a shift in FenceTrans, in ascending order. Each one can
        /// be passed to GetFenceAreaDetails.
        /// </summary>
        public DataSet GetShiftFenceDetails(int ShiftID)
        {
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" SELECT FenceID FROM FenceTrans WHERE ShiftId = ? ");
                sb.Append(" ORDER BY FenceID ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = ShiftID;
                ds = new DataSet();
                // If ExecDataSet throws, the catch returns the empty DataSet created just above,
                // not null.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                return ds;
            }
        }

        /// <summary>
        /// Reads the four corner points of one fence (north-east, north-west, south-east,
        /// south-west), each as an X and a Y value.
        /// </summary>
        public DataSet GetFenceAreaDetails(int FenceID)
        {
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" SELECT NEX,NEY,NWX,NWY,SEX,SEY,SWX,SWY FROM FenceMaster WHERE FenceID = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameter name does not matter here, because OleDb binds by position to the
                // single "?".
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = FenceID;
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                return ds;
            }
        }

        #region Locations Util GPS


        /// <summary>
        /// Raised with -1 from StartUpdateFenceFlagProcess when starting the background update
        /// fails.
        /// </summary>
        public event UtilityProgress UtilityProgressChanged;


        /// <summary>
        /// Starts UpdateFenceFlag on a thread-pool thread through the delegate's BeginInvoke and
        /// returns at once. The bool reflects only whether errorMsg was already blank at that
        /// moment, not how the update itself ends, because no EndInvoke or callback is used.
        /// </summary>
        public bool StartUpdateFenceFlagProcess(byte FenceFlag, int TransID)
        {
            try
            {
                UpdateFenceFlagInvoker objUpdateProcess = new UpdateFenceFlagInvoker(UpdateFenceFlag);
                objUpdateProcess.BeginInvoke(FenceFlag, TransID, null, null);
                if (Convert.ToString(errorMsg ?? "").Trim() == string.Empty)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = "Failed to Process Swipe based utility.";
                UtilityProgressChanged(this, -1);
                return false;
            }
        }

        /// <summary>
        /// Writes one fence flag into LocationStatusList for TransID. Because any byte value is
        /// non-null, the row stops matching GetFenceFlagDetails' "FenceFlag IS NULL" test. It uses
        /// its own command and StringBuilder instead of the shared mCmd1 and sb, so a background
        /// run does not rebuild those fields while other methods use them. Errors are stored in ex
        /// and reported as false.
        /// </summary>
        public bool UpdateFenceFlag(byte FenceFlag, int TransID)
        {
            try
            {
                StringBuilder sbFence = new StringBuilder();
                OleDbCommand cmdFence = new OleDbCommand();
                sbFence.Append(" Update LocationStatusList Set FenceFlag = ? Where TransId = ? ");
                cmdFence.CommandText = sbFence.ToString();
                cmdFence.Parameters.Clear();
                cmdFence.Parameters.Add("@FenceFlag", OleDbType.TinyInt).Value = FenceFlag;
                cmdFence.Parameters.Add("@TransId", OleDbType.Integer).Value = TransID;
                objDB.ExecNonQuery(cmdFence.CommandText, cmdFence.Parameters);
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                return false;
            }
        }

        /// <summary>
        /// Fetches at most 10000 location rows that have a serial number but no fence flag yet.
        /// Once rows are flagged through UpdateFenceFlag they drop out, so repeated calls move
        /// through the backlog. Each platform gets its own row-limit syntax: ROWNUM, TOP or LIMIT.
        /// </summary>
        public DataSet GetFenceFlagDetails()
        {
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT TransID,Emp_code,EntryDt,SrNO,LatiCoords,LangCoords FROM LocationStatusList WHERE SrNo IS NOT NULL AND FenceFlag IS NULL AND ROWNUM <= 10000  ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT Top 10000 TransID,Emp_code,EntryDt,SrNO,LatiCoords,LangCoords FROM LocationStatusList WHERE SrNo IS NOT NULL AND FenceFlag IS NULL ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT TransID,Emp_code,EntryDt,SrNO,LatiCoords,LangCoords FROM LocationStatusList WHERE SrNo IS NOT NULL AND FenceFlag IS NULL LIMIT 10000 ");
                        break;
                }
                // For a database type not listed above the text stays empty, and the resulting
                // failure returns the empty DataSet created before execution.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception exc)
            {
                return ds;
            }
        }

        /// <summary>
        /// Returns the latitude and longitude entries for one employee on one entry date. A blank
        /// srno returns every point for that date, and a numeric srno returns just that one.
        /// </summary>
        public DataSet GetEmpXYaxisDetail(int empcode, string date, string srno = "")
        {
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" SELECT LocationStatusList.LatiCoords,  LocationStatusList.LangCoords ");
                sb.Append(" FROM LocationStatusList ");
                sb.Append(" WHERE Emp_code = ? and EntryDt = ? ");
                if (srno != "")
                {
                    sb.Append(" and srno=?");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empcode;
                // The date arrives as a string and is handed to a Date parameter, so its
                // conversion is left to the provider.
                mCmd1.Parameters.Add("@date", OleDbType.Date).Value = date;
                if (srno != "")
                {
                    // A non-numeric srno throws here, before ds is created, so the catch returns
                    // null.
                    mCmd1.Parameters.Add("@srno", OleDbType.Integer).Value = Convert.ToInt32(srno);
                }
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                return ds;
            }
        }
        #endregion
        #region Addied on 06-08-2024
        /// <summary>
        /// Points a SqlDataSource at FenceMaster. A mobile caller gets every fence plus its
        /// emp_code and ReqStatus. Other callers get only fences with ReqStatus 2. "WHERE 1=1" lets
        /// the optional condition always start with AND.
        /// </summary>
        public void getFenceMasteDetails(ref SqlDataSource SqlDataSource1, bool CallFromMobile = false)
        {
            sb = new StringBuilder();
            sb.Append(" Select FenceID,FenceName,NEX,NEY,NWX,NWY,SEX,SEY,SWX,SWY ");
            if (CallFromMobile)
            {
                sb.Append(" ,emp_code,ReqStatus ");
            }
            sb.Append(" From FenceMaster ");
            sb.Append(" WHERE 1=1 ");
            if (!CallFromMobile)
            {
                sb.Append(" AND ReqStatus = 2 ");
            }
            sb.Append(" ORDER BY FenceName ");
            // No select parameters are used, since the query has no placeholders and any left over
            // from earlier binding are cleared.
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }


        /// <summary>
        /// Inserts a new fence when fenceID is 0, otherwise updates the existing one, taking every
        /// value from the class's fence fields. Both statements have 13 placeholders in the same
        /// order with FenceID last, so one parameter list serves both. After an insert, fenceID
        /// holds the new id, so calling again updates that row. Returns false on any error.
        /// </summary>
        public bool SaveFenceMaster()
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                if (fenceID == 0)
                {
                    sb.Append(" INSERT INTO FenceMaster (FenceName,NEX,NEY,NWX,NWY,SEX,SEY,SWX,SWY,emp_code,createdOn,ReqStatus,FenceID) ");
                    sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                    // The new id comes from DbCommon.GetMaxID and is bound as the last insert
                    // value.
                    fenceID = DbCommon.GetMaxID("FenceMaster", "FenceID", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE FenceMaster SET FenceName=?, NEX=?, NEY=?, NWX=?, NWY=?, SEX=?, SEY=?, SWX=?, SWY=? ");
                    sb.Append(" ,emp_code = ?,createdOn = ?,ReqStatus = ? ");
                    sb.Append(" WHERE FenceID = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FenceName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NEX", OleDbType.Double);
                mCmd1.Parameters.Add("@NEY", OleDbType.Double);
                mCmd1.Parameters.Add("@NWX", OleDbType.Double);
                mCmd1.Parameters.Add("@NWY", OleDbType.Double);
                mCmd1.Parameters.Add("@SEX", OleDbType.Double);
                mCmd1.Parameters.Add("@SEY", OleDbType.Double);
                mCmd1.Parameters.Add("@SWX", OleDbType.Double);
                mCmd1.Parameters.Add("@SWY", OleDbType.Double);
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@CreatedOn", OleDbType.Date);
                mCmd1.Parameters.Add("@ReqStat", OleDbType.Integer);
                mCmd1.Parameters.Add("@FenceID", OleDbType.Integer);

                mCmd1.Parameters["@FenceName"].Value = fenceName;
                mCmd1.Parameters["@NEX"].Value = NEX;
                mCmd1.Parameters["@NEY"].Value = NEY;
                mCmd1.Parameters["@NWX"].Value = NWX;
                mCmd1.Parameters["@NWY"].Value = NWY;
                mCmd1.Parameters["@SEX"].Value = SEX;
                mCmd1.Parameters["@SEY"].Value = SEY;
                mCmd1.Parameters["@SWX"].Value = SWX;
                mCmd1.Parameters["@SWY"].Value = SWY;
                mCmd1.Parameters["@empCode"].Value = emp_code;
                mCmd1.Parameters["@CreatedOn"].Value = FenceCreatedDate;
                mCmd1.Parameters["@ReqStat"].Value = FenceReqStatus;
                mCmd1.Parameters["@FenceID"].Value = fenceID;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion
        #endregion
    }
}
