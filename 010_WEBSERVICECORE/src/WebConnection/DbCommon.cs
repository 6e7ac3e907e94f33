/*
 * Hands out the next number for a table's numeric key and runs small lookup queries through the
 * PelriZa IDatabase interface. The GetMaxID overloads read the last number issued for a
 * lower-cased table and field pair from DataNo_WebNew. When no counter row exists, they fall back
 * to the largest value already in the target table. They then record the new number back in
 * DataNo_WebNew, retrying up to mMaxCheckNo times before returning 0. AddWebAlert uses the first
 * overload to key a NotificationMast row, CheckDuplicateRecord and CheckRecordReference test
 * whether any row matches a value, and the GetColForSql methods build numbered column lists for
 * SQL text.
 */
using System;
using System.Text;
using System.Data;
using PelriZa.Factory;

namespace WebConnection
{
    /// <summary>
    /// Holds only static members; the one piece of shared state is mMaxCheckNo, which every
    /// GetMaxID overload reads.
    /// </summary>
    public class DbCommon
    {
        /// <summary>
        /// Cap on attempts per GetMaxID call: the counter is incremented before each try, and a
        /// failed try is repeated only while the counter is below this value, so 10 means at most
        /// ten attempts before the method returns 0. It is static and not readonly, so changing it
        /// affects every overload and every caller at once.
        /// </summary>
        private static int mMaxCheckNo = 10;

