/*
 * Builds display-ready loan tables for one employee's self-service screens from loan and
 * loan-transaction records. Both public methods get a shared command from BraneBex, fill its
 * positional parameters, run SQL through the IDatabase made in the constructor, then add computed
 * columns and rename columns to readable headers. When ESSDataFilter.LoanMnthYear is non-zero, it
 * acts as a start month: the summary keeps only loans taken from that month, and the ledger folds
 * earlier transactions into an opening balance. On any exception, both methods store it in
 * GlobalFunctions and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using TorriTix;
using SpineEssData;
using WebConnection;
using PelriZa.Interface;
using PelriZa.Factory;
using System.Data.Common;
using Microsoft.VisualBasic;

namespace BridaFen
{
    public class EmpLoan
    {
        /// <summary>
        /// Shared by both methods; each call refreshes it through BraneBex.GetCommand and clears
        /// its parameters before adding new ones.
        /// </summary>
        OleDbCommand cmd1;
        OleDbDataAdapter da;
        int mEmpCode;
        string mProvider = "";
        /// <summary>
        /// Every query in the class runs through this object, so it must be set by the constructor
        /// before either method is called.
        /// </summary>
        IDatabase objDB = null;

        public EmpLoan(string mProvider)
        {
            this.mProvider = mProvider;
            // The provider string passed in chooses which IDatabase the factory builds.
            objDB = GalroNor.CreateFactory(this.mProvider);
        }


        /// <summary>
        /// Returns one table with a row per loan for the given employee code, or null on failure;
        /// the parameter is used, not the field of the same name.
        /// </summary>
        public DataSet LoanSummary(int mEmpCode)
        {
            DataSet ds = new DataSet();
            BraneBex.GetCommand(ref cmd1);
            DbDataReader dr = null;
            StringBuilder str = new StringBuilder();
            DateTime? mLoanDate = null;
            try
            {
                // LoanMnthYear is read as yyyymm, with the year in the first four digits and the
                // month in the next two; for example, 202403 becomes "01-March-2024", the first
                // day of that month.
                if (ESSDataFilter.LoanMnthYear != 0)
                {
                    mLoanDate = Convert.ToDateTime("01-" + DateAndTime.MonthName(Convert.ToInt32(ESSDataFilter.LoanMnthYear.ToString().Substring(4, 2)), false) + "-" + ESSDataFilter.LoanMnthYear.ToString().Substring(0, 4));
                }
                    str.Append(" SELECT emploan.loan_no,LoanType.LoanDesc as LoanType, emploan.date_taken, emploan.loan_amt,");
                    str.Append(" emploan.bal_loan,emploan.ins_loan, emploan.int_amount,");
                    str.Append(" emploan.loan_code FROM emploan");
                    str.Append(" left join LoanType on LoanType.LoanTypeId = emploan.LoanTypeId");
                    // OLE DB placeholders are matched by position, so the parameters below must be
                    // added in the same order as the question marks.
                    str.Append(" Where emp_code=?");
                    if (mLoanDate != null)
                    {
                        str.Append(" and date_taken>=?");
                    }
                    cmd1.CommandText = str.ToString();
                    cmd1.Parameters.Clear();
                    cmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    cmd1.Parameters["@emp_code"].Value = mEmpCode;
                    if (mLoanDate != null)
                    {
                        cmd1.Parameters.Add("@date_taken", OleDbType.Date);
                        cmd1.Parameters["@date_taken"].Value = mLoanDate;
                    }

                    // The date parameter exists only when the filter is set, keeping the parameter
                    // count equal to the placeholder count.
                    ds = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                    DataColumn newCol = new DataColumn("ColName");

                    ds.Tables[0].Columns.Add(newCol);
                    // Ordinal 1 puts the loan name right after the loan number.
                    newCol.SetOrdinal(1);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // A single parameter object is reused for every row; only its value
                        // changes inside the loop.
                        cmd1.Parameters.Clear();
                        cmd1.Parameters.Add("@col_code", OleDbType.VarChar);
                        for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                        {
                            cmd1.CommandText = "Select col_name from Col_Mast Where col_code=?";
                            cmd1.Parameters["@col_code"].Value = ds.Tables[0].Rows[i]["loan_code"].ToString();
                            dr = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                            // The return value of Read is not checked, so a loan_code with no
                            // Col_Mast row makes the next line throw, and the whole summary
                            // returns null through the catch.
                            dr.Read();
                            ds.Tables[0].Rows[i]["ColName"] = dr["col_name"];
                            dr.Close();
                        }
                        // Headers are renamed only when rows exist, so an empty result keeps the
                        // raw column names, including the empty ColName column.
                        ds.Tables[0].Columns["loan_no"].ColumnName = "Loan No";
                        ds.Tables[0].Columns["ColName"].ColumnName = "Loan Name";
                        ds.Tables[0].Columns["LoanType"].ColumnName = "Loan Type";
                        ds.Tables[0].Columns["date_taken"].ColumnName = "Date";
                        ds.Tables[0].Columns["loan_amt"].ColumnName = "Loan Amt";
                        ds.Tables[0].Columns["bal_loan"].ColumnName = "Bal. Amt";
                        ds.Tables[0].Columns["ins_loan"].ColumnName = "Install Amt";
                        ds.Tables[0].Columns["int_amount"].ColumnName = "Interest Rate";
                      
                    }
                    // loan_code was needed only to look up names and is dropped in both the empty
                    // and non-empty cases.
                    ds.Tables[0].Columns.Remove("loan_code");
                    return ds;
                
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                ds = null;
                return null;
            }
            finally
            {
                // Closes a reader left open when an exception happened between ExecReader and
                // Close.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        } //loan summary for employee_ess

        /// <summary>
        /// Returns the transaction ledger of one loan with a running balance and a totals row, or
        /// null on failure.
        /// </summary>
        public DataSet LoanLedger(int mLoanNo)
        {
            DateTime? mLoanDate = null;
            // The same yyyymm-to-first-of-month conversion as in LoanSummary.
            if (ESSDataFilter.LoanMnthYear != 0)
            {
                mLoanDate = Convert.ToDateTime("01-" + DateAndTime.MonthName(Convert.ToInt32(ESSDataFilter.LoanMnthYear.ToString().Substring(4, 2)), false) + "-" + ESSDataFilter.LoanMnthYear.ToString().Substring(0, 4));
            }
         
            DbDataReader dr = null;
            StringBuilder str = new StringBuilder();
            BraneBex.GetCommand(ref cmd1);
            DataSet DS = new DataSet();
            DataColumn newCol, newCol1;
            DataView DataVw2 = new DataView();
            int cntr;
            float loanGiven = 0, balAmt = 0, intReapaid = 0, intProv = 0;
            try
            {

                // The loan number is always the first parameter, and the date, if present, the
                // second; the opening queries and the main query all rely on that order.
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@loan_no", OleDbType.Integer);
                cmd1.Parameters["@loan_no"].Value = mLoanNo;
                if (mLoanDate != null)
                {
                    str.Clear();
                    // Opening balance: the sum of G, C and P entries before the start date minus
                    // the sum of R and S entries before it; for example, G 10000 and C 500 less S
                    // 3000 starts the balance at 7500.
                    str.Append(" SELECT SUM(LoanTrans.Amt) AS Tot_Amt FROM LoanTrans ");
                    str.Append(" WHERE LoanTrans.entrytype IN ('G', 'C', 'P') ");
                    str.Append(" AND loantrans.loan_no = ? ");
                    str.Append(" AND LoanTrans.Dt < ? ");
                    cmd1.Parameters.Add("@Dt", OleDbType.Date);
                    cmd1.Parameters["@Dt"].Value = mLoanDate;
                    cmd1.CommandText = str.ToString();
                    dr = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // Conversion.Val of an empty string gives 0, so a null SUM, meaning no
                        // earlier entries, adds nothing.
                        balAmt += Convert.ToSingle(Conversion.Val(dr["Tot_Amt"] + ""));
                    }
                    dr.Close();

                    str.Clear();
                    str.Append(" SELECT SUM(LoanTrans.Amt) AS Tot_Amt FROM LoanTrans ");
                    str.Append(" WHERE LoanTrans.entrytype IN ('R', 'S') ");
                    str.Append(" AND loantrans.loan_no = ? ");
                    str.Append(" AND LoanTrans.Dt < ? ");
                    cmd1.CommandText = str.ToString();
                    // Reuses both parameters already on the command, since this query has the same
                    // placeholders.
                    dr = objDB.ExecReader(cmd1.CommandText, cmd1.Parameters);
                    if (dr.HasRows)
                    {
                        dr.Read();
                        balAmt -= Convert.ToSingle(Conversion.Val(dr["Tot_Amt"] + ""));
                    }
                    dr.Close();

                }
                str.Clear();
                // The entry-type label is built with iif, CASE or Decode to match the database;
                // any value other than 1 to 4 leaves the command text empty.
                switch (BraneBex.GDatabaseType)
                {
                    case 1: // Access
                        str.Append(" SELECT LoanTrans.Dt, LoanTrans.Amt, iif(LoanTrans.entrytype='G',");
                        str.Append(" 'Opening Balance',iif(LoanTrans.entrytype='R','Repaid Loan',");
                        str.Append(" iif(LoanTrans.entrytype='S','Salary Deduction',");
                        str.Append(" iif(LoanTrans.entrytype='C','int.Charged',");
                        str.Append(" iif(LoanTrans.entrytype='P','int.Provision')))))");
                        str.Append(" as Type,Entrytype, LoanTrans.Narration,");
                        // The empty literals create placeholder columns that the loop below fills.
                        // In this branch SalInt comes after Narration, while the other branches
                        // put it after Amt.
                        str.Append(" '' as loanGiven, '' as intAdj, LoanTrans.SalInt, '' as intRepaid,'' as IntProv FROM LoanTrans ");
                        str.Append(" WHERE loantrans.loan_no = ? ");
                        if (mLoanDate != null)
                        {
                            str.Append(" AND LoanTrans.Dt >= ? ");
                        }
                        str.Append(" ORDER BY LoanTrans.Dt asc ");
                        break;
                    case 2: // MSQL
                    case 4:
                        str.Append(" SELECT LoanTrans.Dt, LoanTrans.Amt, LoanTrans.SalInt, ");
                        str.Append(" CASE LoanTrans.entrytype ");
                        str.Append(" WHEN 'G' THEN 'Opening Balance' ");
                        str.Append(" WHEN 'R' THEN 'Repaid Loan' ");
                        str.Append(" WHEN 'S' THEN 'Salary Deduction'");
                        str.Append(" WHEN 'C' THEN 'int.Charged' ");
                        str.Append(" WHEN 'P' THEN 'int.Provision' END AS Type ,Entrytype, LoanTrans.Narration");
                        str.Append(" ,'' as loanGiven, '' as intAdj, '' as intRepaid,'' as IntProv FROM LoanTrans ");
                        str.Append(" WHERE loantrans.loan_no = ? ");
                        if (mLoanDate != null)
                        {
                            str.Append(" AND LoanTrans.Dt >= ? ");
                        }
                        str.Append(" order by LoanTrans.Dt asc ");
                        break;
                    case 3: // Oracle
                        str.Append(" SELECT LoanTrans.Dt, LoanTrans.Amt, LoanTrans.SalInt, Decode(LoanTrans.entrytype,'G',");
                        str.Append(" 'Opening Balance','R','Repaid Loan','S','Salary Deduction','P',");
                        str.Append(" 'int.Provision','C','int.Charged') AS Type,entrytype ,LoanTrans.Narration");
                        str.Append(" ,'' as loanGiven, '' as intAdj, '' as intRepaid,'' as IntProv FROM LoanTrans");
                        str.Append(" WHERE loantrans.loan_no = ? ");
                        if (mLoanDate != null)
                        {
                            str.Append(" AND LoanTrans.Dt >= ? ");
                        }
                        str.Append(" ORDER BY LoanTrans.Dt asc ");
                        break;
                }
                cmd1.CommandText = str.ToString();
                DS = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                // Works on a copy, which can later be added to DS after its tables are cleared;
                // the unsorted view follows the query's date order, and the running balance
                // depends on that order.
                DataVw2.Table = DS.Tables[0].Copy();
                newCol = new DataColumn("BalanceAmt");
                newCol1 = new DataColumn("BalanceAmt1");

                DataVw2.Table.Columns.Add(newCol);
                DataVw2.Table.Columns.Add(newCol1);
                // Ordinal 9 puts Balance just before IntProv in every query layout, and
                // BalanceAmt1 stays last.
                newCol.SetOrdinal(9);

                for (cntr = 0; cntr < DataVw2.Count; cntr++)
                {
                    // G and C entries increase both the loan-given total and the balance.
                    if (DataVw2[cntr]["Entrytype"].ToString() == "G" || DataVw2[cntr]["Entrytype"].ToString() == "C")
                    {
                        DataVw2[cntr]["loanGiven"] = (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        loanGiven = loanGiven + (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        balAmt = balAmt + (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                    }
                    else if (DataVw2[cntr]["Entrytype"].ToString() == "R" || DataVw2[cntr]["Entrytype"].ToString() == "S" || DataVw2[cntr]["Entrytype"].ToString() == "I" || DataVw2[cntr]["Entrytype"].ToString() == "E")
                    {
                        DataVw2[cntr]["intRepaid"] = (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        intReapaid = intReapaid + (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        balAmt = balAmt - (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        if (DataVw2[cntr]["Entrytype"].ToString() == "E")
                        {
                            // For E entries, the SalInt amount is shown as the interest adjustment
                            // and added back to the balance.
                            DataVw2[cntr]["intAdj"] = (float)Conversion.Val(DataVw2[cntr]["SalInt"] + "");
                            balAmt = balAmt + (float)Conversion.Val(DataVw2[cntr]["SalInt"] + "");
                        }
                    }
                    // Balance is recorded before a provision is applied. For a P row of 200 on a
                    // balance of 7500, Balance shows 7500 and Closing Bal. shows 7700.
                    DataVw2[cntr]["BalanceAmt"] = balAmt;
                    if (DataVw2[cntr]["Entrytype"].ToString() == "P")
                    {
                        DataVw2[cntr]["IntProv"] = (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        intProv = intProv + (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                        balAmt = balAmt + (float)Conversion.Val(DataVw2[cntr]["Amt"] + "");
                    }
                    // For every type other than P, the closing balance equals the balance column.
                    DataVw2[cntr]["BalanceAmt1"] = balAmt;
                }

                // A blank spacer row goes first, then the totals row; the provision total is left
                // blank unless it is positive.
                AddRow(DataVw2.Table, "", "", "");
                AddRow(DataVw2.Table, loanGiven.ToString(), intReapaid.ToString(), intProv > 0 ? intProv.ToString() : "");

                // These columns only drive the computation and are removed before display.
                DataVw2.Table.Columns.Remove("Amt");
                DataVw2.Table.Columns.Remove("entrytype");
                DataVw2.Table.Columns.Remove("SalInt");

                DataVw2.Table.Columns["dt"].ColumnName = "Date";
                DataVw2.Table.Columns["Type"].ColumnName = "Deduction Type";
                DataVw2.Table.Columns["IntProv"].ColumnName = "Int.Provided";
                DataVw2.Table.Columns["loanGiven"].ColumnName = "Loan Given";
                DataVw2.Table.Columns["intAdj"].ColumnName = "Interest Adjustment";
                DataVw2.Table.Columns["intRepaid"].ColumnName = "Repaid";
                DataVw2.Table.Columns["BalanceAmt"].ColumnName = "Balance";
                DataVw2.Table.Columns["BalanceAmt1"].ColumnName = "Closing Bal.";
                // The result DataSet holds only the computed table, not the raw query result.
                DS.Tables.Clear();
                DS.Tables.Add(DataVw2.Table);
                return DS;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                DS = null;
                return null;
            }
            finally
            {
                if (dr != null)
                {
                    // Closes a reader left open when one of the opening-balance queries threw.
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        //loan ledger

        private void AddRow(DataTable dt, string mloanGiven, string mintRepaid, string mIntProv)
        {
            // Fills only the three total columns and leaves the rest of the row empty; a
            // NullReferenceException is swallowed, so the row is simply not added.
            try
            {
                DataRow dr = dt.NewRow();
                dr["loanGiven"] = mloanGiven;
                dr["intRepaid"] = mintRepaid;
                dr["IntProv"] = mIntProv;

                dt.Rows.Add(dr);
            }
            catch (NullReferenceException)
            {
            }
        }
    }
}
