/*
 * Runs SQL text against MySQL through MySql.Data. Parameters arrive as an OleDbParameterCollection
 * and each one is rebuilt as a MySqlParameter with a translated type and, when a name repeats, a
 * distinct name. The standalone calls (ExecDataSet, ExecReader, ExecNonQuery, FillSchema) each
 * open their own connection from the configured or supplied connection string. The Trans* calls
 * all reuse one command and one connection: BeginTrans opens them, and CommitTrans, RollbackTrans
 * or CloseConnection end them. Every failing query is written to
 * SylaTec.SpineException.ExceptionLog and the exception is thrown again to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.Common;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using SylaTec;
using System.Web.UI.WebControls;
using System.Text;
using System.Security.Cryptography;
using PelriZa.Interface;
using static SylaTec.SpineException;
using static TorriTix.GlobalFunctions;

namespace PelriZa
{
    /// <summary>
    /// Implements IDatabase for MySQL. An instance holds one connection string for its lifetime and
    /// at most one active transaction, because all transaction methods share the single transCmd
    /// field; two concurrent transactions therefore need two instances.
    /// </summary>
    public class SpineMySql : IDatabase
    {

        #region Properties

        /// <summary>
        /// Type name handed to Type.GetType in every catch block, so the exception log records this
        /// class as the source of the failure.
        /// </summary>
        private const string MYNAMESPACE = "PelriZa.SpineMySql";
        /// <summary>
        /// Command timeout in seconds. Only ExecNonQuery reads it; the reader, data set and
        /// transaction calls use a fixed 300 instead.
        /// </summary>
        public int queryTimeOut { get; set; } = 300;
       

        public string db_Name { get; set; }

        /// <summary>
        /// Command type applied only by ExecNonQuery, where StoredProcedure makes cmdText a
        /// procedure name. Every other method sets or keeps CommandType.Text.
        /// </summary>
        public CommandType commandType { get; set; } = CommandType.Text;

        //private properties
        MySql.Data.MySqlClient.MySqlCommand transCmd = new MySqlCommand();
        /// <summary>
        /// Holds the connection that BeginTrans opens. transCmd, declared just before, is the one
        /// command every Trans* method reuses, so its CommandText, parameters, type and timeout
        /// carry over from one call to the next until they are overwritten.
        /// </summary>
        MySql.Data.MySqlClient.MySqlConnection transConn = null;
        /// <summary>
        /// Invariant name of the MySql.Data provider, exposed by ProviderName and copied into
        /// SqlDataSource controls by GetSqlDataSource.
        /// </summary>
        string mProviderName = "MySql.Data.MySqlClient";
        /// <summary>
        /// Set by a constructor and then read by BeginTrans and by every method that opens its own
        /// connection. TestDbConnection alone uses the string passed to it instead.
        /// </summary>
        string mConnectionString = "";
        #endregion

        #region public methods

        //constructor
        public SpineMySql()
        {
            // Requires a connectionStrings entry named ConStr in the application configuration. If
            // that entry is missing, the indexer yields null and the ToString call throws, so
            // construction fails.
            mConnectionString = ConfigurationManager.ConnectionStrings["ConStr"].ToString();
        }        
        public SpineMySql(string Provider)
        {
            if (Provider != "")
            {
                // The argument is passed through ServerDecodeData, and the decoded result becomes
                // the connection string for every connection this instance opens.
                mConnectionString = TorriTix.GlobalFunctions.ServerDecodeData(Provider);

            }
        }

       


        /// <summary>
        /// Function to Exec the Quesy in Database and return the DataSet.
        /// Note : This does not use stored procedures
        /// </summary>
        /// <param name="cmdText">Sql Query</param>
        /// <returns>DataSet</returns>
        public DataSet ExecDataSet(string cmdText, DbParameterCollection paraList)
        {
            DataSet ds = new DataSet();
            try
            {

                // The using block disposes the connection even when Fill throws. Fill opens the
                // closed connection itself and closes it again. No timeout or command type is set,
                // so the command keeps its library defaults rather than queryTimeOut or
                // commandType.
                using (MySql.Data.MySqlClient.MySqlConnection mySqlConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString))
                {
                    MySql.Data.MySqlClient.MySqlCommand mySqlCommand = new MySql.Data.MySqlClient.MySqlCommand(cmdText, mySqlConn);
                    mySqlCommand.Parameters.Clear();
                    if (paraList != null)
                    {
                        // The cast requires the caller to pass an OleDbParameterCollection. Any
                        // other DbParameterCollection raises InvalidCastException before the query
                        // runs, and that exception is logged and rethrown like a query error.
                        OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                        // A fresh MySqlParameter used only for its default Precision and Scale, so
                        // precision and scale set on the OLE DB parameters are not carried over.
                        MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                        for (int i = 0; i < paraList.Count; i++)
                        {
                            // Copies each OLE DB parameter in order with its size, direction,
                            // nullability, source column, version and value. GetMySqlDbType
                            // translates the type and OwnName makes the name unique, so two
                            // parameters both named ?p become ?p and ?p_1.
                            mySqlCommand.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(mySqlCommand.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                            paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                        }
                    }

                    // Create the DataAdapter & DataSet
                    MySql.Data.MySqlClient.MySqlDataAdapter mySql = new MySql.Data.MySqlClient.MySqlDataAdapter(mySqlCommand);
                    // Fill the DataSet.
                    mySql.Fill(ds);
                }
                return ds;
            }
            catch (Exception ex)
            {
                System.Type type = System.Type.GetType(MYNAMESPACE);
                // Logs without the SQL text or parameter values, then rethrows so the caller still
                // sees the failure.
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql DataAdapter].", ex, type);
                throw ex;
            }
        }

        /// <summary>
        /// Function to Exec the Quesy in Database and return the DataSet.
        /// Note : This does not use stored procedures
        /// </summary>
        /// <param name="cmdText">Execute SQL Dbqueries</param>
        /// <returns>DbDataReader</returns>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList)
        {
            MySqlDataReader dr = null;
            MySqlCommand myCmd = null;
            // Collects the parameter values, each followed by a comma, only for the failure log;
            // values 5 and abc give 5,abc,.
            StringBuilder parms = new StringBuilder();
            try
            {
                // The connection is not wrapped in using because it must outlive this method. The
                // returned reader owns it, and CommandBehavior.CloseConnection closes it when the
                // caller closes or disposes the reader, so a reader that is never closed keeps the
                // connection open.
                MySql.Data.MySqlClient.MySqlConnection mySqlConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString);
                myCmd = new MySql.Data.MySqlClient.MySqlCommand(cmdText, mySqlConn);
                myCmd.Parameters.Clear();
                myCmd.CommandType = CommandType.Text;
                // Timeout and type are fixed here, so the queryTimeOut and commandType properties
                // have no effect on this method.
                myCmd.CommandTimeout = 300;
                if (paraList != null)
                {
                    OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                    MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        myCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(myCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                            paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                        parms.Append(oleDBlist[i].Value);
                        parms.Append(",");
                    }
                }
                myCmd.Connection.Open();
                dr = myCmd.ExecuteReader(CommandBehavior.CloseConnection);
                return dr;
            }
            catch (Exception ex)
            {
                // If the open succeeded but ExecuteReader failed, no reader owns the connection
                // yet. It is therefore closed here before the error is logged and rethrown.
                if (myCmd != null && myCmd.Connection.State == ConnectionState.Open)
                {
                    myCmd.Connection.Close();
                }
                System.Type type = System.Type.GetType(MYNAMESPACE);
                // The log entry carries the SQL text and the collected parameter values on
                // separate lines, which identifies the failing statement.
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql Execute-Reader].\n" + cmdText + "\n" + parms.ToString(), ex, type);
                throw ex;
            }
        }

        /// <summary>
        /// Function to Exec the Quesy in Database and return the effected number of rows
        /// Note : This does not use stored procedures
        /// </summary>
        /// <param name="cmdText">Query</param>
        /// <param name="paraList">Query Parameters With List</param>
        /// <returns>No Of rows</returns>
        public int ExecNonQuery(string cmdText, DbParameterCollection paraList)
        {
            int intRet = 0;
            MySqlCommand myCmd = null;
            StringBuilder parms = new StringBuilder();
            try
            {
                // Unlike in ExecReader, the connection lives only inside this using block and is
                // disposed before the method returns.
                using (MySql.Data.MySqlClient.MySqlConnection mySqlConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString))
                {
                    myCmd = new MySql.Data.MySqlClient.MySqlCommand(cmdText, mySqlConn);
                    // The only standalone method that honours the commandType and queryTimeOut
                    // properties, so a caller can set them first to call a stored procedure or
                    // allow a longer timeout.
                    myCmd.CommandType = commandType;
                    myCmd.CommandTimeout = queryTimeOut;
                    myCmd.Parameters.Clear();
                    if (paraList != null)
                    {
                        OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                        MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                        for (int i = 0; i < paraList.Count; i++)
                        {
                            myCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(myCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                            paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                            parms.Append(oleDBlist[i].Value);
                            parms.Append(",");
                        }
                    }
                    myCmd.Connection.Open();
                    intRet = myCmd.ExecuteNonQuery();
                    // When the text contains alter and ExecuteNonQuery returns -1, the result
                    // becomes 1. The test is a case-insensitive substring match on the whole text
                    // and replaces only -1, so an UPDATE of a column named alterDate that affects
                    // 0 rows still returns 0.
                    if (cmdText.ToLower().Contains("alter") && intRet == -1)
                    {
                        intRet = 1;
                    }
                }
                return intRet;
            }
            catch (Exception ex)
            {
                System.Type type = System.Type.GetType(MYNAMESPACE);
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql Execute Non Query].\n" + cmdText + "\n" + parms.ToString(), ex, type);
                throw ex;
            }
            finally
            {
                // Runs after the using block has already disposed the connection, so on the normal
                // path the state is Closed and nothing further happens.
                if (myCmd.Connection.State == ConnectionState.Open)
                {
                    myCmd.Connection.Close();
                }
            }
        }



        #endregion

        #region Transaction : Spine

        //Begin Transaction
        public void BeginTrans()
        {
            // Each call creates and opens a new connection and points the shared transCmd at it.
            // It must therefore precede ExecTrans, TransReader, TransDataSet, CommitTrans,
            // RollbackTrans and CloseConnection, which all read transCmd.Connection.
            transConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString);
            if (!(transConn.State == ConnectionState.Open))
            {
                transConn.Open();
            }
            // The Text type and 300-second timeout set here persist on transCmd for every
            // ExecTrans and TransReader call of this transaction.
            transCmd.CommandType = CommandType.Text;
            transCmd.CommandTimeout = 300;
            transCmd.Connection = transConn;
            // The transaction is attached to transCmd, so every later statement on it runs inside
            // this transaction until it is committed or rolled back.
            transCmd.Transaction = transCmd.Connection.BeginTransaction();
        }

        //Commit Transaction
        public void CommitTrans(bool closeConnection)
        {
            // The commit is skipped when the connection is no longer open, for example after
            // CloseConnection. The call then returns without error and the transaction is not
            // committed.
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Transaction.Commit();
            }
            // Passing false keeps the connection open after the commit so it can be closed later
            // with CloseConnection; a new BeginTrans opens a separate connection anyway.
            if (closeConnection)
            {
                if (transCmd.Connection.State == ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        //RollBack
        public void RollbackTrans(bool closeConnection)
        {
            // Mirrors CommitTrans: the rollback happens only while the connection is open, and
            // closeConnection decides whether the connection is closed afterwards.
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Transaction.Rollback();
            }
            if (closeConnection)
            {
                if (transCmd.Connection.State == ConnectionState.Open)
                {
                    transCmd.Connection.Close();
                }
            }
        }

        //Close Connection
        public void CloseConnection()
        {
            // Closes the transaction connection without committing or rolling back. It pairs with
            // CommitTrans or RollbackTrans called with closeConnection false.
            if (transCmd.Connection.State == ConnectionState.Open)
            {
                transCmd.Connection.Close();
            }
        }

        //Function to Execute A Command In Transaction
        public int ExecTrans(string cmdText, DbParameterCollection paraList)
        {
            int intRet = 0;
            try
            {
                // Overwrites the shared command text and clears the previous statement's
                // parameters, so each call sees only its own parameters while the connection and
                // transaction from BeginTrans stay the same.
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();
                if (paraList != null)
                {
                    OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                    MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(transCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                        paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                    }
                }
                // Runs inside the open transaction, so the affected rows become permanent only
                // when CommitTrans is called.
                intRet = transCmd.ExecuteNonQuery();
                // Same rule as in ExecNonQuery: -1 returned for text containing alter is reported
                // as 1.
                if (cmdText.ToLower().Contains("alter") && intRet == -1)
                {
                    intRet = 1;
                }
                return intRet;
            }
            catch (Exception ex)
            {
                System.Type type = System.Type.GetType(MYNAMESPACE);
                // Logged without the SQL text, and the transaction is left open; the caller
                // decides whether to roll back.
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql Execute Non Query - Transaction].", ex, type);
                throw ex;
            }
        }

        //Function to Execute A Command In Transaction
        public DbDataReader TransReader(string cmdText, DbParameterCollection paraList)
        {
            MySqlDataReader dr = null;
            try
            {
                // Reuses transCmd, so the reader runs on the transaction connection. Without
                // CloseConnection behaviour, closing the reader leaves that connection open for
                // the next transactional call.
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();
                if (paraList != null)
                {
                    OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                    MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(transCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                        paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                    }
                }
                // MySql.Data allows one open reader per connection. This reader must be closed
                // before ExecTrans, TransDataSet or another TransReader runs in the same
                // transaction.
                dr = transCmd.ExecuteReader();
                return dr;
            }
            catch (Exception ex)
            {
                dr = null;
                System.Type type = System.Type.GetType(MYNAMESPACE);
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql Execute-Reader - Transaction].", ex, type);
                throw ex;
            }
        }
        // OLE DB binds the ? markers by position and takes a name twice; MySql.Data refuses a name
        // the command already holds, so a repeated one is sent under a name of its own.
        private static string OwnName(MySqlParameterCollection added, string name)
        {
            // Count is taken before the new parameter is added, so the suffix is the number of
            // parameters already present: for ?id, ?name, ?id the third becomes ?id_2.
            return added.Contains(name) ? name + "_" + added.Count : name;
        }
        private MySql.Data.MySqlClient.MySqlDbType GetMySqlDbType(OleDbType myType)
        {
            // Byte is the result for any OleDbType not listed below, such as Boolean or BSTR,
            // because the switch has no default branch.
            MySqlDbType mysqlConvert = MySqlDbType.Byte;

            switch (myType)
            {                
                case OleDbType.BigInt:
                    mysqlConvert = MySqlDbType.Int64;
                    break;
                case OleDbType.Binary:
                    mysqlConvert = MySqlDbType.Binary;
                    break;
                // Currency is sent as Double rather than Decimal, so currency values travel as
                // floating point.
                case OleDbType.Currency:
                    mysqlConvert = MySqlDbType.Double;
                    break;
                case OleDbType.Date:
                    mysqlConvert = MySqlDbType.DateTime;
                    break;
                case OleDbType.DBDate:
                    mysqlConvert = MySqlDbType.Date;
                    break;
                // DBTime and DBTimeStamp both map to Timestamp.
                case OleDbType.DBTime:
                    mysqlConvert = MySqlDbType.Timestamp;
                    break;
                case OleDbType.DBTimeStamp:
                    mysqlConvert = MySqlDbType.Timestamp;
                    break;
                case OleDbType.Char:
                    mysqlConvert = MySqlDbType.String;
                    break;
                case OleDbType.Decimal:
                    mysqlConvert = MySqlDbType.Decimal;
                    break;
                case OleDbType.Double:
                    mysqlConvert = MySqlDbType.Double; ;
                    break;
                case OleDbType.Filetime:
                    mysqlConvert = MySqlDbType.DateTime;
                    break;
                case OleDbType.Guid:
                    mysqlConvert = MySqlDbType.Guid;
                    break;
                case OleDbType.Integer:
                    mysqlConvert = MySqlDbType.Int32;
                    break;
                case OleDbType.LongVarBinary:
                    mysqlConvert = MySqlDbType.VarBinary;
                    break;
                // LongVarChar maps to MediumBlob, while the wide-character long and variable types
                // map to String.
                case OleDbType.LongVarChar:
                    mysqlConvert = MySqlDbType.MediumBlob;
                    break;
                case OleDbType.LongVarWChar:
                    mysqlConvert = MySqlDbType.String;
                    break;
                case OleDbType.Numeric:
                    mysqlConvert = MySqlDbType.Decimal;
                    break;
                case OleDbType.Single:
                    mysqlConvert = MySqlDbType.Float;
                    break;
                case OleDbType.SmallInt:
                    mysqlConvert = MySqlDbType.Int16;
                    break;
                case OleDbType.TinyInt:
                    mysqlConvert = MySqlDbType.Byte;
                    break;
                case OleDbType.UnsignedBigInt:
                    mysqlConvert = MySqlDbType.UInt64;
                    break;
                case OleDbType.UnsignedInt:
                    mysqlConvert = MySqlDbType.UInt32;
                    break;
                case OleDbType.UnsignedSmallInt:
                    mysqlConvert = MySqlDbType.UInt16;
                    break;
                case OleDbType.UnsignedTinyInt:
                    mysqlConvert = MySqlDbType.UByte;
                    break;
                case OleDbType.VarBinary:
                    mysqlConvert = MySqlDbType.VarBinary;
                    break;
                case OleDbType.VarChar:
                    mysqlConvert = MySqlDbType.VarChar;
                    break;
                // VarNumeric maps to Float, unlike Numeric and Decimal, which map to Decimal.
                case OleDbType.VarNumeric:
                    mysqlConvert = MySqlDbType.Float;
                    break;
                case OleDbType.VarWChar:
                    mysqlConvert = MySqlDbType.String;
                    break;
                case OleDbType.WChar:
                    mysqlConvert = MySqlDbType.String;
                    break;

            }
            return mysqlConvert;
        }

        /// <summary>
        /// Function to Exec the Quesy in Database and return the DataSet.
        /// Note : This does not use stored procedures
        /// </summary>
        /// <param name="cmdText">Sql Query</param>
        /// <returns>DataSet</returns>
        public DataSet TransDataSet(string cmdText, DbParameterCollection paraList)
        {
            DataSet ds = new DataSet();
            try
            {
                // Overwrites the shared command's text, type and timeout before each fill, so
                // these settings also apply to any ExecTrans call that follows.
                transCmd.CommandText = cmdText;
                transCmd.CommandType = CommandType.Text;
                transCmd.CommandTimeout = 300;
                transCmd.Parameters.Clear();
                if (paraList != null)
                {
                    OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                    MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(transCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                        paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                    }
                }

                // Create the DataAdapter & DataSet
                MySql.Data.MySqlClient.MySqlDataAdapter mySql = new MySql.Data.MySqlClient.MySqlDataAdapter(transCmd);
                // Fill the DataSet.
                mySql.Fill(ds);
                // Fill runs on the already open transaction connection and leaves it open, so the
                // transaction continues after this call.
                return ds;
            }
            catch (Exception ex)
            {
                System.Type type = System.Type.GetType(MYNAMESPACE);
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql DataAdapter].", ex, type);
                throw ex;
            }
        }


        #endregion

        // Provides Database Connection Provider Name
        public string ProviderName { get { return mProviderName; } }

        // Fill SChema 
        public DataTable FillSchema(string cmdText, DbParameterCollection paraList)
        {
            DataSet ds = new DataSet();
            // Receives column names, types and key constraints from FillSchema with
            // SchemaType.Source, but no rows.
            DataTable dTbl = new DataTable();
            try
            {
                // As in ExecDataSet, the adapter opens and closes the connection itself, and the
                // using block disposes it afterwards.
                using (MySql.Data.MySqlClient.MySqlConnection mySqlConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString))
                {
                    MySql.Data.MySqlClient.MySqlCommand mySqlCommand = new MySql.Data.MySqlClient.MySqlCommand(cmdText, mySqlConn);
                    mySqlCommand.Parameters.Clear();

                    if (paraList != null)
                    {
                        OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                        MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                        for (int i = 0; i < paraList.Count; i++)
                        {
                            mySqlCommand.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(mySqlCommand.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                            paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));
                        }
                    }
                    
                    // Create the DataAdapter & DataSet
                    MySql.Data.MySqlClient.MySqlDataAdapter mySql = new MySql.Data.MySqlClient.MySqlDataAdapter(mySqlCommand);
                    // Fill the DataSet.
                    dTbl = mySql.FillSchema(dTbl, SchemaType.Source);
                }
                return dTbl;
            }
            catch (Exception ex)
            {
                System.Type type = System.Type.GetType(MYNAMESPACE);
                SylaTec.SpineException.ExceptionLog("Query fail to execute [OleDb DataAdapter].", ex, type);
                throw ex;
            }
        }

        //Get Data Adapter
        public DbDataAdapter GetDataAdapter(DbCommand cmd)
        {
            // The DbCommand must be a MySqlCommand or the cast throws. The adapter uses it as its
            // select command with whatever connection it carries.
            MySql.Data.MySqlClient.MySqlCommand sqlcmd = (MySql.Data.MySqlClient.MySqlCommand)cmd;
            MySql.Data.MySqlClient.MySqlDataAdapter myDa = new MySql.Data.MySqlClient.MySqlDataAdapter(sqlcmd);
            return myDa;
        }

        //testDB Connection return true or false
        public bool TestDbConnection(string ConnStr, ref string ErrMsg,ref DataTable dtTables, bool getDataTables=true)
        {
            // Opens a connection from the passed string rather than mConnectionString, so any
            // server can be probed. The connection is disposed when the using block ends.
            using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(ConnStr))
            {
                try
                {
                    conn.Open();
                    // With getDataTables true, dtTables receives the server's table list;
                    // otherwise ErrMsg serves as an input request.
                    if (getDataTables)
                    {
                        dtTables = conn.GetSchema("Tables");
                    }
                    else
                    {
                        // Null becomes empty and surrounding spaces are trimmed before the request
                        // is inspected.
                        ErrMsg = Convert.ToString(ErrMsg ?? "").Trim();
                        if(ErrMsg != string.Empty)
                        {
                            if (ErrMsg.Contains("columnschema"))
                            {
                                // A request such as columnschema|orders splits into two parts and
                                // asks for the columns of table orders, with the table name as the
                                // third restriction. Any other number of pipe-separated parts
                                // leaves dtTables unchanged.
                                string[] Parms = ErrMsg.Split('|');
                                if (Parms != null)
                                {
                                    if (Parms.Length == 2)
                                    {
                                        dtTables = conn.GetSchema("columns", new[] { null, null, Parms[1] });
                                    }
                                }
                            }
                        }
                    }
                    conn.Close();
                    // Success returns true. A failure does not return false; it rethrows instead.
                    return true;
                }
                catch (Exception e)
                {
                    // ErrMsg is overwritten with the failure text, so a caller that catches the
                    // rethrown exception can still read the reason.
                    ErrMsg = "Message : " + e.Message;
                    throw e;
                }
                finally
                {

                }
            }
        }

        //GetSQLDataAdapter
        public void GetSqlDataSource(ref SqlDataSource mSqlDataSource)
        {
            // The select command is read and written back unchanged. Only the provider name and
            // this instance's connection string are set on the control.
            string selectCmd = mSqlDataSource.SelectCommand;
            mSqlDataSource.SelectCommand = selectCmd;
            mSqlDataSource.ProviderName = this.ProviderName;
            mSqlDataSource.ConnectionString = mConnectionString;
        }

        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList, CommandBehavior behavior)
        {
            MySqlDataReader dr = null;
            MySqlCommand myCmd = null;
            try
            {
                // As in the other ExecReader, the connection is left for the reader to close and
                // is not disposed here.
                MySql.Data.MySqlClient.MySqlConnection mySqlConn = new MySql.Data.MySqlClient.MySqlConnection(mConnectionString);
                myCmd = new MySql.Data.MySqlClient.MySqlCommand(cmdText, mySqlConn);
                myCmd.CommandType = CommandType.Text;
                myCmd.CommandTimeout = 300;
                myCmd.Parameters.Clear();
                if (paraList != null)
                {
                    OleDbParameterCollection oleDBlist = (OleDbParameterCollection)paraList;
                    MySql.Data.MySqlClient.MySqlParameter dummy = new MySql.Data.MySqlClient.MySqlParameter();
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        myCmd.Parameters.Add(new MySql.Data.MySqlClient.MySqlParameter(OwnName(myCmd.Parameters, paraList[i].ParameterName), GetMySqlDbType(oleDBlist[i].OleDbType), paraList[i].Size,
                                                        paraList[i].Direction, paraList[i].IsNullable, dummy.Precision, dummy.Scale, paraList[i].SourceColumn, paraList[i].SourceVersion, paraList[i].Value));

                    }
                }
                myCmd.Connection.Open();
                // CloseConnection is always ORed into the caller's behaviour, so SingleRow runs as
                // SingleRow | CloseConnection and closing the reader still closes the connection.
                dr = myCmd.ExecuteReader(behavior | CommandBehavior.CloseConnection);
                return dr;
            }
            catch (Exception ex)
            {
                // Closes the connection only when it was opened but no reader was created. The log
                // omits the SQL text and parameter values, unlike the two-argument overload.
                if (myCmd != null && myCmd.Connection.State == ConnectionState.Open)
                {
                    myCmd.Connection.Close();
                }
                System.Type type = System.Type.GetType(MYNAMESPACE);
                SylaTec.SpineException.ExceptionLog("Query fail to execute [MySql Execute-Reader].", ex, type);
                throw ex;
            }
        }
    }
}
