namespace TalleRex.Providers.Base.OS
{
    /// <summary>One audit (SACL) rule of a path: the account, the audited rights and the audit flags.</summary>
    public class FileAuditRule
    {
        public string AccountName { get; set; }

        public string FileSystemRights { get; set; }

        public string AuditFlags { get; set; }
    }
}
