/*
 * Keeps attendance groups in AttenGroupMaster, and each employee's group with its overtime and CO
 * plus flags in EmpAttenGroup. A caller sets the public properties and then calls one method. That
 * method rebuilds the shared sb and mCmd fields into a statement with positional ? placeholders
 * and hands the text and parameters to the objDB handle made in the constructor. Readers land in
 * the shared dr field and are closed in finally blocks. Each method turns an exception into a
 * bool, a zero or a partly set SqlDataSource, and the Exception itself is discarded.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using TorriTix;
using System.Text;
using PelriZa;
using WebConnection;

namespace ValsaRel
{
    /// <summary>
    /// One instance serves both tables: AttenGroupId keys the group methods and Emp_Code keys the
    /// EmpAttenGroup methods, so values left by an earlier call are still in place for the next
    /// one.
    /// </summary>
    public class AttenGroupMaster
    {
        #region Declaration

        /// <summary>
        /// Created anew at the start of every statement-building method, so no SQL text carries
        /// over between calls.
        /// </summary>
        StringBuilder sb;

        /// <summary>
        /// A value of 0 makes SaveAttenGroupMaster insert a new group; any other value updates the
        /// group with that id.
        /// </summary>
        public int AttenGroupId { get; set; }
        public string AttenGroupName { get; set; }
        /// <summary>
        /// Values of 0 or below are saved as NULL, and a NULL read back by FillAttenGroupMaster
        /// becomes 0 again; the same holds for HalfDayHrs.
        /// </summary>
        public decimal FullDayHrs { get; set; }
        public decimal HalfDayHrs { get; set; }
        /// <summary>
        /// Passed to the parameter unchanged and read back with Convert.ToString, which turns a
        /// NULL column into an empty string.
        /// </summary>
        public string ConvLeaveType { get; set; }
        /// <summary>
        /// Stored as text in EmpAttenGroup by SaveEmpAttenGroup and read back by FillEmpAttenGroup,
        /// as is OTAllow.
        /// </summary>
        public string COPlusAllow { get; set; }
        public string OTAllow { get; set; }
        /// <summary>
        /// Key for every EmpAttenGroup method; each of them filters on emp_code with this value.
        /// </summary>
        public int Emp_Code { get; set; }

        /// <summary>
        /// Filled by BraneBex.GetCommand before each use; its parameter list is cleared every time
        /// because the same object serves all methods.
        /// </summary>
        OleDbCommand mCmd = null;
        DataTable dt = null;
        DataSet ds = null;
        /// <summary>
        /// Shared reader; each reading method closes it inside the try and again in finally if an
        /// exception left it open.
        /// </summary>
        System.Data.Common.DbDataReader dr = null;
        private PelriZa.Interface.IDatabase objDB = null;
        /// <summary>
        /// Given to the factory and also used directly as the ConnectionString of the SqlDataSource
        /// objects filled below.
        /// </summary>
        private string mProvider = "";
        public Exception ex = null;
        #endregion Declaration

        /// <summary>
        /// The database handle is created once here and reused by every method; nothing else in the
        /// class assigns objDB.
        /// </summary>
        public AttenGroupMaster(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Chooses insert or update by AttenGroupId and reports success as true; any exception,
        /// including one from the id lookup, gives false.
        /// </summary>
        public bool SaveAttenGroupMaster()
        {
            try
            {

                sb = new StringBuilder();
                if (AttenGroupId == 0)
                {
                    sb.Append(" INSERT INTO AttenGroupMaster ");
                    // AttenGroupId is listed last so the insert's placeholders follow the same
                    // order as the update, where the id sits in the WHERE clause; one set of
                    // parameters then fits both statements.
                    sb.Append(" (AttenGroupName,FullDayHrs,HalfDayHrs,ConvLeaveType,AttenGroupId) ");
                    sb.Append(" VALUES (?, ?, ?, ?, ?) ");
                    // The new id from DbCommon.GetMaxID is stored on the property before the
                    // insert runs, so after a true result the caller can read it; after a false
                    // result the property still holds it.
                    AttenGroupId = DbCommon.GetMaxID("AttenGroupMaster", "AttenGroupId", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE AttenGroupMaster SET");
                    sb.Append(" AttenGroupName=?,FullDayHrs=?,HalfDayHrs=?,ConvLeaveType=? ");
                    sb.Append(" WHERE AttenGroupId=? ");                                   

                }
                BraneBex.GetCommand(ref mCmd);
                mCmd.CommandText = sb.ToString();
                // OleDb binds ? by position, not by name, so the five Add calls below must follow
                // the placeholder order: name, full-day hours, half-day hours, leave type, id.
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupName", System.Data.OleDb.OleDbType.VarChar);
                mCmd.Parameters.Add("@FullDayHrs", System.Data.OleDb.OleDbType.Decimal);
                mCmd.Parameters.Add("@HalfDayHrs", System.Data.OleDb.OleDbType.Decimal);
                mCmd.Parameters.Add("@ConvLeaveType", System.Data.OleDb.OleDbType.VarChar);
                mCmd.Parameters["@ConvLeaveType"].IsNullable = true;
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@FullDayHrs"].IsNullable = true;
                mCmd.Parameters["@HalfDayHrs"].IsNullable = true;
                mCmd.Parameters["@AttenGroupName"].Value = AttenGroupName;
                // Example: 8.5 is saved as 8.5, while 0 or -1 is saved as NULL; the cast to object
                // lets both branches of the conditional share one type.
                mCmd.Parameters["@FullDayHrs"].Value = FullDayHrs > 0 ? FullDayHrs : (object)DBNull.Value; 
                mCmd.Parameters["@HalfDayHrs"].Value = HalfDayHrs > 0 ? HalfDayHrs : (object)DBNull.Value;
                mCmd.Parameters["@ConvLeaveType"].Value = ConvLeaveType;
                mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                objDB.ExecNonQuery(mCmd.CommandText, mCmd.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reports whether any employee row in EmpAttenGroup names AttenGroupId. An exception gives
        /// true, so a failed check reads as "in use" rather than "free".
        /// </summary>
        public bool CheckAttenGroupExits()
        {
            BraneBex.GetCommand(ref mCmd);
            sb = new StringBuilder();
            DataTable pDTab = new DataTable(); 
            try
            {
                sb.Append(" Select AttenGroupId from EmpAttenGroup where attenGroupId=?  ");
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@attenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@attenGroupId"].Value = AttenGroupId;
                mCmd.CommandText = sb.ToString();
                pDTab = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters));
                // A null table from getDataTable counts as no rows and gives false.
                return pDTab?.Rows.Count> 0? true : false;
            }
            catch (Exception )
            {
                return true;
            }
        }
        /// <summary>
        /// Removes only the AttenGroupMaster row; EmpAttenGroup rows that name the group are not
        /// touched, and CheckAttenGroupExits reports whether such rows exist.
        /// </summary>
        public  bool DeleteAttenGroupMaster()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" Delete From AttenGroupMaster ");
                sb.Append(" WHERE AttenGroupId=?  ");
              
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer).Value = AttenGroupId;
                objDB.ExecNonQuery(mCmd.CommandText, mCmd.Parameters);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Points a SqlDataSource at the full group list sorted by name, optionally with a leading
        /// blank row. For a database type not listed in the switch the builder stays empty and
        /// SelectCommand becomes an empty string; exceptions are swallowed and leave the data
        /// source as far as it was set.
        /// </summary>
        public void FillAttenGroupMaster(ref SqlDataSource mSqlDataSource1, bool AddEmptyValue = false)
        {
            try
            {
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // The blank row has id 0, an empty name and zero hours, giving the same
                        // five columns as the real query so UNION ALL accepts it.
                        if (AddEmptyValue)
                        {
                            sb.Append(" SELECT 0 AttenGroupId,''  AttenGroupName,0 FullDayHrs,0 HalfDayHrs,null ConvLeaveType ");
                            sb.Append(" UNION ALL ");
                        }
                        sb.Append(" SELECT AttenGroupId,AttenGroupName,FullDayHrs,HalfDayHrs,ConvLeaveType ");
                        sb.Append(" FROM AttenGroupMaster ");
                        // This ORDER BY follows the UNION ALL, so it sorts the blank row by its
                        // empty name together with the real rows instead of pinning it first.
                        sb.Append(" ORDER BY AttenGroupName ");
                        break;

                    case (int)BraneBex.GetDatabaseType.Oracle:
                        if (AddEmptyValue)
                        {
                            // Oracle needs FROM DUAL for a SELECT of constants; apart from that
                            // this branch builds the same query.
                            sb.Append(" SELECT 0 AttenGroupId,''  AttenGroupName,0 FullDayHrs,0 HalfDayHrs,null ConvLeaveType FROM DUAL ");
                            sb.Append(" UNION ALL ");
                        }
                        sb.Append(" SELECT AttenGroupId,AttenGroupName,FullDayHrs,HalfDayHrs,ConvLeaveType ");
                        sb.Append(" FROM AttenGroupMaster ");
                        sb.Append(" ORDER BY AttenGroupName ");
                        break;
                }
                // The query has no placeholders, so parameters left from an earlier use of the
                // same data source are removed.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the group named by AttenGroupId into the properties. A missing row still returns
        /// true and leaves the properties as they were, so the result does not tell "not found"
        /// from "found".
        /// </summary>
        public  bool FillAttenGroupMaster()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" SELECT AttenGroupId,AttenGroupName,FullDayHrs,HalfDayHrs,ConvLeaveType ");
                sb.Append(" FROM AttenGroupMaster ");
                sb.Append(" WHERE AttenGroupId = ? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer).Value = AttenGroupId;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        AttenGroupName = Convert.ToString(dr["AttenGroupName"]);
                        // Conversion.Val reads the leading number of the string: "7.5" gives 7.5,
                        // and a NULL, which Convert.ToString turns into "", gives 0.
                        FullDayHrs = Convert.ToDecimal(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["FullDayHrs"])));
                        HalfDayHrs = Convert.ToDecimal(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["HalfDayHrs"])));
                        ConvLeaveType = Convert.ToString(dr["ConvLeaveType"]);

                    }
                    // Closed here on the normal path; the finally block closes it only if an
                    // exception struck before this line.
                    dr.Close();
                }

                return true;
            }
            catch (Exception)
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
        /// True when a group with a different id already has the name in AttenGroupName. Example:
        /// renaming group 3 to "Night" while group 5 is "Night" gives true; saving group 3 under
        /// its own name gives false. An exception gives false.
        /// </summary>
        public bool CheckAttenGroupExist()
        {
            bool blnRes = false;
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" SELECT AttenGroupId ");
                sb.Append(" FROM AttenGroupMaster ");
                sb.Append(" WHERE AttenGroupId <> ?  and AttenGroupName=? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                // Id first and name second, the order of the two ? in the WHERE clause.
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer).Value = AttenGroupId;
                mCmd.Parameters.Add("@AttenGroupName", System.Data.OleDb.OleDbType.VarChar).Value = AttenGroupName;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        blnRes = true;
                    }
                    dr.Close();
                }
                return blnRes;
            }
            catch (Exception)
            {
                return blnRes;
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
        /// Points a SqlDataSource at employees and their group rows, joined with LEFT JOIN so
        /// unassigned employees appear with NULL group columns. mGroupId "All" keeps everyone, ""
        /// keeps only the unassigned, and any other value keeps one group. Returns false on an
        /// exception.
        /// </summary>
        public  bool  getEmpAttendanceGroup(ref SqlDataSource mSqlDataSource1, string mGroupId, string mFilter, string strEmpStatus)
        {
            try
            {
                sb = new StringBuilder();
                mSqlDataSource1.SelectParameters.Clear();
                sb.Append("Select empinfo.Emp_Code, EmpInfo.Emp_T_Code, EmpInfo.Emp_Name, AttenGroupId,OTAllow,COPlusAllow ");
                sb.Append("From EmpInfo Left Join EmpAttenGroup ON EmpInfo.Emp_Code=EmpAttenGroup.Emp_code ");
                sb.Append(" WHERE 1=1  ");
                if (mGroupId != "All")
                {
                    if (mGroupId == "")
                    {
                        // An employee with no EmpAttenGroup row gets NULL from the LEFT JOIN,
                        // which this condition selects.
                        sb.Append("  And EmpAttenGroup.AttenGroupId IS NULL ");
                    }
                    else if (mGroupId != "")
                    { 
                        sb.Append("  And EmpAttenGroup.AttenGroupId = ?");
                        // The value binds to the single ? just appended; mGroupId must be numeric
                        // text for the Int32 parameter.
                        mSqlDataSource1.SelectParameters.Add("@TravelRequestGroupId", System.Data.DbType.Int32, mGroupId);
                    }

                }
                // mFilter is raw SQL appended after the WHERE 1=1 base, so it must begin with its
                // own AND; any ? inside it would need a parameter added at the matching position.
                sb.Append(mFilter);
                TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");
                // Receives both the data source and the builder by reference after the group
                // condition, so whatever it appends comes after that condition in placeholder
                // order.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Order by empinfo.emp_t_code");

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps one EmpAttenGroup row per employee: an update when CheckEmpAttenGroupExist finds a
        /// row for Emp_Code, otherwise an insert. An exception inside the check counts as "no row",
        /// so an insert is tried. Returns false on any exception here.
        /// </summary>
        public  bool SaveEmpAttenGroup()
        {
            try
            {
                if (CheckEmpAttenGroupExist() == false)
                {
                    // sb is created only after the check returns, because CheckEmpAttenGroupExist
                    // itself rebuilds sb and mCmd.
                    sb = new StringBuilder();
                    sb.Append(" INSERT INTO EmpAttenGroup ");
                    sb.Append(" (AttenGroupId,COPlusAllow,OTAllow,emp_code) ");
                    // emp_code comes last in the insert, as in the update's WHERE, so the four
                    // parameters added below in one order fit both statements.
                    sb.Append(" VALUES (?, ?, ?, ?) ");
                }
                else
                {
                    sb = new StringBuilder();
                    sb.Append(" UPDATE EmpAttenGroup SET");
                    sb.Append(" AttenGroupId=?,COPlusAllow=?,OTAllow=? ");
                    sb.Append(" WHERE emp_code=? ");
                }

                BraneBex.GetCommand(ref mCmd);
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters.Add("@COPlusAllow", System.Data.OleDb.OleDbType.VarChar);
                mCmd.Parameters.Add("@OTAllow", System.Data.OleDb.OleDbType.VarChar);
                mCmd.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                mCmd.Parameters["@COPlusAllow"].Value = COPlusAllow;
                mCmd.Parameters["@OTAllow"].Value = OTAllow;
                mCmd.Parameters["@emp_code"].Value = Emp_Code;
                objDB.ExecNonQuery(mCmd.CommandText, mCmd.Parameters);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Loads AttenGroupId, COPlusAllow and OTAllow for Emp_Code; with no row the properties
        /// keep their values and the result is still true.
        /// </summary>
        public  bool FillEmpAttenGroup()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" SELECT AttenGroupId,COPlusAllow,OTAllow,emp_code ");
                sb.Append(" FROM EmpAttenGroup ");
                sb.Append(" WHERE emp_code = ? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = Emp_Code;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // A NULL group id becomes "" and then 0 through Conversion.Val.
                        AttenGroupId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["AttenGroupId"])));
                        COPlusAllow = Convert.ToString(dr["COPlusAllow"]);
                        OTAllow = Convert.ToString(dr["OTAllow"]);
                    }
                    dr.Close();
                }
                return true;
            }
            catch (Exception )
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
        /// True only when the reader has a row for Emp_Code; an exception gives false.
        /// </summary>
        public bool CheckEmpAttenGroupExist()
        {
            bool blnRes = false;
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                sb.Append(" SELECT AttenGroupId ");
                sb.Append(" FROM EmpAttenGroup ");
                sb.Append(" WHERE emp_code = ? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = Emp_Code;
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        blnRes = true;
                    }
                    dr.Close();
                }
                return blnRes;
            }
            catch (Exception )
            {
                return blnRes;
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
        /// Removes the employee's assignment; when none exists nothing is deleted and the result is
        /// still true.
        /// </summary>
        public  bool DeleteEmpAttenGroup()
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" Delete From EmpAttenGroup ");
                sb.Append(" Where emp_code=? ");
                BraneBex.GetCommand(ref mCmd);
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@emp_code"].Value = Emp_Code;
                objDB.ExecNonQuery(mCmd.CommandText, mCmd.Parameters);
                return true;
            }
            catch(Exception )
                {                
                return false;
                }
        }
        /// <summary>
        /// Finds a group id by name, returning 0 when no group matches or an exception occurs; a
        /// null pAttenGroupName also gives 0, because its ToLower call throws inside the try.
        /// </summary>
        public int GetEmpAttenGroupID(string pAttenGroupName)
        {
            int mResult = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT AttenGroupId FROM AttenGroupMaster ");
                        sb.Append(" WHERE AttenGroupName=? ");
                        break;

                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT AttenGroupId FROM AttenGroupMaster ");
                        // Only the Oracle branch lowers the stored name, so there a stored "NIGHT"
                        // matches "Night" passed in; on the other databases the lowercased "night"
                        // is compared with the stored name as it is, and the outcome depends on
                        // that column's comparison rules.
                        sb.Append(" WHERE lower(AttenGroupName)=? ");
                        break;
                }

                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupName", System.Data.OleDb.OleDbType.VarChar).Value = pAttenGroupName.ToLower();
                dr = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // When several groups share the name, only the first row read is returned.
                        mResult = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["AttenGroupId"])));
                    }
                    dr.Close();
                }
                return mResult;
            }
            catch (Exception)
            {
                return mResult;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }
    }

}
