/*
 * Holds one employee-month of attendance totals and saves it, with an entry point for a web API
 * request. SaveMonthlyAttenWebApi copies the request's values onto this instance, resets
 * recordStatus, calls SaveMonthlyAtten and turns recordStatus and errorMsg into a DBResponse.
 * SaveMonthlyAtten fetches the mCmd1 command and passes it, with two empty strings, to the
 * three-argument SaveMonthlyAtten overload. It records any exception in ex and errorMsg instead of
 * throwing. The class is partial, and fields declared here, such as sb, mCmd1, objDB and
 * IsWebPayrollDB, are used by the leave report methods as well.
 */
using PelriZa;
using System;
using System.Data.OleDb;
using System.Text;

namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// StringBuilder for SQL text, shared across the partial class; each method that uses it
        /// first assigns a new builder or clears it.
        /// </summary>
        private StringBuilder sb;
        public int srno { get; set; }
        public string LeaveAdjTransNo { get; set; }
        public decimal day_present { get; set; }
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
        public string gr_code { get; set; }
        public string br_code { get; set; }
        public string dept { get; set; }
        public decimal not_hours { get; set; }
        public decimal Extra_Off { get; set; }
        public decimal WklyOffHrs { get; set; }
        public decimal PHPHrs { get; set; }
        public decimal ActOTHrs { get; set; }
        public decimal EffectiveHrs { get; set; }
        public decimal EffectiveHrsOT { get; set; }
        public decimal EffectiveHrsShift { get; set; }
        public decimal CompMinHrs { get; set; }
        public decimal LatemarkIn { get; set; }
        public decimal LatemarkOut { get; set; }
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
        /// Save outcome read by SaveMonthlyAttenWebApi: a value of 1 or more counts as success and
        /// is reported as RecordAffected.
        /// </summary>
        public int recordStatus { get; set; }

        public int GradeID { get; set; }
        public int BranchID { get; set; }
        public int DeptID { get; set; }

        public decimal LM_PL { get; set; }
        public decimal LM_CL { get; set; }
        public decimal LM_SL { get; set; }
        public decimal LM_OL { get; set; }
        public decimal LM_COM { get; set; }
        public decimal LM_L1 { get; set; }
        public decimal LM_L2 { get; set; }
        public decimal LM_L3 { get; set; }
        public decimal LM_L4 { get; set; }
        public decimal LM_L5 { get; set; }
        public decimal LM_LWP { get; set; }

        public decimal Muster_PL { get; set; }
        public decimal Muster_CL { get; set; }
        public decimal Muster_SL { get; set; }
        public decimal Muster_OL { get; set; }
        public decimal Muster_COM { get; set; }
        public decimal Muster_L1 { get; set; }
        public decimal Muster_L2 { get; set; }
        public decimal Muster_L3 { get; set; }
        public decimal Muster_L4 { get; set; }
        public decimal Muster_L5 { get; set; }
        public decimal Muster_LWP { get; set; }

        public decimal Adj_LWP { get; set; }

        public decimal Ench_LWP { get; set; }


        public byte IsNewJoinEmp { get; set; }
        public byte IsLeftEmp { get; set; }

        /// <summary>
        /// Both are set by FillProcessDtMonths from the DtFrom1 and DtTo1 columns of the matching
        /// Month row.
        /// </summary>
        public DateTime FromDate1 { get; set; }
        public DateTime ToDt1 { get; set; }
        /// <summary>
        /// When true, DeleteMonthlyAtten_New also clears mnth_year on the same employees'
        /// LeaveAdjTrans rows for that month.
        /// </summary>
        public bool IsWebPayrollDB { get; set; }


        public int chkProcessDt { get; set; }

        /// <summary>
        /// WebConnection.BraneBex.GetCommand fills this command at the start of each method. It
        /// carries SQL text and parameters to objDB, so every method rebuilds both before use.
        /// </summary>
        OleDbCommand mCmd1 = null;

        OleDbConnection mCon = null;


        string mProvider = "";
        /// <summary>
        /// Last exception caught by SaveMonthlyAtten, DeleteMonthlyAtten_New or
        /// FillProcessDtMonths; those methods report failure here rather than throwing.
        /// </summary>
        public Exception ex = null;

           PelriZa.Interface.IDatabase objDB = null;




        #region "BackProcess"

        public string MnthlySummGennTaskID = string.Empty;
        public string MnthlySummGennStatus = string.Empty;
        public bool MnthlySummGennCancelTask = false;

        #endregion

        /// <summary>
        /// mProvider selects the IDatabase implementation through the factory, and the resulting
        /// objDB serves every method of the class.
        /// </summary>
        public MonthlyAttenInfo(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        /// <summary>
        /// An exception inside the try ends in a response with IsSuccess false, RecordAffected -100
        /// and the exception's message. Otherwise success follows recordStatus: 0 gives IsSuccess
        /// false and RecordAffected 0, while 1 gives true and 1. Message carries errorMsg, and
        /// LastAddedSrNo is always 0.
        /// </summary>
        public DBResponse SaveMonthlyAttenWebApi(MonthlyAttenData objMonthlyAttenData)
        {
            DBResponse objDBResponse = new DBResponse();
            try
            {
                // The copy must come first, because it also resets recordStatus to 0, so a value
                // left over from an earlier save cannot report success.
                this.AssignMonthlyAttenInfoPropertiesWebApi(objMonthlyAttenData);
                this.SaveMonthlyAtten();
                objDBResponse.IsSuccess = (recordStatus < 1 ? false : true);
                objDBResponse.LastAddedSrNo = 0;
                objDBResponse.Message = this.errorMsg;
                objDBResponse.RecordAffected = this.recordStatus;
            }
            catch (Exception ex)
            {
                objDBResponse.IsSuccess = false;
                objDBResponse.LastAddedSrNo = 0;
                objDBResponse.Message = ex.Message;
                objDBResponse.RecordAffected = -100;
            }

            return objDBResponse;
        }
        /// <summary>
        /// Copies only the fields listed here and maps Emp_Code to emp_code. All other properties,
        /// such as GradeID or the LM_ and Muster_ values, keep what this instance already held. A
        /// null request throws a NullReferenceException at the first assignment, which
        /// SaveMonthlyAttenWebApi catches.
        /// </summary>
        private void AssignMonthlyAttenInfoPropertiesWebApi(MonthlyAttenData objMonthlyAttenData)
        {

            day_present = objMonthlyAttenData.day_present;
            sk_leave = objMonthlyAttenData.sk_leave;
            priv_leave = objMonthlyAttenData.priv_leave;
            cas_leave = objMonthlyAttenData.cas_leave;
            compen_leave_enjoy = objMonthlyAttenData.compen_leave_enjoy;
            compen_leave_accrued = objMonthlyAttenData.compen_leave_accrued;
            OthLeave = objMonthlyAttenData.OthLeave;
            wkly_off = objMonthlyAttenData.wkly_off;
            paid_holiday = objMonthlyAttenData.paid_holiday;
            leave_wo_pay = objMonthlyAttenData.leave_wo_pay;
            day_absent = objMonthlyAttenData.day_absent;
            ot_hours = objMonthlyAttenData.ot_hours;
            TotHrs = objMonthlyAttenData.TotHrs;
            LateHrs = objMonthlyAttenData.LateHrs;
            EarlyHrs = objMonthlyAttenData.EarlyHrs;
            ExtraHrs = objMonthlyAttenData.ExtraHrs;
            LateMark = objMonthlyAttenData.LateMark;
            Paid_Holiday_Paid = objMonthlyAttenData.Paid_Holiday_Paid;
            Wkly_Off_paid = objMonthlyAttenData.Wkly_Off_paid;
            gr_code = objMonthlyAttenData.gr_code;
            br_code = objMonthlyAttenData.br_code;
            dept = objMonthlyAttenData.dept;
            not_hours = objMonthlyAttenData.not_hours;
            Extra_Off = objMonthlyAttenData.Extra_Off;
            WklyOffHrs = objMonthlyAttenData.WklyOffHrs;
            L1 = objMonthlyAttenData.L1;
            L1_increm = objMonthlyAttenData.L1_increm;
            L1_ench = objMonthlyAttenData.L1_ench;
            L2 = objMonthlyAttenData.L2;
            L2_increm = objMonthlyAttenData.L2_increm;
            L2_ench = objMonthlyAttenData.L2_ench;
            L3 = objMonthlyAttenData.L3;
            L3_increm = objMonthlyAttenData.L3_increm;
            L3_ench = objMonthlyAttenData.L3_ench;
            L4 = objMonthlyAttenData.L4;
            L4_increm = objMonthlyAttenData.L4_increm;
            L4_ench = objMonthlyAttenData.L4_ench;
            L5 = objMonthlyAttenData.L5;
            L5_increm = objMonthlyAttenData.L5_increm;
            L5_ench = objMonthlyAttenData.L5_ench;
            ActOTHrs = objMonthlyAttenData.ActOTHrs;
            EffectiveHrs = objMonthlyAttenData.EffectiveHrs;
            EffectiveHrsOT = objMonthlyAttenData.EffectiveHrsOT;
            EffectiveHrsShift = objMonthlyAttenData.EffectiveHrsShift;
            CompMinHrs = objMonthlyAttenData.CompMinHrs;

            LatemarkIn = objMonthlyAttenData.LatemarkIn;
            LatemarkOut = objMonthlyAttenData.LatemarkOut;
            AF1 = objMonthlyAttenData.AF1;
            AF2 = objMonthlyAttenData.AF2;
            AF3 = objMonthlyAttenData.AF3;
            AF4 = objMonthlyAttenData.AF4;
            AF5 = objMonthlyAttenData.AF5;
            AF6 = objMonthlyAttenData.AF6;
            AF7 = objMonthlyAttenData.AF7;
            AF8 = objMonthlyAttenData.AF8;
            AF9 = objMonthlyAttenData.AF9;
            AF10 = objMonthlyAttenData.AF10;
            AT1 = objMonthlyAttenData.AT1;
            AT2 = objMonthlyAttenData.AT2;
            AT3 = objMonthlyAttenData.AT3;
            AT4 = objMonthlyAttenData.AT4;
            AT5 = objMonthlyAttenData.AT5;
            AT6 = objMonthlyAttenData.AT6;
            AT7 = objMonthlyAttenData.AT7;
            AT8 = objMonthlyAttenData.AT8;
            AT9 = objMonthlyAttenData.AT9;
            AT10 = objMonthlyAttenData.AT10;
            emp_code = objMonthlyAttenData.Emp_Code;
            mnth_year = objMonthlyAttenData.mnth_year;


            recordStatus = 0;
        }

        /// <summary>
        /// Calls the three-argument overload with empty strings. On an exception it keeps the
        /// exception in ex, writes a two-line errorMsg ending with the exception's message and
        /// returns normally, so callers must check ex, errorMsg or recordStatus.
        /// </summary>
        public void SaveMonthlyAtten()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                SaveMonthlyAtten(ref mCmd1, "", "");
            }
            catch (Exception e)
            {
                ex = e;
                errorMsg = "Error can not add record to destination." + System.Environment.NewLine;
                errorMsg = errorMsg + "Message : " + e.Message;
                return;
            }
            finally
            {


            }
        }

    }
}
