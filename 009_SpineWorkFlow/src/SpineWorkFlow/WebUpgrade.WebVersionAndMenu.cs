/*
 * Manages the web version stamp in user_info and rebuilds the menu_info table. The constructor
 * builds the database object from the provider name. All methods then share one command field and
 * one StringBuilder; each method fetches a fresh command and resets the text before use.
 * Updatemenu_info drives the rebuild: ShiftMenuToTemp copies menu_info into a temp table and
 * empties it in one transaction, CreateMenu copies the rows back, and UpdateMenufromTemp runs
 * last. Failures are not thrown to callers; they are stored in ex and show up as false or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Text;
using PelriZa;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        DataSet ds;
        DataTable dt;
        StringBuilder sb;
        OleDbConnection mCon = null;
        OleDbCommand mCmd1 = null;
        public Exception ex = null;
        string mProvider = "";
        PelriZa.Interface.IDatabase objDBAdmin = null;
        /// <summary>
        /// Name of the holding table; ShiftMenuToTemp, CreateMenu and ResetWebMenu all build their
        /// SQL from it.
        /// </summary>
        string strTempTable = "menu_info_Temp1";

        private Dictionary<string, string> dicSchemaUpdateTables = null;

        PelriZa.Interface.IDatabase objDB = null;

        public WebUpgrade(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            // Maps each listed table name to a three-letter code, filled once here; a repeated key
            // would make Add throw.
            dicSchemaUpdateTables = new Dictionary<string, string>();
            dicSchemaUpdateTables.Add("TourMaster", "TMA");
            dicSchemaUpdateTables.Add("otapprovalextn", "OTE");
            dicSchemaUpdateTables.Add("TimeZoneMast", "TZM");
            dicSchemaUpdateTables.Add("NewJoinee_RewardsList", "NRL");
        }

        public DataSet Getuser_infoList()
        {
            // GetCommand runs outside the try, so an exception from it reaches the caller instead
            // of producing null.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            ds = new DataSet();
            try
            {
                sb.Append(" SELECT WebVersion, upgradeno FROM user_info ");
                mCmd1.Parameters.Clear();
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                // A failed query also clears the shared ds field, so both the return value and ds
                // read null.
                this.ds = null;
                return null;
            }
        }
        /// <summary>
        /// Function to Update user_info Table Web Version as "1.0.0" If Blank
        /// </summary>
        public void UpdateWebVersion()
        {
            // Exceptions are kept in ex rather than thrown, so a caller learns of failure only by
            // checking ex.
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" update user_info set WebVersion = '1.0.0' ");
                // Only null or empty versions are changed, so running this again leaves existing
                // versions as they are.
                sb.Append(" where webversion is null or webversion = '' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex) { this.ex = ex; }
        }
       
        /// <summary>
        /// To Shift Components From menu_info To Temp Table
        /// </summary>
        /// <returns></returns>
        private bool ShiftMenuToTemp()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The drop, the copy and the delete all run between BeginTrans and CommitTrans,
                // and the outer catch rolls that transaction back.
                objDB.BeginTrans();
                sb.Clear();
                // Selecting from the temp table tests whether it exists. If this throws, the inner
                // catch swallows the error and the drop is skipped, so a first run without the
                // table still goes on.
                sb.Append(" SELECT * from  " + strTempTable);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    dt = new DataTable();
                    dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                    sb.Clear();
                    if (dt != null || dt.Rows.Count >= 0)
                    {
                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                            case (int)WebConnection.BraneBex.GetDatabaseType.PostgreeDB:
                                sb.Append(" drop table  " + strTempTable);
                                break;
                            case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:                                
                                // SQL Server names the table with the dbo schema; MySQL and
                                // PostgreSQL use the bare name.
                                sb.Append(" drop table dbo." + strTempTable);
                                break;
                            default:
                                break;
                        }
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                catch (Exception)
                {
                }
                sb.Clear();
                // Recreates the temp table from the current rows of menu_info: CREATE TABLE AS on
                // MySQL and PostgreSQL, SELECT INTO on SQL Server, and each form creates and fills
                // the table in one statement.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                    case (int)WebConnection.BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" Create table " + strTempTable + " as Select * from menu_info ");
                        break;
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" SELECT * INTO dbo." + strTempTable + " " +  "FROM menu_info ");
                        break;
                    default:
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                // menu_info is emptied only after the copy exists, so the temp table holds every
                // row that CreateMenu later restores.
                sb.Append(" delete from menu_info ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception e)
            {
                // The exception is stored for the caller before the transaction begun above is
                // rolled back.
                this.ex = e;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Function to Delete data from the Temp table as well as Menu info
        /// </summary>
        public bool ResetWebMenu()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" delete from menu_info ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Both deletes run inside one transaction that is committed only after the second
                // delete succeeds.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" delete from " + strTempTable);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear(); ;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                // CreateMenu runs after the commit, so if it fails the deletes stay in effect and
                // the method returns false.
                return CreateMenu();
            }
            catch (Exception e)
            {
                this.ex = e;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// This function is called when Admin Wants to Update Menu Info from Web Menu
        ///Function Calls and return the Sturtuta of Each Menu Component
        ///When the Admin chooses to Update Web Menu List
        /// User has the Same Upgradation Level as in Desktop Version
        /// Hence New Components can be added to the Web Menu List
        /// </summary>
        /// <returns> bool which indicates the competition of the Statement</returns>
        public bool Updatemenu_info()
        {
            bool retValue = false;
            // Each step runs only if the one before it returned true. If ShiftMenuToTemp has
            // committed but CreateMenu fails, menu_info stays empty while strTempTable holds the
            // saved rows, and UpdateMenufromTemp is not called.
            retValue = ShiftMenuToTemp();
            if (retValue)
            {
                retValue = CreateMenu();
            }
            if (retValue)
            {
                retValue = UpdateMenufromTemp();
            }
            return retValue;
        }
    }
}
