/*
 * Builds and runs the HR-side queries and updates for OT requests in OTApprovalExtn and for daily
 * attendance rows in DailyAtten. The two grid loaders only configure a caller's SqlDataSource with
 * positional "?" parameters and hand it to objDB.GetSqlDataSource, so the bind order must follow
 * the placeholder order in the SQL text. The other methods run through the shared mCmd1 command
 * and objDB directly. UpdateOTDailyAttenHR writes the HR decision into both tables inside one
 * transaction and locks the attendance day. ValidateOTQuaterlyBases checks a new entry against a
 * per-quarter limit by summing stored hours with GetTotalOTHours and normalizing the sum with
 * ConvertToHrs.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using WebConnection;
using PelriZa;
using TorriTix;

namespace ValsaRel
{
    public partial class OT
    {
        /// <summary>
        /// Shared by every method here; each one assigns a new StringBuilder before appending, so
        /// SQL text never carries over between calls.
        /// </summary>
        StringBuilder sb;


        public int ReqId { get; set; }
        public int EmpCode { get; set; }
        public int hod_empCode { get; set; }
        public double OtHrsByHOD { get; set; }
        public double AprOTHrs { get; set; }
        public string Remark { get; set; }
        public string AppStatus { get; set; }
        public string IsEditable { get; set; }
        public DateTime ReqDt { get; set; }
        public DateTime? AprDt { get; set; }
        public double InOTHrsActual { get; set; }
        public double OutOTHrsActual { get; set; }
        public double OTHrsActual { get; set; }
        public double InOTHrsByEMP { get; set; }
        public double OutOTHrsByEMP { get; set; }
        public double OTHrsByEMP { get; set; }
        public double InOTHrsByHOD { get; set; }
        public double OutOTHrsByHOD { get; set; }
        public double AprInOTHrs { get; set; }
        public double AprOutOTHrs { get; set; }
        private string ShiftCode { get; set; }
        private DateTime ShiftInTime { get; set; }
        private DateTime ShiftOutTime { get; set; }
        private DateTime InTime { get; set; }
        private DateTime OutTime { get; set; }
        public int? OTCategoryId { get; set; }
        public decimal ActOTHrs { get; set; }
        public decimal EffectiveHrsOT { get; set; }
        public string DocName { get; set; }
        /// <summary>
        /// Returns approved requests in the date range and, unless mShowOnlyApproved is set, adds
        /// through UNION the attendance days with nonzero OT that have no request row in the range.
        /// mFilterCond is raw SQL appended after a WHERE predicate, so it must be empty or start
        /// with AND. It is also spliced into a subquery that joins only dailyatten, OTApprovalExtn
        /// and empinfo, so it may not name Shifts.
        /// </summary>
        public void GetOTApprovalListForHR(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1,
                                           DateTime mFromDate, DateTime mToDate,
                                           string mFilterCond, bool mShowOnlyApproved, 
                                           string mOTCategoryId, string strEmpStatus)
        {
            try
            {
                sb = new StringBuilder();

                #region OT Request

                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,");
                sb.Append(" OTApprovalExtn.ReqDt AS OTDate, OTApprovalExtn.ReqDt, DailyAtten.Dt, DailyAtten.OtHrs, OTApprovalExtn.OtHrsByHOD, ");
                // OTHrsByHR takes the larger of the attendance hours and the HOD hours, falling
                // back to the HOD value when DailyAtten.OtHrs is null. For example, OtHrs 2 and
                // OtHrsByHOD 3 give 3, while OtHrs 4 and OtHrsByHOD 3 give 4.
                sb.Append(" (CASE WHEN DailyAtten.OtHrs IS NULL THEN OTApprovalExtn.OtHrsByHOD ");
                sb.Append(" WHEN OTApprovalExtn.OtHrsByHOD > DailyAtten.OtHrs THEN OTApprovalExtn.OtHrsByHOD ");
                sb.Append(" ELSE DailyAtten.OtHrs END) AS OTHrsByHR, DailyAtten.InOTApprov, DailyAtten.OutOTApprov,  ");
                sb.Append(" DailyAtten.EffectiveHrsOT, DailyAtten.Daylock, ");
                sb.Append(" Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime ");
                sb.Append(" ,InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                sb.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs,AprOTHrs, ");
                sb.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs ");
                sb.Append(" ,Shifts.OtApprov AS SOtApprov, Shifts.InOtApprov AS SInOtApprov, Shifts.OutOTApprov AS SOutOTApprov  ");
                sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT,DocName ");
                // cFilter is taken from the first WHEN that matches, so order matters. It is 3 if
                // either approval flag is empty, and 4 if either flag is 'Y' on a locked day. It
                // is 1 if a flag is 'N' while the HOD hours are 0, 5 for any other locked day, and
                // 2 otherwise.
                sb.Append(" , case\twhen (DailyAtten.InOTApprov='' Or DailyAtten.OutOTApprov='') Then 3 ");
                sb.Append(" when (DailyAtten.InOTApprov='Y' Or DailyAtten.OutOTApprov='Y') And DailyAtten.Daylock = 1 Then 4  ");
                sb.Append(" when ((DailyAtten.InOTApprov='N' And OTApprovalExtn.OTHrsByHOD = 0 ) Or (DailyAtten.OutOTApprov='N' And OTApprovalExtn.OTHrsByHOD = 0 )) Then 1 ");
                sb.Append(" when DailyAtten.Daylock = 1 Then 5 Else 2 End cFilter ");

                // Shifts is LEFT JOINed here, so a request whose attendance shift has no Shifts
                // row still appears, with null shift columns.
                sb.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                sb.Append(" ON OTApprovalExtn.Emp_code = empinfo.emp_code INNER JOIN DailyAtten ");
                sb.Append(" ON OTApprovalExtn.Emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt LEFT JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                // Only requests with AppStatus 'A' enter this half of the result.
                sb.Append(" WHERE (OTApprovalExtn.AppStatus = 'A') AND ");
                sb.Append(" (OTApprovalExtn.ReqDt >= ? AND OTApprovalExtn.ReqDt <= ?) ");
                sb.Append(mFilterCond);

                // The data source arrives by ref and may hold parameters from an earlier call, so
                // the list is cleared before the first two date placeholders are bound.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@ReqDt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                mSqlDataSource1.SelectParameters.Add("@ReqDt2", TypeCode.DateTime, Convert.ToString(mToDate));
                // Only an empty string skips the category filter; a null mOTCategoryId is not
                // equal to "" and still adds the condition.
                if (mOTCategoryId != "")
                {
                    sb.Append(" AND OTApprovalExtn.OTCategoryId = ? ");
                    mSqlDataSource1.SelectParameters.Add("@OTCategoryId", TypeCode.Int32, mOTCategoryId);
                }
                // Receives both the builder and the data source by ref after the date and category
                // parameters, so anything it appends keeps SQL text and bind order aligned for the
                // first SELECT only.
                GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");

                #endregion

                if (!mShowOnlyApproved)
                {
                    // UNION rather than UNION ALL also removes identical rows between the two
                    // halves.
                    sb.Append(" UNION ");

                    #region OT Record

                    // The column list must match the first SELECT in count and order for the
                    // UNION. NULL literals stand in for request-only values such as ReqDt, the HOD
                    // and employee hours, and the approved hours.
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,");
                    sb.Append(" DailyAtten.Dt AS OTDate, NULL AS ReqDt, DailyAtten.Dt, DailyAtten.OtHrs, NULL AS OtHrsByHOD, ");
                    sb.Append(" DailyAtten.OtHrs AS OTHrsByHR, ");
                    sb.Append(" DailyAtten.InOTApprov, DailyAtten.OutOTApprov, DailyAtten.EffectiveHrsOT , DailyAtten.Daylock, ");
                    sb.Append(" Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, ");
                    // A negative LateHrs is read as in-OT hours and a non-negative one as zero;
                    // for example, LateHrs -0.5 gives -0.5 and LateHrs 0.25 gives 0. This matches
                    // UpdateOTDailyAttenHR, which stores LateHrs as the negated in-OT hours.
                    sb.Append(" (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual,");
                    sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual,");
                    sb.Append(" DailyAtten.OtHrs OTHrsActual, ");
                    sb.Append(" NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP,NULL AS OTHrsByEMP, ");
                    sb.Append(" NULL AS InOTHrsByHOD,NULL AS OutOTHrsByHOD,NULL AS AprInOTHrs,NULL AS AprOutOTHrs,NULL AS AprOTHrs, ");
                    sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs ");
                    sb.Append(" ,Shifts.OtApprov AS SOtApprov, Shifts.InOtApprov AS SInOtApprov, Shifts.OutOTApprov AS SOutOTApprov ");
                    sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT,NULL AS DocName ");
                    sb.Append(" ,case when (DailyAtten.InOTApprov='' Or DailyAtten.OutOTApprov='') Then 3 ");
                    sb.Append(" when (DailyAtten.InOTApprov='Y' Or DailyAtten.OutOTApprov='Y') And DailyAtten.Daylock = 1 Then 4 ");
                    // Unlike the first half, a flag of 'N' alone gives cFilter 1 here, because
                    // these rows have no HOD hours to test.
                    sb.Append(" when (DailyAtten.InOTApprov='N' Or DailyAtten.OutOTApprov='N') Then 1 ");
                    sb.Append(" when DailyAtten.Daylock = 1 Then 5 Else 2 End cFilter ");

                    sb.Append(" FROM DailyAtten INNER JOIN empinfo ");
                    // Shifts is INNER JOINed in this half, so attendance days without a matching
                    // shift are dropped.
                    sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN Shifts ");
                    sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                    sb.Append(" WHERE (DailyAtten.OtHrs <> 0) ");
                    sb.Append(" AND (DailyAtten.Dt >= ? AND DailyAtten.Dt <= ?) ");

                    // The NOT IN subquery drops attendance days that already have an
                    // OTApprovalExtn row in the range. It matches on a text key of employee code,
                    // day, month and year, and applies no AppStatus filter, so a request of any
                    // status hides the day. No exclusion is appended for a database type other
                    // than 2, 3 or 4.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2: //MSSqlServer
                            // convert(varchar, ...) gives unpadded numbers, so employee 105 on day
                            // 3 of month 7 produces "10537" followed by the year.
                            sb.Append(" AND  (convert(varchar, dailyatten.emp_Code) + convert(varchar,day(dailyatten.dt)) + convert(varchar,month(dailyatten.dt))+ convert(varchar,year(dailyatten.dt))) NOT IN ");
                            sb.Append(" (SELECT (convert(varchar, dailyatten.emp_Code) + convert(varchar,day(dailyatten.dt)) + convert(varchar,month(dailyatten.dt))+ convert(varchar,year(dailyatten.dt))) ");
                            sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                            sb.Append(" ON dailyatten.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" AND dailyatten.dt = OTApprovalExtn.reqdt ");
                            sb.Append(" inner join empinfo ON empinfo.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ");
                            sb.Append(mFilterCond);
                            sb.Append(")");
                            break;
                        case 4:
                            // date_format with '%d%m%Y' zero-pads day and month, so the same
                            // example produces "1050307" followed by the year.
                            sb.Append(" AND concat(dailyatten.emp_Code , date_format(dailyatten.dt, '%d%m%Y') ) NOT IN ");
                            sb.Append(" (SELECT concat(dailyatten.emp_Code , date_format(dailyatten.dt, '%d%m%Y') ) ");
                            sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                            sb.Append(" ON dailyatten.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" AND dailyatten.dt = OTApprovalExtn.reqdt ");
                            sb.Append(" inner join empinfo ON empinfo.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ");
                            sb.Append(mFilterCond);
                            sb.Append(")");
                            break;
                        case 3://Oracle
                            // to_char with 'dd' and 'mm' also zero-pads day and month before the
                            // year is concatenated.
                            sb.Append(" AND to_char(dailyatten.emp_Code) || to_char(dailyatten.dt,'dd') ||  to_char(dailyatten.dt,'mm') || to_char(dailyatten.dt,'yyyy') NOT IN ");
                            sb.Append(" (SELECT to_char(dailyatten.emp_Code) || to_char(dailyatten.dt,'dd') ||  to_char(dailyatten.dt,'mm') || to_char(dailyatten.dt,'yyyy') ");
                            sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                            sb.Append(" ON dailyatten.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" AND dailyatten.dt = OTApprovalExtn.reqdt ");
                            sb.Append(" inner join empinfo ON empinfo.emp_code = OTApprovalExtn.emp_code ");
                            sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ");
                            sb.Append(mFilterCond);
                            sb.Append(")");
                            break;
                    }
                    // This second copy of mFilterCond filters the outer attendance SELECT, while
                    // the copy inside the switch filters only the subquery.
                    sb.Append(mFilterCond);

                    // Bound in placeholder order: @Dt1 and @Dt2 match the outer DailyAtten.Dt
                    // range, then @OTReqDt1 and @OTReqDt2 match the subquery's reqdt range.
                    mSqlDataSource1.SelectParameters.Add("@Dt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                    mSqlDataSource1.SelectParameters.Add("@Dt2", TypeCode.DateTime, Convert.ToString(mToDate));
                    mSqlDataSource1.SelectParameters.Add("@OTReqDt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                    mSqlDataSource1.SelectParameters.Add("@OTReqDt2", TypeCode.DateTime, Convert.ToString(mToDate));

                    // The second half gets its own employee-status condition here, since the one
                    // added after the first SELECT sits before the UNION. With status "1", an
                    // employee must have a resign date on or after today and a join date on or
                    // before today; with "2", a resign date on or before today; any other value
                    // adds nothing.
                    if (strEmpStatus == "1")
                    {
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                        sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");
                        mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, DateTime.Today.ToString());
                        mSqlDataSource1.SelectParameters.Add("@do_join1", TypeCode.DateTime, DateTime.Today.ToString());
                    }
                    else if (strEmpStatus == "2")
                    {
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");
                        mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, DateTime.Today.ToString());
                    }
                    #endregion
                }

                // The ORDER BY applies to the whole UNION result; it can use OTDate because both
                // halves alias a column by that name.
                sb.Append(" ORDER BY OTDate");

                // The query is not executed here. The data source is only filled with SQL,
                // provider and connection string, then handed to objDB.GetSqlDataSource.
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the HR-approved hours to DailyAtten and OTApprovalExtn for one employee and day
        /// in a single transaction, returning false if either step throws. mInOTHrs and mOutOTHrs
        /// are positive hour counts that get stored negated in LateHrs and EarlyHrs.
        /// </summary>
        public bool UpdateOTDailyAttenHR(double mOTHrs, int mEmp_Code, DateTime mForDt, double mInOTHrs, double mOutOTHrs, double mActualOTHrs)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                //OT is approved in both OTApprovalExtn and DailyAtten so it goes as OT hours in payroll
                sb.Append(" UPDATE DailyAtten SET LateHrs=?, EarlyHrs=?, OTHrs=?, EffectiveHrsOT = ?,  ");
                // Both approval flags are forced to 'Y' and the day is locked, so this row leaves
                // the unlocked 'N' lists built by the query methods.
                sb.Append(" InOTApprov = ?,OutOTApprov = ?, DayLock = 1, ActOTHrs = ? ");
                // An already locked day matches no row and is left unchanged, but the
                // OTApprovalExtn update below still runs.
                sb.Append(" WHERE DayLock = 0 AND emp_code = ? AND Dt = ?");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LateHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@OTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@EffectiveHrsOT", OleDbType.Double);
                mCmd1.Parameters.Add("@InOTApprov", OleDbType.VarChar);
                mCmd1.Parameters.Add("@OutOTApprov", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ActOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                // Stored negated, so mInOTHrs 1.5 becomes LateHrs -1.5; the list queries later
                // read that back as InOTHrsActual -1.5.
                mCmd1.Parameters["@LateHrs"].Value = mInOTHrs * (-1);
                mCmd1.Parameters["@EarlyHrs"].Value = mOutOTHrs * (-1);
                mCmd1.Parameters["@OTHrs"].Value = mOTHrs;
                // OTHrs and EffectiveHrsOT both take the approved total, while ActOTHrs keeps the
                // separately supplied actual hours.
                mCmd1.Parameters["@EffectiveHrsOT"].Value = mOTHrs;
                mCmd1.Parameters["@InOTApprov"].Value = "Y";
                mCmd1.Parameters["@OutOTApprov"].Value = "Y";
                mCmd1.Parameters["@ActOTHrs"].Value = mActualOTHrs;
                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mForDt;
                // The transaction starts only after the first command is fully built, so both
                // UPDATE statements commit or roll back together.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" UPDATE OTApprovalExtn SET AprInOTHrs=?, AprOutOTHrs=?, AprOTHrs = ? ");
                sb.Append(" WHERE Emp_code = ? AND ReqDt = ? ");

                mCmd1.CommandText = sb.ToString();
                // The command object is reused, so the first statement's parameters must be
                // cleared before the five for this statement are added in placeholder order.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AprInOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@AprOutOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@AprOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                mCmd1.Parameters["@AprInOTHrs"].Value = mInOTHrs;
                mCmd1.Parameters["@AprOutOTHrs"].Value = mOutOTHrs;
                mCmd1.Parameters["@AprOTHrs"].Value = mOTHrs;

                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mForDt;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);

                return true;
            }
            catch (Exception)
            {
                // Any failure, including in either UPDATE, rolls back both tables; the caller only
                // sees false, and the exception is not kept.
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns request rows joined to employee names, narrowed by optional raw HR filter SQL,
        /// request-date range, approval-date range and status. It returns null and stores the
        /// exception in ex on failure.
        /// </summary>
        public DataSet GetHRSql_OTApproval(bool isHR, string HRFilterCond, string appFromDate, string appToDate, string ApproveFromDate, string ApproveToDate, string AppStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                DataSet dsB = new DataSet();
                sb.Append(" SELECT OTApprovalExtn.ReqId, OTApprovalExtn.emp_code, empinfo.emp_t_code, empinfo.emp_name,");
                sb.Append(" ReqDt,OtHrsByHOD,Remark,OTApprovalExtn.AprFeedbck,hod_empCode,IsEditable, OTApprovalExtn.dt");
                sb.Append(" FROM empinfo,OTApprovalExtn ");
                sb.Append(" Where empinfo.emp_code = OTApprovalExtn.Emp_code  ");
                if (isHR)
                {
                    // HRFilterCond is appended as raw SQL after the join predicate, so it must be
                    // empty or start with AND; it is ignored when isHR is false.
                    sb.Append(HRFilterCond);
                }
                // A range filter is added only when both of its bounds are non-empty.
                // Convert.ToDateTime throws on an unparsable string, which sends control to the
                // catch and returns null.
                if (appFromDate != "" && appToDate != "")
                {
                    sb.Append(" And OTApprovalExtn.ReqDt >= ? And OTApprovalExtn.ReqDt <= ? ");
                    mCmd1.Parameters.Add("@appFromDate", OleDbType.Date).Value = Convert.ToDateTime(appFromDate);
                    mCmd1.Parameters.Add("@appToDate", OleDbType.Date).Value = Convert.ToDateTime(appToDate);
                }
                if (ApproveFromDate != "" && ApproveToDate != "")
                {
                    sb.Append(" And OTApprovalExtn.AprDt >= ? And OTApprovalExtn.AprDt <= ? ");
                    mCmd1.Parameters.Add("@ApproveFromDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveFromDate);
                    mCmd1.Parameters.Add("@ApproveToDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveToDate);
                }
                // An empty AppStatus returns rows of every status.
                if (AppStatus != "")
                {
                    sb.Append(" and AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = AppStatus;
                }

                mCmd1.CommandText = sb.ToString();
                dsB = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dsB;
            }
            catch (Exception Err)
            {
                ex = Err;
                return null;
            }
        }

        /// <summary>
        /// Returns the attendance and shift row for one employee and day. RequestExists reports
        /// whether that day already has a request whose status is neither 'R' nor 'L'.
        /// </summary>
        public DataTable getAttendanceDetails(int pEmp_code, DateTime pdt, ref bool RequestExists)
        {
            DataTable dt = new DataTable();
            System.Data.Common.DbDataReader oReader = null;
            try
            {
                RequestExists = false;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Clear();
                sb.Append(" SELECT ReqId, Emp_code ");
                sb.Append(" FROM OTApprovalExtn ");
                sb.Append(" WHERE ReqDt = ? AND Emp_code = ? AND AppStatus <> 'R' AND AppStatus <> 'L' ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ReqDt", OleDbType.Date).Value = pdt;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;

                oReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Any single matching row is enough; the reader is only advanced once, and its
                // values are not used.
                if (oReader.HasRows)
                {
                    oReader.Read();
                    RequestExists = true;
                }
                // The reader is closed before the command is reused for the second query.
                oReader.Close();

                sb.Clear();

                sb.Append(" SELECT DailyAtten.emp_code, DailyAtten.Dt, DailyAtten.ShiftId, ");
                sb.Append(" Shifts.ShiftCode, DailyAtten.ShiftInTime, DailyAtten.ShiftOutTime, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, DailyAtten.TotHrs, ");
                sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs, ");
                sb.Append(" DailyAtten.OtHrs, ");
                sb.Append(" DailyAtten.DAType1, DailyAtten.Portion, DailyAtten.DAType2, ");
                sb.Append(" DailyAtten.UDAType1, DailyAtten.UDAType2, ");
                sb.Append(" Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, ");
                sb.Append(" OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");
                sb.Append(" ,DailyAtten.LateHrs LateHours ");
                sb.Append(" FROM DailyAtten INNER JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                sb.Append(" WHERE DailyAtten.Dt = ? AND DailyAtten.emp_code = ? ");
                // The parameters are not cleared, so the second query reuses the date bound first
                // and the employee code bound second. This works only while its WHERE keeps "Dt =
                // ? AND emp_code = ?" in that order.
                mCmd1.CommandText = sb.ToString();
                // The table can be empty when no attendance row exists, or when the day's ShiftId
                // has no row in Shifts because of the INNER JOIN.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                // On failure the method returns null, and RequestExists may already have been set
                // to true by the first query.
                dt = null;
                return null;
            }
            finally
            {
                if (oReader != null) { if (!oReader.IsClosed) oReader.Close(); }
            }
        }
        /// <summary>
        /// Sums one employee's request hours for requests with status 'I' or 'A' whose request date
        /// falls in the inclusive range, returning a single TotalOTHrs cell.
        /// </summary>
        public DataTable GetTotalOTHours(int pEmp_code, DateTime pFromDate, DateTime pToDate, bool ISotHod = false)
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Clear();

                // For each row, an approved request counts AprOTHrs. An in-process request counts
                // OTHrsByHOD once an HOD is set, or OTHrsByEMP while hod_empCode is null. For
                // example, one 'A' row with AprOTHrs 2 plus one 'I' row with no HOD and OTHrsByEMP
                // 1.5 feed 3.5 into the wrapping functions.
                sb.Append(" Select dbo.InHours(dbo.InMinutes(Sum (Case When AppStatus = 'A' Then AprOTHrs Else Case When hod_empCode Is Null Then OTHrsByEMP Else OTHrsByHOD End End))) TotalOTHrs ");
                sb.Append(" FROM OTApprovalExtn ");
                sb.Append(" WHERE\tReqDt >= ?  And ReqDt <= ? AND Emp_code = ? AND AppStatus In ('I','A') ");
                // For the MySQL type, the "dbo." owner prefix is stripped and "Sum (" becomes
                // "Sum(" so the same text runs there.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MySQL)
                    sb.Replace("dbo.", "").Replace("Sum (", "Sum(");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pFromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@pToDate", OleDbType.Date).Value = pToDate;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                // Returns null on failure, so callers that read Rows directly will throw on it.
                dt = null;
                return null;
            }
            finally
            {
            }
        }
        
        /// <summary>
        /// Sets strMsg to "TRUE" when the new hours fit the quarterly limit for the quarter of
        /// dtOTDate, otherwise to a message starting with "*". A limit of zero or less skips the
        /// check.
        /// </summary>
        public void ValidateOTQuaterlyBases(int EmpCode, DateTime dtOTDate, double dbOTHrs, double dbQuarter1, double dbQuarter2, double dbQuarter3, double dbQuarter4, ref string strMsg, bool ISotHod = false)
        {
            try
            {
                String strFromDt = "";
                String strToDt = "";
                strMsg = "TRUE";
                DateTime mDate;
                mDate = new DateTime();
                string strQuater = "";

                mDate = dtOTDate;
                double dbQuater = 0;
                // The month picks which of the four limits applies and the quarter's first and
                // last day; a March date, for example, uses dbQuarter1 over 1 January to 31 March
                // of that year.
                if (mDate.Month >= 1 && mDate.Month <= 3)
                {
                    dbQuater = Microsoft.VisualBasic.Conversion.Val(dbQuarter1 + "");
                    strFromDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 1, 1), 133);
                    strToDt = GlobalFunctions.FormatDate((new DateTime(mDate.Year, 3, 31)), 133);
                    strQuater = "Quarter 1 : (Jan, Feb, Mar)";
                }
                else if (mDate.Month >= 4 && mDate.Month <= 6)
                {
                    dbQuater = Microsoft.VisualBasic.Conversion.Val(dbQuarter2 + "");
                    strFromDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 4, 1), 133);
                    strToDt = GlobalFunctions.FormatDate((new DateTime(mDate.Year, 6, 30)), 133);
                    strQuater = "Quarter 2 : (Apr, May, June)";
                }
                else if (mDate.Month >= 7 && mDate.Month <= 9)
                {
                    dbQuater = Microsoft.VisualBasic.Conversion.Val(dbQuarter3 + "");
                    strFromDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 7, 1), 133);
                    strToDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 9, 30), 133);
                    strQuater = "Quarter 3 : (July, Aug, Sept)";
                }
                else if (mDate.Month >= 10 && mDate.Month <= 12)
                {
                    dbQuater = Microsoft.VisualBasic.Conversion.Val(dbQuarter4 + "");
                    strFromDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 10, 1), 133);
                    strToDt = GlobalFunctions.FormatDate(new DateTime(mDate.Year, 12, 31), 133);
                    strQuater = "Quarter 4 : (Oct, Nov, Dec)";
                }
                // A zero or negative limit disables the check and leaves strMsg as "TRUE".
                if (dbQuater > 0)
                {
                    DataTable dtOTHrs = new DataTable();
                    double dbTotOT = 0;
                    // The quarter bounds were built as formatted strings, and Convert.ToDateTime
                    // must parse them back for the query.
                    dtOTHrs = GetTotalOTHours(Convert.ToInt32(EmpCode), Convert.ToDateTime(strFromDt), Convert.ToDateTime(strToDt), ISotHod);
                    // With no result rows the check is skipped and strMsg stays "TRUE".
                    if (dtOTHrs.Rows.Count > 0)
                    {
                        // The stored total and the new entry are added first and then normalized
                        // by ConvertToHrs before being compared with the limit.
                        dbTotOT = ConvertToHrs(Microsoft.VisualBasic.Conversion.Val(dtOTHrs.Rows[0]["TotalOTHrs"] + "") + Microsoft.VisualBasic.Conversion.Val(dbOTHrs + ""));
                        if (dbTotOT > dbQuater)
                        {
                            strMsg = "* OT Hrs. should not be grater then Quarterly Hrs. Limit (" + dbQuater.ToString() + ") of " + strQuater ?? "";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a null table from GetTotalOTHours, turns into this
                // message instead of "TRUE".
                strMsg = "* Unable to validate OT Hrs. against Quarterly Hrs. Limit";
            }
        }
        /// <summary>
        /// Treats the digits after the decimal point as minutes and renormalizes the value to
        /// hours.minutes. For example, 1.75 becomes 60 + 75 = 135 minutes, which is 2 hours 15
        /// minutes and returns 2.15. Zero, or any exception, returns 0.
        /// </summary>
        public double ConvertToHrs(double dOTHrs)
        {
            try
            {
                int countHH = 0;
                int countMM = 0;
                int Total = 0;
                int calTime = 0;
                string strTime = "";
                double dbTotalHhs = 0;

                // The split relies on double.ToString using '.' as the decimal separator; a value
                // with no fraction gives a single element and zero minutes.
                string[] Arr = dOTHrs.ToString().Split('.');
                countHH = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Arr[0] + "") * 60);
                if (Arr.Length > 1)
                {
                    // Only the first two fraction digits count, with a "0" appended first, so 2.05
                    // gives "05" and therefore 5 minutes, not 50.
                    countMM = Convert.ToInt32(Microsoft.VisualBasic.Strings.Left((Arr[1] + "0"), 2));//For Check 0.5=30mm
                }
                Total = countHH + countMM;
                calTime = Total;
                if (calTime != 0)
                {
                    countHH = 0;
                    countMM = 0;
                    // Integer division and remainder carry whole hours out of the minute total, so
                    // 135 gives countHH 2 and countMM 15.
                    countHH = calTime / 60;
                    countMM = calTime % 60;
                    // Minutes below ten get a leading zero so that 5 minutes reads ".05" rather
                    // than ".5".
                    if (Math.Abs(countMM) < 10)
                    {
                        strTime = Math.Abs(countHH) + ".0" + Math.Abs(countMM);
                    }
                    else
                    {
                        strTime = Math.Abs(countHH) + "." + Math.Abs(countMM);
                    }
                    // The digits are built from absolute values, and the sign is put back if
                    // either the hour or the minute part came out negative.
                    if (countHH < 0 || countMM < 0)
                    {
                        dbTotalHhs = Convert.ToDouble(strTime) * -1;
                    }
                    else
                    {
                        dbTotalHhs = Convert.ToDouble(strTime);
                    }
                }
                return dbTotalHhs;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Lists unlocked attendance days with negative LateHrs or EarlyHrs whose in or out
        /// approval flag is still 'N' and whose shift has at least one approval flag set to 1. It
        /// uses the same column layout as the attendance half of GetOTApprovalListForHR, so both
        /// can feed the same grid.
        /// </summary>
        public void GetOTApprovalFromShiftListForHR(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1,
                                           DateTime mFromDate, DateTime mToDate,
                                           string mFilterCond, string strEmpStatus)
        {
            try
            {
                sb = new StringBuilder();

                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,");
                sb.Append(" DailyAtten.Dt AS OTDate, NULL AS ReqDt, DailyAtten.Dt, DailyAtten.OtHrs, NULL AS OtHrsByHOD, ");
                sb.Append(" DailyAtten.OtHrs AS OTHrsByHR, ");
                sb.Append(" DailyAtten.InOTApprov, DailyAtten.OutOTApprov, DailyAtten.EffectiveHrsOT , DailyAtten.Daylock, ");
                sb.Append(" Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, ");
                sb.Append(" (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual,");
                sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual,");
                sb.Append(" DailyAtten.OtHrs OTHrsActual, ");
                sb.Append(" NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP,NULL AS OTHrsByEMP, ");
                sb.Append(" NULL AS InOTHrsByHOD,NULL AS OutOTHrsByHOD,NULL AS AprInOTHrs,NULL AS AprOutOTHrs,NULL AS AprOTHrs, ");
                sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs ");
                sb.Append(" ,Shifts.OtApprov AS SOtApprov, Shifts.InOtApprov AS SInOtApprov, Shifts.OutOTApprov AS SOutOTApprov ");
                sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT,Null DocName ");

                sb.Append(" FROM DailyAtten INNER JOIN empinfo ");
                sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                // A negative EarlyHrs counts only with OutOTApprov 'N', and a negative LateHrs
                // only with InOTApprov 'N'. Once UpdateOTDailyAttenHR sets both flags to 'Y' and
                // locks the day, the row drops out.
                sb.Append(" WHERE ((DailyAtten.EarlyHrs < 0 AND DailyAtten.OutOTApprov = 'N') OR ");
                sb.Append(" (DailyAtten.LateHrs < 0 and DailyAtten.InOTApprov = 'N' )) ");
                sb.Append(" AND (DailyAtten.Dt >= ? AND DailyAtten.Dt <= ?) ");
                sb.Append(" AND DailyAtten.Daylock=0 ");
                sb.Append(" AND (Shifts.OtApprov=1 OR Shifts.InOtApprov=1 OR Shifts.OutOTApprov=1) ");
                // mFilterCond is appended as raw SQL and must be empty or start with AND.
                sb.Append(mFilterCond);

                mSqlDataSource1.SelectParameters.Clear();
                // The parameter names are arbitrary; by position they bind the DailyAtten.Dt range
                // placeholders, which come before anything SetEmployeeStatus adds.
                mSqlDataSource1.SelectParameters.Add("@ReqDt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                mSqlDataSource1.SelectParameters.Add("@ReqDt2", TypeCode.DateTime, Convert.ToString(mToDate));

                GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" ORDER BY OTDate");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                // Nothing is returned; on any exception the method exits silently, and the data
                // source keeps whatever had been set before the failure.
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
        }
    }
}
