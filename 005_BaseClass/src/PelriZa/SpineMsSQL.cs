/*
 * Runs SQL against SQL Server through SqlClient while accepting OLE DB style input: statements use
 * positional ? markers and parameters arrive as an OleDbParameterCollection. Each query method
 * replaces every ? with the matching parameter's name and copies each parameter into a
 * SqlParameter, converting its type through GetMsSqlDbType. It then runs the command on a new
 * connection made for that call. The Trans methods instead share transCmd, which BeginTrans binds
 * to its own connection and transaction, so BeginTrans must run first and CommitTrans or
 * RollbackTrans ends the unit. Failures are logged through ExceptionLog and rethrown.
 */
using PelriZa.Interface;
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using static SylaTec.SpineException;

namespace PelriZa
{
    public class SpineMsSQL :IDatabase
    {
        /// <summary>
        /// Type.GetType returns null once this string no longer matches the class's full name, so
        /// keep it in step with the namespace and class name used for logging.
        /// </summary>
        private const string MYNAMESPACE = "PelriZa.SpineMsSQL";
        public string db_Name { get; set; }

        #region Properties

        /// <summary>
        /// Applied only by ExecNonQuery; the other methods keep SqlCommand's own timeout, and
        /// BeginTrans sets a fixed 300 seconds on transCmd.
        /// </summary>
        public int queryTimeOut { get; set; } = 300;
        /// <summary>
        /// Like queryTimeOut, applied only by ExecNonQuery; every other command runs as plain text.
        /// </summary>
        public CommandType commandType { get; set; } = CommandType.Text;
        #endregion Properties

        #region Fields

        /// <summary>
        /// Reused by every Trans method across calls. Its Connection and Transaction stay null
        /// until BeginTrans sets them, so calling ExecTrans, TransReader, TransDataSet,
        /// CommitTrans, RollbackTrans or CloseConnection before that fails.
        /// </summary>
        private SqlCommand transCmd = new SqlCommand();
        private SqlConnection transConn = null;
        /// <summary>
        /// Returned by ProviderName and copied into the SqlDataSource by GetSqlDataSource.
        /// </summary>
        private string mProviderName = "System.Data.SqlClient";
        /// <summary>
        /// Set once by a constructor and used by every per-call connection and by BeginTrans;
        /// TestDbConnection tests its own argument instead.
        /// </summary>
        private string mConnectionString = "";

        #endregion Fields

        #region Constructors

        public SpineMsSQL()
        {
            // Throws if no ConStr entry exists, because the indexer then returns null before
            // ToString is called.
            mConnectionString = ConfigurationManager.ConnectionStrings["ConStr"].ToString();
        }

