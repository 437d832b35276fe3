/*
 * Carries one directory entry to the import screen: its naming attributes, a primary email plus a
 * list of all addresses, its path and its account type.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;

public class DirectoryEntryForImportUi
{
    public string DisplayName { get; set; }

    public string AccountName { get; set; }

    public string UserPrincipalName { get; set; }

    public string PrimaryEmailAddress { get; set; }

    /// <summary>
    /// Not initialized, so it stays null until a caller assigns a list.
    /// </summary>
    public List<string> EmailAddresses { get; set; }

    public string Path { get; set; }

    public ExchangeAccountType Type { get; set; }
}
