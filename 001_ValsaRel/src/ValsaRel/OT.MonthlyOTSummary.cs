/*
 * Builds the monthly overtime summary: for each active employee with checker 'Y' in a date range
 * it totals the daily attendance hours, rounds the overtime by the rule of the employee's latest
 * shift, and stores the result through SaveMonthlyAttenOT. MonthlySummaryGenerationExecute starts
 * the run on a background thread, and progress arrives through MnthlySummGennProggChanged, with -1
 * for failure and 100 at the end. The methods share instance state: mCmd1 and sb are reused by
 * every query, and the hour fields filled by CallFill or by the aggregate query are what
 * SaveMonthlyAttenOT writes. The file also inserts one EmpHrsData row from instance fields and
 * configures a data source listing the selectable OT months.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;


namespace ValsaRel
{
    public partial class OT
    {
        /// <summary>
        /// Inserts one EmpHrsData row built only from instance fields; returns true once the
        /// statement runs, without checking the row count, and false after logging any exception.
        /// </summary>
        public bool SaveEmpHrsData()
        {
            try
            {
                sb = new StringBuilder();
                // A new command on mCon is used here instead of the shared command.
                mCmd1 = new OleDbCommand();
                mCmd1.Connection = mCon;

                int mSrno = 0;
                sb.Append(" INSERT INTO EmpHrsData (SrNo,ED_ReqId,ED_Emp_code,ED_dt,ED_OtHrsByHOD,ED_AppStatus,ED_IsEditable,ED_Remark, ");
                sb.Append(" ED_AprFeedbck,ED_ReqDt,ED_AprDt,ED_hod_empCode,ED_AprOTHrs,ED_InOTHrsActual,ED_OutOTHrsActual, ");
                sb.Append(" ED_OTHrsActual,ED_InOTHrsByEMP,ED_OutOTHrsByEMP,ED_OTHrsByEMP,ED_InOTHrsByHOD,ED_OutOTHrsByHOD, ");
                sb.Append(" ED_AprInOTHrs,ED_AprOutOTHrs,ED_OTCategoryId,ED_COPlusHrsEmp,ED_COPlusHrsHOD,ED_Action,ED_AccessPageName,");
                sb.Append(" ED_ActionEmpCode,ED_ActionEmpRole,ED_ApproverAction,ED_Actiondate) ");
                // 32 placeholders in five groups that mirror the five column lines above: 8, 7, 6,
                // 7 and 4.
                sb.Append(" VALUES (?,?,?,?,?,?,?,?, ");
                sb.Append(" ?,?,?,?,?,?,?, ");
                sb.Append(" ?,?,?,?,?,?, ");
                sb.Append(" ?,?,?,?,?,?,?, ");
                sb.Append(" ?,?,?,?) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mSrno = DbCommon.GetMaxID("EmpHrsData", "SrNo", mProvider);
                // Parameters are bound by position, so this Add order must follow the column list
                // exactly; values are then assigned by name, so the names only need to be unique.
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@ReqId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@OtHrsByHOD", OleDbType.Double);
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AprFeedbck", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ReqDt", OleDbType.Date);
                mCmd1.Parameters.Add("@AprDt", OleDbType.Date);
                mCmd1.Parameters.Add("@hod_empCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@AprOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@InOTHrsActual", OleDbType.Double);
                mCmd1.Parameters.Add("@OutOTHrsActual", OleDbType.Double);
                mCmd1.Parameters.Add("@OTHrsActual", OleDbType.Double);
                mCmd1.Parameters.Add("@InOTHrsByEMP", OleDbType.Double);
                mCmd1.Parameters.Add("@OutOTHrsByEMP", OleDbType.Double);
                mCmd1.Parameters.Add("@OTHrsByEMP", OleDbType.Double);
                mCmd1.Parameters.Add("@InOTHrsByHOD", OleDbType.Double);
                mCmd1.Parameters.Add("@OutOTHrsByHOD", OleDbType.Double);
                mCmd1.Parameters.Add("@AprInOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@AprOutOTHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@OTCategoryId", OleDbType.Integer);
                mCmd1.Parameters.Add("@COPlusHrsEmp", OleDbType.Double);
                mCmd1.Parameters.Add("@COPlusHrsHOD", OleDbType.Double);
                mCmd1.Parameters.Add("@Action", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AccessPageName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ActionEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@ActionEmpRole", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ApproverAction", OleDbType.Integer);
                mCmd1.Parameters.Add("@Actiondate", OleDbType.DBTimeStamp);

                mCmd1.Parameters["@SrNo"].Value = mSrno;
                mCmd1.Parameters["@ReqId"].Value = ReqId;
                mCmd1.Parameters["@Emp_code"].Value = EmpCode;
                mCmd1.Parameters["@dt"].Value = App_date;
                mCmd1.Parameters["@OtHrsByHOD"].Value = OtHrsByHOD;
                mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                mCmd1.Parameters["@IsEditable"].Value = IsEditable;
                mCmd1.Parameters["@Remark"].Value = Remark;
                mCmd1.Parameters["@AprFeedbck"].Value = Appr_Remark;
                mCmd1.Parameters["@ReqDt"].Value = ReqDt;
                mCmd1.Parameters["@AprDt"].IsNullable = true;
                // A missing approval date is stored as NULL rather than a default date.
                if (AprDt.HasValue == false)
                {
                    mCmd1.Parameters["@AprDt"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@AprDt"].Value = AprDt;
                }
                mCmd1.Parameters["@hod_empCode"].IsNullable = true;
                // A code of 0 is stored as NULL; any other value is stored as given.
                if (hod_empCode == 0)
                {
                    mCmd1.Parameters["@hod_empCode"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@hod_empCode"].Value = hod_empCode;
                }

                mCmd1.Parameters["@AprOTHrs"].Value = AprOTHrs;
                mCmd1.Parameters["@InOTHrsActual"].Value = InOTHrsActual;
                mCmd1.Parameters["@OutOTHrsActual"].Value = OutOTHrsActual;
                mCmd1.Parameters["@OTHrsActual"].Value = OTHrsActual;
                mCmd1.Parameters["@InOTHrsByEMP"].Value = InOTHrsByEMP;
                mCmd1.Parameters["@OutOTHrsByEMP"].Value = OutOTHrsByEMP;
                mCmd1.Parameters["@OTHrsByEMP"].Value = OTHrsByEMP;
                mCmd1.Parameters["@InOTHrsByHOD"].Value = InOTHrsByHOD;
                mCmd1.Parameters["@OutOTHrsByHOD"].Value = OutOTHrsByHOD;
                mCmd1.Parameters["@AprInOTHrs"].Value = AprInOTHrs;
                mCmd1.Parameters["@AprOutOTHrs"].Value = AprOutOTHrs;

                mCmd1.Parameters["@OTCategoryId"].IsNullable = true;
                // A null category is stored as NULL instead of being passed through.
                if (OTCategoryId == null)
                {
                    mCmd1.Parameters["@OTCategoryId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OTCategoryId"].Value = OTCategoryId;
                }

                mCmd1.Parameters["@COPlusHrsEmp"].Value = COPlusHrsEmp;
                mCmd1.Parameters["@COPlusHrsHOD"].Value = COPlusHrsHOD;
                mCmd1.Parameters["@Action"].Value = Action;
                mCmd1.Parameters["@AccessPageName"].Value = AccessPageName;
                mCmd1.Parameters["@ActionEmpCode"].Value = ActionEmpcode;
                mCmd1.Parameters["@ActionEmpRole"].Value = ActionEmpRole;
                mCmd1.Parameters["@ApproverAction"].Value = ApprAction;
                mCmd1.Parameters["@Actiondate"].Value = ActionDateTime;

                objDB.ExecNonQuery(mCmd1.CommandText,mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                // The log folder is resolved through the current HTTP request before the exception
                // is written.
                GlobalFunctions.LogFilePath = HttpContext.Current.Server.MapPath("~/ErrorInfo/");
                GlobalFunctions.WriteLog(ex, "Time", "OT");
                return false;
            }
        }

        public void FillOTMonths(ref SqlDataSource mSqlDataSource1, string mFilterCond)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" Select OTFromDate AS FromDate , OTToDate AS ToDate , Mnth AS Month , Year ");
                sb.Append(" From Month ");
                // Only months whose OT period starts on or after the earliest date in
                // DailyAttenView are offered, newest first; mFilterCond follows this condition, so
                // it must be empty or start with AND.
                sb.Append(" Where OTFromDate >= ( Select Min(Dt) FROM DailyAttenView) ");
                sb.Append(mFilterCond);
                sb.Append(" Order By OTFromDate Desc ");

                // The query has no placeholders, so old select parameters are cleared; provider
                // and connection string come from this instance.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();

                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                // Errors are kept in ex and the data source keeps whatever settings were already
                // applied.
                this.ex = ex;
            }
        }


        /// <summary>
        /// Receives a percentage for each processed employee, 100 at the end of a run, and -1
        /// whenever the run fails.
        /// </summary>
        public event MnthlySummGennProgess MnthlySummGennProggChanged;
        public bool MonthlySummaryGenerationExecute(int pMnthYear, DateTime pFromDate, DateTime pToDate, string pFilter)
        {
            try
            {
                // BeginInvoke runs MonthlyOTSummaryGeneration on a thread-pool thread and returns
                // at once; the run's outcome reaches callers only through the event, errorMsg and
                // ex.
                MonthlySummaryGenerationInvoker sumInvoker = new MonthlySummaryGenerationInvoker(MonthlyOTSummaryGeneration);
                sumInvoker.BeginInvoke(pMnthYear, pFromDate, pToDate, pFilter, null, null);
                // errorMsg is read just after the run is started; failures of the run itself
                // arrive later through the event.
                if (Convert.ToString(errorMsg ?? "").Trim() == string.Empty)
                {
                    return true;
                }
                else
                {
                    MnthlySummGennProggChanged(this, -1);
                    return false;
                }
            }
            catch (Exception)
            {
                // Only a failure to start the background call ends up here.
                errorMsg = "Failed to invoke Monthly Summary Generation Process.";
                MnthlySummGennProggChanged(this, -1);
                return false;
            }
        }

        /// <summary>
        /// Loads shifts, current shift assignments and the employee list once. Then, for each
        /// employee, it loads or zeroes the stored totals, aggregates DailyAtten between pFromDate
        /// and pToDate, rounds the OT hours and saves. Returns false and reports -1 when no
        /// employee matches, when a save sets errorMsg, or on an exception.
        /// </summary>
        public bool MonthlyOTSummaryGeneration(int pMnthYear, DateTime pFromDate, DateTime pToDate, string pFilter)
        {

            DbDataReader mDataReader1 = null;

            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                bool Flag = true;
                DataTable dt1 = new DataTable();
                DataView dv1 = dt1.DefaultView;

                DataTable dt2 = new DataTable();
                DataView dv2 = dt2.DefaultView;

                DataTable dt4 = new DataTable();

                int latemarkCL = 0, latemarkLWP = 0, RoundOff = 0;
                decimal GenPercetageDone = 0;

                string strLateType = "";

                string[] LwLtArr;

                string strNewField = "";


                /*
                Default Settings - from "User Setup" Database
                ---------------------------------------------
               */
                HRUserSetup.PayslipUserSetUp DefSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
                DefSetup.GetOtherSett();
                DefSetup.GetDefaultSett();

                latemarkCL = DefSetup.LatemarkCL;
                latemarkLWP = DefSetup.LatemarkLWP;

                strLateType = Convert.ToString(DefSetup.LtLeaveType ?? "");

                // A null setting becomes an empty string, so Split yields one empty element rather
                // than an empty array.
                LwLtArr = strLateType.Split(',');



                // Shifts
                mCmd1.CommandText = "SELECT * FROM Shifts";
                mCmd1.Parameters.Clear();
                // All shifts are loaded once so each employee's OtRoundOff can be looked up in
                // memory through dv1.
                dt1 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dv1 = new DataView(dt1);


                //===========Shift =================
                sb.Clear();
                // Gives, per employee and shift, the latest assignment date on or before pToDate;
                // descending order puts the most recently assigned shift first for each employee.
                sb.Append(" SELECT MAX(shiftTrans.Dt) AS MAXDATE,shiftTrans.emp_code,shiftid ");
                sb.Append(" FROM shiftTrans ");
                sb.Append(" WHERE shiftTrans.Dt <= ? ");
                sb.Append(" GROUP BY shiftTrans.emp_code,shiftid ");
                sb.Append(" ORDER BY MAX(shiftTrans.Dt) DESC  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = pToDate;
                dt2 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dv2 = new DataView(dt2);

                //Employee List
                sb.Clear();
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, empinfo.emp_code,empinfo.do_join,");
                sb.Append(" empinfo.do_left,empinfo.wklyOff,empinfo.do_resign, ");
                sb.Append(" empgrade.GradeId, empBranch.BranchId, empdept.DeptID ");
                sb.Append(" FROM empinfo  ");
                sb.Append(" Inner Join empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" Inner Join empBranch on empinfo.br_code = empBranch.branch ");
                sb.Append(" Inner join empdept on Empinfo.dept = empdept.dept ");
                // An employee is included when they joined on or before pToDate and left on or
                // after pFromDate, so being active for part of the period is enough; pFilter
                // follows checker='Y' and must be empty or start with a connector.
                sb.Append(" WHERE do_left >= ? and do_join <= ? and empinfo.checker='Y' ");
                sb.Append(pFilter);
                sb.Append(" ORDER BY empinfo.emp_t_code ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = pToDate;
                dt4 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // Set once here because SaveMonthlyAttenOT reads mnth_year from the instance for
                // every employee.
                mnth_year = pMnthYear;
                if (dt4.Rows.Count == 0)
                {
                    errorMsg = "No employee found, Can not generate Monthly OT Summary";
                    MnthlySummGennProggChanged(this, -1);
                    return false;
                }


                for (int i = 0; i < dt4.Rows.Count; i++)
                {
                    // An existing row is read back first, which also sets srno; otherwise the hour
                    // fields are zeroed so values from the previous employee cannot carry over.
                    if (IsRecordExistsInMonthlyAttenOT(Convert.ToInt32(dt4.Rows[i]["emp_code"]), pMnthYear, ref mCmd1) == true)
                    {
                        CallFill(Convert.ToInt32(dt4.Rows[i]["emp_code"]),
                            pMnthYear,
                            ref mCmd1
                            );
                    }
                    else
                    {
                        MonthlyNOtHrs = 0;
                        MonthlyAttenOTHrs = 0;
                        ActOTHrs = 0;
                        EffectiveHrsOT = 0;
                        AT9 = 0;
                        AT10 = 0;
                    }

                    // With no Sort set, dv2 keeps the query's descending date order, so dv2[0] is
                    // this employee's latest shift; no assignment, or a shift missing from Shifts,
                    // gives RoundOff 0 and no rounding.
                    dv2.RowFilter = " emp_code = " + dt4.Rows[i]["emp_code"];
                    if (dv2.Count > 0)
                    {
                        dv1.RowFilter = " ShiftId = " + Conversion.Val(Convert.ToString(dv2[0]["shiftid"]));
                        if (dv1.Count > 0)
                        {
                            // Conversion.Val turns a blank or NULL OtRoundOff into 0.
                            RoundOff = Convert.ToInt32(Conversion.Val(Convert.ToString(dv1[0]["OtRoundOff"])));
                        }
                        else
                        {
                            RoundOff = 0;
                        }
                    }
                    else
                    {
                        RoundOff = 0;
                    }


                    string strAggregateFun = "";
                    strNewField = "";
                    // Picks the per-row function and the outer function by database type; type 2
                    // uses schema-qualified names.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            strAggregateFun = "[dbo].[InMinutes]($field$)";
                            strNewField = "[dbo].[InHours]";
                            break;
                        case 3:
                        case 4:
                            strAggregateFun = "InMinutes($field$)";
                            strNewField = "InHours";
                            break;
                    }

                    sb.Clear();

                    sb.Append(" select Sum(LateMark) as LateMark,sum(Co_plus_credit) as COCredit, ");
                    // $field$ is replaced per column, so for type 3 this becomes InHours(
                    // Sum(InMinutes(TotHrs))) after dbHourFormula is substituted: each day's value
                    // passes through InMinutes, the results are summed, and the total passes
                    // through InHours.
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "TotHrs") + ")) as TotHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "LateHrs") + ")) as LateHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "EarlyHrs") + ")) as EarlyHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "ExtraHrs") + ")) as ExtraHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "OtHrs") + ")) as OtHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "nOtHrs") + ")) as nOtHrs, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "EffectiveHrsShift") + ")) as EffectiveHrsShift, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "EffectiveHrsOT") + ")) as EffectiveHrsOT, ");
                    sb.Append("Sum(CompMinHrs) as CompMinHrs, ");
                    // wklyOffHrs adds TotHrs only for days where either DAType column is 'PHP' or
                    // 'WOP'; PHPHrs counts only 'PHP' days; every other day adds 0.
                    sb.Append("dbHourFormula(  Sum(Case when ( Datype1 ='PHP' or DAType1 = 'WOP' or Datype2 ='PHP' or DAType2 = 'WOP' ) then "
                            + strAggregateFun.Replace("$field$", "TotHrs") + " else 0 end)) as wklyOffHrs, ");

                    sb.Append("dbHourFormula(  Sum(Case when ( Datype1 ='PHP' or Datype2 ='PHP' ) then "
                            + strAggregateFun.Replace("$field$", "TotHrs") + " else 0 end)) as PHPHrs, ");

                    sb.Append(" Sum(AF1) as AF1, Sum(AF2) as AF2, Sum(AF3) as AF3, Sum(AF4) as AF4, ");
                    sb.Append(" Sum(AF5) as AF5, Sum(AF6) as AF6, Sum(AF7) as AF7, Sum(AF8) as AF8,  ");
                    sb.Append(" Sum(AF9) as AF9, Sum(AF10) as AF10, ");

                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT1") + " )) as AT1, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT2") + " )) as AT2, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT3") + " )) as AT3, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT4") + " )) as AT4, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT5") + " )) as AT5, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT6") + " )) as AT6, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT7") + " )) as AT7, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT8") + " )) as AT8, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT9") + " )) as AT9, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "AT10") + " )) as AT10, ");
                    sb.Append("dbHourFormula( Sum(" + strAggregateFun.Replace("$field$", "ActOTHrs") + " )) as ActOTHrs ");
                    sb.Append(" ,Sum(InLatemark) as InLatemark, Sum(OutLatemark) as OutLatemark ");
                    sb.Append(" from DailyAtten");
                    sb.Append(" WHERE DailyAtten.emp_code= ? ");
                    sb.Append(" and DailyAtten.Dt >= ? and DailyAtten.Dt <= ? ");

                    // Substituting after the whole statement is built lets one placeholder name
                    // serve every column.
                    sb = sb.Replace("dbHourFormula", strNewField);

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dt4.Rows[i]["emp_code"]);
                    mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = pToDate;
                    mDataReader1 = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    // An aggregate without GROUP BY returns one row even when no DailyAtten rows
                    // fall in range; the sums are then NULL, Convert.ToString gives an empty
                    // string and Val gives 0, so the six fields become 0 instead of keeping the
                    // values from CallFill.
                    if (mDataReader1.HasRows == true)
                    {
                        while (mDataReader1.Read())
                        {
                            MonthlyAttenOTHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["OtHrs"])));
                            ActOTHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["ActOTHrs"])));
                            EffectiveHrsOT = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["EffectiveHrsOT"])));
                            AT9 = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["AT9"])));
                            AT10 = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["AT10"])));
                            MonthlyNOtHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader1["nOtHrs"])));

                        }
                    }
                    // Closed before the next statement runs on the shared command.
                    mDataReader1.Close();


                    // Only ot_hours is rounded, by its fractional part: 5.2 becomes 5.3, 5.45
                    // becomes 6, and 5.0, 5.3 and 5.7 stay as they are.
                    if (RoundOff == 1) //Round off to 0.3 and 0.6
                    {
                        if (Convert.ToDecimal(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) > 0 &&
                            Conversion.Val(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) <= 0.3)
                            MonthlyAttenOTHrs = Convert.ToDecimal(decimal.Floor(MonthlyAttenOTHrs) + Convert.ToDecimal(0.3));
                        else if (Conversion.Val(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) > 0.3 &&
                            Conversion.Val(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) < 0.6)
                            MonthlyAttenOTHrs = decimal.Floor(MonthlyAttenOTHrs) + 1;
                    }
                    else if (RoundOff == 2) //Always Round off to 0.6
                    {
                        // Any fraction above 0 and below 0.6 goes up to the next whole hour: 5.2
                        // and 5.55 both become 6, while 5.6 and 5.9 stay.
                        if (Convert.ToDecimal(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) > 0 &&
                            Conversion.Val(MonthlyAttenOTHrs - decimal.Floor(MonthlyAttenOTHrs)) < 0.6)
                            MonthlyAttenOTHrs = decimal.Floor(MonthlyAttenOTHrs) + 1;
                    }


                    // EmpCode must be set before the save, which uses it for the lookup and the
                    // WHERE clause.
                    EmpCode = Convert.ToInt32(dt4.Rows[i]["emp_code"]);

                    SaveMonthlyAttenOT(ref mCmd1);

                    // The +10 offset starts the bar above zero: with 50 employees the first report
                    // is 10/60×100 ≈ 16.67, sent as 17, and the last is 59/60×100 ≈ 98.33, sent as
                    // 98; the ratio stays below 1 inside the loop, so the closing 100 is always
                    // sent.
                    GenPercetageDone = (((i + 10) / Convert.ToDecimal(dt4.Rows.Count + 10)) * 100);
                    MnthlySummGennProggChanged(this, Convert.ToInt32(GenPercetageDone));

                    // SaveMonthlyAttenOT signals failure only through errorMsg; a non-empty value
                    // stops the loop, reports -1 and makes the method return false.
                    if (Convert.ToString(errorMsg ?? "").Trim() != string.Empty)
                    {
                        MnthlySummGennProggChanged(this, -1);
                        Flag = false;
                        break;
                    }
                }

                if (GenPercetageDone < 100)
                    MnthlySummGennProggChanged(this, 100);

                return Flag;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                // The exception is kept in ex while errorMsg gets a fixed message.
                errorMsg = "Some error occured while genrating Monthly OT Summary.";
                MnthlySummGennProggChanged(this, -1);
                return false;
            }
            finally
            {
                // Closes a reader left open when an exception was thrown between ExecReader and
                // Close.
                if (mDataReader1 != null)
                {
                    if (!mDataReader1.IsClosed)
                    {
                        mDataReader1.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Check if the record exists in MonthlyAttenOT
        /// </summary>
        /// <param name="pEmpCode"></param>
        /// <param name="pMnthYr"></param>
        /// <param name="mCmd1"></param>
        /// <returns></returns>
        public bool IsRecordExistsInMonthlyAttenOT(int pEmpCode, int pMnthYr, ref OleDbCommand mCmd1)
        {

            DbDataReader mDataReader = null;
            bool Flag = false;
            try
            {
                // Reuses the caller's command and replaces the shared sb, so callers must rebuild
                // both afterwards, as SaveMonthlyAttenOT and CallFill do.
                sb = new StringBuilder();

                sb.Append(" SELECT emp_code from MonthlyAttenOT where emp_code=? and mnth_year=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pEmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@pMnthYr", OleDbType.Integer).Value = pMnthYr;

                mCmd1.CommandText = sb.ToString();

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Any returned row counts, so duplicates for one employee and month also give
                // true.
                if (mDataReader.HasRows == true)
                {
                    Flag = true;
                }
                mDataReader.Close();
                return Flag;
            }
            catch (Exception ex)
            {
                // A failed lookup returns false, which callers treat as no existing row and so
                // take the insert or zeroing path.
                this.ex = ex;
                return Flag;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Fill the OT values from MonthlyAttenOT
        /// </summary>
        /// <param name="pEmpCode"></param>
        /// <param name="pMnthYear"></param>
        /// <param name="mCmd1"></param>
        public void CallFill(
            int pEmpCode,
            int pMnthYear,
            ref OleDbCommand mCmd1 
            )
        {

            DbDataReader mDataReader = null;

            try
            {
                sb = new StringBuilder();
                sb = new StringBuilder();

                // Reads the stored totals for one employee and month into the same fields that the
                // aggregate and SaveMonthlyAttenOT use.
                sb.Append(" Select  srno, emp_code, mnth_year");
                sb.Append(", ot_hours, ActOTHrs, EffectiveOTHrs, AT9");
                sb.Append(", AT10, nOTHrs ");
                sb.Append(" from MonthlyAttenOT ");
                sb.Append(" where emp_code= ? and mnth_year =? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@MnthYear", OleDbType.Integer).Value = pMnthYear;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first row is read; when there is none, the hour fields, srno, EmpCode
                // and mnth_year keep their previous values.
                if (mDataReader.HasRows == true)
                {
                    mDataReader.Read();

                    srno = Convert.ToInt32(mDataReader["srno"]);
                    MonthlyAttenOTHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["ot_hours"])));
                    ActOTHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["ActOTHrs"])));
                    EffectiveHrsOT = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["EffectiveOTHrs"])));
                    AT9 = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["AT9"])));
                    AT10 = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["AT10"])));
                    MonthlyNOtHrs = Convert.ToDecimal(Conversion.Val(Convert.ToString(mDataReader["nOTHrs"])));

                    EmpCode = pEmpCode;
                    mnth_year = pMnthYear;

                }
                mDataReader.Close();
            }
            catch (Exception ex)
            {
                // Errors are stored in ex, and fields already assigned before the failure keep
                // their new values.
                this.ex = ex;
            }
            finally
            {
                if (mDataReader != null)
                    if (!mDataReader.IsClosed) mDataReader.Close();
            }
        }
    }
}
