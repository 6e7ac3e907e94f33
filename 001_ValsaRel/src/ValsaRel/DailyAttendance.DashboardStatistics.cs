/*
 * Produces the attendance dashboard figures. Each public method writes SQL into the shared
 * StringBuilder sb, binds values on the shared command mCmd1 and runs the text through
 * objDB.ExecDataSet, then reshapes the result in memory where the screen needs it. The
 * placeholders are bare '?' marks, which are bound by position, not by name, so parameters must be
 * added in the same order the marks appear in the text. Caller filters and the fragment from
 * GlobalFunctions.SetEmpCheckerFilter("empinfo") are appended as raw SQL after a condition, so
 * each must be empty or start with a connective such as 'and'. On any exception the methods that
 * return data store it in the ex field and return null, so callers check for null and then read
 * ex.
 */
using System;
using System.Data.OleDb;
using System.Text;
using TorriTix;
using WebConnection;
using PelriZa;
using SpineEssData;
using System.Data;
using BridaFen;
using System.Data.SqlClient;

namespace ValsaRel
{
    public partial class DailyAttendance
    {

        /// <summary>
        /// Returns one row per month with the leave and absence share of attendance rows, plus a
        /// short month label. It runs two grouped queries over the same date range: one sums leave
        /// portions from DailyAttenView, and the other counts every DailyAtten row. It then divides
        /// the first by the second in memory.
        /// </summary>
        public DataTable GetAttenStatisticsByMonths(string pFilter, DateTime pFromDate, DateTime pToDate, string HODFltrDailyAttenView, string HODFltrDailyAtten)
        {
            DataSet mds = new DataSet();
            DataView dv1 = new DataView();
            DataView dv2 = new DataView();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                // Oracle has no month()/year() functions, so it groups on to_char text instead.
                // SQL Server and MySQL share the second form. Any other database type leaves sb
                // empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" select (SUM(DailyAttenView.Portion)*100) as LeavePerc, ");
                        sb.Append(" to_char(dt,'MM') as mnth,to_char(dt,'yyyy') as yr,'' as MonthNm from DailyAttenView, empinfo ");
                        sb.Append(" where empinfo.emp_code= DailyAttenView.emp_code ");
                        sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                        // Only these day types add to the numerator. Portion is summed and
                        // multiplied by 100 so that the later division by the day count yields a
                        // percentage directly.
                        sb.Append(" and DAType in ('PL','CL','SL','CO-','OL', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP','ABS') ");
                        sb.Append(pFilter);
                        // This query reads DailyAttenView, so it takes the HOD filter written for
                        // that view. The second query reads DailyAtten and takes HODFltrDailyAtten
                        // instead. Each filter has to refer to the table its own query uses.
                        sb.Append(HODFltrDailyAttenView);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by  to_char(dt,'MM'),to_char(dt,'yyyy') ");
                        sb.Append(" order by  to_char(dt,'yyyy'),to_char(dt,'MM') ");
                        break;
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                    case (byte)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select (SUM(DailyAttenView.Portion)*100) as LeavePerc, ");
                        sb.Append(" month(dt) as mnth,year(dt) as yr,'' as MonthNm from DailyAttenView, empinfo ");
                        sb.Append(" where empinfo.emp_code= DailyAttenView.emp_code ");
                        sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(" and DAType in ('PL','CL','SL','CO-','OL', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP','ABS') ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAttenView);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by  month(dt),year(dt) ");
                        sb.Append(" order by  year(dt),month(dt) ");
                        break;

                }

