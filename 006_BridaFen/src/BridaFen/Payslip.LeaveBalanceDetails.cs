/*
 * Works out an employee's paid days, present days and leave balances for one salary period, and
 * stores them in fields of the Payslip instance for display. A first query sums the PayslipLeave
 * rows for the employee and period, grouped by suptype and supSubtype. One DataView then splits
 * the result three ways, into the p-prefixed fields (blank suptype), the s-prefixed fields (S/N)
 * and the f-prefixed fields (S/F). Those numbers feed the DaysPaid and DaysPresent strings, whose
 * layout depends on the weekly-off code from ReturnWklyOff and on two user-setup flags. A second
 * query joins leave_mast with atten to produce running balances and show flags for each leave
 * type.
 */
using System.Data.OleDb;
using System;
using System.Data;
using TorriTix;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using WebConnection;

namespace BridaFen
{
    public partial class Payslip : EmpInfo
    {
        /// <summary>
        /// Returns nothing; every result is written to instance fields such as pDaysPaid, DaysPaid,
        /// DaysPresent, pBalPL and mPLFlag. mEmpCode, mMnthYear and mGrade must be set before the
        /// call. Errors are caught and stored in GlobalFunctions, not thrown, so a caller must
        /// check there after the call.
        /// </summary>
        public void LeaveBalanceDetails()
        {
            // This reference is replaced by the result of each of the two queries, so the
            // allocation here only supplies a starting value.
            DataSet objDataset = new DataSet();
            // One view is reused for all three row filters on the first query's table, so each
            // filter replaces the one before it.
            DataView objdv = new DataView();
            DataRowView objdr;
            int i = 0;


            try
            {
                // The command is passed by ref, so GetCommand can assign it before its text and
                // parameters are set below.
                BraneBex.GetCommand(ref cmdLeaveBal);

                // The two loading calls below must finish before WebAddSupplimen and WebAddFNF are
                // read in the day-string section.
                objUserSetup = new HRUserSetup.PayslipUserSetUp(Provider);
                objUserSetup.ReturnPayslipSetup();
                objUserSetup.getWebStdSetting();

                // sb is a shared field, so it is emptied before the first query is built.
                this.sb.Remove(0, sb.Length);
                // Every measure is summed with a u-prefixed alias, and the loops below read values
                // by those aliases, so renaming an alias here means changing the matching indexer
                // strings.
                sb.Append(" SELECT Sum(PayslipLeave.wkly_off) as uwkly_off,Sum(PayslipLeave.tot_day)");
                sb.Append(" as utot_day,Sum(PayslipLeave.day_present) as uday_present,");
                sb.Append(" Sum(PayslipLeave.leave_wo_pay) as uleave_wo_pay,Sum(PayslipLeave.paid_holiday)");
                sb.Append(" as upaid_holiday,Sum(PayslipLeave.day_absent) as uday_absent,");
                sb.Append(" Sum(PayslipLeave.sk_leave) as usk_leave,Sum(PayslipLeave.priv_leave)");
                sb.Append(" as upriv_leave,Sum(PayslipLeave.cas_leave) as ucas_leave,");
                sb.Append(" Sum(PayslipLeave.compen_leave_enjoy) as ucompen_leave_enjoy,");
                sb.Append(" Sum(compen_leave_accrued) as ucompen_leave_accrued,sum(PayslipLeave.OthLeave)");
                sb.Append(" as uOthLeave,Sum(PayslipLeave.sk_increm) as usk_increm,");
                sb.Append(" Sum(PayslipLeave.cas_increm) as ucas_increm,Sum(PayslipLeave.priv_increm)");
                sb.Append(" as upriv_increm,Sum(PayslipLeave.compen_increm) as ucompen_increm,");
                sb.Append(" Sum(PayslipLeave.OthIncrement) as uOthIncrement,Sum(PayslipLeave.clench)");
                sb.Append(" as uclench,Sum(PayslipLeave.skench) as uskench,");
                sb.Append(" Sum(PayslipLeave.plench) as uplench,Sum(PayslipLeave.otench) as uotench,");
                sb.Append(" sum(PayslipLeave.coench) as ucoench,Sum(PayslipLeave.day_paid) as uday_paid,");
                sb.Append(" Sum(PayslipLeave.not_hours) as unot_hours,Sum(PayslipLeave.shift_1) as ushift_1,");
                sb.Append(" Sum(PayslipLeave.shift_2) as ushift_2,");
                sb.Append(" Sum(PayslipLeave.shift_3) as ushift_3,Sum(PayslipLeave.ot_hours) as uot_hours,");
                sb.Append(" Sum(PayslipLeave.hr_rate) as uhr_rate,");
                sb.Append(" PayslipLeave.SalYear,PayslipLeave.suptype,PayslipLeave.supSubtype, ");
                sb.Append(" Sum(PayslipLeave.L1) as uL1,");
                sb.Append(" Sum(PayslipLeave.L2) as uL2,");
                sb.Append(" Sum(PayslipLeave.L3) as uL3,");
                sb.Append(" Sum(PayslipLeave.L4) as uL4,");
                sb.Append(" Sum(PayslipLeave.L5) as uL5,");
                sb.Append(" Sum(PayslipLeave.L1_ench) as uL1ench,");
                sb.Append(" Sum(PayslipLeave.L2_ench) as uL2ench,");
                sb.Append(" Sum(PayslipLeave.L3_ench) as uL3ench,");
                sb.Append(" Sum(PayslipLeave.L4_ench) as uL4ench,");
                sb.Append(" Sum(PayslipLeave.L5_ench) as uL5ench ");
                sb.Append(" FROM PayslipLeave");
                // OleDb binds ? markers by position, not by name, so the first parameter added
                // must be the employee code and the second the period.
                sb.Append(" WHERE PayslipLeave.emp_code=? AND PayslipLeave.SalYear=?");
                // Because SalYear is fixed by the WHERE clause, each result row stands for one
                // suptype/supSubtype pair, and the three filters below pick rows by that pair.
                sb.Append(" GROUP BY  PayslipLeave.SalYear,PayslipLeave.suptype,PayslipLeave.supSubtype");

                // The command text and parameters are handed to objDB.ExecDataSet, and the command
                // object only carries them.
                cmdLeaveBal.CommandText = sb.ToString();
                cmdLeaveBal.Parameters.Clear();
                cmdLeaveBal.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdLeaveBal.Parameters.Add("@Mnth_Year", OleDbType.Integer);

                cmdLeaveBal.Parameters["@EmpCode"].Value = mEmpCode;
                cmdLeaveBal.Parameters["@Mnth_Year"].Value = mMnthYear;

                // Only the first table of the returned DataSet is used.
                objDataset = objDB.ExecDataSet(cmdLeaveBal.CommandText, cmdLeaveBal.Parameters);
                objdv.Table = objDataset.Tables[0];
                // Blank or NULL suptype rows fill the p-prefixed fields. If both a '' group and a
                // NULL group come back, the later row in the view overwrites the earlier one.
                objdv.RowFilter = "suptype='' or suptype is null";
                objdv.RowStateFilter = DataViewRowState.CurrentRows;


                // Each matching row overwrites the same fields, so after the loop the fields hold
                // the last row's values. If no row matches, they keep whatever they held before
                // this call.
                for (i = 0; i <= objdv.Count - 1; i++)
                {
                    objdr = objdv[i];

                    // Appending "" turns a DBNull sum into text, so Conversion.Val reads a missing
                    // sum as 0 rather than throwing. Val also accepts any leading numeric text.
                    pWeeklyOff = Convert.ToSingle(Conversion.Val(objdr["uwkly_off"] + ""));
                    pTotalDays = Convert.ToSingle(Conversion.Val(objdr["utot_day"] + ""));

                    pDaysPresent = Convert.ToSingle(Conversion.Val(objdr["uday_present"] + ""));
                    pLWF = Convert.ToSingle(Conversion.Val(objdr["uleave_wo_pay"] + ""));
                    pPaidOff = Convert.ToSingle(Conversion.Val(objdr["upaid_holiday"] + ""));
                    pAbsentDays = Convert.ToSingle(Conversion.Val(objdr["uday_absent"] + ""));
                    pSL = Convert.ToSingle(Conversion.Val(objdr["usk_leave"] + ""));
                    pPL = Convert.ToSingle(Conversion.Val(objdr["upriv_leave"] + ""));
                    pCL = Convert.ToSingle(Conversion.Val(objdr["ucas_leave"] + ""));
                    pCOe = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_enjoy"] + ""));
                    pCOa = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_accrued"] + ""));
                    pOTH = Convert.ToSingle(Conversion.Val(objdr["uOthLeave"] + ""));
                    pLWF = Convert.ToSingle(Conversion.Val(objdr["uleave_wo_pay"] + ""));
                    pLWF = Convert.ToSingle(Conversion.Val(objdr["uleave_wo_pay"] + ""));
                    // L1 to L5 are read here alongside the named leave columns. The pay-day sums
                    // below add all of them together with SL, CL, PL, COe and OTH.
                    pL1 = Convert.ToSingle(Conversion.Val(objdr["uL1"] + ""));
                    pL2 = Convert.ToSingle(Conversion.Val(objdr["uL2"] + ""));
                    pL3 = Convert.ToSingle(Conversion.Val(objdr["uL3"] + ""));
                    pL4 = Convert.ToSingle(Conversion.Val(objdr["uL4"] + ""));
                    pL5 = Convert.ToSingle(Conversion.Val(objdr["uL5"] + ""));


                    // The ench totals are not part of the pay-day sums. They are used later only
                    // in the show-flag tests for the leave balances.
                    pSLench = Convert.ToSingle(Conversion.Val(objdr["uskench"] + ""));
                    pCLench = Convert.ToSingle(Conversion.Val(objdr["uclench"] + ""));
                    pPLench = Convert.ToSingle(Conversion.Val(objdr["uplench"] + ""));
                    pCOench = Convert.ToSingle(Conversion.Val(objdr["ucoench"] + ""));
                    pOTHench = Convert.ToSingle(Conversion.Val(objdr["uotench"] + ""));
                    pL1ench = Convert.ToSingle(Conversion.Val(objdr["uL1ench"] + ""));
                    pL2ench = Convert.ToSingle(Conversion.Val(objdr["uL2ench"] + ""));
                    pL3ench = Convert.ToSingle(Conversion.Val(objdr["uL3ench"] + ""));
                    pL4ench = Convert.ToSingle(Conversion.Val(objdr["uL4ench"] + ""));
                    pL5ench = Convert.ToSingle(Conversion.Val(objdr["uL5ench"] + ""));


                }

                // Rows with suptype 'S' and supSubType 'N' fill the s-prefixed fields. Their sum
                // is subtracted from the p figures and can be appended to the day strings as a
                // separate term.
                objdv.RowFilter = "suptype='S' and supSubType='N'";
                objdv.RowStateFilter = DataViewRowState.CurrentRows;

                // As in the first loop, the last matching row wins, and with no match the s-fields
                // keep their earlier values.
                for (i = 0; i <= objdv.Count - 1; i++)
                {
                    objdr = objdv[i];


                    // The s weekly-off and paid-holiday values offset the matching p values in the
                    // "W" and "Y" formulas and in the DaysPresent formula.
                    sWeeklyOff = Convert.ToSingle(Conversion.Val(objdr["uwkly_off"] + ""));
                    sTotalDays = Convert.ToSingle(Conversion.Val(objdr["utot_day"] + ""));

                    sDaysPresent = Convert.ToSingle(Conversion.Val(objdr["uday_present"] + ""));
                    sLWF = Convert.ToSingle(Conversion.Val(objdr["uleave_wo_pay"] + ""));
                    sPaidOff = Convert.ToSingle(Conversion.Val(objdr["upaid_holiday"] + ""));
                    sAbsentDays = Convert.ToSingle(Conversion.Val(objdr["uday_absent"] + ""));
                    sSL = Convert.ToSingle(Conversion.Val(objdr["usk_leave"] + ""));
                    sPL = Convert.ToSingle(Conversion.Val(objdr["upriv_leave"] + ""));
                    sCL = Convert.ToSingle(Conversion.Val(objdr["ucas_leave"] + ""));
                    sCOe = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_enjoy"] + ""));
                    sCOa = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_accrued"] + ""));
                    sOTH = Convert.ToSingle(Conversion.Val(objdr["uOthLeave"] + ""));
                    sL1 = Convert.ToSingle(Conversion.Val(objdr["uL1"] + ""));
                    sL2 = Convert.ToSingle(Conversion.Val(objdr["uL2"] + ""));
                    sL3 = Convert.ToSingle(Conversion.Val(objdr["uL3"] + ""));
                    sL4 = Convert.ToSingle(Conversion.Val(objdr["uL4"] + ""));
                    sL5 = Convert.ToSingle(Conversion.Val(objdr["uL5"] + ""));

                    // These s-prefixed ench values are filled here but are not read anywhere else
                    // in this method.
                    sSLench = Convert.ToSingle(Conversion.Val(objdr["uskench"] + ""));
                    sCLench = Convert.ToSingle(Conversion.Val(objdr["uclench"] + ""));
                    sPLench = Convert.ToSingle(Conversion.Val(objdr["uplench"] + ""));
                    sCOench = Convert.ToSingle(Conversion.Val(objdr["ucoench"] + ""));
                    sOTHench = Convert.ToSingle(Conversion.Val(objdr["uotench"] + ""));
                    sL1ench = Convert.ToSingle(Conversion.Val(objdr["uL1ench"] + ""));
                    sL2ench = Convert.ToSingle(Conversion.Val(objdr["uL2ench"] + ""));
                    sL3ench = Convert.ToSingle(Conversion.Val(objdr["uL3ench"] + ""));
                    sL4ench = Convert.ToSingle(Conversion.Val(objdr["uL4ench"] + ""));
                    sL5ench = Convert.ToSingle(Conversion.Val(objdr["uL5ench"] + ""));


                }

                // Rows with suptype 'S' and supSubType 'F' fill the f-prefixed fields, which are
                // handled the same way as the s-prefixed ones.
                objdv.RowFilter = "suptype='S' and supSubType='F'";
                objdv.RowStateFilter = DataViewRowState.CurrentRows;

                // Last matching row wins. With no match, the f-fields keep their earlier values.
                for (i = 0; i <= objdv.Count - 1; i++)
                {
                    objdr = objdv[i];

                    // fWeeklyOff and fPaidOff offset the matching p values, in the same way as
                    // their s counterparts.
                    fWeeklyOff = Convert.ToSingle(Conversion.Val(objdr["uwkly_off"] + ""));
                    fTotalDays = Convert.ToSingle(Conversion.Val(objdr["utot_day"] + ""));

                    fDaysPresent = Convert.ToSingle(Conversion.Val(objdr["uday_present"] + ""));
                    fLWF = Convert.ToSingle(Conversion.Val(objdr["uleave_wo_pay"] + ""));
                    fPaidOff = Convert.ToSingle(Conversion.Val(objdr["upaid_holiday"] + ""));
                    fAbsentDays = Convert.ToSingle(Conversion.Val(objdr["uday_absent"] + ""));
                    fSL = Convert.ToSingle(Conversion.Val(objdr["usk_leave"] + ""));
                    fPL = Convert.ToSingle(Conversion.Val(objdr["upriv_leave"] + ""));
                    fCL = Convert.ToSingle(Conversion.Val(objdr["ucas_leave"] + ""));
                    fCOe = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_enjoy"] + ""));
                    fCOa = Convert.ToSingle(Conversion.Val(objdr["ucompen_leave_accrued"] + ""));
                    fOTH = Convert.ToSingle(Conversion.Val(objdr["uOthLeave"] + ""));
                    fL1 = Convert.ToSingle(Conversion.Val(objdr["uL1"] + ""));
                    fL2 = Convert.ToSingle(Conversion.Val(objdr["uL2"] + ""));
                    fL3 = Convert.ToSingle(Conversion.Val(objdr["uL3"] + ""));
                    fL4 = Convert.ToSingle(Conversion.Val(objdr["uL4"] + ""));
                    fL5 = Convert.ToSingle(Conversion.Val(objdr["uL5"] + ""));

                    // These f-prefixed ench values are filled here but are not read anywhere else
                    // in this method.
                    fSLench = Convert.ToSingle(Conversion.Val(objdr["uskench"] + ""));
                    fCLench = Convert.ToSingle(Conversion.Val(objdr["uclench"] + ""));
                    fPLench = Convert.ToSingle(Conversion.Val(objdr["uplench"] + ""));
                    fCOench = Convert.ToSingle(Conversion.Val(objdr["ucoench"] + ""));
                    fOTHench = Convert.ToSingle(Conversion.Val(objdr["uotench"] + ""));
                    fL1ench = Convert.ToSingle(Conversion.Val(objdr["uL1ench"] + ""));
                    fL2ench = Convert.ToSingle(Conversion.Val(objdr["uL2ench"] + ""));
                    fL3ench = Convert.ToSingle(Conversion.Val(objdr["uL3ench"] + ""));
                    fL4ench = Convert.ToSingle(Conversion.Val(objdr["uL4ench"] + ""));
                    fL5ench = Convert.ToSingle(Conversion.Val(objdr["uL5ench"] + ""));


                }

                //Pay days calculation starts
                mWeeklyOff = ReturnWklyOff(mGrade);




                // The weekly-off code picks the formula. "W" also takes off the net weekly offs,
                // "Y" takes off both net paid holidays and net weekly offs, and any other code
                // takes off only the s and f leave totals.
                if (mWeeklyOff == "W")
                {
                    // For example, take p present 20 and pSL 1, an s total of 2, an f total of 0,
                    // pWeeklyOff 4, and sWeeklyOff and fWeeklyOff both 0. Then 21 - 2 - (4 - 0 -
                    // 0) - 0 gives pDaysPaid 15.
                    pDaysPaid = pDaysPresent + pSL + pCL + pPL + pCOe + pOTH + pL1 + pL2 + pL3 + pL4 + pL5 - (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5) - (pWeeklyOff - sWeeklyOff - fWeeklyOff) - (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5);
                }
                else if (mWeeklyOff == "Y")
                {
                    // Using the same numbers plus pPaidOff 1 and sPaidOff and fPaidOff both 0, the
                    // "Y" code gives 21 - 2 - 0 - 1 - 4 = 14.
                    pDaysPaid = pDaysPresent + pSL + pCL + pPL + pCOe + pOTH + pL1 + pL2 + pL3 + pL4 + pL5 - (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5) - (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5) - (pPaidOff - sPaidOff - fPaidOff) - (pWeeklyOff - sWeeklyOff - fWeeklyOff);
                }
                else
                {
                    // With any other code, the same inputs give 21 - 2 - 0 = 19, because weekly
                    // offs and paid holidays are not subtracted here.
                    pDaysPaid = pDaysPresent + pSL + pCL + pPL + pCOe + pOTH + pL1 + pL2 + pL3 + pL4 + pL5 - (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5) - (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5);
                }

                // The main figure always has two decimals, so 15 becomes "15.00". Any s and f
                // terms are appended to it after this.
                DaysPaid = String.Format("{0:0.00}", pDaysPaid);

                // The s term is appended only when this setup flag is 1 and the s total is
                // non-zero. Otherwise the string stays the bare main figure.
                if (objUserSetup.WebAddSupplimen == 1)
                {
                    // The s total is computed again in each test. Because the fields are float, it
                    // counts as zero only when it is exactly 0.
                    if (!(sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5 == 0))
                    {
                        // The sign is written separately and the absolute value follows it. An s
                        // total of 2 gives "15.00 + 2.00", and -1.5 gives "15.00 - 1.50".
                        if (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5 > 0)
                        {
                            DaysPaid += " + ";
                        }
                        else
                        {
                            DaysPaid += " - ";
                        }

                        DaysPaid += String.Format("{0:0.00}", Math.Abs(sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5));
                    }

                }

                // The f term follows the s term when WebAddFNF is 1, so with both flags set the
                // result can look like "15.00 + 2.00 - 0.50".
                if (objUserSetup.WebAddFNF == 1)
                {
                    // An f total of exactly zero adds nothing, even when the flag is on.
                    if (!(fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5 == 0))
                    {
                        if (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5 > 0)
                        {
                            DaysPaid += " + ";
                        }
                        else
                        {
                            DaysPaid += " - ";
                        }

                        DaysPaid += String.Format("{0:0.00}", Math.Abs(fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5));
                    }
                }


                // This step reuses pDaysPresent as its own input and overwrites it, so pDaysPaid
                // must be computed first. It takes off the s and f totals, net paid holidays and
                // net weekly offs. With the numbers above it gives 20 - 2 - 0 - 1 - 4 = 13.
                pDaysPresent = pDaysPresent - (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5) - (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5) - (pPaidOff - sPaidOff - fPaidOff) - (pWeeklyOff - sWeeklyOff - fWeeklyOff);


                // DaysPresent is built like DaysPaid: two decimals, then optional signed s and f
                // terms decided by the same two setup flags.
                DaysPresent = String.Format("{0:0.00}", pDaysPresent);

                // The same s total and the same rule as for DaysPaid apply, so both strings carry
                // matching suffixes.
                if (objUserSetup.WebAddSupplimen == 1)
                {
                    if (!(sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5 == 0))
                    {
                        if (sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5 > 0)
                        {
                            DaysPresent += " + ";
                        }
                        else
                        {
                            DaysPresent += " - ";
                        }

                        DaysPresent += String.Format("{0:0.00}", Math.Abs(sDaysPresent + sSL + sCL + sPL + sCOe + sOTH + sL1 + sL2 + sL3 + sL4 + sL5));
                    }

                }

                // When WebAddFNF is 1, the f term is appended to DaysPresent in the same way as it
                // is to DaysPaid.
                if (objUserSetup.WebAddFNF == 1)
                {
                    if (!(fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5 == 0))
                    {
                        if (fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5 > 0)
                        {
                            DaysPresent += " + ";
                        }
                        else
                        {
                            DaysPresent += " - ";
                        }

                        DaysPresent += String.Format("{0:0.00}", Math.Abs(fDaysPresent + fSL + fCL + fPL + fCOe + fOTH + fL1 + fL2 + fL3 + fL4 + fL5));
                    }
                }

                //Pay days calculation ends


                //Balance display starts
                switch (BraneBex.GDatabaseType)
                {
                    // The four listed database types share one query text, which uses an ANSI LEFT
                    // JOIN.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        this.sb.Remove(0, sb.Length);
                        // The balance query sums atten increments, used leave and ench per leave
                        // type, and carries leave_mast's total and credit columns through the
                        // GROUP BY.
                        sb.Append(" SELECT leave_mast.emp_code, sum(atten.priv_increm) AS increm_pl,");
                        sb.Append(" sum(atten.sk_increm) AS increm_sk,  sum(atten.cas_increm) AS increm_cl,");
                        sb.Append(" sum(atten.compen_increm) AS increm_co,  sum(atten.OthIncrement) AS increm_ot,");
                        // used_coa is the summed compen_leave_accrued, which is added to the CO
                        // balance below.
                        sb.Append(" sum(atten.compen_leave_accrued) AS used_coa, ");
                        sb.Append("sum(atten.priv_leave) AS PL_Used_atten,");
                        sb.Append("sum(atten.cas_leave) AS CL_Used_atten,");
                        sb.Append("sum(atten.sk_leave) AS SL_Used_atten,");
                        sb.Append("sum(atten.OthLeave) AS OL_Used_atten,");
                        sb.Append("sum(atten.compen_leave_enjoy) AS CO_Used_atten,");
                        sb.Append("sum(atten.L1) AS L1_Used_atten,");
                        sb.Append("sum(atten.L2) AS L2_Used_atten,");
                        sb.Append("sum(atten.L3) AS L3_Used_atten,");
                        sb.Append("sum(atten.L4) AS L4_Used_atten,");
                        sb.Append("sum(atten.L5) AS L5_Used_atten,");
                        sb.Append("sum(atten.plench) AS PL_Used_ench,");
                        sb.Append("sum(atten.clench) AS CL_Used_ench,");
                        sb.Append("sum(atten.skench) AS SL_Used_ench,");
                        sb.Append("sum(atten.otench) AS OL_Used_ench,");
                        sb.Append("sum(atten.coench) AS CO_Used_ench,");
                        sb.Append("sum(atten.L1_ench) AS L1_Used_ench,");
                        sb.Append("sum(atten.L2_ench) AS L2_Used_ench,");
                        sb.Append("sum(atten.L3_ench) AS L3_Used_ench,");
                        sb.Append("sum(atten.L4_ench) AS L4_Used_ench,");
                        sb.Append("sum(atten.L5_ench) AS L5_Used_ench,");
                        // Total and credit columns come straight from leave_mast, so they must be
                        // listed in the GROUP BY further down.
                        sb.Append("leave_mast.priv_leave AS PL_Total_Leave,");
                        sb.Append("leave_mast.cas_leave AS CL_Total_Leave,");
                        sb.Append("leave_mast.sk_leave AS SL_Total_Leave,");
                        sb.Append("leave_mast.OthLeave AS OL_Total_Leave,");
                        sb.Append("leave_mast.compen_leave AS CO_Total_Leave,");
                        sb.Append("leave_mast.L1_leave AS L1_Total_Leave,");
                        sb.Append("leave_mast.L2_leave AS L2_Total_Leave,");
                        sb.Append("leave_mast.L3_leave AS L3_Total_Leave,");
                        sb.Append("leave_mast.L4_leave AS L4_Total_Leave,");
                        sb.Append("leave_mast.L5_leave AS L5_Total_Leave,");
                        sb.Append("leave_mast.cr_priv_leave AS PL_Credit_Leave,");
                        sb.Append("leave_mast.cr_cas_leave AS CL_Credit_Leave,");
                        sb.Append("leave_mast.cr_sk_leave AS SL_Credit_Leave,");
                        sb.Append("leave_mast.cr_Oth_leave AS OL_Credit_Leave,");
                        sb.Append("leave_mast.cr_compen_leave AS CO_Credit_Leave,");
                        sb.Append("leave_mast.cr_L1_leave AS L1_Credit_Leave,");
                        sb.Append("leave_mast.cr_L2_leave AS L2_Credit_Leave,");
                        sb.Append("leave_mast.cr_L3_leave AS L3_Credit_Leave,");
                        sb.Append("leave_mast.cr_L4_leave AS L4_Credit_Leave,");
                        sb.Append("leave_mast.cr_L5_leave AS L5_Credit_Leave ");

                        // The period must fall inside leave_mast's year1..year2 range. The atten
                        // rows summed run from year1 up to and including the requested period.
                        sb.Append(" FROM leave_mast LEFT JOIN atten");
                        sb.Append(" ON leave_mast.emp_code = atten.emp_code where leave_mast.emp_code=?");
                        sb.Append(" And leave_mast.year1 <=? And leave_mast.year2 >=?");
                        sb.Append(" And atten.mnth_year<= ? And atten.mnth_year>=leave_mast.year1 ");

                        // year1 is part of the grouping, so each matching leave_mast period gives
                        // its own result row.
                        sb.Append(" GROUP BY leave_mast.emp_code,leave_mast.year1,leave_mast.emp_code, ");
                        sb.Append(" leave_mast.priv_leave,leave_mast.cas_leave,");
                        sb.Append("leave_mast.sk_leave, leave_mast.OthLeave,");
                        sb.Append("leave_mast.compen_leave, leave_mast.L1_leave,");
                        sb.Append("leave_mast.L2_leave, leave_mast.L3_leave,");
                        sb.Append("leave_mast.L4_leave, leave_mast.L5_leave,");
                        sb.Append("leave_mast.cr_priv_leave, leave_mast.cr_cas_leave, ");
                        sb.Append("leave_mast.cr_sk_leave, leave_mast.cr_Oth_leave, ");
                        sb.Append("leave_mast.cr_compen_leave, leave_mast.cr_L1_leave, ");
                        sb.Append("leave_mast.cr_L2_leave, leave_mast.cr_L3_leave,");
                        sb.Append("leave_mast.cr_L4_leave, leave_mast.cr_L5_leave");
                        break;

                        this.sb.Remove(0, sb.Length);
                        sb.Append(" SELECT leave_mast.emp_code, sum(atten.priv_increm) AS increm_pl,");
                        sb.Append(" sum(atten.sk_increm) AS increm_sk,  sum(atten.cas_increm) AS increm_cl,");
                        sb.Append(" sum(atten.compen_increm) AS increm_co,  sum(atten.OthIncrement) AS increm_ot,");
                        sb.Append(" sum(atten.compen_leave_accrued) AS used_coa,");
                        sb.Append("sum(atten.priv_leave) AS PL_Used_atten,");
                        sb.Append("sum(atten.cas_leave) AS CL_Used_atten,");
                        sb.Append("sum(atten.sk_leave) AS SL_Used_atten,");
                        sb.Append("sum(atten.OthLeave) AS OL_Used_atten,");
                        sb.Append("sum(atten.compen_leave_enjoy) AS CO_Used_atten,");
                        sb.Append("sum(atten.L1) AS L1_Used_atten,");
                        sb.Append("sum(atten.L2) AS L2_Used_atten,");
                        sb.Append("sum(atten.L3) AS L3_Used_atten,");
                        sb.Append("sum(atten.L4) AS L4_Used_atten,");
                        sb.Append("sum(atten.L5) AS L5_Used_atten,");
                        sb.Append("sum(atten.plench) AS PL_Used_ench,");
                        sb.Append("sum(atten.clench) AS CL_Used_ench,");
                        sb.Append("sum(atten.skench) AS SL_Used_ench,");
                        sb.Append("sum(atten.otench) AS OL_Used_ench,");
                        sb.Append("sum(atten.coench) AS CO_Used_ench,");
                        sb.Append("sum(atten.L1_ench) AS L1_Used_ench,");
                        sb.Append("sum(atten.L2_ench) AS L2_Used_ench,");
                        sb.Append("sum(atten.L3_ench) AS L3_Used_ench,");
                        sb.Append("sum(atten.L4_ench) AS L4_Used_ench,");
                        sb.Append("sum(atten.L5_ench) AS L5_Used_ench,");
                        sb.Append("leave_mast.priv_leave AS PL_Total_Leave,");
                        sb.Append("leave_mast.cas_leave AS CL_Total_Leave,");
                        sb.Append("leave_mast.sk_leave AS SL_Total_Leave,");
                        sb.Append("leave_mast.OthLeave AS OL_Total_Leave,");
                        sb.Append("leave_mast.compen_leave AS CO_Total_Leave,");
                        sb.Append("leave_mast.L1_leave AS L1_Total_Leave,");
                        sb.Append("leave_mast.L2_leave AS L2_Total_Leave,");
                        sb.Append("leave_mast.L3_leave AS L3_Total_Leave,");
                        sb.Append("leave_mast.L4_leave AS L4_Total_Leave,");
                        sb.Append("leave_mast.L5_leave AS L5_Total_Leave,");
                        sb.Append("leave_mast.cr_priv_leave AS PL_Credit_Leave,");
                        sb.Append("leave_mast.cr_cas_leave AS CL_Credit_Leave,");
                        sb.Append("leave_mast.cr_sk_leave AS SL_Credit_Leave,");
                        sb.Append("leave_mast.cr_Oth_leave AS OL_Credit_Leave,");
                        sb.Append("leave_mast.cr_compen_leave AS CO_Credit_Leave,");
                        sb.Append("leave_mast.cr_L1_leave AS L1_Credit_Leave,");
                        sb.Append("leave_mast.cr_L2_leave AS L2_Credit_Leave,");
                        sb.Append("leave_mast.cr_L3_leave AS L3_Credit_Leave,");
                        sb.Append("leave_mast.cr_L4_leave AS L4_Credit_Leave,");
                        sb.Append("leave_mast.cr_L5_leave AS L5_Credit_Leave ");
                        sb.Append("  FROM leave_mast,atten");
                        sb.Append(" Where leave_mast.emp_code = atten.emp_code(+) and leave_mast.emp_code=?");
                        sb.Append(" And leave_mast.year1 <=? And leave_mast.year2 >=?");
                        sb.Append(" And atten.mnth_year<= ? And atten.mnth_year>=leave_mast.year1 ");

                        sb.Append(" GROUP BY leave_mast.emp_code,leave_mast.year1,leave_mast.emp_code, ");
                        sb.Append(" leave_mast.priv_leave,leave_mast.cas_leave,");
                        sb.Append("leave_mast.sk_leave, leave_mast.OthLeave,");
                        sb.Append("leave_mast.compen_leave, leave_mast.L1_leave,");
                        sb.Append("leave_mast.L2_leave, leave_mast.L3_leave,");
                        sb.Append("leave_mast.L4_leave, leave_mast.L5_leave,");
                        sb.Append("leave_mast.cr_priv_leave, leave_mast.cr_cas_leave, ");
                        sb.Append("leave_mast.cr_sk_leave, leave_mast.cr_Oth_leave, ");
                        sb.Append("leave_mast.cr_compen_leave, leave_mast.cr_L1_leave, ");
                        sb.Append("leave_mast.cr_L2_leave, leave_mast.cr_L3_leave,");
                        sb.Append("leave_mast.cr_L4_leave, leave_mast.cr_L5_leave");
                        break;
                }

                // The rebuilt text replaces the first query on the same command.
                cmdLeaveBal.CommandText = sb.ToString();
                // Four positional ? markers need four parameters in this order. The three period
                // slots all get mMnthYear.
                cmdLeaveBal.Parameters.Clear();
                cmdLeaveBal.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdLeaveBal.Parameters.Add("@year1", OleDbType.Integer);
                cmdLeaveBal.Parameters.Add("@year2", OleDbType.Integer);
                cmdLeaveBal.Parameters.Add("@AttenYear1", OleDbType.Integer);

                cmdLeaveBal.Parameters["@EmpCode"].Value = mEmpCode;
                cmdLeaveBal.Parameters["@year1"].Value = mMnthYear;
                cmdLeaveBal.Parameters["@year2"].Value = mMnthYear;
                cmdLeaveBal.Parameters["@AttenYear1"].Value = mMnthYear;

                // The earlier result is cleared before the variable takes the new DataSet from the
                // second query.
                objDataset.Clear();

                objDataset = objDB.ExecDataSet(cmdLeaveBal.CommandText, cmdLeaveBal.Parameters);

                // If several leave_mast periods match, the last row's values remain in the balance
                // fields. With no rows, the balances and flags keep their earlier values.
                foreach (DataRow dr1 in objDataset.Tables[0].Rows)
                {
                    // The increment sums come from this query and cover the whole range from
                    // year1, unlike the p-prefixed totals, which cover one period.
                    pSLIncm = Convert.ToSingle(Conversion.Val(dr1["increm_sk"] + ""));
                    pCLIncm = Convert.ToSingle(Conversion.Val(dr1["increm_cl"] + ""));
                    pPLIncm = Convert.ToSingle(Conversion.Val(dr1["increm_pl"] + ""));
                    pCOIncm = Convert.ToSingle(Conversion.Val(dr1["increm_co"] + ""));
                    pOTHIncm = Convert.ToSingle(Conversion.Val(dr1["increm_ot"] + ""));

                    // The flag is set when leave_mast total plus credit plus this period's PL used
                    // and ench is non-zero. Nothing here sets it back to false.
                    if ((Conversion.Val(dr1["PL_Total_Leave"] + "") + Conversion.Val(dr1["PL_Credit_Leave"] + "") + pPL + pPLench) != 0)
                    {
                        mPLFlag = true;
                    }
                    // The balance is total plus increments minus used minus ench. For example, 12
                    // + 1.5 - 3 - 2 = 8.5. The result is cast to float because Conversion.Val
                    // returns double.
                    pBalPL = (float)(Conversion.Val(dr1["PL_Total_Leave"] + "") + pPLIncm - Conversion.Val(dr1["PL_Used_atten"] + "") - Conversion.Val(dr1["PL_used_ench"] + ""));

                    // The CL flag follows the same rule as PL, using pCL and pCLench.
                    if ((Conversion.Val(dr1["CL_Total_Leave"] + "") + Conversion.Val(dr1["CL_Credit_Leave"] + "") + pCL + pCLench) != 0)
                    {
                        mCLFlag = true;
                    }
                    // The CL balance uses the same formula as PL, with the CL columns and pCLIncm.
                    pBalCL = (float)(Conversion.Val(dr1["CL_Total_Leave"] + "") + pCLIncm - Conversion.Val(dr1["CL_Used_atten"] + "") - Conversion.Val(dr1["CL_used_ench"] + ""));

                    // The SL flag and balance follow the same pattern, using pSL and pSLench.
                    if ((Conversion.Val(dr1["SL_Total_Leave"] + "") + Conversion.Val(dr1["SL_Credit_Leave"] + "") + pSL + pSLench) != 0)
                    {
                        mSLFlag = true;
                    }
                    pBalSL = (float)(Conversion.Val(dr1["SL_Total_Leave"] + "") + pSLIncm - Conversion.Val(dr1["SL_Used_atten"] + "") - Conversion.Val(dr1["SL_used_ench"] + ""));


                    // The CO flag test also includes the accrued amount pCOa, so a period with
                    // only accrued compensatory leave still sets mCOFlag.
                    if ((Conversion.Val(dr1["CO_Total_Leave"] + "") + Conversion.Val(dr1["CO_Credit_Leave"] + "") + pCOa + pCOe + pCOench) != 0)
                    {
                        mCOFlag = true;
                    }
                    // The CO balance also adds used_coa, the summed accruals. For example, total
                    // 2, accrued 1, increment 0, used 1 and ench 0 give 2.
                    pBalCO = (float)(Conversion.Val(dr1["CO_Total_Leave"] + "") + Conversion.Val(dr1["used_coa"] + "") + pCOIncm - Conversion.Val(dr1["CO_Used_atten"] + "") - Conversion.Val(dr1["CO_used_ench"] + ""));


                    // The OTH flag uses the OL columns together with pOTH and pOTHench.
                    if ((Conversion.Val(dr1["OL_Total_Leave"] + "") + Conversion.Val(dr1["OL_Credit_Leave"] + "") + pOTH + pOTHench) != 0)
                    {

                        mOTHFlag = true;
                    }
                    // The OTH balance follows the PL formula, using the OL columns and pOTHIncm.
                    pBalOTH = (float)(Conversion.Val(dr1["OL_Total_Leave"] + "") + pOTHIncm - Conversion.Val(dr1["OL_Used_atten"] + "") - Conversion.Val(dr1["OL_used_ench"] + ""));
                }


            //Balance display ends


            }
            catch (Exception excp)
            {
                // Any failure leaves the fields as far as they got before it. The exception and
                // its message are kept here for the caller to read, and nothing is rethrown.
                GlobalFunctions.gException = excp;
                GlobalFunctions.GErrorMsg = excp.Message;
            }
            finally
            {
            }
        }
    }
}
