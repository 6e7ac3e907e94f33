/*
 * Holds one attendance record for an employee on a date, with its entry time, in/out marks, the
 * client machine and user details, remarks, a numeric status with an error message, and the API
 * service call it is for.
 */
using System;

namespace ValsaRel
{
    public class AttendanceData
    {
        public int SrNo { get; set; }
        public string Emp_T_Code { get; set; }
        public string Ticket_no { get; set; }
        public int Emp_Code { get; set; }
        public DateTime Dt { get; set; }
        /// <summary>
        /// Entry_Time has its own DateTime beside Dt, so each record carries both the date and the
        /// time of the entry.
        /// </summary>
        public DateTime Entry_Time { get; set; }
        public string In_Out { get; set; }
        public string OriIn_Out { get; set; }
        public string OfficeWork { get; set; }
        public string UserIPAdd { get; set; }
        public string UserMacName { get; set; }
        public string LoginSysUser { get; set; }
        public string MobEmpRemark { get; set; }
        public string MobApprRemark { get; set; }
        public int RecordStatus { get; set; }
        public string ErrorMsg { get; set; }
        public string ClientSecretKey { get; set; }
        public ApiServiceCallFor CallFor { get; set; }
    }
}
