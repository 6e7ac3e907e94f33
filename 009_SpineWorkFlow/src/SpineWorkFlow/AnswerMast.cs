/*
 * Reads and writes AnswerMast rows, the possible answers to a question, through an IDatabase built
 * from the provider string given to the constructor. The public properties mirror one row:
 * SaveAnswerMast writes them out and CallFillAnswerMast loads them back. The other methods query
 * by question, by sheet, or by employee answers in EmpAnswer. Every method builds its SQL in the
 * shared StringBuilder and a command from WebConnection.BraneBex.GetCommand, then passes only its
 * text and parameters to objDB, so calls on one instance must not overlap.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.Common;
using PelriZa.Interface;

namespace SpineWorkFlow
{
    public class AnswerMast
    {
        /// <summary>
        /// Holds the exception caught by SaveAnswerMast or CallFillAnswerMast. Neither method
        /// throws, so callers must check this after calling them.
        /// </summary>
        public Exception ex = null;

        OleDbConnection mCon;
        OleDbCommand mCmd1;
        StringBuilder sb;
        DataTable sdt;

        private string mProvider = "";
        /// <summary>
        /// Created by the factory from mProvider. Every query in this class runs through it; the
        /// OleDb command only carries the text and parameters.
        /// </summary>
        private IDatabase objDB = null;

        /// <summary>
        /// Keeps the provider string, which GetMaxID also needs, and builds objDB from it.
        /// </summary>
        public AnswerMast(string mProvider)
        {
            this.mProvider = mProvider;
            this.objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        public int QuestionId { get; set; }
        public string PossibleAns { get; set; }
        public int AnsOrderNo { get; set; }
        public byte IsAnswer { get; set; }
        public string Others { get; set; }
        public int AnswerId { get; set; }
        public double Rating { get; set; }

        /// <summary>
        /// Inserts when AnswerId is 0 and otherwise updates the row with that Ans_id. For an
        /// insert, GetMaxID supplies the new id before execution and it is stored in AnswerId.
        /// After a successful call the object therefore refers to the saved row, and a second call
        /// updates that row instead of inserting again.
        /// </summary>
        public void SaveAnswerMast()
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                if (this.AnswerId == 0)
                {
                    sb.Append(" Insert into AnswerMast (Que_id, PossibleAns, AnsOrderNo,");
                    sb.Append(" IsAnswer, Others, Rating, Ans_id)");
                    sb.Append("  Values (?, ?, ?, ?, ?, ?, ?) ");
                    this.AnswerId = WebConnection.DbCommon.GetMaxID("AnswerMast", "Ans_id", mProvider);
                }
                else
                {
                    // Ans_id is the last placeholder in both statements, so one parameter list
                    // serves both the insert and the update.
                    sb.Append(" Update AnswerMast Set Que_id=?, PossibleAns=?, AnsOrderNo=?, ");
                    sb.Append(" IsAnswer=?, Others=?, Rating=? Where Ans_id=? ");
                }

                mCmd1.CommandText = sb.ToString();
                // OleDb binds ? placeholders by position, not by name, so these Add calls must
                // stay in the same order as the columns in both SQL texts above. The names are
                // used only to set the values below.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@PossibleAns", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AnsOrderNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@IsAnswer", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Others", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Rating", OleDbType.Double);
                mCmd1.Parameters.Add("@Ans_id", OleDbType.Integer);

                mCmd1.Parameters["@Que_id"].Value = this.QuestionId;
                mCmd1.Parameters["@PossibleAns"].Value = this.PossibleAns;
                mCmd1.Parameters["@AnsOrderNo"].Value = this.AnsOrderNo;
                mCmd1.Parameters["@IsAnswer"].Value = this.IsAnswer;
                mCmd1.Parameters["@Others"].Value = this.Others;
                mCmd1.Parameters["@Rating"].Value = this.Rating;
                mCmd1.Parameters["@Ans_id"].Value = this.AnswerId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                this.ex = e;
            }
        }

        /// <summary>
        /// Deletes each comma-separated Ans_id in mIDs that no EmpAnswer row references, checking
        /// and deleting one id at a time. It stops at the first referenced id and returns false
        /// with returnMsg set, and ids handled before it stay deleted. For "4,7,9" with 7
        /// referenced, 4 is removed and 7 and 9 remain. Empty entries are dropped by the split. A
        /// non-numeric id throws inside the loop and reports the same message.
        /// </summary>
        public bool DeleteAnswerMast(string mIDs, ref string returnMsg)
        {
            DbDataReader dr = null;

            try
            {
                sb = new StringBuilder();

                string[] delimiter = { "," };
                string[] mSplitIDs;
                bool mValidStatus = false;
                mSplitIDs = mIDs.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = " Select Ans_id from EmpAnswer Where Ans_id=? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Ans_id", OleDbType.Integer);

                foreach (string mAnsID in mSplitIDs)
                {
                    mCmd1.CommandText = " Select Ans_id from EmpAnswer Where Ans_id=? ";
                    mCmd1.Parameters["@Ans_id"].Value = Convert.ToInt32(mAnsID);
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    // mValidStatus is reset after every delete, so each id must pass its own
                    // check.
                    if (!dr.HasRows)
                        mValidStatus = true;

                    dr.Close();

                    if (mValidStatus)
                    {
                        // The delete reuses the single @Ans_id parameter, which still holds this
                        // id from the check above.
                        mCmd1.CommandText = " Delete from AnswerMast Where Ans_id = ? ";
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        mValidStatus = false;
                    }
                    else
                    {
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                returnMsg = "* Can not delete data, as it is reference to another entry.";
                return false;
            }
            finally
            {
                // Closes the reader if a failure left it open between ExecReader and Close.
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
        }

        /// <summary>
        /// Points the SqlDataSource at all answers of one question, ordered by AnsOrderNo, with the
        /// question id passed as a select parameter. objDB.GetSqlDataSource then completes the data
        /// source's setup.
        /// </summary>
        public void FillAnswerMast(string mQuestionId, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            sb = new StringBuilder();
            sb.Append(" Select PossibleAns,AnsOrderNo,IsAnswer,Others, Ans_id, Que_id, Rating ");
            sb.Append(" from AnswerMast where AnswerMast.Que_id = ? order by  AnsOrderNo");

            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectParameters.Add("@Que_id", DbType.Int32, mQuestionId);

            mSqlDataSource1.SelectCommand = sb.ToString();

            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Loads the row with the given Ans_id into the properties. If no row matches, the
        /// properties keep their current values. AnsOrderNo and Rating are never read here.
        /// </summary>
        public void CallFillAnswerMast(int mAnswerId)
        {
            DbDataReader dr = null;
            int mcount = 0;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" Select Que_id,Ans_id,PossibleAns,AnsOrderNo,IsAnswer,Others from AnswerMast ");
                sb.Append(" where AnswerMast.Ans_id = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Ans_id", OleDbType.Integer);
                mCmd1.Parameters["@Ans_id"].Value = mAnswerId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    // Only the first row is read, since Ans_id picks out one answer.
                    dr.Read();
                    this.QuestionId = Convert.ToInt32(dr["Que_id"]);
                    this.AnswerId = Convert.ToInt32(dr["Ans_id"]);
                    this.PossibleAns = Convert.ToString((dr["PossibleAns"]));
                    this.IsAnswer = Convert.ToByte(dr["IsAnswer"]);
                    this.Others = Convert.ToString((dr["Others"]));
                }
                dr.Close();
            }
            catch (Exception e)
            {
                this.ex = e;
            }
            finally
            {
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
        }

        /// <summary>
        /// Returns true when EmpAnswer has any row for this employee code and sheet id, meaning the
        /// employee has stored answers for that sheet. Any failure reads as false.
        /// </summary>
        public bool checkSurveyDone(int mEmpId, int mSheetID)
        {
            bool retValue = false;
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // Parameters are added in placeholder order, Emp_code then Qsheet_id, because
                // OleDb binds them by position.
                mCmd1.CommandText = "Select Emp_code from EmpAnswer where Emp_code=? and Qsheet_id=? ";
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@QSheetId", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = mEmpId;
                mCmd1.Parameters["@QSheetId"].Value = mSheetID;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows == true)
                    {
                        retValue = true;
                    }
                    dr.Close();
                }
            }
            catch (Exception)
            {
                retValue = false;
            }
            finally
            {
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Returns the answers of every question on one question sheet. It joins AnswerMast to
        /// QuestionSheetDef on Que_id and that to QuestionSheet on Qsheet_id, ordering by
        /// AnsOrderNo across all questions together. An empty table comes back when the data set
        /// has no table, and null on any failure, so callers must test for both.
        /// </summary>
        public DataTable FillAnswerMast(int mSheetID)
        {
            sdt = new DataTable();
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select PossibleAns,AnsOrderNo,IsAnswer,Others, Ans_id, AnswerMast.Que_id ");
                sb.Append(" from AnswerMast, QuestionSheetDef, QuestionSheet where");
                sb.Append(" AnswerMast.Que_id=QuestionSheetDef.Que_id ");
                sb.Append(" and QuestionSheetDef.Qsheet_id=QuestionSheet.Qsheet_id");
                sb.Append(" and QuestionSheet.Qsheet_id=?");
                sb.Append(" order by  AnsOrderNo");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Sheetid", OleDbType.Integer);
                mCmd1.Parameters["@Sheetid"].Value = mSheetID;

                DataSet ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        sdt = ds.Tables[0];
                    }
                }
            }
            catch (Exception)
            {
                sdt = null;
            }
            return sdt;
        }
    }
}
