/*
 * Runs the SQL behind an attendance dashboard and its utilities: it credits CO+ records, counts
 * and lists in-punches, out-punches and pending approvals, finds employees on a given shift,
 * counts and locks muster rows, and reads monthly summaries and body temperatures. Every method
 * shares the class's sb builder, mCmd1 command and objDB executor, so two calls running at once
 * would overwrite each other's text and parameters. Each method rebuilds sb, clears mCmd1's
 * parameters and adds its own in the order of the ? marks, because OLE DB binds by position, not
 * by name. Caller filter strings are appended as raw SQL after the fixed WHERE clauses. Errors are
 * swallowed: methods return null, false or 0, or keep the exception in the ex field.
 */
using System;
using System.Data;
using System.Data.OleDb;
using PelriZa.Interface;
using System.Text;
using TorriTix;
using BridaFen;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Runs in two steps: it deletes earlier LeaveAdjTrans rows for the period that carry this
        /// Remark, then loads the DailyAtten rows in the period flagged both isWo and isPH into the
        /// dsCoPlus field for later use. It returns true only if both queries finish; any exception
        /// gives false, and dsCoPlus may then hold only an empty DataSet.
        /// </summary>
        public bool CreditCoPlus_Wo_PH(string mfilters, string FromDate, string ToDate, string Remark, string strEmpStatus)
        {
            try
            {
                sb = new StringBuilder();
                dsCoPlus = new DataSet();
                sb.Clear();
                // The three ? marks here are bound by position to FromDt, ToDate and Remark, so
                // those parameters must stay first and in this order.
                sb.Append("DELETE FROM  LeaveAdjTrans WHERE RequestDt>=? AND RequestDt <=?");
                sb.Append(" AND Remark=?");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                // Appending the day's start and end times makes the delete cover whole days. A
                // FromDate and ToDate of the same day become 00:00:00 through 23:59:59 of that
                // day, so rows with any time of day are removed.
                mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDate+ " 00:00:00");
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate+ " 23:59:59");
                mCmd1.Parameters["@Remark"].Value = Remark;

                // With no filter the delete runs for every employee in the range. With a filter it
                // is limited to employees in empinfo that match it, and SetEmployeeStatus is
                // applied only inside that subquery.
                if (mfilters != "")
                {
                    sb.Append(" And emp_code in ( Select emp_code From empinfo Where 1=1 ");
                    sb.Append(mfilters);
                    // SetEmployeeStatus receives both the command and the builder by reference, so
                    // anything it appends to the text or the parameter list comes after the date
                    // and remark parameters.
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    sb.Append("  ) ");
                }

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" SELECT dailyatten.* FROM DailyAtten INNER JOIN empinfo ON dailyatten.emp_code=empinfo.emp_code ");
                sb.Append(" WHERE dailyatten.dt>=? and dailyatten.dt<=? ");
                sb.Append(" AND isWo=1 AND isPH=1 ");
                // This select appends mfilters even when it is empty, and it always applies
                // SetEmployeeStatus. The delete above applies the status only when a filter was
                // given.
                sb.Append(mfilters);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                // Unlike the delete, these dates carry no time suffix, so the range ends at the
                // start of ToDate as Convert.ToDateTime reads the bare string.
                mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate);
                
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                mCmd1.CommandText = sb.ToString();
                dsCoPlus = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the SpineType-to-UserAttenType rows for CO+ and L1 to L5 as a DataSet, or null
        /// if the query throws.
        /// </summary>
        public DataSet LeaveUtilSetting()
        {
            DataSet ds = null;
            try
            {
                sb = new StringBuilder();
                // The query has no ? marks and whatever parameters are still on mCmd1 are passed
                // through unchanged.
                sb.Append("SELECT SpineType,UserAttenType FROM attentypemaster WHERE SpineType IN('CO+','L1','L2','L3','L4','L5')");
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return ds;
            }
        }

        /// <summary>
        /// Lists every employee with code and name. When strGroups is given, those columns are
        /// selected first and also used as the ORDER BY. The result is null on any error, including
        /// a null strGroups, whose Trim throws.
        /// </summary>
        public DataSet GetReportWriterGrouping(string strGroups)
        {
            try
            {
                DataSet ds = new DataSet();
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select ");
                // The trailing comma is added only with strGroups, so the select list stays valid
                // with or without grouping columns.
                if (strGroups.Trim() != "")
                {
                    sb.Append(strGroups);
                    sb.Append(",");
                }
                sb.Append(" empinfo.emp_code,empinfo.emp_name from Empinfo  ");
                // These inner joins drop any employee without a matching department, grade,
                // branch, division, group, category or unit row. The LEFT JOIN keeps employees who
                // have no designation.
                sb.Append(" INNER JOIN empdept on  empinfo.dept = empdept.dept  INNER JOIN empgrade on empinfo.gr_code = empgrade.grade   ");
                sb.Append(" INNER JOIN empbranch on  empinfo.br_code = empbranch.branch  LEFT JOIN desigmaster ON empinfo.Desigid=desigmaster.Desigid   ");
                sb.Append(" INNER JOIN Divisionmaster ON empinfo.Divisionid=Divisionmaster.Divisionid ");
                sb.Append(" INNER JOIN EmpGroup ON empinfo.GroupID=EmpGroup.GroupID ");
                sb.Append(" INNER JOIN EmpCategory on EmpInfo.CategoryID = EmpCategory.CategoryID   ");
                sb.Append(" INNER JOIN EmpUnit ON EmpUnit.unitid =EmpInfo.unitid ");
                if (strGroups.Trim() != "")
                {
                    sb.Append(" ORDER BY  ");
                    sb.Append(strGroups);
                }


                mCmd1.Parameters.Clear();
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
        /// Reports whether Attendence already holds a work punch ('W') for this employee in the
        /// given direction, on the row's FromDate, at the same minute as the row's Intime or
        /// OutTime. Any conversion or query error returns false, which reads the same as no record.
        /// </summary>
        private bool IsSwipeEntryExist(DataRow dr_row, string InOutMode)
        {
            bool bHasRecord = false;
            System.Data.Common.DbDataReader data_reader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select emp_code from Attendence where ");
                sb.Append(" emp_code= ? and dt=? and  in_out =? and entry_time =? and OfficeWork= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                mCmd1.Parameters.Add("@entryTime", OleDbType.Date);
                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);

                mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(dr_row["emp_code"] + "");
                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dr_row["FromDate"] + "");

                // Only "I" and "O" assign the direction and entry time. Any other mode leaves
                // those two parameters without values.
                if (InOutMode == "I")
                {
                    mCmd1.Parameters["@inout"].Value = "I";

                    DateTime dt = Convert.ToDateTime(Convert.ToString(dr_row["Intime"] + ""));
                    // Seconds are dropped before matching, so a stored punch at 09:15:00 is
                    // matched by an Intime of 09:15:42.
                    mCmd1.Parameters["@entryTime"].Value = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
                }
                else if (InOutMode == "O")
                {
                    mCmd1.Parameters["@inout"].Value = "O";

                    DateTime dt = Convert.ToDateTime(Convert.ToString(dr_row["OutTime"] + ""));
                    mCmd1.Parameters["@entryTime"].Value = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
                }

                mCmd1.Parameters["@OfficeWork"].Value = "W";
                // Only HasRows is checked; no row is read. The finally block closes the reader
                // again if an exception left it open.
                data_reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (data_reader != null)
                {
                    if (data_reader.HasRows)
                    {
                        bHasRecord = true;
                    }
                    data_reader.Close();
                }
                return bHasRecord;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (data_reader != null)
                {
                    if (!data_reader.IsClosed)
                    {
                        data_reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns one row per MonthlyAtten month for the employee between the two mnth_year values
        /// inclusive, newest first, or null on error.
        /// </summary>
        public DataTable getMonthWiseSummaryManager(int intFromMonthYear, int intToMonthYear, int intEmpCode)
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // Period and TotalDays come back as constants ('' and 0). DayPresent adds paid
                // holidays and paid weekly offs to days present, and TotalLeaves sums every leave
                // column.
                sb.Append(" SELECT mnth_year, '' AS Period , 0  AS TotalDays, ");
                sb.Append(" (day_present + Paid_Holiday_Paid + Wkly_Off_paid) AS DayPresent,day_absent,  ");
                sb.Append(" leave_wo_pay, (L1+ L2 + L3 + L4 + L5 + sk_leave  ");
                sb.Append(" + priv_leave + cas_leave + compen_leave_enjoy + OthLeave) AS TotalLeaves, ");
                sb.Append(" paid_holiday,Wkly_Off ");
                sb.Append(" FROM MonthlyAtten WHERE 1=1 AND MonthlyAtten.Emp_Code=? ");
                sb.Append(" AND mnth_Year>=? AND mnth_Year<=?");
                sb.Append(" ORDER BY Mnth_year DESC ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromMnth_Year", OleDbType.Integer);
                mCmd1.Parameters.Add("@ToMnth_Year", OleDbType.Integer);

                mCmd1.Parameters["@emp_code"].Value = intEmpCode;
                mCmd1.Parameters["@FromMnth_Year"].Value = intFromMonthYear;
                mCmd1.Parameters["@ToMnth_Year"].Value = intToMonthYear;

                mCmd1.CommandText = sb.ToString();
                DataTable Dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return Dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Counts the DailyAtten rows in the date range, along with how many are day-locked and how
        /// many are unlocked, and writes the three counts as strings to the ref outputs. If no row
        /// comes back or an error occurs, the outputs keep their incoming values and any exception
        /// is stored in ex.
        /// </summary>
        public void GetTotalMusterRec_Recalc(DateTime Fromdt, DateTime Todt, string filtercondition, ref string TotalRec,
            ref string TotalDaylocRec, ref string TotalDayUnlockRec, string Status)
        {
            System.Data.Common.DbDataReader rsMuster = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // COUNT ignores NULLs, so each CASE yields 1 only for rows in its lock state. One
                // pass gives all three totals; with 10 rows of which 7 have daylock 1, the outputs
                // are 10, 7 and 3.
                sb.Append(" SELECT COUNT(srno) Total, COUNT(CASE WHEN daylock = 1 THEN 1 ELSE NULL END) Total_dayLock, ");
                sb.Append(" COUNT(CASE WHEN daylock = 0 THEN 1 ELSE NULL END) Total_dayUnLock ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" INNER JOIN empinfo ON dailyatten.emp_code=empinfo.emp_code  ");
                sb.Append(" WHERE dt >= ? AND dt <= ? ");
                // The filter and status text go after the two date ? marks, so the date parameters
                // below stay first in binding order.
                if (filtercondition != "")
                {
                    sb.Append(filtercondition);
                }
                if (Status != "")
                {
                    sb.Append(SearchData.GetEmpStatsuFilter(Status));
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                mCmd1.Parameters.Add("@Todt", OleDbType.Date);
                mCmd1.Parameters["@fromdt"].Value = Fromdt;
                mCmd1.Parameters["@Todt"].Value = Todt;
                rsMuster = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rsMuster != null)
                {
                    if (rsMuster.HasRows)
                    {
                        rsMuster.Read();
                        TotalRec = Convert.ToString(rsMuster["Total"] + "");
                        TotalDaylocRec = Convert.ToString(rsMuster["Total_dayLock"] + "");
                        TotalDayUnlockRec = Convert.ToString(rsMuster["Total_dayUnLock"] + "");
                    }
                }
                rsMuster.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (rsMuster != null)
                {
                    if (!rsMuster.IsClosed)
                    {
                        rsMuster.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Locks every still-unlocked DailyAtten row in the date range for all employees; no filter
        /// is applied. ProcessedEmpCount receives the value ExecNonQuery returns, and on error it
        /// is left unchanged and the exception is kept in ex.
        /// </summary>
        public void ProcessAutoDaylockUtility(DateTime pFromdt, DateTime pTodt, ref int ProcessedEmpCount)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" UPDATE DailyAtten SET daylock = 1 ");
                sb.Append(" WHERE dt >= ? AND dt <= ? ");
                // Limiting the update to daylock = 0 means a rerun over the same range touches
                // only rows that were unlocked since the last run.
                sb.Append(" AND daylock = 0 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);
                mCmd1.Parameters["@dtFrom"].Value = pFromdt;
                mCmd1.Parameters["@dtTo"].Value = pTodt;
                ProcessedEmpCount = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Returns two count rows from a UNION ALL: the first SELECT counts DailyAtten records for
        /// the day with an in-punch, the second those with an out-punch. Null is returned on error.
        /// </summary>
        public DataTable GetEmpPunchCount(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("SELECT\tCOUNT(DISTINCT DailyAtten.srno) EmpCount  ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and InTime > ? ");
                // The filter is appended to both halves so the in and out counts cover the same
                // set of employees.
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT\tCOUNT(DISTINCT DailyAtten.srno) EmpCount  ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and OutTime > ? ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // All four ? marks receive FromDt, so FromDt should be the bare day. The test dt =
                // FromDt picks that day, and InTime > FromDt keeps only times later than its
                // midnight.
                mCmd1.Parameters.Add("@FromEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@FromEntryDateTime1", OleDbType.DBTimeStamp).Value = FromDt;

                mCmd1.Parameters.Add("@FromEntryDateTime2", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@FromEntryDateTime3", OleDbType.DBTimeStamp).Value = FromDt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

       /// <summary>
       /// Lists the code and name of each employee with an in-punch on FromDt, once per employee
       /// and ordered by emp_t_code, or null on error. The SQL uses only FromDt, for both the day
       /// and the time threshold.
       /// </summary>
       public DataTable GetEmpNameINPunch(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT\tempinfo.emp_t_code,empinfo.emp_name  ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and InTime > ? ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
                // Grouping on emp_code collapses several DailyAtten rows of one employee into a
                // single line.
                sb.Append(" group by DailyAtten.emp_code,empinfo.emp_t_code,empinfo.emp_name ORDER BY emp_t_code  ");
 
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@ToEntryDateTime1", OleDbType.DBTimeStamp).Value = FromDt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }
        /// <summary>
        /// Same list as the in-punch version but for OutTime, so employees with an out-punch later
        /// than the day's start are returned.
        /// </summary>
        public DataTable GetEmpNameOUTPunch(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT\tempinfo.emp_t_code,empinfo.emp_name  ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and OutTime > ? ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
                sb.Append(" group by DailyAtten.emp_code,empinfo.emp_t_code,empinfo.emp_name ORDER BY emp_t_code  ");
 
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@ToEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

        /// <summary>
        /// Counts Attendence rows with In_Out 'Y' and OriIn_out 'I' for checker employees between
        /// FromDt and Todt inclusive, excluding rows whose UserIPAdd carries the API approval
        /// marker. COUNT counts rows, not people: two such rows for one employee count as 2.
        /// </summary>
        public DataTable GetEmpCountINPunchNotApprove(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select COUNT( Attendence.emp_code) as EmpCount  ");
                sb.Append(" FROM Attendence ");
                sb.Append(" Inner join  Empinfo on Attendence.emp_code = Empinfo.emp_code ");
                sb.Append(" WHERE 1=1  AND Attendence.In_Out='Y'And Attendence.OriIn_out ='I'  AND Attendence.UserIPAdd <> 'API Data [For approval]'  ");
                sb.Append(" and empinfo.checker = 'Y' and EntryDateTime >= ? and entryDatetime <= ?   ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@ToEntryDateTime", OleDbType.DBTimeStamp).Value = Todt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

        /// <summary>
        /// Gives the names behind the pending in-punch count, but grouped, so an employee with two
        /// pending rows appears once here while counting twice in GetEmpCountINPunchNotApprove.
        /// </summary>
        public DataTable GetEmpNameINPunchNotApprove(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select empinfo.emp_t_code,empinfo.emp_name ");
                sb.Append(" FROM Attendence ");
                sb.Append(" Inner join  Empinfo on Attendence.emp_code = Empinfo.emp_code ");
                sb.Append(" WHERE 1=1  AND Attendence.In_Out='Y'And Attendence.OriIn_out ='I'  AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                sb.Append(" and  empinfo.checker = 'Y' and EntryDateTime >= ? and entryDatetime <= ?  ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
                sb.Append(" group by Attendence.emp_code,empinfo.emp_t_code,empinfo.emp_name ORDER BY emp_t_code ");
 
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromEntryDateTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@ToEntryDateTime", OleDbType.DBTimeStamp).Value = Todt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

        /// <summary>
        /// Lists current employees whose latest ShiftTrans entry on or before pTodayDate for the
        /// given shift code is the one joined, with each code and name shown once and ordered by
        /// code. Null is returned on error and the exception is kept in ex.
        /// </summary>
        public DataTable GetShiftDetailsForTodaysDashBoard(string pFilter, DateTime pTodayDate,string shiftcode)
        {
            DataSet ds = new System.Data.DataSet();
            DataView dvView = new DataView();
            DataTable dtTable = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            try
            {
                sb.Append("select empinfo.emp_t_code,empinfo.emp_name from ShiftTrans,Empinfo,Shifts");
                sb.Append(" where  ShiftTrans.emp_code=EmpInfo.emp_code and Shifts.ShiftId=ShiftTrans.ShiftId ");
                // The correlated subquery finds, per employee, the latest shift date up to the
                // given day, so a shift change dated later is not used.
                sb.Append(" and  Dt=(select max(dt) from ShiftTrans where ShiftTrans.emp_code = empinfo.emp_code and dt<= ? and shiftcode= ?)");
                // Employment is checked against DateTime.Today rather than pTodayDate. Someone who
                // left before today is excluded even if pTodayDate is earlier.
                sb.Append(" AND empinfo.do_left >= ? and empinfo.do_join <= ?  ");
                sb.Append(pFilter);
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                
               sb.Append(" group by empinfo.emp_t_code,empinfo.emp_name  ORDER BY emp_t_code");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Values are added in the order of the ? marks: the date, the shift code, then the
                // leave and join dates.
                mCmd1.Parameters.Add("@fromDate1", OleDbType.Date).Value = pTodayDate;
                mCmd1.Parameters.Add("@shiftcode",OleDbType.VarChar).Value= shiftcode;
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Today.Date;
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                
                this.ex = ex;
                return null;
            }

        }

        /// <summary>
        /// Matches the today version except that the shift lookup date is pTodayDate plus one day,
        /// so it shows who is on the given shift tomorrow.
        /// </summary>
        public DataTable GetShiftDetailsForTmwDashBoard(string pFilter, DateTime pTodayDate,string shiftcode)
        {
            DataSet ds = new System.Data.DataSet();
            DataView dvView = new DataView();
            DataTable dtTable = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            try
            {
                sb.Append(" Select empinfo.emp_t_code,empinfo.emp_name from ShiftTrans,Empinfo,Shifts ");
                sb.Append(" where  ShiftTrans.emp_code=EmpInfo.emp_code and Shifts.ShiftId=ShiftTrans.ShiftId ");
                sb.Append(" and Dt=(select max(dt) from ShiftTrans where ShiftTrans.emp_code = empinfo.emp_code and dt<= ? and shiftcode= ?)");
                sb.Append(" AND empinfo.do_left >= ? and empinfo.do_join <= ?  ");
                sb.Append(pFilter);
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" group by empinfo.emp_t_code,empinfo.emp_name  ORDER BY emp_t_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@toDate1", OleDbType.Date).Value = pTodayDate.AddDays(1);
                mCmd1.Parameters.Add("@shiftcode", OleDbType.VarChar).Value= shiftcode;
                mCmd1.Parameters.Add("@do_left1", OleDbType.Date).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = DateTime.Today.Date;
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {

                this.ex = ex;
                return null;
            }

        }

        /// <summary>
        /// Counts DailyAtten records for FromDt that have an in-punch later than the day's start
        /// but an OutTime still equal to FromDt itself, meaning no later out-punch was recorded.
        /// Null is returned on error.
        /// </summary>
        public DataTable GetEmpPunchOutNotDoneCount(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT\tCOUNT(DISTINCT DailyAtten.srno) EmpCount     ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and InTime > ? and OutTime = ? ");
                if (filterCondition != "")
                {
                    sb.Append(filterCondition);
                }
 
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.DBTimeStamp).Value = FromDt;

                mCmd1.Parameters.Add("@InTime", OleDbType.DBTimeStamp).Value = FromDt;
                // All three ? marks take FromDt. With a bare day value, OutTime = FromDt matches
                // an out time held at exactly that midnight.
                mCmd1.Parameters.Add("@OutTime", OleDbType.DBTimeStamp).Value = FromDt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

        /// <summary>
        /// Lists the employees behind GetEmpPunchOutNotDoneCount, ordered by code. There is no
        /// GROUP BY, so an employee with two matching records appears twice.
        /// </summary>
        public DataTable GetEmpNamePunchOutNotDone(DateTime FromDt, DateTime Todt, string filterCondition)
        {
            DataTable dtEmployee = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT\tempinfo.emp_t_code,empinfo.emp_name     ");
                sb.Append(" FROM\tDailyAtten  ");
                sb.Append(" INNER JOIN Empinfo ON DailyAtten.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE\tdt = ?  and InTime > ? and OutTime = ? ");
                if(filterCondition!="")
                {
                    sb.Append(filterCondition);
                }
                sb.Append(" ORDER BY emp_t_code ");
                
 
               
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.DBTimeStamp).Value = FromDt;

                mCmd1.Parameters.Add("@InTime", OleDbType.DBTimeStamp).Value = FromDt;
                mCmd1.Parameters.Add("@OutTime", OleDbType.DBTimeStamp).Value = FromDt;

                dtEmployee = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmployee;
            }
            catch (Exception)
            {
                return dtEmployee;
            }
        }

        //Get user maximum temperature in Day/Night cutoff start and end time range
        public decimal GetMaxBodyTemp(int mEmpCode, DateTime NShiftCutOff_Start, DateTime NShiftCutOff_End,DateTime transDt)
        {
            // Unlike the other methods, this one reuses sb and mCmd1 when they already exist and
            // fetches a new command only when mCmd1 is null.
            System.Data.Common.DbDataReader rsTpmp = null;
            try
            {
                decimal retTemp = 0;
                if (sb == null)
                {
                    sb = new System.Text.StringBuilder();
                }
                else
                {
                    sb.Clear();
                }
                if (mCmd1 == null)
                {
                    BraneBex.GetCommand(ref mCmd1);
                }
                sb.Append(" SELECT MAX(BodyTemp) AS MaxTemp FROM attendence ");
                // Directions I, O and Z count as punches. Rows with no SwipeDt are also accepted,
                // and zero or negative temperatures are left out of the maximum.
                sb.Append(" WHERE (in_out = ? OR in_out = ? OR in_out = ?) AND entryDatetime >= ? AND entryDatetime <= ? ");
                sb.Append(" AND emp_code = ? AND (SwipeDt = ? OR SwipeDt IS NULL) ");
                sb.Append(" AND BodyTemp > 0 ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@in_out1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@in_out2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@in_out3", OleDbType.VarChar);
                mCmd1.Parameters.Add("@entryDatetime1", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@entryDatetime2", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SwipeDt", OleDbType.DBDate);

                mCmd1.Parameters["@in_out1"].Value = "I";
                mCmd1.Parameters["@in_out2"].Value = "O";
                mCmd1.Parameters["@in_out3"].Value = "Z";
                mCmd1.Parameters["@entryDatetime1"].Value = NShiftCutOff_Start;
                mCmd1.Parameters["@entryDatetime2"].Value = NShiftCutOff_End;
                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                 mCmd1.Parameters["@SwipeDt"].Value = transDt.Date;


                rsTpmp = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (rsTpmp.HasRows)
                {
                    if (rsTpmp.Read())
                    {
                        // When no row qualifies, MAX returns NULL, which becomes an empty string;
                        // Val turns that into 0. A 0 result therefore means no reading, and the
                        // catch below also returns 0 on failure.
                        retTemp = Convert.ToDecimal(Microsoft.VisualBasic.Conversion.Val(rsTpmp["MaxTemp"] + ""));
                    }
                }
                rsTpmp.Close();
                return retTemp;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (rsTpmp != null)
                {
                    if (!rsTpmp.IsClosed)
                    {
                        rsTpmp.Close();
                    }
                }
            }
        }

        }
}
