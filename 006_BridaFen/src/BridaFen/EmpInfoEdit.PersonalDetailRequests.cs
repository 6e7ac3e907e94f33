/*
 * Builds and runs the SQL behind employee personal-detail change requests, their approval, and
 * several employee list and lookup screens of EmpInfoEdit. Save methods insert a request row that
 * carries the values held in the instance's fields (emp_code, the Pass*, Drv* and Lang* fields),
 * and the approval method copies those same fields into the live tables inside one objDB
 * transaction. List methods assemble a SELECT from fixed columns, optional filter text, status
 * conditions and database-specific date or blank handling, then hand it to an SqlDataSource
 * through objDB. Every method overwrites the shared sb builder and the mCmd1 command, so the
 * detail fields must be set before a save or approve call, and two calls cannot share those fields
 * at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using WebConnection;
using PelriZa;
using TorriTix;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Writes one language entry through the caller's command with ExecTrans, so it runs inside
        /// whatever transaction the caller opened. AppStatus "P" queues the entry in EmpLangReq
        /// under TempUpdateRequestId, and "A" replaces the live EmpLang row. On an exception it
        /// returns false without rolling back, which leaves that choice to the caller.
        /// </summary>
        public bool saveEmpLangReq(ref OleDbCommand mCmd1, int mRequestId)
        {
            try
            {
                // sb is a class field shared by every method here, so each call starts it afresh
                // instead of relying on its earlier contents.
                sb = new StringBuilder();
                if (AppStatus == "P")
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpLangReq(emp_code, Fluency, Competency, ");
                    sb.Append(" UploadID, RequestId, Lang_Id ) values (?, ?, ?, ?, ?, ?)");
                    mCmd1.CommandText = sb.ToString();
                    // OleDb binds "?" markers by position, so the Add calls must follow the column
                    // order of the INSERT. The names serve only to set the values below.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Fluency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Competency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UploadID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@Fluency"].Value = LangFluency;
                    mCmd1.Parameters["@Competency"].Value = LangCompetency;
                    mCmd1.Parameters["@UploadID"].Value = LangUploadID;
                    // The request id is taken from TempUpdateRequestId, which ties this pending
                    // language row to the request record the caller created.
                    mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;
                    mCmd1.Parameters["@Lang_Id"].Value = Lang_Id;
                }
                // Approval replaces the row in two statements: a delete keyed on emp_code, Lang_Id
                // and Fluency, then an insert of the current values.
                if (AppStatus == "A")
                {
                    sb.Remove(0, sb.Length);
                    // Fluency is part of the match, so only a row with the same fluency is
                    // removed. For example, approving language 3 with fluency "Write" leaves an
                    // existing language 3 row with "Read" in place next to the new one.
                    sb.Append("Delete from EmpLang where emp_code=? and Lang_Id=? and Fluency=?");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Fluency", OleDbType.VarChar);
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@Lang_Id"].Value = Lang_Id;
                    mCmd1.Parameters["@Fluency"].Value = LangFluency;
                    // The delete runs here, right away. The insert built below is executed by the
                    // shared call after this block.
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpLang(emp_code, Fluency, Competency, ");
                    sb.Append(" UploadID, Lang_Id ) values (?, ?, ?, ?, ?)");
                    mCmd1.CommandText = sb.ToString();
                    // The parameters are cleared before the insert is built, because the delete's
                    // three parameters would otherwise sit in front of the insert's five and shift
                    // every positional value.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Fluency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Competency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UploadID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@Fluency"].Value = LangFluency;
                    mCmd1.Parameters["@Competency"].Value = LangCompetency;
                    mCmd1.Parameters["@UploadID"].Value = LangUploadID;
                    mCmd1.Parameters["@Lang_Id"].Value = Lang_Id;
                }

                // This runs the last statement built: the EmpLangReq insert for "P", or the
                // EmpLang insert for "A".
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Creates a passport change request in PersonalDetailReq and returns its new ReqId as a
        /// string through mReqid. It uses ExecNonQuery, so the insert stands on its own and is not
        /// part of a transaction.
        /// </summary>
        public bool savePassportDetailReq(ref string mReqid)
        {
            try
            {
                int mReqId = 0;
                // This obtains a fresh command in the shared mCmd1 field, replacing any command
                // left by an earlier call.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Insert into PersonalDetailReq(Emp_code, PassportNo, IssuedDate, IssuePlace,");
                sb.Append(" Emigration, ExpiryDate, ReqDate, ReqTime, ReqId) values (?, ?, ?, ?, ?, ?, ?, ?, ?) ");
                // The id comes from DbCommon.GetMaxID over PersonalDetailReq.ReqId. It is copied
                // into mReqid before the insert runs, so the caller sees an id even when the
                // insert then fails and false is returned.
                mReqId = DbCommon.GetMaxID("PersonalDetailReq", "ReqId", mProvider);
                mReqid = mReqId.ToString();
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@PassportNo", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IssuedDate", OleDbType.Date);
                mCmd1.Parameters.Add("@IssuePlace", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emigration", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ExpiryDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ReqDate", OleDbType.Date);
                // ReqTime takes its OleDb type from BraneBex.OleDbDateTime(), while ReqDate is a
                // plain Date. Both receive the current moment.
                mCmd1.Parameters.Add("@ReqTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters["@Emp_code"].Value = emp_code;
                mCmd1.Parameters["@PassportNo"].Value = PassportNo;
                mCmd1.Parameters["@IssuedDate"].Value = PassIssuedDate;
                mCmd1.Parameters["@IssuePlace"].Value = PassIssuePlace;
                mCmd1.Parameters["@Emigration"].Value = PassImmigration;
                mCmd1.Parameters["@ExpiryDate"].Value = PassExpiryDate;
                // getDateTimeNow is called once for each column, so ReqDate and ReqTime come from
                // two separate reads of the clock.
                mCmd1.Parameters["@ReqDate"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ReqTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ReqId"].Value = mReqId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                // No rollback is needed here, because nothing was opened beyond the single
                // non-query.
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Creates a driving-licence change request in the same PersonalDetailReq table, following
        /// the passport method's steps. Passport and licence requests therefore draw their ReqId
        /// values from one shared sequence.
        /// </summary>
        public bool saveDrivingLicenseDetailReq(ref string mReqid)
        {
            try
            {
                int mReqId = 0;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Insert into PersonalDetailReq(Emp_code, DrvLicenseNo, LicIssueDate, LicExpDate,");
                // Only licence columns are listed, so passport columns in this row keep whatever
                // the table gives unlisted columns.
                sb.Append(" TwoWheeler, ThreeWheeler, FourWheeler, VehicleDet, ReqDate, ReqTime , ReqId) ");
                sb.Append(" values(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ");
                // As with passports, mReqid is set before the insert, so a failed insert still
                // leaves the caller holding the computed id.
                mReqId = DbCommon.GetMaxID("PersonalDetailReq", "ReqId", mProvider);
                mReqid = mReqId.ToString();
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@DrvLicenseNo", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LicIssueDate", OleDbType.Date);
                mCmd1.Parameters.Add("@LicExpDate", OleDbType.Date);
                mCmd1.Parameters.Add("@TwoWheeler", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ThreeWheeler", OleDbType.VarChar);
                mCmd1.Parameters.Add("@FourWheeler", OleDbType.VarChar);
                mCmd1.Parameters.Add("@VehicleDet", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ReqDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ReqTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters["@Emp_code"].Value = emp_code;
                mCmd1.Parameters["@DrvLicenseNo"].Value = DrvLicenseNo;
                mCmd1.Parameters["@LicIssueDate"].Value = DrvLicIssueDate;
                mCmd1.Parameters["@LicExpDate"].Value = DrvLicExpDate;
                mCmd1.Parameters["@TwoWheeler"].Value = DrvTwoWheeler;
                mCmd1.Parameters["@ThreeWheeler"].Value = DrvThreeWheeler;
                mCmd1.Parameters["@FourWheeler"].Value = DrvFourWheeler;
                mCmd1.Parameters["@VehicleDet"].Value = DrvVehicleDet;
                mCmd1.Parameters["@ReqDate"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ReqTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ReqId"].Value = mReqId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Records the approver's decision on request mReqId and, for "A", copies the approved
        /// values into PersonalDetail. Both steps run in one transaction. The values copied come
        /// from this instance's Pass* and Drv* fields, not from the request row, so the caller must
        /// load those fields for the matching request first.
        /// </summary>
        public bool updatePersonalDetailReq(string mStatus, int mReqId, int mApproverCode)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Update PersonalDetailReq set ApproveFlag=?, ApproverCode=? , ");
                sb.Append(" ApproveDate=? , ApproveTime=? where ReqId=? ");
                mCmd1.CommandText = sb.ToString();
                // The transaction begins before the first ExecTrans. Everything up to CommitTrans
                // then succeeds or fails as one unit.
                objDB.BeginTrans();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ApproveFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ApproverCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@ApproveDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ApproveTime", OleDbType.Date);
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters["@ApproveFlag"].Value = mStatus;
                mCmd1.Parameters["@ApproverCode"].Value = mApproverCode;
                mCmd1.Parameters["@ApproveDate"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ApproveTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@ReqId"].Value = mReqId;
                // The request row is stamped with the flag, the approver and the current date and
                // time for every status, rejections included.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                // Only status "A" writes to PersonalDetail, and menuId (a class field) chooses
                // whether the passport or the licence columns are written.
                if (mStatus == "A")
                {
                    sb.Remove(0, sb.Length);
                    if (menuId == 184) // Passport
                    {
                        // ServiceFlag is reset to 0 together with the passport values, all keyed
                        // on emp_code.
                        sb.Append("Update PersonalDetail set ServiceFlag = 0,  PassportNo=?, IssuedDate=? , ");
                        sb.Append(" IssuePlace=? , Emigration=? , ExpiryDate=? where Emp_code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@PassportNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IssuedDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@IssuePlace", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Emigration", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@ExpiryDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                        mCmd1.Parameters["@PassportNo"].Value = PassportNo;
                        mCmd1.Parameters["@IssuedDate"].Value = PassIssuedDate;
                        mCmd1.Parameters["@IssuePlace"].Value = PassIssuePlace;
                        mCmd1.Parameters["@Emigration"].Value = PassImmigration;
                        mCmd1.Parameters["@ExpiryDate"].Value = PassExpiryDate;
                        mCmd1.Parameters["@Emp_code"].Value = emp_code;

                    }
                    else if (menuId == 244) // Driving license
                    {
                        sb.Remove(0, sb.Length);
                        // The licence update also resets ServiceFlag to 0 and overwrites all seven
                        // licence columns at once, so empty fields on the instance become empty
                        // columns.
                        sb.Append("Update PersonalDetail set ServiceFlag = 0, DrvLicenseNo=? , LicIssueDate=? , LicExpDate=? , ");
                        sb.Append(" TwoWheeler=? , ThreeWheeler=? , FourWheeler=? , VehicleDet=? where Emp_Code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@DrvLicenseNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@LicIssueDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@LicExpDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@TwoWheeler", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@ThreeWheeler", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@FourWheeler", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VehicleDet", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@DrvLicenseNo"].Value = DrvLicenseNo;
                        mCmd1.Parameters["@LicIssueDate"].Value = DrvLicIssueDate;
                        mCmd1.Parameters["@LicExpDate"].Value = DrvLicExpDate;
                        mCmd1.Parameters["@TwoWheeler"].Value = DrvTwoWheeler;
                        mCmd1.Parameters["@ThreeWheeler"].Value = DrvThreeWheeler;
                        mCmd1.Parameters["@FourWheeler"].Value = DrvFourWheeler;
                        mCmd1.Parameters["@VehicleDet"].Value = DrvVehicleDet;
                        mCmd1.Parameters["@Emp_Code"].Value = emp_code;
                    }
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                // A failure in either statement rolls back both. The approval flag and the
                // PersonalDetail values therefore never disagree after an error.
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Fills an SqlDataSource with employees joined to their EmpUserLogin row, showing web
        /// login and mobile settings. The query is built in a fixed order: columns, the do_left
        /// expression, the remaining columns, the join, the caller's filter, the status conditions,
        /// the joining-date range, the checker filter and the sort. Errors are not thrown; they are
        /// stored in GlobalFunctions.gException.
        /// </summary>
        public void ManageEmailPasswordList(ref SqlDataSource mSqlDataSource, string mProvider, string mFilter, string mStatus, string pFromDt, string pToDt)
        {
            sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT webflag,emp_t_code,emp_name,do_join,email, ");
                sb.Append(" password,webpass, ");
                // do_left is shown as null when the leaving date lies more than
                // getAppearEmpLeftDays days after today. For example, with a value of 30 on SQL
                // Server, a leaving date 45 days away shows null and one 10 days away shows. Only
                // date arithmetic differs between the three databases. For any other database
                // type, do_left is simply left out of the column list.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" case when do_left > (getdate() + " + GlobalFunctions.getAppearEmpLeftDays() + ") then null else do_left end do_left, ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" case when do_left > (sysdate + " + GlobalFunctions.getAppearEmpLeftDays() + ") then null else  do_left end do_left, ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" case when do_left > (NOW() + INTERVAL " + GlobalFunctions.getAppearEmpLeftDays() + " DAY) then null else do_left end do_left, ");
                        break;
                }
                sb.Append(" empgreet,nickname,empcalendar, ");
                sb.Append(" markwebatten,sysusername,empinfo.emp_code ");
                sb.Append(" ,EmpUserLogin.EmpOptCalendar ");
                sb.Append(" ,EmpUserLogin.LocId, ");
                sb.Append(" EmpUserLogin.AssignAutoShift ");
                sb.Append(" , EmpUserLogin.LeaveSandGrace ");
                sb.Append(" , EmpUserLogin.MobiFlag ");
                sb.Append(" , EmpUserLogin.IsMobileMarkInOut ");
                sb.Append(" FROM empinfo ");
                sb.Append(" INNER JOIN EmpUserLogin ON EmpUserLogin.emp_code=empinfo.emp_code ");
                // "1=1" lets every later condition be appended with a leading AND, whether or not
                // a filter is present.
                sb.Append("where 1=1 ");
                if (mFilter != "")
                {
                    // Filter text that does not start with "and" gets " And " put in front of it.
                    // For example, "dept='A'" becomes " And dept='A'", and " AND br_code=1" is
                    // used as it is. A filter shorter than three characters after trimming makes
                    // Substring throw, and the exception ends up in gException.
                    if ((mFilter.Trim().Substring(0, 3)).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilter);
                }
                // The parameters are cleared first, so calling again on the same data source does
                // not add a second set. They are then added in the same order as their "?" markers
                // in the text.
                mSqlDataSource.SelectParameters.Clear();
                // Status "1" keeps employees who resign on or after today and joined on or before
                // today. Status "2" keeps those whose resign date is on or before today. Status
                // "3" compares EmpStatus with the Active constant written straight into the SQL.
                // Any other value adds no status condition.
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    // The dates are passed as strings of today's date and converted through
                    // TypeCode.DateTime when the data source runs its select.
                    mSqlDataSource.SelectParameters.Add("@Do_resign", TypeCode.DateTime, DateTime.Now.Date.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, DateTime.Now.Date.ToString());
                }
                else if (mStatus == "2")
                {
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    mSqlDataSource.SelectParameters.Add("@Do_resign", TypeCode.DateTime, DateTime.Today.ToString());
                }
                else if (mStatus == "3")
                {
                    sb.Append(" AND EmpInfo.EmpStatus='" + GlobalFunctions.EmployeeStatus.Active + "' ");
                }
                // The joining-date range is applied only when both ends are given, and both ends
                // are inclusive. One date alone is ignored.
                if (pFromDt != string.Empty && pToDt != string.Empty)
                {
                    sb.Append(" and empinfo.do_join >= ? and empinfo.do_join <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_join1", TypeCode.DateTime, pFromDt);
                    mSqlDataSource.SelectParameters.Add("@do_join2", TypeCode.DateTime, pToDt);
                }
                // The checker filter text from GlobalFunctions goes after all parameterized
                // conditions and just before ORDER BY.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" ORDER BY emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Fills an SqlDataSource with a blank first entry followed by each distinct calendar name
        /// found in holidays. Oracle needs FROM DUAL to select a constant, and the other two
        /// databases accept a bare SELECT. ORDER BY sorts the whole union. Oracle treats the ''
        /// literal as NULL, which ascending order puts last, while SQL Server and MySQL sort the
        /// empty string first.
        /// </summary>
        public void FillEmpCal(ref SqlDataSource mSqlDataSource)
        {
            try
            {
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT '' AS empcalendar ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT DISTINCT empcalendar FROM holidays ORDER BY empcalendar ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT '' AS empcalendar FROM DUAL ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT DISTINCT empcalendar FROM holidays ORDER BY empcalendar ");
                        break;
                }
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Fills an SqlDataSource with employees and their WklyOff value. It uses the same filter
        /// and status "1" and "2" rules as the email and password list, but has no status "3". With
        /// ChkWeeklyOff set, only employees with no weekly off are kept.
        /// </summary>
        public void GetWeeklyOffEmpList(ref SqlDataSource mSqlDataSource, string mFilter, string mStatus, bool ChkWeeklyOff = false)
        {
            sb = new StringBuilder();
            try
            {
                sb.Append("select WklyOff,emp_t_code,emp_name,do_join,email, ");
                sb.Append("password,webpass,do_left,empgreet,nickname,empcalendar, ");
                sb.Append("markwebatten,sysusername,emp_code from empinfo ");
                sb.Append("where 1=1 ");
                // As in the other list, filter text not starting with "and" gets " And " in front,
                // and the filter must be at least three characters after trimming.
                if (mFilter != "")
                {
                    if ((mFilter.Trim().Substring(0, 3)).ToLower() != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilter);
                }
                // The SelectParameters are cleared before the status dates are added, which keeps
                // their positions aligned with the "?" markers appended below.
                mSqlDataSource.SelectParameters.Clear();
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.do_resign >= ? and empinfo.do_join <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, DateTime.Now.Date.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", TypeCode.DateTime, DateTime.Now.Date.ToString());
                }
                else if (mStatus == "2")
                {
                    sb.Append(" and empinfo.do_resign <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_resign", TypeCode.DateTime, DateTime.Today.ToString());
                }
                if (ChkWeeklyOff)
                {
                    sb.Append(" AND ");
                    // SQL Server and MySQL treat an empty string and NULL as different values, so
                    // both are tested. Oracle stores '' as NULL, so the null test alone covers
                    // both.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" (WklyOff = '' or WklyOff is null) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" WklyOff  is null ");
                            break;
                    }
                }
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append("order by emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sets the weekly-off text of one employee in EmpInfo, as a single non-transactional
        /// statement. Nothing is returned, so gException is the only sign of a failure.
        /// </summary>
        public void UpdateWklyOff(string wklyoff, int mEmpCode)
        {
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append("Update EmpInfo set wklyoff=? where Emp_code=?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@wklyoff", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@wklyoff"].Value = wklyoff;
                mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns one row per employee skill, holding the skill name, competency and years of
        /// experience. These columns are aliased FieldName, FieldCompetency and FieldFluency_Exp,
        /// so report code can read them by those names. The result is sorted by skill name, then by
        /// most experience first. For example, within one skill, 10 years comes before 2. The
        /// method returns null on any error, which callers must tell apart from an empty table.
        /// </summary>
        public DataTable GetSkillsCountReport(string mFilterCond, string strEmpStatus)
        {
            DataTable mDataTable = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT EmpSkill.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" SkillMast.SkillName AS FieldName, EmpSkill.Competency AS FieldCompetency, ");
                sb.Append(" EmpSkill.ExpYear AS FieldFluency_Exp, ");
                sb.Append(" empinfo.dept, empinfo.gr_code, empinfo.br_code, empinfo.do_birth, empinfo.do_join ");
                sb.Append(" FROM empinfo, EmpSkill, SkillMast ");
                sb.Append(" WHERE empinfo.emp_code=EmpSkill.emp_code ");
                sb.Append(" AND SkillMast.SkillId=EmpSkill.SkillId ");
                // mFilterCond is appended directly after the join conditions, so it must begin
                // with AND or be empty.
                sb.Append(mFilterCond);
                // The parameters are cleared before SetEmployeeStatus. That helper receives both
                // the command and the builder by reference and can add condition text together
                // with its matching parameters.
                mCmd1.Parameters.Clear();
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY SkillMast.SkillName ASC, EmpSkill.ExpYear DESC ");

                mCmd1.CommandText = sb.ToString();
                mDataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDataTable;
            }
            catch (Exception)
            {
                mDataTable = null;
                return null;
            }
        }

        /// <summary>
        /// Returns all degree names from EmpDegree in alphabetical order, or null if the query
        /// fails.
        /// </summary>
        public DataTable GetEmpDegree()
        {
            DataTable mDataTable = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DegreeName from EmpDegree ");
                sb.Append(" ORDER BY DegreeName ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mDataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDataTable;
            }
            catch (Exception)
            {
                mDataTable = null;
                return null;
            }
        }

        /// <summary>
        /// Returns all university names from EmpUniversity in alphabetical order, or null if the
        /// query fails.
        /// </summary>
        public DataTable GetEmpUniversity()
        {
            DataTable mDataTable = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT UniversityName from EmpUniversity ");
                sb.Append(" ORDER BY UniversityName ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mDataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDataTable;
            }
            catch (Exception)
            {
                mDataTable = null;
                return null;
            }
        }

        /// <summary>
        /// Adds a university name to EmpUniversity only when an equal name is not already stored.
        /// It returns true both when it inserts and when it finds the name, and a blank or
        /// whitespace-only name returns true without touching the database. A null name makes Trim
        /// throw, and the method returns false.
        /// </summary>
        public bool SaveEmpUniversity(string strUniversityName)
        {
            DbDataReader mDataReader = null;
            try
            {
                if (strUniversityName.Trim() != string.Empty)
                {
                    bool blnIsFound = false;
                    BraneBex.GetCommand(ref mCmd1);
                    sb = new StringBuilder();
                    mCmd1.Parameters.Clear();
                    // The one @UniversityName parameter serves both the lookup and the insert. The
                    // insert reuses it unchanged after only the command text is swapped.
                    mCmd1.Parameters.Add("@UniversityName", OleDbType.VarChar);
                    // The name is stored untrimmed. Trim is used only for the emptiness test, so "
                    // Delhi " is both looked up and inserted with its spaces. Whether case
                    // variants count as equal depends on the database comparison.
                    mCmd1.Parameters["@UniversityName"].Value = strUniversityName;
                    sb.Clear();
                    sb.Append(" SELECT UniversityName FROM EmpUniversity WHERE UniversityName = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDataReader.HasRows)
                    {
                        blnIsFound = true;
                    }
                    // The reader is closed before the insert runs on the same command, so it no
                    // longer holds the result of the lookup.
                    mDataReader.Close();
                    if (!blnIsFound)
                    {
                        sb.Clear();
                        sb.Append(" INSERT INTO EmpUniversity(UniversityName) values(?) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // If an exception is thrown between opening and closing the reader, this is where
                // the still-open reader gets closed.
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a degree name to EmpDegree only when an equal name is not already stored. It
        /// follows the university method exactly: blank names return true without writing, the one
        /// parameter serves both the lookup and the insert, and the untrimmed name is what gets
        /// stored.
        /// </summary>
        public bool SaveEmpDegree(string strDegreeName)
        {
            DbDataReader mDataReader = null;
            try
            {
                if (strDegreeName.Trim() != string.Empty)
                {
                    bool blnIsFound = false;
                    BraneBex.GetCommand(ref mCmd1);
                    sb = new StringBuilder();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@DegreeName", OleDbType.VarChar);
                    mCmd1.Parameters["@DegreeName"].Value = strDegreeName;
                    sb.Clear();
                    sb.Append(" SELECT DegreeName FROM EmpDegree WHERE DegreeName = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (mDataReader.HasRows)
                    {
                        blnIsFound = true;
                    }
                    mDataReader.Close();
                    if (!blnIsFound)
                    {
                        sb.Clear();
                        sb.Append(" INSERT INTO EmpDegree(DegreeName) values(?) ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // If an exception is thrown while the lookup reader is open, this closes it before
                // the method returns.
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }
    }
}
