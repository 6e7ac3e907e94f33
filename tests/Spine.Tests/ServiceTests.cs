using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AttendanceApiStandIn;
using DailyAttenRecalc;
using SpineDailyAttenAPI;
using Xunit;

namespace Spine.Tests
{
    // R1, A1: the services start under mono-service; the licence check refuses and the day's log says so.
    public class ServiceStartTests
    {
        /// <summary>
        /// Runs once for each service name; both services are expected to stop at the same licence
        /// check.
        /// </summary>
        [Theory]
        [InlineData("SpineDailyAttenRecalc")]
        [InlineData("SpineDailyAttenAPI")]
        public void ServiceStartsAndLogsTheLicenceRefusal(string name)
        {
            // The built exe (services/<name>, built with the solution), copied to a folder of the test's own.
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // The build configuration is taken from the test's own output path: for a base
            // directory ending in bin/Debug/net48 the parent folder's name is Debug, so the
            // service is looked up in the same configuration.
            string config = Path.GetFileName(Path.GetDirectoryName(bin));
            // Five levels up from net48 (Debug, bin, Spine.Tests, tests) is the solution root,
            // from which the path goes down to services/<name>/bin/<config>/net48.
            string exeDir = Path.GetFullPath(Path.Combine(bin, "../../../../../services", name, "bin", config, "net48"));
            // A fresh GUID-named folder per run, so the log and lock file seen below belong to
            // this run only and the whole folder can be removed afterwards.
            string dir = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Only the files directly in the output folder are copied, not its subfolders.
            foreach (string f in Directory.GetFiles(exeDir)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));

            // mono-service writes the service's process id into this lock file, and it is read
            // back below to kill the service.
            string lockFile = Path.Combine(dir, name + ".lock");
            // The -d option makes the copied folder the working directory, which is why the log is
            // looked for there; WaitForExit waits only for the launcher, while the service it
            // starts keeps running until killed.
            Process.Start(new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + dir + " " + Path.Combine(dir, name + ".exe")) { UseShellExecute = false }).WaitForExit();
            // The log is named after today's date as two-digit day, two-digit month and four-digit
            // year with no separators, under LogFiles in the working directory.
            string log = Path.Combine(dir, "LogFiles", DateTime.Now.ToString("ddMMyyyy") + ".txt");
            // Polls every 500 ms, at most 60 times (30 seconds), until the log exists and holds
            // the refusal; if it never appears, the loop simply ends and the assertions below
            // report the failure.
            for (int i = 0; i < 60 && !(File.Exists(log) && File.ReadAllText(log).Contains("not authorize")); i++) Thread.Sleep(500);
            // The extra second gives the service time to write anything that follows the refusal,
            // so a later "Service Started" line would still be caught.
            Thread.Sleep(1000);
            // Kills the service before its folder is deleted; a missing or empty lock file makes
            // this throw, failing the test.
            Process.GetProcessById(int.Parse(File.ReadAllText(lockFile).Trim())).Kill();

