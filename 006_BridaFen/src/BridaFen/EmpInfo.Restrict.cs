using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BridaFen
{
    public partial class EmpInfo
    {
        // The employees of a role list (RoleBasedEmpListForPMS, with each one's personalised
        // menus EmpWebPersonalize.MenuIds) who have one of the given pages: an employee with no
        // personalised menus has them all.
        public DataSet GetPageRestrictBasedEmpList(DataSet dsEmpList, List<int> modulesList)
        {
            if (dsEmpList == null || dsEmpList.Tables.Count == 0 || !dsEmpList.Tables[0].Columns.Contains("MenuIds"))
                return dsEmpList;
            DataTable dt = dsEmpList.Tables[0];
            foreach (DataRow dr in dt.Rows.Cast<DataRow>().ToList())
            {
                string mMenuIds = Convert.ToString(dr["MenuIds"]).Trim();
                if (mMenuIds != "" && !mMenuIds.Split(',').Any(m => modulesList.Contains((int)Microsoft.VisualBasic.Conversion.Val(m))))
                    dt.Rows.Remove(dr);
            }
            return dsEmpList;
        }
    }
}
