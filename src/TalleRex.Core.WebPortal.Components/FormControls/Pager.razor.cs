namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Represents the Pager component.
/// </summary>
public partial class Pager : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Gets or sets the page size.
    /// </summary>
    [Parameter] public int PageSize { get; set; }

    /// <summary>
    /// Gets or sets the record count.
    /// </summary>
    [Parameter] public int RecordsCount { get; set; }

    /// <summary>
    /// Gets or sets the page index.
    /// </summary>
    [Parameter] public int PageIndex { get; set; }

    /// <summary>
    /// Gets or sets the pageIndexChanged event.
    /// </summary>
    [Parameter] public EventCallback<int> PageIndexChanged { get; set; }

    /// <summary>
    /// The localizer for <see cref="Pager"/>.
    /// </summary>
    [Inject] private IStringLocalizer<Pager> Loc { get; set; } = null!;

    #endregion Parameters

    #region Fields

    /// <summary>
    /// Up to nine page buttons are shown in full mode; compact mode lists every page only while
    /// there are five or fewer.
    /// </summary>
    private const int MaxPageCount = 9;
    #endregion

    #region Methods

    /// <summary>
    /// This method will get the pages count.
    /// </summary>
    /// <returns></returns>
    private int GetPagesCount() => RecordsCount / PageSize + (RecordsCount % PageSize > 0 ? 1 : 0);

    /// <summary>
    /// This method will get the last page number.
    /// </summary>
    /// <returns></returns>
    private int GetLastPageNumber()
    {
        var selectedPage = PageIndex + 1;
        var pagesCount = GetPagesCount();

        // This gives the same last page as GetPages, so the next button is disabled exactly when
        // the shown window ends at the current page.
        if (pagesCount > MaxPageCount)
        {
            // if the selected page is bigger than total pages count - 4
            // then we show the last 9 pages
            if (selectedPage > pagesCount - 4)
            {
                // Near the end the window is pinned to the final page.
                return pagesCount;
            }
        }

        // otherwise we show the 4 pages before selected page
        var temp = Math.Max(selectedPage - 4, 1);

        // and the 4 after the selected page
        // but is biger than the last page, we show the last page
        return Math.Min(pagesCount, temp + MaxPageCount - 1);
    }

    /// <summary>
    /// This method will render the pages.
    /// </summary>
    /// <param name="pages"></param>
    /// <returns></returns>
    private RenderFragment RenderPages(int[] pages) => builder =>
    {
        foreach (var page in pages)
        {
            // if page text is a number > 0
            if (page > 0)
            {
                var pageIndex = page - 1;
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "type", "button");
                builder.AddAttribute(2, "class", $"pager-btn pager-btn--number {(pageIndex == PageIndex ? "pager-btn--active" : "")}");
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    // Clicking the page that is already active raises no event.
                    if (pageIndex != PageIndex)
                    {
                        PageIndexChanged.InvokeAsync(pageIndex);
                    }
                }));
                builder.AddContent(4, page);
                builder.CloseElement();
            }
            // otherwise it's a "..." as placeholder
            else
            {
                // Ellipsis entries share sequence number 5 and have no handler, so they cannot be
                // clicked.
                builder.AddMarkupContent(5, @"<button type=""button"" class=""pager-btn pager-btn--number pager-btn--ellipsis"" disabled>
                    ...
                </button>");
            }
        }
    };

    /// <summary>
    /// This method will return compact pages.
    /// </summary>
    /// <returns></returns>
    private int[] GetCompactPages()
    {
        var pagesCount = GetPagesCount();
        if (pagesCount <= MaxPageCount - 4)
        {
            return Enumerable.Range(1, pagesCount).ToArray();
        }

        var currentPage = PageIndex + 1;
        var result = new List<int> { 1 };

        // Example with 20 pages on page 10: 1, -1, 10, -1, 20; on page 2 the first gap is left out
        // because page 2 is next to page 1.
        if (currentPage > 2) result.Add(-1);
        // The first and last pages are always added on their own, so the current page is added
        // only when it lies strictly between them.
        if (currentPage > 1 && currentPage < pagesCount) result.Add(currentPage);
        if (currentPage < pagesCount - 1) result.Add(-1);

        result.Add(pagesCount);
        return result.ToArray();
    }

    /// <summary>
    /// This method will get the array of pages.
    /// </summary>
    /// <returns></returns>
    private int[] GetPages()
    {
        var selectedPage = PageIndex + 1;
        var pagesCount = GetPagesCount();

        int firstPage, lastPage;
        if (pagesCount > MaxPageCount)
        {
            // if the selected page is bigger than total pages count - 4
            // then we show the last 9 pages
            if (selectedPage > pagesCount - 4)
            {
                // Example with 20 pages on page 18: the window is pages 12 to 20.
                firstPage = pagesCount - MaxPageCount + 1;
                lastPage = pagesCount;
            }
            // otherwise we show the 4 pages before selected page
            // and the 4 after the selected page
            // but is biger than the last page, we show the last page
            else
            {
                // Example with 20 pages on page 10: the window is pages 6 to 14; on page 2 it
                // starts at page 1 and runs to page 9.
                var temp = Math.Max(selectedPage - 4, 1);
                firstPage = temp;
                lastPage = Math.Min(pagesCount, temp + MaxPageCount - 1);
            }
        }
        // otherwise, we show all pages
        else
        {
            firstPage = 1;
            lastPage = pagesCount;
        }

        var length = lastPage - firstPage + 1;
        // With no records length is 0 and the array is empty; the edits below run only when there
        // are more than nine pages, so the window then has nine entries.
        var pages = length < 0 ? Array.Empty<int>() : Enumerable.Range(firstPage, length).ToArray();

        if (pagesCount > MaxPageCount)
        {
            if (pages[0] != 1)
            {
                // if the first page is not the first page, we show the first page and a dot
                pages[0] = 1;
                // The first two slots become page 1 and a gap, so the window keeps nine entries,
                // e.g. 6..14 becomes 1, -1, 8..14.
                pages[1] = -1;
            }

            if (pages[^1] != pagesCount)
            {
                // if the last page is not the last page, we show the last page and a dot
                pages[^1] = pagesCount;
                // The last two slots likewise become a gap and the final page, e.g. 1, -1, 8..12,
                // -1, 20.
                pages[^2] = -1;
            }
        }
        return pages;
    }
    #endregion Methods
}
