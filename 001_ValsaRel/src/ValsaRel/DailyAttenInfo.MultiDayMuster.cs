/*
 * Builds, saves, unlocks and deletes attendance muster data that spans several days, through SQL
 * sent over OLE DB commands with positional ? parameters. GetAttendanceMusterDataForMultiDates
 * picks one page of employees and recalculates their attendance. It then returns a grid with one
 * row per employee and a group of columns per day. SaveAttenMusterDataForMultipleDays writes grid
 * cells back, choosing per cell between an update and an insert into DailyAtten. The other methods
 * unlock or delete attendance rows in a date range, or replace the timesheet ApiConfig rows. Every
 * method shares the instance's sb builder, mCmd1 command, objDB access and ex field, so calls on
 * one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using WebConnection;
using TorriTix;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        #region "SELECT Functions"
        /// <summary>
        /// Get MusterData details for Selected Multiple days
        /// </summary>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="pFilter"></param>
        /// <param name="pOrderBy"></param>
        /// <param name="pDisplayAltTypes"></param>
        /// <param name="pDisplayOTDetails"></param>
        /// <param name="apprCode"></param>
        /// <param name="pStartRecord"></param>
        /// <param name="pNoOfRecords"></param>
        /// <param name="strAttenTypeFilter"></param>
        /// <returns></returns>
        public DataTable GetAttendanceMusterDataForMultiDates(DateTime pFromDate, DateTime pToDate, string pFilter, string pOrderBy, bool pDisplayAltTypes, bool pDisplayOTDetails, int apprCode, int pStartRecord, int pNoOfRecords, string strAttenTypeFilter = "", string strEmpStatus = "")
        {
            // dt is the grid that gets returned, dtEmp holds the employees who get rows, and dt2
            // is used first for the paging list and then for the raw DailyAtten rows.
            DataTable dt = new DataTable();
            DataTable dtEmp = new DataTable();
            DataTable dt2 = new DataTable();
            sb = new StringBuilder();
            DataRow dr;
            bool blnPrsnt = false;
            StringBuilder strEmpIn = new StringBuilder();
            try
            {
                // mCmd1 is reused for all three queries in this method, so its Parameters are
                // cleared before each query is built.
                BraneBex.GetCommand(ref mCmd1);

                sb.Clear();
                mCmd1.Parameters.Clear();

                // apprCode 0 lists every employee that pFilter allows. Any other value restricts
                // the list to employees whose workflow approver for module 4 is apprCode, leaving
                // out approval level 1.
                if (apprCode == 0)
                {
                    sb.Append(" select distinct empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code from empinfo ");
                    if (strAttenTypeFilter.Trim() != string.Empty)
                    {
                        // The join to DailyAtten is added only when there is an attendance-type
                        // filter, because only that filter refers to DailyAtten columns; the
                        // DISTINCT drops the duplicate rows the join gives.
                        sb.Append(" Inner Join DailyAtten on DailyAtten.emp_code = empinfo.emp_code ");
                    }
                    sb.Append(" where 1=1 ");
                }
                else
                {
                    sb.Append(" select distinct empinfo.emp_code,emp_name,emp_t_code from empinfo ,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                    if (strAttenTypeFilter.Trim() != string.Empty)
                    {
                        // This is the comma-join form of the same DailyAtten join; the matching
                        // equality condition is appended further down.
                        sb.Append(", DailyAtten ");
                    }
                    sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    if (strAttenTypeFilter.Trim() != string.Empty)
                    {
                        sb.Append(" and DailyAtten.emp_code = empinfo.emp_code ");
                    }
                    // These two placeholders come before any date placeholders in the text, so
                    // their parameters are added first below; OLE DB binds ? by position, not by
                    // name.
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                }
                // pFilter is appended as raw SQL text, so it must start with AND or another
                // connector to follow the WHERE clause.
                sb.Append(pFilter);
                
                if (strAttenTypeFilter.Trim() != string.Empty)
                {
                    // Limits the join to attendance rows inside the requested range, so the
                    // attendance-type filter only judges days that appear on the muster.
                    sb.Append(" AND DailyAtten.Dt >= ? AND  DailyAtten.Dt <= ? ");
                    sb.Append(strAttenTypeFilter);
                }

                if (apprCode != 0)
                {
                    mCmd1.Parameters.Add("@mWorkModule_ID", OleDbType.Integer).Value = 4;
                    mCmd1.Parameters.Add("@mApr_Emp_Code", OleDbType.Integer).Value = apprCode;
                }
                // Runs while sb is still being built, ahead of the ORDER BY and before the command
                // text is taken from sb.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                
                // pOrderBy "1" sorts by emp_t_code and "2" by emp_name; any other value leaves the
                // order to the database, which makes the paging below unstable.
                if (pOrderBy == "1") sb.Append(" order by emp_t_code"); else if (pOrderBy == "2") sb.Append(" order by emp_name");


                mCmd1.CommandText = sb.ToString();

                if (strAttenTypeFilter.Trim() != string.Empty)
                {
                    mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                }

                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                // This first query only decides which employees fall on the requested page; the
                // actual muster data is read later.
                dt2 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // Clamps the end index to the row count. For example, pStartRecord 20,
                // pNoOfRecords 10 and 25 rows gives tot 25, so the rows at indexes 20 to 24 are
                // taken.
                int tot = pNoOfRecords + pStartRecord;
                tot = tot > dt2.Rows.Count ? dt2.Rows.Count : tot;

                // When pStartRecord is at or past the row count, the loop does not run and
                // strEmpIn stays empty.
                for (int i = pStartRecord; i < tot; i++)
                {
                    if (strEmpIn.Length != 0) strEmpIn.Append(",");
                    strEmpIn.Append(dt2.Rows[i]["emp_code"].ToString());
                }

                if (strEmpIn.Length > 0)
                {
                    // Turns the comma list into an IN clause. For codes 7, 9 and 12 it becomes "
                    // and empinfo.emp_code in (7,9,12)".
                    strEmpIn.Insert(0, " and empinfo.emp_code in (");
                    strEmpIn.Append(")");
                }
                else
                {
                    // An empty page still produces valid SQL, and the condition then matches only
                    // an emp_code of 0, so the later queries return next to nothing.
                    strEmpIn.Append(" and empinfo.emp_code in ( 0 ");
                    strEmpIn.Append(")");
                }
                // From here on pFilter carries the page restriction, so the recalculation and both
                // later queries are limited to this page's employees.
                pFilter += strEmpIn.ToString();

                //ReCalculate the Attendance Before building the muster data
                DailyAttendance Atn = new DailyAttendance(mProvider);
                // Recalculation runs before DailyAtten is read, so the grid shows the updated
                // values for this page and date range.
                Atn.ReCalculateAttendance(pFromDate, pToDate, pFilter, true);

                dt.Columns.Add("emp_code");
                dt.Columns.Add("emp_name");
                dt.Columns.Add("emp_t_code");

                // The day count is DateDiff plus one, so both ends are included. For example, the
                // 1st to the 3rd gives 3 day groups; if pToDate is before pFromDate, the loop adds
                // no day columns.
                for (int i = 0; i < (DateAndTime.DateDiff(DateInterval.Day, pFromDate, pToDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1) + 1); i++)
                {
                    // The formatted date is the base name of every column in this day's group.
                    // Later it is also parsed back with Convert.ToDateTime, so format 6 has to
                    // stay parsable.
                    string dtFormat = GlobalFunctions.FormatDate(pFromDate.AddDays(i), 6);
                    dt.Columns.Add(dtFormat + "_DayLock");
                    dt.Columns.Add(dtFormat);
                    dt.Columns.Add(dtFormat + "_srno");
                    dt.Columns.Add(dtFormat + "_datype1");
                    dt.Columns.Add(dtFormat + "_datype1ctrl");
                    // The portion and second-type columns exist only when pDisplayAltTypes is set.
                    // The fill loop below writes them under the same flag, so the two places must
                    // stay in step.
                    if (pDisplayAltTypes)
                    {
                        dt.Columns.Add(dtFormat + "_portion");
                        dt.Columns.Add(dtFormat + "_portionctrl");
                        dt.Columns.Add(dtFormat + "_datype2");
                        dt.Columns.Add(dtFormat + "_datype2ctrl");
                    }
                    // The overtime columns follow the same rule under pDisplayOTDetails.
                    if (pDisplayOTDetails)
                    {
                        dt.Columns.Add(dtFormat + "_Othrs");
                        dt.Columns.Add(dtFormat + "_Othrsctrl");
                        dt.Columns.Add(dtFormat + "_nOtHrs");
                        dt.Columns.Add(dtFormat + "_nOtHrsctrl");
                    }
                }

                sb.Clear();

                // Reads the page's employees with their join and resign dates; these dates decide
                // which days are forced to locked.
                sb.Append(" select distinct empinfo.emp_code, emp_name, emp_t_code, empinfo.do_join, empinfo.do_resign ");
                sb.Append(" from empinfo ");
                if (strAttenTypeFilter.Trim() != string.Empty)
                {
                    sb.Append(" Inner Join DailyAtten on DailyAtten.emp_code = empinfo.emp_code ");
                }
                sb.Append(" where empinfo.checker='Y' ");
                // Keeps only employees employed at some point in the range: resigned on or after
                // pFromDate or not resigned, and joined on or before pToDate.
                sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                sb.Append(pFilter);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;

                // When there is an attendance-type filter, the date placeholders come after
                // pFilter in the text, so their parameters are added after the two employment-date
                // ones.
                if (strAttenTypeFilter.Trim() != string.Empty)
                {
                    sb.Append(" AND DailyAtten.Dt >= ? AND  DailyAtten.Dt <= ? ");
                    sb.Append(strAttenTypeFilter);

                    mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                }

                mCmd1.CommandText = sb.ToString();
                dtEmp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));


                sb.Clear();

                // Reads every DailyAtten row in the range for the page's employees in one query.
                // Each grid cell is then looked up in memory instead of by a query per employee
                // per day.
                sb.Append(" select empinfo.emp_code, emp_name, emp_t_code, DailyAtten.srno, ");
                sb.Append(" DailyAtten.UDatype1, DailyAtten.Portion, DailyAtten.UDaType2, DailyAtten.OtHrs, ");
                sb.Append(" DailyAtten.nOtHrs, DailyAtten.DayLock, DailyAtten.Dt, empinfo.do_join, empinfo.do_resign ");
                sb.Append(" from DailyAtten ");
                sb.Append(" inner join empinfo on empinfo.emp_code = DailyAtten.emp_code ");
                // The parameters below are added in the order of these placeholders: range start,
                // range end, resign date, join date.
                sb.Append(" where DailyAtten.Dt >= ? and  DailyAtten.Dt <= ? ");
                sb.Append(" and empinfo.checker='Y' ");
                sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                sb.Append(pFilter);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;

                mCmd1.CommandText = sb.ToString();
                dt2 = new DataTable();
                dt2 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                

                // The view is reused: its RowFilter is changed for each employee-day pair, and
                // vw[0] is the first matching attendance row.
                DataView vw = dt2.DefaultView;

                // Rows follow dtEmp's order, so employees with no attendance rows in the range
                // still get a row that holds defaults only.
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    dr = dt.NewRow();
                    dr["emp_code"] = Convert.ToInt32(dtEmp.Rows[i]["emp_code"]);
                    dr["emp_name"] = Convert.ToString(dtEmp.Rows[i]["emp_name"]);
                    dr["emp_t_code"] = Convert.ToString(dtEmp.Rows[i]["emp_t_code"]);
                    for (int j = 0; j < (DateAndTime.DateDiff(DateInterval.Day, pFromDate, pToDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1) + 1); j++)
                    {
                        // DataView filter expressions take date literals between # signs. The
                        // invariant MM/dd/yyyy form keeps this independent of the current culture,
                        // and the match is on the exact Dt value.
                        vw.RowFilter = " emp_code = " + dtEmp.Rows[i]["emp_code"].ToString() + " AND Dt = #" + pFromDate.AddDays(j).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
                        blnPrsnt = vw.Count > 0 ? true : false;
                        string dtFormat = GlobalFunctions.FormatDate(pFromDate.AddDays(j), 6);
                        // The date column stores its own formatted date, so each row carries the
                        // day label next to that day's values.
                        dr[dtFormat] = dtFormat;
                        // Days without a DailyAtten row get srno 0. On save, srno 0 sends the cell
                        // to the existence check instead of straight to an update.
                        dr[dtFormat + "_srno"] = blnPrsnt ? vw[0]["srno"] : (object)0;
                        // "---" marks a day with no attendance type. The insert path in the save
                        // method uses the same marker as its default for the second type.
                        dr[dtFormat + "_datype1"] = blnPrsnt ? Convert.ToString(vw[0]["udatype1"]) : "---";
                        if (pDisplayAltTypes)
                        {
                            // Conversion.Val turns a null or non-numeric portion into 0. A day
                            // without a row defaults to a full portion of 1.00.
                            dr[dtFormat + "_portion"] = blnPrsnt ? Conversion.Val(vw[0]["portion"] + "") : 1.00;
                            dr[dtFormat + "_datype2"] = blnPrsnt ? Convert.ToString(vw[0]["udatype2"]) : "---";
                        }
                        if (pDisplayOTDetails)
                        {
                            // Overtime values default to 0.00 on days without a row, and Val maps
                            // null stored hours to 0.
                            dr[dtFormat + "_Othrs"] = blnPrsnt ? Conversion.Val(vw[0]["Othrs"] + "") : 0.00;
                            dr[dtFormat + "_nOtHrs"] = blnPrsnt ? Conversion.Val(vw[0]["nOtHrs"] + "") : 0.00;
                        }
                        // A day before the join date, or after a non-empty resign date, is shown
                        // locked (1) whatever is stored. Other days take the stored DayLock, or 0
                        // when there is no row. For example, with a join date on the 5th, days 1
                        // to 4 are locked.
                        if (Convert.ToDateTime(dtEmp.Rows[i]["do_join"]) > Convert.ToDateTime(dtFormat)) dr[dtFormat + "_DayLock"] = 1;
                        else if (Convert.ToString(dtEmp.Rows[i]["do_resign"]) != "" && Convert.ToDateTime(dtEmp.Rows[i]["do_resign"]) < Convert.ToDateTime(dtFormat)) dr[dtFormat + "_DayLock"] = 1;
                        else dr[dtFormat + "_DayLock"] = blnPrsnt ? Convert.ToInt32(Conversion.Val(vw[0]["DayLock"] + "")) : 0;
                    }
                    dt.Rows.Add(dr);
                }
                // Only DefaultView is sorted; the rows in dt stay in dtEmp order, so callers that
                // need the sort must read through dt.DefaultView.
                if (pOrderBy == "1") dt.DefaultView.Sort = "emp_t_code"; else if (pOrderBy == "2") dt.DefaultView.Sort = "emp_name";
                 return dt;
            }
            catch (Exception EX)
            {
                // Failures are not rethrown: the exception is kept in the ex field and null is
                // returned, so callers must check for null.
                ex = EX;
                return null;
            }
        }
        #endregion "SELECT Functions"

        #region "INSERT Functions"
        /// <summary>
        /// Insert Into DailyAtten Multiple Days
        /// </summary>
        /// <param name="objMusterSaveDetails"></param>
        /// <returns></returns>
        public bool SaveAttenMusterDataForMultipleDays(MusterSaveDetails objMusterSaveDetails)
        {
            // Three commands are prepared once and reused for each cell: mCmd3 inserts, mCmd2
            // updates, and mCmd4 runs the existence check and the shift lookup.
            sb = new StringBuilder();
            StringBuilder strSQL = new StringBuilder();
            OleDbCommand mCmd2 = null;
            OleDbCommand mCmd3 = null;
            OleDbCommand mCmd4 = null;
            try
            {
                BraneBex.GetCommand(ref mCmd2);
                BraneBex.GetCommand(ref mCmd3);
                BraneBex.GetCommand(ref mCmd4);
                mCmd2.Parameters.Clear();

                #region "Insert Query"

                strSQL.Clear();
                strSQL.Append(" Insert into DailyAtten ( DayLock, DaType1, UDAType1, DailyAtten.Portion, ");
                strSQL.Append(" DaType2, UDAType2, OtHrs, nOtHrs, ");
                strSQL.Append(" emp_code, Dt, shiftid, ");
                // Remarks appears in the column list only for imports. The placeholder list and
                // the parameter list below add it under the same flag, so all three stay aligned
                // by position.
                if (objMusterSaveDetails.IsMusterImport)
                {
                    strSQL.Append(" Remarks , ");
                }
                strSQL.Append(" srno )");
                strSQL.Append(" values ( ?, ? ,?, ?, ");
                strSQL.Append(" ?, ?, ?, ?, ");
                strSQL.Append(" ?, ?, ?, ");
                if (objMusterSaveDetails.IsMusterImport)
                {
                    strSQL.Append(" ? , ");
                }
                strSQL.Append(" ? )");
                mCmd3.Parameters.Clear();
                // Parameters are added in the exact order of the insert placeholders. DayLock is
                // set once from LockData and applies to every inserted row; the others are filled
                // per cell.
                mCmd3.Parameters.Add("@DayLock", OleDbType.Integer).Value = objMusterSaveDetails.LockData;
                mCmd3.Parameters.Add("@DaType1", OleDbType.VarChar);
                mCmd3.Parameters.Add("@UDAType1", OleDbType.VarChar);
                mCmd3.Parameters.Add("@Portion", OleDbType.Decimal);
                mCmd3.Parameters.Add("@DaType2", OleDbType.VarChar);
                mCmd3.Parameters.Add("@UDAType2", OleDbType.VarChar);
                mCmd3.Parameters.Add("@OtHrs", OleDbType.Decimal);
                mCmd3.Parameters.Add("@nOtHrs", OleDbType.Decimal);
                
                mCmd3.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd3.Parameters.Add("@Dt", OleDbType.Date);
                mCmd3.Parameters.Add("@shiftid", OleDbType.Integer);
                if (objMusterSaveDetails.IsMusterImport)
                {
                    mCmd3.Parameters.Add("@Remarks", OleDbType.VarChar);
                }
                mCmd3.Parameters.Add("@srno", OleDbType.Integer);

                // shiftid may be null, because a day that has no row yet has no shift.
                mCmd3.Parameters["@shiftid"].IsNullable = true;
                #endregion "Insert Query"

                #region "Update Query"

                // The update always sets the lock, first type and shift. Other SET pieces are
                // added only when their flag is on, so cells saved without those flags keep their
                // stored portion, second type and overtime.
                sb.Append(" Update DailyAtten Set DayLock = ?, DaType1 = ?, UDAType1 = ?, shiftid = ? ");

                // The update's DayLock is also set once for the whole batch, so every updated day
                // gets the same lock value.
                mCmd2.Parameters.Add("@DayLock", OleDbType.Integer).Value = objMusterSaveDetails.LockData;
                mCmd2.Parameters.Add("@DaType1", OleDbType.VarChar);
                mCmd2.Parameters.Add("@UDAType1", OleDbType.VarChar);
                
                mCmd2.Parameters.Add("@shiftid", OleDbType.Integer);
                mCmd2.Parameters["@shiftid"].IsNullable = true;

                // Alternate-type columns are updated only when HasAltAttenType is exactly 1; any
                // other value leaves them out of the SET list and out of the parameters.
                if (objMusterSaveDetails.HasAltAttenType == 1)
                {
                    sb.Append(" ,DailyAtten.Portion = ?, DaType2 = ?, UDAType2 = ? ");
                    mCmd2.Parameters.Add("@Portion", OleDbType.Decimal);
                    mCmd2.Parameters.Add("@DaType2", OleDbType.VarChar);
                    mCmd2.Parameters.Add("@UDAType2", OleDbType.VarChar);
                }

                if (objMusterSaveDetails.HasOtDetails == 1)
                {
                    sb.Append(" ,OtHrs = ?, nOtHrs = ? ");
                    mCmd2.Parameters.Add("@OtHrs", OleDbType.Decimal);
                    mCmd2.Parameters.Add("@nOtHrs", OleDbType.Decimal);
                }

                // The WHERE parameters are added last because their placeholders come last in the
                // text.
                sb.Append(" where emp_code = ? and Dt = ? ");
                mCmd2.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd2.Parameters.Add("@Dt", OleDbType.Date);

                mCmd2.CommandText = sb.ToString();
                #endregion "Update Query"
                
                mCmd3.CommandText = strSQL.ToString();

                // Despite its name, true here means "insert a new row" and false means "update the
                // existing one".
                bool blnRecordsFound = true;
                int? _shiftid = null;
                foreach (var objMuster in objMusterSaveDetails.lstMusterData)
                {
                    // A cell with srno 0 had no row when the grid was built, so it is checked
                    // again and inserted only if the row still does not exist; a nonzero srno
                    // always means an update.
                    if (objMuster.srno == 0)
                    {
                        blnRecordsFound = IsRecordExistsInDailyAtten(objMuster.emp_code, objMuster.Dt, ref mCmd4, true);
                        if (blnRecordsFound) blnRecordsFound = false; else blnRecordsFound = true;
                    }
                    else
                        blnRecordsFound = false;

                    // The day keeps the shift it has; a new day has none yet.
                    mCmd4.CommandText = " SELECT shiftid from DailyAtten where emp_code=? and Dt=? ";
                    // mCmd4's text and parameters are replaced here, so the existence check above
                    // must run before this lookup and not after it.
                    mCmd4.Parameters.Clear();
                    mCmd4.Parameters.Add("@emp_code", OleDbType.Integer).Value = objMuster.emp_code;
                    mCmd4.Parameters.Add("@Dt", OleDbType.Date).Value = objMuster.Dt;
                    DataTable dtShift = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd4.CommandText, mCmd4.Parameters));
                    // A missing row or a DBNull shiftid both give null, which is then written as
                    // DBNull.
                    _shiftid = dtShift.Rows.Count > 0 && dtShift.Rows[0]["shiftid"] != DBNull.Value ? Convert.ToInt32(dtShift.Rows[0]["shiftid"]) : (int?)null;

                    // The update targets the row by emp_code and Dt, not by srno.
                    if (!blnRecordsFound) //Update
                    {
                        mCmd2.Parameters["@DaType1"].Value = objMuster.DAType1;
                        mCmd2.Parameters["@UDAType1"].Value = objMuster.UDAType1;
                        if (!_shiftid.HasValue)
                            mCmd2.Parameters["@shiftid"].Value = DBNull.Value;
                        else
                            mCmd2.Parameters["@shiftid"].Value = _shiftid;
                        if (objMusterSaveDetails.HasAltAttenType == 1)
                        {
                            mCmd2.Parameters["@Portion"].Value = objMuster.Portion;
                            mCmd2.Parameters["@DaType2"].Value = objMuster.DAType2;
                            mCmd2.Parameters["@UDAType2"].Value = objMuster.UDAType2;
                        }
                        if (objMusterSaveDetails.HasOtDetails == 1)
                        {
                            mCmd2.Parameters["@OtHrs"].Value = objMuster.OtHrs;
                            mCmd2.Parameters["@nOtHrs"].Value = objMuster.nOtHrs;
                        }
                        mCmd2.Parameters["@emp_code"].Value = objMuster.emp_code;
                        mCmd2.Parameters["@Dt"].Value = objMuster.Dt;

                        objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters);
                    }
                    else //Insert
                    {
                        #region "Assign Parameters which are not coming"
                        // For inserts saved without alternate types, an item that carries no
                        // second-type data gets the same defaults the grid shows: portion 1 and
                        // "---" for both second-type fields. This changes the item in the list.
                        if (objMusterSaveDetails.HasAltAttenType == 0 && (objMuster.DAType2 == null && objMuster.UDAType2 == null && objMuster.Portion == 0))
                        {
                            objMuster.Portion = 1;
                            objMuster.DAType2 = "---";
                            objMuster.UDAType2 = "---";
                        }
                        #endregion "Assign Parameters which are not coming"

                        #region "Insert To DailyAtten"
                        mCmd3.Parameters["@DaType1"].Value = objMuster.DAType1;
                        mCmd3.Parameters["@UDAType1"].Value = objMuster.UDAType1;
                        mCmd3.Parameters["@Portion"].Value = objMuster.Portion;
                        mCmd3.Parameters["@DaType2"].Value = objMuster.DAType2;
                        mCmd3.Parameters["@UDAType2"].Value = objMuster.UDAType2;
                        // The insert always writes the overtime fields, even when HasOtDetails is
                        // not 1, so new rows take whatever hours the item carries.
                        mCmd3.Parameters["@OtHrs"].Value = objMuster.OtHrs;
                        mCmd3.Parameters["@nOtHrs"].Value = objMuster.nOtHrs;
                        mCmd3.Parameters["@emp_code"].Value = objMuster.emp_code;
                        mCmd3.Parameters["@Dt"].Value = objMuster.Dt;
                        if (!_shiftid.HasValue)
                            mCmd3.Parameters["@shiftid"].Value = DBNull.Value;
                        else
                            mCmd3.Parameters["@shiftid"].Value = _shiftid;

                        if (objMusterSaveDetails.IsMusterImport)
                        {
                            // Imported rows get a fixed remark, which marks them as coming from a
                            // muster import.
                            mCmd3.Parameters["@Remarks"].Value = "Attendance Muster Import";
                        }
                        // The key is taken from DbCommon.GetMaxID on DailyAtten.srno right before
                        // each insert, so each new row asks for its own value.
                        mCmd3.Parameters["@srno"].Value = DbCommon.GetMaxID("DailyAtten", "srno", mProvider);
                        objDB.ExecNonQuery(mCmd3.CommandText, mCmd3.Parameters);
                        #endregion "Insert To DailyAtten"                        
                    }
                }
                // Cells are saved one statement at a time, and nothing here undoes the earlier
                // ones, so a failure partway leaves the cells saved before it written.
                return true;
            }
            catch (Exception EX)
            {
                // The exception is kept in ex and false is returned; callers read ex for the
                // cause.
                ex = EX;
                return false;
            }
            finally
            {
            }
        }
        #endregion "INSERT Functions"

        #region "DELETE Functions"
        public bool DeleteAttenDataForImport(int pEmpCode, DateTime pDt)
        {
            // blnBackUp turns true only after the delete runs without an exception. Zero rows
            // deleted still counts as success.
            bool blnBackUp = false;
            // GetCommand is called outside the try, so an exception from it reaches the caller
            // instead of being stored in ex.
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb = new StringBuilder();
                // Locked days (DayLock 1) are kept. Under SQL comparison rules, a row whose
                // DayLock is NULL is also kept, because NULL <> 1 is not true.
                sb.Append(" DELETE from DailyAtten where emp_code=? and Dt=? AND DayLock <> 1");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pDt", OleDbType.Date).Value = pDt;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                blnBackUp = true;

                return blnBackUp;
            }
            catch (Exception EX)
            {
                ex = EX;
                return blnBackUp;
            }
        }

        /// <summary>
        /// Unlock Daily Atten Data For Selected Date Range
        /// </summary>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="pFilter"></param>
        /// <returns></returns>
        public int UnlockDailyAttenData(DateTime pFromDate, DateTime pToDate, string pFilter)
        {
            // Returns the number of rows unlocked, or 0 on failure with the exception in ex, so 0
            // alone does not tell "none unlocked" from "failed".
            sb = new StringBuilder();
            try
            {
                int intRetVal = 0;
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" UPDATE ");
                // The UPDATE-with-join syntax differs by GDatabaseType. Type 2 uses UPDATE ... SET
                // ... FROM with the join, type 3 updates a parenthesised join subquery, and type 4
                // puts SET right after the join.
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        sb.Append(" DailyAtten SET Daylock = 0 FROM ");
                        break;
                    case 3:
                        sb.Append(" (SELECT Daylock FROM ");
                        break;
                }
                // The join to empinfo lets pFilter and the checker filter refer to employee
                // columns.
                sb.Append(" DailyAtten INNER JOIN empinfo on empinfo.emp_code = DailyAtten.emp_code ");
                switch (BraneBex.GDatabaseType)
                {
                    case 4:
                        sb.Append(" SET Daylock = 0 ");
                        break;
                }

                // Only rows locked with exactly 1 are touched, inside the inclusive range; the two
                // date placeholders are the only parameters bound below.
                sb.Append(" WHERE Daylock = 1 AND DailyAtten.Dt >=? AND DailyAtten.Dt <= ?  ");
                sb.Append(pFilter);

                // The checker filter goes inside the type-3 subquery, before its closing
                // parenthesis is appended.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                switch (BraneBex.GDatabaseType)
                {
                    case 3:
                        // Closes the type-3 subquery and sets the lock on the rows it returns.
                        sb.Append(") SET Daylock = 0 ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@ToDt", OleDbType.Date).Value = pToDate;

                // ExecNonQuery's result is passed straight back as the count of rows changed.
                intRetVal = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return intRetVal;
            }
            catch (Exception EX)
            {
                ex = EX;
                return 0;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Delete Attendance Data For Selected Date Range
        /// </summary>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="pFilter"></param>
        /// <param name="pType"></param>
        /// <param name="pIsDoNotDeleteLockData"></param>
        /// <param name="pIsDoNotDeleteMobkData"></param>
        /// <param name="strEmpStatus"></param>
        /// <returns></returns>
        public int DeleteAttendanceData(DateTime pFromDate, DateTime pToDate, string pFilter, string pType, bool pIsDoNotDeleteLockData, bool pIsDoNotDeleteMobkData = false, string strEmpStatus = "")
        {
            sb = new StringBuilder();
            try
            {
                int intRetVal = 0;
                BraneBex.GetCommand(ref mCmd1);
                // pType "1" deletes from DailyAtten; any other value deletes from Attendence.
                if (pType == "1")
                {
                    sb.Append(" Delete From DailyAtten where srno in (");
                    switch (BraneBex.GDatabaseType)
                    {
                        // For database type 4 the inner select is wrapped in a derived table; it
                        // is closed with " AS srno)" after the filters are appended.
                        case 4:
                            sb.Append(" SELECT * FROM (");
                            break;
                    }

                    sb.Append(" select srno ");
                    sb.Append(" FROM DailyAtten  ");
                    sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DailyAtten.emp_code ");
                    sb.Append(" where DailyAtten.Dt >=? and DailyAtten.Dt <= ? ");
                    // The flag to keep locked days applies only to DailyAtten; Attendence deletes
                    // ignore it.
                    if (pIsDoNotDeleteLockData)
                    {
                        sb.Append(" and DayLock = 0 ");
                    }
                }
                else
                {
                    sb.Append(" Delete From Attendence where srno in (");
                    switch (BraneBex.GDatabaseType)
                    {
                        case 4:
                            sb.Append(" SELECT * FROM (");
                            break;
                    }
                    sb.Append(" select srno ");
                    sb.Append(" FROM Attendence  ");
                    sb.Append(" INNER JOIN empinfo on empinfo.emp_code=Attendence.emp_code ");
                    sb.Append(" where ");

                    // Rows whose OfficeWork is 'W' are never deleted. For type 3 the condition
                    // also covers NULL OfficeWork, so those rows are deleted; for types 2 and 4,
                    // NULL OfficeWork rows fail the <> test and are kept.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                        case 4:
                            sb.Append(" OfficeWork <> 'W' ");
                            break;
                        case 3:
                            sb.Append(" (OfficeWork <> 'W' OR OfficeWork IS NULL ) ");
                            break;
                    }

                    sb.Append(" and Attendence.Dt >=? and Attendence.Dt <= ? ");
                }
                // pFilter and the status condition are appended inside the subquery, so they
                // narrow which srno values are deleted.
                sb.Append(pFilter);
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");

                // When set, any srno also listed in locationstatuslist for the same range and
                // filter is left alone. This condition adds a second pair of date placeholders.
                if (pIsDoNotDeleteMobkData)
                {
                    sb.Append(" AND srno NOT IN (SELECT srno FROM locationstatuslist ");
                    sb.Append(" INNER JOIN empinfo on empinfo.emp_code=locationstatuslist.emp_code  ");
                    sb.Append(" WHERE EntryDt >= ? AND EntryDt <= ? ");
                    sb.Append(pFilter);
                    sb.Append(") ");
                }

                // Closes the srno IN ( ... ) list, and for type 4 also closes the derived table.
                sb.Append(") ");
                switch (BraneBex.GDatabaseType)
                {
                    case 4:
                        sb.Append(" AS srno) ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();

                // Parameters are added in placeholder order: the range first, then any status
                // parameters, then the locationstatuslist range last.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@ToDt", OleDbType.Date).Value = pToDate;
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                if (pIsDoNotDeleteMobkData)
                {
                    mCmd1.Parameters.Add("@FromDt1", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@ToDt1", OleDbType.Date).Value = pToDate;
                }
                // Returns the number of rows deleted, or 0 after a failure that was stored in ex.
                intRetVal = objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);

                return intRetVal;
            }
            catch (Exception EX)
            {
                ex = EX;
                return 0;
            }
            finally
            {
            }
        }

        #endregion "DELETE Functions"

        #region ApiConfig Functions
        /// <summary>
        /// Save ApiConfig For Dailyattend__TimeSheetMastList
        /// </summary>
        /// <param name="lstObj"></param>
        /// <returns></returns>
        public bool SaveApiConfigForTimesheet(List<DailyAttenInfo> lstObj)
        {
            try
            {
                // Existing timesheet configuration rows are deleted first, so the list replaces
                // them. The delete is not undone if an insert then fails, and its result is not
                // checked.
                DeleteApiConfigForTimesheet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" INSERT INTO ApiConfig(");
                sb.Append(" UserDbName, UserDbType, UserTabName, UserConnStr, ");
                sb.Append(" SelQueryStr, UpQueryStr, UserKeyField, AttenMode, ConnActive, ");
                sb.Append(" UserTransNo) ");
                sb.Append(" VALUES(?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?, ?, ?, ");
                sb.Append(" ?) ");

                mCmd1.CommandText = sb.ToString();
                // The parameters are created once in placeholder order, and only their values
                // change for each item.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UserDbName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserDbType", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@UserTabName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserConnStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SelQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UpQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserKeyField", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AttenMode", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ConnActive", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer);

                foreach (var obj in lstObj)
                {
                    // Each item gets its own UserTransNo from DbCommon.GetMaxID. The value is also
                    // stored in this instance's UserTransNo, which keeps the last item's number
                    // after the loop.
                    UserTransNo = DbCommon.GetMaxID("ApiConfig", "UserTransNo", mProvider);
                    mCmd1.Parameters["@UserDbName"].Value = obj.UserDbName;
                    // UserDbType is always the current GDatabaseType, not a value taken from the
                    // item.
                    mCmd1.Parameters["@UserDbType"].Value = BraneBex.GDatabaseType;
                    mCmd1.Parameters["@UserTabName"].Value = obj.UserTabName;
                    mCmd1.Parameters["@UserConnStr"].Value = obj.UserConnStr;
                    mCmd1.Parameters["@SelQueryStr"].Value = obj.SelQueryStr;
                    mCmd1.Parameters["@UpQueryStr"].Value = obj.UpQueryStr;
                    mCmd1.Parameters["@UserKeyField"].Value = obj.UserKeyField;
                    mCmd1.Parameters["@AttenMode"].Value = obj.AttenMode;
                    mCmd1.Parameters["@ConnActive"].Value = obj.ConnActive;
                    mCmd1.Parameters["@UserTransNo"].Value = UserTransNo;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

                // An empty list still returns true, after the old timesheet rows have been
                // deleted.
                return true;
            }
            catch (Exception)
            {
                // Unlike the other methods, a failure here is not stored in ex; the caller only
                // gets false.
                return false;
            }
        }

        /// <summary>
        /// Delete ApiConfig For Dailyattend__TimeSheetMastList
        /// </summary>
        /// <returns></returns>
        public bool DeleteApiConfigForTimesheet()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" DELETE FROM ApiConfig ");
                // Only these two exact spellings of the table name are matched, so rows whose
                // UserTabName uses any other spelling or casing remain.
                sb.Append(" WHERE (UserTabName = 'TimeSheetMastList' OR UserTabName = 'TIMESHEETMASTLIST') ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Succeeds even when no rows match; false means only that the delete threw an
                // exception.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion ApiConfig Functions
    }
}
