/*
 * Writes one employee-day attendance record to the DailyAtten table, as an insert or an update.
 * The constructor builds a database helper from the provider string and fills hours, counters and
 * flags with defaults, so a caller only sets what differs. SaveDailyAtten asks whether a row for
 * emp_code and Dt already exists, builds the matching SQL with positional ? placeholders, then
 * adds OleDb parameters in exactly the order those placeholders appear. SaveFromAttenMusterPlus
 * and SaveBodyTemp widen the SQL text and the parameter list together. Both save overloads catch
 * every exception and report it through ex and errorMsg instead of throwing.
 */
using System;
using System.Data.OleDb;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        private DateTime mEntry_Time;
        /// <summary>
        /// Command shared by the parameterless SaveDailyAtten and the multi-day muster methods;
        /// each user refills it through BraneBex.GetCommand and clears its parameters before
        /// binding new ones.
        /// </summary>
        System.Data.OleDb.OleDbCommand mCmd1 = null;
        System.Data.OleDb.OleDbConnection mCon = null;

        string mProvider = "";
        /// <summary>
        /// Set in catch blocks across the class and never reset on success, so a value here can
        /// belong to an earlier call; judge the latest call by errorMsg or by the method's return
        /// value.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Created once in the constructor from mProvider; every statement in this class runs
        /// through its ExecNonQuery or ExecDataSet, with the OleDb command serving only to carry
        /// the text and the parameters.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;
        
        /// <summary>
        /// Backing field for Emp_code_HR; when it is null the emp_code_HR column is written as
        /// NULL.
        /// </summary>
        private int? mEmp_code_HR = default(int?);
        private DateTime? mModDate = default(DateTime?);
        readonly Random _random = new Random();
        /// <summary>
        /// Backing field for SaveFromAttenMusterPlus. When true, SaveDailyAtten adds the AT1–AT10
        /// and AF1–AF10 columns to both statements, and the update also writes InOTApprov and
        /// OutOTApprov.
        /// </summary>
        bool mSaveFromAttenMusterPlus = false;
        /// <summary>
        /// When true, a BodyTemp column and parameter are added to both the insert and the update,
        /// and a BodyTemp of 0 is then stored as NULL.
        /// </summary>
        public bool SaveBodyTemp { get; set; } = false;
        public string UtilityTaskId = string.Empty;
        public string UtilityStatus = string.Empty;
        public bool UtilityCancelTask = false;
        /// <summary>
        /// objDB is created before any other work because every save and query in the class depends
        /// on it. After construction DAType1 and DAType2 are "DP", the four approval flags are "N",
        /// ShiftId is null, and hours, counters and flags are zero, so a new record can be saved
        /// without setting every field.
        /// </summary>
        public DailyAttenInfo(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
            errorMsg = string.Empty;
            CardPunch = 0m;
            DAType1 = "DP";
            DAType2 = "DP";
            EarlyHrs = 0m;
            emp_code = 0;
            ExtraHrs = 0m;
            InOTApprov = "N";
            InTimeApprov = "N";
            IsTransferred = 0;
            LateHrs = 0m;
            LateMark = 0m;
            nOtHrs = 0m;
            OtHrs = 0m;
            OutOTApprov = "N";
            OutTimeApprov = "N";
            Portion = 0;
            ShiftId = default(int?);
            TotHrs = 0m;
            VehicleID = 0;
            srno = 0;
            ActOTHrs = 0;
            Co_plus_credit = 0;
            CompMinHrs = 0;
            DayLock = 0;
            EffectiveHrs = 0;
            EffectiveHrsOT = 0;
            EffectiveHrsShift = 0;
            InLateMark = new Decimal?(0);
            LatemarkIn = 0;
            LatemarkOut = 0;
            LM_ABS = 0;
            OutLateMark = new Decimal?(0);
            IsWO = 0;
            IsPH = 0;
            IsLeave = 0;
            ISSwipe = 0;
            IsFirstHalfDP = 0;
            IsSecondHalfDP = 0;
        }
        public void SaveDailyAtten(bool pDoReCheckDayLockfrmDB = true)
        {
            try
            {
                // Fetches a command into the mCmd1 field. This catch only sees failures from
                // GetCommand, because the ref overload traps its own exceptions; errorMsg and ex
                // are set on failure but are not cleared when a save starts.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                SaveDailyAtten(ref mCmd1, pDoReCheckDayLockfrmDB);

            }
            catch (Exception exp)
            {
                ex = exp;
                errorMsg = "Error can not add record to destination.[Add]" + Environment.NewLine;
                errorMsg = errorMsg + "Message : " + exp.Message;
            }
            finally
            {
            }
        }
        /// <summary>
        /// The existence check chooses the statement: with no row for emp_code and Dt it builds an
        /// INSERT that includes srno; with a row present it builds an UPDATE limited to rows whose
        /// DayLock is 0 or NULL. OLE DB binds ? placeholders by position, not by name, so every
        /// column appended conditionally must be matched by a parameter added at the same point
        /// below. The "@" names are only labels used to look parameters up.
        /// </summary>
        public void SaveDailyAtten(ref System.Data.OleDb.OleDbCommand mCmd1, bool pDoReCheckDayLockfrmDB = true)
        {
            try
            {
                // sb is a field shared with the other methods of the class; replacing it here
                // keeps earlier statement text out of this one.
                sb = new System.Text.StringBuilder();
                // pDoReCheckDayLockfrmDB is passed straight through. The boolean returned is the
                // only input that decides insert or update and, further down, whether srno and the
                // overtime approvals are bound.
                bool bDataExists = IsRecordExistsInDailyAtten(emp_code, Dt, ref mCmd1,pDoReCheckDayLockfrmDB);
                sb.Clear();
                if (!(bDataExists))
                {
                    sb.Append(" Insert into DailyAtten( ");
                    sb.Append(" ShiftId, ShiftInTime");
                    sb.Append(", ShiftOutTime, InTime, OutTime, TotHrs");
                    sb.Append(", LateHrs, EarlyHrs, ExtraHrs, OtHrs");
                    sb.Append(", DAType1, DailyAtten.Portion, DAType2, Remarks");
                    sb.Append(", LateMark, gr_code, br_code");
                    sb.Append(", dept, CardPunch, InTimeApprov, OutTimeApprov");
                    sb.Append(", InOTApprov, OutOTApprov, nOtHrs, UploadId");
                    sb.Append(", UDAType1, UDAType2, IsTransferred, Co_plus_credit");
                    sb.Append(", LM_ABS, ActOTHrs, EffectiveHrs, mnth_year");
                    sb.Append(", BusRouteId, EffectiveHrsOT, EffectiveHrsShift, CompMinHrs");
                    sb.Append(", LatemarkIn, LatemarkOut, DayLock, InLateMark");
                    sb.Append(", OutLateMark, emp_code_HR, ModDate, srno");
                    sb.Append(",IsWO, IsPH, IsLeave, ISSwipe, IsFirstHalfDP, IsSecondHalfDP");
                    sb.Append(",CutOffRollOverTime, OldDaType1, OldDaType2");
                    // The AT/AF group comes after OldDaType2 and before BodyTemp, emp_code and Dt;
                    // the parameters are added in the same order further down.
                    if (mSaveFromAttenMusterPlus)
                    {
                        sb.Append(",AT1,AT2,AT3,AT4,AT5,AT6,AT7,AT8,AT9,AT10");
                        sb.Append(",AF1,AF2,AF3,AF4,AF5,AF6,AF7,AF8,AF9,AF10");
                    }
                    if (SaveBodyTemp)
                    {
                        sb.Append(" ,BodyTemp ");
                    } 
                    // emp_code and Dt end the column list, so both statements bind them as their
                    // last two parameters and one block at the end serves both.
                    sb.Append(", emp_code, Dt) ");
                    sb.Append(" values ( ");
                    // Placeholders must equal columns: 54 fixed ones, plus 20 for AT/AF, plus 1
                    // for BodyTemp, plus 2 for emp_code and Dt. With both switches on that is 54 +
                    // 20 + 1 + 2 = 77.
                    sb.Append("  ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(",  ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(",?, ?, ?, ?, ?, ?");
                    sb.Append(",?, ? , ? ");
                    if (mSaveFromAttenMusterPlus)
                    {
                        sb.Append(",?,?,?,?,?,?,?,?,?,?");
                        sb.Append(",?,?,?,?,?,?,?,?,?,?");
                    }
                    if (SaveBodyTemp)
                    {
                        sb.Append(" ,? ");
                    }
                    sb.Append(", ?, ?) ");
                   
                    
                    // On insert the overtime approvals always start as "N", whatever the caller
                    // set. The values bound later are these "N" values.
                    InOTApprov = "N";
                    OutOTApprov = "N";


                }
                else
                {
                    // The update carries no srno, so an existing row keeps its serial number.
                    sb.Append(" Update DailyAtten Set  ");
                    sb.Append("  ShiftId = ?, ShiftInTime = ?");
                    sb.Append(", ShiftOutTime = ?, InTime = ?, OutTime = ?, TotHrs = ?");
                    sb.Append(", LateHrs = ?, EarlyHrs = ?, ExtraHrs = ?, OtHrs = ?");
                    sb.Append(", DAType1 = ?, DailyAtten.Portion = ?, DAType2 = ?, Remarks = ?");
                    sb.Append(", LateMark = ?, gr_code = ?, br_code = ?");
                    sb.Append(", dept = ?, CardPunch = ?, InTimeApprov = ?, OutTimeApprov = ?");
                    // Without the muster-plus switch the update leaves the stored InOTApprov and
                    // OutOTApprov unchanged; the matching parameters are skipped by the condition
                    // on bDataExists below.
                    if (mSaveFromAttenMusterPlus)
                    {
                        sb.Append(", InOTApprov = ?, OutOTApprov = ? ");
                    }
                    sb.Append(", nOtHrs = ?, UploadId = ?");
                    sb.Append(", UDAType1 = ?, UDAType2 = ?, IsTransferred = ?, Co_plus_credit = ?");
                    sb.Append(", LM_ABS = ?, ActOTHrs = ?, EffectiveHrs = ?, mnth_year = ?");
                    sb.Append(", BusRouteId = ?, EffectiveHrsOT = ?, EffectiveHrsShift = ?, CompMinHrs = ?");
                    sb.Append(", LatemarkIn = ?, LatemarkOut = ?, DayLock = ?, InLateMark = ?");
                    sb.Append(", OutLateMark = ?, emp_code_HR = ?, ModDate = ? ");
                    sb.Append(",IsWO=?, IsPH=?, IsLeave=?, ISSwipe=?, IsFirstHalfDP=?, IsSecondHalfDP=?");
                    sb.Append(",CutOffRollOverTime=?, OldDaType1=?, OldDaType2=?");
                    if (mSaveFromAttenMusterPlus)
                    {
                        sb.Append(",AT1=?, AT2=?, AT3=?, AT4=?, AT5=?, AT6=?, AT7=?, AT8=?, AT9=?, AT10=? ");
                        sb.Append(",AF1=?, AF2=?, AF3=?, AF4=?, AF5=?, AF6=?, AF7=?, AF8=?, AF9=?, AF10=? ");
                    }
                    if (SaveBodyTemp)
                    {
                        sb.Append(" ,BodyTemp = ? ");
                    }
                    // Rows with a DayLock other than 0 or NULL match nothing, so a locked day is
                    // never overwritten. ExecNonQuery then returns 0, and the check at the end
                    // decides whether that counts as an error.
                    sb.Append(" Where emp_code = ? and Dt = ?  and ( DayLock=0 or DayLock is null) ");

                }
                mCmd1.CommandText = sb.ToString();
                // Cleared because the command may come from the ref overload's caller still
                // holding the values of a previous statement.
                mCmd1.Parameters.Clear();
                if ((ShiftId.HasValue == false))
                {
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = ShiftId;
                }
                // Date parameters take their OleDb type from BraneBex.OleDbDateTime rather than a
                // fixed OleDbType, and are marked nullable because each can be sent as DBNull.
                mCmd1.Parameters.Add("@ShiftInTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters["@ShiftInTime"].IsNullable = true;
                // A time whose year is 1, as an unset DateTime gives when converted to the
                // nullable, is treated as no value. The property itself is set to null, not only
                // the parameter, so the column receives NULL instead of the minimum date.
                if ((ShiftInTime.HasValue))
                {
                    if (Convert.ToDateTime(ShiftInTime).Year == 1)
                    {
                        ShiftInTime = default(DateTime?);
                    }
                }
                if ((ShiftOutTime.HasValue))
                {
                    if (Convert.ToDateTime(ShiftOutTime).Year == 1)
                    {
                        ShiftOutTime = default(DateTime?);
                    }
                }
                if ((ShiftInTime.HasValue == false))
                    mCmd1.Parameters["@ShiftInTime"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@ShiftInTime"].Value = ShiftInTime;

                mCmd1.Parameters.Add("@ShiftOutTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters["@ShiftOutTime"].IsNullable = true;
                if ((ShiftOutTime.HasValue == false))
                    mCmd1.Parameters["@ShiftOutTime"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@ShiftOutTime"].Value = ShiftOutTime;

                mCmd1.Parameters.Add("@InTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters["@InTime"].IsNullable = true;
                if ((InTime.HasValue == false))
                    mCmd1.Parameters["@InTime"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@InTime"].Value = InTime;
                
                mCmd1.Parameters.Add("@OutTime", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters["@OutTime"].IsNullable = true;
                if ((OutTime.HasValue == false))
                    mCmd1.Parameters["@OutTime"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@OutTime"].Value = OutTime;
                
                // Hours and counters are non-nullable decimals, so they are always bound as
                // values; the constructor's zeros are stored when the caller did not set them.
                mCmd1.Parameters.Add("@TotHrs", OleDbType.Decimal).Value = TotHrs;
                mCmd1.Parameters.Add("@LateHrs", OleDbType.Decimal).Value = LateHrs;
                mCmd1.Parameters.Add("@EarlyHrs", OleDbType.Decimal).Value = EarlyHrs;
                mCmd1.Parameters.Add("@ExtraHrs", OleDbType.Decimal).Value = ExtraHrs;
                mCmd1.Parameters.Add("@OtHrs", OleDbType.Decimal).Value = OtHrs;
                mCmd1.Parameters.Add("@DAType1", OleDbType.VarChar).Value = DAType1;
                mCmd1.Parameters.Add("@Portion", OleDbType.Decimal).Value = Portion;
                mCmd1.Parameters.Add("@DAType2", OleDbType.VarChar).Value = DAType2;
                mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar);
                mCmd1.Parameters["@Remarks"].IsNullable = true;
                // Strings follow the same rule as the nullable times: null becomes DBNull.Value,
                // because ADO.NET treats a parameter whose Value is null as no value supplied
                // rather than as a database NULL.
                if (Remarks == null)
                {
                    mCmd1.Parameters["@Remarks"].Value = DBNull.Value;

                }
                else
                {
                    mCmd1.Parameters["@Remarks"].Value = Remarks;
                }

                mCmd1.Parameters.Add("@LateMark", OleDbType.Decimal).Value = LateMark;
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters["@gr_code"].IsNullable = true;
                if (gr_code == null)
                {
                    mCmd1.Parameters["@gr_code"].Value = DBNull.Value;

                }
                else
                {
                    mCmd1.Parameters["@gr_code"].Value = gr_code;
                }

                mCmd1.Parameters.Add("@br_code", OleDbType.VarChar);
                mCmd1.Parameters["@br_code"].IsNullable = true;
                if (br_code == null)
                {
                    mCmd1.Parameters["@br_code"].Value = DBNull.Value;

                }
                else
                {
                    mCmd1.Parameters["@br_code"].Value = br_code;
                }

                mCmd1.Parameters.Add("@dept", OleDbType.VarChar);
                mCmd1.Parameters["@dept"].IsNullable = true;
                if (dept == null)
                {
                    mCmd1.Parameters["@dept"].Value = DBNull.Value;

                }
                else
                {
                    mCmd1.Parameters["@dept"].Value = dept;
                }

                mCmd1.Parameters.Add("@CardPunch", OleDbType.Decimal).Value = CardPunch;
                mCmd1.Parameters.Add("@InTimeApprov", OleDbType.VarChar).Value = InTimeApprov;
                mCmd1.Parameters.Add("@OutTimeApprov", OleDbType.VarChar).Value = OutTimeApprov;
                // Bound for every insert, and for an update only when the muster-plus SQL holds
                // the two placeholders; leaving them out anywhere else would move every later
                // value one position.
                if (!(bDataExists) || mSaveFromAttenMusterPlus)
                {
                    mCmd1.Parameters.Add("@InOTApprov", OleDbType.VarChar).Value = InOTApprov;
                    mCmd1.Parameters.Add("@OutOTApprov", OleDbType.VarChar).Value = OutOTApprov;
                }
                mCmd1.Parameters.Add("@nOtHrs", OleDbType.Decimal).Value = nOtHrs;
                // UploadId, mnth_year and BusRouteId are nullable ints: without a value they are
                // stored as NULL, otherwise as the number.
                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                mCmd1.Parameters["@UploadId"].IsNullable = true;
                if (UploadId.HasValue == false)
                    mCmd1.Parameters["@UploadId"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@UploadId"].Value = UploadId;

                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar).Value = UDAType1;
                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar).Value = UDAType2;
                mCmd1.Parameters.Add("@IsTransferred", OleDbType.Integer).Value = IsTransferred;
                mCmd1.Parameters.Add("@Co_plus_credit", OleDbType.Decimal).Value = Co_plus_credit;
                mCmd1.Parameters.Add("@LM_ABS", OleDbType.Decimal).Value = LM_ABS;
                mCmd1.Parameters.Add("@ActOTHrs", OleDbType.Decimal).Value = ActOTHrs;
                mCmd1.Parameters.Add("@EffectiveHrs", OleDbType.Decimal).Value = EffectiveHrs;
                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters["@mnth_year"].IsNullable = true;
                if (mnth_year.HasValue == false)
                    mCmd1.Parameters["@mnth_year"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@mnth_year"].Value = mnth_year;

                mCmd1.Parameters.Add("@BusRouteId", OleDbType.Integer);
                mCmd1.Parameters["@BusRouteId"].IsNullable = true;
                if (BusRouteId.HasValue == false)
                    mCmd1.Parameters["@BusRouteId"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@BusRouteId"].Value = BusRouteId;

                mCmd1.Parameters.Add("@EffectiveHrsOT", OleDbType.Decimal).Value = EffectiveHrsOT;
                mCmd1.Parameters.Add("@EffectiveHrsShift", OleDbType.Decimal).Value = EffectiveHrsShift;
                mCmd1.Parameters.Add("@CompMinHrs", OleDbType.Decimal).Value = CompMinHrs;
                mCmd1.Parameters.Add("@LatemarkIn", OleDbType.Decimal).Value = LatemarkIn;
                mCmd1.Parameters.Add("@LatemarkOut", OleDbType.Decimal).Value = LatemarkOut;
                // DayLock is written on both paths. An update can therefore lock a row that is
                // currently unlocked; once it is stored as 1, later updates through this method no
                // longer match that row.
                mCmd1.Parameters.Add("@DayLock", OleDbType.Integer).Value = DayLock;
                mCmd1.Parameters.Add("@InLateMark", OleDbType.Decimal);
                mCmd1.Parameters["@InLateMark"].IsNullable = true;
                if (InLateMark.HasValue == false)
                    mCmd1.Parameters["@InLateMark"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@InLateMark"].Value = InLateMark;

                mCmd1.Parameters.Add("@OutLateMark", OleDbType.Decimal);
                mCmd1.Parameters["@OutLateMark"].IsNullable = true;
                if (OutLateMark.HasValue == false)
                    mCmd1.Parameters["@OutLateMark"].Value = DBNull.Value;
                else
                    mCmd1.Parameters["@OutLateMark"].Value = OutLateMark;

                mCmd1.Parameters.Add("@emp_code_HR", OleDbType.Integer);
                mCmd1.Parameters["@emp_code_HR"].IsNullable = true;
                // Emp_code_HR and ModDate are read through their backing fields; both go to the
                // row as NULL when unset.
                if (mEmp_code_HR.HasValue == false)
                {
                    mCmd1.Parameters["@emp_code_HR"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@emp_code_HR"].Value = mEmp_code_HR;
                }

                mCmd1.Parameters.Add("@ModDate", WebConnection.BraneBex.OleDbDateTime());
                mCmd1.Parameters["@ModDate"].IsNullable = true;
                if (mModDate.HasValue == false)
                {
                    mCmd1.Parameters["@ModDate"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ModDate"].Value = mModDate;
                }
               
                // Only the insert has an srno placeholder. The new row's srno comes from
                // DbCommon.GetMaxID over DailyAtten.srno, read just before the insert runs.
                if (!(bDataExists))
                    mCmd1.Parameters.Add("@srno", OleDbType.Integer).Value = WebConnection.DbCommon.GetMaxID("DailyAtten", "srno", mProvider);
                mCmd1.Parameters.Add("@IsWO", OleDbType.TinyInt).Value = IsWO;
                mCmd1.Parameters.Add("@IsPH", OleDbType.TinyInt).Value = IsPH;
                mCmd1.Parameters.Add("@IsLeave", OleDbType.TinyInt).Value = IsLeave;
                mCmd1.Parameters.Add("@ISSwipe", OleDbType.TinyInt).Value = ISSwipe;
                mCmd1.Parameters.Add("@IsFirstHalfDP", OleDbType.TinyInt).Value = IsFirstHalfDP;
                mCmd1.Parameters.Add("@IsSecondHalfDP", OleDbType.TinyInt).Value = IsSecondHalfDP;
                mCmd1.Parameters.Add("@CutOffRollOverTime", OleDbType.Double).Value = CutOffRollOverTime;
                mCmd1.Parameters.Add("@OldDaType1", OleDbType.VarChar);
                mCmd1.Parameters["@OldDaType1"].IsNullable = true;
                if (OldDaType1 == null)
                {
                    mCmd1.Parameters["@OldDaType1"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OldDaType1"].Value = OldDaType1;
                }
                mCmd1.Parameters.Add("@OldDaType2", OleDbType.VarChar);
                mCmd1.Parameters["@OldDaType2"].IsNullable = true;
                if (OldDaType2 == null)
                {
                    mCmd1.Parameters["@OldDaType2"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@OldDaType2"].Value = OldDaType2;
                }
                // These twenty values must follow OldDaType2 and precede BodyTemp so they line up
                // with both statements' placeholder order.
                if (mSaveFromAttenMusterPlus)
                {
                    mCmd1.Parameters.Add("@AT1", OleDbType.Double).Value = AT1;
                    mCmd1.Parameters.Add("@AT2", OleDbType.Double).Value = AT2;
                    mCmd1.Parameters.Add("@AT3", OleDbType.Double).Value = AT3;
                    mCmd1.Parameters.Add("@AT4", OleDbType.Double).Value = AT4;
                    mCmd1.Parameters.Add("@AT5", OleDbType.Double).Value = AT5;
                    mCmd1.Parameters.Add("@AT6", OleDbType.Double).Value = AT6;
                    mCmd1.Parameters.Add("@AT7", OleDbType.Double).Value = AT7;
                    mCmd1.Parameters.Add("@AT8", OleDbType.Double).Value = AT8;
                    mCmd1.Parameters.Add("@AT9", OleDbType.Double).Value = AT9;
                    mCmd1.Parameters.Add("@AT10", OleDbType.Double).Value = AT10;
                    mCmd1.Parameters.Add("@AF1", OleDbType.Double).Value = AF1;
                    mCmd1.Parameters.Add("@AF2", OleDbType.Double).Value = AF2;
                    mCmd1.Parameters.Add("@AF3", OleDbType.Double).Value = AF3;
                    mCmd1.Parameters.Add("@AF4", OleDbType.Double).Value = AF4;
                    mCmd1.Parameters.Add("@AF5", OleDbType.Double).Value = AF5;
                    mCmd1.Parameters.Add("@AF6", OleDbType.Double).Value = AF6;
                    mCmd1.Parameters.Add("@AF7", OleDbType.Double).Value = AF7;
                    mCmd1.Parameters.Add("@AF8", OleDbType.Double).Value = AF8;
                    mCmd1.Parameters.Add("@AF9", OleDbType.Double).Value = AF9;
                    mCmd1.Parameters.Add("@AF10", OleDbType.Double).Value = AF10;
                }
                if (SaveBodyTemp)
                {
                    mCmd1.Parameters.Add("@BodyTemp", OleDbType.Decimal);
                    mCmd1.Parameters["@BodyTemp"].IsNullable = true;
                    // A BodyTemp of exactly 0 is stored as NULL, so 0 means no reading: 0 is saved
                    // as NULL and 36.6 as 36.6.
                    if (BodyTemp == 0)
                    {
                        mCmd1.Parameters["@BodyTemp"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@BodyTemp"].Value = BodyTemp;
                    }
                }
 
                // Bound last on both paths: as the final two VALUES for the insert, and as the
                // WHERE emp_code = ? and Dt = ? pair for the update.
                mCmd1.Parameters.Add("@emp_code",OleDbType.Integer).Value = emp_code;
                mCmd1.Parameters.Add("@Dt", OleDbType.DBDate).Value = Dt;

              
                // A result below 1 means nothing was written. If this record's own DayLock is 1,
                // that outcome is accepted and errorMsg is cleared, which covers a locked day that
                // the update's WHERE skipped. Otherwise a failure message is set. The test reads
                // the in-memory DayLock, not the value stored in the row.
                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters as System.Data.Common.DbParameterCollection) < 1)
                {
                    if (DayLock == 1)
                    {
                        errorMsg = string.Empty;
                    }
                    else
                    {
                        errorMsg = "Error can not add record to destination. [add Inner]";
                    }
                }

            }
            catch (Exception exp)
            {
                // Any exception raised here, including from the existence check or from GetMaxID,
                // is recorded and not rethrown, and the statement may not have run.
                ex = exp;
                errorMsg = "Error can not add record to destination. [add Inner]" + Environment.NewLine;
                errorMsg = errorMsg + "Message : " + exp.Message;
            }
        }
       
        public int? ShiftId { get; set; }
        public DateTime? ShiftInTime { get; set; }
        public DateTime? ShiftOutTime { get; set; }
        public DateTime? InTime { get; set; }
        public DateTime? OutTime { get; set; }
        public decimal TotHrs { get; set; }
        public decimal LateHrs { get; set; }
        public decimal EarlyHrs { get; set; }
        public decimal ExtraHrs { get; set; }
        public decimal OtHrs { get; set; }
        public decimal Portion { get; set; }
        public string Remarks { get; set; }
        public int VehicleID { get; set; }
        public decimal LateMark { get; set; }
        public decimal CardPunch { get; set; }
        public string InTimeApprov { get; set; }
        public string OutTimeApprov { get; set; }
        public string InOTApprov { get; set; }
        public string OutOTApprov { get; set; }
        public decimal nOtHrs { get; set; }
        public int? UploadId { get; set; }
        public string UDAType1 { get; set; }

        public string UDAType2 { get; set; }
        public int IsTransferred { get; set; }
        public decimal Co_plus_credit { get; set; }
        public decimal LM_ABS { get; set; }
        public decimal ActOTHrs { get; set; }
        public decimal EffectiveHrs { get; set; }
        public int? Emp_code_HR
        {
            get { return mEmp_code_HR; }
            set { mEmp_code_HR = value; }
        }
        public int? mnth_year { get; set; }
        public int? BusRouteId { get; set; }
        public decimal EffectiveHrsOT { get; set; }
        public decimal EffectiveHrsShift { get; set; }
        public decimal CompMinHrs { get; set; }
        public DateTime? ModDate
        {
            get { return mModDate; }
            set { mModDate = value; }
        }
        public decimal LatemarkIn { get; set; }
        public decimal LatemarkOut { get; set; }
        public int DayLock { get; set; }
        public decimal? InLateMark { get; set; }
        public decimal? OutLateMark { get; set; }
        /// <summary>
        /// The properties from here to UserTrfFlag carry ApiConfig rows. SaveApiConfigForTimesheet
        /// reads them from each list item, except UserTransNo, which it overwrites on the instance
        /// it is called on.
        /// </summary>
        public int UserTransNo { get; set; }
        public string UserDbName { get; set; }
        public byte UserDbType { get; set; }
        public string UserTabName { get; set; }
        public string UserConnStr { get; set; }
        public string SelQueryStr { get; set; }
        public string UpQueryStr { get; set; }
        public string UserKeyField { get; set; }
        public byte AttenMode { get; set; }
        public byte ConnActive { get; set; }
        public string UserErrField { get; set; }
        public bool IsUserDefinedErrField { get; set; }
        public string UserTrfFlag { get; set; }
        /// <summary>
        /// AT and AF values are written only when SaveFromAttenMusterPlus is true, and each is
        /// bound as a Double.
        /// </summary>
        public decimal AT1 { get; set; }
        public decimal AT2 { get; set; }
        public decimal AT3 { get; set; }
        public decimal AT4 { get; set; }
        public decimal AT5 { get; set; }
        public decimal AT6 { get; set; }
        public decimal AT7 { get; set; }
        public decimal AT8 { get; set; }
        public decimal AT9 { get; set; }
        public decimal AT10 { get; set; }
        public decimal AF2 { get; set; }
        public decimal AF3 { get; set; }
        public decimal AF4 { get; set; }
        public decimal AF5 { get; set; }
        public decimal AF6 { get; set; }
        public decimal AF7 { get; set; }
        public decimal AF8 { get; set; }
        public decimal AF9 { get; set; }
        public decimal AF10 { get; set; }
        /// <summary>
        /// Byte flags bound as TinyInt; the constructor sets all six to 0.
        /// </summary>
        public byte IsWO { get; set; }
        public byte IsPH { get; set; }
        public byte IsLeave { get; set; }
        public byte ISSwipe { get; set; }
        public byte IsFirstHalfDP { get; set; }
        public byte IsSecondHalfDP { get; set; }
        
        public decimal CutOffRollOverTime { get; set; }
        public string OldDaType1 { get; set; }
        public string OldDaType2 { get; set; }
        public DateTime LastAccessDt { get; set; }
        public string errorMsg { get; set; }

        public int fenceID { get; set; }
        public int fenceTransID { get; set; }
        public string fenceName { get; set; }
        public double NEX { get; set; }
        public double NEY { get; set; }
        public double NWX { get; set; }
        public double NWY { get; set; }
        public double SEX { get; set; }
        public double SEY { get; set; }
        public double SWX { get; set; }
        public double SWY { get; set; }
        public DateTime FenceCreatedDate { get; set; }
        public DateTime FenceActionDate { get; set; }
        public int FenceReqStatus { get; set; }
        /// <summary>
        /// Toggles the extra muster-plus columns and the overtime-approval update in
        /// SaveDailyAtten; set it before saving, because the SQL and the parameters are built in
        /// the same call.
        /// </summary>
        public bool SaveFromAttenMusterPlus
        {
            get { return mSaveFromAttenMusterPlus; }
            set { mSaveFromAttenMusterPlus = value; }
        }
        /// <summary>
        /// Read only when SaveBodyTemp is true; 0 stands for no reading and is stored as NULL.
        /// </summary>
        public decimal BodyTemp { get; set; }
    }
}
