/*
 * Stores and reads one employee's login request in the EmpUserLogin table, using an instance as a
 * mutable record. Callers set emp_code and any other needed properties, then call one method. Each
 * method builds SQL in the shared sb, binds positional '?' parameters on mCmd1 and runs them
 * through objDB, which the constructor creates from the provider string. SaveEmpUserLogin upserts
 * the row and, when SubmitDetails is 1, alerts HR-role employees. ApproveEmpLogin updates the
 * request and empinfo.WebFlag in one transaction, then notifies the employee. Because sb, mCmd1
 * and mDr are fields, one instance must not run two methods at once.
 */
namespace BridaFen
{
	using System;
	using System.Collections.Generic;
	using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.Web;
	using System.Web.UI;
    using System.Web.UI.WebControls;
    using WebConnection;
    using PelriZa;
	using PelriZa.Factory;
	using PelriZa.Interface;
	using System.Text;
	using TorriTix;
    using HRUserSetup;
    using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
    using System.Linq;

	public class EmpUserLogin
	{
		/// <summary>
		/// Shared SQL buffer. Every method assigns a new StringBuilder before using it, because
		/// FillEmpUserLoginList sets it back to null in its finally block and
		/// GetStatusForVisaSelfDetails replaces it partway through getUserCompletionStatus.
		/// </summary>
		private StringBuilder sb = null;
        /// <summary>
        /// Only its CommandText and Parameters are used; they are handed to objDB as a
        /// text-plus-parameters pair. Its parameter list carries over between statements in the
        /// same method unless it is cleared explicitly.
        /// </summary>
        private OleDbCommand mCmd1;
        /// <summary>
        /// Separate command used only by GetStatusForVisaSelfDetails. That method runs inside
        /// getUserCompletionStatus's read loop, and its Parameters.Clear must not wipe the emp_code
        /// parameter that the later queries there still reuse from mCmd1.
        /// </summary>
        private OleDbCommand mCmd;
        private OleDbDataAdapter mDa;
        /// <summary>
        /// Reader shared by the query methods. Each method closes it itself, and the finally blocks
        /// close it again if an exception left it open.
        /// </summary>
        private DbDataReader mDr;

		/// <summary>
		/// Set only in SaveEmpUserLogin; ApproveEmpLogin declares a local of the same name that
		/// hides this field.
		/// </summary>
		private EmpInfo objEmpInfo = null;


		/// <summary>
		/// Used three ways: passed to GalroNor.CreateFactory, handed to the EmpInfo and
		/// PayslipUserSetUp constructors, and set as the SqlDataSource connection string in
		/// FillEmpUserLoginList.
		/// </summary>
		private string mProvider = "";

		IDatabase objDB = null;
		/// <summary>
		/// compCode and compName are filled only by the parameterless constructor; compName feeds
		/// the e-mail templates and stays "" when the provider constructor is used.
		/// </summary>
		private string compCode = "";
		private string compName = "";

        #region " Properties "
        /// <summary>
        /// Key of every single-row statement in this class (WHERE emp_code = ?); it must be set
        /// before calling any save, fill, approve or time-zone method.
        /// </summary>
        private int memp_code = 0;
		public int emp_code
		{
			get { return memp_code; }
			set { memp_code = value; }
		}
        /// <summary>
        /// Written by SetEmployeeLastSelectedTimezoneid and filled by
        /// GetEmployeeLastSelectedTimezoneid, which resets it to 0 on a read failure.
        /// </summary>
        public int TimeZoneId { get; set; }
        /// <summary>
        /// Set by getUserCompletionStatus from a visa row's RequestId just before it calls
        /// GetStatusForVisaSelfDetails, which reads it as its second parameter.
        /// </summary>
        public int EmpTempReqId { get; set; }
        /// <summary>
        /// When "Y", a visa request counts as a section only if GetStatusForVisaSelfDetails finds a
        /// matching VisaMasterReq row; any other value counts every visa request row.
        /// </summary>
        public string IsModuleMand { get; set; }

        private string muserkey = "";
		public string userkey
		{
			get { return muserkey; }
			set { muserkey = value; }
		}

		/// <summary>
		/// The report lists only rows with CheckAgree = 1, and the "not started" count treats NULL
		/// or any value other than 1 as not agreed.
		/// </summary>
		private byte mCheckAgree = 0;
		public byte CheckAgree
		{
			get { return mCheckAgree; }
			set { mCheckAgree = value; }
		}

		private System.Nullable<DateTime> mAgreeDate;
		public System.Nullable<DateTime> AgreeDate
		{
			get { return mAgreeDate; }
			set { mAgreeDate = value; }
		}

		/// <summary>
		/// A value of 1 makes SaveEmpUserLogin send the HR alert after saving; a rejection in
		/// ApproveEmpLogin writes it back to 0 in the table.
		/// </summary>
		private byte mSubmitDetails = 0;
		public byte SubmitDetails
		{
			get { return mSubmitDetails; }
			set { mSubmitDetails = value; }
		}

		private System.Nullable<DateTime> mSubmitDate;
		public System.Nullable<DateTime> SubmitDate
		{
			get { return mSubmitDate; }
			set { mSubmitDate = value; }
		}

		/// <summary>
		/// Serves two purposes. Save and approve write it as the approver's code, and
		/// SaveEmpUserLogin stores 0 as NULL. In FillEmpUserLoginList and GetOnboardCountStatus, a
		/// positive value instead limits results to onboard employees whose HR_Onboard_EmpCode
		/// equals it.
		/// </summary>
		private int memp_code_Apr = 0;
		public int emp_code_Apr
		{
			get { return memp_code_Apr; }
			set { memp_code_Apr = value; }
		}

		private System.Nullable<DateTime> mApproveDate;
		public System.Nullable<DateTime> ApproveDate
		{
			get { return mApproveDate; }
			set { mApproveDate = value; }
		}

		/// <summary>
		/// "A" means approved and "R" rejected. In ApproveEmpLogin, "A" alone sets WebFlag to 1,
		/// "R" also clears SubmitDetails, and any other value produces a "Lapsed" message.
		/// </summary>
		private string mApproveStatus = "";
		public string ApproveStatus
		{
			get { return mApproveStatus; }
			set { mApproveStatus = value; }
		}

		private string mAppr_Remark = "";
		public string Appr_Remark
		{
			get { return mAppr_Remark; }
			set { mAppr_Remark = value; }
		}

		/// <summary>
		/// The employee contact fields are filled by FillEmpUserLogin or ApproveEmpLogin;
		/// SaveEmpUserLogin reads only EmpName and EmpTcode for its alert text, so those two must
		/// be set before a submitting save.
		/// </summary>
		private string mEmpName = "";
		public string EmpName
		{
			get { return mEmpName; }
			set { mEmpName = value; }
		}

		private string mEmpTcode = "";
		public string EmpTcode
		{
			get { return mEmpTcode; }
			set { mEmpTcode = value; }
		}

