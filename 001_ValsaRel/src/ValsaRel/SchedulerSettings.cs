/*
 * Holds one scheduler entry; AccessedDate is nullable and stays null until set, while
 * ExecutionTime defaults to DateTime.MinValue.
 */
using System;

namespace ValsaRel
{
    public class SchedulerSettings
    {
        public string ServiceType { get; set; }
        public DateTime ExecutionTime { get; set; }
        public int DaysCount { get; set; }
        public DateTime? AccessedDate { get; set; }
    }
}
