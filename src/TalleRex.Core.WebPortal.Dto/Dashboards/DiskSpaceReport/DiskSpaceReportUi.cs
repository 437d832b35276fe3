/*
 * Holds one disk space report row for a package: package id, name and count, status, quota, disk
 * space and usage percentage as integers, and the user's name, id, comments and email.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport
{
    public class DiskSpaceReportUi
    {
        public int PackageID { get; set; }
        public string PackageName { get; set; }
        public int PackagesNumber { get; set; }
        public int StatusID { get; set; }
        public int QuotaValue { get; set; }
        public int Diskspace { get; set; }
        public int UsagePercentage { get; set; }
        public string Username { get; set; }
        public int UserID { get; set; }
        public string UserComments { get; set; }
        public string Email { get; set; }
    }
}
