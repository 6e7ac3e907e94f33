/*
 * Runs SQL through System.Data.OracleClient for the IDatabase contract, following the same pattern
 * as the OLE DB class. The single-call methods open a connection from the configured or decoded
 * connection string, and the ExecReader overloads hand theirs to the returned reader. The
 * transactional methods share transCmd, so BeginTrans must come first and CommitTrans or
 * RollbackTrans must end the work. Copied parameters get precision and scale forced to zero,
 * except in FillSchema. GetSqlDataSource also rewrites positional placeholders into named ones.
 */
using SylaTec;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;

using System.Configuration;
using System.Web.UI.WebControls;
using PelriZa.Interface;

namespace PelriZa
{
    /// <summary>
    /// Each instance can drive one transaction at a time through its transCmd and transConn fields.
    /// </summary>
    public class SpineOracle : PelriZa.Interface.IDatabase
    {
        private const string MYNAMESPACE = "PelriZa.SpineOracle";
        public string db_Name { get; set; }
        /// <summary>
        /// Passed as both precision and scale whenever parameters are copied, except in FillSchema.
        /// The caller's Precision and Scale are therefore not carried over.
        /// </summary>
        const byte ORAPRECISION = 0;
        const byte ORASCALE = 0;

        /// <summary>
        /// Value is in seconds and is read only by ExecNonQuery.
        /// </summary>
        public int queryTimeOut { get; set; } = 300; // default to 5 minutes
        /// <summary>
        /// Only ExecNonQuery reads this; the transactional methods use the Text type set in
        /// BeginTrans.
        /// </summary>
        public CommandType commandType { get; set; } = CommandType.Text;   // default to Text


        /// <summary>
        /// Shared by every transactional call. Its Connection stays null until BeginTrans, so the
        /// commit, rollback, close and Trans* methods throw NullReferenceException if they are
        /// called first.
        /// </summary>
        private OracleCommand transCmd = new OracleCommand();
        private OracleConnection transConn = null;
        /// <summary>
        /// Provider invariant name that GetSqlDataSource copies into SqlDataSource controls.
        /// </summary>
        private string mProviderName = "System.Data.OracleClient";
        private string mConnectionString = "";


        public SpineOracle()
        {
            // Reads the "ConStr" configuration entry; if the entry is missing, ToString on the
            // null result throws NullReferenceException.
            mConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["ConStr"].ToString();
        }
        public SpineOracle(string Provider)
        {
            if (Provider != "")
            {
                // An empty Provider leaves the connection string empty; otherwise the value
                // returned by TorriTix.GlobalFunctions.ServerDecodeData is used.
                mConnectionString = TorriTix.GlobalFunctions.ServerDecodeData(Provider);
            }

        }

