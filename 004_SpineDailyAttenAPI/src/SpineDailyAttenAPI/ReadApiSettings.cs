/*
 * Reads the service's own configuration and employee records through one IDatabase built from the
 * provider passed to the constructor, so the constructor must run before any other method. Each
 * method passes the shared mCmd1 to WebConnection.BraneBex.GetCommand by ref, builds SQL with ?
 * placeholders and runs it through objDB. Calls on one instance therefore share the same command,
 * reader and table fields. No method throws to its caller: the list methods return null,
 * getEmpDetails resets its outputs, and every method except checkUpgradeNo writes a reason into
 * ErrMsg. ErrMsg is left unchanged on success, so callers clear it before the call.
 */
using System;
using System.Data.OleDb;
using System.Data.Common;
using System.Text;
using PelriZa;
using System.Data;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;

namespace SpineDailyAttenAPI
{
    public class ReadApiSettings
    {
        /// <summary>
        /// The working command, reader, builder and table are kept as fields and reused by every
        /// method, so an instance holds one query at a time.
        /// </summary>
        OleDbCommand mCmd1 = null;
        DbDataReader dr = null;
        StringBuilder sb = null;
        DataTable dt = null;

        IDatabase objDB = null;
        string mProvider = string.Empty;
        public Exception ex = null;

        /// <summary>
        /// Stores the provider, assigns the static GalroNor.dbType and then builds objDB with
        /// CreateFactory. Because the type is held in a static, other instances and classes see the
        /// value set here.
        /// </summary>
        public ReadApiSettings(string Provider, int dbType)
        {
            mProvider = Provider;
            GalroNor.dbType = dbType;
            objDB = GalroNor.CreateFactory(mProvider);
        }

