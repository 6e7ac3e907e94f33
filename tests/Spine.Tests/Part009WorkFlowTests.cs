extern alias spine;
using System;
using System.Data;
using System.Linq;
using PelriZa.Factory;
using SpineWorkFlow;
using Xunit;

namespace Spine.Tests
{
    // Part 009: the approval workflow of a request (W1), as the portal's request classes drive it.
    [Collection("db")]
    public class Part009WorkFlowTests : IDisposable
    {
        private const int Module = (int)WorkFlowRules.Modules.CompOff;
        private const int Emp = 10, HodA = 20, HodB = 30, Hr = 40;
        private readonly SpineDb db;
        private DataView lastApprovers;

        public Part009WorkFlowTests(SpineDb db)
        {
            this.db = db;
            db.NewSession();
            db.Exec("delete from EmpInfo where Emp_Code in (10,20,30,40); delete from EmailApproveLog; delete from Aprlevel_Mast; delete from WorkFlow_Rule; delete from WorkFlow_EmpInfo;" +
                    " delete from WorkFlow_EmpInfo_Extn; delete from WorkFlow_Log; delete from UserSetup where DisplayValue = 'WebSetUp';");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, Email, EmpStatus) values" +
                    " (10,'E10','Asha','asha@x','A'), (20,'E20','Bala','bala@x','A'), (30,'E30','Chitra','chitra@x','A'), (40,'E40','Dev','dev@x','A')");
            db.Exec("insert into Aprlevel_Mast (Apr_level_Id, Apr_level_Name) values (1,'Self'), (2,'HOD'), (3,'HR')");
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('ShowAppStatusEmp','Y','WebSetUp')");
            // The employee's approvers: Bala is his HOD, Chitra the second HOD, Dev in HR.
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (10,1,10), (10,2,20), (10,3,40)");
            db.Exec("insert into WorkFlow_EmpInfo_Extn values (10,2,30)");
        }

        // The employees go again, for the tests that count the employee master.
        public void Dispose() { db.Exec("delete from EmpInfo where Emp_Code in (10,20,30,40)"); }

        // A stage of the module's rule, saved as the workflow set-up page does.
        private void Rule(int level, int onApproved, int onCancel)
        {
            var wf = new WorkFlowRules(db.Provider)
            {
                Apr_level_Id = level, TimeLimit = 3, OnPending = level, OnApproved = onApproved, OnCancel = onCancel, AppType = ""
            };
            wf.SaveWorkFlowRule(Module, 0);
            Assert.Null(wf.ex);
        }

        // One action on a request, in the request's transaction (rolled back when the workflow
        // refuses), as CompensatoryOff does it.
        private bool Act(int appId, int action, int? approver, out bool completed, string mailLink = null)
        {
            var objDB = GalroNor.CreateFactory(db.Provider);
            objDB.BeginTrans();
            var wf = new WorkFlowRules(objDB, db.Provider) { ActualApproverCode = approver, WorkModule_ID = Module, Feedback_Apr = "ok" };
            if (mailLink != null) { wf.AllowEmailAutoApprove = true; wf.GUID = mailLink; }
            int stage = wf.GetMaxStage(Module, appId, "Workflow_Log", "", 0);
            if (stage == 0) stage = 1;
            bool done = wf.AddWorkflowLog(appId, Emp, Module, action, new DateTime(2026, 12, 1), stage, false);
            if (done) objDB.CommitTrans(true); else objDB.RollbackTrans(true);
            completed = wf.WorkflowCompleted;
            lastApprovers = wf.DsApproverList;
            return done;
        }

        private DataTable Log(int appId)
        {
            var objDB = GalroNor.CreateFactory(db.Provider);
            return objDB.ExecDataSet("select w_Stage, Apr_Emp_Code, Action_ID, AvlbApproverList, Apr_Emp_Code_Actual from WorkFlow_Log where App_ID = " + appId + " order by w_Stage", (System.Data.Common.DbParameterCollection)null).Tables[0];
        }

        private static string Codes(DataTable dt, string col)
        {
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[col])).OrderBy(c => c));
        }

        // W1: a one-stage rule with two HODs; the request goes to both, the second HOD approves,
        // the workflow is completed and the request's status shows who approved it.
        [Fact]
        public void RequestIsApprovedByEitherApproverAndStatusShowsIt()
        {
            Rule(2, 1, 1);
            DataSet approvers = new WorkFlowRules(db.Provider).GetApproverList(Module, Emp, "", false);
            Assert.Equal("20,30", Codes(approvers.Tables[0], "apr_emp_code"));

            Assert.True(Act(501, 0, null, out bool completed));
            Assert.False(completed);
            DataTable log = Log(501);
            Assert.Equal("20,30", string.Join(",", Convert.ToString(log.Rows[0]["AvlbApproverList"]).Trim(',').Split(',').OrderBy(c => c)));

            Assert.True(Act(501, 2, HodB, out completed));
            Assert.True(completed);
            log = Log(501);
            Assert.Single(log.Rows);
            Assert.Equal(2, Convert.ToInt32(log.Rows[0]["Action_ID"]));

            string status = new WorkFlowRules(db.Provider).GetApplicationStatus(501, Module, "emp");
            Assert.Contains("Chitra", status);
            Assert.Contains("Approved", status);
        }

        // Approval at the first stage hands the request to the next stage's approver; the
        // workflow is completed when the last stage's approver approves.
        [Fact]
        public void ApprovalMovesTheRequestToTheNextStage()
        {
            Rule(2, 3, 1);
            Rule(3, 1, 1);
            Assert.True(Act(502, 0, null, out bool completed));
            Assert.True(Act(502, 2, HodA, out completed));
            Assert.False(completed);
            DataTable log = Log(502);
            Assert.Equal(2, log.Rows.Count);
            Assert.Equal(2, Convert.ToInt32(log.Rows[0]["Action_ID"]));
            Assert.Equal(HodA, Convert.ToInt32(log.Rows[0]["Apr_Emp_Code_Actual"]));
            Assert.Equal(2, Convert.ToInt32(log.Rows[1]["w_Stage"]));
            Assert.Equal(Hr, Convert.ToInt32(log.Rows[1]["Apr_Emp_Code"]));
            Assert.Equal(0, Convert.ToInt32(log.Rows[1]["Action_ID"]));

            Assert.True(Act(502, 2, Hr, out completed));
            Assert.True(completed);
            Assert.Equal(2, Convert.ToInt32(Log(502).Rows[1]["Action_ID"]));
        }

        // A rejection ends the workflow at once, even with stages left; an employee who is not
        // among the stage's approvers cannot act on the request.
        [Fact]
        public void RejectionStopsTheRequestAndOnlyItsApproversAct()
        {
            Rule(2, 3, 1);
            Rule(3, 1, 1);
            Assert.True(Act(503, 0, null, out bool completed));
            Assert.False(Act(503, 2, Hr, out completed));
            Assert.Equal(0, Convert.ToInt32(Log(503).Rows[0]["Action_ID"]));

            Assert.True(Act(503, 3, HodA, out completed));
            Assert.True(completed);
            DataTable log = Log(503);
            Assert.Single(log.Rows);
            Assert.Equal(3, Convert.ToInt32(log.Rows[0]["Action_ID"]));
            Assert.Contains("Rejected", new WorkFlowRules(db.Provider).GetApplicationStatus(503, Module, "emp"));
        }

        // W5: with e-mail approval on, each approver of the stage gets a link logged in
        // EmailApproveLog; the approver who answers through his link closes it with his answer.
        [Fact]
        public void MailedApprovalLinksAreLoggedAndClosedByTheAnswer()
        {
            Rule(2, 1, 1);
            Assert.True(Act(504, 0, null, out bool completed, ""));
            Assert.Equal(2L, Convert.ToInt64(db.Scalar("select count(*) from EmailApproveLog where AppId = 504 and IsClosed = 0")));
            string link = lastApprovers.Cast<DataRowView>().Single(r => Convert.ToInt32(r["apr_emp_code"]) == HodB)["guid"].ToString();

            Assert.True(Act(504, 2, HodB, out completed, link));
            Assert.True(completed);
            var mail = new EmailApproveLog(db.Provider);
            Assert.True(mail.CallFillEmailApproveLog(link));
            Assert.Equal(HodB, mail.AprEmp_code);
            Assert.Equal("A", mail.AppStatus);
            Assert.Equal("ok", mail.AppRemark);
            Assert.Equal(1, mail.IsClosed);
        }

        // The lapse run lists the requests still waiting past their expiry; one rejected at a
        // stage and sent on to HR for review is not among them.
        [Fact]
        public void RejectedRequestsAreNotListedAsPending()
        {
            Rule(2, 3, 3);
            Rule(3, 1, 1);
            Assert.True(Act(601, 0, null, out bool completed));
            Assert.True(Act(602, 0, null, out completed));
            Assert.True(Act(602, 3, HodA, out completed));
            Assert.False(completed);
            Assert.Equal(0, Convert.ToInt32(Log(602).Rows[1]["Action_ID"]));

            DataTable pending = new WorkFlowRules(db.Provider).PendingApplication(Module, new DateTime(2027, 1, 1)).Tables[0];
            Assert.Equal("601", Codes(pending, "App_ID"));
        }

        // The set-up page's check of a module's rule: a proper rule passes, a stage defined twice
        // or a stage approved by the employee himself is reported.
        [Fact]
        public void RuleDefinitionIsChecked()
        {
            Rule(2, 3, 1);
            Rule(3, 1, 1);
            var wf = new WorkFlowRules(db.Provider);
            Assert.Equal("", wf.ValidateWorkflowRuleDef(Module));
            db.Exec("insert into WorkFlow_Rule (WorkModule_ID, w_Stage, Apr_level_Id, AppType) values (" + Module + ", 2, 3, '')");
            Assert.Equal("* Stage 2 is defined more than once. </br>", wf.ValidateWorkflowRuleDef(Module));
            Rule(1, 1, 1);
            Assert.StartsWith("* SELF definition is not allowed here.", wf.ValidateWorkflowRuleDef(Module));
        }

        // The check of a rule whose stages may act twice (multi-flow): a proper rule that ends with
        // the employee himself passes; a level the module's approvers are defined at but the rule
        // lacks, and an action to a level no later stage has, are reported.
        [Fact]
        public void MultiFlowRuleDefinitionChecksItsStages()
        {
            foreach (int[] r in new[] { new[] { 2, 3, 3, 1 }, new[] { 3, 1, 1, 1 }, new[] { 1, 1, 1, 1 } })
                new WorkFlowRules(db.Provider) { Apr_level_Id = r[0], TimeLimit = 3, OnPending = r[1], OnApproved = r[2], OnCancel = r[3],
                    OnPending1 = 0, OnApproved1 = 0, OnCancel1 = 0, AppType = "" }.SaveWorkFlowRule(Module, 0);
            var wf = new WorkFlowRules(db.Provider);
            Assert.Equal("", wf.ValidateWorkflowRuleDef(Module, true));
            db.Exec("insert into Aprlevel_Mast (Apr_level_Id, Apr_level_Name) values (4, 'Finance'); insert into ApproverDefList values (" + Module + ", 4);" +
                    " update WorkFlow_Rule set OnApproved = 4 where w_Stage = 1");
            string err = wf.ValidateWorkflowRuleDef(Module, true);
            Assert.Contains("Following Approver Level are not defined.</br>Finance</br>", err);
            Assert.Contains("Check On Approved action for the stage : 1</br>", err);
        }

        // The HOD reminder list of pending approvals: a request waiting at its stage, and an
        // employee's swipe awaiting his HOD's approval, by approver and module.
        [Fact]
        public void HodReminderListsPendingApprovals()
        {
            Rule(2, 1, 1);
            db.Exec("update EmpInfo set do_join = '2020-01-01', do_resign = '2099-12-31', checker = 'Y' where Emp_Code in (10,20,30,40)");
            db.Exec("delete from WorkModule_Mast where WorkModule_ID in (4," + Module + "); insert into WorkModule_Mast (WorkModule_ID, WorkModule_Name) values (4,'Swipe'), (" + Module + ",'Comp off')");
            db.Exec("insert into WorkFlow_Rule (WorkModule_ID, w_Stage, Apr_level_Id) values (4, 1, 2)");
            db.Exec("delete from Attendence where emp_code = 10; insert into Attendence (SrNo, emp_code, In_Out, EntryDateTime, UserIPAdd) values (9101, 10, 'Y', '2026-12-02 09:05', '')");
            Assert.True(Act(507, 0, null, out bool completed));
            DataTable list = new WorkFlowRules(db.Provider).GetPendingAppsForHODEmail("");
            db.Exec("delete from Attendence where emp_code = 10");
            Assert.Equal(new[] { "9101|20|Swipe|2026-12-02 09:05", "507|20|Comp off|2026-12-01 00:00" }, list.Rows.Cast<DataRow>()
                .Select(r => r["app_id"] + "|" + r["Approver_Code"] + "|" + r["WorkModule_Name"] + "|" + Convert.ToDateTime(r["RequestMadeDate"]).ToString("yyyy-MM-dd HH:mm")));
            Assert.Equal(new DateTime(2026, 12, 2), list.Rows[0]["RequestPassOnDate"]);   // the swipe's day
        }

        // A stage expires after its time limit; when the web setup asks for it, the approver's
        // weekly offs and holidays within that time put the expiry off by as many days.
        [Fact]
        public void ApproversDaysOffPutOffTheExpiry()
        {
            Rule(2, 1, 1);
            db.Exec("delete from DailyAtten where emp_code = 20");
            db.Exec("insert into DailyAtten (emp_code, Dt, DAType1, DAType2) values (20,'2026-12-02','WO','WO'), (20,'2026-12-03','DP','PH'), (20,'2026-12-09','WO','WO')");
            Assert.True(Act(505, 0, null, out bool completed));
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('HOD_WO_PH_LapsedUtility','Y','WebSetUp')");
            Assert.True(Act(506, 0, null, out completed));
            db.Exec("delete from DailyAtten where emp_code = 20");

            var expiry = new Func<int, DateTime>(app => Convert.ToDateTime(db.Scalar("select Exp_Date from WorkFlow_Log where App_ID = " + app)));
            Assert.Equal(new DateTime(2026, 12, 4), expiry(505));
            Assert.Equal(new DateTime(2026, 12, 6), expiry(506));
        }

        // A WorkFlowRules made on a caller's open connection and transaction saves a rule stage
        // to the connection's database, where the module's rule reads it back.
        [Fact]
        public void RuleIsSavedThroughTheCallersConnection()
        {
            var con = new spine::System.Data.OleDb.OleDbConnection(db.ConnStr);
            con.Open();
            var tr = con.BeginTransaction();
            var wf = new WorkFlowRules(ref con, ref tr) { Apr_level_Id = 2, TimeLimit = 3, OnPending = 2, OnApproved = 1, OnCancel = 1, AppType = "" };
            wf.SaveWorkFlowRule(Module, 0);
            tr.Commit();
            con.Close();
            Assert.Null(wf.ex);
            Assert.Equal("1|2", Convert.ToString(db.Scalar("select concat(w_Stage, '|', Apr_level_Id) from WorkFlow_Rule where WorkModule_ID = " + Module)));
        }
}
}
