/*
 * Writes one employee's monthly overtime totals to MonthlyAttenOT, deletes one month's rows for a
 * filtered set of employees, and reads the OT approval extension table. SaveMonthlyAttenOT takes
 * its values from instance fields (EmpCode, mnth_year and the hour totals), which the caller sets
 * first. It overwrites the text and parameters of the caller's command. Failures are not thrown:
 * they surface through errorMsg and ex, and the monthly generation loop checks errorMsg after each
 * save.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using SpineWorkFlow;
using System.Data.OleDb;
using PelriZa;
using PelriZa.Interface;
using WebConnection;
using TorriTix;


namespace ValsaRel
{
   public partial class OT
    {
        //------------------------------
        public void SaveMonthlyAttenOT(ref OleDbCommand mCmd1)
        //---------------------------
        {
            try
            {
                sb = new StringBuilder();
                bool xEmpCodeExists = IsRecordExistsInMonthlyAttenOT(EmpCode, mnth_year, ref mCmd1);
                // The lookup above replaced the shared sb with its own SELECT text, so Clear is
                // needed or the INSERT or UPDATE would be appended to that query.
                sb.Clear();
                if (xEmpCodeExists == false)
                {
                    // srno, emp_code and mnth_year come last so the parameters added below, in
                    // that same order, fill the nine placeholders.
                    sb.Append(" Insert into MonthlyAttenOT( ");
                    sb.Append(" ot_hours,ActOTHrs, ");
                    sb.Append(" EffectiveHrsOT,AT9,AT10,nOTHrs ");
                    sb.Append(", srno, emp_code, mnth_year ) ");
                    sb.Append(" values ( ");
                    sb.Append("?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ? ) ");
                }
                else
                {
                    sb.Append(" Update MonthlyAttenOT Set  ");
                    sb.Append(" ot_hours = ?, ActOTHrs = ?");
                    sb.Append(", EffectiveHrsOT = ?, AT9 = ?, AT10 = ?, nOTHrs = ?"); 
                    // The UPDATE has eight placeholders: the six values, then emp_code and
                    // mnth_year for the WHERE clause.
                    sb.Append(" WHERE emp_code = ? and mnth_year = ?  ");
                }

                mCmd1.CommandText = sb.ToString();
                // OleDb binds ? placeholders by position, not by name, so the order of the Add
                // calls must match the SQL text of both forms.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ot_hours", OleDbType.Decimal).Value = MonthlyAttenOTHrs;
                mCmd1.Parameters.Add("@ActOTHrs", OleDbType.Decimal).Value = ActOTHrs;
                mCmd1.Parameters.Add("@EffectiveHrsOT", OleDbType.Decimal).Value = EffectiveHrsOT;
                mCmd1.Parameters.Add("@AT9", OleDbType.Decimal).Value = AT9;
                mCmd1.Parameters.Add("@AT10", OleDbType.Decimal).Value = AT10;
                mCmd1.Parameters.Add("@nOTHrs", OleDbType.Decimal).Value = MonthlyNOtHrs;
                

                // srno is bound only for an INSERT, where it sits between the values and emp_code;
                // adding it for an UPDATE would shift emp_code into the mnth_year slot.
                if (xEmpCodeExists == false)
                {
                    //insert into database
                    mCmd1.Parameters.Add("@srno", OleDbType.Integer).Value = DbCommon.GetMaxID("MonthlyAttenOT", "srno", mProvider);
                }

                // where Clause
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = EmpCode;
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = mnth_year;

                recordStatus = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // A count below 1 means nothing was written; errorMsg is set so the generation
                // loop stops.
                if (recordStatus<1)
                {
                    errorMsg = "Error can not add record to destination.";
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
                errorMsg = "Error can not add record to destination." + System.Environment.NewLine;
                errorMsg = errorMsg + "Message : " + ex.Message;
            }
        }

        //---------------------------------------------------------------------------------------------------
        #region "Delete MonthlyAttenOT Record"
        public Boolean DeleteMonthlyAttenOT_New(String mFilterCond)
        {
            Boolean b = false;
            OleDbCommand mCmd1 = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // Only employees whose checker is 'Y' are affected, and only for the month given
                // by mnth_year.
                sb.Append(" Delete FROM MonthlyAttenOT WHERE emp_code IN ( ");
                sb.Append(" SELECT empinfo.emp_code FROM empinfo ");
                sb.Append(" WHERE empinfo.checker='Y' ");

                // The filter text goes inside the subquery after the checker condition, so it must
                // be empty or begin with a connector such as AND.
                if (mFilterCond != "")
                    sb.Append(mFilterCond);
                sb.Append(" ) ");

                sb.Append(" AND mnth_year=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters["@mnth_year"].Value = mnth_year;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // true only means no exception occurred; deleting zero rows also returns true.
                b = true;

                return b;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return b;
            }
        }
        #endregion

        /// <summary>
        /// Same signature as MonthlyOTSummaryGeneration, so that method can be started through
        /// BeginInvoke.
        /// </summary>
        private delegate Boolean MonthlySummaryGenerationInvoker(Int32 pMnthYear, DateTime pFromDate, DateTime pToDate, String pFilter);


        public DataTable  GetOTapprovalExtn()
        {
            try
            {
                DataTable mtbl = null;
                OleDbCommand mCmd1 = null;
                BraneBex.GetCommand(ref mCmd1);
    
                sb = new StringBuilder();
                sb.Clear();
                sb.Append("select * from otapprovalextn order by ReqId ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                 mtbl = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return mtbl;
            }
            catch (Exception)
            {
                // Any failure yields null rather than an empty table.
                return null;
            }
        }
    }
}
