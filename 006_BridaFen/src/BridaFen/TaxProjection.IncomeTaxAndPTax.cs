/*
 * Builds the Reim exemption list, reads CalcPTax amounts from slab_mast, and holds the slab-based
 * income-tax calculations for earlier financial years. The income-tax methods read taxslab rows
 * for a year range in IncomeFrom order. They accumulate tax slab by slab with age and gender
 * deductions, then add TaxAmt, SurchargeAmt and CessAmt into the shared Taxtab hashtable. CalcPTax
 * first finds the latest slab month and its salary expression, then the slab row that holds that
 * salary. Every method reuses the shared sb and cmd1, records exceptions in GlobalFunctions and
 * returns a default value instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using TorriTix;
using WebConnection;
using System.Web;
using Microsoft.VisualBasic;
using PelriZa.Interface;
using System.Data.Common;

namespace BridaFen
{
    public partial class TaxProjection : EmpInfo
    {
        /// <summary>
        /// Returns a new view of Col_Name, Col_Amt and Type rows. There is one row per distinct
        /// col_name among the monthly Atten rows whose f_slab is R, XR or F1 with a positive
        /// ex_limit. The first column is filled with the col_code, Col_Amt with the exemption from
        /// objReim, and Type is always "Reim". Returns null on any error.
        /// </summary>
        private DataView ReimbursementExumption(string IsMadeOrDec)
        {
            DataTable mDataTable = new DataTable("Reim");
            DataView objView = new DataView();
            DataView pDataView = new DataView();
            // pDataView is the same object as dvMonthlyAtten, so the filters set below apply to
            // the shared view. The filter is cleared before a normal return but not when an
            // exception ends the method.
            pDataView = dvMonthlyAtten;
            try
            {
                int i = 0;
                string cCode = "";
                double mamt = 0;
                double mMonthly_Amount = 0;
                string Tcode = "";
                DataRow dr1;
                DataColumn mDataCol = new DataColumn("Col_Name",
                Type.GetType("System.String"));
                DataColumn mDataCol1 = new DataColumn("Col_Amt",
                Type.GetType("System.Double"));
                DataColumn mDataCol2 = new DataColumn("Type",
                Type.GetType("System.String"));

                objView.Table = mDataTable;
                objView.Table.Columns.Add(mDataCol);
                objView.Table.Columns.Add(mDataCol1);
                objView.Table.Columns.Add(mDataCol2);

                pDataView.RowFilter = "";
                pDataView.RowFilter = "(f_slab='R' or f_slab='XR' or f_slab='F1') and ( ex_limit > 0)";
                pDataView.RowStateFilter = DataViewRowState.CurrentRows;

                for (i = 0; i < pDataView.Count; i++)
                {
                    // Tcode collects the names already handled. A col_name seen on an earlier row
                    // is skipped, so each item yields one output row.
                    if (!Tcode.Contains(pDataView[i]["col_name"].ToString().Trim()) == true)
                    {
                        if (Tcode != "")
                        {
                            Tcode = Tcode + "," + pDataView[i]["col_name"].ToString().Trim();
                        }
                        else
                        {
                            Tcode = pDataView[i]["col_name"].ToString().Trim();
                        }

                        if (cCode != "")
                        {
                            cCode = cCode + "," + pDataView[i]["col_code"].ToString().Trim();
                        }
                        else
                        {
                            cCode = pDataView[i]["col_code"].ToString().Trim();
                        }

                        // dvActualAtten is filtered to the item's col_code, and the ActualAmt of
                        // its first row is taken as the actual amount. With no match the actual
                        // amount is 0. This filter stays set after the method returns.
                        dvActualAtten.RowFilter = "col_code='" + pDataView[i]["col_code"].ToString() + "'";
                        dvActualAtten.RowStateFilter = DataViewRowState.CurrentRows;
                        mamt = 0;
                        if (dvActualAtten.Count > 0)
                        {
                            mamt = Conversion.Val(dvActualAtten[0]["ActualAmt"].ToString());
                        }
                        {
                            // IsMadeOrDec and ActualExemptInDec are passed through unchanged, and
                            // the exemption is looked up for mFromPeriod only.
                            mMonthly_Amount =  objReim.ReimExemptionAmt(mEmpCode, mFromPeriod, pDataView[i]["col_code"].ToString(), IsMadeOrDec, ActualExemptInDec);
                        }
                        if(exmp_Allowance!="Y")
                        {
                            // Unless exmp_Allowance is "Y", the exemption is capped at the actual
                            // amount. For example, actual 1500 with exemption 2000 gives 1500,
                            // while actual 2500 keeps 2000.
                            mMonthly_Amount = mamt - mMonthly_Amount < 0 ? mamt : mMonthly_Amount;
                        }
                        dr1 = objView.Table.NewRow();

                        dr1[0] = pDataView[i]["col_code"].ToString();
                        dr1[1] = mMonthly_Amount;
                        dr1[2] = "Reim";
                        objView.Table.Rows.Add(dr1);
                    }
                }

                pDataView.RowFilter = "";

                return objView;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                objView = null;
                return null;
            }
            finally
            {
            }
        }

       

        /// <summary>
        /// Looks up the slab for the employee's branch state and group and returns the monthly
        /// frmla amount, which is also written to PTproj. febAmt receives the sum of the twelve
        /// monthly formula columns. When no slab matches, both ref values are left unchanged and
        /// the return value is PTproj as passed in. PTSlab_MnthYear is set to the slab month found.
        /// </summary>
        public double CalcPTax(ref double febAmt, ref double PTproj,int mEmpCode,int mToPeriod,bool mWoman=false )
        {
            sb = new StringBuilder();
            DbDataReader objReader;
            int RetValue = 0;
            string salbuildUp = "";
            float salary = 0;
            BraneBex.GetCommand(ref cmd1);
            try
            {

                // The query groups by calc_on and sorts by the latest month. The first row read
                // therefore gives the most recent slab month on or before mToPeriod, together with
                // its salary expression.
                sb.Append(" SELECT max(slab_mast.mnth_yr) as myear,calc_on ");
                sb.Append(" FROM slab_mast,empinfo,empbranch where ");
                sb.Append(" (slab_mast.State_ID=empbranch.State_ID)");
                sb.Append(" and (empbranch.branch = empinfo.br_code)");
                sb.Append(" and (slab_mast.gr_code = empinfo.gr_code)");
                sb.Append(" and empinfo.emp_code=? and mnth_yr<=? ");
                sb.Append(" group by calc_on "); 
                sb.Append(" ORDER BY myear DESC ");

                cmd1.CommandText = sb.ToString();
         
                cmd1.Parameters.Clear();
               
                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                cmd1.Parameters.Add("@salyear1", OleDbType.Integer);

                cmd1.Parameters["@emp_code"].Value = mEmpCode;
                cmd1.Parameters["@salyear1"].Value = mToPeriod;

                objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (objReader.HasRows == true)
                {
                    objReader.Read();
                    RetValue = Convert.ToInt32(objReader["myear"]);
                    PTSlab_MnthYear = RetValue;
                    // calc_on is an SQL expression over emppay columns. It is pasted into the next
                    // query to compute the salary that selects the slab.
                    salbuildUp = objReader["calc_on"].ToString();
                }
                objReader.Close();

                sb.Remove(0, sb.Length);

                // Without a slab month, salary and RetValue stay 0, so the slab lookup below uses
                // month 0.
                if (salbuildUp != "")
                {

                    sb.Append(" select ");
                    sb.Append(salbuildUp);
                    sb.Append(" as amt from emppay WHERE  emp_code=");
                    sb.Append(mEmpCode);


                    cmd1.CommandText = sb.ToString();

                    cmd1.Parameters.Clear();

                    objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);

                    if (objReader.HasRows == true)
                    {
                        objReader.Read();
                        // The salary is held as a float and bound as Decimal for both ends of the
                        // range.
                        salary = (float)Conversion.Val(objReader["amt"].ToString());
                    }
                    objReader.Close();

                }

                sb.Remove(0, sb.Length);

                // Reading the session flag needs a current HTTP request. Without one,
                // HttpContext.Current is null, the access throws, and the catch returns PTproj
                // unchanged.
                if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                {
                    // Under the web payroll DB, women read both the twelve-month sum and the
                    // monthly amount from the frmla_W columns. Otherwise, the twelve-month sum
                    // always comes from the frmla columns and only frmlaAmt switches to frmla_W.
                    if (mWoman == true)
                    {
                        sb.Append(" SELECT (frmla_W_01 + frmla_W_02 + frmla_W_03 + frmla_W_04 + frmla_W_05 + frmla_W_06 + frmla_W_07 + frmla_W_08 + frmla_W_09 + frmla_W_10 + frmla_W_11 + frmla_W_12) ");
                        sb.Append(" AS febfrmla, frmla_W AS frmlaAmt ");
                    }
                    else
                    {
                        sb.Append(" SELECT (frmla_01 + frmla_02 + frmla_03 + frmla_04 + frmla_05 + frmla_06  + frmla_07 + frmla_08 + frmla_09 + frmla_10 + frmla_11 + frmla_12) ");
                        sb.Append(" AS febfrmla, ");
                        sb.Append(" frmla AS frmlaAmt ");
                    }
                }
                else
                {
                    sb.Append(" SELECT (frmla_01 + frmla_02 + frmla_03 + frmla_04 + frmla_05 + frmla_06  + frmla_07 + frmla_08 + frmla_09 + frmla_10 + frmla_11 + frmla_12) ");
                    sb.Append(" AS febfrmla, ");
                    if (mWoman == true)
                    {
                        sb.Append("frmla_W AS frmlaAmt ");
                    }
                    else
                    {
                        sb.Append("frmla AS frmlaAmt ");
                    }

                }

                sb.Append(" FROM slab_mast,empinfo,empbranch where ");
                sb.Append(" (slab_mast.State_ID=empbranch.State_ID)");
                sb.Append(" and (empbranch.branch = empinfo.br_code)");
                sb.Append(" and (slab_mast.gr_code = empinfo.gr_code)");
                // The slab row is the one whose sal_from to sal_to range holds the salary,
                // inclusive at both ends, for the slab month found above.
                sb.Append(" and empinfo.emp_code =? and sal_from <= ? and sal_to>= ? and mnth_yr=? ");

                cmd1.CommandText = sb.ToString();

                cmd1.Parameters.Clear();

                cmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                cmd1.Parameters.Add("@SalFrom", OleDbType.Decimal);

                cmd1.Parameters.Add("@SalTo", OleDbType.Decimal);

                cmd1.Parameters.Add("@mnth_yr", OleDbType.Integer);

                cmd1.Parameters["@emp_code"].Value = mEmpCode;

                cmd1.Parameters["@SalFrom"].Value = salary;
                cmd1.Parameters["@SalTo"].Value = salary;
                cmd1.Parameters["@mnth_yr"].Value = RetValue;

                objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (objReader.HasRows == true)
                {
                    objReader.Read();
                    // If no slab row matches, PTproj and febAmt keep the values passed in.
                    PTproj = Conversion.Val(objReader["frmlaAmt"].ToString());
                    febAmt = Conversion.Val(objReader["febfrmla"].ToString());
                }
                objReader.Close();
                return PTproj;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return PTproj;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Slab calculation for the earliest years, with no rebate. The slab whose IncomeTo equals
        /// maxExmp gets deductions: 30000 for women who are not senior and 80000 for seniors.
        /// Results go into Taxtab, which must not already hold TaxAmt, SurchargeAmt or CessAmt,
        /// because Hashtable.Add throws on an existing key.
        /// </summary>
        public Hashtable CalculateIncomeTax(double EmpIncome,int mFromPeriod,int mToPeriod)
        {

            sb = new StringBuilder();
            DbDataReader objReader;

            double TaxAmt = 0;
            double TmpIncome1 = 0;
            double pECess = 0;
            double temp = 0;
            double pCess = 0;
            double pSurChrg = 0;
            double pHCess = 0;
            double maxExmp = 0;
            double minTxbl = 0;
            double SurChrgAmt = 0;
            double CessAmt = 0;
            double HCessAmt = 0;
            double Eligible = 0;
            Hashtable htTax = new Hashtable();

            BraneBex.GetCommand(ref cmd1);
            // maxExmp is 500000 when the first four digits of mFromPeriod are above 2009, and
            // 300000 otherwise.
            if (Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)) > 2009)
            {
                maxExmp = 500000;
            }
            else
            {
                maxExmp = 300000;

            }

            try
            {
                sb.Remove(0, sb.Length);
                sb.Append("select * from taxslab where f_year=? And t_year=? order by incomefrom");
                cmd1.CommandText = sb.ToString();

                cmd1.Parameters.Clear();

                cmd1.Parameters.Add("@FromYear", OleDbType.Integer);
                cmd1.Parameters.Add("@ToYear", OleDbType.Integer);

                // Here f_year comes from mFromPeriod and t_year from mToPeriod, each by their
                // first four digits. CalculateIncomeTax_1415 instead derives both from mToPeriod.
                cmd1.Parameters["@FromYear"].Value = Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4));
                cmd1.Parameters["@ToYear"].Value = Convert.ToInt32(mToPeriod.ToString().Substring(0, 4));

                objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (objReader.HasRows == true)
                {
                    objReader.Read();
                    minTxbl = Conversion.Val(objReader["IncomeFrom"].ToString());
                    // Same slab walk as CalculateIncomeTax_1415. The part of income in each slab,
                    // capped at the slab width, is taxed as (part + 1) * Rate / 100 and added to
                    // TaxAmt.
                    while (minTxbl <= EmpIncome)
                    {
                        TmpIncome1 = EmpIncome - minTxbl;
                        if (TmpIncome1 > (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString()))))
                        {
                            TmpIncome1 = (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString())));
                        }
                        if (this.Woman == true && this.SeniorCitizen == false && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            // Flooring at -1 makes the +1 below give zero tax when the deduction
                            // exceeds the slab share. For example, 20000 - 30000 becomes -1, and
                            // (-1 + 1) * rate is 0.
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 30000));
                        }
                        if (this.SeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 80000));
                        }
                        if (this.Woman == true && this.SeniorCitizen == false && Conversion.Val(objReader["IncomeTo"].ToString()) == 150000 && this.SeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) == 150000))
                        {

                            TmpIncome1 = (TmpIncome1 + 1) * 0 / 100;
                        }
                        else
                        {
                            TmpIncome1 = (TmpIncome1 + 1) * Conversion.Val(objReader["Rate"].ToString()) / 100;
                        }
                        // Eligible is one below the last slab's start, and temp is the tax before
                        // that slab. Together they bound the surcharge below.
                        Eligible = Conversion.Val(objReader["Incomefrom"].ToString()) - 1;
                        temp = TaxAmt;
                        pCess = Conversion.Val(objReader["Rate"].ToString());

                        TaxAmt += TmpIncome1;
                        pSurChrg = Conversion.Val(objReader["Surcharge"].ToString());
                        pECess = Conversion.Val(objReader["Cess"].ToString());
                        pHCess = Conversion.Val(objReader["HCess"].ToString());
                        if (objReader.Read())
                        {
                            minTxbl = Conversion.Val(objReader["Incomefrom"].ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    // NRIFlag "Y" stores a TaxAmt of 0, so the surcharge and cess blocks are
                    // skipped.
                    if ((NRIFlag == "Y"))
                    {
                        TaxAmt = 0;
                        pCess = 0;
                    }
                    pCess = (pCess + (pCess * pSurChrg / 100));

                    pCess = pCess + ((pECess + pHCess) * pSurChrg / 100);

                    Taxtab.Add("TaxAmt", Math.Round(TaxAmt, MidpointRounding.AwayFromZero));
                    if ((TaxAmt > 0))
                    {
                        if ((pSurChrg > 0))
                        {
                            if ((pSurChrg > 0))
                            {
                                // The surcharge is the lower of the full rate on TaxAmt and the
                                // income above the top slab's start less that slab's tax, for
                                // example min(130000, 10000 - 3000) = 7000. There is no add-back
                                // here.
                                SurChrgAmt = Math.Round(Math.Min(TaxAmt * pSurChrg / 100, EmpIncome - Eligible - (TaxAmt - temp)), MidpointRounding.AwayFromZero);
                                Taxtab.Add("SurchargeAmt", Math.Round(SurChrgAmt, MidpointRounding.AwayFromZero));
                            }
                        }
                    }

                    if ((TaxAmt > 0))
                    {
                        if (((pECess + pHCess) > 0))
                        {
                            if (((pECess + pHCess) > 0))
                            {
                                // Each cess is charged on tax plus surcharge and rounded on its
                                // own before the two are summed.
                                CessAmt = Math.Round((TaxAmt + SurChrgAmt) * pECess / 100, MidpointRounding.AwayFromZero);
                                HCessAmt = Math.Round((TaxAmt + SurChrgAmt) * pHCess / 100, MidpointRounding.AwayFromZero);
                                Taxtab.Add("CessAmt", (CessAmt + HCessAmt));
                            }
                        }
                    }


                }
                objReader.Close();
              
                return Taxtab;

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return Taxtab;

            }
            finally
            {
            }
        }

        /// <summary>
        /// Same flow as CalculateIncomeTax, with maxExmp fixed at 500000 and three deductions on
        /// the slab ending there. The deductions are 10000 for women who are neither senior nor
        /// super senior, 70000 for seniors who are not super senior, and 320000 for super seniors.
        /// No rebate is applied.
        /// </summary>
        public Hashtable CalculateIncomeTax_1112(double EmpIncome, int mFromPeriod, int mToPeriod)
        {

            sb = new StringBuilder();
            DbDataReader objReader;

            double TaxAmt = 0;
            double TmpIncome1 = 0;
            double pECess = 0;
            double temp = 0;
            double pCess = 0;
            double pSurChrg = 0;
            double pHCess = 0;
            double maxExmp = 0;
            double minTxbl = 0;
            double SurChrgAmt = 0;
            double CessAmt = 0;
            double HCessAmt = 0;
            double Eligible = 0;
            Hashtable htTax = new Hashtable();

            BraneBex.GetCommand(ref cmd1);
            maxExmp = 500000;

            try
            {
                sb.Remove(0, sb.Length);
                sb.Append("select * from taxslab where f_year=? And t_year=? order by incomefrom");
                cmd1.CommandText = sb.ToString();

                cmd1.Parameters.Clear();

                cmd1.Parameters.Add("@FromYear", OleDbType.Integer);
                cmd1.Parameters.Add("@ToYear", OleDbType.Integer);

                // The slab set is keyed as in CalculateIncomeTax: f_year from mFromPeriod and
                // t_year from mToPeriod.
                cmd1.Parameters["@FromYear"].Value = Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4));
                cmd1.Parameters["@ToYear"].Value = Convert.ToInt32(mToPeriod.ToString().Substring(0, 4));

                objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (objReader.HasRows == true)
                {
                    objReader.Read();
                    minTxbl = Conversion.Val(objReader["IncomeFrom"].ToString());
                    while (minTxbl <= EmpIncome)
                    {
                        TmpIncome1 = EmpIncome - minTxbl;
                        if (TmpIncome1 > (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString()))))
                        {
                            TmpIncome1 = (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString())));
                        }
                        if (this.Woman == true && this.SeniorCitizen == false && this.SuperSeniorCitizen == false && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 10000));
                        }
                        if ((this.SeniorCitizen == true && this.SuperSeniorCitizen == false) && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            // At most one of these deductions applies for a given set of flags,
                            // since their SeniorCitizen and SuperSeniorCitizen tests differ.
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 70000));
                        }
                        if (this.SeniorCitizen == true && this.SuperSeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 320000));
                        }
                        if (this.Woman == true && this.SeniorCitizen == false && Conversion.Val(objReader["IncomeTo"].ToString()) == 180000 && (this.SeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) <= 180000)))
                        {

                            TmpIncome1 = (TmpIncome1 + 1) * 0 / 100;
                        }
                        else
                        {
                            // For example, with a 10% slab starting at 500001 and income 560000,
                            // the part is 59999 and the slab tax is (59999 + 1) * 10 / 100 = 6000.
                            TmpIncome1 = (TmpIncome1 + 1) * Conversion.Val(objReader["Rate"].ToString()) / 100;
                        }
                        Eligible = Conversion.Val(objReader["Incomefrom"].ToString()) - 1;
                        temp = TaxAmt;
                        pCess = Conversion.Val(objReader["Rate"].ToString());

                        TaxAmt += TmpIncome1;
                        pSurChrg = Conversion.Val(objReader["Surcharge"].ToString());
                        pECess = Conversion.Val(objReader["Cess"].ToString());
                        pHCess = Conversion.Val(objReader["HCess"].ToString());
                        if (objReader.Read())
                        {
                            minTxbl = Conversion.Val(objReader["Incomefrom"].ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    // NRIFlag "Y" zeroes TaxAmt, so only a TaxAmt of 0 is stored and surcharge and
                    // cess are skipped.
                    if ((NRIFlag == "Y"))
                    {
                        TaxAmt = 0;
                        pCess = 0;
                    }
                    pCess = (pCess + (pCess * pSurChrg / 100));

                    pCess = pCess + ((pECess + pHCess) * pSurChrg / 100);

                    Taxtab.Add("TaxAmt", Math.Round(TaxAmt, MidpointRounding.AwayFromZero));
                    if ((TaxAmt > 0))
                    {
                        if ((pSurChrg > 0))
                        {
                            if ((pSurChrg > 0))
                            {

                                // Capped surcharge as in CalculateIncomeTax, using Eligible and
                                // temp from the last slab reached.
                                SurChrgAmt = Math.Round(Math.Min(TaxAmt * pSurChrg / 100, EmpIncome - Eligible - (TaxAmt - temp)), MidpointRounding.AwayFromZero);
                                Taxtab.Add("SurchargeAmt", Math.Round(SurChrgAmt, MidpointRounding.AwayFromZero));
                            }
                        }
                    }

                    if ((TaxAmt > 0))
                    {
                        if (((pECess + pHCess) > 0))
                        {
                            if (((pECess + pHCess) > 0))
                            {
                                CessAmt = Math.Round((TaxAmt + SurChrgAmt) * pECess / 100, MidpointRounding.AwayFromZero);
                                HCessAmt = Math.Round((TaxAmt + SurChrgAmt) * pHCess / 100, MidpointRounding.AwayFromZero);

                                Taxtab.Add("CessAmt", (CessAmt + HCessAmt));
                            }
                        }
                    }


                }
               objReader.Close();
                
                return Taxtab;

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return Taxtab;

            }
            finally
            {
            }
        }

        /// <summary>
        /// Same slab flow, with deductions of 50000 for seniors and 300000 for super seniors on the
        /// slab ending at 500000, and a rebate applied before surcharge and cess. RebateAmt comes
        /// in as the most rebate allowed. It leaves as the rebate applied, or 0 when mFinYear is
        /// before 1314 or income is over 500000.
        /// </summary>
        public Hashtable CalculateIncomeTax_1213(double EmpIncome, int mFromPeriod, int mToPeriod, string mFinYear, ref double RebateAmt)
        {

            sb = new StringBuilder();
            DbDataReader objReader=null;

            double TaxAmt = 0;
            double TmpIncome1 = 0;
            double pECess = 0;
            double temp = 0;
            double pCess = 0;
            double pSurChrg = 0;
            double pHCess = 0;
            double maxExmp = 0;
            double minTxbl = 0;
            double SurChrgAmt = 0;
            double CessAmt = 0;
            double HCessAmt = 0;
            double Eligible = 0;
            double tmprebate=0;
            Hashtable htTax = new Hashtable();
            BraneBex.GetCommand(ref cmd1);
                maxExmp = 500000;

            try
            {
                HRUserSetup.PayslipUserSetUp objGetData = new HRUserSetup.PayslipUserSetUp(mProvider);
                sb.Remove(0, sb.Length);
                sb.Append("select * from taxslab where f_year=? And t_year=? order by incomefrom");
                cmd1.CommandText = sb.ToString();

                cmd1.Parameters.Clear();

                cmd1.Parameters.Add("@FromYear", OleDbType.Integer);
                cmd1.Parameters.Add("@ToYear", OleDbType.Integer);

                cmd1.Parameters["@FromYear"].Value = Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4));
                cmd1.Parameters["@ToYear"].Value = Convert.ToInt32(mToPeriod.ToString().Substring(0, 4));

                objReader = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                if (objReader.HasRows == true)
                {
                    objReader.Read();
                    minTxbl = Conversion.Val(objReader["IncomeFrom"].ToString());
                    while (minTxbl <= EmpIncome)
                    {
                        TmpIncome1 = EmpIncome - minTxbl;
                        if (TmpIncome1 > (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString()))))
                        {
                            TmpIncome1 = (Conversion.Val(objReader["IncomeTo"].ToString()) - (Conversion.Val(objReader["incomefrom"].ToString())));
                        }
                        // Seniors who are not super senior and super seniors each reduce only the
                        // share of the slab whose IncomeTo is 500000.
                        if ((this.SeniorCitizen == true && this.SuperSeniorCitizen == false) && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 50000));
                        }
                        if (this.SeniorCitizen == true && this.SuperSeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) == maxExmp))
                        {
                            TmpIncome1 = Math.Max(-1, (TmpIncome1 - 300000));
                        }
                        if (this.Woman == true && this.SeniorCitizen == false && Conversion.Val(objReader["IncomeTo"].ToString()) == 200000 && (this.SeniorCitizen == true && (Conversion.Val(objReader["IncomeTo"].ToString()) <= 200000)))
                        {

                            TmpIncome1 = (TmpIncome1 + 1) * 0 / 100;
                        }
                        else
                        {
                            TmpIncome1 = (TmpIncome1 + 1) * Conversion.Val(objReader["Rate"].ToString()) / 100;
                        }
                        Eligible = Conversion.Val(objReader["Incomefrom"].ToString()) - 1;
                        temp = TaxAmt;
                        pCess = Conversion.Val(objReader["Rate"].ToString());

                        TaxAmt += TmpIncome1;
                        pSurChrg = Conversion.Val(objReader["Surcharge"].ToString());
                        pECess = Conversion.Val(objReader["Cess"].ToString());
                        pHCess = Conversion.Val(objReader["HCess"].ToString());
                        if (objReader.Read())
                        {
                            minTxbl = Conversion.Val(objReader["Incomefrom"].ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    if ((NRIFlag == "Y"))
                    {
                        TaxAmt = 0;
                        pCess = 0;
                    }
                    pCess = (pCess + (pCess * pSurChrg / 100));

                    pCess = pCess + ((pECess + pHCess) * pSurChrg / 100);
                    // Both year branches apply the same rule: from 1314 onward with income of at
                    // most 500000, the tax is cut by the rebate, capped at the tax. For example,
                    // tax 3000 with RebateAmt 5000 gives a rebate of 3000 and a tax of 0.
                    if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("1617"))
                    {
                        if (EmpIncome <= 500000)
                        {

                            RebateAmt = Math.Min(TaxAmt, RebateAmt);

                            TaxAmt = TaxAmt - Math.Min(TaxAmt, RebateAmt);
                            tmprebate = RebateAmt;
                        }
                    }
                    else if (Convert.ToInt32(mFinYear) >= Convert.ToInt32("1314"))
                    {

                        if (EmpIncome <=500000)
                        {
                            RebateAmt = Math.Min(TaxAmt, RebateAmt);

                            TaxAmt = TaxAmt - Math.Min(TaxAmt, RebateAmt);
                            tmprebate = RebateAmt;
                        }
                    }

                    // Because the rebate comes first, surcharge and cess are worked out on the
                    // reduced tax and are skipped when it reaches 0.
                    Taxtab.Add("TaxAmt", Math.Round(TaxAmt, MidpointRounding.AwayFromZero));
                    if ((TaxAmt > 0))
                    {
                        if ((pSurChrg > 0))
                        {
                            if ((pSurChrg > 0))
                            {
                                SurChrgAmt = Math.Round(Math.Min(TaxAmt * pSurChrg / 100, EmpIncome - Eligible - (TaxAmt - temp)), MidpointRounding.AwayFromZero);
                                Taxtab.Add("SurchargeAmt", Math.Round(SurChrgAmt, MidpointRounding.AwayFromZero));
                            }
                        }
                    }

                    if ((TaxAmt > 0))
                    {
                        if (((pECess + pHCess) > 0))
                        {
                            if (((pECess + pHCess) > 0))
                            {
                                CessAmt = Math.Round((TaxAmt + SurChrgAmt) * pECess / 100, MidpointRounding.AwayFromZero);
                                HCessAmt = Math.Round((TaxAmt + SurChrgAmt) * pHCess / 100, MidpointRounding.AwayFromZero);

                                Taxtab.Add("CessAmt", (CessAmt + HCessAmt));
                            }
                        }
                    }


                }
               objReader.Close();
                // RebateAmt is replaced only on a normal return and is not rounded here. After an
                // exception it keeps the value from the rebate step or the caller's input.
                RebateAmt = tmprebate;
                return Taxtab;

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                return Taxtab;

            }
            finally
            {
                // Closes the reader if an exception left it open.
                if (objReader != null)
                {
                    if (!objReader.IsClosed)
                    {
                        objReader.Close();
                    }
                }
            }
        }
    }
}
