/*
 * Carries one employee's day for recalculation: code, date, shift id and times, actual in and out
 * times, remarks and a lock flag.
 */
using System;

namespace ValsaRel
{
    public class AttendanceRecalculate
    {
        public int Emp_code { get; set; }
        public DateTime Dt { get; set; }

        public int ShiftId { get; set; }
        public DateTime ShiftInTime { get; set; }
        public DateTime ShiftOutTime { get; set; }
        public DateTime InTime { get; set; }
        public DateTime OutTime { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// As a byte it can only hold 0 to 255, and nothing here checks the value.
        /// </summary>
        public byte DayLock { get; set; }
    }
}
