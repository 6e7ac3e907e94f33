/*
 * Lists the three dashboards that have their own stored settings. Code matches rows against each
 * member's exact spelling, so renaming a member changes which rows are found.
 */
namespace HRUserSetup
{
    /// <summary>
    /// The dashboards whose settings FillDashboardUserSetup reads: its name is the DisplayValue
    /// under which the dashboard's rows are kept in UserSetup.
    /// </summary>
    public enum DashBoardSett
    {
        HRDashBoard,
        RecruitmentDashBoard,
        TimesheetDashBoard
    }
}
