/*
 * Keeps the ApiConfig records that describe outside attendance databases, and works on those
 * databases directly. Methods that touch the application's own tables use the class-level objDB,
 * mCmd1 and sb. Methods that reach a user database build a local IDatabase from a connection
 * string passed through GlobalFunctions.ServerEncodeData. Those methods switch GalroNor.dbType
 * when given a nonzero type and set it back to BraneBex.GDatabaseType in finally.
 * callFillApiConfig loads a record into the instance properties, which saveApiConfig later writes
 * back. saveApiConfig relies on getColumnSchema to decide whether the user table needs an ErrMsg
 * column.
 */
using System.Data.OleDb;
using System.Text;
using System.Data;
using WebConnection;
using SpineWorkFlow;
using System;
using System.Web.UI.WebControls;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        /// <summary>
        /// Reads the type and size of one column by running a SELECT of that column with KeyInfo
        /// over a direct OleDb connection. The first schema row describes the requested column. For
        /// a 255-character text column, pSize becomes "255" and pDataType becomes the full .NET
        /// type name, such as "System.String". On any exception the ref values stay as the caller
        /// passed them, unlike getColumnSchema, which clears them.
        /// </summary>
        public void getColumnSchemaOLD(string pConnStr, string pTabel, string pColumn, ref string pDataType, ref string pSize)
        {
            try
            {
                using (OleDbConnection oCon = new System.Data.OleDb.OleDbConnection(pConnStr))
                {
                    OleDbCommand oCmd = new OleDbCommand();
                    // pColumn and pTabel go into the SQL text unchanged, so they must be names
                    // that are valid on the target database.
                    oCmd.CommandText = "SELECT " + pColumn + " FROM " + pTabel;
                    oCmd.Connection = oCon;
                    oCon.Open();
                    // KeyInfo makes the provider fill the schema table with key and base-column
                    // details as well as the DataType and ColumnSize columns read below.
                    System.Data.Common.DbDataReader oReader = oCmd.ExecuteReader(CommandBehavior.KeyInfo);

                    // Get column schema
                    DataTable oSchemaTable = oReader.GetSchemaTable();

                    if (oSchemaTable != null)
                    {
                        if (oSchemaTable.Rows.Count > 0)
                        {
                            pDataType = Convert.ToString(oSchemaTable.Rows[0]["DataType"]).Trim();
                            pSize = Convert.ToString(oSchemaTable.Rows[0]["ColumnSize"]).Trim();
                        }
                    }

                    oReader.Close();
                    oCon.Close();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Does the same lookup as getColumnSchemaOLD, but through the IDatabase factory, so it can
        /// reach whatever database type GalroNor.dbType is set to. A dbType of 0 keeps the current
        /// setting, and any other value switches it for this call. Both outputs are cleared first
        /// and again on failure. An empty pDataType or pSize therefore means the column could not
        /// be read, and saveApiConfig treats that as a missing ErrMsg column.
        /// </summary>
        public void getColumnSchema(string pConnStr, string pTabel, string pColumn, ref string pDataType, ref string pSize, int dbType)
        {
            System.Data.Common.DbDataReader rd = null;
            try
            {
                if (dbType != 0)
                {
                    GalroNor.dbType = dbType;
                }

                pDataType = string.Empty;
                pSize = string.Empty;

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(pConnStr));
                // The OleDbCommand is never given a connection here; it only carries the text and
                // an empty parameter collection into ExecReader.
                OleDbCommand oCmd = new OleDbCommand();
                oCmd.CommandText = "SELECT " + pColumn + " FROM " + pTabel;

                rd = objDB.ExecReader(oCmd.CommandText, oCmd.Parameters, CommandBehavior.KeyInfo);

                if (rd != null)
                {
                    DataTable oSchemaTable = rd.GetSchemaTable();

                    // Get column schema
                    if (oSchemaTable != null)
                    {
                        if (oSchemaTable.Rows.Count > 0)
                        {
                            pDataType = Convert.ToString(oSchemaTable.Rows[0]["DataType"]).Trim();
                            pSize = Convert.ToString(oSchemaTable.Rows[0]["ColumnSize"]).Trim();
                        }
                    }

                    rd.Close();
                }
            }
            catch (Exception)
            {
                pDataType = string.Empty;
                pSize = string.Empty;
            }
            finally
            {
                // Covers the case where GetSchemaTable or the reads throw after the reader opened.
                // The IsClosed check avoids a second Close after the normal path.
                if (rd != null)
                {
                    if (!rd.IsClosed)
                    {
                        rd.Close();
                    }
                }

                // Restores the default even after an exception. GalroNor.dbType is shared, and a
                // later call that passes 0 would otherwise keep this call's type.
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Runs a caller-built count query on a user database and returns the first column of the
        /// first row as an int. Conversion.Val reads the leading number from the value's text, so
        /// "42" gives 42, and a DBNull or empty result gives 0. On failure it returns 0 and fills
        /// ErrMsg, so callers must check ErrMsg to tell a failure from a real count of zero. ErrMsg
        /// is left untouched on success.
        /// </summary>
        public int getApiDataCount(string mUserConnStr, string mCountQuery, ref string ErrMsg, int dbType)
        {
            System.Data.Common.DbDataReader mReader = null;
            try
            {
                if (dbType != 0)
                {
                    GalroNor.dbType = dbType;
                }

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(mUserConnStr));
                // mCmd1 comes from BraneBex.GetCommand, and only its text and its emptied
                // parameter list are passed to ExecReader. The count query must therefore contain
                // no placeholders.
                BraneBex.GetCommand(ref mCmd1);
                int TotalCount = 0;

                mCmd1.CommandText = mCountQuery;
                mCmd1.Parameters.Clear();

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // Execute and retrieve from database
                if (mReader.HasRows)
                {
                    mReader.Read();
                    TotalCount = Convert.ToInt32(Conversion.Val(mReader[0] + ""));
                }

                mReader.Close();

                return TotalCount;
            }
            catch (Exception ex)
            {
                ErrMsg = "Not able to get count." + Environment.NewLine + "Error : " + ex.Message;
                return 0;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }

                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Binds the ApiConfig list to a SqlDataSource on the application database, with PendingRec
        /// always returned as 0. An mAttenMode of 0 lists every mode. Any other value adds a
        /// positional ? bound to that byte, passed in its string form. mFilter is appended after
        /// WHERE 1=1 and the optional AttenMode clause, so it must be empty or start with a
        /// connector such as AND. It must not add placeholders, because no parameters are added for
        /// it.
        /// </summary>
        public void getApiConfigList(ref SqlDataSource mSqlDatasource1, byte mAttenMode, string mFilter)
        {
            try
            {
                sb = new StringBuilder();

                mSqlDatasource1.SelectParameters.Clear();

                sb.Append(" SELECT UserTransNo, UserDbName, UserDbType, UserTabName, ");
                sb.Append(" UserConnStr, SelQueryStr, UpQueryStr, UserKeyField, 0 AS PendingRec, ");
                sb.Append(" ConnActive, LastAccessDt, AttenMode ");
                sb.Append(" FROM ApiConfig ");
                sb.Append(" WHERE 1=1 ");
                if (mAttenMode != 0)
                {
                    sb.Append(" AND AttenMode = ? ");
                    mSqlDatasource1.SelectParameters.Add("@AttenMode", DbType.Byte, Convert.ToString(mAttenMode));
                }
                sb.Append(mFilter);

                mSqlDatasource1.SelectCommand = sb.ToString();
                // The provider name comes from the class-level objDB, and the connection string
                // comes from mProvider. Any exception in this setup is dropped and never reported
                // to the caller.
                mSqlDatasource1.ProviderName = objDB.ProviderName;
                mSqlDatasource1.ConnectionString = mProvider;

                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Points a SqlDataSource at a user database and gives it the caller's query unchanged.
        /// SelectParameters are not cleared, so any parameters left from an earlier use of the same
        /// control stay attached. Exceptions are dropped, and dbType is reset in finally as in the
        /// other user-database calls.
        /// </summary>
        public void getApiErrorList(ref SqlDataSource pSqlDatasource1, string pSelectQuery, string pUserConnStr, int pdbType)
        {
            try
            {
                if (pdbType != 0)
                {
                    GalroNor.dbType = pdbType;
                }

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(pUserConnStr));

                pSqlDatasource1.SelectCommand = pSelectQuery;

                objDB.GetSqlDataSource(ref pSqlDatasource1);
            }
            catch (Exception)
            { }
            finally
            {
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Runs a caller-supplied UPDATE on a user database and puts the number of rows affected in
        /// recUpdated. OleDb binds ? placeholders by position. The query's first placeholder gets a
        /// DBNull ErrMsg value, and when both dates are given the next two get the from and to
        /// dates. If either date is null, neither is bound, so the query must then hold only the
        /// ErrMsg placeholder. Returns false on any exception.
        /// </summary>
        public bool ResetDailyAttenApiData(string pUpdateQuery, string pUserConnStr, DateTime? pFromDt, DateTime? pToDt, ref int recUpdated, int pdbType)
        {
            try
            {
                if (pdbType != 0)
                {
                    GalroNor.dbType = pdbType;
                }

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(pUserConnStr));

                recUpdated = 0;

                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = pUpdateQuery;
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@ErrMsg", OleDbType.VarChar);
                mCmd1.Parameters["@ErrMsg"].IsNullable = true;
                mCmd1.Parameters["@ErrMsg"].Value = System.DBNull.Value;

                if (pFromDt != null && pToDt != null)
                {
                    mCmd1.Parameters.Add("@frmDt", OleDbType.Date).Value = pFromDt;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDt;
                }

                // The count from ExecNonQuery becomes recUpdated. true is returned even when that
                // count is 0.
                recUpdated = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Monthly twin of ResetDailyAttenApiData with the same placeholder order, except that the
        /// range is given as two int values instead of dates. Both values must be non-null to be
        /// bound. If either is missing, only the ErrMsg placeholder gets a value.
        /// </summary>
        public bool ResetMonthlyAttenApiData(string pUpdateQuery, string pUserConnStr, int? pFromMnthYr, int? pToMnthYr, ref int recUpdated, int pdbType)
        {
            try
            {
                if (pdbType != 0)
                {
                    GalroNor.dbType = pdbType;
                }

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(pUserConnStr));

                recUpdated = 0;

                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = pUpdateQuery;
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@ErrMsg", OleDbType.VarChar);
                mCmd1.Parameters["@ErrMsg"].IsNullable = true;
                mCmd1.Parameters["@ErrMsg"].Value = System.DBNull.Value;

                if (pFromMnthYr != null && pToMnthYr != null)
                {
                    mCmd1.Parameters.Add("@frmMnthYr", OleDbType.Integer).Value = pFromMnthYr;
                    mCmd1.Parameters.Add("@toMnthYr", OleDbType.Integer).Value = pToMnthYr;
                }

                recUpdated = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Inserts or updates the current ApiConfig record from the instance properties, then
        /// prepares the user table named by UserTabName, indexing its indexField column. It returns
        /// false only when the save itself throws. Failures while adding the ErrMsg column or the
        /// index only add text to ErrMsg and still return true, so callers should show ErrMsg even
        /// on success. ErrMsg is not cleared at the start.
        /// </summary>
        public bool saveApiConfig(string indexField, ref string ErrMsg)
        {
            System.Data.Common.DbDataReader rd = null;
            try
            {
                bool isAvailable = false;
                bool isErrMsgFound = false;
                string dkey = string.Empty;
                string Key = string.Empty;
                string c_Name = string.Empty;
                string var_DataType = string.Empty;
                string Fld_Size = string.Empty;

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // A UserTransNo of 0 marks a new record. The insert takes its key from
                // DbCommon.GetMaxID and stores it back in UserTransNo, so a second call on the
                // same instance updates that row instead of inserting again.
                if (UserTransNo == 0)
                {
                    sb.Append(" INSERT INTO ApiConfig(");

                    sb.Append(" UserDbName, UserDbType, UserTabName, UserConnStr, ");
                    sb.Append(" SelQueryStr, UpQueryStr, UserKeyField, AttenMode, ConnActive, UserErrField, ");

                    sb.Append(" UserTransNo) ");

                    sb.Append(" VALUES(?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ");

                    sb.Append(" ?) ");

                    // Get the next available code to add
                    UserTransNo = DbCommon.GetMaxID("ApiConfig", "UserTransNo", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE ApiConfig SET ");
                    sb.Append(" UserDbName=?, UserDbType=?, UserTabName=?, UserConnStr=?, ");
                    sb.Append(" SelQueryStr=?, UpQueryStr=?, UserKeyField=?, AttenMode=?, ConnActive=?, UserErrField=? ");

                    sb.Append(" WHERE UserTransNo = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // The eleven parameters are added in the same order for both statements. The
                // insert lists UserTransNo as its last column, and the update uses it last in
                // WHERE, so one list serves both. Reordering these adds would shift every
                // positional value.
                mCmd1.Parameters.Add("@UserDbName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserDbType", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@UserTabName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserConnStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SelQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UpQueryStr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserKeyField", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AttenMode", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ConnActive", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@UserErrField", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer);

                mCmd1.Parameters["@UserDbName"].Value = UserDbName;
                mCmd1.Parameters["@UserDbType"].Value = UserDbType;
                mCmd1.Parameters["@UserTabName"].Value = UserTabName;
                mCmd1.Parameters["@UserConnStr"].Value = UserConnStr;
                mCmd1.Parameters["@SelQueryStr"].Value = SelQueryStr;
                mCmd1.Parameters["@UpQueryStr"].Value = UpQueryStr;
                mCmd1.Parameters["@UserKeyField"].Value = UserKeyField;
                mCmd1.Parameters["@AttenMode"].Value = AttenMode;
                mCmd1.Parameters["@ConnActive"].Value = ConnActive;
                mCmd1.Parameters["@UserErrField"].Value = UserErrField;
                mCmd1.Parameters["@UserTransNo"].Value = UserTransNo;

                // This call uses the class-level objDB. The local objDB declared further down
                // targets the user database instead.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                //Create Index on key field
                try
                {
                    // A user-defined error field is left alone. Otherwise, an ErrMsg column counts
                    // as present only when getColumnSchema returns both a type and a size for it.
                    if (!IsUserDefinedErrField)
                    {
                        getColumnSchema(UserConnStr, UserTabName, "ErrMsg", ref var_DataType, ref Fld_Size, UserDbType);
                        if (var_DataType.Trim() != string.Empty && Fld_Size.Trim() != string.Empty)
                        {
                            isErrMsgFound = true;
                        }
                    }

                    // From here on, commands go to the user database. The shared dbType is
                    // switched to UserDbType when it is nonzero and restored in the outer finally.
                    if (UserDbType != 0)
                    {
                        GalroNor.dbType = UserDbType;
                    }

                    IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(UserConnStr));
                    BraneBex.GetCommand(ref mCmd1);

                    mCmd1.Parameters.Clear();

                    // The column is added as a 255-character type in the SQL dialect chosen by
                    // UserDbType, with types 2 and 4 sharing nvarchar(255).
                    if (!isErrMsgFound && !IsUserDefinedErrField) //add ErrMsg field
                    {
                        try
                        {
                            if (UserDbType == 1)
                            {
                                mCmd1.CommandText = "ALTER TABLE " + UserTabName + " ADD ErrMsg text(255)";
                            }
                            else if (UserDbType == 2 || UserDbType == 4)
                            {
                                mCmd1.CommandText = "ALTER TABLE " + UserTabName + " ADD ErrMsg nvarchar(255)";
                            }
                            else if (UserDbType == 3)
                            {
                                mCmd1.CommandText = "ALTER TABLE " + UserTabName + " ADD ErrMsg varchar2(255)";
                            }
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex1)
                        {
                            // This assignment replaces whatever ErrMsg held, while the index
                            // messages below append to it.
                            ErrMsg = "Not able to create Error Message Field on Database " +
                                UserDbName + " Table " + UserTabName + Environment.NewLine;
                        }
                    }

                    // Generated index names join the table and the field with an underscore, so
                    // table AttLog with indexField EmpId gives AttLog_EmpId. Each database type
                    // checks for an existing index in its own way before creating one.
                    try
                    {
                        //create index
                        if (UserDbType == 1)
                        {
                            // Type 1 reads index metadata through the mCon connection's GetSchema,
                            // restricted to UserTabName, then filters the rows to indexField. Any
                            // index found on that column, under any name, makes Key non-empty. In
                            // that case no index is created, and a message asks for the index to
                            // be recreated.
                            DataTable dt = mCon.GetSchema("Indexes", new string[] { null, null, null, null, UserTabName });

                            if (dt != null)
                            {
                                dt.DefaultView.RowFilter = "Column_name='" + indexField + "'";
                                if (dt.DefaultView.Count > 0)
                                {
                                    Key = Convert.ToString(dt.DefaultView[0]["Index_Name"]).Trim();
                                }
                            }

                            if (Key == string.Empty)
                            {
                                mCmd1.CommandText = "CREATE INDEX " + UserTabName + "_" + indexField + " ON " +
                                                    UserTabName + "(" + indexField + ")";

                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            else
                            {
                                ErrMsg += "Index already exists on Database " +
                                    UserDbName + " Table " + UserTabName + ", for better performance recreate Index";
                            }
                        }
                        else if (UserDbType == 2)
                        {
                            // Type 2 looks up the index by its generated name only. A match is
                            // rebuilt; otherwise the index is created on the dbo-qualified table.
                            mCmd1.CommandText = "SELECT * FROM SYS.INDEXES WHERE NAME='" + UserTabName + "_" + indexField + "'";

                            rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (rd.HasRows == true)
                                isAvailable = true;
                            rd.Close();

                            if (!isAvailable)
                            {
                                mCmd1.CommandText = "CREATE INDEX " + UserTabName + "_" + indexField + " ON dbo." + UserTabName + "(" + indexField + ")";
                            }
                            else
                            {
                                mCmd1.CommandText = "ALTER INDEX " + UserTabName + "_" + indexField + " ON dbo." + UserTabName + " REBUILD";
                            }

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        else if (UserDbType == 3)
                        {
                            // Type 3 compares upper-cased table and column names. It rebuilds
                            // whatever index it finds on the column under that index's own name,
                            // so an index that does not follow the naming pattern is reused.
                            mCmd1.CommandText = "SELECT INDEX_NAME, TABLE_NAME, COLUMN_NAME FROM USER_IND_COLUMNS " +
                                           "WHERE TABLE_NAME = '" + UserTabName.ToUpper() + "' AND COLUMN_NAME = '" + indexField.ToUpper() + "'";

                            rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (rd.HasRows == true)
                            {
                                rd.Read();
                                dkey = Convert.ToString(rd["INDEX_NAME"]);
                            }
                            rd.Close();

                            if (dkey.Trim() == string.Empty)
                            {
                                mCmd1.CommandText = "CREATE INDEX " + UserTabName + "_" + indexField + " ON " + UserTabName + "(" + indexField + ")";
                            }
                            else
                            {
                                mCmd1.CommandText = "ALTER INDEX " + dkey + " REBUILD";
                            }

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        else if (UserDbType == 4)
                        {
                            // Type 4 matches on schema, table and column, using UserDbName as the
                            // schema name. A new index is created only when no index name comes
                            // back.
                            mCmd1.CommandText = "SELECT INDEX_NAME, TABLE_NAME, COLUMN_NAME FROM information_schema.STATISTICS " +
                                           "WHERE TABLE_SCHEMA = '" + UserDbName + "' AND TABLE_NAME = '" + UserTabName + "' AND COLUMN_NAME = '" + indexField + "'";

                            rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            if (rd.HasRows == true)
                            {
                                rd.Read();
                                c_Name = Convert.ToString(rd["INDEX_NAME"]);
                            }
                            rd.Close();

                            if (c_Name.Trim() == string.Empty)
                            {
                                mCmd1.CommandText = "CREATE INDEX " + UserTabName + "_" + indexField + " ON " +
                                                    UserTabName + "(" + indexField + ")";
                            }

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }
                    catch (Exception ex1)
                    {
                        // A failure in any type branch lands here and appends its message, so
                        // ErrMsg can hold both the column message and the index message.
                        ErrMsg = ErrMsg + "Not able to create Index on Database " + UserDbName + " Table " + UserTabName;
                    }
                }
                catch (Exception ex1)
                {
                    ErrMsg = ErrMsg + "Not able to do Alteration on Database " + UserDbName + " Table " + UserTabName;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // rd may still be open if a branch threw between ExecReader and Close.
                if (rd != null)
                {
                    if (!rd.IsClosed)
                    {
                        rd.Close();
                    }
                }

                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Loads one ApiConfig row into the instance properties by UserTransNo. If no row matches
        /// or an error occurs, the properties keep their earlier values, and nothing tells the
        /// caller which case happened. Numeric columns go through Conversion.Val on their text, so
        /// a DBNull becomes 0.
        /// </summary>
        public void callFillApiConfig(int pUserTransNo)
        {
             System.Data.Common.DbDataReader mReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT UserTransNo, UserDbName, UserDbType, UserTabName, ");
                sb.Append(" UserConnStr, SelQueryStr, UpQueryStr, UserKeyField, ");
                sb.Append(" LastAccessDt, AttenMode, ConnActive, UserErrField ");
                sb.Append(" FROM ApiConfig ");
                sb.Append(" WHERE UserTransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer).Value = pUserTransNo;

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // Execute and retrieve from database
                if (mReader.HasRows)
                {
                    mReader.Read();
                    UserTransNo = Convert.ToInt32(Conversion.Val(mReader["UserTransNo"] + ""));
                    UserDbName = Convert.ToString(mReader["UserDbName"]);
                    UserDbType = Convert.ToByte(Conversion.Val(mReader["UserDbType"] + ""));
                    UserTabName = Convert.ToString(mReader["UserTabName"]);
                    UserConnStr = Convert.ToString(mReader["UserConnStr"]);
                    SelQueryStr = Convert.ToString(mReader["SelQueryStr"]);
                    UpQueryStr = Convert.ToString(mReader["UpQueryStr"]);
                    UserKeyField = Convert.ToString(mReader["UserKeyField"]);
                    AttenMode = Convert.ToByte(Conversion.Val(mReader["AttenMode"] + ""));
                    ConnActive = Convert.ToByte(Conversion.Val(mReader["ConnActive"] + ""));
                    UserErrField = Convert.ToString(mReader["UserErrField"]).Trim();

                    // An empty UserErrField, or one equal to errmsg in any case such as "ErrMsg",
                    // means the standard column. IsUserDefinedErrField is then false, so
                    // saveApiConfig checks for ErrMsg and adds it if missing. Any other name is
                    // treated as the user's own field.
                    if (UserErrField.ToLower() == "errmsg" || UserErrField == string.Empty)
                    {
                        IsUserDefinedErrField = false;
                    }
                    else
                    {
                        IsUserDefinedErrField = true;
                    }
                }

                mReader.Close();
            }
            catch (Exception)
            { }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                        mReader.Close();
                }
            }
        }

        /// <summary>
        /// Returns the distinct values found in the named error field of a source table, sorted,
        /// skipping both SQL NULLs and the literal text NULL. A blank field name returns null
        /// before any database work, and an exception also returns null. Callers must therefore
        /// handle null as well as an empty table. The field and table names go into the SQL text
        /// unchanged.
        /// </summary>
        public DataTable GetErrorTypeForWebApiSource(string pSourceConnStr, string pSourceTable, string pUserErrField, int pSourceDBType)
        {
            try
            {
                pUserErrField = Convert.ToString(pUserErrField ?? "").Trim();
                if (pUserErrField == string.Empty)
                {
                    return null;
                }

                if (pSourceDBType != 0)
                {
                    GalroNor.dbType = pSourceDBType;
                }

                IDatabase objDB = GalroNor.CreateFactory(GlobalFunctions.ServerEncodeData(pSourceConnStr));
                BraneBex.GetCommand(ref mCmd1);
                DataTable dt = new DataTable();

                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT ");
                sb.Append(pUserErrField);
                sb.Append(" FROM ");
                sb.Append(pSourceTable);
                sb.Append(" WHERE ");
                sb.Append(pUserErrField);
                sb.Append(" IS NOT NULL AND ");
                sb.Append(pUserErrField);
                sb.Append(" <> 'NULL' ");
                sb.Append(" ORDER BY ");
                sb.Append(pUserErrField);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // The DataSet from ExecDataSet goes through GlobalFunctions.getDataTable, whose
                // result replaces the empty DataTable created above.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType;
                }
            }
        }

        /// <summary>
        /// Deletes the ApiConfig row for mTransNo on the application database. It returns true
        /// whenever the statement runs, even when no row matched, and false only on an exception.
        /// </summary>
        public bool deleteApiConfig(int mTransNo)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" DELETE FROM ApiConfig ");
                sb.Append(" WHERE UserTransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer);

                mCmd1.Parameters["@UserTransNo"].Value = mTransNo;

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
        /// Replaces the stored connection string of one ApiConfig row. The new value is trimmed and
        /// stored as given. A null or blank value returns false without touching the database. As
        /// with deleteApiConfig, true does not mean a row was found.
        /// </summary>
        public bool ReplaceApiConfigConnStr(int pUserTransNo, string pNewUserConnStr)
        {
            try
            {
                pNewUserConnStr = Convert.ToString(pNewUserConnStr ?? "").Trim();
                if (pNewUserConnStr == string.Empty)
                {
                    return false;
                }

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" UPDATE ApiConfig SET UserConnStr = ? ");
                sb.Append(" WHERE UserTransNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@UserConnStr", OleDbType.VarChar).Value = pNewUserConnStr;
                mCmd1.Parameters.Add("@UserTransNo", OleDbType.Integer).Value = pUserTransNo;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Counts employees for the attendance muster. An apprCode of 0 counts every empinfo row
        /// that matches pFilter. Any other value counts only employees whose workflow approver is
        /// apprCode for the monthly attendance approval module, excluding approval level 1. pFilter
        /// is appended after these conditions and must start with a connector such as AND.
        /// </summary>
        public int GetAttendanceMusterTotalRecords(DateTime pFromDate, DateTime pToDate, string pFilter, int apprCode, string strEmpStatus = "")
        {
            DataTable dt = new DataTable();
            sb = new StringBuilder();
            int attendTotalRecords = 0;
            System.Data.Common.DbDataReader dr = null;

            try
            {
              
                BraneBex.GetCommand(ref mCmd1);

                sb.Clear();

                mCmd1.Parameters.Clear();

                if (apprCode == 0)
                {
                    sb.Append(" select count(empinfo.emp_code) as TotCount from empinfo ");
                    sb.Append(" Where 1=1 ");
                }
                else
                {

                    sb.Append(" select count(empinfo.emp_code) as TotCount from empinfo ,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1  ");

                }

                sb.Append(pFilter);
                // These two parameters are added after pFilter is appended, but they match the two
                // ? placeholders written before it, so pFilter must not contain placeholders of
                // its own. SetEmployeeStatus runs last, so any text or parameters it adds come
                // after these in both lists.
                if (apprCode != 0)
                {
                    mCmd1.Parameters.Add("@mWorkModule_ID", OleDbType.Integer).Value = (int)WorkFlowRules.Modules.MonthlyAttendanceApproval;
                    mCmd1.Parameters.Add("@mApr_Emp_Code", OleDbType.Integer).Value = apprCode;
                }
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    attendTotalRecords = Convert.ToInt32(Conversion.Val(dr["TotCount"] + ""));
                }

                dr.Close();

                return attendTotalRecords;
            }
            catch (Exception ex1)
            {
                // The exception is kept in the ex field rather than rethrown. The count is
                // returned as it stood, which is 0 unless the failure came after the read.
                ex = ex1;
                return attendTotalRecords;
            }
            finally
            {
                // dr may still be open if the read or conversion threw before the Close above.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

    }

}
