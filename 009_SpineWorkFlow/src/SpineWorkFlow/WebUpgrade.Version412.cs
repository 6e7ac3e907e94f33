/*
 * Brings a SQL Server or Oracle database to schema level 4.1.2 and then reports the step through
 * UpdateUser_Info. UpgradeWeb412 runs one long script for each database type. Both scripts follow
 * the same order: new columns, lookup tables and their seed rows, the asset-booking tables with
 * their keys, and rebuilt views. Every statement is written into the shared sb builder, copied
 * into the shared mCmd1 command and run through objDB, mostly inside its own try with an empty
 * catch, so a failing statement is skipped and the next one still runs. Seed rows are guarded by
 * existence queries. Schema changes depend on that error swallowing when the method is run again.
 */
using System;
using System.Data;
using System.Text;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns 412 on success and -1 on failure. errMsg is cleared at the start and is filled
        /// only when UpdateUser_Info returns false or an exception reaches the outer catch.
        /// Statements that fail inside their own try blocks leave nothing in errMsg and do not
        /// change the result, so a return of 412 does not mean that every statement ran. The ref
        /// parameter is assigned on every path, so callers always get either an empty string or a
        /// message.
        /// </summary>
        public int UpgradeWeb412(ref string errMsg)
        {
            try
            {
                // The version string drives both the numeric return value and the first argument
                // to UpdateUser_Info at the end, so editing it changes both at once.
                String strVer = "4.1.2";
                // Removing the dots and parsing gives the numeric result: "4.1.2" becomes "412",
                // which converts to 412. Text that does not parse as an integer after the dots are
                // removed would throw here, land in the outer catch and return -1 before any
                // statement runs.
                int returnVal = Convert.ToInt32(strVer.Replace(".", ""));
                // Passed unchanged to UpdateUser_Info together with strVer. Nothing else in this
                // method reads it.
                int int_Code = 4129;
                errMsg = string.Empty;
                // GetCommand sets up mCmd1 through the ref argument before any statement is built.
                // After that, mCmd1 only carries data: each step writes CommandText, clears
                // Parameters and hands both to objDB. No step ever adds a parameter, so every
                // value in this script is a literal inside the SQL text.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // sb, mCmd1, dt and objDB are not declared in this method, so they are state
                // shared with the rest of the class. This method replaces sb, and it overwrites
                // mCmd1's text and dt at every step without restoring them afterwards, so callers
                // should not expect them to keep earlier contents.
                sb = new StringBuilder();

                // Database update scripts will come here
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    //SQL 2000 & SQL 2005
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                        // Only the SqlServer and Oracle values have cases. For any other database
                        // type no statement runs, and control goes straight to the version update,
                        // which can still report success. Inside each case the order matters: a
                        // table must exist before its keys are added, and a primary key must exist
                        // before a foreign key can reference it.
                        sb.Clear();
                        sb.Append(" alter table InterviewMaster add InterViewLocation nvarchar(255) ");
                        // Every step repeats the same pattern: Clear the builder, Append the SQL,
                        // copy it into CommandText, clear any parameters left over, then execute
                        // inside a try whose empty catch discards the error. Adding a column that
                        // already exists fails in the database, and that failure is discarded
                        // here. This is what lets the method run again over a database that
                        // already has these changes.
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Reusing sb with Clear before each Append matters: without the Clear, the
                        // new statement would be appended to the text of the previous one and sent
                        // as a single command.
                        sb.Clear();
                        // IsVisible gets no default, so existing CompPolicyDocs rows hold NULL in
                        // it until something sets the column. The Oracle script adds it as
                        // Number(3).
                        sb.Append(" alter table CompPolicyDocs add IsVisible tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The next two blocks each add one home-page tile to webnewsetup, but only
                        // when no row with that TopicName and setuptype 'HomePage' exists, so
                        // running the method again does not add a duplicate tile. The existence
                        // query selects every column, but only its row count is used.
                        sb.Clear();
                        sb.Append(" SELECT * FROM webnewsetup WHERE TopicName='PendingApprovals' ");
                        sb.Append(" AND setuptype='HomePage' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            // getDataTable takes the result of ExecDataSet and yields the table
                            // stored in dt. The test below treats a null table the same as an
                            // empty one, so in both cases the tile is treated as missing and gets
                            // placed.
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Measures the current layout as three aggregate rows joined with
                                // UNION ALL. Each branch is an aggregate with no GROUP BY, so the
                                // result always has exactly three rows. The code reads them by
                                // index in branch order. Column names come from the first branch,
                                // so every value is read as ColCount, even though the second
                                // branch aliases its value MaxCol.
                                sb.Append(" select 'NoOfCol' NoOfCol, count(*) ColCount from webnewsetup ");
                                // Row 0 holds the number of visible tiles whose RowPos equals the
                                // highest RowPos among visible tiles, which is the number of tiles
                                // in the last visible row.
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                sb.Append(" union all");
                                // Row 1 holds the highest ColPos over the whole table, hidden
                                // tiles included. The branch below uses it as the number of
                                // columns a row can hold.
                                sb.Append(" select 'ColPos' ColPos ,max(ColPos) MaxCol from webnewsetup ");
                                sb.Append(" union all");
                                // Row 2 holds the total span of the tiles in the last visible row,
                                // with a Colspan of 0 counted as 1. When the table has no visible
                                // tiles, this sum is NULL. Convert.ToInt32 then throws on it in
                                // the test below, and the surrounding catch ends the block without
                                // inserting anything.
                                sb.Append(" select 'Colspan' Colspan,sum(case when Colspan=0 then 1 else Colspan end) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                dt = new DataTable();
                                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                // Always true for the three-row result above. The indexing of rows
                                // 0 to 2 in the next test relies on that.
                                if (dt.Rows.Count > 0)
                                {
                                    // The tile joins the last row only when that row's total span
                                    // is exactly 1 and the row holds fewer tiles than the highest
                                    // column in the table. Example: one visible tile with Colspan
                                    // 0 in the last row and a highest ColPos of 3 gives row 2 = 1
                                    // and 1 < 3, so the new tile goes beside it at column 2. Two
                                    // tiles in that row give a span of 2, so the else branch
                                    // starts a new row.
                                    if (Convert.ToInt32(dt.Rows[2]["ColCount"]) == 1 && Convert.ToInt32(dt.Rows[0]["ColCount"])
                                        < Convert.ToInt32(dt.Rows[1]["ColCount"]))
                                    {
                                        // The insert is built in three pieces because its ColPos
                                        // value is computed in C# and has to be appended between
                                        // the fixed literal values and the RowPos subquery.
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'PendingApprovals', 'Pending Approval Count List', 300, 25, ");
                                        // ColPos is one past the number of tiles already in the
                                        // last row: in the example above, 1 + 1 = 2. Append with
                                        // an int writes the number as digits, so the result stays
                                        // valid SQL.
                                        sb.Append(Convert.ToInt32(dt.Rows[0]["ColCount"]) + 1);
                                        // RowPos is the highest RowPos over the whole table,
                                        // hidden tiles included, so the tile is placed in that
                                        // row. RowSpan and colSpan are 0, and IsVisible is 1, so
                                        // the new tile counts as visible in any layout query that
                                        // runs after it.
                                        sb.Append(" ,(select max(RowPos) from webnewsetup), 0, 0, 1, '#6d83c1', 'd13') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        sb.Clear();
                                        // Otherwise the tile starts a new row at ColPos 1, with
                                        // RowPos one above the highest in the table. An empty
                                        // table never gets here, because the NULL span check above
                                        // throws first.
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'PendingApprovals', 'Pending Approval Count List', 300, 25, 1, 
                                                    (select max(RowPos) + 1 from webnewsetup), 0, 0, 1, '#6d83c1', 'd13') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }

                            }
                        }
                        catch (Exception) { }

                        // Uses the same existence check and placement rule as the
                        // pending-approvals tile, for the 'WorkAnniversary' topic with its own
                        // title, colour and DivId. This block runs after that insert, so its
                        // layout query already counts the pending-approvals tile. If that tile
                        // joined a one-tile last row, the span there is now 2, and this tile
                        // starts a new row.
                        sb.Clear();
                        sb.Append(" SELECT * FROM webnewsetup WHERE TopicName='WorkAnniversary' ");
                        sb.Append(" AND setuptype='HomePage' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // As above, a null table and an empty table both count as "tile
                            // missing", so placement goes ahead in either case.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // This is the same three-row measurement as before, run again so
                                // that it sees the table as it is after the previous tile's
                                // insert.
                                sb.Append(" select 'NoOfCol' NoOfCol, count(*) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                sb.Append(" union all");
                                sb.Append(" select 'ColPos' ColPos ,max(ColPos) MaxCol from webnewsetup ");
                                sb.Append(" union all");
                                sb.Append(" select 'Colspan' Colspan,sum(case when Colspan=0 then 1 else Colspan end) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                dt = new DataTable();
                                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                if (dt.Rows.Count > 0)
                                {
                                    // Evaluated on the fresh measurement with the same rule: span
                                    // exactly 1 and fewer tiles than the highest column means the
                                    // tile joins the last row, otherwise it starts a new one.
                                    if (Convert.ToInt32(dt.Rows[2]["ColCount"]) == 1 && Convert.ToInt32(dt.Rows[0]["ColCount"])
                                        < Convert.ToInt32(dt.Rows[1]["ColCount"]))
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'WorkAnniversary', 'Work Anniversary', 300, 25, ");
                                        // ColPos is again the count of tiles in the last visible
                                        // row plus one.
                                        sb.Append(Convert.ToInt32(dt.Rows[0]["ColCount"]) + 1);
                                        sb.Append(" ,(select max(RowPos) from webnewsetup), 0, 0, 1, '#53bb95', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'WorkAnniversary', 'Work Anniversary', 300, 25, 1, 
                                                    (select max(RowPos) +1 from webnewsetup), 0, 0, 1, '#53bb95', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }

                        // Type is added with no default, so every existing LeaveReasons row starts
                        // with NULL. The next step fills it for one module only.
                        sb.Clear();
                        sb.Append(" alter table LeaveReasons add Type char(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Only rows with WorkModule_ID 1 and no Type yet are set to 'L'. The "is
                        // null" filter keeps a later run from overwriting any Type that has since
                        // been given another value. Rows for other modules keep NULL. If the
                        // column could not be added, this update fails too and the catch drops the
                        // error.
                        sb.Clear();
                        sb.Append(" update LeaveReasons set Type='L' where WorkModule_ID=1  and Type is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Creates the candidate-status lookup with two columns. The seed inserts
                        // below list no column names, so they depend on this order: id first, then
                        // text. When the table already exists the create fails, and the catch
                        // skips it.
                        sb.Clear();
                        sb.Append(@" create table dbo.CandidateStatusMast
                                    (
                                        CandidateStatusID int, 
                                        CandidateStatus nvarchar(100)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The key must be in place before CandidateMaster's foreign key is added
                        // further down, because a foreign key can only reference a primary or
                        // unique key.
                        sb.Clear();
                        sb.Append(@" Alter Table CandidateStatusMast Add Constraint pk_CandidateStatusMast 
                                    Primary Key(CandidateStatusID) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Each status is seeded only when no row carries that text, so a later run
                        // adds nothing. Only the row count is checked, never the id held by an
                        // existing row.
                        sb.Clear();
                        sb.Append(@" select CandidateStatusID, CandidateStatus from CandidateStatusMast 
                                    where CandidateStatus='Shortlisted' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // The ids are fixed: 1 for Shortlisted and 2 for On Hold. If the
                                // text is missing but the id is already used by a row with other
                                // text, the insert is rejected once the primary key exists, the
                                // catch drops the error, and the status stays unseeded.
                                sb.Append(" insert into CandidateStatusMast values(1,'Shortlisted') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        // Same check-then-insert for 'On Hold', which gets id 2.
                        sb.Clear();
                        sb.Append(@" select CandidateStatusID, CandidateStatus from CandidateStatusMast 
                                    where CandidateStatus='On Hold' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into CandidateStatusMast values(2,'On Hold') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        // The column is nullable and has no default, so existing candidates keep
                        // NULL. The foreign key added next allows NULL.
                        sb.Clear();
                        sb.Append(@" alter table CandidateMaster add CandidateStatusID int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Adding this foreign key needs both the new column and
                        // CandidateStatusMast's primary key. If either of those steps failed, this
                        // one fails as well and is skipped silently. Once the key exists,
                        // CandidateStatusID must be NULL or one of the seeded ids.
                        sb.Clear();
                        sb.Append(@" Alter Table CandidateMaster add Constraint fk_CandidateMaster_CanStatusID foreign key (CandidateStatusID) 
                                    references CandidateStatusMast(CandidateStatusID) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Adds a supervisor flag to teamtrans with no default, so existing rows
                        // hold NULL. The Oracle script uses Number(3) for it.
                        sb.Clear();
                        sb.Append(@" alter table teamtrans add Team_IsSupervisor tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Adds the ShowActiveProject timesheet setting only where the
                        // TSSysTimeForFilling setting is 'Y' and the new setting does not exist
                        // yet. Unlike the other lookups, dt is used here without a null test, so a
                        // null table throws inside the try and the catch skips the whole block.
                        sb.Clear();
                        sb.Append(" select SetupValue from usersetup where setuptype='TSSysTimeForFilling' ");
                        sb.Append(" and DisplayValue='TsheetWebSetUp' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // When no TSSysTimeForFilling row exists, nothing is inserted: the new
                            // setting is added only when the old one is present and set to 'Y'.
                            if (dt.Rows.Count > 0)
                            {
                                // Only the first matching row is read, so if several
                                // TSSysTimeForFilling rows exist, their order decides the outcome.
                                // Any value other than exactly "Y", NULL included, leaves the new
                                // setting absent.
                                if (Convert.ToString(dt.Rows[0]["SetupValue"]) == "Y")
                                {
                                    // The second query is not inside a try of its own. If it
                                    // throws, the outer catch of this block skips the insert, and
                                    // the script moves on.
                                    sb.Clear();
                                    sb.Append(" select SetupValue from usersetup where setuptype='ShowActiveProject' ");
                                    sb.Append(" and DisplayValue='TsheetWebSetUp' ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    dt = new DataTable();
                                    dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                    // dt is reused for the second query and replaces the first
                                    // result. Only the row count matters here.
                                    if (dt.Rows.Count == 0)
                                    {
                                        sb.Clear();
                                        // The insert uses the same DisplayValue, 'TsheetWebSetUp',
                                        // that both lookups filter on, so the next run finds this
                                        // row and skips the insert.
                                        sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                        sb.Append(@" values('ShowActiveProject','Y','TsheetWebSetUp') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }

                        // Creates a table holding an employee code, a datetime and five integer
                        // mail_sent_ columns. No key or constraint is added for it, so nothing in
                        // this method prevents duplicate emp_code and dt pairs.
                        sb.Clear();
                        sb.Append(@" Create Table dbo.AttenNotification
                                    (
                                    emp_code int, 
                                    dt datetime, 
                                    mail_sent_latetime int,
                                    mail_sent_earlygoing_today int,
                                    mail_sent_earlygoing_yday int,
                                    mail_sent_nopunch_yday int,
                                    mail_sent_nopunch_xday int
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The eight blood-group values are seeded only when
                        // PersonalDetail/BloodGroup has no rows at all. If even one exists, none
                        // are added, so a partial set is never completed by a later run.
                        sb.Clear();
                        sb.Append(@" SELECT ItemText, ItemVal FROM ConstMast 
                                    WHERE TabName='PersonalDetail' AND FieldName='BloodGroup' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // Treats a null table the same as an empty one, so seeding goes ahead
                            // when the lookup could not be read.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // These inserts list no columns, so they depend on constmast's
                                // column order. The same text goes into both the item text and the
                                // item value. Each insert has its own try, so one failure does not
                                // stop the other seven.
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','A+ve','A+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','B+ve','B+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','A-ve','A-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','B-ve','B-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','AB-ve','AB-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','AB+ve','AB+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','O-ve','O-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','O+ve','O+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // In SQL Server this single ALTER adds all three columns as one statement,
                        // so if any one of them already exists the whole statement fails and none
                        // of the three is added. The Oracle script issues them one at a time.
                        sb.Append(@" Alter Table MonthlyAtten Add GradeId INT, BranchId INT, DeptId INT ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The BK_ tables are created bare, and their keys are added afterwards in
                        // a separate series of ALTER statements. Id columns that later get a
                        // primary key are declared not null, because SQL Server requires that of a
                        // column before a primary key can be put on it.
                        sb.Append(@" create table dbo.BK_Group
                                    (
                                    BK_GroupId int not null, 
                                    BK_GroupName nvarchar(50), 
                                    BK_GroupDesc nvarchar(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Category heads form the top level of the asset hierarchy. BK_FreeAssets
                        // joins through here to report each asset's head name.
                        sb.Append(@" create table dbo.BK_AssetsCategoryHead
                                    (
                                    AssetsCategoryHeadId int not null, 
                                    AssetsCategoryHeadName nvarchar(50), 
                                    AssetsCategoryHeadDesc nvarchar(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // AssetsCategoryHeadId links each category to its head. The foreign key
                        // for that link is added only after both tables have primary keys.
                        sb.Append(@" create table dbo.BK_AssetsCategory
                                    (
                                    AssetsCategoryId int not null, 
                                    AssetsCategoryHeadId int, 
                                    AssetsCategoryName nvarchar(50), 
                                    AssetsCategoryDesc nvarchar(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Pairs categories with groups. It gets only a unique constraint on the
                        // pair, with no primary key, so each category-and-group pair can appear
                        // once.
                        sb.Clear();
                        sb.Append(@" create table dbo.BK_AssetsCategoryTrans
                                    (
                                    AssetsCategoryId int, 
                                    BK_GroupId int
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Each asset belongs to one category through AssetsCategoryId. No foreign
                        // key is added on that link here, only a unique key over category and
                        // name.
                        sb.Append(@" create table dbo.BK_AssetsMaster
                                    (
                                    BK_AssetsId int not null, 
                                    AssetsCategoryId int, 
                                    BK_AssetsName nvarchar(50), 
                                    BK_AssetsDesc nvarchar(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Each slot belongs to an asset through BK_AssetsId and carries its own
                        // from and to times. BK_FreeAssets below reaches assets from availability
                        // rows through this column.
                        sb.Clear();
                        sb.Append(@" create table dbo.BK_AssetsSlots
                                    (
                                    BK_AssetsSlotId int not null, 
                                    BK_AssetsId int, 
                                    BK_PeriodTypeMode tinyint, 
                                    BK_FromTime datetime, 
                                    BK_ToTime datetime, 
                                    BK_slotRemark nvarchar(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Holds booking rows keyed by BK_id, with booker and approver codes and
                        // dates and a one-character approval status. A unique key added later
                        // allows only one row per slot and date.
                        sb.Clear();
                        sb.Append(@" create table dbo.BK_AssetsAvailability
                                    (
                                    BK_id int not null, 
                                    BK_AssetsSlotId int, 
                                    BK_date datetime, 
                                    BK_Isavailable tinyint, 
                                    BK_Remark nvarchar(255), 
                                    BK_emp_code int, 
                                    BK_BookedDate datetime, 
                                    BK_Apr_emp_code int, 
                                    BK_ApprovedDate datetime, 
                                    BK_AprRemark nvarchar(255), 
                                    BK_ApproveStatus nvarchar(1)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Has the same columns as BK_AssetsAvailability except that BK_Status, two
                        // characters wide, takes the place of BK_ApproveStatus. No keys are added,
                        // so it can hold many rows with the same BK_id.
                        sb.Clear();
                        sb.Append(@" Create Table dbo.BK_AssetsHistory
                                    (
                                    BK_id  int, 
                                    BK_AssetsSlotId  int, 
                                    BK_date  datetime, 
                                    BK_Isavailable  tinyint, 
                                    BK_Remark  nvarchar(255), 
                                    BK_emp_code  int, 
                                    BK_BookedDate  datetime, 
                                    BK_Apr_emp_code  int, 
                                    BK_ApprovedDate  datetime, 
                                    BK_AprRemark  nvarchar(255), 
                                    BK_Status  nvarchar(2)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Keys come after table creation because an ALTER on a missing table would
                        // fail. Each constraint has its own try, so on a later run a constraint
                        // that already exists fails alone and skips only itself.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_Group Add Constraint pk_BK_Group 
                                    Primary Key(BK_GroupId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // BK_GroupName must be unique. SQL Server still accepts a single row with
                        // a NULL name under this constraint.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_Group Add Constraint uk_BK_Group  
                                    Unique (BK_GroupName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The category-head key has to exist before BK_AssetsCategory's foreign
                        // key further down can reference it.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategoryHead Add Constraint pk_BK_AssetsCategoryHead 
                                    Primary Key(AssetsCategoryHeadId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategoryHead Add Constraint uk_BK_AssetsCategoryHead 
                                    Unique (AssetsCategoryHeadName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The category key is added before the head foreign key and before
                        // BK_AssetsCategoryTrans's unique key, and neither of those depends on it.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategory Add Constraint pk_BK_AssetsCategory 
                                    Primary Key(AssetsCategoryId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // This foreign key needs BK_AssetsCategoryHead's primary key from the
                        // earlier step. After it is added, every non-NULL AssetsCategoryHeadId
                        // must match an existing head.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategory add Constraint fk_BK_AssetsCategoryHead foreign key (AssetsCategoryHeadId) 
                                    references BK_AssetsCategoryHead(AssetsCategoryHeadId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Category names must be unique across all heads, not just within one
                        // head.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategory Add Constraint uk_BK_AssetsCategory 
                                    Unique (AssetsCategoryName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategoryTrans add Constraint uk_BK_AssetsCategoryTrans 
                                    Unique(AssetsCategoryId,BK_GroupId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The asset key makes BK_AssetsId unique. BK_AssetsSlots and
                        // BK_AssetsDateRange refer to assets by this id.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsMaster Add Constraint pk_BK_AssetsMaster 
                                    Primary Key(BK_AssetsId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Asset names are unique only within a category, so two categories may
                        // each contain an asset with the same name.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsMaster Add Constraint uk_BK_AssetsMaster 
                                    Unique (AssetsCategoryId,BK_AssetsName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // The slot key makes BK_AssetsSlotId unique. The availability rows and the
                        // BK_FreeAssets join both refer to slots by this id.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsSlots Add Constraint pk_BK_AssetsSlots 
                                    Primary Key(BK_AssetsSlotId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // BK_id identifies a booking row. The unique key that follows additionally
                        // allows only one row per slot and date, so the database rejects a second
                        // booking for the same slot on the same day.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsAvailability Add Constraint pk_BK_AssetsAvailability 
                                    Primary Key(BK_id) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsAvailability Add Constraint uk_BK_AssetsAvailability 
                                    Unique (BK_AssetsSlotId,BK_date) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The column is nullable, so existing logins start without a booking
                        // group.
                        sb.Append(@" alter table EmpUserLogin add BK_GroupId int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        sb.Clear();
                        // ReqTime is added as datetime here and as date in Oracle. Oracle's date
                        // type also stores a time of day.
                        sb.Append(@" Alter table HElpDeskquery Add ReqTime Datetime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Registers module 25 with IsWorkflow 1 and IsQAS 0. Unlike the seed rows
                        // above, no existence check runs first, so what a later run does depends
                        // on WorkModule_Mast's keys. Any error is dropped by the catch.
                        sb.Append(@" Insert into WorkModule_Mast (WorkModule_ID,WorkModule_Name,IsWorkflow,IsQAS) 
                                    Values (25,'Assets Booking',1,0) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Views are rebuilt by dropping and then creating them, because CREATE
                        // VIEW fails when the view already exists. On a database without the view
                        // the drop fails and is ignored, and the create still runs.
                        sb.Append(" DROP VIEW dbo.ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Joins three sources per employee with UNION ALL. Travel claims with
                        // ClaimType 0 and ApproveFlag 'A' give expense amounts with OrderType 1.
                        // Payments of type 'P' give paid amounts, and type 'R' gives expense
                        // amounts, both with OrderType 0. Every branch fills the other amount with
                        // 0 so the columns line up. The column names come from the first branch.
                        sb.Append(@" CREATE VIEW dbo.ExpensePaymentView as (  
                                    SELECT Emp_Code, AprroveDate as ExpDate,TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType 
                                    FROM TravelExpenseMast  Where ClaimType=0 and ApproveFlag='A' 
                                    UNION ALL 
                                    SELECT Emp_Code,ExPaymentDate as ExpDate,0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType 
                                    FROM ExpensePayment  Where ExPaymentType='P' 
                                    UNION ALL 
                                    SELECT Emp_Code, ExPaymentDate as ExpDate, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType 
                                    FROM ExpensePayment WHERE ExPaymentType='R' 
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Pairs every asset with every date in BK_AssetsDates. DISTINCT collapses
                        // repeated pairs when a date is listed more than once. With 3 assets and
                        // 30 distinct dates, the view has 90 rows.
                        sb.Append(@" CREATE VIEW dbo.BK_AssetsDateRange 
                                    As 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsDates.BK_AssetsDate 
                                    FROM BK_AssetsMaster  
                                    CROSS JOIN BK_AssetsDates ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // A single-column list of dates. Its contents decide which days
                        // BK_AssetsDateRange and BK_FreeAssets cover, and this method adds no
                        // dates to it.
                        sb.Append(@" Create Table dbo.BK_AssetsDates
                                    (
                                    BK_AssetsDate Date
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Lists each asset and date pair with its category and head, minus the
                        // pairs that have a BK_AssetsAvailability row on that date for any slot of
                        // that asset. EXCEPT compares whole rows and removes duplicates, so one
                        // such row for any slot takes the asset off the list for the whole date.
                        // The inner joins leave out assets with no matching category or head.
                        sb.Append(@" CREATE VIEW dbo.BK_FreeAssets 
                                    AS 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsCategoryHead.AssetsCategoryHeadId, BK_AssetsCategory.AssetsCategoryId, 
                                    AssetsCategoryHeadName, AssetsCategoryName, BK_AssetsDate,BK_AssetsMaster.BK_AssetsName 
                                    FROM BK_AssetsDateRange 
                                    INNER JOIN BK_AssetsMaster ON BK_AssetsMaster.BK_AssetsId = BK_AssetsDateRange.BK_AssetsId 
                                    INNER JOIN BK_AssetsCategory ON BK_AssetsCategory.AssetsCategoryId = BK_AssetsMaster.AssetsCategoryId 
                                    INNER JOIN BK_AssetsCategoryHead ON BK_AssetsCategoryHead.AssetsCategoryHeadId = BK_AssetsCategory.AssetsCategoryHeadId 
                                    EXCEPT 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsCategoryHead.AssetsCategoryHeadId,BK_AssetsCategory.AssetsCategoryId, 
                                    AssetsCategoryHeadName,AssetsCategoryName, BK_AssetsDate,BK_AssetsMaster.BK_AssetsName 
                                    FROM BK_AssetsAvailability 
                                    INNER JOIN BK_AssetsDateRange ON BK_AssetsAvailability.BK_date  = BK_AssetsDateRange.BK_AssetsDate 
                                    INNER JOIN BK_AssetsSlots ON  BK_AssetsAvailability.BK_AssetsSlotId  = BK_AssetsSlots.BK_AssetsSlotId  
                                    AND BK_AssetsSlots.bk_assetsid = BK_AssetsDateRange.bk_assetsid  
                                    INNER JOIN BK_AssetsMaster ON BK_AssetsMaster.BK_AssetsId = BK_AssetsDateRange.BK_AssetsId 
                                    INNER JOIN BK_AssetsCategory ON BK_AssetsCategory.AssetsCategoryId = BK_AssetsMaster.AssetsCategoryId 
                                    INNER JOIN BK_AssetsCategoryHead ON BK_AssetsCategoryHead.AssetsCategoryHeadId = BK_AssetsCategory.AssetsCategoryHeadId ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // PayslipAllow, PayslipDed and PayslipVar are rebuilt the same way, with a
                        // drop followed by a create. Part of each create's text comes from
                        // GetColForSql and GetColForSql_ZERO, and those calls sit outside any
                        // inner try. An exception there leaves the switch after the drop has
                        // already run, skips all later steps and returns -1 from the outer catch.
                        sb.Append(" drop view dbo.PayslipAllow ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Stacks six SELECTs with UNION ALL. The first pair reads atten: one row
                        // per allowance column (col_code starting with 'a'), then one fixed
                        // 'Basic' row. The next pair reads suplimen matched on AdjustIn for
                        // suptype S or A, as InType 'A'. The last pair matches on PaidIn for
                        // suptype A only, as InType 'P'. Every branch must produce the same column
                        // count and order, the text inserted at run time included.
                        sb.Append(@" Create View dbo.PayslipAllow As (  
                        SELECT  atten.emp_code, col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, 
                        col_mast.loan_part, col_mast.taxable, col_mast.tax_percent, col_mast.round_to,  col_mast.ex_limit, 
                        col_mast.LoanInt, col_mast.ActualBasis, col_mast.AccountCode,col_mast.OppAccountCode, 
                        col_mast.p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // The text returned here is placed between the fixed leading columns and
                        // mnth_year. The join on gr_code with the 'a' filter yields one row per
                        // atten row per allowance column of its grade. For example, a grade with 4
                        // allowance columns gives 4 rows for each atten row, plus 1 Basic row from
                        // the next branch.
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType,PrintOrder as ColOrder, atten.gr_code,atten.br_code, 
                        atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID , 
                        atten.WebFlag  FROM atten INNER JOIN col_mast  ON atten.gr_code = col_mast.gr_code 
                        where left(col_code ,1)='a' 
                        Union All 
                        SELECT atten.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab, 1 as slip,0 as loan_part, 
                        1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit, 0 as LoanInt, 'N' as ActualBasis, 
                        'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // In the Basic branches, GetColForSql_ZERO fills the same position. It has
                        // to yield as many columns as GetColForSql does in the neighbouring
                        // branches, or creating the view fails on the UNION ALL.
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        // Basic rows take ColOrder 0, while allowance rows take PrintOrder from
                        // col_mast.
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype,  '' as InType,0 as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId, atten.desigid , atten.UnitId, atten.CategoryID, 
                        atten.groupID  ,atten.WebFlag  FROM atten 
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit,   col_mast.LoanInt,col_mast.ActualBasis, 
                        col_mast.AccountCode,   col_mast.OppAccountCode,col_mast.p_day ,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        // The supplementary branches join atten on both employee code and month,
                        // matching atten.mnth_year to suplimen.AdjustIn, and report AdjustIn as
                        // SalYear. A suplimen row with no atten row for that month adds nothing.
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.Adjustin as Salyear,Suplimen.suptype,Suplimen.supsubtype,  'A' as InType,PrintOrder as  ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID 
                        ,atten.WebFlag from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') 
                        and left(col_mast.col_code ,1)='a' 
                        Union All 
                        SELECT suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code, 
                        '' as f_slab,1 as slip,0 as loan_part, 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt, 
                        'N' as ActualBasis,  'basic' as AccountCode,'oppbasic' as  OppAccountCode,  0 as p_day,suplimen.new_basic,atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(@" , suplimen.Adjustin as Salyear,Suplimen.suptype,  Suplimen.supsubtype,'A' as InType,0 as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID 
                        ,atten.WebFlag  from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code =suplimen.emp_code)) 
                        where (suplimen.suptype='S' or suplimen.suptype='A') 
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt,  col_mast.ActualBasis , 
                        col_mast.AccountCode, col_mast.OppAccountCode,  col_mast.p_day,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        // The last two branches repeat the supplementary shapes but match on
                        // PaidIn and keep only suptype 'A'. So an 'A' row can appear twice in the
                        // view: once as InType 'A' under its AdjustIn month, and once as InType
                        // 'P' under its PaidIn month.
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.PaidIN as SalYear,Suplimen.suptype, Suplimen.supsubtype, 
                        'P' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId, 
                        atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast 
                        ON atten.gr_code = col_mast.gr_code  where suplimen.suptype='A'  and left(col_mast.col_code ,1)='a' 
                        Union All 
                        SELECT  Suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab,1 as slip,0 as loan_part, 
                        1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt,'N' as ActualBasis, 
                        'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day , Suplimen.new_basic, atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(@" ,Suplimen.PaidIN as Salyear,Suplimen.suptype,Suplimen.supsubtype, 
                        'P' as InType,0 as ColOrder ,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , 
                        atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag 
                        from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code =suplimen.emp_code)) 
                        where ( suplimen.suptype='A') 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(" drop view dbo.PayslipDed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // PayslipDed uses the allowance view's layout for col_code starting with
                        // 'd', but it has only three branches and no Basic rows, and it carries no
                        // new_basic column.
                        sb.Append(@" Create View dbo.PayslipDed As ( 
                        SELECT   Atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode, col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        // GetColForSql is called with 'd', the same prefix used in the row filter.
                        // The allowance and variable views pass 'a' and 'v' in the same way.
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType, PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID ,atten.WebFlag 
                        FROM atten INNER JOIN col_mast   ON atten.gr_code = col_mast.gr_code  where left(col_code ,1)='d' 
                        UNION ALL 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,   col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        // The AdjustIn branch takes suptype S or A. The PaidIn branch below takes
                        // only A, so the same pairing of InType 'A' and 'P' holds here as in the
                        // allowance view.
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.Adjustin as Salyear, Suplimen.suptype,  Suplimen.supsubtype, 
                        'A' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, 
                        atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where (Suplimen.suptype='S' or Suplimen.suptype='A')  and left(col_code ,1)='d' 
                        UNION ALL 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.PaidIN as SalYear, Suplimen.suptype, 
                        Suplimen.supsubtype, 'P' as InType , PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId, 
                        atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where Suplimen.suptype='A' and left(col_code ,1)='d' 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(" drop view dbo.PayslipVar ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // PayslipVar has the same three-branch shape for col_code starting with
                        // 'v': atten rows, suplimen rows on AdjustIn for suptype S or A, and
                        // suplimen rows on PaidIn for suptype A.
                        sb.Append(@" Create View dbo.PayslipVar As ( 
                        SELECT atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode, col_mast.OppAccountCode, col_mast.p_day,   atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType , PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  
                        ,atten.WebFlag  FROM atten INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where  left(col_code ,1)='v'  
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit,col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode,col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,Suplimen.Adjustin as Salyear, Suplimen.suptype,Suplimen.supsubtype, 'A' as InType , 
                        PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, 
                        atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen  
                        ON (atten.mnth_year = suplimen.AdjustIn)   AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') 
                        and left(col_code ,1)='v'   Union All  select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, 
                        col_mast.f_slab, col_mast.slip,col_mast.loan_part, col_mast.taxable,  col_mast.tax_percent,col_mast.round_to, 
                        col_mast.ex_limit,  col_mast.LoanInt, col_mast.ActualBasis,  col_mast.AccountCode , col_mast.OppAccountCode,  
                        col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" , suplimen.PaidIN as SalYear, Suplimen.suptype,Suplimen.supsubtype, 'P' as InType ,PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID   
                        ,atten.WebFlag   from  (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)    
                        AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where Suplimen.suptype='A' and left(col_code ,1)='v' 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // As with MonthlyAtten, the three empinfo columns are added in one
                        // statement here, so one existing column blocks all three. The Oracle
                        // script adds them separately.
                        sb.Append(@" alter table empinfo Add GradeId int, BranchId int, DeptId int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Only GradeId is added to reim_mas. It has no default, so existing rows
                        // hold NULL.
                        sb.Append(@" alter table reim_mas add GradeId int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The \t escape puts a tab between the column name and its type, and SQL
                        // treats it as ordinary whitespace. money is SQL Server's fixed-point type
                        // with four decimal places. Oracle gets Number(15,4).
                        sb.Append(" alter table compofftrans_cu add LateHrs\tmoney ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // decimal with no precision or scale holds whole numbers of up to 18
                        // digits in SQL Server. The backfill below writes 1 into it.
                        sb.Append(@" alter table SHIFTS add CoEnchReduceHrs_CU decimal ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // A one-character flag with no default, so existing shifts hold NULL in
                        // it.
                        sb.Append(@" alter table SHIFTS add CoEnchConsiderLateHrs_CU varchar(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Checks for any shift still lacking CoEnchReduceHrs_CU, which right after
                        // the column is added means every existing shift. Only the row count is
                        // used.
                        sb.Append(@" select CoEnchReduceHrs_CU from SHIFTS where CoEnchReduceHrs_CU is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                sb.Clear();
                                // The update has no WHERE clause, so once any NULL is found every
                                // shift gets 1, including shifts that already had a value.
                                sb.Append(@" update SHIFTS set CoEnchReduceHrs_CU=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // WaveOffCOHours_CU is another one-character column with no default.
                        sb.Append(@" alter table shifts add WaveOffCOHours_CU nvarchar(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        // Ends the SQL Server script. Statements that failed inside their own try
                        // blocks do not stop control from reaching the version update.
                        break;

                    // The Oracle script runs the same steps in nearly the same order. It uses
                    // varchar2, Number and date types, substr in place of left, MINUS in place of
                    // EXCEPT, and no dbo. prefix on object names.
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                        sb.Clear();
                        // varchar2(255) plays the role that nvarchar(255) plays in the SQL Server
                        // script. Failures are dropped in the same way.
                        sb.Append(@" alter table InterviewMaster add InterViewLocation varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" alter table CompPolicyDocs add IsVisible Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The two tile blocks use the same three-row layout measurement and the
                        // same branch rule as the SQL Server script.
                        sb.Append(" SELECT * FROM webnewsetup WHERE TopicName='PendingApprovals' ");
                        sb.Append(" AND setuptype='HomePage' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // A null or empty result again means the tile is missing and gets
                            // placed.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" select 'NoOfCol' NoOfCol, count(*) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                sb.Append(" union all");
                                sb.Append(" select 'ColPos' ColPos ,max(ColPos) MaxCol from webnewsetup ");
                                sb.Append(" union all");
                                sb.Append(" select 'Colspan' Colspan,sum(case when Colspan=0 then 1 else Colspan end) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                dt = new DataTable();
                                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                // The union of three aggregates always returns three rows in
                                // Oracle as well, so rows 0 to 2 can be read by index.
                                if (dt.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dt.Rows[2]["ColCount"]) == 1 && Convert.ToInt32(dt.Rows[0]["ColCount"])
                                        < Convert.ToInt32(dt.Rows[1]["ColCount"]))
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'PendingApprovals', 'Pending Approval Count List', 300, 25, ");
                                        sb.Append(Convert.ToInt32(dt.Rows[0]["ColCount"]) + 1);
                                        sb.Append(" ,(select max(RowPos) from webnewsetup), 0, 0, 1,'#6d83c1', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'PendingApprovals', 'Pending Approval Count List', 300, 25, 1,
                                                    (select max(RowPos) + 1 from webnewsetup),0, 0, 1, '#6d83c1', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }

                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(" SELECT * FROM webnewsetup WHERE TopicName='WorkAnniversary' ");
                        sb.Append(" AND setuptype='HomePage' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // The WorkAnniversary check runs after the pending-approvals insert,
                            // so its measurement sees that tile too.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" select 'NoOfCol' NoOfCol, count(*) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                sb.Append(" union all");
                                sb.Append(" select 'ColPos' ColPos ,max(ColPos) MaxCol from webnewsetup ");
                                sb.Append(" union all");
                                sb.Append(" select 'Colspan' Colspan,sum(case when Colspan=0 then 1 else Colspan end) ColCount from webnewsetup ");
                                sb.Append(" where rowpos= (select max(RowPos)  from webnewsetup where IsVisible=1) and IsVisible=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                dt = new DataTable();
                                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                if (dt.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dt.Rows[2]["ColCount"]) == 1 && Convert.ToInt32(dt.Rows[0]["ColCount"])
                                        < Convert.ToInt32(dt.Rows[1]["ColCount"]))
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos, 
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'WorkAnniversary', 'Work Anniversary', 300, 25, ");
                                        // ColPos is the count of tiles in the last visible row
                                        // plus one, appended as digits, the same as in the other
                                        // tile inserts.
                                        sb.Append(Convert.ToInt32(dt.Rows[0]["ColCount"]) + 1);
                                        sb.Append(" ,(select max(RowPos) + 1 from webnewsetup), 0, 0, 1, '#53bb95', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                    else
                                    {
                                        sb.Clear();
                                        sb.Append(@"insert into webnewsetup(SetupType, TopicName, TopicTitle, DivHeight, DivWidth, ColPos, RowPos,
                                                    RowSpan, colSpan, IsVisible, TitleBgColor, DivId) 
                                                    values('HomePage', 'WorkAnniversary', 'Work Anniversary', 300, 25, 1, 
                                                    (select max(RowPos) + 1 from webnewsetup), 0, 0, 1, '#53bb95', 'd14') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // LeaveReasons gets the same char(1) Type column, and the next step gives
                        // module 1 the same backfill of 'L' as in the SQL Server script.
                        sb.Append(" alter table LeaveReasons add Type char(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(" update LeaveReasons set Type='L' where WorkModule_ID=1  and Type is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same two-column layout as the SQL Server table, in Oracle types. The
                        // seed inserts below list no columns and rely on this order.
                        sb.Append(@" create table CandidateStatusMast
                                    (
                                        CandidateStatusID number(10) not null, 
                                        CandidateStatus Varchar2(100)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table CandidateStatusMast Add Constraint pk_CandidateStatusMast 
                                    Primary Key(CandidateStatusID) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The status text is lowercased before the comparison, so a row stored as
                        // 'SHORTLISTED' or 'shortlisted' also counts as present and blocks the
                        // seed insert.
                        sb.Append(@" select CandidateStatusID, CandidateStatus from CandidateStatusMast 
                                    where lower(CandidateStatus)='shortlisted' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into CandidateStatusMast values(1,'Shortlisted') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same case-insensitive check for 'On Hold', which is seeded with id 2.
                        sb.Append(@" select CandidateStatusID, CandidateStatus from CandidateStatusMast 
                                    where lower(CandidateStatus)='on hold' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into CandidateStatusMast values(2,'On Hold') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // number(10) matches the key column it references, so the foreign key
                        // added next can link the two.
                        sb.Append(@" alter table CandidateMaster add CandidateStatusID number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Needs both the new column and the primary key on CandidateStatusMast. If
                        // either is missing, the ALTER fails and the catch drops the error.
                        sb.Append(@" Alter Table CandidateMaster add Constraint fk_CandidateMaster_CanStatusID foreign key (CandidateStatusID) 
                                    references CandidateStatusMast(CandidateStatusID) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Number(3) plays the role that tinyint plays in the SQL Server script.
                        // Existing teamtrans rows hold NULL.
                        sb.Append(@" alter table teamtrans add Team_IsSupervisor Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same ShowActiveProject logic as in the SQL Server script, including
                        // reading only the first TSSysTimeForFilling row and having no null test
                        // on dt.
                        sb.Append(" select SetupValue from usersetup where setuptype='TSSysTimeForFilling' ");
                        sb.Append(" and DisplayValue='TsheetWebSetUp' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToString(dt.Rows[0]["SetupValue"]) == "Y")
                                {
                                    sb.Clear();
                                    sb.Append(" select SetupValue from usersetup where setuptype='ShowActiveProject' ");
                                    sb.Append(" and DisplayValue='TsheetWebSetUp' ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    dt = new DataTable();
                                    // dt is replaced by the second result, and only its row count
                                    // decides whether to insert.
                                    dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                    if (dt.Rows.Count == 0)
                                    {
                                        sb.Clear();
                                        sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                        sb.Append(@" values('ShowActiveProject','Y','TsheetWebSetUp') ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        try
                                        {
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The column named dt uses Oracle's date type, which keeps a time of day
                        // the way datetime does. The counters are number(10), and no key is added.
                        sb.Append(@" Create Table AttenNotification 
                                    (
                                        emp_code number(10), 
                                        dt date, 
                                        mail_sent_latetime number(10), 
                                        mail_sent_earlygoing_today number(10), 
                                        mail_sent_earlygoing_yday number(10), 
                                        mail_sent_nopunch_yday number(10), 
                                        mail_sent_nopunch_xday number(10)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Blood groups are seeded all or nothing, the same as in the SQL Server
                        // script: the eight inserts run only when none of the values exist.
                        sb.Append(" SELECT ItemText, ItemVal FROM ConstMast ");
                        sb.Append(" WHERE TabName='PersonalDetail' AND FieldName='BloodGroup' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','A+ve','A+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','B+ve','B+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','A-ve','A-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','B-ve','B-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','AB-ve','AB-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','AB+ve','AB+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','O-ve','O-ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }

                                sb.Clear();
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','O+ve','O+ve') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // MonthlyAtten's three columns are added by separate statements here, so a
                        // column that already exists fails on its own and the other two are still
                        // added.
                        sb.Append(@" Alter Table MonthlyAtten Add GradeId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table MonthlyAtten Add BranchId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table MonthlyAtten Add DeptId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The Oracle BK_ tables declare no not null on their id columns. Adding
                        // the primary key later makes those columns non-nullable in Oracle.
                        sb.Append(@" create table BK_Group
                                    (
                                    BK_GroupId number(10), 
                                    BK_GroupName Varchar2(50), 
                                    BK_GroupDesc Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" create table BK_AssetsCategoryHead
                                    (
                                    AssetsCategoryHeadId number(10), 
                                    AssetsCategoryHeadName Varchar2(50), 
                                    AssetsCategoryHeadDesc Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" create table BK_AssetsCategory
                                    (
                                    AssetsCategoryId number(10), 
                                    AssetsCategoryHeadId number(10), 
                                    AssetsCategoryName Varchar2(50), 
                                    AssetsCategoryDesc Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" create table BK_AssetsCategoryTrans
                                    (
                                    AssetsCategoryId number(10), 
                                    BK_GroupId number(10)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" create table BK_AssetsMaster
                                    (
                                    BK_AssetsId number(10), 
                                    AssetsCategoryId number(10), 
                                    BK_AssetsName Varchar2(50), 
                                    BK_AssetsDesc Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Oracle's date type keeps a time of day, so BK_FromTime and BK_ToTime can
                        // still hold times.
                        sb.Append(@" create table BK_AssetsSlots
                                    (
                                    BK_AssetsSlotId number(10), 
                                    BK_AssetsId number(10), 
                                    BK_PeriodTypeMode Number(3), 
                                    BK_FromTime date, 
                                    BK_ToTime date, 
                                    BK_slotRemark Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The status column is Varchar2(1), the same width as nvarchar(1) in the
                        // SQL Server table.
                        sb.Append(@" create table BK_AssetsAvailability
                                    (
                                    BK_id number(10), 
                                    BK_AssetsSlotId number(10), 
                                    BK_date date, 
                                    BK_Isavailable Number(3), 
                                    BK_Remark Varchar2(255), 
                                    BK_emp_code number(10), 
                                    BK_BookedDate date, 
                                    BK_Apr_emp_code number(10), 
                                    BK_ApprovedDate date, 
                                    BK_AprRemark Varchar2(255), 
                                    BK_ApproveStatus Varchar2(1)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Create Table BK_AssetsHistory
                                    (
                                    BK_id  number(10), 
                                    BK_AssetsSlotId  number(10), 
                                    BK_date  date, 
                                    BK_Isavailable   Number(3), 
                                    BK_Remark  Varchar2(255), 
                                    BK_emp_code  number(10), 
                                    BK_BookedDate  date, 
                                    BK_Apr_emp_code  number(10), 
                                    BK_ApprovedDate  date, 
                                    BK_AprRemark Varchar2(255), 
                                    BK_Status  Varchar2(255)
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_Group Add Constraint pk_BK_Group 
                                    Primary Key(BK_GroupId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        // Keys follow the same rule as in the SQL Server script: each table's
                        // primary key is added before anything that references it.
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategoryHead Add Constraint pk_BK_AssetsCategoryHead 
                                    Primary Key(AssetsCategoryHeadId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategoryHead Add Constraint uk_BK_AssetsCategoryHead 
                                    Unique (AssetsCategoryHeadName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategory Add Constraint pk_BK_AssetsCategory 
                                    Primary Key(AssetsCategoryId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // This foreign key succeeds only after BK_AssetsCategoryHead's primary key
                        // exists, because Oracle can reference only a primary or unique key.
                        sb.Append(@" Alter Table BK_AssetsCategory add Constraint fk_BK_AssetsCategoryHead foreign key (AssetsCategoryHeadId) 
                                    references BK_AssetsCategoryHead(AssetsCategoryHeadId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsCategory Add Constraint uk_BK_AssetsCategory 
                                    Unique (AssetsCategoryName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // A pair of category and group can appear only once in
                        // BK_AssetsCategoryTrans.
                        sb.Append(@" Alter Table BK_AssetsCategoryTrans add Constraint uk_BK_AssetsCategoryTrans 
                                    Unique(AssetsCategoryId,BK_GroupId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsMaster Add Constraint pk_BK_AssetsMaster 
                                    Primary Key(BK_AssetsId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsMaster Add Constraint uk_BK_AssetsMaster 
                                    Unique (AssetsCategoryId,BK_AssetsName) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsSlots Add Constraint pk_BK_AssetsSlots 
                                    Primary Key(BK_AssetsSlotId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // BK_id becomes the key of the availability rows. The unique key that
                        // follows allows one row per slot and date.
                        sb.Append(@" Alter Table BK_AssetsAvailability Add Constraint pk_BK_AssetsAvailability 
                                    Primary Key(BK_id) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Alter Table BK_AssetsAvailability Add Constraint uk_BK_AssetsAvailability 
                                    Unique (BK_AssetsSlotId,BK_date) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The column is nullable, so existing logins start without a booking
                        // group.
                        sb.Append(@" alter table EmpUserLogin add BK_GroupId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        sb.Clear();
                        sb.Append(@" Alter table HElpDeskquery Add ReqTime date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" Insert into WorkModule_Mast (WorkModule_ID,WorkModule_Name,IsWorkflow,IsQAS) 
                                    Values (25,'Assets Booking',1,0) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // ExpensePaymentView is rebuilt with the same drop followed by create, and
                        // the same three-branch union, without the dbo. prefix.
                        sb.Append(" DROP VIEW ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" CREATE VIEW ExpensePaymentView as (  
                                    Select Emp_Code,AprroveDate as ExpDate,TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType 
                                    FROM TravelExpenseMast WHERE ClaimType=0 AND ApproveFlag='A' 
                                    UNION ALL 
                                    SELECT Emp_Code,ExPaymentDate as ExpDate,0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType 
                                    FROM ExpensePayment WHERE ExPaymentType='P' 
                                    UNION ALL 
                                    SELECT Emp_Code, ExPaymentDate as ExpDate, Amount as ExpAmount , 0 As PaidAmount, Remark, 0 As OrderType 
                                    FROM ExpensePayment WHERE ExPaymentType='R' 
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Builds the same asset-by-date cross join as the SQL Server view.
                        sb.Append(@" CREATE VIEW BK_AssetsDateRange 
                                    As 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsDates.BK_AssetsDate 
                                    FROM BK_AssetsMaster  
                                    CROSS JOIN BK_AssetsDates ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The date list that BK_AssetsDateRange cross-joins with the assets. This
                        // method adds no rows to it.
                        sb.Append(@" CREATE TABLE BK_AssetsDates
                                    (
                                    BK_AssetsDate Date
                                    ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // MINUS is Oracle's set difference: it keeps the distinct rows of the
                        // first query that do not appear in the second, which has the same effect
                        // as EXCEPT in the SQL Server view.
                        sb.Append(@" CREATE VIEW BK_FreeAssets 
                                    AS 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsCategoryHead.AssetsCategoryHeadId, BK_AssetsCategory.AssetsCategoryId, 
                                    AssetsCategoryHeadName, AssetsCategoryName, BK_AssetsDate,BK_AssetsMaster.BK_AssetsName 
                                    FROM BK_AssetsDateRange 
                                    INNER JOIN BK_AssetsMaster ON BK_AssetsMaster.BK_AssetsId = BK_AssetsDateRange.BK_AssetsId 
                                    INNER JOIN BK_AssetsCategory ON BK_AssetsCategory.AssetsCategoryId = BK_AssetsMaster.AssetsCategoryId 
                                    INNER JOIN BK_AssetsCategoryHead ON BK_AssetsCategoryHead.AssetsCategoryHeadId = BK_AssetsCategory.AssetsCategoryHeadId 
                                    MINUS 
                                    SELECT DISTINCT BK_AssetsMaster.BK_AssetsId, BK_AssetsCategoryHead.AssetsCategoryHeadId,BK_AssetsCategory.AssetsCategoryId, 
                                    AssetsCategoryHeadName,AssetsCategoryName, BK_AssetsDate,BK_AssetsMaster.BK_AssetsName 
                                    FROM BK_AssetsAvailability 
                                    INNER JOIN BK_AssetsDateRange ON BK_AssetsAvailability.BK_date  = BK_AssetsDateRange.BK_AssetsDate 
                                    INNER JOIN BK_AssetsSlots ON  BK_AssetsAvailability.BK_AssetsSlotId  = BK_AssetsSlots.BK_AssetsSlotId  
                                    AND BK_AssetsSlots.bk_assetsid = BK_AssetsDateRange.bk_assetsid  
                                    INNER JOIN BK_AssetsMaster ON BK_AssetsMaster.BK_AssetsId = BK_AssetsDateRange.BK_AssetsId 
                                    INNER JOIN BK_AssetsCategory ON BK_AssetsCategory.AssetsCategoryId = BK_AssetsMaster.AssetsCategoryId 
                                    INNER JOIN BK_AssetsCategoryHead ON BK_AssetsCategoryHead.AssetsCategoryHeadId = BK_AssetsCategory.AssetsCategoryHeadId ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // The three payslip views are rebuilt as in the SQL Server script. The
                        // differences are the names without dbo. and the first-character filter
                        // written as substr(col_code,1,1) instead of left(col_code,1). The
                        // GetColForSql calls are again outside any inner try.
                        sb.Append(@" drop view PayslipAllow ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same six-branch union as the SQL Server PayslipAllow: allowance rows and
                        // Basic rows from atten, then the same two shapes from suplimen on
                        // AdjustIn and on PaidIn.
                        sb.Append(@" Create View PayslipAllow As (  
                        SELECT  atten.emp_code, col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, 
                        col_mast.loan_part, col_mast.taxable, col_mast.tax_percent, col_mast.round_to,  col_mast.ex_limit, 
                        col_mast.LoanInt, col_mast.ActualBasis, col_mast.AccountCode,col_mast.OppAccountCode, 
                        col_mast.p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType,PrintOrder as ColOrder, atten.gr_code,atten.br_code, 
                        atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID , 
                        atten.WebFlag  FROM atten INNER JOIN col_mast  ON atten.gr_code = col_mast.gr_code 
                        where substr(col_code ,1,1)='a' 
                        Union All 
                        SELECT atten.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab, 1 as slip,0 as loan_part, 
                        1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit, 0 as LoanInt, 'N' as ActualBasis, 
                        'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // GetColForSql_ZERO fills the Basic rows' position and must match the
                        // column count of the neighbouring branches.
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype,  '' as InType,0 as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId, atten.desigid , atten.UnitId, atten.CategoryID, 
                        atten.groupID  ,atten.WebFlag  FROM atten 
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit,   col_mast.LoanInt,col_mast.ActualBasis, 
                        col_mast.AccountCode,   col_mast.OppAccountCode,col_mast.p_day ,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.Adjustin as Salyear,Suplimen.suptype,Suplimen.supsubtype,  'A' as InType,PrintOrder as  ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID 
                        ,atten.WebFlag from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') 
                        and substr(col_mast.col_code ,1,1)='a' 
                        Union All 
                        SELECT suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code, 
                        '' as f_slab,1 as slip,0 as loan_part, 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt, 
                        'N' as ActualBasis,  'basic' as AccountCode,'oppbasic' as  OppAccountCode,  0 as p_day,suplimen.new_basic,atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(@" , suplimen.Adjustin as Salyear,Suplimen.suptype,  Suplimen.supsubtype,'A' as InType,0 as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID 
                        ,atten.WebFlag  from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code =suplimen.emp_code)) 
                        where (suplimen.suptype='S' or suplimen.suptype='A') 
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt,  col_mast.ActualBasis , 
                        col_mast.AccountCode, col_mast.OppAccountCode,  col_mast.p_day,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.PaidIN as SalYear,Suplimen.suptype, Suplimen.supsubtype, 
                        'P' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId, 
                        atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast 
                        ON atten.gr_code = col_mast.gr_code  where suplimen.suptype='A'  and substr(col_mast.col_code ,1,1)='a' 
                        Union All 
                        SELECT  Suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab,1 as slip,0 as loan_part, 
                        1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt,'N' as ActualBasis, 
                        'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day , Suplimen.new_basic, atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(@" ,Suplimen.PaidIN as Salyear,Suplimen.suptype,Suplimen.supsubtype, 
                        'P' as InType,0 as ColOrder ,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , 
                        atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag 
                        from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code =suplimen.emp_code)) 
                        where ( suplimen.suptype='A') 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" drop view PayslipDed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same three-branch layout as the SQL Server PayslipDed, with no Basic
                        // rows and no new_basic column.
                        sb.Append(@" Create View PayslipDed As ( 
                        SELECT   Atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode, col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType, PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID ,atten.WebFlag 
                        FROM atten INNER JOIN col_mast   ON atten.gr_code = col_mast.gr_code  where substr(col_code ,1,1)='d' 
                        UNION ALL 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,   col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.Adjustin as Salyear, Suplimen.suptype,  Suplimen.supsubtype, 
                        'A' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, 
                        atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where (Suplimen.suptype='S' or Suplimen.suptype='A')  and substr(col_code ,1,1)='d' 
                        UNION ALL 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,suplimen.PaidIN as SalYear, Suplimen.suptype, 
                        Suplimen.supsubtype, 'P' as InType , PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId, 
                        atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen 
                        ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where Suplimen.suptype='A' and substr(col_code ,1,1)='d' 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(" drop view PayslipVar ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same three-branch layout as the SQL Server PayslipVar, filtered on the
                        // first character 'v'.
                        sb.Append(@" Create View PayslipVar As ( 
                        SELECT atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode, col_mast.OppAccountCode, col_mast.p_day,   atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "atten", "", true, 1));
                        sb.Append(@" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType , PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  
                        ,atten.WebFlag  FROM atten INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where  substr(col_code ,1,1)='v'  
                        Union All 
                        select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, 
                        col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit,col_mast.LoanInt, col_mast.ActualBasis, 
                        col_mast.AccountCode,col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" ,Suplimen.Adjustin as Salyear, Suplimen.suptype,Suplimen.supsubtype, 'A' as InType , 
                        PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, 
                        atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen  
                        ON (atten.mnth_year = suplimen.AdjustIn)   AND (atten.emp_code = suplimen.emp_code)) 
                        INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') 
                        and substr(col_code ,1,1)='v'   Union All  select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, 
                        col_mast.f_slab, col_mast.slip,col_mast.loan_part, col_mast.taxable,  col_mast.tax_percent,col_mast.round_to, 
                        col_mast.ex_limit,  col_mast.LoanInt, col_mast.ActualBasis,  col_mast.AccountCode , col_mast.OppAccountCode,  
                        col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(WebConnection.DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        sb.Append(@" , suplimen.PaidIN as SalYear, Suplimen.suptype,Suplimen.supsubtype, 'P' as InType ,PrintOrder as ColOrder, 
                        atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID   
                        ,atten.WebFlag   from  (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)    
                        AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code 
                        where Suplimen.suptype='A' and substr(col_code ,1,1)='v' 
                        ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // empinfo's three columns are added one per statement, the same way as
                        // MonthlyAtten above.
                        sb.Append(@" alter table empinfo Add GradeId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" alter table empinfo Add BranchId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" alter table empinfo Add DeptId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // reim_mas gets only GradeId, as number(10).
                        sb.Append(@" alter table reim_mas add GradeId number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Number(15,4) keeps up to 11 digits before the decimal point and 4 after
                        // it. The \t is a tab that separates the column name from its type.
                        sb.Append(" alter table compofftrans_cu add LateHrs\tNumber(15,4) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Number(15,4) here allows fractional values, while the backfill below
                        // writes 1.
                        sb.Append(@" alter table SHIFTS add CoEnchReduceHrs_CU  Number(15,4) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        sb.Append(@" alter table SHIFTS add CoEnchConsiderLateHrs_CU Varchar2(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // Same backfill as in the SQL Server script: if any shift has no value,
                        // the update without a WHERE clause sets every shift to 1.
                        sb.Append(@" select CoEnchReduceHrs_CU from SHIFTS where CoEnchReduceHrs_CU is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                sb.Clear();
                                sb.Append(@" update SHIFTS set CoEnchReduceHrs_CU=1 ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }

                        sb.Clear();
                        // A one-character flag with no default, matching the SQL Server
                        // nvarchar(1).
                        sb.Append(@" alter table shifts add WaveOffCOHours_CU Varchar2(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception) { }
                        // Ends the Oracle script. Control continues to the version update.
                        break;
                }

                // Reached after either script, and also when the database type matched neither
                // case. UpdateUser_Info receives the version string and int_Code, and only its
                // boolean result is used.
                if (UpdateUser_Info(strVer, int_Code))
                {
                    // Success returns the numeric version, 412, and errMsg stays empty.
                    return returnVal;
                }
                else
                {
                    // A false result from UpdateUser_Info is the only failure reported without an
                    // exception. This method does not undo the statements that already ran.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }
            catch (Exception exp)
            {
                // Any exception that escapes the inner try blocks ends up here: from GetCommand,
                // from GetColForSql or GetColForSql_ZERO, from parsing strVer, or from
                // UpdateUser_Info. The message goes into errMsg, -1 is returned, and every
                // remaining step, including the version update, is skipped.
                errMsg = exp.Message;
                return -1;
            }
        }

    }

}
