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
            db.Exec("insert into EmpGrade values (1, 'G1')"); db.Exec("insert into EmpBranch (BranchId, Branch) values (1, 'B1')"); db.Exec("insert into EmpDept values (1, 'D1')");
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

        // V2: the day's attendance as the reports show it: the muster's month summary, the list
        // of late comers, and the lock that keeps a day when the attendance data is deleted.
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

            Assert.Equal(7, info.LockDailyAttenData(Mon, Mon.AddDays(6), " and empinfo.emp_code = 1 "));
            info.DeleteAttendanceData(Mon, Mon.AddDays(6), "", "1", true);
            Assert.Equal(7, Convert.ToInt32(db.Scalar("select count(*) from DailyAtten")));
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

            var tx = PelriZa.Factory.GalroNor.CreateFactory(db.Provider);   // the roster saves its days in one transaction
            tx.BeginTrans();
            Assert.Equal(1, read.SaveShiftTrans(tx, 0, 2, night.ShiftId, 0, new DateTime(2024, 2, 1)));
            tx.CommitTrans(true);
            Assert.Equal(night.ShiftId, Convert.ToInt32(db.Scalar("select ShiftId from ShiftTrans where emp_code = 2 and Dt = '2024-02-01'")));

            var group = new AttenGroupMaster(db.Provider) { AttenGroupName = "Plant", FullDayHrs = 8, HalfDayHrs = 4, ConvLeaveType = "CL" };
            Assert.True(group.SaveAttenGroupMaster(), "" + group.ex);
            Assert.True(new AttenGroupShifts(db.Provider).SaveData(new System.Collections.Generic.List<AttenGroupShifts> {
                new AttenGroupShifts { AttenGroupId = group.AttenGroupId, ShiftId = night.ShiftId } }));
            var shifts = new AttenGroupShifts(db.Provider).GetAttenGroupShiftsData(group.AttenGroupId);
            Assert.Equal(("Plant", "NGT"), ((string)shifts.Rows[0]["AttenGroupName"], (string)shifts.Rows[0]["ShiftCode"]));
        }

        // V8: a holiday calendar is saved, copied to a new calendar, and listed.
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

            DateTime doj = DateTime.MinValue, dor = DateTime.MinValue;
            db.Exec("update EmpInfo set do_resign = '2030-12-31' where Emp_Code = 2");
            Assert.Equal(2, new UploadAttenData(db.Provider).GetEmpCode("E002", ref doj, ref dor));
            Assert.Equal(new DateTime(2020, 1, 1), doj);
        }
    }
}
