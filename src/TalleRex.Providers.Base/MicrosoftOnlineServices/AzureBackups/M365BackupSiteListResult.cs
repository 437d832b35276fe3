using System.Collections.Generic;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The SharePoint sites a tenant offers for backup protection, with the log of the search.
/// </summary>
public class M365BackupSiteListResult
{
    public List<M365BackupSite> Sites { get; set; } = new List<M365BackupSite>();
    public string ErrorMessage { get; set; }
    public ExternalLog Log { get; set; } = new ExternalLog();
}
