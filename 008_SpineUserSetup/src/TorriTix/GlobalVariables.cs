namespace TorriTix
{
    /// <summary>
    /// Global values of the portal. DatabaseType names the database types under the numbers
    /// BraneBex.GDatabaseType holds (2 SQL Server, 3 Oracle, 4 MySQL, 5 PostgreSQL).
    /// </summary>
    public class GlobalVariables
    {
        public enum DatabaseType
        {
            SQLServer = 2,
            MSSQL = 2,
            ORACLE = 3,
            MySQL = 4,
            MYSQL = 4,
            PostgrateSQL = 5,
            VistaDB = 6,
            SQLCE = 7
        }
    }
}
