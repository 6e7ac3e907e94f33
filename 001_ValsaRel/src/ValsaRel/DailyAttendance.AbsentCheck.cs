/*
 * Decides whether a day for one employee falls between absence or leave days. It does this by
 * scanning DailyAtten one date at a time, backward and then forward from the given date. During
 * each scan it skips WO and PH days up to a configured limit, then translates any leave code it
 * finds through the employee group's *_sand columns. CheckForAbsent and CheckForAbsent_new share
 * this two-way scan, and both return either a mapped code or the literal NON. The second method
 * also drops leaves that ChkLeaveOptedForSandwichGrace reports as graced, and it counts pairs of
 * leave days next to a WO or PH. The remaining methods build AttenTypeMaster queries, either into
 * a DataSet or into a SqlDataSource, through the shared sb builder.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using PelriZa.Interface;
using PelriZa;
using System.Data.Common;
using System.Data.SqlClient;
using WebConnection;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections.Generic;
using TorriTix;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// The nearest non-skipped day before mDate and the nearest one after it must both carry a
        /// code from the absence or leave list. Only then does this return the backward code mapped
        /// through the *_sand columns, or the forward value when SuffixLeaveType is Y and that
        /// value is WO/PH. Every other outcome returns NON, and an exception returns whatever
        /// mAttType2 holds at that moment.
        /// </summary>
        public string CheckForAbsent(int mEmpCode, DateTime mDate)
        {
            OleDbCommand mCmd = null;
            DbDataReader mReader = null;
            // mPortion1 and mPortion2 keep the Portion of the last day read in each direction for
            // the half-day test after both scans. mCountFwd is the day offset, and the backward
            // and forward scans reuse it.
            double mPortion1 = 0, mPortion2 = 0, mCountFwd = 0;
            // The HalfDayTrans flags record a DP, WOP, PHP or OD code on a part day, and
            // mHalfDayDefaulter1 combines them with the setup switch. mTransaction1 and
            // mTransaction2 mean a listed code was found behind and ahead.
            bool mHalfDayTransEmployee1 = false, mHalfDayTransEmployee2 = false, mHalfDayDefaulter1 = false, mTransaction1 = false, mTransaction2 = false;
            // mAttType2 receives the backward code and mTransColumn the forward code. Both start
            // as NON, so the *_sand lookup runs only if at least one scan stored a code.
            string mAttType1 = "", mAttType2 = "NON", mTransColumn = "NON";
            // Three is the default limit on skipped days, used when the setup value is missing or
            // not positive.
            int mSandwichDays = 3;
            HRUserSetup.PayslipUserSetUp mPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);

            // Both setup loads run before Atten_ConsiderSandwichDays,
            // DisableSandwichRuleForHalfDay and SuffixLeaveType are read below.
            mPayslipUserSetUp.GetAttenSett();
            mPayslipUserSetUp.getAttendanceSetting();
            // A null setting becomes an empty string, and Conversion.Val reads leading digits. For
            // example, "5" gives 5, while blank or non-numeric text gives 0 and keeps the default
            // of 3.
            if (Conversion.Val(mPayslipUserSetUp.Atten_ConsiderSandwichDays ?? "") > 0)
            {
                mSandwichDays = Convert.ToInt32(Conversion.Val(mPayslipUserSetUp.Atten_ConsiderSandwichDays ?? ""));
            }
            sb = new StringBuilder();

            try
            {
                // The ? placeholders are positional under OleDb, so the parameters are added in
                // the same order as emp_code and dt appear in the WHERE clause. Their values are
                // filled in on every pass of the scan.
                BraneBex.GetCommand(ref mCmd);
                sb.Remove(0, sb.Length);
                sb.Append(" select UDAType1,DailyAtten.Portion,UDAType2, DAType1, DAType2 from DailyAtten ");
                sb.Append(" where emp_code = ? And dt = ? ");
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd.CommandText = sb.ToString();
            // A goto from inside the read loop returns here and starts another pass of the while
            // loop. The pass adds one to mCountFwd without resetting it, so the scan moves one
            // more day back.
            Take_BackWardAtten:
                while (true)
                {
                    mCountFwd += 1;
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    // The scanned date is mDate minus the offset. With mDate on the 10th, the
                    // first pass reads the 9th, the second the 8th, and so on.
                    mCmd.Parameters["@dt"].Value = mDate.AddDays(mCountFwd * -1);
                    // A goto leaves the previous reader open partway through its rows, so it is
                    // closed here before the next query reuses the command.
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                        {
                            mReader.Close();
                        }
                    }
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    // A date with no DailyAtten row skips the whole block and reaches the break.
                    // The scan then ends with mTransaction1 still false.
                    if (mReader.HasRows )
                    {
                        while (mReader.Read())
                        {
                            // This value is overwritten on every row read, so only the last
                            // backward day's Portion reaches the half-day test.
                            mPortion1 = Conversion.Val(mReader["Portion"] + string.Empty);
                            // A Portion below 1 takes the part-day branch, which judges the day by
                            // Datype2. A full day is judged by Datype1.
                            if (Conversion.Val(mReader["Portion"] + string.Empty) < 1)
                            {
                                mAttType1 = mReader["Datype2"].ToString();

                                // A DP, WOP, PHP or OD in either column marks this part day for
                                // the half-day rule. That rule can cancel the result when
                                // DisableSandwichRuleForHalfDay is 1.
                                if ((Convert.ToString(mReader["DAType1"] + string.Empty) == "DP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "DP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "WOP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "WOP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "PHP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "PHP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "OD") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "OD"))
                                {
                                    mHalfDayTransEmployee1 = true;
                                }
                                // Any of these thirteen codes counts as an absence or leave hit.
                                // The code is copied into mAttType2 for the *_sand lookup.
                                if ((mAttType1 == "---") || (mAttType1 == "ABS") || (mAttType1 == "LWP") || (mAttType1 == "SL") ||
                                    (mAttType1 == "PL") || (mAttType1 == "CL") || (mAttType1 == "OL") || (mAttType1 == "CO-") || (mAttType1 == "L1") ||
                                    (mAttType1 == "L2") || (mAttType1 == "L3") || (mAttType1 == "L4") || (mAttType1 == "L5"))
                                {
                                    mAttType2 = mAttType1;
                                    mTransaction1 = true;
                                }
                                else
                                {
                                    // A WO or PH in Datype2, with none of DP, OD, WOP or PHP in
                                    // Datype1, is skipped while the offset is within the limit.
                                    // With a limit of 3 and mDate the 10th, WO days on the 9th,
                                    // 8th and 7th are skipped, and the 6th is judged at offset 4.
                                    // If the 6th is also WO, 4 exceeds 3 and the scan ends without
                                    // a hit.
                                    if ((mReader["Datype2"].ToString() == "WO" || mReader["Datype2"].ToString() == "PH") &&
                                        (!(mReader["Datype1"].ToString() == "DP" || mReader["Datype1"].ToString() == "OD" || mReader["Datype1"].ToString() == "WOP" || mReader["Datype1"].ToString() == "PHP"))
                                         && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_BackWardAtten;
                                    }
                                    else
                                    {
                                        // Any other code, or a skippable day beyond the limit,
                                        // ends the backward scan with no hit.
                                        mTransaction1 = false;
                                    }
                                }
                            }
                            else
                            {
                                // On a full day only Datype1 is checked, against the same list.
                                mAttType1 = mReader["Datype1"].ToString();
                                if ((mAttType1 == "---") || (mAttType1 == "ABS") || (mAttType1 == "LWP") || (mAttType1 == "SL") ||
                                (mAttType1 == "PL") || (mAttType1 == "CL") || (mAttType1 == "OL") || (mAttType1 == "CO-") || (mAttType1 == "L1") ||
                                (mAttType1 == "L2") || (mAttType1 == "L3") || (mAttType1 == "L4") || (mAttType1 == "L5"))
                                {
                                    mAttType2 = mAttType1;
                                    mTransaction1 = true;
                                }
                                else
                                {
                                    // On full days the WO or PH skip has no extra Datype2
                                    // condition, only the day limit.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_BackWardAtten;
                                    }
                                    else
                                    {
                                        mTransaction1 = false;
                                    }
                                }
                            }
                        }
                    }
                    // The loop never repeats on its own. Only a goto starts another day, so
                    // reaching this break always ends the scan.
                    break;
                }
                mReader.Close();
                // The offset is reset so the forward scan starts at mDate plus one day.
                mCountFwd = 0;

                //Take forward days condition
            Take_ForwardAtten:
                while (true)
                {
                    mCountFwd += 1;
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    // For example, with mDate on the 10th the forward scan reads the 11th first,
                    // then the 12th after each goto.
                    mCmd.Parameters["@dt"].Value = mDate.AddDays(mCountFwd);
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed) mReader.Close();
                    }
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            mPortion2 = Conversion.Val(mReader["Portion"] + string.Empty);
                            if (Conversion.Val(mReader["Portion"] + string.Empty) < 1)
                            {
                                // On a part day the forward scan takes its code from Datype1,
                                // where the backward scan took it from Datype2.
                                mAttType1 = mReader["Datype1"].ToString();

                                if ((Convert.ToString(mReader["DAType1"] + string.Empty) == "DP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "DP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "WOP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "WOP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "PHP") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "PHP") ||
                                    (Convert.ToString(mReader["DAType1"] + string.Empty) == "OD") || (Convert.ToString(mReader["Datype2"] + string.Empty) == "OD"))
                                {
                                    // This records the same part-day mark as the backward scan,
                                    // kept apart for the forward side.
                                    mHalfDayTransEmployee2 = true;
                                }

                                if ((mAttType1 == "---") || (mAttType1 == "ABS") || (mAttType1 == "LWP") || (mAttType1 == "SL") ||
                                    (mAttType1 == "PL") || (mAttType1 == "CL") || (mAttType1 == "OL") || (mAttType1 == "CO-") || (mAttType1 == "L1") ||
                                    (mAttType1 == "L2") || (mAttType1 == "L3") || (mAttType1 == "L4") || (mAttType1 == "L5"))
                                {
                                    // A forward hit is kept in mTransColumn so it can be mapped
                                    // separately from the backward code.
                                    mTransColumn = mAttType1;
                                    mTransaction2 = true;
                                }
                                else
                                {
                                    // This mirrors the backward rule with the columns swapped. The
                                    // day is skipped when Datype1 is WO or PH, Datype2 holds none
                                    // of DP, OD, WOP or PHP, and the offset is within the limit.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") && (!(mReader["Datype2"].ToString() == "DP" || mReader["Datype2"].ToString() == "OD" || mReader["Datype2"].ToString() == "WOP" || mReader["Datype2"].ToString() == "PHP"))
                                        && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_ForwardAtten;
                                    }
                                    else
                                    {
                                        // Any other code, or a skippable day past the limit, ends
                                        // the forward scan with no hit.
                                        mTransaction2 = false;
                                    }
                                }
                            }
                            else
                            {
                                mAttType1 = mReader["Datype1"].ToString();
                                if ((mAttType1 == "---") || (mAttType1 == "ABS") || (mAttType1 == "LWP") || (mAttType1 == "SL") ||
                                (mAttType1 == "PL") || (mAttType1 == "CL") || (mAttType1 == "OL") || (mAttType1 == "CO-") || (mAttType1 == "L1") ||
                                (mAttType1 == "L2") || (mAttType1 == "L3") || (mAttType1 == "L4") || (mAttType1 == "L5"))
                                {
                                    mTransColumn = mAttType1;
                                    mTransaction2 = true;
                                }
                                else
                                {
                                    // A full-day WO or PH ahead is skipped while mCountFwd is no
                                    // more than mSandwichDays.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_ForwardAtten;
                                    }
                                    else
                                    {
                                        mTransaction2 = false;
                                    }
                                }
                            }
                        }
                    }
                    // As in the backward scan, only a goto continues the loop; otherwise one day
                    // is judged and the loop stops.
                    break;
                }
                mReader.Close();

                // The lookup runs when either scan stored a code. The values it produces replace
                // the raw codes in both variables.
                if (mAttType2 != "NON" || mTransColumn != "NON")
                {
                    //Check whether type of leave is enabled for sandwich rule in Leave Master
                    sb.Clear();
                    // The query joins leave_info, empinfo and leave_info_extn on gr_code. It
                    // returns the per-leave *_sand columns for this employee's group.
                    sb.Append(" select sk_sand,priv_sand,cas_sand,com_sand,oth_sand, ");
                    sb.Append(" l1_sand,l2_sand,l3_sand,l4_sand,l5_sand,Lwp_sand ");
                    sb.Append(" from leave_info,empinfo,leave_info_extn ");
                    sb.Append(" where leave_info.gr_code=empinfo.gr_code ");
                    sb.Append(" and Leave_info.gr_code=Leave_info_extn.gr_code ");
                    sb.Append(" and empinfo.emp_code = ? ");

                    mCmd.CommandText = sb.ToString();
                    mCmd.Parameters.Clear();
                    mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            // Each leave code becomes the text of its matching *_sand column, and
                            // --- becomes NON. ABS has no entry and stays ABS, so a backward ABS
                            // is returned as ABS.
                            if (mAttType2 == "PL") { mAttType2 = Convert.ToString(mReader["priv_sand"] + string.Empty); }
                            else if (mAttType2 == "CL") { mAttType2 = Convert.ToString(mReader["cas_sand"] + string.Empty); }
                            else if (mAttType2 == "SL") { mAttType2 = Convert.ToString(mReader["sk_sand"] + string.Empty); }
                            else if (mAttType2 == "OL") { mAttType2 = Convert.ToString(mReader["oth_sand"] + string.Empty); }
                            else if (mAttType2 == "CO-") { mAttType2 = Convert.ToString(mReader["com_sand"] + string.Empty); }
                            else if (mAttType2 == "L1") { mAttType2 = Convert.ToString(mReader["l1_sand"] + string.Empty); }
                            else if (mAttType2 == "L2") { mAttType2 = Convert.ToString(mReader["l2_sand"] + string.Empty); }
                            else if (mAttType2 == "L3") { mAttType2 = Convert.ToString(mReader["l3_sand"] + string.Empty); }
                            else if (mAttType2 == "L4") { mAttType2 = Convert.ToString(mReader["l4_sand"] + string.Empty); }
                            else if (mAttType2 == "L5") { mAttType2 = Convert.ToString(mReader["l5_sand"] + string.Empty); }
                            else if (mAttType2 == "LWP") { mAttType2 = Convert.ToString(mReader["Lwp_sand"] + string.Empty); }
                            else if (mAttType2 == "---") { mAttType2 = "NON"; }
                            // The forward code is mapped the same way. Its value is returned only
                            // when the setup has SuffixLeaveType Y and this value is WO/PH.
                            if (mTransColumn == "PL") { mTransColumn = Convert.ToString(mReader["priv_sand"] + string.Empty); }
                            else if (mTransColumn == "CL") { mTransColumn = Convert.ToString(mReader["cas_sand"] + string.Empty); }
                            else if (mTransColumn == "SL") { mTransColumn = Convert.ToString(mReader["sk_sand"] + string.Empty); }
                            else if (mTransColumn == "OL") { mTransColumn = Convert.ToString(mReader["oth_sand"] + string.Empty); }
                            else if (mTransColumn == "CO-") { mTransColumn = Convert.ToString(mReader["com_sand"] + string.Empty); }
                            else if (mTransColumn == "L1") { mTransColumn = Convert.ToString(mReader["l1_sand"] + string.Empty); }
                            else if (mTransColumn == "L2") { mTransColumn = Convert.ToString(mReader["l2_sand"] + string.Empty); }
                            else if (mTransColumn == "L3") { mTransColumn = Convert.ToString(mReader["l3_sand"] + string.Empty); }
                            else if (mTransColumn == "L4") { mTransColumn = Convert.ToString(mReader["l4_sand"] + string.Empty); }
                            else if (mTransColumn == "L5") { mTransColumn = Convert.ToString(mReader["l5_sand"] + string.Empty); }
                            else if (mTransColumn == "LWP") { mTransColumn = Convert.ToString(mReader["Lwp_sand"] + string.Empty); }
                            else if (mTransColumn == "---") { mTransColumn = "NON"; }
                        }
                    }
                    mReader.Close();
                }

                // When the setup switch is 1, a part day carrying DP, WOP, PHP or OD on either
                // side blocks any non-NON return. For example, a backward Portion of 0.5 with
                // DAType1 set to OD sets the defaulter flag.
                if (Convert.ToString(mPayslipUserSetUp.DisableSandwichRuleForHalfDay ?? "") == "1" && (((mPortion1 < 1 && mHalfDayTransEmployee1) || (mPortion2 < 1 && mHalfDayTransEmployee2))))
                {
                    mHalfDayDefaulter1 = true;
                }

                // Both sides need a hit. For example, with CL behind and ABS ahead, mAttType2
                // becomes the cas_sand value and mTransColumn stays ABS. The method then returns
                // the cas_sand value.
                if (mTransaction1)
                {
                    if (mTransaction2 && mHalfDayDefaulter1 == false)
                    {
                        // The forward value is returned only in this one case. Otherwise the
                        // mapped backward value is the result.
                        if (mPayslipUserSetUp.SuffixLeaveType == "Y" && mTransColumn == "WO/PH")
                        {
                            return mTransColumn;
                        }
                        else
                        {
                            return mAttType2;
                        }
                    }
                }
                // This is reached when either side has no hit or the half-day rule applied.
                return "NON";
            }
            catch (Exception ex)
            {
                // mAttType2 may still be NON, a raw code, or a mapped value, depending on which
                // step threw the exception.
                return mAttType2;
            }
            finally
            {
                // This closes a reader left open by an exception or by an early return.
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// This works like CheckForAbsent, with mCurrAttType1 giving the code of mDate itself. A
        /// leave covered by an approved SandGrace entry is not counted. After the first full-day
        /// leave found in a direction, the scan checks one more day. A second leave day, or a WO or
        /// PH that pairs with the current code, can produce a result even when the other side has
        /// no hit. An exception returns mAttType1.
        /// </summary>
        public string CheckForAbsent_new(int mEmpCode, DateTime mDate, string mCurrAttType1)
        {
            DbDataReader mReader = null;

            string mAttType1 = "NON";//Backward
            string mAttType2 = "NON";//Forward

            try
            {
                OleDbCommand mCmd = null;
                // mCountFwd is the day offset, shared by both scans and reset between them.
                double mPortion1 = 0, mPortion2 = 0, mCountFwd = 0;
                // mTransType1 holds the code of the day being judged in either scan.
                string mTransType1 = "";
                // mAbsent1 and mAbsent2 mean a counted absence or leave was found behind and
                // ahead.
                bool mAbsent1 = false, mAbsent2 = false;
                // These backward flags record a leave day followed by a WO, or one pairing a WO
                // and a PH against the current code. The forward flags mirror them.
                bool mSandwichBackWO = false, mSandwichBackWOForPH = false, mSandwichBackPH = false;
                bool mSandwichForwardWO = false, mSandwichForwardWOForPH = false, mSandwichForwardPH = false;
                // mSandWichCounter counts consecutive full-day leave hits behind, and
                // mSandWichCounter1 counts them ahead. A count of 1 triggers one more step, and a
                // count of 2 can decide the result.
                int mSandWichCounter = 0, mSandWichCounter1 = 0;

                // This is the skip limit used when Atten_ConsiderSandwichDays is not a positive
                // number.
                int mSandwichDays = 3;
                BraneBex.GetCommand(ref mCmd);

                HRUserSetup.PayslipUserSetUp mPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);
                mPayslipUserSetUp.GetAttenSett();
                mPayslipUserSetUp.getAttendanceSetting();
                // A null setting becomes an empty string, and Conversion.Val of a blank or
                // non-numeric value is 0, which keeps the default.
                if (Conversion.Val(mPayslipUserSetUp.Atten_ConsiderSandwichDays ?? "") > 0)
                {
                    mSandwichDays = Convert.ToInt32(Conversion.Val(mPayslipUserSetUp.Atten_ConsiderSandwichDays ?? ""));
                }
                sb = new StringBuilder();
                sb.Append(" select UDAType1,DailyAtten.Portion,UDAType2, DAType1, DAType2 from DailyAtten ");
                // The placeholders are positional, so emp_code is added before dt to match their
                // order here.
                sb.Append(" where emp_code = ? And dt = ? ");
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd.CommandText = sb.ToString();
            // A goto from inside the read loop jumps here and starts another pass, which moves one
            // more day back.
            Take_BackWardAtten:
                while (true)
                {
                    mCountFwd += 1;
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    // For example, with mDate on the 10th, offset 1 reads the 9th and offset 2 the
                    // 8th.
                    mCmd.Parameters["@dt"].Value = mDate.AddDays(mCountFwd * -1);
                    // A goto leaves the previous reader open, so it is closed before the command
                    // runs again.
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed)
                        {
                            mReader.Close();
                        }
                    }
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            mPortion1 = Conversion.Val(mReader["Portion"] + string.Empty);
                            // Any Portion other than exactly 1 takes the part-day branch,
                            // including values above 1. In CheckForAbsent only values below 1 do.
                            if (Conversion.Val(mReader["Portion"] + string.Empty) != 1)
                            {
                                mTransType1 = mReader["Datype2"].ToString();

                                if ((mTransType1 == "---") || (mTransType1 == "ABS") || (mTransType1 == "LWP") || (mTransType1 == "SL") ||
                                    (mTransType1 == "PL") || (mTransType1 == "CL") || (mTransType1 == "OL") || (mTransType1 == "CO-") || (mTransType1 == "L1") ||
                                    (mTransType1 == "L2") || (mTransType1 == "L3") || (mTransType1 == "L4") || (mTransType1 == "L5"))
                                {
                                    // The scanned date is read back from the @dt parameter for the
                                    // grace check. --- and ABS are never excused by grace.
                                    if (mTransType1 != "---" && mTransType1 != "ABS" && (ChkLeaveOptedForSandwichGrace(Convert.ToDateTime(mCmd.Parameters["@dt"].Value), mEmpCode)))
                                    {
                                        // A graced leave clears the backward hit and resets the
                                        // stored code to NON.
                                        mAbsent1 = false;
                                        mAttType1 = "NON";
                                    }
                                    else
                                    {
                                        mAbsent1 = true;
                                        // Only the first hit found is kept. A later hit never
                                        // overwrites an earlier one.
                                        if (mAttType1.Trim() == "NON")
                                        {
                                            mAttType1 = mTransType1;
                                        }
                                    }
                                }
                                else
                                {
                                    // A part-day WO or PH in Datype2 is skipped while the offset
                                    // is within the limit, unless Datype1 holds DP, OD, WOP or
                                    // PHP.
                                    if ((mReader["Datype2"].ToString() == "WO" || mReader["Datype2"].ToString() == "PH") &&
                                       (!(mReader["Datype1"].ToString() == "DP" || mReader["Datype1"].ToString() == "OD" || mReader["Datype1"].ToString() == "WOP" || mReader["Datype1"].ToString() == "PHP"))
                                        && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_BackWardAtten;
                                    }
                                    else
                                    {
                                        // Any other code, or a skippable day past the limit,
                                        // leaves no backward hit.
                                        mAbsent1 = false;
                                    }
                                }
                            }
                            else
                            {
                                // A full day is judged only by Datype1.
                                mTransType1 = mReader["Datype1"].ToString();
                                if ((mTransType1 == "---") || (mTransType1 == "ABS") || (mTransType1 == "LWP") || (mTransType1 == "SL") ||
                                (mTransType1 == "PL") || (mTransType1 == "CL") || (mTransType1 == "OL") || (mTransType1 == "CO-") || (mTransType1 == "L1") ||
                                (mTransType1 == "L2") || (mTransType1 == "L3") || (mTransType1 == "L4") || (mTransType1 == "L5"))
                                {
                                    //to ignore sandwich rule if leave is opted in leave grace(Sand_grace)
                                    if (mTransType1 != "---" && mTransType1 != "ABS" && (ChkLeaveOptedForSandwichGrace(Convert.ToDateTime(mCmd.Parameters["@dt"].Value), mEmpCode)))
                                    {
                                        // A graced leave clears the hit and also resets the
                                        // pairing state, so no second-day step follows.
                                        mAbsent1 = false;
                                        mAttType1 = "NON";
                                        mSandwichBackWO = false;
                                        mSandWichCounter = 0;
                                    }
                                    else
                                    {
                                        mAbsent1 = true;
                                        if (mAttType1.Trim() == "NON")
                                        {
                                            mAttType1 = mTransType1;
                                        }
                                        // The first full-day leave sets the counter to 1 and steps
                                        // one more day back. A second leave right behind it sets
                                        // the counter to 2 and ends the scan. For example, with
                                        // mDate a WO on the 10th and CL on both the 9th and the
                                        // 8th, the counter reaches 2 and mAttType1 stays CL.
                                        mSandwichBackWO = true;
                                        mSandWichCounter = mSandWichCounter + 1;
                                        if (mSandWichCounter == 1)
                                        {
                                            goto Take_BackWardAtten;
                                        }
                                    }
                                }
                                else
                                {
                                    // A WO or PH reached within the limit either pairs with the
                                    // current code or keeps the scan going.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") && mCountFwd <= mSandwichDays)
                                    {
                                        // After one leave day, a WO behind it while the current
                                        // day is PH sets the pairing flag. The scan then ends.
                                        if (mSandwichBackWO && mSandWichCounter == 1 && mReader["Datype1"].ToString() == "WO" && mCurrAttType1 == "PH")
                                        {
                                            mSandwichBackWOForPH = true;
                                        }
                                        else if (mSandwichBackWO && mSandWichCounter == 1 && mReader["Datype1"].ToString() == "PH" && mCurrAttType1 == "WO")
                                        {
                                            mSandwichBackPH = true;
                                        }
                                        else
                                        {
                                            // In every other case, including a WO or PH met before
                                            // any leave, the pairing state is cleared and the scan
                                            // moves one more day back. Any hit already stored in
                                            // mAbsent1 and mAttType1 is kept.
                                            mSandwichBackWO = false;
                                            mSandWichCounter = 0;
                                            goto Take_BackWardAtten;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Without a goto the scan stops after this day, as it does when the date has
                    // no rows.
                    break;
                }
                mReader.Close();
                // The offset is reset so the forward scan starts at mDate plus one.
                mCountFwd = 0;
                //Take forward days condition
            Take_ForwardAtten:
                while (true)
                {
                    mCountFwd += 1;
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    // For example, with mDate on the 10th, offset 1 reads the 11th.
                    mCmd.Parameters["@dt"].Value = mDate.AddDays(mCountFwd);
                    if (mReader != null)
                    {
                        if (!mReader.IsClosed) mReader.Close();
                    }
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            mPortion2 = Conversion.Val(mReader["Portion"] + string.Empty);
                            // As in the backward scan, any Portion other than 1 takes the part-day
                            // branch. Here the part-day code comes from Datype1.
                            if (Conversion.Val(mReader["Portion"] + string.Empty) != 1)
                            {
                                mTransType1 = mReader["Datype1"].ToString();

                                if ((mTransType1 == "---") || (mTransType1 == "ABS") || (mTransType1 == "LWP") || (mTransType1 == "SL") ||
                                    (mTransType1 == "PL") || (mTransType1 == "CL") || (mTransType1 == "OL") || (mTransType1 == "CO-") || (mTransType1 == "L1") ||
                                    (mTransType1 == "L2") || (mTransType1 == "L3") || (mTransType1 == "L4") || (mTransType1 == "L5"))
                                {
                                    // The grace check is applied to the forward date being
                                    // scanned. --- and ABS are never excused.
                                    if (mTransType1 != "---" && mTransType1 != "ABS" && (ChkLeaveOptedForSandwichGrace(Convert.ToDateTime(mCmd.Parameters["@dt"].Value), mEmpCode)))
                                    {
                                        mAbsent2 = false;
                                        mAttType2 = "NON";
                                    }
                                    else
                                    {
                                        mAbsent2 = true;
                                        // The forward code also keeps only the first hit found.
                                        if (mAttType2.Trim() == "NON")
                                        {
                                            mAttType2 = mTransType1;
                                        }
                                    }
                                }
                                else
                                {
                                    // The day is skipped when Datype1 is WO or PH, Datype2 holds
                                    // none of DP, OD, WOP or PHP, and the offset is within the
                                    // limit.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") &&
                                       (!(mReader["Datype2"].ToString() == "DP" || mReader["Datype2"].ToString() == "OD" || mReader["Datype2"].ToString() == "WOP" || mReader["Datype2"].ToString() == "PHP"))
                                         && mCountFwd <= mSandwichDays)
                                    {
                                        goto Take_ForwardAtten;
                                    }
                                    else
                                    {
                                        mAbsent2 = false;
                                    }
                                }
                            }
                            else
                            {
                                mTransType1 = mReader["Datype1"].ToString();
                                if ((mTransType1 == "---") || (mTransType1 == "ABS") || (mTransType1 == "LWP") || (mTransType1 == "SL") ||
                                (mTransType1 == "PL") || (mTransType1 == "CL") || (mTransType1 == "OL") || (mTransType1 == "CO-") || (mTransType1 == "L1") ||
                                (mTransType1 == "L2") || (mTransType1 == "L3") || (mTransType1 == "L4") || (mTransType1 == "L5"))
                                {
                                    //to ignore sandwich rule if leave is opted in leave grace(Sand_grace)
                                    if (mTransType1 != "---" && mTransType1 != "ABS" && (ChkLeaveOptedForSandwichGrace(Convert.ToDateTime(mCmd.Parameters["@dt"].Value), mEmpCode)))
                                    {
                                        // A graced forward leave clears the hit and the forward
                                        // pairing state.
                                        mAbsent2 = false;
                                        mAttType2 = "NON";
                                        mSandwichForwardWO = false;
                                        mSandWichCounter1 = 0;
                                    }
                                    else
                                    {
                                        mAbsent2 = true;
                                        if (mAttType2.Trim() == "NON")
                                        {
                                            mAttType2 = mTransType1;
                                        }
                                        // The first full-day leave ahead steps one more day
                                        // forward, and a second one sets the counter to 2.
                                        mSandwichForwardWO = true;
                                        mSandWichCounter1 = mSandWichCounter1 + 1;
                                        if (mSandWichCounter1 == 1)
                                        {
                                            goto Take_ForwardAtten;
                                        }
                                    }
                                }
                                else
                                {
                                    // After one leave day ahead, a following WO or PH either pairs
                                    // with the current code or clears the state and the scan
                                    // continues forward.
                                    if ((mReader["Datype1"].ToString() == "WO" || mReader["Datype1"].ToString() == "PH") && mCountFwd <= mSandwichDays)
                                    {
                                        if (mSandwichForwardWO && mSandWichCounter1 == 1 && mReader["Datype1"].ToString() == "WO" && mCurrAttType1 == "PH")
                                        {
                                            mSandwichForwardWOForPH = true;
                                        }
                                        else if (mSandwichForwardWO && mSandWichCounter1 == 1 && mReader["Datype1"].ToString() == "PH" && mCurrAttType1 == "WO")
                                        {
                                            mSandwichForwardPH = true;
                                        }
                                        else
                                        {
                                            mSandwichForwardWO = false;
                                            mSandWichCounter1 = 0;
                                            goto Take_ForwardAtten;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                mReader.Close();

                // The lookup runs when either side stored a code. It replaces each raw code with
                // its *_sand text, and --- becomes NON.
                if (mAttType1 != "NON" || mAttType2 != "NON")
                {
                    // Check whether type of leave is enabled for sandwich rule in Leave Master
                    sb.Clear();
                    // The query returns the group-level *_sand columns through the gr_code joins
                    // for this employee.
                    sb.Append(" select sk_sand,priv_sand,cas_sand,com_sand,oth_sand, ");
                    sb.Append(" l1_sand,l2_sand,l3_sand,l4_sand,l5_sand,Lwp_sand ");
                    sb.Append(" from leave_info,empinfo,leave_info_extn ");
                    sb.Append(" where leave_info.gr_code=empinfo.gr_code ");
                    sb.Append(" and Leave_info.gr_code=Leave_info_extn.gr_code ");
                    sb.Append(" and empinfo.emp_code = ? ");

                    mCmd.CommandText = sb.ToString();
                    mCmd.Parameters.Clear();
                    mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd.Parameters["@emp_code"].Value = mEmpCode;
                    mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            // ABS has no mapping entry, so a backward ABS is returned as ABS.
                            if (mAttType1 == "PL") { mAttType1 = Convert.ToString(mReader["priv_sand"] + string.Empty); }
                            else if (mAttType1 == "CL") { mAttType1 = Convert.ToString(mReader["cas_sand"] + string.Empty); }
                            else if (mAttType1 == "SL") { mAttType1 = Convert.ToString(mReader["sk_sand"] + string.Empty); }
                            else if (mAttType1 == "OL") { mAttType1 = Convert.ToString(mReader["oth_sand"] + string.Empty); }
                            else if (mAttType1 == "CO-") { mAttType1 = Convert.ToString(mReader["com_sand"] + string.Empty); }
                            else if (mAttType1 == "L1") { mAttType1 = Convert.ToString(mReader["l1_sand"] + string.Empty); }
                            else if (mAttType1 == "L2") { mAttType1 = Convert.ToString(mReader["l2_sand"] + string.Empty); }
                            else if (mAttType1 == "L3") { mAttType1 = Convert.ToString(mReader["l3_sand"] + string.Empty); }
                            else if (mAttType1 == "L4") { mAttType1 = Convert.ToString(mReader["l4_sand"] + string.Empty); }
                            else if (mAttType1 == "L5") { mAttType1 = Convert.ToString(mReader["l5_sand"] + string.Empty); }
                            else if (mAttType1 == "LWP") { mAttType1 = Convert.ToString(mReader["Lwp_sand"] + string.Empty); }
                            else if (mAttType1 == "---") { mAttType1 = "NON"; }
                            if (mAttType2 == "PL") { mAttType2 = Convert.ToString(mReader["priv_sand"] + string.Empty); }
                            else if (mAttType2 == "CL") { mAttType2 = Convert.ToString(mReader["cas_sand"] + string.Empty); }
                            else if (mAttType2 == "SL") { mAttType2 = Convert.ToString(mReader["sk_sand"] + string.Empty); }
                            else if (mAttType2 == "OL") { mAttType2 = Convert.ToString(mReader["oth_sand"] + string.Empty); }
                            else if (mAttType2 == "CO-") { mAttType2 = Convert.ToString(mReader["com_sand"] + string.Empty); }
                            else if (mAttType2 == "L1") { mAttType2 = Convert.ToString(mReader["l1_sand"] + string.Empty); }
                            else if (mAttType2 == "L2") { mAttType2 = Convert.ToString(mReader["l2_sand"] + string.Empty); }
                            else if (mAttType2 == "L3") { mAttType2 = Convert.ToString(mReader["l3_sand"] + string.Empty); }
                            else if (mAttType2 == "L4") { mAttType2 = Convert.ToString(mReader["l4_sand"] + string.Empty); }
                            else if (mAttType2 == "L5") { mAttType2 = Convert.ToString(mReader["l5_sand"] + string.Empty); }
                            else if (mAttType2 == "LWP") { mAttType2 = Convert.ToString(mReader["Lwp_sand"] + string.Empty); }
                            else if (mAttType2 == "---") { mAttType2 = "NON"; }
                        }
                    }
                    mReader.Close();
                }

                // The checks run in order, and the first true one decides. For example, with
                // mCurrAttType1 set to WO, CL on the 9th and the 8th, and no hit on the 11th,
                // mAbsent2 is false. The backward counter of 2 then returns the mapped CL value.
                if (mAbsent1 && mAbsent2)
                {
                    return mAttType1;
                }
                else if ((mSandwichBackWO && (mSandWichCounter == 2)))
                {
                    return mAttType1;

                }
                else if ((mSandwichForwardWO && (mSandWichCounter1 == 2)))
                {
                    return mAttType2;
                }
                else if ((mSandwichBackWOForPH && mCurrAttType1 == "PH"))
                {
                    return mAttType1;
                }
                else if ((mSandwichBackPH && mCurrAttType1 == "WO"))
                {
                    return mAttType1;
                }
                else if ((mSandwichForwardWOForPH && mCurrAttType1 == "PH"))
                {
                    return mAttType2;
                }
                else if ((mSandwichForwardPH && mCurrAttType1 == "WO"))
                {
                    return mAttType2;
                }
                // This is returned when no hit on both sides, no double leave, and no pairing was
                // found.
                return "NON";
            }
            catch (Exception ex)
            {
                // mAttType1 may be NON, a raw code, or a mapped value, depending on where the
                // exception was thrown.
                return mAttType1;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Returns true if LeaveTrans has at least one row for the employee whose range covers
        /// pForDate. That row must have appstatus A, a null RefTransNo and a positive SandGrace.
        /// Any exception returns false.
        /// </summary>
        private bool ChkLeaveOptedForSandwichGrace(DateTime pForDate, int pEmpCode)
        {
            DbDataReader mReader = null;
            try
            {
                OleDbCommand mCmd = null;
                StringBuilder mQry = null;
                bool mResult = false;
                BraneBex.GetCommand(ref mCmd);

                mQry = new StringBuilder();
                mQry.Append(" SELECT FromDate, ToDate, AppDay, type1, type2, halftype1, halftype2, emp_code, SandGrace ");
                mQry.Append(" FROM LeaveTrans ");
                // The range test is inclusive at both ends. For a leave from the 5th to the 7th,
                // dates from the 5th through the 7th all match.
                mQry.Append(" WHERE emp_code = ? AND FromDate <= ? AND ToDate >= ? ");
                mQry.Append(" AND appstatus = 'A' AND RefTransNo is null AND SandGrace > 0 ");

                mCmd.CommandText = mQry.ToString();
                mCmd.Parameters.Clear();
                // The three parameters fill the three positional placeholders in order, and both
                // date parameters carry the same pForDate.
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                mCmd.Parameters.Add("@FromDate", OleDbType.DBDate).Value = pForDate;
                mCmd.Parameters.Add("@ToDate", OleDbType.DBDate).Value = pForDate;
                mReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                // Only whether any row exists matters. The row's column values are never read.
                if (mReader != null)
                {
                    if (mReader.HasRows)
                    {
                        mResult = true;
                    }
                    mReader.Close();
                }

                return mResult;
            }
            catch (Exception ex)
            {
                // A failed query counts as no grace, so the caller treats the leave as a normal
                // hit.
                return false;
            }
            finally
            {
                if (mReader != null)
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the AttenTypeMaster rows as a DataSet, limited to DefaultFlag Y rows when
        /// mFilterDefaultFlag is true.
        /// </summary>
        public DataSet FillAttenType(bool mFilterDefaultFlag)
        {
            DataSet SDataSet = new DataSet();
            // mCmd1 is used only to carry the query text and its Parameters collection into
            // ExecDataSet; no parameters are added here.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" Select AttenTypeId,SpineType,UserAttenType,TypeDesc ");
                sb.Append(" ,Remark,DefaultFlag,ColourValue from AttenTypeMaster ");

                if (mFilterDefaultFlag)
                {
                    sb.Append(" WHERE DefaultFlag='Y'");
                }

                mCmd1.CommandText = sb.ToString();
                SDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return SDataSet;
            }
            catch (Exception k)
            {
                // The exception and its message are stored in GlobalFunctions for the caller to
                // read, and null is returned instead of a DataSet.
                GlobalFunctions.gException = k;
                GlobalFunctions.GErrorMsg = k.Message;
                SDataSet = null;
                return null;
            }
        }

        /// <summary>
        /// Configures mSqlDataSource with a union query, the provider name and the connection
        /// string, then passes it to objDB.GetSqlDataSource.
        /// </summary>
        public void FillUserAttenType(ref SqlDataSource mSqlDataSource, bool extraLeaves)
        {

            sb = new StringBuilder();
            // UNION removes duplicate rows, so the --- placeholder appears once, even though it is
            // selected for every AttenTypeMaster row. An empty table yields no placeholder at all.
            sb.Append(" Select '---' as UserAttenType,'---' as SpineType from AttenTypeMaster ");
            sb.Append(" Union ");
            if (extraLeaves)
            {
                sb.Append(" Select distinct UserAttenType,SpineType from AttenTypeMaster ");
            }
            else
            {
                // Without extraLeaves, types whose SpineType is L1 to L5 are left out of the list.
                sb.Append(" Select distinct UserAttenType,SpineType from AttenTypeMaster where SpineType not in ('L1','L2','L3','L4','L5') ");
            }
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Works like FillUserAttenType, but its second column joins SpineType and UserAttenType
        /// with $$ when they differ. For example, SpineType A with UserAttenType B gives A$$B, and
        /// equal values give just A.
        /// </summary>
        public void FillUserAttenType_MusterPlus(ref SqlDataSource mSqlDataSource, bool extraLeaves)
        {
            sb = new StringBuilder();
            sb.Append(" Select '---' as UserAttenType,'---' as SpineType from AttenTypeMaster ");
            sb.Append(" Union ");
            if (extraLeaves)
            {
                // The CASE expression opened here is completed by the branch that matches
                // GDatabaseType. Only the values 2, 4 and 3 append its remainder.
                sb.Append(" Select distinct UserAttenType,  CASE WHEN UserAttenType <> SpineType THEN ");

                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        // This branch concatenates with + and converts UserAttenType with
                        // CONVERT(NVARCHAR, ...).
                        sb.Append(" SpineType + '$$' + CONVERT(NVARCHAR, UserAttenType) ELSE SpineType END  AS Spinetype ");
                        break;
                    case 4:
                        // This branch uses CONCAT with CONVERT(UserAttenType, char(50)).
                        sb.Append(" CONCAT(SpineType,'$$',CONVERT(UserAttenType,char(50))) ELSE SpineType END  AS Spinetype ");
                        break;
                    case 3:
                        // This branch concatenates with || and converts with to_char.
                        sb.Append(" (SpineType || '$$' || to_char(UserAttenType)) ELSE SpineType END Spinetype ");
                        break;
                }
                sb.Append(" from AttenTypeMaster  ");
                // The ORDER BY applies to the whole union, so the --- placeholder is sorted
                // together with the other types.
                sb.Append(" ORDER BY Spinetype ");
            }
            else
            {
                // Without extraLeaves, the whole CASE expression is added by the database-type
                // branch. The L1 to L5 types are then excluded.
                sb.Append(" Select distinct UserAttenType, ");

                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        sb.Append(" CASE WHEN UserAttenType <> SpineType THEN SpineType + '$$' + CONVERT(NVARCHAR, UserAttenType) ELSE SpineType END  AS Spinetype");
                        break;
                    case 4:
                        sb.Append(" CASE WHEN UserAttenType <> SpineType THEN CONCAT(SpineType,'$$',CONVERT(UserAttenType,char(50))) ELSE SpineType END  AS Spinetype");
                        break;
                    case 3:
                        sb.Append(" CASE WHEN UserAttenType <> SpineType THEN (SpineType || '$$' || to_char(UserAttenType)) ELSE SpineType END Spinetype");
                        break;
                }
                // This filter applies only to the second SELECT. The --- placeholder row is
                // unaffected.
                sb.Append(" from AttenTypeMaster where SpineType not in ('L1','L2','L3','L4','L5') ");
            }
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Returns the distinct UserAttenType and SpineType pairs together with a --- placeholder
        /// as a DataSet. The L1 to L5 types are included only when extraLeaves is true.
        /// </summary>
        public DataSet FillUserAttenType(bool extraLeaves)
        {
            DataSet SDataSet = new DataSet();

            BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();
            try
            {
                if (extraLeaves)
                {
                    sb.Append(" Select distinct UserAttenType,SpineType from AttenTypeMaster ");
                }
                else
                {
                    sb.Append(" Select distinct UserAttenType,SpineType from AttenTypeMaster where SpineType not in ('L1','L2','L3','L4','L5') ");
                }
                // Here the placeholder SELECT comes after the UNION, and UNION still reduces it to
                // a single row.
                sb.Append(" Union ");
                sb.Append(" Select '---' as UserAttenType,'---' as SpineType from AttenTypeMaster ");
                mCmd1.CommandText = sb.ToString();
                SDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return SDataSet;
            }
            catch (Exception k)
            {
                // The exception is stored in ex, and null is returned instead of a DataSet.
                ex = k;
                SDataSet = null;
                return null;
            }
        }

    }
}
