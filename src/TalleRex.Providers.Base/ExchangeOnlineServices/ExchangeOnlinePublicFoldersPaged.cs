namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One page of the public folders of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlinePublicFoldersPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlinePublicFolder> Items { get; set; }
}
