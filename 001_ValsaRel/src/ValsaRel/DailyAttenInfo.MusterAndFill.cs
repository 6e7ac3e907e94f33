/*
 * Builds and runs attendance queries: it deletes a day's attendance row, lists employees and dates
 * for muster grids, totals attendance types, and reads holidays, weekly offs, shift assignments
 * and payroll-period dates. Each method starts a fresh sb, gets mCmd1 from BraneBex.GetCommand or
 * fills in a caller's SqlDataSource, appends SQL with ? markers, adds parameters in marker order,
 * and passes text and parameters to objDB. Several methods read the instance's emp_code and Dt, so
 * these must be set first. SQL varies with BraneBex.GDatabaseType where join or alias syntax
 * differs. Failures are caught into ex, and most DataSet methods then return null.
 */
using System;
using WebConnection;
using TorriTix;
using PelriZa;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        #region "METHODS"

        /// <summary>
        /// Removes the attendance row or rows matching this instance's emp_code and Dt; both
        /// members must be set before the call.
        /// </summary>
        public void Delete_DailyAtten()
        {
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" Delete from DailyAtten where emp_code=? and dt=?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The ? markers bind by position, so employee code is added before the date to
                // match the order in the WHERE clause.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);

                mCmd1.Parameters["@emp_code"].Value = emp_code;
                mCmd1.Parameters["@dt"].Value = Dt;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex1)
            {
                // The exception is not rethrown; it is assigned to ex and the method returns
                // normally, so a failed delete is silent to the caller.
                this.ex = ex1;
            }
            finally
            { }
        }

        /// <summary>
        /// Lists employees on roll on Dt (joined on or before it, leaving on or after it) with
        /// checker 'Y', and configures the caller's data source to run that query. Example: do_join
        /// 1 Mar 2020, do_left 30 Jun 2021 and Dt 10 Jan 2021 qualify; a Dt of 1 Jul 2021 drops the
        /// employee.
        /// </summary>
        public void MusterEmployees(string mCond, ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();

                sb.Remove(0, sb.Length);
                sb.Append(" SELECT emp_code,emp_name,emp_t_code, do_join FROM empinfo");
                sb.Append(" where  empinfo.checker='Y' and do_left >= ? and do_join <= ? ");
                // mCond is appended after the fixed conditions, so it must start with its own And
                // and add no ? markers, since only two parameters are supplied.
                sb.Append(mCond);

                // Both parameters carry the same Dt, once for the do_left test and once for the
                // do_join test, in the order the markers appear.
                Parameter mP1 = new Parameter("@doleft", TypeCode.DateTime, Dt.ToString());
                Parameter mP2 = new Parameter("@dojoin", TypeCode.DateTime, Dt.ToString());
                // Old parameters are cleared first because the data source is passed by ref and
                // may still hold a previous query's parameters.
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add(mP1);
                mSqlDatasource1.SelectParameters.Add(mP2);
                mSqlDatasource1.SelectCommand = sb.ToString();
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                // This overload has no mProvider parameter, so the connection string comes from
                // the instance member of that name.
                mSqlDatasource1.ConnectionString = mProvider;

                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
            }
        }

        /// <summary>
        /// Lists distinct employees on roll on Dt whose workflow approver is mApr_Emp_Code under a
        /// rule of mWorkModule_ID, excluding approval level 1. DISTINCT collapses duplicates when
        /// one employee matches through several levels or rules.
        /// </summary>
        public void AttenMusterEmployees(string mCond, int mWorkModule_ID, int mApr_Emp_Code, ref SqlDataSource mSqlDatasource1, string mProvider)
        {
            try
            {
                sb = new StringBuilder();

                sb.Remove(0, sb.Length);
                switch (BraneBex.GDatabaseType)
                {
                    // Access needs the first join wrapped in parentheses before a second INNER
                    // JOIN can follow, so this branch differs from the SQL Server and MySQL text
                    // only in that bracketing.
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" SELECT distinct empinfo.emp_code, emp_name, emp_t_code, do_join ");
                        sb.Append(" FROM (empinfo INNER JOIN WorkFlow_EmpInfo ");
                        sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code) INNER JOIN WorkFlow_Rule");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ? And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(mCond);
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT distinct empinfo.emp_code, emp_name, emp_t_code, do_join ");
                        sb.Append(" FROM empinfo INNER JOIN WorkFlow_EmpInfo ");
                        sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ? And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        sb.Append(mCond);
                        break;
                    // Oracle uses comma joins with the join conditions moved into WHERE; the
                    // filters and marker order are the same as in the other branches.
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT distinct  empinfo.emp_code, emp_name, emp_t_code, do_join ");
                        sb.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule");
                        sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ?  And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                        // For a database type matching none of the cases, sb stays empty and the
                        // select command ends up blank.
                        sb.Append(mCond);
                        break;
                }

                // Parameter order must follow the markers: work module, approver code, then Dt
                // twice for the do_left and do_join tests.
                Parameter mP1 = new Parameter("@mWorkModule_ID", TypeCode.Int32, mWorkModule_ID.ToString());
                Parameter mP2 = new Parameter("@mApr_Emp_Code", TypeCode.Int32, mApr_Emp_Code.ToString());
                Parameter mP3 = new Parameter("@doleft", TypeCode.DateTime, Dt.ToString());
                Parameter mP4 = new Parameter("@dojoin", TypeCode.DateTime, Dt.ToString());

                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add(mP1);
                mSqlDatasource1.SelectParameters.Add(mP2);
                mSqlDatasource1.SelectParameters.Add(mP3);
                mSqlDatasource1.SelectParameters.Add(mP4);
                mSqlDatasource1.SelectCommand = sb.ToString();
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                // The mProvider argument hides the instance member here, so the caller chooses the
                // connection string.
                mSqlDatasource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
            }
        }

        /// <summary>
        /// Sets up the caller's data source to return each distinct date with attendance rows
        /// between mFromDate and mToDate, both ends included, in ascending order.
        /// </summary>
        public void AttenMusterMonthly(DateTime mFromDate, DateTime mToDate, ref SqlDataSource mSqlDatasource1, string mProvider)
        {
            try
            {
                sb = new StringBuilder();

                sb.Remove(0, sb.Length);
                sb.Append(" SELECT Distinct Dt FROM DailyAtten Where dt>=? And dt<=? order by  Dt");

                Parameter mP1 = new Parameter("@mFromDate", TypeCode.DateTime, mFromDate.ToString());
                Parameter mP2 = new Parameter("@mToDate", TypeCode.DateTime, mToDate.ToString());

                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add(mP1);
                mSqlDatasource1.SelectParameters.Add(mP2);
                mSqlDatasource1.SelectCommand = sb.ToString();
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                mSqlDatasource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
            }
        }

        /// <summary>
        /// Returns every AttenTypeMaster row with an added mCount column that totals the employee's
        /// DailyAtten portion values per attendance type over the date range. Both the UdaType1 and
        /// UdaType2 columns count toward the type. Example: type P totalling 10.5 in UdaType1 and
        /// 9.5 in UdaType2 gives mCount 20 for P.
        /// </summary>
        public DataSet AttenMusterMonthlySummury(int mEmpCode, DateTime mFromDate, DateTime mToDate)
        {
            DataSet dSet = new DataSet();
            DataSet mLabelSet = new DataSet();
            int i = 0;
            int j = 0;
            DataView dvDeptWiseCount = new DataView();

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                // The first branch sums portion per UdaType1; rows marked '---' are left out of
                // both branches.
                sb.Append(" Select sum(DAilyAtten.portion) as mTotal, emp_code, UdaType1  from DAilyAtten ");
                sb.Append(" Where emp_code=? and  dt>=? and dt<=? and UdaType1 <> '---' ");
                sb.Append(" group by UdaType1, emp_code ");
                // UNION ALL keeps both branch totals even when they are equal, and the result
                // takes its column names from the first branch, so UdaType2 totals also appear
                // under UdaType1.
                sb.Append(" union all ");
                sb.Append(" Select sum(DAilyAtten.portion) as mTotal, emp_code, UdaType2 from DAilyAtten ");
                sb.Append(" Where emp_code=? and dt>=? and dt<=? and UdaType2 <> '---' ");
                sb.Append(" group by UdaType2, emp_code ");

                // Six parameters are needed because each half of the union has its own three
                // markers: employee, from date, to date, repeated in the same order.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@mEmpCode1", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate1", OleDbType.DBDate);

                mCmd1.Parameters["@mEmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = mFromDate;
                mCmd1.Parameters["@ToDate"].Value = mToDate;
                mCmd1.Parameters["@mEmpCode1"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate1"].Value = mFromDate;
                mCmd1.Parameters["@ToDate1"].Value = mToDate;

                mCmd1.CommandText = sb.ToString();

                dSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (dSet != null)
                {
                    // The view over the union result is filtered once per attendance type in the
                    // loop below.
                    dvDeptWiseCount.Table = dSet.Tables[0];

                    sb.Remove(0, sb.Length);
                    sb.Append(" Select UserAttenType, TypeDesc, ColourValue ");
                    sb.Append("  from AttenTypeMaster order by UserAttenType ");

                    mCmd1.CommandText = sb.ToString();
                    // The master lookup has no markers, so the parameter list is emptied before
                    // reuse.
                    mCmd1.Parameters.Clear();

                    mLabelSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    if (mLabelSet != null)
                    {
                        // Adding the column with a default fills the existing rows with it, so
                        // every type's count starts at zero before any totals are added.
                        DataColumn mCol = new DataColumn("mCount", System.Type.GetType("System.Double"));
                        mCol.DefaultValue = "0.00";
                        mLabelSet.Tables[0].Columns.Add(mCol);

                        // Types present in DailyAtten but absent from AttenTypeMaster never appear
                        // in the result, and master types with no matching rows keep 0.
                        for (i = 0; i <= mLabelSet.Tables[0].Rows.Count - 1; i++)
                        {
                            // Matches on UdaType1 only, which holds both UdaType1 and UdaType2
                            // totals after the union; the loop below adds the up to two matching
                            // totals together.
                            dvDeptWiseCount.RowFilter = "UdaType1='" + mLabelSet.Tables[0].Rows[i]["UserAttenType"].ToString() + "'";
                            dvDeptWiseCount.RowStateFilter = DataViewRowState.CurrentRows;

                            for (j = 0; j <= dvDeptWiseCount.Count - 1; j++)
                            {
                                mLabelSet.Tables[0].Rows[i]["mCount"] = Convert.ToDouble(mLabelSet.Tables[0].Rows[i]["mCount"]) + Convert.ToDouble(dvDeptWiseCount[j]["mTotal"]);
                            }
                        }
                    }
                }
                // When the first query returns null, the empty DataSet created at the start is
                // returned instead.
                return mLabelSet;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                // On failure the label set is returned as far as it was filled, not null, unlike
                // the other DataSet methods here.
                return mLabelSet;
            }
        }

        /// <summary>
        /// Returns every DailyAtten row dated on this instance's Dt; null signals a caught failure.
        /// </summary>
        public DataSet Fill_DailyAtten()
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" Select * from DailyAtten where dt=? order by dt ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = Dt;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }

        /// <summary>
        /// Returns one employee's DailyAtten rows from mFrom to mTo, both ends included, oldest
        /// first.
        /// </summary>
        public DataSet Fill_DailyAtten(DateTime mFrom, DateTime mTo, int mEmpCode)
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" Select * from DailyAtten where dt>=? and dt<=? And emp_code= ? order by dt asc");

                mCmd1.Parameters.Clear();
                // Added as from date, to date, then employee code, matching the markers left to
                // right.
                mCmd1.Parameters.Add("@mFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@mTo", OleDbType.Date);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@mFrom"].Value = mFrom;
                mCmd1.Parameters["@mTo"].Value = mTo;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }

        /// <summary>
        /// Returns per-employee attendance for mDate with designation, in and out times and both
        /// attendance types, optionally limited to one shift and narrowed by mFilter. The union
        /// joins DailyAtten to shifts two ways, through its own ShiftId and through the ShiftTrans
        /// row for the same employee and date; UNION drops rows found by both.
        /// </summary>
        public DataSet Fill_DailyAtten(DateTime mDate, int mShiftId, string mFilter)
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, DesigMaster.DesigName, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.UDAType2, empinfo.dept ");
                sb.Append(" FROM Shifts INNER JOIN DailyAtten  ");
                sb.Append(" ON Shifts.ShiftId = DailyAtten.ShiftId RIGHT OUTER JOIN empinfo INNER JOIN DesigMaster ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId  ");
                sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code ");
                // The 1=1 lets every optional condition appended below start with And.
                sb.Append(" Where 1=1 and dt=? ");

                mCmd1.Parameters.Add("@mFrom", OleDbType.Date);
                mCmd1.Parameters["@mFrom"].Value = mDate;

                // A shift id of 0 means all shifts, and no marker or parameter is added.
                if (mShiftId != 0)
                {
                    sb.Append(" And DailyAtten.ShiftId=? ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                }
                // Called with both the command and sb, after the shift condition and before
                // mFilter, so whatever it adds lands in the first branch.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                // mFilter is appended to both branches, so it must refer only to columns reachable
                // in each, and it adds no parameters.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                sb.Append(" Union ");

                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, DesigMaster.DesigName, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.UDAType2, empinfo.dept ");
                sb.Append(" FROM ShiftTrans INNER JOIN DailyAtten  ");
                sb.Append(" ON ShiftTrans.emp_code = DailyAtten.emp_code And ShiftTrans.dt = DailyAtten.dt RIGHT OUTER JOIN empinfo INNER JOIN DesigMaster ");
                sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId  ");
                sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code ");
                // The second branch needs its own copy of the date and optional shift parameters
                // because its markers follow all those of the first branch.
                sb.Append(" Where 1=1 and ShiftTrans.dt=? ");

                mCmd1.Parameters.Add("@mFrom1", OleDbType.Date);
                mCmd1.Parameters["@mFrom1"].Value = mDate;

                if (mShiftId != 0)
                {
                    sb.Append(" And ShiftTrans.ShiftId=? ");
                    mCmd1.Parameters.Add("@ShiftId1", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId1"].Value = mShiftId;
                }

                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // In this branch it runs after mFilter, the reverse of the first branch.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }

        /// <summary>
        /// Returns each employee's weekly off value; mCond is appended after 1=1, so it must begin
        /// with And, and an empty mCond returns every employee.
        /// </summary>
        public DataSet Fill_WeeklyOff(string mCond)
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" Select EmpInfo.emp_code,EmpInfo.WklyOff from EmpInfo Where 1=1 ");
                sb.Append(mCond);

                mCmd1.CommandText = sb.ToString();

                // No parameters are added here, so mCond must carry any values as literal text.
                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }

        /// <summary>
        /// Returns a row per employee whose calendar has a holiday on mDate, by joining empinfo to
        /// Holidays through EmpCalendar; mCond narrows the employees and must start with AND.
        /// </summary>
        public DataSet Fill_Holidays(string mCond, DateTime mDate)
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT Holidays.Dt,empinfo.emp_code FROM empinfo,Holidays ");
                sb.Append(" WHERE empinfo.EmpCalendar = Holidays.EmpCalendar AND Holidays.Dt = ? ");
                sb.Append(mCond);
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters["@dt"].Value = mDate;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }
        
        /// <summary>
        /// Returns holidays from mFromDate to mToDate, inclusive, for each employee whose calendar
        /// has them, with remarks and image, sorted by date. An empCode of 0 means all employees;
        /// any other value adds a third marker and parameter.
        /// </summary>
        public DataSet Fill_Holidays(string mCond, DateTime mFromDate, DateTime mToDate, int empCode = 0)
        {
            DataSet mDset = new DataSet();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append("SELECT Holidays.Dt, empinfo.emp_code, Holidays.Remarks, HolidayImage FROM empinfo, Holidays ");
                sb.Append(" WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                sb.Append(" AND Holidays.Dt >= ? AND Holidays.Dt <= ? ");
                // The employee marker is appended after the two date markers, and its parameter is
                // added after the date parameters below, keeping both in the same order. Example:
                // empCode 42 gives markers from, to, 42.
                if (empCode != 0)
                    sb.Append(" AND empinfo.emp_code = ? ");
                sb.Append(mCond);
                // ORDER BY 1 sorts by the first selected column, Holidays.Dt.
                sb.Append(" ORDER BY 1 ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mFromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@mToDate", OleDbType.DBDate);
                mCmd1.Parameters["@mFromDate"].Value = mFromDate;
                mCmd1.Parameters["@mToDate"].Value = mToDate;
                if (empCode != 0)
                {
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = empCode;
                }

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }
        }

        /// <summary>
        /// Returns the emp_code of each Atten row whose payroll period in the month table covers
        /// mDate, matched on month and year and sorted by employee code.
        /// </summary>
        public DataSet Fill_Atten(DateTime mDate)
        {
            DataSet mDset = new DataSet();

            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                switch (BraneBex.GDatabaseType)
                {
                    // Access, SQL Server and MySQL share the bracketed [month] name; Oracle gets
                    // the same query with the plain name.
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Atten.emp_code from Atten, [month] ");
                        sb.Append(" where (atten.mnth = [Month].mnth) and (atten.year = [Month].year) ");
                        // Both markers get mDate, so a period qualifies when it starts on or
                        // before the date and ends on or after it. Example: a 1 to 31 Jan period
                        // matches 15 Jan but not 1 Feb.
                        sb.Append(" and DTFrom <= ? and DTto >= ? ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Atten.emp_code from Atten, month ");
                        sb.Append(" where (atten.mnth = Month.mnth) and (atten.year = Month.year) ");
                        sb.Append(" and DTFrom <= ? and DTto >= ? ");
                        break;
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DTFrom", OleDbType.DBDate);
                mCmd1.Parameters.Add("@DTto", OleDbType.DBDate);
                // Appended before the parameters are filled, which is harmless since ORDER BY adds
                // no marker.
                sb.Append(" order by 1 ");
                mCmd1.Parameters["@DTFrom"].Value = mDate;
                mCmd1.Parameters["@DTto"].Value = mDate;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }

        }

        /// <summary>
        /// Returns Atten employee codes whose payroll period holds the whole range, starting on or
        /// before mFromDate and ending on or after mToDate. Example: a 1 to 31 Jan period matches 5
        /// to 20 Jan, but 25 Jan to 5 Feb matches no single period.
        /// </summary>
        public DataSet Fill_Atten(DateTime mFromDate, DateTime mToDate)
        {
            DataSet mDset = new DataSet();

            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Atten.emp_code from Atten, [month] ");
                        sb.Append(" where (atten.mnth = [Month].mnth) and (atten.year = [Month].year) ");
                        sb.Append(" and DTFrom <= ? and DTto >= ? ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Atten.emp_code from Atten, month ");
                        sb.Append(" where (atten.mnth = Month.mnth) and (atten.year = Month.year) ");
                        sb.Append(" and DTFrom <= ? and DTto >= ? ");
                        break;
                }
                sb.Append(" order by Atten.emp_code ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DTFrom", OleDbType.DBDate);
                mCmd1.Parameters.Add("@DTto", OleDbType.DBDate);
                mCmd1.Parameters["@DTFrom"].Value = mFromDate;
                mCmd1.Parameters["@DTto"].Value = mToDate;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }

        }

        /// <summary>
        /// Returns the employee's shift assignment in force on mDate: the ShiftTrans row with the
        /// latest date on or before mDate. Shifts is joined twice, once for the regular shift
        /// (N-prefixed columns) and once as SatShifts for the Saturday shift (S-prefixed). Example:
        /// assignments dated 1 Jan and 15 Mar give the 1 Jan row for 10 Mar.
        /// </summary>
        public DataSet GetShiftDetails(int mEmpCode,DateTime mDate)
        {
            DataSet mDset = new DataSet();
            // sb is created before the try here, unlike the other methods, but the switch below
            // clears it again.
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT ShiftTrans.ShiftId as NShiftId, Shifts.InTime as NInTime,");
                        sb.Append(" Shifts.OutTime as NOutTime,Shifts.TotalHrs as NTotalHrs,  ");
                        sb.Append(" Shifts.HalfHrs as NHalfHrs, Shifts.nightshift as Nnightshift, ");
                        sb.Append(" ShiftTrans.SaturdayShiftId as SShiftId ,SatShifts.InTime as SInTime,");
                        sb.Append(" SatShifts.OutTime as SOutTime, SatShifts.TotalHrs as STotalHrs,");
                        sb.Append(" SatShifts.HalfHrs as SHalfHrs, SatShifts.nightshift as Snightshift, Shifts.IsWeeklyOff as NIsWeeklyOff, SatShifts.IsWeeklyOff as SIsWeeklyOff ");
                        sb.Append(" ,ShiftTrans.AltShiftDays ");
                        sb.Append(" FROM Shifts,Shifts AS SatShifts, ShiftTrans ");
                        sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                        sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                        // The subquery picks the latest assignment date for this employee; the
                        // outer employee filter stops other employees who share that date from
                        // appearing.
                        sb.Append(" AND ShiftTrans.Dt=(select max(dt) from shifttrans ");
                        sb.Append(" WHERE dt<=?  AND emp_code=?) AND ShiftTrans.emp_code=? ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT ShiftTrans.ShiftId as NShiftId, Shifts.InTime as NInTime,");
                        sb.Append(" Shifts.OutTime as NOutTime,Shifts.TotalHrs as NTotalHrs,  ");
                        sb.Append(" Shifts.HalfHrs as NHalfHrs, Shifts.nightshift as Nnightshift, ");
                        sb.Append(" ShiftTrans.SaturdayShiftId as SShiftId ,SatShifts.InTime as SInTime,");
                        sb.Append(" SatShifts.OutTime as SOutTime, SatShifts.TotalHrs as STotalHrs,");
                        sb.Append(" SatShifts.HalfHrs as SHalfHrs, SatShifts.nightshift as Snightshift,Shifts.IsWeeklyOff as NIsWeeklyOff, SatShifts.IsWeeklyOff as SIsWeeklyOff ");
                        sb.Append(" ,ShiftTrans.AltShiftDays ");
                        // Oracle does not accept AS before a table alias, so this branch writes
                        // Shifts SatShifts while the other branch uses Shifts AS SatShifts.
                        sb.Append(" FROM Shifts, Shifts SatShifts, ShiftTrans ");
                        sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                        sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                        sb.Append(" AND ShiftTrans.Dt=(select max(dt) from shifttrans ");
                        sb.Append(" WHERE dt<=?  AND emp_code=?) AND ShiftTrans.emp_code=? ");
                        break;
                }

                mCmd1.Parameters.Clear();
                // Three parameters follow the markers: the date and employee code inside the
                // subquery, then the employee code again for the outer filter.
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@mEmpCode1", OleDbType.Integer);
                mCmd1.Parameters.Add("@mEmpCode2", OleDbType.Integer);
                mCmd1.Parameters["@dt"].Value = mDate;
                mCmd1.Parameters["@mEmpCode1"].Value = mEmpCode;
                mCmd1.Parameters["@mEmpCode2"].Value = mEmpCode;

                mCmd1.CommandText = sb.ToString();

                mDset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDset;
            }
            catch (Exception ex1)
            {
                this.ex = ex1;
                return null;
            }

        }

        /// <summary>
        /// Reads the payroll period for the given month and year from the Month table into the ref
        /// dates. mFromDt always gets DTFrom; mToDt gets DTto, or ProcessDT when
        /// IscallFromMonthlySummary is true. If no row matches, both ref arguments keep their
        /// incoming values.
        /// </summary>
        public void GetProcessMonthDate(int mMonth, int mYear, ref DateTime mFromDt, ref DateTime mToDt, bool IscallFromMonthlySummary = false)
        {
            System.Data.Common.DbDataReader mDReader = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT ProcessDT,DTFrom,DTto from Month where year=? and mnth=? ");

                mCmd1.Parameters.Clear();
                // Year is added before month to follow the order of the markers in the WHERE
                // clause.
                mCmd1.Parameters.Add("@year", OleDbType.Integer);
                mCmd1.Parameters.Add("@mnth", OleDbType.Integer);
                mCmd1.Parameters["@year"].Value = mYear;
                mCmd1.Parameters["@mnth"].Value = mMonth;
                mCmd1.CommandText = sb.ToString();

                mDReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDReader.HasRows)
                {
                    // Only the first row is read; any further matching rows are ignored.
                    mDReader.Read();
                    mFromDt = Convert.ToDateTime(mDReader["DTFrom"]);

                    if (!IscallFromMonthlySummary)
                        mToDt = Convert.ToDateTime(mDReader["DTto"]);
                    else
                        mToDt = Convert.ToDateTime(mDReader["ProcessDT"]);
                }
                // Closed here on success; the finally block closes it only when an exception
                // skipped this call.
                mDReader.Close();
            }
            catch (Exception EX)
            {
                ex = EX;
            }
            finally
            {
                // The reader is null when ExecReader threw, and already closed on the normal path,
                // hence both checks.
                if (mDReader != null)
                {
                    if (!mDReader.IsClosed)
                    {
                        mDReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the payroll period in the Month table that contains mLvfromDate and writes its
        /// DTFrom and DTto to the ref arguments, which stay unchanged when no period covers the
        /// date.
        /// </summary>
        public void GetProcessMonthDateForLeave(DateTime mLvfromDate, ref DateTime mFromDt, ref DateTime mToDt)
        {
            System.Data.Common.DbDataReader mDReader = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT ProcessDT,DTFrom,DTto FROM Month WHERE dtFrom <=? AND dtTo >=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);
                // The same date fills both markers, so the period must start on or before it and
                // end on or after it.
                mCmd1.Parameters["@dtFrom"].Value = mLvfromDate;
                mCmd1.Parameters["@dtTo"].Value = mLvfromDate;
                mCmd1.CommandText = sb.ToString();

                mDReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDReader.HasRows)
                {
                    // The query has no ORDER BY, so if periods overlap the row read here is
                    // whichever the database returns first.
                    mDReader.Read();
                    mFromDt = Convert.ToDateTime(mDReader["DTFrom"]);
                    mToDt = Convert.ToDateTime(mDReader["DTto"]);
                }
                mDReader.Close();
            }
            catch (Exception EX)
            {
                ex = EX;
            }
            finally
            {

                // Closes the reader only when an exception left it open.
                if (mDReader != null)
                {
                    if (!mDReader.IsClosed)
                    {
                        mDReader.Close();
                    }
                }
            }
        }

        #endregion
    }
}
