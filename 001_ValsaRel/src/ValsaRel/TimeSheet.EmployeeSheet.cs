/*
 * Reads and writes an employee's time sheet, where per-day factors for each project or master item
 * are stored in DayWisePropSum keyed by employee, sheet master, item and date. SaveTimeSheetTrans
 * walks a grid whose date columns carry their date in the header tooltip and inserts or updates
 * one row per cell. FillEmpSheet loads the sheet period and the employee's project list and
 * returns a seven-day pivot, summed from saved rows or all zeros for an unsaved sheet. The
 * remaining methods run report and lookup queries. All of them share the class fields mCmd1, sb,
 * objDB and the master table settings, so each one rebuilds sb and clears the parameters before
 * reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SpineWorkFlow;
using PelriZa;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Web;
using WebConnection;
using System.Data.Common;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class TimeSheet
    {

        /// <summary>
        /// Writes every date cell of the grid into DayWisePropSum using the caller's command,
        /// inserting when no row exists yet and updating otherwise. Returns true after the last
        /// cell, or false on the first exception. Rows written before a failure are not undone
        /// here. A grid with 9 header cells and 3 rows gives up to 7 date cells per row, so up to
        /// 21 lookups, each followed by one insert or one update.
        /// </summary>
        bool SaveTimeSheetTrans(int SheetMastId, GridView mTransGrid, ref OleDbCommand mCmd1)
        {
            // The three statement texts are built once, before the loop, and reused for every
            // cell. Only the parameters change between cells.
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            StringBuilder sb3 = new StringBuilder();
            // Kept outside the loop so the finally block can close a reader left open when an
            // exception interrupts a lookup.
            DbDataReader dr = null;
            bool mblnInsert = false;

            try
            {
                // Check for insert/update query
                sb1.Append(" SELECT DayFactor FROM DayWisePropSum ");
                // OLE DB placeholders are positional, so the parameters below are added in exactly
                // this order: EmpCode, SheetMastId, MasterVal, TransDate, MasterType.
                sb1.Append(" WHERE EmpCode = ? AND SheetMastId = ? AND MasterVal =?  AND TransDate = ? AND MasterType = ? ");

                // Insert query
                sb2.Append(" INSERT INTO DayWisePropSum ");
                sb2.Append(" (EmpCode, TransDate, MasterType, MasterVal, MasterText, ");
                sb2.Append(" DayFactor,ReportFactor, SheetMastId) VALUES ");
                sb2.Append(" (?, ?, ?, ?, ?, ?, ?, ?) ");
                // Update Query
                sb3.Append(" UPDATE DayWisePropSum SET ");
                // MasterType and MasterText are overwritten on update, but the WHERE clause
                // matches only employee, sheet master, item and date.
                sb3.Append(" DayFactor = ?, ReportFactor = ?, MasterType = ?,  MasterText = ? WHERE ");
                sb3.Append(" EmpCode = ? AND SheetMastId = ? AND MasterVal = ? AND TransDate = ? ");

                // Start Save transaction
                for (int mRow = 0; mRow < mTransGrid.Rows.Count; mRow++)
                {
                    // The header row decides how many columns are visited. Columns 0 and 1 hold
                    // the item id and its text, and every later column whose header text is not
                    // "hidden" is treated as a date.
                    for (int mCol = 0; mCol < mTransGrid.HeaderRow.Cells.Count; mCol++)
                    {
                        // For dates
                        if (mCol > 1 && mTransGrid.HeaderRow.Cells[mCol].Text != "hidden")
                        {
                            // Check insert or update query
                            mCmd1.CommandText = sb1.ToString();
                            // The same command object serves the lookup, insert and update, so its
                            // parameters are cleared before each statement is rebound.
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                            mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                            mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                            mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);

                            mCmd1.Parameters["@EmpCode"].Value = emp_code;
                            mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                            // Cell 0 must hold an integer item id; text that is not a number
                            // throws, which ends the whole save with false.
                            mCmd1.Parameters["@MasterVal"].Value = Convert.ToInt32((mTransGrid.Rows[mRow].Cells[0].Text));
                            // The cell's date comes from the header tooltip, not the header text,
                            // and must parse as a date.
                            mCmd1.Parameters["@TransDate"].Value = (Convert.ToDateTime(mTransGrid.HeaderRow.Cells[mCol].ToolTip));
                            mCmd1.Parameters["@MasterType"].Value = MasterType;
                            // The lookup runs through TransReader on the caller's command, so it
                            // sees rows written earlier in this same save.
                            dr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);

                            // Any matching row selects the update path, and no match selects the
                            // insert.
                            if (dr.HasRows)
                            { mblnInsert = false; }
                            else
                            { mblnInsert = true; }

                            // The reader is closed before the next statement runs on the same
                            // command.
                            dr.Close();

                            if (mblnInsert)
                            {
                                mCmd1.CommandText = sb2.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                                mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                                mCmd1.Parameters.Add("@MasterText", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                                mCmd1.Parameters.Add("@ReportFactor", OleDbType.Currency);
                                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);

                                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                                mCmd1.Parameters["@TransDate"].Value = (Convert.ToDateTime(mTransGrid.HeaderRow.Cells[mCol].ToolTip));
                                mCmd1.Parameters["@MasterType"].Value = MasterType;
                                mCmd1.Parameters["@MasterVal"].Value = Convert.ToInt32(mTransGrid.Rows[mRow].Cells[0].Text);

                                // For a positive item id the stored MasterText is empty. For an id
                                // of zero or below, the text in cell 1 is stored instead, as with
                                // a free-text row.
                                if (Convert.ToInt32(mTransGrid.Rows[mRow].Cells[0].Text) > 0)
                                { mCmd1.Parameters["@MasterText"].Value = ""; }
                                else
                                { mCmd1.Parameters["@MasterText"].Value = (mTransGrid.Rows[mRow].Cells[1].Text); }

                                // DayFactor is bound only when the cell holds controls.
                                if (mTransGrid.Rows[mRow].Cells[mCol].HasControls())
                                {
                                    // Expects the TextBox to be the second control in the cell.
                                    // Any other control there makes the cast throw, and the save
                                    // returns false.
                                    TextBox txt = (TextBox)mTransGrid.Rows[mRow].Cells[mCol].Controls[1];
                                    if (txt != null)
                                    { mCmd1.Parameters["@DayFactor"].Value = Microsoft.VisualBasic.Conversion.Val(txt.Text ?? ""); }
                                }

                                // ReportFactor is always written as 0 on both insert and update.
                                mCmd1.Parameters["@ReportFactor"].Value = 0;
                                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                                // ExecTrans executes the insert through objDB with the bound
                                // parameters.
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            else
                            {

                                // if there is record in DayWisePropSum update the details
                                mCmd1.CommandText = sb3.ToString();

                                mCmd1.Parameters.Clear();
                                // Parameters follow the placeholder order of the UPDATE text: the
                                // four SET values first, then the four WHERE keys.
                                mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                                mCmd1.Parameters.Add("@ReportFactor", OleDbType.Currency);
                                mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@MasterText", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);

                                // Same cell-to-DayFactor rule as the insert path, with the TextBox
                                // expected as the second control.
                                if (mTransGrid.Rows[mRow].Cells[mCol].HasControls())
                                {
                                    TextBox txt = (TextBox)mTransGrid.Rows[mRow].Cells[mCol].Controls[1];
                                    if (txt != null)
                                    { mCmd1.Parameters["@DayFactor"].Value = Microsoft.VisualBasic.Conversion.Val(txt.Text ?? ""); }
                                }

                                mCmd1.Parameters["@ReportFactor"].Value = 0;
                                mCmd1.Parameters["@MasterType"].Value = MasterType;
                                // Same rule as on insert: a positive item id clears MasterText,
                                // and a non-positive id stores the row's cell 1 text.
                                if (Convert.ToInt32((mTransGrid.Rows[mRow].Cells[0].Text)) > 0)
                                {
                                    mCmd1.Parameters["@MasterText"].Value = "";
                                }
                                else
                                {
                                    mCmd1.Parameters["@MasterText"].Value = (mTransGrid.Rows[mRow].Cells[1].Text);
                                }

                                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                                mCmd1.Parameters["@MasterVal"].Value = Convert.ToInt32((mTransGrid.Rows[mRow].Cells[0].Text));
                                mCmd1.Parameters["@TransDate"].Value = Convert.ToDateTime(mTransGrid.HeaderRow.Cells[mCol].ToolTip);

                                // Runs the update through ExecTrans on the caller's command.
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                            }

                        }
                    }
                }
                // Reached only after every row and date column has been written without an
                // exception.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a parse error in the grid, is reported only by the false
                // return.
                return false;
            }
            finally
            {
                // Closes a reader left open when the exception happened between TransReader and
                // its Close call.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    { dr.Close(); }
                }
            }
        }


        /// <summary>
        /// Loads the sheet definition into the ref outputs, caches the employee's details in the
        /// *_WF fields, and returns one row per master item with the columns MasterId, MasterName
        /// and WeekDay1 to WeekDay7. The ref values change only when a definition row is found, so
        /// otherwise the caller's values stay. Returns null when the employee has no project list
        /// or the final query fails.
        /// </summary>
        public DataSet FillEmpSheet(int mSheetId, int mSheetMastId, int mEmpCode, ref DateTime mFromDt, ref DateTime mToDt, ref int pIsActive, bool mHideRecWithZeroValue, string pShowActiveProject = "", string pIsCallFrom ="")
        {
            int i = 0;
            DbDataReader dr = null;
            sb = new StringBuilder();
            string strProjectID;
            int cellDiff = 0;
            strProjectID = "";
           
            //Get custom field table name
            string mSpName = MasterTable;
           
            // Gives the shared mCmd1 a fresh command through BraneBex before any query in this
            // method is bound.
            BraneBex.GetCommand(ref mCmd1);
            DataSet ds = new DataSet();

            // Get details from timesheetdef
            sb.Append(" SELECT FromDt,ToDt,SheetDesc,IsActive,SheetId ");
            sb.Append(" from TimeSheetDef ");
            sb.Append(" Where SheetId=? ");

            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
            mCmd1.Parameters["@SheetId"].Value = mSheetId;

            mCmd1.CommandText = sb.ToString();

            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

            if (dr.HasRows)
            {
                // Only the first definition row is read, and SheetDesc and SheetId are fetched but
                // not used.
                dr.Read();
                mFromDt = Convert.ToDateTime(dr["FromDt"]);
                mToDt = Convert.ToDateTime(dr["ToDt"]);
                pIsActive = Convert.ToInt32(dr["IsActive"]);
            }
 
            // These first two reads sit outside the try block, so a failure here reaches the
            // caller as an exception instead of a null result.
            dr.Close();

            // Get employee project details
            sb.Remove(0, sb.Length);
            sb.Append(" SELECT TimeSheetProjList.ProjectIds, empinfo.emp_t_code, ");
            sb.Append(" empinfo.emp_name, empinfo.email, empinfo.mob_tel ");
            sb.Append(" FROM TimeSheetProjList, empinfo");
            sb.Append(" WHERE TimeSheetProjList.emp_code = empinfo.emp_code ");
            sb.Append(" AND TimeSheetProjList.emp_code = ? ");

            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
            mCmd1.Parameters["@emp_code"].Value = mEmpCode;
    
            mCmd1.CommandText = sb.ToString();
            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

            if (dr.HasRows)
            {
                dr.Read();
                // ProjectIds holds a list that is placed later inside SQL "in ( … )", so it is
                // expected in a form that text accepts, such as comma-separated ids.
                strProjectID = Convert.ToString(dr["ProjectIds"]);
                // Appending "" turns a database null into an empty string before conversion.
                EmpName_WF = Convert.ToString(dr["emp_name"] + "");
                EmpTcode_WF = Convert.ToString(dr["emp_T_code"] + "");
                EmpEmail_WF = Convert.ToString(dr["email"] + "");
                EmpMobile_WF = Convert.ToString(dr["mob_tel"] + "");
            }
            dr.Close();
           

            // The pivot always has seven day columns, starting at the sheet's FromDt.
            cellDiff = 7;

            // Build dynamic query
            DateTime mStartdt = mFromDt;

            // An employee with no project row, or with a blank list, gets null without any grid
            // query being run.
            if(strProjectID.Trim() == "")
            {
                ds = null;
                return ds;
            }
            
            sb.Remove(0, sb.Length);
            mCmd1.Parameters.Clear();

            try
            {
                //If proj is already saved
                if (mSheetMastId != 0)
                {
                    mCmd1.Parameters.Clear();
                    sb.Append(" Select " + MasterId + " as MasterId , " + MasterName + " as MasterName,");
                    
                    for (i = 0; i < cellDiff; i++)
                    {
                        // Each day column sums DayFactor only where TransDate equals that day's
                        // bound date, with the conditional written in the form of the current
                        // database type. If the sheet starts on day D, WeekDay1 binds D and
                        // WeekDay7 binds D+6.
                        switch (BraneBex.GDatabaseType)
                        {
                            case (byte)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                                sb.Append("Sum(IIF(TransDate=?, DayFactor, 0)) AS "); //As WeekDay01,
                                sb.Append("WeekDay");
                                sb.Append(i + 1);
                                sb.Append(",");
                                break;

                            case (byte)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            case (byte)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                // In this form the alias is quoted, giving 'WeekDay1' for the
                                // first column.
                                sb.Append("Sum(CASE TransDate WHEN ? THEN DayFactor ELSE 0 END) AS '"); //As WeekDay01,
                                sb.Append("WeekDay");
                                sb.Append(i + 1);
                                sb.Append("',");
                                break;

                            case (byte)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                sb.Append("Sum(DECODE(TransDate,?,DayFactor,0)) AS "); //As WeekDay01,
                                sb.Append("WeekDay");
                                sb.Append(i + 1);
                                sb.Append(",");
                                break;
                        }
                        // The parameter type for each day date is picked by the numeric database
                        // type code: codes 2 and 4 use BraneBex.OleDbDateTime(), and code 3 uses
                        // DBDate.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                            case 4:
                                mCmd1.Parameters.Add("@para" + i, BraneBex.OleDbDateTime());
                                break;
                            case 3:
                                mCmd1.Parameters.Add("@para" + i, OleDbType.DBDate);
                                break;
                        }
                        // Dates are bound in the same order as the seven placeholders, and
                        // mStartdt moves forward one day each pass.
                        mCmd1.Parameters["@para" + i].Value = mStartdt;
                        mStartdt = mStartdt.AddDays(1);
                    }

                    // Drops the trailing comma after the last day column, so "AS WeekDay7,"
                    // becomes "AS WeekDay7" before FROM is appended.
                    if (sb.ToString().Substring(sb.Length - 1, 1) == ",")
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }
                    sb.Append(" From DayWisePropSum Inner Join ");
                    sb.Append(MasterTable);
                    sb.Append(" On DayWisePropSum.MasterVal = ");
                    sb.Append(MasterId);
                    // "1=1" lets every later filter start with "And" whatever is appended.
                    sb.Append(" Where 1=1 ");
                    sb.Append(" And DayWisePropSum.empcode = ? ");
                    sb.Append(" And DayWisePropSum.SheetMastId = ? ");
                    if (pShowActiveProject == "Y")
                    {
                        sb.Append(" And IsActive=1 ");
                    }
                    if (mHideRecWithZeroValue)
                        sb.Append(" AND DayWisePropSum.DayFactor <> 0");
                    // These two follow the seven date parameters, which matches the order of
                    // placeholders in the text.
                    mCmd1.Parameters.Add("@empcode2", OleDbType.Integer);
                    mCmd1.Parameters["@empcode2"].Value = mEmpCode;
                    mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetMastId"].Value = mSheetMastId;
                    // Grouping by id and name collapses the per-date rows of each item into one
                    // pivot row.
                    sb.Append(" group by ");
                    sb.Append(MasterId);
                    sb.Append(", ");
                    sb.Append(MasterName);

                    if (!mHideRecWithZeroValue)
                    {
                        // now merge projects list for employee which are not saved
                        sb.Append(" UNION ");
                        // The second half of the UNION lists the employee's items that have no
                        // saved rows yet, with zeros for every day, so the grid still shows them.
                        sb.Append(" Select " + MasterId + " as MasterId," + MasterName + " as MasterName,");
                        for (i = 0; i < cellDiff; i++)
                        {
                            // The day columns here are literal zeros, so mStartdt has no effect on
                            // this query text.
                            mStartdt = mStartdt.AddDays(i);
                            switch (BraneBex.GDatabaseType)
                            {
                                case (byte)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                                case (byte)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                                case (byte)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                    sb.Append(" 0 AS ");
                                    sb.Append("WeekDay");
                                    sb.Append(i + 1);
                                    sb.Append(",");
                                    break;

                                case (byte)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                    sb.Append(" 0 AS ");
                                    sb.Append("WeekDay");
                                    sb.Append(i + 1);
                                    sb.Append(",");
                                    break;
                            }
                        }

                        // Removes the trailing comma after the zero columns, as in the first half
                        // of the query.
                        if (sb.ToString().Substring(sb.Length - 1, 1) == ",")
                        {
                            sb.Remove(sb.Length - 1, 1);
                        }
                        sb.Append(" From " + MasterTable);
                        sb.Append(" where 1=1 ");

                        //if projects which are ACTIVE and to be fetched only
                        if (pShowActiveProject == "Y" && MasterName.ToLower() == "empgroup.groupname")
                            sb.Append(" And IsActive=1 ");

                        // Always true at this point, since a blank list returned earlier. The list
                        // is placed as text, not as a parameter.
                        if (strProjectID != "")
                        {
                            sb.Append(" And ");
                            sb.Append(MasterId);
                            sb.Append(" in ( ");
                            sb.Append(strProjectID);
                            sb.Append(" ) ");
                        }

                        // Leaves out every item that already has rows for this employee and sheet
                        // master, so no item appears in both halves of the UNION.
                        sb.Append(" AND " + MasterId + " not in (");
                        sb.Append(
                            "SELECT MasterVal FROM DayWisePropSum WHERE EmpCode = ? AND SheetMastId = ?)");

                        // These bind the two placeholders of the NOT IN subquery, last in the text
                        // and so last in the parameter list.
                        mCmd1.Parameters.Add("@empcode3", OleDbType.Integer);
                        mCmd1.Parameters["@empcode3"].Value = mEmpCode;
                        mCmd1.Parameters.Add("@SheetMastId3", OleDbType.Integer);
                        mCmd1.Parameters["@SheetMastId3"].Value = mSheetMastId;
                    }
                }
                else //if project is not saved
                {
                    // For an unsaved sheet every listed item is returned with seven zero days, and
                    // no dates are bound.
                    sb.Append(" Select " + MasterId + " as MasterId," + MasterName + " as MasterName,");
                    for (i = 0; i < cellDiff; i++)
                    {
                        mStartdt = mStartdt.AddDays(i);
                        switch (BraneBex.GDatabaseType)
                        {
                            case (byte)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                            case (byte)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                            case (byte)WebConnection.BraneBex.GetDatabaseType.MySQL:
                                sb.Append(" 0 AS ");
                                sb.Append("WeekDay");
                                sb.Append(i + 1);
                                sb.Append(",");
                                break;

                            case (byte)WebConnection.BraneBex.GetDatabaseType.Oracle:
                                sb.Append(" 0 AS ");
                                sb.Append("WeekDay");
                                sb.Append(i + 1);
                                sb.Append(",");
                                break;
                        }
                    }
                    if (sb.ToString().Substring(sb.Length - 1, 1) == ",")
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }

                    sb.Append(" From " + MasterTable);
                    // For the empgroup table the items are further limited to those sharing a
                    // ProjectDeptID with the employee's login row, bound below as the only
                    // parameter.
                    if (MasterTable.ToLower() == "empgroup")
                    {
                        sb.Append(" Inner Join EmpUserLogin  on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID ");                       
                    }
                    
                    sb.Append(" where 1=1 ");

                    //if projects which are ACTIVE and to be fetched only
                    if (pShowActiveProject == "Y" && MasterName.ToLower() == "empgroup.groupname")
                        sb.Append(" And IsActive=1 ");

                    if (strProjectID != "")
                    {
                        sb.Append(" And ");
                        sb.Append(MasterId);
                        sb.Append(" in ( ");
                        sb.Append(strProjectID);
                        sb.Append(" ) ");
                    }
                    if (MasterTable.ToLower() == "empgroup")
                    {
                        sb.Append(" and EmpUserLogin.Emp_code=? ");
                        mCmd1.Parameters.Add("@empcode5", OleDbType.Integer);
                        mCmd1.Parameters["@empcode5"].Value = mEmpCode;
                    }

                }
                // Applies to the whole result, so saved and unsaved items come back mixed in name
                // order.
                sb.Append(" ORDER BY MasterName");
                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                // Any query failure returns null, the same result as an employee with no projects.
                ds = null;
                return null;
            }
            finally
            {
                // The readers above are already closed on the normal path, so this only matters if
                // a failure leaves one open.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    { dr.Close(); }
                }
            }
        }


        /// <summary>
        /// Returns the employee's EmpGroup rows, aliased to MasterId and MasterName, plus five
        /// account-number columns. The rows are limited to groups in strProjectID that share a
        /// ProjectDeptID with the employee's login. strProjectID is placed as text inside "In ( …
        /// )", and the only bound parameter is the employee code. Returns null on any failure.
        /// </summary>
        public DataSet GetProjectList(int mEmpCode, string strProjectID)
        {
            int i = 0;
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select EmpGroup.GroupId as MasterId,EmpGroup.GroupName as MasterName ");
                sb.Append(" , EmpGroup.GroupAccNo1, EmpGroup.GroupAccNo2, EmpGroup.GroupAccNo3, EmpGroup.GroupAccNo4, EmpGroup.GroupAccNo5  ");
                sb.Append(" From\tEmpGroup   ");
                sb.Append(" Inner Join EmpUserLogin  on EmpUserLogin.ProjectDeptID = EmpGroup.ProjectDeptID  ");
                sb.Append(" where\tEmpUserLogin.Emp_code = ? ");
                sb.Append(" And EmpGroup.GroupId In ( ");
                sb.Append(strProjectID);
                sb.Append(" ) ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }

        }


        /// <summary>
        /// Returns the distinct sheet master ids of the employee's time sheets that have a workflow
        /// log entry for the Dayfactor module and meet one of these conditions: the log is flagged
        /// Viewed 'Y', the sheet has SubmitToHOD1 = 1, or its Appstatus is 'L' or 'A'. Returns null
        /// on failure.
        /// </summary>
        public DataSet EditableDataLIst(int mEmpCode)
        {
            int i = 0;
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT distinct TimeSheetMast.SheetMastId ");
                sb.Append(" FROM TimeSheetMast, WorkFlow_Log  ");
                sb.Append(" Where TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID ");
                sb.Append(" And WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" And TimeSheetMast.emp_code = ? ");
                sb.Append(" And ( WorkFlow_Log.Viewed_Flag='Y' OR TimeSheetMast.SubmitToHOD1=1 ");
                sb.Append(" OR TimeSheetMast.Appstatus='L' OR TimeSheetMast.Appstatus='A' ) ");



                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                // The module id is bound as the byte value of WorkFlowRules.Modules.Dayfactor,
                // first to match the first placeholder.
                mCmd1.Parameters["@WorkModule_ID"].Value = (byte)WorkFlowRules.Modules.Dayfactor;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }

        }

        /// <summary>
        /// Lists the approved time sheet entries with a DayFactor above zero for one sheet
        /// definition, with item name, date and employee code and name. The row source is the
        /// master table settings plus Empinfo, timeSheetMast and EmpUserLogin.
        /// </summary>
        public DataSet TimeSheetReport(string mSheetMasterId,  string mFilterCond, string strEmpStatus)
        {
            int i = 0;
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                // MasterName, MasterTable and MasterId are placed into the SQL as text, so they
                // must be valid column and table expressions.
                sb.Append(" SELECT distinct DayFactor, ReportFactor, " + MasterName + " as MasterName, empcode, ");
                sb.Append(" TransDate, MasterVal, DayWisePropSum.SheetMastId, emp_t_code, emp_name ");
                sb.Append(" from DayWisePropSum," + MasterTable + ", Empinfo, timeSheetMast, EmpUserLogin ");
                sb.Append(" Where DayWisePropSum.MasterVal = " + MasterId);
                sb.Append(" And DayWisePropSum.empcode= Empinfo.emp_code ");
                sb.Append(" And DayWisePropSum.SheetMastId= timeSheetMast.SheetMastId ");
                // The only bound placeholder before the status filter. mSheetMasterId is compared
                // with timeSheetMast.SheetId, not with SheetMastId.
                sb.Append(" And timeSheetMast.SheetId=? and TimeSheetmast.AppStatus='A' and DayFactor>0 ");

                // mFilterCond is added as raw SQL, so it must begin with its own "And" and must
                // not add placeholders ahead of the status filter.
                if (mFilterCond != "")
                    sb.Append(mFilterCond);

                // Called twice with different arguments: here, with the table name "empinfo",
                // before the command text is taken from sb.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");

                mCmd1.CommandText = sb.ToString();
                // Clearing here drops any parameter the first status call may have added, so only
                // the second call's parameters follow @SheetId.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                mCmd1.Parameters["@SheetId"].Value = Convert.ToInt32(mSheetMasterId);
                // The second call comes after @SheetId is added, keeping SheetId first in
                // parameter order.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "","1");
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }

        }

        /// <summary>
        /// Lists active employees who had attendance of the listed types during the sheet period
        /// and have project assignments, but have no time sheet with submittohod1 = 1 for this
        /// sheet. The list can be narrowed by raw filter text, by approver and by resignation
        /// status. Returns null on failure.
        /// </summary>
        public DataSet TSDefaultersReport(string mSheetId, string mFilterCond,  int mIsHOD=0, int mApproverEmpCode=0,string strEmpStatus="")
        {
            int i = 0;
            DataSet ds = new DataSet();

            try
            {
                //Fill the timesheet from date and to                
                fillTimeSheetDef(Convert.ToInt32(mSheetId));
                            
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT DISTINCT emp_name, emp_t_code ");
                sb.Append(" FROM empinfo INNER JOIN DailyAtten ON empinfo.Emp_Code=DailyAtten.emp_code ");
                sb.Append(" INNER JOIN TimeSheetProjList on empinfo.emp_code = TimeSheetProjList.emp_code  ");
                sb.Append(" INNER JOIN EmpUserLogin on empinfo.emp_code=EmpUserLogin.emp_code INNER JOIN EmpGroup ");
                sb.Append(" ON EmpUserLogin.ProjectDeptID=EmpGroup.ProjectDeptID INNER JOIN TimeSheetProjListView ");
                sb.Append(" ON EmpGroup.GroupID=TimeSheetProjListView.ProjectId And EmpUserLogin.Emp_Code=TimeSheetProjListView.Emp_Code ");
                sb.Append(" Where EmpStatus='A' AND ");
                // An employee counts if either attendance type column holds one of the listed
                // codes on any day in the range.
                sb.Append(" (DailyAtten.DAType1 IN ('DP','OD','PHP','WOP','CO+') OR DailyAtten.DAType2 IN ('DP','OD','PHP','WOP','CO+'))   ");
                sb.Append(" AND Dailyatten.Dt>=? AND Dailyatten.Dt<=? ");
                sb.Append(" AND  empinfo.emp_code NOT IN   ");
                sb.Append(" (SELECT timesheetMast.emp_code  ");
                sb.Append(" FROM  timesheetMast   ");
                // Third placeholder, bound to the sheet id after the two period dates.
                sb.Append(" WHERE submittohod1=1 AND SheetId= ? )");
               
                
                
                

                // Raw filter text. It must start with its own "And" and must add no placeholders,
                // or the positional binding below shifts.
                if (mFilterCond != "")
                    sb.Append(mFilterCond);

                //For manager
                if (mIsHOD == 1)
                {
                    // When mIsHOD is 1, only employees on this approver's Dayfactor workflow at
                    // levels above 1 remain. The module byte and the approver code are written
                    // into the text rather than bound.
                    sb.Append(" and empinfo.emp_code in (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((byte)WorkFlowRules.Modules.Dayfactor);
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(mApproverEmpCode);
                    sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }

                // Status "1" keeps employees whose resign date is today or later and whose join
                // date is today or earlier. Status "2" keeps those whose resign date is today or
                // earlier. Any other value adds no filter and no parameter.
                switch (strEmpStatus)
                {
                    // Present
                    case "1":
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                        sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");
                        break;
                    // Resign
                    case "2":
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");
                        break;
                }
                
                sb.Append(" Order by emp_t_code ");
                if (WebConnection.BraneBex.GDatabaseType == 2) //mssql
                    sb.Append(" OPTION (MAXRECURSION 0)  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters follow the placeholder order: period start, period end, sheet id,
                // then the status dates added by the matching switch below.
                mCmd1.Parameters.Add("@SheetFromDate", OleDbType.Date).Value = FromDt;
                mCmd1.Parameters.Add("@SheetToDate", OleDbType.Date).Value = ToDt;
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                mCmd1.Parameters["@SheetId"].Value = Convert.ToInt32(mSheetId);
                switch (strEmpStatus)
                {
                    case "1":
                        // Both status placeholders take today's date, so "present" here means
                        // joined by today and not resigned before today.
                        mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                        mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                        break;
                    case "2":
                        mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                        break;
                }

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }

        }

        /// <summary>
        /// Returns the sheet definition whose ToDt is the latest one strictly before today. Using
        /// "in" means two definitions ending on that same day both come back, and with no earlier
        /// sheet the table is empty. Returns null on failure.
        /// </summary>
        public DataSet DefaulterPeriod()
        {
            int i = 0;
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" select SheetId, todt, fromdt, sheetdesc from TimeSheetDef where ");
                sb.Append(" todt in ( ");
                sb.Append(" select max(ToDt) as mdt from TimeSheetDef ");
                sb.Append(" Where ToDt < ? ) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
                // Only the date part of the current time is bound, so a sheet ending today is not
                // counted as earlier.
                mCmd1.Parameters["@ToDt"].Value = DateTime.Now.Date;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }

        }

        /// <summary>
        /// function to validate Timesheet functionality
        /// </summary>
        /// <param name="validateDate">date to validate</param>
        /// <param name="mFromDt">sheet from date</param>
        /// <param name="mToDt">sheet to date</param>
        /// <param name="mSheetId">sheet id for edit mode</param>
        /// <returns>true if date is valid</returns>
        public bool ValidateTimeSheetPeriod(DateTime validateDate, DateTime mFromDt, DateTime mToDt, int mSheetId)
        {
            // Returns false when any other sheet definition contains validateDate or lies wholly
            // inside mFromDt to mToDt, and true when none matches. For example, an existing sheet
            // covering days 1–7 and a validateDate of day 5 match the first clause, so the result
            // is false.
            int i = 0;
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            bool blnRes = true;

            try
            {
                //Define command object
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select SheetId, FromDt, Todt from TimeSheetDef ");
                // The first pair of placeholders both take validateDate, and the second pair take
                // the new range's start and end.
                sb.Append(" Where ((FromDt<=? and Todt>=?) or (FromDt>=? and Todt<=? ))");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@FromDate2", OleDbType.DBDate);
                mCmd1.Parameters.Add("@toDate2", OleDbType.DBDate);
                mCmd1.Parameters["@FromDate1"].Value = validateDate;
                mCmd1.Parameters["@toDate1"].Value = validateDate;
                mCmd1.Parameters["@FromDate2"].Value = mFromDt;
                mCmd1.Parameters["@toDate2"].Value = mToDt;

                // In Edit mode check the rows for other
                if (mSheetId != 0)
                {
                    // The SheetId exclusion is appended after the date clauses, so its parameter
                    // is added last to keep positional order.
                    sb.Append(" and SheetId <> ? ");
                    mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                    mCmd1.Parameters["@SheetId"].Value = mSheetId;
                }
                
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // A null DataSet leaves the result true, so only a returned row makes the period
                // invalid.
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                        blnRes = false;
                }

                return blnRes;
            }
            catch (Exception ex)
            {
                // A failed query also reports the period as invalid.
                return false;
            }

        }

    }
}
