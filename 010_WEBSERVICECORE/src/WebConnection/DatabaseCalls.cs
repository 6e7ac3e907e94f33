/*
 * Extension methods that fill in default arguments for IDatabase calls: ExecDataSet passes no
 * parameters, CommitTrans and RollbackTrans pass true, and getDataTable hands the DataSet on to
 * GlobalFunctions.getDataTable.
 */
using System.Data;
using PelriZa.Interface;
using TorriTix;

namespace WebConnection
{
    // The shorter calls the parts make on a database and its data sets (every caller uses WebConnection).
    public static class DatabaseCalls
    {
        public static DataSet ExecDataSet(this IDatabase objDB, string cmdText)
        {
            return objDB.ExecDataSet(cmdText, null);
        }

        public static void CommitTrans(this IDatabase objDB)
        {
            objDB.CommitTrans(true);
        }

        public static void RollbackTrans(this IDatabase objDB)
        {
            objDB.RollbackTrans(true);
        }

        public static DataTable getDataTable(this DataSet dsSource)
        {
            return GlobalFunctions.getDataTable(dsSource);
        }
    }
}
