/*
 * Holds process-wide database settings and helpers that adapt OleDb parameter types, string casing
 * and connection-string parsing to the database type stored in GDatabaseType. The connection tests
 * temporarily set the shared static dbType field on PelriZa.Factory.GalroNor and build a database
 * object with CreateFactory. In their finally blocks they put that field back to GDatabaseType, so
 * GDatabaseType must be set before they are called. The date-type and casing helpers read
 * GDatabaseType on every call, so they follow its current value. Most failures are caught and come
 * back as false or an empty string.
 */
using Microsoft.VisualBasic;
using System;
using System.Data.Common;
using System.Data;
using System.Data.OleDb;
using System.Web;
using TorriTix;

namespace WebConnection
{
public static class BraneBex
{
    /// <summary>
    /// The numeric values are compared by cast with int dbType arguments and with GDatabaseType, so
    /// they must stay fixed.
    /// </summary>
    public enum GetDatabaseType
    {
        MsAccess = 1,
        SqlServer = 2,
        Oracle = 3,
        MySQL = 4,
        PostgreeDB = 5
    }

    // GlobalFunctions.FormatDate's format numbers for a date shown: Medium dd-MMM-yy.
    public static class DisplayFormat
    {
        public const int Medium = 6;
    }

    // WorkFlow_EmpInfo.Apr_level_id of the employee's default authority (the first level).
    public enum WorkFlow
    {
        EmpDefAuthorized = 1
    }

    /// <summary>
    /// Holds a GetDatabaseType value. At 0 it matches no member, so the date helpers return their
    /// DBTime/DBDate defaults and ConvertUpperCase leaves text unchanged.
    /// </summary>
    public static int GDatabaseType = 0;
    public static string GProvider = "";
    public static byte GSpinePayColNo = 0;
    public static string GAdminProvider = "";

    /// <summary>
    /// Replaces whatever the caller passed with a fresh command that has no connection attached.
    /// The timeout is in seconds, so 300 is five minutes.
    /// </summary>
    public static void GetCommand(ref OleDbCommand mCmd1)
    {
        mCmd1 = new OleDbCommand();
        mCmd1.CommandTimeout = 300;
    }

    /// <summary>
    /// A dbType of 0 keeps the current factory type. CreateFactory gets the string as passed, while
    /// TestDbConnection gets it after GlobalFunctions.ServerDecodeData. Any exception yields false
    /// and leaves ErrMsg unchanged; otherwise the result and ErrMsg come from TestDbConnection.
    /// </summary>
    public static bool TestDbConn(string ConnStr, ref string ErrMsg, ref System.Data.DataTable dtTables, bool getDataTables = true, int dbType = 0)
    {
        try
        {
            if (dbType != 0)
                PelriZa.Factory.GalroNor.dbType = dbType;

            PelriZa.Interface.IDatabase conn = PelriZa.Factory.GalroNor.CreateFactory(ConnStr);

            bool ret = false;

            ret = conn.TestDbConnection(GlobalFunctions.ServerDecodeData(ConnStr), ref ErrMsg, ref dtTables, getDataTables);

            return ret;
        }
        catch (Exception) { return false; }
        finally
        {
            // Restores the global type even after an exception, so later factory calls do not keep
            // the temporary dbType.
            if (PelriZa.Factory.GalroNor.dbType != GDatabaseType)
            {
                PelriZa.Factory.GalroNor.dbType = GDatabaseType;
            }
        }
    }

    /// <summary>
    /// Unlike the overload above, this always sets dbType, even to 0, and never asks for the table
    /// list. On an exception it writes the message to ErrMsg with the prefix "Message : ".
    /// </summary>
    public static bool TestDbConn(string ConnStr, int dbType, ref string ErrMsg)
    {
        try
        {
            System.Data.DataTable dtTables = null;

            PelriZa.Factory.GalroNor.dbType = dbType;

            PelriZa.Interface.IDatabase conn = PelriZa.Factory.GalroNor.CreateFactory(ConnStr);

            return conn.TestDbConnection(GlobalFunctions.ServerDecodeData(ConnStr), ref ErrMsg, ref dtTables, false);

            
        }
        catch (Exception ex)
        {
            ErrMsg = "Message : " + ex.Message ;
            return false;
        }
        finally
        {
            if (PelriZa.Factory.GalroNor.dbType != GDatabaseType)
            {
                PelriZa.Factory.GalroNor.dbType = GDatabaseType;
            }
        }
    }

