using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using WebConnection;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        // Condition added to the pending-application lists: an application that an approver has
        // rejected (Action_ID 3) in its module is no longer pending for anybody.
        private string getRejectFilterForPendingApplications(int pWorkModuleId)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append(" AND NOT EXISTS (SELECT 1 FROM workflow_log rjlog WHERE rjlog.App_ID = WorkFlow_Log.App_ID ");
            filter.Append(" AND rjlog.WorkModule_ID = WorkFlow_Log.WorkModule_ID AND rjlog.Action_ID = 3) ");
            return filter.ToString();
        }

        // Weekly offs and public holidays of the approver between the two dates, by which the
        // expiry of a workflow stage is put off when the web setup asks for it.
        private int GetHOD_WO_PH_DaysCount(int pAprEmpCode, DateTime pFromDate, DateTime pToDate)
        {
            OleDbCommand mCmd = null;
            BraneBex.GetCommand(ref mCmd);
            mCmd.CommandText = " SELECT COUNT(*) FROM DailyAtten WHERE Emp_Code = ? AND Dt >= ? AND Dt <= ? " +
                               " AND (DaType1 = 'WO' OR DaType1 = 'PH' OR DaType2 = 'WO' OR DaType2 = 'PH') ";
            mCmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = pAprEmpCode;
            mCmd.Parameters.Add("@FromDt", OleDbType.Date).Value = pFromDate.Date;
            mCmd.Parameters.Add("@ToDt", OleDbType.Date).Value = pToDate.Date;
            DataSet ds = PelriZa.Factory.GalroNor.CreateFactory(mProvider).ExecDataSet(mCmd.CommandText, mCmd.Parameters);
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return 0;
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }

        // Error text (empty when none) for stages of the module's workflow defined more than once;
        // a multi-flow module may define a stage once per application type.
        private string CheckDuplicateWorkFlowRule(int pWorkModuleId, bool pIsMultiFlow)
        {
            OleDbCommand mCmd = null;
            BraneBex.GetCommand(ref mCmd);
            mCmd.CommandText = " SELECT w_Stage, COUNT(*) FROM WorkFlow_Rule WHERE WorkModule_ID = ? GROUP BY w_Stage" +
                               (pIsMultiFlow ? ", AppType" : "") + " HAVING COUNT(*) > 1 ";
            mCmd.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = pWorkModuleId;
            DataSet ds = PelriZa.Factory.GalroNor.CreateFactory(mProvider).ExecDataSet(mCmd.CommandText, mCmd.Parameters);
            StringBuilder sbErr = new StringBuilder();
            if (ds != null && ds.Tables.Count > 0)
                foreach (DataRow dr in ds.Tables[0].Rows)
                    sbErr.Append("* Stage " + Convert.ToString(dr["w_Stage"]) + " is defined more than once. </br>");
            return sbErr.ToString();
        }
    }
}
