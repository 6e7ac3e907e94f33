/*
 * Maintains question modules and builds question-and-answer reports. SaveQuestionModule and
 * DeleteQuestionModule write to the QuestionModule table. FillQuestionModule lists modules from
 * WorkModule_Mast that are flagged IsQAS, and CallFillQuestionModule loads one module name for
 * editing. GetQASReportsModuleWise builds a large SQL query from the module id and from whether
 * the report is for the answering employee or the approver, binding positional parameters in the
 * same order as the ? marks it appends. It then runs a second query for the employee's request
 * rows and returns both tables in one DataSet.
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
    #region QuestionModule
    public class QuestionModule
    {
        /// <summary>
        /// These values are module ids compared against pWorkModule_ID and
        /// QuestionSheet.WorkModule_ID in the report query. Other ids (1, 5, 11, 19 and 22) are
        /// tested there as literals.
        /// </summary>
        public enum QuestionModules { ExitRoute = 7, Training = 2, Survey = 3000 };

        OleDbConnection mCon;
        /// <summary>
        /// Each method takes this command from BraneBex.GetCommand and rewrites its text and
        /// parameters, so calls on one instance must not overlap.
        /// </summary>
        OleDbCommand mCmd1;

        
        StringBuilder sb;
        /// <summary>
        /// Set by Save, Delete and CallFill on failure and never reset. GetQASReportsModuleWise
        /// does not use it.
        /// </summary>
        public Exception ex = null;
        private string mProvider = "";
        PelriZa.Interface.IDatabase objDB = null;

        public QuestionModule(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        #region ClassProperties
        public int QueModuleId
        {
            get;
            set;
        }
        public string QueModuleName
        {
            get;
            set;
        }
        #endregion

        #region Save

        /// <summary>
        /// Inserts when QueModuleId is 0, taking the new id from DbCommon.GetMaxID so the property
        /// holds it afterwards; otherwise renames the existing module. Both statements place the
        /// name first and the id last, matching the order in which parameters are added.
        /// </summary>
        public void SaveQuestionModule()
        {            
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                if (QueModuleId == 0) //for Insert
                {
                    sb.Append(" Insert into QuestionModule (QueModuleName,QueModuleId)");
                    sb.Append("  Values (?, ?) ");
                    QueModuleId = DbCommon.GetMaxID("QuestionModule", "QueModuleId", mProvider);
                }
                else//for Update
                {
                    sb.Append(" Update QuestionModule Set QueModuleName=? ");
                    sb.Append(" Where QueModuleId=? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QueModuleName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@QueModuleId", OleDbType.Integer);
                
                mCmd1.Parameters["@QueModuleName"].Value = QueModuleName;
                mCmd1.Parameters["@QueModuleId"].Value = QueModuleId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }
        #endregion 

        #region Delete
        /// <summary>
        /// Deletes each comma-separated module id that no QuestionSheet row references. The first
        /// referenced id ends the call with false and sets returnMsg, while ids before it are
        /// already deleted. An empty or all-comma string returns true. Unlike DeleteQuestionBank,
        /// an exception here is stored in ex and leaves returnMsg unchanged.
        /// </summary>
        public bool DeleteQuestionModule(string mIDs, ref string returnMsg)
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
                mCmd1.CommandText = " Select QueModuleId from QuestionSheet Where QueModuleId=? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QueModuleId", OleDbType.Integer);
                foreach (String Id in theSAllDistriubuterID)
                {
                    mCmd1.Parameters["@QueModuleId"].Value = Convert.ToInt32(Id);
                    // Execute Query
                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (!mDataReader.HasRows)
                    {
                        mEntryFound = true;
                    }
                    mDataReader.Close();
                    if (mEntryFound)
                    {
                        mCmd1.CommandText = " Delete from QuestionModule Where QueModuleId = ? ";
                        // Reuses the bound @QueModuleId for the delete, then restores the
                        // reference-check text for the next id.
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        mEntryFound = false;
                        mCmd1.CommandText = " Select QueModuleId from QuestionSheet Where QueModuleId=? ";
                    }
                    else
                    {
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ex = e;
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
        /// Reads WorkModule_Mast, not QuestionModule, and aliases its columns to QueModuleName and
        /// QueModuleId so bound controls see those names. mFilter is appended verbatim between the
        /// IsQAS test and ORDER BY, so it must be empty or a complete condition starting with AND,
        /// such as " AND WorkModule_ID = 7".
        /// </summary>
        public void FillQuestionModule(ref SqlDataSource mSqlDataSource1, string mProvider, string mFilter = "")
        {
            sb = new StringBuilder();
            sb.Append(" SELECT WorkModule_Name as QueModuleName,WorkModule_ID as QueModuleId ");
            sb.Append(" FROM WorkModule_Mast ");
            sb.Append(" Where IsQAS=1 ");
            sb.Append(mFilter);
            sb.Append(" ORDER BY WorkModule_Name ");

            mSqlDataSource1.SelectCommand = sb.ToString();
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }        

        #endregion

        #region CallForEdit

        /// <summary>
        /// Copies only QueModuleName for the given id, and a missing row leaves the property
        /// unchanged. The parameter hides the property of the same name, so the property is not
        /// assigned from it.
        /// </summary>
        public void CallFillQuestionModule(int QueModuleId)
        {
            DbDataReader mDataReader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "Select QueModuleName, QueModuleId from QuestionModule where QueModuleId = ?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@QueModuleId", OleDbType.Integer);
                mCmd1.Parameters["@QueModuleId"].Value = QueModuleId;
                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader.HasRows)
                {
                    mDataReader.Read();
                    this.QueModuleName = mDataReader["QueModuleName"].ToString();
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
        /// Returns a DataSet with two tables. QASDtails holds the sheet, questions, possible and
        /// chosen answers, and employee details; EmpDtails holds the employee's request rows.
        /// RefFor "emp" joins the module's own transaction table for the answering employee, and
        /// "apr" joins WorkFlow_Log for the approver. A zero id or a null date means that filter is
        /// skipped. Any exception returns null.
        /// </summary>
        public System.Data.DataSet GetQASReportsModuleWise(int pWorkModule_ID, int pEmp_code, int pApr_Emp_code,
            string RefFor, Int32 pApp_Id, Int32 pSheet_Id, DateTime? DtAppfrom, DateTime? DtAppto,
            DateTime? DtLstwrkngfrom, DateTime? DtLstwrkngto, bool IsCallForFeedback=false, string Filter = "", string status = "")
        {
            System.Data.DataTable mdt = new System.Data.DataTable();
            System.Data.DataSet mDataSet = new System.Data.DataSet();            
            string QSheetId = "Qsheet_id";
            // For feedback on module 7, the exit request links to the sheet through PostQsheet_id
            // instead of Qsheet_id. QSheetId is used only in the ExitRoute join below.
            if (IsCallForFeedback && pWorkModule_ID == 7)
                QSheetId = "PostQsheet_id";
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                // DISTINCT together with the LEFT JOIN to AnswerMast gives one row per possible
                // answer of each answered question, with EmpAns_id showing the answer the employee
                // chose.
                sb.Append(" SELECT DISTINCT EmpAnswer.App_Id, QuestionSheet.Qsheet_id, QuestionSheet.Qtitle, QuestionSheet.QSheetDate, ");
                sb.Append(" QuestionSheet.QSheetTime, QuestionSheet.PreparedBy, QuestionSheet.IsActive, ");
                sb.Append(" QuestionSheet.Qdesc, QuestionSheet.WorkModule_ID, QuestionSheetDef.OrderNo, ");
                sb.Append(" QuestionBank.Question, QuestionSheetDef.Que_id,  AnswerMast.Ans_id, ");
                sb.Append(" EmpAnswer.Ans_id AS EmpAns_id, AnswerMast.PossibleAns, ");
                sb.Append(" AnswerMast.AnsOrderNo, AnswerMast.Others, QuestionCategory.QueCategoryName, ");
                sb.Append(" QuestionCategory.QueCategoryId, EmpAnswer.AnsDate, ");
                sb.Append(" EmpAnswer.AnsTime, EmpAnswer.OtherValue, EmpAnswer.Emp_code, ");
                sb.Append(" empinfo.emp_name, empinfo.emp_t_code ");
                // Each branch adds a DispForDate column, and for some modules a transaction
                // number, from the table that the matching join branch below brings in for that
                // module and RefFor.
                if (pWorkModule_ID == 19 && RefFor == "emp")
                {
                    sb.Append(" ,ConfRequestTrans.TransNo, ");
                    // Each GDatabaseType value selects the date expression for a different SQL
                    // dialect, and every branch below repeats the same three cases.
                    switch (BraneBex.GDatabaseType) {
                        case 2:
                            sb.Append(" CONVERT(DATE, ConfRequestTrans.AppDate, 103) "); break;
                        case 4:
                            sb.Append(" date_format(ConfRequestTrans.AppDate, '%d-%b-%y') "); break;                        
                        case 3:
                            sb.Append(" TO_DATE(ConfRequestTrans.AppDate, 'dd-mon-yyy') "); break;
                    }
                    sb.Append(" AS DispForDate ");
                }
                else if ((pWorkModule_ID == (int)QuestionModules.ExitRoute 
                    || pWorkModule_ID == 22)
                    && RefFor == "emp")
                {
                    sb.Append(" ,EmpExitReq.SrNo, ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" CONVERT(DATE, EmpExitReq.ResigPropDt, 103) "); break;
                        case 4:
                            sb.Append(" date_format( EmpExitReq.ResigPropDt, '%d-%b-%y') "); break;
                        case 3:
                            sb.Append(" TO_DATE(EmpExitReq.ResigPropDt, 'dd-mon-yyy') "); break;
                    }
                    sb.Append(" AS DispForDate ");
                }
                else if (pWorkModule_ID == (int)QuestionModules.Training && RefFor == "emp")
                {
                    sb.Append(" , ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" CONVERT(DATE, TRAININGTRANS.TT_REMARKDT, 103) "); break;
                        case 4:
                            sb.Append(" date_format( TRAININGTRANS.TT_REMARKDT, '%d-%b-%y') "); break;
                        case 3:
                            sb.Append(" TO_DATE(TRAININGTRANS.TT_REMARKDT, 'dd-mon-yyy') "); break;
                    }
                    sb.Append(" AS DispForDate ");
                }
                else if (pWorkModule_ID == 1 && RefFor == "emp")
                {
                    sb.Append(" , LeaveTrans.Transno, ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                            sb.Append(" CONVERT(DATE, LeaveTrans.Appdate, 103) "); break;
                        case 4:
                            sb.Append(" date_format(LeaveTrans.Appdate, '%d-%b-%y') "); break;
                        case 3:
                            sb.Append(" TO_DATE(LeaveTrans.Appdate, 'dd-mon-yyy') "); break;
                    }
                    sb.Append(" AS DispForDate ");
                }
                else
                {
                    if ((pWorkModule_ID == (int)QuestionModules.Survey ||
                        pWorkModule_ID == 5 ||
                        pWorkModule_ID == 11) && RefFor == "emp")
                    {
                        sb.Append(" , ");
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                sb.Append(" CONVERT(DATE, EmpAnswer.Ansdate, 103) "); break;
                            case 4:
                                sb.Append(" date_format(EmpAnswer.Ansdate, '%d-%b-%y') "); break;
                            case 3:
                                sb.Append(" TO_DATE(EmpAnswer.Ansdate, 'dd-mon-yyy') "); break;
                        }
                        sb.Append(" AS DispForDate ");
                    }
                    else if (RefFor == "apr")
                    {
                        sb.Append(" ,WorkFlow_Log.App_ID, ");
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2:
                                sb.Append(" CONVERT(DATE, WorkFlow_Log.WorkLogDate, 103) "); break;
                            case 4:
                                sb.Append(" date_format(WorkFlow_Log.WorkLogDate,'%d-%b-%y' ) "); break;
                            case 3:
                                sb.Append(" TO_DATE(WorkFlow_Log.WorkLogDate, 'dd-mon-yyy') "); break;
                        }
                        sb.Append(" AS DispForDate ");
                    }
                    else
                        sb.Append(" ,'' AS DispForDate ");
                }
                // do_join, dept and designame come from empinfo and DesigMaster, which are joined
                // for every report.
                sb.Append(" ,do_join, empinfo.dept, DesigMaster.designame ");

                sb.Append(" FROM QuestionSheet INNER JOIN QuestionSheetDef ");
                sb.Append(" ON QuestionSheet.Qsheet_id = QuestionSheetDef.Qsheet_id INNER JOIN QuestionBank ");
                sb.Append(" ON QuestionSheetDef.Que_id = QuestionBank.Que_id INNER JOIN QuestionCategory ");
                sb.Append(" ON QuestionBank.QueCategoryId = QuestionCategory.QueCategoryId LEFT JOIN AnswerMast ");
                // The INNER JOIN to EmpAnswer keeps only the questions that have a recorded answer
                // on that sheet.
                sb.Append(" ON QuestionBank.Que_id = AnswerMast.Que_id INNER JOIN EmpAnswer ");
                sb.Append(" ON QuestionSheetDef.Qsheet_id = EmpAnswer.Qsheet_id AND QuestionSheetDef.Que_id = EmpAnswer.Que_id ");
                sb.Append(" INNER JOIN empinfo ON EmpAnswer.Emp_code = empinfo.emp_code ");
                sb.Append(" Left join DesigMaster on empinfo.DesigId = DesigMaster.DesigId ");

                // For employee reports, the module decides which transaction table ties
                // EmpAnswer.App_Id to a request. The employee ? is appended only when pEmp_code is
                // nonzero, and its parameter is added below under the same condition.
                if (RefFor == "emp")
                {
                    if (pWorkModule_ID == (int)QuestionModules.Training)
                    {
                        sb.Append(" INNER JOIN TrainingTrans ");
                        sb.Append(" ON QuestionSheet.Qsheet_id = TrainingTrans.Qsheet_id ");
                        sb.Append(" AND EmpAnswer.Emp_code = TrainingTrans.Emp_code ");
                        sb.Append(" AND EmpAnswer.App_Id = TrainingTrans.TT_ID ");

                        sb.Append(" WHERE 1=1 ");

                        if (pEmp_code != 0)
                            sb.Append(" AND TrainingTrans.Emp_code = ? ");
                    }
                    else if (pWorkModule_ID == 19)
                    {
                        sb.Append(" INNER JOIN ConfRequestTrans ");
                        sb.Append(" ON QuestionSheet.Qsheet_id = ConfRequestTrans.Qsheet_id ");
                        sb.Append(" AND EmpAnswer.Emp_code = ConfRequestTrans.Emp_code ");
                        sb.Append(" AND EmpAnswer.App_Id = ConfRequestTrans.transno ");
                        sb.Append(" WHERE  1=1 ");

                        if (pEmp_code != 0)
                            sb.Append(" AND ConfRequestTrans.Emp_code = ? ");
                    }
                    else if (pWorkModule_ID == (int)QuestionModules.ExitRoute
                        || pWorkModule_ID == 22)
                    {
                        // The join column comes from QSheetId, so feedback reports on module 7
                        // match the sheet through PostQsheet_id.
                        sb.Append(" INNER JOIN EmpExitReq ");
                        sb.Append(" ON QuestionSheet.Qsheet_id = EmpExitReq.");
                        sb.Append(QSheetId);
                        sb.Append(" AND EmpAnswer.Emp_code = EmpExitReq.Emp_code ");
                        sb.Append(" AND EmpAnswer.App_Id = EmpExitReq.SrNo ");
                        sb.Append(" WHERE  1=1 ");

                        if (pEmp_code != 0)
                            sb.Append(" AND EmpExitReq.Emp_code = ? ");

                        // Module 22 is rewritten to 7 here, so the WorkModule_ID parameter, the
                        // later branch tests and the SetEmployeeStatus call all treat it as
                        // ExitRoute. For example, 22 with RefFor "emp" queries the sheets of
                        // module 7.
                        pWorkModule_ID = (int)QuestionModules.ExitRoute;
                    }
                    else if (pWorkModule_ID == 1)
                    {
                        sb.Append(" INNER JOIN LeaveTrans ");
                        sb.Append(" ON QuestionSheet.Qsheet_id = LeaveTrans.Qsheet_id ");
                        sb.Append(" AND EmpAnswer.Emp_code = LeaveTrans.emp_code ");
                        sb.Append(" AND EmpAnswer.App_Id = LeaveTrans.Transno ");
                        sb.Append(" WHERE  1=1 ");

                        if (pEmp_code != 0)
                            sb.Append(" AND LeaveTrans.emp_code = ? ");
                    }
                    else if (pWorkModule_ID == (int)QuestionModules.Survey || pWorkModule_ID == 5 || pWorkModule_ID == 11)
                    {
                        sb.Append(" WHERE  1=1 ");

                        if (pEmp_code != 0)
                            sb.Append(" AND EmpAnswer.emp_code = ? ");
                        // For Survey, only the row of the chosen answer is kept instead of every
                        // possible answer.
                        if (pWorkModule_ID == (int)QuestionModules.Survey)
                            sb.Append(" AND AnswerMast.Ans_id= EmpAnswer.Ans_id ");
                    }
                }
                else if (RefFor == "apr")
                {
                    // Approver reports match the approver's actual employee code in the workflow
                    // log for the same module, sheet and application.
                    sb.Append(" INNER JOIN WorkFlow_Log ");
                    sb.Append(" ON QuestionSheet.WorkModule_ID = WorkFlow_Log.WorkModule_ID ");
                    sb.Append(" AND QuestionSheet.Qsheet_id = WorkFlow_Log.Qsheet_Id ");
                    sb.Append(" AND EmpAnswer.Emp_code = WorkFlow_Log.Apr_Emp_Code_Actual ");
                    sb.Append(" AND EmpAnswer.App_Id = WorkFlow_Log.App_ID ");
                    // The WHERE is followed by an optional approver test ending in AND, then
                    // either the employee test or 1=1, so the clause is always complete.
                    sb.Append(" WHERE");

                    if (pApr_Emp_code != 0)
                    {
                        sb.Append(" WorkFlow_Log.Apr_Emp_Code_Actual = ? AND");
                        // Added here, before every other parameter, because its ? is the first
                        // placeholder in the text.
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = pApr_Emp_code;
                    }
                    if (pEmp_code != 0)
                        sb.Append(" WorkFlow_Log.emp_code = ? ");
                    else
                        sb.Append(" 1=1 ");
                }
                // Bound by @WorkModule_ID, which is added after @Emp_code to follow the text
                // order.
                sb.Append(" AND QuestionSheet.WorkModule_ID = ? ");

                // Both ids must be nonzero. App_Id IS NULL also matches answers that have no
                // application.
                if (pApp_Id != 0 && pSheet_Id != 0)
                {
                    sb.Append(" AND (EmpAnswer.App_Id = ? OR EmpAnswer.App_Id IS NULL) AND EmpAnswer.Qsheet_id = ? ");
                }

                // For Survey and module 5, a nonzero sheet id adds another sheet test. It takes
                // its own parameter even when the test above already bound one.
                if ((pWorkModule_ID == (int)QuestionModules.Survey ||
                    pWorkModule_ID == 5) && pSheet_Id != 0)
                {
                    sb.Append(" AND EmpAnswer.Qsheet_id = ? ");
                }

                if (RefFor == "apr" && (pWorkModule_ID == (int)QuestionModules.ExitRoute
                    || pWorkModule_ID == 22))
                {
                    // In approver exit reports, only the employee's latest exit request (the
                    // highest SrNo) is matched. pEmp_code is written into the text as a number
                    // instead of being bound.
                    sb.Append(" AND Workflow_Log.App_Id in (SELECT MAX(SrNo) FROM EmpExitReq WHERE EmpExitReq.emp_code = ");
                    sb.Append(pEmp_code);
                    sb.Append(")");
                }

                // Each non-null date adds a range test on EmpExitReq. Its value is bound later in
                // the same from/to order, after all other parameters.
                if (DtAppfrom != null)  { sb.Append(" and EmpExitReq.ResigPropDt >= ?"); }
                if (DtAppto != null)    { sb.Append(" and EmpExitReq.ResigPropDt <= ?"); }
                if (DtLstwrkngfrom != null) { sb.Append(" and EmpExitReq.LastWorkingDt >= ?"); }
                if (DtLstwrkngto != null)   { sb.Append(" and EmpExitReq.LastWorkingDt <= ?"); }

                // Parameters are added in placeholder order: approver (added earlier), employee,
                // module, application and sheet, survey sheet, then the dates. The employee and
                // module values are set afterwards by name, which does not change their position.
                if (pEmp_code != 0)
                {
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                }

                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);

                if (pApp_Id != 0 && pSheet_Id != 0)
                {
                    mCmd1.Parameters.Add("@App_Id", OleDbType.Integer).Value = pApp_Id;
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = pSheet_Id;
                }
                if ((pWorkModule_ID == (int)QuestionModules.Survey ||
                    pWorkModule_ID == 5) && pSheet_Id != 0)
                {
                    mCmd1.Parameters.Add("@Qsheet_id", OleDbType.Integer).Value = pSheet_Id;
                }
                if (pEmp_code != 0)
                {
                    mCmd1.Parameters["@Emp_code"].Value = pEmp_code;
                }

                mCmd1.Parameters["@WorkModule_ID"].Value = pWorkModule_ID;

                if (DtAppfrom != null) { mCmd1.Parameters.Add("@ResigPropFromDt", OleDbType.Date).Value = DtAppfrom; }
                if (DtAppto != null) { mCmd1.Parameters.Add("@ResigPropToDt", OleDbType.Date).Value = DtAppto; }
                if (DtLstwrkngfrom != null) { mCmd1.Parameters.Add("@LastWorkinFromgDt", OleDbType.Date).Value = DtLstwrkngfrom; }
                if (DtLstwrkngto != null) { mCmd1.Parameters.Add("@LastWorkingToDt", OleDbType.Date).Value = DtLstwrkngto; }

                // Filter and the status condition from TorriTix.GlobalFunctions.SetEmployeeStatus
                // are appended only for ExitRoute and Training, after all other conditions, so
                // whatever they add follows the placeholders already bound.
                if(pWorkModule_ID == (int)QuestionModules.ExitRoute || pWorkModule_ID == (int)QuestionModules.Training)
                {
                    sb.Append(Filter);
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, status, "empinfo");
                }

                sb.Append(" ORDER BY QuestionSheet.Qsheet_id, QuestionSheetDef.Que_id, AnswerMast.AnsOrderNo, AnswerMast.Ans_id ");

                mCmd1.CommandText = sb.ToString();
                // Execute Query
                mdt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // The fixed name lets callers find this table in the DataSet.
                mdt.TableName = "QASDtails";
                mDataSet.Tables.Add(mdt);

                // The second query lists the employee's ConfRequestTrans numbers for module 19.
                // For every other module it lists EmpExitReq rows with the same date ranges as the
                // first query.
                if (pWorkModule_ID == 19)
                {
                    sb.Clear();
                    sb.Append(" select TransNo,Emp_t_code, Emp_Name from ConfRequestTrans INNER JOIN empinfo ");
                    sb.Append(" ON ConfRequestTrans.emp_code=empinfo.emp_code ");
                    sb.Append(" where ConfRequestTrans.emp_code = ? ");
                }
                else
                {
                    sb.Clear();
                    sb.Append(" SELECT SrNo, Emp_t_code, Emp_Name, ResigPropDt, LastWorkingDt, ");
                    // ApproveFlag 1 with IsRevoke 0 gives Approved. IsRevoke 1 with ApproveFlag 0
                    // or 1 gives Revoked. Anything else, such as ApproveFlag 0 with IsRevoke 0,
                    // gives In Process.
                    sb.Append(" case when (ApproveFlag=1 and IsRevoke=0) then 'Approved' when ((ApproveFlag=0 or ApproveFlag=1) and IsRevoke=1) ");
                    sb.Append(" then 'Revoked' else 'In Process' end AppStatus ");
                    sb.Append(" FROM EmpExitReq INNER JOIN empinfo ");
                    sb.Append(" ON EmpExitReq.emp_code=empinfo.emp_code ");
                    sb.Append(" WHERE EmpExitReq.emp_code=? ");
                    if (DtAppfrom != null) { sb.Append(" and ResigPropDt >= ?"); }
                    if (DtAppto != null) { sb.Append(" and ResigPropDt <= ?"); }
                    if (DtLstwrkngfrom != null) { sb.Append(" and LastWorkingDt >= ?"); }
                    if (DtLstwrkngto != null) { sb.Append(" and LastWorkingDt <= ?"); }
                }
                // Parameters are rebuilt from scratch for the second query: the employee first,
                // then the non-null dates, matching its placeholders. @emp_code is bound even when
                // pEmp_code is 0.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = pEmp_code;

                if (DtAppfrom != null) { mCmd1.Parameters.Add("@ResigPropFromDt", OleDbType.Date).Value = DtAppfrom; }
                if (DtAppto != null) { mCmd1.Parameters.Add("@ResigPropToDt", OleDbType.Date).Value = DtAppto; }
                if (DtLstwrkngfrom != null) { mCmd1.Parameters.Add("@LastWorkinFromgDt", OleDbType.Date).Value = DtLstwrkngfrom; }
                if (DtLstwrkngto != null) { mCmd1.Parameters.Add("@LastWorkingToDt", OleDbType.Date).Value = DtLstwrkngto; }

                if(pWorkModule_ID == (int)QuestionModules.ExitRoute || pWorkModule_ID == (int)QuestionModules.Training)
                {
                    sb.Append(Filter);
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, status, "empinfo");
                }

                // The module 19 query selects no SrNo, so it is left unordered.
                if (!(pWorkModule_ID == 19))
                {
                    sb.Append(" order by SrNo desc ");
                }
                mCmd1.CommandText = sb.ToString();
                mdt = new System.Data.DataTable();
                mdt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                mdt.TableName = "EmpDtails";
                mDataSet.Tables.Add(mdt);
                return mDataSet;
            }
            catch (Exception)
            {
                // A failure in either query discards the partial DataSet and returns null, and the
                // exception is not stored in ex.
                mDataSet = null;
                return null;
            }
            finally
            {
            }
        }
    }
    #endregion  
}
