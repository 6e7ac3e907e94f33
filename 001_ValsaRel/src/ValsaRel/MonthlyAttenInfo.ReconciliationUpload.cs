/*
 * Posts one month's leave reconciliation into LeaveAdjTrans as approved, non-editable adjustment
 * rows, one per employee whose balance for the chosen leave column is non-zero.
 * UploadReconciliation first looks up the default UserAttenType for the leave collection. It then
 * builds a SELECT from atten, MonthlyAtten or both, depending on ReconType. Before inserting, it
 * deletes rows from any earlier run that carry the same Remark tag. The three methods share the
 * mCmd1 command and the Remark field, so the order matters: set Remark, delete, then for each row
 * rebuild the INSERT, fill its parameters and execute it.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using WebConnection;
using PelriZa.Interface;
using TorriTix;
using HRUserSetup;
using System.Collections.Generic;

namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        /// <summary>
        /// Employee key; in the SQL below, emp_code joins empinfo, atten, MonthlyAtten and
        /// LeaveAdjTrans.
        /// </summary>
        public int emp_code { get; set; }
        /// <summary>
        /// Month key in the same six-digit year-then-month form as the pMnthYear argument of
        /// UploadReconciliation.
        /// </summary>
        public int mnth_year { get; set; }
        public decimal sk_leave { get; set; }
        public decimal priv_leave { get; set; }
        public decimal cas_leave { get; set; }
        public decimal compen_leave_enjoy { get; set; }
        public decimal compen_leave_accrued { get; set; }
        public decimal OthLeave { get; set; }
        public decimal L1 { get; set; }
        public decimal L1_increm { get; set; }
        public decimal L1_ench { get; set; }
        public decimal L2 { get; set; }
        public decimal L2_increm { get; set; }
        public decimal L2_ench { get; set; }
        public decimal L3 { get; set; }
        public decimal L3_increm { get; set; }
        public decimal L3_ench { get; set; }
        public decimal L4 { get; set; }
        public decimal L4_increm { get; set; }
        public decimal L4_ench { get; set; }
        public decimal L5 { get; set; }
        public decimal L5_increm { get; set; }
        public decimal L5_ench { get; set; }
        /// <summary>
        /// Only assigned, with a generic message, when UploadReconciliation throws; a successful
        /// call leaves any earlier value in place, so read it only after a call you know has
        /// failed.
        /// </summary>
        public string errorMsg { get; set; }

        /// <summary>
        /// Adj_* names match the MonthlyAtten columns that the increment reconciliation adds to the
        /// atten value before comparing it with zero.
        /// </summary>
        public decimal Adj_PL { get; set; }
        public decimal Adj_CL { get; set; }
        public decimal Adj_SL { get; set; }
        public decimal Adj_OL { get; set; }
        public decimal Adj_COM { get; set; }
        public decimal Adj_L1 { get; set; }
        public decimal Adj_L2 { get; set; }
        public decimal Adj_L3 { get; set; }
        public decimal Adj_L4 { get; set; }
        public decimal Adj_L5 { get; set; }

        /// <summary>
        /// Ench_* names match the MonthlyAtten columns that the encashment reconciliation subtracts
        /// from the atten value.
        /// </summary>
        public decimal Ench_PL { get; set; }
        public decimal Ench_CL { get; set; }
        public decimal Ench_SL { get; set; }
        public decimal Ench_OL { get; set; }
        public decimal Ench_COM { get; set; }
        public decimal Ench_L1 { get; set; }
        public decimal Ench_L2 { get; set; }
        public decimal Ench_L3 { get; set; }
        public decimal Ench_L4 { get; set; }
        public decimal Ench_L5 { get; set; }





        /// <summary>
        /// pMnthYear must have at least six digits, year first and month last; shorter values make
        /// Substring throw, and the catch below then only sets errorMsg. mFilterCond is appended
        /// raw right after a WHERE condition, so it must be empty or start with a connective such
        /// as "and". pLeaveType is a column name, and for every branch except LateMarkLeaves and
        /// the pCompareWeb!=1 increment path it must also be a key of that branch's dictionaries.
        /// </summary>
        public void UploadReconciliation(string mFilterCond, int pCompareWeb, int pMnthYear, string ReconType, string pLeaveType,
            string pLeaveTypeCollection, string strEmpStatus = "")
        {
            // Every failure below, including a pLeaveType missing from a dictionary
            // (KeyNotFoundException), ends in the catch at the bottom. Inserts already executed
            // stay in the database.
            try
            {
                DataSet mDsEmp = new DataSet();
                DataView mDvEmp = new DataView();
                // mCmd1 is shared with DeleteLeaveAdjTransReco and GetQueryAdjLeavTransReco, each
                // of which overwrites its CommandText and Parameters.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                StringBuilder sb = new StringBuilder();

                int mMaxID = 0;
                // Provides LeaveIncrementDate, which the increment branch reads to move each row's
                // date to the join date or the resignation date.
                PayslipUserSetUp objLeave = new PayslipUserSetUp();
                objLeave.WebUserSetup();

                // Month digits come from positions 4–5 and year digits from 0–3; a value ending in
                // 02 yields the last day of month 2 of the year given by the first four digits.
                DateTime mMndDt = Convert.ToDateTime(GlobalFunctions.GetLastDateOfMonth
                    (Convert.ToInt32(pMnthYear.ToString().Substring(4, 2)), Convert.ToInt32(pMnthYear.ToString().Substring(0, 4))));
                // Keeps dtofcr's time of day but moves its date to the month end. The encashment,
                // late-mark and used branches date their rows with this value as it stands.
                dtofcr = new DateTime(Convert.ToInt32(mMndDt.Year), Convert.ToInt32(mMndDt.Month), Convert.ToInt32(mMndDt.Day), dtofcr.Hour, dtofcr.Minute, dtofcr.Second);
                DateTime dtNow = GlobalFunctions.getDateTimeNow();
                // Only the time of day is kept; RequestDt and Appr_Date combine dtofcr's date with
                // this time.
                TimeSpan _time_comp = new TimeSpan(dtNow.Hour, dtNow.Minute, dtNow.Second);

                sb.Clear();
                sb.Append(" Select UserAttenType from AttenTypeMaster ");
                sb.Append(" where DefaultFlag='Y' and SpineType=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // A compensatory collection picks "CO-" for used leaves and "CO+" for every other
                // reconciliation type; any other collection code is matched as given.
                if (pLeaveTypeCollection == "CO" && ReconType == "UsedLeaves")
                    mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar).Value = "CO-";
                else if (pLeaveTypeCollection == "CO" && ReconType != "UsedLeaves")
                    mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar).Value = "CO+";
                else
                    mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar).Value = pLeaveTypeCollection;
                // If no default row is found, UserAppType keeps whatever value it already had and
                // is written into every inserted row.
                mDsEmp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mDsEmp != null)
                {
                    mDvEmp.Table = mDsEmp.Tables[0];
                    if (mDvEmp.Count > 0)
                    {
                        UserAppType = mDvEmp[0]["UserAttenType"].ToString();
                    }
                }
                // The DataSet is emptied and disposed here, then replaced by the result of
                // whichever branch runs.
                mDsEmp.Clear();
                mDsEmp.Dispose();

                #region Increment
                // Increment UPDATE fragments, keyed by the atten column name in pLeaveType. Each
                // fragment turns a NULL MonthlyAtten adjustment into 0. Without this, atten.X +
                // NULL would be NULL, NULL <> 0 is never true, and the employee would drop out of
                // the selection.
                Dictionary<string, string> cl_Add = new Dictionary<string, string>()
                            {
                                {"sk_increm", " Adj_SL=0 where Adj_SL is null " },
                                {"cas_increm", " Adj_CL=0 where Adj_CL is null " },
                                {"priv_increm", " Adj_PL=0 where Adj_PL is null " },
                                {"compen_increm", " Adj_COM=0 where Adj_COM is null " },
                                {"OthIncrement", " Adj_OL=0 where Adj_OL is null " },
                                {"L1_increm", " Adj_L1=0 where Adj_L1 is null " },
                                {"L2_increm", " Adj_L2=0 where Adj_L2 is null " },
                                {"L3_increm", " Adj_L3=0 where Adj_L3 is null " },
                                {"L4_increm", " Adj_L4=0 where Adj_L4 is null " },
                                {"L5_increm", " Adj_L5=0 where Adj_L5 is null " }
                            };
                // Each fragment closes the parenthesis opened as "(atten." + pLeaveType. For
                // example, "sk_increm" produces (atten.sk_increm + MonthlyAtten.Adj_SL).
                Dictionary<string, string> cl_Query = new Dictionary<string, string>()
                            {
                                {"sk_increm", " + MonthlyAtten.Adj_SL) " },
                                {"cas_increm", " + MonthlyAtten.Adj_CL) " },
                                {"priv_increm", " + MonthlyAtten.Adj_PL) " },
                                {"compen_increm", " + MonthlyAtten.Adj_COM)" },
                                {"OthIncrement", " + MonthlyAtten.Adj_OL) " },
                                {"L1_increm", " + MonthlyAtten.Adj_L1) " },
                                {"L2_increm", " + MonthlyAtten.Adj_L2) " },
                                {"L3_increm", " + MonthlyAtten.Adj_L3) " },
                                {"L4_increm", " + MonthlyAtten.Adj_L4) " },
                                {"L5_increm", " + MonthlyAtten.Adj_L5) " }
                            };
                #endregion

                #region Encashment
                // Encashment counterparts of the fragments above; they clear NULLs in the Ench_*
                // columns for the month.
                Dictionary<string, string> cm_Add = new Dictionary<string, string>()
                            {
                                {"skench", " Ench_SL=0 where Ench_SL is null " },
                                {"clench", " Ench_CL=0 where Ench_CL is null " },
                                {"plench", " Ench_PL=0 where Ench_PL is null " },
                                {"coench", " Ench_COM=0 where Ench_COM is null " },
                                {"otench", " Ench_OL=0 where Ench_OL is null " },
                                {"L1_ench", " Ench_L1=0 where Ench_L1 is null " },
                                {"L2_ench", " Ench_L2=0 where Ench_L2 is null " },
                                {"L3_ench", " Ench_L3=0 where Ench_L3 is null " },
                                {"L4_ench", " Ench_L4=0 where Ench_L4 is null " },
                                {"L5_ench", " Ench_L5=0 where Ench_L5 is null " }
                            };
                // Here the MonthlyAtten value is subtracted: "plench" gives (atten.plench -
                // MonthlyAtten.Ench_PL), so 3 in atten and 1 already in MonthlyAtten leaves 2 to
                // post.
                Dictionary<string, string> cm_Query = new Dictionary<string, string>()
                            {
                                {"skench", " - MonthlyAtten.Ench_SL) " },
                                {"clench", " - MonthlyAtten.Ench_CL) " },
                                {"plench", " - MonthlyAtten.Ench_PL) " },
                                {"coench", " - MonthlyAtten.Ench_COM)" },
                                {"otench", " - MonthlyAtten.Ench_OL) " },
                                {"L1_ench", " - MonthlyAtten.Ench_L1) " },
                                {"L2_ench", " - MonthlyAtten.Ench_L2) " },
                                {"L3_ench", " - MonthlyAtten.Ench_L3) " },
                                {"L4_ench", " - MonthlyAtten.Ench_L4) " },
                                {"L5_ench", " - MonthlyAtten.Ench_L5) " }
                            };
                #endregion

                #region Used
                // For used leaves the key is both the atten column and the MonthlyAtten column
                // being cleared of NULLs.
                Dictionary<string, string> co_used_Add = new Dictionary<string, string>()
                            {
                                {"sk_leave", " sk_leave=0 where sk_leave is null " },
                                {"cas_leave", " cas_leave=0 where cas_leave is null " },
                                {"priv_leave", " priv_leave=0 where priv_leave is null " },
                                {"compen_leave_enjoy", " compen_leave_enjoy=0 where compen_leave_enjoy is null " },
                                {"OthLeave", " OthLeave=0 where OthLeave is null " },
                                {"L1", " L1=0 where L1 is null " },
                                {"L2", " L2=0 where L2 is null " },
                                {"L3", " L3=0 where L3 is null " },
                                {"L4", " L4=0 where L4 is null " },
                                {"L5", " L5=0 where L5 is null " }
                            };
                // A used-leave difference of zero means the two tables agree, and the row is
                // excluded from posting.
                Dictionary<string, string> co_used_Query = new Dictionary<string, string>()
                            {
                                {"sk_leave", " - MonthlyAtten.sk_leave) " },
                                {"cas_leave", " - MonthlyAtten.cas_leave) " },
                                {"priv_leave", " - MonthlyAtten.priv_leave) " },
                                {"compen_leave_enjoy", " - MonthlyAtten.compen_leave_enjoy) " },
                                {"OthLeave", " - MonthlyAtten.OthLeave) " },
                                {"L1", " - MonthlyAtten.L1) " },
                                {"L2", " - MonthlyAtten.L2) " },
                                {"L3", " - MonthlyAtten.L3) " },
                                {"L4", " - MonthlyAtten.L4) " },
                                {"L5", " - MonthlyAtten.L5) " }
                            };
                #endregion

                // An unrecognised ReconType matches no case: only the default-type lookup above
                // has run, and nothing is written.
                sb.Clear();
                switch (ReconType)
                {
                    case "IncrementLeaves":
                        {
                            // When pCompareWeb is 1, only the difference from what MonthlyAtten
                            // already holds is posted. Otherwise the raw atten value is posted.
                            if (pCompareWeb == 1)
                            {
                                // Runs before the SELECT so that the addition in the SELECT never
                                // meets a NULL.
                                sb.Append(" Update MonthlyAtten set ");
                                sb.Append(cl_Add[pLeaveType]);
                                sb.Append(" and MonthlyAtten.mnth_year=? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                                sb.Clear();
                                // The LEFT JOIN, combined with the equality on
                                // MonthlyAtten.mnth_year in the WHERE clause, keeps only employees
                                // who also have a MonthlyAtten row for the month, because the
                                // unmatched NULL fails the comparison.
                                sb.Append(" select empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");
                                sb.Append(pLeaveType);
                                sb.Append(cl_Query[pLeaveType]);
                                sb.Append("  as EnchDays, ");
                                // The collection code is embedded as a quoted literal with single
                                // quotes doubled, so each result row carries it as AppType.
                                sb.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                                sb.Append(" as AppType, do_join, Do_resign from empinfo inner join atten on empinfo.emp_code=atten.emp_code ");
                                sb.Append(" left join MonthlyAtten on atten.emp_code=MonthlyAtten.emp_code ");
                                sb.Append(" where atten.mnth_year= ? ");
                                sb.Append(" and MonthlyAtten.mnth_year= ? ");
                                sb.Append(" and (atten.");
                                sb.Append(pLeaveType);
                                sb.Append(cl_Query[pLeaveType] + " <> 0 ");
                                // The same sum appears in the select list and in the WHERE clause,
                                // so the Replace below rewrites both.
                                sb.Append(mFilterCond);
                                // The search text matches exactly only when pLeaveType is
                                // "compen_increm". Example: increment 1, atten accrued 2, Adj_COM
                                // 0.5, MonthlyAtten accrued 2 gives (1+2)+(0.5-2) = 1.5.
                                if (pLeaveTypeCollection == "CO")
                                    sb.Replace("(atten.compen_increm + MonthlyAtten.Adj_COM)", "(atten.compen_increm + atten.compen_leave_accrued) + (MonthlyAtten.Adj_COM + (MonthlyAtten.compen_leave_accrued * -1 ))");
                            }
                            else
                            {
                                // Non-compare path: no MonthlyAtten join and no NULL update, and
                                // pLeaveType is used without a dictionary lookup.
                                sb.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, atten.");
                                sb.Append(pLeaveType);
                                sb.Append("  as EnchDays, ");
                                sb.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                                sb.Append("  as AppType, do_join, Do_resign ");
                                sb.Append(" from empinfo INNER JOIN atten on empinfo.emp_code=atten.emp_code ");
                                sb.Append(" where atten.mnth_year=? AND atten.");
                                sb.Append(pLeaveType);
                                sb.Append(" <> 0");
                                sb.Append(mFilterCond);
                                // Replaces both occurrences of atten.compen_increm, so the select
                                // list and the filter both use increment plus accrued.
                                if (pLeaveTypeCollection == "CO")
                                    sb.Replace("atten.compen_increm", "(atten.compen_increm + atten.compen_leave_accrued)");
                            }

                            // OleDb binds ? placeholders by position, so the parameter count and
                            // order must match the ? marks: two month values for the joined query,
                            // one for the plain one.
                            mCmd1.Parameters.Clear();
                            if (pCompareWeb == 1)
                            {
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                                mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                            }
                            else
                            {
                                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            }
                            // Runs after the month parameters are added and before CommandText is
                            // taken from sb, so any clause or parameter it adds lands after them.
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                            mCmd1.CommandText = sb.ToString();
                            mDsEmp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // The Remark tag marks the rows this run owns. DeleteLeaveAdjTransReco
                            // removes earlier rows with the same tag, so rerunning the month
                            // replaces its postings instead of adding more.
                            Remark = "[#Auto Increment." + pLeaveTypeCollection + "#]";
                            // Must run after the SELECT has executed, because it overwrites
                            // mCmd1's text and parameters.
                            this.DeleteLeaveAdjTransReco(mFilterCond, pMnthYear, sb, strEmpStatus);
                            sb.Clear();
                            if (mDsEmp != null)
                            {
                                mDvEmp.Table = mDsEmp.Tables[0];
                                if (mDvEmp.Count > 0)
                                {
                                    for (int i = 0; i <= mDvEmp.Table.Rows.Count - 1; i++)
                                    {
                                        // Rebuilt for every row because the delete changed mCmd1.
                                        // Each iteration starts with fresh, typed, empty
                                        // parameters.
                                        this.GetQueryAdjLeavTransReco(sb);

                                        // Both candidates carry dtofcr's current time of day: one
                                        // is the month-end date, the other the first day of the
                                        // month.
                                        DateTime mDtAdj = new DateTime(Convert.ToInt32(mMndDt.Year), Convert.ToInt32(mMndDt.Month), Convert.ToInt32(mMndDt.Day), dtofcr.Hour, dtofcr.Minute, dtofcr.Second);
                                        DateTime mDtAdjFirst = new DateTime(Convert.ToInt32(mMndDt.Year), Convert.ToInt32(mMndDt.Month), 1, dtofcr.Hour, dtofcr.Minute, dtofcr.Second);

                                        // With "FirstDate", the row is dated the first of the
                                        // month, or the join date if the employee joined later in
                                        // the month. An unparsable or empty do_join is ignored and
                                        // the first of the month stays.
                                        if (objLeave.LeaveIncrementDate == "FirstDate")
                                        {
                                            try
                                            {
                                                DateTime mDtJoin = Convert.ToDateTime(mDvEmp[i]["do_join"].ToString());
                                                if (mDtAdjFirst < mDtJoin)
                                                    mDtAdjFirst = mDtJoin;
                                            }
                                            catch (Exception) { }
                                            // dtofcr is a field, so this new date carries over to
                                            // later rows. Only its date part reaches the insert,
                                            // because the time comes from _time_comp.
                                            dtofcr = new DateTime(mDtAdjFirst.Year, mDtAdjFirst.Month, mDtAdjFirst.Day, mDtAdjFirst.Hour, mDtAdjFirst.Minute, mDtAdjFirst.Second);
                                        }

                                        // With "LastDate", the row is dated the month end, or the
                                        // resignation date if that falls earlier. An empty or
                                        // invalid Do_resign is swallowed and the month end stays.
                                        if (objLeave.LeaveIncrementDate == "LastDate")
                                        {
                                            try
                                            {
                                                DateTime mDtResign = Convert.ToDateTime(mDvEmp[i]["Do_resign"].ToString());
                                                if (mMndDt > mDtResign)
                                                    mDtAdj = mDtResign;
                                            }
                                            catch (Exception) { }
                                            dtofcr = new DateTime(Convert.ToInt32(mDtAdj.Year), Convert.ToInt32(mDtAdj.Month), Convert.ToInt32(mDtAdj.Day), mDtAdj.Hour, mDtAdj.Minute, mDtAdj.Second);
                                        }

                                        // Fetched anew for each row, after the previous row's
                                        // insert has already executed.
                                        mMaxID = DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);

                                        mCmd1.Parameters["@TransNo"].Value = mMaxID;
                                        mCmd1.Parameters["@RequestDt"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);
                                        mCmd1.Parameters["@emp_code"].Value = mDvEmp[i]["emp_code"].ToString();
                                        // The posted value always has the opposite sign of the
                                        // computed difference: 1.5 is written as "-1.5", and -2
                                        // becomes 2. Val reads the leading number of the text and
                                        // gives 0 for empty or non-numeric text.
                                        if (Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString())) > 0)
                                            mCmd1.Parameters["@EnchDays"].Value = "-" + Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString()));
                                        else
                                            mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString())) * -1;
                                        mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                        mCmd1.Parameters["@AppType"].Value = mDvEmp[i]["AppType"].ToString();
                                        mCmd1.Parameters["@mnth_year"].Value = mDvEmp[i]["mnth_year"].ToString();
                                        mCmd1.Parameters["@Remark"].Value = Remark;
                                        // Every increment row is posted with AdjType 2, AppStatus
                                        // "A" and IsEditable "N".
                                        mCmd1.Parameters["@AdjType"].Value = 2;
                                        mCmd1.Parameters["@AppStatus"].Value = "A";
                                        mCmd1.Parameters["@IsEditable"].Value = "N";
                                        mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                        mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Incr Added";
                                        mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);

                                        // Each row is inserted on its own; an exception on one row
                                        // leaves earlier rows inserted and skips the rest.
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                            break;
                        }

                    // Encashment always compares against MonthlyAtten; there is no pCompareWeb
                    // switch and no join- or resign-date handling, so every row uses the month-end
                    // dtofcr.
                    case "EncashLeaves":
                        {
                            // Clears NULL encashment values for the month so the subtraction below
                            // yields a number.
                            sb.Append(" Update MonthlyAtten set ");
                            sb.Append(cm_Add[pLeaveType]);
                            sb.Append(" and MonthlyAtten.mnth_year=? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // The select list and the WHERE clause both use atten value minus
                            // MonthlyAtten encashment. Only employees with a MonthlyAtten row for
                            // the month qualify.
                            sb.Append(" select empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");
                            sb.Append(pLeaveType);
                            sb.Append(cm_Query[pLeaveType]);
                            sb.Append("  as EnchDays, ");
                            sb.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                            sb.Append(" as AppType FROM empinfo INNER JOIN atten ON empinfo.emp_code = atten.emp_code ");
                            sb.Append(" Left Join MonthlyAtten ON atten.emp_code=MonthlyAtten.emp_code ");
                            sb.Append(" where atten.mnth_year= ? ");
                            sb.Append(" and MonthlyAtten.mnth_year= ? ");
                            sb.Append(" and (atten.");
                            sb.Append(pLeaveType);
                            sb.Append(cm_Query[pLeaveType] + " <> 0 ");
                            sb.Append(mFilterCond);
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                            // Adds its employee-status part after the two month parameters,
                            // matching their positions in the text.
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                            mCmd1.CommandText = sb.ToString();
                            mDsEmp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Same delete-then-insert cycle as the increment branch, under an
                            // encashment-specific Remark tag.
                            Remark = "[#LeaveAdjusted-" + pLeaveTypeCollection + "-Encash-PAY#]";
                            this.DeleteLeaveAdjTransReco(mFilterCond, pMnthYear, sb, strEmpStatus);
                            sb.Clear();
                            if (mDsEmp != null)
                            {
                                mDvEmp.Table = mDsEmp.Tables[0];
                                if (mDvEmp.Count > 0)
                                {
                                    for (int i = 0; i <= mDvEmp.Table.Rows.Count - 1; i++)
                                    {
                                        this.GetQueryAdjLeavTransReco(sb);
                                        mMaxID = DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                        mCmd1.Parameters["@TransNo"].Value = mMaxID;
                                        mCmd1.Parameters["@RequestDt"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);
                                        mCmd1.Parameters["@emp_code"].Value = mDvEmp[i]["emp_code"].ToString();
                                        // The sign picks the kind of adjustment. A difference of 0
                                        // or more is posted as is, with AdjType 1. A negative
                                        // difference is posted as its absolute value, with AdjType
                                        // 2: -0.5 becomes 0.5.
                                        if (Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString())) >= 0)
                                        {
                                            mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString()));
                                            mCmd1.Parameters["@AdjType"].Value = 1;
                                            mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Adjustments posted";
                                        }
                                        else
                                        {
                                            mCmd1.Parameters["@EnchDays"].Value = Math.Abs(Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString())));
                                            mCmd1.Parameters["@AdjType"].Value = 2;
                                            mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Increment added";
                                        }
                                        mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                        mCmd1.Parameters["@AppType"].Value = mDvEmp[i]["AppType"].ToString();
                                        mCmd1.Parameters["@mnth_year"].Value = mDvEmp[i]["mnth_year"].ToString();
                                        mCmd1.Parameters["@Remark"].Value = Remark;
                                        mCmd1.Parameters["@AppStatus"].Value = "A";
                                        mCmd1.Parameters["@IsEditable"].Value = "N";
                                        mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                        mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);

                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                            break;
                        }

                    // Late-mark values are read straight from MonthlyAtten; atten is not used and
                    // no NULL update runs. A NULL column fails "<> 0", so that employee is
                    // skipped.
                    case "LateMarkLeaves":
                        {
                            sb.Clear();
                            // Here mnth_year in the select list is MonthlyAtten's and is copied
                            // into each inserted row.
                            sb.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, MonthlyAtten.mnth_year, MonthlyAtten.");
                            sb.Append(pLeaveType);
                            sb.Append("  as EnchDays, ");
                            sb.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                            // The unqualified mnth_year in this WHERE clause is bound to the
                            // single month parameter added below.
                            sb.Append(" as AppType FROM empinfo INNER JOIN MonthlyAtten ON empinfo.emp_code = MonthlyAtten.emp_code where mnth_year=? ");
                            sb.Append(" and MonthlyAtten.");
                            sb.Append(pLeaveType);
                            sb.Append(" <> 0");
                            sb.Append(mFilterCond);
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                            mCmd1.CommandText = sb.ToString();
                            mDsEmp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Tag for late-mark postings; only rows with this exact Remark are
                            // removed before re-posting.
                            Remark = "[#LeaveAdjusted-" + pLeaveTypeCollection + "-LM-PAY#]";
                            this.DeleteLeaveAdjTransReco(mFilterCond, pMnthYear, sb, strEmpStatus);
                            sb.Clear();
                            if (mDsEmp != null)
                            {
                                mDvEmp.Table = mDsEmp.Tables[0];
                                if (mDvEmp.Count > 0)
                                {
                                    for (int i = 0; i <= mDvEmp.Table.Rows.Count - 1; i++)
                                    {
                                        this.GetQueryAdjLeavTransReco(sb);
                                        mMaxID = DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);
                                        mCmd1.Parameters["@TransNo"].Value = mMaxID;
                                        mCmd1.Parameters["@RequestDt"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);
                                        mCmd1.Parameters["@emp_code"].Value = mDvEmp[i]["emp_code"].ToString();
                                        // Posted with the sign it has in MonthlyAtten, unlike the
                                        // increment branch, which flips it.
                                        mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString()));
                                        mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                        mCmd1.Parameters["@AppType"].Value = mDvEmp[i]["AppType"].ToString();
                                        mCmd1.Parameters["@mnth_year"].Value = mDvEmp[i]["mnth_year"].ToString();
                                        mCmd1.Parameters["@Remark"].Value = Remark;
                                        mCmd1.Parameters["@AdjType"].Value = 2;
                                        mCmd1.Parameters["@AppStatus"].Value = "A";
                                        mCmd1.Parameters["@IsEditable"].Value = "N";
                                        mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                        mCmd1.Parameters["@Appr_Remark"].Value = "Monthly Adjustments posted";
                                        mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);

                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                            break;
                        }

                    // Used leaves post atten usage minus what MonthlyAtten already records, only
                    // for non-zero differences.
                    case "UsedLeaves":
                        {
                            // Turns NULL usage columns in MonthlyAtten into 0 for the month so the
                            // subtraction below never yields NULL.
                            sb.Append(" Update MonthlyAtten set ");
                            sb.Append(co_used_Add[pLeaveType]);
                            sb.Append(" and MonthlyAtten.mnth_year=? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Example: atten.priv_leave 4 and MonthlyAtten.priv_leave 3 give 1,
                            // which is posted as 1 day.
                            sb.Append(" SELECT empinfo.emp_code,empinfo.emp_t_code, atten.mnth_year, (atten.");
                            sb.Append(pLeaveType);
                            sb.Append(co_used_Query[pLeaveType]);
                            sb.Append("  as EnchDays, ");
                            sb.Append("'" + (pLeaveTypeCollection ?? string.Empty).Replace("'", "''") + "'");
                            sb.Append(" as AppType FROM empinfo INNER JOIN atten ON empinfo.emp_code = atten.emp_code ");
                            sb.Append(" Left Join MonthlyAtten ON atten.emp_code=MonthlyAtten.emp_code ");
                            sb.Append(" where atten.mnth_year= ? ");
                            sb.Append(" and MonthlyAtten.mnth_year= ? ");
                            sb.Append(" and (atten.");
                            sb.Append(pLeaveType);
                            sb.Append(co_used_Query[pLeaveType] + " <> 0 ");
                            sb.Append(mFilterCond);
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                            mCmd1.Parameters.Add("@Monthlymnth_year", OleDbType.Integer).Value = pMnthYear;
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                            mCmd1.CommandText = sb.ToString();
                            mDsEmp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            sb.Clear();
                            // Used-leave Remark tag, which scopes the delete that follows.
                            Remark = "[#LeaveAdjusted-" + pLeaveTypeCollection + "-Used-PAY#]";
                            this.DeleteLeaveAdjTransReco(mFilterCond, pMnthYear, sb, strEmpStatus);
                            sb.Clear();
                            if (mDsEmp != null)
                            {
                                mDvEmp.Table = mDsEmp.Tables[0];
                                if (mDvEmp.Count > 0)
                                {
                                    for (int i = 0; i <= mDvEmp.Table.Rows.Count - 1; i++)
                                    {
                                        this.GetQueryAdjLeavTransReco(sb);

                                        mMaxID = DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);

                                        mCmd1.Parameters["@TransNo"].Value = mMaxID;
                                        mCmd1.Parameters["@RequestDt"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);
                                        mCmd1.Parameters["@emp_code"].Value = mDvEmp[i]["emp_code"].ToString();
                                        // The difference keeps its sign, so a negative result is
                                        // posted as a negative EnchDays.
                                        mCmd1.Parameters["@EnchDays"].Value = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(mDvEmp[i]["EnchDays"].ToString()));
                                        mCmd1.Parameters["@UserAppType"].Value = UserAppType;
                                        mCmd1.Parameters["@AppType"].Value = mDvEmp[i]["AppType"].ToString();
                                        mCmd1.Parameters["@mnth_year"].Value = mDvEmp[i]["mnth_year"].ToString();
                                        mCmd1.Parameters["@Remark"].Value = Remark;
                                        mCmd1.Parameters["@AdjType"].Value = 2;
                                        mCmd1.Parameters["@AppStatus"].Value = "A";
                                        mCmd1.Parameters["@IsEditable"].Value = "N";
                                        mCmd1.Parameters["@Appr_emp_code"].Value = ApprEmpCode;
                                        mCmd1.Parameters["@Appr_Remark"].Value = "Leave Adjusted while process";
                                        mCmd1.Parameters["@Appr_Date"].Value = new DateTime(dtofcr.Year, dtofcr.Month, dtofcr.Day, _time_comp.Hours, _time_comp.Minutes, _time_comp.Seconds);

                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception)
            {
                // The exception is discarded and only this message is left for the caller; any
                // inserts already executed are not rolled back here.
                errorMsg = "Something Went Wrong!!";
            }
        }

        /// <summary>
        /// Deletes the month's LeaveAdjTrans rows whose Remark equals the current Remark field, so
        /// callers must set Remark first. Appends to sb without clearing it, so sb must be empty on
        /// entry. It replaces mCmd1's text and parameters.
        /// </summary>
        private void DeleteLeaveAdjTransReco(string mFilterCond, int pMnthYear, StringBuilder sb, string strEmpStatus = "")
        {
            sb.Append(" Delete from LeaveAdjTrans where mnth_year=? ");
            sb.Append(" and Remark=? ");
            // With an empty filter, every employee's rows with this tag for the month are deleted.
            // Otherwise the delete is limited to emp_codes that pass the same filter inside a
            // subquery.
            if (mFilterCond != string.Empty)
            {
                // "where 1=1" gives mFilterCond, which begins with a connective, a valid condition
                // to attach to.
                sb.Append(" and emp_code in (select emp_code from empinfo where 1=1 ");
                sb.Append(mFilterCond);
                // This call passes "" for the last argument and runs while the text is being
                // built; the call below passes "1" after the fixed parameters exist.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                sb.Append(" ) ");
            }
            mCmd1.CommandText = sb.ToString();
            // Parameters are cleared only after the text is complete. The month and Remark come
            // first, matching the first two ? marks.
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
            mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = Remark;
            // Runs after @mnth_year and @Remark are added, so anything it binds follows them in
            // position, as the subquery follows them in the text.
            GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
        }

        /// <summary>
        /// Resets sb and mCmd1 to a parameterised INSERT into LeaveadjTrans with 14 empty, typed
        /// parameters. Callers then fill these by name before executing.
        /// </summary>
        private void GetQueryAdjLeavTransReco(StringBuilder sb)
        {
            sb.Clear();
            sb.Append(" INSERT into LeaveadjTrans ");
            sb.Append(" (TransNo,RequestDt,emp_code, ");
            sb.Append(" EnchDays,UserAppType,AppType, ");
            sb.Append(" mnth_year,Remark,AdjType, ");
            sb.Append(" AppStatus,IsEditable,Appr_emp_code, ");
            sb.Append(" Appr_Remark,Appr_Date) ");
            sb.Append(" Values ");
            // Fourteen positional placeholders, one per column listed above. OleDb fills them in
            // the order the parameters are added, not by name.
            sb.Append(" ( ?, ?, ?, ");
            sb.Append(" ?, ?, ?, ");
            sb.Append(" ?, ?, ?, ");
            sb.Append(" ?, ?, ?, ");
            sb.Append(" ?, ? ) ");

            mCmd1.CommandText = sb.ToString();
            // Clearing first matters because the previous command's parameters would otherwise
            // shift every placeholder.
            mCmd1.Parameters.Clear();
            // The parameters must be added in exactly the column order above; the names only let
            // callers set values by name.
            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
            mCmd1.Parameters.Add("@RequestDt", OleDbType.DBTimeStamp);
            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

            mCmd1.Parameters.Add("@EnchDays", OleDbType.Double);
            mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar);
            mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);

            mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
            mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
            // AdjType is a TinyInt; callers write 1 or 2 into it.
            mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt);
            mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
            mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar);
            mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer);
            mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar);
            mCmd1.Parameters.Add("@Appr_Date", OleDbType.DBTimeStamp);
        }
    }
}