            // Read before the folder is deleted, since the deletion removes the log too.
            string text = File.ReadAllText(log);
            Directory.Delete(dir, true);
            Assert.Contains("You are not authorize to run this application", text);
            Assert.DoesNotContain("Service Started", text);
        }
    }

    // A2 and the rules it rests on: the attendance API's URL, its date macros, the API types.
    [Collection("db")]
    public class ServiceApiTests
    {
        private const string ApiUrl = "http://127.0.0.1:18087/api/punches";
        private readonly SpineDb db;
        public ServiceApiTests(SpineDb db)
        {
            this.db = db;
            // Fixes the culture so date formatting and parsing in the code under test do not
            // depend on the machine's settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        // The service's appSettings (services/SpineDailyAttenAPI/App.config) as the test needs them.
        private static void ApiSettings(params string[] keyValues)
        {
            // AppSettings is read-only once loaded; clearing the non-public IsReadOnly flag of its
            // base collection lets Set change it in this process.
            NameValueCollection s = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, false);
            s.Set("APIUrl", ApiUrl);
            // Blanks every ParameterNPre, Macro and Val for N from 1 to 5, because the changed
            // settings live for the whole process and an earlier test's parameters would otherwise
            // leak in.
            foreach (string p in new[] { "Pre", "Macro", "Val" })
                for (int i = 1; i <= 5; i++) s.Set("Parameter" + i + p, "");
            // keyValues alternates key and value; an odd count throws when the last key has no
            // value.
            for (int i = 0; i < keyValues.Length; i += 2) s.Set(keyValues[i], keyValues[i + 1]);
        }

        /// <summary>
        /// With the invariant culture the slash stays a slash, so the result reads like 05/03/2026
        /// on any machine.
        /// </summary>
        private static string D(DateTime d) { return d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture); }

        [Fact]
        public void ServicePushesThePunchesOfTheMonthFromTheApiAndAClientTableForKnownEmployees()
        {
            DateTime today = DateTime.Today, monthStart = new DateTime(today.Year, today.Month, 1);
            string punches = Path.GetTempFileName();
            File.WriteAllText(punches, "[" + string.Join(",", new[] {
                "{\"Name\":\"A\",\"Empcode\":\"E001\",\"PunchDate\":\"" + D(today) + " 09:00:00\"}",
                "{\"Name\":\"B\",\"Empcode\":\"E002\",\"PunchDate\":\"" + D(today) + " 09:05:00\"}",
                "{\"Name\":\"X\",\"Empcode\":\"E999\",\"PunchDate\":\"" + D(today) + " 09:10:00\"}",
                "{\"Name\":\"A\",\"Empcode\":\"E001\",\"PunchDate\":\"" + D(monthStart.AddDays(-1)) + " 18:00:00\"}" }) + "]");
            // Started with the URL prefix and the punch file; stopped in the finally block even if
            // an assertion fails.
            var api = new AttendanceApiServer("http://127.0.0.1:18087/", punches);
            api.Start();
            // FromDate and ToDate become the first and last day of the current month.
            ApiSettings("Parameter1Pre", "FromDate", "Parameter1Macro", "@MONTH_STARTDATE", "Parameter2Pre", "ToDate", "Parameter2Macro", "@MONTH_ENDDATE");
            // With User_Info empty, the first transfer below must save nothing.
            db.Exec("DELETE FROM User_Info"); // a client database not upgraded yet
            // Two employees on a 09:00-18:00 shift.
            db.Exec("INSERT INTO EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, do_join, EmpCalendar, wklyoff, CardPunch, gr_code, EmpStatus) VALUES " +
                "(9401, 'E001', 'A', 'Y', '2020-01-01', 1, '', 2, 'G1', 'A'), (9402, 'E002', 'B', 'Y', '2020-01-01', 1, '', 2, 'G1', 'A')");
            // Shift 94 runs 09:00 to 18:00 (9 hours, half day 4.5) and is assigned to both
            // employees from their join date.
            db.Exec("INSERT INTO Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs) VALUES (94, 'A2', '1900-01-01 09:00', '1900-01-01 18:00', '1900-01-01 06:00', 9, 4.5)");
            db.Exec("INSERT INTO ShiftTrans (TransId, ShiftId, emp_code, Dt) VALUES (941, 94, 9401, '2020-01-01'), (942, 94, 9402, '2020-01-01')");
            db.Exec("INSERT INTO ServerInfo (ServerId, CompanyCode, DataBaseId, ProviderName) VALUES (94, 'A2', 4, '" + db.ConnStr + "')");
            // The client table holds one untransferred punch for E002 at 18:00 today; TrfFlag 0 is
            // what the select query picks up.
            db.Exec("CREATE TABLE ClientPunch (SrNo INT, EmpCode VARCHAR(20), EntryTime DATETIME, TrfFlag INT)");
            db.Exec("INSERT INTO ClientPunch VALUES (1, 'E002', '" + today.ToString("yyyy-MM-dd") + " 18:00:00', 0)");
            // Row 941 names the API source and row 942 the client table with its select and update
            // queries and SrNo as key; the later TrfFlag check expects the update to have run for
            // the transferred row.
            db.Exec("INSERT INTO ApiConfig (UserTransNo, UserDbName, UserDbType, UserTabName, UserConnStr, SelQueryStr, UpQueryStr, UserKeyField, ConnActive) VALUES " +
                "(941, 'SPINEAPI_2', 0, '', '', '', '', '', 1), " +
                "(942, 'client', 4, 'ClientPunch', '" + db.ConnStr + "', 'SELECT SrNo, EmpCode, EntryTime FROM ClientPunch WHERE TrfFlag = 0', 'UPDATE ClientPunch SET TrfFlag = 1 WHERE SrNo = ?', 'SrNo', 1)");
            // The database type and provider as a newly started service process has them; restored at the end.
            var globals = (WebConnection.BraneBex.GDatabaseType, WebConnection.BraneBex.GProvider, WebConnection.BraneBex.GAdminProvider, WebConnection.BraneBex.GSpinePayColNo, PelriZa.Factory.GalroNor.dbType);
            WebConnection.BraneBex.GDatabaseType = 0;
            WebConnection.BraneBex.GProvider = "";
            // These three overrides replace the values the fixture set at startup.
            PelriZa.Factory.GalroNor.dbType = 2;
            try
            {
                // The service (a ServiceBase: the test project does not reference System.ServiceProcess) right behind its licence check.
                object service = Activator.CreateInstance(typeof(APIBL).Assembly.GetType("SpineDailyAttenAPI.SpineDailyAttenAPI"));
                // TransferData is private, so it is found by reflection; exceptions it throws
                // arrive wrapped in a TargetInvocationException.
                MethodInfo transfer = service.GetType().GetMethod("TransferData", BindingFlags.NonPublic | BindingFlags.Instance);
                // Called with the fixture's encoded provider and database type 4.
                transfer.Invoke(service, new object[] { db.Provider, 4 });
                // Nothing is saved while the database has no upgrade number.
                Assert.Equal(0L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Attendence WHERE emp_code IN (9401, 9402)")));
                // Recording the latest upgrade number lets the next transfer go ahead.
                db.Exec("INSERT INTO User_Info (da_upgradeno) VALUES (" + SpineWorkFlow.WebUpgrade.latestMinor_daversion + ")");
                transfer.Invoke(service, new object[] { db.Provider, 4 });
                // Expected rows below stay at three after this third call, so repeated punches are
                // not inserted again.
                transfer.Invoke(service, new object[] { db.Provider, 4 }); // a punch already saved is not saved twice

                var rows = new List<string>();
                using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
                {
                    c.Open();
                    // Ordered by employee and time so the list compares in a fixed order.
                    var r = new MySql.Data.MySqlClient.MySqlCommand("SELECT emp_code, dt, entry_time, in_out FROM Attendence WHERE emp_code IN (9401, 9402) ORDER BY emp_code, entry_time", c).ExecuteReader();
                    while (r.Read()) rows.Add(r.GetInt32(0) + " " + D(r.GetDateTime(1)) + " " + r.GetDateTime(2).ToString("HH:mm") + " " + r.GetString(3));
                }
                // E001 and E002 from the API and E002's 18:00 punch from the client table, all
                // stored with in_out Z.
                Assert.Equal(new[] { "9401 " + D(today) + " 09:00 Z", "9402 " + D(today) + " 09:05 Z", "9402 " + D(today) + " 18:00 Z" }, rows);
                // The client's only row is now flagged as transferred.
                Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT TrfFlag FROM ClientPunch")));

                // The day of E002's punches from both sources, recalculated: present, in at 09:05, out at 18:00.
                Assert.True(new ValsaRel.DailyAttendance(db.Provider).ReCalculateAttendance(today, today, " and empinfo.emp_code in (9402) "));
                DataTable day = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter("SELECT InTime, OutTime, DAType1 FROM DailyAtten WHERE emp_code = 9402 AND Dt = '" + today.ToString("yyyy-MM-dd") + "'", db.ConnStr).Fill(day);
                // Single throws unless exactly one DailyAtten row exists for that employee and
                // day.
                DataRow d = day.Rows.Cast<DataRow>().Single();
                // The first punch (09:05) becomes InTime and the client's 18:00 punch OutTime.
                Assert.Equal((today.AddHours(9).AddMinutes(5), today.AddHours(18), "DP"), ((DateTime)d["InTime"], (DateTime)d["OutTime"], (string)d["DAType1"]));
            }
            finally
            {
                api.Stop();
                (WebConnection.BraneBex.GDatabaseType, WebConnection.BraneBex.GProvider, WebConnection.BraneBex.GAdminProvider, WebConnection.BraneBex.GSpinePayColNo, PelriZa.Factory.GalroNor.dbType) = globals;
                // Removes the configuration rows this test added; the User_Info delete matches
                // only the row inserted here, which has da_upgradeno set and dar_upgradeno null.
                db.Exec("DELETE FROM ServerInfo WHERE ServerId = 94; DELETE FROM ShiftTrans WHERE TransId IN (941, 942); DELETE FROM Shifts WHERE ShiftId = 94; DELETE FROM ApiConfig WHERE UserTransNo > 940; DROP TABLE ClientPunch; DELETE FROM User_Info WHERE da_upgradeno = " + SpineWorkFlow.WebUpgrade.latestMinor_daversion + " AND dar_upgradeno IS NULL");
            }
        }

        [Fact]
        public void DateMacrosGiveToday_MonthStart_MonthEnd_AndPastDays()
        {
            DateTime today = DateTime.Today;
            var p = new ApiUrlParameter("SPINEAPI_2");
            // The time suffix follows the macro, not the parameter name: FOR_TODAY and
            // MONTH_STARTDATE take the fifth argument, MONTH_ENDDATE and PAST_N_DAYS the sixth.
            Assert.Equal(D(today) + "_00:01", p.GetDateFormat("", "FromDate", "@FOR_TODAY", "{0:dd/MM/yyyy}", "_00:01", "_23:59"));
            Assert.Equal(D(new DateTime(today.Year, today.Month, 1)) + "_00:01", p.GetDateFormat("", "FromDate", "@MONTH_STARTDATE", "{0:dd/MM/yyyy}", "_00:01", "_23:59"));
            Assert.Equal(D(new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month))) + "_23:59", p.GetDateFormat("", "ToDate", "@MONTH_ENDDATE", "{0:dd/MM/yyyy}", "_00:01", "_23:59"));
            // The first argument is the number of days, so "3" gives today minus 3 days followed
            // by _23:59.
            Assert.Equal(D(today.AddDays(-3)) + "_23:59", p.GetDateFormat("3", "FromDate", "@PAST_N_DAYS", "{0:dd/MM/yyyy}", "_00:01", "_23:59"));
            // No number of days, no parameter name, no macro: the configured value stays.
            Assert.Equal("0", p.GetDateFormat("0", "FromDate", "@PAST_N_DAYS", "{0:dd/MM/yyyy}", "_00:01", "_23:59"));
            // Uses the overload without suffix arguments.
            Assert.Equal("", p.GetDateFormat("", "", "@FOR_TODAY", "{0:dd/MM/yyyy}"));
            Assert.Equal("HQ", p.GetDateFormat("HQ", "Site", "", "{0:dd/MM/yyyy}"));
        }

        [Fact]
        public void UrlJoinsTheConfiguredParameters_MacrosBecomeDatesForType1Only()
        {
            // Parameter 1 is PAST_N_DAYS with 2 days, parameter 2 is FOR_TODAY with no value, and
            // parameter 3 is a plain Site=HQ.
            ApiSettings("Parameter1Pre", "FromDate", "Parameter1Macro", "@PAST_N_DAYS", "Parameter1Val", "2",
                "Parameter2Pre", "ToDate", "Parameter2Macro", "@FOR_TODAY", "Parameter3Pre", "Site", "Parameter3Val", "HQ");
            DateTime today = DateTime.Today;

            var type1 = new ApiUrlParameter("SPINEAPI_2") { SpineAPIType = "TYPE1" };
            // Parameters are joined in order 1 to 3 after ?, with &; FOR_TODAY gives _00:01 even
            // on ToDate.
            Assert.Equal(ApiUrl + "?FromDate=" + D(today.AddDays(-2)) + "_23:59&ToDate=" + D(today) + "_00:01&Site=HQ", type1.GetAPIURL());
            // Without an API type the macros are not applied: FromDate keeps its raw value 2 and
            // ToDate stays empty.
            Assert.Equal(ApiUrl + "?FromDate=2&ToDate=&Site=HQ", new ApiUrlParameter("SPINEAPI_2").GetAPIURL());
        }

        [Fact]
        public void ApiOfAClientWithoutAnApiTypeIsNotCalled()
        {
            // The API type is chosen from the name passed in; SPINEAPI_9246 gets TYPE1.
            Assert.Equal("TYPE1", new APIBL("SPINEAPI_9246", "").SpineAPIType);
            var api = new APIBL("SPINEAPI_5", "");
            // SPINEAPI_5 has no API type, so the call records the refusal in APIStatus and
            // ErrorMsg and leaves the data list empty.
            api.AddDataInAttenInfo();
            Assert.Equal("Unsuccess", api.APIStatus);
            Assert.Contains("not authorize to run this Attendance API", api.ErrorMsg);
            Assert.Empty(api.aPIFinalDataList);
        }
    }

    // R2 and the rules it rests on: the schedule, the client databases, the upgrade check, the recalculation.
    [Collection("db")]
    public class ServiceRecalcTests
    {
        private readonly SpineDb db;
        public ServiceRecalcTests(SpineDb db) { this.db = db; }

        [Fact]
        public void ScheduledRecalculationOfAClientDatabaseRecalculatesTodaysAttendance()
        {
            // A schedule at 06:00 for service R1; the test picks it out by that hour.
            db.Exec("INSERT INTO SpineSch (SchId, SchService, SchTime, SchServicePara) VALUES (951, 'R1', '2026-01-01 06:00:00', '0')");
            db.Exec("INSERT INTO ServerInfo (ServerId, CompanyCode, DataBaseId, ProviderName) VALUES (95, 'R2', 4, '" + db.ConnStr + "')");
            // Records the latest recalculation upgrade number so checkUpgradeNo passes below.
            db.Exec("INSERT INTO User_Info (dar_upgradeno) VALUES (" + SpineWorkFlow.WebUpgrade.latestMinor_darversion + ")");
            // An employee on a 09:00-18:00 shift who swiped in and out today.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            db.Exec("INSERT INTO EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, do_join, EmpCalendar, wklyoff, CardPunch, gr_code, EmpStatus) VALUES (9501, 'R001', 'R', 'Y', '2020-01-01', 1, '', 2, 'G1', 'A')");
            db.Exec("INSERT INTO Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs) VALUES (95, 'R2', '1900-01-01 09:00', '1900-01-01 18:00', '1900-01-01 06:00', 9, 4.5)");
            db.Exec("INSERT INTO ShiftTrans (TransId, ShiftId, emp_code, Dt) VALUES (95, 95, 9501, '2020-01-01')");
            // Two swipes, in at 09:00 and out at 18:00; Entry_Time carries only the time on a
            // 1900-01-01 date, EntryDateTime the full moment.
            db.Exec("INSERT INTO Attendence (SrNo, emp_code, Dt, In_Out, OriIn_Out, Entry_Time, EntryDateTime) VALUES " +
                "(9501, 9501, '" + today + "', 'I', 'I', '1900-01-01 09:00', '" + today + " 09:00'), (9502, 9501, '" + today + "', 'O', 'O', '1900-01-01 18:00', '" + today + " 18:00')");
            try
            {
                // What the service does right behind its licence check (StartProcess).
                var admin = new DBSettings(db.Provider, 4);
                // Single throws unless exactly one schedule is set for hour 6.
                ValsaRel.SchedulerSettings schedule = admin.GetSchedulerSettings().Single(s => s.ExecutionTime.Hour == 6);
                string msg = string.Empty;
                // The client list is filtered to the ServerInfo row inserted above.
                DataRow client = admin.GetDBAdminList(ref msg).Select("CompanyCode = 'R2'").Single();
                // ProviderName is stored as a plain connection string, so it is encoded here the
                // same way as the fixture's Provider.
                string dbProvider = TorriTix.GlobalFunctions.ServerEncodeData(Convert.ToString(client["ProviderName"]));
                Assert.True(new DBSettings(dbProvider, 4).checkUpgradeNo(SpineWorkFlow.WebUpgrade.latestMinor_darversion));
                var recalc = new ValsaRel.DailyAttendance(dbProvider);
                Assert.True(recalc.SaveServiceRunDt(2, DateTime.Today));
                // The second save for the same service and day returns false.
                Assert.False(recalc.SaveServiceRunDt(2, DateTime.Today)); // once a day
                // The service's message is shown if the recalculation reports failure.
                Assert.True(recalc.RecalculateAttendanceFromService(schedule), recalc.RecalculateFromServiceMsg);

                DataTable day = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter("SELECT ShiftId, InTime, OutTime, TotHrs, DAType1 FROM DailyAtten WHERE emp_code = 9501 AND Dt = '" + today + "'", db.ConnStr).Fill(day);
                DataRow r = day.Rows.Cast<DataRow>().Single();
                // 09:00 to 18:00 on shift 95 gives 9.00 total hours.
                Assert.Equal((95, DateTime.Today.AddHours(9), DateTime.Today.AddHours(18), 9.00m, "DP"),
                    (Convert.ToInt32(r["ShiftId"]), (DateTime)r["InTime"], (DateTime)r["OutTime"], (decimal)r["TotHrs"], (string)r["DAType1"]));
            }
            finally
            {
                // ServiceRunDt is emptied entirely so the once-a-day check starts fresh for later
                // tests.
                db.Exec("DELETE FROM SpineSch WHERE SchId = 951; DELETE FROM ServerInfo WHERE ServerId = 95; DELETE FROM User_Info WHERE dar_upgradeno = " + SpineWorkFlow.WebUpgrade.latestMinor_darversion + " AND da_upgradeno IS NULL; DELETE FROM ServiceRunDt; DELETE FROM Attendence WHERE emp_code = 9501; DELETE FROM ShiftTrans WHERE TransId = 95; DELETE FROM Shifts WHERE ShiftId = 95");
            }
        }

        [Fact]
        public void ScheduleKeepsServicesR1ToR5_R4AndR5OnlyWithANumberOfDays()
        {
            var settings = new DBSettings(db.Provider, 4);
            // Builds a schedule holding only a service type and a day count and asks whether it is
            // valid.
            Func<string, int, bool> valid = (type, days) => settings.ValidateSchedularSetting(new ValsaRel.SchedulerSettings { ServiceType = type, DaysCount = days });
            Assert.True(valid("R1", 0) && valid("R2", 0) && valid("R3", 0) && valid("R4", 3) && valid("R5", 2));
            // R4 and R5 need a day count above zero; R6 and an empty type are refused.
            Assert.False(valid("R4", 0) || valid("R5", 0) || valid("R6", 1) || valid("", 0));
            Assert.False(settings.ValidateSchedularSetting(null));
            // An upgrade number of -1 never passes the check.
            Assert.False(settings.checkUpgradeNo(-1));
        }
    }
}
