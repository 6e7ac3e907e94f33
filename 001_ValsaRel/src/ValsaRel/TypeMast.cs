/*
 * Reads and writes rows of the AttenTypeMaster table, which holds attendance day types grouped by
 * SpineType, one of which per SpineType carries DefaultFlag 'Y'. Each method builds positional OLE
 * DB SQL in the shared StringBuilder, gets a command through WebConnection.BraneBex.GetCommand,
 * and runs it through the IDatabase object made from the session's "Provider" value. Values flow
 * in and out through the public properties, so CallfillDayTypeMaster loads them for editing and
 * SaveDayTypeMaster writes them back. CheckUpdateDefaultVal checks uniqueness and the default-flag
 * rule and may change another row at once. Failures are caught and kept in ex, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using PelriZa.Factory;
using System.Data.Common;

namespace ValsaRel
{
    public class TypeMast
    {
        /// <summary>
        /// Shared by all methods and assigned anew through the ref call to GetCommand at the start
        /// of each query, so one instance must not run two methods at once.
        /// </summary>
        OleDbCommand mCmd1 = null;
        private OleDbConnection mCon = null;
        StringBuilder sb = null;
        public int AttenTypeId { get; set; }
        public string SpineType { get; set; }
        public string UserAttenType { get; set; }
        public string TypeDesc { get; set; }
        public string Remark { get; set; }
        public string DefaultFlag { get; set; }
        public string ColourValue { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// CheckUpdateDefaultVal reads its Value; "1" marks an edit, which makes both checks skip
        /// the row with the current AttenTypeId.
        /// </summary>
        public HiddenField AddEditFlag { get; set; }
        /// <summary>
        /// Holds the last exception caught by any method; nothing here resets it to null, so a
        /// caller must clear it before trusting it for a new call.
        /// </summary>
        public Exception ex = null;
        PelriZa.Interface.IDatabase objDB = null;
        private string mProvider = "";
        /// <summary>
        /// The session's "Provider" string both selects the IDatabase implementation and later
        /// serves as the SqlDataSource connection string.
        /// </summary>
        public TypeMast()
        {
            Page page = new Page();
            mProvider = Convert.ToString(page.Session["Provider"]);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }
        public Boolean SaveDayTypeMaster(ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // An id of 0 marks a new row: a fresh id is taken from GetMaxID and written back
                // to AttenTypeId, so after a successful insert the object holds the new row's id.
                if (AttenTypeId == 0)
                {
                    AttenTypeId = WebConnection.DbCommon.GetMaxID("AttenTypeMaster", "AttenTypeId", mProvider);
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert Into AttenTypeMaster ( ");
                    sb.Append("SpineType,UserAttenType,TypeDesc, ");
                    sb.Append("Remark,DefaultFlag,ColourValue,AttenTypeId) ");
                    sb.Append("Values (?,?,?,?,?,?,?)");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Update AttenTypeMaster Set SpineType=?, ");
                    sb.Append("UserAttenType=?, TypeDesc=?, ");
                    sb.Append("Remark=?, DefaultFlag=?,ColourValue=? Where ");
                    sb.Append("AttenTypeId=? ");

                }

                // OLE DB binds "?" markers by position, not by name, so the Add order must match
                // the SQL; AttenTypeId is last in both the insert column list and the update's
                // Where clause, which lets one parameter list serve both statements.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@TypeDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DefaultFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ColourValue", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                mCmd1.Parameters["@SpineType"].Value = SpineType;
                mCmd1.Parameters["@UserAttenType"].Value = UserAttenType;
                mCmd1.Parameters["@TypeDesc"].Value = TypeDesc;
                mCmd1.Parameters["@Remark"].Value = Remark;
                mCmd1.Parameters["@DefaultFlag"].Value = DefaultFlag;
                mCmd1.Parameters["@ColourValue"].Value = ColourValue;
                mCmd1.Parameters["@AttenTypeId"].Value = AttenTypeId;
                mCmd1.CommandText = sb.ToString();
                // Returns true once ExecNonQuery completes without throwing, whatever the number
                // of rows affected; an update of a missing id also returns true.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception Err)
            {
                // The error goes to ex, not to ErrMsg, which this method leaves as it was.
                ex = Err;
                return false;
            }
            finally
            {
            }
        }
        public void GetCountSpineType(string mSpineType)
        {
            sb = new StringBuilder();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select Count(*) As Count From AttenTypeMaster Where SpineType=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar);
                mCmd1.Parameters["@SpineType"].Value = mSpineType;
                // The query is aliased "Count" so the single result row can be read by name; on
                // failure Count keeps its previous value.
                Count = Convert.ToInt32(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters).Tables[0].Rows[0]["Count"]);


            }
            catch (Exception Err)
            {
                this.ex = Err;
            }
        }
        public void CallfillDayTypeMaster(int mAttenTypeId)
        {
            DbDataReader mdr = null;
            sb = new StringBuilder();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select UserAttenType,SpineType,TypeDesc,Remark,DefaultFlag,ColourValue ");
                sb.Append("From AttenTypeMaster Where AttenTypeId=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                mCmd1.Parameters["@AttenTypeId"].Value = mAttenTypeId;
                mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // With no matching row the properties keep their earlier values and AttenTypeId is
                // not changed, so a caller cannot tell a miss from a hit by the properties alone.
                if (mdr.HasRows)
                {
                    mdr.Read();
                    UserAttenType = Convert.ToString(mdr["UserAttenType"]);
                    SpineType = Convert.ToString(mdr["SpineType"]);
                    TypeDesc = Convert.ToString(mdr["TypeDesc"]);
                    Remark = Convert.ToString(mdr["Remark"]);
                    DefaultFlag = Convert.ToString(mdr["DefaultFlag"]);
                    ColourValue = Convert.ToString(mdr["ColourValue"]);
                    AttenTypeId = mAttenTypeId;
                }
                mdr.Close();
            }
            catch (Exception Err)
            {
                this.ex = Err;
            }
            finally
            {
                // Closes the reader when an exception was thrown after it opened and before the
                // normal Close ran.
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }

            }

        }
        public void DeleteAttenTypeMaster(int mAttenTypeId, string mUserAttenType, ref string ErrMsg)
        {
            sb = new StringBuilder();
            DataTable mdt = new DataTable();
            // Runs before the try, so a failure here reaches the caller instead of being stored in
            // ex.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                // A day type counts as in use if DailyAtten names its UserAttenType in either
                // UDAType1 or UDAType2; both parameters carry the same value.
                sb.Append("Select emp_code From DailyAtten Where UDAType1=? ");
                sb.Append("or UDAType2=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                mCmd1.Parameters["@UDAType1"].Value = mUserAttenType;
                mCmd1.Parameters["@UDAType2"].Value = mUserAttenType;
                mdt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (mdt.Rows.Count > 0)
                {
                    // Any referencing row blocks the delete, and the method returns with ErrMsg
                    // set and nothing removed.
                    ErrMsg = "The record cannot be deleted because it is refrenced in other entry Form.";
                    return;
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    // The DefaultFlag='N' condition means a default row is never deleted by this
                    // call; for such a row the statement affects nothing and ErrMsg stays as it
                    // was.
                    sb.Append("Delete From AttenTypeMaster Where AttenTypeId=? And DefaultFlag='N' ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                    mCmd1.Parameters["@AttenTypeId"].Value = mAttenTypeId;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                }


            }
            catch (Exception Err)
            {
                this.ex = Err;
            }
        }
        /// <summary>
        /// Does not run the query itself: it fills in the data source's SelectCommand, provider
        /// name and connection string and hands it to objDB.GetSqlDataSource, so a bound control
        /// reads all types sorted by UserAttenType.
        /// </summary>
        public void FillTypeMasterList(ref SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();
            try
            {
                sb.Append("Select AttenTypeId,UserAttenType,SpineType,TypeDesc,Remark, ");
                sb.Append("DefaultFlag,ColourValue From AttenTypeMaster Order By UserAttenType ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Err)
            {
                this.ex = Err;
            }
        }
        public void FillSpineType(ref SqlDataSource mSqlDataSource)
        {
            sb = new StringBuilder();
            try
            {
                // Distinct gives each SpineType once, in sorted order, for use as a pick list.
                sb.Append("Select Distinct SpineType From AttenTypeMaster Order By SpineType ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Err)
            {
                this.ex = Err;
            }
        }
        /// <summary>
        /// Returns the error text when Err is set, otherwise Msg; Err is cleared on entry but Msg
        /// is not, so a caller should test Err, and Msg keeps any value it came in with unless a
        /// default is replaced.
        /// </summary>
        public string CheckUpdateDefaultVal(ref string Err, ref string Msg)
        {
            Err = "";
            string MDefId = "";
            DbDataReader mdr1;
            DataTable mdt = new DataTable();
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append("Select AttenTypeId From AttenTypeMaster ");
                sb.Append("Where UserAttenType=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                mCmd1.Parameters["@UserAttenType"].Value = UserAttenType;
                // In edit mode the row being saved is excluded, so keeping its own UserAttenType
                // does not count as a duplicate.
                if (AddEditFlag.Value == "1")
                {
                    sb.Append("And AttenTypeId <> ? ");
                    mCmd1.Parameters.Add("@AttenTypeId", OleDbType.VarChar);
                    mCmd1.Parameters["@AttenTypeId"].Value = AttenTypeId;

                }
                mCmd1.CommandText = sb.ToString();
                mdt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (mdt.Rows.Count > 0)
                {
                    Err = "Record already exists.";
                    return Err;
                }
                // A new command is fetched because the first query's parameters must not leak into
                // the second.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append("Select AttenTypeId,UserAttenType From AttenTypeMaster ");
                sb.Append("Where SpineType=? ");
                sb.Append("And DefaultFlag='Y' ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar);
                mCmd1.Parameters["@SpineType"].Value = SpineType;
                // Excludes the row being edited so that its own stored default flag is not
                // mistaken for another default.
                if (AddEditFlag.Value == "1")
                {
                    sb.Append("And AttenTypeId <> ? ");
                    mCmd1.Parameters.Add("@AttenTypeId", OleDbType.VarChar);
                    mCmd1.Parameters["@AttenTypeId"].Value = AttenTypeId;

                }
                mCmd1.CommandText = sb.ToString();
                mdt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // Enforces one default per SpineType. Example: saving a new default for type X
                // while row 5 (UserAttenType "A") is X's default sets row 5's flag to 'N' and sets
                // Msg to "Duplicate default value found for type X replace with day type A".
                if (DefaultFlag == "Y")
                {
                    if (mdt.Rows.Count > 0)
                    {
                        //'**********Update DefaultVal
                        sb.Remove(0, sb.Length);
                        // Only the first row found is cleared, and the update runs at once in the
                        // database, apart from any later save of this object.
                        sb.Append("Update AttenTypeMaster Set DefaultFlag='N' Where AttenTypeId=? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                        mCmd1.Parameters["@AttenTypeId"].Value = Convert.ToInt32(mdt.Rows[0]["AttenTypeId"].ToString());
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        MDefId = Convert.ToString(mdt.Rows[0]["UserAttenType"].ToString());
                        Msg = "Duplicate default value found for type " + SpineType + " replace with day type " + MDefId + "";
                    }
                }
                else
                {
                    // Saving a non-default row is refused when no other row of the same SpineType
                    // is default, since the type would then have none.
                    if (mdt.Rows.Count == 0)
                    {
                        Err = "Cannot save data, specify atlease one default value for type " + SpineType + " ";
                        return Err;
                    }
                }
                return Msg;
            }
            catch (Exception ex)
            {
                // Stores the exception and also returns its message through Err, so callers see it
                // either way.
                this.ex = ex;
                Err = ex.Message;
                return Err;
            }
            finally
            {
            }
        }
    }
}
