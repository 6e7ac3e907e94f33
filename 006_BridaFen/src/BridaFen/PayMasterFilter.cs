/*
 * Declares an internal interface of read-write filter properties: grade, branch and department as
 * strings, and designation, division, group, category and unit each as an Int64 id plus a separate
 * name.
 */
using System;

using System.Data.OleDb;
using System.Data.SqlClient;

namespace BridaFen
{
    internal interface PayMasterFilter
    {
        #region Declaration
        string Grade { get; set; }
        string Branch { get; set; }
        string Dept { get; set; }
        Int64 DesigId { get; set; }
        Int64 DivisionId { get; set; }
        Int64 GroupId { get; set; }
        Int64 CategoryId { get; set; }
        Int64 UnitId { get; set; }
        string DesigName { get; set; }
        string DivisionName { get; set; }
        string GroupName { get; set; }
        string CategoryName { get; set; }
        string UnitName { get; set; }    

    #endregion

    }
}
