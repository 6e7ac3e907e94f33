#pragma warning disable 1591

namespace ValsaRel
{
    #region Using Directives

    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using TorriTix;
    using System;
    using System.Web;
    using WebConnection;
    using System.Text;

    #endregion

    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// pMnthYear is a yyyyMM integer, used both to derive the posting date and as the mnth_year
        /// filter and stored value. ReconType must exactly match one of four case-sensitive names;
        /// any other value leaves only the two lookups done. pLeaveType is spliced into the SQL as
        /// a column name. pLeaveTypeCollection filters the UserAttenType lookup, becomes the
        /// AppType of every row and is part of Remark. mFilterCond is appended verbatim after
        /// existing conditions, so it must be empty or begin with " and". pCompareWeb only matters
        /// when ReconType is IncrementLeaves.
        /// </summary>
        public void UploadReconciliation_OLD(string mFilterCond, int pCompareWeb, int pMnthYear, string ReconType, string pLeaveType, string pLeaveTypeCollection)
        {
            // One DataSet and one DataView are reused by every query below; mDV.Table is pointed
            // at each new result before it is read.
            DataSet mDataSet = new DataSet();
            DataView mDV = new DataView();

            // mCmd1 only carries CommandText and Parameters here: every statement is run by
            // passing those two values to objDB. That is why the text is replaced and the
            // parameter list is cleared before each statement.
            BraneBex.GetCommand(ref mCmd1);
            StringBuilder mSqlQuery = new StringBuilder();
            // Holds the TransNo for the row being inserted; it is overwritten for every row.
            int NoOfRecord = 0;
            // pMnthYear's digits are split by position: characters 0 to 3 are the year and
            // characters 4 and 5 are the month. A value with fewer than six digits makes Substring
            // throw ArgumentOutOfRangeException. The date GetLastDateOfMonth yields for that month
            // and year is parsed into lastDate.
            DateTime lastDate = Convert.ToDateTime(GlobalFunctions.GetLastDateOfMonth(Convert.ToInt32(pMnthYear.ToString().Substring(4,2)), Convert.ToInt32(pMnthYear.ToString().Substring(0, 4))));
            // dtofcr takes the year, month and day of lastDate but keeps its own hour, minute and
            // second; later code reads only its date parts.
            dtofcr = new DateTime(Convert.ToInt32(lastDate.Year), Convert.ToInt32(lastDate.Month), Convert.ToInt32(lastDate.Day), dtofcr.Hour, dtofcr.Minute, dtofcr.Second);

            // currDate provides the time of day written into RequestDt and Appr_Date for every row
            // of this run.
            DateTime currDate = GlobalFunctions.getDateTimeNow();

            TimeSpan currTime = new TimeSpan(currDate.Hour, currDate.Minute, currDate.Second);
            mSqlQuery.Clear();
            // Finds the UserAttenType of the AttenTypeMaster row flagged as default for the
            // SpineType given in pLeaveTypeCollection; if several match, the first row returned
            // wins.
            mSqlQuery.Append(" Select UserAttenType from AttenTypeMaster ");
            mSqlQuery.Append(" where DefaultFlag='Y' and SpineType=? ");
            mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
            // OleDb fills the single ? by position, so the parameter name is only a label.
            mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar).Value = pLeaveTypeCollection;

            mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            // When no row matches, or the result is null, UserAppType keeps whatever value the
            // field already held, and that value is written into every inserted row.
            if (mDataSet != null)
            {
                mDV.Table = mDataSet.Tables[0];

                if (mDV.Count > 0)
                {
                    UserAppType = mDV[0]["UserAttenType"].ToString();

                }
            }

            // The DataSet is cleared and disposed before the variable is reassigned by the next
            // ExecDataSet call.
            mDataSet.Clear();
            mDataSet.Dispose();

            mSqlQuery.Clear();

            // The dialects differ only in the string concatenation operator: + for SQL Server,
            // concat for MySQL, || for Oracle. Wrapping the comma list in commas lets LIKE '%,3,%'
            // match the whole entry 3 anywhere in it: "2,3,7" becomes ",2,3,7," and matches, while
            // "13,30" becomes ",13,30," and does not.
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.SqlServer:

                    mSqlQuery.Append(" select emp_code from empinfo where empstatus = 'A' AND ");
                    mSqlQuery.Append(" (',' + WebUserGroupIds + ',') like '%,3,%' ");
                    break;

                case (int)BraneBex.GetDatabaseType.MySQL:
                    mSqlQuery.Append(" select emp_code from empinfo where empstatus = 'A' AND ");
                    mSqlQuery.Append(" concat(',', WebUserGroupIds, ',') like '%,3,%' ");
                    break;

                case (int)BraneBex.GetDatabaseType.Oracle:

