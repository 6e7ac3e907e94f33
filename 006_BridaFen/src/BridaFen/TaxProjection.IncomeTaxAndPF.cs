/*
 * Computes income-tax figures for a tax projection, and gathers provident-fund and single-column
 * totals from the payroll tables. CalculateIncomeTax_1415 walks the TaxSlab or TaxSlabNew rows for
 * a year in ascending IncomeFrom order and adds up the tax slab by slab. It then applies a rebate
 * and writes TaxAmt, SurchargeAmt and CessAmt into the shared Taxtab hashtable. ActualPFAmt and
 * CalculateColAmt each net Atten sums against Suplimen arrears that cross the period boundary. All
 * three reuse the shared sb, cmd1 and objDB members. On any exception they store it in
 * GlobalFunctions and return a default instead of throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Text;
using System.Data.Common;
using System.Collections.Generic;
using PelriZa.Interface;
using System.Linq;
using WebConnection;
using System.Web;
using System.Data.SqlClient;
using TorriTix;

namespace BridaFen
{
	public partial class TaxProjection : EmpInfo
	{
		/// <summary>
		/// Returns Taxtab with TaxAmt and, when the rates are non-zero, SurchargeAmt and CessAmt.
		/// RebateAmt comes in as the most rebate allowed. It goes out as the rebate actually taken,
		/// rounded, or 0 when no rebate branch matches. mFinYear is a four-digit pair such as
		/// "2324" compared as an integer. Hashtable.Add throws on an existing key, so Taxtab must
		/// not already hold these keys; if it does, the catch returns Taxtab as it stands.
		/// </summary>
		public Hashtable CalculateIncomeTax_1415(double EmpIncome, int mFromPeriod, int mToPeriod, string mFinYear, byte Taxregime_2021, ref double RebateAmt) //New_from_1920
		{
			DbDataReader dr = null;
			sb = new StringBuilder();

			double mComIn = 0;
			double mPreRate = 0;
			double mSurchRate = 0;
			double mCessRate = 0;
			double mHCessRate = 0;
			double mActualRate = 0;
			double mParentTaxrate = 0;
			double mCess1 = 0;
			double mHCess1 = 0;
			double mTax = 0;
			double mIncomeUpto = 0;
			double mIncomeFrom = 0;
			double mRebateLimit = 0;
			double mRebate = 0;

			//New_from_1920
			BraneBex.GetCommand(ref cmd1);
			// Default rebate income limit. The old-regime senior branches compare a slab's
			// IncomeTo against it to find the slab that gets the extra deduction.
			mRebateLimit = 500000;
			try
			{
				HRUserSetup.PayslipUserSetUp objUserSetup = new HRUserSetup.PayslipUserSetUp(mProvider);
				sb.Remove(0, sb.Length);
				// Taxregime_2021 == 1 selects TaxSlabNew; any other value reads TaxSlab.
				string strTaxSlabTable = "TaxSlab";
				if (Taxregime_2021 == 1)
					strTaxSlabTable = "TaxSlabNew";
				sb.Append("select * from ");
				sb.Append(strTaxSlabTable);
				sb.Append(" where f_year=? And t_year=? order by incomefrom ");
				cmd1.CommandText = sb.ToString();
				cmd1.Parameters.Clear();
				cmd1.Parameters.Add("@FromYear", OleDbType.Integer);
				cmd1.Parameters.Add("@ToYear", OleDbType.Integer);
				// Both year keys come from the first four digits of mToPeriod. For example, 202403
				// gives t_year 2024 and f_year 2023, so mFromPeriod plays no part in choosing the
				// slab set.
				cmd1.Parameters["@FromYear"].Value = Convert.ToInt32(Convert.ToString(mToPeriod).Substring(0, 4)) - 1; //Fy has to be reduced by one;
				cmd1.Parameters["@ToYear"].Value = Convert.ToInt32(Convert.ToString(mToPeriod).Substring(0, 4));
				dr = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
				// With no slab rows for the year, nothing is added to Taxtab and RebateAmt ends as
				// 0.
				if (dr.HasRows)
				{
					dr.Read();
					mIncomeFrom = Conversion.Val(dr["IncomeFrom"] + "");
					// Rows arrive sorted by IncomeFrom. The loop stops at the first slab that
					// starts above EmpIncome, or when the rows run out. Each pass taxes the part
					// of income that falls inside the current slab.
					while (mIncomeFrom <= EmpIncome)
					{
						mTax = EmpIncome - mIncomeFrom;
						// The part of income in this slab is capped at the slab width. For
						// example, slab 250001-500000 with income 400000 gives 149999, which is
						// below the cap of 249999.
						if (mTax > Conversion.Val(dr["IncomeTo"] + "") - Conversion.Val(dr["incomefrom"] + ""))
						{
							mTax = Conversion.Val(dr["IncomeTo"] + "") - Conversion.Val(dr["incomefrom"] + "");
						}

						if (Convert.ToInt32(mFinYear) >= 2324 && Taxregime_2021 == 1)
						{
							mRebateLimit = 600000;
							// From 2324 under the new regime, a woman who is not senior pays a
							// zero rate on the slab ending at 300000. A senior pays zero on every
							// slab ending at or below 300000. Every other slab uses its Rate.
							if ((Woman == true && SeniorCitizen == false && Conversion.Val(dr["IncomeTo"] + "") == 300000) || (SeniorCitizen == true && Conversion.Val(dr["IncomeTo"] + "") <= 300000))
							{
								mTax = (mTax + 1) * 0 / 100;
							}
							else
							{
								// The +1 counts both ends of the slab, so when IncomeFrom is one
								// above the previous IncomeTo, whole bands are taxed. For example,
								// (149999 + 1) * 5 / 100 = 7500.
								mTax = (mTax + 1) * Conversion.Val(dr["Rate"] + "") / 100;
							}
						}
						else
						{
							// The senior deduction is taken from the share of the slab whose
							// IncomeTo equals mRebateLimit, only under the old regime.
							if (SeniorCitizen == true && SuperSeniorCitizen == false && Conversion.Val(dr["IncomeTo"] + "") == mRebateLimit && Taxregime_2021 == 0) //Rebate applicable for Senior Citizen
							{
								// Math.Max(-1, ...) plus the +1 below gives zero slab tax when the
								// deduction covers the whole slab share. For example, 29999 -
								// 50000 floors to -1, and (-1 + 1) * rate is 0.
								mTax = Math.Max(-1, mTax - 50000);
							}
							if (SeniorCitizen == true && SuperSeniorCitizen == true && Conversion.Val(dr["IncomeTo"] + "") == mRebateLimit && Taxregime_2021 == 0) //Rebate applicable for Super Senior Citizen
							{
								mTax = Math.Max(-1, mTax - 250000);
							}
							if (Woman == true && SeniorCitizen == false && Conversion.Val(dr["IncomeTo"] + "") == 250000 && (SeniorCitizen == true && Conversion.Val(dr["IncomeTo"] + "") <= 250000))
							{
								mTax = (mTax + 1) * 0 / 100;
							}
							else
							{
								mTax = (mTax + 1) * Conversion.Val(dr["Rate"] + "") / 100;
							}
						}
						// These keep the state of the last slab reached. mIncomeUpto is one below
						// its start, mParentTaxrate is the tax accumulated before it, and the
						// rates are the ones read from it. The surcharge and cess steps after the
						// loop use these values.
						mIncomeUpto = Conversion.Val(dr["Incomefrom"] + "") - 1;
						mParentTaxrate = mCess1;
						mActualRate = Conversion.Val(dr["Rate"] + "");
						mCess1 = mCess1 + mTax;
						mSurchRate = Conversion.Val(dr["Surcharge"] + "");
						mCessRate = Conversion.Val(dr["Cess"] + "");
						mHCessRate = Conversion.Val(dr["HCess"] + "");
						// The next row's IncomeFrom drives the loop test. Reading past the last
						// row ends the loop with the last slab's values kept.
						if (dr.Read())
						{
							mIncomeFrom = Conversion.Val(dr["Incomefrom"] + "");
						}
						else
						{
							break;
						}
					}
					// NRIFlag "Y" zeroes the tax. This also skips the surcharge and cess blocks,
					// since both require mCess1 > 0.
					if (NRIFlag == "Y")
					{
						mCess1 = 0;
						mActualRate = 0;
					}
					mActualRate = mActualRate + mActualRate * mSurchRate / 100;
					mActualRate = mActualRate + ((mCessRate + mHCessRate) * mSurchRate) / 100;
					// Only the first matching branch applies, so the order matters. From 2324
					// under the new regime the income limit is 700000; otherwise, from 1920 it is
					// 500000 under either regime. For example, tax 8000 with RebateAmt 12500 sets
					// RebateAmt to 8000 and leaves the tax at 0.
					if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("2324") && EmpIncome <= 700000 && Taxregime_2021 == 1)
					{
						RebateAmt = Math.Min(mCess1, RebateAmt);
						mCess1 = mCess1 - RebateAmt;
						mRebate = RebateAmt;
					}
					else if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("1920") && EmpIncome <= 500000)
					{
						RebateAmt = Math.Min(mCess1, RebateAmt);
						mCess1 = mCess1 - RebateAmt;
						mRebate = RebateAmt;
					}
					else if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("1718") && EmpIncome <= 350000)
					{
						RebateAmt = Math.Min(mCess1, RebateAmt);
						mCess1 = mCess1 - RebateAmt;
						mRebate = RebateAmt;
					}
					else if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("1314") && Convert.ToInt32(mFinYear) <= Convert.ToInt32("1617") && EmpIncome <= 500000)
					{
						RebateAmt = Math.Min(mCess1, RebateAmt);
						mCess1 = mCess1 - RebateAmt;
						mRebate = RebateAmt;
					}
					// TaxAmt is stored after the rebate, rounded half away from zero.
					Taxtab.Add("TaxAmt", Math.Round(mCess1, MidpointRounding.AwayFromZero));
					if (mCess1 > 0 && mSurchRate > 0)
					{
						// This rule covers years up to 1819 and the next block covers 1920 onward,
						// so SurchargeAmt is added at most once.
						if (mSurchRate > 0 && !(Convert.ToInt32(mFinYear) > Convert.ToInt32("1819")))
						{
							// The surcharge cannot exceed the income above the top slab's start
							// less the tax that slab added. For example, tax 1300000 at 10% gives
							// 130000. With income 5010000 over an mIncomeUpto of 5000000 and a
							// top-slab tax of 3000, the cap is 7000.
							mComIn = Math.Round((Math.Min((mCess1 * mSurchRate) / 100, EmpIncome - mIncomeUpto - (mCess1 - mParentTaxrate))), MidpointRounding.AwayFromZero);
							// When the rate is above 10 and the cap was applied, 10% of the tax
							// before the top slab is added back. The result never exceeds the full
							// surcharge.
							if ((mSurchRate > 10 && Math.Round((mCess1 * mSurchRate) / 100) > mComIn))
							{
								if ((mComIn + ((mParentTaxrate * 10) / 100)) < ((mCess1 * mSurchRate) / 100))
								{
									mComIn = mComIn + ((mParentTaxrate * 10) / 100);
								}
								else
								{
									mComIn = (mCess1 * mSurchRate) / 100;
								}
							}
							Taxtab.Add("SurchargeAmt", Math.Round(mComIn, MidpointRounding.AwayFromZero));
						}

						if (mSurchRate > 0 && !(Convert.ToInt32(mFinYear) < Convert.ToInt32("1920")))
						{
							mComIn = Math.Round((Math.Min((mCess1 * mSurchRate) / 100, EmpIncome - mIncomeUpto - (mCess1 - mParentTaxrate))), MidpointRounding.AwayFromZero);
							// From 1920 the add-back depends on the exact rate: 10% of the earlier
							// tax at 15, 15% at 25 and 25% at 37. Other rates keep the capped
							// value.
							if (mSurchRate == 15 && (((mCess1 * mSurchRate) / 100) > mComIn)) // To give marginal relief when surcharge is 15
							{
								if ((mComIn + ((mParentTaxrate * 10) / 100)) < ((mCess1 * mSurchRate) / 100))
								{
									mComIn = mComIn + ((mParentTaxrate * 10) / 100);
								}
								else
								{
									mComIn = (mCess1 * mSurchRate) / 100;
								}
							}
							else if (mSurchRate == 25 && (((mCess1 * mSurchRate) / 100) > mComIn)) // To give marginal relief when surcharge is 25
							{
								if ((mComIn + ((mParentTaxrate * 15) / 100)) < ((mCess1 * mSurchRate) / 100))
								{
									mComIn = mComIn + ((mParentTaxrate * 15) / 100);
								}
								else
								{
									mComIn = (mCess1 * mSurchRate) / 100;
								}
							}
							else if (mSurchRate == 37 && (((mCess1 * mSurchRate) / 100) > mComIn)) // To give marginal relief when surcharge is 37
							{
								if ((mComIn + ((mParentTaxrate * 25) / 100)) < ((mCess1 * mSurchRate) / 100))
								{
									mComIn = mComIn + ((mParentTaxrate * 25) / 100);
								}
								else
								{
									mComIn = (mCess1 * mSurchRate) / 100;
								}
							}
							Taxtab.Add("SurchargeAmt", Math.Round(mComIn, MidpointRounding.AwayFromZero));
						}
					}
					// Cess and HCess are each charged on tax plus surcharge and rounded
					// separately, then summed into CessAmt. For example, tax 10000 with no
					// surcharge and Cess 4 gives 400.
					if (mCess1 > 0 && mCessRate + mHCessRate > 0)
					{
						if (mCessRate + mHCessRate > 0)
						{
							mPreRate = Math.Round(((mCess1 + mComIn) * mCessRate) / 100, MidpointRounding.AwayFromZero);
							mHCess1 = Math.Round(((mCess1 + mComIn) * mHCessRate) / 100, MidpointRounding.AwayFromZero);
							Taxtab.Add("CessAmt", mPreRate + mHCess1);
						}
					}
				}

				dr.Close();

				// RebateAmt is overwritten only here. An exception before this line leaves either
				// the value set inside a rebate branch or the caller's input.
				RebateAmt = Math.Round(mRebate, MidpointRounding.AwayFromZero);

				// From 2324 under the new regime, income above 700000 and up to 727778 has its tax
				// limited to the amount over 700000, and cess is recomputed at 4% of that. For
				// example, income 710000 caps the tax at 10000 and the cess at 400. Any HCess
				// computed earlier is still added in.
				if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("2324") && Taxregime_2021 == 1 && EmpIncome > 700000 && EmpIncome <= 727778)
				{
					mCess1 = Math.Min(mCess1, EmpIncome - 700000);
					mPreRate = Math.Round(mCess1 * 4 / 100, 0);
					Taxtab.Remove("TaxAmt");
					Taxtab.Remove("CessAmt");
					Taxtab.Add("TaxAmt", Math.Round(mCess1, MidpointRounding.AwayFromZero));
					Taxtab.Add("CessAmt", mPreRate + mHCess1);
					mHCess1 = 0;
				}
				return Taxtab;
			}
			catch (Exception ex)
			{
				// Errors are recorded in the GlobalFunctions members instead of being thrown, and
				// whatever Taxtab holds so far is returned.
				GlobalFunctions.gException = ex;
				GlobalFunctions.GErrorMsg = ex.Message;
				return Taxtab;
			}
			finally
			{
				if (dr is object)
				{
					if (!dr.IsClosed)
						dr.Close();
				}
			}
		}

		/// <summary>
		/// Returns the period total of the grade's PF, TPF, TVPF and Vpf columns. It adds the
		/// NpsPF, NpsPFCont and PfCont totals onto the ref arguments, which are not reset here, so
		/// the caller must start them at zero. Each column is the Atten sum for the period, minus
		/// arrears adjusted into the period but paid after mToPeriod, plus arrears paid in the
		/// period for months before mFromPeriod.
		/// </summary>
		private double ActualPFAmt(int mEmpCode, int mFromPeriod, int mToPeriod, ref double NPSPf, ref double NPSPFCont, ref double PFActualCONT) //New
		{
			// '' Newly added on 09012020 to get actual pf amount for a employee during a period (for tax projection)
			int iRow = 0;
			int iColumn = 0;
			sb = new StringBuilder();
			DataView dvSalary = new DataView();
			DataView dvAdj = new DataView();
			DataView dvPaid = new DataView();
			double mRetAmt = 0;

			BraneBex.GetCommand(ref cmd1);
			try
			{
				sb.Remove(0, sb.Length);
				// Only the grade's configured columns are summed, each aliased as s plus its name.
				// emp_code is appended last, and the merge loop relies on that to skip it.
				sb.Append(" Select ");
				if (!string.IsNullOrEmpty(objGrade.PF))
				{
					sb.Append("Sum(" + objGrade.PF + ") as s" + objGrade.PF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPF))
				{
					sb.Append("Sum(" + objGrade.NpsPF + ") as s" + objGrade.NpsPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TPF))
				{
					sb.Append("Sum(" + objGrade.TPF + ") as s" + objGrade.TPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TVPF))
				{
					sb.Append("Sum(" + objGrade.TVPF + ") as s" + objGrade.TVPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.Vpf))
				{
					sb.Append("Sum(" + objGrade.Vpf + ") as s" + objGrade.Vpf + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPFCont))
				{
					sb.Append("Sum(" + objGrade.NpsPFCont + ") as s" + objGrade.NpsPFCont + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.PfCont))
				{
					sb.Append("Sum(" + objGrade.PfCont + ") as s" + objGrade.PfCont + ",");
				}

				// Only Atten rows with Webflag=1 count toward the salary totals.
				sb.Append(" emp_code from Atten Where emp_code=? and mnth_year>=? and mnth_year<=?  and Webflag=1  ");
				sb.Append(" group by emp_code");
				cmd1.CommandText = sb.ToString();
				cmd1.Parameters.Clear();
				cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
				cmd1.Parameters.Add("@salyear1", OleDbType.Integer);
				cmd1.Parameters.Add("@salyear2", OleDbType.Integer);
				cmd1.Parameters["@emp_code"].Value = mEmpCode;
				cmd1.Parameters["@salyear1"].Value = mFromPeriod;
				cmd1.Parameters["@salyear2"].Value = mToPeriod;
				dsTemp.Tables.Clear();
				dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
				// The table is copied because dsTemp is replaced by the next two queries and the
				// merge writes into these rows.
				dvSalary.Table = dsTemp.Tables[0].Copy();
				dvSalary.AllowEdit = true;
				dvSalary.AllowNew = true;

				sb.Remove(0, sb.Length);
				// This query uses the same column list and order as the Atten query. That matters
				// because the merge below matches the three results by column index.
				sb.Append(" Select ");
				if (!string.IsNullOrEmpty(objGrade.PF))
				{
					sb.Append("Sum(Suplimen." + objGrade.PF + ") as s" + objGrade.PF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.NpsPF + ") as s" + objGrade.NpsPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.TPF + ") as s" + objGrade.TPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TVPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.TVPF + ") as s" + objGrade.TVPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.Vpf))
				{
					sb.Append("Sum(Suplimen." + objGrade.Vpf + ") as s" + objGrade.Vpf + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPFCont))
				{
					sb.Append("Sum(Suplimen." + objGrade.NpsPFCont + ") as s" + objGrade.NpsPFCont + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.PfCont))
				{
					sb.Append("Sum(Suplimen." + objGrade.PfCont + ") as s" + objGrade.PfCont + ",");
				}

				// Selects arrears adjusted into a month of the period but paid after mToPeriod.
				// The join to Atten on AdjustIn keeps only months that have an Atten row.
				sb.Append(" Suplimen.emp_code from Suplimen,empInfo,Atten");
				sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
				sb.Append(" and Suplimen.Emp_code=Atten.Emp_code ");
				sb.Append(" and Atten.mnth_year= Suplimen.AdjustIn and suplimen.emp_code=? ");
				sb.Append(" and suplimen.AdjustIn >= ? and suplimen.AdjustIn <= ? ");
				sb.Append(" and suplimen.SupType='A'  and suplimen.PaidIn >? ");
				sb.Append(" group by suplimen.emp_code");
				cmd1.CommandText = sb.ToString();
				cmd1.Parameters.Clear();
				cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
				cmd1.Parameters.Add("@AdjInFrom", OleDbType.Integer);
				cmd1.Parameters.Add("@AdjInTo", OleDbType.Integer);
				cmd1.Parameters.Add("@PaidIn", OleDbType.Integer);
				cmd1.Parameters["@emp_code"].Value = mEmpCode;
				cmd1.Parameters["@AdjInFrom"].Value = mFromPeriod;
				cmd1.Parameters["@AdjInTo"].Value = mToPeriod;
				cmd1.Parameters["@PaidIn"].Value = mToPeriod;
				dsTemp.Tables.Clear();
				dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
				dvAdj.Table = dsTemp.Tables[0].Copy();

				sb.Remove(0, sb.Length);
				sb.Append(" Select ");
				if (!string.IsNullOrEmpty(objGrade.PF))
				{
					sb.Append("Sum(Suplimen." + objGrade.PF + ") as s" + objGrade.PF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.NpsPF + ") as s" + objGrade.NpsPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.TPF + ") as s" + objGrade.TPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.TVPF))
				{
					sb.Append("Sum(Suplimen." + objGrade.TVPF + ") as s" + objGrade.TVPF + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.Vpf))
				{
					sb.Append("Sum(Suplimen." + objGrade.Vpf + ") as s" + objGrade.Vpf + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.NpsPFCont))
				{
					sb.Append("Sum(Suplimen." + objGrade.NpsPFCont + ") as s" + objGrade.NpsPFCont + ",");
				}

				if (!string.IsNullOrEmpty(objGrade.PfCont))
				{
					sb.Append("Sum(Suplimen." + objGrade.PfCont + ") as s" + objGrade.PfCont + ",");
				}

				// Selects arrears paid within the period that belong to months before mFromPeriod;
				// these are added back.
				sb.Append(" Suplimen.emp_code from Suplimen,empInfo,Atten");
				sb.Append(" Where Suplimen.Emp_code=EmpInfo.Emp_code ");
				sb.Append(" and Suplimen.Emp_code=Atten.Emp_code ");
				sb.Append(" and Atten.mnth_year= Suplimen.PaidIn And suplimen.emp_code= ? ");
				sb.Append(" and suplimen.PaidIn >= ? and suplimen.PaidIn <= ? ");
				sb.Append(" and suplimen.SupType='A'  and suplimen.AdjustIn < ? ");
				sb.Append(" group by suplimen.emp_code");
				cmd1.CommandText = sb.ToString();
				cmd1.Parameters.Clear();
				cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
				cmd1.Parameters.Add("@PaidInFrom", OleDbType.Integer);
				cmd1.Parameters.Add("@PaidInTo", OleDbType.Integer);
				cmd1.Parameters.Add("@AdjIn", OleDbType.Integer);
				cmd1.Parameters["@emp_code"].Value = mEmpCode;
				cmd1.Parameters["@PaidInFrom"].Value = mFromPeriod;
				cmd1.Parameters["@PaidInTo"].Value = mToPeriod;
				cmd1.Parameters["@AdjIn"].Value = mFromPeriod;
				dsTemp.Tables.Clear();
				dsTemp = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
				dvPaid.Table = dsTemp.Tables[0].Copy();

				// Rows are paired by position. Each result is grouped by emp_code for one
				// employee, so it has at most one row. With no Atten row, the adjustments are
				// ignored and 0 is returned.
				for (iRow = 0; iRow < dvSalary.Count; iRow++)
				{
					// Count - 1 leaves out the trailing emp_code column. For example, Atten 12000,
					// adjusted-later 1000 and paid-from-earlier 500 give 11500 for that column.
					for (iColumn = 0; iColumn < dvSalary.Table.Columns.Count - 1; iColumn++)
					{
						if (dvAdj.Count > 0 && iRow < dvAdj.Count)
						{
							dvSalary[iRow][iColumn] = Conversion.Val(dvSalary[iRow][iColumn] + "") - Conversion.Val(dvAdj[iRow][iColumn] + "");
						}


						if (dvPaid.Count > 0 && iRow < dvPaid.Count)
						{
							dvSalary[iRow][iColumn] = Conversion.Val(dvSalary[iRow][iColumn] + "") + Conversion.Val(dvPaid[iRow][iColumn] + "");
						}

						// Each netted column is routed by its alias. The NPS and PfCont columns go
						// to their ref totals, and every other PF column adds to the return value.
						if ("s" + Convert.ToString(objGrade.NpsPF + "").ToLower() == dvSalary.Table.Columns[iColumn].ColumnName.ToLower())
						{
							NPSPf = NPSPf + Conversion.Val(dvSalary.Table.Rows[iRow][iColumn] + "");
						}
						else if ("s" + Convert.ToString(objGrade.NpsPFCont + "").ToLower() == dvSalary.Table.Columns[iColumn].ColumnName.ToLower())
						{
							NPSPFCont = NPSPFCont + Conversion.Val(dvSalary.Table.Rows[iRow][iColumn] + "");
						}
						else if ("s" + Convert.ToString(objGrade.PfCont + "").ToLower() == dvSalary.Table.Columns[iColumn].ColumnName.ToLower())
						{
							PFActualCONT = PFActualCONT + Conversion.Val(dvSalary.Table.Rows[iRow][iColumn] + "");
						}
						else
						{
							mRetAmt = mRetAmt + Conversion.Val(dvSalary.Table.Rows[iRow][iColumn] + "");
						}
					}
				}

				return mRetAmt;
			}
			catch (Exception ex)
			{
				GlobalFunctions.gException = ex;
				GlobalFunctions.GErrorMsg = ex.Message;
				// On failure 0 is returned, but the ref totals may already hold partial sums.
				return mRetAmt = 0;
			}
			finally
			{
			}
		}

		/// <summary>
		/// Sums one pay item named ColName for the employee over the period, group by group. For
		/// every gr_code found in Atten it looks up the item's column code. It then adds the Atten
		/// sum, subtracts arrears adjusted into the period and adds arrears paid in the period.
		/// </summary>
		private double CalculateColAmt(int mEmpCode, int mFromPeriod, int mToPeriod, string ColName)
		{
			// '' Newly added on 09012020 to calculate columnwise summing from Atten and Adjust and Paid table (for tax projection)
			OleDbCommand cmd = null;
			DbDataReader dr = null;
			sb = new StringBuilder();
			DataSet dsGrpCode = new DataSet();
			double mRetAmt = 0;

			BraneBex.GetCommand(ref cmd1);
			try
			{
				sb.Remove(0, sb.Length);
				sb.Append(" Select distinct gr_code from Atten Where emp_code=? ");
				sb.Append(" And mnth_year>=? and mnth_year<=? ");
				cmd1.CommandText = sb.ToString();
				cmd1.Parameters.Clear();
				cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
				cmd1.Parameters.Add("@salyear1", OleDbType.Integer);
				cmd1.Parameters.Add("@salyear2", OleDbType.Integer);
				cmd1.Parameters["@emp_code"].Value = mEmpCode;
				cmd1.Parameters["@salyear1"].Value = mFromPeriod;
				cmd1.Parameters["@salyear2"].Value = mToPeriod;
				dr = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);

				// The inner queries run on cmd while dr is still reading the groups from the first
				// query.
				BraneBex.GetCommand(ref cmd);

				while (dr.Read())
				{
					// Under the web payroll DB, the column code comes from ColumnSetup by
					// SetupName alone, so it is the same for every group. Otherwise, setup is
					// looked up per gr_code.
					if (IsCallFrmWebPayrollDB == true)
					{
						sb.Remove(0, sb.Length);
						sb.Append(" SELECT distinct col_code code FROM ColumnSetup ");
						sb.Append(" WHERE SetupName=? ");
						cmd.CommandText = sb.ToString();
						cmd.Parameters.Clear();
						cmd.Parameters.Add("@SetupName", OleDbType.VarChar);
						cmd.Parameters["@SetupName"].Value = ColName;
					}
					else
					{
						sb.Remove(0, sb.Length);
						sb.Append(" SELECT distinct setup.code FROM setup ");
						sb.Append(" WHERE setup.gr_code=? and setup.name=?");
						cmd.CommandText = sb.ToString();
						cmd.Parameters.Clear();
						cmd.Parameters.Add("@gr_code", OleDbType.VarChar);
						cmd.Parameters.Add("@ColName", OleDbType.VarChar);
						cmd.Parameters["@gr_code"].Value = dr["gr_code"].ToString();
						cmd.Parameters["@ColName"].Value = ColName;
					}

					dsGrpCode.Tables.Clear();
					dsGrpCode = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);

					sb.Remove(0, sb.Length);
					// Only the first code found is used. If none is found, Rows[0] throws and the
					// method returns 0 through the catch.
					sb.Append("Select Sum(" + dsGrpCode.Tables[0].Rows[0][0] + ") as s");
					sb.Append(dsGrpCode.Tables[0].Rows[0][0]);
					sb.Append(" from Atten Where emp_code=? and mnth_year>=? and mnth_year <=? and gr_code=?  and Webflag=1  ");
					cmd.CommandText = sb.ToString();
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@emp_code", OleDbType.Integer);
					cmd.Parameters.Add("@salyear1", OleDbType.Integer);
					cmd.Parameters.Add("@salyear2", OleDbType.Integer);
					cmd.Parameters.Add("@gr_code", OleDbType.VarChar);
					cmd.Parameters["@emp_code"].Value = mEmpCode;
					cmd.Parameters["@salyear1"].Value = mFromPeriod;
					cmd.Parameters["@salyear2"].Value = mToPeriod;
					cmd.Parameters["@gr_code"].Value = dr["gr_code"].ToString();
					dsTemp.Tables.Clear();
					dsTemp = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);
					// Conversion.Val of an empty sum gives 0, so a group with no rows adds
					// nothing.
					mRetAmt = mRetAmt + Conversion.Val(dsTemp.Tables[0].Rows[0][0] + "");

					sb.Remove(0, sb.Length);
					sb.Append("Select Sum(" + dsGrpCode.Tables[0].Rows[0][0] + ") as s");
					sb.Append(dsGrpCode.Tables[0].Rows[0][0]);
					// The Suplimen queries do not filter on Webflag. Both take SupType 'A' rows,
					// one by AdjustIn and one by PaidIn, so an arrear adjusted and paid inside the
					// period cancels out.
					sb.Append(" from Suplimen Where suplimen.emp_code=? ");
					sb.Append(" and suplimen.AdjustIn >= ? and suplimen.AdjustIn <= ? and gr_code=? ");
					sb.Append(" and suplimen.SupType='A'");
					cmd.CommandText = sb.ToString();
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@emp_code", OleDbType.Integer);
					cmd.Parameters.Add("@salyear1", OleDbType.Integer);
					cmd.Parameters.Add("@salyear2", OleDbType.Integer);
					cmd.Parameters.Add("@gr_code", OleDbType.VarChar);
					cmd.Parameters["@emp_code"].Value = mEmpCode;
					cmd.Parameters["@salyear1"].Value = mFromPeriod;
					cmd.Parameters["@salyear2"].Value = mToPeriod;
					cmd.Parameters["@gr_code"].Value = dr["gr_code"].ToString();
					dsTemp.Tables.Clear();
					dsTemp = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);
					mRetAmt = mRetAmt - Conversion.Val(dsTemp.Tables[0].Rows[0][0] + "");

					sb.Remove(0, sb.Length);
					sb.Append("Select Sum(" + dsGrpCode.Tables[0].Rows[0][0] + ") as s");
					sb.Append(dsGrpCode.Tables[0].Rows[0][0]);
					sb.Append(" from Suplimen Where suplimen.emp_code=? ");
					sb.Append(" and suplimen.PaidIn >= ? and suplimen.PaidIn <= ? and gr_code=? ");
					sb.Append(" and suplimen.SupType='A'");
					cmd.CommandText = sb.ToString();
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@emp_code", OleDbType.Integer);
					cmd.Parameters.Add("@salyear1", OleDbType.Integer);
					cmd.Parameters.Add("@salyear2", OleDbType.Integer);
					cmd.Parameters.Add("@gr_code", OleDbType.VarChar);
					cmd.Parameters["@emp_code"].Value = mEmpCode;
					cmd.Parameters["@salyear1"].Value = mFromPeriod;
					cmd.Parameters["@salyear2"].Value = mToPeriod;
					cmd.Parameters["@gr_code"].Value = dr["gr_code"].ToString();
					dsTemp.Tables.Clear();
					dsTemp = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);
					mRetAmt = mRetAmt + Conversion.Val(dsTemp.Tables[0].Rows[0][0] + "");
				}

				dr.Close();
				return mRetAmt;
			}
			catch (Exception ex)
			{
				GlobalFunctions.gException = ex;
				GlobalFunctions.GErrorMsg = ex.Message;
				return mRetAmt = 0;
			}
			finally
			{
				if (dr is object)
				{
					if (!dr.IsClosed)
						dr.Close();
				}
			}
		}
	}
}
