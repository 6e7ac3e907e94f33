/*
 * Drives WebUpgrade.StartApplicationUpgrade against a user_info row seeded at a chosen web version
 * and minor number. Each test then reads back the recorded version numbers, the menu rows, the
 * upgrade log and a column that the steps add. Before each test the constructor clears user_info,
 * menu_info and UserWebLog, seeds two menu rows and gives the session an administrator's name and
 * code. Results are compared with WebUpgrade's latest-version constants, so the assertions hold
 * whatever those constants are set to.
 */
using System;
using System.Data;
using SpineWorkFlow;
using Xunit;

namespace Spine.Tests
{
    // Part 009: the portal's database upgrade (W3), started by the administrator from the portal.
    [Collection("db")]
    public class Part009UpgradeTests
    {
        private readonly SpineDb db;

        public Part009UpgradeTests(SpineDb db)
        {
            this.db = db;
            var session = db.NewSession();
            session["EmpName"] = "Admin";
            session["EmpTCode"] = "A1";
            db.Exec("delete from user_info; delete from menu_info; delete from UserWebLog;");
            // There is one row allowed for users and one on the admin menu; after the upgrade both
            // rows must still be there and the first must keep its values.
            db.Exec("insert into menu_info (SrId, MENU_ALLOW, admin_menu, menu_id, menu_title) values (1,'Y','N','M01','Payslip'), (2,'N','Y','M02','Leave')");
        }

        private DataRow Version()
        {
            // user_info holds only the row that each test inserts, so the first row is the
            // database's version record.
            return GalroNorTable("select WebVersion, upgradeno, dar_upgradeno, da_upgradeno from user_info").Rows[0];
        }

        private DataTable GalroNorTable(string sql)
        {
            // Casting null to DbParameterCollection selects the ExecDataSet overload that takes a
            // parameter collection, since a bare null could match more than one overload.
            return PelriZa.Factory.GalroNor.CreateFactory(db.Provider).ExecDataSet(sql, (System.Data.Common.DbParameterCollection)null).Tables[0];
        }

        // W3: a database at web version 6.0.7 is taken through the 6.0.7 and 6.0.8 steps; the new
        // version, minor number and the numbers the services check are recorded (service 002 then
        // takes the database), the menu keeps its entries and switches and the upgrade is logged.
        [Fact]
        public void OlderDatabaseIsUpgradedAndItsVersionsRecorded()
        {
            db.Exec("insert into user_info (Compid, WebVersion, upgradeno) values (1, '6.0.7', 6722)");
            // Remark is dropped first, so if the column is found after the upgrade, the upgrade
            // steps must have added it.
            db.Exec("alter table VisitorReg drop column if exists Remark");
            var service = new DailyAttenRecalc.DBSettings(db.Provider, 4);
            // The service's check against the latest dar number fails before the upgrade; the same
            // check after it shows that the recorded number changed.
            Assert.False(service.checkUpgradeNo(WebUpgrade.latestMinor_darversion));
            string err = "", ok = "";
            // err is passed as the assertion message, so a refused upgrade shows its reason in the
            // failure.
            Assert.True(new WebUpgrade(db.Provider).StartApplicationUpgrade(10, "127.0.0.1", ref err, ref ok), err);
            Assert.Equal("Software upgraded successfully", ok);

            DataRow v = Version();
            Assert.Equal(WebUpgrade.latestMajor_webversion_str, v["WebVersion"]);
            Assert.Equal(WebUpgrade.latestMinor_webversion, Convert.ToInt32(v["upgradeno"]));
            Assert.Equal(WebUpgrade.latestMinor_darversion, Convert.ToInt32(v["dar_upgradeno"]));
            Assert.True(service.checkUpgradeNo(WebUpgrade.latestMinor_darversion));
            Assert.Equal(WebUpgrade.latestMinor_daversion, Convert.ToInt32(v["da_upgradeno"]));
            // concat joins the first menu row's switch, id and title, so one string shows that all
            // three were kept.
            Assert.Equal("Y|M01|Payslip", GalroNorTable("select concat(MENU_ALLOW, '|', menu_id, '|', menu_title) from menu_info where SrId = 1").Rows[0][0]);
            Assert.Equal(2, GalroNorTable("select * from menu_info").Rows.Count);
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("select count(*) from UserWebLog")));
            // Counted through MySQL's information_schema, limited to the current database by
            // database().
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("select count(*) from information_schema.columns where table_schema = database() and table_name = 'visitorreg' and column_name = 'Remark'")));
        }

        // Only a database the desktop payroll has brought to its version is upgraded from the
        // portal; one at the latest version with an older minor number gets the last step only,
        // and one already up to date is left as it is, with a message.
        [Fact]
        public void UpgradeStartsOnlyFromTheDesktopsVersionAndStopsAtTheLatest()
        {
            db.Exec("insert into user_info (Compid, WebVersion, upgradeno) values (1, '4.1.0', 4100)");
            string err = "", ok = "";
            // A version below the portal's starting point is refused with a message, and the
            // WebVersion check below shows user_info is left untouched.
            Assert.False(new WebUpgrade(db.Provider).StartApplicationUpgrade(10, "127.0.0.1", ref err, ref ok));
            Assert.Equal("Please upgrade your Application from Desktop Payroll.", err);
            Assert.Equal("4.1.0", Version()["WebVersion"]);

            // At the latest web version with an older minor number, only the last step runs,
            // raising upgradeno to the latest.
            db.Exec("update user_info set WebVersion = '6.0.8', upgradeno = 6800");
            err = "";
            Assert.True(new WebUpgrade(db.Provider).StartApplicationUpgrade(10, "127.0.0.1", ref err, ref ok), err);
            Assert.Equal(WebUpgrade.latestMinor_webversion, Convert.ToInt32(Version()["upgradeno"]));

            // The log is emptied so that the count below shows whether the refused run writes
            // anything.
            db.Exec("delete from UserWebLog");
            // A third run on the now up-to-date database is refused with its own message and adds
            // no log row.
            Assert.False(new WebUpgrade(db.Provider).StartApplicationUpgrade(10, "127.0.0.1", ref err, ref ok));
            Assert.Equal("Your Application database is upgraded with higher version.", err);
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("select count(*) from UserWebLog")));
        }

        // A database at 5.0.1 is taken through every later step in turn, jumping from 5.0.2 to
        // 6.0.0, and ends at the latest version.
        [Fact]
        public void UpgradeGoesThroughEveryStepToTheLatest()
        {
            // Starting from 5.0.1, every later step runs in turn, and only the final version and
            // minor number are checked.
            db.Exec("insert into user_info (Compid, WebVersion, upgradeno) values (1, '5.0.1', 5114)");
            string err = "", ok = "";
            Assert.True(new WebUpgrade(db.Provider).StartApplicationUpgrade(10, "127.0.0.1", ref err, ref ok), err);
            Assert.Equal(WebUpgrade.latestMajor_webversion_str, Version()["WebVersion"]);
            Assert.Equal(WebUpgrade.latestMinor_webversion, Convert.ToInt32(Version()["upgradeno"]));
        }
}
}
