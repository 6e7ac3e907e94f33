namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        // The workflow modules (WorkModule_Mast.WorkModule_ID) the callers name. The ids are those the
        // queries of the code use as numbers (leave 1, training 2, shift 4, exit route 7, help desk 8,
        // attendance/swipe 10, travel 13, OT 17, short leave 21, separation 22, assets booking 25);
        // modules the code never numbers take ids of their own from 30.
        public enum Modules
        {
            Leave = 1, LeaveApp = 1, LeaveAdjEncashment = 1,
            Training = 2, TrainingNeed = 2,
            Reimbursement = 3, TransReimb = 3, VariablePayReimbursement = 3,
            Shift = 4, ShiftsTime = 4, Shift_Change = 4, ShiftChange = 4, ShiftSwap = 4,
            Expense = 5, PettyCash = 5,
            ExitClearance = 7, SeparationExitRouteCG = 7,
            HelpDesk = 8, QueryTicket = 8,
            PMS = 9,
            Attendance = 10, Swipe = 10, SwipeRequest = 10, Time_SWOT = 10, regularization = 10,
            TimeSheet = 11, Time_Sheet = 11, TimeSheeet = 11, Timesheet = 11,
            Overtime_Approve = 17, OtApproval = 17,
            ShortLeaves = 21,
            SeparationRequestApproval = 22, SeparationPullOutCG = 22,
            Asset = 25, AssetsAllocation = 25,
            CompOff = 30, LumpsumConveyanceRequest = 31, Dayfactor = 32, AssetsReturn = 33,
            ResourceAllocation = 34, ResourceCloseIssue = 35, ResourceEquip = 36, ResourceRequisition = 37,
            InvManForce = 38, Bririlia = 39, BdgRevision = 40, InsManFeeDiscRefund = 41, FinsAppPO = 42,
            FinsInvPymnt = 43, OutdoorDuty = 44, MonthlyAttendanceApproval = 45, RelocationDetails = 46,
            RelocationReq = 47, WorkPermit = 48, FEC_BonusDeclaration = 49
        }
    }
}
