/*
 * Builds attendance reports and lists for the DailyAttendance page class. These cover IP address
 * and machine-name lookup lists, a yearly HTML calendar grid of day markers, daily present, late
 * and absent counts for one approver, employees with no punch on a date, recent absentee and
 * late-mark summaries, and reading and saving each employee's card-punch setting. Most methods
 * reset the shared sb builder, fill the shared mCmd1 command through
 * WebConnection.BraneBex.GetCommand, append SQL text together with its '?' placeholders, and run
 * it through objDB.ExecDataSet. OleDb binds '?' placeholders by position, so in every query the
 * parameters must be added in the exact order their placeholders appear. Because sb and mCmd1 are
 * instance fields reused by each call, one call's text and parameters are overwritten by the next.
 * The data-returning methods catch every exception and return null, so callers must check for null
 * rather than expect an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region Functions/Procedures

        /// <summary>
        /// Returns a DataSet with two single-column tables, both read from the attendence table and
        /// sorted ascending: IPList (distinct UserIPAdd) and MachineList (distinct UserMacName).
        /// Any exception during either query discards the partial result and returns null.
        /// </summary>
        public DataSet IPListAttendance()
        {
            DataSet dsIP = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT UserIPAdd FROM attendence ");
                sb.Append(" WHERE UserIPAdd IS NOT NULL ");

                // Only SQL Server gets the extra OR UserIPAdd <> '' clause; every other database
                // type keeps the plain IS NOT NULL filter.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" OR UserIPAdd <> '' ");
                        break;                
                }
                
                sb.Append(" ORDER BY UserIPAdd ");
                mCmd1.CommandText = sb.ToString();
                // The parameter list is cleared once here. Neither query in this method has
                // placeholders, so the second query reuses the same empty collection.
                mCmd1.Parameters.Clear();
                dsIP.Tables.Add(TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));
                // Tables are renamed by index, so Tables[0] is always the IP query and Tables[1]
                // the machine query. Callers can then address them by name.
                dsIP.Tables[0].TableName = "IPList";

                // Clearing reuses the same builder for the second query; without it the
                // machine-name SQL would be appended to the IP SQL.
                sb.Clear();
                sb.Append(" SELECT DISTINCT UserMacName FROM attendence WHERE UserMacName IS NOT NULL ");

                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" OR UserMacName <> '' ");
                        break;
                }
                
                sb.Append(" ORDER BY UserMacName ");
                mCmd1.CommandText = sb.ToString();
                dsIP.Tables.Add(TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));
                dsIP.Tables[1].TableName = "MachineList";

                return dsIP;
            }
            catch (Exception)
            {
                dsIP = null;
                return null;
            }
        }

        /// <summary>
        /// Configures the caller's SqlDataSource in place rather than returning data. It sets the
        /// select text for all AttenTypeMaster rows ordered by SpineType, takes the provider name
        /// from objDB and the connection string from mProvider, and then passes the source to
        /// objDB.GetSqlDataSource. The query has no placeholders, and SelectParameters are not
        /// cleared here.
        /// </summary>
        public void FillAttenType(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();
            sb.Append(" Select AttenTypeId,SpineType,UserAttenType,TypeDesc, ");
            sb.Append(" DefaultFlag,ColourValue from AttenTypeMaster order by  SpineType");
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Renders an HTML table with one row per month from dtFromDate to dtToDate and 31 day
        /// columns, colouring each day cell from the employee's dashboard attendance rows. Data
        /// comes from one DailyAttendenceDashboard call covering the whole range; each day is then
        /// looked up in a DataView by its date. When there is no data it returns an empty builder,
        /// not null, so callers can append the result directly.
        /// </summary>
        public StringBuilder FillYearlyAttenSheet(int mEmpCode, string mName, DateTime dtFromDate, DateTime dtToDate,
                                                  string strFilterCondi, bool IsCallForArchive = false)
        {
            BridaFen.HomePageComp p1MyAtten = new BridaFen.HomePageComp(mProvider);
            DataSet dsAttend;
            DateTime dtDate;
            DateTime dtTo;
            DataView dv = new DataView();

            dtDate = dtFromDate;
            dtTo = dtToDate;

            // Both dates are turned into text with the current culture's default format before
            // being passed on, together with the filter condition.
            dsAttend = p1MyAtten.DailyAttendenceDashboard(mEmpCode, dtDate.ToString(), dtTo.ToString(),strFilterCondi);

            // A null DataSet or an empty first table ends the method early with an empty
            // StringBuilder, so no header row is drawn for an employee with no data.
            if (dsAttend == null || dsAttend.Tables[0].Rows.Count <= 0)
                return new StringBuilder();

            dv.Table = dsAttend.Tables[0];

            StringBuilder sbAtten = new StringBuilder();

            sbAtten.Append("<table class='cGraphTable' width='100%'>");
            sbAtten.Append("<tr>");
            sbAtten.Append("<td width='3%'>Month Year</td>");

            // The header always has 31 day columns whatever the month, so every month row below
            // must also emit exactly 31 day cells to stay aligned.
            for (int i = 1; i <= 31; i++)
            {
                sbAtten.Append("<td class='cHeadRow cDayNum'>");
                sbAtten.Append(i);
                sbAtten.Append("</td>");
            }
            sbAtten.Append("</tr>");
            sbAtten.Append("<tr>");

            // dtDate is advanced inside the day loop, so each pass of this loop draws one month
            // and leaves dtDate on the first day of the next month. The to-date is only tested
            // here, so the last month is drawn to its end even when dtToDate falls mid-month.
            while (dtDate <= dtTo)
            {
                int mMonth;

                mMonth = dtDate.Month;

                sbAtten.Append("<td class='cRow cMonthName'>");
                sbAtten.Append(DateAndTime.MonthName(dtDate.Month, true) + "&nbsp;" + dtDate.Year);
                sbAtten.Append("</td>");

                // Cell index i tracks the day of the month. Once i reaches dtDate.Day, each pass
                // draws that day and moves dtDate forward by one, keeping i equal to dtDate.Day.
                for (int i = 1; i <= 31; i++)
                {
                    // Leading blank cells cover a start date that is not the 1st. For example, a
                    // dtFromDate of 15 March gives 14 empty cells before the cell for the 15th.
                    if (i < dtDate.Day)
                    {
                        sbAtten.Append("<td class='cRow cColorRow' ></td>");
                        continue;
                    }

                    sbAtten.Append("<td class='cRow cColorRow' >");

                    // The filter matches the dt column against dtDate's default string form; only
                    // the first matching row, dv[0], is used for the cell. A day with no row gets
                    // an empty cell.
                    dv.RowFilter = "dt='" + dtDate + "'";
                    if (dv.Count > 0)
                    {
                        // A late mark takes priority over the day types, but only when no filter
                        // condition was given. The marker then uses a fixed colour, and the
                        // tooltip reads date, weekday abbreviation and LateMark.
                        if (strFilterCondi.Trim() == "" && Conversion.Val(Convert.ToString(dv[0]["LateMark"])) > 0)
                        {
                            sbAtten.Append("<div class='cMarker' style='background:");
                            sbAtten.Append("#CCCCFF");
                            sbAtten.Append("' data-toggle='tooltip' data-placement='top' title='");
                            sbAtten.Append(
                                TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(dv[0]["Dt"]), (int) TorriTix.GlobalFunctions.dateFormat.ddmmyyyy));
                            sbAtten.Append(Convert.ToDateTime(dv[0]["Dt"]).DayOfWeek.ToString().Substring(0, 3));
                            sbAtten.Append(" ");                        
                            sbAtten.Append(" LateMark");
                        }
                        else
                        {
                            // When the two half-day types differ and the second one is not '---',
                            // the cell is split into two markers, cMarker1 and cMarker2, each with
                            // its own colour and description. Otherwise a single marker shows the
                            // first type.
                            if (Convert.ToString(dv[0]["UDAType1"]) != Convert.ToString(dv[0]["UDAType2"]) && Convert.ToString(dv[0]["UDAType2"]) != "---")
                            {
                                sbAtten.Append("<div class='cMarker1' style='background:");
                                sbAtten.Append(Convert.ToString(dv[0]["ColourValue1"]));
                                sbAtten.Append("' data-toggle='tooltip' data-placement='top' title='");
                                sbAtten.Append(
                                    TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(dv[0]["Dt"]), (int)TorriTix.GlobalFunctions.dateFormat.ddmmyyyy));
                                sbAtten.Append(" ");
                                sbAtten.Append(Convert.ToDateTime(dv[0]["Dt"]).DayOfWeek.ToString().Substring(0, 3));
                                sbAtten.Append(" ");                            
                                sbAtten.Append(Convert.ToString(dv[0]["TypeDesc1"]));
                                sbAtten.Append("'> </div> ");
                                
                                sbAtten.Append("<div class='cMarker2' style='background:");
                                sbAtten.Append(Convert.ToString(dv[0]["ColourValue2"]));
                                sbAtten.Append("' data-toggle='tooltip' data-placement='top' title='");
                                sbAtten.Append(
                                    TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(dv[0]["Dt"]), (int)TorriTix.GlobalFunctions.dateFormat.ddmmyyyy));
                                sbAtten.Append(" ");
                                sbAtten.Append(Convert.ToDateTime(dv[0]["Dt"]).DayOfWeek.ToString().Substring(0, 3));
                                sbAtten.Append(" ");                            
                                sbAtten.Append(Convert.ToString(dv[0]["TypeDesc2"]));
                            }
                            else
                            {
                                sbAtten.Append("<div class='cMarker' style='background:");
                                sbAtten.Append(Convert.ToString(dv[0]["ColourValue1"]));
                                sbAtten.Append("' data-toggle='tooltip' data-placement='top' title='");
                                sbAtten.Append(
                                    TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(dv[0]["Dt"]), (int)TorriTix.GlobalFunctions.dateFormat.ddmmyyyy));
                                sbAtten.Append(" ");
                                sbAtten.Append(Convert.ToDateTime(dv[0]["Dt"]).DayOfWeek.ToString().Substring(0, 3));
                                sbAtten.Append(" ");
                                sbAtten.Append(Convert.ToString(dv[0]["TypeDesc1"]));
                            }
                        }
                        // Closes the title attribute and the div opened by whichever branch ran.
                        // The split case already closed its first div, so this ends the second
                        // one.
                        sbAtten.Append("'> </div> ");
                    }

                    sbAtten.Append("</td>");

                    // At the month's last day the row is padded to 31 cells. For example, February
                    // 2024 has 29 days, so 2 blank cells follow. dtDate then moves to the 1st of
                    // the next month and the row ends.
                    if (DateTime.DaysInMonth(dtDate.Year,dtDate.Month) == i)
                    {
                        for (int j = 0; j < 31-DateTime.DaysInMonth(dtDate.Year,dtDate.Month); j++)
                        {
                            sbAtten.Append("<td class='cRow cColorRow' ></td>");
                        }

                        dtDate = dtDate.AddDays(1);
                        break;
                    }
                    
                    // On any other day, move to the next day and continue with the next cell of
                    // the same row.
                    dtDate = dtDate.AddDays(1);
                    if (mMonth != dtDate.Month && i!=31)
                    {
                        dtDate = dtDate.AddDays(-1);
                    }
                    // Cell 31 is the last column, so the day loop never draws more than 31 cells.
                    if (i == 31)
                        break;
                }
                sbAtten.Append("</tr>");
            }
            sbAtten.Append("</table>");
            return sbAtten;
        }

        /// <summary>
        /// For one date, returns counts of the employees whose approver is EmpapproverCode, as
        /// three rows. Present means punched with no late mark, Latemark means punched with a late
        /// mark set, and Absent means status 'A' with no punched DailyAtten row that date. The
        /// three SELECTs are joined with UNION; because each carries a different DayMark label,
        /// equal counts are never merged into one row. An exception returns null.
        /// </summary>
        public DataSet DailyCount(DateTime dt1, int EmpapproverCode)
        {
            sb = new StringBuilder();
            DataSet dsActSP = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                
                // Access and SQL Server share the nested, parenthesised INNER JOIN form, which
                // Access requires. MySQL gets the same logic written as comma joins, with the join
                // conditions moved into WHERE.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        
                        sb.Append(" SELECT Count(DailyAtten.emp_code) as mCount,'Present' as DayMark ");
                        sb.Append(" FROM ((WorkFlow_EmpInfo INNER JOIN WorkFlow_Rule ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id) INNER JOIN DailyAtten ");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = DailyAtten.emp_code) ");
                        sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" AND DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.LateMark = 0 ");
                        sb.Append(" AND DailyAtten.CardPunch > 0 ");

                        sb.Append(" union ");

                        sb.Append(" SELECT Count(DailyAtten.emp_code) as mCount,'Latemark' as DayMark ");
                        sb.Append(" FROM ((WorkFlow_EmpInfo INNER JOIN WorkFlow_Rule ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id) INNER JOIN DailyAtten ");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = DailyAtten.emp_code) ");
                        sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" AND DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.LateMark <> 0 ");
                        sb.Append(" AND DailyAtten.CardPunch > 0 ");

                        sb.Append(" union ");

                        // Absence is found by exclusion: active employees in the approver's chain
                        // whose emp_code is not among the DailyAtten rows punched on the date.
                        // Here the date placeholder comes before the module and approver
                        // placeholders.
                        sb.Append(" SELECT count(empinfo.emp_code)  as mCount, 'Absent' as DayMark ");
                        sb.Append(" FROM ((WorkFlow_EmpInfo INNER JOIN WorkFlow_Rule ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id) INNER JOIN empinfo ");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code) ");
                        sb.Append(" where empStatus='A' ");
                        sb.Append(" AND empinfo.emp_code not in ");
                        sb.Append(" (SELECT DailyAtten.emp_code FROM DailyAtten WHERE ");
                        sb.Append(" DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.CardPunch > 0) ");
                        sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");

                        break;

                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:

                        sb.Append(" SELECT Count(DailyAtten.emp_code) as mCount,'Present' as DayMark ");
                        sb.Append(" FROM WorkFlow_EmpInfo,WorkFlow_Rule,DailyAtten ");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = DailyAtten.emp_code ");
                        sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" AND DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.LateMark = 0 ");
                        sb.Append(" AND DailyAtten.CardPunch > 0 ");

                        sb.Append(" union ");

                        sb.Append(" SELECT Count(DailyAtten.emp_code) as mCount,'Latemark' as DayMark ");
                        sb.Append(" FROM WorkFlow_EmpInfo,WorkFlow_Rule,DailyAtten ");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = DailyAtten.emp_code ");
                        sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" AND DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.LateMark <> 0 ");
                        sb.Append(" AND DailyAtten.CardPunch > 0 ");

                        sb.Append(" union ");

                        sb.Append(" SELECT count(empinfo.emp_code)  as mCount, 'Absent' as DayMark ");
                        sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule, empinfo ");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                        sb.Append(" AND empStatus='A' ");
                        sb.Append(" AND empinfo.emp_code not in ");
                        sb.Append(" (SELECT DailyAtten.emp_code FROM DailyAtten WHERE ");
                        sb.Append(" DailyAtten.Dt = ? ");
                        sb.Append(" AND DailyAtten.CardPunch > 0) ");
                        sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        
                        break;
                }

                // Nine parameters serve the nine placeholders and are added in placeholder order,
                // because OleDb binds '?' by position, not by name. The third group is ordered
                // date, module, approver to match the Absent query; the names only serve to set
                // the values below.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID1", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code1", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@dt1", System.Data.OleDb.OleDbType.DBDate);

                mCmd1.Parameters.Add("@WorkModule_ID2", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code2", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@dt2", System.Data.OleDb.OleDbType.DBDate);

                mCmd1.Parameters.Add("@dt3", System.Data.OleDb.OleDbType.DBDate);
                mCmd1.Parameters.Add("@WorkModule_ID3", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code3", System.Data.OleDb.OleDbType.Integer);

                // WorkModule_ID is fixed at 4 in all three parts, and the same date and approver
                // are repeated for each part.
                mCmd1.Parameters["@WorkModule_ID1"].Value = 4;
                mCmd1.Parameters["@Apr_Emp_Code1"].Value = EmpapproverCode;
                mCmd1.Parameters["@dt1"].Value = dt1;

                mCmd1.Parameters["@WorkModule_ID2"].Value = 4;
                mCmd1.Parameters["@Apr_Emp_Code2"].Value = EmpapproverCode;
                mCmd1.Parameters["@dt2"].Value = dt1;

                mCmd1.Parameters["@dt3"].Value = dt1;
                mCmd1.Parameters["@WorkModule_ID3"].Value = 4;
                mCmd1.Parameters["@Apr_Emp_Code3"].Value = EmpapproverCode;

                mCmd1.CommandText = sb.ToString();
                dsActSP = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsActSP;
            }
            catch (Exception)
            {
                dsActSP = null;
                return null;
            }
        }

        /// <summary>
        /// Returns active employees who had joined by the given date but have no qualifying
        /// DailyAtten row for it, with their codes, name, gr_code, br_code and dept, ordered by
        /// name or by employee code. pHRView searches every employee. Otherwise the search is
        /// limited to module 4 approval chains, and to one approver when EmpapproverCode is not 0.
        /// Any exception, including a dt1 that cannot be parsed as a date, returns null.
        /// </summary>
        public DataSet UnSwipedEmployees(string dt1, int EmpapproverCode, string mFitlerCond, bool pHRView, 
            bool pDontShowEmpOnPHWOLeave = false, string strEmpStatus = "", string OrderByCol = "")
        {
            sb = new StringBuilder();
            DataSet dsActSP = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                // The select is wrapped as a derived table t so the ORDER BY below can use plain
                // column names after DISTINCT.
                sb.Append(" select * from ( ");

                sb.Append(" SELECT distinct empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept ");

                if (pHRView)
                {
                    sb.Append(" FROM empinfo ");
                    // WHERE 1 = 1 lets every later condition start with AND, whichever FROM branch
                    // was taken.
                    sb.Append(" WHERE 1 = 1 ");
                }
                else
                {
                    sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule, empinfo ");
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");

                    // Parameters are added in the same order their placeholders are appended,
                    // since OleDb binds by position.
                    mCmd1.Parameters.Add("@WorkModule_ID1", System.Data.OleDb.OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID1"].Value = 4;

                    // An approver code of 0 skips the approver filter, so employees under every
                    // module 4 chain are returned.
                    if (EmpapproverCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", System.Data.OleDb.OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = EmpapproverCode;
                    }
                }
                
                sb.Append(" AND empStatus='A' ");            
                sb.Append(" AND empinfo.do_join <= ?");
                sb.Append(" AND empinfo.emp_code not in ");
                sb.Append(" (SELECT DailyAtten.emp_code FROM DailyAtten WHERE ");
                sb.Append(" DailyAtten.Dt = ? ");

                // With pDontShowEmpOnPHWOLeave, the employee is also excluded when DAType1 is WO
                // or PH, or is one of the listed leave codes with Portion = 1. Without it, only a
                // punched row excludes them. Both branches close the subquery's parenthesis.
                if(pDontShowEmpOnPHWOLeave)
                {
                    sb.Append(" AND ( DailyAtten.CardPunch > 0 OR (DAType1 in('WO','PH') OR ");
                    sb.Append(" (DAType1 in('PL','SL','CL','LWP','OL','L1','L2','L3','L4','L5','CO-') AND DailyAtten.Portion=1)))) ");
                }
                else
                {
                    sb.Append(" AND DailyAtten.CardPunch > 0) ");
                }           

                // The first date binds do_join <= ? and the second binds the subquery's
                // DailyAtten.Dt = ?. Both come from the same dt1 text.
                mCmd1.Parameters.Add("@do_join", System.Data.OleDb.OleDbType.DBDate).Value = Convert.ToDateTime(dt1);
                
                if (dt1.Trim() != string.Empty)
                    mCmd1.Parameters.Add("@dt1", System.Data.OleDb.OleDbType.DBDate).Value = Convert.ToDateTime(dt1);
                // mFitlerCond is appended as raw SQL after the subquery, so it must be a complete
                // condition starting with a connective such as AND.
                if (mFitlerCond != "")
                {
                    sb.Append(mFitlerCond);
                }

                // The helper gets the command and the builder by reference at this point, so
                // anything it appends to either lands after the date placeholders and their
                // values.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(")t");            
                // For emp_t_code ordering, SQL Server sorts by the text before the first digit and
                // then by the rest as an integer, so E2 sorts before E12. MySQL gets a similar
                // result by sorting on length, then text. Other database types get no ORDER BY.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        if (OrderByCol == "emp_t_code")                    
                            sb.Append(" order by left(emp_t_code,patindex('%[0-9]%',emp_t_code)-1),convert(int, substring(emp_t_code, patindex('%[0-9]%',emp_t_code),len(emp_t_code))) ");
                        else
                            sb.Append(" order by emp_name ");
                        break;

                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        if (OrderByCol == "emp_t_code")
                            sb.Append(" order by length(emp_t_code),emp_t_code ");
                        else
                            sb.Append(" order by emp_name ");                    
                        break;
                }

                mCmd1.CommandText = sb.ToString();

                dsActSP = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsActSP;
            }
            catch (Exception)
            {
                dsActSP = null;
                return null;
            }
        }

        /// <summary>
        /// Returns one row per employee, with Email, mob_tel and com_name, for anyone who had LWP
        /// or ABS in either half of a day, or any in or out late mark, between Days days ago and
        /// yesterday. Only employees whose empinfo.CardPunch is at least 1 are considered, and
        /// status "1" is passed to SetEmployeeStatus. An exception returns null.
        /// </summary>
        public DataSet LastWeekAbsenteeSummary(int Days)
        {
            sb = new StringBuilder();
            DataSet dsActSP = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT distinct DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code,empinfo.Email,empinfo.mob_tel,com_name ");
                sb.Append(" FROM DailyAtten INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                
                 // The User_info join supplies com_name by matching company id. DISTINCT then
                 // folds the several matching days of one employee into one row.
                 sb.Append("  inner join User_info on User_info.CompId = empinfo.Compid ");

                        sb.Append(" WHERE empinfo.CardPunch>=1 and ((DailyAtten.DAType1 in ('LWP','ABS') or DailyAtten.DAType2 in ('LWP','ABS')) OR ");
                        sb.Append(" (InLateMark > 0 OR OutLateMark > 0) ) ");
                        sb.Append(" AND DailyAtten.Dt>=? and  DailyAtten.Dt<=? ");
                

                // The range is inclusive at both ends and stops before today. With Days = 7 and
                // today being the 10th, it covers the 3rd through the 9th.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", System.Data.OleDb.OleDbType.DBDate);
                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DateTime.Today.AddDays(-Days));

                mCmd1.Parameters.Add("@dt2", System.Data.OleDb.OleDbType.DBDate);
                mCmd1.Parameters["@dt2"].Value = Convert.ToDateTime(DateTime.Today.AddDays(-1));

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                // ORDER BY is appended last, so anything SetEmployeeStatus adds to the builder
                // comes before it.
                sb.Append(" ORDER BY empinfo.emp_t_code ");

                mCmd1.CommandText = sb.ToString();

                dsActSP = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsActSP;
            }
            catch (Exception)
            {
                dsActSP = null;
                return null;
            }
        }

        /// <summary>
        /// Lists the same LWP/ABS and late-mark days for a single employee over the same
        /// Days-ago-to-yesterday window, one row per day. Each row carries both half-day types and
        /// the in, out and total late marks, and rows are ordered by date. An exception returns
        /// null.
        /// </summary>
        public DataSet LastWeekAbsenteeList(int mEmpCode, int Days)
        {
            sb = new StringBuilder();
            DataSet dsActSP = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT distinct DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code,empinfo.Email,DailyAtten.Dt ");
                sb.Append(" ,UDAType1, UDAType2 , InLateMark, OutLateMark , (InLateMark + OutLateMark) AS TotalLateMark ");
                sb.Append(" FROM DailyAtten INNER JOIN empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" where ((DailyAtten.DAType1 in ('LWP','ABS') or DailyAtten.DAType2 in ('LWP','ABS')) OR ");
                sb.Append(" (InLateMark > 0 OR OutLateMark > 0) ) ");
                sb.Append(" and DailyAtten.Dt>=? and  DailyAtten.Dt<=? and DailyAtten.emp_code=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", System.Data.OleDb.OleDbType.DBDate);
                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(DateTime.Today.AddDays(-Days));

                mCmd1.Parameters.Add("@dt2", System.Data.OleDb.OleDbType.DBDate);
                mCmd1.Parameters["@dt2"].Value = Convert.ToDateTime(DateTime.Today.AddDays(-1));

                // The third placeholder, emp_code = ?, is bound here after the two dates; its
                // value is set to mEmpCode's text.
                mCmd1.Parameters.Add("@empcode", (object)System.TypeCode.Int32);
                mCmd1.Parameters["@empcode"].Value = mEmpCode.ToString();

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                sb.Append(" Order by DailyAtten.Dt ");
                mCmd1.CommandText = sb.ToString();

                dsActSP = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsActSP;
            }
            catch (Exception)
            {
                dsActSP = null;
                return null;
            }
        }

        /// <summary>
        /// Configures the caller's SqlDataSource to list employees with their CardPunch value,
        /// ordered by emp_t_code. Filters come from mStatus, an optional exact CardPunch value, the
        /// raw mFilter text and the SetEmpCheckerFilter text. mStatus "1" keeps those whose
        /// do_resign is today or later and do_join today or earlier; "2" keeps those with do_resign
        /// today or earlier; any other value adds no date filter.
        /// </summary>
        public void GetCardPuchList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mStatus,
                                    string mFilter, string mCardPucnhFilter)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append(" Select emp_code,emp_t_code,emp_name,cardpunch ");
                sb.Append(" From EmpInfo Where 1=1 ");

                // Clearing first matters because the data source comes in by reference and may
                // hold parameters from an earlier call, which would shift the positional binding.
                mSqlDataSource.SelectParameters.Clear();

                if (mStatus == "1")
                {                
                    sb.Append(" and empinfo.do_resign >= ? and empinfo.do_join <= ? ");
                    // Values are given as today's date text typed as TypeCode.DateTime; resign is
                    // added before join to match the placeholder order.
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, DateTime.Today.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, DateTime.Today.ToString());
                }

                if (mStatus == "2")
                {                
                    sb.Append(" and empinfo.do_resign <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, DateTime.Today.ToString());
                }            

                if (mCardPucnhFilter != "")
                {
                    sb.Append(" and CardPunch = ? ");
                    mSqlDataSource.SelectParameters.Add("@cardpunch", TypeCode.Int32, mCardPucnhFilter);
                }

                // mFilter is appended verbatim, so it must be empty or begin with AND.
                sb.Append(mFilter);

                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                
                sb.Append(" Order By emp_t_code ");
                
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the CardPunch choice of every row in the gv grid. For each row it reads the
        /// cboPunchType drop-down in cell 4 and the emp_code text in cell 1, then runs one UPDATE
        /// on empinfo. Each row is its own statement, so a failure stops the loop with earlier rows
        /// already saved. The exception is stored in the ex field instead of being thrown.
        /// </summary>
        public void UpdateCardPunch()
        {
            // A local mCmd1 hides the class field, so this method's command does not replace the
            // one the other methods share.
            OleDbCommand mCmd1 = null;
            DataSet dsCardPunch = new DataSet();
            sb = new StringBuilder();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    // The builder is emptied on each row before the same UPDATE text is rebuilt.
                    sb.Remove(0, sb.Length);
                    sb.Append("Update empinfo Set CardPunch = ? ");
                    sb.Append("Where emp_code = ? ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@CardPunch", System.Data.OleDb.OleDbType.TinyInt);
                    mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);

                    // CardPunch is bound first and emp_code second to match the placeholder order.
                    // Convert.ToByte and Convert.ToInt32 throw on non-numeric cell values, which
                    // ends the loop.
                    mCmd1.Parameters["@CardPunch"].Value = Convert.ToByte(((DropDownList)gv.Rows[i].Cells[4].FindControl("cboPunchType")).SelectedValue);
                    mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32 (gv.Rows[i].Cells[1].Text);

                    mCmd1.CommandText = sb.ToString();

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        #endregion
    }
}
