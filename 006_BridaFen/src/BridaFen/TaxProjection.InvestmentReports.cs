/*
 * Builds and runs the SQL behind the investment and deduction reports on the expenses table. It
 * produces sums of declared or made amounts for one employee and date range, detail lists for
 * grids and report datasets, and a fixed list of investment labels. Each query method resets the
 * shared sb builder and mCmd1 command, builds text with positional '?' placeholders, then adds
 * parameters in that same order and runs it through objDB. A callFrom or mProposedType argument
 * picks the summed column: decamt for declared figures, amt for made ones. Any exception is caught
 * and becomes null, an empty string, zero or a data source left as it was.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data.Sql;
using System.Web.Configuration;
using WebConnection;
using Microsoft.VisualBasic;
using TorriTix;
using System.Text;
using PelriZa;
using System.Data.OleDb;
using System.Data.Common;
using System.Security.Cryptography;
namespace BridaFen
{
    public partial class TaxProjection : EmpInfo
    {
        /// <summary>
        /// Returns one row per expense type among fifteen type codes paid as 'D', each with the
        /// summed amount for the employee between the two dates inclusive. Returns null if the
        /// command fails or either date string cannot be converted.
        /// </summary>
        public DataTable OtherSectionsReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            try
            {
                DataTable dataTable = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                string decMade = "";
                // Only the exact string "dec" sums the declared column decamt. Any other value,
                // null included, sums the made column amt.
                if (callFrom == "dec")
                {
                    decMade = "decamt";
                }
                else
                {
                    decMade = "amt";
                }
                sb = new StringBuilder();
                // decMade is one of two fixed column names, so splicing it into the text adds no
                // user input. The Section column is a constant empty string returned with every
                // row.
                sb.Append(" select   emp_code, Sum(" + decMade + ") as Amount ,type,type_of_payment ,'' as Section ");
                sb.Append(" FROM expenses ");
                // Only rows whose type is in this list and whose type_of_payment is 'D' are
                // summed. Rows paid any other way are left out even when the type matches.
                sb.Append(" where type in ('S','Q','D','H','M','E','G','R','L','U','V','W','A','B','P') and type_of_payment='D'  ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                // Entries flagged IsProjOnly are left out. A NULL flag counts the same as 0, so
                // older rows without the flag are kept.
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                // Grouping by type gives at most one row per type code, because emp_code is fixed
                // by the parameter and type_of_payment by the filter.
                sb.Append(" GROUP BY emp_code,type,type_of_payment");
                mCmd1.CommandText = sb.ToString();
                // OleDb binds '?' placeholders by position, not by name. The three Adds must stay
                // in the order employee, from date, to date to match the text above.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                // Convert.ToDateTime throws on a string it cannot parse. That lands in the catch
                // below and the method returns null.
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);
                // objDB returns a DataSet, and TorriTix.GlobalFunctions.getDataTable turns it into
                // the DataTable that is returned.
                dataTable = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dataTable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the summed amount of type 'C' entries paid as 'D' for the employee and date
        /// range, as a string. It returns an empty string when no entry matches or on any failure.
        /// </summary>
        public string Section80CCCReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            // The reader is declared outside the try so the finally block can close it on both the
            // normal and the error path.
            DbDataReader myReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                string TotalEntryAmount = "";
                string decMade = "";
                // As in the other report methods, "dec" sums decamt and any other value sums amt.
                if (callFrom == "dec")
                {
                    decMade = "decamt";
                }
                else
                {
                    decMade = "amt";
                }
                sb = new StringBuilder();
                sb.Append(" select emp_code, Sum(" + decMade + ") as Amount ");
                sb.Append(" FROM expenses ");
                sb.Append(" Where  type = 'C' AND type_of_payment ='D'  ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                // With emp_code fixed by the parameter, GROUP BY emp_code yields one row when
                // entries exist and no row at all when none match. So "no entries" shows up as an
                // empty result, not a zero.
                sb.Append(" GROUP BY emp_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);
                myReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myReader != null)
                {
                    if (myReader.HasRows)
                    {
                        // At most one row comes back, so the loop runs once or not at all. With
                        // several rows only the last would be kept.
                        while (myReader.Read())
                        {
                            // Interpolation turns a database NULL into an empty string. A sum of
                            // 1500.50 comes back as the text "1500.50", formatted by the current
                            // culture.
                            TotalEntryAmount = Convert.ToString($"{myReader["Amount"]}");
                        }
                    }
                }

                // An empty string means either no matching entries or a failed query; callers
                // cannot tell these apart.
                return TotalEntryAmount;
            }
            catch (Exception ex)
            {
                return "";
            }
            finally
            {
                // Closes the reader even when an exception was caught, so the connection behind it
                // is not left open. The IsClosed check avoids a second Close.
                if (myReader != null)
                {
                    if (!myReader.IsClosed)
                    {
                        myReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as Section80CCCReport, but it sums entries of type 'T' paid as 'D'. It
        /// returns the total as a string, or an empty string when nothing matches or on failure.
        /// </summary>
        public string Section80CCDReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            DbDataReader myReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                string TotalEntryAmount = "";
                string decMade = "";
                if (callFrom == "dec")
                {
                    decMade = "decamt";
                }
                else
                {
                    decMade = "amt";
                }
                sb = new StringBuilder();
                sb.Append(" select emp_code, Sum(" + decMade + ") as Amount ");
                sb.Append(" FROM expenses ");
                // Only the type code differs from Section80CCCReport; the payment filter 'D', the
                // date range and the IsProjOnly filter are the same.
                sb.Append(" Where type = 'T' AND type_of_payment ='D'  ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(" GROUP BY emp_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);
                myReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myReader != null)
                {
                    if (myReader.HasRows)
                    {
                        // One grouped row at most, so the last value read is the single total.
                        while (myReader.Read())
                        {
                            TotalEntryAmount = Convert.ToString($"{myReader["Amount"]}");
                        }
                    }
                }

                return TotalEntryAmount;
            }
            catch (Exception ex)
            {
                // Errors, including unparseable date strings, are reported the same way as "no
                // entries": an empty string.
                return "";
            }
            finally
            {
                if (myReader != null)
                {
                    if (!myReader.IsClosed)
                    {
                        myReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Sums entries of type 'L' paid as 'T' for the employee and date range, and returns the
        /// total as a string. It returns an empty string when nothing matches or on failure.
        /// </summary>
        public string LTAAmountReport(int mEmpCode, string mFromDate, string mToDate, string callFrom)
        {
            DbDataReader myReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                string TotalEntryAmount = "";
                string decMade = "";
                if (callFrom == "dec")
                {
                    decMade = "decamt";
                }
                else
                {
                    decMade = "amt";
                }

                sb = new StringBuilder();
                sb.Append(" select emp_code, Sum(" + decMade + ") as Amount ");
                sb.Append(" FROM expenses ");
                // Unlike the two section reports, the payment filter here is 'T', not 'D'. Type
                // 'L' rows paid as 'D' are counted by OtherSectionsReport instead.
                sb.Append(" Where type = 'L' AND type_of_payment ='T'  ");
                sb.Append(" AND  emp_code=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(" GROUP BY emp_code ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);
                myReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myReader != null)
                {
                    if (myReader.HasRows)
                    {
                        while (myReader.Read())
                        {
                            // The single grouped total; a NULL sum becomes an empty string through
                            // interpolation.
                            TotalEntryAmount = Convert.ToString($"{myReader["Amount"]}");
                        }
                    }
                }

                return TotalEntryAmount;
            }
            catch (Exception ex)
            {
                return "";
            }
            finally
            {
                if (myReader != null)
                {
                    if (!myReader.IsClosed)
                    {
                        myReader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Configures the passed SqlDataSource to list one employee's entries in the date range
        /// that carry a declared amount and no made amount. It does not run the query itself; the
        /// data source does so when a bound control asks for data.
        /// </summary>
        public void FillCopyInvestmentEntries(int mEmp_code, string pfromDate, string pToDate, ref SqlDataSource SqlDataSource1)
        {
            try
            {
                // This method builds its own text and parameters, so it does not call
                // BraneBex.GetCommand and leaves mCmd1 untouched.
                sb = new StringBuilder();
                sb.Append(" SELECT sr_no, emp_code, dt, type, ");
                sb.Append(" stayingin, IsHouseLetOut, type_of_payment , ");
                sb.Append(" nar, amt, decamt, WebDecAmt, WebMadeAmt, DocName, HOwnerPan, ");
                sb.Append(" HOwnerName, HOwnerAdd1, HOwnerAdd2, HOwnerAdd3, HOwnerAdd4, ");
                sb.Append(" LenderType, RefSr_no ");
                sb.Append(" FROM Expenses WHERE emp_code=? ");
                // The date conditions come from objDB.SearchFilter, which receives the column,
                // operator, placeholder and type, so each database gets its own comparison syntax.
                sb.Append(" AND " + objDB.SearchFilter("dt", ">=", "?", "DATE", true) + " ");
                sb.Append(" AND " + objDB.SearchFilter("dt", "<=", "?", "DATE", true) + " AND WebMadeAmt =0  ");
                // Rows come back sorted by type, then payment, then newest date first, so entries
                // of one investment kind appear together.
                sb.Append(" " + objDB.SearchFilter("refsr_no", "IS", "", "NULL", false) + " AND " + objDB.SearchFilter("decamt", "<>", "0", "INT", true) + " ORDER BY type, type_of_payment, dt DESC ");
                // The three select parameters are added in the order of the three '?'
                // placeholders: employee, from date, to date. The date strings are handed over as
                // text and converted by the data source as DateTime.
                Parameter pEmpCode = new Parameter("@EmpCode", TypeCode.Int32, mEmp_code.ToString());
                Parameter pFromDate = new Parameter("@FromDate", TypeCode.DateTime, pfromDate);
                Parameter pToDateParam = new Parameter("@ToDate", TypeCode.DateTime, pToDate);
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add(pEmpCode);
                SqlDataSource1.SelectParameters.Add(pFromDate);
                SqlDataSource1.SelectParameters.Add(pToDateParam);
                // Provider name and connection string are copied from this instance before
                // objDB.GetSqlDataSource receives the data source by reference.
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = Provider;
                SqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns a DataSet of entries joined to employee details, with optional filters for type
        /// and payment, attached document, date range and entry kind, plus a raw filter. Returns
        /// null on any failure.
        /// </summary>
        public DataSet GetTaxProjectionReport(string mFilter, string pType, string pTypeOfPayment, string pFromYear, string pToYear, string pAttachDoc, string pEntryType)
        {
            DataSet dataset = null;
            // The builder is created twice and then cleared; only the text appended after the
            // Clear call is used.
            sb = new StringBuilder();
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Clear();
                sb.Append(" SELECT Expenses.dt, empinfo.emp_t_code, empinfo.emp_name, Expenses.type, Expenses.type_of_payment, ");
                sb.Append(" Expenses.nar, Expenses.amt, Expenses.decamt,  Expenses.WebMadeAmt, Expenses.WebDecAmt,");
                sb.Append(" Expenses.stayingin, Expenses.IsHouseLetOut, Expenses.DocName, Expenses.HOwnerPan, ");
                sb.Append(" Expenses.HOwnerName, Expenses.HOwnerAdd1, Expenses.HOwnerAdd2, ");
                sb.Append(" Expenses.HOwnerAdd3, Expenses.HOwnerAdd4, Expenses.LenderType, Expenses.ApproverRemark ");
                // The statement has no WHERE keyword. Every condition below is joined with AND
                // onto the ON clause of the inner join, in the order the blocks are appended.
                sb.Append(" FROM Expenses  INNER JOIN empinfo on Expenses.emp_code=empinfo.emp_code ");
                // The type filter applies only when both pType and pTypeOfPayment are non-empty;
                // if only one is given, neither is used. The same test at the parameter step keeps
                // placeholders and parameters in step.
                if (pTypeOfPayment != "" && pType != "")
                {
                    sb.Append(" AND Type= ? and type_of_payment= ? ");
                }
                // "W" keeps entries with an attached document and "WO" keeps those without one.
                // Any other value applies no document filter.
                if (pAttachDoc == "W")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                        case (int)BraneBex.GetDatabaseType.PostgreeDB:
                            sb.Append(" AND DocName <>'' AND DocName IS NOT NULL ");
                            break;
                        // Oracle stores an empty string as NULL, so a NULL check alone covers both
                        // the empty and the missing document name there.
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" AND DocName IS NOT NULL ");
                            break;
                    }
                }
                if (pAttachDoc == "WO")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                        case (int)BraneBex.GetDatabaseType.PostgreeDB:
                            sb.Append(" AND ( DocName ='' OR DocName IS NULL ) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" AND DocName IS NULL ");
                            break;
                    }
                }
                // Both years must be given for the range to apply. The values are full date
                // strings passed to Convert.ToDateTime, and the range is inclusive at both ends.
                if (pFromYear != "" && pToYear != "")
                {
                    sb.Append(" AND ( dt >= ?  and dt <= ? ) ");
                }
                // "P" keeps entries with both a made and a declared amount and no web amounts. For
                // example, amt 5000 and decamt 6000 with both web amounts 0 passes; amt 0 does
                // not.
                if (pEntryType == "P")
                {
                    sb.Append(" AND (amt <> 0 AND decamt <> 0 AND WebDecAmt = 0 AND WebMadeAmt = 0) ");
                }
                // "W" keeps entries where every amount is zero, or where exactly one of WebDecAmt
                // and WebMadeAmt is non-zero. For example, WebDecAmt 1200 with WebMadeAmt 0
                // passes, but 1200 and 800 together does not.
                if (pEntryType == "W")
                {
                    sb.Append(" AND ((amt = 0 and decamt = 0 and WebDecAmt = 0 and WebMadeAmt = 0)  OR  ");
                    sb.Append(" (WebDecAmt <> 0 and WebMadeAmt = 0) OR (WebDecAmt = 0 and WebMadeAmt <> 0)) ");
                }
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                // mFilter is appended as raw SQL after the fixed conditions and gets no parameters
                // of its own, so it must start with its own AND and contain no '?'.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                mCmd1.Parameters.Clear();
                // Parameters are added only for the conditions added above and in the same order:
                // type, payment, then the two dates. This matches the positional placeholders.
                if (pTypeOfPayment != "" && pType != "")
                {
                    mCmd1.Parameters.Add("@Type", OleDbType.VarChar);
                    mCmd1.Parameters["@Type"].Value = pType;
                    mCmd1.Parameters.Add("@TypeOfPayment", OleDbType.VarChar);
                    mCmd1.Parameters["@TypeOfPayment"].Value = pTypeOfPayment;
                }
                if (pFromYear != "" && pToYear != "")
                {
                    mCmd1.Parameters.Add("@pFromYear", OleDbType.Date);
                    mCmd1.Parameters["@pFromYear"].Value = Convert.ToDateTime(pFromYear);
                    mCmd1.Parameters.Add("@pToYear", OleDbType.Date);
                    mCmd1.Parameters["@pToYear"].Value = Convert.ToDateTime(pToYear);
                }
                // ORDER BY must come last, after mFilter, so the newest entries by sr_no come
                // first.
                sb.Append(" ORDER BY sr_no DESC ");
                mCmd1.CommandText = sb.ToString();
                dataset = new DataSet();
                dataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dataset;
            }
            catch (Exception ex)
            {
                // A failed query, including an unparseable date string, returns null rather than
                // an empty DataSet.
                dataset = null;
                return null;
            }
        }
        /// <summary>
        /// Returns the fixed list of investment and perk labels, with "All" first. "All" is the
        /// same literal that PerksListRejectReport treats as "no type filter"; the other labels are
        /// the kind of value passed as mPaymentType to GetInvestmentTags.
        /// </summary>
        public static List<string> GetInvestmentNameList()
        {
            try
            {
                List<string> mInvestmentList = new List<string>();
                // The list order is the display order, and "All" must stay first as the no-filter
                // choice.
                mInvestmentList.Add("All");
                mInvestmentList.Add("Rent paid ( For HRA Exemption )");
                mInvestmentList.Add("Rent paid by employer");
                mInvestmentList.Add("Car expenses paid by employee");
                mInvestmentList.Add("Car expenses paid by employer");
                mInvestmentList.Add("Investment U/S 80C");
                mInvestmentList.Add("Infrastructure Bond");
                mInvestmentList.Add("P.T. Paid by employee");
                mInvestmentList.Add("Housing loan repayment ( Principle Amount Only. )");
                mInvestmentList.Add("Deduction U/S 80CCC");
                mInvestmentList.Add("Deduction U/S 80D");
                mInvestmentList.Add("Deduction U/S 80D-Paid For Parents");
                mInvestmentList.Add("Deduction U/S 80DD");
                mInvestmentList.Add("Deduction U/S 80DDB");
                mInvestmentList.Add("Deduction U/S 80E");
                mInvestmentList.Add("Deduction U/S 80G");
                mInvestmentList.Add("Deduction U/S 80GG");
                mInvestmentList.Add("Housing loan interest payment ( as Loss )");
                mInvestmentList.Add("Deduction U/S 80U");
                mInvestmentList.Add("Accommodation Provided");
                mInvestmentList.Add("Vehicle Provided (First)");
                mInvestmentList.Add("Driver Provided for First Vehicle");
                mInvestmentList.Add("Vehicle Provided (Second)");
                mInvestmentList.Add("Expenses incurred by employer on Second Vehicle");
                mInvestmentList.Add("Vehicle Provided (Third)");
                mInvestmentList.Add("Expenses incurred by employer on Third Vehicle");
                mInvestmentList.Add("Hotel accommodation charges paid by employer");
                mInvestmentList.Add("Expenses incurred on employee owned small car");
                mInvestmentList.Add("Expenses incurred on employee owned big car");
                mInvestmentList.Add("Expenses incurred on other vehicle");
                mInvestmentList.Add("Free or concessional travel");
                mInvestmentList.Add("Sweeper/Gardener expenses incurred by employer");
                mInvestmentList.Add("Gas/Electricity expenses incurred by employer");
                mInvestmentList.Add("Tour/Travel for holiday exp. incurred by employer");
                mInvestmentList.Add("Taxable Free Meal");
                mInvestmentList.Add("Taxable Ceremonial exp. incurred by employer");
                mInvestmentList.Add("Gifts,vouchers etc.");
                mInvestmentList.Add("Taxable Credit card expenses");
                mInvestmentList.Add("Taxable club expenses");
                mInvestmentList.Add("Use of movable assets by employees");
                mInvestmentList.Add("Transfer of assets to employees");
                mInvestmentList.Add("Stock options (non-qualified options)");
                mInvestmentList.Add("Other benefits or amenities");
                mInvestmentList.Add("Profits in lieu of salary as per 17(3)");
                mInvestmentList.Add("Exemption");
                mInvestmentList.Add("Other Income reported by employee");
                mInvestmentList.Add("Other Income Elegible for Ded u/s 80L");
                mInvestmentList.Add("TDS on Other Income reported by employee");
                mInvestmentList.Add("Concessional Loan Interest");
                mInvestmentList.Add("TDS Paid by Employer");
                mInvestmentList.Add("Relief Under Section 89");
                mInvestmentList.Add("TDS REFUND");
                mInvestmentList.Add("Taxable LTA");
                mInvestmentList.Add("Rajiv Gandhi Equity Saving Scheme 80CCG");
                mInvestmentList.Add("Deduction U/S 80CCD(2)");
                mInvestmentList.Add("First HSG Loan Interest Ded.(80EE)");
                mInvestmentList.Add("Deduction U/S 80CCD(1B)");
                mInvestmentList.Add("Taxable Medical");
                return mInvestmentList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the total made or declared amount of one investment kind for an employee between
        /// two dates. The label is turned into codes by GetInvestmentTags, and any failure returns
        /// 0.
        /// </summary>
        public double GetInvestmentUsedAmt(int mEmpCode, string mPaymentType, string mProposedType, DateTime FromDate, DateTime ToDate)
        {
            DbDataReader myReader = null;
            try
            {
                string mPaymentCode = "";
                string mTypeOfPayment = "";
                string mIsHouseLetOut = "";
                double mUsedAmt = 0;
                sb = new StringBuilder();
                // GetInvestmentTags fills the type code, payment code and let-out flag from the
                // label through the three ref strings. All three start empty in case it sets none
                // of them.
                GetInvestmentTags(mPaymentType, ref mPaymentCode, ref mTypeOfPayment, ref mIsHouseLetOut);
                BraneBex.GetCommand(ref mCmd1);
                sb.Clear();
                sb.Append(" SELECT");
                // "mde" sums the made column amt; any other value sums decamt.
                if (mProposedType == "mde")
                {
                    sb.Append(" SUM(amt) as TotalSum");
                }
                else
                {
                    sb.Append(" Sum(decamt) as TotalSum");
                }
                // Unlike the report methods, this query does not filter on IsProjOnly, so
                // projection-only entries are counted too.
                sb.Append(" FROM expenses ");
                // There is no GROUP BY, so the aggregate always returns exactly one row. If
                // nothing matches, that row holds NULL.
                sb.Append(" WHERE emp_code=? AND type=? AND type_of_payment=? ");
                sb.Append(" AND dt>=? AND dt<=? ");
                // The let-out condition is added only when both codes are "D", and it is appended
                // last. Its parameter must therefore be added after the two dates.
                if (mPaymentCode == "D" && mTypeOfPayment == "D")
                {
                    sb.Append(" AND IsHouseLetOut = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@type", OleDbType.VarChar);
                mCmd1.Parameters.Add("@type_of_payment", OleDbType.VarChar);
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@type"].Value = mPaymentCode;
                mCmd1.Parameters["@type_of_payment"].Value = mTypeOfPayment;
                mCmd1.Parameters["@FromDate"].Value = FromDate;
                mCmd1.Parameters["@ToDate"].Value = ToDate;
                if (mPaymentCode == "D" && mTypeOfPayment == "D")
                {
                    mCmd1.Parameters.Add("@IsHouseLetOut", OleDbType.VarChar).Value = mIsHouseLetOut;
                }
                myReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myReader != null)
                {
                    if (myReader.HasRows)
                    {
                        myReader.Read();
                        // Conversion.Val reads the leading number of the text and gives 0 for an
                        // empty string. A NULL sum (no matching rows) therefore becomes 0, and
                        // "2500.75" becomes 2500.75.
                        mUsedAmt = Conversion.Val($"{myReader["TotalSum"]}");
                    }
                    // The reader is closed on the normal path as well. The finally block only
                    // closes it if it is still open, for example after an exception.
                    myReader.Close();
                }

                return mUsedAmt;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                if (myReader != null)
                {
                    if (!myReader.IsClosed)
                        myReader.Close();
                }
            }
        }
        /// <summary>
        /// Returns the total rent of type 'P' paid as 'R' for an employee and date range. For each
        /// entry the office amount is used, or the web amount when the office amount is 0. Returns
        /// 0 when nothing matches or on failure.
        /// </summary>
        public double GetRentPaidAmt(int mEmpCode, string mProposedType, DateTime FromDate, DateTime ToDate)
        {
            DbDataReader myReader = null;
            try
            {
                double mUsedAmt = 0;
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Clear();
                sb.Append(" SELECT ");
                // Only these four database types add a select expression; the switch has no
                // default branch.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        if (mProposedType == "mde")
                        {
                            // Per row, amt is used unless it is 0, in which case WebMadeAmt is
                            // used. For example, rows (amt 0, WebMadeAmt 5000) and (amt 3000,
                            // WebMadeAmt 4000) give 5000 + 3000 = 8000.
                            sb.Append(" SUM( case when amt=0 then WebMadeAmt else amt  End) as TotalSum ");
                        }
                        else
                        {
                            // Same rule for declared figures: decamt, or WebDecAmt when decamt is
                            // 0.
                            sb.Append(" SUM( case when decamt=0 then WebDecAmt else decamt  End) as TotalSum ");
                        }

                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        if (mProposedType == "mde")
                        {
                            // Oracle uses DECODE for the same per-row fallback as the CASE
                            // expression above.
                            sb.Append(" SUM( DECODE(amt,'0',WebMadeAmt, amt)) TotalSum ");
                        }
                        else
                        {
                            sb.Append(" SUM( DECODE(decamt,'0',WebDecAmt, decamt)) TotalSum ");
                        }

                        break;
                }
                sb.Append(" FROM expenses WHERE emp_code=? ");
                // The rent type and payment codes are fixed literals, and, as in
                // GetInvestmentUsedAmt, IsProjOnly is not filtered.
                sb.Append(" and dt>=? and dt<=? and expenses.type='P' and expenses.type_of_payment='R' ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = FromDate;
                mCmd1.Parameters["@ToDate"].Value = ToDate;
                myReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (myReader != null)
                {
                    if (myReader.HasRows)
                    {
                        // The ungrouped SUM gives a single row, so the loop reads once. A NULL sum
                        // turns into 0 through Conversion.Val.
                        while (myReader.Read())
                        {
                            mUsedAmt = Conversion.Val($"{myReader["TotalSum"]}");
                        }
                    }
                    myReader.Close();
                }

                return mUsedAmt;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                if (myReader != null)
                {
                    if (!myReader.IsClosed)
                        myReader.Close();
                }
            }
        }

        /// <summary>
        /// Configures the passed SqlDataSource to list one employee's entries with employee details
        /// for a date range, optionally narrowed to declared or made entries. The query runs when a
        /// bound control asks for data.
        /// </summary>
        public void PerksEmpWiseList(ref SqlDataSource mSqlDataSource1, string mFromDt, string mToDt, string mProposedType, int mEmpCode)
        {
            try
            {
                StringBuilder mSql = new StringBuilder();
                // mCmd1 is prepared here but never used for this query; the text and parameters go
                // only to the data source.
                BraneBex.GetCommand(ref mCmd1);

                mSql.Append(" SELECT expenses.sr_no, expenses.emp_code, empinfo.emp_t_code, ");
                mSql.Append(" empinfo.emp_name, dt, type, type_of_payment, ");
                mSql.Append(" decamt, webdecamt, amt, WebMadeAmt, ");
                mSql.Append(" docname, expenses.nar, expenses.stayingin, expenses.HOwnerPan, expenses.ApproverRemark,IsHouseLetOut ");
                mSql.Append(" FROM expenses INNER JOIN empinfo ");
                mSql.Append(" ON expenses.emp_code = empinfo.emp_code ");
                // Placeholders here are named, built from objDB.getPrefix() plus a name. They must
                // match the names of the select parameters added below.
                mSql.Append(" WHERE expenses.emp_code= " + objDB.getPrefix() + "EmpCode AND dt >= " + objDB.getPrefix() + "dtfrom AND dt <= " + objDB.getPrefix() + "dtto ");
                if (mProposedType == "Declared")
                {
                    // "Declared" keeps entries with a non-zero decamt, or entries with no made
                    // amounts whose decamt equals webdecamt. An entry with all four amounts 0
                    // passes this test.
                    mSql.Append(" AND ( ( decamt = webdecamt AND amt=0 AND webmadeamt=0 ) OR  decamt <> 0 )  ");
                }
                else if (mProposedType == "Made")
                {
                    // "Made" mirrors the declared rule with amt and webmadeamt. Any value other
                    // than "Declared" or "Made" applies no amount filter.
                    mSql.Append(" AND ( ( amt = webmadeamt AND  decamt = 0 AND webdecamt = 0 ) OR  amt <> 0 ) ");
                }
                mSql.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                mSql.Append(" ORDER BY  type, type_of_payment,dt ");
                mSqlDataSource1.SelectCommand = mSql.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                // The date strings are passed as text with DbType.Date and converted by the data
                // source when the select runs.
                mSqlDataSource1.SelectParameters.Add("@EmpCode", DbType.Int32, Convert.ToString(mEmpCode));
                mSqlDataSource1.SelectParameters.Add("@dtfrom", DbType.Date, mFromDt);
                mSqlDataSource1.SelectParameters.Add("@dtto", DbType.Date, mToDt);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = Provider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Returns a DataSet of entries across employees in a date range where all four amount
        /// columns are zero or NULL. Optional filters narrow it by attached document, investment
        /// kind, a raw filter and employee status. Returns null on failure.
        /// </summary>
        public DataSet PerksListRejectReport(string mFromDt, string mToDt, string mPaymentType, string mProposedType, string mFilter, string WithDocFilter, string strEmpStatus)
        {
            try
            {
                StringBuilder mSql = new StringBuilder();
                System.Data.DataSet mExecVal = null;
                BraneBex.GetCommand(ref mCmd1);
                string mPaymentCode = "";
                string mTypeOfPayment = "";
                string mIsHouseLetOut = "";

                mSql.Append(" SELECT expenses.sr_no, expenses.emp_code, empinfo.emp_t_code, ");
                mSql.Append(" empinfo.emp_name, dt, type, type_of_payment, ");
                mSql.Append(" decamt, webdecamt, amt, WebMadeAmt, ");
                mSql.Append(" docname, expenses.nar, expenses.stayingin, expenses.HOwnerPan, expenses.ApproverRemark ,IsHouseLetOut  ");
                mSql.Append(" FROM expenses INNER JOIN empinfo ");
                mSql.Append(" ON expenses.emp_code = empinfo.emp_code ");
                // The date placeholders come first, so the two date parameters must be the first
                // ones added.
                mSql.Append(" WHERE dt >= ? and dt <= ? AND ");
                // An entry passes only if made, declared and both web amounts are all zero or
                // NULL, that is, it carries no amount on any side.
                mSql.Append(" ( WebMadeAmt=0 OR WebMadeAmt IS NULL ) AND ");
                mSql.Append(" ( Amt=0 OR Amt IS NULL ) AND ");
                mSql.Append(" ( WebDecAmt=0 OR WebDecAmt IS NULL ) AND ");
                mSql.Append(" ( DecAmt=0 OR DecAmt IS NULL ) ");
                // "Y" keeps entries with a document name, "N" those without one. Any other value
                // applies no document filter.
                if (WithDocFilter == "Y")
                {
                    mSql.Append(" AND ( expenses.DocName is not null AND expenses.DocName <> '' ) ");
                }
                else if (WithDocFilter == "N")
                {
                    mSql.Append(" AND ( expenses.DocName is  null OR expenses.DocName='' ) ");
                }

                // "All", the first label from GetInvestmentNameList, skips the type filter. Any
                // other label is turned into codes further down.
                if (mPaymentType != "All")
                {
                    mSql.Append(" AND Expenses.type = ? and Expenses.type_of_payment = ? ");
                }
                mSql.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                // mFilter is appended as raw text with no parameters. It sits after the type
                // placeholders but before the let-out and employee-status conditions.
                mSql.Append(mFilter);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDt", OleDbType.Date).Value = Convert.ToDateTime(mFromDt);
                mCmd1.Parameters.Add("@ToDt", OleDbType.Date).Value = Convert.ToDateTime(mToDt);

                // The type parameters are added after the two dates, matching where their
                // placeholders sit in the text.
                if (mPaymentType != "All")
                {
                    GetInvestmentTags(mPaymentType, ref mPaymentCode, ref mTypeOfPayment, ref mIsHouseLetOut);
                    mCmd1.Parameters.Add("@type", OleDbType.VarChar).Value = mPaymentCode;
                    mCmd1.Parameters.Add("@typeofpayment", OleDbType.VarChar).Value = mTypeOfPayment;
                    // The let-out condition and its parameter are added together, after the type
                    // pair. Text and parameter order stay aligned when both codes are "D".
                    if (mPaymentCode == "D" && mTypeOfPayment == "D")
                    {
                        mSql.Append(" and IsHouseLetOut = ? ");
                        mCmd1.Parameters.Add("@IsHouseLetOut", OleDbType.VarChar).Value = mIsHouseLetOut;
                    }
                }

                // SetEmployeeStatus receives both the command and the builder by reference, after
                // every other condition and parameter. Anything it adds therefore comes last in
                // both.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref mSql, strEmpStatus, "empinfo");

                // ORDER BY is appended only after all conditions, so rows are sorted by employee
                // code and then date.
                mSql.Append(" ORDER BY empinfo.emp_t_code, dt ");
                mCmd1.CommandText = mSql.ToString();
                mExecVal = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mExecVal;
            }
            catch (Exception ex)
            {
                // Any failure, including an unparseable date string or a failing GetInvestmentTags
                // call, returns null.
                return null;
            }
        }
    }
}
