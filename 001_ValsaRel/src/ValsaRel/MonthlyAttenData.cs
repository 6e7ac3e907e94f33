/*
 * Holds one record of per-employee monthly figures as plain auto-properties with no logic,
 * validation or constructor, so every value is whatever a caller last assigned. Code outside the
 * class fills and reads these properties. Nothing here ties one field to another, so totals such
 * as TotHrs are never computed from their parts.
 */
using System.Data.Common;

using System.Data.SqlTypes;

using PelriZa;

using System.Web;



namespace ValsaRel
{
    /// <summary>
    /// A property that is never assigned keeps its default: null for the strings and 0 for the
    /// decimal and int values. A stored zero therefore cannot be told apart from a value that was
    /// never set.
    /// </summary>
    public class MonthlyAttenData
    {
        public string gr_code { get; set; }

        public string br_code { get; set; }

        public string dept { get; set; }

        /// <summary>
        /// The L1 to L5 values come in pairs of _increm and _ench properties. Nothing in the class
        /// keeps either one consistent with the plain L1 to L5 properties further down.
        /// </summary>
        public decimal L1_increm { get; set; }

        public decimal L1_ench { get; set; }

        public decimal L2_increm { get; set; }

        public decimal L2_ench { get; set; }

        public decimal L3_increm { get; set; }

        public decimal L3_ench { get; set; }

        public decimal L4_increm { get; set; }

        public decimal L4_ench { get; set; }

        public decimal L5_increm { get; set; }

        public decimal L5_ench { get; set; }

        public decimal ActOTHrs { get; set; }

        public decimal EffectiveHrs { get; set; }

        public decimal EffectiveHrsOT { get; set; }

        public decimal EffectiveHrsShift { get; set; }

        public decimal CompMinHrs { get; set; }

        public decimal LatemarkIn { get; set; }

        public decimal LatemarkOut { get; set; }



        /// <summary>
        /// AF1 to AF10 here and AT1 to AT10 below are twenty separate decimals. No index or array
        /// links AFn with ATn, so code that walks them must name each property.
        /// </summary>
        public decimal AF1 { get; set; }

        public decimal AF2 { get; set; }

        public decimal AF3 { get; set; }

        public decimal AF4 { get; set; }

        public decimal AF5 { get; set; }

        public decimal AF6 { get; set; }

        public decimal AF7 { get; set; }

        public decimal AF8 { get; set; }

        public decimal AF9 { get; set; }

        public decimal AF10 { get; set; }



        public decimal AT1 { get; set; }

        public decimal AT2 { get; set; }

        public decimal AT3 { get; set; }

        public decimal AT4 { get; set; }

        public decimal AT5 { get; set; }

        public decimal AT6 { get; set; }

        public decimal AT7 { get; set; }

        public decimal AT8 { get; set; }

        public decimal AT9 { get; set; }

        public decimal AT10 { get; set; }



        /// <summary>
        /// srno, Emp_Code and mnth_year are int rather than decimal, so they cannot hold fractional
        /// values.
        /// </summary>
        public int srno { get; set; }

        /// <summary>
        /// Emp_T_Code and Ticket_no are strings kept apart from the int Emp_Code, and the class
        /// does not check that they agree.
        /// </summary>
        public string Emp_T_Code { get; set; }

        public string Ticket_no { get; set; }

        public int Emp_Code { get; set; }

        public int mnth_year { get; set; }

        public decimal day_present { get; set; }

        public decimal sk_leave { get; set; }

        public decimal priv_leave { get; set; }

        public decimal cas_leave { get; set; }

        public decimal compen_leave_enjoy { get; set; }

        public decimal compen_leave_accrued { get; set; }

        public decimal OthLeave { get; set; }

        public decimal wkly_off { get; set; }

        public decimal paid_holiday { get; set; }

        public decimal leave_wo_pay { get; set; }

        public decimal day_absent { get; set; }

        public decimal ot_hours { get; set; }

        public decimal TotHrs { get; set; }

        public decimal LateHrs { get; set; }

        public decimal EarlyHrs { get; set; }

        public decimal ExtraHrs { get; set; }

        public decimal LateMark { get; set; }

        public decimal Paid_Holiday_Paid { get; set; }

        public decimal Wkly_Off_paid { get; set; }

        public decimal not_hours { get; set; }

        public decimal Extra_Off { get; set; }

        public decimal WklyOffHrs { get; set; }

        public decimal L1 { get; set; }

        public decimal L2 { get; set; }

        public decimal L3 { get; set; }

        public decimal L4 { get; set; }

        public decimal L5 { get; set; }

        /// <summary>
        /// ClientSecretKey is stored exactly as given, with no checks, like every other property
        /// here.
        /// </summary>
        public string ClientSecretKey { get; set; }
    }
}
