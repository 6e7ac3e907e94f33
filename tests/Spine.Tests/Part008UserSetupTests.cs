using System;
using System.Data;
using System.Linq;
using System.Web;
using HRUserSetup;
using Xunit;

namespace Spine.Tests
{
    // Part 008: the portal's settings (U1) and the tax setup (U2), kept in UserSetup.
    [Collection("db")]
    public class Part008UserSetupTests
    {
        private readonly SpineDb db;
        public Part008UserSetupTests(SpineDb db) { this.db = db; db.NewSession(); }

        private static DataTable Rows(params string[] typeValueDisplay)
        {
            var dt = new DataTable();
            dt.Columns.Add("SetupType"); dt.Columns.Add("SetupValue"); dt.Columns.Add("DisplayValue");
            for (int i = 0; i < typeValueDisplay.Length; i += 3)
                dt.Rows.Add(typeValueDisplay[i], typeValueDisplay[i + 1], typeValueDisplay[i + 2]);
            return dt;
        }

        // U1: the setup pages save each group of settings, and the portal reads them back.
        [Fact]
        public void PortalSettingsAreSavedAndReadBack()
        {
            db.Exec("delete from UserSetup");
            var setup = new PayslipUserSetUp();   // opens the database named by Session["Provider"]
            Assert.True(setup.SaveUserSetup(Rows("OTEmailAppr", "Y", "OTSettings", "NomenclatureOT", "Extra Hours", "OTSettings"), "OTSettings"));
            Assert.True(setup.SaveUserSetup(Rows("CalcDayInstWebAtten", "Y", "AttenWebSetUp"), "AttenWebSetUp"));
            Assert.True(setup.SaveUserSetup(Rows("WebDailyAtten", "Y", "WebSetting"), "WebSetting"));
            Assert.True(setup.SaveUserSetup(Rows("Swapping", "Y", "Swapping", "PassWord", "N", "PassWord"), "Swapping"));
            Assert.True(setup.SaveUserSetup(Rows("WebPassPrefix", "SP", "WebPassSetting", "WebPassSuffix", "#1", "WebPassSetting"), "WebPassSetting"));
            Assert.True(setup.SaveUserSetup(Rows("Address", "12 Mill Road", "PaySlip", "Basic", "Basic Pay", "PaySlip"), "PaySlip"));

            var read = new PayslipUserSetUp();
            Assert.Equal(new[] { "Extra Hours", "Y" },
                read.getUserSetup("OTSettings").Rows.Cast<DataRow>().Select(r => (string)r["SetupValue"]).OrderBy(v => v));
            read.getOTSetting();
            read.AttendanceSetup();
            read.getAttendanceSetting();
            read.GetWebPassSettings();
            read.ReturnPayslipSetup();
            Assert.Equal(("Y", "Extra Hours"), (read.OTEmailAppr, read.NomenclatureOT));
            Assert.Equal(("Y", "Y"), (read.CalcDayInstWebAtten, read.WebDailyAtten));
            Assert.Equal(("Y", "N"), (read.Swapping, read.Atten_PassWord));
            Assert.Equal(("SP", "#1"), (read.WebPassPrefix, read.WebPassSuffix));
            Assert.Equal(("12 Mill Road", "Basic Pay"), (read.AddressPrint, read.BasicPrint));
        }

        // U1: the appraisal (PMS) settings are saved in one row, added the first time and then updated.
        [Fact]
        public void PmsSettingsAreSavedInOneRow()
        {
            db.Exec("delete from PMSWebSetUp");
            var setup = new PayslipUserSetUp { PMSNote = "Rate fairly", MaxEmpGoalDefPMS = 8, HideGraceCol = 1 };
            Assert.True(setup.SavePMSSetup());
            setup.MaxEmpGoalDefPMS = 6;
            Assert.True(setup.SavePMSSetup());
            Assert.Equal("1|PMS|Rate fairly|6|1", Convert.ToString(db.Scalar(
                "select concat(count(*), '|', max(SetUpType), '|', max(HederNote), '|', max(MaxEmpGoalDef), '|', max(HideGraceCol)) from PMSWebSetUp")));
        }

