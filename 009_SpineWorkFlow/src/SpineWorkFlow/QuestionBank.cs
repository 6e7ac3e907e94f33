/*
 * Maintains rows of the QuestionBank table. It inserts or updates one question, deletes a
 * comma-separated set of ids only where no QuestionSheetDef row uses them, and binds a question
 * list to an SqlDataSource. It also loads one question with its category name into the properties
 * and checks that question text is unique within a category. Callers either set the properties and
 * call SaveQuestionBank, or call CallFillQuestionBank to fill the properties for editing. Every
 * statement runs through objDB, built once in the constructor, with mCmd1 only carrying the SQL
 * text and positional ? parameters. Errors are never thrown: Save and CallFill store them in ex,
 * and the other methods report them through their return value.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using WebConnection;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpineWorkFlow
{
    public class QuestionBank
    {
        OleDbConnection mCon;
        /// <summary>
        /// Each method takes this command from BraneBex.GetCommand and overwrites its text and
        /// parameters, and sb is rebuilt the same way, so calls on one instance must not overlap.
        /// </summary>
        OleDbCommand mCmd1;
        OleDbDataAdapter da;
        StringBuilder sb;
        /// <summary>
        /// Holds the last exception caught by SaveQuestionBank or CallFillQuestionBank. It is never
        /// reset to null, so after a later successful call it still shows the earlier error.
        /// </summary>
        public Exception ex = null;
        private string mProvider = "";
        PelriZa.Interface.IDatabase objDB = null;

        public QuestionBank(string mProvider)
        {
            this.mProvider = mProvider;
            // The provider string selects the IDatabase implementation that executes all SQL for
            // this instance.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        #region ClassProperties
        public int QuestionId
        {
            get;
            set;
        }
        public int QueCategoryId
        {
            get;
            set;
        }
        public string QueCategoryName
        {
            get;
            set;
        }
        public string Question
        {
            get;
            set;
        }
        /// <summary>
        /// Stored in a TinyInt column and read back with Convert.ToByte.
        /// </summary>
        public byte IsCompulsory 
        {
            get;
            set;
        }
        
        #endregion

        #region Save

        /// <summary>
        /// Inserts when QuestionId is 0 and otherwise updates the row with that id. On insert,
        /// QuestionId is set from DbCommon.GetMaxID before binding, so after a successful call the
        /// property holds the new row's key.
        /// </summary>
        public void SaveQuestionBank()
        {
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                if (QuestionId == 0) //for Insert
                {
                    sb.Append(" Insert into QuestionBank (QueCategoryId, Question, ");
                    sb.Append(" IsCompulsory,Que_id) Values (?, ?, ?, ?) ");
                    QuestionId = DbCommon.GetMaxID("QuestionBank", "Que_id", mProvider);
                }
                else//for Update
                {
                    sb.Append(" Update QuestionBank Set QueCategoryId=?, Question=?, ");
                    sb.Append(" IsCompulsory=? Where Que_id=? ");
                }
                mCmd1.CommandText = sb.ToString();
                // OleDb placeholders are positional, so parameters are added in the order the ?
                // marks appear. Both statements list QueCategoryId, Question, IsCompulsory and
                // then Que_id, which lets one binding block serve both insert and update.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QueCategoryId", OleDbType.Integer);
                mCmd1.Parameters.Add("@Question", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsCompulsory", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);

                mCmd1.Parameters["@QueCategoryId"].Value = QueCategoryId;
                mCmd1.Parameters["@Question"].Value = Question;
                mCmd1.Parameters["@IsCompulsory"].Value = IsCompulsory;
                mCmd1.Parameters["@Que_id"].Value = QuestionId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                // The failure is recorded instead of rethrown, so callers must inspect ex to learn
                // that the save failed.
                ex = e;
            }
            finally
            {
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Splits the list on commas and drops empty entries, so "3,,8" yields 3 and 8. Each id is
        /// deleted only if QuestionSheetDef has no row for it. The first referenced id stops the
        /// loop, sets returnMsg and returns false, but ids earlier in the list are already deleted.
        /// An empty string returns true without touching the table.
        /// </summary>
        public bool DeleteQuestionBank(string mIDs, ref string returnMsg)
        {
            DbDataReader mDataReader = null;
            try
            {
                sb = new StringBuilder();
                String[] mID = { "," };
                string[] theSAllDistriubuterID;

                theSAllDistriubuterID = mIDs.Split(mID, StringSplitOptions.RemoveEmptyEntries);
                bool mEntryFound = false;

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = " Select Que_id from QuestionSheetDef Where Que_id=? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                foreach (String Id in theSAllDistriubuterID)
                {
                    // A non-numeric entry throws here and reaches the catch, which reports the
                    // same reference message.
                    mCmd1.Parameters["@Que_id"].Value = Convert.ToInt32(Id);
                    // Execute Query
                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // No rows means no sheet uses the question, which is the only case that
                    // permits deletion.
                    if (!mDataReader.HasRows)
                    {
                        mEntryFound = true;
                    }
                    // The reader is closed before the delete runs on the same command.
                    mDataReader.Close();
                    if(mEntryFound)
                    {
                        mCmd1.CommandText = " Delete from QuestionBank Where Que_id = ? ";
                        // The delete reuses the @Que_id parameter that already holds this id. The
                        // select text is then restored for the next iteration.
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        mEntryFound = false;
                        mCmd1.CommandText = " Select Que_id from QuestionSheetDef Where Que_id=? ";
                    }
                    else
                    {
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception )
            {
                // Every failure, whether a bad id or a database error, is reported with the
                // reference message, and the exception itself is discarded.
                returnMsg = "* Can not delete data, as it is reference to another entry.";
                return false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }
        }
        #endregion    

        #region Fill

        /// <summary>
        /// Binds the data source to the questions of one category, or of every category when
        /// mQueCategoryId is 0, ordered by Que_id descending. The WHERE 1=1 lets the category test
        /// be appended with AND. objDB.GetSqlDataSource then applies the query to the control.
        /// </summary>
        public void FillQuestionBank(Int32 mQueCategoryId, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            sb = new StringBuilder();
            sb.Append("Select Question, IsCompulsory,Que_id from QuestionBank Where 1=1 ");
            mSqlDataSource1.SelectParameters.Clear();
            if (mQueCategoryId != 0)
            {
                sb.Append(" And QueCategoryId = ? ");
                mSqlDataSource1.SelectParameters.Add("@QueCategoryId", System.Data.DbType.Int32, Convert.ToString(mQueCategoryId));
            }
            sb.Append(" order by Que_id desc ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }
        #endregion

        #region CallForEdit

        /// <summary>
        /// Loads the question with the given id into the properties, joining QuestionCategory to
        /// get its name. When no row matches, the properties keep their previous values and nothing
        /// is recorded in ex.
        /// </summary>
        public void CallFillQuestionBank(Int32 mQuestionId)
        {
            DbDataReader mDataReader = null;
            StringBuilder mStr = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                mStr.Append(" Select QueCategoryName, Question, IsCompulsory, QuestionBank.QueCategoryId ");
                mStr.Append(" from QuestionBank,QuestionCategory ");
                mStr.Append(" where QuestionBank.QueCategoryId = QuestionCategory.QueCategoryId ");
                mStr.Append(" and QuestionBank.Que_id = ? ");

                mCmd1.CommandText = mStr.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                mCmd1.Parameters["@Que_id"].Value = mQuestionId;

                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader.HasRows)
                {
                    mDataReader.Read();

                    // Appending "" turns a DBNull column into an empty string. For the numeric
                    // columns that empty string makes the conversion throw, and the exception is
                    // kept in ex.
                    this.Question = Convert.ToString(mDataReader["Question"] + "");
                    this.QueCategoryId = Convert.ToInt32(mDataReader["QueCategoryId"] + "");                    
                    this.QueCategoryName = Convert.ToString(mDataReader["QueCategoryName"] + "");
                    this.IsCompulsory = Convert.ToByte(mDataReader["IsCompulsory"] + "");                    
                }
                mDataReader.Close();
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false when another question in the same category has the same trimmed text.
        /// pQueId excludes the question being edited, so passing 0 for a new question compares
        /// against every row. Any exception, including one from a null pQuestion, also yields
        /// false, so a failure reads as a duplicate.
        /// </summary>
        public bool CheckIfQuestionUniqueForCategory(int pQueId, int pQueCategoryId, string pQuestion)
        {
            bool mUniqueFlag = true;
            DbDataReader mDataReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "Select Que_id from QuestionBank where QueCategoryId=? and Question=?  and Que_id <> ?";
                mCmd1.Parameters.Add("@QueCategoryId", OleDbType.Integer).Value = pQueCategoryId;
                mCmd1.Parameters.Add("@Question", OleDbType.VarChar).Value = pQuestion.Trim();
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer).Value = pQueId;
                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader.HasRows)
                {
                    mUniqueFlag = false;
                }
                mDataReader.Close();
            }
            catch (Exception )
            {
                mUniqueFlag = false;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }

            return mUniqueFlag;
        }
    }
}