		private string mEmpEmail = "";
		public string EmpEmail
		{
			get { return mEmpEmail; }
			set { mEmpEmail = value; }
		}

		private string mEmpMobile = "";
		public string EmpMobile
		{
			get { return mEmpMobile; }
			set { mEmpMobile = value; }
		}

		/// <summary>
		/// The approver fields are filled only by ApproveEmpLogin, from the record of emp_code_Apr.
		/// </summary>
		private string mApproverName = "";
		public string ApproverName
		{
			get { return mApproverName; }
			set { mApproverName = value; }
		}

		private string mApproverTcode = "";
		public string ApproverTcode
		{
			get { return mApproverTcode; }
			set { mApproverTcode = value; }
		}

		private string mApproverEmail = "";
		public string ApproverEmail
		{
			get { return mApproverEmail; }
			set { mApproverEmail = value; }
		}

		private string mApproverMobile = "";
		public string ApproverMobile
		{
			get { return mApproverMobile; }
			set { mApproverMobile = value; }
		}
        /// <summary>
        /// Set from BraneBex.GDatabaseType by the parameterless constructor; the SQL builders read
        /// BraneBex.GDatabaseType directly, so changing this property does not change the dialect.
        /// </summary>
        public int dbType { get; set; }
        #endregion

        /// <summary>
        /// Receives the caught exception in GetLoginReqListReport, GetApproverNamesForLoginReq and
        /// GetEmployeeLastSelectedTimezoneid; the other methods discard theirs, so a stale value
        /// can remain from an earlier call.
        /// </summary>
        public Exception ex = null;

		/// <summary>
		/// Takes the provider explicitly and reads no session, so compCode, compName and dbType
		/// keep their defaults ("", "" and 0).
		/// </summary>
		public EmpUserLogin(string mProvider)
		{
			this.mProvider = mProvider;
			objDB = GalroNor.CreateFactory(this.mProvider);
		}

		/// <summary>
		/// Reads Provider, CompanyCode and CompanyName from session state through a new Page, so it
		/// depends on a current request with a session.
		/// </summary>
		public EmpUserLogin()
		{
            Page mPage = new Page();
            mProvider = Convert.ToString(mPage.Session["Provider"]);
            dbType = BraneBex.GDatabaseType;

            compCode = Convert.ToString(mPage.Session["CompanyCode"]);
            compName = Convert.ToString(mPage.Session["CompanyName"]);
            objDB = GalroNor.CreateFactory(mProvider);
		}

