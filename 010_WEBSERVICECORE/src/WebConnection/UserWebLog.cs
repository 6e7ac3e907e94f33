/*
 * Writes and reads a user activity log kept in UserWebLog, with detail lines in UserRecWebLog.
 * Each instance takes a connection string, either from the session key Provider or from its
 * caller, and builds an IDatabase with GalroNor.CreateFactory that runs every statement.
 * saveUserWebLog puts the log properties into a parameterised insert and takes a new SrId under a
 * process-wide lock; saveUserRecWebLog then adds detail lines for a given SrId. The report methods
 * build a SELECT that starts with WHERE 1=1 and gains one AND clause and one parameter per
 * non-empty filter, then return the first table of the result. Every call replaces the instance's
 * mCmd1 and sb fields, and every method catches its own errors.
 */
using System;
using PelriZa;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using System.Data;
using PelriZa.Factory;
using PelriZa.Interface;


namespace WebConnection
{
    /// <summary>
    /// The properties hold the values of a single log row, which saveUserWebLog writes.
    /// </summary>
    public class UserWebLog
    {
        /// <summary>
        /// Connection string used for the IDatabase, for SqlDataSource.ConnectionString and for
        /// DbCommon.GetMaxID.
        /// </summary>
        private string mProvider = "";
        private string compcode = "";
        private OleDbCommand mCmd1 = null;
        private OleDbConnection mCon = null;
        public Exception ex = null;
        private StringBuilder sb = null;
        /// <summary>
        /// Built once per instance from mProvider; every statement below runs through it.
        /// </summary>
        private IDatabase objDB = null;
        /// <summary>
        /// Static, so one lock is shared by all instances in the process.
        /// </summary>
        private static readonly object SrIdLock = new object();
        /// <summary>
        /// Reads Provider and CompanyCode from the current request's session through a new Page, so
        /// it needs a web request with session state; a missing key becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        public UserWebLog()
        {
            System.Web.UI.Page aPage = new System.Web.UI.Page();
            mProvider = Convert.ToString(aPage.Session["Provider"]);
            compcode = Convert.ToString(aPage.Session["CompanyCode"]);
            objDB = GalroNor.CreateFactory(mProvider);
        }

        /// <summary>
        /// For callers outside a web request: the connection string is passed in, and compcode
        /// stays empty.
        /// </summary>
        public UserWebLog(string mProviderUtility)
        {
            mProvider = mProviderUtility;
            objDB = GalroNor.CreateFactory(mProvider);
        }
     
        /// <summary>
        /// Overwritten by saveUserWebLog with the number it takes, so after a save it holds the
        /// SrId that saveUserRecWebLog detail rows refer to.
        /// </summary>
        public Int32 SrId { get; set; }
        public Int32 Emp_code { get; set; }
        public Byte UserType { get; set; }
        public string TopMenuName { get; set; }
        public string ModuleName { get; set; }
        public string LogDesc { get; set; }
        public DateTime LogDate { get; set; }
        public Int32 ActionId { get; set; }
        public string UserIP { get; set; }

        /// <summary>
        /// Inserts one UserWebLog row from the properties and returns true, or false on any error.
        /// </summary>
        public Boolean saveUserWebLog(Boolean IscallfromUtility=false)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The column order, the ? order and the Add order below must match, since the
                // markers are filled by position.
                sb.Append(" Insert into UserWebLog (Emp_code, UserType, TopMenuName, ModuleName, ");
                sb.Append(" LogDesc, LogDate, ActionId, UserIP, SrId) Values (");
                sb.Append(" ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?, ?, ?");
                sb.Append(")");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@UserType", System.Data.OleDb.OleDbType.TinyInt);
                mCmd1.Parameters.Add("@TopMenuName", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@ModuleName", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@LogDesc", System.Data.OleDb.OleDbType.VarChar);
                // The date type comes from BraneBex.OleDbDateTime rather than from a fixed
                // OleDbType.
                mCmd1.Parameters.Add("@LogDate", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@ActionId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@UserIP", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@SrId", System.Data.OleDb.OleDbType.Integer);
                // Web callers check the session flag PayrollUser; when it is 1, the employee code
                // is stored negated, so 125 becomes -125. Utility callers always store it
                // unchanged and need no session.
                if (!IscallfromUtility)
                {
                    System.Web.UI.Page aPage = new System.Web.UI.Page();
                    if (Convert.ToString(aPage.Session["PayrollUser"]) == "1")
                    {
                        mCmd1.Parameters["@Emp_code"].Value = Emp_code * -1;
                    }
                    else
                    {
                        mCmd1.Parameters["@Emp_code"].Value = Emp_code;
                    }
                }
                else
                {
                    mCmd1.Parameters["@Emp_code"].Value = Emp_code;
                }
                mCmd1.Parameters["@UserType"].Value = UserType;
                mCmd1.Parameters["@TopMenuName"].Value = TopMenuName;
                mCmd1.Parameters["@ModuleName"].Value = ModuleName;
                mCmd1.Parameters["@LogDesc"].Value = LogDesc;
                mCmd1.Parameters["@LogDate"].Value = LogDate;
                mCmd1.Parameters["@ActionId"].Value = ActionId;
                mCmd1.Parameters["@UserIP"].Value = UserIP;
                // Taking SrId and inserting the row both happen inside one lock, so saves from
                // other threads of this process wait until this row is written.
                lock (SrIdLock)
                {
                    SrId = DbCommon.GetMaxID("UserWebLog", "SrId", mProvider);
                    mCmd1.Parameters["@SrId"].Value = SrId ;
              
                    // The OleDb parameter collection is passed as its DbParameterCollection base
                    // type.
                    System.Data.Common.DbParameterCollection ParameterCollection = mCmd1.Parameters;
                    objDB.ExecNonQuery(mCmd1.CommandText, ParameterCollection);
                }

