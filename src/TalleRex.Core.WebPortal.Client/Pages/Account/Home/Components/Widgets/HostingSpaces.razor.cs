/*
 * Fetches the current user's packages through PackageController, maps each one to a HostingSpaceUi
 * row and renders the rows as a four-column table inside a WidgetLayout. OnInitializedAsync awaits
 * LoadData before calling the base method, so the body shows a spinner until the finally block
 * sets _isLoaded and requests a rerender. A failed fetch is shown as a toast and leaves the table
 * empty. The header's Options component removes the widget under the key "HostingSpaces".
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class HostingSpaces : WidgetBase
{
    /// <summary>
    /// Starts as an empty array, so an empty or failed fetch still gives the table zero rows
    /// instead of null.
    /// </summary>
    private HostingSpaceUi[] _hostingSpaces = [];
    /// <summary>
    /// BuildRenderTree reads this flag: false shows the spinner and true shows the table. Only the
    /// finally block in LoadData sets it.
    /// </summary>
    private bool _isLoaded;

    #region Functions

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            var result = await PackageController.GetMyPackages(UserId);

            // An empty result returns early, but the finally block still runs, so the widget shows
            // an empty table.
            if (!result.Any()) return;

            // The array is assigned only after every row is mapped, so an exception thrown here
            // keeps the previous empty array. Id carries PackageId, which the name cell uses to
            // build its link.
            _hostingSpaces = result
                .Select(x => new HostingSpaceUi
                {
                    Id = x.PackageId,
                    Name = x.PackageName,
                    Server = x.ServerName,
                    CreationDate = x.PurchaseDate,
                    Status = x.StatusId
                }).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // The finally block runs on the success, empty and error paths alike, so the spinner
            // never stays up after LoadData finishes.
            _isLoaded = true;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Combines Control.SpaceHome_Index, the current UserId and the package id into the link for
    /// that space's home page.
    /// </summary>
    private string GetSpaceHomeUrl(int id)
        => UrlInfo.BuildUrl(Control.SpaceHome_Index, UserId, id);
    
    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers 0 to 35 identify each call site for Blazor's diffing, so they must stay
    /// constant and unique when this tree is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", this.Localize("Title"));
        builder.AddComponentParameter(2, "Class", "widget--table");
        builder.AddAttribute(3, "HeaderContent", (RenderFragment)(header =>
        {
            header.OpenComponent<Options>(4);
            header.AddComponentParameter(5, "OnRemove",
                EventCallback.Factory.Create(this, () => Remove("HostingSpaces")));
            header.CloseComponent();
        }));
        builder.AddAttribute(6, "BodyContent", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "widget-table");
            if (_isLoaded)
            {
                body.OpenComponent<SimpleTable<HostingSpaceUi>>(9);
                // The table gets its rows through a delegate over the already loaded array, passed
                // via SimpleTableDataHelper.
                body.AddComponentParameter(10, "Data",
                    new Func<Task<HostingSpaceUi[]>>(() => SimpleTableDataHelper.ForSimpleTable(_hostingSpaces)));
                // The panel, page-size, column-visibility and pager controls are all switched off
                // so the table fits the compact widget.
                body.AddComponentParameter(11, "ShowInPanel", false);
                body.AddComponentParameter(12, "ShowPageSize", false);
                body.AddComponentParameter(13, "ShowColumnVisibility", false);
                body.AddComponentParameter(14, "ShowPager", false);
                body.AddAttribute(15, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<HostingSpaceUi>>(16);
                    columns.AddComponentParameter(17, "Field",
                        (Expression<Func<HostingSpaceUi, object>>)(x => x.Name));
                    // The name cell renders as a LinkButton pointing to that space's home page.
                    columns.AddAttribute(18, "Template", (RenderFragment<HostingSpaceUi>)(context => cell =>
                    {
                        cell.OpenComponent<LinkButton>(19);
                        cell.AddComponentParameter(20, "Url", GetSpaceHomeUrl(context.Id));
                        cell.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
                        {
                            content.AddContent(22, context.Name);
                        }));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<HostingSpaceUi>>(23);
                    columns.AddComponentParameter(24, "Field",
                        (Expression<Func<HostingSpaceUi, object>>)(x => x.Server));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<HostingSpaceUi>>(25);
                    columns.AddComponentParameter(26, "Field",
                        (Expression<Func<HostingSpaceUi, object>>)(x => x.CreationDate));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<HostingSpaceUi>>(27);
                    columns.AddComponentParameter(28, "Field",
                        (Expression<Func<HostingSpaceUi, object>>)(x => x.Status));
                    columns.AddAttribute(29, "Template", (RenderFragment<HostingSpaceUi>)(context => cell =>
                    {
                        cell.OpenElement(30, "span");
                        // The lowercased status text becomes a CSS modifier, so a Status whose
                        // text is "Active" yields "widget-table__status active". The invariant
                        // culture keeps that casing the same in every UI culture.
                        cell.AddAttribute(31, "class",
                            "widget-table__status " + context.Status.ToString().ToLower(CultureInfo.InvariantCulture));
                        cell.AddContent(32, context.Status);
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                }));
                body.CloseComponent();
            }
            else
            {
                // This spinner is shown while _isLoaded is still false.
                body.OpenElement(33, "div");
                body.AddAttribute(34, "class", "spinner-wrap");
                body.OpenComponent<Spinner>(35);
                body.CloseComponent();
                body.CloseElement();
            }
            // Closes the widget-table div, which both branches share.
            body.CloseElement();
        }));
        builder.CloseComponent();
    }

    #endregion
}
