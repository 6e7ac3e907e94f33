/*
 * Serves the home page's data for policy documents, daily polls, the thought of the day and login
 * session checks; each method builds SQL text with ? placeholders and runs it through the objDB
 * helper. The instance methods share the mCmd1 command and sb builder fields. PollOfTheDay and
 * PollResult load the poll id, text, option labels, vote counts and rounded percentages into class
 * fields, which callers read after the call. CheckPoll, UpdatePoll and TotalVoteCount work on the
 * PollTrans vote rows that UpdatePoll writes. The static session methods create their own database
 * object from a provider string and read or blank the UserInst value in EmpUserLogin. Most methods
 * swallow exceptions and return null, false, 0 or an empty string instead.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Web;
using PelriZa;

using TorriTix;
using WebConnection;

namespace BridaFen
{
    public partial class HomePageComp
    {
       /// <summary>
       /// Returns the policy documents of one type and subtype that the given employee may see,
       /// together with that employee's acceptance state. With empCode 0 it returns only the
       /// web-flagged documents. It first lists every matching document with its audience id lists,
       /// then runs one query per document and gathers the surviving rows into one DataSet, in
       /// OrderId descending order. Returns null when no query produced a table, or on any error.
       /// </summary>
       public DataSet CompanyPolicyDocs(string mDocType,string mDocSubType, int empCode)
        {
            DataSet dsDocs;
            int i = 0;
            string mGrds = "";
            string mBrnds = "";
            string mDpts = "";
            string mDsg = string.Empty;
            string mDiv = string.Empty;
            string mGrp = string.Empty;
            string mCat = string.Empty;
            string mUnit = string.Empty;
            // dsDoc holds each per-document result; ds collects the combined rows that are
            // returned.
            DataSet dsDoc = new DataSet();
            DataSet ds = new DataSet();
            try
            {
                // The command's Parameters collection is reused by both the listing query and
                // every per-document query, so it is cleared before each one is filled.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                dsDocs = new DataSet();
                sb.Append(" SELECT GradeIds, BranchIds, DeptIds, CompPolicyDocs.DocId, ");
                sb.Append(" DesigId, DivisionId, GroupId, CategoryId, UnitId ");
                // IsDocAccepted is 1 when a PolicyDocAcceptance row exists for this employee and
                // document, else 0; AccDatetime stays null for documents not yet accepted.
                sb.Append(", IsEmpAccRequire, Case When PolicyDocAcceptance.srno Is Not Null Then 1 Else 0 End IsDocAccepted,PolicyDocAcceptance.AccDatetime ");
                sb.Append(" FROM CompPolicyDocs ");
                // A left join keeps documents the employee has not accepted; the employee filter
                // sits in the join condition rather than the Where, so it does not drop those
                // rows.
                sb.Append(" Left Join PolicyDocAcceptance On PolicyDocAcceptance.DocId = CompPolicyDocs.DocId And Emp_code = ? ");
                // The always-true 1=1 lets every optional filter below start with And.
                sb.Append(" Where 1=1 ");
                // An empty string means no filter on type; subtype works the same way.
                if (mDocType != "")
                {
                    sb.Append(" And DocType = ? ");
                }
                if (mDocSubType != "")
                {
                    sb.Append(" And DocSubType = ? ");
                }
                sb.Append("  order by OrderId DESC");

                // Parameters are added in the order their ? placeholders appear: the employee code
                // from the join first, then type and subtype when present.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                mCmd1.Parameters["@empCode"].Value = empCode;
                if (mDocType != "")
                {
                    mCmd1.Parameters.Add("@DocType", OleDbType.VarChar);
                    mCmd1.Parameters["@DocType"].Value = mDocType;
                }
                if (mDocSubType != "")
                {
                    mCmd1.Parameters.Add("@DocSubType", OleDbType.VarChar);
                    mCmd1.Parameters["@DocSubType"].Value = mDocSubType;
                }
                mCmd1.CommandText = sb.ToString();
                dsDocs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (dsDocs != null)
                {
                    // Each document row drives one follow-up query, and i decides below whether
                    // that query's result starts the output set or is appended to it.
                    for (i = 0; i < dsDocs.Tables[0].Rows.Count; i++)
                    {
                        DataRow docRow = dsDocs.Tables[0].Rows[i];
                        // Each list column is read as text and trimmed; a null column converts to
                        // an empty string.
                        mGrds = Convert.ToString(docRow["GradeIds"]).Trim();
                        mBrnds = Convert.ToString(docRow["BranchIds"]).Trim();
                        mDpts = Convert.ToString(docRow["DeptIds"]).Trim();
                        mDsg = Convert.ToString(docRow["DesigId"]).Trim();
                        mDiv = Convert.ToString(docRow["DivisionId"]).Trim();
                        mGrp = Convert.ToString(docRow["GroupId"]).Trim();
                        mCat = Convert.ToString(docRow["CategoryId"]).Trim();
                        mUnit = Convert.ToString(docRow["UnitId"]).Trim();

                        // The two-quote literal '' marks a dimension with no ids, so its NOT IN
                        // filter is left out. For the single-id columns a value of 0 also counts
                        // as empty: DesigId 0 becomes '' and no designation filter is added.
                        if (mGrds == "") { mGrds = "''"; }
                        if (mBrnds == "") { mBrnds = "''"; }
                        if (mDpts == "") { mDpts = "''"; }
                        if (mDsg == string.Empty || mDsg == "0") { mDsg = "''"; }
                        if (mDiv == string.Empty || mDiv == "0") { mDiv = "''"; }
                        if (mGrp == string.Empty || mGrp == "0") { mGrp = "''"; }
                        if (mCat == string.Empty || mCat == "0") { mCat = "''"; }
                        if (mUnit == string.Empty || mUnit == "0") { mUnit = "''"; }

                        // A trailing comma is dropped so the list fits inside NOT IN, e.g. "4,9,"
                        // becomes "4,9".
                        if (mGrds.EndsWith(",")) { mGrds = mGrds.Substring(0, mGrds.Length - 1); }
                        if (mBrnds.EndsWith(",")) { mBrnds = mBrnds.Substring(0, mBrnds.Length - 1); }
                        if (mDpts.EndsWith(",")) { mDpts = mDpts.Substring(0, mDpts.Length - 1); }

                        // With a real employee the document is returned only if the employee
                        // passes the audience test; with empCode 0 only web-flagged documents are
                        // returned.
                        if (empCode != 0)
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT CompPolicyDocs.DocId, CompPolicyDocs.DocTitle, CompPolicyDocs.DocDesc, ");
                            sb.Append(" CompPolicyDocs.DocUrl,CompPolicyDocs.WebFlag, CompPolicyDocs.OrderId, CompPolicyDocs.DocType, CompPolicyDocs.DocSubType, ");
                            sb.Append(" CompPolicyDocs.gr_code, CompPolicyDocs.br_code, CompPolicyDocs.Dept, IsVisible, CompPolicyDocs.DocEntryDate ");
                            // Documents of type D carry event start and end dates, so those two
                            // columns are added only for that type. Because the type is fixed for
                            // the whole call, every per-document query still returns the same
                            // columns.
                            if (mDocType == "D")
                            {
                                sb.Append(" , CompPolicyDocs.EventStartDate, CompPolicyDocs.EventEndDate ");
                            }
                            // The acceptance flag and date read in the listing query are written
                            // into the select list as literals, so each returned row carries them;
                            // an unaccepted document gets an empty date string.
                            sb.Append(", IsEmpAccRequire , " + Convert.ToString(docRow["IsDocAccepted"]) + " IsDocAccepted, '" + Convert.ToString(docRow["AccDatetime"]) + "' Acceptancedate ");
                            // The employee row is joined to its department, grade and branch rows
                            // so that the employee's DeptId, GradeId and BranchId can be tested
                            // against the document's lists.
                            sb.Append(" FROM CompPolicyDocs, empinfo, empdept,empgrade,empbranch Where 1=1 ");
                            sb.Append(" and empinfo.dept = empdept.dept ");
                            sb.Append(" and empinfo.gr_code = empgrade.grade and empinfo.br_code = empbranch.branch  ");
                            // Each stored list names ids that are excluded from the document, and
                            // the employee passes a list when their id is not in it. For example,
                            // with BranchIds "3,5" an employee at branch 5 yields no row, so the
                            // document is left out.
                            if (mGrds != "''")
                            {
                                sb.Append(" And empgrade.GradeId not in (" + mGrds + ") ");
                            }
                            if (mBrnds != "''")
                            {
                                sb.Append(" And empbranch.BranchId not in (" + mBrnds + ") ");
                            }
                            if (mDpts != "''")
                            {
                                sb.Append(" And empdept.deptid not in (" + mDpts + ") ");
                            }
                            if (mDsg != "''")
                            {
                                // For the single-id columns an employee with a null value still
                                // passes, since in SQL a null compared with NOT IN alone would
                                // filter the row away.
                                sb.Append(" AND (empinfo.DesigId NOT IN (" + mDsg + ") OR empinfo.DesigId IS NULL) ");
                            }
                            if (mDiv != "''")
                            {
                                sb.Append(" AND (empinfo.DivisionId NOT IN (" + mDiv + ") OR empinfo.DivisionId IS NULL ) ");
                            }
                            if (mGrp != "''")
                            {
                                sb.Append(" AND (empinfo.GroupId NOT IN (" + mGrp + ") OR empinfo.GroupId IS NULL) ");
                            }
                            if (mCat != "''")
                            {
                                sb.Append(" AND (empinfo.CategoryId NOT IN (" + mCat + ") OR empinfo.CategoryId IS NULL) ");
                            }
                            if (mUnit != "''")
                            {
                                sb.Append(" AND (empinfo.UnitId NOT IN (" + mUnit + ") OR  empinfo.UnitID IS NULL) ");
                            }
                            if (mDocType != "")
                            {
                                sb.Append(" and DocType = ? ");
                            }
                            if (mDocSubType != "")
                            {
                                sb.Append(" and DocSubType = ? ");
                            }
                            // Ties the result to this employee and the current document id.
                            sb.Append(" and empinfo.emp_code=? And DocId=? ");
                        }
                        else
                        {
                            sb.Remove(0, sb.Length);
                            // Without an employee, only the title, description and URL of
                            // documents with WebFlag 1 are returned, with no audience test.
                            sb.Append(" Select DocTitle,DocDesc,DocUrl from CompPolicyDocs Where WebFlag=1  ");
                            if (mDocType != "")
                            {
                                sb.Append(" and DocType = ? ");
                            }
                            if (mDocSubType != "")
                            {
                                sb.Append(" and DocSubType = ? ");
                            }
                            sb.Append(" And DocId=? ");
                        }
                        sb.Append(" order by OrderId DESC ");

                        // The parameter order here is type, subtype, employee code, then document
                        // id, which matches the placeholders in both query forms.
                        mCmd1.Parameters.Clear();
                        if (mDocType != "")
                        {
                            mCmd1.Parameters.Add("@DocType", OleDbType.VarChar);
                            mCmd1.Parameters["@DocType"].Value = mDocType;
                        }
                        if (mDocSubType != "")
                        {
                            mCmd1.Parameters.Add("@DocSubType", OleDbType.VarChar);
                            mCmd1.Parameters["@DocSubType"].Value = mDocSubType;
                        }
                        if (empCode != 0)
                        {
                            mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                            mCmd1.Parameters["@empCode"].Value = empCode;
                        }
                        mCmd1.Parameters.Add("@DocId", OleDbType.Integer);
                        // The document id comes from the current row of the listing query and is
                        // always the last placeholder.
                        mCmd1.Parameters["@DocId"].Value = Convert.ToInt32(docRow["DocId"]);
                        mCmd1.CommandText = sb.ToString();

                        dsDoc.Tables.Clear();
                        dsDoc = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        // The first document's result becomes the output set and fixes its table
                        // and column layout; even an empty result keeps that layout for the rows
                        // appended later.
                        if (i == 0)
                        {
                            ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        else if (ds != null && dsDoc != null)
                        {
                            // For later documents only the first result row is copied, column by
                            // column and by position, which relies on every per-document query
                            // returning the same columns in the same order. A document whose query
                            // returns no rows, such as one the employee is excluded from, adds
                            // nothing.
                            DataRow newRow = ds.Tables[0].NewRow();
                            if (dsDoc.Tables[0].Rows.Count > 0)
                            {
                                for (int col = 0; col < dsDoc.Tables[0].Columns.Count; col++)
                                {
                                    newRow[col] = dsDoc.Tables[0].Rows[0][col];
                                }
                                ds.Tables[0].Rows.Add(newRow);
                            }
                        }
                    }
                }
                // When there were no documents, ds never received a table and null is returned,
                // the same as on an exception.
                if (ds.Tables.Count == 0)
                {
                    ds = null;
                    return null;
                }

                return ds;
            }
            catch (Exception objException)
            {
                ds = null;
                return null;
            }
            finally
            { }
       }
       /// <summary>
       /// Returns the poll running on the given date if the employee is in its audience, and null
       /// otherwise. It also loads the poll's text, option labels, counts and rounded percentages
       /// into the class fields.
       /// </summary>
       public DataSet PollOfTheDay(DateTime dt, int pEmpCode)
        {
            DataSet ds = new DataSet();
            double mTotVotes = 0;
            // These hold the poll's eight audience lists, which are turned below into
            // comma-wrapped form or left empty.
            string mGrds, mBrnds, mDpts, mDsg, mDiv, mGrp, mCat, mUnit;
            // valid starts false, so any path that skips the audience test returns null.
            bool valid = false;
            try
            {
                // GetMasterIds is called first with the employee code; the audience test below
                // compares the class fields GradeID, BranchID, DeptID, DesigId, DivisionId,
                // UnitID, CategoryID and GroupId.
                GetMasterIds(pEmpCode);
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                ds = new DataSet();
                sb.Append(" SELECT PollMast.PollId,PollMast.FromDate,PollMast.ToDate,");
                sb.Append(" PollMast.PollType,PollMast.PollText,PollMast.OptType1,");
                sb.Append(" PollMast.OptType2,PollMast.OptType3,PollMast.OptType4,");
                sb.Append(" OptVal1, OptVal2, OptVal3, OptVal4, ");
                sb.Append(" GradeIds,BranchIds,DeptIds,DesigIds,DivisionIds,GroupIds,CategoryIDs,UnitIds ");
                sb.Append(" FROM PollMast ");
                // Both placeholders take the same date, selecting polls whose range includes it,
                // with both bounds included.
                sb.Append(" Where PollMast.FromDate<=? and PollMast.ToDate>=?");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@FromDate"].Value = dt;
                mCmd1.Parameters["@ToDate"].Value = dt;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    valid = false;
                    // Only the first returned row is used. When no poll covers the date, reading
                    // row 0 throws and the method returns null from the catch.
                    mPollID = Convert.ToInt32(ds.Tables[0].Rows[0]["PollId"]);
                    mPollText = Convert.ToString(ds.Tables[0].Rows[0]["PollText"]);
                    mOptType1 = Convert.ToString(ds.Tables[0].Rows[0]["OptType1"]);
                    mOptType2 = Convert.ToString(ds.Tables[0].Rows[0]["OptType2"]);
                    mOptType3 = Convert.ToString(ds.Tables[0].Rows[0]["OptType3"]);
                    mOptType4 = Convert.ToString(ds.Tables[0].Rows[0]["OptType4"]);
                    mPollType = Convert.ToInt16(ds.Tables[0].Rows[0]["PollType"]);
                    // A null vote count is skipped because Convert.ToInt32 throws on DBNull.
                    if (ds.Tables[0].Rows[0]["OptVal1"] != DBNull.Value)
                    {
                        mOptVal1 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal1"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal2"] != DBNull.Value)
                    {
                        mOptVal2 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal2"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal3"] != DBNull.Value)
                    {
                        mOptVal3 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal3"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal4"] != DBNull.Value)
                    {
                        mOptVal4 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal4"]);
                    }
                    // A null list column converts to an empty string, which the steps below treat
                    // as "no restriction".
                    mGrds = Convert.ToString(ds.Tables[0].Rows[0]["GradeIds"]);
                    mBrnds = Convert.ToString(ds.Tables[0].Rows[0]["BranchIds"]);
                    mDpts = Convert.ToString(ds.Tables[0].Rows[0]["DeptIds"]);
                    mDsg = Convert.ToString(ds.Tables[0].Rows[0]["DesigIds"]);
                    mDiv = Convert.ToString(ds.Tables[0].Rows[0]["DivisionIds"]);
                    mGrp = Convert.ToString(ds.Tables[0].Rows[0]["GroupIds"]);
                    mCat = Convert.ToString(ds.Tables[0].Rows[0]["CategoryIDs"]);
                    mUnit = Convert.ToString(ds.Tables[0].Rows[0]["UnitIds"]);
                    // Wrapping a non-empty list in commas lets Contains find whole ids only. For
                    // example, "3,17" becomes ",3,17,", which contains ",17," but not ",7,", so id
                    // 7 is not mistaken for 17.
                    mGrds = (mGrds.Trim() == "" ? "" : "," + mGrds + ",");
                    mBrnds = (mBrnds.Trim() == "" ? "" : "," + mBrnds + ",");
                    mDpts = (mDpts.Trim() == "" ? "" : "," + mDpts + ",");
                    mDsg = (mDsg.Trim() == "" ? "" : "," + mDsg + ",");
                    mDiv = (mDiv.Trim() == "" ? "" : "," + mDiv + ",");
                    mGrp = (mGrp.Trim() == "" ? "" : "," + mGrp + ",");
                    mCat = (mCat.Trim() == "" ? "" : "," + mCat + ",");
                    mUnit = (mUnit.Trim() == "" ? "" : "," + mUnit + ",");
                    // The employee qualifies only when each of the eight lists is either empty or
                    // contains the employee's id for that dimension. A list that is set while the
                    // employee's id is empty fails the test.
                    if (((mGrds == "") || ((GradeID != "") && (mGrds != "") && (mGrds.Contains("," + GradeID + ","))))
                        && ((mBrnds == "") || ((BranchID != "") && (mBrnds != "") && (mBrnds.Contains("," + BranchID + ","))))
                        && ((mDpts == "") || ((DeptID != "") && (mDpts != "") && (mDpts.Contains("," + DeptID + ","))))
                        && ((mDsg == "") || ((DesigId != "") && (mDsg != "") && (mDsg.Contains("," + DesigId + ","))))
                        && ((mDiv == "") || ((DivisionId != "") && (mDiv != "") && (mDiv.Contains("," + DivisionId + ","))))
                        && ((mUnit == "") || ((UnitID != "") && (mUnit != "") && (mUnit.Contains("," + UnitID + ","))))
                        && ((mCat == "") || ((CategoryID != "") && (mCat != "") && (mCat.Contains("," + CategoryID + ","))))
                        && ((mGrp == "") || ((GroupId != "") && (mGrp != "") && (mGrp.Contains("," + GroupId + ",")))))
                    {
                        valid = true;
                    }
                    // A poll with all eight lists empty is open to every employee.
                    if (mGrds == "" && mBrnds == "" && mDpts == "" && mDsg == "" && mDiv == "" && mUnit == "" && mCat == "" && mGrp == "")
                    {
                        valid = true;
                    }
                }
                // The four counts are summed into a double, so each share below is a
                // floating-point division; for example 3, 1, 0 and 0 votes give a total of 4.
                mTotVotes = mOptVal1 + mOptVal2 + mOptVal3 + mOptVal4;
                try
                {
                    // Each percentage is the count over the total times 100, rounded to a whole
                    // number by Math.Round's default to-even rule. For example, 3 of 4 gives 75,
                    // and 1 of 8 gives 12.5, which rounds to 12.
                    mOpt1Per = Math.Round(Convert.ToDouble((mOptVal1 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt2Per = Math.Round(Convert.ToDouble((mOptVal2 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt3Per = Math.Round(Convert.ToDouble((mOptVal3 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt4Per = Math.Round(Convert.ToDouble((mOptVal4 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                // An employee outside the audience gets null even though the poll fields above
                // were already set.
                if (!valid)
                {
                    ds = null;
                }
                return ds;
            }
            catch (Exception objException)
            {
                ds = null;
                return null;
            }
            finally
            { }
       }
        
        /// <summary>
        /// Loads one poll by id into the same class fields as PollOfTheDay and recomputes its
        /// percentages, with no audience test. Returns true when this ran without an exception, and
        /// false otherwise, for example when reading the first row fails.
        /// </summary>
        public bool PollResult(int mPollID)
        {
            DataSet ds = new DataSet();
            double mTotVotes = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                ds = new DataSet();
                sb.Append(" SELECT PollMast.PollId,PollMast.FromDate,PollMast.ToDate,");
                sb.Append(" PollMast.PollType,PollMast.PollText,PollMast.OptType1,");
                sb.Append(" PollMast.OptType2,PollMast.OptType3,PollMast.OptType4,");
                sb.Append(" OptVal1, OptVal2, OptVal3, OptVal4 ");
                sb.Append(" FROM PollMast Where PollMast.PollId=?");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@PollId", OleDbType.Integer);
                mCmd1.Parameters["@PollId"].Value = mPollID;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {

                    mPollID = Convert.ToInt32(ds.Tables[0].Rows[0]["PollId"]);
                    mPollText = Convert.ToString(ds.Tables[0].Rows[0]["PollText"]);
                    mOptType1 = Convert.ToString(ds.Tables[0].Rows[0]["OptType1"]);
                    mOptType2 = Convert.ToString(ds.Tables[0].Rows[0]["OptType2"]);
                    mOptType3 = Convert.ToString(ds.Tables[0].Rows[0]["OptType3"]);
                    mOptType4 = Convert.ToString(ds.Tables[0].Rows[0]["OptType4"]);
                    mPollType = Convert.ToInt16(ds.Tables[0].Rows[0]["PollType"]);
                    if (ds.Tables[0].Rows[0]["OptVal1"] != DBNull.Value)
                    {
                        mOptVal1 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal1"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal2"] != DBNull.Value)
                    {
                        mOptVal2 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal2"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal3"] != DBNull.Value)
                    {
                        mOptVal3 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal3"]);
                    }
                    if (ds.Tables[0].Rows[0]["OptVal4"] != DBNull.Value)
                    {
                        mOptVal4 = Convert.ToInt32(ds.Tables[0].Rows[0]["OptVal4"]);
                    }
                }
                // Uses the same percentage rule as PollOfTheDay: each count over the total, times
                // 100, rounded to a whole number.
                mTotVotes = mOptVal1 + mOptVal2 + mOptVal3 + mOptVal4;
                try
                {
                    mOpt1Per = Math.Round(Convert.ToDouble((mOptVal1 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt2Per = Math.Round(Convert.ToDouble((mOptVal2 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt3Per = Math.Round(Convert.ToDouble((mOptVal3 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }
                try
                {
                    mOpt4Per = Math.Round(Convert.ToDouble((mOptVal4 / mTotVotes) * 100), 0);
                }
                catch (OverflowException e)
                { }

                return true;
            }
            catch (Exception objException)
            {
                return false;
            }
            finally
            { }
        }
        /// <summary>
        /// Counts the PollTrans rows for a poll; UpdatePoll adds one such row per vote. Returns 0
        /// when no row comes back or on any error.
        /// </summary>
        public int TotalVoteCount(int mpollid)
       {
           DbDataReader dr = null;
           int tVotes = 0;
           try
           {
               BraneBex.GetCommand(ref mCmd1);
               sb = new StringBuilder();
               sb.Append(" SELECT count(*) ");
               sb.Append(" FROM PollTrans Where PollId=?");

               mCmd1.CommandText = sb.ToString();
               mCmd1.Parameters.Clear();
               mCmd1.Parameters.Add("@PollId", OleDbType.Integer);
               mCmd1.Parameters["@PollId"].Value = mpollid;

               dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
               // count(*) yields one row; if none is read, tVotes stays 0.
               if (dr.HasRows)
               {
                   dr.Read();
                   tVotes = Convert.ToInt32(dr[0]);
               }
               dr.Close();
               return tVotes;
           }
           catch (Exception objException)
           {
               return 0;
           }
           finally
           {
               // The finally closes the reader when an exception left it open; on the normal path
               // it is already closed above.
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
        /// Tells whether the employee already has a PollTrans row for the poll. An error also gives
        /// false, which reads the same as "not found".
        /// </summary>
        public bool CheckPoll(int mpollid, int mempCode)
        {
            DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT * ");
                sb.Append(" FROM PollTrans Where PollId=? and emp_code=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@PollId", OleDbType.Integer);
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                mCmd1.Parameters["@PollId"].Value = mpollid;
                mCmd1.Parameters["@empCode"].Value = mempCode;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Close();
                    return true;
                }
                dr.Close();
                return false;
            }
            catch (Exception objException)
            {
                return false;
            }
            finally
            {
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
        /// Records one vote by adding 1 to the chosen option column of the poll row and then
        /// inserting the voter into PollTrans. Returns false for an unknown column name or any
        /// error, and true once both statements have run.
        /// </summary>
        public bool UpdatePoll(string selectedType, int pollid,int mEmpCode)
        {
            try
            {
                // mPollID is set before validation, so it holds pollid even when the vote is
                // rejected.
                mPollID = pollid;
                string[] mOptColumns = { "OptVal1", "OptVal2", "OptVal3", "OptVal4" };
                // A column name cannot be sent as a ? parameter, so selectedType goes into the SQL
                // text. It is accepted only if it matches one of the four option columns, ignoring
                // case: "optval2" passes, while "OptVal5" returns false before any query runs.
                if (!Array.Exists(mOptColumns, col => string.Equals(col, selectedType, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Update PollMast set ");
                sb.Append(selectedType);
                sb.Append("=");
                sb.Append(selectedType);
                sb.Append("+1");
                sb.Append(" Where PollMast.PollID=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@PollID", OleDbType.Integer);
                mCmd1.Parameters["@PollID"].Value = pollid;

               objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
               sb.Remove(0, sb.Length);                
               // The insert gives no column list, so its two values fill the table's columns in
               // their defined order; poll id is bound first and employee code second.
               sb.Append(" insert into polltrans values(?,?)");
               mCmd1.CommandText = sb.ToString();
               mCmd1.Parameters.Clear();
               mCmd1.Parameters.Add("@PollID", OleDbType.Integer);
               mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
               mCmd1.Parameters["@PollID"].Value = pollid;
               mCmd1.Parameters["@empCode"].Value = mEmpCode;

              
               objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception objException)
            {
                return false;
            }
            finally
            { }
        }
        /// <summary>
        /// Returns the thought text stored for a given day and month, ignoring the year. Returns an
        /// empty string when no row matches or an error occurs.
        /// </summary>
        public string ThoughtToday(int mDay, int mMonth)
        {
            string thought = "";
            DbDataReader dr = null;
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // Day and month are taken from tipDate with functions that differ by database:
                // day() and month() for types 1, 2 and 4, and to_char with 'dd' and 'mm' for type
                // 3. Any other type leaves the query text empty.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4://For MySql
                        sb.Append(" Select tiptext from ThoughtMast ");
                        sb.Append(" where day(tipDate)=? and month(tipDate)=?");
                        break;
                    case 3://For Oracle
                        sb.Append(" Select tiptext from ThoughtMast ");
                        sb.Append(" where to_char(tipDate,'dd')=? and to_char(tipDate,'mm')=?");
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mday",OleDbType.Integer);
                mCmd1.Parameters.Add("@mmonth",OleDbType.Integer);
                mCmd1.Parameters["@mday"].Value = mDay;
                mCmd1.Parameters["@mmonth"].Value = mMonth;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // When several dates share the day and month, only the first row is read.
                if (dr.HasRows)
                {
                    dr.Read();
                    thought = Convert.ToString(dr[0]);
                }
                else
                {
                    thought = "";
                }


                dr.Close();
                return thought;
            }
            catch (Exception objException)
            {
                return "";
            }
            finally
            {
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
        /// Return current running session of employee from EmpUserLogin
        /// </summary>
        /// <param name="mEmpCode">Employee code</param>
        /// <param name="mProvider">Database Provider</param>
        public static string GetSessionID(int mEmpCode, string mProvider)
        {
            // As a static method it cannot use the instance fields, so it declares its own command
            // here and creates its own database object from mProvider below.
            OleDbCommand mCmd1 = null;
            DbDataReader dr = null;
            string mSessionId = "";
            try
            {
                //Check emp code and DB provider
                if (mEmpCode == 0 || Convert.ToString(mProvider ?? "") == string.Empty)
                {
                    //Update log file path
                    GlobalFunctions.LogFilePath = HttpContext.Current.Server.MapPath("~/ErrorInfo/");
                    // A zero employee code or a missing provider is logged as an expired session
                    // and returns an empty id without querying.
                    GlobalFunctions.WriteLog("Session Expired.", "SessionExpire", "");
                    return string.Empty;
                }

                PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

                BraneBex.GetCommand(ref mCmd1);

                //Assign Query
                switch (BraneBex.GDatabaseType)
                {
                    // Type 2 reads with the WITH (NOLOCK) table hint, which is SQL Server syntax;
                    // types 3 and 4 use the plain query. Any other type leaves the command text
                    // unset.
                    case 2:
                        mCmd1.CommandText = "Select UserInst from EmpUserLogin WITH (NOLOCK) Where emp_code=?  ";
                        break;

                    //3 = Oracle,
                    //4 = MySQL
                    case 3:
                    case 4:
                        mCmd1.CommandText = "Select UserInst from EmpUserLogin Where emp_code=?  ";
                        break;
                }
                
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Returns the first row's UserInst, or an empty string when the employee has no
                // login row. The catch returns whatever was read before the error.
                if (dr.HasRows)
                {
                    dr.Read();
                    mSessionId = Convert.ToString(dr["UserInst"]);
                }

                dr.Close();

                //Return the assigned session id
                return mSessionId;
            }
            catch (Exception objException)
            {
                return mSessionId;
            }
            finally
            {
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
        /// Authenticate employee whether is a valid user or not.
        /// If user then authenticate with session id
        /// </summary>
        /// <param name="mEmpCode">Employee code</param>
        /// <param name="mProvider">Database Provider</param>
        /// <param name="mSessionId">Session Id</param>
        /// <param name="isPayUser">Is employee a pay user</param>
        public static bool GetSessionID(int mEmpCode, string mProvider, string mSessionId,bool isPayUser)
        {
            // Like the other overload, it is static and so builds its own command and database
            // object.
            OleDbCommand mCmd1 = null;
            DbDataReader dr = null;
            int mLoginCount = 0;
            try
            {
                //Check emp code and DB provider
                if (mEmpCode == 0 || Convert.ToString(mProvider ?? "") == string.Empty)
                {
                    //Update log file path
                    GlobalFunctions.LogFilePath = HttpContext.Current.Server.MapPath("~/ErrorInfo/");
                    // The same early exit as the other overload, but this one logs the session id
                    // and returns false.
                    GlobalFunctions.WriteLog("Session Expired for session id : " + mSessionId, "SessionExpire", "");
                    return false;
                }

                PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

                BraneBex.GetCommand(ref mCmd1);

                // Pay users are checked against users.userkey by user_code; other users against
                // EmpUserLogin.UserInst by emp_code. Both query forms take the employee code first
                // and the session id second, matching the parameter order below.
                if (isPayUser)
                {
                    mCmd1.CommandText = "Select userkey from users Where user_code=? And userkey=?  ";
                }
                else
                {
                    //Assign Query
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            mCmd1.CommandText = "Select UserInst from EmpUserLogin WITH (NOLOCK) Where emp_code=? And UserInst=?  ";
                            break;

                        //3 = Oracle,
                        //4 = MySQL
                        case 3:
                        case 4:
                            mCmd1.CommandText = "Select UserInst from EmpUserLogin Where emp_code=? And UserInst=?  ";
                            break;
                    }
                }
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@SessionId", OleDbType.VarChar);
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@SessionId"].Value = mSessionId;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                mLoginCount = 0;

                // Every matching row is counted. The check passes only with exactly one match, so
                // zero matches or two or more both give false.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        mLoginCount++;
                    }
                }

                dr.Close();

                if (mLoginCount == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception objException)
            {
                // Any error counts as a failed check.
                return false;
            }
            finally
            {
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
        /// Ends a session by blanking UserInst on every EmpUserLogin row that holds this session
        /// id. Errors from the update are swallowed, but CreateFactory runs before the try, so an
        /// error there reaches the caller.
        /// </summary>
        public static void ClearSessionID(string mSessionId, string mProvider)
        {
            OleDbCommand mCmd1 = null;

            //String so your provider can pass through
            PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // The update matches on the session id rather than an employee code, so it clears
                // the value for whichever employee holds it.
                mCmd1.CommandText = "Update EmpUserLogin set UserInst='' Where ( UserInst=? )";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SessionId", OleDbType.VarChar);
                mCmd1.Parameters["@SessionId"].Value = mSessionId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception objException)
            {
            }
            finally
            {
            }
        }
    }
}
