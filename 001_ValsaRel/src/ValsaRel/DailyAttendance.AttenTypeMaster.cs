/*
 * Saves mobile location punches, maintains the AttenTypeMaster table and builds an attendance
 * muster report. Every method reuses instance state: sb is replaced, mCmd1 is refilled and objDB
 * runs the SQL, so two calls on one instance must not overlap. saveLocationStatusList first copies
 * the Location_ values into the attendance fields and calls SaveAttendenceNewFromMobile, then
 * writes the LocationStatusList row under a process-wide lock. The master methods read and write
 * AttenTypeMaster through the public properties, and SaveAttenTypeMaster runs its id lookup and
 * writes in one transaction.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using WebConnection;
using TorriTix;
using PelriZa;
using Microsoft.VisualBasic;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Static, so it serializes location saves across all instances in this process while the
        /// TransId is taken and the row is written. It has no effect across separate processes.
        /// </summary>
        private static readonly object mLocationStatusSaveLock = new object();

        /// <summary>
        /// Save Employee location status
        /// </summary>
        public bool saveLocationStatusList()
        {
            // Returns true once both the attendance entry and the location row are written; any
            // exception gives false.
            try
            {
                // These settings decide below whether the punch needs approval and whether the
                // client IP is stored.
                HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp(mProvider);
                obj.GetAttenSett();
                obj.GetHRMobileSett();

                EmpCode = Location_emp_code;
                AttenDate = Location_EntryDate;
                // With mobile approval on and AvoidSetupWhileAprReq false, the actual direction
                // goes into OriIn_Out and InOutType becomes "Y". Otherwise InOutType holds the
                // direction itself. A flag of 1 means "I"; any other value becomes "O".
                if (Convert.ToString(obj.MobileIOApproval ?? "") == "Y" && AvoidSetupWhileAprReq == false)
                {
                    OriIn_Out = Location_InOutFlag == 1 ? "I" : "O";
                    InOutType = "Y";
                }
                else
                {
                    InOutType = Location_InOutFlag == 1 ? "I" : "O";
                }

                EntryTime = Location_EntryDateTime; 

                // Keeps only the first 100 characters of the trimmed text. A null
                // Location_locationInfo throws here, and the method returns false.
                if (Location_locationInfo.Trim().Length > 100)
                {
                    UserMacName = Location_locationInfo.Trim().Substring(0, 100);
                }
                else
                {
                    UserMacName = Location_locationInfo.Trim();
                }

                if (Convert.ToString(obj.CaptureIP ?? "") == "Y")
                {
                    UserIPAddress = ClientIPAdd;
                }
                else
                {
                    UserIPAddress = "Mobile App";
                }

                // Reads the fields assigned above, so they must be set before this call. Nothing
                // later in this method undoes what it saves if the location write fails.
                SaveAttendenceNewFromMobile();

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();


                // GetMaxID and the insert both run inside the lock, so two saves in this process
                // cannot take the same TransId.
                lock (mLocationStatusSaveLock)
                {
                // TransId 0 means a new row. The id from DbCommon.GetMaxID is stored back in
                // Location_TransId, so a later save on this instance updates that same row.
                if (Location_TransId == 0)
                {
                    sb.Append(" INSERT INTO LocationStatusList(LatiCoords, LangCoords, locationInfo, ");
                    sb.Append(" EntryDt, EntryTime, InOutFlag, emp_code,SrNo,FenceFlag, FenceId, TimeZoneId, ");
                    sb.Append(" ContainmentZone,BodyTemp,AppliedBy,AppliedByEmpCode,TransId) ");
                    sb.Append(" VALUES (?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?,?,?,?,?,?,?,?) ");

                    Location_TransId = DbCommon.GetMaxID("LocationStatusList", "TransId", mProvider);
                }
                else
                {
                    // Both statements end with TransId as the last placeholder: a value in the
                    // INSERT and the key in the WHERE. One parameter list in one order therefore
                    // serves either statement.
                    sb.Append(" UPDATE LocationStatusList SET LatiCoords=?, LangCoords=?, locationInfo=?, ");
                    sb.Append(" EntryDt=?, EntryTime=?, InOutFlag=?, emp_code=?, SrNo = ?,FenceFlag = ?, FenceId = ?, TimeZoneId = ?, ");
                    sb.Append(" ContainmentZone = ?,BodyTemp = ?,AppliedBy = ?,AppliedByEmpCode = ? ");
                    sb.Append(" WHERE TransId=? ");
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LatiCoords", OleDbType.Double);
                mCmd1.Parameters.Add("@LangCoords", OleDbType.Double);
                mCmd1.Parameters.Add("@locationInfo", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EntryDt", OleDbType.Date);
                mCmd1.Parameters.Add("@EntryTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@InOutFlag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@FenceId", OleDbType.Integer);
                mCmd1.Parameters.Add("@TimeZoneId", OleDbType.Integer);
                mCmd1.Parameters.Add("@ContainmentZone", OleDbType.Integer);
                mCmd1.Parameters.Add("@BodyTemp", OleDbType.Decimal);
                mCmd1.Parameters.Add("@AppliedBy", OleDbType.Integer);
                mCmd1.Parameters.Add("@AppliedByEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@TransId", OleDbType.Integer);

                mCmd1.Parameters["@LatiCoords"].Value = Location_LatiCoords;
                mCmd1.Parameters["@LangCoords"].Value = Location_LangCoords;

                // Blank text, or "undefined" in any case after trimming, is stored as NULL.
                // Otherwise the untrimmed original is stored, not the 100-character UserMacName.
                if (Location_locationInfo.Trim() != string.Empty && Location_locationInfo.Trim().ToLower() != "undefined")
                {
                    mCmd1.Parameters["@locationInfo"].Value = Location_locationInfo;
                }
                else
                {
                    mCmd1.Parameters["@locationInfo"].Value = DBNull.Value;
                }

                mCmd1.Parameters["@EntryDt"].Value = Location_EntryDate;
                mCmd1.Parameters["@EntryTime"].Value = Location_EntryDateTime;
                mCmd1.Parameters["@InOutFlag"].Value = Location_InOutFlag;
                mCmd1.Parameters["@emp_code"].Value = Location_emp_code;
                mCmd1.Parameters["@SrNo"].Value = msrno;
                mCmd1.Parameters["@FenceFlag"].Value = Location_FenceFlag;
                mCmd1.Parameters["@FenceId"].Value = Location_FenceId;
                mCmd1.Parameters["@TimeZoneId"].Value = TimeZoneId;

                mCmd1.Parameters["@ContainmentZone"].IsNullable = true;
                mCmd1.Parameters["@BodyTemp"].IsNullable = true;
                mCmd1.Parameters["@AppliedBy"].IsNullable = true;
                mCmd1.Parameters["@AppliedByEmpCode"].IsNullable = true;
                mCmd1.Parameters["@locationInfo"].IsNullable = true;
                // Val converts the text to a number, so "0", empty and non-numeric values all
                // count as 0 and are stored as NULL.
                if (Conversion.Val(ContainmentZone) == 0)
                {
                    mCmd1.Parameters["@ContainmentZone"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ContainmentZone"].Value = ContainmentZone;
                }

                // BodyTemp is written even when it is zero, unless DoNotSaveBodyTemp is set.
                if (DoNotSaveBodyTemp)
                {
                    mCmd1.Parameters["@BodyTemp"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@BodyTemp"].Value = BodyTemp;
                }

                if (Conversion.Val(AppliedBy) == 0)
                {
                    mCmd1.Parameters["@AppliedBy"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@AppliedBy"].Value = AppliedBy;
                }

                if (Conversion.Val(AppliedByEmpCode) == 0)
                {
                    mCmd1.Parameters["@AppliedByEmpCode"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@AppliedByEmpCode"].Value = AppliedByEmpCode;
                }

                mCmd1.Parameters["@TransId"].Value = Location_TransId;

                mCmd1.CommandText = sb.ToString();

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

                return true;
            }
            catch (Exception)
            {

                // Any exception, including one from the settings load or from
                // SaveAttendenceNewFromMobile, is reported only as false.
                return false;
            }
            finally
            {
            }
        }

        #region Spine Config Setup ...

        /// <summary>
        /// Zero marks an unsaved type; SaveAttenTypeMaster then inserts a row and assigns the new
        /// id here.
        /// </summary>
        public int AttenTypeId { get; set; }

        public string SpineType { get; set; }

        public string UserAttenType { get; set; }

        public string TypeDesc { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Compared with "Y": saving a type with "Y" clears the flag on the other types of the same
        /// SpineType.
        /// </summary>
        public string DefaultFlag { get; set; }

        public string ColourValue { get; set; }

        /// <summary>
        /// DefaultValue is designer and serializer metadata only and does not initialize the
        /// property; as a byte it starts at 0 anyway.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public byte AttenTypeMasterIsVisible { get; set; }

        /// <summary>
        /// Update 'colour' of an 'Atten Type Master' in DB.
        /// </summary>
        public bool UpdateAttenType(int attenTypeMastId, string colorValue)
        {
            OleDbCommand mCmd = null;
            System.Data.Common.DbDataReader reader = null;
            double newMaxSrNo = 0;
            sb = new StringBuilder();
            // Returns true whenever the statement runs, even if no row has that id; it returns
            // false only on an exception.
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb.Remove(0, sb.Length);
                sb.Append(" Update AttenTypeMaster Set ColourValue = ? ");
                sb.Append(" where AttenTypeId = ? ");

                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@ColourValue", OleDbType.VarChar);
                mCmd.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                mCmd.Parameters["@ColourValue"].Value = colorValue;
                mCmd.Parameters["@AttenTypeId"].Value = attenTypeMastId;
                mCmd.CommandText = sb.ToString();

                objDB.ExecNonQuery(mCmd.CommandText, mCmd.Parameters);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Inserts when AttenTypeId is 0 and updates otherwise. The id lookup, the write and the
        /// default-flag reset run in one transaction, so they commit or roll back together.
        /// </summary>
        public bool SaveAttenTypeMaster()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                System.Data.Common.DbDataReader reader = null;

                sb = new StringBuilder();

                objDB.BeginTrans();

                if (AttenTypeId == 0)
                {
                    #region ... New ...

                    int intMaxId = 0;

                    // The new id is the current maximum plus one. On an empty table MAX yields
                    // NULL, string.Concat turns it into "", Val gives 0, and the first id is 1.
                    sb.Append("SELECT MAX(AttenTypeId) AS Max_AttenTypeId FROM AttenTypeMaster");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    reader = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);

                    if (reader.HasRows)
                    {
                        reader.Read();
                        intMaxId = Convert.ToInt32(Conversion.Val(string.Concat(reader["Max_AttenTypeId"])));
                    }
                    // Closed before ExecTrans runs the write on the same transaction.
                    reader.Close();

                    intMaxId = intMaxId + 1;
             
                    sb.Clear();
                    sb.Append(" INSERT INTO AttenTypeMaster(");
                    sb.Append(" SpineType, UserAttenType, TypeDesc, Remark, DefaultFlag, ");
                    sb.Append(" ColourValue, AttenTypeId) ");
                    sb.Append(" VALUES(?, ?, ?, ?, ?, ?, ?) ");

                    // Set before the write so the insert binds the new id and the default-flag
                    // reset below excludes this row.
                    AttenTypeId = intMaxId;
                    #endregion
                }
                else
                {
                    #region ... Update ...

                    sb.Append(" UPDATE AttenTypeMaster SET ");
                    sb.Append(" SpineType = ?, UserAttenType = ?, TypeDesc = ?, Remark = ?, DefaultFlag = ?, ColourValue = ? ");
                    sb.Append(" WHERE AttenTypeId = ? ");

                    #endregion
                }

                mCmd1.CommandText = sb.ToString();

                // The INSERT and the UPDATE take the six values in the same order with AttenTypeId
                // last, so one parameter list fits either statement.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@TypeDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DefaultFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ColourValue", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AttenTypeId", OleDbType.TinyInt);

                mCmd1.Parameters["@SpineType"].Value = SpineType;
                mCmd1.Parameters["@UserAttenType"].Value = UserAttenType;
                mCmd1.Parameters["@TypeDesc"].Value = TypeDesc;
                mCmd1.Parameters["@Remark"].Value = Remark;
                mCmd1.Parameters["@DefaultFlag"].Value = DefaultFlag;
                mCmd1.Parameters["@ColourValue"].Value = ColourValue;
                mCmd1.Parameters["@AttenTypeId"].Value = AttenTypeId;

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // Keeps at most one default per SpineType by setting every other row of that
                // SpineType to 'N'. Saving with any other flag leaves the other rows unchanged.
                if (DefaultFlag == "Y")
                {
                    sb.Clear();
                    sb.Append(" UPDATE AttenTypeMaster SET DefaultFlag = 'N' ");
                    sb.Append(" WHERE SpineType = ? AND AttenTypeId <> ? ");
                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SpineType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);

                    mCmd1.Parameters["@SpineType"].Value = SpineType;
                    mCmd1.Parameters["@AttenTypeId"].Value = AttenTypeId;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);

                return true;
            }
            catch (Exception)
            {
                // Undoes every write made since BeginTrans, including the default-flag reset.
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes a type only when no DailyAtten row uses pUserAttenType in either half of a day.
        /// pMsg carries the reason on refusal or error and is empty on success. The check goes by
        /// the code while the delete goes by pAttenTypeId, so the caller must pass both values from
        /// the same row.
        /// </summary>
        public bool DeleteAttenTypeMaster(int pAttenTypeId, string pUserAttenType, ref string pMsg)
        {
            System.Data.Common.DbDataReader reader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool blnExecute = false;

                sb = new StringBuilder();
                sb.Append(" SELECT srno FROM DailyAtten ");
                sb.Append(" WHERE UDAType1 = ? OR UDAType2 = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                mCmd1.Parameters["@UDAType1"].Value = pUserAttenType;
                mCmd1.Parameters["@UDAType2"].Value = pUserAttenType;

                reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (reader.HasRows)
                {
                    blnExecute = true;
                }
                reader.Close();

                if (blnExecute == false)
                {
                    sb.Clear();
                    sb.Append(" DELETE FROM AttenTypeMaster ");
                    sb.Append(" WHERE AttenTypeId = ? ");
                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                    mCmd1.Parameters["@AttenTypeId"].Value = pAttenTypeId;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    pMsg = string.Empty;
                    return true;
                }
                else
                {
                    pMsg = "Can not delete, as reference to this record already exists.";
                    return false;
                }
            }
            catch (Exception)
            {
                pMsg = "Record not deleted.";
                return false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
                // Also closes the instance connection mCon if it is open.
                if (mCon != null)
                {
                    if (mCon.State == ConnectionState.Open)
                    {
                        mCon.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any DailyAtten row uses the code as either day-half type. It also
        /// returns true on an exception, so callers treat a failed check as "in use".
        /// </summary>
        public bool checkEntryAttenTypeMaster(string pUserAttenType)
        {
            System.Data.Common.DbDataReader reader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool blnExecute = false;

                sb = new StringBuilder();
                sb.Append(" SELECT srno FROM DailyAtten ");
                sb.Append(" WHERE UDAType1 = ? OR UDAType2 = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@UDAType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UDAType2", OleDbType.VarChar);
                mCmd1.Parameters["@UDAType1"].Value = pUserAttenType;
                mCmd1.Parameters["@UDAType2"].Value = pUserAttenType;

                reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (reader.HasRows)
                {
                    blnExecute = true;
                }
                reader.Close();

                return blnExecute;
            }
            catch (Exception)
            {             
                return true;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one type into the public properties. When no row has that id, or the read fails,
        /// the properties keep their previous values and no error is raised.
        /// </summary>
        public void CallFillAttenTypeMaster(int mAttenTypeId)
        {
            System.Data.Common.DbDataReader reader = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT AttenTypeId, SpineType, UserAttenType, TypeDesc, ");
                sb.Append(" Remark, DefaultFlag, ColourValue ");
                sb.Append(" FROM AttenTypeMaster ");
                sb.Append(" WHERE AttenTypeId = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AttenTypeId", OleDbType.Integer);
                mCmd1.Parameters["@AttenTypeId"].Value = mAttenTypeId;

                reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (reader.HasRows)
                {
                    reader.Read();
                    // string.Concat turns a NULL column into an empty string, so a nullable column
                    // never leaves a property null.
                    AttenTypeId = Convert.ToInt32(Conversion.Val(string.Concat(reader["AttenTypeId"])));
                    SpineType = Convert.ToString(string.Concat(reader["SpineType"]));
                    UserAttenType = Convert.ToString(string.Concat(reader["UserAttenType"]));
                    TypeDesc = Convert.ToString(string.Concat(reader["TypeDesc"]));
                    Remark = Convert.ToString(string.Concat(reader["Remark"]));
                    DefaultFlag = Convert.ToString(string.Concat(reader["DefaultFlag"]));
                    ColourValue = Convert.ToString(string.Concat(reader["ColourValue"]));
                }

                reader.Close();
            }
            catch (Exception)
            {
                
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the muster report: one row per employee per day between the two dates, joined to
        /// the employee master tables and the shift. Optional gender, shift, HOD, day-lock and
        /// status conditions narrow the rows. Returns a DataView, or null after storing the
        /// exception in the ex field.
        /// </summary>
        public DataView GetAttendanceWithMusterDetailsReport_old(string pFilter, DateTime pFromDate, DateTime pToDate, string pGender, int pShiftId, string mStatus, string sortby, bool isHodOnly = false,bool isGroupingReport=false,string strGroups="",string strGroupsOrderBy="",string pDayLock="")
        {
            DataTable dtb = new DataTable();
            BraneBex.GetCommand(ref mCmd1);

            sb = new StringBuilder();

            try
            {
                sb.Append(" Select ");

                // The group columns go straight before emp_code with nothing between them, so
                // strGroups must end with a comma.
                if (isGroupingReport)
                {
                    if (strGroups.Trim() != "")
                    {
                        sb.Append(strGroups);
                    }
                }

                sb.Append(" empinfo.emp_code,empinfo.emp_name as Employee_Name,empinfo.emp_t_code as emptcode, ");
                sb.Append(" empinfo.emp_t_code as Employee_Code,");
                // Only GDatabaseType 2 and 3 emit the Gender, DAType and UDAType columns; for any
                // other value those three columns are absent from the result.
                switch(BraneBex.GDatabaseType)
                {
                    // A row with Portion 1 shows only the first type; any other portion joins both
                    // halves, so types X and Y give "X/Y". Sex values other than M and F show as
                    // Other.
                    case 2:
                        sb.Append(" iif(empinfo.sex ='M','Male', iif(empinfo.sex ='F','Female','Other')) as Gender,");
                        sb.Append(" iif(DailyAtten.Portion = 1, DA"+"Type1 , DA"+"Type1 +'/'+DA"+"Type2) as DA"+"Type,");
                        sb.Append(" iif(DailyAtten.Portion = 1, UDA"+"Type1 , UDA"+"Type1 +'/'+UDA"+"Type2) as UDATyp"+"e,");
                        break;
                    case 3:
                        sb.Append(" case empinfo.sex when 'M' then 'Male' when 'F' then 'Female' else 'Other' end  as Gender, ");
                        sb.Append(" case DailyAtten.Portion when 1 then DA"+"Type1 else DA"+"Type1 ||'/'||DA"+"Type2 end as DA"+"Type,");
                        sb.Append(" case DailyAtten.Portion when 1 then UDA"+"Type1 else UDA"+"Type1 ||'/'||UDA"+"Type2 end as UDA"+"Type,");
                        break;
                }
                sb.Append(" empinfo.gr_code as Grade,empinfo.br_code as Branch, ");
                sb.Append(" empinfo.dept as Department,DesigMaster.DesigName as Designation,EmpDivision.DivisionName as Emp_Division, ");
                sb.Append(" EmpUnit.UnitName as Unit,EmpCategory.CategoryName as Category,Empgroup.GroupName as \"Group\", ");
                sb.Append(" DailyAtten.Dt, ");
                sb.Append(" DailyAtten.DA"+"Type1,DailyAtten.DA"+"Type2,");
                sb.Append(" DailyAtten.UDA"+"Type1,DailyAtten.UDA"+"Type2,DailyAtten.Portion, Shifts.ShiftCode, Shifts.InTime as ShiftInTime,  ");
                sb.Append(" Shifts.OutTime as  ShiftOutTime,Shifts.NShiftCutOff, Shifts.TotalHrs, Shifts.HalfHrs,DailyAtten.InTime, DailyAtten.OutTime, ");
                sb.Append(" DailyAtten.TotHrs, DailyAtten.LateHrs, DailyAtten.EarlyHrs,  ");
                sb.Append(" DailyAtten.ExtraHrs, DailyAtten.OtHrs,DailyAtten.nOtHrs, DailyAtten.EffectiveHrs,DailyAtten.LateMark, ");
                sb.Append(" DailyAtten.Co_plus_credit, DailyAtten.AF1,DailyAtten.AF2,DailyAtten.AF3,DailyAtten.AF4,DailyAtten.AF5, ");
                sb.Append(" DailyAtten.AF6,DailyAtten.AF7,DailyAtten.AF8,DailyAtten.AF9,DailyAtten.AF10, ");
                sb.Append(" DailyAtten.AT1,DailyAtten.AT2,DailyAtten.AT3,DailyAtten.AT4,DailyAtten.AT5, ");
                sb.Append(" DailyAtten.AT6,DailyAtten.AT7,DailyAtten.AT8,DailyAtten.AT9,DailyAtten.AT10, ");
                sb.Append(" DailyAtten.IsWO,DailyAtten.IsPH,DailyAtten.IsLeave,DailyAtten.IsSwipe, ");
                sb.Append(" DailyAtten.CardPunch,DailyAtten.Remarks, DailyAtten.EffectivehrsOT, ");
                sb.Append(" DailyAtten.InLateMark,DailyAtten.OutLateMark,DailyAtten.OldDaType1,DailyAtten.OldDaType2,DivisionMaster.DivisionName ");
                sb.Append(" ,DailyAtten.ActOTHrs ");
                sb.Append(" ,empinfo.do_join ");
                sb.Append(" FROM DailyAtten  ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code=DailyAtten.emp_code ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                // DivisionMaster is joined twice. The EmpDivision alias goes through the
                // employee's divisionId for Emp_Division, and the unaliased join goes through
                // DailyAtten.VehicleID for the plain DivisionName column.
                sb.Append(" LEFT JOIN DivisionMaster EmpDivision ON empinfo.divisionId = EmpDivision.DivisionId ");
                sb.Append(" LEFT JOIN Shifts ON DailyAtten.ShiftId = Shifts.ShiftId  ");
                sb.Append(" Left JOIN DesigMaster on DesigMaster.DesigId = empinfo.DesigId ");
                sb.Append(" LEFT JOIN DivisionMaster ON DailyAtten.VehicleID = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch  ");
                // The date range always applies, so its two parameters are added first, ahead of
                // every optional placeholder.
                sb.Append(" where  DailyAtten.Dt >=? and DailyAtten.Dt <= ?  ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = pToDate;

                if (pGender != "")
                {
                    sb.Append(" and empinfo.sex= ? ");
                    mCmd1.Parameters.Add("@gender", OleDbType.VarChar).Value = pGender;
                }

                if (pShiftId != 0)
                {
                    sb.Append(" and DailyAtten.ShiftId = ?  ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = pShiftId;
                }
                // Master1 and Master2 in the filter text are renamed to Shifts and DailyAtten
                // before the text is appended without parameters. It must therefore start with its
                // own AND.
                pFilter =pFilter.Replace("Master1", "Shifts").Replace("Master2", "DailyAtten");
                sb.Append(pFilter);

                // Keeps only employees who appear as Apr_Emp_Code on some workflow level other
                // than 1.
                if (isHodOnly == true)
                {
                    sb.Append(" AND DailyAtten.emp_code IN (");
                    sb.Append(" SELECT DISTINCT Apr_Emp_Code FROM WorkFlow_EmpInfo WHERE Apr_Level_Id <> 1 ");
                    sb.Append(") ");
                }

                if(pDayLock !="")
                {
                    sb.Append(" AND DailyAtten.DayLock = ? ");
                    // Val turns the text into a number, so non-numeric text filters on DayLock 0.
                    mCmd1.Parameters.Add("@DayLock", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(pDayLock));
                }

                // Called after every local placeholder, so any placeholder it appends comes last,
                // after the date, gender, shift and day-lock ones.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, mStatus, "empinfo");

                sb.Append(" ORDER BY  ");

                if (isGroupingReport)
                {
                    if (strGroups.Trim() != "")
                    {
                        // Drops empty entries, so "a,,b," becomes "a,b"; the comma appended next
                        // joins it to the employee sort column.
                        strGroupsOrderBy = string.Join(",", strGroupsOrderBy.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                        sb.Append(strGroupsOrderBy);
                        sb.Append(" , ");
                    }
                }

                // sortby must be a single word with an optional asc or desc. For example,
                // "emp_name desc" yields "ORDER BY empinfo.emp_name desc,DailyAtten.Dt". Anything
                // else throws, and the catch returns null.
                if (!System.Text.RegularExpressions.Regex.IsMatch(sortby, @"^\s*\w+(\s+(asc|desc))?\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) throw new ArgumentException("Invalid sort column.", "sortby");
                sb.Append(" empinfo.");
                sb.Append(sortby);
                sb.Append(",DailyAtten.Dt ");

                mCmd1.CommandText = sb.ToString();

                dtb = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dtb.DefaultView;
            }
            catch (Exception exception)
            {
                // ex is an instance field, so the caller reads the cause from this object after a
                // null return.
                ex = exception;
                return null;
            }
        }
    }
}
