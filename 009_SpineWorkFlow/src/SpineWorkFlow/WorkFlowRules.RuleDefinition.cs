/*
 * Keeps one workflow rule in memory and reads, writes or deletes its row in WorkFlow_Rule. A rule
 * is one stage of a work module: its approval level, employee, time limit, two sets of levels to
 * go to on pending, approved or cancel, a cut-off value, an app type and question sheet ids. Each
 * constructor sets objDB, and each data method runs its SQL through objDB. Each data method first
 * refills the shared command mCmd1 through BraneBex.GetCommand, then builds positional-parameter
 * SQL. Callfill_WorkflowRule copies a row into the private fields, and SaveWorkFlowRule writes
 * those same fields back, so a caller sets properties or fills the rule before saving. Failures
 * are caught and stored in the public field ex rather than thrown, and no method here resets ex
 * after a call that succeeds.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using WebConnection;
using System.Text;
using ValsaRel;
using Microsoft.VisualBasic;
using PelriZa.Factory;
using PelriZa.Interface;
using System.Linq;


namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        private OleDbConnection mCon;
        private OleDbConnection mTransCon;
        /// <summary>
        /// Command object shared by every data method: each method replaces it through GetCommand
        /// and clears its parameters, so after a call it holds only that call's SQL text and
        /// values. The catch in SaveWorkFlowRule reads it to record what failed.
        /// </summary>
        private OleDbCommand mCmd1;

        private OleDbDataAdapter da;

        /// <summary>
        /// Shared builder; each data method assigns a new one before it appends its SQL, so text
        /// from an earlier call never leaks in.
        /// </summary>
        StringBuilder sb;
       
        /// <summary>
        /// Provider string handed to GalroNor.CreateFactory by the first two constructors and to
        /// GetMaxID when a new stage is inserted.
        /// </summary>
        private string mProvider = "";

        #region DBSettings

        /// <summary>
        /// Builds the database object from the provider string. mCmd1 is left unset here, because
        /// each data method fetches its own command before use.
        /// </summary>
        public WorkFlowRules(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }
      


        /// <summary>
        /// Derives the provider string from the given connection's ConnectionString through
        /// TorriTix.GlobalFunctions.ServerEncodeData, then builds objDB from that string the same
        /// way as the first constructor. It also prepares mCmd1 at once.
        /// </summary>
        public WorkFlowRules(ref OleDbConnection mTransCon, ref OleDbTransaction mtr1)
        {
            this.mTransCon = mTransCon;
            this.mProvider = TorriTix.GlobalFunctions.ServerEncodeData(mTransCon.ConnectionString);
            objDB = GalroNor.CreateFactory(this.mProvider);
            BraneBex.GetCommand(ref mCmd1);
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Uses the given database object as it is, without going through the factory. mProvider is
        /// kept only for GetMaxID.
        /// </summary>
        public WorkFlowRules(IDatabase pObjDB,string mProvider)
        {
            objDB = pObjDB;
            this.mProvider = mProvider;
        }

        #endregion


        /// <summary>
        /// Column values of the current rule: SaveWorkFlowRule reads these fields and
        /// Callfill_WorkflowRule overwrites them.
        /// </summary>
        private int _WorkModule_ID;
        private int _Stage;
        private int _Apr_level_Id;
        /// <summary>
        /// Nullable like the OnPending, OnApproved and OnCancel fields: null is written as DBNull,
        /// and a DBNull column is read back as null.
        /// </summary>
        private int? _Emp_Code;
        private int _TimeLimit;
        private int? _OnPending;
        private int? _OnApproved;
        private int? _OnCancel;
        private string _WorkModule_Name;
        private string _App_Leve_Name;
        private string _EmailMsgBody;

        private string _OnApprover_Name;
        private string _OnPending_Name;
        private string _OnCancel_Name;
        /// <summary>
        /// Second set of go-to levels, stored in the OnPending1, OnApproved1 and OnCancel1 columns,
        /// with the same null and DBNull mapping as the first set.
        /// </summary>
        private int? _OnPending1;
        private int? _OnApproved1;
        private int? _OnCancel1;

        public string UserKey { get => mUserKey; set => mUserKey = value; }

        int _ApproverID = 0;
        private string _approverName = "";
        private string _approverEmail = "";
        private string _approverMobile = "";
        public DataView DsApproverList { get => _dsApproverList; set => _dsApproverList = value; }
        public int? ActualApproverCode { get => _ActualApproverCode; set => _ActualApproverCode = value; }
        public int? QSheet_Id { get => _QSheet_Id; set => _QSheet_Id = value; }
        public string GUID { get => this._GUID; set => this._GUID = value; }
        

        public string NewGUID { get => _NewGUID; set => _NewGUID = value; }

        public bool AllowEmailAutoApprove { get => _AllowEmailAutoApprove; set => _AllowEmailAutoApprove = value; }
        public string OnApprover_Name1 { get => _OnApprover_Name1; set => _OnApprover_Name1 = value; }
        public string OnPending_Name1 { get => _OnPending_Name1; set => _OnPending_Name1 = value; }
        public string OnCancel_Name1 { get => _OnCancel_Name1; set => _OnCancel_Name1 = value; }
        public int? OnPending1 { get => _OnPending1; set => _OnPending1 = value; }
        public int? OnApproved1 { get => _OnApproved1; set => _OnApproved1 = value; }
        public int? OnCancel1 { get => _OnCancel1; set => _OnCancel1 = value; }

        public string AppType { get => _AppType; set => _AppType = value; }
        public string UserAppType { get => _UserAppType; set => _UserAppType = value; }
        public double AppValue { get => _AppValue; set => _AppValue = value; }

        private int OnActionStage = 0;
        /// <summary>
        /// Written as a Currency parameter. On reading, it goes through Conversion.Val, so an empty
        /// column gives 0.
        /// </summary>
        private double _cutOffVal = 0;
        private double _AppValue = 0;
        private bool _WorkflowCompleted = false;

        private string _Feedback_Apr = "";

        public double CutOffVal { get => _cutOffVal; set => _cutOffVal = value; }
        private string _OnApprover_Name1 = "";
        private string _OnPending_Name1 = "";
        private string _OnCancel_Name1 = "";
        private string _AppType = "";
        private string _UserAppType = "";
        /// <summary>
        /// The setter cuts the text to 255 characters: a 300-character value keeps its first 255,
        /// and null is stored as null.
        /// </summary>
        public string Feedback_Apr { get => _Feedback_Apr; 
            set { _Feedback_Apr = value;
                if (value != null)
                {
                    if (value.Length > 255)
                    {
                        _Feedback_Apr = value.Substring(0, 255);
                    }
                }
            }
        }

        private bool _AllowEmailAutoApprove = false;
        public bool WorkflowCompleted { get => _WorkflowCompleted; set => _WorkflowCompleted = value; }
        public string ApproverName { get => _approverName; set => _approverName = value; }
        public string ApproverEmail { get => _approverEmail; set => _approverEmail = value; }
        public string ApproverMobile { get => _approverMobile; set => _approverMobile = value; }


        private string _GUID = "";
        private string _NewGUID = "";

        /// <summary>
        /// Stays null unless set or filled; null is written as DBNull. It is sent as a VarChar
        /// parameter although it holds an int.
        /// </summary>
        private int? _QSheet_Id=null;
        private int? _PostQSheet_Id = null;
        public int? PostQSheet_Id { get => _PostQSheet_Id; set => _PostQSheet_Id = value; }

        private int? _ActualApproverCode = null;

        private DataView _dsApproverList = null;
        
        private string mUserKey = "";

        private bool mRequestForShift = false;
        public bool RequestForShift { get => mRequestForShift; set => mRequestForShift = value; }
        public string Cutoff_AND_CatBasedWorkflow { get => mCutoff_AND_CatBasedWorkflow; set => mCutoff_AND_CatBasedWorkflow = value; }
        private string mCutoff_AND_CatBasedWorkflow = "N";
        string availableApproverList = "";

        /// <summary>
        /// Database object that runs every query here; each of the three constructors assigns it.
        /// </summary>
        IDatabase objDB = null;
        /// <summary>
        /// Holds the exception caught by the last failing data method; callers have to check it,
        /// since nothing is rethrown.
        /// </summary>
        public Exception ex = null;
        #region Parameters
        public string WorkModule_Name
        {
            get
            {
                return _WorkModule_Name;
            }
            set
            {
                _WorkModule_Name = value;
            }
        }
        public string App_Leve_Name
        {
            get
            {
                return _App_Leve_Name;
            }
            set
            {
                _App_Leve_Name = value;
            }
        }

        public string OnApprover_Name
        {
            get
            {
                return _OnApprover_Name;
            }
            set
            {
                _OnApprover_Name = value;
            }
        }
        public string OnPending_Name
        {
            get
            {
                return _OnPending_Name;
            }
            set
            {
                _OnPending_Name = value;
            }
        }
        public string OnCancel_Name
        {
            get
            {
                return _OnCancel_Name;
            }
            set
            {
                _OnCancel_Name = value;
            }
        }

        public int WorkModule_ID
        {
            get
            {
                return _WorkModule_ID;
            }
            set
            {
                _WorkModule_ID = value;
            }
        }
        public int Stage
        {
            get
            {
                return _Stage;
            }
            set
            {
                _Stage = value;
            }
        }
        public int Apr_level_Id
        {
            get
            {
                return _Apr_level_Id;
            }
            set
            {
                _Apr_level_Id = value;
            }
        }
        public int? Emp_Code
        {
            get
            {
                return _Emp_Code;
            }
            set
            {
                _Emp_Code = value;
            }
        }
        public int TimeLimit
        {
            get
            {
                return _TimeLimit;
            }
            set
            {
                _TimeLimit = value;
            }
        }
        public int? OnPending
        {
            get
            {
                return _OnPending;
            }
            set
            {
                _OnPending = value;
            }
        }
        public int? OnApproved
        {
            get
            {
                return _OnApproved;
            }
            set
            {
                _OnApproved = value;
            }
        }
        public int? OnCancel
        {
            get
            {
                return _OnCancel;
            }
            set
            {
                _OnCancel = value;
            }
        }
        public string App_Details { get; set; }
        #endregion

        public string EmailMsgBody
        {
            get
            {
                return _EmailMsgBody;

            }
            set
            {
                _EmailMsgBody = value;
            }
        }
        /// <summary>
        /// Public face of the private _ApproverID field, which starts at 0.
        /// </summary>
        public int ApproverEmpID
        {
            get
            {
                return _ApproverID;
            }
            set
            {
                _ApproverID = value;
            }
        }


        #region For All Normal Approvals
        
      


        /// <summary>
        /// The arguments hide the fields of the same names, so the row key comes from the arguments
        /// while every other column comes from the fields. Stage 0 inserts a new stage, and any
        /// other value updates the row with that module and stage.
        /// </summary>
        public void SaveWorkFlowRule(int _WorkModule_ID, int _Stage)
        {
           // This call sits outside the try, so an exception from it reaches the caller instead of
           // landing in ex.
           WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            
            try
            {

                if (_Stage == 0)
                {
                    sb.Append(" INSERT INTO WorkFlow_Rule ");
                    sb.Append(" (Apr_level_Id,Emp_Code,TimeLimit,");
                    sb.Append(" OnPending,OnApproved,OnCancel,");
                    sb.Append(" OnPending1,OnApproved1,OnCancel1,CutOffVal,AppType,QSheet_Id,PostQSheet_Id, ");
                    sb.Append(" WorkModule_ID,w_Stage) VALUES ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
                    // The new stage number is whatever GetMaxID returns for WorkFlow_Rule.w_Stage
                    // filtered to this module. The filter is joined into SQL text, but it is built
                    // from an int, so it can only be digits and a sign.
                    _Stage = GetMaxID("WorkFlow_Rule", "w_Stage", " WorkModule_ID=" + _WorkModule_ID,mProvider);
                }
                else
                {
                    sb.Append(" UPDATE WorkFlow_Rule SET ");
                    sb.Append(" Apr_level_Id = ?, Emp_Code = ? ,TimeLimit = ?, ");
                    sb.Append(" OnPending = ? ,OnApproved = ? ,OnCancel = ?, ");
                    sb.Append(" OnPending1 = ? ,OnApproved1 = ? ,OnCancel1 = ?, CutOffVal=?, AppType=?, QSheet_Id=?,PostQSheet_Id=? ");
                    sb.Append(" WHERE WorkModule_ID = ? and w_Stage= ? ");

                }

                 
                // Both statements list 15 question-mark markers in the same order: 13 value
                // columns, then WorkModule_ID and w_Stage. Because ? markers are positional, the
                // Add calls below must keep that order; the parameter names do not decide the
                // binding.
                mCmd1.CommandText = sb.ToString();
                // Clearing is needed because mCmd1 may still carry parameters from an earlier
                // call, which would shift every position.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@TimeLimit", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnPending", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnApproved", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnCancel", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnPending1", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnApproved1", OleDbType.Integer);
                mCmd1.Parameters.Add("@OnCancel1", OleDbType.Integer);
                mCmd1.Parameters.Add("@CutOffVal", OleDbType.Currency);
                mCmd1.Parameters.Add("@AppType", OleDbType.VarChar);
                // Both question sheet ids go out as VarChar even though the fields are int?.
                mCmd1.Parameters.Add("@QSheet_Id", OleDbType.VarChar);
                mCmd1.Parameters.Add("@PostQSheet_Id", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].IsNullable = true;
                mCmd1.Parameters["@OnPending"].IsNullable = true;
                mCmd1.Parameters["@OnApproved"].IsNullable = true;
                mCmd1.Parameters["@OnCancel"].IsNullable = true;
                mCmd1.Parameters["@OnPending1"].IsNullable = true;
                mCmd1.Parameters["@OnApproved1"].IsNullable = true;
                mCmd1.Parameters["@OnCancel1"].IsNullable = true;
                mCmd1.Parameters["@QSheet_Id"].IsNullable = true;
                mCmd1.Parameters["@PostQSheet_Id"].IsNullable = true;


                mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;

                // A parameter with a null Value counts as unset in ADO.NET, so DBNull.Value is
                // assigned to write SQL NULL; each nullable field below follows the same pattern.
                if (_Emp_Code == null)
                {
                    mCmd1.Parameters["@Emp_Code"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@Emp_Code"].Value = _Emp_Code;
                }


                mCmd1.Parameters["@TimeLimit"].Value = _TimeLimit;

                if (_OnPending == null)
                {
                    mCmd1.Parameters["@OnPending"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnPending"].Value = _OnPending;
                }

                if (_OnApproved == null)
                {
                    mCmd1.Parameters["@OnApproved"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnApproved"].Value = _OnApproved;
                }


                if (_OnCancel == null)
                {
                    mCmd1.Parameters["@OnCancel"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnCancel"].Value = _OnCancel;
                }


                if (_OnPending1 == null)
                {
                    mCmd1.Parameters["@OnPending1"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnPending1"].Value = _OnPending1;
                }

                if (_OnApproved1 == null)
                {
                    mCmd1.Parameters["@OnApproved1"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnApproved1"].Value = _OnApproved1;
                }


                if (_OnCancel1 == null)
                {
                    mCmd1.Parameters["@OnCancel1"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OnCancel1"].Value = _OnCancel1;
                }

                // Not nullable, so an unset cut-off is written as 0 and an unset AppType as an
                // empty string, not NULL.
                mCmd1.Parameters["@CutOffVal"].Value = _cutOffVal;
                mCmd1.Parameters["@AppType"].Value = _AppType;
                if (_QSheet_Id == null)

                {
                    mCmd1.Parameters["@QSheet_Id"].Value = DBNull.Value;
                }
                else
                {

                    mCmd1.Parameters["@QSheet_Id"].Value = _QSheet_Id;
                }



                if (_PostQSheet_Id == null)

                {
                    mCmd1.Parameters["@PostQSheet_Id"].Value = DBNull.Value;
                }
                else
                {

                    mCmd1.Parameters["@PostQSheet_Id"].Value = _PostQSheet_Id;
                }


                // In the UPDATE these two values fill the WHERE clause; in the INSERT they fill
                // the last two columns.
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@w_Stage"].Value = _Stage;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                // Records the SQL and every parameter value in HelpLink, each value prefixed by a
                // comma. For example, Apr_level_Id 3, Emp_Code null and TimeLimit 48 begin "
                // Values : ,3,,48", because DBNull prints as empty. The exception is then stored
                // in ex, not rethrown.
                ex.HelpLink = "command :" +mCmd1.CommandText;
                ex.HelpLink = ex.HelpLink + " Values : ";
                for (int i = 0; i < mCmd1.Parameters.Count; i++)
                {
                    ex.HelpLink = ex.HelpLink + "," + mCmd1.Parameters[i].Value;
                }
                this.ex = ex;
            }
            finally
            {
            }

        }






        /// <summary>
        /// Deletes the row for this module and stage. No row count is checked, so deleting a stage
        /// that does not exist ends quietly with ex untouched.
        /// </summary>
        public void DeleteWorkFlowRule(int _WorkModule_ID, int _Stage)
        {
           

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Delete from Workflow_Rule WHERE WorkModule_ID = ? and w_Stage = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                // Named @Stage rather than @w_Stage, but binding is by the position of the ?
                // markers, so the name does not matter.
                mCmd1.Parameters.Add("@Stage", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Stage"].Value = _Stage;
                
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
        /// Loads the rule with this module and stage into the fields and resolves the level names,
        /// module name and question sheet title through lookups.
        /// </summary>
        public void Callfill_WorkflowRule(int _WorkModule_ID, int _Stage)
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The SQL dialect depends on BraneBex.GDatabaseType. For any value other than 1 to
                // 4, sb stays empty and the command starts with " And", so the query fails and the
                // exception goes to ex.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        // Branch for types 1, 2 and 4: nested parenthesised joins. The module is
                        // an INNER JOIN, so a rule without a WorkModule_Mast row yields nothing,
                        // and every level and question sheet lookup is a LEFT JOIN, so a missing
                        // lookup returns NULL names.
                        sb.Append(" SELECT WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage, WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,WorkFlow_Rule.OnApproved,");
                        sb.Append(" WorkFlow_Rule.OnCancel, WorkModule_Mast.WorkModule_Name, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" OnPendingApr.Apr_level_Name as goto_OnPending, OnApprovalApr.Apr_level_Name as goto_OnApproval,");
                        sb.Append(" OnCancelApr.Apr_level_Name as goto_OnCancel,");
                        sb.Append(" WorkFlow_Rule.OnPending1,WorkFlow_Rule.OnApproved1,WorkFlow_Rule.OnCancel1,");
                        sb.Append(" OnPendingApr1.Apr_level_Name as goto_OnPending1, OnApprovalApr1.Apr_level_Name as goto_OnApproval1,");
                        sb.Append(" OnCancelApr1.Apr_level_Name as goto_OnCancel1,cutOffVal,AppType ");
                        sb.Append(",WorkFlow_Rule.QSheet_Id, QuestionSheet.Qtitle,WorkFlow_Rule.PostQSheet_Id ");

                        sb.Append(" FROM ((((((((WorkFlow_Rule INNER JOIN WorkModule_Mast");
                        sb.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID) LEFT JOIN Aprlevel_Mast ");
                        sb.Append(" ON WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnPendingApr ");
                        sb.Append(" ON WorkFlow_Rule.OnPending = OnPendingApr.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnApprovalApr ");
                        sb.Append(" ON WorkFlow_Rule.OnApproved = OnApprovalApr.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnCancelApr ");
                        sb.Append(" ON WorkFlow_Rule.OnCancel = OnCancelApr.Apr_level_Id)  LEFT JOIN Aprlevel_Mast AS OnPendingApr1");
                        sb.Append(" ON WorkFlow_Rule.OnPending1 = OnPendingApr1.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnApprovalApr1 ");
                        sb.Append(" ON WorkFlow_Rule.OnApproved1 = OnApprovalApr1.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnCancelApr1 ");
                        sb.Append(" ON WorkFlow_Rule.OnCancel1 = OnCancelApr1.Apr_level_Id) LEFT JOIN QuestionSheet ");
                        sb.Append(" ON WorkFlow_Rule.QSheet_Id = QuestionSheet.QSheet_Id ");




                        // Gives the shared " And ..." filter appended below a WHERE to attach to;
                        // branch 3 already ends in conditions.
                        sb.Append(" Where 1=1 ");
                        break;
                    case 3:
                        // Branch for type 3: comma joins, with (+) outer-join markers in the WHERE
                        // clause.
                        sb.Append(" SELECT WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage, WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,WorkFlow_Rule.OnApproved,");
                        sb.Append(" WorkFlow_Rule.OnCancel, WorkModule_Mast.WorkModule_Name, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" OnPendingApr.Apr_level_Name as goto_OnPending, OnApprovalApr.Apr_level_Name as goto_OnApproval,");
                        sb.Append(" OnCancelApr.Apr_level_Name as goto_OnCancel, ");
                        sb.Append(" WorkFlow_Rule.OnPending1,WorkFlow_Rule.OnApproved1,WorkFlow_Rule.OnCancel1,");
                        sb.Append(" OnPendingApr1.Apr_level_Name as goto_OnPending1, OnApprovalApr1.Apr_level_Name as goto_OnApproval1,");
                        sb.Append(" OnCancelApr1.Apr_level_Name as goto_OnCancel1,cutOffVal,AppType ");
                        sb.Append(",WorkFlow_Rule.QSheet_Id, QuestionSheet.Qtitle, WorkFlow_Rule.PostQSheet_Id ");
                        sb.Append(" FROM WorkFlow_Rule,WorkModule_Mast,Aprlevel_Mast,");
                        sb.Append(" Aprlevel_Mast OnPendingApr,Aprlevel_Mast OnApprovalApr,Aprlevel_Mast OnCancelApr, ");
                        sb.Append(" Aprlevel_Mast OnPendingApr1,Aprlevel_Mast OnApprovalApr1,Aprlevel_Mast OnCancelApr1, QuestionSheet");
                        sb.Append(" Where WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                        // This condition has no (+) marker. In this branch, a rule whose
                        // Apr_level_Id has no Aprlevel_Mast row returns no row, whereas the other
                        // branch keeps it through a LEFT JOIN.
                        sb.Append(" And WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.OnPending = OnPendingApr.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnApproved = OnApprovalApr.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnCancel = OnCancelApr.Apr_level_Id(+) ");
                        sb.Append(" And WorkFlow_Rule.OnPending1 = OnPendingApr1.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnApproved1 = OnApprovalApr1.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnCancel1 = OnCancelApr1.Apr_level_Id(+) ");
                        sb.Append(" And WorkFlow_Rule.QSheet_Id = QuestionSheet.QSheet_Id(+) ");
                        break;
                }
                // Key filter shared by both dialects; its two markers are bound by the two
                // parameters added next, in this order.
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? and WorkFlow_Rule.w_Stage= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@w_Stage"].Value = _Stage;
                dr=objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                // When no row matches, nothing is reset: the fields keep the values from before
                // the call.
                if (dr.HasRows)
                {
                    // Each row read overwrites the fields, so if more than one row came back, the
                    // last row's values would remain.
                    while (dr.Read())
                    {
                        // Apr_level_Id, TimeLimit, WorkModule_ID and w_Stage are read without a
                        // DBNull check. Convert.ToInt32 throws on DBNull, which would leave the
                        // fields partly filled and the exception in ex.
                        _Apr_level_Id = Convert.ToInt32(dr["Apr_level_Id"]);
                        _TimeLimit = Convert.ToInt32(dr["TimeLimit"]);
                        this._WorkModule_ID = Convert.ToInt32(dr["WorkModule_ID"]);
                        this._Stage = Convert.ToInt32(dr["w_Stage"]);
                        if (dr["Emp_Code"] == DBNull.Value)
                        {
                            _Emp_Code = null;
                        }
                        else
                        {
                            _Emp_Code = Convert.ToInt32(dr["Emp_Code"]);
                        }

                        if (dr["OnPending"] == DBNull.Value)
                        {
                            _OnPending = null;
                        }
                        else
                        {
                            _OnPending = Convert.ToInt32(dr["OnPending"]);
                        }


                        if (dr["OnApproved"] == DBNull.Value)
                        {
                            _OnApproved = null;
                        }
                        else
                        {
                            _OnApproved = Convert.ToInt32(dr["OnApproved"]);
                        }

                        if (dr["OnCancel"] == DBNull.Value)
                        {
                            _OnCancel = null;
                        }
                        else
                        {
                            _OnCancel = Convert.ToInt32(dr["OnCancel"]);
                        }


                        if (dr["OnPending1"] == DBNull.Value)
                        {
                            _OnPending1 = null;
                        }
                        else
                        {
                            _OnPending1 = Convert.ToInt32(dr["OnPending1"]);
                        }
                        if (dr["OnApproved1"] == DBNull.Value)
                        {
                            _OnApproved1 = null;
                        }
                        else
                        {
                            _OnApproved1 = Convert.ToInt32(dr["OnApproved1"]);
                        }

                        if (dr["OnCancel1"] == DBNull.Value)
                        {
                            _OnCancel1 = null;
                        }
                        else
                        {
                            _OnCancel1 = Convert.ToInt32(dr["OnCancel1"]);
                        }

                        // Convert.ToString turns DBNull into an empty string, so a level that was
                        // not found leaves its name as "" rather than null.
                        _App_Leve_Name = Convert.ToString(dr["Apr_level_Name"]);
                        _WorkModule_Name = Convert.ToString(dr["WorkModule_Name"]);

                        _OnApprover_Name = Convert.ToString(dr["goto_OnApproval"]);
                        _OnCancel_Name = Convert.ToString(dr["goto_OnCancel"]);
                        _OnPending_Name = Convert.ToString(dr["goto_OnPending"]);

                        _OnApprover_Name1 = Convert.ToString(dr["goto_OnApproval1"]);
                        _OnCancel_Name1 = Convert.ToString(dr["goto_OnCancel1"]);
                        _OnPending_Name1 = Convert.ToString(dr["goto_OnPending1"]);

                        // Appending "" turns DBNull into "", which Val reads as 0. A stored 1500.5
                        // gives 1500.5, but under a culture whose decimal separator is a comma the
                        // text is "1500,5" and Val stops at the comma, giving 1500.
                        _cutOffVal = Conversion.Val(dr["cutOffVal"] + "");
                        // Appending "" makes a DBNull app type come back as an empty string.
                        _AppType = Convert.ToString(dr["AppType"] + "");

                        if (dr["QSheet_Id"] == DBNull.Value)
                        {
                            _QSheet_Id = null;
                        }
                        else
                        {
                            _QSheet_Id = Convert.ToInt32(dr["QSheet_Id"]);
                        }
                        
                        if (dr["PostQSheet_Id"] == DBNull.Value)
                        {
                            _PostQSheet_Id = null;
                        }
                        else
                        {
                            _PostQSheet_Id = Convert.ToInt32(dr["PostQSheet_Id"]);
                        }
                    }
                }
                // Closed here on success; the finally block closes it only if an exception left it
                // open.
                dr.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }

        }

        #endregion


    }
}
