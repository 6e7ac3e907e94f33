/*
 * Loads employee records and related lookup lists through parameterised OLE DB queries. Each query
 * is built in a StringBuilder and run on the shared mCmd1 command through objDB. Each method first
 * calls BraneBex.GetCommand(ref mCmd1), clears the parameters and adds them in the order of the ?
 * placeholders, because OLE DB binds by position rather than by name. Readers are closed in
 * finally blocks. Every method turns an exception into a null, false or unchanged result instead
 * of throwing. The social media pair reads and writes the instance's own link fields, and
 * EmpInfoImportFilter carries nullable import switches that SetDefaultValue fills in.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Text;
using WebConnection;
using TorriTix;
using Microsoft.VisualBasic;
using PelriZa.Interface;

namespace BridaFen
{
    public partial class EmpInfo
    {
        #region Public Functions

        /// <summary>
        /// Returns one employee with division, unit, category and group names filled from left
        /// joins, or null when no row matches or any step throws. The left joins keep the employee
        /// row even when a lookup table has no match, and the missing names then read as empty
        /// strings.
        /// </summary>
        public EmpInfoBO GetEmployeeDetails(int empCode)
        {
            // Declared outside the try so the finally block can still close it when reading
            // throws.
            DbDataReader objDataReader = null;
            try
            {
                EmpInfoBO objEmp = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_T_code, empinfo.emp_name, ");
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
                sb.Append(" WHERE empinfo.emp_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The single ? is bound by position; the name @emp_code is only a label.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = empCode;
                objDataReader= objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (objDataReader != null)
                {
                    // Only the first row is read; emp_code is the filter, so at most one row is
                    // expected.
                    if (objDataReader.Read())
                    {
                        objEmp = new EmpInfoBO();
                        // Conversion.Val on the concatenated value turns a DBNull into 0 instead
                        // of throwing, so a null DeptId, DivisionId, UnitID, CategoryID or GroupId
                        // gives 0.
                        objEmp.Emp_Code = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["emp_code"])));
                        objEmp.Emp_T_Code = Convert.ToString(objDataReader["emp_T_code"]);
                        objEmp.Emp_Name = Convert.ToString(objDataReader["emp_name"]);
                        // GradeName and BranchName receive the raw gr_code and br_code values from
                        // empinfo; the empgrade and empbranch joins add no selected column.
                        objEmp.GradeName = Convert.ToString(objDataReader["gr_code"]);
                        objEmp.BranchName = Convert.ToString(objDataReader["br_code"]);
                        objEmp.DeptId = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["DeptId"])));
                        objEmp.DeptName = Convert.ToString(objDataReader["dept"]);
                        objEmp.DivisionId = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["DivisionId"])));
                        objEmp.DivisionName = Convert.ToString(objDataReader["DivisionName"]);
                        objEmp.UnitId = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["UnitID"])));
                        objEmp.UnitName = Convert.ToString(objDataReader["unitname"]);
                        objEmp.CategoryId = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["CategoryID"])));
                        objEmp.CategoryName = Convert.ToString(objDataReader["categoryname"]);
                        objEmp.GroupId = Convert.ToInt32(Conversion.Val(string.Concat(objDataReader["GroupId"])));
                        objEmp.GroupName = Convert.ToString(objDataReader["groupname"]);
                    }
                    // Closed here on the normal path; the IsClosed check in finally avoids closing
                    // it a second time.
                    objDataReader.Close();
                }
                return objEmp;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (objDataReader != null)
                {
                    if (!objDataReader.IsClosed)
                    {
                        objDataReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct employees, with their ProjectDeptID, whose workflow approver is
        /// mApr_Emp_Code for module mWorkModuleID. Approval level 1 is excluded, and only checkers
        /// with a login row who have joined and not resigned as of today are kept. Returns null on
        /// any error.
        /// </summary>
        public DataTable GetAllTimeSheetEmployee(int mApr_Emp_Code, int mWorkModuleID)
        {
            try
            {
                DataTable objDataTab = null;
                StringBuilder sb = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT distinct empinfo.emp_name, empinfo.emp_code, ProjectDeptID ");
                sb.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule, EmpUserLogin ");
                sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And empinfo.Emp_code = EmpUserLogin.Emp_code And WorkFlow_Rule.WorkModule_ID =? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? And empinfo.checker='Y' ");
                // Do_Join <= today and Do_resign >= today keep only employees active on the
                // current date.
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1  AND Do_Join <=? and Do_resign >=? ");
                sb.Append(" order by empinfo.emp_code asc ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = mWorkModuleID;
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer).Value = mApr_Emp_Code;
                // Both date parameters carry today's date, so their order relative to the two date
                // placeholders does not change the result.
                mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                objDataTab = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));  
                return objDataTab;
            }
            catch (Exception err)
            {
                return null;
            }            
        }

        #endregion

        #region Functions

        /// <summary>
        /// Reports whether the highest numbered v column of the atten table equals KeyVariables,
        /// and passes that number back through dbVari.
        /// </summary>
        public bool IsKeyCorrect(string KeyVariables, ref string dbVari)
        {
            DbDataReader objDataReader = null;
            DataTable objDataTab = null;
            string[] cols;
            string[] vari = null;
            string mRec = "";
            bool matchVariables = false;           
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // WHERE 1 = 2 matches no row, so the query returns only the atten column schema.
                sb.Append(" SELECT * FROM atten WHERE 1 = 2 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDataTab = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (objDataTab != null)
                {

                    // Column names are lowered so that a V12 column is also caught by the
                    // lower-case v prefix below.
                    cols = objDataTab.Columns.Cast<DataColumn>().Select(x => x.ColumnName.ToLowerInvariant()).ToArray();
                    vari = cols.Where(x => x.StartsWith("v")).ToArray();
                
                }
                if (vari != null)
                {
                    // Ordering is numeric, not textual: for v1, v3 and v12 it picks v12, where a
                    // text sort would pick v3. A v column whose remainder is not an integer makes
                    // Parse throw, and an empty list makes First throw; both end in false.
                    mRec = vari.OrderByDescending(x => Int32.Parse(x.Replace("v", ""))).First();

                }
                // The leading v is dropped, so v12 yields "12". dbVari is set before the
                // comparison and receives the value even when it differs from KeyVariables. If no
                // schema was read, mRec is still empty, Substring throws, and false is returned
                // with dbVari unchanged.
                dbVari = mRec = mRec.Substring(1);

                // The comparison is exact text, so "12" and "012" do not match.
                if (mRec == KeyVariables)
                    matchVariables = true;
                else
                    matchVariables= false;
                return matchVariables;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                return false;
            }
            finally
            {
                if (objDataReader != null)
                {
                    if (!objDataReader.IsClosed)
                    {
                        objDataReader.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Writes the instance's four link fields to the EmpUserLogin row for mEmpCode. The
        /// affected row count is not read, so true means only that no exception was thrown.
        /// </summary>
        public bool SaveSocialMediaHandles()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" update EmpUserLogin set fb_link=?, li_link=?, tw_link=?, ko_link=? ");
                sb.Append("  where emp_code=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fb_link", OleDbType.VarChar).Value = fb_link;
                mCmd1.Parameters.Add("@li_link", OleDbType.VarChar).Value = li_link;
                mCmd1.Parameters.Add("@tw_link", OleDbType.VarChar).Value = tw_link;
                mCmd1.Parameters.Add("@ko_link", OleDbType.VarChar).Value = ko_link;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads code, name, the four links, the photo and the resignation date for this.EmpCode
        /// into the instance fields. Errors are swallowed, so a failure partway leaves a mix of new
        /// and earlier values.
        /// </summary>
        public void GetSocialMediaHandles()
        {
            DbDataReader objDataReader = null;

            try
            {
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" Select Emp_T_code, Emp_name, EmpUserLogin.fb_link, EmpUserLogin.li_link, EmpUserLogin.tw_link, ");
                    sb.Append(" EmpUserLogin.ko_link, photo, do_resign  ");
                    sb.Append(" from EmpUserLogin Inner Join EmpInfo on EmpUserLogin.emp_code=empinfo.emp_code ");
                    sb.Append(" Where empinfo.Emp_code = ? ");
                    BraneBex.GetCommand(ref mCmd1);
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@EmpCode", OleDbType.VarChar).Value = this.EmpCode;

                    objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (objDataReader != null)
                    {
                        // Each row overwrites the fields, so if the join returns several rows the
                        // last one wins; with no rows the fields keep their previous values.
                        while (objDataReader.Read())
                        {
                            this.mEmpTCode = Convert.ToString(objDataReader["Emp_T_code"]);
                            this.mEmpName = Convert.ToString(objDataReader["Emp_name"]);
                            this.fb_link = Convert.ToString(objDataReader["fb_link"]);
                            this.li_link = Convert.ToString(objDataReader["li_link"]);
                            this.tw_link = Convert.ToString(objDataReader["tw_link"]);
                            this.ko_link = Convert.ToString(objDataReader["ko_link"]);
                            this.mphoto = Convert.ToString(objDataReader["photo"]);
                            // A null resignation date becomes a null mdoResign instead of going
                            // through Convert.ToDateTime.
                            if (objDataReader["do_resign"] == DBNull.Value)
                            {
                                this.mdoResign = null;
                            }
                            else
                            {
                                this.mdoResign = Convert.ToDateTime(objDataReader["do_resign"]);
                            }
                        }
                        objDataReader.Close();
                    }

                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (objDataReader != null)
                    if (!objDataReader.IsClosed)
                        objDataReader.Close();
            }
        }

        /// <summary>
        /// Lists distinct department and employee code pairs for employees active today, ordered by
        /// employee code; null on error.
        /// </summary>
        public DataTable GetEmpDepart()
        {
            try
            {
                DataTable objDataTab = null;
                StringBuilder sb = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT distinct empinfo.dept As Dept, empinfo.emp_t_code");
                sb.Append(" FROM empinfo where  Do_Join <=? and Do_resign >=? ");
                sb.Append(" order by empinfo.emp_t_code asc ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Do_resign", OleDbType.DBDate).Value = DateTime.Today.Date;
                mCmd1.Parameters.Add("@Do_Join", OleDbType.DBDate).Value = DateTime.Today.Date;
                objDataTab = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return objDataTab;
            }
            catch (Exception err)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Holds nullable switches for an employee import, where null means not yet chosen.
        /// </summary>
        public struct EmpInfoImportFilter
        {
            public bool? CheckIsChecker;
            public bool? CheckEmpStatus;
            public bool? CheckDesigNotNull;
            public bool? CheckDoLeft;
            public string SetEmpStatus;
            /// <summary>
            /// Only unset values change: CheckIsChecker, CheckEmpStatus and CheckDoLeft become
            /// true, CheckDesigNotNull becomes false, and a null or empty SetEmpStatus becomes "A".
            /// As this is a struct, the call changes only the variable it is invoked on.
            /// </summary>
            public void SetDefaultValue()
            {
                if (CheckIsChecker == null)
                {
                    CheckIsChecker = true;
                }
                if (CheckEmpStatus == null)
                    CheckEmpStatus = true;

                if (SetEmpStatus == null || SetEmpStatus == "")
                    SetEmpStatus = "A";
                if (CheckDesigNotNull == null)
                    CheckDesigNotNull = false;
                if (CheckDoLeft == null)
                    CheckDoLeft = true;
            }
        }
    }
}
