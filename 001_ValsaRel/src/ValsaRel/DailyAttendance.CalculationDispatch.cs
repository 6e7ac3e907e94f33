/*
 * Sends a daily attendance update for one employee and date to one of two recalculation routines,
 * first building employee and setup data if the caller passes none.
 */
using System;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using PelriZa;
using HRUserSetup;
using BridaFen;
using SpineEssData;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        public void UpdateDailyAttendance2015(int mEmpCode, DateTime mDate, string InOut, DateTime? CurrentEntryTime = null, EmpInfo pobjEmpInfo = null, PayslipUserSetUp pobjUserSetup = null, bool doNotUpdadteShift = false)
        {
            // A setup passed in by the caller is used as it is, without reloading.
            if (pobjUserSetup == null) {
                pobjUserSetup = new PayslipUserSetUp(mProvider);
                pobjUserSetup.getAttendanceSetting();
                pobjUserSetup.GetAttenSett();
            }

            // Runs even for a caller's setup, before the express-method flag is read below.
            pobjUserSetup.GetRecalculateAttenSetting();

            if (pobjEmpInfo == null) {
                pobjEmpInfo = new EmpInfo(mProvider);
                pobjEmpInfo.CallFill_EmpInfo(mEmpCode);
            }

            // Prefixing "" makes a null auto-shift value read as 0. So the express path needs a
            // nonzero code, an entry time, auto-shift 1 and exactly "Y".
            if (mEmpCode != 0 && CurrentEntryTime != null && Conversion.Val("" + pobjEmpInfo.EmpAssignAutoShift) == 1 && pobjUserSetup.RecalAttExpressMethod == "Y") {
                UpdateDailyAttendance2019(mEmpCode, mDate, InOut, CurrentEntryTime, pobjEmpInfo, pobjUserSetup, doNotUpdadteShift);
            } else {
                UpdateDailyAttendance2015_current(mEmpCode, mDate, InOut, CurrentEntryTime, pobjEmpInfo, pobjUserSetup, doNotUpdadteShift);
            }

        }

    }
}
