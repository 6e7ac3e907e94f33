/*
 * Works out one employee's tax-projection figures: two salary totals used for accommodation, a
 * table of perquisite and deduction amounts, and a projected loan-interest figure. The salary
 * methods read the attendance views dvAtten, dvActualAtten and dvMonthlyAtten, the previous-salary
 * fields and dvPerks. In dvPerks they look up RentAmt by mType, the key that PerkEntries sorts its
 * result on. PerkEntries and LoanIntrestProjection share the class-level StringBuilder sb and
 * command cmd1, rebuilding the SQL text and positional parameters each time before handing them to
 * objDB.ExecDataSet. Every method catches all exceptions and returns 0 or null, so a failure looks
 * like an empty result unless the caller checks GlobalFunctions.GErrorMsg.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Microsoft.VisualBasic;

using TorriTix;

using HRUserSetup;
using PelriZa;
using WebConnection;

namespace BridaFen
{
	public partial class TaxProjection : EmpInfo
	{
		/// <summary>
		/// Adds projected salary (ProjAmt) and actual salary already paid (ActualAmt), and leaves
		/// DA out unless includeDA is true. Exempt amounts are subtracted for every component
		/// except HRA; TotalFinalHRA is subtracted once near the end instead. Example with both
		/// flags false: Basic 100000, HRA 40000 with ProjExemptAmt 10000, actual Basic 20000,
		/// previous basic 50000, TotalFinalHRA 12000 and TM 3000 give
		/// 100000+40000+20000+50000-12000+3000 = 201000.
		/// </summary>
		private double CalulateAccommodationSalary(bool includeDA,bool ExcludePrevSalary)
		{
			int j=0;

			double mTotSal = 0;
			
			try
			{
				// For projected rows, a DA row counts only when includeDA is true, and each
				// counted row other than HRA has its projected exemption taken off straight away.
				for(j=0;j < dvAtten.Count;j++)
				{
					if ((dvAtten[j]["col_code"].ToString()!= objGrade.DA) || includeDA)
					{
						// Conversion.Val reads the leading number of the text and gives 0 for
						// blank, DBNull or non-numeric cells, so such rows add nothing instead of
						// throwing.
						mTotSal = mTotSal + Conversion.Val(dvAtten[j]["ProjAmt"].ToString());

						if (dvAtten[j]["col_code"].ToString() != objGrade.Hra)
						{
							mTotSal = mTotSal - Conversion.Val(dvAtten[j]["ProjExemptAmt"].ToString());
						}
					}
				}
				
				// Actual paid amounts are added gross; this loop takes no exemption off them.
				for(j=0;j < dvActualAtten.Count;j++)
				{
					if ((dvActualAtten[j]["col_code"].ToString()!= objGrade.DA) || includeDA)
					{
						mTotSal = mTotSal + Conversion.Val(dvActualAtten[j]["ActualAmt"].ToString());
					}	
				}

                // Monthly rows only reduce the total. Their exempt amount is subtracted under the
                // same DA and HRA rules, and no monthly amount is added here.
                for (j = 0; j < dvMonthlyAtten.Count; j++)
                {
                    if ((dvMonthlyAtten[j]["col_code"].ToString() != objGrade.DA) || includeDA)
                    {
                        
                        if (dvMonthlyAtten[j]["col_code"].ToString() != objGrade.Hra)
                        {
                            mTotSal = mTotSal - Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"].ToString());
                        }
                    }
                }

				// PrevDA and mPrevDA are separate fields. With includeDA and ExcludePrevSalary
				// both true, PrevDA is added and mPrevDA taken off, so only their difference
				// remains.
				if (includeDA) mTotSal = mTotSal + PrevDA;
				
				// When ExcludePrevSalary is false, the previous allowance, basic and HRA are
				// added, but mPrevDA is not. With ExcludePrevSalary true and includeDA false,
				// neither branch runs.
				if (ExcludePrevSalary && includeDA) mTotSal = mTotSal - (mPrevDA);
				else if (ExcludePrevSalary == false) mTotSal = mTotSal + mPrevAllowance+mPrevBasic+mPrevHRA;
				
				mTotSal = mTotSal - Convert.ToDouble(TotalFinalHRA);
                // TM and TL amounts are added and UF is subtracted. DataView.Find returns -1 when
                // a code is absent, so the indexer throws and the catch returns 0 for the whole
                // total. dvPerks therefore has to be sorted on mType and hold all three codes.
                mTotSal = mTotSal + Conversion.Val(dvPerks[dvPerks.Find("TM")]["RentAmt"])
                    + Conversion.Val(dvPerks[dvPerks.Find("TL")]["RentAmt"])
                    - Conversion.Val(dvPerks[dvPerks.Find("UF")]["RentAmt"]);

				// Clamped so that large exemptions never give a negative salary.
				if (mTotSal < 0) mTotSal = 0;
				
				return mTotSal;
			}
			catch(Exception exc)
			{
				// The exception is not recorded anywhere, so the caller sees 0 as if there were no
				// salary.
				return 0;
			}
		}

		//1112
		//calculate salary where accomodation provided by landlord
		//--------------------------------------------------------
        private double CalulateAccommodationSalaryForLeaseByEmployee(bool includeDA,bool ExcludePrevSalary)
		{
			// Unlike CalulateAccommodationSalary, every row counts regardless of DA or HRA. All
			// projected and actual amounts are added, only the monthly exemptions are subtracted
			// (projected exemptions are not), and all four previous-salary parts including mPrevDA
			// are always added. Of the perks only UF is used; TM, TL and TotalFinalHRA play no
			// part.
			int j=0;

			double mTotSal = 0;
			
			try
			{
				for(j=0;j < dvAtten.Count;j++)
				{
					mTotSal = mTotSal + Conversion.Val(dvAtten[j]["ProjAmt"].ToString());
				}
				
				for(j=0;j < dvActualAtten.Count;j++)
				{
					mTotSal = mTotSal + Conversion.Val(dvActualAtten[j]["ActualAmt"].ToString());
				}

                for (j = 0; j < dvMonthlyAtten.Count; j++)
                {
                    mTotSal = mTotSal - Conversion.Val(dvMonthlyAtten[j]["MonthlyExemptAmt"].ToString());
                }

				mTotSal =  mTotSal + (mPrevAllowance+mPrevBasic+mPrevHRA+mPrevDA);	


				// If UF is missing, Find returns -1, the indexer throws and the method returns 0.
				mTotSal = mTotSal - Conversion.Val(dvPerks[dvPerks.Find("UF")]["RentAmt"]);
				
				if (mTotSal < 0) mTotSal = 0;
				
				return mTotSal;
			}
			catch(Exception exc)
			{
				return 0;
			}
		}



        /// <summary>
        /// Returns one row per known perquisite or deduction code, keyed by mType and
        /// IsHouseLetOut. RentAmt comes from expenses for mEmpCode with dt between FinStartDate and
        /// FinEndDate inclusive, and stays 0 for codes with no entries. IntMadeOrDec picks the
        /// summed column: "W" sums WebDecAmt over all rows; "D" sums decamt and any other value
        /// sums amt, and both of these skip rows flagged IsProjOnly. Returns null on any error.
        /// </summary>
        private DataView PerkEntries(int mEmpCode, DateTime FinStartDate, DateTime FinEndDate, string IntMadeOrDec)
		{
			DataTable dtPerks=new DataTable("Expense");
			DataColumn[] Key=new DataColumn[2];
			DataSet ds=new DataSet();

			sb=new System.Text.StringBuilder();

			DataView dv=new DataView();
			BraneBex.GetCommand(ref cmd1);

			try
			{
				// The three SQL variants differ only in how type_of_payment and type are joined
				// into mType: + for Access and SQL Server, || for Oracle and concat() for MySQL.
				switch(BraneBex.GDatabaseType)
				{
					case (int)BraneBex.GetDatabaseType.MsAccess:
					case (int)BraneBex.GetDatabaseType.SqlServer:
					
						 if (IntMadeOrDec=="W")
						{
                            sb.Append("select type_of_payment+type as mType,sum(WebDecAmt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                        }
                        else if (IntMadeOrDec == "D")
                        {
                            sb.Append("select type_of_payment+type as mType,sum(decamt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                        }
						else
						{
                            sb.Append("select type_of_payment+type as mType,sum(amt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
						}
                        // The ? placeholders are positional, so the parameters below must be added
                        // in this same order: employee code, start date, end date.
                        sb.Append(" and emp_code=? and dt>=? and dt<=? group by type_of_payment+type,IsHouseLetOut order by type_of_payment+type ");

						break;
						
					case (int)BraneBex.GetDatabaseType.Oracle:

						if (IntMadeOrDec=="W")
						{
                            sb.Append("select type_of_payment||type as mType,sum(webdecamt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                        }
                        else if (IntMadeOrDec == "D")
                        {
                            sb.Append("select type_of_payment||type as mType,sum(decamt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                        }
						else
						{
                            sb.Append("select type_of_payment||type as mType,sum(amt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
						}
                        sb.Append(" and emp_code=? and dt>=? and dt<=? group by type_of_payment||type,IsHouseLetOut order by type_of_payment||type ");

						break;

					case (int)BraneBex.GetDatabaseType.MySQL:

						if (IntMadeOrDec=="W")
						{
                            sb.Append("select concat(type_of_payment,type) as mType,sum(webdecamt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                        }
                        else if (IntMadeOrDec == "D")
                        {
                            sb.Append("select concat(type_of_payment,type) as mType,sum(decamt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                        }
						else
						{
                            sb.Append("select concat(type_of_payment,type) as mType,sum(amt) as RentAmt,IsHouseLetOut from expenses where 1=1 ");
                            sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
						}
                        sb.Append(" and emp_code=? and dt>=? and dt<=? group by concat(type_of_payment,type),IsHouseLetOut order by concat(type_of_payment,type) ");

						break;
				}
				
				cmd1.CommandText=sb.ToString();
				cmd1.Parameters.Clear();
				
				cmd1.Parameters.Add("@EmpCode",OleDbType.Integer);
				cmd1.Parameters.Add("@FromDate",OleDbType.Date);
				cmd1.Parameters.Add("@ToDate",OleDbType.Date);

				cmd1.Parameters["@EmpCode"].Value=mEmpCode;
				cmd1.Parameters["@FromDate"].Value=FinStartDate;
				cmd1.Parameters["@ToDate"].Value=FinEndDate;

				// Query rows are grouped by mType and IsHouseLetOut, so one code can come back as
				// several rows with different IsHouseLetOut values.
				ds=objDB.ExecDataSet(cmd1.CommandText,cmd1.Parameters);

				dtPerks.Columns.Add("mType",System.Type.GetType("System.String"));
				dtPerks.Columns.Add("RentAmt",System.Type.GetType("System.Double"));
				dtPerks.Columns.Add("InvType",System.Type.GetType("System.String"));
                //1920
                dtPerks.Columns.Add("IsHouseLetOut", System.Type.GetType("System.String"));
				
				// The composite key lets LH and DD each hold separate N and Y rows. Adding any
				// other duplicate pair throws ConstraintException, which the catch turns into a
				// null result.
				Key[0]=dtPerks.Columns["mType"];
                Key[1]=dtPerks.Columns["IsHouseLetOut"];
			
				dtPerks.PrimaryKey=Key;
				
				// Every template row starts at 0 with IsHouseLetOut "N", so each code exists in
				// the result even when the employee has no expense rows for it.
				dtPerks.Rows.Add(new object[]{"AP",0,"Accomodation Provided","N"});
				dtPerks.Rows.Add(new object[]{"D1",0,"Driver Provided for First Vehicle","N"});
				
				dtPerks.Rows.Add(new object[]{"DC",0,"Deduction U/S 80CCC","N"});
			
				// The "Y" variant of DD is added only when FinYear, read as an integer, is at
				// least 1112; LH always gets both an N and a Y row.
				dtPerks.Rows.Add(new object[]{"DD",0,"Deduction U/S 80D","N"});
				//1213
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1112"))
                    dtPerks.Rows.Add(new object[] { "DD", 0, "Deduction U/S 80D", "Y" });

                dtPerks.Rows.Add(new object[] { "DE", 0, "Deduction U/S 80E", "N" });

                dtPerks.Rows.Add(new object[] { "DG", 0, "Deduction U/S 80G", "N" });
				
				dtPerks.Rows.Add(new object[]{"DH",0,"Deduction U/S 80DD","N"});
				
				dtPerks.Rows.Add(new object[]{"DM",0,"Deduction U/S 80DDB","N"});
				
				dtPerks.Rows.Add(new object[]{"DR",0,"Deduction U/S 80GG","N"});
				
				dtPerks.Rows.Add(new object[]{"DU",0,"Deduction U/s 80U","N"});
				
				dtPerks.Rows.Add(new object[]{"E2",0,"Expenses incurred by employer on Second Vehicle","N"});
				
				dtPerks.Rows.Add(new object[]{"E3",0,"Expenses incurred by employer on Third Vehicle","N"});
				
				dtPerks.Rows.Add(new object[]{"EB",0,"Expenses incurred on employee owned big car","N"});
				
				dtPerks.Rows.Add(new object[]{"EC",0,"Taxable Ceremonial exp. incurred by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"EF",0,"Taxable Credit card expenses","N"});
				
				dtPerks.Rows.Add(new object[]{"EG",0,"Gifts,vouchers etc.","N"});

                dtPerks.Rows.Add(new object[] { "EM", 0, "Taxable Free Meal", "N" });
				
				dtPerks.Rows.Add(new object[]{"ES",0,"Expenses incurred on employee owned small car","N"});
				
				dtPerks.Rows.Add(new object[]{"GE",0,"Gas/Electricity expenses incurred by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"HA",0,"Hotel accommodation charges paid by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"HP",0,"Housing Loan Repayment","N"});
				
				dtPerks.Rows.Add(new object[]{"IM",0,"Investment","N"});
			
				dtPerks.Rows.Add(new object[]{"IB",0,"Deduction U/S 80CCF :","N"});
			
				dtPerks.Rows.Add(new object[]{"LH",0,"Loss from House Property","N"});
                dtPerks.Rows.Add(new object[] { "LH", 0, "Loss from House Property", "Y" });

				dtPerks.Rows.Add(new object[]{"LI",0,"Concessional Loan Interest","N"});
				
				dtPerks.Rows.Add(new object[]{"MP",0,"Car expenses paid by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"MR",0,"Car expenses paid by employee","N"});
				
				dtPerks.Rows.Add(new object[]{"EO",0,"Expenses incurred on other vehicle","N"});
				
				dtPerks.Rows.Add(new object[]{"PP",0,"PT Paid by Employee","N"});
				
				dtPerks.Rows.Add(new object[]{"RP",0,"Rent Paid by Employer","N"});

                dtPerks.Rows.Add(new object[] { "RR", 0, "Rent paid by employer", "N" });
				
				dtPerks.Rows.Add(new object[]{"RS",0,"Relief Under Section 89","N"});

				dtPerks.Rows.Add(new object[]{"SE",0,"Sweeper/Gardener expenses incurred by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"TC",0,"Taxable club expenses","N"});
				
				dtPerks.Rows.Add(new object[]{"TE",0,"Free or concessional travel","N"});
				
				dtPerks.Rows.Add(new object[]{"TH",0,"Tour/Travel for holiday exp. incurred by employer","N"});
				
				dtPerks.Rows.Add(new object[]{"TL",0,"Taxable LTA","N"});
				
				dtPerks.Rows.Add(new object[]{"TM",0,"Taxable Medical","N"});
				
				dtPerks.Rows.Add(new object[]{"UA",0,"Use of movable assets by employees","N"});
				
				dtPerks.Rows.Add(new object[]{"UB",0,"Transfer of assets to employees","N"});
				
				dtPerks.Rows.Add(new object[]{"UC",0,"Stock options (non-qualified options)","N"});
				
				dtPerks.Rows.Add(new object[]{"UD",0,"Other benefits or amenities","N"});
				
				dtPerks.Rows.Add(new object[]{"UE",0,"Profits in lieu of salary as per 17(3)","N"});
				
				dtPerks.Rows.Add(new object[]{"UF",0,"Exemption","N"});
				
				dtPerks.Rows.Add(new object[]{"UG",0,"Other Income reported by employee","N"});
				
				dtPerks.Rows.Add(new object[]{"UH",0,"TDS on Other Income reported by employee","N"});

                dtPerks.Rows.Add(new object[] { "UI", 0, "Other Income Elegible for Ded u/s 80L", "N" });
				
				dtPerks.Rows.Add(new object[]{"UR",0,"TDS REFUND","N"});
				
				dtPerks.Rows.Add(new object[]{"UT",0,"TDS Paid by Employer","N"});
				
				dtPerks.Rows.Add(new object[]{"V1",0,".Vehicle Provided (First)","N"});
				
				dtPerks.Rows.Add(new object[]{"V2",0,".Vehicle Provided (Second)","N"});
				
				dtPerks.Rows.Add(new object[]{"V3",0,".Vehicle Provided (Third)","N"});

				//1314
                dtPerks.Rows.Add(new object[] { "DQ", 0, "Rajiv Gandhi Equity Saving Scheme 80CCG", "N" });

                dtPerks.Rows.Add(new object[] { "DS", 0, "Deduction U/S 80CCD(2)", "N" });
                //1516
                dtPerks.Rows.Add(new object[] { "DL", 0, "Deduction U/S 80EE", "N" });
                //1819
                dtPerks.Rows.Add(new object[] { "DT", 0, "Deduction U/S 80CCD(1B)", "N" });

                //1920
                if (Convert.ToInt32(FinYear) >= Convert.ToInt32("1920"))
                {
                    // FinYear is compared as a number, so for example "2021" adds these three rows
                    // and "1819" does not.
                    dtPerks.Rows.Add(new object[] { "DA", 0, "Tax Incentives for Affordable Housing for Ded U/S 80EEA", "N" });
                    dtPerks.Rows.Add(new object[] { "DB", 0, "Tax Incentives for Electric Vehicles for Ded U/S 80EEB", "N" });
                    //2006
                    dtPerks.Rows.Add(new object[] { "DP", 0, "Donations/contribution made to a political party or an electoral trust", "N" });
                }
                //1920
                if (Convert.ToInt32(FinYear) > Convert.ToInt32("1819"))
                {
                    dtPerks.Rows.Add(new object[] { "DV", 0, "Interest on deposits in saving account for Ded U/S 80TTA ", "N" });
                    dtPerks.Rows.Add(new object[] { "DW", 0, "Interest on deposits in saving account for Ded U/S 80TTB ", "N" });
                }


                // The view works on a copy of the template. Sorting by mType alone lets callers
                // use DataView.Find with a single code, but for LH and DD that lookup can land on
                // either the N or the Y row.
                dv.Table=dtPerks.Copy();
			
				dv.Sort="mType asc";
				
				// Merges the query totals into the template. Only RentAmt and IsHouseLetOut are
				// written and neither is the sort column, so row positions stay fixed while i
				// advances. Query codes that are not in the template are dropped.
				for (int i=0;i<dv.Count;i++)
				{
					for (int j=0;j<ds.Tables[0].Rows.Count;j++)
					{
						if (ds.Tables[0].Rows[j]["mType"].ToString()==dv[i]["mType"].ToString())
						{
                            // LH and DD are also matched on IsHouseLetOut, compared as strings. A
                            // null IsHouseLetOut becomes an empty string and so matches neither
                            // the N row nor the Y row.
                            if (Convert.ToString(ds.Tables[0].Rows[j]["mType"]) == "LH" || Convert.ToString(ds.Tables[0].Rows[j]["mType"]) == "DD")
                            {
                                if (Convert.ToString(ds.Tables[0].Rows[j]["IsHouseLetOut"]) == Convert.ToString(dv[i]["IsHouseLetOut"]))
                                {
                                    dv[i]["RentAmt"] = ds.Tables[0].Rows[j]["RentAmt"];
                                    dv[i]["IsHouseLetOut"] = Convert.ToString(ds.Tables[0].Rows[j]["IsHouseLetOut"]);
                                    break;
                                }
                            }
                            else
                            {
                                // Other codes take the first query row with the same mType and
                                // then stop, so only that row's amount is used. The template's
                                // IsHouseLetOut is replaced by that row's value.
                                dv[i]["RentAmt"] = ds.Tables[0].Rows[j]["RentAmt"];
                                dv[i]["IsHouseLetOut"] = Convert.ToString(ds.Tables[0].Rows[j]["IsHouseLetOut"]);
                                break;
                            }
						}
					}
				}

				return dv;
			}
			catch(Exception exc)
			{
                // The exception and its message are kept in GlobalFunctions for the caller, who
                // must check for null before using the view.
                TorriTix.GlobalFunctions.gException = exc;
                TorriTix.GlobalFunctions.GErrorMsg = exc.Message;
				dv=null;
				return null;
			}
			finally
			{
			}
		}


		/// <summary>
		/// Calculate Projection
		/// </summary>
		private double LoanIntrestProjection(int LoanNo,
			int LoanMnthYear,int LastMnthYear,double IntRate,
			bool IsHousingLoan)
		{
			// Projects interest on loan LoanNo from month LoanMnthYear (yyyyMM) to the end of
			// month LastMnthYear. Returns the interest accrued at IntRate minus the interest paid
			// or expected at the loan's own rate, floored at 0 and rounded. mTInterest follows the
			// balance through real transactions and then through projected installments.
			// mInterestPaid gathers interest recorded on transactions, then projects the loan's
			// own interest from the last payment date. A loan whose opening C plus G total is
			// 20000 or less yields 0.
			DataSet ds=new DataSet();
			DataView dv=new DataView();
			DataView dvLoan=new DataView();

			DateTime mDate;
			DateTime mDtwDecEnd;
			
			int i=0;	
			int j=0;

			double tempBal=0;
			
			int mCnt=0;

			double mInterestPaid=0;
			DateTime tempIntPaid;

			double mBal=0;
			double mTBal=0;
			
			double mTInterest=0;
			double mStrIntrest=0;
			int tempDate=0;
			bool IsInterestExists = false;

			try
			{
				// Reuses the shared sb and cmd1 and resets only the text and parameters; a null
				// cmd1 would throw into the catch and return 0.
				sb =new System.Text.StringBuilder();
				sb.Append(" Select emp_code,loan_no,int_amount,CommIntDate,date_taken,");
                sb.Append(" Ins_Loan,Emi_Loan,CommIntRate,LoanTaxCategory, int_amt from EmpLoan Where loan_no=?");
				

				cmd1.CommandText=sb.ToString();
				cmd1.Parameters.Clear();
				
				cmd1.Parameters.Add("@EmpLoanNo",OleDbType.Integer);
				cmd1.Parameters["@EmpLoanNo"].Value=LoanNo;
				
				ds=objDB.ExecDataSet(cmd1.CommandText,cmd1.Parameters);

				dv.Table=ds.Tables[0].Copy();

				// With no EmpLoan row nothing accrues and IsInterestExists stays false, so the
				// result is 0.
				if (dv.Count >0)
				{
					// LoanMnthYear is split as yyyyMM: 202104 builds "04/01/2021", month first,
					// which is parsed as the month's first day. A loan taken after that date
					// starts accruing from date_taken instead.
					mDate=Convert.ToDateTime(GlobalFunctions.FormatDate(LoanMnthYear.ToString().Substring(4,2)+"/01/"+LoanMnthYear.ToString().Substring(0,4),6));

					if (Convert.ToDateTime(dv[0]["date_taken"]) >mDate)
					{
						mDate=Convert.ToDateTime(dv[0]["date_taken"]);
					}

					// The period ends on the first of LastMnthYear's month plus one month minus
					// one day; 202203 gives 31 March 2022.
					mDtwDecEnd=Convert.ToDateTime(GlobalFunctions.FormatDate(LastMnthYear.ToString().Substring(4,2)+"/01/"+LastMnthYear.ToString().Substring(0,4),6));

					mDtwDecEnd=mDtwDecEnd.AddMonths(1);
					mDtwDecEnd=mDtwDecEnd.AddDays(-1);

					sb.Remove(0,sb.Length);
					// The opening position is taken up to and including mDate. Using dt<=? here
					// and dt>? in the next query keeps a transaction on mDate from being counted
					// twice.
					sb.Append(" SELECT sum(amt) as BalAmt,EntryType from loantrans");
					sb.Append(" Where loan_no=? and  dt<=? group by EntryType");
					
					
					cmd1.CommandText=sb.ToString();
					cmd1.Parameters.Clear();
				
					cmd1.Parameters.Add("@EmpLoanNo",OleDbType.Integer);
					cmd1.Parameters.Add("@DtFrom",OleDbType.Date);

					cmd1.Parameters["@EmpLoanNo"].Value=LoanNo;
					cmd1.Parameters["@DtFrom"].Value=mDate;

					ds=objDB.ExecDataSet(cmd1.CommandText,cmd1.Parameters);

					dvLoan.Table=ds.Tables[0].Copy();
                   
					// C and G amounts build tempBal, and S and R amounts are taken off it. For
					// example, C 500000 and S 120000 give an opening mBal of 380000.
					for (i=0;i<dvLoan.Count;i++)
					{						
						if (dvLoan[i]["EntryType"].ToString() =="C" || dvLoan[i]["EntryType"].ToString() =="G")
						{
							tempBal=tempBal+Conversion.Val(dvLoan[i]["BalAmt"]);
						}
						if (dvLoan[i]["EntryType"].ToString() =="S" || dvLoan[i]["EntryType"].ToString() =="R")
						{
							mBal=mBal+Conversion.Val(dvLoan[i]["BalAmt"]);
						}
					}

                    // Interest is reported only when the C plus G total is above 20000; exactly
                    // 20000 ends as 0. The flag is fixed here, before later G entries add to
                    // tempBal.
                    if (tempBal > 20000)
                        IsInterestExists = true;
					mBal= tempBal-mBal;


					sb.Remove(0,sb.Length);
					sb.Append(" SELECT * from loantrans");
					sb.Append(" Where loan_no=? and dt>? and dt<=?  order by dt");
					
					
					cmd1.CommandText=sb.ToString();
					cmd1.Parameters.Clear();
				
					cmd1.Parameters.Add("@EmpLoanNo",OleDbType.Integer);
					cmd1.Parameters.Add("@DtFrom",OleDbType.Date);
					cmd1.Parameters.Add("@tillDate",OleDbType.Date);

					cmd1.Parameters["@EmpLoanNo"].Value=LoanNo;
					cmd1.Parameters["@DtFrom"].Value=mDate;
				
					cmd1.Parameters["@tillDate"].Value=mDtwDecEnd;

					ds.Tables.Clear();
					ds=objDB.ExecDataSet(cmd1.CommandText,cmd1.Parameters);

					dvLoan.Table=ds.Tables[0].Copy();
					
					mCnt=0;
					mInterestPaid=0;
					
					// mTBal tracks the balance for the loan's own interest, and tempIntPaid the
					// date from which that interest is still unpaid.
					mTBal=mBal;

					tempIntPaid=mDate;

					for (j=0;j<dvLoan.Count;j++)
					{
						// tempDate is the number of month boundaries between date_taken and the
						// entry date. It goes with the year and current balance to
						// ReturnTaxInterestRate, whose result replaces IntRate for years from 2011
						// when ITLoanRates is "0". The replaced rate then holds for the rest of
						// the call.
						tempDate = Convert.ToInt32(DateAndTime.DateDiff("M", Convert.ToDateTime(dv[0]["date_taken"]), Convert.ToDateTime(dvLoan[j]["dt"]), Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System));

						if (Convert.ToInt32(LoanMnthYear.ToString().Substring(0,4)) >= 2011 && objUserSetup.ITLoanRates == "0")
						{
							IntRate = ReturnTaxInterestRate(tempDate, Convert.ToInt32(LoanMnthYear.ToString().Substring(0, 4)), mBal, Convert.ToInt32(dv[0]["LoanTaxCategory"]));
						}

						if (dvLoan[j]["EntryType"].ToString() =="G")
						{
							// Days from mDate to the entry date are counted inclusively. From 1
							// April to 30 April that is 30 days, and 380000 at 9% accrues
							// 380000*9/100/365*30 = 2810.96 before the disbursed amount is added.
							// mDate then moves to the next day so the entry date is not charged
							// twice.
							mCnt=(int)DateAndTime.DateDiff("d", mDate, Convert.ToDateTime(GlobalFunctions.FormatDate(dvLoan[j]["dt"].ToString(), 6)), Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System) + 1;
							
							mTInterest=mTInterest + (mBal*IntRate/100/365* mCnt);
							
							mBal=mBal + Conversion.Val(dvLoan[j]["Amt"]);
							mTBal = mBal;
                            mDate = Convert.ToDateTime(GlobalFunctions.FormatDate(Convert.ToDateTime(dvLoan[j]["dt"]).AddDays(1), 6));

							tempBal=tempBal + Conversion.Val(dvLoan[j]["Amt"]);
						}
						else if ((dvLoan[j]["EntryType"].ToString() =="R") || (dvLoan[j]["EntryType"].ToString() =="S"))
						{
							
							// Repayments accrue in the same way and then lower the balance. SalInt
							// on the row counts as interest already paid, and tempIntPaid moves to
							// the repayment date.
							mCnt=(int)DateAndTime.DateDiff("d", mDate, Convert.ToDateTime(GlobalFunctions.FormatDate(dvLoan[j]["dt"].ToString(), 6)), Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System) + 1;
							
							mTInterest=mTInterest + (mBal*IntRate/100/365* mCnt);

							mBal=mBal - Conversion.Val(dvLoan[j]["Amt"]);
							mInterestPaid=mInterestPaid + Conversion.Val(dvLoan[j]["SalInt"]);
							mTBal = mBal;
                            mDate = Convert.ToDateTime(GlobalFunctions.FormatDate(Convert.ToDateTime(dvLoan[j]["dt"]).AddDays(1), 6));
                            tempIntPaid = Convert.ToDateTime(GlobalFunctions.FormatDate(Convert.ToDateTime(dvLoan[j]["dt"]), 6));
						}
                        else if (dvLoan[j]["EntryType"].ToString() == "C" || dvLoan[j]["EntryType"].ToString() == "P")
                        {
                            if (dvLoan[j]["EntryType"].ToString() != "N")
                            {
                                // C and P entries add their amount to interest paid without
                                // changing mBal or the accrual date mDate.
                                mInterestPaid = mInterestPaid + Conversion.Val(dvLoan[j]["Amt"]);
                                mTBal = mBal;
                                tempIntPaid = Convert.ToDateTime(GlobalFunctions.FormatDate(Convert.ToDateTime(dvLoan[j]["dt"]), 6));
                            }
                        }
					}

                    // After the last transaction, the remaining days are projected month by month.
                    // j is the number of whole 30-day blocks, but each step advances by the day
                    // number GetLastDateOfMonth gives for mDate's month. Example: 1 May 2021 to 31
                    // March 2022 is 335 days, so j = 11; the eleven month lengths also total 335,
                    // which leaves mCnt at 0 and adds no partial month.
                    mCnt = (int)DateAndTime.DateDiff("d", mDate, mDtwDecEnd, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System) + 1;
					if (mCnt >0)
					{
						j=mCnt/30;

						for (i=0;i<j;i++)
						{
							// Once the balance reaches 0 or less, a step neither accrues nor
							// reduces mCnt.
							if (mBal >0)
							{
                                DateTime mTemp = TorriTix.GlobalFunctions.GetLastDateOfMonth(mDate.Month, mDate.Year);
								int iso = mTemp.Day;

                                tempDate = Convert.ToInt32(DateAndTime.DateDiff("M", Convert.ToDateTime(dv[0]["date_taken"]), mDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System));
								if (Convert.ToInt32(LoanMnthYear.ToString().Substring(0,4)) >= 2011 && objUserSetup.ITLoanRates == "0")
								{
									IntRate = ReturnTaxInterestRate(tempDate,Convert.ToInt32(LoanMnthYear.ToString().Substring(0,4)),mBal,Convert.ToInt32(dv[0]["LoanTaxCategory"]));
								}

								mTInterest=mTInterest + (mBal*IntRate/100/365*iso);
								// Each projected month deducts the installment Ins_Loan. For EMI
								// loans, a month's interest at int_amount is then added back onto
								// the balance. A DBNull Emi_Loan reads as an empty string rather
								// than "N", so it takes the EMI path.
								mBal=mBal - Conversion.Val(dv[0]["Ins_Loan"]);
								//'1213
                                if ((dv[0]["Emi_Loan"].ToString() != "N") && (dv[0]["Emi_Loan"] != null)) mBal = mBal + mBal * Conversion.Val(dv[0]["int_amount"]) / 100 / 365 * iso;
								
								mDate=mDate.AddDays(iso);

								mCnt=mCnt - iso;
							}
						}

                        // Leftover days that do not fill a 30-day block are charged as one more
                        // full month of mDate's length, with no installment deducted.
                        if (Convert.ToDouble(mCnt) / 30 > Convert.ToInt32(mCnt / 30))
						{
							if (mBal >0)
							{
                                DateTime mTemp = TorriTix.GlobalFunctions.GetLastDateOfMonth(mDate.Month, mDate.Year);
								int iso = mTemp.Day;
								
								tempDate = Convert.ToInt32(DateAndTime.DateDiff("M", Convert.ToDateTime(dv[0]["date_taken"]), mDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System));
								if (Convert.ToInt32(LoanMnthYear.ToString().Substring(0,4)) >= 2011 && objUserSetup.ITLoanRates == "0")
								{
									IntRate = ReturnTaxInterestRate(tempDate,Convert.ToInt32(LoanMnthYear.ToString().Substring(0,4)),mBal,Convert.ToInt32(dv[0]["LoanTaxCategory"]));
								}

								mTInterest =mTInterest + (mBal*IntRate/100/365*iso);
								
								mDate=mDate.AddDays(iso);
							}
						}
					}

					// Second pass: the loan's own interest from the last interest or repayment
					// date to the period end. These days are counted without the +1 used in the
					// first pass.
					mCnt=(int)DateAndTime.DateDiff("d", tempIntPaid, mDtwDecEnd, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.System);

					if (mCnt >0)
					{
						j=mCnt/30;

						for (i=0;i<j;i++)
						{
							if (mTBal >0)
							{
								int mon = tempIntPaid.AddDays(1).Month;

								DateTime mTemp = TorriTix.GlobalFunctions.GetLastDateOfMonth(mon, tempIntPaid.AddDays(1).Year);
								int iso = mTemp.Day;

								mStrIntrest =Conversion.Val(dv[0]["int_amount"]);
								// CommIntRate replaces int_amount once CommIntDate is set and
								// falls before tempIntPaid.
								if (dv[0]["CommIntDate"] != DBNull.Value && Convert.ToDateTime(dv[0]["CommIntDate"]) < tempIntPaid)
								{
									mStrIntrest = Conversion.Val(dv[0]["CommIntRate"]);
								}
								
								// A nonzero int_amt is a fixed monthly amount and is added as it
								// stands. Otherwise interest is worked out on mTBal, which then
								// falls by the installment in the same way as mBal above.
								if (Conversion.Val(dv[0]["int_amt"]) == 0)
								{
									mInterestPaid = mInterestPaid + (mTBal*mStrIntrest/100/365*iso);
									mTBal=mTBal-Conversion.Val(dv[0]["Ins_Loan"]);
									//'1213
									if ((dv[0]["Emi_Loan"].ToString() != "N") && (dv[0]["Emi_Loan"] != null)) mTBal = mTBal + mTBal * Conversion.Val(dv[0]["int_amount"]) / 100 / 365 * iso;
								}
								else
								{
									mInterestPaid=mInterestPaid + Conversion.Val(dv[0]["int_amt"]);
								}
								tempIntPaid=tempIntPaid.AddDays(iso);

								mCnt=mCnt - iso;
							}
						}

                        // A leftover part-month again counts as a whole month of days at the
                        // loan's rate.
                        if (Convert.ToDouble(mCnt) / 30 > Convert.ToInt32(mCnt / 30))
						{
							if (mTBal >0)
							{
								int mon = tempIntPaid.AddDays(1).Month;

                                DateTime mTemp = TorriTix.GlobalFunctions.GetLastDateOfMonth(mon, tempIntPaid.AddDays(1).Year);
								int iso = mTemp.Day;

								mStrIntrest =Conversion.Val(dv[0]["int_amount"]);

								if (Conversion.Val(dv[0]["int_amt"]) == 0)
								{
									if (dv[0]["CommIntDate"] != DBNull.Value && Convert.ToDateTime(dv[0]["CommIntDate"]) < tempIntPaid)
									{
										mStrIntrest = Conversion.Val(dv[0]["CommIntRate"]);
									}
									
									mInterestPaid = mInterestPaid + (mTBal*mStrIntrest/100/365*iso);
									tempIntPaid=tempIntPaid.AddDays(iso);
								}
								else
								{
									mInterestPaid=mInterestPaid + Conversion.Val(dv[0]["int_amt"]);
								}
								
							}
						}
					}
				}

                mTInterest = mTInterest - mInterestPaid;

				if (mTInterest < 0)
					mTInterest =0;

				// Math.Round uses banker's rounding by default, so 2810.5 becomes 2810 while
				// 2811.5 becomes 2812.
				mTInterest = Math.Round(mTInterest, 0);

                if (!IsInterestExists)
                    mTInterest = 0;


				return mTInterest;
			}
			catch(Exception exc)
			{
                // The error is recorded in GlobalFunctions and 0 is returned, the same value a
                // loan with no taxable interest gives.
                TorriTix.GlobalFunctions.gException = exc;
                TorriTix.GlobalFunctions.GErrorMsg = exc.Message;
				return 0;
			}
			finally
			{
			}
		}
	}
}
