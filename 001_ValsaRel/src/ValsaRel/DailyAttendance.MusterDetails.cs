/*
 * Builds and runs the parameterized SELECT queries that return daily attendance rows, employee
 * master details and muster data as DataSets. Each method follows the same order: it resets the
 * shared StringBuilder sb, gets the shared command mCmd1 through BraneBex.GetCommand, picks a SQL
 * dialect from BraneBex.GDatabaseType, and appends the caller's filter text. It then adds optional
 * date, shift and employment-status conditions, adding each OleDb parameter right after its
 * placeholder, and runs the text through objDB.ExecDataSet. Every method returns null instead of
 * throwing when any step fails.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using PelriZa.Interface;
using TorriTix;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns one row per attendance record with shift times and worked, late, early, extra
        /// and overtime hours, ordered by emp_t_code and then dt. An empty FrmDt or ToDt skips the
        /// date range. mStatus "1" keeps employees currently in service, "2" keeps those who have
        /// left, and any other value adds no status filter.
        /// </summary>
        public DataSet DailyAttenLists(string mFilter, string FrmDt, string ToDt,String mStatus)
        {

            DataSet ds2 = new DataSet();
            sb = new System.Text.StringBuilder();
            // The command is fetched again on every call, and its parameters are cleared before
            // any are added. The same command object serves every query in this class.
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append("SELECT empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("dt,dailyatten.shiftid,shiftintime, ");
                        sb.Append("shiftouttime,dailyatten.intime,dailyatten.outtime, ");
                        sb.Append("tothrs,latehrs,earlyhrs,extrahrs,othrs,nothrs,udatype1, ");
                        sb.Append("dailyatten.latemark,effectivehrs,shifts.shiftcode ");
                        // The nested parentheses wrap each join pair, the form MS Access needs
                        // when a query has more than one join. The final INNER JOIN to DailyAtten
                        // and Shifts keeps only employees with attendance rows whose shift exists
                        // in Shifts.
                        sb.Append("FROM (((((( empinfo LEFT JOIN DivisionMaster ");
                        sb.Append("ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory ");
                        sb.Append("ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup ");
                        sb.Append("ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit ");
                        sb.Append("ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster ");
                        sb.Append("ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster ");
                        sb.Append("ON empinfo.BankId = BankMaster.BankId) INNER JOIN (DailyAtten INNER JOIN Shifts ");
                        sb.Append("ON DailyAtten.ShiftId=Shifts.ShiftId) ");
                        sb.Append("ON empinfo.emp_code=DailyAtten.emp_code ");
                        // The always-true condition lets every later fragment start with "and",
                        // whether or not a filter came before it.
                        sb.Append("WHERE 1=1 ");
                        break;
                    // This branch states the same joins as a comma list of tables and uses the (+)
                    // outer-join marker in WHERE instead of JOIN syntax.
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append("SELECT empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("dt,dailyatten.shiftid,shiftintime, ");
                        sb.Append("shiftouttime,dailyatten.intime,dailyatten.outtime, ");
                        sb.Append("tothrs,latehrs,earlyhrs,extrahrs,othrs,nothrs,udatype1, ");
                        sb.Append("dailyatten.latemark,effectivehrs,shifts.shiftcode ");
                        sb.Append("FROM empinfo,DivisionMaster,EmpCategory,EmpGroup, ");
                        sb.Append("EmpUnit,DesigMaster,BankMaster,DailyAtten,Shifts ");
                        sb.Append("WHERE empinfo.DivisionId = DivisionMaster.DivisionId(+) ");
                        sb.Append("AND empinfo.CategoryID = EmpCategory.CategoryID(+) ");
                        sb.Append("AND empinfo.GroupId = EmpGroup.GroupID(+) ");
                        sb.Append("AND empinfo.UnitID = EmpUnit.UnitID(+) ");
                        sb.Append("AND empinfo.DesigId = DesigMaster.DesigId(+) ");
                        sb.Append("AND empinfo.BankId = BankMaster.BankId(+) ");
                        sb.Append("AND DailyAtten.ShiftId=Shifts.ShiftId ");
                        sb.Append("AND empinfo.emp_code=DailyAtten.emp_code(+) ");
                        sb.Append("AND 1=1 ");
                        break;
                }
                // mFilter is inserted as plain SQL text and no parameter is bound for it. It must
                // therefore begin with "and" and hold literal values instead of ? placeholders, or
                // the positional parameters below would shift.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                
                // OleDb binds ? placeholders by position, not by name, so parameters must be added
                // in the order their placeholders appear in the text. Clearing first drops any
                // values left over from the previous use of mCmd1.
                mCmd1.Parameters.Clear();
                // Both bounds must be non-empty for the range to apply. The range is inclusive at
                // both ends. A string that Convert.ToDateTime cannot parse throws, and the method
                // returns null.
                if (FrmDt != "" && ToDt != "")
                {
                    sb.Append("and dt>=? and dt<=? ");
                    mCmd1.Parameters.Add("@Frmdt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@Todt", OleDbType.DBDate);
                    mCmd1.Parameters["@Frmdt"].Value = Convert.ToDateTime(FrmDt);
                    mCmd1.Parameters["@Todt"].Value = Convert.ToDateTime(ToDt);
                }
                // Both placeholders take the current time. The rows kept are those whose leaving
                // date is on or after now and whose join date is on or before now.
                if (mStatus == "1")
                {
                    sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@do_join"].Value = GlobalFunctions.getDateTimeNow();
                }
                if (mStatus == "2")
                {
                    // Keeps employees whose leaving date is on or before the current time.
                    sb.Append("and empinfo.do_left <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                }
                sb.Append("order by empinfo.emp_t_code,dailyatten.dt ");
                mCmd1.CommandText = sb.ToString();
                // ExecDataSet receives the finished text and the parameter collection built above.
                ds2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds2;
            }
            catch (Exception ex)
            {
                // Any failure, whether in parsing, building the SQL or running the query, returns
                // null. Callers must check for null rather than catch an exception.
                ds2 = null;
                return null;
            }
        }

        /// <summary>
        /// Returns every employee column together with division, category, group, unit and
        /// designation names and all PersonalDetail columns, ordered by emp_t_code. It is filtered
        /// by the raw mFiltercond text and by mStatus in the same way as DailyAttenLists.
        /// </summary>
        public virtual DataSet EmployeeDetailsList(string mFiltercond, string mStatus)
        {
          
            DataSet mDataSet = null;
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        // Selecting both empinfo.* and PersonalDetail.* puts columns with the same
                        // name, such as emp_code, twice in the result.
                        sb.Append(" SELECT empinfo.*, DesigMaster.DesigName, DivisionMaster.DivisionName,");
                        sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupName, EmpUnit.UnitName,PersonalDetail.*");
                        sb.Append(" FROM  (((((( empinfo LEFT JOIN DivisionMaster");
                        sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory");
                        sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup");
                        sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit");
                        sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster");
                        // A LEFT JOIN keeps employees who have no PersonalDetail row; their
                        // personal columns come back as DBNull.
                        sb.Append(" ON empinfo.BankId = BankMaster.BankId ) LEFT JOIN PersonalDetail ON empinfo.emp_code = PersonalDetail.emp_code Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" SELECT empinfo.*, DesigMaster.DesigName, DivisionMaster.DivisionName,");
                        sb.Append(" EmpCategory.CategoryName, EmpGroup.GroupName, EmpUnit.UnitName,PersonalDetail.*");
                        sb.Append(" FROM Empinfo,DivisionMaster,EmpCategory,EmpGroup,EmpUnit,DesigMaster,");
                        sb.Append(" BankMaster,PersonalDetail Where empinfo.DivisionId = DivisionMaster.DivisionId(+)");
                        sb.Append(" And empinfo.CategoryID = EmpCategory.CategoryID(+)");
                        sb.Append(" And empinfo.GroupId = EmpGroup.GroupID(+)");
                        sb.Append(" And empinfo.UnitID = EmpUnit.UnitID(+)");
                        sb.Append(" And empinfo.DesigId = DesigMaster.DesigId(+)");
                        sb.Append(" And empinfo.BankId = BankMaster.BankId(+)");
                        sb.Append(" And empinfo.emp_code = PersonalDetail.emp_code(+) ");
                        break;
                }
                // As in the other methods, the fragment must start with "and" and carry no ?
                // placeholders.
                if (mFiltercond != "")
                {
                    sb.Append(mFiltercond);
                }
                // Clearing here, after the text is built, is enough because the filter text adds
                // no parameters.
                mCmd1.Parameters.Clear();
                if (mStatus == "1")
                {
                    sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    // This method binds its dates as OleDbType.Date, where the other two methods
                    // use DBDate. Both take the DateTime from getDateTimeNow.
                    mCmd1.Parameters.Add("@do_left", OleDbType.Date);
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@do_join"].Value = GlobalFunctions.getDateTimeNow();
                }
                if (mStatus == "2")
                {
                    sb.Append("and empinfo.do_left <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.Date);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                }
                sb.Append("order by empinfo.emp_t_code ");
                mCmd1.CommandText = sb.ToString();
                mDataSet = new DataSet();
                // The empty DataSet created on the line above is replaced by the result of
                // ExecDataSet.
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                mDataSet = null;
                return null;
            }
        }

        /// <summary>
        /// Returns muster rows with branch, designation, grade, the two attendance type codes and
        /// portion for each day, ordered by emp_t_code and date. mShiftId, FrmDt/ToDt and mStatus
        /// each add a condition only when they are given.
        /// </summary>
        public DataSet DailyAttenMusterDet(string mFilter, string FrmDt, string ToDt, String mStatus, String mShiftId)
        {

            DataSet ds2 = new DataSet();

            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append("SELECT empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        // datype1 and datype2 hold the attendance type codes for the day, and
                        // portion is the fraction of the day they count for.
                        sb.Append("empinfo.br_code,DesigMaster.DesigName,dt,datype1,datype2, ");
                        sb.Append("DailyAtten.portion,empinfo.gr_code ");
                        sb.Append("FROM (((((( empinfo LEFT JOIN DivisionMaster ");
                        sb.Append("ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory ");
                        sb.Append("ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup ");
                        sb.Append("ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit ");
                        sb.Append("ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster ");
                        sb.Append("ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster ");
                        sb.Append("ON empinfo.BankId = BankMaster.BankId) INNER JOIN (DailyAtten INNER JOIN Shifts ");
                        sb.Append("ON DailyAtten.ShiftId=Shifts.ShiftId) ");
                        sb.Append("ON empinfo.emp_code=DailyAtten.emp_code ");
                        sb.Append("WHERE 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append("SELECT empinfo.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.DesigName,dt,datype1,datype2, ");
                        // portion is not table-qualified in this branch.
                        sb.Append("portion,empinfo.gr_code ");
                        sb.Append("FROM empinfo,DivisionMaster,EmpCategory,EmpGroup, ");
                        sb.Append("EmpUnit,DesigMaster,BankMaster,DailyAtten,Shifts ");
                        sb.Append("WHERE empinfo.DivisionId = DivisionMaster.DivisionId(+) ");
                        sb.Append("AND empinfo.CategoryID = EmpCategory.CategoryID(+) ");
                        sb.Append("AND empinfo.GroupId = EmpGroup.GroupID(+) ");
                        sb.Append("AND empinfo.UnitID = EmpUnit.UnitID(+) ");
                        sb.Append("AND empinfo.DesigId = DesigMaster.DesigId(+) ");
                        sb.Append("AND empinfo.BankId = BankMaster.BankId(+) ");
                        sb.Append("AND DailyAtten.ShiftId=Shifts.ShiftId ");
                        sb.Append("AND empinfo.emp_code=DailyAtten.emp_code(+) ");
                        sb.Append("AND 1=1 ");
                        break;
                }
                mCmd1.Parameters.Clear();
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                    
                }
                // The shift condition is appended before the date range, so @ShiftId must be the
                // first parameter added. A non-numeric mShiftId makes Convert.ToInt32 throw, and
                // the method returns null.
                if (mShiftId != "")
                {
                    sb.Append("and dailyatten.ShiftId=? ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(mShiftId);
                }
                // Example with mShiftId "3", both dates set and mStatus "2": the placeholders in
                // the text are ShiftId, Frmdt, Todt, do_left, and the four parameters are added in
                // that same order.
                if (FrmDt != "" && ToDt != "")
                {
                    sb.Append("and dt>=? and dt<=? ");
                    mCmd1.Parameters.Add("@Frmdt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@Todt", OleDbType.DBDate);
                    mCmd1.Parameters["@Frmdt"].Value = Convert.ToDateTime(FrmDt);
                    mCmd1.Parameters["@Todt"].Value = Convert.ToDateTime(ToDt);
                }
                if (mStatus == "1")
                {
                    sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@do_join"].Value = GlobalFunctions.getDateTimeNow();
                }
                if (mStatus == "2")
                {
                    sb.Append("and empinfo.do_left <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left"].Value = GlobalFunctions.getDateTimeNow();
                }
                // Sorting by employee and then date keeps each employee's days together in date
                // order.
                sb.Append("order by empinfo.emp_t_code,dailyatten.dt ");
                mCmd1.CommandText = sb.ToString();
                ds2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds2;
            }
            catch (Exception ex)
            {
                ds2 = null;
                return null;
            }
        }
        
    }
}
