/*
 * Loads and saves one short-leave settings row per attendance group in the ShortLeaveSettings
 * table, holding the row's columns in public properties. The constructor builds the database
 * object from the provider string, and every method runs through that object. Each method first
 * fills the shared mCmd1 with SQL text and positional parameters, then hands them to objDB.
 * SaveShortLeavesSettings inserts when SrNo is 0 and updates otherwise. FillShortLeavesSettings
 * loads the properties from the row for a group. IsSetupExist checks by the current AttenGroupID
 * property whether such a row exists.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace ValsaRel
{
   public class ShortLeavesSettings
    {
        /// <summary>
        /// Rebuilt at the start of each method, so no SQL text carries over from one call to the
        /// next.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Shared by all methods and refilled through GetCommand on every call; it only carries the
        /// SQL text and parameter list that objDB runs.
        /// </summary>
        OleDbCommand mCmd1;
        public string mProvider { get; set; }
        OleDbConnection mCon;
        public int SrNo { get; set; }
        public int AttenGroupID { get; set; }
        public byte AllowLateComing { get; set; }
        public byte AllowEarlyGoing { get; set; }
        public byte AllowBreakBtwnWrkHrs { get; set; }
        public byte AllowFutureDt { get; set; }
        public int AllowFutureDtDays { get; set; }
        public byte AllowPastDt { get; set; }
        public int AllowPastDtDays { get; set; }
        public byte AllowTodayDt { get; set; }
        public string NotAllowedDays { get; set; }
        public byte NotAllowedBtwnDays { get; set; }
        public int NotAllowedBtwnDaysFrmDay { get; set; }
        public int NotAllowedBtwnDaysToDay { get; set; }
        public int InstLimit_Daily { get; set; }
        public int InstLimit_Monthly { get; set; }
        public int InstLimit_Yearly { get; set; }
        public byte InstLimit_MnthPattern { get; set; }
        public byte InstLimit_YrPattern { get; set; }
        public int MinLimit_Daily { get; set; }
        public int MinLimit_Monthly { get; set; }
        public int MinLimit_Yearly { get; set; }
        public byte MinLimit_MnthPattern { get; set; }
        public byte MinLimit_YrPattern { get; set; }
        /// <summary>
        /// Set once in the constructor from mProvider and used for every query and update in this
        /// class.
        /// </summary>
        PelriZa.Interface.IDatabase objDB;

        /// <summary>
        /// Set only by FillShortLeavesSettings, which resets it to null on entry and stores any
        /// caught exception here instead of rethrowing it; the other methods report failure only
        /// through their bool result.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Kept as a field so the finally block in FillShortLeavesSettings can close it whichever
        /// path the method leaves by.
        /// </summary>
        System.Data.Common.DbDataReader dr = null;

        public ShortLeavesSettings(string mProvider)
        {
            this.mProvider = mProvider;
            // Every later call goes through objDB, so the provider passed in here decides which
            // database all reads and writes reach.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }


        /// <summary>
        /// Returns true once the command has run and false on any exception, which is swallowed
        /// without setting ex.
        /// </summary>
        public bool SaveShortLeavesSettings()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // SrNo 0 marks an unsaved row: it takes the INSERT branch, and a SrNo loaded from
                // the table takes the UPDATE branch.
                if (SrNo == 0)
                {
                    sb.Append(" INSERT INTO ShortLeaveSettings (");
                    sb.Append(" AttenGroupID, AllowLateComing, AllowEarlyGoing, AllowBreakBtwnWrkHrs, ");
                    sb.Append(" AllowFutureDt, AllowFutureDtDays, AllowPastDt, AllowPastDtDays, AllowTodayDt, ");
                    sb.Append(" NotAllowedDays, NotAllowedBtwnDays, NotAllowedBtwnDaysFrmDay, NotAllowedBtwnDaysToDay, ");
                    sb.Append(" InstLimit_Daily, InstLimit_Monthly, InstLimit_Yearly, ");
                    sb.Append(" InstLimit_MnthPattern, InstLimit_YrPattern, ");
                    sb.Append(" MinLimit_Daily, MinLimit_Monthly, MinLimit_Yearly, ");
                    // SrNo is the last column here, so the SrNo parameter bound last serves both
                    // the INSERT value and the UPDATE WHERE clause.
                    sb.Append(" MinLimit_MnthPattern, MinLimit_YrPattern, SrNo ");
                    sb.Append(" ) values(");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ? ");
                    sb.Append(" ) ");
                    // SrNo is assigned before the parameters are bound, so the insert stores this
                    // value and the object keeps it afterwards; a second save of the same object
                    // then takes the UPDATE branch.
                    SrNo = WebConnection.DbCommon.GetMaxID("ShortLeaveSettings", "SrNo", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE ShortLeaveSettings SET ");
                    sb.Append(" AttenGroupID = ?, AllowLateComing = ?, AllowEarlyGoing = ?, AllowBreakBtwnWrkHrs = ?, ");
                    sb.Append(" AllowFutureDt = ?, AllowFutureDtDays = ?, AllowPastDt = ?, AllowPastDtDays = ?, AllowTodayDt = ?, ");
                    sb.Append(" NotAllowedDays = ?, NotAllowedBtwnDays = ?, NotAllowedBtwnDaysFrmDay = ?, NotAllowedBtwnDaysToDay = ?, ");
                    sb.Append(" InstLimit_Daily = ?, InstLimit_Monthly = ?, InstLimit_Yearly = ?, ");
                    sb.Append(" InstLimit_MnthPattern = ?, InstLimit_YrPattern = ?, ");
                    sb.Append(" MinLimit_Daily = ?, MinLimit_Monthly = ?, MinLimit_Yearly = ?, ");
                    sb.Append(" MinLimit_MnthPattern = ?, MinLimit_YrPattern  = ? ");
                    // The key is matched on SrNo, not AttenGroupID, so an update changes only the
                    // row whose number was loaded or assigned earlier.
                    sb.Append(" WHERE SrNo  = ? ");
                }
                mCmd1.CommandText = sb.ToString();
                // OLE DB matches ? placeholders by position, not by the parameter names, so the
                // Add calls below must stay in the exact column order of both SQL texts; swapping
                // two lines would silently write values into the wrong columns.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AttenGroupID", OleDbType.Integer).Value = AttenGroupID;
                mCmd1.Parameters.Add("@AllowLateComing", OleDbType.TinyInt).Value = AllowLateComing;
                mCmd1.Parameters.Add("@AllowEarlyGoing", OleDbType.TinyInt).Value = AllowEarlyGoing;
                mCmd1.Parameters.Add("@AllowBreakBtwnWrkHrs", OleDbType.TinyInt).Value = AllowBreakBtwnWrkHrs;
                mCmd1.Parameters.Add("@AllowFutureDt", OleDbType.TinyInt).Value = AllowFutureDt;
                mCmd1.Parameters.Add("@AllowFutureDtDays", OleDbType.Integer).Value = AllowFutureDtDays;
                mCmd1.Parameters.Add("@AllowPastDt", OleDbType.TinyInt).Value = AllowPastDt;
                mCmd1.Parameters.Add("@AllowPastDtDays", OleDbType.Integer).Value = AllowPastDtDays;
                mCmd1.Parameters.Add("@AllowTodayDt", OleDbType.TinyInt).Value = AllowTodayDt;
                mCmd1.Parameters.Add("@NotAllowedDays", OleDbType.VarChar).Value = NotAllowedDays;
                mCmd1.Parameters.Add("@NotAllowedBtwnDays", OleDbType.TinyInt).Value = NotAllowedBtwnDays;
                mCmd1.Parameters.Add("@NotAllowedBtwnDaysFrmDay", OleDbType.Integer).Value = NotAllowedBtwnDaysFrmDay;
                mCmd1.Parameters.Add("@NotAllowedBtwnDaysToDay", OleDbType.Integer).Value = NotAllowedBtwnDaysToDay;
                mCmd1.Parameters.Add("@InstLimit_Daily", OleDbType.Integer).Value = InstLimit_Daily;
                mCmd1.Parameters.Add("@InstLimit_Monthly", OleDbType.Integer).Value = InstLimit_Monthly;
                mCmd1.Parameters.Add("@InstLimit_Yearly", OleDbType.Integer).Value = InstLimit_Yearly;
                mCmd1.Parameters.Add("@InstLimit_MnthPattern", OleDbType.TinyInt).Value = InstLimit_MnthPattern;
                mCmd1.Parameters.Add("@InstLimit_YrPattern", OleDbType.TinyInt).Value = InstLimit_YrPattern;
                mCmd1.Parameters.Add("@MinLimit_Daily", OleDbType.Integer).Value = MinLimit_Daily;
                mCmd1.Parameters.Add("@MinLimit_Monthly", OleDbType.Integer).Value = MinLimit_Monthly;
                mCmd1.Parameters.Add("@MinLimit_Yearly", OleDbType.Integer).Value = MinLimit_Yearly;
                mCmd1.Parameters.Add("@MinLimit_MnthPattern", OleDbType.TinyInt).Value = MinLimit_MnthPattern;
                mCmd1.Parameters.Add("@MinLimit_YrPattern", OleDbType.TinyInt).Value = MinLimit_YrPattern;
                // In the INSERT this fills the SrNo column, and in the UPDATE it fills the WHERE
                // SrNo = ? filter; in both cases it is the last placeholder.
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = SrNo;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the properties from the first row whose AttenGroupID matches; when no row matches,
        /// every property keeps its earlier value, so a fresh object still has SrNo 0 and a
        /// following save inserts.
        /// </summary>
        public void FillShortLeavesSettings(int attenGroupID)
        {
            ex = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The SELECT lists the past-date columns before the future-date ones, unlike the
                // INSERT, which has no effect because the values below are read by column name.
                sb.Append(" SELECT SrNo, AttenGroupID, AllowLateComing, AllowEarlyGoing, AllowBreakBtwnWrkHrs, ");
                sb.Append(" AllowPastDt, AllowPastDtDays, AllowFutureDt, AllowFutureDtDays, AllowTodayDt, ");
                sb.Append(" NotAllowedDays, NotAllowedBtwnDays, NotAllowedBtwnDaysFrmDay, NotAllowedBtwnDaysToDay, ");
                sb.Append(" InstLimit_Daily, InstLimit_Monthly, InstLimit_Yearly, ");
                sb.Append(" InstLimit_MnthPattern, InstLimit_YrPattern, ");
                sb.Append(" MinLimit_Daily, MinLimit_Monthly, MinLimit_Yearly, ");
                sb.Append(" MinLimit_MnthPattern, MinLimit_YrPattern ");
                sb.Append(" FROM ShortLeaveSettings ");
                sb.Append(" WHERE AttenGroupID = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AttenGroupID", OleDbType.Integer).Value = attenGroupID;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        // Only the first matching row is read; any further rows for the same group
                        // are ignored.
                        if (dr.Read())
                        {
                            // Appending "" turns a DBNull or null column into an empty string, and
                            // Val of an empty string gives 0, so missing numbers become 0. Val
                            // also reads only the leading digits, so "12abc" gives 12.
                            SrNo = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["SrNo"] + "")); 
                            AttenGroupID = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["AttenGroupID"] + ""));
                            // Convert.ToByte throws for values outside 0 to 255, for example 300.
                            // The catch then stores the exception in ex, and the properties
                            // already set before that column keep their new values.
                            AllowLateComing = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowLateComing"] + ""));
                            AllowEarlyGoing = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowEarlyGoing"] + ""));
                            AllowBreakBtwnWrkHrs = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowBreakBtwnWrkHrs"] + ""));
                            AllowFutureDt = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowFutureDt"] + ""));
                            AllowFutureDtDays = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["AllowFutureDtDays"] + ""));
                            AllowPastDt = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowPastDt"] + ""));
                            AllowPastDtDays = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["AllowPastDtDays"] + ""));
                            AllowTodayDt = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["AllowTodayDt"] + ""));
                            // A null NotAllowedDays column comes back as an empty string, never as
                            // null.
                            NotAllowedDays = Convert.ToString(dr["NotAllowedDays"] + "");
                            NotAllowedBtwnDays = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["NotAllowedBtwnDays"] + ""));
                            NotAllowedBtwnDaysFrmDay = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["NotAllowedBtwnDaysFrmDay"] + ""));
                            NotAllowedBtwnDaysToDay = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["NotAllowedBtwnDaysToDay"] + ""));
                            InstLimit_Daily = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["InstLimit_Daily"] + ""));
                            InstLimit_Monthly = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["InstLimit_Monthly"] + ""));
                            InstLimit_Yearly = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["InstLimit_Yearly"] + ""));
                            InstLimit_MnthPattern = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["InstLimit_MnthPattern"] + ""));
                            InstLimit_YrPattern = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["InstLimit_YrPattern"] + ""));
                            MinLimit_Daily = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["MinLimit_Daily"] + ""));
                            MinLimit_Monthly = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["MinLimit_Monthly"] + ""));
                            MinLimit_Yearly = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["MinLimit_Yearly"] + ""));
                            MinLimit_MnthPattern = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["MinLimit_MnthPattern"] + ""));
                            MinLimit_YrPattern = Convert.ToByte(Microsoft.VisualBasic.Conversion.Val(dr["MinLimit_YrPattern"] + ""));
                        }
                    }
                    // Closed here on the normal path; the finally block covers the case where an
                    // exception skipped this line.
                    dr.Close();
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
                // IsClosed is checked so a reader already closed above is not closed a second
                // time.
                if (dr != null)
                {
                    if (!(dr.IsClosed))
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Checks by the AttenGroupID property, not by an argument, so callers must set that
        /// property first. It returns true when at least one row exists for the group.
        /// </summary>
        public bool IsSetupExist()
        {
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataTable dt = new DataTable();
            try
            {
                sb.Append(" SELECT srno FROM ShortLeaveSettings ");
                sb.Append(" WHERE AttenGroupID=? ");
                mCmd1.Parameters.Clear();
                // The parameter is added without a value and filled on the next line; that still
                // happens before the command runs, so the order has no effect.
                mCmd1.Parameters.Add("@AttenGroupID", OleDbType.Integer);
                mCmd1.Parameters["@AttenGroupID"].Value = AttenGroupID;
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if ((dt != null))
                {
                    if (dt.Rows.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception )
            {
                // A failed query also returns false, so the caller cannot tell a database error
                // from a group that has no settings row.
                return false;
            }
        }
    }
}
