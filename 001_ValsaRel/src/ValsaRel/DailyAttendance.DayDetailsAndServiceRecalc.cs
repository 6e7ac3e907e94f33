/*
 * Gathers attendance data for one employee and one day, loads attendance type settings, builds a
 * date-range muster report, deletes single attendance rows, and runs a scheduled recalculation of
 * attendance with web-log entries. Every query shares the class fields mCmd1 and sb. Each method
 * first calls GetCommand and then rebuilds the SQL text and clears the parameters. As a result,
 * any call overwrites the command text and parameters that an earlier call left there. Query
 * results are copied into DataTables or into class properties. The recalculation method works out
 * a date window from scheduler settings, may first delete muster data, writes a start log, calls
 * ReCalculateAttendance and then writes a completion log.
 */
using TorriTix;
using PelriZa;
using PelriZa.Interface;
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using ValsaRel;
using SpineWorkFlow;
using BridaFen;
using HRUserSetup;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Builds one DataSet for the given employee and day. Its tables are dtDailyInOut from
        /// DailyInOutReport, then dtLeave, dtSwipe, dtShiftCutOff and dtShortLeave from direct
        /// queries. Any of these is left out when its source yields null. IsCallForArchive makes
        /// both DailyInOutReport and the shift query read the archive data instead of DailyAtten.
        /// </summary>
        public DataSet getDayDetails(int pEmp_Code, DateTime pForDate, bool IsCallForArchive = false)
        {
            try
            {
                // Prepares the shared mCmd1. All four queries below reuse it, each replacing
                // CommandText and rebuilding the parameter list before it runs.
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                DataSet dsDayAttend = new DataSet();

                DataTable dt = null;
                DataTable dtLeave = null;

                DataTable dtSwipe = null;
                DataTable dtShortLeave = null;

                SqlDataSource sqlDs = null;

                dt = new DataTable();
                dtLeave = new DataTable();
                dtSwipe = new DataTable();
                dtShortLeave = new DataTable();
                sqlDs = new SqlDataSource();

                // Only the shift cut-off query uses this table name. It is concatenated straight
                // into the SQL text, so it must stay one of these two fixed names.
                string mTempTable = "DailyAtten";
                if (IsCallForArchive)
                {
                    mTempTable = "DailyAttenArchiveList";
                }

                // Passes the same date as both range ends, so sqlDs is filled for this single day
                // only.
                DailyInOutReport(ref sqlDs, pEmp_Code, pForDate, pForDate, true, IsCallForArchive);

                if (sqlDs != null)
                {
                    // The data source's default select returns a DataView here, and ToTable copies
                    // it into a standalone table that can be added to the DataSet.
                    dt = ((DataView)sqlDs.Select(DataSourceSelectArguments.Empty)).ToTable();
                    if (dt != null)
                    {
                        dt.TableName = "dtDailyInOut";
                        dsDayAttend.Tables.Add(dt);
                    }
                }

                sb = new StringBuilder();
                DataTable ddd = null;

                sb.Clear();
                // The select list is built per database type. The shared FROM, WHERE and ORDER BY
                // text is appended after the switch, so every branch must end ready for the FROM
                // clause.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 3:
                    case 4:
                        sb.Append(" SELECT FromDate as From_Date, ToDate as To_Date, AppDay * SLmode as App_Days, Remarks,");
                        sb.Append(" CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process'  ");
                        sb.Append(" WHEN 'O' THEN 'On Hold'  ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed'");
                        sb.Append(" WHEN 'C' THEN 'Approved/Cancelled' ELSE ");
                        // An 'A' status that carries a reference transaction is shown as
                        // Cancelled. Any status not listed above, including a plain 'A', falls
                        // through to Approved.
                        sb.Append(" CASE WHEN (RefTransNo IS NOT NULL And AppStatus = 'A') THEN 'Cancelled' ELSE 'Approved' END ");
                        sb.Append(" END as appstatus, ");
                        sb.Append(" TransNo,halftype1,halftype2, UserAppType as LeaveType, adminfeedback ");

                        break;
                }
                sb.Append(" FROM LeaveTrans WHERE LeaveTrans.Emp_Code = ? ");
                // Both placeholders get the same day, so this finds any leave whose range covers
                // it. For example, a leave from the 3rd to the 5th matches the 4th, because
                // FromDate 3 <= 4 and ToDate 5 >= 4.
                sb.Append(" AND LeaveTrans.FromDate <= ? AND LeaveTrans.ToDate >= ? ");
                sb.Append(" ORDER BY TransNo ASC, FromDate DESC");

                mCmd1.CommandText = sb.ToString();
                // OleDb binds '?' placeholders by position, not by name. The Add order must
                // therefore match the order of the placeholders in the SQL.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);

                mCmd1.Parameters["@Emp_Code"].Value = pEmp_Code;
                mCmd1.Parameters["@FromDate"].Value = pForDate;
                mCmd1.Parameters["@ToDate"].Value = pForDate;

                dtLeave = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dtLeave != null)
                {
                    dtLeave.TableName = "dtLeave";
                    dsDayAttend.Tables.Add(dtLeave);
                }

                sb.Clear();
                // Two spellings of the same status mapping, chosen by database type. A status
                // outside I, O, R, A, L produces NULL in AppFlag in both forms.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                        sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                        sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                        sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                        sb.Append(" ,CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process' ");
                        sb.Append(" WHEN 'O' THEN 'On Hold' ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'A' THEN 'Approved'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag, IsEditable ");
                        break;
                    case 3:
                        sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                        sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                        sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                        sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                        sb.Append(" ,DECODE (AppStatus, ");
                        sb.Append(" 'I','In Process', ");
                        sb.Append(" 'O','On Hold',");
                        sb.Append(" 'R','Rejected',");
                        sb.Append(" 'A','Approved',");
                        sb.Append(" 'L','Lapsed') AS AppFlag, IsEditable ");
                        break;
                    default:
                        break;
                }
                sb.Append(", appr_remark, AttenSwipeTrans.ReqType, ");
                sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName ");
                sb.Append(" FROM AttenSwipeTrans LEFT JOIN SwipeReqCategory ");
                sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                sb.Append(" WHERE Emp_code = ? ");
                sb.Append(" AND AttenSwipeTrans.FromDate = ? ");
                // Rows with ReqType 2 are excluded from the swipe list for the day.
                sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                sb.Append(" ORDER BY AttenSwipeTrans.FromDate DESC");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);

                mCmd1.Parameters["@Emp_Code"].Value = pEmp_Code;
                mCmd1.Parameters["@FromDate"].Value = pForDate;

                dtSwipe = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dtSwipe != null)
                {
                    dtSwipe.TableName = "dtSwipe";
                    dsDayAttend.Tables.Add(dtSwipe);
                }

                sb.Clear();
                ddd = null;
                // Reads the shift assigned to the employee on this day. The InTime and OutTime
                // columns are then overwritten with the shift cut-off window worked out below.
                sb.Append(" Select "+ mTempTable + ".ShiftId,Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, NShiftCutOff,Shifts.CutOffRollOverTime  ");
                sb.Append(" From Shifts INNER JOIN " + mTempTable + " ON Shifts.ShiftId=" + mTempTable + ".ShiftId ");
                sb.Append(" WHERE " + mTempTable + ".Emp_code = ? ");
                sb.Append(" AND " + mTempTable + ".dt= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);

                mCmd1.Parameters["@Emp_Code"].Value = pEmp_Code;
                mCmd1.Parameters["@dt"].Value = pForDate;
                ddd = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (ddd != null)
                {
                    if (ddd.Rows.Count > 0)
                    {
                        Shifts objShift =new Shifts(mProvider);
                        // CallFillShifts must run before NShiftCutOff and CutOffRollOverTime are
                        // read, because it is what loads those properties for this shift and day.
                        objShift.CallFillShifts(Convert.ToInt32(ddd.Rows[0]["ShiftId"]), pForDate, false);
                        // The number of minutes to step back from the cut-off: one full day plus
                        // the rollover minutes, made negative.
                        double rollOveertime = (objShift.CutOffRollOverTime + (24*60)) * -1;
                        // Steps back from the cut-off, drops the seconds, then adds one minute.
                        // For example, a cut-off of 5 Jan 06:00:30 with rollover 0 goes back 1440
                        // minutes to 4 Jan 06:00:30, is cut to 06:00, and becomes 4 Jan 06:01.
                        ddd.Rows[0]["InTime"] = new DateTime(objShift.NShiftCutOff.AddMinutes(rollOveertime).Year, objShift.NShiftCutOff.AddMinutes(rollOveertime).Month, objShift.NShiftCutOff.AddMinutes(rollOveertime).Day, objShift.NShiftCutOff.AddMinutes(rollOveertime).Hour, objShift.NShiftCutOff.AddMinutes(rollOveertime).Minute, 0).AddMinutes(1);
                        ddd.Rows[0]["OutTime"] = objShift.NShiftCutOff;
                    }
                    // The table is added even when the employee has no shift row for the day, so
                    // callers get an empty dtShiftCutOff rather than a missing one.
                    ddd.TableName = "dtShiftCutOff";
                    dsDayAttend.Tables.Add(ddd);
                }

                sb.Clear();
                // Short-leave requests for the day. Each branch ends its status expression with a
                // comma, because Appr_Date is appended next as the final column.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Append(" SELECT Emp_code,App_Date,Req_Date,LeaveReqType,Leave_Minutes,Leave_FromTime,Leave_ToTime,Remark, ");
                        sb.Append(" CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process' ");
                        sb.Append(" WHEN 'O' THEN 'On Hold' ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'A' THEN 'Approved'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed' END AS appstatus, ");
                        break;
                    case 3:
                        sb.Append(" SELECT Emp_code,App_Date,Req_Date,LeaveReqType,Leave_Minutes,Leave_FromTime,Leave_ToTime,Remark, ");
                        sb.Append(" DECODE (AppStatus, ");
                        sb.Append(" 'I','In Process', ");
                        sb.Append(" 'O','On Hold',");
                        sb.Append(" 'R','Rejected',");
                        sb.Append(" 'A','Approved',");
                        sb.Append(" 'L','Lapsed') AS appstatus, ");
                        break;
                    default:
                        break;
                }
                
                sb.Append(" Appr_Date ");
                sb.Append(" from shortleavetrans ");
                sb.Append(" WHERE Emp_code = ? ");
                sb.Append(" AND Req_Date = ? ");
                sb.Append(" ORDER BY Req_Date DESC ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Req_Date", OleDbType.Date);

                mCmd1.Parameters["@Emp_Code"].Value = pEmp_Code;
                mCmd1.Parameters["@Req_Date"].Value = pForDate;

                dtShortLeave = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dtShortLeave != null)
                {
                    dtShortLeave.TableName = "dtShortLeave";
                    dsDayAttend.Tables.Add(dtShortLeave);
                }

                // The set holds only the tables whose source was not null, in the order they were
                // added.
                return dsDayAttend;
            }
            catch (Exception ex)
            {
                // Any exception in any step discards the partly built set and returns null.
                return null;
            }
        }

        /// <summary>
        /// Loads one AttenTypeMaster row into this object's properties. The single string argument
        /// is matched against UserAttenType by default. When the flag is set, it is matched against
        /// SpineType instead, among rows whose DefaultFlag is 'Y'. Errors are swallowed, and the
        /// reader is always closed.
        /// </summary>
        public void CallFillAttenTypeMaster(string pUserAttenType, bool chkDefaultFlag_SpineType = false)
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT AttenTypeId, SpineType, UserAttenType, TypeDesc, ");
                sb.Append(" Remark, DefaultFlag, ColourValue ");
                sb.Append(" FROM AttenTypeMaster ");
                if (chkDefaultFlag_SpineType)
                {
                    sb.Append(" WHERE DefaultFlag='Y' and SpineType = ?  ");
                }
                else
                {
                    sb.Append(" WHERE UserAttenType = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Only one '?' appears in either WHERE form, so this one positional parameter
                // serves both. Its name does not affect binding.
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                mCmd1.Parameters["@UserAttenType"].Value = pUserAttenType;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first matching row is read. When nothing matches, the properties keep
                // whatever values they held before the call.
                if (dr.HasRows)
                {
                    dr.Read();
                    // Appending "" makes a DBNull into an empty string, which Val turns into 0. A
                    // value such as "12" gives 12.
                    AttenTypeId = Convert.ToInt32((Conversion.Val(dr["AttenTypeId"] + "")));
                    SpineType = Convert.ToString((dr["SpineType"]));
                    UserAttenType = Convert.ToString((dr["UserAttenType"]));
                    TypeDesc = Convert.ToString((dr["TypeDesc"]));
                    Remark = Convert.ToString((dr["Remark"]));
                    DefaultFlag = Convert.ToString((dr["DefaultFlag"]));
                    ColourValue = Convert.ToString((dr["ColourValue"]));
                }
                dr.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Closes the reader when an exception skipped the normal Close call. A reader that
                // is already closed is left alone.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DailyAtten rows from pFromDate to pToDate, inclusive, joined to employee and
        /// shift data and ordered by date, then employee name. Optional filters are day lock,
        /// gender, shift and a caller-supplied SQL fragment. A Day column is added, and the
        /// approval flags are shown as Yes/No. Returns null on any error.
        /// </summary>
        public DataTable GetAttendanceMusterPlusEditableReport(string pFilter, DateTime pFromDate, DateTime pToDate, string pGender, int pShiftId, string mEmpJoinStatus, string pDayLock)
        {
            try
            {
                DataTable dt = new DataTable();

                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT ");
                sb.Append("DailyAtten.srno, DailyAtten.emp_code, DailyAtten.Dt, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" DailyAtten.ShiftId, Shifts.ShiftCode, DailyAtten.InTime, DailyAtten.OutTime, DailyAtten.UDAType1, ");
                sb.Append(" DailyAtten.Portion, DailyAtten.UDAType2, DailyAtten.TotHrs, DailyAtten.LateHrs, ");
                sb.Append(" DailyAtten.EarlyHrs, DailyAtten.ExtraHrs, DailyAtten.OtHrs, DailyAtten.Remarks, ");
                sb.Append(" DailyAtten.LateMark, DailyAtten.CardPunch, DailyAtten.InTimeApprov, ");
                sb.Append(" DailyAtten.OutTimeApprov, DailyAtten.InOTApprov, DailyAtten.OutOTApprov, DailyAtten.nOtHrs, ");
                sb.Append(" DailyAtten.EffectiveHrs, DailyAtten.ActOtHrs, DailyAtten.EffectiveHrsOT, DailyAtten.EffectiveHrsShift, ");
                sb.Append(" DailyAtten.CompMinHrs, DailyAtten.LatemarkIn, DailyAtten.LatemarkOut, DailyAtten.Co_plus_credit, ");
                sb.Append(" DailyAtten.LM_ABS, DailyAtten.InLateMark, DailyAtten.OutLateMark, ");
                sb.Append(" DailyAtten.AF1, DailyAtten.AF2, DailyAtten.AF3, DailyAtten.AF4, DailyAtten.AF5, ");
                sb.Append(" DailyAtten.AF6, DailyAtten.AF7, DailyAtten.AF8, DailyAtten.AF9, DailyAtten.AF10, ");
                sb.Append(" DailyAtten.AT1, DailyAtten.AT2, DailyAtten.AT3, DailyAtten.AT4, DailyAtten.AT5, ");
                sb.Append(" DailyAtten.AT6, DailyAtten.AT7, DailyAtten.AT8, DailyAtten.AT9, DailyAtten.AT10, ");
                sb.Append(" DailyAtten.ShiftInTime, DailyAtten.ShiftOutTime, ");
                sb.Append(" DailyAtten.DAType1, DailyAtten.DAType2, DailyAtten.VehicleID, ");
                sb.Append(" DailyAtten.gr_code, DailyAtten.br_code, DailyAtten.dept, DailyAtten.UploadId, ");
                sb.Append(" DailyAtten.IsTransferred, DailyAtten.LM_ABS, DailyAtten.mnth_year, ");
                sb.Append(" DailyAtten.BusRouteId, DailyAtten.DayLock, ");
                sb.Append(" case when DailyAtten.BodyTemp is null then 0.00 else DailyAtten.BodyTemp end BodyTemp ");
                sb.Append(" FROM DailyAtten INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code = DailyAtten.emp_code LEFT JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                sb.Append(" WHERE DailyAtten.Dt >= ? AND DailyAtten.Dt <= ? ");
                // The DayLock condition is appended right after the date range. Its parameter is
                // added as the third one, so the positional '?' bindings stay in step.
                if (pDayLock != "")
                {
                    sb.Append(" AND DailyAtten.DayLock = ? ");
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = pToDate;
                if (pDayLock != "")
                {
                    mCmd1.Parameters.Add("@DayLock", OleDbType.VarChar).Value = pDayLock;
                }

                // Gender and shift each append their clause and their parameter together. This
                // keeps the placeholders and values in the same order. An empty gender or a shift
                // id of 0 skips that filter.
                if (pGender != "")
                {
                    sb.Append(" and empinfo.sex= ? ");
                    mCmd1.Parameters.Add("@gender", OleDbType.VarChar).Value = pGender;
                }

                if (pShiftId != 0)
                {
                    sb.Append(" and DailyAtten.ShiftId = ?  ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                }

                // The caller's filter refers to Master1 and Master2, which are replaced with the
                // table names used in this query. The result is appended verbatim to the WHERE
                // clause.
                pFilter = pFilter.Replace("Master1", "Shifts").Replace("Master2", "DailyAtten");
                sb.Append(pFilter);

                // Receives both the command and the SQL builder by reference. It is called after
                // all other conditions and before ORDER BY.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, mEmpJoinStatus, "empinfo");
                sb.Append(" ORDER BY DailyAtten.Dt, empinfo.emp_name ");

                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null)
                {
                    // Inserted at position 3, right after Dt, because the first three selected
                    // columns are srno, emp_code and Dt.
                    DataColumn workCol = new DataColumn("Day", typeof(string));
                    dt.Columns.Add(workCol);
                    workCol.SetOrdinal(3);
                    int i = 0;
                    int j = dt.Rows.Count;
                    for (i = 0; i < j; i++)
                    {
                        // "ddd" gives the abbreviated day name in the current culture, for example
                        // "Mon". Rows with a blank date keep an empty Day.
                        if (Convert.ToString(dt.Rows[i]["Dt"]).Trim() != string.Empty)
                        {
                            dt.Rows[i]["Day"] = Convert.ToDateTime(dt.Rows[i]["Dt"]).ToString("ddd");
                        }
                        // Each of the four approval flags changes from 'N' to "No" and from 'Y' to
                        // "Yes". Any other value, including blank, is left as read.
                        if (Convert.ToString(dt.Rows[i]["InTimeApprov"]).Trim() == "N")
                        {
                            dt.Rows[i]["InTimeApprov"] = "No";
                        }
                        else if (Convert.ToString(dt.Rows[i]["InTimeApprov"]).Trim() == "Y")
                        {
                            dt.Rows[i]["InTimeApprov"] = "Yes";
                        }
                        if (Convert.ToString(dt.Rows[i]["OutTimeApprov"]).Trim() == "N")
                        {
                            dt.Rows[i]["OutTimeApprov"] = "No";
                        }
                        else if (Convert.ToString(dt.Rows[i]["OutTimeApprov"]).Trim() == "Y")
                        {
                            dt.Rows[i]["OutTimeApprov"] = "Yes";
                        }
                        if (Convert.ToString(dt.Rows[i]["InOTApprov"]).Trim() == "N")
                        {
                            dt.Rows[i]["InOTApprov"] = "No";
                        }
                        else if (Convert.ToString(dt.Rows[i]["InOTApprov"]).Trim() == "Y")
                        {
                            dt.Rows[i]["InOTApprov"] = "Yes";
                        }
                        if (Convert.ToString(dt.Rows[i]["OutOTApprov"]).Trim() == "N")
                        {
                            dt.Rows[i]["OutOTApprov"] = "No";
                        }
                        else if (Convert.ToString(dt.Rows[i]["OutOTApprov"]).Trim() == "Y")
                        {
                            dt.Rows[i]["OutOTApprov"] = "Yes";
                        }
                    }
                }
                
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes the Attendence row with the given SrNo. A pSrno of 0 runs no query and still
        /// returns true. True is also returned when no row matched. False is returned only when an
        /// exception occurs.
        /// </summary>
        public bool DeleteAttendence(int pSrno)
        {
            try
            {
                if (pSrno != 0)
                {
                    WebConnection.BraneBex.GetCommand(ref mCmd1);

                    sb = new StringBuilder();
                    sb.Append(" DELETE FROM Attendence ");
                    sb.Append(" WHERE SrNo = ? ");

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = pSrno;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Holds the latest reason or error text from RecalculateAttendanceFromService. It is empty
        /// when the run raised no message.
        /// </summary>
        public string RecalculateFromServiceMsg { get; set; }
        /// <summary>
        /// Works out a recalculation window from the scheduler's ServiceType and DaysCount. It
        /// checks the window against the oldest allowed date and may delete muster data and auto
        /// shift assignments. It always writes a start log, then recalculates when nothing blocked
        /// it. Returns true only when ReCalculateAttendance succeeded and left no exception on
        /// this.ex.
        /// </summary>
        public bool RecalculateAttendanceFromService(SchedulerSettings objSchedulerSetting)
        {
            try
            {
                // Cleared first, so a message left from an earlier run is never reported for this
                // one.
                RecalculateFromServiceMsg = string.Empty;
                if (objSchedulerSetting == null)
                {
                    RecalculateFromServiceMsg = "Invalid settings provided.";
                    GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                    return false;
                }

                string mEmp_code = string.Empty;
                string mMonthStart = string.Empty;

                string mRecalCosiderSwipeRequestData = string.Empty;
                string mRecalAttDeleteAttenMuster = string.Empty;
                string mRecalAttenDoNotDelLocked = string.Empty;

                string mDeleteAutoShiftAssgn = string.Empty;
                string mDonotDeleteWeekOffShift = string.Empty;

                DateTime mFromDate, mToDate;
                bool mDoRecalCalculate, res;

                mFromDate = DateTime.Now.Date;
                mToDate = DateTime.Now.Date;
                mDoRecalCalculate = true;
                res = false;
                // Every type except R5 ends the window at 23:59:59 today.
                mToDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 23, 59, 59);

                // Loads the recalculation switches. Each is compared against "Y" below, and null
                // becomes "" so the comparisons never see null.
                PayslipUserSetUp objPayslipUserSetUp = new PayslipUserSetUp(mProvider);
                objPayslipUserSetUp.GetRecalculateAttenSetting();

                mRecalCosiderSwipeRequestData = Convert.ToString(objPayslipUserSetUp.RecalAttCosiderSwipeRequestData ?? "");
                mRecalAttDeleteAttenMuster = Convert.ToString(objPayslipUserSetUp.RecalAttenDeleteAttenMusterData ?? "");
                mRecalAttenDoNotDelLocked = Convert.ToString(objPayslipUserSetUp.RecalAttenDoNotDelLockedData ?? "");

                mDeleteAutoShiftAssgn = Convert.ToString(objPayslipUserSetUp.DeleteAutoShiftAssgn ?? "");
                mDonotDeleteWeekOffShift = Convert.ToString(objPayslipUserSetUp.DonotDeleteWeekOffShift ?? "");

                // R1 recalculates today only, from midnight to 23:59:59.
                if (Convert.ToString(objSchedulerSetting.ServiceType ?? "").Trim() == "R1")
                {
                    mFromDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 0, 0, 0);
                }
                else if (Convert.ToString(objSchedulerSetting.ServiceType ?? "").Trim() == "R2")
                {
                    // R2 starts on the first day of the current calendar month.
                    mFromDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1, 0, 0, 0);
                }
                else if (Convert.ToString(objSchedulerSetting.ServiceType ?? "").Trim() == "R3")
                {
                    //attendance month start date
                    mMonthStart = GetAttendanceMonthStartDate(DateTime.Now.Date.Year, DateTime.Now.Date.Month);
                    // R3 starts on the attendance month start for the current month. An empty
                    // result blocks the run, with the message "Month not defined."
                    if (mMonthStart.Trim() == string.Empty)
                    {
                        mDoRecalCalculate = false;
                        RecalculateFromServiceMsg = "Month not defined.";
                        GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                    }
                    else
                    {
                        mFromDate = new DateTime(Convert.ToDateTime(mMonthStart).Year, Convert.ToDateTime(mMonthStart).Month, Convert.ToDateTime(mMonthStart).Day, 0, 0, 0);
                    }
                }
                else if (Convert.ToString(objSchedulerSetting.ServiceType ?? "").Trim() == "R4" && Conversion.Val(objSchedulerSetting.DaysCount + "") > 0)
                {
                    //last number of days
                    mFromDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 0, 0, 0);
                    // R4 looks back DaysCount days. For example, on the 10th with DaysCount 7, the
                    // window is the 3rd 00:00 to the 10th 23:59:59. A non-numeric or zero
                    // DaysCount fails the > 0 test and falls to the final branch.
                    mFromDate = mFromDate.AddDays(-Conversion.Val(objSchedulerSetting.DaysCount + ""));                    
                }
                else if (Convert.ToString(objSchedulerSetting.ServiceType ?? "").Trim() == "R5" && Conversion.Val(objSchedulerSetting.DaysCount + "") > 0)
                {
                    //From Tomorrow (next N day)
                    mFromDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 0, 0, 0);
                    // R5 covers tomorrow plus DaysCount further days. For example, on the 10th
                    // with DaysCount 3, the window is the 11th 00:00 to the 14th 23:59:59.
                    mFromDate = mFromDate.AddDays(1);
                    mToDate = new DateTime(mFromDate.Year, mFromDate.Month, mFromDate.Day, 23, 59, 59);
                    mToDate = mToDate.AddDays(Conversion.Val(objSchedulerSetting.DaysCount + ""));
                }
                else
                {
                    // An unknown ServiceType, or R4 or R5 without a positive DaysCount, blocks the
                    // run but still reaches the start log below.
                    mDoRecalCalculate = false;
                    RecalculateFromServiceMsg = "Recalculate Attendance settings not configured.";
                    GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                }

                if (mDoRecalCalculate)
                {
                    BridaFen.ESSDataFilter objESSData = new BridaFen.ESSDataFilter(mProvider);
                    string mOlderDate = objESSData.GetOlderDateFromHistory("2", "2", "0");
                    if (mOlderDate != "")
                    {
                        DateTime date = Convert.ToDateTime(mOlderDate);
                        // The comparison includes equality, so a window starting on the history
                        // date itself is also blocked.
                        if (mFromDate <= date)
                        {
                            mDoRecalCalculate = false;
                            RecalculateFromServiceMsg = "Too old date to Recalculate Muster.";
                            GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                        }
                    }
                }

                if (mDoRecalCalculate)
                {
                    if (mRecalAttDeleteAttenMuster == "Y")
                    {
                        //delete muster data
                        ValsaRel.DailyAttenInfo clsDailyAttenInfo = new ValsaRel.DailyAttenInfo(mProvider);
                        // Runs only when the setting is "Y". The locked-data setting is passed as
                        // a bool. Failure is detected through the helper's ex property rather than
                        // a return value.
                        int dd = clsDailyAttenInfo.DeleteAttendanceData(mFromDate, mToDate, string.Empty, "1", mRecalAttenDoNotDelLocked == "Y" ? true : false);
                        if (clsDailyAttenInfo.ex != null)
                        {
                            mDoRecalCalculate = false;
                            RecalculateFromServiceMsg = clsDailyAttenInfo.ex.Message;
                            GlobalFunctions.WriteLog(RecalculateFromServiceMsg, "Attendance", "Recalculate Service");
                        }
                    }
                    // Receives the current go/no-go flag, including a failure from the deletion
                    // above, and its return value replaces that flag.
                    mDoRecalCalculate = DeleteAutoshiftAssignForRecal(mDeleteAutoShiftAssgn,mFromDate,mToDate,mDoRecalCalculate,string.Empty,mDonotDeleteWeekOffShift);
                }

                // The start log is written even when an earlier check blocked the run. Its new id
                // is stored in UserLogId so the message can be attached to it.
                string mLogDesc = "Recalculation Start From API From Date " + mFromDate.ToString("dd-MMM-yyyy") + " To " + mToDate.ToString("dd-MMM-yyyy");
                int intUserLogId = 0;
                this.UserLogId = 0;
                this.saveSettingsLog(mLogDesc, ref intUserLogId);
                this.UserLogId = intUserLogId;

                // Attaches the blocking or error message, if any, to the start log entry just
                // created.
                if (this.RecalculateFromServiceMsg.Length > 0)
                {
                    this.saveUserRecWebLog(this.UserLogId, this.RecalculateFromServiceMsg);
                }

                if (mDoRecalCalculate)
                {
                    if (mRecalCosiderSwipeRequestData == "Y")
                    {
                        // Only ever set to true here. A false value is never restored, so an
                        // earlier true stays in effect on this object.
                        this.ConsiderSwipeReqUserAttenTypeforRecal = true;
                    }
                    // An empty employee code is passed, together with the window computed above.
                    res = ReCalculateAttendance(mFromDate, mToDate, mEmp_code, true);
                    // An exception recorded on this.ex counts as failure even when the call
                    // returned true, and its message becomes the reported message.
                    if (res == false || this.ex != null)
                    {
                        res = false;
                        if (this.ex != null)
                        {
                            this.RecalculateFromServiceMsg = this.ex.Message;
                        }
                    }
                    mLogDesc = "Recalculation Done From API From Date " + mFromDate.ToString("dd-MMM-yyyy") + " To " + mToDate.ToString("dd-MMM-yyyy");
                    // The completion log gets its own new entry. Its id is not stored in
                    // UserLogId, which keeps pointing at the start entry.
                    intUserLogId = 0;
                    this.saveSettingsLog(mLogDesc, ref intUserLogId);
                }
                // Stays false whenever a check blocked the run, because res is only set by the
                // recalculation call.
                return res;
            }
            catch (Exception ex)
            {
                // An unexpected exception is both reported through the message property and
                // written to the log, and the method returns false.
                RecalculateFromServiceMsg = ex.Message;
                GlobalFunctions.WriteLog(ex, "Attendance", "Recalculate Service");
                return false;
            }
        }

        /// <summary>
        /// Writes one admin-panel entry under the Time menu's recalculation module, with employee
        /// code -1 and an empty IP. It returns the new entry's SrId through intUserLogId. On any
        /// exception the caller's value is left unchanged, which is 0 as the recalculation method
        /// sets it.
        /// </summary>
        public void saveSettingsLog(string strLogDesc, ref int intUserLogId)
        {
            try
            {
                WebConnection.UserWebLog objUserWebLog = new WebConnection.UserWebLog(this.mProvider);
                objUserWebLog.LogDesc = strLogDesc;
                objUserWebLog.TopMenuName = "Time";
                objUserWebLog.ModuleName = "Attendance Utilities > Recalculation Muster";
                objUserWebLog.Emp_code = -1;
                objUserWebLog.UserType = (byte)SpineEnums.UserType.AdminPanel;
                // Rebuilds the current time without its fractional seconds, so the log date is
                // exact to the second.
                objUserWebLog.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                objUserWebLog.ActionId = (int)SpineEnums.UserWebActions.UserReportView;
                objUserWebLog.UserIP = "";
                objUserWebLog.saveUserWebLog(true);
                intUserLogId = objUserWebLog.SrId;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds detail text to an existing log entry, identified by the id from saveSettingsLog.
        /// Any exception is swallowed, so the caller cannot tell whether it was saved.
        /// </summary>
        public void saveUserRecWebLog(int intUserLogId, string strLogDesc)
        {
            try
            {
                WebConnection.UserWebLog objUserWebLog = new WebConnection.UserWebLog(this.mProvider);
                objUserWebLog.saveUserRecWebLog(intUserLogId, strLogDesc);
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
