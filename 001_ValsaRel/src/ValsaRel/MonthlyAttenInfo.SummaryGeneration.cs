/*
 * Builds the monthly attendance summary for every matching employee over one period and reports
 * progress as a percentage, with -1 meaning failure. It loads shift rules and the employee list
 * once. Then, for each employee, it resets the counters, sums daily attendance portions and hour
 * totals, turns late marks into leave, leave without pay or absence, and backs out leave approved
 * after the month was processed. It also adds leave days that fall before the period, reads
 * encashment and adjustment days, and calls SaveMonthlyAtten. The counters are shared instance
 * fields, so each employee's reset must come before any accumulation, and the save must come last.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using System.Data;
using System.Web;
using Microsoft.VisualBasic;
using WebConnection;
using PelriZa;
using SpineWorkFlow;
using HRUserSetup;
using TorriTix;


namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// Returns true when every employee is summarised without errorMsg being set. It returns
        /// false when no employee matches, when errorMsg is non-empty after a save, or when any
        /// exception occurs. pMnthYear is a six-digit year-month number: Substring(0, 4) is read as
        /// the year and the digits after it as the month. pFilter is raw SQL text appended after
        /// the WHERE conditions of the employee query, so it has to begin with a connector such as
        /// AND. pFromDate and pToDate bound every attendance query inclusively.
        /// </summary>
        public bool MonthlySummaryGeneration(int pMnthYear,DateTime pFromDate,DateTime pToDate,string pFilter)
        {
            // One reader variable serves every query in turn. Each use closes it before the next
            // query opens it, and the finally block closes it if an exception leaves it open.
            DbDataReader aReader =null ;
            try
            {
                // A new StringBuilder is assigned here and reused for every SQL statement in the
                // run. Each statement starts with sb.Clear(), so no text from the previous query
                // is carried into the next one.
                sb = new StringBuilder();
                // The command object is obtained once and reused for every query. OleDb binds ?
                // markers by position, not by name, so each query clears Parameters and then adds
                // values in exactly the order its markers appear.
                BraneBex.GetCommand(ref mCmd1);

                // Result flag for the whole run. Only the errorMsg check at the end of an
                // employee's pass sets it to false, and that check also breaks out of the loop.
                bool aBool = true;

                // The shift tables and views are replaced by the query results below. They are
                // declared here so the per-employee RowFilter lookups can reuse the same views.
                DataTable aShifts = new DataTable();
                DataView aShiftsView = aShifts.DefaultView;
                DataTable aShiftTrans = new DataTable();
                DataView aShiftTransView = aShiftTrans.DefaultView;
                DataTable aEmpInfo = new DataTable();

                // These per-shift late-mark and overtime rules are reloaded for each employee from
                // that employee's latest shift. They fall back to 0 when no shift is found, and a
                // 0 turns the matching penalty or rounding off.
                decimal LateMarkMinNo = 0;
                decimal DayAbsentNo = 0;
                int SetupCl = 0;
                int SetupLWP = 0;
                int SeupSLHalfMode = 0;
                decimal GraceLateCount = 0;
                int OtRound = 0;
                int IsLMSubSeq = 0;
                // Leave balances cap how much late-mark penalty each leave type can absorb. They
                // are refreshed only when SetupCl is 1. A balance of 0, or less, means that type
                // absorbs nothing.
                decimal clFullBal = 0;
                decimal plFullBal = 0;
                decimal slFullBal = 0;
                decimal olFullBal = 0;
                decimal coFullBal = 0;
                decimal L1FullBal = 0;
                decimal L2FullBal = 0;
                decimal L3FullBal = 0;
                decimal L4FullBal = 0;
                decimal L5FullBal = 0;
                bool IsLevTypeFromAddOtherInfo = false;
                bool IsLMTrackLvBal = false;
                string strLMLveTypeSetUp = "";
                string[] strArray;
                // Holds the last percentage reported, so the check after the loop can send 100
                // when the per-employee formula never reached it.
                decimal ProgCounter = 0;
                // Day counts that FillProcessDtMonths fills by reference when chkProcessDt is 1.
                // Later, pProcDaycnt is added to day_present for joiners, and pProcDaycntLeftEmp
                // is taken off for resigners.
                int pProcDaycnt = 0;
                int pProcDaycntLeftEmp = 0;
                
                // The setup object is created, and its three setup-loading calls run before any of
                // its properties are read here. The values it yields then apply unchanged to every
                // employee in the loop.
                PayslipUserSetUp clssObj = new PayslipUserSetUp(mProvider);
                clssObj.GetOtherSett();
                clssObj.GetDefaultSett();
                clssObj.WebUserSetup();
                // Conversion.Val turns a missing or non-numeric SLHalfMode into 0. Any nonzero
                // value makes every SL portion count as half, both when it is added and when it is
                // subtracted later.
                SeupSLHalfMode = System.Convert.ToInt32(Conversion.Val(clssObj.SLHalfMode ?? ""));
                
                // When SetupCl is 1, late-mark penalties are charged to leave balances first. When
                // SetupLWP is 1, whatever the leave types cannot absorb goes to leave without pay
                // instead of day_absent.
                SetupCl = clssObj.LatemarkCL;
                SetupLWP = clssObj.LatemarkLWP;
                strLMLveTypeSetUp = System.Convert.ToString(clssObj.LtLeaveType ?? "");
                // The comma-separated leave-type setup becomes the priority order for late-mark
                // deductions, tried left to right until the penalty is used up. An empty setup
                // splits into a single empty entry, which matches no leave type.
                strArray = strLMLveTypeSetUp.Split(',');
                // bug 7528
                IsLMTrackLvBal = ((System.Convert.ToString(clssObj.LMRealTimeLeaveBalance) == "1" ? true : false));

                // bug9680
                if (chkProcessDt == 1)
                {
                    // Runs only in process-date mode, and before the employee query. The same mode
                    // makes that query bind FromDate1 and ToDt1 for its union branch, and the two
                    // day counts filled here are used near the end of each pass.
                    FillProcessDtMonths(pMnthYear, ref pProcDaycnt, ref pProcDaycntLeftEmp);
                }

                // All shifts are loaded once into a DataView. Each employee's rules are then found
                // with a RowFilter instead of a separate query per employee.
                mCmd1.CommandText = "SELECT * FROM Shifts";
                mCmd1.Parameters.Clear();
                aShifts = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                aShiftsView = new DataView(aShifts);

                sb.Clear();
                // For each employee and shift, this returns the latest assignment date on or
                // before pToDate. The descending ORDER BY puts the most recent assignment first,
                // and the per-employee lookup relies on that when it takes row 0.
                sb.Append(" SELECT MAX(shiftTrans.Dt) AS MAXDATE,shiftTrans.emp_code,shiftid ");
                sb.Append(" FROM shiftTrans ");
                sb.Append(" WHERE shiftTrans.Dt <= ? ");
                sb.Append(" GROUP BY shiftTrans.emp_code,shiftid ");
                sb.Append(" ORDER BY MAX(shiftTrans.Dt) DESC  ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = pToDate;
                aShiftTrans = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                aShiftTransView = new DataView(aShiftTrans);

                sb.Clear();
                // Selects employees whose service overlaps the period: they joined on or before
                // pToDate, left on or after pFromDate, and have checker 'Y', and they also pass
                // pFilter. The inner joins drop anyone whose grade, branch or department code has
                // no matching master row.
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, empinfo.emp_code,empinfo.do_join,");
                sb.Append(" empinfo.do_left,empinfo.wklyOff,empinfo.do_resign, ");
                sb.Append(" empgrade.GradeId, empBranch.BranchId, empdept.DeptID ");
                sb.Append(" ,empinfo.date_cm, empinfo.gr_code  ");
                sb.Append(" FROM empinfo  ");
                sb.Append(" Inner Join empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" Inner Join empBranch on empinfo.br_code = empBranch.branch ");
                sb.Append(" Inner join empdept on Empinfo.dept = empdept.dept ");
                sb.Append(" WHERE do_left >= ? and do_join <= ? and empinfo.checker='Y' ");
                sb.Append(pFilter);
                // The first two parameters follow marker order: do_left takes pFromDate and
                // do_join takes pToDate. The union branch appends four more, which must stay after
                // these two.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = pToDate;

                if (chkProcessDt == 1)
                {
                    // The union adds employees whose leaving date or joining date lies between
                    // FromDate1 and ToDt1, even if the first SELECT missed them. UNION drops rows
                    // that both halves return, so no employee is processed twice, and pFilter
                    // restricts both halves.
                    sb.Append(" Union ");
                    sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, empinfo.emp_code,empinfo.do_join,");
                    sb.Append(" empinfo.do_left,empinfo.wklyOff,empinfo.do_resign, ");
                    sb.Append(" empgrade.GradeId, empBranch.BranchId, empdept.DeptID ");
                    sb.Append(" ,empinfo.date_cm, empinfo.gr_code  ");
                    sb.Append(" FROM empinfo  ");
                    sb.Append(" Inner Join empgrade on empinfo.gr_code = empgrade.grade ");
                    sb.Append(" Inner Join empBranch on empinfo.br_code = empBranch.branch ");
                    sb.Append(" Inner join empdept on Empinfo.dept = empdept.dept ");
                    sb.Append(" WHERE\t((do_left >= ? and do_left <= ?)  ");
                    sb.Append(" OR (do_join >= ? and do_join <= ?))  ");
                    sb.Append(" and empinfo.checker='Y' ");
                    sb.Append(pFilter);
                    mCmd1.Parameters.Add("@do_left1", OleDbType.Date).Value = FromDate1;
                    mCmd1.Parameters.Add("@do_left2", OleDbType.Date).Value = ToDt1;
                    mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = FromDate1;
                    mCmd1.Parameters.Add("@do_join2", OleDbType.Date).Value = ToDt1;
                }
                // The ORDER BY comes after the optional union, so it sorts the combined result by
                // emp_t_code. That order fixes both the processing order and the progress order.
                sb.Append(" ORDER BY empinfo.emp_t_code ");
                mCmd1.CommandText = sb.ToString();
                // The employee list is materialised in a DataTable, so the shared reader and
                // command are free to run the per-employee queries inside the loop.
                aEmpInfo = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                mnth_year = pMnthYear;

                // An empty employee list counts as a failure. errorMsg is set and -1 is reported
                // before returning false, and no employee is saved.
                if (aEmpInfo.Rows.Count == 0)
                {
                    errorMsg = "No employee found, Can not generate monthly summary";
                    MnthlySummGennProggChanged(this, -1);
                    return false;
                }
                // Each pass computes and saves one employee's summary. Every counter is an
                // instance field, so each value the save uses has to be set or reset inside the
                // pass, or it keeps the previous employee's value.
                for (int i = 0; i < aEmpInfo.Rows.Count; i++)
                {
                    // Conversion.Val turns a null or non-numeric id into 0 before the Int32
                    // conversion, so these three assignments do not throw on odd column values.
                    GradeID = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aEmpInfo.Rows[i]["GradeId"])));
                    BranchID = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aEmpInfo.Rows[i]["BranchId"])));
                    DeptID = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aEmpInfo.Rows[i]["DeptId"])));

                    //webcategorysetup
                    bool LeaveApplyBalCondsn = true;
                    //employee application time-setting

                    //mLeave types setting
                    WebSetUp clssObj1 = new WebSetUp(mProvider);
                    // Leave settings are loaded for each employee by grade code.
                    // LeaveApplyBalCondsn starts true, and later it only decides whether late-mark
                    // penalties may be charged to leave balances.
                    clssObj1.FillLeaveSetting(System.Convert.ToString(aEmpInfo.Rows[i]["gr_code"]), true);

                    if (clssObj1.WebLeaveTypeApp == 1)
                    {
                        // When WebLeaveTypeApp is 1, an employee whose date_cm is later than
                        // pToDate may not have late marks charged to leave. A null date_cm
                        // converts to an empty string, so the comparison is skipped and leave
                        // charging stays allowed.
                        if (pToDate != DateTime.MinValue && System.Convert.ToString(aEmpInfo.Rows[i]["date_cm"])!="")
                        {
                            if (Convert.ToDateTime(pToDate) < Convert.ToDateTime(aEmpInfo.Rows[i]["date_cm"]))
                            {
                                LeaveApplyBalCondsn = false;
                                
                            }
                        }
                    }
                    //employee probation period setup  
                    if (clssObj.CLEmployeeNotConfirmed == 1)
                    {
                        // A CLEmployeeNotConfirmed setting of 1 overrides the check above and
                        // re-enables leave charging for every employee.
                        LeaveApplyBalCondsn = true;
                    }

                    // When a monthly row already exists for this employee and month, CallFill is
                    // called with the same command object. Otherwise the carried-over fields are
                    // zeroed, so values left by the previous employee in the loop are not reused.
                    if (IsRecordExistsInMonthlyAtten(System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]), pMnthYear, ref mCmd1))
                    {
                        CallFill((System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"])), (pMnthYear), ref mCmd1);
                    }
                    else
                    {
                        gr_code = "";
                        br_code = "";
                        dept = "";
                        
                        // Increment, encashment, hour, late-mark and AF/AT fields start at 0 for a
                        // new record. The AF and AT values are overwritten later by the hours
                        // query in either branch.
                        L1_increm = 0;
                        L1_ench = 0;
                        L2_increm = 0;
                        L2_ench = 0;
                        L3_increm = 0;
                        L3_ench = 0;
                        L4_increm = 0;
                        L4_ench = 0;
                        L5_increm = 0;
                        L5_ench = 0;
                        ActOTHrs = 0;
                        EffectiveHrs = 0;
                        LatemarkIn = 0;
                        LatemarkOut = 0;

                        AF1 = 0;
                        AF2 = 0;
                        AF3 = 0;
                        AF4 = 0;
                        AF5 = 0;
                        AF6 = 0;
                        AF7 = 0;
                        AF8 = 0;
                        AF9 = 0;
                        AF10 = 0;

                        AT1 = 0;
                        AT2 = 0;
                        AT3 = 0;
                        AT4 = 0;
                        AT5 = 0;
                        AT6 = 0;
                        AT7 = 0;
                        AT8 = 0;
                        AT9 = 0;
                        AT10 = 0;

                        // Adjustment and encashment days start at 0 here and are filled from
                        // GetEnchDaysValues near the end of the pass. The CO fields are added to
                        // there rather than assigned, so they need this zero start.
                        Adj_PL = 0;
                        Adj_CL = 0;
                        Adj_SL = 0;
                        Adj_OL = 0;
                        Adj_COM = 0;
                        Adj_L1 = 0;
                        Adj_L2 = 0;
                        Adj_L3 = 0;
                        Adj_L4 = 0;
                        Adj_L5 = 0;
                        Adj_LWP = 0;

                        Ench_PL = 0;
                        Ench_CL = 0;
                        Ench_SL = 0;
                        Ench_OL = 0;
                        Ench_COM = 0;
                        Ench_L1 = 0;
                        Ench_L2 = 0;
                        Ench_L3 = 0;
                        Ench_L4 = 0;
                        Ench_L5 = 0;
                        Ench_LWP = 0;
                    }
                    
                    // The attendance counters are reset for every employee, whether or not a
                    // record existed, because they are rebuilt from daily attendance below. The
                    // LM_ late-mark fields and the Muster_ fields are cleared for the same reason.
                    day_present = 0;
                    day_absent = 0;
                    leave_wo_pay = 0;
                    cas_leave = 0;
                    sk_leave = 0;
                    priv_leave = 0;
                    compen_leave_enjoy = 0;
                    compen_leave_accrued = 0;
                    OthLeave = 0;
                    wkly_off = 0;
                    paid_holiday = 0;
                    Extra_Off = 0;
                    Paid_Holiday_Paid = 0;
                    Wkly_Off_paid = 0;
                    // cl is a per-employee local that collects OD portions. It is added to
                    // day_present only after the hours query has run.
                    decimal cl = 0;
                    if (!IsLevTypeFromAddOtherInfo)
                    {
                        L1 = 0;
                        L2 = 0;
                        L3 = 0;
                        L4 = 0;
                        L5 = 0;
                    }

                    // The hour totals are normally overwritten by the aggregate query below. They
                    // start at 0 so nothing from the previous employee survives if that query
                    // yields no row.
                    TotHrs = 0;
                    LateHrs = 0;
                    EarlyHrs = 0;
                    ExtraHrs = 0;
                    ot_hours = 0;
                    not_hours = 0;
                    LateMark = 0;
                    WklyOffHrs = 0;
                    Paid_Holiday_Paid = 0;
                    EffectiveHrsShift = 0;
                    EffectiveHrsOT = 0;
                    CompMinHrs = 0;

                    LM_PL = 0;
                    LM_SL = 0;
                    LM_CL = 0;
                    LM_OL = 0;
                    LM_COM = 0;
                    LM_L1 = 0;
                    LM_L2 = 0;
                    LM_L3 = 0;
                    LM_L4 = 0;
                    LM_L5 = 0;
                    LM_LWP = 0;

                    Muster_PL = 0;
                    Muster_SL = 0;
                    Muster_CL = 0;
                    Muster_OL = 0;
                    Muster_COM = 0;
                    Muster_L1 = 0;
                    Muster_L2 = 0;
                    Muster_L3 = 0;
                    Muster_L4 = 0;
                    Muster_L5 = 0;
                    Muster_LWP = 0;

                    // Flags of 0 or 1, set just below. They matter only in process-date mode,
                    // where they trigger the joiner and resigner day adjustment.
                    IsNewJoinEmp = 0;
                    IsLeftEmp = 0;

                    //default Calculation
                    if (System.Convert.ToDateTime(aEmpInfo.Rows[i]["do_join"]).Month == System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(4)) && System.Convert.ToDateTime(aEmpInfo.Rows[i]["do_join"]).Year == System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(0, 4)))
                    {
                        // Set when do_join falls in the summary month: its month must equal the
                        // digits after the first four of pMnthYear, and its year must equal the
                        // first four.
                        IsNewJoinEmp = 1;
                    }
                    // Leaving is judged by do_resign, not by do_left. A null do_resign converts to
                    // an empty string and leaves IsLeftEmp at 0.
                    if (System.Convert.ToString(aEmpInfo.Rows[i]["do_resign"]) != "")
                    {
                        if (System.Convert.ToDateTime(aEmpInfo.Rows[i]["do_resign"]).Month == System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(4)) && System.Convert.ToDateTime(aEmpInfo.Rows[i]["do_resign"]).Year == System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(0, 4)))
                        {
                            IsLeftEmp = 1;
                        }
                    }
                    // Filters the shift assignments to this employee. The view has no Sort of its
                    // own, so it keeps the query's descending date order, and row 0 is the latest
                    // assignment.
                    aShiftTransView.RowFilter = " emp_code = " + aEmpInfo.Rows[i]["emp_code"];
                    if (aShiftTransView.Count > 0)
                    {
                        // The shift id goes through Conversion.Val, so the filter text is always a
                        // number even when the column is null.
                        aShiftsView.RowFilter = " ShiftId = " + Conversion.Val(System.Convert.ToString(aShiftTransView[0]["shiftid"]));
                        if (aShiftsView.Count > 0)
                        {
                            // These are the shift's late-mark rules. GraceLateCount marks are
                            // forgiven, every LateMarkMinNo marks cost DayAbsentNo days,
                            // OtRoundOff selects the overtime rounding, and SubSeqLatemark set to
                            // 1 switches to the subsequent-mark formula.
                            LateMarkMinNo = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aShiftsView[0]["LateMarkNo"])));
                            GraceLateCount = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aShiftsView[0]["GraceLateMarkNo"])));
                            DayAbsentNo = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aShiftsView[0]["DayAbsentNo"])));
                            OtRound = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aShiftsView[0]["OtRoundOff"])));
                            IsLMSubSeq = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aShiftsView[0]["SubSeqLatemark"])));
                        }
                        else
                        {
                            // Without a matching shift row, every rule is 0. That disables both
                            // the late-mark penalty and overtime rounding, the same as when the
                            // employee has no assignment at all.
                            LateMarkMinNo = 0;
                            GraceLateCount = 0;
                            DayAbsentNo = 0;
                            OtRound = 0;
                            IsLMSubSeq = 0;
                        }
                    }
                    else
                    {
                        LateMarkMinNo = 0;
                        GraceLateCount = 0;
                        DayAbsentNo = 0;
                        OtRound = 0;
                        IsLMSubSeq = 0;
                    }

                    // Balances are needed only when late marks are charged to leave. They are
                    // reset for each employee so one employee's balance never caps another's, and
                    // a type with no row keeps 0.
                    if (SetupCl == 1)
                    {
                        clFullBal= 0;
                        plFullBal= 0;
                        slFullBal= 0;
                        olFullBal= 0;
                        coFullBal= 0;
                        L1FullBal= 0;
                        L2FullBal= 0;
                        L3FullBal= 0;
                        L4FullBal= 0;
                        L5FullBal= 0;
                        //bug 7528
                        if (IsLMTrackLvBal)
                        {
                            // With real-time tracking, each leave type's balance comes from the
                            // leave register for this month as OpeningBal - ConsumedDays +
                            // CreditDays, e.g. 5 - 2 + 1 = 4 days. Rows for types not listed here
                            // are ignored.
                            DataTable aLvBalDt = new DataTable();
                            //bug22926
                            aLvBalDt = LeaveRegisterReportAllEmp(pMnthYear, pMnthYear, System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]), "", System.Convert.ToString(SeupSLHalfMode));
                            if (aLvBalDt != null)
                            {
                                for (int m = 0; m < aLvBalDt.Rows.Count; m++)
                                {
                                    // AttenType is trimmed before matching, so codes padded with
                                    // spaces still match. If a type appears on several rows, the
                                    // last row's balance is the one kept.
                                    if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "CL")
                                    {
                                        clFullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "PL")
                                    {
                                        plFullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "SL")
                                    {
                                        slFullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "OL")
                                    {
                                        olFullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "CO")
                                    {
                                        coFullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "L1")
                                    {
                                        L1FullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "L2")
                                    {
                                        L2FullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "L3")
                                    {
                                        L3FullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "L4")
                                    {
                                        L4FullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                    else if (System.Convert.ToString(aLvBalDt.Rows[m]["AttenType"]).Trim() == "L5")
                                    {
                                        L5FullBal= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["OpeningBal"])) - Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["ConsumedDays"])) + Conversion.Val(System.Convert.ToString(aLvBalDt.Rows[m]["CreditDays"])));
                                    }
                                }
                            }
                        }
                        else  //default Calculation
                        {
                            //bug 20888
                            if (IsWebPayrollDB)
                            {
                                // On the web payroll database, each row's Bal_Leave becomes the
                                // balance of its LeaveType. Here LeaveType is compared without
                                // trimming, and Bal_Leave is converted directly rather than
                                // through Conversion.Val.
                                DataTable LvBalTbl = null;
                                LvBalTbl = GetLeaveBalanceSummaryReport(pFilter, System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]), pMnthYear, pMnthYear, strLMLveTypeSetUp);

                                if (LvBalTbl != null)
                                {
                                    if (LvBalTbl.Rows.Count > 0)
                                    {
                                        for (int n = 0; n < LvBalTbl.Rows.Count; n++)
                                        {
                                            if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "CL")
                                            {
                                                clFullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "PL")
                                            {
                                                plFullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "SL")
                                            {
                                                slFullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "OL")
                                            {
                                                olFullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "CO")
                                            {
                                                coFullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "L1" && !IsLevTypeFromAddOtherInfo)
                                            {
                                                L1FullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "L2" && !IsLevTypeFromAddOtherInfo)
                                            {
                                                L2FullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "L3" && !IsLevTypeFromAddOtherInfo)
                                            {
                                                L3FullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "L4" && !IsLevTypeFromAddOtherInfo)
                                            {
                                                L4FullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                            else if (Convert.ToString(LvBalTbl.Rows[n]["LeaveType"]) == "L5" && !IsLevTypeFromAddOtherInfo)
                                            {
                                                L5FullBal= Convert.ToDecimal(LvBalTbl.Rows[n]["Bal_Leave"]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise balances come from leave_mast, using the row whose
                                // year1 to year2 range contains pMnthYear when compared as
                                // integers. Only the first row is read. With no row, every balance
                                // stays 0, so every late-mark day later falls through to leave
                                // without pay or absence.
                                sb.Clear();
                                sb.Append(" SELECT empinfo.emp_name, empinfo.emp_code, ");
                                sb.Append(" leave_mast.sk_leave, leave_mast.cas_leave, leave_mast.priv_leave, ");
                                sb.Append(" leave_mast.compen_leave, leave_mast.othleave, leave_mast.bal_sk_leave, ");
                                sb.Append(" leave_mast.bal_cas_leave, leave_mast.bal_priv_leave, ");
                                sb.Append(" leave_mast.bal_compen_leave, leave_mast.bal_oth_leave ");
                                if (!IsLevTypeFromAddOtherInfo)
                                {
                                    sb.Append(" ,leave_mast.bal_L1_Leave,leave_mast.bal_L2_Leave,leave_mast.bal_L3_Leave, ");
                                    sb.Append(" leave_mast.bal_L4_Leave,leave_mast.bal_L5_Leave ");
                                }
                                sb.Append("  FROM empinfo ");
                                sb.Append(" INNER JOIN leave_mast ON empinfo.emp_code = leave_mast.emp_code ");
                                sb.Append(" WHERE leave_mast.year1 <= ? ");
                                sb.Append(" AND leave_mast.year2 >= ? ");
                                sb.Append("  and  empinfo.emp_code= ? ");

                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@year1", OleDbType.Integer).Value = pMnthYear;
                                mCmd1.Parameters.Add("@year2", OleDbType.Integer).Value = pMnthYear;
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]);
                                // The reader is closed right after this read because the same
                                // variable is reused for the attendance queries that follow.
                                aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                if (aReader.HasRows)
                                {
                                    aReader.Read();
                                    clFullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_cas_leave"])));
                                    plFullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_priv_leave"])));
                                    slFullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_sk_leave"])));
                                    olFullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_oth_leave"])));
                                    coFullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_compen_leave"])));
                                    if (!IsLevTypeFromAddOtherInfo)
                                    {
                                        L1FullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_L1_Leave"])));
                                        L2FullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_L2_Leave"])));
                                        L3FullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_L3_Leave"])));
                                        L4FullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_L4_Leave"])));
                                        L5FullBal= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["bal_L5_Leave"])));
                                    }
                                }
                                aReader.Close();
                            }
                        }
                    }
                    //default Calculation

                    sb.Clear();
                    // Sums attendance portions per DAType over days that lie inside both the
                    // period and the employee's join-to-leave span. AF2 is also in the GROUP BY,
                    // so one DAType can arrive on several rows, and each row is added to the same
                    // counter.
                    sb.Append(" SELECT SUM(DailyAttenView.Portion) as \"Portion\",DAType,AF2 ");
                    sb.Append(" FROM DailyAttenView INNER JOIN empinfo  ");
                    sb.Append(" ON DailyAttenView.emp_code = empinfo.emp_code ");
                    sb.Append(" WHERE DailyAttenView.Dt>=empinfo.do_join AND DailyAttenView.Dt<=empinfo.do_left ");
                    sb.Append(" AND DailyAttenView.emp_code= ? ");
                    sb.Append(" AND DailyAttenView.Dt >= ? AND DailyAttenView.Dt <= ? ");
                    sb.Append(" GROUP BY DAType,AF2 ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]);
                    mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = pToDate;


                    aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (aReader.HasRows)
                    {
                        while (aReader.Read())
                        {
                            // Each DAType adds its portion to its counter, and the leave types
                            // also feed the matching Muster_ field. CO+ counts as both accrued
                            // compensatory leave and presence. WOP and PHP add to the plain totals
                            // as well as to their paid totals. OD goes to cl, and unlisted types
                            // are ignored.
                            switch (System.Convert.ToString(aReader["DAType"]))
                            {
                                case "DP":
                                    day_present += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "ABS":
                                    day_absent += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "LWP":
                                    leave_wo_pay += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Muster_LWP += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CL":
                                    cas_leave += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Muster_CL += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "SL":
                                    // Half mode halves each SL portion in both sk_leave and
                                    // Muster_SL, e.g. a portion of 1.5 adds 0.75.
                                    if (SeupSLHalfMode == 0)
                                    {
                                        sk_leave += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_SL += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    }
                                    else
                                    {
                                        sk_leave += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])) / 2);
                                        Muster_SL += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])) / 2);
                                    }
                                    break;
                                case "PL":
                                    priv_leave += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Muster_PL += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CO+":
                                    compen_leave_accrued += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    day_present += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CO-":
                                    compen_leave_enjoy += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Muster_COM += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "OL":
                                    OthLeave += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Muster_OL += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "WO":
                                    wkly_off += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "PH":
                                    paid_holiday += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "EO":
                                    Extra_Off += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "WOP":
                                    wkly_off += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Wkly_Off_paid += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "PHP":
                                    paid_holiday += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    Paid_Holiday_Paid += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "OD":
                                    cl += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                            }
                            // L1 to L5 are matched in a second switch, taken only while
                            // IsLevTypeFromAddOtherInfo is false. Each of those codes adds its
                            // portion to both its L field and its Muster_ field.
                            if (!IsLevTypeFromAddOtherInfo)
                            {
                                switch (System.Convert.ToString(aReader["DAType"]))
                                {
                                    case "L1":
                                        L1 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_L1 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L2":
                                        L2 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_L2 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L3":
                                        L3 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_L3 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L4":
                                        L4 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_L4 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L5":
                                        L5 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        Muster_L5 += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                }
                            }
                        }
                    }
                    aReader.Close();

                    string pVal = "";
                    string hVal = "";
                    
                    // Picks the SQL names for the conversion functions: SQL Server uses the
                    // dbo-qualified names, and Oracle and MySQL use them plain. In pVal, $field$
                    // is replaced by each time column, and hVal later replaces every dbHourFormula
                    // placeholder.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                            pVal = "[dbo].[InMinutes]($field$)";
                            hVal = "[dbo].[InHours]";

                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            pVal = "InMinutes($field$)";
                            hVal = "InHours";
                            break;
                    }


                    // Builds a single aggregate row. Each time column is wrapped by pVal, summed,
                    // and then wrapped by the placeholder; on Oracle, for example, TotHrs becomes
                    // InHours(Sum(InMinutes(TotHrs))). LateMark, Co_plus_credit, CompMinHrs and
                    // AF1 to AF10 are summed directly.
                    sb.Clear();
                    sb.Append(" select Sum(LateMark) as LateMark,sum(Co_plus_credit) as COCredit, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "TotHrs"));
                    sb.Append(")) as TotHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "LateHrs"));
                    sb.Append(")) as LateHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "EarlyHrs"));
                    sb.Append(")) as EarlyHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "ExtraHrs"));
                    sb.Append(")) as ExtraHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "OtHrs"));
                    sb.Append(")) as OtHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "nOtHrs"));
                    sb.Append(")) as nOtHrs, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "EffectiveHrsShift"));
                    sb.Append(")) as EffectiveHrsShift, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "EffectiveHrsOT"));
                    sb.Append(")) as EffectiveHrsOT, ");
                    sb.Append("Sum(CompMinHrs) as CompMinHrs, ");
                    // wklyOffHrs sums TotHrs over days where either half is PHP or WOP. PHPHrs
                    // sums TotHrs only over days with a PHP half.
                    sb.Append("dbHourFormula(  Sum(Case when ( Datype1 ='PHP' or DAType1 = 'WOP' or Datype2 ='PHP' or DAType2 = 'WOP' ) then ");
                    sb.Append(pVal.Replace("$field$", "TotHrs"));
                    sb.Append(" else 0 end)) as wklyOffHrs, ");
                    sb.Append("dbHourFormula(  Sum(Case when ( Datype1 ='PHP' or Datype2 ='PHP' ) then ");
                    sb.Append(pVal.Replace("$field$", "TotHrs"));
                    sb.Append(" else 0 end)) as PHPHrs, ");
                    sb.Append(" Sum(AF1) as AF1, Sum(AF2) as AF2, Sum(AF3) as AF3, Sum(AF4) as AF4, ");
                    sb.Append(" Sum(AF5) as AF5, Sum(AF6) as AF6, Sum(AF7) as AF7, Sum(AF8) as AF8,  ");
                    sb.Append(" Sum(AF9) as AF9, Sum(AF10) as AF10, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT1"));
                    sb.Append(" )) as AT1, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT2"));
                    sb.Append(" )) as AT2, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT3"));
                    sb.Append(" )) as AT3, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT4"));
                    sb.Append(" )) as AT4, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT5"));
                    sb.Append(" )) as AT5, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT6"));
                    sb.Append(" )) as AT6, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT7"));
                    sb.Append(" )) as AT7, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT8"));
                    sb.Append(" )) as AT8, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT9"));
                    sb.Append(" )) as AT9, ");
                    sb.Append("dbHourFormula( Sum(");
                    sb.Append(pVal.Replace("$field$", "AT10"));
                    sb.Append(" )) as AT10 ");
                    sb.Append(" ,Sum(InLatemark) as InLatemark, Sum(OutLatemark) as OutLatemark ");
                    // Reads DailyAtten directly, with the same join-to-leave and period bounds as
                    // the portion query above.
                    sb.Append(" from DailyAtten");
                    sb.Append(" inner join empinfo on DailyAtten.emp_code = empinfo.emp_code ");
                    sb.Append(" where DailyAtten.Dt>=empinfo.do_join and DailyAtten.Dt<=empinfo.do_left");
                    sb.Append(" and DailyAtten.emp_code= ? ");
                    sb.Append(" and DailyAtten.Dt >= ? and DailyAtten.Dt <= ? ");

                    // The placeholder is replaced only after the whole statement is built, so
                    // every dbHourFormula occurrence gets the same function name in one pass.
                    sb = sb.Replace("dbHourFormula", hVal);
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]);
                    mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = pToDate;
                    aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // Without a GROUP BY, the query returns one row even when the employee has no
                    // attendance in the period. Its null sums come out as 0 through
                    // Conversion.Val, so any AF and AT values that CallFill loaded are always
                    // replaced.
                    if (aReader.HasRows)
                    {
                        while (aReader.Read())
                        {
                            TotHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["TotHrs"])));
                            LateHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["LateHrs"])));
                            EarlyHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["EarlyHrs"])));
                            ExtraHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["ExtraHrs"])));
                            ot_hours = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["OtHrs"])));
                            not_hours = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["nOtHrs"])));
                            LateMark = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["LateMark"])));
                            EffectiveHrsShift = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["EffectiveHrsShift"])));
                            EffectiveHrsOT = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["EffectiveHrsOT"])));
                            CompMinHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["CompMinHrs"])));
                            WklyOffHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["wklyOffHrs"])));
                            PHPHrs = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["PHPHrs"])));
                            // COCredit is added rather than assigned, so credit recorded on daily
                            // rows stacks on top of the CO+ portions counted earlier. Every other
                            // field here is a plain assignment.
                            compen_leave_accrued += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["COCredit"])));
                            LatemarkIn = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["InLatemark"])));
                            LatemarkOut = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["OutLatemark"])));

                            AF1 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF1"])));
                            AF2 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF2"])));
                            AF3 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF3"])));
                            AF4 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF4"])));
                            AF5 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF5"])));
                            AF6 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF6"])));
                            AF7 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF7"])));
                            AF8 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF8"])));
                            AF9 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF9"])));
                            AF10 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AF10"])));

                            AT1 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT1"])));
                            AT2 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT2"])));
                            AT3 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT3"])));
                            AT4 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT4"])));
                            AT5 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT5"])));
                            AT6 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT6"])));
                            AT7 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT7"])));
                            AT8 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT8"])));
                            AT9 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT9"])));
                            AT10 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["AT10"])));
                        }
                    }
                    aReader.Close();

                    // OD portions count as presence and are added after both queries. This keeps
                    // them out of the late-mark logic below until day_present is reduced.
                    day_present += cl;
                    //LateMark Calculation Starts Here

                    LateMark -= GraceLateCount;
                    // Grace marks are forgiven first, and the result is clamped at 0. For example,
                    // 4 marks with a grace of 6 give 0, not -2.
                    if (LateMark < 0)
                    {
                        LateMark = 0;
                    }

                    // tmpLM keeps the grace-adjusted count of marks. It is written back into
                    // LateMark before saving, so the saved figure is the number of marks, not the
                    // days of penalty derived from them below.
                    decimal tmpLM = LateMark;
                    decimal lateMarkDay = 0;
                    // lateMarkDay is LateMarkMinNo / DayAbsentNo. It stays 0 when either value is
                    // 0, and that skips the whole penalty block. For example, 3 marks per 1 day
                    // gives 3.
                    if (DayAbsentNo > 0) lateMarkDay = LateMarkMinNo / DayAbsentNo;
                    if (lateMarkDay != 0)
                    {
                        // Outside subsequent mode, lateMarkDay / (1 / DayAbsentNo) equals
                        // LateMarkMinNo, so LateMark is cut down to a whole multiple of
                        // LateMarkMinNo. For example, 7 marks with a minimum of 3 become Int(7 /
                        // 3) * 3 = 6.
                        if (DayAbsentNo > 0)
                        {
                            //Replaced on 29-11-2011; for lm need additional method
                            if (IsLMSubSeq == 1)
                            {
                                // Subsequent mode charges DayAbsentNo for the mark that reaches
                                // LateMarkMinNo and for each mark after it. For example, 5 marks
                                // with a minimum of 3 and 0.5 days each give (5 - 3 + 1) * 0.5 =
                                // 1.5, and LateMark now holds days, not marks. A count below the
                                // minimum goes negative and is clamped to 0.
                                if (LateMark > 0)
                                {
                                    LateMark = ((LateMark - LateMarkMinNo + 1) * DayAbsentNo);
                                }
                                if (LateMark < 0)
                                {
                                    LateMark = 0;
                                }
                            }
                            else LateMark = (decimal)(Convert.ToInt32(Conversion.Int(LateMark / (lateMarkDay / ((decimal)1 / DayAbsentNo))))) * (lateMarkDay / ((decimal)1 / DayAbsentNo));
                        }

                        // Reduce Leave or LeaveWithoutPay or Day Absent
                        if (LateMarkMinNo != 0 && DayAbsentNo != 0 && LateMark!= 0)
                        {
                            // When SetupCl is 1, the penalty is first charged to leave types in
                            // setup order, and any remainder goes to LWP or absence. Otherwise the
                            // whole penalty is added to day_absent.
                            if (SetupCl == 1)
                            {
                                // Converts the penalty to days. Subsequent mode already holds days
                                // in LateMark; otherwise marks are scaled by DayAbsentNo /
                                // LateMarkMinNo. For example, 6 marks with a minimum of 3 and 1
                                // day each give 2 days.
                                if (IsLMSubSeq == 1) lateMarkDay = LateMark; else lateMarkDay = (LateMark * DayAbsentNo) / LateMarkMinNo;

                                //bug 20888
                                if (LeaveApplyBalCondsn)
                                {
                                    // Leave types are tried in setup order while any penalty
                                    // remains. Each entry is upper-cased but not trimmed, so a
                                    // space next to a comma makes that type match no case and be
                                    // skipped.
                                    for (int h = 0; h < strArray.Length; h++)
                                    {
                                        if (lateMarkDay > 0)
                                        {
                                            switch (strArray[h].ToUpper())
                                            {
                                                case "CL":
                                                    // With real-time tracking, the balance is first
                                                    // raised by the leave already counted this month.
                                                    // For example, with balance 3, cas_leave 1 and
                                                    // penalty 4, the cap becomes 4, cas_leave rises to
                                                    // 4, LM_CL is 3, and 1 day is left for the next
                                                    // type.
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        clFullBal+= cas_leave;
                                                    }
                                                    // A type absorbs penalty only while its count is
                                                    // below a positive balance, and it is filled no
                                                    // higher than that balance. For example, with
                                                    // cas_leave 1, balance 2 and penalty 2, LM_CL
                                                    // becomes 1, cas_leave becomes 2, and 1 day remains.
                                                    // A penalty that fits is taken in full.
                                                    if (cas_leave < clFullBal && clFullBal> 0)
                                                    {
                                                        if (cas_leave + lateMarkDay >= clFullBal)
                                                        {
                                                            LM_CL = clFullBal - cas_leave;
                                                            cas_leave = clFullBal;
                                                            lateMarkDay = (lateMarkDay > LM_CL) ? lateMarkDay - LM_CL : 0;
                                                        }
                                                        else
                                                        {
                                                            cas_leave += lateMarkDay;
                                                            LM_CL = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                // PL, SL, OL (also matched as OTH), CO and L1 to L5
                                                // follow the same fill-to-balance pattern, each
                                                // against its own counter, balance and LM_ field.
                                                case "PL":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        plFullBal+= priv_leave;
                                                    }
                                                    if (priv_leave < plFullBal && plFullBal> 0)
                                                    {
                                                        if (priv_leave + lateMarkDay >= plFullBal)
                                                        {
                                                            LM_PL = plFullBal - priv_leave;
                                                            priv_leave = plFullBal;
                                                            lateMarkDay = (lateMarkDay > LM_PL) ? lateMarkDay - LM_PL : 0;
                                                        }
                                                        else
                                                        {
                                                            priv_leave += lateMarkDay;
                                                            LM_PL = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "SL":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        slFullBal+= sk_leave;
                                                    }
                                                    if (sk_leave < slFullBal && slFullBal> 0)
                                                    {
                                                        if (sk_leave + lateMarkDay >= slFullBal)
                                                        {
                                                            LM_SL = slFullBal - sk_leave;
                                                            sk_leave = slFullBal;
                                                            lateMarkDay = (lateMarkDay > LM_SL) ? lateMarkDay - LM_SL : 0;
                                                        }
                                                        else
                                                        {
                                                            sk_leave += lateMarkDay;
                                                            LM_SL = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "OL":
                                                case "OTH":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        olFullBal+= OthLeave;
                                                    }
                                                    if (OthLeave < olFullBal && olFullBal> 0)
                                                    {
                                                        if (OthLeave + lateMarkDay >= olFullBal)
                                                        {
                                                            LM_OL = olFullBal - OthLeave;
                                                            OthLeave = olFullBal;
                                                            lateMarkDay = (lateMarkDay > LM_OL) ? lateMarkDay - LM_OL : 0;
                                                        }
                                                        else
                                                        {
                                                            OthLeave += lateMarkDay;
                                                            LM_OL = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                // CO charges compen_leave_enjoy, the counter filled
                                                // by CO- rows, not the accrued counter.
                                                case "CO":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        coFullBal+= compen_leave_enjoy;
                                                    }
                                                    if (compen_leave_enjoy < coFullBal && coFullBal> 0)
                                                    {
                                                        if (compen_leave_enjoy + lateMarkDay >= coFullBal)
                                                        {
                                                            LM_COM = coFullBal - compen_leave_enjoy;
                                                            compen_leave_enjoy = coFullBal;
                                                            lateMarkDay = (lateMarkDay > LM_COM) ? lateMarkDay - LM_COM : 0;
                                                        }
                                                        else
                                                        {
                                                            compen_leave_enjoy += lateMarkDay;
                                                            LM_COM = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "L1":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        L1FullBal+= L1;
                                                    }
                                                    if (L1 < L1FullBal && L1FullBal> 0)
                                                    {
                                                        if (L1 + lateMarkDay >= L1FullBal)
                                                        {
                                                            LM_L1 = L1FullBal- L1;
                                                            L1 = L1FullBal;
                                                            lateMarkDay = (lateMarkDay > LM_L1) ? lateMarkDay - LM_L1 : 0;
                                                        }
                                                        else
                                                        {
                                                            L1 += lateMarkDay;
                                                            LM_L1 = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "L2":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        L2FullBal+= L2;
                                                    }
                                                    if (L2 < L2FullBal && L2FullBal> 0)
                                                    {
                                                        if (L2 + lateMarkDay >= L2FullBal)
                                                        {
                                                            LM_L2 = L2FullBal- L2;
                                                            L2 = L2FullBal;
                                                            lateMarkDay = (lateMarkDay > LM_L2) ? lateMarkDay - LM_L2 : 0;
                                                        }
                                                        else
                                                        {
                                                            L2 += lateMarkDay;
                                                            LM_L2 = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "L3":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        L3FullBal+= L3;
                                                    }
                                                    if (L3 < L3FullBal && L3FullBal> 0)
                                                    {
                                                        if (L3 + lateMarkDay >= L3FullBal)
                                                        {
                                                            LM_L3 = L3FullBal- L3;
                                                            L3 = L3FullBal;
                                                            lateMarkDay = (lateMarkDay > LM_L3) ? lateMarkDay - LM_L3 : 0;
                                                        }
                                                        else
                                                        {
                                                            L3 += lateMarkDay;
                                                            LM_L3 = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "L4":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        L4FullBal+= L4;
                                                    }
                                                    if (L4 < L4FullBal && L4FullBal> 0)
                                                    {
                                                        if (L4 + lateMarkDay >= L4FullBal)
                                                        {
                                                            LM_L4 = L4FullBal- L4;
                                                            L4 = L4FullBal;
                                                            lateMarkDay = (lateMarkDay > LM_L4) ? lateMarkDay - LM_L4 : 0;
                                                        }
                                                        else
                                                        {
                                                            L4 += lateMarkDay;
                                                            LM_L4 = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                                case "L5":
                                                    if (IsLMTrackLvBal)
                                                    {
                                                        L5FullBal+= L5;
                                                    }
                                                    if (L5 < L5FullBal && L5FullBal> 0)
                                                    {
                                                        if (L5 + lateMarkDay >= L5FullBal)
                                                        {
                                                            LM_L5 = L5FullBal- L5;
                                                            L5 = L5FullBal;
                                                            lateMarkDay = (lateMarkDay > LM_L5) ? lateMarkDay - LM_L5 : 0;
                                                        }
                                                        else
                                                        {
                                                            L5 += lateMarkDay;
                                                            LM_L5 = lateMarkDay;
                                                            lateMarkDay = 0;
                                                        }
                                                    }
                                                    break;
                                            }

                                        }
                                    }
                                }

                                // When SetupLWP is 1, any penalty that no leave type absorbed goes
                                // to leave_wo_pay and LM_LWP. The loop takes whole days first and
                                // then the fraction, so 2.5 days adds 1, 1, then 0.5, which totals
                                // the same as adding 2.5 at once.
                                if (SetupLWP == 1)
                                {
                                    while (lateMarkDay > 0)
                                    {
                                        if (lateMarkDay > 1)
                                        {
                                            leave_wo_pay += 1;
                                            LM_LWP += 1;
                                            lateMarkDay -= 1;
                                        }
                                        else
                                        {
                                            leave_wo_pay += lateMarkDay;
                                            LM_LWP += lateMarkDay;
                                            lateMarkDay -= lateMarkDay;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without the LWP switch, the remaining penalty is added to
                                    // day_absent in the same whole-day-then-fraction steps.
                                    while (lateMarkDay > 0)
                                    {
                                        if (lateMarkDay > 1)
                                        {
                                            day_absent += 1;
                                            lateMarkDay -= 1;
                                        }
                                        else
                                        {
                                            day_absent += lateMarkDay;
                                            lateMarkDay -= lateMarkDay;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without leave charging, the penalty goes straight to day_absent,
                                // using the same days formula as the leave-charging path.
                                if (IsLMSubSeq == 1) day_absent += LateMark; else day_absent += (LateMark * DayAbsentNo) / LateMarkMinNo;
                            }
                            // Whichever bucket absorbed it, the full penalty is taken off
                            // day_present. For example, a 2-day penalty lowers day_present by 2,
                            // whether it became CL, LWP or absence.
                            if (IsLMSubSeq == 1) day_present -= LateMark; else day_present -= (LateMark * DayAbsentNo) / LateMarkMinNo;
                        }
                    }


                    //LateMark Calculation Ends Here
                    //OT Rounding Start Here

                    switch (OtRound)
                    {
                        // With OtRound 1, a fractional part above 0 and up to 0.3 becomes .3, and
                        // one above 0.3 but below 0.6 rounds up to the next hour. A fraction of
                        // 0.6 or more is kept. For example, 5.2 gives 5.3, 5.45 gives 6, and 5.7
                        // stays 5.7.
                        case 1:
                            if (System.Convert.ToDecimal(ot_hours - Math.Floor(ot_hours)) > 0 && Conversion.Val((object)(ot_hours - Math.Floor(ot_hours))) <= 0.3) ot_hours = System.Convert.ToDecimal(Math.Floor(ot_hours) + 0.3m); else if (Conversion.Val((object)(ot_hours - Math.Floor(ot_hours))) > 0.3 && Conversion.Val((object)(ot_hours - Math.Floor(ot_hours))) < 0.6) ot_hours = Math.Floor(ot_hours) + 1;
                            break;
                        // With OtRound 2, any fraction above 0 and below 0.6 rounds up to the next
                        // whole hour, so 5.2 gives 6 and 5.7 stays 5.7. Any other OtRound value
                        // leaves ot_hours unchanged.
                        case 2:
                            if (System.Convert.ToDecimal(ot_hours - Math.Floor(ot_hours)) > 0 && Conversion.Val((object)(ot_hours - Math.Floor(ot_hours))) < 0.6) ot_hours = Math.Floor(ot_hours) + 1;
                            break;
                    }
                    //OT ROunding End Here
                    //Added on 09/10/2009 for adjustment of salary if empinfo.dt_join and empinfo.do_left is between empinfo.do_join and empinfo.do_left in month table
                    if (chkProcessDt == 1)
                    {
                        // In process-date mode, a joiner gains pProcDaycnt present days and a
                        // resigner loses pProcDaycntLeftEmp present days. Both counts were filled
                        // by FillProcessDtMonths before the loop.
                        if (IsNewJoinEmp == 1)
                        {
                            day_present += Convert.ToDecimal(Conversion.Val(System.Convert.ToString(pProcDaycnt)));
                        }
                        if (IsLeftEmp == 1)
                        {
                            day_present -= Convert.ToDecimal(Conversion.Val(System.Convert.ToString(pProcDaycntLeftEmp)));
                        } 
                    }
                    //Changes ends here 09/10/2009

                    //Previous mnth import
                    //Code  Added Here on 11-06-2011 to deduct present down of previous month leave      

                    LateMark = tmpLM;
                    // emp_code is assigned here, before the remaining queries run and before
                    // SaveMonthlyAtten is called at the end of the pass.
                    emp_code = System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]);

                    // The ProcessDT of this month's Month row is the cutoff. With no Month row it
                    // stays at the DateTime default, MinValue, so every matching approved leave
                    // below counts as approved after the cutoff.
                    DateTime prevMnthDt = new DateTime();
                    sb.Clear();
                    sb.Append(" SELECT ProcessDT,DTFrom FROM Month WHERE year=? AND mnth=? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@year", OleDbType.Integer).Value = System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(0, 4));
                    mCmd1.Parameters.Add("@mnth", OleDbType.Integer).Value = System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(4, 2));
                    aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (aReader.HasRows)
                    {
                        aReader.Read();
                        prevMnthDt = System.Convert.ToDateTime(aReader["ProcessDT"]);

                    }
                    aReader.Close();

                    sb.Clear();

                    // Leave approved after the cutoff is summed per AppType and subtracted from
                    // the counters just filled. Only leave with status 'A', no RefTransNo, and
                    // from and to dates wholly inside the period is included.
                    sb.Append(" Select\tSum(AppDay) As \"portion\", AppType ");
                    sb.Append(" FROM LeaveTrans where ApprovedDate > ? and FromDate >= ? and ToDate <= ? ");
                    sb.Append(" AND AppStatus='A' AND RefTransNo is null AND emp_code= ? Group By AppType ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ApprovedDate", OleDbType.Date).Value = prevMnthDt;
                    mCmd1.Parameters.Add("@FromDate1", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@FromDate2", OleDbType.Date).Value = pToDate;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = System.Convert.ToInt32(Conversion.Val(System.Convert.ToString(aEmpInfo.Rows[i]["emp_code"])));
                    aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (aReader.HasRows)
                    {
                        while (aReader.Read())
                        {
                            // Only the main counters go down; the Muster_ values, Wkly_Off_paid
                            // and Paid_Holiday_Paid keep what the daily view gave them. SL follows
                            // the same half mode as above, and OD lowers day_present.
                            switch (System.Convert.ToString(aReader["AppType"]))
                            {
                                case "DP":
                                    day_present -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "ABS":
                                    day_absent -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "LWP":
                                    leave_wo_pay -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CL":
                                    cas_leave -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "SL":
                                    if (SeupSLHalfMode == 0)
                                    {
                                        sk_leave -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    }
                                    else
                                    {
                                        sk_leave -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])) / 2);
                                    }
                                    break;
                                case "PL":
                                    priv_leave -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CO+":
                                    compen_leave_accrued -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "CO-":
                                    compen_leave_enjoy -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "OL":
                                    OthLeave -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "WO":
                                    wkly_off -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "PH":
                                    paid_holiday -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "EO":
                                    Extra_Off -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "WOP":
                                    wkly_off -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "PHP":
                                    paid_holiday -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;
                                case "OD":
                                    day_present -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    break;

                            }
                            if (!IsLevTypeFromAddOtherInfo)
                            {
                                switch (System.Convert.ToString(aReader["AppType"]))
                                {
                                    case "L1":
                                        L1 -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L2":
                                        L2 -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L3":
                                        L3 -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L4":
                                        L4 -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                    case "L5":
                                        L5 -= System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                        break;
                                }
                            }
                        }
                    }
                    aReader.Close();

                    DateTime DTFrom = new DateTime();
                    DateTime DTTo = new DateTime();
                    DateTime ProcessDT = new DateTime();

                    // The process month's ProcessDT, DTFrom and DTTo come back by reference. The
                    // month is passed before the year.
                    DailyAttenInfo objDly = new DailyAttenInfo(mProvider);

                    objDly.GetProcessMonthDateForMonthlySummary(System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(4, 2)), System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(0, 4)), ref ProcessDT, ref DTFrom, ref DTTo);

                    DataTable prevMnthLVDt = null;
                    // Previous-period leave is fetched only when a ProcessDT was found. Otherwise
                    // prevMnthLVDt stays null and the whole block is skipped.
                    if (ProcessDT != DateTime.MinValue)
                    {
                        prevMnthLVDt = GetPreviousMnthLeave(ProcessDT, DTFrom, DTTo, System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]));
                    }

                    if (prevMnthLVDt != null && prevMnthLVDt.Rows.Count > 0)
                    {
                        int tmpVal = 0;
                        decimal appDay = 0;
                        DateTime fDt, tDt, tmpDt, wFromDt, wToDt;
                        // For each such leave, the days before DTFrom are added to the matching
                        // counter. Weekly offs and holidays inside the leave span are then taken
                        // off again.
                        for (int j = 0; j < prevMnthLVDt.Rows.Count; j++)
                        {
                            tmpVal = 0;
                            appDay = System.Convert.ToDecimal(System.Convert.ToString(prevMnthLVDt.Rows[j]["Appday"]));
                            fDt = Convert.ToDateTime(System.Convert.ToString(prevMnthLVDt.Rows[j]["FromDate"]));
                            wFromDt = fDt;
                            tDt = Convert.ToDateTime(System.Convert.ToString(prevMnthLVDt.Rows[j]["ToDate"]));
                            wToDt = tDt;



                            // Find Out Dat Difference
                            double totalDays = (tDt - fDt).TotalDays + 1;
                            // The day count is inclusive: a leave running from one day to the next
                            // has a TotalDays of 1, plus 1, giving 2 visits. A fractional
                            // application whose count comes to 0 is still given one visit.
                            tmpVal = System.Convert.ToInt32(totalDays);
                            if (tmpVal == 0 && appDay > 0 && appDay < 1)
                            {
                                tmpVal = 1;
                            }
                            tmpDt = fDt;

                            decimal cnt = 0; // used to calculate halfday,fda,fdp or fullday
                            for (int k = 0; k < tmpVal; k++)
                            {
                                cnt = 0;
                                tmpDt = fDt.AddDays(k);
                                // wToDt is set on every visited day, including days on or after
                                // DTFrom. As a result, the weekly-off query below spans the whole
                                // leave, not only the days that were counted.
                                wToDt = tmpDt;

                                // Only days before DTFrom count. The first and last day of the
                                // leave give 1 for a type1 of F, 0.5 for an H in type1 or type2,
                                // and 0 otherwise, while days in between give 1. For example, a
                                // four-day leave with type1 F and DTFrom on its third day adds 1 +
                                // 1 = 2.
                                if (tmpDt < DTFrom)
                                {
                                    if (tmpDt == fDt)
                                    {
                                        if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type1"]) == "F")
                                        {
                                            cnt = 1;

                                        }
                                        else if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type1"]) == "H")
                                        {

                                            cnt = System.Convert.ToDecimal(0.5);
                                        }
                                        else if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type2"]) == "H")
                                        {

                                            cnt = System.Convert.ToDecimal(0.5);
                                        }
                                    }
                                    else if (tmpDt == tDt)
                                    {
                                        if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type1"]) == "F")
                                        {
                                            cnt = 1;

                                        }
                                        else if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type1"]) == "H")
                                        {

                                            cnt = System.Convert.ToDecimal(0.5);
                                        }
                                        else if (System.Convert.ToString(prevMnthLVDt.Rows[j]["type2"]) == "H")
                                        {

                                            cnt = System.Convert.ToDecimal(0.5);
                                        }
                                    }
                                    else
                                    {
                                        cnt = 1;
                                    }

                                    // Here AppType CO, not CO-, adds to compen_leave_enjoy, and
                                    // OTH is treated as OL. Any other type adds nothing.
                                    switch (System.Convert.ToString(prevMnthLVDt.Rows[j]["AppType"]).ToUpper())
                                    {
                                        case "CL":
                                            //bug7560
                                            cas_leave += cnt;
                                            break;
                                        case "PL":
                                            priv_leave += cnt;
                                            break;
                                        case "SL":
                                            sk_leave += cnt;
                                            break;
                                        case "LWP":
                                            leave_wo_pay += cnt;
                                            break;
                                        case "OL":
                                        case "OTH":
                                            OthLeave += cnt;
                                            break;
                                        case "CO+":
                                            compen_leave_accrued += cnt;
                                            break;
                                        case "CO":
                                            compen_leave_enjoy += cnt;
                                            break;
                                        case "L1":
                                            L1 += cnt;
                                            break;
                                        case "L2":
                                            L2 += cnt;
                                            break;
                                        case "L3":
                                            L3 += cnt;
                                            break;
                                        case "L4":
                                            L4 += cnt;
                                            break;
                                        case "L5":
                                            L5 += cnt;
                                            break;
                                    }
                                }
                            }

                            decimal spVal = 0;
                            sb.Clear();
                            // Sums the weekly-off and holiday portions inside the leave span and
                            // subtracts them from the same counter. This query, unlike the earlier
                            // ones, has no join-to-leave bound.
                            sb.Append(" SELECT SUM(DailyAtten.Portion) as \"Portion\" ");
                            sb.Append(" FROM DailyAtten ");
                            sb.Append(" WHERE DailyAtten.emp_code= ? ");
                            sb.Append(" AND DailyAtten.Dt >= ? AND DailyAtten.Dt <= ? ");
                            sb.Append(" AND (DAType1 In ('WO','WOP','PH','PHP') OR DAType2 In ('WO','WOP','PH','PHP'))  ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]);
                            mCmd1.Parameters.Add("@Dt1", OleDbType.Date).Value = wFromDt;
                            mCmd1.Parameters.Add("@Dt2", OleDbType.Date).Value = wToDt;


                            aReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (aReader.HasRows)
                            {
                                while (aReader.Read())
                                {
                                    spVal = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aReader["Portion"])));
                                    switch (System.Convert.ToString(prevMnthLVDt.Rows[j]["AppType"]).ToUpper())
                                    {
                                        case "CL":
                                            cas_leave -= spVal;
                                            break;
                                        case "PL":
                                            priv_leave -= spVal;
                                            break;
                                        case "SL":
                                            sk_leave -= spVal;
                                            break;
                                        case "LWP":
                                            leave_wo_pay -= spVal;
                                            break;
                                        case "OL":
                                        case "OTH":
                                            OthLeave -= spVal;
                                            break;
                                        case "CO+":
                                            compen_leave_accrued -= spVal;
                                            break;
                                        case "CO":
                                            compen_leave_enjoy -= spVal;
                                            break;
                                        case "L1":
                                            L1 -= spVal;
                                            break;
                                        case "L2":
                                            L2 -= spVal;
                                            break;
                                        case "L3":
                                            L3 -= spVal;
                                            break;
                                        case "L4":
                                            L4 -= spVal;
                                            break;
                                        case "L5":
                                            L5 -= spVal;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            aReader.Close();
                        }

                    }
                    //Previous Month Leave Purpose code ends here on 11-06-2011


                    //** Adjustment Encashment Closure Calculation
                    DateTime ptoDt = new DateTime();
                    DateTime pFrmDt = new DateTime();
                    DateTime processDT = new DateTime();

                    // The same process-month call is made again, this time to get the encashment
                    // window. Its pFrmDt and ptoDt are also passed, as strings, to the save.
                    objDly.GetProcessMonthDateForMonthlySummary(System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(4, 2)), System.Convert.ToInt32(System.Convert.ToString(pMnthYear).Substring(0, 4)), ref processDT, ref pFrmDt, ref ptoDt);


                    // Each row carries AppType, AdjType and TotalDays. AdjType 1 sets that type's
                    // Ench_ field, AdjType 2 sets its Adj_ field, and any other AdjType is
                    // ignored. A later row of the same type overwrites an earlier one, except that
                    // CO, CO+ and CO- are added together in the first branch.
                    DataTable aDt3 = GetEnchDaysValues(pFrmDt, ptoDt, System.Convert.ToInt32(aEmpInfo.Rows[i]["emp_code"]));
                    if (aDt3 != null && aDt3.Rows.Count > 0)
                    {
                        for (int k = 0; k < aDt3.Rows.Count; k++)
                        {
                            //*** bug 28071 on 30-09-2015
                            if (!IsLevTypeFromAddOtherInfo)
                            {
                                switch (aDt3.Rows[k]["AppType"].ToString().ToUpper())
                                {
                                    case "CL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_CL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_CL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "PL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_PL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_PL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "SL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_SL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_SL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "OL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_OL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_OL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "CO":
                                    case "CO+":
                                    case "CO-":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_COM += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_COM += System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "L1":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_L1 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_L1 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "L2":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_L2 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_L2 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "L3":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_L3 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_L3 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "L4":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_L4 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_L4 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "L5":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_L5 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_L5 = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                switch (aDt3.Rows[k]["AppType"].ToString().ToUpper())
                                {
                                    case "CL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_CL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_CL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "PL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_PL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_PL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "SL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_SL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_SL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "OL":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_OL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_OL = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;
                                    case "CO":
                                    case "CO+":
                                    case "CO-":
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 1)
                                        {
                                            Ench_COM = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        if (System.Convert.ToInt32(aDt3.Rows[k]["AdjType"]) == 2)
                                        {
                                            Adj_COM = System.Convert.ToDecimal(Conversion.Val(System.Convert.ToString(aDt3.Rows[k]["TotalDays"])));
                                        }
                                        break;

                                }
                            }
                        }
                    }
                    // Saves only after every counter for this employee is final. The dates are
                    // passed through Convert.ToString, so their text follows the current culture's
                    // date format.
                    SaveMonthlyAtten(ref mCmd1, System.Convert.ToString(pFrmDt), System.Convert.ToString(ptoDt));

                    // Progress is offset by 10 so the first employee already shows some progress.
                    // With 90 employees, the first pass reports 10 and the last reports 99, which
                    // is why 100 is sent after the loop.
                    ProgCounter = ((decimal)(i + 10) / (decimal)(aEmpInfo.Rows.Count + 10) * (decimal)(100));
                    MnthlySummGennProggChanged(this, Convert.ToInt32(ProgCounter));

                    // A non-empty errorMsg after the save stops the loop. -1 is reported, the
                    // method returns false, and the later employees are left unprocessed.
                    if (System.Convert.ToString(errorMsg ?? "").Trim() != "")
                    {
                        MnthlySummGennProggChanged(this, -1);
                        aBool = false;
                        break;
                    }
                }
                //Added On 28-11-2011 to show total summary proccessing is 100% even mnthlysum increment value does not become in 100
                if (ProgCounter < 100)
                {
                    MnthlySummGennProggChanged(this, 100);
                }
                return aBool;
            }
            catch (Exception exc)
            {
                // Any exception is kept in ex and in GlobalFunctions.gException, errorMsg gets a
                // generic message, and -1 is reported. Nothing here undoes the saves already made
                // for earlier employees.
                ex = exc;
                GlobalFunctions.gException = exc;
                errorMsg = "Some error occured while genrating monthly summary.";

                MnthlySummGennProggChanged(this, -1);

                return false;
            }
            finally
            {
                // Closes the shared reader if an exception struck while it was open. On normal
                // paths, every query has already closed it.
                if (aReader != null)
                    if (!aReader.IsClosed) aReader.Close();
            }
        }
    }
}
