using System.Management.Automation.Runspaces;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    public partial class Windows2012
    {
        #region FSRM quotas

        private const string FsrmFeatureName = "FS-Resource-Manager";

        /// <summary>True when the File Server Resource Manager role service is installed.</summary>
        public bool CheckFileServicesInstallation()
        {
            var cmd = new Command("Get-WindowsFeature");
            cmd.Parameters.Add("Name", FsrmFeatureName);

            var feature = ExecuteCommand(cmd, null, true).FirstOrDefault();

            return feature != null && GetPSObjectProperty(feature, "Installed") is true;
        }

        public void InstallFsrmService()
        {
            var cmd = new Command("Install-WindowsFeature");
            cmd.Parameters.Add("Name", FsrmFeatureName);
            cmd.Parameters.Add("IncludeManagementTools", true);

            ExecuteCommand(cmd);
        }

        /// <summary>
        /// The FSRM quota on the folder: Size and Usage in MB, Usage also in bytes, soft or hard.
        /// A folder without a quota gives Size and Usage -1. The WMI account is not needed by the
        /// FSRM cmdlets, which run as the runspace's account.
        /// </summary>
        public Quota GetQuotaOnFolder(string folderPath, string wmiUserName, string wmiPassword)
        {
            var cmd = new Command("Get-FsrmQuota");
            cmd.Parameters.Add("Path", folderPath);

            var fsrmQuota = ExecuteCommand(cmd, null, true).FirstOrDefault();
            if (fsrmQuota == null)
                return new Quota { Size = -1, Usage = -1, UsageInBytes = -1 };

            var sizeBytes = Convert.ToInt64(GetPSObjectProperty(fsrmQuota, "Size") ?? 0L);
            var usageBytes = Convert.ToInt64(GetPSObjectProperty(fsrmQuota, "Usage") ?? 0L);

            return new Quota
            {
                Size = (int)(sizeBytes / 1048576),
                Usage = (int)(usageBytes / 1048576),
                UsageInBytes = usageBytes,
                QuotaType = GetPSObjectProperty(fsrmQuota, "SoftLimit") is true ? QuotaType.Soft : QuotaType.Hard
            };
        }

        /// <summary>
        /// Sets the FSRM quota of the folder to quotaLimit (PowerShell size text, "500MB") as a hard
        /// or soft limit, creating the quota or changing the one there. A limit of -1 (unlimited),
        /// and any mode other than 0, take the quota off instead.
        /// </summary>
        public void SetQuotaLimitOnFolder(string folderPath, QuotaType quotaType, string quotaLimit, int mode,
            string wmiUserName, string wmiPassword)
        {
            Log.WriteStart("SetQuotaLimitOnFolder");
            Log.WriteInfo("FolderPath : {0}, Limit : {1}", folderPath, quotaLimit);

            try
            {
                if (mode != 0 || quotaLimit == "-1")
                {
                    RemoveOldQuotaOnFolder(folderPath);
                    return;
                }

                if (!System.Text.RegularExpressions.Regex.IsMatch(quotaLimit ?? "", @"^\d+(KB|MB|GB|TB)?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    throw new ArgumentException($"'{quotaLimit}' is not a quota size", nameof(quotaLimit));

                var path = PowerShellQuote.InSingleQuotes(folderPath);
                var softLimit = quotaType == QuotaType.Soft ? "$true" : "$false";

                ExecuteScript(new[]
                {
                    $"if (Get-FsrmQuota -Path '{path}' -ErrorAction SilentlyContinue) {{ Set-FsrmQuota -Path '{path}' -Size {quotaLimit} -SoftLimit:{softLimit} }} " +
                    $"else {{ New-FsrmQuota -Path '{path}' -Size {quotaLimit} -SoftLimit:{softLimit} }}"
                });
            }
            finally
            {
                Log.WriteEnd("SetQuotaLimitOnFolder");
            }
        }

        /// <summary>Takes the FSRM quota off the folder; a folder without one is left alone.</summary>
        public void RemoveOldQuotaOnFolder(string folderPath)
        {
            var cmd = new Command("Remove-FsrmQuota");
            cmd.Parameters.Add("Path", folderPath);
            cmd.Parameters.Add("Confirm", false);

            ExecuteCommand(cmd, null, true);
        }

        #endregion
    }
}