		/// <summary>
		/// Save EmpUserLogin Details
		/// </summary>
		/// <returns></returns>
		public bool SaveEmpUserLogin()
		{
			// Decides between INSERT and UPDATE; it becomes true as soon as any EmpUserLogin row
			// exists for emp_code.
			bool mRecordExists = false;
			try
			{
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // The three dialect branches differ only in the SQL Server NOLOCK hint; the Oracle
                // and MySQL texts are identical.
                switch (BraneBex.GDatabaseType)
                {
                    // SQL
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        sb.Append(" SELECT emp_code FROM EmpUserLogin WITH (NOLOCK) WHERE emp_code = ? ");
                        break;

                    // Oracle
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT emp_code FROM EmpUserLogin WHERE emp_code = ? ");
                        break;

                    // ODBC
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT emp_code FROM EmpUserLogin WHERE emp_code = ? ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds parameters by position, not by name. The names serve only the
                // indexer lookups that follow, so the Add order must match the order of the '?'
                // markers.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = emp_code;

				mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only existence matters, so HasRows is checked without reading. The reader is
                // closed before the next statement runs on the same connection source.
                if (mDr.HasRows)
                {
                    mRecordExists = true;
                }
                mDr.Close();

                // Both statement shapes list the same nine values first and emp_code last (the
                // INSERT column list and the UPDATE WHERE clause), so one parameter list built
                // below serves either branch.
                if (!mRecordExists)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" INSERT INTO EmpUserLogin");
                    sb.Append(" (userkey, CheckAgree, AgreeDate, ");
                    sb.Append(" SubmitDetails, SubmitDate, emp_code_Apr, ");
                    sb.Append(" ApproveDate, ApproveStatus, Appr_Remark, emp_code)");
                    sb.Append(" VALUES(?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?)");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" UPDATE EmpUserLogin SET ");
                    sb.Append(" userkey=?, CheckAgree=?, AgreeDate=?, ");
                    sb.Append(" SubmitDetails=?, SubmitDate=?, emp_code_Apr=?, ");
                    sb.Append(" ApproveDate=?, ApproveStatus=?, Appr_Remark=? WHERE emp_code=?");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Add order mirrors the column order of both statements: userkey, CheckAgree,
                // AgreeDate, SubmitDetails, SubmitDate, emp_code_Apr, ApproveDate, ApproveStatus,
                // Appr_Remark, emp_code.
                mCmd1.Parameters.Add("@userkey", OleDbType.VarChar);
                mCmd1.Parameters.Add("@CheckAgree", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@AgreeDate", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@SubmitDetails", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SubmitDate", BraneBex.OleDbDateTime());
                mCmd1.Parameters["@SubmitDate"].IsNullable = true;
                mCmd1.Parameters.Add("@emp_code_Apr", OleDbType.Integer);
                mCmd1.Parameters["@emp_code_Apr"].IsNullable = true;
                mCmd1.Parameters.Add("@ApproveDate", BraneBex.OleDbDateTime());
                mCmd1.Parameters["@ApproveDate"].IsNullable = true;
                mCmd1.Parameters.Add("@ApproveStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@userkey"].Value = muserkey;
                mCmd1.Parameters["@CheckAgree"].Value = mCheckAgree;
                // A missing AgreeDate is sent as DBNull so the column stores NULL rather than a
                // default date.
                mCmd1.Parameters["@AgreeDate"].Value = mAgreeDate.HasValue ? (object)mAgreeDate.Value : DBNull.Value;
                mCmd1.Parameters["@SubmitDetails"].Value = mSubmitDetails;
                if (mSubmitDate != null)
                {
                    mCmd1.Parameters["@SubmitDate"].Value = mSubmitDate;
                }
                else
                {
                    mCmd1.Parameters["@SubmitDate"].Value = DBNull.Value;
                }
                // An emp_code_Apr of 0 means no approver yet and is stored as NULL; for example, a
                // first submission with emp_code_Apr = 0 leaves the approver column empty.
                if (memp_code_Apr == 0)
                {
                    mCmd1.Parameters["@emp_code_Apr"].Value = System.DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@emp_code_Apr"].Value = memp_code_Apr;
                }
                if (mApproveDate != null)
                {
                    mCmd1.Parameters["@ApproveDate"].Value = mApproveDate;
                }
                else
                {
                    mCmd1.Parameters["@ApproveDate"].Value = DBNull.Value;
                }
                mCmd1.Parameters["@ApproveStatus"].Value = mApproveStatus;
                mCmd1.Parameters["@Appr_Remark"].Value = mAppr_Remark;
                mCmd1.Parameters["@emp_code"].Value = memp_code;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The alert is sent only after the upsert has run, so the saved row stays in place
                // whatever happens during sending.
                if (mSubmitDetails == 1)
                {
                    string sHTMLString = "";
                    string sString = "";
                    string sEmpEmailString = "";
                    string sSubject = "";
                    string sBody = "";
                    string sURL = "";
                    string sAppRemark = "";
                    objEmpInfo = new EmpInfo(mProvider);
                    PayslipUserSetUp objPaySetup = new PayslipUserSetUp(mProvider);
                    objPaySetup.GetOtherWebUserSetup();
                    DataSet mDs = new DataSet();
                    // The two EmpInfo calls differ in the role list passed and in the boolean
                    // flag; the setup's IsOnboardRole value chooses between them.
                    if (objPaySetup.IsOnboardRole == "Y")
                    {
                        mDs = objEmpInfo.RoleBasedEmpListForPMS("19,3", memp_code, true);
                    }
                    else
                    {
                        mDs = objEmpInfo.RoleBasedEmpListForPMS("3", memp_code, false);
                    }
                    // The sender address is the configured admin address for every recipient; the
                    // subject and body identify the employee by name and code.
                    sEmpEmailString = objPaySetup.AdminEmailAdd;
                    sSubject = "Login request";
                    sBody = mEmpName + " - " + mEmpTcode;
                    sURL = objPaySetup.MailUrl;
                    sString = "Employee " + mEmpName + "-" + mEmpTcode + " has made a request for HRMS login.";
                    sAppRemark = " " + sString;

                    // The HTML body is built once and reused for every recipient row in the loop
                    // below.
                    sHTMLString = GlobalFunctions.GetEmailTemplate(sSubject, "", sAppRemark, sURL, "", "", compName, "FinalApp_Status");

                    string sMsg = string.Empty;
                    string sMobileNo = "";
                    Page mPage = new Page();
                    SpineEssData.SpineEssData ObjEssData = new SpineEssData.SpineEssData();
                    // ValidateEssKey is given the session ModuleKey before the loop reads
                    // isSaasClient and EnableWhatsAPP from the same object.
                    ObjEssData.ValidateEssKey(Convert.ToString(mPage.Session["ModuleKey"]));

                    try
                    {
                        if (mDs != null)
                        {
                            if (mDs.Tables[0] != null)
                            {
                                if (mDs.Tables[0].Rows.Count > 0)
                                {
                                    // Each recipient row must supply SendMail, Email and mob_tel.
                                    // Mail and SMS go only to rows whose SendMail is "Y" and only
                                    // when the matching setup flag is "Y". WhatsApp ignores
                                    // SendMail. For example, a row with SendMail "N" gets no mail
                                    // or SMS but can still get WhatsApp.
                                    for (int i = 0; i <= (mDs.Tables[0].Rows.Count - 1); i++)
                                    {
                                        if (Convert.ToString(mDs.Tables[0].Rows[i]["SendMail"]) == "Y")
                                        {
                                            if (objPaySetup.EmailHRLoginRequest == "Y")
                                            {
                                                GlobalFunctions.SendEMail(sEmpEmailString, Convert.ToString(mDs.Tables[0].Rows[i]["Email"]), "Login request " + mEmpName + " - " + mEmpTcode, sHTMLString, true);
                                            }
                                            if (objPaySetup.SMSHRLoginRequest == "Y")
                                            {
                                                string sMessage = sString;
                                                // The SMS text is the plain request sentence passed
                                                // through the SMS template together with the trimmed
                                                // mail URL; a null URL is treated as "".
                                                sMessage = GlobalFunctions.GetSMSTemplate((sURL ?? "").ToString().Trim(), sMessage);
                                                GlobalFunctions.SendSMS(objPaySetup.SMSUrl, objPaySetup.SMSSender, objPaySetup.SMSUserId, objPaySetup.SMSPassword, Convert.ToString(mDs.Tables[0].Rows[i]["mob_tel"]), sMessage);
                                            }
                                        }
                                        // Wrapped separately so a WhatsApp failure for one
                                        // recipient does not stop the loop over the remaining
                                        // rows.
                                        try
                                        {
                                            if (ObjEssData.isSaasClient)
                                            {
                                                if (ObjEssData.EnableWhatsAPP)
                                                {
                                                    sMsg = "" + mEmpName + " - " + mEmpTcode + " has made a request for HRMS login.";
                                                    sMobileNo = Convert.ToString(mDs.Tables[0].Rows[i]["mob_tel"]);
                                                    ObjEssData.SendWhatsAPP(sMsg, sMobileNo, "DALRITIX");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }

                                    }

                                }
                                else
                                {
                                    // The same message is set when the role query returns no
                                    // DataSet, no table or no rows. It only records the condition;
                                    // the method still returns true.
                                    GlobalFunctions.GErrorMsg = "* Mail can not be send to HR role.";

                                }
                            }
                            else
                            {
                                GlobalFunctions.GErrorMsg = "* Mail can not be send to HR role.";

                            }
                        }
                        else
                        {
                            GlobalFunctions.GErrorMsg = "* Mail can not be send to HR role.";

                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
                // True means the upsert ran; whether notifications were delivered does not affect
                // the result.
                return true;
			}
			catch (Exception ex)
			{
				// Any failure before or during the upsert, or while loading the notification
				// setup, returns false.
				return false;
			}
			finally
			{
			}
		}


        /// <summary>
        /// Fill EmpUserLogin Details
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        /// <param name="mAppStatus"></param>
        /// <param name="mFilterCond"></param>
        public void FillEmpUserLoginList(ref SqlDataSource mSqlDataSource1, string mAppStatus, string mFilterCond,bool isOnboardHrRole= false)
        {
            try
            {
                sb = new StringBuilder();
                // Approver columns come from a second join on empinfo under the alias
                // Appr_empinfo, matched on emp_code_Apr. Both joins are LEFT, so requests without
                // an approver still appear.
                sb.Append("SELECT EmpUserLogin.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.desig, EmpUserLogin.userkey, ");
                sb.Append(" EmpUserLogin.CheckAgree, EmpUserLogin.AgreeDate, EmpUserLogin.SubmitDetails, ");
                sb.Append(" EmpUserLogin.SubmitDate, EmpUserLogin.emp_code_Apr, ");
                sb.Append(" Appr_empinfo.emp_t_code AS Appr_emp_t_code, Appr_empinfo.emp_name AS Appr_emp_name, ");
                sb.Append(" EmpUserLogin.ApproveStatus, EmpUserLogin.ApproveDate, EmpUserLogin.Appr_Remark ");
                sb.Append(" FROM  EmpUserLogin ");
                switch (BraneBex.GDatabaseType)
                {
                    // SQL
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        sb.Append(" WITH (NOLOCK) ");
                        break;
                }
                sb.Append(" LEFT JOIN empinfo ");
                sb.Append(" ON EmpUserLogin.emp_code = empinfo.emp_code LEFT JOIN empinfo Appr_empinfo ");
                sb.Append(" ON EmpUserLogin.emp_code_Apr = Appr_empinfo.emp_code ");
                // The onboard join is INNER, so it drops every employee without an EmpInfo_Onboard
                // row. The flag alone adds the join without the per-HR filter added further down.
                if (isOnboardHrRole || Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" Inner Join EmpInfo_Onboard on  EmpInfo_Onboard.Onboard_EmpCode =  empinfo.emp_code   ");
                }
                // "WHERE 1=1" lets every later condition, including the caller's mFilterCond,
                // begin with AND.
                sb.Append(" WHERE 1=1 ");
                mSqlDataSource1.SelectParameters.Clear();
                // An empty mAppStatus lists all statuses. Select parameters are added in the same
                // order as their '?' markers appear in the text.
                if (mAppStatus != "")
                {
                    sb.Append(" AND EmpUserLogin.ApproveStatus = ? ");
                    mSqlDataSource1.SelectParameters.Add("@ApproveStatus", DbType.String, mAppStatus);
                }
                // mFilterCond is appended as raw SQL, so it must start with AND (or be empty) and
                // add no positional markers without matching parameters.
                sb.Append(mFilterCond);
                // Session restrictions apply only when both RestrictALL and AllowALL are present;
                // each is appended as raw SQL after an AND.
                if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                {
                    sb.Append(" And ");
                    sb.Append(Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                    sb.Append(" And ");
                    sb.Append(Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                }
                // Needs the EmpInfo_Onboard join above, which the same emp_code_Apr > 0 condition
                // guarantees.
                if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" and EmpInfo_Onboard.HR_Onboard_EmpCode = ? ");
                    mSqlDataSource1.SelectParameters.Add("@HR_Onboard_EmpCode", System.Data.DbType.Int32, Convert.ToString(emp_code_Apr));
                }


                // The employee checker filter is appended after all other conditions and before
                // ORDER BY, qualified with the empinfo table name.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                sb.Append(" ORDER BY EmpUserLogin.SubmitDate ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                // The SqlDataSource uses objDB's provider name and mProvider as its connection
                // string, and GetSqlDataSource receives it by reference for final setup.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                sb = null;
            }
        }


		/// <summary>
		/// Fill EmpUserLogin Details
		/// </summary>
		/// <returns></returns>
		public void FillEmpUserLogin()
		{
			try
			{
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
				// Reads from empinfo LEFT JOIN EmpUserLogin, so an employee with no login row
				// still returns their name, code, e-mail and mobile, with the request columns
				// empty.
				sb.Append(" SELECT empinfo.emp_code, EmpUserLogin.userkey, EmpUserLogin.CheckAgree, ");
				sb.Append(" EmpUserLogin.AgreeDate, EmpUserLogin.SubmitDetails, EmpUserLogin.SubmitDate, ");
				sb.Append(" EmpUserLogin.emp_code_Apr, EmpUserLogin.ApproveDate, ");
				sb.Append(" EmpUserLogin.ApproveStatus, EmpUserLogin.Appr_Remark, ");
				sb.Append(" empinfo.emp_t_code, empinfo.emp_name, empinfo.email, empinfo.mob_tel ");
				sb.Append(" FROM empinfo LEFT JOIN EmpUserLogin ");
				sb.Append(" ON empinfo.emp_code = EmpUserLogin.emp_code ");
				sb.Append(" WHERE empinfo.emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = emp_code;

                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
				// When no empinfo row matches, nothing is assigned and every property keeps its
				// earlier value.
				if (mDr.HasRows)
				{
					if (mDr.Read())
					{
						memp_code = Convert.ToInt32(Conversion.Val(mDr["emp_code"]));
						muserkey = Convert.ToString(mDr["userkey"]);
						mCheckAgree = Convert.ToByte(Conversion.Val(mDr["CheckAgree"]));
						// NULL dates become null instead of going through Convert.ToDateTime,
						// which would fail on DBNull.
						if ((mDr["AgreeDate"]) == DBNull.Value)
						{
							mAgreeDate = null;
						}
						else
						{
							mAgreeDate = Convert.ToDateTime(mDr["AgreeDate"]);
						}
						mSubmitDetails = Convert.ToByte(Conversion.Val(mDr["SubmitDetails"]));
						if ((mDr["SubmitDate"]) == DBNull.Value)
						{
							mSubmitDate = null;
						}
						else
						{
							mSubmitDate = Convert.ToDateTime(mDr["SubmitDate"]);
						}
						memp_code_Apr = Convert.ToInt32(Conversion.Val(mDr["emp_code_Apr"]));
						if ((mDr["ApproveDate"]) == DBNull.Value)
						{
							mApproveDate = null;
						}
						else
						{
							mApproveDate = Convert.ToDateTime(mDr["ApproveDate"]);
						}
						mApproveStatus = Convert.ToString(mDr["ApproveStatus"]);
						mAppr_Remark = Convert.ToString(mDr["Appr_Remark"]);
						EmpName = Convert.ToString(mDr["emp_name"]);
						EmpTcode = Convert.ToString(mDr["emp_T_code"]);
						EmpEmail = Convert.ToString(mDr["email"]);
						EmpMobile = Convert.ToString(mDr["mob_tel"]);
					}
				}
				// Closed here on success; the finally block closes it only when an exception
				// skipped this line.
				mDr.Close();
			}
			catch (Exception ex)
			{
			}
			finally
			{
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                    {
                        mDr.Close();
                    }
                }
			}
		}

        /// <summary>
        /// Approve or reject the employee login request
        /// </summary>
        public bool ApproveEmpLogin()
        {
            // Records whether the transaction was committed, so the catch block neither rolls back
            // committed work nor reports failure for an error that occurred during notification.
            bool committed = false;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" UPDATE EmpUserLogin SET ");
                sb.Append(" emp_code_Apr = ?, ApproveDate = ?, ApproveStatus = ?, Appr_Remark = ? ");
                // A rejection also resets SubmitDetails to 0, so the request reads as not
                // submitted again; for example, ApproveStatus "R" yields "... Appr_Remark = ?,
                // SubmitDetails = 0 WHERE emp_code = ?".
                if (mApproveStatus == "R")
                {
                    sb.Append(" , SubmitDetails = 0 ");
                }
                sb.Append(" WHERE emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code_Apr", OleDbType.Integer);
                mCmd1.Parameters.Add("@ApproveDate", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@ApproveStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@emp_code_Apr"].Value = memp_code_Apr;
                // Unlike SaveEmpUserLogin, no DBNull mapping is done here, for either ApproveDate
                // or a zero emp_code_Apr.
                mCmd1.Parameters["@ApproveDate"].Value = mApproveDate;
                mCmd1.Parameters["@ApproveStatus"].Value = mApproveStatus;
                mCmd1.Parameters["@Appr_Remark"].Value = mAppr_Remark;
                mCmd1.Parameters["@emp_code"].Value = memp_code;

                // The transaction starts only after the first statement is fully prepared. Both
                // updates then run inside it, so the request row and the employee's WebFlag change
                // together or not at all.
                objDB.BeginTrans();

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Remove(0, sb.Length);
                sb.Append(" UPDATE empinfo SET ");
                sb.Append(" WebFlag = ? WHERE emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WebFlag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                // Only "A" sets WebFlag to 1. "R" or any other status writes 0, which the report's
                // isOnboardPending filter and the onboard counts treat as not yet enabled.
                if (mApproveStatus == "A")
                {
                    mCmd1.Parameters["@WebFlag"].Value = 1;
                }
                else
                {
                    mCmd1.Parameters["@WebFlag"].Value = 0;
                }
                mCmd1.Parameters["@emp_code"].Value = memp_code;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                // From here on a failure cannot undo the database changes, which is why the catch
                // returns this flag.
                committed = true;

                string sHTMLString = "";
                string sSubject = "";
                string sString = "";
                string sBody = "";
                string sURL = "";
                string sAppRemark = string.Empty;
                string mMsg = "";
                Page mPage = new Page();
                SpineEssData.SpineEssData ObjEssData = new SpineEssData.SpineEssData();
                ObjEssData.ValidateEssKey(Convert.ToString(mPage.Session["ModuleKey"]));

                EmpInfo objEmpInfo = new EmpInfo(mProvider);
                // The same EmpInfo object is loaded twice, so the employee's fields must be copied
                // out before the second load replaces them with the approver's.
                objEmpInfo.CallFill_EmpInfo(emp_code);
                mEmpName = objEmpInfo.EmpName;
                mEmpTcode = objEmpInfo.EmpTCode;
                mEmpEmail = objEmpInfo.EmailAdd;
                mEmpMobile = objEmpInfo.Mobile;

                objEmpInfo.CallFill_EmpInfo(emp_code_Apr);
                mApproverEmail = objEmpInfo.EmailAdd;
                mApproverMobile = objEmpInfo.Mobile;
                mApproverName = objEmpInfo.EmpName;

                PayslipUserSetUp objPaySetup = new PayslipUserSetUp(mProvider);
                objPaySetup.GetOtherWebUserSetup();

                sSubject = "Login request";
                sBody = mEmpName + " - " + mEmpTcode;
                sURL = objPaySetup.MailUrl;
                sString = "Login request";
                // Builds "<name> - <code>, Your Login request has been " and then appends
                // Approved, Rejected or Lapsed according to ApproveStatus.
                mMsg = mMsg + sBody + ", Your " + sString + " has been ";
                if (mApproveStatus == "A")
                {
                    mMsg = mMsg + "Approved. ";
                }
                else if (mApproveStatus == "R")
                {
                    mMsg = mMsg + "Rejected. ";
                }
                else
                {
                    mMsg = mMsg + "Lapsed. ";
                }

                sAppRemark = " " + mMsg;
                // A plain copy is kept in sBody because mMsg is replaced below by the SMS-template
                // version.
                sBody = mMsg;

                sHTMLString = GlobalFunctions.GetEmailTemplate(sSubject, "", sAppRemark, sURL, "", "", compName, "FinalApp_Status");
                try
                {
                    // Sent from the admin address when one is configured and from the approver's
                    // own address otherwise; the employee's e-mail is always the recipient.
                    GlobalFunctions.SendEMail((objPaySetup.AdminEmailAdd != "" ? objPaySetup.AdminEmailAdd : mApproverEmail), mEmpEmail, "Re : Login Request", sHTMLString, true);

                    mMsg = GlobalFunctions.GetSMSTemplate((sURL ?? "").ToString().Trim(), mMsg);
                    // The SMS is sent to the employee's mobile regardless of any setup flag.
                    GlobalFunctions.SendSMS(objPaySetup.SMSUrl, objPaySetup.SMSSender, objPaySetup.SMSUserId, objPaySetup.SMSPassword, mEmpMobile, mMsg);
                    try
                    {
                        if (ObjEssData.isSaasClient)
                        {
                            if (ObjEssData.EnableWhatsAPP)
                            {
                                // Restores the untemplated text, so WhatsApp gets the plain
                                // sentence rather than the SMS template.
                                mMsg = sBody;
                                ObjEssData.SendWhatsAPP(mMsg, mEmpMobile, "DALRITIX");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                catch (Exception ex)
                {

                }
                // Any notification failure is caught above, so a committed approval always returns
                // true.
                return true;
            }
            catch (Exception ex)
            {
                if (!committed)
                    objDB.RollbackTrans(true);
                // Returns false when the failure happened before the commit, after rolling back;
                // it returns true when the failure came after the commit.
                return committed;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Get User's Request completion status for Admin / Checker Role.
        /// </summary>
        /// <returns></returns>
        public List<string> getUserCompletionStatus(string mStatusForApprover)
        {
            // Collects the names of profile sections that have requests in the given state, each
            // name at most once, in the order the queries below find them; null means a query
            // failed.
            List<string> mSelectedMenus = new List<string>();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append("SELECT emp_code FROM EmpInfoReq ");
                sb.Append(" WHERE emp_code = ? ");
                // "submitted" means any request not rejected, "pending" means P and "approved"
                // means A. Any other value adds no status filter, so every request row counts.
                if (mStatusForApprover == "submitted")
                {
                    sb.Append(" AND ApproveFlag <> 'R' ");
                }
                else if (mStatusForApprover == "pending")
                {
                    sb.Append(" AND ApproveFlag = 'P' ");
                }
                else if (mStatusForApprover == "approved")
                {
                    sb.Append(" AND ApproveFlag = 'A' ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = memp_code;
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr.HasRows)
                {
                    if (mDr.Read())
                    {
                        mSelectedMenus.Add("Contact");
                    }
                }
                mDr.Close();

                sb.Remove(0, sb.Length);
                sb.Append("SELECT emp_code, ReqType FROM PersonalDetailReq ");
                sb.Append(" WHERE emp_code = ? ");

                if (mStatusForApprover == "submitted")
                {
                    sb.Append(" AND ApproveFlag <> 'R' ");
                }
                else if (mStatusForApprover == "pending")
                {
                    sb.Append(" AND ApproveFlag = 'P' ");
                }
                else if (mStatusForApprover == "approved")
                {
                    sb.Append(" AND ApproveFlag = 'A' ");
                }

                // The parameter list from the first query is reused unchanged, so each later
                // statement must keep exactly one '?' marker, for emp_code.
                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr.HasRows)
                {
                    while (mDr.Read())
                    {
                        // ReqType R, P and D map to the Personal, Immigration and Driving
                        // sections; any other ReqType is ignored. The Contains checks stop
                        // repeated rows from adding a name twice.
                        if (Convert.ToString(mDr["ReqType"]) == "R")
                        {
                            if (mSelectedMenus.Contains("Personal") == false)
                            {
                                mSelectedMenus.Add("Personal");
                            }
                        }
                        else if (Convert.ToString(mDr["ReqType"]) == "P")
                        {
                            if (mSelectedMenus.Contains("Immigration") == false)
                            {
                                mSelectedMenus.Add("Immigration");
                            }
                        }
                        else if (Convert.ToString(mDr["ReqType"]) == "D")
                        {
                            if (mSelectedMenus.Contains("Driving") == false)
                            {
                                mSelectedMenus.Add("Driving");
                            }
                        }
                    }
                }
                mDr.Close();

                sb.Remove(0, sb.Length);
               
                sb.Append("SELECT emp_code, menuId,RequestId FROM TempUpdateReq ");
                sb.Append(" WHERE emp_code = ? ");
                // Rows with RecordStatus 'NW' are skipped, while rows with a NULL RecordStatus are
                // still counted.
                sb.Append(" AND (RecordStatus IS NULL OR RecordStatus <> 'NW' ) ");
                if (mStatusForApprover == "submitted")
                {
                    sb.Append(" AND AppStatus <> 'R' ");
                }
                else if (mStatusForApprover == "pending")
                {
                    sb.Append(" AND AppStatus = 'P' ");
                }
                else if (mStatusForApprover == "approved")
                {
                    sb.Append(" AND AppStatus = 'A' ");
                }

                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr.HasRows)
                {
                    while (mDr.Read())
                    {
                        // menuId is compared as a string against fixed values, each mapped to one
                        // section name; rows whose menuId has no mapping add nothing.
                        if (Convert.ToString(mDr["menuId"]) == "123")
                        {
                            if (mSelectedMenus.Contains("Family") == false)
                            {
                                mSelectedMenus.Add("Family");
                            }
                        }
                        else if (Convert.ToString(mDr["menuId"]) == "246")
                        {
                            if (mSelectedMenus.Contains("Nominee") == false)
                            {
                                mSelectedMenus.Add("Nominee");
                            }
                        }
                        else if (Convert.ToString(mDr["menuId"]) == "247")
                        {
                            if (mSelectedMenus.Contains("Skills") == false)
                            {
                                mSelectedMenus.Add("Skills");
                            }
                        }
                        else if (Convert.ToString(mDr["menuId"]) == "185")
                        {
                            if (mSelectedMenus.Contains("Languages") == false)
                            {
                                mSelectedMenus.Add("Languages");
                            }
                        }

                        else if (Convert.ToString(mDr["menuId"]) == "549")
                        {
                            if (mSelectedMenus.Contains("QualifiDetails") == false)
                            {
                                mSelectedMenus.Add("QualifiDetails");
                            }
                        }

                        else if (Convert.ToString(mDr["menuId"]) == "550")
                        {
                            if (mSelectedMenus.Contains("PrvExpDetails") == false)
                            {
                                mSelectedMenus.Add("PrvExpDetails");
                            }
                        }

                        else if (Convert.ToString(mDr["menuId"]) == "779")
                        {
                            if (mSelectedMenus.Contains("VisaDetails") == false)
                            {
                                
                                // Under the mandatory module, a visa request counts only if its
                                // RequestId has a live VisaMasterReq row. A later visa row can
                                // still add the section when an earlier one failed the check.
                                // EmpTempReqId must be set first because the check reads it.
                                if (this.IsModuleMand == "Y")
                                {
                                    this.EmpTempReqId = Convert.ToInt32(Conversion.Val(mDr["RequestId"]));
                                    // Runs while mDr is still open, which is why the check uses
                                    // its own command and reader.
                                    if (this.GetStatusForVisaSelfDetails() == true)
                                    {
                                        mSelectedMenus.Add("VisaDetails");
                                    }
                                }
                                else
                                {
                                    mSelectedMenus.Add("VisaDetails");
                                }
                            }
                        }
                    }
                }
                mDr.Close();

                // sb may now be the builder that GetStatusForVisaSelfDetails created, and it is
                // cleared before reuse either way.
                sb.Clear();
                // Looks at the employee's active milestones that are mandatory for onboarding and
                // require a document.
                sb.Append(" SELECT Milestonemast.MM_NAME,ME_DOCNAME ");
                sb.Append(" FROM EmpMilestone INNER JOIN MilestoneMast ");
                sb.Append(" ON EmpMilestone.MM_ID = MilestoneMast.MM_ID ");
                sb.Append(" WHERE ForOnboardMand=1 AND ME_flag=1 ");
                sb.Append(" AND MileStoneMast.MM_DOCFLAG='Y' ");
                sb.Append(" AND EmpMilestone.emp_code = ? ");
                
                // In "submitted" mode this query finds milestones still missing a document, so
                // MyDocuments is added only when it returns no rows. In "approved" and "pending"
                // modes, any returned row adds MyDocuments; other modes never add it.
                if (mStatusForApprover == "submitted")
                {
                    sb.Append(" AND (ME_DOCNAME='' OR ME_DOCNAME IS NULL) ");
                }
                else if (mStatusForApprover == "approved")
                {
                    sb.Append(" AND ME_Completed ='Y' ");
                }
                else if (mStatusForApprover == "pending")
                {
                    sb.Append(" AND ( ME_Completed ='N' OR ME_Completed  IS NULL ) ");
                }
                
                mCmd1.CommandText = sb.ToString();
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDr != null)
                {
                    if (mDr.HasRows == true)
                    {

                        if (mStatusForApprover == "approved" || mStatusForApprover == "pending")
                        {
                            if (mSelectedMenus.Contains("MyDocuments") == false)
                            {
                                mSelectedMenus.Add("MyDocuments");
                            }
                        }
                    }
                    else
                    {
                        if (mStatusForApprover == "submitted")
                        {
                            if (mSelectedMenus.Contains("MyDocuments") == false)
                            {
                                mSelectedMenus.Add("MyDocuments");
                            }
                        }
                    }
                    mDr.Close();
                }
                return mSelectedMenus;
            }
            catch (Exception ex)
            {
                mSelectedMenus = null;
                return null;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed)
                        mDr.Close();
                }
            }
        }

        /// <summary>
        /// Returns true when VisaMasterReq has a row for emp_code and EmpTempReqId whose
        /// RecordStatus is not 'DL'. Rows with a NULL RecordStatus fail the &lt;&gt; test in SQL
        /// and do not count. A query error returns false.
        /// </summary>
        public bool GetStatusForVisaSelfDetails()
        {
            bool mRecordExists = false;
            DbDataReader mDr1 = null;
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code FROM VisaMasterReq WHERE emp_code = ? AND RequestId = ? AND VisaMasterReq.RecordStatus <>'DL' ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters["@emp_code"].Value = memp_code;
                mCmd.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd.Parameters["@ReqId"].Value = EmpTempReqId;
                // mDr1 is local so this check leaves the caller's open mDr untouched.
                mDr1 = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);

                if (mDr1 != null)
                {
                    if (mDr1.HasRows)
                    {
                        mRecordExists = true;
                    }
                }
                mDr1.Close();
                return mRecordExists;
            }
            catch (Exception ex)
            {
                return mRecordExists;
            }
            finally
            {
                if (mDr1 != null)
                {
                    if (!mDr1.IsClosed)
                    {
                        mDr1.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Get Login Req List for Report
        /// </summary>
        /// <param name="pSubmitOnBoardActivity"></param>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        /// <param name="pAppStatus"></param>
        /// <param name="pApprFromDate"></param>
        /// <param name="pApprToDate"></param>
        /// <param name="pApprover"></param>
        /// <param name="pFilter"></param>
        /// <returns></returns>
        public DataTable GetLoginReqListReport(string pSubmitOnBoardActivity, string pFromDate, string pToDate, string pAppStatus, string pApprFromDate, string pApprToDate, string pApprover, string strEmpStatus, string pFilter = "" ,bool isOnboardPending = false)
        {
            DataTable mDt;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mDt = new DataTable();

                sb = new StringBuilder();
                // Report rows cover only employees who agreed (CheckAgree = 1). They include the
                // employee's organisational names and the approver's name through a second empinfo
                // alias.
                sb.Append(" select Empinfo.Emp_t_code,Empinfo.emp_name,Empinfo.dept, desigmaster.DesigName desig ");
                sb.Append(" ,EmpUserLogin.AgreeDate,EmpUserLogin.SubmitDate ");

                // Converts the status code into a label per dialect. In the CASE and DECODE forms,
                // codes other than R and A give NULL.
                switch (BraneBex.GDatabaseType)
                {
                    // MS Access
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" ,iif(EmpUserLogin.ApproveStatus='R','Rejected',");
                        sb.Append(" iif(EmpUserLogin.ApproveStatus='A','Approved')) AS ApproveStatus ");
                        break;

                    // SQL / ODBC
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" ,CASE EmpUserLogin.ApproveStatus ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'A' THEN 'Approved' END AS ApproveStatus");
                        break;

                    // Oracle
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" ,DECODE (EmpUserLogin.ApproveStatus, ");
                        sb.Append(" 'R','Rejected',");
                        sb.Append(" 'A','Approved') AS ApproveStatus ");
                        break;
                }

                sb.Append(" ,EmpUserLogin.ApproveDate,EmpUserLogin.Appr_Remark,ApprEmpinfo.emp_name as Approver, ");
                sb.Append(" empbranch.branch, divisionmaster.DivisionName, UnitName, CategoryName, empgroup.GroupName ");
                sb.Append(" FROM EmpUserLogin INNER JOIN Empinfo ");
                sb.Append(" ON EmpInfo.emp_code = EmpUserLogin.emp_code LEFT JOIN Empinfo ApprEmpinfo ");
                sb.Append(" ON ApprEmpinfo.emp_code = EmpUserLogin.emp_code_Apr ");
                sb.Append(" LEFT JOIN DesigMaster ON EmpInfo.DesigId = DesigMaster.DesigId LEFT JOIN empcategory ");
                sb.Append(" ON empinfo.CategoryID=empcategory.CategoryID LEFT JOIN empgroup ");
                sb.Append(" ON empinfo.GroupID=empgroup.GroupID LEFT JOIN empbranch ");
                sb.Append(" ON empinfo.br_code=empbranch.Branch LEFT JOIN divisionmaster ");
                sb.Append(" ON empinfo.DivisionId=divisionmaster.DivisionId LEFT JOIN empunit ");
                sb.Append(" ON empinfo.UnitID=empunit.UnitID ");
                sb.Append(" WHERE CheckAgree=1 ");

                mCmd1.Parameters.Clear();
                // A from-date also requires a parseable to-date. The upper bound is the end of
                // that day minus one minute, so a to-date of day D becomes D 23:59.
                if (pFromDate != "")
                {
                    sb.Append(" and (EmpUserLogin.SubmitDate >= ? and EmpUserLogin.SubmitDate <= ?) ");
                    mCmd1.Parameters.Add("@fromDate", BraneBex.OleDbDateTime()).Value = Convert.ToDateTime(pFromDate);
                    mCmd1.Parameters.Add("@toDate", BraneBex.OleDbDateTime()).Value = Convert.ToDateTime(pToDate).AddDays(1).AddMinutes(-1);
                }
                if (pSubmitOnBoardActivity != "")
                {
                    sb.Append(" and EmpUserLogin.SubmitDetails = ? ");
                    // The string value is bound to an Integer parameter, so it must hold a number
                    // such as "1".
                    mCmd1.Parameters.Add("@SubmitDetails", OleDbType.Integer).Value = pSubmitOnBoardActivity;
                }
                if (pAppStatus != "")
                {
                    sb.Append(" and EmpUserLogin.ApproveStatus = ? ");
                    mCmd1.Parameters.Add("@appStatus", OleDbType.VarChar).Value = pAppStatus;
                }
                if (pApprFromDate != "")
                {
                    sb.Append(" and (EmpUserLogin.ApproveDate >= ? and EmpUserLogin.ApproveDate <= ?) ");
                    mCmd1.Parameters.Add("@ApprFromDate", BraneBex.OleDbDateTime()).Value = Convert.ToDateTime(pApprFromDate);
                    mCmd1.Parameters.Add("@ApprToDate", BraneBex.OleDbDateTime()).Value = Convert.ToDateTime(pApprToDate).AddDays(1).AddMinutes(-1);
                }
                // "0" means any approver; it matches the leading 0 row returned by
                // GetApproverNamesForLoginReq.
                if (pApprover != "0")
                {
                    sb.Append(" and EmpUserLogin.emp_code_Apr = ? ");
                    mCmd1.Parameters.Add("@emp_code_Apr", OleDbType.Integer).Value = pApprover;
                }

                // pFilter is raw SQL inserted between the parameterised filters and the status
                // mapping, so it must start with AND and add no positional markers.
                if (pFilter != "")
                    sb.Append(" " + pFilter + " ");

                // Limits the report to employees whose WebFlag is still 0, that is, not enabled by
                // an approval.
                if(isOnboardPending)
                {
                    sb.Append(" and empinfo.WebFlag=0 ");
                }

                // Mapping employee status
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" order by EmpUserLogin.SubmitDate ");

                mCmd1.CommandText = sb.ToString();
                // The result is a single table taken from the returned DataSet through
                // getDataTable.
                mDt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDt;
            }
            catch (Exception ex)
            {
                // The exception is kept in ex and null is returned, so callers must check for
                // null.
                this.ex = ex;
                mDt = null;
                return null;
            }
        }






        /// <summary>
        /// Get Approver Names for Login Req
        /// </summary>
        /// <param name="mFilter"></param>
        /// <returns></returns>
        public DataTable GetApproverNamesForLoginReq(string mFilter = "")
        {
            DataTable mDt;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mDt = new DataTable();

                sb = new StringBuilder();
                // The first branch returns one row with code 0 and an empty name, giving a
                // selection list an "all approvers" entry; Oracle needs FROM DUAL to select
                // constants.
                switch (BraneBex.GDatabaseType)
                {
                    // SQL / ODBC
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select 0 as emp_code_Apr,'' as Approver ");
                        break;

                    // Oracle
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" select 0 as emp_code_Apr,'' as Approver FROM DUAL ");
                        break;
                }
                sb.Append(" Union All");
                // DISTINCT with the inner join keeps each approver who appears on at least one
                // request once, by code and name.
                sb.Append(" select distinct emp_code_Apr,Empinfo.emp_name Approver ");
                sb.Append(" from EmpUserLogin ");
                sb.Append(" inner join Empinfo on EmpInfo.emp_code=EmpUserLogin.emp_code_Apr ");
                mCmd1.Parameters.Clear();
                // mFilter follows the second SELECT's join, so it must supply its own WHERE and
                // narrows only that branch; the 0 row is always kept.
                if (mFilter != "")
                    sb.Append(" " + mFilter + " ");

                sb.Append(" order by Approver ");

                mCmd1.CommandText = sb.ToString();
                mDt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mDt;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                mDt = null;
                return null;
            }
        }





