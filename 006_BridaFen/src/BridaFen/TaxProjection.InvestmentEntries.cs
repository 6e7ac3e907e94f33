/*
 * Stores, loads, deletes and lists an employee's declared investment and perquisite entries in the
 * Expenses table, with each row identified by sr_no. Each entry kind has a long display name, and
 * GetInvestmentTags turns that name into the type and type_of_payment codes stored on the row,
 * plus an IsHouseLetOut flag for the two 80D kinds. AddPerks and ViewPerks share the instance
 * fields (date, narration, amounts, owner details, TSheet_StayingIn), so loading a row with
 * ViewPerks and then calling AddPerks with the same sr_no writes the loaded values back along with
 * any edits. The statements use '?' placeholders that OleDb binds by position, so each method adds
 * its parameters in exactly the order the placeholders appear. Errors are caught inside each
 * method and stored in GlobalFunctions.gException instead of being thrown, except PerksListReport,
 * which returns null.
 */
using TorriTix;
using PelriZa;
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using WebConnection;
using System.Data.Common;
using Microsoft.VisualBasic;
using System.Data.SqlClient;
using SpineEssData;

namespace BridaFen
{
    public partial class TaxProjection:EmpInfo 
    {

        /// <summary>
        /// Inserts a new Expenses row when mSrno is 0, or updates the row with that sr_no
        /// otherwise, using values taken from the instance fields. The main statement and the
        /// optional back-link update run in one transaction, so a failure in either leaves neither
        /// applied. Exceptions are not rethrown, so callers must check GlobalFunctions.gException
        /// to learn that the save failed.
        /// </summary>
        public void AddPerks(int mEmpCode, int mSrno)
        {
            // These start empty so that an investment name GetInvestmentTags does not recognise
            // stores empty codes rather than stale values.
            string Type = "";
            string TypeOfPayment = "";
            string StayingIn = "";
            string mHouseLetOut = "";
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // Zero selects insert mode. In insert mode the number the row is saved under is
                // only known after GetMaxID runs.
                if (mSrno == 0)
                {
                    //=====add record 

                    sb.Append(" INSERT INTO Expenses");
                    // The column list and the VALUES placeholders must stay in the same order as
                    // the parameters added below, because the '?' markers are matched by position
                    // and not by name.
                    sb.Append(" (emp_code, dt, type, type_of_payment, ");
                    sb.Append(" nar, WebDecAmt, stayingin, IsHouseLetOut, ");
                    sb.Append(" DocName, WebMadeAmt, HOwnerPan,");
                    sb.Append(" HOwnerName,HOwnerAdd1,HOwnerAdd2,HOwnerAdd3,HOwnerAdd4,LenderType, ");
                    sb.Append(" IsProjOnly, ");
                    sb.Append(" sr_no ) ");
                    sb.Append(" VALUES (?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ");
                    sb.Append(" ?) ");
                    // The new key is read from DbCommon.GetMaxID on Expenses.sr_no and overwrites
                    // mSrno. That value is then bound as the last parameter and is also used as
                    // RefSr_no when copying.
                    mSrno = WebConnection.DbCommon.GetMaxID("Expenses", "sr_no", Provider);


                }
                else //if mSrno is zero, it is a new entry, else an update.
                {
                    //=====update record 
                    sb.Append(" UPDATE Expenses SET ");
                    // The SET list follows the same column order as the INSERT, so one parameter
                    // list serves both statements. sr_no comes last here in the WHERE clause, just
                    // as it is the last inserted column.
                    sb.Append(" emp_code=?, dt=?, type=?, type_of_payment=?, ");
                    sb.Append(" nar=?, WebDecAmt=?, stayingin=?, IsHouseLetOut=?, ");
                    sb.Append(" DocName=?, WebMadeAmt=?, HOwnerPan=?, ");
                    sb.Append(" HOwnerName=?,HOwnerAdd1=?,HOwnerAdd2=?,HOwnerAdd3=?,HOwnerAdd4=?,LenderType=? ");
                    sb.Append(" ,IsProjOnly=? ");
                    sb.Append(" WHERE sr_no=? ");



                }


                mCmd1.CommandText = sb.ToString();
                // mCmd1 is shared with the other methods, so any parameters left over from an
                // earlier call are cleared before this statement's list is built.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@type", OleDbType.VarChar);
                mCmd1.Parameters.Add("@type_of_payment", OleDbType.VarChar);

                mCmd1.Parameters.Add("@nar", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WebDecAmt", OleDbType.Currency);
                mCmd1.Parameters.Add("@stayingin", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsHouseLetOut", OleDbType.VarChar);

                mCmd1.Parameters.Add("@DocName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WebMadeAmt", OleDbType.Currency);



                // The house-owner and lender parameters are nullable because blank values are
                // stored as NULL further down, not as empty strings.
                mCmd1.Parameters.Add("@HOwnerPan", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerPan"].IsNullable = true;
                mCmd1.Parameters.Add("@HOwnerName", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerName"].IsNullable = true;

                mCmd1.Parameters.Add("@HOwnerAdd1", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerAdd1"].IsNullable = true;

                mCmd1.Parameters.Add("@HOwnerAdd2", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerAdd2"].IsNullable = true;

                mCmd1.Parameters.Add("@HOwnerAdd3", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerAdd3"].IsNullable = true;

                mCmd1.Parameters.Add("@HOwnerAdd4", OleDbType.VarChar);
                mCmd1.Parameters["@HOwnerAdd4"].IsNullable = true;


                mCmd1.Parameters.Add("@LenderType", OleDbType.VarChar);
                mCmd1.Parameters["@LenderType"].IsNullable = true;

                mCmd1.Parameters.Add("@IsProjOnly", OleDbType.TinyInt);

                // This must stay the last parameter added, because sr_no is the last placeholder
                // in both the INSERT and the UPDATE.
                mCmd1.Parameters.Add("@sr_no", OleDbType.Integer);


                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                // The entry date comes from the instance field, which ViewPerks fills when a row
                // is loaded, and not from a method argument.
                mCmd1.Parameters["@dt"].Value = mWebInvestDate;

                // The current flag is seeded first because GetInvestmentTags only overwrites it
                // for the two 80D kinds. For "Deduction U/S 80D-Paid For Parents" it becomes "Y",
                // but for "Rent paid by employee" the value from mIsHouseLetOut is saved
                // unchanged.
                mHouseLetOut = mIsHouseLetOut; //Bug Fixing #41014: Rent Paid issue of 2020-21

                GetInvestmentTags(this.mInvType, ref Type, ref TypeOfPayment, ref mHouseLetOut);
                // Only rent-paid rows (type P, payment R) store where the employee stays. For
                // every other kind the column is saved empty.
                if (Type == "P" && TypeOfPayment == "R")
                {
                    // A value loaded by ViewPerks takes priority. The employee master record is
                    // read only when no row was loaded into this object first.
                    if (TSheet_StayingIn != null)
                    {
                        StayingIn = TSheet_StayingIn;
                    }
                    else
                    {
                        EmpInfo objEmpInfo = new EmpInfo(Provider);
                        objEmpInfo.CallFill_EmpInfo(mEmpCode);
                        // A null StayingIn on the employee record is stored as an empty string, so
                        // the column never receives a null here.
                        StayingIn = Convert.ToString(objEmpInfo.StayingIn == null ? "" : objEmpInfo.StayingIn);
                    }
                }
                else
                { StayingIn = ""; }
                mCmd1.Parameters["@type"].Value = Type;
                mCmd1.Parameters["@type_of_payment"].Value = TypeOfPayment;
                mCmd1.Parameters["@nar"].Value = this.mNarr;
                mCmd1.Parameters["@WebDecAmt"].Value = this.mWebAmt;
                mCmd1.Parameters["@stayingin"].Value = StayingIn;
                mCmd1.Parameters["@IsHouseLetOut"].Value = mHouseLetOut;
                mCmd1.Parameters["@DocName"].Value = this.mDocName;
                mCmd1.Parameters["@WebMadeAmt"].Value = this.WebMadeAmt;

                // Each optional text field is trimmed and then compared with empty, so a null
                // value or one made only of spaces becomes DBNull. For example, "  ABCDE  " is
                // saved as "ABCDE", and "   " is saved as NULL.
                if (Convert.ToString(this.HOwnerPan ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerPan"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerPan"].Value = Convert.ToString(this.HOwnerPan ?? "").Trim();

                if (Convert.ToString(this.HOwnerName ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerName"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerName"].Value = Convert.ToString(this.HOwnerName ?? "").Trim();

                if (Convert.ToString(this.HOwnerAdd1 ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerAdd1"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerAdd1"].Value = Convert.ToString(this.HOwnerAdd1 ?? "").Trim();

                if (Convert.ToString(this.HOwnerAdd2 ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerAdd2"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerAdd2"].Value = Convert.ToString(this.HOwnerAdd2 ?? "").Trim();

                if (Convert.ToString(this.HOwnerAdd3 ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerAdd3"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerAdd3"].Value = Convert.ToString(this.HOwnerAdd3 ?? "").Trim();

                if (Convert.ToString(this.HOwnerAdd4 ?? "").Trim() == string.Empty) mCmd1.Parameters["@HOwnerAdd4"].Value = DBNull.Value;
                else mCmd1.Parameters["@HOwnerAdd4"].Value = Convert.ToString(this.HOwnerAdd4 ?? "").Trim();

                if (Convert.ToString(this.LenderType ?? "").Trim() == string.Empty) mCmd1.Parameters["@LenderType"].Value = DBNull.Value;
                else mCmd1.Parameters["@LenderType"].Value = Convert.ToString(this.LenderType ?? "").Trim();



                // IsProjOnly marks rows that PerksListReport leaves out of every branch it
                // returns.
                mCmd1.Parameters["@IsProjOnly"].Value = this.IsProjOnly;
                mCmd1.Parameters["@sr_no"].Value = mSrno;
                // The transaction starts only after all parameters have their values, so a failure
                // while preparing the statement never leaves a transaction open.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // When the entry is a copy of an earlier declaration, the earlier row
                // (PreviousDecSrNo) gets RefSr_no set to this row's sr_no, inside the same
                // transaction. For example, copying row 120 into new row 305 sets RefSr_no to 305
                // on row 120.
                if (CallFromInvCopy == true)
                {
                    sb.Clear();
                    sb.Append(" UPDATE expenses SET RefSr_no=? WHERE sr_no=? ");
                    mCmd1.CommandText = sb.ToString();
                    // The parameter list is rebuilt for the two-placeholder statement, and
                    // RefSr_no is added first to match its position in the SQL.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@RefSr_no", OleDbType.Integer);
                    mCmd1.Parameters.Add("@sr_no", OleDbType.Integer);
                    mCmd1.Parameters["@RefSr_no"].Value = mSrno;
                    mCmd1.Parameters["@sr_no"].Value = this.PreviousDecSrNo;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);

            }
            catch (Exception ex)
            {
                // The error is recorded for the caller and the transaction is rolled back, which
                // undoes both the main write and the back-link.
                GlobalFunctions.gException = ex;
                objDB.RollbackTrans(true);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Deletes every Expenses row whose sr_no appears in a comma-separated list. Each delete
        /// runs as its own statement with no transaction, so the rows removed before an error stay
        /// removed.
        /// </summary>
        public void RemovePerks(string mSrNos)
        {
            int intCount = 0;
            string[] splitTheString = { "," };
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" DELETE from Expenses Where sr_no=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@sr_no", OleDbType.Integer);
                // RemoveEmptyEntries skips empty items caused by repeated or trailing commas. For
                // example, "12,,15," yields two deletes, for 12 and 15.
                String[] SrNoArray = mSrNos.Split(splitTheString, StringSplitOptions.RemoveEmptyEntries);
                for (intCount = 0; intCount < SrNoArray.Length; intCount++)
                {
                    // Convert.ToInt32 accepts surrounding spaces, so "12, 15" works. A non-numeric
                    // item throws, which ends the loop and records the exception in
                    // GlobalFunctions.gException.
                    mCmd1.Parameters["@sr_no"].Value = Convert.ToInt32(SrNoArray[intCount]);
                    // Only the parameter value changes between iterations, and the same command
                    // text is executed again for each number.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Loads one Expenses row by sr_no into the instance fields that AddPerks reads. If no row
        /// matches, the fields keep their previous values and no error is raised.
        /// </summary>
        public void ViewPerks(int mSrNo)
        {
            DbDataReader dr;
            int intCount = 0;
            string type = "";
            string typeofpayment = "";
            try
            {

                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT sr_no, emp_code, dt, type, type_of_payment, ");
                sb.Append(" nar, WebDecAmt, IsHouseLetOut, DocName, ");
                sb.Append(" WebMadeAmt, HOwnerPan, ");
                sb.Append(" HOwnerName,HOwnerAdd1,HOwnerAdd2,HOwnerAdd3,HOwnerAdd4,LenderType ");
                sb.Append(" ,stayingin, IsProjOnly ");
                sb.Append(" FROM Expenses ");
                sb.Append(" WHERE sr_no=? ");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@sr_no", OleDbType.Integer);
                mCmd1.Parameters["@sr_no"].Value = mSrNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first row is read, since sr_no selects a single record.
                if (dr.HasRows)
                {
                    dr.Read();
                    // The requested sr_no is kept on the object so that a later save can target
                    // the same row.
                    this.mSrNo = mSrNo;
                    this.mWebInvestDate = Convert.ToDateTime(dr["dt"]);
                    type = dr["type"].ToString();
                    typeofpayment = dr["type_of_payment"].ToString();
                    this.mNarr = dr["nar"].ToString();

                    // The stored codes are turned back into a display name. IsHouseLetOut is
                    // passed along because the two 80D kinds share the same type and payment codes
                    // and differ only in that flag.
                    this.mInvType = GetInvestmentName(type, typeofpayment, Convert.ToString(dr["IsHouseLetOut"]));
                    // Appending "" turns a database value into its text form before it is
                    // converted to a number.
                    this.mWebAmt = Convert.ToDouble(dr["WebDecAmt"] + "");
                    this.mDocName = dr["DocName"].ToString();
                    this.WebMadeAmt = Convert.ToDouble(dr["WebMadeAmt"] + "");

                    this.mIsHouseLetOut = Convert.ToString(dr["IsHouseLetOut"] + ""); //Added for HRA computation in rptemployee_tax_projection


                    this.HOwnerPan = Convert.ToString(dr["HOwnerPan"] + "").Trim();
                    this.HOwnerName = Convert.ToString(dr["HOwnerName"] + "").Trim();
                    this.HOwnerAdd1 = Convert.ToString(dr["HOwnerAdd1"] + "").Trim();
                    this.HOwnerAdd2 = Convert.ToString(dr["HOwnerAdd2"] + "").Trim();
                    this.HOwnerAdd3 = Convert.ToString(dr["HOwnerAdd3"] + "").Trim();
                    this.HOwnerAdd4 = Convert.ToString(dr["HOwnerAdd4"] + "").Trim();

                    this.LenderType = Convert.ToString(dr["LenderType"] + "").Trim();

                    // Storing the row's stayingin here means a following AddPerks reuses it
                    // instead of reading the employee master record.
                    this.TSheet_StayingIn = Convert.ToString(dr["stayingin"] + "").Trim();
                    // Conversion.Val returns 0 for an empty string, so a NULL IsProjOnly loads as
                    // 0.
                    this.IsProjOnly = Convert.ToByte(Conversion.Val(dr["IsProjOnly"] + ""));

                }
                dr.Close();

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Configures a SqlDataSource to list one employee's Expenses rows dated between two dates,
        /// inclusive, optionally limited to one entry kind. The caller's data source is changed in
        /// place, including its parameters, provider, connection string and select command.
        /// </summary>
        public void PerksList(ref SqlDataSource mSqlDataSource1, int mEmpCode, string mFromDate, string mToDate, string mFilterInvtype)
        {
            string type = "";
            string typeofpayment = "";
            string IsHouseLetOut = "";
            try
            {
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT sr_no, emp_code, dt, type, type_of_payment, ");
                sb.Append(" nar, WebDecAmt, decamt, WebMadeAmt, amt, IsHouseLetOut, DocName, stayingin, ");
                sb.Append(" ApproverRemark,IsSubmit ");
                // The three placeholders here are bound by the first three SelectParameters, which
                // are added in this same order.
                sb.Append(" FROM Expenses WHERE emp_code=? and dt>=? and dt<=? ");

                Parameter pEmpCode = new Parameter("@EmpCode", TypeCode.Int32, mEmpCode.ToString());
                // The dates are passed to the data source as strings typed DateTime, and the data
                // source converts them when the query runs.
                Parameter pFromDate = new Parameter("@FromDate", TypeCode.DateTime, mFromDate);
                Parameter pToDate = new Parameter("@ToDate", TypeCode.DateTime, mToDate);
                // Any parameters from a previous use of the data source are removed so that
                // positions line up with this query.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(pEmpCode);
                mSqlDataSource1.SelectParameters.Add(pFromDate);
                mSqlDataSource1.SelectParameters.Add(pToDate);

                // The value "All" skips filtering by entry kind. Any other value is looked up as a
                // display name.
                if (mFilterInvtype != "All")
                {
                    GetInvestmentTags(mFilterInvtype, ref type, ref typeofpayment, ref IsHouseLetOut);
                    sb.Append(" and type = ? and type_of_payment = ? ");
                    Parameter Type = new Parameter("@type", TypeCode.String, type);
                    Parameter TypeOfPayment = new Parameter("@typeofpayment", TypeCode.String, typeofpayment);
                    mSqlDataSource1.SelectParameters.Add(Type);
                    mSqlDataSource1.SelectParameters.Add(TypeOfPayment);

                    // For the two 80D kinds the type and payment codes alone do not tell them
                    // apart, so the flag is added as a third filter. For example, "Deduction U/S
                    // 80D-Paid For Parents" adds IsHouseLetOut = 'Y'.
                    if (type == "D" && typeofpayment == "D")
                    {
                        sb.Append(" and IsHouseLetOut = ? ");
                        mSqlDataSource1.SelectParameters.Add("@IsHouseLetOut", GlobalFunctions.SqlDbType(TypeCode.String), IsHouseLetOut);
                    }
                }
                // ORDER BY is appended last so that it follows every optional filter.
                sb.Append(" ORDER BY Dt ");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = Provider;

                mSqlDataSource1.SelectCommand = sb.ToString();
                // objDB.GetSqlDataSource receives the fully built data source as its final step.
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns one employee's Expenses rows in a date range as a DataTable, leaving out rows
        /// marked IsProjOnly. The mCallFor value chooses the shape of the query: "dec" returns
        /// declared amounts, "mde" returns made amounts, and any other value returns every row in
        /// range. Any exception returns null without setting GlobalFunctions.gException.
        /// </summary>
        public DataTable PerksListReport(int mEmpCode, string mFromDate, string mToDate, string mFilterInvtype, string mCallFor)
        {
            string type = "";
            string typeofpayment = "";
            string IsHouseLetOut = "";
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT sr_no, emp_code, dt, type, type_of_payment, ");
                sb.Append(" nar, WebDecAmt, decamt, WebMadeAmt, amt, IsHouseLetOut, DocName,IsHouseLetOut ");
                sb.Append(" FROM Expenses WHERE emp_code=? and dt>=? and dt<=? ");

                // This fragment is applied only to the first branch of the UNION. The second
                // branch, or the whole query when there is no UNION, gets the same conditions from
                // the filters appended further down.
                string mFirstFilter = " AND (IsProjOnly=0 or IsProjOnly IS NULL) ";
                if (mFilterInvtype != "All")
                {
                    GetInvestmentTags(mFilterInvtype, ref type, ref typeofpayment, ref IsHouseLetOut);
                    mFirstFilter += " and type = ? and type_of_payment = ? ";
                    if (type == "D" && typeofpayment == "D") mFirstFilter += " and IsHouseLetOut = ? ";
                }
                // For "dec", the first branch takes rows with a web-declared amount and no made
                // amount. The second branch adds rows whose WebDecAmt is 0 but whose decamt is set
                // and whose narration contains "Org. Dec Amt :", and reports decamt in the
                // WebDecAmt column. For example, WebDecAmt 0 with decamt 5000 appears with
                // WebDecAmt 5000.
                if (mCallFor == "dec")
                {
                    sb.Append(" and WebDecAmt <> 0 AND (WebMadeAmt=0 OR WebMadeAmt IS NULL) ");
                    sb.Append(mFirstFilter);
                    sb.Append(" UNION ");


                    sb.Append(" SELECT sr_no, emp_code, dt, type, type_of_payment, ");
                    sb.Append(" nar, decamt as WebDecAmt, decamt, WebMadeAmt, amt, IsHouseLetOut, DocName,IsHouseLetOut ");
                    sb.Append(" FROM Expenses WHERE emp_code=? and dt>=? and dt<=? ");

                    // No IsProjOnly or entry-kind conditions appear here, because the shared
                    // appends after this branch add them to this second SELECT.
                    sb.Append(" AND WebDecAmt = 0  AND decamt <> 0 and nar like '%Org. Dec Amt :%' AND (WebMadeAmt=0 OR WebMadeAmt IS NULL) ");
                }
                else if (mCallFor == "mde")
                {
                    // For "mde", the same pattern is used with made amounts. The second branch
                    // takes rows with WebMadeAmt 0, a non-zero amt and an "Org. Made Amt :"
                    // narration, and reports amt in the WebMadeAmt column.
                    sb.Append(" AND WebMadeAmt <> 0 AND (WebDecAmt=0 OR WebDecAmt IS NULL) ");
                    sb.Append(mFirstFilter);
                    sb.Append(" UNION ");


                    sb.Append(" SELECT sr_no, emp_code, dt, type, type_of_payment, ");
                    sb.Append(" nar, WebDecAmt, decamt, amt as WebMadeAmt, amt, IsHouseLetOut, DocName,IsHouseLetOut ");
                    sb.Append(" FROM Expenses WHERE emp_code=? and dt>=? and dt<=? ");

                    sb.Append(" AND WebMadeAmt = 0 AND amt<> 0 AND nar like '%Org. Made Amt :%' AND (WebDecAmt=0 OR WebDecAmt IS NULL) ");
                }
                // This condition ends the second UNION branch, or the single query when mCallFor
                // is neither value. Together with the fragment above, it keeps projection-only
                // rows out of every branch.
                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");


                // Parameters are added below in placeholder order: first-branch dates,
                // first-branch kind filter, second-branch dates, then the trailing kind filter.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@EmpCode"].Value = mEmpCode;
                mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDate);

                // Only the UNION forms have a second WHERE clause, and so a second set of employee
                // and date values. The "F" parameters bind the first-branch kind filter, which
                // sits before the second SELECT in the SQL.
                if (mCallFor == "dec" || mCallFor == "mde")
                {
                    if (mFilterInvtype != "All")
                    {
                        mCmd1.Parameters.Add("@typeF", OleDbType.VarChar).Value = type;
                        mCmd1.Parameters.Add("@typeofpaymentF", OleDbType.VarChar).Value = typeofpayment;
                        if (type == "D" && typeofpayment == "D")
                            mCmd1.Parameters.Add("@IsHouseLetOutF", OleDbType.VarChar).Value = IsHouseLetOut;
                    }
                    //Add New Parameter
                    mCmd1.Parameters.Add("@EmpCodeU", OleDbType.Integer);
                    mCmd1.Parameters.Add("@FromDateU", OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDateU", OleDbType.Date);
                    mCmd1.Parameters["@EmpCodeU"].Value = mEmpCode;
                    mCmd1.Parameters["@FromDateU"].Value = Convert.ToDateTime(mFromDate);
                    mCmd1.Parameters["@ToDateU"].Value = Convert.ToDateTime(mToDate);
                }



                // This trailing filter applies to the second branch, or to the single query.
                // Mapping the name a second time gives the same codes as before, because
                // GetInvestmentTags depends only on the name.
                if (mFilterInvtype != "All")
                {
                    GetInvestmentTags(mFilterInvtype, ref type, ref typeofpayment, ref IsHouseLetOut);
                    sb.Append(" and type = ? and type_of_payment = ? ");
                    mCmd1.Parameters.Add("@type", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@typeofpayment", OleDbType.VarChar);
                    mCmd1.Parameters["@type"].Value = type;
                    mCmd1.Parameters["@typeofpayment"].Value = typeofpayment;

                    if (type == "D" && typeofpayment == "D")
                    {
                        sb.Append(" and IsHouseLetOut = ? ");

                        mCmd1.Parameters.Add("@IsHouseLetOut", OleDbType.VarChar).Value = IsHouseLetOut;
                    }
                }

                // UNION output is sorted as a whole, first by payment code and then by date.
                sb.Append(" ORDER BY type_of_payment, dt ");

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // After the query, the inherited employee fields are filled for mEmpCode.
                CallFill_EmpInfo(mEmpCode);
                return dt;
            }
            catch (Exception)
            {
                // Returning null is the only sign of failure here, so callers must check for null
                // before using the result.
                dt = null;
                return null;
            }
        }

        /// <summary>
        /// Maps an entry display name to its stored type and type_of_payment codes. Matching is
        /// exact and case-sensitive. A name with no case leaves all three reference values as they
        /// were, which is why callers start them empty. Only the two 80D cases assign
        /// mIsHouseLetOut.
        /// </summary>
        public static void GetInvestmentTags(string mInvType, ref string mType, ref string mTypeOfPayment, ref string mIsHouseLetOut)
        {
            // Some display names share one code pair, so the pair alone cannot tell them apart.
            // For example, "Rent paid ( For HRA Exemption )" and "Rent paid by employee" both give
            // P/R, and "Deduction U/S 80CCF" and "Infrastructure Bond" both give B/I.
            switch (mInvType) //type type_of_payment
            {
                case "Investment U/S 80C":
                    mType = "M";
                    mTypeOfPayment = "I";
                    break;
                // P/R is the one pair for which AddPerks stores a stayingin value.
                case "Rent paid ( For HRA Exemption )":
                    mType = "P";
                    mTypeOfPayment = "R";
                    break;
                // Gives the same P/P pair as "P.T. Paid by employee" further down.
                case "P.T Paid Directly by You":
                    mType = "P";
                    mTypeOfPayment = "P";
                    break;
                case "Housing loan repayment ( Principle Amount Only. )":
                    mType = "P";
                    mTypeOfPayment = "H";
                    break;
                case "Housing loan interest payment ( as Loss )":
                    mType = "H";
                    mTypeOfPayment = "L";
                    break;
                // Both 80D names give D/D, and only the flag separates them: "N" for this one and
                // "Y" for the parents' case. PerksList and PerksListReport add the extra
                // IsHouseLetOut filter only for this pair.
                case "Deduction U/S 80D":
                    mType = "D";
                    mTypeOfPayment = "D";
                    mIsHouseLetOut = "N";
                    break;
                case "Deduction U/S 80D-Paid For Parents":
                    mType = "D";
                    mTypeOfPayment = "D";
                    mIsHouseLetOut = "Y";
                    break;
                case "Deduction U/S 80DD":
                    mType = "H";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80DDB":
                    mType = "M";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80E":
                    mType = "E";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80G":
                    mType = "G";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80GG":
                    mType = "R";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80U":
                    mType = "U";
                    mTypeOfPayment = "D";
                    break;
                case "Deduction U/S 80CCF":
                    mType = "B";
                    mTypeOfPayment = "I";
                    break;
                // Each code letter has meaning only together with its payment code. "G" also
                // appears here with "D" for 80G and with "E" for gift vouchers.
                case "Other Income reported by employee":
                    mType = "G";
                    mTypeOfPayment = "U";
                    break;
                case "Rajiv Gandhi Equity Saving Scheme 80CCG":
                    mType = "Q";
                    mTypeOfPayment = "D";
                    break;

                case "Deduction U/S 80CCD(2)":
                    mType = "S";
                    mTypeOfPayment = "D";
                    break;
                case "First HSG Loan Interest Ded.(80EE)":
                    mType = "L";
                    mTypeOfPayment = "D";
                    break;
                case "TDS on Other Income reported by employee":
                    mType = "H";
                    mTypeOfPayment = "U";
                    break;
                case "Deduction U/S 80CCD(1B)":
                    mType = "T";
                    mTypeOfPayment = "D";
                    break;
                case "Rent paid by employee":
                    mType = "P";
                    mTypeOfPayment = "R";
                    break;
                case "Rent paid by employer":
                    mType = "R";
                    mTypeOfPayment = "R";
                    break;
                case "Car expenses paid by employer":
                    mType = "P";
                    mTypeOfPayment = "M";
                    break;
                case "Infrastructure Bond":
                    mType = "B";
                    mTypeOfPayment = "I";
                    break;
                case "P.T. Paid by employee":
                    mType = "P";
                    mTypeOfPayment = "P";
                    break;
                case "Deduction U/S 80CCC":
                    mType = "C";
                    mTypeOfPayment = "D";
                    break;
                case "Accommodation Provided":
                    mType = "P";
                    mTypeOfPayment = "A";
                    break;
                // The vehicle entries use digit type codes, so compared values must stay strings.
                case "Vehicle Provided (First)":
                    mType = "1";
                    mTypeOfPayment = "V";
                    break;

                case "Driver Provided for First Vehicle":
                    mType = "1";
                    mTypeOfPayment = "D";
                    break;

                case "Vehicle Provided (Second)":
                    mType = "2";
                    mTypeOfPayment = "V";
                    break;

                case "Expenses incurred by employer on Second Vehicle":
                    mType = "3";
                    mTypeOfPayment = "V";
                    break;

                case "Vehicle Provided (Third)":
                    mType = "A";
                    mTypeOfPayment = "H";
                    break;

                case "Expenses incurred by employer on Third Vehicle":
                    mType = "2";
                    mTypeOfPayment = "E";
                    break;

                case "Hotel accommodation charges paid by employer":
                    mType = "3";
                    mTypeOfPayment = "E";
                    break;

                case "Expenses incurred on employee owned small car":
                    mType = "S";
                    mTypeOfPayment = "E";
                    break;

                case "Expenses incurred on employee owned big car":
                    mType = "B";
                    mTypeOfPayment = "E";
                    break;

                case "Expenses incurred on other vehicle":
                    mType = "O";
                    mTypeOfPayment = "E";
                    break;

                case "Free or concessional travel":
                    mType = "E";
                    mTypeOfPayment = "T";
                    break;

                case "Sweeper/Gardener expenses incurred by employer":
                    mType = "E";
                    mTypeOfPayment = "S";
                    break;

                case "Gas/Electricity expenses incurred by employer":
                    mType = "E";
                    mTypeOfPayment = "G";
                    break;

                case "Tour/Travel for holiday exp. incurred by employer":
                    mType = "H";
                    mTypeOfPayment = "T";
                    break;

                case "Taxable Free Meal":
                    mType = "M";
                    mTypeOfPayment = "E";
                    break;

                case "Taxable Ceremonial exp. incurred by employer":
                    mType = "C";
                    mTypeOfPayment = "E";
                    break;

                case "Gifts vouchers etc.":
                    mType = "G";
                    mTypeOfPayment = "E";
                    break;

                case "Taxable Credit card expenses":
                    mType = "F";
                    mTypeOfPayment = "E";
                    break;

                case "Taxable club expenses":
                    mType = "C";
                    mTypeOfPayment = "T";
                    break;

                case "Use of movable assets by employees":
                    mType = "A";
                    mTypeOfPayment = "U";
                    break;

                case "Transfer of assets to employees":
                    mType = "B";
                    mTypeOfPayment = "U";
                    break;

                case "Stock options (non-qualified options":
                    mType = "C";
                    mTypeOfPayment = "U";
                    break;

                case "Other benefits or amenities":
                    mType = "D";
                    mTypeOfPayment = "U";
                    break;

                case "Profits in lieu of salary as per 17(3)":
                    mType = "E";
                    mTypeOfPayment = "U";
                    break;

                case "Exemption":
                    mType = "F";
                    mTypeOfPayment = "U";
                    break;

                case "Other Income Elegible for Ded u/s 80L":
                    mType = "I";
                    mTypeOfPayment = "U";
                    break;

                case "Concessional Loan Interest":
                    mType = "I";
                    mTypeOfPayment = "L";
                    break;

                case "TDS Paid by Employer":
                    mType = "T";
                    mTypeOfPayment = "U";
                    break;

                case "Relief Under Section 89":
                    mType = "S";
                    mTypeOfPayment = "R";
                    break;

                case "TDS REFUND":
                    mType = "R";
                    mTypeOfPayment = "U";
                    break;

                case "Taxable LTA":
                    mType = "L";
                    mTypeOfPayment = "T";
                    break;
                case "Taxable Medical":
                    mType = "M";
                    mTypeOfPayment = "T";
                    break;
                // Gives A/D, which differs from "Vehicle Provided (Third)" (A/H) and "Use of
                // movable assets by employees" (A/U) only in the payment code.
                case "Tax Incentive for Affordable Housing for Ded U/S 80EEA":
                    mType = "A";
                    mTypeOfPayment = "D";
                    break;

                case "Tax incentives for electric vehicles for Ded U/S 80EEB":
                    mType = "B";
                    mTypeOfPayment = "D";
                    break;

                case "Interest on deposits in saving account for Ded U/S 80TTA":
                    mType = "V";
                    mTypeOfPayment = "D";
                    break;

                case "Donations/contribution made to a political party or an electoral trust":
                    mType = "P";
                    mTypeOfPayment = "D";
                    break;

                case "Interest on deposits in saving account for Ded U/S 80TTB":
                    mType = "W";
                    mTypeOfPayment = "D";
                    break;
            } // select case

        }

    }
}
