/*
 * Runs SQL through OLE DB for the IDatabase contract, using either single-call methods or a
 * transaction that spans several calls. ExecDataSet, ExecNonQuery and FillSchema each open a
 * connection and dispose it before returning. The ExecReader overloads leave their connection open
 * and tie it to the returned reader. The transactional methods share transCmd and its connection,
 * so BeginTrans must run before ExecTrans, TransReader or TransDataSet, and CommitTrans or
 * RollbackTrans end the work. Every method copies the caller's parameters into its own command,
 * and on failure passes the error to SpineException.ExceptionLog before rethrowing it.
 */
using SylaTec;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;

using System.Configuration;
using System.Web.UI.WebControls;
using PelriZa.Interface;

namespace PelriZa
{
    /// <summary>
    /// Transaction state lives in instance fields. A second BeginTrans on the same instance points
    /// transConn and transCmd at a new connection, and nothing here closes the earlier one.
    /// </summary>
    public class SpineOLEDB : PelriZa.Interface.IDatabase
    {
        /// <summary>
        /// Passed to Type.GetType in every catch block to get the Type that is handed to
        /// SpineException.ExceptionLog.
        /// </summary>
        private const string MYNAMESPACE = "PelriZa.SpineOLEDB";

        public string db_Name { get; set; }
        /// <summary>
        /// Value is in seconds, because it feeds CommandTimeout. Only ExecNonQuery reads it; the
        /// other methods hard-code 300.
        /// </summary>
        public int queryTimeOut { get; set; } = 300; // default to 5 minutes
        /// <summary>
        /// Only ExecNonQuery reads this; every other command is forced to CommandType.Text.
        /// </summary>
        public CommandType commandType { get; set; } = CommandType.Text;   // default to Text

        /// <summary>
        /// Created once and reused for every transaction. BeginTrans gives it a connection and
        /// transaction. Until then its Connection is null, so CommitTrans, RollbackTrans,
        /// CloseConnection and the Trans* methods throw NullReferenceException.
        /// </summary>
        private OleDbCommand transCmd = new OleDbCommand();
        private OleDbConnection transConn = null;
        /// <summary>
        /// Returned by ProviderName and copied into SqlDataSource controls by GetSqlDataSource.
        /// </summary>
        private string mProviderName = "System.Data.OleDb";
        /// <summary>
        /// Stays empty when the string constructor receives an empty Provider. Every connection
        /// this class opens, apart from the one in TestDbConnection, uses this value.
        /// </summary>
        private string mConnectionString = "";


        public SpineOLEDB()
        {
            // Reads the "ConStr" entry from the application configuration. If that entry is
            // absent, the indexer yields null and ToString throws NullReferenceException.
            mConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["ConStr"].ToString();
        }
        public SpineOLEDB(string Provider)
        {
            if (Provider != "")
            {
                // The argument is passed through TorriTix.GlobalFunctions.ServerDecodeData, and
                // the result becomes the connection string.
                mConnectionString = TorriTix.GlobalFunctions.ServerDecodeData(Provider);
            }
        }