        /// <summary>
        /// GetOnboardCountStatus
        /// </summary>
        /// <param name="mDate"></param>
        /// <returns></returns>
        public DataSet GetOnboardCountStatus(string mDate)
        {
            // Returns two one-row count tables named mDTNotStarted and mDTInitiated, which callers
            // look up by name; null means either query failed.
            DataSet ds = null;
            DataTable mDtAdhaar = null;
            DataTable mDBAnk = null;

            ds = new DataSet();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // Not started means active employees with WebFlag 0 whose login row exists but has
                // no agreement (CheckAgree NULL or not 1). The inner join leaves out employees
                // without any login row.
                sb.Append(" SELECT count(empinfo.emp_code) mCount FROM empinfo INNER JOIN empUserlogin ");
                sb.Append(" ON empUserlogin.emp_code=empinfo.emp_code ");

                if (Convert.ToInt32(Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" INNER Join EmpInfo_Onboard on empinfo.emp_code=EmpInfo_Onboard.Onboard_EmpCode ");
                }

                sb.Append(" WHERE  empstatus='A' AND empinfo.webflag=0 ");
                sb.Append(" AND (empUserlogin.CheckAgree is null or empUserlogin.CheckAgree <> 1) ");

                 mCmd1.Parameters.Clear();
                // The HR filter comes before the date filter in both the text and the parameter
                // list, matching the marker order.
                if (Convert.ToInt32(Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" AND EmpInfo_Onboard.HR_Onboard_EmpCode=? ");
                    mCmd1.Parameters.Add("@Onboard_EmpCode", OleDbType.Integer).Value = emp_code_Apr;
                }
                
                // A non-empty mDate keeps employees who joined after that date and whose resign
                // date is today or later; mDate must then be parseable by Convert.ToDateTime.
                if (mDate != "")
                {
                    sb.Append(" AND do_join > ? AND do_resign >= ? ");
                }
                if (mDate != "")
                {
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = Convert.ToDateTime(mDate);
                    mCmd1.Parameters.Add("@do_resign", OleDbType.Date).Value = DateTime.Today.Date;
                }
                
                mCmd1.CommandText = sb.ToString();
                mDtAdhaar = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                mDtAdhaar.TableName = "mDTNotStarted";

                sb.Clear();
                // Initiated means active employees who agreed (CheckAgree = 1) but whose WebFlag
                // is still 0, meaning not yet approved.
                sb.Append(" SELECT count(empinfo.emp_code) mCount FROM empUserlogin INNER JOIN empinfo ");
                sb.Append(" ON empUserlogin.emp_code=empinfo.emp_code ");

                if (Convert.ToInt32(Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" INNER Join EmpInfo_Onboard on empinfo.emp_code=EmpInfo_Onboard.Onboard_EmpCode ");
                }
                
                sb.Append(" WHERE empstatus='A' AND CheckAgree=1 AND WebFlag=0 ");

                 // Clearing here matters because the same parameter names are added again for the
                 // second query's markers.
                 mCmd1.Parameters.Clear();
                if (Convert.ToInt32(Conversion.Val(emp_code_Apr)) > 0)
                {
                    sb.Append(" AND EmpInfo_Onboard.HR_Onboard_EmpCode=? ");
                    mCmd1.Parameters.Add("@Onboard_EmpCode2", OleDbType.Integer).Value = emp_code_Apr;
                }

                if (mDate != "")
                {
                    sb.Append(" AND do_join > ? AND do_resign >= ? ");
                }
                if (mDate != "")
                {
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = Convert.ToDateTime(mDate);
                    mCmd1.Parameters.Add("@do_resign", OleDbType.Date).Value = DateTime.Today.Date;
                }
             
                mCmd1.CommandText = sb.ToString();
                mDBAnk = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                mDBAnk.TableName = "mDTInitiated";

                // Both tables are added only after both queries succeed, so the set is either
                // complete or null.
                ds.Tables.Add(mDtAdhaar);            
                ds.Tables.Add(mDBAnk);
                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
        }






