/*
 * Groups shared constants: workflow log actions and process types, web-log user types and actions,
 * and the dd-MMM-yyyy date pattern with its format number 133, which FormatDate handles as a fixed
 * pattern rather than as a position in the en-US format list.
 */
namespace TorriTix
{
    // Names the parts use by themselves (through "using TorriTix;").
    public static class Enums
    {
        // The Action of a WorkFlow_Log row.
        public enum WorkFlow_Action
        {
            Intimate = 0,
            Approve = 2,
            Reject = 3,
            Lapse = 4
        }

        // WorkFlowRules.GetMaxStage's last argument: 0 reads the stage from the workflow log.
        public enum WorkFlow_Log_ProcessType
        {
            Workflow = 0
        }
    }

    public static class SpineEnums
    {
        // UserWebLog.UserType: 2 the admin panel.
        public enum UserType
        {
            AdminPanel = 2
        }

        // UserWebLog.ActionId (the parts log 1 for an add, 3 for a delete): 4 a report viewed.
        public enum UserWebActions
        {
            UserReportView = 4
        }
    }

    public static class GlobalVariable
    {
        /// <summary>
        /// The same pattern FormatDate writes for format 133, so the two must be edited together to
        /// keep dates matching.
        /// </summary>
        public const string DateFormat = "dd-MMM-yyyy";
    }

    // FormatDate's format number for a date written into code: dd-MMM-yyyy.
    public enum DateFormatType
    {
        InlineCode = 133
    }
}
