/*
 * Saves one employee's monthly attendance summary, held in this object's fields and keyed by
 * emp_code and mnth_year, to MonthlyAtten; it can also delete that row or reload it.
 * SaveMonthlyAtten first checks whether the row exists, then opens one objDB transaction and
 * either inserts or updates all columns. For web payroll databases it also stamps the month onto
 * approved LeaveAdjTrans rows in a given date range. The transaction commits only if the main
 * write reports at least one row. Failures are stored in errorMsg and ex rather than thrown.
 */
using System;
using System.Text;
using System.Data.OleDb;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// The mCmd1 parameter is the caller's command passed by ref and hides the field of the
        /// same name. Here it only carries SQL text and parameters, which objDB.ExecTrans executes.
        /// FromDt and ToDt are optional date strings used only for the LeaveAdjTrans stamping step,
        /// and that step is skipped unless both are given.
        /// </summary>
        public void SaveMonthlyAtten(ref OleDbCommand mCmd1, string FromDt="", string ToDt="")
        {
            try
            {
                sb = new StringBuilder();
                // The existence check runs on the caller's command before BeginTrans, so it is
                // outside the transaction. Its answer chooses INSERT or UPDATE and decides whether
                // an srno parameter is supplied.
                bool MonthlyAttenExist = IsRecordExistsInMonthlyAtten(emp_code, mnth_year, ref mCmd1);
                // From here until CommitTrans or RollbackTrans, the MonthlyAtten write and the
                // LeaveAdjTrans stamping are committed or rolled back together.
                objDB.BeginTrans();
                sb.Clear();
                // OleDb binds ? markers by position. The 115 column names, the 115 markers and the
                // Add calls below must therefore stay in exactly the same order, and adding a
                // column means editing all three.
                if (MonthlyAttenExist == false)
                {
                    sb.Append(" Insert into MonthlyAtten( ");
                    sb.Append(" day_present, sk_leave");
                    sb.Append(", priv_leave, cas_leave, compen_leave_enjoy, compen_leave_accrued");
                    sb.Append(", OthLeave, wkly_off, paid_holiday, leave_wo_pay");
                    sb.Append(", day_absent, ot_hours, TotHrs, LateHrs");
                    sb.Append(", EarlyHrs, ExtraHrs, LateMark, Paid_Holiday_Paid");
                    sb.Append(", Wkly_Off_paid, gr_code, br_code, dept");
                    sb.Append(", not_hours, Extra_Off, WklyOffHrs, L1");
                    sb.Append(", L1_increm, L1_ench, L2, L2_increm");
                    sb.Append(", L2_ench, L3, L3_increm, L3_ench");
                    sb.Append(", L4, L4_increm, L4_ench, L5");
                    sb.Append(", L5_increm, L5_ench, ActOTHrs, EffectiveHrs");
                    sb.Append(", EffectiveHrsOT, EffectiveHrsShift, CompMinHrs, LatemarkIn");
                    sb.Append(", LatemarkOut, AF1, AF2, AF3");
                    sb.Append(", AF4, AF5, AF6, AF7");
                    sb.Append(", AF8, AF9, AF10, AT1");
                    sb.Append(", AT2, AT3, AT4, AT5");
                    sb.Append(", AT6, AT7, AT8, AT9");
                    sb.Append(", AT10, GradeId, BranchId, DeptId ");
                    sb.Append(", LM_PL,LM_CL,LM_SL,LM_OL,LM_COM,LM_LWP,LM_L1,LM_L2,LM_L3,LM_L4,LM_L5 ");
                    sb.Append(", Muster_PL,Muster_CL,Muster_SL,Muster_OL,Muster_COM,Muster_LWP,Muster_L1,Muster_L2,Muster_L3,Muster_L4,Muster_L5 ");
                    sb.Append(", Adj_PL,Adj_CL,Adj_SL,Adj_OL,Adj_COM,Adj_L1,Adj_L2,Adj_L3,Adj_L4,Adj_L5 ");
                    sb.Append(", Ench_PL,Ench_CL,Ench_SL,Ench_OL,Ench_COM,Ench_L1,Ench_L2,Ench_L3,Ench_L4,Ench_L5 ");
                    // srno, emp_code and mnth_year come last. This lets the insert share the Add
                    // sequence with the update, whose final two markers are the same two keys in
                    // its WHERE clause.
                    sb.Append(", srno, emp_code, mnth_year )   ");
                    sb.Append(" values ( ");
                    sb.Append("?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ? ");
                    // These four marker groups of 11, 11, 10 and 10 match the LM_, Muster_, Adj_
                    // and Ench_ column lists; the Adj_ and Ench_ lists have no LWP column.
                    sb.Append(", ?,?,?,?,?,?,?,?,?,?,?");
                    sb.Append(", ?,?,?,?,?,?,?,?,?,?,? ");
                    sb.Append(", ?,?,?,?,?,?,?,?,?,? ");
                    sb.Append(", ?,?,?,?,?,?,?,?,?,?");
                    sb.Append(", ?, ?, ? ) ");
                }
                else
                {
                    // The update sets the same 112 data columns in the same order as the insert,
                    // then takes the two keys for its WHERE clause. srno is not in the SET list,
                    // so an existing row keeps its number.
                    sb.Append(" Update MonthlyAtten Set  ");
                    sb.Append(" day_present = ?, sk_leave = ?");
                    sb.Append(", priv_leave = ?, cas_leave = ?, compen_leave_enjoy = ?, compen_leave_accrued = ?");
                    sb.Append(", OthLeave = ?, wkly_off = ?, paid_holiday = ?, leave_wo_pay = ?");
                    sb.Append(", day_absent = ?, ot_hours = ?, TotHrs = ?, LateHrs = ?");
                    sb.Append(", EarlyHrs = ?, ExtraHrs = ?, LateMark = ?, Paid_Holiday_Paid = ?");
                    sb.Append(", Wkly_Off_paid = ?, gr_code = ?, br_code = ?, dept = ?");
                    sb.Append(", not_hours = ?, Extra_Off = ?, WklyOffHrs = ?, L1 = ?");
                    sb.Append(", L1_increm = ?, L1_ench = ?, L2 = ?, L2_increm = ?");
                    sb.Append(", L2_ench = ?, L3 = ?, L3_increm = ?, L3_ench = ?");
                    sb.Append(", L4 = ?, L4_increm = ?, L4_ench = ?, L5 = ?");
                    sb.Append(", L5_increm = ?, L5_ench = ?, ActOTHrs = ?, EffectiveHrs = ?");
                    sb.Append(", EffectiveHrsOT = ?, EffectiveHrsShift = ?, CompMinHrs = ?, LatemarkIn = ?");
                    sb.Append(", LatemarkOut = ?, AF1 = ?, AF2 = ?, AF3 = ?");
                    sb.Append(", AF4 = ?, AF5 = ?, AF6 = ?, AF7 = ?");
                    sb.Append(", AF8 = ?, AF9 = ?, AF10 = ?, AT1 = ?");
                    sb.Append(", AT2 = ?, AT3 = ?, AT4 = ?, AT5 = ?");
                    sb.Append(", AT6 = ?, AT7 = ?, AT8 = ?, AT9 = ?");
                    sb.Append(", AT10 = ?, GradeId = ?, BranchId = ?, DeptId = ? ");
                    sb.Append(", LM_PL = ?, LM_CL = ?, LM_SL = ?, LM_OL = ?, LM_COM = ?, LM_LWP = ?, LM_L1  = ?,LM_L2 = ?,LM_L3 = ?,LM_L4 = ?,LM_L5 = ?");
                    sb.Append(", Muster_PL = ?, Muster_CL = ?, Muster_SL = ?, Muster_OL = ?, Muster_COM = ?, Muster_LWP = ?,Muster_L1 = ?,Muster_L2 = ?,Muster_L3 = ?,Muster_L4 = ?,Muster_L5 = ? ");
                    sb.Append(", Adj_PL = ?, Adj_CL = ?, Adj_SL = ?, Adj_OL = ?, Adj_COM = ?, Adj_L1 = ?, Adj_L2 = ?, Adj_L3 = ?, Adj_L4 = ?, Adj_L5 = ? ");
                    sb.Append(", Ench_PL = ?, Ench_CL = ?, Ench_SL = ?, Ench_OL = ?, Ench_COM = ?, Ench_L1 = ?, Ench_L2 = ?, Ench_L3 = ?, Ench_L4 = ?, Ench_L5 = ? ");
                    sb.Append(" WHERE emp_code = ? and mnth_year = ?  ");
                }

                mCmd1.CommandText = sb.ToString();
                // The command came from the caller and may still hold parameters from the
                // existence check or an earlier statement, so they are cleared first.
                mCmd1.Parameters.Clear();
                // From here to Ench_L5, the Add order is the column order shared by both
                // statements. Names such as @day_present are labels only and play no part in
                // binding.
                mCmd1.Parameters.Add("@day_present", OleDbType.Decimal).Value = day_present;
                mCmd1.Parameters.Add("@sk_leave", OleDbType.Decimal).Value = sk_leave;
                mCmd1.Parameters.Add("@priv_leave", OleDbType.Decimal).Value = priv_leave;
                mCmd1.Parameters.Add("@cas_leave", OleDbType.Decimal).Value = cas_leave;
                mCmd1.Parameters.Add("@compen_leave_enjoy", OleDbType.Decimal).Value = compen_leave_enjoy;
                mCmd1.Parameters.Add("@compen_leave_accrued", OleDbType.Decimal).Value = compen_leave_accrued;
                mCmd1.Parameters.Add("@OthLeave", OleDbType.Decimal).Value = OthLeave;
                mCmd1.Parameters.Add("@wkly_off", OleDbType.Decimal).Value = wkly_off;
                mCmd1.Parameters.Add("@paid_holiday", OleDbType.Decimal).Value = paid_holiday;
                mCmd1.Parameters.Add("@leave_wo_pay", OleDbType.Decimal).Value = leave_wo_pay;
                mCmd1.Parameters.Add("@day_absent", OleDbType.Decimal).Value = day_absent;
                mCmd1.Parameters.Add("@ot_hours", OleDbType.Decimal).Value = ot_hours;
                mCmd1.Parameters.Add("@TotHrs", OleDbType.Decimal).Value = TotHrs;
                mCmd1.Parameters.Add("@LateHrs", OleDbType.Decimal).Value = LateHrs;
                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Decimal).Value = EarlyHrs;
                mCmd1.Parameters.Add("@ExtraHrs", OleDbType.Decimal).Value = ExtraHrs;
                mCmd1.Parameters.Add("@LateMark", OleDbType.Decimal).Value = LateMark;
                mCmd1.Parameters.Add("@Paid_Holiday_Paid", OleDbType.Decimal).Value = Paid_Holiday_Paid;
                mCmd1.Parameters.Add("@Wkly_Off_paid", OleDbType.Decimal).Value = Wkly_Off_paid;
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar).Value = gr_code;
                mCmd1.Parameters.Add("@br_code", OleDbType.VarChar).Value = br_code;
                mCmd1.Parameters.Add("@dept", OleDbType.VarChar).Value = dept;
                mCmd1.Parameters.Add("@not_hours", OleDbType.Decimal).Value = not_hours;
                mCmd1.Parameters.Add("@Extra_Off", OleDbType.Decimal).Value = Extra_Off;
                mCmd1.Parameters.Add("@WklyOffHrs", OleDbType.Decimal).Value = WklyOffHrs;
                mCmd1.Parameters.Add("@L1", OleDbType.Decimal).Value = L1;
                mCmd1.Parameters.Add("@L1_increm", OleDbType.Decimal).Value = L1_increm;
                mCmd1.Parameters.Add("@L1_ench", OleDbType.Decimal).Value = L1_ench;
                mCmd1.Parameters.Add("@L2", OleDbType.Decimal).Value = L2;
                mCmd1.Parameters.Add("@L2_increm", OleDbType.Decimal).Value = L2_increm;
                mCmd1.Parameters.Add("@L2_ench", OleDbType.Decimal).Value = L2_ench;
                mCmd1.Parameters.Add("@L3", OleDbType.Decimal).Value = L3;
                mCmd1.Parameters.Add("@L3_increm", OleDbType.Decimal).Value = L3_increm;
                mCmd1.Parameters.Add("@L3_ench", OleDbType.Decimal).Value = L3_ench;
                mCmd1.Parameters.Add("@L4", OleDbType.Decimal).Value = L4;
                mCmd1.Parameters.Add("@L4_increm", OleDbType.Decimal).Value = L4_increm;
                mCmd1.Parameters.Add("@L4_ench", OleDbType.Decimal).Value = L4_ench;
                mCmd1.Parameters.Add("@L5", OleDbType.Decimal).Value = L5;
                mCmd1.Parameters.Add("@L5_increm", OleDbType.Decimal).Value = L5_increm;
                mCmd1.Parameters.Add("@L5_ench", OleDbType.Decimal).Value = L5_ench;
                mCmd1.Parameters.Add("@ActOTHrs", OleDbType.Decimal).Value = ActOTHrs;
                mCmd1.Parameters.Add("@EffectiveHrs", OleDbType.Decimal).Value = EffectiveHrs;
                mCmd1.Parameters.Add("@EffectiveHrsOT", OleDbType.Decimal).Value = EffectiveHrsOT;
                mCmd1.Parameters.Add("@EffectiveHrsShift", OleDbType.Decimal).Value = EffectiveHrsShift;
                mCmd1.Parameters.Add("@CompMinHrs", OleDbType.Decimal).Value = CompMinHrs;
                mCmd1.Parameters.Add("@LatemarkIn", OleDbType.Decimal).Value = LatemarkIn;
                mCmd1.Parameters.Add("@LatemarkOut", OleDbType.Decimal).Value = LatemarkOut;
                mCmd1.Parameters.Add("@AF1", OleDbType.Decimal).Value = AF1;
                mCmd1.Parameters.Add("@AF2", OleDbType.Decimal).Value = AF2;
                mCmd1.Parameters.Add("@AF3", OleDbType.Decimal).Value = AF3;
                mCmd1.Parameters.Add("@AF4", OleDbType.Decimal).Value = AF4;
                mCmd1.Parameters.Add("@AF5", OleDbType.Decimal).Value = AF5;
                mCmd1.Parameters.Add("@AF6", OleDbType.Decimal).Value = AF6;
                mCmd1.Parameters.Add("@AF7", OleDbType.Decimal).Value = AF7;
                mCmd1.Parameters.Add("@AF8", OleDbType.Decimal).Value = AF8;
                mCmd1.Parameters.Add("@AF9", OleDbType.Decimal).Value = AF9;
                mCmd1.Parameters.Add("@AF10", OleDbType.Decimal).Value = AF10;
                mCmd1.Parameters.Add("@AT1", OleDbType.Decimal).Value = AT1;
                mCmd1.Parameters.Add("@AT2", OleDbType.Decimal).Value = AT2;
                mCmd1.Parameters.Add("@AT3", OleDbType.Decimal).Value = AT3;
                mCmd1.Parameters.Add("@AT4", OleDbType.Decimal).Value = AT4;
                mCmd1.Parameters.Add("@AT5", OleDbType.Decimal).Value = AT5;
                mCmd1.Parameters.Add("@AT6", OleDbType.Decimal).Value = AT6;
                mCmd1.Parameters.Add("@AT7", OleDbType.Decimal).Value = AT7;
                mCmd1.Parameters.Add("@AT8", OleDbType.Decimal).Value = AT8;
                mCmd1.Parameters.Add("@AT9", OleDbType.Decimal).Value = AT9;
                mCmd1.Parameters.Add("@AT10", OleDbType.Decimal).Value = AT10;

                // The three Id columns are bound as integers, while gr_code, br_code and dept
                // above go as VarChar codes.
                mCmd1.Parameters.Add("@GradeId", OleDbType.Integer).Value = GradeID;
                mCmd1.Parameters.Add("@BranchId", OleDbType.Integer).Value = BranchID;
                mCmd1.Parameters.Add("@DeptId", OleDbType.Integer).Value = DeptID;

                mCmd1.Parameters.Add("@LM_PL", OleDbType.Decimal).Value = LM_PL;
                mCmd1.Parameters.Add("@LM_CL", OleDbType.Decimal).Value = LM_CL;
                mCmd1.Parameters.Add("@LM_SL", OleDbType.Decimal).Value = LM_SL;
                mCmd1.Parameters.Add("@LM_OL", OleDbType.Decimal).Value = LM_OL;
                mCmd1.Parameters.Add("@LM_COM", OleDbType.Decimal).Value = LM_COM;
                mCmd1.Parameters.Add("@LM_LWP", OleDbType.Decimal).Value = LM_LWP;
                mCmd1.Parameters.Add("@LM_L1", OleDbType.Decimal).Value = LM_L1;
                mCmd1.Parameters.Add("@LM_L2", OleDbType.Decimal).Value = LM_L2;
                mCmd1.Parameters.Add("@LM_L3", OleDbType.Decimal).Value = LM_L3;
                mCmd1.Parameters.Add("@LM_L4", OleDbType.Decimal).Value = LM_L4;
                mCmd1.Parameters.Add("@LM_L5", OleDbType.Decimal).Value = LM_L5;
                mCmd1.Parameters.Add("@Muster_PL", OleDbType.Decimal).Value = Muster_PL;
                mCmd1.Parameters.Add("@Muster_CL", OleDbType.Decimal).Value = Muster_CL;
                mCmd1.Parameters.Add("@Muster_SL", OleDbType.Decimal).Value = Muster_SL;
                mCmd1.Parameters.Add("@Muster_OL", OleDbType.Decimal).Value = Muster_OL;
                mCmd1.Parameters.Add("@Muster_COM", OleDbType.Decimal).Value = Muster_COM;
                mCmd1.Parameters.Add("@Muster_LWP", OleDbType.Decimal).Value = Muster_LWP;
                mCmd1.Parameters.Add("@Muster_L1", OleDbType.Decimal).Value = Muster_L1;
                mCmd1.Parameters.Add("@Muster_L2", OleDbType.Decimal).Value = Muster_L2;
                mCmd1.Parameters.Add("@Muster_L3", OleDbType.Decimal).Value = Muster_L3;
                mCmd1.Parameters.Add("@Muster_L4", OleDbType.Decimal).Value = Muster_L4;
                mCmd1.Parameters.Add("@Muster_L5", OleDbType.Decimal).Value = Muster_L5;
                mCmd1.Parameters.Add("@Adj_PL", OleDbType.Decimal).Value = Adj_PL;
                mCmd1.Parameters.Add("@Adj_CL", OleDbType.Decimal).Value = Adj_CL;
                mCmd1.Parameters.Add("@Adj_SL", OleDbType.Decimal).Value = Adj_SL;
                mCmd1.Parameters.Add("@Adj_OL", OleDbType.Decimal).Value = Adj_OL;
                mCmd1.Parameters.Add("@Adj_COM", OleDbType.Decimal).Value = Adj_COM;
                mCmd1.Parameters.Add("@Adj_L1", OleDbType.Decimal).Value = Adj_L1;
                mCmd1.Parameters.Add("@Adj_L2", OleDbType.Decimal).Value = Adj_L2;
                mCmd1.Parameters.Add("@Adj_L3", OleDbType.Decimal).Value = Adj_L3;
                mCmd1.Parameters.Add("@Adj_L4", OleDbType.Decimal).Value = Adj_L4;
                mCmd1.Parameters.Add("@Adj_L5", OleDbType.Decimal).Value = Adj_L5;
                mCmd1.Parameters.Add("@Ench_PL", OleDbType.Decimal).Value = Ench_PL;
                mCmd1.Parameters.Add("@Ench_CL", OleDbType.Decimal).Value = Ench_CL;
                mCmd1.Parameters.Add("@Ench_SL", OleDbType.Decimal).Value = Ench_SL;
                mCmd1.Parameters.Add("@Ench_OL", OleDbType.Decimal).Value = Ench_OL;
                mCmd1.Parameters.Add("@Ench_COM", OleDbType.Decimal).Value = Ench_COM;
                mCmd1.Parameters.Add("@Ench_L1", OleDbType.Decimal).Value = Ench_L1;
                mCmd1.Parameters.Add("@Ench_L2", OleDbType.Decimal).Value = Ench_L2;
                mCmd1.Parameters.Add("@Ench_L3", OleDbType.Decimal).Value = Ench_L3;
                mCmd1.Parameters.Add("@Ench_L4", OleDbType.Decimal).Value = Ench_L4;
                mCmd1.Parameters.Add("@Ench_L5", OleDbType.Decimal).Value = Ench_L5;

                // Only the insert has an srno marker, and adding this parameter on the update path
                // would push emp_code and mnth_year out of position. The value is whatever
                // DbCommon.GetMaxID returns for MonthlyAtten.srno; that call is given mProvider,
                // not the transaction's objDB.
                if (MonthlyAttenExist == false)
                    mCmd1.Parameters.Add("@srno", OleDbType.Integer).Value = DbCommon.GetMaxID("MonthlyAtten", "srno", mProvider);
                // These two parameters close both statements: they are the last insert columns, or
                // the emp_code and mnth_year markers of the update's WHERE clause.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = mnth_year;
                // recordStatus holds only this result, and it alone decides commit or rollback
                // below; the result of the LeaveAdjTrans update that follows is not checked.
                recordStatus = objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                if (IsWebPayrollDB == true)
                {
                    // An empty string becomes the default DateTime, which the next test treats as
                    // not given. A non-empty string that Convert.ToDateTime cannot parse throws,
                    // lands in the catch and rolls back the MonthlyAtten write as well.
                    DateTime oFromDt = string.IsNullOrEmpty(FromDt) ? new DateTime() : Convert.ToDateTime(FromDt);
                    DateTime oToDt = string.IsNullOrEmpty(ToDt) ? new DateTime() : Convert.ToDateTime(ToDt);
                    if (oFromDt != new DateTime() && oToDt != new DateTime())
                    {
                        sb.Clear();
                        // Assigns this month to approved adjustments: rows with appstatus 'A', no
                        // mnth_year yet and Appr_Date in range. GetEnchDaysValues sums rows by the
                        // same filter, so once stamped they drop out of that sum.
                        sb.Append(" UPDATE LeaveAdjTrans SET mnth_year = ? WHERE appstatus='A' ");
                        sb.Append(" AND Appr_Date >= ? ");
                        sb.Append(" AND Appr_Date <= ? AND emp_code = ? ");
                        sb.Append(" AND mnth_year is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = mnth_year;
                        mCmd1.Parameters.Add("@ApprovedDate1", OleDbType.DBTimeStamp);
                        mCmd1.Parameters.Add("@ApprovedDate2", OleDbType.DBTimeStamp);
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        // The range is widened to whole days, from 00:00:00 on FromDt to 23:59:59
                        // on ToDt. For example, a ToDt of 10:30 still covers a row approved at
                        // 18:00 that same day.
                        mCmd1.Parameters["@ApprovedDate1"].Value = new DateTime(oFromDt.Year, oFromDt.Month, oFromDt.Day, 0, 0, 0);
                        mCmd1.Parameters["@ApprovedDate2"].Value = new DateTime(oToDt.Year, oToDt.Month, oToDt.Day, 23, 59, 59);
                        mCmd1.Parameters["@emp_code"].Value = emp_code;
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                
                // A result below 1, such as an update that matched no row, rolls back the whole
                // transaction, including any LeaveAdjTrans stamping.
                if (recordStatus < 1)
                {
                    objDB.RollbackTrans(true);
                    errorMsg = "Error can not add record to destination.";
                }
                else
                    objDB.CommitTrans(true);
            }
            catch (Exception e)
            {
                // Any failure, whether in building the statement, parsing the dates or executing,
                // is kept in ex and described in errorMsg with the exception text; nothing is
                // rethrown.
                ex = e;
                objDB.RollbackTrans(true);
                errorMsg = "Error can not add record to destination." + Environment.NewLine;
                errorMsg += "Message : " + e.Message;
            }
        }

        /// <summary>
        /// Deletes the MonthlyAtten row for this object's emp_code and mnth_year, using a command
        /// that BraneBex places into the mCmd1 field. The statement runs through ExecNonQuery with
        /// no transaction of its own. An exception is only stored in ex and errorMsg is left
        /// untouched, so callers must check ex to detect a failure.
        /// </summary>
        public void DeleteMonthlyAtten()
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" Delete from MonthlyAtten where emp_code=? and mnth_year=?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameters follow the marker order, emp_code then mnth_year, because binding
                // is positional.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = emp_code;
                mCmd1.Parameters["@mnth_year"].Value = mnth_year;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            { }
        }

        /// <summary>
        /// Gets a command from BraneBex into the mCmd1 field and hands it to the overload that
        /// takes the command by ref. An exception from either step is stored in ex instead of being
        /// thrown.
        /// </summary>
        public void CallFill(int pEmpCode, int pMnthYear)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                CallFill(pEmpCode, pMnthYear, ref mCmd1);
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            { }
        }
    }
}
