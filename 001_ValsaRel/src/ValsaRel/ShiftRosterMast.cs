/*
 * Reads and writes shift roster data: roster headers, their weekly shift patterns, their start
 * definitions, employee assignments to rosters, and the per-day ShiftTrans rows that generation
 * and import create. One instance keeps a single shared command, string builder and set of
 * properties. The usual flow is that a Callfill method loads a row into the properties, the caller
 * edits them, and a Save method writes them back, inserting when the key is zero and updating
 * otherwise. Every statement uses positional ? placeholders and runs through objDB, while list
 * methods only configure a caller's SqlDataSource. Bulk deletes and generation take delimited id
 * strings, loop per entry, and write activity log entries or an error text file as they go.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Sql;
using System.Data.SqlClient;
using WebConnection;
using BridaFen;
using SpineEssData;
using System.IO;
using System.Web.UI;
using TorriTix;
using System.Web.UI.WebControls;

namespace ValsaRel {
    /// <summary>
    /// Each instance holds mutable command, builder and record state in fields, so one instance
    /// should serve only one sequence of calls at a time.
    /// </summary>
    public class ShiftRosterMast {
        OleDbConnection Con = null;
        /// <summary>
        /// Shared by every method: each one refills it through BraneBex.GetCommand, and only its
        /// CommandText and Parameters are passed on to objDB, so a call overwrites whatever the
        /// previous call left here.
        /// </summary>
        OleDbCommand Cmd = null;
        /// <summary>
        /// Rebuilt or cleared at the start of nearly every method, so its content only means
        /// something inside the call that built it.
        /// </summary>
        StringBuilder sb = null;
        /// <summary>
        /// Summary returned by GenerateRosterForEmployees; the integer values 1 to 3 are set
        /// explicitly so they stay stable if members are reordered.
        /// </summary>
        public enum ResultStatus : int {
            Success = 1, SuccessWithErrors = 2, Error = 3
        }
        /// <summary>
        /// Holds the last exception caught by methods that swallow errors; no method here resets
        /// it, so it can still hold an error from an earlier call.
        /// </summary>
        public System.Exception ex = null;
        /// <summary>
        /// Given to the constructor and reused in three roles: the argument for creating objDB, the
        /// argument for DbCommon.GetMaxID, and the ConnectionString assigned to every configured
        /// SqlDataSource.
        /// </summary>
        string mProvider = "";
        /// <summary>
        /// Created once in the constructor; every reader, data set, non-query, transaction and data
        /// source setup in the class goes through it.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// objDB must exist before any other method runs, so it is built here from the same string
        /// that is stored in mProvider.
        /// </summary>
        public ShiftRosterMast(string mProvider) {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// These properties act as the record buffer: Callfill methods load them from the database
        /// and Save methods read them when building parameters, so their values persist between
        /// calls on the same instance.
        /// </summary>
        public Int32 RosterId {
            get;
            set;
        }
        public String RosterName {
            get;
            set;
        }
        public String RosterDesc {
            get;
            set;
        }
        public Int32 ShiftRosterTransId {
            get;
            set;
        }
        public Int32 RWeekId {
            get;
            set;
        }
        public Int32 RWeekDayNo {
            get;
            set;
        }
        public Int32 ShiftId {
            get;
            set;
        }
        public Int32 ShiftRosterDefId {
            get;
            set;
        }
        public String ShiftCode {
            get;
            set;
        }
        /// <summary>
        /// SaveShiftRosterDef binds this with OleDbType.DBDate, a date-only type, so any time part
        /// is not meant to reach the table.
        /// </summary>
        public DateTime RosterStDate {
            get;
            set;
        }
        public Int32 ShiftRosterAssignId {
            get;
            set;
        }
        public Int32 emp_code {
            get;
            set;
        }
        public String emp_name {
            get;
            set;
        }
        /// <summary>
        /// SaveRosterAssignment and SaveMultiRosterAssignment can move this value forward to the
        /// roster start date before writing, so after a save it holds the date that was actually
        /// stored.
        /// </summary>
        public DateTime ShiftAllotDate {
            get;
            set;
        }

        //************ Methods Of ShiftRosterMaster Class ************

        public bool SaveRosterMaster(ref string mErrMsg) {
            // Stays 0 on the update path; on the insert path it holds the new key from
            // DbCommon.GetMaxID, and its value later decides where the key parameter is placed.
            int mAction = 0;
            try {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref Cmd);
                // A RosterId of 0 means a new roster: the key from DbCommon.GetMaxID is written
                // back into RosterId, so after a successful insert the object refers to the new
                // row.
                if (RosterId == 0) {
                    sb.Append("Insert Into ShiftRosterMaster (RosterId,RosterName,RosterDesc) ");
                    sb.Append("Values(?, ?, ?) ");
                    mAction = DbCommon.GetMaxID("ShiftRosterMaster", "RosterId", mProvider);
                    RosterId = mAction;
                } else {
                    sb.Append("Update ShiftRosterMaster Set RosterName=?, RosterDesc=? ");
                    sb.Append("Where RosterId=? ");
                }
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                // OleDb binds ? placeholders by position, not by name, so the key must come first
                // for the insert and last for the update. The branch is chosen by mAction, so a
                // GetMaxID result of 0 would put the key last, in the update order.
                if (mAction != 0) {
                    Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                    Cmd.Parameters["@RosterId"].Value = RosterId;
                }
                Cmd.Parameters.Add("@RosterName", OleDbType.VarChar);
                Cmd.Parameters["@RosterName"].Value = RosterName;
                Cmd.Parameters.Add("@RosterDesc", OleDbType.VarChar);
                Cmd.Parameters["@RosterDesc"].Value = RosterDesc;
                if (mAction == 0) {
                    Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                    Cmd.Parameters["@RosterId"].Value = RosterId;
                }
                objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                return true;
            } catch (System.Data.OleDb.OleDbException OleDbEx) {
                // An OleDbException becomes a user message: for the one recognised error code, the
                // message text decides between a reference conflict and a duplicate key, and any
                // other code is reported by its number. Other exceptions are stored in ex and
                // leave mErrMsg unchanged.
                if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("related records"))
                    mErrMsg = "Cannot Save Data : Reference Already Exist in another data";
                else if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("duplicate key"))
                    mErrMsg = "Cannot Save Data : You are trying to Insert Duplicate Value";
                else
                    mErrMsg = OleDbEx.ErrorCode.ToString() + " Cannot Save Data ";
                return false;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
            }

        }

        /// <summary>
        /// Loads name and description for the given id into the properties. RosterId is never set
        /// from the argument, only reset to 0 when no row matches, so a miss can only be detected
        /// if RosterId was nonzero beforehand.
        /// </summary>
        public void CallfillRosterMaster(int mRosterId) {
            DbDataReader mReader = null;
            sb = new StringBuilder();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb.Append("Select RosterName, RosterDesc From ShiftRosterMaster ");
                sb.Append("Where RosterId=? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    // Concatenating with an empty string turns a DBNull column into an empty
                    // string, so null name or description columns load as "" instead of throwing.
                    this.RosterName = Convert.ToString("" + mReader["RosterName"]);
                    this.RosterDesc = Convert.ToString("" + mReader["RosterDesc"]);
                } else {
                    RosterId = 0;
                }
                mReader.Close();
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
                // Closes the reader only if an exception left it open; the explicit Close inside
                // the try covers the normal path.
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Sets the SQL, provider name and connection string on the caller's data source and passes
        /// it to objDB.GetSqlDataSource; the method returns nothing and records no errors.
        /// </summary>
        public void FillListRosterMast(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1) {
            sb = new StringBuilder();
            // Grouping is by RosterId alone, so the name and description are wrapped in Max to be
            // legal in the select list; each roster id has one name, so Max returns that name.
            sb.Append(" Select ShiftRosterMaster.RosterId, Max(RosterName) as RosterName, ");
            sb.Append(" Max(RosterDesc) as RosterDesc, COUNT(emp_code) as AllocEmpCount ");
            sb.Append(" From ShiftRosterMaster  ");
            // The left outer join keeps rosters with no assignment rows; COUNT(emp_code) ignores
            // the resulting nulls, so such rosters show an AllocEmpCount of 0.
            sb.Append(" left outer join ShiftRosterAssign on ShiftRosterAssign.RosterId = ShiftRosterMaster.RosterId ");
            sb.Append(" group by ShiftRosterMaster.RosterId  ");
            sb.Append(" Order By RosterName  ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Writes one activity log entry for a roster deletion with the given description; any
        /// exception is swallowed, so a logging failure never interrupts the delete loop that calls
        /// it.
        /// </summary>
        private static void saveSettingsDeleteRoster(string strdesc) {

            try {
                Page page = new Page();
                WebConnection.UserWebLog UWL = new WebConnection.UserWebLog();
                BridaFen.HomePageComp Comp = new HomePageComp();

                UWL.LogDesc = strdesc;
                UWL.TopMenuName = "Time";
                UWL.ModuleName = "Shift Roster > Create";
                UWL.Emp_code = Convert.ToInt32(page.Session["EmpCode"]);
                UWL.UserType = 2;
                // Rebuilding the date from its components drops the milliseconds, so the logged
                // time is whole seconds.
                UWL.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                UWL.ActionId = 3; //Delete

                // Outside a web request HttpContext.Current is null, so this line throws and the
                // empty catch drops the log entry without any trace.
                UWL.UserIP = HttpContext.Current.Request.UserHostAddress;
                UWL.saveUserWebLog(false);
            } catch (Exception ex) {
            } finally {
            }
        }

        /// <summary>
        /// Deletes one roster with its patterns and definitions, but only when no employee
        /// assignment refers to it; otherwise it leaves ErrMsg set and deletes nothing.
        /// </summary>
        private void DeleteShiftRosterMaster(int mRosterId, ref string ErrMsg) {
            int EmpCount = 0;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                try {
                    // The assignment count is checked before any delete. For example, a roster
                    // with 2 ShiftRosterAssign rows returns 2 and goes to the else branch with the
                    // reference message.
                    EmpCount = GetEmpCountForAllocRoster(mRosterId);
                    if (EmpCount == 0) //If Emps Not Alloc
                    {
                        // All three delete statements have a single ? bound to RosterId, so one
                        // parameter collection built once serves each of them.
                        Cmd.Parameters.Clear();
                        Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                        Cmd.Parameters["@RosterId"].Value = mRosterId;
                        objDB.BeginTrans();

                        sb.Clear();
                        // Definition and pattern rows are removed before the master row, all
                        // inside one transaction, so the master row goes last and a failure in any
                        // step rolls back all three.
                        sb.Append(" Delete From ShiftRosterDef Where RosterId=? ");
                        Cmd.CommandText = sb.ToString();
                        objDB.ExecTrans(Cmd.CommandText, Cmd.Parameters);

                        sb.Clear();
                        sb.Append(" Delete From ShiftRosterTrans Where RosterId=? ");
                        Cmd.CommandText = sb.ToString();
                        objDB.ExecTrans(Cmd.CommandText, Cmd.Parameters);

                        sb.Clear();
                        sb.Append(" Delete From ShiftRosterMaster Where RosterId=? ");
                        Cmd.CommandText = sb.ToString();
                        objDB.ExecTrans(Cmd.CommandText, Cmd.Parameters);
                    } else {
                        ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                    }

                    objDB.CommitTrans(true);

                } catch (Exception E) {
                    // Any failure inside the transaction block is reported with the same reference
                    // message as the assigned-roster case, and the transaction is rolled back.
                    ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                    objDB.RollbackTrans(true);
                }

            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Takes a comma-separated list of roster ids such as "3,7" and deletes each in turn
        /// through DeleteShiftRosterMaster.
        /// </summary>
        public void DeleteRosterMaster(string mRosterId, ref string ErrMsg) {
            try {
                sb = new StringBuilder();

                String[] arrTemp = { "," };
                // Splitting with StringSplitOptions.None keeps empty entries, so a trailing comma
                // yields an empty id that Convert.ToInt32 rejects, which ends the loop through the
                // outer catch.
                String[] arrIds = mRosterId.Split(arrTemp, StringSplitOptions.None);

                for (Int32 i = 0; i < arrIds.Length; i++) {
                    try {
                        // The roster is loaded first only so that RosterName holds its name for
                        // the log text written in the finally block after the delete.
                        CallfillRosterMaster(Convert.ToInt32(arrIds[i]));
                        DeleteShiftRosterMaster(Convert.ToInt32(arrIds[i]), ref ErrMsg);
                    } catch (OleDbException OleDbEx) {
                        // The loop stops at the first OleDbException that reaches this level; ids
                        // after it in the list are not attempted.
                        ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                        break;
                    } finally {
                        // ErrMsg is shared by reference across all ids and never reset in the
                        // loop, so once any id sets it, no later id in the same call is logged.
                        if (ErrMsg == "") {
                            StringBuilder strBuilder = new StringBuilder();
                            strBuilder.Clear();
                            strBuilder.Append("Roster Name : ");
                            strBuilder.Append(RosterName);
                            strBuilder.Append(", deleted ");
                            ShiftRosterMast.saveSettingsDeleteRoster(Convert.ToString(strBuilder));
                        }
                    }
                }
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Stores the highest RWeekId of the roster's pattern rows into RWeekId; it returns true
        /// when the query and conversion succeed and false on any exception.
        /// </summary>
        public Boolean CheckRecord(int mRosterId) {
            sb = new StringBuilder();
            DbDataReader mReader = null;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb.Append("Select max(RWeekId) as MaxRWeekId From ShiftRosterTrans ");
                sb.Append("Where RosterId = ? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    // An aggregate query returns one row even when nothing matches, so for a
                    // roster with no pattern rows MaxRWeekId is DBNull, Convert.ToInt32 throws,
                    // and the method returns false with RWeekId unchanged.
                    RWeekId = Convert.ToInt32(mReader["MaxRWeekId"]);
                }
                mReader.Close();
                return true;
            } catch (Exception ex) {
                return false;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Returns the roster's pattern rows ordered by week. On failure the result is null if the
        /// error came before the DataSet was created, or the empty DataSet if ExecDataSet itself
        /// threw.
        /// </summary>
        public DataSet callFillRosterWise(int mRosterId) {
            DataSet ds = null;
            sb = new StringBuilder();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb.Append("Select RosterId, RWeekId, RWeekDayNo, ShiftId ");
                sb.Append("From ShiftRosterTrans Where RosterId=? ");
                sb.Append("Order By RWeekId ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                ds = new DataSet();
                ds = objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters);
                return ds;
            } catch (System.Exception ex) {
                return ds;
            }
        }

        /// <summary>
        /// Always inserts one pattern row built from RosterId, RWeekId, RWeekDayNo and ShiftId,
        /// with a new key from DbCommon.GetMaxID; errors are stored in ex and the caller receives
        /// no status.
        /// </summary>
        public void SaveShiftRosterTrans() {
            sb = new StringBuilder();
            Int32 mAction = 0;
            BraneBex.GetCommand(ref Cmd);
            try {
                sb.Append("Insert Into ShiftRosterTrans (ShiftRosterTransId, RosterId, ");
                sb.Append("RWeekId, RWeekDayNo, ShiftId) Values (?, ?, ");
                sb.Append("?, ?, ?) ");

                // The new key is written back into ShiftRosterTransId, so after the call the
                // property names the row just inserted.
                mAction = DbCommon.GetMaxID("ShiftRosterTrans", "ShiftRosterTransId", mProvider);
                ShiftRosterTransId = mAction;
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@ShiftRosterTransId", OleDbType.Integer);
                Cmd.Parameters["@ShiftRosterTransId"].Value = ShiftRosterTransId;
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = RosterId;
                Cmd.Parameters.Add("@RWeekId", OleDbType.Integer);
                Cmd.Parameters["@RWeekId"].Value = RWeekId;
                Cmd.Parameters.Add("@RWeekDayNo", OleDbType.Integer);
                Cmd.Parameters["@RWeekDayNo"].Value = RWeekDayNo;
                Cmd.Parameters.Add("@ShiftId", OleDbType.Integer);
                Cmd.Parameters["@ShiftId"].Value = ShiftId;
                objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Removes every pattern row of the roster in one statement; failures only land in ex.
        /// </summary>
        public void DeleteShiftRosterTrans(int mRosterId) {
            try {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref Cmd);
                sb.Append(" Delete From ShiftRosterTrans Where RosterId=? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Inserts a roster definition when ShiftRosterDefId is 0 and otherwise updates it. It
        /// follows the same key, parameter order and error-message rules as SaveRosterMaster, but
        /// the update can also move the definition to another roster.
        /// </summary>
        public Boolean SaveShiftRosterDef(ref string mErrMsg) {
            int mAction = 0;
            try {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref Cmd);
                if (ShiftRosterDefId == 0) {
                    sb.Append("Insert Into ShiftRosterDef (ShiftRosterDefId,RosterId,ShiftId,RosterStDate,RWeekId) ");
                    sb.Append("Values(?, ?, ?, ?, ?) ");
                    mAction = DbCommon.GetMaxID("ShiftRosterDef", "ShiftRosterDefId", mProvider);
                    ShiftRosterDefId = mAction;
                } else {
                    sb.Append("Update ShiftRosterDef Set RosterId=?, ShiftId=?, RosterStDate=?, RWeekId=? ");
                    sb.Append("Where ShiftRosterDefId=? ");
                }
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                // Positional binding again: the key leads on insert and trails on update, matching
                // where ShiftRosterDefId sits in each statement.
                if (mAction != 0) {
                    Cmd.Parameters.Add("@ShiftRosterDefId", OleDbType.Integer);
                    Cmd.Parameters["@ShiftRosterDefId"].Value = ShiftRosterDefId;
                }
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = RosterId;
                Cmd.Parameters.Add("@ShiftId", OleDbType.Integer);
                Cmd.Parameters["@ShiftId"].Value = ShiftId;
                Cmd.Parameters.Add("@RosterStDate", OleDbType.DBDate);
                Cmd.Parameters["@RosterStDate"].Value = RosterStDate;
                Cmd.Parameters.Add("@RWeekId", OleDbType.Integer);
                Cmd.Parameters["@RWeekId"].Value = RWeekId;
                if (mAction == 0) {
                    Cmd.Parameters.Add("@ShiftRosterDefId", OleDbType.Integer);
                    Cmd.Parameters["@ShiftRosterDefId"].Value = ShiftRosterDefId;
                }
                objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                return true;
            } catch (System.Data.OleDb.OleDbException OleDbEx) {
                if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("related records"))
                    mErrMsg = "Cannot Save Data : Reference Already Exist in another data";
                else if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("duplicate key"))
                    mErrMsg = "Cannot Save Data : You are trying to Insert Duplicate Value";
                else
                    mErrMsg = OleDbEx.ErrorCode.ToString() + " Cannot Save Data ";
                return false;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
            }
        }

        /// <summary>
        /// Loads one definition together with the roster name and shift code. ShiftRosterDefId is
        /// not set from the argument, only cleared to 0 on a miss.
        /// </summary>
        public void CallfillShiftRosterDef(int mShiftRosterDefId) {
            DbDataReader mReader = null;
            sb = new StringBuilder();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb.Append("Select ShiftRosterDef.ShiftRosterDefId,ShiftRosterDef.RosterId, ");
                sb.Append("ShiftRosterDef.ShiftId,RosterName,Shifts.ShiftCode,RosterStDate,RWeekId ");
                // The comma joins act as inner joins, so a definition whose roster or shift row is
                // missing returns no row and is treated as not found.
                sb.Append("From ShiftRosterDef,ShiftRosterMaster,Shifts ");
                sb.Append("Where ShiftRosterDef.RosterId=ShiftRosterMaster.RosterId ");
                sb.Append("And ShiftRosterDef.ShiftId=Shifts.ShiftId ");
                sb.Append("And ShiftRosterDefId=? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@ShiftRosterDefId", OleDbType.Integer);
                Cmd.Parameters["@ShiftRosterDefId"].Value = mShiftRosterDefId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    RosterId = Convert.ToInt32(mReader["RosterId"]);
                    RosterName = Convert.ToString("" + mReader["RosterName"]);
                    ShiftId = Convert.ToInt32(mReader["ShiftId"]);
                    ShiftCode = Convert.ToString("" + mReader["ShiftCode"]);
                    // Convert.ToDateTime throws on a DBNull start date, which leaves the later
                    // properties unset and stores the exception in ex.
                    RosterStDate = Convert.ToDateTime(mReader["RosterStDate"]);
                    RWeekId = Convert.ToInt32(mReader["RWeekId"]);
                } else {
                    ShiftRosterDefId = 0;
                }
                mReader.Close();
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Returns all definitions, newest start date first, with AllocEmpCount filled from a
        /// second query. It returns null on failure, with the exception in ex.
        /// </summary>
        public DataView FillListRosterDef() {
            sb = new StringBuilder();
            DataTable dtShiftRosterDef = new DataTable();
            DataTable dtRosterAlloc = new DataTable();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                // The SQL text depends on BraneBex.GDatabaseType because string concatenation
                // differs between dialects: + in branch 2, concat in branch 4, || in branch 3. Any
                // other value leaves the builder empty.
                switch (BraneBex.GDatabaseType) {
                    case 2: //SqlServer
                        sb.Append("Select ShiftRosterDefId,ShiftRosterDef.RosterId, ");
                        sb.Append("ShiftRosterMaster.RosterName,ShiftRosterDef.ShiftId, ");
                        // ShiftCode is rebuilt for display as shift code, " + ", then week id; for
                        // example shift code GEN with RWeekId 2 gives "GEN + 2".
                        sb.Append("Shifts.ShiftCode+' + '+ltrim(ShiftRosterDef.RWeekId) as ShiftCode,RosterStDate ");
                        // AllocEmpCount starts as a constant 0 and lnkViewPlanner as an empty
                        // string so the result already has these columns; the loop below
                        // overwrites the counts.
                        sb.Append(", 0 as AllocEmpCount,'' as lnkViewPlanner ");
                        sb.Append("From ShiftRosterDef,ShiftRosterMaster,Shifts ");
                        sb.Append("Where ShiftRosterDef.RosterId=ShiftRosterMaster.RosterId ");
                        sb.Append("And ShiftRosterDef.ShiftId=Shifts.ShiftId ");
                        sb.Append("Order By RosterStDate desc");
                        break;
                    case 4: //MySql
                        sb.Append("Select ShiftRosterDefId,ShiftRosterDef.RosterId, ");
                        sb.Append("ShiftRosterMaster.RosterName,ShiftRosterDef.ShiftId, ");
                        sb.Append(" concat( Shifts.ShiftCode , ' + ' , ltrim(ShiftRosterDef.RWeekId)) as ShiftCode,RosterStDate ");
                        sb.Append(", 0 as AllocEmpCount,'' as lnkViewPlanner ");
                        sb.Append("From ShiftRosterDef,ShiftRosterMaster,Shifts ");
                        sb.Append("Where ShiftRosterDef.RosterId=ShiftRosterMaster.RosterId ");
                        sb.Append("And ShiftRosterDef.ShiftId=Shifts.ShiftId ");
                        sb.Append("Order By RosterStDate desc");
                        break;
                    case 3: //Oracle
                        sb.Append("Select ShiftRosterDefId,ShiftRosterDef.RosterId, ");
                        sb.Append("ShiftRosterMaster.RosterName,ShiftRosterDef.ShiftId, ");
                        sb.Append("Shifts.ShiftCode||' + '||ShiftRosterDef.RWeekId as ShiftCode,RosterStDate ");
                        sb.Append(", 0 as AllocEmpCount,'' as lnkViewPlanner ");
                        sb.Append("From ShiftRosterDef,ShiftRosterMaster,Shifts ");
                        sb.Append("Where ShiftRosterDef.RosterId=ShiftRosterMaster.RosterId ");
                        sb.Append("And ShiftRosterDef.ShiftId=Shifts.ShiftId ");
                        sb.Append("Order By RosterStDate desc ");
                        break;
                }
                Cmd.CommandText = sb.ToString();
                dtShiftRosterDef = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters));

                sb.Clear();
                // Counts assignment rows per roster in one grouped query instead of one query per
                // definition.
                sb.Append("select RosterId,COUNT(ShiftRosterAssignId) as RosterAllocCnt ");
                sb.Append(" from ShiftRosterAssign ");
                sb.Append(" group by RosterId ");
                Cmd.CommandText = sb.ToString();
                dtRosterAlloc = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters));
                DataView dataView = dtShiftRosterDef.DefaultView;
                // For each counted roster the view is filtered to that RosterId and only the first
                // visible row gets the count. For example, a roster with two definitions and 3
                // assignments shows 3 on its first definition in view order and 0 on the other.
                for (int x = 0; x < dtRosterAlloc.Rows.Count; x++) {
                    dataView.RowFilter = "RosterId = " + dtRosterAlloc.Rows[x]["RosterId"];
                    if (dataView.Count > 0) dataView[0]["AllocEmpCount"] = dtRosterAlloc.Rows[x]["RosterAllocCnt"];
                }
                // Clears the filter before returning so the caller sees every definition, not just
                // the last roster processed.
                dataView.RowFilter = "";

                return dataView;
            } catch (System.Exception ex) {
                this.ex = ex;
                return null;
            } finally {
            }

        }

        /// <summary>
        /// Deletes one definition; an OleDbException becomes the reference message in ErrMsg, while
        /// any other exception goes to ex.
        /// </summary>
        private void DeleteShiftRosterDef(int mShiftRosterDefId, ref string ErrMsg) {
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Append(" Delete From ShiftRosterDef Where ShiftRosterDefId=? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@ShiftRosterDefId", OleDbType.Integer);
                try {
                    Cmd.Parameters["@ShiftRosterDefId"].Value = mShiftRosterDefId;
                    objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                } catch (OleDbException OleDbEx) {
                    ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                }
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Takes comma-separated definition ids and deletes each one. Because each failure is
        /// caught inside DeleteShiftRosterDef, later ids are still attempted after one fails.
        /// </summary>
        public void DeleteRosterDef(string mRosterId, ref string ErrMsg) {
            try {
                sb = new StringBuilder();
                String[] arrTemp = { "," };
                String[] arrIds = mRosterId.Split(arrTemp, StringSplitOptions.None);

                for (Int32 i = 0; i < arrIds.Length; i++) {
                    try {
                        DeleteShiftRosterDef(Convert.ToInt32(arrIds[i]), ref ErrMsg);
                    } catch (OleDbException OleDbEx) {
                        ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                    }
                }
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Lists each roster that has at least one pattern row, once per roster because of
        /// Distinct, ordered by name.
        /// </summary>
        public void FillRosterTransDelete(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1) {
            sb = new StringBuilder();
            sb.Append("Select Distinct ShiftRosterTrans.RosterId, ");
            sb.Append("ShiftRosterMaster.RosterName,ShiftRosterMaster.RosterDesc ");
            sb.Append("From ShiftRosterTrans,ShiftRosterMaster ");
            sb.Append("Where ShiftRosterTrans.RosterId=ShiftRosterMaster.RosterId ");
            sb.Append("Order By RosterName ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Returns the distinct roster ids that have a definition, or null on any failure.
        /// </summary>
        public DataTable ShiftRosterDefList() {
            DataTable Dt = new DataTable();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Append("Select Distinct RosterId From ShiftRosterDef ");
                Cmd.CommandText = sb.ToString();
                Dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters));
                return Dt;
            } catch (System.Exception ex) {
                Dt = null;
                return null;
            }
        }

        /// <summary>
        /// Saves one employee assignment from emp_code, RosterId and ShiftAllotDate, first
        /// adjusting the date and reusing an existing row for that employee and date when there is
        /// one.
        /// </summary>
        public Boolean SaveRosterAssignment(ref string mErrMsg) {
            int mAction = 0;
            try {
                sb = new StringBuilder();
                // The allot date is never earlier than the roster start. With start day 10 and
                // allot day 5, the stored date becomes day 10. With no definition row, the helper
                // returns the current time, so any past allot date becomes today.
                DateTime dtRosterStartDt = GetRosterStartDtFromRosterDef(RosterId);
                if (dtRosterStartDt.Date > ShiftAllotDate.Date)
                    ShiftAllotDate = dtRosterStartDt.Date;

                // With no key given, an existing assignment for the same employee on the adjusted
                // date is looked up, so saving the same employee and date twice updates that row
                // instead of adding a second one.
                if (ShiftRosterAssignId == 0)
                    ShiftRosterAssignId = GetShiftRosterAssignIdForDt(emp_code, ShiftAllotDate);

                BraneBex.GetCommand(ref Cmd);
                sb.Clear();
                if (ShiftRosterAssignId == 0) {
                    sb.Append("Insert Into ShiftRosterAssign (ShiftRosterAssignId,Emp_Code, ");
                    sb.Append("RosterId, ShiftAllotDate) Values(?, ?, ?, ?) ");
                    mAction = DbCommon.GetMaxID("ShiftRosterAssign", "ShiftRosterAssignId", mProvider);
                    ShiftRosterAssignId = mAction;
                } else {
                    sb.Append("Update ShiftRosterAssign Set Emp_Code=?,RosterId=? ");
                    sb.Append(" ,ShiftAllotDate = ? ");
                    sb.Append("Where ShiftRosterAssignId=? ");
                }
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                // Same positional rule as the other saves: the key is bound first for the insert
                // and last for the update.
                if (mAction != 0) {
                    Cmd.Parameters.Add("@ShiftRosterAssignId", OleDbType.Integer);
                    Cmd.Parameters["@ShiftRosterAssignId"].Value = ShiftRosterAssignId;
                }
                Cmd.Parameters.Add("@Emp_Code", OleDbType.Integer);
                Cmd.Parameters["@Emp_Code"].Value = emp_code;
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = RosterId;
                Cmd.Parameters.Add("@ShiftAllotDate", OleDbType.Date);
                Cmd.Parameters["@ShiftAllotDate"].Value = ShiftAllotDate;
                if (mAction == 0) {
                    Cmd.Parameters.Add("@ShiftRosterAssignId", OleDbType.Integer);
                    Cmd.Parameters["@ShiftRosterAssignId"].Value = ShiftRosterAssignId;
                }
                objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                return true;
            } catch (System.Data.OleDb.OleDbException OleDbEx) {
                if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("related records"))
                    mErrMsg = "Cannot Save Data : Reference Already Exist in another data";
                else if (OleDbEx.ErrorCode.ToString() == "-2147217873" && OleDbEx.Message.Contains("duplicate key"))
                    mErrMsg = "Cannot Save Data : You are trying to Insert Duplicate Value";
                else
                    mErrMsg = OleDbEx.ErrorCode.ToString() + " Cannot Save Data ";
                return false;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
            }

        }

        /// <summary>
        /// Loads employee, roster and allot date for one assignment into the properties;
        /// ShiftRosterAssignId is only changed, to 0, when no row matches.
        /// </summary>
        public void CallfillRosterAssignment(Int32 mShiftRosterAssignId) {
            DbDataReader mReader = null;
            sb = new StringBuilder();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb.Append(" Select ShiftRosterAssign.Emp_Code,ShiftRosterAssign.ShiftRosterAssignId,   ");
                sb.Append(" Empinfo.Emp_Name,ShiftRosterMaster.RosterName, ShiftRosterAssign.RosterId   ");
                sb.Append(" ,ShiftRosterAssign.ShiftAllotDate ");
                sb.Append(" From ShiftRosterAssign,Empinfo,ShiftRosterMaster   ");
                sb.Append(" Where  ShiftRosterAssign.Emp_code=Empinfo.Emp_code   ");
                sb.Append(" and ShiftRosterMaster.RosterId = ShiftRosterAssign.RosterId ");
                sb.Append(" And ShiftRosterAssignId = ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@ShiftRosterAssignId", OleDbType.Integer);
                Cmd.Parameters["@ShiftRosterAssignId"].Value = mShiftRosterAssignId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    // A DBNull code becomes an empty string here, which Convert.ToInt32 rejects,
                    // so control goes to the catch and the remaining properties keep their earlier
                    // values.
                    emp_code = Convert.ToInt32("" + mReader["Emp_Code"]);
                    RosterId = Convert.ToInt32("" + mReader["RosterId"]);
                    emp_name = Convert.ToString("" + mReader["Emp_Name"]);
                    RosterName = Convert.ToString("" + mReader["RosterName"]);
                    ShiftAllotDate = Convert.ToDateTime(mReader["ShiftAllotDate"]);
                } else {
                    ShiftRosterAssignId = 0;
                }

                mReader.Close();
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Configures the caller's data source to list assignments with employee and roster names,
        /// newest allot date first; the clause from GlobalFunctions.SetEmpCheckerFilter is added
        /// before the ordering.
        /// </summary>
        public void FillListRosterAssignment(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1) {
            sb = new StringBuilder();
            sb.Append(" Select ShiftRosterAssignId,ShiftRosterAssign.Emp_Code, ");
            sb.Append(" ShiftRosterMaster.RosterName,Empinfo.Emp_t_code,Empinfo.Emp_Name, ");
            sb.Append(" ShiftRosterAssign.ShiftAllotDate, ShiftRosterAssign.RosterId ");
            sb.Append(" From ShiftRosterAssign,Empinfo,ShiftRosterMaster ");
            sb.Append(" Where ShiftRosterAssign.emp_code=Empinfo.emp_code ");
            sb.Append(" And ShiftRosterAssign.RosterId=ShiftRosterMaster.RosterId ");
            sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
            sb.Append(" Order By ShiftAllotDate desc ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Deletes one assignment row; an OleDbException is turned into the reference message in
        /// ErrMsg and other errors go to ex.
        /// </summary>
        private void DeleteRosterAssignment(int mShiftRosterAssignId, ref string ErrMsg) {
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Append(" Delete From ShiftRosterAssign Where ShiftRosterAssignId=? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@ShiftRosterAssignId", OleDbType.Integer);
                try {
                    Cmd.Parameters["@ShiftRosterAssignId"].Value = mShiftRosterAssignId;
                    objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                } catch (OleDbException OleDbEx) {
                    ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                }
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Takes comma-separated assignment ids, for example "4,9", and deletes each through
        /// DeleteRosterAssignment.
        /// </summary>
        public void DeleteRosterAssign(string mShiftRosterAssignId, ref string ErrMsg) {
            try {
                sb = new StringBuilder();
                String[] arrTemp = { "," };
                String[] arrIds = mShiftRosterAssignId.Split(arrTemp, StringSplitOptions.None);

                for (Int32 i = 0; i < arrIds.Length; i++) {
                    try {
                        DeleteRosterAssignment(Convert.ToInt32(arrIds[i]), ref ErrMsg);
                    } catch (OleDbException OleDbEx) {
                        ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                        break;
                    }
                }
            } catch (System.Exception ex) {
                this.ex = ex;
            } finally {
            }
        }

        /// <summary>
        /// Builds a report of assignments whose allot date falls in the inclusive range, joined to
        /// definitions, employees and roster names, ordered by employee code. It returns null on
        /// any failure, including an unparsable date string.
        /// </summary>
        public DataSet GetRosterAssignmentReport(string mFilter, string mIsGenerated, string mFromDt, string mToDt, string strEmpStatus = "") {
            DataSet objDataSet = null;
            try {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref Cmd);
                sb.Append("Select ShiftRosterAssignId,ShiftRosterAssign.Emp_Code, ");
                sb.Append("ShiftRosterMaster.RosterName,Empinfo.Emp_t_code,Empinfo.Emp_Name, ");
                sb.Append("ShiftRosterDef.RosterStDate, ShiftRosterAssign.ShiftAllotDate, ShiftRosterAssign.RosterId ");
                // Joining ShiftRosterDef by RosterId yields one output row per definition of the
                // roster, so an assignment to a roster with two definitions appears twice, once
                // with each RosterStDate.
                sb.Append("From ShiftRosterAssign,ShiftRosterDef,Empinfo,ShiftRosterMaster ");
                sb.Append("Where ShiftRosterAssign.emp_code=Empinfo.emp_code ");
                sb.Append("And ShiftRosterAssign.RosterId=ShiftRosterDef.RosterId ");
                sb.Append("And ShiftRosterDef.RosterId=ShiftRosterMaster.RosterId And 1=1 ");
                sb.Append("And ShiftRosterAssign.ShiftAllotDate >= ? ");
                sb.Append("And ShiftRosterAssign.ShiftAllotDate <= ? ");
                // The two date parameters are added before anything else because their
                // placeholders come first in the text; OleDb matches them by position.
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@FromDt", OleDbType.DBDate);
                Cmd.Parameters.Add("@ToDt", OleDbType.DBDate);
                Cmd.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDt);
                Cmd.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDt);
                // The filter text is appended with no parameters of its own, so any ? in it would
                // be bound to whatever SetEmployeeStatus adds next.
                if (mFilter != "") {
                    sb.Append(mFilter);
                }
                // SetEmployeeStatus receives both the command and the builder by reference, so it
                // can add clause text and parameters after the date ones, keeping their positions
                // aligned.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref Cmd, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Order By Empinfo.Emp_t_code ");

                Cmd.CommandText = sb.ToString();
                objDataSet = new DataSet();
                objDataSet = objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters);
                return objDataSet;
            } catch (System.Exception ex) {
                objDataSet = null;
                return null;
            }

        }

        /// <summary>
        /// Configures the caller's data source with checker='Y' employees plus designation and
        /// branch; the left join keeps employees without a designation, with a null design.
        /// </summary>
        public void FillEmployeesForMultiRosterAssign(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, string pFilter, String strEmpStatus) {
            try {
                sb = new StringBuilder();
                sb.Append(" SELECT empinfo.emp_code,empinfo.emp_name, ");
                sb.Append(" empinfo.emp_t_code,empinfo.br_code as branch,DesigMaster.DesigName as design ");
                sb.Append(" from empinfo left outer join DesigMaster on DesigMaster.DesigId = empinfo.DesigId ");
                sb.Append(" where empinfo.checker='Y' ");
                sb.Append(pFilter);
                // Existing select parameters are cleared so that only those added by
                // SetEmployeeStatus remain, matching the placeholders in the new text.
                mSqlDataSource1.SelectParameters.Clear();
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by empinfo.emp_t_code ");
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            } catch (System.Exception ex) {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Configures the caller's data source with employees that have assignments, optionally
        /// limited by allot date range and roster, each pair of employee and assignment listed once
        /// because of distinct.
        /// </summary>
        public void GetEmpsForShiftRosterAssign(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mFilter, string mFromDt, string mToDt, int pRosterId, string strEmpStatus) {
            try {
                sb = new StringBuilder();
                sb.Append(" select distinct empinfo.emp_code,ShiftRosterAssign.RosterId,empinfo.emp_name, ");
                sb.Append(" empinfo.emp_t_code,ShiftRosterMaster.RosterName,ShiftRosterAssign.ShiftAllotDate, ");
                sb.Append(" DesigMaster.DesigName as design,empinfo.br_code as branch ");
                sb.Append(" from empinfo ");
                sb.Append(" left outer join DesigMaster on DesigMaster.DesigId = empinfo.DesigId ");
                sb.Append(" inner join ShiftRosterAssign on empinfo.emp_code = ShiftRosterAssign.emp_code ");
                sb.Append(" inner join ShiftRosterMaster on ShiftRosterMaster.RosterId = ShiftRosterAssign.RosterId ");
                sb.Append(" where empinfo.checker='Y' ");
                // A non-empty mFromDt adds both date bounds, so mToDt must then hold a date too;
                // pRosterId 0 means every roster.
                if (mFromDt != "")
                    sb.Append(" and ShiftRosterAssign.ShiftAllotDate >= ? and ShiftRosterAssign.ShiftAllotDate <= ? ");
                if (pRosterId != 0)
                    sb.Append(" and ShiftRosterAssign.RosterId = ? ");
                if (mFilter != "") {
                    sb.Append(mFilter);
                }
                // Parameters are added in the same order as their placeholders: both dates, then
                // the roster, then whatever SetEmployeeStatus adds.
                mSqlDataSource.SelectParameters.Clear();
                if (mFromDt != "") {
                    mSqlDataSource.SelectParameters.Add("@FromDt", System.TypeCode.DateTime, mFromDt);
                    mSqlDataSource.SelectParameters.Add("@ToDt", System.TypeCode.DateTime, mToDt);
                }
                if (pRosterId != 0)
                    mSqlDataSource.SelectParameters.Add("@RosterId", System.TypeCode.Int32, pRosterId.ToString());
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by empinfo.emp_name ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            } catch (System.Exception ex) {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Regenerates daily ShiftTrans rows for several employees up to dtGenerateToDate, each
        /// inside its own transaction. It counts successes and failures, logs each success, writes
        /// failures to the error file, and returns a ResultStatus summary.
        /// </summary>
        public ResultStatus GenerateRosterForEmployees(string Ids, DateTime dtGenerateToDate, int pRosterId = 0) {
            string mErrorMsg = "";
            int mGeneratedCnt = 0;
            int mNoOfErrors = 0;
            bool GeneratedFirstTime = true;
            DataTable dtDataTable = new DataTable();
            try {
                BraneBex.GetCommand(ref Cmd);
                // A string of length 0 or 1 is treated as nothing to do and returns Success
                // without touching the database.
                if (Ids.Length > 1) {
                    Shifts objShifts = new Shifts(this.mProvider);
                    string[] arrTemp = Ids.Split(',');
                    sb = new StringBuilder();
                    // The delete removes the employee's existing rows from that employee's start
                    // date through dtGenerateToDate, both inclusive, so generation replaces rather
                    // than duplicates days.
                    sb.Append(" Delete From ShiftTrans Where emp_code = ? and ( dt >= ? and dt <= ? ) ");
                    if (pRosterId > 0)
                        dtDataTable = objShifts.GetRosterData(dtGenerateToDate, pRosterId, ref mErrorMsg);
                    for (int i = 0; i < arrTemp.Count(); i++) {
                        // Each employee gets a separate transaction: the delete and the assignment
                        // commit or roll back together, and one employee's failure does not undo
                        // another's.
                        objDB.BeginTrans();
                        Cmd.CommandText = sb.ToString();
                        // Each entry is split on underscores: arr[0] is the employee code, arr[2]
                        // the start date, and arr[1] is passed to AssignRosterNew as its second
                        // integer. For example "12_3_<date>" gives employee 12.
                        String[] arr = arrTemp[i].Split('_');
                        Cmd.Parameters.Clear();
                        Cmd.Parameters.Add("@EmpCode", OleDbType.Integer).Value = Convert.ToInt32(arr[0].ToString());
                        Cmd.Parameters.Add("@ShiftAllotDate1", OleDbType.Date).Value = Convert.ToDateTime(arr[2]);
                        Cmd.Parameters.Add("@ShiftAllotDate2", OleDbType.Date).Value = dtGenerateToDate;
                        objDB.ExecTrans(Cmd.CommandText, Cmd.Parameters);
                        if (pRosterId > 0) {

                            // An empty roster table rolls back, records one error with employee 0
                            // in the file, and stops the whole loop, so the remaining employees
                            // are neither attempted nor counted.
                            if (dtDataTable.Rows.Count == 0) {
                                objDB.RollbackTrans(true);
                                mNoOfErrors = mNoOfErrors + 1;
                                GenerateErrorFile(GeneratedFirstTime, 0, mErrorMsg);
                                GeneratedFirstTime = false;
                                break;
                            }

                            // Keeps only roster rows whose Date text parses to the employee's
                            // start date or later. CopyToDataTable throws when no row qualifies,
                            // which sends control to the outer catch: the open transaction is
                            // rolled back and Error is returned, while earlier employees stay
                            // committed.
                            DataTable dtDataTable1 = dtDataTable.AsEnumerable()
                                                        .Where(row => DateTime.Parse(row.Field<string>("Date")) >= (Convert.ToDateTime(arr[2])))
                                                        .CopyToDataTable();
                            // The commit, counter and history log happen only when
                            // AssignSingleRoster reports true; on false its mErrorMsg goes into
                            // the error file.
                            if (objShifts.AssignSingleRoster(objDB, Convert.ToDateTime(arr[2]), Convert.ToInt32(arr[0]), dtDataTable1, ref mErrorMsg)) {
                                objDB.CommitTrans(true);
                                mGeneratedCnt = mGeneratedCnt + 1;
                                //save history
                                saveSettingsLog(Convert.ToString(arr[0]), arr[2], TorriTix.GlobalFunctions.FormatDate(dtGenerateToDate, 133), "");
                            } else {
                                objDB.RollbackTrans(true);
                                mNoOfErrors = mNoOfErrors + 1;
                                GenerateErrorFile(GeneratedFirstTime, Convert.ToInt32(arr[0]), mErrorMsg);
                                GeneratedFirstTime = false;
                            }
                        } else {
                            // Without a roster id, each employee is generated through
                            // AssignRosterNew with the employee's own start date and the shared
                            // end date, using the same commit-or-rollback handling.
                            if (objShifts.AssignRosterNew(objDB, Convert.ToDateTime(arr[2]), dtGenerateToDate, Convert.ToInt32(arr[0]), Convert.ToInt32(arr[1]), ref mErrorMsg)) {
                                objDB.CommitTrans(true);
                                mGeneratedCnt = mGeneratedCnt + 1;
                                //save history
                                saveSettingsLog(Convert.ToString(arr[0]), arr[2], TorriTix.GlobalFunctions.FormatDate(dtGenerateToDate, 133), "");
                            } else {
                                objDB.RollbackTrans(true);
                                mNoOfErrors = mNoOfErrors + 1;
                                GenerateErrorFile(GeneratedFirstTime, Convert.ToInt32(arr[0]), mErrorMsg);
                                GeneratedFirstTime = false;
                            }
                        }
                    }
                    // Maps the counts to a status. For example, 3 generated and 1 error gives
                    // SuccessWithErrors, 0 generated and 2 errors gives Error, and 0 of each gives
                    // Success.
                    if (mGeneratedCnt > 0 && mNoOfErrors > 0)
                        return ResultStatus.SuccessWithErrors;
                    else if (mGeneratedCnt > 0 && mNoOfErrors == 0)
                        return ResultStatus.Success;
                    else if (mGeneratedCnt == 0 && mNoOfErrors > 0)
                        return ResultStatus.Error;
                    else
                        return ResultStatus.Success;

                } else {
                    return ResultStatus.Success;
                }

            } catch (System.Exception ex) {
                this.ex = ex;
                // The rollback is attempted in its own try because the exception may have happened
                // when no transaction was open, and that second failure is ignored.
                try {
                    objDB.RollbackTrans(true);
                } catch (System.Exception) {
                }
                return ResultStatus.Error;
            } finally {
            }
        }
        /// <summary>
        /// Logs one generation activity entry per employee using the employee value from
        /// GetMasterValue and the two date strings; all exceptions are swallowed, so a logging
        /// failure never changes the generation result.
        /// </summary>
        private static void saveSettingsLog(string EmpCode, string ApplicationDate, string ToDate, string str) {
            try {
                BridaFen.HomePageComp Comp = new HomePageComp();
                Page page = new Page();
                WebConnection.UserWebLog UWL = new WebConnection.UserWebLog();

                String str1 = "Roster Generated For Emloyee   " + Comp.GetMasterValue("Employee", EmpCode) + " From  " + ApplicationDate + " To " + ToDate;
                UWL.LogDesc = str1;
                UWL.TopMenuName = "Time";
                UWL.ModuleName = "Shift Roster > Generation Roster";
                UWL.Emp_code = Convert.ToInt32(page.Session["EmpCode"]);
                UWL.UserType = 2;
                UWL.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                UWL.ActionId = 1; //Add

                UWL.UserIP = HttpContext.Current.Request.UserHostAddress;
                UWL.saveUserWebLog(false);
            } catch (Exception ex) {
            } finally {
            }
        }

        /// <summary>
        /// Writes one failure entry to the roster log text file under the user data path. The first
        /// call of a run passes true to prepare the directory and file and write a header; later
        /// calls append only.
        /// </summary>
        private void GenerateErrorFile(bool isDeleteCreate, int pEmpCode, string pErrorMsg) {
            FileStream fs = null;
            StreamWriter mWriter = null;
            Page page = new Page();
            string mFName = "RosterLog.txt";
            String dataPath = @"/RosterLog/";
            BridaFen.EmpInfo objEmpInfo = new EmpInfo(mProvider);
            objEmpInfo.CallFill_EmpInfo(pEmpCode);
            try {
                // For the first error of a run, the directory helper runs and the file helper is
                // called on the log path, so the entries that follow start the log for this run.
                if (isDeleteCreate) {
                    GlobalFunctions.CheckDirectoryExists_Create(GlobalFunctions.GetUserDataPath(dataPath));
                    string str = string.Empty;
                    if (!GlobalFunctions.CheckFileExists_Delete(GlobalFunctions.GetUserDataPath(dataPath, mFName), ref str)) {
                    }
                }
                // Append mode creates the file when it does not exist and otherwise adds to its
                // end, so entries from later calls follow the header.
                fs = new FileStream(GlobalFunctions.GetUserDataPath(dataPath, mFName), FileMode.Append, FileAccess.Write);
                mWriter = new StreamWriter(fs);
                if (isDeleteCreate) {
                    mWriter.Write("Date of Generation : ");
                    mWriter.Write(GlobalFunctions.FormatDate(DateTime.Now, 6)); mWriter.Write(" ");
                    mWriter.WriteLine(GlobalFunctions.FormatTime(Convert.ToString(DateTime.Now.TimeOfDay), 110));
                    mWriter.WriteLine("Errors occurred while generating roster for following employees. ");
                    mWriter.WriteLine("");
                }
                // Employee name and code are written only for a positive code; the empty-roster
                // case passes 0 and logs just the message.
                if (pEmpCode > 0) {
                    mWriter.Write("Emp Name : ");
                    mWriter.WriteLine(objEmpInfo.EmpName);
                    mWriter.Write("Emp Code : ");
                    mWriter.WriteLine(objEmpInfo.EmpTCode); 
                }
                mWriter.Write("Error Description : ");
                mWriter.WriteLine(pErrorMsg);
                mWriter.WriteLine("----------------------------------------------------------------");
                mWriter.Close();
                fs.Close();
            } catch (Exception ex) {
            } finally {
            }
        }

        /// <summary>
        /// Assigns one roster, taken from RosterId, to many employees at once. It returns true only
        /// if every entry is saved, and there is no transaction, so entries saved before a failure
        /// remain.
        /// </summary>
        public Boolean SaveMultiRosterAssignment(string Ids) {
            try {
                sb = new StringBuilder();
                StringBuilder mStr = new StringBuilder();
                DateTime mShiftAllotDate;

                String[] arr = Ids.Split(',');

                // The roster start date is read once before the loop and applied to every entry.
                DateTime dtRosterStartDt = GetRosterStartDtFromRosterDef(RosterId);
                BraneBex.GetCommand(ref Cmd);
                mStr.Clear();
                mStr.Append(" Delete from ShiftRosterAssign where Emp_Code =? and RosterId = ? and ShiftAllotDate = ? ");

                sb.Clear();
                sb.Append(" Insert Into ShiftRosterAssign (ShiftRosterAssignId,Emp_Code, ");
                sb.Append(" RosterId, ShiftAllotDate) Values(?, ?, ?, ?) ");

                for (Int32 i = 0; i < arr.Length; i++) {
                    // Each entry is "empcode$date"; an unparsable date falls back to today, and an
                    // entry without a $ throws on temp[1], which ends the method with false.
                    string[] temp = arr[i].Split('$');
                    if (!DateTime.TryParse(temp[1].ToString(), out mShiftAllotDate))
                        mShiftAllotDate = DateTime.Now.Date;
                    ShiftAllotDate = mShiftAllotDate;

                    // Like SaveRosterAssignment, a date before the roster start is moved up to the
                    // start date, and that adjusted date is used by both the delete and the
                    // insert.
                    if (dtRosterStartDt.Date > ShiftAllotDate.Date)
                        ShiftAllotDate = dtRosterStartDt.Date;

                    // Any row with the same employee, roster and date is deleted before inserting,
                    // so saving the same entry again replaces it instead of adding a duplicate.
                    Cmd.CommandText = mStr.ToString();
                    Cmd.Parameters.Clear();
                    Cmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = Convert.ToInt32(temp[0]);
                    Cmd.Parameters.Add("@RosterId", OleDbType.Integer).Value = RosterId;
                    Cmd.Parameters.Add("@ShiftAllotDate", OleDbType.Date).Value = ShiftAllotDate;
                    objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);

                    Cmd.CommandText = sb.ToString();
                    Cmd.Parameters.Clear();
                    // A fresh key is fetched for every entry because each insert needs its own
                    // ShiftRosterAssignId.
                    ShiftRosterAssignId = DbCommon.GetMaxID("ShiftRosterAssign", "ShiftRosterAssignId", mProvider);
                    Cmd.Parameters.Add("@ShiftRosterAssignId", OleDbType.Integer).Value = ShiftRosterAssignId;
                    Cmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = Convert.ToInt32(temp[0]);
                    Cmd.Parameters.Add("@RosterId", OleDbType.Integer).Value = RosterId;
                    Cmd.Parameters.Add("@ShiftAllotDate", OleDbType.Date).Value = ShiftAllotDate;
                    objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);

                }
                return true;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
            }

        }

        /// <summary>
        /// Configures the caller's data source with one row per employee, describing the employee's
        /// most recent assignment and latest ShiftTrans date; this is grouped by emp_code, so every
        /// other column is wrapped in Max.
        /// </summary>
        public void GetEmpsForShiftRosterExtension(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mFilter, int pRosterId, String strEmpStatus) {
            try {
                sb = new StringBuilder();
                sb.Append(" select distinct Max(empinfo.emp_code) as emp_code,Max(ShiftRosterAssign.RosterId) as RosterId, ");
                sb.Append(" Max(empinfo.emp_name) as emp_name, Max(empinfo.emp_t_code) as emp_t_code, ");
                sb.Append(" Max(RosterName) as RosterName,Max(ShiftAllotDate) as ShiftAllotDate, ");
                sb.Append(" Max(ShiftTrans.Dt) as MaxShiftTransDt,Max(DesigMaster.DesigName) as design, ");
                sb.Append(" Max(empinfo.br_code) as branch ");
                sb.Append(" from ShiftRosterAssign ");
                sb.Append(" inner join empinfo on empinfo.emp_code = ShiftRosterAssign.emp_code ");
                sb.Append(" inner join ShiftRosterMaster on ShiftRosterMaster.RosterId= ShiftRosterAssign.RosterId ");
                // The left join to ShiftTrans keeps employees with no generated days, whose
                // MaxShiftTransDt is then null.
                sb.Append(" left outer join ShiftTrans on ShiftTrans.emp_code=empinfo.emp_code ");
                sb.Append(" left outer join DesigMaster on DesigMaster.DesigId = empinfo.DesigId ");
                sb.Append(" where empinfo.checker='Y' ");
                // The correlated subquery keeps only assignment rows on the employee's latest
                // allot date, so older assignments do not affect the roster or date columns.
                sb.Append(" and ShiftAllotDate = ( select MAX(ShiftAllotDate) from ShiftRosterAssign ");
                sb.Append(" where ShiftRosterAssign.emp_code=empinfo.emp_code ) ");
                if (pRosterId != 0)
                    sb.Append(" and ShiftRosterAssign.RosterId = ? ");
                if (mFilter != "") {
                    sb.Append(mFilter);
                }
                mSqlDataSource.SelectParameters.Clear();
                if (pRosterId != 0)
                    mSqlDataSource.SelectParameters.Add("@RosterId", System.TypeCode.Int32, pRosterId.ToString());
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
                sb.Append(" group by empinfo.emp_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            } catch (System.Exception ex) {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Counts the assignment rows that reference the roster; it returns 0 when none exist and
        /// also when the query fails, with the exception in ex.
        /// </summary>
        public int GetEmpCountForAllocRoster(int mRosterId) {
            DbDataReader mReader = null;
            int EmpCount = 0;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" select count(ShiftRosterAssignId) as CntRecords from ShiftRosterAssign Where RosterId = ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    EmpCount = Convert.ToInt32(mReader["CntRecords"]);

                }
                mReader.Close();
                return EmpCount;
            } catch (System.Exception ex) {
                this.ex = ex;
                return EmpCount;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// True when the employee has any ShiftTrans row strictly after pDate; a row dated exactly
        /// pDate does not count, and any failure returns false.
        /// </summary>
        public Boolean IsRosterGeneratedBeyondDt(int pEmpCode, DateTime pDate) {
            DbDataReader mReader = null;
            int recordCnt = 0;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" select COUNT(TransId) as recordCnt from ShiftTrans ");
                sb.Append(" where emp_code = ? and Dt > ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = pDate;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    recordCnt = Convert.ToInt32(mReader["recordCnt"]);

                }
                mReader.Close();
                if (recordCnt > 0)
                    return true;
                else
                    return false;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// True when at least one definition row references the roster; false when none exist or
        /// the query fails.
        /// </summary>
        public Boolean IsRosterImplemented(int mRosterId) {
            DbDataReader mReader = null;
            int RosterCount = 0;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" select COUNT(ShiftRosterDefId) as CntRecords from ShiftRosterDef where RosterId = ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = mRosterId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    RosterCount = Convert.ToInt32(mReader["CntRecords"]);
                }
                mReader.Close();
                if (RosterCount > 0)
                    return true;
                else
                    return false;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Deletes generated ShiftTrans rows for a list of employees, logging each one, and returns
        /// false at the first failure. There is no transaction, so employees processed earlier stay
        /// deleted.
        /// </summary>
        public Boolean DeleteRosterForEmployees(string Ids, DateTime pFromDt, DateTime pToDt, Boolean IsDeleteForLeftEmps) {
            try {
                sb = new StringBuilder();
                String[] arrTemp = Ids.Split(',');

                BraneBex.GetCommand(ref Cmd);
                sb.Clear();
                // Normal mode deletes an inclusive date range for each employee. Left-employee
                // mode deletes every row after a per-employee date carried in the entry, and
                // pFromDt and pToDt are then used only in the log text.
                if (!IsDeleteForLeftEmps)
                    sb.Append(" Delete from ShiftTrans where Emp_Code = ? and Dt >= ? and Dt <= ? ");
                else {
                    sb.Append(" Delete from ShiftTrans where Emp_Code = ? and Dt > ?  ");
                }
                int EmpCode = 0;

                for (Int32 i = 0; i < arrTemp.Count(); i++) {
                    Cmd.CommandText = sb.ToString();
                    Cmd.Parameters.Clear();
                    if (!IsDeleteForLeftEmps) {
                        EmpCode = Convert.ToInt32(arrTemp[i]);
                        Cmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = Convert.ToInt32(arrTemp[i]);
                        Cmd.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDt;
                        Cmd.Parameters.Add("@toDt", OleDbType.Date).Value = pToDt;
                    } else {
                        // In left-employee mode each entry is "empcode$date"; for example,
                        // employee 12 with a given date loses all rows dated after it.
                        string[] arrToDelete = arrTemp[i].ToString().Split('$');
                        Cmd.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = Convert.ToInt32(arrToDelete[0]);
                        Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(arrToDelete[1]);
                        EmpCode = Convert.ToInt32(arrToDelete[0]);
                    }
                    objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                    // The log records pFromDt and pToDt in dd-MMM-yy form, even in left-employee
                    // mode where the per-entry date decided what was deleted.
                    saveSettingsLog(Convert.ToString(EmpCode), pFromDt.ToString("dd-MMM-yy"), pToDt.ToString("dd-MMM-yy"));
                }
                return true;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
            }
        }

        /// <summary>
        /// This three-argument overload logs a deletion with ActionId 3, while the four-argument
        /// overload logs a generation; the compiler picks by argument count. Exceptions are
        /// swallowed in the same way.
        /// </summary>
        private static void saveSettingsLog(string EmpCode, string pFromDt, string ToDate) {
            try {
                Page page = new Page();
                HomePageComp Comp = new HomePageComp();
                WebConnection.UserWebLog UWL = new WebConnection.UserWebLog();

                String str1 = "Roster Deleted For Emloyee  " + Comp.GetMasterValue("Employee", EmpCode) + " From " + pFromDt + " To " + ToDate;
                UWL.LogDesc = str1;
                UWL.TopMenuName = "Time";
                UWL.ModuleName = "Shift Roster > Delete Roster";
                UWL.Emp_code = Convert.ToInt32(page.Session["EmpCode"]);
                UWL.UserType = 2;
                UWL.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                UWL.ActionId = 3; //Delete

                UWL.UserIP = HttpContext.Current.Request.UserHostAddress;
                UWL.saveUserWebLog(false);
            } catch (Exception ex) {
            } finally {
            }
        }

        /// <summary>
        /// Configures the caller's data source with employees whose generated days can be deleted,
        /// in one of two modes, ordered by employee code.
        /// </summary>
        public void GetEmpsForRosterDeletion(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mFilter, string pFromDt, string pToDate,
            Boolean IsGetForLeftEmps, string strEmpStatus) {
            try {
                sb = new StringBuilder();
                sb.Append(" select emp_code,emp_name,emp_t_code,gr_code, ");
                sb.Append(" br_code,dept,do_left from empinfo ");
                if (!IsGetForLeftEmps) {
                    // Normal mode lists checker='Y' employees with at least one ShiftTrans row
                    // inside the inclusive date range.
                    sb.Append(" where emp_code in (select distinct emp_code from ShiftTrans ");
                    sb.Append(" where ShiftTrans.Dt >= ? and ShiftTrans.Dt <= ? ) ");
                    sb.Append(" and empinfo.checker='Y' ");
                } else {
                    // Left-employee mode lists employees whose leaving date is in the range and
                    // who still have ShiftTrans rows after their own leaving date; the alias emp
                    // lets the subquery compare each row with that employee's do_left. This mode
                    // has no checker filter.
                    sb.Append(" where empinfo.do_left >= ? and empinfo.do_left <= ? ");
                    sb.Append(" and emp_code in (select distinct ShiftTrans.emp_code from ShiftTrans ");
                    sb.Append(" inner join empinfo emp on emp.emp_code = ShiftTrans.emp_code ");
                    sb.Append(" where ShiftTrans.Dt > emp.do_left  ) ");
                }
                if (mFilter != "") {
                    sb.Append(mFilter);
                }
                mSqlDataSource.SelectParameters.Clear();
                // Both modes contain exactly two placeholders before any status clause, so the
                // same two date parameters serve either branch.
                mSqlDataSource.SelectParameters.Add("@fromDt", System.TypeCode.DateTime, pFromDt);
                mSqlDataSource.SelectParameters.Add("@toDt", System.TypeCode.DateTime, pToDate);
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            } catch (System.Exception ex) {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Returns the start date of the roster's definition, taking the first row returned without
        /// any ordering. With no definition row, or on failure, it returns the value from
        /// GlobalFunctions.getDateTimeNow.
        /// </summary>
        public DateTime GetRosterStartDtFromRosterDef(int pRosterId) {
            DbDataReader mReader = null;
            DateTime RosterStDate = GlobalFunctions.getDateTimeNow();
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" select RosterStDate from ShiftRosterDef where RosterId = ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer);
                Cmd.Parameters["@RosterId"].Value = pRosterId;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    RosterStDate = Convert.ToDateTime(mReader["RosterStDate"]);
                }
                mReader.Close();
                return RosterStDate;
            } catch (System.Exception ex) {
                this.ex = ex;
                return RosterStDate;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// True when the employee has an assignment whose roster and date both differ from the
        /// given ones. For example, with one row (roster 3, day D): roster 3 on day E gives false,
        /// roster 4 on day D gives false, roster 4 on day E gives true.
        /// </summary>
        public Boolean IsEmpRecordExistsInShiftRosterAssign(int pEmpCode, int pRosterId, DateTime pAllocationDt) {
            DbDataReader mReader = null;
            Boolean ReturnVal = false;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Clear();
                sb.Append(" select ShiftRosterAssignId from ShiftRosterAssign ");
                sb.Append(" where emp_code = ? and RosterId <> ? and ShiftAllotDate <> ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                Cmd.Parameters.Add("@RosterId", OleDbType.Integer).Value = pRosterId;
                Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = pAllocationDt;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows)
                    ReturnVal = true;
                mReader.Close();
                return ReturnVal;
            } catch (System.Exception ex) {
                this.ex = ex;
                return false;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Returns the key of the employee's assignment on exactly pAllocationDt, or 0 when none
        /// exists or the query fails; with several matches it takes the first row returned.
        /// </summary>
        public int GetShiftRosterAssignIdForDt(int pEmpCode, DateTime pAllocationDt) {
            DbDataReader mReader = null;
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                int ShiftRosterAssignId = 0;
                sb.Clear();
                sb.Append(" select ShiftRosterAssignId from ShiftRosterAssign ");
                sb.Append(" where emp_code = ? and ShiftAllotDate = ? ");

                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = pAllocationDt;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    ShiftRosterAssignId = Convert.ToInt32(mReader["ShiftRosterAssignId"]);
                }
                mReader.Close();
                return ShiftRosterAssignId;
            } catch (System.Exception ex) {
                this.ex = ex;
                return 0;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }
        }

        /// <summary>
        /// Lists, for every day in the inclusive range, each employee from EmployeeMaster who has
        /// no ShiftTrans row that day. It returns a DataSet with one table of day, name and code,
        /// or null on any failure.
        /// </summary>
        public DataSet EmployeeMissingReport(string mFilter, string mFromDt, string mToDt, string strEmpStatus) {
            DataSet ds = new DataSet();
            DataSet Data = new DataSet();
            DataSet ShiftTransData = new DataSet();
            DataTable dt = null;
            DataView dv1 = new DataView();
            DataView dvshiftTrans = new DataView();
            int diff = 0; string mEmpClockCards = string.Empty;
            try {
                Data = BridaFen.SearchData.EmployeeMaster(mFilter, this.mProvider, strEmpStatus);
                ShiftTransData = ShiftTransMaster(mFromDt, mToDt, strEmpStatus);
                dv1.Table = Data.Tables[0];
                dvshiftTrans.Table = ShiftTransData.Tables[0];
                // Whole-day dates from day 1 to day 3 give diff 2, and the loop runs j = 0 to 2,
                // covering 3 days.
                diff = Convert.ToInt32((Convert.ToDateTime(mToDt) - Convert.ToDateTime(mFromDt)).TotalDays);
                DateTime mDt = Convert.ToDateTime(mFromDt);
                dt = new DataTable();
                dt.Columns.Add("Dt", typeof(DateTime));
                dt.Columns.Add("emp_name", typeof(string));
                dt.Columns.Add("emp_t_Code", typeof(string));
                for (int j = 0; j <= diff; j++) {
                    dvshiftTrans.RowFilter = "";
                    dv1.RowFilter = "";
                    mEmpClockCards = string.Empty;
                    // Filters the ShiftTrans view to the current day by comparing Dt with the date
                    // written as dd-MMM-yy text.
                    dvshiftTrans.RowFilter = "Dt = '" + string.Format("{0:dd-MMM-yy}", mDt) + "'";

                    // Joins the employee codes that have a row that day into a comma list, for
                    // example "12,15", ready for an IN clause.
                    mEmpClockCards = string.Join(",", dvshiftTrans.Cast<DataRowView>().Select(row => row["emp_code"]).ToArray());

                    if (mEmpClockCards.Trim() != string.Empty) {
                        // With no ShiftTrans rows for the day the filter stays empty, so every
                        // employee is reported missing for that day.
                        dv1.RowFilter = "Code NOT IN(" + mEmpClockCards + ")";
                    }

                    for (int i = 0; i < dv1.Count; i++) {
                        // The output columns come from EmployeeMaster's Employee_Name and
                        // Employee_Code, while filtering uses its Code column.
                        dt.Rows.Add(new object[] { mDt, dv1[i]["Employee_Name"], dv1[i]["Employee_Code"] });
                    }
                    mDt = mDt.AddDays(1);
                }
                ds.Tables.Add(dt);
                return ds;
            } catch (Exception ex) {
                return null;
            } finally {
            }
        }

        /// <summary>
        /// Returns the employee code and date of every ShiftTrans row in the inclusive range for
        /// employees matching the status filter, ordered by date; on failure it returns null.
        /// </summary>
        private DataSet ShiftTransMaster(string mFromDt, string mToDt, string strEmpStatus) {
            DataSet objDataSet = null;
            try {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref Cmd);
                sb.Append(" Select ShiftTrans.emp_code, Dt from  ShiftTrans ");
                sb.Append(" INNER JOIN Empinfo on Empinfo.emp_code=ShiftTrans.emp_code ");
                sb.Append("  where 1=1 ");
                sb.Append(" And ShiftTrans.Dt >= ? ");
                sb.Append(" And ShiftTrans.Dt <= ? ");
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@FromDt", OleDbType.DBDate);
                Cmd.Parameters.Add("@ToDt", OleDbType.DBDate);
                Cmd.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDt);
                Cmd.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDt);
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref Cmd, ref sb, strEmpStatus, "empinfo");
                sb.Append(" Order By Dt");

                Cmd.CommandText = sb.ToString();
                Cmd.Connection = Con;
                objDataSet = new DataSet();
                objDataSet = objDB.ExecDataSet(Cmd.CommandText, Cmd.Parameters);
                return objDataSet;
            } catch (System.Exception ex) {
                objDataSet = null;
                return null;
            }
        }

        /// <summary>
        /// True when the employee has a ShiftTrans row on exactly pDt; false when none exists or on
        /// failure.
        /// </summary>
        public Boolean chkRecordShiftTrans(int pEmp_code, DateTime pDt) {
            try {
                bool flag = false;
                BraneBex.GetCommand(ref Cmd);
                DbDataReader mReader = null;
                sb = new StringBuilder();
                sb.Append(" SELECT TransId FROM shiftTrans WHERE emp_code = ? AND dt = ? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;
                Cmd.Parameters.Add("@dt", OleDbType.Date).Value = pDt;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows)
                    flag = true;
                mReader.Close();
                return flag;
            } catch (System.Exception ex) {
                return false;
            } finally {
            }
        }

        /// <summary>
        /// Maps a shift code to its id, returning 0 when the code is unknown or the query fails, so
        /// callers must treat 0 as not found.
        /// </summary>
        public int getShiftId(string pShiftcode) {
            DbDataReader mReader = null;
            try {
                int shiftid = 0;
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Append(" SELECT shiftid FROM shifts WHERE shiftcode = ? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@shiftcode", OleDbType.VarChar).Value = pShiftcode;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    mReader.Read();
                    shiftid = Convert.ToInt32(mReader["shiftid"]);
                }
                mReader.Close();
                return shiftid;
            } catch (System.Exception ex) {
                return 0;
            } finally {
                if (mReader != null) if (!mReader.IsClosed) mReader.Close();
            }

        }

        /// <summary>
        /// Inserts a ShiftTrans row when pTransId is 0 and otherwise updates that row. It returns
        /// true only when at least one row is affected, optionally recalculating attendance for
        /// that employee on that single day.
        /// </summary>
        public bool saveImportShiftTrans(int pTransId, int pEmp_code, int pShiftid, DateTime pDt, Boolean DoRecalc = false) {
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();

                if (pTransId == 0) {
                    sb.Append(" INSERT INTO ShiftTrans(emp_code, ShiftId, Dt, SaturdayShiftId, AltShiftDays, TransId) ");
                    sb.Append(" VALUES(?, ?, ?, ?, ?, ?) ");
                    // On insert, pTransId is replaced by the key from DbCommon.GetMaxID, so the
                    // trailing TransId parameter carries the new key.
                    pTransId = DbCommon.GetMaxID("ShiftTrans", "TransId", mProvider);
                } else {
                    // Both statements list the same five columns in the same order with TransId
                    // last, so one positional parameter list serves insert and update alike.
                    sb.Append(" UPDATE ShiftTrans SET emp_code=?, ShiftId=?, Dt=?, SaturdayShiftId=?, AltShiftDays=? ");
                    sb.Append(" WHERE TransId=? ");
                }
                Cmd.CommandText = sb.ToString();

                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;
                Cmd.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftid;
                Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = pDt;
                // The imported shift id is also written as SaturdayShiftId, together with a fixed
                // AltShiftDays text of "7".
                Cmd.Parameters.Add("@SaturdayShiftId", OleDbType.Integer).Value = pShiftid;
                Cmd.Parameters.Add("@AltShiftDays", OleDbType.VarChar).Value = "7";
                Cmd.Parameters.Add("@TransId", OleDbType.Integer).Value = pTransId;
                int RetVal = objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters);
                if (RetVal > 0) {
                    // Attendance is recalculated only after a successful write, for the range pDt
                    // to pDt with a filter naming just this employee.
                    if (DoRecalc) {
                        DailyAttendance objRec = new DailyAttendance(mProvider);
                        objRec.ReCalculateAttendance(pDt, pDt, " and empinfo.emp_code in (" + pEmp_code + ") AND  1=1 ", true); // Re-Calc attendance
                    }
                    return true;
                } else
                    return false;
            } catch (System.Exception ex) {
                return false;
            } finally {
            }
        }

        /// <summary>
        /// Removes the employee's ShiftTrans rows on exactly pDt; it returns true only if at least
        /// one row was deleted, and false when none existed or the statement failed.
        /// </summary>
        public bool deleteImportShiftTrans(int pEmp_code, DateTime pDt) {
            try {
                BraneBex.GetCommand(ref Cmd);
                sb = new StringBuilder();
                sb.Append(" DELETE FROM shiftTrans WHERE emp_code = ? AND dt = ? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;
                Cmd.Parameters.Add("@Dt", OleDbType.Date).Value = pDt;
                if (objDB.ExecNonQuery(Cmd.CommandText, Cmd.Parameters) > 0) {
                    return true;
                } else
                    return false;
            } catch (System.Exception ex) {
                return false;
            } finally {
            }
        }

        /// <summary>
        /// True only when the first DailyAtten row for the employee and date has daylock equal to
        /// "1". No row, a DBNull daylock (which converts to an empty string), any other value, or a
        /// failure returns false.
        /// </summary>
        public bool CheckDaylockEntryExist(int pEmp_code, DateTime pDt) {
            try {
                bool flag = false;
                BraneBex.GetCommand(ref Cmd);
                DbDataReader mReader = null;
                sb = new StringBuilder();
                sb.Append(" select daylock from DailyAtten where emp_code=? and dt =? ");
                Cmd.CommandText = sb.ToString();
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmp_code;
                Cmd.Parameters.Add("@dt", OleDbType.Date).Value = pDt;
                mReader = objDB.ExecReader(Cmd.CommandText, Cmd.Parameters);
                if (mReader.HasRows) {
                    if (mReader.Read()) {
                        if (Convert.ToString(mReader["daylock"]) == "1") {
                            flag = true;
                        }
                    }
                }
                mReader.Close();
                return flag;
            } catch (System.Exception ex) {
                return false;
            } finally {
            }
        }
    }
}
