/*
 * Runs the home page's queries on the session database through objDB. These cover training
 * invitations, the new-feature catalogue kept in FeatureListInfo and tied to a three-level menu
 * tree in menu_info, and each employee's show/hide flag for that catalogue. They also cover menu
 * labels per language and the employee lists, approver lists and setup values used to build
 * notification emails. Every method rebuilds the shared mCmd1 command through BraneBex.GetCommand
 * and the shared sb builder, so each call overwrites the previous call's text and parameters.
 * Placeholders are OleDb ? marks bound in the order parameters are added, and several methods
 * paste caller-supplied filter text straight into the SQL. Apart from the SqlDataSource builder,
 * failures are caught and turned into null, false, an empty string or nothing at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using PelriZa;
using WebConnection;

namespace BridaFen
{
    public partial class HomePageComp
    {
        public int EmpCode { get; set; }
        /// <summary>
        /// GetMasterIds sets this along with the other master ids.
        /// </summary>
        public string DivisionId { get; set; }

        #region Training Invitation
        /// <summary>
        /// Lists every employee invited to an active training (TR_STATUS 'Y') who has not accepted,
        /// with the training's name, alias and start date. On failure the exception is kept in
        /// this.ex and null is returned, so a caller can tell an error from an empty result.
        /// </summary>
        public DataSet GetHRSql_TrainingInvitation()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                DataSet ds = new DataSet();

                sb.Append(" Select  empinfo.emp_code,emp_t_code,emp_name,TR_NAME,TR_ALIAS, ");
                sb.Append(" TR_STARTDATE from TRAININGTRANS ");
                sb.Append(" inner join TRAININGMAST on TRAININGMAST.TR_ID=TRAININGTRANS.TT_TR_ID ");
                sb.Append(" inner join empinfo on empinfo.emp_code=TRAININGTRANS.emp_code ");
                // TT_WILLING <> 1 alone would drop rows with no answer, because a comparison with
                // NULL is never true; the IS NULL test keeps those unanswered invitations.
                sb.Append(" where TR_STATUS='Y' and ( TT_WILLING <> 1 or TT_WILLING is null ) ");

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }
        #endregion

        #region Features
        #region Feature Properties
        public int FeatureId { get; set; }
        public int SrId_menu { get; set; }
        public string FeatureTag { get; set; }
        public string FieldCaption { get; set; }
        public string FeatureDesc { get; set; }
        public string WebVersion { get; set; }
        public byte IsVisible { get; set; }
        public string subLinkUrl { get; set; }

        public string TopMenuId { get; set; }
        public string sub_menu_id { get; set; }
        public string menu_id { get; set; }
        #endregion

        #region Get Feature list

        /// <summary>
        /// Returns each distinct WebVersion in the feature catalogue. mFilter is pasted after WHERE
        /// 1=1, so it must be empty or start with AND. Because the parameters are cleared, it
        /// cannot use ? placeholders. Returns null on any failure.
        /// </summary>
        public DataTable getNewFeatureWebVesion(string mFilter)
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT DISTINCT WebVersion ");
                sb.Append(" FROM FeatureListInfo ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(mFilter);

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                dt = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Feeds the cascading pickers of the feature catalogue. pReqFor, compared
        /// case-insensitively, picks the level (topmenu, middlemenu, submenu or fieldcaption), and
        /// pMnuFilter gives the parent chosen one level up. pWebVersion limits rows to one
        /// WebVersion. pFilter is raw SQL added before ORDER BY and must start with AND. Any other
        /// pReqFor leaves the command text empty. Returns null on failure.
        /// </summary>
        public DataTable getNewFeatureMenus(string pReqFor, string pMnuFilter, string pWebVersion, string pFilter)
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new System.Text.StringBuilder();
                if (pReqFor.ToLower() == "topmenu")
                {
                    sb.Append(" SELECT DISTINCT FeatureListInfo.SrId_menu, Top_menu_info.TopMenuId, Top_menu_info.menu_title ");
                    sb.Append(" FROM FeatureListInfo INNER JOIN menu_info sub_menu_info ");
                    sb.Append(" ON FeatureListInfo.SrId_menu = sub_menu_info.SrId INNER JOIN menu_info Top_menu_info ");
                    // A top menu's id is the first two characters of a sub-menu id; for example,
                    // sub_menu_id "0305" joins to TopMenuId "03".
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" ON LEFT(sub_menu_info.sub_menu_id, 2) = Top_menu_info.TopMenuId ");
                            break;

                        case (int)BraneBex.GetDatabaseType.Oracle:
                            // Oracle treats a SUBSTR start of 0 as 1, so this also takes the first
                            // two characters.
                            sb.Append(" ON SUBSTR(sub_menu_info.sub_menu_id, 0, 2) = Top_menu_info.TopMenuId ");
                            break;
                    }
                    sb.Append(" WHERE FeatureListInfo.WebVersion = ? ");
                    sb.Append(pFilter);

                    sb.Append(" ORDER BY Top_menu_info.menu_title ");
                }
                else if (pReqFor.ToLower() == "middlemenu")
                {
                    sb.Append(" SELECT DISTINCT FeatureListInfo.SrId_menu, menu_info.menu_id, menu_info.menu_title ");
                    sb.Append(" FROM FeatureListInfo INNER JOIN menu_info sub_menu_info ");
                    sb.Append(" ON FeatureListInfo.SrId_menu = sub_menu_info.SrId INNER JOIN menu_info ");
                    sb.Append(" ON sub_menu_info.sub_menu_id = menu_info.menu_id ");
                    sb.Append(" WHERE 1=1 ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            // pMnuFilter is matched here against the first two characters of each
                            // middle menu id.
                            sb.Append(" AND LEFT(menu_info.menu_id,2) = ? ");
                            break;

                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" AND SUBSTR(menu_info.menu_id, 0, 2) = ? ");
                            break;
                    }
                    sb.Append(" AND FeatureListInfo.WebVersion = ? ");
                    sb.Append(pFilter);

                    sb.Append(" ORDER BY menu_info.menu_title ");
                    // Added before @WebVersion because this ? comes first in the text; the same
                    // holds in the submenu and fieldcaption branches.
                    mCmd1.Parameters.Add("@menu_id", OleDbType.VarChar).Value = pMnuFilter;
                }
                else if (pReqFor.ToLower() == "submenu")
                {
                    sb.Append(" SELECT DISTINCT FeatureListInfo.SrId_menu, sub_menu_info.sub_menu_id, sub_menu_info.menu_title ");
                    sb.Append(" FROM FeatureListInfo INNER JOIN menu_info sub_menu_info ");
                    sb.Append(" ON FeatureListInfo.SrId_menu = sub_menu_info.SrId ");
                    sb.Append(" WHERE sub_menu_info.sub_menu_id = ? AND FeatureListInfo.WebVersion = ? ");
                    sb.Append(pFilter);

                    sb.Append(" ORDER BY sub_menu_info.menu_title ");
                    mCmd1.Parameters.Add("@sub_menu_id", OleDbType.VarChar).Value = pMnuFilter;
                }
                else if (pReqFor.ToLower() == "fieldcaption")
                {
                    sb.Append(" SELECT FeatureId, SrId_menu, FeatureTag, FieldCaption ");
                    sb.Append(" FROM FeatureListInfo ");
                    sb.Append(" WHERE FeatureListInfo.SrId_menu = ? AND FeatureListInfo.WebVersion = ? ");
                    sb.Append(pFilter);
                    sb.Append(" ORDER BY FieldCaption ");
                    // Val reads the leading number of the text, so "12" and "12a" both give 12,
                    // and null or non-numeric text gives 0 instead of throwing.
                    mCmd1.Parameters.Add("@SrId_menu", OleDbType.Integer).Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(pMnuFilter ?? ""));
                }

                mCmd1.CommandText = sb.ToString();
                // Added last because the WebVersion ? is the last placeholder in every branch; the
                // topmenu branch binds only this one.
                mCmd1.Parameters.Add("@WebVersion", OleDbType.VarChar).Value = pWebVersion;
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                dt = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Saves a feature's description and visibility. Parameters are added in the order of the ?
        /// marks (description, visibility, id), and their names are only labels. True means the
        /// statement ran, even if no row has that FeatureId; false means it threw.
        /// </summary>
        public bool UpdateFeatureListInfo(string pFeatureDesc, byte pIsVisible, int pFeatureId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" UPDATE FeatureListInfo SET FeatureDesc = ?, IsVisible = ? ");
                sb.Append(" WHERE FeatureId = ? ");


                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FeatureDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsVisible", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@FeatureId", OleDbType.Integer);


                mCmd1.Parameters["@FeatureDesc"].Value = pFeatureDesc;
                mCmd1.Parameters["@IsVisible"].Value = pIsVisible;
                mCmd1.Parameters["@FeatureId"].Value = pFeatureId;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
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
        /// Configures the given SqlDataSource to list the feature catalogue with each feature's
        /// menu path. The three UNION parts cover features attached at the sub-menu, middle-menu
        /// and top-menu level, with '' filling the columns a shallower level lacks so all parts
        /// line up column for column. mFilter is pasted into each part, so it must be valid in all
        /// three, for example " AND FeatureListInfo.FeatureId = 7". This method has no catch, so
        /// its errors reach the caller.
        /// </summary>
        public void getFeatureListInfoList(ref SqlDataSource mSqlDataSource1, string mFilter)
        {
            sb = new System.Text.StringBuilder();
            sb.Append(" SELECT FeatureId, SrId_menu, WebVersion, ");
            sb.Append(" Top_menu_info.TopMenuId, Top_menu_info.menu_title Top_menu_title, ");
            sb.Append(" menu_info.menu_id, menu_info.menu_title, ");
            sb.Append(" sub_menu_info.sub_menu_id, sub_menu_info.menu_title Sub_menu_title, ");
            sb.Append(" FeatureTag, FieldCaption, FeatureDesc, IsVisible, subLinkUrl, ");
            sb.Append(" sub_menu_info.menu_order ");
            sb.Append(" FROM FeatureListInfo INNER JOIN menu_info sub_menu_info ");
            sb.Append(" ON FeatureListInfo.SrId_menu = sub_menu_info.SrId INNER JOIN menu_info ");
            sb.Append(" ON sub_menu_info.sub_menu_id = menu_info.menu_id INNER JOIN menu_info Top_menu_info ");
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.SqlServer:
                case (int)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" ON LEFT(sub_menu_info.sub_menu_id, 2) = Top_menu_info.TopMenuId ");
                    // Empty ids are excluded as well as NULLs so that menu rows without a sub-menu
                    // id don't join. The Oracle branch tests only NULL because Oracle stores an
                    // empty string as NULL.
                    sb.Append(" WHERE (sub_menu_info.sub_menu_id IS NOT NULL AND sub_menu_info.sub_menu_id <> '') ");
                    break;

                case (int)BraneBex.GetDatabaseType.Oracle:
                    sb.Append(" ON SUBSTR(sub_menu_info.sub_menu_id, 0, 2) = Top_menu_info.TopMenuId ");
                    sb.Append(" WHERE (sub_menu_info.sub_menu_id IS NOT NULL) ");
                    break;
            }
            sb.Append(mFilter);
            // UNION, not UNION ALL, drops rows that are identical in every column across the
            // parts.
            sb.Append(" UNION ");
            sb.Append(" SELECT FeatureId, SrId_menu, WebVersion, ");
            sb.Append(" Top_menu_info.TopMenuId, Top_menu_info.menu_title Top_menu_title, ");
            sb.Append(" menu_info.menu_id, menu_info.menu_title, ");
            sb.Append(" menu_info.sub_menu_id, '' Sub_menu_title, ");
            sb.Append(" FeatureTag, FieldCaption, FeatureDesc, IsVisible, subLinkUrl, ");
            sb.Append(" menu_info.menu_order ");
            sb.Append(" FROM FeatureListInfo INNER JOIN menu_info ");
            sb.Append(" ON FeatureListInfo.SrId_menu = menu_info.SrId INNER JOIN menu_info Top_menu_info ");
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.SqlServer:
                case (int)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" ON LEFT(menu_info.menu_id, 2) = Top_menu_info.TopMenuId ");
                    sb.Append(" WHERE (menu_info.menu_id IS NOT NULL AND menu_info.menu_id <> '') ");
                    break;

                case (int)BraneBex.GetDatabaseType.Oracle:
                    sb.Append(" ON SUBSTR(menu_info.menu_id, 0, 2) = Top_menu_info.TopMenuId ");
                    sb.Append(" WHERE (menu_info.menu_id IS NOT NULL) ");
                    break;
            }
            sb.Append(mFilter);
            sb.Append(" UNION ");
            sb.Append(" SELECT FeatureId, SrId_menu, WebVersion, ");
            sb.Append(" Top_menu_info.TopMenuId, Top_menu_info.menu_title Top_menu_title, ");
            // The '' takes the middle menu title's place, which a top-level feature lacks. It has
            // no alias, so the column keeps the name from the first part.
            sb.Append(" Top_menu_info.menu_id, '', ");
            sb.Append(" Top_menu_info.sub_menu_id, '' Sub_menu_title, ");
            sb.Append(" FeatureTag, FieldCaption, FeatureDesc, IsVisible, subLinkUrl, ");
            sb.Append(" Top_menu_info.menu_order ");
            sb.Append(" FROM FeatureListInfo INNER JOIN menu_info Top_menu_info ");
            sb.Append(" ON FeatureListInfo.SrId_menu = Top_menu_info.SrId ");
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.SqlServer:
                case (int)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" WHERE (Top_menu_info.TopMenuId IS NOT NULL AND Top_menu_info.TopMenuId <> '') ");
                    sb.Append(mFilter);
                    // This ORDER BY sorts the whole union, first by WebVersion and then by menu
                    // order.
                    sb.Append(" ORDER BY WebVersion, menu_order ");
                    break;

                case (int)BraneBex.GetDatabaseType.Oracle:
                    sb.Append(" WHERE (Top_menu_info.TopMenuId IS NOT NULL) ");
                    sb.Append(mFilter);
                    sb.Append(" ORDER BY WebVersion, menu_order ");
                    break;
            }
            
            // Earlier select parameters are cleared because the text has no placeholders. The data
            // source connects with the session provider string and the provider name that objDB
            // reports.
            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Runs the SqlDataSource built above and copies its rows into a DataTable. Select returns
        /// a DataView here because the data source keeps its default DataSet mode. Returns null on
        /// any failure, including errors from building the query.
        /// </summary>
        public DataTable getFeatureListInfoList(string mFilter)
        {
            DataTable dt = new DataTable();
            try
            {
                SqlDataSource mSqlDataSource1 = new SqlDataSource();
                getFeatureListInfoList(ref mSqlDataSource1, mFilter);
                if (mSqlDataSource1 != null)
                {
                    dt = ((DataView)mSqlDataSource1.Select(DataSourceSelectArguments.Empty)).ToTable();
                }
                return dt;
            }
            catch (Exception)
            {
                dt = null;
                return null;
            }
            finally
            {
            }
        }
        #endregion
        #region Subroutines

        #region Hide New Feature Info
        /// <summary>
        /// Turns the new-feature list off for one employee by setting ShowFeatureList to 0. True
        /// only says the statement ran; an unknown emp_code updates nothing and still returns true.
        /// </summary>
        public bool HideNewFeatureInfo(int pEmpCode)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" UPDATE EmpUserLogin SET ShowFeatureList = 0 WHERE emp_code = ? ");   //0

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);   //0
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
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
        /// True only when the employee has a login row whose ShowFeatureList reads "1". No row,
        /// NULL, 0, any other value, or any error gives false.
        /// </summary>
        public bool getShow_HideNewFeatureInfo(int pEmpCode)
        {
            System.Data.Common.DbDataReader mRdr = null;
            try
            {
                bool mVal = false;
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT ShowFeatureList FROM EmpUserLogin WHERE emp_code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;

                mRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mRdr.HasRows == true)
                {
                    mRdr.Read();
                    if (Convert.ToString(mRdr["ShowFeatureList"]) == "1")
                    {
                        mVal = true;
                    }
                }
                // Closed here on the normal path; the finally block closes it only if an exception
                // left it open.
                mRdr.Close();

                return mVal;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (mRdr != null)
                {
                    if (!mRdr.IsClosed)
                    {
                        mRdr.Close();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Loads one feature into the feature properties; the id is an int, so it goes straight
        /// into the filter text. The union can return more than one row for a feature, in which
        /// case the loop leaves the last row's values. With no rows or on any error, the properties
        /// keep their earlier values and nothing is reported.
        /// </summary>
        public void CallFillFeatureListInfo(int pFeatureId)
        {
            try
            {
                DataTable mFeatureListInfoDt = null;
                mFeatureListInfoDt = getFeatureListInfoList(" AND FeatureListInfo.FeatureId = " + pFeatureId);
                if (mFeatureListInfoDt != null)
                {
                    for (int i = 0; i < mFeatureListInfoDt.Rows.Count; i++)
                    {
                        // Val turns NULL (read as "") or non-numeric text into 0 instead of
                        // throwing.
                        FeatureId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mFeatureListInfoDt.Rows[i]["FeatureId"])));
                        SrId_menu = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mFeatureListInfoDt.Rows[i]["SrId_menu"])));

                        FeatureTag = Convert.ToString(mFeatureListInfoDt.Rows[i]["FeatureTag"]);
                        FieldCaption = Convert.ToString(mFeatureListInfoDt.Rows[i]["FieldCaption"]);
                        FeatureDesc = Convert.ToString(mFeatureListInfoDt.Rows[i]["FeatureDesc"]);
                        WebVersion = Convert.ToString(mFeatureListInfoDt.Rows[i]["WebVersion"]);
                        IsVisible = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mFeatureListInfoDt.Rows[i]["IsVisible"])));
                        subLinkUrl = Convert.ToString(mFeatureListInfoDt.Rows[i]["subLinkUrl"]);

                        TopMenuId = Convert.ToString(mFeatureListInfoDt.Rows[i]["TopMenuId"]);
                        sub_menu_id = Convert.ToString(mFeatureListInfoDt.Rows[i]["sub_menu_id"]);
                        menu_id = Convert.ToString(mFeatureListInfoDt.Rows[i]["menu_id"]);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #endregion
        #region Tip Of The Week (TOW)

        #region Common Subroutine

        /// <summary>
        /// Returns the trimmed description of the first feature with this tag that is tied to a
        /// menu_info row. Returns an empty string when no such row exists or the query fails.
        /// IsVisible and WebVersion are not checked here.
        /// </summary>
        public string GetTooltip_FeatureListInfo(string mFeatureTag)
        {
            System.Data.Common.DbDataReader mRdr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                string mDesc = string.Empty;
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT FeatureId, SrId_menu, FeatureTag, FieldCaption, ");
                sb.Append(" FeatureDesc, WebVersion, IsVisible, subLinkUrl ");
                sb.Append(" FROM FeatureListInfo, menu_info ");
                sb.Append(" WHERE FeatureListInfo.SrId_menu = menu_info.SrId and FeatureTag = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FeatureTag", OleDbType.VarChar).Value = mFeatureTag;
                mRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mRdr.HasRows == true)
                {
                    mRdr.Read();
                    mDesc = Convert.ToString(mRdr["FeatureDesc"]).Trim();
                }
                mRdr.Close();

                return mDesc;
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                if (mRdr != null)
                {
                    if (!mRdr.IsClosed)
                    {
                        mRdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the trimmed tags from the given list that are visible in the given WebVersion.
        /// mFeatureTagList is pasted inside IN ( ), so it must already be quoted and comma
        /// separated, such as "'A','B'". A blank list or an error gives null, while no match gives
        /// an empty list. A null list fails on Trim and is caught, so it also gives null.
        /// </summary>
        public List<string> GetNewFeatureDisplayList(string mFeatureTagList, string mWebVersion)
        {
            System.Data.Common.DbDataReader mRdr = null;
            try
            {
                if (mFeatureTagList.Trim() == string.Empty)
                {
                    return null;
                }
                BraneBex.GetCommand(ref mCmd1);
                List<string> mStrLst = new List<string>();
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT FeatureId, SrId_menu, FeatureTag, FieldCaption, ");
                sb.Append(" FeatureDesc, WebVersion, IsVisible, subLinkUrl ");
                sb.Append(" FROM FeatureListInfo, menu_info ");
                sb.Append(" WHERE FeatureListInfo.SrId_menu = menu_info.SrId ");
                sb.Append(" And FeatureTag IN (");
                sb.Append(mFeatureTagList);
                sb.Append(") AND WebVersion = ? AND IsVisible = 1 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WebVersion", OleDbType.VarChar).Value = mWebVersion;
                mRdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mRdr.HasRows == true)
                {
                    while (mRdr.Read())
                    {
                        mStrLst.Add(Convert.ToString(mRdr["FeatureTag"]).Trim());
                    }
                }
                mRdr.Close();

                return mStrLst;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (mRdr != null)
                {
                    if (!mRdr.IsClosed)
                    {
                        mRdr.Close();
                    }
                }
            }
        }
        #endregion

        #endregion
        #region Get Label With repect To language
        /// <summary>
        /// Returns each label's built-in name and user-facing name for the menu at the given
        /// menu_order and the given LocId. The ? marks take menu_order and then LocId, the order in
        /// which the parameters are added.
        /// </summary>
        public DataSet GetLabelLanguageChange(int mMenuOrder, int LocId)
        {
            try
            {
                DataSet ds;
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                ds = new DataSet();

                sb.Append("select LabelInfo.LabelName, LabelInfo.UserLabelName from menu_info,LabelInfo ");
                sb.Append(" where menu_info.SrId=LabelInfo.MenuSrNo and menu_info.menu_order= ? and ");
                sb.Append(" LabelInfo.LocId = ? order by menu_order");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@menu_order", OleDbType.Integer).Value = mMenuOrder;
                mCmd1.Parameters.Add("@LocId", OleDbType.Integer).Value = LocId;
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
            }
        }
        #endregion
        #region For Email format
        /// <summary>
        /// Builds the employee list behind an email template. Temp1, Temp2, Temp4 and Temp5 read
        /// NotificationMast rows not yet emailed (EmailFlag 0) for the matching action: NEW JOINEE,
        /// EMP ADDED, or RESIGN for both Temp4 and Temp5. Temp3 lists employees with their unit's
        /// email, and Temp6 sums absent portions per employee. mfilter is raw SQL starting with
        /// AND. Any other template leaves no SELECT in the text. Returns null on failure.
        /// </summary>
        public DataSet GetEmpListForTemplateEmail(string mfilter, string frmDt,string toDt,string Template)
        {
            try
            {
                DataSet ds;
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                if (Template=="Temp1" || Template == "Temp2" || Template == "Temp4" || Template == "Temp5")
                {
                    sb.Append(" SELECT  distinct empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, empinfo.gr_code, ");
                    sb.Append(" empinfo.br_code,empinfo.dept,empinfo.Email,Empinfo.CompID, empinfo.do_join,empinfo.date_cm, ");
                    sb.Append(" DesigMaster.DesigName,EmpUserLogin.pan_no_new,DivisionMaster.DivisionName,empinfo.do_resign, empinfo.empstatus,empinfo.reasonofleave, ");
                    sb.Append(" probdate,bank_acno,AltBankAccNo,AltBankAccNo1, AltBankAccNo2, BranchEmail, DeptEmail, user_info.email ");
                    sb.Append(" FROM empinfo, EmpUserLogin, NotificationMast, empbranch, empdept, DivisionMaster, user_info, DesigMaster WHERE ");
                    sb.Append(" empinfo.emp_code=NotificationMast.emp_code and empinfo.emp_code=EmpUserLogin.emp_code and empinfo.DesigId = DesigMaster.DesigId and ");
                    sb.Append(" empinfo.br_code = empbranch.branch  and empinfo.dept = empdept.dept and empinfo.CompId = user_info.compid ");
                    sb.Append(" and DivisionMaster.DivisionId = empinfo.DivisionId and EmailFlag=0 ");
                    if (Template == "Temp1")
                    {
                        sb.Append("AND ONACTION='NEW JOINEE'");
                    }
                    else if (Template == "Temp2")
                    {
                        sb.Append(" AND ONACTION='EMP ADDED' ");
                    }
                    else if (Template == "Temp4"||  Template == "Temp5")
                    {
                        sb.Append(" AND ONACTION='RESIGN' ");
                    }
                }
                else if (Template == "Temp3")
                {
                    sb.Append(" SELECT distinct empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, empinfo.gr_code,empinfo.br_code, ");
                    sb.Append(" empinfo.dept,empinfo.Email,Empinfo.CompID, empinfo.do_join,empinfo.date_cm,DesigMaster.DesigName,EmpUserLogin.pan_no_new, ");
                    sb.Append(" divisionId,empinfo.do_resign, empinfo.empstatus,empinfo.reasonofleave,probdate,bank_acno,AltBankAccNo, ");
                    sb.Append(" AltBankAccNo1, AltBankAccNo2, UnitEmail FROM empinfo, EmpUserLogin, DesigMaster,EmpUnit where 1 = 1 and DesigMaster.DesigId ");
                    sb.Append(" = empinfo.DesigId and empinfo.emp_code = EmpUserLogin.emp_code  and EmpUnit.UnitId = empinfo.UnitId ");
                }
                else if (Template == "Temp6")
                {
                    sb.Append(" SELECT sum(DailyAtten.portion) as AbsDays,empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, empinfo.gr_code, ");
                    sb.Append(" empinfo.br_code,empinfo.dept,empinfo.Email,Empinfo.CompID, empinfo.do_join,empinfo.date_cm, ");
                    sb.Append(" empinfo.desigID, EmpUserLogin.pan_no_new ,divisionId,empinfo.do_resign, empinfo.empstatus,empinfo.reasonofleave, ");
                    sb.Append(" probdate,bank_acno,AltBankAccNo,AltBankAccNo1, AltBankAccNo2, user_info.email as CompEmail from ");
                    sb.Append(" dailyatten,empinfo,EmpUserLogin, user_info where dailyatten.emp_code=empinfo.emp_code and empinfo.emp_code = EmpUserLogin.emp_code and empinfo.compid = user_info.compid ");
                    sb.Append(" and (daType1='ABS' or datype2='ABS')  ");
                }
                // A null filter also passes this test and appends nothing.
                if (mfilter != "")
                {
                    sb.Append(mfilter);
                }
                // For Temp6 the date range applies to the attendance date Dt and must come before
                // GROUP BY; for the other templates it applies to the joining date.
                if (Template == "Temp6")
                {
                    if (frmDt != "" && toDt != "")
                    {
                        sb.Append(" and Dt >= ?  and Dt <= ? ");
                    }
                    // GROUP BY must repeat every non-summed column of the Temp6 select, so a
                    // column added to that select must be added here too.
                    sb.Append(" Group by empinfo.emp_code,empinfo.emp_t_code,empinfo.emp_name, empinfo.gr_code, ");
                    sb.Append(" empinfo.br_code,empinfo.dept,empinfo.Email,Empinfo.CompID, empinfo.do_join,empinfo.date_cm, ");
                    sb.Append(" empinfo.desigID,EmpUserLogin.pan_no_new,divisionId,empinfo.do_resign, empinfo.empstatus,empinfo.reasonofleave, ");
                    sb.Append(" probdate,bank_acno,AltBankAccNo,AltBankAccNo1, AltBankAccNo2, user_info.email ");
                }
                else
                {
                    if (frmDt != "" && toDt != "")
                    {
                        sb.Append(" and empinfo.do_join >=? and empinfo.do_join <= ? ");
                    }
                }
                // ORDER BY goes last, after any GROUP BY.
                sb.Append("  order by empinfo.emp_code ");

                mCmd1.Parameters.Clear();

                // The range is used only when both dates are given. The two parameters then fill
                // the only two ? marks, start before end, so mfilter must not add placeholders of
                // its own. Date text that Convert.ToDateTime cannot parse throws, and the method
                // returns null.
                if (frmDt != "" && toDt != "")
                {
                    mCmd1.Parameters.Add("@FrmDt", OleDbType.Date).Value = Convert.ToDateTime(frmDt);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.Date).Value = Convert.ToDateTime(toDt);


                }
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {

            }
        }
        /// <summary>
        /// Marks an employee's notification for one action as emailed, so the EmailFlag 0 templates
        /// above stop listing it. Action must match the stored OnAction text, for example "RESIGN".
        /// Returns true even when no row matched, and false only when the statement throws.
        /// </summary>
        public bool UpdateEmailFlag(int empCode, string Action)
        {
            sb = new System.Text.StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Update NotificationMast set EmailFlag = 1 where emp_code = ?  and OnAction = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = empCode;
                mCmd1.Parameters.Add("@Action", OleDbType.VarChar).Value = Action;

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
        /// Returns the stage-1 approvers of an employee's workflows: the module, approval level,
        /// and the approver's code, name and email (the email comes through a second alias of
        /// empinfo). Returns null on failure.
        /// </summary>
        public DataSet GetWorkFlowTableDataInEmail(int EmpCode)
        {
            sb = new System.Text.StringBuilder();
            DataSet ds = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append("  SELECT WorkFlow_Rule.w_Stage, WorkFlow_Rule.WorkModule_ID, Aprlevel_Mast.Apr_level_Name, Aprlevel_Mast.Apr_level_Id, ");
                sb.Append(" ApproverEmpInfo.emp_name , WorkFlow_EmpInfo.Emp_Code, WorkFlow_EmpInfo.Apr_Emp_Code,ApproverEmpInfo.emp_t_code , ");
                sb.Append(" WorkModule_Mast.WorkModule_Name, empinfo_1.Email as AprEmail FROM Aprlevel_Mast, WorkFlow_EmpInfo, ");
                sb.Append(" WorkFlow_Rule, WorkModule_Mast, empinfo ApproverEmpInfo, empinfo, empinfo as empinfo_1 Where Aprlevel_Mast.Apr_level_Id ");
                sb.Append(" = WorkFlow_EmpInfo.Apr_Level_Id And Aprlevel_Mast.Apr_level_Id = WorkFlow_Rule.Apr_level_Id And ");
                sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code = ApproverEmpInfo.emp_code And WorkFlow_EmpInfo.Emp_Code = EmpInfo.emp_code  And  ");
                sb.Append(" Aprlevel_Mast.Apr_level_Id =WorkFlow_Rule.Apr_level_Id And WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                sb.Append(" and WorkFlow_EmpInfo.Apr_Emp_Code = empinfo_1.emp_code And WorkFlow_EmpInfo.Emp_Code= ? And WorkFlow_Rule.w_Stage = 1 ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = EmpCode;
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Returns SetupValue from the first UserSetup row with this SetupType, and a database NULL
        /// gives an empty string. When no row matches, Rows[0] throws, and like any other error
        /// this returns null.
        /// </summary>
        public string GetAlertEmailData(string StupType)
        {
            sb = new System.Text.StringBuilder();
            DataSet ds = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                ds = new DataSet();
                sb.Append(" select SetupValue from UserSetup WHERE SetupType = ?  ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar).Value = StupType;
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return Convert.ToString(ds.Tables[0].Rows[0]["SetupValue"]);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
