/*
 * Manages approver levels and assigns employees to primary approvers (WorkFlow_EmpInfo) and
 * secondary approvers (WorkFlow_EmpInfo_Extn). It also builds the queries that list, summarise,
 * import and validate those assignments. One ApproverWorkFlow instance keeps the current level,
 * employee and approver in fields, and the save, copy and import methods read those fields, so
 * callers set them first. Every statement runs through the IDatabase object made from the provider
 * string, using OleDb commands with positional ? placeholders; parameters are always added in the
 * order their placeholders appear. When a primary approver changes, SaveApproverInfo sends web
 * alerts to the old and new approvers and moves the employee's pending workflow log entries to the
 * new one. Most methods catch their own exceptions and store them in ex instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using TorriTix;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using PelriZa.Factory;

namespace SpineWorkFlow
{
    /// <summary>
    /// Not suited to concurrent use: sb, mCmd1 and the level and approver fields are shared by all
    /// methods. Several methods also call others that rebuild the same builder and command, so each
    /// caller re-reads the fields afterwards.
    /// </summary>
    public class ApproverWorkFlow
    {

        /// <summary>
        /// A value of 0 makes SaveApproverLevel insert a new level; any other value makes it update
        /// that level. Id 1 is reserved for the level named self, and many queries below exclude
        /// it.
        /// </summary>
        private int _Apr_level_Id = 0;
        /// <summary>
        /// Also overwritten by CallFill_ApproverLevel and cleared after each deletion in
        /// DeleteApproverLevel, where it supplies the level name for the settings-log text.
        /// </summary>
        private string _Apr_level_Name = "";
        /// <summary>
        /// Used by SaveApproverInfo, SaveApproverInfoExtn and SaveApproverInfoOld as the single
        /// employee to save when they receive an empty code list.
        /// </summary>
        private int _Emp_Code = 0;
        /// <summary>
        /// The approver written into every row a save creates or updates. In SaveApproverInfo and
        /// SaveApproverInfoExtn an employee whose code equals it is skipped, so nobody is assigned
        /// to themselves there.
        /// </summary>
        private int _Apr_Emp_Code = 0;
        private string _Apr_Emp_Name = "";

        public string ApproverLevelName
        {
            get { return _Apr_level_Name; }
            set { _Apr_level_Name = value; }
        }
        /// <summary>
        /// A null or empty remark is stored as DBNull in the Remark column, not as an empty string.
        /// </summary>
        public string ApproverRemark { get; set; }

        public int  ApproverLevelId
       {
            get { return _Apr_level_Id; }
           set { _Apr_level_Id = value; }
       }
        public int EmpCode
        {
            get { return _Emp_Code; }
            set { _Emp_Code  = value; }
        }

        public int ApproverEmpCode
        {
            get { return _Apr_Emp_Code; }
            set { _Apr_Emp_Code = value; }
        }
        public string ApproverEmpName
        {
            get { return _Apr_Emp_Name; }
            set { _Apr_Emp_Name = value; }
        }

        /// <summary>
        /// Import row values given as emp_t_code text; Check_Emp_for_ImportData resolves them into
        /// EmpCode and ApproverEmpCode.
        /// </summary>
        public string ImportEmp_Code { get; set; }
        public string ImportApr_Code { get; set; }
        /// <summary>
        /// Running total of rows affected by the insert or update statements in SaveApproverInfo
        /// and SaveApproverInfoExtn. Those methods only add to it and never reset it, so a caller
        /// importing many rows reads the sum over all calls.
        /// </summary>
        public int ImportRecordCountUpdate { get; set; }
        /// <summary>
        /// Recreated at the start of each save or delete call. Entries are Added$emp,
        /// Updated$emp$previousApprover, emp$level or emp$level$approver, depending on which method
        /// filled the list.
        /// </summary>
        public List<string> EmpAssignApproverList { get; set; }

        /// <summary>
        /// Connection string handed to the database factory. The static FillApproverLevel assigns
        /// the same kind of string as a SqlDataSource ConnectionString.
        /// </summary>
        private string mProvider = "";
        
        /// <summary>
        /// Holds the last exception caught by an instance method. Methods here assign it only on
        /// failure and never reset it, so a value can remain from an earlier call that failed.
        /// </summary>
        public Exception ex = null;

        /// <summary>
        /// sb and mCmd1 are reassigned by almost every method, including methods called from inside
        /// others. Each method therefore rebuilds the command text and parameters it needs right
        /// before using them.
        /// </summary>
        StringBuilder sb;
        OleDbCommand mCmd1;
        OleDbConnection mCon;
        OleDbDataAdapter da1;
        string pModuleName = string.Empty;
        /// <summary>
        /// Created once in the constructor and used for every query and statement in the instance
        /// methods; the static methods build their own factory instead.
        /// </summary>
        private IDatabase objDB = null;

        /// <summary>
        /// Only stores the provider string and builds objDB from it; no query runs here.
        /// </summary>
        public ApproverWorkFlow(String mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }

        //======================================================================================
        // Save Approver Level
        //====================================================================================
        public bool SaveApproverLevel()
        {
            // Inserts a new level when _Apr_level_Id is 0, otherwise renames the level and updates
            // its remark. Returns true once the statement runs without throwing, and false with
            // the exception in ex otherwise.
            int MaxId = 0;
            try
            {
               
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                if (_Apr_level_Id == 0)
                {
                    sb.Append(" Insert into Aprlevel_Mast ( Apr_level_Name, Remark , Apr_level_Id )");

                    sb.Append("  Values (?, ?, ?) ");
                      
                  
                    // GetMaxID supplies the id for the new row, and the checks below then adjust
                    // it. A level named self, in any letter case, is forced to id 1. Any other
                    // name that would land on 1 is pushed to 2, so id 1 stays reserved for self.
                    // Example: if GetMaxID yields 1 for a level named Manager, that level is saved
                    // as 2.
                    MaxId = WebConnection.DbCommon.GetMaxID("Aprlevel_Mast", "Apr_level_Id", mProvider);
                                    
                    // A null name makes ToLower throw, and the catch turns that into a false
                    // result.
                    if (_Apr_level_Name.ToLower() == "self")
                    {
                        MaxId = 1;
                    }
                    else if (MaxId == 1 && _Apr_level_Name.ToLower() != "self")
                    {
                        MaxId = 2;
                    }

                    // Written back so that ApproverLevelId reports the id used for the new row.
                    _Apr_level_Id = MaxId;
                }
                else
                {
                    sb.Append(" Update Aprlevel_Mast Set Apr_level_Name=?, Remark=? ");
                    sb.Append(" Where Apr_level_Id=? ");
                }

                mCmd1.CommandText = sb.ToString();

                // OleDb binds parameters by position, not by name. Both statement forms use name,
                // remark and id in that order: the INSERT column list does, and so does the
                // UPDATE, whose SET is followed by its WHERE. The three parameters are added in
                // that same order.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Name", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                mCmd1.Parameters["@Apr_level_Name"].Value = _Apr_level_Name;
                mCmd1.Parameters["@Remark"].IsNullable = true;
                // The ?? "" maps null and empty to the same DBNull path, so a blank remark is
                // stored as NULL.
                if (Convert.ToString(ApproverRemark ?? "") == "")
                {
                    mCmd1.Parameters["@Remark"].Value = System.DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@Remark"].Value = ApproverRemark;
                }
                mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;

                // The affected-row count is not checked, so an UPDATE for an id that matches no
                // row still returns true.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Assigns every employee mapped at oldApproverLevelId to newApproverEmpcode at
        /// newApproverLevelId by passing their codes to SaveApproverInfo. When oldApproverEmpCode
        /// is not 0, only the employees under that approver are copied. records receives the number
        /// of source rows found, not the number saved, and is left unchanged when none are found.
        /// SaveApproverInfo's result is not checked, so a failure there shows only through ex.
        /// </summary>
        public void CopyWorkflow(int oldApproverLevelId, int oldApproverEmpCode,int newApproverLevelId, int newApproverEmpcode, ref int records) {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                int i = 0;
                DataSet ds = new DataSet();
                sb = new StringBuilder();  
                
                sb.Append(" Select Emp_Code, Apr_Level_Id, Apr_Emp_Code from workflow_EmpInfo");
                sb.Append(" where Apr_Level_Id = ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Level_Id"].Value = oldApproverLevelId;
                
                // The approver filter is appended after the level parameter, so the two parameters
                // stay in the same order as the two placeholders.
                if (oldApproverEmpCode != 0) {
                    sb.Append(" And Apr_Emp_Code = ? ");
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = oldApproverEmpCode;
                }
       

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The builder is reused to hold the employee list. For example, rows 101,
                        // 102 and 105 become "101,102,105" once the trailing comma is removed.
                        sb.Remove(0, sb.Length);
                        for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            sb.Append(ds.Tables[0].Rows[i]["Emp_Code"].ToString());
                            sb.Append(",");
                        }

                        if (sb.ToString().Substring(sb.Length - 1, 1) == ",")
                        {
                            sb.Remove(sb.Length - 1, 1);
                        }
                        // SaveApproverInfo reads the target level and approver from these fields,
                        // so they must be set before the call. They stay set afterwards and affect
                        // later calls on this instance.
                        _Apr_Emp_Code = newApproverEmpcode;
                        _Apr_level_Id = newApproverLevelId;
                        SaveApproverInfo(sb.ToString());
                        records = ds.Tables[0].Rows.Count;
                     }
                  }
                
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Deletes each level in the comma-separated mApproverIDs, but only if nothing refers to
        /// it: no WorkFlow_Empinfo row and no WorkFlow_Rule Apr_level_Id, OnPending, OnApproved or
        /// OnCancel column. It stops at the first referenced id and returns false with returnMsg
        /// set; ids earlier in the list stay deleted. A non-numeric id throws inside the loop and
        /// returns false with the exception in ex. Each deletion is logged under the level name
        /// read just before it.
        /// </summary>
        public bool DeleteApproverLevel(string mApproverIDs, ref string returnMsg)
        {
            DbDataReader dr =null;
            
            try
            {
                OleDbCommand lCmd = null;
                sb = new StringBuilder();
                String[] strArr = new String[] { "," };
                bool rowCheck = false;
                bool rowCheck1 = false;
                // RemoveEmptyEntries drops empty pieces, so a list such as "4,,7," checks only 4
                // and 7. An empty string deletes nothing and returns true.
                string[] mApproverLevelIds = mApproverIDs.Split(strArr, StringSplitOptions.RemoveEmptyEntries);
                BraneBex.GetCommand(ref mCmd1);
                BraneBex.GetCommand(ref lCmd);

                // mCmd2 keeps its single parameter for the whole loop; only the parameter's value
                // changes for each id.
                OleDbCommand mCmd2 = null;
                BraneBex.GetCommand(ref mCmd2);
                mCmd2.Parameters.Clear();
                mCmd2.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                foreach (string mID in mApproverLevelIds)
                {
                    //Validation in workflow_empinfo
                    mCmd1.CommandText = " Select Apr_Level_Id from WorkFlow_Empinfo Where Apr_level_Id=? ";
                    // This, together with the text set just above, is redone on every pass because
                    // CallFill_ApproverLevel, called later in the loop, reconfigures the shared
                    // mCmd1.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                    //validation work_flow Rule
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select Apr_Level_Id,OnPending,OnApproved,OnCancel from WorkFlow_Rule");
                    // The same id is bound to all four placeholders. A rule that names this level
                    // as its own level, or as any of its three outcome levels, therefore blocks
                    // the deletion.
                    sb.Append(" Where Apr_level_Id=? or OnPending=? or OnApproved=? or OnCancel=?");
                    
                    lCmd.CommandText = sb.ToString();
                    lCmd.Parameters.Clear();
                    lCmd.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                    lCmd.Parameters.Add("@OnPending", OleDbType.Integer);
                    lCmd.Parameters.Add("@OnApproved", OleDbType.Integer);
                    lCmd.Parameters.Add("@OnCancel", OleDbType.Integer);

                    mCmd1.Parameters["@Apr_level_Id"].Value = Convert.ToInt32(mID);
                    mCmd2.Parameters["@Apr_level_Id"].Value = Convert.ToInt32(mID);

                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // rowCheck becomes true only when no employee mapping uses the level;
                    // rowCheck1 below does the same for the rules.
                    if (!dr.HasRows)
                    {
                        rowCheck = true;
                    }
                    dr.Close();

                    lCmd.Parameters["@Apr_level_Id"].Value = Convert.ToInt32(mID);
                    lCmd.Parameters["@OnPending"].Value = Convert.ToInt32(mID);
                    lCmd.Parameters["@OnApproved"].Value = Convert.ToInt32(mID);
                    lCmd.Parameters["@OnCancel"].Value = Convert.ToInt32(mID);
                   
                    dr = objDB.ExecReader(lCmd.CommandText,lCmd.Parameters);
                 
                    if (!dr.HasRows)
                    {
                        rowCheck1 = true;
                    }
                    dr.Close();

                    // Both checks must pass. The flags are reset after each deletion so the next
                    // id is judged on its own lookups.
                    if (rowCheck == true && rowCheck1 == true)
                    {
                        //=============For Save Settings Log=============
                        CallFill_ApproverLevel(Convert.ToInt32(mID));
                        //==============================================
                        mCmd2.CommandText = " Delete from Aprlevel_Mast Where Apr_level_Id = ? ";
                        // The level name was read by CallFill_ApproverLevel just above, before the
                        // row is removed, so the log entry below can still name the level. The
                        // delete uses mCmd2, whose parameter value was set at the top of this
                        // pass.
                        objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters);
                        rowCheck = false;
                        rowCheck1 = false;

                        StringBuilder slogBuilder = new StringBuilder();
                        slogBuilder.Clear();
                        slogBuilder.Append("Approver Level : ");
                        slogBuilder.Append(_Apr_level_Name);
                        slogBuilder.Append(", Deleted ");
                        saveSettingsLog(slogBuilder.ToString());
                        // Cleared because CallFill_ApproverLevel leaves the field untouched when
                        // no row matches, which would otherwise carry this name into a later log
                        // entry.
                        _Apr_level_Name = "";
                    }
                    else
                    {
                        // Returning here leaves any later ids in the list unchecked and undeleted.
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
                // Closes a reader left open when an exception interrupted the loop between
                // ExecReader and Close.
                if (dr != null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }

        /// <summary>
        /// Removes the primary mappings listed in mApproverIDs, a comma-separated list. Each item
        /// holds a level id and an employee code, separated by one of the strings from
        /// getSplitChar. Each pair is recorded in EmpAssignApproverList as employee$level. An item
        /// whose delete raises OleDbException is skipped silently. A non-numeric or one-part item
        /// ends the whole call, with the exception in ex.
        /// </summary>
        public void DeleteApproverInfo(string mApproverIDs)
        {
            try
            {
                sb = new StringBuilder();

                String[] strArr = new String[] { "," };
                String[] strArr1 = TorriTix.GlobalFunctions.getSplitChar();
                EmpAssignApproverList = new List<string>();
                // StringSplitOptions.None keeps empty items. They split into an empty array below
                // and are skipped by the Length check.
                string[] EmpApproveMapingIds = mApproverIDs.Split(strArr, StringSplitOptions.None);
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Delete from WorkFlow_EmpInfo Where Apr_level_Id=? And Emp_Code=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);

                string[] str;
                for (int i = 0; i < EmpApproveMapingIds.Length; i++)
                {
                    // Example: an item that splits into 3 and 101 deletes employee 101 from level
                    // 3 and adds "101$3" to the list.
                    str = EmpApproveMapingIds[i].ToString().Split(strArr1, StringSplitOptions.RemoveEmptyEntries);

                    if (str.Length != 0)
                    {
                        try
                        {
                            mCmd1.Parameters["@Apr_level_Id"].Value = Convert.ToInt32(str[0]);
                            mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(str[1]);
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            // The pair is added after ExecNonQuery returns, whether or not a row
                            // actually matched.
                            EmpAssignApproverList.Add(str[1] + "$" + str[0]);
                        }
                        catch (OleDbException)
                        {                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Loads the name of one level into _Apr_level_Name. The parameter shadows the
        /// _Apr_level_Id field, so the field is left unchanged. When no row matches, the previous
        /// name stays in the field; errors go to ex.
        /// </summary>
        public void CallFill_ApproverLevel(int _Apr_level_Id)
        {
            DbDataReader dr = null;
            int Colpos = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "Select Apr_level_Id, Apr_level_Name from Aprlevel_Mast where Apr_level_Id=?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first matching row is read.
                if (dr.HasRows == true)
                {
                    dr.Read();
                    _Apr_level_Name = dr["Apr_level_Name"].ToString();
                }
                dr.Close();
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }


        //======================================================================================
        // Method To DataGrid Approver Level
        //====================================================================================
        
        public static void FillApproverLevel(ref Int32 Colpos, ref SqlDataSource mSqlDataSource1, string mProvider, bool withSelfOption)
        {
            // Static, so it builds its own factory from mProvider instead of using an instance's
            // objDB. Colpos is always set to 1 for the caller. The data source is pointed at the
            // OleDb provider with mProvider as its connection string. withSelfOption false hides
            // level 1, the self level, and the list is sorted by level name.
            Colpos = 1;
            IDatabase dbFactory = GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();

            mSqlDataSource1.ProviderName = "System.Data.OleDb";
            mSqlDataSource1.ConnectionString = mProvider;

            sb.Append(" Select Apr_level_Name, Remark, Apr_level_Id from Aprlevel_Mast ");
            if (withSelfOption == false)
            {
                sb.Append(" where Apr_level_Id<>1");
            }
            sb.Append(" order by Apr_level_Name");
            mSqlDataSource1.SelectCommand = sb.ToString();
            dbFactory.GetSqlDataSource(ref mSqlDataSource1);
          
        }

        /// <summary>
        /// Counts employees who have no row at level 1 and whose join date is on or before today
        /// and resign date on or after today. Returns -1 when the query fails or yields no row, so
        /// callers can tell an error from a real count of 0.
        /// </summary>
        public int GetSelfNotAssignedCount() {
            int count = -1;
            DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" Select Count(Emp_code) as EmpCount from empInfo ");
                sb.Append(" where emp_code Not in (Select Emp_code from workflow_empInfo where Apr_Level_Id=1) ");
                sb.Append(" and Do_Join <= ? and Do_resign >=? ");
                mCmd1.Parameters.Clear();
                // Both parameters carry today's date with no time part. They are bound in the same
                // order as the Do_Join and Do_resign placeholders.
                mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;

                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null && dr.HasRows)
                {
                    dr.Read();
                    count = Convert.ToInt32(dr["EmpCount"]);
                }
            }
            catch (Exception)
            {
                // The exception is discarded without being stored in ex.
                count = -1;
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
            }
            return count;
        }


        /// <summary>
        /// Lists each distinct pair of level and module name found in WorkFlow_Rule, so a level
        /// used by three modules yields three rows. Any exception inside the try returns null.
        /// GetCommand runs before the try, so a failure there is thrown to the caller.
        /// </summary>
        public DataTable GetApproverLevelForModules()
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" Select distinct Aprlevel_Mast.Apr_Level_Id, Apr_level_Name, WorkModule_Mast.WorkModule_Name from WorkFlow_Rule ");
                sb.Append(" INNER JOIN WorkModule_Mast on WorkModule_Mast.WorkModule_ID=WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" INNER JOIN Aprlevel_Mast on Aprlevel_Mast.Apr_Level_Id = WorkFlow_Rule.Apr_Level_Id ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
            
                return (TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters)));
          
            }
            catch (Exception)
            {
                return null;
            }
        }


        //======================================================================================
        // Fill DataGrid WorkflowEmpinfo
        //====================================================================================
        public void CallFill_WorkflowEmpinfo(int empCode, ref SqlDataSource mSqlDataSource1)
        {
            // Points mSqlDataSource1 at the primary mappings of one employee, with the level name
            // and the approver's name and code. The query text depends on BraneBex.GDatabaseType:
            // values 1, 2 and 4 share nested INNER JOIN syntax, while 3 uses comma joins with the
            // conditions in WHERE. Any other value leaves the command empty.
            sb = new StringBuilder();

            switch (BraneBex.GDatabaseType)
          {
                case 1:
                case 2:
                case 4:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo.Emp_Code, empinfo.emp_name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, Approver_EmpInfo.emp_name as ApproverEmp, ");
                        sb.Append(" Approver_EmpInfo.emp_t_code as Appr_t_code ");
                        sb.Append(" FROM ((WorkFlow_EmpInfo INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code) INNER JOIN Aprlevel_Mast");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id) INNER JOIN empinfo AS Approver_EmpInfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = Approver_EmpInfo.emp_code Where 1=1 ");
                        sb.Append(" And WorkFlow_EmpInfo.Emp_Code=?");
                        break;
                    }
                case 3:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo.Emp_Code, empinfo.emp_name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, Approver_EmpInfo.emp_name as ApproverEmp, ");
                        sb.Append(" Approver_EmpInfo.emp_t_code as Appr_t_code ");                        
                        sb.Append(" FROM WorkFlow_EmpInfo, empinfo,empinfo Approver_EmpInfo,Aprlevel_Mast ");
                        sb.Append(" Where WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = Approver_EmpInfo.emp_code");
                        sb.Append(" And WorkFlow_EmpInfo.Emp_Code=?");
                        break;
                    }
          }
                // The parameter's name is not matched against the text; it fills the single ? by
                // position. empCode is passed as a string and typed as Int32 by the Parameter.
                Parameter param = new Parameter("@EmpCode", System.TypeCode.Int32, empCode.ToString());
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(param);

                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            
        }


        //======================================================================================
        // Save WorkFlow Empinfo DataGrid 
        //====================================================================================
        public bool SaveApproverInfo(string MultiEmpCodes)
        {
            // Creates or updates the primary mapping at _Apr_level_Id for each code in
            // MultiEmpCodes, with _Apr_Emp_Code as the approver. For each employee whose approver
            // changes, it sends web alerts. If there was a previous approver, it also moves that
            // employee's pending log entries to the new one. EmpAssignApproverList records what
            // happened to each employee, and ImportRecordCountUpdate grows by the rows affected.
            // On the first failure it returns false with the exception in ex, and employees
            // handled before that keep their changes.
            DbDataReader dr = null;
            try
            {

                // Read before the commands below are prepared, because GetAllModuleName also
                // rebuilds mCmd1. The result, for example ", A, B", names the affected modules in
                // the alert texts.
                pModuleName = GetAllModuleName(_Apr_level_Id);
                EmpAssignApproverList = new List<string>();

                if (MultiEmpCodes == "")
                {
                    // An empty list falls back to the single employee in _Emp_Code; for example,
                    // 57 becomes "57,".
                    MultiEmpCodes = _Emp_Code + ",";
                }

                sb = new StringBuilder();
                 BraneBex.GetCommand(ref mCmd1);

                OleDbCommand mCmd2 = null;
                BraneBex.GetCommand(ref mCmd2);
                // mCmd2's four parameters follow the order ServiceFlag, Apr_Emp_Code, Emp_Code,
                // Apr_level_Id. That matches the INSERT column order and also the UPDATE order
                // (SET, then WHERE), so one parameter set serves either statement. ServiceFlag is
                // always 0 here.
                mCmd2.Parameters.Clear();
                mCmd2.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                mCmd2.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd2.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd2.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                 int currentAprCode = 0;
                 DataSet ds = new DataSet();
                 DataView dv = new DataView();

                string[] strArr = new String[] { "," };
                if (MultiEmpCodes != "")
                {
                    string[] strArr1 = MultiEmpCodes.Split(strArr, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string Empcode in strArr1)
                    {
                        // The lookup text and parameters are rebuilt on every pass because the
                        // alert query and TransferWFPendingApplications, later in the same pass,
                        // overwrite mCmd1.
                        sb.Remove(0, sb.Length);
                        sb.Append(" Select Apr_Emp_Code from WorkFlow_EmpInfo Where Emp_Code=? and ");
                        sb.Append(" Apr_level_Id=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                        currentAprCode = 0;
                        // A code equal to _Apr_Emp_Code is skipped without any list entry, so an
                        // employee is never made their own approver here.
                        if (Convert.ToInt32(Empcode) != _Apr_Emp_Code)
                        {
                            mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);
                            mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                            dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                            
                            // No existing row at this level means an INSERT. The Added entry is
                            // recorded before the statement runs.
                            if (!dr.HasRows)
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(" Insert into WorkFlow_EmpInfo (ServiceFlag, Apr_Emp_Code, Emp_Code, ");
                                sb.Append(" Apr_level_Id) Values (?, ?, ?, ?) ");

                                EmpAssignApproverList.Add("Added$" + Empcode);
                            }
                            else
                            {
                                // currentAprCode ends as the Apr_Emp_Code of the last row read. It
                                // stays 0 when no row exists, which later marks the change as a
                                // new assignment rather than a transfer.
                                while (dr.Read())
                                {
                                    currentAprCode = Convert.ToInt32(dr["Apr_Emp_Code"]);
                                }
                                sb.Remove(0, sb.Length);
                                sb.Append(" Update WorkFlow_EmpInfo Set ServiceFlag=?, Apr_Emp_Code=? ");
                                sb.Append(" Where Emp_Code=? And Apr_level_Id=?  ");
                                // Updated entries carry the previous approver. For example,
                                // "Updated$101$205" means employee 101 had approver 205 before
                                // this save.
                                EmpAssignApproverList.Add("Updated$" + Empcode + "$" + currentAprCode);
                            }

                            // Closed before the write and before dr is reused on the next pass.
                            dr.Close();

                            mCmd2.CommandText = sb.ToString();
                            mCmd2.Parameters["@Apr_Emp_Code"].Value = _Apr_Emp_Code;
                            mCmd2.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);
                            mCmd2.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                            // Adds this INSERT's or UPDATE's affected-row count to the running
                            // total.
                            ImportRecordCountUpdate += objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters);

                            // Alerts are sent only when the approver differs from the stored one,
                            // so saving the same approver again sends nothing.
                            if (currentAprCode != _Apr_Emp_Code)
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(" SELECT WorkFlow_EmpInfo.Emp_Code as wEmpCode, WorkFlow_EmpInfo.Apr_Level_Id, ");
                                sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, empinfo.emp_name, empinfo.emp_code, ");
                                // The RIGHT JOIN from empinfo returns the employee's name and
                                // emp_t_code even when no mapping row joins. Only the first row of
                                // the result is used.
                                sb.Append(" empinfo.emp_t_code FROM WorkFlow_EmpInfo RIGHT JOIN empinfo ");
                                sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                                sb.Append(" Where empinfo.emp_code = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);

                                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                                if (ds != null)
                                {
                                    dv.Table=ds.Tables[0];
                                }
                                // An employee code missing from empinfo gives an empty view, and
                                // no alert is sent.
                                if (dv.Count > 0)
                                {
                                    // currentAprCode 0 means the employee had no approver at this
                                    // level, so only the new approver is told. Otherwise the old
                                    // approver gets a transferred-out alert and the new approver a
                                    // transferred-in alert.
                                    if (currentAprCode == 0)
                                    {
                                        sb.Remove(0, sb.Length);
                                        sb.Append(dv[0]["emp_name"] );
                                        sb.Append("-");
                                        sb.Append(dv[0]["emp_t_code"]);
                                        sb.Append(" Added in your team.");
                                        sb.Append(" [");
                                        sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                        sb.Append("]");
                                        // Trimming commas turns ", A, B" from GetAllModuleName
                                        // into " A, B", so the text ends with " for  A, B". When
                                        // no module refers to the level, it ends with " for ".
                                        sb.Append(" for "+pModuleName.Trim(new char[]{','}));

                                        // The alert concerns employee Empcode and is addressed to
                                        // the new approver, whose code is passed as a string.
                                        WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), _Apr_Emp_Code.ToString(), "EMP ADDED", sb.ToString(), "", 0);
                                    }
                                    else
                                    {
                                        sb.Remove(0, sb.Length);
                                        sb.Append(dv[0]["emp_name"]);
                                        sb.Append("-");
                                        sb.Append(dv[0]["emp_t_code"]);
                                        sb.Append(" is transferred Out.");
                                        sb.Append(" [");
                                        sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                        sb.Append("]");
                                        sb.Append(" for "+pModuleName.Trim(new char[]{','}));

                                        // The transferred-out alert goes to the previous approver,
                                        // currentAprCode.
                                        WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), currentAprCode.ToString(), "EMP TRANSFERED", sb.ToString(), "", 0);

                                        sb.Remove(0, sb.Length);
                                        sb.Append(dv[0]["emp_name"] );
                                        sb.Append("-");
                                        sb.Append(dv[0]["emp_t_code"]);
                                        sb.Append(" is Transferred In.");
                                        sb.Append(" [");
                                        sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                        sb.Append("]");
                                        sb.Append(" for "+pModuleName.Trim(new char[]{','}));


                                        WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), _Apr_Emp_Code.ToString(), "EMP TRANSFERED", sb.ToString(), "", 0);
                                    }
                                }
                            }

                            //---------------TRANSFER PENDING APPLICATION FROM OLD APPROVER TO NEW APPROVER - START
                            if (currentAprCode != 0)
                            {
                                // Runs whenever a previous row existed, including when the
                                // approver is unchanged; old and new codes are then equal. The
                                // transfer uses this.ApproverLevelId, which reads the same
                                // _Apr_level_Id field, to select the log stages.
                                TransferWFPendingApplications(_Apr_Emp_Code, currentAprCode, Convert.ToInt32(Empcode));
                            }
                            //---------------TRANSFER PENDING APPLICATION FROM OLD APPROVER TO NEW APPROVER - END
                            
                        }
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
                // Closes the reader left open when an exception stopped a pass between ExecReader
                // and Close.
                if (dr!= null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }

        /// <summary>
        /// Decides insert or update only once, from whether _Emp_Code already has a row at
        /// _Apr_level_Id. It then runs that same statement for every code in MultiEmpCodes, or for
        /// _Emp_Code alone when the list is empty. No alerts, list entries or log transfers are
        /// produced, and codes equal to _Apr_Emp_Code are not skipped.
        /// </summary>
        public bool SaveApproverInfoOld(string MultiEmpCodes)
        {
            DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select Apr_Emp_Code from WorkFlow_EmpInfo Where Emp_Code=? and ");
                sb.Append(" Apr_level_Id=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                mCmd1.Parameters["@Emp_Code"].Value = _Emp_Code;
                mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (!dr.HasRows)
                {

                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into WorkFlow_EmpInfo(ServiceFlag, Apr_Emp_Code, Emp_Code, ");
                    sb.Append(" Apr_level_Id) Values (?, ?, ?, ?) ");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update WorkFlow_EmpInfo Set ServiceFlag=?, Apr_Emp_Code=? ");
                    sb.Append(" Where Emp_Code=? And Apr_level_Id=?  ");
                }
                // Closed before the command is rebuilt for the write.
                dr.Close();

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The parameter order matches both statement forms: ServiceFlag, Apr_Emp_Code,
                // Emp_Code, Apr_level_Id.
                mCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                if (MultiEmpCodes != "")
                {
                    string[] strArr = new String[] { "," };
                    string[] strArr1 = MultiEmpCodes.Split(strArr, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string Empcode in strArr1)
                    {
                        
                            mCmd1.Parameters["@Apr_Emp_Code"].Value = _Apr_Emp_Code;
                            mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);
                            mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;

                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                else
                {
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = _Apr_Emp_Code;
                    mCmd1.Parameters["@Emp_Code"].Value = _Emp_Code;
                    mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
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
                if (dr != null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }

        /// <summary>
        /// For one module, returns a row per approver level with Assigned, the count of active,
        /// checker-flagged employees mapped there as primary. It then adds four computed columns:
        /// EmpCount, UnassignEmp, AssignedSecondary and UnassignSecondary. mFilter is raw SQL
        /// appended inside the WHERE clause, so it must begin with a connective such as and. There
        /// is no try block, so database errors and a null result reach the caller as exceptions.
        /// </summary>
        public DataSet ApproverSummary(int mModuleId, int mEmpCode, string mFilter)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet dt = new DataSet();
            DataSet dt1 = new DataSet();
            int count;

           switch (BraneBex.GDatabaseType)
          {
                case 1:
                case 2:
                case 4:
                    {
                        sb.Append(" SELECT Aprlevel_Mast.Apr_level_Name,Count(WorkFlow_EmpInfo.Emp_Code) AS Assigned,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id");
                        sb.Append(" FROM (((WorkFlow_EmpInfo INNER JOIN Aprlevel_Mast ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id) ");
                        sb.Append(" INNER JOIN workflow_Rule ");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = workflow_Rule.Apr_level_Id) ");
                        sb.Append(" INNER JOIN empinfo ");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.Emp_Code) ");
                        // The module placeholder comes first and the optional approver placeholder
                        // second, matching the order the parameters are added below.
                        sb.Append(" Where workflow_Rule.WorkModule_ID = ? and 1=1 ");

                        if (mEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");
                        sb.Append(" and empinfo.checker='Y' ");
                        // Appended before GROUP BY so it joins the other WHERE conditions.
                        sb.Append(mFilter);
                        sb.Append(" GROUP BY Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id order by Apr_level_Name asc");
                        break;
                    }
                case 3:
                    {
                        sb.Append(" SELECT Aprlevel_Mast.Apr_level_Name,Count(WorkFlow_EmpInfo.Emp_Code) AS Assigned,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id");
                        sb.Append(" FROM WorkFlow_EmpInfo,Aprlevel_Mast,workflow_Rule,empinfo  ");
                        sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = workflow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo.Emp_Code = empinfo.Emp_Code ");
                        sb.Append(" And workflow_Rule.WorkModule_ID = ? ");
                        if (mEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");
                        sb.Append(" and empinfo.checker='Y' ");
                        sb.Append(mFilter);
                        sb.Append(" GROUP BY Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id order by Apr_level_Name asc");
                        break;
                    }
            }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ModuleId", OleDbType.Integer);

                mCmd1.Parameters["@ModuleId"].Value = mModuleId;
                if (mEmpCode > 0)
                {
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = mEmpCode;
                }

                dt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                DataTable dtExtn = new DataTable();

                // Text replacement reuses the same query for secondary mappings by turning every
                // WorkFlow_EmpInfo into WorkFlow_EmpInfo_Extn. The parameters still fit because
                // the placeholders do not change.
                sb.Replace("WorkFlow_EmpInfo", "WorkFlow_EmpInfo_Extn");
                
                mCmd1.CommandText = sb.ToString();
                DataSet dtsExtn = new DataSet();
                dtsExtn = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // dtExtn stays an empty table when the secondary query returns nothing. Every
                // level then takes the zero branch below.
                if (dtsExtn != null)
                {
                    if (dtsExtn.Tables.Count > 0)
                    {
                        dtExtn = dtsExtn.Tables[0];
                    }
                }


                DataColumn dc = new DataColumn("EmpCount", System.Type.GetType("System.Double"));
                DataColumn dc1 = new DataColumn("UnassignEmp", System.Type.GetType("System.Double"));

                dt.Tables[0].Columns.Add(dc);
                dt.Tables[0].Columns.Add(dc1);


                DataColumn dcSecondary1 = new DataColumn("AssignedSecondary", System.Type.GetType("System.Double"));
                DataColumn dcSecondary2 = new DataColumn("UnassignSecondary", System.Type.GetType("System.Double"));

                dt.Tables[0].Columns.Add(dcSecondary1);
                dt.Tables[0].Columns.Add(dcSecondary2);

               
                // One total shared by all levels: the active employees that pass mFilter, with no
                // checker or module condition.
                mCmd1.CommandText = "Select count(emp_code) as EmpCount from empinfo where EmpStatus='A' " + mFilter ;
                dt1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                count = 0;

                for (count = 0; count < dt.Tables[0].Rows.Count; count++)
                {
                    // Conversion.Val turns the values into doubles and reads a null or empty value
                    // as 0. Example: a total of 120 and Assigned of 95 give UnassignEmp 25.
                    dt.Tables[0].Rows[count]["EmpCount"] = Microsoft.VisualBasic.Conversion.Val(dt1.Tables[0].Rows[0][0] + "");
                    dt.Tables[0].Rows[count]["UnassignEmp"] = Microsoft.VisualBasic.Conversion.Val(dt.Tables[0].Rows[count]["EmpCount"] + "") - Microsoft.VisualBasic.Conversion.Val(dt.Tables[0].Rows[count]["Assigned"] + 
"");
                    // The row filter selects this level's row from the secondary result. For
                    // example, Assigned 40 there gives AssignedSecondary 40 and UnassignSecondary
                    // 80 against a total of 120. With no such row, AssignedSecondary is 0 and
                    // UnassignSecondary is the full total.
                    dtExtn.DefaultView.RowFilter = "Apr_Level_Id=" + dt.Tables[0].Rows[count]["Apr_Level_Id"].ToString();
                    if (dtExtn.DefaultView.Count > 0)
                    {
                        dt.Tables[0].Rows[count]["AssignedSecondary"] = Microsoft.VisualBasic.Conversion.Val(dtExtn.DefaultView[0]["Assigned"] + "");
                        dt.Tables[0].Rows[count]["UnassignSecondary"] = Microsoft.VisualBasic.Conversion.Val(dt.Tables[0].Rows[count]["EmpCount"] + "") - Microsoft.VisualBasic.Conversion.Val(dtExtn.DefaultView[0]["Assigned"] + "");
                    }
                    else
                    {
                        dt.Tables[0].Rows[count]["AssignedSecondary"] = 0;
                        dt.Tables[0].Rows[count]["UnassignSecondary"] = Microsoft.VisualBasic.Conversion.Val(dt.Tables[0].Rows[count]["EmpCount"] + "");
                    }
                   
                }
            return dt;
        }






        /// <summary>
        /// Points mSqlDataSource1 at a UNION ALL of primary rows (ApprType Primary) and secondary
        /// rows (ApprType Secondary) for one level. Each half is limited to active employees,
        /// mFilter and the checker filter from SetEmpCheckerFilter. When mEmpCode is above 0, both
        /// halves are limited to that approver. The two ? placeholders both take the level id, and
        /// this method adds no SelectParameters for them.
        /// </summary>
        public void ApproverDetails(ref SqlDataSource mSqlDataSource1, int mEmpCode, string mFilter)
        {
            sb = new StringBuilder();
           
            switch (BraneBex.GDatabaseType)
          {
                case 1:
                case 2:
                case 4:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo.Apr_Level_Id, empinfo.emp_name as emp_name,empinfo.emp_t_code,");
                        sb.Append(" EmpinfoApprover.emp_name as appname,EmpinfoApprover.emp_t_code as ApproverCode, ");
                        sb.Append(" EmpinfoApprover.emp_code as ApproverId, 'Primary' as ApprType FROM (WorkFlow_EmpInfo INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code)INNER JOIN empinfo AS EmpinfoApprover");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = EmpinfoApprover.emp_code WHERE WorkFlow_EmpInfo.Apr_Level_Id=? ");
                        if (mEmpCode > 0)
                        {
                            // mEmpCode is an int, so the text it adds is digits only.
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Emp_Code =" + mEmpCode + "");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");                       
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" Union All ");
                        sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Apr_Level_Id, empinfo.emp_name as emp_name,empinfo.emp_t_code,");
                        sb.Append(" EmpinfoApprover.emp_name as appname,EmpinfoApprover.emp_t_code as ApproverCode, ");
                        sb.Append(" EmpinfoApprover.emp_code as ApproverId, 'Secondary' as ApprType FROM (WorkFlow_EmpInfo_Extn INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo_Extn.Emp_Code = empinfo.emp_code)INNER JOIN empinfo AS EmpinfoApprover");
                        sb.Append(" ON WorkFlow_EmpInfo_Extn.Apr_Emp_Code = EmpinfoApprover.emp_code WHERE WorkFlow_EmpInfo_Extn.Apr_Level_Id=? ");
                        if (mEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_EmpInfo_Extn.Apr_Emp_Code =" + mEmpCode + "");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");                       
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        // This ORDER BY follows the second SELECT and sorts the whole union by
                        // level, approver name and employee name.
                        sb.Append(" ORDER BY Apr_Level_Id,appname, emp_name");                       
                        
                        break;
                    }
                case 3:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo.Apr_Level_Id, empinfo.emp_name as emp_name,empinfo.emp_t_code,");
                        sb.Append(" EmpinfoApprover.emp_name as appname ,EmpinfoApprover.emp_t_code as ApproverCode, ");
                        sb.Append(" EmpinfoApprover.emp_code as ApproverId, 'Primary' as ApprType FROM WorkFlow_EmpInfo,empinfo,empinfo EmpinfoApprover");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = EmpinfoApprover.emp_code AND WorkFlow_EmpInfo.Apr_Level_Id=? ");
                        if (mEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Emp_Code =" + mEmpCode + "");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");                       
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" Union All ");
                        sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Apr_Level_Id, empinfo.emp_name as emp_name,empinfo.emp_t_code,");
                        sb.Append(" EmpinfoApprover.emp_name as appname ,EmpinfoApprover.emp_t_code as ApproverCode, ");
                        sb.Append(" EmpinfoApprover.emp_code as ApproverId, 'Secondary' as ApprType FROM WorkFlow_EmpInfo_Extn,empinfo,empinfo EmpinfoApprover");
                        sb.Append(" WHERE WorkFlow_EmpInfo_Extn.Emp_Code = empinfo.emp_code ");
                        sb.Append(" AND WorkFlow_EmpInfo_Extn.Apr_Emp_Code = EmpinfoApprover.emp_code AND WorkFlow_EmpInfo_Extn.Apr_Level_Id=? ");
                        if (mEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_EmpInfo_Extn.Apr_Emp_Code =" + mEmpCode + "");
                        }
                        sb.Append(" And empinfo.EmpStatus='A' ");                       
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" ORDER BY Apr_Level_Id,appname, emp_name");                       
                        
                        break;
                    }
          }
          
          mSqlDataSource1.SelectCommand = sb.ToString();
          objDB.GetSqlDataSource(ref mSqlDataSource1);


        }


        /// <summary>
        /// Points mSqlDataSource1 at active employees with no primary mapping at level AprLevelId,
        /// sorted by name. mFilter and the checker filter are appended after the subquery's closing
        /// bracket, so they narrow the outer employee list rather than the mapped set.
        /// </summary>
        public void ApproverNotAssignedDetails(int AprLevelId, ref SqlDataSource mSqlDataSource1, string mFilter)
        {
            sb = new StringBuilder();

            switch (BraneBex.GDatabaseType)
            {
                case 1:
                case 2:
                case 4:
                    {

                        sb.Append(" select emp_name,empinfo.emp_t_code from empinfo where EmpStatus='A' and emp_code not in ( SELECT empinfo.emp_code ");
                        sb.Append(" FROM (WorkFlow_EmpInfo INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code)INNER JOIN empinfo AS EmpinfoApprover");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = EmpinfoApprover.emp_code WHERE WorkFlow_EmpInfo.Apr_Level_Id=?)");
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" ORDER BY emp_name  ");                       
                        
                        break;
                    }
                case 3:
                    {
                        sb.Append(" select emp_name,empinfo.emp_t_code from empinfo where EmpStatus='A' and emp_code not in ( SELECT empinfo.emp_code ");
                        sb.Append(" FROM WorkFlow_EmpInfo,empinfo, empinfo EmpinfoApprover");
                        sb.Append(" Where WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code  ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = EmpinfoApprover.emp_code And WorkFlow_EmpInfo.Apr_Level_Id=?)");
                        sb.Append(mFilter);
                        sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                        sb.Append(" ORDER BY emp_name  ");
                        break;
                    }
            }
                // Bound by position to the single ? inside the subquery.
                Parameter param = new Parameter("@Apr_Level_Id", System.TypeCode.Int32, AprLevelId.ToString());                

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(param);
                objDB.GetSqlDataSource(ref mSqlDataSource1);

          

        }




        //===================================
        // Insert Defult ApproverLevel 
        //====================================
        public bool InsertDefultApproverLevel(string AprLevel)
        {
            // Saves the level held in the fields and finds its id by the name AprLevel. It then
            // gives every employee in empinfo who has no row at that level a row with themselves
            // as approver. The lookup runs whether or not the save succeeded, so a repeated call
            // still finds an existing level and adds only the missing employees. Returns false on
            // any exception, without setting ex.
            OleDbCommand mDCmd1 = null;
            DbDataReader dr = null;
            sb = new StringBuilder();
            DataSet dt = new DataSet();
            int Ecount = 0;
            int AprLevelId = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                BraneBex.GetCommand(ref mDCmd1);

                // SaveApproverLevel replaces sb and mCmd1. This method reads the fields again
                // afterwards, so it continues with the new builder and command. A failed save only
                // sets GlobalFunctions.gException to null.
                if (SaveApproverLevel() == false)
                {
                    TorriTix.GlobalFunctions.gException = null;
                }
                sb.Remove(0, sb.Length);
                sb.Append(" Select Apr_level_Id,Apr_level_Name ");
                sb.Append(" from Aprlevel_Mast where Apr_level_Name=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Name", OleDbType.VarChar);
                // AprLevel is matched exactly against Apr_level_Name. With no match, AprLevelId
                // stays 0 and no employees are added.
                mCmd1.Parameters["@Apr_level_Name"].Value = AprLevel;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {
                    dr.Read();
                    AprLevelId = Convert.ToInt32(dr["Apr_level_Id"]);
                }
                dr.Close();

                if (AprLevelId != 0)
                {
                    mCmd1.Parameters.Clear();
                    // All employees are taken, with no status or date filter, in ascending code
                    // order.
                    mCmd1.CommandText = "Select emp_code from empinfo order by emp_code asc";
                    dt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append(" Select Apr_level_Id,Emp_Code ");
                    sb.Append(" from workflow_empInfo where Apr_level_Id=? and Emp_Code=? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);

                    sb.Remove(0, sb.Length);
                    // mDCmd1's parameters follow the column order ServiceFlag, Emp_Code,
                    // Apr_Level_Id, Apr_Emp_Code.
                    sb.Append(" insert into workflow_empInfo(ServiceFlag, Emp_Code,Apr_Level_Id,Apr_Emp_Code) ");
                    sb.Append(" Values (?, ?, ?, ?) ");

                    mDCmd1.CommandText = sb.ToString();
                    mDCmd1.Parameters.Clear();
                    mDCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                    mDCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                    mDCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mDCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);


                    for (Ecount = 0; Ecount < dt.Tables[0].Rows.Count; Ecount++)
                    {
                        mCmd1.Parameters["@Apr_level_Id"].Value = AprLevelId;
                        mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(dt.Tables[0].Rows[Ecount][0]);

                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                        // An employee already mapped at this level is left as is. Otherwise
                        // Emp_Code and Apr_Emp_Code both get the employee's own code; for example,
                        // employee 42 is inserted with approver 42.
                        if (!dr.HasRows)
                        {
                            mDCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(dt.Tables[0].Rows[Ecount][0]);
                            mDCmd1.Parameters["@Apr_level_Id"].Value = AprLevelId;
                            mDCmd1.Parameters["@Apr_Emp_Code"].Value = Convert.ToInt32(dt.Tables[0].Rows[Ecount][0]);
                            objDB.ExecNonQuery(mDCmd1.CommandText, mDCmd1.Parameters);
                        }
                        // Each check reader is closed before the next pass reuses dr.
                        dr.Close();
                    }

                }
                return true;
            }
            catch (Exception)
            {

                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }

        




        //======================================================================================
        // Method To Show DataGrid Approver All List
        //====================================================================================
        public DataTable ShowAllApproverList(int mApr_level_Id, string mReportType, string mCond, string strEmpStatus,int apprId = 0)
        {
            // Lists active employees from ApproverLevelList together with their primary approver
            // at a level. mReportType "assign" keeps mapped rows and adds apprid; "unassign" keeps
            // rows with no approver; any other value keeps both. When apprId is given, that
            // approver is excluded from the list and the result is reduced using the IsValid marks
            // below. Returns null with the exception in ex on failure.
            DataView dv = new DataView();
            DataTable dt = new DataTable();
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                // The non-assign form returns an empty Approver and no apprid column, and DISTINCT
                // collapses repeated employee rows.
                if (mReportType != "assign")
                {
                    sb.Append(" SELECT  distinct empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, empinfo.gr_code,");
                    sb.Append(" empinfo.br_code, empinfo.dept, '' AS Approver,0 as IsValid ");
                }
                else
                {
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, empinfo.gr_code,");
                    sb.Append(" empinfo.br_code, empinfo.dept, EmpInfoApprover.emp_name AS Approver,0 as IsValid,EmpInfoApprover.emp_code as apprid ");
                }

                // The three forms express the same outer joins: every ApproverLevelList row is
                // kept, and WorkFlow_EmpInfo and the approver's empinfo row join when present.
                // Case 3 writes these joins with the (+) marker in WHERE. An unmapped employee
                // therefore has a null EmpInfoApprover.emp_name, which the assign and unassign
                // filters test.
                switch (BraneBex.GDatabaseType)
              {
                    case 1:
                        {
                            sb.Append(" FROM empinfo AS EmpInfoApprover RIGHT JOIN (empinfo INNER JOIN ");
                            sb.Append(" (ApproverLevelList LEFT JOIN WorkFlow_EmpInfo ");
                            sb.Append(" ON (ApproverLevelList.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id)");
                            sb.Append(" AND (ApproverLevelList.emp_code = WorkFlow_EmpInfo.Emp_Code))");
                            sb.Append(" ON empinfo.emp_code = ApproverLevelList.emp_code)");
                            sb.Append(" ON EmpInfoApprover.emp_code = WorkFlow_EmpInfo.Apr_Emp_Code  Where 1=1 ");
                            break;
                        }
                    case 2:
                    case 4:
                        {
                            sb.Append(" FROM empinfo AS EmpInfoApprover INNER JOIN WorkFlow_EmpInfo ");
                            sb.Append(" ON EmpInfoApprover.emp_code = WorkFlow_EmpInfo.Apr_Emp_Code ");
                            sb.Append(" RIGHT OUTER JOIN ApproverLevelList INNER JOIN empinfo ");
                            sb.Append(" ON ApproverLevelList.emp_code = empinfo.emp_code ");
                            sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = ApproverLevelList.emp_code ");
                            sb.Append(" AND WorkFlow_EmpInfo.Apr_Level_Id = ApproverLevelList.Apr_level_Id Where 1=1 ");
                            break;
                        }
                    case 3:
                        {
                            sb.Append(" FROM empinfo EmpInfoApprover,WorkFlow_EmpInfo,ApproverLevelList,empinfo ");
                            sb.Append(" Where WorkFlow_EmpInfo.Apr_Emp_Code=EmpInfoApprover.emp_code(+) ");
                            sb.Append(" And ApproverLevelList.emp_code = empinfo.emp_code ");
                            sb.Append(" And ApproverLevelList.emp_code=WorkFlow_EmpInfo.Emp_Code(+) ");
                            sb.Append(" And ApproverLevelList.Apr_level_Id=WorkFlow_EmpInfo.Apr_Level_Id(+) ");
                            break;
                        }
                }
                
                    // Every join form ends with an open WHERE, so this and every later condition
                    // starts with And.
                    sb.Append(" And empinfo.EmpStatus='A' ");
                    

                    // Each placeholder and its parameter are appended together, level first and
                    // the excluded employee second, so their positions stay aligned.
                    if (mApr_level_Id != 0)
                    {
                        sb.Append(" And ApproverLevelList.Apr_level_Id=? ");
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer).Value = mApr_level_Id;
                    }
                    if (mReportType == "assign")
                    {
                        sb.Append(" And EmpInfoApprover.emp_name is not null ");
                    }
                    else if (mReportType == "unassign")
                    {
                        sb.Append(" And EmpInfoApprover.emp_name is null ");
                    }
                    if (apprId != 0)
                    {
                        sb.Append(" And empinfo.emp_code <> ? ");
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = apprId;
                    }
                    sb.Append(mCond);
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                    sb.Append(" order by empinfo.emp_name ");
                    mCmd1.CommandText = sb.ToString();
                    DataSet dt1 = new DataSet();
                   dt1= objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (dt1 != null)
                    {
                        if (dt1.Tables.Count > 0)
                        {
                            dt = dt1.Tables[0];
                        }
                    }
                    // dv is the default view of the returned table, so the marking below writes
                    // into that table through it.
                    dv = dt.DefaultView;

                    // Marking pass, for example with apprId 205. Employees with 205 as secondary
                    // approver at this level get IsValid 1. Those with 205 as primary approver get
                    // 2; for assign, only rows whose apprid is 205. All others keep 0.
                    if (apprId != 0)
                    {
                        DataTable secdt = new DataTable();
                        sb.Clear();
                        sb.Append(" select Emp_Code from WorkFlow_EmpInfo_Extn ");
                        sb.Append(" where Apr_Level_Id =? and Apr_Emp_Code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        
                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = mApr_level_Id;
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = apprId;
                        DataSet seddt1 = new DataSet();
                        seddt1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (seddt1 != null)
                        {
                            if (seddt1.Tables.Count > 0)
                            {
                                secdt = seddt1.Tables[0];
                            }
                        }
                        for (int j = 0; j < secdt.Rows.Count; j++)
                        {
                            // The filter is on emp_code, so writing IsValid keeps every filtered
                            // row in view while the inner loop walks through them.
                            dv.RowFilter = "emp_code =" + secdt.Rows[j]["Emp_Code"].ToString();
                            if (dv.Count > 0)
                            {
                                for (int i = 0; i < dv.Count; i++) dv[i]["IsValid"] = 1;
                            }

                        }


                        DataTable secAssigndt = new DataTable();
                        sb.Clear();
                        sb.Append(" select Emp_Code from WorkFlow_EmpInfo ");
                        sb.Append(" where Apr_Level_Id =? and Apr_Emp_Code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = mApr_level_Id;
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = apprId;
                        DataSet secassigndt2 = new DataSet();
                        secassigndt2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (secassigndt2 != null)
                        {
                            if (secassigndt2.Tables.Count > 0)
                            {
                                secAssigndt = secassigndt2.Tables[0];
                            }
                        }

                        for (int j = 0; j < secAssigndt.Rows.Count; j++)
                        {
                            if (mReportType == "assign")
                                dv.RowFilter = "emp_code =" + secAssigndt.Rows[j]["Emp_Code"].ToString() + " and apprid=" + apprId;
                            else
                                dv.RowFilter = "emp_code =" + secAssigndt.Rows[j]["Emp_Code"].ToString();

                            if (dv.Count > 0)
                            {
                                for (int i = 0; i < dv.Count; i++) dv[i]["IsValid"] = 2;
                            }

                        }
                        // assign returns only rows marked 2, the employees whose primary approver
                        // is apprId. Any other report type returns the rows still at 0, the
                        // employees linked to apprId neither as primary nor as secondary.
                        if (mReportType == "assign")
                            dv.RowFilter = "IsValid = 2";
                        else
                            dv.RowFilter = "IsValid = 0";
                        

                        return dv.ToTable();
                    }
                // Without apprId, the whole query result is returned unfiltered.
                return dv.ToTable();
                   
                
            }
            catch (Exception e)
            {
                ex = e;
                return null;
            }
            finally
            {
            }
        }

        //======================================================================================
        // Method To Show DataGrid ApproverLevelList
        //====================================================================================
        public DataSet ApproverLevelList(int mModuleId)
        {
            // Returns the stages of one module's workflow rules, each with its level name and id,
            // ordered by stage. Returns null on error.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet Fds = new DataSet();
            int i = 0;
            try
            {
                sb.Append(" SELECT WorkFlow_Rule.w_Stage, Aprlevel_Mast.Apr_level_Name, ");
                sb.Append(" Aprlevel_Mast.Apr_level_Id, WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" FROM Aprlevel_Mast, WorkFlow_Rule ");
                sb.Append(" Where Aprlevel_Mast.Apr_level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" ORDER BY WorkFlow_Rule.WorkModule_ID, WorkFlow_Rule.w_Stage ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                
                mCmd1.Parameters.Add("@ModuleId", OleDbType.Integer);                
                mCmd1.Parameters["@ModuleId"].Value = mModuleId;

                Fds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return Fds;

            }
            catch (Exception)
            {
                Fds = null;
                return null;
            }



        }

        /// <summary>
        /// Returns primary mappings joined to module, rule stage and level. Optional filters cover
        /// module, employee, approver and stage, and level 1 can be hidden. With ShowSecondaryAppr,
        /// the SecondaryApprover column is filled from matching secondary rows; otherwise it stays
        /// empty. Returns null on any error.
        /// </summary>
        public DataTable EmpApproverList(int mModuleId, int empCode, int ApproverCode, int LevelId, bool HideSelfLevel, bool ShowSecondaryAppr)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet Fds = new DataSet();
            DataTable primApprovertbl = null;
            DataTable secApprovertbl = null;

            try
            {
                sb.Append(" SELECT WorkModule_Mast.WorkModule_Name,WorkFlow_Rule.w_Stage,Aprlevel_Mast.Apr_level_Name, ");
                sb.Append(" Aprlevel_Mast.Apr_level_Id,  ");
                sb.Append(" apprEmpinfo.emp_name AS PrimaryApprover, WorkFlow_EmpInfo.Emp_Code, ");
                sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code,EmpInfo.emp_name, ");
                sb.Append(" apprEmpinfo.emp_t_code AS ApproverCode,EmpInfo.emp_t_code as Empcode,WorkFlow_Rule.WorkModule_ID, ");
                sb.Append(" '' as SecondaryApprover ");

                sb.Append(" from WorkFlow_Rule INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID INNER JOIN Aprlevel_Mast ");
                sb.Append(" ON WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id INNER JOIN empinfo ");
                sb.Append(" ON WorkFlow_EmpInfo.Emp_Code = empinfo.emp_code INNER JOIN empinfo apprEmpinfo ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = apprEmpinfo.emp_code ");

                mCmd1.Parameters.Clear();
                
                
                // The filters extend the last JOIN's ON condition with AND. Because every join is
                // inner, this restricts rows just as a WHERE would. Each placeholder is appended
                // together with its parameter, so positions match.
                if (mModuleId != 0)
                {
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID= ? ");

                    mCmd1.Parameters.Add("@ModuleIdP", OleDbType.Integer);
                    mCmd1.Parameters["@ModuleIdP"].Value = mModuleId;
                }

                
                if (empCode != 0)
                {
                    sb.Append(" And WorkFlow_EmpInfo.Emp_Code=? ");

                    mCmd1.Parameters.Add("@Emp_CodeP", OleDbType.Integer);
                    mCmd1.Parameters["@Emp_CodeP"].Value = empCode;
                }
                
                if (ApproverCode != 0)
                {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=? ");
                    mCmd1.Parameters.Add("@Apr_Emp_CodeP", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_CodeP"].Value = ApproverCode;
                }


                // LevelId is compared with WorkFlow_Rule.w_Stage, not with Apr_level_Id.
                if (LevelId != 0)
                {
                    sb.Append(" And WorkFlow_Rule.w_Stage = ? ");
                    mCmd1.Parameters.Add("@w_StageP", OleDbType.Integer);
                    mCmd1.Parameters["@w_StageP"].Value = LevelId;
                }
                if (HideSelfLevel)
                {
                    sb.Append(" AND Aprlevel_Mast.Apr_level_Id <> 1 ");
                }
                sb.Append(" ORDER BY WorkFlow_Rule.WorkModule_ID, WorkFlow_Rule.w_Stage ");

                mCmd1.CommandText = sb.ToString();
                Fds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // A null result leaves primApprovertbl null. It is returned as is when secondary
                // approvers are not requested.
                if (Fds != null)
                {
                    primApprovertbl = Fds.Tables[0];
                }
                if (ShowSecondaryAppr)
                {
                    sb.Clear();
                    sb.Append(" SELECT WorkModule_Mast.WorkModule_Name,WorkFlow_Rule.w_Stage,Aprlevel_Mast.Apr_level_Name, ");
                    sb.Append(" Aprlevel_Mast.Apr_level_Id,  ");
                    sb.Append(" '' AS PrimaryApprover, workflow_empinfo_extn.Emp_Code, ");
                    sb.Append(" workflow_empinfo_extn.Apr_Emp_Code,EmpInfo.emp_name, ");
                    sb.Append(" apprEmpinfo.emp_t_code AS ApproverCode,EmpInfo.emp_t_code as Empcode,WorkFlow_Rule.WorkModule_ID, ");
                    sb.Append(" apprEmpinfo.emp_name AS SecondaryApprover ");

                    sb.Append(" from WorkFlow_Rule INNER JOIN WorkModule_Mast  ");
                    sb.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID INNER JOIN Aprlevel_Mast ");
                    sb.Append(" ON WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id INNER JOIN WorkFlow_EmpInfo_extn ");
                    sb.Append(" ON WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo_extn.Apr_Level_Id INNER JOIN empinfo ");
                    sb.Append(" ON WorkFlow_EmpInfo_extn.Emp_Code = empinfo.emp_code INNER JOIN empinfo apprEmpinfo ");
                    sb.Append(" ON WorkFlow_EmpInfo_extn.Apr_Emp_Code = apprEmpinfo.emp_code ");

                    // The secondary query has the same placeholder layout, so its parameters are
                    // cleared and added again under names with an S suffix.
                    mCmd1.Parameters.Clear();


                    if (mModuleId != 0)
                    {
                        sb.Append(" AND WorkFlow_Rule.WorkModule_ID= ? ");

                        mCmd1.Parameters.Add("@ModuleIdS", OleDbType.Integer);
                        mCmd1.Parameters["@ModuleIdS"].Value = mModuleId;
                    }


                    if (empCode != 0)
                    {
                        sb.Append(" And workflow_empinfo_extn.Emp_Code=? ");

                        mCmd1.Parameters.Add("@Emp_CodeS", OleDbType.Integer);
                        mCmd1.Parameters["@Emp_CodeS"].Value = empCode;
                    }
                    if (ApproverCode != 0)
                    {
                        sb.Append(" And workflow_empinfo_extn.Apr_Emp_Code=? ");
                        mCmd1.Parameters.Add("@Apr_Emp_CodeS", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_CodeS"].Value = ApproverCode;
                    }


                    if (LevelId != 0)
                    {
                        sb.Append(" And WorkFlow_Rule.w_Stage = ? ");
                        mCmd1.Parameters.Add("@w_StageS", OleDbType.Integer);
                        mCmd1.Parameters["@w_StageS"].Value = LevelId;
                    }
                    if (HideSelfLevel)
                    {
                        sb.Append(" AND Aprlevel_Mast.Apr_level_Id <> 1 ");
                    }
                    sb.Append(" ORDER BY WorkFlow_Rule.WorkModule_ID, WorkFlow_Rule.w_Stage ");

                    mCmd1.CommandText = sb.ToString();
                    Fds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (Fds != null)
                    {
                        secApprovertbl = Fds.Tables[0];
                        string secApprover = "";
                        // Rows from these modules show N.A. instead of approver names.
                        List<string> modules = ModulesWithioutSecondaryAppr();

                        for (int i = 0; i < primApprovertbl.Rows.Count; i++)
                        {
                            if (modules.Contains(Convert.ToString(primApprovertbl.Rows[i]["WorkModule_ID"])))
                            {
                                primApprovertbl.Rows[i]["SecondaryApprover"] = "N.A.";
                            }
                            else
                            {
                                secApprover = "";
                                // Rows are matched on WorkModule_ID and Apr_Level_Id only, so
                                // every secondary approver in secApprovertbl for that module and
                                // level is gathered. For example, two rows naming X and Y give
                                // "X,Y".
                                DataRow[] foundRow= secApprovertbl.Select("WorkModule_ID=" + primApprovertbl.Rows[i]["WorkModule_ID"]
                                                     + " AND Apr_Level_Id=" + primApprovertbl.Rows[i]["Apr_level_Id"]);
                                for (int j = 0; j < foundRow.Length; j++)
                                {
                                    if (secApprover == "")
                                    {
                                        secApprover = Convert.ToString(foundRow[j]["SecondaryApprover"]);
                                    }
                                    else
                                    {
                                        secApprover = secApprover + "," + foundRow[j]["SecondaryApprover"];
                                    }
                                }
                                primApprovertbl.Rows[i]["SecondaryApprover"] = secApprover;
                            }
                        }
                    }
                }
                return primApprovertbl;

            }
            catch (Exception)
            {
                Fds = null;
                return null;
            }



        }

        //======================================================================================
        // Method To Show DataGrid ApproverDetails
        //====================================================================================

        public DataSet ApproverDetails(int mModuleId, string mApprover, string mFilter, int lvlId, string mStatus, string apprStatus, string pType)
        {
            // pType P returns primary rows, S returns secondary rows, and A returns both joined
            // with UNION ALL; any other value leaves the command empty. Level 1 is always
            // excluded. mApprover is an approver employee code as text, bound to an Integer
            // parameter, and an empty string means all approvers. Returns null on error.
            BraneBex.GetCommand(ref mCmd1);
             mCmd1.Parameters.Clear();
            sb = new StringBuilder();
            DataSet Fds = new DataSet();

            try
            {
                if (pType == "P" || pType == "A")
                {
                    // With no module filter, a mapping joins to every rule that uses its level, so
                    // DISTINCT collapses those repeats. With a module filter, DISTINCT is left
                    // off.
                    if (mModuleId == 0)
                    {
                        sb.Append(" SELECT distinct Apr_level_Name, empinfo.emp_name, empinfo.emp_t_code as emp_t_code, ");
                    }
                    else
                    {
                        sb.Append(" SELECT Apr_level_Name, empinfo.emp_name, empinfo.emp_t_code as emp_t_code, ");
                    }
                    sb.Append(" EmpinfoApprover.emp_t_code As ApproverCode, EmpinfoApprover.emp_name ");
                    sb.Append(" As ApproverName,'Primary' as AprType ");
                    
                    sb.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo, Aprlevel_Mast, empinfo, empinfo EmpinfoApprover ");
                    
                    sb.Append(" WHERE WorkFlow_Rule.Apr_level_Id=WorkFlow_EmpInfo.Apr_Level_Id ");
                    sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id=Aprlevel_Mast.Apr_Level_Id ");
                    sb.Append(" and empinfo.emp_code=WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" and EmpinfoApprover.emp_code=WorkFlow_EmpInfo.Apr_Emp_Code ");
                    sb.Append(" and Aprlevel_Mast.Apr_level_Id <> 1 ");

                    if (mModuleId != 0)
                    {
                        sb.Append(" and WorkFlow_Rule.WorkModule_ID =? ");
                        // Module, approver and level parameters are added in the order of their
                        // placeholders, followed by whatever the status calls below append.
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = mModuleId;
                    }
                    if (mApprover != "")
                    {
                        sb.Append(" and EmpinfoApprover.emp_code = ? ");
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mApprover;
                    }
                    if (lvlId != 0)
                    {
                        sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id = ? ");
                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = lvlId;
                    }
                    // mFilter is raw SQL and must begin with a connective such as and.
                    if (mFilter != "")
                    {
                        sb.Append(mFilter);

                    }

                    // Status conditions are added for the employee and then for the approver,
                    // after the other filters, in the same order in both halves.
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, mStatus, "empinfo");
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, apprStatus, "EmpinfoApprover");
                }
                if (pType == "S" || pType == "A")
                {                    
                    if (pType == "A")
                    {
                        // The secondary half's parameters take a 2 suffix so their names stay
                        // distinct in the one shared collection. Their positions follow the first
                        // half's placeholders.
                        sb.Append(" Union All ");
                    }
                    if (mModuleId == 0)
                    {                        
                        sb.Append(" select distinct Apr_level_Name, empinfo.emp_name, empinfo.emp_t_code as emp_t_code, ");
                    }
                    else
                    {
                        sb.Append(" select Apr_level_Name, empinfo.emp_name, empinfo.emp_t_code as emp_t_code, ");
                    }

                    sb.Append(" EmpinfoApprover.emp_t_code As ApproverCode, EmpinfoApprover.emp_name ");
                    sb.Append(" As ApproverName,'Secondary' as AprType from WorkFlow_Rule, WorkFlow_EmpInfo_Extn, ");
                    sb.Append(" Aprlevel_Mast, empinfo, empinfo EmpinfoApprover ");
                    sb.Append(" where WorkFlow_Rule.Apr_level_Id=WorkFlow_EmpInfo_Extn.Apr_Level_Id ");
                    sb.Append(" and WorkFlow_EmpInfo_Extn.Apr_Level_Id=Aprlevel_Mast.Apr_Level_Id ");
                    sb.Append(" and empinfo.emp_code=WorkFlow_EmpInfo_Extn.Emp_Code ");
                    sb.Append(" and EmpinfoApprover.emp_code=WorkFlow_EmpInfo_Extn.Apr_Emp_Code ");
                    sb.Append(" and Aprlevel_Mast.Apr_level_Id <> 1 ");

                    if (mModuleId != 0)
                    {
                        sb.Append(" and WorkFlow_Rule.WorkModule_ID =? ");
                        mCmd1.Parameters.Add("@WorkModule_ID2", OleDbType.Integer).Value = mModuleId;
                    }
                    if (mApprover != "")
                    {
                        sb.Append(" and EmpinfoApprover.emp_code = ? ");
                        mCmd1.Parameters.Add("@emp_code2", OleDbType.Integer).Value = mApprover;
                    }
                    if (lvlId != 0)
                    {
                        sb.Append(" and WorkFlow_EmpInfo_Extn.Apr_Level_Id = ? ");
                        mCmd1.Parameters.Add("@Apr_Level_Id2", OleDbType.Integer).Value = lvlId;
                    }
                    if (mFilter != "")
                    {
                        sb.Append(mFilter);

                    }

                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, mStatus, "empinfo");
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, apprStatus, "EmpinfoApprover");
                    
                    // Only the S and A paths end with ORDER BY; the rows returned for P are not
                    // sorted.
                    sb.Append(" order by Apr_level_Name,ApproverCode,emp_t_code ");
                }
                mCmd1.CommandText = sb.ToString();
                Fds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return Fds;

            }
            catch (Exception)
            {
                Fds = null;
                return null;
            }



        }





        //=============================================================================
        // Fill Approver Levels
        //=============================================================================
        public static void FillApproverLevel(string mModuleId, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            // Static overload that binds the levels used by one module's rules, except level 1, to
            // mSqlDataSource1 through a factory made from mProvider. Unlike the other overload, it
            // sets no ProviderName or ConnectionString on the data source. The single ? takes
            // mModuleId by position.
            IDatabase dbFactory = GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            sb.Append("select WorkFlow_Rule.Apr_level_Id, Apr_Level_Name ");
            sb.Append("from Aprlevel_Mast inner join WorkFlow_Rule ");
            sb.Append("on Aprlevel_Mast.Apr_level_Id=WorkFlow_Rule.Apr_level_Id ");
            sb.Append("where WorkFlow_Rule.Apr_level_Id <> 1 and WorkModule_ID = ? ");
            
            Parameter param = new Parameter("@WorkModule_ID", System.TypeCode.Int32, mModuleId.ToString());

            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectParameters.Add(param);

            mSqlDataSource1.SelectCommand = sb.ToString();
            dbFactory.GetSqlDataSource(ref mSqlDataSource1);
       
        }

        /// <summary>
        /// Returns employees with no primary mapping. When lvlId or mModuleId is set, only mappings
        /// at that level or in that module count. mFilter and mStatus apply to the outer employee
        /// list. mStatus "1" keeps employees whose join date is not after today and whose resign
        /// date is not before it. "2" keeps those whose resign date is on or before today, and any
        /// other value adds no date condition. Returns null on error.
        /// </summary>
        public DataSet ApproverNotAssignedDetails(int mModuleId, string mFilter, int lvlId, string mStatus)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet Fds = new DataSet();



            try
            {
                // Both forms build the same subquery and differ only in how the approver alias is
                // written. The subquery is left open so level and module conditions can be added
                // inside it.
                switch (BraneBex.GDatabaseType)
              {
                    case 1:
                    case 2:
                    case 4:
                        {

                            sb.Append(" SELECT emp_name, empinfo.emp_t_code ");
                            sb.Append(" FROM empinfo WHERE emp_code not in ( ");
                            sb.Append(" select empinfo.emp_code ");
                            sb.Append(" from WorkFlow_Rule, WorkFlow_EmpInfo, Aprlevel_Mast, ");
                            sb.Append(" empinfo, empinfo AS EmpinfoApprover ");

                            sb.Append(" where WorkFlow_Rule.Apr_level_Id=WorkFlow_EmpInfo.Apr_Level_Id ");
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id=Aprlevel_Mast.Apr_Level_Id ");
                            sb.Append(" and empinfo.emp_code=WorkFlow_EmpInfo.Emp_Code ");
                            sb.Append(" and EmpinfoApprover.emp_code=WorkFlow_EmpInfo.Apr_Emp_Code ");
                            

                            
                            break;
                        }
                    case 3:
                        {
                            sb.Append(" SELECT emp_name, empinfo.emp_t_code ");
                            sb.Append(" FROM empinfo WHERE  emp_code not in ( ");
                            sb.Append(" select empinfo.emp_code ");
                            sb.Append(" from WorkFlow_Rule, WorkFlow_EmpInfo, Aprlevel_Mast, ");
                            sb.Append(" empinfo, empinfo EmpinfoApprover ");

                            sb.Append(" where WorkFlow_Rule.Apr_level_Id=WorkFlow_EmpInfo.Apr_Level_Id ");
                            sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id=Aprlevel_Mast.Apr_Level_Id ");
                            sb.Append(" and empinfo.emp_code=WorkFlow_EmpInfo.Emp_Code ");
                            sb.Append(" and EmpinfoApprover.emp_code=WorkFlow_EmpInfo.Apr_Emp_Code ");
                            
                            break;
                        }
                }
                // Level and module placeholders come first, inside the subquery, followed by the
                // date placeholders after the bracket. This matches the order the parameters are
                // added.
                mCmd1.Parameters.Clear();
                if (lvlId != 0)
                {
                    sb.Append(" and WorkFlow_EmpInfo.Apr_Level_Id = ? ");
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Level_Id"].Value = lvlId;
                }
                if (mModuleId != 0)
                {
                    sb.Append(" and WorkFlow_Rule.WorkModule_ID =? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = mModuleId;
                }
                // Closes the NOT IN subquery; everything appended after it filters the outer
                // empinfo.
                sb.Append(" ) ");
                if (mFilter != "")
                {
                    sb.Append(mFilter);

                }
                if(mStatus=="1")
                {
                    sb.Append(" and empinfo.Do_resign >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date).Value = DateTime.Now.Date;
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Now.Date;
                }

                else if(mStatus=="2")
                {
                    sb.Append(" and empinfo.Do_resign <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date).Value = DateTime.Now.Date;
                }



                sb.Append(" order by emp_name ");

                mCmd1.CommandText = sb.ToString();
                Fds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return Fds;

            }
            catch (Exception)
            {
                Fds = null;
                return null;
            }



        }

        public void CallFill_WorkflowEmpinfoExtn(int empCode, ref SqlDataSource mSqlDataSource1)
        {
          // Same binding as CallFill_WorkflowEmpinfo, but over the secondary mappings in
          // WorkFlow_EmpInfo_Extn. An employee can hold several rows at one level there, one per
          // approver, as SaveApproverInfoExtn allows.
          sb = new StringBuilder();
            
            switch (BraneBex.GDatabaseType)
          {
                case 1:
                case 2:
                case 4:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Emp_Code, empinfo.emp_name,");
                        sb.Append(" WorkFlow_EmpInfo_Extn.Apr_Level_Id, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo_Extn.Apr_Emp_Code, Approver_EmpInfo.emp_name as ApproverEmp, ");
                        sb.Append(" Approver_EmpInfo.emp_t_code as Appr_t_code ");
                        sb.Append(" FROM ((WorkFlow_EmpInfo_Extn INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo_Extn.Emp_Code = empinfo.emp_code) INNER JOIN Aprlevel_Mast");
                        sb.Append(" ON WorkFlow_EmpInfo_Extn.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id) INNER JOIN empinfo AS Approver_EmpInfo");
                        sb.Append(" ON WorkFlow_EmpInfo_Extn.Apr_Emp_Code = Approver_EmpInfo.emp_code Where 1=1 ");
                        sb.Append(" And WorkFlow_EmpInfo_Extn.Emp_Code=?");
                        break;
                    }
                case 3:
                    {
                        sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Emp_Code, empinfo.emp_name,");
                        sb.Append(" WorkFlow_EmpInfo_Extn.Apr_Level_Id, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" WorkFlow_EmpInfo_Extn.Apr_Emp_Code, Approver_EmpInfo.emp_name as ApproverEmp, ");
                        sb.Append(" Approver_EmpInfo.emp_t_code as Appr_t_code ");
                        
                        sb.Append(" FROM WorkFlow_EmpInfo_Extn, empinfo,empinfo Approver_EmpInfo,Aprlevel_Mast ");
                        sb.Append(" Where WorkFlow_EmpInfo_Extn.Emp_Code = empinfo.emp_code ");
                        sb.Append(" And WorkFlow_EmpInfo_Extn.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" And WorkFlow_EmpInfo_Extn.Apr_Emp_Code = Approver_EmpInfo.emp_code");
                        sb.Append(" And WorkFlow_EmpInfo_Extn.Emp_Code=?");
                        break;
                    }
          }
                Parameter param = new Parameter("@EmpCode", System.TypeCode.Int32, empCode.ToString());
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add(param);
                
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            
        }


        /// <summary>
        /// Returns true when a primary row exists for exactly EmpCode, ApproverLevelId and
        /// ApproverEmpCode. A failing query also returns true, with the exception in ex, so callers
        /// treat a failed check as an existing entry.
        /// </summary>
        public bool CheckEntryExistsInWorkFlowEmpInfo()
        {
            DbDataReader dr = null;
            bool result = false;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select Emp_Code from WorkFlow_EmpInfo ");
                sb.Append(" where Emp_Code = ?  and Apr_Level_Id= ? and Apr_Emp_Code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = this.EmpCode;
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = this.ApproverLevelId;
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = this.ApproverEmpCode;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception e)
            {
                ex = e;
                return true;
            }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// Returns true when no secondary row links EmpCode to ApproverEmpCode: at ApproverLevelId
        /// when CheckforLevelId is true, or at any level otherwise. A failing query returns false,
        /// with the exception in ex.
        /// </summary>
        public bool CheckWorkFlowEmpInfoExtnEntryUnique(bool CheckforLevelId = true)
        {
            DbDataReader dr = null;
            bool IsUnique = true;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select * from WorkFlow_EmpInfo_Extn ");
                sb.Append(" where Emp_Code = ?  ");


                if (CheckforLevelId == true)
                {
                    sb.Append(" and Apr_Level_Id= ? ");
                }

                sb.Append(" and Apr_Emp_Code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = this.EmpCode;
                // The level parameter is added only together with its placeholder, so the approver
                // parameter stays last either way.
                if (CheckforLevelId == true)
                {
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = this.ApproverLevelId;
                }
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = this.ApproverEmpCode;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr.HasRows)
                {
                    IsUnique = false;
                }
                dr.Close();
                return IsUnique;

            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// Adds or updates secondary mappings at _Apr_level_Id with _Apr_Emp_Code for each code in
        /// MultiEmpCodes, or for _Emp_Code when the list is empty. Without IsReplExistingSecApr, a
        /// missing employee-approver pair is inserted, so an employee can gain several secondary
        /// approvers at one level. With IsReplExistingSecApr, nothing is inserted; the update sets
        /// every secondary row of the employee at this level to the new approver. Alerts and
        /// ImportRecordCountUpdate work as in SaveApproverInfo, but no pending log entries are
        /// moved.
        /// </summary>
        public bool SaveApproverInfoExtn(string MultiEmpCodes,bool IsReplExistingSecApr=false)
        {
            DbDataReader dr = null;
           
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            // Called before mCmd1 is prepared here, because GetAllModuleName rebuilds mCmd1.
            pModuleName = GetAllModuleName(_Apr_level_Id);

            try
            {
                OleDbCommand mCmd2 = null;

                OleDbCommand mCmd3 = null;

                EmpAssignApproverList = new List<string>();

                if (MultiEmpCodes == "")
                {
                    MultiEmpCodes = _Emp_Code + ",";
                }

                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                BraneBex.GetCommand(ref mCmd2);
                BraneBex.GetCommand(ref mCmd3);
                

                // mCmd2's parameters follow the order Apr_Emp_Code, Emp_Code, Apr_level_Id. That
                // matches the INSERT column order and also the UPDATE order (SET, then WHERE).
                mCmd2.Parameters.Clear();
                mCmd2.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd2.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd2.Parameters.Add("@Apr_level_Id", OleDbType.Integer);


                // mCmd1 is prepared once, outside the loop; inside the loop, writes use mCmd2 and
                // the alert lookup uses mCmd3, so mCmd1 keeps its lookup text for every employee.
                sb.Remove(0, sb.Length);
                sb.Append(" Select Apr_Emp_Code from WorkFlow_EmpInfo_Extn Where Emp_Code=? and ");
                sb.Append(" Apr_level_Id=? and Apr_Emp_Code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);

                string[] strArr = new String[] { "," };
                string[] strArr1 = MultiEmpCodes.Split(strArr, StringSplitOptions.RemoveEmptyEntries);
                int currentAprCode = 0;
                foreach (string Empcode in strArr1)
                {
                    currentAprCode = 0;
                    if (Convert.ToInt32(Empcode) != _Apr_Emp_Code)
                    {

                        mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);
                        mCmd1.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = ApproverEmpCode;
                        // The lookup includes the approver, so a found row's Apr_Emp_Code equals
                        // ApproverEmpCode, which reads the same field as _Apr_Emp_Code.
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        // In replace mode the else branch runs even when nothing was found, and
                        // currentAprCode then stays 0.
                        if (!dr.HasRows && !IsReplExistingSecApr)
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" Insert into WorkFlow_EmpInfo_Extn (Apr_Emp_Code, Emp_Code, ");
                            sb.Append(" Apr_level_Id) Values (?, ?, ?) ");

                            EmpAssignApproverList.Add("Added$" + Empcode);
                        }
                        else
                        {
                            while (dr.Read())
                            {
                                    currentAprCode = Convert.ToInt32(dr["Apr_Emp_Code"]);
                            }
                            sb.Remove(0, sb.Length);
                            sb.Append(" Update WorkFlow_EmpInfo_Extn Set Apr_Emp_Code=? ");
                            sb.Append(" Where Emp_Code=? And Apr_level_Id=?  ");
                            // Outside replace mode, the update is narrowed to the row found, with
                            // its approver code written into the text as a number. In replace mode
                            // it covers all of the employee's secondary rows at this level.
                            if (!IsReplExistingSecApr)
                            {
                                sb.Append(" And Apr_Emp_Code=" + currentAprCode + " ");
                            }
                        }

                        dr.Close();

                        mCmd2.CommandText = sb.ToString();
                        mCmd2.Parameters["@Apr_Emp_Code"].Value = _Apr_Emp_Code;
                        mCmd2.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);
                        mCmd2.Parameters["@Apr_level_Id"].Value = _Apr_level_Id;
                        // Adds this statement's affected-row count to the running total.
                        ImportRecordCountUpdate += objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters);



                        // Same alert logic as in SaveApproverInfo. It uses mCmd3 so that the
                        // lookup command in mCmd1 is kept for the next employee.
                        if (currentAprCode != _Apr_Emp_Code)
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Emp_Code as wEmpCode, WorkFlow_EmpInfo_Extn.Apr_Level_Id, ");
                            sb.Append(" WorkFlow_EmpInfo_Extn.Apr_Emp_Code, empinfo.emp_name, empinfo.emp_code, ");
                            sb.Append(" empinfo.emp_t_code FROM WorkFlow_EmpInfo_Extn RIGHT JOIN empinfo ");
                            sb.Append(" ON WorkFlow_EmpInfo_Extn.Emp_Code = empinfo.emp_code ");
                            sb.Append(" Where empinfo.emp_code = ? ");
                            mCmd3.CommandText = sb.ToString();
                            mCmd3.Parameters.Clear();
                            mCmd3.Parameters.Add("@Emp_Code", OleDbType.Integer);
                            mCmd3.Parameters["@Emp_Code"].Value = Convert.ToInt32(Empcode);

                            ds = objDB.ExecDataSet(mCmd3.CommandText, mCmd3.Parameters);
                            if (ds != null)
                            {
                                dv.Table = ds.Tables[0];
                            }

                            if (dv.Count > 0)
                            {
                                if (currentAprCode == 0)
                                {
                                    sb.Remove(0, sb.Length);
                                    sb.Append(dv[0]["emp_name"]);
                                    sb.Append("-");
                                    sb.Append(dv[0]["emp_t_code"]);
                                    sb.Append(" Added in your team.");
                                    sb.Append(" [");
                                    sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                    sb.Append("]");
                                    sb.Append(" for " + pModuleName.Trim(new char[]{','}));

                                    WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), _Apr_Emp_Code.ToString(), "EMP ADDED", sb.ToString(), "", 0);
                                }
                                else
                                {
                                    sb.Remove(0, sb.Length);
                                    sb.Append(dv[0]["emp_name"]);
                                    sb.Append("-");
                                    sb.Append(dv[0]["emp_t_code"]);
                                    sb.Append(" is transferred Out.");
                                    sb.Append(" [");
                                    sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                    sb.Append("]");
                                    sb.Append(" for " + pModuleName.Trim(new char[]{','}));

                                    WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), currentAprCode.ToString(), "EMP TRANSFERED", sb.ToString(), "", 0);

                                    sb.Remove(0, sb.Length);
                                    sb.Append(dv[0]["emp_name"]);
                                    sb.Append("-");
                                    sb.Append(dv[0]["emp_t_code"]);
                                    sb.Append(" is Transferred In.");
                                    sb.Append(" [");
                                    sb.Append(GlobalFunctions.FormatDate(DateTime.Now.Date, 6));
                                    sb.Append("]");
                                    sb.Append(" for " + pModuleName.Trim(new char[]{','}));


                                    WebConnection.DbCommon.AddWebAlert(Convert.ToInt32(Empcode), _Apr_Emp_Code.ToString(), "EMP TRANSFERED", sb.ToString(), "", 0);
                                }
                            }
                        }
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
                if (dr != null)
                {
                    if (!dr.IsClosed) { dr.Close(); }
                }
            }
        }

        /// <summary>
        /// Removes the secondary mappings listed in mApproverIDs. Each comma-separated item is
        /// split by getSplitChar into level, employee and approver. After each delete, the item is
        /// recorded as employee$level$approver. An OleDbException on one item is ignored, while a
        /// malformed item ends the call with the exception in ex.
        /// </summary>
        public void DeleteApproverInfoExtn(string mApproverIDs)
        {
            try
            {
                sb = new StringBuilder();

                String[] strArr = new String[] { "," };
                String[] strArr1 = TorriTix.GlobalFunctions.getSplitChar();
                EmpAssignApproverList = new List<string>();

                string[] EmpApproveMapingIds = mApproverIDs.Split(strArr, StringSplitOptions.None);
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Delete from WorkFlow_EmpInfo_Extn Where Apr_level_Id=? And Emp_Code=? and Apr_Emp_Code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);

                string[] str;
                for (int i = 0; i < EmpApproveMapingIds.Length; i++)
                {
                    str = EmpApproveMapingIds[i].ToString().Split(strArr1, StringSplitOptions.RemoveEmptyEntries);

                    if (str.Length != 0)
                    {
                        try
                        {
                            mCmd1.Parameters["@Apr_level_Id"].Value = Convert.ToInt32(str[0]);
                            mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(str[1]);
                            // An item with only two parts throws here, and that exception leaves
                            // the loop for the outer catch.
                            mCmd1.Parameters["@Apr_Emp_Code"].Value = Convert.ToInt32(str[2]);
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            EmpAssignApproverList.Add(str[1] + "$" + str[0] + "$" + str[2]);
                      }
                      catch (OleDbException)
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }



        //======================================================================================
        // Method To Show DataGrid Approver Extn  All List
        //====================================================================================
        public DataTable ShowAllApproverExtnList(int mApr_level_Id, string mReportType, string mCond,int apprId = 0)
        {
            // Works like ShowAllApproverList, but over the secondary mappings in
            // WorkFlow_EmpInfo_Extn and without the employee-status filter. The IsValid marks are
            // swapped: 1 marks employees whose primary approver at the level is apprId, and 2
            // marks those with apprId as secondary. So assign returns apprId's secondary
            // employees, and the other types return employees linked to apprId in neither table.
            DataView dv = new DataView();
            DataTable dt = new DataTable();
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                if (mReportType != "assign")
                {
                    sb.Append(" SELECT  distinct empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, empinfo.gr_code,");
                    sb.Append(" empinfo.br_code, empinfo.dept, '' AS Approver,0 as IsValid ");
                }
                else
                {
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, empinfo.gr_code,");
                    sb.Append(" empinfo.br_code, empinfo.dept, EmpInfoApprover.emp_name AS Approver,0 as IsValid,EmpInfoApprover.emp_code as apprid ");
                }

                                switch (BraneBex.GDatabaseType)
              {
                    case 1:
                        {
                            sb.Append(" FROM empinfo AS EmpInfoApprover RIGHT JOIN (empinfo INNER JOIN ");
                            sb.Append(" (ApproverLevelList LEFT JOIN WorkFlow_EmpInfo_Extn ");
                            sb.Append(" ON (ApproverLevelList.Apr_level_Id = WorkFlow_EmpInfo_Extn.Apr_Level_Id)");
                            sb.Append(" AND (ApproverLevelList.emp_code = WorkFlow_EmpInfo_Extn.Emp_Code))");
                            sb.Append(" ON empinfo.emp_code = ApproverLevelList.emp_code)");
                            sb.Append(" ON EmpInfoApprover.emp_code = WorkFlow_EmpInfo_Extn.Apr_Emp_Code  Where 1=1 ");
                            break;
                        }
                    case 2:
                    case 4:
                        {
                            sb.Append(" FROM empinfo AS EmpInfoApprover INNER JOIN WorkFlow_EmpInfo_Extn ");
                            sb.Append(" ON EmpInfoApprover.emp_code = WorkFlow_EmpInfo_Extn.Apr_Emp_Code ");
                            sb.Append(" RIGHT OUTER JOIN ApproverLevelList INNER JOIN empinfo ");
                            sb.Append(" ON ApproverLevelList.emp_code = empinfo.emp_code ");
                            sb.Append(" ON WorkFlow_EmpInfo_Extn.Emp_Code = ApproverLevelList.emp_code ");
                            sb.Append(" AND WorkFlow_EmpInfo_Extn.Apr_Level_Id = ApproverLevelList.Apr_level_Id Where 1=1 ");
                            break;
                        }
                    case 3:
                        {
                            sb.Append(" FROM empinfo EmpInfoApprover,WorkFlow_EmpInfo_Extn,ApproverLevelList,empinfo ");
                            sb.Append(" Where WorkFlow_EmpInfo_Extn.Apr_Emp_Code=EmpInfoApprover.emp_code(+) ");
                            sb.Append(" And ApproverLevelList.emp_code = empinfo.emp_code ");
                            sb.Append(" And ApproverLevelList.emp_code=WorkFlow_EmpInfo_Extn.Emp_Code(+) ");
                            sb.Append(" And ApproverLevelList.Apr_level_Id=WorkFlow_EmpInfo_Extn.Apr_Level_Id(+) ");
                            break;
                        }
                }
                
                    sb.Append(" And empinfo.EmpStatus='A' ");
                    

                    if (mApr_level_Id != 0)
                    {
                        sb.Append(" And ApproverLevelList.Apr_level_Id=? ");
                        // Parameters are added without clearing first, in the same order as their
                        // placeholders.
                        mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer).Value = mApr_level_Id;
                    }
                    if (mReportType == "assign")
                    {
                        sb.Append(" And EmpInfoApprover.emp_name is not null ");
                    }
                    else if (mReportType == "unassign")
                    {
                        sb.Append(" And EmpInfoApprover.emp_name is null ");
                    }
                    if (apprId != 0)
                    {
                        sb.Append(" And empinfo.emp_code <> ? ");
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = apprId;
                    }
                    sb.Append(mCond);

                    sb.Append(" order by empinfo.emp_name ");
                    mCmd1.CommandText = sb.ToString();
                    DataSet dt1 = new DataSet();
                    dt1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (dt1 != null)
                    {
                        if (dt1.Tables.Count > 0)
                        {
                            dt = dt1.Tables[0];
                        }
                    }
                    dv = dt.DefaultView;

                    if (apprId != 0)
                    {
                        DataTable secdt = new DataTable();
                        sb.Clear();
                        sb.Append(" select Emp_Code from WorkFlow_EmpInfo ");
                        sb.Append(" where Apr_Level_Id =? and Apr_Emp_Code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = mApr_level_Id;
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = apprId;
                        DataSet seddt1 = new DataSet();
                        seddt1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (seddt1 != null)
                        {
                            if (seddt1.Tables.Count > 0)
                            {
                                secdt = seddt1.Tables[0];
                            }
                        }
                        for (int j = 0; j < secdt.Rows.Count; j++)
                        {
                            dv.RowFilter = "emp_code =" + secdt.Rows[j]["Emp_Code"].ToString();
                            if (dv.Count > 0)
                            {
                                for (int i = 0; i < dv.Count; i++) dv[i]["IsValid"] = 1;
                            }

                        }


                        //Get the secondary assigned employees only for the respective approver 
                        DataTable secAssigndt = new DataTable();
                        sb.Clear();
                        sb.Append(" select Emp_Code from WorkFlow_EmpInfo_Extn ");
                        sb.Append(" where Apr_Level_Id =? and Apr_Emp_Code=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer).Value = mApr_level_Id;
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = apprId;
                        DataSet secassigndt2 = new DataSet();
                        secassigndt2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (secassigndt2 != null)
                        {
                            if (secassigndt2.Tables.Count > 0)
                            {
                                secAssigndt = secassigndt2.Tables[0];
                            }
                        }

                        for (int j = 0; j < secAssigndt.Rows.Count; j++)
                        {
                            if (mReportType == "assign")
                                dv.RowFilter = "emp_code =" + secAssigndt.Rows[j]["Emp_Code"].ToString() + " and apprid=" + apprId;
                            else
                                dv.RowFilter = "emp_code =" + secAssigndt.Rows[j]["Emp_Code"].ToString();

                            if (dv.Count > 0)
                            {
                                for (int i = 0; i < dv.Count; i++) dv[i]["IsValid"] = 2;
                            }

                        }
                        if (mReportType == "assign")
                            dv.RowFilter = "IsValid = 2";
                        else
                            dv.RowFilter = "IsValid = 0";

                        
                        return dv.ToTable();
                    }
                   
                return dv.ToTable();

                
            }
            catch (Exception e)
            {
                ex = e;
                return null;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Moves an employee's pending workflow log entries (action_id 0) from OldApprover to
        /// NewApprover, running one UPDATE per distinct module found in workflow_log. Only entries
        /// at stages whose rule uses this.ApproverLevelId are moved. Entries where the new approver
        /// is the applicant are left alone. mCmd1 is used without calling GetCommand, so it must
        /// already exist; SaveApproverInfo prepares it before calling. Errors are not caught here
        /// and reach SaveApproverInfo's catch.
        /// </summary>
        private void TransferWFPendingApplications(int NewApprover, int OldApprover, int empCode)
        {
            int i = 0;
            DataSet WorkflowIds = null;
            StringBuilder command = new StringBuilder();
            command.Remove(0, command.Length);
            command.Append(" select distinct workmodule_id from workflow_log order by workmodule_id ");
            mCmd1.CommandText = command.ToString();
            mCmd1.Parameters.Clear();
            WorkflowIds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            if (WorkflowIds != null)
            {
                command.Remove(0, command.Length);

                //replace approver employee code
                command.Append(" Update Workflow_Log Set Apr_Emp_Code = ?, Apr_Emp_Code_Actual= ?,  AvlbApproverList = Replace(AvlbApproverList, ? , ?) ");
                // The outer conditions repeat the module, the old approver and, at the end, the
                // employee. The IN list limits the change to applications whose pending row sits
                // at a stage of this level.
                command.Append(" Where WorkFlow_Log.workmodule_id = ? And action_id=0 And Apr_Emp_Code = ? And APP_ID IN ( ");
                
                // For GDatabaseType 4, the subquery is wrapped as a derived table, SELECT * FROM
                // (...) AS app_id. Other types use the bare subquery.
                switch (BraneBex.GDatabaseType)
              {
                    case 4:
                        {
                            command.Append(" SELECT * FROM (");
                            break;
                        }
                }
                
                    command.Append(" SELECT DISTINCT app_id ");
                    command.Append(" FROM WorkFlow_Log ,WorkFlow_Rule ");
                    command.Append(" Where WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    command.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                    command.Append(" And Apr_Emp_Code = ? ");
                    command.Append(" AND Apr_level_id = ? ");
                    command.Append(" AND action_id = 0 AND WorkFlow_Log.emp_code <> ? AND WorkFlow_Log.workmodule_id = ? and Workflow_Log.Emp_Code = ? ) ");
                
                    switch (BraneBex.GDatabaseType)
                    {
                        case 4:
                            {
                                command.Append("  AS app_id) ");
                                break;
                            }
                    }

                command.Append(" and Workflow_Log.Emp_Code = ? ");
                mCmd1.CommandText = command.ToString();
                // Twelve parameters fill the twelve placeholders in text order. The SET clause
                // takes the new code twice, then the old and new list tokens. The outer WHERE
                // takes the module and the old code. The subquery takes the old code, the level,
                // the new code, the module and the employee. The final outer clause takes the
                // employee again.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                mCmd1.Parameters.Add("@existingApprover", OleDbType.VarChar);
                mCmd1.Parameters.Add("@RepalceApprover", OleDbType.VarChar);
                mCmd1.Parameters.Add("@workmodule_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@OLDApr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@OldApprover", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@workmodule_id1", OleDbType.Integer);
                mCmd1.Parameters.Add("@forEmp_code1", OleDbType.Integer);
                mCmd1.Parameters.Add("@forEmp_code2", OleDbType.Integer);

                //replace approver employee code
                for (i = 0; i < WorkflowIds.Tables[0].Rows.Count; i++)
                {
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                    mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = NewApprover;
                    // Comma-wrapped tokens make Replace match whole codes. With old 205 and new
                    // 310, ",205,412," becomes ",310,412,", while ",1205," is left untouched.
                    mCmd1.Parameters["@existingApprover"].Value = "," + OldApprover.ToString() + ",";
                    mCmd1.Parameters["@RepalceApprover"].Value = "," + NewApprover.ToString() + ",";
                    mCmd1.Parameters["@workmodule_id"].Value = Convert.ToInt32(WorkflowIds.Tables[0].Rows[i]["workmodule_id"]);
                    mCmd1.Parameters["@OLDApr_Emp_Code"].Value = OldApprover;
                    mCmd1.Parameters["@OldApprover"].Value = OldApprover;
                    mCmd1.Parameters["@Apr_Level_Id"].Value = this.ApproverLevelId;
                    mCmd1.Parameters["@emp_code"].Value = NewApprover;
                    mCmd1.Parameters["@workmodule_id1"].Value = Convert.ToInt32(WorkflowIds.Tables[0].Rows[i]["workmodule_id"]);
                    mCmd1.Parameters["@forEmp_code1"].Value = empCode;
                    mCmd1.Parameters["@forEmp_code2"].Value = empCode;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
            }
        }

        /// <summary>
        /// A fixed set of module ids, kept as strings because EmpApproverList compares them with
        /// Convert.ToString of WorkModule_ID. Rows from these modules show N.A. as their secondary
        /// approver.
        /// </summary>
        public List<string> ModulesWithioutSecondaryAppr() {
            List<string> modules = new List<string>();
            modules.Add("2");
            modules.Add("4");
            modules.Add("6");
            modules.Add("8");
            modules.Add("9");
            modules.Add("11");
            modules.Add("12");
            modules.Add("14");
            modules.Add("15");
            modules.Add("16");
            modules.Add("18");
            modules.Add("20");
            return modules; 
        }

        /// <summary>
        /// Builds the list of module names whose rules use pApr_level_id, either as their level or
        /// in any of the six On columns. Rules whose own level is 1 are skipped. Each name is
        /// prefixed with a comma and a space, so modules A and B give ", A, B", and callers trim
        /// the commas. Returns an empty string when nothing matches or on error.
        /// </summary>
        private string GetAllModuleName(int pApr_level_id)
        {
            DataTable dt = new DataTable();
            // GetCommand also runs here, before the try, so an exception from this first call is
            // not caught by this method.
            BraneBex.GetCommand(ref mCmd1);
            string ModuleName = string.Empty;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT DISTINCT workflow_rule.workmodule_id, workmodule_name ");
                sb.Append(" FROM workflow_rule INNER JOIN workmodule_mast ");
                sb.Append(" ON workmodule_mast.workmodule_id=workflow_rule.workmodule_id ");
                sb.Append(" WHERE ( apr_level_id= ? OR Onpending= ? OR OnApproved= ? OR Oncancel= ? ");
                sb.Append(" OR Onpending1= ? OR OnApproved1= ? OR Oncancel1= ? ) ");
                sb.Append(" AND workflow_rule.apr_level_id <> 1 ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // All seven placeholders take the same id, and the parameters are added in the
                // order the placeholders appear.
                mCmd1.Parameters.Add("@apr_level_id", OleDbType.Integer);
                mCmd1.Parameters["@apr_level_id"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@Onpending", OleDbType.Integer);
                mCmd1.Parameters["@Onpending"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@OnApproved", OleDbType.Integer);
                mCmd1.Parameters["@OnApproved"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@Oncancel", OleDbType.Integer);
                mCmd1.Parameters["@Oncancel"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@Onpending1", OleDbType.Integer);
                mCmd1.Parameters["@Onpending1"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@OnApproved1", OleDbType.Integer);
                mCmd1.Parameters["@OnApproved1"].Value = pApr_level_id;
                mCmd1.Parameters.Add("@Oncancel1", OleDbType.Integer);
                mCmd1.Parameters["@Oncancel1"].Value = pApr_level_id;

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
     
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ModuleName = ModuleName + ", " + Convert.ToString(dt.Rows[i]["workmodule_name"]);
                        }
                    }
                }
                 
                return ModuleName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
       }

        /// <summary>
        /// Resolves one import row: ImportEmp_Code into EmpCode, ImportApr_Code into
        /// ApproverEmpCode, and ApproverLevelName into ApproverLevelId. Each is looked up by exact
        /// match and keeps its earlier value when nothing matches. Returns a DataSet whose table 0
        /// holds the primary row for that exact employee, level and approver, and whose table 1
        /// holds the employee's secondary rows at that level. Returns null on any error.
        /// </summary>
        public DataSet Check_Emp_for_ImportData()
        {
            try
            {
                DataSet DS = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("SELECT emp_code FROM empinfo WHERE emp_t_code=?");
                
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_t_code", OleDbType.VarChar);
                mCmd1.Parameters["@emp_t_code"].Value = this.ImportEmp_Code;
                
                DataTable Table1, Table2;
                DbDataReader dr1 = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                if (dr1.HasRows)
                {
                    if (dr1.Read())
                    {
                        // Only the first matching row is used.
                        this.EmpCode = Convert.ToInt32(dr1["emp_code"]);
                    }
                }
                dr1.Close();
                sb.Clear();
                sb.Append("SELECT emp_code FROM empinfo WHERE emp_t_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_t_code", OleDbType.VarChar);
                mCmd1.Parameters["@emp_t_code"].Value = this.ImportApr_Code;

                dr1 = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                if (dr1.HasRows)
                {
                    if (dr1.Read())
                    {
                        this.ApproverEmpCode = Convert.ToInt32(dr1["emp_code"]);
                    }
                }
                dr1.Close();
                sb.Clear();
                sb.Append(" SELECT * FROM Aprlevel_Mast WHERE Apr_level_Name=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Apr_level_Name", OleDbType.VarChar);
                mCmd1.Parameters["@Apr_level_Name"].Value = this.ApproverLevelName;

                dr1 = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                if (dr1.HasRows)
                {
                    if (dr1.Read())
                    {
                        this.ApproverLevelId = Convert.ToInt32(dr1["Apr_level_id"]);
                    }
                }
                dr1.Close();
                sb.Clear();
                sb.Append(" SELECT * FROM WorkFlow_EmpInfo WHERE Emp_Code=? AND  Apr_Level_Id=? ");
                sb.Append(" AND Apr_Emp_Code= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = this.EmpCode;
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Level_Id"].Value = this.ApproverLevelId;
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code"].Value = this.ApproverEmpCode;


                // The tables are renamed "0" and "1" so callers can find them by those names.
                Table1 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DS = new DataSet();
                Table1.TableName = "0";
                DS.Tables.Add(Table1);
                
                sb.Clear();
                sb.Append(" SELECT * FROM workflow_empinfo_extn WHERE Emp_Code=? AND  Apr_Level_Id=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = this.EmpCode;
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Level_Id"].Value = this.ApproverLevelId;

                Table2 = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                Table2.TableName = "1";
                DS.Tables.Add(Table2);
                return DS;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when EmpCode already has any primary row at ApproverLevelId, whatever the
        /// approver. It calls no GetCommand and has no try, so mCmd1 must already exist (for
        /// example from Check_Emp_for_ImportData), and errors reach the caller.
        /// </summary>
        public bool Check_Emp_for_ImportData_Primary()
        {
            bool Isvalid = false;
            sb = new StringBuilder();
            sb.Append(" SELECT * FROM WorkFlow_EmpInfo WHERE Emp_Code=? AND  Apr_Level_Id=? ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
            mCmd1.Parameters["@Emp_Code"].Value = this.EmpCode;
            mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
            mCmd1.Parameters["@Apr_Level_Id"].Value = this.ApproverLevelId;
            
            DataTable dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    Isvalid = true;
                }
            }
            return Isvalid;
        }

        /// <summary>
        /// Flag true changes the approver of the existing primary row for empcode at aprlevelid.
        /// Flag false inserts a new row with ServiceFlag 1. Errors go to ex.
        /// </summary>
        public void ImportPrimaryApprover(bool Flag, int empcode, int aprlevelid, int AprEmpCode)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                if (Flag == true)
                {
                    sb.Append(" UPDATE WorkFlow_EmpInfo SET Apr_Emp_Code=? WHERE Emp_Code=? AND Apr_Level_Id=? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = AprEmpCode;
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Emp_Code"].Value = empcode;
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Level_Id"].Value = aprlevelid;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    
                }
                else
                {
                    // The column order Emp_Code, Apr_Level_Id, Apr_Emp_Code, ServiceFlag matches
                    // the order the parameters are added below.
                    sb.Append("INSERT INTO WorkFlow_EmpInfo (Emp_Code,Apr_Level_Id,Apr_Emp_Code,ServiceFlag) VALUES(?,?,?,?)");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Emp_Code"].Value = empcode;
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Level_Id"].Value = aprlevelid;
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = AprEmpCode;
                    mCmd1.Parameters.Add("@ServiceFlag", OleDbType.Integer);
                    mCmd1.Parameters["@ServiceFlag"].Value = 1;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

            }
            catch (Exception e)
            {
                ex = e;
            }

        }

        /// <summary>
        /// Inserts a secondary row for Emp_code at AprLevelId with AprEmpCode. With Flag true, all
        /// of the employee's secondary rows at that level are deleted first, so the new approver
        /// replaces them; with false, it is added alongside them. If the delete fails, the insert
        /// is skipped and the exception goes to ex.
        /// </summary>
        public void ImportSecondaryApprover(int Emp_code, int AprLevelId, int AprEmpCode, bool Flag = false)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                if (Flag == true)
                {
                    sb.Append(" DELETE FROM workflow_empinfo_extn WHERE Emp_Code=? AND Apr_Level_Id=? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Emp_Code"].Value = Emp_code;
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Level_Id"].Value = AprLevelId;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                sb.Clear();
                sb.Append(" INSERT INTO workflow_empinfo_extn(Emp_Code,Apr_Level_Id,Apr_Emp_Code) VALUES(?,?,?) ");
                 mCmd1.CommandText = sb.ToString();
                 mCmd1.Parameters.Clear();
                 mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                 mCmd1.Parameters["@Emp_Code"].Value = Emp_code;
                 mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                 mCmd1.Parameters["@Apr_Level_Id"].Value = AprLevelId;
                 mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                 mCmd1.Parameters["@Apr_Emp_Code"].Value = AprEmpCode;
                 objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
        }

        /// <summary>
        /// Returns two tables: EmpDT with the code, emp_t_code and name of active employees, and
        /// WFDT with every level. On error the partly filled DataSet is returned, so a caller may
        /// receive EmpDT without WFDT.
        /// </summary>
        public DataSet GetEmpAprLevelNameDtls()
        {
            DataSet ds = null;
            try
            {
                ds = new DataSet();
                DataTable Tb = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, emp_t_code, emp_name FROM empinfo WHERE empstatus='A' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                Tb = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                Tb.TableName = "EmpDT";
                ds.Tables.Add(Tb);

                sb.Clear();
                sb.Append(" select Apr_level_Id, Apr_level_Name from Aprlevel_Mast ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                DataTable Tbwf = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                Tbwf.TableName = "WFDT";
                ds.Tables.Add(Tbwf);

                return ds;
            }
            catch (Exception)
            {
                return ds;
            }
        }


        /// <summary>
        /// Sets IsPrimary when the exact employee, level and approver row exists in
        /// WorkFlow_EmpInfo. Sets IslevelExists when the employee has any row at that level. Both
        /// start as false, so a failed query leaves them false or as the first query set them, and
        /// no error is reported.
        /// </summary>
        public void ValidateAprAssignImportData(int pEmpCode, int pAprEmpCode, int pAprlevelID, ref bool IsPrimary, ref bool IslevelExists)
        {
            try
            {
                IsPrimary = false;
                IslevelExists = false;
                DataTable dt = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Clear();
                sb.Append(" SELECT Apr_Level_Id FROM WorkFlow_EmpInfo ");
                sb.Append(" WHERE Emp_Code=? AND  Apr_Level_Id=? AND Apr_Emp_Code= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);

                mCmd1.Parameters["@Emp_Code"].Value = pEmpCode;
                mCmd1.Parameters["@Apr_Level_Id"].Value = pAprlevelID;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = pAprEmpCode;
                dt = new DataTable();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null && dt.Rows.Count > 0)
                {
                    IsPrimary = true;
                }

                sb.Clear();
                sb.Append(" SELECT Emp_Code FROM WorkFlow_EmpInfo WHERE Emp_Code=? AND  Apr_Level_Id=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = pEmpCode;
                mCmd1.Parameters["@Apr_Level_Id"].Value = pAprlevelID;
                dt = new DataTable();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null && dt.Rows.Count > 0)
                {
                    IslevelExists = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks each item of mApprLvl_Ids, a comma-separated list of level and approver pairs
        /// split by getSplitChar. For each pair it looks for pending workflow log rows (Action_Id
        /// 0) at stages of that level with that approver, limited to pEmpCode when it is above 0.
        /// It stops at the first pair with pending rows, returns true and fills the ref outputs. It
        /// returns false only when the last pair examined has none; an empty list, or one with no
        /// usable items, returns true because the flag starts as true.
        /// </summary>
        public bool CheckInprocessDataInWorkFlowLog(String mApprLvl_Ids, ref String PendingWorkModules, ref String PendingAprName, ref String PendingAprLvl, int pEmpCode)
        {
            bool pIsInprocess = true;
            DbDataReader dr = null;
            int Apr_level_Id = 0;
            int AprEmpCode = 0;

            try
            {
                String[] strArr = new String[] { "," };
                String[] strArr1 = TorriTix.GlobalFunctions.getSplitChar();
                string[] arrApprLvlIds = mApprLvl_Ids.Split(strArr, StringSplitOptions.RemoveEmptyEntries);
                foreach (string AprLvlIdInfo in arrApprLvlIds)
                {
                    String[] str = AprLvlIdInfo.ToString().Split(strArr1, StringSplitOptions.RemoveEmptyEntries);

                    if (str.Length != 0)
                    {
                        Apr_level_Id = Convert.ToInt32(str[0]);
                        AprEmpCode = Convert.ToInt32(str[1]);
                        sb = new StringBuilder();
                        BraneBex.GetCommand(ref mCmd1);

                        sb.Append(" SELECT DISTINCT WorkFlow_Log.workmodule_Id,WorkModule_Mast.WorkModule_Name ");
                        sb.Append(" ,Aprlevel_Mast.Apr_level_name,Empinfo.Emp_name ");
                        sb.Append(" FROM WorkFlow_Log ");
                        sb.Append(" INNER JOIN workFlow_rule ON workFlow_rule.WorkModule_ID = WorkFlow_Log.workmodule_id ");
                        sb.Append(" AND workFlow_rule.w_stage = WorkFlow_Log.w_stage ");
                        sb.Append(" INNER JOIN Workmodule_mast ON WorkFlow_Log.workmodule_Id = WorkModule_Mast.WorkModule_ID ");
                        sb.Append(" INNER JOIN Aprlevel_Mast on Aprlevel_Mast.apr_level_id = workFlow_rule.apr_level_id ");
                        sb.Append(" INNER JOIN Empinfo on WorkFlow_Log.Apr_Emp_Code = Empinfo.emp_code ");

                        sb.Append(" Where WorkFlow_Rule.Apr_level_Id = ? AND WorkFlow_Log.apr_emp_code = ? AND Action_Id = 0 ");

                        // The employee placeholder is added last, matching the order the
                        // parameters are added below.
                        if (pEmpCode > 0)
                        {
                            sb.Append(" and WorkFlow_Log.Emp_Code= ? ");
                        }
                        
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer).Value = Apr_level_Id;
                        mCmd1.Parameters.Add("@AprEmpCode", OleDbType.Integer).Value = AprEmpCode;

                        if (pEmpCode > 0)
                        {
                            mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = pEmpCode;
                        }
                        dr = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);

                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                pIsInprocess = true;
                                while (dr.Read())
                                {
                                    // Module names are appended to whatever the caller passed in,
                                    // each followed by a comma, e.g. "A,B,". The level and
                                    // approver outputs keep the last row's values.
                                    PendingWorkModules = PendingWorkModules + Convert.ToString(dr["WorkModule_Name"]) + ",";
                                    if (PendingAprLvl != Convert.ToString(dr["Apr_level_name"]))
                                    {
                                        PendingAprLvl = Convert.ToString(dr["Apr_level_name"]);
                                    }

                                    if (PendingAprName != Convert.ToString(dr["Emp_name"]))
                                    {
                                        PendingAprName = Convert.ToString(dr["Emp_name"]);
                                    }
                                }
                            }
                            else
                            {
                                pIsInprocess = false;
                            }
                        }
                        dr.Close();
                        // Stops at the first pair with pending entries, so the outputs describe
                        // only that pair.
                        if (pIsInprocess)
                        {
                            break;
                        }
                    }
                }
                return pIsInprocess;
            }
            catch (Exception e)
            {
                ex = e;
                // On error, the current flag is returned. That is true unless an earlier pair had
                // no pending rows.
                return pIsInprocess;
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
        //===========================
        // Save Settings Log
        //===========================
        private static void saveSettingsLog(string strLogDesc)
        {
            // Writes an Admin settings-log entry for the current session user. Every exception is
            // swallowed, so a logging failure never affects the delete that called it.
            try
            {
                System.Web.UI.Page objPage = new System.Web.UI.Page();
                UserWebLog logBll = new UserWebLog();
                BridaFen.HomePageComp Objcomp = new BridaFen.HomePageComp();
                logBll.LogDesc = strLogDesc;
                logBll.TopMenuName = "Admin";
                logBll.ModuleName = "Workflow -> Approver Level";
                // The user's employee code comes from the session value EmpCode, read through a
                // new Page object.
                logBll.Emp_code = Convert.ToInt32(objPage.Session["EmpCode"]);
                logBll.UserType = 2;
                // Rebuilding the DateTime from its parts drops the fraction of a second.
                logBll.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                logBll.ActionId = 3;
                // This needs a current HTTP request; without one, an exception is thrown here and
                // ignored by the empty catch.
                logBll.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                logBll.saveUserWebLog(false);
            }
            catch { }
        }
    }
}