        public SpineMsSQL(string Provider)
        {
            // An empty provider leaves the field at its empty initial value. Any other value goes
            // through TorriTix.GlobalFunctions.ServerDecodeData, and the result becomes the
            // connection string.
            if (Provider != "")
                mConnectionString = TorriTix.GlobalFunctions.ServerDecodeData(Provider);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Fill opens the closed connection itself and closes it again, so no Open call is needed
        /// here; the using block then disposes the connection. Every result set of the batch
        /// becomes a table in the returned DataSet.
        /// </summary>
        public DataSet ExecDataSet(string cmdText, DbParameterCollection paraList)
        {
            int index = 0;
            DataSet ret = new DataSet();

            try
            {
                using (SqlConnection conn = new SqlConnection(mConnectionString))
                {
                    // The command starts with the unrewritten text; CommandText is reassigned
                    // after the loop, and that later text is what actually runs.
                    SqlCommand cmd = new SqlCommand(cmdText, conn);
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        // Throws InvalidCastException for any other collection type, which the
                        // catch logs and rethrows. The cast is needed to read each parameter's
                        // OleDbType for the type conversion.
                        OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                        // Used only for its Precision and Scale. Every copied parameter therefore
                        // gets a fresh SqlParameter's defaults, not the caller's values.
                        SqlParameter parameterInput = new SqlParameter();

                        for (int i = 0; i < paraList.Count; ++i)
                        {
                            index = 0;
                            // Each pass replaces the leftmost remaining ? with the i-th
                            // parameter's name, so markers and parameters pair by order. Example:
                            // 'WHERE a=? AND b=?' with parameters @a and @b becomes 'WHERE a=@a
                            // AND b=@b'. Names are inserted as given, so they need the @ prefix
                            // SQL Server expects. Extra parameters are still added, and surplus
                            // markers stay as ?.
                            index = cmdText.IndexOf("?");
                            if (index != -1)
                            {
                                cmdText = cmdText.Remove(index, 1);
                                cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                            }
                            // Value, size, direction, nullability and source mapping are copied
                            // unchanged; only the type is translated.
                            cmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                 GetMsSqlDbType(aParaList[i].OleDbType),
                                                                 paraList[i].Size,
                                                                 paraList[i].Direction,
                                                                 paraList[i].IsNullable,
                                                                 parameterInput.Precision,
                                                                 parameterInput.Scale,
                                                                 paraList[i].SourceColumn,
                                                                 paraList[i].SourceVersion,
                                                                 paraList[i].Value));
                        }
                    }

                    cmd.CommandText = cmdText;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(ret);
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Logs the failure tagged with this class's type, then rethrows so the caller
                // still sees the exception.
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql DataAdapter].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        /// <summary>
        /// The connection is not wrapped in using because the returned reader still needs it.
        /// CommandBehavior.CloseConnection makes closing the reader close the connection, so the
        /// caller must close or dispose the reader.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList)
        {
            SqlDataReader ret = null;
            SqlCommand cmd = null;
            int index = 0;

            try
            {
                SqlConnection conn = new SqlConnection(mConnectionString);
                cmd = new SqlCommand(cmdText, conn);
                cmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                    SqlParameter parameterInput = new SqlParameter();

                    for (int i = 0; i < paraList.Count; ++i)
                    {
                        index = 0;
                        index = cmdText.IndexOf("?");
                        if (index != -1)
                        {
                            cmdText = cmdText.Remove(index, 1);
                            cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                        }
                        cmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                            GetMsSqlDbType(aParaList[i].OleDbType),
                                                            paraList[i].Size,
                                                            paraList[i].Direction,
                                                            paraList[i].IsNullable,
                                                            parameterInput.Precision,
                                                            parameterInput.Scale,
                                                            paraList[i].SourceColumn,
                                                            paraList[i].SourceVersion,
                                                            paraList[i].Value));
                    }
                }

