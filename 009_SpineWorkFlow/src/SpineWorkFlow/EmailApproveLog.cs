/*
 * Stores approval records in the EmailApproveLog table and reads them back, with each instance
 * holding one row in its public properties. A caller fills the properties and calls
 * SaveEmailApproveLog, which creates the row key EmId. To change status, remark and closed flag,
 * the caller sets EmId and calls UpdateEmailApproveLog. CallFillEmailApproveLog loads a row by key
 * into the same properties. All three build SQL text and OleDb parameters on the shared mCmd1,
 * pass both to objDB, and report success as a bool instead of throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Web.UI;
using System.Data.Common;
using System.Web;
using WebConnection;

namespace SpineWorkFlow
{
    public class EmailApproveLog
    {
        #region ' FIELDS '
        string mProvider = "";
        string compcode = "";

        /// <summary>
        /// Shared by every method, which clears and rebuilds its text and parameters on each call.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        /// <summary>
        /// Only CallFillEmailApproveLog sets this, when it fails; save and update leave it
        /// unchanged.
        /// </summary>
        public Exception ex = null;

        StringBuilder sb = null;
        PelriZa.Interface.IDatabase objDB = null;
        #endregion

        #region CREATE OBJECTS
        /// <summary>
        /// Takes provider and company code from the session keys Provider and CompanyCode; a
        /// missing key gives an empty string through Convert.ToString.
        /// </summary>
        public EmailApproveLog()
        {
            Page p = new Page();
            mProvider = Convert.ToString(p.Session["Provider"]);
            compcode = Convert.ToString(p.Session["CompanyCode"]);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }
        /// <summary>
        /// For callers that pass the provider themselves; compcode stays empty here.
        /// </summary>
        public EmailApproveLog(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        #endregion

        #region PROPERTIES FOR EmailApproveLog TABLE 

        public string EmId { get; set; }
        public int AppId { get; set; }
        public int WorkModule_id { get; set; }
        public int AprEmp_code { get; set; }
        public string AppStatus { get; set; }
        public string AppRemark { get; set; }
        public byte IsClosed { get; set; }

        #endregion


        public bool SaveEmailApproveLog()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" Insert into EmailApproveLog (AppId, WorkModule_id, AprEmp_code, AppStatus, ");
                sb.Append(" AppRemark, IsClosed, EmId) Values (");
                // OleDb binds each ? by position, not by name, so the parameters below must be
                // added in the same order as this column list, with EmId last.
                sb.Append(" ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?)");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AppId", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_id", OleDbType.Integer);
                mCmd1.Parameters.Add("@AprEmp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AppRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsClosed", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@EmId", OleDbType.VarChar);

                mCmd1.Parameters["@AppStatus"].IsNullable = true;
                mCmd1.Parameters["@AppRemark"].IsNullable = true;

                // The key is made here, not by the database: a Guid's 36-character text minus its
                // four hyphens leaves 32 hex digits. It stays in EmId, so the caller can read it
                // after saving.
                Guid id = Guid.NewGuid();
                EmId = id.ToString().Replace("-", "");

                mCmd1.Parameters["@AppId"].Value = AppId;
                mCmd1.Parameters["@WorkModule_id"].Value = WorkModule_id;
                mCmd1.Parameters["@AprEmp_code"].Value = AprEmp_code;
                mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                mCmd1.Parameters["@AppRemark"].Value = AppRemark;
                mCmd1.Parameters["@IsClosed"].Value = IsClosed;
                mCmd1.Parameters["@EmId"].Value = EmId;
                
                // Any exception from building or running the insert makes the method return false.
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

        public bool UpdateEmailApproveLog()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // EmId must already hold the key, either from an earlier save or set by the
                // caller. The statement's result is not checked, so true does not show that a row
                // matched.
                sb.Append(" Update EmailApproveLog set AppStatus=?, AppRemark=?, IsClosed=? WHERE EmId=? ");
                            
             
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AppRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsClosed", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@EmId", OleDbType.VarChar);
                             
                mCmd1.Parameters["@AppStatus"].Value = AppStatus;
                mCmd1.Parameters["@AppRemark"].Value = AppRemark;
                mCmd1.Parameters["@IsClosed"].Value = IsClosed;
                mCmd1.Parameters["@EmId"].Value = EmId;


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

        public bool CallFillEmailApproveLog(string mEmId)
        {
            DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select AppId, WorkModule_id, AprEmp_code, AppStatus, AppRemark, IsClosed ");
                sb.Append(" from EmailApproveLog ");
                sb.Append(" where 1=1 ");
                sb.Append(" And  EmId = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmId", OleDbType.VarChar);
                mCmd1.Parameters["@EmId"].Value = mEmId;
               

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // When no row matches, the properties keep their old values and the method still
                // returns true.
                if (dr.HasRows)
                {
                    AppId = 0;
                    WorkModule_id = 0;
                    AprEmp_code = 0;
                    AppStatus = "";
                    AppRemark = "";

                    // Only the first matching row is read. A null in AppId, WorkModule_id,
                    // AprEmp_code or IsClosed makes Convert throw and leads to the catch, while
                    // null status or remark become empty strings.
                    dr.Read();
                    AppId = Convert.ToInt32(dr["AppId"]);
                    WorkModule_id = Convert.ToInt32(dr["WorkModule_id"]);
                    AprEmp_code = Convert.ToInt32(dr["AprEmp_code"]);
                    AppStatus = Convert.ToString(dr["AppStatus"]);
                    AppRemark = Convert.ToString(dr["AppRemark"]);
                    IsClosed = Convert.ToByte(dr["IsClosed"]);
                }
                dr.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Kept so the caller can inspect the cause, since the method itself returns only
                // false.
                this.ex = ex;
                return false;
            }
            finally
            {
                // Closes the reader when an exception skipped the Close call in the try block.
                if ((dr != null))
                {
                    if ((dr.IsClosed == false))
                    {
                        dr.Close();
                    }
                }
            }

        }

    }
}