                // mCmd1 only carries the text and the parameter collection. ExecDataSet receives
                // both separately.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The order from date, then to date matches the two '?' marks in 'Dt >= ? and Dt
                // <= ?'.
                mCmd1.Parameters.Add("@fromDate1", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate1", OleDbType.Date).Value = pToDate;
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // dv1 keeps the first result table. mds is replaced so that the second query fills
                // a fresh DataSet.
                dv1 = mds.Tables[0].DefaultView;
                sb.Clear();
                mds = new DataSet();

                switch (BraneBex.GDatabaseType)
                {

                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        // The denominator counts all DailyAtten rows in the month for the filtered
                        // employees, whatever their type.
                        sb.Append(" select count(*) as TotCnt,to_char(DailyAtten.Dt,'MM') as Mnth,to_char(DailyAtten.Dt,'yyyy') as Yr ");
                        sb.Append(" from DailyAtten,empinfo  ");
                        sb.Append(" where empinfo.emp_code= DailyAtten.emp_code and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAtten);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by to_char(DailyAtten.Dt,'MM'),to_char(DailyAtten.Dt,'yyyy') ");
                        break;
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                    case (byte)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select count(*) as TotCnt,month(DailyAtten.Dt) as Mnth,year(DailyAtten.Dt) as Yr from DailyAtten,empinfo  ");
                        sb.Append(" where empinfo.emp_code= DailyAtten.emp_code and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAtten);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by month(DailyAtten.Dt),year(DailyAtten.Dt) ");
                        break;

                } //switch (GDatabaseType)

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate2", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate2", OleDbType.Date).Value = pToDate;
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                dv2 = mds.Tables[0].DefaultView;

                // Each month in dv1 is looked up in dv2 by month and year. For example, a summed
                // portion of 3.5 gives LeavePerc 350; with TotCnt 200 the result is 350 / 200 =
                // 1.75, rounded to 2 decimals.
                for (int i = 0; i < dv1.Count; i++)
                {
                    dv2.RowFilter = "Mnth=" + Convert.ToString(dv1[i]["mnth"]) + " and Yr=" + Convert.ToString(dv1[i]["yr"]);
                    // A month with no matching count row keeps its raw sum times 100. A count of
                    // zero sets the value to 0, which avoids dividing by zero.
                    if (dv2.Count > 0)
                    {
                        if (Convert.ToInt32(dv2[0]["TotCnt"]) > 0)
                            dv1[i]["LeavePerc"] = decimal.Round((Convert.ToDecimal(dv1[i]["LeavePerc"]) / Convert.ToDecimal(dv2[0]["TotCnt"])), 2);
                        else
                            dv1[i]["LeavePerc"] = 0;
                    }
                }

                for (int i = 0; i < dv1.Count; i++)
                {
                    // The label is the first three letters of the month name, a dash, and the last
                    // two digits of the year. For example, mnth 3 with a four-digit year ending in
                    // 24 gives "Mar-24". The code assumes yr has at least four characters.
                    dv1[i]["MonthNm"] = ((Microsoft.VisualBasic.DateAndTime.MonthName(Convert.ToInt32(dv1[i]["mnth"].ToString()), false).Substring(0, 3))) + "-" + (dv1[i]["yr"].ToString().Substring(2, 2));
                }