                return true;
            }
            catch (Exception e)
            {
                // The exception is dropped: callers see only false, and ex is left as it was.
                return false;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Adds a detail row to UserRecWebLog under intSrId, stamped with the current time; returns
        /// false on any error.
        /// </summary>
        public Boolean saveUserRecWebLog(Int32 intSrId,string LogDesc)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Insert into UserRecWebLog (SrId, LogDesc, LogDate) ");
                sb.Append(" Values ( ?, ?, ? )");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@LogDesc", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@LogDate", BraneBex.OleDbDateTime());
                mCmd1.Parameters["@SrId"].Value = intSrId;
                // The LogDesc parameter hides the LogDesc property, so the argument is what gets
                // stored.
                mCmd1.Parameters["@LogDesc"].Value = LogDesc;
                // Rebuilding the time from its parts drops the fraction of a second, so
                // 10:15:30.742 is stored as 10:15:30.
                mCmd1.Parameters["@LogDate"].Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);

                System.Data.Common.DbParameterCollection ParameterCollection = mCmd1.Parameters;
                objDB.ExecNonQuery(mCmd1.CommandText, ParameterCollection);

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
            }
        }

      

      
        /// <summary>
        /// Configures the given SqlDataSource to list TopMenuName, ModuleName and UserIP, then
        /// hands it to objDB.GetSqlDataSource. Any error is swallowed, and the data source keeps
        /// whatever was set before the error.
        /// </summary>
        public void getUserWebLog(ref SqlDataSource SqlDataSource1, String mTopMenuName, String mModuleName, String mFilter)
        {
            try
            {
                sb = new StringBuilder();
                // Old select parameters are cleared so that only those matching this call's ?
                // markers remain.
                SqlDataSource1.SelectParameters.Clear();

                sb.Append(" SELECT TopMenuName, ModuleName, UserIP ");
                // WHERE 1=1 lets every optional filter start with AND.
                sb.Append(" FROM UserWebLog WHERE 1=1 ");

                if (mTopMenuName != "")
                {
                    sb.Append(" AND TopMenuName = ? ");
                    SqlDataSource1.SelectParameters.Add("@TopMenuName", DbType.String, mTopMenuName);
                }
                if (mModuleName != "")
                {
                    sb.Append(" AND ModuleName = ? ");
                    SqlDataSource1.SelectParameters.Add("@ModuleName", DbType.String, mModuleName);
                }
                // mFilter is appended as raw SQL after the optional filters, so it must begin with
                // its own AND or be empty.
                sb.Append(mFilter);
                // The provider name comes from objDB and the connection string from mProvider, so
                // both describe the same database.
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = mProvider;
                SqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Same filters and ordering as UserWebLogReport, but without the detail count column or
        /// the archive tables.
        /// </summary>
        public DataTable UserWebLogReport_old(String mTopMenuName, String mModuleName, String mUser_Type, Int32 mEmp_Code, String mFrmDate, String mToDate, String mUser_IP, String mAction, String mFilter)
        {
            DataTable myT = new DataTable();
            OleDbDataAdapter mAdp2 = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // The inner join keeps only log rows whose Emp_code has an entry in
                // UserWebLogEmpList; the EmpInfo left join keeps rows that have no match there.
                sb.Append(" SELECT SrId, UserWebLogEmpList.Emp_t_code, UserType, TopMenuName, ModuleName, LogDesc, ");
                sb.Append(" LogDate, ActionId, UserIP ");
                sb.Append(" FROM UserWebLog INNER JOIN UserWebLogEmpList ");
                sb.Append(" ON UserWebLog.Emp_code = UserWebLogEmpList.Emp_code LEFT JOIN EmpInfo ");
                sb.Append(" ON UserWebLog.Emp_code = EmpInfo.Emp_code ");
                sb.Append(" WHERE 1=1 ");

                mCmd1.Parameters.Clear();
                if (mTopMenuName != "")
                {
                    sb.Append(" AND TopMenuName = ? ");
                    mCmd1.Parameters.Add("@TopMenuName", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@TopMenuName"].Value = mTopMenuName;
                }
                if (mModuleName != "")
                {
                    sb.Append(" AND ModuleName = ? ");
                    mCmd1.Parameters.Add("@ModuleName", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@ModuleName"].Value = mModuleName;
                }
                // mUser_Type must be numeric text from 0 to 255; anything else throws in
                // Convert.ToByte, and the method returns an empty table.
                if (mUser_Type != "")
                {
                    sb.Append(" AND UserType = ? ");
                    mCmd1.Parameters.Add("@UserType", System.Data.OleDb.OleDbType.TinyInt);
                    mCmd1.Parameters["@UserType"].Value = Convert.ToByte(mUser_Type);
                }
                // Emp_code is qualified because the joined tables also have a column of that name.
                if (mEmp_Code != 0)
                {
                    sb.Append(" AND UserWebLog.Emp_code = ? ");
                    mCmd1.Parameters.Add("@Emp_code", System.Data.OleDb.OleDbType.Integer);
                    mCmd1.Parameters["@Emp_code"].Value = mEmp_Code;
                }

                // The range applies only when both dates are given. The ends are set to 00:00:00
                // and 23:59:59, so equal dates cover that whole day up to its last whole second.
                // Convert.ToDateTime parses the strings with the current culture.
                if (mFrmDate != "" && mToDate != "")
                {
                    sb.Append(" AND LogDate >= ? AND LogDate <= ? ");
                    mCmd1.Parameters.Add("@LogFrmDate", System.Data.OleDb.OleDbType.Date);
                    mCmd1.Parameters.Add("@LogToDate", System.Data.OleDb.OleDbType.Date);
                    mCmd1.Parameters["@LogFrmDate"].Value = Convert.ToDateTime(mFrmDate + " 00:00:00");
                    mCmd1.Parameters["@LogToDate"].Value = Convert.ToDateTime(mToDate + " 23:59:59");
                }

                if (mUser_IP != "")
                {
                    sb.Append(" AND UserIP = ? ");
                    mCmd1.Parameters.Add("@UserIP", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@UserIP"].Value = mUser_IP;
                }
                
                if (mAction != "")
                {
                    sb.Append(" AND ActionId = ? ");
                    mCmd1.Parameters.Add("@ActionId", System.Data.OleDb.OleDbType.Integer);
                    // Non-numeric mAction throws in Convert.ToInt32, which leads to the
                    // empty-table return.
                    mCmd1.Parameters["@ActionId"].Value = Convert.ToInt32(mAction);
                }

                // The raw filter goes in before ORDER BY, so it can only add conditions.
                sb.Append(mFilter);
                sb.Append(" ORDER by LogDate Desc, TopMenuName, ModuleName ");
                mCmd1.CommandText = sb.ToString();

                // Only the command text and the parameters are passed to objDB; mCmd1 itself never
                // runs.
                DataSet ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        myT = ds.Tables[0];
                    }
                }
                return myT;
            }
            catch (Exception)
            {
                // Any error returns the empty table, so to the caller an error looks the same as a
                // query with no matches.
                return myT;
            }
        }

        /// <summary>
        /// Adds a RecWebLog column counting detail rows per SrId; IsCallForArchive switches to the
        /// archive tables.
        /// </summary>
        public DataTable UserWebLogReport(String mTopMenuName, String mModuleName, String mUser_Type, Int32 mEmp_Code, String mFrmDate, String mToDate, String mUser_IP, String mAction, String mFilter, Boolean IsCallForArchive = false)
        {
            DataTable myT = new DataTable();
            OleDbDataAdapter mAdp2 = null;
            string UserWebLogTableName = "UserWebLog";
            string UserWebLogEmpTableName = "UserWebLogEmpList";
            if (IsCallForArchive)
            {
                // Only these two names change; EmpInfo and UserRecWebLog are read from the same
                // tables either way.
                UserWebLogTableName = "UserWebLogArchiveList";
                UserWebLogEmpTableName = "UserWebLogEmpArchiveList";
            }
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // SrId and Emp_code are qualified with the chosen table name because the joined
                // tables carry columns with the same names.
                sb.Append(" SELECT " + UserWebLogTableName + ".SrId, " + UserWebLogEmpTableName + ".Emp_t_code, UserType, TopMenuName, ModuleName, LogDesc, ");
                sb.Append(" LogDate, ActionId, UserIP ");
                sb.Append(" , UserRecWebLog.RecWebLog ");
                sb.Append(" FROM " + UserWebLogTableName + " INNER JOIN " + UserWebLogEmpTableName + " ");
                sb.Append(" ON " + UserWebLogTableName + ".Emp_code = " + UserWebLogEmpTableName + ".Emp_code LEFT JOIN EmpInfo ");
                sb.Append(" ON " + UserWebLogTableName + ".Emp_code = EmpInfo.Emp_code ");
                // The grouped subquery gives one count per srId; log rows with no detail rows get
                // NULL in RecWebLog from the left join.
                sb.Append(" Left Join ( Select srId, Count(srId) RecWebLog  From UserRecWebLog Group By srId ) UserRecWebLog On UserRecWebLog.SrId = " + UserWebLogTableName + ".SrId ");
                sb.Append(" WHERE 1=1 ");

                mCmd1.Parameters.Clear();
                if (mTopMenuName != "")
                {
                    sb.Append(" AND TopMenuName = ? ");
                    mCmd1.Parameters.Add("@TopMenuName", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@TopMenuName"].Value = mTopMenuName;
                }
                if (mModuleName != "")
                {
                    sb.Append(" AND ModuleName = ? ");
                    mCmd1.Parameters.Add("@ModuleName", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@ModuleName"].Value = mModuleName;
                }
                if (mUser_Type != "")
                {
                    sb.Append(" AND UserType = ? ");
                    mCmd1.Parameters.Add("@UserType", System.Data.OleDb.OleDbType.TinyInt);
                    mCmd1.Parameters["@UserType"].Value = Convert.ToByte(mUser_Type);
                }
                if (mEmp_Code != 0)
                {
                    sb.Append(" AND " + UserWebLogTableName + ".Emp_code = ? ");
                    mCmd1.Parameters.Add("@Emp_code", System.Data.OleDb.OleDbType.Integer);
                    mCmd1.Parameters["@Emp_code"].Value = mEmp_Code;
                }

                if (mFrmDate != "" && mToDate != "")
                {
                    sb.Append(" AND LogDate >= ? AND LogDate <= ? ");
                    mCmd1.Parameters.Add("@LogFrmDate", System.Data.OleDb.OleDbType.Date);
                    mCmd1.Parameters.Add("@LogToDate", System.Data.OleDb.OleDbType.Date);
                    mCmd1.Parameters["@LogFrmDate"].Value = Convert.ToDateTime(mFrmDate + " 00:00:00");
                    mCmd1.Parameters["@LogToDate"].Value = Convert.ToDateTime(mToDate + " 23:59:59");
                }

                if (mUser_IP != "")
                {
                    sb.Append(" AND UserIP = ? ");
                    mCmd1.Parameters.Add("@UserIP", System.Data.OleDb.OleDbType.VarChar);
                    mCmd1.Parameters["@UserIP"].Value = mUser_IP;
                }

                if (mAction != "")
                {
                    sb.Append(" AND ActionId = ? ");
                    mCmd1.Parameters.Add("@ActionId", System.Data.OleDb.OleDbType.Integer);
                    mCmd1.Parameters["@ActionId"].Value = Convert.ToInt32(mAction);
                }

                sb.Append(mFilter);
                sb.Append(" ORDER by LogDate Desc, TopMenuName, ModuleName ");
                mCmd1.CommandText = sb.ToString();

                DataSet ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        myT = ds.Tables[0];
                    }
                }
                return myT;
            }
            catch (Exception)
            {
                return myT;
            }
        }

        /// <summary>
        /// Lists the detail rows for one SrId, newest first; returns an empty table when there are
        /// none or on any error.
        /// </summary>
        public DataTable UserRecWebLogReport(Int32 intSrid)
        {
            DataTable myT = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append("SELECT SrId, LogDesc, LogDate ");
                sb.Append(" FROM UserRecWebLog");
                sb.Append(" WHERE Srid=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Srid", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@Srid"].Value = intSrid;
                // ORDER BY is appended after the parameter is added; binding depends only on the
                // order of the ? markers in the text.
                sb.Append(" ORDER by LogDate Desc ");
                mCmd1.CommandText = sb.ToString();

                DataSet ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        myT = ds.Tables[0];
                    }
                }
                return myT;
            }
            catch (Exception)
            {
                return myT;
            }
        }
    }
}
