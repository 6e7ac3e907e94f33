/*
 * Reads dashboard and policy-acceptance data and reads and writes the single-row SMTP,
 * authentication, SMS and mobile settings tables. Every method builds SQL in a StringBuilder,
 * fills the shared OleDbCommand with positional "?" parameters in placeholder order, and passes
 * the text and parameters to an IDatabase instance. The dashboard and policy queries go through
 * objDB, while the settings methods open their own admin database from BraneBex.GAdminProvider
 * through GalroNor.CreateFactory. Each Save method writes from the public properties, so callers
 * set those properties first and then call it. The fields are shared by all methods, so one
 * instance should run one call at a time.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using TorriTix;
using WebConnection;
using PelriZa.Factory;
using System.Data.Common;


namespace BridaFen
{
    public partial class HomePageComp
    {
        #region Local Variables

        /// <summary>
        /// Shared command reused by every method except GetPolicyDocAcceptanceData. Each method
        /// passes it to BraneBex.GetCommand by reference and then clears or rebuilds its
        /// parameters, so nothing from an earlier call is meant to carry over.
        /// </summary>
        private OleDbCommand mCmd1;
        /// <summary>
        /// Scratch SQL text. Each method assigns a new builder before appending, so text from an
        /// earlier call never leaks into the next query.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Passed to PayslipUserSetUp in GetBirthDayAndWorkAnniversary. Nothing in these methods
        /// assigns it.
        /// </summary>
        private String mProvider;
        /// <summary>
        /// Set only when a Save method fails, and never cleared on success. A caller that gets
        /// false should read it right away, before a later call overwrites it.
        /// </summary>
        public Exception ex;
        /// <summary>
        /// Holds the last query result. Each read method reassigns it and returns it.
        /// </summary>
        private DataTable dt;
        /// <summary>
        /// Runs the dashboard and policy queries. The settings methods do not use it and open an
        /// admin database per call instead.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB;

        #endregion

        #region Get & Set Properties

        /// <summary>
        /// Input for SaveSMTPConfig. Set these before calling it, because the insert copies them
        /// exactly as they are.
        /// </summary>
        public String SMTPHost { get; set; }
        public Int32 SMTPPort { get; set; }
        public String SMTPUserName { get; set; }
        public String SMTPPassword { get; set; }
        public Byte EnableSSL { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public String EnableTLS12 { get; set; }
        public String GoogleClientId { get; set; }
        public String GoogleClientSecret { get; set; }
        public String GoogleRedirectUrl { get; set; }
        public String GoogleRedirectUrlForMobile { get; set; }
        public String AzureADTenantId { get; set; }
        public String AzureADClientId { get; set; }
        public String AzureADClientSecret { get; set; }
        public String AzureADRedirectUrl { get; set; }
        public String AzureADRedirectLogoutUrl { get; set; }
        public String AzureADRedirectUrlForMobile  { get; set; }
        public String AzureADRedirectLogoutUrlForMobile { get; set ; }
        /// <summary>
        /// Written as the LastModifiedDate column of AuthenticationConfig. It is kept apart from
        /// the SMTP date so each settings table keeps its own stamp.
        /// </summary>
        public DateTime AuthLastModifiedDate { get; set; }
        /// <summary>
        /// Input for SaveSMSConfig. Each value is written to the SMSConfig column of the same name.
        /// </summary>
        public String SMSUrl { get; set; }
        public String SenderIdPar { get; set; }
        public String SenderIdVal { get; set; }
        public String UserIdPar { get; set; }
        public String UserIdVal { get; set; }
        public String PassPar { get; set; }
        public String PassVal { get; set; }
        public String MobPar { get; set; }
        public String MsgPar { get; set; }
        public String MobNoPrePar { get; set; }
        public DateTime SMSLastModifiedDate { get; set; }
        /// <summary>
        /// Input for SaveMobileStdSetting, together with MobileStdLastModifiedDate.
        /// </summary>
        public String LocationKeyVendor { get; set; }
        public String GeoAPI { get; set; }
        public DateTime MobileStdLastModifiedDate { get; set; }

        #endregion 

        #region DashBoard
        /// <summary>
        /// Returns, for today's day and month, employees with a birthday (Type 'B', from do_birth),
        /// an anniversary (Type 'A', from PersonalDetail.AnvDt) or a joining anniversary (Type
        /// 'W'). Only employees whose do_resign is today or later are included. Returns null if
        /// anything throws.
        /// </summary>
        public DataTable GetBirthDayAndWorkAnniversary()
        {
            try
            {
                dt = new DataTable();
                sb = new StringBuilder();
                // GetCommand prepares mCmd1, and the parameters are cleared so placeholders bound
                // by an earlier call are not reused.
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // Loads the web user setup here so the join-date column can be chosen before the
                // SQL text is built.
                HRUserSetup.PayslipUserSetUp objSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);
                objSetUp.GetOtherWebUserSetup();

                // For example, a ShowWorkAnniversaryAsPer of "GroupJoiningDate" makes the 'W' rows
                // use groupjoindt. Any other value, including null, keeps do_join.
                String fieldName = "do_join";
                if (objSetUp.ShowWorkAnniversaryAsPer == "GroupJoiningDate") { fieldName = "groupjoindt"; }

                // Each case writes the same three-part query in its own date-function syntax. For
                // any other GDatabaseType the builder stays empty, an empty command text is sent,
                // and the resulting error is caught as null.
                switch (BraneBex.GDatabaseType)
                {

                    case 2:
                        // The column alias 'Type' is quoted here, while the other branches leave
                        // Type unquoted.
                        sb.Append(" SELECT emp_name, do_birth as RemDate, mob_tel, 'B' as 'Type', com_name FROM empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(GETDATE()) = MONTH(do_birth) ");
                        // The year test excludes dates that fall in the current year. An employee
                        // hired today matches on day and month but 2024 > 2024 is false, so they
                        // are not listed on their first day.
                        sb.Append(" And DAY(GETDATE()) = DAY(do_birth) And Year(GETDATE()) > Year(do_birth) ");
                        sb.Append(" And do_resign>=? ");

                        // UNION drops rows that are identical in every column. A person with the
                        // same date in two categories still gets two rows, because the Type
                        // letters differ.
                        sb.Append(" union ");                     
                        sb.Append(" SELECT emp_name, AnvDt as RemDate, mob_tel, 'A' as 'Type', com_name FROM empinfo ");
                        sb.Append(" INNER JOIN PersonalDetail ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(GETDATE()) = MONTH(AnvDt) ");
                        sb.Append(" And DAY(GETDATE()) = DAY(AnvDt) And Year(GETDATE()) > Year(AnvDt) ");
                        sb.Append(" And do_resign>=? ");

                        sb.Append(" union ");
                        // fieldName is joined into the text rather than bound, because a column
                        // name cannot be a "?" parameter. It can only be one of the two fixed
                        // names chosen above.
                        sb.Append(" SELECT emp_name, " + fieldName + " AS RemDate, mob_tel, 'W' as 'Type', com_name FROM empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(GETDATE()) = MONTH(" + fieldName + ") ");
                        sb.Append(" And DAY(GETDATE()) = DAY(" + fieldName + ") And Year(GETDATE()) > Year(" + fieldName + ") ");
                        sb.Append(" And do_resign>=? ");
                        break;

                    // Same three parts using EXTRACT and sysdate. The year comparison is written
                    // as birth year < current year, which is the same rule as in the other
                    // branches.
                    case 3:

                        sb.Append(" select emp_name, do_birth as RemDate, mob_tel ,'B' AS Type, com_name from empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" where EXTRACT(month  from do_birth) = EXTRACT(month from sysdate) ");
                        sb.Append(" AND extract(day from do_birth) = extract(day from sysdate) ");
                        sb.Append(" AND extract(year from do_birth) < extract(year from sysdate) ");
                        sb.Append(" And do_resign>=? ");

                        sb.Append(" union ");
                        sb.Append(" select emp_name, AnvDt as RemDate, mob_tel ,'A' AS Type, com_name from empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" INNER JOIN PersonalDetail ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" where EXTRACT(month  from AnvDt) = EXTRACT(month from sysdate) ");
                        sb.Append(" AND extract(day from AnvDt) = extract(day from sysdate) ");
                        sb.Append(" AND extract(year from AnvDt) < extract(year from sysdate) ");
                        sb.Append(" And do_resign>=? ");

                        sb.Append(" union ");
                        sb.Append(" SELECT emp_name, "+fieldName+" AS RemDate, mob_tel, 'W' AS Type, com_name FROM empinfo  ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" where EXTRACT(month  from "+fieldName+") = EXTRACT(month  from sysdate) ");
                        sb.Append(" AND extract(day from "+fieldName+") = extract(day from sysdate) ");
                        sb.Append(" AND extract(year from "+fieldName+") < extract(year from sysdate) ");
                        sb.Append(" And do_resign>=? ");



                        break;

                    // The company name is qualified as User_info.com_name in this branch only.
                    case 4: //MySQL
                        sb.Append(" SELECT emp_name, do_birth as RemDate, mob_tel, 'B' as Type, User_info.com_name FROM empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(NOW()) = MONTH(do_birth) ");
                        sb.Append(" And DAY(NOW()) = DAY(do_birth) And Year(NOW()) > Year(do_birth) ");
                        sb.Append(" And do_resign>=? ");

                        sb.Append(" union ");
                        sb.Append(" SELECT emp_name, AnvDt as RemDate, mob_tel, 'A' as Type, User_info.com_name FROM empinfo ");
                        sb.Append(" INNER JOIN PersonalDetail ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(NOW()) = MONTH(AnvDt) ");
                        sb.Append(" And DAY(NOW()) = DAY(AnvDt) And Year(NOW()) > Year(AnvDt) ");
                        sb.Append(" And do_resign>=? ");

                        sb.Append(" union ");
                        sb.Append(" SELECT emp_name, " + fieldName + " AS RemDate, mob_tel, 'W' as Type, User_info.com_name FROM empinfo ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE MONTH(NOW()) = MONTH(" + fieldName + ") ");
                        sb.Append(" And DAY(NOW()) = DAY(" + fieldName + ") And Year(NOW()) > Year(" + fieldName + ") ");
                        sb.Append(" And do_resign>=? ");
                        break;
                }
                // Exactly three parameters because each SELECT has one do_resign placeholder.
                // OleDb binds by position, so the names are only labels. All three hold today's
                // date, so the order does not change the result.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@do_resign", OleDbType.DBDate);
                mCmd1.Parameters.Add("@do_resign1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@do_resign2", OleDbType.DBDate);
                mCmd1.Parameters["@do_resign"].Value = DateTime.Today.Date;
                mCmd1.Parameters["@do_resign1"].Value = DateTime.Today.Date;
                mCmd1.Parameters["@do_resign2"].Value = DateTime.Today.Date;

                // Storing the text on mCmd1 is only a carrier. The text and parameter collection
                // are handed to objDB.ExecDataSet separately.
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;

            }
            catch (Exception ex)
            {
                // Any failure returns null, and ex is not set. Callers must treat null as an error
                // and an empty table as no events today.
                return null;
            }
        }
        #endregion

        #region SMTP

        /// <summary>
        /// Replaces the whole SMTPConfig table with one row built from the SMTP properties. The
        /// delete and the insert share one transaction, so a failed insert leaves the old row in
        /// place. Returns false and sets ex on failure.
        /// </summary>
        public bool SaveSMTPConfig()
        {
            // Created before the try, so a failure here is thrown to the caller instead of
            // returning false.
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                //to delete old data
                sb.Append(" delete from SMTPConfig ");
                mCmd1.CommandText = sb.ToString();

                // The delete runs inside the transaction, so the table is never left empty if the
                // insert that follows fails.
                objAdminDB.BeginTrans();
                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //to insert new data
                sb.Clear();
                // Seven placeholders, matched by position to the seven parameters added below in
                // the same column order.
                sb.Append(" INSERT INTO SMTPConfig (Host, Port, UserName, Password, EnableSSL, LastModifiedDate ");
                sb.Append(" , EnableTLS12) ");
                sb.Append(" VALUES (?, ?, ?, ?, ?, ? ");
                sb.Append(" , ? ) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The order of these Add calls must follow the column list above, because OleDb
                // binds "?" by position and not by name.
                mCmd1.Parameters.Add("@Host", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Port", OleDbType.Integer);
                mCmd1.Parameters.Add("@UserName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Password", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EnableSSL", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@LastModifiedDate", OleDbType.Date);
                mCmd1.Parameters.Add("@EnableTLS12", OleDbType.VarChar);

                mCmd1.Parameters["@Host"].Value = SMTPHost;
                mCmd1.Parameters["@Port"].Value = SMTPPort;
                mCmd1.Parameters["@UserName"].Value = SMTPUserName;
                mCmd1.Parameters["@Password"].Value = SMTPPassword;
                mCmd1.Parameters["@EnableSSL"].Value = EnableSSL;
                // The stamp comes from the property, not the clock. If the caller never sets it,
                // DateTime's default value is stored.
                mCmd1.Parameters["@LastModifiedDate"].Value = LastModifiedDate;
                mCmd1.Parameters["@EnableTLS12"].Value = EnableTLS12;

                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // The commit makes the delete and the insert visible together.
                objAdminDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex1)
            {
                // Keeps the exception for the caller before undoing the delete, then reports
                // failure as false.
                ex = ex1;
                objAdminDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Reads every SMTPConfig row from the admin database. After a successful SaveSMTPConfig
        /// there is exactly one. Returns null on any error, and ex is left untouched.
        /// </summary>
        public DataTable GetSMTPConfig()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                dt = new DataTable();
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb.Append(" select Host, Port, UserName, Password, EnableSSL, LastModifiedDate, EnableTLS12 from SMTPConfig ");
                mCmd1.CommandText = sb.ToString();

                // getDataTable converts the DataSet from ExecDataSet into the table returned to
                // the caller.
                dt = GlobalFunctions.getDataTable(objAdminDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex1)
            {
                return null;
            }
        }

        #endregion

        #region Authentication Config

        /// <summary>
        /// Same delete-then-insert pattern as SaveSMTPConfig, applied to AuthenticationConfig using
        /// the Google and Azure AD properties.
        /// </summary>
        public bool SaveAuthenticationConfig()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                //to delete old data
                sb.Append(" delete from AuthenticationConfig ");
                mCmd1.CommandText = sb.ToString();

                objAdminDB.BeginTrans();
                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //to insert new data
                sb.Clear();
                // Twelve columns and twelve placeholders, in the same order as the parameter Adds
                // below.
                sb.Append(" INSERT INTO AuthenticationConfig (GoogleClientId, GoogleClientSecret, GoogleRedirectUrl, GoogleRedirectUrlForMobile, AzureADTenantId, AzureADClientId  ");
                sb.Append(" , AzureADClientSecret, AzureADRedirectUrl, AzureADRedirectLogoutUrl , AzureADRedirectUrlForMobile, AzureADRedirectLogoutUrlForMobile , LastModifiedDate) ");
                sb.Append(" VALUES (?, ?, ?, ?, ?, ? ");
                sb.Append(" , ?, ?, ?, ?, ?, ? ) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@GoogleClientId", OleDbType.VarChar);
                mCmd1.Parameters.Add("@GoogleClientSecret", OleDbType.VarChar);
                mCmd1.Parameters.Add("@GoogleRedirectUrl", OleDbType.VarChar );
                mCmd1.Parameters.Add("@GoogleRedirectUrlForMobile", OleDbType.VarChar );
                mCmd1.Parameters.Add("@AzureADTenantId", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADClientId", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADClientSecret", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADRedirectUrl", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADRedirectLogoutUrl", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADRedirectUrlForMobile", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AzureADRedirectLogoutUrlForMobile", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LastModifiedDate", OleDbType.Date);                

                mCmd1.Parameters["@GoogleClientId"].Value = GoogleClientId;
                mCmd1.Parameters["@GoogleClientSecret"].Value = GoogleClientSecret;
                mCmd1.Parameters["@GoogleRedirectUrl"].Value = GoogleRedirectUrl;
                mCmd1.Parameters["@GoogleRedirectUrlForMobile"].Value = GoogleRedirectUrlForMobile;
                mCmd1.Parameters["@AzureADTenantId"].Value = AzureADTenantId;
                mCmd1.Parameters["@AzureADClientId"].Value = AzureADClientId;
                mCmd1.Parameters["@AzureADClientSecret"].Value = AzureADClientSecret;
                mCmd1.Parameters["@AzureADRedirectUrl"].Value = AzureADRedirectUrl;
                mCmd1.Parameters["@AzureADRedirectLogoutUrl"].Value = AzureADRedirectLogoutUrl;
                mCmd1.Parameters["@AzureADRedirectUrlForMobile"].Value = AzureADRedirectUrlForMobile;
                mCmd1.Parameters["@AzureADRedirectLogoutUrlForMobile"].Value = AzureADRedirectLogoutUrlForMobile;
                // The date column is filled from AuthLastModifiedDate, not from the SMTP
                // LastModifiedDate property.
                mCmd1.Parameters["@LastModifiedDate"].Value = AuthLastModifiedDate;

                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objAdminDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                objAdminDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Returns the AuthenticationConfig rows with the same columns the save writes, or null on
        /// any error.
        /// </summary>
        public DataTable GetAuthenticationConfig()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                dt = new DataTable();
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb.Append(" select GoogleClientId, GoogleClientSecret, GoogleRedirectUrl, GoogleRedirectUrlForMobile, AzureADTenantId, AzureADClientId ");
                sb.Append(" , AzureADClientSecret, AzureADRedirectUrl, AzureADRedirectLogoutUrl, AzureADRedirectUrlForMobile, AzureADRedirectLogoutUrlForMobile , LastModifiedDate ");
                sb.Append(" from AuthenticationConfig ");
                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objAdminDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex1)
            {
                return null;
            }
        }

        #endregion

        #region SMS Configuration
        /// <summary>
        /// Replaces the SMSConfig row with the eleven SMS properties in one transaction. On failure
        /// it rolls back, keeps the exception in ex and returns false.
        /// </summary>
        public bool SaveSMSConfig()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                //to delete old data
                sb.Append(" delete from SMSConfig ");
                mCmd1.CommandText = sb.ToString();

                objAdminDB.BeginTrans();
                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //to insert new data
                sb.Clear();
                // Eleven columns match eleven "?" and eleven parameters. Adding or reordering a
                // column needs the same change in all three places.
                sb.Append(" INSERT INTO SMSConfig (SMSUrl, SenderIdPar, SenderIdVal, UserIdPar, UserIdVal, PassPar ");
                sb.Append(" , PassVal, MobPar, MsgPar, MobNoPrePar, LastModifiedDate ) ");
                sb.Append(" VALUES (?, ?, ?, ?, ?, ? ");
                sb.Append(" , ?, ?, ?, ?, ? ) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SMSUrl", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SenderIdPar", OleDbType.VarChar );
                mCmd1.Parameters.Add("@SenderIdVal", OleDbType.VarChar );
                mCmd1.Parameters.Add("@UserIdPar", OleDbType.VarChar );
                mCmd1.Parameters.Add("@UserIdVal", OleDbType.VarChar );
                mCmd1.Parameters.Add("@PassPar", OleDbType.VarChar );
                mCmd1.Parameters.Add("@PassVal", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MobPar", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MsgPar", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MobNoPrePar", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LastModifiedDate", OleDbType.Date);                

                mCmd1.Parameters["@SMSUrl"].Value = SMSUrl;
                mCmd1.Parameters["@SenderIdPar"].Value = SenderIdPar;
                mCmd1.Parameters["@SenderIdVal"].Value = SenderIdVal;
                mCmd1.Parameters["@UserIdPar"].Value = UserIdPar;
                mCmd1.Parameters["@UserIdVal"].Value = UserIdVal;
                mCmd1.Parameters["@PassPar"].Value = PassPar;
                mCmd1.Parameters["@PassVal"].Value = PassVal;
                mCmd1.Parameters["@MobPar"].Value = MobPar;
                mCmd1.Parameters["@MsgPar"].Value = MsgPar;
                mCmd1.Parameters["@MobNoPrePar"].Value = MobNoPrePar;
                // The stamp comes from SMSLastModifiedDate, which the caller must set.
                mCmd1.Parameters["@LastModifiedDate"].Value = SMSLastModifiedDate;

                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objAdminDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                objAdminDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Returns the SMSConfig rows from the admin database, or null if the query throws.
        /// </summary>
        public DataTable GetSMSConfig()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                dt = new DataTable();
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb.Append(" select SMSUrl, SenderIdPar, SenderIdVal, UserIdPar, UserIdVal, PassPar, PassVal, MobPar, MsgPar, MobNoPrePar, LastModifiedDate from SMSConfig ");
                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objAdminDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex1)
            {
                return null;
            }
        }
        #endregion

        #region Mobile Standard Settings
        /// <summary>
        /// Replaces the MobileStdSetting row with LocationKeyVendor, GeoAPI and
        /// MobileStdLastModifiedDate in one transaction. Returns false with ex set on failure.
        /// </summary>
        public bool SaveMobileStdSetting()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                //to delete old data
                sb.Append(" delete from MobileStdSetting ");
                mCmd1.CommandText = sb.ToString();

                objAdminDB.BeginTrans();
                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //to insert new data
                sb.Clear();
                // Three columns bound by position to the three parameters that follow.
                sb.Append(" INSERT INTO MobileStdSetting (LocationKeyVendor, GeoAPI, LastModifiedDate ) ");
                sb.Append(" VALUES (?, ?, ?) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LocationKeyVendor", OleDbType.VarChar);
                mCmd1.Parameters.Add("@GeoAPI", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LastModifiedDate", OleDbType.Date);

                mCmd1.Parameters["@LocationKeyVendor"].Value = LocationKeyVendor;
                mCmd1.Parameters["@GeoAPI"].Value = GeoAPI;
                mCmd1.Parameters["@LastModifiedDate"].Value = MobileStdLastModifiedDate;

                objAdminDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objAdminDB.CommitTrans(true);

                return true;
            }
            catch (Exception ex1)
            {
                ex = ex1;
                objAdminDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Returns the MobileStdSetting rows, or null on any error.
        /// </summary>
        public DataTable GetMobileStdSetting()
        {
            PelriZa.Interface.IDatabase objAdminDB = GalroNor.CreateFactory(BraneBex.GAdminProvider);

            try
            {
                dt = new DataTable();
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb.Append(" select LocationKeyVendor, GeoAPI, LastModifiedDate from MobileStdSetting ");
                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objAdminDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception ex1)
            {
                return null;
            }
        }
        #endregion

        #region  Policy Acceptance
        /// <summary>
        /// Lists titles and ids of company policy documents. Returns null if the query throws.
        /// </summary>
        public DataTable GetDocTitle()
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {

                BraneBex.GetCommand(ref mCmd1);
                // Keeps only rows with DocType 'C' and IsEmpAccRequire = 1 whose DocUrl ends in
                // ".pdf". The LIKE pattern matches any text before ".pdf".
                sb.Append("select DocTitle,DocId  from CompPolicyDocs  where DocType = 'C' And IsEmpAccRequire = 1 And CompPolicyDocs.DocUrl like '%.pdf' ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception ex)
            {
                // Overwrites the empty table created above, so callers see null on failure rather
                // than an empty table.
                dt = null;
            }
            return dt;
        }
        /// <summary>
        /// Lists employees with their acceptance state for policy documents. The list can be
        /// narrowed by document id, by "Accepted" or "Not Accepted", by employee status and by a
        /// caller-supplied SQL tail. An empty string turns off the document and status filters.
        /// Returns null on any error.
        /// </summary>
        public DataTable GetDocAcceptEmpList(String strDocID, String strStatus, String strFilter,String strEmpStatus)
        {
            sb = new StringBuilder();
            dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // Status is derived only from whether the joined AccDateTime is null. An employee
                // with no matching acceptance row gets "Not Accepted".
                sb.Append(" select emp_t_code,emp_name,CompPolicyDocs.DocTitle,PolicyDocAcceptance.AccDateTime, CASE  WHEN AccDateTime IS NULL THEN 'Not Accepted' ELSE 'Accepted'  END AS [Status] ");
                sb.Append(" from empinfo ");
                sb.Append(" left join PolicyDocAcceptance on PolicyDocAcceptance.emp_code=empinfo.emp_code ");
                // The document id goes into the ON clause of the LEFT JOIN, not into WHERE, so
                // employees with no acceptance for that document are still listed with a null
                // date. A null strDocID also passes this test.
                if (strDocID != "")
                {
                    sb.Append(" AND PolicyDocAcceptance.docid = ? ");
                    mCmd1.Parameters.Add("@docid1", OleDbType.Integer);
                    // Convert.ToInt32 turns a null string into 0, and throws on text that is not a
                    // number. That exception is caught below and returns null.
                    mCmd1.Parameters["@docid1"].Value = Convert.ToInt32(strDocID);

                }
                // Joined from the acceptance row, so DocTitle is null for employees without an
                // acceptance.
                sb.Append(" left join CompPolicyDocs on PolicyDocAcceptance.docid =CompPolicyDocs.DocId ");
                // "where 1=1" lets every later filter start with AND, whichever ones are added.
                sb.Append(" where 1=1 ");
                // The builder and the command are passed by reference. Whatever this call appends
                // lands after @docid1 and before any @docid2 or @docid3, which keeps the
                // placeholders in text order.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");               
                
                // Only the exact strings "Accepted" and "Not Accepted" add a filter. Any other
                // non-empty value leaves the list unfiltered by status.
                if(strStatus !="")
                {
                    if(strStatus=="Accepted")
                    {
                        // For example, strDocID "7" with "Accepted" binds @docid1 = 7 for the join
                        // and @docid2 = 7 here. Only employees with an acceptance row for document
                        // 7 are kept.
                        sb.Append(" AND empinfo.emp_code in (select emp_code from PolicyDocAcceptance where 1=1 ");

                        if (strDocID != "")
                        {
                            sb.Append(" AND PolicyDocAcceptance.docid = ? ");
                            mCmd1.Parameters.Add("@docid2", OleDbType.Integer);
                            mCmd1.Parameters["@docid2"].Value = Convert.ToInt32(strDocID);

                        }
                        sb.Append(" ) ");
                    }
                    else if (strStatus == "Not Accepted")
                    {
                        // NOT IN keeps employees with no acceptance row. Without a document id,
                        // that means no acceptance for any document.
                        sb.Append(" AND empinfo.emp_code not in (select emp_code from PolicyDocAcceptance where 1=1 ");

                        if (strDocID != "")
                        {
                            sb.Append(" AND PolicyDocAcceptance.docid = ? ");
                            mCmd1.Parameters.Add("@docid3", OleDbType.Integer);
                            mCmd1.Parameters["@docid3"].Value = Convert.ToInt32(strDocID);

                        }
                        sb.Append(" ) ");
                    }
                }
                // strFilter is appended as it is, after every bound placeholder, so any text it
                // holds must already be complete SQL.
                sb.Append(strFilter);
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception ex)
            {
                // Replaces the table with null so callers can tell a failure from an empty result.
                dt = null;
            }
            return dt;
        }
        #endregion  
        /// <summary>
        /// Returns true when at least one PolicyDocAcceptance row exists for docId. It returns
        /// false when there are none or when the query throws.
        /// </summary>
        public bool GetPolicyDocAcceptanceData(int docId)
        {
            // Uses its own local command and builder instead of mCmd1 and sb, so this call leaves
            // the shared fields untouched.
            OleDbCommand oCmd = null;
            DataSet oDs = new DataSet();
            bool eFlag = false;
            StringBuilder oSb = null;
            try
            {
                BraneBex.GetCommand(ref oCmd);

                oSb = new StringBuilder();
                oSb.Clear();
                oSb.Append(" Select Emp_Code From	PolicyDocAcceptance Where docId = ? ");
                oCmd.Parameters.Clear();
                oCmd.Parameters.Add("@docId", OleDbType.Integer);
                oCmd.Parameters["@docId"].Value = docId;
              
                oCmd.CommandText = oSb.ToString();
                // Reads the DataSet directly instead of converting it to a DataTable, because only
                // the row count of the first table matters.
                oDs = objDB.ExecDataSet(oCmd.CommandText, oCmd.Parameters);

                // For example, two acceptance rows for docId 5 give a count of 2 and return true.
                // Zero rows leave eFlag false.
                if (oDs.Tables[0].Rows.Count > 0)
                {
                    eFlag = true;
                }

              
                return eFlag;

            }
            catch (Exception ex1)
            {
                // eFlag is still false here unless the exception came after it was set, so errors
                // read the same as no acceptances.
                return eFlag;
            }
        }



    }
}
