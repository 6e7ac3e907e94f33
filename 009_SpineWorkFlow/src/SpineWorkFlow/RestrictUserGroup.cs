/*
 * Keeps one RestrictRoleMast row in memory and moves it to and from the database through the
 * IDatabase object built in the constructor. The row is keyed by a work module id and a
 * restriction group id, and holds a description and seven allow-list strings. A caller sets the
 * key and list properties and then calls SaveRestrictUserGroup to insert or update, or sets the
 * key and calls DeleteRestrictUserGroup; Callfill_RestrictUserGroup loads a stored row back into
 * the same fields. RestrictUserGroupList and the static GetGroupDesc only attach query text to a
 * SqlDataSource for display. Every method stores a caught exception in GlobalFunctions.gException
 * instead of throwing, so callers must check it to learn of a failure.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TorriTix;
using WebConnection;

namespace SpineWorkFlow
{
    public class RestrictUserGroup
    {
        //Refer following table to use member of class for getting specific items.
        //RestrictRoleMast => ResGroupId, WorkModule_ID,
        //ResDesc, GradeAllowList, BranchAllowList, DeptAllowList,
        //CategoryAllowList, GroupAllowList, UnitAllowList, DivisionAllowList.

        OleDbConnection mCon;
        /// <summary>
        /// mCmd1 and sb are shared by all instance methods and replaced at the start of each one,
        /// so calls on the same instance must not overlap.
        /// </summary>
        OleDbCommand mCmd1;
        OleDbDataAdapter da;
        StringBuilder sb;

        /// <summary>
        /// Together with ResGroupId this forms the key that save, delete and load all filter on.
        /// </summary>
        private int _WorkModule_ID;
        public int WorkModule_ID
        {
            get { return _WorkModule_ID; }
            set { _WorkModule_ID = value; }
        }

        private string _WorkModule_Name = "";
        public string WorkModule_Name
        {
            get { return _WorkModule_Name; }
            set { _WorkModule_Name = value; }
        }

        /// <summary>
        /// Zero means no id yet: when SaveRestrictUserGroup takes the insert path, it replaces a
        /// zero here with the value from DbCommon.GetMaxID, and the new value stays in this field
        /// after the save.
        /// </summary>
        private int _ResGroupId;
        public int ResGroupId
        {
            get { return _ResGroupId; }
            set { _ResGroupId = value; }
        }

        private string _ResDesc = "";
        public string ResDesc
        {
            get { return _ResDesc; }
            set { _ResDesc = value; }
        }

        /// <summary>
        /// The allow lists start as empty strings, so saving without setting a list writes empty
        /// text rather than a null.
        /// </summary>
        private string  _GradeAllowList="";
        public string GradeAllowList
        {
            get { return _GradeAllowList; }
            set { _GradeAllowList = value; }
        }

        private string _BranchAllowList ="";
        public string BranchAllowList
        {
            get { return _BranchAllowList; }
            set { _BranchAllowList = value; }
        }

        private string _DeptAllowList = "";
        public string DeptAllowList
        {
            get { return _DeptAllowList; }
            set { _DeptAllowList = value; }
        }

        private string _CategoryAllowList = "";
        public string CategoryAllowList
        {
            get { return _CategoryAllowList; }
            set { _CategoryAllowList = value; }
        }

        private string _GroupAllowList = "";
        public string GroupAllowList
        {
            get { return _GroupAllowList; }
            set { _GroupAllowList = value; }
        }

        private string _UnitAllowList = "";
        public string UnitAllowList
        {
            get { return _UnitAllowList; }
            set { _UnitAllowList = value; }
        }

        private string _DivisionAllowList = "";
        public string DivisionAllowList
        {
            get { return _DivisionAllowList; }
            set { _DivisionAllowList = value; }
        }

        string mProvider = "";
        PelriZa.Interface.IDatabase objDB = null;
        /// <summary>
        /// The provider string is used twice: here to build objDB, and in RestrictUserGroupList as
        /// the SqlDataSource connection string.
        /// </summary>
        public RestrictUserGroup(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        public void SaveRestrictUserGroup()
        {
            // Only the CommandText and Parameters of mCmd1 are used afterwards, and both are
            // handed to objDB rather than executed on the command itself.
            BraneBex.GetCommand(ref mCmd1);
            sb=new StringBuilder();
            System.Data.Common.DbDataReader d = null;
            // Records whether a row with the current key already exists; this decides between the
            // INSERT and UPDATE text built below.
            Boolean pFound = false;

            try
            {
                sb.Append(" Select ResGroupId,WorkModule_ID from RestrictRoleMast ");
                sb.Append(" WHERE WorkModule_ID = ? and ResGroupId = ? ");
                // The command object is reused, so old parameters are cleared before the key is
                // bound.
                mCmd1.Parameters.Clear();
                // The placeholders are positional, so parameters must be added in the order the ?
                // markers appear: WorkModule_ID first, then ResGroupId.
                mCmd1.Parameters.Add("@WorkModule_ID",System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@ResGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@ResGroupId"].Value = _ResGroupId;
                mCmd1.CommandText = sb.ToString();
                d = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (d.HasRows) { pFound = true; } else { pFound = false; }
                // The reader is closed before the write runs, so the write never executes while
                // this reader is still open.
                d.Close();
                
                if (pFound == false)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" INSERT INTO RestrictRoleMast ");
                    sb.Append(" (ResDesc, GradeAllowList, BranchAllowList, DeptAllowList,");
                    sb.Append(" CategoryAllowList, GroupAllowList, UnitAllowList, DivisionAllowList,");
                    sb.Append(" ResGroupId, WorkModule_ID)");
                    sb.Append(" VALUES");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
                    // Example: WorkModule_ID 3 with ResGroupId 0 finds no row (unless a row with
                    // id 0 exists), so the filter " WorkModule_ID=3" goes to GetMaxID and its
                    // result is bound as ResGroupId at the insert below.
                    if (_ResGroupId == 0)
                    {
                        _ResGroupId  = DbCommon.GetMaxID("RestrictRoleMast", "ResGroupId", " WorkModule_ID=" + _WorkModule_ID, mProvider);
                    }
                   
                }
                else
                {
                    // If a row exists, the text is replaced with an UPDATE that writes the
                    // description and all seven lists but leaves the key unchanged.
                    sb.Remove(0, sb.Length);
                    sb.Append(" UPDATE RestrictRoleMast SET ");
                    sb.Append(" ResDesc = ? , GradeAllowList = ?, BranchAllowList = ?, DeptAllowList = ?,");
                    sb.Append(" CategoryAllowList = ?, GroupAllowList = ?, UnitAllowList = ?, DivisionAllowList = ?");
                    sb.Append(" Where ResGroupId = ? and WorkModule_ID = ? ");
                }
                // One parameter list serves both statements because the INSERT column order and
                // the UPDATE SET-then-WHERE order both end with ResGroupId and then WorkModule_ID;
                // reordering either statement requires reordering these Add calls.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ResDesc", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@GradeAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@BranchAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@DeptAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@CategoryAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@GroupAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@UnitAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@DivisionAllowList", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@ResGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_ID", System.Data.OleDb.OleDbType.Integer);
                
                mCmd1.Parameters["@ResDesc"].Value=_ResDesc;
                mCmd1.Parameters["@GradeAllowList"].Value=_GradeAllowList;
                mCmd1.Parameters["@BranchAllowList"].Value = _BranchAllowList;
                mCmd1.Parameters["@DeptAllowList"].Value = _DeptAllowList;
                mCmd1.Parameters["@CategoryAllowList"].Value = _CategoryAllowList;
                mCmd1.Parameters["@GroupAllowList"].Value = _GroupAllowList;
                mCmd1.Parameters["@UnitAllowList"].Value = _UnitAllowList;
                mCmd1.Parameters["@DivisionAllowList"].Value = _DivisionAllowList;
                mCmd1.Parameters["@ResGroupId"].Value = _ResGroupId;
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                // The affected row count is not checked, so an UPDATE that matches nothing ends
                // silently.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

            }
            catch (Exception ex)
            {
                // The error is stored rather than rethrown; if it occurred after GetMaxID ran,
                // _ResGroupId already holds the new id even though nothing was inserted.
                GlobalFunctions.gException = ex;
            }
            finally
            {
                // This covers the case where an exception skipped the normal Close after the
                // existence check.
                if (d != null)
                {
                    if (!d.IsClosed) { d.Close(); }
                }
            }
       
        }

        /// <summary>
        /// Deletes the row that matches both WorkModule_ID and ResGroupId as currently set on the
        /// instance; if no row matches, the delete removes nothing and the shown code raises no
        /// error.
        /// </summary>
        public void DeleteRestrictUserGroup()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Delete from RestrictRoleMast WHERE WorkModule_ID = ? and ResGroupId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The same positional rule applies here: the parameter order must follow the WHERE
                // clause order.
                mCmd1.Parameters.Add("@WorkModule_ID", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@ResGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@ResGroupId"].Value = _ResGroupId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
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
        /// The parameters share names with the backing fields, so inside this method the bare names
        /// mean the arguments and the fields are written through this.
        /// </summary>
        public void Callfill_RestrictUserGroup(int _WorkModule_ID, int _ResGroupId)
        {
            System.Data.Common.DbDataReader d = null;

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT RestrictRoleMast.ResGroupId, RestrictRoleMast.WorkModule_ID,");
                sb.Append(" RestrictRoleMast.ResDesc, RestrictRoleMast.GradeAllowList,");
                sb.Append(" RestrictRoleMast.BranchAllowList, RestrictRoleMast.DeptAllowList,");
                sb.Append(" RestrictRoleMast.CategoryAllowList, RestrictRoleMast.GroupAllowList,");
                sb.Append(" RestrictRoleMast.UnitAllowList, RestrictRoleMast.DivisionAllowList,");
                sb.Append(" WorkModule_Mast.WorkModule_Name FROM RestrictRoleMast, WorkModule_Mast ");
                sb.Append(" Where RestrictRoleMast.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                // The inner join to WorkModule_Mast means a row whose module id has no
                // WorkModule_Mast entry is not found and the fields stay as they were.
                sb.Append(" And RestrictRoleMast.WorkModule_ID = ? and RestrictRoleMast.ResGroupId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@ResGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@ResGroupId"].Value = _ResGroupId;
                d = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (d.HasRows == true)
                {
                           // The key filter is expected to match at most one row; if several
                           // match, the values from the last row read remain, and if none match,
                           // no field changes.
                           while (d.Read())
                            {
                                // Convert.ToInt32 throws on a database null; that exception ends
                                // the loop and is stored in GlobalFunctions.gException.
                                this._WorkModule_ID = Convert.ToInt32(d["WorkModule_ID"]);
                                this._ResGroupId = Convert.ToInt32(d["ResGroupId"]);
                                // Concatenating with "" turns a DBNull column into an empty
                                // string, so the text fields are never null after a load.
                                _ResDesc = Convert.ToString("" + d["ResDesc"] + "") ;
                                _GradeAllowList = Convert.ToString("" + d["GradeAllowList"] + "");
                                _BranchAllowList = Convert.ToString("" + d["BranchAllowList"] + "");
                                _DeptAllowList = Convert.ToString("" + d["DeptAllowList"] + "");
                                _DivisionAllowList = Convert.ToString("" + d["DivisionAllowList"] + "");
                                _CategoryAllowList = Convert.ToString("" + d["CategoryAllowList"] + "");
                                _UnitAllowList = Convert.ToString("" + d["UnitAllowList"] + "");
                                _GroupAllowList = Convert.ToString("" + d["GroupAllowList"] + "");
                            }
                }
                d.Close();
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
                if (d != null)
                {
                    if (!d.IsClosed) { d.Close(); }
                }
            }
        }
 
        /// <summary>
        /// Fills the given SqlDataSource with every restriction row joined to its module name,
        /// sorted by description and then module name; no key filter applies, so the current
        /// property values do not affect the result.
        /// </summary>
        public void RestrictUserGroupList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource)
        {

            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT RestrictRoleMast.ResGroupId, RestrictRoleMast.WorkModule_ID,");
                sb.Append(" RestrictRoleMast.ResDesc, RestrictRoleMast.GradeAllowList,");
                sb.Append(" RestrictRoleMast.BranchAllowList, RestrictRoleMast.DeptAllowList,");
                sb.Append(" RestrictRoleMast.CategoryAllowList, RestrictRoleMast.GroupAllowList,");
                sb.Append(" RestrictRoleMast.UnitAllowList, RestrictRoleMast.DivisionAllowList,");
                sb.Append(" WorkModule_Mast.WorkModule_Name FROM RestrictRoleMast, WorkModule_Mast ");
                sb.Append(" Where RestrictRoleMast.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                sb.Append(" order by ResDesc, WorkModule_Name ");
                // The data source connects with the same provider string that built objDB before
                // objDB receives it.
                mSqlDataSource.ConnectionString = mProvider;
                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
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
        /// Static, so it builds its own IDatabase from the given provider instead of using an
        /// instance's objDB.
        /// </summary>
        public static void GetGroupDesc(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            PelriZa.Interface.IDatabase objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            String sb="";
            // Colpos is set to 1 on every call before the query runs, so it holds 1 even when the
            // query fails.
            Colpos = 1;

            try
            {
                // DISTINCT returns each description once, even when several module and group rows
                // share it.
                sb = " Select distinct RestrictRoleMast.ResDesc from RestrictRoleMast order by ResDesc ";
                mSqlDataSource.SelectCommand = sb;
                objDB.GetSqlDataSource(ref mSqlDataSource);
                
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
                
            }


        }
    }
}
