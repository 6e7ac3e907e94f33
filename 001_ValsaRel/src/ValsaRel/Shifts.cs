/*
 * Holds a shift and its rules as properties, and runs the queries and writes for shift lists,
 * shift transfers and shift allocation. The constructor takes the connection string and builds
 * objDB, which every method uses to run SQL. mCmd1 only collects CommandText and OleDb parameters,
 * added in placeholder order, before they are handed to objDB. List methods configure a caller's
 * SqlDataSource and fill methods return a DataSet or DataTable. The write methods insert or update
 * ShiftTrans rows, then recalculate DailyAttendance for the affected employee and date. sb, mCmd1
 * and dt are shared by all methods and rebuilt per call, so an instance serves one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using TorriTix;
using PelriZa;
using PelriZa.Factory;
using WebConnection;

namespace ValsaRel
{
    /// <summary>
    /// Attendance Shift Management
    /// </summary>
    public partial class Shifts
    {
        #region Table Declaration
        /// <summary>
        /// Replaced with a new builder by each method that writes SQL, so no query text carries
        /// over from one call to the next.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Besides the TransId property, ShiftTransfer(string) sets this for every entry it writes
        /// and ShiftAllocation sets it when inserting, so after those calls it holds the last
        /// TransId used.
        /// </summary>
        private int mTransId;

        private int mEmpCode;
        /// <summary>
        /// mShiftId, mSaturdayShiftId and mDt are read directly by ShiftTransfer(string), which
        /// takes no shift or date arguments, so ShiftId, SaturdayShiftId and TransDt must be set
        /// before calling it.
        /// </summary>
        private int mShiftId;
        private int mSaturdayShiftId;
        private DateTime mDt;
        private string mAltShiftDays = string.Empty;
        public string AltShiftDays
        {
            get { return mAltShiftDays; }
            set { mAltShiftDays = value; }
        }
        #endregion Table Declaration

        #region "Construcotr"

        /// <summary>
        /// mProvider is the connection string. It is kept for every SqlDataSource ConnectionString,
        /// for DbCommon.GetMaxID and for DailyAttendance, and is also given to
        /// GalroNor.CreateFactory to obtain objDB.
        /// </summary>
        public Shifts(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }
        #endregion "Constructor"
        #region General Declaration
        public int TransId
        {
            get { return mTransId; }
            set { mTransId = value; }
        }
        /// <summary>
        /// Passed by reference to BraneBex.GetCommand at the start of most methods. After that it
        /// only carries CommandText and Parameters into objDB calls.
        /// </summary>
        OleDbCommand mCmd1 = null;
        string mProvider = "";
        /// <summary>
        /// Receives the exception caught by FillShift, FillLateMark and both ShiftTransfer
        /// overloads. Those methods return normally on failure, so callers check this field
        /// afterwards.
        /// </summary>
        public Exception ex = null;
        private PelriZa.Interface.IDatabase objDB = null;
        #endregion General Declaration
        #region Public Property Declaration
        public int EmpCode
        {
            get { return mEmpCode; }
            set { mEmpCode = value; }
        }

        public int ShiftId
        {
            get { return mShiftId; }
            set { mShiftId = value; }
        }

        public int SaturdayShiftId
        {
            get { return mSaturdayShiftId; }
            set { mSaturdayShiftId = value; }
        }

        public DateTime TransDt
        {
            get { return mDt; }
            set { mDt = value; }
        }
        #endregion

        #region Auto Property Declaraion



        public DateTime InTime { get; set; }

        public DateTime OutTime { get; set; }

        public string NightShifts { get; set; }

        public string nightshift { get; set; }

        public double MinOTHrs { get; set; }

        public string OTType { get; set; }

        public string IncludeinOT { get; set; }

        public double TotalHrs { get; set; }

        public double HalfHrs { get; set; }

        public double MinInOTHrs { get; set; }

        public double MinOutOTHrs { get; set; }

        public Byte PassWord { get; set; }

        public Byte Swapping { get; set; }

        public Byte LateMark { get; set; }

        public double LateMarkNo { get; set; }

        public double DayAbsentNo { get; set; }

        public Byte LateMarkCal { get; set; }

        public Byte MinAsLatemark { get; set; }

        public double GraceLateMarkNo { get; set; }

        public Byte DayWork { get; set; }

        public Byte BetweenWOPH { get; set; }

        public Byte DayWorkCal { get; set; }

        public Byte ShowMemoTimeOnly { get; set; }

        public Byte OverTime { get; set; }

        public Byte DayOT { get; set; }

        public Byte OtApprov { get; set; }

        public Byte OtRoundOff { get; set; }

        public Byte InOtApprov { get; set; }

        public Byte OutOtApprov { get; set; }

        public Byte WeeklyOffHrsOT { get; set; }

        public Byte LateOT { get; set; }

        public double LateAllowHrs { get; set; }

        public Byte DayLate { get; set; }

        public Byte SubSeqLatemark { get; set; }

        public DateTime NShiftCutOff { get; set; }
        public DateTime NShiftCutOff_WithOut_RollOver { get; set; }

        public string WorkHrsAsOT { get; set; }

        public Byte IsWeeklyOff { get; set; }

        public double MaxOTHrs { get; set; }

        public DateTime? InCutOffTime { get; set; }

        public DateTime? OutCutOffTime { get; set; }

        public DateTime? InCutOffTime_Out { get; set; }

        public DateTime? OutCutOffTime_In { get; set; }

        public Byte IsLateCutOffTime { get; set; }

        public string ShiftEmail { get; set; }

        public Byte IsLateCutOffOutTime { get; set; }

        public string Remark { get; set; }

        public byte? ISOtToCO { get; set; }

        public double? OtCoFrom { get; set; }

        public double? OtCoTo { get; set; }

        public double TeaBreakTime { get; set; }

        public double LunchBreakTime { get; set; }

        public double DinnerBreakTime { get; set; }

        public Byte HalfdayLatemark { get; set; }

        public int srno { get; set; }

        public string TimeType { get; set; }

        public int TimeFrom { get; set; }

        public int TimeTo { get; set; }

        public double mLateMark { get; set; }

        public byte ReduceLunchHr { get; set; }

        public Byte ConvertWOPtoCo { get; set; }

        public Byte ConvertPHPtoCo { get; set; }

        public Byte RemoveSwipeOndayOfApp { get; set; }

        public string DoNotRmvSwipeForLeaveTypes { get; set; }

        public Byte CalcCompensation { get; set; }
        //----- EMP SPECIFIC SHIFT RULE ---
        public Byte CalcLateMarkABS { get; set; }

        public double DailyIntimeGraceForLMark { get; set; }

        public double MnthIntimeGraceForLMark { get; set; }

        public double MnthIntimeGraceInstForLMark { get; set; }

        public double DailyOuttimeGraceForLMark { get; set; }

        public double MnthOuttimeGraceForLMark { get; set; }

        public double MnthOuttimeGraceInstForLMark { get; set; }

        public double MnthlyGraceTimeDayWork { get; set; }

        public double MnthGraceInstanceDayWork { get; set; }

        public double DailyGraceTimeDayWork { get; set; }

        public Byte RemoveLateHrinTotHrDayWork { get; set; }

        public Byte RemoveEarlyHrinTotHrDayWork { get; set; }

        public Byte RoundOffDailyOT { get; set; }

        public Byte CalcAutoCO_plus { get; set; }

        public double MinDailyOTMinutes { get; set; }

        public double DayCoCredit { get; set; }

        public double OTminutesForCo { get; set; }

        public string co_CfVariable { get; set; }

        public Byte OTApprovalReq { get; set; }
        public double CutOffRollOverTime { get; set; }

        public byte isNotWorkShift { get; set; }

        public byte ForAutoShift { get; set; }

        private string mAllowGrade = "";
        private string mAllowBranch = "";
        private string mAllowDept = "";
        private string mAllowGroup = "";
        private string mAllowUnit = "";
        private string mAllowCategory = "";
        private string mAllowDivision = "";
        private string mAllowDesig = "";
        public string AllowGrade
        {
            get { return mAllowGrade; }
            set { mAllowGrade = value; }
        }
        public string AllowBranch
        {
            get { return mAllowBranch; }
            set { mAllowBranch = value; }
        }
        public string AllowDept
        {
            get { return mAllowDept; }
            set { mAllowDept = value; }
        }
        public string AllowGroup
        {
            get { return mAllowGroup; }
            set { mAllowGroup = value; }
        }
        public string AllowUnit
        {
            get { return mAllowUnit; }
            set { mAllowUnit = value; }
        }
        public string AllowCategory
        {
            get { return mAllowCategory; }
            set { mAllowCategory = value; }
        }
        public string AllowDivision
        {
            get { return mAllowDivision; }
            set { mAllowDivision = value; }
        }
        public string AllowDesig
        {
            get { return mAllowDesig; }
            set { mAllowDesig = value; }
        }

        public int RuleId { get; set; }
        public int OrderNo { get; set; }
        public string UpdateValues { get; set; }
        public string CondValues { get; set; }
        public byte IsActive { get; set; }
        public string ShiftAddRuleRemark { get; set; }
        public double CoEnchReduceHrs_CU { get; set; }
        public string CoEnchConsiderLateHrs_CU { get; set; }
        public string WaveOffCOHours_CU { get; set; }
        public string ShiftTransfer_NormalShift { get; set; }
        public string ShiftTransfer_AlternateShift { get; set; }
        public string ShiftTransfer_EmployeeName { get; set; }
        public byte FulldayLatemark { get; set; }
        public DateTime MonthlyProcessDate { get; set; }
        public DateTime MonthlyToDate { get; set; }
        public byte RestrictHalfDayLeave { get; set; }
        public byte IsAvlShiftChange { get; set; }
        public int ExecDayLock { get; set; }

        public byte IsPunchesThoughUtiliy { get; set; }

        #endregion Auto Property Declaraion

        #region "ShiftTransfer Emp Wise"
        /// <summary>
        /// Shift Transfer EmployeeWise
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="filterCond"></param>
        /// <param name="mTransDate"></param>
        /// <param name="mEmpApprover"></param>
        /// <param name="CallFromHr"></param>
        /// <param name="strEmpStatus"></param>
        public void ShiftTransferFill(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string filterCond, DateTime mTransDate, int mEmpApprover, bool CallFromHr = false, string strEmpStatus = "")
        {
            // Rebuilding sb and clearing SelectParameters first keeps text and positional
            // parameters from an earlier call off this query.
            sb = new StringBuilder();
            mSqlDataSource.SelectParameters.Clear();
            // For each employee, returns the ShiftTrans row with the latest Dt on or before
            // mTransDate. For example, transfers dated the 1st and the 15th, with mTransDate on
            // the 20th, yield the 15th's row. DISTINCT collapses the duplicates that the WorkFlow
            // joins produce when an employee has several approver rows.
            sb.Append(" SELECT distinct ShiftTrans.TransId,  empinfo.emp_code,empinfo.emp_t_code, ");
            sb.Append(" empinfo.emp_name, Shifts.ShiftCode, ShiftTrans.Dt, dailyatten.daylock ");
            sb.Append(" FROM  ShiftTrans inner join empinfo on  ShiftTrans.emp_code = empinfo.emp_code inner join Shifts ");
            sb.Append(" on Shifts.ShiftId = ShiftTrans.ShiftId inner join WorkFlow_EmpInfo on  empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code inner join WorkFlow_Rule ");
            sb.Append(" on WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
            // A left join, so employees without a dailyatten row on mTransDate still appear, with
            // a null daylock.
            sb.Append(" left join dailyatten on empinfo.emp_code = dailyatten.emp_code And (dailyatten.Dt =? OR dailyatten.Dt is null ) ");

            sb.Append(" Where  ShiftTrans.Dt =(SELECT MAX(ShiftTrans.Dt) ");
            sb.Append(" FROM ShiftTrans  WHERE ShiftTrans.emp_code = empinfo.emp_code  AND ShiftTrans.Dt <= ? ) ");
            // Unless called from HR, rows are limited to employees whom mEmpApprover approves
            // above level 1 under the Shift_Change workflow module. CallFromHr=true drops these
            // conditions and their two parameters together, keeping placeholders and parameters in
            // step.
            if (!CallFromHr)
            {
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
            }

            sb.Append(filterCond);

            // Called before ORDER BY so its condition text stays inside the WHERE clause.
            GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo", "");
            sb.Append(" Order by emp_t_code asc ");
            // The placeholder order is dailyatten.Dt, subquery Dt, WorkModule_ID, Apr_Emp_Code, so
            // the parameters go in as p0, p, p1, p2. Both dates carry the same mTransDate.
            Parameter p0 = new Parameter("@TransDate0", TypeCode.DateTime, mTransDate.ToString());
            mSqlDataSource.SelectParameters.Add(p0);
            Parameter p = new Parameter("@TransDate", TypeCode.DateTime, mTransDate.ToString());
            mSqlDataSource.SelectParameters.Add(p);
            if (!CallFromHr)
            {
                // The module id is the Shift_Change enum value converted to int and passed as
                // text, as SqlDataSource parameter values are strings.
                Parameter p1 = new Parameter("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.Shift_Change).ToString());
                Parameter p2 = new Parameter("@Apr_Emp_Code", TypeCode.Int32, mEmpApprover.ToString());

                mSqlDataSource.SelectParameters.Add(p1);
                mSqlDataSource.SelectParameters.Add(p2);
            }

            // This second call, flagged "1", runs after p0 through p2 are already in
            // SelectParameters, whereas the first call ran before any were added.
            GlobalFunctions.SetEmployeeStatus_Paramwise(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo", "1");
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }
        #endregion

        #region "Shift Fill"
        /// <summary>
        /// Shift Fill
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="mFilterCond"></param>
        public void FillShifts(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mFilterCond = "")
        {
            // Returns nothing and swallows any exception, so a failed build leaves the data
            // source's earlier settings in place.
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // Builds a placeholder row (ShiftId 0, a blank code and a date earlier than any
                // shift time) in each provider's own date syntax. Because ORDER BY Intime sorts it
                // first, it heads the list.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // Selecting constants from Shifts yields one identical row per shift. The
                        // UNION collapses them into one, and with an empty Shifts table no
                        // placeholder row appears at all.
                        sb.Append(" select 0 as ShiftId,' ' as ShiftCode , convert(datetime ,'1900-01-01') as  Intime  from Shifts  ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" select 0 as ShiftId,' ' as ShiftCode , convert('1900-01-01',datetime) as  Intime  from Shifts ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" select 0 as ShiftId,' ' as ShiftCode , to_date('30.12.1899', 'dd.MM.YYYY') as  Intime  from Shifts ");
                        break;
                }
                // UNION rather than UNION ALL is what removes the repeated placeholder rows.
                sb.Append(" Union ");

                sb.Append(" select ShiftId, ShiftCode , Intime from Shifts WHERE 1=1 ");

                // mFilterCond is appended raw after "WHERE 1=1", so it must start with " and ",
                // and it filters only the second SELECT, never the placeholder row.
                sb.Append(mFilterCond);
                sb.Append(" order by Intime ");

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception) { }
        }

        #endregion

        #region "Employee Fill"
        /// <summary>
        /// Employee Fill
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="filterCond"></param>
        /// <param name="pFromDate"></param>
        /// <param name="pToDate"></param>
        public void EmpList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string filterCond, string pFromDate = "", string pToDate = "")
        {
            sb = new StringBuilder();
            // Keeps employees active today (joined on or before today and resigning today or
            // later), plus those whose do_resign falls between pFromDate and pToDate or is null.
            // With a range of the 1st to the 31st, someone who resigned on the 10th is kept though
            // no longer active.
            sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name, ");
            sb.Append(" empinfo.emp_code FROM empinfo ");
            sb.Append(" WHERE ((do_resign >=? AND do_join <= ? ) ");
            sb.Append(" OR (do_resign >= ? AND do_resign <= ? or do_resign is null)) ");
            sb.Append(filterCond);
            // The checker filter text goes after filterCond and before ORDER BY, so it joins the
            // WHERE clause.
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            sb.Append(" Order by emp_t_code asc ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.SelectParameters.Clear();
            // The order follows the placeholders: today for do_resign >= ?, today for do_join <=
            // ?, then pFromDate and pToDate for the resignation window, all formatted with
            // GlobalVariable.DateFormat.
            mSqlDataSource.SelectParameters.Add("@do_resign", System.Data.DbType.Date, DateTime.Now.ToString(GlobalVariable.DateFormat));
            mSqlDataSource.SelectParameters.Add("@do_join", System.Data.DbType.Date, DateTime.Now.ToString(GlobalVariable.DateFormat));
            mSqlDataSource.SelectParameters.Add("@do_resign1", System.Data.DbType.Date, pFromDate);
            mSqlDataSource.SelectParameters.Add("@do_resign2", System.Data.DbType.Date, pToDate);

            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        #endregion

        #region "Allocation Shift Fill"
        /// <summary>
        /// Allocation Shift Fill
        /// </summary>
        /// <returns></returns>
        public DataSet ShiftAllocationFill(string filterCond, DateTime mFromDate, DateTime mToDate)
        {
            // Returns a DataSet whose first table lists every ShiftTrans row dated mFromDate
            // through mToDate, both inclusive. When any exist, a second table named dtDayLock
            // lists the employee dates whose attendance has daylock=1.
            sb = new StringBuilder();
            DataSet objDs = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name, Shifts.ShiftCode, ");
            sb.Append(" ShiftTrans.Dt, ShiftTrans.TransId, ShiftTrans.ShiftId, ");
            sb.Append(" empinfo.emp_code FROM ShiftTrans, empinfo, Shifts ");
            sb.Append(" Where ShiftTrans.emp_code = empinfo.emp_code ");
            sb.Append(" And Shifts.ShiftId = ShiftTrans.ShiftId ");
            sb.Append(" And ShiftTrans.Dt >= ? And ShiftTrans.Dt <= ? ");
            // filterCond is appended to both queries, so it may only use columns present in both,
            // such as empinfo's.
            sb.Append(filterCond);

            sb.Append(" Order by emp_t_code, Dt asc ");


            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            // OleDb binds "?" by position, so FromDate must be added before ToDate to match the Dt
            // >= ? and Dt <= ? order. The names do not decide the binding.
            mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
            mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);

            mCmd1.Parameters["@FromDate"].Value = mFromDate;
            mCmd1.Parameters["@ToDate"].Value = mToDate;
            objDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            System.Data.DataTable dtLock = new System.Data.DataTable();

            // The builder is reused for the lock query; the first query's text has already been
            // handed to ExecDataSet.
            sb.Clear();


            sb.Append(" SELECT distinct dailyatten.Dt, daylock, empinfo.emp_t_code, empinfo.emp_name, empinfo.emp_code ");
            sb.Append(" FROM empinfo inner join dailyatten on empinfo.emp_code =dailyatten.emp_code ");
            // filterCond lands after "daylock=1" and ahead of the date range, so it must start
            // with " and ".
            sb.Append(" WHERE daylock=1 ");
            sb.Append(filterCond);
            sb.Append(" and dailyatten.Dt >= ? and dailyatten.Dt <= ? ");
            sb.Append(" Order by emp_t_code, Dt asc ");

            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@Dt1", OleDbType.DBDate);
            mCmd1.Parameters.Add("@Dt2", OleDbType.DBDate);
            mCmd1.Parameters["@Dt1"].Value = mFromDate;
            mCmd1.Parameters["@Dt2"].Value = mToDate;
            dtLock = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

            // dtDayLock is added only when locked days exist, so callers must check for the table
            // before reading it.
            if (dtLock != null)
            {
                if (dtLock.Rows.Count > 0)
                {
                    dtLock.TableName = "dtDayLock";
                    objDs.Tables.Add(dtLock);
                }
            }

            return objDs;
        }

        /// <summary>
        /// Allocation Shift Fill For Cal
        /// </summary>
        /// <returns></returns>
        public DataSet ShiftAllocationFillForCal(string filterCond, DateTime mFromDate, DateTime mToDate)
        {
            // Runs the same ShiftTrans query as ShiftAllocationFill, adding each shift's InTime
            // and OutTime, but without the day-lock table.
            sb = new StringBuilder();
            DataSet objDs = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            sb.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name, Shifts.ShiftCode, ");
            sb.Append(" ShiftTrans.Dt, ShiftTrans.TransId, ShiftTrans.ShiftId, ");

            sb.Append(" empinfo.emp_code, Shifts.InTime, Shifts.OutTime FROM ShiftTrans, empinfo, Shifts ");
            sb.Append(" Where ShiftTrans.emp_code = empinfo.emp_code ");
            sb.Append(" And Shifts.ShiftId = ShiftTrans.ShiftId ");
            sb.Append(" And ShiftTrans.Dt >= ? And ShiftTrans.Dt <= ? ");
            sb.Append(filterCond);

            sb.Append(" Order by emp_t_code, Dt asc ");


            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
            mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);

            mCmd1.Parameters["@FromDate"].Value = mFromDate;
            mCmd1.Parameters["@ToDate"].Value = mToDate;

            objDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            return objDs;
        }

        #endregion

        #region " Shift Transfer"
        /// <summary>
        /// Shift Transfer
        /// </summary>
        /// <param name="NewShift"></param>
        /// <param name="NewSatShift"></param>
        /// <param name="mDate"></param>
        /// <param name="TransIds"></param>
        public void ShiftTransfer(int NewShift, int NewSatShift, DateTime mDate, string TransIds)
        {
            // Moves every ShiftTrans row in the comma-separated TransIds to NewShift, NewSatShift
            // and date mDate, all in one UPDATE.
            BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();
            try
            {
                string[] mIdList = TransIds.Split(',');
                for (int i = 0; i < mIdList.Length; i++)
                {
                    // Each id passes through Convert.ToInt32, so the IN list holds only integer
                    // text; "12, 15" becomes "12,15". An empty or non-numeric entry throws, skips
                    // the update and lands in ex.
                    mIdList[i] = Convert.ToInt32(mIdList[i].Trim()).ToString();
                }
                sb.Append(" UPDATE ShiftTrans SET ShiftId=?, SaturdayShiftId=?, Dt=? Where TransId in (");
                sb.Append(string.Join(",", mIdList));
                sb.Append(")");
                mCmd1.Parameters.Clear();
                // Added in the order of the three SET placeholders. The TransIds go into the SQL
                // text, not into parameters.
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                mCmd1.Parameters["@ShiftId"].Value = NewShift;
                mCmd1.Parameters["@SaturdayShiftId"].Value = NewSatShift;
                mCmd1.Parameters["@Dt"].Value = mDate;
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception exc)
            {
                ex = exc;
            }
        }

        #endregion " Shift Transfer"

        #region "Shift Transfer EmpWise"
        /// <summary>
        /// Shift Transfer EmpWise
        /// </summary>
        /// <param name="TransIds"></param>
        public void ShiftTransfer(string TransIds)
        {
            // Each comma-separated entry has the form TransId~emp_code~date, and entries that do
            // not split into exactly three parts are skipped. The target shift and date come from
            // mShiftId, mSaturdayShiftId and mDt, not from the entry.
            BraneBex.GetCommand(ref mCmd1);
            string[] mSplitString = new string[] { "," };
            string[] mEmpSplit = new string[] { "~" };
            sb = new StringBuilder();
            try
            {
                string[] ShiftArr = TransIds.Split(mSplitString, StringSplitOptions.None);
                for (int i = 0; i <= ShiftArr.Length - 1; i++)
                {
                    string[] empArr = ShiftArr[i].Split(mEmpSplit, StringSplitOptions.None);
                    if (empArr.Length == 3)
                    {

                        // Clears Emp_code_Alt on the employee's rows for mDt before the new shift
                        // is written.
                        sb.Clear();
                        sb.Append(" Update ShiftTrans Set Emp_code_Alt = null");
                        sb.Append(" where emp_code = ? and Dt = ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(empArr[1]);
                        mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = mDt;
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        {
                            // If the entry's date is a valid date equal to mDt's date, the
                            // existing row named by empArr[0] is updated in place. Otherwise,
                            // including when the date is unparsable, a new row is inserted at mDt.
                            if (Information.IsDate(empArr[2].ToString()) && (DateTime)(mDt.Date) == Convert.ToDateTime(empArr[2].ToString()))
                            {
                                mCmd1.Parameters.Clear();
                                sb.Remove(0, sb.Length);

                                sb.Append(" UPDATE ShiftTrans SET emp_code=?, ShiftId = ?, SaturdayShiftId = ?, ");
                                sb.Append(" Dt = ? Where TransId = ? ");

                                mTransId = Convert.ToInt32(empArr[0]);
                            }
                            else
                            {

                                sb.Remove(0, sb.Length);

                                sb.Append("Insert into ShiftTrans (emp_code,ShiftId,SaturdayShiftId,Dt,TransId) ");
                                sb.Append(" Values (?, ?, ?, ?, ?) ");

                                // The inserted row's TransId comes from DbCommon.GetMaxID for
                                // ShiftTrans.TransId and is kept in mTransId.
                                mTransId = WebConnection.DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                            }
                        }

                        // Both statements list emp_code, ShiftId, SaturdayShiftId, Dt and TransId
                        // in the same order, so one parameter set serves either branch.
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@TransId", OleDbType.Integer);

                        mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(empArr[1]);
                        mCmd1.Parameters["@ShiftId"].Value = mShiftId;
                        mCmd1.Parameters["@SaturdayShiftId"].Value = mSaturdayShiftId;
                        mCmd1.Parameters["@Dt"].Value = mDt;
                        mCmd1.Parameters["@TransId"].Value = mTransId;
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        // Attendance for this employee on mDt is recalculated after each entry, so
                        // it reflects the new shift.
                        DailyAttendance objDt = new DailyAttendance(mProvider);
                        objDt.ReCalculateAttendance(mDt, mDt, " and empinfo.emp_code in (" + empArr[1].ToString() + ") AND  1=1 ", true);
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception ends the loop. Entries already written stay in place, and the
                // exception is kept in ex.
                ex = exc;
            }
        }

        #endregion "Shift Transfer EmpWise"

        #region " Shift Allocation"
        /// <summary>
        /// Shift Allocation
        /// </summary>
        /// <param name="pShiftId"></param>
        /// <param name="pSaturdayShiftId"></param>
        /// <param name="pEmpCode"></param>
        /// <param name="pDt"></param>
        /// <returns></returns>
        public bool ShiftAllocation(int pShiftId, int pSaturdayShiftId, int pEmpCode, DateTime pDt)
        {
            // Sets one employee's shift for pDt. It updates the existing ShiftTrans row if one
            // exists, otherwise inserts a new one, then recalculates that day's attendance.
            // Returns true on success and false on any exception.
            System.Data.Common.DbDataReader mODR = null;
            bool flag = false;

            BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();
            try
            {
                sb.Remove(0, sb.Length);
                sb.Append("select shiftid from shifttrans where emp_code=? and dt=? ");
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@Dt"].Value = pDt;
                mCmd1.CommandText = sb.ToString();
                mODR = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // flag records only whether any row exists for this employee and date; the shift
                // read is not used.
                if (mODR.HasRows) { flag = true; }
                else { flag = false; }
                mODR.Close();

                if (flag == false)
                {
                    sb.Remove(0, sb.Length);

                    sb.Append("Insert into ShiftTrans (ShiftId,SaturdayShiftId,emp_code,Dt,TransId) ");
                    sb.Append(" Values (?, ?, ?, ?, ?) ");

                    // Only the insert needs a new TransId, taken from DbCommon.GetMaxID.
                    mTransId = WebConnection.DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" UPDATE ShiftTrans SET ShiftId = ?, SaturdayShiftId = ? ");
                    sb.Append("  Where emp_code = ? and Dt = ? ");
                }

                // The insert columns and the update placeholders share the order ShiftId,
                // SaturdayShiftId, emp_code, Dt, so the same four parameters serve both. TransId
                // comes fifth and only for the insert.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SaturdayShiftId", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                if (flag == false)
                {
                    mCmd1.Parameters.Add("@TransId", OleDbType.Integer);
                }

                mCmd1.Parameters["@ShiftId"].Value = pShiftId;
                mCmd1.Parameters["@SaturdayShiftId"].Value = pSaturdayShiftId;
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@Dt"].Value = pDt;
                if (flag == false)
                {
                    mCmd1.Parameters["@TransId"].Value = mTransId;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // Recalculates attendance for just this employee and pDt, after the write has
                // succeeded.
                DailyAttendance objDt = new DailyAttendance(mProvider);
                objDt.ReCalculateAttendance(pDt, pDt, " and empinfo.emp_code in (" + pEmpCode + ") AND  1=1 ", true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the reader if an exception struck while it was still open.
                if (mODR != null)
                {
                    if (!mODR.IsClosed) { mODR.Close(); }
                }
            }
        }

        #endregion " Shift Allocation"

        #region " Fill Leave"

        /// <summary>
        /// Shared result table for LeaveFill and ShiftFill; each call replaces it with a new table,
        /// or with null on failure.
        /// </summary>
        private DataTable dt = null;
        /// <summary>
        /// Fill Leave
        /// </summary>
        /// <param name="LeaveFromDt"></param>
        /// <param name="LeavetoDt"></param>
        /// <returns></returns>
        public DataTable LeaveFill(DateTime LeaveFromDt, DateTime LeavetoDt)
        {
            // Returns approved (AppStatus 'A') leave records with no RefTransNo that lie wholly
            // within the range. With the 1st to the 31st, a leave from the 3rd to the 5th is
            // returned, but one from the 30th to the 2nd is not, since its ToDate exceeds the
            // bound. Returns null if the query throws.
            sb = new StringBuilder();
            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select emp_code,FromDate, ToDate, UserAppType from LeaveTrans");
                sb.Append(" where AppStatus='A' and RefTransNo is Null ");
                sb.Append(" And LeaveTrans.FromDate >= ? And LeaveTrans.ToDate <= ? ");

                mCmd1.Parameters.Clear();
                // Added in placeholder order: the FromDate bound first, then the ToDate bound.
                mCmd1.Parameters.Add("@FromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate1", OleDbType.DBDate);

                mCmd1.Parameters["@FromDate1"].Value = LeaveFromDt;
                mCmd1.Parameters["@ToDate1"].Value = LeavetoDt;

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception) { dt = null; }
            return dt;
        }

        #endregion " Fill Leave"

        #region " Fill Shift"

        /// <summary>
        /// Fill Shift
        /// </summary>
        /// <param name="empcode"></param>
        /// <param name="mFromDate"></param>
        /// <param name="mToDate"></param>
        /// <returns></returns>
        public DataTable ShiftFill(int empcode, DateTime mFromDate, DateTime mToDate)
        {
            // Returns the shift code for each date from mFromDate to mToDate, both inclusive, on
            // which empcode has a ShiftTrans row, ordered by date. Returns null if the query
            // throws.
            sb = new StringBuilder();
            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT ShiftTrans.emp_code, Shifts.ShiftCode, ShiftTrans.Dt ");
                sb.Append(" FROM ShiftTrans, Shifts ");
                sb.Append(" where ShiftTrans.emp_code =? and ShiftTrans.Dt >=? and ShiftTrans.Dt <=? ");
                sb.Append(" and Shifts.ShiftId = ShiftTrans.ShiftId ");
                sb.Append(" ORDER by ShiftTrans.Dt ");

                mCmd1.Parameters.Clear();
                // emp_code, frmdt and todt are added in the order of the three placeholders in the
                // WHERE clause.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@frmdt", OleDbType.Date);
                mCmd1.Parameters.Add("@todt", OleDbType.Date);

                mCmd1.Parameters["@emp_code"].Value = empcode;
                mCmd1.Parameters["@frmdt"].Value = mFromDate;
                mCmd1.Parameters["@todt"].Value = mToDate;

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception) { dt = null; }
            return dt;
        }
        #endregion " Fill Shift"

    }
}
