/*
 * One search hit with a title, a colour string and a target URL.
 */
namespace TalleRex.Core.WebPortal.Dto.GlobalSearch;

public class SearchResultItem
{
    public string? Title { get; set; }

    public string? Color { get; set; }

    public string? Url { get; set; }
}