        // U1: the readers the other parts call take only their groups' rows (web set-up with the
        // attendance group); a list's date filter is the saved from-date, or "" when none is set.
        [Fact]
        public void SettingReadersTakeTheirGroupsAndDateFilters()
        {
            db.Exec("delete from UserSetup");
            var setup = new PayslipUserSetUp();
            Assert.True(setup.SaveUserSetup(Rows("AdminEmailAdd", "hr@example.com", "WebSetUp", "SMSUrl", "http://localhost/sms", "WebSetUp")));
            Assert.True(setup.SaveUserSetup(Rows("CaptureTemp", "Y", "AttenWebSetUp", "MarkInOutAsX", "N", "AttenWebSetUp"), "AttenWebSetUp"));
            Assert.True(setup.SaveUserSetup(Rows("HideAprFBtoEmp", "Y", "MISHRSett"), "MISHRSett"));
            Assert.True(setup.SaveUserSetup(Rows("AttenSWOTDtFilter", "2026-04-01", "TimeWebDataFilter"), "TimeWebDataFilter"));

            var read = new PayslipUserSetUp();
            read.GetAttenSett();
            Assert.Equal(("hr@example.com", "http://localhost/sms", "Y", "N", null),
                (read.AdminEmailAdd, read.SMSUrl, read.CaptureTemp, read.MarkInOutAsX, read.HideAprFBtoEmp));
            Assert.Equal("2026-04-01", read.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter"));
            Assert.Equal("", read.getWebDataFilter("TimeWebDataFilter", "TimeSheetDtFilter"));
        }

        // U1 rules: saving a group replaces what it held (and the old MapMobDocPath row);
        // values are stored HTML-encoded; other groups stay; the web set-up save replaces WebSetUp.
        [Fact]
        public void SavingAGroupReplacesItsRowsAndEncodesValues()
        {
            db.Exec("delete from UserSetup");
            db.Exec("insert into UserSetup values ('MapMobDocPath', 'C:\\\\docs', 'WebSetUp'), ('Other', '1', 'WebSetUp'), ('Kept', 'x', 'OtherSett')");
            var setup = new PayslipUserSetUp();
            Assert.True(setup.SaveUserSetup(Rows("OTSMSAppr", "Y", "OTSettings"), "OTSettings"));
            Assert.True(setup.SaveUserSetup(Rows("OTSMSEmp", "<b>N</b>", "OTSettings"), "OTSettings"));
            Assert.Equal("Kept=x,OTSMSEmp=&lt;b&gt;N&lt;/b&gt;,Other=1", Convert.ToString(db.Scalar(
                "select group_concat(concat(SetupType, '=', SetupValue) order by DisplayValue, SetupType) from UserSetup")));

            Assert.True(setup.SaveUserSetup(Rows("MobDocPath", "/m", "WebSetUp")));
            Assert.Equal("MobDocPath", Convert.ToString(db.Scalar("select group_concat(SetupType) from UserSetup where DisplayValue = 'WebSetUp'")));

            // SaveUser_Setup replaces setting by setting, in one transaction.
            Assert.True(setup.SaveUser_Setup(Rows("Kept", "y", "OtherSett", "New", "z", "OtherSett")));
            Assert.Equal("Kept=y,New=z", Convert.ToString(db.Scalar(
                "select group_concat(concat(SetupType, '=', SetupValue) order by SetupType) from UserSetup where DisplayValue = 'OtherSett'")));
        }

        // U1 error paths: an empty payslip caption falls back to its default; a setting that
        // the table refuses rolls the whole save back; on a database that can't be reached the
        // reader gives nothing.
        [Fact]
        public void PayslipDefaultsFailedSaveAndUnreachableDatabase()
        {
            db.Exec("delete from UserSetup");
            db.Exec("insert into UserSetup values ('Basic', '', 'PaySlip'), ('Kept', 'x', 'OtherSett')");
            var setup = new PayslipUserSetUp();
            setup.ReturnPayslipSetup();
            Assert.Equal("Basic", setup.BasicPrint);

            Assert.False(setup.SaveUser_Setup(Rows("Kept", "y", "OtherSett", new string('L', 150), "1", "OtherSett")));
            Assert.NotNull(setup.ex);
            Assert.Equal("Kept=x", Convert.ToString(db.Scalar("select group_concat(concat(SetupType, '=', SetupValue)) from UserSetup where DisplayValue = 'OtherSett'")));

            var lost = new PayslipUserSetUp(TorriTix.GlobalFunctions.ServerEncodeData(SpineDb.Server + ";database=spine_no_such_db"));
            Assert.Null(lost.getUserSetup("OTSettings"));
        }

        // U1: a group's save whose setting the table refuses keeps the group's old rows (web set-up, a group, leave notes).
        [Fact]
        public void FailedGroupSaveKeepsTheOldSettings()
        {
            db.Exec("delete from UserSetup");
            db.Exec("delete from WebNotes");
            db.Exec("insert into UserSetup values ('SMSUrl', 'http://localhost/sms', 'WebSetUp'), ('OTSMSAppr', 'Y', 'OTSettings')");
            db.Exec("insert into WebNotes values ('PLNote', 'Apply early', 'LeaveNote')");
            var setup = new PayslipUserSetUp();
            string tooLong = new string('L', 150);
            Assert.False(setup.SaveUserSetup(Rows("SMSUrl", "http://localhost/new", "WebSetUp", tooLong, "1", "WebSetUp")));
            Assert.False(setup.SaveUserSetup(Rows("OTSMSAppr", "N", "OTSettings", tooLong, "1", "OTSettings"), "OTSettings"));
            Assert.False(setup.SaveLeaveUserSetup(Rows("PLNote", "Apply now", "LeaveNote", tooLong, "1", "LeaveNote"), "LeaveNote"));
            Assert.Equal("OTSMSAppr=Y,SMSUrl=http://localhost/sms", Convert.ToString(db.Scalar(
                "select group_concat(concat(SetupType, '=', SetupValue) order by SetupType) from UserSetup")));
            Assert.Equal("Apply early", Convert.ToString(db.Scalar("select group_concat(SetupValue) from WebNotes")));
        }

        private static TaxSetUp PortalTaxSetUp() { return new TaxSetUp(Convert.ToString(HttpContext.Current.Session["Provider"])); }

        // U2: the tax projection reads the year's limits, rebate and loan rates from what the tables hold.
        [Fact]
        public void TaxSetupReadsLimitsRebateAndLoanRates()
        {
            db.Exec("delete from UserSetup");
            db.Exec("delete from TaxSectionMaster");
            db.Exec("insert into UserSetup values ('252680C', '150000', 'Form16'), ('2526LOSSHP99', '200000', 'Form16'), " +
                    "('HRAExcempt', '1', 'Form16'), ('25261', '8.5', 'LoanRate'), ('25262', '9', 'LoanRate'), ('252487A', '12500', 'Rebate U/S 87A'), " +
                    "('252687A', '25000', 'Rebate U/S 87A'), ('242580C', '100000', 'Form16')");
            db.Exec("insert into TaxSectionMaster (SectionHead, SectionDetails, SectionDesc, ExeptionLimit_2025, IsActive_2025) values " +
                    "('80C', 'Investments', 'LIC, PPF', 150000, 1), ('80d', 'Medical', 'Insurance', 25000, 1), ('80E', 'Education loan', '', 5000, 0), " +
                    "('87A', 'Rebate', '', 60000, 1)");

            TaxSetUp tax = PortalTaxSetUp();
            tax.ReturnTaxSetup("2526");
            Assert.Equal(("150000", "200000", "1", 25000d), (tax.E80C, tax.LOSSHP99, tax.HRAExcempt, tax.Rebate));

            tax = PortalTaxSetUp();
            tax.GetTaxLimit(2025);
            Assert.Equal(("150000", "25000", null, "99999999"), (tax.E80C, tax.E80D, tax.E80E, tax.m80GGC));

            Assert.Equal(new[] { "25261", "25262", "252680C", "252687A", "2526LOSSHP99" },
                PortalTaxSetUp().ReturnLOANSetup("2526").Cast<DataRowView>().Select(r => (string)r["SetupType"]).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal(60000d, PortalTaxSetUp().ReturnTaxRebateNX("2025"));
        }

        // U2 rules and error paths: the new regime zeroes the limits and keeps the standard rebate;
        // a year without rows reports it; a year that is not a plain name is not put in the query.
        [Fact]
        public void TaxSetupRegimeMissingYearAndBadYear()
        {
            db.Exec("delete from UserSetup");
            db.Exec("insert into UserSetup values ('252680C', '150000', 'Form16')");
            TaxSetUp tax = PortalTaxSetUp();
            tax.ReturnTaxSetup("2526");
            tax.SetTaxLimitZero();
            Assert.Equal(("0", 25000d), (tax.E80C, tax.Rebate));

            TorriTix.GlobalFunctions.GErrorMsg = "";
            Assert.Empty(PortalTaxSetUp().ReturnLOANSetup("1920").Cast<DataRowView>());
            Assert.Equal("Loan Rates are not found for the selected period.", TorriTix.GlobalFunctions.GErrorMsg);

            Assert.Equal(0d, PortalTaxSetUp().ReturnTaxRebateNX("2025 or 1=1"));
            Assert.Equal(0d, PortalTaxSetUp().ReturnTaxRebateNX("1999"));
        }

        // PayslipUserSetUp.ReturnPayslipSetup: an empty Aadhar print setting leaves the payslip settings after it and the branch PF number read.
        [Fact]
        public void EmptyAadharPrintSettingLeavesTheOtherSettingsRead()
        {
            db.Exec("delete from UserSetup");
            db.Exec("insert into UserSetup values ('PrintAadhar', '', 'PaySlip'), ('YTDTax', 'Y', 'PaySlip'), ('BranchwisePFNo', 'Y', 'BranchwisePFNo')");
            var setup = new PayslipUserSetUp();
            setup.ReturnPayslipSetup();
            Assert.Equal(("Y", "Y"), (setup.YTDTax, setup.BranchwisePFNo));
        }
    }
}
