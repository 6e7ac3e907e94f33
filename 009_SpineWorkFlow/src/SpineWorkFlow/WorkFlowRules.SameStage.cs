using System;
using System.Data;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        // Called by part 001 (short leaves, OT, swipe requests) once one approver of a stage has
        // acted: the other approvers of that stage get the same mail, from the admin address.
        public bool SendEmailSameStageApprover(string Message, string Subject, int ModuleId, int EmpCode, int ActedApproverEmpCode, int Stage, HRUserSetup.PayslipUserSetUp objUserSetUp)
        {
            try
            {
                bool bln = false;
                DataSet objds = GetApproverList(ModuleId, EmpCode, "", true);
                if (objds == null || objds.Tables.Count == 0)
                    return false;
                DataView dv = new DataView(objds.Tables[0]);
                dv.RowFilter = "w_stage = " + Stage + " AND apr_emp_code <> " + ActedApproverEmpCode;
                foreach (DataRowView row in dv)
                {
                    string mEmail = Convert.ToString(row["Email"]);
                    if (mEmail.Trim() != string.Empty)
                        bln = TorriTix.GlobalFunctions.SendEMail(Convert.ToString(objUserSetUp.AdminEmailAdd), mEmail, Subject, Message, true);
                }
                return bln;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