                cmd.CommandText = cmdText;
                // ExecuteReader, unlike Fill, needs the connection already open.
                cmd.Connection.Open();
                ret = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                return ret;
            }
            catch (Exception ex)
            {
                // cmd is still null if building the connection or command threw. Otherwise a
                // connection that opened before the failure is closed here, because no reader
                // exists to close it.
                if (cmd != null && cmd.Connection.State == ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql Execute-Reader].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        /// <summary>
        /// The only method that applies commandType and queryTimeOut. It returns the row count SQL
        /// Server reports, which is -1 for statements that report none.
        /// </summary>
        public int ExecNonQuery(string cmdText, DbParameterCollection paraList)
        {
            int ret = 0;
            SqlCommand cmd = null;
            int index = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(mConnectionString))
                {
                    cmd = new SqlCommand(cmdText, conn);
                    cmd.CommandType = commandType;
                    cmd.CommandTimeout = queryTimeOut;
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                        SqlParameter parameterInput = new SqlParameter();

                        for (int i = 0; i < paraList.Count; ++i)
                        {
                            index = 0;
                            index = cmdText.IndexOf("?");
                            if (index != -1)
                            {
                                cmdText = cmdText.Remove(index, 1);
                                cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                            }
                            cmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                GetMsSqlDbType(aParaList[i].OleDbType),
                                                                paraList[i].Size,
                                                                paraList[i].Direction,
                                                                paraList[i].IsNullable,
                                                                parameterInput.Precision,
                                                                parameterInput.Scale,
                                                                paraList[i].SourceColumn,
                                                                paraList[i].SourceVersion,
                                                                paraList[i].Value));
                        }
                    }

                    cmd.CommandText = cmdText;
                    cmd.Connection.Open();
                    ret = (int)cmd.ExecuteNonQuery();
                }
                return ret;
            }
            catch (Exception ex)
            {
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql Execute Non Query].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
            finally
            {
                // When this runs, the using block has already disposed the connection, so its
                // state is normally closed and nothing more happens.
                if (cmd.Connection.State == ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Each call opens a fresh connection and starts a transaction on it. ExecTrans,
        /// TransReader and TransDataSet then run through transCmd inside that transaction until
        /// CommitTrans or RollbackTrans. Command type and timeout here are fixed and ignore the
        /// commandType and queryTimeOut properties.
        /// </summary>
        public void BeginTrans()
        {
            transConn = new SqlConnection(mConnectionString);
            // A newly built connection is always closed, so this always opens it.
            if (transConn.State != ConnectionState.Open)
                transConn.Open();
            transCmd.CommandType = CommandType.Text;
            transCmd.CommandTimeout = 300;
            transCmd.Connection = transConn;
            // While a local transaction is pending, SqlClient rejects commands on that connection
            // that lack it. Setting it on the shared transCmd covers every Trans method.
            transCmd.Transaction = transCmd.Connection.BeginTransaction();
        }

        /// <summary>
        /// Commits only while the connection is open. Passing false leaves the connection open, and
        /// CloseConnection can release it later; each BeginTrans makes a new connection either way.
        /// </summary>
        public void CommitTrans(bool closeConnection)
        {
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Transaction.Commit();
            }

            if (closeConnection == true)
            {
                if (transCmd.Connection.State == ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Built like CommitTrans: rolls back, only while the connection is open, every change made
        /// through the Trans methods since BeginTrans.
        /// </summary>
        public void RollbackTrans(bool closeConnection)
        {
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Transaction.Rollback();
            }

            if (closeConnection == true)
            {
                if (transCmd.Connection.State == ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Acts only on the transaction connection held by transCmd. The per-call connections of
        /// the other methods are closed by their using blocks or by their readers.
        /// </summary>
        public void CloseConnection()
        {
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Connection.Close();
            }
        }

        /// <summary>
        /// Execute MsSQL Non Query with Transaction Method 
        /// </summary>
        /// <param name="cmdText">SQL Command</param>
        /// <param name="paraList">List of arameters</param>
        /// <returns></returns>
        public int ExecTrans(string cmdText, DbParameterCollection paraList)
        {
            int ret = 0;
            int index = 0;

            try
            {
                // Parameters from the previous Trans call are cleared first, because transCmd is
                // reused for every command in the transaction.
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                    SqlParameter parameterInput = new SqlParameter();

                    for (int i = 0; i < paraList.Count; ++i)
                    {
                        index = 0;
                        index = cmdText.IndexOf("?");
                        if (index != -1)
                        {
                            cmdText = cmdText.Remove(index, 1);
                            cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                        }
                        transCmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                 GetMsSqlDbType(aParaList[i].OleDbType),
                                                                 paraList[i].Size,
                                                                 paraList[i].Direction,
                                                                 paraList[i].IsNullable,
                                                                 parameterInput.Precision,
                                                                 parameterInput.Scale,
                                                                 paraList[i].SourceColumn,
                                                                 paraList[i].SourceVersion,
                                                                 paraList[i].Value));
                    }
                }

                transCmd.CommandText = cmdText;
                // Runs inside the transaction that BeginTrans started, so the change only becomes
                // permanent at CommitTrans.
                ret = (int)transCmd.ExecuteNonQuery();

                return ret;
            }
            catch (Exception ex)
            {
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql Execute Non Query - Transaction].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        /// <summary>
        /// Execute MsSQL Reader Method with Transaction
        /// </summary>
        /// <param name="cmdText">SQL Command</param>
        /// <param name="paraList">List of parameters</param>
        /// <returns></returns>
        public DbDataReader TransReader(string cmdText, DbParameterCollection paraList)
        {
            SqlDataReader ret = null;
            int index = 0;

            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                    SqlParameter parameterInput = new SqlParameter();

                    for (int i = 0; i < paraList.Count; ++i)
                    {
                        index = 0;
                        index = cmdText.IndexOf("?");
                        if (index != -1)
                        {
                            cmdText = cmdText.Remove(index, 1);
                            cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                        }
                        transCmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                 GetMsSqlDbType(aParaList[i].OleDbType),
                                                                 paraList[i].Size,
                                                                 paraList[i].Direction,
                                                                 paraList[i].IsNullable,
                                                                 parameterInput.Precision,
                                                                 parameterInput.Scale,
                                                                 paraList[i].SourceColumn,
                                                                 paraList[i].SourceVersion,
                                                                 paraList[i].Value));
                    }
                }

                transCmd.CommandText = cmdText;
                // The reader holds transCmd's connection, and SqlClient by default allows one open
                // reader per connection, so it must be closed before the next Trans call. Closing
                // it leaves the connection open, since no CloseConnection behavior is passed.
                ret = (SqlDataReader)transCmd.ExecuteReader();

                return ret;
            }
            catch (Exception ex)
            {
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql Execute-Reader - Transaction].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        /// <summary>
        /// Convert OleDbType to Sql Data Type
        /// </summary>
        /// <param name="myType">OleDbType</param>
        /// <returns></returns>
        private SqlDbType GetMsSqlDbType(OleDbType myType)
        {
            // Any OleDbType not listed below, for example Boolean, falls back to this TinyInt
            // default.
            SqlDbType sqlType = SqlDbType.TinyInt;
            // Several mappings are not one-to-one: Date becomes SmallDateTime, DBDate becomes
            // DateTime, Numeric becomes Money, VarNumeric becomes Real, and the non-Unicode
            // VarChar becomes Unicode NVarChar.
            switch (myType)
            {
                case OleDbType.BigInt:
                    sqlType = SqlDbType.BigInt;
                    break;

                case OleDbType.Binary:
                    sqlType = SqlDbType.Binary;
                    break;

                case OleDbType.Currency:
                    sqlType = SqlDbType.Money;
                    break;

                case OleDbType.Date:
                    sqlType = SqlDbType.SmallDateTime;
                    break;

                case OleDbType.DBDate:
                    sqlType = SqlDbType.DateTime;
                    break;

                case OleDbType.DBTime:
                    sqlType = SqlDbType.Time;
                    break;

                case OleDbType.DBTimeStamp:
                    sqlType = SqlDbType.DateTime2;
                    break;

                case OleDbType.Char:
                    sqlType = SqlDbType.Char;
                    break;

                case OleDbType.Decimal:
                    sqlType = SqlDbType.Decimal;
                    break;

                case OleDbType.Double:
                    sqlType = SqlDbType.Float;
                    break;

                case OleDbType.Filetime:
                    sqlType = SqlDbType.Timestamp;
                    break;

                case OleDbType.Guid:
                    sqlType = SqlDbType.UniqueIdentifier;
                    break;

                case OleDbType.Integer:
                    sqlType = SqlDbType.Int;
                    break;

                case OleDbType.LongVarBinary:
                    sqlType = SqlDbType.VarBinary;
                    break;

                case OleDbType.LongVarChar:
                    sqlType = SqlDbType.Text;
                    break;

                case OleDbType.LongVarWChar:
                    sqlType = SqlDbType.NText;
                    break;

                case OleDbType.Numeric:
                    sqlType = SqlDbType.Money;
                    break;

                case OleDbType.Single:
                    sqlType = SqlDbType.Real;
                    break;

                case OleDbType.SmallInt:
                    sqlType = SqlDbType.SmallInt;
                    break;

                case OleDbType.TinyInt:
                    sqlType = SqlDbType.TinyInt;
                    break;

                case OleDbType.VarBinary:
                    sqlType = SqlDbType.VarBinary;
                    break;

                case OleDbType.VarChar:
                    sqlType = SqlDbType.NVarChar;
                    break;

                case OleDbType.VarNumeric:
                    sqlType = SqlDbType.Real;
                    break;

                case OleDbType.VarWChar:
                    sqlType = SqlDbType.NVarChar;
                    break;

                case OleDbType.WChar:
                    sqlType = SqlDbType.NChar;
                    break;
            }

            return sqlType;
        }

        /// <summary>
        /// Runs as a query in the open transaction. Fill leaves the already open connection open,
        /// and the adapter's select command carries transCmd's transaction, so the read sees
        /// uncommitted changes made earlier in the same transaction.
        /// </summary>
        public DataSet TransDataSet(string cmdText, DbParameterCollection paraList)
        {
            DataSet ret = new DataSet();
            int index = 0;
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                    SqlParameter parameterInput = new SqlParameter();

                    for (int i = 0; i < paraList.Count; ++i)
                    {
                        index = 0;
                        index = cmdText.IndexOf("?");
                        if (index != -1)
                        {
                            cmdText = cmdText.Remove(index, 1);
                            cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                        }
                        transCmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                 GetMsSqlDbType(aParaList[i].OleDbType),
                                                                 paraList[i].Size,
                                                                 paraList[i].Direction,
                                                                 paraList[i].IsNullable,
                                                                 parameterInput.Precision,
                                                                 parameterInput.Scale,
                                                                 paraList[i].SourceColumn,
                                                                 paraList[i].SourceVersion,
                                                                 paraList[i].Value));
                    }
                }
                transCmd.CommandText = cmdText;
                SqlDataAdapter da = new SqlDataAdapter(transCmd);
                da.Fill(ret);
                return ret;
            }
            catch (Exception ex)
            {
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [MySql DataAdapter].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        public string ProviderName
        {
            get { return mProviderName; }
        }
        #endregion Methods

        #region IDatabase Members

        /// <summary>
        /// Returns a DataTable holding only the source's column definitions, keys and constraints,
        /// with no rows. As in ExecDataSet, the adapter opens and closes the connection itself.
        /// </summary>
        public DataTable FillSchema(string cmdText, DbParameterCollection paraList)
        {
            
            int index = 0;
            DataSet ret = new DataSet();
            DataTable dtRet = new DataTable();

            try
            {
                using (SqlConnection conn = new SqlConnection(mConnectionString))
                {
                    SqlCommand cmd = new SqlCommand(cmdText, conn);
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                        SqlParameter parameterInput = new SqlParameter();

                        for (int i = 0; i < paraList.Count; ++i)
                        {
                            index = 0;
                            index = cmdText.IndexOf("?");
                            if (index != -1)
                            {
                                cmdText = cmdText.Remove(index, 1);
                                cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                            }
                            cmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                                 GetMsSqlDbType(aParaList[i].OleDbType),
                                                                 paraList[i].Size,
                                                                 paraList[i].Direction,
                                                                 paraList[i].IsNullable,
                                                                 parameterInput.Precision,
                                                                 parameterInput.Scale,
                                                                 paraList[i].SourceColumn,
                                                                 paraList[i].SourceVersion,
                                                                 paraList[i].Value));
                        }
                    }

                    cmd.CommandText = cmdText;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    // SchemaType.Source keeps the column names as the database returns them,
                    // without adapter table mappings.
                    dtRet = da.FillSchema(dtRet, SchemaType.Source);
                }
                return dtRet;
            }
            catch (Exception ex)
            {
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql DataAdapter].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        public DbDataAdapter GetDataAdapter(DbCommand cmd)
        {
            // Throws InvalidCastException unless the given command is a SqlCommand.
            SqlCommand sqlcmd = (SqlCommand)cmd;
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlcmd);
            return sqlAdapter;
        }

        /// <summary>
        /// Tests the connection string passed in, not the one this object holds. It returns true on
        /// success and never returns false: on failure it fills ErrMsg and rethrows, and the using
        /// block still disposes the connection.
        /// </summary>
        public bool TestDbConnection(string ConnStr, ref string ErrMsg, ref DataTable dtTables, bool getDataTables = true)
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                try
                {
                    conn.Open();
                    // For SqlClient, the Tables restrictions are catalog, owner, table name and
                    // table type, in that order. Only the fourth is set, so it alone filters the
                    // rows returned.
                    if (getDataTables) { dtTables = conn.GetSchema("Tables", new string[4] { null, null, null, "Table" }); }
                    conn.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    ErrMsg = "Message : " + ex.Message;
                    throw ex;
                }
            }
        }

        public void GetSqlDataSource(ref SqlDataSource mSqlDataSource)
        {
            string cmdTemp = mSqlDataSource.SelectCommand;
            int index = 0;
            for (int i = 0; i < mSqlDataSource.SelectParameters.Count; i++)
            {
                index = 0;
                index = cmdTemp.IndexOf("?");
                if (index != -1)
                {
                    cmdTemp = cmdTemp.Remove(index, 1);
                    // Looks for @ anywhere in the name, not only at its start, before deciding to
                    // add the prefix.
                    int chkIndex = mSqlDataSource.SelectParameters[i].Name.IndexOf("@");
                    if (chkIndex != -1)
                    {
                        cmdTemp = cmdTemp.Insert(index, mSqlDataSource.SelectParameters[i].Name);
                    }
                    else
                    {
                        cmdTemp = cmdTemp.Insert(index, "@" + mSqlDataSource.SelectParameters[i].Name);
                    }
                }
                index = 0;
                // Strips the first @ from the stored name after the text has used the prefixed
                // form; this runs even when no marker was left to replace.
                index = mSqlDataSource.SelectParameters[i].Name.IndexOf("@");
                if (index != -1)
                {
                    mSqlDataSource.SelectParameters[i].Name = mSqlDataSource.SelectParameters[i].Name.Remove(index, 1);
                }
            }
            mSqlDataSource.SelectCommand = cmdTemp;
            // Sets the fixed SqlClient provider name so the data source builds SqlClient objects
            // for the rewritten command.
            mSqlDataSource.ProviderName = this.ProviderName;
            mSqlDataSource.ConnectionString = mConnectionString;
        }

        /// <summary>
        /// Same as the two-argument ExecReader, but the caller can add behaviors. CloseConnection
        /// is always ORed in, so closing the reader still closes the connection whatever the caller
        /// passes.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList, CommandBehavior behavior)
        {
            SqlDataReader ret = null;
            SqlCommand cmd = null;
            int index = 0;

            try
            {
                SqlConnection conn = new SqlConnection(mConnectionString);
                cmd = new SqlCommand(cmdText, conn);
                cmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection aParaList = (OleDbParameterCollection)paraList;
                    SqlParameter parameterInput = new SqlParameter();

                    for (int i = 0; i < paraList.Count; ++i)
                    {
                        index = 0;
                        index = cmdText.IndexOf("?");
                        if (index != -1)
                        {
                            cmdText = cmdText.Remove(index, 1);
                            cmdText = cmdText.Insert(index, paraList[i].ParameterName);
                        }
                        cmd.Parameters.Add(new SqlParameter(paraList[i].ParameterName,
                                                            GetMsSqlDbType(aParaList[i].OleDbType),
                                                            paraList[i].Size,
                                                            paraList[i].Direction,
                                                            paraList[i].IsNullable,
                                                            parameterInput.Precision,
                                                            parameterInput.Scale,
                                                            paraList[i].SourceColumn,
                                                            paraList[i].SourceVersion,
                                                            paraList[i].Value));
                    }
                }

                cmd.CommandText = cmdText;
                cmd.Connection.Open();
                ret = cmd.ExecuteReader(behavior | CommandBehavior.CloseConnection);

                return ret;
            }
            catch (Exception ex)
            {
                if (cmd != null && cmd.Connection.State == ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type aType = Type.GetType(MYNAMESPACE);
                ExceptionLog("Query fail to execute [Sql Execute-Reader].", ex, aType, SpineExceptionType.ERROR);
                throw ex;
            }
        }

        #endregion
    }
}
