/*
 * Carries out several database tasks for the employee self-service pages. It reads and writes
 * per-function month filters in UserRights, keeps headline messages in the admin database, binds
 * company logo data through an SqlDataSource, logs and reports page visits in WebStats, lists
 * menus, and moves rows between live tables and their history copies. The month filters are
 * static: GetDataFilter loads them once for every caller in the process, and SetDataFilter changes
 * only the stored row. Instance methods use objDB for the provider given to the constructor and
 * objDBAdmin for BraneBex.GAdminProvider. MaxDate, GetOlderDateFromHistory,
 * GetRecordCountForDataTransfer and GetModuleData report on the same Module codes that
 * TransferData moves: "1" web statistics, "2" attendance with images and locations, "3" daily
 * attendance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using WebConnection;
using Microsoft.Win32;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;

namespace BridaFen
{
    public class ESSDataFilter
    {
        /// <summary>
        /// Month filter values loaded by GetDataFilter from the UserRights row whose role_function
        /// is the field name between dashes, e.g. -SumMnthYear-. Being static, they are shared by
        /// every instance and caller, and they stay 0 when no row exists.
        /// </summary>
        public static int SumMnthYear = 0;
        public static int PayslipMnthYear = 0;
        public static int LoanMnthYear = 0;
        public static int DeclarAddMnthYear = 0;
        public static int LeaveMnthYear = 0;
        public static int ReimMnthYear = 0;
        public static int ProjMnthYear = 0;
        public static int DeclarMnthYear = 0;
        public static int PFcardMnthYear = 0;
        public static int LeaveAdjMnthYear = 0;
        /// <summary>
        /// AssetsMnthYear and VisitorMnthYear follow the same rule as the fields above, loaded from
        /// -AssetsMnthYear- and -VisitorMnthYear-.
        /// </summary>
        public static int AssetsMnthYear { get; set; }
        public static int VisitorMnthYear { get; set; }

        /// <summary>
        /// Msg1 to Msg10 hold the ten headline texts. CallFill_Headlines loads them from
        /// HeadlineMsg columns msg1 to msg10, and SaveFill_Headlines writes them back in that
        /// order.
        /// </summary>
        private string mMsg1 = "";
        public string Msg1
        {
            get { return mMsg1; }
            set { mMsg1 = value; }
        }

        private string mMsg2 = "";
        public string Msg2
        {
            get { return mMsg2; }
            set { mMsg2 = value; }
        }

        private string mMsg3 = "";
        public string Msg3
        {
            get { return mMsg3; }
            set { mMsg3 = value; }
        }
        
        private string mMsg4 = "";
        public string Msg4
        {
            get { return mMsg4; }
            set { mMsg4 = value; }
        }

        private string mMsg5 = "";
        public string Msg5
        {
            get { return mMsg5; }
            set { mMsg5 = value; }
        }

        private string mMsg6 = "";
        public string Msg6
        {
            get { return mMsg6; }
            set { mMsg6 = value; }
        }
        
        private string mMsg7 = "";
        public string Msg7
        {
            get { return mMsg7; }
            set { mMsg7 = value; }
        }

        private string mMsg8 = "";
        public string Msg8
        {
            get { return mMsg8; }
            set { mMsg8 = value; }
        }

        private string mMsg9 = "";
        public string Msg9
        {
            get { return mMsg9; }
            set { mMsg9 = value; }
        }

        private string mMsg10 = "";
        public string Msg10
        {
            get { return mMsg10; }
            set { mMsg10 = value; }
        }

        /// <summary>
        /// objDB serves the database named by mProvider; objDBAdmin serves the admin database that
        /// holds HeadlineMsg and ServerInfo.
        /// </summary>
        private string mProvider = "";
        private IDatabase objDB = null;
        private IDatabase objDBAdmin = null;
        /// <summary>
        /// SaveFill_Headlines stores any exception it catches here instead of throwing; a later
        /// successful call does not clear it.
        /// </summary>
        public System.Exception ex = null;

        /// <summary>
        /// Opens both database wrappers: one for the given provider and one for the admin provider.
        /// </summary>
        public ESSDataFilter(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
            objDBAdmin = GalroNor.CreateFactory(BraneBex.GAdminProvider);
        }

        /// <summary>
        /// Takes the provider from the "Provider" session value; a missing value converts to an
        /// empty string before the factory is called.
        /// </summary>
        public ESSDataFilter()
        {
            Page page = new Page();
            this.mProvider = Convert.ToString(page.Session["Provider"]);
            objDB = GalroNor.CreateFactory(this.mProvider);
            objDBAdmin = GalroNor.CreateFactory(BraneBex.GAdminProvider);
        }
        
        /// <summary>
        /// Saved and loaded with the headlines in the UserMsg column, bound as Unicode text, unlike
        /// the ten VarChar messages.
        /// </summary>
        public string UserMsg { get; set; }

        /// <summary>
        /// Resets all twelve static filters to 0 before reading, so a missing UserRights row gives
        /// 0 rather than a stale value. Each row is matched on its exact role_function text, and
        /// unknown names are ignored. A functionVal that does not convert to Int32 (a NULL becomes
        /// "" and throws) ends the loop silently and leaves the later fields at 0.
        /// </summary>
        public static void GetDataFilter(string mProvider)
        {
            OleDbCommand cmd = null;
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            DbDataReader dr = null;
            SumMnthYear = 0;
            PayslipMnthYear = 0;
            LoanMnthYear = 0;
            DeclarAddMnthYear = 0;
            LeaveMnthYear = 0;
            ReimMnthYear = 0;
            ProjMnthYear = 0;
            DeclarMnthYear = 0;
            PFcardMnthYear = 0;
            LeaveAdjMnthYear = 0;
            AssetsMnthYear = 0;
            VisitorMnthYear = 0;
            try
            {
                BraneBex.GetCommand(ref cmd);
                // Each case sets only its own field, so row order matters only if a name appears
                // twice; then the last row read wins.
                cmd.CommandText = "Select role_function,functionVal from UserRights order by role_function";
                dr = objDB.ExecReader(cmd.CommandText, cmd.Parameters);
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        switch (dr["role_function"].ToString())
                        {
                            case "-SumMnthYear-":
                                SumMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-PayslipMnthYear-":
                                PayslipMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-LoanMnthYear-":
                                LoanMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-DeclarAddMnthYear-":
                                DeclarAddMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-LeaveMnthYear-":
                                LeaveMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-ReimMnthYear-":
                                ReimMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-ProjMnthYear-":
                                ProjMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-DeclarMnthYear-":
                                DeclarMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-PFCardMnthYear-":
                                PFcardMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-LeaveAdjMnthYear-":
                                LeaveAdjMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-AssetsMnthYear-":
                                AssetsMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                            case "-VisitorMnthYear-":
                                VisitorMnthYear = Convert.ToInt32(dr["functionVal"] + "");
                                break;
                        }

                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }


        /// <summary>
        /// Upserts one setting. mrolefunction is wrapped in dashes, so "LeaveMnthYear" becomes
        /// "-LeaveMnthYear-". functionVal is updated if that row exists and inserted otherwise, and
        /// any exception returns false. The static fields are not refreshed; GetDataFilter must run
        /// again to pick up the change.
        /// </summary>
        public static bool SetDataFilter(int mFunctionId, string mrolefunction, string mProvider)
        {
            OleDbCommand cmd = null;
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            try
            {
                BraneBex.GetCommand(ref cmd);
                cmd.CommandText = "Select functionVal, role_function from UserRights where role_function= ? ";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@rolefunction", OleDbType.VarChar);
                cmd.Parameters["@rolefunction"].Value = "-" + mrolefunction + "-";
                
                DataSet ds = new DataSet();
                ds = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                        cmd.CommandText = "Update UserRights set functionVal=? Where role_function=?";
                    else
                        cmd.CommandText = "INSERT INTO UserRights(functionVal, role_function) VALUES( ?, ?)";

                    // The UPDATE (SET before WHERE) and the INSERT column list both take
                    // functionVal first and role_function second. One positional parameter list in
                    // that order therefore fits either statement.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@functionVal", OleDbType.Integer);
                    cmd.Parameters.Add("@rolefunction", OleDbType.VarChar);


                    cmd.Parameters["@functionVal"].Value = mFunctionId;
                    cmd.Parameters["@rolefunction"].Value = "-" + mrolefunction + "-";
                }


                objDB.ExecNonQuery(cmd.CommandText, cmd.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Saves the ten messages and UserMsg to HeadlineMsg. If any row exists, the UPDATE runs;
        /// it has no WHERE clause and so rewrites every row. Otherwise a single row is inserted.
        /// The reader only tests for rows and is closed before the write. Errors go to the ex
        /// field.
        /// </summary>
        public void SaveFill_Headlines()
        {
            OleDbCommand cmd = null;
            StringBuilder sb;
            
            DbDataReader dr = null;            
            bool  result=false ;
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref cmd);
                cmd.CommandText = "Select * from HeadlineMsg";
                
                dr = objDBAdmin.ExecReader(cmd.CommandText, cmd.Parameters);
                if (dr.HasRows == true)
                    result = true;                
                else
                    result = false;                

                dr.Close();

                if (result == true)
                { 
                    sb.Append(" Update HeadlineMsg set ");
                    sb.Append(" msg1=?,");
                    sb.Append(" msg2=?,");
                    sb.Append(" msg3=?,");
                    sb.Append(" msg4=?,");
                    sb.Append(" msg5=?,");
                    sb.Append(" msg6=?,");
                    sb.Append(" msg7=?,");
                    sb.Append(" msg8=?,");
                    sb.Append(" msg9=?,");
                    sb.Append(" msg10=?, UserMsg=?");
                    
                }
                else
                {
                    sb.Append(" Insert into HeadlineMsg (msg1,msg2,msg3,");
                    sb.Append(" msg4,msg5,msg6,msg7,msg8,msg9,msg10, UserMsg) Values (");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?,");
                    sb.Append("?, ?)");
                }
                // Parameters are added in the order msg1 to msg10 then UserMsg, because binding is
                // positional and both the SET list and the INSERT column list use that order.
                cmd.Parameters.Clear();
                    cmd.Parameters.Add("@msg1", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg2", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg3", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg4", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg5", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg6", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg7", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg8", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg9", OleDbType.VarChar);
                    cmd.Parameters.Add("@msg10", OleDbType.VarChar);
                    cmd.Parameters.Add("@UserMsg", OleDbType.VarWChar);

                    cmd.Parameters["@msg1"].Value = Msg1;
                    cmd.Parameters["@msg2"].Value = Msg2;
                    cmd.Parameters["@msg3"].Value = Msg3;
                    cmd.Parameters["@msg4"].Value = Msg4;
                    cmd.Parameters["@msg5"].Value = Msg5;
                    cmd.Parameters["@msg6"].Value = Msg6;
                    cmd.Parameters["@msg7"].Value = Msg7;
                    cmd.Parameters["@msg8"].Value = Msg8;
                    cmd.Parameters["@msg9"].Value = Msg9;
                    cmd.Parameters["@msg10"].Value = Msg10;
                    cmd.Parameters["@UserMsg"].Value = UserMsg;

                cmd.CommandText = sb.ToString();
                objDBAdmin.ExecNonQuery(cmd.CommandText, cmd.Parameters);
            }
            catch (Exception ex1)
            {
                ex = ex1;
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
        /// <summary>
        /// Loads the messages from HeadlineMsg into the backing fields and UserMsg. With several
        /// rows the last one read wins; with none, the previous values remain. A database NULL
        /// becomes an empty string through the + "" concatenation, and any error text goes to
        /// GlobalFunctions.GErrorMsg.
        /// </summary>
        public void CallFill_Headlines()
        {
            OleDbCommand cmd = null;
            DbDataReader dr = null;
            string str = "";
            try
            {
                BraneBex.GetCommand(ref cmd);
                cmd.CommandText = " select * from HeadlineMsg ";
                
                dr = objDBAdmin.ExecReader(cmd.CommandText, cmd.Parameters);
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        mMsg1 = Convert.ToString(dr["msg1"] + "");
                        mMsg2 = Convert.ToString(dr["msg2"] + "");
                        mMsg3 = Convert.ToString(dr["msg3"] + "");
                        mMsg4 = Convert.ToString(dr["msg4"] + "");
                        mMsg5 = Convert.ToString(dr["msg5"] + "");
                        mMsg6 = Convert.ToString(dr["msg6"] + "");
                        mMsg7 = Convert.ToString(dr["msg7"] + "");
                        mMsg8 = Convert.ToString(dr["msg8"] + "");
                        mMsg9 = Convert.ToString(dr["msg9"] + "");
                        mMsg10 = Convert.ToString(dr["msg10"] + "");
                        UserMsg = Convert.ToString(dr["UserMsg"] + "");
                    }
                }
                dr.Close();

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.GErrorMsg = ex.Message;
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
        /// <summary>
        /// Prepares an SqlDataSource for the ServerInfo logo list. The update sets clientLogo by
        /// ServerId, and the select lists every server, or only one company when mCompCode is not
        /// empty. The connection string is the admin provider while ProviderName comes from objDB,
        /// and objDBAdmin.GetSqlDataSource completes the setup.
        /// </summary>
        public void Fill_Company(ref SqlDataSource mSqlDatasource1, string mCompCode)
        {
            string str = "";
            str = "UPDATE ServerInfo SET  clientLogo = ? WHERE ServerId = ?";
            mSqlDatasource1.UpdateCommand = str;
            
            str = "SELECT ServerId, CompanyCode, clientLogo FROM ServerInfo ";
            mSqlDatasource1.SelectParameters.Clear();
            // An empty code adds neither the WHERE clause nor the parameter, so the placeholder
            // count and parameter count always agree.
            if (mCompCode != "")
            {
                str = str + " Where CompanyCode = ? ";
                mSqlDatasource1.SelectParameters.Add("@CompanyCode", System.Data.DbType.String, mCompCode);
            }
            mSqlDatasource1.SelectCommand = str;
            mSqlDatasource1.ProviderName = objDB.ProviderName;
            mSqlDatasource1.ConnectionString = BraneBex.GAdminProvider;
            objDBAdmin.GetSqlDataSource(ref mSqlDatasource1);
        }
        /// <summary>
        /// Sets UpdateCommand to an empty string and reapplies the admin connection settings
        /// through GetSqlDataSource.
        /// </summary>
        public void Update_Company(ref SqlDataSource mSqlDatasource1)
        {
            string str = "";
            mSqlDatasource1.UpdateCommand = str;
            mSqlDatasource1.ProviderName = objDB.ProviderName;
            mSqlDatasource1.ConnectionString = BraneBex.GAdminProvider;
            objDBAdmin.GetSqlDataSource(ref mSqlDatasource1);
        }
        /// <summary>
        /// Logs one page visit to WebStats with today's date, the current time from getDateTimeNow
        /// and the client address from the current HTTP request, so it must run inside a web
        /// request. Any failure, including a non-numeric HODEmpCode, is swallowed and nothing is
        /// written.
        /// </summary>
        public void SaveWebStats(int mEmpCode, string mUrlAbsName, string mDesc, string HODEmpCode, bool CallForMobileLog = false)
        {
            OleDbCommand cmd = null;
            Page page = new Page();
            try
            {
                StringBuilder sb = new StringBuilder();
                BraneBex.GetCommand(ref cmd);
                sb.Remove(0, sb.Length);
                sb.Append("Insert into WebStats(emp_Code,dt,UrlName,VisitTime,PageDesc,HODEmpCode,UserIP)");
                sb.Append(" values(?,?,?,?,?,?,?)");
                cmd.CommandText = sb.ToString();

                cmd.Parameters.Clear();
                // Parameters are added in the column order of the INSERT, since positional binding
                // ignores names; their values can then be set by name in any order.
                cmd.Parameters.Add("@mEmpCode", OleDbType.Integer);
                cmd.Parameters.Add("@mDt", OleDbType.Date);
                cmd.Parameters.Add("@mUrlName", OleDbType.VarChar);
                // The parameter type for the visit time comes from BraneBex.OleDbDateTime, so it
                // can follow the database type, while dt is a plain date.
                cmd.Parameters.Add("@mVisitTime", BraneBex.OleDbDateTime());
                cmd.Parameters.Add("@mPageDesc", OleDbType.VarChar);
                cmd.Parameters.Add("@HODEmpCode", OleDbType.Integer);
                cmd.Parameters.Add("@UserIP", OleDbType.VarChar);

                cmd.Parameters["@HODEmpCode"].IsNullable = true;
                cmd.Parameters["@mEmpCode"].Value = mEmpCode;
                cmd.Parameters["@mDt"].Value = DateTime.Now.Date;
                cmd.Parameters["@mUrlName"].Value = mUrlAbsName;
                cmd.Parameters["@mVisitTime"].Value = TorriTix.GlobalFunctions.getDateTimeNow();
                cmd.Parameters["@UserIP"].Value = HttpContext.Current.Request.UserHostAddress;
                cmd.Parameters["@mPageDesc"].Value = mDesc;

                // A blank or all-space HODEmpCode is stored as NULL; any other value must parse as
                // an Int32, so "42" stores 42.
                if (HODEmpCode.Trim() == "")
                    cmd.Parameters["@HODEmpCode"].Value = DBNull.Value;
                else
                    cmd.Parameters["@HODEmpCode"].Value = Convert.ToInt32(HODEmpCode);

                objDB.ExecNonQuery(cmd.CommandText, cmd.Parameters);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                
            }
        }
        /// <summary>
        /// Returns visit rows joined to WebStatsEmpList for code and name, and to empinfo twice:
        /// once for the employee, once aliased HOD for the head's code and name. Rows come newest
        /// first by day and time. The date range applies only when both dates are given, and any
        /// error returns null.
        /// </summary>
        public System.Data.DataTable getWebStats_old(string mFromDt, string mToDt, string mFilterCond, string strEmpStatus)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);

            try
            {
                sb.Append(" SELECT WebStats.emp_code, WebStatsEmpList.emp_t_code, WebStatsEmpList.emp_name, ");
                sb.Append(" dt, UrlName, VisitTime, PageDesc, ");
                sb.Append(" HOD.emp_t_code As HODCode, HOD.emp_name AS HODName ");
                sb.Append(" FROM WebStats INNER JOIN WebStatsEmpList ");
                sb.Append(" ON WebStats.emp_code = WebStatsEmpList.emp_code LEFT JOIN empinfo ");
                sb.Append(" ON WebStats.emp_code = empinfo.emp_code ");
                sb.Append(" LEFT JOIN empinfo HOD ON WebStats.HODEmpCode = HOD.emp_code ");
                sb.Append(" WHERE 1 = 1 ");
                
                cmd.Parameters.Clear();
                if (mFromDt != "" && mToDt != "")
                {
                    // Both bounds are inclusive and added before the caller's filter, so these two
                    // parameters come first in positional order.
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt", OleDbType.Date);
                    cmd.Parameters.Add("@todt", OleDbType.Date);

                    cmd.Parameters["@fromdt"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt"].Value = Convert.ToDateTime(mToDt);
                }
                // Filters written against empinfo.emp_code are retargeted to WebStats.emp_code, so
                // " and empinfo.emp_code = 5" becomes " and WebStats.emp_code = 5". mFilterCond is
                // raw SQL and should be empty or begin with AND.
                sb.Append(mFilterCond.Replace("empinfo.emp_code", "WebStats.emp_code"));
                // SetEmployeeStatus may append both SQL and parameters through its ref arguments.
                // It runs after the date placeholders, which keeps the parameter order aligned
                // with the text.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref cmd, ref sb, strEmpStatus, "empinfo");

                sb.Append(" Order by WebStats.dt desc, WebStats.VisitTime desc");
               

                cmd.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(cmd.CommandText, cmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
        }
        /// <summary>
        /// Returns menu_info rows ordered by menu_order, optionally limited to rows where
        /// mFilterCond equals TopMenuId or the first two characters of menu_id or sub_menu_id.
        /// Returns null on error.
        /// </summary>
        public System.Data.DataTable getMenu_Info(string mFilterCond)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);

            try
            {
                sb.Append("SELECT SrId, menu_id, menu_title, menu_asp, menu_order, sub_menu_id, ModuleID,");
                sb.Append(" TopMenuId FROM menu_info WHERE 1=1 ");

                if (mFilterCond != "")
                {
                    // GDatabaseType selects the substring syntax: types 1, 2 and 4 use LEFT, and
                    // type 3 uses SUBSTR starting at position 1.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" AND (TopMenuId = ?) OR (LEFT(menu_id, 2) = ?) OR (LEFT(sub_menu_id, 2) = ?) ");
                            break;
                        case 3:
                            sb.Append("  AND (TopMenuId = ?) OR (SUBSTR(menu_id,1, 2) = ?) OR (SUBSTR(sub_menu_id,1, 2) = ?) ");
                            break;
                    }

                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@TopMenuId", OleDbType.VarChar);
                    cmd.Parameters.Add("@menu_id", OleDbType.VarChar);
                    cmd.Parameters.Add("@sub_menu_id", OleDbType.VarChar);
                    // The same value fills all three placeholders, so "05" matches TopMenuId 05
                    // and any menu_id or sub_menu_id starting with 05.
                    cmd.Parameters["@TopMenuId"].Value = mFilterCond;
                    cmd.Parameters["@menu_id"].Value = mFilterCond;
                    cmd.Parameters["@sub_menu_id"].Value = mFilterCond;
                }

                sb.Append(" ORDER BY menu_order");

                cmd.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(cmd.CommandText, cmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
        }

        /// <summary>
        /// Moves rows between a live table and its history table in one transaction. Action "Trns"
        /// copies rows dated on or before Dt into history, then deletes them from the live table;
        /// any other action copies history rows dated on or after Dt back, then deletes them from
        /// history. An empty Dt moves every row. On error it rolls back, stores the exception in
        /// GlobalFunctions.gException and returns false.
        /// </summary>
        public bool TransferData(string Dt, string Module, string action)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);
            try
            {
                if (Module == "1")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" Insert INTO WebStatsHis ( emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode,UserIP ) ");
                        sb.Append(" Select emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode,UserIP from WebStats where 1 = 1 ");
                        // The date filter and its single @Dt parameter are added together; the
                        // later delete for the same table relies on that parameter still being in
                        // the collection.
                        if (Dt != "")
                        {
                            sb.Append(" and WebStats.dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY WebStats.dt ");
                    }
                    else
                    {
                        sb.Append(" Insert INTO WebStats ( emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode,UserIP ) ");
                        sb.Append(" Select  emp_code, dt, UrlName, VisitTime, PageDesc,HODEmpCode,UserIP from WebStatsHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and WebStatsHis.dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY WebStatsHis.dt ");
                    }
                }
                else if (Module == "2")
                {
                    if (action == "Trns")
                    {
                        // Module "2" copies every attendance column by name in matching order. A
                        // column added to Attendence must be added to both lists here and in the
                        // reverse branch.
                        sb.Append(" Insert INTO AttendenceHis (srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, OriIn_out, SwipeUsed, Swipedt, ");
                        sb.Append(" UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark, MobApprRemark,");
                        sb.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt) Select  srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, ");
                        sb.Append(" OriIn_out, SwipeUsed, Swipedt, UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark, MobApprRemark,");
                        sb.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt  from Attendence where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence.Dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY Attendence.Dt ");
                    }
                    else
                    {
                        sb.Append(" Insert INTO Attendence (srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, OriIn_out, SwipeUsed, Swipedt, ");
                        sb.Append(" UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark, MobApprRemark, ");
                        sb.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt) Select  srno, emp_code, Dt, ShiftId, In_Out, Entry_Time, OfficeWork, ");
                        sb.Append(" OriIn_out, SwipeUsed, Swipedt, UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, AprCode, AprDateTime, MobEmpRemark,MobApprRemark,  ");
                        sb.Append(" Timezoneid, BodyTemp, ReqFrom, AltSwipeDt  from AttendenceHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and AttendenceHis.Dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY AttendenceHis.Dt ");
                    }
                }
                else if (Module == "3")
                {
                    if (action == "Trns")
                    {
                        // Module "3" lists the DailyAtten columns explicitly in the same order on
                        // both sides; the two long lists must stay in step with each other and
                        // with the reverse branch.
                        sb.Append(" Insert INTO DailyAttenHis ( srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ");
                        sb.Append(" ExtraHrs, OtHrs, DAType1, DailyAttenHis.Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, ");
                        sb.Append(" OutTimeApprov, InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, ");
                        sb.Append(" EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, ");
                        sb.Append(" OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate");
                        sb.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp )");
                        sb.Append(" Select  srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs, DAType1, ");
                        sb.Append(" DailyAtten.Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, OutTimeApprov, InOTApprov, OutOTApprov, ");
                        sb.Append(" nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, ");
                        sb.Append(" EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, ");
                        sb.Append(" AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate  ");
                        sb.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp ");
                        sb.Append(" from DailyAtten where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAtten.Dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY DailyAtten.Dt ");
                    }
                    else
                    {
                        sb.Append(" Insert INTO DailyAtten ( srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ");
                        sb.Append(" ExtraHrs, OtHrs, DAType1, DailyAtten.Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, ");
                        sb.Append(" OutTimeApprov, InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, ");
                        sb.Append(" EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, ");
                        sb.Append(" OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate");
                        sb.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp )");
                        sb.Append(" Select  srno, emp_code, Dt, ShiftId, ShiftInTime, ShiftOutTime, InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs, DAType1, ");
                        sb.Append(" DailyAttenHis.Portion, DAType2, Remarks, VehicleID, LateMark, gr_code, br_code, dept, CardPunch, InTimeApprov, OutTimeApprov, InOTApprov, OutOTApprov, ");
                        sb.Append(" nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred, Co_plus_credit, LM_ABS, ActOTHrs, EffectiveHrs, mnth_year, BusRouteId, EffectiveHrsOT, ");
                        sb.Append(" EffectiveHrsShift, CompMinHrs, LatemarkIn, LatemarkOut, DayLock, InLateMark, OutLateMark, AF1, AT1, AF2, AT2, AF3, AT3, AF4, AT4, AF5, AT5, ");
                        sb.Append(" AF6, AT6, AF7, AT7, AF8, AT8, AF9, AT9, AF10, AT10, emp_code_HR, ModDate  ");
                        sb.Append(" ,IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP, CutOffRollOverTime, OldDaType1, OldDaType2, BodyTemp ");
                        sb.Append(" from DailyAttenHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAttenHis.Dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY DailyAttenHis.Dt ");
                    }
                }

                cmd.CommandText = sb.ToString();
                // The transaction begins only after the first statement text is ready. Every later
                // statement runs through ExecTrans, so all copies and deletes commit or roll back
                // together.
                objDB.BeginTrans();
                objDB.ExecTrans(cmd.CommandText, cmd.Parameters);

                // For module "2" the image and location rows are copied before any delete, so
                // every copy happens before anything is removed.
                if (Module == "2")
                {
                    sb.Clear();
                    if (action == "Trns")
                    {
                        sb.Append(" Insert INTO Attendence_imgHis (srno, emp_code, Dt, EmpImage) ");
                        sb.Append(" Select  srno, emp_code, Dt, EmpImage from Attendence_img where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence_img.Dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);

                        }
                        sb.Append(" ORDER BY Attendence_img.Dt ");

                    }
                    else
                    {
                        sb.Append(" Insert INTO Attendence_img (srno, emp_code, Dt, EmpImage) ");
                        sb.Append(" Select  srno, emp_code, Dt, EmpImage from Attendence_imgHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence_imgHis.Dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);

                        }
                        sb.Append(" ORDER BY Attendence_imgHis.Dt ");

                    }
                    cmd.CommandText = sb.ToString();
                    objDB.ExecTrans(cmd.CommandText, cmd.Parameters);


                    sb.Clear();
                    if (action == "Trns")
                    {
                        sb.Append(" Insert INTO LocationStatusListHis (TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                        sb.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode ) ");
                        sb.Append(" Select  TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                        sb.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode from LocationStatusList where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and LocationStatusList.EntryDt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);

                        }
                        sb.Append(" ORDER BY LocationStatusList.EntryDt ");

                    }
                    else
                    {
                        sb.Append(" Insert INTO LocationStatusList (TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                        sb.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode ) ");
                        sb.Append(" Select  TransId,emp_code,LatiCoords,LangCoords,locationInfo,EntryDt,EntryTime,InOutFlag ");
                        sb.Append(" ,SrNo,FenceFlag,FenceId,Timezoneid,ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode from LocationStatusListHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and LocationStatusListHis.EntryDt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);

                        }
                        sb.Append(" ORDER BY LocationStatusListHis.EntryDt ");

                    }
                    cmd.CommandText = sb.ToString();
                    objDB.ExecTrans(cmd.CommandText, cmd.Parameters);
                }
                // Each delete repeats the filter of its copy and has exactly one ? when Dt is set.
                // It reuses the @Dt parameter left in cmd.Parameters by the last copy, which holds
                // the same date every copy used.
                sb.Clear();
                if (Module == "1")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" Delete from WebStats where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and WebStats.dt <= ? ");
                        }
                    }
                    else
                    {
                        sb.Append(" Delete from WebStatsHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and WebStatsHis.dt >= ? ");
                        }
                    }
                }
                else if (Module == "2")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" Delete from Attendence where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence.Dt <= ? ");
                        }
                    }
                    else
                    {
                        sb.Append(" Delete from AttendenceHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and AttendenceHis.Dt >= ? ");
                        }
                    }
                }
                else if (Module == "3")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" Delete from DailyAtten where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAtten.Dt <= ? ");
                        }
                    }
                    else
                    {
                        sb.Append(" Delete from DailyAttenHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAttenHis.Dt >= ? ");
                        }
                    }
                }
                cmd.CommandText = sb.ToString();
                objDB.ExecTrans(cmd.CommandText, cmd.Parameters);

                // Images and locations are deleted in the same order they were copied, each with
                // the same date condition as its copy.
                if (Module == "2")
                {
                    sb.Clear();
                    if (action == "Trns")
                    {
                        sb.Append(" Delete from Attendence_img where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence_img.Dt <= ? ");
                        }
                    }
                    else
                    {
                        sb.Append(" Delete from Attendence_imgHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence_imgHis.Dt >= ? ");
                        }
                    }
                    cmd.CommandText = sb.ToString();
                    objDB.ExecTrans(cmd.CommandText, cmd.Parameters);

                    sb.Clear();
                    if (action == "Trns")
                    {
                        sb.Append(" Delete from LocationStatusList where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and LocationStatusList.EntryDt <= ? ");
                        }
                    }
                    else
                    {
                        sb.Append(" Delete from LocationStatusListHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and LocationStatusListHis.EntryDt >= ? ");
                        }
                    }
                    cmd.CommandText = sb.ToString();
                    objDB.ExecTrans(cmd.CommandText, cmd.Parameters);

                }
                // Committing here makes all copies and deletes visible together; any exception
                // before this point rolls everything back.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns the newest dt of the module's live table as text. A NULL MAX from an empty table
        /// becomes an empty string through the + "" concatenation, and any error also returns an
        /// empty string.
        /// </summary>
        public string MaxDate(string Module)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            DbDataReader dr = null;
            BraneBex.GetCommand(ref cmd);
            try
            {
                if (Module == "1")
                {
                    sb.Append(" select MAX(dt) as Dt from WebStats ");
                }
                else if (Module == "2")
                {
                    sb.Append(" select MAX(dt) as Dt from Attendence ");
                }
                else if (Module == "3")
                {
                    sb.Append(" select MAX(dt) as Dt from DailyAtten ");
                }
                cmd.CommandText = sb.ToString();
                dr = objDB.ExecReader(cmd.CommandText, cmd.Parameters);
                string mrs = "";
                if (dr.HasRows == true)
                {
                    dr.Read();
                    mrs = Convert.ToString(dr["Dt"] + "");
                }
                dr.Close();
                return mrs;
            }
            catch (Exception ex)
            {
                return "";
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
        /// <summary>
        /// MinMax "1" selects MIN and any other value MAX. ActlHistry "0" reads the history table;
        /// any other value reads the live table but only dates before its newest one. With live
        /// dates d1 &lt; d2 &lt; d3 and MinMax "2", the result is d2. Returns an empty string on
        /// error or when no date qualifies.
        /// </summary>
        public string GetOlderDateFromHistory(string Module, string MinMax, string ActlHistry)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            DbDataReader dr = null;
            string m = "";
            BraneBex.GetCommand(ref cmd);

            // m is one of the two literals MIN or MAX before it is concatenated into the SQL text.
            if (MinMax == "1")
            {
                m = "MIN";
            }
            else
            {
                m = "MAX";
            }
            try
            {
                if (ActlHistry == "0")
                {
                    if (Module == "1")
                    {
                        sb.Append(" select " + m + "(dt) as Dt from WebStatsHis ");
                    }
                    else if (Module == "2")
                    {
                        sb.Append(" select " + m + "(dt) as Dt from AttendenceHis ");
                    }
                    else if (Module == "3")
                    {
                        sb.Append(" select " + m + "(dt) as Dt from DailyAttenHis ");
                    }
                }
                else
                {
                    if (Module == "1")
                    {
                        // The subquery excludes the newest live date, so the result is never the
                        // day MaxDate reports.
                        sb.Append(" select " + m + "(dt) as Dt from WebStats where dt<(select MAX(Dt) from WebStats) ");
                    }
                    else if (Module == "2")
                    {
                        sb.Append(" select " + m + "(dt) as Dt from Attendence where dt<(select MAX(Dt) from Attendence) ");
                    }
                    else if (Module == "3")
                    {
                        sb.Append(" select " + m + "(dt) as Dt from DailyAtten where dt<(select MAX(Dt) from DailyAtten) ");
                    }
                }
                cmd.CommandText = sb.ToString();
                dr = objDB.ExecReader(cmd.CommandText, cmd.Parameters);
                string mrs = "";
                if (dr.HasRows == true)
                {
                    dr.Read();
                    mrs = Convert.ToString(dr["Dt"] + "");
                    // The reader is closed here only when it has rows; otherwise the finally block
                    // closes it.
                    dr.Close();
                }
                return mrs;
            }
            catch (Exception ex)
            {
                return "";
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
        /// <summary>
        /// Reports whether TransferData would find rows to move, using the same table, direction
        /// and date condition. Returns true if the reader has at least one row, and false when it
        /// has none or on error.
        /// </summary>
        public bool GetModuleData(string Dt, string Module, string action)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            DbDataReader dr = null;
            BraneBex.GetCommand(ref cmd);
            
            try
            {
                if (Module == "1")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" select dt from WebStats where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and WebStats.dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY WebStats.dt ");
                    }
                    else
                    {
                        sb.Append(" select dt from WebStatsHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and WebStatsHis.dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY WebStatsHis.dt ");
                    }
                }
                else if (Module == "2")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" select Dt from Attendence where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and Attendence.Dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY Attendence.Dt ");
                    }
                    else
                    {
                        sb.Append(" select Dt from AttendenceHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and AttendenceHis.Dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY AttendenceHis.Dt ");
                    }
                }
                else if (Module == "3")
                {
                    if (action == "Trns")
                    {
                        sb.Append(" select dt from DailyAtten where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAtten.Dt <= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY DailyAtten.Dt ");
                    }
                    else
                    {
                        sb.Append(" select dt from DailyAttenHis where 1 = 1 ");
                        if (Dt != "")
                        {
                            sb.Append(" and DailyAttenHis.Dt >= ? ");
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(Dt);
                        }
                        sb.Append(" ORDER BY DailyAttenHis.Dt ");
                    }

                }
                cmd.CommandText = sb.ToString();
                dr = objDB.ExecReader(cmd.CommandText, cmd.Parameters);
                // Only HasRows is inspected; no row is read, and the reader is closed in the
                // finally block.
                if (dr.HasRows == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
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
        /// <summary>
        /// Counts rows in the history table when ActlHistry is "0", otherwise in the live table,
        /// limited by the optional inclusive range from FrmDt to ToDt. Returns the count as text,
        /// or an empty string on error.
        /// </summary>
        public string GetRecordCountForDataTransfer(string Module, string FrmDt, string ToDt, string ActlHistry)

        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            DbDataReader dr = null;
            BraneBex.GetCommand(ref cmd);
            try
            {
                if (ActlHistry == "0")
                {
                    if (Module == "1")
                    {
                        sb.Append(" select Count(dt) as RecordCount from WebStatsHis where 1=1 ");
                    }
                    else if (Module == "2")
                    {
                        sb.Append(" select Count(dt) as RecordCount from AttendenceHis where 1=1 ");
                    }
                    else if (Module == "3")
                    {
                        sb.Append(" select Count(dt) as RecordCount from DailyAttenHis where 1=1 ");
                    }
                }
                else
                {
                    if (Module == "1")
                    {
                        sb.Append(" select Count(dt) as RecordCount from WebStats where 1=1 ");
                    }
                    else if (Module == "2")
                    {
                        sb.Append(" select Count(dt) as RecordCount from Attendence where 1=1 ");
                    }
                    else if (Module == "3")
                    {
                        sb.Append(" select Count(dt) as RecordCount from DailyAtten where 1=1 ");
                    }
                }

                //************Parameters
                cmd.Parameters.Clear();
                // Each bound adds its own placeholder and parameter in order, so one, both or
                // neither may be given. With both, the text ends "and Dt >= ? and Dt <= ?", bound
                // to @Dt then @Dt1.
                if (FrmDt != "")
                {
                    sb.Append(" and Dt >= ? ");
                    cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(FrmDt);
                }
                if (ToDt != "")
                {
                    sb.Append(" and Dt <= ? ");
                    cmd.Parameters.Add("@Dt1", OleDbType.Date).Value = Convert.ToDateTime(ToDt);
                }
                
                cmd.CommandText = sb.ToString();
                dr = objDB.ExecReader(cmd.CommandText, cmd.Parameters);
                string mrs = "";
                if (dr.HasRows == true)
                {
                    dr.Read();
                    mrs = Convert.ToString(dr["RecordCount"] + "");
                }
                dr.Close();
                return mrs;
            }
            catch (Exception ex)
            {
                return "";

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

        /// <summary>
        /// Builds the same report as getActiveInActiveEmpForWebstatRpt with IsCallForArchive false,
        /// always reading WebStats.
        /// </summary>
        public DataTable getActiveInActiveEmpForWebstatRpt_Old(string mFromDt, string mToDt, string mFilterCond, string CallFor, string strEmpStatus, bool IsCallForMobile = false)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);

            try
            {
                cmd.Parameters.Clear();
                sb.Append(" SELECT empinfo.emp_code,Emp_t_Code,emp_Name ");
                // Both subquery branches pick out mobile visits by the PageDesc values MobLogin,
                // MobLogOut and Mobile; the web report excludes exactly those three.
                sb.Append(" ,(SELECT Min(visittime) FROM WebStats WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                sb.Append(" And emp_code = empinfo.emp_code ");
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt2", OleDbType.Date);
                    cmd.Parameters.Add("@todt2", OleDbType.Date);

                    cmd.Parameters["@fromdt2"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt2"].Value = Convert.ToDateTime(mToDt);
                }
                sb.Append(" ) MinVisittime ");
                sb.Append(" ,(SELECT Max(visittime) FROM WebStats WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                sb.Append(" And emp_code = empinfo.emp_code ");
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt1", OleDbType.Date);
                    cmd.Parameters.Add("@todt1", OleDbType.Date);

                    cmd.Parameters["@fromdt1"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt1"].Value = Convert.ToDateTime(mToDt);
                }
                sb.Append(" ) visittime ");
                sb.Append(" FROM Empinfo ");
                sb.Append(" INNER JOIN EmpUserLogin on EmpUserLogin.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE 1 = 1 ");
                // CallFor chooses IN or NOT IN against the visit subquery that follows, so
                // employees with or without a visit in the period are returned.
                if (CallFor == "Active")
                     sb.Append(" AND empinfo.emp_code in ");
                else if (CallFor == "InActive")
                     sb.Append(" AND empinfo.emp_code not in ");
                
                sb.Append(" (SELECT emp_code FROM WebStats WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                    
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt", OleDbType.Date);
                    cmd.Parameters.Add("@todt", OleDbType.Date);

                    cmd.Parameters["@fromdt"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt"].Value = Convert.ToDateTime(mToDt);
                }
                sb.Append(" )");
                sb.Append(mFilterCond);
                if (IsCallForMobile)
                {
                    sb.Append(" AND EmpUserLogin.MobiFlag = 1 ");
                }
                else
                {
                    sb.Append(" AND (empinfo.WebFlag is not null or empinfo.WebFlag <> '') ");
                }
                
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref cmd, ref sb, strEmpStatus, "empinfo");

                cmd.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(cmd.CommandText, cmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
        }
        /// <summary>
        /// Lists login-enabled employees with their first and last visit times, split by whether
        /// they appear in the visit table for the period. CallFor "Active" keeps employees with a
        /// matching visit and "InActive" those without. IsCallForMobile switches every subquery
        /// between mobile pages and all other pages, and the final check between MobiFlag and
        /// WebFlag. IsCallForArchive reads WebStatsArchiveList instead of WebStats. Returns null on
        /// error.
        /// </summary>
        public DataTable getActiveInActiveEmpForWebstatRpt(string mFromDt, string mToDt, string mFilterCond, string CallFor, string strEmpStatus, bool IsCallForMobile = false, bool IsCallForArchive = false)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);
            string strTableNameWS = "WebStats";
            if (IsCallForArchive)
            {
                strTableNameWS = "WebStatsArchiveList";
            }
            try
            {
                cmd.Parameters.Clear();
                sb.Append(" SELECT empinfo.emp_code,Emp_t_Code,emp_Name ");
                // The correlated subquery on emp_code gives each employee's earliest visit time
                // under the same page and date filters as the IN list.
                sb.Append(" ,(SELECT Min(visittime) FROM "+ strTableNameWS +" WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                sb.Append(" And emp_code = empinfo.emp_code ");
                // The date range appears in three subqueries, so the same two dates are added
                // three times under different names, in the order the placeholders occur:
                // @fromdt2/@todt2 for the minimum, @fromdt1/@todt1 for the maximum, @fromdt/@todt
                // for the IN list.
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt2", OleDbType.Date);
                    cmd.Parameters.Add("@todt2", OleDbType.Date);

                    cmd.Parameters["@fromdt2"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt2"].Value = Convert.ToDateTime(mToDt);
                }
                // The IN list applies the same page and date filters as these subqueries, so
                // InActive employees have no matching visit and get NULL for MinVisittime and
                // visittime.
                sb.Append(" ) MinVisittime ");
                sb.Append(" ,(SELECT Max(visittime) FROM "+ strTableNameWS +" WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                sb.Append(" And emp_code = empinfo.emp_code ");
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt1", OleDbType.Date);
                    cmd.Parameters.Add("@todt1", OleDbType.Date);

                    cmd.Parameters["@fromdt1"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt1"].Value = Convert.ToDateTime(mToDt);
                }
                sb.Append(" ) visittime ");
                sb.Append(" FROM Empinfo ");
                sb.Append(" INNER JOIN EmpUserLogin on EmpUserLogin.emp_code = empinfo.emp_code ");
                sb.Append(" WHERE 1 = 1 ");
                // The IN or NOT IN keyword is written just before the subquery that follows.
                if (CallFor == "Active")
                     sb.Append(" AND empinfo.emp_code in ");
                else if (CallFor == "InActive")
                     sb.Append(" AND empinfo.emp_code not in ");

                sb.Append(" (SELECT emp_code FROM "+ strTableNameWS +" WHERE 1=1 ");
                if (!IsCallForMobile)
                {
                    sb.Append(" And PageDesc Not In ('MobLogin','MobLogOut','Mobile') ");
                }
                else
                {
                    sb.Append(" And PageDesc In ('MobLogin','MobLogOut','Mobile') ");
                }
                    
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt", OleDbType.Date);
                    cmd.Parameters.Add("@todt", OleDbType.Date);

                    cmd.Parameters["@fromdt"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt"].Value = Convert.ToDateTime(mToDt);
                }
                sb.Append(" )");
                // mFilterCond is appended as raw SQL after the IN subquery, followed by the web or
                // mobile login check and then SetEmployeeStatus, whose parameters come after the
                // six date ones.
                sb.Append(mFilterCond);
                if (IsCallForMobile)
                {
                    sb.Append(" AND EmpUserLogin.MobiFlag = 1 ");
                }
                else
                {
                    sb.Append(" AND (empinfo.WebFlag is not null or empinfo.WebFlag <> '') ");
                }
                
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref cmd, ref sb, strEmpStatus, "empinfo");

                cmd.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(cmd.CommandText, cmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
        }

        /// <summary>
        /// Produces the same visit listing as getWebStats_old, plus UserIp. IsCallForArchive swaps
        /// both the visit table and the employee list for their archive tables. Returns null on
        /// error.
        /// </summary>
        public DataTable getWebStats(string mFromDt, string mToDt, string mFilterCond, string strEmpStatus, bool IsCallForArchive = false)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            OleDbCommand cmd = null;
            BraneBex.GetCommand(ref cmd);
            
            //For Archive
            string strTableNameWS = "WebStats";
            // The visit table and the employee list are switched together, so the join and every
            // column prefix name the same pair.
            string strTableNameWSE =  "WebStatsEmpList";
            if (IsCallForArchive)
            {
                strTableNameWS = "WebStatsArchiveList";
                strTableNameWSE = "WebStatsEmpArchiveList";
            }

            try
            {
                sb.Append(" SELECT "+ strTableNameWS+".emp_code, "+ strTableNameWSE+".emp_t_code, "+ strTableNameWSE+".emp_name, ");
                sb.Append(" dt, UrlName, VisitTime, PageDesc, ");
                sb.Append(" HOD.emp_t_code As HODCode, HOD.emp_name AS HODName ");
                sb.Append(" ,UserIp ");
                sb.Append(" FROM "+ strTableNameWS+" INNER JOIN "+ strTableNameWSE+" ");
                sb.Append(" ON "+ strTableNameWS+".emp_code = "+ strTableNameWSE+".emp_code LEFT JOIN empinfo ");
                sb.Append(" ON "+ strTableNameWS+".emp_code = empinfo.emp_code ");
                sb.Append(" LEFT JOIN empinfo HOD ON "+ strTableNameWS+".HODEmpCode = HOD.emp_code ");
                sb.Append(" WHERE 1 = 1 ");

                cmd.Parameters.Clear();
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt >= ? and dt <= ? ");
                    cmd.Parameters.Add("@fromdt", OleDbType.Date);
                    cmd.Parameters.Add("@todt", OleDbType.Date);

                    cmd.Parameters["@fromdt"].Value = Convert.ToDateTime(mFromDt);
                    cmd.Parameters["@todt"].Value = Convert.ToDateTime(mToDt);
                }
                // The employee filter is retargeted to whichever visit table is in use, so an
                // empinfo.emp_code condition applies to WebStats or WebStatsArchiveList rows.
                sb.Append(mFilterCond.Replace("empinfo.emp_code", ""+ strTableNameWS+".emp_code"));
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref cmd, ref sb, strEmpStatus, "empinfo");

                // Sorting by day and then by visit time, both descending, puts the latest visit
                // first even when several fall on the same day.
                sb.Append(" Order by "+ strTableNameWS+".dt desc, "+ strTableNameWS+".VisitTime desc");


                cmd.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(cmd.CommandText, cmd.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
        }
    }
}
