/*
 * Auto-properties on the shared partial class hold one request's working values. FillFamilyMemReq
 * and FillVisaMasterReq copy the columns of the row they read into them. The copy methods leave
 * the new request id and the last serial numbers they assigned in TempUpdateRequestId, FMSrNo and
 * VisaMastReqSrNo.
 */
using System;
using System.Data;

namespace BridaFen
{
    // Values of an edit request (family, visa, passport, licence, nominee, skills, languages)
    // that the request pieces of EmpInfoEdit read and the portal sets before saving.
    public partial class EmpInfoEdit
    {
        public string AppStatus { get; set; }
        /// <summary>
        /// Reset to 0 at the start of each copy method, then set to the new TempUpdateReq
        /// RequestId. It stays 0 when the source query returns no DataSet.
        /// </summary>
        public int TempUpdateRequestId { get; set; }
        public int FamMemId { get; set; }
        public int FMSrNo { get; set; }
        /// <summary>
        /// Shared by both fill methods: FillFamilyMemReq and FillVisaMasterReq each write it, so it
        /// holds the value from whichever ran last.
        /// </summary>
        public int UploadId { get; set; }
        /// <summary>
        /// The only nullable date here. FillFamilyMemReq assigns it only when the stored DOB is
        /// non-blank, so a blank DOB leaves the previous value in place.
        /// </summary>
        public DateTime? DOB { get; set; }
        public int VisaMastReqSrNo { get; set; }
        public string ApproverRemark { get; set; }
        public string f_Gender { get; set; }
        public int age { get; set; }
        /// <summary>
        /// Not nullable. When the stored IssueDate is blank, FillVisaMasterReq skips it, so it
        /// keeps its earlier value or DateTime.MinValue; VisaExpDate behaves the same way.
        /// </summary>
        public DateTime VisaIssueDate { get; set; }
        public int VisaFamSrNo { get; set; }
        public DateTime VisaExpDate { get; set; }
        public string TempUpdate_RecordStatus { get; set; }
        public string Relation { get; set; }
        public int PFNSrNo { get; set; }
        public string IsEmergency { get; set; }
        public string ContactNo { get; set; }
        public string Business { get; set; }
        /// <summary>
        /// CopyVisaMasterInReq writes this as the header's menuId, so it must be set before that
        /// call. CopyFamilyMemInReq writes the literal 123 instead.
        /// </summary>
        public int menuId { get; set; }
        public DataTable dtFamilyMem { get; set; }
        public int SkillId { get; set; }
        public int Lang_Id { get; set; }
        public string LangFluency { get; set; }
        public string FamilyMem_RecordStatus { get; set; }
        public string Aadarno { get; set; }
        public string WorkPermit { get; set; }
        public string VisaRemark { get; set; }
        public string VisaNo { get; set; }
        public string VisaName { get; set; }
        public string VisaDoc { get; set; }
        public int SKLUploadID { get; set; }
        public double SKLExpYear { get; set; }
        public string SKLCompetency { get; set; }
        public DateTime PassIssuedDate { get; set; }
        public string PassIssuePlace { get; set; }
        public string PassImmigration { get; set; }
        public DateTime PassExpiryDate { get; set; }
        public string PFNomineeAadhaarNo { get; set; }
        public int PFNUploadId { get; set; }
        public string PFNType { get; set; }
        public string PFNSubType { get; set; }
        public string PFNStayingWith { get; set; }
        public string PFNRelation { get; set; }
        public double PFNPer { get; set; }
        public string PFNName { get; set; }
        public string PFNIsMinor { get; set; }
        public string PFNGuardian { get; set; }
        public string PFNGAddress { get; set; }
        public DateTime PFNDate { get; set; }
        public DateTime PFNDOB { get; set; }
        public string PFNAddress { get; set; }
        public int LangUploadID { get; set; }
        public string LangCompetency { get; set; }
        public string DrvVehicleDet { get; set; }
        public string DrvTwoWheeler { get; set; }
        public string DrvThreeWheeler { get; set; }
        public DateTime DrvLicIssueDate { get; set; }
        public DateTime DrvLicExpDate { get; set; }
        public string DrvFourWheeler { get; set; }
        public string Citizenship { get; set; }
        public string Visa_RecordStatus { get; set; }
        public DataTable dtVisaMem { get; set; }
        public string Docno { get; set; }
        public bool CheckBioMatricTemplate = false;
    }
}
