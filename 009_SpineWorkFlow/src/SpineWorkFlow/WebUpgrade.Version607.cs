/*
 * Brings a database schema up to level 607 by running a fixed list of column, constraint, view,
 * table and control-master changes, written in the SQL dialect chosen by BraneBex.GDatabaseType,
 * then recording the new version. Each statement goes through the same path: it is built in the
 * class-level builder sb, copied into the shared command mCmd1 with its parameters cleared, and
 * run by objDB inside its own empty try/catch. A failing statement, such as adding a column that
 * already exists, is therefore skipped, the rest still run, and the whole list can be run again
 * over a database that is partly or fully upgraded. Control-master rows are inserted only after a
 * lookup finds none, and views are dropped before they are recreated. After the switch,
 * UpgradeDbadminForGoogleAzureAD and then UpdateUser_Info must both succeed before the method
 * returns 607; every other outcome returns -1.
 */
using ValsaRel;
using TorriTix;
using PelriZa;
using BridaFen;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using WebConnection;
using SpineEssData;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {      
        /// <summary>
        /// Returns the upgraded version as an integer (607) on success and -1 on failure. errMsg is
        /// passed by ref so the caller can read a message on failure: the exception text, or a
        /// fixed text when the version record cannot be written. Individual schema statements never
        /// report failure, because each one is wrapped in its own empty catch, so only the steps
        /// around and after the switch can turn the result into -1.
        /// </summary>
        public int UpgradeWeb607(ref string errMsg, string Previous_MajorVer)
        {
            // This outer try only sees exceptions that escape the per-statement catches: the key
            // validation, the session and HttpContext access, reading GDatabaseType, and the calls
            // after the switch. Any of these ends in the catch at the bottom, which copies the
            // message into errMsg and returns -1.
            try
            {
                // The dotted version string is used twice: as text for UpdateUser_Info and, with
                // its dots removed, as the numeric return value.
                string str_version = "6.0.7";
                // Removing the dots and parsing gives the return code: "6.0.7" becomes "607",
                // which becomes 607. A version with a two-digit part would merge in the same way,
                // so "6.1.10" would become 6110.
                int upgraded_attServer = Convert.ToInt32(str_version.Replace(".", ""));
                // Success flag for the steps after the switch. It starts true and is cleared only
                // when UpgradeDbadminForGoogleAzureAD reports failure.
                bool str = true;
                // Passed with str_version to UpdateUser_Info once the schema steps are done.
                int menu_id = 6722;

                // The validation runs before any SQL is sent. If it throws, the outer catch
                // returns -1 and no schema statement is run.
                SpineEssData.SpineEssData objSpineEssData = new SpineEssData.SpineEssData();
                // The key is read from the current web session, so this method needs a live
                // HttpContext. Outside a request HttpContext.Current is null, and the resulting
                // exception is caught by the outer handler and turns into -1.
                objSpineEssData.ValidateEssKey(Convert.ToString(System.Web.HttpContext.Current.Session["ModuleKey"]));

                // Cleared at the start so that a message left by an earlier call cannot come back
                // with a successful result. It is set again only on the failure paths below.
                errMsg = string.Empty;

                // The database type selects one dialect branch. A value that matches no case runs
                // no schema statements, but control still reaches the post-switch calls, which can
                // still return 607.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    // Types 2 and 4 share the T-SQL branch below, which qualifies objects with dbo
                    // and uses tinyint, nvarchar, money and named default constraints.
                    case 2:     // sql server...
                    case 4:
                        //for sql server...
                        #region isql server
                        #region sql server Upgrade...

                        #region Task#6481[21-Jul-17] -----------------
                        sb.Clear();
                        // sb is reused for every statement, so it is cleared before each Append.
                        // Without the Clear, each command would carry the text of every earlier
                        // statement and fail as invalid SQL.
                        sb.Append(" ALTER TABLE dbo.TravelExpenseTrans ADD GSTRegVendor tinyint ");
                        // mCmd1 is shared by the whole method. Its parameters are cleared before
                        // each statement so that nothing left on the command from earlier use is
                        // sent with this parameterless SQL.
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        // The empty catch makes each statement independent. On a second run the
                        // ADD fails because the column exists, the error is dropped, and the next
                        // statement still runs.
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        // The named default must come after the column exists, or the ALTER fails
                        // and the column is left without a default. On a rerun the constraint name
                        // is already taken, so this fails and is ignored. A default only fills
                        // rows inserted later, so rows present before the upgrade keep NULL here.
                        sb.Clear(); sb.Append(" alter table dbo.TravelExpenseTrans add constraint DF_TravelExpenseTrans_GSTRegVendor  default 0 for GSTRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // Same add-column-then-default pair as GSTRegVendor: for a tinyint flag
                        // column, the default statement is placed after the ADD.
                        sb.Append(" ALTER TABLE dbo.TravelExpenseTrans ADD UnRegVendor tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear(); sb.Append(" alter table dbo.TravelExpenseTrans add constraint DF_TravelExpenseTrans_UnRegVendor  default 0 for UnRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // Third flag of the trio. All three get their own named default
                        // constraint, because constraint names must be unique within the schema.
                        sb.Append(" ALTER TABLE dbo.TravelExpenseTrans ADD CompRegVendor tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table dbo.TravelExpenseTrans add constraint DF_TravelExpenseTrans_CompRegVendor  default 0 for CompRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The mobile expense table receives the vendor and tax columns. The
                        // nullable text and money columns are added without defaults, so existing
                        // rows hold NULL in them.
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD VendorName nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD Location  nvarchar(100) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD GSTNo  nvarchar(20) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // money columns hold the gross and split tax amounts. The Oracle branch
                        // uses Number(15,4) for the same columns.
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD GST_GrossAmt money NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD IGSTAmt money NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD SGSTAmt money NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD CGSTAmt money NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD UGSTAmt money NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The three vendor flags repeat on MobTravelExpenseTrans. Their
                        // constraints carry a DF_MobTravelExpenseTrans_ prefix, which keeps them
                        // from clashing with the identically named columns' constraints on
                        // TravelExpenseTrans.
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD GSTRegVendor tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        // Runs only usefully after the ADD above has created GSTRegVendor on this
                        // table. On a rerun both statements fail and are skipped.
                        sb.Clear(); sb.Append(" alter table dbo.MobTravelExpenseTrans add constraint DF_MobTravelExpenseTrans_GSTRegVendor  default 0 for GSTRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD UnRegVendor tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" alter table dbo.MobTravelExpenseTrans add constraint DF_MobTravelExpenseTrans_UnRegVendor  default 0 for UnRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.MobTravelExpenseTrans ADD CompRegVendor tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table dbo.MobTravelExpenseTrans add constraint DF_MobTravelExpenseTrans_CompRegVendor  default 0 for CompRegVendor ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------------------------------


                        #region Task#6422(portal withdrawn)[11-Aug-2017] -----------------
                        sb.Clear();
                        // Added without a default, so every existing PMSWebSetUp row holds NULL in
                        // this column. No backfill follows for this one, unlike the ShowKPI
                        // columns further down.
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowApprWtgRating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#6422(portal withdrawn)[11-Aug-2017] -----------------

                        #region Task#7370[18-Sep-17] Visitors -----------------
                        sb.Clear();
                        // VisitorReg and the later VisiterLog are separate tables with different
                        // spellings. Both names must stay as written, since they are sent verbatim
                        // to the database.
                        sb.Append(" Alter table VisitorReg  Add  Remark nvarchar(255)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        #region //------ ---************************Task#7275 (Master Controls) Type of Challenge [21-Sep-2017] *********************--------------------
                        sb.Clear();
                        // A one-character column. The control-master row added next, for module 5,
                        // registers a control of the same name.
                        sb.Append(" alter table PersonalDetailReq add disabilitytype nvarchar(1)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        //Check for Control'
                        sb.Clear();
                        // Looks for an existing control with this name in module 5. The insert
                        // below runs only when nothing is found, so repeated runs do not add
                        // duplicates.
                        sb.Append(" select ControlID from controlmast where controlname='disabilitytype' and Moduleid=5 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            // getDataTable turns the DataSet from ExecDataSet into a table. Both a
                            // null table and a table with no rows are treated as "control
                            // missing", and either leads to the insert.
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // The new row takes its numbers from module 5's existing rows, all
                                // computed inside the same statement. If module 5 has a max
                                // ControlID of 40, a max orderno of 12 and a max AtRow of 8, the
                                // control is inserted as ControlID 41, orderno 13, AtRow 9, AtCol
                                // 3. On a module with no rows every MAX is NULL, so NULL + 1 is
                                // NULL too.
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                // Module 5, display text 'Type of Challenge', DataTypeID 1 and
                                // webFlag 1 are the fixed values. Only the ID, order and row are
                                // derived.
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=5) + 1 ,5,'disabilitytype','Type of Challenge',1,1, ");
                                // AtRow is one past the module's current last row, so the control
                                // lands on a new row of its own. AtCol fixes the column within
                                // that row.
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=5) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 5), 3 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                // The inner catch drops an insert failure, such as a rejected NULL
                                // or a key clash. The outer catch below covers a failure of the
                                // lookup itself; in both cases the method moves on.
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'
                        #endregion  //------ ---************************Task#7275 (Master Controls) Type of Challenge [21-Sep-2017] *********************--------------------


                        sb.Clear();
                        // DocType and DocValue are separate ADDs, so one can succeed when the
                        // other already exists.
                        sb.Append(" Alter table VisiterLog  Add  DocType int  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table VisiterLog add DocValue nvarchar(100)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------------------------------


                        #region Task#7568(v25.8.0)[21-Sep-2017]_ ADD Controls in US_info Controls Branch_Name & IFSC_Code --------------



                        //Check for Control'Branch_Name'
                        sb.Clear();
                        // Same lookup-then-insert pattern for module 7. It is keyed on both the
                        // control name and the module ID, so a 'Branch_Name' control in another
                        // module does not stop this insert.
                        sb.Append(" select ControlID from controlmast where controlname='Branch_Name' and Moduleid=7 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            // A null table or zero rows means Branch_Name is absent from module 7.
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Module 7 numbering works as for module 5. For example, a max
                                // ControlID of 60 and a max AtRow of 19 give ControlID 61 on row
                                // 20, column 1.
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=7) + 1 ,7,'Branch_Name','Branch Name',1,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=7) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 7), 1 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'Branch_Name'


                        //Check for Control'IFSCCode'
                        sb.Clear();
                        // This runs after Branch_Name, so its MAX subqueries already see the row
                        // just inserted. Continuing the example, IFSCCode gets ControlID 62 on row
                        // 21, one row below Branch_Name. Swapping the two blocks swaps their rows.
                        sb.Append(" select ControlID from controlmast where controlname='IFSCCode' and Moduleid=7 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            // A missing or empty result means the IFSC control still has to be
                            // added.
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                // DataTypeID 1 and AtCol 1 match the Branch_Name row, so both
                                // controls share the first column on consecutive rows.
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=7) + 1 ,7,'IFSCCode','IFSC Code',1,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=7) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 7), 1 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'IFSCCode'

                        #endregion Task#7568(v25.8.0)---------------------------------------


                        #region Task#7862  [08-Dec-17]  To Implement Both Ways Data Flow (Data Export) ---------------------
                        sb.Clear();
                        // TRUNCATE removes every row of DataNo_WebNew each time the upgrade runs,
                        // not just the first time. It cannot be undone, and any data placed in the
                        // table before a rerun is lost.
                        sb.Append(" truncate table [dbo].[DataNo_WebNew] ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#7862  [08-Dec-17] ---------------------


                        #region Task#7479(v28.0)[11-Dec-2017]_All Joinees ---------------------
                        sb.Clear();
                        // Redefines Cust_Descp as nvarchar(255). Unlike an ADD, this succeeds
                        // again on every rerun, as long as the existing values fit the declared
                        // type.
                        sb.Append(" alter table  dbo.NewJoinee_RewardsList alter column Cust_Descp nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // New flag column with no default, so existing reward rows hold NULL.
                        sb.Append(" alter table  dbo.NewJoinee_RewardsList Add IsdeptHide tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        #endregion Task#7479(v28.0) ---------------------

                        #region Task#8081  [22-Jan-18]  PF & ESIC Card No NULL flag ---------------------
                        sb.Clear();
                        // Three flag columns are added first and their defaults follow in a second
                        // group. Each default needs its column to exist, so the ADD group must
                        // stay ahead of the constraint group.
                        sb.Append(" ALTER TABLE dbo.CanEmpInfo ADD pf_flag tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.CanEmpInfo ADD esic_flag tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE dbo.CanEmpInfo ADD lab_flag tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        // The default applies only to CanEmpInfo rows inserted later. Unlike
                        // IsLocked below, rows that already exist are not backfilled, and they
                        // keep NULL in pf_flag, esic_flag and lab_flag.
                        sb.Clear(); sb.Append(" alter table dbo.CanEmpInfo add constraint DF_CanEmpInfo_pf_flag  default 0 for pf_flag ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" alter table dbo.CanEmpInfo add constraint DF_CanEmpInfo_esic_flag  default 0 for esic_flag ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" alter table dbo.CanEmpInfo add constraint DF_CanEmpInfo_lab_flag  default 0 for lab_flag ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8081 ---------------------


                        #region Pre-Test Question -------------
                        sb.Clear();
                        // IsLocked is set up in three ordered steps: add the column, attach a
                        // default of 0, then backfill the existing rows. The default alone would
                        // leave old rows NULL.
                        sb.Append(" ALTER TABLE dbo.TRAININGMAST ADD IsLocked tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Alter Table dbo.TRAININGMAST add constraint DF_TRAININGMAST_IsLocked  default 0 for IsLocked ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        // Backfills rows that existed before the column was added. For example, 50
                        // pre-existing training rows hold NULL after the ADD; this update sets all
                        // 50 to 0, and new rows get 0 from the default. On a rerun it matches no
                        // rows.
                        sb.Clear(); sb.Append(" Update dbo.TRAININGMAST Set IsLocked  = 0 Where IsLocked Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // PreQsheet_id is added to both TRAININGMAST and TRAININGTRANS with the
                        // same type, so values can be carried between the two tables without
                        // conversion.
                        sb.Append(" Alter Table dbo.TRAININGMAST Add PreQsheet_id Int ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" Alter Table dbo.TRAININGTRANS Add PreQsheet_id Int ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // The answer table gets its own new integer column with no default, so
                        // existing answers hold NULL.
                        sb.Append(" Alter Table dbo.EmpAnswer Add PreApp_id Int ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ---------------------


                        #region Leave Register Modification -------------> 
                        sb.Clear();
                        // The view must be dropped before CREATE VIEW, which fails when the name
                        // exists. On a database where the view is missing the drop fails and is
                        // ignored, and the create below still runs.
                        sb.Append(" drop view dbo.leaveRegisterArchiveList ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The view is a UNION ALL of six SELECTs, all with the same column list:
                        // emp_code, frmDt, toDt, AttenType, consumedDays, creditDays, UAttenType
                        // and reportType. UNION ALL keeps duplicate rows, so a day or transaction
                        // appearing in two sources is counted twice. Any column added to one
                        // branch must be added to every branch, in the same position.
                        sb.Append(" CREATE VIEW dbo.leaveRegisterArchiveList AS(  ");

                        // First half-day of each archived muster day, taken from DAType1. Both
                        // 'CO+' and 'CO-' are reported as AttenType 'CO', and the raw code
                        // survives only in the consumed/credit split.
                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt");
                        sb.Append(" ,  (CASE  WHEN DailyAttenArchiveList.DAType1 = 'CO+' THEN 'CO'   WHEN DailyAttenArchiveList.DAType1 = 'CO-' THEN 'CO'  Else  DailyAttenArchiveList.DAType1 END) as AttenType");
                        // Portion is the first-half share of the day. It is counted as consumed
                        // unless the type is 'CO+', in which case it counts as credit. For
                        // example, DAType1 'CO+' with Portion 0.5 gives consumedDays 0 and
                        // creditDays 0.5.
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType1 <> 'CO+' THEN DailyAttenArchiveList.Portion ELSE 0 END) as consumedDays");
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType1 = 'CO+' THEN DailyAttenArchiveList.Portion ELSE 0 END) as creditDays");
                        sb.Append(" ,  DailyAttenArchiveList.UDAType1 as UAttenType,  'Muster' AS reportType  ");
                        sb.Append(" FROM DailyAttenArchiveList ");
                        // Rows whose first-half code is in this fixed list are left out of the
                        // register entirely. The second branch applies the same list to DAType2.
                        sb.Append(" WHERE DailyAttenArchiveList.DAType1 NOT IN ('DP', 'PH', 'WO', 'WOP', 'PHP', 'ABS', '---')  ");
                        sb.Append(" Union All  ");
                        // Second half of the same archived day, taken from DAType2. It reuses the
                        // same date for both frmDt and toDt.
                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt");
                        sb.Append(" ,  (CASE  WHEN DailyAttenArchiveList.DAType2 = 'CO+' THEN 'CO'  WHEN DailyAttenArchiveList.DAType2 = 'CO-' THEN 'CO'  Else  DailyAttenArchiveList.DAType2 END) as AttenType");
                        // The second half gets what the first half did not take. With Portion 0.5,
                        // a DAType2 of 'SL' is shown as consumedDays 1 − 0.5 = 0.5. With Portion 1
                        // the second half contributes 0, even though the row itself is still
                        // listed.
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType2 <> 'CO+' THEN (1- DailyAttenArchiveList.Portion) ELSE 0 END) AS consumedDays");
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType2 = 'CO+' THEN (1- DailyAttenArchiveList.Portion) ELSE 0 END) AS creditDays,  DailyAttenArchiveList.UDAType2 as UAttenType");
                        sb.Append(" ,  'Muster' AS reportType  ");
                        sb.Append(" FROM DailyAttenArchiveList ");
                        sb.Append(" WHERE DailyAttenArchiveList.DAType2 NOT IN ('DP', 'PH', 'WO', 'WOP', 'PHP', 'ABS', '---')  ");
                        sb.Append(" Union All  ");
                        // Leave adjustments that are not type 1 appear under reportType
                        // 'Adjustment', dated by their request date.
                        sb.Append(" SELECT LeaveAdjTrans.emp_code, LeaveAdjTrans.RequestDt as frmDt, LeaveAdjTrans.RequestDt as toDt  ");
                        sb.Append(" , (CASE  WHEN LeaveAdjTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveAdjTrans.AppType = 'CO-' THEN 'CO'  Else  LeaveAdjTrans.AppType END) as AttenType");
                        // The sign of EnchDays picks the column. EnchDays 2 gives consumedDays 2
                        // and creditDays 0.
                        sb.Append(" ,  (CASE WHEN LeaveAdjTrans.EnchDays > 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as consumedDays");
                        // Negative adjustments become credit. EnchDays −3 gives consumedDays 0 and
                        // creditDays ABS(−3) = 3, and a value of 0 gives 0 in both columns.
                        sb.Append(" ,  ABS(CASE WHEN LeaveAdjTrans.EnchDays < 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as creditDays");
                        sb.Append(" ,  LeaveAdjTrans.UserAppType as UAttenType,  'Adjustment' AS reportType  ");
                        sb.Append(" FROM LeaveAdjTrans ");
                        // Status 'A' rows are always included. Status 'I' rows are included only
                        // when EnchDays is positive, so an 'I' row with EnchDays −3 is left out.
                        sb.Append(" WHERE LeaveAdjTrans.AdjType <> 1   AND (LeaveAdjTrans.AppStatus = 'A' OR (LeaveAdjTrans.AppStatus = 'I' AND LeaveAdjTrans.EnchDays > 0)) ");
                        sb.Append(" Union All  ");
                        // Identical to the previous branch except that it takes only AdjType 1 and
                        // labels the rows 'Encashment'. Together the two branches cover every
                        // AdjType value that is not NULL.
                        sb.Append(" SELECT LeaveAdjTrans.emp_code, LeaveAdjTrans.RequestDt as frmDt, LeaveAdjTrans.RequestDt as toDt");
                        sb.Append(" ,  (CASE   WHEN LeaveAdjTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveAdjTrans.AppType = 'CO-' THEN 'CO'   Else  LeaveAdjTrans.AppType END) as AttenType");
                        sb.Append(" ,  (CASE WHEN LeaveAdjTrans.EnchDays > 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as consumedDays");
                        sb.Append(" ,  ABS(CASE WHEN LeaveAdjTrans.EnchDays < 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as creditDays");
                        sb.Append(" ,  LeaveAdjTrans.UserAppType as UAttenType, 'Encashment' AS reportType  ");
                        sb.Append(" FROM LeaveAdjTrans ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType = 1  AND (LeaveAdjTrans.AppStatus = 'A' OR (LeaveAdjTrans.AppStatus = 'I' AND LeaveAdjTrans.EnchDays > 0))  ");
                        sb.Append(" Union All  ");
                        // Leave applications carry a real date range, from FromDate to ToDate,
                        // while the muster and adjustment branches use a single date for both.
                        sb.Append(" SELECT LeaveTrans.emp_code, LeaveTrans.FromDate as frmDt, LeaveTrans.ToDate as toDt");
                        sb.Append(" ,  (CASE  WHEN LeaveTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveTrans.AppType = 'CO-' THEN 'CO'  Else  LeaveTrans.AppType END) as AttenType");
                        // The day count is AppDay multiplied by Slmode. For example, AppDay 3 and
                        // Slmode 0.5 give 1.5. The result is consumed for most types and credited
                        // when AppType is 'CO+'.
                        sb.Append(" ,  (CASE WHEN LeaveTrans.AppType <> 'CO+' THEN (LeaveTrans.AppDay * LeaveTrans.Slmode) ELSE 0 END) AS consumedDays");
                        sb.Append(" ,  (CASE WHEN LeaveTrans.AppType = 'CO+' THEN (LeaveTrans.AppDay * LeaveTrans.Slmode) ELSE 0 END) AS creditDays");
                        sb.Append(" ,  LeaveTrans.UserAppType as UAttenType, 'Leave' AS reportType ");
                        sb.Append(" From LeaveTrans ");
                        // Only status 'I' applications without a RefTransNo are listed.
                        sb.Append(" WHERE LeaveTrans.AppStatus = 'I' AND LeaveTrans.RefTransNo IS NULL  ");
                        sb.Append(" Union All   ");
                        // Archived days with a nonzero Co_plus_credit add a separate credit row
                        // with AttenType 'CO' and UAttenType 'CO+'. A day with Co_plus_credit 1
                        // adds creditDays 1, on top of whatever the half-day branches listed for
                        // that date.
                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt, 'CO' as AttenType,  0 as consumedDays");
                        sb.Append(" ,  Co_plus_credit as creditDays,  'CO+' as UAttenType,  'Muster' AS reportType  ");
                        sb.Append(" From DailyAttenArchiveList ");
                        sb.Append(" where Co_plus_credit <> 0   ");

                        // Closes the parenthesis opened after AS. The whole definition is sent as
                        // a single statement.
                        sb.Append(" ) ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // A single try covers the whole CREATE VIEW. If it fails, for example
                        // because a referenced column is missing, the view stays dropped and
                        // nothing reports it.
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); }
                        catch { }
                        #endregion Leave Register Modification ------------------->                          


                        #region 11.19 -------------
                        sb.Clear();
                        // Removes duplicate 'do_resign' controls in module 3, keeping only the one
                        // with the lowest ControlID. With IDs 15, 22 and 30, rows 22 and 30 are
                        // deleted and 15 remains. With only one row, or none, nothing is deleted.
                        sb.Append(" Delete from controlmast where controlname='do_resign' and Moduleid=3 And ControlID Not In (select Min(ControlID) from controlmast where controlname='do_resign' and Moduleid=3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // Runs after the duplicate cleanup, so it finds at most one row. The
                        // insert below adds the control only when module 3 has none at all.
                        sb.Append(" select ControlID from controlmast where controlname='do_resign' and Moduleid=3 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                // This control uses DataTypeID 2, unlike the others in this
                                // method, which use 1. It is placed at AtCol 2 on a new row after
                                // module 3's current maximum.
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=3) + 1 ,3,'do_resign','Last Working Date',2,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=3) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 3), 2 ) ");
                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        #endregion 11.19 
                                                                    

                        #region [26-Dec-2017](Tk#8157) API Integration for Exit Interview in Request Authorisation --------------------------
                        sb.Clear();
                        // Adds a 255-character comment column to the exit request table. Existing
                        // requests hold NULL in it.
                        sb.Append(" alter table  dbo.EmpExitReq  Add EIComments  nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ---------------------------------------------------------------------------------------------------------------


                        #region 11.57 Letter Authorizer [Manager] ---------------
                        sb.Clear();
                        // Flag column with no default or backfill, so existing letters hold NULL.
                        sb.Append(" ALTER TABLE dbo.LetterInfo ADD IsWebPublish tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        #endregion 11.57 ---------------


                        #region GEOLOCATION ---------
                        sb.Clear();
                        // Redefines OrgLocation as nvarchar(255). Like the Cust_Descp change, this
                        // is applied again on every run and succeeds while the existing data fits.
                        sb.Append(" alter table  VisiterLog Alter Column OrgLocation nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------

                        #region Time Bound Ratings - <Past Appraisal> [19-Oct-2018] -----------
                        sb.Clear();
                        // money is used for a year count, which allows fractional values such as
                        // 2.5.
                        sb.Append(" alter table dbo.PastAppraisalInfo add NoofYear money  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion -------------------

                        #region Performance FeedBack Browser [07-Dec-2018] -----------
                        sb.Clear();
                        // Another PMSWebSetUp flag, added without a default.
                        sb.Append(" alter table dbo.PMSWebSetUp add  ShowFeedback tinyint ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion -------------------

                        #region Task#8690(v29.1)[19-Feb-2019]_PMS --------------
                        sb.Clear();
                        // Six display flags are added here, and their NULLs are backfilled to 0 in
                        // a later region. The updates need these columns to exist, so this region
                        // must run first.
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIHODLevel1Rating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIHODLevel2Rating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIHODLevel3Rating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIHODLevel4Rating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIHODLevel5Rating tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table dbo.PMSWebSetUp Add ShowKPIAverageScore tinyint  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8690(v29.1)[19-Feb-2019]_PMS --------------


                        #region Task#8690(v29.1)[19-feb-2019]_PMS -Apprisal Report [16-May-2019] --------------
                        sb.Clear();
                        // Drops the view before recreating it. The drop fails harmlessly when the
                        // view does not exist, and the create still runs.
                        sb.Append(" drop view ApprWiseMxStage ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // For each module, approver and employee, the view gives the highest
                        // w_Stage among the workflow rules whose approval level matches the
                        // employee's. For example, approver A for employee E in module 1 with rule
                        // stages 1 and 3 yields a single row with w_Stage 3.
                        sb.Append(" create view dbo.ApprWiseMxStage as ( ");
                        sb.Append(" SELECT max(WorkFlow_Rule.w_Stage) w_Stage, WorkFlow_Rule.WorkModule_ID, ");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, WorkFlow_EmpInfo.emp_code ");
                        // The comma join with a WHERE clause behaves as an inner join: employees
                        // with no matching rule level do not appear in the view.
                        sb.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo  ");
                        sb.Append(" Where WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id  ");
                        sb.Append(" group by WorkFlow_Rule.WorkModule_ID,  ");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code,  WorkFlow_EmpInfo.emp_code ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        // Backfills the flags added above, so existing PMSWebSetup rows read 0
                        // instead of NULL. It must come after those ADDs, and on a rerun it
                        // matches no rows.
                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel1Rating  = 0 Where ShowKPIHODLevel1Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel2Rating  = 0 Where ShowKPIHODLevel2Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel3Rating  = 0 Where ShowKPIHODLevel3Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel4Rating  = 0 Where ShowKPIHODLevel4Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel5Rating  = 0 Where ShowKPIHODLevel5Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        // The last of the six backfills. Each flag has its own UPDATE, so a
                        // failure on one leaves the others applied.
                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIAverageScore  = 0 Where ShowKPIAverageScore Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8690(v29.1) [19-feb-2019]--------------



                        #region 12.3 Log Reports
                        sb.Clear();
                        // Creates the log table with three nullable columns. On a rerun the CREATE
                        // fails because the table exists, and the error is ignored, so existing
                        // log rows are kept.
                        sb.Append(" Create Table UserRecWebLog ( ");
                        sb.Append(" SrId Int Null,  ");
                        sb.Append(" LogDesc\tnvarchar(255) Null, ");
                        sb.Append(" LogDate\tdatetime Null, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion 12.3 

                        #endregion
                        #endregion
                        // Ends the T-SQL branch. Control passes to the post-switch steps, which
                        // run for every database type.
                        break;

                    // The Oracle branch repeats the T-SQL list in the same order, with these
                    // differences: no dbo prefix, Number(3) for tinyint, Number(10) for int,
                    // Number(15,4) for money, varchar2 for nvarchar, MODIFY instead of ALTER
                    // COLUMN, and MODIFY … DEFAULT instead of named constraints. A change made to
                    // one branch usually needs the same change in the other.
                    case 3:
                        #region oracle
                        #region Task#6481[21-Jul-17] - Oracle-----------------
                        sb.Clear();
                        // Number(3) takes the place of tinyint for the flag columns throughout
                        // this branch.
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD GSTRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        // Sets the column default in place, with no named constraint. As in T-SQL,
                        // only rows inserted later receive 0, and rows already present stay NULL.
                        sb.Clear(); sb.Append(" alter table TravelExpenseTrans modify GSTRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD UnRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear(); sb.Append(" alter table TravelExpenseTrans modify UnRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD CompRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table TravelExpenseTrans modify CompRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // varchar2 replaces nvarchar for the text columns in this branch.
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD VendorName varchar2(100) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD Location  varchar2(100) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD GSTNo  varchar2(20) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // Number(15,4) stands in for money, with up to 15 digits of which 4 are
                        // decimals.
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD GST_GrossAmt Number(15,4) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD IGSTAmt Number(15,4) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD SGSTAmt Number(15,4) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD CGSTAmt Number(15,4) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD UGSTAmt Number(15,4) NULL ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The three vendor flags repeat on the mobile table, each followed by its
                        // MODIFY DEFAULT, in the same order as on TravelExpenseTrans.
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD GSTRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear(); sb.Append(" alter table MobTravelExpenseTrans modify GSTRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD UnRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" alter table MobTravelExpenseTrans modify UnRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD CompRegVendor Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table MobTravelExpenseTrans modify CompRegVendor default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------------------------------


                        #region Task#6422(portal withdrawn)[11-Aug-2017]  - Oracle-----------------
                        sb.Clear();
                        // Oracle version of the PMSWebSetUp flag, again with no default.
                        sb.Append("  Alter Table PMSWebSetUp Add ShowApprWtgRating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#6422(portal withdrawn)[11-Aug-2017]


                        #region Task#7370[18-Sep-17] Visitors - Oracle -----------------
                        sb.Clear();
                        // Same VisitorReg column as in T-SQL, with varchar2 as the type.
                        sb.Append(" Alter table VisitorReg  Add  Remark varchar2(255)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        #region //------ ---************************Task#7275 (Master Controls) Type of Challenge [21-Sep-2017] *********************--------------------
                        sb.Clear();
                        // Single-character column, matching the T-SQL nvarchar(1).
                        sb.Append(" alter table PersonalDetailReq add disabilitytype varchar2(1)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        //Check for Control'
                        sb.Clear();
                        // The control-master lookup and insert are sent as plain SQL that both
                        // dialects accept, so this block is the same text as in the T-SQL branch.
                        sb.Append(" select ControlID from controlmast where controlname='disabilitytype' and Moduleid=5 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            // A null or empty result triggers the insert, exactly as in the T-SQL
                            // branch.
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=5) + 1 ,5,'disabilitytype','Type of Challenge',1,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=5) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 5), 3 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'
                        #endregion  //------ ---************************Task#7275 (Master Controls) Type of Challenge [21-Sep-2017] *********************--------------------


                        sb.Clear();
                        // Number(10) takes the place of int.
                        sb.Append(" Alter table VisiterLog  Add  DocType Number(10)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table VisiterLog add DocValue varchar2(100)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------------------------------


                        #region Task#7568(v25.8.0)[21-Sep-2017]_ ADD Controls in US_info Controls Branch_Name & IFSC_Code --------------



                        //Check for Control'Branch_Name'
                        sb.Clear();
                        // Same Branch_Name check for module 7. It must stay ahead of the IFSCCode
                        // block so that the two controls keep the same row order as in the T-SQL
                        // branch.
                        sb.Append(" select ControlID from controlmast where controlname='Branch_Name' and Moduleid=7 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=7) + 1 ,7,'Branch_Name','Branch Name',1,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=7) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 7), 1 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'Branch_Name'


                        //Check for Control'IFSCCode'
                        sb.Clear();
                        // The IFSC control's MAX subqueries see the Branch_Name row inserted just
                        // above, so it lands one ControlID and one row after it.
                        sb.Append(" select ControlID from controlmast where controlname='IFSCCode' and Moduleid=7 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=7) + 1 ,7,'IFSCCode','IFSC Code',1,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=7) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 7), 1 ) ");

                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        //Check for Control'IFSCCode'

                        #endregion Task#7568(v25.8.0)---------------------------------------


                        #region Task#7862  [08-Dec-17]  To Implement Both Ways Data Flow (Data Export) ---------------------
                        sb.Clear();
                        // Empties DataNo_WebNew on every run, as the T-SQL branch does.
                        sb.Append(" truncate table DataNo_WebNew ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#7862  [08-Dec-17] ---------------------


                        #region Task#7479(v28.0)[11-Dec-2017]_All Joinees ---------------------
                        sb.Clear();
                        // MODIFY is the Oracle form of ALTER COLUMN. Like its counterpart, it is
                        // applied again on each rerun.
                        sb.Append(" Alter table NewJoinee_RewardsList Modify Cust_Descp varchar2(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table  NewJoinee_RewardsList Add IsdeptHide Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        #endregion Task#7479(v28.0) ---------------------

                        #region Task#8081  [22-Jan-18]  PF & ESIC Card No NULL flag ---------------------
                        sb.Clear();
                        // The three CanEmpInfo flags are added first, and their defaults are set
                        // afterwards.
                        sb.Append(" ALTER TABLE CanEmpInfo ADD pf_flag Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE CanEmpInfo ADD esic_flag Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" ALTER TABLE CanEmpInfo ADD lab_flag Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The defaults apply only to future inserts. Existing CanEmpInfo rows are
                        // not backfilled here, matching the T-SQL branch.
                        sb.Append(" alter table CanEmpInfo modify pf_flag default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table CanEmpInfo modify esic_flag default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" alter table CanEmpInfo modify lab_flag default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8081 ---------------------


                        #region Pre-Test Question -------------
                        sb.Clear();
                        // Same three ordered IsLocked steps: add the column, set the default,
                        // backfill NULLs to 0.
                        sb.Append(" ALTER TABLE TRAININGMAST ADD IsLocked Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Alter Table TRAININGMAST modify IsLocked default 0 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        // Sets existing NULLs to 0. A rerun updates no rows.
                        sb.Clear(); sb.Append(" Update TRAININGMAST Set IsLocked  = 0 Where IsLocked Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // Number(10) integer columns for the pre-test sheet ID in both training
                        // tables, as in the T-SQL branch.
                        sb.Append(" Alter Table TRAININGMAST Add PreQsheet_id Number(10) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append(" Alter Table TRAININGTRANS Add PreQsheet_id Number(10) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // The answer table's new integer column, with no default.
                        sb.Append(" Alter Table EmpAnswer Add PreApp_id Number(10) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ---------------------


                        #region Leave Register Modification -------------> 
                        sb.Clear();
                        // Drops the Oracle view before CREATE VIEW. A missing view makes the drop
                        // fail and be ignored.
                        sb.Append(" drop view leaveRegisterArchiveList ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The view body matches the T-SQL one clause for clause, with the same six
                        // UNION ALL branches, filters and consumed/credit arithmetic. A change to
                        // either definition needs the same change in the other, or the two
                        // databases will report different registers.
                        sb.Append(" CREATE VIEW leaveRegisterArchiveList AS(  ");

                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt");
                        sb.Append(" ,  (CASE  WHEN DailyAttenArchiveList.DAType1 = 'CO+' THEN 'CO'   WHEN DailyAttenArchiveList.DAType1 = 'CO-' THEN 'CO'  Else  DailyAttenArchiveList.DAType1 END) as AttenType");
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType1 <> 'CO+' THEN DailyAttenArchiveList.Portion ELSE 0 END) as consumedDays");
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType1 = 'CO+' THEN DailyAttenArchiveList.Portion ELSE 0 END) as creditDays");
                        sb.Append(" ,  DailyAttenArchiveList.UDAType1 as UAttenType,  'Muster' AS reportType  ");
                        sb.Append(" FROM DailyAttenArchiveList ");
                        sb.Append(" WHERE DailyAttenArchiveList.DAType1 NOT IN ('DP', 'PH', 'WO', 'WOP', 'PHP', 'ABS', '---')  ");
                        sb.Append(" Union All  ");
                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt");
                        sb.Append(" ,  (CASE  WHEN DailyAttenArchiveList.DAType2 = 'CO+' THEN 'CO'  WHEN DailyAttenArchiveList.DAType2 = 'CO-' THEN 'CO'  Else  DailyAttenArchiveList.DAType2 END) as AttenType");
                        // Second-half days are counted from 1 − Portion, exactly as in the T-SQL
                        // view. For example, Portion 0.25 gives 0.75 for the DAType2 half.
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType2 <> 'CO+' THEN (1- DailyAttenArchiveList.Portion) ELSE 0 END) AS consumedDays");
                        sb.Append(" ,  (CASE WHEN DailyAttenArchiveList.DAType2 = 'CO+' THEN (1- DailyAttenArchiveList.Portion) ELSE 0 END) AS creditDays,  DailyAttenArchiveList.UDAType2 as UAttenType");
                        sb.Append(" ,  'Muster' AS reportType  ");
                        sb.Append(" FROM DailyAttenArchiveList ");
                        sb.Append(" WHERE DailyAttenArchiveList.DAType2 NOT IN ('DP', 'PH', 'WO', 'WOP', 'PHP', 'ABS', '---')  ");
                        sb.Append(" Union All  ");
                        sb.Append(" SELECT LeaveAdjTrans.emp_code, LeaveAdjTrans.RequestDt as frmDt, LeaveAdjTrans.RequestDt as toDt  ");
                        sb.Append(" , (CASE  WHEN LeaveAdjTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveAdjTrans.AppType = 'CO-' THEN 'CO'  Else  LeaveAdjTrans.AppType END) as AttenType");
                        sb.Append(" ,  (CASE WHEN LeaveAdjTrans.EnchDays > 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as consumedDays");
                        // Negative EnchDays becomes positive credit through ABS, in the same way
                        // as the T-SQL branch: −2 gives creditDays 2.
                        sb.Append(" ,  ABS(CASE WHEN LeaveAdjTrans.EnchDays < 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as creditDays");
                        sb.Append(" ,  LeaveAdjTrans.UserAppType as UAttenType,  'Adjustment' AS reportType  ");
                        sb.Append(" FROM LeaveAdjTrans ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType <> 1   AND (LeaveAdjTrans.AppStatus = 'A' OR (LeaveAdjTrans.AppStatus = 'I' AND LeaveAdjTrans.EnchDays > 0)) ");
                        sb.Append(" Union All  ");
                        sb.Append(" SELECT LeaveAdjTrans.emp_code, LeaveAdjTrans.RequestDt as frmDt, LeaveAdjTrans.RequestDt as toDt");
                        sb.Append(" ,  (CASE   WHEN LeaveAdjTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveAdjTrans.AppType = 'CO-' THEN 'CO'   Else  LeaveAdjTrans.AppType END) as AttenType");
                        sb.Append(" ,  (CASE WHEN LeaveAdjTrans.EnchDays > 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as consumedDays");
                        sb.Append(" ,  ABS(CASE WHEN LeaveAdjTrans.EnchDays < 0 THEN LeaveAdjTrans.EnchDays ELSE 0 END) as creditDays");
                        sb.Append(" ,  LeaveAdjTrans.UserAppType as UAttenType, 'Encashment' AS reportType  ");
                        sb.Append(" FROM LeaveAdjTrans ");
                        sb.Append(" WHERE LeaveAdjTrans.AdjType = 1  AND (LeaveAdjTrans.AppStatus = 'A' OR (LeaveAdjTrans.AppStatus = 'I' AND LeaveAdjTrans.EnchDays > 0))  ");
                        sb.Append(" Union All  ");
                        sb.Append(" SELECT LeaveTrans.emp_code, LeaveTrans.FromDate as frmDt, LeaveTrans.ToDate as toDt");
                        sb.Append(" ,  (CASE  WHEN LeaveTrans.AppType = 'CO+' THEN 'CO'  WHEN LeaveTrans.AppType = 'CO-' THEN 'CO'  Else  LeaveTrans.AppType END) as AttenType");
                        // AppDay × Slmode is counted as consumed for every type except 'CO+',
                        // which is counted as credit.
                        sb.Append(" ,  (CASE WHEN LeaveTrans.AppType <> 'CO+' THEN (LeaveTrans.AppDay * LeaveTrans.Slmode) ELSE 0 END) AS consumedDays");
                        sb.Append(" ,  (CASE WHEN LeaveTrans.AppType = 'CO+' THEN (LeaveTrans.AppDay * LeaveTrans.Slmode) ELSE 0 END) AS creditDays");
                        sb.Append(" ,  LeaveTrans.UserAppType as UAttenType, 'Leave' AS reportType ");
                        sb.Append(" From LeaveTrans ");
                        sb.Append(" WHERE LeaveTrans.AppStatus = 'I' AND LeaveTrans.RefTransNo IS NULL  ");
                        sb.Append(" Union All   ");
                        // Separate credit rows for archived days with a nonzero Co_plus_credit,
                        // labelled 'CO+'.
                        sb.Append(" SELECT DailyAttenArchiveList.emp_code, DailyAttenArchiveList.Dt as frmDt, DailyAttenArchiveList.Dt as toDt, 'CO' as AttenType,  0 as consumedDays");
                        sb.Append(" ,  Co_plus_credit as creditDays,  'CO+' as UAttenType,  'Muster' AS reportType  ");
                        sb.Append(" From DailyAttenArchiveList ");
                        sb.Append(" where Co_plus_credit <> 0   ");

                        sb.Append(" ) ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // One try guards the whole Oracle CREATE VIEW. If it fails, the view stays
                        // dropped.
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); }
                        catch { }
                        #endregion Leave Register Modification ------------------->


                        #region 11.19 -------------
                        sb.Clear();
                        // Keeps only the lowest-ID 'do_resign' row in module 3 before the
                        // existence check. With IDs 15, 22 and 30, only 15 survives.
                        sb.Append(" Delete from controlmast where controlname='do_resign' and Moduleid=3 And ControlID Not In (select Min(ControlID) from controlmast where controlname='do_resign' and Moduleid=3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        // After the cleanup, the lookup returns zero rows or one, and the insert
                        // runs only for zero.
                        sb.Append(" select ControlID from controlmast where controlname='do_resign' and Moduleid=3 ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable(); dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno, AtRow,AtCol) ");
                                sb.Append(" values ( (select max(controlid) from controlmast where Moduleid=3) + 1 ,3,'do_resign','Last Working Date',2,1, ");
                                sb.Append(" (select max(orderno) from controlmast where Moduleid=3) + 1, (select (max(AtRow) + 1) from controlmast where Moduleid = 3), 2 ) ");
                                mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                                try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                            }
                        }
                        catch { }
                        #endregion 11.19 


                        #region [26-Dec-2017](Tk#8157) API Integration for Exit Interview in Request Authorisation --------------------------
                        sb.Clear();
                        // Oracle form of the exit-interview comment column.
                        sb.Append(" alter table  EmpExitReq  Add EIComments  varchar2(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ---------------------------------------------------------------------------------------------------------------


                        #region 11.57 Letter Authorizer [Manager] ---------------
                        sb.Clear();
                        // Flag column typed Number(3), with no default.
                        sb.Append(" ALTER TABLE LetterInfo ADD IsWebPublish Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion 11.57 ---------------


                        #region GEOLOCATION ---------
                        sb.Clear();
                        // MODIFY redefines OrgLocation as varchar2(255) on every run.
                        sb.Append(" alter table  VisiterLog Modify OrgLocation varchar2(255) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion ------------

                        #region Time Bound Ratings - <Past Appraisal> [19-Oct-2018] -----------
                        sb.Clear();
                        // Number(15,4) keeps fractional year counts, matching the money type in
                        // the T-SQL branch.
                        sb.Append(" alter table PastAppraisalInfo add NoofYear Number(15,4)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion -------------------

                        #region Performance FeedBack Browser [07-Dec-2018] -----------
                        sb.Clear();
                        // Oracle version of the feedback flag.
                        sb.Append(" alter table PMSWebSetUp add  ShowFeedback Number(3) ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion -------------------

                        #region Task#8690(v29.1)[19-Feb-2019]_PMS --------------
                        sb.Clear();
                        // The six ShowKPI flags are added before the backfill updates that follow
                        // the view.
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIHODLevel1Rating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIHODLevel2Rating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIHODLevel3Rating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIHODLevel4Rating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIHODLevel5Rating Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear();
                        sb.Append("  Alter Table PMSWebSetUp Add ShowKPIAverageScore Number(3)  ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8690(v29.1)[19-Feb-2019]_PMS --------------


                        #region Task#8690(v29.1)[19-feb-2019]_PMS -Apprisal Report [16-May-2019] --------------
                        sb.Clear();
                        // Drops the appraisal-stage view ahead of its recreation. A missing view
                        // is ignored.
                        sb.Append(" drop view ApprWiseMxStage ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }


                        sb.Clear();
                        // The same grouping and MAX(w_Stage) definition as in the T-SQL branch.
                        // Stages 2 and 4 for one approver and employee pair in a module give a
                        // single row with w_Stage 4.
                        sb.Append(" create view ApprWiseMxStage as ( ");
                        sb.Append(" SELECT max(WorkFlow_Rule.w_Stage) w_Stage, WorkFlow_Rule.WorkModule_ID, ");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, WorkFlow_EmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo  ");
                        sb.Append(" Where WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id  ");
                        sb.Append(" group by WorkFlow_Rule.WorkModule_ID,  ");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code,  WorkFlow_EmpInfo.emp_code ");
                        sb.Append(" ) ");

                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        // Sets the new flags' NULLs to 0. The updates depend on the ADDs above
                        // having run.
                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel1Rating  = 0 Where ShowKPIHODLevel1Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel2Rating  = 0 Where ShowKPIHODLevel2Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel3Rating  = 0 Where ShowKPIHODLevel3Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel4Rating  = 0 Where ShowKPIHODLevel4Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIHODLevel5Rating  = 0 Where ShowKPIHODLevel5Rating Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }

                        sb.Clear(); sb.Append(" Update PMSWebSetup Set ShowKPIAverageScore  = 0 Where ShowKPIAverageScore Is Null ");
                        mCmd1.CommandText = sb.ToString(); mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion Task#8690(v29.1) [19-feb-2019]--------------


                        #region 12.3 Log Reports
                        sb.Clear();
                        // Oracle version of the log table, with no trailing comma. LogDate uses
                        // date, which in Oracle also stores the time of day. A rerun fails on the
                        // existing table and is ignored.
                        sb.Append(" Create Table UserRecWebLog ( ");
                        sb.Append(" SrId Number(10) Null,  ");
                        sb.Append(" LogDesc\tvarchar2(255) Null, ");
                        sb.Append(" LogDate\tdate Null ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try { objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters); } catch { }
                        #endregion 12.3 

                        #endregion
                        // Ends the Oracle branch. The steps after the switch are shared by all
                        // database types.
                        break;
                }

                #region UpgradeDbadminForGoogleAzureAD() --------
                // Runs for every database type, including one that matched no case. A false result
                // only clears str; the version record below is skipped as a result.
                if (!UpgradeDbadminForGoogleAzureAD())
                {
                    str = false;
                }
                #endregion

                // When the step above failed, the method returns -1 and leaves errMsg empty, as it
                // was set at the start. The caller cannot tell this case apart from others by its
                // message.
                if (str == false)
                {
                    return -1;
                }
                // Records str_version with menu_id. Only when it returns true does the method
                // report success. A failure here leaves the schema changes in place and returns
                // -1.
                if (UpdateUser_Info(str_version, menu_id))
                {
                    // Called only after the version record succeeds. The method returns 607
                    // whatever this call does, unless it throws, in which case the outer catch
                    // returns -1.
                    UpdateUser_InfoForAPI();
                    return upgraded_attServer;
                }
                else
                {
                    // The only fixed error text. It tells the caller that the schema steps ran but
                    // the new version could not be recorded.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }
            catch (Exception e)
            {
                // Handles exceptions from the validation, session access and post-switch calls.
                // Schema statement errors never reach this point, because each one was already
                // caught.
                errMsg = e.Message;
                return -1;
            }
        }
    }
}
