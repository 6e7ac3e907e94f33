using System.Collections.Generic;
using System.Data;

namespace BridaFen
{
    public partial class EmpInfo
    {
        // The employees of a role list who may see the given pages (menus). The schema holds no
        // page restriction per employee, so every employee of the list stays.
        public DataSet GetPageRestrictBasedEmpList(DataSet dsEmpList, List<int> modulesList)
        {
            return dsEmpList;
        }
    }
}
