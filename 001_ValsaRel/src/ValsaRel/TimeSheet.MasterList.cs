/*
 * Records timesheet entry rows, keeps per-day project totals in step with them, and reads entries
 * back for editing, grids and reports. A save or delete writes the TimeSheetMastList row and then
 * upserts the matching DayWisePropSum row through UpdateTimeSheetSingleProject, all inside one
 * objDB transaction, so both commit or both roll back. The methods share the class's sb builder,
 * the mCmd1 command and the entry fields (SrNo, SheetMastId, ProjId, EffectiveDt, emp_code,
 * TotalworkHrs). Deletion depends on getTimeSheetMastListDetails running first to load those
 * fields. Saving expects the caller to have set them, including TotalworkHrs. Every method catches
 * its own exceptions and signals failure through null, false or zero.
 */
using WebConnection;
using TorriTix;
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Text;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class TimeSheet
    {
        /// <summary>
        /// Returns the Dt values of DailyAtten rows for one employee within an inclusive date range
        /// where either DAType1 or DAType2 holds one of five listed codes. Any exception is
        /// swallowed and the method returns null, so callers must test for null before using the
        /// table.
        /// </summary>
        public DataTable getDATypeHoliday(int mEmpCode, DateTime mFromDate, DateTime mToDate)
        {
            sb = new StringBuilder();
            DataTable dtbl = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // OleDb placeholders are positional, so the parameters below must be added in the
                // same order as the "?" marks: from date, to date, then employee code.
                sb.Append(" Select Dt from DailyAtten where ");
                sb.Append(" (DAType1='DP' or DAType1='WOP' or DAType1='PHP' or DAType1='OD' or DAType1='CO+' or ");
                sb.Append("  DAType2='DP' or DAType2='WOP' or DAType2='PHP' or DAType2='OD' or DAType2='CO+') ");
                sb.Append(" and Dt>=? and Dt<=? and emp_code=?");
                mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                mCmd1.Parameters.Add("@todt", OleDbType.Date);
                mCmd1.Parameters.Add("@Ecode", OleDbType.Integer);

                mCmd1.Parameters["@fromdt"].Value = mFromDate;
                mCmd1.Parameters["@todt"].Value = mToDate;
                mCmd1.Parameters["@Ecode"].Value = mEmpCode;

                mCmd1.CommandText = sb.ToString(); 
                // mCmd1 only carries the text and parameters here; objDB runs them and the first
                // table of the returned set is taken.
                dtbl = TorriTix.GlobalFunctions.getDataTable (objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                
            }
            catch (Exception ex)
            {
                dtbl = null;
                return null;
            }
            return dtbl;
        }

        /// <summary>
        /// Inserts or updates one TimeSheetMastList row from the class fields, then brings the
        /// DayWisePropSum total for that employee, sheet, project and date up to date in the same
        /// transaction. Returns true only when everything committed.
        /// </summary>
        public bool saveTimeSheetMastList()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Remove(0, sb.Length);
                // SrNo is passed through Conversion.Val, so a zero or a non-numeric value means a
                // new row and chooses INSERT; any other value chooses UPDATE keyed on SheetMastId,
                // ProjId and SrNo.
                if (Conversion.Val(Convert.ToString(SrNo)) == 0)
                {
                    sb.Append("INSERT INTO TimeSheetMastList(EffectiveDt, ActualDt, ");
                    sb.Append(" FromTime, ToTime, workHrs, TSRemark, Invoiceable, ItemVal, ");
                    // The insert column list ends with SheetMastId, ProjId, SrNo, in the same
                    // order as the update's WHERE clause, so one parameter list below serves both
                    // statements.
                    sb.Append(" SheetMastId, ProjId, SrNo) VALUES(");
                    sb.Append(" ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?)");
                    // The new SrNo comes from GetMaxID and is stored on the object before the
                    // @SrNo value is bound, so the inserted row and the object carry the same key.
                    SrNo = WebConnection.DbCommon.GetMaxID("TimeSheetMastList", "SrNo", mProvider);
                }
                else
                {
                    sb.Append("UPDATE TimeSheetMastList SET EffectiveDt = ?, ActualDt = ?, ");
                    sb.Append(" FromTime = ?, ToTime = ?, workHrs = ?, TSRemark = ?, Invoiceable = ?, ItemVal= ? ");
                    sb.Append(" WHERE SheetMastId = ? AND ProjId = ? AND SrNo = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                // Parameters are cleared because GetCommand may hand back a command that still
                // holds parameters from an earlier call; positional binding would shift if any
                // were left.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EffectiveDt", OleDbType.Date);
                mCmd1.Parameters.Add("@ActualDt", OleDbType.Date);
                mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@workHrs", OleDbType.Double);
                mCmd1.Parameters.Add("@TSRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Invoiceable", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ItemVal", OleDbType.Double);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ProjId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                mCmd1.Parameters["@EffectiveDt"].Value = EffectiveDt;
                mCmd1.Parameters["@ActualDt"].Value = ActualDt;

                // A FromTime equal to DateTime.MinValue counts as "no start time" and is written
                // as a database null rather than as that date.
                mCmd1.Parameters["@FromTime"].IsNullable = true;
                if (FromTime != DateTime.MinValue)
                {
                    mCmd1.Parameters["@FromTime"].Value = FromTime;
                }
                else
                {
                    mCmd1.Parameters["@FromTime"].Value = DBNull.Value;
                }

                mCmd1.Parameters["@ToTime"].IsNullable = true;
                // A null ToTime is stored as a database null; otherwise the value is written as a
                // timestamp.
                if (ToTime == null)
                {
                    mCmd1.Parameters["@ToTime"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ToTime"].Value = ToTime;
                }

                mCmd1.Parameters["@workHrs"].Value = workHrs;
                mCmd1.Parameters["@TSRemark"].Value = TSRemark;
                mCmd1.Parameters["@Invoiceable"].Value = Invoiceable;
                mCmd1.Parameters["@ItemVal"].Value = ItemVal;
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                mCmd1.Parameters["@ProjId"].Value = ProjId;
                mCmd1.Parameters["@SrNo"].Value = SrNo;

                // The transaction opens only after every parameter is bound, so a binding error
                // reaches the catch before any transaction exists.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // When TotalworkHrs is zero and ToTime is null, only the entry row is committed
                // and DayWisePropSum is left untouched.
                if (TotalworkHrs == 0 && ToTime == null)
                {
                    objDB.CommitTrans(true);
                    return true;
                }

                // The helper reuses mCmd1 and writes TotalworkHrs as the day's DayFactor, so the
                // caller's TotalworkHrs decides the stored total. A false return rolls back the
                // entry row too.
                if (UpdateTimeSheetSingleProject(ref mCmd1))
                {
                    objDB.CommitTrans(true);
                    return true;
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception rolls back whatever was written and reports false; the exception
                // itself is discarded.
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Upserts the DayWisePropSum row keyed by employee, sheet, project (as MasterVal) and
        /// EffectiveDt, setting its DayFactor to TotalworkHrs. It runs inside the caller's
        /// transaction and reuses the caller's command and string builder, which the caller must
        /// already have created.
        /// </summary>
        private bool UpdateTimeSheetSingleProject(ref OleDbCommand mCmd1)
        {
            try
            {
                System.Data.Common.DbDataReader dr = null;
                Boolean IsInsert = false;

                // sb is cleared rather than created, so it must already exist; both callers create
                // it before calling.
                sb.Clear();
                sb.Append(" SELECT DayFactor FROM DayWisePropSum ");
                sb.Append(" WHERE EmpCode = ? AND SheetMastId = ? AND MasterVal =?  AND TransDate = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                mCmd1.Parameters["@MasterVal"].Value = ProjId;
                mCmd1.Parameters["@TransDate"].Value = EffectiveDt;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // The existence check decides the branch. If a row is found, only DayFactor is
                // updated. If none is found, a full row is inserted.
                if (dr.HasRows)
                {
                    IsInsert = false;
                }
                else
                {
                    IsInsert = true;
                }
                // The reader is closed before the next command runs because an ADO.NET connection
                // cannot run another command while a reader on it is still open.
                dr.Close();

                if (IsInsert)
                {
                    sb.Clear();
                    sb.Append(" INSERT INTO DayWisePropSum ");
                    sb.Append(" (EmpCode, TransDate, MasterType, MasterVal, MasterText, ");
                    sb.Append(" DayFactor,ReportFactor, SheetMastId) VALUES ");
                    sb.Append(" (?, ?, ?, ?, ?, ?, ?, ?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@MasterType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                    mCmd1.Parameters.Add("@MasterText", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                    mCmd1.Parameters.Add("@ReportFactor", OleDbType.Currency);
                    mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                    mCmd1.Parameters["@EmpCode"].Value = emp_code;
                    mCmd1.Parameters["@TransDate"].Value = EffectiveDt;
                    mCmd1.Parameters["@MasterType"].Value = MasterType;
                    mCmd1.Parameters["@MasterVal"].Value = ProjId;
                    // New rows get an empty MasterText and a ReportFactor of zero; MasterType
                    // comes from the class field.
                    mCmd1.Parameters["@MasterText"].Value = "";
                    mCmd1.Parameters["@DayFactor"].Value = TotalworkHrs;
                    mCmd1.Parameters["@ReportFactor"].Value = 0;
                    mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                else
                {
                    sb.Clear();
                    // The update touches only DayFactor, so MasterType, MasterText and
                    // ReportFactor keep whatever the row already held.
                    sb.Append(" UPDATE DayWisePropSum SET DayFactor = ? ");
                    sb.Append(" WHERE EmpCode = ? AND SheetMastId = ? ");
                    sb.Append(" AND MasterVal = ? AND TransDate = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@DayFactor", OleDbType.Currency);
                    mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@MasterVal", OleDbType.Integer);
                    mCmd1.Parameters.Add("@TransDate", OleDbType.DBDate);
                    mCmd1.Parameters["@DayFactor"].Value = TotalworkHrs;
                    mCmd1.Parameters["@EmpCode"].Value = emp_code;
                    mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                    mCmd1.Parameters["@MasterVal"].Value = ProjId;
                    mCmd1.Parameters["@TransDate"].Value = EffectiveDt;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors are swallowed and reported as false, which makes both callers roll back
                // their transaction.
                return false;
            }
        }

        /// <summary>
        /// Deletes one entry by SrNo and rewrites that day's DayFactor from the hours of the
        /// remaining entries, in one transaction. Returns true only on commit.
        /// </summary>
        public bool deleteTimeSheetMastList(int mSrNo)
        {
            try
            {
                // This must run before the delete: it loads SheetMastId, ProjId, EffectiveDt and
                // emp_code, which key the summary update, and sets TotalworkHrs to the other
                // entries' hours. For example, with entries of 2.0 and 3.5 hours on the same key,
                // deleting the 3.5 entry leaves TotalworkHrs at 2.0, and DayFactor becomes 2.0. If
                // no row matches, the fields keep their previous values.
                getTimeSheetMastListDetails(mSrNo);
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append("DELETE FROM TimeSheetMastList ");
                sb.Append(" WHERE SrNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = mSrNo;

                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // Unlike the save path, the summary update always runs here. When the deleted
                // entry was the last one for its key, DayFactor is set to 0 and the row is kept
                // rather than removed.
                if (UpdateTimeSheetSingleProject(ref mCmd1))
                {
                    objDB.CommitTrans(true);
                    return true;
                }
                else
                {
                    objDB.RollbackTrans(true);
                    return false;
                }
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Loads one entry's fields by SrNo, then sets TotalworkHrs to the summed hours of the
        /// other entries for the same sheet, project, date and employee. Errors are swallowed, so
        /// fields may be left partly filled.
        /// </summary>
        public void getTimeSheetMastListDetails(int mSrNo)
        {
            System.Data.Common.DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // The join with TimeSheetMast supplies emp_code, which the entry row itself does
                // not carry.
                sb.Append("SELECT SrNo, TimeSheetMastList.SheetMastId, ProjId, EffectiveDt, ActualDt, ");
                sb.Append(" FromTime, ToTime, workHrs, TSRemark, Invoiceable, emp_code ");
                sb.Append(" FROM TimeSheetMastList, TimeSheetMast ");
                sb.Append(" WHERE TimeSheetMastList.SheetMastId = TimeSheetMast.SheetMastId AND SrNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = mSrNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    SrNo = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["SrNo"])));
                    SheetMastId = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["SheetMastId"])));
                    ProjId = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["ProjId"])));
                    // Convert.ToString turns a database null into an empty string, so null date
                    // and time columns leave the existing field values unchanged instead of
                    // clearing them.
                    if (Convert.ToString(dr["EffectiveDt"]).Trim() != "")
                    {
                        EffectiveDt = Convert.ToDateTime(dr["EffectiveDt"]);
                    }
                    if (Convert.ToString(dr["ActualDt"]).Trim() != "")
                    {
                        ActualDt = Convert.ToDateTime(dr["ActualDt"]);
                    }
                    if (Convert.ToString(dr["FromTime"]).Trim() != "")
                    {
                        FromTime = Convert.ToDateTime(dr["FromTime"]);
                    }
                    if (Convert.ToString(dr["ToTime"]).Trim() != "")
                    {
                        ToTime = Convert.ToDateTime(dr["ToTime"]);
                    }
                    workHrs = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["workHrs"])));
                    TSRemark = Convert.ToString(dr["TSRemark"]);
                    Invoiceable = Convert.ToByte(Conversion.Val(Convert.ToString(dr["Invoiceable"])));
                    emp_code = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["emp_code"])));
                }
                dr.Close();

                // The second query uses the fields just loaded, so if no entry was found it runs
                // with whatever values the object already held.
                sb.Remove(0, sb.Length);
                sb.Append("SELECT SUM(workHrs) AS TotalWorkHrs FROM TimeSheetMastList, TimeSheetMast ");
                sb.Append(" WHERE TimeSheetMastList.SheetMastId = TimeSheetMast.SheetMastId AND ");
                sb.Append(" TimeSheetMastList.SheetMastId = ? AND ProjId = ? ");
                // The SrNo <> ? condition leaves out the entry itself. Before a delete, this gives
                // the total that will remain once the entry is gone.
                sb.Append(" AND EffectiveDt = ? AND emp_code = ? AND SrNo <> ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ProjId", OleDbType.Integer);
                mCmd1.Parameters.Add("@EffectiveDt", OleDbType.Date);
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;
                mCmd1.Parameters["@ProjId"].Value = ProjId;
                mCmd1.Parameters["@EffectiveDt"].Value = EffectiveDt;
                mCmd1.Parameters["@EmpCode"].Value = emp_code;
                mCmd1.Parameters["@SrNo"].Value = SrNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // A SUM query returns one row even with no matches, holding null. Conversion.Val
                // of the resulting empty string gives 0, so TotalworkHrs becomes 0 in that case.
                if (dr.HasRows)
                {
                    dr.Read();
                    TotalworkHrs = Convert.ToDouble(Conversion.Val(Convert.ToString(dr["TotalWorkHrs"])));
                }
                dr.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // The finally block closes a reader that an exception left open; readers already
                // closed above are skipped through IsClosed.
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
        /// Builds the filtered entry query and hands it to the given SqlDataSource instead of
        /// running it. MasterName, MasterId and MasterTable are spliced in as text to choose the
        /// master table joined on ProjId and the columns shown from it.
        /// </summary>
        public void getTimeSheetMastList(ref SqlDataSource mSqlDataSource, int mSheetMastId, int mProjId, int memp_code, string mEffectiveDt, string mActualDt, string mFromDtRange, string mToDtRange, string mGroupAccNo1, string mGroupAccNo2, string mGroupAccNo3, string mGroupAccNo4, string mGroupAccNo5, string pShowActiveProject="")
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT TimeSheetMastList.SrNo, TimeSheetMastList.SheetMastId, TimeSheetMastList.ProjId, ");
                sb.Append(MasterName);
                sb.Append(" AS MasterName,TimeSheetMastList.EffectiveDt, TimeSheetMastList.ActualDt, ");
                sb.Append(" TimeSheetMastList.FromTime, TimeSheetMastList.ToTime, TimeSheetMastList.workHrs, ");
                sb.Append(" TimeSheetMastList.TSRemark, TimeSheetMastList.Invoiceable , TimeSheetMastList.ItemVal ");
                sb.Append(" ,");
                sb.Append(MasterId);
                sb.Append(" FROM TimeSheetMastList Inner Join TimeSheetMast on TimeSheetMastList.SheetMastId = TimeSheetMast.SheetMastId  ");
                sb.Append(" Inner Join ");
                sb.Append(MasterTable);
                sb.Append(" on TimeSheetMastList.ProjId = ");
                sb.Append(MasterId);

                // WHERE 1=1 lets every optional filter below begin with AND, whether or not an
                // earlier one was added.
                sb.Append(" WHERE 1=1 ");
                // Each filter adds its placeholder and its parameter together and in the same
                // order, because the "?" marks are bound by position.
                mSqlDataSource.SelectParameters.Clear();
                // Zero IDs mean "no filter", so a sheet, project or employee is only filtered on
                // when a non-zero value is given.
                if (Conversion.Val(Convert.ToString(mSheetMastId)) != 0)
                {
                    sb.Append(" AND TimeSheetMastList.SheetMastId = ? ");
                    mSqlDataSource.SelectParameters.Add("@SheetMastId", System.Data.DbType.Int32, Convert.ToString(mSheetMastId));
                }
                if (Conversion.Val(Convert.ToString(mProjId)) != 0)
                {
                    sb.Append(" AND TimeSheetMastList.ProjId = ? ");
                    mSqlDataSource.SelectParameters.Add("@ProjId", System.Data.DbType.Int32, Convert.ToString(mProjId));
                }
                if (Conversion.Val(Convert.ToString(memp_code)) != 0)
                {
                    sb.Append(" AND TimeSheetMast.emp_code = ? ");
                    mSqlDataSource.SelectParameters.Add("@emp_code", System.Data.DbType.Int32, Convert.ToString(memp_code));
                }

                if (mEffectiveDt != "")
                {
                    sb.Append(" AND TimeSheetMastList.EffectiveDt = ? ");
                    mSqlDataSource.SelectParameters.Add("@EffectiveDt", System.Data.DbType.Date, mEffectiveDt);
                }
                if (mActualDt != "")
                {
                    sb.Append(" AND TimeSheetMastList.ActualDt = ? ");
                    mSqlDataSource.SelectParameters.Add("@ActualDt", System.Data.DbType.Date, mActualDt);
                }
                // The range applies only when both ends are given; a single bound on its own is
                // ignored.
                if (mFromDtRange != "" && mToDtRange != "")
                {
                    sb.Append(" AND TimeSheetMastList.EffectiveDt >= ? ");
                    sb.Append(" AND TimeSheetMastList.EffectiveDt <= ? ");
                    mSqlDataSource.SelectParameters.Add("@FromDtRange", System.Data.DbType.Date, mFromDtRange);
                    mSqlDataSource.SelectParameters.Add("@ToDtRange", System.Data.DbType.Date, mToDtRange);
                }
                // These conditions name EmpGroup, and the FROM clause brings in no table but
                // TimeSheetMastList, TimeSheetMast and MasterTable. They therefore depend on
                // MasterTable naming EmpGroup.
                if (mGroupAccNo1 != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupAccNo1 = ? ");
                    mSqlDataSource.SelectParameters.Add("@GroupAccNo1", System.Data.DbType.String, mGroupAccNo1);
                }

                if (mGroupAccNo2 != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupAccNo2 = ? ");
                    mSqlDataSource.SelectParameters.Add("@GroupAccNo2", System.Data.DbType.String, mGroupAccNo2);
                }

                if (mGroupAccNo3 != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupAccNo3 = ? ");
                    mSqlDataSource.SelectParameters.Add("@GroupAccNo3", System.Data.DbType.String, mGroupAccNo3);
                }

                if (mGroupAccNo4 != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupAccNo4 = ? ");
                    mSqlDataSource.SelectParameters.Add("@GroupAccNo4", System.Data.DbType.String, mGroupAccNo4);
                }

                if (mGroupAccNo5 != string.Empty)
                {
                    sb.Append(" AND EmpGroup.GroupAccNo5 = ? ");
                    mSqlDataSource.SelectParameters.Add("@GroupAccNo5", System.Data.DbType.String, mGroupAccNo5);
                }

                // Only the exact value "Y" limits the results to active groups; any other value,
                // including the empty default, applies no limit.
                if (pShowActiveProject == "Y")
                {
                    sb.Append(" and EmpGroup.IsActive=1 ");
                }

                // Newest entries come first: by actual date, then by start time within a date.
                sb.Append(" ORDER BY TimeSheetMastList.ActualDt DESC, TimeSheetMastList.FromTime DESC ");

                // The data source gets the text, provider and connection string here; objDB
                // finishes setting it up, and the query runs when the control binds.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the total hours for the current SheetMastId and EffectiveDt, and also for ProjId
        /// when that is non-zero. For example, with ProjId 0 the day's hours across all projects
        /// are summed. No matching rows, a null sum or any error all give 0.
        /// </summary>
        public double getTotalWorkHrs()
        {
            double nTime = 0;
            System.Data.Common.DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("SELECT SUM(workHrs) FROM TimeSheetMastList ");
                sb.Append(" WHERE SheetMastId = ? ");
                // The project condition and its parameter are both conditional and added at the
                // same point, so the positional binding stays aligned whether or not ProjId is
                // used.
                if (ProjId != 0)
                {
                    sb.Append(" AND ProjId = ? ");
                }
                sb.Append(" AND EffectiveDt = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = SheetMastId;

                if (ProjId != 0)
                {
                    mCmd1.Parameters.Add("@ProjId", OleDbType.Integer);
                    mCmd1.Parameters["@ProjId"].Value = ProjId;
                }
                mCmd1.Parameters.Add("@EffectiveDt", OleDbType.Date);
                mCmd1.Parameters["@EffectiveDt"].Value = EffectiveDt;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    nTime = Convert.ToDouble(Conversion.Val(Convert.ToString(dr[0])));
                }
                dr.Close();
                return nTime;
            }
            catch (Exception ex)
            {
                return nTime = 0;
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
        /// Clears only the TimeSheetMast header fields; entry fields such as SrNo and ProjId are
        /// left as they are.
        /// </summary>
        public void ResetFields()
        {
            //TimeSheetMast
            SheetMastId = 0;
            SheetId = 0;
            emp_code = 0;
            IsEditable = 0;
            // The application date and time reset to the current moment rather than to empty,
            // while the approval date and time reset to null.
            AppDate = TorriTix.GlobalFunctions.getDateTimeNow();
            AppTime = TorriTix.GlobalFunctions.getDateTimeNow();
            ApproveDate = null;
            ApproveTime = null;
            AppStatus = string.Empty;
            Remark = string.Empty;
            SubmitToHOD1 = 0;
        }

        /// <summary>
        /// Loads the TimeSheetMast header for one SheetMastId into the class fields. If no row
        /// matches, the fields keep their previous values. If anything throws, they are reset
        /// through ResetFields.
        /// </summary>
        public void FillTimeSheetMast(int pSheetMastId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append("SELECT SheetMastId, SheetId, emp_code, IsEditable, AppDate, AppTime, ");
                sb.Append(" ApproveDate, ApproveTime, AppStatus, Remark, SubmitToHOD1 ");
                sb.Append(" FROM TimeSheetMast WHERE SheetMastId = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SheetMastId", OleDbType.Integer);
                mCmd1.Parameters["@SheetMastId"].Value = pSheetMastId;
                System.Data.Common.DbDataReader dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    if (dr.Read() == true)
                    {
                        SheetMastId = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["SheetMastId"])));
                        SheetId = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["SheetId"])));
                        emp_code = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["emp_code"])));
                        IsEditable = Convert.ToByte(Conversion.Val(Convert.ToString(dr["IsEditable"])));
                        // AppDate and AppTime are converted without a null check, so a null in
                        // either column throws and sends control to the reset in the catch.
                        AppDate = Convert.ToDateTime(dr["AppDate"]);
                        AppTime = Convert.ToDateTime(dr["AppTime"]);
                        // The approval date and time may be null in the table and are carried over
                        // as null fields.
                        if (dr["ApproveDate"] == DBNull.Value) { ApproveDate = null; }
                        else { ApproveDate = Convert.ToDateTime(dr["ApproveDate"]); }
                        if (dr["ApproveTime"] == DBNull.Value) { ApproveTime = null; }
                        else { ApproveTime = Convert.ToDateTime(dr["ApproveTime"]); }
                        AppStatus = Convert.ToString(dr["AppStatus"]);
                        Remark = Convert.ToString(dr["Remark"]);
                        SubmitToHOD1 = Convert.ToByte(Conversion.Val(Convert.ToString(dr["SubmitToHOD1"])));
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                ResetFields();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns per-employee totals of DayWisePropSum.DayFactor for group-type rows (MasterType
        /// 'G'), joined to EmpGroup through MasterVal, optionally grouped further by a
        /// caller-supplied expression. Returns null on error and keeps the exception in this.ex.
        /// </summary>
        public DataSet TSGroupWiseEmpWiseReport(string mFilterCond, string mFromDt, string mToDt, string GroupBy, string strEmpStatus, string strAppStatus)
        {
            DataSet dset = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select Max(emp_t_code) as emp_t_code,Max(emp_name) as emp_name, ");
                sb.Append(" (EmpGroup.GroupAccNo1) as Group1,(EmpGroup.GroupAccNo2) as Group2, ");
                sb.Append(" (EmpGroup.GroupAccNo3) as Group3,(EmpGroup.GroupAccNo4) as Group4, ");
                sb.Append(" (EmpGroup.GroupAccNo5) as Group5,Sum(DayWisePropSum.DayFactor) as ManHours ");
                // GroupBy is tested after trimming but appended as given. It goes into both the
                // select list, as MainGroup, and the group by clause, so the two always match.
                if (GroupBy.Trim() != "")
                {
                    sb.Append(",");
                    sb.Append(GroupBy);
                    sb.Append(" as MainGroup ");
                }
                sb.Append(" from empinfo ");
                sb.Append(" inner join DayWisePropSum on DayWisePropSum.EmpCode = empinfo.emp_code ");
                sb.Append(" inner join EmpGroup on EmpGroup.GroupID= DayWisePropSum.MasterVal ");
                sb.Append(" INNER JOIN TimesheetMast ON DayWisePropSum.SheetMastId = TimesheetMast.SheetmastId ");

                sb.Append(" where DayWisePropSum.MasterType='G' ");
                // mFilterCond is appended straight after the MasterType condition, so it must
                // begin with its own AND and must contain no "?" marks, since no parameters are
                // added for it.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }

                // Parameters must be added in the order their placeholders appear: the date pair,
                // then the approval status, then whatever SetEmployeeStatus appends to both the
                // text and the command.
                mCmd1.Parameters.Clear();
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and DayWisePropSum.TransDate >= ? and DayWisePropSum.TransDate <= ? ");
                    mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                    // The date strings are parsed with Convert.ToDateTime; a string that does not
                    // parse throws, and the method then returns null.
                    mCmd1.Parameters["@FromDate"].Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);
                    mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(mToDt);
                }

                if (strAppStatus != "")
                {
                    sb.Append(" AND TimeSheetMast.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = strAppStatus;
                }

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" group by ");
                if (GroupBy.Trim() != "")
                {
                    sb.Append(GroupBy);
                    sb.Append(",");
                }
                sb.Append(" empinfo.emp_t_code,emp_name,GroupAccNo1,GroupAccNo2,GroupAccNo3,GroupAccNo4,GroupAccNo5,empinfo.emp_code");
                // Employees whose summed hours come to exactly zero are dropped, including rows
                // zeroed when their last entry was deleted.
                sb.Append("  having Sum(DayWisePropSum.DayFactor)<>0 ");
                sb.Append(" order by emp_t_code ");

                mCmd1.CommandText = sb.ToString();
                dset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dset;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                dset = null;
                return null;
            }
        }
    }
}
