/*
 * Builds and runs SQL for the time-sheet master screens and reports, filling DataSets, DataTables
 * or ASP.NET SqlDataSource controls, and unlocks approved time sheets. Each instance method
 * prepares the shared command mCmd1 through BraneBex.GetCommand, builds the statement in the
 * shared builder sb, then passes the text and parameters to objDB. Filters use OLE DB positional
 * "?" markers, so parameters must be added in the same order as their markers appear in the text.
 * Caller-built filter strings are appended verbatim and must begin with AND. UnLockTimeSheet is
 * the only writer: it resets the master row inside a transaction with the workflow-log delete,
 * then sends notifications.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PelriZa;
using WebConnection;
using System.Data.Common;
using System.Linq;
namespace ValsaRel
{
    public partial class TimeSheet
    {
        //******************** TIMESHEET RELATED METHODS *************
        #region " TIMESHEET RELATED METHODS "

        #region " GetHRSql_TimeSheet "
        public DataSet GetHRSql_TimeSheet(bool isHR, string HRFilterCond, string appFromDate, string appToDate,
                                            string ApproveFromDate, string ApproveToDate, string AppStatus)
        {
            try
            {
                // Returns time sheets already submitted (SubmitToHOD1 = 1) with employee and
                // sheet-definition columns, joining the three tables through the WHERE clause
                // rather than JOIN syntax.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet ds = new DataSet();

                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, FromDt, ToDt, SheetDesc, ");
                sb.Append(" AppDate, AppTime, AppStatus, Remark, ");
                sb.Append(" SheetMastId, TimeSheetMast.SheetId, IsEditable, SubmitToHOD1 ");

          

                sb.Append(" FROM TimeSheetDef, TimeSheetMast, empinfo ");
                sb.Append(" WHERE TimeSheetMast.emp_code = empinfo.Emp_code AND TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
                sb.Append(" AND SubmitToHOD1 = 1 ");//TimeSheets after submission
                // HRFilterCond is appended as raw SQL text only for HR callers, so it must start
                // with AND and must contain no "?" markers, since no parameters are added for it.
                if (isHR)
                {
                    sb.Append(HRFilterCond);
                }
                //To give approve date and app date filter
                if (appFromDate != "" && appToDate != "")
                {
                    // A range applies only when both ends are non-empty, and both ends are
                    // inclusive; with only appFromDate set, no application-date filter is added at
                    // all.
                    sb.Append(" AND TimeSheetMast.AppDate >= ? AND TimeSheetMast.AppDate <= ? ");
                    // Convert.ToDateTime uses the current culture, so a string it cannot parse
                    // throws and the method returns null.
                    mCmd1.Parameters.Add("@appFromDate", OleDbType.Date).Value = Convert.ToDateTime(appFromDate);
                    mCmd1.Parameters.Add("@appToDate", OleDbType.Date).Value = Convert.ToDateTime(appToDate);
                }
                if (ApproveFromDate != "" && ApproveToDate != "")
                {
                    // Added after the application-date pair so the parameter order matches the
                    // marker order, e.g. both ranges give the order appFrom, appTo, ApproveFrom,
                    // ApproveTo.
                    sb.Append(" AND TimeSheetMast.ApproveDate >= ? AND TimeSheetMast.ApproveDate <= ? ");
                    mCmd1.Parameters.Add("@ApproveFromDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveFromDate);
                    mCmd1.Parameters.Add("@ApproveToDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveToDate);
                }
                if (AppStatus != "")
                {
                    sb.Append(" AND AppStatus=? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = AppStatus;
                }
                mCmd1.CommandText = sb.ToString();


                // Only the text and parameter collection of mCmd1 are handed to objDB, so any
                // other setting on mCmd1 plays no part here.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception ex)
            {
                // Any failure, including a bad date string, is kept in this.ex and reported to the
                // caller as a null DataSet.
                this.ex = ex;
                return null;
            }
        }
        #endregion

        #region " CheckTimeSheetEntryMade "
        //To check if the given timesheet period falls in the period for which Attendance is done
        public bool CheckTimeSheetEntryMade(DateTime FromDt, DateTime ToDt)
        {
            // Stays false unless the reader reports at least one DayWisePropSum row dated within
            // the period.
            bool ret = false;
            DbDataReader sqlDataReader1 = null;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append("SELECT TransDate FROM DayWisePropSum ");
                // Both bounds are inclusive, so a single-day period (FromDt equal to ToDt) still
                // matches rows on that day.
                sb.Append(" WHERE TransDate>=? AND TransDate<=? ");
                mCmd1.CommandText = sb.ToString();
                // Clearing first ensures only the two date markers are bound, whatever GetCommand
                // left in the collection.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@frmDt", OleDbType.Date).Value = FromDt;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = ToDt;
                sqlDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // Only whether a row exists matters; no TransDate value is read.
                if (sqlDataReader1.HasRows == true)
                {
                    //Attendance was generated for the same period
                    ret = true;
                }
                sqlDataReader1.Close();
                return ret;
            }
            catch (Exception ex)
            {
                // A failed query yields true, the same answer as "rows exist", so callers treat an
                // error as a period already in use.
                return true;
            }
            finally
            {
                // Closes the reader if an exception left it open; on the normal path it is already
                // closed, and IsClosed prevents closing it twice.
                if (sqlDataReader1 != null)
                {
                    if (sqlDataReader1.IsClosed == false)
                    {
                        sqlDataReader1.Close();
                    }
                }
            }
        }
        #endregion

        #region "EmpWiseDetailedReport"
        public DataSet EmpWiseDetailedReport(string mFilterCond, string mFromDt, string mToDt, string strEmpStatus, string strAppStatus)
        {
            int intParaCount = 0;
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Clear();

                // The first SELECT of a UNION gives one row per time-sheet entry line, with its
                // project group, hours, invoice flag and time window.
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, TimeSheetMastList.EffectiveDt, EmpGroup.GroupName,  ");
                sb.Append(" TimeSheetMastList.TSRemark, TimeSheetMastList.workHrs, TimeSheetMastList.Invoiceable,  ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.UDAType2, TimeSheetMastList.FromTime,");
                sb.Append(" TimeSheetMastList.ToTime,  ApproverEmpinfo.emp_name AS ApproverName, TimeSheetMast.Remark ");
                sb.Append(" FROM TimesheetMast INNER JOIN empinfo ON TimeSheetMast.emp_code = empinfo.emp_code  ");
                sb.Append(" INNER JOIN TimeSheetMastList ON TimeSheetMast.SheetMastId = TimeSheetMastList.SheetMastId  ");
                sb.Append(" INNER JOIN EmpGroup ON EmpGroup.GroupID = TimeSheetMastList.ProjId ");
                // LEFT JOIN keeps entries whose master has no approver; ApproverName is then null.
                sb.Append(" LEFT JOIN empinfo ApproverEmpinfo ON TimeSheetMast.Apr_emp_code = ApproverEmpinfo.emp_code ");
                // Matches attendance by employee and entry date; the LEFT JOIN keeps entries that
                // have no attendance row, leaving UDAType1 and UDAType2 null.
                sb.Append(" LEFT JOIN DailyAtten ON TimeSheetMast.emp_code = DailyAtten.emp_code  ");
                sb.Append(" AND TimeSheetMastList.EffectiveDt = DailyAtten.Dt ");
                // "1 = 1" lets every optional filter below start with AND, whether or not any
                // comes before it.
                sb.Append(" WHERE 1 = 1 ");
                if (mFilterCond != "")
                {
                    // The same caller filter is appended again to the second SELECT, because each
                    // half of a UNION has its own WHERE clause.
                    sb.Append(mFilterCond);
                }
                if (mFromDt != "")
                {
                    mCmd1.Parameters.Clear();
                    // Markers in this half bind in the order EffectiveDtFrom, EffectiveDtTo,
                    // AppStatus, before any marker of the second half.
                    sb.Append(" AND TimeSheetMastList.EffectiveDt >= ? ");
                    mCmd1.Parameters.Add("@EffectiveDtFrom", OleDbType.DBDate).Value = Convert.ToDateTime(mFromDt);
                }
                if (mToDt != "")
                {
                    sb.Append(" AND TimeSheetMastList.EffectiveDt <= ? ");
                    mCmd1.Parameters.Add("@EffectiveDtTo", OleDbType.DBDate).Value = Convert.ToDateTime(mToDt);
                }
                //To get timesheet status wise report
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }
                // UNION also drops duplicate rows, so an attendance-only day that exactly matches
                // another row appears once.
                sb.Append(" UNION ");
                // The constant columns line up with the first SELECT by position: blank group and
                // remark, zero hours and invoiceable, and a placeholder time pair.
                sb.Append(" SELECT distinct empinfo.emp_t_code, empinfo.emp_name, DailyAtten.Dt, '' AS GroupName, ");
                sb.Append(" '' AS TSRemark, 0 AS workHrs, 0 AS Invoiceable, DailyAtten.UDAType1, DailyAtten.UDAType2, ");
                // The placeholder FromTime and ToTime must be typed so each database accepts them
                // in the UNION; Oracle needs to_date, while the other listed engines accept the
                // quoted literal.
                switch (BraneBex.GDatabaseType)
                {
                    case 2: //SQL                        
                    case 4://MysQl
                        sb.Append(" '01/01/1900 12:00 AM' AS FromTime, '01/01/1900 12:00 AM' AS ToTime,");
                        break;
                    case 3://Oracle
                        sb.Append(" to_date('01-Jan-1900 12:00 AM','dd-mon-yyyy hh:mi AM') AS FromTime, to_date('01-Jan-1900 12:00 AM','dd-mon-yyyy hh:mi AM') AS ToTime, ");
                        break;
                }
                sb.Append(" '' AS ApproverName, '' AS Remark ");
                sb.Append(" FROM DailyAtten INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" Inner Join TimesheetMast on empinfo.emp_code =TimesheetMast.emp_code ");
                sb.Append(" inner join DayWisePropSum on DayWisePropSum.SheetMastId =TimesheetMast.SheetMastId ");
                sb.Append(" And TimesheetMast.emp_code =DayWisePropSum.EmpCode ");
                sb.Append(" INNER JOIN EmpGroup ON DayWisePropSum.MasterVal =  EmpGroup.GroupID ");
                sb.Append(" WHERE 1=1 ");
                if (mFromDt != "")
                {
                    sb.Append(" AND DailyAtten.Dt >= ? ");
                    mCmd1.Parameters.Add("@Dt1", OleDbType.DBDate).Value = Convert.ToDateTime(mFromDt);
                }
                if (mToDt != "")
                {
                    sb.Append(" AND DailyAtten.Dt <= ? ");
                    mCmd1.Parameters.Add("@Dt2", OleDbType.DBDate).Value = Convert.ToDateTime(mToDt);
                }
                // Keeps attendance days whose first or second day-type code is in the listed set,
                // matched as exact strings.
                sb.Append(" AND (DAType1 IN ('WO','PL','CL','SL','OL','L1','L2','L3','L4','L5','CO-','PH','ABS','LWP') ");
                sb.Append(" OR DAType2 IN ('WO','PL','CL','SL','OL','L1','L2','L3','L4','L5','CO-','PH','ABS','LWP')) ");
                // Only attendance rows with Portion equal to 1 are included in this half.
                sb.Append(" AND DailyAtten.Portion=1 ");
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                //To get timesheet status wise report
                if (strAppStatus != "")
                {
                    // A separate parameter is added for the second AppStatus marker because every
                    // "?" needs its own entry. With all filters set, the order is EffectiveDtFrom,
                    // EffectiveDtTo, AppStatus, Dt1, Dt2, AppStatus1.
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus1", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus1"].Value = strAppStatus;
                }
                // The employee-status condition is appended at the end of the text, so it falls in
                // the WHERE clause of the second SELECT only.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                mCmd1.CommandText = sb.ToString();
                // A parse error in either date or a failed query goes to the catch, which returns
                // null.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }
        }
        #endregion

        #region "EmpWiseDetailedReportSumm"
        public DataSet EmpWiseDetailedReportSumm(string mFilterCond, string mFromDt, string mToDt, string strEmpStatus, string strAppStatus)
        {
            int intParaCount = 0;
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Clear();
                // The first half lists each day's project allocation from DayWisePropSum with that
                // day's attendance times and total hours.
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, DayWisePropSum.TransDate, EmpGroup.GroupName, ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.UDAType2, DailyAtten.InTime, DailyAtten.OutTime, ");
                sb.Append(" DailyAtten.TotHrs, DayWisePropSum.DayFactor FROM DayWisePropSum INNER JOIN empinfo ON ");
                sb.Append(" DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN EmpGroup ON DayWisePropSum.MasterVal = ");
                // The LEFT OUTER JOIN keeps allocation days that have no attendance row, with null
                // attendance columns.
                sb.Append(" EmpGroup.GroupID LEFT OUTER JOIN DailyAtten ON DayWisePropSum.EmpCode = DailyAtten.emp_code AND ");
                sb.Append(" DayWisePropSum.TransDate = DailyAtten.Dt ");
                sb.Append(" Inner Join TimesheetMast on DayWisePropSum.SheetMastId =TimesheetMast.SheetMastId ");
                // Days whose allocation factor is zero are left out of this half; zero-factor rows
                // come only from the attendance half below.
                sb.Append(" where 1 = 1 and DayWisePropSum.DayFactor <> 0 ");
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // Cleared here, before any marker is bound, so only this call's parameters remain.
                // With all filters set, the order is TransDate1, TransDate2, AppStatus, Dt1, Dt2,
                // AppStatus1.
                mCmd1.Parameters.Clear();
                if (mFromDt != "")
                {
                    sb.Append(" AND DayWisePropSum.TransDate >= ? ");
                    mCmd1.Parameters.Add("@TransDate1", OleDbType.DBDate).Value = Convert.ToDateTime(mFromDt);
                }
                if (mToDt != "")
                {
                    sb.Append(" AND DayWisePropSum.TransDate <= ? ");
                    mCmd1.Parameters.Add("@TransDate2", OleDbType.DBDate).Value = Convert.ToDateTime(mToDt);
                }
                //To get timesheet status wise report
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }
                // The second half adds leave and off days from attendance with a blank group, so a
                // report shows them next to the worked days.
                sb.Append(" UNION ");
                sb.Append(" SELECT distinct emp_t_code, emp_name, Dt, '' AS GroupName, ");
                sb.Append(" UDAType1, UDAType2, InTime, OutTime, TotHrs, ");
                // DayFactor 0 marks these rows apart from allocation rows, which the first half
                // limits to non-zero factors.
                sb.Append(" 0 AS DayFactor FROM DailyAtten INNER JOIN empinfo ");
                sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" Inner Join TimesheetMast on empinfo.emp_code =TimesheetMast.emp_code ");
                sb.Append(" inner join DayWisePropSum on DayWisePropSum.SheetMastId =TimesheetMast.SheetMastId ");
                sb.Append(" And TimesheetMast.emp_code =DayWisePropSum.EmpCode ");
                sb.Append(" WHERE 1=1 ");
                if (mFromDt != "")
                {
                    sb.Append(" AND DailyAtten.Dt >= ? ");
                    mCmd1.Parameters.Add("@Dt1", OleDbType.DBDate).Value = Convert.ToDateTime(mFromDt);
                }
                if (mToDt != "")
                {
                    sb.Append(" AND DailyAtten.Dt <= ? ");
                    mCmd1.Parameters.Add("@Dt2", OleDbType.DBDate).Value = Convert.ToDateTime(mToDt);
                }
                // Same day-type code list and Portion rule as the detailed report, so both reports
                // select the same attendance days.
                sb.Append(" AND (DAType1 IN('WO','PL','CL','SL','OL','L1','L2','L3','L4','L5','CO-','PH','ABS','LWP') ");
                sb.Append(" OR DAType2 IN('WO','PL','CL','SL','OL','L1','L2','L3','L4','L5','CO-','PH','ABS','LWP')) ");
                sb.Append(" AND DailyAtten.Portion=1 ");
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                //To get timesheet status wise report
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus1", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus1"].Value = strAppStatus;
                }
                // Appended after the second half, so the status condition lands in that SELECT's
                // WHERE only.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // ORDER BY sorts the whole UNION, using the first SELECT's column names, so the
                // second half's Dt values sort as TransDate.
                sb.Append(" order by emp_t_code, TransDate ");
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }
        }
        #endregion

        #region "UnLockTimeSheetList"
        public void UnLockTimeSheetList(ref SqlDataSource pSqlDataSource1, int pSheetId, string pFromDt, string pToDt, string pfilterCond, string strEmpStatus)
        {
            try
            {
                // sFromDt holds a lower bound for sheet start dates read from the user setup; when
                // it is empty, no start-date limit is applied.
                string sFromDt = string.Empty;
                HRUserSetup.PayslipUserSetUp objUserSetUp = new HRUserSetup.PayslipUserSetUp();
                sFromDt = objUserSetUp.getWebDataFilter("TimeWebDataFilter", "TimeSheetDtFilter");
                // Clearing first stops parameters from an earlier bind of the same control from
                // shifting the "?" order.
                pSqlDataSource1.SelectParameters.Clear();

                sb = new StringBuilder();

                sb.Append(" SELECT TimeSheetMast.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" TimeSheetMast.Remark, TimeSheetDef.FromDt, TimeSheetDef.ToDt, TimeSheetDef.SheetDesc, ");
                sb.Append(" TimeSheetMast.AppDate, TimeSheetMast.AppTime, TimeSheetMast.AppStatus, ");
                sb.Append(" TimeSheetMast.ApproveDate, TimeSheetMast.ApproveTime, ");
                sb.Append(" TimeSheetMast.SheetMastId, TimeSheetMast.SheetId ");
                sb.Append(" FROM TimeSheetDef INNER JOIN TimeSheetMast ");
                sb.Append(" ON TimeSheetDef.SheetId = TimeSheetMast.SheetId INNER JOIN empinfo  ");
                sb.Append(" ON TimeSheetMast.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE AppStatus = 'A' ");//The list has to be of approved employees only
                // Appended raw right after the status condition, so pfilterCond must begin with
                // AND and must add no markers.
                sb.Append(pfilterCond);

                // Zero means any sheet; any other value limits the list to that sheet definition.
                if (pSheetId != 0)
                {
                    sb.Append(" AND TimeSheetMast.SheetId = ? ");
                    pSqlDataSource1.SelectParameters.Add("@SheetId", DbType.Int32, pSheetId.ToString());
                }
                // Both approval dates must be non-blank after trimming; the strings are passed to
                // the data source as typed Date parameters.
                if ((pFromDt.Trim() != string.Empty) && (pToDt.Trim() != string.Empty))
                {
                    sb.Append(" AND TimeSheetMast.ApproveDate >=? AND TimeSheetMast.ApproveDate <= ? ");
                    pSqlDataSource1.SelectParameters.Add("@ApproveDate1", DbType.Date, pFromDt);
                    pSqlDataSource1.SelectParameters.Add("@ApproveDate2", DbType.Date, pToDt);
                }
                //To Filter records for which the attendance is generated 
                if (sFromDt.Trim() != string.Empty)
                {
                    // Keeps only sheets whose FromDt is on or after the configured date, e.g. a
                    // setting equal to the first day of a month hides all earlier periods.
                    sb.Append(" AND FromDt >= ? ");
                    pSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, sFromDt);
                }
  
                // This overload works on the data source, so any parameter it adds follows the
                // date parameters, matching its text at the end of the WHERE clause.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref pSqlDataSource1, ref sb, strEmpStatus, "empinfo");

                // Newest periods are listed first.
                sb.Append(" ORDER BY FromDt DESC ");
                pSqlDataSource1.ProviderName = objDB.ProviderName;
                // The connection string comes from mProvider while the provider name comes from
                // objDB, so both must describe the same database.
                pSqlDataSource1.ConnectionString = mProvider;
                pSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref pSqlDataSource1);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region "TimeSheetUnlockDefList"
        //To fill up the dropdownlist which contain list of TimeSheets Defintions which have their associated timesheet masters unlocked
        public static void TimeSheetUnlockDefList(SqlDataSource mSqlDataSource1, string mProvider1)
        {
            // Static, so it builds its own database object from mProvider1 instead of using the
            // instance's objDB.
            PelriZa.Interface.IDatabase objDB = new PelriZa.Factory.GalroNor(mProvider1).CreateDatabaseObject();
            try
            {
                StringBuilder sb = new StringBuilder();

                // DISTINCT gives one entry per sheet definition, however many of its masters
                // match.
                sb.Append(" SELECT DISTINCT SheetDesc, TimeSheetDef.SheetId as Sheet_id, FromDt, ToDt ");
                sb.Append(" FROM TimeSheetDef INNER JOIN TimeSheetMast ");
                sb.Append(" ON TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
                // Lists active definitions that have at least one master with AppStatus 'A', the
                // same status UnLockTimeSheetList shows, so the dropdown offers only periods with
                // something to list.
                sb.Append(" WHERE TimeSheetMast.AppStatus = 'A' AND TimeSheetDef.IsActive = 1 ");
                sb.Append(" ORDER BY FromDt DESC ");

                // No parameters are used, and clearing removes any left from an earlier bind of
                // the control.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider1;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region "UnLockTimeSheet"
        public bool UnLockTimeSheet(int pSheetMastId, int pEmp_code, string pTimesheetPeriod)
        {
            // Set only after commit, so the outer catch can tell whether a rollback is still
            // possible and what to return.
            bool committed = false;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
  

                // One statement resets status, submission, editability and the approval fields of
                // a single master row chosen by SheetMastId.
                sb.Append(" UPDATE TimeSheetMast SET AppStatus=?, SubmitToHOD1=?, IsEditable=?, ");
                sb.Append(" ApproveDate=?, ApproveTime=?, Apr_emp_code=? ");
                sb.Append(" WHERE SheetMastId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SubmitToHOD1", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@IsEditable", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ApproveDate", OleDbType.DBDate);
                // ApproveTime takes its type from BraneBex.OleDbDateTime instead of a fixed
                // OleDbType.
                mCmd1.Parameters.Add("@ApproveTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@Apr_emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);

                mCmd1.Parameters["@AppStatus"].Value = "I";//A to I 
                mCmd1.Parameters["@SubmitToHOD1"].Value = 0;//1 to 0
                mCmd1.Parameters["@IsEditable"].Value = 1;//0 to 1
                // The three approval fields are marked nullable and set to DBNull, so the row no
                // longer records an approval date, time or approver.
                mCmd1.Parameters["@ApproveDate"].IsNullable = true;
                mCmd1.Parameters["@ApproveDate"].Value = DBNull.Value;
                mCmd1.Parameters["@ApproveTime"].IsNullable = true;
                mCmd1.Parameters["@ApproveTime"].Value = DBNull.Value;
                mCmd1.Parameters["@Apr_emp_code"].IsNullable = true;
                mCmd1.Parameters["@Apr_emp_code"].Value = DBNull.Value;
                // Parameters were added in the order of the markers, from AppStatus through
                // SheetMastId, so each value binds to the right column.
                mCmd1.Parameters["@SheetMastId"].Value = pSheetMastId;
                
                //To accomodate workflow based changes
                objDB.BeginTrans();
                // The update runs inside the transaction opened just before it, so it can still be
                // undone if the workflow-log delete fails.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objWorkflow = new SpineWorkFlow.WorkFlowRules(objDB, mProvider);
                // The update is committed only when DeleteWorkFlowLog for the time-sheet module
                // returns true; otherwise both are rolled back and the method returns false.
                if (objWorkflow.DeleteWorkFlowLog(Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.Time_Sheet), pSheetMastId))
                {
                    // From here on, the unlock is final; later failures affect only notifications
                    // and never undo it.
                    objDB.CommitTrans(true);
                    committed = true;
                    string emailNotification;
                    string strMessage = "";
                    string subject = "";
                    string EmailApproveUrl = "";
                    string ModuleName = "";
                    string ReportTitle = "";
                    string ReportBody = "";
                    string tabSymbol = "%0a";
                    string sWhatsAPP = string.Empty;
                    System.Web.UI.Page objPage = new System.Web.UI.Page();
                    SpineEssData.SpineEssData objLicRights = new SpineEssData.SpineEssData();
                    objLicRights.ValidateEssKey(Convert.ToString(objPage.Session["ModuleKey"]));
                    HRUserSetup.PayslipUserSetUp objUserSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                    BridaFen.EmpInfo objUsers = new BridaFen.EmpInfo(mProvider);
                    objUserSetup.WebUserSetup();
                    objUserSetup.GetOtherWebUserSetup();
                    // Loads the employee by pEmp_code to get the email, mobile and name used in
                    // every message below.
                    objUsers.CallFill_EmpInfo(pEmp_code);
                    EmpEmail_WF = objUsers.EmailAdd;
                    EmpMobile_WF = objUsers.Mobile;
                    EmpName_WF = objUsers.EmpName;
                    ModuleName = "Time Sheet";
                    ReportTitle = EmpName_WF+" - "+EmpTcode_WF;
                    ReportBody = compName;
                    EmailApproveUrl = objUserSetup.MailUrl;
                    // The admin address is used when one is configured; otherwise the employee's
                    // own address is used, so the same address can appear in both address
                    // arguments of SendEMail.
                    if (objUserSetup.AdminEmailAdd != "")
                    {
                        ApproverEmail = objUserSetup.AdminEmailAdd;
                    }
                    else
                    {
                        ApproverEmail = EmpEmail_WF;
                    }
                    // The same sentence is used as the subject, the email body text and the start
                    // of the SMS and SendWhatsAPP messages.
                    strMessage = "Your time sheet for the period " + pTimesheetPeriod + " has been Unlocked";
                    subject = strMessage;
                    sWhatsAPP = strMessage;
                    // The email body comes from the template helper; the login link for the SMS is
                    // added to strMessage afterwards, so the email body does not get this appended
                    // text.
                    emailNotification = TorriTix.GlobalFunctions.GetEmailTemplate(ModuleName, "", subject, EmailApproveUrl, "", "", ReportBody, "FinalApp_Status");
                    if (objUserSetup.MailUrl != "")
                    {
                        strMessage = strMessage + "\n\n Please do login with this link " + objUserSetup.MailUrl;
                    }

                    try
                    {
                        // Email, SMS and the SendWhatsAPP message run in that order inside one
                        // try, so an email failure skips the SMS and the message after it.
                        TorriTix.GlobalFunctions.SendEMail(ApproverEmail, EmpEmail_WF, "Time sheet unlocked ", emailNotification, true);

                        // The SMS text goes through GetSMSTemplate with the trimmed mail URL, and
                        // a null URL is turned into an empty string first.
                        strMessage = TorriTix.GlobalFunctions.GetSMSTemplate(Convert.ToString(objUserSetup.MailUrl ?? "").Trim(), strMessage);
                        TorriTix.GlobalFunctions.SendSMS(objUserSetup.SMSUrl, objUserSetup.SMSSender, objUserSetup.SMSUserId, objUserSetup.SMSPassword, objUsers.Mobile, strMessage);

                        try
                        {
                            // The SendWhatsAPP message is sent only for SaaS clients with it
                            // enabled; its own try keeps a failure there from reaching the outer
                            // handler.
                            if (objLicRights.isSaasClient == true)
                            {
                                if (objLicRights.EnableWhatsAPP == true)
                                {
                                    // tabSymbol is the URL-encoded line feed "%0a", so two of them
                                    // put a blank line before the login text.
                                    sWhatsAPP = sWhatsAPP + tabSymbol + tabSymbol + "Please do login with this link " + objUserSetup.MailUrl;
                                    objLicRights.SendWhatsAPP(sWhatsAPP, objUsers.Mobile, "DALRITIX");
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    catch (Exception ex)
                    {
                        // A notification failure is recorded in this.ex, but the method still
                        // returns true because the unlock has been committed.
                        this.ex = ex;
                    }
                    return true;
                }
                else
                {
                    // A failed workflow-log delete undoes the status update too, so the master and
                    // its workflow log stay in step.
                    objDB.RollbackTrans(true);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception before commit rolls back; after commit it is not rolled back, and
                // the method returns true.
                if (!committed)
                {
                    objDB.RollbackTrans(true);
                }
                return committed;
            }
            finally
            {
            }
        }

        #endregion

        #region " TSDayWiseDefaulterReport "
        public DataTable TSDayWiseDefaultersReport(int mSheetId, string mFilterCond, int mIsHOD, int mApproverEmpCode, string strEmpStatus)
        {
            try
            {
                // Finds, per employee and date of one sheet definition, days whose attendance
                // shows a listed day-type code but whose summed time-sheet day factor is zero.
                DataTable dt = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append(" SELECT DayWisePropSum.EmpCode, empinfo.emp_name, empinfo.emp_t_code, ");
                // SheetMastId is part of both the select list and the grouping, so an employee
                // with two masters on the same date gets a separate row for each.
                sb.Append(" DayWisePropSum.TransDate, SUM(DayWisePropSum.DayFactor) As DayValue, DayWisePropSum.SheetMastId ");// added SheetMastId for SheetMastId = 0 case
                sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN Dailyatten ");
                sb.Append(" ON DayWisePropSum.EmpCode = Dailyatten.emp_code AND ");
                sb.Append(" Dailyatten.Dt = DayWisePropSum.TransDate INNER JOIN TimeSheetMast ");//to work with uploading
                sb.Append(" ON DayWisePropSum.SheetMastId = TimeSheetMast.SheetMastId INNER JOIN ");
                sb.Append(" TimeSheetDef ON TimeSheetMast.SheetId = TimeSheetDef.SheetId ");
                sb.Append(" WHERE  1=1 AND ");
                // Attendance qualifies when either day-type code is in this list; the codes are
                // compared as exact strings.
                sb.Append(" (DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+') OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+')) ");
                sb.Append(" AND TimeSheetDef.SheetId = ? ");
                // The SheetId parameter is added first because its marker is the first "?" in the
                // text; mFilterCond follows as raw text and must add no markers.
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = mSheetId;
                sb.Append(mFilterCond);
                // Any employee-status parameters are added after SheetId, matching their text,
                // which comes after the SheetId marker.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // For approvers (mIsHOD = 1), only employees assigned to mApproverEmpCode at a
                // time-sheet workflow level above 1 are kept.
                if (mIsHOD == 1)
                {
                    //List of defaulters for which this emp is an approver
                    sb.Append(" and DayWisePropSum.EmpCode in (");
                    // Both values are integers written straight into the text, so this subquery
                    // adds no "?" and does not change the parameter order.
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Time_Sheet);
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(mApproverEmpCode);
                    sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }
                sb.Append(" GROUP BY DayWisePropSum.EmpCode, empinfo.emp_name, empinfo.emp_t_code, ");
                sb.Append(" DayWisePropSum.TransDate, DayWisePropSum.SheetMastId ");
                // The filter applies after grouping, e.g. factors 0 and 0 on one date sum to 0 and
                // are listed, while 0.5 and 0.5 sum to 1 and are not.
                sb.Append(" HAVING SUM(DayWisePropSum.DayFactor) = 0 ");
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
            }
        }
        #endregion

        #region " TimesheetVSAttenReport "
        //To report of employees whose timesheet hours does not match attnd 
        public DataTable TimesheetVSAttenReport(int mSheetId, string mFilterCond, string strEmpStatus, string strAppStatus)
        {
            try
            {
                // Lists employee-days of one sheet definition where the summed time-sheet day
                // factor differs from the attendance total hours.
                DataTable dt = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                sb.Append(" SELECT DayWisePropSum.EmpCode, empinfo.emp_name, empinfo.emp_t_code, ");
                // TotHrs and both attendance codes are in the grouping as well, so each group is
                // one employee, date and sheet master with its single attendance row.
                sb.Append(" DayWisePropSum.TransDate, SUM(DayWisePropSum.DayFactor) As DayValue, Dailyatten.TotHrs, ");
                sb.Append(" DayWisePropSum.SheetMastId ");
                sb.Append(" , DailyAtten.UDAType1, DailyAtten.UDAType2 ");
                sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN Dailyatten ");
                sb.Append(" ON DayWisePropSum.EmpCode = Dailyatten.emp_code AND ");
                sb.Append(" Dailyatten.Dt = DayWisePropSum.TransDate INNER JOIN TimeSheetMast ");//to work with uploading
                sb.Append(" ON DayWisePropSum.SheetMastId = TimeSheetMast.SheetMastId INNER JOIN ");
                sb.Append(" TimeSheetDef ON TimeSheetMast.SheetId = TimeSheetDef.SheetId ");
                sb.Append(" WHERE  1=1 ");
                sb.Append(" AND TimeSheetDef.SheetId = ? ");
                // The caller filter sits between the SheetId marker and the AppStatus marker, so
                // it must not add markers or the parameter order would shift.
                sb.Append(mFilterCond);
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = mSheetId;
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }
                // Called with an empty flag while the text is still being built; any markers it
                // appends follow the AppStatus marker, in the order of their parameters.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                sb.Append(" GROUP BY DayWisePropSum.EmpCode, empinfo.emp_name, empinfo.emp_t_code, ");
                sb.Append(" DayWisePropSum.TransDate, Dailyatten.TotHrs, DayWisePropSum.SheetMastId ");
                sb.Append(" , DailyAtten.UDAType1, DailyAtten.UDAType2 ");
                // A day is reported when the factor sum does not equal TotHrs, e.g. factors 4 and
                // 3 give 7 against 8 hours, so that day is listed.
                sb.Append(" HAVING SUM(DayWisePropSum.DayFactor) <> Dailyatten.TotHrs ");
                mCmd1.CommandText = sb.ToString();
                // CommandText is already fixed, so this second call affects the query only through
                // changes it makes to mCmd1, such as its parameters.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "", "1");
                // getDataTable turns the DataSet into the returned table; any failure on the way
                // goes to the catch, which returns null.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
            }
        }
        #endregion


        #endregion
    }
}
