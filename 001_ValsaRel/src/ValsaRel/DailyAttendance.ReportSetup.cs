/*
 * Builds and runs OleDb queries for daily attendance reporting: a male/female/other absent and
 * present summary over a date range, the per-report column setup kept in DailyAttenRptSetup, one
 * employee's punches on a day, shifts near a given time, and a combined day-detail data set. Every
 * method works through the shared fields mCmd1, sb and objDB. It takes a command from
 * BraneBex.GetCommand, rebuilds sb, adds positional parameters in the same order as the ?
 * placeholders, then passes the text and parameters to objDB. Each call replaces what those fields
 * held before. Exceptions are caught and turned into a null or false result.
 */
#region Imports

using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using TorriTix;
using WebConnection;
using PelriZa.Interface;

#endregion

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region /* Report methods */

        /// <summary>
        /// Returns one row per group, each holding summed Portion values for absent, present ('DP')
        /// and total rows, split by empinfo.sex into M, F and O. AbsntType is placed inside an IN
        /// (...) list as written, so it must already be a comma-separated list of quoted codes.
        /// mFilter is appended after the date range, so it must start with its own AND. Dates are
        /// parsed with Convert.ToDateTime, and a bad string lands in the catch. On any failure the
        /// exception is stored in GlobalFunctions.gException and null is returned.
        /// </summary>
        public DataSet GetAbsntPrsntSummReptData(string mFilter, string mForDate, string mToDate, string AbsntType,
            string Groupby, string strEmpStatus, bool IsCallForArchive = false)
        {
            OleDbDataAdapter dap = new OleDbDataAdapter();

            DataSet dsAttenRpt = null;

            sb = new StringBuilder();

            BraneBex.GetCommand(ref mCmd1);

            try
            {
                // IsCallForArchive swaps the source table for both halves of the union, and every
                // column reference below is prefixed with this name.
                string TableName = "DailyAtten";
                if (IsCallForArchive)
                {
                    TableName = "DailyAttenArchiveList";
                }

                // The outer query sums the per-row flags from the inner union by Grp. Each inner
                // row contributes its Portion to at most one absent or present column and to one
                // total column.
                sb.Append(" SELECT Grp , SUM(AbMale) AbMale,  SUM(AbFemale) AbFemale, SUM(AbOther) AbOther, SUM(PMale) PMale, ");
                sb.Append(" SUM(PFemale) PFemale, SUM(POther) POther,  SUM(TotMale) TotMale, SUM(TotFemale) TotFemale, ");
                sb.Append(" SUM(TotOther) TotOther  ");
                sb.Append(" From ( ");

                sb.Append(" SELECT ");

                // Grouping by "Dt" labels rows by year and month in each database's own syntax, so
                // all days of one month collapse into one group. With any other database type
                // nothing is appended, and the select list then begins with the Grp alias alone.
                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (byte)BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case (byte)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case (byte)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    // Any other Groupby value is used as a raw column expression and aliased Grp.
                    // The join switch below adds the table that column comes from.
                    sb.Append(Groupby);
                }

                // Dt and emp_code are carried into the inner rows but are not grouped on outside,
                // except emp_code when Groupby is "emp_name".
                sb.Append("   Grp , Dt,empinfo.emp_code,");

                // The first half of the union classifies each row by DAType1. The second half
                // repeats the same columns using DAType2, so a day split into two portions counts
                // each portion under its own type.
                sb.Append(" (CASE WHEN empinfo.sex = 'M' AND ( " + TableName + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbMale, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'F' AND ( " + TableName + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbFemale, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'O' AND ( " + TableName + ".DAType1 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbOther, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'M' AND ( " + TableName + ".DAType1 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) PMale, ");

                sb.Append(" (CASE WHEN   empinfo.sex = 'F' AND ( " + TableName + ".DAType1 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) PFemale, ");

                sb.Append(" (CASE WHEN   empinfo.sex = 'O' AND  (" + TableName + ".DAType1 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) POther, ");

                // Totals take every row's Portion whatever its type. With DAType1 'DP' and DAType2
                // absent, for example, TotMale gets both Portions while PMale and AbMale get one
                // each.
                sb.Append(" (CASE WHEN empinfo.sex = 'M' then " + TableName + ".Portion ELSE 0 END) TotMale, ");
                sb.Append(" (CASE WHEN empinfo.sex = 'F' then " + TableName + ".Portion ELSE 0 END) TotFemale, ");
                sb.Append(" (CASE WHEN empinfo.sex = 'O' then " + TableName + ".Portion ELSE 0 END) TotOther ");
                sb.Append(" FROM " + TableName + " INNER JOIN empinfo ON " + TableName + ".emp_code = empinfo.emp_code ");

                // Groupby values not listed here, such as "Dt" or "emp_name", need no join because
                // their columns sit in empinfo or the attendance table.
                switch (Groupby)
                {
                    case "GroupName":
                        sb.Append(" inner join EmpGroup on empinfo.GroupId = EmpGroup.GroupID  ");
                        break;
                    case "branch":
                        sb.Append(" inner join empbranch on empinfo.br_code = empbranch.branch  ");
                        break;
                    case "empdept.dept":
                        sb.Append(" inner join empdept on empinfo.dept = empdept.dept ");
                        break;
                    case "grade":
                        sb.Append(" inner join empgrade on empinfo.gr_code = empgrade.grade ");
                        break;
                    case "DesigName":
                        sb.Append(" inner join DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                        break;
                    case "DivisionName":
                        sb.Append(" inner join DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                        break;
                    case "UnitName":
                        sb.Append(" inner join EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                        break;
                    case "CategoryName":
                        sb.Append(" inner join EmpCategory on EmpCategory.CategoryID = empinfo.CategoryID  ");
                        break;
                }

                // The two ? here are bound positionally by the first pair of date parameters, so
                // they must be added before anything that mFilter or SetEmployeeStatus
                // contributes.
                sb.Append(" where 1 = 1 and Dt >= ? and Dt <= ? ");

                // Parameters are cleared only once, here. The second half appends its own date
                // pair so the list keeps matching the placeholder order across the UNION ALL.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(mForDate);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mToDate);

                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // This receives both the command and the builder, so any status condition it adds
                // lands right after this half's filter, before the union.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" Union All ");

                // Second half: identical to the first except that it reads DAType2.
                sb.Append(" SELECT ");

                if (Groupby == "Dt")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (byte)BraneBex.GetDatabaseType.SqlServer:
                            sb.Append(" Convert(varchar, YEAR(Dt))+ ' ' + DATENAME(MONTH,Dt) ");
                            break;
                        case (byte)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" CONCAT(YEAR(Dt),' ', date_format(dt,'%M')) ");
                            break;
                        case (byte)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" to_char(Dt, 'MON-YYYY') ");
                            break;
                    }
                }
                else
                {
                    sb.Append(Groupby);
                }

                sb.Append("   Grp , Dt,empinfo.emp_code,");

                sb.Append(" (CASE WHEN empinfo.sex = 'M' AND ( " + TableName + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbMale, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'F' AND ( " + TableName + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbFemale, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'O' AND ( " + TableName + ".DAType2 IN ");
                sb.Append(" (" + AbsntType + ") ");
                sb.Append(")");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) AbOther, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'M' AND ( " + TableName + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) PMale, ");

                sb.Append(" (CASE WHEN   empinfo.sex = 'F' AND ( " + TableName + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) PFemale, ");

                sb.Append(" (CASE WHEN   empinfo.sex = 'O' AND  (" + TableName + ".DAType2 IN ('DP')) ");
                sb.Append(" THEN " + TableName + ".Portion ELSE 0 END) POther, ");

                sb.Append(" (CASE WHEN empinfo.sex = 'M' then " + TableName + ".Portion ELSE 0 END) TotMale, ");
                sb.Append(" (CASE WHEN empinfo.sex = 'F' then " + TableName + ".Portion ELSE 0 END) TotFemale, ");
                sb.Append(" (CASE WHEN empinfo.sex = 'O' then " + TableName + ".Portion ELSE 0 END) TotOther ");
                sb.Append(" FROM " + TableName + " INNER JOIN empinfo ON " + TableName + ".emp_code = empinfo.emp_code ");

                switch (Groupby)
                {
                    case "GroupName":
                        sb.Append(" inner join EmpGroup on empinfo.GroupId = EmpGroup.GroupID  ");
                        break;
                    case "branch":
                        sb.Append(" inner join empbranch on empinfo.br_code = empbranch.branch  ");
                        break;
                    case "empdept.dept":
                        sb.Append(" inner join empdept on empinfo.dept = empdept.dept ");
                        break;
                    case "grade":
                        sb.Append(" inner join empgrade on empinfo.gr_code = empgrade.grade ");
                        break;
                    case "DesigName":
                        sb.Append(" inner join DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");
                        break;
                    case "DivisionName":
                        sb.Append(" inner join DivisionMaster on empinfo.DivisionId = DivisionMaster.DivisionId ");
                        break;
                    case "UnitName":
                        sb.Append(" inner join EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                        break;
                    case "CategoryName":
                        sb.Append(" inner join EmpCategory on EmpCategory.CategoryID = empinfo.CategoryID  ");
                        break;
                }

                // Same date range again, bound by @dt2 and @dt3, because each ? needs its own
                // parameter.
                sb.Append(" where 1 = 1 and Dt >= ? and Dt <= ? ");

                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mForDate);
                mCmd1.Parameters.Add("@dt3", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // The derived table is aliased A, which lets the outer SELECT group its rows.
                sb.Append(" ) A ");
                sb.Append(" Group by Grp");

                // For an employee-name grouping, emp_code is added so two employees sharing a name
                // stay as separate rows.
                if (Groupby == "emp_name")
                {
                    sb.Append(" , emp_code ");
                }

                sb.Append("  order by Grp");

                mCmd1.CommandText = sb.ToString();

                dsAttenRpt = new DataSet();
                // The DataSet created just above is replaced by the one objDB returns.
                dsAttenRpt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsAttenRpt;
            }
            catch (Exception exc)
            {
                GlobalFunctions.gException = exc;
                return null;
            }
        }

        #endregion /* Report methods */

        #region /* CRUD */

        /// <summary>
        /// Saves the current field values as one setup row. When Srno is 0 it inserts a new row
        /// under a freshly fetched SrNo and stores that number back in Srno. Otherwise it updates
        /// the row matched by TabName, FieldName and RptType, not by SrNo. Returns true on success
        /// and false on any exception, discarding the exception.
        /// </summary>
        public bool SaveDailyAttenRptSetupData()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                if (Srno == 0)
                {
                    sb.Append("INSERT INTO DailyAttenRptSetup(SrNo, FieldCaption, FieldTitle, ");
                    sb.Append(" IsVisible, OrderNo, ShowTotal, TabName, FieldName, RptType) ");

                    sb.Append(" VALUES(?, ?, ?, ");
                    sb.Append(" ?, ? ,? ,? ,?, ?) ");

                    // The new key comes from DbCommon.GetMaxID and is written back into Srno, so a
                    // later save on the same instance takes the update branch.
                    Srno = DbCommon.GetMaxID("DailyAttenRptSetup", "SrNo", mProvider);

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = Srno;
                    mCmd1.Parameters.Add("@FieldCaption", OleDbType.VarChar).Value = FieldCaption;
                    // A null FieldTitle is stored as an empty string, and any title is
                    // HTML-encoded before storage; readers get the encoded text back.
                    mCmd1.Parameters.Add("@FieldTitle", OleDbType.VarChar).Value = GlobalFunctions.HtmlEncode(Convert.ToString(FieldTitle ?? ""));
                    mCmd1.Parameters.Add("@IsVisible", OleDbType.Integer).Value = IsVisible;
                    mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer).Value = OrderNo;
                    mCmd1.Parameters.Add("@ShowTotal", OleDbType.Integer).Value = ShowTotal;
                    mCmd1.Parameters.Add("@TabName", OleDbType.VarChar).Value = TabName;
                    mCmd1.Parameters.Add("@FieldName", OleDbType.VarChar).Value = FieldName;
                    mCmd1.Parameters.Add("@RptType", OleDbType.TinyInt).Value = DailyAttenRptType;
                }
                else
                {
                    sb.Append(" UPDATE DailyAttenRptSetup SET FieldCaption = ?, FieldTitle = ?, ");
                    sb.Append(" IsVisible = ?, OrderNo = ?, ShowTotal = ? ");
                    // The update keys on the column identity within a report type. Caption, title,
                    // visibility, order and total flag are the only columns it changes.
                    sb.Append(" WHERE TabName = ? AND FieldName = ? AND RptType = ? ");

                    // Parameters follow the SET list and then the WHERE list, matching the
                    // positional ? order.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@FieldCaption", OleDbType.VarChar).Value = FieldCaption;
                    mCmd1.Parameters.Add("@FieldTitle", OleDbType.VarChar).Value = GlobalFunctions.HtmlEncode(Convert.ToString(FieldTitle ?? ""));
                    mCmd1.Parameters.Add("@IsVisible", OleDbType.Integer).Value = IsVisible;
                    mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer).Value = OrderNo;
                    mCmd1.Parameters.Add("@ShowTotal", OleDbType.Integer).Value = ShowTotal;
                    mCmd1.Parameters.Add("@TabName", OleDbType.VarChar).Value = TabName;
                    mCmd1.Parameters.Add("@FieldName", OleDbType.VarChar).Value = FieldName;
                    mCmd1.Parameters.Add("@RptType", OleDbType.TinyInt).Value = DailyAttenRptType;
                }

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns every setup row for one report type, visible or not, ordered by OrderNo. Returns
        /// null on failure.
        /// </summary>
        public DataSet GetDailyAttenRptSetupData(byte rptType,string IsCaptureTemp = "N")
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                DataSet ds = new DataSet();

                sb = new StringBuilder();

                sb.Append(" SELECT SrNo, TabName, FieldName, FieldCaption, FieldTitle, ");
                sb.Append(" IsVisible, OrderNo, ShowTotal, RptType ");
                sb.Append(" FROM DailyAttenRptSetup ");
                sb.Append(" WHERE 1=1 ");

                // The 'BodyTemp' column is hidden unless the caller passes exactly "Y". Any other
                // value, including lower-case "y", excludes it.
                if (IsCaptureTemp != "Y")
                {
                    sb.Append(" and FieldName <> 'BodyTemp' ");
                }

                sb.Append(" AND RptType = ? ");
                sb.Append(" ORDER BY OrderNo ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@RptType", OleDbType.TinyInt).Value = rptType;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Like GetDailyAttenRptSetupData, but it returns only rows with IsVisible = 1 and omits
        /// SrNo and RptType. It suits laying out report columns in OrderNo order.
        /// </summary>
        public DataSet GetDailyAttenRptSetupDataForRept(byte rptType, string IsCaptureTemp = "N")
        {
            try
            {
                DataSet ds = new DataSet();
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT TabName, FieldName, FieldCaption, ");
                sb.Append(" FieldTitle, IsVisible, OrderNo, ShowTotal ");
                sb.Append(" FROM DailyAttenRptSetup ");
                sb.Append(" WHERE IsVisible = 1 AND RptType = ? ");

                if (IsCaptureTemp != "Y")
                {
                    sb.Append(" and FieldName <> 'BodyTemp' ");
                }

                sb.Append(" ORDER BY OrderNo ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@RptType", OleDbType.TinyInt).Value = rptType;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes every setup row of the given report type in one statement. Returns false if the
        /// delete throws.
        /// </summary>
        public bool DeleteDailyAttenRptData(byte rptType)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "DELETE FROM DailyAttenRptSetup WHERE RptType = ?";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@RptType", OleDbType.TinyInt).Value = rptType;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        #endregion /* CRUD */

        #region /* Detailed Attendance */

        /// <summary>
        /// Returns the raw punches from Attendence for one employee on one date, ordered by
        /// Entry_Time. The Dt match is an equality test, so a time part on date must match the
        /// stored value. Returns null on failure.
        /// </summary>
        public DataSet DetailedAttendanceOnDate(DateTime date, int EmpCode)
        {
            DataSet ds = new DataSet();
            OleDbDataAdapter dap = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                sb.Remove(0, sb.Length);
                sb.Append(" Select  Dt, Entry_Time, In_Out from Attendence ");
                sb.Append(" where emp_code = ? and Dt = ? order by Entry_Time ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = date;

                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        #endregion /* Detailed Attendance */

        /// <summary>
        /// Finds non-weekly-off shifts whose InTime, or OutTime when IsforInTime is false, falls
        /// between 30 and 20 minutes before the time of day in mInTime. For 09:00 the window is
        /// 08:30 to 08:40, both ends included. Only hour and minute are used, and seconds are
        /// dropped.
        /// </summary>
        public DataSet ReturnShiftIds(DateTime mInTime, bool IsforInTime)
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                if (IsforInTime)
                {
                    sb.Append(" SELECT ShiftId,ShiftCode, InTime, OutTime, ShiftEmail from shifts where IsWeeklyOff=0 and InTime>=? and InTime<=?");
                }
                else
                {
                    sb.Append(" SELECT ShiftId,ShiftCode, InTime, OutTime, ShiftEmail from shifts where IsWeeklyOff=0 and OutTime>=? and OutTime<=?");
                }

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                OleDbParameter param1, param2;
                // Both branches create the same DBTimeStamp parameters. They are added before the
                // values are set, and later code addresses them by index 0 and 1.
                if (BraneBex.GDatabaseType == (byte)BraneBex.GetDatabaseType.SqlServer)
                {
                    param1 = new OleDbParameter("@entry_time1", OleDbType.DBTimeStamp);
                    param2 = new OleDbParameter("@entry_time2", OleDbType.DBTimeStamp);
                }
                else
                {
                    param1 = new OleDbParameter("@entry_time1", OleDbType.DBTimeStamp);
                    param2 = new OleDbParameter("@entry_time2", OleDbType.DBTimeStamp);
                }

                mCmd1.Parameters.Add(param1);
                mCmd1.Parameters.Add(param2);
                if (BraneBex.GDatabaseType != (byte)BraneBex.GetDatabaseType.Oracle)
                {
                    // The time of day is placed on a fixed base date so it can be compared with
                    // the stored shift times. Oracle uses a different base date in the branch
                    // below. A time just after midnight moves back onto the previous base day;
                    // 00:10, for example, gives 23:40 to 23:50 there.
                    DateTime InTime11 = new DateTime(1900, 1, 1, mInTime.Hour, mInTime.Minute, 0);
                    DateTime InTime21 = new DateTime(1900, 1, 1, mInTime.Hour, mInTime.Minute, 0);
                    InTime11 = InTime11.AddMinutes(-30);
                    InTime21 = InTime21.AddMinutes(-20);
                    mCmd1.Parameters[0].Value = InTime11;
                    mCmd1.Parameters[1].Value = InTime21;
                }
                else if (BraneBex.GDatabaseType == (byte)BraneBex.GetDatabaseType.Oracle)
                {
                    DateTime InTime11 = new DateTime(1899, 12, 30, mInTime.Hour, mInTime.Minute, 0);
                    DateTime InTime21 = new DateTime(1899, 12, 30, mInTime.Hour, mInTime.Minute, 0);
                    InTime11 = InTime11.AddMinutes(-30);
                    InTime21 = InTime21.AddMinutes(-20);
                    mCmd1.Parameters[0].Value = InTime11;
                    mCmd1.Parameters[1].Value = InTime21;
                }

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception exc)
            {
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Gathers one employee's details for one day into a DataSet with up to four named tables:
        /// dtDailyInOut, dtLeave, dtSwipe and dtShiftCutOff. A table is added only when its query
        /// yields a non-null table, so callers must check by name. Any exception returns null for
        /// the whole set.
        /// </summary>
        public DataSet getDayDetails_Old(int pEmp_Code, DateTime pForDate)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                DataSet ds = new DataSet();
                DataTable dtDailyInOut = null;
                DataTable dtLeave = null;
                DataTable dtSwipe = null;

                dtDailyInOut = new DataTable();
                dtLeave = new DataTable();
                dtSwipe = new DataTable();
                SqlDataSource ObjDaily = new SqlDataSource();

                // DailyInOutReport fills ObjDaily for the single-day range, and its Select result
                // is copied into a DataTable.
                DailyInOutReport(ref ObjDaily, pEmp_Code, pForDate, pForDate, true, false);

                if (ObjDaily != null)
                {
                    dtDailyInOut = ((DataView)ObjDaily.Select(DataSourceSelectArguments.Empty)).ToTable();
                    if (dtDailyInOut != null)
                    {
                        dtDailyInOut.TableName = "dtDailyInOut";
                        ds.Tables.Add(dtDailyInOut);
                    }
                }


                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                    case (byte)BraneBex.GetDatabaseType.MySQL:
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        // Leave status codes are turned into text. Any code not listed, including
                        // 'A', falls to the inner CASE. That inner CASE shows 'Cancelled' only
                        // when the status is 'A' and RefTransNo is set, and 'Approved' for
                        // everything else. App_Days multiplies AppDay by SLmode.
                        sb.Append(" SELECT FromDate as From_Date, ToDate as To_Date, AppDay * SLmode as App_Days, Remarks,");
                        sb.Append(" CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process' ");
                        sb.Append(" WHEN 'O' THEN 'On Hold' ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed'");
                        sb.Append(" WHEN 'C' THEN 'Approved/Cancelled' ELSE ");
                        sb.Append(" CASE WHEN (RefTransNo IS NOT NULL And AppStatus = 'A') THEN 'Cancelled' ELSE 'Approved' END ");
                        sb.Append(" END as appstatus, ");
                        sb.Append(" TransNo,halftype1,halftype2, UserAppType as LeaveType, adminfeedback ");
                        break;
                }
                sb.Append(" FROM LeaveTrans WHERE LeaveTrans.Emp_Code = ? ");
                // A leave matches when its range covers the day: it starts on or before pForDate
                // and ends on or after it. The same date fills both parameters.
                sb.Append(" AND LeaveTrans.FromDate <= ? AND LeaveTrans.ToDate >= ? ");
                sb.Append(" ORDER BY TransNo ASC, FromDate DESC");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // The parameters are named but still bind by position, so they are added in the
                // same order as the ? marks.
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
                    ds.Tables.Add(dtLeave);
                }

                sb.Clear();

                // Swipe requests are read for the exact date, and ReqType 2 is left out. Oracle
                // maps statuses with DECODE and the others with CASE; an unlisted status yields a
                // null AppFlag in both.
                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                    case (byte)BraneBex.GetDatabaseType.MySQL:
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
                    case (byte)BraneBex.GetDatabaseType.Oracle:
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
                }
                sb.Append(", appr_remark, AttenSwipeTrans.ReqType, ");
                sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName ");
                // LEFT JOIN keeps requests without a category, and their SwipeReqCategoryName
                // comes back null.
                sb.Append(" FROM AttenSwipeTrans LEFT JOIN SwipeReqCategory ");
                sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                sb.Append(" WHERE Emp_code = ? ");
                sb.Append(" AND AttenSwipeTrans.FromDate = ? ");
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
                    ds.Tables.Add(dtSwipe);
                }

                DataTable dtShiftCutOff = null;
                sb.Clear();
                // Reads the shift assigned in DailyAtten for the day. Only the first row is then
                // rewritten to hold the cut-off window.
                sb.Append(" Select DailyAtten.ShiftId,Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, NShiftCutOff,Shifts.CutOffRollOverTime  ");
                sb.Append(" From Shifts INNER JOIN DailyAtten ");
                sb.Append(" ON Shifts.ShiftId=DailyAtten.ShiftId ");
                sb.Append(" WHERE DailyAtten.Emp_code = ? ");
                sb.Append(" AND DailyAtten.dt= ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);

                mCmd1.Parameters["@Emp_Code"].Value = pEmp_Code;
                mCmd1.Parameters["@dt"].Value = pForDate;

                dtShiftCutOff = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dtShiftCutOff != null)
                {
                    if (dtShiftCutOff.Rows.Count > 0)
                    {
                        Shifts objShifts = new Shifts(mProvider);
                        // CallFillShifts loads the shift for the date so that NShiftCutOff and
                        // CutOffRollOverTime can be read from objShifts.
                        objShifts.CallFillShifts(Convert.ToInt32(dtShiftCutOff.Rows[0]["ShiftId"]), pForDate,false);

                        // The offset steps back one full day plus the rollover minutes. With
                        // CutOffRollOverTime 60, it is -1500 minutes, that is 25 hours earlier.
                        double iCutOffRollOverTime = (objShifts.CutOffRollOverTime + 1440) * -1;

                        // InTime becomes the shifted cut-off with seconds dropped, plus one
                        // minute. With a cut-off at 06:00 and a rollover of 60, InTime is 05:01 on
                        // the previous day, and OutTime stays at the cut-off.
                        dtShiftCutOff.Rows[0]["InTime"] = (new DateTime(objShifts.NShiftCutOff.AddMinutes(iCutOffRollOverTime).Year,
                            objShifts.NShiftCutOff.AddMinutes(iCutOffRollOverTime).Month, objShifts.NShiftCutOff.AddMinutes(iCutOffRollOverTime).Day,
                            objShifts.NShiftCutOff.AddMinutes(iCutOffRollOverTime).Hour, objShifts.NShiftCutOff.AddMinutes(iCutOffRollOverTime).Minute
                            , 0)).AddMinutes(1);

                        dtShiftCutOff.Rows[0]["OutTime"] = objShifts.NShiftCutOff;
                    }
                    // The table is added even when it has no rows, so dtShiftCutOff exists
                    // whenever the query itself returned a table.
                    dtShiftCutOff.TableName = "dtShiftCutOff";
                    ds.Tables.Add(dtShiftCutOff);
                }


                return ds;
            }
            catch (Exception exc)
            {
                return null;
            }
        }
    }
}
