/*
 * Reads and writes the multilingual tables: per-language key/value pairs in LangUserData,
 * translated names for master tables such as grades, departments and branches, page labels in
 * LabelInfo and messages in MessageInfo. Each method rebuilds the shared builder sb and the shared
 * command mCmd1, binds positional ? parameters in placeholder order, and passes the command's text
 * and parameters to objDB, which the constructor picks from the session's Provider value. Lists
 * meant for grids instead fill a SqlDataSource. The save methods choose insert or update from
 * current state, and failures are caught and turned into false, null or 0, with the exception
 * usually kept in ex.
 */
using System;
using System.Data;
using System.Web;
using WebConnection;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using PelriZa;
using PelriZa.Factory;
using PelriZa.Interface;

namespace BridaFen
{
    /// <summary>
    /// One instance keeps a single command and a single builder across all its calls. Two
    /// overlapping calls on the same instance would overwrite each other's SQL text and parameters.
    /// The public properties are the input of the save methods and the output of the load methods,
    /// so set them before saving and read them after loading.
    /// </summary>
    public class LangMast
    {
        OleDbConnection mCon = null;
        /// <summary>
        /// This command is shared by every method, which passes it by ref to BraneBex.GetCommand
        /// before use, except CheckRecord. Only its CommandText and Parameters are used: they are
        /// handed to objDB, and the command object itself is never executed here.
        /// </summary>
        OleDbCommand mCmd1 = null;
        /// <summary>
        /// Most methods replace this builder with a new one, so its content only lives for the
        /// current call. CheckRecord also replaces it in the middle of SaveLangUserData.
        /// </summary>
        System.Text.StringBuilder sb = null;
        /// <summary>
        /// Holds the last exception caught by the methods that record one. Nothing resets it to
        /// null on success, so a value here may come from an earlier call.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// The session's Provider string is used in two places: as the key passed to
        /// GalroNor.CreateFactory and as the ConnectionString of every SqlDataSource filled here.
        /// </summary>
        string mProvider = "";
        PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// Reads the session value through a freshly created Page object rather than through a page
        /// passed in by the caller. It then builds the database object that every query in this
        /// class goes through.
        /// </summary>
        public LangMast()
        {
            System.Web.UI.Page PageConnection;
            PageConnection = new System.Web.UI.Page();
            mProvider = Convert.ToString(PageConnection.Session["Provider"]);
            // objDB is fixed for the life of the instance. If the session's Provider changes
            // later, that only affects instances created afterwards.
            objDB = GalroNor.CreateFactory(mProvider);
        }
        /// <summary>
        /// Lang_Id, UserKey and UserValue are the inputs of SaveLangUserData and CheckRecord.
        /// CallFillLangUserData overwrites all three, and Lang_Name as well.
        /// </summary>
        public int Lang_Id { get; set; }
        public int code { get; set; }
        public string Lang_Name { get; set; }
        public string UserKey { get; set; }
        public string UserValue { get; set; }

        /// <summary>
        /// Accepts only non-empty names made of ASCII letters, digits and underscores. For example
        /// "empdept" passes, while "emp dept" and "empdept.dept" fail because of the space and the
        /// dot. GetMasterLangList pastes names that pass this check directly into its SQL text.
        /// </summary>
        private static bool IsSafeSqlName(string mName)
        {
            return !string.IsNullOrEmpty(mName) && Regex.IsMatch(mName, @"^[A-Za-z0-9_]+$");
        }

        /// <summary>
        /// Like IsSafeSqlName, but it also allows dots, commas and whitespace, so column lists such
        /// as "LabelName, LocalName desc" pass. A quote or a parenthesis makes it fail. When it
        /// fails, callers leave out the ORDER BY clause instead of raising an error.
        /// </summary>
        private static bool IsSafeOrderBy(string mOrderBy)
        {
            return !string.IsNullOrEmpty(mOrderBy) && Regex.IsMatch(mOrderBy, @"^[A-Za-z0-9_.,\s]+$");
        }

