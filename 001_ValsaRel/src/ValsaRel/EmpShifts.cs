/*
 * Maintains and reads the shifts assigned directly to an employee, apart from the shifts the
 * employee gets through an attendance group. SaveData replaces an employee's EmpShifts rows from
 * the comma-separated ShiftMapped list inside one transaction. GetData binds an employee list with
 * attendance group names to a SqlDataSource. The two GetShiftsData overloads return the same shift
 * list, either through a SqlDataSource or as a DataTable. Every method runs through the objDB
 * built from mProvider in the constructor and writes its SQL into the sb field, always starting
 * from a new or cleared builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using WebConnection;
using PelriZa.Factory;
using PelriZa.Interface;

namespace ValsaRel
{
    public class EmpShifts
    {
        public int emp_code { get; set; }
        public int ShiftId { get; set; }
        /// <summary>
        /// Comma-separated shift ids, read only by SaveData; empty entries are dropped, so "3,,7,"
        /// yields the ids 3 and 7.
        /// </summary>
        public String ShiftMapped { get; set; }
        //Declare variables global

        OleDbCommand mCmd = null;
        System.Data.DataTable dt = null;
        System.Data.DataSet ds = null;
        System.Data.Common.DbDataReader dr = null;
        public Exception ex = null;
        IDatabase objDB = null;
        /// <summary>
        /// The same string is handed to the factory and assigned as SqlDataSource.ConnectionString
        /// in GetData and GetShiftsData.
        /// </summary>
        String mProvider = "";
        System.Text.StringBuilder sb;
        public EmpShifts(String mProvider)
        {
            this.mProvider = mProvider;
            this.objDB = GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Deletes all rows for emp_code, then inserts one row per listed id, all between
        /// BeginTrans and CommitTrans. Any exception rolls back, keeps the previous mapping and
        /// returns false, for example a non-numeric id at Convert.ToInt32 or a null ShiftMapped at
        /// Split. An empty ShiftMapped deletes the rows and inserts nothing, which clears the
        /// mapping.
        /// </summary>
        public Boolean SaveData()
        {
            sb = new System.Text.StringBuilder();
            String[] strs = new String[] { "," };
            try
            {
                // GetCommand supplies mCmd, which here only carries the SQL text and the parameter
                // list handed to objDB.ExecTrans.
                BraneBex.GetCommand(ref mCmd);
                objDB.BeginTrans();

                sb.Clear();
                // The delete runs before the inserts, so afterwards the table holds exactly the
                // listed ids rather than old ids plus new ones.
                sb.Append(" Delete from EmpShifts Where emp_code=? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters["@emp_code"].Value = emp_code;
                objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                sb.Remove(0, sb.Length);

                sb.Append(" Insert into EmpShifts (emp_code,ShiftId)");
                sb.Append(" Values (? ,?)");

                mCmd.CommandText = sb.ToString();
                // Placeholders are positional (?), so emp_code must be added before ShiftId to
                // match the Values order.
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters.Add("@ShiftId", OleDbType.Integer);
                String[] ShiftMapping = ShiftMapped.Split(strs, StringSplitOptions.RemoveEmptyEntries);
                // Each pass reuses the same command text and parameter objects and changes only
                // their values: "5,9" gives two ExecTrans calls, (emp_code,5) and then
                // (emp_code,9).
                for (int i = 0; i < ShiftMapping.Length; i++)
                {
                    mCmd.Parameters["@emp_code"].Value = emp_code;
                    mCmd.Parameters["@ShiftId"].Value = Convert.ToInt32(ShiftMapping[i]);
                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Configures mSqlDataSource1 to list employees with their attendance group. Returns true
        /// once the data source is set up and false on any exception.
        /// </summary>
        public Boolean GetData(ref SqlDataSource mSqlDataSource1,String mGroupId, String mFilter, String strEmpStatus)
        {
            try {
                sb = new System.Text.StringBuilder();
                mSqlDataSource1.SelectParameters.Clear();
                sb.Append("Select EmpInfo.Emp_Code, EmpInfo.Emp_T_Code, EmpInfo.Emp_Name, AttenGroupMaster.AttenGroupId, AttenGroupMaster.AttenGroupName ");
                sb.Append("From EmpInfo Left Join EmpAttenGroup ON EmpInfo.Emp_Code=EmpAttenGroup.Emp_code ");
                sb.Append(" Left Join AttenGroupMaster ON AttenGroupMaster.AttenGroupId=EmpAttenGroup.AttenGroupId  ");
                // WHERE 1=1 lets every later clause, including mFilter and whatever
                // SetEmployeeStatus adds, begin with And.
                sb.Append(" WHERE 1=1  ");
                // "All" adds no group condition. "" keeps only employees for whom the left join
                // found no group. Any other value, such as "4", keeps AttenGroupId = 4 through a
                // bound Int32 parameter.
                if (mGroupId != "All")
                {
                    if (mGroupId == "")
                    {
                        sb.Append("  And EmpAttenGroup.AttenGroupId IS NULL ");
                    }
                    else if (mGroupId != "")
                    {
                        sb.Append("  And EmpAttenGroup.AttenGroupId = ?");
                        mSqlDataSource1.SelectParameters.Add("@AttenGroupId", DbType.Int32, mGroupId);
                    }
                }
                sb.Append(mFilter);
                TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");
                // sb and the data source are passed by ref, so this call can extend the WHERE
                // clause and its parameters; it must stay before the ORDER BY is appended.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
  
                sb.Append(" Order by empinfo.Emp_Name ");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Lists every shift not supplied by the employee's attendance group. The left join to the
        /// employee's own EmpShifts rows leaves EmpShifts.emp_code filled for directly mapped
        /// shifts and null for the rest. For example, shifts 1, 2 and 3, with shift 2 from the
        /// group and shift 3 mapped directly, give rows 1 (null) and 3 (emp_code).
        /// </summary>
        public void GetShiftsData(ref SqlDataSource mSqlDataSource1, int emp_code)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" Select	Shifts.ShiftId,Shifts.ShiftCode, Shifts.intime, Shifts.outtime, Shifts.nshiftcutoff, EmpShifts.emp_code ");
                        sb.Append(" From	Shifts ");
                        sb.Append(" Left Join (Select * From	EmpShifts Where emp_code = ?) EmpShifts On EmpShifts.ShiftId = Shifts.ShiftId ");
                        sb.Append(" Where	Shifts.ShiftId Not In (Select	ShiftId From	AttenGroupShifts ");
                        sb.Append(" Inner Join EmpAttenGroup On EmpAttenGroup.AttenGroupId = AttenGroupShifts.AttenGroupId ");
                        sb.Append(" Where	EmpAttenGroup.emp_code = ? ) Order	By Shifts.ShiftId");
                        break;
                }
                mSqlDataSource1.SelectParameters.Clear();
                // The query has two ? markers, both standing for the employee code, so the same
                // value is added twice under different names; only their order matters.
                mSqlDataSource1.SelectParameters.Add("@emp_code", TypeCode.Int32, emp_code.ToString());
                mSqlDataSource1.SelectParameters.Add("@emp_code1", TypeCode.Int32, emp_code.ToString());
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs the same shift query as the SqlDataSource overload and returns the first table. On
        /// an exception it returns the first table if one was loaded, otherwise a new empty
        /// DataTable.
        /// </summary>
        public DataTable GetShiftsData(int emp_code)
        {
            ds = new DataSet();
            sb = new System.Text.StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd);
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" Select	Shifts.ShiftId,Shifts.ShiftCode, Shifts.intime, Shifts.outtime, Shifts.nshiftcutoff, EmpShifts.emp_code ");
                        sb.Append(" From	Shifts ");
                        sb.Append(" Left Join (Select * From	EmpShifts Where emp_code = ?) EmpShifts On EmpShifts.ShiftId = Shifts.ShiftId ");
                        sb.Append(" Where	Shifts.ShiftId Not In (Select	ShiftId From	AttenGroupShifts ");
                        sb.Append(" Inner Join EmpAttenGroup On EmpAttenGroup.AttenGroupId = AttenGroupShifts.AttenGroupId ");
                        sb.Append(" Where	EmpAttenGroup.emp_code = ? ) Order	By Shifts.ShiftId");
                        break;
                }

                mCmd.CommandText = Convert.ToString(sb);
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd.Parameters["@emp_code"].Value = emp_code;
                mCmd.Parameters.Add("@emp_code1", OleDbType.Integer);
                mCmd.Parameters["@emp_code1"].Value = emp_code;
                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            }
        }
    }
}
