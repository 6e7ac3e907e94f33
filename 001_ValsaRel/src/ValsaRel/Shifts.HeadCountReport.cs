/*
 * Builds and runs the shift reporting queries for a date and loads the master lookup lists that
 * drive their filters. Each method builds SQL text in the shared sb builder and gets the shared
 * mCmd1 command through BraneBex.GetCommand. It binds any dates as positional parameters, runs the
 * query through objDB and converts the result with GlobalFunctions.getDataTable. Caller-supplied
 * fragments, such as the grouping column and filter conditions, are spliced into the text as
 * given, so they must already be valid SQL for the active database. The two report methods return
 * null on any failure, while the master-data loader lets exceptions reach its caller.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using PelriZa;
using SpineWorkFlow;
using WebConnection;
using TorriTix;
using Microsoft.VisualBasic;
using System.Data.Odbc;

namespace ValsaRel
{
    public partial class Shifts
    {



        public string ShiftCode { get; set; }




        // Head count per shift on a date, grouped by the given master field
        public DataTable GetMasterWiseHeadCoutShiftRpt(string basedOn, DateTime ForDate, string FilterCondtn)
        {
            try
            {
                // The command object is shared instance state, so its parameters are cleared
                // further down before binding, because an earlier call on the same instance may
                // have left some on it.
                BraneBex.GetCommand(ref mCmd1);
                DataTable dt = null;
                sb = new StringBuilder();

                sb.Append(" SELECT ");
                // basedOn is selected, grouped and ordered by, so it must be one column expression
                // qualified by its table, such as empdept.deptname; the MySQL ordering below
                // depends on that dot.
                sb.Append(basedOn);

                sb.Append(", COUNT(Empinfo.emp_code) EmpCount,shiftcode ");
                sb.Append(" FROM empinfo ");
                sb.Append(" INNER JOIN ShiftTrans on empinfo.emp_code = ShiftTrans.emp_code ");
                sb.Append(" INNER JOIN Shifts on ShiftTrans.shiftId = Shifts.ShiftId ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster ON empinfo.divisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");


                // This is the first of two markers, and both are bound to ForDate below, in the
                // order they appear in the text.
                sb.Append(" WHERE ShiftTrans.DT = ? ");


                // FilterCondtn is appended straight after the WHERE conditions of each half of the
                // UNION, so it has to be empty or start with AND. It may use any of the master
                // tables, since both halves join them the same way.
                if (FilterCondtn != "")
                {
                    sb.Append(FilterCondtn);
                }
                // Grouping by shift code and then the master field gives one row per shift per
                // master value, for example one count for shift G in one department and another
                // for shift N in the same department.
                sb.Append(" Group by shiftcode, " + basedOn);

                // employees without a shift on that date
                sb.Append(" UNION ");
                sb.Append(" SELECT ");
                sb.Append(basedOn);
                // The literal stands in the shiftcode column because UNION matches columns by
                // position. Employees with no ShiftTrans row on the date are counted under the
                // label Out Of Shift.
                sb.Append(" ,COUNT(Empinfo.emp_code) EmpCount,'Out Of Shift' ");

                sb.Append(" FROM empinfo ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster ON empinfo.divisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                sb.Append(" WHERE Empinfo.Emp_code not in ( ");
                sb.Append(" SELECT Emp_code FROM ShiftTrans WHERE DT = ? )  ");


                // Only the unassigned half is limited to EmpStatus 'A'; the assigned half counts
                // anyone who has a ShiftTrans row on the date.
                sb.Append(" AND EmpInfo.EmpStatus='A' ");

                if (FilterCondtn != "")
                {
                    sb.Append(FilterCondtn);
                }

                sb.Append(" GROUP BY " + basedOn);
                sb.Append(" ORDER BY ");

                // SQL Server takes the qualified basedOn as written, while MySQL gets only the
                // part after the first dot, so empdept.deptname becomes deptname, the unqualified
                // column name the UNION produces.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(basedOn);
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        string[] vArr = null;
                        string[] stringSeparators = new string[] { "." };

                        // A basedOn without a dot leaves a single element, so vArr[1] throws and
                        // the method returns null.
                        vArr = basedOn.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                        sb.Append(vArr[1]);
                        break;
                }
                sb.Append(",ShiftCode ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OLE DB binds ? markers by position, not by name, so the two parameters are added
                // in text order; both carry the same date.
                mCmd1.Parameters.Add("@Dt1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@Dt2", OleDbType.DBDate);
                mCmd1.Parameters["@Dt1"].Value = ForDate;
                mCmd1.Parameters["@Dt2"].Value = ForDate;

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;

            }

            catch (Exception ex)
            {
                string msg = ex.Message;
                // Any failure ends with a null table instead of an exception, so callers must test
                // for null.
                return null;
            }
        }




        /// <summary>
        /// Lists employees who have no ShiftTrans row on any date, optionally limited to the
        /// employees one approver handles. pFilter is appended directly after the NOT IN condition,
        /// so it must be empty or start with AND. When mICalfrom is "hod", only employees for whom
        /// AprEmpCode is recorded as approver at a level other than 1 are kept; AprEmpCode is an
        /// int and goes into the text as digits. Returns null on any failure.
        /// </summary>
        public DataTable GetListOfEmpWhoseShiftNotAssigned(string pFilter, int AprEmpCode, string mICalfrom)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                DataTable dt = null;
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();
                sb.Append(" select emp_t_code, emp_name, gr_code , br_code, dept  from empinfo ");
                sb.Append(" where emp_code not in ( select distinct emp_code from shifttrans ) ");
                sb.Append(pFilter);

                if (mICalfrom == "hod")
                {
                    sb.Append(" and empinfo.emp_code in ( select empinfo.emp_code ");
                    sb.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ");
                    sb.Append(AprEmpCode);
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    sb.Append(")");
                }


                // Status and checker conditions are added after the optional approver clause and
                // before ORDER BY, which has to stay last in the text.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));


                sb.Append(" order by emp_t_code ");
                mCmd1.CommandText = sb.ToString();


                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;

            }

            catch (Exception ex)
            {
                string msg = ex.Message;
                return null;
            }
        }




        /// <summary>
        /// Loads five lookup tables (groups, units, categories, divisions and designations) into
        /// one DataSet, one query each through the same command and builder. Each table is renamed
        /// after its source table so callers can pick it by name, for example ds.Tables["EmpUnit"].
        /// sb is cleared before every query because the builder is reused; without that the SELECTs
        /// would run together. Unlike the report methods, a failure goes on to the caller instead
        /// of producing null.
        /// </summary>
        public DataSet GetEmployeeMasterData()
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();

            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandType = CommandType.Text;

                sb.Clear();

                sb.Append("select GroupID, GroupName from EmpGroup");

                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "EmpGroup";
                ds.Tables.Add(dt);

                sb.Clear();

                sb.Append("select UnitID, UnitName from EmpUnit");

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "EmpUnit";
                ds.Tables.Add(dt);

                sb.Clear();

                sb.Append("select CategoryID, CategoryName from EmpCategory");

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "EmpCategory";
                ds.Tables.Add(dt);

                sb.Clear();

                sb.Append("select DivisionId, DivisionName from DivisionMaster");

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "DivisionMaster";
                ds.Tables.Add(dt);


                sb.Clear();
                sb.Append("select DesigId, DesigName from DesigMaster");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dt.TableName = "DesigMaster";
                ds.Tables.Add(dt);

                return ds;

            }

            catch (Exception ex)
            {

                throw ex;
            }
        }

    }
}