                    mSqlQuery.Append(" select emp_code from empinfo where empstatus = 'A' AND ");
                    mSqlQuery.Append(" (',' || WebUserGroupIds || ',') like '%,3,%' ");
                    break;
            }
            // Sorting on emp_t_code makes the approver choice repeatable: the active matching
            // employee with the lowest emp_t_code is taken.
            mSqlQuery.Append(" order by emp_t_code ");
            mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();

            mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            if (mDataSet != null)
            {

                mDV.Table = mDataSet.Tables[0];

                if (mDV.Count > 0)
                {
                    // The first row's emp_code becomes Appr_emp_code for every row this run
                    // inserts.
                    ApprEmpCode = Convert.ToInt32(mDV[0]["emp_code"].ToString());
                }
                else ApprEmpCode = 0;
            }
            // Zero means no matching employee was found. In that case the method posts nothing: no
            // NULLs are zeroed, no earlier rows are deleted and nothing is inserted. If the result
            // set was null, ApprEmpCode keeps its previous field value instead.
            if (ApprEmpCode == 0)
            {
            }
            else
            {
                mDataSet.Clear();
                mDataSet.Dispose();

                mSqlQuery.Clear();
                // The four ReconType blocks are separate if statements, but they test distinct
                // exact strings, so at most one of them runs per call.
                if (ReconType == "IncrementLeaves")
                {
                    // With pCompareWeb equal to 1, the atten increment is added to the
                    // MonthlyAtten Adj_ column. Any other value posts the atten column by itself.
                    if (pCompareWeb == 1)
                    {
                        // NULL Adj_ values for the month are set to 0 first. In SQL, a NULL
                        // operand makes the sum below NULL, and NULL <> 0 is not true, so that
                        // employee would silently drop out of the select. This update changes
                        // MonthlyAtten itself, not just the query result.
                        mSqlQuery.Append(" Update MonthlyAtten set ");
                        // pLeaveType must be one of these ten names. The same name-to-column
                        // mapping is repeated in the select expression and the where condition
                        // below, so adding a leave type means adding a line to all three lists.
                        if (pLeaveType == "sk_increm") mSqlQuery.Append(" Adj_SL=0 where Adj_SL is null ");
                        if (pLeaveType == "cas_increm") mSqlQuery.Append(" Adj_CL=0 where Adj_CL is null ");
                        if (pLeaveType == "priv_increm") mSqlQuery.Append(" Adj_PL=0 where Adj_PL is null ");
                        if (pLeaveType == "compen_increm") mSqlQuery.Append(" Adj_COM=0 where Adj_COM is null ");
                        if (pLeaveType == "OthIncrement") mSqlQuery.Append(" Adj_OL=0 where Adj_OL is null ");
                        if (pLeaveType == "L1_increm") mSqlQuery.Append(" Adj_L1=0 where Adj_L1 is null ");
                        if (pLeaveType == "L2_increm") mSqlQuery.Append(" Adj_L2=0 where Adj_L2 is null ");
                        if (pLeaveType == "L3_increm") mSqlQuery.Append(" Adj_L3=0 where Adj_L3 is null ");
                        if (pLeaveType == "L4_increm") mSqlQuery.Append(" Adj_L4=0 where Adj_L4 is null ");
                        if (pLeaveType == "L5_increm") mSqlQuery.Append(" Adj_L5=0 where Adj_L5 is null ");

                        // The month filter joins the where clause chosen above; for sk_increm the
                        // statement reads "set Adj_SL=0 where Adj_SL is null and
                        // MonthlyAtten.mnth_year=?".
                        mSqlQuery.Append(" and MonthlyAtten.mnth_year=? ");

                        mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                        #region "Retreiving Record"

                        mSqlQuery.Clear();

                        // EnchDays is atten.<pLeaveType> plus the matching Adj_ column; for
                        // example, atten.sk_increm of 1.5 and Adj_SL of 0.5 give 2.
                        mSqlQuery.Append(" select empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");

                        // The leave column is inserted as text because a column name cannot be
                        // bound as an OleDb parameter; only the listed names have a matching
                        // closing part.
                        mSqlQuery.Append(pLeaveType);
                        if (pLeaveType == "sk_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_SL) ");
                        if (pLeaveType == "cas_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_CL) ");
                        if (pLeaveType == "priv_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_PL) ");
                        if (pLeaveType == "compen_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_COM)");
                        if (pLeaveType == "OthIncrement") mSqlQuery.Append(" + MonthlyAtten.Adj_OL) ");
                        if (pLeaveType == "L1_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L1) ");
                        if (pLeaveType == "L2_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L2) ");
                        if (pLeaveType == "L3_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L3) ");
                        if (pLeaveType == "L4_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L4) ");
                        if (pLeaveType == "L5_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L5) ");
                        mSqlQuery.Append("  as EnchDays, ");
                        // pLeaveTypeCollection is written as a string literal with each single
                        // quote doubled, so ab'c becomes 'ab''c' and null becomes ''. Every
                        // selected row carries the same AppType.
                        mSqlQuery.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                        mSqlQuery.Append(" as AppType from empinfo inner join atten on empinfo.emp_code=atten.emp_code ");
                        // The join matches on emp_code alone, and the two mnth_year conditions
                        // below restrict both tables to the month. Because the where clause tests
                        // MonthlyAtten.mnth_year, employees with no MonthlyAtten row for the month
                        // are left out.
                        mSqlQuery.Append(" left join MonthlyAtten on atten.emp_code=MonthlyAtten.emp_code ");

                        // These two placeholders are filled in this order by the two parameters
                        // added before the query runs: atten's month first, then MonthlyAtten's.
                        mSqlQuery.Append(" where atten.mnth_year= ? ");
                        mSqlQuery.Append(" and MonthlyAtten.mnth_year= ? ");
                        // Only employees whose combined value is nonzero get a row. This also
                        // keeps NULL results out, so later numeric conversions always see a
                        // number.
                        mSqlQuery.Append(" and (atten.");

                        mSqlQuery.Append(pLeaveType);
                        if (pLeaveType == "sk_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_SL) <> 0 ");
                        if (pLeaveType == "cas_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_CL) <> 0 ");
                        if (pLeaveType == "priv_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_PL) <> 0 ");
                        if (pLeaveType == "compen_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_COM) <> 0 ");
                        if (pLeaveType == "OthIncrement") mSqlQuery.Append(" + MonthlyAtten.Adj_OL) <> 0 ");
                        if (pLeaveType == "L1_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L1) <> 0 ");
                        if (pLeaveType == "L2_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L2) <> 0 ");
                        if (pLeaveType == "L3_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L3) <> 0 ");
                        if (pLeaveType == "L4_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L4) <> 0 ");
                        if (pLeaveType == "L5_increm") mSqlQuery.Append(" + MonthlyAtten.Adj_L5) <> 0 ");

                        // The filter follows an existing condition, so it has to start with " and"
                        // or be empty.
                        mSqlQuery.Append(mFilterCond);

                        #endregion
                    }
                    else
                    {
                        #region "Retreiving Record"

                        // Without the comparison, EnchDays is the atten column for the month on
                        // its own, and zero or NULL values are excluded by the condition below.
                        mSqlQuery.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, atten.");
                        mSqlQuery.Append(pLeaveType);
                        mSqlQuery.Append("  as EnchDays, ");
                        mSqlQuery.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                        mSqlQuery.Append("  as AppType ");
                        mSqlQuery.Append(" from empinfo INNER JOIN atten on empinfo.emp_code=atten.emp_code ");
                        // This branch has a single placeholder, matched by the single parameter
                        // added below.
                        mSqlQuery.Append(" where atten.mnth_year=? and atten.");
                        mSqlQuery.Append(pLeaveType);
                        mSqlQuery.Append(" <> 0");
                        mSqlQuery.Append(mFilterCond);
                        #endregion
                    }

                    #region "Insertion Record"

                    // OleDb binds ? markers by position, so the number and order of parameters
                    // here must follow the chosen query text: two for the comparison query, one
                    // otherwise.
                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    if (pCompareWeb == 1)
                    {
                        mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                        mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                    }
                    else
                    {
                        mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    }
                    // The amounts to post are fetched before the delete runs. They come from atten
                    // and MonthlyAtten, not from LeaveAdjTrans, so the delete does not change
                    // them.
                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    mSqlQuery.Clear();
                    // Remark tags the rows this branch creates. For a pLeaveTypeCollection of SL
                    // it reads "[#Auto Increment.SL#]". The delete matches on it and every new row
                    // stores it, so rerunning the same month replaces the earlier rows instead of
                    // adding to them.
                    Remark = @"[#Auto Increment." + pLeaveTypeCollection + @"#]";

                    mSqlQuery.Append(" Delete from LeaveAdjTrans where mnth_year=? ");
                    mSqlQuery.Append(" and Remark=? ");
                    // With a filter, the delete is limited to the filtered employees. Here
                    // mFilterCond follows "where 1=1" inside a subquery on empinfo alone, so it
                    // may refer only to empinfo columns even though the select above also joins
                    // atten and MonthlyAtten. A null mFilterCond is not equal to string.Empty but
                    // appends nothing, which leaves the subquery unrestricted.
                    if (mFilterCond != string.Empty)
                    {
                        mSqlQuery.Append(" and emp_code in (select emp_code from empinfo where 1=1 ");
                        mSqlQuery.Append(mFilterCond);
                        mSqlQuery.Append(" ) ");
                    }
                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = Remark;

                    // The delete runs even when the select found no rows, so earlier rows with
                    // this Remark for the month are removed with nothing to replace them.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    mSqlQuery.Clear();

                    // If the result is null, nothing is inserted, even though the delete above has
                    // already run.
                    if (mDataSet != null)
                    {
                        mDV.Table = mDataSet.Tables[0];

                        if (mDV.Count > 0)
                        {

                            // One insert is issued per returned row. The loop bound reads the
                            // table while rows are read through mDV, which has no filter or sort
                            // set, so index j refers to the same row in both.
                            for (int j = 0; j < mDV.Table.Rows.Count; j++)
                            {
                                mSqlQuery.Clear();
                                // The insert text is rebuilt for every row. The dialects differ
                                // only in SQL Server's dbo. schema prefix on the table name.
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                        mSqlQuery.Append(" INSERT into dbo.LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        // There are fourteen placeholders, one per listed column;
                                        // the trailing comments give the running count.
                                        mSqlQuery.Append(" ( ?, ?, ?, ");    //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");      //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14

                                        break;

                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12                                       
                                        mSqlQuery.Append(" ?, ? ) ");        //14                                      
                                        break;
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;
                                }
                                mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();

                                // Parameters are added in exactly the column order above because
                                // OleDb binds by position. Inserting one out of order would shift
                                // every later value into the wrong column.
                                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@RequestDt", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@EnchDays", OleDbType.Double);
                                mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt);
                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_Date", OleDbType.VarChar);
                                // GetMaxID is called again for every row, after the previous row's
                                // insert has run, and its result is used as that row's TransNo.
                                NoOfRecord = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                mCmd1.Parameters["@TransNo"].Value = NoOfRecord;
                                // RequestDt combines the date taken from dtofcr with the clock
                                // time read at the start of the run, so every row of one run gets
                                // the same timestamp.
                                mCmd1.Parameters["@RequestDt"].Value = (new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second));
                                mCmd1.Parameters["@emp_code"].Value = mDV[j]["emp_code"].ToString();
                                // Increment amounts are stored with their sign flipped: an
                                // EnchDays of 2 is written as -2, and -0.5 as 0.5.
                                mCmd1.Parameters["@EnchDays"].Value = -Convert.ToDouble(mDV[j]["EnchDays"].ToString());
                                mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                mCmd1.Parameters["@AppType"].Value = mDV[j]["AppType"].ToString();
                                mCmd1.Parameters["@mnth_year"].Value = mDV[j]["mnth_year"].ToString();
                                mCmd1.Parameters["@Remark"].Value = Remark;
                                // AdjType is 2 for increments, late marks and used leave, and 1
                                // for encashment.
                                mCmd1.Parameters["@AdjType"].Value = 2;
                                // Rows are created already approved ("A") and not editable ("N"),
                                // with the approver found above and an approval date equal to
                                // RequestDt.
                                mCmd1.Parameters["@AppStatus"].Value = "A";
                                mCmd1.Parameters["@IsEditable"].Value = "N";
                                mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Incr Added";
                                mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second);


                                // Each insert is its own objDB call and this method opens no
                                // transaction, so an exception partway through the loop leaves the
                                // delete and the rows already inserted in place.
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            }
                        }
                    }

                    #endregion
                }
                // The encashment block always compares atten with MonthlyAtten; pCompareWeb is not
                // consulted.
                if (ReconType == "EncashLeaves")
                {
                    // NULL Ench_ values for the month are zeroed first so that the subtraction
                    // below yields a number rather than NULL, which would drop the employee from
                    // the select.
                    mSqlQuery.Append(" Update MonthlyAtten set ");
                    // pLeaveType must be one of these ten atten column names. Each maps to its
                    // Ench_ column here, in the select expression and in the where condition, so
                    // the three lists must stay in step.
                    if (pLeaveType == "skench") mSqlQuery.Append(" Ench_SL=0 where Ench_SL is null ");
                    if (pLeaveType == "clench") mSqlQuery.Append(" Ench_CL=0 where Ench_CL is null ");
                    if (pLeaveType == "plench") mSqlQuery.Append(" Ench_PL=0 where Ench_PL is null ");
                    if (pLeaveType == "coench") mSqlQuery.Append(" Ench_COM=0 where Ench_COM is null ");
                    if (pLeaveType == "otench") mSqlQuery.Append(" Ench_OL=0 where Ench_OL is null ");
                    if (pLeaveType == "L1_ench") mSqlQuery.Append(" Ench_L1=0 where Ench_L1 is null ");
                    if (pLeaveType == "L2_ench") mSqlQuery.Append(" Ench_L2=0 where Ench_L2 is null ");
                    if (pLeaveType == "L3_ench") mSqlQuery.Append(" Ench_L3=0 where Ench_L3 is null ");
                    if (pLeaveType == "L4_ench") mSqlQuery.Append(" Ench_L4=0 where Ench_L4 is null ");
                    if (pLeaveType == "L5_ench") mSqlQuery.Append(" Ench_L5=0  where Ench_L5 is null ");

                    mSqlQuery.Append(" and MonthlyAtten.mnth_year=? ");

                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    #region "Retreiving Record"

                    mSqlQuery.Clear();

                    // EnchDays is atten.<pLeaveType> minus the posted Ench_ value. For example,
                    // atten.plench of 5 and Ench_PL of 3 give 2, while atten 1 against Ench 3
                    // gives -2; both are kept because they are nonzero.
                    mSqlQuery.Append(" select empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");
                    mSqlQuery.Append(pLeaveType);
                    if (pLeaveType == "skench") mSqlQuery.Append(" - MonthlyAtten.Ench_SL) ");
                    if (pLeaveType == "clench") mSqlQuery.Append(" - MonthlyAtten.Ench_CL) ");
                    if (pLeaveType == "plench") mSqlQuery.Append(" - MonthlyAtten.Ench_PL) ");
                    if (pLeaveType == "coench") mSqlQuery.Append(" - MonthlyAtten.Ench_COM) ");
                    if (pLeaveType == "otench") mSqlQuery.Append(" - MonthlyAtten.Ench_OL) ");
                    if (pLeaveType == "L1_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L1) ");
                    if (pLeaveType == "L2_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L2) ");
                    if (pLeaveType == "L3_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L3) ");
                    if (pLeaveType == "L4_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L4) ");
                    if (pLeaveType == "L5_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L5) ");
                    mSqlQuery.Append("  as EnchDays, ");
                    mSqlQuery.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                    // The AppType literal is built the same way as in the other branches, with
                    // quotes doubled and null turned into ''.
                    mSqlQuery.Append(" as AppType FROM empinfo INNER JOIN atten ON empinfo.emp_code = atten.emp_code ");
                    // Employees lacking a MonthlyAtten row for the month are excluded by the
                    // MonthlyAtten.mnth_year condition, just as in the increment query.
                    mSqlQuery.Append(" Left Join MonthlyAtten ON atten.emp_code=MonthlyAtten.emp_code ");
                    mSqlQuery.Append(" where atten.mnth_year= ? ");
                    mSqlQuery.Append(" and MonthlyAtten.mnth_year= ? ");
                    mSqlQuery.Append(" and (atten.");
                    mSqlQuery.Append(pLeaveType);
                    if (pLeaveType == "skench") mSqlQuery.Append(" - MonthlyAtten.Ench_SL) <> 0 ");
                    if (pLeaveType == "clench") mSqlQuery.Append(" - MonthlyAtten.Ench_CL) <> 0 ");
                    if (pLeaveType == "plench") mSqlQuery.Append(" - MonthlyAtten.Ench_PL) <> 0 ");
                    if (pLeaveType == "coench") mSqlQuery.Append(" - MonthlyAtten.Ench_COM) <> 0 ");
                    if (pLeaveType == "otench") mSqlQuery.Append(" - MonthlyAtten.Ench_OL) <> 0 ");
                    if (pLeaveType == "L1_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L1) <> 0 ");
                    if (pLeaveType == "L2_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L2) <> 0 ");
                    if (pLeaveType == "L3_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L3) <> 0 ");
                    if (pLeaveType == "L4_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L4) <> 0 ");
                    if (pLeaveType == "L5_ench") mSqlQuery.Append(" - MonthlyAtten.Ench_L5) <> 0 ");

                    // The filter must be empty or begin with " and"; it is appended after the
                    // nonzero condition.
                    mSqlQuery.Append(mFilterCond);

                    #endregion

                    #region "Insertion Record"

                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    // The two month parameters fill atten's placeholder first, then
                    // MonthlyAtten's, following their order in the text.
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    mSqlQuery.Clear();
                    // Encashment rows are tagged separately from the other branches, for example
                    // "[#LeaveAdjusted-SL-Encash-PAY#]". Only rows with this exact Remark are
                    // removed by the delete below.
                    Remark = @"[#LeaveAdjusted-" + pLeaveTypeCollection + @"-Encash-PAY#]";
                    mSqlQuery.Append(" Delete from LeaveAdjTrans where mnth_year=? ");
                    mSqlQuery.Append(" and Remark=? ");
                    // The same subquery restriction applies here: the filter may refer only to
                    // empinfo columns.
                    if (mFilterCond != string.Empty)
                    {
                        mSqlQuery.Append(" and emp_code in (select emp_code from empinfo where 1=1 ");
                        mSqlQuery.Append(mFilterCond);
                        mSqlQuery.Append(" ) ");
                    }
                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = Remark;

                    // This delete also runs when the select returned no rows.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    mSqlQuery.Clear();

                    if (mDataSet != null)
                    {
                        mDV.Table = mDataSet.Tables[0];

                        if (mDV.Count > 0)
                        {

                            // One insert is made per selected employee, using the same column
                            // layout and parameter order as the other branches.
                            for (int j = 0; j < mDV.Table.Rows.Count; j++)
                            {
                                mSqlQuery.Clear();
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                        mSqlQuery.Append(" INSERT into dbo.LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");    //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");      //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;

                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12                                       
                                        mSqlQuery.Append(" ?, ? ) ");        //14                                      
                                        break;
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;
                                }
                                mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();

                                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@RequestDt", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@EnchDays", OleDbType.Double);
                                mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt);
                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_Date", OleDbType.VarChar);
                                // A new TransNo is taken for this row after the previous insert.
                                NoOfRecord = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                mCmd1.Parameters["@TransNo"].Value = NoOfRecord;
                                mCmd1.Parameters["@RequestDt"].Value = (new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second));
                                mCmd1.Parameters["@emp_code"].Value = mDV[j]["emp_code"].ToString();
                                // EnchDays is stored exactly as computed, positive or negative,
                                // without the sign flip used for increments.
                                if (Convert.ToDouble(mDV[j]["EnchDays"].ToString()) > 0)
                                {
                                    mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(mDV[j]["EnchDays"].ToString());
                                }
                                else
                                {
                                    mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(mDV[j]["EnchDays"].ToString());
                                }                                
                                mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                mCmd1.Parameters["@AppType"].Value = mDV[j]["AppType"].ToString();
                                mCmd1.Parameters["@mnth_year"].Value = mDV[j]["mnth_year"].ToString();
                                mCmd1.Parameters["@Remark"].Value = Remark;
                                // Encashment rows are the only ones given AdjType 1.
                                mCmd1.Parameters["@AdjType"].Value = 1;
                                mCmd1.Parameters["@AppStatus"].Value = "A";
                                mCmd1.Parameters["@IsEditable"].Value = "N";
                                mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                // The approval remark text is the same one the late-mark branch
                                // uses; the Remark tag is what tells the two apart.
                                mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Adjustments posted";
                                mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second);


                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            }
                        }
                    }

                    #endregion
                }
                // Late marks are read straight from MonthlyAtten, with no atten join, no NULL
                // zeroing and no name mapping, so pLeaveType must be a MonthlyAtten column name.
                if (ReconType == "LateMarkLeaves")
                {
                    #region "Retreiving Record"

                    mSqlQuery.Clear();

                    // EnchDays is the MonthlyAtten column value itself; for example, 1.5 is posted
                    // as 1.5.
                    mSqlQuery.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, MonthlyAtten.mnth_year, MonthlyAtten.");
                    mSqlQuery.Append(pLeaveType);
                    mSqlQuery.Append("  as EnchDays, ");
                    mSqlQuery.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                    // The single placeholder is the month; the condition below keeps only nonzero
                    // values, which also excludes NULLs.
                    mSqlQuery.Append(" as AppType FROM empinfo INNER JOIN MonthlyAtten ON empinfo.emp_code = MonthlyAtten.emp_code where mnth_year=? ");
                    mSqlQuery.Append(" and MonthlyAtten.");
                    mSqlQuery.Append(pLeaveType);
                    mSqlQuery.Append(" <> 0");
                    // The filter is appended after the nonzero test and must start with " and" or
                    // be empty.
                    mSqlQuery.Append(mFilterCond);

                    #endregion

                    #region "Insertion Record"

                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    // One parameter is needed, matching the one placeholder in the text.
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;

                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    mSqlQuery.Clear();
                    // Late-mark rows get their own tag, for example "[#LeaveAdjusted-SL-LM-PAY#]",
                    // so rerunning this branch replaces only its own rows.
                    Remark = @"[#LeaveAdjusted-" + pLeaveTypeCollection + @"-LM-PAY#]";
                    mSqlQuery.Append(" Delete from LeaveAdjTrans where mnth_year=? ");
                    mSqlQuery.Append(" and Remark=? ");
                    if (mFilterCond != string.Empty)
                    {
                        mSqlQuery.Append(" and emp_code in (select emp_code from empinfo where 1=1 ");
                        mSqlQuery.Append(mFilterCond);
                        mSqlQuery.Append(" ) ");
                    }
                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = Remark;

                    // The delete runs before the inserts and regardless of how many rows were
                    // selected.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
     
                    mSqlQuery.Clear();

                    if (mDataSet != null)
                    {
                        mDV.Table = mDataSet.Tables[0];

                        if (mDV.Count > 0)
                        {

                            // One row is inserted per employee with a nonzero late-mark value.
                            for (int j = 0; j < mDV.Table.Rows.Count; j++)
                            {
                                mSqlQuery.Clear();
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                        mSqlQuery.Append(" INSERT into dbo.LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");    //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");      //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14

                                        break;

                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12                                       
                                        mSqlQuery.Append(" ?, ? ) ");        //14                                      
                                        break;
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;
                                }
                                mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();

                                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@RequestDt", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@EnchDays", OleDbType.Double);
                                mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt);
                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_Date", OleDbType.VarChar);
                                // TransNo is looked up again for each row, after the earlier
                                // insert.
                                NoOfRecord = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                mCmd1.Parameters["@TransNo"].Value = NoOfRecord;
                                mCmd1.Parameters["@RequestDt"].Value = (new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second));
                                mCmd1.Parameters["@emp_code"].Value = mDV[j]["emp_code"].ToString();
                                // The late-mark value keeps its sign, unlike the increment branch.
                                mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(mDV[j]["EnchDays"].ToString());
                                mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                mCmd1.Parameters["@AppType"].Value = mDV[j]["AppType"].ToString();
                                mCmd1.Parameters["@mnth_year"].Value = mDV[j]["mnth_year"].ToString();
                                mCmd1.Parameters["@Remark"].Value = Remark;
                                // AdjType 2 is the same value the increment and used-leave
                                // branches write.
                                mCmd1.Parameters["@AdjType"].Value = 2;
                                mCmd1.Parameters["@AppStatus"].Value = "A";
                                mCmd1.Parameters["@IsEditable"].Value = "N";
                                mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Adjustments posted";
                                mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second);


                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            }
                        }
                    }

                    #endregion
                }
                // For used leave, atten and MonthlyAtten share the same column name, so pLeaveType
                // names both sides and one mapping list serves for zeroing and comparing.
                if (ReconType == "UsedLeaves")
                {
                    // NULLs in the MonthlyAtten column are zeroed for the month first, so the
                    // subtraction below gives a number and the employee is not dropped.
                    mSqlQuery.Append(" Update MonthlyAtten set ");
                    // pLeaveType must be one of these ten names; each name's lines here, in the
                    // select and in the where clause must stay in step.
                    if (pLeaveType == "sk_leave") mSqlQuery.Append(" sk_leave=0 where sk_leave is null ");
                    if (pLeaveType == "cas_leave") mSqlQuery.Append(" cas_leave=0 where cas_leave is null ");
                    if (pLeaveType == "priv_leave") mSqlQuery.Append(" priv_leave=0 where priv_leave is null ");
                    if (pLeaveType == "compen_leave_enjoy") mSqlQuery.Append(" compen_leave_enjoy=0 where compen_leave_enjoy is null ");
                    if (pLeaveType == "OthLeave") mSqlQuery.Append(" OthLeave=0 where OthLeave is null ");
                    if (pLeaveType == "L1") mSqlQuery.Append(" L1=0 where L1 is null ");
                    if (pLeaveType == "L2") mSqlQuery.Append(" L2=0 where L2 is null ");
                    if (pLeaveType == "L3") mSqlQuery.Append(" L3=0 where L3 is null ");
                    if (pLeaveType == "L4") mSqlQuery.Append(" L4=0 where L4 is null ");
                    if (pLeaveType == "L5") mSqlQuery.Append(" L5=0  where L5 is null ");

                    mSqlQuery.Append(" and MonthlyAtten.mnth_year=? ");

                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    #region "Retreiving Record"

                    mSqlQuery.Clear();

                    // EnchDays is the atten value minus the MonthlyAtten value; for example,
                    // atten.cas_leave of 3 and MonthlyAtten.cas_leave of 1 give 2, and the reverse
                    // gives -2.
                    mSqlQuery.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");
                    mSqlQuery.Append(pLeaveType);
                    if (pLeaveType == "sk_leave") mSqlQuery.Append(" - MonthlyAtten.sk_leave) ");
                    if (pLeaveType == "cas_leave") mSqlQuery.Append(" - MonthlyAtten.cas_leave) ");
                    if (pLeaveType == "priv_leave") mSqlQuery.Append(" - MonthlyAtten.priv_leave) ");
                    if (pLeaveType == "compen_leave_enjoy") mSqlQuery.Append(" - MonthlyAtten.compen_leave_enjoy) ");
                    if (pLeaveType == "OthLeave") mSqlQuery.Append(" - MonthlyAtten.OthLeave) ");
                    if (pLeaveType == "L1") mSqlQuery.Append(" - MonthlyAtten.L1) ");
                    if (pLeaveType == "L2") mSqlQuery.Append(" - MonthlyAtten.L2) ");
                    if (pLeaveType == "L3") mSqlQuery.Append(" - MonthlyAtten.L3) ");
                    if (pLeaveType == "L4") mSqlQuery.Append(" - MonthlyAtten.L4) ");
                    if (pLeaveType == "L5") mSqlQuery.Append(" - MonthlyAtten.L5) ");
                    mSqlQuery.Append("  as EnchDays, ");
                    mSqlQuery.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                    mSqlQuery.Append(" as AppType FROM empinfo INNER JOIN atten ON empinfo.emp_code = atten.emp_code ");
                    // As in the other branches, the where test on MonthlyAtten.mnth_year excludes
                    // employees without a MonthlyAtten row for the month.
                    mSqlQuery.Append(" Left Join MonthlyAtten ON atten.emp_code=MonthlyAtten.emp_code ");

                    mSqlQuery.Append(" where atten.mnth_year= ? ");
                    mSqlQuery.Append(" and MonthlyAtten.mnth_year= ? ");
                    // Only employees whose two values differ produce a row; an equal pair such as
                    // 2 and 2 yields 0 and is skipped.
                    mSqlQuery.Append(" and (atten.");
                    mSqlQuery.Append(pLeaveType);
                    if (pLeaveType == "sk_leave") mSqlQuery.Append(" - MonthlyAtten.sk_leave) <> 0 ");
                    if (pLeaveType == "cas_leave") mSqlQuery.Append(" - MonthlyAtten.cas_leave) <> 0 ");
                    if (pLeaveType == "priv_leave") mSqlQuery.Append(" - MonthlyAtten.priv_leave) <> 0 ");
                    if (pLeaveType == "compen_leave_enjoy") mSqlQuery.Append(" - MonthlyAtten.compen_leave_enjoy) <> 0 ");
                    if (pLeaveType == "OthLeave") mSqlQuery.Append(" - MonthlyAtten.OthLeave) <> 0 ");
                    if (pLeaveType == "L1") mSqlQuery.Append(" - MonthlyAtten.L1) <> 0 ");
                    if (pLeaveType == "L2") mSqlQuery.Append(" - MonthlyAtten.L2) <> 0 ");
                    if (pLeaveType == "L3") mSqlQuery.Append(" - MonthlyAtten.L3) <> 0 ");
                    if (pLeaveType == "L4") mSqlQuery.Append(" - MonthlyAtten.L4) <> 0 ");
                    if (pLeaveType == "L5") mSqlQuery.Append(" - MonthlyAtten.L5) <> 0 ");

                    // The filter must start with " and" or be empty.
                    mSqlQuery.Append(mFilterCond);

                    #endregion

                    #region "Insertion Record"

                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    // The parameters follow placeholder order: atten's month first, then
                    // MonthlyAtten's.
                    mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    mSqlQuery.Clear();
                    // Used-leave rows are tagged, for example, "[#LeaveAdjusted-SL-Used-PAY#]",
                    // which keeps them separate from the encashment and late-mark rows of the same
                    // month.
                    Remark = @"[#LeaveAdjusted-" + pLeaveTypeCollection + @"-Used-PAY#]";

                    mSqlQuery.Append(" Delete from LeaveAdjTrans where mnth_year=? ");
                    mSqlQuery.Append(" and Remark=? ");
                    // A non-empty filter limits the delete to matching employees and may refer
                    // only to empinfo columns.
                    if (mFilterCond != string.Empty)
                    {
                        mSqlQuery.Append(" and emp_code in (select emp_code from empinfo where 1=1 ");
                        mSqlQuery.Append(mFilterCond);
                        mSqlQuery.Append(" ) ");
                    }
                    mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = Remark;

                    // The month's earlier used-leave rows are removed before reinserting, even if
                    // the select returned nothing.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    mSqlQuery.Clear();

                    if (mDataSet != null)
                    {
                        mDV.Table = mDataSet.Tables[0];

                        if (mDV.Count > 0)
                        {

                            // Each differing employee gets one inserted row in the same
                            // fourteen-column layout.
                            for (int j = 0; j < mDV.Table.Rows.Count; j++)
                            {
                                mSqlQuery.Clear();
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                        mSqlQuery.Append(" INSERT into dbo.LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");    //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");      //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;

                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12                                       
                                        mSqlQuery.Append(" ?, ? ) ");        //14                                      
                                        break;
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                        mSqlQuery.Append(" INSERT into LeaveadjTrans ");
                                        mSqlQuery.Append(" (TransNo,RequestDt,emp_code, ");
                                        mSqlQuery.Append(" EnchDays,UserAppType,AppType, ");
                                        mSqlQuery.Append(" mnth_year,Remark,AdjType, ");
                                        mSqlQuery.Append(" AppStatus,IsEditable,Appr_emp_code, ");
                                        mSqlQuery.Append(" Appr_Remark,Appr_Date) ");
                                        mSqlQuery.Append(" Values ");
                                        mSqlQuery.Append(" ( ?, ?, ?, ");      //3
                                        mSqlQuery.Append(" ?, ?, ?, ");      //6
                                        mSqlQuery.Append(" ?, ?, ?, ");      //9
                                        mSqlQuery.Append(" ?, ?, ?, ");     //12
                                        mSqlQuery.Append(" ?, ? ) ");        //14
                                        break;
                                }
                                mCmd1.CommandText = mSqlQuery.ToString(); mCmd1.Parameters.Clear();

                                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@RequestDt", OleDbType.DBTimeStamp);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@EnchDays", OleDbType.Double);
                                mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt);
                                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Appr_Date", OleDbType.VarChar);
                                // TransNo is taken again for every row, after the preceding
                                // insert.
                                NoOfRecord = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                mCmd1.Parameters["@TransNo"].Value = NoOfRecord;
                                mCmd1.Parameters["@RequestDt"].Value = (new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second));
                                mCmd1.Parameters["@emp_code"].Value = mDV[j]["emp_code"].ToString();
                                // The difference is stored with its sign unchanged.
                                mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(mDV[j]["EnchDays"].ToString());
                                mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                mCmd1.Parameters["@AppType"].Value = mDV[j]["AppType"].ToString();
                                mCmd1.Parameters["@mnth_year"].Value = mDV[j]["mnth_year"].ToString();
                                mCmd1.Parameters["@Remark"].Value = Remark;
                                mCmd1.Parameters["@AdjType"].Value = 2;
                                mCmd1.Parameters["@AppStatus"].Value = "A";
                                mCmd1.Parameters["@IsEditable"].Value = "N";
                                mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                // Used-leave rows carry their own approval remark text, distinct
                                // from the other branches.
                                mCmd1.Parameters["@Appr_Remark"].Value = "Leave Adjusted while process";
                                mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, currDate.Hour, currDate.Minute, currDate.Second);


                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            }
                        }
                    }

                    #endregion
                }
            }
        }
    }
}