        /// <summary>
        /// Upserts one LangUserData row keyed by Lang_Id and UserKey. CheckRecord runs first and
        /// decides between insert and update. Returns true once objDB.ExecNonQuery returns without
        /// throwing, and false with the exception kept in ex.
        /// </summary>
        public bool SaveLangUserData(ref string ErrorMsg)
        {
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // CheckRecord reuses mCmd1 and replaces sb. If the lookup itself throws, it
                // returns false, so this path then attempts an insert.
                if (!CheckRecord())
                {
                    // Clearing is needed because sb now holds CheckRecord's SELECT text. Without
                    // it the INSERT would be appended after that SELECT.
                    sb.Remove(0, sb.Length);
                    // The columns are listed as UserValue, Lang_Id, UserKey so that the
                    // placeholder order matches the UPDATE below. One parameter list then serves
                    // both statements.
                    sb.Append(" Insert into LangUserData (UserValue, Lang_Id, UserKey) ");
                    sb.Append(" Values (?, ?, ? ) ");
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update LangUserData Set UserValue=? Where Lang_Id=? and UserKey=? ");
                }

                // The text is set again because CheckRecord left its own SELECT in
                // mCmd1.CommandText.
                mCmd1.CommandText = sb.ToString();
                // Clearing removes the two lookup parameters that CheckRecord left behind. Without
                // it the statement would receive five values for three placeholders.
                mCmd1.Parameters.Clear();
                // OleDb binds ? placeholders by position, not by name. The three Add calls must
                // therefore follow the order UserValue, Lang_Id, UserKey used in both statements.
                mCmd1.Parameters.Add("@UserValue", OleDbType.VarWChar);
                mCmd1.Parameters["@UserValue"].Value = UserValue;

                mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_Id"].Value = Lang_Id;

                mCmd1.Parameters.Add("@UserKey", OleDbType.VarChar);
                mCmd1.Parameters["@UserKey"].Value = UserKey;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception e_err)
            {
                // ErrorMsg is never written by this method. Callers have to read ex to find out
                // why it failed.
                ex = e_err;
                return false;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Reports whether a LangUserData row exists for the current Lang_Id and UserKey. A lookup
        /// failure also returns false, so "not found" and "error" look the same to the caller.
        /// </summary>
        public bool CheckRecord()
        {
            System.Data.Common.DbDataReader mrdr = null;
            bool mReturn = false;
            try
            {
                sb = new System.Text.StringBuilder();
                sb.Append(" select lang_id, userkey from LangUserData ");
                sb.Append(" where lang_id=? and userkey=? ");
                // Unlike the other methods, this one does not fetch mCmd1 itself. It relies on a
                // caller such as SaveLangUserData having set it. On a fresh instance the null
                // command throws, and the catch returns false.
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@lang_id", OleDbType.Integer);
                mCmd1.Parameters["@lang_id"].Value = Lang_Id;

                mCmd1.Parameters.Add("@userkey", OleDbType.VarChar);
                mCmd1.Parameters["@userkey"].Value = UserKey;

                mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Only the presence of a row is tested; no values are read. Two matching rows give
                // the same result as one.
                if (mrdr.HasRows)
                {
                    mReturn = true;
                }
                else
                {
                    mReturn = false;
                }
                // The reader is closed before returning. The finally block repeats the close for
                // the case where an exception left the reader open.
                mrdr.Close();
                return mReturn;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                return false;
            }
            finally
            {
                if (mrdr != null)
                {
                    if (!mrdr.IsClosed)
                    {
                        mrdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Points the given SqlDataSource at a join of LangUserData with Lang_Mast, which adds each
        /// language's name. The caller's data source is modified in place: its select text,
        /// provider name and connection string are all set here.
        /// </summary>
        public void FillLangUserData(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1)
        {
            sb = new System.Text.StringBuilder();
            sb.Append(" select LangUserData.Lang_Id, Lang_name, userkey, uservalue ");
            sb.Append(" from Lang_Mast, LangUserData ");
            sb.Append(" where Lang_Mast.Lang_ID=LangUserData.Lang_Id ");
            // This text has no ORDER BY, unlike the DataSet overload below. Row order is therefore
            // left to the database.
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }


        /// <summary>
        /// Returns every LangUserData row with its language name, sorted by language id and then by
        /// key. On failure it returns null and keeps the exception in ex.
        /// </summary>
        public DataSet FillLangUserData()
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" select LangUserData.Lang_Id, Lang_name, userkey, uservalue ");
                sb.Append(" from Lang_Mast, LangUserData ");
                sb.Append(" where Lang_Mast.Lang_ID=LangUserData.Lang_Id ");
                // Rows are sorted by language first, so all keys of one language come together in
                // key order.
                sb.Append(" Order by LangUserData.Lang_Id, userkey ");

                mCmd1.CommandText = sb.ToString();
                
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }


        /// <summary>
        /// Loads one LangUserData row, matched by language id and key, into the Lang_Id, Lang_Name,
        /// UserKey and UserValue properties. Errors are kept in ex and the method returns nothing.
        /// </summary>
        public void CallFillLangUserData(int mLangId, string mUsrKey)
        {
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select LangUserData.Lang_Id, Lang_name, userkey, uservalue ");
                sb.Append(" from Lang_Mast, LangUserData ");
                sb.Append(" where Lang_Mast.Lang_ID=LangUserData.Lang_Id ");
                sb.Append(" and LangUserData.Lang_Id=? and userkey=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_Id"].Value = mLangId;

                mCmd1.Parameters.Add("@userkey", OleDbType.VarChar);
                mCmd1.Parameters["@userkey"].Value = mUsrKey;

                System.Data.Common.DbDataReader mrdr;
                mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // When no row matches, the four properties keep whatever values they had before
                // the call. Callers cannot tell "not found" apart from a previously loaded row.
                if (mrdr.HasRows)
                {
                    // Only the first row is read, so any further rows with the same pair are
                    // ignored.
                    mrdr.Read();
                    Lang_Id = Convert.ToInt32(mrdr["Lang_Id"]);
                    Lang_Name = Convert.ToString(mrdr["Lang_name"]);
                    UserKey = Convert.ToString(mrdr["userkey"]);
                    UserValue = Convert.ToString(mrdr["uservalue"]);
                }
                mrdr.Close();
            }
            catch (Exception e_err)
            {
                ex = e_err;
            }
            
        }


        /// <summary>
        /// Removes the LangUserData row for the given language id and key. An OleDbException sets
        /// ErrMsg to a fixed text, and any other exception goes to ex.
        /// </summary>
        public void DeleteLangUserData(int mLangId, string mUserKey, ref string ErrMsg)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" Delete from LangUserData Where Lang_Id=? and Userkey=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_Id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_Id"].Value = mLangId;

                mCmd1.Parameters.Add("@Userkey", OleDbType.VarChar);
                mCmd1.Parameters["@Userkey"].Value = mUserKey;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (OleDbException)
            {
                ErrMsg = "Some records can not be deleted, as it is reference to another entry. ";
                
            }
            catch (Exception e_err)
            {
                ex = e_err;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Returns every Lang_Mast row as id and name, ordered by id, for use in language pickers.
        /// On failure it returns null and keeps the exception in ex.
        /// </summary>
        public DataSet LangList()
        {
            DataSet ds = null;
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.CommandText = "Select Lang_Id, Lang_Name From Lang_Mast Order by Lang_Id";
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// mReportType "1" lists active, checker-flagged employees with their name in the chosen
        /// language. Any other value lists those employees who have no empinfo_Lang row for that
        /// language, with an empty lemp_name column.
        /// </summary>
        public DataSet GetEmployeeLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();

            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // The comparison is exact on the string "1", so values such as " 1" or "01" take
                // the untranslated branch.
                if (mReportType == "1")
                {
                    // The outer-join syntax depends on BraneBex.GDatabaseType. A value other than
                    // 1 to 4 matches no case and adds no SELECT, so the text becomes only " order
                    // by 1 ". The database then rejects it, the catch stores the error in ex, and
                    // the method returns null.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select emp_t_code, emp_name, lemp_name ");
                            sb.Append(" from empinfo left join empinfo_Lang ");
                            sb.Append(" on empinfo.emp_code=empinfo_Lang.emp_code ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on empinfo_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            // The filter on empinfo_Lang.Lang_id discards rows where the left join
                            // found no translation. Only employees that have a name in that
                            // language come back, which is the opposite of the else branch.
                            sb.Append(" where 1=1 and empinfo.EmpStatus='A' ");
                            sb.Append(" and empinfo.checker='Y' and empinfo_Lang.Lang_id=? ");
                            break;

                        // Case 3 writes the same outer joins using the (+) notation of Oracle,
                        // marking the side that may be missing.
                        case 3:
                            sb.Append(" select emp_t_code, emp_name, lemp_name ");
                            sb.Append(" from empinfo, empinfo_Lang, Lang_Mast ");
                            sb.Append(" where empinfo_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and empinfo.emp_code=empinfo_Lang.emp_code(+) ");
                            sb.Append(" and empinfo.checker='Y' and empinfo.EmpStatus='A' ");
                            sb.Append(" and 1=1 and empinfo_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    // The NOT IN subquery excludes every employee who already has any row for the
                    // chosen language. Together with branch "1", this splits the employees into
                    // translated and untranslated.
                    sb.Append(" select emp_t_code, emp_name,'' as lemp_name ");
                    sb.Append(" from empinfo where 1=1 and empinfo.checker='Y' ");
                    sb.Append(" and empinfo.EmpStatus='A' and emp_code not in ");
                    sb.Append(" (select empinfo_Lang.emp_code ");
                    sb.Append(" from empinfo_Lang where empinfo_Lang.Lang_id=?) ");
                }


                // The 1 refers to the first selected column, emp_t_code. This works in both
                // branches because each selects that column first.
                sb.Append(" order by 1 ");


                // Every branch has exactly one placeholder, so a single parameter serves whichever
                // text was built.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                // Convert.ToInt32 turns a null LangId into 0. Non-numeric text throws
                // FormatException, which the catch turns into a null result.
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Grade version of the translated and untranslated split. Branch "1" returns grade and
        /// lgrade for grades that have a translation in the language, and any other value returns
        /// the grades without one, with an empty lgrade.
        /// </summary>
        public DataSet GetGradeLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            // The translated grade is matched on the grade code itself. The
                            // Lang_Mast join adds no column and only links the language id.
                            sb.Append(" select empgrade.grade, empgrade_Lang.lgrade ");
                            sb.Append(" from empgrade left join empgrade_Lang ");
                            sb.Append(" on empgrade.grade=empgrade_Lang.grade ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on empgrade_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and empgrade_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select empgrade.grade, empgrade_Lang.lgrade ");
                            sb.Append(" from empgrade, empgrade_Lang, Lang_Mast ");
                            sb.Append(" where empgrade.grade=empgrade_Lang.grade(+) ");
                            sb.Append(" and empgrade_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and empgrade_Lang.Lang_id=? and 1=1 ");
                            break;
                    }
                }
                else
                {
                    // Grades are compared by code in the NOT IN subquery, so one translation of a
                    // grade in this language removes that grade from the list.
                    sb.Append(" select grade, '' as lgrade ");
                    sb.Append(" from empgrade ");
                    sb.Append(" where 1=1 and grade not in ");
                    sb.Append(" (select empgrade_Lang.grade ");
                    sb.Append(" from empgrade_Lang where empgrade_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Generic form of the per-table lists, limited to the translated case. For tableName
        /// "empdept", fieldName "dept" and fieldLangName "dept" it selects empdept.dept and
        /// empdept_lang.ldept from empdept, left joined to empdept_lang on dept, filtered by
        /// empdept_lang.lang_Id. mReportType does not change the query.
        /// </summary>
        public DataSet GetMasterLangList(string tableName,string fieldName,string fieldLangName,string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // If any name fails the check, the method returns null without running a query and
                // without setting ex.
                if (!IsSafeSqlName(tableName) || !IsSafeSqlName(fieldName) || !IsSafeSqlName(fieldLangName))
                {
                    return ds;
                }
                sb.Append("select " + tableName + "." + fieldName + ", ");
                // The translated column name is built as "l" plus fieldLangName, read from the
                // table whose name is tableName plus "_lang".
                sb.Append( tableName + "_lang.l" + fieldLangName +" ");
                sb.Append("from " + tableName + " left join " + tableName + "_lang ");
                sb.Append("on " + tableName + "." + fieldName + " = ");
                sb.Append( tableName + "_lang." + fieldName +" ");
                sb.Append( "left join Lang_Mast ");
                sb.Append( "on "+ tableName + "_lang.lang_Id=Lang_Mast.lang_Id ");
                sb.Append( "where 1=1 and " + tableName + "_lang.lang_Id=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                // The id is converted before ds is created. A bad LangId therefore throws while ds
                // is still null, and the catch returns null.
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);
                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                // The return value on failure depends on where the error happened: null for a bad
                // LangId, but an empty DataSet when ExecDataSet throws after ds was created.
                ex = e_err;
                return ds;
            }
        }

        /// <summary>
        /// Designation version of the translated and untranslated split, keyed on DesigId but
        /// returning DesigName. In branch "1" the second column is named lDesigName, while the
        /// other branch names it ldesig, so code that reads it by name must handle both.
        /// </summary>
        public DataSet GetDesigLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select DesigMaster.DesigName, DesigMaster_Lang.lDesigName ");
                            sb.Append(" from DesigMaster left join DesigMaster_Lang ");
                            sb.Append(" on DesigMaster.DesigId=DesigMaster_Lang.DesigId ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on DesigMaster_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and DesigMaster_Lang.Lang_id=? ");
                            break;

                        // Same joins in the (+) form, also filtered so that only designations with
                        // a row for the requested language remain.
                        case 3:
                            sb.Append(" select DesigMaster.DesigName, DesigMaster_Lang.lDesigName ");
                            sb.Append(" from DesigMaster, DesigMaster_Lang, Lang_Mast ");
                            sb.Append(" where DesigMaster.DesigId=DesigMaster_Lang.DesigId(+) ");
                            sb.Append(" and DesigMaster_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and DesigMaster_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select DesigName, '' as ldesig ");
                    sb.Append(" from DesigMaster ");
                    // Exclusion is by DesigId. Two designations that share a name are treated
                    // separately.
                    sb.Append(" where 1=1 and DesigId not in ");
                    sb.Append(" (select DesigMaster_Lang.DesigId ");
                    sb.Append(" from DesigMaster_Lang where DesigMaster_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Division version of the translated and untranslated split, joined on DivisionId and
        /// returning DivisionName with lDivisionName. In both branches the second column keeps the
        /// same name.
        /// </summary>
        public DataSet GetDivisionLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select DivisionMaster.DivisionName, DivisionMaster_Lang.lDivisionName ");
                            sb.Append(" from DivisionMaster left join DivisionMaster_Lang ");
                            sb.Append(" on DivisionMaster.DivisionId=DivisionMaster_Lang.DivisionId ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on DivisionMaster_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and DivisionMaster_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select DivisionMaster.DivisionName, DivisionMaster_Lang.lDivisionName ");
                            sb.Append(" from DivisionMaster, DivisionMaster_Lang, Lang_Mast ");
                            sb.Append(" where DivisionMaster.DivisionId=DivisionMaster_Lang.DivisionId(+) ");
                            sb.Append(" and DivisionMaster_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and DivisionMaster_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select DivisionName, '' as lDivisionName ");
                    sb.Append(" from DivisionMaster ");
                    // Divisions are excluded by id in the subquery, so any division that has a row
                    // for the language is left out of the untranslated list.
                    sb.Append(" where 1=1 and DivisionId not in ");
                    sb.Append(" (select DivisionMaster_Lang.DivisionId ");
                    sb.Append(" from DivisionMaster_Lang where DivisionMaster_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Branch version of the translated and untranslated split, keyed on the branch code in
        /// empbranch. Returns branch and lbranch in both modes.
        /// </summary>
        public DataSet GetBranchLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select empbranch.branch, empbranch_Lang.lbranch ");
                            sb.Append(" from empbranch left join empbranch_Lang ");
                            sb.Append(" on empbranch.branch=empbranch_Lang.branch ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on empbranch_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and empbranch_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select empbranch.branch, empbranch_Lang.lbranch ");
                            sb.Append(" from empbranch, empbranch_Lang, Lang_Mast ");
                            sb.Append(" where empbranch.branch=empbranch_Lang.branch(+) ");
                            sb.Append(" and empbranch_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and empbranch_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select branch, '' as lbranch ");
                    sb.Append(" from empbranch ");
                    // The branch code is compared directly, since empbranch_Lang stores the same
                    // code as the master table.
                    sb.Append(" where 1=1 and branch not in ");
                    sb.Append(" (select empbranch_Lang.branch ");
                    sb.Append(" from empbranch_Lang where empbranch_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Category version of the translated and untranslated split, joined on CategoryID and
        /// returning CategoryName with lCategoryName.
        /// </summary>
        public DataSet GetCategoryLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select EmpCategory.CategoryName, EmpCategory_Lang.lCategoryName ");
                            sb.Append(" from EmpCategory left join EmpCategory_Lang ");
                            sb.Append(" on EmpCategory.CategoryID=EmpCategory_Lang.CategoryID ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on EmpCategory_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and EmpCategory_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select EmpCategory.CategoryName, EmpCategory_Lang.lCategoryName ");
                            sb.Append(" from EmpCategory, EmpCategory_Lang, Lang_Mast ");
                            sb.Append(" where EmpCategory.CategoryID=EmpCategory_Lang.CategoryID(+) ");
                            sb.Append(" and EmpCategory_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and EmpCategory_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select CategoryName, '' as lCategoryName ");
                    sb.Append(" from EmpCategory ");
                    // The subquery filters by CategoryID, so a category that has any row for this
                    // language drops out of the untranslated list.
                    sb.Append(" where 1=1 and CategoryID not in ");
                    sb.Append(" (select EmpCategory_Lang.CategoryID ");
                    sb.Append(" from EmpCategory_Lang where EmpCategory_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Department version of the translated and untranslated split, keyed on the department
        /// code dept. Returns dept and ldept.
        /// </summary>
        public DataSet GetDeptLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select empdept.dept, empdept_Lang.ldept ");
                            sb.Append(" from empdept left join empdept_Lang ");
                            sb.Append(" on empdept.dept=empdept_Lang.dept ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on empdept_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and empdept_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select empdept.dept, empdept_Lang.ldept ");
                            sb.Append(" from empdept, empdept_Lang, Lang_Mast ");
                            sb.Append(" where empdept.dept=empdept_Lang.dept(+) ");
                            sb.Append(" and empdept_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and empdept_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select dept, '' as ldept ");
                    sb.Append(" from empdept ");
                    // A department is left out as soon as empdept_Lang holds its code for the
                    // requested language.
                    sb.Append(" where 1=1 and dept not in ");
                    sb.Append(" (select empdept_Lang.dept ");
                    sb.Append(" from empdept_Lang where empdept_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Group version of the translated and untranslated split. It joins EmpGroup.GroupID to
        /// EmpGroup_Lang.GroupId and returns GroupName with lGroupName.
        /// </summary>
        public DataSet GetGrpLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select EmpGroup.GroupName, EmpGroup_Lang.lGroupName ");
                            sb.Append(" from EmpGroup left join EmpGroup_Lang ");
                            sb.Append(" on EmpGroup.GroupID=EmpGroup_Lang.GroupId ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on EmpGroup_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and EmpGroup_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select EmpGroup.GroupName, EmpGroup_Lang.lGroupName ");
                            sb.Append(" from EmpGroup, EmpGroup_Lang, Lang_Mast ");
                            sb.Append(" where EmpGroup.GroupID=EmpGroup_Lang.GroupId(+) ");
                            sb.Append(" and EmpGroup_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and EmpGroup_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select GroupName, '' as lGroupName ");
                    sb.Append(" from EmpGroup ");
                    // Groups are excluded by GroupID, matched against the GroupId column of the
                    // translation table.
                    sb.Append(" where 1=1 and GroupID not in ");
                    sb.Append(" (select EmpGroup_Lang.GroupId ");
                    sb.Append(" from EmpGroup_Lang where EmpGroup_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Unit version of the translated and untranslated split. It joins EmpUnit.UnitID to
        /// EmpUnit_Lang.UnitId and returns UnitName with lUnitName.
        /// </summary>
        public DataSet GetUnitLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select EmpUnit.UnitName, EmpUnit_Lang.lUnitName ");
                            sb.Append(" from EmpUnit left join EmpUnit_Lang ");
                            sb.Append(" on EmpUnit.UnitID=EmpUnit_Lang.UnitId ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on EmpUnit_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and EmpUnit_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select EmpUnit.UnitName, EmpUnit_Lang.lUnitName ");
                            sb.Append(" from EmpUnit, EmpUnit_Lang, Lang_Mast ");
                            sb.Append(" where EmpUnit.UnitID=EmpUnit_Lang.UnitId(+) ");
                            sb.Append(" and EmpUnit_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and EmpUnit_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select UnitName, '' as lUnitName ");
                    sb.Append(" from EmpUnit ");
                    // Units are excluded by UnitID when EmpUnit_Lang has a row for them in this
                    // language.
                    sb.Append(" where 1=1 and UnitID not in ");
                    sb.Append(" (select EmpUnit_Lang.UnitId ");
                    sb.Append(" from EmpUnit_Lang where EmpUnit_Lang.Lang_id=?) ");
                }
                sb.Append(" order by 1 ");


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Company-name version of the translated and untranslated split, joining user_info to
        /// Userinfo_Lang on com_name. The second column is Userinfo_Lang.com_name aliased as
        /// lcom_name.
        /// </summary>
        public DataSet GetUserInfoLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select user_info.com_name, Userinfo_Lang.com_name as lcom_name ");
                            sb.Append(" from user_info left join Userinfo_Lang ");
                            sb.Append(" on user_info.com_name=Userinfo_Lang.com_name ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on Userinfo_Lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where 1=1 and Userinfo_Lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select user_info.com_name, Userinfo_Lang.com_name as lcom_name ");
                            sb.Append(" from user_info, Userinfo_Lang, Lang_Mast ");
                            sb.Append(" where user_info.com_name=Userinfo_Lang.com_name(+) ");
                            sb.Append(" and Userinfo_Lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and Userinfo_Lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select com_name , '' as lcom_name ");
                    sb.Append(" from user_info ");
                    // Unlike the sibling methods, no ORDER BY is appended after either branch, so
                    // row order is left to the database.
                    sb.Append(" where 1=1 and com_name not in ");
                    sb.Append(" (select Userinfo_Lang.com_name ");
                    sb.Append(" from Userinfo_Lang where Userinfo_Lang.Lang_id=?) ");
                }


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Column-master version of the translated and untranslated split. Rows are keyed by the
        /// pair gr_code and col_code, and col_name is returned with lcol_name. The empgrade join
        /// adds no selected column.
        /// </summary>
        public DataSet GetColMastLangList(string LangId, string mReportType)
        {
            DataSet ds = null;
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mReportType == "1")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" select col_mast.gr_code, col_mast.col_code, ");
                            sb.Append(" col_mast.col_name, col_mast_lang.lcol_name ");
                            sb.Append(" from col_mast left join empgrade ");
                            sb.Append(" on col_mast.gr_code=empgrade.grade ");
                            sb.Append(" left join col_mast_lang ");
                            // Both key columns take part in the translation join. A col_code under
                            // one grade does not pick up the translation of the same col_code
                            // under another grade.
                            sb.Append(" on col_mast.gr_code=col_mast_lang.gr_code ");
                            sb.Append(" and col_mast.col_code=col_mast_lang.col_code ");
                            sb.Append(" left join Lang_Mast ");
                            sb.Append(" on col_mast_lang.Lang_id=Lang_Mast.Lang_ID ");
                            sb.Append(" where col_mast_lang.Lang_id=? ");
                            break;

                        case 3:
                            sb.Append(" select col_mast.gr_code, col_mast.col_code, ");
                            sb.Append(" col_mast.col_name, col_mast_lang.lcol_name ");
                            sb.Append(" from col_mast, empgrade, col_mast_lang, Lang_Mast ");
                            sb.Append(" where col_mast.gr_code=empgrade.grade(+) ");
                            sb.Append(" and col_mast.gr_code=col_mast_lang.gr_code(+) ");
                            sb.Append(" and col_mast.col_code=col_mast_lang.col_code(+) ");
                            sb.Append(" and col_mast_lang.Lang_id=Lang_Mast.Lang_ID(+) ");
                            sb.Append(" and 1=1 and col_mast_lang.Lang_id=? ");
                            break;
                    }
                }
                else
                {
                    sb.Append(" select gr_code, col_code, col_name , '' as lcol_name ");
                    sb.Append(" from col_mast ");
                    // This subquery compares col_code alone. A code translated under any grade
                    // drops out for every grade that uses it.
                    sb.Append(" where 1=1 and col_code not in ");
                    sb.Append(" (select col_mast_lang.col_code ");
                    sb.Append(" from col_mast_lang ");
                    sb.Append(" where col_mast_lang.Lang_id=?) ");
                }
                // The untranslated branch reads only col_mast, so the qualified name
                // col_mast.gr_code still resolves in both branches.
                sb.Append(" order by col_mast.gr_code, col_code");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@Lang_id"].Value = Convert.ToInt32(LangId);

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception e_err)
            {
                ex = e_err;
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Builds a per-employee language report: code, name, language, competency, fluency and
        /// some employee details. The caller's filter and the employee-status condition narrow it,
        /// and rows are sorted by language name. Any error returns null without storing the
        /// exception.
        /// </summary>
        public System.Data.DataTable GetLangCountReport(string mFilterCond, string strEmpStatus)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT EmpLang.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" Lang_Mast.Lang_Name AS FieldName, EmpLang.Competency AS FieldCompetency, ");
                sb.Append(" EmpLang.Fluency AS FieldFluency_Exp, ");
                sb.Append(" empinfo.dept, empinfo.gr_code, empinfo.br_code,empinfo.do_birth,empinfo.do_join ");
                sb.Append(" FROM empinfo, EmpLang, Lang_Mast ");
                sb.Append(" WHERE empinfo.emp_code = EmpLang.emp_code ");
                sb.Append(" AND Lang_Mast.Lang_Id = EmpLang.Lang_Id ");
                // mFilterCond is appended directly after the last WHERE condition. It therefore
                // has to start with a connective such as AND to keep the SQL valid.
                sb.Append(mFilterCond);

                // Clearing comes before SetEmployeeStatus because that call receives both the
                // command and the builder by ref. The ORDER BY is appended after it, so whatever
                // it adds stays inside the WHERE part.
                mCmd1.Parameters.Clear();
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" ORDER BY Lang_Mast.Lang_Name ");

                mCmd1.CommandText = sb.ToString();
                // The DataSet from objDB is passed to TorriTix.GlobalFunctions.getDataTable, and
                // its result is what the caller receives.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;

            }
            catch (Exception)
            {
                dt = null;
                return null;
            }

        }

        /// <summary>
        /// Label properties are the input of SaveLabelInfo. GetItemLabelInfo fills them from one
        /// LabelInfo row. LabelInfoId 0 means "new row".
        /// </summary>
        public int LabelInfoId { get; set; }
        public string LabelName { get; set; }
        public string LabelValue { get; set; }
        public string UserLabelName { get; set; }
        public int LocId { get; set; }
        public int MenuSrNo { get; set; }

        /// <summary>
        /// Message properties are the input of SaveMessageInfo. MsgId 0 makes it insert a new row.
        /// </summary>
        public int MsgId { get; set; }
        public string MsgCode { get; set; }
        public string MsgName { get; set; }
        public string MsgValue { get; set; }

        /// <summary>
        /// Points the given SqlDataSource at the distinct ModuleID values in menu_info. The "WHERE
        /// 1=1" keeps no rows out.
        /// </summary>
        public void GetMenu_ForLabelList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1)
        {
            sb = new System.Text.StringBuilder();
            sb.Append("SELECT distinct ModuleID FROM menu_info ");
            sb.Append(" WHERE 1=1 ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Returns the menu entries of one module, ordered by menu_order, with SrId being the value
        /// that LabelInfo.MenuSrNo refers to. Any error gives null.
        /// </summary>
        public DataSet GetMenuListForLabelList(String mModuleId)
        {
            DataSet ds;
            OleDbDataAdapter objAdapter = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append("SELECT distinct SrId, menu_id, menu_title, menu_asp, menu_order, TopMenuId FROM menu_info ");
                sb.Append(" WHERE ModuleID = ? ");
                sb.Append(" order by menu_order");

                mCmd1.Parameters.Clear();
                // mModuleId is bound as a VarChar parameter, so the module id is compared as text.
                mCmd1.Parameters.Add("@ModuleID", OleDbType.VarChar).Value = mModuleId;

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;

            }
            catch (Exception)
            {
                ds = null;
                return null;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Points the given SqlDataSource at LocalizationMast, sorted by LocalName. This supplies
        /// the LocId values that LabelInfo and MessageInfo rows refer to.
        /// </summary>
        public void GetLanguage_ForLabelList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1)
        {
            sb = new System.Text.StringBuilder();
            sb.Append("SELECT LocId, LocalName FROM LocalizationMast ");
            sb.Append(" WHERE 1=1 ");
            sb.Append(" order by LocalName ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Saves the label held in the properties. It inserts when LabelInfoId is 0 and updates the
        /// row with that id otherwise. Returns false and stores the exception in
        /// TorriTix.GlobalFunctions.gException on failure.
        /// </summary>
        public bool SaveLabelInfo()
        {

            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                if (LabelInfoId == 0)
                {
                    sb.Append(" Insert into LabelInfo (LabelName, LabelValue, UserLabelName, LocId, MenuSrNo, ");
                    sb.Append(" LabelInfoId ) Values ( ?, ?, ?, ?, ?, ? ) ");
                    // The new id comes from DbCommon.GetMaxID before the parameters are bound, so
                    // that value is written and stays in LabelInfoId. A nonzero value makes the
                    // next save on this instance an update.
                    LabelInfoId = DbCommon.GetMaxID("LabelInfo", "LabelInfoId", mProvider);
                }
                else
                {
                    // LabelInfoId sits last in both the INSERT column list and the UPDATE WHERE
                    // clause. The same six positional parameters therefore fit both statements.
                    sb.Append(" Update LabelInfo Set  LabelName = ?, LabelValue = ?, UserLabelName= ?, LocId = ?, ");
                    sb.Append(" MenuSrNo = ? ");
                    sb.Append(" Where LabelInfoId= ? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // The Add order must match the placeholders: name, value, user label, LocId,
                // MenuSrNo, then id. Swapping any two would write values into the wrong columns.
                mCmd1.Parameters.Add("@LabelName", OleDbType.VarChar).Value = LabelName;
                mCmd1.Parameters.Add("@LabelValue", OleDbType.VarChar).Value = LabelValue;
                mCmd1.Parameters.Add("@UserLabelName", OleDbType.VarWChar).Value = UserLabelName;
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LocId;
                mCmd1.Parameters.Add("@MenuSrNo", OleDbType.Integer).Value = MenuSrNo;
                mCmd1.Parameters.Add("@LabelInfoId", OleDbType.Integer).Value = LabelInfoId;


                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception eX)
            {
                TorriTix.GlobalFunctions.gException = eX;
                return false;
            }
            finally
            {

            }
        }



        /// <summary>
        /// Fills the grid's data source with labels joined to their language and menu title. With
        /// PageId nonzero, the first query takes the page's labels in language LangId. The second
        /// takes that page's labels whose name has no row in LangId, so the page shows every label,
        /// in the chosen language where it exists.
        /// </summary>
        public void GetLabelInfoList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1,
            int PageId, int LangId,string Ordby)
        {
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            sb.Append(" select LabelInfoId, menu_title, LabelName, LabelValue, UserLabelName, LocalName from ");
            sb.Append(" LabelInfo inner join LocalizationMast on LocalizationMast.LocId = LabelInfo.LocId inner join ");
            sb.Append(" menu_info on LabelInfo.MenuSrNo = menu_info.SrId ");
            // With PageId 0 both halves get no WHERE clause and are identical. UNION then removes
            // the duplicates and returns every label once.
            if (PageId != 0)
            {
                sb.Append(" Where LabelInfo.MenuSrNo = ? and LabelInfo.LocId = ? ");
            }
            sb.Append(" Union ");
            sb.Append(" select LabelInfoId, menu_title, LabelName, LabelValue, UserLabelName, LocalName from ");
            sb.Append(" LabelInfo inner join LocalizationMast on LocalizationMast.LocId = LabelInfo.LocId inner join ");
            sb.Append(" menu_info on LabelInfo.MenuSrNo = menu_info.SrId ");
            if (PageId != 0)
            {
                sb.Append(" Where LabelInfo.LabelName not in (select LabelName from LabelInfo where MenuSrNo = ? ");
                sb.Append(" and LabelInfo.LocId = ?) and LabelInfo.MenuSrNo = ? ");
                
            }
            // ORDER BY applies to the whole UNION result, so Ordby must name columns of the
            // combined select list.
            if (IsSafeOrderBy(Ordby))
            {
                sb.Append(" order by " + Ordby );
            }

            // Five positional values follow the placeholders in order: MenuSrNo, LocId, MenuSrNo,
            // LocId, MenuSrNo. For PageId 12 and LangId 2 that is 12, 2, 12, 2, 12. The repeated
            // names do not matter because binding is by position.
            if (PageId != 0)
            {
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("MenuSrNo", System.Data.DbType.Int32, Convert.ToString(PageId));
                mSqlDataSource1.SelectParameters.Add("LocId", System.Data.DbType.Int32, Convert.ToString(LangId));
                mSqlDataSource1.SelectParameters.Add("MenuSrNo", System.Data.DbType.Int32, Convert.ToString(PageId));
                mSqlDataSource1.SelectParameters.Add("LocId", System.Data.DbType.Int32, Convert.ToString(LangId));
                mSqlDataSource1.SelectParameters.Add("MenuSrNo", System.Data.DbType.Int32, Convert.ToString(PageId));
            }
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);

        }


        /// <summary>
        /// Deletes one label by id. True only means that no exception was thrown; the number of
        /// deleted rows is not checked. Errors return false and are not stored.
        /// </summary>
        public bool DeleteLabelInfo(int mLabelInfoId)
        {
            sb = new System.Text.StringBuilder();

            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Clear();
                sb.Append("Delete From LabelInfo Where LabelInfoId=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LabelInfoId", OleDbType.VarChar);
                mCmd1.Parameters["@LabelInfoId"].Value = mLabelInfoId;

                mCmd1.CommandText = sb.ToString();

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads one LabelInfo row into the properties. ClearFields runs first, so a missing id
        /// leaves LabelInfoId and LocId at 0 and the names empty. LabelValue is not selected and
        /// keeps its old value.
        /// </summary>
        public void GetItemLabelInfo(int LabelInfoId)
        {
            System.Data.Common.DbDataReader mrdr = null;
            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select LabelInfoId, MenuSrNo, LabelName, UserLabelName, LocId from ");
                sb.Append(" LabelInfo ");
                sb.Append(" Where LabelInfoId= ? ");
                sb.Append(" order by LabelName ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LabelInfoId", OleDbType.Integer);
                mCmd1.Parameters["@LabelInfoId"].Value = LabelInfoId;

                mrdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // ClearFields runs only after ExecReader succeeds. If the query throws, the
                // properties keep the values of the previous load.
                ClearFields();
                if (mrdr.HasRows)
                {
                    mrdr.Read();

                    // The parameter shadows the property, so this. is needed here to write the
                    // property rather than the argument.
                    this.LabelInfoId = Convert.ToInt32(mrdr["LabelInfoId"]);
                    MenuSrNo = Convert.ToInt32(mrdr["MenuSrNo"]);
                    LabelName = Convert.ToString(mrdr["LabelName"]);
                    UserLabelName = Convert.ToString(mrdr["UserLabelName"]);
                    LocId = Convert.ToInt32(mrdr["LocId"]);

                }
                mrdr.Close();
            }
            catch (Exception e_err)
            {
                ex = e_err;
            }
            finally
            {
                // The finally block closes the reader if an exception was thrown between opening
                // and the normal Close call.
                if (mrdr != null)
                {
                    if (!mrdr.IsClosed)
                    {
                        mrdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the fields used as "not loaded" markers. MenuSrNo, LabelValue and the message
        /// properties are left as they are.
        /// </summary>
        private void ClearFields()
        {
            LabelInfoId = 0;
            LocId = 0;
            LabelName = "";
            UserLabelName = "";
        }

        /// <summary>
        /// Returns the LabelInfoId of the label with this name on page mSrNo in language LangId, or
        /// 0. The result can go straight into LabelInfoId, where nonzero makes SaveLabelInfo update
        /// and 0 makes it insert.
        /// </summary>
        public int CheckWhetherExists(string mLabelName, int LangId, int mSrNo)
        {
            DataSet ds;
            OleDbDataAdapter objAdapter = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append("SELECT LabelInfoId, LabelName, LabelValue FROM LabelInfo ");
                sb.Append(" WHERE LocId = ? and LabelName = ? and MenuSrNo = ? ");
                sb.Append(" order by LabelName");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LangId;
                mCmd1.Parameters.Add("@LabelName", OleDbType.VarChar).Value = mLabelName;
                mCmd1.Parameters.Add("@MenuSrNo", OleDbType.VarWChar).Value = mSrNo;

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // With no matching row, Rows[0] throws. The catch turns that into 0, the same
                // value returned for any other failure.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["LabelInfoId"]);

            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Returns the LabelName and UserLabelName pairs for the menu entry with the given
        /// menu_order, in language LangId. The join links the menu entry's SrId to
        /// LabelInfo.MenuSrNo.
        /// </summary>
        public DataSet GetLabelLanguageChange(int mMenuOrder, int LangId)
        {
            DataSet ds;
            OleDbDataAdapter objAdapter = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append("select LabelInfo.LabelName, LabelInfo.UserLabelName from menu_info,LabelInfo ");
                sb.Append(" where menu_info.SrId=LabelInfo.MenuSrNo and menu_info.menu_order= ? and ");
                sb.Append(" LabelInfo.LocId = ? order by menu_order");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@menu_order", OleDbType.Integer).Value = mMenuOrder;
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LangId;

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;

            }
            catch (Exception)
            {
                ds = null;
                return null;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Fills the grid with all messages in language LangId, plus the messages from other
        /// languages whose MsgCode has no row in LangId. Each code therefore appears in the chosen
        /// language where one exists.
        /// </summary>
        public void GetMessageInfoList(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1,
            int LangId,string Ordby)
        {
            sb = new System.Text.StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" select MsgId, MsgCode, MsgName, LocalName, MsgValue from ");
                sb.Append(" MessageInfo inner join LocalizationMast on LocalizationMast.LocId = MessageInfo.LocId ");
                sb.Append(" Where MessageInfo.LocId = ? ");
                sb.Append(" Union ");
                sb.Append(" select MsgId, MsgCode, MsgName, LocalName, MsgValue from ");
                sb.Append(" MessageInfo inner join LocalizationMast on LocalizationMast.LocId = MessageInfo.LocId ");
                sb.Append(" Where MessageInfo.MsgCode not in (select MsgCode from MessageInfo where ");
                // Every message from another language whose code is missing in LangId is returned,
                // so a code missing in LangId shows up once for each language that has it.
                sb.Append(" MessageInfo.LocId = ?) ");
                if (IsSafeOrderBy(Ordby))
                {
                    sb.Append(" order by " + Ordby);
                }

                // Two values fill the two placeholders in order. The distinct names LocId and
                // LocId1 only keep the SqlDataSource parameter names unique, and both carry
                // LangId.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("LocId", System.Data.DbType.Int32, Convert.ToString(LangId));
                mSqlDataSource1.SelectParameters.Add("LocId1", System.Data.DbType.Int32, Convert.ToString(LangId));
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
                // On failure the data source is bound with whatever settings it already had, and
                // the exception is dropped.
                mSqlDataSource1.DataBind();
            }
        }

        /// <summary>
        /// Deletes one message by id. True means no exception was thrown; the number of deleted
        /// rows is not checked.
        /// </summary>
        public bool DeleteMessageInfo(int mMsgId)
        {
            sb = new System.Text.StringBuilder();

            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Clear();
                sb.Append("Delete From MessageInfo Where MsgId=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@MsgId", OleDbType.VarChar);
                mCmd1.Parameters["@MsgId"].Value = mMsgId;

                mCmd1.CommandText = sb.ToString();

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the message held in the properties. It inserts when MsgId is 0 and updates that
        /// MsgId otherwise. Failures go to TorriTix.GlobalFunctions.gException and return false.
        /// </summary>
        public bool SaveMessageInfo()
        {

            try
            {
                sb = new System.Text.StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                if (MsgId == 0)
                {
                    sb.Append(" Insert into MessageInfo (MsgName, MsgCode, LocId, MsgValue, ");
                    sb.Append(" MsgId ) Values ( ?, ?, ?, ?, ? ) ");
                    // The id from DbCommon.GetMaxID is stored in MsgId before binding, so it is
                    // both the inserted key and the value the instance keeps.
                    MsgId = DbCommon.GetMaxID("MessageInfo", "MsgId", mProvider);
                }
                else
                {
                    // MsgId is last in both statements, so the five parameters bound below, in the
                    // order name, code, LocId, value, id, fit either one.
                    sb.Append(" Update MessageInfo Set  MsgName = ?, MsgCode = ?, LocId = ?, ");
                    sb.Append(" MsgValue = ? ");
                    sb.Append(" Where MsgId = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@MsgName", OleDbType.VarChar).Value = MsgName;
                mCmd1.Parameters.Add("@MsgCode", OleDbType.VarChar).Value = MsgCode;
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LocId;
                mCmd1.Parameters.Add("@MsgValue", OleDbType.VarWChar).Value = MsgValue;
                mCmd1.Parameters.Add("@MsgId", OleDbType.Integer).Value = MsgId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception eX)
            {
                TorriTix.GlobalFunctions.gException = eX;
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Returns the MsgId of the message with this name and code in language LangId, or 0. That
        /// lets the caller set MsgId so that SaveMessageInfo updates instead of inserting.
        /// </summary>
        public int CheckWhetherMsgLabelExists(string mLabelName, int LangId, string msgCode)
        {
            DataSet ds;
            OleDbDataAdapter objAdapter = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append("SELECT MsgId FROM MessageInfo ");
                sb.Append(" WHERE LocId = ? and MsgName = ? and MsgCode = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LangId;
                mCmd1.Parameters.Add("@LabelName", OleDbType.VarChar).Value = mLabelName;
                mCmd1.Parameters.Add("@MsgCode", OleDbType.VarWChar).Value = msgCode;

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // An empty result makes Rows[0] throw, and the catch returns 0. If several rows
                // match, the first one returned wins.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["MsgId"]);

            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {

            }
        }
    }
}
