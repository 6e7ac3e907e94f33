/*
 * Builds and runs attendance queries over daily attendance rows, and looks up late-mark values for
 * a shift. DailyAttendenceReport assembles one SQL string in the shared sb field together with a
 * matching OleDb parameter list, then passes both to objDB. Its overload instead configures a
 * caller-supplied SqlDataSource and runs nothing itself. The late-mark methods reuse one command
 * for up to two lookups against the LateMark table, first for late arrival and then for early
 * departure. Every ? placeholder is positional, so parameters must be added in exactly the order
 * their placeholders appear in the text.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PelriZa;
using WebConnection;
using System.Data.Sql;
using System.Data.SqlClient;
using TorriTix;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns the attendance rows that match every supplied filter, or null after storing the
        /// exception in GlobalFunctions.gException. An empty string or a zero number switches its
        /// filter off. pHRView selects rows for all employees. Otherwise rows are limited to
        /// employees linked through WorkFlow_EmpInfo and WorkFlow_Rule with WorkModule_ID 4, and
        /// further to one approver when mApproverEmpCode is non-zero. IsCallForArchive reads the
        /// same columns from DailyAttenArchiveList instead of DailyAtten.
        /// </summary>
        public DataSet DailyAttendenceReport(int mApproverEmpCode, string mFromDate, string mToDate, string mFromInTime, string mToInTime, string mFromOutTime, string mToOutTime, bool OnlyLatemared, float mtotHrsFrom, float mtotHrsTo, string mDpType, string mFilterCond, int mEmpCode, bool pHRView, string mOrderby = "", string strEmpStatus = "", bool IsCallForArchive = false)
        {
            DataSet dsDailyAttendence = new DataSet();
            OleDbCommand mCmd1 = null;
            BraneBex.GetCommand(ref mCmd1);
            // Separator used to split "hh:mm" filter texts into an hour part and a minute part.
            string[] Colon = { ":" };
            sb = new StringBuilder();

            // mTableName is spliced into every column reference below, so both tables must expose
            // the same column names.
            string mTableName = "DailyAtten";
            if (IsCallForArchive)
            {
                mTableName = "DailyAttenArchiveList";
            }

            try
            {
                // Cleared first because the command comes from BraneBex.GetCommand, and each
                // placeholder added below is matched to its parameter by position only.
                mCmd1.Parameters.Clear();
                // DISTINCT collapses duplicate rows that the workflow joins in the approver branch
                // can produce when an employee has several matching workflow rows.
                sb.Append(" SELECT distinct " + mTableName + ".emp_code, Empinfo.emp_t_code, Empinfo.emp_name, " + mTableName + ".Dt,");
                sb.Append(" Shifts.shiftcode, ");
                sb.Append(" " + mTableName + ".InTime, " + mTableName + ".OutTime, " + mTableName + ".ShiftInTime, " + mTableName + ".ShiftOutTime, ");
                sb.Append(" " + mTableName + ".UDAType1, " + mTableName + ".Portion, " + mTableName + ".UDAType2, " + mTableName + ".LateMark, " + mTableName + ".DAType1," + mTableName + ".DAType2,");
                sb.Append(" " + mTableName + ".TotHrs, " + mTableName + ".LateHrs, " + mTableName + ".OtHrs ");

                if (pHRView == true) // HR VIEW
                {
                    // The inner join to Empinfo drops attendance rows that have no employee
                    // record. The left join to Shifts keeps rows whose ShiftId has no shift, and
                    // shiftcode is then null.
                    sb.Append(" FROM " + mTableName);
                    sb.Append(" Inner Join Empinfo On  " + mTableName + ".emp_code = Empinfo.emp_code");
                    sb.Append(" Left Join Shifts On Shifts.ShiftId = " + mTableName + ".ShiftId ");
                    // WHERE 1=1 lets every later filter begin with AND, whichever branch built the
                    // FROM clause.
                    sb.Append(" WHERE 1=1 ");
                }
                else
                {
                    // Comma joins with their conditions in WHERE. Shifts is effectively an inner
                    // join here, so rows without a matching shift are dropped, unlike in the HR
                    // view.
                    sb.Append(" FROM WorkFlow_EmpInfo,WorkFlow_Rule," + mTableName + ",Empinfo ");
                    sb.Append(" ,Shifts ");
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = " + mTableName + ".emp_code ");
                    sb.Append(" AND " + mTableName + ".emp_code = Empinfo.emp_code ");
                    sb.Append(" AND Shifts.ShiftId = " + mTableName + ".ShiftId ");
                    // This is always the first placeholder in the approver branch, so its
                    // parameter must be the first one added.
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = 4;
                    // Zero means any approver, and rows for every approver of module 4 are kept.
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;
                    }
                }
                if (mEmpCode != 0)
                {
                    sb.Append(" And " + mTableName + ".emp_code=? ");
                    mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                    mCmd1.Parameters["@Empcode"].Value = mEmpCode;
                }
                // Both bounds are required; with only one, no date filter applies.
                // Convert.ToDateTime throws on unparsable text, which reaches the outer catch, so
                // the whole method returns null.
                if (mFromDate != "" && mToDate != "")
                {
                    sb.Append(" And " + mTableName + ".dt>=? and " + mTableName + ".dt<=? ");
                    mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
                }
                if (mFromInTime != "" && mToInTime != "")
                {
                    string[] mFrdate = mFromInTime.Split(Colon, StringSplitOptions.RemoveEmptyEntries);
                    string[] mtodate = mToInTime.Split(Colon, StringSplitOptions.RemoveEmptyEntries);
                    // If a text has no minute part or is not numeric, the index or int.Parse
                    // throws before any SQL or parameter is added. This catch then drops only the
                    // in-time filter, so SQL and parameters stay in step.
                    try
                    {
                        // Constructing these values makes an impossible hour or minute, such as
                        // 25:00, throw here before anything is appended.
                        DateTime dt_trIn_fr = new DateTime(1900, 1, 1, int.Parse(mFrdate[0]), int.Parse(mFrdate[1]), 0);
                        DateTime dt_trIn_to = new DateTime(1900, 1, 1, int.Parse(mtodate[0]), int.Parse(mtodate[1]), 0);

                        // Joins the hour and minute texts, so "09:05" gives "0905", which Val
                        // turns into 905 for the hhmm comparison of case 2.
                        string trIntStr = Convert.ToString(mFrdate[0] + mFrdate[1]);
                        string trOtToStr = Convert.ToString(mtodate[0] + mtodate[1]);

                        // Each branch turns InTime into a comparable integer. For any other
                        // GDatabaseType no SQL is added here and the next switch adds no
                        // parameters, so the two stay in step.
                        switch (BraneBex.GDatabaseType)
                        {
                            // Builds an hhmm integer from the column. For hour 9 and minute 5,
                            // concat gives "9" + "05" = "905" = 905, which matches the parameter
                            // built from "09:05". The minute is zero-padded so that 9:05 does not
                            // collapse to 95.
                            case 2:
                                sb.Append(" AND (Convert(INT,concat (datepart(hh," + mTableName + ".InTime) , Right(concat('0',datepart(MI," + mTableName + ".InTime)), 2))) >= ? ");
                                sb.Append(" AND Convert(INT,concat(datepart(hh," + mTableName + ".InTime) , Right(concat('0',datepart(MI," + mTableName + ".InTime)), 2))) <= ? ");
                                sb.Append(" ) ");
                                break;
                            // Compares minutes since midnight. For 09:05 this gives 9*60+5 = 545,
                            // with hour and minute bound as separate parameters, four in all.
                            case 3:
                                sb.Append(" AND ( CAST(to_char(" + mTableName + ".InTime,'hh24') AS INTEGER) * 60 + CAST(to_char(" + mTableName + ".InTime,'mi') AS INTEGER) >= (? * 60 + ?)) ");
                                sb.Append(" AND ( CAST(to_char(" + mTableName + ".InTime,'hh24') AS INTEGER) * 60 + CAST(to_char(" + mTableName + ".InTime,'mi') AS INTEGER) <= (? * 60 + ?)) ");
                                break;
                            case 4:
                                sb.Append(" AND ( HOUR(" + mTableName + ".InTime) * 60 + MINUTE(" + mTableName + ".InTime) >= (? * 60 + ?)) ");
                                sb.Append(" AND ( HOUR(" + mTableName + ".InTime) * 60 + MINUTE(" + mTableName + ".InTime) <= (? * 60 + ?)) ");
                                break;
                        }

                        // Parameters follow the placeholder order: from then to for case 2;
                        // from-hour, from-minute, to-hour, to-minute for cases 3 and 4.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                mCmd1.Parameters.Add("@NewInTimefr", OleDbType.Integer);
                                mCmd1.Parameters.Add("@NewInTimeto", OleDbType.Integer);
                                mCmd1.Parameters["@NewInTimefr"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(trIntStr));
                                mCmd1.Parameters["@NewInTimeto"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(trOtToStr));
                                break;
                            case 3:
                            case 4:
                                mCmd1.Parameters.Add("@InTimehh", OleDbType.Integer);
                                mCmd1.Parameters.Add("@InTimemm", OleDbType.Integer);
                                mCmd1.Parameters.Add("@InTimehh1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@InTimemm1", OleDbType.Integer);
                                // Val reads the leading digits, so "05" binds as 5.
                                mCmd1.Parameters["@InTimehh"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mFrdate[0] ?? ""));
                                mCmd1.Parameters["@InTimemm"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mFrdate[1] ?? ""));
                                mCmd1.Parameters["@InTimehh1"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mtodate[0] ?? ""));
                                mCmd1.Parameters["@InTimemm1"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mtodate[1] ?? ""));
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        
                    }
                }
                // Same scheme as the in-time window, applied to OutTime. The split sits inside the
                // try here, so a malformed text skips only this filter.
                if (mFromOutTime != "" && mToOutTime != "")
                {
                    try
                    {
                        string[] mFrdate = mFromOutTime.Split(Colon, StringSplitOptions.RemoveEmptyEntries);
                        string[] mtodate = mToOutTime.Split(Colon, StringSplitOptions.RemoveEmptyEntries);

                        DateTime dt_trOut_fr = new DateTime(1900, 1, 1, int.Parse(mFrdate[0]), int.Parse(mFrdate[1]), 0);
                        DateTime dt_trOut_to = new DateTime(1900, 1, 1, int.Parse(mtodate[0]), int.Parse(mtodate[1]), 0);

                        string trIntStr = Convert.ToString(mFrdate[0] + mFrdate[1]);
                        string trOtToStr = Convert.ToString(mtodate[0] + mtodate[1]);

                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                sb.Append(" AND (Convert(INT,concat (datepart(hh," + mTableName + ".OutTime) , Right(concat('0',datepart(MI," + mTableName + ".OutTime)), 2))) >= ? ");
                                sb.Append(" AND Convert(INT,concat(datepart(hh," + mTableName + ".OutTime) , Right(concat('0',datepart(MI," + mTableName + ".OutTime)), 2))) <= ? ");
                                sb.Append(" ) ");
                                break;
                            case 3:
                                sb.Append(" AND ( CAST(to_char(" + mTableName + ".OutTime,'hh24') AS INTEGER) * 60 + CAST(to_char(" + mTableName + ".OutTime,'mi') AS INTEGER) >= (? * 60 + ?)) ");
                                sb.Append(" AND ( CAST(to_char(" + mTableName + ".OutTime,'hh24') AS INTEGER) * 60 + CAST(to_char(" + mTableName + ".OutTime,'mi') AS INTEGER) <= (? * 60 + ?)) ");
                                break;
                            case 4:
                                sb.Append(" AND ( HOUR(" + mTableName + ".OutTime) * 60 + MINUTE(" + mTableName + ".OutTime) >= (? * 60 + ?)) ");
                                sb.Append(" AND ( HOUR(" + mTableName + ".OutTime) * 60 + MINUTE(" + mTableName + ".OutTime) <= (? * 60 + ?)) ");
                                break;
                        }

                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                mCmd1.Parameters.Add("@NewOutTimeFr", OleDbType.Integer);
                                mCmd1.Parameters.Add("@NewOutTimeTo", OleDbType.Integer);
                                mCmd1.Parameters["@NewOutTimeFr"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(trIntStr));
                                mCmd1.Parameters["@NewOutTimeTo"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(trOtToStr));
                                break;
                            case 3:
                            case 4:
                                mCmd1.Parameters.Add("@OutTimehh", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OutTimemm", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OutTimehh1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OutTimemm1", OleDbType.Integer);
                                mCmd1.Parameters["@OutTimehh"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mFrdate[0] ?? ""));
                                mCmd1.Parameters["@OutTimemm"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mFrdate[1] ?? ""));
                                mCmd1.Parameters["@OutTimehh1"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mtodate[0] ?? ""));
                                mCmd1.Parameters["@OutTimemm1"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mtodate[1] ?? ""));
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        
                    }
                }
                // Both bounds must be non-zero, so a range that starts at 0 hours is not applied
                // at all.
                if (mtotHrsFrom != 0 && mtotHrsTo != 0)
                {
                    sb.Append(" And " + mTableName + ".TotHrs>=? and " + mTableName + ".TotHrs<=? ");
                    mCmd1.Parameters.Add("@FromTotHrs", OleDbType.Single);
                    mCmd1.Parameters.Add("@ToTotHrs", OleDbType.Single);
                    mCmd1.Parameters["@FromTotHrs"].Value = mtotHrsFrom;
                    mCmd1.Parameters["@ToTotHrs"].Value = mtotHrsTo;
                }
                // Adds no parameter, so placeholder positions are unaffected.
                if (OnlyLatemared == true)
                {
                    sb.Append(" And " + mTableName + ".LateMark > 0 ");
                }
                // Matches the code against either half of the day, so the same value is bound
                // twice, once for each placeholder.
                if (mDpType != "")
                {
                    sb.Append(" And (" + mTableName + ".UDAType1=? or " + mTableName + ".UDAType2=?) ");
                    mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                    mCmd1.Parameters["@UDAType1"].Value = mDpType;
                    mCmd1.Parameters["@UDAType2"].Value = mDpType;
                }

                // Appended as plain text after all placeholders so far, with no parameters of its
                // own. It must therefore start with its own AND.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // Receives the builder and the command by ref after all local filters, so any
                // placeholder it appends comes after those above.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                // With mOrderby "emp_code" the clause becomes "ORDER BY emp_code asc, Dt
                // asc,InTime desc". Without mOrderby, rows sort by date and then by latest InTime
                // first.
                sb.Append(" ORDER BY ");
                if (mOrderby != "")
                {
                    sb.Append(mOrderby);
                    sb.Append(" asc,");
                }
                sb.Append(" Dt asc,InTime desc ");

                mCmd1.CommandText = sb.ToString();
                dsDailyAttendence = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsDailyAttendence;
            }
            catch (Exception ex)
            {
                // Callers detect failure only by the null return and read the cause from
                // GlobalFunctions.gException.
                GlobalFunctions.gException = ex;
                dsDailyAttendence = null;
                return null;
            }
        }


        /// <summary>
        /// Points a caller's SqlDataSource at one employee's daily rows between two dates, sorted
        /// by date, instead of running the query here. The mDay column comes back as an empty
        /// string. Only GDatabaseType 1 to 4 produce SQL; any other value leaves SelectCommand
        /// empty.
        /// </summary>
        public void DailyAttendenceReport(int mEmpCode, string mFromDate, string mToDate, ref SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();
            switch (BraneBex.GDatabaseType)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    sb.Append(" SELECT Dt, '' AS mDay, InTime, OutTime, ShiftInTime, ShiftOutTime, ");
                    sb.Append(" UDAType1, DailyAtten.Portion, UDAType2, LateMark,TotHrs, DailyAtten.EffectiveHrs, DailyAtten.OtHrs ");
                    sb.Append(" FROM  DailyAtten ");
                    sb.Append(" Where DailyAtten.emp_code=? And DailyAtten.dt>=? and DailyAtten.dt<=? ");
                    sb.Append(" ORDER BY Dt ASC ");
                    break;
            }



            // Added in the order employee, from date, to date to match the three placeholders. The
            // dates stay as text typed as DateTime, for the data source to convert when it
            // selects.
            Parameter mEmpCode1 = new Parameter("@EmpCode", TypeCode.Int32, mEmpCode.ToString());
            Parameter dt1 = new Parameter("@dt1", System.TypeCode.DateTime, mFromDate.ToString());
            Parameter dt2 = new Parameter("@dt2", System.TypeCode.DateTime, mToDate.ToString());

            // Cleared so that repeated calls on the same data source do not leave extra parameters
            // out of position.
            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add(mEmpCode1);
            mSqlDataSource.SelectParameters.Add(dt1);
            mSqlDataSource.SelectParameters.Add(dt2);

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }


        /// <summary>
        /// Looks up LateMark rows for the shift and returns the sum of the late-arrival mark and
        /// the early-departure mark. Each lookup finds rows whose Timefrom..Timeto range contains
        /// the value: mLateHrs is matched against TimeType "C" and mEarlyHrs against "G".
        /// InLateMark and OutLateMark are added to, not replaced, so a caller wanting fresh totals
        /// must reset them first.
        /// </summary>
        public double CalculateLateMark(int shiftid, double mLateHrs, double mEarlyHrs, ref double InLateMark, ref double OutLateMark, string datype = "", double portion = 0)
        {
            OleDbCommand mCmd1 = null;
            System.Data.Common.DbDataReader mDr = null;
            double mLateHrsCalculated = 0;
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Remove(0, sb.Length);
                sb.Append(" select LateMark from LateMark ");
                // One statement serves both lookups; only the parameter values change between
                // them.
                sb.Append(" where Timefrom <= ? and Timeto >=? and shiftId =? and TimeType = ?");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Timefrom", OleDbType.Integer);
                mCmd1.Parameters.Add("@Timeto", OleDbType.Integer);
                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@TimeType", OleDbType.VarChar);
                mCmd1.CommandText = sb.ToString();
                // Zero or negative late hours skip this lookup and add nothing.
                if (mLateHrs > 0)
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5
                    // looks up 12 and 13.5 looks up 14. The same value fills both bounds, so a row
                    // matches only if its range includes it.
                    mCmd1.Parameters["@Timefrom"].Value = Convert.ToInt32(mLateHrs);
                    mCmd1.Parameters["@Timeto"].Value = Convert.ToInt32(mLateHrs);
                    mCmd1.Parameters["@shiftId"].Value = shiftid;
                    mCmd1.Parameters["@TimeType"].Value = "C";
                    mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDr.HasRows)
                    {
                        while (mDr.Read())
                        {
                            // When several rows match, the return value keeps only the last one,
                            // while InLateMark adds every one.
                            mLateHrsCalculated = Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                            InLateMark = InLateMark + Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                        }
                    }
                    // Closed before the early lookup reuses the command and opens a new reader.
                    mDr.Close();
                }
                if (mEarlyHrs > 0)
                {
                    mCmd1.Parameters["@Timefrom"].Value = Convert.ToInt32(mEarlyHrs);
                    mCmd1.Parameters["@Timeto"].Value = Convert.ToInt32(mEarlyHrs);
                    mCmd1.Parameters["@shiftId"].Value = shiftid;
                    mCmd1.Parameters["@TimeType"].Value = "G";
                    mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDr.HasRows)
                    {
                        while (mDr.Read())
                        {
                            // Early marks add onto the late value. For example, a late mark of 1
                            // and an early mark of 0.5 return 1.5, with 0.5 added to OutLateMark.
                            mLateHrsCalculated = mLateHrsCalculated + Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                            OutLateMark = OutLateMark + Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                        }
                    }
                    mDr.Close();
                }
                return mLateHrsCalculated;
            }
            catch (Exception ex)
            {
                // On an exception, returns whatever was gathered so far. A failure in the early
                // lookup therefore still returns the late value, and the ref totals may already
                // have grown.
                return mLateHrsCalculated;
            }
            finally
            {
                // Closes a reader left open when an exception interrupts a read.
                if (mDr != null && !mDr.IsClosed) mDr.Close();
            }
        }


        /// <summary>
        /// Runs the same two LateMark lookups as CalculateLateMark but updates no in/out counters.
        /// Each hour value is first passed through ConvertToTime, and its TotalMinutes becomes the
        /// lookup key, so ranges are matched against minutes rather than against the raw value.
        /// </summary>
        public double CalculateLateMarkOld(int shiftid, double LateHrs, double EarlyHrs)
        {
            OleDbCommand mCmd1 = null;
            System.Data.Common.DbDataReader mDr = null;
            double mLateHrsCalculated = 0;
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb.Remove(0, sb.Length);
                sb.Append(" select LateMark from LateMark ");
                sb.Append(" where Timefrom <= ? and Timeto >=? and shiftId =? and TimeType = ?");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Timefrom", OleDbType.Integer);
                mCmd1.Parameters.Add("@Timeto", OleDbType.Integer);
                mCmd1.Parameters.Add("@shiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@TimeType", OleDbType.VarChar);
                mCmd1.CommandText = sb.ToString();
                if (LateHrs > 0)
                {
                    mCmd1.Parameters["@Timefrom"].Value = Convert.ToInt32(ConvertToTime(LateHrs).TotalMinutes);
                    mCmd1.Parameters["@Timeto"].Value = Convert.ToInt32(ConvertToTime(LateHrs).TotalMinutes);
                    mCmd1.Parameters["@shiftId"].Value = shiftid;
                    mCmd1.Parameters["@TimeType"].Value = "C";
                    mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDr.HasRows)
                    {
                        while (mDr.Read())
                        {
                            // This assigns rather than adds, so when several rows match only the
                            // last counts. The early lookup below adds onto it.
                            mLateHrsCalculated = Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                        }
                    }
                    mDr.Close();
                }
                if (EarlyHrs > 0)
                {
                    mCmd1.Parameters["@Timefrom"].Value = Convert.ToInt32(ConvertToTime(EarlyHrs).TotalMinutes);
                    mCmd1.Parameters["@Timeto"].Value = Convert.ToInt32(ConvertToTime(EarlyHrs).TotalMinutes);
                    mCmd1.Parameters["@shiftId"].Value = shiftid;
                    mCmd1.Parameters["@TimeType"].Value = "G";
                    mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDr.HasRows)
                    {
                        while (mDr.Read())
                        {
                            mLateHrsCalculated = mLateHrsCalculated + Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mDr[0]));
                        }
                    }
                    mDr.Close();
                }
                return mLateHrsCalculated;
            }
            catch (Exception ex)
            {
                return mLateHrsCalculated;
            }
            finally
            {
                if (mDr != null && !mDr.IsClosed) mDr.Close();
            }
        }

    }
}
