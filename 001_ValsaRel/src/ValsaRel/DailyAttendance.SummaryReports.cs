/*
 * Builds and runs attendance summary queries and per-employee daily attendance queries. Each
 * method assembles SQL text in the shared builder sb and binds values on the shared command mCmd1,
 * then passes both to objDB.ExecDataSet. Every method refreshes mCmd1 through BraneBex.GetCommand
 * and replaces sb. Because both are fields shared by all methods of the class, calls must not
 * overlap on one instance. Most methods pick live or archive sources with IsCallForArchive, filter
 * on optional date bounds through positional ? parameters, and return null instead of throwing
 * when anything fails.
 */
using WebConnection;
using TorriTix;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Data.Common;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns one row per employee or per date with summed attendance figures. With ReportType
        /// "Using_Portion" it first reads the list of attendance types, then turns each type into
        /// its own SUM column. Any other ReportType sums the fixed AF1 to AF10 and late-mark
        /// columns. mFilter and strRowSelection go into the SQL text exactly as given. Returns null
        /// when the type list is empty or any step throws; in that case the exception is kept in
        /// GlobalFunctions.
        /// </summary>
        public DataSet AttendenceSummRpt(string mFilter, string ReptType, string GrpType, Nullable<DateTime> FrmDt, Nullable<DateTime> ToDt,
            string ReportType, string strEmpStatus, string strRowSelection = "", bool IsCallForArchive = false)
        {
            DataSet ds = new DataSet();
            DataSet rDs = new DataSet();
            // mCmd1 and sb are instance fields shared with the other report methods. Both are set
            // up here before the query is built, and every parameter below is added to this
            // command.
            BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            string strView;
            int i;
            try
            {
                // This is an exact, case-sensitive comparison, so only the literal "Using_Portion"
                // takes the pivot path.
                if (ReportType == "Using_Portion")
                {
                    strView = "DailyAttenView";
                    // The archive switch changes only the source name and leaves the query
                    // otherwise identical, so both sources need the same columns.
                    if (IsCallForArchive == true)
                    { strView = "DailyAttenArchiveListView"; }
                    //Get Attendance Data
                    sb.Remove(0, sb.Length);
                    // ReptType chooses where the type codes come from. "User Type" reads
                    // UserAttenType and later matches it against UDAType; any other value reads
                    // SpineType and matches DAType.
                    if (ReptType == "User Type")
                    {
                        // There is no ORDER BY here, so the pivot columns follow whatever order
                        // the database returns the distinct user types in.
                        sb.Append(" select distinct UserAttenType as DAType from AttenTypeMaster");
                    }
                    else
                    {
                        // below query adjusted for sorting

                        sb.Append(" select distinct SpineType as DAType ,CASE SpineType ");
                        // The CASE gives each listed code a fixed rank and every other code 20.
                        // The ORDER BY on that rank fixes the left-to-right order of the pivot
                        // columns built below. Codes ranked 20 tie, so they follow in whatever
                        // order the database returns them.
                        sb.Append(" WHEN 'DP' THEN 1  WHEN 'OD' THEN 2  WHEN 'SL' THEN 3 WHEN 'CL' THEN 4  WHEN 'PL' THEN 5 ");
                        sb.Append(" WHEN 'CO-' THEN 6 WHEN 'CO+' THEN 7 WHEN 'OL' THEN 8 WHEN 'WO' THEN 9  WHEN 'PH' THEN 10 ");
                        sb.Append(" WHEN 'WOP' THEN 11 WHEN 'PHP' THEN 12  WHEN 'LWP' THEN 13 WHEN 'ABS' THEN 14 WHEN 'L1' THEN 15");
                        sb.Append(" WHEN 'L2' THEN 16 WHEN 'L3' THEN 17 WHEN 'L4' THEN 18 WHEN 'L5' THEN 19 Else 20 END AS SortOrder ");
                        sb.Append(" FROM AttenTypeMaster ORDER BY SortOrder ");
                    }
                    mCmd1.CommandText = sb.ToString();
                    // No parameters have been added yet in this method, so the type list is read
                    // without date or status filtering.
                    ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    // With no types there would be no SUM columns and the select list would end in
                    // a dangling comma, so the method returns null instead.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        sb.Clear();
                        sb.Append(" SELECT ");
                        // In Employee mode strRowSelection is appended right after "emp_name, "
                        // and before the first SUM. It must therefore be a column list ending in
                        // its own comma, and each of its columns must be among those added to the
                        // GROUP BY further down.
                        if (GrpType == "Employee")
                        {
                            sb.Append(" emp_t_code , emp_name, ");
                            if (strRowSelection != "")
                            {
                                sb.Append(strRowSelection);
                            }
                        }
                        else
                        {
                            sb.Append(" Dt, ");
                        }
                        // Builds one pivot column per type, and every column except the last ends
                        // with a comma. Example with types DP and OD on DailyAttenView: SUM(case
                        // when DAType = 'DP' then DailyAttenView.Portion else 0 end) AS "DP",
                        // followed by the same for 'OD' with no trailing comma. Each employee or
                        // date then gets the summed Portion of each type.
                        for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            if (i < ds.Tables[0].Rows.Count - 1)
                            {
                                if (ReptType == "User Type")
                                {
                                    // Each type value is placed between single quotes for the
                                    // comparison and reused as the quoted alias, so the result
                                    // columns are named exactly after the type codes.
                                    sb.Append(" SUM(case when UDAType = '" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "' then ");
                                    sb.Append(strView + ".Portion else 0 end)  AS \"" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "\" ,");
                                }
                                else
                                {
                                    sb.Append(" SUM(case when DAType = '" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "' then ");
                                    sb.Append(strView + ".Portion else 0 end)  AS \"" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "\" ,");
                                }

                            }
                            else
                            {
                                if (ReptType == "User Type")
                                {
                                    sb.Append(" SUM(case when UDAType = '" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "' then ");
                                    sb.Append(" " + strView + ".Portion else 0 end)  AS \"" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "\" ");
                                }
                                else
                                {
                                    sb.Append(" SUM(case when DAType = '" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "' then ");
                                    sb.Append(" " + strView + ".Portion else 0 end)  AS \"" + Convert.ToString(ds.Tables[0].Rows[i]["DAType"]) + "\" ");
                                }

                            }
                        }

                        // Shifts is left-joined, which keeps attendance rows that have no shift.
                        // The inner join on empinfo drops rows whose emp_code has no employee
                        // record.
                        sb.Append(" FROM " + strView + " inner join empinfo on empinfo.emp_code = ");
                        sb.Append(" " + strView + ".emp_code LEFT JOIN Shifts ON " + strView + ".ShiftId = Shifts.ShiftId ");
                        // The master tables are joined only when extra row columns are requested,
                        // because the extended GROUP BY below names their columns.
                        if (strRowSelection != "")
                        {
                            sb.Append(" LEFT JOIN DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                            sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                            sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                            sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                            sb.Append(" LEFT JOIN DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                            sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                            sb.Append(" LEFT JOIN empbranch on empinfo.br_code = empbranch.branch ");
                            sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                        }
                        // where 1 = 1 lets every optional condition start with "and". mFilter is
                        // inserted unchanged, so a non-empty filter must itself begin with a
                        // connective such as " and".
                        sb.Append(" where 1 = 1 ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        // Each date bound adds its ? and its parameter together, so a null bound
                        // leaves out both and the placeholder count still matches. OLE DB binds ?
                        // by position rather than by the names @Dt and @Dt1, so the Add calls must
                        // follow the order of the ? marks in the text.
                        if (FrmDt != null)
                        {
                            sb.Append(" and " + strView + ".Dt >= ?");
                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = FrmDt;
                        }
                        if (ToDt != null)
                        {
                            sb.Append(" and " + strView + ".Dt <= ?");
                            mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = ToDt;
                        }
                        // Runs after the date bounds and receives both the command and the builder
                        // by reference. Anything it appends to the text and to the parameters
                        // therefore follows the dates in the same positional order.
                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        if (GrpType == "Employee")
                        {
                            if (ReportType == "Using_Portion")
                            {
                                // Grouping by code and name gives one row per employee. The extra
                                // columns are added only together with strRowSelection, so the
                                // columns it selects are valid in the grouped query.
                                sb.Append(" GROUP BY  emp_t_code , emp_name ");
                                if (strRowSelection != "")
                                {
                                    sb.Append(" ,sex, empinfo.gr_code, empinfo.br_code, empdept.dept, DesigMaster.designame, ");
                                    sb.Append(" DivisionMaster.DivisionName, EmpUnit.UnitName, EmpCategory.CategoryName, EmpGroup.GroupName ");
                                }
                            }
                            else
                            {
                                sb.Append(" GROUP BY  emp_t_code , emp_name, AF1, AF2, AF3, AF4, AF5, AF6, AF7, AF8, AF9, AF10 ");
                            }
                        }
                        else
                        {
                            // Date mode groups only by Dt, giving one row per day summed over
                            // every employee who passes the filters.
                            sb.Append(" Group by Dt ");
                        }
                        mCmd1.CommandText = sb.ToString();
                        // The type list in ds was only needed to build the columns; only the pivot
                        // result is returned.
                        rDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        return rDs;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {

                    // This path reads DailyAtten or DailyAttenArchiveList rather than the
                    // View-suffixed names. It does not join Shifts, so mFilter here cannot refer
                    // to Shifts columns.
                    strView = "DailyAtten";
                    if (IsCallForArchive == true)
                    { strView = "DailyAttenArchiveList"; }
                    sb.Clear();
                    sb.Append(" SELECT ");
                    if (GrpType == "Employee")
                    {
                        sb.Append(" emp_t_code , emp_name, ");
                        if (strRowSelection != "")
                        {
                            sb.Append(strRowSelection);
                        }
                    }
                    else
                    {
                        sb.Append(" Dt, ");
                    }
                    // The AF1 to AF10 sums keep their own names as aliases, and the two late-mark
                    // sums get quoted aliases that contain a space.
                    sb.Append(" SUM(AF1) AF1, SUM(AF2) AF2, SUM(AF3) AF3, SUM(AF4) AF4, ");
                    sb.Append(" SUM(AF5) AF5, SUM(AF6) AF6, SUM(AF7) AF7, SUM(AF8) AF8, ");
                    sb.Append(" SUM(AF9) AF9, SUM(AF10) AF10, ");
                    sb.Append(" SUM(InLateMark) \"In Latemark\", SUM(OutLateMark) \"Out Latemark\" ");
                    sb.Append(" From " + strView + " INNER JOIN empinfo on empinfo.emp_code = ");
                    sb.Append(" " + strView + ".emp_code ");

                    if (strRowSelection != "")
                    {
                        sb.Append(" LEFT JOIN DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                        sb.Append(" LEFT JOIN empbranch on empinfo.br_code = empbranch.branch ");
                        sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                    }
                    sb.Append(" where 1 = 1 ");

                    if (mFilter != "")
                    {
                        sb.Append(mFilter);
                    }
                    if (FrmDt != null)
                    {
                        sb.Append(" and " + strView + ".Dt >= ?");
                        mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = FrmDt;
                    }
                    if (ToDt != null)
                    {
                        sb.Append(" and " + strView + ".Dt <= ?");
                        mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = ToDt;
                    }
                    // Same ordering rule as the portion path: the status conditions and their
                    // parameters come after the date bounds.
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    if (GrpType == "Employee")
                    {
                        // Same grouping rule as the portion path: columns from strRowSelection
                        // need the extended GROUP BY list.
                        sb.Append(" GROUP BY emp_t_code, emp_name ");
                        if (strRowSelection != "")
                        {
                            sb.Append(" ,sex, empinfo.gr_code, empinfo.br_code, empdept.dept, DesigMaster.designame, ");
                            sb.Append(" DivisionMaster.DivisionName, EmpUnit.UnitName, EmpCategory.CategoryName, EmpGroup.GroupName ");
                        }

                    }
                    else
                    {
                        sb.Append(" Group by Dt ");
                    }

                    mCmd1.CommandText = sb.ToString();
                    rDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    return rDs;
                }

            }
            catch (Exception exc)
            {
                // Failures are not rethrown. The exception and its message are stored in static
                // GlobalFunctions fields and null is returned, so callers must check for null and
                // read those fields to find the cause.
                GlobalFunctions.gException = exc;
                GlobalFunctions.GErrorMsg = exc.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns one row per employee with each hour column summed as minutes. Every hour column
        /// is read as hours with the minutes in its two decimal places. Each row's value is turned
        /// into whole minutes and then summed, using a SQL template chosen by
        /// BraneBex.GDatabaseType. Filters, date bounds and employee status work as in
        /// AttendenceSummRpt. Returns null on any failure after storing the exception in
        /// GlobalFunctions.
        /// </summary>
        public DataSet AttenHourSumm(
            string mFilter,
            Nullable<DateTime> FrmDt,
            Nullable<DateTime> ToDt,
            string strEmpStatus,
            bool IsCallForArchive = false)
        {
            DataSet ds = null;
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            // sbCast holds one aggregate expression containing the placeholder ColumnName, which
            // is filled in once for each hour column below.
            System.Text.StringBuilder sbCast = new System.Text.StringBuilder();
            string strView;
            try
            {
                strView = "DailyAtten";
                if (IsCallForArchive == true)
                { strView = "DailyAttenArchiveList"; }

                // Each case writes the same conversion in a different SQL dialect: the whole hours
                // times 60, plus the two decimal digits read as minutes. Example for 7.30: 7 * 60
                // = 420, plus (7.30 - 7) * 100 = 30, giving 450. Rows are summed after conversion,
                // so 7.30 and 1.45 give 450 + 105 = 555. Only 2, 3 and 4 fill the template; any
                // other value leaves it empty.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                case 2:
                        sbCast.Append("Sum((CAST(CAST(ColumnName AS Float) as int)*60)+CAST((ColumnName-CAST(CAST(ColumnName AS Float) as int))*100 as int))");
                        break;
                case 4:
                        sbCast.Append("Sum((CAST(CAST(ColumnName AS DECIMAL(10,2)) AS SIGNED)*60)+CAST((ColumnName-CAST(CAST(ColumnName AS DECIMAL(10,2)) AS SIGNED))*100 AS SIGNED))");
                        break;
                case 3:
                        sbCast.Append("Sum((trunc(ColumnName)*60)+to_number((ColumnName-trunc(ColumnName))*100))");
                        break;
                }

                sb.Append(" select emp_t_code, emp_name, ");
                // Replace substitutes every ColumnName in the template, including those inside the
                // nested casts, so each alias gets a fully converted sum of its own column.
                sb.Append(sbCast.ToString().Replace("ColumnName", "TotHrs"));
                sb.Append(" as ");
                sb.Append(" \"Tot. Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "LateHrs"));
                sb.Append(" as ");
                sb.Append(" \"Late Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "EarlyHrs"));
                sb.Append(" as ");
                sb.Append(" \"Early Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "ExtraHrs"));
                sb.Append(" as ");
                sb.Append(" \"Extra Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "OtHrs"));
                sb.Append(" as ");
                sb.Append(" \"OT Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "nOtHrs"));
                sb.Append(" as ");
                // The quoted aliases are the result column names callers see; nOtHrs is reported
                // as "LT Hrs.".
                sb.Append(" \"LT Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "ActOTHrs"));
                sb.Append(" as ");
                sb.Append(" \"Act. OT Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "EffectiveHrs"));
                sb.Append(" as ");
                sb.Append(" \"Eff. Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "EffectiveHrsOT"));
                sb.Append(" as ");
                sb.Append(" \"Eff. OT Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "EffectiveHrsShift"));
                sb.Append(" as ");
                sb.Append(" \"Eff. Shift Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "CompMinHrs"));
                sb.Append(" as ");
                sb.Append(" \"Compensation Hrs.\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT1"));
                sb.Append(" as ");
                sb.Append(" \"AT1\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT2"));
                sb.Append(" as ");
                sb.Append(" \"AT2\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT3"));
                sb.Append(" as ");
                sb.Append(" \"AT3\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT4"));
                sb.Append(" as ");
                sb.Append(" \"AT4\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT5"));
                sb.Append(" as ");
                sb.Append(" \"AT5\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT6"));
                sb.Append(" as ");
                sb.Append(" \"AT6\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT7"));
                sb.Append(" as ");
                sb.Append(" \"AT7\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT8"));
                sb.Append(" as ");
                sb.Append(" \"AT8\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT9"));
                sb.Append(" as ");
                sb.Append(" \"AT9\", ");
                sb.Append(sbCast.ToString().Replace("ColumnName", "AT10"));
                sb.Append(" as ");
                // The last column has no trailing comma, so a new column must go before it or the
                // comma must be moved.
                sb.Append(" \"AT10\" ");
                sb.Append(" FROM " + strView + " inner join empinfo on empinfo.emp_code = ");
                // Shifts is left-joined although none of its columns are selected, which makes
                // Shifts columns available to mFilter.
                sb.Append(" " + strView + ".emp_code LEFT Join Shifts ON " + strView + ".ShiftId = Shifts.ShiftId ");
                sb.Append(" where 1 = 1 ");
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                // Same positional rule as in AttendenceSummRpt: each bound adds its text and its
                // parameter together, "from" before "to".
                if (FrmDt != null)
                {
                    sb.Append(" and " + strView + ".Dt >= ?");
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = FrmDt;
                }
                if (ToDt != null)
                {
                    sb.Append(" and " + strView + ".Dt <= ?");
                    mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = ToDt;
                }
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // Grouping is by code and name only, so every non-aggregate column in the select
                // list must stay within these two.
                sb.Append(" Group by emp_t_code, emp_name ");
                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception exc)
            {
                TorriTix.GlobalFunctions.gException = exc;
                TorriTix.GlobalFunctions.GErrorMsg = exc.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns the day-by-day attendance of one employee between two dates from DailyAtten,
        /// with shift code and times from Shifts, sorted by date. ColList adds caller-chosen
        /// columns after UDAType2. When ShowLockedRecords is "1", only rows with DayLock = 1 are
        /// returned. Any failure, including an unparsable date string, returns null without
        /// recording the exception.
        /// </summary>
        public DataSet DailyAttendenceReportNew(int mEmpCode, string mFromDate, string ColList, string mToDate, string ShowLockedRecords)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // mDay is selected as an empty string so that the column exists in the result.
                sb.Append(" SELECT Dt, '' AS mDay, DailyAtten.InTime, DailyAtten.OutTime, Shifts.ShiftCode,  ShiftInTime, ShiftOutTime, ");
                sb.Append(" UDAType1, DailyAtten.Portion, UDAType2");
                if (ColList != "")
                {
                    // Replace acts on every occurrence of the text Remarks, so any column name
                    // containing it is also rewritten to the fixed 'Attendance Muster' literal.
                    if (ColList.Contains("Remarks"))
                    {
                        sb.Append(", ");
                        ColList = ColList.Replace("Remarks", " 'Attendance Muster' as Remarks");
                        sb.Append(ColList);
                    }
                    else
                    {
                        sb.Append(", ");
                        sb.Append(ColList);
                    }
                }
                // A Remarks column with the fixed text 'Attendance Muster' is always added at the
                // end, whatever ColList holds.
                sb.Append(" , 'Attendance Muster' as Remarks FROM  DailyAtten LEFT join Shifts on ");
                sb.Append(" Shifts.ShiftId = DailyAtten.ShiftId ");
                sb.Append(" Where DailyAtten.emp_code=? And DailyAtten.dt>=? and DailyAtten.dt<=? ");
                if (ShowLockedRecords == "1")
                {
                    sb.Append(" and DayLock = 1 ");
                }
                sb.Append(" ORDER BY Dt ASC ");
                // The list is cleared before binding so that the three parameters match the three
                // ? marks in order: employee code, from date, to date.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                // Convert.ToDateTime parses with the current culture. A malformed string throws
                // and ends in the catch, while a null string gives DateTime.MinValue.
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();

                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one employee's rows between two dates as a UNION, sorted by Dt. The first half
        /// lists recorded attendance days from DailyAtten; the second lists ShiftTrans days that
        /// have no DailyAtten row. DailyAttenColList and ShiftTransColList are appended to the two
        /// selects and must give the same number and order of columns so the UNION lines up. Reads
        /// only live tables and returns null on any failure.
        /// </summary>
        public DataSet DailyAttendenceReportNew_Old(int mEmpCode, string mFromDate, string DailyAttenColList, string mToDate, string ShowLockedRecords, string ShiftTransColList)
        {
            try
            {
                DataSet ds = new DataSet();

                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT Dt, '' AS mDay, DailyAtten.InTime, DailyAtten.OutTime, Shifts.ShiftCode,  ShiftInTime, ShiftOutTime, ");
                sb.Append(" UDAType1, DailyAtten.Portion, UDAType2 ");
                // The column list is appended with no leading comma, so a non-empty list must
                // start with its own.
                if (DailyAttenColList.Trim() != string.Empty)
                {
                    if (DailyAttenColList.Contains("Remarks") || DailyAttenColList.Contains("BodyTemp"))
                    {
                        if (DailyAttenColList.Contains("Remarks"))
                        {
                            // An empty or null Remarks becomes 'Attendance Muster', 'FROM WEB HR'
                            // becomes 'Attendance Muster Plus', and any other value is kept.
                            string newColumnString = " Case  When Remarks='' OR Remarks IS NULL Then 'Attendance Muster' When Remarks='FROM WEB HR' Then 'Attendance Muster Plus' Else Remarks End AS Remarks ";
                            // Replace makes a single pass, so the inserted CASE text, which itself
                            // mentions Remarks, is not rewritten again. The same holds for the
                            // BodyTemp rewrite.
                            DailyAttenColList = DailyAttenColList.Replace("Remarks", newColumnString);
                        }
                        if (DailyAttenColList.Contains("BodyTemp"))
                        {
                            // An empty or null BodyTemp is reported as 0.00, and any other value
                            // is passed through.
                            string newColumnString = " case when BodyTemp='' OR BodyTemp IS NULL Then 0.00 Else BodyTemp End AS BodyTemp ";
                            DailyAttenColList = DailyAttenColList.Replace("BodyTemp", newColumnString);
                        }
                        sb.Append(DailyAttenColList);
                    }
                    else
                    {
                        sb.Append(DailyAttenColList);
                    }
                }
                sb.Append(" FROM DailyAtten LEFT join Shifts ");
                sb.Append(" ON Shifts.ShiftId = DailyAtten.ShiftId ");
                sb.Append(" WHERE DailyAtten.emp_code=? AND DailyAtten.dt>=? AND DailyAtten.dt<=? ");
                if (ShowLockedRecords == "1")
                {
                    sb.Append(" AND DayLock = 1 ");
                }

                // These parameters are bound before the UNION text is added. Only their order
                // relative to the ? marks matters, not when they are added.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);


                // UNION, unlike UNION ALL, also removes identical rows. The second half lists
                // shift-only days with null punch times and Portion 0.
                sb.Append(" UNION ");

                sb.Append(" SELECT Dt, '' AS mDay, null as InTime, null as OutTime, Shifts.ShiftCode, Shifts.InTime as ShiftInTime, Shifts.OutTime as ShiftOutTime, ");
                sb.Append(" null as UDAType1, 0 as \"Portion\", null as UDAType2 ");
                if (ShiftTransColList.Trim() != string.Empty)
                {
                    // Only the exact text "null as Remarks" is replaced, which labels shift-only
                    // rows 'Shift Definition'.
                    if (ShiftTransColList.Contains("null as Remarks"))
                    {
                        ShiftTransColList = ShiftTransColList.Replace("null as Remarks", " 'Shift Definition' as Remarks");
                        sb.Append(ShiftTransColList);
                    }
                    else
                    {
                        sb.Append(ShiftTransColList);
                    }
                }
                sb.Append(" FROM ShiftTrans LEFT JOIN Shifts ");
                sb.Append(" ON Shifts.ShiftId = shiftTrans.ShiftId ");
                sb.Append(" WHERE ShiftTrans.emp_code=? AND ShiftTrans.dt>=? AND ShiftTrans.dt<=? ");
                // The NOT IN subquery looks at the same employee and date range. A date that
                // already has an attendance row is therefore not listed again from ShiftTrans.
                sb.Append(" AND ShiftTrans.dt NOT IN ( ");
                sb.Append(" SELECT Dt FROM DailyAtten ");
                sb.Append(" WHERE DailyAtten.emp_code=? AND DailyAtten.dt>=? AND DailyAtten.dt<=? ) ");
                // This ORDER BY sorts the combined UNION result, and Dt is the column name shared
                // by both halves.
                sb.Append(" ORDER BY Dt ASC ");
                // These six values fill the remaining ? marks in text order: three for the
                // ShiftTrans conditions, then three for the subquery. That makes nine parameters
                // in total, and moving one shifts every later binding.
                mCmd1.Parameters.Add("@ShiftTrans_EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@ShiftTrans_dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@ShiftTrans_dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.Parameters.Add("@Subq_EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@Subq_dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@Subq_dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the same UNION of attendance days and shift-only days as
        /// DailyAttendenceReportNew_Old. IsCallForArchive switches every DailyAtten reference,
        /// including those in the column list and the NOT IN subquery, to DailyAttenArchiveList. A
        /// five-argument call binds to the shorter overload, which reads DailyAtten only; six or
        /// seven arguments reach this one.
        /// </summary>
        public DataSet DailyAttendenceReportNew(int mEmpCode, string mFromDate, string DailyAttenColList, string mToDate,
            string ShowLockedRecords, string ShiftTransColList, bool IsCallForArchive = false)
        {
            try
            {
                DataSet ds = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                string strView;
                strView = "DailyAtten";
                if (IsCallForArchive == true)
                { strView = "DailyAttenArchiveList"; }
                sb.Append(" SELECT Dt, '' AS mDay, " + strView + ".InTime, " + strView + ".OutTime, Shifts.ShiftCode,  ShiftInTime, ShiftOutTime, ");
                sb.Append(" UDAType1, " + strView + ".Portion, UDAType2 ");
                // Redirects qualified column references in the caller's list to the chosen source
                // before the Remarks and BodyTemp rewrites. In live mode the text is unchanged. A
                // null list throws here, and the method returns null.
                DailyAttenColList = DailyAttenColList.Replace("DailyAtten", strView);
                if (DailyAttenColList.Trim() != string.Empty)
                {

                    if (DailyAttenColList.Contains("Remarks") || DailyAttenColList.Contains("BodyTemp"))
                    {
                        if (DailyAttenColList.Contains("Remarks"))
                        {
                            string newColumnString = " Case  When Remarks='' OR Remarks IS NULL Then 'Attendance Muster' When Remarks='FROM WEB HR' Then 'Attendance Muster Plus' Else Remarks End AS Remarks ";
                            DailyAttenColList = DailyAttenColList.Replace("Remarks", newColumnString);
                        }

                        if (DailyAttenColList.Contains("BodyTemp"))
                        {
                            string newColumnString = " case when BodyTemp='' OR BodyTemp IS NULL Then 0.00 Else BodyTemp End AS BodyTemp ";
                            DailyAttenColList = DailyAttenColList.Replace("BodyTemp", newColumnString);
                        }
                        sb.Append(DailyAttenColList);
                    }
                    else
                    {
                        sb.Append(DailyAttenColList);
                    }
                }
                sb.Append(" FROM " + strView + " LEFT join Shifts ");
                sb.Append(" ON Shifts.ShiftId = " + strView + ".ShiftId ");
                // The columns are qualified with strView so the same text works for either source.
                sb.Append(" WHERE " + strView + ".emp_code=? AND " + strView + ".dt>=? AND " + strView + ".dt<=? ");
                if (ShowLockedRecords == "1")
                {
                    // DayLock restricts only the attendance half to locked days; the ShiftTrans
                    // half is not filtered on it.
                    sb.Append(" AND DayLock = 1 ");
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);


                sb.Append(" UNION ");

                sb.Append(" SELECT Dt, '' AS mDay, null as InTime, null as OutTime, Shifts.ShiftCode, Shifts.InTime as ShiftInTime, Shifts.OutTime as ShiftOutTime, ");
                sb.Append(" null as UDAType1, 0 as \"Portion\", null as UDAType2 ");
                if (ShiftTransColList.Trim() != string.Empty)
                {
                    if (ShiftTransColList.Contains("null as Remarks"))
                    {
                        ShiftTransColList = ShiftTransColList.Replace("null as Remarks", " 'Shift Definition' as Remarks");
                        sb.Append(ShiftTransColList);
                    }
                    else
                    {
                        sb.Append(ShiftTransColList);
                    }
                }
                sb.Append(" FROM ShiftTrans LEFT JOIN Shifts ");
                sb.Append(" ON Shifts.ShiftId = shiftTrans.ShiftId ");
                sb.Append(" WHERE ShiftTrans.emp_code=? AND ShiftTrans.dt>=? AND ShiftTrans.dt<=? ");
                sb.Append(" AND ShiftTrans.dt NOT IN ( ");
                // The subquery checks the same source chosen by IsCallForArchive. In archive mode,
                // archived days therefore hide their ShiftTrans entries.
                sb.Append(" SELECT Dt FROM " + strView + " ");
                sb.Append(" WHERE " + strView + ".emp_code=? AND " + strView + ".dt>=? AND " + strView + ".dt<=? ) ");
                sb.Append(" ORDER BY Dt ASC ");
                // The nine ? marks are bound in text order: attendance, ShiftTrans conditions,
                // then the subquery, each as employee code, from date, to date.
                mCmd1.Parameters.Add("@ShiftTrans_EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@ShiftTrans_dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@ShiftTrans_dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.Parameters.Add("@Subq_EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@Subq_dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@Subq_dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns emp_code, Dt and DayLock for one employee's locked days (DayLock = 1) within the
        /// inclusive date range, reading DailyAtten only. Returns null on any failure, including a
        /// malformed date string.
        /// </summary>
        public DataSet GetDailyAttendenceDayLockData_Old(int mEmpCode, string mFromDate, string mToDate)
        {
            try
            {
                DataSet ds = new DataSet();

                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT emp_code, Dt, DayLock FROM DailyAtten");
                sb.Append(" WHERE DailyAtten.emp_code=? AND DailyAtten.dt>=? AND DailyAtten.dt<=? ");
                sb.Append(" AND DayLock = 1 ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the same locked-day query as GetDailyAttendenceDayLockData_Old, but reads
        /// DailyAttenArchiveList when IsCallForArchive is true. Column names are left unqualified
        /// because only one source is queried. Returns null on failure.
        /// </summary>
        public DataSet GetDailyAttendenceDayLockData(int mEmpCode, string mFromDate, string mToDate, bool IsCallForArchive = false)
        {
            try
            {
                DataSet ds = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                string strView;
                strView = "DailyAtten";
                if (IsCallForArchive == true)
                { strView = "DailyAttenArchiveList"; }
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT emp_code, Dt, DayLock FROM " + strView ?? "");
                // Both bounds are inclusive, and the three ? marks are bound in the order employee
                // code, from date, to date.
                sb.Append(" WHERE emp_code=? AND dt>=? AND dt<=? ");
                sb.Append(" AND DayLock = 1 ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