        /// <summary>
        /// Save Employee Timezone
        /// </summary>
        /// <returns></returns>
        public bool SetEmployeeLastSelectedTimezoneid()
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // Only updates an existing row; when no EmpUserLogin row exists for emp_code
                // nothing changes, yet the method still returns true.
                sb.Append(" UPDATE EmpUserLogin SET ");
                sb.Append(" TimeZoneId = ? ");
               
                sb.Append(" WHERE emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@TimeZoneId", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@TimeZoneId"].Value = TimeZoneId;
                mCmd1.Parameters["@emp_code"].Value = memp_code;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Get Employee Timezone
        /// </summary>
        /// <returns></returns>
        public void GetEmployeeLastSelectedTimezoneid()
        {

            // A local reader, so this call leaves the shared mDr field untouched.
            DbDataReader mDr = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT TimeZoneId FROM EmpUserLogin ");
                sb.Append(" WHERE emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = memp_code;

                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // With no row, TimeZoneId keeps its current value. A NULL TimeZoneId makes
                // Convert.ToInt32 throw on DBNull, which the catch turns into 0 and records in ex.
                if (mDr.HasRows)
                {
                    mDr.Read();
                    TimeZoneId = Convert.ToInt32(mDr["TimeZoneId"]);
                    mDr.Close();
                }

            }
            catch (Exception ex)
            {
                this.ex = ex;
                TimeZoneId = 0;
            }
            finally
            {
                // The reader is closed in the normal row case; this also closes it when there was
                // no row or the conversion failed.
                if (mDr != null && !mDr.IsClosed)
                {
                    mDr.Close();
                }
            }
        }
    }
}
