/*
 * Keeps, per module, a table of employees marked as allowed to use that module. A module name maps
 * to a module transaction table and a matching _UD table. The constructor fixes ModuleTable and
 * UDTable, and every query splices them into its SQL. GetSetNewEntries takes employees not yet in
 * the _UD table from GetExistingEmpFromModule and writes them with SaveToUD, each row carrying a
 * Key_Val built from its EMP_CODE and User_Val. ValidateAllUsers_UD recomputes those keys for
 * every _UD table at most once per day and stores the outcome. ValidateModuleRequest combines that
 * stored outcome with licence counts and GetUsedCount to allow or refuse a request. The command
 * mCmd1, builder sb and reader dr are shared by all methods, so calls on one instance must not
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using PelriZa;
using TorriTix;
using WebConnection;
using SpineEssData;


namespace BridaFen
{
    public class AccessUD
    {
        #region Members

        #region Declaration Classes
        /// <summary>
        /// Database wrapper built from mProvider in the constructor; every statement in this class
        /// runs through it.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;
        /// <summary>
        /// Created afresh on each ValidateModuleRequest call; after ValidateEssKey it supplies the
        /// licensed employee counts per module.
        /// </summary>
        SpineEssData.SpineEssData objEssData = null;
        #endregion

        #region Variables
        /// <summary>
        /// Maps the trimmed, lower-cased module name to the table whose EMP_CODE rows show who
        /// already uses that module. The constructor indexes this map, so a name outside these five
        /// keys throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> dictModuleTable = new Dictionary<string, string>
        {
            {"reimbursement", "WEBREIMMAST"},
            {"expense", "TRAVELEXPENSEMAST"},
            {"pms", "APPRAISALVALUES"},
            {"timesheet", "TimeSheetProjList"},
            {"traveldesk", "TravelReq"}
        };

        /// <summary>
        /// Same keys as dictModuleTable, mapped to the table holding each employee's User_Val and
        /// Key_Val for that module. ValidateAllUsers_UD walks every entry here, not only the
        /// current module's.
        /// </summary>
        Dictionary<string, string> dictUDTable = new Dictionary<string, string>
        {
            {"reimbursement", "REIM_UD"},
            {"expense", "EXPENSE_UD"},
            {"pms", "PMS_UD"},
            {"timesheet", "TimeSheet_UD"},
            {"traveldesk", "TravelDesk_UD"}
        };

        /// <summary>
        /// Licensed employee count per module, rebuilt by ValidateModuleRequest; a count of 0 means
        /// the module is not limited and the request passes at once.
        /// </summary>
        Dictionary<string, int> dictEssLicCount;
        #endregion

        #region properties
        /// <summary>
        /// Must be set before ValidateModuleRequest, which hands it to ValidateEssKey to obtain the
        /// licence counts.
        /// </summary>
        public string LicKey { get; set; }
        public int EmpCode { get; set; }
        /// <summary>
        /// Filled by ValidateModuleRequest from the employee's _UD row; only the value 1 lets that
        /// employee's request through.
        /// </summary>
        public byte User_Val { get; set; }
        public string Key_Val { get; set; }
        /// <summary>
        /// Filled by GetUsedCount with the number of _UD rows that have User_Val 1 and a resign
        /// date on or after today.
        /// </summary>
        public int intUsedCount { get; set; }
        public string ModuleTable { get; set; }
        public string UDTable { get; set; }
        public int ReimLicCount { get; set; }

        /// <summary>
        /// Shared command, refreshed through BraneBex.GetCommand before each statement; its text
        /// and parameters are overwritten every time.
        /// </summary>
        protected OleDbCommand mCmd1;
        protected StringBuilder sb;
        protected string mProvider;
        protected string strModule;
        /// <summary>
        /// Shared reader; each method that opens it also closes it in its finally block, so an
        /// exception cannot leave it open.
        /// </summary>
        DbDataReader dr = null;
        #endregion
        #endregion

        #region Object Constructor
        /// <summary>
        /// Trims and lower-cases strModule, so " PMS " selects APPRAISALVALUES and PMS_UD. A blank
        /// module leaves strModule, ModuleTable and UDTable null; ValidateAllUsers_UD reads its
        /// table names from dictUDTable and does not depend on them.
        /// </summary>
        public AccessUD(string mProvider, string strModule)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);

            if (strModule.Trim() != "")
            {
                this.strModule = strModule.Trim().ToLower();
                ModuleTable = dictModuleTable[this.strModule];
                UDTable = dictUDTable[this.strModule];
            }
        }
        #endregion

        #region public Functions
        /// <summary>
        /// Returns true when nothing is new or every insert succeeded, and false if any step throws
        /// or SaveToUD fails. A null table from GetExistingEmpFromModule counts as nothing to add,
        /// because the null-conditional comparison with 0 is false.
        /// </summary>
        public bool GetSetNewEntries()
        {
            bool result = true;
            try
            {
                string strCode = "";
                string strKey = "";
                string strVal = "";

                DataTable dt = GetExistingEmpFromModule();

                if (dt?.Rows.Count > 0)
                {
                    // The query does not return Key_Val, so the column is added here before the
                    // loop fills it for every row.
                    dt.Columns.Add("Key_Val");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strCode = Convert.ToString(dt.Rows[i]["EMP_CODE"]);
                        strVal = Convert.ToString(dt.Rows[i]["User_Val"]);

                        // Code and flag are joined with no separator: EMP_CODE 105 with User_Val 1
                        // gives ServerEncodeData("1051"). ValidateData rebuilds the key the same
                        // way, so the two must keep this exact format.
                        strKey = GlobalFunctions.ServerEncodeData(strCode + strVal);

                        dt.Rows[i]["Key_Val"] = strKey;
                    }
                    // Always an insert, because GetExistingEmpFromModule returns only employees
                    // that have no row in the _UD table yet.
                    if (!SaveToUD(dt, true)) result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns employees missing from the _UD table, each with a default flag: employees
        /// already present in the module table get User_Val 1, and every other Empinfo employee
        /// gets 0. Returns null if the query throws.
        /// </summary>
        public DataTable GetExistingEmpFromModule()
        {
            DataSet dsTemp = new DataSet();
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                
                sb.Append(" SELECT DISTINCT EMP_CODE, 1 as User_Val FROM "); 
                sb.Append(ModuleTable);
                sb.Append(" WHERE EMP_CODE NOT IN (SELECT EMP_CODE FROM ");
                sb.Append(UDTable);
                // The two halves cannot share an EMP_CODE because the second excludes everyone in
                // the module table; UNION also removes any duplicate rows within a half.
                sb.Append(" ) Union ");

                sb.Append(" SELECT DISTINCT EMP_CODE, 0 as User_Val FROM Empinfo ");
                sb.Append(" WHERE EMP_CODE NOT IN (SELECT EMP_CODE FROM ");
                sb.Append(ModuleTable);
                sb.Append(" ) AND EMP_CODE NOT IN (SELECT EMP_CODE FROM ");
                sb.Append(UDTable);
                sb.Append(" ) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsTemp.Tables[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs one statement per row of dt, reusing a single command, with no transaction. A
        /// failure partway leaves the earlier rows written and returns false. dt needs EMP_CODE,
        /// User_Val and Key_Val columns; an empty or null table writes nothing and returns true.
        /// </summary>
        public bool SaveToUD(DataTable dt, bool IsInsert)
        {
            try
            {
                bool result = true;
                int intEmpCode = 0;
                int intUserVal = 0;
                string strKeyVal = "";
                sb = new StringBuilder();
                
                if (IsInsert)
                {
                    sb.Append(" Insert into ");
                    sb.Append(UDTable);
                    sb.Append("(User_Val, Key_Val, emp_code) ");
                    sb.Append(" Values(?, ?, ?) ");
                }
                else
                {
                    sb.Append(" Update ");
                    sb.Append(UDTable);
                    sb.Append(" SET User_Val = ?, Key_Val = ? ");
                    sb.Append(" Where emp_code=? ");
                }

                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OLE DB binds ? placeholders by position, not by name. The order User_Val,
                // Key_Val, emp_code therefore fits both the INSERT column list and the UPDATE
                // text, whose SET comes before its WHERE.
                mCmd1.Parameters.Add("@User_Val", OleDbType.Integer);
                mCmd1.Parameters.Add("@Key_Val", OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
               
                if (dt?.Rows.Count > 0)
                {
                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        // Conversion.Val reads the leading number of the text, so "105" gives 105
                        // and an empty value gives 0 instead of throwing.
                        intEmpCode = Convert.ToInt32(Conversion.Val(Convert.ToString(dt.Rows[i]["EMP_CODE"])));
                        strKeyVal = Convert.ToString(dt.Rows[i]["Key_Val"]);
                        intUserVal = Convert.ToInt32(Conversion.Val(Convert.ToString(dt.Rows[i]["User_Val"])));
                        mCmd1.Parameters["@User_Val"].Value = intUserVal;
                        mCmd1.Parameters["@Key_Val"].Value = strKeyVal;
                        mCmd1.Parameters["@emp_code"].Value = intEmpCode;

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Lists every employee in the _UD table with code, name, resign date and User_Val. ISLOCK
        /// is 1 when the employee also has rows in the module table and 0 otherwise, and the result
        /// is sorted by EMP_T_CODE. strFilterCondition is raw SQL appended after WHERE 1=1 in both
        /// halves, so it should be empty or begin with AND. Returns null on error.
        /// </summary>
        public DataTable GetAllEmpUD(string strFilterCondition)
        {
            DataSet dsTemp = new DataSet();
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                // The #do_resign# token becomes a ? placeholder. Because the filter text is
                // appended to both halves of the UNION, two placeholders result, so two parameters
                // holding today's date are added. For example " and dept=1 #do_resign#" yields
                // that condition with a date check in each half.
                if (strFilterCondition.Contains("#do_resign#"))
                {
                    strFilterCondition = strFilterCondition.Replace("#do_resign#", " and empinfo.do_resign>= ?");
                    mCmd1.Parameters.Add("@do_resign1", OleDbType.DBDate).Value = DateTime.Now.Date;
                    mCmd1.Parameters.Add("@do_resign2", OleDbType.DBDate).Value = DateTime.Now.Date;
                }
                sb.Append(" Select * from ( "); 
                sb.Append(" SELECT ");
                sb.Append(" DISTINCT ");
                sb.Append(UDTable);
                sb.Append(".EMP_CODE, ");
                sb.Append(" EMPINFO.EMP_T_CODE,EMPINFO.EMP_NAME,EMPINFO.DO_RESIGN, USER_VAL , 1 AS ISLOCK FROM ");
                sb.Append(UDTable);
                sb.Append(" INNER JOIN EMPINFO ON  ");
                sb.Append(UDTable);
                sb.Append(".EMP_CODE ");
                sb.Append(" = EMPINFO.EMP_CODE ");
                sb.Append(" INNER JOIN  ");
                sb.Append(ModuleTable);
                sb.Append(" ON ");
                sb.Append(ModuleTable);
                sb.Append(".EMP_CODE ");
                sb.Append(" = EMPINFO.EMP_CODE ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(strFilterCondition);
                sb.Append(" UNION ");
                sb.Append(" SELECT ");
                sb.Append(UDTable);
                sb.Append(".EMP_CODE, ");
                sb.Append(" EMPINFO.EMP_T_CODE,EMPINFO.EMP_NAME,EMPINFO.DO_RESIGN, USER_VAL, 0 AS ISLOCK FROM ");
                sb.Append(UDTable);
                sb.Append(" INNER JOIN EMPINFO ON  ");
                sb.Append(UDTable);
                sb.Append(".EMP_CODE ");
                sb.Append(" = EMPINFO.EMP_CODE ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(" AND EMPINFO.EMP_CODE NOT IN (SELECT DISTINCT EMP_CODE FROM ");
                sb.Append(ModuleTable);
                sb.Append(" ) ");
                sb.Append(strFilterCondition);
                // Wrapping the UNION in the derived table tbl lets one ORDER BY sort the combined
                // rows.
                sb.Append("  ) tbl ");
                sb.Append(" ORDER BY EMP_T_CODE ");

                mCmd1.CommandText = sb.ToString();
                dsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return dsTemp.Tables[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Counts _UD rows with User_Val 1 whose employee's do_resign is on or after today; a NULL
        /// do_resign fails the comparison in SQL and is not counted. Returns false only if the
        /// query throws.
        /// </summary>
        public bool GetUsedCount()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select Count( ");
                sb.Append(UDTable);
                sb.Append(".Emp_code ");
                sb.Append(" ) as UsedCount From  ");
                sb.Append(UDTable);
                sb.Append(" INNER JOIN empinfo on  ");
                sb.Append(UDTable);
                sb.Append(".Emp_code ");
                sb.Append("  = empinfo.emp_code ");
                sb.Append(" where  ");
                sb.Append(" User_val ");
                sb.Append("  =1 ");
                sb.Append(" and empinfo.do_resign>= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@do_resign", OleDbType.DBDate).Value = DateTime.Now.Date;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // COUNT yields a single row, so the loop assigns the value once; it is
                            // read as text and then converted.
                            intUsedCount = Convert.ToInt32(Convert.ToString(dr["UsedCount"]));
                        }
                    }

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
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
        }

        /// <summary>
        /// Checks, at most once per day, whether every _UD table's Key_Val values still match their
        /// EMP_CODE and User_Val. It first reads the stored date; if that equals today in
        /// FormatDate style 6, nothing more is done. Otherwise all stored results are deleted and
        /// one result row per non-empty _UD table is written through SaveVerfiedData.
        /// </summary>
        public bool ValidateAllUsers_UD()
        {
            try
            {
                DataSet dsTemp = new DataSet();
                bool blnResult = true;
                bool blnIsVerifiedToday = false;
                string strIsVerified = "";
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" Select b5837f5d6e1e4961957f5eed7 From UD_8a6b29ab23b1433fbe741a70 ");

                mCmd1.Parameters.Clear();
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Only the first row is read; every row written in one run carries the
                            // same date, so any row gives the date of the last check.
                            strIsVerified = Convert.ToString(dr["b5837f5d6e1e4961957f5eed7"]);
                            break;
                        }
                    }

                    dr.Close();
                }

                // An empty verification table leaves strIsVerified empty, so the check below runs.
                if (strIsVerified != "")
                {
                    strIsVerified = GlobalFunctions.ServerDecodeData(strIsVerified);
                    if (GlobalFunctions.FormatDate(DateTime.Today.Date, 6) == strIsVerified)
                        blnIsVerifiedToday = true;
                }

                if (!blnIsVerifiedToday)
                {
                    sb.Clear();
                    mCmd1.Parameters.Clear();
                    sb.Append(" Delete From UD_8a6b29ab23b1433fbe741a70 ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    // Every module's _UD table is checked, not only this instance's. A table with
                    // no rows gets no result row, which ValidateModuleRequest then reads as
                    // locked.
                    foreach (var dict in dictUDTable)
                    {
                        sb.Clear();

                        sb.Append(" SElECT EMP_CODE,USER_VAL,KEY_VAL FROM ");
                        sb.Append(dict.Value);
                        mCmd1.CommandText = sb.ToString();
                        dsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        if (dsTemp?.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                        {
                            // The bool result is stored in its ToString form, "True" or "False".
                            SaveVerfiedData(dict.Value, ValidateData(dsTemp.Tables[0]).ToString());
                        }
                    }
                }

                return blnResult;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }

        }

        /// <summary>
        /// Rebuilds each row's key from EMP_CODE and USER_VAL and returns false at the first
        /// mismatch; an empty table returns true.
        /// </summary>
        private bool ValidateData(DataTable dt)
        {
            bool blnResult = true;
            string strEmpCode = "";
            string strOldUserVal = "";
            string strKeyVal = "";
            string strNewKey = "";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strEmpCode = Convert.ToString(dt.Rows[i]["EMP_CODE"]);
                // Any USER_VAL other than "1" is treated as "0", the two values that
                // GetExistingEmpFromModule writes.
                strOldUserVal = Convert.ToString(dt.Rows[i]["USER_VAL"]).ToLower() == "1" ? "1" : "0";
                strKeyVal = Convert.ToString(dt.Rows[i]["KEY_VAL"]);

                strNewKey = GlobalFunctions.ServerEncodeData(strEmpCode + strOldUserVal);
                if (strKeyVal != strNewKey)
                {
                    blnResult = false;
                    break;
                }
            }

            return blnResult;
        }

        /// <summary>
        /// Inserts one verification row holding the encoded module table name, an encoded combined
        /// value and the encoded date, all as text.
        /// </summary>
        private void SaveVerfiedData(string strModuleName, string strIsVerified)
        {
            string strDate = GlobalFunctions.FormatDate(DateTime.Today.Date, 6);
            sb = new StringBuilder();
            sb.Append(" INSERT INTO UD_8a6b29ab23b1433fbe741a70  ");
            sb.Append(" ( bb5143c8676b435188b0f9b55, fe7af19bd10a443080f172d66, b5837f5d6e1e4961957f5eed7 ) ");
            sb.Append(" VALUES ( ?, ?, ? ) ");

            BraneBex.GetCommand(ref mCmd1);

            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();

            strModuleName = GlobalFunctions.ServerEncodeData(strModuleName);
            // strModuleName was replaced by its encoded form just above, so the combined value
            // embeds the encoded name. The pieces are joined with "$_$" so ValidateModuleRequest
            // can split out the result as the third piece. For REIM_UD with all keys matching,
            // this stores ServerEncodeData(encodedName + "$_$" + today + "$_$" + "True").
            strIsVerified = GlobalFunctions.ServerEncodeData(strModuleName + "$_$" + strDate + "$_$" + strIsVerified);
            // The date is encoded only after the line above, which needs it in plain form.
            strDate = GlobalFunctions.ServerEncodeData(strDate);

            mCmd1.Parameters.Add("@bb5143c8676b435188b0f9b55", OleDbType.VarChar).Value = strModuleName;
            mCmd1.Parameters.Add("@fe7af19bd10a443080f172d66", OleDbType.VarChar).Value = strIsVerified;
            mCmd1.Parameters.Add("@b5837f5d6e1e4961957f5eed7", OleDbType.VarChar).Value = strDate;

            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
        }

        /// <summary>
        /// Decides whether a request in this module may proceed, putting the reason in strErr on
        /// refusal. Checks run in this order: the licence count (0 returns true at once), the used
        /// count against the licence, today's stored verification result for this _UD table, and,
        /// if intEmpCode is not 0, that employee's User_Val. Any exception returns false with a
        /// generic message.
        /// </summary>
        public bool ValidateModuleRequest(ref string strErr, int intEmpCode)
        {
            try
            {
                bool blnResult = true;
                objEssData = new SpineEssData.SpineEssData();
                objEssData.ValidateEssKey(LicKey);

                dictEssLicCount = new Dictionary<string, int>
                {
                    {"reimbursement", objEssData.empCount_REIM},
                    {"expense", 0 },
                    {"pms", objEssData.empCount_PMS},
                    {"timesheet", 0 }
                };

                if (dictEssLicCount[strModule] == 0)
                {
                    return true;
                }

                GetUsedCount();
                // Refuses only when the used count exceeds the licence, so 10 used against 10
                // licensed still passes.
                if (intUsedCount > dictEssLicCount[strModule])
                {
                    strErr = "Cannot make new request as subscription of the module overflow.";

                    return blnResult = false;
                }

                string strDate = GlobalFunctions.FormatDate(DateTime.Today.Date, 6);
                string strModuleName = "";
                string strIsVerified = "";
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select fe7af19bd10a443080f172d66 From ");
                sb.Append(" UD_8a6b29ab23b1433fbe741a70 Where bb5143c8676b435188b0f9b55 = ? and b5837f5d6e1e4961957f5eed7=? ");

                // The lookup matches the encoded table name and encoded date exactly as
                // SaveVerfiedData wrote them, so only a result stored today is found.
                strModuleName = GlobalFunctions.ServerEncodeData(UDTable);

                mCmd1.CommandText = sb.ToString();
                strDate = GlobalFunctions.ServerEncodeData(strDate);
                mCmd1.Parameters.Add("@bb5143c8676b435188b0f9b55", OleDbType.VarChar).Value = strModuleName;
                mCmd1.Parameters.Add("@b5837f5d6e1e4961957f5eed7", OleDbType.VarChar).Value = strDate;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            strIsVerified = Convert.ToString(dr["fe7af19bd10a443080f172d66"]);
                        }
                    }

                    dr.Close();
                }

                if (strIsVerified != "")
                {
                    strIsVerified = GlobalFunctions.ServerDecodeData(strIsVerified);
                    // The decoded value has the form name$_$date$_$result; index 2 is the "True"
                    // or "False" text from ValidateData.
                    strIsVerified = strIsVerified.Split(new string[] { "$_$" }, StringSplitOptions.None)[2];
                }

                // When no row exists for today the value stays empty, which also counts as locked.
                if (strIsVerified.ToLower() != "true")
                {
                    strErr = "Module is locked by administrator.";
                    blnResult = false;
                }

                // intEmpCode 0 skips the per-employee check and returns only the module-level
                // decision.
                if (blnResult && intEmpCode != 0)
                {
                    sb.Clear();
                    mCmd1.Parameters.Clear();

                    sb.Append(" SELECT USER_VAL FROM ");
                    sb.Append(UDTable);
                    sb.Append(" WHERE emp_code = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.VarChar).Value = intEmpCode;

                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                User_Val = Convert.ToByte(dr["User_Val"]);
                            }
                        }

                        dr.Close();
                    }

                    // Only User_Val 1 grants access.
                    if (User_Val != 1)
                    {
                        strErr = "This Module is not available, please contact administrator.";
                        blnResult = false;
                    }
                }

                return blnResult;
            }
            catch (Exception)
            {
                strErr = "Something went wrong.";
                return false;
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
        }
        #endregion
    }
}
