/*
 * Imports one employee's time-sheet DataTable and reads time-sheet data back for reports. The
 * import runs as a single transaction: one master row goes into TimeSheetMast, one detail row per
 * input row into TimeSheetMastList, and one row per project and day with nonzero hours into
 * DayWisePropSum, all tied together by the same SheetMastId. The other methods read a sheet's date
 * range from TimeSheetDef, sum an employee's hours for a date, and build database-specific report
 * queries over DayWisePropSum joined to approved TimeSheetMast rows. Every method obtains mCmd1
 * through BraneBex.GetCommand and rebuilds the shared sb builder. Failures are stored in the ex
 * field rather than thrown.
 */
namespace ValsaRel
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Data.OleDb;
    using System.Data;
    using PelriZa.Interface;
    using System.Data.Common;
    using WebConnection;
    using TorriTix;
    using Microsoft.VisualBasic;
    using static Microsoft.VisualBasic.Conversion;

    public partial class TimeSheet
    {
        /// <summary>
        /// Saves tempdt as a new time sheet for the range mFromDate..mTodate, using the instance
        /// fields (SheetId, IsEditable, AppStatus, Remark, ApproveDate, MasterType and others) for
        /// the master row. Returns true after commit, or false after rollback with the exception
        /// kept in ex. Because the command text uses positional ? markers, OleDb binds parameters
        /// by the order they are added, so each Parameters.Add block must follow its column list
        /// exactly.
        /// </summary>
        public bool SaveTimeSheeetMastImportFile(DataTable tempdt, DateTime mFromDate, DateTime mTodate)
        {
            try
            {
                //First saving TimeSheetMast
                // Transaction with insert in two tables TimeSheetMast, TimeSheetMastList 
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);



                sb.Append(" Insert into TimeSheetMast (SheetId, emp_code, IsEditable, AppDate,");
                sb.Append(" AppTime, ApproveDate, ApproveTime, AppStatus, Remark, SubmitToHOD1, ");
                sb.Append(" SheetMastId) ");
                sb.Append(" Values ( ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ");

                // One SheetMastId is taken before any insert and reused for the master row, every
                // detail row and every DayWisePropSum row, which is how the three tables are
                // linked.
                SheetMastId = DbCommon.GetMaxID("TimeSheetMast", "SheetMastId", mProvider);
                mCmd1.CommandText = sb.ToString();
                // Clearing is needed because mCmd1 is reused for all three inserts, and stale
                // parameters would shift the positional binding.
                mCmd1.Parameters.Clear();

                

                // Add Paremeters 
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer);
                // The names only label the parameters; the eleven Add calls must stay in the same
                // order as the eleven columns of the INSERT above.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@IsEditable", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@AppDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@AppTime", BraneBex.OleDbDateTime());

                mCmd1.Parameters.Add("@ApproveDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ApproveTime", BraneBex.OleDbDateTime());

                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SubmitToHOD1", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);

                //nullable
                mCmd1.Parameters["@ApproveDate"].IsNullable = true;
                // Both approval columns may be null, since a freshly imported sheet need not carry
                // approval values.
                mCmd1.Parameters["@ApproveTime"].IsNullable = true;

                // Assign values for Paremeters 
                mCmd1.Parameters["@SheetId"].Value = SheetId;
                // The employee code is read only from the first row, so all rows are assumed to
                // belong to one employee. An empty tempdt throws here, and the catch then returns
                // false. A blank code becomes "0" before Val parses it.
                mCmd1.Parameters["@emp_code"].Value = Val(tempdt.Rows[0]["EmpCode"].ToString()==""?"0": tempdt.Rows[0]["EmpCode"].ToString());
                mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                // AppDate holds only today's date, while AppTime gets the full timestamp from
                // GlobalFunctions.getDateTimeNow.
                mCmd1.Parameters["@AppDate"].Value = System.DateTime.Now.Date;
                mCmd1.Parameters["@AppTime"].Value = GlobalFunctions.getDateTimeNow();
                // Nullable fields are unwrapped into the parameter, or DBNull.Value is used when
                // they are empty, because a null parameter value would not be sent as SQL NULL.
                if (ApproveDate.HasValue)
                {
                    mCmd1.Parameters["@ApproveDate"].Value = ApproveDate;
                }
                else
                {
                    mCmd1.Parameters["@ApproveDate"].Value = System.DBNull.Value;
                }

                if (ApproveTime.HasValue)
                {
                    mCmd1.Parameters["@ApproveTime"].Value = ApproveTime;
                }
                else
                {
                    mCmd1.Parameters["@ApproveTime"].Value = System.DBNull.Value;
                }
                mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                mCmd1.Parameters["@Remark"].Value = Remark;
                mCmd1.Parameters["@SubmitToHOD1"].Value = SubmitToHOD1;
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;

                // The transaction starts only once the master parameters are built, so the master
                // insert, every detail insert and every summary insert commit or roll back
                // together.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                // The same builder is emptied and reused for the detail INSERT statement.
                sb.Clear();
                sb.Append("INSERT INTO TimeSheetMastList(EffectiveDt, ActualDt, ");
                sb.Append(" FromTime, ToTime, workHrs, TSRemark, Invoiceable, ItemVal, ");
                sb.Append(" SheetMastId, ProjId, SrNo) VALUES(");
                sb.Append(" ?, ?, ");
                sb.Append(" ?, ?, ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?)");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();



                // Add Paremeters 
                mCmd1.Parameters.Add("@EffectiveDt", OleDbType.Date);
                // The order again matches the eleven columns listed in the detail INSERT
                // statement.
                mCmd1.Parameters.Add("@ActualDt", OleDbType.Date);
                mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@workHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@TSRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Invoiceable", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ItemVal", OleDbType.Double);

                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ProjId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);


                // Each input row becomes one TimeSheetMastList row under the same SheetMastId.
                for (int i = 0; i <= tempdt.Rows.Count - 1; i++)
                {
                    // SrNo is looked up again for each row, just before that row's insert.
                    SrNo = DbCommon.GetMaxID("TimeSheetMastList", "SrNo", mProvider);
                   

                    // Assign values for Paremeters 
                    mCmd1.Parameters["@EffectiveDt"].Value =Convert.ToDateTime(tempdt.Rows[i]["Effectivedate"].ToString());
                    // Both dates are parsed from the cell text with Convert.ToDateTime under the
                    // current culture, so a blank or unparsable date throws and the whole import
                    // rolls back.
                    mCmd1.Parameters["@ActualDt"].Value = Convert.ToDateTime(tempdt.Rows[i]["Actualdate"].ToString());
                    // ToTime may be null on every row, whether times are hidden or simply left
                    // blank.
                    mCmd1.Parameters["@ToTime"].IsNullable = true;

                    // When TssShowFromToTime is false, any times in the input are ignored and both
                    // columns are stored as null.
                    if (!TssShowFromToTime)
                    {
                        mCmd1.Parameters["@FromTime"].IsNullable = true;
                        mCmd1.Parameters["@FromTime"].Value = System.DBNull.Value;
                        mCmd1.Parameters["@ToTime"].Value = System.DBNull.Value;
                    }
                    else {
                        // With times shown, Fromtime must parse, but a blank Totime is stored as
                        // null instead of failing.
                        mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(tempdt.Rows[i]["Fromtime"].ToString());
                        if (tempdt.Rows[i]["Totime"].ToString() == "")
                        {
                            mCmd1.Parameters["@ToTime"].Value = System.DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(tempdt.Rows[i]["Totime"].ToString());
                        }
                    }
                    
                    // Appending "" turns a DBNull cell into an empty string, so Val yields 0 hours
                    // for it. For example, "7.5" becomes 7.5.
                    mCmd1.Parameters["@workHrs"].Value = Val(tempdt.Rows[i]["TotalworkHrs"] + "");
                    mCmd1.Parameters["@TSRemark"].Value = Convert.ToString(tempdt.Rows[i]["Remark"] + "");
                    
                    // Blank Invoiceable, ItemVal and Project cells are replaced by "0" before Val,
                    // so each of them is stored as 0.
                    mCmd1.Parameters["@Invoiceable"].Value =Val(tempdt.Rows[i]["Invoiceable"].ToString()==""?"0": tempdt.Rows[i]["Invoiceable"].ToString());
                    mCmd1.Parameters["@ItemVal"].Value = Val(tempdt.Rows[i]["ItemVal"].ToString()==""? "0": tempdt.Rows[i]["ItemVal"].ToString());

                    mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                    mCmd1.Parameters["@ProjId"].Value = Val(tempdt.Rows[i]["Project"].ToString()==""?"0": tempdt.Rows[i]["Project"].ToString());
                    mCmd1.Parameters["@SrNo"].Value = SrNo;


                    // Runs the detail insert inside the transaction opened for the master row,
                    // reusing the parameter objects with this row's values.
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // Now start to save in DayWityPropSum
                DataView view = new DataView(tempdt);
                // ToTable(true, "Project") keeps one row per distinct Project value, and these
                // rows drive the per-project daily totals below.
                DataTable distinctValues = view.ToTable(true, "Project");

                sb.Clear();
                sb.Append(" INSERT INTO DayWisePropSum ");
                sb.Append(" (EmpCode, TransDate, MasterType, MasterVal, MasterText, ");
                sb.Append(" DayFactor,ReportFactor, SheetMastId) VALUES ");
                // There are eight positional markers, bound in the order EmpCode, TransDate,
                // MasterType, MasterVal, MasterText, DayFactor, ReportFactor, SheetMastId.
                sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?) ");



                mCmd1.CommandText = sb.ToString();
                // The detail parameters are removed so that only the eight summary parameters bind
                // to this statement.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                mCmd1.Parameters.Add("@MasterText", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                mCmd1.Parameters.Add("@ReportFactor", OleDbType.Currency);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);


                // 2. Loop from date 1 to date 2
                double mTotalHours;
                // Both ends are inclusive, so a range from the 1st to the 3rd produces three days.
                // If mFromDate is after mTodate, no summary rows are written.
                for (DateTime date = mFromDate; date <= mTodate; date = date.AddDays(1))
                {
                    for (int iProj = 0; iProj <= distinctValues.Rows.Count - 1; iProj++)
                    {
                        // Sums TotalworkHrs for one project on one day using a DataTable
                        // expression. The date must appear as #MM/dd/yyyy# in invariant culture
                        // for the filter to parse. For example, rows for project 5 on 03/02 with
                        // 3.5 and 4 hours give 7.5. If no rows match, Compute returns DBNull,
                        // which the +"" and Val steps turn into 0.
                        mTotalHours = Val(tempdt.Compute("SUM(TotalworkHrs)","Project=" + Convert.ToInt32(Conversion.Val(distinctValues.Rows[iProj][0])) + " AND Effectivedate =#" + date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#") + "");

                        // A project and day with zero total hours gets no DayWisePropSum row.
                        if (mTotalHours != 0)
                        {
                            mCmd1.Parameters["@EmpCode"].Value = tempdt.Rows[iProj]["EmpCode"].ToString();
                            mCmd1.Parameters["@TransDate"].Value = date;
                            // MasterType comes from the instance field and is the same for every
                            // summary row in this import.
                            mCmd1.Parameters["@MasterType"].Value = MasterType;
                            mCmd1.Parameters["@MasterVal"].Value = Val(distinctValues.Rows[iProj]["Project"].ToString()==""?"0": distinctValues.Rows[iProj]["Project"].ToString());
                            mCmd1.Parameters["@MasterText"].Value = "";
                            // DayFactor stores the summed hours for the day, and ReportFactor is
                            // always written as 0 here.
                            mCmd1.Parameters["@DayFactor"].Value = mTotalHours;
                            mCmd1.Parameters["@ReportFactor"].Value = 0;
                            mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;


                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }

                    
                }
                // The commit is reached only if every insert in all three loops succeeded.
                objDB.CommitTrans(true);
                return true;
            }

            catch (Exception excep)
            {
                // Any failure, including a parse error in a single row, rolls back the whole
                // import. The exception is kept in ex for the caller, and false is returned.
                objDB.RollbackTrans(true);
                ex = excep;
                return false;
            }

        }
        /// <summary>
        /// Loads FromDt and ToDt of the TimeSheetDef row whose SheetId is mSheetID into the two ref
        /// arguments. If no row exists or the query fails, both arguments keep the values the
        /// caller passed in, and any exception is left in ex.
        /// </summary>
        public void GetTimeSheetDate(int mSheetID, ref DateTime mFromDate, ref DateTime mTodate)
        {
           
            DbDataReader dbReader = null;
            
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT FromDt, ToDt FROM TimeSheetDef ");
                sb.Append(" WHERE SheetId= ? ");
                
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetId", OleDbType.Integer).Value = mSheetID;

                // ExecReader may return null, so every use of the reader below is guarded.
                dbReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dbReader != null)
                {
                    if (dbReader.HasRows)
                    {
                        // Only the first matching row is used; any further rows with the same
                        // SheetId are ignored.
                        if (dbReader.Read())
                        {
                            mFromDate = Convert.ToDateTime(dbReader["FromDt"]);
                            mTodate = Convert.ToDateTime(dbReader["ToDt"]);
                        }
                    }

                    // The reader is closed on the normal path, and the finally block closes it
                    // again only if an exception left it open.
                    dbReader.Close();
                }
            }

            catch (Exception excep)
            {
                ex = excep;
            }
            finally
            {
                if (dbReader != null)
                {
                    if (!dbReader.IsClosed)
                    {
                        dbReader.Close();
                    }
                }
            }


        }


        /// <summary>
        /// Returns the total workHrs that employee memp_code has on the date in mEffectiveDt,
        /// across all of that employee's sheets. The detail row whose SrNo equals mSrNo is
        /// excluded, and a SrNo that matches no row excludes nothing. Returns 0 when there are no
        /// hours, and also on any error, with the exception kept in ex.
        /// </summary>
        public Double getTimeSheetTotalHours(int mSrNo, int memp_code, string mEffectiveDt)
        {
            DbDataReader dbReader = null;
            Double lTotalHrs = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT Sum(workHrs) As TotalHrs ");
                // The join to TimeSheetMast is what supplies emp_code, because detail rows carry
                // only SheetMastId.
                sb.Append(" FROM TimeSheetMastList INNER JOIN TimeSheetMast ");
                sb.Append(" ON TimeSheetMastList.SheetMastId = TimeSheetMast.SheetMastId  ");
                sb.Append(" WHERE TimeSheetMast.emp_code = ? ");
                sb.Append(" AND TimeSheetMastList.EffectiveDt = ? ");
                sb.Append(" AND TimeSheetMastList.SrNo <> ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = memp_code;
                // The date string is parsed with the current culture, so text that does not parse
                // throws and the method returns 0.
                mCmd1.Parameters.Add("@EffectiveDt", OleDbType.Date).Value = Convert.ToDateTime(mEffectiveDt);  
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = mSrNo;

                
                dbReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dbReader != null)
                {
                    // A SUM query yields a single row even when nothing matches, with a NULL value
                    // then. Appending "" turns that NULL into "", and Val turns it into 0.
                    if (dbReader.HasRows)
                    {
                        dbReader.Read();
                        lTotalHrs = Val(dbReader["TotalHrs"]+"");
                    }

                    dbReader.Close();
                }
                return lTotalHrs;

            }

            catch (Exception excep)
            {
                ex = excep;
                return 0;
            }
            finally
            {
                if (dbReader != null)
                {
                    if (!dbReader.IsClosed)
                    {
                        dbReader.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Returns one row per month with label, setupval, dayfactor, empcount and monthNo, taken
        /// from approved sheets of active employees. setupval is the sum of emppay column pVariable
        /// over the employees who have hours in that month. Returns null on an invalid column name
        /// or on any failure, with ex set.
        /// </summary>
        public DataTable GetTimeSheetAverageRevenue(string pVariable, DateTime pFromDt, DateTime pToDt, string pCallFrom = "", int pApr_emp_code = 0)
        {
            DataTable dtData = new DataTable();
            try
            {
                // pVariable is pasted into the SQL as a column name, so only a plain identifier is
                // accepted. For example, "basic_pay" passes, while "pay;x" or "a.b" are rejected.
                if (!System.Text.RegularExpressions.Regex.IsMatch(pVariable ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    ex = new ArgumentException("Invalid column name.", "pVariable");
                    return null;
                }

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // Each supported database gets its own month-name and month-number functions. For
                // any other database type, sb stays empty.
                switch (BraneBex.GDatabaseType)
                {
                    
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // The inner query yields one row per month and employee, with that
                        // employee's summed dayfactor and emppay value. The outer query sums these
                        // rows per month and counts the employees. For example, two employees in
                        // March with 40 and 30 hours and setup values 1000 and 2000 give setupval
                        // 3000, dayfactor 70 and empcount 2.
                        sb.Append(" SELECT label, sum(setupval) setupval, sum(dayfactor) dayfactor, count(emp_code) empcount, monthNo FROM ( ");
                        sb.Append(" SELECT convert(varchar(3),DATENAME(MONTH, DayWisePropSum.transdate)) label, ");
                        sb.Append(" emppay." + pVariable + " setupval , sum(DayWisePropSum.dayfactor) dayfactor, TimeSheetMast.emp_code ");
                        sb.Append(" , month(DayWisePropSum.transdate) monthNo ");
                        sb.Append(" FROM DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=TimeSheetMast.sheetmastid ");
                        sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DayWisePropSum.empcode ");
                        sb.Append(" INNER JOIN emppay on TimeSheetMast.emp_code=emppay.emp_code ");
                        // The four ? markers bind in order to from-date, to-date, from-date and
                        // to-date. An employee is included only if they joined by the range start
                        // and left no earlier than the range end.
                        sb.Append(" WHERE transdate >= ? AND transdate <= ? ");
                        sb.Append(" AND TimeSheetMast.appstatus='A' ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? and empinfo.empstatus='A' ");

                        // For "HOD" callers, results are limited to employees whose TimeSheet
                        // workflow approver, at an approval level above 1, is pApr_emp_code. The
                        // integer is written directly into the SQL text.
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        // Rows are grouped by month only, not by year, so the same month from
                        // different years within the range falls into one row.
                        sb.Append(" GROUP BY DATENAME(MONTH,DayWisePropSum.transdate),FORMAT(DayWisePropSum.transdate,'MM') ");
                        sb.Append(" , month(DayWisePropSum.transdate), TimeSheetMast.emp_code, emppay." + pVariable + " ) Emps ");
                        sb.Append(" GROUP BY label, monthNo Order By monthNo ");
                        break;
                    // Oracle uses to_char with 'Mon' for the three-letter label and EXTRACT for
                    // the month number, and otherwise mirrors the SQL Server query.
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        sb.Append(" SELECT label, sum(setupval) setupval, sum(dayfactor) dayfactor, count(emp_code) empcount, monthNo FROM ( ");
                        sb.Append(" SELECT (to_char(DayWisePropSum.transdate, 'Mon')) label, ");
                        sb.Append(" emppay." + pVariable + " setupval , sum(DayWisePropSum.dayfactor) dayfactor, TimeSheetMast.emp_code ");
                        sb.Append(" , EXTRACT(month FROM DayWisePropSum.transdate) monthNo ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN TimeSheetMast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid = TimeSheetMast.sheetmastid ");
                        sb.Append(" INNER JOIN empinfo ON empinfo.emp_code = DayWisePropSum.empcode ");
                        sb.Append(" INNER JOIN emppay ON TimeSheetMast.emp_code = emppay.emp_code ");
                        sb.Append(" WHERE transdate >= ? AND transdate <= ? ");
                        sb.Append(" AND TimeSheetMast.appstatus= 'A' ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY (to_char(DayWisePropSum.transdate,'Mon')) , to_number(to_char(DayWisePropSum.transdate,'mm')) ");
                        sb.Append(" , EXTRACT(month FROM DayWisePropSum.transdate), TimeSheetMast.emp_code, emppay." + pVariable + " ) Emps ");
                        sb.Append(" GROUP BY label, monthNo Order By monthNo ");
                        break;
                    // MySQL takes the first three letters of MONTHNAME for the label, and
                    // otherwise mirrors the SQL Server query.
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT label, sum(setupval) setupval, sum(dayfactor) dayfactor, count(emp_code) empcount, monthNo FROM ( ");
                        sb.Append(" SELECT LEFT(MONTHNAME(DayWisePropSum.transdate), 3) label, ");
                        sb.Append(" emppay." + pVariable + " setupval , sum(DayWisePropSum.dayfactor) dayfactor, TimeSheetMast.emp_code ");
                        sb.Append(" , month(DayWisePropSum.transdate) monthNo ");
                        sb.Append(" FROM DayWisePropSum inner join TimeSheetMast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=TimeSheetMast.sheetmastid ");
                        sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DayWisePropSum.empcode ");
                        sb.Append(" INNER JOIN emppay on TimeSheetMast.emp_code=emppay.emp_code ");
                        sb.Append(" WHERE transdate >= ? AND transdate <= ? ");
                        sb.Append(" AND TimeSheetMast.appstatus='A' ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? and empinfo.empstatus='A' ");

                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY MONTHNAME(DayWisePropSum.transdate),DATE_FORMAT(DayWisePropSum.transdate,'%m') ");
                        sb.Append(" , month(DayWisePropSum.transdate), TimeSheetMast.emp_code, emppay." + pVariable + " ) Emps ");
                        sb.Append(" GROUP BY label, monthNo Order By monthNo ");
                        break;
                }


                // These four parameters feed the four positional markers in the WHERE clause, in
                // the same order for every database.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@transdate1", OleDbType.Date);
                mCmd1.Parameters["@transdate1"].Value = pFromDt;
                mCmd1.Parameters.Add("@transdate2", OleDbType.Date);
                mCmd1.Parameters["@transdate2"].Value = pToDt;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                mCmd1.Parameters["@do_join"].Value = pFromDt;
                mCmd1.Parameters.Add("@do_left", OleDbType.Date);
                mCmd1.Parameters["@do_left"].Value = pToDt;
                mCmd1.CommandText = sb.ToString();

                dtData = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtData;
            }

            catch (Exception excep)
            {
                ex = excep;
                return null;
            }
        }

        /// <summary>
        /// Returns three rows labelled above180, equal180 and below180. Each row counts the active
        /// employees whose total approved dayfactor over the range is greater than, equal to, or
        /// less than pVariable. The labels stay the same whatever threshold is passed in. Returns
        /// null on failure, with ex set.
        /// </summary>
        public DataTable GetTimeSheetPerformanceCount(decimal pVariable, DateTime pFromDt, DateTime pToDt, string pCallFrom = "", int pApr_emp_code = 0)
        {
            DataTable dtData = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // SQL Server and MySQL share one statement text. The Oracle branch below builds
                // the same text separately.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        #region SQL SERVER statement
                        // Each branch groups DayWisePropSum by employee and keeps the employees
                        // whose summed dayfactor meets the HAVING test. The outer count(*) then
                        // counts them, so a branch with no qualifying employee still yields a row
                        // with value 0.
                        sb.Append(" SELECT 'above180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo   ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus= 'A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        // The threshold is written into the SQL as text rather than bound as a
                        // parameter. Only the date markers use ? placeholders.
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) > ");
                        sb.Append(pVariable);
                        sb.Append(" ) above_t ");
                        // UNION ALL keeps all three labelled rows in the order above, equal,
                        // below.
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT 'equal180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo   ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus='A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) = ");
                        sb.Append(pVariable);
                        sb.Append(" ) equal_t ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT 'below180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        // Here do_join and do_left are not prefixed with empinfo, unlike in the
                        // first two branches.
                        sb.Append(" AND do_join <= ? AND do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus= 'A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) < ");
                        sb.Append(pVariable);
                        sb.Append(" ) below_t ");
                        #endregion
                        break;
                    // Same three-branch statement as the SQL Server and MySQL case.
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        #region ORACLE statement
                        sb.Append(" SELECT 'above180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo   ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus= 'A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) > ");
                        sb.Append(pVariable);
                        sb.Append(" ) above_t ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT 'equal180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo   ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND empinfo.do_join <= ? AND empinfo.do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus='A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) = ");
                        sb.Append(pVariable);
                        sb.Append(" ) equal_t ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT 'below180' label, count(*) value FROM ( SELECT DayWisePropSum.EmpCode ");
                        sb.Append(" FROM DayWisePropSum INNER JOIN empinfo ");
                        sb.Append(" ON DayWisePropSum.EmpCode = empinfo.emp_code INNER JOIN timesheetmast ");
                        sb.Append(" ON DayWisePropSum.sheetmastid=timesheetmast.sheetmastid ");
                        sb.Append(" WHERE DayWisePropSum.transdate >= ? AND DayWisePropSum.transdate <= ? ");
                        sb.Append(" AND do_join <= ? AND do_left >= ? AND empinfo.empstatus='A' ");
                        sb.Append(" AND TimeSheetMast.appstatus= 'A' ");
                        if (pCallFrom == "HOD")
                        {
                            sb.Append(" AND empinfo.emp_code in ( ");
                            sb.Append(" SELECT WorkFlowEmpInfo.emp_code  FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                            sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                            sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1 AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                            sb.Append(pApr_emp_code);
                            sb.Append(" And WorkFlow_Rule.WorkModule_ID = ");
                            sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
                            sb.Append(" ) ");
                        }
                        sb.Append(" GROUP BY DayWisePropSum.EmpCode HAVING sum(DayWisePropSum.dayfactor) < ");
                        sb.Append(pVariable);
                        sb.Append(" ) below_t ");
                        #endregion
                        break;
                }


                // There are twelve positional parameters, four for each UNION branch, in the order
                // from, to, from, to. This repeats the pattern the markers appear in across the
                // three branches.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@transdate1", OleDbType.Date);
                mCmd1.Parameters["@transdate1"].Value = pFromDt;
                mCmd1.Parameters.Add("@transdate2", OleDbType.Date);
                mCmd1.Parameters["@transdate2"].Value = pToDt;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date);
                mCmd1.Parameters["@do_join"].Value = pFromDt;
                mCmd1.Parameters.Add("@do_left", OleDbType.Date);
                mCmd1.Parameters["@do_left"].Value = pToDt;
                mCmd1.Parameters.Add("@transdate3", OleDbType.Date);
                mCmd1.Parameters["@transdate3"].Value = pFromDt;
                mCmd1.Parameters.Add("@transdate4", OleDbType.Date);
                mCmd1.Parameters["@transdate4"].Value = pToDt;
                mCmd1.Parameters.Add("@do_join1", OleDbType.Date);
                mCmd1.Parameters["@do_join1"].Value = pFromDt;
                mCmd1.Parameters.Add("@do_left1", OleDbType.Date);
                mCmd1.Parameters["@do_left1"].Value = pToDt;
                mCmd1.Parameters.Add("@transdate5", OleDbType.Date);
                mCmd1.Parameters["@transdate5"].Value = pFromDt;
                mCmd1.Parameters.Add("@transdate6", OleDbType.Date);
                mCmd1.Parameters["@transdate6"].Value = pToDt;
                mCmd1.Parameters.Add("@do_join2", OleDbType.Date);
                mCmd1.Parameters["@do_join2"].Value = pFromDt;
                mCmd1.Parameters.Add("@do_left2", OleDbType.Date);
                mCmd1.Parameters["@do_left2"].Value = pToDt;
                // GlobalFunctions.getDataTable turns the DataSet from ExecDataSet into the
                // returned table.
                dtData = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtData;
            }

            catch (Exception excep)
            {
                ex = excep;
                return null;
            }
        }
    }
}
