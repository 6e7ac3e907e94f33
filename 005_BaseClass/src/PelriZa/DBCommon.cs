/*
 * Hands out the next number for a table column by reading and adding to a shared counter table,
 * DataNo_WebNew, keyed by lowercased table and field name, and checks whether a value is present
 * in a column. Each GetMaxID overload runs the same sequence: read the highest TransNo stored for
 * the pair, fall back to the highest value in the target column when that is zero or absent,
 * insert the new number as a fresh counter row, and return it. The overloads differ only in the
 * data object that runs the SQL: a new SpineOLEDB, an IDatabase built by GalroNor.CreateFactory
 * from a provider string, or the caller's own IDatabase. Names that fail IsSafeName are turned
 * away before any SQL is built, since they are concatenated into the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using System.Data.OracleClient;
using Microsoft.VisualBasic;

using PelriZa.Factory;
using PelriZa.Interface;
using SylaTec;

namespace PelriZa {
    /// <summary>
    /// Holds only static members, so no state is shared between calls; each call builds its own
    /// command, parameter collection and SQL builder.
    /// </summary>
    public class DBCommon {
        /// <summary>
        /// Accepts a name only if it starts with a letter or underscore and goes on with letters,
        /// digits, underscores or dots, so dbo.orders passes while a name with spaces, quotes or
        /// semicolons does not. Every method runs this check before putting a name into SQL text.
        /// </summary>
        private static Boolean IsSafeName(String name) {
            return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        /// <summary>
        /// Returns the next number for the lowercased table and field pair and records it in
        /// DataNo_WebNew, or returns 0 when a name fails IsSafeName or every attempt throws.
        /// Example: if the highest stored TransNo for orders/orderno is 41, the call inserts 42 and
        /// returns 42.
        /// </summary>
        public static Int32 GetMaxID(String tableName, String fieldName) {
            SpineOLEDB mSpineOLEDB                  = new SpineOLEDB();
            // The command is used only as a holder for its Parameters collection, which is cleared
            // and refilled before each statement and passed to SpineOLEDB.
            OleDbCommand mCmd1                      = new OleDbCommand();
            OleDbParameterCollection mParameters    = null;
            mParameters                             = mCmd1.Parameters;

            System.Text.StringBuilder mSbSql        = null;

            Int32 rtnValue                          = 0;
            Int32 rows                              = 0;
            Boolean isEmptySet                      = false;
            // Counts failed attempts; the catch block allows ten retries, so the body runs at most
            // eleven times before 0 is returned.
            Int32 trials                            = 0;

            // Lowercasing before both the check and the insert means Orders and orders share one
            // set of counter rows in DataNo_WebNew.
            tableName                               = tableName.ToLower();
            fieldName                               = fieldName.ToLower();

            if (!IsSafeName(tableName) || !IsSafeName(fieldName)) {
                return 0;
            }

            while (true) {
                try {
                    mSbSql      = new System.Text.StringBuilder();

                    mSbSql.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where ");
                    // OleDb binds ? placeholders by position, not by name, so parameters must be
                    // added in placeholder order; the @ names only serve to look them up when
                    // setting values.
                    mSbSql.Append(" TabName=? And FieldName=? ");

                    mParameters.Clear();
                    mParameters.Add("@TabName"   , OleDbType.VarChar);
                    mParameters.Add("@FieldName" , OleDbType.VarChar);

                    mParameters["@TabName"].Value   = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // The using block disposes the reader even when Read or Val throws, before the
                    // catch logs the error and the loop retries.
                    using (OleDbDataReader mDr = (OleDbDataReader)mSpineOLEDB.ExecReader(mSbSql.ToString(), mParameters)) {
                        if (mDr.HasRows) {
                            mDr.Read();

                            // Max over no matching rows yields DBNull; appending an empty string
                            // gives an empty string, which Conversion.Val reads as 0, so both a
                            // missing and an all-zero counter land in the fallback branch.
                            if (Conversion.Val(mDr[0] + "") == 0) {
                                isEmptySet = true;
                            }
                            else {
                                // Val returns a double that the cast truncates before one is
                                // added: a stored 41 gives 42.
                                rtnValue = (int)Conversion.Val(mDr[0] + "") + 1;
                            }
                        }

                        mDr.Close();
                    }


                    #region where case 1 records not found, or one or more records were found but all record value is 0 in DataNo_WebNew
                    // Falls back to the target column itself, so the first number issued for a
                    // pair continues from data already in the table: a column whose highest value
                    // is 17 yields 18.
                    if (isEmptySet) {
                        // The builder is reused, so it is emptied first; the parameters are
                        // cleared as well because this query has no placeholders.
                        mSbSql.Remove(0, mSbSql.Length);
                        mSbSql.Append(" Select Max(");
                        mSbSql.Append(fieldName);
                        mSbSql.Append(") as MaxNo from ");
                        mSbSql.Append(tableName);

                        mParameters.Clear();

                        using (OleDbDataReader mDr = (OleDbDataReader)mSpineOLEDB.ExecReader(mSbSql.ToString(), mParameters)) {
                            if (mDr.HasRows) {
                                mDr.Read();

                                // An empty target table gives DBNull, which reads as 0 here, so
                                // numbering starts at 1.
                                if (Conversion.Val(mDr[0] + "") == 0) {
                                    rtnValue = 1;
                                }
                                else {
                                    rtnValue = (int)Conversion.Val(mDr[0] + "") + 1;
                                }
                            }

                            mDr.Close();
                        }
                    }

                    #endregion

                    #region normal case
                    // Each call adds a new counter row instead of updating one, so later calls see
                    // this number through Max(TransNo) and continue from it.
                    mSbSql.Remove(0, mSbSql.Length);
                    mSbSql.Append("Insert Into DataNo_WebNew ");
                    mSbSql.Append(" (TransNo, TabName, FieldName) Values (?, ?, ?) ");

                    mParameters.Clear();
                    mParameters.Add("@TransNo"  , OleDbType.Integer);
                    mParameters.Add("@TabName"  , OleDbType.VarChar);
                    mParameters.Add("@FieldName", OleDbType.VarChar);

                    mParameters["@TransNo"].Value   = rtnValue;
                    mParameters["@TabName"].Value   = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // An exception from the insert is caught below, and the whole read-then-insert
                    // sequence is run again.
                    rows    = mSpineOLEDB.ExecNonQuery(mSbSql.ToString(), mParameters);

                    return rtnValue;
                    #endregion
                }
                catch (Exception ex) {
                    // Gets the type by name for the log entry, which SpineException records
                    // together with the message and exception.
                    Type mType = Type.GetType("PelriZa.DBCommon");

                    SpineException.ExceptionLog("Can not save DataNo_WebNew .", ex, mType, SpineException.SpineExceptionType.All_exceptions);

                    // Trace: failures one to ten raise trials from 0 to 10; the eleventh failure
                    // finds trials at 10 and returns 0.
                    if (trials < 10) {
                        trials++;
                    }
                    else {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up fieldValue in the given column and returns the first matching value converted
        /// to T, or default(T) when there is no match or the query throws. Example: with T as
        /// string, IsRecordExist("Users", "Code", "A1") returns the stored code when a row has Code
        /// A1 and null otherwise.
        /// </summary>
        public static T IsRecordExist<T>(string tableName, string fieldName, T fieldValue) {
            SpineOLEDB mSpineOLEDB               = new SpineOLEDB();
            StringBuilder mSbSql                 = null;
            OleDbCommand mCmd1                   = new OleDbCommand();
            OleDbParameterCollection mParameters = null;
            mParameters                          = mCmd1.Parameters;

            tableName = tableName.ToLower();
            fieldName = fieldName.ToLower();
            object rtnValue = null;

            // No query is run when either name fails the pattern check.
            if (!IsSafeName(tableName) || !IsSafeName(fieldName)) {
                return (T)Convert.ChangeType(rtnValue, typeof(T));
            }

            try {
                mSbSql      = new StringBuilder();

                // DISTINCT on the same column the WHERE tests returns at most one distinct value,
                // so reading only the first row is enough; WHERE 1=1 filters nothing, and the real
                // condition is the AND clause.
                mSbSql.Append(" Select distinct ");
                mSbSql.Append(fieldName);
                mSbSql.Append("  FROM  ");
                mSbSql.Append(tableName);
                mSbSql.Append(" WHERE 1=1 ");
                mSbSql.Append(" AND ");
                mSbSql.Append(fieldName);
                mSbSql.Append(" = ? ");


                mParameters.Clear();
                // The parameter is typed VarChar whatever T is, and its name is built from the
                // field name only for lookup, since OleDb binds the single ? by position.
                mParameters.Add("@" + fieldName, OleDbType.VarChar);

                mParameters["@" + fieldName].Value = fieldValue;

                using (OleDbDataReader mDr = (OleDbDataReader)mSpineOLEDB.ExecReader(mSbSql.ToString(), mParameters)) {
                    if (mDr != null) {
                        if (mDr.HasRows) {
                            mDr.Read();
                            // Returns as soon as the first row is read; the using block still
                            // disposes the reader on this path, so the Close below runs only when
                            // there are no rows.
                            return (T)Convert.ChangeType(mDr[0], typeof(T));
                        }

                        mDr.Close();
                    }
                }

                // rtnValue is not assigned after its declaration, so reaching here yields
                // default(T): null for reference types, 0 for numbers.
                return rtnValue == null ? default(T) : (T)Convert.ChangeType(rtnValue, typeof(T));
            }
            catch (Exception ex) {
                Type mType = Type.GetType("PelriZa.DBCommon");

                // The exception is logged and not rethrown; the caller gets default(T), the same
                // result as no match.
                SpineException.ExceptionLog("Can not fatch record.", ex, mType, SpineException.SpineExceptionType.All_exceptions);
                return rtnValue == null ? default(T) : (T)Convert.ChangeType(rtnValue, typeof(T));
            }
        }
        /// <summary>
        /// Replaces the caller's variable with a new command whose timeout is 300 seconds; because
        /// the parameter is ref, the caller's variable now points at the new command, not the one
        /// it held before.
        /// </summary>
        public static void GetCommand(ref OleDbCommand mCmd1) {
            mCmd1 = new OleDbCommand();
            mCmd1.CommandTimeout = 300;
        }

        /// <summary>
        /// Same sequence as the two-argument overload, but the reads and the insert go through the
        /// IDatabase that GalroNor.CreateFactory returns for mProvider.
        /// </summary>
        public static Int32 GetMaxID(String tableName, String fieldName, String mProvider) {
            IDatabase mSpineOLEDB                   = GalroNor.CreateFactory(mProvider);   
            OleDbCommand mCmd1                      = new OleDbCommand();
            OleDbParameterCollection mParameters    = null;
            // The OleDb parameter collection is handed to the IDatabase methods whatever provider
            // was chosen, and its ? placeholders bind by position.
            mParameters                             = mCmd1.Parameters;

            System.Text.StringBuilder mSbSql        = null;

            Int32 rtnValue                          = 0;
            Int32 rows                              = 0;
            Boolean isEmptySet                      = false;
            Int32 trials                            = 0;

            tableName                               = tableName.ToLower();
            fieldName                               = fieldName.ToLower();

            if (!IsSafeName(tableName) || !IsSafeName(fieldName)) {
                return 0;
            }
            
            while (true) {
                try {
                    mSbSql      = new System.Text.StringBuilder();

                    mSbSql.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where ");
                    mSbSql.Append(" TabName=? And FieldName=? ");

                    mParameters.Clear();
                    mParameters.Add("@TabName", OleDbType.VarChar);
                    mParameters.Add("@FieldName", OleDbType.VarChar);

                    mParameters["@TabName"].Value = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // Read through the DbDataReader base type, so the same code works with
                    // whichever reader the IDatabase returns.
                    using (System.Data.Common.DbDataReader mDr = mSpineOLEDB.ExecReader(mSbSql.ToString(), mParameters)) {
                        if (mDr.HasRows) {
                            mDr.Read();

                            if (Conversion.Val(mDr[0] + "") == 0) {
                                isEmptySet      = true;
                            }
                            else {
                                rtnValue        = (int)Conversion.Val(mDr[0] + "") + 1;
                            }
                        }

                        mDr.Close();
                    }


                    #region where case 1 records not found, or one or more records were found but all record value is 0 in DataNo_WebNew
                    // Same fallback as above: a missing or zero counter for the pair continues
                    // from the target column's own maximum, or starts at 1.
                    if (isEmptySet) {
                        mSbSql.Remove(0, mSbSql.Length);
                        mSbSql.Append(" Select Max(");
                        mSbSql.Append(fieldName);
                        mSbSql.Append(") as MaxNo from ");
                        mSbSql.Append(tableName);

                        mParameters.Clear();

                        using (System.Data.Common.DbDataReader mDr = mSpineOLEDB.ExecReader(mSbSql.ToString(), mParameters)) {
                            if (mDr.HasRows) {
                                mDr.Read();

                                if (Conversion.Val(mDr[0] + "") == 0) {
                                    rtnValue    = 1;
                                }
                                else {
                                    rtnValue    = (int)Conversion.Val(mDr[0] + "") + 1;
                                }
                            }

                            mDr.Close();
                        }
                    }

                    #endregion

                    #region normal case
                    mSbSql.Remove(0, mSbSql.Length);
                    mSbSql.Append("Insert Into DataNo_WebNew ");
                    mSbSql.Append(" (TransNo, TabName, FieldName) Values (?, ?, ?) ");

                    mParameters.Clear();
                    mParameters.Add("@TransNo",OleDbType.Integer);
                    mParameters.Add("@TabName",OleDbType.VarChar);
                    mParameters.Add("@FieldName",OleDbType.VarChar);

                    mParameters["@TransNo"].Value   = rtnValue;
                    mParameters["@TabName"].Value   = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // The insert runs through the factory-built object; an exception from it is
                    // caught below, and the whole sequence runs again.
                    rows    = mSpineOLEDB.ExecNonQuery(mSbSql.ToString(), mParameters);

                    return rtnValue;
                    #endregion
                }
                catch (Exception ex) {
                    Type mType = Type.GetType("PelriZa.DBCommon");

                    SpineException.ExceptionLog("Can not save DataNo_WebNew .", ex, mType, SpineException.SpineExceptionType.All_exceptions);

                    // Up to ten retries, eleven attempts in all, before 0 is returned.
                    if (trials < 10) {
                        trials++;
                    }
                    else {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// Runs every statement through the caller's objTrans, using TransReader and ExecTrans,
        /// instead of creating a data object, so the counter read and the insert happen on the
        /// object the caller supplies and owns.
        /// </summary>
        public static Int32 GetMaxID(String tableName, String fieldName, String mProvider, IDatabase objTrans) {
            OleDbCommand mCmd1 = new OleDbCommand();
            OleDbParameterCollection mParameters = null;
            mParameters = mCmd1.Parameters;

            System.Text.StringBuilder mSbSql    = null;

            Int32 rtnValue                      = 0;
            Int32 rows                          = 0;
            Boolean isEmptySet                  = false;
            Int32 trials                        = 0;

            tableName = tableName.ToLower();
            fieldName = fieldName.ToLower();

            if (!IsSafeName(tableName) || !IsSafeName(fieldName)) {
                return 0;
            }

            while (true) {
                try {
                    mSbSql      = new System.Text.StringBuilder();

                    mSbSql.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where ");
                    mSbSql.Append(" TabName=? And FieldName=? ");

                    mParameters.Clear();
                    mParameters.Add("@TabName"   , OleDbType.VarChar);
                    mParameters.Add("@FieldName" , OleDbType.VarChar);

                    mParameters["@TabName"].Value   = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // Each reader comes from objTrans.TransReader, and the using block disposes it
                    // before the next statement runs on the same object.
                    using (System.Data.Common.DbDataReader mDr = objTrans.TransReader(mSbSql.ToString(), mParameters)) {
                        if (mDr.HasRows) {
                            mDr.Read();

                            if (Conversion.Val(mDr[0] + "") == 0) {
                                isEmptySet = true;
                            }
                            else {
                                rtnValue = (int)Conversion.Val(mDr[0] + "") + 1;
                            }
                        }

                        mDr.Close();
                    }


                    #region where case 1 records not found, or one or more records were found but all record value is 0 in DataNo_WebNew
                    if (isEmptySet) {
                        mSbSql.Remove(0, mSbSql.Length);
                        mSbSql.Append(" Select Max(");
                        mSbSql.Append(fieldName);
                        mSbSql.Append(") as MaxNo from ");
                        mSbSql.Append(tableName);

                        mParameters.Clear();

                        using (System.Data.Common.DbDataReader mDr = objTrans.TransReader(mSbSql.ToString(), mParameters)) {
                            if (mDr.HasRows) {
                                mDr.Read();

                                if (Conversion.Val(mDr[0] + "") == 0) {
                                    rtnValue = 1;
                                }
                                else {
                                    rtnValue = (int)Conversion.Val(mDr[0] + "") + 1;
                                }
                            }

                            mDr.Close();
                        }
                    }

                    #endregion

                    #region normal case
                    mSbSql.Remove(0, mSbSql.Length);
                    mSbSql.Append("Insert Into DataNo_WebNew ");
                    mSbSql.Append(" (TransNo, TabName, FieldName) Values (?, ?, ?) ");

                    mParameters.Clear();
                    mParameters.Add("@TransNo", OleDbType.Integer);
                    mParameters.Add("@TabName", OleDbType.VarChar);
                    mParameters.Add("@FieldName", OleDbType.VarChar);

                    mParameters["@TransNo"].Value   = rtnValue;
                    mParameters["@TabName"].Value   = tableName;
                    mParameters["@FieldName"].Value = fieldName;

                    // ExecTrans performs the insert on objTrans; an exception here is logged, and
                    // the read-then-insert sequence is repeated on the same objTrans.
                    rows    = objTrans.ExecTrans(mSbSql.ToString(), mParameters);

                    return rtnValue;
                    #endregion
                }
                catch (Exception ex) {
                    Type mType = Type.GetType("PelriZa.DBCommon");

                    SpineException.ExceptionLog("Can not save DataNo_WebNew .", ex, mType, SpineException.SpineExceptionType.All_exceptions);

                    // Same retry limit as the other overloads: eleven attempts, then 0.
                    if (trials < 10) {
                        trials++;
                    }
                    else {
                        return 0;
                    }
                }
            }
        }
    }
}