        /// <summary>
        /// Returns every ServerInfo row, ordered by ServerId, as a DataTable. On any exception it
        /// returns null and puts the exception message into ErrMsg.
        /// </summary>
        public DataTable getDBAdminList(ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                dt = new DataTable();
                sb = new StringBuilder();
                sb.Append(" SELECT ServerId, DataBaseId, DataNAME, DataSERVER, DataUID, DataPASS, ");
                sb.Append(" CompanyName, clientLogo, CompanyCode, ProviderName ");
                sb.Append(" FROM ServerInfo ");
                sb.Append(" ORDER BY ServerId ");
                mCmd1.CommandText = sb.ToString();
                // Clears any parameters an earlier call left on the shared command, since this
                // query takes none.
                mCmd1.Parameters.Clear();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception ex)
            {
                ErrMsg = "Error can not read DBAdmin data." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                dt = null;
                return dt;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns only the ApiConfig rows with ConnActive = 1, ordered by UserDbName, and then
        /// stamps the current time into LastAccessDt.
        /// </summary>
        public DataTable getApiConfigList(ref string ErrMsg)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                dt = new DataTable();
                sb = new StringBuilder();
                sb.Append(" SELECT UserTransNo, UserDbName, UserDbType, UserTabName, UserConnStr, ");
                sb.Append(" SelQueryStr, UpQueryStr, UserKeyField, LastAccessDt, AttenMode, ConnActive, UserErrField ");
                sb.Append(" FROM ApiConfig ");
                sb.Append(" WHERE ConnActive = 1 ");
                sb.Append(" ORDER BY UserDbName ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // The update has no WHERE clause, so every ApiConfig row, inactive ones included,
                // gets the same LastAccessDt. If it throws, the catch returns null even though the
                // select already succeeded.
                mCmd1.CommandText = "UPDATE ApiConfig SET LastAccessDt = ?";
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, so the parameter name is only a label.
                mCmd1.Parameters.Add("@LastAccessDt", OleDbType.DBTimeStamp).Value = GlobalFunctions.getDateTimeNow();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return dt;
            }
            catch (Exception ex)
            {
                ErrMsg = "Error can not read from source configuration settings." + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
                dt = null;
                return dt;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Looks up one employee by emp_T_code, or by ticket number when no code is given, and
        /// returns the fields through ref arguments. With getEmployeeExtraDetails set, it also
        /// joins the lookup tables and fills a new EmpInfoBO.
        /// </summary>
        public void getEmpDetails(string srcEmpCode, string srcTicketNo, bool getEmployeeExtraDetails, ref int EmpCode, ref string EmpName, ref string EmpTCode, ref string ErrMsg
            , ref DateTime? do_Resign, ref DateTime? do_join, ref BridaFen.EmpInfoBO objEmpInfoBO)
        {
            try
            {
                EmpCode = 0;
                EmpName = string.Empty;
                EmpTCode = string.Empty;

                // Val reads the leading number of the string, so "" or "abc" give 0, and with no
                // code and a ticket of 0 the lookup is skipped. A negative ticket such as "-3"
                // passes this test but falls to the AND 1 = 2 branch below, which matches no row
                // and ends with "Employee details not found."
                if (srcEmpCode.Trim() == string.Empty && Microsoft.VisualBasic.Conversion.Val(srcTicketNo) == 0)
                {
                    EmpCode = 0;
                    EmpName = string.Empty;
                    EmpTCode = string.Empty;
                    do_Resign = null;
                    do_join = null;
                    ErrMsg = "Employee not found. Employee code is empty and ticket no : 0 " + Environment.NewLine;
                    return;
                }

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();


                // The short query selects only the five columns read for every caller; the
                // extra-details query adds the joined ids and names that fill EmpInfoBO.
                if (getEmployeeExtraDetails == false)
                {
                    sb.Append(" SELECT emp_code, emp_name, emp_t_code, do_resign, do_join ");
                    sb.Append(" FROM empinfo ");
                }
                else
                {
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_T_code, empinfo.emp_name, do_resign, do_join, ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.DeptId,empinfo.dept, ");
                    sb.Append(" empinfo.UnitID, EmpUnit.unitname,empinfo.DivisionId,DivisionMaster.DivisionName, ");                    
                    sb.Append(" empinfo.CategoryID,EmpCategory.categoryname, empinfo.GroupId ,EmpGroup.groupname ");
                    sb.Append(" FROM empinfo ");
                    sb.Append(" LEFT JOIN empgrade ON empinfo.gr_code = empgrade.grade ");
                    sb.Append(" LEFT JOIN empbranch ON empinfo.br_code = empbranch.branch ");
                    sb.Append(" LEFT JOIN empdept ON empinfo.DeptId = empdept.DeptId ");
                    sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                    sb.Append(" LEFT JOIN EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                    sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                    sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupID ");
                }

                // WHERE 1=1 lets each filter below start with AND, whichever branch is taken.
                sb.Append(" WHERE 1=1 ");

                // A non-blank code takes priority over the ticket number. The code is bound
                // untrimmed, so any surrounding spaces reach the comparison.
                if (srcEmpCode.Trim() != string.Empty)
                {
                    sb.Append(" AND empinfo.emp_T_code = ? ");
                    mCmd1.Parameters.Add("@emp_T_code", OleDbType.VarChar).Value = srcEmpCode;
                }
                else if (Microsoft.VisualBasic.Conversion.Val(srcTicketNo) > 0)
                {
                    sb.Append(" AND empinfo.ticket_no = ? ");
                    // For "15" Val gives 15.0 and the parameter is 15; for fractional input such
                    // as "15.7", Convert.ToInt32 rounds to 16.
                    mCmd1.Parameters.Add("@ticket_no", OleDbType.Integer).Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(srcTicketNo));
                }
                else
                {
                    sb.Append(" AND 1 = 2 ");
                }

                mCmd1.CommandText = sb.ToString();

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first matching row is read; any further matches are ignored.
                if (dr.HasRows)
                {
                    dr.Read();
                    // Prefixing "" turns DBNull into an empty string, which Val reads as 0.
                    EmpCode = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["emp_code"]));
                    EmpName = Convert.ToString("" + dr["emp_name"]);
                    EmpTCode = Convert.ToString("" + dr["emp_t_code"]);

                    // When this row holds no date, the ref output is set to null rather than a
                    // default DateTime.
                    if (dr["do_resign"] != DBNull.Value)
                    {
                        do_Resign = Convert.ToDateTime(dr["do_resign"]);
                    }
                    else
                    {
                        do_Resign = null;
                    }
                    if (dr["do_join"] != DBNull.Value)
                    {
                        do_join = Convert.ToDateTime(dr["do_join"]);
                    }
                    else
                    {
                        do_join = null;
                    }

                    if (getEmployeeExtraDetails == true)
                    {
                        // objEmpInfoBO is replaced only when a row is found and extra details were
                        // requested; otherwise the caller's object is left as passed.
                        objEmpInfoBO = new BridaFen.EmpInfoBO();
                        objEmpInfoBO.Emp_Code = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["emp_code"]));
                        objEmpInfoBO.Emp_T_Code = Convert.ToString("" + dr["emp_T_code"]);
                        objEmpInfoBO.Emp_Name = Convert.ToString("" + dr["emp_name"]);
                        objEmpInfoBO.GradeName = Convert.ToString("" + dr["gr_code"]);
                        objEmpInfoBO.BranchName = Convert.ToString("" + dr["br_code"]);
                        objEmpInfoBO.DeptId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["DeptId"]));
                        objEmpInfoBO.DeptName = Convert.ToString("" + dr["dept"]);
                        objEmpInfoBO.DivisionId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["DivisionId"]));
                        objEmpInfoBO.DivisionName = Convert.ToString("" + dr["DivisionName"]);
                        objEmpInfoBO.UnitId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["UnitID"]));
                        objEmpInfoBO.UnitName = Convert.ToString("" + dr["unitname"]);
                        objEmpInfoBO.CategoryId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["CategoryID"]));
                        objEmpInfoBO.CategoryName = Convert.ToString("" + dr["categoryname"]);
                        objEmpInfoBO.GroupId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val("" + dr["GroupId"]));
                        objEmpInfoBO.GroupName = Convert.ToString("" + dr["groupname"]);
                    }
                }
                dr.Close();

                // A found row whose emp_code reads as 0 is reported the same way as no row at all.
                if (EmpCode == 0)
                {
                    ErrMsg = "Employee details not found.";
                }
            }
            catch (Exception ex)
            {
                // Closes the reader only if the failure happened after it was opened and it is
                // still open.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
                EmpCode = 0;
                EmpName = string.Empty;
                EmpTCode = string.Empty;
                do_Resign = null;
                do_join = null;
                ErrMsg = "Error can not fetch Employee details. " + Environment.NewLine;
                ErrMsg += "Message : " + ex.Message;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns true only when some User_Info row has da_upgradeno equal to currentNo. A failed
        /// query also returns false, so a failure looks the same as no match.
        /// </summary>
        public bool checkUpgradeNo(int currentNo)
        {
            try
            {
                bool isChecked = false;
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb1 = new StringBuilder();
                sb1.Append(" SELECT da_upgradeno FROM User_Info WHERE da_upgradeno = ? ");

                mCmd1.CommandText = sb1.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@da_upgradeno", OleDbType.Integer).Value = currentNo;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // A null reader is treated as no match.
                if (dr != null)
                {
                    if (dr.HasRows == true)
                    {
                        isChecked = true;
                    }
                    dr.Close();
                }
                return isChecked;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
