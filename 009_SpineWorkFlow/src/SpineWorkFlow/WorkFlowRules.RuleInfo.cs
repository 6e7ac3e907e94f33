/*
 * Returns HTML help text explaining how the workflow is set up for one module, chosen by comparing
 * the module id with members of WorkFlowRules.Modules. The branches are tested in order, and the
 * first match builds its text as numbered notes separated by <br/> tags. Some modules share a
 * branch, and an inner test adds an opening line for one of them. An id that matches no branch
 * returns an empty string. The method is static and reads no instance state or database, so it can
 * be called without constructing WorkFlowRules.
 */
using System;
using System.Linq;
using System.Text;


namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        #region Function to get Workflowrule info
        /// <summary>
        /// mModuleId is an int, and each enum value cast to short below is widened back to int for
        /// the comparison, so an id matches when it equals the member's value. The result contains
        /// &lt;br/&gt;, &lt;h3&gt; and &lt;h4&gt; tags, so it renders as intended only when
        /// inserted as HTML.
        /// </summary>
        public static string WorkflowRuleInfo(int mModuleId)
        {
            // One builder collects the whole text; at most one branch appends to it.
            System.Text.StringBuilder objsb = new System.Text.StringBuilder();
            // The empty catch swallows any exception, and the text built up to that point is still
            // returned.
            try
            {
                // Leave application and leave adjustment/encashment share this text. The inner
                // test adds one opening line for the adjustment/encashment id only.
                if (mModuleId == (short)WorkFlowRules.Modules.LeaveApp || mModuleId == (short)WorkFlowRules.Modules.LeaveAdjEncashment)
                {
                    if (mModuleId == (short)WorkFlowRules.Modules.LeaveAdjEncashment)
                    {
                        // Appended before note 1, so for the adjustment/encashment id the text
                        // starts with this line, while the leave application text starts at note
                        // 1.
                        objsb.Append("* Above workflow will be applicable for Leave Adjustment / Leave Encashment module.</br>");
                    }
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    // Note 2 says stages advance one at a time on each APPROVE or REJECT. The ON
                    // APPROVAL and ON CANCEL wording in notes 5 and 6 matches the goto_OnApproval
                    // and goto_OnCancel names that Callfill_WorkflowRule reads.
                    objsb.Append("2.\u00A0This is a multi level work flow and will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Note 4 says email/SMS on submission follow the portal setup; the training
                    // and overtime texts say they are sent directly instead.
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level; email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application towards next approver level defined with ON APPROVAL.");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will push the application towards approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    // Notes 8 and 9 are the leave text's conditional routing. A Cutoff Val or App
                    // Type sends an application to extra levels, either condition is enough when
                    // both are set, and the example uses a cutoff of 3 days.
                    objsb.Append("8.\u00A0Some conditional workflow can be set by defining Cutoff Val. / App Type (NO OF DAYS / LEAVE TYPE.) i.e. If you want to push Leave application with 3 days and more to different /additional approver level , assign value 3 in Cutoff Val. and define approver level in On Cutoff Approval, On Cutoff Cancel.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0If both Cutoff Val and App Type are defined the workflow will trigger on cutoff approver if any one condition is fulfilled.");
                    objsb.Append("<br/>");
                    // Note 10 asks for the last stage to be the SELF level, meaning the applicant.
                    objsb.Append("10.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    // Note 11 explains the timeframe with a worked case: with a 3-day limit, an
                    // application no one has acted on moves on day 4 to the ON PENDING level. This
                    // is done by a separate utility scheduled to run daily, not by this class.
                    objsb.Append("11.\u00A0Definition of timeframe (days) will be in force if approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ADMIN -> WORKFLOW -> ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    // Note 13 covers one person holding several levels: the application goes to
                    // that approver at their highest stage and needs only one action from them.
                    objsb.Append("13.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    // Notes 14 and 15 warn against changing rules while applications are pending
                    // and point to work transfer when an approver leaves. Most branches end with
                    // these same two notes.
                    objsb.Append("14.\u00A0Please do not change the workflow rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("15.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application, if any, kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.TrainingNeed)
                {
                    objsb.Append("This workflow will work for training need application made either by employee or HOD");
                    objsb.Append("<br/>");
                    objsb.Append("Here application for training need can be made by Employee or any APPROVER defined in this workflow on behalf of employees under him/her. ");
                    objsb.Append("");
                    objsb.Append("<br/>");
                    objsb.Append("Workflow will start from the stage the application is made. i.e. if any approver on 3rd stage is doing application, workflow will push application for approval directly to approver on 4th stage. PLEASE NOTE : Approver on last stage should not apply on behalf of employee.");
                    objsb.Append("<br/>");
                    // The numbered notes restart at 1 after the introductory paragraph. The
                    // training text has no conditional routing notes.
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is a multi level work flow and will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Note 4 here says email/SMS go out directly because no setup exists, unlike
                    // the leave text.
                    objsb.Append("4.\u00A0Upon Training request made, workflow will push application to FIRST approver level; email/SMS will be triggered directly. (setup is not available).");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL.");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be in force if approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done fromADMIN -> WORKFLOW -> ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending applications for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending applications, if any, kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.TransReimb) /*--- Transport Reimbursment ---*/
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is a multi level work flow and will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level; email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    // The example routes applications of a chosen expense category to extra levels
                    // through the On Cutoff Approval and On Cutoff Cancel settings.
                    objsb.Append("8.\u00A0Some conditional workflow can be set by defining App Type ( EXPENSE CATEGORY) i.e. If you want to push application with Expense category to different /additional approver level , assign value in App. Type and define approver level in On Cutoff Approval, On Cutoff Cancel");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0If App. Type is defined, workflow will trigger on basis of Type to next approver. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("14.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    // This branch ends without a trailing <br/>, so the text stops right after
                    // note 15, while the leave branch ends with a break.
                    objsb.Append("15.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.Attendance || mModuleId == (short)WorkFlowRules.Modules.Asset)
                {
                    if (mModuleId == (short)WorkFlowRules.Modules.Asset)
                    {
                        objsb.Append("This is useful for module Assets Booking");
                    }
                    else
                    {
                        objsb.Append("This is useful for module, mark attendance , monthly attendance");
                    }
                    objsb.Append("<br/>");
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    // Note 2 describes a parallel workflow in which every level receives the data
                    // at once, so this text has no ON APPROVAL or ON CANCEL movement notes.
                    objsb.Append("2.\u00A0This is multi level - parallel directional work flow, Which will populate data to all approval level at the same time. There flow of application will not be done. ");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Here the SELF level is forbidden rather than required: the text says it
                    // would let employees view and edit their own attendance data.
                    objsb.Append("4.\u00A0Do not define at any stage with SELF approver level. (in case if you define SELF level here, employee can start viewing and editing their own data related to attendance which only HOD can do.)");
                    objsb.Append("<br/>");
                    // Note 5 states that the timeframe is not in force for these modules, so the
                    // daily-utility note is absent.
                    objsb.Append("5.\u00A0Definition of timeframe (days) will be not be in force ");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. ");
                    objsb.Append("<br/>");
                    // Note 8 says a work transfer repoints the records seen and edited by the old
                    // approver, since there are no pending applications in a parallel flow.
                    objsb.Append("8.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will point the records seen and edited by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.regularization || mModuleId == (short)WorkFlowRules.Modules.MonthlyAttendanceApproval)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.OutdoorDuty)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.SeparationRequestApproval)
                {
                    objsb.Append("1. Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2. This is a multi level work flow and will run from stage 1 to last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3. You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4. Upon Application request made, workflow will push application to FIRST approver level; email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5. If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL.");
                    objsb.Append("<br/>");
                    objsb.Append("6. In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL.");
                    objsb.Append("<br/>");
                    objsb.Append("7. On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8. Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9. Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis.");
                    objsb.Append("<br/>");
                    objsb.Append("10. Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11. When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    // Notes 12 and 13: one level can have a primary and several secondary
                    // approvers, all receive the application at once, and the first of them to
                    // approve or cancel decides it.
                    objsb.Append("12. Multiple Approvers can be assigned to the employees on a single level.One approver will be considered as a primary approver and you can assign multiple approvers for the single level by Secondary approver.\u00A0For Assigning the Primary or Secondary Approvers to the empployees goto Admin--> Workflow --> Assign Approver.");
                    objsb.Append("<br/>");
                    objsb.Append("13. The application will flow to all the approvers simultaneously who are assigned as a Primary and Secondary Approvers for the perticular level. The application will be treated as Approved/Cancelled when any one the approver from Primary or Secondary will Approve/Cancel the application.");
                    objsb.Append("<br/>");
                    // Note 14 says question sheets can be attached at each level, SELF included,
                    // and that they are shown to the employee on the exit application.
                    objsb.Append("14. QAS Sheets can be attached at each level for the feedback on each level from approvers for Approval including SELF level which will be visible for employee while EXIT application.");
                    objsb.Append("<br/>");
                    objsb.Append("15. Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("16. In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.SeparationExitRouteCG)
                {
                    objsb.Append("<h3>This is useful for module, Exit Clearance and non-mandatory workflow</h3>");
                    objsb.Append("<br/>");
                    objsb.Append("1. Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2. This is multi level - parallel directional work flow, Which will populate data to all approval level at the same time.");
                    objsb.Append("<br/>");
                    objsb.Append("3. You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4. Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("5. This workflow will be in action after the application get through EXIT ROUTE workflow.");
                    objsb.Append("<br/>");
                    // Note 6 says an approver who holds several levels fills a clearance form at
                    // each one, unlike the sequential texts, where such an approver acts once.
                    objsb.Append("6. When same employee is approver at multiple level, then approver will be required to fill clearance form at each level.");
                    objsb.Append("<br/>");
                    objsb.Append("7. Multiple Approvers can be assigned to the employees on a single level.One approver will be considered as a primary approver and you can assign multiple approvers for the single level by Secondary approver.\u00A0For Assigning the Primary or Secondary Approvers to the empployees goto Admin--> Workflow --> Assign Approver.");
                    objsb.Append("<br/>");
                    objsb.Append("8. The application will flow to all the approvers simultaneously who are assigned as a Primary and Secondary Approvers for the perticular level. The application will be treated as Approved/Cancelled when any one the approver from Primary or Secondary will Approve/Cancel the application.");
                    objsb.Append("<br/>");
                    objsb.Append("9. QAS Sheets can be attached at each levels for the feedback on each level from approvers for clearance.");
                    objsb.Append("<br/>");
                    objsb.Append("10. In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will point the records seen and edited by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.QueryTicket)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This s multi level - parallel directional work flow, Which will populate data to all approval level at the same time. There flow of application will not be done.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0If APP TYPE is assigned ( Query category can be assigned as APP TYPE), the query visibility will depend upon the query category to the respective approver level. i.e. If level having category HR, then Query raised in FINANCE category will not be visible by the HR approver. ");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Notes 5 and 6 forbid the SELF level and turn off the timeframe, as in the
                    // attendance text.
                    objsb.Append("5.\u00A0Do not define at any stage with SELF approver level. (in case if you define SELF level here, employee can start viewing and editing their own data related to attendance which only HOD can do.)");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0Definition of timeframe (days) will be not be in force ");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.ResourceRequisition)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver APPROVE. ( this workflow allow only approve action, define SELF approver level in ON CANCEL and ON PENDING event)");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define max 5 No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0Once the first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0There is no possibility of rejection of such application.");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Do not define Last stage of this Workflow rule with SELF approver level.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be not be in force. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.SwipeRequest || mModuleId == (short)WorkFlowRules.Modules.ShiftChange)
                {
                    if (mModuleId == (short)WorkFlowRules.Modules.SwipeRequest)
                    {
                        objsb.Append("* Above workflow will be applicable for Swipe Request / Shift Change.</br>");
                    }
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.RelocationDetails)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0Employee assigned with vacancy role can do application. ");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("14.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.RelocationReq) //relocation req
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward Employee again to re-work. Please take care while defining ON CANCEL event, define SELF as approver level");
                    objsb.Append("<br/>");
                    // Note 7's example spans three appends with no break between them. With
                    // Approver1 then Approver2 then Approver3, approval by Approver1 and rejection
                    // by Approver2 means the resubmitted application goes to Approver2, not
                    // Approver1.
                    objsb.Append("7.\u00A0In the event of resubmit of application, flow will start from the approver level it is rejected. For e.g.");
                    objsb.Append(" Workflow is like on approval application will flow from Approver1 to Approver2 and Approver3 ");
                    objsb.Append(" In above case if application is approved by Approver1 and rejected by Approver2 and at resubmission of an application by applicant, it will flow to Approver2 instead of Approver1.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.WorkPermit)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If fist APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.FEC_BonusDeclaration)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Some conditional workflow can be set by defining App Type ( REQUEST CATEGORY) i.e. If you want to push application with ASSETS category to different /additional approver level , assign value in App. Type and define approver level in On Cutoff Approval, On Cutoff Cancel");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0If App. Type is defined, workflow will trigger on basis of Type to next approver. ");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    // Note 11 adds a final return to the applicant to confirm the request was
                    // fulfilled, with email/SMS sent to every approver in the workflow.
                    objsb.Append("11.\u00A0In last stage Application will move again back to employee (who has made the application) for confirmation of the request is been duly fulfilled or not and email/SMS will be triggered to all approvers defined in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("14.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("15.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("16.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");

                }
                else if (mModuleId == (short)WorkFlowRules.Modules.PettyCash)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Upon Application request made, workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0In case it is rejected, workflow will move the application toward Employee again to re-work. Please take care while defining ON CANCEL event, define SELF as approver level");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0In the event of resubmit of application, flow will start from the approver level it is rejected.");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("14.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");

                }
                else if (mModuleId == (short)WorkFlowRules.Modules.SeparationPullOutCG)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level - parallel directional work flow, Which will populate data to all approval level at the same time. Here flow of application will not be done.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("4.\u00A0Do not define at any stage with SELF approver level.");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0 Definition of timeframe (days) will be not be in force ");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. ");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    // Note 9 mentions work transfer without saying pending applications or records
                    // move to the new approver.
                    objsb.Append("9.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (short)WorkFlowRules.Modules.VariablePayReimbursement)
                {
                    objsb.Append("1.\u00A0Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2.\u00A0This is multi level work flow will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3.\u00A0You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Note 4 says HR opens the application. Note 5 says the employee then splits
                    // the reimbursement within the variable pay limit of their salary structure
                    // before the first approver level receives it.
                    objsb.Append("4.\u00A0Application will be open for entries by HR (Employee having HR Role).");
                    objsb.Append("<br/>");
                    objsb.Append("5.\u00A0Upon Application request made open for employee, employee will be able to give bifurcation of the Reimbursement he/she wants to opt for in to limit defined for variable pay in their salary structure then workflow will push application to FIRST approver level, email/SMS will be triggered according to setup made in the portal.");
                    objsb.Append("<br/>");
                    objsb.Append("6.\u00A0If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL");
                    objsb.Append("<br/>");
                    objsb.Append("7.\u00A0In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL");
                    objsb.Append("<br/>");
                    objsb.Append("8.\u00A0On every such event email/SMS will be triggered to whom application will be reaching.");
                    objsb.Append("<br/>");
                    objsb.Append("9.\u00A0Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("10.\u00A0Definition of timeframe (days) will be in force If approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in OnPending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis. ");
                    objsb.Append("<br/>");
                    objsb.Append("11.\u00A0Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done from ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("12.\u00A0When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the approver based on the maximum stage of the approver and the application has to be addressed only once by such approver.");
                    objsb.Append("<br/>");
                    objsb.Append("13.\u00A0Please do not change the workflow Rules if there are pending application for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("14.\u00A0In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending application kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                }
                else if (mModuleId == (int)WorkFlowRules.Modules.OtApproval)
                {
                    // The introductory paragraph is split over several appends and the words join
                    // only through the spaces at their ends. The \t before "stage" is rendered by
                    // HTML as ordinary white space.
                    objsb.Append("Here application for OT can be made by Employee or any APPROVER defined in this ");
                    objsb.Append("workflow on behalf of employees under him/her. ");
                    objsb.Append("Workflow will start from the stage the application is made. ");
                    objsb.Append(" i.e. if any approver on 3rd \t");
                    objsb.Append("stage is doing application, ");
                    objsb.Append("workflow will push application for approval directly to approver on 4th stage.");
                    objsb.Append("<br/>");
                    // The <h4> note says an application made by the last approver on an employee's
                    // behalf is treated as already approved.
                    objsb.Append("<h4>PLEASE NOTE : If the last approver is Appying on behalf of the Employee then the OT application will be treated as an approved application. </h4>");
                    objsb.Append("<br/>");
                    objsb.Append("1. Define Approver level before defining Workflow.");
                    objsb.Append("<br/>");
                    objsb.Append("2. This is a multi level work flow and will run from stage 1 to.. last stage. The movement of stage will be done one by one upon action taken by approver i.e. Either on APPROVE / REJECT.");
                    objsb.Append("<br/>");
                    objsb.Append("3. You can define any No. of Stages in the workflow.");
                    objsb.Append("<br/>");
                    // Note 4 says email/SMS are sent directly on an overtime request, as in the
                    // training text.
                    objsb.Append("4. Upon Overtime request made, workflow will push application to FIRST approver level; email/SMS will be triggered directly.");
                    objsb.Append("<br/>");
                    objsb.Append("5. If first APPROVER accepts the application, workflow will move the application toward approver level defined with ON APPROVAL.");
                    objsb.Append("<br/>");
                    objsb.Append("6. In case it is rejected, workflow will move the application toward approver level defined with ON CANCEL.");
                    objsb.Append("<br/>");
                    objsb.Append("7. Last stage of this Workflow rule should end with SELF approver level. (Here SELF approver level means EMPLOYEE who has made the application.)");
                    objsb.Append("<br/>");
                    objsb.Append("8. Definition of timeframe (days) will be in force if approver has not taken any action on application. This event will push the application to the approver defined in OnPending action i.e. If you have defined 3 days in timeframe (days), on 4th day workflow will move the application as lapsed mode from existing approver to approver defined in On Pending action. This will be done through separate utility provided by ORBITECH with the name of SpineUtility.exe. This utility is available in BIN folder of portal. This utility is required to be schedule to run in OS on daily basis.");
                    objsb.Append("<br/>");
                    objsb.Append("9. Please make sure that Employee is assigned with approver against all the approver level defined in this workflow. Assigning approver to employees can be done fromADMIN -> WORKFLOW -> ASSIGN APPROVER.");
                    objsb.Append("<br/>");
                    objsb.Append("10. When there is a possibility of having lesser no. of APPROVER LEVELs at top level of hierarchy, you can define same approver at more than one APPROVER LEVEL. The application will move to the appover based on the maximum stage of the approver and the application has to be addressed only once by such approver. ");
                    objsb.Append("<br/>");
                    // Notes 11 and 12 repeat the primary and secondary approver rules from
                    // separation request approval.
                    objsb.Append("11. Multiple Approvers can be assigned to the employees on a single level.One approver will be considered as a primary approver and you can assign multiple approvers for the single level by Secondary approver.\u00A0For Assigning the Primary or Secondary Approvers to the empployees goto Admin--> Workflow --> Assign Approver.");
                    objsb.Append("<br/>");
                    objsb.Append("12. The application will flow to all the approvers simultaneously who are assigned as a Primary and Secondary Approvers for the perticular level. The application will be treated as Approved/Cancelled when any one the approver from Primary or Secondary will Approve/Cancel the application.");
                    objsb.Append("<br/>");
                    objsb.Append("13. Please do not change the workflow Rules if there are pending applications for approval in the system.");
                    objsb.Append("<br/>");
                    objsb.Append("14. In case any approver is leaving, you can transfer the same APPROVER LEVEL to another approver, this will also transfer the pending applications, if any, kept by old approver to new approver. You can do this activity from WORK TRANSFER MODULE.");
                    objsb.Append("<br/>");
                }
            }
            catch (Exception e)
            {
            }
            // Reached after any branch. With no matching id it returns an empty string; after a
            // swallowed exception it returns whatever had been appended before the failure.
            return objsb.ToString();
        }
        #endregion
    }
}
