/*
 * Declares ReportESS in the BridaFen namespace, a class with no fields, methods or state.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Web.Util;
using System.Linq.Expressions;
using BridaFen;
using WebConnection;
using TorriTix;

namespace BridaFen
{
    /// <summary>
    /// With no members, every ReportESS instance behaves the same.
    /// </summary>
    public class ReportESS
    {
    }
}
