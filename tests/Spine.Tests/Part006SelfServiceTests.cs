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
    }
}
