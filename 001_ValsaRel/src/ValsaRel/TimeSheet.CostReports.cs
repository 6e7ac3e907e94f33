/*
 * Builds and runs the time-sheet cost report queries, applies HR edits to time-sheet lines, and
 * checks whether an employee's date may be used. Every method works through the shared objDB
 * connection, the sb builder and the mCmd1 command, and each resets them before use. Report
 * methods build SQL text piece by piece, appending each positional ? to sb and its matching OleDb
 * parameter to mCmd1 in the same order. They return a DataSet, or null with the exception kept in
 * ex. The HR edit methods read instance fields set beforehand and change a TimeSheetMastList row
 * and its DayWisePropSum day total in one transaction.
 */
using System;
using System.Data;
using System.Text;
using PelriZa;
using TorriTix;
using System.Data.OleDb;
using WebConnection;
using System.Collections.Generic;
using PelriZa.Interface;
using System.Data.Common;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns false when the employee's DailyAtten row for pForDt is marked absent in either
        /// half and an approved single-day LeaveTrans entry of the '---' type covers that date.
        /// Otherwise it returns true. A missing attendance row counts as valid.
        /// </summary>
        public bool ValidateDateForDefaultServerDateTimeTS(int pEmpCode, DateTime pForDt)
        {
            // Declared outside the try so the finally block can still close a reader left open by
            // an exception.
            DbDataReader objDr = null;
            try
            {
                // Starts as true, so the method stays valid unless the leave count below finds a
                // match.
                bool bReturnValue = true;
                string strDAType1 = string.Empty;
                string strDAType2 = string.Empty;
                sb = new StringBuilder();
                DataTable tblEmp = new DataTable();

                // The parameter list is cleared before use, so only the three values below are
                // bound.
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select Dt, DAType1, DAType2 from DailyAtten ");
                sb.Append(" where 1=1 ");
                // Both date bounds get the same value, so only rows dated exactly pForDt match.
                sb.Append(" and Dt>=? and Dt<=? and emp_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, so these Add calls must keep the order
                // of the ? marks in the text. The names only serve as indexer keys.
                mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                mCmd1.Parameters.Add("@todt", OleDbType.Date);
                mCmd1.Parameters.Add("@Ecode", OleDbType.Integer);
                mCmd1.Parameters["@fromdt"].Value = pForDt;
                mCmd1.Parameters["@todt"].Value = pForDt;
                mCmd1.Parameters["@Ecode"].Value = pEmpCode;
                objDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objDr != null)
                {
                    // Only the first row is read. With no row both DATypes stay empty, the "ABS"
                    // test fails, and true is returned.
                    if (objDr.HasRows)
                    {
                        objDr.Read();
                        strDAType1 = Convert.ToString(objDr["DAType1"]);
                        strDAType2 = Convert.ToString(objDr["DAType2"]);
                    }
                    objDr.Close();
                }
                // An absence in either attendance half is enough to run the leave check.
                if (strDAType1 == "ABS" || strDAType2 == "ABS")
                {
                    sb.Clear();
                    sb.Append(" SELECT COUNT(Transno) FROM LeaveTrans ");
                    // Counts approved entries of the '---' leave type that carry no RefTransNo.
                    sb.Append(" WHERE LeaveType = '---' AND RefTransNo IS NULL AND AppStatus = 'A' ");
                    // The three parameters from the first query are reused unchanged, with the
                    // date, date and employee in the same positions. FromDate >= pForDt together
                    // with ToDate <= pForDt matches only leave that starts and ends on pForDt. A
                    // two-day leave spanning the date is not counted.
                    sb.Append(" AND FromDate >= ? AND ToDate <= ? AND emp_Code = ? ");
                    mCmd1.CommandText = sb.ToString();
                    // The parameters are not cleared here because the new text needs the same
                    // three values in the same order.
                    objDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (objDr != null)
                    {
                        if (objDr.HasRows)
                        {
                            objDr.Read();
                            // Val turns the count into a number, and any count above zero makes
                            // the date invalid.
                            if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDr[0])) > 0)
                            {
                                bReturnValue = false;
                            }
                        }
                        objDr.Close();
                    }

                }
                return bReturnValue;
            }
            catch (Exception ex)
            {
                // Errors return false, the same value as a rejected date, and the exception is not
                // stored in ex.
                return false;
            }
            finally
            {
                // Closes the reader only if an exception left it open. The normal paths already
                // close it.
                if (objDr != null)
                {
                    if (!objDr.IsClosed)
                        objDr.Close();
                }
            }
        }

        /// <summary>
        /// This function used for Employee Wise Cost Report - start
        /// </summary>
        /// <param name="ReportType"></param>
        /// <param name="mSheetId"></param>
        /// <param name="FilterCond"></param>
        /// <param name="Invoiceable"></param>
        /// <param name="EffFromDt"></param>
        /// <param name="EffToDt"></param>
        /// <param name="CostVar"></param>
        /// <param name="InfraVar"></param>
        /// <param name="strEmpStatus"></param>
        /// <param name="strAppStatus"></param>
        /// <returns></returns>
        public DataSet TSEmployeeWiseCostReport(string ReportType, string mSheetId, string FilterCond, string Invoiceable, string EffFromDt, string EffToDt, string CostVar, string InfraVar, string strEmpStatus, string strAppStatus)
        {
            try
            {
                // Builds a DISTINCT select whose columns depend on ReportType, joins each
                // timesheet line to its employee, pay, group and sheet definition, then adds the
                // optional filters and orders the rows by employee name.
                DataSet objResult = new DataSet();
                sb = new StringBuilder();
                sb.Append(" SELECT distinct ");
                // Each dictionary entry becomes "expression ColN," in the select list, so the
                // result columns are named Col1, Col2 and so on whatever the report type.
                Dictionary<string, string> objCol = getColListOfEmpWiseCostReport(ReportType, CostVar, InfraVar);
                foreach (var item in objCol)
                {
                    sb.Append(item.Value + " " + item.Key + ",");
                }
                // Drops the trailing comma. For an unmatched ReportType the dictionary is empty,
                // so this removes the space after "distinct" and the statement has no select list.
                sb.Remove(sb.Length - 1, 1);//remove last ','
                sb.Append(" from EmpInfo INNER JOIN TimeSheetMast  ");
                sb.Append(" ON  TimeSheetMast.Emp_Code=EmpInfo.Emp_Code INNER JOIN EmpPay ");
                sb.Append(" ON EmpPay.Emp_Code=EmpInfo.Emp_Code INNER JOIN TimeSheetMastList ");
                sb.Append(" ON TimeSheetMastList.SheetMastID=TimeSheetMast.SheetMastId INNER JOIN EmpGroup ");
                sb.Append(" ON TimeSheetMastList.ProjId=EmpGroup.GroupID INNER JOIN TimeSheetDef ");
                sb.Append(" ON TimeSheetMast.SheetId = TimeSheetDef.SheetId ");
                // Lines with zero hours are excluded. This fixed condition also lets every later
                // filter begin with "And".
                sb.Append(" WHERE TimeSheetMastList.WorkHrs<>0 ");

                // FilterCond is appended as raw SQL. It must start with AND or OR and must contain
                // no ? marks, because the parameter list is cleared after this point.
                if (FilterCond != "")
                {
                    sb.Append(FilterCond);
                }
                // The command is fetched only after FilterCond, and its parameters are cleared.
                // Each optional filter below then appends its ? and its parameter together, so
                // their positions stay aligned.
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                if (mSheetId != "")
                {
                    sb.Append(" And TimeSheetMast.SheetId=?");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    // A non-numeric mSheetId makes Convert.ToInt32 throw. The catch then stores
                    // the exception and null is returned.
                    mCmd1.Parameters["@SheetId"].Value = Convert.ToInt32(mSheetId);
                }
                if (Invoiceable != "")
                {
                    sb.Append(" And TimeSheetMastList.Invoiceable=?");
                    mCmd1.Parameters.Add("@Invoiceable", OleDbType.Integer);
                    mCmd1.Parameters["@Invoiceable"].Value = Convert.ToInt32(Invoiceable);
                }
                // The effective-date range is applied only when both bounds are given. A single
                // bound on its own is ignored.
                if (EffFromDt != "" && EffToDt != "")
                {
                    sb.Append(" And TimeSheetMastList.EffectiveDt >=? And TimeSheetMastList.EffectiveDt<=? ");
                    mCmd1.Parameters.Add("@EffFromDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffFromDt"].Value = Convert.ToDateTime(EffFromDt);
                    mCmd1.Parameters.Add("@EffToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffToDt"].Value = Convert.ToDateTime(EffToDt);
                }
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                // Called after the other filters, so any condition and parameter it adds come last
                // in both the text and the parameter list. Positional binding depends on that
                // order.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Order by empinfo.emp_name");
                mCmd1.CommandText = sb.ToString();
                objResult = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objResult;

            }
            catch (Exception ex)
            {
                // Callers read the failure cause from ex after getting null.
                this.ex = ex;
                return null;
            }
        }
        /// <summary>
        /// Maps ColN aliases to SQL expressions for the employee-wise cost report. Types "10" and
        /// "11" lead with the employee, "12" leads with the group account and name, and "13" leads
        /// with the group name. All three end with hours, the two EmpPay rates, the line cost and
        /// the remark. Any other type gives an empty dictionary.
        /// </summary>
        private Dictionary<string, string> getColListOfEmpWiseCostReport(string ReportType, string CostVar, string InfraVar)
        {
            Dictionary<string, string> didColumns = new Dictionary<string, string>();
            if (ReportType == "10" || ReportType == "11")
            {
                didColumns.Add("Col1", "EmpInfo.Emp_t_Code");
                didColumns.Add("Col2", "EmpInfo.Emp_Name");
                // Formats EffectiveDt for the active database as day, abbreviated month and year
                // joined by hyphens. SQL Server style 106 yields a four-digit year, while the
                // MySQL and Oracle patterns yield two digits. An unmatched database type adds no
                // Col3, so Col4 follows Col2.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        didColumns.Add("Col3", "Replace(Convert(varchar(11), TimeSheetMastList.EffectiveDt,106),' ','-')");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        didColumns.Add("Col3", "date_format(TimeSheetMastList.EffectiveDt, '%d-%b-%y')");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        didColumns.Add("Col3", "to_char(TimeSheetMastList.EffectiveDt,'DD-Mon-YY')");
                        break;
                }
                didColumns.Add("Col4", "EmpGroup.GroupAccNo1");
                didColumns.Add("Col5", "EmpGroup.GroupName");
                didColumns.Add("Col6", "EmpGroup.GroupAccno3");
                didColumns.Add("Col7", "EmpInfo.dept");
                didColumns.Add("Col8", "TimeSheetMastList.FromTime");
                didColumns.Add("Col9", "TimeSheetMastList.ToTime");
                didColumns.Add("Col10", "TimeSheetMastList.WorkHrs");
                // CostVar and InfraVar are placed into the SQL as EmpPay column names, so they
                // must name real EmpPay columns.
                didColumns.Add("Col11", "EmpPay." + CostVar);
                didColumns.Add("Col12", "EmpPay." + InfraVar);
                // Line cost is the sum of both hourly rates times the hours. With rates of 40 and
                // 10 and 7.5 WorkHrs, Col13 is (40 + 10) * 7.5 = 375.
                didColumns.Add("Col13", "(EmpPay." + CostVar + " + EmpPay." + InfraVar + ") * TimeSheetMastList.WorkHrs");
                didColumns.Add("Col14", "TimeSheetMastList.TSRemark ");
            }
            else if (ReportType == "12")
            {
                // Same columns as types "10" and "11", but with the group account and name first
                // and the employee code and name moved to Col4 and Col5.
                didColumns.Add("Col1", "EmpGroup.GroupAccNo1");
                didColumns.Add("Col2", "EmpGroup.GroupName");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        didColumns.Add("Col3", "Replace(Convert(varchar(11), TimeSheetMastList.EffectiveDt,106),' ','-')");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        didColumns.Add("Col3", "date_format(TimeSheetMastList.EffectiveDt, '%d-%b-%y')");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        didColumns.Add("Col3", "to_char(TimeSheetMastList.EffectiveDt,'DD-Mon-YY')");
                        break;
                }
                didColumns.Add("Col4", "EmpInfo.Emp_t_Code");
                didColumns.Add("Col5", "EmpInfo.Emp_Name");
                didColumns.Add("Col6", "EmpGroup.GroupAccno3");
                didColumns.Add("Col7", "EmpInfo.dept");
                didColumns.Add("Col8", "TimeSheetMastList.FromTime");
                didColumns.Add("Col9", "TimeSheetMastList.ToTime");
                didColumns.Add("Col10", "TimeSheetMastList.WorkHrs");
                didColumns.Add("Col11", "EmpPay." + CostVar);
                didColumns.Add("Col12", "EmpPay." + InfraVar);
                didColumns.Add("Col13", "(EmpPay." + CostVar + " + EmpPay." + InfraVar + ") * TimeSheetMastList.WorkHrs");
                didColumns.Add("Col14", "TimeSheetMastList.TSRemark ");
            }
            else if (ReportType == "13")
            {
                // Group-first layout. Because the date is Col4 here, an unmatched database type
                // leaves no Col4 rather than no Col3.
                didColumns.Add("Col1", "EmpGroup.GroupName");
                didColumns.Add("Col2", "EmpGroup.GroupAccno3");
                didColumns.Add("Col3", "EmpGroup.GroupAccNo1");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        didColumns.Add("Col4", "Replace(Convert(varchar(11), TimeSheetMastList.EffectiveDt,106),' ','-')");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        didColumns.Add("Col4", "date_format(TimeSheetMastList.EffectiveDt, '%d-%b-%y')");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        didColumns.Add("Col4", "to_char(TimeSheetMastList.EffectiveDt,'DD-Mon-YY')");
                        break;
                }

                didColumns.Add("Col5", "EmpInfo.Emp_t_Code");
                didColumns.Add("Col6", "EmpInfo.Emp_Name");
                didColumns.Add("Col7", "EmpInfo.dept");
                didColumns.Add("Col8", "TimeSheetMastList.FromTime");
                didColumns.Add("Col9", "TimeSheetMastList.ToTime");
                didColumns.Add("Col10", "TimeSheetMastList.WorkHrs");
                didColumns.Add("Col11", "EmpPay." + CostVar);
                didColumns.Add("Col12", "EmpPay." + InfraVar);
                didColumns.Add("Col13", "(EmpPay." + CostVar + " + EmpPay." + InfraVar + ") * TimeSheetMastList.WorkHrs");
                didColumns.Add("Col14", "TimeSheetMastList.TSRemark ");
            }
            // Empty when ReportType is not "10" through "13", which leaves the caller's select
            // list empty.
            return didColumns;
        }
        /// <summary>
        /// This function used for Group Wise Status Report - start
        /// </summary>
        /// <param name="GroupFilter"></param>
        /// <param name="strEmpStatus"></param>
        /// <returns></returns>
        public DataSet TSGroupWiseStatusReport(string GroupFilter, string strEmpStatus)
        {
            try
            {
                // Lists group names with their IsActive flag, ordered by name. GroupFilter is
                // placed verbatim inside IN (...), so it must be a comma-separated list of group
                // ids. An empty filter returns all groups.
                DataSet objResult = new DataSet();
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select GroupName, IsActive ");
                sb.Append(" from EmpGroup ");
                if (GroupFilter != "")
                {
                    sb.Append(" WHERE GroupID IN (");
                    sb.Append(GroupFilter);
                    sb.Append(")");
                }
                sb.Append(" order by GroupName ");
                mCmd1.CommandText = sb.ToString();
                objResult = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objResult;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// This function used for Date Wise Cost Detail Report - start
        /// </summary>
        /// <param name="mSheetId"></param>
        /// <param name="FilterCond"></param>
        /// <param name="Invoiceable"></param>
        /// <param name="EffFromDt"></param>
        /// <param name="EffToDt"></param>
        /// <param name="CostVar"></param>
        /// <param name="InfraVar"></param>
        /// <param name="strEmpStatus"></param>
        /// <param name="strAppStatus"></param>
        /// <returns></returns>
        public DataSet TSDateWiseCostDetailReport(string mSheetId, string FilterCond, string Invoiceable, string EffFromDt, string EffToDt, string CostVar, string InfraVar, string strEmpStatus, string strAppStatus)
        {
            try
            {
                // Uses the same joins and optional filters as the employee-wise report, plus
                // attendance in and out times. Columns have fixed aliases, and there is no
                // DISTINCT, so every matching line is returned.
                DataSet objResult = new DataSet();
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_t_Code EmpCode, EmpInfo.Emp_Name EmpName, TimeSheetMastList.EffectiveDt EfDate, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, EmpGroup.GroupAccNo1 , EmpGroup.GroupName  ,EmpGroup.GroupAccno3 , ");
                sb.Append(" TimeSheetMastList.FromTime StartTime ,TimeSheetMastList.ToTime EndTime ,TimeSheetMastList.WorkHrs TotalHrs, ");
                // Supplies the last three select items (hourly rate, infra rate and their sum)
                // with no trailing comma, directly before " from". TotalCost here is a per-hour
                // figure and is not multiplied by hours.
                sb.Append(getEmpPayCostQuery("Detail", CostVar, InfraVar));
                sb.Append(" from EmpInfo INNER JOIN TimeSheetMast ");
                sb.Append(" ON  TimeSheetMast.Emp_Code=EmpInfo.Emp_Code INNER JOIN EmpPay ");
                sb.Append(" ON EmpPay.Emp_Code=EmpInfo.Emp_Code  INNER JOIN TimeSheetMastList ");
                sb.Append(" ON TimeSheetMastList.SheetMastID=TimeSheetMast.SheetMastId INNER JOIN EmpGroup ");
                sb.Append(" ON TimeSheetMastList.ProjId=EmpGroup.GroupID INNER JOIN TimeSheetDef ");
                // A LEFT JOIN keeps timesheet lines that have no DailyAtten row for that employee
                // and date. Their InTime and OutTime come back null.
                sb.Append(" ON TimeSheetMast.SheetId = TimeSheetDef.SheetId LEFT JOIN DailyAtten ");
                sb.Append(" ON TimeSheetMastList.EffectiveDt= DailyAtten.Dt  ");
                sb.Append(" AND TimeSheetMast.Emp_Code=DailyAtten.Emp_Code ");
                sb.Append(" WHERE TimeSheetMastList.WorkHrs<>0 ");
                if (FilterCond != "")
                {
                    sb.Append(FilterCond);
                }
                BraneBex.GetCommand(ref mCmd1);
                // Parameters are cleared after FilterCond is appended, so FilterCond must not
                // carry ? marks. Each block below adds its text and its parameter together.
                mCmd1.Parameters.Clear();

                if (mSheetId != "")
                {
                    sb.Append(" And TimeSheetMast.SheetId=?");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = Convert.ToInt32(mSheetId);
                }
                if (Invoiceable != "")
                {
                    sb.Append(" And TimeSheetMastList.Invoiceable=?");
                    mCmd1.Parameters.Add("@Invoiceable", OleDbType.Integer);
                    mCmd1.Parameters["@Invoiceable"].Value = Convert.ToInt32(Invoiceable);
                }
                if (EffFromDt != "" && EffToDt != "")
                {
                    sb.Append(" And TimeSheetMastList.EffectiveDt >=? And TimeSheetMastList.EffectiveDt<=? ");
                    mCmd1.Parameters.Add("@EffFromDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffFromDt"].Value = Convert.ToDateTime(EffFromDt);
                    mCmd1.Parameters.Add("@EffToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@EffToDt"].Value = Convert.ToDateTime(EffToDt);
                }

                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Order by empinfo.emp_name");
                mCmd1.CommandText = sb.ToString();
                objResult = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objResult;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// This function used for Date Wise Cost Summary Report - start
        /// </summary>
        /// <param name="FilterCond"></param>
        /// <param name="FromDt"></param>
        /// <param name="ToDt"></param>
        /// <param name="CostVar"></param>
        /// <param name="InfraVar"></param>
        /// <param name="strEmpStatus"></param>
        /// <param name="strAppStatus"></param>
        /// <returns></returns>
        public DataSet TSDateWiseCostSummaryReport(string FilterCond, string FromDt, string ToDt, string CostVar, string InfraVar, string strEmpStatus, string strAppStatus)
        {
            try
            {
                // Totals hours from DayWisePropSum rather than from the timesheet lines. The sum
                // of DayFactor is taken per employee, date, attendance times, group account and
                // pay rates, so one row comes out per combination.
                DataSet objResult = new DataSet();
                sb = new StringBuilder();
                sb.Append(" Select EmpInfo.Emp_t_Code EmpCode, EmpInfo.Emp_Name EmpName, DayWisePropSum.TransDate EfDate, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime,EmpGroup.GroupAccNo1 , Sum(DayWisePropSum.DayFactor) TotalHrs, ");
                sb.Append(getEmpPayCostQuery("Summary", CostVar, InfraVar));
                sb.Append(" From EmpInfo Inner join DayWisePropSum ");
                sb.Append(" ON  DayWisePropSum.EmpCode=EmpInfo.Emp_Code INNER JOIN EmpPay ");
                sb.Append(" ON EmpPay.Emp_Code=EmpInfo.Emp_Code INNER JOIN EmpGroup ");
                // masterVal is matched to GroupID, the same link the HR edit methods keep between
                // ProjId and MasterVal.
                sb.Append(" ON DayWisePropSum.masterVal=EmpGroup.GroupID INNER JOIN TimesheetMast ");
                // TimesheetMast is joined so the optional AppStatus filter below has a column to
                // test.
                sb.Append(" ON DayWisePropSum.SheetMastId = TimesheetMast.SheetmastId LEFT JOIN DailyAtten ");
                sb.Append(" ON DayWisePropSum.TransDate= DailyAtten.Dt  ");
                sb.Append(" AND DayWisePropSum.EmpCode=DailyAtten.Emp_Code ");
                // Rows with a zero DayFactor are left out. A day whose lines were all removed and
                // whose total was set to zero therefore drops out of this report.
                sb.Append(" Where DayWisePropSum.DayFactor<>0 ");
                if (FilterCond != "")
                {
                    sb.Append(FilterCond);
                }
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // As in the other reports, the date range applies only when both bounds are
                // non-empty.
                if (FromDt != "" && ToDt != "")
                {
                    sb.Append(" And DayWisePropSum.TransDate >=? And DayWisePropSum.TransDate<=? ");
                    mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDt);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(ToDt);
                }
                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }
                // Runs before GROUP BY is appended, so anything it adds stays in the WHERE clause.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" GROUP BY EmpInfo.Emp_t_Code, EmpInfo.Emp_Name , DayWisePropSum.TransDate , ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime,EmpGroup.GroupAccNo1, ");
                // Every non-aggregated select expression must also appear in GROUP BY. This helper
                // repeats the three EmpPay expressions from getEmpPayCostQuery, and the two must
                // change together.
                sb.Append(getEmpPayCostQueryForGroupBy(CostVar, InfraVar));
                // Newest dates first. Within a date no order is set.
                sb.Append(" order by DayWisePropSum.TransDate desc  ");
                mCmd1.CommandText = sb.ToString();
                objResult = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return objResult;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns the EmpPay rate columns and their sum with aliases. With CostVar "Rate" and
        /// InfraVar "Infra" it yields " EmpPay.Rate PerHrSal  ,EmpPay.Infra Inftracost,
        /// (EmpPay.Rate + EmpPay.Infra) TotalCost  ".
        /// </summary>
        private string getEmpPayCostQuery(string Type, string CostVar, string InfraVar)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" EmpPay.");
            sb.Append(CostVar);
            sb.Append(" PerHrSal  ,EmpPay.");
            sb.Append(InfraVar);
            sb.Append(" Inftracost, (EmpPay.");
            sb.Append(CostVar);
            sb.Append(" + EmpPay.");
            sb.Append(InfraVar);

            // Both branches close the sum and alias it TotalCost, and differ only in whitespace.
            if (Type == "Detail")
            {
                sb.Append(") TotalCost  ");
            }
            else {
                sb.Append(")  TotalCost  ");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the same three expressions as getEmpPayCostQuery without aliases and without a
        /// trailing comma, because it is the last item in the GROUP BY list.
        /// </summary>
        private string getEmpPayCostQueryForGroupBy(string CostVar, string InfraVar)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" EmpPay.");
            sb.Append(CostVar);
            sb.Append(" ,EmpPay.");
            sb.Append(InfraVar);
            sb.Append(" , (EmpPay.");
            sb.Append(CostVar);
            sb.Append(" + EmpPay.");
            sb.Append(InfraVar);
            sb.Append(") ");

            return sb.ToString();
        }

        /// <summary>
        /// This function used for Update TSTo Time By HR.
        /// </summary>
        /// <returns></returns>
        public bool UpdateTSToTimeByHR()
        {
            // Reads its inputs from instance fields the caller must set first. FromTime, ToTime,
            // workHrs, Invoiceable, HrRemark, HrEmp_code and SrNo cover the line. emp_code,
            // SheetMastId, ProjId, EffectiveDt and TotalworkHrs cover the day total.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                this.sb = new StringBuilder();
                sb.Append("UPDATE TimeSheetMastList SET  ");
                sb.Append(" FromTime = ?, ToTime = ?, workHrs = ?,  Invoiceable = ?, ");
                sb.Append(" HrRemark=?, HrEmp_code=? ");
                sb.Append(" WHERE SrNo = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@workHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@Invoiceable", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@HrRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@HrEmp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@FromTime"].IsNullable = true;
                mCmd1.Parameters["@ToTime"].IsNullable = true;

                // DateTime.MinValue means "no time" and is stored as NULL, which is why both time
                // parameters are marked nullable.
                if (FromTime != DateTime.MinValue)
                {
                    mCmd1.Parameters["@FromTime"].Value = FromTime;
                }
                else
                {
                    mCmd1.Parameters["@FromTime"].Value = DBNull.Value;
                }
                if (ToTime != null && ToTime != DateTime.MinValue)
                {
                    mCmd1.Parameters["@ToTime"].Value = ToTime;
                }
                else
                {
                    mCmd1.Parameters["@ToTime"].Value = DBNull.Value;
                }
                mCmd1.Parameters["@workHrs"].Value = workHrs;
                mCmd1.Parameters["@Invoiceable"].Value = Invoiceable;
                mCmd1.Parameters["@HrRemark"].Value = HrRemark;
                mCmd1.Parameters["@HrEmp_code"].Value = HrEmp_code;
                mCmd1.Parameters["@SrNo"].Value = SrNo;

                // Both updates run in one transaction. If either one throws, the catch rolls back,
                // so the line and its day total change together or not at all.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                sb.Append(" UPDATE DayWisePropSum SET DayFactor = ? ");
                sb.Append(" WHERE EmpCode = ? AND SheetMastId = ? ");
                sb.Append(" AND MasterVal = ? AND TransDate = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                // DayFactor is overwritten with TotalworkHrs, not adjusted. The caller must pass
                // the day's full new total for this employee, sheet, group and date, including the
                // edited line.
                mCmd1.Parameters["@DayFactor"].Value = TotalworkHrs;
                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                // ProjId of the line is stored as MasterVal in DayWisePropSum. This is the key the
                // summary report joins to EmpGroup.
                mCmd1.Parameters["@MasterVal"].Value = ProjId;
                mCmd1.Parameters["@TransDate"].Value = EffectiveDt;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
        }

        /// <summary>
        ///  This function used for Remove TS Entry By HR.
        /// </summary>
        /// <returns></returns>
        public bool RemoveTSEntryByHR()
        {
            // Deletes one timesheet line by SrNo and rewrites the matching day total in the same
            // transaction, using the same instance fields as UpdateTSToTimeByHR.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                this.sb = new StringBuilder();
                sb.Append("DELETE FROM TimeSheetMastList ");
                sb.Append(" WHERE SrNo = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = SrNo;

                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                sb.Append(" UPDATE DayWisePropSum SET DayFactor = ? ");
                sb.Append(" WHERE EmpCode = ? AND SheetMastId = ? ");
                sb.Append(" AND MasterVal = ? AND TransDate = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                // TotalworkHrs must already exclude the deleted line's hours. The DayWisePropSum
                // row is kept even when the new total is zero, and the summary report then skips
                // it because of its DayFactor<>0 condition.
                mCmd1.Parameters["@DayFactor"].Value = TotalworkHrs;
                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                mCmd1.Parameters["@MasterVal"].Value = ProjId;
                mCmd1.Parameters["@TransDate"].Value = EffectiveDt;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex)
            {
                // Undoes the delete if the day-total update fails, so a line is never removed
                // while its hours still count.
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
        }
        public DataTable GetGroupName()
        {
            try
            {
                // Returns group ids and names ordered by name. getDataTable takes the table out of
                // the returned DataSet.
                DataTable objResult = new DataTable();
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT GroupID, GroupName ");
                sb.Append(" FROM EmpGroup ");
                sb.Append(" ORDER  BY GroupName ");
                mCmd1.CommandText = sb.ToString();
                objResult = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return objResult;
            }
            catch (Exception ex)
            {
                // Returns null without storing the exception in ex, unlike the report and edit
                // methods.
                return null;
            }
        }
    }
}
