using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using BridaFen;
using Xunit;

namespace Spine.Tests
{
    // Part 006: the employee self-service portal's business layer (jobs B1-B11 of JOBS.md).
    [Collection("db")]
    public class Part006SelfServiceTests : IDisposable
    {
        private readonly SpineDb db;
        public Part006SelfServiceTests(SpineDb db) { this.db = db; db.NewSession(); }

        // The employee master is shared with the other parts' tests: take this part's employees out again.
        public void Dispose() { db.Exec("delete from EmpInfo where Emp_Code >= 9000"); }

        private static string[] Col(DataTable dt, string col) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[col])).ToArray(); }

        // A page's data source run as the page runs it: its select command with its parameters' values in order.
        private DataTable Select(SqlDataSource page)
        {
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var cmd = new MySql.Data.MySqlClient.MySqlCommand(page.SelectCommand, c);
                foreach (DictionaryEntry v in page.SelectParameters.GetValues(HttpContext.Current, null)) cmd.Parameters.AddWithValue("@p" + cmd.Parameters.Count, v.Value);
                var t = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(cmd).Fill(t);
                return t;
            }
        }

        // The portal's login: the company's row in the admin database's ServerInfo gives the
        // database and its type, and for MySQL the 60 pay columns a1..a60 (BraneBex.GSpinePayColNo).
        private void Login()
        {
            db.Exec("delete from ServerInfo where CompanyCode = 'ESS'; insert into ServerInfo (CompanyCode, CompanyName, ProviderName, DataBaseId) values ('ESS', 'Acme', '" + db.ConnStr + "', 4)");
            new WebConnection.SpineOLEDB("ESS", db.Provider);
            Assert.Equal(60, WebConnection.BraneBex.GSpinePayColNo);
        }

        // B7: the canteen's menu of a day is saved and listed per day, items joined in order.
        [Fact]
        public void MealsOfTheDayAreSavedAndListed()
        {
            var notices = new ThoughtDef(db.Provider);
            Assert.True(notices.SaveMeal(new ArrayList { "Dal", "Rice" }, new DateTime(2026, 3, 2), "Lunch"));
            Assert.True(notices.SaveMeal(new ArrayList { "Poha" }, new DateTime(2026, 3, 3), "Lunch"));
            Assert.True(notices.SaveMeal(new ArrayList { "Idli" }, new DateTime(2026, 3, 3), "Lunch"));   // a day saved again replaces its menu
            DataTable menus = notices.FillMealByDateMealType(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), "Lunch").Tables[0];
            Assert.Equal(new[] { "Dal|Rice", "Idli" }, Col(menus, "Menu"));
        }

        // B8: a label's text in a language is saved, changed and listed with the language's name.
        [Fact]
        public void LanguageLabelsAreSavedChangedAndListed()
        {
            db.Exec("insert into Lang_Mast (Lang_ID, Lang_Name) values (3, 'Hindi')");
            string err = "";
            var lang = new LangMast { Lang_Id = 3, UserKey = "lblLeave", UserValue = "Chhutti" };
            Assert.True(lang.SaveLangUserData(ref err));
            lang.UserValue = "Avkash";
            Assert.True(lang.SaveLangUserData(ref err));
            DataTable labels = lang.FillLangUserData().Tables[0];
            Assert.Equal(new[] { "Hindi|lblLeave|Avkash" }, labels.Rows.Cast<DataRow>().Select(r => r["Lang_name"] + "|" + r["userkey"] + "|" + r["uservalue"]));
        }

        // B8: a page's label and a message in a locale are saved (numbered), saved again (changed) and
        // read back; the employees' names in a language are listed, and the employees who have none.
        [Fact]
        public void PageLabelsMessagesAndEmployeeNamesPerLanguage()
        {
            db.Exec("insert into LocalizationMast (LocId, LocalName) values (2, 'Hindi')");
            var label = new LangMast { LabelName = "lblFromDate", LabelValue = "From", UserLabelName = "Se", LocId = 2, MenuSrNo = 9821 };
            Assert.True(label.SaveLabelInfo());
            label.UserLabelName = "Tithi se";
            Assert.True(label.SaveLabelInfo());
            Assert.Equal(label.LabelInfoId, label.CheckWhetherExists("lblFromDate", 2, 9821));
            var read = new LangMast();
            read.GetItemLabelInfo(label.LabelInfoId);
            Assert.Equal(("lblFromDate", "Tithi se", 9821), (read.LabelName, read.UserLabelName, read.MenuSrNo));
            var msg = new LangMast { MsgName = "Saved", MsgCode = "M01", LocId = 2, MsgValue = "Saheja gaya" };
            Assert.True(msg.SaveMessageInfo());
            msg.MsgValue = "Surakshit";
            Assert.True(msg.SaveMessageInfo());
            Assert.Equal(msg.MsgId, msg.CheckWhetherMsgLabelExists("Saved", 2, "M01"));
            Assert.Equal("Surakshit", db.Scalar("select MsgValue from MessageInfo where MsgId = " + msg.MsgId));

            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, EmpStatus) values (9086, 'B8-1', 'Devi', 'Y', 'A'), (9087, 'B8-2', 'Eshan', 'Y', 'A')");
            db.Exec("insert into empinfo_Lang (emp_code, Lang_id, lemp_name) values (9086, 3, 'Devi ji')");
            DataTable named = new LangMast().GetEmployeeLangList("3", "1").Tables[0], unnamed = new LangMast().GetEmployeeLangList("3", "0").Tables[0];
            Assert.Equal(new[] { "B8-1|Devi ji" }, named.Rows.Cast<DataRow>().Select(r => r["emp_t_code"] + "|" + r["lemp_name"]));
            Assert.Equal((false, true), (Col(unnamed, "emp_t_code").Contains("B8-1"), Col(unnamed, "emp_t_code").Contains("B8-2")));
        }

        // B9: the organisation chart is saved and read by level with each head's name and designation;
        // read through its view down from a head, up from an employee, and whole; an employee moved
        // to a new code keeps his place in it.
        [Fact]
        public void OrganisationChartIsSavedAndReadByLevel()
        {
            db.Exec("insert into DesigMaster (DesigId, DesigName) values (901, 'Director'), (902, 'Manager')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, DesigId, EmpStatus, do_resign) values (9001, 'B9-1', 'Asha', 901, 'A', '2099-12-31'), " +
                    "(9002, 'B9-2', 'Ravi', 902, 'A', '2099-12-31'), (9003, 'B9-3', 'Meena', 902, 'A', '2099-12-31'), (9004, 'B9-4', 'Ravi K', 902, 'A', '2099-12-31')");
            var chart = new OrgChartInfo(db.Provider);
            foreach (var (emp, head, level) in new[] { (9001, 9001, 1), (9002, 9001, 2), (9003, 9001, 3), (9003, 9002, 3) })
            {
                chart.EmpCode = emp; chart.HeadEmpCode = head; chart.EmpLevelId = level;
                chart.SaveChartData();
            }
            Assert.Equal(1, chart.GetChildCount(9001));   // Meena moved under Ravi: saved again, updated
            Assert.Equal(1, chart.GetChildCount(9002));
            DataView level3 = chart.GetOrganizationChart(3);
            Assert.Equal(new[] { "Meena|Manager|Ravi|Manager" }, level3.Table.Rows.Cast<DataRow>().Select(r => r["emp_name"] + "|" + r["DesigName"] + "|" + r["ApproverEmpName"] + "|" + r["ApproverDesigName"]));

            Func<string, string, string[]> view = (emp, direction) => chart.GetOrganizationChartWithView(emp, direction).Table.Rows.Cast<DataRow>()
                .Where(r => Convert.ToInt32(r["Emp_Code"]) >= 9001 && Convert.ToInt32(r["Emp_Code"]) <= 9004).Select(r => r["emp_name"] + "|" + r["ApproverEmpName"]).ToArray();
            Assert.Equal(new[] { "Asha|Asha", "Ravi|Asha", "Meena|Ravi" }, view("9001", "D"));
            Assert.Equal(new[] { "Asha|Asha", "Ravi|Asha", "Meena|Ravi" }, view("9003", "U"));
            Assert.Equal(new[] { "Asha|Asha", "Meena|Ravi", "Ravi|Asha" }, view("", "D").Distinct().OrderBy(v => v));
            chart.EmpTransfer(9002, 9004);
            Assert.Equal((0, 1, 2), (chart.GetChildCount(9002), chart.GetChildCount(9004), chart.GetEmpLevelId(9004) - 1));
            Assert.Equal(new[] { "Meena|Manager|Ravi K|Manager" }, chart.GetOrganizationChart(3).Table.Rows.Cast<DataRow>().Select(r => r["emp_name"] + "|" + r["DesigName"] + "|" + r["ApproverEmpName"] + "|" + r["ApproverDesigName"]));
        }

        // B6: a loan's ledger runs the balance through its entries and totals what was given and repaid.
        [Fact]
        public void LoanLedgerRunsTheBalance()
        {
            ESSDataFilter.SetDataFilter(0, "LoanMnthYear", db.Provider);
            ESSDataFilter.GetDataFilter(db.Provider);
            db.Exec("insert into LoanType values (1, 'Housing')");
            db.Exec("insert into Col_Mast (col_code, col_name) values ('L1', 'House Loan')");
            db.Exec("insert into EmpLoan (loan_no, emp_code, loan_code, LoanTypeId, date_taken, loan_amt, bal_loan, ins_loan, int_amount) values (61, 9061, 'L1', 1, '2025-04-10', 12000, 9000, 1000, 8.5)");
            db.Exec("insert into LoanTrans (loan_no, Dt, Amt, SalInt, EntryType) values (61, '2025-04-10', 12000, 0, 'G'), (61, '2025-05-31', 1000, 0, 'S'), (61, '2025-06-30', 1000, 0, 'S'), (61, '2025-07-15', 1000, 0, 'R')");
            var loans = new EmpLoan(db.Provider);
            DataTable summary = loans.LoanSummary(9061).Tables[0];
            Assert.Equal(new[] { "61|House Loan|Housing|9000" }, summary.Rows.Cast<DataRow>().Select(r => r["Loan No"] + "|" + r["Loan Name"] + "|" + r["Loan Type"] + "|" + r["Bal. Amt"]));
            DataTable ledger = loans.LoanLedger(61).Tables[0];
            Assert.Equal(new[] { "12000", "11000", "10000", "9000", "", "" }, Col(ledger, "Balance"));
            Assert.Equal(new[] { "Opening Balance", "Salary Deduction", "Salary Deduction", "Repaid Loan" }, Col(ledger, "Deduction Type").Take(4));
            Assert.Equal(("12000", "3000"), (Col(ledger, "Loan Given").Last(), Col(ledger, "Repaid").Last()));
        }

        // B6/B11: with the portal's loan data filter set to a month, the ledger starts there from the balance brought forward.
        [Fact]
        public void LoanDataFilterStartsTheLedgerAtItsMonth()
        {
            db.Exec("insert into LoanTrans (loan_no, Dt, Amt, SalInt, EntryType) values (62, '2025-04-10', 5000, 0, 'G'), (62, '2025-05-31', 500, 0, 'S'), (62, '2025-06-30', 500, 0, 'S')");
            Assert.True(ESSDataFilter.SetDataFilter(202506, "LoanMnthYear", db.Provider));
            ESSDataFilter.GetDataFilter(db.Provider);
            try
            {
                DataTable ledger = new EmpLoan(db.Provider).LoanLedger(62).Tables[0];
                Assert.Equal(new[] { "4000", "", "" }, Col(ledger, "Balance"));
            }
            finally { ESSDataFilter.SetDataFilter(0, "LoanMnthYear", db.Provider); ESSDataFilter.GetDataFilter(db.Provider); }
        }

        // B11: the portal's page visits are recorded and reported with the employee and his head.
        [Fact]
        public void PageVisitsAreRecordedAndReported()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker) values (9111, 'B11-1', 'Kiran', 'Y'), (9112, 'B11-2', 'Lata', 'Y')");
            var filter = new ESSDataFilter(db.Provider);
            filter.SaveWebStats(9111, "/ess/payslip.aspx", "Payslip", "9112");
            filter.SaveWebStats(9112, "/ess/leave.aspx", "Leave", "");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            DataTable stats = filter.getWebStats(today, today, " and empinfo.emp_code = 9111", "");
            Assert.Equal(new[] { "B11-1|Kiran|Payslip|B11-2|Lata" }, stats.Rows.Cast<DataRow>().Select(r => r["emp_t_code"] + "|" + r["emp_name"] + "|" + r["PageDesc"] + "|" + r["HODCode"] + "|" + r["HODName"]));
        }

        // B11: the page visits (module 1), the swipes with their photo and place (module 2) and the
        // daily attendance (module 3) up to a date are moved to the history tables, and from a date back; the counts are read on both sides.
        [Fact]
        public void VisitsSwipesAndDailyAttendanceAreArchivedUpToADateAndBroughtBack()
        {
            db.Exec("insert into WebStats (emp_Code, dt, PageDesc) values (9131, '2001-01-08', 'Payslip'), (9131, '2001-01-08', 'Leave'), (9131, '2001-01-10', 'Leave')");
            db.Exec("insert into Attendence (SrNo, emp_code, Dt, In_Out) values (990131, 9131, '2001-01-08', 'I'), (990132, 9131, '2001-01-08', 'O'), (990133, 9131, '2001-01-10', 'I')");
            db.Exec("insert into Attendence_img (SrNo, emp_code, Dt, EmpImage) values (990131, 9131, '2001-01-08', 'photo')");
            db.Exec("insert into LocationStatusList (TransId, emp_code, EntryDt, SrNo) values (990131, 9131, '2001-01-08', 990131)");
            db.Exec("insert into DailyAtten (emp_code, Dt, DAType1, `Portion`) values (9131, '2001-01-07', 'WO', 1), (9131, '2001-01-08', 'DP', 1), (9131, '2001-01-10', 'DP', 1)");
            var filter = new ESSDataFilter(db.Provider);
            Func<string, (string, string)> counts = module => (filter.GetRecordCountForDataTransfer(module, "2001-01-01", "2001-01-31", "0"), filter.GetRecordCountForDataTransfer(module, "2001-01-01", "2001-01-31", "1"));
            try
            {
                foreach (string module in new[] { "1", "2", "3" })
                {
                    Assert.True(filter.TransferData("2001-01-08", module, "Trns"));
                    Assert.Equal(("2", "1"), counts(module));
                    Assert.True(filter.TransferData("2001-01-01", module, "Back"));
                    Assert.Equal(("0", "3"), counts(module));
                }
                Assert.Equal((1L, 1L), (Convert.ToInt64(db.Scalar("select count(*) from Attendence_img where emp_code = 9131")), Convert.ToInt64(db.Scalar("select count(*) from LocationStatusList where emp_code = 9131"))));
            }
            finally
            {
                foreach (string table in new[] { "WebStats", "WebStatsHis", "Attendence", "AttendenceHis", "Attendence_img", "Attendence_imgHis", "LocationStatusList", "LocationStatusListHis", "DailyAtten", "DailyAttenHis" })
                    db.Exec("delete from " + table + " where emp_code = 9131");
            }
        }

        // B5: look-ups: the employee list of the active employees, the serving and the left ones, and a grade's pay settings.
        [Fact]
        public void EmployeeListAndGradeSettingsAreLookedUp()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, br_code, gr_code, do_join, do_resign) values " +
                    "(9051, 'B5-1', 'Nina', 'Y', 'PUNE', 'G1', '2020-01-01', '2099-12-31'), (9052, 'B5-2', 'Omar', 'Y', 'PUNE', 'G1', '2020-01-01', '2021-06-30'), (9053, 'B5-3', 'Pia', 'N', 'PUNE', 'G1', '2020-01-01', '2099-12-31')");
            DataTable active = SearchData.EmployeeMaster("and empinfo.br_code = 'PUNE'", db.Provider, "1").Tables[0];
            Assert.Equal(new[] { "B5-1" }, Col(active, "Employee_Code"));
            Func<string, string[]> byStatus = status => Col(SearchData.EmployeeMaster_LeftTrack("and empinfo.br_code = 'PUNE'", db.Provider, status), "Employee_Code");
            Assert.Equal(new[] { "B5-1" }, byStatus("C"));   // serving
            Assert.Equal(new[] { "B5-2" }, byStatus("L"));   // left

            db.Exec("insert into Setup (gr_code, name, code) values ('G1', 'H.R.A', 'HRA'), ('G1', 'D.A', 'DA'), ('G1', 'MEDICAL', '')");
            var grade = new GradeSetUp(db.Provider);
            grade.ReturnGradeSetup("G1");
            Assert.Equal(("HRA", "DA"), (grade.Hra, grade.DA));
            Assert.Equal("MED", grade.ReturnGradeSetup("G1", "MEDICAL", "MED"));   // an empty setting gives the default code

            db.Exec("insert into Attendence (SrNo, emp_code, UserMacName) values (990151, 9051, 'PUNE-PC'), (990152, 9052, '')");
            int col = 0;
            var page = new SqlDataSource();
            SearchData.MacName(ref col, ref page, db.Provider, "");
            string[] machines = Col(Select(page), "UserMacName");
            db.Exec("delete from Attendence where SrNo in (990151, 990152)");
            Assert.Contains("PUNE-PC", machines);
            Assert.DoesNotContain("", machines);   // a swipe with no machine's name names no machine
        }

        // B5: an HOD's fund reports: the closed batches whose funds went to his groups, and his groups.
        [Fact]
        public void FundBatchAndGroupReportsOfAnHod()
        {
            db.Exec("insert into FundBatch (FundBatchId, FundBatchName, FundTotalAmt, FundAllocationDt, Remark, IsClosed) values (51, 'Q1 welfare', 90000, '2026-01-05', 'first', 1), (52, 'Q2 welfare', 60000, '2026-04-05', 'second', 0)");
            db.Exec("insert into FundGroup (FundGroupId, FundGroupName, FundGroupRemark, Emp_Code_HOD) values (51, 'Sports club', 'games', 9054), (52, 'Library', 'books', 9055)");
            db.Exec("insert into FundBatchTrans (FundBatchId, FundGroupId) values (51, 51), (52, 51), (51, 52)");
            int col = 0;
            var page = new SqlDataSource();
            SearchData.GetFundBatchDetailsReport(ref col, ref page, db.Provider, true, "9054");
            Assert.Equal(new[] { "Q1 welfare|first" }, Select(page).Rows.Cast<DataRow>().Select(r => r["Batch Name"] + "|" + r["Remark"]));
            page = new SqlDataSource();
            SearchData.GetFundGroupDetailsReport(ref col, ref page, db.Provider, "9054");
            Assert.Equal(new[] { "Sports club|games" }, Select(page).Rows.Cast<DataRow>().Select(r => r["Group Name"] + "|" + r["Remark"]));
        }

        // B10: the report writer offers the employee master's fields (each with its table), lists the
        // employee report designs saved and reads one's fields; it reports the chosen fields of
        // employees, pay columns under their names.
        [Fact]
        public void ReportWriterReportsChosenFields()
        {
            db.Exec("insert into StateMast values (27, 'Maharashtra')");
            db.Exec("insert into EmpBranch (Branch, State_ID, Checker) values ('B10', 27, 'Y')");
            db.Exec("insert into Col_Mast (col_code, col_name) values ('basic', 'Basic Salary')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, br_code) values (9101, 'B10-1', 'Ira', 'B10'), (9102, 'B10-2', 'Jai', 'B10')");
            db.Exec("insert into EmpPay (emp_code, BASIC) values (9101, 25000), (9102, 30000)");
            DataTable report = new EmployeeReportWriter(db.Provider).ViewReport("EmpPay", "EmpPay", "empinfo.emp_t_code, empinfo.emp_name, EmpPay.basic,", " and empinfo.br_code = 'B10' order by empinfo.emp_code").Tables[0];
            Assert.Equal(new[] { "Employee Code", "Employee Name", "Basic Salary" }, report.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "B10-1|Ira|25000", "B10-2|Jai|30000" }, report.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));

            var writer = new EmployeeReportWriter(db.Provider);
            string[] fields = writer.MasterFieldList().Rows.Cast<DataRow>().Select(r => r["FieldLabel"] + "|" + r["FieldName"] + "|" + r["TableName"]).ToArray();
            Assert.Equal(("Employee Name|emp_name|empinfo", "Age|age|empinfo"), (fields[0], fields.Single(f => f.Contains("|age|"))));
            Assert.Contains("State|State_Name|StateMast", fields);
            db.Exec("insert into set_mas (Srno, SettingName, Title1, Title2, Title3, EntryType) values (1, 'Staff list', 'Acme', 'Staff', '', 'E'), (2, 'Payroll', 'Acme', '', '', 'P')");
            db.Exec("insert into set_det (Srno, FieldName, ColumnName, OrderID, SortID, HideCol, BreakCol) values (1, 'emp_t_code', 'empinfo.emp_t_code', 1, 0, 0, 12), (1, 'basic', 'EmpPay.basic', 2, 0, 0, 12)");
            Assert.Equal(new[] { "Staff list|Staff|1" }, writer.DesignReportList().Tables[0].Rows.Cast<DataRow>().Select(r => r["SettingName"] + "|" + r["Report_Title2"] + "|" + r["Serial_Number"]));
            string selected = "", tab = "", module = "";
            writer.RetriveReportSett(1, ref selected, ref tab, ref module);
            Assert.Equal(("empinfo.emp_t_code,EmpPay.basic", "emppay", "EmpPay"), (selected, tab, module));
        }

        // B1: the home page's work anniversaries of the serving employees, by month and day; the
        // portal setting can make them count from the group joining date.
        [Fact]
        public void HomePageListsWorkAnniversaries()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, dept, do_join, groupjoindt, do_resign) values " +
                    "(9011, 'B1-1', 'Uma', 'Y', 'HR', '2019-03-07', '2015-11-20', '2099-12-31'), (9012, 'B1-2', 'Vik', 'Y', 'HR', '2018-12-25', null, '2020-01-31')");
            Func<string[]> anniversaries = () => new HomePageComp().EmpAnniversaryDayReminders(" and empinfo.dept = 'HR'").Tables[0]
                .Rows.Cast<DataRow>().Select(r => r["emp_t_code"] + "|" + r["mday"] + "|" + r["mType"]).ToArray();
            Assert.Equal(new[] { "B1-1|307|W" }, anniversaries());   // Vik has left
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('ShowWorkAnniversaryAsPer', 'GroupJoiningDate', 'OtherWebSetUp')");
            try { Assert.Equal(new[] { "B1-1|1120|W" }, anniversaries()); }
            finally { db.Exec("delete from UserSetup where SetupType = 'ShowWorkAnniversaryAsPer'"); }
        }

        // B1: the home page's birthdays and wedding anniversaries of the employees still serving, by month and day.
        [Fact]
        public void HomePageListsBirthdaysAndWeddingAnniversaries()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, do_birth, do_left) values (9015, 'B1-5', 'Yamini', '1990-03-07', '2099-12-31'), (9016, 'B1-6', 'Zubin', '1985-12-25', '2020-12-31')");
            db.Exec("insert into PersonalDetail (Emp_code, AnvDt) values (9015, '2015-11-02'), (9016, '2012-02-03')");
            DataTable days = new HomePageComp().BirthDayReminders().Tables[0];
            Assert.Equal(new[] { "9015|B|307", "9015|A|1102" }, days.Rows.Cast<DataRow>().Where(r => new[] { 9015, 9016 }.Contains(Convert.ToInt32(r["emp_code"])))
                .Select(r => r["emp_code"] + "|" + r["mType"] + "|" + r["mday"]));   // Zubin has left
        }

        // B1: the home page's day: today's birthdays, wedding and work anniversaries of the employees
        // of the company still serving; withdrawing the leave requests takes their workflow log with them.
        [Fact]
        public void HomePageListsTodaysAnniversariesAndWithdrawsLeaveRequests()
        {
            string md = DateTime.Today.ToString("-MM-dd");
            db.Exec("insert into user_info (Compid) values (17)");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, CompId, do_birth, do_join, do_resign) values " +
                    "(9017, 'B1-7', 'Anil', 17, '1992" + md + "', '2020" + md + "', '2099-12-31'), (9018, 'B1-8', 'Bela', 17, '1988" + md + "', '2020-01-01', '2020-12-31')");
            db.Exec("insert into PersonalDetail (Emp_code, AnvDt) values (9017, '2016" + md + "')");
            try { Assert.Equal(new[] { "Anil|A", "Anil|B", "Anil|W" }, new HomePageComp().GetBirthDayAndWorkAnniversary().Rows.Cast<DataRow>().Select(r => r["emp_name"] + "|" + r["Type"]).OrderBy(v => v)); }
            finally { db.Exec("delete from user_info where Compid = 17"); }

            db.Exec("insert into leavetrans (TransNo, emp_code, LeaveType, UserAppType) values (9017, 9017, '---', 'PL'), (9018, 9017, 'O', 'OD')");
            db.Exec("insert into workflow_log (App_ID, WorkModule_ID, w_Stage) values (9017, 1, 1), (9018, 1, 1)");
            Assert.True(new HomePageComp().DeleteforLeave());
            Assert.Equal(("9018", "9018"), (db.Scalar("select group_concat(TransNo) from leavetrans where TransNo in (9017, 9018)"), db.Scalar("select group_concat(App_ID) from workflow_log where App_ID in (9017, 9018)")));
            db.Exec("delete from leavetrans where TransNo = 9018; delete from workflow_log where App_ID = 9018");
        }

        // B1: the approver's home page counts what waits for him: an employee's swipe request goes
        // to his HOD through the workflow and is on the HOD's pending approvals, not on the employee's.
        // The employee's own list counts his pending request and the appraisals open to his PMS category.
        [Fact]
        public void ApproverPendingListCountsTheRequestWaitingForHim()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, PMSCategoryId) values (9013, 'B1-3', 'Wasim', 'Y', 2), (9014, 'B1-4', 'Xena', 'Y', 1)");
            db.Exec("insert into AppraisalPeriod (PeriodId, IsActive, PMSCategoryIDs) values (9131, 1, '1,2'), (9132, 1, '3'), (9133, 1, null)");
            db.Exec("insert into AppraisalMast (PeriodId, emp_code, IsActive) values (9131, 0, 1), (9132, 0, 1), (9133, 9013, 1)");
            db.Exec("insert ignore into WorkModule_Mast (WorkModule_ID, WorkModule_Name) values (10, 'Swipe Request')");
            db.Exec("delete from Aprlevel_Mast; delete from WorkFlow_Rule; delete from WorkFlow_EmpInfo; delete from WorkFlow_EmpInfo_Extn; delete from WorkFlow_Log");
            db.Exec("insert into Aprlevel_Mast (Apr_level_Id, Apr_level_Name) values (1, 'Self'), (2, 'HOD')");
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (9013, 1, 9013), (9013, 2, 9014)");
            new SpineWorkFlow.WorkFlowRules(db.Provider) { Apr_level_Id = 2, TimeLimit = 3, OnPending = 2, OnApproved = 1, OnCancel = 1, AppType = "" }.SaveWorkFlowRule((int)SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest, 0);
            var req = new ValsaRel.SwipeRequest(db.Provider) { EmpCode = 9013, App_date = new DateTime(2026, 2, 4), FromDate = new DateTime(2026, 2, 4), InOutMode = "B", SwipeReqType = 0,
                InTime = new DateTime(1900, 1, 1, 9, 0, 0), OutTime = new DateTime(1900, 1, 1, 18, 0, 0), Remark = "card left home", AppStatus = "I" };
            Assert.True(req.SaveSwipeRequest(), "" + req.ex);
            Func<int, bool, string[]> pending = (emp, approver) => new HomePageComp().ApproverPendingList(emp, approver, false).Tables[0].Rows.Cast<DataRow>()
                .Where(r => r["mCount"] != DBNull.Value).Select(r => r["WorkModule_Name"] + "|" + r["mCount"]).ToArray();
            Assert.Equal(new[] { "Swipe Request|1" }, pending(9014, true));
            Assert.Empty(pending(9013, true));
            Assert.Equal(new[] { "Swipe Request|1", "PMS|2", "PMS1|0" }, pending(9013, false));
        }

        // B2: an employee opens a request to edit his family members: they are copied into the
        // request, read back, and the request stays pending once saved.
        [Fact]
        public void FamilyEditRequestIsOpenedAndStaysPending()
        {
            db.Exec("insert into FamilyMem (mem_id, emp_code, SrNo, MemName, DOB, Relation, age) values (9201, 9021, 1, 'Sara', '1990-05-04', 'Spouse', 35)");
            var edit = new EmpInfoEdit(db.Provider);
            int reqId = edit.CopyFamilyMemInReq(9021);
            Assert.True(reqId > 0);
            int srNo = Convert.ToInt32(db.Scalar("select SrNo from FamilyMemReq where RequestId = " + reqId));
            var read = new EmpInfoEdit(db.Provider);
            read.FillFamilyMemReq(srNo);
            Assert.Equal(("Sara", "Spouse", new DateTime(1990, 5, 4), "OD"), (read.MemName, read.Relation, read.DOB.Value, read.FamilyMem_RecordStatus));

            Assert.True(edit.UpdateRequestStatus(reqId, "SV"));
            Assert.True(edit.checkPendingRequest(9021, 123, "P"));
        }

        // B2: a request the employee never saved (RecordStatus NW) is thrown away with its rows when he comes back.
        [Fact]
        public void UnsavedEditRequestIsDiscarded()
        {
            db.Exec("insert into FamilyMem (mem_id, emp_code, SrNo, MemName, Relation) values (9202, 9022, 1, 'Dev', 'Son')");
            var edit = new EmpInfoEdit(db.Provider);
            int reqId = edit.CopyFamilyMemInReq(9022);
            Assert.False(edit.checkPendingRequest(9022, 123, "P"));
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("select count(*) from FamilyMemReq where RequestId = " + reqId)));
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("select count(*) from TempUpdateReq where RequestId = " + reqId)));
        }

        // B3, after the portal's login: the payslip's months are those published to the portal (its
        // years those processed), and its allowances are the month's amounts of each pay column,
        // supplementary pay on a line of its own (or left out when the portal setting says so),
        // empty lines left out. Its days paid are the days present and on leave less the
        // supplementary days and, his grade counting them so (W), the weekly offs; the
        // supplementary days are shown added. Its leave balances are the leave year's opening plus
        // the months' credits less the leave taken and encashed, up to the payslip's month.
        [Fact]
        public void PayslipListsPublishedMonthsAndAllowances()
        {
            Login();
            db.Exec("insert into Atten (emp_code, mnth_year, year, webflag, priv_leave, priv_increm, plench, cas_leave) values " +
                    "(9031, 202602, 2026, 1, 1, 1.5, 0, 1), (9031, 202603, 2026, 1, 2, 1.5, 3, 0), (9031, 202604, 2026, 0, 5, 1.5, 0, 0)");
            db.Exec("insert into leave_mast (emp_code, year1, year2, priv_leave, cas_leave) values (9031, 202601, 202612, 10, 6)");
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, supsubtype, intype, ColOrder, slip, new_basic, a1, a2, a3) values " +
                    "(9031, 202603, 'a1', 'HRA', '', '', 'A', 1, 1, 0, 5000, 0, 0), (9031, 202603, 'a2', 'Conveyance', '', '', 'A', 2, 1, 0, 0, 1600, 0), " +
                    "(9031, 202603, 'a3', 'Bonus', '', '', 'A', 3, 1, 0, 0, 0, 0), (9031, 202603, 'a1', 'HRA', 'S', 'N', 'A', 1, 1, 0, 1000, 0, 0)");
            db.Exec("insert into EmpGrade (GradeId, Grade, WklyOff) values (31, 'G31', 'W')");
            db.Exec("insert into PayslipLeave (emp_code, SalYear, SupType, supSubtype, wkly_off, tot_day, day_present, paid_holiday, sk_leave, cas_leave) values " +
                    "(9031, 202603, '', '', 5, 31, 22, 1, 1, 2), (9031, 202603, 'S', 'N', 0, 0, 1, 0, 0, 0)");
            try
            {
                var slip = new Payslip(db.Provider);
                Assert.Equal(new[] { "202603", "202602" }, Col(slip.FillPeriod(9031).Tables[0], "mnth_year"));
                Assert.Equal(202604, slip.LastProcessMonth(9031, 202601, 202612));
                Assert.Contains("2026", Col(slip.FillAllPeriod(), "year"));
                slip.EmpCode = 9031; slip.Grade = "G31"; slip.MnthYear = 202603;
                slip.LeaveBalanceDetails();
                Assert.Equal(("19.00 + 1.00", "15.00 + 1.00"), (slip.DaysPaid, slip.DaysPresent));
                Assert.Equal((7f, 5f), (slip.BalPL, slip.BalCL));
                Func<string[]> allowances = () => new Payslip(db.Provider).PayslipAllow(9031, 202603).Tables[0].Rows.Cast<DataRow>().Select(r => r["col_name"] + "|" + r["AllowVal"]).ToArray();
                Assert.Equal(new[] { "HRA-Supplementary|1000", "HRA|4000", "Conveyance|1600" }, allowances());
                db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('WebAddSupplimen', '0', 'WebSetting')");
                Assert.Equal(new[] { "HRA|4000", "Conveyance|1600" }, allowances());
            }
            finally { db.Exec("delete from UserSetup where SetupType = 'WebAddSupplimen'"); }
        }

        // B3: the years in which leave adjustments and encashments were asked for (the payslip's year list).
        [Fact]
        public void LeaveAdjustmentYearsAreListed()
        {
            db.Exec("insert into LeaveAdjTrans (TransNo, RequestDt, AdjType) values (9032, '1998-05-01', 1), (9033, '1999-05-01', 2), (9034, '1999-06-01', 1)");
            Assert.Equal(new[] { "1998", "1999" }, Col(new Payslip(db.Provider).DistinctYearForLeaveAdj().Tables[0], "DistinctYear").Where(y => y.StartsWith("199")));
            db.Exec("delete from LeaveAdjTrans where TransNo between 9032 and 9034");
        }

        private static readonly string NewRegimeSlabs2526 = "insert into TaxSlabNew values (2025, 2026, 0, 300000, 0, 0, 4, 0), (2025, 2026, 300001, 700000, 5, 0, 4, 0), " +
            "(2025, 2026, 700001, 1000000, 10, 0, 4, 0), (2025, 2026, 1000001, 99999999, 15, 0, 4, 0)";

        private Hashtable Tax(double income, double rebate = 25000)
        {
            return new TaxProjection(db.Provider).CalculateIncomeTax_1415(income, 202504, 202603, "2526", 1, ref rebate);
        }

        // B4: the tax projection's income tax runs the income through the year's slabs and adds the cess.
        [Fact]
        public void IncomeTaxIsComputedFromTheSlabs()
        {
            db.Exec("delete from TaxSlabNew");
            db.Exec(NewRegimeSlabs2526);
            Hashtable tax = Tax(900000);
            Assert.Equal((40000.0, 1600.0), (Convert.ToDouble(tax["TaxAmt"]), Convert.ToDouble(tax["CessAmt"])));
        }

        // B4: at the rebate limit the tax is rebated away; a rupee above it, marginal relief caps the tax at that rupee.
        [Fact]
        public void RebateLimitIsASlabBoundaryWithMarginalRelief()
        {
            db.Exec("delete from TaxSlabNew");
            db.Exec(NewRegimeSlabs2526);
            Assert.Equal(0.0, Convert.ToDouble(Tax(700000)["TaxAmt"]));
            Assert.Equal(1.0, Convert.ToDouble(Tax(700001)["TaxAmt"]));
            Assert.Equal(20000.0, Convert.ToDouble(Tax(700000, 0)["TaxAmt"]));   // no rebate given, the slab's tax stands
        }

        // B4: an employee declares his 80C investment and the rent he pays. The investment counts
        // in the projection once HR accepts it, at the amount accepted; the rent (for the HRA
        // exemption) counts as declared until HR passes an amount, and the rent proof lists it under the landlord.
        [Fact]
        public void DeclaredInvestmentAndRentCountInTheProjection()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, stayingin) values (9041, 'B4-1', 'Veda', 'M')");
            DateTime from = new DateTime(2025, 4, 1), to = new DateTime(2026, 3, 31);
            new TaxProjection(db.Provider) { InvestmentType = "Investment U/S 80C", WebInvestDate = new DateTime(2025, 6, 1), Narr = "PPF", WebInvestAmt = 150000 }.AddPerks(9041, 0);
            new TaxProjection(db.Provider) { InvestmentType = "Rent paid ( For HRA Exemption )", WebInvestDate = from, Narr = "Flat", WebInvestAmt = 240000, HOwnerName = "Mr Rao" }.AddPerks(9041, 0);
            var tax = new TaxProjection(db.Provider);
            Assert.Equal((0.0, 240000.0), (tax.GetInvestmentUsedAmt(9041, "Investment U/S 80C", "dec", from, to), tax.GetRentPaidAmt(9041, "dec", from, to)));
            Func<string, int> srNo = type => Convert.ToInt32(db.Scalar("select sr_no from Expenses where emp_code = 9041 and type = '" + type + "'"));
            Assert.True(new HomePageComp().UpdateWebPerksAmt(srNo("M"), "Declared", 120000, 150000, "Accept", "receipt for 1.2 lakh", ""));
            Assert.True(new HomePageComp().UpdateWebPerksAmt(srNo("P"), "Declared", 200000, 240000, "Accept", "", ""));
            Assert.Equal((120000.0, 200000.0), (tax.GetInvestmentUsedAmt(9041, "Investment U/S 80C", "dec", from, to), tax.GetRentPaidAmt(9041, "dec", from, to)));
            DataTable proof = tax.HRAReport(9041, "2025-04-01", "2026-03-31", "dec");
            Assert.Equal(new[] { "Mr Rao|200000" }, proof.Rows.Cast<DataRow>().Select(r => r["HOwnerName"] + "|" + Convert.ToDouble(r["Rent"])));
            Assert.Equal("M", db.Scalar("select stayingin from Expenses where type = 'P' and emp_code = 9041"));   // the rent's city class, from the employee
        }

        // An employee of grade gr (HRA paid as a1, D.A as a2 if named) with attendance over the financial
        // year 2025-26: the months of the projection.
        private string[] ProjectionEmployee(int code, string tCode, string name, string gr, string birth, string da = null)
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, gr_code, do_join, do_resign, do_birth) values (" + code + ", '" + tCode + "', '" + name + "', 'Y', '" + gr + "', '2020-01-01', '2099-12-31', '" + birth + "')");
            db.Exec("insert into Setup (gr_code, name, code) values ('" + gr + "', 'H.R.A', 'a1'), " + (da == null ? "" : "('" + gr + "', '" + da + "', 'a2'), ") + "('" + gr + "', 'ExcludeAccomodation', '')");
            string[] months = Enumerable.Range(0, 12).Select(i => new DateTime(2025, 4, 1).AddMonths(i).ToString("yyyyMM")).ToArray();
            db.Exec("insert into Atten (emp_code, mnth_year, webflag) values " + string.Join(",", months.Select(m => "(" + code + ", " + m + ", 1)")));
            return months;
        }

        // B4: the year's projection from the months' pay and what HR accepted: the HRA exemption is
        // the least of the HRA received (240000), the rent over a tenth of the basic (250000 - 60000)
        // and half the basic in a metro (300000); the 80C investment is carried with the perks, among
        // them the car the employer provides and runs for official and private use (small engine: 1800 a month).
        [Fact]
        public void ProjectionComputesHraExemptionAndInvestment()
        {
            string[] months = ProjectionEmployee(9042, "B4-2", "Yash", "G42", "1990-01-01", "D.A");
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, intype, new_basic, a1, a2, a3, taxable, Webflag, ex_limit, loan_part, tax_percent, f_slab) values " + string.Join(",", months.Select(m =>
                "(9042, " + m + ", 'new_basic', 'Basic', '', '', 50000, 0, 0, 0, 1, 1, 0, 0, 0, ''), (9042, " + m + ", 'a1', 'HRA', '', '', 0, 20000, 0, 0, 1, 1, 0, 0, 0, '')")));
            db.Exec("insert into Expenses (sr_no, emp_code, dt, type, type_of_payment, stayingin, decamt) values (942, 9042, '2025-04-01', 'P', 'R', 'M', 250000), (943, 9042, '2025-06-01', 'M', 'I', '', 150000)");
            db.Exec("insert into Expenses (sr_no, emp_code, dt, type, type_of_payment, providedfor, vehiexpby, hp, driver, decamt) values (944, 9042, '2025-04-01', '1', 'V', 'B', 'R', 'L', '0', 12)");
            db.Exec("delete from UserSetup where SetupType = 'HRAExcempt'; insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('HRAExcempt', '0', 'Form16')");   // the exemption over the year
            Login();
            try
            {
                DataTable figures = new TaxProjection(db.Provider).ProjectedSalary0708(9042, 202504, 202603).Tables["ReimExemption"];
                Func<string, double> fig = name => Convert.ToDouble(figures.Select("Col_Name = '" + name + "'")[0]["Col_Amt"]);
                Assert.Equal((190000.0, 150000.0, 21600.0), (fig("HRA"), fig("Investment"), fig("Vehicle")));
            }
            finally { db.Exec("delete from UserSetup where SetupType = 'HRAExcempt'"); }
        }

        // B4, after the portal's login: with half the year processed, the projection carries the pay
        // as it stands (EmpPay, the grade's taxable columns) over the six months to come, takes in
        // the previous employer's salary, and lists each processed month's TDS (the grade's column
        // a60): supplementary pay adjusted into May (300) comes out of May and goes to June, when paid.
        [Fact]
        public void ProjectionCarriesThePayOverTheMonthsToCome()
        {
            Login();
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, gr_code, do_join, do_resign, do_birth) values (9044, 'B4-4', 'Zoya', 'Y', 'G44', '2020-01-01', '2099-12-31', '1990-01-01')");
            db.Exec("insert into Setup (gr_code, name, code) values ('G44', 'H.R.A', 'a1'), ('G44', 'TDS', 'a60'), ('G44', 'ExcludeAccomodation', '')");   // the payroll keeps a grade's empty settings too
            string[] months = Enumerable.Range(0, 6).Select(i => new DateTime(2025, 4, 1).AddMonths(i).ToString("yyyyMM")).ToArray();
            db.Exec("insert into Atten (emp_code, mnth_year, webflag, gr_code, a60) values " + string.Join(",", months.Select((m, i) => "(9044, " + m + ", 1, 'G44', " + (i < 2 ? 2000 : 2500) + ")")));
            db.Exec("insert into Suplimen (emp_code, gr_code, AdjustIn, PaidIn, SupType, a60) values (9044, 'G44', 202505, 202506, 'A', 300)");
            db.Exec("insert into EmpPay (emp_code, gr_code, new_basic, a1) values (9044, 'G44', 50000, 20000)");
            db.Exec("insert into Col_Mast (gr_code, col_code, col_name, taxable, month_daily) values ('G44', 'a1', 'HRA', 1, 'M')");
            db.Exec("insert into PrevSal (emp_code, fromfy, tofy, totalbasic, TDS) values (9044, 2025, 2026, 80000, 6000)");
            var tax = new TaxProjection(db.Provider);
            DataSet figures = tax.ProjectedSalary0708(9044, 202504, 202603);
            Assert.Equal(new[] { "a1|120000", "New_basic|300000" }, figures.Tables["ActualTotalAllowance"].Rows.Cast<DataRow>().Select(r => r["col_code"] + "|" + r["ProjAmt"]));
            Assert.Equal((80000f, 6000f), (tax.PrevBasic, tax.PrevTDS));
            Assert.Equal(new[] { 2000.0, 1700, 2800, 2500, 2500, 2500 }, figures.Tables["dtAllMonthTDS"].Rows[0].ItemArray.Select(Convert.ToDouble));
        }

        // B4: the declarations an employee may copy into proofs: those of the year with an amount
        // declared and no proof amount yet, not themselves copies.
        [Fact]
        public void DeclarationsToCopyAreListed()
        {
            db.Exec("insert into Expenses (sr_no, emp_code, dt, type, type_of_payment, decamt, WebMadeAmt, RefSr_no) values (945, 9045, '2025-06-01', 'M', 'I', 150000, 0, null), " +
                    "(946, 9045, '2025-06-02', 'M', 'I', 50000, 0, 945), (947, 9045, '2025-07-01', 'M', 'I', 20000, 20000, null), (948, 9045, '2025-08-01', 'M', 'I', 0, 0, null), (949, 9045, '2024-08-01', 'M', 'I', 1000, 0, null)");
            var list = new System.Web.UI.WebControls.SqlDataSource();
            new TaxProjection(db.Provider).FillCopyInvestmentEntries(9045, "2025-04-01", "2026-03-31", ref list);
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var cmd = new MySql.Data.MySqlClient.MySqlCommand(list.SelectCommand, c);
                foreach (System.Web.UI.WebControls.Parameter p in list.SelectParameters) cmd.Parameters.AddWithValue(p.Name, p.DefaultValue);
                var rows = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(cmd).Fill(rows);
                Assert.Equal(new[] { "945" }, Col(rows, "sr_no"));
            }
        }

        // B4: a declaration HR rejects no longer counts, and its narration keeps the amount declared.
        [Fact]
        public void RejectedDeclarationNoLongerCounts()
        {
            DateTime from = new DateTime(2025, 4, 1), to = new DateTime(2026, 3, 31);
            new TaxProjection(db.Provider) { InvestmentType = "Deduction U/S 80E", WebInvestDate = new DateTime(2025, 7, 1), Narr = "Study loan", WebInvestAmt = 30000 }.AddPerks(9043, 0);
            int srNo = Convert.ToInt32(db.Scalar("select sr_no from Expenses where emp_code = 9043"));
            Assert.True(new HomePageComp().UpdateWebPerksAmt(srNo, "Declared", 30000, 30000, "Accept", "", ""));
            Assert.Equal(30000.0, new TaxProjection(db.Provider).GetInvestmentUsedAmt(9043, "Deduction U/S 80E", "dec", from, to));
            Assert.True(new HomePageComp().UpdateWebPerksAmt(srNo, "Declared", 30000, 30000, "Reject", "no certificate", ""));
            Assert.Equal(0.0, new TaxProjection(db.Provider).GetInvestmentUsedAmt(9043, "Deduction U/S 80E", "dec", from, to));
            Assert.Equal("Study loan Org. Dec Amt 30000", db.Scalar("select nar from Expenses where sr_no = " + srNo));
        }

        // B7/B1: a poll published for a grade is the poll of the day of that grade's employees
        // only; their votes are counted and each employee votes once.
        [Fact]
        public void GradePollIsShownToItsGradeAndVotesAreCounted()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, GradeId) values (9071, 'B7-1', 'Gita', 1), (9072, 'B7-2', 'Hari', 2)");
            var notices = new ThoughtDef(db.Provider) { FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(1), PollType = 1,
                PollText = "Canteen at one?", OptType1 = "Yes", OptType2 = "No", OptType3 = "", OptType4 = "", GradeIds = "1" };
            Assert.True(notices.SavePoll());
            Assert.Null(new HomePageComp().PollOfTheDay(DateTime.Today, 9072));
            var home = new HomePageComp();
            Assert.NotNull(home.PollOfTheDay(DateTime.Today, 9071));
            Assert.Equal("Canteen at one?", home.mPollText);
            Assert.False(new HomePageComp().CheckPoll(notices.PollId, 9071));
            Assert.True(home.UpdatePoll("OptVal1", home.mPollID, 9071));
            Assert.True(new HomePageComp().CheckPoll(notices.PollId, 9071));
            Assert.Equal(1, new HomePageComp().TotalVoteCount(notices.PollId));
            Assert.False(home.UpdatePoll("OptVal1; delete from PollMast", home.mPollID, 9071));   // only an option column may be counted
        }

        // B6: an employee's reimbursement heads of the year (also as the portal's page lists them),
        // and the amount exempted from tax: by the bills given (made) or as declared; the vouchers of
        // a head, its use month by month (supplementary pay added in the month paid), and the grade's
        // heads projected for tax.
        [Fact]
        public void ReimbursementHeadsAndExemptionAreRead()
        {
            db.Exec("insert into Col_Mast (gr_code, col_code, col_name) values ('G6', 'r1', 'Medical'), ('G6', 'r2', 'Fuel')");
            db.Exec("insert into Reim_Mas (emp_code, gr_code, col_code, Year1, Year2, OpBal, YearAmt, Used_amount, Bal_amount, AvailableBal, AvailableAmt, SupportingAmt, TaxDecAmt) values " +
                    "(9063, 'G6', 'r1', 2025, 2026, 0, 15000, 5000, 10000, 10000, 15000, 4200, 15000), (9063, 'G6', 'r2', 2025, 2026, 1000, 24000, 24000, 1000, 1000, 25000, 0, 0)");
            var reim = new ReimMast(db.Provider);
            DataTable heads = reim.GetReimDetails(9063, "G6", 2025, 2026).Tables[0];
            Assert.Equal(new[] { "Medical|15000|5000|10000", "Fuel|24000|24000|1000" }, heads.Rows.Cast<DataRow>().Select(r => r["PaymentHead"] + "|" + r["Yr_amt"] + "|" + r["Used_amount"] + "|" + r["Bal_amount"]));
            Assert.Equal(4200, reim.ReimExemptionAmt(9063, 2025, "r1", "Made"));
            Assert.Equal(15000, reim.ReimExemptionAmt(9063, 2025, "r1", "Declared"));
            Assert.Equal(4200, reim.ReimExemptionAmt(9063, 2025, "r1", "Declared", "1"));   // the setting to exempt what was actually given

            HttpContext.Current.Session["EmpCode"] = 9063;
            var page = new SqlDataSource();
            reim.FromYear = 2025; reim.ToYear = 2026;
            reim.GetReimDetails(ref page);
            Assert.Equal(new[] { "Medical|10000", "Fuel|1000" }, Select(page).Rows.Cast<DataRow>().Select(r => r["PaymentHead"] + "|" + r["Bal_amount"]));
            db.Exec("insert into reim_trans (emp_code, col_code, transdate, Amt_Approve, Narration) values (9063, 'r1', '2025-05-10', 1200, 'Pharmacy'), (9063, 'r1', '2025-08-02', 3800, 'Hospital'), (9063, 'r2', '2025-05-11', 2000, 'Petrol')");
            reim.TransFromDate = new DateTime(2025, 4, 1); reim.TransToDate = new DateTime(2026, 3, 31);
            reim.ReimVouchEntry("r1", ref page);
            Assert.Equal(new[] { "Hospital|3800", "Pharmacy|1200" }, Select(page).Rows.Cast<DataRow>().Select(r => r["Remark"] + "|" + r["Claimed_Amt"]));
            db.Exec("insert into Atten (emp_code, mnth_year, mnth, a1, a2) values (9063, 202504, 4, 1250, 0), (9063, 202505, 5, 1250, 0)");
            db.Exec("insert into Suplimen (emp_code, mnth_year, PaidIn, a1, a2) values (9063, 202504, 202505, 300, 0)");
            reim.FromYear = 202504; reim.ToYear = 202603;
            reim.ReimUsed("a1", "a2", ref page);
            Assert.Equal(new[] { "April|1250", "May|1550" }, Select(page).Rows.Cast<DataRow>().Select(r => r["PaidMonth"] + "|" + r["UsedAmt"]));
            db.Exec("insert into stdreim (gr_code, col_code, ProjBasedon) values ('G6', 'r1', 1)");
            Assert.Equal(new[] { "r1|1" }, reim.GetstdReimSetting("G6").Rows.Cast<DataRow>().Select(r => r["col_code"] + "|" + r["ProjBasedon"]));
        }

        // B11: a licensed module's user list: employees who have used reimbursements become its
        // users (locked in: they have requests), the others are listed as non-users (or the serving
        // ones only); serving users are counted; the day's check finds the list's keys intact.
        [Fact]
        public void ModuleUserListIsBuiltAndCounted()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, do_resign) values (9121, 'B11-3', 'Mala', '2099-12-31'), (9122, 'B11-4', 'Nand', '2099-12-31'), (9123, 'B11-5', 'Om', '2020-01-01')");
            db.Exec("insert into WebReimMast (emp_code) values (9121), (9121), (9123)");
            var ud = new AccessUD(db.Provider, "Reimbursement");
            Assert.True(ud.GetSetNewEntries());
            DataTable users = new AccessUD(db.Provider, "Reimbursement").GetAllEmpUD(" and empinfo.emp_code between 9121 and 9123");
            Assert.Equal(new[] { "9121|1|1", "9122|0|0", "9123|1|1" }, users.Rows.Cast<DataRow>().Select(r => r["EMP_CODE"] + "|" + r["USER_VAL"] + "|" + r["ISLOCK"]).OrderBy(v => v));
            DataTable serving = new AccessUD(db.Provider, "Reimbursement").GetAllEmpUD("#do_resign# and empinfo.emp_code between 9121 and 9123");
            Assert.Equal(new[] { "9121", "9122" }, Col(serving, "EMP_CODE").OrderBy(v => v));
            Assert.Equal(TorriTix.GlobalFunctions.ServerEncodeData("91211"), db.Scalar("select Key_Val from Reim_UD where emp_code = 9121"));
            Assert.True(ud.GetUsedCount());
            Assert.Equal(1, ud.intUsedCount);   // Om has left
            Assert.True(ud.ValidateAllUsers_UD());
            string verdict = TorriTix.GlobalFunctions.ServerDecodeData(Convert.ToString(db.Scalar("select fe7af19bd10a443080f172d66 from UD_8a6b29ab23b1433fbe741a70 where bb5143c8676b435188b0f9b55 = '" + TorriTix.GlobalFunctions.ServerEncodeData("REIM_UD") + "'")));
            Assert.EndsWith("$_$True", verdict);
        }

        // B11: after the portal's login, the headlines are saved in the admin database (saved again,
        // changed) and read back; the menus of a top menu are listed with their pages and modules.
        [Fact]
        public void PortalHeadlinesAndMenusAreSavedAndListed()
        {
            Login();
            new ESSDataFilter(db.Provider) { Msg1 = "Payroll closes on the 25th", Msg2 = "", UserMsg = "Welcome" }.SaveFill_Headlines();
            new ESSDataFilter(db.Provider) { Msg1 = "Payroll closes on the 24th", Msg2 = "Holiday on Friday", UserMsg = "Welcome" }.SaveFill_Headlines();
            var read = new ESSDataFilter(db.Provider);
            read.CallFill_Headlines();
            Assert.Equal(("Payroll closes on the 24th", "Holiday on Friday", "Welcome", 1L), (read.Msg1, read.Msg2, read.UserMsg, Convert.ToInt64(db.Scalar("select count(*) from HeadlineMsg"))));

            db.Exec("insert into menu_info (SrId, menu_id, menu_title, menu_asp, menu_order, sub_menu_id, ModuleID, TopMenuId) values " +
                    "(9831, 'Q701', 'Leave', 'leave.aspx', 2, '', 'ESS', 'Q7'), (9832, 'Q702', 'Payslip', 'payslip.aspx', 1, '', 'PAY', 'Q7'), (9833, 'Q801', 'Reports', 'reports.aspx', 3, '', 'ESS', 'Q8')");
            DataTable menus = read.getMenu_Info("Q7");
            Assert.Equal(new[] { "Q702|payslip.aspx|PAY", "Q701|leave.aspx|ESS" }, menus.Rows.Cast<DataRow>().Select(r => r["menu_id"] + "|" + r["menu_asp"] + "|" + r["ModuleID"]));
        }

        // B2: an employee's new passport goes in as a request; once approved it is his personal
        // detail, read back as the profile page reads it.
        [Fact]
        public void ApprovedPassportRequestBecomesPersonalDetail()
        {
            db.Exec("insert into PersonalDetail (Emp_code, Nationality, PassportNo) values (9027, 'Indian', 'K0000001')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, CompId) values (9027, 'B2-7', 'Umar', 'Y', 27); insert into EmpUserLogin (emp_code) values (9027); insert into user_info (Compid, com_name) values (27, 'Acme')");
            string reqId = "";
            var req = new EmpInfoEdit(db.Provider) { emp_code = 9027, PassportNo = "Z1234567", PassIssuedDate = new DateTime(2024, 1, 10), PassIssuePlace = "Pune", PassImmigration = "ECNR", PassExpiryDate = new DateTime(2034, 1, 9) };
            Assert.True(req.savePassportDetailReq(ref reqId));
            Func<EmpPersonalDetail> read = () => { var p = new EmpPersonalDetail(db.Provider); p.CallFill_PersonalDetail(9027); return p; };
            Assert.Equal("K0000001", read().Passportno);   // not his until approved
            var hrList = new SqlDataSource();
            req.EmpinfoEditListHR(ref hrList, 0, 9027);   // HR's list of the edit requests of every kind
            Assert.Equal(new[] { reqId + "|B2-7" }, Select(hrList).Rows.Cast<DataRow>().Select(r => r["ReqId"] + "|" + r["emp_t_code"]));
            req.menuId = 184;
            Assert.True(req.updatePersonalDetailReq("A", Convert.ToInt32(reqId), 9025));
            var pers = read();
            Assert.Equal(("Z1234567", "Pune", "ECNR", new DateTime(2034, 1, 9), "Indian"), (pers.Passportno, pers.PPIssuePlace, pers.Emigration, pers.PPExpirydate.Value, pers.Nationality));
            DataRow letter = new EmpPersonalDetail(db.Provider).GetEmployementReportData(9027).Tables["Personaldetails"].Rows[0];   // the employment letter's data
            db.Exec("delete from EmpUserLogin where emp_code = 9027; delete from user_info where Compid = 27");
            Assert.Equal("Umar|Z1234567|Acme", letter["Emp_name"] + "|" + letter["PassportNo"] + "|" + letter["com_name"]);
        }

        // B2: an employee hands in the document of a milestone (his other details); HR's document
        // report lists it, pending, then completed once HR accepts it.
        [Fact]
        public void MilestoneDocumentIsHandedInAndReported()
        {
            db.Exec("insert into MileStoneMast (MM_ID, MM_NAME, MM_DOCFLAG) values (91, 'Degree certificate', 'Y')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker) values (9028, 'B2-8', 'Uday', 'Y')");
            db.Exec("insert into EmpMileStone (MM_ID, EMP_CODE, ME_FLAG) values (91, 9028, 1)");
            var pers = new EmpPersonalDetail(db.Provider);
            Assert.True(pers.UpdateEmpOtherDetails("degree.pdf", 91, 9028));
            Func<string, string[]> report = done => pers.EmployeeDocumentReports("", "", "", "", done, " and empinfo.emp_code = 9028", "empinfo.emp_code", "")
                .Rows.Cast<DataRow>().Select(r => r["emp_t_code"] + "|" + r["MM_NAME"] + "|" + r["ME_DOCNAME"] + "|" + r["ME_COMPLETED"]).ToArray();
            Assert.Equal(new[] { "B2-8|Degree certificate|degree.pdf|N" }, report(""));
            Assert.True(pers.UpdateEmpMileStoneAuthorizeStatus(91, 9028, "Y", "", "ok"));
            Assert.Equal(new[] { "B2-8|Degree certificate|degree.pdf|Y" }, report("Y"));
        }

        // B2: an employee asks for a portal login; the approver approves it and the employee's
        // portal access is switched on.
        [Fact]
        public void LoginRequestIsSavedAndApproved()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, WebFlag, checker, do_left) values (9024, 'B2-4', 'Ria', 0, 'Y', '2099-12-31'), (9025, 'B2-5', 'Sam', 1, 'Y', null)");
            var login = new EmpUserLogin { emp_code = 9024, userkey = "ria", CheckAgree = 1, AgreeDate = DateTime.Today, SubmitDetails = 1, SubmitDate = DateTime.Today, ApproveStatus = "P" };
            login.SaveEmpUserLogin();
            var approve = new EmpUserLogin { emp_code = 9024 };
            approve.FillEmpUserLogin();
            Assert.Equal(("ria", "P", "Ria"), (approve.userkey, approve.ApproveStatus, approve.EmpName));
            approve.emp_code_Apr = 9025; approve.ApproveDate = DateTime.Today; approve.ApproveStatus = "A"; approve.Appr_Remark = "ok";
            approve.ApproveEmpLogin();
            var read = new EmpUserLogin { emp_code = 9024 };
            read.FillEmpUserLogin();
            Assert.Equal(("A", 9025, "ok"), (read.ApproveStatus, read.emp_code_Apr, read.Appr_Remark));
            Assert.Equal(1, Convert.ToInt32(db.Scalar("select WebFlag from EmpInfo where Emp_Code = 9024")));

            // HR's e-mail and password list shows a leaving date only within the days the portal shows ahead.
            Func<object> doLeft = () => { var hr = new SqlDataSource(); new EmpInfoEdit(db.Provider).ManageEmailPasswordList(ref hr, db.Provider, " and empinfo.emp_code = 9024", "", "", ""); return Select(hr).Rows[0]["do_left"]; };
            Assert.Equal(DBNull.Value, doLeft());
            HttpContext.Current.Session["AppearEmpLeftDays"] = 30000;
            Assert.Equal(new DateTime(2099, 12, 31), doLeft());
        }

        // B2: HR lists the employees who have no weekly off yet and gives one; he leaves the list.
        [Fact]
        public void EmployeesWithoutWeeklyOffAreListedAndGivenOne()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, WklyOff) values (9231, 'B2-31', 'Xena', 'Y', ''), (9232, 'B2-32', 'Yash', 'Y', null), (9233, 'B2-33', 'Zoe', 'Y', 'SUN')");
            var edit = new EmpInfoEdit(db.Provider);
            Func<string[]> noWeeklyOff = () => { var page = new SqlDataSource(); edit.GetWeeklyOffEmpList(ref page, " and empinfo.emp_code between 9231 and 9233", "", true); return Col(Select(page), "emp_t_code"); };
            Assert.Equal(new[] { "B2-31", "B2-32" }, noWeeklyOff());
            edit.UpdateWklyOff("SAT", 9231);
            Assert.Equal(new[] { "B2-32" }, noWeeklyOff());
        }

        // B2: HR re-initiates an employee's onboarding: his identity requests are thrown away, his
        // milestone documents are to be handed in again, his login agreement is reset and his portal access switched off.
        [Fact]
        public void OnboardingIsReinitiated()
        {
            Login();
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, do_join, do_resign, WebFlag) values (9029, 'B2-9', 'Vani', 'Y', '2020-01-01', '2099-12-31', 1), (9030, 'B2-10', 'Wali', 'Y', '2020-01-01', '2099-12-31', 1)");
            db.Exec("insert into PersonalDetailReq (ReqId, Emp_code, ReqType) values (9029, 9029, 'P'), (9030, 9030, 'P')");
            db.Exec("insert into TempUpdateReq (RequestId, menuId, emp_code) values (9029, 184, 9029), (9030, 184, 9030)");
            db.Exec("insert into MileStoneMast (MM_ID, MM_NAME, MM_DOCFLAG) values (92, 'Offer letter', 'Y')");
            db.Exec("insert into EmpMileStone (MM_ID, EMP_CODE, ME_FLAG, ME_DOCNAME, ME_COMPLETED) values (92, 9029, 1, 'offer.pdf', 'Y'), (92, 9030, 1, 'offer.pdf', 'Y')");
            db.Exec("insert into Empuserlogin (Emp_Code, CheckAgree, ApproveStatus) values (9029, 1, 'A'), (9030, 1, 'A')");
            string count = "";
            Assert.True(EmpInfoEdit.Re_InitiateOnBoardActivitiesforAllEmp(db.Provider, " and empinfo.emp_code = 9029", ",I,MD,", ref count, "1"));
            Func<string, string, object> of = (cols, table) => db.Scalar("select group_concat(" + cols + " order by emp_code) from " + table + " where emp_code in (9029, 9030)");
            Assert.Equal(("1", "9030", "9030"), (count, of("emp_code", "PersonalDetailReq"), of("emp_code", "TempUpdateReq")));
            Assert.Equal(("-N,offer.pdfY", "-,A", "0,1"), (of("ifnull(ME_DOCNAME, '-'), ME_COMPLETED", "EmpMileStone"), of("ifnull(ApproveStatus, '-')", "Empuserlogin"), of("WebFlag", "EmpInfo")));
        }

        // B2: a refused login request goes back to the employee (not submitted) and gives no portal access.
        [Fact]
        public void RefusedLoginRequestIsReturned()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, WebFlag) values (9026, 'B2-6', 'Tara', 1)");
            new EmpUserLogin { emp_code = 9026, userkey = "tara", CheckAgree = 1, SubmitDetails = 1, SubmitDate = DateTime.Today, ApproveStatus = "P" }.SaveEmpUserLogin();
            new EmpUserLogin { emp_code = 9026, emp_code_Apr = 9025, ApproveDate = DateTime.Today, ApproveStatus = "R", Appr_Remark = "photo missing" }.ApproveEmpLogin();
            var read = new EmpUserLogin { emp_code = 9026 };
            read.FillEmpUserLogin();
            Assert.Equal(("R", (byte)0), (read.ApproveStatus, read.SubmitDetails));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("select WebFlag from EmpInfo where Emp_Code = 9026")));
        }

        // B7/B1: the thought of a calendar day is saved (saved again, it replaces that day's
        // thought) and the home page shows it on that day.
        [Fact]
        public void ThoughtOfTheDayIsSavedAndShown()
        {
            string msg = "";
            var notices = new ThoughtDef(db.Provider) { TipDate = new DateTime(2026, 8, 15), TipText = "Freedom is a habit." };
            Assert.True(notices.SaveThoughtMast("Aug 15", notices.TipText, "", ref msg));
            var again = new ThoughtDef(db.Provider) { TipDate = new DateTime(2026, 8, 15), TipText = "Be the change." };
            Assert.True(again.SaveThoughtMast("Aug 15", again.TipText, "", ref msg));
            Assert.Equal("Be the change.", new HomePageComp().ThoughtToday(15, 8));
            Assert.Equal("", new HomePageComp().ThoughtToday(16, 8));
        }

        // B1: the licence stays in force: whatever key the portal hands in, the licence module
        // refuses it, so the menus of the licensed reimbursement and PMS counts stay hidden.
        [Fact]
        public void LicensedMenusStayHiddenWhateverTheKey()
        {
            db.Exec("insert ignore into menu_info (SrId, menu_id, menu_title, menu_order) values (762, 'ZZ01', 'Reimbursement users', 1), (9901, 'ZZ02', 'My payslip', 2)");
            var menus = new System.Web.UI.WebControls.SqlDataSource();
            new HomePageComp { EssKey = "SPINE-ESS-FULL-2026" }.GetMenuList(ref menus, "");
            Assert.Contains("not in(762)", menus.SelectCommand);
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var shown = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(menus.SelectCommand, c).Fill(shown);
                Assert.Equal(new[] { "ZZ02" }, Col(shown, "menu_id").Where(m => m.StartsWith("ZZ")));
            }
        }

        // B7/B1: policy documents are saved (a document may be kept from the grades it lists) and
        // the home page lists an employee the documents that are his, last in order first.
        [Fact]
        public void PolicyDocumentsAreSavedAndListedToTheirEmployees()
        {
            db.Exec("insert into EmpGrade (GradeId, Grade) values (71, 'G71'), (72, 'G72')");
            db.Exec("insert into EmpDept (DeptId, Dept) values (71, 'D71')");
            db.Exec("insert into EmpBranch (Branch, BranchId) values ('B71', 71)");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, gr_code, br_code, dept) values (9073, 'B7-6', 'Ila', 'G71', 'B71', 'D71'), (9074, 'B7-7', 'Jas', 'G72', 'B71', 'D71')");
            Assert.True(new ThoughtDef(db.Provider) { DocTitle = "Leave policy", DocDesc = "Leaves of a year", DocUrl = "leave.pdf", OrderId = 1, DocType = "C", IsVisible = 1 }.SaveCompPolicyDocs());
            Assert.True(new ThoughtDef(db.Provider) { DocTitle = "Travel policy", DocDesc = "Fares", OrderId = 2, DocType = "C", Grade = "72", IsVisible = 1 }.SaveCompPolicyDocs());
            Func<int, string[]> listed = emp => Col(new HomePageComp().CompanyPolicyDocs("C", "", emp).Tables[0], "DocTitle");
            Assert.Equal(new[] { "Travel policy", "Leave policy" }, listed(9073));
            Assert.Equal(new[] { "Leave policy" }, listed(9074));   // kept from grade 72
        }

        // B7: the dashboard's new joinees (while their days run) and a reward's winners are saved and listed.
        [Fact]
        public void NewJoineesAndRewardsAreSavedAndListed()
        {
            db.Exec("insert into EmpGrade (GradeId, Grade) values (73, 'G73')");
            db.Exec("insert into EmpDept (DeptId, Dept) values (73, 'D73')");
            db.Exec("insert into EmpBranch (Branch, BranchId) values ('B73', 73)");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, gr_code, br_code, dept) values " +
                    "(9075, 'B7-8', 'Kavi', 'G73', 'B73', 'D73'), (9076, 'B7-9', 'Lina', 'G73', 'B73', 'D73'), (9077, 'B7-10', 'Mohan', 'G73', 'B73', 'D73')");
            string err = "";
            Assert.True(new ThoughtDef(db.Provider) { Type = 1, Title = "Welcome aboard", isActive = 1 }.SaveNewJoinee_Reward());
            Assert.True(new ThoughtDef(db.Provider) { ListType = 1, EmpCode = 9075, DisplayOrder = 1, NJ_StartDate = DateTime.Today.AddDays(-1), NJ_EndDate = DateTime.Today.AddDays(7) }.SaveNewJoinee_RewardsList(ref err));
            Assert.True(new ThoughtDef(db.Provider) { ListType = 1, EmpCode = 9077, DisplayOrder = 2, NJ_StartDate = DateTime.Today.AddDays(-40), NJ_EndDate = DateTime.Today.AddDays(-10) }.SaveNewJoinee_RewardsList(ref err));
            Assert.False(new ThoughtDef(db.Provider) { ListType = 1, EmpCode = 9075, DisplayOrder = 3 }.SaveNewJoinee_RewardsList(ref err));
            Assert.Equal("Employee Already Added! ", err);
            Assert.Equal(new[] { "Kavi" }, Col(new ThoughtDef(db.Provider).GetNewJoinee_RewardsList(1, false, true, 9076).Tables[0], "Name"));

            var award = new ThoughtDef(db.Provider) { Type = 2, Title = "Star of the month", isActive = 1, Rewards_StartDate = DateTime.Today, Rewards_EndDate = DateTime.Today.AddDays(30) };
            Assert.True(award.SaveNewJoinee_Reward());
            Assert.True(new ThoughtDef(db.Provider) { ListType = 2, ID = award.ID, EmpCode = 9076, DisplayOrder = 1, Achievement = "Closed the books", isActiveList_RR_NJ = 1 }.SaveNewJoinee_RewardsList(ref err));
            Assert.Equal(new[] { "Star of the month" }, Col(new ThoughtDef(db.Provider).GetNewJoinee_RewardDetailsNew(2, true).Tables[0], "Title"));
            DataTable winners = new ThoughtDef(db.Provider).GetNewJoinee_RewardsList(2, false, true, 9075, award.ID).Tables[0];
            Assert.Equal(new[] { "Lina|Closed the books" }, winners.Rows.Cast<DataRow>().Select(r => r["Name"] + "|" + r["Achievement"]));
        }

        // B7: the dashboard charts count the serving employees: all of them, by age and service
        // years (bands with employees), and by the languages they know; B8: the language report
        // lists each serving employee's languages.
        [Fact]
        public void DashboardChartCountsServingEmployeesPerLanguage()
        {
            db.Exec("insert into Lang_Mast (Lang_ID, Lang_Name) values (11, 'Marathi'), (12, 'Tamil')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, do_join, do_left, do_resign, age, no_years) values (9081, 'B7-3', 'Ajay', 'Y', '2020-01-01', '2099-12-31', '2099-12-31', 30, 3), " +
                    "(9082, 'B7-4', 'Bina', 'Y', '2020-01-01', '2099-12-31', '2099-12-31', 50, 12), (9083, 'B7-5', 'Chetan', 'Y', '2020-01-01', '2021-01-31', '2021-01-31', 40, 1)");
            db.Exec("insert into EmpLang (emp_code, lang_id, Competency, Fluency) values (9081, 11, 'Native', 'Speak'), (9082, 11, 'Good', 'Read'), (9082, 12, 'Fair', 'Speak'), (9083, 12, 'Good', 'Write')");
            string ours = " and empinfo.emp_code between 9081 and 9083";
            Func<string, string, string[]> chart = (table, field) => new SpineCharts(db.Provider).GraphData(table, field, ours).Tables[0]
                .Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r["EmpCount"]) > 0).Select(r => r["Entity"] + "|" + r["EmpCount"]).ToArray();
            Assert.Equal(new[] { "Marathi|2", "Tamil|1" }, chart("EmpLang", "lang_mast.Lang_Name"));
            Assert.Equal(2, Convert.ToInt32(new SpineCharts(db.Provider).GraphData("empinfoall", "", ours).Tables[0].Rows[0]["EmpCount"]));
            Assert.Equal(new[] { "25 to 35|1", "46 to 55|1" }, chart("age", ""));
            Assert.Equal(new[] { ".Below 5|1", "11 to 15|1" }, chart("no_years", ""));
            DataTable report = new LangMast().GetLangCountReport(ours, "1");
            Assert.Equal(new[] { "B7-3|Marathi|Native|Speak", "B7-4|Marathi|Good|Read", "B7-4|Tamil|Fair|Speak" },
                report.Rows.Cast<DataRow>().Select(r => r["emp_t_code"] + "|" + r["FieldName"] + "|" + r["FieldCompetency"] + "|" + r["FieldFluency_Exp"]).OrderBy(v => v));
        }

        // ReimMast.ReimUsed: with no increment column the month-by-month use of a head is still listed.
        [Fact]
        public void ReimUseIsListedWithoutAnIncrementColumn()
        {
            db.Exec("insert into Atten (emp_code, mnth_year, mnth, a1) values (9631, 202504, 4, 1250), (9631, 202505, 5, 1250)");
            db.Exec("insert into Suplimen (emp_code, mnth_year, PaidIn, a1) values (9631, 202504, 202505, 300)");
            HttpContext.Current.Session["EmpCode"] = 9631;
            var page = new SqlDataSource();
            new ReimMast(db.Provider) { FromYear = 202504, ToYear = 202603 }.ReimUsed("a1", "", ref page);
            Assert.Equal(new[] { "April|1250", "May|1550" }, Select(page).Rows.Cast<DataRow>().Select(r => r["PaidMonth"] + "|" + r["UsedAmt"]));
        }

        // TaxProjection.ProjectedSalary0708: a pay column paid under three names over the year is
        // one column of the projection, with the year's pay, and the projection ends.
        [Fact]
        public void ColumnPaidUnderThreeNamesIsOneColumnOfTheProjection()
        {
            string[] months = ProjectionEmployee(9632, "C-2", "Ira", "G63", "1990-01-01");
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, intype, new_basic, a2, taxable, Webflag, ex_limit, loan_part, tax_percent, f_slab) values " + string.Join(",", months.Select((m, i) =>
                "(9632, " + m + ", 'new_basic', 'Basic', '', '', 50000, 0, 1, 1, 0, 0, 0, ''), (9632, " + m + ", 'a2', '" + new[] { "Special", "Special pay", "Special allowance" }[i / 4] + "', '', '', 0, 20000, 1, 1, 0, 0, 0, '')")));
            Login();
            var ctx = HttpContext.Current;
            DataSet figures = null;
            var run = new System.Threading.Thread(() => { HttpContext.Current = ctx; figures = new TaxProjection(db.Provider).ProjectedSalary0708(9632, 202504, 202603); }) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(60000));
            Assert.Equal(new[] { "a2|240000" }, figures.Tables["ActualTotalAllowance"].Rows.Cast<DataRow>().Where(r => r["col_code"] + "" == "a2").Select(r => r["col_code"] + "|" + r["ActualAmt"]));
        }

        // TaxProjection.ProjectedSalary0708: a senior citizen's 80DDB deduction is counted once, at the
        // senior's limit; a car used only officially gives no perk for its driver.
        [Fact]
        public void SeniorsMedicalDeductionIsCountedOnceAndOfficialCarsDriverIsNoPerk()
        {
            string[] months = ProjectionEmployee(9633, "C-3", "Om", "G64", "1955-01-01");
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, intype, new_basic, taxable, Webflag, ex_limit, loan_part, tax_percent, f_slab) values " +
                string.Join(",", months.Select(m => "(9633, " + m + ", 'new_basic', 'Basic', '', '', 50000, 1, 1, 0, 0, 0, '')")));
            db.Exec("insert into Expenses (sr_no, emp_code, dt, type, type_of_payment, decamt) values (9633, 9633, '2025-06-01', 'M', 'D', 100000)");
            db.Exec("insert into Expenses (sr_no, emp_code, dt, type, type_of_payment, providedfor, vehiexpby, hp, driver, decamt) values (9634, 9633, '2025-04-01', '1', 'V', 'O', 'R', 'L', '1', 12)");
            db.Exec("delete from UserSetup where SetupType = '252680DDB'; insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('252680DDB', '40000', '')");
            Login();
            try
            {
                DataTable figures = new TaxProjection(db.Provider).ProjectedSalary0708(9633, 202504, 202603).Tables["ReimExemption"];
                Assert.Equal(new[] { 100000.0 }, figures.Select("Col_Name = '80DDB'").Select(r => Convert.ToDouble(r["Col_Amt"])));
                Assert.Equal(0.0, Convert.ToDouble(figures.Select("Col_Name = 'Vehicle'")[0]["Col_Amt"]));
            }
            finally { db.Exec("delete from UserSetup where SetupType = '252680DDB'"); }
        }

        // EmpInfo.CallFill_EmpInfo: on MySQL the employee's fill reads the company's name and address
        // from user_info, and a fill for a code with no row leaves nothing of the employee before.
        [Fact]
        public void EmployeeFillReadsTheCompanyAndForgetsThePreviousEmployee()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, CompId) values (9091, 'D-1', 'Gita', 91); insert into user_info (Compid, com_name, add1, pin_code) values (91, 'Acme', '1 Park St', '411001')");
            try
            {
                var emp = new EmpInfo(db.Provider);
                emp.CallFill_EmpInfo(9091);
                Assert.Equal("Gita|Acme|1 Park St|411001", emp.EmpName + "|" + emp.CompName + "|" + emp.Company_Add1 + "|" + emp.Company_PinCode);
                emp.CallFill_EmpInfo(9099);
                Assert.Equal("0||", emp.EmpCode + "|" + emp.CompName + "|" + emp.Company_Add1);
            }
            finally { db.Exec("delete from user_info where Compid = 91"); }
        }

        // EmpInfo.IsSeniorCitizen: the senior citizen check takes the period's month under a day-first culture.
        [Fact]
        public void SeniorCitizenFromThePeriodsMonthUnderDayFirstCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
                Assert.True(new EmpInfo(db.Provider) { DoBirth = new DateTime(1965, 2, 15) }.IsSeniorCitizen(202504));   // 60 on 15 February 2025
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        // ThoughtDef.SaveNewJoinee_Reward: the new joinees' detail, edited, is kept with its new title.
        [Fact]
        public void EditedNewJoineeDetailIsKept()
        {
            var detail = new ThoughtDef(db.Provider) { Type = 1, Title = "Welcome aboard", isActive = 1 };
            Assert.True(detail.SaveNewJoinee_Reward());
            Assert.True(new ThoughtDef(db.Provider) { Type = 1, ID = detail.ID, Title = "Welcome to the team", isActive = 1 }.SaveNewJoinee_Reward());
            Assert.Equal(new[] { "Welcome to the team" }, Col(new ThoughtDef(db.Provider).GetNewJoinee_RewardDetailsNew(1).Tables[0], "Title"));
        }

        // OrgChartInfo.EmpTransfer: after a transfer each tier below the new employee is one level down.
        [Fact]
        public void TransferLevelsEachTierBelowTheNewEmployee()
        {
            var chart = new OrgChartInfo(db.Provider);
            foreach (var (emp, head, level) in new[] { (9092, 9092, 1), (9093, 9092, 2), (9094, 9093, 3), (9095, 9093, 3), (9096, 9094, 4) })
            {
                chart.EmpCode = emp; chart.HeadEmpCode = head; chart.EmpLevelId = level;
                chart.SaveChartData();
            }
            chart.EmpTransfer(9093, 9097);
            Assert.Equal(new[] { 2, 3, 3, 4 }, new[] { 9097, 9094, 9095, 9096 }.Select(e => chart.GetEmpLevelId(e) - 1));
            db.Exec("delete from OrgChart where Emp_Code between 9092 and 9097");
        }

        // The payslip and the employee report writer.
        private static string[] Slip(DataSet ds) { return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["col_name"] + "|" + r["AllowVal"]).ToArray(); }

        // The payslip's allowances: a supplementary amount comes off its own allowance, not the one at its list position.
        [Fact]
        public void SupplementaryOfOneAllowanceComesOffThatAllowance()
        {
            Login();
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, supsubtype, intype, ColOrder, slip, Webflag, new_basic, a1, a2) values " +
                    "(9751, 202603, 'a1', 'HRA', '', '', 'A', 1, 1, 1, 0, 5000, 0), (9751, 202603, 'a2', 'Conveyance', '', '', 'A', 2, 1, 1, 0, 0, 1600), " +
                    "(9751, 202603, 'a2', 'Conveyance', 'S', 'N', 'A', 2, 1, 1, 0, 0, 600)");
            var expected = new[] { "HRA|5000", "Conveyance-Supplementary|600", "Conveyance|1000" };
            Assert.Equal(expected, Slip(new Payslip(db.Provider).PayslipAllow(9751, 202603)));
            Assert.Equal(expected, Slip(new Payslip(db.Provider).PayslipAllow(9751, 202603, 202603)));
        }

        // The payslip's deductions and variables: the same for deductions and variables.
        [Fact]
        public void SupplementaryOfOneDeductionOrVariableComesOffThatOne()
        {
            Login();
            db.Exec("insert into PayslipDed (emp_code, salYear, col_code, col_name, suptype, supsubtype, intype, ColOrder, slip, Webflag, d1, d2) values " +
                    "(9752, 202603, 'd1', 'PF', '', '', 'A', 1, 1, 1, 1800, 0), (9752, 202603, 'd2', 'PT', '', '', 'A', 2, 1, 1, 0, 200), (9752, 202603, 'd2', 'PT', 'S', 'N', 'A', 2, 1, 1, 0, 50)");
            db.Exec("insert into PayslipVar (emp_code, salYear, col_code, col_name, suptype, supsubtype, intype, ColOrder, slip, v1, v2) values " +
                    "(9752, 202603, 'v1', 'Meals', '', '', 'A', 1, 1, 900, 0), (9752, 202603, 'v2', 'Bonus', '', '', 'A', 2, 1, 0, 3000), (9752, 202603, 'v2', 'Bonus', 'S', 'N', 'A', 2, 1, 0, 1000)");
            var slip = new Payslip(db.Provider);
            Assert.Equal(new[] { "PF|1800", "PT-Supplementary|50", "PT|150" }, Slip(slip.PayslipDed(9752, 202603)));
            Assert.Equal(new[] { "PF|1800", "PT-Supplementary|50", "PT|150" }, Slip(slip.PayslipDed(9752, 202603, 202603)));
            Assert.Equal(new[] { "Meals|900", "Bonus-Supplementary|1000", "Bonus|2000" }, Slip(slip.PayslipVariables(9752, 202603)));
        }

        // Payslip.CallFill_EmpInfo: an employee without a ticket number still gets his bank account and phone on the payslip.
        [Fact]
        public void PayslipHeadIsReadForAnEmployeeWithoutTicketNumber()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, bank_acno, mob_tel, CompId) values (9753, 'E29-3', 'Vera', 'SB-753', '98200', 1)");
            db.Exec("insert into Atten (emp_code, mnth_year, Ot_hours, not_hours, shift_1, shift_2) values (9753, 202603, 0, 0, 0, 0)");
            var slip = new Payslip(db.Provider);
            slip.MnthYear = 202603;
            slip.CallFill_EmpInfo(9753);
            Assert.Equal(("SB-753", "98200"), (slip.BankAccNo, slip.Mobile));
        }

        // Payslip.PayslipAllow_DedGross: an empty pay column reads 0 and an employee without pay gets no lines, not no payslip.
        [Fact]
        public void PaymentDetailShowsAnEmptyPayColumnAsZero()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, gr_code) values (9754, 'E29-4', 'Wasim', 'G29'), (9755, 'E29-5', 'Yash', 'G29')");
            db.Exec("insert into col_mast (gr_code, col_code, col_name, f_slab) values ('G29', 'a1', 'HRA', 'F')");
            db.Exec("insert into EmpPay (emp_code, BASIC, a1) values (9754, 25000, null)");
            var slip = new Payslip(db.Provider);
            Assert.Equal(new[] { "Basic|25000", "HRA|0" }, Slip(slip.PayslipAllow_DedGross(9754, 202603, "EmpPay", "basic,a1")));
            Assert.Empty(slip.PayslipAllow_DedGross(9755, 202603, "EmpPay", "basic,a1").Tables[0].Rows);
        }

        // EmployeeReportWriter: the permanent address, the bank details and a saved bank report are reported.
        [Fact]
        public void ReportWriterReportsAddressAndBankDetails()
        {
            db.Exec("insert into StateMast values (29, 'Goa'); insert into EmpBranch (Branch, State_ID, Checker) values ('E29', 29, 'Y'); insert into BankMaster (BankId, BankName) values (29, 'Union Bank')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, br_code) values (9756, 'E29-6', 'Zoya', 'E29'); insert into EmpUserLogin (Emp_Code, per_add1) values (9756, 'Panaji')");
            db.Exec("insert into BankDetail (emp_code, BankId, Type, CardNo) values (9756, 29, 'S', 'C-29')");
            db.Exec("insert into set_mas (Srno, SettingName, Title1, Title2, Title3, EntryType) values (29, 'Banks', 'Acme', '', '', 'E'); insert into set_det (Srno, FieldName, ColumnName, OrderID, SortID, HideCol, BreakCol) values (29, 'CardNo', 'BankDetail.CardNo', 1, 0, 0, 3)");
            try
            {
                var writer = new EmployeeReportWriter(db.Provider);
                Func<string, string, string, string[]> report = (module, tab, fields) => writer.ViewReport(module, tab, fields, " and empinfo.br_code = 'E29'").Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
                Assert.Contains("Permanent Address 1|per_add1|EmpUserLogin", writer.MasterFieldList().Rows.Cast<DataRow>().Select(r => r["FieldLabel"] + "|" + r["FieldName"] + "|" + r["TableName"]));
                Assert.Equal(new[] { "E29-6|Panaji" }, report("Personal", "PersonalDetail", "empinfo.emp_t_code, EmpUserLogin.per_add1,"));
                Assert.Equal(new[] { "E29-6|Union Bank|C-29" }, report("BankDetail", "BankDetail", "empinfo.emp_t_code, EmpBank.BankName, BankDetail.CardNo,"));
                string selected = "", tab = "", module = "";
                writer.RetriveReportSett(29, ref selected, ref tab, ref module);
                Assert.Equal(new[] { "C-29" }, report(module, tab, selected));
            }
            finally { db.Exec("delete from EmpUserLogin where Emp_Code = 9756; delete from BankDetail where emp_code = 9756; delete from BankMaster where BankId = 29; delete from set_det where Srno = 29; delete from set_mas where Srno = 29"); }
        }

        // HomePageComp.ApproverPendingList: the leave month filter under a day-first culture, help desk counted once.
        [Fact]
        public void PendingListReadsTheLeaveMonthUnderDayMonthCultureAndCountsHelpDeskOnce()
        {
            db.Exec("insert ignore into WorkModule_Mast (WorkModule_ID, WorkModule_Name) values (1, 'Leave'), (14, 'Help Desk')");
            db.Exec("delete from WorkFlow_Rule; delete from WorkFlow_EmpInfo; delete from WorkFlow_EmpInfo_Extn; delete from WorkFlow_Log");
            db.Exec("insert into UserRights (role_function, functionVal) values ('-LeaveMnthYear-', 202602)");
            db.Exec("insert into LeaveTrans (TransNo, emp_code, FromDate, LeaveType) values (99201, 9201, '2026-01-15', '---'), (99202, 9201, '2026-02-10', '---')");
            db.Exec("insert into HelpDeskQuery (TransNo, ReqDate) values (99203, '2026-02-11')");
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (9201, 2, 9202)");
            db.Exec("insert into WorkFlow_Rule (WorkModule_ID, w_Stage, Apr_level_Id) values (14, 1, 2)");
            db.Exec("insert into WorkFlow_Log (App_ID, WorkModule_ID, w_Stage, Action_ID, Emp_Code) values (99201, 1, 1, 0, 9201), (99202, 1, 1, 0, 9201), (99203, 14, 1, 0, 9201)");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            string[] pending;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
                pending = new HomePageComp().ApproverPendingList(9201, false, false).Tables[0].Rows.Cast<DataRow>()
                    .Select(r => r["WorkModule_Name"] + "|" + r["mCount"]).Where(v => !v.StartsWith("PMS")).ToArray();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                db.Exec("delete from UserRights where role_function = '-LeaveMnthYear-'; delete from LeaveTrans where TransNo in (99201, 99202); delete from HelpDeskQuery where TransNo = 99203");
                db.Exec("delete from WorkFlow_Log where App_ID in (99201, 99202, 99203); delete from WorkFlow_EmpInfo where Emp_Code = 9201; delete from WorkFlow_Rule where WorkModule_ID = 14");
            }
            Assert.Equal(new[] { "Leave Application|1", "Help Desk|1" }, pending);
        }

        // HomePageComp.getFeatureListInfoList: the feature list's UNION is ordered by its own column on MySQL.
        [Fact]
        public void FeatureListIsReadOrderedByVersion()
        {
            db.Exec("insert into menu_info (SrId, menu_id, menu_title, menu_order, TopMenuId) values (99801, 'Q9', 'Claims', 1, 'Q9')");
            db.Exec("insert into FeatureListInfo (FeatureId, SrId_menu, WebVersion, FeatureTag) values (99801, 99801, '6.0', 'Claim upload')");
            var list = new SqlDataSource();
            new HomePageComp().getFeatureListInfoList(ref list, " AND FeatureListInfo.FeatureId = 99801");
            try { Assert.Contains("Claim upload", Col(Select(list), "FeatureTag")); }
            finally { db.Exec("delete from FeatureListInfo where FeatureId = 99801; delete from menu_info where SrId = 99801"); }
        }

        // HomePageComp.CompanyPolicyDocs: the policy documents of all, asked with employee code 0, are listed.
        [Fact]
        public void PolicyDocumentsAreListedForEmployeeCodeZero()
        {
            db.Exec("delete from CompPolicyDocs");
            Assert.True(new ThoughtDef(db.Provider) { DocTitle = "Leave policy", DocDesc = "Leaves of a year", DocUrl = "leave.pdf", OrderId = 1, DocType = "C", IsVisible = 1 }.SaveCompPolicyDocs());
            Assert.True(new ThoughtDef(db.Provider) { DocTitle = "Travel policy", DocDesc = "Fares", OrderId = 2, DocType = "C", IsVisible = 1 }.SaveCompPolicyDocs());
            try { Assert.Equal(new[] { "Travel policy", "Leave policy" }, Col(new HomePageComp().CompanyPolicyDocs("C", "", 0).Tables[0], "DocTitle")); }
            finally { db.Exec("delete from CompPolicyDocs"); }
        }

        // SearchData.CanEmpInfoList: on MySQL a candidate's name is his names joined, not 0.
        [Fact]
        public void CandidateEmployeeListShowsTheCandidatesName()
        {
            db.Exec("insert into CandidateMaster (CandidateID, CanName, CanMiddleName, CanLastName) values (99301, 'Asha', 'K', 'Rao'); insert into CanEmpInfo (CandidateID) values (99301)");
            int col = 0;
            var page = new SqlDataSource();
            SearchData.CanEmpInfoList(ref col, ref page, db.Provider);
            try { Assert.Contains("Asha K Rao", Col(Select(page), "Candidate_Name")); }
            finally { db.Exec("delete from CanEmpInfo where CandidateID = 99301; delete from CandidateMaster where CandidateID = 99301"); }
        }

        // SearchData.AppraisalPeriod: an employee's appraisal periods are those of his own appraisals only.
        [Fact]
        public void AppraisalPeriodsOfAnEmployeeAreHisOwn()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, PMSCategoryId) values (9211, 'F-1', 'Ravi', 'Y', 1), (9212, 'F-2', 'Sara', 'Y', 2)");
            db.Exec("insert into GoalMast (GoalId, PMSCategoryId) values (99211, 1), (99212, 2)");
            db.Exec("insert into AppraisalPeriod (PeriodId, IsActive) values (99211, 1), (99212, 1)");
            db.Exec("insert into AppraisalMast (PeriodId, emp_code, IsActive, GoalId) values (99211, 9211, 1, 99211), (99212, 9212, 1, 99212)");
            int col = 0;
            var page = new SqlDataSource();
            SearchData.AppraisalPeriod(ref col, ref page, "1", "empappr", db.Provider, 9211);
            try { Assert.Equal(new[] { "99211" }, Col(Select(page), "Period_Id").Where(p => p.StartsWith("992")).ToArray()); }
            finally { db.Exec("delete from AppraisalMast where PeriodId in (99211, 99212); delete from AppraisalPeriod where PeriodId in (99211, 99212); delete from GoalMast where GoalId in (99211, 99212)"); }
        }

        // SearchData.GradeMaster: the module flag set in one request does not lift the grade restriction in another.
        [Fact]
        public void GradeRestrictionHoldsInAnotherRequest()
        {
            db.Exec("insert into EmpGrade (GradeId, Grade, Checker) values (99221, 'F21', 'Y'), (99222, 'F22', 'Y')");
            SearchData.isEmployee = 1;                  // one user's request, in the employee module
            var session = db.NewSession();              // another user's request
            session["RestrictGR"] = "empinfo.gr_code <> 'F22'";
            session["AllowGR"] = "1=1";
            int col = 0;
            var page = new SqlDataSource();
            SearchData.GradeMaster(ref col, ref page, db.Provider, "");
            try { Assert.Equal(new[] { "F21" }, Col(Select(page), "Grade").Where(g => g.StartsWith("F2")).ToArray()); }
            finally { db.Exec("delete from EmpGrade where GradeId in (99221, 99222)"); }
        }

        // EmpInfoEdit.getGridqualificationReq: the grid lists the qualification requests of the employee, menu and status
        // asked; getGridPrev_ExpReq lists the previous jobs of the request asked.
        [Fact]
        public void QualificationAndExperienceRequestGridsListTheAskedRequests()
        {
            db.Exec("insert into TempUpdateReq (RequestId, menuId, emp_code, AppStatus) values (99331, 549, 9331, 'P'), (99332, 549, 9332, 'P'), (99333, 549, 9331, 'A')");
            db.Exec("insert into QualificationReq (Srno, RequestId, Emp_code, Degree) values (99331, 99331, 9331, 'BSc'), (99332, 99332, 9332, 'BCom'), (99333, 99333, 9331, 'MSc')");
            var page = new SqlDataSource();
            new EmpInfoEdit(db.Provider).getGridqualificationReq(ref page, "9331", "549", "P");
            db.Exec("insert into Pre_ExpReq (trans_no, RequestId, emp_code, co_name) values (99331, 99331, 9331, 'Tata'), (99332, 99332, 9332, 'Wipro')");
            var jobs = new SqlDataSource();
            new EmpInfoEdit(db.Provider).getGridPrev_ExpReq(ref jobs, "99331");
            try
            {
                Assert.Equal(new[] { "BSc" }, Col(Select(page), "Degree"));
                Assert.Equal(new[] { "Tata" }, Col(Select(jobs), "co_name"));
            }
            finally { db.Exec("delete from QualificationReq where Srno between 99331 and 99333; delete from TempUpdateReq where RequestId between 99331 and 99333; delete from Pre_ExpReq where trans_no in (99331, 99332)"); }
        }

        // TaxProjection.ProjectedSalary0708: an employee who leaves in September, present 15 of its 30
        // days, gets his conveyance exemption (12000 a year, 1000 a month) for April to August and
        // half of it in September.
        [Fact]
        public void LeaversExemptionIsProratedInHisLeavingMonth()
        {
            string[] months = ProjectionEmployee(9354, "L-35", "Ravi", "L35", "1990-01-01").Take(6).ToArray();
            db.Exec("update EmpInfo set do_resign = '2025-09-15', do_left = '2025-09-15' where Emp_Code = 9354; delete from Atten where emp_code = 9354 and mnth_year > 202509; update Atten set tot_day = 30, day_present = 15 where emp_code = 9354 and mnth_year = 202509");
            db.Exec("insert into PayslipAllow (emp_code, salYear, col_code, col_name, suptype, intype, new_basic, a3, taxable, Webflag, ex_limit, loan_part, tax_percent, f_slab) values " + string.Join(",", months.Select(m =>
                "(9354, " + m + ", 'new_basic', 'Basic', '', '', 50000, 0, 1, 1, 0, 0, 0, ''), (9354, " + m + ", 'a3', 'Conveyance', '', '', 0, 3000, 1, 1, 12000, 6, 0, '')")));
            Login();
            DataTable figures = new TaxProjection(db.Provider).ProjectedSalary0708(9354, 202504, 202603).Tables["ActualTotalAllowance"];
            Assert.Equal(new[] { 5500.0 }, figures.Select("col_code = 'a3'").Select(r => Convert.ToDouble(r["ActualExemptAmt"])));
        }

        // SearchData.GetProjectListReport: in the employee module an approver sees the projects of his employees' travel expenses only.
        [Fact]
        public void ApproverSeesTheProjectsOfHisEmployeesExpensesOnly()
        {
            db.Exec("insert into EmpGroup (GroupID, GroupName) values (99341, 'Bridge'), (99342, 'Tunnel')");
            db.Exec("insert into TravelExpenseMast (VouchNo, emp_code) values (99341, 9341), (99342, 9342); insert into TravelExpenseTrans (VouchNo, GroupId) values (99341, 99341), (99342, 99342)");
            db.Exec("insert into WorkFlow_Rule (WorkModule_ID, w_Stage, Apr_level_Id) values (3, 1, 2); insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (9341, 2, 9340), (9342, 2, 9349)");
            SearchData.isEmployee = 1;
            var page = new SqlDataSource();
            SearchData.GetProjectListReport(ref page, db.Provider, 9340);
            try { Assert.Equal(new[] { "Bridge" }, Col(Select(page), "GroupName")); }
            finally { db.Exec("delete from EmpGroup where GroupID in (99341, 99342); delete from TravelExpenseMast where VouchNo in (99341, 99342); delete from TravelExpenseTrans where VouchNo in (99341, 99342); delete from WorkFlow_Rule where WorkModule_ID = 3; delete from WorkFlow_EmpInfo where Emp_Code in (9341, 9342)"); }
        }

        // HomePageComp.GetEmpListForTemplateEmail: the template's employees are those who joined between the from and to dates.
        [Fact]
        public void TemplateMailListsTheEmployeesWhoJoinedInTheDates()
        {
            db.Exec("insert into DesigMaster (DesigId, DesigName) values (935, 'Clerk'); insert into EmpUnit (UnitID, UnitName) values (935, 'U35')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, DesigId, UnitId, do_join, date_cm) values (9351, 'T-1', 'Neha', 935, 935, '2025-02-01', null), (9352, 'T-2', 'Omar', 935, 935, '2025-06-01', '2025-12-01')");
            db.Exec("insert into EmpUserLogin (Emp_Code) values (9351), (9352)");
            try { Assert.Equal(new[] { "T-1" }, Col(new HomePageComp().GetEmpListForTemplateEmail(" and empinfo.emp_code between 9351 and 9352", "2025-01-01", "2025-03-31", "Temp3").Tables[0], "emp_t_code")); }
            finally { db.Exec("delete from EmpUserLogin where Emp_Code in (9351, 9352); delete from EmpUnit where UnitID = 935; delete from DesigMaster where DesigId = 935"); }
        }

        // HomePageComp.getTravelSchedule: the approved travels of the dates are listed with the page's filter.
        [Fact]
        public void TravelScheduleIsListedWithAFilter()
        {
            db.Exec("insert into ExpenseCityMaster (CityID, CityName) values (99361, 'Pune'), (99362, 'Goa')");
            db.Exec("insert into TravelReq (TravelReqId, emp_code, FromDate, ToDate, FromCityID, CityID, AppStatus) values (99361, 9361, '2026-03-02', '2026-03-04', 99361, 99362, 'A'), (99362, 9361, '2026-03-10', '2026-03-12', 99362, 99361, 'A')");
            DataSet travels = new HomePageComp().getTravelSchedule(9361, "2026-03-01", "2026-03-31", " AND TravelReq.CityID = 99362");
            try { Assert.Equal(new[] { "Goa" }, Col(travels.Tables[0], "ToCityName")); }
            finally { db.Exec("delete from TravelReq where TravelReqId in (99361, 99362); delete from ExpenseCityMaster where CityID in (99361, 99362)"); }
        }

        // EmpInfoEdit.FillVisaMasterReq: an employee's visa copied into his request is read back from the request.
        [Fact]
        public void VisaEditRequestIsReadBack()
        {
            db.Exec("insert into VisaMaster (emp_code, VisaName, citizenship, VisaNo, IssueDate, ExpDate) values (9371, 'Work', 'Indian', 'V-71', '2025-01-05', '2027-01-04')");
            int reqId = new EmpInfoEdit(db.Provider).CopyVisaMasterInReq(9371);
            var read = new EmpInfoEdit(db.Provider);
            read.FillVisaMasterReq(Convert.ToInt32(db.Scalar("select SrNo from VisaMasterReq where RequestId = " + reqId)));
            try { Assert.Equal(("Work", "V-71", new DateTime(2025, 1, 5), "OD"), (read.VisaName, read.VisaNo, read.VisaIssueDate, read.Visa_RecordStatus)); }
            finally { db.Exec("delete from VisaMaster where emp_code = 9371; delete from VisaMasterReq where emp_code = 9371; delete from TempUpdateReq where emp_code = 9371"); }
        }

        // HomePageComp.PollOfTheDay: a poll published for a designation is the poll of the day of that designation's employees only.
        [Fact]
        public void DesignationPollIsShownToItsDesignationOnly()
        {
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, DesigId) values (9381, 'D-1', 'Ira', 938), (9382, 'D-2', 'Jai', 939)");
            DateTime day = new DateTime(2030, 1, 7);
            var notices = new ThoughtDef(db.Provider) { FromDate = day, ToDate = day, PollType = 1,
                PollText = "Uniform on Fridays?", OptType1 = "Yes", OptType2 = "No", OptType3 = "", OptType4 = "", DesigIds = "938" };
            Assert.True(notices.SavePoll());
            try
            {
                Assert.Null(new HomePageComp().PollOfTheDay(day, 9382));
                Assert.NotNull(new HomePageComp().PollOfTheDay(day, 9381));
            }
            finally { db.Exec("delete from PollMast where PollId = " + notices.PollId); }
        }

        // EmpPersonalDetail.getAssetValidation: asked for one article, it gives that article only, with its last return date.
        [Fact]
        public void AssetValidationGivesTheArticleAskedFor()
        {
            db.Exec("insert into Articles (ArticleId, ArticleName, AssetPurchaseDt) values (99391, 'Laptop', '2024-04-01'), (99392, 'Phone', '2024-05-01')");
            db.Exec("insert into ArticlesTrans (Transno, emp_code, ArticleId, IssueDt, RecdDT) values (99391, 9391, 99391, '2024-06-01', '2025-01-10')");
            int available = 0;
            try
            {
                DataTable asset = new EmpPersonalDetail(db.Provider).getAssetValidation("99391", ref available);
                Assert.Equal(new[] { "99391" }, Col(asset, "ArticleId"));
                Assert.Equal(new DateTime(2025, 1, 10), asset.Rows[0]["MaxRecdDt"]);
            }
            finally { db.Exec("delete from Articles where ArticleId in (99391, 99392); delete from ArticlesTrans where Transno = 99391"); }
        }
    }
}
