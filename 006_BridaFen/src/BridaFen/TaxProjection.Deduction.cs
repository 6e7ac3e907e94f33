using System;
using System.Data;
using System.Data.OleDb;

namespace BridaFen
{
    public partial class TaxProjection
    {
        // Adds the employee's declared deductions of the financial year (Expenses.decamt, by
        // type of payment) to the exemption table that ActualSalary hands back.
        private void ProjectDeduction(int mEmpCode, int mFromPeriod, int mToPeriod)
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
            cmd.Parameters.Add("@dtfrom", OleDbType.Date).Value = FinStartDate;
            cmd.Parameters.Add("@dtto", OleDbType.Date).Value = FinEndDate;
            DataSet ds = objDB.ExecDataSet("SELECT type_of_payment, SUM(decamt) AS decamt FROM expenses WHERE emp_code = ? AND dt >= ? AND dt <= ? AND decamt <> 0 GROUP BY type_of_payment", cmd.Parameters);
            foreach (DataRow dr in ds.Tables[0].Rows)
                dvReim.Table.Rows.Add(new object[] { Convert.ToString(dr["type_of_payment"]), Convert.ToDouble(dr["decamt"]), "Deduction" });
        }
    }
}
