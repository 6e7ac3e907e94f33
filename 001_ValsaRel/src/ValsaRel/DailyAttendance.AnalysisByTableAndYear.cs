/*
 * Builds and runs attendance summary queries over the daily attendance records for reports and
 * lists. MasterwiseAnalysis, getEmpCountAnalysisReport and GetAttenStatisticsByYears each assemble
 * SQL text in the shared sb builder and bind values on the shared mCmd1 command. They then pass
 * the text and parameter collection to objDB.ExecDataSet. The placeholders are positional '?'
 * marks, so parameters must be added in the same order their marks appear in the text. AttenYear
 * and AttenYear_OLD do not run a query themselves; they configure a caller's SqlDataSource with a
 * distinct-year select. Failures come back as null, or for the year lists as exception details
 * stored in TorriTix.GlobalFunctions fields.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using PelriZa.Factory;
using PelriZa.Interface;
using WebConnection;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region "Variable Declarations"

        #endregion



        #region "Attendance Analysis Function Calling"
        /// <summary>
        /// Returns one row per mId value of mTable and per analysis label (STR, MDA, PL, CL, CS,
        /// UA, MDL, LWP), each with a CNT, for dt from mFrDt to mToDt inclusive. mTable is joined
        /// to empinfo through the column named mId, so that column must exist in both tables.
        /// mFilter is appended unchanged after each block's where clause, so a non-empty filter
        /// must begin with a connector such as 'and'. Any exception yields null instead of a
        /// DataSet.
        /// </summary>
        public DataSet MasterwiseAnalysis(DateTime mFrDt, DateTime mToDt, string mFilter, string mTable, string mId, string strEmpStatus)
        {
            DataSet returnDS = new DataSet();
            // sb and mCmd1 are class fields shared with the other methods, so they are reset here
            // before anything is appended or bound.
            sb = new StringBuilder();
            // Clearing first keeps bindings from an earlier call from shifting the positional
            // marks; GetCommand then receives the command by reference.
            mCmd1.Parameters.Clear();
            BraneBex.GetCommand(ref mCmd1);
            
            try
            {
                // Only SQL Server, Oracle and MySQL get a query; for PostgreeDB or any other type
                // sb stays empty and an empty command text reaches ExecDataSet.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MySQL:


                        //for STRENGTH
                        sb.Remove(0, sb.Length);
                        // STR counts distinct employees with at least one record in the range, so
                        // an employee with 20 daily records adds 1 to the group.
                        sb.Append("select " + mTable + "." + mId + ",'STR' as Analysis, ");
                        sb.Append("count(distinct empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        // Every block carries its own pair of '?' date marks, which is why the
                        // same two dates are bound again under a new name for each block; the
                        // names only label the parameters, position decides the binding.
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        // These two parameters match the two marks just appended and are added
                        // before SetEmployeeStatus so anything it appends later in the text
                        // follows them in the collection too.
                        mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt1"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt1"].Value =  mToDt;

                        // SetEmployeeStatus receives both the command and the builder by
                        // reference, so it can extend this block's text and parameters; it is
                        // called at the same point in every block to keep text and bindings in
                        // step.
                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        // A plain union drops only identical rows; each block emits its own
                        // Analysis label, so rows from different blocks never collapse into one.
                        sb.Append("union ");

                        //for MANDAYS
                        sb.Append("select " + mTable + "." + mId + ",'MDA' as Analysis, ");
                        // MDA counts records, not employees: one employee with 22 qualifying days
                        // adds 22.
                        sb.Append("count(empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // A record is left out only when both halves fail: datype1 'WO' with
                        // datype2 'WO' or '---' fails both tests, while datype1 'WO' with datype2
                        // 'DP' passes the second test and counts, as does any record whose datype1
                        // is not 'WO'.
                        sb.Append("and (datype1 not in ('WO') ");
                        sb.Append("or datype2 not in ('WO','---')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt2"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt2"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        sb.Append("union ");

                        //'for PL
                        sb.Append("select " + mTable + "." + mId + ",'PL' as Analysis, ");
                        // This and the following blocks sum dailyatten.portion instead of counting
                        // rows, so a record whose portion is 0.5 adds 0.5.
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // A record matches when either half carries the code, and its portion is
                        // summed once even when both halves carry it.
                        sb.Append("and (datype1 in ('PL') ");
                        sb.Append("or datype2 in ('PL')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt3"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt3"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        sb.Append("union ");

                        //'for CL
                        sb.Append("select " + mTable + "." + mId + ",'CL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('CL') ");
                        sb.Append("or datype2 in ('CL')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt4"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt4"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        sb.Append("union ");

                        //'for CS
                        sb.Append("select " + mTable + "." + mId + ",'CS' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('SL') ");
                        sb.Append("or datype2 in ('SL')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt5", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt5", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt5"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt5"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        sb.Append("union ");

                        //for UAL

                        sb.Append("select " + mTable + "." + mId + ",'UA' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS') ");
                        sb.Append("or datype2 in ('ABS')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt6", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt6", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt6"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt6"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        sb.Append("union ");


                        // MDL wraps two grouped blocks in the derived table DayCount and re-sums
                        // their CNT per mId, giving a single MDL row for each group.
                        sb.Append("select DayCount." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(DayCount.CNT) as CNT ");
                        sb.Append(" FROM ( ");

                            // This inner block sums portion for records whose first half carries
                            // one of the listed codes; the next block does the same for the second
                            // half, so a record matching in both halves contributes its portion
                            // twice.
                            sb.Append("select " + mTable + "." + mId + ",'MDL' as Analysis, ");
                            sb.Append("sum(dailyatten.portion) as CNT ");
                            sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                            sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                            sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                            sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                            sb.Append("and datype1 in ('PL','CL','SL','ABS','LWP') ");
                            if (mFilter != "")
                            {
                                sb.Append(mFilter);
                            }
                            mCmd1.Parameters.Add("@FrDt7", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt7", OleDbType.DBDate);
                            mCmd1.Parameters["@FrDt7"].Value = mFrDt;
                            mCmd1.Parameters["@ToDt7"].Value = mToDt;

                            TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                            sb.Append("group by " + mTable + "." + mId + " ");

                            // union all keeps both inner rows even when they are equal: with sums
                            // of 3 and 3 for one group, union would leave one row and the outer
                            // sum would give 3 instead of 6.
                            sb.Append("union all ");

                            sb.Append("select " + mTable + "." + mId + ",'MDL' as Analysis, ");
                            sb.Append("sum(dailyatten.portion) as CNT ");
                            sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                            sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                            sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                            sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                            sb.Append("and datype2 in ('PL','CL','SL','ABS','LWP') ");
                            if (mFilter != "")
                            {
                                sb.Append(mFilter);
                            }
                            mCmd1.Parameters.Add("@FrDt8", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt8", OleDbType.DBDate);
                            mCmd1.Parameters["@FrDt8"].Value =  mFrDt;
                            mCmd1.Parameters["@ToDt8"].Value =  mToDt;

                            TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                            sb.Append("group by " + mTable + "." + mId + " ");


                        // The alias is needed because the outer select and group by refer to the
                        // derived table as DayCount.
                        sb.Append(" ) as DayCount ");
                        sb.Append(" group by DayCount." + mId + " ");
                        sb.Append("union ");

                        //'for LWP
                        sb.Append("select " + mTable + "." + mId + ",'LWP' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('LWP') ");
                        sb.Append("or datype2 in ('LWP')) ");

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt9", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt9", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt9"].Value =  mFrDt;
                        mCmd1.Parameters["@ToDt9"].Value =  mToDt;

                        TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("group by " + mTable + "." + mId + " ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        break;
                    default:
                        break;
                }
                // The text is copied into mCmd1.CommandText, but ExecDataSet receives the text and
                // the parameter collection as separate arguments.
                mCmd1.CommandText = sb.ToString();
                returnDS = objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters);
                return returnDS;
            }
            catch (Exception)
            {
                // The exception is not kept anywhere, so callers only see null.
                returnDS = null;
                return null;
            }
        }


        


        /// <summary>
        /// Sets up the same distinct-year list as AttenYear, always reading the DailyAtten table;
        /// errors are stored in GlobalFunctions fields rather than thrown.
        /// </summary>
        public static void AttenYear_OLD(ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // The factory is chosen from mProvider; its ProviderName is copied to the data source
            // below and mProvider itself becomes the connection string.
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    // Microsoft sql year() function can be used
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT Year(dt) as AttenYear FROM DailyAtten ");                        

                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        // The Oracle, MySQL and PostgreeDB branches turn the year into text, while
                        // the SQL Server branch leaves it numeric.
                        sb.Append(" SELECT DISTINCT cast(year(dt) as nvarchar) as AttenYear FROM DailyAtten ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT Convert(year(dt), char) as AttenYear FROM DailyAtten ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT to_char(dt,'yyyy') as AttenYear FROM DailyAtten ");
                        break;

                }
                // The order clause is appended outside the switch, so for a type matching no case
                // the select command is only this clause.
                sb.Append(" order by AttenYear desc ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                // The method only sets the select text, provider and connection string and passes
                // the source to GetSqlDataSource; it returns nothing, so a failure is visible only
                // through gException and GErrorMsg.
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
            }
        }

        /// <summary>
        /// Configures mSqlDataSource to list each distinct year of dt, newest first, from
        /// DailyAtten or, when IsCallForArchive is true, from DailyAttenArchiveList. Each database
        /// branch produces the same column name AttenYear, which controls bound to the source read.
        /// </summary>
        public static void AttenYear(ref SqlDataSource mSqlDataSource, string mProvider, Boolean IsCallForArchive = false)
        {
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            string strTableName = "DailyAtten";
            if (IsCallForArchive == true)
            {
                strTableName = "DailyAttenArchiveList";
            }
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    // Microsoft sql year() function can be used
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Remove(0, sb.Length);
                        // SQL Server yields a numeric year; the other three branches yield text,
                        // so sorting and display differ by database.
                        sb.Append(" SELECT DISTINCT Year(dt) as AttenYear FROM " + strTableName + " ");

                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT cast(year(dt) as nvarchar) as AttenYear FROM " + strTableName + " ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT Convert(year(dt), char) as AttenYear FROM " + strTableName + " ");
                        break;
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT DISTINCT to_char(dt,'yyyy') as AttenYear FROM " + strTableName + " ");
                        break;

                }
                // As in AttenYear_OLD, a database type with no case leaves only this order clause
                // as the select command.
                sb.Append(" order by AttenYear desc ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                // Errors are recorded in the two GlobalFunctions fields below and the caller's
                // data source keeps whatever was set before the failure.
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
            }
        }



        /// <summary>
        /// This function returns table containing COUNT of employees, has TOTAL present, has Total Leave and TOTAL ABSENT LWP ON THE GIVEN DATE
        /// </summary>
        /// <param name="BasedOnTable">BasedOn table name</param>
        /// <param name="BasedOnFieldId">BasedOn table id field name</param>
        /// <param name="BasedOnEmpInfoFieldId">EmpInfo table BasedOn field name</param>
        /// <param name="BasedOnFieldName">BasedOn name field name</param>
        /// <param name="ForDate">For Date</param>
        /// <param name="FilterCond">Filter Conditions</param>
        /// <returns>Returns DataTable Containing COUNT of employees, has TOTAL present, has Total Leave and TOTAL ABSENT LWP ON THE GIVEN DATE</returns>
        public DataTable getEmpCountAnalysisReport(string BasedOnTable, string BasedOnFieldId, string BasedOnEmpInfoFieldId, string BasedOnFieldName, string ForDate, 
            string FilterCond,string strEmpStatus="")
        {            
            // BasedOnTable is joined to empinfo on BasedOnEmpInfoFieldId = BasedOnFieldId and rows
            // are grouped by BasedOnFieldName, so all three must be column expressions valid for
            // that join; they go into the SQL text unchanged.
            OleDbDataAdapter mAdapter=null;            
            DataTable returnTable = new DataTable();
            try
            {
                // GetCommand runs before the clear here, the reverse of MasterwiseAnalysis; either
                // way no earlier parameters remain when building starts.
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append("SELECT " );
                sb.Append( BasedOnFieldName);
                // TotalEmp counts distinct employees per group, including those with no DailyAtten
                // record for ForDate, because the attendance join below is a left join.
                sb.Append(" AS BasedOn, COUNT(DISTINCT empinfo.emp_code) as TotalEmp, ");                

                // Every day-type sum follows one pattern, with the WHEN order mattering: 1 when
                // both halves carry a listed code or one does and the other is '---', 0.5 when
                // only one half does, else 0. Example: DAType1 'DP' and DAType2 'PL' gives
                // TotalPresent 0.5 and TotalLeaves 0.5; 'DP' with '---' gives TotalPresent 1; an
                // employee without a record has null types and scores 0.
                sb.Append(" SUM(CASE WHEN " );                
                sb.Append(" DAType1 In ('DP','WOP','PHP','CO+') And DAType2 = '---' Then 1 ");
                sb.Append(" When DAType2 In ('DP','WOP','PHP','CO+') And DAType1 = '---' Then 1 ");
                sb.Append(" WHEN DAType1 In ('DP','WOP','PHP','CO+') And DAType2 In ('DP','WOP','PHP','CO+') Then 1");
                sb.Append(" WHEN DAType1 In ('DP','WOP','PHP','CO+') OR DAType2 In ('DP','WOP','PHP','CO+') Then 0.5 ");
                sb.Append("Else 0 END ");
                sb.Append(" ) AS TotalPresent,  ");


                sb.Append("SUM( ");                                
                sb.Append(" CASE WHEN DAType1 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') And DAType2 = '---' Then 1 ");
                sb.Append(" When DAType2 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') And DAType1 = '---' Then 1 ");
                sb.Append(" WHEN DAType1 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') And DAType2 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') Then 1 ");
                sb.Append(" WHEN DAType1 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') OR DAType2 In ('PL','SL','CL','OL','CO-','L1','L2','L3','L4','L5') Then 0.5 ");
                sb.Append(" Else 0 END ");

                sb.Append(" ) AS TotalLeaves, ");
               
                sb.Append(" SUM( ");

                sb.Append(" case  when DAType1 in ('ABS','LWP') and   DAType2 = '---' Then 1 ");
                sb.Append(" when DAType2 in ('ABS','LWP') and   DAType1 = '---' Then 1 ");
                sb.Append(" when DAType1 in ('ABS','LWP') and   DAType2 in ('ABS','LWP') Then 1 ");
                sb.Append(" when DAType1 in ('ABS','LWP') or  DAType2 in ('ABS','LWP') Then 0.5  ");
                sb.Append(" ELSE 0 END ");

                sb.Append(" ) AS TotalAbsLwp,  ");

                sb.Append(" SUM( ");
                // TotalOd and TotalWO apply the same four-step scoring to a single code each.
                sb.Append(" case  when DAType1 = 'OD' and  DAType2 = '---' THEN 1 ");
                sb.Append(" when DAType2 = 'OD' and  DAType1 = '---' THEN 1 ");
                sb.Append(" when DAType1 = 'OD' and  DAType2 = 'OD' THEN 1 ");
                sb.Append(" when DAType1 = 'OD' or  DAType2 = 'OD' THEN 0.5 ");
                sb.Append("  ELSE 0 END) AS TotalOd, ");

                sb.Append(" SUM( ");
                sb.Append(" case  when DAType1 = 'WO' and  DAType2 = '---' THEN 1 ");
                sb.Append(" when DAType2 = 'WO' and  DAType1 = '---' THEN 1 ");
                sb.Append(" when DAType1 = 'WO' and  DAType2 = 'WO' THEN 1 ");
                sb.Append(" when DAType1 = 'WO' or  DAType2 = 'WO' THEN 0.5 ");
                sb.Append("  ELSE 0 END) AS TotalWO ");
                
                sb.Append(" FROM empinfo INNER JOIN " );
                sb.Append( BasedOnTable);                
                sb.Append( " ON " );                
                sb.Append(BasedOnEmpInfoFieldId);
                sb.Append( "=" );                
                sb.Append(BasedOnFieldId);
                // The date test sits in the ON clause, not in WHERE, so the left join keeps
                // employees who have no record for that day and they still count in TotalEmp.
                sb.Append( " LEFT JOIN DailyAtten " );
                sb.Append( " ON empinfo.emp_code = DailyAtten.emp_code " );                
                // With a blank ForDate neither the date match nor the join and resign checks are
                // added, and every DailyAtten record of each employee is scored.
                if (ForDate.Trim() != "")
                {
                    sb.Append(" AND DailyAtten.Dt = ? ");
                }
                sb.Append( " WHERE 1 = 1 " );
                if (ForDate.Trim() != "")
                {
                    
                    // Employees count only when do_join <= ForDate <= do_resign. The three
                    // parameters are added in text order: the Dt mark in the ON clause comes
                    // before these two marks.
                    sb.Append(" And empinfo.do_resign >= ? And empinfo.do_join <= ?");
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                    // Convert.ToDateTime parses ForDate with the current culture; an unparsable
                    // string throws and the method returns null. A null ForDate already throws at
                    // Trim.
                    mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(ForDate);
                    mCmd1.Parameters.Add("@do_resign", OleDbType.Date);
                    mCmd1.Parameters["@do_resign"].Value = Convert.ToDateTime(ForDate);
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                    mCmd1.Parameters["@do_join"].Value = Convert.ToDateTime(ForDate);
                    
                }

                // FilterCond is appended unchanged before the employee status condition, so a
                // non-empty value must begin with a connector such as 'And'.
                sb.Append( FilterCond);
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append( " GROUP BY " );                
                // Grouping uses only BasedOnFieldName, the same expression selected as BasedOn.
                sb.Append(BasedOnFieldName);
                
                mCmd1.CommandText = sb.ToString();
                // GlobalFunctions.getDataTable turns the returned DataSet into the result table.
                returnTable = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return returnTable;
            }
            catch (Exception ex)
            {
                // Any exception gives null, and the exception is not stored.
                returnTable = null;
                return null;
            }
        }



        /// <summary>
        /// This function returns Attendance Statistics Report By Years
        /// </summary>
        /// <param name="pFilter">Filter Condition</param>
        /// <param name="pFromDate">From Date</param>
        /// <param name="pToDate">To Date</param>
        /// <returns>Returns table having Attendance Statistics By Years</returns>
        public DataTable GetAttenStatisticsByYears(string pFilter, DateTime pFromDate, DateTime pToDate, 
            string HODFltrDailyAttenView, string HODFltrDailyAtten)
        {
            // Computes per year in the range a LeavePerc equal to the summed
            // DailyAttenView.Portion for the listed leave and absence codes times 100, divided by
            // that year's count of DailyAtten records and rounded to two places. Example: portions
            // summing to 12.5 give 1250 from the first query; with 250 records that year the
            // result is 5.00. HODFltrDailyAttenView goes into the first query and
            // HODFltrDailyAtten into the second, while pFilter goes into both.
            DataSet mDataSet = new DataSet();
            DataView mDataView1 = new DataView();
            DataView mDataView2 = new DataView();
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {


                // Only PostgreeDB needs to_char for the year; the other listed types use year(dt).
                // Any other type leaves sb empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" select (SUM(DailyAttenView.Portion)*100) as LeavePerc, ");
                        sb.Append(" to_char(dt,'yyyy') as yr from DailyAttenView, empinfo where empinfo.emp_code= DailyAttenView.emp_code ");
                        sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(" and DAType in ('PL','CL','SL','CO-','OL', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP','ABS') ");
                        // pFilter, the HOD filter and the checker filter from SetEmpCheckerFilter
                        // are appended in this order after the date and code conditions, so each
                        // non-empty one must begin with a connector.
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAttenView);
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by  to_char(dt,'yyyy') ");
                        sb.Append(" order by  to_char(dt,'yyyy')");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select (SUM(DailyAttenView.Portion)*100) as LeavePerc, ");
                        sb.Append(" year(dt) as yr from DailyAttenView, empinfo where empinfo.emp_code= DailyAttenView.emp_code ");
                        sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(" and DAType in ('PL','CL','SL','CO-','OL', 'L1', 'L2', 'L3', 'L4', 'L5', 'LWP','ABS') ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAttenView);
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by  year(dt) ");
                        // Rows are ordered by year, and that order carries through to the returned
                        // table.
                        sb.Append(" order by  year(dt)");
                        break;
                    default:
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                // Parameters are cleared after the text is set; the two dates bound here match the
                // two '?' marks of the date range.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate1",OleDbType.Date).Value=pFromDate;
                mCmd1.Parameters.Add("@toDate1", OleDbType.Date).Value=pToDate;
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Copy detaches the first result from mDataSet, which is replaced before the
                // second query, and its DefaultView is then edited in place.
                mDataView1 = mDataSet.Copy().Tables[0].DefaultView;
                // The builder is emptied so the second query starts from blank text.
                sb.Clear();
                
                mDataSet = new DataSet();


                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" select count(*) as TotCnt,to_char(DailyAtten.Dt,'yyyy') as Yr ");
                        sb.Append(" from DailyAtten,empinfo  ");
                        sb.Append(" where empinfo.emp_code=DailyAtten.emp_code and  ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAtten);
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by to_char(DailyAtten.Dt,'yyyy') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select count(*) as TotCnt,year(DailyAtten.Dt) as Yr from DailyAtten,empinfo  ");
                        sb.Append(" where empinfo.emp_code=DailyAtten.emp_code and ( Dt >= ? and Dt <= ? ) ");
                        sb.Append(pFilter);
                        sb.Append(HODFltrDailyAtten);
                        sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" group by year(DailyAtten.Dt) ");
                        break;
                    default:
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate2",OleDbType.Date).Value=pFromDate;
                mCmd1.Parameters.Add("@toDate2",OleDbType.Date).Value=pToDate;
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                mDataView2 = mDataSet.Tables[0].DefaultView;
                for (int i = 0; i < mDataView1.Count; i++)
                {
                    // The row filter finds the second query's row for the same year; a year
                    // missing from the second result keeps the undivided sum times 100.
                    mDataView2.RowFilter = "Yr=" + Convert.ToString(mDataView1[i]["yr"]);
                    if (mDataView2.Count > 0)
                    {
                        // With a positive record count the value is divided and rounded to two
                        // decimals; a zero count sets LeavePerc to 0 instead of dividing.
                        if (Convert.ToInt32(mDataView2[0]["TotCnt"]) > 0) mDataView1[i]["LeavePerc"] = Decimal.Round(Convert.ToDecimal(mDataView1[i]["LeavePerc"]) / Convert.ToDecimal(mDataView2[0]["TotCnt"]),2);
                        else mDataView1[i]["LeavePerc"] = 0;
                    }
                }

                // Edits made through the view write to its underlying table, so the returned table
                // holds the converted percentages.
                return mDataView1.Table;
            }
            catch (Exception ex)
            {
                // The exception is kept in the ex field while the return is null.
                this.ex = ex;
                return null;
            }
        }
        #endregion

    }
}
