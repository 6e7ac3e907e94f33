/*
 * Works out an employee's declared-payment ceilings and reads a few tax-related records for the
 * TaxProjection class. GetPaymentLimit loads the tax setup for the period, totals what the
 * employee has already declared for one payment type, picks that type's ceiling, and returns
 * limit, used and balance as text. The payment-type strings it compares against are the ones
 * GetInvNameList_TypeOfPayment hands out, so both places must stay spelled identically. The other
 * methods read one row each from the TaxProjection, Form16 and SuperAnnuation tables through the
 * shared mCmd1 command and objDB, or turn a date into a yyyyMM number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;
using PelriZa.Interface;
using HRUserSetup;
using SpineEssData;
using TorriTix;

namespace BridaFen
{
    public partial class TaxProjection : BridaFen.EmpInfo
    {
        /// <summary>
        /// Fills the three ref strings for one employee and payment type. PaymentUsedAmt is always
        /// worked out before the limit, and PaymentBalanceAmt is derived from both at the end. A
        /// PayType with no branch below, such as "Exemption" or "Deduction U/S 80CCC", leaves
        /// PaymentLimit as the caller passed it in.
        /// </summary>
        public void GetPaymentLimit(int pEmpCode,string FinancialYear, System.DateTime FromDate, System.DateTime ToDate, string DecType, string PayType, ref string PaymentLimit, ref string PaymentUsedAmt, ref string PaymentBalanceAmt)
        {
            try
            {
                // The tax setup object supplies the base ceilings (E80C, E80D, E80DDB and so on)
                // that every numeric branch below reads, so it must be loaded before any of them
                // run.
                TaxSetUp objTax = new TaxSetUp(Provider);
                // Web payroll databases load the setup by the calendar year of FromDate. Otherwise
                // it is loaded by the FinancialYear string.
                if (TorriTix.GlobalFunctions.IsWebPayrollDB())
                {
                    objTax.GetTaxLimit(FromDate.Year);
                }
                else
                {
                    objTax.ReturnTaxSetup(FinancialYear);
                }
                // Val turns the text total into a number, and {0:0.00} gives it two decimals. For
                // example, a total of "12500" becomes "12500.00".
                PaymentUsedAmt = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(GetInvestmentUsedAmt(pEmpCode, PayType, DecType, FromDate, ToDate)));
                // Branches match on the exact display text of the payment type, so any change to a
                // label must also be made in GetInvNameList_TypeOfPayment.
                if (PayType == "Investment U/S 80C")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80C));
                }
                else if (PayType == "Rent paid ( For HRA Exemption )")
                {
                    // A text limit has no numeric value. In the balance step Val reads it as 0, so
                    // the balance comes out as minus the used amount.
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "P.T Paid Directly by You")
                {
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "Housing loan repayment ( Principle Amount Only. )")
                {
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "Housing loan interest payment ( as Loss )")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.LOSSHP99));
                }
                else if (PayType == "Deduction U/S 80D")
                {
                    // The employee record is loaded here so its age checks and flags can raise the
                    // base 80D ceiling.
                    EmpInfo objEmp = new EmpInfo(Provider);
                    objEmp.CallFill_EmpInfo(pEmpCode);

                    // The age check gets the current month as yyyyMM, built the same way MonthYear
                    // does it. For example, March 2024 gives "2024" + "03" = 202403. The check
                    // uses today's date, not FromDate or ToDate.
                    if (objEmp.IsSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))))
                    {
                        // Both sides are parsed as integers, so "2324" becomes 2324, which is at
                        // least 1819, and the extra 25000 is added. A leading zero vanishes when
                        // parsed, so "0910" compares as 910.
                        if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("1819"))
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80D) + 25000);
                        }
                        else
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80D));
                        }
                    }
                    else
                    {
                        PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80D));
                    }
                }
                else if (PayType == "Deduction U/S 80D-Paid For Parents")
                {
                    EmpInfo objEmp = new EmpInfo(Provider);
                    objEmp.CallFill_EmpInfo(pEmpCode);

                    decimal parMedAmoun = 25000;
                    // The base E80D figure is set first and is replaced only when one of the two
                    // employee flags below is "1".
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80D));
                    if (objEmp.Add80d == "1" || objEmp.Add80DSSR == "1")
                    {
                        PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80D) + 25000);
                    }
                }
                else if (PayType == "Deduction U/S 80DD")
                {
                    EmpInfo objEmp = new EmpInfo(Provider);
                    objEmp.CallFill_EmpInfo(pEmpCode);

                    // Without the Add80dd flag the plain E80DD ceiling is used. With the flag set,
                    // a financial year of at least 910 adds 50000 to it.
                    if (objEmp.Add80dd == "1")
                    {
                        if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("0910"))
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DD) + 50000);
                        }
                        else if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("0910"))
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DD) + 25000);
                        }
                    }
                    else
                    {
                        PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DD));
                    }
                }
                else if (PayType == "Deduction U/S 80DDB")
                {
                    EmpInfo objEmp = new EmpInfo(Provider);
                    objEmp.CallFill_EmpInfo(pEmpCode);

                    // From FinancialYear 1819 onward, age or flags add 60000 to E80DDB. Earlier
                    // years, from 1516, add 20000 or 40000, and years before 1516 add 20000.
                    if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("1819"))
                    {
                        // The first test needs senior status or Add80d set, and rules out
                        // super-senior status, so a super-senior employee falls through to the
                        // next test.
                        if ((objEmp.IsSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))) || objEmp.Add80d == "1") && !objEmp.IsSuperSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))))
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB) + 60000);
                        }
                        else if (objEmp.IsSuperSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))) || objEmp.Add80DSSR == "1")
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB) + 60000);
                        }
                        else
                        {
                            PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB));
                        }
                    }
                    else
                    {
                        if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("1516"))
                        {
                            if ((IsSeniorCitizen(mToPeriod) || objEmp.Add80d == "1") && !IsSuperSeniorCitizen(mToPeriod))
                            {
                                PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB) + 20000);
                            }
                            else if (objEmp.IsSuperSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))) || objEmp.Add80DSSR == "1")
                            {
                                PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB) + 40000);
                            }
                            else
                            {
                                PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB));
                            }
                        }
                        else
                        {
                            // For years before 1516 only the senior check on objEmp and this
                            // instance's Add80d flag are consulted.
                            if (objEmp.IsSeniorCitizen(Convert.ToInt32(Convert.ToString(DateTime.Now.Date.Year) + string.Format("{0:00}", DateTime.Now.Date.Month))) || Add80d == "1")
                            {
                                PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB) + 20000);
                            }
                            else
                            {
                                PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80DDB));
                            }
                        }
                    }
                }
                else if (PayType == "Deduction U/S 80E")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80E));
                }
                else if (PayType == "Deduction U/S 80G")
                {
                    // The ceiling here is an instruction shown as text, not an amount. Val reads
                    // it as 0, so the balance again becomes minus the used amount.
                    PaymentLimit = "Restrict decision U/S 80G upto 10% of gross salary";
                }
                else if (PayType == "Deduction U/S 80GG")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.M80GG));
                }
                else if (PayType == "Deduction U/S 80U")
                {
                    EmpInfo objEmp = new EmpInfo(Provider);
                    objEmp.CallFill_EmpInfo(pEmpCode);

                    if (Convert.ToInt32(FinancialYear) >= Convert.ToInt32("1112"))
                    {
                        // From FinancialYear 1112 onward, an employee with Handicap set gets 50000
                        // added to E80U, otherwise 25000. Without the flag nothing is added, for
                        // example E80U "75000" gives "75000.00".
                        PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80U) + Convert.ToDouble(objEmp.Handicap ? 50000 : 0));
                    }
                    else
                    {
                        PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80U) + Convert.ToDouble(objEmp.Handicap ? 25000 : 0));
                    }
                }
                else if (PayType == "Deduction U/S 80CCF")
                {
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "Other Income reported by employee")
                {
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "Rajiv Gandhi Equity Saving Scheme 80CCG")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80CCG));
                }
                else if (PayType == "Deduction U/S 80CCD(2)")
                {
                    PaymentLimit = "No Limit";
                }
                else if (PayType == "First HSG Loan Interest Ded.(80EE)")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80EE));
                }
                else if (PayType == "Deduction U/S 80CCD(1B)")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.E80CCD_1B));
                }
                else if (PayType == "Tax Incentive for Affordable Housing for Ded U/S 80EEA")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.m80EEA));
                }
                else if (PayType == "Tax incentives for electric vehicles for Ded U/S 80EEB")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.m80EEB));
                }
                // This test is a separate if, so it runs after the chain above whatever PayType
                // matched there. The same applies to the test after it.
                if (PayType == "Interest on deposits in saving account for Ded U/S 80TTA")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.m80TTA));
                }
                // The 80TTB test starts a new if/else chain of its own. The political-donation
                // branch is reached only when PayType is not the 80TTB label.
                if (PayType == "Interest on deposits in saving account for Ded U/S 80TTB")
                {
                    PaymentLimit = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(objTax.m80TTB));
                }
                else if (PayType == "Donations/contribution made to a political party or an electoral trust")
                {
                    // Unlike the other branches this value is not formatted to two decimals, so a
                    // setup value of 2000 comes out as "2000".
                    PaymentLimit = Convert.ToString(Microsoft.VisualBasic.Conversion.Val(objTax.m80GGC));
                }
                // Balance = limit minus used, both read with Val. For example, "150000.00" -
                // "40000.00" gives "110000.00". A text limit such as "No Limit" counts as 0.
                PaymentBalanceAmt = string.Format("{0:0.00}", Microsoft.VisualBasic.Conversion.Val(PaymentLimit) - Microsoft.VisualBasic.Conversion.Val(PaymentUsedAmt));
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Looks up the stored PF total for an employee and year pair. PFTotal is changed only when
        /// a row exists, and only the first row is read.
        /// </summary>
        public void ReturnPFTotal(int EmpCode, int fromPeriod, int toPeriod, ref decimal PFTotal)
        {
            // sb and mCmd1 are instance fields shared with the other query methods here, so this
            // call replaces whatever text and parameters they held.
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);

            try
            {
                sb.Append(" Select PFTotal From TaxProjection Where emp_code = ? And year1 = ? And year2 = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds the ? placeholders by position, not by name. The Add calls must
                // therefore follow the order emp_code, year1, year2 in the SQL.
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@fromPeriod", OleDbType.Integer);
                mCmd1.Parameters.Add("@toPeriod", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = EmpCode;
                mCmd1.Parameters["@fromPeriod"].Value = fromPeriod;
                mCmd1.Parameters["@toPeriod"].Value = toPeriod;
                DbDataReader dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters );
                if (dr.HasRows)
                {
                    dr.Read();
                    PFTotal = Convert.ToDecimal (dr["PFTotal"]);
                }
                dr.Close();
            }
            catch (Exception ex)
            {}
            finally
            {}


        }
        /// <summary>
        /// Builds the Indian-style financial year that contains today, 1 April to 31 March, and
        /// compares it with FinStartDate and FinEndDate.
        /// </summary>
        bool ValidateFinancialYear(DateTime toDate)
        {
            string FirstDate;
            string LastDate;
            try
            {
                // For January to March the year started the previous April. Today in February 2024
                // gives 04/01/2023 to 03/31/2024, and October 2024 gives 04/01/2024 to 03/31/2025.
                if (DateTime.Today.Month < 4)    //JAN,FEB,MAR
                {
                    // The dates are written month-first and pass through FormatDate before being
                    // parsed back with Convert.ToDateTime. If that round trip cannot be parsed,
                    // the method returns false.
                    FirstDate     = TorriTix.GlobalFunctions.FormatDate("04/01/" + Convert.ToString(DateTime.Today.Year - 1),DateFormatType.InlineCode);
                    LastDate      = TorriTix.GlobalFunctions.FormatDate("03/31/" + Convert.ToString(DateTime.Today.Year),DateFormatType.InlineCode);

                }
                else                 //APR TO DEC
                {
                    FirstDate     = TorriTix.GlobalFunctions.FormatDate("04/01/" + Convert.ToString(DateTime.Today.Year),DateFormatType.InlineCode);
                    LastDate      = TorriTix.GlobalFunctions.FormatDate("03/31/" + Convert.ToString(DateTime.Today.Year + 1),DateFormatType.InlineCode);
                }

                // The && means false comes back only when both the start and the end differ. A
                // match on either one is enough to return true.
                if ((Convert.ToDateTime(FirstDate) != FinStartDate) && (Convert.ToDateTime(LastDate) != FinEndDate))
                {
                    return false;
                }
                return true;

            }
            catch (FormatException)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the payment-type labels in a fixed order. A non-empty mType gives bare labels,
        /// and the default empty string gives "label,code" pairs.
        /// </summary>
        public static List<string> GetInvNameList_TypeOfPayment(string mType = "")
        {
            try
            {
                List<string> TypeOfPayment = new List<string>();

                if (mType != "")
                {
                    // These labels must match the strings GetPaymentLimit tests, character for
                    // character, including spaces inside the brackets.
                    TypeOfPayment.Add("Deduction U/S 80CCD(2)");
                    TypeOfPayment.Add("Deduction U/S 80CCD(1B)");
                    TypeOfPayment.Add("P.T Paid Directly by You");
                    TypeOfPayment.Add("Deduction U/S 80CCC");
                    TypeOfPayment.Add("Deduction U/S 80D");
                    TypeOfPayment.Add("Deduction U/S 80DD");
                    TypeOfPayment.Add("Deduction U/S 80DDB");
                    TypeOfPayment.Add("Deduction U/S 80E");
                    TypeOfPayment.Add("Deduction U/S 80G");
                    TypeOfPayment.Add("Deduction U/S 80GG");
                    TypeOfPayment.Add("Deduction U/S 80U");
                    TypeOfPayment.Add("Exemption");
                    TypeOfPayment.Add("Investment U/S 80C");
                    TypeOfPayment.Add("Rent paid ( For HRA Exemption )");
                    TypeOfPayment.Add("Deduction U/S 80D-Paid For Parents");
                    TypeOfPayment.Add("Other Income reported by employee");
                    TypeOfPayment.Add("First HSG Loan Interest Ded.(80EE)");
                    TypeOfPayment.Add("Rajiv Gandhi Equity Saving Scheme 80CCG");
                    TypeOfPayment.Add("Housing loan interest payment ( as Loss )");
                    TypeOfPayment.Add("Housing loan repayment ( Principle Amount Only. )");
                    TypeOfPayment.Add("Tax Incentive for Affordable Housing for Ded U/S 80EEA");
                    TypeOfPayment.Add("Tax incentives for electric vehicles for Ded U/S 80EEB");
                    TypeOfPayment.Add("Interest on deposits in saving account for Ded U/S 80TTA");
                    TypeOfPayment.Add("Donations/contribution made to a political party or an electoral trust");
                    TypeOfPayment.Add("Interest on deposits in saving account for Ded U/S 80TTB");

                }
                else
                {
                    // Each entry holds exactly one comma, which separates the label from its short
                    // code, so callers can split on it. The order matches the bare list above.
                    TypeOfPayment.Add("Deduction U/S 80CCD(2),S_D");
                    TypeOfPayment.Add("Deduction U/S 80CCD(1B),T_D");
                    TypeOfPayment.Add("P.T Paid Directly by You,P_P");
                    TypeOfPayment.Add("Deduction U/S 80CCC,C_D");
                    TypeOfPayment.Add("Deduction U/S 80D,D_D");
                    TypeOfPayment.Add("Deduction U/S 80DD,H_D");
                    TypeOfPayment.Add("Deduction U/S 80DDB,M_D");
                    TypeOfPayment.Add("Deduction U/S 80E,E_D");
                    TypeOfPayment.Add("Deduction U/S 80G,G_D");
                    TypeOfPayment.Add("Deduction U/S 80GG,R_D");
                    TypeOfPayment.Add("Deduction U/S 80U,U_D");
                    TypeOfPayment.Add("Exemption,F_U");
                    TypeOfPayment.Add("Investment U/S 80C,M_I");
                    TypeOfPayment.Add("Rent paid ( For HRA Exemption ),P_R");
                    TypeOfPayment.Add("Deduction U/S 80D-Paid For Parents,D_DP");
                    TypeOfPayment.Add("Other Income reported by employee,G_U");
                    TypeOfPayment.Add("First HSG Loan Interest Ded.(80EE),L_D");
                    TypeOfPayment.Add("Rajiv Gandhi Equity Saving Scheme 80CCG,Q_D");
                    TypeOfPayment.Add("Housing loan interest payment ( as Loss ),H_L");
                    TypeOfPayment.Add("Housing loan repayment ( Principle Amount Only. ),P_H");
                    TypeOfPayment.Add("Tax Incentive for Affordable Housing for Ded U/S 80EEA,A_D");
                    TypeOfPayment.Add("Tax incentives for electric vehicles for Ded U/S 80EEB,B_D");
                    TypeOfPayment.Add("Interest on deposits in saving account for Ded U/S 80TTA,V_D");
                    TypeOfPayment.Add("Donations/contribution made to a political party or an electoral trust,P_D");
                    TypeOfPayment.Add("Interest on deposits in saving account for Ded U/S 80TTB,W_D");


                }

                return TypeOfPayment;
            }

            catch (Exception ex)
            {
                // On any failure the caller gets null, not an empty list.
                return null;
            }
        }
        /// <summary>
        /// Reports whether a Form16 row exists for the employee and year. It returns true when the
        /// query yields any row, and false when there is none, no reader, or an error.
        /// </summary>
        public bool CheckIsForm16Exist(int pEmpCode, int pForYear)
        {
            bool flag = false;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            DbDataReader dr = null;
            try
            {
                mCmd1.CommandText = " SELECT emp_code FROM Form16 WHERE emp_code =? AND ForYear =? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@ForYear", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;
                mCmd1.Parameters["@ForYear"].Value = pForYear;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {  
                    if (dr.HasRows)
                    {
                        flag = true;
                    }
                    dr.Close();
                }
                return flag;
            }
            catch (Exception ex)
            {
                return flag;
            }
            finally
            {
                // The finally block closes the reader if an exception came after it opened but
                // before the normal Close.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Packs a date into a yyyyMM integer. For example, 15 March 2024 gives "2024" + "03" =
        /// 202403. DateTime.MinValue is treated as "no date" and gives 0.
        /// </summary>
        public static int MonthYear(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                string ryear = string.Format("{0:0000}", Convert.ToDouble(dt.Year));
                string rMonth = string.Format("{0:00}", Convert.ToDouble(dt.Month));
                return Convert.ToInt32(ryear + rMonth);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Reads the first SuperAnnuation row for an employee and FromYear into a SuperAnnuation
        /// object. It returns null when no row matches or when reading fails.
        /// </summary>
        public SuperAnnuation GetSuperAnnuation(int empcode, string fromYear)
        {
            DbDataReader dr = null;
            try
            {
                SuperAnnuation objSpuerAnn = null;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select TransNo, emp_code, FromYear, ToYear, FundName, StartDate, ");
                sb.Append(" EndDate, dt, Amt, AvgRate, TdsDeduct, IncludeTds ");
                sb.Append(" from SuperAnnuation ");
                sb.Append(" where emp_code= ? AND FromYear = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameter names carry no meaning to OleDb. The first value, empcode, binds
                // to emp_code and the second to FromYear, by position.
                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = empcode;
                mCmd1.Parameters.Add("@FromYear", OleDbType.VarChar).Value = fromYear;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        objSpuerAnn = new SuperAnnuation();
                        objSpuerAnn.TransNo = Convert.ToInt32(dr["TransNo"]);
                        objSpuerAnn.emp_code = Convert.ToInt32(dr["emp_code"]);
                        // Prefixing "" turns a DBNull column into an empty string instead of
                        // throwing.
                        objSpuerAnn.FromYear = Convert.ToString("" + dr["FromYear"]);
                        objSpuerAnn.ToYear = Convert.ToString("" + dr["ToYear"]);
                        objSpuerAnn.FundName = Convert.ToString("" + dr["FundName"]);
                        
                        // Null date columns map to null in the nullable DateTime properties, so
                        // callers must check HasValue.
                        if (dr["StartDate"] == DBNull.Value) { objSpuerAnn.StartDate = null; }
                        else  { objSpuerAnn.StartDate = Convert.ToDateTime(dr["StartDate"]); }

                        if (dr["EndDate"] == DBNull.Value) { objSpuerAnn.EndDate = null; }
                        else { objSpuerAnn.EndDate = Convert.ToDateTime(dr["EndDate"]); }

                        if (dr["dt"] == DBNull.Value) { objSpuerAnn.dt = null; }
                        else { objSpuerAnn.dt = Convert.ToDateTime(dr["dt"]); }

                        // "" + value followed by Val turns a null or non-numeric amount into 0
                        // instead of failing.
                        objSpuerAnn.Amt = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val("" + dr["Amt"]));
                        objSpuerAnn.AvgRate = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val("" + dr["AvgRate"]));
                        objSpuerAnn.TdsDeduct = Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val("" + dr["TdsDeduct"]));
                        // IncludeTds has no null guard. A DBNull here throws, and the method then
                        // returns null.
                        objSpuerAnn.IncludeTds = Convert.ToByte(dr["IncludeTds"]);
                    }
                    dr.Close();
                }
                return objSpuerAnn;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }
    }
    /// <summary>
    /// Holds one SuperAnnuation table row as GetSuperAnnuation reads it. The nullable dates stand
    /// for database nulls, and null numeric columns arrive as 0.
    /// </summary>
    public class SuperAnnuation
    {                
        public int TransNo { get; set; }
        public int emp_code { get; set; }
        public string FromYear { get; set; }
        public string ToYear { get; set; }
        public string FundName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? dt { get; set; }
        public double Amt { get; set; }
        public double AvgRate { get; set; }
        public double TdsDeduct { get; set; }
        public byte IncludeTds { get; set; }
    }
}
