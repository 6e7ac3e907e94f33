/*
 * Reads, builds and writes per-employee daily attendance rows in DailyAtten or in TempDailyAtten,
 * and a tempSave flag on each call chooses which table. fillDailyRegister loads one date's saved
 * rows for an approver's employees. When an approver is given, it also adds unsaved default rows
 * for employees who have none, taking the shift, weekly off and holiday into account. The two
 * SaveDailyRegister overloads write such data back through adapters whose INSERT and UPDATE
 * commands come from OleDbCommandBuilder. fillDailyRegisterInAdvance applies the same default
 * logic over a range of dates but inserts the rows directly, and ReturnShiftIds finds shifts that
 * start or end shortly before a given time. Methods catch their own exceptions and leave them in
 * the public ex field, and they share the StringBuilder, command, adapter and DataSet fields
 * between calls.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;


namespace ValsaRel
{
    public class DailyAttenRegister
    {
        /// <summary>
        /// Running total of the RecordsAffected values that da1 reports through da1_RowUpdated
        /// during a save. The DataSet overload of SaveDailyRegister resets it to zero before it
        /// updates.
        /// </summary>
        public int UpdatedRecords { get; set; }

        //Column No's for Table DailyAtten
        public static readonly byte emp_code = 0;
        /// <summary>
        /// Each ordinal is a column's position in the select list built by fillDailyRegister,
        /// running from emp_code at 0 to emp_t_code at 33. Reordering that select list shifts the
        /// meaning of every constant that follows the moved column.
        /// </summary>
        public static readonly byte srno = 1;
        public static readonly byte Dt = 2;
        public static readonly byte ShiftId = 3;
        public static readonly byte ShiftInTime = 4;
        public static readonly byte ShiftOutTime = 5;
        public static readonly byte InTime = 6;
        public static readonly byte OutTime = 7;
        public static readonly byte TotHrs = 8;
        public static readonly byte LateHrs = 9;
        public static readonly byte EarlyHrs = 10;
        public static readonly byte ExtraHrs = 11;
        public static readonly byte OtHrs = 12;
        public static readonly byte DAType1 = 13;
        public static readonly byte Portion = 14;
        public static readonly byte DAType2 = 15;
        public static readonly byte Remarks = 16;
        public static readonly byte VehicleID = 17;
        public static readonly byte LateMark = 18;
        public static readonly byte gr_code = 19;
        public static readonly byte br_code = 20;
        public static readonly byte dept = 21;
        public static readonly byte CardPunch = 22;
        public static readonly byte InTimeApprov = 23;
        public static readonly byte OutTimeApprov = 24;
        public static readonly byte InOTApprov = 25;
        public static readonly byte OutOTApprov = 26;
        public static readonly byte nOtHrs = 27;
        public static readonly byte UploadId = 28;
        public static readonly byte UDAType1 = 29;
        public static readonly byte UDAType2 = 30;
        public static readonly byte IsTransferred = 31;
        /// <summary>
        /// emp_name and emp_t_code come from the join with empinfo, so only DataSets from
        /// fillDailyRegister have columns 32 and 33. The selects in SaveDailyRegister end at
        /// IsTransferred, ordinal 31.
        /// </summary>
        public static readonly byte emp_name = 32;
        public static readonly byte emp_t_code = 33;

        /// <summary>
        /// Shared SQL buffer. Each method creates a new builder or clears it with Remove before it
        /// appends a new statement, so text never carries over from one query to the next.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Command shared by fillDailyRegister, fillDailyRegisterInAdvance and ReturnShiftIds. Each
        /// of them fetches it through BraneBex.GetCommand and then replaces its text and parameter
        /// list before every use.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        /// <summary>
        /// Holds the adapter from the most recent save or fill call. Each call replaces it with a
        /// new adapter, so event handlers attached in one call do not pile up on the next.
        /// </summary>
        OleDbDataAdapter da1 = null;
        /// <summary>
        /// Adapter over TempDailyAtten that the row-array save uses to set IsTransferred on rows
        /// copied into DailyAtten.
        /// </summary>
        OleDbDataAdapter da2 = null;
        /// <summary>
        /// Result of the last fillDailyRegister call, or scratch data for
        /// fillDailyRegisterInAdvance. Both methods replace it with a new DataSet before they
        /// query.
        /// </summary>
        DataSet ds1 = null;
        string mProvider = "";
        /// <summary>
        /// Empty time value for InTime and OutTime in generated rows: 30 Dec 1899 for database type
        /// 3 and 1 Jan 1900 otherwise. These match the date parts used by the time placeholders in
        /// each database's template query.
        /// </summary>
        DateTime dtDefault;
        /// <summary>
        /// Last exception caught by any method except ReturnShiftIds. It is not cleared on success,
        /// so a caller must reset it before a call to tell that call's failure apart from an
        /// earlier one.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Database helper from GalroNor's factory, used only to run the INSERT statements in
        /// fillDailyRegisterInAdvance.
        /// </summary>
        IDatabase objDB = null;
        /// <summary>
        /// Command for the IsTransferred flag adapter. It is kept as a field and fetched again
        /// through BraneBex.GetCommand on each row-array save.
        /// </summary>
        OleDbCommand mCmdFlag = null;

        /// <summary>
        /// The raw provider string goes to the factory, to DbCommon.GetMaxID and to
        /// DailyAttendance, while the connection gets the string that
        /// GlobalFunctions.ServerDecodeData returns for it. The connection is not opened here:
        /// DataAdapter.Fill and Update open a closed connection themselves and close it again
        /// afterwards.
        /// </summary>
        public DailyAttenRegister(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
            mCon = new OleDbConnection(GlobalFunctions.ServerDecodeData(this.mProvider));
        }

        /// <summary>
        /// To save DailyRegister Details.
        /// </summary>
        /// <param name="ds1">DataSet of Daily Register</param>
        /// <param name="tempSave">Save To TempDailyAtten Table.</param>
        public void SaveDailyRegister(DataSet ds1, bool tempSave)
        {

            OleDbCommand mCmd = null;
            string tablename = "";
            // The command is fetched fresh on each call, so its text and connection are set below
            // before the adapter is built on it.
            BraneBex.GetCommand(ref mCmd);
            try
            {
                sb = new StringBuilder();
                // The flag only picks the table name. The same name is used both in the select and
                // as the DataSet table that Update reads from.
                if (tempSave == true)
                {
                    tablename = "TempDailyAtten";
                }
                else
                {
                    tablename = "DailyAtten";
                }

                sb.Remove(0, sb.Length);
                // The select is never filled. It exists so that OleDbCommandBuilder can derive
                // INSERT, UPDATE and DELETE statements for da1 from its columns and the table's
                // key. The DataSet table's columns therefore need to line up with this list, and
                // any extra columns, such as emp_name, take no part in the generated statements.
                sb.Append(" Select emp_code, srno, Dt, ShiftId, ShiftInTime, ShiftOutTime,");
                sb.Append(" InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs,");
                sb.Append(" DAType1, " + tablename + ".Portion, DAType2, Remarks, VehicleID, LateMark,");
                sb.Append(" gr_code, br_code, dept, CardPunch, InTimeApprov, OutTimeApprov,");
                sb.Append(" InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2,IsTransferred from ");
                sb.Append(tablename); mCmd.CommandText = sb.ToString(); mCmd.Connection = mCon;
                da1 = new OleDbDataAdapter(mCmd);
                // The builder attaches itself to da1 and supplies the generated commands when
                // Update runs, so the local variable is not used again.
                OleDbCommandBuilder bld = new OleDbCommandBuilder(da1);
                da1.RowUpdated += new OleDbRowUpdatedEventHandler(da1_RowUpdated);
                // Reset here, so after Update returns the property holds the number of database
                // rows written by this call alone.
                UpdatedRecords = 0;
                // Update looks for a DataSet table named exactly as tablename. A DataSet from
                // fillDailyRegister therefore has to be saved with the same tempSave value. Rows
                // are sent according to their RowState, so default rows that fillDailyRegister
                // added become INSERTs and edited rows become UPDATEs.
                da1.Update(ds1, tablename);
            }
            catch (Exception e)
            {
                // The method has no return value, so a caller learns of a failure only by checking
                // ex.
                ex = e;
            }

        }

        /// <summary>
        /// To save DailyRegister Details.
        /// </summary>
        /// <param name="objRows">DataRow[] object</param>
        /// <param name="tempSave">Save To TempDailyAtten Table.</param>
        public void SaveDailyRegister(DataRow[] objRows, bool tempSave)
        {
            // Writes the given rows either straight into TempDailyAtten or, when tempSave is
            // false, as copies inserted into DailyAtten. In the second case the matching
            // TempDailyAtten rows are also marked IsTransferred=1.
            OleDbCommand mCmd = null;
            string tablename = "";
            int i = 0;
            DataSet dsPendingDA = new DataSet();
            DataSet dsDA = new DataSet();
            DataRow newDR = null;
            BraneBex.GetCommand(ref mCmd);
            BraneBex.GetCommand(ref mCmdFlag);

            try
            {
                if (tempSave == true)
                {
                    tablename = "TempDailyAtten";
                }
                else
                {
                    tablename = "DailyAtten";

                    // Only emp_code, srno, Dt and IsTransferred are read. These are enough for the
                    // builder to generate an UPDATE of the flag, provided the table's key is among
                    // these columns.
                    mCmdFlag.CommandText = "Select  emp_code, srno, Dt,IsTransferred from TempDailyAtten ";
                    mCmdFlag.Connection = mCon;
                    da2 = new OleDbDataAdapter(mCmdFlag);
                    da2.RowUpdated += new OleDbRowUpdatedEventHandler(da2_RowUpdated);
                    OleDbCommandBuilder bld2 = new OleDbCommandBuilder(da2);
                    // With ContinueUpdateOnError set, a flag row that fails to update gets a
                    // RowError and the remaining rows are still processed.
                    da2.ContinueUpdateOnError = true;
                    // FillSchema gives dsDA an empty table with TempDailyAtten's columns and key,
                    // so NewRow below produces rows of the right shape without reading any data.
                    da2.FillSchema(dsDA, SchemaType.Mapped);
                }

                sb = new StringBuilder();
                sb.Append(" Select emp_code, srno, Dt, ShiftId, ShiftInTime, ShiftOutTime,");
                sb.Append(" InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs,");
                sb.Append(" DAType1, " + tablename + ".Portion, DAType2, Remarks, VehicleID, LateMark,");
                sb.Append(" gr_code, br_code, dept, CardPunch, InTimeApprov, OutTimeApprov,");
                sb.Append(" InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2, IsTransferred from ");
                sb.Append(tablename);
                mCmd.CommandText = sb.ToString();
                mCmd.Connection = mCon;
                da1 = new OleDbDataAdapter(mCmd);
                // dsPendingDA gets an empty copy of the target table's schema. The two extra
                // string columns let name-carrying rows, such as those from fillDailyRegister, be
                // added. Rows.Add with an ItemArray fills columns by position, so the caller's
                // rows must hold the table's columns in this order.
                da1.FillSchema(dsPendingDA, SchemaType.Mapped);
                dsPendingDA.Tables[0].Columns.Add("emp_name", System.Type.GetType("System.String"));
                dsPendingDA.Tables[0].Columns.Add("emp_t_name", System.Type.GetType("System.String"));
                
                OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(da1);
                // With SetAllValues false, generated UPDATE statements set only the columns whose
                // values changed, not every column.
                cmdBuilder.SetAllValues = false;



                da1.RowUpdated += new OleDbRowUpdatedEventHandler(da1_RowUpdated);
                // A row that fails to save is marked with a RowError and skipped rather than
                // ending the whole Update.
                da1.ContinueUpdateOnError = true;

                for (i = 0; i < objRows.Length; i++)
                {
                    if (tempSave == true)
                    {
                        // For the temporary table, a row keeps a nonzero srno. A row with srno 0,
                        // which is how fillDailyRegister marks new default rows, is given the
                        // value that DbCommon.GetMaxID returns.
                        if (Convert.ToInt32(objRows[i]["srno"]) == 0)
                        {
                            objRows[i]["SrNo"] = DbCommon.GetMaxID(tablename, "srno", mProvider);
                        }
                    }
                    else 
                    {
                       
                        // When copying to DailyAtten, every row is given a new srno from GetMaxID,
                        // whatever value it carried before.
                        objRows[i]["SrNo"] = DbCommon.GetMaxID(tablename, "srno", mProvider);
                        // The copy enters dsPendingDA as an Added row, so da1 inserts it into
                        // DailyAtten whatever state the source row was in.
                        dsPendingDA.Tables[0].Rows.Add(objRows[i].ItemArray);
                        // RejectChanges on an Added row would remove it from its table, so only
                        // rows that already existed are rolled back. The rollback also undoes the
                        // srno just set on them, while Added rows keep the new srno.
                        if (objRows[i].RowState != DataRowState.Added)
                        {
                            objRows[i].RejectChanges();
                        }

                        // The flag row is built with the source row's emp_code, srno and Dt. For
                        // rows that were rolled back above, that srno is the original one again.
                        newDR = dsDA.Tables[0].NewRow();
                        newDR["emp_code"] = objRows[i]["emp_code"];
                        newDR["srno"] = objRows[i]["srno"];
                        newDR["Dt"] = objRows[i]["Dt"];
                        newDR["IsTransferred"] = 0;

                        dsDA.Tables[0].Rows.Add(newDR);
                        // AcceptChanges makes the new row Unchanged, and the next assignment makes
                        // it Modified, so da2 sends an UPDATE from 0 to 1 rather than an INSERT.
                        // Rows[i] is newDR because dsDA starts empty and gains exactly one row in
                        // each iteration.
                        dsDA.Tables[0].Rows[i].AcceptChanges();

                        dsDA.Tables[0].Rows[i]["IsTransferred"] = 1;
                    }
                }
                // For the temporary table, the caller's own rows are saved with their own
                // RowState, so edits, new rows and deletions all reach TempDailyAtten.
                if (tempSave == true)
                {
                    da1.Update(objRows);
                }
                else
                {
                
                    // The DailyAtten inserts run before the flag updates, and the two calls are
                    // independent, so rows can be flagged even if their insert failed with a
                    // RowError.
                    da1.Update(dsPendingDA);
                    da2.Update(dsDA);
                }
            }
            catch (Exception e)
            {
                ex = e;
            }

        }

        /// <summary>
        /// RowUpdated Event for Update Command.
        /// </summary>

        void da1_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
        {
            // Forcing Continue stops a failed row from throwing out of Update. RecordsAffected is
            // then added to the running total, so the total counts rows actually written.
            e.Status = UpdateStatus.Continue;
            UpdatedRecords += e.RecordsAffected;
        }

        void da2_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
        {
            // This handler only keeps the flag update going after errors; flag updates are not
            // counted in UpdatedRecords.
            e.Status = UpdateStatus.Continue;
           
        }


        /// <summary>
        /// Returns a DataSet holding one table, named after the chosen attendance table, with
        /// mFromDate's rows for checker-'Y' employees at a workflow level other than 1 in module 4.
        /// When mAproverEmpcode is nonzero, only that approver's employees are included, and
        /// default rows are added for those who have no row yet; zero removes the approver filter
        /// and adds no defaults. mFilterCode is inserted as SQL text. Returns null on failure, with
        /// the exception in ex.
        /// </summary>
        public DataSet fillDailyRegister(int mAproverEmpcode,DateTime mFromDate, DateTime? mToDate, string mFilterCode, bool tempSave)
        {
            OleDbCommand mCmd = null;
            OleDbDataAdapter mAdap = null;
            DataRow dr;
            DailyAttendance da = null;
            string mWKLYOFF;
            string mDAType;
            int j, i;

            DataColumn[] pk = new DataColumn[1];
            // Picks the empty time value that matches the date base of this database type's time
            // placeholders.
            if (BraneBex.GDatabaseType == 3)
            {
                dtDefault = new DateTime(1899, 12, 30, 0, 0, 0);
            }
            else
            {
                dtDefault = new DateTime(1900, 1, 1, 0, 0, 0);
            }

            BraneBex.GetCommand(ref mCmd1);
            mCmd1.Connection = mCon;
            BraneBex.GetCommand(ref mCmd);
            if (tempSave == true)
            {
                mDAType = "TempDailyAtten";
            }
            else
            {
                mDAType = "DailyAtten";
            }

            // A new DataSet is created on every call, so the Tables.Count check below always runs
            // the queries and each call returns a separate object.
            ds1 = null;
            if (ds1 == null)
            {
                ds1 = new DataSet();
            }
            DataSet templateDS = new DataSet();
            DataSet dsTypes = null;
            try
            {

                if (ds1.Tables.Count == 0)
                {
                    sb = new StringBuilder();
                    // Table columns come first, in the order the ordinal constants assume.
                    // emp_name and emp_t_code follow them from empinfo. Columns that are also in
                    // empinfo are qualified with the table name.
                    sb.Append(" Select distinct empinfo.emp_code, srno, Dt, ShiftId, ShiftInTime, ShiftOutTime,");
                    sb.Append(" InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs,");
                    sb.Append(" DAType1, " + mDAType + ".Portion, DAType2,");
                    sb.Append(mDAType);
                    sb.Append(".Remarks,");
                    sb.Append(" VehicleID, LateMark,");
                    sb.Append(mDAType);
                    sb.Append(".gr_code,");
                    sb.Append(mDAType);
                    sb.Append(".br_code,");
                    sb.Append(mDAType);
                    sb.Append(".dept,");
                    sb.Append(mDAType);
                    sb.Append(".CardPunch, InTimeApprov, OutTimeApprov,");
                    sb.Append(" InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2,IsTransferred,emp_name, emp_t_code from ");
                    sb.Append(mDAType);
                    sb.Append(" ,empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");
                    sb.Append(" Where empinfo.emp_code =");
                    sb.Append(mDAType);
                    sb.Append(".Emp_Code ");
                    sb.Append(" And empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    // The approver placeholder and its parameter are added under the same
                    // condition. OleDb binds ? markers by position, so the parameter order must
                    // stay WorkModuleId, approver, date.
                    if (mAproverEmpcode != 0)
                    {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    }
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    // The filter text sits between fixed conditions, so it must be empty or start
                    // with a connective such as And.
                    sb.Append(mFilterCode);
                    sb.Append(" And dt = ? ");
                    sb.Append(" order by emp_name asc ");
                    mCmd.CommandText = sb.ToString();
                    mCmd.Connection = mCon;
                    mCmd.Parameters.Clear();
                    mCmd.Parameters.Add("@WorkModuleId", OleDbType.Integer);
                    if (mAproverEmpcode != 0)
                    {
                    mCmd.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    }
                    mCmd.Parameters.Add("@dt", OleDbType.DBDate);
                    mCmd.Parameters["@WorkModuleId"].Value = 4;   //set the value of Workflow Module ID
                    if (mAproverEmpcode != 0)
                    {
                        mCmd.Parameters["@Apr_Emp_Code"].Value = mAproverEmpcode;
                    }
                    mCmd.Parameters["@dt"].Value = mFromDate;
                    da1 = new OleDbDataAdapter(mCmd);
                    OleDbCommandBuilder bld = new OleDbCommandBuilder(da1);
                    // The filled table takes the attendance table's name, which
                    // SaveDailyRegister(DataSet) later expects.
                    da1.Fill(ds1, mDAType);
                    // The emp_code key allows one row per employee in the result. Adding a second
                    // row for the same employee would throw, which the view check in the loop
                    // prevents.
                    pk[0] = ds1.Tables[mDAType].Columns["emp_code"];
                    ds1.Tables[mDAType].PrimaryKey = pk;
                    // Default rows are built only for a specific approver. Without one, the method
                    // returns just the saved rows.
                    if (mAproverEmpcode != 0)
                    {
                    sb.Remove(0, sb.Length);
                    // The template query returns one row per eligible employee, with constant
                    // placeholder columns. Only emp_code, emp_name and emp_t_code are read from it
                    // later.
                    sb.Append(" SELECT empinfo.emp_code, 0 as srno,");
                    // Database type 1 is Access, 2 is SQL Server and 3 is Oracle. Each branch
                    // builds the same placeholder dates and times in that database's syntax. Any
                    // other type leaves these columns out of the select.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1: //--- For Access Database								
                            sb.Append(" DateValue('01/01/1900') as Dt,0 as ShiftId,");
                            sb.Append(" TimeValue('12:00:00') as ShiftInTime,TimeValue('12:00:00') as ShiftOutTime, ");
                            sb.Append(" TimeValue('12:00:00') as InTime,TimeValue('12:00:00') as OutTime,");
                            break;
                        case 2:  //--- For Sql Server Database
                            sb.Append(" Convert(datetime,'01/01/1900',103) as Dt,0 as ShiftId,");
                            sb.Append(" Convert(datetime,'12:00:00',103) as ShiftInTime,Convert(datetime,'12:00:00',103) as ShiftOutTime, ");
                            sb.Append(" Convert(datetime,'12:00:00',103) as InTime,Convert(datetime,'12:00:00',103) as OutTime,");
                            break;
                        case 3:   //--- For OracleDatabase
                            sb.Append(" to_date('30/12/1899','dd/MM/yyyy') as Dt,0 as ShiftId,");
                            sb.Append(" to_date('12:00','HH:MIPM') as ShiftInTime,to_date('12:00','HH:MIPM') as ShiftOutTime, ");
                            sb.Append(" to_date('12:00','HH:MIPM') as InTime,to_date('12:00','HH:MIPM') as OutTime,");
                            break;
                    }
                    sb.Append(" 0 as TotHrs, 0 as LateHrs, 0 as EarlyHrs, 0 as ExtraHrs, 0 as OtHrs, ");
                    sb.Append(" '---' as DAType1, 1 as  \"Portion\",'---' as DAType2, '' as Remarks, 0 as VehicleID,");
                    sb.Append(" 0 as LateMark,'' as gr_code,'' as br_code,'' as dept, 0 as CardPunch,'N' as InTimeApprov,");
                    sb.Append(" 'N' as OutTimeApprov,'N' as InOTApprov,'N' as OutOTApprov, 0 as nOtHrs, 0 as UploadId, ");
                    sb.Append(" '---' as UDAType1, '---' as UDAType2,0 as IsTransferred,emp_name, emp_t_code ");
                    sb.Append(" FROM empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");
                    sb.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    if (mAproverEmpcode != 0)
                    {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    }
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    // Keeps employees who joined on or before the date and leave on or after it.
                    // Both parameters below carry mFromDate.
                    sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ? ");
                    sb.Append(mFilterCode);
                    sb.Append(" order by emp_name asc ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkModuleId", OleDbType.Integer);
                    if (mAproverEmpcode != 0)
                    {
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    }
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                    mCmd1.Parameters["@WorkModuleId"].Value = 4;   //set the value of Workflow Module ID
                    if (mAproverEmpcode != 0)
                    {
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = mAproverEmpcode;
                    }
                    mCmd1.Parameters["@do_left"].Value = mFromDate;
                    mCmd1.Parameters["@do_join"].Value = mFromDate;
                    mAdap = new OleDbDataAdapter(mCmd1);
                    mAdap.Fill(templateDS, "EmpList");


                    sb.Remove(0, sb.Length);
                    // Reads each employee's shift assignments with both the weekday shift (N
                    // columns) and the Saturday shift (S columns). The query keeps assignments
                    // dated on or before mFromDate and sorts them newest first.
                    sb.Append(" SELECT ShiftTRans.emp_code, ShiftTrans.dt, ShiftTrans.ShiftId as NShiftId, Shifts.InTime as NInTime,");
                    sb.Append(" Shifts.OutTime as NOutTime,Shifts.TotalHrs as NTotalHrs,  ");
                    sb.Append(" Shifts.HalfHrs as NHalfHrs, Shifts.nightshift as Nnightshift, ");
                    sb.Append(" ShiftTrans.SaturdayShiftId as SShiftId ,SatShifts.InTime as SInTime,");
                    sb.Append(" SatShifts.OutTime as SOutTime, SatShifts.TotalHrs as STotalHrs,");
                    sb.Append(" SatShifts.HalfHrs as SHalfHrs, SatShifts.nightshift as Snightshift, Shifts.IsWeeklyOff as NIsWeeklyOff, SatShifts.IsWeeklyOff as SIsWeeklyOff ");

                    if (BraneBex.GDatabaseType == 3)
                    {
                        sb.Append(" FROM Shifts, Shifts SatShifts, ShiftTrans,empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");   // --- Left Join Between Shift, Sat shift and ShiftTrans Table

                    }
                    else
                    {
                        sb.Append(" FROM Shifts, Shifts as SatShifts, ShiftTrans,empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");
                    }


                    sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                    sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");
                    sb.Append(" And empinfo.emp_code = ShiftTrans.Emp_Code ");
                    sb.Append(" And empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    sb.Append(" And shiftTrans.dt <= ? ");
                    if (mAproverEmpcode != 0)
                    {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    }
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");

                    sb.Append(" order by dt desc ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    // The date placeholder comes before the approver placeholder in this query, so
                    // parameters are added in that order.
                    mCmd1.Parameters.Add("@WorkModuleId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                    if (mAproverEmpcode != 0)
                    {
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    }
                    mCmd1.Parameters["@WorkModuleId"].Value = 4;   //set the value of Workflow Module ID
                    mCmd1.Parameters["@dt"].Value = mFromDate;
                    if (mAproverEmpcode != 0)
                    {
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = mAproverEmpcode;
                    }
                   
                    mAdap = new OleDbDataAdapter(mCmd1);
                    mAdap.Fill(templateDS, "ShiftTrans");

                    // Index 1 is @dt. Removing it leaves WorkModuleId and, when present, the
                    // approver, which is exactly what the weekly-off query below uses.
                    mCmd1.Parameters.RemoveAt(1);
                    sb.Remove(0, sb.Length);
                    sb.Append(" SELECT EmpInfo.emp_code, EmpInfo.WklyOff ");
                    sb.Append(" FROM empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");
                    sb.Append(" WHERE empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    if (mAproverEmpcode != 0)
                    {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    }
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    sb.Append(" order by EmpInfo.emp_code ");
                    mCmd1.CommandText = sb.ToString();
                    mAdap = new OleDbDataAdapter(mCmd1);
                    mAdap.Fill(templateDS, "WeeklyOff");


                    sb.Remove(0, sb.Length);
                    sb.Append(" SELECT Holidays.Dt,empinfo.emp_code  ");
                    sb.Append(" FROM Holidays,empinfo,WorkFlow_EmpInfo,WorkFlow_Rule ");
                    sb.Append(" WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                    sb.Append(" And empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    if (mAproverEmpcode != 0)
                    {
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    }
                    sb.Append(" And empinfo.checker='Y' ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    sb.Append(" And Holidays.Dt=? ");

                    mCmd1.CommandText = sb.ToString();
                    // @Dt is added after the remaining parameters, matching the holiday query's
                    // marker order: module, optional approver, date.
                    mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                    mCmd1.Parameters["@Dt"].Value = mFromDate;
                    mAdap = new OleDbDataAdapter(mCmd1);
                    mAdap.Fill(templateDS, "PaidHoliday");

                    // dsTypes maps user attendance codes to stored types. The first row matching
                    // UserAttenType gives the SpineType written to DAType1, while the user code
                    // itself goes to UDAType1.
                    da = new DailyAttendance(mProvider);
                    dsTypes = da.FillAttenType(false);

                    // Tables[0] is EmpList, because it was the first table filled into templateDS.
                    for (i = 0; i < templateDS.Tables[0].Rows.Count; i++)
                    {
                        ds1.Tables[mDAType].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                        // CurrentRows includes rows added earlier in this loop, so an employee
                        // listed twice in EmpList gets only one default row.
                        ds1.Tables[mDAType].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                        if (ds1.Tables[mDAType].DefaultView.Count == 0)
                        {
                            // ds1 has a single table, so Tables[0] is the same table as
                            // ds1.Tables[mDAType].
                            dr = ds1.Tables[0].NewRow();
                            templateDS.Tables["ShiftTrans"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                            templateDS.Tables["ShiftTrans"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                            templateDS.Tables["WeeklyOff"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                            templateDS.Tables["WeeklyOff"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                            templateDS.Tables["PaidHoliday"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                            templateDS.Tables["PaidHoliday"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                            dr["Emp_code"] = Convert.ToInt32(templateDS.Tables["EmpList"].Rows[i]["emp_code"]);
                            // srno 0 marks the row as unsaved. SaveDailyRegister(DataRow[], true)
                            // replaces it with a new ID.
                            dr["SrNo"] = 0;
                            dr["dt"] = mFromDate;
                            dr["DAType1"] = "---";
                            dr["UDAType1"] = "---";
                            if (templateDS.Tables["ShiftTrans"].DefaultView.Count > 0)
                            {
                                for (j = 0; j < templateDS.Tables["ShiftTrans"].DefaultView.Count; j++)
                                {
                                    // Views are ordered by date, newest first, so the first
                                    // assignment dated on or before mFromDate is the one in force
                                    // that day, and the break stops at it.
                                    if (Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["dt"]) <= mFromDate)
                                    {
                                        // On Saturdays the assignment's Saturday shift applies
                                        // instead of its weekday shift.
                                        if (mFromDate.DayOfWeek == DayOfWeek.Saturday)
                                        {
                                            dr["ShiftId"] = Convert.ToInt32(templateDS.Tables["ShiftTrans"].DefaultView[j]["SShiftId"]);
                                            dr["ShiftInTime"] = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["SInTime"]);
                                            dr["ShiftOutTime"] = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["SOutTime"]);
                                            // A shift flagged IsWeeklyOff makes the day a weekly
                                            // off. If dsTypes has no 'WO' row, indexing [0]
                                            // throws, and the whole call returns null.
                                            if ((Convert.ToByte(templateDS.Tables["ShiftTrans"].DefaultView[j]["SIsWeeklyOff"]) == 1))
                                            {
                                                dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='WO'";
                                                dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                                dr["DAType1"] = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                                dr["UDAType1"] = "WO";

                                            }
                                        }
                                        else
                                        {
                                            dr["ShiftId"] = Convert.ToInt32(templateDS.Tables["ShiftTrans"].DefaultView[j]["NShiftId"]);
                                            dr["ShiftInTime"] = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["NInTime"]);
                                            dr["ShiftOutTime"] = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["NOutTime"]);
                                            if ((Convert.ToByte(templateDS.Tables["ShiftTrans"].DefaultView[j]["NIsWeeklyOff"]) == 1))
                                            {
                                                dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='WO'";
                                                dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                                dr["DAType1"] = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                                dr["UDAType1"] = "WO";

                                            }
                                        }
                                        break;
                                    }
                                }
                            }

                            // No punches exist yet, so both times take the empty date value and
                            // all hour totals start at zero.
                            dr["InTime"] = dtDefault;
                            dr["OutTime"] = dtDefault;
                            dr["TotHrs"] = 0;
                            dr["LateHrs"] = 0;
                            dr["EarlyHrs"] = 0;
                            dr["ExtraHrs"] = 0;
                            dr["OtHrs"] = 0;
                            if (templateDS.Tables["WeeklyOff"].DefaultView.Count > 0)
                            {
                                mWKLYOFF = "";
                                // The employee's WklyOff list is wrapped in commas. It is then
                                // searched for a token made of the VB weekday (Sunday is 1,
                                // Saturday is 7) followed by GlobalFunctions.WeekNumber of the day
                                // of the month. For example, "12,23" becomes ",12,23,", and a
                                // token ",23," matches a whole entry but never the inside of
                                // "123".
                                mWKLYOFF = "," + templateDS.Tables["WeeklyOff"].DefaultView[0]["WklyOff"].ToString() + ",";
                                if (mWKLYOFF.Contains("," + DateAndTime.Weekday(mFromDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + TorriTix.GlobalFunctions.WeekNumber(mFromDate.Day) + ","))
                                {
                                    if (dsTypes != null) {
                                    dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='WO'";
                                    dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                    dr["DAType1"] = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                    dr["UDAType1"] = "WO";
                                    }
                                }
                            }
                            // A weekly off, whether from the shift or from the list, takes
                            // priority over a holiday on the same day.
                            if (Convert.ToString(dr["UDAType1"]) != "WO")
                            {
                                // The holiday query is already limited to mFromDate, so any row
                                // left in this employee's view means the day is a holiday on the
                                // employee's calendar.
                                if (templateDS.Tables["PaidHoliday"].DefaultView.Count > 0)
                                {
                                    if (dsTypes != null)
                                {
                                    dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='PH'";
                                    dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                    dr["DAType1"] = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                    dr["UDAType1"] = "PH";
                                }
                                }
                            }
                            // The remaining defaults repeat the constant values of the template
                            // query.
                            dr["Portion"] = 1;
                            dr["DAType2"] = "---";
                            dr["Remarks"] = "";
                            dr["VehicleID"] = 0;
                            dr["LateMark"] = 0;
                            dr["gr_code"] = "";
                            dr["br_code"] = "";
                            dr["dept"] = "";
                            dr["CardPunch"] = 0;
                            dr["InTimeApprov"] = "N";
                            dr["OutTimeApprov"] = "N";
                            dr["InOTApprov"] = "N";
                            dr["OutOTApprov"] = "N";
                            dr["nOtHrs"] = 0;
                            dr["UploadId"] = 0;
                            dr["UDAType2"] = "---";
                            dr["emp_name"] = Convert.ToString(templateDS.Tables["EmpList"].Rows[i]["emp_name"]);
                            dr["emp_t_code"] = Convert.ToString(templateDS.Tables["EmpList"].Rows[i]["emp_t_code"]);
                            dr["IsTransferred"] = 0;
                            // The row is added in Added state and stays in memory only. It reaches
                            // the database only if the caller passes the DataSet to
                            // SaveDailyRegister.
                            ds1.Tables[0].Rows.Add(dr);
                        }
                    }
                }
                }

                return ds1;
            }
            catch (Exception e)
            {
                ex = e;
                // The field is cleared along with the null return, so no partial result remains.
                ds1 = null;
                return null;
            }
        }

        /// <summary>
        /// For each date from mFromDate to mToDate inclusive, inserts a default row into the chosen
        /// table for every active checker-'Y' employee who has none for that date. There is no
        /// approver or workflow filter. Returns true when the whole range is processed, or false
        /// with the exception in ex. If mFromDate is later than mToDate, nothing runs and the
        /// method returns true.
        /// </summary>
        public bool fillDailyRegisterInAdvance(DateTime mFromDate, DateTime mToDate, string mFilterCode, bool tempSave)
        {
            OleDbCommand mCmd = null;
            OleDbDataAdapter mAdap = null;
            DailyAttendance da = null;
            string mWKLYOFF;
            string mDAType;
            int j, i, nextsrno;

            DataColumn[] pk = new DataColumn[1];
            if (BraneBex.GDatabaseType == 3)
            {
                dtDefault = new DateTime(1899, 12, 30, 0, 0, 0);
            }
            else
            {
                dtDefault = new DateTime(1900, 1, 1, 0, 0, 0);
            }

            BraneBex.GetCommand(ref mCmd1);
            mCmd1.Connection = mCon;
            BraneBex.GetCommand(ref mCmd);
            if (tempSave == true)
            {
                mDAType = "TempDailyAtten";
            }
            else
            {
                mDAType = "DailyAtten";
            }

            if (ds1 == null)
            {
                ds1 = new DataSet();
            }
            DataSet templateDS = new DataSet();
            DataSet dsTypes = null;
            try
            {
                // mFromDate is a value parameter used as the loop cursor and moves forward one day
                // at the end of each pass.
                while (mFromDate <= mToDate)
                {
                    // All lookup tables are rebuilt for each date, because the employee list and
                    // the holidays depend on the day.
                    templateDS = new DataSet();
                    dsTypes = null;

                    ds1 = null;
                    if (ds1 == null)
                    {
                        ds1 = new DataSet();
                    }


                    // Loads rows that already exist for this date, so the employees who have them
                    // can be skipped below.
                    if (ds1.Tables.Count == 0)
                    {
                        sb = new StringBuilder();
                        sb.Append(" Select empinfo.emp_code, srno, Dt, ShiftId, ShiftInTime, ShiftOutTime,");
                        sb.Append(" InTime, OutTime, TotHrs, LateHrs, EarlyHrs, ExtraHrs, OtHrs,");
                        sb.Append(" DAType1, " + mDAType + ".Portion, DAType2,");
                        sb.Append(mDAType);
                        sb.Append(".Remarks,");
                        sb.Append(" VehicleID, LateMark,");
                        sb.Append(mDAType);
                        sb.Append(".gr_code,");
                        sb.Append(mDAType);
                        sb.Append(".br_code,");
                        sb.Append(mDAType);
                        sb.Append(".dept,");
                        sb.Append(mDAType);
                        sb.Append(".CardPunch, InTimeApprov, OutTimeApprov,");
                        sb.Append(" InOTApprov, OutOTApprov, nOtHrs, UploadId, UDAType1, UDAType2,IsTransferred,emp_name, emp_t_code from ");
                        sb.Append(mDAType);

                        sb.Append(" , empinfo ");
                        sb.Append(" Where empinfo.emp_code =");
                        sb.Append(mDAType);
                        sb.Append(".Emp_Code ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(mFilterCode);
                        sb.Append(" And dt=? ");
                        sb.Append(" order by emp_name asc ");
                        mCmd.CommandText = sb.ToString();
                        mCmd.Connection = mCon;
                        mCmd.Parameters.Clear();
                        mCmd.Parameters.Add("@dt", OleDbType.DBDate);
                        mCmd.Parameters["@dt"].Value = mFromDate;
                        da1 = new OleDbDataAdapter(mCmd);
                        OleDbCommandBuilder bld = new OleDbCommandBuilder(da1);
                        da1.Fill(ds1, mDAType);
                        pk[0] = ds1.Tables[mDAType].Columns["emp_code"];
                        ds1.Tables[mDAType].PrimaryKey = pk;



                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT empinfo.emp_code, 0 as srno,");
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1: //--- For Access Database								
                                sb.Append(" DateValue('01/01/1900') as Dt,0 as ShiftId,");
                                sb.Append(" TimeValue('12:00:00') as ShiftInTime,TimeValue('12:00:00') as ShiftOutTime, ");
                                sb.Append(" TimeValue('12:00:00') as InTime,TimeValue('12:00:00') as OutTime,");
                                break;
                            case 2:  //--- For Sql Server Database
                                sb.Append(" Convert(datetime,'01/01/1900',103) as Dt,0 as ShiftId,");
                                sb.Append(" Convert(datetime,'12:00:00',103) as ShiftInTime,Convert(datetime,'12:00:00',103) as ShiftOutTime, ");
                                sb.Append(" Convert(datetime,'12:00:00',103) as InTime,Convert(datetime,'12:00:00',103) as OutTime,");
                                break;
                            case 3:   //--- For OracleDatabase
                                sb.Append(" to_date('30/12/1899','dd/MM/yyyy') as Dt,0 as ShiftId,");
                                sb.Append(" to_date('12:00','HH:MIPM') as ShiftInTime,to_date('12:00','HH:MIPM') as ShiftOutTime, ");
                                sb.Append(" to_date('12:00','HH:MIPM') as InTime,to_date('12:00','HH:MIPM') as OutTime,");
                                break;
                        }
                        sb.Append(" 0 as TotHrs, 0 as LateHrs, 0 as EarlyHrs, 0 as ExtraHrs, 0 as OtHrs, ");
                        sb.Append(" '---' as DAType1, 1 as  \"Portion\",'---' as DAType2, '' as Remarks, 0 as VehicleID,");
                        sb.Append(" 0 as LateMark,'' as gr_code,'' as br_code,'' as dept, 0 as CardPunch,'N' as InTimeApprov,");
                        sb.Append(" 'N' as OutTimeApprov,'N' as InOTApprov,'N' as OutOTApprov, 0 as nOtHrs, 0 as UploadId, ");
                        sb.Append(" '---' as UDAType1, '---' as UDAType2,0 as IsTransferred,emp_name, emp_t_code ");
                        // The employee list is filtered only by checker, by the joining and
                        // leaving dates and by mFilterCode, not by workflow.
                        sb.Append(" FROM empinfo");
                        sb.Append(" Where ");
                        sb.Append(" empinfo.checker='Y' ");
                        sb.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ? ");
                        sb.Append(mFilterCode);
                        sb.Append(" order by emp_name asc ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = mFromDate;
                        mCmd1.Parameters["@do_join"].Value = mFromDate;
                        mAdap = new OleDbDataAdapter(mCmd1);
                        mAdap.Fill(templateDS, "EmpList");


                        sb.Remove(0, sb.Length);
                        // All shift assignments are loaded, not only those on or before the date.
                        // The loop below picks the newest one on or before mFromDate from the
                        // date-descending order.
                        sb.Append(" SELECT ShiftTRans.emp_code, ShiftTrans.dt, ShiftTrans.ShiftId as NShiftId, Shifts.InTime as NInTime,");
                        sb.Append(" Shifts.OutTime as NOutTime,Shifts.TotalHrs as NTotalHrs,  ");
                        sb.Append(" Shifts.HalfHrs as NHalfHrs, Shifts.nightshift as Nnightshift, ");
                        sb.Append(" ShiftTrans.SaturdayShiftId as SShiftId ,SatShifts.InTime as SInTime,");
                        sb.Append(" SatShifts.OutTime as SOutTime, SatShifts.TotalHrs as STotalHrs,");
                        sb.Append(" SatShifts.HalfHrs as SHalfHrs, SatShifts.nightshift as Snightshift ");

                        if (BraneBex.GDatabaseType == 3)
                        {
                            sb.Append(" FROM Shifts, Shifts SatShifts, ShiftTrans,empinfo ");   // --- Left Join Between Shift, Sat shift and ShiftTrans Table

                        }
                        else
                        {
                            sb.Append(" FROM Shifts, Shifts as SatShifts, ShiftTrans,empinfo ");
                        }
                        sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId ");
                        sb.Append(" AND ShiftTrans.SaturdayShiftId = SatShifts.ShiftId ");

                        sb.Append(" And empinfo.emp_code = ShiftTrans.Emp_Code ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(" order by dt desc ");
                        mCmd1.CommandText = sb.ToString();
                        mAdap = new OleDbDataAdapter(mCmd1);
                        mAdap.Fill(templateDS, "ShiftTrans");

                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT EmpInfo.emp_code, EmpInfo.WklyOff ");
                        sb.Append(" FROM empinfo");
                        sb.Append(" where empinfo.checker='Y' ");
                        sb.Append(" order by EmpInfo.emp_code ");
                        mCmd1.CommandText = sb.ToString();
                        mAdap = new OleDbDataAdapter(mCmd1);
                        mAdap.Fill(templateDS, "WeeklyOff");


                        sb.Remove(0, sb.Length);
                        sb.Append(" SELECT Holidays.Dt,empinfo.emp_code  ");
                        sb.Append(" FROM Holidays,empinfo");
                        sb.Append(" WHERE empinfo.EmpCalendar = Holidays.EmpCalendar ");
                        sb.Append(" And empinfo.checker='Y' ");
                        sb.Append(" And Holidays.Dt=? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);
                        mCmd1.Parameters["@Dt"].Value = mFromDate;
                        mAdap = new OleDbDataAdapter(mCmd1);
                        mAdap.Fill(templateDS, "PaidHoliday");

                        da = new DailyAttendance(mProvider);
                        dsTypes = da.FillAttenType(false);

                        for (i = 0; i < templateDS.Tables[0].Rows.Count; i++)
                        {
                            ds1.Tables[mDAType].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                            ds1.Tables[mDAType].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                            // Only employees with no row for this date get an insert.
                            if (ds1.Tables[mDAType].DefaultView.Count == 0)
                            {
                                templateDS.Tables["ShiftTrans"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                                templateDS.Tables["ShiftTrans"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                                templateDS.Tables["WeeklyOff"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                                templateDS.Tables["WeeklyOff"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;

                                templateDS.Tables["PaidHoliday"].DefaultView.RowFilter = "emp_code=" + Convert.ToString((templateDS.Tables["EmpList"].Rows[i]["emp_code"]));
                                templateDS.Tables["PaidHoliday"].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;


                                sb.Remove(0, sb.Length);
                                // The INSERT lists 29 columns against 29 markers. Parameters are
                                // bound by position, so the Add calls below must follow the column
                                // list exactly.
                                sb.Append(" Insert into " + mDAType + " ");
                                sb.Append(" (srno,ShiftId,ShiftInTime,ShiftOutTime,InTime,OutTime,TotHrs,");
                                sb.Append(" LateHrs,EarlyHrs,ExtraHrs,OtHrs,DAType1,UDAType1," + mDAType + ".Portion,DAType2,Remarks,");
                                sb.Append(" VehicleID,LateMark,gr_code,br_code,dept,CardPunch,");
                                sb.Append(" InOTApprov,OutOTApprov,nOtHrs,UploadId,UDAType2,emp_code,Dt) Values  ");
                                sb.Append(" (?, ?, ?, ?, ?, ?, ?, ");
                                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?,");
                                sb.Append(" ?, ?, ?, ?, ?, ?,");
                                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ? ) ");
                                // A new srno is taken from DbCommon.GetMaxID for each row, just
                                // before that row's insert.
                                nextsrno = DbCommon.GetMaxID(mDAType, "srno", mProvider);
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                                mCmd1.Parameters.Add("@ShiftInTime", OleDbType.DBTime);
                                mCmd1.Parameters.Add("@ShiftOutTime", OleDbType.DBTime);
                                mCmd1.Parameters.Add("@InTime", OleDbType.DBTime);
                                mCmd1.Parameters.Add("@OutTime", OleDbType.DBTime);
                                mCmd1.Parameters.Add("@TotHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@LateHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@ExtraHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@OtHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@DAType1", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Portion", OleDbType.Single);
                                mCmd1.Parameters.Add("@DAType2", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@VehicleID", OleDbType.Integer);
                                mCmd1.Parameters.Add("@LateMark", OleDbType.Single);
                                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@br_code", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@dept", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@CardPunch", OleDbType.Single);
                                mCmd1.Parameters.Add("@InOTApprov", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@OutOTApprov", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@nOtHrs", OleDbType.Single);
                                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate);

                                mCmd1.Parameters["@srno"].Value = nextsrno;
                                if (templateDS.Tables["ShiftTrans"].DefaultView.Count > 0)
                                {
                                    for (j = 0; j < templateDS.Tables["ShiftTrans"].DefaultView.Count; j++)
                                    {
                                        // Same rule as in fillDailyRegister: use the newest
                                        // assignment in force on the date, choosing the Saturday
                                        // or weekday shift.
                                        if (Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["dt"]) <= mFromDate)
                                        {
                                            if (mFromDate.DayOfWeek == DayOfWeek.Saturday)
                                            {
                                                mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(templateDS.Tables["ShiftTrans"].DefaultView[j]["SShiftId"]);
                                                mCmd1.Parameters["@ShiftInTime"].Value = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["SInTime"]);
                                                mCmd1.Parameters["@ShiftOutTime"].Value = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["SOutTime"]);
                                            }
                                            else
                                            {
                                                mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(templateDS.Tables["ShiftTrans"].DefaultView[j]["NShiftId"]);
                                                mCmd1.Parameters["@ShiftInTime"].Value = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["NInTime"]);
                                                mCmd1.Parameters["@ShiftOutTime"].Value = Convert.ToDateTime(templateDS.Tables["ShiftTrans"].DefaultView[j]["NOutTime"]);
                                            }
                                            break;
                                        }
                                    }
                                }

                                mCmd1.Parameters["@InTime"].Value = dtDefault;
                                mCmd1.Parameters["@OutTime"].Value = dtDefault;
                                mCmd1.Parameters["@TotHrs"].Value = 0;
                                mCmd1.Parameters["@LateHrs"].Value = 0;
                                mCmd1.Parameters["@EarlyHrs"].Value = 0;
                                mCmd1.Parameters["@ExtraHrs"].Value = 0;
                                mCmd1.Parameters["@OtHrs"].Value = 0;

                                // Uses the same comma-token weekly-off test as fillDailyRegister.
                                // Here the no-match case sets both type parameters to "---"
                                // explicitly.
                                if (templateDS.Tables["WeeklyOff"].DefaultView.Count > 0)
                                {
                                    mWKLYOFF = "";
                                    mWKLYOFF = "," + templateDS.Tables["WeeklyOff"].DefaultView[0]["WklyOff"].ToString() + ",";
                                    if (mWKLYOFF.Contains("," + DateAndTime.Weekday(mFromDate, Microsoft.VisualBasic.FirstDayOfWeek.Sunday) + TorriTix.GlobalFunctions.WeekNumber(mFromDate.Day) + ","))
                                    {
                                        if (dsTypes != null)
                                        {
                                            dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='WO'";
                                            dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                            mCmd1.Parameters["@DAType1"].Value = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                            mCmd1.Parameters["@UDAType1"].Value = "WO";
                                        }
                                    }
                                    else
                                    {
                                        mCmd1.Parameters["@DAType1"].Value = "---";
                                        mCmd1.Parameters["@UDAType1"].Value = "---";
                                    }
                                   
                                }
                                // Parameter values are objects, so Equals compares with the string
                                // "WO". If the employee has no weekly-off row, the values are
                                // still null and this holiday branch then sets them either to PH
                                // or to "---".
                                if (!"WO".Equals(mCmd1.Parameters["@UDAType1"].Value))
                                {
                                    if (templateDS.Tables["PaidHoliday"].DefaultView.Count > 0)
                                    {
                                        if (dsTypes != null)
                                        {
                                            dsTypes.Tables[0].DefaultView.RowFilter = "UserAttenType='PH'";
                                            dsTypes.Tables[0].DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                                            
                                                mCmd1.Parameters["@DAType1"].Value = Convert.ToString(dsTypes.Tables[0].DefaultView[0]["SpineType"]);
                                                mCmd1.Parameters["@UDAType1"].Value = "PH";
                                            
                                        }
                                    }
                                    else
                                    {
                                        // No holiday for this employee on this date, so the type
                                        // stays the "---" default.
                                        mCmd1.Parameters["@DAType1"].Value = "---";
                                        mCmd1.Parameters["@UDAType1"].Value = "---";
                                    }
                                }
                                mCmd1.Parameters["@Portion"].Value = 1;
                                mCmd1.Parameters["@DAType2"].Value = "---";
                                mCmd1.Parameters["@Remarks"].Value = "";
                                mCmd1.Parameters["@VehicleID"].Value = 0;
                                mCmd1.Parameters["@LateMark"].Value = 0;
                                mCmd1.Parameters["@gr_code"].Value = "";
                                mCmd1.Parameters["@br_code"].Value = "";
                                mCmd1.Parameters["@dept"].Value = "";
                                mCmd1.Parameters["@CardPunch"].Value = 0;
                                mCmd1.Parameters["@InOTApprov"].Value = "N";
                                mCmd1.Parameters["@OutOTApprov"].Value = "N";
                                mCmd1.Parameters["@nOtHrs"].Value = 0;
                                mCmd1.Parameters["@UploadId"].Value = 0;
                                mCmd1.Parameters["@UDAType2"].Value = "---";
                                mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(templateDS.Tables["EmpList"].Rows[i]["emp_code"]);
                                mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(mFromDate);
                                // The INSERT runs immediately for each employee, so rows for
                                // earlier employees and dates are already sent before any later
                                // failure.
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                    // Moving to the next day ends the loop once the cursor passes mToDate.
                    mFromDate = mFromDate.AddDays(1);
                }

                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }


        /// <summary>
        /// Returns shifts that are not weekly offs and whose InTime (or OutTime, when IsforInTime
        /// is false) falls between 30 and 20 minutes before the time of day in mInTime. The date
        /// part of mInTime is ignored. On any failure it returns null without setting ex.
        /// </summary>
        public DataSet ReturnShiftIds(DateTime mInTime, bool IsforInTime)
        {

            sb = new StringBuilder();
            DataSet ds1 = new DataSet();
            OleDbParameter par2;

            OleDbParameter par1;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                if (IsforInTime == true)
                {
                    sb.Append(" SELECT ShiftId,ShiftCode, InTime, OutTime, ShiftEmail from shifts where IsWeeklyOff=0 and InTime>=? and InTime<=?");
                }
                else
                {
                    sb.Append(" SELECT ShiftId,ShiftCode, InTime, OutTime, ShiftEmail from shifts where IsWeeklyOff=0 and OutTime>=? and OutTime<=?");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Both branches create the same DBTimeStamp parameters, so the range values below
                // decide the matching.
                if (BraneBex.GDatabaseType == 2) //SQL Server Database
                {
                    par1 = new OleDbParameter("@entry_time1", OleDbType.DBTimeStamp);
                    par2 = new OleDbParameter("@entry_time2", OleDbType.DBTimeStamp);
                }
                else
                {
                    par1 = new OleDbParameter("@entry_time1", OleDbType.DBTimeStamp);
                    par2 = new OleDbParameter("@entry_time2", OleDbType.DBTimeStamp);
                }

                mCmd1.Parameters.Add(par1);
                mCmd1.Parameters.Add(par2);
                if (BraneBex.GDatabaseType == 2 || BraneBex.GDatabaseType == 1) //SQL Server and Access Databases
                {
                    // Times are rebuilt on the date base that this database stores times on, with
                    // seconds dropped. For example, 09:05:40 gives a range from 08:35 to 08:45 on
                    // 1 Jan 1900.
                    DateTime mInTime1 = new DateTime(1900, 1, 1, mInTime.Hour, mInTime.Minute, 0);
                    DateTime mInTime2 = new DateTime(1900, 1, 1, mInTime.Hour, mInTime.Minute, 0);
                    mInTime1 = mInTime1.AddMinutes(-30);
                    mInTime2 = mInTime2.AddMinutes(-20);
                    mCmd1.Parameters[0].Value = mInTime1;
                    mCmd1.Parameters[1].Value = mInTime2;
                }
                else if (BraneBex.GDatabaseType == 3) //Oracle Databases
                {
                    // Oracle time columns use 30 Dec 1899 as their date part, so the range is
                    // built on that base.
                    DateTime mInTime1 = new DateTime(1899, 12, 30, mInTime.Hour, mInTime.Minute, 0);
                    DateTime mInTime2 = new DateTime(1899, 12, 30, mInTime.Hour, mInTime.Minute, 0);
                    mInTime1 = mInTime1.AddMinutes(-30);
                    mInTime2 = mInTime2.AddMinutes(-20);
                    mCmd1.Parameters[0].Value = mInTime1;
                    mCmd1.Parameters[1].Value = mInTime2;
                }

                da1 = new OleDbDataAdapter(mCmd1);

                // Fill creates its default table named "Table", so callers read the shifts from
                // Tables[0].
                da1.Fill(ds1);
                return ds1;
            }
            catch
            {
                ds1 = null;
                return null;

            }


        }
    }
}