        /// <summary>
        /// Returns the next number for mFieldName in mTableName and records it in DataNo_WebNew,
        /// using a database object created from mProvider. Worked example: if the highest TransNo
        /// stored for ("notificationmast", "noteid") is 41, the method inserts a row with 42 and
        /// returns 42, and the next call then sees 42 and returns 43. A return of 0 means every
        /// attempt threw.
        /// </summary>
        public static int GetMaxID(string mTableName, string mFieldName, string mProvider)
        {
            StringBuilder mSb = null;
            System.Data.Common.DbDataReader mReader = null;
            System.Data.OleDb.OleDbCommand mCommand = null;
            int mMaxNo = 0;
            bool mRecordFail = false;
            int mCheckCounter = 0;
            PelriZa.Interface.IDatabase  db;

            // The database object is created once per call and reused by every retry of the loop
            // below.
            db = GalroNor.CreateFactory(mProvider);
            // mCommand only carries text and parameters here; each query is run by passing its
            // CommandText and Parameters to db, not by executing the command itself.
            BraneBex.GetCommand(ref mCommand);
            // Both names are lower-cased so that the lookup and the later insert use the same key
            // whatever the caller's casing; for example, "NoteId" and "noteid" share one counter.
            mTableName = mTableName.ToLower();
            mFieldName = mFieldName.ToLower();
            
            // The loop ends only by a return: either an attempt succeeds, or the attempt cap is
            // reached. Only exceptions lead to another attempt; an empty result does not.
            while (true)
            {
                mCheckCounter = mCheckCounter + 1;
                try
                {
                    mSb = new StringBuilder();
                    mSb.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where ");
                    // OleDb binds ? markers by position, not by name, so the two parameters below
                    // must be added in TabName, FieldName order.
                    mSb.Append(" TabName=? And FieldName=? ");
                    mCommand.CommandText = mSb.ToString();
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                    if (mReader.HasRows)
                    {
                        mReader.Read();
                        // Val parses the leading number of the text. When no counter row matches,
                        // MAX yields a database null whose text is empty, Val returns 0, and the
                        // pair is treated as having no counter yet.
                        if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                        {
                            mRecordFail = true;
                        }
                        else
                        {
                            // Val returns a double that the cast truncates to int; a stored 41
                            // becomes 42.
                            mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                        }
                    }
                    // Closed before the next query because the same db and command are reused for
                    // it.
                    mReader.Close();
                    // Fallback for a pair with no counter: seed from the largest value already
                    // stored in the target table itself.
                    if (mRecordFail == true)
                    {
                        mSb.Clear();
                        mSb.Append("Select Max(");
                        mSb.Append(mFieldName);
                        mSb.Append(") as MaxNo from ");
                        // Table and column names cannot be bound as ? parameters, so they are
                        // concatenated into the text; this query has no markers, which is why the
                        // parameter list is cleared below.
                        mSb.Append(mTableName);
                        mCommand.CommandText = mSb.ToString();
                        mCommand.Parameters.Clear();
                        mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                            {
                                // An empty target table, or one whose maximum is 0, starts
                                // numbering at 1; otherwise, for example, a maximum of 17 gives
                                // 18.
                                mMaxNo = 1;
                            }
                            else
                            {
                                mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                            }
                        }
                        mReader.Close();
                    }
                    // Each successful attempt adds a new counter row rather than updating an
                    // existing one, and the next call's MAX(TransNo) picks up this latest value.
                    // The parameters are added in the same order as the three ? markers.
                    mCommand.CommandText = "Insert Into DataNo_WebNew (TransNo, TabName, FieldName) Values (?, ?, ?)";
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TransNo", System.Data.OleDb.OleDbType.Integer);
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TransNo"].Value = mMaxNo;
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    db.ExecNonQuery(mCommand.CommandText, mCommand.Parameters);
                    // The finally block still runs after this return and closes any reader left
                    // open.
                    return mMaxNo;
                }
                catch (System.Exception)
                {
                    // mCheckCounter was incremented at the top of the loop, so with a cap of 10,
                    // failed attempts 1 to 9 are retried and the tenth failure returns 0. The
                    // exception itself is discarded.
                    if (mCheckCounter < mMaxCheckNo)
                    {
                        // continue still passes through finally, so a reader left open by the
                        // failed attempt is closed before the next one starts.
                        continue;

                    }
                    else
                    {
                        return 0;
                    }
                }
                finally
                {
                    // Covers both paths: a reader that was never opened is still null, and one
                    // already closed in the try body is not closed a second time.
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                            mReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Same numbering as the three-argument overload, but passing true for withoutDataNo_WebNew
        /// bypasses DataNo_WebNew entirely: the result is the target table's own maximum plus one,
        /// and no counter row is written. Example: with true and a largest existing value of 17,
        /// every call returns 18 until a row holding 18 is stored in that table.
        /// </summary>
        public static int GetMaxID(string mTableName, string mFieldName, bool withoutDataNo_WebNew, string mProvider)
        {
            StringBuilder mSb;
            System.Data.Common.DbDataReader mReader = null;
            System.Data.OleDb.OleDbCommand mCommand = null;
            int mMaxNo = 0;
            bool mRecordFail = false;
            int mCheckCounter = 0;
            PelriZa.Interface.IDatabase db;

            db = GalroNor.CreateFactory(mProvider);
            BraneBex.GetCommand(ref mCommand);
            mTableName = mTableName.ToLower();
            mFieldName = mFieldName.ToLower();
            
            while (true)
            {
                mCheckCounter = mCheckCounter + 1;
                try
                {
                    mSb = new StringBuilder();
                    // The counter lookup runs only when the counter table is in use.
                    if (withoutDataNo_WebNew == false)
                    {
                        mSb.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where ");
                        mSb.Append(" TabName=? And FieldName=? ");
                        mCommand.CommandText = mSb.ToString();
                        mCommand.Parameters.Clear();
                        mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                        mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                        mCommand.Parameters["@TabName"].Value = mTableName;
                        mCommand.Parameters["@FieldName"].Value = mFieldName;
                        mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                            {
                                mRecordFail = true;
                            }
                            else
                            {
                                mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                            }
                        }
                        mReader.Close();
                    }

                    // Reached either because the counter lookup found no entry, or because the
                    // counter table is bypassed altogether.
                    if (mRecordFail == true || withoutDataNo_WebNew == true)
                    {
                        mSb.Clear();
                        mSb.Append("Select Max(");
                        mSb.Append(mFieldName);
                        mSb.Append(") as MaxNo from ");
                        mSb.Append(mTableName);
                        mCommand.CommandText = mSb.ToString();
                        mCommand.Parameters.Clear();
                        mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                            {
                                mMaxNo = 1;
                            }
                            else
                            {
                                mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                            }
                        }
                        mReader.Close();
                    }

                    // The counter row is written only when DataNo_WebNew is in use; in the bypass
                    // mode, repeated calls therefore return the same value.
                    if (withoutDataNo_WebNew == false)
                    {
                        mCommand.CommandText = "Insert Into DataNo_WebNew (TransNo, TabName, FieldName) Values (?, ?, ?)";
                        mCommand.Parameters.Clear();
                        mCommand.Parameters.Add("@TransNo", System.Data.OleDb.OleDbType.Integer);
                        mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                        mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                        mCommand.Parameters["@TransNo"].Value = mMaxNo;
                        mCommand.Parameters["@TabName"].Value = mTableName;
                        mCommand.Parameters["@FieldName"].Value = mFieldName;

                        db.ExecNonQuery(mCommand.CommandText, mCommand.Parameters);
                    }

                    return mMaxNo;
                }
                catch (System.Exception )
                {
                    // Same retry rule as the other overloads: up to mMaxCheckNo attempts, then 0.
                    if (mCheckCounter < mMaxCheckNo)
                    {
                        continue;

                    }
                    else
                    {
                        return 0;
                    }
                }
                finally
                {
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                            mReader.Close();
                    }
                }
            }
        }

