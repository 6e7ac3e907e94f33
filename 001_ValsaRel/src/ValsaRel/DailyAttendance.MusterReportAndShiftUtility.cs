/*
 * Builds and runs attendance queries over the DailyAtten data. It covers four jobs: a muster-style
 * report with employee and shift details, a list of days whose attendance type is in a given set,
 * a bulk change to one column across a date range, and a choice of which shift a swipe belongs to.
 * The report and update methods build SQL text in the shared sb builder and positional ?
 * parameters in the shared mCmd1 command, branch on BraneBex.GDatabaseType for dialect
 * differences, and hand both to objDB. Because placeholders are positional, parameters must be
 * added in the same order as their ? marks in the text. Failures are caught and reported as a null
 * view, a partial count or a zero shift; the report and update methods also keep the exception in
 * the ex field.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using PelriZa;
using System.Linq;
using System.Collections.Generic;
using PelriZa.Interface;
using TorriTix;
using SpineWorkFlow;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ValsaRel
{
    public partial class DailyAttendance
    {


        /// <summary>
        /// Returns one row per employee per day between pFromDate and pToDate, both bounds
        /// inclusive, joined with employee master data and the day's shift, and ordered by the
        /// chosen employee column then by date. Returns null when the query fails or when sortby is
        /// rejected, because that validation exception is thrown inside the try and caught below.
        /// </summary>
        public DataView GetAttendanceWithMusterDetailsReport(string pFilter, DateTime pFromDate, DateTime pToDate, string pGender, int pShiftId, string mStatus, string sortby, bool isHodOnly = false, bool isGroupingReport = false, string strGroups = "", string strGroupsOrderBy = "", string pDayLock = "", bool IsCallForArchive = false, bool IsCallFormHOD = false, string ApproverCode = "")
        {
            DataTable dt = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            // Every column reference and join below uses this name, so IsCallForArchive switches
            // the whole query to the archive table under the same column names.
            string dailyAttenTableName = "DailyAtten";
            if (IsCallForArchive == true)
            {
                dailyAttenTableName = "DailyAttenArchiveList";
            }
            try
            {
                sb.Append(" Select ");

                // strGroups is written before the fixed column list, so when it is not empty it
                // must be a column list that ends with a comma.
                if (isGroupingReport)
                {
                    if (strGroups.Trim() != "")
                    {
                        sb.Append(strGroups);
                    }
                }

                sb.Append(" empinfo.emp_code,empinfo.emp_name as Employee_Name,empinfo.emp_t_code as emptcode, ");
                sb.Append(" empinfo.emp_t_code as Employee_Code,");
                // Dialect-specific expressions. Sex code M becomes Male, F becomes Female and
                // anything else Other. DAType and UDAType show only the first half's type when
                // Portion is 1, otherwise both halves joined by a slash, e.g. P and A give P/A.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" iif(empinfo.sex ='M','Male', iif(empinfo.sex ='F','Female','Other')) as Gender,");
                        sb.Append(" iif(" + dailyAttenTableName + ".Portion = 1, DAType1 , DAType1 +'/'+DAType2) as DAType,");
                        sb.Append(" iif(" + dailyAttenTableName + ".Portion = 1, UDAType1 , UDAType1 +'/'+UDAType2) as UDAType,");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" case empinfo.sex when 'M' then 'Male' when 'F' then 'Female' else 'Other' end  as Gender, ");
                        sb.Append(" case " + dailyAttenTableName + ".Portion when 1 then DAType1 else DAType1 ||'/'||DAType2 end as DAType,");
                        sb.Append(" case " + dailyAttenTableName + ".Portion when 1 then UDAType1 else UDAType1 ||'/'||UDAType2 end as UDAType,");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" case empinfo.sex when 'M' then 'Male' when 'F' then 'Female' else 'Other' end  as Gender, ");
                        sb.Append(" case " + dailyAttenTableName + ".Portion when 1 then DAType1 else CONCAT(DAType1,'/',DAType2) end as DAType,");
                        sb.Append(" case " + dailyAttenTableName + ".Portion when 1 then UDAType1 else CONCAT(UDAType1,'/',UDAType2) end as UDAType,");
                        break;
                }
                sb.Append(" empinfo.gr_code as Grade,empinfo.br_code as Branch, ");
                sb.Append(" empinfo.dept as Department,DesigMaster.DesigName as Designation,EmpDivision.DivisionName as Emp_Division, ");
                sb.Append(" EmpUnit.UnitName as Unit,EmpCategory.CategoryName as Category,Empgroup.GroupName as \"Group\", ");
                sb.Append(" " + dailyAttenTableName + ".Dt, ");
                sb.Append(" " + dailyAttenTableName + ".DAType1," + dailyAttenTableName + ".DAType2,");
                sb.Append(" " + dailyAttenTableName + ".UDAType1," + dailyAttenTableName + ".UDAType2," + dailyAttenTableName + ".Portion, Shifts.ShiftCode, Shifts.InTime as ShiftInTime,  ");
                sb.Append(" Shifts.OutTime as  ShiftOutTime,Shifts.Remark,Shifts.NShiftCutOff, Shifts.TotalHrs, Shifts.HalfHrs," + dailyAttenTableName + ".InTime, " + dailyAttenTableName + ".OutTime, ");
                sb.Append(" " + dailyAttenTableName + ".TotHrs, " + dailyAttenTableName + ".LateHrs, " + dailyAttenTableName + ".EarlyHrs,  ");
                sb.Append(" " + dailyAttenTableName + ".ExtraHrs, " + dailyAttenTableName + ".OtHrs," + dailyAttenTableName + ".nOtHrs, " + dailyAttenTableName + ".EffectiveHrs," + dailyAttenTableName + ".LateMark, ");
                sb.Append(" " + dailyAttenTableName + ".Co_plus_credit, " + dailyAttenTableName + ".AF1," + dailyAttenTableName + ".AF2," + dailyAttenTableName + ".AF3," + dailyAttenTableName + ".AF4," + dailyAttenTableName + ".AF5, ");
                sb.Append(" " + dailyAttenTableName + ".AF6," + dailyAttenTableName + ".AF7," + dailyAttenTableName + ".AF8," + dailyAttenTableName + ".AF9," + dailyAttenTableName + ".AF10, ");
                sb.Append(" " + dailyAttenTableName + ".AT1," + dailyAttenTableName + ".AT2," + dailyAttenTableName + ".AT3," + dailyAttenTableName + ".AT4," + dailyAttenTableName + ".AT5, ");
                sb.Append(" " + dailyAttenTableName + ".AT6," + dailyAttenTableName + ".AT7," + dailyAttenTableName + ".AT8," + dailyAttenTableName + ".AT9," + dailyAttenTableName + ".AT10, ");
                sb.Append(" " + dailyAttenTableName + ".IsWO," + dailyAttenTableName + ".IsPH," + dailyAttenTableName + ".IsLeave," + dailyAttenTableName + ".IsSwipe, ");
                sb.Append(" " + dailyAttenTableName + ".CardPunch," + dailyAttenTableName + ".Remarks, " + dailyAttenTableName + ".EffectivehrsOT, ");
                sb.Append(" " + dailyAttenTableName + ".InLateMark," + dailyAttenTableName + ".OutLateMark," + dailyAttenTableName + ".OldDaType1," + dailyAttenTableName + ".OldDaType2,DivisionMaster.DivisionName ");
                sb.Append(" ," + dailyAttenTableName + ".ActOTHrs ");
                sb.Append(" ,empinfo.do_join ");
                sb.Append(" FROM " + dailyAttenTableName + "  ");
                // Only attendance rows with a matching employee pass the inner join. Every lookup
                // join is LEFT, so missing master data gives null columns instead of dropping
                // rows. DivisionMaster is joined twice: under the alias EmpDivision for the
                // employee's division, and unaliased through the row's VehicleID, which supplies
                // the trailing DivisionName column.
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code=" + dailyAttenTableName + ".emp_code ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster EmpDivision ON empinfo.divisionId = EmpDivision.DivisionId ");
                sb.Append(" LEFT JOIN Shifts ON " + dailyAttenTableName + ".ShiftId = Shifts.ShiftId  ");
                sb.Append(" Left JOIN DesigMaster on DesigMaster.DesigId = empinfo.DesigId ");
                sb.Append(" LEFT JOIN DivisionMaster ON " + dailyAttenTableName + ".VehicleID = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch  ");
                // These two date placeholders are the first ? marks in the text, so the date
                // parameters are added first.
                sb.Append(" where  " + dailyAttenTableName + ".Dt >=? and " + dailyAttenTableName + ".Dt <= ?  ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = pToDate;

                // An empty pGender or a pShiftId of 0 means no restriction. Each filter writes its
                // ? and adds its parameter together so the positions stay aligned.
                if (pGender != "")
                {
                    sb.Append(" and empinfo.sex= ? ");
                    mCmd1.Parameters.Add("@gender", OleDbType.VarChar).Value = pGender;
                }
                if (pShiftId != 0)
                {
                    sb.Append(" and " + dailyAttenTableName + ".ShiftId = ?  ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                }

                // pFilter is caller-supplied SQL text appended after the WHERE conditions, so when
                // not empty it must begin with its own AND or OR. Master1 and Master2 in it are
                // rewritten to the shift table and the attendance table in use, so one filter
                // serves both live and archive reads.
                pFilter = pFilter.Replace("Master1", "Shifts").Replace("Master2", (dailyAttenTableName ?? ""));
                sb.Append(pFilter);
                // Keeps only employees who appear as an approver at a level other than 1 in the
                // workflow setup.
                if (isHodOnly)
                {
                    sb.Append(" AND " + dailyAttenTableName + ".emp_code IN (");
                    sb.Append(" SELECT DISTINCT Apr_Emp_Code FROM WorkFlow_EmpInfo WHERE Apr_Level_Id <> 1 ");
                    sb.Append(") ");
                }
                // pDayLock is appended as literal text after DayLock =, so it must already be a
                // valid SQL value; an empty string skips the filter.
                if (pDayLock != "")
                {
                    sb.Append(" AND " + dailyAttenTableName + ".DayLock = ");
                    sb.Append(pDayLock);
                }
                // The builder and command are passed by ref so the status condition is written at
                // this point in the text, before the HOD subquery's placeholders.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, mStatus, "empinfo");
                // Limits rows to employees whom ApproverCode approves at a level above 1 under the
                // leave module's workflow rules. The two parameters are added right after their
                // placeholders are written.
                if (IsCallFormHOD)
                {
                    sb.Append(" and " + dailyAttenTableName + ".emp_code in (Select WorkFlow_EmpInfo.Emp_code From" +
                            "\tWorkflow_Rule  ");
                    sb.Append(" Inner Join WorkFlow_EmpInfo On WorkFlow_EmpInfo.Apr_Level_ID  = Workflow_Rule.Apr_Level_ID ");
                    sb.Append(" Where\tWorkModule_ID = ?  ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ?  ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_ID > 1 )");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = ((int)WorkFlowRules.Modules.Leave).ToString();
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.VarChar).Value = ApproverCode;
                }
                sb.Append(" ORDER BY  ");
                // Group columns lead the ORDER BY. Splitting on commas and rejoining drops empty
                // entries, so 'Branch,,Dept,' becomes 'Branch,Dept' before the separator comma is
                // added.
                if (isGroupingReport)
                {
                    if (strGroups.Trim() != "")
                    {
                        strGroupsOrderBy = string.Join(",", strGroupsOrderBy.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                        sb.Append(strGroupsOrderBy);
                        sb.Append(" , ");
                    }
                }
                // sortby must be one column name, optionally followed by ASC or DESC, e.g.
                // 'emp_name desc'; a list or an expression is rejected. It is prefixed with
                // empinfo., so it must name an employee column, and the date is the tie-breaker.
                if (!Regex.IsMatch(sortby, @"^\s*\w+(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase)) throw new ArgumentException("Invalid sort column.", "sortby");
                sb.Append(" empinfo.");
                sb.Append(sortby);
                sb.Append("," + dailyAttenTableName + ".Dt ");
                mCmd1.CommandText = sb.ToString();
                // The DefaultView adds no row filter or sort, so rows keep the order from the SQL
                // ORDER BY.
                dt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters).getDataTable();
                return dt.DefaultView;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns the ShiftId that a swipe at SwipeTime on date dt belongs to for employee
        /// empCode, or 0 when it cannot be resolved. It compares the employee's effective shift on
        /// the previous, same and next day. When the previous day's shift differs, a swipe at or
        /// before that shift's NShiftCutOff counts toward the previous day's shift.
        /// </summary>
        public int GetMyShiftforSwipeDay(DateTime dt, int empCode, TimeSpan SwipeTime)
        {
            // ShiftId stays 0 throughout and is used only as the index of the first row in each
            // Select result below.
            int ShiftId = 0;
            DataSet dsAll = new DataSet();
            sb = new StringBuilder();
            int MyShift = 0, TodayShift = 0, NextDayShift = 0, PreviousDayShift = 0;
            DbDataReader dbreader = null;
            DateTime AttDate = dt;
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                sb.Clear();
                sb.Append(" Select TransId,ShiftId,emp_code, Dt,SaturdayShiftId, UploadId, ");
                // Loads every shift assignment for the employee dated on or before the day after
                // dt, so the three day lookups below are answered from this one table in memory.
                sb.Append(" AltShiftDays, emp_code_alt from ShiftTrans Where emp_code = ? and dt <= ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode1", OleDbType.Integer).Value = empCode;
                mCmd1.Parameters.Add("@dt_today", OleDbType.DBDate).Value = dt.AddDays(1);
                mCmd1.CommandText = sb.ToString();
                dsAll = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                // This query is prepared here but runs only when the previous day's shift differs;
                // @TransId gets its value just before it runs.
                sb.Append(" SELECT  Shifts.*   ");
                sb.Append(" FROM Shifts, ShiftTrans ");
                sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                sb.Append(" AND ShiftTrans.TransId = ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TransId", OleDbType.Integer);
                mCmd1.CommandText = sb.ToString();

                object obj = null;
                // For each of dt, dt-1 and dt+1, the assignment in force is the latest one dated
                // on or before that day, found as the max date and then selected by exact date. If
                // the employee has no assignment on or before one of these days, Compute yields
                // DBNull, ToFilterDate throws, and the catch returns 0.
                obj = dsAll.Tables[0].Compute("max(dt)", "dt <=#" + ToFilterDate(dt) + "#");
                DataRow[] TodayRow = dsAll.Tables[0].Select("dt=#" + ToFilterDate(obj) + "#");

                obj = dsAll.Tables[0].Compute("max(dt)", "dt <=#" + ToFilterDate(dt.AddDays(-1)) + "#");
                DataRow[] PrevRow = dsAll.Tables[0].Select("dt=#" + ToFilterDate(obj) + "#");

                obj = dsAll.Tables[0].Compute("max(dt)", "dt <=#" + ToFilterDate(dt.AddDays(1)) + "#");
                DataRow[] NextRow = dsAll.Tables[0].Select("dt=#" + ToFilterDate(obj) + "#");

                if (TodayRow != null && PrevRow != null && NextRow != null)
                {
                    // AltShiftDays is searched as text for the weekday number, counted from Sunday
                    // as 1. A hit selects the alternate SaturdayShiftId, otherwise ShiftId
                    // applies. Example: AltShiftDays '7' with dt on a Saturday gives Weekday 7, a
                    // match, so the alternate shift is used.
                    if (Strings.InStr(1, Convert.ToString(TodayRow[ShiftId]["AltShiftDays"]), Conversions.ToString(DateAndTime.Weekday(dt, FirstDayOfWeek.Sunday))) > 0)
                    {
                        TodayShift = Convert.ToInt32(TodayRow[ShiftId]["SaturdayShiftId"]);
                    }
                    else
                    {
                        TodayShift = Convert.ToInt32(TodayRow[ShiftId]["ShiftId"]);
                    }

                    if (Strings.InStr(1, Convert.ToString(NextRow[ShiftId]["AltShiftDays"]), Conversions.ToString(DateAndTime.Weekday(dt.AddDays(1), FirstDayOfWeek.Sunday))) > 0)
                    {
                        NextDayShift = Convert.ToInt32(NextRow[ShiftId]["SaturdayShiftId"]);
                    }
                    else
                    {
                        NextDayShift = Convert.ToInt32(NextRow[ShiftId]["ShiftId"]);
                    }

                    if (Strings.InStr(1, Convert.ToString(PrevRow[ShiftId]["AltShiftDays"]), Conversions.ToString(DateAndTime.Weekday(dt.AddDays(-1), FirstDayOfWeek.Sunday))) > 0)
                    {
                        PreviousDayShift = Convert.ToInt32(PrevRow[ShiftId]["SaturdayShiftId"]);
                    }
                    else
                    {
                        PreviousDayShift = Convert.ToInt32(PrevRow[ShiftId]["ShiftId"]);
                    }




                    // When all three days share one shift there is no boundary to resolve, and the
                    // ShiftId column of today's assignment is returned.
                    if (TodayShift == PreviousDayShift && TodayShift == NextDayShift)
                    {
                        MyShift = Convert.ToInt32(TodayRow[ShiftId]["ShiftId"]);
                    }
                    else
                    {
                        // A change between yesterday and today means an early swipe may belong to
                        // yesterday's shift, so the previous assignment's shift row is read for
                        // its NShiftCutOff. If that query finds no row, MyShift stays 0.
                        if (TodayShift != PreviousDayShift)
                        {
                            mCmd1.Parameters["@TransId"].Value = Convert.ToInt32(PrevRow[ShiftId]["TransId"]);
                            dbreader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (dbreader.HasRows)
                            {
                                dbreader.Read();
                                // Only the time part of NShiftCutOff is compared, and a swipe
                                // exactly at the cutoff counts for the previous day.
                                if (SwipeTime <= Convert.ToDateTime(dbreader["NShiftCutOff"]).TimeOfDay)
                                {
                                    //current Day=12/01/2014 , prev date=11/01/2014 ,next date=13/01/2014
                                    //swipe today=12/01/2014 01:45
                                    //below if condition true
                                    //previous day shift nd shift for 11/1/2014 = 11/01/2014 nd 12/01/2014
                                    //swipe time is lesser then cutoff
                                    //that means swipe is of previous date
                                    // so mshift will be of 11/01/2014
                                    MyShift = PreviousDayShift;  //will store the myshift according to its previous date
                                }
                                else
                                {
                                    MyShift = TodayShift;
                                }
                            }
                            dbreader.Close();
                        }
                        else if (TodayShift == PreviousDayShift)
                        {
                            MyShift = Convert.ToInt32(TodayRow[ShiftId]["ShiftId"]);
                        }
                    }

                    Shifts obj1 = new Shifts(mProvider);
                    obj1.CallFillShifts(MyShift, dt, false);


                    if (SwipeTime <= obj1.NShiftCutOff.TimeOfDay)
                    {
                        AttDate = dt.AddDays(-1);
                    }
                }

                return MyShift;
            }
            catch (Exception)
            {
                // Any failure, including a missing assignment or an empty Select result, returns
                // what MyShift held at that moment, which is 0 unless the shift had already been
                // resolved.
                return MyShift;
            }
            finally
            {
                // The reader is also closed here, so an exception between ExecReader and Close
                // does not leave it open.
                if (dbreader != null)
                {
                    if (!dbreader.IsClosed) dbreader.Close();
                }
            }
        }

        /// <summary>
        /// Formats a date for a DataTable filter literal between # marks, which is read in
        /// invariant month/day order; e.g. 5 January 2014 becomes 01/05/2014 00:00:00. A DBNull
        /// value throws, and that exception ends in GetMyShiftforSwipeDay's catch.
        /// </summary>
        private static string ToFilterDate(object value)
        {
            return Convert.ToDateTime(value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lists each day between the dates, both inclusive, on which an employee with checker 'Y'
        /// has a first- or second-half attendance type in strAttenType, ordered by name then date.
        /// A pAttenType of 'SpineType' reads the DAType columns; any other value reads UDAType.
        /// Returns null on any failure, including a rejected type list.
        /// </summary>
        public DataView GetAttenContAbsentListReport(string pFilter, DateTime pFromDate, DateTime pToDate, string pAttenType, string strAttenType, string strEmpStatus)
        {
            DataTable dt = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" Select empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code,Dt,");
                // AttenType starts as an empty literal and is filled from the two halves after the
                // query.
                if (pAttenType == "SpineType") sb.Append(" DAType1 as AttenType1,DAType2 as AttenType2,'' as AttenType "); else sb.Append(" UDAType1 as AttenType1,UDAType2  as AttenType2,'' as AttenType ");
                sb.Append(" ,empdept.dept,DesigMaster.DesigName desig ");
                sb.Append(" ,DailyAtten.Portion FROM DailyAtten  ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DailyAtten.emp_code ");
                sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" where empinfo.checker='Y' ");
                // strAttenType is placed into two IN lists as text. It must therefore be a
                // comma-separated list of single-quoted literals with any quote inside doubled,
                // e.g. 'A','LWP' passes while A,LWP fails.
                if (!Regex.IsMatch(strAttenType, @"^\s*'(?:[^']|'')*'\s*(?:,\s*'(?:[^']|'')*'\s*)*$")) throw new ArgumentException("Invalid attendance type list.", "strAttenType");

                if (pAttenType == "SpineType")
                {
                    sb.Append(" AND ( DAType1 in ( ");
                    sb.Append(strAttenType);
                    sb.Append(" ) OR DAType2 in ( ");
                    sb.Append(strAttenType);
                    sb.Append(" ) ) ");
                }
                else
                {
                    sb.Append("  AND ( UDAType1 in ( ");
                    sb.Append(strAttenType);
                    sb.Append(" ) OR UDAType2 in ( ");
                    sb.Append(strAttenType);
                    sb.Append(" ) ) ");
                }

                // The IN lists contain no ? marks, so the date parameters still take the first two
                // positions.
                sb.Append(" and DailyAtten.Dt >=? and DailyAtten.Dt <= ?  ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = pToDate;

                // pFilter is appended unchanged here, without the Master1/Master2 rewriting done
                // by the muster report.
                sb.Append(pFilter);

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by empinfo.emp_name,DailyAtten.Dt ");
                mCmd1.CommandText = sb.ToString();
                dt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters).getDataTable();
                // Builds the display type. A Portion of 1 shows only the first half; any other
                // value shows both halves with a slash, e.g. P and A give P/A. Appending an empty
                // string turns a DBNull half into empty text, while a DBNull Portion throws and
                // the method returns null.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert.ToInt32(dt.Rows[i]["Portion"]) == 1) dt.Rows[i]["AttenType"] = (Convert.ToString(dt.Rows[i]["AttenType1"] + "")); else dt.Rows[i]["AttenType"] = (Convert.ToString(dt.Rows[i]["AttenType1"] + "") + "/" + Convert.ToString(dt.Rows[i]["AttenType2"] + ""));
                }
                return dt.DefaultView;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Changes pFieldName on every unlocked DailyAtten row in the date range that passes the
        /// shift, filter and status conditions, all inside one transaction, and returns the number
        /// of rows changed. Time values are treated as hours.minutes decimals, so arithmetic
        /// converts them to minutes, applies the change and converts back. pOperation selects +, -,
        /// = or Upto; any other value leaves the formula empty.
        /// </summary>
        public int UpdateDailyAttenByUtility(string pFilter, DateTime pFromDate, DateTime pToDate, int pShiftId, string pFieldName, string pOperation, string pValue, string pUptoValue, string pFormula, string pFormulaFields, string AdjFieldType, string strEmpStatus = "")
        {
            int RowsAffected = 0;
            DataTable dtEmpDetails = new DataTable();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            StringBuilder sbTimeToInt = new StringBuilder();
            StringBuilder sbColValue = new StringBuilder();
            StringBuilder sbSet = new StringBuilder();
            StringBuilder sbFormula = new StringBuilder();
            try
            {


                // Every statement below runs through objDB inside this transaction, and the catch
                // rolls it back.
                objDB.BeginTrans();
                // sbTimeToInt turns a minute count in ColValue into an hours.minutes number: 125
                // gives 2 and '05', i.e. 2.05. sbColValue turns the ColumnName value back into
                // minutes: 2.30 gives 2*60+30 = 150. The zero padding keeps 65 minutes as 1.05
                // instead of 1.5.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sbTimeToInt.Append(" cast( cast(cast(floor((ColValue)/60) as int) as varchar) +'.'+");
                        sbTimeToInt.Append(" case when ((ColValue) % 60) < 10 then '0' + cast( cast(((ColValue) % 60) as int) as varchar) ");
                        sbTimeToInt.Append(" else cast( cast(((ColValue) % 60) as int) as varchar) end  as money) ");
                        sbColValue.Append("(CAST(CAST(ColumnName AS Float) as int)*60)+CAST((ColumnName-CAST(CAST(ColumnName AS Float) as int))*100 as int)");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sbTimeToInt.Append(" CAST(");
                        sbTimeToInt.Append(" CONCAT(");
                        sbTimeToInt.Append(" CONVERT(CAST(FLOOR((ColValue)/60) AS SIGNED), CHAR) , '.' , ");
                        sbTimeToInt.Append(" CASE WHEN ((ColValue) % 60) < 10 THEN CONCAT('0', CONVERT(CAST(((ColValue) % 60) AS SIGNED), CHAR)) ");
                        sbTimeToInt.Append(" ELSE CONVERT(CAST(((ColValue) % 60) AS SIGNED), CHAR) END");
                        sbTimeToInt.Append(") ");
                        sbTimeToInt.Append(" AS DECIMAL(10,2)) ");
                        sbColValue.Append("(CAST(CAST(ColumnName AS DECIMAL(10,2)) AS SIGNED)*60)+CAST((ColumnName-CAST(CAST(ColumnName AS DECIMAL(10,2)) AS SIGNED))*100 AS SIGNED)");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sbTimeToInt.Append(" to_number(to_char(floor((ColValue)/60)) || '.'|| case when mod((ColValue),60) < 10 ");
                        sbTimeToInt.Append(" then '0'|| mod((ColValue),60) else to_char(mod((ColValue),60)) end)");
                        sbColValue.Append("(trunc(ColumnName)*60)+to_number((ColumnName-trunc(ColumnName))*100)");
                        break;
                }

                // The field name is spliced into the SQL, so only an identifier, optionally
                // qualified with dots, is accepted, e.g. OtHrs or DailyAtten.OtHrs.
                if (!Regex.IsMatch(pFieldName ?? "", @"^[A-Za-z_][\w.]*$")) throw new ArgumentException("Invalid field name.", "pFieldName");
                sbColValue.Replace("ColumnName", pFieldName);
                // For +, - and = without a formula, pValue is a number of minutes. It is reparsed
                // with invariant culture so the text put into the SQL is a plain decimal, and
                // non-numeric input throws and rolls back. Upto keeps pValue as given because it
                // is bound as a parameter.
                if (pOperation != "Upto" && (pOperation != "=" || pFormula.Trim() == "")) pValue = decimal.Parse(pValue, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

                // Example: OtHrs 7.45 with pValue 30 gives 465+30 = 495 minutes, written back as
                // 8.15.
                if (pOperation == "+")
                {
                    sbColValue.Append(pOperation);
                    sbColValue.Append(pValue);
                    sbTimeToInt.Replace("ColValue", sbColValue.ToString());
                    sbFormula.Append(sbTimeToInt.ToString());
                }
                else if (pOperation == "=")
                {
                    if (pFormula.Trim() != "")
                    {
                        // The formula is spliced into the SQL, so it may contain only names or
                        // numbers, the operators + - * / and parentheses.
                        if (!Regex.IsMatch(pFormula, @"^\s*(\(\s*)*[\w.]+(\s*\))*(\s*[-+*/]\s*(\(\s*)*[\w.]+(\s*\))*)*\s*$")) throw new ArgumentException("Invalid formula.", "pFormula");
                        sbFormula.Clear();
                        // 'int' uses the formula as it is. 'time' wraps each operand in InMinutes,
                        // evaluates the expression, and wraps the result in InHours. Example:
                        // OtHrs+ExtraHrs becomes InHours(InMinutes(OtHrs)+InMinutes(ExtraHrs));
                        // SQL Server and Access call the dbo-schema versions.
                        if (AdjFieldType == "int")
                        {
                            sbFormula.Append(pFormula);
                        }
                        else if (AdjFieldType == "time")
                        {
                            string formulaForTimeFunction = string.Empty;
                            string timeFormat = string.Empty;
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                case (int)BraneBex.GetDatabaseType.MsAccess:
                                    formulaForTimeFunction = "[dbo].[InMinutes]($field$)";
                                    timeFormat = "[dbo].[InHours]($field$)";
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    formulaForTimeFunction = "InMinutes($field$)";
                                    timeFormat = "InHours($field$)";
                                    break;
                            }

                            char[] delimitersMyShiftTime = new char[] { '+', '-', '*', '/', '(', ')' };
                            // Operands are the pieces between operators and parentheses. They are
                            // deduplicated because each Replace already rewrites every occurrence
                            // of a name.
                            List<string> parameterList = pFormula.Split(delimitersMyShiftTime, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
                            for (int param = 0; param < parameterList.Count; param++)
                            {
                                pFormula = pFormula.Replace(parameterList[param].Trim(), formulaForTimeFunction.Replace("$field$", parameterList[param].Trim()));
                            }
                            pFormula = timeFormat.Replace("$field$", pFormula);
                            sbFormula.Append(pFormula);
                        }

                    }
                    else
                    {
                        // Sets the field to a fixed number of minutes converted to hours.minutes,
                        // e.g. 90 gives 1.30.
                        sbTimeToInt.Replace("ColValue", pValue);
                        sbFormula.Append(sbTimeToInt.ToString());
                    }
                }
                else if (pOperation == "-")
                {
                    // Subtraction never goes below zero: when the field's minutes less pValue are
                    // below 0, the field is set to itself. Example: 0.20 minus 30 gives -10, so it
                    // stays 0.20; 1.00 minus 30 gives 0.30.
                    sbColValue.Append(pOperation);
                    sbColValue.Append(pValue);
                    sbTimeToInt.Replace("ColValue", sbColValue.ToString());
                    sbFormula.Append(" Case When ");
                    sbFormula.Append(sbColValue.ToString());
                    sbFormula.Append(" < 0  Then ");
                    sbFormula.Append(pFieldName);
                    sbFormula.Append(" Else ");
                    sbFormula.Append(sbTimeToInt.ToString());
                    sbFormula.Append(" End ");
                }




                // The row selection is built once and wrapped afterwards. SQL Server, Oracle and
                // Access get a leading FROM. MySQL gets the marker MYSQLUPDATEDATA after the join,
                // which is later replaced by its SET clause or by nothing.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" FROM "); //Replacement by selecting key field for Update
                        break;
                }
                sb.Append(" DailyAtten ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DailyAtten.emp_code ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" MYSQLUPDATEDATA ");//Replacement by join for Update
                        break;
                }
                sb.Append(" where 1=1 ");
                sb.Append(" and DailyAtten.Dt >=? and DailyAtten.Dt <= ?  ");
                // Rows whose DayLock holds a nonzero value are never selected, either for the
                // update or for Upto.
                sb.Append("  and ( DailyAtten.DayLock=0 or DailyAtten.DayLock is null) ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = pToDate;
                // A pShiftId of 0 keeps all shifts; when set, its parameter follows the two dates
                // in placeholder order.
                if (pShiftId != 0)
                {
                    sb.Append(" and DailyAtten.ShiftId = ?  ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                }

                sb.Append(pFilter);

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Upto first selects each matching row's srno and employee code. MySQL has no
                // leading FROM yet, so it is added here and the marker is removed.
                if (pOperation == "Upto")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.Oracle:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Insert(0, " Select srno,DailyAtten.emp_code ");
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Insert(0, " Select srno,DailyAtten.emp_code FROM ");
                            sb.Replace("MYSQLUPDATEDATA", "");
                            break;
                    }



                }
                else
                {
                    // Wraps the selection into an UPDATE. SQL Server and Access use UPDATE ... SET
                    // ... FROM the joined tables, and MySQL uses UPDATE with the join followed by
                    // SET. Oracle updates an inline view that selects pFieldName plus
                    // pFormulaFields; pFormulaFields is appended right after the field name and
                    // must supply any other columns the formula reads.
                    switch (BraneBex.GDatabaseType)
                    {

                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sbSet.Append(" Update DailyAtten Set ");
                            sbSet.Append(pFieldName);
                            sbSet.Append(" = ");
                            sbSet.Append(sbFormula.ToString());
                            sb.Insert(0, sbSet.ToString());
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sbSet.Append(" SET ");
                            sbSet.Append(pFieldName);
                            sbSet.Append(" = ");
                            sbSet.Append(sbFormula.ToString());
                            sb.Insert(0, " UPDATE ");
                            sb.Replace("MYSQLUPDATEDATA", sbSet.ToString());
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Insert(0, "Update ( select " + pFieldName + pFormulaFields);
                            sb.Append(") Set ");
                            sb.Append(pFieldName);
                            sb.Append(" = ");
                            sb.Append(sbFormula.ToString());
                            break;
                    }
                }




                // Upto sets the field to pValue on at most pUptoValue rows per employee, earliest
                // dates first, updating each row by its srno.
                if (pOperation == "Upto")
                {
                    sb.Append(" order by DailyAtten.Dt ");
                    mCmd1.CommandText = sb.ToString();
                    dtEmpDetails = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters).getDataTable();
                    // The command is rebuilt as a per-row update, and its parameters are cleared
                    // so the two ? marks map to @Value and then @srno.
                    sb.Clear();
                    sb.Append(" Update DailyAtten Set ");
                    sb.Append(pFieldName);
                    sb.Append(" = ");
                    if (pOperation == "Upto") sb.Append("?"); else sb.Append(sbTimeToInt.ToString());
                    sb.Append(" where srno = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Value", OleDbType.VarChar).Value = pValue;
                    mCmd1.Parameters.Add("@srno", OleDbType.Integer);

                    DataView dv = dtEmpDetails.DefaultView;
                    // Distinct employee codes drive the loop. The RowFilter then narrows the
                    // date-ordered view to one employee, comparing emp_code without quotes.
                    DataTable dtUniqueEmp = dv.ToTable(true, "emp_code");

                    for (int i = 0; i < dtUniqueEmp.Rows.Count; i++)
                    {

                        dv.RowFilter = "emp_code=" + dtUniqueEmp.Rows[i]["emp_code"];
                        for (int j = 0; j < dv.Count; j++)
                        {
                            mCmd1.Parameters["@srno"].Value = Convert.ToInt32(dv[j]["srno"].ToString());
                            RowsAffected += objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            // Stops after pUptoValue rows, e.g. 3 updates the first three dates. A
                            // value of 0 or less never equals j + 1, so all of that employee's
                            // rows are updated.
                            if (j + 1 == Convert.ToInt32(pUptoValue)) break;
                        }

                    }
                }
                else
                {
                    // All other operations run as one set-based statement over the whole
                    // selection.
                    mCmd1.CommandText = sb.ToString();
                    RowsAffected = objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // The commit is reached only after every statement has succeeded.
                objDB.CommitTrans(true);
                return RowsAffected;
            }
            catch (Exception ex)
            {
                // Any failure rolls back everything done in this call, and the returned count is
                // whatever had been added up before the failure.
                this.ex = ex;
                objDB.RollbackTrans(true);
                return RowsAffected;
            }
        }
    }
}
