/*
 * Turns a provider string into a database handle and, for the "Employee" master only, looks up one
 * employee by numeric code and returns the code shown to users joined with the name.
 */
using System;
using System.Data.OleDb;
using System.Web;

namespace BridaFen
{
    // Members of part 006's HomePageComp that part 001 calls: the
    // constructor that opens a given database (shift rosters, yearly attendance sheet) and the name
    // of a master record for the roster log.
    public partial class HomePageComp
    {
        public HomePageComp(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }

        // pMaster "Employee": the employee's code and name for the code given.
        public string GetMasterValue(string pMaster, string pCode)
        {
            // Any other master name returns an empty string and never queries the database.
            if (pMaster != "Employee")
                return "";
            OleDbCommand cmd = new OleDbCommand();
            // A non-numeric pCode makes Convert.ToInt32 throw, and nothing in this method catches
            // it.
            cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(pCode);
            System.Data.DataSet ds = objDB.ExecDataSet("SELECT emp_t_code, emp_name FROM EmpInfo WHERE emp_code = ?", cmd.Parameters);
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return "";
            // For emp_t_code "E12" and emp_name "NAME" the result is "E12 - NAME"; when no row
            // matches, the caller gets "" from the check above.
            return Convert.ToString(ds.Tables[0].Rows[0]["emp_t_code"]) + " - " + Convert.ToString(ds.Tables[0].Rows[0]["emp_name"]);
        }
    }
}