        #region IDatabase Members
        /// <summary>
        /// Fill opens and closes the connection itself. Command type and timeout are not set, so
        /// OracleCommand defaults apply. The DataSet stays usable after the using block disposes
        /// the connection.
        /// </summary>
        public DataSet ExecDataSet(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();

            try
            {
                using (OracleConnection cn = new OracleConnection(mConnectionString))
                {
                    OracleCommand cmd = new OracleCommand(cmdText, cn);
                    cmd.Parameters.Clear();


                    if (paraList != null)
                    {
                        // Requires a real OracleParameterCollection; any other collection type
                        // throws InvalidCastException.
                        OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            // A new OracleParameter is built for each entry so that the caller's
                            // objects stay in their own collection, with ORAPRECISION and ORASCALE
                            // replacing precision and scale.
                            cmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                        ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                        }

                    }
                    OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(cmd);
                    da.Fill(ds);

                }
                return ds;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle DataAdapter].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }
        /// <summary>
        /// The open connection passes to the reader through CloseConnection, so the caller must
        /// close or dispose the reader to release it.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList)
        {
            OracleDataReader dr = null;
            OracleCommand cmd = null;
            try
            {
                OracleConnection cn = new OracleConnection(mConnectionString);

                cmd = new OracleCommand(cmdText, cn);
                cmd.Parameters.Clear();


                if (paraList != null)
                {
                    OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        cmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                cmd.Connection.Open();
                dr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                return dr;
            }
            catch (Exception ben)
            {
                // Closes the connection only when Open succeeded but ExecuteReader failed, because
                // in that case no reader owns it.
                if (cmd != null && cmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle Execute-Reader].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// Unlike the OLE DB version, this returns the raw ExecuteNonQuery count, including -1 for
        /// statements that affect no rows. commandType and queryTimeOut apply only here.
        /// </summary>
        public int ExecNonQuery(string cmdText, DbParameterCollection paraList)
        {
            int result = 0;
            OracleCommand cmd = null;
            try
            {
                using (OracleConnection cn = new OracleConnection(mConnectionString))
                {
                    cmd = new OracleCommand(cmdText, cn);
                    cmd.CommandType = commandType;
                    cmd.CommandTimeout = queryTimeOut;
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            cmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, paraList[i].IsNullable,
                                  ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                        }
                    }

                    cmd.Connection.Open();
                    result = cmd.ExecuteNonQuery();
                }
                return result;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle Execute Non Query].", ben, thisType, SpineException.SpineExceptionType.Handled);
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
        /// Opens a new connection, starts a transaction on it, and attaches both to transCmd with
        /// Text type and a 300-second timeout. Later transactional calls rely on these settings.
        /// </summary>
        public void BeginTrans()
        {
            transConn = new OracleConnection(mConnectionString);

            if (transConn.State != System.Data.ConnectionState.Open)
            {
                transConn.Open();
            }

            transCmd.CommandType = System.Data.CommandType.Text;
            transCmd.CommandTimeout = 300;
            transCmd.Connection = transConn;
            transCmd.Transaction = transCmd.Connection.BeginTransaction();
        }

        /// <summary>
        /// Skips the commit when the connection is already closed. Passing false keeps the
        /// connection open, and CloseConnection can release it later.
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
        /// Rolls back only on an open connection, then closes the connection if asked.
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
        /// Closes the transaction connection without ending the transaction explicitly.
        /// </summary>
        public void CloseConnection()
        {
            if (transCmd.Connection.State == System.Data.ConnectionState.Open)
            {
                transCmd.Connection.Close();
            }
        }

        /// <summary>
        /// Reuses transCmd, clearing the previous call's parameters first, and returns the raw
        /// affected-row count without the ALTER adjustment that the OLE DB class makes.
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
                    OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                result = transCmd.ExecuteNonQuery();
                return result;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle Execute Non Query - Transaction].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// Returns a reader that does not own the connection; closing it leaves the transaction
        /// open for further commands.
        /// </summary>
        public DbDataReader TransReader(string cmdText, DbParameterCollection paraList)
        {
            OracleDataReader dr = null;
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));

                    }

                }

                dr = transCmd.ExecuteReader();
                return dr;


            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle Execute-Reader - Transaction].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        /// <summary>
        /// Fills from the open transaction connection, which stays open afterwards, using the
        /// command settings left by BeginTrans.
        /// </summary>
        public System.Data.DataSet TransDataSet(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                transCmd.CommandText = cmdText;
                transCmd.Parameters.Clear();

                if (paraList != null)
                {
                    OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        transCmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                    }

                }

                OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(transCmd);
                da.Fill(ds);

                return ds;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [MySql DataAdapter].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }

        public string ProviderName
        {
            get { return mProviderName; }
        }
        
        /// <summary>
        /// Returns only the column schema of the query, with no rows. This is the one method that
        /// copies the caller's Precision and Scale instead of zeros.
        /// </summary>
        public DataTable FillSchema(string cmdText, DbParameterCollection paraList)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (OracleConnection cn = new OracleConnection(mConnectionString))
                {
                    OracleCommand cmd = new OracleCommand(cmdText, cn);
                    cmd.Parameters.Clear();

                    if (paraList != null)
                    {
                        OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                        for (int i = 0; i < paraList.Count; i++)
                        {
                            cmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                       dbParameter[i].Precision, dbParameter[i].Scale, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                        }

                    }
                    OracleDataAdapter da = new System.Data.OracleClient.OracleDataAdapter(cmd);
                    dt = da.FillSchema(dt, System.Data.SchemaType.Source);
                }
                return dt;
            }
            catch (Exception ben)
            {
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle DataAdapter].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }

        }

        /// <summary>
        /// The argument must be an OracleCommand; the adapter uses whatever connection that command
        /// already has.
        /// </summary>
        public DbDataAdapter GetDataAdapter(System.Data.Common.DbCommand cmd)
        {
            OracleCommand cmdCommand = ((OracleCommand)cmd);

            OracleDataAdapter da = new OracleDataAdapter(cmdCommand);

            return da;
        }

        /// <summary>
        /// Tests the given connection string rather than mConnectionString. On failure it fills
        /// ErrMsg and rethrows without logging, so it never returns false.
        /// </summary>
        public bool TestDbConnection(string ConnStr, ref string ErrMsg, ref System.Data.DataTable dtTables, bool getDataTables = true)
        {
            using (OracleConnection theCon = new OracleConnection(ConnStr))
            {
                try
                {
                    theCon.Open();
                    if (getDataTables)
                    {
                        // Restricts the schema query by its fourth value, the table type, leaving
                        // owner and name open.
                        dtTables = theCon.GetSchema("Tables", new string[4] { null, null, null, "Table" });
                    }
                    theCon.Close();

                    return true;
                }
                catch (Exception ben)
                {
                    ErrMsg = "Message : " + ben.Message;
                    throw ben;
                }
            }
        }

        /// <summary>
        /// Replaces each "?" in order with the matching select parameter's name. For example, "id =
        /// ? AND code = ?" with parameters named :id and :code becomes "id = :id AND code = :code".
        /// Extra "?" marks beyond the parameter count stay unchanged, and extra parameters are
        /// skipped once no "?" remains.
        /// </summary>
        public void GetSqlDataSource(ref SqlDataSource mSqlDataSource)
        {
            string strCom = mSqlDataSource.SelectCommand;
            int thePos = 0;
            for (int i = 0; i < mSqlDataSource.SelectParameters.Count; i++)
            {
                thePos = 0;
                // Always searches from the start, which works because each replaced "?" is gone
                // before the next search.
                thePos = strCom.IndexOf("?");
                if (thePos != -1)
                {
                    strCom = strCom.Remove(thePos, 1);
                    strCom = strCom.Insert(thePos, mSqlDataSource.SelectParameters[i].Name);
                };

            }
            mSqlDataSource.SelectCommand = strCom;
            mSqlDataSource.ProviderName = ProviderName;
            mSqlDataSource.ConnectionString = mConnectionString;
        }

        #endregion


        /// <summary>
        /// Adds CloseConnection to the caller's flags, so the connection is released when the
        /// reader closes whatever other behavior was requested.
        /// </summary>
        public DbDataReader ExecReader(string cmdText, DbParameterCollection paraList, CommandBehavior behavior)
        {
            OracleDataReader dr = null;
            OracleCommand cmd = null;
            try
            {
                OracleConnection cn = new OracleConnection(mConnectionString);

                cmd = new OracleCommand(cmdText, cn);
                cmd.Parameters.Clear();

                if (paraList != null)
                {
                    OracleParameterCollection dbParameter = (OracleParameterCollection)paraList;

                    for (int i = 0; i < paraList.Count; i++)
                    {
                        cmd.Parameters.Add(new OracleParameter(dbParameter[i].ParameterName, dbParameter[i].OracleType, dbParameter[i].Size, dbParameter[i].Direction, dbParameter[i].IsNullable,
                                    ORAPRECISION, ORASCALE, dbParameter[i].SourceColumn, dbParameter[i].SourceVersion, dbParameter[i].Value));
                    }

                }

                cmd.Connection.Open();
                dr = cmd.ExecuteReader(behavior | System.Data.CommandBehavior.CloseConnection);

                return dr;
            }
            catch (Exception ben)
            {
                // cmd is null only if the OracleCommand constructor failed; otherwise an open
                // connection is closed here because no reader took ownership of it.
                if (cmd != null && cmd.Connection.State == System.Data.ConnectionState.Open)
                {
                    cmd.Connection.Close();
                }
                Type thisType = Type.GetType(MYNAMESPACE);
                SpineException.ExceptionLog("Query fail to execute [Oracle Execute-Reader].", ben, thisType, SpineException.SpineExceptionType.Handled);
                throw ben;
            }
        }
    }
}
