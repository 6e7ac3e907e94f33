/*
 * Builds lists of employees who hold given web user group role ids, used to choose who receives
 * notifications. Each method splits a comma separated role string and, for every role, appends a
 * select that wraps webusergroupids in commas in the current database's syntax and matches it with
 * LIKE '%,role,%'. The selects are joined with UNION, and the OLE DB parameters are added in
 * placeholder order on the shared mCmd1. The HR variants split employees by whether their allow
 * and restrict columns are set. RoleBasedEmpListForPMS instead checks those columns in code
 * against the current instance's grade, branch, department and id members, and marks each row with
 * SendMail. Session values AllowALL and RestrictALL, when both exist, add extra SQL conditions,
 * and every method returns null on any exception.
 */
using System;
using System.Data;
using System.Text;
using WebConnection;
using System.Data.SqlClient;
using System.Collections.Generic;
using TorriTix;
using System.Web.UI;
using System.Data.OleDb;
using PelriZa.Interface;
using PelriZa;
using System.Web.Configuration;
using SpineEssData;
using System.Web;

namespace BridaFen
{
    public partial class EmpInfo
    {
        /// <summary>
        /// Returns the active, currently serving employees for every role id in mRole, with a
        /// SendMail column of Y or N. SendMail tells whether that employee's allow and restrict
        /// lists admit the employee whose details this instance holds. With ForOnboardHr, role 19
        /// is narrowed to the onboarding HR assigned to mAppraisalEmpCode. An mRole with no ids
        /// returns an empty data set with no tables.
        /// </summary>
        public DataSet RoleBasedEmpListForPMS(string mRole, int mAppraisalEmpCode, bool ForOnboardHr = false)
        {
            DataSet objDs = new DataSet();
            bool isEligible = false;
            string allowBranch = "";
            string allowGrade = "";
            string allowDept = "";
            string allowDivision = "";
            string allowGroup = "";
            string allowUnit = "";
            string allowCategory = "";
            string restBranch = "";
            string restGrade = "";
            string restDept = "";
            string restDivision = "";
            string restGroup = "";
            string restUnit = "";
            string restCategory = "";

            string[] strSplit = new string[] { "," };

            string[] strRoleEmpCode = null;
            OleDbDataAdapter oda = null;
            StringBuilder objBuilder = null;

            try
            {
                if (mAppraisalEmpCode != 0)
                {
                    // Runs before any list check because the comparisons below read this
                    // instance's Grade, Branch, Dept, DivisionId, GroupId, UnitId and CategoryId;
                    // when the code is 0 those members keep whatever they already held.
                    CallFill_EmpInfo(mAppraisalEmpCode);
                }
                // Empty entries are dropped, so "6,,7," gives the two ids 6 and 7.
                strRoleEmpCode = mRole.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);

                BraneBex.GetCommand(ref mCmd1);
                if (strRoleEmpCode.Length > 0)
                {
                    //Code for Role Approving Officers
                    mCmd1.Parameters.Clear();
                    // Parameters are cleared once before the loop and then added role by role, in
                    // the order their ? placeholders appear in the growing UNION text.
                    objBuilder = new StringBuilder();
                    objBuilder.Remove(0, objBuilder.Length);
                    for (int i = 0; i < strRoleEmpCode.Length; i++)
                    {
                        //Code for Role Approving Officers
                        objBuilder.Append(" SELECT emp_t_code, emp_name, email, mob_tel, webusergroupids, ");
                        objBuilder.Append(" AllowGR, AllowBR, AllowDEPT, AllowDIV, AllowGRP, AllowUNIT, AllowCAT, ");
                        objBuilder.Append(" RestrictGR, RestrictBR, RestrictDEPT, RestrictDIV, RestrictGRP, ");
                        objBuilder.Append(" RestrictUNIT, RestrictCAT, empinfo.emp_code, EmpWebPersonalize.MenuIds ");
                        objBuilder.Append(" FROM empinfo LEFT JOIN EmpWebPersonalize ");
                        objBuilder.Append(" ON EmpWebPersonalize.emp_code = empinfo.emp_code ");
                        
                        // The onboarding join applies only to role 19 when ForOnboardHr is set;
                        // other roles in the same call keep the plain query.
                        if (ForOnboardHr && strRoleEmpCode[i] == "19")
                        {
                            objBuilder.Append(" Inner Join  EmpInfo_Onboard on empinfo.emp_code=EmpInfo_Onboard.HR_Onboard_EmpCode  ");
                        }

                        objBuilder.Append(" WHERE ");
                        // Wrapping the stored list in commas makes the pattern match whole ids
                        // only: ",3,19,7," matches "%,19,%" but not "%,1,%".
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                objBuilder.Append(" ','+webusergroupids+',' ");
                                break;
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                                objBuilder.Append(" CONCAT(',',webusergroupids,',') ");
                                break;
                            case (int)BraneBex.GetDatabaseType.Oracle:
                                objBuilder.Append(" ','||webusergroupids||',' ");
                                break;
                        }
                        objBuilder.Append(" LIKE ? ");
                        // The suffix i keeps each role's parameter name distinct; binding still
                        // follows position.
                        mCmd1.Parameters.Add("@mRole" + i, OleDbType.VarChar).Value = "%," + strRoleEmpCode[i] + ",%";
                        objBuilder.Append(" AND empinfo.EmpStatus = 'A' ");

                        if (ForOnboardHr && strRoleEmpCode[i] == "19")
                        {
                            objBuilder.Append(" AND EmpInfo_Onboard.Onboard_EmpCode = ? ");
                            // Added after the LIKE parameter because its placeholder comes after
                            // the LIKE one in this select, and before the two date parameters for
                            // the same reason.
                            mCmd1.Parameters.Add("@mAppraisalEmpCode" + i, OleDbType.Integer).Value = mAppraisalEmpCode;
                        }
                        objBuilder.Append(" AND empinfo.do_resign >= ? AND empinfo.do_join <= ? ");

                        // Both dates are today, keeping employees who have joined and not yet
                        // resigned.
                        mCmd1.Parameters.Add("@do_left" + i, OleDbType.Date).Value = System.DateTime.Now.Date;
                        mCmd1.Parameters.Add("@do_join" + i, OleDbType.Date).Value = System.DateTime.Now.Date;

                        // UNION goes between selects only, never after the last one. It also
                        // removes duplicate rows when an employee holds several of the listed
                        // roles.
                        if (i + 1 != strRoleEmpCode.Length)
                        {
                            objBuilder.Append(" UNION ");
                        }
                    }
                    mCmd1.CommandText = objBuilder.ToString();

                    objDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    if (objDs != null)
                    {
                        // Only the first table is examined; a data set with no tables makes this
                        // index throw and the method returns null.
                        if (objDs.Tables[0] != null)
                        {
                            // SendMail is added before the row loop, so the column exists even
                            // when no rows come back.
                            objDs.Tables[0].Columns.Add(new DataColumn("SendMail", typeof(string)));

                            if (objDs.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < objDs.Tables[0].Rows.Count; i++)
                                {
                                    // Flags and lists are reset for every row so values from the
                                    // previous approver never carry over.
                                    isEligible = false;
                                    bool isRestricted = false;
                                    allowGrade = "";
                                    allowBranch = "";
                                    allowDept = "";
                                    allowDivision = "";
                                    allowGroup = "";
                                    allowUnit = "";
                                    allowCategory = "";
                                    restGrade = "";
                                    restBranch = "";
                                    restDept = "";
                                    restDivision = "";
                                    restGroup = "";
                                    restUnit = "";
                                    restCategory = "";

                                    // Each non-blank list is wrapped in commas, so "5,8" becomes
                                    // ",5,8," and a value is then searched as ",8,", which cannot
                                    // match inside 58 or 85.
                                    allowGrade = Convert.ToString(objDs.Tables[0].Rows[i]["AllowGR"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowGR"]).Trim() + "," : "";
                                    allowBranch = Convert.ToString(objDs.Tables[0].Rows[i]["AllowBR"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowBR"]).Trim() + "," : "";
                                    allowDept = Convert.ToString(objDs.Tables[0].Rows[i]["AllowDEPT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowDEPT"]).Trim() + "," : "";
                                    allowDivision = Convert.ToString(objDs.Tables[0].Rows[i]["AllowDIV"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowDIV"]).Trim() + "," : "";
                                    allowGroup = Convert.ToString(objDs.Tables[0].Rows[i]["AllowGRP"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowGRP"]).Trim() + "," : "";
                                    allowUnit = Convert.ToString(objDs.Tables[0].Rows[i]["AllowUNIT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowUNIT"]).Trim() + "," : "";
                                    allowCategory = Convert.ToString(objDs.Tables[0].Rows[i]["AllowCAT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["AllowCAT"]).Trim() + "," : "";

                                    restGrade = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictGR"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictGR"]).Trim() + "," : "";
                                    restBranch = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictBR"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictBR"]).Trim() + "," : "";
                                    restDept = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictDEPT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictDEPT"]).Trim() + "," : "";
                                    restDivision = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictDIV"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictDIV"]).Trim() + "," : "";
                                    restGroup = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictGRP"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictGRP"]).Trim() + "," : "";
                                    restUnit = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictUNIT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictUNIT"]).Trim() + "," : "";
                                    restCategory = Convert.ToString(objDs.Tables[0].Rows[i]["RestrictCAT"]).Trim() != "" ? "," + Convert.ToString(objDs.Tables[0].Rows[i]["RestrictCAT"]).Trim() + "," : "";

                                    // An approver with no allow or restrict list at all is
                                    // eligible for every employee.
                                    if (allowGrade == "" && allowBranch == "" && allowDept == "" && allowDivision == "" && allowGroup == "" && allowUnit == "" && allowCategory == "" && restGrade == "" && restBranch == "" && restDept == "" && restDivision == "" && restGroup == "" && restUnit == "" && restCategory == "")
                                    {
                                        isEligible = true;
                                    }
                                    else
                                    {
                                        // Any single allow list that contains the employee's value
                                        // makes the row eligible. A list is skipped when the
                                        // employee's matching member is blank; Grade, Branch and
                                        // Dept are treated as empty when null.
                                        if (Convert.ToString(Grade ?? "").Trim() != "" && allowGrade != "")
                                        {
                                            if (allowGrade.Contains("," + Convert.ToString(Grade ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(Branch ?? "").Trim() != "" && allowBranch != "")
                                        {
                                            if (allowBranch.Contains("," + Convert.ToString(Branch ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(Dept ?? "").Trim() != "" && allowDept != "")
                                        {
                                            if (allowDept.Contains("," + Convert.ToString(Dept ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(DivisionId).Trim() != "" && allowDivision != "")
                                        {
                                            if (allowDivision.Contains("," + Convert.ToString(DivisionId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(GroupId).Trim() != "" && allowGroup != "")
                                        {
                                            if (allowGroup.Contains("," + Convert.ToString(GroupId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(UnitId).Trim() != "" && allowUnit != "")
                                        {
                                            if (allowUnit.Contains("," + Convert.ToString(UnitId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        if (Convert.ToString(CategoryId).Trim() != "" && allowCategory != "")
                                        {
                                            if (allowCategory.Contains("," + Convert.ToString(CategoryId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                        }

                                        // A restrict list that does not contain the employee's
                                        // value also makes the row eligible, while one that does
                                        // contain it sets isRestricted.
                                        if (Convert.ToString(Grade ?? "").Trim() != "" && restGrade != "")
                                        {
                                            if (!restGrade.Contains("," + Convert.ToString(Grade ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(Branch ?? "").Trim() != "" && restBranch != "")
                                        {
                                            if (!restBranch.Contains("," + Convert.ToString(Branch ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(Dept ?? "").Trim() != "" && restDept != "")
                                        {
                                            if (!restDept.Contains("," + Convert.ToString(Dept ?? "").Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(DivisionId).Trim() != "" && restDivision != "")
                                        {
                                            if (!restDivision.Contains("," + Convert.ToString(DivisionId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(GroupId).Trim() != "" && restGroup != "")
                                        {
                                            if (!restGroup.Contains("," + Convert.ToString(GroupId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(UnitId).Trim() != "" && restUnit != "")
                                        {
                                            if (!restUnit.Contains("," + Convert.ToString(UnitId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        if (Convert.ToString(CategoryId).Trim() != "" && restCategory != "")
                                        {
                                            if (!restCategory.Contains("," + Convert.ToString(CategoryId).Trim() + ","))
                                            {
                                                isEligible = true;
                                            }
                                            else
                                            {
                                                isRestricted = true;
                                            }
                                        }

                                        // A restriction wins over every allow match. With
                                        // AllowDEPT "5,8", RestrictBR "2", department 8 and branch
                                        // 2, the department match sets eligible but the branch
                                        // match restricts, so SendMail becomes N. With only
                                        // AllowGR "G1" and grade G2 nothing matches, and the row
                                        // is also N.
                                        if (isRestricted)
                                        {
                                            isEligible = false;
                                        }
                                    }

                                    // Every row ends with exactly Y or N.
                                    if (isEligible)
                                    {
                                        objDs.Tables[0].Rows[i]["SendMail"] = "Y";
                                    }
                                    else if (!isEligible)
                                    {
                                        objDs.Tables[0].Rows[i]["SendMail"] = "N";
                                    }
                                }
                            }
                        }
                    }
                }

                // With no role ids the data set is still the empty one created at the start.
                return objDs;
            }
            catch (Exception ex)
            {
                objDs = null;
                return null;
            }
        }

        /// <summary>
        /// This function is meant for Spine User to fetch Notification eligible HR personnel i.e.; Restricted and Unrestricted both.
        /// </summary>
        /// <param name="mRole">Pass Spine User's Role Id here in this parameter.</param>        
        public DataSet HREmpList_Utility(string mRole)
        {
            // Returns two tables for the single role id mRole, HR_NoRestrict and HR_WithRestrict,
            // each limited to employees who have joined and not resigned as of today.
            DataSet objDs = new DataSet();
            DataTable table = new DataTable();
            StringBuilder objBuilder = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                objBuilder = new StringBuilder();

                //Employees that are eligible to receive mail for no group (Including null and Empty)
                objBuilder.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                objBuilder.Append(" empinfo.email, empinfo.mob_tel, empinfo.webusergroupids ");
                // The left join keeps employees without an empWebpersonalize row; their allow and
                // restrict columns read as NULL, so they fall into the unrestricted group.
                objBuilder.Append(" FROM empinfo LEFT JOIN empWebpersonalize ");
                objBuilder.Append(" ON empinfo.emp_code = empWebpersonalize.emp_code ");
                objBuilder.Append(" WHERE ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        objBuilder.Append(" ','+webusergroupids+',' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        objBuilder.Append(" CONCAT(',',webusergroupids,',') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        objBuilder.Append(" ','||webusergroupids||',' ");
                        break;
                }
                objBuilder.Append(" LIKE ? AND ");

                // Unrestricted means all fourteen allow and restrict columns are NULL, or all
                // fourteen are empty strings.
                objBuilder.Append(" ((RestrictGR IS NULL AND RestrictBR IS NULL AND RestrictDEPT IS NULL AND RestrictDIV IS NULL ");
                objBuilder.Append(" AND RestrictGRP IS NULL AND RestrictUNIT IS NULL AND RestrictCAT IS NULL ");
                objBuilder.Append(" AND AllowGR IS NULL AND AllowBR IS NULL AND AllowDEPT IS NULL AND AllowDIV IS NULL ");
                objBuilder.Append(" AND AllowGRP IS NULL AND AllowUNIT IS NULL AND AllowCAT IS NULL)");
                objBuilder.Append(" OR ");
                objBuilder.Append(" (RestrictGR ='' AND RestrictBR ='' AND RestrictDEPT ='' AND RestrictDIV ='' ");
                objBuilder.Append(" AND RestrictGRP ='' AND RestrictUNIT ='' AND RestrictCAT ='' AND ");
                objBuilder.Append(" AllowGR ='' AND AllowBR ='' AND AllowDEPT ='' AND AllowDIV ='' AND ");
                objBuilder.Append(" AllowGRP ='' AND AllowUNIT ='' AND AllowCAT ='')) ");

                //for employees who are not resigned and join date less than current date
                
                objBuilder.Append(" AND empinfo.do_resign >= ? AND empinfo.do_join <= ? ");                              
                mCmd1.CommandText = objBuilder.ToString();
                mCmd1.Parameters.Clear();
                // mRole is used whole, not split, so it is treated as one id: "6,7" would give the
                // pattern "%,6,7,%" and match only lists holding 6 directly followed by 7.
                mCmd1.Parameters.Add("@mRole", OleDbType.VarChar).Value = "%," + mRole + ",%";
              
                // Today's date for both bounds, in the order of the do_resign and do_join
                // placeholders.
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = System.DateTime.Now.Date;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = System.DateTime.Now.Date;
               
                table = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // Table names let callers pick each group out of the returned set by name.
                table.TableName = "HR_NoRestrict";
                objDs.Tables.Add(table);

                // The builder is cleared and the parameters re-added below because the second
                // query is built and executed separately.
                objBuilder.Clear();

                objBuilder.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                objBuilder.Append(" empinfo.email, empinfo.mob_tel, empinfo.webusergroupids ");
                // An inner join here, since the restricted group needs a personalize row to hold
                // any list.
                objBuilder.Append(" FROM empinfo INNER JOIN empWebpersonalize ");
                objBuilder.Append(" ON empinfo.emp_code = empWebpersonalize.emp_code ");
                objBuilder.Append(" WHERE ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        objBuilder.Append(" ','+webusergroupids+',' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        objBuilder.Append(" CONCAT(',',webusergroupids,',') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        objBuilder.Append(" ','||webusergroupids||',' ");
                        break;
                }
                objBuilder.Append(" LIKE ? AND ");

               
                // Restricted means at least one of the fourteen columns is not NULL and at least
                // one is not an empty string.
                objBuilder.Append(" ((RestrictGR IS NOT NULL OR RestrictBR IS NOT NULL OR RestrictDEPT IS NOT NULL OR RestrictDIV IS NOT NULL ");
                objBuilder.Append(" OR RestrictGRP IS NOT NULL OR RestrictUNIT IS NOT NULL OR RestrictCAT IS NOT NULL ");
                objBuilder.Append(" OR AllowGR IS NOT NULL OR AllowBR IS NOT NULL OR AllowDEPT IS NOT NULL OR AllowDIV IS NOT NULL ");
                objBuilder.Append(" OR AllowGRP IS NOT NULL OR AllowUNIT IS NOT NULL OR AllowCAT IS NOT NULL)");
                objBuilder.Append(" AND ");
                
                objBuilder.Append(" (RestrictGR <>'' OR RestrictBR <>'' OR RestrictDEPT <>'' OR RestrictDIV <>'' ");
                objBuilder.Append(" OR RestrictGRP <>'' OR RestrictUNIT <>'' OR RestrictCAT <>'' OR ");
                objBuilder.Append(" AllowGR <>'' OR AllowBR <>'' OR AllowDEPT <>'' OR AllowDIV <>'' OR ");
                objBuilder.Append(" AllowGRP <>'' OR AllowUNIT <>'' OR AllowCAT <>'')) ");

                //for employees who are not resigned and join date less than current date
                
                objBuilder.Append(" AND empinfo.do_resign >= ? AND empinfo.do_join <= ? ");                
                mCmd1.CommandText = objBuilder.ToString();
                mCmd1.Parameters.Clear();
                // The same three values again, in the same order, because the second query has the
                // same placeholder layout.
                mCmd1.Parameters.Add("@mRole", OleDbType.VarChar).Value = "%," + mRole + ",%";
                mCmd1.Parameters.Add("@do_left", OleDbType.Date).Value = System.DateTime.Now.Date;
                mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = System.DateTime.Now.Date;
                
                table = new DataTable();
                table = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                table.TableName = "HR_WithRestrict";
                objDs.Tables.Add(table);
                return objDs;
            }
            catch (Exception ex)
            {
                objDs = null;
                return null;
            }
        }

        /// <summary>
        /// This function is meant for Spine User to fetch Notification eligible HR personnel i.e.; Restricted and Unrestricted both.
        /// </summary>
        /// <param name="mRoles">Pass comma separated Spine User's Role Ids here in this parameter.</param>        
        public DataTable HRMultiEmpList_Utility(string mRoles)
        {
            // Returns one table of employees for every role id in mRoles. The unrestricted and
            // restricted groups of each role are combined in a single UNION ordered by name. A
            // blank mRoles returns null.
            DataSet objDs = new DataSet();
            DataTable table = new DataTable();
            StringBuilder objBuilder = null;
            try
            {
                if (mRoles.Trim() == string.Empty)
                {
                    table = null;
                }
                else
                {
                    BraneBex.GetCommand(ref mCmd1);
                    // Parameters are cleared once and then added in the order the text is written.
                    // For each role that is the unrestricted LIKE and anything SetEmployeeStatus
                    // adds, then the restricted LIKE and anything SetEmployeeStatus adds.
                    mCmd1.Parameters.Clear();

                    string[] strSplit = new string[] { "," };
                    string[] strRoleEmpCode = null;
                    string hrRoles = string.Empty;

                    // The string is trimmed before splitting and each id is trimmed again below,
                    // so " 6, 7 " yields the patterns "%,6,%" and "%,7,%".
                    strRoleEmpCode = mRoles.Trim().Split(strSplit, StringSplitOptions.RemoveEmptyEntries);

                    if (strRoleEmpCode.Length > 0)
                    {                        
                        sb = new StringBuilder();

                        for (int i = 0; i < strRoleEmpCode.Length; i++)
                        {
                            //Employees that are eligible to receive mail for no group (Inclunding null and Empty)
                            sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.email, empinfo.mob_tel, empinfo.webusergroupids ");
                            sb.Append(" FROM empinfo LEFT JOIN empWebpersonalize ");
                            sb.Append(" ON empinfo.emp_code = empWebpersonalize.emp_code ");
                            sb.Append(" WHERE ");
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    sb.Append(" ','+webusergroupids+',' ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                    sb.Append(" CONCAT(',',webusergroupids,',') ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                    sb.Append(" ','||webusergroupids||',' ");
                                    break;
                            }
                            sb.Append(" LIKE ? ");
                            mCmd1.Parameters.Add("@mRoleNoRestrict" + i, OleDbType.VarChar).Value = "%," + strRoleEmpCode[i].Trim() + ",%";

                            // The same unrestricted test as in HREmpList_Utility: all fourteen
                            // columns NULL or all empty.
                            sb.Append(" AND ((RestrictGR IS NULL AND RestrictBR IS NULL AND RestrictDEPT IS NULL AND RestrictDIV IS NULL ");
                            sb.Append(" AND RestrictGRP IS NULL AND RestrictUNIT IS NULL AND RestrictCAT IS NULL ");
                            sb.Append(" AND AllowGR IS NULL AND AllowBR IS NULL AND AllowDEPT IS NULL AND AllowDIV IS NULL ");
                            sb.Append(" AND AllowGRP IS NULL AND AllowUNIT IS NULL AND AllowCAT IS NULL)");
                            sb.Append(" OR ");
                            sb.Append(" (RestrictGR ='' AND RestrictBR ='' AND RestrictDEPT ='' AND RestrictDIV ='' ");
                            sb.Append(" AND RestrictGRP ='' AND RestrictUNIT ='' AND RestrictCAT ='' AND ");
                            sb.Append(" AllowGR ='' AND AllowBR ='' AND AllowDEPT ='' AND AllowDIV ='' AND ");
                            sb.Append(" AllowGRP ='' AND AllowUNIT ='' AND AllowCAT ='')) ");
                            // Called right after this select's conditions, so whatever it appends
                            // belongs to this select and comes before the UNION that follows.
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                            // This joins the two groups of one role; the separator between roles
                            // is added at the end of the loop.
                            sb.Append(" UNION ");
                            sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.email, empinfo.mob_tel, empinfo.webusergroupids ");
                            sb.Append(" FROM empinfo INNER JOIN empWebpersonalize ");
                            sb.Append(" ON empinfo.emp_code = empWebpersonalize.emp_code ");
                            sb.Append(" WHERE ");
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    sb.Append(" ','+webusergroupids+',' ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                    sb.Append(" CONCAT(',',webusergroupids,',') ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                    sb.Append(" ','||webusergroupids||',' ");
                                    break;
                            }
                            sb.Append(" LIKE ? ");
                            mCmd1.Parameters.Add("@mRoleWithRestrict" + i, OleDbType.VarChar).Value = "%," + strRoleEmpCode[i].Trim() + ",%";
                            // The same restricted test as in HREmpList_Utility: some column not
                            // NULL and some column not empty.
                            sb.Append(" AND ((RestrictGR IS NOT NULL OR RestrictBR IS NOT NULL OR RestrictDEPT IS NOT NULL OR RestrictDIV IS NOT NULL ");
                            sb.Append(" OR RestrictGRP IS NOT NULL OR RestrictUNIT IS NOT NULL OR RestrictCAT IS NOT NULL ");
                            sb.Append(" OR AllowGR IS NOT NULL OR AllowBR IS NOT NULL OR AllowDEPT IS NOT NULL OR AllowDIV IS NOT NULL ");
                            sb.Append(" OR AllowGRP IS NOT NULL OR AllowUNIT IS NOT NULL OR AllowCAT IS NOT NULL)");
                            sb.Append(" AND ");

                            sb.Append(" (RestrictGR <>'' OR RestrictBR <>'' OR RestrictDEPT <>'' OR RestrictDIV <>'' ");
                            sb.Append(" OR RestrictGRP <>'' OR RestrictUNIT <>'' OR RestrictCAT <>'' OR ");
                            sb.Append(" AllowGR <>'' OR AllowBR <>'' OR AllowDEPT <>'' OR AllowDIV <>'' OR ");
                            sb.Append(" AllowGRP <>'' OR AllowUNIT <>'' OR AllowCAT <>'')) ");
                            // Again placed at the end of this select so its conditions stay inside
                            // it.
                            GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");
                            
                            if (i + 1 != strRoleEmpCode.Length)
                            {
                                sb.Append(" UNION ");
                            }
                        }
                        // ORDER BY after the last select sorts the whole union result by emp_name.
                        sb.Append(" ORDER BY emp_name ");
                        mCmd1.CommandText = sb.ToString();                        

                        // Only reached when at least one id survives the split; otherwise table
                        // stays the empty one created at the start.
                        table = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                    }
                }

                return table;
            }
            catch (Exception ex)
            {
                table = null;
                return null;
            }
        }

        /// <summary>
        /// This function is meant for Spine User to fetch Notification eligible HR personnel according to passed Role Id Only.
        /// </summary>
        /// <param name="mRole">Pass comma separated Spine User's Role Ids here in this parameter.</param>
        ///  <param name="mUtility">Flag is used to identify whether call is made from Utility or PMS. Restricted and Unrestricted both Hr Personnel are received for Utility.</param>      
        public DataSet RoleBasedEmpList(string mRole, bool mUtility = false, bool isRestrictedHRList = false, string RestrictedHRIDList = "")
        {
            // Returns employees holding any of the role ids in mRole. When isRestrictedHRList is
            // set and RestrictedHRIDList is not empty, those employee codes are excluded from
            // every select. When mUtility is false and some role id exceeds 2, the session's
            // AllowALL and RestrictALL conditions are added.
            DataSet objDs = new DataSet();
            int i = 0;
            StringBuilder objBuilder = null;
            string[] strSplit = new string[] { "," };
            string[] strRoleEmpCode = null;
            try
            {
                strRoleEmpCode = mRole.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);
                BraneBex.GetCommand(ref mCmd1);
                if (strRoleEmpCode.Length > 0)
                {
                    //Code for Notification eligibility
                    objBuilder = new StringBuilder();
                    objBuilder.Remove(0, objBuilder.Length);

                    for (i = 0; i < strRoleEmpCode.Length; i++)
                    {
                        objBuilder.Append(" select emp_t_code, emp_name, email, mob_tel, ");
                        objBuilder.Append(" webusergroupids, emp_code from empinfo where ");
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                objBuilder.Append(" ','+webusergroupids+',' ");
                                break;
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                                objBuilder.Append(" CONCAT(',',webusergroupids,',') ");
                                break;
                            case (int)BraneBex.GetDatabaseType.Oracle:
                                objBuilder.Append(" ','||webusergroupids||',' ");
                                break;
                        }
                        objBuilder.Append(" LIKE ? ");
                        mCmd1.Parameters.Add("@mRole" + i, OleDbType.VarChar).Value = "%," + strRoleEmpCode[i] + ",%";

                        // The exclusion list is trimmed of outer commas and split, so ",12,15,"
                        // becomes "Not in ( ?, ? )" with "12" and "15" bound in that order.
                        if (isRestrictedHRList && RestrictedHRIDList != "")
                        {
                            objBuilder.Append("AND Empinfo.Emp_code Not in ( ");
                            String RestrictHRList = RestrictedHRIDList;
                            RestrictHRList = RestrictHRList.TrimStart(',');
                            RestrictHRList = RestrictHRList.TrimEnd(',');
                            string[] restrictIds = RestrictHRList.Split(',');
                            for (int k = 0; k < restrictIds.Length; k++)
                            {
                                objBuilder.Append(k == 0 ? "?" : ", ?");
                                // Names combine role index and position, such as @restrictId0_1,
                                // so they stay distinct across roles; binding is still positional.
                                mCmd1.Parameters.Add("@restrictId" + i + "_" + k, OleDbType.VarChar).Value = restrictIds[k].Trim();
                            }
                            objBuilder.Append(" )");
                        }

                        //for employees who are not resigned and join date less than current date
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref objBuilder, "1", "empinfo");

                        // UNION goes only between selects.
                        if (i + 1 != strRoleEmpCode.Length)
                        {
                            objBuilder.Append(" UNION ");
                        }
                    }
                }
                if (!mUtility)
                {
                    // Every role id must parse as an integer here; a non-numeric id throws and the
                    // method returns null.
                    if (Array.Exists(strRoleEmpCode, r => Convert.ToInt32(r.Trim()) > 2))
                    {
                        Page page = new Page();
                        // Both session values must be present; each is SQL text and is appended as
                        // it stands.
                        if (page.Session["AllowALL"] != null && page.Session["RestrictALL"] != null)
                        {
                            // Appended once, at the end of the built text, so these conditions
                            // join the last select of the union only.
                            objBuilder.Append(" AND ");
                            objBuilder.Append(Convert.ToString(page.Session["AllowALL"]));
                            objBuilder.Append(" AND ");
                            objBuilder.Append(Convert.ToString(page.Session["RestrictALL"]));
                        }
                    }
                }

                // When mRole held no ids, objBuilder was never created, so this line throws and
                // the method returns null.
                mCmd1.CommandText = objBuilder.ToString();

                
                objDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objDs;
            }
            catch (Exception ex)
            {
                objDs = null;
                return null;
            }
        }

        /// <summary>
        /// This function returns the list of employees having corresponding roles.
        /// </summary>
        /// <param name="hrRoles">Comma separated Role Ids e.g: 6,7.</param>
        /// <returns>DataTable</returns>
        public DataTable GetHR_EmployeeList(string hrRoles)
        {
            // Returns employees with EmpStatus 'A' who hold any of the role ids in hrRoles,
            // ordered by name. When both session values are set, the session's AllowALL and
            // RestrictALL conditions are added to every select. Returns null for blank input or on
            // error.
            DataTable dataTable = new DataTable();

            try
            {
                if (hrRoles.Trim() == string.Empty)
                {
                    dataTable = null;
                }
                else
                {
                    BraneBex.GetCommand(ref mCmd1);

                    // Session values are read through this Page instance's Session property.
                    Page page = new Page();

                    string[] strSplit = new string[] { "," };
                    string[] strRoleEmpCode = null;
                    string hrList = string.Empty;
                    string restrictALL = string.Empty;

                    strRoleEmpCode = hrRoles.Trim().Split(strSplit, StringSplitOptions.RemoveEmptyEntries);

                    if (strRoleEmpCode.Length > 0)
                    {

                        // The shared sb first builds the session fragment, which is copied into
                        // restrictALL before sb is cleared for the query.
                        sb = new StringBuilder();

                        if (page.Session["AllowALL"] != null && page.Session["RestrictALL"] != null)
                        {
                            sb.Append(" AND ");
                            sb.Append(Convert.ToString(page.Session["AllowALL"]));
                            sb.Append(" AND ");
                            sb.Append(Convert.ToString(page.Session["RestrictALL"]));
                            restrictALL = sb.ToString();

                        }

                        // After clearing, the fragment exists only in restrictALL; the parameters
                        // are cleared once before the per-role loop.
                        sb.Clear();
                        mCmd1.Parameters.Clear();
                        for (int i = 0; i < strRoleEmpCode.Length; i++)
                        {
                            sb.Append(" SELECT emp_code, emp_t_code, emp_name, email, mob_tel, webusergroupids ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" WHERE ");
                            switch (BraneBex.GDatabaseType)
                            {
                                case (int)BraneBex.GetDatabaseType.MySQL:
                                    sb.Append(" ','+webusergroupids+',' ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.SqlServer:
                                    sb.Append(" CONCAT(',',webusergroupids,',') ");
                                    break;
                                case (int)BraneBex.GetDatabaseType.Oracle:
                                    sb.Append(" ','||webusergroupids||',' ");
                                    break;
                            }
                            sb.Append(" LIKE ? ");
                            // Each id is trimmed, so "6, 7" gives "%,6,%" and "%,7,%".
                            mCmd1.Parameters.Add("@hrRole" + i, OleDbType.VarChar).Value = "%," + strRoleEmpCode[i].Trim() + ",%";
                            // Only rows with EmpStatus 'A' are kept; join and resignation dates
                            // are not checked here.
                            sb.Append(" AND empinfo.EmpStatus = 'A' ");
                            // The fragment is added to each select, so it applies to every role;
                            // it is empty when either session value is missing.
                            sb.Append(restrictALL);

                            if (i + 1 != strRoleEmpCode.Length)
                            {
                                sb.Append(" UNION ");
                            }
                        }
                        // Sorts the full union result rather than the last select alone.
                        sb.Append(" ORDER BY emp_name ");
                        mCmd1.CommandText = sb.ToString();

                        dataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                    }
                }                
                return dataTable;
            }
            catch (Exception ex)
            {                
                dataTable = null;
                return null;
            }
        }
    }
}
