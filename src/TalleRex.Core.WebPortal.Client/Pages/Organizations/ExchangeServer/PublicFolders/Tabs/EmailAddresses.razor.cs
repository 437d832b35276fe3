/*
 * A Blazor tab lists a public folder's email addresses and lets the user add one, make one
 * selected address primary, and delete the selected non-primary ones. InitializeAsync fills
 * _addresses from the controller, and both the table's data delegate and the total line read that
 * field. Table selection comes back through SelectionChanged into _selectedAddresses, which
 * decides whether the action buttons are enabled. Each action shows a spinner and runs its
 * controller call inside DoAction with localized start and success messages. Add and delete then
 * refetch _addresses, and every action reloads the table through the captured reference.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;

using Components.FormControls;
using Components.FormGroups;
using Components.Helpers;
using Components.SimpleTable;
using Dto.Organizations.Organization.ActiveUsers;
using ExchangeOnline.DistributionList.SharedControls;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Shared;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/public-folder/addresses")]
public class EmailAddresses : EditPublicFolderBase
{
	/// <summary>
	/// Filled by the reference capture when the editor renders and null before that, which is why
	/// AddAddress checks it before reading the input.
	/// </summary>
	private EOEmailAdressEditor _addressEditor;
	/// <summary>
	/// Starts as an empty array so the Length and Any checks work before the table reports any
	/// selection. SelectionChanged replaces the whole array.
	/// </summary>
	private ExchangeEmailAddressUi[] _selectedAddresses = [];
	/// <summary>
	/// Stays null until InitializeAsync returns, and the list panel is not rendered while it is
	/// null.
	/// </summary>
	private ExchangeEmailAddressUi[] _addresses;
	/// <summary>
	/// The table is captured only when the panel renders, so every use goes through a
	/// null-conditional call.
	/// </summary>
	private ISimpleTable _table;

	private void SelectionChanged(ExchangeEmailAddressUi[] selectedItems)
	{
		_selectedAddresses = selectedItems;
	}

	/// <summary>
	/// Only exactly one selected row enables the button: two selected rows give Length 2, so it is
	/// disabled.
	/// </summary>
	private bool PrimaryDisabled() =>
		_selectedAddresses.Length != 1;

	private bool DeleteDisabled()
	{
		// With one primary and one secondary row selected, the button is enabled, and
		// DeleteAddresses then sends only the secondary address.
		return !_selectedAddresses.Any() || Array.TrueForAll(_selectedAddresses, s => s.IsPrimary);
	}

	protected override async Task InitializeAsync()
	{
		// Replaces the whole array. Add and delete call this again so the table's data delegate
		// returns the updated list.
		_addresses = await Controller.GetEmailAddresses(OrgItemId, PublicFolderId);
	}

	private async Task SetPrimaryAddress()
	{
		// The button's Disabled value comes from the last render, so the handler checks the count
		// again and warns instead of calling the server.
		if (_selectedAddresses.Length != 1)
		{
			await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<EmailAddresses>(this, "Warning.SetPrimary"));
			return;
		}

		// The flags are not rewritten locally: a successful call reloads them from the server in
		// DoAction, and a failed one leaves them as they were. With an empty or unloaded list
		// nothing is sent.
		if (_addresses != null && _addresses.Any())
		{
			await SetPrimary();
			_table?.Reload(true);
		}
	}

	private async Task SetPrimary()
	{
		// The single selected row is the address to send. A null result skips the call.
		ExchangeEmailAddressUi primary = _selectedAddresses.FirstOrDefault();
		if (primary != null)
		{
			// The finally block closes the spinner even when DoAction throws. The null check
			// covers a helper that returned no spinner.
			GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
			try
			{
				await DoAction(async () =>
				{
					// A missing address is sent as an empty string instead of null.
					await Controller.SetPrimaryEmailAddress(OrgItemId, PublicFolderId, primary.EmailAddress ?? string.Empty);
				}, LocalizationHelper.Localize<EmailAddresses>(this, "Init.SetPrimary"), LocalizationHelper.Localize<EmailAddresses>(this, "Success.SetPrimary"));
			}
			finally
			{
				if (spinner != null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
	}

	private async Task AddAddress()
	{
		if (_addressEditor != null)
		{
			// An empty account name stops with a warning before any spinner is shown or any
			// request is sent.
			if (string.IsNullOrEmpty(_addressEditor.Email.AccountName))
			{
				await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<EmailAddresses>(this, "Error.EmailEmpty"));
				return;
			}

			GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
			try
			{
				await DoAction(async () =>
				{
					await Controller.AddEmailAddress(OrgItemId, PublicFolderId, _addressEditor.Email.Email);
					// Clearing the input is inside the action, so it runs only after
					// AddEmailAddress returns without throwing.
					_addressEditor.Email.AccountName = string.Empty;
					await InitializeAsync();
					_table?.Reload(true);
				}, LocalizationHelper.Localize<EmailAddresses>(this, "Init.Add"), LocalizationHelper.Localize<EmailAddresses>(this, "Success.Add"));
			}
			finally
			{
				if (spinner != null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
	}

	private async Task DeleteAddresses()
	{
		if (_selectedAddresses.Any())
		{
			// Where is lazy but bound to the array held now, so it runs at ToArray inside the
			// action. Primary rows are filtered out, so the primary address is never sent.
			IEnumerable<ExchangeEmailAddressUi> toDelete = _selectedAddresses.Where(s => s.IsPrimary == false);
			GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
			try
			{
				await DoAction(async () =>
				{
					await Controller.DeleteEmailAddresses(OrgItemId, PublicFolderId, toDelete.Select(e => e.EmailAddress).ToArray());
					await InitializeAsync();
					_table?.Reload(true);
				}, LocalizationHelper.Localize<EmailAddresses>(this, "Init.DeleteAddresses"), LocalizationHelper.Localize<EmailAddresses>(this, "Success.DeleteAddresses"));
			}
			finally
			{
				if (spinner != null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The sequence numbers are fixed literals because Blazor's diffing matches frames by them
		// across renders. Gaps in the numbering are allowed, but a number must not change between
		// renders.
		builder.OpenComponent<EditPublicFolder<ExchangeEmailAddressUi[]>>(0);
		builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
		builder.AddComponentParameter(2, "PackageId", PackageId);
		builder.AddComponentParameter(3, "PublicFolderId", (int?)PublicFolderId);
		builder.AddComponentParameter(4, "HideSaveButtons", true);
		builder.AddComponentParameter(6, "CurrentTab", PublicFolderTabs.EmailAddresses);
		builder.AddComponentParameter(7, "Model", _addresses);
		builder.AddComponentParameter(8, "MailEnabledVisible", MailEnabledVisible);
		builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
		{
			// While loading, only the spinner renders. The editor and table are not created, so
			// their captured references keep their earlier values.
			if (Loading)
			{
				content.OpenComponent<Spinner>(10);
				content.CloseComponent();
				return;
			}

			content.OpenComponent<EditorWithLabel>(11);
			content.AddComponentParameter(12, "Label", LocalizationHelper.Localize<EmailAddresses>(this, "Label.New"));
			content.AddAttribute(13, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenComponent<EOEmailAdressEditor>(14);
				editor.AddComponentParameter(15, "OrgItemId", OrgItemId);
				// This capture gives AddAddress the editor's current Email object.
				editor.AddComponentReferenceCapture(16, value => _addressEditor = (EOEmailAdressEditor)value);
				editor.CloseComponent();
			}));
			content.CloseComponent();

			content.OpenComponent<Button>(18);
			content.AddComponentParameter(19, "IconClass", "fas fa-plus");
			content.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, AddAddress));
			content.AddComponentParameter(21, "Class", "mb-3 mt-3");
			content.AddAttribute(22, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(23, LocalizationHelper.Localize<EmailAddresses>(this, "Button.Add"));
			}));
			content.CloseComponent();

			if (_addresses != null)
			{
				content.OpenComponent<CollapsedPanel>(24);
				content.AddAttribute(25, "Header", (RenderFragment)(header =>
				{
					header.AddContent(26, LocalizationHelper.Localize<EmailAddresses>(this, "List.Addresses"));
				}));
				content.AddAttribute(27, "Body", (RenderFragment)(body =>
				{
					body.OpenComponent<SimpleTable<ExchangeEmailAddressUi>>(28);
					// The delegate reads _addresses when it is called, not when it is built, so
					// Reload(true) after InitializeAsync shows the refetched list.
					body.AddComponentParameter(29, "Data", (Func<Task<ExchangeEmailAddressUi[]>>)(() => SimpleTableDataHelper.ForSimpleTable(_addresses)));
					body.AddComponentParameter(30, "ShowColumnVisibility", false);
					body.AddComponentParameter(31, "ShowInPanel", false);
					body.AddComponentParameter(32, "ShowPager", false);
					body.AddComponentParameter(33, "ShowPageSize", false);
					body.AddComponentParameter(34, "Selectable", true);
					// A callback created for this component re-renders it after SelectionChanged.
					// That re-render recomputes PrimaryDisabled and DeleteDisabled for the buttons
					// below.
					body.AddComponentParameter(35, "OnSelectedChanged", EventCallback.Factory.Create<ExchangeEmailAddressUi[]>(this, SelectionChanged));
					body.AddAttribute(36, "ActionsBar", (RenderFragment)(actions =>
					{
						actions.OpenComponent<Button>(37);
						actions.AddComponentParameter(38, "IconClass", "fas fa-check");
						actions.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, SetPrimaryAddress));
						actions.AddComponentParameter(40, "Disabled", PrimaryDisabled());
						actions.AddAttribute(41, "ChildContent", (RenderFragment)(text =>
						{
							text.AddContent(42, LocalizationHelper.Localize<EmailAddresses>(this, "Button.SetPrimary"));
						}));
						actions.CloseComponent();

						actions.OpenComponent<Button>(44);
						actions.AddComponentParameter(45, "IconClass", "fas fa-minus");
						actions.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, DeleteAddresses));
						actions.AddComponentParameter(47, "Disabled", DeleteDisabled());
						actions.AddAttribute(48, "ChildContent", (RenderFragment)(text =>
						{
							text.AddContent(49, LocalizationHelper.Localize<EmailAddresses>(this, "Button.DeleteSelected"));
						}));
						actions.CloseComponent();
					}));
					body.AddAttribute(50, "Columns", (RenderFragment)(columns =>
					{
						columns.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(51);
						columns.AddComponentParameter(52, "Width", (int?)29);
						columns.AddComponentParameter(53, "WidthUnit", SizeUnit.Percent);
						columns.AddComponentParameter(54, "Property", "EmailAddress");
						columns.AddAttribute(55, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>)(context => cell =>
						{
							if (context != null)
							{
								cell.AddContent(56, context.EmailAddress);
							}
						}));
						columns.CloseComponent();

						columns.OpenComponent<SimpleColumn<ExchangeEmailAddressUi>>(58);
						columns.AddComponentParameter(59, "Width", (int?)29);
						columns.AddComponentParameter(60, "WidthUnit", SizeUnit.Percent);
						columns.AddComponentParameter(61, "Property", "IsPrimary");
						columns.AddAttribute(62, "ChildContent", (RenderFragment<ExchangeEmailAddressUi>)(context => cell =>
						{
							if (context != null && context.IsPrimary)
							{
								// Primary rows show an icon in this column, and other rows leave
								// the cell empty.
								cell.AddMarkupContent(63, "<i class=\"fal fa-info-circle\"></i>");
							}
						}));
						columns.CloseComponent();
					}));
					body.AddComponentReferenceCapture(64, value => _table = (SimpleTable<ExchangeEmailAddressUi>)value);
					body.CloseComponent();

					body.OpenElement(66, "span");
					body.OpenElement(67, "strong");
					body.AddContent(68, LocalizationHelper.Localize<EmailAddresses>(this, "Label.Total"));
					body.CloseElement();
					body.AddContent(69, " ");
					// The total counts every loaded address, not the selected ones.
					body.AddContent(70, _addresses.Length);
					body.CloseElement();
				}));
				content.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}
}