        #region IDatabase Members
        /// <summary>
        /// Fills a DataSet through an adapter. Fill opens the closed connection and closes it
        /// again, so this method never calls Open. The using block disposes the connection, and the
        /// returned DataSet holds its own copy of the rows.
        /// </summary>
        public DataSet ExecDataSet(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            // Collects the parameter values only so that a failure log can show them next to the
            // SQL text.
            StringBuilder theParamListValues = new StringBuilder();
            try
            {
                using (OleDbConnection cn = new OleDbConnection(mConnectionString))
                {
                    OleDbCommand cmd = new OleDbCommand(cmdText, cn);
                    cmd.Parameters.Clear();
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Ignores queryTimeOut and commandType, so a stored procedure name passed here
                    // is sent as plain text.
                    cmd.CommandTimeout = 300;

                    if (paraList != null)
                    {
                        // The cast requires the argument to really be an OleDbParameterCollection;
                        // any other DbParameterCollection throws InvalidCastException here.
                        OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            // Builds a new parameter from each field instead of adding the
                            // caller's object. An OleDbParameter can belong to only one collection
                            // at a time, so adding the original object while it is still in
                            // paraList would throw.
                            cmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                        dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                            // Values are written comma-separated with a trailing comma. For values
                            // 5 and "abc" the log gets "5,abc,", and a null value adds nothing,
                            // which gives "5,,".
                            theParamListValues.Append(dbParameter[i].Value);
                            theParamListValues.Append(",");
                        }
                    }

                    OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                    da.Fill(ds);

                }

                return ds;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb DataAdapter]\n" + cmdText + "\n" + theParamListValues.ToString(), ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Leaves the connection open for the caller. CommandBehavior.CloseConnection closes it
        /// when the returned reader is closed, so the caller must close or dispose the reader.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList)
        {
            OleDbDataReader dr = null;
            OleDbCommand cmd = null;
            StringBuilder theParamListValues = new StringBuilder();
            try
            {
                // No using block here, because disposing the connection on return would make the
                // reader useless.
                OleDbConnection cn = new OleDbConnection(mConnectionString);

                cmd = new OleDbCommand(cmdText, cn);
                cmd.Parameters.Clear();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandTimeout = 300;

                if (paraList != null)
                {
                    OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        cmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                        theParamListValues.Append(dbParameter[i].Value);
                        theParamListValues.Append(",");
                    }
                }

                // ExecuteReader needs an open connection; unlike Fill, it does not open one
                // itself.
                cmd.Connection.Open();
                dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                return dr;
            }
            catch (Exception ben)
            {
                // If Open succeeded but ExecuteReader failed, no reader owns the connection, so it
                // is closed here. cmd is null only when the OleDbCommand constructor itself
                // failed.
                if (cmd != null && cmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb Execute-Reader].\n" + cmdText + "\n" + theParamListValues.ToString(), ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// The only single-call method that uses the commandType and queryTimeOut properties. It
        /// returns the provider's affected-row count.
        /// </summary>
        public int ExecNonQuery(string cmdText, DbParameterCollection paraList)
        {
            int result = 0;
            OleDbCommand cmd = null;
            StringBuilder theParamListValues = new StringBuilder();
            try
            {
                using (OleDbConnection cn = new OleDbConnection(mConnectionString))
                {
                    cmd = new OleDbCommand(cmdText, cn);
                    cmd.CommandType = commandType;
                    cmd.CommandTimeout = queryTimeOut;
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            cmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                        dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                            theParamListValues.Append(dbParameter[i].Value);
                            theParamListValues.Append(",");
                        }
                    }

                    cmd.Connection.Open();
                    result = cmd.ExecuteNonQuery();

                    // ExecuteNonQuery reports -1 for statements that affect no rows, such as DDL,
                    // so ALTER statements are reported as 1. The test is a case-insensitive
                    // substring match on the whole text, so any text containing "alter" whose
                    // result is -1 becomes 1.
                    if ((cmdText.ToLower().Contains("alter")) && (result == -1))
                    {
                        result = 1;
                    }
                }
                return result;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb Execute Non Query].\n" + cmdText + "\n" + theParamListValues.ToString(), ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
            finally
            {
                if (cmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Always creates a new connection, and a new connection starts Closed, so it is opened
        /// every time. The transaction is started on that connection and attached to the shared
        /// transCmd, which later calls reuse.
        /// </summary>
        public void BeginTrans()
        {
            transConn = new OleDbConnection(mConnectionString);

            if (transConn.State != System.Data.ConnectionState.Open)
            {
                transConn.Open();
            }

            transCmd.CommandType = System.Data.CommandType.Text;
            transCmd.CommandTimeout = 300;
            transCmd.Connection = transConn;
            // OLE DB commands on a connection with a pending transaction must have their
            // Transaction set to it. Setting it once here covers ExecTrans, TransReader and
            // TransDataSet.
            transCmd.Transaction = transCmd.Connection.BeginTransaction();
        }

        /// <summary>
        /// Commits only while the connection is open; on a closed connection the commit is skipped
        /// without error. Passing false keeps the connection open, for example for CloseConnection
        /// to close later.
        /// </summary>
        public void CommitTrans(bool closeConnection)
        {
            if (transCmd.Connection.State == System.Data.ConnectionState.Open)
            {
                transCmd.Transaction.Commit();
            }

            if (closeConnection)
            {
                if (transCmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Mirrors CommitTrans: rolls back only on an open connection and closes it only when
        /// asked.
        /// </summary>
        public void RollbackTrans(bool closeConnection)
        {
            if (transCmd.Connection.State == System.Data.ConnectionState.Open)
            {
                transCmd.Transaction.Rollback();
            }

            if (closeConnection)
            {
                if (transCmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Closes the transaction connection without committing or rolling back. Any pending work
        /// is then left to the provider's close behaviour.
        /// </summary>
        public void CloseConnection()
        {
            if (transCmd.Connection.State == System.Data.ConnectionState.Open)
            {
                transCmd.Connection.Close();
            }
        }

        /// <summary>
        /// Runs a statement inside the transaction started by BeginTrans. Command type and the
        /// 300-second timeout come from BeginTrans. Parameters are cleared first so that none from
        /// the previous transactional call are left behind. The failure log omits the SQL and the
        /// values.
        /// </summary>
        public int ExecTrans(string cmdText, DbParameterCollection paraList)
        {
            int result = 0;
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                    }

                }

                result = transCmd.ExecuteNonQuery();

                // Same ALTER rule as ExecNonQuery: a -1 result for text containing "alter" is
                // returned as 1.
                if ((cmdText.ToLower().Contains("alter")) && (result == -1))
                {
                    result = 1;
                }
                return result;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb Execute Non Query - Transaction].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// The reader is opened without CloseConnection, so closing it leaves the transaction
        /// connection open. It should be closed before the next transactional command, because the
        /// connection allows only one open reader at a time.
        /// </summary>
        public DbDataReader TransReader(string cmdText, DbParameterCollection paraList)
        {
            OleDbDataReader dr = null;
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                dr = transCmd.ExecuteReader();
                return dr;


            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb Execute-Reader - Transaction].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// Resets command type and timeout to the BeginTrans values before filling. Fill uses the
        /// already-open transaction connection and leaves it open.
        /// </summary>
        public DataSet TransDataSet(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.CommandType = CommandType.Text;
                transCmd.CommandTimeout = 300;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(transCmd);
                da.Fill(ds);

                return ds;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb DataAdapter].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        public string ProviderName
        {
            get { return mProviderName; }
        }

        /// <summary>
        /// Returns an empty DataTable that describes the query's columns, without rows.
        /// SchemaType.Source keeps the column names as the provider reports them. Command type and
        /// timeout stay at the OleDbCommand defaults.
        /// </summary>
        public DataTable FillSchema(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (OleDbConnection cn = new OleDbConnection(mConnectionString))
                {
                    OleDbCommand cmd = new OleDbCommand(cmdText, cn);
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            cmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                        dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                        }
                    }

                    OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                    dt = da.FillSchema(dt, System.Data.SchemaType.Source);
                }

                return dt;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb DataAdapter].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }

        }

        /// <summary>
        /// Wraps a caller-built command without touching its connection. The argument must be an
        /// OleDbCommand or the cast throws.
        /// </summary>
        public DbDataAdapter GetDataAdapter(System.Data.Common.DbCommand cmd)
        {
            OleDbCommand cmdCommand = ((OleDbCommand)cmd);

            OleDbDataAdapter da = new OleDbDataAdapter(cmdCommand);

            return da;
        }

        /// <summary>
        /// Tests the connection string passed in, not mConnectionString. It returns true only on
        /// success; on failure it sets ErrMsg, logs the error and rethrows, so it never returns
        /// false.
        /// </summary>
        public bool TestDbConnection(string ConnStr, ref string ErrMsg, ref System.Data.DataTable dtTables, bool getDataTables = true)
        {
            using (OleDbConnection theCon = new OleDbConnection(ConnStr))
            {
                try
                {
                    theCon.Open();
                    if (getDataTables)
                    {
                        // The four restrictions are catalog, schema, table name and table type;
                        // only the type is fixed, so views and system objects are filtered out by
                        // that type value.
                        dtTables = theCon.GetSchema("Tables", new string[4] { null, null, null, "Table" });
                    }
                    theCon.Close();

                    return true;
                }
                catch (Exception ben)
                {
                    ErrMsg = "Message : " + ben.Message;

                    Type thisType = Type.GetType(MYNAMESPACE);
                    SpineException.ExceptionLog("Connection test failed.", ben, thisType, SpineException.SpineExceptionType.Handled);
                    throw ben;
                }
            }
        }

        /// <summary>
        /// Points the SqlDataSource at this class's provider and connection string. SelectCommand
        /// is written back unchanged, so positional "?" placeholders stay as they are for OLE DB.
        /// </summary>
        public void GetSqlDataSource(ref SqlDataSource mSqlDataSource)
        {
            string strCom = mSqlDataSource.SelectCommand;
            mSqlDataSource.SelectCommand = strCom;
            mSqlDataSource.ProviderName = ProviderName;
            mSqlDataSource.ConnectionString = mConnectionString;
        }


        #endregion

        /// <summary>
        /// The caller's behavior flags are combined with CloseConnection, so SingleRow becomes
        /// SingleRow | CloseConnection and the connection still closes with the reader. This
        /// overload does not record the parameter values, so the failure log omits them.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList, CommandBehavior behavior)
        {
            OleDbDataReader dr = null;
            OleDbCommand cmd = null;
            try
            {
                OleDbConnection cn = new OleDbConnection(mConnectionString);

                cmd = new OleDbCommand(cmdText, cn);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandTimeout = 300;
                cmd.Parameters.Clear();

                if (paraList != null)
                {
                    OleDbParameterCollection dbParameter = (OleDbParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        cmd.Parameters.Add(new OleDbParameter(dbParameter[i].ParameterName, dbParameter[i].OleDbType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                cmd.Connection.Open();
                dr = cmd.ExecuteReader(behavior | System.Data.CommandBehavior.CloseConnection);

                return dr;
            }
            catch (Exception ben)
            {
                if (cmd != null && cmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [OleDb Execute-Reader].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }
    }
}
