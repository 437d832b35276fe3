namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// A page of the channel documents table: order, page, and the name and modified-date filters.
/// </summary>
public class DocumentsTablePagedFilter
{
    public string OrderBy { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string Name { get; set; } = string.Empty;
    public DateTimeOffset? ModifiedStartDate { get; set; }
    public DateTimeOffset? ModifiedEndDate { get; set; }
}
