/*
 * Holds one employee's record as a plain data object, pairing each grouping (grade, branch,
 * department, division, unit, category, group) as an integer id with its name string.
 */
namespace BridaFen
{
    /// <summary>
    /// No property is checked or kept in sync, so ids left unset read as 0 and names as null.
    /// </summary>
    public class EmpInfoBO
    {
        public int Emp_Code { get; set; }
        /// <summary>
        /// Emp_T_Code is a string, separate from the integer Emp_Code.
        /// </summary>
        public string Emp_T_Code { get; set; }
        public string Emp_Name { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int BranchId { get; set; }
        public string BranchName { get; set; }
        public int DeptId { get; set; }
        public string DeptName { get; set; }
        public int DivisionId { get; set; }
        public string DivisionName { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
    }
}
