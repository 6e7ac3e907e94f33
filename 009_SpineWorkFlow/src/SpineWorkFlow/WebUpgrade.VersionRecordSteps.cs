/*
 * Version-stamping steps of the web upgrade. Each public step may first run one setup action, then
 * passes its dotted version and a four-digit number to RecordWebVersion. RecordWebVersion writes
 * both through UpdateUser_Info and turns the dotted text into the integer that the caller
 * receives. CreateMenu belongs to the menu rebuild: it copies the saved temp table back into
 * menu_info and keeps any exception in ex.
 */
using System;
using System.Text;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        // Upgrade steps that UpgradeApplication calls. The schema
        // changes of these versions are not known; each step records the version it reaches, as
        // every step does at its end, and returns the version number (-1 when it could not).
        public int UpgradeWeb50(ref string errMsg)
        {
            return RecordWebVersion("5.0.0", 5000, ref errMsg);
        }

        public int UpgradeWeb600(ref string errMsg)
        {
            return RecordWebVersion("6.0.0", 6000, ref errMsg);
        }

        public int UpgradeWeb601(ref string errMsg)
        {
            return RecordWebVersion("6.0.1", 6100, ref errMsg);
        }

        public int UpgradeWeb602(ref string errMsg, string Previous_MajorVer)
        {
            return RecordWebVersion("6.0.2", 6200, ref errMsg);
        }

        public int UpgradeWeb606(ref string errMsg, string Previous_MajorVer)
        {
            // The version is recorded only after the history tables exist, so a failure here
            // returns -1 without calling UpdateUser_Info.
            if (!CreateHistoryTableForVer606())
            {
                errMsg = "Failed to create the history tables of version 6.0.6.";
                return -1;
            }
            return RecordWebVersion("6.0.6", 6600, ref errMsg);
        }

        private int RecordWebVersion(string WebVersion, int MinorWebVer, ref string errMsg)
        {
            // Cleared first, so a successful step always leaves errMsg empty.
            errMsg = string.Empty;
            if (UpdateUser_Info(WebVersion, MinorWebVer))
                return Convert.ToInt32(WebVersion.Replace(".", ""));
            errMsg = "Failed to update upgrade version.";
            return -1;
        }

        // Rebuilds menu_info between ShiftMenuToTemp and UpdateMenufromTemp. The product's menu list
        // is not in this code, so the menu is rebuilt from the copy ShiftMenuToTemp kept.
        private bool CreateMenu()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // The rows are copied by position with select *, so menu_info and the temp table
                // must keep the same column order.
                sb.Append(" insert into menu_info select * from " + strTempTable);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception e)
            {
                this.ex = e;
                return false;
            }
        }
    }
}
