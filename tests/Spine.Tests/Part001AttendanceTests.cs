extern alias spine;
using System;
using System.Data;
using System.Linq;
using ValsaRel;
using Xunit;

namespace Spine.Tests
{
    // Part 001: attendance. Swipes in Attendence and the employee's shift make the day's
    // attendance (DailyAtten), and the other jobs work on those rows.
    [Collection("db")]
    public class Part001AttendanceTests
    {
        private readonly SpineDb db;
        public Part001AttendanceTests(SpineDb db) { this.db = db; db.NewSession(); }

        private DataTable Query(string sql)
        {
            var dt = new DataTable();
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
                new MySql.Data.MySqlClient.MySqlDataAdapter(sql, c).Fill(dt);
            return dt;
        }

        private static readonly DateTime Mon = new DateTime(2024, 1, 8);

        // Two employees on the general shift 09:00-18:00 (9 hours, half day 4.5), Sunday off.
        private void Staff()
        {
            foreach (string t in new[] { "DailyAtten", "Attendence", "ShiftTrans", "Shifts", "Holidays", "LeaveTrans", "LateMark" })
                db.Exec("delete from " + t);
            db.Exec("delete from EmpInfo where Emp_Code in (1, 2)");
            db.Exec("insert into EmpInfo (Emp_Code, Emp_T_Code, Emp_Name, checker, do_join, do_left, EmpCalendar, wklyoff, CardPunch, gr_code, br_code, dept, EmpStatus) values " +
                    "(1, 'E001', 'Asha Rao', 'Y', '2020-01-01', '2099-12-31', '1', ',17,', 2, 'G1', 'B1', 'D1', 'A'), (2, 'E002', 'Ravi Kumar', 'Y', '2020-01-01', '2099-12-31', '1', ',17,', 2, 'G1', 'B1', 'D1', 'A')");
            db.Exec("delete from EmpGrade"); db.Exec("delete from EmpBranch"); db.Exec("delete from EmpDept");
            db.Exec("insert into EmpGrade (GradeId, Grade) values (1, 'G1')"); db.Exec("insert into EmpBranch (BranchId, Branch) values (1, 'B1')"); db.Exec("insert into EmpDept (DeptId, Dept) values (1, 'D1')");
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs, LateMark, LateAllowHrs) values " +
                    "(1, 'GEN', '1900-01-01 09:00', '1900-01-01 18:00', '1900-01-01 06:00', 9, 4.5, 1, 0.10)");
            db.Exec("insert into LateMark (SrNo, ShiftId, TimeType, TimeFrom, TimeTo, LateMark) values (1, 1, 'C', 1, 60, 1), (2, 1, 'G', 1, 60, 1)");
            db.Exec("insert into ShiftTrans (TransId, ShiftId, emp_code, Dt) values (1, 1, 1, '2024-01-01'), (2, 1, 2, '2024-01-01')");
        }

        private int srno;
        private void Swipe(int emp, DateTime at, string inOut)
        {
            db.Exec(string.Format("insert into Attendence (SrNo, emp_code, Dt, In_Out, OriIn_Out, Entry_Time, EntryDateTime) values ({0}, {1}, '{2:yyyy-MM-dd}', '{3}', '{3}', '1900-01-01 {2:HH:mm}', '{2:yyyy-MM-dd HH:mm}')",
                ++srno + 100, emp, at, inOut));
        }

        private DataRow Day(int emp, DateTime dt)
        {
            var ds = Query(string.Format("select * from DailyAtten where emp_code = {0} and Dt = '{1:yyyy-MM-dd}'", emp, dt));
            return ds.Rows.Count == 0 ? null : ds.Rows[0];
        }

        // V3: the month's approved encashments and adjustments of several leave types are each written
        // to their own column of the employee's month.
        [Fact]
        public void EncashmentAndAdjustmentReconciledPerLeaveType()
        {
            db.Exec("delete from MonthlyAtten; delete from Month; delete from LeaveAdjTrans");
            db.Exec("insert into Month (mnth_year, year, mnth, DTFrom, DTto) values (202401, 2024, 1, '2024-01-01', '2024-01-31')");
            db.Exec("insert into MonthlyAtten (emp_code, mnth_year) values (1, 202401)");
            db.Exec("insert into LeaveAdjTrans (TransNo, emp_code, EnchDays, AppType, AdjType, AppStatus, Appr_Date) values " +
                    "(1, 1, 2, 'PL', 1, 'A', '2024-01-10'), (2, 1, 1.5, 'CL', 2, 'A', '2024-01-31 17:00')");
            try
            {
                var m = new MonthlyAttenInfo(db.Provider);
                var cmd = new spine::System.Data.OleDb.OleDbCommand();
                m.UpdateLeaveEnchAdjReconcilition(202401, 1, ref cmd);
                Assert.Null(m.errorMsg);
                var month = Query("select * from MonthlyAtten where emp_code = 1 and mnth_year = 202401").Rows[0];
                Assert.Equal((2m, 1.5m), ((decimal)month["Ench_PL"], (decimal)month["Adj_CL"]));
            }
            finally { db.Exec("delete from Month; delete from LeaveAdjTrans"); }
        }

        // V2: saving the muster over a day's attendance changes the day's type and keeps its shift; a
        // day without attendance is written.
        [Fact]
        public void MultiDayMusterSaveKeepsTheDaysShift()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, DAType1, UDAType1) values (1, '2024-01-08', 1, 1, 'ABS', 'ABS')");
            var info = new DailyAttenInfo(db.Provider);
            var muster = new MusterSaveDetails { lstMusterData = new System.Collections.Generic.List<MusterData> {
                new MusterData { emp_code = 1, Dt = Mon, DAType1 = "DP", UDAType1 = "DP", srno = 1 },
                new MusterData { emp_code = 1, Dt = Mon.AddDays(1), DAType1 = "WO", UDAType1 = "WO" } } };
            Assert.True(info.SaveAttenMusterDataForMultipleDays(muster), info.ex + "");
            var day = Day(1, Mon);
            Assert.Equal(("DP", 1), ((string)day["DAType1"], Convert.ToInt32(day["ShiftId"])));
            Assert.Equal(("WO", DBNull.Value), ((string)Day(1, Mon.AddDays(1))["DAType1"], Day(1, Mon.AddDays(1))["ShiftId"]));   // a new day has no shift yet
        }

        // The week of 8-14 January 2024, recalculated as the portal's utility does it.
        private DailyAttendance RecalculatedWeek()
        {
            Staff();
            db.Exec("insert into Holidays (SerialNo, EmpCalendar, Dt, Remarks) values (1, '1', '2024-01-12', 'Harvest')");
            Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddHours(18), "O");
            Swipe(1, Mon.AddDays(1).AddHours(9).AddMinutes(40), "I"); Swipe(1, Mon.AddDays(1).AddHours(18), "O");
            Swipe(2, Mon.AddHours(8).AddMinutes(55), "I");

            var da = new DailyAttendance(db.Provider);
            bool ok = da.ReCalculateAttendance(Mon, Mon.AddDays(6), " and empinfo.emp_code in (1, 2) ");
            Assert.True(ok);
            return da;
        }

        // V1: the recalculation of a week for two employees: a full day, a late swipe, a missing
        // out swipe, no swipe at all, the weekly off and a holiday.
        [Fact]
        public void RecalculationWritesTheDaysAttendance()
        {
            var da = RecalculatedWeek();
            Assert.True(da.errorMsg == null || da.errorMsg == "", "recalculation: " + da.errorMsg);

            var full = Day(1, Mon);
            Assert.Equal(("DP", 9.00m, 0m, 0m), ((string)full["DAType1"], (decimal)full["TotHrs"], (decimal)full["LateHrs"], (decimal)full["LateMark"]));
            Assert.Equal(new DateTime(2024, 1, 8, 18, 0, 0), (DateTime)full["OutTime"]);
            var late = Day(1, Mon.AddDays(1));
            Assert.Equal(("DP", 8.20m, 0.40m, 1m), ((string)late["DAType1"], (decimal)late["TotHrs"], (decimal)late["LateHrs"], (decimal)late["LateMark"]));
            Assert.Equal("ABS", (string)Day(1, Mon.AddDays(2))["DAType1"]);      // no swipe
            Assert.Equal("PH", (string)Day(1, Mon.AddDays(4))["DAType1"]);       // holiday of the calendar
            Assert.Equal("WO", (string)Day(2, Mon.AddDays(6))["DAType1"]);       // Sunday off
            var noOut = Day(2, Mon);                                              // out swipe missing
            Assert.Equal(new DateTime(2024, 1, 8, 8, 55, 0), (DateTime)noOut["InTime"]);
            Assert.Equal((new DateTime(2024, 1, 8), 0m), ((DateTime)noOut["OutTime"], (decimal)noOut["TotHrs"]));
            Assert.Equal(14, Convert.ToInt32(db.Scalar("select count(*) from DailyAtten")));
        }

        // V1: the effective-hours utility puts an in swipe at the shift's start on a day the employee came early.
        [Fact]
        public void EffectiveHoursUtilityAddsShiftStartSwipe()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, LateHrs, EarlyHrs, AT3) values " +
                    "(1, '2024-01-08', 1, 1, '1900-01-01 09:00', '1900-01-01 18:00', '2024-01-08 08:30', '2024-01-08 18:00', -0.30, 0, '0')");
            db.Exec("insert into Attendence (SrNo, emp_code, Dt, In_Out, Entry_Time, EntryDateTime, SwipeDt) values (1, 1, '2024-01-08', 'I', '1900-01-01 08:30', '2024-01-08 08:30', '2024-01-08')");
            var da = new DailyAttendance(db.Provider);
            da.UtilityProgressChanged += (sender, progress) => { };
            Assert.True(da.EffectiveHoursUtility("2024-01-08", "2024-01-08", " and empinfo.emp_code = 1 ", ""), da.errorMsg);
            var added = Query("select * from Attendence where UserMacName = 'EffUtility'").Rows.Cast<DataRow>().Single();
            Assert.Equal(("I", new DateTime(1900, 1, 1, 9, 0, 0)), ((string)added["In_Out"], (DateTime)added["Entry_Time"]));
            Assert.Equal("1", (string)db.Scalar("select AT3 from DailyAtten where emp_code = 1"));
        }

        // V1: with effective hours set, the day's hours leave out the time between an out and the next in
        // swipe; the shift's automatic CO+ credits half a day for each full hour of the month's overtime;
        // the shift's additional rule runs on the day (@@tdate: the day recalculated).
        [Fact]
        public void RecalculationCountsEffectiveHoursAndAutoCompOff()
        {
            Staff();
            db.Exec("update Shifts set OverTime = 1, OTType = 'H', CalcAutoCO_plus = 1, OTminutesForCo = 60, DayCoCredit = 0.5");
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('CalcEffectiveTotHrs', '1', 'CalcEffectiveTotHrs')");
            db.Exec("delete from ShiftAdditionalRules; insert into ShiftAdditionalRules values (1, 1, 1, \"Remarks = 'Long day'\", 'Dt = @@tdate AND OtHrs > 1', 1, '', 0)");
            try
            {
                Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddHours(13), "O"); Swipe(1, Mon.AddHours(14), "I"); Swipe(1, Mon.AddHours(20).AddMinutes(10), "O");
                Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(Mon, Mon, " and empinfo.emp_code = 1 "));
                var day = Day(1, Mon);
                Assert.Equal((10.10m, 1.10m, 0.50m), ((decimal)day["TotHrs"], (decimal)day["OtHrs"], (decimal)day["Co_plus_credit"]));   // 4:00 + 6:10 worked
                Assert.Equal("Long day", day["Remarks"]);
            }
            finally { db.Exec("delete from UserSetup where DisplayValue = 'CalcEffectiveTotHrs'; delete from ShiftAdditionalRules"); }
        }

        // V1: a shift that compensates the previous day's extra hours: coming 20 minutes late after 30
        // minutes' extra work the day before adds an in swipe at the shift's start.
        [Fact]
        public void RecalculationAddsCompensationSwipeForLateIn()
        {
            Staff();
            db.Exec("update Shifts set CalcCompensation = 1");
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, CompMinHrs) values (1, '2024-01-07', 1, 30)");
            Swipe(1, Mon.AddHours(9).AddMinutes(20), "I"); Swipe(1, Mon.AddHours(18), "O");
            Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(Mon, Mon, " and empinfo.emp_code = 1 "));
            var added = Query("select * from Attendence where UserMacName = 'Auto added for compensation hrs.'").Rows.Cast<DataRow>().Single();
            Assert.Equal(("I", new DateTime(1900, 1, 1, 9, 0, 0), new DateTime(2024, 1, 8, 9, 0, 0)), ((string)added["In_Out"], (DateTime)added["Entry_Time"], (DateTime)added["EntryDateTime"]));
        }

        // V1/V2 utilities: swipes between 08:00 and 18:30 are set aside (X, the swipe's number noted in
        // UserIPAdd), the first in and last out kept as the day's AT1 and AT2; a swipe repeated is deleted,
        // and one whose time carries a date is brought to the time alone unless the employee's attendance is locked.
        [Fact]
        public void SwipeUtilitiesSetAsideAndDeduplicate()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno) values (1, '2024-01-08', 1)");
            Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddHours(18), "O");
            db.Exec("update Attendence set SwipeDt = Dt");
            var da = new DailyAttendance(db.Provider);
            Assert.True(da.UpdateAt1At2("", "2024-01-08", "2024-01-08", "08:00", "18:30", 0, " and empinfo.emp_code = 1 "));
            Assert.Equal(("X", "I", " - 101"), Query("select In_Out, OriIn_Out, UserIPAdd from Attendence where SrNo = 101").Rows.Cast<DataRow>()
                .Select(r => ((string)r["In_Out"], (string)r["OriIn_Out"], (string)r["UserIPAdd"])).Single());
            Assert.Equal((9.00, 18.00), Query("select AT1, AT2 from DailyAtten where emp_code = 1").Rows.Cast<DataRow>().Select(r => (Convert.ToDouble(r["AT1"]), Convert.ToDouble(r["AT2"]))).Single());

            db.Exec("insert into DailyAtten (emp_code, Dt, srno, DayLock) values (2, '2024-01-08', 2, 1)");
            db.Exec("insert into Attendence (SrNo, emp_code, Dt, In_Out, Entry_Time) values (103, 1, '2024-01-08', 'O', '1900-01-01 13:00'), (104, 1, '2024-01-08', 'O', '1900-01-01 13:00'), " +
                    "(105, 1, '2024-01-08', 'I', '2024-01-08 13:30'), (106, 2, '2024-01-08', 'I', '2024-01-08 13:30'), (107, 2, '2024-01-08', 'I', '2024-01-08 13:30')");
            Assert.True(da.DelMultipleSwipe("2024-01-08", "2024-01-08", " and empinfo.emp_code in (1, 2) "));
            Assert.Equal(new[] { (103, new DateTime(1900, 1, 1, 13, 0, 0)), (105, new DateTime(1900, 1, 1, 13, 30, 0)), (106, new DateTime(2024, 1, 8, 13, 30, 0)) },
                Query("select SrNo, Entry_Time from Attendence where SrNo > 102 order by SrNo").Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["SrNo"]), (DateTime)r["Entry_Time"])));
        }

        // V2 utilities: the leave that will lapse (opening balance and credits less leave taken), and the
        // leave encashed, with both remarks.
        [Fact]
        public void LeaveUtilitiesListLapsingAndEncashedLeave()
        {
            Staff();
            db.Exec("delete from LeaveRegisterOpBal; delete from LeaveRegister; delete from LeaveAdjTrans");
            db.Exec("insert into LeaveRegisterOpBal values (1, 'L1', 202401, 202412, 2, 1)");
            db.Exec("insert into LeaveRegister values (1, 'L1', '2024-01-10', '2024-01-10', 1, 0), (1, 'L1', '2024-01-05', '2024-01-05', 0, 1.5)");
            var da = new DailyAttendance(db.Provider);
            var lapsing = da.GetLeaveLapsedUtilityData(" and empinfo.emp_code = 1 ", 0, "", "", "", "G1", 202401, 202412).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(("L1", 1m, 1.5m, 2.5m), ((string)lapsing["AttenType"], Convert.ToDecimal(lapsing["ConsumedDays"]), Convert.ToDecimal(lapsing["CreditDays"]), Convert.ToDecimal(lapsing["AvailableDays"])));

            db.Exec("insert into LeaveAdjTrans (TransNo, RequestDt, emp_code, EnchDays, UserAppType, AdjType, AppStatus, Remark, Appr_Remark) values (1, '2024-01-09 11:00', 1, -3, 'PL', 2, 'A', 'Encash', 'ok')");
            var encashed = da.GetLeaveInprocessData(" and empinfo.emp_code = 1 ", Mon, Mon.AddDays(1), "3").Rows.Cast<DataRow>().Single();
            Assert.Equal(("Encash ok", 3.0), ((string)encashed["Remark"], Convert.ToDouble(encashed["Enchdays"])));
        }

        // V2: the day's attendance as the reports show it: the muster's month summary, the list
        // of late comers, a geo-fence, and the lock that keeps a day when the attendance data is deleted.
        [Fact]
        public void DailyAttendanceReportsAndDelete()
        {
            RecalculatedWeek();
            var info = new DailyAttenInfo(db.Provider);
            var summary = info.AttenMusterMonthlySummury(1, Mon, Mon.AddDays(6)).Tables[0].Rows.Cast<DataRow>()
                .ToDictionary(r => (string)r["UserAttenType"], r => Convert.ToDecimal(r["mCount"]));
            Assert.Equal(2m, summary["DP"]);
            Assert.Equal(3m, summary["ABS"]);
            Assert.Equal((1m, 1m), (summary["PH"], summary["WO"]));
            var late = info.EmpListWithLateMark(Mon.AddDays(1), 1, "").Tables[0];
            Assert.Equal("Asha Rao", (string)late.Rows.Cast<DataRow>().Single()["Emp_Name"]);

            // the in/out report: a lunch break (out 13:00, in 14:00) is time lost, the time from an in to the next out used;
            // the lists of the swipes' IP addresses and machines leave out the empty ones
            db.Exec("update Attendence set SwipeDt = Dt; insert into Attendence (SrNo, emp_code, Dt, In_Out, Entry_Time, EntryDateTime, SwipeDt, UserIPAdd, UserMacName) values " +
                    "(901, 1, '2024-01-08', 'O', '1900-01-01 13:00', '2024-01-08 13:00', '2024-01-08', '10.0.0.5', ''), (902, 1, '2024-01-08', 'I', '1900-01-01 14:00', '2024-01-08 14:00', '2024-01-08', '', 'GATE-1')");
            var da = new DailyAttendance(db.Provider);
            var inOut = da.DailyInOutReport("", 1, Mon, Mon, "", "", "", 0, true, IsEffUsedHrsChecked: "Y", IsEffLostHrsChecked: "Y");
            Assert.True(inOut != null, "" + da.ex);
            Assert.Equal(new[] { ("I", "", ""), ("O", "", "4.00"), ("I", "1.00", ""), ("O", "", "4.00") }, inOut.Tables[0].Rows.Cast<DataRow>()
                .Select(r => ((string)r["In_Out"], Convert.ToString(r["m_EffHrsLost"]), Convert.ToString(r["m_EffHrsUsed"]))));
            Assert.Equal(("10.0.0.5", "GATE-1"), ((string)da.FillUserIPAddress().Tables[0].Rows.Cast<DataRow>().Single()[0], (string)da.FillUserMachineName().Tables[0].Rows.Cast<DataRow>().Single()[0]));

            var fence = new DailyAttenInfo(db.Provider) { fenceName = "Plant gate", NEX = 18.52, NEY = 73.86, NWX = 18.52, NWY = 73.85, SEX = 18.51, SEY = 73.86, SWX = 18.51, SWY = 73.85, emp_code = 2 };
            Assert.True(fence.SaveFenceMaster(), "" + fence.ex);
            Assert.Equal(("Plant gate", 73.86), ((string)info.getFenceDetails(fence.fenceID.ToString()).Rows[0]["FenceName"], (double)info.getFenceDetails(fence.fenceID.ToString()).Rows[0]["NEY"]));

            // the leave register's requests in process include an outdoor duty (leave type O, no leave type applied for)
            db.Exec("update EmpInfo set Do_resign = '2099-12-31' where Emp_Code = 1; insert into LeaveTrans (TransNo, emp_code, FromDate, ToDate, UserAppType, AppType, LeaveType, AppStatus) values (1, 1, '2024-01-10', '2024-01-10', 'OD', '', 'O', 'I')");
            Assert.Equal("OD", (string)info.getR12Data(Mon, Mon.AddDays(6)).Tables["InProcessApp"].Rows.Cast<DataRow>().Single()["UdaType"]);

            Assert.Equal(7, info.LockDailyAttenData(Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 "));
            info.DeleteAttendanceData(Mon, Mon.AddDays(6), "", "1", true);
            Assert.Equal(7, Convert.ToInt32(db.Scalar("select count(*) from DailyAtten")));
        }

        // V2: the muster's details list each day's type, and the man-days analysis of current employees
        // (each part of its UNION names the joining and leaving dates' parameters again) counts the days
        // (all but the weekly off), the days worked, the days absent and the employees.
        [Fact]
        public void MusterDetailsAndManDaysAnalysis()
        {
            RecalculatedWeek();
            db.Exec("update EmpInfo set Do_resign = '2099-12-31' where Emp_Code = 1");
            var da = new DailyAttendance(db.Provider);
            var days = da.DailyAttenMusterDet(" and empinfo.emp_code = 1 ", "2024-01-08", "2024-01-14", "", "").Tables[0];
            Assert.Equal(new[] { "DP", "DP", "ABS", "ABS", "PH", "ABS", "WO" }, days.Rows.Cast<DataRow>().Select(r => (string)r["datype1"]));
            var analysis = da.ManDaysAnalysis(Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 ", "1").Tables[0].Rows.Cast<DataRow>()
                .Where(r => r["CNT"] != DBNull.Value).ToDictionary(r => (string)r["Analysis"], r => Convert.ToDecimal(r["CNT"]));
            Assert.Equal((6m, 2m, 3m, 1m), (analysis["MDA"], analysis["MDW"], analysis["UNPDLEAVE"], analysis["EMP"]));
            // the muster details report: the employee's gender, and a day's two halves' types
            db.Exec("update EmpInfo set sex = 'F' where Emp_Code = 1; update DailyAtten set DAType2 = 'ABS', DailyAtten.Portion = 0.5 where emp_code = 1 and Dt = '2024-01-09'");
            var report = da.GetAttendanceWithMusterDetailsReport(" and empinfo.emp_code = 1 ", Mon, Mon.AddDays(1), "", 0, "", "emp_code");
            Assert.True(report != null, "" + da.ex);
            Assert.Equal(new[] { ("Female", "DP"), ("Female", "DP/ABS") }, report.Cast<DataRowView>().Select(r => ((string)r["Gender"], (string)r["DAType"])));
            // the muster pushed for export is in the export table the push makes
            var export = new DataTable();
            foreach (var c in new[] { "EmployeeCode", "AttendanceDate", "InTime", "OutTime", "TotalWorkingHours", "DAType1", "DAType2", "Portion" }) export.Columns.Add(c);
            export.Rows.Add("E001", "2024-01-08", "2024-01-08 09:00", "", "9", "DP", "DP", "1");
            string msg = "";
            Assert.True(da.PushMusterData(export, ref msg), msg);
            var pushed = Query("select * from tblDailyAttenExport").Rows.Cast<DataRow>().Single();
            Assert.Equal(("E001", 9m, DBNull.Value, 1m), ((string)pushed["EmployeeCode"], (decimal)pushed["TotalWorkingHours"], pushed["OutTime"], (decimal)pushed["Portion"]));
        }

        // V2: the daily register lists the day's attendance of the employees who have a shift
        // approver, as the recalculation wrote it, and a blank day where there is none yet.
        [Fact]
        public void DailyRegisterListsTheDaysAttendance()
        {
            RecalculatedWeek();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.Shift);
            var reg = new DailyAttenRegister(db.Provider);
            var ds = reg.fillDailyRegister(0, Mon.AddDays(1), null, "", false);
            Assert.True(ds != null, "" + reg.ex);
            var row = ds.Tables["DailyAtten"].Rows.Cast<DataRow>().Single();
            Assert.Equal((1, "Asha Rao", "DP", 0.40m, 1m), (Convert.ToInt32(row["emp_code"]), (string)row["emp_name"], (string)row["DAType1"], (decimal)row["LateHrs"], (decimal)row["Portion"]));
            // a remark written on the register is saved to the day's attendance
            row["Remarks"] = "Late: bus";
            reg.SaveDailyRegister(ds, false);
            Assert.Null(reg.ex);
            Assert.Equal("Late: bus", db.Scalar("select Remarks from DailyAtten where emp_code = 1 and Dt = '" + Mon.AddDays(1).ToString("yyyy-MM-dd") + "'"));
            // the HOD's register of a day not yet calculated holds a blank day for his employee
            var hod = new DailyAttenRegister(db.Provider).fillDailyRegister(2, Mon.AddDays(7), null, "", false);
            Assert.Equal((1, "---", 0), hod.Tables["DailyAtten"].Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["emp_code"]), (string)r["DAType1"], Convert.ToInt32(r["SrNo"]))).Single());
        }

        // V2: the register in advance writes each employee's blank days with his shift times,
        // and his weekly off (Sunday of the second week) as WO.
        [Fact]
        public void DailyRegisterInAdvanceWritesBlankDays()
        {
            Staff();
            db.Exec("update ShiftTrans set SaturdayShiftId = 1; update EmpInfo set wklyoff = '12' where Emp_Code in (1, 2)");
            var reg = new DailyAttenRegister(db.Provider);
            Assert.True(reg.fillDailyRegisterInAdvance(Mon.AddDays(6), Mon.AddDays(7), " and empinfo.emp_code in (1, 2) ", false), "" + reg.ex);
            var days = Query("select emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, UDAType1 from DailyAtten order by Dt, emp_code").Rows.Cast<DataRow>()
                .Select(r => (Convert.ToInt32(r["emp_code"]), ((DateTime)r["Dt"]).Day, Convert.ToInt32(r["ShiftId"]), (DateTime)r["ShiftInTime"], (DateTime)r["ShiftOutTime"], (DateTime)r["InTime"], (string)r["UDAType1"]));
            DateTime nine = new DateTime(1900, 1, 1, 9, 0, 0), six = new DateTime(1900, 1, 1, 18, 0, 0), none = new DateTime(1900, 1, 1);
            Assert.Equal(new[] { (1, 14, 1, nine, six, none, "WO"), (2, 14, 1, nine, six, none, "WO"), (1, 15, 1, nine, six, none, "---"), (2, 15, 1, nine, six, none, "---") }, days);
        }

        // V3: the monthly summary is generated from the days' attendance and read back.
        [Fact]
        public void MonthlySummaryGeneratedFromDays()
        {
            RecalculatedWeek();
            db.Exec("delete from MonthlyAtten");
            var m = new MonthlyAttenInfo(db.Provider);
            m.MnthlySummGennProggChanged += (sender, progress) => { };
            bool ok = m.MonthlySummaryGeneration(202401, Mon, Mon.AddDays(6), " and empinfo.emp_code in (1, 2) ");
            Assert.True(ok, m.errorMsg + " " + m.ex);
            var read = new MonthlyAttenInfo(db.Provider);
            read.CallFill(1, 202401);
            Assert.Equal((2m, 3m, 1m, 1m), (read.day_present, read.day_absent, read.wkly_off, read.paid_holiday));
            Assert.Equal((17.20m, 0.40m, 1m), (read.TotHrs, read.LateHrs, read.LateMark));   // 9:00 + 8:20 hours
        }

        // V3: the reconciliation posts the casual leave the payroll counted (2 days) beyond the
        // portal's month (1 day) as an approved leave adjustment of the difference, and deletes it again.
        [Fact]
        public void ReconciliationPostsUsedLeaveDifference()
        {
            Staff();
            db.Exec("delete from MonthlyAtten; delete from Atten; delete from LeaveAdjTrans");
            db.Exec("insert into MonthlyAtten (emp_code, mnth_year, cas_leave) values (1, 202401, 1)");
            db.Exec("insert into Atten (emp_code, mnth_year, webflag, cas_leave) values (1, 202401, 1, 2)");
            var m = new MonthlyAttenInfo(db.Provider) { ApprEmpCode = 2 };
            m.UploadReconciliation(" and empinfo.emp_code = 1 ", 1, 202401, "UsedLeaves", "cas_leave", "CL");
            Assert.Null(m.errorMsg);
            var adj = Query("select * from LeaveAdjTrans").Rows.Cast<DataRow>().Single();
            Assert.Equal((1, 1.0, "CL", 2, "A", "[#LeaveAdjusted-CL-Used-PAY#]"), (Convert.ToInt32(adj["emp_code"]), (double)adj["EnchDays"],
                (string)adj["AppType"], Convert.ToInt32(adj["AdjType"]), (string)adj["AppStatus"], (string)adj["Remark"]));
            m.DeleteReconciliation("All", "", "", " empinfo.emp_code = 1 ");   // undone for the employee
            Assert.Equal((null, 0), (m.errorMsg, Convert.ToInt32(db.Scalar("select count(*) from LeaveAdjTrans"))));
        }

        // V5: a shift is defined and read back, given to an employee from a date, and put in an
        // attendance group with the group's day hours.
        [Fact]
        public void ShiftDefinedAssignedAndGrouped()
        {
            Staff();
            var night = new Shifts(db.Provider)
            {
                ShiftCode = "NGT", InTime = new DateTime(1900, 1, 1, 22, 0, 0), OutTime = new DateTime(1900, 1, 2, 6, 0, 0),
                NShiftCutOff = new DateTime(1900, 1, 1, 12, 0, 0), nightshift = "Y", TotalHrs = 8, HalfHrs = 4, LateMark = 1
            };
            string err = "";
            night.SaveFillShifts(ref err);
            Assert.True(err == "" && night.ex == null, err + night.ex);
            var read = new Shifts(db.Provider);
            read.CallFillShifts(night.ShiftId, null);
            Assert.Equal(("NGT", 8d, "Y"), (read.ShiftCode, read.TotalHrs, read.nightshift));
            Assert.Equal(new TimeSpan(22, 0, 0), read.InTime.TimeOfDay);
            // an additional rule of the shift is tried before it is saved (@@tdate: today)
            Assert.True(new Shifts(db.Provider) { UpdateValues = "Remarks = 'Long day'", CondValues = "Dt = @@tdate" }.VerifyShiftRule(ref err), err);

            var tx = PelriZa.Factory.GalroNor.CreateFactory(db.Provider);   // the roster saves its days in one transaction
            tx.BeginTrans();
            Assert.Equal(1, read.SaveShiftTrans(tx, 0, 2, night.ShiftId, 0, new DateTime(2024, 2, 1)));
            tx.CommitTrans(true);
            Assert.Equal(night.ShiftId, Convert.ToInt32(db.Scalar("select ShiftId from ShiftTrans where emp_code = 2 and Dt = '2024-02-01'")));

            db.Exec("delete from AttenGroupMaster; delete from AttenGroupShifts; delete from EmpAttenGroup");
            var group = new AttenGroupMaster(db.Provider) { AttenGroupName = "Plant", FullDayHrs = 8, HalfDayHrs = 4, ConvLeaveType = "CL" };
            Assert.True(group.SaveAttenGroupMaster(), "" + group.ex);
            var readGroup = new AttenGroupMaster(db.Provider) { AttenGroupId = group.AttenGroupId };
            Assert.True(readGroup.FillAttenGroupMaster());
            Assert.Equal(("Plant", "CL"), (readGroup.AttenGroupName, readGroup.ConvLeaveType));
            var groups = new System.Web.UI.WebControls.SqlDataSource();   // the groups' list, with an empty choice first
            new AttenGroupMaster(db.Provider).FillAttenGroupMaster(ref groups, true);
            Assert.Equal(new[] { "", "Plant" }, Query(groups.SelectCommand).Rows.Cast<DataRow>().Select(r => (string)r["AttenGroupName"]));
            Assert.True(new AttenGroupShifts(db.Provider).SaveData(new System.Collections.Generic.List<AttenGroupShifts> {
                new AttenGroupShifts { AttenGroupId = group.AttenGroupId, ShiftId = night.ShiftId } }));
            var shifts = new AttenGroupShifts(db.Provider).GetAttenGroupShiftsData(group.AttenGroupId);
            Assert.Equal(("Plant", "NGT"), ((string)shifts.Rows[0]["AttenGroupName"], (string)shifts.Rows[0]["ShiftCode"]));

            // the shifts an employee may work, beyond his group's: the general shift is his
            Assert.True(new EmpShifts(db.Provider) { emp_code = 1, ShiftMapped = "1," }.SaveData());
            Assert.Equal(new[] { ("GEN", true), ("NGT", false) }, new EmpShifts(db.Provider).GetShiftsData(1).Rows.Cast<DataRow>()
                .Select(r => ((string)r["ShiftCode"], r["emp_code"] != DBNull.Value)));
        }

        // V5: an attendance group is found by its name in any case; a shift change reaches back to the
        // end of the employee's last month the payroll processed.
        [Fact]
        public void AttenGroupByNameAndLastProcessedMonth()
        {
            db.Exec("delete from AttenGroupMaster; insert into AttenGroupMaster values (5, 'Office', 9, 4.5, 'CO')");
            Assert.Equal(5, new AttenGroupMaster(db.Provider).GetEmpAttenGroupID("OFFICE"));
            db.Exec("delete from Atten where emp_code = 1; delete from Month where mnth_year = 202312");
            db.Exec("insert into Atten (emp_code, mnth_year) values (1, 202312); insert into Month (mnth_year, year, mnth, DTto) values (202312, 2023, 12, '2023-12-31')");
            var shifts = new Shifts(db.Provider);
            shifts.GetLastProcessDateForPrvMntShiftChangeRequest("1");
            Assert.Equal(new DateTime(2023, 12, 31), shifts.MonthlyToDate);
        }

        // A request module's workflow: one stage, the employee's HOD (employee 2) approves.
        private void Workflow(SpineWorkFlow.WorkFlowRules.Modules module)
        {
            db.Exec("delete from Aprlevel_Mast; delete from WorkFlow_Rule; delete from WorkFlow_EmpInfo; delete from WorkFlow_EmpInfo_Extn; delete from WorkFlow_Log");
            db.Exec("insert into Aprlevel_Mast (Apr_level_Id, Apr_level_Name) values (1, 'Self'), (2, 'HOD')");
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (1, 1, 1), (1, 2, 2)");
            var rule = new SpineWorkFlow.WorkFlowRules(db.Provider) { Apr_level_Id = 2, TimeLimit = 3, OnPending = 2, OnApproved = 1, OnCancel = 1, AppType = "" };
            rule.SaveWorkFlowRule((int)module, 0);
            Assert.Null(rule.ex);
        }

        // V6: a missed out swipe is asked for, goes to the HOD, and once approved the swipe is
        // in Attendence and the day's attendance has its out time.
        [Fact]
        public void MissedSwipeRequestApprovedThroughWorkflow()
        {
            RecalculatedWeek();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest);
            var req = new SwipeRequest(db.Provider)
            {
                EmpCode = 1, App_date = Mon.AddDays(3), FromDate = Mon.AddDays(3), InOutMode = "B", SwipeReqType = 0,
                InTime = new DateTime(1900, 1, 1, 9, 5, 0), OutTime = new DateTime(1900, 1, 1, 18, 0, 0), Remark = "card left home", AppStatus = "I"
            };
            Assert.True(req.SaveSwipeRequest(), "" + req.ex);
            Assert.Equal("I", (string)db.Scalar("select AppStatus from AttenSwipeTrans where TransNo = " + req.Transno));

            var appr = new SwipeRequest(db.Provider) { Transno = req.Transno };
            appr.FillSwipeRequest();
            appr.AppStatus = "A"; appr.FinalApproverEmpCode = 2; appr.Appr_Remark = "ok";
            Assert.True(appr.SaveSwipeRequest(), "" + appr.ex);
            Assert.Equal("A", (string)db.Scalar("select AppStatus from AttenSwipeTrans where TransNo = " + req.Transno));
            Assert.Equal(2, Convert.ToInt32(db.Scalar("select count(*) from Attendence where emp_code = 1 and Dt = '2024-01-11'")));
            var day = Day(1, Mon.AddDays(3));
            Assert.Equal(("DP", 8.55m), ((string)day["DAType1"], (decimal)day["TotHrs"]));
            // marked in and out today: of today's approved requests the one whose time is the latest gives the mode
            db.Exec("insert into AttenSwipeTrans (TransNo, Emp_code, FromDate, InOutMode, InTime, OutTime, AppStatus, ReqType) values " +
                    "(901, 1, CURDATE(), 'B', '1900-01-01 09:05', '1900-01-01 18:00', 'A', 0), (902, 1, CURDATE(), 'I', '1900-01-01 08:00', NULL, 'A', 0)");
            Assert.Equal("B", new SwipeRequest(db.Provider).CheckMarkIn_OutStatusWithFlag(1));
            db.Exec("delete from AttenSwipeTrans where TransNo in (901, 902)");
        }

        // V6: a shift change request approved by the HOD gives the employee the new shift from the date
        // asked, and recalculates his days up to his next shift change.
        [Fact]
        public void ShiftChangeRequestRecalculatesUpToNextChange()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest);
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs) values (2, 'LATE', '1900-01-01 10:00', '1900-01-01 19:00', '1900-01-01 06:00', 9, 4.5)");
            db.Exec("insert into ShiftTrans (TransId, ShiftId, emp_code, Dt) values (3, 1, 1, '2024-01-11')");
            var req = new SwipeRequest(db.Provider)
            {
                EmpCode = 1, App_date = Mon, FromDate = Mon, ToDate = Mon, RequestForShift = true, SwipeReqType = 2, ShiftId_curr = 1, ShiftId_new = 2,
                InOutMode = "I", Remark = "late shift", AppStatus = "I"
            };
            Assert.True(req.SaveSwipeRequest(), "" + req.ex);
            var hod = new SwipeRequest(db.Provider) { Transno = req.Transno };
            hod.FillSwipeRequest();
            hod.AppStatus = "A"; hod.FinalApproverEmpCode = 2; hod.Appr_Remark = "ok";
            Assert.True(hod.SaveSwipeRequest(), "" + hod.ex);
            Assert.Equal(new[] { (8, 2), (9, 2), (10, 2) }, Query("select Dt, ShiftId from DailyAtten where emp_code = 1 order by Dt").Rows.Cast<DataRow>()
                .Select(r => (((DateTime)r["Dt"]).Day, Convert.ToInt32(r["ShiftId"]))));
        }

        // V4: an overtime request by the employee goes to the HOD, who approves it.
        [Fact]
        public void OvertimeRequestApprovedByHod()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve);
            // the HOD's entry list holds the day with overtime and no request yet, with a blank request
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, OtHrs) values (1, '2024-01-08', 1, 1, 2)");
            var entry = new System.Web.UI.WebControls.SqlDataSource();
            new OT(db.Provider).FillOTEntryNew(ref entry, "", "", "2", "2024-01-08", "2024-01-08", "");
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var cmd = new MySql.Data.MySqlClient.MySqlCommand(entry.SelectCommand, c);
                foreach (System.Web.UI.WebControls.Parameter p in entry.SelectParameters) cmd.Parameters.AddWithValue(p.Name, p.DefaultValue);
                var rows = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(cmd).Fill(rows);
                Assert.Equal((1, "", 2m), rows.Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["emp_code"]), (string)r["ReqId"], (decimal)r["OtHrs"])).Single());
            }
            var ot = new OT(db.Provider)
            {
                EmpCode = 1, App_date = Mon, ReqDt = Mon, hod_empCode = 2, OTHrsActual = 2, OTHrsByEMP = 2, OutOTHrsByEMP = 2,
                AppStatus = "I", Remark = "month end closing", IsEditable = "Y"
            };
            Assert.True(ot.SaveOTApproval(false, false, true), "" + ot.ex);
            var hod = new OT(db.Provider);
            hod.FillOTApproval(ot.ReqId);
            hod.AppStatus = "A"; hod.ActualApproverCode = 2; hod.Appr_Remark = "approved"; hod.IsCallFromHOD = true;
            Assert.True(hod.SaveOTApproval(), "" + hod.ex);
            Assert.Equal(("A", 2m), ((string)db.Scalar("select AppStatus from OTApprovalExtn where ReqId = " + ot.ReqId),
                Convert.ToDecimal(db.Scalar("select OTHrsByEMP from OTApprovalExtn where ReqId = " + ot.ReqId))));
        }

        // V4: the month's overtime summary adds up the days' OT hours (h.mm) of the employee.
        [Fact]
        public void MonthlyOvertimeSummary()
        {
            RecalculatedWeek();
            db.Exec("delete from MonthlyAttenOT; update DailyAtten set OtHrs = 1.40 where emp_code = 1 and Dt = '2024-01-08'; update DailyAtten set OtHrs = 0.30 where emp_code = 1 and Dt = '2024-01-09'");
            var ot = new OT(db.Provider);
            ot.MnthlySummGennProggChanged += (sender, progress) => { };
            Assert.True(ot.MonthlyOTSummaryGeneration(202401, Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 "), "" + ot.ex);
            Assert.Equal(2.10m, Convert.ToDecimal(db.Scalar("select ot_hours from MonthlyAttenOT where emp_code = 1 and mnth_year = 202401")));   // 1:40 + 0:30
            // the pending list: the days with overtime that no request is made for, with the day's name
            db.Exec("delete from OTApprovalExtn; update EmpInfo set Do_resign = '2099-12-31' where Emp_Code = 1");
            var pending = ot.OTPendingListReport("2024-01-01", "2024-01-31", " and empinfo.emp_code = 1 ", 0, "1").Tables[0].Rows.Cast<DataRow>();
            Assert.Equal(new[] { ("Monday", 1.40m), ("Tuesday", 0.30m) }, pending.Select(r => ((string)r["Day"], (decimal)r["OtHrs"])));
        }

        // V4: the overtime report lists the period's approved requests and totals their hours (h.mm).
        [Fact]
        public void OvertimeReportTotalsHours()
        {
            Staff();
            db.Exec("delete from OTApprovalExtn; insert into OTApprovalExtn (ReqId, Emp_code, ReqDt, OtHrsByHOD, AprOTHrs, AppStatus) values (1, 1, '2024-01-08', 1.40, 1.40, 'A'), (2, 1, '2024-01-09', 0.30, 0.20, 'A')");
            var report = new OT(db.Provider).OTReport("", "", "", "", "2024-01-01", "2024-01-31", "A", "", "", "", "");
            Assert.Equal(2, report.Tables[0].Rows.Count);
            var total = report.Tables["TotOtHrs"].Rows[0];
            Assert.Equal((2.10m, 2.00m), (Convert.ToDecimal(total["OtHrsByHOD"]), Convert.ToDecimal(total["aprOtHrs"])));   // 1:40 + 0:30, 1:40 + 0:20
        }

        // V4: with OT converted to comp-off for the employee's attendance group, the OT hours go to
        // the day's column the OT settings name.
        [Fact]
        public void OvertimeConvertedToCompOff()
        {
            RecalculatedWeek();
            db.Exec("delete from EmpAttenGroup; delete from AttenGroupMaster; delete from UserSetup where DisplayValue = 'OTSettings'");
            db.Exec("insert into AttenGroupMaster values (5, 'Office', 9, 4.5, 'CO')");
            db.Exec("insert into EmpAttenGroup (emp_code, AttenGroupId, COPlusAllow, OTAllow) values (1, 5, '', 'Y')");
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('OTtoCOPlusApproval', '1', 'OTSettings'), ('OTtoCO_OTHours', 'AF3', 'OTSettings')");
            Assert.True(new OT(db.Provider).ConvertOTtoCO(2.30, 1, Mon));
            Assert.Equal("2.3", Convert.ToString(db.Scalar("select AF3 from DailyAtten where emp_code = 1 and Dt = '2024-01-08'")));
            // the conversion utility: the HOD's CO+ hours of the approved requests go to the day, and a full day
            // of them in the month (9 hours) is posted as a day of comp-off leave
            db.Exec("update EmpAttenGroup set COPlusAllow = 'Y'; delete from LeaveAdjTrans; delete from OTApprovalExtn");
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('OTtoCO_COPlusHours', 'AF4', 'OTSettings'), ('OTtoCO_LeaveType', 'CO', 'OTSettings')");
            db.Exec("insert into OTApprovalExtn (ReqId, Emp_code, ReqDt, OtHrsByHOD, COPlusHrsEmp, COPlusHrsHOD, hod_empCode, AppStatus) values (1, 1, '2024-01-08', 2.30, 9, 9, 2, 'A')");
            Assert.True(new OT(db.Provider).ConvertOTtoCOUtility(Mon, Mon, " and empinfo.emp_code = 1 "));
            var adj = Query("select * from LeaveAdjTrans").Rows.Cast<DataRow>().Single();
            Assert.Equal((-1.0, "CO", new DateTime(2024, 1, 1)), ((double)adj["EnchDays"], (string)adj["AppType"], (DateTime)adj["RequestDt"]));
        }

        // V7: a timesheet period is defined, the employee is given the projects (employee groups
        // of his project department) his sheets are filled against, submits his sheet from the
        // mobile app, and the HOD approves it.
        [Fact]
        public void TimesheetDefinedSubmittedAndApproved()
        {
            Staff();
            db.Exec("delete from TimeSheetDef; delete from TimeSheetProjList");
            var def = new TimeSheet(db.Provider) { FromDt = new DateTime(2024, 1, 1), ToDt = new DateTime(2024, 1, 31), SheetDesc = "January", IsActive = 1 };
            def.SaveTimeSheetDef(0);
            var readDef = new TimeSheet(db.Provider) { SheetId = def.SheetId };
            readDef.fillTimeSheetDef(def.SheetId);
            Assert.Equal(("January", new DateTime(2024, 1, 31)), (readDef.SheetDesc, readDef.ToDt));

            var projects = new TimeSheet(db.Provider) { emp_code = 1, ProjectIds = "3,7" };
            Assert.True(projects.SaveTimeSheetProjList(new System.Collections.Generic.List<string> { "3", "7" }), "" + projects.ex);
            var read = new TimeSheet(db.Provider) { emp_code = 1 };
            Assert.True(read.FillTimeSheetProjList());
            Assert.Equal("3,7", read.ProjectIds);

            // the sheet of the period, submitted from the mobile app, goes to the HOD
            db.Exec("delete from EmpGroup; delete from EmpUserLogin; delete from TimeSheetMast; delete from DayWisePropSum");
            db.Exec("insert into EmpGroup (GroupID, GroupName, IsActive, ProjectDeptID, GroupAccNo1) values (3, 'Audit', 1, 1, 'CC10'), (7, 'Payroll', 1, 1, '')");
            db.Exec("insert into EmpUserLogin (Emp_Code, ProjectDeptID) values (1, 1)");
            // the project pages' lists: who is given project 7 (nobody project 5), the projects' accounting numbers (a blank one is none)
            Assert.Equal(("1", ""), (read.GetProjectAssignedEmps(7, ""), read.GetProjectAssignedEmps(5, "")));
            Assert.Equal(new[] { "CC10" }, read.GetGroupAccNo("GroupAccNo1", "").Rows.Cast<DataRow>().Select(r => (string)r[0]));
            Assert.Equal(new[] { "CC10" }, read.GetGroupAccNoList("").Tables["GroupAccNo1"].Rows.Cast<DataRow>().Select(r => (string)r[0]));
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
            var sheet = new TimeSheet(db.Provider) { SheetId = def.SheetId, emp_code = 1, AppStatus = "I", Remark = "January", AppDate = Mon, AppTime = Mon, SubmitToHOD1 = 1, RequestFrom = "mobileapp" };
            Assert.True(sheet.SaveTimeSheeetMast(0), "" + sheet.ex);
            Assert.Equal(("I", 14), ((string)db.Scalar("select AppStatus from TimeSheetMast where SheetMastId = " + sheet.SheetMastId),
                Convert.ToInt32(db.Scalar("select count(*) from DayWisePropSum where SheetMastId = " + sheet.SheetMastId))));   // two projects, seven days
            // a from-to time entry on the sheet: two hours on the audit on Monday, the day's hours of the project follow
            var entry = new TimeSheet(db.Provider)
            {
                SheetMastId = sheet.SheetMastId, ProjId = 3, emp_code = 1, EffectiveDt = Mon, ActualDt = Mon, FromTime = Mon.AddHours(9), ToTime = Mon.AddHours(11),
                workHrs = 2, TotalworkHrs = 2, TSRemark = "ledger audit", Invoiceable = 1, ItemVal = 0, MasterType = "P"
            };
            Assert.True(entry.saveTimeSheetMastList(), "time entry");
            var saved = Query("select * from TimeSheetMastList where SheetMastId = " + sheet.SheetMastId).Rows.Cast<DataRow>().Single();
            Assert.Equal((3, Mon.AddHours(11), 2.0, "ledger audit"), (Convert.ToInt32(saved["ProjId"]), (DateTime)saved["ToTime"], Convert.ToDouble(saved["workHrs"]), (string)saved["TSRemark"]));
            Assert.Equal(2m, Convert.ToDecimal(db.Scalar("select DayFactor from DayWisePropSum where MasterVal = 3 and TransDate = '2024-01-08' and SheetMastId = " + sheet.SheetMastId)));

            var hod = new TimeSheet(db.Provider) { IsApprover = true, ActualApproverCode = 2, Apr_emp_code = 2 };
            hod.FillTimeSheetMast(sheet.SheetMastId);
            hod.AppStatus = "A"; hod.Remark = "ok";
            Assert.True(hod.SaveTimeSheeetMast(sheet.SheetMastId), "" + hod.ex);
            Assert.Equal("A", (string)db.Scalar("select AppStatus from TimeSheetMast where SheetMastId = " + sheet.SheetMastId));
        }

        // V7: the timesheet dashboard: the years of the timesheet days, and a month's figures for the
        // average revenue: the pay column asked, the hours of the approved sheets and their employees.
        [Fact]
        public void TimesheetYearsAndAverageRevenue()
        {
            Staff();
            db.Exec("delete from TimeSheetMast; delete from DayWisePropSum; delete from EmpPay where emp_code = 1");
            db.Exec("insert into TimeSheetMast (SheetMastId, SheetId, emp_code, AppStatus) values (1, 1, 1, 'A')");
            db.Exec("insert into DayWisePropSum (SheetMastId, EmpCode, TransDate, MasterVal, DayFactor) values (1, 1, '2024-01-08', 3, 8), (1, 1, '2024-01-09', 3, 7)");
            db.Exec("insert into EmpPay (emp_code, BASIC) values (1, 30000)");
            var ts = new TimeSheet(db.Provider);
            Assert.Equal(new[] { "2024" }, ts.FillYearforTimeSheet().Rows.Cast<DataRow>().Select(r => (string)r["TSYear"]));
            var jan = ts.GetTimeSheetAverageRevenue("BASIC", new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)).Rows.Cast<DataRow>().Single();
            Assert.Equal(("Jan", 30000m, 15m, 1), ((string)jan["label"], Convert.ToDecimal(jan["setupval"]), Convert.ToDecimal(jan["dayfactor"]), Convert.ToInt32(jan["empcount"])));
        }

        // V9: compensatory off for work on the weekly off is asked for and approved by the HOD.
        [Fact]
        public void CompensatoryOffApprovedByHod()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.CompOff);
            db.Exec("delete from CompOffTrans_CU");
            var co = new CompensatoryOff(db.Provider)
            {
                EmpCode = 1, AppDt = Mon, ForDt = Mon.AddDays(-1), CatId = 1, ActualInTime = new DateTime(1900, 1, 1, 9, 0, 0),
                ActualOutTime = new DateTime(1900, 1, 1, 14, 0, 0), TotWrkHrs = 5, ExtraWrkHrs = 5, COPlusHrs = 0.5, Remark = "stock taking", AppStatus = "I", IsEditable = "Y"
            };
            Assert.True(co.SaveCompensatoryOff(), "" + co.ex);
            var hod = new CompensatoryOff(db.Provider) { TransNo = co.TransNo };
            hod.GetCompoffTrans_CUDetails(co.TransNo);
            hod.AppStatus = "A"; hod.ApprCode = 2; hod.ApprRemark = "ok";
            Assert.True(hod.SaveCompensatoryOff(), "" + hod.ex);
            Assert.Equal(("A", 0.5m), ((string)db.Scalar("select AppStatus from CompOffTrans_CU where TransNo = " + co.TransNo),
                Convert.ToDecimal(db.Scalar("select COPlusHrs from CompOffTrans_CU where TransNo = " + co.TransNo))));
            string details = (string)db.Scalar("select App_Details from WorkFlow_Log where App_ID = " + co.TransNo + " and w_Stage = 1 and WorkModule_ID = " + (int)SpineWorkFlow.WorkFlowRules.Modules.CompOff);
            Assert.Contains("07-Jan-2024", details);   // the date as GlobalFunctions.DATETIME.Display shows it
            Assert.Contains("09:00 AM", details);      // the time as TIMEFORMAT.HH_MM_AM shows it
        }

        // V10: short leaves under the group's rules: a late-coming short leave is applied for and
        // the HOD approves it; the month allows one, so a second is refused; early going is not allowed.
        [Fact]
        public void ShortLeaveAppliedApprovedAndLimited()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.ShortLeaves);
            db.Exec("delete from ShortLeaveSettings; delete from ShortLeaveTrans; delete from EmpAttenGroup");
            db.Exec("insert into EmpAttenGroup (emp_code, AttenGroupId) values (1, 4)");
            Assert.True(new ShortLeavesSettings(db.Provider) { AttenGroupID = 4, AllowLateComing = 1, AllowPastDt = 1, AllowPastDtDays = 10, InstLimit_Monthly = 1, InstLimit_MnthPattern = 1, NotAllowedDays = "" }.SaveShortLeavesSettings(), "settings");
            DateTime day = DateTime.Today.AddDays(-2);
            ShortLeaves Apply(byte type) => new ShortLeaves(db.Provider)
            {
                EmpCode = 1, AppDate = DateTime.Today, ReqDate = day, LeaveReqType = type, LeaveMinutes = 30, ShiftID = 1,
                Remark = "bus late", AppliedBY = 1, AppliedByEmp_Code = 1, AppStatus = "I", IsEditable = "Y"
            };
            var first = Apply(1);
            Assert.True(first.SaveShortLeaveTrans(), "apply " + first.ErrorMsg + first.ex);
            Assert.Equal("I", (string)db.Scalar("select AppStatus from ShortLeaveTrans where TransNo = " + first.TransNo));
            Assert.Equal(",2,", (string)db.Scalar("select AvlbApproverList from WorkFlow_Log where WorkModule_ID = 21 and App_ID = " + first.TransNo));   // waits for the HOD

            var hod = new ShortLeaves(db.Provider) { forApproval = true, TransNo = first.TransNo };
            hod.GetShortLeaveTransDetails(first.TransNo);
            hod.AppStatus = "A"; hod.FinalApproverEmpCode = 2; hod.ApprRemark = "ok";
            Assert.True(hod.SaveShortLeaveTrans(), "approve " + hod.ErrorMsg + hod.ex);
            Assert.Equal(("A", 2), ((string)db.Scalar("select AppStatus from ShortLeaveTrans where TransNo = " + first.TransNo),
                Convert.ToInt32(db.Scalar("select Appr_Emp_Code from ShortLeaveTrans where TransNo = " + first.TransNo))));
            var second = Apply(1);
            Assert.False(second.SaveShortLeaveTrans());
            Assert.NotEqual("", second.ErrorMsg);
            var early = Apply(2);
            Assert.False(early.SaveShortLeaveTrans());
            Assert.Equal("Short Time Off for Request Type Early Going not allowed.", early.ErrorMsg);
            Assert.Equal(1, Convert.ToInt32(db.Scalar("select count(*) from ShortLeaveTrans")));
        }

        // V11: a lump-sum conveyance request for a day's travel is approved by the HOD.
        [Fact]
        public void ConveyanceRequestApprovedByHod()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.LumpsumConveyanceRequest);
            db.Exec("delete from ConveyanceTrans_CU");
            var cv = new ConveyanceTrans(db.Provider)
            {
                EmpCode = 1, AppDt = Mon, ForDt = Mon, CatId = 1, ActualInTime = new DateTime(1900, 1, 1, 9, 0, 0), ActualOutTime = new DateTime(1900, 1, 1, 18, 0, 0),
                TotWrkHrs = 9, Destination = "Pune plant", AmtLimit = 500, AmtCredited = 450, Remark = "site visit", AppStatus = "I", IsEditable = "Y"
            };
            string action = "select Action_ID from WorkFlow_Log where WorkModule_ID = " + (int)SpineWorkFlow.WorkFlowRules.Modules.LumpsumConveyanceRequest + " and App_ID = ";
            Assert.True(cv.SaveConveyanceTrans(), TorriTix.GlobalFunctions.GErrorMsg);
            Assert.Equal(0, Convert.ToInt32(db.Scalar(action + cv.TransNo)));   // the log's Enums.WorkFlow_Action.Intimate
            var hod = new ConveyanceTrans(db.Provider) { TransNo = cv.TransNo };
            Assert.True(hod.FillConveyanceTrans());
            hod.AppStatus = "A"; hod.ApprCode = 2; hod.ApprRemark = "ok";
            Assert.True(hod.SaveConveyanceTrans(), TorriTix.GlobalFunctions.GErrorMsg);
            Assert.Equal(2, Convert.ToInt32(db.Scalar(action + cv.TransNo)));   // then Approve
            Assert.Equal(("A", 450m), ((string)db.Scalar("select AppStatus from ConveyanceTrans_CU where TransNo = " + cv.TransNo),
                Convert.ToDecimal(db.Scalar("select AmtCredited from ConveyanceTrans_CU where TransNo = " + cv.TransNo))));

            // the month's summary of the approved conveyance, and the employee's destination and pay limits
            var summary = new ConveyanceTrans(db.Provider).ConveyanceSummaryReport("01-Jan-2024", "31-Jan-2024", "", "", "A", "");
            var sums = summary.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(("E001", 500m, 450m), ((string)sums["Emp_T_Code"], Convert.ToDecimal(sums["Limit"]), Convert.ToDecimal(sums["Credited"])));
            db.Exec("delete from EmpPay where emp_code = 1; delete from EmpUserLogin; insert into EmpPay (emp_code, V35, V77, V78) values (1, 35, 77, 78); insert into EmpUserLogin (Emp_Code) values (1); update EmpInfo set loc_add4 = 'Pune plant' where Emp_Code = 1");
            var dest = new ConveyanceTrans(db.Provider) { EmpCode = 1 };
            dest.EmpPay_Destination();
            Assert.Equal(("Pune plant", 35m, 77m, 78m), (dest.Destination, dest.V35, dest.V77, dest.V78));
        }

        // A shift whose day type follows the hours worked (DayWork): short of the half day is
        // absent, between half and full a half day, a full shift a present day.
        [Fact]
        public void DayWorkShiftMarksAbsentHalfAndFullDays()
        {
            Staff();
            db.Exec("update Shifts set DayWork = 1 where ShiftId = 1");
            Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddHours(13), "O");
            Swipe(1, Mon.AddDays(1).AddHours(9), "I"); Swipe(1, Mon.AddDays(1).AddHours(16), "O");
            Swipe(1, Mon.AddDays(2).AddHours(9), "I"); Swipe(1, Mon.AddDays(2).AddHours(18), "O");
            Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(Mon, Mon.AddDays(2), " and empinfo.emp_code = 1 "));
            Assert.Equal(("ABS", 1m), ((string)Day(1, Mon)["DAType1"], (decimal)Day(1, Mon)["Portion"]));
            var half = Day(1, Mon.AddDays(1));
            Assert.Equal(("DP", "ABS", 0.5m), ((string)half["DAType1"], (string)half["DAType2"], (decimal)half["Portion"]));
            Assert.Equal(("DP", "---"), ((string)Day(1, Mon.AddDays(2))["DAType1"], (string)Day(1, Mon.AddDays(2))["DAType2"]));
        }

        // The sandwich rule: a weekly off between two absent days is absent too; with a day
        // present after it, the weekly off stays.
        [Fact]
        public void SandwichRuleMarksWeeklyOffBetweenAbsencesAbsent()
        {
            Staff();
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('BetweenWOPH', '1', 'DayWork'), ('BetweenWOPHtoABS', '0', 'DayWork'), ('BetweenWOPHtoAll', '0', 'DayWork')");
            try
            {
                DateTime sat = Mon.AddDays(5), sun = Mon.AddDays(6);
                Swipe(2, sun.AddDays(1).AddHours(9), "I"); Swipe(2, sun.AddDays(1).AddHours(18), "O");
                var da = new DailyAttendance(db.Provider);
                Assert.True(da.ReCalculateAttendance(sat, sun.AddDays(1), " and empinfo.emp_code in (1, 2) "), da.errorMsg);
                Assert.True(da.ReCalculateAttendance(sun, sun, " and empinfo.emp_code in (1, 2) "), da.errorMsg);   // Monday's attendance is there now
                Assert.Equal(("ABS", "WO"), ((string)Day(1, sun)["DAType1"], (string)Day(2, sun)["DAType1"]));
            }
            finally { db.Exec("delete from UserSetup where DisplayValue = 'DayWork'"); }
        }

        // A night shift (22:00-06:00) counts on the day it starts; leaving early gives early
        // hours and the shift's going-early mark.
        [Fact]
        public void NightShiftCountsOnItsStartDayAndEarlyGoingIsMarked()
        {
            Staff();
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs, nightshift) values (2, 'NGT', '1900-01-01 22:00', '1900-01-02 06:00', '1900-01-01 12:00', 8, 4, 'Y')");
            db.Exec("update ShiftTrans set ShiftId = 2 where emp_code = 2");
            Swipe(2, Mon.AddHours(22), "I"); Swipe(2, Mon.AddDays(1).AddHours(6), "O");
            Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddHours(17).AddMinutes(30), "O");
            Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(Mon, Mon, " and empinfo.emp_code in (1, 2) "));
            var night = Day(2, Mon);
            Assert.Equal((new DateTime(2024, 1, 8, 22, 0, 0), new DateTime(2024, 1, 9, 6, 0, 0), 8m),
                ((DateTime)night["InTime"], (DateTime)night["OutTime"], (decimal)night["TotHrs"]));
            var early = Day(1, Mon);
            Assert.Equal((0.30m, 1m), ((decimal)early["EarlyHrs"], (decimal)early["LateMark"]));
        }

        // A swipe request category (saved from its page) allows one request a month: the portal
        // compares the month's requests with the limit. A rejected request adds no swipe and no longer counts.
        [Fact]
        public void SwipeRequestLimitAndRejection()
        {
            RecalculatedWeek();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.SwipeRequest);
            db.Exec("delete from SwipeReqCategory; delete from DataNo_WebNew where TabName = 'SwipeReqCategory'");
            var cat = new SwipeRequest(db.Provider) { SwipeCategoryName = "Forgot card", SwipeCategoryUserAttenType = "DP", SwipeCatMaxReqAllow = 1, ShowIn = 1 };
            cat.SaveSwipeReqCategory();
            Assert.Equal(1, cat.SwipeCategoryId);
            var req = new SwipeRequest(db.Provider)
            {
                EmpCode = 1, App_date = Mon.AddDays(3), FromDate = Mon.AddDays(3), InOutMode = "I", SwipeReqType = 0, SwipeReqCatId = 1,
                InTime = new DateTime(1900, 1, 1, 9, 0, 0), OutTime = new DateTime(1900, 1, 1, 9, 0, 0), Remark = "card", AppStatus = "I"
            };
            Assert.True(req.SaveSwipeRequest(), "" + req.ex);
            var check = new SwipeRequest(db.Provider);
            Assert.Equal(1, check.GetMaxReqAllow(1));
            Assert.Equal(1, check.ValidateSwipeMaxReqAllow(1, 0, 1, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));   // a second one is over the limit

            var hod = new SwipeRequest(db.Provider) { Transno = req.Transno };
            hod.FillSwipeRequest();
            hod.AppStatus = "R"; hod.FinalApproverEmpCode = 2; hod.Appr_Remark = "no";
            Assert.True(hod.SaveSwipeRequest(), "" + hod.ex);
            Assert.Equal("R", (string)db.Scalar("select AppStatus from AttenSwipeTrans where TransNo = " + req.Transno));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("select count(*) from Attendence where emp_code = 1 and Dt = '2024-01-11'")));
            Assert.Equal(0, check.ValidateSwipeMaxReqAllow(1, 0, 1, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));
        }

        // V5: a one-week roster (weekdays on the general shift, the weekend on nights) starting
        // on a Monday is generated for an employee: his shift of each day is in ShiftTrans.
        [Fact]
        public void RosterGeneratedForEmployee()
        {
            Staff();
            db.Exec("delete from ShiftRosterMaster; delete from ShiftRosterTrans; delete from ShiftRosterDef; delete from ShiftRosterAssign");
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs) values (2, 'NGT', '1900-01-01 22:00', '1900-01-02 06:00', '1900-01-01 12:00', 8, 4)");
            string err = "";
            var roster = new ShiftRosterMast(db.Provider) { RosterName = "Plant week", RosterDesc = "" };
            Assert.True(roster.SaveRosterMaster(ref err), err);
            for (int day = 1; day <= 7; day++)
                new ShiftRosterMast(db.Provider) { RosterId = roster.RosterId, RWeekId = 1, RWeekDayNo = day, ShiftId = day <= 5 ? 1 : 2 }.SaveShiftRosterTrans();
            Assert.True(new ShiftRosterMast(db.Provider) { RosterId = roster.RosterId, ShiftId = 1, RosterStDate = Mon, RWeekId = 1 }.SaveShiftRosterDef(ref err), err);

            var status = new ShiftRosterMast(db.Provider).GenerateRosterForEmployees("1_" + roster.RosterId + "_" + Mon.ToString("dd-MMM-yyyy"), Mon.AddDays(6));
            Assert.Equal(ShiftRosterMast.ResultStatus.Success, status);
            var days = Query("select Dt, ShiftId from ShiftTrans where emp_code = 1 and Dt >= '2024-01-08' order by Dt").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ShiftId"])).ToArray();
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2 }, days);
        }

        // V8: a holiday calendar is saved, copied to a new calendar, listed, and published.
        [Fact]
        public void HolidayCalendarSavedCopiedAndListed()
        {
            db.Exec("delete from Holidays");
            foreach (var (dt, name, type) in new[] { (new DateTime(2024, 1, 26), "Republic Day", 0), (new DateTime(2024, 3, 25), "Holi", 1) })
            {
                var h = new Holidays(db.Provider) { Dt = dt, Remarks = name, EmpCalendar = "MUM", HolidayType = type, AttenType = "PH", HolidayImage = "" };
                h.SaveHolidays();
                Assert.Null(h.ex);
            }
            Assert.True(new Holidays(db.Provider) { EmpCalendar = "MUM" }.CopyCalendar(2024, "PUN", 2));
            var list = new Holidays(db.Provider).GetHolidayList(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), "PUN", "").Tables[0];
            Assert.Equal(new[] { "Republic Day", "Holi" }, list.Rows.Cast<DataRow>().Select(r => (string)r["Remarks"]));

            // published to an employee on his own calendar, the calendar becomes his
            Staff();
            db.Exec("update EmpInfo set EmpCalendar = 'E001' where Emp_Code = 1; delete from EmpUserLogin; insert into EmpUserLogin (Emp_Code) values (1)");
            Assert.True(new Holidays(db.Provider) { EmpCalendar = "PUN" }.PublishCalenderForEmployees("1", 2024, 2));
            Assert.Equal(("PUN", "PUN"), ((string)db.Scalar("select EmpCalendar from EmpInfo where Emp_Code = 1"), (string)db.Scalar("select EmpOptCalendar from EmpUserLogin where Emp_Code = 1")));
        }

        // V12: a day type is added to the master and read back; the attendance upload finds the
        // employee by his code.
        [Fact]
        public void DayTypeSavedAndUploadFindsEmployee()
        {
            Staff();
            var t = new TypeMast { SpineType = "OD", UserAttenType = "TOUR", TypeDesc = "On tour", Remark = "", DefaultFlag = "N", ColourValue = "#00f" };
            string err = "";
            Assert.True(t.SaveDayTypeMaster(ref err), err + t.ex);
            Assert.Equal(20, t.AttenTypeId);
            var read = new TypeMast();
            read.CallfillDayTypeMaster(20);
            Assert.Equal(("TOUR", "On tour"), (read.UserAttenType, read.TypeDesc));
            read.GetCountSpineType("OD");   // the product's own OD and the company's TOUR
            Assert.Equal(2, read.Count);

            DateTime doj = DateTime.MinValue, dor = DateTime.MinValue;
            db.Exec("update EmpInfo set do_resign = '2030-12-31' where Emp_Code = 2");
            Assert.Equal(2, new UploadAttenData(db.Provider).GetEmpCode("E002", ref doj, ref dor));
            Assert.Equal(new DateTime(2020, 1, 1), doj);
        }

        // V12: the upload reads the attendance file's format set for the company.
        [Fact]
        public void UploadReadsCompanysAttendanceFormat()
        {
            db.Exec("delete from user_info; insert into user_info (Compid, Setting) values (1, 3), (2, 1)");
            Assert.Equal((3, 1), (new UploadAttenData(db.Provider).GetAttendanceFormat(1), new UploadAttenData(db.Provider).GetAttendanceFormat(2)));
        }

        // V1: a day whose only swipe belongs to the day before (the out swipe at 02:00 after Monday's
        // work, before the shift's 06:00 cut-off) has no swipe of its own: Tuesday is absent, not present.
        [Fact]
        public void RecalculationMarksDayWithoutItsOwnSwipesAbsent()
        {
            Staff();
            Swipe(1, Mon.AddHours(9), "I"); Swipe(1, Mon.AddDays(1).AddHours(2), "O");
            Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(Mon, Mon.AddDays(1), " and empinfo.emp_code = 1 "));
            var tue = Day(1, Mon.AddDays(1));
            Assert.Equal(("ABS", 0m), ((string)tue["DAType1"], (decimal)tue["TotHrs"]));
        }

        // V1: with swipes checked in pairs, half a day worked on a holiday is present on the holiday (PHP), not
        // comp-off, when the shift turns only work on a weekly off into comp-off.
        [Fact]
        public void RecalculationKeepsHolidayHalfDayOutOfWeeklyOffCompOff()
        {
            Staff();
            db.Exec("update Shifts set DayWork = 1, DayWorkCal = 1, ConvertWOPtoCo = 1, ConvertPHPtoCo = 0");
            db.Exec("insert into Holidays (SerialNo, EmpCalendar, Dt, Remarks) values (1, '1', '2024-01-12', 'Harvest')");
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('Swapping', '1', 'Swapping')");
            try
            {
                var fri = Mon.AddDays(4);
                Swipe(1, fri.AddHours(9), "I"); Swipe(1, fri.AddHours(14), "O");
                Assert.True(new DailyAttendance(db.Provider).ReCalculateAttendance(fri, fri, " and empinfo.emp_code = 1 "));
                var day = Day(1, fri);
                Assert.Equal(("PHP", "PH"), ((string)day["DAType1"], (string)day["DAType2"]));
            }
            finally { db.Exec("delete from UserSetup where DisplayValue = 'Swapping'"); }
        }

        // V1: the effective-hours utility puts the shift's start and end swipes on the day's swipe date also where
        // the day's own in or out swipe carries no swipe date yet (swiped on the portal).
        [Fact]
        public void EffectiveHoursUtilityDatesSwipesOfUnstampedDay()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, LateHrs, EarlyHrs, AT3) values " +
                    "(1, '2024-01-08', 1, 1, '1900-01-01 09:00', '1900-01-01 18:00', '2024-01-08 08:30', '2024-01-08 18:00', -0.30, 0, '0'), " +
                    "(1, '2024-01-09', 2, 1, '1900-01-01 09:00', '1900-01-01 18:00', '2024-01-09 09:00', '2024-01-09 18:20', 0, -0.20, '0')");
            Swipe(1, Mon.AddHours(8).AddMinutes(30), "I"); Swipe(1, Mon.AddDays(1).AddHours(18).AddMinutes(20), "O");
            foreach (var day in new[] { "2024-01-08", "2024-01-09" })   // the late in swipe's day, then the late out swipe's
            {
                var da = new DailyAttendance(db.Provider);
                da.UtilityProgressChanged += (sender, progress) => { };
                Assert.True(da.EffectiveHoursUtility(day, day, " and empinfo.emp_code = 1 ", ""), da.errorMsg);
            }
            Assert.Equal(new[] { ("I", Mon.AddHours(9), Mon), ("O", Mon.AddDays(1).AddHours(18), Mon.AddDays(1)) },
                Query("select In_Out, EntryDateTime, SwipeDt from Attendence where UserMacName = 'EffUtility' order by EntryDateTime").Rows.Cast<DataRow>()
                    .Select(r => ((string)r["In_Out"], (DateTime)r["EntryDateTime"], (DateTime)r["SwipeDt"])));
        }

        // V1: the grace late marks are counted for each employee: two employees 5 minutes late
        // with one grace late mark each both have it waived.
        [Fact]
        public void GraceLateMarkWaivedForEachEmployee()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, ShiftInTime, ShiftOutTime, LateHrs, EarlyHrs, LateMark) values " +
                    "(1, '2024-01-09', 1, 1, '1900-01-01 09:00', '1900-01-01 18:00', 0.05, 0, 1), (2, '2024-01-09', 2, 1, '1900-01-01 09:00', '1900-01-01 18:00', 0.05, 0, 1)");
            Assert.True(new DailyAttendance(db.Provider).GraceLateMarkWaiveOff("2024-01-01", "2024-01-31", " and empinfo.emp_code in (1, 2) ", "", 1));
            Assert.Equal(new[] { (1, 0m, "1"), (2, 0m, "1") }, Query("select emp_code, LateMark, AF7 from DailyAtten order by emp_code").Rows.Cast<DataRow>()
                .Select(r => (Convert.ToInt32(r["emp_code"]), (decimal)r["LateMark"], Convert.ToString(r["AF7"]))));
        }

        // V2: the daily attendance report's in-time and out-time ranges keep the days whose time lies
        // inside them (09:45 in 09:30-10:15, 17:10 in 16:50-18:05).
        [Fact]
        public void DailyAttendanceReportFiltersByTimeRange()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, ShiftId, InTime, OutTime) values " +
                    "(1, '2024-01-08', 1, 1, '2024-01-08 09:45', '2024-01-08 17:10'), (2, '2024-01-08', 2, 1, '2024-01-08 10:20', '2024-01-08 18:10')");
            var da = new DailyAttendance(db.Provider);
            Assert.Equal(new[] { 1 }, da.DailyAttendenceReport(0, "2024-01-08", "2024-01-08", "09:30", "10:15", "", "", false, 0, 0, "", "", 0, true)
                .Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["emp_code"])));
            Assert.Equal(new[] { 1 }, da.DailyAttendenceReport(0, "2024-01-08", "2024-01-08", "", "", "16:50", "18:05", false, 0, 0, "", "", 0, true)
                .Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["emp_code"])));
        }

        // V2: the employees with the most late marks in the month, as many as asked for, with their approver.
        [Fact]
        public void MostLateMarksListedUpToCount()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.Attendance);
            db.Exec("insert into WorkFlow_EmpInfo (Emp_Code, Apr_Level_Id, Apr_Emp_Code) values (2, 2, 1)");
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, LateMark) values (1, '2024-01-08', 1, 1), (1, '2024-01-09', 2, 1), (2, '2024-01-08', 3, 1)");
            var da = new DailyAttendance(db.Provider);
            var most = da.GetEmpWithMostLateRemarks("", Mon, 1);
            Assert.True(most != null, "" + da.ex);
            Assert.Equal(("Asha Rao", 2m, "Ravi Kumar"), most.Rows.Cast<DataRow>().Select(r => ((string)r["emp_name"], Convert.ToDecimal(r["CntLateMark"]), (string)r["AprName"])).Single());
        }

        // V2: the report of the swipes waiting for approval lists each swipe with the employee who applied for it.
        [Fact]
        public void SwipeApprovalReportNamesApplicant()
        {
            Staff();
            db.Exec("delete from LocationStatusList where emp_code in (1, 2); insert into LocationStatusList (TransId, emp_code, SrNo, AppliedByEmpCode) values (1, 1, 1, 2)");
            db.Exec("insert into Attendence (SrNo, emp_code, Dt, In_Out, OriIn_Out, Entry_Time, EntryDateTime, UserIPAdd, ReqFrom) values " +
                    "(1, 1, '2024-01-08', 'Y', 'I', '1900-01-01 09:00', '2024-01-08 09:00', 'API Data [For approval]', '3')");
            var report = new System.Web.UI.WebControls.SqlDataSource();
            new DailyAttendance(db.Provider).MobileIORequest(ref report, 0, "2024-01-01", "2024-01-31", "", "", "", 0, true, "", "", true);
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var cmd = new MySql.Data.MySqlClient.MySqlCommand(report.SelectCommand, c);
                foreach (System.Web.UI.WebControls.Parameter p in report.SelectParameters) cmd.Parameters.AddWithValue(p.Name, p.DefaultValue);
                var rows = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(cmd).Fill(rows);
                Assert.Equal((1, "Ravi Kumar"), rows.Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["emp_code"]), (string)r["Appby_EmpName"])).Single());
            }
        }

        // V1: a mobile punch's location saved again under its id replaces the first one.
        [Fact]
        public void MobileLocationSavedAgainUnderItsId()
        {
            Staff();
            db.Exec("delete from LocationStatusList");
            var da = new DailyAttendance(db.Provider) { Location_emp_code = 1, Location_EntryDate = Mon, Location_EntryDateTime = Mon.AddHours(9), Location_InOutFlag = 1, Location_locationInfo = "Plant gate", Location_LatiCoords = 18.52, Location_LangCoords = 73.85, TimeZoneId = 1 };
            Assert.True(da.saveLocationStatusList());
            da.Location_locationInfo = "Main office";
            Assert.True(da.saveLocationStatusList());
            var saved = Query("select * from LocationStatusList").Rows.Cast<DataRow>().Single();
            Assert.Equal(("Main office", 1), ((string)saved["locationInfo"], Convert.ToInt32(saved["Timezoneid"])));
        }

        // V1: a swipe's shift: the alternate shift on the days it is set for (Saturday), the
        // regular shift on the others.
        [Fact]
        public void SwipeDayTakesAlternateShiftOnlyOnItsDays()
        {
            Staff();
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, NShiftCutOff, TotalHrs, HalfHrs) values (2, 'SAT', '1900-01-01 09:00', '1900-01-01 13:00', '1900-01-01 06:00', 4, 2)");
            db.Exec("update ShiftTrans set SaturdayShiftId = 2, AltShiftDays = '7' where emp_code = 1");
            var da = new DailyAttendance(db.Provider);
            Assert.Equal((1, 2), (da.GetMyShiftforSwipeDay(Mon, 1, new TimeSpan(9, 0, 0)), da.GetMyShiftforSwipeDay(Mon.AddDays(5), 1, new TimeSpan(9, 0, 0))));
        }

        // V2: the daily attendance report's out-time range 17:50-18:10 holds an 18:00 out swipe.
        [Fact]
        public void DailyAttendanceReportFiltersByOutTimeRange()
        {
            RecalculatedWeek();
            var report = new DailyAttendance(db.Provider).DailyAttendenceReport_old(0, "2024-01-08", "2024-01-08", "", "", "17:50", "18:10", false, 0, 0, "", "", 1, true);
            Assert.Equal(new DateTime(2024, 1, 8, 18, 0, 0), (DateTime)report.Tables[0].Rows.Cast<DataRow>().Single()["OutTime"]);
        }

        // V2: the web leave upload: a split leave (PL 1.5, SL 1.5 over three days) whose PL left is half a
        // day on the middle day marks that day's first half PL (the update had no SET and stopped the upload).
        [Fact]
        public void LeaveUploadMarksHalfDayLeftOnMiddleDay()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno, DAType1, DAType2, UDAType1, UDAType2, DailyAtten.Portion, LateMark) values " +
                    "(1, '2024-01-08', 1, 'ABS', '---', 'ABS', '---', 1, 0), (1, '2024-01-09', 2, 'ABS', '---', 'ABS', '---', 1, 0), (1, '2024-01-10', 3, 'ABS', '---', 'ABS', '---', 1, 0)");
            db.Exec("insert into LeaveTrans (TransNo, emp_code, FromDate, ToDate, AppDay, Type1, HalfType1, Type2, HalfType2, AppType, UserAppType, LeaveType, AppStatus, PL, SL) values " +
                    "(1, 1, '2024-01-08', '2024-01-10', 3, 'F', 'F', 'F', 'F', '', '', '---', 'A', 1.5, 1.5)");
            var info = new DailyAttenInfo(db.Provider);
            info.UploadWebLeaveNew(Mon, Mon.AddDays(2), " and leavetrans.emp_code = 1 ");
            Assert.Null(info.ex);
            Assert.Equal(new[] { ("PL", 1m), ("PL", 0.5m) }, Query("select DAType1, DailyAtten.Portion from DailyAtten where emp_code = 1 and Dt < '2024-01-10' order by Dt").Rows.Cast<DataRow>()
                .Select(r => ((string)r["DAType1"], (decimal)r["Portion"])));
        }

        // V2: the register in advance, kept aside (tempSave), goes to TempDailyAtten only; it takes the
        // employee's latest shift on or before the day and marks the paid holiday of his calendar.
        [Fact]
        public void DailyRegisterInAdvanceKeptAsideWithLatestShiftAndHoliday()
        {
            Staff();
            db.Exec("delete from TempDailyAtten; insert into Holidays (SerialNo, EmpCalendar, Dt, Remarks) values (1, '1', '2024-01-08', 'Harvest')");
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime, TotalHrs, HalfHrs) values (2, 'EARLY', '1900-01-01 07:00', '1900-01-01 16:00', 9, 4.5)");
            db.Exec("insert into ShiftTrans (TransId, ShiftId, emp_code, Dt) values (3, 2, 1, '2024-01-05'); update ShiftTrans set SaturdayShiftId = 1");
            var reg = new DailyAttenRegister(db.Provider);
            Assert.True(reg.fillDailyRegisterInAdvance(Mon, Mon, " and empinfo.emp_code in (1, 2) ", true), "" + reg.ex);
            Assert.Equal(0, Convert.ToInt32(db.Scalar("select count(*) from DailyAtten")));
            Assert.Equal(new[] { (1, 2, "PH"), (2, 1, "PH") }, Query("select emp_code, ShiftId, UDAType1 from TempDailyAtten order by emp_code").Rows.Cast<DataRow>()
                .Select(r => (Convert.ToInt32(r["emp_code"]), Convert.ToInt32(r["ShiftId"]), (string)r["UDAType1"])));
        }

        // V2: the muster of several days on a server whose dates read day/month/year shows each day's type.
        [Fact]
        public void MusterOfSeveralDaysUnderDayMonthCulture()
        {
            RecalculatedWeek();
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
                var info = new DailyAttenInfo(db.Provider);
                var muster = info.GetAttendanceMusterDataForMultiDates(Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 ", "1", false, false, 0, 0, 10);
                Assert.True(muster != null, "" + info.ex);
                var row = muster.Rows.Cast<DataRow>().Single();
                Assert.Equal(new[] { "DP", "DP", "ABS", "ABS", "PH", "ABS", "WO" }, Enumerable.Range(0, 7)
                    .Select(d => (string)row[TorriTix.GlobalFunctions.FormatDate(Mon.AddDays(d), 6) + "_datype1"]));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        // V2: a cancelled half-day leave (first half kept as leave) on a day with no attendance row
        // writes the day with the first half absent and the second half the leave.
        [Fact]
        public void CancelledHalfDayLeaveWrittenForDayWithoutAttendance()
        {
            Staff();
            db.Exec("insert into LeaveTrans (TransNo, emp_code, FromDate, ToDate, AppDay, Type1, HalfType1, AppType, UserAppType, LeaveType, AppStatus, RefTransNo) values " +
                    "(2, 1, '2024-01-08', '2024-01-08', 0.5, 'H', 'F', 'PL', 'PL', '---', 'A', 1)");
            var info = new DailyAttenInfo(db.Provider);
            var cmd = new spine::System.Data.OleDb.OleDbCommand();
            info.UpdateCancelledLeaves(1, new DailyAttendance(db.Provider).FillAttenType(false).Tables[0], ref cmd);
            Assert.Null(info.ex);
            var day = Day(1, Mon);
            Assert.Equal(("ABS", "PL", 0.5m), ((string)day["DAType1"], (string)day["DAType2"], (decimal)day["Portion"]));
        }

        // V3: the monthly summary takes an on-duty day approved after the month was processed off the
        // present days, and counts the late marks beyond the leave as that many days of unpaid leave.
        [Fact]
        public void MonthlySummaryDeductsLateOnDutyAndCountsLateMarkUnpaidLeave()
        {
            RecalculatedWeek();
            db.Exec("delete from MonthlyAtten; delete from Month; delete from LeaveTrans");
            db.Exec("update DailyAtten set DAType1 = 'OD' where emp_code = 1 and Dt = '2024-01-10'");
            db.Exec("insert into Month (mnth_year, year, mnth, ProcessDT) values (202401, 2024, 1, '2024-01-05')");
            db.Exec("insert into LeaveTrans (TransNo, emp_code, FromDate, ToDate, AppDay, AppType, AppStatus, ApprovedDate) values (1, 1, '2024-01-10', '2024-01-10', 1, 'OD', 'A', '2024-01-20')");
            db.Exec("update Shifts set LateMarkNo = 1, DayAbsentNo = 1");   // each late mark costs a day
            db.Exec("insert into UserSetup (SetupType, SetupValue, DisplayValue) values ('LatemarkCL', '1', 'OtherSett'), ('LatemarkLWP', '1', 'DefaultSett')");
            try
            {
                var m = new MonthlyAttenInfo(db.Provider);
                m.MnthlySummGennProggChanged += (sender, progress) => { };
                Assert.True(m.MonthlySummaryGeneration(202401, Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 "), m.errorMsg + " " + m.ex);
                var month = Query("select * from MonthlyAtten where emp_code = 1 and mnth_year = 202401").Rows[0];
                // Mon, Tue and the on-duty Wed, less the late mark's unpaid day and the on-duty day approved late
                Assert.Equal((1m, 1m, 1m), ((decimal)month["day_present"], (decimal)month["leave_wo_pay"], (decimal)month["LM_LWP"]));
            }
            finally { db.Exec("delete from UserSetup where SetupType in ('LatemarkCL', 'LatemarkLWP'); delete from Month; delete from LeaveTrans"); }
        }

        // V3: the reconciliation posts an encashment the payroll counted half a day below the portal's
        // month as half a day given back.
        [Fact]
        public void ReconciliationPostsEncashedHalfDayBack()
        {
            Staff();
            db.Exec("delete from MonthlyAtten; delete from Atten; delete from LeaveAdjTrans");
            db.Exec("insert into MonthlyAtten (emp_code, mnth_year, Ench_CL) values (1, 202401, 1)");
            db.Exec("insert into Atten (emp_code, mnth_year, webflag, clench) values (1, 202401, 1, 0.5)");
            var m = new MonthlyAttenInfo(db.Provider) { ApprEmpCode = 2 };
            m.UploadReconciliation(" and empinfo.emp_code = 1 ", 1, 202401, "EncashLeaves", "clench", "CL");
            Assert.Null(m.errorMsg);
            var adj = Query("select * from LeaveAdjTrans").Rows.Cast<DataRow>().Single();
            Assert.Equal((0.5, 2, "Monthly Increment added"), ((double)adj["EnchDays"], Convert.ToInt32(adj["AdjType"]), (string)adj["Appr_Remark"]));
        }

        // V4: overtime within the quarter's limit of hours passes; beyond it, it is refused.
        [Fact]
        public void OvertimeBeyondQuarterlyLimitRefused()
        {
            Staff();
            db.Exec("delete from OTApprovalExtn; insert into OTApprovalExtn (ReqId, Emp_code, ReqDt, AprOTHrs, AppStatus) values (1, 1, '2024-01-08', 4.30, 'A')");
            string within = "", beyond = "";
            new OT(db.Provider).ValidateOTQuaterlyBases(1, Mon.AddDays(1), 1.00, 6, 0, 0, 0, ref within);    // 4:30 + 1:00
            new OT(db.Provider).ValidateOTQuaterlyBases(1, Mon.AddDays(1), 2.00, 6, 0, 0, 0, ref beyond);    // 4:30 + 2:00
            Assert.Equal("TRUE", within);
            Assert.StartsWith("* OT Hrs. should not be grater then Quarterly Hrs. Limit (6)", beyond);
        }

        // V5: a shift's additional rule, tried and then saved, keeps its placeholders for the recalculation.
        [Fact]
        public void ShiftRuleTriedThenSavedKeepsPlaceholders()
        {
            db.Exec("delete from ShiftAdditionalRules");
            string err = "";
            var rule = new Shifts(db.Provider) { ShiftId = 1, OrderNo = 1, UpdateValues = "Remarks = 'Long day'", CondValues = "emp_code = @@empcode AND Dt = @@tdate", IsActive = 1, ShiftAddRuleRemark = "" };
            Assert.True(rule.VerifyShiftRule(ref err), err);
            Assert.True(rule.SaveAdditionalShiftRules());
            Assert.Equal("emp_code = @@empcode AND Dt = @@tdate", (string)db.Scalar("select CondValues from ShiftAdditionalRules where RuleId = " + rule.RuleId));
        }

        // V5: the employees whose roster may be extended are listed one a row, also before a shift is generated for them.
        [Fact]
        public void RosterExtensionListsEachEmployee()
        {
            Staff();
            db.Exec("delete from ShiftTrans; delete from ShiftRosterMaster; delete from ShiftRosterAssign");
            db.Exec("insert into ShiftRosterMaster (RosterId, RosterName, RosterDesc) values (1, 'Plant week', '')");
            db.Exec("insert into ShiftRosterAssign (ShiftRosterAssignId, Emp_Code, RosterId, ShiftAllotDate) values (1, 1, 1, '2024-01-08'), (2, 2, 1, '2024-01-08')");
            var list = new System.Web.UI.WebControls.SqlDataSource();
            new ShiftRosterMast(db.Provider).GetEmpsForShiftRosterExtension(ref list, "", 0, "");
            Assert.Equal(new[] { "E001", "E002" }, Query(list.SelectCommand).Rows.Cast<DataRow>().Select(r => (string)r["emp_t_code"]).OrderBy(c => c));
        }

        // V10: a short leave without a remark, on a day outside the group's blocked days from the 31st
        // (in a month of 30 days, the 30th) to the 5th, is saved.
        [Fact]
        public void ShortLeaveWithoutRemarkOutsideMonthEndBlockedDays()
        {
            Staff();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.ShortLeaves);
            db.Exec("delete from ShortLeaveSettings; delete from ShortLeaveTrans; delete from EmpAttenGroup");
            db.Exec("insert into EmpAttenGroup (emp_code, AttenGroupId) values (1, 4)");
            Assert.True(new ShortLeavesSettings(db.Provider) { AttenGroupID = 4, AllowLateComing = 1, AllowPastDt = 1, AllowPastDtDays = 36500, NotAllowedDays = "",
                NotAllowedBtwnDays = 1, NotAllowedBtwnDaysFrmDay = 31, NotAllowedBtwnDaysToDay = 5 }.SaveShortLeavesSettings(), "settings");
            ShortLeaves Apply(DateTime day, string remark) => new ShortLeaves(db.Provider)
            {
                EmpCode = 1, AppDate = DateTime.Today, ReqDate = day, LeaveReqType = 1, LeaveMinutes = 30, ShiftID = 1,
                Remark = remark, AppliedBY = 1, AppliedByEmp_Code = 1, AppStatus = "I", IsEditable = "Y"
            };
            var april = Apply(new DateTime(2024, 4, 10), "bus late");
            Assert.True(april.SaveShortLeaveTrans(), "apply " + april.ErrorMsg + april.ex);
            var noRemark = Apply(new DateTime(2024, 4, 11), null);
            Assert.True(noRemark.SaveShortLeaveTrans(), "no remark " + noRemark.ErrorMsg + noRemark.ex);
            Assert.Equal(2, Convert.ToInt32(db.Scalar("select count(*) from ShortLeaveTrans")));
        }

        // V6: the swipe request report with the approvers' feedback (requests with a workflow log and
        // those approved without one, as one list) sorted by the employee's name.
        [Fact]
        public void SwipeRequestReportWithFeedbackSortedByName()
        {
            Staff();
            db.Exec("delete from AttenSwipeTrans; delete from WorkFlow_Log");
            db.Exec("insert into AttenSwipeTrans (TransNo, Emp_code, App_date, FromDate, InOutMode, InTime, OutTime, AppStatus, Appr_Id, ReqType) values " +
                    "(1, 2, '2024-01-08', '2024-01-08', 'B', '1900-01-01 09:00', '1900-01-01 18:00', 'A', 1, 0), (2, 1, '2024-01-09', '2024-01-09', 'B', '1900-01-01 09:00', '1900-01-01 18:00', 'A', 2, 0)");
            db.Exec("insert into WorkFlow_Log (App_ID, WorkModule_ID, w_Stage, Apr_Emp_Code, Action_ID, Emp_Code) values (1, 10, 2, 1, 2, 2)");
            var ds = new SwipeRequest(db.Provider).SwipeRequestReport(0, "", "", "", "", "", "", "Employee Name", "", "", "", "N", "", "", "", true, "");
            Assert.NotNull(ds);
            Assert.Equal(new[] { ("Asha Rao", "Ravi Kumar"), ("Ravi Kumar", "Asha Rao") },
                ds.Tables[0].Rows.Cast<DataRow>().Select(r => ((string)r["emp_name"], (string)r["ApproverName"])));
        }

        // V7: the timesheet dashboard's performance count: each employee's hours of the period against
        // the hours asked, above, equal or below.
        [Fact]
        public void TimesheetPerformanceCountClassifiesEachEmployee()
        {
            Staff();
            db.Exec("delete from TimeSheetMast; delete from DayWisePropSum");
            db.Exec("insert into TimeSheetMast (SheetMastId, SheetId, emp_code, AppStatus) values (1, 1, 1, 'A'), (2, 1, 2, 'A')");
            db.Exec("insert into DayWisePropSum (SheetMastId, EmpCode, TransDate, MasterVal, DayFactor) values (1, 1, '2024-01-08', 3, 120), (1, 1, '2024-01-09', 3, 80), (2, 2, '2024-01-08', 3, 100)");
            var counts = new TimeSheet(db.Provider).GetTimeSheetPerformanceCount(180, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
            Assert.Equal(new[] { ("above180", 1), ("equal180", 0), ("below180", 1) },
                counts.Rows.Cast<DataRow>().Select(r => ((string)r["label"], Convert.ToInt32(r["value"]))));
        }

        // V7: the timesheet dashboard's invoicable hours of the approved sheets, by month.
        [Fact]
        public void TimesheetInvoicableHoursByMonth()
        {
            Staff();
            db.Exec("delete from TimeSheetMast; delete from TimeSheetMastList; delete from DayWisePropSum; delete from EmpGroup");
            db.Exec("insert into EmpGroup (GroupID, GroupName, IsActive, ProjectDeptID) values (3, 'Audit', 1, 1)");
            db.Exec("insert into TimeSheetMast (SheetMastId, SheetId, emp_code, AppStatus) values (1, 1, 1, 'A')");
            db.Exec("insert into TimeSheetMastList (SrNo, SheetMastId, ProjId, EffectiveDt, workHrs, Invoiceable) values (1, 1, 3, '2024-01-08', 8, 1)");
            db.Exec("insert into DayWisePropSum (SheetMastId, EmpCode, TransDate, MasterVal, DayFactor) values (1, 1, '2024-01-08', 3, 8), (1, 1, '2024-01-09', 3, 7)");
            var ts = new TimeSheet(db.Provider);
            var hours = ts.GetTimeSheetInvoicablehours(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), "", "", "", "", "", "");
            Assert.True(hours != null, "" + ts.ex);
            Assert.Equal(new[] { ("Jan", 15m) }, hours.Rows.Cast<DataRow>().Select(r => ((string)r["label"], Convert.ToDecimal(r["value"]))));
        }

        // V7: a timesheet imported from a file on a machine whose dates are written day first: each
        // day's hours of each project go to the sheet's days.
        [Fact]
        public void TimesheetImportedWithDayFirstDates()
        {
            Staff();
            db.Exec("delete from TimeSheetMast; delete from TimeSheetMastList; delete from DayWisePropSum");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            try
            {
                var file = new DataTable();
                foreach (string c in new[] { "EmpCode", "Project", "Remark", "Invoiceable", "ItemVal" }) file.Columns.Add(c);
                file.Columns.Add("Effectivedate", typeof(DateTime)); file.Columns.Add("Actualdate", typeof(DateTime)); file.Columns.Add("TotalworkHrs", typeof(double));
                file.Rows.Add("1", "3", "audit", "1", "0", Mon.AddDays(1), Mon.AddDays(1), 5.0);
                var ts = new TimeSheet(db.Provider) { SheetId = 1, AppStatus = "I", Remark = "" };
                Assert.True(ts.SaveTimeSheeetMastImportFile(file, Mon, Mon.AddDays(6)), "" + ts.ex);
                Assert.Equal(new[] { (9, 5m) }, Query("select TransDate, DayFactor from DayWisePropSum where MasterVal = 3").Rows.Cast<DataRow>()
                    .Select(r => (((DateTime)r["TransDate"]).Day, (decimal)r["DayFactor"])));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        // V2: the latest month of an employee's attendance is read as year and month (yyyyMM).
        [Fact]
        public void LatestAttendanceMonthOfEmployee()
        {
            Staff();
            db.Exec("insert into DailyAtten (emp_code, Dt, srno) values (1, '2023-12-29', 1), (1, '2024-01-09', 2), (2, '2024-02-01', 3)");
            var da = new DailyAttendance(db.Provider);
            var month = da.GetMaxAttendanceMnthYear(1);
            Assert.True(month != null, TorriTix.GlobalFunctions.GErrorMsg);
            Assert.Equal("202401", Convert.ToString(month.Tables[0].Rows[0][0]));
        }

        // V7: a sheet submitted from the mobile app by an employee given no projects: its days can't
        // be written, so the sheet is not saved and the submission says so.
        [Fact]
        public void TimesheetSubmittedWithoutProjectsIsNotSaved()
        {
            Staff();
            db.Exec("delete from TimeSheetDef; delete from TimeSheetProjList; delete from TimeSheetMast; delete from DayWisePropSum");
            db.Exec("insert into TimeSheetDef (SheetId, FromDt, ToDt, SheetDesc, IsActive) values (1, '2024-01-01', '2024-01-31', 'January', 1)");
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.TimeSheet);
            var sheet = new TimeSheet(db.Provider) { SheetId = 1, emp_code = 1, AppStatus = "I", Remark = "January", AppDate = Mon, AppTime = Mon, SubmitToHOD1 = 1, RequestFrom = "mobileapp" };
            Assert.False(sheet.SaveTimeSheeetMast(0));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("select count(*) from TimeSheetMast")));
        }

        // V1: the employees of the attendance images are looked up by their codes, as a list with
        // or without quotes.
        [Fact]
        public void AttenImagesEmployeesFoundByCodeList()
        {
            Staff();
            var da = new DailyAttendance(db.Provider);
            Assert.Equal(new[] { "E001", "E002" }, da.getEmpForAttenImages("E001, E002").Rows.Cast<DataRow>().Select(r => (string)r["Emp_t_code"]));
            Assert.Equal(new[] { "E002" }, da.getEmpForAttenImages("'E002'").Rows.Cast<DataRow>().Select(r => (string)r["Emp_t_code"]));
        }

        // V2: the duplicate muster utility keeps one of an employee's two rows of a day (a database
        // made before DailyAtten had its key).
        [Fact]
        public void DuplicateMusterEntriesLeaveOneRow()
        {
            Staff();
            db.Exec("alter table DailyAtten drop primary key");
            try
            {
                db.Exec("insert into DailyAtten (emp_code, Dt, srno) values (1, '2024-01-08', 1), (1, '2024-01-08', 2), (2, '2024-01-08', 3)");
                Assert.True(new DailyAttendance(db.Provider).Delete_DuplicateMusterEntries());
                Assert.Equal(2, Convert.ToInt32(db.Scalar("select count(*) from DailyAtten")));
            }
            finally { db.Exec("delete from DailyAtten; alter table DailyAtten add primary key (emp_code, Dt)"); }
        }

        // V6: the HOD's list of shift change requests waiting for him shows each request with the
        // employee's current and new shift.
        [Fact]
        public void HodShiftRequestListShowsCurrentAndNewShift()
        {
            Staff();
            db.Exec("delete from AttenSwipeTrans");
            db.Exec("insert into Shifts (ShiftId, ShiftCode, InTime, OutTime) values (2, 'LATE', '1900-01-01 10:00', '1900-01-01 19:00')");
            db.Exec("insert into AttenSwipeTrans (TransNo, Emp_code, App_date, FromDate, InOutMode, Remark, AppStatus, ReqType, ShiftId_curr, ShiftId_new, HODEmpCode) values " +
                    "(1, 1, '2024-01-05', '2024-01-08', 'I', 'late shift', 'I', 2, 1, 2, 2)");
            var list = new System.Web.UI.WebControls.SqlDataSource();
            new SwipeRequest(db.Provider) { RequestForShift = true }.GetEmpSqlForHODApply(ref list, 2, "In Process");
            using (var c = new MySql.Data.MySqlClient.MySqlConnection(db.ConnStr))
            {
                var cmd = new MySql.Data.MySqlClient.MySqlCommand(list.SelectCommand, c);
                foreach (System.Web.UI.WebControls.Parameter p in list.SelectParameters) cmd.Parameters.AddWithValue(p.Name, p.DefaultValue);
                var rows = new DataTable();
                new MySql.Data.MySqlClient.MySqlDataAdapter(cmd).Fill(rows);
                Assert.Equal(("Asha Rao", "GEN", "LATE"), rows.Rows.Cast<DataRow>().Select(r => ((string)r["emp_name"], (string)r["ShiftCode"], (string)r["ShiftCode1"])).Single());
            }
        }

        // V2: the daily register asked again of the same register for another day lists that day.
        [Fact]
        public void DailyRegisterAskedAgainListsTheNewDay()
        {
            RecalculatedWeek();
            Workflow(SpineWorkFlow.WorkFlowRules.Modules.Shift);
            var reg = new DailyAttenRegister(db.Provider);
            Assert.Equal(0m, (decimal)reg.fillDailyRegister(0, Mon, null, "", false).Tables["DailyAtten"].Rows.Cast<DataRow>().Single()["LateHrs"]);
            var ds = reg.fillDailyRegister(0, Mon.AddDays(1), null, "", false);
            Assert.True(ds != null, "" + reg.ex);
            Assert.Equal((9, 0.40m), ds.Tables["DailyAtten"].Rows.Cast<DataRow>().Select(r => (((DateTime)r["Dt"]).Day, (decimal)r["LateHrs"])).Single());
        }

        // V7: the average revenue's pay total of a month counts each employee's pay, also when two
        // employees are paid the same.
        [Fact]
        public void TimesheetAverageRevenueTotalsEqualPays()
        {
            Staff();
            db.Exec("delete from TimeSheetMast; delete from DayWisePropSum; delete from EmpPay where emp_code in (1, 2)");
            db.Exec("insert into TimeSheetMast (SheetMastId, SheetId, emp_code, AppStatus) values (1, 1, 1, 'A'), (2, 1, 2, 'A')");
            db.Exec("insert into DayWisePropSum (SheetMastId, EmpCode, TransDate, MasterVal, DayFactor) values (1, 1, '2024-01-08', 3, 8), (1, 1, '2024-01-09', 3, 7), (2, 2, '2024-01-08', 3, 6)");
            db.Exec("insert into EmpPay (emp_code, BASIC) values (1, 30000), (2, 30000)");
            var ts = new TimeSheet(db.Provider);
            var jan = ts.GetTimeSheetAverageRevenue("BASIC", new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
            Assert.True(jan != null, "" + ts.ex);
            Assert.Equal(new[] { ("Jan", 60000m, 21m, 2) }, jan.Rows.Cast<DataRow>().Select(r => ((string)r["label"], Convert.ToDecimal(r["setupval"]), Convert.ToDecimal(r["dayfactor"]), Convert.ToInt32(r["empcount"]))));
        }
    }
}
