using PelriZa.Interface;
using WebConnection;

namespace BridaFen
{
    // Pieces of SQL that depend on the database type, as the tax projection's queries ask for them.
    public static class DatabaseFilter
    {
        // "field op value"; a "NULL" type gives "AND field IS NULL" (or "IS NOT NULL"): the tax
        // projection's queries write no AND before it.
        public static string SearchFilter(this IDatabase db, string field, string op, string value, string type, bool quote)
        {
            if (type == "NULL")
                return "AND " + field + " " + op + " NULL";
            return field + " " + op + " " + value;
        }

        // The marker before a named parameter.
        public static string getPrefix(this IDatabase db)
        {
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.Oracle: return ":";
                case (int)BraneBex.GetDatabaseType.MySQL: return "?";
                default: return "@";
            }
        }
    }
}
