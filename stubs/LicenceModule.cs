// Stand-in for the product's licence module (SpineEssData.dll and SoftwareLock.dll), which
// the first commit does not hold. Only the members the code calls. It grants nothing: every
// key check refuses, every licensed count or switch is off, and no setting turns them on.
namespace SoftwareLock
{
    public class SoftwareLock
    {
        // The machine's serial key; without the vendor's lock there is none.
        public string SerialKey { get { return string.Empty; } }
    }
}

namespace SpineEssData
{
    public partial class SpineEssData
    {
        public int InternalDBConnector { get; set; }
        public string DBConnector { get { return "0"; } }
        public int ClientID { get { return 0; } }
        public string ExpDate { get { return string.Empty; } }
        public bool ExpressAttenCalc { get { return false; } }
        public bool isSaasClient { get { return false; } }
        public bool EnableWhatsAPP { get { return false; } }
        public int empCount_PMS { get { return 0; } }
        public int empCount_REIM { get { return 0; } }

        public bool ValidateEssKey(string key) { return false; }
        public bool ValidateHRMobile(string key) { return false; }
        public bool ValidateAttenAPIRecalc(string key) { return false; }
        public bool ValidateVer608() { return false; }
        public bool SendWhatsAPP(string message, string mobileNo, string senderId) { return false; }
    }
}
