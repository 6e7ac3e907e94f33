/*
 * Manages question sheets in a database. It creates and updates a sheet, attaches bank questions
 * to it, records each employee's answers, checks that a set of answers is complete, and builds
 * grids and report datasets from the stored answers. One QuestionSheet instance holds a database
 * object built from the provider name, a single OleDb command reused by every method, and shared
 * string builders. Callers set properties before calling the save methods, so SaveQuestionSheet,
 * which fills QsheetId for a new sheet, has to run before SaveQuestionSheetDef, which reads it.
 * Most methods catch errors and either store them in the public ex field or turn them into a false
 * or null result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using Microsoft.VisualBasic;

namespace SpineWorkFlow
{
    /// <summary>
    /// Holds the values of one sheet and one answer at a time in public properties and runs the SQL
    /// that reads or writes them. An instance is not bound to a single sheet, so each call uses
    /// whatever property values are current when it is made.
    /// </summary>
    public class QuestionSheet
    {

        private OleDbConnection mCon = null;
        /// <summary>
        /// Refilled by WebConnection.BraneBex.GetCommand at the start of each method, then given
        /// new text and parameters. Every method writes to this one field, so calls on one instance
        /// must not overlap. A method that calls another method here gets its CommandText and
        /// parameters replaced by the inner call.
        /// </summary>
        private OleDbCommand mCmd1 = null;
        private OleDbDataAdapter da = null;
        /// <summary>
        /// Shared result table. GetActiveSurveyQuestionSheet, the DataTable overload of
        /// FillQuestionSheetDef and GetAssignQSheetIds each assign a fresh empty DataTable before
        /// querying. When their query yields no table, the fresh one is what they return.
        /// </summary>
        private DataTable dt = null;
        /// <summary>
        /// Shared builder. Most methods replace it with a new StringBuilder before composing SQL,
        /// while CallFillQuestionSheet and FillPieChart use a local builder instead.
        /// </summary>
        private System.Text.StringBuilder sb = null;
        /// <summary>
        /// Last exception caught by a method that records errors. No method here sets it back to
        /// null, so a value can remain from an earlier call; a caller that tests it after a call
        /// has to clear it before that call.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Provider name given to the constructor. It is used to create objDB and is also passed to
        /// GetMaxID when a new sheet id is allocated.
        /// </summary>
        private string mProvider = "";
        /// <summary>
        /// Database object that runs every query and statement in this class, except in
        /// SetQASApp_id, which uses the database object passed to it.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// Keeps the provider name and builds objDB from it straight away, so every method can use
        /// objDB without further setup.
        /// </summary>
        public QuestionSheet(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }


        #region Fields

        #endregion

        #region Properties

        /// <summary>
        /// Sheet key. A value of 0 makes SaveQuestionSheet insert a new sheet; afterwards it holds
        /// the allocated id, which SaveQuestionSheetDef and SaveEmpAnswers then read.
        /// </summary>
        public int QsheetId { get; set; }
        public int WorkModule_Id { get; set; }
        public string Qtitle { get; set; }
        /// <summary>
        /// QSheetDate and QSheetTime are filled by CallFillQuestionSheet. SaveQuestionSheet does
        /// not read them and stamps the current time instead.
        /// </summary>
        public DateTime QSheetDate { get; set; }
        public DateTime QSheetTime { get; set; }
        public int PreparedBy { get; set; }
        /// <summary>
        /// The queries that list active sheets, such as GetActiveQuestionSheet, compare the stored
        /// column with 1.
        /// </summary>
        public byte IsActive { get; set; }
        public string QueModuleName { get; set; }
        public string Prepared_EmpName { get; set; }

        public int QuestionId { get; set; }
        public int QuestionOrderNo { get; set; }
        public int Empcode { get; set; }
        /// <summary>
        /// Answer key written by SaveEmpAnswers. The reports here treat Ans_id 0 as an answer given
        /// as free text in OtherValue rather than one of the listed options.
        /// </summary>
        public int AnswerId { get; set; }
        public DateTime AnsDate { get; set; }
        public DateTime AnsTime { get; set; }
        public string OtherValue { get; set; }
        public string Qdesc { get; set; }
        /// <summary>
        /// App_id, PreApp_id and UniId together choose which answer row SaveEmpAnswers reads and
        /// writes. A nonzero PreApp_id wins; otherwise App_id is used, and UniId is added to the
        /// lookup when App_id is 0 and UniId is not null.
        /// </summary>
        public int App_id { get; set; }
        public int PreApp_id { get; set; }
        public string UniId { get; set; }
        public int QueCategoryID { get; set; }
        /// <summary>
        /// A value of 0 or below is saved as NULL by SaveEmpAnswers.
        /// </summary>
        public double Rating { get; set; }
        /// <summary>
        /// The only value tested is "PieChart", in FillQuestionsList, where it removes the
        /// free-text filter.
        /// </summary>
        public string ReportType { get; set; }
        public string Remark { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Inserts a new sheet when QsheetId is 0 and otherwise updates the existing row, inside a
        /// transaction on objDB. On failure it rolls back and leaves the error in ex; it returns
        /// normally in both cases.
        /// </summary>
        public void SaveQuestionSheet()
        {
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // Any step after this point that throws reaches RollbackTrans with the transaction
                // already begun, including the id allocation below.
                objDB.BeginTrans();
                if (this.QsheetId == 0)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into QuestionSheet (WorkModule_ID, Qtitle, QSheetDate, ");
                    sb.Append(" QSheetTime, PreparedBy, IsActive, Qdesc, Remark ");
                    sb.Append(" ,Qsheet_id )");
                    sb.Append(" Values (?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ? ");
                    sb.Append(" ,?)");
                    // The new id comes from WebConnection.DbCommon.GetMaxID for
                    // QuestionSheet.Qsheet_id. It is written to QsheetId before the insert runs,
                    // so the property keeps it even if the insert then fails.
                    this.QsheetId = WebConnection.DbCommon.GetMaxID("QuestionSheet", "Qsheet_id", this.mProvider);
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update QuestionSheet Set WorkModule_ID=?, Qtitle=?, ");
                    sb.Append(" QSheetDate=?, QSheetTime=?, PreparedBy=?, ");
                    sb.Append(" IsActive=?, Qdesc=?");
                    sb.Append(" ,Remark=? Where Qsheet_id=? ");
                }
                mCmd1.CommandText = sb.ToString();
                // One parameter list serves both statements. The insert's column list and the
                // update's SET list name the same eight columns in the same order, and Qsheet_id
                // is the last placeholder in each: the inserted key in one, the WHERE key in the
                // other. The ? placeholders are filled in the order the parameters are added, so
                // the Add calls below must stay in step with both texts.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Qtitle", OleDbType.VarChar);
                mCmd1.Parameters.Add("@QSheetDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@QSheetTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@PreparedBy", OleDbType.Integer);
                mCmd1.Parameters.Add("@IsActive", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@Qdesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = this.WorkModule_Id;
                mCmd1.Parameters["@Qtitle"].Value = this.Qtitle;
                // Date and time both come from TorriTix.GlobalFunctions.getDateTimeNow, so an
                // update also restamps the sheet. The date parameter is typed DBDate, and the time
                // parameter takes its type from WebConnection.BraneBex.OleDbDateTime.
                mCmd1.Parameters["@QSheetDate"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@QSheetTime"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@PreparedBy"].Value = this.PreparedBy;
                mCmd1.Parameters["@IsActive"].Value = this.IsActive;
                mCmd1.Parameters["@Qdesc"].Value = this.Qdesc;
                mCmd1.Parameters["@Remark"].Value = this.Remark;
                mCmd1.Parameters["@Qsheet_id"].Value = this.QsheetId;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                this.ex = ex;
            }
        }


        /// <summary>
        /// Deletes each sheet in a comma-separated id list, one at a time, after checking that no
        /// employee answer and no module entry uses it. It returns true only when the loop finishes
        /// for every id. It stops with false and returnMsg set at the first id found in use; the
        /// ids before it have already had their delete statements run. A thrown error returns false
        /// with ex set.
        /// </summary>
        public bool DeleteQuestionSheet(string mIDs, string pModuleID, ref string returnMsg)
        {
            System.Data.Common.DbDataReader rd = null;
            try
            {
                sb = new System.Text.StringBuilder();
                char[] splitter = { ',' };
                string[] arrID;
                bool DeleteFlag = false;
                // RemoveEmptyEntries drops blanks, so "3,,5," yields the two ids 3 and 5. An empty
                // string yields no ids, and the method returns true without running any query.
                arrID = mIDs.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                foreach (string mID in arrID)
                {
                    mCmd1.CommandText = " Select Qsheet_id from EmpAnswer Where Qsheet_id =? ";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                    // This parameter is not cleared again for the current id. The title read and
                    // both DELETE statements below reuse it, which is why only CommandText changes
                    // after this point. A non-numeric entry makes Convert.ToInt32 throw, and the
                    // method returns false with ex set.
                    mCmd1.Parameters["@Qsheet_id"].Value = Convert.ToInt32(mID);
                    rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // Any EmpAnswer row for the sheet blocks deletion. DeleteFlag is set only when
                    // no such row exists and is reset to false after a successful delete, so the
                    // next id starts from false.
                    if (!rd.HasRows)
                    {
                        DeleteFlag = true;
                    }
                    rd.Close();
                    if (DeleteFlag == true)
                    {

                        #region Checking Reference
                        // CheckQASReferenced looks in the table that belongs to pModuleID and is
                        // given this same command. It returns true when its query fails, which
                        // also lands in the refusal branch.
                        if (!CheckQASReferenced(mID, pModuleID, mCmd1))
                        {
                            #region Read Question Sheet details for the log
                            // Title and module name are read before the delete because the rows
                            // they come from are gone afterwards. If the join finds nothing, both
                            // stay empty and the log entry is still written.
                            string mQTitle = "";
                            string mModuleName = "";
                            System.Text.StringBuilder mbuilder = new System.Text.StringBuilder();
                            mbuilder.Append("SELECT Qtitle, WorkModule_Mast.WorkModule_Name as Modulename FROM QuestionSheet");
                            mbuilder.Append(" INNER JOIN WorkModule_Mast ON QuestionSheet.WorkModule_ID= WorkModule_Mast.WorkModule_ID");
                            mbuilder.Append(" where Qsheet_id =? ");
                            mCmd1.CommandText = mbuilder.ToString();
                            rd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (rd.HasRows)
                            {
                                rd.Read();
                                mQTitle = rd["Qtitle"].ToString();
                                mModuleName = rd["Modulename"].ToString();
                            }
                            rd.Close();
                            #endregion

                            // Definition rows carrying this sheet id are removed before the sheet
                            // row itself.
                            mCmd1.CommandText = " Delete from QuestionSheetDef Where Qsheet_id =? ";
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            mCmd1.CommandText = " Delete from QuestionSheet Where Qsheet_id =? ";
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            DeleteFlag = false;
                            #region Place the Sheet title and module details in Log Description
                            System.Text.StringBuilder mSb = new System.Text.StringBuilder();
                            mSb.Clear();
                            mSb.Append("Module : ");
                            mSb.Append(mModuleName);
                            mSb.Append(", Title : ");
                            mSb.Append(mQTitle);
                            mSb.Append(", Deleted ");
                            // saveSettingsLog swallows its own errors, so a logging failure does
                            // not change the result of the delete.
                            saveSettingsLog(mSb.ToString());
                            #endregion
                        }
                        else
                        {
                            returnMsg = "* Can not delete data, as it is reference to another entry.";
                            return false;
                        }
                        #endregion
                    }
                    else
                    {
                        // Reached when the sheet already has employee answers. The message is the
                        // same one used for a reference from a module entry.
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
                // Closes a reader left open when an exception is thrown between ExecReader and
                // Close.
                if (rd != null)
                    if (!rd.IsClosed) rd.Close();
            }
        }

        
        /// <summary>
        /// Points a SqlDataSource at the sheets of one module, joined to the module name and the
        /// preparer's name, highest sheet id first, then hands the data source to
        /// objDB.GetSqlDataSource. Errors go to ex.
        /// </summary>
        public void FillQuestionSheet(string mQueModuleId, ref SqlDataSource mSqlDataSource1, int CallFrmGenericSearch = 0, string strAppidTyp = "")
        {
            try
            {
                sb = new System.Text.StringBuilder();
                // Both column lists return the same data. The generic search gets display aliases
                // such as Title, Module_Name and Prepared_By, while the default keeps names such
                // as Qtitle and QueModuleName, so a grid bound to one set of names does not fit
                // the other.
                if (CallFrmGenericSearch == 0)
                {
                    sb.Append(" Select Qtitle, Qsheet_id, WorkModule_Mast.WorkModule_Name as QueModuleName, Emp_name, QSheetDate, QSheetTime,");
                    sb.Append(" PreparedBy,IsActive,QuestionSheet.WorkModule_ID ");
                }
                else
                {
                    sb.Append(" Select Qtitle Title, Qsheet_id, WorkModule_Mast.WorkModule_Name Module_Name, Emp_name Prepared_By, QSheetDate On_Date, QSheetTime On_Time,");
                    sb.Append(" PreparedBy,IsActive,QuestionSheet.WorkModule_ID ");
                }
                sb.Append(" from QuestionSheet,WorkModule_Mast, Empinfo ");
                sb.Append(" Where QuestionSheet.WorkModule_ID= WorkModule_Mast.WorkModule_ID ");
                sb.Append(" And QuestionSheet.PreparedBy=Empinfo.emp_code ");
                sb.Append(" And QuestionSheet.WorkModule_ID = ? ");
                // Only for module "2", strAppidTyp names a column of TRAININGMAST, and the list is
                // narrowed to sheet ids found in that column on rows whose TR_STATUS is 'C'. The
                // name is spliced into the SQL text, so it is used only if it matches the
                // identifier pattern: a letter or underscore followed by letters, digits or
                // underscores. For example "Qsheet_id" passes, while "Qsheet_id;x" or an empty
                // string leaves the list unfiltered.
                if (mQueModuleId == "2" && strAppidTyp != "" && strAppidTyp != null
                    && System.Text.RegularExpressions.Regex.IsMatch(strAppidTyp, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    sb.Append("And Qsheet_id In(Select "+ strAppidTyp+"  From TRAININGMAST Where TR_STATUS = 'C') ");
                }
                sb.Append(" Order by Qsheet_id desc");

                // Cleared first because the same SqlDataSource may still carry parameters from an
                // earlier fill. The single ? placeholder takes the module id.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", DbType.Int32, mQueModuleId);
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Lists the active sheets of module 2 with display aliases, highest sheet id first. The
        /// module is fixed in the parameter value, not taken from the arguments.
        /// </summary>
        public void FillQuestionSheetTraining(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string pTR_ID)
        {
            try
            {
                sb = new System.Text.StringBuilder();

                // The aliases are wrapped in double quotes, the standard SQL form for quoted
                // identifiers, unlike the unquoted aliases in FillQuestionSheet.
                sb.Append(" Select Qtitle AS \"Title\", Qsheet_id, WorkModule_Mast.WorkModule_Name as Module_Name, ");
                sb.Append(" Emp_name AS \"Prepared_By\", QSheetDate AS \"On_Date\", QSheetTime AS \"On_Time\", ");
                sb.Append(" PreparedBy, IsActive, QuestionSheet.WorkModule_ID ");

                sb.Append(" FROM QuestionSheet, WorkModule_Mast, Empinfo ");

                sb.Append(" WHERE QuestionSheet.WorkModule_ID= WorkModule_Mast.WorkModule_ID ");
                sb.Append(" AND QuestionSheet.PreparedBy=Empinfo.emp_code ");
                sb.Append(" AND QuestionSheet.WorkModule_ID = ? ");
                sb.Append(" And QuestionSheet.IsActive=1 ");

                sb.Append(" Order by Qsheet_id desc");

                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", DbType.Int32, Convert.ToString(2));
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Lists the sheets of one module whose module row has IsQAS=1, optionally only the active
        /// ones, ordered by title, then date, then time. Unlike the other fill methods it has no
        /// try block, so a failure reaches the caller.
        /// </summary>
        public void FillQuestionSheet(string mQueModuleId, ref SqlDataSource mSqlDataSource1, bool IsActive)
        {
            sb = new System.Text.StringBuilder();
            sb.Append(" Select QuestionSheet.Qtitle, QuestionSheet.Qsheet_id, QSheetDate, QSheetTime,");
            sb.Append(" PreparedBy,IsActive ");
            sb.Append(" from QuestionSheet, workmodule_mast ");
            sb.Append(" Where QuestionSheet.WorkModule_ID=workmodule_mast.WorkModule_ID ");
            sb.Append(" And workmodule_mast.IsQAS=1 ");
            sb.Append(" And QuestionSheet.WorkModule_ID=? ");
            if (IsActive == true)
            {
                sb.Append(" And QuestionSheet.IsActive=1 ");
            }
            sb.Append(" Order by Qtitle,QSheetDate,QSheetTime ");

            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", DbType.Int32, mQueModuleId);
            mSqlDataSource1.SelectCommand = sb.ToString();
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Loads one sheet into this instance's properties from the first result row. The query
        /// inner-joins QuestionSheetDef and QuestionBank, so a sheet with no questions yet returns
        /// no row and every property keeps its previous value. QueCategoryID comes from the bank
        /// row of whichever question is read first.
        /// </summary>
        public void CallFillQuestionSheet(int mQsheet_id)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Data.Common.DbDataReader mCmd = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT Qtitle, WorkModule_Mast.WorkModule_Name as QueModuleName, emp_name, QSheetDate, QSheetTime, ");
                sb.Append(" PreparedBy,IsActive,QuestionSheet.WorkModule_ID, QuestionSheet.Qsheet_id, Qdesc, QueCategoryID ");
                sb.Append(" ,QuestionSheet.Remark");
                sb.Append(" FROM QuestionSheet INNER JOIN WorkModule_Mast ");
                sb.Append(" ON QuestionSheet.WorkModule_ID= WorkModule_Mast.WorkModule_ID INNER JOIN Empinfo  ");
                sb.Append(" ON QuestionSheet.PreparedBy=Empinfo.emp_code INNER JOIN QuestionSheetDef ");
                sb.Append(" ON QuestionSheet.Qsheet_id=QuestionSheetDef.Qsheet_id INNER JOIN QuestionBank ");
                sb.Append(" ON  QuestionSheetDef.Que_ID=QuestionBank.Que_ID ");
                sb.Append(" WHERE QuestionSheet.Qsheet_id =? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters["@Qsheet_id"].Value = mQsheet_id;
                mCmd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mCmd.HasRows)
                {
                    mCmd.Read();
                    this.Qtitle = Convert.ToString(mCmd["Qtitle"]);
                    this.QueModuleName = Convert.ToString(mCmd["QueModuleName"]);
                    this.Prepared_EmpName = Convert.ToString(mCmd["emp_name"]);
                    // Dates are turned into text and parsed back by Convert.ToDateTime under the
                    // current culture, and the numeric columns also pass through text. A NULL
                    // becomes an empty string, which makes the conversion throw; the properties
                    // set before that point keep their new values, and the error goes to ex.
                    this.QSheetDate = Convert.ToDateTime(Convert.ToString(mCmd["QSheetDate"]));
                    this.QSheetTime = Convert.ToDateTime(Convert.ToString(mCmd["QSheetTime"]));
                    this.PreparedBy = Convert.ToInt32(Convert.ToString(mCmd["PreparedBy"]));
                    this.IsActive = Convert.ToByte(Convert.ToString(mCmd["IsActive"]));
                    this.WorkModule_Id = Convert.ToInt32(Convert.ToString(mCmd["WorkModule_ID"]));
                    this.Qdesc = Convert.ToString(mCmd["Qdesc"]);
                    this.QueCategoryID = Convert.ToInt32(Convert.ToString(mCmd["QueCategoryID"]));
                    this.Remark = Convert.ToString(mCmd["Remark"]);
                }
                mCmd.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (mCmd != null)
                    if (!mCmd.IsClosed) mCmd.Close();
            }
        }

        /// <summary>
        /// Adds one question to the sheet using QsheetId, QuestionId and QuestionOrderNo, with no
        /// check for a pair that already exists. Errors go to ex.
        /// </summary>
        public void SaveQuestionSheetDef()
        {
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                {
                    sb.Append(" Insert into QuestionSheetDef (Qsheet_id, Que_id, OrderNo) ");
                    sb.Append(" Values (?, ?, ?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer);
                    mCmd1.Parameters["@Qsheet_id"].Value = this.QsheetId;
                    mCmd1.Parameters["@Que_id"].Value = this.QuestionId;
                    mCmd1.Parameters["@OrderNo"].Value = this.QuestionOrderNo;
                }
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Binds the question grid either to bank questions, for building a new sheet, or to the
        /// questions already on a sheet. The constant columns (-1 as Ans_id, '' as OtherValue, and
        /// zero ids for a new sheet) give both lists the same columns as the answered form from the
        /// next overload, so one grid layout fits every case.
        /// </summary>
        public void FillQuestionSheetDef(string mCategoryId, string mSheetId, ref SqlDataSource mSqlDataSource1)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                mSqlDataSource1.SelectParameters.Clear();
                // A sheet id of "0" means a sheet not yet saved, so every bank question is
                // offered, filtered by category when mCategoryId is not empty. For example, ("5",
                // "0") lists the questions of category 5.
                if (mSheetId == "0")
                {
                    sb.Append(" Select 0 as Qsheet_id,Que_id,0 as OrderNo, Question, IsCompulsory,-1 as Ans_id,'' as OtherValue ");
                    sb.Append(" from QuestionBank,QuestionCategory  ");
                    sb.Append(" Where QuestionBank.QueCategoryId= QuestionCategory.QueCategoryId ");
                    if (mCategoryId != "")
                    {
                        sb.Append(" And QuestionBank.QueCategoryId = ? ");
                        mSqlDataSource1.SelectParameters.Add("@QueCategoryId", DbType.Int32, mCategoryId);
                    }
                }
                else
                {
                    sb.Append(" Select QuestionSheetDef.Qsheet_id, QuestionSheetDef.Que_id, ");
                    sb.Append(" OrderNo, Question, IsCompulsory,-1 as Ans_id, '' as OtherValue ");
                    sb.Append(" from QuestionSheet,QuestionSheetDef,QuestionBank ");
                    sb.Append(" Where QuestionSheetDef.Que_id= QuestionBank.Que_id ");
                    sb.Append(" And QuestionSheet.Qsheet_id=QuestionSheetDef.Qsheet_id ");
                    // An empty mSheetId adds no filter and lists the questions of all sheets.
                    if (mSheetId != "")
                    {
                        sb.Append(" And QuestionSheet.Qsheet_id = ? ");
                        mSqlDataSource1.SelectParameters.Add("@Qsheet_id", DbType.Int32, mSheetId);
                    }
                }
                // Both branches sort by question id; the sheet's OrderNo column does not affect
                // the order.
                sb.Append(" order by QuestionBank.que_id ");
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binds the answer form for one employee and sheet. If the employee already has an answer
        /// under the given application key, the grid shows the stored answers; otherwise it shows
        /// the blank questions. Any error is swallowed here without being recorded in ex.
        /// </summary>
        public void FillQuestionSheetDef(string mSheetId, int mEmpCode, int mApp_id, ref SqlDataSource mSqlDataSource1, string Unid, bool IsPreApp = false)
        {
            System.Data.Common.DbDataReader mCmd = null;
            try
            {
                bool blnAnswerNotFound = true;

                sb = new System.Text.StringBuilder();


                // The lookup runs only when a sheet, an employee, and either an application id or
                // a UniId are given; otherwise blnAnswerNotFound stays true and the blank form is
                // used. Val on an int returns the same number, so this part tests mApp_id for
                // zero.
                if (mSheetId != "" && mEmpCode != 0 && (Microsoft.VisualBasic.Conversion.Val(mApp_id) != 0 || Unid != ""))
                {
                    WebConnection.BraneBex.GetCommand(ref mCmd1);
                    // The key column follows the same choice made later for the grid. App_id is
                    // used when an id is given and IsPreApp is false, PreApp_id when an id is
                    // given and IsPreApp is true, and UniId when no id is given.
                    if (mApp_id != 0 & IsPreApp == false)
                    {
                        sb.Append("SELECT App_id FROM EmpAnswer WHERE Emp_code = ? AND QSheet_id = ? AND App_id = ?  ");
                    }
                    else if ((mApp_id != 0 & IsPreApp == true))
                    {
                        sb.Append("SELECT PreApp_id FROM EmpAnswer WHERE Emp_code = ? AND QSheet_id = ? AND PreApp_id = ?  ");
                    }
                    else
                    {
                        sb.Append("SELECT App_id FROM EmpAnswer WHERE Emp_code = ? AND QSheet_id = ? AND UniId = ?  ");
                    }
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = mEmpCode;
                    // Val reads the leading number of the text, so "12" becomes 12, and an empty
                    // or non-numeric sheet id becomes 0.
                    mCmd1.Parameters.Add("@QSheet_id", OleDbType.Integer).Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mSheetId ?? ""));
                    // The third placeholder takes mApp_id whether the SQL compares it with App_id
                    // or with PreApp_id. The UniId text is used only when no id was given.
                    if (mApp_id != 0)
                    {
                        mCmd1.Parameters.Add("@App_id", OleDbType.Integer).Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mApp_id));
                    }
                    else { 
                        mCmd1.Parameters.Add("@UniId", OleDbType.VarChar).Value = Unid;
                    }
                    mCmd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // Finding one row is enough, because only whether an answer exists matters.
                    if (mCmd.Read())
                    {
                        blnAnswerNotFound = false;
                    }
                    mCmd.Close();
                }

                mSqlDataSource1.SelectParameters.Clear();

                // sb still holds the lookup text, so it is cleared before the grid query is
                // composed.
                sb.Clear();
                if (blnAnswerNotFound == true)
                {
                    sb.Append(" Select QuestionSheetDef.Qsheet_id, QuestionSheetDef.Que_id, ");
                    sb.Append(" OrderNo, Question, IsCompulsory,-1 as Ans_id, '' as OtherValue ");
                    sb.Append(" from QuestionSheet,QuestionSheetDef,QuestionBank ");
                    sb.Append(" Where QuestionSheetDef.Que_id= QuestionBank.Que_id ");
                    sb.Append(" And QuestionSheet.Qsheet_id=QuestionSheetDef.Qsheet_id ");
                }
                else
                {
                    // The answered form starts from the sheet's question list and LEFT JOINs
                    // EmpAnswer, so questions without a stored answer still appear, with NULL
                    // answer columns.
                    sb.Append(" SELECT QuestionBank.Question, QuestionBank.IsCompulsory,");
                    sb.Append(" QuestionSheetDef.Qsheet_id, QuestionSheetDef.Que_id, ");
                    sb.Append(" EmpAnswer.Ans_id, QuestionSheetDef.OrderNo, OtherValue, EmpAnswer.emp_code, EmpAnswer.app_id ");
                    sb.Append(" FROM QuestionSheetDef INNER JOIN QuestionBank ");
                    sb.Append(" ON QuestionSheetDef.Que_id = QuestionBank.Que_id LEFT JOIN EmpAnswer ");
                    sb.Append(" ON QuestionSheetDef.Qsheet_id = EmpAnswer.Qsheet_id AND QuestionSheetDef.Que_id = EmpAnswer.Que_id ");
                
                    // These conditions are appended before WHERE 1=1, so they become part of the
                    // LEFT JOIN's ON clause. They choose which employee's and which application's
                    // answers are attached without removing unanswered questions from the result.
                    // All three key variants use a parameter named @App_id, but the placeholders
                    // are filled in the order the parameters are added, so only that order
                    // matters: employee, then key, then sheet id.
                    if ((Microsoft.VisualBasic.Conversion.Val(mApp_id) != 0 || Unid != "") && mEmpCode != 0)
                    {
                        sb.Append(" And EmpAnswer.Emp_code = ? ");
                        mSqlDataSource1.SelectParameters.Add("@Emp_code", System.Data.DbType.Int32, mEmpCode.ToString());

                        if (mApp_id != 0 & IsPreApp == false)
                        {
                            sb.Append(" AND EmpAnswer.App_id = ? ");
                            mSqlDataSource1.SelectParameters.Add("@App_id", System.Data.DbType.Int32, mApp_id.ToString());
                        }
                        else if ((mApp_id != 0 & IsPreApp == true))
                        {
                            sb.Append(" AND EmpAnswer.PreApp_id = ? ");
                            mSqlDataSource1.SelectParameters.Add("@App_id", System.Data.DbType.Int32, mApp_id.ToString());
                        }
                        else
                        {
                            sb.Append(" AND EmpAnswer.UniId = ? ");
                            mSqlDataSource1.SelectParameters.Add("@App_id", System.Data.DbType.String, Unid);
                        }
                    }
                    // WHERE 1=1 lets the sheet filter below begin with And whether or not the key
                    // conditions were added.
                    sb.Append(" WHERE 1=1 ");
                }
                // Shared by both shapes. In the blank shape it follows the last join condition and
                // narrows the rows to this sheet. An empty mSheetId leaves the questions of every
                // sheet in the result.
                if (mSheetId != "")
                {
                    sb.Append(" And QuestionSheetDef.Qsheet_id = ? ");
                    mSqlDataSource1.SelectParameters.Add("@Qsheet_id", System.Data.DbType.Int32, mSheetId);
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (mCmd != null)
                    if (!mCmd.IsClosed) mCmd.Close();
            }
        }

        /// <summary>
        /// Adds several questions to the sheet in QsheetId from a comma-separated id list, reusing
        /// one prepared insert; every row gets the same QuestionOrderNo. For "4,7,,9", three rows
        /// are inserted, for 4, 7 and 9. A failure stops the loop with the error in ex, and rows
        /// inserted before it are not removed here.
        /// </summary>
        public void SaveQuestionSheetDef(string qIds)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                char[] splitter = { ',' };
                string[] arrID;
                arrID = qIds.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Insert into QuestionSheetDef (Qsheet_id, Que_id, OrderNo) ");
                sb.Append(" Values (?, ?, ?) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@OrderNo", OleDbType.Integer);
                // Only the values change from one question to the next; the command text and
                // parameter list are built once before the loop. The id is passed as text to an
                // Integer parameter.
                foreach (string mID in arrID)
                {
                    mCmd1.Parameters["@Qsheet_id"].Value = this.QsheetId;
                    mCmd1.Parameters["@Que_id"].Value = mID;
                    mCmd1.Parameters["@OrderNo"].Value = this.QuestionOrderNo;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Removes one question from one sheet. It returns true once the statement has run, even
        /// when no row matched, and false with ex set on error.
        /// </summary>
        public bool DeleteQuestionSheetDef(int mQsheetId, int mQuestionId)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = " Delete from QuestionSheetDef Where Qsheet_id =? And Que_id =? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                mCmd1.Parameters["@Qsheet_id"].Value = mQsheetId;
                mCmd1.Parameters["@Que_id"].Value = mQuestionId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Saves one answer as an update-or-insert. It first looks for an EmpAnswer row for this
        /// employee, sheet and question under the current key, then updates that row or inserts a
        /// new one. The answer values come from AnswerId, OtherValue and Rating, and the key from
        /// PreApp_id, App_id and UniId. Errors go to ex.
        /// </summary>
        public void SaveEmpAnswers()
        {
            System.Data.Common.DbDataReader mCmd = null;
            bool blnInsert = false;
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Select Emp_code, Qsheet_id, Que_id, Rating from EmpAnswer ");
                sb.Append(" Where Emp_code=? And Qsheet_id=? And Que_id=? ");
                // Lookup key: a nonzero PreApp_id on its own; otherwise App_id, plus UniId when
                // App_id is 0 and UniId is not null. With App_id 0 and UniId "abc", a matching row
                // must have App_id 0 and UniId "abc".
                if(PreApp_id != 0)
                {
                    sb.Append(" AND PreApp_id=? ");
                }
                else
                {
                    sb.Append(" AND App_id=? ");
                    if (App_id == 0 && UniId != null)
                    {
                        sb.Append(" AND UniId=? ");
                    }
                }
                // Parameters are added in the order of the placeholders just built: employee,
                // sheet, question, then the key columns. The condition block above and the one
                // below must therefore stay matched.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                if (PreApp_id != 0)
                {
                    mCmd1.Parameters.Add("@PreApp_id", OleDbType.Integer);
                    mCmd1.Parameters["@PreApp_id"].Value = PreApp_id;
                }
                else
                {
                    mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                    if (App_id == 0 && UniId != null)
                    {
                        mCmd1.Parameters.Add("@UniId", OleDbType.VarChar);
                        mCmd1.Parameters["@UniId"].Value = UniId;
                    }
                }
                mCmd1.Parameters["@Emp_code"].Value = this.Empcode;
                mCmd1.Parameters["@Qsheet_id"].Value = this.QsheetId;
                mCmd1.Parameters["@Que_id"].Value = this.QuestionId;
                if (PreApp_id == 0)
                {
                    mCmd1.Parameters["@App_id"].Value = this.App_id;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // The builder is emptied while the reader is still open. HasRows decides which
                // statement to build, and the reader is closed before the second command runs.
                sb.Remove(0, sb.Length);
                if (mCmd.HasRows)
                {
                    // The update leaves UniId unchanged and matches on PreApp_id or App_id only,
                    // without the UniId condition used in the lookup.
                    sb.Append(" Update EmpAnswer Set Ans_id=?, AnsDate=?, AnsTime=?, OtherValue=?, Rating=? ");
                    sb.Append(" Where Emp_code=? And Qsheet_id=? And Que_id=? ");
                    if (PreApp_id != 0)
                    {
                        sb.Append(" AND PreApp_id=? ");

                    }
                    else
                    {
                        sb.Append(" AND App_id=? ");
                    }
                }
                else
                {
                    blnInsert = true;
                    // The insert writes UniId with the other answer values. Its placeholder is
                    // sixth, right after Rating, which is why @UniId is added between @Rating and
                    // @Emp_code below, and only for an insert.
                    sb.Append(" Insert into EmpAnswer (Ans_id, AnsDate, AnsTime, OtherValue,Rating, UniId, ");
                    sb.Append(" Emp_code, Qsheet_id, Que_id, ");
                    if (PreApp_id != 0)
                    {
                        sb.Append(" PreApp_id)");
                    }
                    else
                    {
                        sb.Append(" App_id)");
                    }
                    sb.Append(" Values (?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?,");
                    if (PreApp_id != 0)
                    {
                        sb.Append(" ?)");
                    }
                    else
                    {
                        sb.Append(" ?)");
                    }
                }
                mCmd.Close();
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameter list is rebuilt for the chosen statement: Ans_id, AnsDate,
                // AnsTime, OtherValue and Rating first, then UniId for an insert only, then
                // employee, sheet, question and the key. This order matches both statement texts.
                mCmd1.Parameters.Add("@Ans_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@AnsDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@AnsTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@OtherValue", OleDbType.VarChar);
                mCmd1.Parameters["@OtherValue"].IsNullable = true;
                mCmd1.Parameters.Add("@Rating", OleDbType.Double);
                mCmd1.Parameters["@Rating"].IsNullable = true;
                if (blnInsert == true)
                {
                    mCmd1.Parameters.Add("@UniId", OleDbType.VarChar);
                    mCmd1.Parameters["@UniId"].IsNullable = true;
                    // A null, empty or all-blank UniId is stored as NULL; any other value is
                    // trimmed, so " x1 " is stored as "x1".
                    if (Convert.ToString(UniId ?? "").Trim() == string.Empty)
                    {
                        mCmd1.Parameters["@UniId"].Value = System.DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@UniId"].Value = UniId.Trim();
                    }
                }
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Que_id", OleDbType.VarChar);
                if (PreApp_id != 0)
                {
                    mCmd1.Parameters.Add("@PreApp_id", OleDbType.Integer);
                }
                else
                {
                    mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                }
                mCmd1.Parameters["@Ans_id"].Value = this.AnswerId;
                // AnsDate takes today's date from DateTime.Now, while AnsTime takes the full value
                // from TorriTix.GlobalFunctions.getDateTimeNow.
                mCmd1.Parameters["@AnsDate"].Value = DateTime.Now.Date;
                mCmd1.Parameters["@AnsTime"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                // A blank free-text value is stored as NULL rather than as an empty string.
                if (Convert.ToString(OtherValue ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@OtherValue"].Value = System.DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OtherValue"].Value = this.OtherValue;
                }
                // Val on the double gives the same number. A rating of 0 or below is stored as
                // NULL, so 0 and -1 both become NULL, while 3.5 is stored as 3.5.
                if (Convert.ToDouble(Microsoft.VisualBasic.Conversion.Val(this.Rating)) <= 0)
                {
                    mCmd1.Parameters["@Rating"].Value = System.DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@Rating"].Value = this.Rating;
                }
                mCmd1.Parameters["@Emp_code"].Value = this.Empcode;
                mCmd1.Parameters["@Qsheet_id"].Value = this.QsheetId;
                mCmd1.Parameters["@Que_id"].Value = this.QuestionId;
                if (PreApp_id != 0)
                {
                    mCmd1.Parameters["@PreApp_id"].Value = this.PreApp_id;
                }
                else
                {
                    mCmd1.Parameters["@App_id"].Value = this.App_id;
                }
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if(mCmd != null)
                    if(!mCmd.IsClosed) mCmd.Close();
            }
        }

        /// <summary>
        /// Returns the active sheets of one module as a table, or null on error. In the ORDER BY,
        /// desc applies only to QSheetTime, so dates come out ascending, and only sheets with the
        /// same date are ordered newest time first.
        /// </summary>
        public DataTable GetActiveSurveyQuestionSheet(int _QueModuleId)
        {
            sb = new System.Text.StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select Qsheet_id,Qtitle,Remark,Qdesc from QuestionSheet ");
                sb.Append(" Where IsActive=1 and WorkModule_ID=? ");
                sb.Append(" order by QSheetDate,QSheetTime desc ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _QueModuleId;
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the id of the newest active sheet of a module, ordered by date and then time, or
        /// 0 when there is none or the query fails. GetCommand runs before the try block, so a
        /// failure there reaches the caller.
        /// </summary>
        public int GetActiveQuestionSheet(int _QueModuleId)
        {
            System.Data.Common.DbDataReader oleRD = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            int _Qid = 0;
            try
            {
                sb.Append(" Select Qsheet_id from QuestionSheet ");
                sb.Append(" Where IsActive=1 and WorkModule_ID=? order by QSheetDate desc,QSheetTime desc" );
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _QueModuleId;
                oleRD = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (oleRD.HasRows)
                {
                    oleRD.Read();
                    _Qid = Convert.ToInt32(oleRD["Qsheet_id"]);
                }
                else
                {
                    _Qid = 0;
                }
                oleRD.Close();
                return _Qid;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return 0;
            }
            finally
            {
                if(oleRD != null)
                    if(!oleRD.IsClosed) oleRD.Close();
            }
        }

        /// <summary>
        /// Returns true when another sheet already has exactly this title. The sheet's own id is
        /// excluded, so saving a sheet with its title unchanged is not flagged. For example,
        /// editing sheet 5 titled "Exit" while sheet 8 is also titled "Exit" gives true. Passing 0
        /// excludes only a sheet whose id is 0. On error it returns false with ex set.
        /// </summary>
        public bool CheckDuplicateQSTitle(int _Qsheet_id, string _Qtitle)
        {
            System.Data.Common.DbDataReader oleRD = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            bool _flag = false;
            try
            {
                sb.Append(" Select Qsheet_id from QuestionSheet ");
                sb.Append(" Where Qsheet_id <> ? and Qtitle = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters["@Qsheet_id"].Value = _Qsheet_id;
                mCmd1.Parameters.Add("@Qtitle", OleDbType.VarChar);
                mCmd1.Parameters["@Qtitle"].Value = _Qtitle;
                oleRD = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (oleRD.HasRows)
                {
                    oleRD.Read();
                    _flag = true;
                }
                oleRD.Close();
                return _flag;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return _flag;
            }
            finally
            {
                if(oleRD != null)
                    if(!oleRD.IsClosed) oleRD.Close();
            }
        }

        /// <summary>
        /// Checks that an employee has answered every question of a sheet under one application key
        /// before a request is sent. Problems are reported only through errMsg, which stays
        /// unchanged when all checks pass, so callers test whether it was set. A thrown error goes
        /// to ex and also leaves errMsg unchanged.
        /// </summary>
        public void QuestionSubmitted(int mQSheetId, int mEmpCode, int mApp_id, string mUniId, ref string errMsg, bool IsPreApp = false, int mPreApp_id = 0)
        {
            System.Data.Common.DbDataReader Rdr = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            int mAnsCount = 0, mQueCount = 0;

            try
            {
                sb.Clear();
                sb.Append(" Select count(que_id) as mCount from EmpAnswer Where QSheet_Id = ? and Emp_code = ? ");
                // The key condition is chosen in this order. With no App_id and IsPreApp false,
                // App_id plus UniId is used; with IsPreApp true and no PreApp_id, PreApp_id plus
                // UniId; otherwise a positive App_id is matched alone, and failing that a positive
                // PreApp_id. The parameter blocks below add App_id or PreApp_id according to
                // IsPreApp, and add UniId for the first two cases, after sheet and employee,
                // matching the order of the placeholders.
                if (mApp_id == 0 && IsPreApp == false)
                {
                    sb.Append(" AND EmpAnswer.App_id = ? AND EmpAnswer.UniId = ? ");
                }
                else if (mPreApp_id == 0 && IsPreApp == true)
                {
                    sb.Append(" AND EmpAnswer.PreApp_id = ? AND EmpAnswer.UniId = ? ");
                }
                else if (mApp_id > 0) 
                {
                    sb.Append(" AND EmpAnswer.App_id = ? ");
                }
                else if (mPreApp_id > 0) 
                {
                    sb.Append(" AND EmpAnswer.PreApp_id = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                if (IsPreApp == false)
                {
                    mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                    mCmd1.Parameters["@App_id"].Value = mApp_id;

                }
                else
                {
                    mCmd1.Parameters.Add("@PreApp_id", OleDbType.Integer);
                    mCmd1.Parameters["@PreApp_id"].Value = mPreApp_id;
                }
                if (mApp_id == 0 && IsPreApp == false)
                {
                    mCmd1.Parameters.Add("@UniId", OleDbType.VarChar);
                    mCmd1.Parameters["@UniId"].Value = mUniId;
                }
                else if (mPreApp_id == 0 && IsPreApp == true)
                {
                    mCmd1.Parameters.Add("@UniId", OleDbType.VarChar);
                    mCmd1.Parameters["@UniId"].Value = mUniId;
                }
                mCmd1.Parameters["@QSheet_Id"].Value = mQSheetId;
                mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                Rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (Rdr.HasRows == true)
                {
                    Rdr.Read();
                    // Val converts the count whatever numeric type the provider returns for it.
                    mAnsCount = Convert.ToInt32(Conversion.Val(Rdr[0]));
                }
                Rdr.Close();

                // Having no answers at all gets its own message, given before the question count
                // is read.
                if (mAnsCount == 0)
                {
                    errMsg = "Please fill exit process form.";
                    return;
                }

                if (mAnsCount > 0)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select count(que_id) as mCount from QuestionSheetDef Where QSheet_Id=?");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                    mCmd1.Parameters["@QSheet_Id"].Value = mQSheetId;
                    Rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (Rdr.HasRows == true)
                    {
                        Rdr.Read();
                        mQueCount = Convert.ToInt32(Conversion.Val(Rdr[0]));
                    }
                    Rdr.Close();

                    // Only counts are compared. A sheet with 5 questions and 4 stored answers
                    // fails here.
                    if (mAnsCount != mQueCount)
                    {
                        errMsg = "Please answer all the questions, to send the request.";
                        return;
                    }

                    // Matching counts can still include a free-text question whose stored answer
                    // is blank. CheckQSheetAnstoOthers returns true in that case, and the same
                    // message is set.
                    if (CheckQSheetAnstoOthers(mQSheetId, mEmpCode, mApp_id, IsPreApp, mPreApp_id))
                    {
                        errMsg = "Please answer all the questions, to send the request.";
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if(Rdr != null)
                    if(!Rdr.IsClosed) Rdr.Close();
            }
        }
        /// <summary>
        /// Returns true when any question on the sheet that has no rows in answermast has a stored
        /// answer for this employee and key whose OtherValue is NULL or empty. It lists those
        /// questions first, then queries EmpAnswer once per question and stops at the first hit. An
        /// error, or a sheet with no such question, gives false.
        /// </summary>
        public bool CheckQSheetAnstoOthers(int mQSheetId, int mEmpCode, int mApp_id, bool IsPreApp = false, int mPreApp_id = 0) {
            bool IsAns = false;
            System.Data.Common.DbDataReader Rdr = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            dt = new DataTable();

            try
            {
                sb.Clear();
                sb.Append(" SELECT que_id FROM QuestionSheetDef WHERE QSheet_Id = ? ");
                sb.Append(" AND Que_id NOT IN(SELECT Que_id FROM answermast) ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                mCmd1.Parameters["@QSheet_Id"].Value = mQSheetId;
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            sb.Clear();
                            sb.Append(" Select QSheet_Id FROM EmpAnswer Where QSheet_Id = ? AND ");
                            sb.Append(" Emp_code = ?");
                            // If neither an App_id nor a PreApp_id matches the IsPreApp setting,
                            // no key condition is added, and the employee's answers under any
                            // application count.
                            if (mApp_id != 0 && IsPreApp == false)
                            {
                                sb.Append(" AND EmpAnswer.App_id = ?");
                            }
                            else if (mPreApp_id != 0 && IsPreApp == true)
                            {
                                sb.Append(" AND EmpAnswer.PreApp_id = ?");
                            }
                            sb.Append(" AND que_id=? ");
                            sb.Append(" AND (OtherValue IS NULL or OtherValue = '') ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                            if (mApp_id != 0 && IsPreApp == false)
                            {
                                mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                            }
                            else if (mPreApp_id != 0 && IsPreApp == true)
                            {
                                mCmd1.Parameters.Add("@PreApp_id", OleDbType.Integer);
                            }
                            mCmd1.Parameters.Add("@que_id", OleDbType.Integer);
                            mCmd1.Parameters["@QSheet_Id"].Value = mQSheetId;
                            mCmd1.Parameters["@Emp_code"].Value = mEmpCode;
                            if (mApp_id != 0 && IsPreApp == false)
                            {
                                mCmd1.Parameters["@App_id"].Value = mApp_id;
                            }
                            else if (mPreApp_id != 0 && IsPreApp == true)
                            {
                                mCmd1.Parameters["@PreApp_id"].Value = mPreApp_id;
                            }
                            // que_id is passed as text to an Integer parameter. The placeholders
                            // are sheet, employee, the optional key, then que_id, in the order the
                            // parameters are added.
                            mCmd1.Parameters["@que_id"].Value = dt.Rows[i]["que_id"].ToString();
                            Rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            if (Rdr.HasRows == true)
                            {
                                IsAns = true;
                                // break leaves the reader open; the Close after the loop and the
                                // finally block close it.
                                break;
                            }
                            Rdr.Close();
                        }
                        Rdr.Close();
                    }
                }
                return IsAns;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (Rdr != null) if (!Rdr.IsClosed) Rdr.Close();
            }
        }

        /// <summary>
        /// Returns every stored answer with the sheet title, question text and chosen option,
        /// filtered by module, sheet and question for each argument that is nonzero; 0 means no
        /// filter on that field. The LEFT JOIN keeps answers whose Ans_id has no AnswerMast row,
        /// such as free-text answers, with PossibleAns NULL. Errors return null with ex set.
        /// </summary>
        public DataSet QASReport(int mModuleId, int QSheetId, int mQuestionId)
        {
            DataSet _ds = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            try
            {
                sb.Append(" SELECT QuestionSheet.Qtitle, QuestionBank.Question, AnswerMast.PossibleAns,");
                sb.Append(" EmpAnswer.Emp_code, EmpAnswer.Que_id, EmpAnswer.Ans_id, EmpAnswer.Qsheet_id ");
                sb.Append(" FROM QuestionSheet INNER JOIN EmpAnswer ");
                sb.Append(" ON QuestionSheet.Qsheet_id = EmpAnswer.Qsheet_id INNER JOIN QuestionBank ");
                sb.Append(" ON EmpAnswer.Que_id = QuestionBank.Que_id LEFT JOIN AnswerMast  ");
                sb.Append(" ON EmpAnswer.Ans_id = AnswerMast.Ans_id ");
                // WHERE 1=1 lets each optional filter begin with And. Parameters are added in the
                // same order as the filters, so for arguments (0, 12, 40) only the sheet and
                // question placeholders exist, and they take 12 and then 40.
                sb.Append(" WHERE 1=1 ");
                mCmd1.Parameters.Clear();
                if (mModuleId != 0)
                {
                    sb.Append(" And QuestionSheet.WorkModule_ID=? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = mModuleId;
                }
                if (QSheetId != 0)
                {
                    sb.Append(" And QuestionSheet.Qsheet_id=? ");
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                    mCmd1.Parameters["@Qsheet_id"].Value = QSheetId;
                }
                if (mQuestionId != 0)
                {
                    sb.Append(" And QuestionBank.Que_id=? ");
                    mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                    mCmd1.Parameters["@Que_id"].Value = mQuestionId;
                }
                mCmd1.CommandText = sb.ToString();
                _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                _ds.DataSetName = "QASReport";
                return _ds;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                _ds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns as a DataTable the same two question lists that the SqlDataSource overload
        /// binds, but without an ORDER BY. It returns the first table of the result, the empty
        /// table created at the start when there is none, or null on error.
        /// </summary>
        public DataTable FillQuestionSheetDef(string mCategoryId, string mSheetId)
        {
            sb = new System.Text.StringBuilder();
            dt = new DataTable();

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (mSheetId == "0")
                {
                    sb.Append(" Select 0 as Qsheet_id,Que_id,0 as OrderNo, Question, IsCompulsory,-1 as Ans_id,'' as OtherValue ");
                    sb.Append(" from QuestionBank,QuestionCategory  ");
                    sb.Append(" Where QuestionBank.QueCategoryId= QuestionCategory.QueCategoryId ");
                    if (mCategoryId != "")
                    {
                        sb.Append(" And QuestionBank.QueCategoryId = ? ");
                        // The parameter list is cleared only here and in the sheet branch, where a
                        // placeholder is added to the text. The category id goes in as text to an
                        // Integer parameter.
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@QueCategoryId", OleDbType.Integer);
                        mCmd1.Parameters["@QueCategoryId"].Value = mCategoryId;
                    }
                }
                else
                {
                    sb.Append(" Select QuestionSheetDef.Qsheet_id, QuestionSheetDef.Que_id, ");
                    sb.Append(" OrderNo, Question, IsCompulsory,-1 as Ans_id, '' as OtherValue ");
                    sb.Append(" from QuestionSheet,QuestionSheetDef,QuestionBank ");
                    sb.Append(" Where QuestionSheetDef.Que_id= QuestionBank.Que_id ");
                    sb.Append(" And QuestionSheet.Qsheet_id=QuestionSheetDef.Qsheet_id ");
                    if (mSheetId != "")
                    {
                        sb.Append(" And QuestionSheet.Qsheet_id = ? ");
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                        mCmd1.Parameters["@Qsheet_id"].Value = mSheetId;
                    }
                }
                mCmd1.CommandText = sb.ToString();
                DataSet _ds = new DataSet();
                _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (_ds != null)
                {
                    if (_ds.Tables.Count > 0)
                    {
                        dt = _ds.Tables[0];
                    }
                }
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }



        /// <summary>
        /// Moves answers saved under a temporary UniId onto the real application. This employee's
        /// rows with that UniId get App_id set to _SrNo; then the employee's remaining rows with
        /// App_id 0 and a UniId, on any sheet of the given module, are deleted. Both statements run
        /// through ExecTrans on the pObjDB passed in, not on objDB, and nothing here begins,
        /// commits or rolls back a transaction.
        /// </summary>
        public bool SetQASApp_id(int _SrNo, int mEmp_Code, int mWorkModule_ID, string mQASGuid, PelriZa.Interface.IDatabase pObjDB)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "UPDATE EmpAnswer SET App_id = ? WHERE UniId = ? AND Emp_code = ?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@UniId", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@App_id"].Value = _SrNo;
                mCmd1.Parameters["@UniId"].Value = mQASGuid;
                mCmd1.Parameters["@Emp_code"].Value = mEmp_Code;
                // A result of 0 from the update is treated as nothing moved. The method returns
                // false and skips the clean-up delete. For example, guid rows for employee 10 get
                // App_id 55, and then any other App_id 0 rows of employee 10 with a UniId in
                // module 7 are removed.
                if (pObjDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters) == 0)
                {
                        return false;
                }
                else
                {
                    // Runs after the update, so the rows that now have App_id = _SrNo no longer
                    // match App_id = 0 and are kept.
                    mCmd1.CommandText = "DELETE FROM EmpAnswer WHERE Emp_code = ? AND App_id = 0 AND UniId IS NOT NULL AND QSheet_id IN(SELECT Qsheet_id FROM QuestionSheet WHERE WorkModule_ID = ?)";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = mEmp_Code;
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = mWorkModule_ID;
                    pObjDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
        }

        /// <summary>
        /// Sets PreparedBy to the given employee on every sheet where it is NULL. It returns true
        /// once the statement has run and false on error, without setting ex.
        /// </summary>
        public bool UpdateQuestionSheetPrepBy(int mEmpCode)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" UPDATE QuestionSheet SET PreparedBy = ? WHERE PreparedBy IS NULL ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@PreparedBy", OleDbType.Integer);
                mCmd1.Parameters["@PreparedBy"].Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns true if the employee has at least one answer row with this UniId, narrowed
        /// further by pFilter. pFilter is appended as raw SQL after the two bound conditions, so it
        /// has to start with a connector such as " AND " and must not contain ? placeholders, since
        /// only two parameters are supplied. An empty string adds nothing.
        /// </summary>
        public bool CheckIfQASAnswerExists(int pEmpCode, string pUnitId, string pFilter)
        {
            System.Data.Common.DbDataReader Rdr = null;
            try
            {
                sb = new System.Text.StringBuilder();
                bool mIsExits = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select Qsheet_id from EmpAnswer ");
                sb.Append("  where EmpAnswer.Emp_code=? and EmpAnswer.UniId=? ");
                sb.Append(pFilter);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = pEmpCode;
                mCmd1.Parameters.Add("@UnitId", OleDbType.VarChar).Value = pUnitId;
                Rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (Rdr.HasRows) mIsExits = true;
                Rdr.Close();

                return mIsExits;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
                if(Rdr != null)
                    if(!Rdr.IsClosed) Rdr.Close();
            }
        }

        /// <summary>
        /// Returns a view of the distinct sheet ids in use: those named in WorkFlow_Rule and, for a
        /// module listed in tnames, also those stored in that module's table and in WorkFlow_Log
        /// rows of that module. UNION removes duplicates across the parts. Errors return null with
        /// ex set.
        /// </summary>
        public DataView GetAssignQSheetIds(string pModuleID)
        {
            sb = new System.Text.StringBuilder();
            dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select distinct QSheet_Id from WorkFlow_Rule ");

                // Maps module ids to the table that stores their sheet id; "7" and "22" both map
                // to EmpExitReq. pModuleID is checked against these keys before it is appended to
                // the SQL, so only these six values reach the text. Any other value, such as "3",
                // returns only the WorkFlow_Rule ids.
                Dictionary<string, string> tnames = new Dictionary<string, string>();
                tnames.Add("1", "LeaveTrans");      tnames.Add("11", "InterviewRoundTrans");    tnames.Add("22", "EmpExitReq");
                tnames.Add("7", "EmpExitReq");      tnames.Add("2", "TRAININGMAST");            tnames.Add("19", "ConfRequestTrans");

                if (pModuleID != string.Empty && tnames.ContainsKey(pModuleID))
                {
                    sb.Append(" union ");
                    sb.Append(" select distinct Qsheet_Id from ");
                    // Module "7" is written out directly, giving the same table as its dictionary
                    // entry.
                    if (pModuleID == "7") { sb.Append("EmpExitReq"); }
                    else { sb.Append(tnames[pModuleID]); }
                    sb.Append(" where Qsheet_Id IS NOT NULL ");
                    sb.Append(" union ");
                    sb.Append(" select distinct QSheet_Id from WorkFlow_Log ");
                    sb.Append(" where Qsheet_Id IS NOT NULL ");
                    sb.Append(" And WorkModule_ID =");
                    sb.Append(pModuleID);
                }

                mCmd1.CommandText = sb.ToString();
                DataSet _ds = new DataSet();
                _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (_ds != null)
                {
                    if (_ds.Tables.Count > 0)
                    {
                        dt = _ds.Tables[0];
                    }
                }

                // When the query yields no table, dt is still the empty table created above, so an
                // empty view is returned rather than null.
                return dt.DefaultView;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Lists free-text answers with the question and the employee's code and name, filtered by
        /// module, sheet and question for each argument that is nonzero. GROUP BY over all four
        /// output columns merges identical rows, so one employee giving the same text to one
        /// question twice appears once. Rows are sorted by question, then employee code. Errors
        /// return null with ex set.
        /// </summary>
        public DataSet QASOtherValueReport(int mModuleId, int mQSheetId, int mQuestionId)
        {
            DataSet _ds = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            try
            {
                sb.Append(" SELECT QuestionBank.Question,empinfo.emp_t_code,empinfo.emp_name,EmpAnswer.otherValue ");
                sb.Append(" FROM QuestionSheet INNER JOIN EmpAnswer ");
                sb.Append(" ON QuestionSheet.Qsheet_id = EmpAnswer.Qsheet_id INNER JOIN QuestionBank ");
                sb.Append(" ON EmpAnswer.Que_id = QuestionBank.Que_id INNER JOIN EmpInfo ");
                sb.Append(" ON EmpInfo.emp_code=EmpAnswer.emp_code ");
                sb.Append(" Where EmpAnswer.othervalue IS NOT NULL ");
                // For database types 2 and 4, empty strings are excluded as well; for other types
                // only NULL is excluded here.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Append(" AND EmpAnswer.othervalue <> '' ");
                        break;
                    default:
                        break;
                }
                mCmd1.Parameters.Clear();
                if (mModuleId != 0)
                {
                    sb.Append(" And QuestionSheet.WorkModule_ID=? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = mModuleId;
                }
                if (mQSheetId != 0)
                {
                    sb.Append(" And QuestionSheet.Qsheet_id=? ");
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                    mCmd1.Parameters["@Qsheet_id"].Value = mQSheetId;
                }
                if (mQuestionId != 0)
                {
                    sb.Append(" And QuestionBank.Que_id=? ");
                    mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                    mCmd1.Parameters["@Que_id"].Value = mQuestionId;
                }
                sb.Append(" GROUP BY QuestionBank.Question ,empinfo.emp_t_code,empinfo.emp_name,EmpAnswer.otherValue ");
                sb.Append(" ORDER BY QuestionBank.Question ,empinfo.emp_t_code ");
                mCmd1.CommandText = sb.ToString();
                _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return _ds;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
            finally
            {
            }
        }

		/// <summary>
		/// Binds the list of distinct answered questions on one sheet of one module. For any
		/// ReportType other than "PieChart", null included, only questions with a non-NULL
		/// free-text answer are listed, and on database types 2 and 4 only non-empty ones. For a
		/// pie chart, every answered question is listed.
		/// </summary>
		public void FillQuestionsList(string mQueModuleId, string mQSheetID, ref SqlDataSource mSqlDataSource1)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT DISTINCT QuestionBank.Question, QuestionBank.Que_id ");
                sb.Append(" FROM QuestionSheet INNER JOIN EmpAnswer ");
                sb.Append(" ON QuestionSheet.Qsheet_id = EmpAnswer.Qsheet_id INNER JOIN QuestionBank ");
                sb.Append(" ON EmpAnswer.Que_id = QuestionBank.Que_id ");
                sb.Append(" Where ");
                if(ReportType != "PieChart")
                {
                    sb.Append(" EmpAnswer.othervalue IS NOT NULL ");
                }
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        if (ReportType != "PieChart")
                        {
                            sb.Append(" AND EmpAnswer.othervalue <> '' ");
                        }
                        break;
                    default:
                        break;
                }
                // The connector is added only when a free-text condition comes before it. The
                // pie-chart text therefore reads " Where  QuestionSheet.WorkModule_ID=? AND ...",
                // and the other text reads "... IS NOT NULL  AND  QuestionSheet.WorkModule_ID=?
                // ...".
                if (ReportType != "PieChart")
                {
                    sb.Append(" AND ");
                }
                sb.Append(" QuestionSheet.WorkModule_ID=? ");
                sb.Append(" AND QuestionSheet.Qsheet_id=? ");
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", DbType.Int32, mQueModuleId);
                mSqlDataSource1.SelectParameters.Add("@Qsheet_id", DbType.Int32, mQSheetID);
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }


/// <summary>
/// Returns employees with EmpStatus 'A', do_join on or before today and do_left on or after today,
/// who have answered a sheet of module 3000, or, when Participated is false, who have not. A
/// nonzero pQSheet_ID narrows the answers to that sheet. Errors return null with ex set.
/// </summary>
public DataSet GetNotparticipateEmpinSurvey(int pQSheet_ID, bool Participated)
 {
     DataSet _ds = new DataSet();
     WebConnection.BraneBex.GetCommand(ref mCmd1);
     sb = new System.Text.StringBuilder();
     try
     {
         sb.Append(" SELECT emp_code, emp_t_code, emp_name, dept, DivisionMaster.DivisionName ");
         sb.Append(" FROM empinfo ");
         sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
         sb.Append(" WHERE emp_code ");
         // Participated switches between IN and NOT IN over the same subquery; true lists
         // employees with at least one answer row.
         sb.Append(Participated ? " in ( " : " not in ( ");
         sb.Append(" SELECT DISTINCT emp_code FROM QuestionSheet INNER JOIN EmpAnswer ");
         sb.Append(" ON QuestionSheet.QSheet_ID=EmpAnswer.QSheet_ID ");
         sb.Append(" WHERE WorkModule_Id=3000 ");
         if (pQSheet_ID != 0)
         {
             sb.Append(" AND QuestionSheet.QSheet_ID= ");
             // The sheet id is an int and is appended as its decimal text rather than bound as a
             // parameter, so the only placeholders are the two dates below.
             sb.Append(pQSheet_ID);
         }
         sb.Append(")");
         sb.Append(" AND empinfo.EmpStatus='A' ");
         sb.Append(" AND empinfo.do_left >=? AND empinfo.do_join <= ? ");


         mCmd1.Parameters.Clear();
         // Both placeholders receive today's date, the first for do_left and the second for
         // do_join.
         mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = System.DateTime.Now.Date;
         mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Now.Date;
         mCmd1.CommandText = sb.ToString();
         _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
         return _ds;
     }
     catch (Exception ex)
     {
         this.ex = ex;
         return null;
     }
 }

        /// <summary>
        /// Builds a pivoted report with one row per employee of an approved exit request and one
        /// column per question answered on the sheet. It runs two queries: the first lists the
        /// distinct questions, and the second groups the answers with one generated column per
        /// question. The generated columns are then renamed to the question text. It returns an
        /// empty DataSet when no question has answers and null on error.
        /// </summary>
        public DataSet getEmpExitQASReport(int ModuleId,int QSheet_Id) {
            DataSet _ds = new DataSet();
            DataSet _ds2 = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            System.Text.StringBuilder strQuestionIds = new System.Text.StringBuilder();
            
            try {
                sb.Append(" SELECT DISTINCT QuestionBank.Que_id ,QuestionBank.question ");
                sb.Append(" From QuestionBank INNER JOIN  empanswer  ");
                sb.Append(" ON QuestionBank.Que_id = empanswer.Que_id  INNER JOIN empexitreq ");
                sb.Append(" ON empexitreq.emp_code=empanswer.emp_code ");
                sb.Append(" AND empexitreq.Qsheet_id=empanswer.Qsheet_id ");
                sb.Append(" AND empexitreq.SrNo=empanswer.App_id INNER JOIN questionsheet ");
                sb.Append(" ON questionsheet.Qsheet_id=empanswer.Qsheet_id ");
                sb.Append(" WHERE empexitreq.ApproveFlag = 1 AND questionsheet.workmodule_ID = ? AND empanswer.Qsheet_id = ?  ");
                sb.Append(" ORDER BY QuestionBank.Que_id ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                mCmd1.CommandText = sb.ToString();
                _ds2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (_ds2 != null) {
                    if (_ds2.Tables.Count > 0) {
                        if (_ds2.Tables[0].Rows.Count > 0) {
                            for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++) {
                                DataRow dr = _ds2.Tables[0].Rows[i];

                                // Each question becomes a max(case ...) column aliased "Que_<i>".
                                // Within an employee's group only the row for that question is
                                // non-NULL, so max picks it. The inner case takes OtherValue when
                                // Ans_Id is 0 and the option text otherwise. With questions 12 and
                                // 15 the list reads max(case when empanswer.Que_Id = '12' ...)
                                // "Que_0", max(case ... '15' ...) "Que_1".
                                strQuestionIds.Append(" max(case when empanswer.Que_Id = '");
                                strQuestionIds.Append(Convert.ToString(dr[0]));
                                strQuestionIds.Append("'  then case when empanswer.Ans_Id = 0 then empanswer.OtherValue Else Answermast.PossibleAns end end) \"");
                                // Because + binds more tightly than ??, this is ("Que_" + i) ??
                                // "", which is never null, so the alias is simply Que_0, Que_1 and
                                // so on. The renaming step later builds the same names.
                                strQuestionIds.Append(Convert.ToString("Que_" + i ?? ""));
                                strQuestionIds.Append("\"");
                                // A comma goes between columns but not after the last one, because
                                // the list ends the SELECT clause just before FROM.
                                if (i < _ds2.Tables[0].Rows.Count - 1)
                                {
                                    strQuestionIds.Append(", ");
                                }
                            }                            
                            sb.Clear();
                            sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,DesigMaster.DesigName desig,DivisionMaster.DivisionName, EmpUnit.UnitName,EmpCategory.CategoryName, ");
                            sb.Append(" EmpGroup.GroupName,empinfo.do_join,empexitreq.ResigPropDt,empinfo.do_resign, ");
                            sb.Append(strQuestionIds.ToString());
                            sb.Append(" FROM empanswer INNER JOIN empinfo ");
                            sb.Append(" ON empanswer.emp_code = empinfo.emp_code LEFT JOIN Answermast  ");
                            sb.Append(" ON Answermast.ans_id=empanswer.ans_id INNER JOIN questionsheet ");
                            sb.Append(" ON questionsheet.Qsheet_id=empanswer.Qsheet_id  INNER JOIN empexitreq ");
                            sb.Append(" ON empexitreq.emp_code=empanswer.emp_code ");
                            sb.Append(" AND empexitreq.Qsheet_id=empanswer.Qsheet_id ");
                            sb.Append(" AND empexitreq.SrNo=empanswer.App_id LEFT JOIN DivisionMaster ");
                            sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpCategory ");
                            sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpGroup ");
                            sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpUnit ");
                            sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID ");
                            sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                            // The main query adds IsRevoke=0, which the question list does not
                            // use. A question answered only on revoked requests still gets a
                            // column, and that column holds NULL.
                            sb.Append(" WHERE empexitreq.ApproveFlag=1 AND IsRevoke=0 AND questionsheet.workmodule_ID= ? AND empanswer.Qsheet_id= ?  ");
                            sb.Append(" GROUP BY empinfo.emp_t_code, empinfo.emp_name ,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,DesigMaster.DesigName,DivisionMaster.DivisionName,EmpUnit.UnitName,EmpCategory.CategoryName,  ");
                            sb.Append(" EmpGroup.GroupName, empinfo.do_join,empexitreq.ResigPropDt,empinfo.do_resign ");
                            sb.Append(" ORDER BY empinfo.emp_t_code ");


                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                            mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                            mCmd1.CommandText = sb.ToString();
                            _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            if (_ds != null) {
                                if (_ds.Tables.Count > 0) {
                                    if (_ds.Tables[0].Rows.Count > 0) {
                                        // Renaming walks the question list again in the same
                                        // order, so index i still matches column Que_<i>; it runs
                                        // only when the report has rows. A name already present
                                        // gets a suffix: if "Reason" is taken it becomes
                                        // "Reason(1)", and if that is taken too, "Reason(1)(2)",
                                        // because each suffix is added to the already extended
                                        // text.
                                        for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++) {
                                            DataTable dt = _ds.Tables[0];
                                            DataRow dr = _ds2.Tables[0].Rows[i];
                                            string text = Convert.ToString(dr[1]);
                                            int count = 0;
                                            while (dt.Columns.Contains(text))
                                            {
                                                count++;
                                                text = text + "(" + count + ")";
                                            }
                                            dt.Columns["Que_" + i ?? ""].ColumnName = text;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return _ds;
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Builds the same kind of pivoted report for training feedback on TrainingTrans rows with
        /// TT_STATUS 'C', adding training name, dates and faculty columns. strquestionTyp names the
        /// EmpAnswer column that links to TrainingTrans.TT_ID, and "PreApp_id" also switches the
        /// sheet link to PreQsheet_id. It returns null for a name that is not a plain identifier or
        /// on error, and an empty DataSet when the question list is empty.
        /// </summary>
        public DataSet getTrainingQASReport(int ModuleId, int QSheet_Id, string strquestionTyp)
        {
            DataSet _ds = new DataSet();
            DataSet _ds2 = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            System.Text.StringBuilder strQuestionIds = new System.Text.StringBuilder();

            try
            {
                // The name is joined into the SQL as empanswer.<name>, so it must match the
                // identifier pattern before any query is built. "App_id" is accepted; "App_id "
                // with a trailing space is refused.
                if (strquestionTyp == null || !System.Text.RegularExpressions.Regex.IsMatch(strquestionTyp, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    return null;
                }
                // Ans_Id is part of the DISTINCT list, so a question appears once for each
                // distinct answer id. A question answered once with 0 and once with option 7
                // yields two rows, and so two columns.
                sb.Append(" SELECT DISTINCT QuestionBank.Que_id ,QuestionBank.question ,empanswer.Ans_Id ");
                sb.Append(" From QuestionBank INNER JOIN  empanswer  ");
                sb.Append(" ON QuestionBank.Que_id = empanswer.Que_id  INNER JOIN TrainingTrans ");
                sb.Append(" ON TrainingTrans.emp_code=TrainingTrans.emp_code ");
                if (strquestionTyp == "PreApp_id")
                {
                    sb.Append(" AND TrainingTrans.PreQsheet_id=empanswer.Qsheet_id ");
                }
                else
                {
                    sb.Append(" AND TrainingTrans.Qsheet_id=empanswer.Qsheet_id ");
                }
                // The same join conditions are repeated in the main query below, so both queries
                // read the same answer rows.
                sb.Append(" AND TrainingTrans.TT_ID=empanswer." + strquestionTyp + "  INNER JOIN questionsheet ");
                sb.Append(" ON questionsheet.Qsheet_id=empanswer.Qsheet_id ");
                sb.Append(" WHERE TrainingTrans.TT_STATUS = 'C' AND questionsheet.workmodule_ID = ? AND empanswer.Qsheet_id = ?  ");
                sb.Append(" ORDER BY QuestionBank.Que_id ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                mCmd1.CommandText = sb.ToString();
                _ds2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (_ds2 != null)
                {
                    if (_ds2.Tables.Count > 0)
                    {
                        if (_ds2.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++)
                            {
                                DataRow dr = _ds2.Tables[0].Rows[i];

                                strQuestionIds.Append(" max(case when empanswer.Que_Id = '");
                                strQuestionIds.Append(Convert.ToString(dr[0]));
                                // The choice between OtherValue and PossibleAns is made for each
                                // question-list row from its Ans_Id, not for each answer. In the
                                // example above, one column shows free text and the other shows
                                // the option text, and the second is renamed "<question>(1)".
                                if (Convert.ToString(dr["Ans_Id"]) == "0")
                                {
                                strQuestionIds.Append("'  then empanswer.OtherValue end) \"");
                                }
                                else {
                                    strQuestionIds.Append("'  then Answermast.PossibleAns end) \"");
                                }
                                strQuestionIds.Append(Convert.ToString("Que_" + i ?? ""));
                                strQuestionIds.Append("\"");
                                if (i < _ds2.Tables[0].Rows.Count - 1)
                                {
                                    strQuestionIds.Append(", ");
                                }
                            }
                            sb.Clear();
                            sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,empinfo.desig,DivisionMaster.DivisionName, EmpUnit.UnitName,EmpCategory.CategoryName, ");
                            sb.Append(" EmpGroup.GroupName,empinfo.do_join, ");
                            sb.Append(" TRAININGMAST.TR_Name,TRAININGMAST.TR_STARTDATE,TRAININGMAST.TR_ENDDATE,TRAININGMAST.TR_FACULTY, ");
                            sb.Append(strQuestionIds.ToString());
                            sb.Append(" FROM empanswer INNER JOIN empinfo ");
                            sb.Append(" ON empanswer.emp_code = empinfo.emp_code LEFT JOIN Answermast  ");
                            sb.Append(" ON Answermast.ans_id=empanswer.ans_id INNER JOIN questionsheet ");
                            sb.Append(" ON questionsheet.Qsheet_id=empanswer.Qsheet_id  INNER JOIN TrainingTrans   ");
                            sb.Append(" ON TrainingTrans.emp_code=TrainingTrans.emp_code ");
                            if (strquestionTyp == "PreApp_id")
                            {
                                sb.Append(" AND TrainingTrans.PreQsheet_id=empanswer.Qsheet_id ");
                            }
                            else
                            {
                                sb.Append(" AND TrainingTrans.Qsheet_id=empanswer.Qsheet_id ");
                            }
                            sb.Append("  AND TrainingTrans.TT_ID=empanswer." + strquestionTyp + " INNER JOIN TRAININGMAST ");
                            sb.Append(" ON TRAININGMAST.TR_ID=TrainingTrans.TT_TR_ID LEFT JOIN DivisionMaster ");
                            sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpCategory ");
                            sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpGroup ");
                            sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpUnit ");
                            sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID ");
                            sb.Append(" WHERE TrainingTrans.TT_STATUS = 'C'   AND questionsheet.workmodule_ID= ? AND empanswer.Qsheet_id= ?  ");
                            sb.Append(" GROUP BY empinfo.emp_t_code, empinfo.emp_name ,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,empinfo.desig,DivisionMaster.DivisionName,EmpUnit.UnitName,EmpCategory.CategoryName,  ");
                            sb.Append(" EmpGroup.GroupName, empinfo.do_join, ");
                            sb.Append(" TRAININGMAST.TR_Name,TRAININGMAST.TR_STARTDATE,TRAININGMAST.TR_ENDDATE,TRAININGMAST.TR_FACULTY ORDER BY empinfo.emp_t_code ");


                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                            mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                            mCmd1.CommandText = sb.ToString();
                            _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            if (_ds != null)
                            {
                                if (_ds.Tables.Count > 0)
                                {
                                    if (_ds.Tables[0].Rows.Count > 0)
                                    {
                                        for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++)
                                        {
                                            DataTable dt = _ds.Tables[0];
                                            DataRow dr = _ds2.Tables[0].Rows[i];
                                            string text = Convert.ToString(dr[1]);
                                            int count = 0;
                                            while (dt.Columns.Contains(text))
                                            {
                                                count++;
                                                text = text + "(" + count + ")";
                                            }
                                            dt.Columns["Que_" + i ?? ""].ColumnName = text;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return _ds;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds the pivoted report for answers given by approvers on exit requests, with the
        /// requesting employee's details on each row. Filter and the session restrictions are
        /// appended as raw SQL. It returns an empty DataSet when the question list is empty and
        /// null on error.
        /// </summary>
        public DataSet getClearanceQASReport(int ModuleId, int QSheet_Id,string Filter = "", string status="")
        {
            DataSet _ds = new DataSet();
            DataSet _ds2 = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();
            System.Text.StringBuilder strQuestionIds = new System.Text.StringBuilder();
            // A new Page is created here only to read the RestrictALL and AllowALL session values.
            System.Web.UI.Page page = new Page();

            try
            {
                // Unlike the exit and training reports, the question list is limited only by
                // module and sheet.
                sb.Append(" SELECT\tDISTINCT QuestionBank.Que_id ,QuestionBank.question ");
                sb.Append(" FROM QuestionBank  ");
                sb.Append(" INNER JOIN  empanswer   ON QuestionBank.Que_id = empanswer.Que_id  ");
                sb.Append(" INNER JOIN questionsheet  ON questionsheet.Qsheet_id=empanswer.Qsheet_id   ");
                sb.Append(" WHERE  questionsheet.workmodule_ID = ? AND empanswer.Qsheet_id = ? ");
                sb.Append(" ORDER BY QuestionBank.Que_id ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                mCmd1.CommandText = sb.ToString();
                _ds2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (_ds2 != null)
                {
                    if (_ds2.Tables.Count > 0)
                    {
                        if (_ds2.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++)
                            {
                                DataRow dr = _ds2.Tables[0].Rows[i];

                                strQuestionIds.Append(" max(case when empanswer.Que_Id = '");
                                strQuestionIds.Append(Convert.ToString(dr[0]));
                                strQuestionIds.Append("'  then case when empanswer.Ans_Id = 0 then empanswer.OtherValue Else Answermast.PossibleAns end end) \"");
                                strQuestionIds.Append(Convert.ToString("Que_" + i ?? ""));
                                strQuestionIds.Append("\"");
                                if (i < _ds2.Tables[0].Rows.Count - 1)
                                {
                                    strQuestionIds.Append(", ");
                                }
                            }
                            sb.Clear();
                            sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,DesigMaster.DesigName desig,DivisionMaster.DivisionName, EmpUnit.UnitName,EmpCategory.CategoryName, ");
                            sb.Append(" EmpGroup.GroupName,empinfo.do_join,empexitreq.ResigPropDt,empinfo.do_resign, ");
                            sb.Append(strQuestionIds.ToString());
                            sb.Append(" FROM empanswer ");
                            sb.Append(" LEFT JOIN Answermast   ON Answermast.ans_id=empanswer.ans_id ");
                            sb.Append(" INNER JOIN questionsheet  ON questionsheet.Qsheet_id=empanswer.Qsheet_id ");
                            sb.Append(" INNER JOIN WorkFlow_Log  ON QuestionSheet.WorkModule_ID = WorkFlow_Log.WorkModule_ID " +
                                            " AND QuestionSheet.Qsheet_id = WorkFlow_Log.Qsheet_Id ");
                            // Matching Emp_code to Apr_Emp_Code_Actual selects answers given by
                            // the approver who acted on the log entry. The exit request and the
                            // requesting employee are then reached through that log row.
                            sb.Append(" AND EmpAnswer.Emp_code = WorkFlow_Log.Apr_Emp_Code_Actual " +
                                            " AND EmpAnswer.App_Id = WorkFlow_Log.App_ID ");
                            sb.Append(" INNER JOIN empexitreq  ON empexitreq.emp_code=WorkFlow_Log.emp_code " +
                                            " AND empexitreq.SrNo=WorkFlow_Log.App_id ");
                            sb.Append(" INNER JOIN empinfo  ON empexitreq.emp_code = empinfo.emp_code  ");
                            sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                            sb.Append(" LEFT JOIN EmpCategory  ON empinfo.CategoryID = EmpCategory.CategoryID ");
                            sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                            sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                            sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                            sb.Append(" WHERE 1=1 And empexitreq.ApproveFlag=1 AND IsRevoke=0 AND questionsheet.workmodule_ID= ? AND empanswer.Qsheet_id= ?  ");
                            // Filter is added right after the two bound conditions and before
                            // GROUP BY, so it has to start with a connector such as " AND " and
                            // carry no ? placeholders. The two parameters are added after this
                            // text but still fill the only two placeholders, in order.
                            sb.Append(Filter);
                            // Both session values must be present for either to be applied; each
                            // is added as a condition joined with And.
                            if (page.Session["RestrictALL"] != null && page.Session["AllowALL"] != null)
                            {
                                sb.Append(" And ");
                                sb.Append(Convert.ToString(page.Session["RestrictALL"]));
                                sb.Append(" And ");
                                sb.Append(Convert.ToString(page.Session["AllowALL"]));
                            }
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@workmodule_ID", OleDbType.Integer).Value = ModuleId;
                            mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = QSheet_Id;
                            sb.Append(" GROUP BY empinfo.emp_t_code, empinfo.emp_name ,empinfo.gr_code,empinfo.br_code, ");
                            sb.Append(" empinfo.dept,DesigMaster.DesigName,DivisionMaster.DivisionName,EmpUnit.UnitName,EmpCategory.CategoryName,  ");
                            sb.Append(" EmpGroup.GroupName, empinfo.do_join,empexitreq.ResigPropDt,empinfo.do_resign ");
                            sb.Append(" ORDER BY empinfo.emp_t_code ");
                            mCmd1.CommandText = sb.ToString();
                            _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                            if (_ds != null)
                            {
                                if (_ds.Tables.Count > 0)
                                {
                                    if (_ds.Tables[0].Rows.Count > 0)
                                    {
                                        for (int i = 0; i < _ds2.Tables[0].Rows.Count; i++)
                                        {
                                            DataTable dt = _ds.Tables[0];
                                            DataRow dr = _ds2.Tables[0].Rows[i];
                                            string text = Convert.ToString(dr[1]);
                                            int count = 0;
                                            while (dt.Columns.Contains(text))
                                            {
                                                count++;
                                                text = text + "(" + count + ")";
                                            }
                                            dt.Columns["Que_" + i ?? ""].ColumnName = text;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return _ds;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the id and text of every question on a sheet. The single placeholder takes the
        /// sheet id; on error the initial null is returned.
        /// </summary>
        public DataSet GetQuestionBankIDs(int QsheetID)
        {
            DataSet _ds = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new System.Text.StringBuilder();

            try
            {
                sb.Append(" SELECT QuestionBank.Que_id,QuestionBank.Question ");
                sb.Append(" FROM QuestionBank  ");
                sb.Append(" INNER JOIN QuestionSheetDef ON QuestionSheetDef.Que_id = QuestionBank.Que_ID ");
                sb.Append(" INNER JOIN QuestionSheet ON QuestionSheet.Qsheet_id = QuestionSheetDef.Qsheet_id ");
                sb.Append(" WHERE QuestionSheet.Qsheet_id  = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QueiD", OleDbType.Integer);
                mCmd1.Parameters["@QueiD"].Value = QsheetID;
                _ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return _ds;
            }
            catch (Exception)
            {
                return _ds;
            }
        }
        /// <summary>
        /// Returns per-option answer counts for the questions of one sheet and module, as chart
        /// labels and values. The first SELECT gives one row per AnswerMast option with the number
        /// of matching EmpAnswer rows. The second adds one row labelled 'Other (No Choice Option)'
        /// for each question whose answers include Ans_id 0. A nonzero Que_id limits both parts to
        /// that question.
        /// </summary>
        public DataSet FillPieChart(int Que_id, int Qsheet_id, int Module_ID)
        {
            DataSet mSqlDataSource1 = new DataSet();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                sb.Append("SELECT AnswerMast.Que_id, AnswerMast.Ans_id, AnswerMast.PossibleAns as label,");
                sb.Append("AnswerMast.AnsOrderNo, AnswerMast.IsAnswer, AnswerMast.Others, ");
                // COUNT(Emp_code) skips the NULLs produced by the LEFT JOIN, so an option nobody
                // chose still appears, with value 0.
                sb.Append("QuestionBank.Question, COUNT(Emp_code) as value ");
                sb.Append("FROM QuestionBank INNER JOIN QuestionSheetDef ");
                sb.Append("ON QuestionBank.Que_id = QuestionSheetDef.Que_id INNER JOIN QuestionSheet ");
                sb.Append("ON QuestionSheetDef.Qsheet_id=QuestionSheet.Qsheet_id  INNER JOIN AnswerMast ");
                sb.Append("ON QuestionBank.Que_id = AnswerMast.Que_id LEFT JOIN EmpAnswer ");
                sb.Append("ON AnswerMast.Que_id = EmpAnswer.Que_id AND AnswerMast.Ans_id = EmpAnswer.Ans_id ");
                sb.Append(" AND EmpAnswer.Qsheet_id = QuestionSheetDef.Qsheet_id ");
                sb.Append("WHERE QuestionSheetDef.Qsheet_id = ? ");
                sb.Append("AND Questionsheet.WorkModule_ID=? ");
                if (Que_id != 0)
                {
                    sb.Append("AND AnswerMast.Que_id = ? ");
                }
                sb.Append("GROUP BY AnswerMast.Ans_id, AnswerMast.Que_id, AnswerMast.PossibleAns, AnswerMast.AnsOrderNo, ");
                sb.Append("AnswerMast.IsAnswer, AnswerMast.Others, QuestionBank.Question ");
                sb.Append(" Union ");
                sb.Append("SELECT QuestionBank.Que_id, 0 As Ans_id, 'Other (No Choice Option)' label,");
                // AnsOrderNo 1000 places the free-text row after options with lower order numbers
                // in the final sort by question and AnsOrderNo.
                sb.Append("1000 As AnsOrderNo, 0 As IsAnswer,'' As Others, QuestionBank.Question, ");
                sb.Append(" Case When  EmpAnswer.Ans_id = 0 Then COUNT(Emp_code) Else 0 End as value ");
                sb.Append("FROM QuestionBank INNER JOIN QuestionSheetDef ");
                sb.Append("ON QuestionBank.Que_id = QuestionSheetDef.Que_id INNER JOIN QuestionSheet ");
                sb.Append("ON QuestionSheetDef.Qsheet_id=QuestionSheet.Qsheet_id  LEFT JOIN EmpAnswer ");
                sb.Append("ON QuestionBank.Que_id = EmpAnswer.Que_id ");
                sb.Append(" AND EmpAnswer.Qsheet_id = QuestionSheetDef.Qsheet_id ");
                sb.Append("WHERE QuestionSheetDef.Qsheet_id = ? ");
                sb.Append("AND Questionsheet.WorkModule_ID=? ");
                // Filtering on Ans_id = 0 in WHERE drops the LEFT JOIN's unmatched rows, so a
                // question with no free-text answers gets no 'Other' row at all rather than a zero
                // count.
                sb.Append(" AND EmpAnswer.Ans_id = 0 ");
                if (Que_id != 0)
                {
                    sb.Append("AND QuestionBank.Que_id = ? ");
                }
                    sb.Append("GROUP BY QuestionBank.Que_id, QuestionBank.Question , EmpAnswer.Ans_id ");
                sb.Append("ORDER BY QuestionBank.Question, AnsOrderNo");
                mCmd1.CommandText = sb.ToString();
                // The placeholders run sheet, module, then the optional question in the first
                // part, and the same again in the second, so the parameters are added in that
                // order, with renamed duplicates for the second part. Que_id 0 gives four
                // parameters; a nonzero Que_id gives six.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters["@Qsheet_id"].Value = Qsheet_id;
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = Module_ID;
                if (Que_id != 0)
                {
                    mCmd1.Parameters.Add("@Que_id", OleDbType.Integer);
                    mCmd1.Parameters["@Que_id"].Value = Que_id;
                }
                mCmd1.Parameters.Add("@Qsheet_id1", OleDbType.Integer);
                mCmd1.Parameters["@Qsheet_id1"].Value = Qsheet_id;
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID1"].Value = Module_ID;
                if (Que_id != 0)
                {
                    mCmd1.Parameters.Add("@Que_id1", OleDbType.Integer);
                    mCmd1.Parameters["@Que_id1"].Value = Que_id;
                }
                mSqlDataSource1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mSqlDataSource1;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Deletes all answers of one employee for one sheet and application id. It returns true
        /// once the statement has run and false with ex set on error.
        /// </summary>
        public bool DeleteInterviewQAS(int Emp_code, int Qsheet_id, int App_id)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = " Delete From EmpAnswer Where Emp_code= ? and Qsheet_id= ? and App_id= ? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_id", OleDbType.Integer);
                mCmd1.Parameters["@Emp_code"].Value = Emp_code;
                mCmd1.Parameters["@Qsheet_id"].Value = Qsheet_id;
                mCmd1.Parameters["@App_id"].Value = App_id;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
        }

        /// <summary>
        /// Returns true when an id from the list appears in the table that belongs to pModuleID:
        /// LeaveTrans for "1", InterviewRoundTrans for "11", EmpExitReq for "7" or "22",
        /// TRAININGMAST for "2", ConfRequestTrans for "19". The ids are written into an IN list.
        /// Inside this method the mCmd1 parameter hides the field of the same name, so the command
        /// passed in runs the query with whatever parameters it already holds.
        /// </summary>
        public bool CheckQASReferenced(
                                string pQsheetId, 
                                string pModuleID, 
                                OleDbCommand mCmd1) {
            
            System.Data.Common.DbDataReader Rdr = null;
            System.Text.StringBuilder mbuilder = new System.Text.StringBuilder();
            bool mbool = false;
            try
            {
                // The list must be integers separated by commas, with optional minus signs and
                // spaces. "12", "12, 15" and " -3 " pass; "12;15" or null return false, meaning
                // not referenced.
                if (pQsheetId == null || !System.Text.RegularExpressions.Regex.IsMatch(pQsheetId, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$"))
                {
                    return mbool;
                }
                mbuilder = new System.Text.StringBuilder();
                if (pModuleID == "1")
                {
                    mbuilder.Append(" select Qsheet_Id from LeaveTrans where Qsheet_Id in (");
                    mbuilder.Append(pQsheetId);
                    mbuilder.Append(")");
                }
                else if (pModuleID == "11")
                {
                    mbuilder.Append(" select Qsheet_Id from InterviewRoundTrans where Qsheet_Id in (");
                    mbuilder.Append(pQsheetId);
                    mbuilder.Append(")");
                }
                else if (pModuleID == "7" || pModuleID == "22")
                {
                    mbuilder.Append(" select Qsheet_Id from EmpExitReq where Qsheet_Id in (");
                    mbuilder.Append(pQsheetId);
                    mbuilder.Append(")");
                }
                else if (pModuleID == "2")
                {
                    mbuilder.Append(" select Qsheet_Id from TRAININGMAST where Qsheet_Id in (");
                    mbuilder.Append(pQsheetId);
                    mbuilder.Append(")");
                }
                else if (pModuleID == "19")
                {
                    mbuilder.Append(" select Qsheet_Id from ConfRequestTrans where Qsheet_Id in (");
                    mbuilder.Append(pQsheetId);
                    mbuilder.Append(")");
                }
                if (mbuilder.Length == 0)
                {
                    // No entries of this module take a question sheet (e.g. surveys).
                    return mbool;
                }
                mCmd1.CommandText = mbuilder.ToString();
                Rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (Rdr.HasRows == true)
                {
                    mbool = true;
                }
                Rdr.Close();
                return mbool;
            }
            catch (Exception ex)
            {
                // Unchecked is taken as referenced, so that the sheet is not deleted.
                this.ex = ex;
                return true;
            }
            finally
            {
                if (Rdr != null) if (!Rdr.IsClosed) Rdr.Close();
            }
        }

        /// <summary>
        /// Writes one web-log entry under the "Admin" menu and the "QAS -&gt; Question Sheet"
        /// module, with the given description. The client address comes from the current request.
        /// Every error is swallowed, so the caller's result is not affected.
        /// </summary>
        private static void saveSettingsLog(string strLogDesc)
        {
            try
            {
                Page f = new Page();
                WebConnection.UserWebLog objLog = new WebConnection.UserWebLog();
                BridaFen.HomePageComp objSql = new BridaFen.HomePageComp();

                objLog.LogDesc = strLogDesc;
                objLog.TopMenuName = "Admin";
                objLog.ModuleName = "QAS -> Question Sheet";
                // The employee code is read from the "EmpCode" session value through a new Page.
                // Convert.ToInt32 of a missing value, which is null, gives 0.
                objLog.Emp_code = Convert.ToInt32(f.Session["EmpCode"]);
                objLog.UserType = 2;
                // Rebuilding the DateTime from its parts drops fractions of a second, so
                // 10:15:30.750 is logged as 10:15:30.
                objLog.LogDate = new System.DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                objLog.ActionId = 3;
                objLog.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                objLog.saveUserWebLog(false);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
