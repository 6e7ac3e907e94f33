/*
 * Plain property bag with no logic, holding switches, a decimal temperature limit, message
 * templates, an address and an EmpInfoBO; every property is null or default until a caller assigns
 * it.
 */
using PelriZa;
using System.Data;
using System.Web;
using WebConnection;
using static System.Net.Mime.MediaTypeNames;
using BridaFen;
using System.Data.OleDb;

namespace ValsaRel
{
    public class AttenCaptureBodyTemp
    {
        #region "Properties"

        public bool CaptureBodyTemp { get; set; }
        public bool SendSMS { get; set; }
        public bool SendEmail { get; set; }
        public decimal MaxBodyTempAllowed { get; set; }
        /// <summary>
        /// The DataTable starts null, and nothing in this class creates, fills or checks its
        /// columns.
        /// </summary>
        public DataTable dtHRList { get; set; }
        public string AdminEmailAdd { get; set; }
        public EmpInfoBO objEmpInfoBO { get; set; }
        public string EmailTemplate { get; set; }
        public string SMSTemplate { get; set; }
        #endregion Properties
    }
}
