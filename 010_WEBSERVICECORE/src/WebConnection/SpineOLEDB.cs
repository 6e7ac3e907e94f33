/*
 * Looks up a company's row in the ServerInfo table through an admin connection, then copies its
 * provider, name, logo and database type into this object and into static fields on BraneBex.
 * Every constructor runs one GetConnectionString overload. The parameterless overload only works
 * out the admin connection string, from SpineUtility.xml, the DBAdminConnectionString setting or a
 * built-in file path, and stores it in BraneBex.GAdminProvider. The company-code overloads also
 * store an admin string, build a connection from it through GalroNor.CreateFactory and read the
 * matching row. Because results land in static fields, the last object built decides what every
 * other reader of those fields sees.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Configuration;
using System.Text;
using System.Xml;
using TorriTix;

namespace WebConnection
{
public class SpineOLEDB
{
    /// <summary>
    /// Passed to BraneBex.GetCommand by reference before each lookup. Only its text and parameter
    /// collection are then handed to ExecReader, not the command object itself.
    /// </summary>
    private OleDbCommand mCmd1;
    private string mStrPath = "";
    private string mPassword = "";
    private int mDatabaseType = 0;
    private string mProvider = "";
    private string mCompanyName = "";
    private string mCompanyCode = "";
    private string mPayslipLogo = "";
    /// <summary>
    /// Set to "Y" by the byte constructor or the setter. The parameterless GetConnectionString
    /// reads it to choose the XML file over the config setting and to skip encoding.
    /// </summary>
    private string mConnectThroughUtility = "";

    public string ConnectThroughUtility
    {
        get
        {
            return mConnectThroughUtility;
        }
        set
        {
            mConnectThroughUtility = value;
        }
    }

    /// <summary>
    /// The flag is still empty here, so this always takes the configuration path.
    /// </summary>
    public SpineOLEDB()
    {
        GetConnectionString();
    }

    /// <summary>
    /// The code only selects the ServerInfo row; the CompanyCode property is not filled by this
    /// lookup.
    /// </summary>
    public SpineOLEDB(string mCompanyCode)
    {
        GetConnectionString(mCompanyCode);
    }

    public SpineOLEDB(string mCompanyCode, string mDbAdminProvider)
    {
        GetConnectionString(mCompanyCode, mDbAdminProvider);
    }

    /// <summary>
    /// Any value but 1 leaves the flag empty, so new SpineOLEDB(0) behaves like the parameterless
    /// constructor. The flag must be set before GetConnectionString runs, because that method reads
    /// it.
    /// </summary>
    public SpineOLEDB(byte mThroughUtility)
    {
        if (mThroughUtility == 1)
        {
            mConnectThroughUtility = "Y";
        }

        GetConnectionString();
    }

    public int DatabaseType
    {
        get
        {
            return mDatabaseType;
        }
        set
        {
            mDatabaseType = value;
        }
    }

    public string DatabasePath
    {
        get
        {
            return mStrPath;
        }
        set
        {
            mStrPath = value;
        }
    }

    public string DatabasePwd
    {
        get
        {
            return mPassword;
        }
        set
        {
            mPassword = value;
        }
    }

    public string Provider
    {
        get
        {
            return mProvider;
        }
        set
        {
            mProvider = value;
        }
    }

    /// <summary>
    /// Has no setter; only a company-code lookup fills it.
    /// </summary>
    public string ComapnyName
    {
        get
        {
            return mCompanyName;
        }
    }

    public string CompanyCode
    {
        get
        {
            return mCompanyCode;
        }
        set
        {
            mCompanyCode = value;
        }
    }

    public string PayslipLogo
    {
        get
        {
            return mPayslipLogo;
        }
        set
        {
            mPayslipLogo = value;
        }
    }

    /// <summary>
    /// Reads the admin string from configuration, encodes it with ServerEncodeData and publishes it
    /// as GAdminProvider. It then opens a connection from that string and fetches the ServerInfo
    /// row for the given code.
    /// </summary>
    protected void GetConnectionString(string mCompanyCode)
    {
        DbDataReader dr = null;

        try
        {
            StringBuilder sb;
            string tmpStr = "";
            sb = new StringBuilder();
            sb.Remove(0, sb.Length);
            sb.Append(" Select ProviderName,CompanyName,DataBaseId,clientLogo from ServerInfo ");
            // OLE DB placeholders are positional, so the ? is bound by the order in which
            // parameters are added. The @CompanyCode name is only used to find the parameter again
            // when setting its value.
            sb.Append(" where CompanyCode=? ");
            BraneBex.GetCommand(ref mCmd1);
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Add("@CompanyCode", OleDbType.VarChar);
            mCmd1.Parameters["@CompanyCode"].Value = mCompanyCode;
            try
            {
                tmpStr = ConfigurationManager.ConnectionStrings["DBAdminConnectionString"].ConnectionString;
            }
            catch (Exception) { }

            if (tmpStr == "")
            {
                tmpStr = "Base database connection string is not configured properly, please check you connection string";
            }

            if (tmpStr != "")
            {
                tmpStr = GlobalFunctions.ServerEncodeData(tmpStr);
            }

            // Must be assigned before CreateFactory, which is given this same value to reach the
            // admin database.
            BraneBex.GAdminProvider = tmpStr;

            PelriZa.Interface.IDatabase myConn = PelriZa.Factory.GalroNor.CreateFactory(BraneBex.GAdminProvider);

            dr = myConn.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
            // Only one row is read, so if several rows share the code, the first one returned is
            // used. With no rows, only GProvider is cleared and the other fields keep their
            // values.
            if (dr.HasRows)
            {
                dr.Read();
                if (Convert.IsDBNull(dr["ProviderName"]))
                {
                    mProvider = "";
                    BraneBex.GProvider = "";
                }
                else
                {
                    // An empty, non-null ProviderName leaves mProvider as it was (empty on a fresh
                    // object), and that value is still copied to GProvider. A non-empty name is
                    // stored encoded.
                    if (Convert.ToString(dr["ProviderName"]) != "")
                    {
                        mProvider = GlobalFunctions.ServerEncodeData(Convert.ToString(dr["ProviderName"]));
                    }
                    BraneBex.GProvider = mProvider;
                }

                if (Convert.IsDBNull(dr["CompanyName"]))
                {
                    mCompanyName = "";
                }
                else
                {
                    mCompanyName = dr["CompanyName"].ToString();
                }

                if (Convert.IsDBNull(dr["clientLogo"]))
                {
                    mPayslipLogo = "";
                }
                else
                {
                    mPayslipLogo = dr["clientLogo"].ToString();
                }

                // A null DataBaseId sets both type fields to 0 but leaves GalroNor.dbType and
                // GSpinePayColNo untouched.
                if (Convert.IsDBNull(dr["DataBaseId"]))
                {
                    mDatabaseType = 0;
                    BraneBex.GDatabaseType = 0;
                }
                else
                {
                    mDatabaseType = Convert.ToInt32(dr["DataBaseId"]);
                    BraneBex.GDatabaseType = Convert.ToInt32(dr["DataBaseId"]);
                    PelriZa.Factory.GalroNor.dbType = BraneBex.GDatabaseType;

                    // GSpinePayColNo gets a default only while it is 0, so the first lookup fixes
                    // it. For example, starting at 0, an Oracle, SqlServer or MySQL id sets it to
                    // 60 and an MsAccess id to 45. A later lookup with another type keeps the
                    // earlier number, and ids matching no case leave it at 0.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            if (BraneBex.GSpinePayColNo == 0)
                            {
                                BraneBex.GSpinePayColNo = 45;
                            }
                            break;

                        case (int)BraneBex.GetDatabaseType.Oracle:
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            if (BraneBex.GSpinePayColNo == 0)
                            {
                                BraneBex.GSpinePayColNo = 60;
                            }
                            break;
                    }
                }
            }
            else
            {
                BraneBex.GProvider = "";
            }
            dr.Close();
        }
        catch (Exception) { }
        finally
        {
            // If ExecReader throws, dr stays null and nothing is closed here. If a later step
            // throws, the open reader is closed here.
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as the one-argument overload, except the admin connection string comes from the
    /// caller. It is stored and used as given, without ServerEncodeData.
    /// </summary>
    protected void GetConnectionString(string mCompanyCode, string mDbAdminProvider)
    {
        DbDataReader dr = null;

        try
        {
            StringBuilder sb;
            string tmpStr = "";
            sb = new StringBuilder();
            sb.Remove(0, sb.Length);
            sb.Append(" Select ProviderName,CompanyName,DataBaseId,clientLogo from ServerInfo ");
            sb.Append(" where CompanyCode=? ");
            BraneBex.GetCommand(ref mCmd1);
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Add("@CompanyCode", OleDbType.VarChar);
            mCmd1.Parameters["@CompanyCode"].Value = mCompanyCode;

            BraneBex.GAdminProvider = mDbAdminProvider;

            PelriZa.Interface.IDatabase myConn = PelriZa.Factory.GalroNor.CreateFactory(BraneBex.GAdminProvider);

            dr = myConn.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
            if (dr.HasRows)
            {
                dr.Read();
                if (Convert.IsDBNull(dr["ProviderName"]))
                {
                    mProvider = "";
                    BraneBex.GProvider = "";
                }
                else
                {
                    if (Convert.ToString(dr["ProviderName"]) != "")
                    {
                        mProvider = GlobalFunctions.ServerEncodeData(Convert.ToString(dr["ProviderName"]));
                    }
                    BraneBex.GProvider = mProvider;
                }

                if (Convert.IsDBNull(dr["CompanyName"]))
                {
                    mCompanyName = "";
                }
                else
                {
                    mCompanyName = dr["CompanyName"].ToString();
                }

                if (Convert.IsDBNull(dr["clientLogo"]))
                {
                    mPayslipLogo = "";
                }
                else
                {
                    mPayslipLogo = dr["clientLogo"].ToString();
                }

                if (Convert.IsDBNull(dr["DataBaseId"]))
                {
                    mDatabaseType = 0;
                    BraneBex.GDatabaseType = 0;
                }
                else
                {
                    mDatabaseType = Convert.ToInt32(dr["DataBaseId"]);
                    BraneBex.GDatabaseType = Convert.ToInt32(dr["DataBaseId"]);
                    // dbType changes only on this non-null branch, in step with GDatabaseType.
                    PelriZa.Factory.GalroNor.dbType = BraneBex.GDatabaseType;

                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            if (BraneBex.GSpinePayColNo == 0)
                            {
                                BraneBex.GSpinePayColNo = 45;
                            }
                            break;

                        case (int)BraneBex.GetDatabaseType.Oracle:
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            if (BraneBex.GSpinePayColNo == 0)
                            {
                                BraneBex.GSpinePayColNo = 60;
                            }
                            break;
                    }
                }

            }
            else
            {
                BraneBex.GProvider = "";
            }
            dr.Close();
        }
        catch (Exception) { }
        finally
        {
            if (dr != null)
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
        }
    }

    /// <summary>
    /// Only decides the admin connection string. It queries nothing and leaves the company fields
    /// unchanged.
    /// </summary>
    protected void GetConnectionString()
    {
        string tmpStr = "";

        try
        {
            try
            {
                if (mConnectThroughUtility == "Y")
                {
                    // The path is relative to the application base directory. A missing or
                    // malformed file throws, the inner catch absorbs it, and tmpStr stays empty so
                    // the fallback below applies.
                    XmlTextReader xr = new XmlTextReader(AppDomain.CurrentDomain.BaseDirectory + "\\SpineUtility.xml");
                    // A null resolver keeps the reader from fetching external resources, such as a
                    // DTD the file refers to.
                    xr.XmlResolver = null;
                    xr.Read();
                    xr.Read();
                    // The value taken is that of the second node read. For a file whose first node
                    // is the root element and whose second is its text, that text becomes the
                    // connection string. MoveToElement only moves back from an attribute, so after
                    // Read it normally changes nothing.
                    xr.MoveToElement();
                    tmpStr = xr.Value.ToString();
                }
                else
                {
                    tmpStr = ConfigurationManager.ConnectionStrings["DBAdminConnectionString"].ConnectionString;
                }
            }
            catch (Exception) { }

            // Reached when the chosen source was missing, threw or held an empty string. The code
            // then builds a string for dbadmin.mdb in the base directory.
            if (tmpStr == "")
            {
                tmpStr =
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                AppDomain.CurrentDomain.BaseDirectory +
                "dbadmin.mdb;" +
                "Persist Security Info=True;Jet OLEDB:Database Password=<DB_PASSWORD>;";
            }

            if (tmpStr != "")
            {
                // A string read from the utility XML is stored as read; only the config and
                // fallback strings pass through ServerEncodeData.
                if (mConnectThroughUtility != "Y")
                {
                    tmpStr = GlobalFunctions.ServerEncodeData(tmpStr);
                }
            }
            BraneBex.GAdminProvider = tmpStr;
        }
        catch (Exception) { }
    }
}
}
