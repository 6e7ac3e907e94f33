/*
 * Plain data holder for an employee's numeric code, name, T-code and nullable join and resign
 * dates; it has no behavior.
 */
using System;
using System.Web.UI.WebControls;
using System.Web;

namespace BridaFen
{
    public class EmpInfoAttenService
    {
        public int EmpCode { set; get; }
        public string EmpName { set; get; }
        public string EmpTCode { set; get; }
        public DateTime? do_Resign { set; get; }
        public DateTime? do_join { set; get; }
    }
}