        // this function creates Com Db instance internally
        public static int GetMaxID(string mTableName, string mFieldName, string mCondField, string mProvider)
        {
            // Follows the first overload step for step, except that mCondField is appended after "
            // Where " in the fallback query on the target table. It does not enter the
            // DataNo_WebNew key, so once a counter row exists, the condition no longer affects the
            // result.
            StringBuilder mSb;
            System.Data.Common.DbDataReader mReader = null;
            System.Data.OleDb.OleDbCommand mCommand = null;
            int mMaxNo = 0;
            bool mRecordFail = false;
            int mCheckCounter = 0;
            PelriZa.Interface.IDatabase db;

            db = GalroNor.CreateFactory(mProvider);
            BraneBex.GetCommand(ref mCommand);
            mTableName = mTableName.ToLower();
            mFieldName = mFieldName.ToLower();
            
            while (true)
            {
                mCheckCounter = mCheckCounter + 1;
                try
                {
                    mSb = new StringBuilder();
                    // The next fragment begins with a space, which separates "where" from
                    // "TabName".
                    mSb.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where");
                    mSb.Append(" TabName=? And FieldName=? ");
                    mCommand.CommandText = mSb.ToString();
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                    if (mReader.HasRows)
                    {
                        mReader.Read();
                        if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                        {
                            mRecordFail = true;
                        }
                        else
                        {
                            mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                        }
                    }
                    mReader.Close();

                    if (mRecordFail == true)
                    {
                        // mCondField is raw condition text used only in the fallback. For example,
                        // a condition "compid = 3" whose matching rows have a maximum of 8 gives
                        // 9; an empty string reads the whole table.
                        if (mCondField != "")
                        {
                            mSb.Clear();
                            mSb.Append("Select Max(");
                            mSb.Append(mFieldName);
                            mSb.Append(") as MaxNo from ");
                            mSb.Append(mTableName);
                            mSb.Append(" Where ");
                            mSb.Append(mCondField);

                            mCommand.CommandText = mSb.ToString();
                        }
                        else
                        {
                            mSb.Clear();
                            mSb.Append("Select Max(");
                            mSb.Append(mFieldName);
                            mSb.Append(") as MaxNo from ");
                            mSb.Append(mTableName);

                            mCommand.CommandText = mSb.ToString();
                        }
                        mCommand.Parameters.Clear();
                        mReader = db.ExecReader(mCommand.CommandText, mCommand.Parameters);
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                            {
                                mMaxNo = 1;
                            }
                            else
                            {
                                mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                            }
                        }
                            mReader.Close();
                    }

                    // The counter row is keyed only by table and field, so calls with different
                    // conditions for the same pair share one sequence.
                    mCommand.CommandText = "Insert Into DataNo_WebNew (TransNo, TabName, FieldName) Values (?, ?, ?)";
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TransNo", System.Data.OleDb.OleDbType.Integer);
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TransNo"].Value = mMaxNo;
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    db.ExecNonQuery(mCommand.CommandText, mCommand.Parameters);
                    return mMaxNo;
                }
                catch (System.Exception)
                {
                    if (mCheckCounter < mMaxCheckNo)
                    {
                        continue;
                    }
                    else
                    {
                        return 0;
                    }
                }
                finally
                {
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                            mReader.Close();
                    }
                }
            }
        }
        // this function uses available dbconnection
        public static int GetMaxID(string mTableName, string mFieldName, PelriZa.Interface.IDatabase  objDB)
        {
            // Follows the first overload step for step, but every query goes through the caller's
            // objDB via TransReader and ExecTrans instead of ExecReader and ExecNonQuery. No
            // database object is created here, and nothing here ends, commits or closes anything
            // on objDB.
            StringBuilder mSb;
            System.Data.Common.DbDataReader mReader = null;
            System.Data.OleDb.OleDbCommand mCommand = null;
            int mMaxNo = 0;
            bool mRecordFail = false;
            int mCheckCounter = 0;

            BraneBex.GetCommand(ref mCommand);
            mTableName = mTableName.ToLower();
            mFieldName = mFieldName.ToLower();
            
            while (true)
            {
                mCheckCounter = mCheckCounter + 1;
                try
                {
                    mSb = new StringBuilder();
                    mSb.Append(" Select Max(TransNo) as MaxNo from DataNo_WebNew where");
                    mSb.Append(" TabName=? And FieldName=? ");
                    mCommand.CommandText = mSb.ToString();
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    // The reader returned by TransReader is still closed by this method, both here
                    // and in finally.
                    mReader = objDB.TransReader(mCommand.CommandText, mCommand.Parameters);
                    if (mReader.HasRows)
                    {
                        mReader.Read();
                        if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                        {
                            mRecordFail = true;
                        }
                        else
                        {
                            mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                        }
                    }
                    mReader.Close();

                    if (mRecordFail == true)
                    {
                        mSb.Clear();
                        mSb.Append("Select Max(");
                        mSb.Append(mFieldName);
                        mSb.Append(") as MaxNo from ");
                        mSb.Append(mTableName);
                        mCommand.CommandText = mSb.ToString();

                        mCommand.Parameters.Clear();
                        mReader = objDB.TransReader(mCommand.CommandText, mCommand.Parameters);
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            if (Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) == 0)
                            {
                                mMaxNo = 1;
                            }
                            else
                            {
                                mMaxNo = (int)Microsoft.VisualBasic.Conversion.Val(mReader[0].ToString()) + 1;
                            }
                        }
                        mReader.Close();
                    }

                    mCommand.CommandText = "Insert Into DataNo_WebNew (TransNo, TabName, FieldName) Values (?, ?, ?)";
                    mCommand.Parameters.Clear();
                    mCommand.Parameters.Add("@TransNo", System.Data.OleDb.OleDbType.Integer);
                    mCommand.Parameters.Add("@TabName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters.Add("@FieldName", System.Data.OleDb.OleDbType.VarChar);
                    mCommand.Parameters["@TransNo"].Value = mMaxNo;
                    mCommand.Parameters["@TabName"].Value = mTableName;
                    mCommand.Parameters["@FieldName"].Value = mFieldName;
                    // The counter row is written through the same objDB that served the reads.
                    objDB.ExecTrans(mCommand.CommandText, mCommand.Parameters);
                    return mMaxNo;
                }
                catch (System.Exception )
                {
                    // Retries reuse the same objDB and command.
                    if (mCheckCounter < mMaxCheckNo)
                    {
                        continue;

                    }
                    else
                    {
                        return 0;
                    }
                }
                finally
                {
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                            mReader.Close();
                    }
                }
            }
        }
       

        /// <summary>
        /// Inserts one NotificationMast row for an employee and returns true, or returns false if
        /// any step throws. The row key comes from GetMaxID, the provider key from the session, and
        /// most flag columns get fixed values.
        /// </summary>
        public static bool AddWebAlert(int mEmpCode, string approverIds, string mOnAction, string mNote, string mIpAdd, int mUserId)
        {
            System.Data.OleDb.OleDbCommand mCommand = null;
            System.Data.OleDb.OleDbDataAdapter mAdp = null;
            int count = 0;
            int mScheduleComposeMessageID = 0;
            try
            {
                // The Page instance is used only to reach the session through its Session
                // property. Session["Provider"] must be set; calling ToString on a missing entry
                // throws, and the method returns false.
                System.Web.UI.Page pg = new System.Web.UI.Page();
                PelriZa.Interface.IDatabase  db = GalroNor.CreateFactory(pg.Session["Provider"].ToString());
                BraneBex.GetCommand(ref mCommand);
                StringBuilder sb=new StringBuilder();
                DataSet ds=new DataSet();
                sb.Remove(0, sb.Length);
                sb.Append(" Insert into NotificationMast ");
                sb.Append(" (NoteId,Apr_Emp_code,OnAction,AlertNote,IsViewed,AddedDate, ");
                sb.Append(" smsflag,EntryFrom,Ipadd,UserId, emp_code, emailflag) values ");
                // Twelve ? markers bound by position, so the parameters below must be added in
                // exactly the column order listed above.
                sb.Append(" (?, ?, ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?, ?, ?, ?)  ");

                mCommand.Parameters.Clear();
                mCommand.Parameters.Add("@NoteId", System.Data.OleDb.OleDbType.Integer);
                mCommand.Parameters.Add("@Apr_Emp_code", System.Data.OleDb.OleDbType.Integer);
                mCommand.Parameters.Add("@OnAction", System.Data.OleDb.OleDbType.VarChar);
                mCommand.Parameters.Add("@AlertNote", System.Data.OleDb.OleDbType.VarChar);
                mCommand.Parameters.Add("@IsViewed", System.Data.OleDb.OleDbType.TinyInt);
                mCommand.Parameters.Add("@AddedDate", System.Data.OleDb.OleDbType.DBTimeStamp);
                mCommand.Parameters.Add("@smsflag", System.Data.OleDb.OleDbType.TinyInt);
                mCommand.Parameters.Add("@EntryFrom", System.Data.OleDb.OleDbType.VarChar);
                mCommand.Parameters.Add("@Ipadd", System.Data.OleDb.OleDbType.VarChar);
                mCommand.Parameters.Add("@UserId", System.Data.OleDb.OleDbType.Integer);
                mCommand.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                mCommand.Parameters.Add("@emailflag", System.Data.OleDb.OleDbType.TinyInt);

                mCommand.CommandText = sb.ToString();
                // The key is fetched from GetMaxID before the insert, and that call also records
                // it in DataNo_WebNew under "notificationmast" and "noteid".
                mCommand.Parameters["@NoteId"].Value = GetMaxID("NotificationMast", "NoteId", Convert.ToString(pg.Session["Provider"]));
                // approverIds must hold a single integer; text such as "12,15" makes
                // Convert.ToInt32 throw, and the method returns false.
                mCommand.Parameters["@Apr_Emp_code"].Value = Convert.ToInt32(approverIds);
                mCommand.Parameters["@OnAction"].Value = mOnAction;
                // Notes longer than 255 characters are cut to their first 255; a 300-character
                // note keeps characters 0 to 254.
                mCommand.Parameters["@AlertNote"].Value = mNote.Length > 255 ? mNote.Substring(0, 255) : mNote;
                mCommand.Parameters["@IsViewed"].Value = 0;
                // Rebuilding the value from its parts drops the fraction of the current second.
                mCommand.Parameters["@AddedDate"].Value = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                mCommand.Parameters["@smsflag"].Value = 0;
                // Fixed values: the row is stored as not viewed, with the SMS and email flags at
                // 0, entry source "W", address text "N.A" and user 0.
                mCommand.Parameters["@EntryFrom"].Value = "W";
                mCommand.Parameters["@Ipadd"].Value = "N.A";
                mCommand.Parameters["@UserId"].Value = 0;
                mCommand.Parameters["@emp_code"].Value = mEmpCode;
                mCommand.Parameters["@emailflag"].Value = 0;
                db.ExecNonQuery(mCommand.CommandText, mCommand.Parameters);
                return true;
            }
            catch (System.Exception)
            {
                // The exception is discarded, so false is the only failure signal.
                return false;
            }
        }

        /// <summary>
        /// Builds a delimited list of numbered columns from mType1 to mTypeN, where N is
        /// BraneBex.GSpinePayColNo, optionally wrapped in sum(), prefixed with a table name and
        /// aliased. Example: mType "Pay", N 3, mSumText true, mTableName "t", no alias and the
        /// default separator give "sum(t.Pay1),sum(t.Pay2),sum(t.Pay3)".
        /// </summary>
        public static string GetColForSql(string mType/*Pay/Allow/Deduct/Grade/Data*/, string mSeparatorText, bool mSumText, string mTableName, string mAliasName, bool mLeftSideAlias, int StartColNo/* either 0 OR 1*/)
        {
            StringBuilder mSb = new StringBuilder();
            // An empty separator defaults to a comma.
            if (mSeparatorText == "")
                mSeparatorText = ",";
            if (StartColNo > 1)
                StartColNo = 1;
            for (int mC = 1; mC < BraneBex.GSpinePayColNo + 1; mC++)
            {
                if (mSumText == true)
                {
                    mSb.Append("sum(");
                    if (mTableName != "")
                        mSb.Append(mTableName + ".");
                    mSb.Append(mType + mC + ")");
                }
                else
                {
                    if (mTableName != "")
                        mSb.Append(mTableName + ".");
                    mSb.Append(mType + mC);
                }
                // The alias joins the column name on the left or on the right: alias "X" gives
                // "Pay1 as XPay1 " or "Pay1 as Pay1X ", with a trailing space before the
                // separator.
                if (mAliasName != "")
                {
                    if (mLeftSideAlias == true)
                        mSb.Append(" as " + mAliasName + mType + mC + " ");
                    else
                        mSb.Append(" as " + mType + mC + mAliasName + " ");
                }

                // The separator is appended after every column, including the last one.
                mSb.Append(mSeparatorText);
            }
            // Only a trailing comma is trimmed; any other separator, such as " + ", stays at the
            // end of the result.
            if (mSb.ToString().Substring(mSb.Length - 1, 1) == ",")
            {
                mSb.Remove(mSb.Length - 1, 1);
            }
            return mSb.ToString();
        }// end function GetColForSql
        /// <summary>
        /// Repeats mType N times, optionally prefixed with the table name and without column
        /// numbers, where N is BraneBex.GSpinePayColNo. For example, mType "0", no table and N 3
        /// give "0,0,0", so the list has as many entries as GetColForSql produces for the same N.
        /// </summary>
        public static string GetColForSql_ZERO(string mType/*Pay/Allow/Deduct/Grade/Data*/, string mSeparatorText, string mTableName, int StartColNo/* either 0 OR 1*/)
        {
            StringBuilder mSb = new StringBuilder();
            if (mSeparatorText == "")
                mSeparatorText = ",";
            if (StartColNo > 1)
                StartColNo = 1;
            for (int mC = 1; mC < BraneBex.GSpinePayColNo + 1; mC++)
            {
                if (mTableName != "")
                    mSb.Append(mTableName + ".");
                mSb.Append(mType);
                mSb.Append(mSeparatorText);
            }// for mC
            // Same trimming rule: only a trailing comma is removed.
            if (mSb.ToString().Substring(mSb.Length - 1, 1) == ",")
            {
                mSb.Remove(mSb.Length - 1, 1);
            }
            return mSb.ToString();
        }// end function GetColForSql_ZERO

        /*
         * This function checks duplicate record in the same table
         * return value 1 - duplicate record found, 0 no record found
         */
        public static int CheckDuplicateRecord(string mTableName, string mFieldName, string mFieldValue, PelriZa.Interface.IDatabase  pObjDB)
        {
            // Returns 1 when at least one row of mTableName has mFieldName equal to mFieldValue,
            // and 0 otherwise; the value is always bound as VarChar. Any exception, such as an
            // unknown table or column, also returns 0, so 0 alone does not show that no row
            // exists.
            StringBuilder mSb;
            System.Data.OleDb.OleDbCommand mCommand = null;
            System.Data.Common.DbDataReader mReader = null;
            int mResult = 0;
            try
            {
                BraneBex.GetCommand(ref mCommand);
                mSb = new StringBuilder();
                mTableName = mTableName.ToLower();
                mFieldName = mFieldName.ToLower();
                mSb.Append(" SELECT ");
                mSb.Append(mFieldName);
                mSb.Append(" FROM ");
                mSb.Append(mTableName);
                mSb.Append(" WHERE ");
                mSb.Append(mFieldName);
                mSb.Append(" = ? ");
                mCommand.CommandText = mSb.ToString();
                mCommand.Parameters.Clear();
                // A null mFieldValue is compared as an empty string. The parameter name is only a
                // label, because the ? marker is bound by position.
                mCommand.Parameters.Add("@" + mFieldName, System.Data.OleDb.OleDbType.VarChar).Value = mFieldValue ?? string.Empty;

                mReader = pObjDB.ExecReader(mCommand.CommandText, mCommand.Parameters);
                // Only the presence of rows is tested; no row is read.
                if (mReader.HasRows)
                {
                    mResult = 1;
                }
                mReader.Close();
                return mResult;
            }
            catch (System.Exception )
            {
                return mResult;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                        mReader.Close();
                }
            }
        }
        /*
         * This function checks duplicate record in the same table
         * return value true - duplicate record found, false no record found
         * pErrMsg - contains error message
         */
        public static bool CheckDuplicateRecord(string pTableName, string pFieldName, string pFieldValue, PelriZa.Interface.IDatabase  pObjDB, ref string pErrMsg, string pIDFieldName = "", int pID = 0)
        {
            // Returns true if any row has pFieldName equal to pFieldValue, optionally leaving out
            // the row whose pIDFieldName equals pID. On an exception it returns false and sets
            // pErrMsg, so callers must check pErrMsg to tell a failure from "no duplicate".
            System.Data.Common.DbDataReader mReader = null;
            try
            {
                System.Data.OleDb.OleDbCommand mCommand = null;
                System.Text.StringBuilder mSb = null;
                bool mResult = false;
                // Cleared first so that a message left from an earlier call does not survive a
                // successful check.
                pErrMsg = string.Empty;
                BraneBex.GetCommand(ref mCommand);
                mSb = new StringBuilder();
                pTableName = pTableName.ToLower();
                pFieldName = pFieldName.ToLower();
                mCommand.Parameters.Clear();
                mSb.Append(" SELECT ");
                mSb.Append(pFieldName);
                mSb.Append(" FROM ");
                mSb.Append(pTableName);
                mSb.Append(" WHERE ");
                mSb.Append(pFieldName);
                mSb.Append(" = ? ");
                // Added before the optional ID parameter because the ? markers are bound in the
                // order they appear in the text.
                mCommand.Parameters.Add("@" + pFieldName, System.Data.OleDb.OleDbType.VarChar).Value = pFieldValue;
                // The exclusion applies only when pID is nonzero and the ID column name is not
                // blank; that name is appended as given, without lower-casing. Example: editing
                // row 5 with code "A1", pIDFieldName "id" and pID 5 builds "WHERE code = ? AND id
                // <> ?". Row 5 then does not count as its own duplicate, and only another row
                // holding "A1" makes the result true.
                if (pID != 0 && pIDFieldName.Trim() != string.Empty)
                {
                    mSb.Append(" AND ");
                    mSb.Append(pIDFieldName);
                    mSb.Append(" <> ? ");
                    mCommand.Parameters.Add("@" + pIDFieldName, System.Data.OleDb.OleDbType.Integer).Value = pID;
                }
                mCommand.CommandText = mSb.ToString();
                mReader = pObjDB.ExecReader(mCommand.CommandText, mCommand.Parameters);
                // A null reader is treated as "no match".
                if (mReader != null)
                {
                    if (mReader.HasRows == true)
                    {
                        mResult = true;
                    }
                    mReader.Close();
                }
                return mResult;
            }
            catch (System.Exception )
            {                
                pErrMsg = "Failed to check duplicate record";
                return false;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                        mReader.Close();
                }
            }
        }
        /*
         * This function checks record reference in the same table
         * return value true - reference record found, false no record found
         * pErrMsg - contains error message
         */
        public static bool CheckRecordReference(string pTableName, string pFieldName, string pFieldValue, PelriZa.Interface.IDatabase  pObjDB, ref string pErrMsg)
        {
            // Returns true when any row of pTableName has pFieldName equal to the text
            // pFieldValue, bound as VarChar. On an exception it returns false and sets pErrMsg;
            // the message is cleared first, so it is empty after a successful check.
            System.Data.Common.DbDataReader mReader = null;
            try
            {
                System.Data.OleDb.OleDbCommand mCommand = null;
                System.Text.StringBuilder mSb = null;
                bool mResult = false;
                pErrMsg = string.Empty;
                BraneBex.GetCommand(ref mCommand);
                mSb = new StringBuilder();
                pTableName = pTableName.ToLower();
                pFieldName = pFieldName.ToLower();
                mSb.Append(" SELECT ");
                mSb.Append(pFieldName);
                mSb.Append(" FROM ");
                mSb.Append(pTableName);
                mSb.Append(" WHERE ");
                mSb.Append(pFieldName);
                mSb.Append(" = ? ");
                mCommand.CommandText = mSb.ToString();
                mCommand.Parameters.Clear();
                mCommand.Parameters.Add("@" + pFieldName, System.Data.OleDb.OleDbType.VarChar).Value = pFieldValue;
                mReader = pObjDB.ExecReader(mCommand.CommandText, mCommand.Parameters);
                if (mReader != null)
                {
                    if (mReader.HasRows == true)
                    {
                        mResult = true;
                    }
                    mReader.Close();
                }
                return mResult;
            }
            catch (System.Exception )
            {                
                pErrMsg = "Failed to check record reference";
                return false;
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
            }
        }
        /*
         * This function checks record reference in the same table
         * return value true - reference record found, false no record found
         * pErrMsg - contains error message
         */
        public static bool CheckRecordReference(string pTableName, string pFieldName, int pFieldValue, PelriZa.Interface.IDatabase  pObjDB, ref string pErrMsg)
        {
            // Integer counterpart of the text overload: the value is bound as OleDbType.Integer.
            // The result and pErrMsg behave the same way.
            System.Data.Common.DbDataReader mReader = null;
            try
            {
                System.Data.OleDb.OleDbCommand mCommand = null;
                System.Text.StringBuilder mSb = null;
                bool mResult = false;
                pErrMsg = string.Empty;
                BraneBex.GetCommand(ref mCommand);
                mSb = new StringBuilder();
                pTableName = pTableName.ToLower();
                pFieldName = pFieldName.ToLower();
                mSb.Append(" SELECT ");
                mSb.Append(pFieldName);
                mSb.Append(" FROM ");
                mSb.Append(pTableName);
                mSb.Append(" WHERE ");
                mSb.Append(pFieldName);
                mSb.Append(" = ? ");
                mCommand.CommandText = mSb.ToString();
                mCommand.Parameters.Clear();
                mCommand.Parameters.Add("@" + pFieldName, System.Data.OleDb.OleDbType.Integer).Value = pFieldValue;
                mReader = pObjDB.ExecReader(mCommand.CommandText, mCommand.Parameters);
                if (mReader != null)
                {
                    if (mReader.HasRows == true)
                    {
                        mResult = true;
                    }
                    mReader.Close();
                }
                return mResult;
            }
            catch (System.Exception )
            {                
                pErrMsg = "Failed to check record reference";
                return false;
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
            }
        }
        /// <summary>
        /// Produces the same output as GetColForSql, but with a fixed count of 200 columns instead
        /// of BraneBex.GSpinePayColNo; for example, mType "Pay" gives Pay1 through Pay200.
        /// </summary>
        public static string GetColForSql_NXV200(string mType/*Pay/Allow/Deduct/Grade/Data*/, string mSeparatorText, bool mSumText, string mTableName, string mAliasName, bool mLeftSideAlias, int StartColNo/* either 0 OR 1*/)
        {
            int mColCount = 200;
            StringBuilder mSb = new StringBuilder();
            if (mSeparatorText == "")
                mSeparatorText = ",";
            if (StartColNo > 1)
                StartColNo = 1;
            for (int mC = 1; mC < mColCount + 1; mC++)
            {
                if (mSumText == true)
                {
                    mSb.Append("sum(");
                    if (mTableName != "")
                        mSb.Append(mTableName + ".");
                    mSb.Append(mType + mC + ")");
                }
                else
                {
                    if (mTableName != "")
                        mSb.Append(mTableName + ".");
                    mSb.Append(mType + mC);
                }
                if (mAliasName != "")
                {
                    if (mLeftSideAlias == true)
                        mSb.Append(" as " + mAliasName + mType + mC + " ");
                    else
                        mSb.Append(" as " + mType + mC + mAliasName + " ");
                }

                mSb.Append(mSeparatorText);
            }
            // As in GetColForSql, only a trailing comma is removed.
            if (mSb.ToString().Substring(mSb.Length - 1, 1) == ",")
            {
                mSb.Remove(mSb.Length - 1, 1);
            }
            return mSb.ToString();
        }// end function GetColForSql_NXV200

    }
}