    /// <summary>
    /// For SQL Server this opens a real connection and reads its current database. For Oracle it
    /// returns the User ID value, and for MySQL the database key. Access, PostgreSQL and 0 return
    /// empty. A missing key, which makes the builder indexer throw, or a failed Open also gives
    /// empty.
    /// </summary>
    public static string GetDataBaseNameFromConnectionString(string connStr, int dbType)
    {
        try
        {
            string databaseName = string.Empty;

            DbConnectionStringBuilder builder = null;

            switch (dbType)
            {
                case (int)GetDatabaseType.SqlServer:
                    using (OleDbConnection myConnection = new OleDbConnection(connStr))
                    {
                        myConnection.Open();
                        databaseName = myConnection.Database;
                    }
                    break;
                case (int)GetDatabaseType.Oracle:
                    builder = new DbConnectionStringBuilder();
                    builder.ConnectionString = connStr;
                    databaseName = Convert.ToString(builder["User ID"]).Trim();
                    break;
                case (int)GetDatabaseType.MySQL:
                    builder = new DbConnectionStringBuilder();
                    builder.ConnectionString = connStr;
                    databaseName = Convert.ToString(builder["database"]).Trim();
                    break;
            }

            return databaseName;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Only MySQL (4) is handled. For example, "server=db1;database=x" gives "db1"; every other
    /// type gives empty.
    /// </summary>
    public static string GetServerNameFromConnectionString(string connStr, int dbType)
    {
        try
        {
            string serverName = string.Empty;

            DbConnectionStringBuilder builder = null;

            switch (dbType)
            {
                case 4://mysql
                    builder = new DbConnectionStringBuilder();
                    builder.ConnectionString = connStr;
                    serverName = Convert.ToString(builder["server"]).Trim();
                    break;
            }

            return serverName;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Access and an unset type keep DBTime, while SQL Server, Oracle and MySQL all map to
    /// DBTimeStamp.
    /// </summary>
    public static OleDbType OleDbSmallDateTime()
    {
        OleDbType returnType = OleDbType.DBTime;

        switch (GDatabaseType)
        {
            case (int)GetDatabaseType.SqlServer:
                returnType = OleDbType.DBTimeStamp;
                break;

            case (int)GetDatabaseType.Oracle:
                returnType = OleDbType.DBTimeStamp;
                break;

            case (int)GetDatabaseType.MySQL:
                returnType = OleDbType.DBTimeStamp;
                break;
        }

        return returnType;
    }

    /// <summary>
    /// Uses the same mapping as OleDbSmallDateTime, but the default for Access or an unset type is
    /// DBDate.
    /// </summary>
    public static OleDbType OleDbDateTime()
    {
        OleDbType returnType = OleDbType.DBDate;

        switch (GDatabaseType)
        {
            case (int)GetDatabaseType.SqlServer:
                returnType = OleDbType.DBTimeStamp;
                break;

            case (int)GetDatabaseType.Oracle:
                returnType = OleDbType.DBTimeStamp;
                break;

            case (int)GetDatabaseType.MySQL:
                returnType = OleDbType.DBTimeStamp;
                break;
        }

        return returnType;
    }

    /// <summary>
    /// Only Oracle upper-cases, using the current culture. With Oracle set, a null value throws
    /// because ToUpper is called without a check.
    /// </summary>
    public static string ConvertUpperCase(string strValue)
    {
        switch (GDatabaseType)
        {
            case (int)GetDatabaseType.Oracle:
                strValue = strValue.ToUpper();
                break;
        }

        return strValue;
    }

    /// <summary>
    /// Compares each field name with the invariant culture, ignoring case, and stops at the first
    /// match. A null or closed reader throws inside the try and gives false, the same result as not
    /// found.
    /// </summary>
    public static bool isDataReaderColumnExists(IDataReader reader, string columnName)
    {
        try
        {
            bool valueExists = false;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    valueExists = true;
                    break;
                }
            }

            return valueExists;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
}
