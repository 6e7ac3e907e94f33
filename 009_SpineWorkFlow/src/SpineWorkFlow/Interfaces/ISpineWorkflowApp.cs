/*
 * Declares members that an implementing type must supply: four string and date properties, two
 * methods that each take a SqlDataSource with an employee code and report type, bool-returning
 * save and delete by integer id, and a fill method.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SpineWorkFlow;

namespace SpineWorkFlow.Interfaces
{
    public interface ISpineWorkflowApp
    {
        string AppStatus { set; get; }
        string IsEditable { set; get; }
        string Adminfeedback { set; get; }
        DateTime ApprovedDate { set; get; }



        /// <summary>
        /// Nothing is returned here, so any effect must land on the passed SqlDataSource instance.
        /// </summary>
        void GetAdminSql(SqlDataSource mSqlDataSource1, int empCode, string reportType);
        void GetEmpSql(SqlDataSource mSqlDataSource1, int empCode, string reportType);
        bool SaveRequest(int _Id);
        bool DeleteRequest(int _Id);

        void FillRequest();
        /// <summary>
        /// Returns a DataSet.
        /// </summary>
        DataSet DataEditable();
    }
}
