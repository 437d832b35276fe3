/*
 * A titled group of search results; Items starts empty, never null.
 */
namespace TalleRex.Core.WebPortal.Dto.GlobalSearch;

public class SearchResultGroup
{
    public string? Title { get; set; }

    public SearchResultItem[] Items { get; set; } = [];
}
