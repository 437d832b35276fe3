namespace TalleRex.Providers.Base.HostedSolution.Import;

/// <summary>
/// An Active Directory object found for import into an organization.
/// </summary>
public class DirectoryEntryForImport
{
    public string DisplayName { get; set; }
    public string AccountName { get; set; }
    public string UserPrincipalName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public List<string> EmailAddresses { get; set; }
    public string Path { get; set; }
    public ExchangeAccountType Type { get; set; }
}
