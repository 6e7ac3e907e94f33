using System;
using System.Collections;
using System.Data;
using System.Linq;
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

        // B9: the organisation chart is saved and read by level with each head's name and designation.
        [Fact]
        public void OrganisationChartIsSavedAndReadByLevel()
        {
            db.Exec("insert into DesigMaster (DesigId, DesigName) values (901, 'Director'), (902, 'Manager')");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, DesigId) values (9001, 'B9-1', 'Asha', 901), (9002, 'B9-2', 'Ravi', 902), (9003, 'B9-3', 'Meena', 902)");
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
        }

        // B6: a loan's ledger runs the balance through its entries and totals what was given and repaid.
        [Fact]
        public void LoanLedgerRunsTheBalance()
        {
            ESSDataFilter.SetDataFilter(0, "LoanMnthYear", db.Provider);
            ESSDataFilter.GetDataFilter(db.Provider);
            db.Exec("insert into LoanType values (1, 'Housing')");
            db.Exec("insert into Col_Mast (col_code, col_name) values ('L1', 'House Loan')");
            db.Exec("insert into EmpLoan values (61, 9061, 'L1', 1, '2025-04-10', 12000, 9000, 1000, 8.5)");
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
    }
}
