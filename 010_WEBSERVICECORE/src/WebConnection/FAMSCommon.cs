/*
 * Hands out the next number for a table's key column and checks whether a value already exists,
 * over OLE DB. The GetMaxID overloads first read the highest TransNo from a companion table named
 * Data_ plus the lowercased table name. When that reads as zero, they fall back to the highest
 * value of the key column in the table itself. They then insert the chosen number into the
 * companion table, so it is recorded before being returned. GetMaxRecord does only the fallback
 * read, and CheckDuplicateRecord only tests for a match. The overloads differ in who owns the
 * connection: some open and close their own from a connection string, while others run on a
 * caller's connection and transaction, or on a caller's command, and leave opening, closing and
 * committing to the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

using Microsoft.VisualBasic;

namespace WebConnection
{
/// <summary>
/// All work is done in static methods, each building its own StringBuilder and reading through its
/// own or the caller's command.
/// </summary>
public class FAMSCommon
{

    private StringBuilder sb = null;

    public FAMSCommon()
    {
    }

    /// <summary>
    /// Replaces whatever mcon referred to with a new, unopened OleDbConnection using the given
    /// connection string; callers open it themselves.
    /// </summary>
    public static void ConnectDatabase(ref OleDbConnection mcon, string mProviderString)
    {
        mcon = new OleDbConnection();
        mcon.ConnectionString = mProviderString;
    }

    /// <summary>
    /// Reserves the next number for mTableName using its own connection opened from mProvider, and
    /// closes that connection on every exit from the try.
    /// </summary>
    public static int GetMaxID(string mTableName, string mFieldName, string mProvider)
    {
        var sb = new StringBuilder();
        OleDbConnection mCon =null;
        OleDbCommand mCmd1 = null;
        OleDbDataReader rsDsp;
        int MaxId = default;

        bool flag = false;

        // The command comes from BraneBex.GetCommand and the connection is opened before the loop,
        // so a failure to open is thrown before the try and its finally are entered.
        BraneBex.GetCommand(ref mCmd1);
        ConnectDatabase(ref mCon, mProvider);
        sb = new StringBuilder();
        mCon.Open();

        // Both names are lowercased before they go into the SQL text, so the companion table is
        // always data_ followed by the lowercased name.
        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        // Every path through the try returns or rethrows, so the loop body runs once.
        while(true)
        {
            try
            {

            // MAX on an empty Data_ table yields one row holding NULL, which Convert.ToString
            // turns into an empty string and Conversion.Val into 0.
            sb.Append(" Select Max(TransNo) as MaxNo from Data_");
            sb.Append(mTableName);
            mCmd1.CommandText = sb.ToString();
            mCmd1.Connection = mCon;
            mCmd1.Parameters.Clear();
            rsDsp = mCmd1.ExecuteReader();

            if(rsDsp.HasRows)
            {
                rsDsp.Read();
                // A zero result sets flag, so the number is taken from the table itself instead.
                if(Conversion.Val(Convert.ToString(rsDsp[0]))== 0)
                {
                    flag = true;
                }
                else
                {
                    // Val returns a double and the cast drops any fraction; a stored maximum of 41
                    // gives 42.
                    MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                }
            }
            rsDsp.Close();

            // Fallback: the highest key value in the table plus one, or 1 when the table is empty
            // or its maximum reads as zero; a maximum of 17 gives 18.
            if(flag)
            {
                mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
                mCmd1.Parameters.Clear();
                rsDsp = mCmd1.ExecuteReader();

                if(rsDsp.HasRows)
                {
                    rsDsp.Read();
                    if(Conversion.Val(Convert.ToString(rsDsp[0])) == 0)
                    {
                        MaxId = 1;
                    }
                    else
                    {
                        MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                    }
                }
                rsDsp.Close();
            }

            // The builder still holds the first query, so it is emptied before the insert text is
            // built.
            sb.Remove(0, sb.Length);

            sb.Append("Insert Into data_");
            sb.Append(mTableName);
            // The single ? is filled by position from the one parameter added below.
            sb.Append(" (TransNo) Values (?) ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
            mCmd1.Parameters["@TransNo"].Value = MaxId;
            // Writing the number into the companion table makes it the new Max(TransNo), so the
            // next call starts from it: after inserting 42, the next call reads 42 and returns 43.
            mCmd1.ExecuteNonQuery();
                return MaxId;
            }

            catch(Exception)
            {
                // throw; passes the original exception up with its stack trace, and the finally
                // still runs as it leaves.
                throw;
            }
        finally
            {
            // mCmd1.Connection is the mCon opened above; it is closed only if still open.
            if(mCmd1.Connection.State == ConnectionState.Open)
            {
                mCmd1.Connection.Close();
            }
        }
        }
    }

    /// <summary>
    /// Returns the highest value of mFieldName in mTableName plus one, or 1 if there is none,
    /// without touching any companion table. Nothing is recorded, so calls keep returning the same
    /// number until a higher value is written to the table.
    /// </summary>
    public static int GetMaxRecord(string mTableName, string mFieldName, string mProvider)
    {
        var sb = new StringBuilder();
        OleDbConnection mCon = null;
        OleDbCommand mCmd1 = null;
        OleDbDataReader rsDsp;
        int MaxId = 0;
        
        bool flag = false;

        BraneBex.GetCommand(ref mCmd1);
        ConnectDatabase(ref mCon, mProvider);
        sb = new StringBuilder();
        mCon.Open();

        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        while(true)
        {
            try
            {
            // Example: values 3, 9 and 5 give 10; an empty table gives NULL, read as 0, so the
            // result is 1.
            mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
            mCmd1.Connection = mCon;
            mCmd1.Parameters.Clear();
            rsDsp = mCmd1.ExecuteReader();

            if(rsDsp.HasRows)
            {
                rsDsp.Read();
                if(Conversion.Val(Convert.ToString(rsDsp[0])) == 0)
                {
                    MaxId = 1;
                }
                else
                {
                    MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                }
            }
            rsDsp.Close();
                return MaxId;
            }

            catch(Exception)
            {
                throw;
            }
        finally
            {
            if(mCmd1.Connection.State == ConnectionState.Open)
            {
                mCmd1.Connection.Close();
            }
        }
        }
    }

    /// <summary>
    /// Returns 1 when at least one row of mTableName has mFieldName equal to mFieldValue, else 0,
    /// using its own connection from mProvider.
    /// </summary>
    public static int CheckDuplicateRecord(string mTableName, string mFieldName, string mFieldValue, string mProvider)
    {
        var sb = new StringBuilder();
        OleDbConnection mCon = null;
        OleDbCommand mCmd1 = null;
        OleDbDataReader rsDsp;
        int flag = 0;

        BraneBex.GetCommand(ref mCmd1);
        ConnectDatabase(ref mCon, mProvider);
        sb = new StringBuilder();
        mCon.Open();
        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        // Table and column names go into the text; only the value is bound, as a VarChar, through
        // the ? marker.
        sb.Append(" Select ");
        sb.Append(mFieldName);
        sb.Append(" From ");
        sb.Append(mTableName);
        sb.Append(" Where ");
        sb.Append(mFieldName);
        sb.Append(" = ");
        sb.Append("?");

        mCmd1.CommandText = sb.ToString();
        mCmd1.Connection = mCon;
        mCmd1.Parameters.Clear();
        mCmd1.Parameters.Add("@FieldValue", OleDbType.VarChar);
        // A null value is sent as an empty string, so it matches rows holding an empty string
        // rather than NULL.
        mCmd1.Parameters["@FieldValue"].Value = mFieldValue ?? "";
        rsDsp = mCmd1.ExecuteReader();

        // Only whether any row came back matters; the rows themselves are not read.
        if(rsDsp.HasRows)
        {
            flag = 1;
        }

        rsDsp.Close();
        // The connection is closed here, after the reader, on the normal return path.
        mCon.Close();

        return flag;

        }

    /// <summary>
    /// Same reservation as the first GetMaxID, except that the fallback read can be narrowed by a
    /// condition.
    /// </summary>
    public static int GetMaxID(string mTableName, string mFieldName, string mCondField, string mProvider)
    {
        var sb = new StringBuilder();
        OleDbConnection mCon =null;
        OleDbCommand mCmd1 = null;
        OleDbDataReader rsDsp;
        int MaxId = default;

        bool flag = false;

        BraneBex.GetCommand(ref mCmd1);
        ConnectDatabase(ref mCon, mProvider);
        sb = new StringBuilder();
        mCon.Open();

        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        while(true)
        {
            try
            {

            sb.Append(" Select Max(TransNo) as MaxNo from Data_");
            sb.Append(mTableName);
            mCmd1.CommandText = sb.ToString();
            mCmd1.Connection = mCon;
            mCmd1.Parameters.Clear();
            rsDsp = mCmd1.ExecuteReader();

            if(rsDsp.HasRows)
            {
                rsDsp.Read();
                if(Conversion.Val(Convert.ToString(rsDsp[0]))== 0)
                {
                    flag = true;
                }
                else
                {
                    MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                }
            }
            rsDsp.Close();

            if(flag)
            {
                // mCondField is raw SQL placed after Where, so Branch = 2 gives "... from t Where
                // Branch = 2"; an empty string reads the whole table. The TransNo read is never
                // narrowed.
                if(mCondField != "")
                {
                    mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName + " Where " + mCondField;
                }
                else
                {
                    mCmd1 .CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
                }
                mCmd1.Parameters.Clear();
                rsDsp = mCmd1.ExecuteReader();

                if(rsDsp.HasRows)
                {
                    rsDsp.Read();
                    if(Conversion.Val(Convert.ToString(rsDsp[0])) == 0)
                    {
                        MaxId = 1;
                    }
                    else
                    {
                        MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                    }
                }
                rsDsp.Close();
            }

            sb.Remove(0, sb.Length);

            sb.Append("Insert Into data_");
            sb.Append(mTableName);
            sb.Append(" (TransNo) Values (?) ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
            mCmd1.Parameters["@TransNo"].Value = MaxId;
            mCmd1.ExecuteNonQuery();
                return MaxId;
            }

            catch(Exception)
            {
                throw;
            }
        finally
            {
            if(mCmd1.Connection.State == ConnectionState.Open)
            {
                mCmd1.Connection.Close();
            }
        }
        }
    }

    /// <summary>
    /// Runs on the caller's open connection inside tra1 and never opens, closes or commits. Both
    /// reads and the insert belong to that transaction, so rolling it back also removes the
    /// recorded number.
    /// </summary>
    public static int GetMaxID(string mTableName, string mFieldName, OleDbConnection mCon, OleDbTransaction tra1)
    {
        var sb = new StringBuilder();
        
        OleDbCommand mCmd1 = null;
        OleDbDataReader rsDsp;
        int MaxId = default;

        bool flag = false;

        BraneBex.GetCommand(ref mCmd1);
        sb = new StringBuilder();
        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        while(true)
        {
            try
            {

            sb.Append(" Select Max(TransNo) as MaxNo from Data_");
            sb.Append(mTableName);
            mCmd1.CommandText = sb.ToString();
            mCmd1.Connection = mCon;
            // An OleDbCommand on a connection with a pending local transaction must be enlisted in
            // it before it can execute, which is why Transaction is set.
            mCmd1.Transaction = tra1;
            rsDsp = mCmd1.ExecuteReader();

            if(rsDsp.HasRows)
            {
                rsDsp.Read();
                if(Conversion.Val(Convert.ToString(rsDsp[0]))== 0)
                {
                    flag = true;
                }
                else
                {
                    MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                }
            }
            rsDsp.Close();

            if(flag)
            {
                mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
                mCmd1.Parameters.Clear();
                rsDsp = mCmd1.ExecuteReader();

                if(rsDsp.HasRows)
                {
                    rsDsp.Read();
                    if(Conversion.Val(Convert.ToString(rsDsp[0])) == 0)
                    {
                        MaxId = 1;
                    }
                    else
                    {
                        MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                    }
                }
                rsDsp.Close();
            }

            sb.Remove(0, sb.Length);

            sb.Append("Insert Into data_");
            sb.Append(mTableName);
            sb.Append(" (TransNo) Values (?) ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
            mCmd1.Parameters["@TransNo"].Value = MaxId;
            mCmd1.ExecuteNonQuery();
            return MaxId;
            }

            catch(Exception)
            {
                // Errors go back to the caller, who owns the transaction and decides whether to
                // roll back.
                throw;
            }
        
        }

    }

    public static int GetMaxID(string mTableName, string mFieldName, string mCondField, OleDbCommand mCmd1)
    {
        var sb = new StringBuilder();
        
        OleDbDataReader rsDsp;
        int MaxId = 0;

        bool flag = false;

        sb = new StringBuilder();

        mTableName = mTableName.ToLower();
        mFieldName = mFieldName.ToLower();

        while(true)
        {
            try
            {

            sb.Append(" Select Max(TransNo) as MaxNo from Data_");
            sb.Append(mTableName);
            mCmd1.CommandText = sb.ToString();
            // Parameters are cleared first because the caller's command may still hold its own.
            mCmd1.Parameters.Clear();
            rsDsp = mCmd1.ExecuteReader();

            if(rsDsp.HasRows)
            {
                rsDsp.Read();
                if(Conversion.Val(Convert.ToString(rsDsp[0]))== 0)
                {
                    flag = true;
                }
                else
                {
                    MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                }
            }
            rsDsp.Close();

            if(flag)
            {
                // Same rule as the connection-string overload: a non-empty mCondField narrows only
                // the fallback read.
                if(mCondField != "")
                {
                    mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName + " Where " + mCondField;
                }
                else
                {
                    mCmd1.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
                }
                mCmd1.Parameters.Clear();
                rsDsp = mCmd1.ExecuteReader();

                if(rsDsp.HasRows)
                {
                    rsDsp.Read();
                    if(Conversion.Val(Convert.ToString(rsDsp[0])) == 0)
                    {
                        MaxId = 1;
                    }
                    else
                    {
                        MaxId = (int) (Conversion.Val(Convert.ToString(rsDsp[0]))) + 1;
                    }
                }
                rsDsp.Close();
            }

            sb.Remove(0, sb.Length);

            sb.Append("Insert Into data_");
            sb.Append(mTableName);
            sb.Append(" (TransNo) Values (?) ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
            mCmd1.Parameters["@TransNo"].Value = MaxId;
            mCmd1.ExecuteNonQuery();
            return MaxId;
            }

            catch(Exception)
            {
                throw;
            }
        
        }

    }
}
}
