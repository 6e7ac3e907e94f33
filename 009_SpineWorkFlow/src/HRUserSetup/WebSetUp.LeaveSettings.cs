/*
 * Reads one grade's row of WebCategorySetup into int flags on this object. FillLeaveSetting binds
 * the grade as the only parameter, runs the query through objDB and passes each flag column to
 * LeaveFlag, which yields 0 for a column the table lacks or a NULL value. A grade with no row
 * changes nothing, so the flags keep their earlier values.
 */
using System;
using System.Data;
using System.Data.OleDb;
using WebConnection;

namespace HRUserSetup
{
    // The portal's web setup (read by the other piece, from UserSetup) and the leave
    // types a grade may apply for on the web (table WebCategorySetup, one row a grade), with the
    // members as parts 001, 006 and 009 call them.
    public partial class WebSetUp
    {
        public string ShowAppStatusEmp { get; set; }
        public string ShowAppStatusHOD_HR { get; set; }
        public string CutoffBasedWorkflow { get; set; }
        public string HOD_WO_PH_LapsedUtility { get; set; }

        public int Web_PL { get; set; }
        public int Web_CL { get; set; }
        public int Web_SL { get; set; }
        public int Web_OL { get; set; }
        public int Web_CO { get; set; }
        public int Web_L1 { get; set; }
        public int Web_L2 { get; set; }
        public int Web_L3 { get; set; }
        public int Web_L4 { get; set; }
        public int Web_L5 { get; set; }
        // 1: the grade's leaves apply only from the confirmation date (monthly summary, part 001)
        public int WebLeaveTypeApp { get; set; }

        public void FillLeaveSetting(string pGrade, bool pForAttendance)
        {
            OleDbCommand mCmd = null;
            BraneBex.GetCommand(ref mCmd);
            mCmd.CommandText = " SELECT * FROM WebCategorySetup WHERE Gr_Code = ? ";
            mCmd.Parameters.Add("@Gr_Code", OleDbType.VarChar).Value = pGrade;
            DataSet ds = objDB.ExecDataSet(mCmd.CommandText, mCmd.Parameters);
            // Returning here leaves every flag at its earlier value, which is 0 on a fresh
            // instance.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return;
            // Only the first row counts if Gr_Code matches several.
            DataRow dr = ds.Tables[0].Rows[0];
            Web_PL = LeaveFlag(dr, "Web_PL"); Web_CL = LeaveFlag(dr, "Web_CL"); Web_SL = LeaveFlag(dr, "Web_SL");
            Web_OL = LeaveFlag(dr, "Web_OL"); Web_CO = LeaveFlag(dr, "Web_CO"); Web_L1 = LeaveFlag(dr, "Web_L1");
            Web_L2 = LeaveFlag(dr, "Web_L2"); Web_L3 = LeaveFlag(dr, "Web_L3"); Web_L4 = LeaveFlag(dr, "Web_L4");
            Web_L5 = LeaveFlag(dr, "Web_L5"); WebLeaveTypeApp = LeaveFlag(dr, "WebLeaveTypeApp");
        }

        /// <summary>
        /// E.g. a table without Web_L5 gives 0, a NULL Web_CL gives 0 and a stored 1 gives 1.
        /// </summary>
        private static int LeaveFlag(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) && dr[column] != DBNull.Value ? Convert.ToInt32(dr[column]) : 0;
        }
    }
}
