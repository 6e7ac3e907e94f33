/*
 * Builds labels and financial-year codes for tax projection, and produces a provident fund
 * statement for one employee. GetInvestmentName and FinYearAlias work only on their arguments.
 * PFCalculationReport loads grade and tax setup into objGrade and objUserSetup, then runs one
 * union query over salary, transaction and opening-balance rows. It sums the opening balance in
 * one pass over a DataView, then walks the same view again to emit one row per movement, each with
 * interest up to the period end. It and ReturnTaxInterestRate both replace the shared sb and reuse
 * mCmd1 at entry, so their calls on the same instance must not overlap.
 */
using System;
using System.Data;
using System.Data.OleDb;
using PelriZa;
using TorriTix;
using HRUserSetup;
using WebConnection;
using System.Text;
using Microsoft.VisualBasic;
using System.Data.Common;

namespace BridaFen
{
	public partial class TaxProjection: EmpInfo
	{
		
		
		
        #region "Deduction Name"
        /// <summary>
        /// Maps a type code and a payment code to the label shown for a declaration line by testing
        /// pairs in a fixed if/else-if order. The first pair that matches decides the label, and a
        /// pair with no branch yields an empty string. Only the earliest branch for a pair can take
        /// effect, so to change a label, edit the first branch that tests that pair. For example,
        /// ("M", "I") gives the 80C investment label and ("Z", "I") gives an empty string.
        /// </summary>
        public static string GetInvestmentName(string mType, string mTypeOfPayment,string mIsHouseLetOut="")
		{
			string functionReturnValue = null;
			// Starting from an empty string is what makes every unmatched pair return "".
			functionReturnValue = "";

            //Investment
            if (mType == "M" & mTypeOfPayment == "I") {functionReturnValue = "Investment U/S 80C";}

            //Rent Paid
            else if (mType == "P" & mTypeOfPayment == "R") {   functionReturnValue = "Rent paid ( For HRA Exemption )";}

            //Pf/PT Paid Direct
            else if (mType == "P" & mTypeOfPayment == "P") {	functionReturnValue = "P.T Paid Directly by You";}

            //Housing loan
            else if (mType == "P" & mTypeOfPayment == "H") { functionReturnValue = "Housing loan repayment ( Principle Amount Only. )";}

            //Interest on loan Paid
            else if (mType == "H" & mTypeOfPayment == "L") {functionReturnValue = "Housing loan interest payment ( as Loss )";}

            //Deduction
            else if (mType == "D" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80D";
                // mIsHouseLetOut is read here only as a flag for the 80D pair. "Y" swaps in the
                // parents' label, the same text the ("D", "DP") pair gives, and the default empty
                // string keeps the plain 80D label.
                if (mIsHouseLetOut == "Y")
                {
                    functionReturnValue ="Deduction U/S 80D-Paid For Parents";
                }
            }

            //Parents Deduction
            else if (mType == "D" & mTypeOfPayment == "DP") {functionReturnValue = "Deduction U/S 80D-Paid For Parents";}

            //Deduction 80dd
            else if (mType == "H" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80DD";}

            //Deduction 80DDB
            else if (mType == "M" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80DDB";}

            //Deduction 80E
            else if (mType == "E" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80E";}

            //Deduction 80G
            else if (mType == "G" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80G";}

            //Deduction 80GG
            else if (mType == "R" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80GG";}

            //Deduction 80U
            else if (mType == "U" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80U";}

            //Infrastructure-Bond
            else if (mType == "B" & mTypeOfPayment == "I") {functionReturnValue = "Deduction U/S 80CCF";}

            //Other Income
            else if (mType == "G" & mTypeOfPayment == "U") {functionReturnValue = "Other Income reported by employee";}


            //Rajiv Gandhi Equity Saving Scheme -80CCG
            else if (mType == "Q" & mTypeOfPayment == "D") {functionReturnValue = "Rajiv Gandhi Equity Saving Scheme 80CCG";}

            //Deduction 80CCD(2)
            else if (mType == "S" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80CCD(2)";}

            else if (mType == "L" & mTypeOfPayment == "D") { functionReturnValue = "First HSG Loan Interest Ded.(80EE)"; }

            //Deduction 80CCD(1B)
            else if (mType == "T" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80CCD(1B)"; }

            //Rent Paid by Employer
            else if (mType == "R" & mTypeOfPayment == "R") { functionReturnValue = "Rent paid by employer"; }

            //Car Expenses Paid By Employee
            else if (mType == "R" & mTypeOfPayment == "M") { functionReturnValue = "Car expenses paid by employee"; }

            //Car Expenses Paid By Employer
            else if (mType == "P" & mTypeOfPayment == "M") {functionReturnValue = "Car expenses paid by employer";}

            //Infrastructure Bond
            else if (mType == "B" & mTypeOfPayment == "I") {functionReturnValue = "Infrastructure Bond";}

            //Pf/PT Paid Direct
            else if (mType == "P" & mTypeOfPayment == "P") {functionReturnValue = "P.T. Paid by employee";}

            //Housing loan
            else if (mType == "P" & mTypeOfPayment == "H") {functionReturnValue = "Housing loan repayment ( Principle Amount Only. )";}

            //Deduction 80CCC
            else if (mType == "C" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80CCC";}

            //Deduction 80D
            else if (mType == "D" & mTypeOfPayment == "D") {functionReturnValue = "Deduction U/S 80D";}

            //Deduction 80dd
            else if (mType == "H" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80DD"; }

            //Deduction 80DDB
            else if (mType == "M" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80DDB"; }

            //Deduction 80E
            else if (mType == "E" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80E"; }

            //Deduction 80G
            else if (mType == "G" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80G"; }

            //Deduction 80GG
            else if (mType == "R" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80GG"; }

            //Interest on loan Paid
            else if (mType == "H" & mTypeOfPayment == "L") { functionReturnValue = "Housing loan interest payment ( as Loss )"; }

            //Deduction 80U
            else if (mType == "U" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/s 80U"; }

            //Accommodation Provided
            else if (mType == "P" & mTypeOfPayment == "A") { functionReturnValue = "Accommodation Provided"; }

            //EMPLOYER OWNED VEHICLE
            //first Vehicle
            else if (mType == "1" & mTypeOfPayment == "V") { functionReturnValue = "Vehicle Provided (First)"; }
            else if (mType == "1" & mTypeOfPayment == "D") { functionReturnValue = "Driver Provided for First Vehicle"; }

            //Second Vehicle
            else if (mType == "2" & mTypeOfPayment == "V") { functionReturnValue = "Vehicle Provided (Second)"; }
            else if (mType == "3" & mTypeOfPayment == "V") { functionReturnValue = "Expenses incurred by employer on Second Vehicle"; }

            //Third Vehicle
            else if (mType == "A" & mTypeOfPayment == "H") { functionReturnValue = "Vehicle Provided (Third)"; }
            else if (mType == "2" & mTypeOfPayment == "E") { functionReturnValue = "Expenses incurred by employer on Third Vehicle"; }

            //hotel accommodation
            else if (mType == "3" & mTypeOfPayment == "E") { functionReturnValue = "Hotel accommodation charges paid by employer"; }

            //Employee Owned Cars
            else if (mType == "S" & mTypeOfPayment == "E") { functionReturnValue = "Expenses incurred on employee owned small car"; }
            else if (mType == "B" & mTypeOfPayment == "E") { functionReturnValue = "Expenses incurred on employee owned big car"; }
            else if (mType == "O" & mTypeOfPayment == "E") { functionReturnValue = "Expenses incurred on other vehicle"; }

            //Tour Details
            else if (mType == "E" & mTypeOfPayment == "T") { functionReturnValue = "Free or concessional travel"; }
            else if (mType == "E" & mTypeOfPayment == "S") { functionReturnValue = "Sweeper/Gardener expenses incurred by employer"; }
            else if (mType == "E" & mTypeOfPayment == "G") { functionReturnValue = "Gas/Electricity expenses incurred by employer"; }
            else if (mType == "H" & mTypeOfPayment == "T") { functionReturnValue = "Tour/Travel for holiday exp. incurred by employer"; }
            else if (mType == "M" & mTypeOfPayment == "E") { functionReturnValue = "Taxable Free Meal"; }
            else if (mType == "C" & mTypeOfPayment == "E") { functionReturnValue = "Taxable Ceremonial exp. incurred by employer"; }
            else if (mType == "G" & mTypeOfPayment == "E") { functionReturnValue = "Gifts,vouchers etc."; }
            else if (mType == "F" & mTypeOfPayment == "E") { functionReturnValue = "Taxable Credit card expenses"; }
            else if (mType == "C" & mTypeOfPayment == "T") { functionReturnValue = "Taxable club expenses"; }
            else if (mType == "A" & mTypeOfPayment == "U") { functionReturnValue = "Use of movable assets by employees"; }
            else if (mType == "B" & mTypeOfPayment == "U") { functionReturnValue = "Transfer of assets to employees"; }
            else if (mType == "C" & mTypeOfPayment == "U") { functionReturnValue = "Stock options (non-qualified options)"; }
            else if (mType == "D" & mTypeOfPayment == "U") { functionReturnValue = "Other benefits or amenities"; }
            else if (mType == "E" & mTypeOfPayment == "U") { functionReturnValue = "Profits in lieu of salary as per 17(3)"; }
            else if (mType == "F" & mTypeOfPayment == "U") { functionReturnValue = "Exemption"; }

            //Other Income
            else if (mType == "G" & mTypeOfPayment == "U") { functionReturnValue = "Other Income reported by employee";}

            //Other Elegible for Ded U/S 80L Income
            else if (mType == "I" & mTypeOfPayment == "U") { functionReturnValue = "Other Income Elegible for Ded u/s 80L"; }

            //TDS on Other Income
            else if (mType == "H" & mTypeOfPayment == "U") { functionReturnValue = "TDS on Other Income reported by employee";}

            //Concessional Loan
            else if (mType == "I" & mTypeOfPayment == "L") { functionReturnValue = "Concessional Loan Interest";}

            //Employer TDS
            else if (mType == "T" & mTypeOfPayment == "U") { functionReturnValue = "TDS Paid by Employer";}

            //Relief Under Section 89
            else if (mType == "S" & mTypeOfPayment == "R") { functionReturnValue = "Relief Under Section 89";}

            //Refund Tax
            else if (mType == "R" & mTypeOfPayment == "U") { functionReturnValue = "TDS REFUND";}

            //Taxable LTA
            else if (mType == "L" & mTypeOfPayment == "T") { functionReturnValue = "Taxable LTA";}

            //Taxable Medical
            else if (mType == "M" & mTypeOfPayment == "T") { functionReturnValue = "Taxable Medical";}

            //Rajiv Gandhi Equity Saving Scheme -80CCG
            else if (mType == "Q" & mTypeOfPayment == "D") { functionReturnValue = "Rajiv Gandhi Equity Saving Scheme 80CCG"; }

            //Deduction 80CCD(2)
            else if (mType == "S" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80CCD(2)"; }

            else if (mType == "L" & mTypeOfPayment == "D") { functionReturnValue = "First HSG Loan Interest Ded.(80EE)"; }

            //Deduction 80CCD(1B)
            else if (mType == "T" & mTypeOfPayment == "D") { functionReturnValue = "Deduction U/S 80CCD(1B)"; }

            //Deduction 80EEA
            else if (mType == "A" & mTypeOfPayment == "D") { functionReturnValue = "Tax Incentive for Affordable Housing for Ded U/S 80EEA"; }

            //Deduction 80EEB
            else if (mType == "B" & mTypeOfPayment == "D") { functionReturnValue = "Tax incentives for electric vehicles for Ded U/S 80EEB"; }

            //Deduction 80TTA
            else if (mType == "V" & mTypeOfPayment == "D") { functionReturnValue = "Interest on deposits in saving account for Ded U/S 80TTA"; }

            //Deduction 80GGC
            else if (mType == "P" & mTypeOfPayment == "D") { functionReturnValue = "Donations/contribution made to a political party or an electoral trust"; }

            //Deduction 80TTB
            else if (mType == "W" & mTypeOfPayment == "D") { functionReturnValue = "Interest on deposits in saving account for Ded U/S 80TTB"; }

            // A null code compares unequal to every literal, so it also falls through to the empty
            // string.
            return functionReturnValue;
		}
        #endregion

        #region "Fin Year Alias"
        /// <summary>
        /// Turns a start and an end period, each a six-character year-and-month string such as
        /// 202404, into a financial-year alias. The alias is two digits for the year the financial
        /// year starts in, then two for the year it ends in. Months 4 to 12 belong to the financial
        /// year that starts in the same calendar year; months 1 to 3 belong to the one that started
        /// the year before. For example, 202404 and 202503 give "24" then "25", so "2425". A string
        /// of another length, or a month outside 1 to 12, adds nothing to its half; non-digit text
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public string FinYearAlias(string mFromPeriod, string mToPeriod)
		{
			string functionReturnValue = "";
			//Only if, the fromPeriod or the toperiod contains 6 dgts
				if (mFromPeriod.Length == 6)
				{
					//1. Identify 1st dgt of FinYear
					if (Convert.ToInt32(mFromPeriod.Substring(mFromPeriod.Length - 2)) >= 4 && Convert.ToInt32(mFromPeriod.Substring(mFromPeriod.Length - 2)) <= 12)
					{
						// For April to December, the start year is the period's own two-digit year
						// taken as it stands, so 202410 gives "24".
						functionReturnValue = mFromPeriod.Substring(2, 2);
					}
					else if (Convert.ToInt32(mFromPeriod.Substring(mFromPeriod.Length - 2)) >= 1 && Convert.ToInt32(mFromPeriod.Substring(mFromPeriod.Length - 2)) <= 3)
					{
						// For January to March, the start year is the previous calendar year, so
						// 202502 gives 25 − 1 = "24". A one-digit parsed year gets a leading zero,
						// so 200502 gives "04".
						if (Convert.ToInt32(mFromPeriod.Substring(2, 2)).ToString().Length == 1)
						{
							functionReturnValue = "0" + Convert.ToString(Convert.ToInt32(mFromPeriod.Substring(2, 2)) - 1);
						}
						else
						{
							functionReturnValue = Convert.ToString(Convert.ToInt32(mFromPeriod.Substring(2, 2)) - 1);
						}
					}
				}
				// The end half is appended to whatever the start half produced. A start period of
				// the wrong length therefore still leaves a two-character result from a good end
				// period.
				if (mToPeriod.Length == 6)
				{
					//1.Identify 2nd(last) dgt of FinYear
					if (Convert.ToInt32(mToPeriod.Substring(mToPeriod.Length-2)) >= 4 && Convert.ToInt32(mToPeriod.Substring(mToPeriod.Length-2)) <= 12)
					{
						if (Convert.ToInt32(mToPeriod.Substring(2, 2)).ToString().Length == 1)
						{
							// For April to December of the end period, the financial year ends in
							// the next calendar year, so 202406 adds 24 + 1 = "25".
							functionReturnValue = functionReturnValue + "0" + Convert.ToString(Convert.ToInt32(mToPeriod.Substring(2, 2)) + 1);
						}
						else
						{
							functionReturnValue = functionReturnValue + Convert.ToString(Convert.ToInt32(mToPeriod.Substring(2, 2)) + 1);
						}
					}
					else if (Convert.ToInt32(mToPeriod.Substring(mToPeriod.Length-2)) >= 1 && Convert.ToInt32(mToPeriod.Substring(mToPeriod.Length-2)) <= 3)
					{
						// For January to March, the financial year ends in the period's own year,
						// so 202503 adds "25".
						functionReturnValue = functionReturnValue + mToPeriod.Substring(2, 2);
					}
				}
			// If neither period has six characters, the result is an empty string.
			return functionReturnValue;
		}
        #endregion

        #region "PF Calc Report"
        /// <summary>
        /// Builds the provident fund statement for empCode between fromPeriod and toPeriod, both
        /// integers in yyyyMM form. It returns a DataSet holding the single table PFCalcReport, and
        /// intRate receives the PF interest rate from the tax setup. The first row is the opening
        /// balance with interest for the whole span, and a blank row follows. After that comes one
        /// row per movement in date order, each with interest for the months left to the end. Any
        /// exception inside the try block makes the method return null, even though intRate may
        /// already have been set.
        /// </summary>
        public DataSet PFCalculationReport(int empCode, int fromPeriod, int toPeriod,ref float intRate)
		{
			
			
			
			// sb and mCmd1 are instance fields also used by ReturnTaxInterestRate. sb is replaced
			// and mCmd1 is passed to BraneBex.GetCommand before any query text is built.
			sb = new StringBuilder();
			BraneBex.GetCommand(ref mCmd1);

			DataSet ds = new DataSet();
			DataView dw = new DataView();
			double empOpnBalance;
			double empClsBalance;
			int monthCounter = 0;
			int yearCounter = 0;
			int currentMonth = 0;
			string mFromPeriod;
			string mToPeriod;
			DataRow dr = null;
			DataTable dt = null;
			string mPeriod = "";
			// The period integers are split by position: characters 0–3 are the year and 4–5 the
			// month, so fromPeriod 202404 is turned into a date string for 04/01/2024. These lines
			// run before the try block, so a period shorter than six digits throws from Substring
			// straight to the caller instead of yielding null.
			mFromPeriod = GlobalFunctions.FormatDate(Convert.ToDateTime(GlobalFunctions.FormatDate((fromPeriod.ToString().Substring(4, 2) + "/01/" + (fromPeriod.ToString().Substring(0, 4)) + ""),6)),0);
			mToPeriod = GlobalFunctions.FormatDate(GlobalFunctions.GetLastDateOfMonth(Convert.ToInt32(toPeriod.ToString().Substring(4, 2)), Convert.ToInt32(toPeriod.ToString().Substring(0, 4))),0);

            // A settlement date earlier than the period end cuts the statement short. Both the
            // month count and the second-pass date filter then stop at that date.
            if (PfSettleDate != null && ((DateTime)PfSettleDate) < Convert.ToDateTime(mToPeriod))
            {
                mToPeriod = GlobalFunctions.FormatDate(Convert.ToDateTime((DateTime)PfSettleDate), 0);
            }

            // yearCounter is the number of calendar months from start to end, counting both ends.
            // April 2024 to March 2025 is a DateDiff of 11, plus one, so 12. It is the interest
            // horizon for the opening balance and for every movement below; a negative count, from
            // an end before the start, is clamped to 0.
            yearCounter = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Month, Convert.ToDateTime(mFromPeriod), Convert.ToDateTime(mToPeriod), FirstDayOfWeek.Sunday, FirstWeekOfYear.System) + 1);
            if (yearCounter < 0)
                yearCounter = 0;
            try
			{
				//Process : Generating Account
				//If it is Web Payroll Database then run the ReturnGradeSetup_PayNxNo procedure
				if (Convert.ToBoolean(System.Web.HttpContext.Current.Session["IsWebPayrollDB"]))
				{
					// The session flag chooses which grade-setup loader fills objGrade. Either
					// way, the PF column expressions in the query below are read from objGrade.
					objGrade.ReturnGradeSetup_PayNxNO();
				}
				else
				{
					objGrade.ReturnGradeSetup(mGrade);
				}
				//1.Return setup infromation
				//1a.(As toperiod could well be in the future - we need our finYear)
				
				mPeriod = fromPeriod.ToString().Substring(2, 2) + String.Format("{0:00}",Convert.ToDouble(fromPeriod.ToString().Substring(2, 2))+1);
                // mPeriod, built on the line above, takes only fromPeriod's two-digit year and
                // that year plus one, whatever the month, so 202404 gives "2425". The tax setup
                // loaded for that alias supplies PFIntRate.
                objUserSetup.ReturnTaxSetup(mPeriod);

				// intRate is the caller's own variable through ref, so the caller sees this rate
				// from here on, even if a later step fails and the method returns null.
				intRate = Convert.ToSingle(objUserSetup.PFIntRate);
				sb.Remove(0, sb.Length);
				// Each of the six grade properties is pasted into the SELECT as an SQL expression,
				// so all must be non-empty for the query to run. If any is blank, no query runs
				// and dt stays null. Adding null to ds.Tables then throws, so the method returns
				// null through the catch.
				if (objGrade.PF != "" & objGrade.PfCont != "" & objGrade.PenCont != "" & objGrade.TPF != "" & objGrade.PFCont_Trust != "" & objGrade.PenCont_Trust != "")
				{
					// Every dialect computes the same dt for a salary row: the first of the
					// attendance month, plus one month, minus one day. That places each salary
					// credit on the last date of its month.
					switch (BraneBex.GDatabaseType)
					{
						case 1:
							//Access Query String
							sb.Append(" SELECT (dateadd('m',1,'01/' & atten.mnth & '/' & atten.year)-1) as dt, ");
							break;
						case 2:
							//SqlServer Query String
							sb.Append(" SELECT dateadd(month,1,cast(cast(atten.mnth as varchar(2))+ '/'+ '01/'+  cast(atten.year as varchar(4)) as datetime))-1  as dt, ");
							break;
						case 4:
							sb.Append(" SELECT DATE_ADD(DATE_ADD(convert(Concat(convert(atten.year, char) , '/',convert(atten.mnth, char), '/01') , date) , interval 1 MONTH), interval -1 DAY) as dt , ");
							break;
						case 3:
							sb.Append(" SELECT (add_months(datevalue('01/' || atten.mnth || '/' || atten.year),1)-1) as dt, ");
							break;
					}
					// Amt sums objGrade.PF and objGrade.TPF, PFCont sums PfCont and PFCont_Trust,
					// and PenCont sums PenCont and PenCont_Trust. PFCont later feeds the employer
					// columns.
					sb.Append(objGrade.PF);
					sb.Append("+");
					sb.Append(objGrade.TPF);
					sb.Append(" as Amt, ");
					sb.Append(objGrade.PfCont);
					sb.Append("+");
					sb.Append(objGrade.PFCont_Trust);
					sb.Append(" as PFCont, ");
					sb.Append(objGrade.PenCont);
					sb.Append("+");
					sb.Append(objGrade.PenCont_Trust);
					sb.Append(" as PenCont, ");
					// Salary rows are fixed as receipts (EntryType R) of ContType C with an empty
					// PFType. Below, they count on the employee side through Amt and on the
					// employer side through PFCont.
					sb.Append(" '' as PFType,'R' as entrytype, 'Deducted from Salary' as Narration,");
					sb.Append(" 'C' as ContType FROM atten where emp_code=?");
					// PFTrans and PFTransOPN rows select 0 for PFCont and PenCont, so their
					// employer share can only come through Amt when PFType is E. UNION, rather
					// than UNION ALL, also collapses rows that repeat exactly.
					sb.Append(" UNION SELECT PFTrans.Dt, PFTrans.Amt,0,0, PFTrans.PFType,PFTrans.entrytype,");
					sb.Append(" PFTrans.Narration,PFTrans.ContType FROM PFTrans where  emp_code =? and ContType<>'O' ");
                    // PFTransOPN supplies only ContType O rows and PFTrans everything else, so
                    // opening balances and movements never overlap.
                    sb.Append(" UNION SELECT PFTransOPN.Dt, PFTransOPN.Amt,0,0, PFTransOPN.PFType,PFTransOPN.entrytype,");
                    sb.Append(" PFTransOPN.Narration,PFTransOPN.ContType FROM PFTransOPN where  emp_code =? and ContType='O' ");
					mCmd1.CommandText = sb.ToString();
					mCmd1.Parameters.Clear();
					// OleDb binds ? markers by position, not by name. The three parameters must
					// stay in the order of the three emp_code markers; all three carry the same
					// employee code.
					mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
					mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer);
                    mCmd1.Parameters.Add("@emp_code2", OleDbType.Integer);
					mCmd1.Parameters["@emp_code"].Value = empCode;
					mCmd1.Parameters["@emp_code1"].Value = empCode;
                    mCmd1.Parameters["@emp_code2"].Value =  empCode;
					ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
				if (ds != null)
				{
					// Both DataView passes below read the first table of the union result.
					dw.Table = ds.Tables[0];
					// The first pass keeps only ContType O rows dated the day before the period
					// start, such as 03/31/2024 for an April 2024 start. The date is written as
					// MM/dd/yyyy with the invariant culture because DataView filter literals
					// between # marks are read in that form.
					dw.RowFilter="ContType='O' and dt=#"+Convert.ToDateTime(mFromPeriod).AddDays(-1).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture)+"#";
					// This sort is never reset, so the second pass also lists rows in ascending
					// date order.
					dw.Sort = "dt asc";
					dw.AllowEdit = true;
					dw.AllowNew = true;
					dw.RowStateFilter = DataViewRowState.CurrentRows;
					empOpnBalance = 0;
					empClsBalance = 0;
					// Amounts are read through Convert.ToString and Conversion.Val, so a DBNull or
					// non-numeric cell counts as 0 instead of throwing.
					for (monthCounter = 0; monthCounter <= dw.Count - 1; monthCounter++)
					{
                        if (Convert.ToString(dw[monthCounter]["conttype"]) != "I")
                        {
                            // For the employee opening balance, receipts add Amt and payments
                            // subtract it for every row whose PFType is not E. With a 50000
                            // receipt and a 2000 payment, empOpnBalance ends at 48000.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Convert.ToString(dw[monthCounter]["PFType"]) != "E")
                            {
                                empOpnBalance = empOpnBalance + Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"]));
                            }
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "P" && Convert.ToString(dw[monthCounter]["PFType"]) != "E")
                            {
                                empOpnBalance = empOpnBalance - Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"]));
                            }

                            // empClsBalance collects the employer-side opening total and fills
                            // EmployerAmt on the opening row. For these ContType O rows PFCont is
                            // always 0 from the query, so the PFType E blocks below decide it.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"])) > 0)
                            {
                                empClsBalance = empClsBalance + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                            }

                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Convert.ToString(dw[monthCounter]["PFType"]) == "E")
                            {
                                empClsBalance = empClsBalance + Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));

                            }
                            // A PFType E payment subtracts Amt, so a 10000 receipt and a 1500
                            // payment leave 8500.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "P" && Convert.ToString(dw[monthCounter]["PFType"]) == "E")
                            {
                                empClsBalance = empClsBalance - Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                            }
                        }
                    }
                }
                else
                {
                    empOpnBalance = 0;
                    empClsBalance = 0;
                }
                    // process: table Structure
                    dt = new DataTable("PFCalcReport");
                    DataColumn column1;
                    DataColumn column2;
                    DataColumn column3;
                    DataColumn column4;
                    DataColumn column5;
                    DataColumn column6;
                    DataColumn column7;
                    DataColumn column8;
                    column1 = new DataColumn("Particular", System.Type.GetType("System.String"));
                    column2 = new DataColumn("MnthYr", System.Type.GetType("System.String"));
                    column3 = new DataColumn("EmpAmt", System.Type.GetType("System.Double"));
                    column4 = new DataColumn("EmployerAmt", System.Type.GetType("System.Double"));
                    column5 = new DataColumn("EmpIntAmt", System.Type.GetType("System.Double"));
                    column6 = new DataColumn("EmployerIntAmt", System.Type.GetType("System.Double"));
                    column7 = new DataColumn("EmpTotalCont", System.Type.GetType("System.Double"));
                    column8 = new DataColumn("EmployerTotalCont", System.Type.GetType("System.Double"));
                    // column5 is added before column4, so by position the order is Particular,
                    // MnthYr, EmpAmt, EmpIntAmt, EmployerAmt, EmployerIntAmt, EmpTotalCont,
                    // EmployerTotalCont. Anything that reads the columns by index depends on that
                    // order.
                    dt.Columns.Add(column1);
                    dt.Columns.Add(column2);
                    dt.Columns.Add(column3);
                    dt.Columns.Add(column5);
                    dt.Columns.Add(column4);
                    dt.Columns.Add(column6);
                    dt.Columns.Add(column7);
                    dt.Columns.Add(column8);

                    // On the opening row, marked OP, the opening balances earn interest for all
                    // yearCounter months.
                    dr = dt.NewRow();
                    dr["Particular"] = "Opening Bal.";
                    dr["MnthYr"] = "OP";
                    dr["EmpAmt"] = Conversion.Val(empOpnBalance);
                    dr["EmployerAmt"] = Conversion.Val(empClsBalance);
                    // Interest is balance × rate% × months ÷ 12, rounded to a whole amount by
                    // Math.Round's default to-even midpoint rule. For example, 120000 at 8.5 over
                    // 12 months gives 10200.
                    dr["EmpIntAmt"] = System.Math.Round((empOpnBalance*intRate/100)*(yearCounter)/12, 0);
                    dr["EmployerIntAmt"] = System.Math.Round((empClsBalance * intRate / 100) * (yearCounter) / 12, 0);
                    // Totals re-read the cells just written through Convert.ToString and Val. Here
                    // a total is principal plus interest, such as 120000 + 10200 = 130200.
                    dr["EmpTotalCont"] = Conversion.Val(Convert.ToString(dr["EmpAmt"])) + Conversion.Val(Convert.ToString(dr["EmpIntAmt"]));
                    dr["EmployerTotalCont"] = Conversion.Val(Convert.ToString(dr["EmployerAmt"])) + Conversion.Val(Convert.ToString(dr["EmployerIntAmt"]));
                    dt.Rows.Add(dr);

                    // An empty row, with every cell DBNull, separates the opening row from the
                    // movements.
                    dr = dt.NewRow();
					dt.Rows.Add(dr);
					//income Calc
					dw.RowFilter = "";
					dw.AllowEdit = true;
					dw.AllowNew = true;
					// The second pass takes every non-opening row dated from the period start to
					// the possibly settlement-capped end, both inclusive. The dates go in as the
					// strings built at the top, so their format must be one the DataView filter
					// parser accepts.
					dw.RowFilter = "ContType<>'O' and  dt>=#" + mFromPeriod + "# and dt<=#" + mToPeriod + "#";
					dw.RowStateFilter = DataViewRowState.CurrentRows;
					for (monthCounter = 0; monthCounter < dw.Count; monthCounter++)
					{
                        // Rows whose narration begins with "** Int." are left out of the
                        // statement; the match is case-sensitive.
                        if (!dw[monthCounter]["NARRATION"].ToString().StartsWith("** Int.", StringComparison.Ordinal))
                        {
                            dr = dt.NewRow();
                            if (dw[monthCounter]["conttype"].ToString() == "I")
                            {
                                dr["Particular"] = "Int.";
                            }
                            else if (dw[monthCounter]["conttype"].ToString() == "T")
                            {
                                dr["Particular"] = "Trf.";
                            }
                            else
                            {
                                dr["Particular"] = "Cont.";
                            }
                            if (dw[monthCounter]["EntryType"].ToString() == "P")
                            {
                                dr["Particular"] = dr["Particular"] + " Paid.";
                            }
                            else
                            {
                                dr["Particular"] = dr["Particular"] + " Recd.";
                            }
                            // MnthYr is the abbreviated month name from the current culture plus
                            // the four-digit year, such as "Jun - 2024".
                            dr["MnthYr"] = DateAndTime.MonthName(DateAndTime.Month(Convert.ToDateTime(dw[monthCounter]["dt"])), true) + " - " + DateAndTime.Year(Convert.ToDateTime(dw[monthCounter]["dt"]));
                            // currentMonth is the row's 1-based month within the span: with an
                            // April 2024 start, any June 2024 date gives 2 + 1 = 3.
                            currentMonth = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Month, Convert.ToDateTime(mFromPeriod), Convert.ToDateTime(dw[monthCounter]["dt"]), FirstDayOfWeek.Sunday, FirstWeekOfYear.System) + 1);
                            // For employee receipts, C and T rows put Amt in EmpAmt and earn
                            // interest for the yearCounter − currentMonth months after their own.
                            // Other ContTypes, such as credited interest, go straight into
                            // EmpIntAmt. With yearCounter 12, a June receipt of 1800 at 8 earns
                            // 1800 × 8% × 9 ÷ 12 = 108.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Convert.ToString(dw[monthCounter]["PFType"]) != "E")
                            {
                                if (Convert.ToString(dw[monthCounter]["conttype"]) == "C" || Convert.ToString(dw[monthCounter]["conttype"]) == "T")
                                {
                                    dr["EmpAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"]));
                                    dr["EmpIntAmt"] = System.Math.Round((Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) * intRate / 100) * (yearCounter - currentMonth) / 12, 0);

                                }
                                else
                                {
                                    dr["EmpIntAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"]));
                                }
                            }
                            // Employee payments lose interest for one more month, their own month
                            // included. With yearCounter 12, a June payment of 6000 at 8 gives
                            // −(6000 × 8% × 10 ÷ 12) = −400. For C and T rows EmpAmt keeps Amt as
                            // stored; other ContTypes store it negated.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "P" && Convert.ToString(dw[monthCounter]["PFType"]) != "E")
                            {
                                if (Convert.ToString(dw[monthCounter]["conttype"]) == "C" || Convert.ToString(dw[monthCounter]["conttype"]) == "T")
                                {
                                    dr["EmpAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"]));
                                    dr["EmpIntAmt"] = System.Math.Round((Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) * intRate / 100) * (yearCounter - currentMonth + 1) * -1 / 12, 0);
                                }
                                else
                                {
                                    dr["EmpAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) * -1;
                                }
                            }

                            // On the employer side of a salary row, a positive PFCont becomes
                            // EmployerAmt and earns interest for the months after its own, the
                            // same horizon as an employee receipt.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"])) > 0)
                            {
                                dr["EmployerAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                                dr["EmployerIntAmt"] = System.Math.Round(Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"])) * intRate / 100 * (yearCounter - currentMonth) / 12, 0);


                            }

                            // PFTrans rows carry PFCont 0, so PFType E rows reach the employer
                            // columns only through this block and the next. These blocks overwrite
                            // anything the PFCont block set. For ContTypes other than C and T, the
                            // whole receipt is booked as employer interest.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "R" && Convert.ToString(dw[monthCounter]["PFType"]) == "E")
                            {
                                if (Convert.ToString(dw[monthCounter]["conttype"]) == "C" || Convert.ToString(dw[monthCounter]["conttype"]) == "T")
                                {
                                    dr["EmployerAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                                    dr["EmployerIntAmt"] = System.Math.Round((Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]))) * intRate / 100 * (yearCounter - currentMonth) / 12, 0);
                                }
                                else
                                {
                                    dr["EmployerIntAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                                }

                            }
                            // PFType E payments follow the employee rule: C and T rows lose
                            // interest for yearCounter − currentMonth + 1 months, and other
                            // ContTypes go in as a negative interest amount. Math.Round without a
                            // digit count rounds to a whole number, just like the zero-digit
                            // calls.
                            if (Convert.ToString(dw[monthCounter]["EntryType"]) == "P" && Convert.ToString(dw[monthCounter]["PFType"]) == "E")
                            {
                                if (Convert.ToString(dw[monthCounter]["conttype"]) == "C" || Convert.ToString(dw[monthCounter]["conttype"]) == "T")
                                {
                                    dr["EmployerAmt"] = Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]));
                                    dr["EmployerIntAmt"] = System.Math.Round((Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]))) * intRate / 100 * (yearCounter - currentMonth + 1) * -1 / 12);
                                }
                                else
                                {
                                    dr["EmployerIntAmt"] = (Conversion.Val(Convert.ToString(dw[monthCounter]["Amt"])) + Conversion.Val(Convert.ToString(dw[monthCounter]["pfcont"]))) * -1;
                                }
                            }
                            // Row totals add principal and interest for each side. Cells no branch
                            // wrote are DBNull and count as 0, so a "Int. Recd." row totals to its
                            // interest alone.
                            dr["EmpTotalCont"] = Conversion.Val(Convert.ToString(dr["EmpAmt"])) + Conversion.Val(Convert.ToString(dr["EmpIntAmt"]));
                            dr["EmployerTotalCont"] = Conversion.Val(Convert.ToString(dr["EmployerAmt"])) + Conversion.Val(Convert.ToString(dr["EmployerIntAmt"]));
                            dt.Rows.Add(dr);
                        }
                    }
                }

                // The query table is dropped, so the returned DataSet holds only PFCalcReport. A
                // null ds from the query throws here and ends in the catch.
                ds.Tables.Clear();
                ds.Tables.Add(dt);

				return ds;
			}
			catch (Exception e)
			{
				// Every failure inside the try, whether from the database, parsing or a null
				// table, is reported only as a null return; the exception itself is discarded.
				ds = null;
				return null;
			}
		}
        #endregion

        #region "Return Tax Interest Rate"
        /// <summary>
        /// Looks up the interest rate in TaxRates for a loan category code, financial year, period
        /// and amount. It returns RateInt_W when the Woman field is true and RateInt otherwise. It
        /// returns 0 both when no row matches and when anything throws before the rate is read.
        /// </summary>
        private float ReturnTaxInterestRate(int tForPeriod, int tFinYear, double tAmt, int tLoanCategory)
		{
			// Like PFCalculationReport, this replaces the shared sb and passes mCmd1 to
			// BraneBex.GetCommand before building its query.
			sb = new StringBuilder();
			BraneBex.GetCommand(ref mCmd1);

			DbDataReader lRs;
			float functionReturnValue = 0;
			string lLoanCategory = "";
			functionReturnValue = 0;
			try
			{
				// C# evaluates | before &&, so this reads as code ≥ 1 and (code ≤ 6 or code ≥ 13)
				// and (code ≤ 20 or code = 23 or code = 24). That holds for exactly 1 to 6, 13 to
				// 20, 23 and 24: for example, 7 fails the middle test and 21 fails the last.
				if (tLoanCategory >= 1 && tLoanCategory <= 6 | tLoanCategory >= 13 && tLoanCategory <= 20 | tLoanCategory == 23 | tLoanCategory == 24)
					{
					lLoanCategory = "Housing Loan";
					}
				else if (tLoanCategory == 7 | tLoanCategory == 8 | tLoanCategory == 21 | tLoanCategory == 22)
					{
						lLoanCategory = "Vehicle Loan";
					}
				else if (tLoanCategory == 9)
					{
						lLoanCategory = "Vehicle Loan - TwoWheeler";
					}
				else if (tLoanCategory == 10 | tLoanCategory == 11 | tLoanCategory == 25)
					{
						lLoanCategory = "Educational Loan";
					}
				else if (tLoanCategory == 12)
					{
						lLoanCategory = "Other Loan";
					}
				else
					{
						// Code 12 and every code not matched above, including 0 and negatives, get
						// "Other Loan", so the last two branches give the same category.
						lLoanCategory = "Other Loan";
					}

				// A row matches when its ForYear and LoanCategory equal the inputs and both the
				// period and the amount fall inside its inclusive FromPeriod–ToPeriod and
				// FromAmt–ToAmt ranges. If ranges overlap, only the first row the reader returns
				// is used.
				sb.Append(" Select RateInt, RateInt_W from TaxRates where ForYear=? ");
				sb.Append(" and LoanCategory=? and FromPeriod <=? and ToPeriod >=? ");
				sb.Append(" and FromAmt <=? and ToAmt >=? ");
				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Clear();
				// The six parameters bind to the six ? markers by position, so their Add order
				// must follow the SQL. tForPeriod and tAmt are each bound twice, once for each
				// bound of their range.
				mCmd1.Parameters.Add("@ForYear", OleDbType.Integer);
				mCmd1.Parameters.Add("@LoanCategory", OleDbType.VarChar);
				mCmd1.Parameters.Add("@FromPeriod", OleDbType.Integer);
				mCmd1.Parameters.Add("@ToPeriod", OleDbType.Integer);
				mCmd1.Parameters.Add("@FromAmt", OleDbType.Double);
				mCmd1.Parameters.Add("@ToAmt", OleDbType.Double);

				mCmd1.Parameters["@ForYear"].Value = tFinYear;
				mCmd1.Parameters["@LoanCategory"].Value = lLoanCategory;
				mCmd1.Parameters["@FromPeriod"].Value = tForPeriod;
				mCmd1.Parameters["@ToPeriod"].Value = tForPeriod;
				mCmd1.Parameters["@FromAmt"].Value = tAmt;
				mCmd1.Parameters["@ToAmt"].Value = tAmt;

				lRs = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
				if (lRs.HasRows == true)
				{
					lRs.Read();
					// Woman selects which of the matched row's two rate columns is returned.
					if (Woman == true)
					{
						functionReturnValue = Convert.ToSingle(lRs["RateInt_W"]);
					}
					else
					{
						functionReturnValue = Convert.ToSingle(lRs["RateInt"]);
					}
				}
				// On the normal path the reader is closed here before the rate is returned.
				lRs.Close();
				return functionReturnValue;
			}
			catch (Exception e)
			{
				// Any exception returns the value held so far, which is 0 unless the rate had
				// already been read.
				return functionReturnValue;
			}
			finally
			{
			}
		}
        #endregion
    }
}