                // The writes went through DataRowView, so they changed the underlying table, and
                // the returned table already holds the percentages and labels. Row order comes
                // from the SQL order by: year, then month.
                return dv1.Table;

            }
            catch (Exception ex)
            {
                // The caller sees null and must read ex to learn what failed.
                this.ex = ex;
                return null;
            }
        }


        /// <summary>
        /// Builds a per-shift headcount for a day and the following day. The Today column holds the
        /// count for pTodayDate and the Tommorow column holds the count for the next day. A single
        /// union query returns both days, tagged by DayNm, and the two tagged sets are then merged
        /// into one row per shift code.
        /// </summary>
        public DataTable GetShiftDetailsForDashBoard(string pFilter, DateTime pTodayDate)
        {
            DataSet mds = new DataSet();
            DataView dv1 = new DataView();
            DataTable dt1 = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {

                sb.Append(" Select Count(*) as Cnt,Max(ShiftCode) as ShiftCode,'Today' as DayNm ");
                sb.Append(" ,Max(Shifts.InTime) as InTime,Max(Shifts.OutTime) as OutTime,Remark from ShiftTrans,Empinfo,Shifts");
                sb.Append(" where  ShiftTrans.emp_code=EmpInfo.emp_code and Shifts.ShiftId=ShiftTrans.ShiftId ");
                // The correlated subquery keeps, for each employee, only the shift assignment with
                // the latest date on or before the bound date. An employee therefore counts under
                // the shift last assigned to them.
                sb.Append(" and  Dt=(select max(dt) from ShiftTrans where ShiftTrans.emp_code = empinfo.emp_code and dt<= ?)");
                // The active-employee window is checked against DateTime.Today for both halves of
                // the union, not against pTodayDate or the day after it.
                sb.Append(" AND empinfo.do_left >= ? and empinfo.do_join <= ? ");
                sb.Append(pFilter);
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                // Grouping is by shift id and Remark, so one shift with two different remarks
                // yields two rows. Max() only lifts single values such as ShiftCode out of each
                // group.
                sb.Append(" group by ShiftTrans.shiftid");
                sb.Append(" ,Remark");
                sb.Append(" union all");
                sb.Append(" Select Count(*) as Cnt,Max(ShiftCode) as ShiftCode,'Tommorow'  as DayNm ");
                sb.Append(" ,Max(Shifts.InTime) as InTime,Max(Shifts.OutTime) as OutTime,Remark from ShiftTrans,Empinfo,Shifts ");
                sb.Append(" where  ShiftTrans.emp_code=EmpInfo.emp_code and Shifts.ShiftId=ShiftTrans.ShiftId ");
                sb.Append(" and Dt=(select max(dt) from ShiftTrans where ShiftTrans.emp_code = empinfo.emp_code and dt<= ?)");
                sb.Append(" AND empinfo.do_left >= ? and empinfo.do_join <= ? ");
                sb.Append(pFilter);
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" group by ShiftTrans.shiftid ");
                sb.Append(" ,Remark");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // There are six positional values: the date, today, today for the first half, then
                // the next day, today, today for the second half.
                mCmd1.Parameters.Add("@fromDate1", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@toDate1", OleDbType.Date).Value = pTodayDate.AddDays(1);
                mCmd1.Parameters.Add("@do_left1", OleDbType.Date).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = DateTime.Today.Date;
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                dv1 = mds.Tables[0].DefaultView;
                // The first pass creates a row for every shift worked on the first day, with
                // Tommorow set to 0. The second pass fills in or adds rows for the second day.
                dv1.RowFilter = "DayNm = 'Today'";

                dt1.Columns.Add(new DataColumn("ShiftCode"));
                dt1.Columns.Add(new DataColumn("InOutTime"));
                dt1.Columns.Add(new DataColumn("Today"));
                dt1.Columns.Add(new DataColumn("Tommorow"));
                dt1.Columns.Add(new DataColumn("Remark"));

                // For example, first-day rows A:10 and B:5 with second-day rows A:12 and C:3 end
                // as A (10, 12), B (5, 0) and C (0, 3).
                for (int i = 0; i < dv1.Count; i++)
                {
                    DataRow dr1;
                    dr1 = dt1.NewRow();
                    dr1["ShiftCode"] = Convert.ToString(dv1[i]["ShiftCode"]);
                    // Both times go through GlobalFunctions.FormatTime with the same format
                    // argument, and the results are wrapped as "( in - out )".
                    dr1["InOutTime"] = "( " + GlobalFunctions.FormatTime(Convert.ToString(dv1[i]["InTime"]), 106) + " - " + GlobalFunctions.FormatTime(Convert.ToString(dv1[i]["OutTime"]), 106) + " )";
                    dr1["Today"] = dv1[i]["Cnt"];
                    dr1["Tommorow"] = 0;
                    dr1["Remark"] = Convert.ToString(dv1[i]["Remark"]);

                    dt1.Rows.Add(dr1);
                }


                dv1.RowFilter = "DayNm = 'Tommorow'";
                for (int i = 0; i < dv1.Count; i++)
                {
                    DataView dv2 = new DataView();
                    dv2 = new DataView(dt1);
                    // Matching uses ShiftCode alone. When several rows share a code, only the
                    // first one in view order receives the second-day count.
                    dv2.RowFilter = " ShiftCode='" + dv1[i]["ShiftCode"].ToString() + "'";
                    if (dv2.Count > 0)
                    {
                        dv2[0]["Tommorow"] = dv1[i]["Cnt"];
                        // The second day's Remark replaces the first day's remark on a matched
                        // row.
                        dv2[0]["Remark"] = Convert.ToString(dv1[i]["Remark"]);
                    }
                    else
                    {
                        // A shift that appears only on the second day gets a new row with Today
                        // set to 0 and its own time range.
                        DataRow dr1;
                        dr1 = dt1.NewRow();
                        dr1["ShiftCode"] = Convert.ToString(dv1[i]["ShiftCode"]);
                        dr1["InOutTime"] = "( " + GlobalFunctions.FormatTime(Convert.ToString(dv1[i]["InTime"]), 106) + " - " + GlobalFunctions.FormatTime(Convert.ToString(dv1[i]["OutTime"]), 106) + " )";
                        dr1["Today"] = 0;
                        dr1["Tommorow"] = dv1[i]["Cnt"];
                        dr1["Remark"] = Convert.ToString(dv1[i]["Remark"]);

                        dt1.Rows.Add(dr1);
                    }
                }


                return dt1;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }


        /// <summary>
        /// Lists employees whose late marks in the month and year of pDate sum to a nonzero value.
        /// Each employee is paired with their first-stage attendance approver, sorted by total late
        /// marks descending and then by name, and capped at Empcount rows when Empcount is
        /// positive.
        /// </summary>
        public DataTable GetEmpWithMostLateRemarks(string pFilter, DateTime pDate, int Empcount)
        {
            DataSet mds = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            string TopSelector = "";
            try
            {
                // When Empcount is zero or negative, every database type returns all qualifying
                // employees.
                if (Empcount > 0)
                {
                    TopSelector = "Top " + Empcount;
                }
                else
                {
                    TopSelector = "";
                }

                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        // Oracle has no TOP, so the ordered query is wrapped in an outer select
                        // and cut with rownum. Because the order by sits inside the wrapper, the
                        // rows kept are the highest totals.
                        sb.Append(" select " + (Empcount > 0 ? "* from ( select " : "") + " Max(EmpInfo.emp_name) as emp_name,Max(EmpInfo.emp_t_code) as emp_t_code,");
                        sb.Append(" sum(LateMark) as CntLateMark, Max(EmpInfo.photo) as photo,AprEmpinfo.emp_t_code as Apremptcode,AprEmpinfo.emp_name as AprName from DailyAtten,EmpInfo ");
                        // The inner joins drop employees with no stage-1 attendance approver. An
                        // employee with several such approvers appears once per approver, because
                        // the approver columns are part of the group by.
                        sb.Append(" INNER JOIN WorkFlow_EmpInfo  ON WorkFlow_EmpInfo.emp_code = empinfo.Emp_Code  ");
                        sb.Append(" INNER JOIN  WorkFlow_Rule  ON WorkFlow_Rule.w_Stage = 1    AND  WorkFlow_Rule.WorkModule_ID =" + (byte)SpineWorkFlow.WorkFlowRules.Modules.Attendance);
                        sb.Append(" and WorkFlow_EmpInfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append("  Inner join empinfo AprEmpinfo  ON AprEmpinfo.Emp_Code = WorkFlow_EmpInfo.apr_emp_code ");
                        sb.Append(" where EmpInfo.emp_code=DailyAtten.emp_code ");
                        sb.Append(" and to_char(Dt,'MM')= ? and to_char(Dt,'yyyy')= ? ");
                        sb.Append(pFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" Group by DailyAtten.emp_code ");
                        sb.Append(" ,WorkFlow_EmpInfo.apr_emp_code,AprEmpinfo.emp_t_code,AprEmpinfo.emp_name ");
                        // Months with a total of zero are excluded. The sort then puts the largest
                        // totals first.
                        sb.Append(" Having Sum(LateMark)<>0 ");
                        sb.Append(" Order by Sum(LateMark) desc,Max(EmpInfo.emp_name) ");
                        if (Empcount > 0) sb.Append(" ) where rownum <= " + Empcount);
                        break;
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                    case (byte)BraneBex.GetDatabaseType.MySQL:
                        // SQL Server uses TOP after select. MySQL gets an empty prefix here and a
                        // limit clause at the end instead.
                        sb.Append(" select " + (BraneBex.GDatabaseType == (byte)BraneBex.GetDatabaseType.MySQL ? "" : TopSelector) + " Max(EmpInfo.emp_name) as emp_name,Max(EmpInfo.emp_t_code) as emp_t_code,");
                        sb.Append(" sum(LateMark) as CntLateMark, Max(EmpInfo.photo) as photo,AprEmpinfo.emp_t_code as Apremptcode,AprEmpinfo.emp_name as AprName from DailyAtten,EmpInfo ");
                        sb.Append(" INNER JOIN WorkFlow_EmpInfo  ON WorkFlow_EmpInfo.emp_code = empinfo.Emp_Code  ");
                        sb.Append(" INNER JOIN  WorkFlow_Rule  ON WorkFlow_Rule.w_Stage = 1    AND  WorkFlow_Rule.WorkModule_ID = " + (byte)SpineWorkFlow.WorkFlowRules.Modules.Attendance);
                        sb.Append(" and WorkFlow_EmpInfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append("  Inner join empinfo AprEmpinfo  ON AprEmpinfo.Emp_Code = WorkFlow_EmpInfo.apr_emp_code ");
                        sb.Append(" where EmpInfo.emp_code=DailyAtten.emp_code ");
                        sb.Append(" and Month(Dt)= ? and Year(Dt)= ? ");
                        sb.Append(pFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" Group by DailyAtten.emp_code ");
                        sb.Append(" ,WorkFlow_EmpInfo.apr_emp_code,AprEmpinfo.emp_t_code,AprEmpinfo.emp_name ");
                        sb.Append(" Having Sum(LateMark)<>0 ");
                        sb.Append(" Order by Sum(LateMark) desc,Max(EmpInfo.emp_name) ");
                        if (Empcount > 0 && BraneBex.GDatabaseType == (byte)BraneBex.GetDatabaseType.MySQL) sb.Append(" limit " + Empcount);
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Month is bound first and Year second, matching the order of the two '?'
                // comparisons.
                mCmd1.Parameters.Add("@Month", OleDbType.Integer).Value = pDate.Month;
                mCmd1.Parameters.Add("@Year", OleDbType.Integer).Value = pDate.Year;
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return mds.Tables[0];

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }


        /// <summary>
        /// Returns four counts of swipe requests, tagged by CntType. They are: all in-process
        /// requests, in-process requests applied this month, in-process requests applied last
        /// month, and all requests applied last month. ReqType 2 is excluded from every count.
        /// </summary>
        public DataSet GetSwipeRequestStatistics(string strFilter)
        {
            DataSet mds = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" select 'OverAllInProcessCnt' as CntType, count(*) as Cnt ");
                // The overall count has no date bounds. Its block also adds no '?' marks, so
                // binding starts with the current-month block.
                sb.Append(" from AttenSwipeTrans,empinfo where empinfo.emp_code=AttenSwipeTrans.emp_code and AppStatus='I' and ReqType<>2 ");
                sb.Append(" " + strFilter + " ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" Union all ");

                sb.Append(" select 'CurrMnthInProcessCnt' as CntType,count(*) as Cnt ");
                sb.Append(" from AttenSwipeTrans,empinfo where empinfo.emp_code=AttenSwipeTrans.emp_code and AppStatus='I' and");
                sb.Append(" ( App_date>= ? and App_date<= ? ) and ReqType<>2 ");
                sb.Append(" " + strFilter + " ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" Union all ");

                sb.Append(" select 'PastMnthInProcessCnt' as CntType,count(*) as Cnt ");
                sb.Append(" from AttenSwipeTrans,empinfo where empinfo.emp_code=AttenSwipeTrans.emp_code and AppStatus='I' and");
                sb.Append(" ( App_date>= ? and App_date<= ? ) and ReqType<>2 ");
                sb.Append(" " + strFilter + " ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" Union all ");

                sb.Append(" select 'PastMnthCnt' as CntType,count(*) as Cnt ");
                sb.Append(" from AttenSwipeTrans,empinfo where empinfo.emp_code=AttenSwipeTrans.emp_code and");
                sb.Append(" ( App_date>= ? and App_date<= ? ) and ReqType <> 2 ");
                sb.Append(" " + strFilter + " ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // The bounds come from the current clock. If now is in March, values 1 and 2 are
                // March 1 and March 31 (first of month, plus one month, minus one day). Values 3
                // to 6 are February 1 and the last day of February, which are used twice for the
                // two last-month blocks.
                mCmd1.Parameters.Add("@AppDate1", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1);
                mCmd1.Parameters.Add("@AppDate2", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(1).AddDays(-1);
                mCmd1.Parameters.Add("@AppDate3", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(-1);
                mCmd1.Parameters.Add("@AppDate4", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddDays(-1);
                mCmd1.Parameters.Add("@AppDate5", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(-1);
                mCmd1.Parameters.Add("@AppDate6", OleDbType.Date).Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddDays(-1);

                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // The DataSet holds a single union table. Callers pick rows by their CntType text.
                return mds;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns a two-row table of normal and overtime hours for the date range, or an empty
        /// table when the first row's TotHrs is empty.
        /// </summary>
        public DataTable GetHRAndOTHoursForPeriod(string pFilter, DateTime pFromDate, DateTime pToDate)
        {
            DataSet dsHour = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" select ");
                sb.Append(BuildString("DailyAtten.TotHrs") + " as TotHrs,");
                sb.Append(BuildString("DailyAtten.OtHrs") + " as OtHrs");
                sb.Append(" from DailyAtten,empinfo where empinfo.emp_code=DailyAtten.emp_code ");
                sb.Append(pFilter);
                sb.Append(" and ( DailyAtten.Dt>= ? and DailyAtten.Dt<= ? ) ");
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = pToDate;

                dsHour = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                DataTable dt1 = new DataTable();
                // Only the first row is read. Convert.ToString turns DBNull into "", so a null
                // TotHrs skips the table build. If no row comes back at all, indexing Rows[0]
                // throws and the method returns null.
                if (Convert.ToString(dsHour.Tables[0].Rows[0]["TotHrs"]) != "")
                {
                    dt1.Columns.Add(new DataColumn("HrsType"));
                    dt1.Columns.Add(new DataColumn("Hrs"));

                    DataRow dRow;

                    dRow = dt1.NewRow();
                    dRow["HrsType"] = "Normal Hours";
                    dRow["Hrs"] = dsHour.Tables[0].Rows[0]["TotHrs"];
                    dt1.Rows.Add(dRow);

                    dRow = dt1.NewRow();
                    dRow["HrsType"] = "OT Hours";
                    dRow["Hrs"] = dsHour.Tables[0].Rows[0]["OtHrs"];
                    dt1.Rows.Add(dRow);
                }

                // When the check fails, the returned table has no columns and no rows.
                return dt1;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }


        /// <summary>
        /// Counts, per group caption, the employees whose DailyAtten row for the date matches the
        /// InTime and OutTime conditions. The method checks each of the three group columns Group1
        /// to Group3 and merges the results.
        /// </summary>
        public DataTable GetEmergencyTeamEmpCount(string pFilter, DateTime pTodayDate)
        {
            DataSet mds = new DataSet();
            DataView dv1 = new DataView();
            DataTable dt1 = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append("");
                // Each pass adds one union block joined on empinfo.Group1, Group2 or Group3, so
                // the text ends up with three blocks and nine '?' marks.
                for (int i = 1; i <= 3; i++)
                {
                    if (i != 1)
                    {
                        sb.Append(" Union	All ");
                    }

                    sb.Append(" Select	GroupCaption, Count(empinfo.emp_code) cnt ");
                    sb.Append(" From	empinfo ");
                    sb.Append(" Inner Join GroupMultiMast On GroupMultiMast.GroupMultiId = empinfo.Group" + i.ToString());
                    sb.Append(" Inner Join MultiGroupTypeMaster On MultiGroupTypeMaster.ID = GroupMultiMast.GroupMultiType ");
                    sb.Append(" INNER JOIN DailyAtten ON DailyAtten.emp_code = empinfo.emp_code ");
                    // All three marks in a block are bound to pTodayDate: the row's date must
                    // equal it, InTime must be later than it, and OutTime must equal it.
                    sb.Append(" WHERE	DailyAtten.dt = ?  and DailyAtten.InTime > ? and DailyAtten.OutTime = ? ");
                    sb.Append(pFilter);
                    sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                    sb.Append(" Group	By GroupCaption ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The values are added three per block, in the order dt, InTime, OutTime, repeated
                // for each of the three blocks.
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@InTime1", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@OutTime1", OleDbType.Date).Value = pTodayDate;


                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@InTime2", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@OutTime2", OleDbType.Date).Value = pTodayDate;

                mCmd1.Parameters.Add("@dt3", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@InTime3", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@OutTime3", OleDbType.Date).Value = pTodayDate;
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                DataTable dt = mds.Tables[0];


                // ToTable with distinct set collapses rows that match on both caption and count.
                // For example, "X" with a count of 4 from Group1 and from Group2 becomes one row.
                // If the counts were 4 and 2, both rows would stay.
                dt1 = new DataView(dt).ToTable(true, "GroupCaption", "cnt");


                return dt1;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }



        /// <summary>
        /// Despite its name, the method returns employee rows rather than a count: emp_t_code and
        /// emp_name for employees whose Group4 links to a GroupMultiMast entry with a matching type
        /// row.
        /// </summary>
        public DataTable GetEmergencyPersonnelEmpCount(string pFilter)
        {
            DataSet mds = new DataSet();
            DataView dv1 = new DataView();
            DataTable dt1 = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append("");

                sb.Append(" Select	empinfo.emp_t_code, empinfo.emp_name ");
                sb.Append(" From	empinfo ");
                sb.Append(" Inner Join GroupMultiMast On GroupMultiMast.GroupMultiId = empinfo.Group4 ");
                sb.Append(" Inner Join MultiGroupTypeMaster On MultiGroupTypeMaster.ID = GroupMultiMast.GroupMultiType ");
                // The always-true condition lets pFilter and the checker fragment start with
                // 'and', even though nothing else precedes them.
                sb.Append(" WHERE	1=1 ");
                sb.Append(pFilter);
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The query has no '?' marks, so it runs with an empty parameter collection.
                mds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                DataTable dt = mds.Tables[0];

                dt1 = dt;


                return dt1;

            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        public int Location_TransId { get; set; }
        public int Location_emp_code { get; set; }

        public double Location_LatiCoords { get; set; }
        public double Location_LangCoords { get; set; }
        public string Location_locationInfo { get; set; }

        public byte Location_InOutFlag { get; set; }
        public byte Location_FenceFlag { get; set; }

        public DateTime Location_EntryDate { get; set; }
        public DateTime Location_EntryDateTime { get; set; }
        public int Location_FenceId { get; set; }

        public string MobEmpRemark { get; set; }

        /// <summary>
        /// Configures the caller's SqlDataSource to list location entries newest first, rather than
        /// returning data. The method sets the select text, the positional parameters, the provider
        /// and the connection, and then hands the source to objDB.GetSqlDataSource. Any exception
        /// is swallowed without setting ex, so the source may be left partly configured.
        /// </summary>
        public void fillLocationStatusList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string mFilter, string fromDate = "", string endDate = "", bool isCallFromApr = false, int pAprEmpCode = 0)
        {
            try
            {
                sb = new StringBuilder();

                // SELECT (LocationStatusList.AppliedBy, LocationStatusList.AppliedByEmpCode) are added for restricting data to users
                sb.Append(" SELECT");
                // In approver mode the extra workflow joins can repeat a location row once per
                // matching workflow row. DISTINCT collapses those repeats.
                if (isCallFromApr)
                {
                    sb.Append(" DISTINCT");
                }
                sb.Append(" LocationStatusList.TransId, LocationStatusList.emp_code, LocationStatusList.LatiCoords, LocationStatusList.LangCoords, ");
                sb.Append(" LocationStatusList.locationInfo, LocationStatusList.EntryDt, LocationStatusList.EntryTime, LocationStatusList.InOutFlag , ");
                sb.Append(" Attendence.MobEmpRemark,Empinfo.emp_code,Empinfo.emp_t_code,Empinfo.emp_name ");
                sb.Append(" ,LocationStatusList.AppliedBy, LocationStatusList.AppliedByEmpCode ");
                sb.Append(" FROM LocationStatusList ");
                sb.Append(" INNER JOIN Attendence ON Attendence.SrNo=LocationStatusList.SrNo ");
                sb.Append(" INNER JOIN Empinfo ON Empinfo.emp_code=LocationStatusList.emp_code ");
                if (isCallFromApr)
                {
                    sb.Append(" INNER JOIN WorkFlow_EmpInfo ");
                    sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                    sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
                }
                sb.Append(" WHERE 1=1 ");
                if (isCallFromApr)
                {
                    // These two marks are bound first, to the attendance module id and
                    // pAprEmpCode. Together they keep only employees whose approver, at a level
                    // other than EmpDefAuthorized, is pAprEmpCode.
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> "+(byte)BraneBex.WorkFlow.EmpDefAuthorized +"  ");
                }
                // mFilter sits between the approver marks and the date marks, and the code adds no
                // parameter for it.
                sb.Append(mFilter);
                // The parameters are cleared and then re-added in the same order their '?' marks
                // appear in the text.
                mSqlDataSource1.SelectParameters.Clear();
                if (isCallFromApr)
                {
                    mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", System.TypeCode.Int32, ((byte)SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
                    mSqlDataSource1.SelectParameters.Add("@AprEmpCode", System.TypeCode.Int32, pAprEmpCode.ToString());

                }
                // The date range applies only when both strings are non-empty. If only one is
                // given, no date filter is added.
                if (fromDate != "" && endDate != "")
                {
                    sb.Append(" AND LocationStatusList.EntryDt >= ? and  LocationStatusList.EntryDt <= ?  ");
                    // Each string is parsed with Convert.ToDateTime and turned back into text,
                    // because SelectParameters take string default values with a declared type. A
                    // string that cannot be parsed throws and is swallowed by the catch.
                    mSqlDataSource1.SelectParameters.Add("@FromDate", System.TypeCode.DateTime, Convert.ToDateTime(fromDate).ToString());
                    mSqlDataSource1.SelectParameters.Add("@ToDate", System.TypeCode.DateTime, Convert.ToDateTime(endDate).ToString());
                }

                sb.Append(" ORDER BY EntryTime DESC ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                // The provider name and the connection string mProvider are set before the
                // hand-off, so the data source runs against the same database as objDB.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
        }

    }
}
