/*
 * Tests of approver levels, workflow rules, employee approver assignment and import, workload
 * hand-over and restricted user groups, all on the CompOff module. The constructor empties the
 * workflow tables and the DataNo_WebNew counters for those tables, so new ids restart (the first
 * level saved gets id 1). It also seeds four employees: 10 and 11 as requesters, 20 and 30 as
 * approvers, plus the module row. Level and HodRule build the HOD level and its one-stage rule,
 * which the tests need before assigning approvers. Approvers renders an employee's approver list
 * as "Level:Primary/Secondary" for comparison.
 */
using System;
using System.Data;
using System.Linq;
using SpineWorkFlow;
using Xunit;

namespace Spine.Tests
{
    // Part 009: approver levels, employee approvers and their import, workload hand-over and
    // restricted user groups (W2), through the admin pages' classes.
    [Collection("db")]
    public class Part009ApproverTests : IDisposable
    {
        /// <summary>
        /// Every rule, log row and list in these tests is tied to this one module id.
        /// </summary>
        private const int Module = (int)WorkFlowRules.Modules.CompOff;
        private readonly SpineDb db;

        public Part009ApproverTests(SpineDb db)
        {
            this.db = db;
            db.NewSession();
            // Clearing DataNo_WebNew for these table names resets the id counters the saves draw
            // from. Without it, the assertion that Self is level 1 would depend on earlier runs.
            db.Exec("delete from EmpInfo where Emp_Code in (10,11,20,30); delete from Aprlevel_Mast; delete from WorkFlow_Rule; delete from WorkFlow_EmpInfo;" +
                    " delete from WorkFlow_EmpInfo_Extn; delete from WorkModule_Mast; delete from WorkLoad_Mast; delete from WorkLoad_Trans;" +
                    " delete from RestrictRoleMast; delete from DataNo_WebNew where TabName in ('Aprlevel_Mast','WorkFlow_Rule','WorkLoad_Mast','RestrictRoleMast');");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, EmpStatus) values" +
                    " (10,'E10','Asha','A'), (11,'E11','Arun','A'), (20,'E20','Bala','A'), (30,'E30','Chitra','A')");
            // The module row must exist before a workflow rule can be saved for it.
            db.Exec("insert into WorkModule_Mast values (" + Module + ",'Comp Off',1,0)");
        }

        // The employees go again, for the tests that count the employee master.
        public void Dispose() { db.Exec("delete from EmpInfo where Emp_Code in (10,11,20,30)"); }

        private int Level(string name)
        {
            var apr = new ApproverWorkFlow(db.Provider) { ApproverLevelName = name };
            // ex is passed as the assertion message, so a failed save shows its exception text.
            Assert.True(apr.SaveApproverLevel(), Convert.ToString(apr.ex));
            // The id is available only after SaveApproverLevel has assigned it.
            return apr.ApproverLevelId;
        }

        // The HOD level, and the module's one-stage rule that it approves.
        private int HodRule()
        {
            int hod = Level("HOD");
            // TimeLimit, OnApproved and OnCancel are fixed values. This makes HOD the module's
            // only rule stage, so the lists in Approvers show only the HOD level.
            new WorkFlowRules(db.Provider) { Apr_level_Id = hod, TimeLimit = 2, OnApproved = 1, OnCancel = 1, AppType = "" }.SaveWorkFlowRule(Module, 0);
            return hod;
        }

        private string Approvers(int empCode)
        {
            DataTable dt = new ApproverWorkFlow(db.Provider).EmpApproverList(Module, empCode, 0, 0, true, true);
            // The secondary part is added only when it is non-empty. For example, "HOD:Name" or
            // "HOD:Name/Other".
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["Apr_level_Name"] + ":" + r["PrimaryApprover"] + (Convert.ToString(r["SecondaryApprover"]) == "" ? "" : "/" + r["SecondaryApprover"])));
        }

        // W2: the levels are made (Self is always level 1), an approver is given to two employees
        // at the HOD level, and each employee's approvers are listed for the module's rule.
        [Fact]
        public void ApproverIsAssignedToEmployeesAndListed()
        {
            // Self is saved first so it takes id 1. HodRule then gets the next id.
            int self = Level("Self"), hod = HodRule();
            Assert.Equal(1, self);
            Assert.NotEqual(1, hod);

            var apr = new ApproverWorkFlow(db.Provider) { ApproverLevelId = hod, ApproverEmpCode = 20 };
            // Employee codes are passed as a comma-separated list with a trailing comma.
            Assert.True(apr.SaveApproverInfo("10,11,"), Convert.ToString(apr.ex));
            // Each employee without an approver at the level is reported as "Added$" plus its
            // code.
            Assert.Equal(new[] { "Added$10", "Added$11" }, apr.EmpAssignApproverList);
            Assert.Equal("HOD:Bala", Approvers(10));
            Assert.Equal("HOD:Bala", Approvers(11));
        }

        // When an employee's approver changes, the requests waiting on the old approver at that
        // level are handed to the new one, and both approvers are alerted.
        [Fact]
        public void NewApproverTakesOverThePendingRequests()
        {
            int hod = HodRule();
            // Employee 10 already has approver 20 at HOD, so the save below changes the existing
            // row instead of adding one.
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (10," + hod + ",20)");
            db.Exec("delete from WorkFlow_Log; delete from NotificationMast where OnAction = 'EMP TRANSFERED';");
            // A pending stage-1 request from employee 10 is waiting on approver 20, whose code is
            // the only one in the available list.
            db.Exec("insert into WorkFlow_Log (App_ID, WorkModule_ID, w_Stage, Apr_Emp_Code, Action_ID, Emp_Code, AvlbApproverList) values (700," + Module + ",1,20,0,10,',20,')");

            var apr = new ApproverWorkFlow(db.Provider) { ApproverLevelId = hod, ApproverEmpCode = 30 };
            Assert.True(apr.SaveApproverInfo("10,"), Convert.ToString(apr.ex));
            // A change is reported as "Updated$employee$oldApprover", here 10 moving from 20.
            Assert.Equal(new[] { "Updated$10$20" }, apr.EmpAssignApproverList);
            Assert.Equal("HOD:Chitra", Approvers(10));
            Assert.Equal(30, Convert.ToInt32(db.Scalar("select Apr_Emp_Code from WorkFlow_Log where App_ID = 700")));
            // The available-approver list is rewritten to the new code, not appended to.
            Assert.Equal(",30,", db.Scalar("select AvlbApproverList from WorkFlow_Log where App_ID = 700"));
            // One transfer notification each is expected for the old and the new approver.
            Assert.Equal(2L, Convert.ToInt64(db.Scalar("select count(*) from NotificationMast where OnAction = 'EMP TRANSFERED' and Apr_Emp_code in (20, 30)")));
        }

        // The import reads employee codes and the level's name: an employee who already has an
        // approver at the level gets the new one, the others get a new row; a secondary approver
        // is imported beside the primary one.
        [Fact]
        public void ImportReplacesOrAddsThePrimaryApprover()
        {
            int hod = HodRule();
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (10," + hod + ",20)");

            foreach (string emp in new[] { "E10", "E11" })
            {
                // Import rows carry T-codes and the level's name. Check_Emp_for_ImportData
                // resolves them into EmpCode, ApproverLevelId and ApproverEmpCode, which are used
                // on the next line.
                var apr = new ApproverWorkFlow(db.Provider) { ImportEmp_Code = emp, ImportApr_Code = "E30", ApproverLevelName = "HOD" };
                Assert.NotNull(apr.Check_Emp_for_ImportData());
                // The result of Check_Emp_for_ImportData_Primary decides the outcome: employee 10
                // gets his row updated, while 11, with no row yet, gets one inserted.
                apr.ImportPrimaryApprover(apr.Check_Emp_for_ImportData_Primary(), apr.EmpCode, apr.ApproverLevelId, apr.ApproverEmpCode);
                Assert.Null(apr.ex);
            }
            Assert.Equal("HOD:Chitra", Approvers(10));
            Assert.Equal("HOD:Chitra", Approvers(11));

            var sec = new ApproverWorkFlow(db.Provider) { ImportEmp_Code = "E10", ImportApr_Code = "E20", ApproverLevelName = "HOD" };
            // The check's table named "1" is expected to be empty for this pair before the
            // secondary import runs.
            Assert.Equal(0, sec.Check_Emp_for_ImportData().Tables["1"].Rows.Count);
            // The secondary approver is added beside the primary rather than replacing it.
            sec.ImportSecondaryApprover(sec.EmpCode, sec.ApproverLevelId, sec.ApproverEmpCode);
            Assert.Equal("HOD:Chitra/Bala", Approvers(10));
        }

        // Workload: an approver's team at a level, with the requests waiting on him, is handed to
        // another approver, and handed back to the first when the hand-over is reverted.
        [Fact]
        public void WorkloadIsHandedOverAndBack()
        {
            int hod = HodRule();
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (10," + hod + ",20), (11," + hod + ",20)");
            // One pending request of employee 10 is waiting on approver 20. The hand-over must
            // move it.
            db.Exec("delete from WorkFlow_Log; insert into WorkFlow_Log (App_ID, WorkModule_ID, w_Stage, Apr_Emp_Code, Action_ID, Emp_Code, AvlbApproverList) values (800," + Module + ",1,20,0,10,',20,')");

            var load = new WorkLoad(db.Provider)
            {
                TransDt = DateTime.Today, TransTime = DateTime.Now, ApproverLevelId = hod, OldApproverCode = 20, NewApproverCode = 30, AprFlag = "T", IsRevoke = "N"
            };
            // Flag "T" hands approver 20's HOD team and pending requests to 30.
            Assert.True(load.SaveWorkLoadMast());
            Assert.Equal("HOD:Chitra", Approvers(10));
            // The transfer log records both employees moved from approver 20.
            Assert.Equal(2L, Convert.ToInt64(db.Scalar("select count(*) from WorkLoad_Trans where Apr_Emp_Code = 20")));
            Assert.Equal(",30,", db.Scalar("select AvlbApproverList from WorkFlow_Log where App_ID = 800 and Apr_Emp_Code = 30"));

            // Flag "R" with the codes swapped hands the team back to 20.
            load.AprFlag = "R";
            load.OldApproverCode = 30;
            load.NewApproverCode = 20;
            Assert.True(load.SaveWorkLoadMast());
            Assert.Equal("HOD:Bala", Approvers(10));
            Assert.Equal("HOD:Bala", Approvers(11));
            Assert.Equal(",20,", db.Scalar("select AvlbApproverList from WorkFlow_Log where App_ID = 800 and Apr_Emp_Code = 20"));
        }

        // A restricted user group of a module is saved, read back, changed
        // and deleted.
        [Fact]
        public void RestrictedUserGroupIsSavedReadChangedAndDeleted()
        {
            // No ResGroupId is set, so this save creates a new group and assigns its id.
            var grp = new RestrictUserGroup(db.Provider) { WorkModule_ID = Module, ResDesc = "Plant staff", GradeAllowList = "G1,G2", BranchAllowList = "B1" };
            grp.SaveRestrictUserGroup();
            int id = grp.ResGroupId;
            Assert.NotEqual(0, id);

            var read = new RestrictUserGroup(db.Provider) { WorkModule_ID = Module, ResGroupId = id };
            // Callfill loads the saved description and allow lists into read.
            read.Callfill_RestrictUserGroup(Module, id);
            Assert.Equal("Plant staff", read.ResDesc);
            Assert.Equal("G1,G2", read.GradeAllowList);

            read.BranchAllowList = "B1,B2";
            // read now holds an existing id, so the save updates in place and the row count stays
            // 1.
            read.SaveRestrictUserGroup();
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("select count(*) from RestrictRoleMast")));
            Assert.Equal("B1,B2", db.Scalar("select BranchAllowList from RestrictRoleMast"));

            read.DeleteRestrictUserGroup();
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("select count(*) from RestrictRoleMast")));
        }

        // ApproverWorkFlow.SaveApproverInfoExtn: saving again one of an employee's secondary approvers keeps the others.
        [Fact]
        public void SecondaryApproverSavedAgainKeepsTheOthers()
        {
            int hod = HodRule();
            // Employee 10 already has secondary approvers 20 and 30 at HOD.
            db.Exec("insert into WorkFlow_EmpInfo_Extn (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (10," + hod + ",20), (10," + hod + ",30)");
            var apr = new ApproverWorkFlow(db.Provider) { ApproverLevelId = hod, ApproverEmpCode = 20 };
            // Saving 20 again must not remove 30, so both rows remain.
            Assert.True(apr.SaveApproverInfoExtn("10,"), Convert.ToString(apr.ex));
            Assert.Equal("20,30", Convert.ToString(db.Scalar("select group_concat(Apr_Emp_Code order by Apr_Emp_Code) from WorkFlow_EmpInfo_Extn where Emp_Code = 10")));
        }

        // RestrictUserGroup.SaveRestrictUserGroup: a group read by its module and id is saved in place, not as a new group.
        [Fact]
        public void RestrictedUserGroupReadByItsIdsIsSavedInPlace()
        {
            var grp = new RestrictUserGroup(db.Provider) { WorkModule_ID = Module, ResDesc = "Plant staff", GradeAllowList = "G1" };
            grp.SaveRestrictUserGroup();
            var read = new RestrictUserGroup(db.Provider);
            // The group is loaded by module and id alone. The later save must still update this
            // row rather than add a second one.
            read.Callfill_RestrictUserGroup(Module, grp.ResGroupId);
            read.GradeAllowList = "G1,G2";
            read.SaveRestrictUserGroup();
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("select count(*) from RestrictRoleMast")));
            Assert.Equal("G1,G2", db.Scalar("select GradeAllowList from RestrictRoleMast"));
        }
    }
}
