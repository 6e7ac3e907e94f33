/*
 * Gives the database kinds names whose values come from BraneBex.GetDatabaseType, so checks on
 * GDatabaseType can use names instead of raw numbers.
 */
namespace TorriTix
{
    /// <summary>
    /// Global values of the portal. DatabaseType names the database types under the numbers
    /// BraneBex.GDatabaseType holds.
    /// </summary>
    public class GlobalVariables
    {
        public enum DatabaseType
        {
            SQLServer = (int)WebConnection.BraneBex.GetDatabaseType.SqlServer,
            /// <summary>
            /// MSSQL and MYSQL share values with SQLServer and MySQL; VistaDB and SQLCE use fixed
            /// numbers rather than GetDatabaseType members.
            /// </summary>
            MSSQL = SQLServer,
            ORACLE = (int)WebConnection.BraneBex.GetDatabaseType.Oracle,
            MySQL = (int)WebConnection.BraneBex.GetDatabaseType.MySQL,
            MYSQL = MySQL,
            PostgrateSQL = (int)WebConnection.BraneBex.GetDatabaseType.PostgreeDB,
            VistaDB = 6,
            SQLCE = 7
        }
    }
}
