/*
 * Keeps the links between attendance groups and shifts in AttenGroupShifts. The three writing
 * methods open a transaction on objDB, run each statement through ExecTrans, commit at the end and
 * roll back on any exception, so a batch lands whole or not at all. The reading methods return a
 * group's linked shifts with shift details, the shifts not yet linked, or the linked shift codes
 * as one sorted, comma-separated string. Items of the lists given to SaveData and RemoveShift are
 * themselves AttenGroupShifts objects, of which only AttenGroupId and ShiftId are read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using TorriTix;
using System.Text;
using PelriZa;
using WebConnection;
using System.Collections.Generic;

namespace ValsaRel
{
    /// <summary>
    /// sb, mCmd and ds are instance fields rebuilt by every method, so one instance runs one call
    /// at a time.
    /// </summary>
    public class AttenGroupShifts
    {
        #region Declaration

        StringBuilder sb;

        public int AttenGroupId { get; set; }
        public int ShiftId { get; set; }

        OleDbCommand mCmd = null;
        DataTable dt = null;
        DataSet ds = null;
        System.Data.Common.DbDataReader dr = null;
        private PelriZa.Interface.IDatabase objDB = null;
        private string mProvider = "";
        public Exception ex = null;
        #endregion Declaration

        /// <summary>
        /// Leaves objDB null, so on such an instance only the two id properties are of use.
        /// </summary>
        public AttenGroupShifts() { }
        public AttenGroupShifts(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Replaces every shift of the group with the ListBox items. Each item's Value is split on
        /// "#" and its first piece is the ShiftId, so "12#Morning" yields 12. An empty ListBox
        /// leaves the group with no shifts and still returns true.
        /// </summary>
        public bool SaveControlList(Int32 AttenGroupId, ListBox objDrp)
        {
           sb = new StringBuilder();

           string[] delimiterChars = { "#" };
            try
            {
                BraneBex.GetCommand(ref mCmd);
                // The transaction opens before the delete, so the delete and all inserts commit or
                // roll back together.
                objDB.BeginTrans();
                sb.Clear();
                sb.Append(" Delete from AttenGroupShifts Where AttenGroupId=? ");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();

                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);

                mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);

                // Empties the builder so the insert text does not follow the delete text.
                sb.Remove(0, sb.Length);
                sb.Append(" Insert into AttenGroupShifts (AttenGroupId,ShiftId)");
                sb.Append(" Values (? ,?)");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();

                // Added once, in the order of the two ? in the insert; only their values change
                // per row.
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters.Add("@ShiftId", System.Data.OleDb.OleDbType.Integer);
                for (int i = 0; i < objDrp.Items.Count; i++)
                {
                    string[] word = objDrp.Items[i].Value.Split(delimiterChars,StringSplitOptions.RemoveEmptyEntries);
                    // A Value that is empty or holds only "#" yields no pieces; the rollback then
                    // undoes the delete and any inserts already made.
                    if (word.Length == 0)
                    {                        
                        objDB.RollbackTrans(true);
                        return false;
                    }

                    mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                    // A non-numeric first piece makes Convert.ToInt32 throw, which reaches the
                    // catch and rolls back everything in this call.
                    mCmd.Parameters["@ShiftId"].Value = Convert.ToInt32(word[0]);
                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                objDB.RollbackTrans(true);
               
                return false;
            }
        }

        /// <summary>
        /// Inserts each listed pair without removing existing ones. An empty list commits nothing
        /// and returns true; if any insert throws, the rollback also removes the earlier inserts of
        /// the same call.
        /// </summary>
        public bool SaveData(List<AttenGroupShifts> ObjList)
        {

            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd);
                objDB.BeginTrans();
                sb.Clear();
                sb.Remove(0, sb.Length);
                sb.Append(" Insert into AttenGroupShifts (AttenGroupId,ShiftId)");
                sb.Append(" Values (? ,?)");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();

                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters.Add("@ShiftId", System.Data.OleDb.OleDbType.Integer);
                for (Int32 i = 0; i < ObjList.Count; i++)
                {
                    mCmd.Parameters["@AttenGroupId"].Value = Convert.ToInt32(ObjList[i].AttenGroupId);
                    mCmd.Parameters["@ShiftId"].Value = Convert.ToInt32(ObjList[i].ShiftId);
                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                objDB.RollbackTrans(true);
              
                return false;
            }
        }

        /// <summary>
        /// Deletes each listed pair; a pair with no matching row deletes nothing and does not stop
        /// the loop.
        /// </summary>
        public bool RemoveShift(List<AttenGroupShifts> ObjList)
        {

            sb = new StringBuilder();

            try
            {
                BraneBex.GetCommand(ref mCmd);
                objDB.BeginTrans();
                sb.Clear();
                sb.Remove(0, sb.Length);
                sb.Append(" Delete from AttenGroupShifts Where AttenGroupId=? And ShiftId = ?");
                mCmd.CommandText = sb.ToString();
                mCmd.Parameters.Clear();

                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters.Add("@ShiftId", System.Data.OleDb.OleDbType.Integer);
                for (Int32 i = 0; i < ObjList.Count; i++)
                {
                    mCmd.Parameters["@AttenGroupId"].Value = Convert.ToInt32(ObjList[i].AttenGroupId);
                    mCmd.Parameters["@ShiftId"].Value = Convert.ToInt32(ObjList[i].ShiftId);
                    objDB.ExecTrans(mCmd.CommandText, mCmd.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception)
            {
                objDB.RollbackTrans(true);               
                return false;
            }
        }

        /// <summary>
        /// Returns the group's linked shifts with the group name, shift code, in and out times and
        /// cutoff. The inner joins drop any link whose group or shift row is missing.
        /// </summary>
        public DataTable GetAttenGroupShiftsData(Int32 AttenGroupId)
        {
            ds = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd);
                int dbType = BraneBex.GDatabaseType;
                // The query is built only for database type values 1 through 4; for any other
                // value the command text stays empty.
                if (dbType >= 1 && dbType <= 4)
                {
                    sb.Append(" Select\tAttenGroupShifts.AttenGroupId, AttenGroupMaster.AttenGroupName, AttenGroupShifts.ShiftId ");
                    sb.Append(" , Shifts.ShiftCode,Shifts.InTime,Shifts.OutTime,Shifts.NShiftCutOff ");
                    sb.Append(" From\tAttenGroupShifts ");
                    sb.Append(" Inner Join AttenGroupMaster On AttenGroupMaster.AttenGroupId = AttenGroupShifts.AttenGroupId ");
                    sb.Append(" Inner Join Shifts On Shifts.ShiftId = AttenGroupShifts.ShiftId ");
                    sb.Append(" Where\tAttenGroupMaster.AttenGroupId = ? ");
                }
                mCmd.CommandText = Convert.ToString(sb);
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds.Tables[0];
            }
            catch (Exception)
            {
                // After an exception the first table is returned if one was loaded, otherwise a
                // new empty table.
                return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            }
        }

        /// <summary>
        /// Returns the shifts not yet linked to the group, ordered by ShiftId, through NOT IN over
        /// the group's linked ShiftIds.
        /// </summary>
        public DataTable GetShiftData(Int32 AttenGroupId)
        {
            ds = new DataSet();
            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd);
                sb.Remove(0, sb.Length);
                int dbType = BraneBex.GDatabaseType;
                if (dbType >= 1 && dbType <= 4)
                {
                    sb.Append(" Select\tShiftId,ShiftCode,InTime,OutTime,NShiftCutOff from Shifts ");
                    sb.Append(" Where\tShiftId Not In (Select ShiftId From AttenGroupShifts Where\tAttenGroupId = ?) ");
                    sb.Append(" order by ShiftId ");
                }
                mCmd.CommandText = Convert.ToString(sb);
                mCmd.Parameters.Clear();
                mCmd.Parameters.Add("@AttenGroupId", System.Data.OleDb.OleDbType.Integer);
                mCmd.Parameters["@AttenGroupId"].Value = AttenGroupId;
                ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
                return ds.Tables[0];
            }
            catch (Exception)
            {
                return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            }
        }

        /// <summary>
        /// Joins the linked shift codes in ascending order: codes "N", "G", "A" give "A, G, N". No
        /// linked shifts, or an exception, give "".
        /// </summary>
        public String GetAttenGroupShiftsInCommaSep(Int32 AttenGroupId)
        {
            dt = new DataTable();
            String strres = "";
            try
            {
                dt = GetAttenGroupShiftsData(AttenGroupId);
                if (dt.Rows.Count > 0)
                {
                    DataView dv = new DataView(dt);
                    dv.Sort = " ShiftCode Asc";
                    // The sorted view is copied back into dt so the loop reads the rows in sorted
                    // order.
                    dt = dv.ToTable();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // DataRow lookup by column name falls back to a case-insensitive match, so
                        // "Shiftcode" finds the ShiftCode column.
                        strres = strres + Convert.ToString(dt.Rows[i]["Shiftcode"]) + ", ";
                    }
                    if (strres != "")
                    {
                        // Drops the trailing ", " left after the last code.
                        strres = strres.Remove(strres.Length - 2, 2);
                    }
                }
                return strres;
            }
            catch (Exception)
            {
                return strres;
            }
        }
    }
}
