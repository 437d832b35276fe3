/*
 * Lists storage spaces in a paged, sortable table placed inside an Authorize component set for
 * View access on the storage-spaces control. The table pulls each page through LoadPagedData,
 * which merges the table's paging and sort state with the page's own filter before calling the
 * controller. Each name links to the edit page, and an add button links to the add page with id
 * -1. Rows whose space is not in use get a delete button. A delete asks for confirmation, calls
 * the controller, then reloads the captured table reference so the list reflects the removal.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

#nullable disable
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageSpaces;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-spaces/index")]
public class Index : ComponentBase
{
	/// <summary>
	/// One filter instance is kept for the page's lifetime, and every page request combines it with
	/// the table's current filter in LoadPagedData.
	/// </summary>
	private readonly StorageSpacesTableFilter _filter = new StorageSpacesTableFilter();

	/// <summary>
	/// The reference capture in RenderTable sets this after the table renders. DeleteItem relies on
	/// it to refresh rows, which works because delete buttons only exist inside the table's own
	/// cells.
	/// </summary>
	private SimpleTable<StorageSpaceUi> _table;

	[Inject]
	public IStorageSpacesController StorageSpacesController { get; set; }

	[Inject]
	public IJSRuntime Js { get; set; }

	/// <summary>
	/// Puts the row id into the Id query parameter, formatted with the current culture, on the edit
	/// control's URL.
	/// </summary>
	private static string BuildStorageSpaceEditPageUrl(int storageSpaceId)
	{
		Control control = Control.StorageSpaces_Edit;
		QueryParams queryParams = new QueryParams
		{
			{
				QueryParam.Id,
				storageSpaceId.ToString(CultureInfo.CurrentCulture)
			}
		};
		QueryParams queryParams2 = queryParams;
		return UrlInfo.BuildUrl(control, null, null, null, queryParams2);
	}

	/// <summary>
	/// The add link also carries an Id, fixed at -1, instead of leaving it unset, which would give
	/// the edit page 0.
	/// </summary>
	private static string BuildCreateStorageSpaceUrl()
	{
		Control control = Control.StorageSpaces_Add;
		QueryParams queryParams = new QueryParams
		{
			{
				QueryParam.Id,
				"-1"
			}
		};
		QueryParams queryParams2 = queryParams;
		return UrlInfo.BuildUrl(control, null, null, null, queryParams2);
	}

	/// <summary>
	/// The text is the inverse of the flag: IsDisabled true shows the localized No, and false shows
	/// Yes. A null row throws instead of rendering an empty cell.
	/// </summary>
	private string IsActive(StorageSpaceUi storageSpace)
	{
		if (storageSpace == null)
		{
			throw new ArgumentNullException(nameof(storageSpace));
		}
		return storageSpace.IsDisabled ? this.Localize("No") : this.Localize("Yes");
	}

	/// <summary>
	/// Shows the converted gigabyte value, then a space and the localized unit label.
	/// </summary>
	private string ConvertBytesToGbText(long size)
	{
		return $"{BytesConverter.ConvertBytesToGb(size)} {this.Localize("Gb")}";
	}

	/// <summary>
	/// Confirmation is asked before the id is checked, so even an id of 0 shows the prompt. Either
	/// a zero id or a declined prompt ends the method without calling the controller.
	/// </summary>
	private async Task DeleteItem(int storageSpaceId)
	{
		bool confirm = await JsHelper.Confirm(Js, this.Localize("DeleteItemConfirmation"));
		if (storageSpaceId == 0 || !confirm)
		{
			return;
		}
		// A failure in the delete, the reload or the success toast is caught and shown as an error
		// toast, so it never escapes the click handler.
		try
		{
			await StorageSpacesController.DeleteStorageSpace(storageSpaceId);
			// The reload runs before the success toast, so the removed row is gone by the time the
			// message appears.
			await _table.Reload();
			await JsHelper.ToastSuccess(Js, this.Localize("SuccessfullyDeletedItem"));
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Authorize>(0);
		builder.AddComponentParameter(1, "Control", Control.StorageSpaces_Index);
		builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
		// The table is built as the Authorize component's child content, not directly in this
		// page's tree.
		builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderTable));
		builder.CloseComponent();
	}

	private void RenderTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SimpleTable<StorageSpaceUi>>(4);
		builder.AddComponentParameter(5, "Title", this.Localize("Title"));
		builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.StorageSpaces_Index.Icon));
		// LoadPagedData is the table's data source. DefaultOrderBy makes Name the initial sort.
		builder.AddComponentParameter(7, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<StorageSpaceUi>>>(LoadPagedData));
		builder.AddComponentParameter(9, "DefaultOrderBy", nameof(StorageSpaceUi.Name));
		builder.AddAttribute(8, "ActionsBar", (RenderFragment)RenderActionsBar);
		builder.AddAttribute(16, "Columns", (RenderFragment)RenderColumns);
		builder.AddComponentReferenceCapture(63, value => _table = (SimpleTable<StorageSpaceUi>)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Merges the table's filter with _filter into the DTO the controller takes, then has
	/// TableDataHelper convert the controller's paged result into the table's data shape.
	/// </summary>
	private async Task<SimpleTablePagedData<StorageSpaceUi>> LoadPagedData(SimpleTablePagedFilter filter)
	{
		return await TableDataHelper.ForSimpleTable<StorageSpaceUi>(
			StorageSpacesController.GetStorageSpacePaged(TableDataHelper.ToDto<StorageSpacesTableFilter>(filter, _filter)));
	}

	private void RenderActionsBar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<LinkButton>(9);
		builder.AddComponentParameter(10, "Url", BuildCreateStorageSpaceUrl());
		// The add button asks for Create access, separate from the View access set on the page.
		builder.AddComponentParameter(11, "Access", (AuthAccessType?)AuthAccessType.Create);
		builder.AddComponentParameter(12, "IconClass", "fas fa-plus");
		builder.AddComponentParameter(13, "Class", "btn btn-md btn-primary waves-effect waves-themed");
		builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, this.Localize("AddStorageSpaceButton"))));
		builder.CloseComponent();
	}

	private void RenderColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(17);
		// Only the name, service name and active columns are sortable; the four size columns are
		// not. Each name cell is a link to that row's edit page.
		builder.AddComponentParameter(18, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.Name));
		builder.AddComponentParameter(19, "Sortable", true);
		builder.AddAttribute(21, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content =>
		{
			content.OpenComponent<LinkButton>(22);
			content.AddComponentParameter(23, "Url", BuildStorageSpaceEditPageUrl(item.Id));
			content.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, item.Name)));
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(26, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(27);
		builder.AddComponentParameter(28, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.ServiceName));
		builder.AddComponentParameter(29, "Sortable", true);
		builder.CloseComponent();
		builder.AddMarkupContent(30, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(31);
		builder.AddComponentParameter(32, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.IsDisabled));
		builder.AddComponentParameter(33, "Sortable", true);
		builder.AddAttribute(34, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content => content.AddContent(35, IsActive(item))));
		builder.CloseComponent();
		builder.AddMarkupContent(36, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(37);
		// The size columns pass their byte values through ConvertBytesToGbText instead of showing
		// raw numbers.
		builder.AddComponentParameter(38, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.FsrmQuotaSizeBytes));
		builder.AddAttribute(39, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content => content.AddContent(40, ConvertBytesToGbText(item.FsrmQuotaSizeBytes))));
		builder.CloseComponent();
		builder.AddMarkupContent(41, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(42);
		builder.AddComponentParameter(43, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.UsedSizeBytes));
		builder.AddAttribute(44, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content => content.AddContent(45, ConvertBytesToGbText(item.UsedSizeBytes))));
		builder.CloseComponent();
		builder.AddMarkupContent(46, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(47);
		builder.AddComponentParameter(48, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.DiskFreeSpaceInBytes));
		builder.AddAttribute(49, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content => content.AddContent(50, ConvertBytesToGbText(item.DiskFreeSpaceInBytes))));
		builder.CloseComponent();
		builder.AddMarkupContent(51, "\r\n            ");

		builder.OpenComponent<SimpleColumn<StorageSpaceUi>>(52);
		builder.AddComponentParameter(53, "Field", (Expression<Func<StorageSpaceUi, object>>)(x => x.ActuallyUsedInBytes));
		// The last cell comes from RenderActuallyUsedCell, which can add a delete button beside
		// the size.
		builder.AddAttribute(54, "ChildContent", (RenderFragment<StorageSpaceUi>)(item => content => RenderActuallyUsedCell(content, item)));
		builder.CloseComponent();
	}

	private void RenderActuallyUsedCell(RenderTreeBuilder builder, StorageSpaceUi item)
	{
		builder.OpenElement(55, "div");
		builder.AddAttribute(56, "class", "delete-item");
		builder.AddAttribute(57, "b-adqldig4p8");
		builder.AddContent(58, ConvertBytesToGbText(item.ActuallyUsedInBytes));
		// The delete button appears only for spaces not in use and asks for Delete access. Its
		// click runs DeleteItem with that row's id.
		if (!item.IsUsed)
		{
			builder.OpenComponent<LinkButton>(59);
			builder.AddComponentParameter(60, "IconClass", "far fa-trash-alt");
			builder.AddComponentParameter(61, "Access", (AuthAccessType?)AuthAccessType.Delete);
			builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create(this, async () => await DeleteItem(item.Id)));
			builder.CloseComponent();
		}
		builder.CloseElement();
	}
}
