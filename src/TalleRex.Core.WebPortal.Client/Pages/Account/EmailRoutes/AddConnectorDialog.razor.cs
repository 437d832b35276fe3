/*
 * A Blazor dialog that collects a new mail connector for one email route and saves it. OpenDialog
 * reloads the organization's domains, resets the sender-matching choice, the domain selection and
 * the model, then opens the first dialog. NewConnectorReview swaps that dialog for a review
 * dialog. SaveConnectorAsync validates the form, copies the chosen domains into the model, creates
 * the connector, closes both dialogs and notifies the parent through OnSaved.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;

using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

public partial class AddConnectorDialog : ComponentBase
	{
	[Parameter] public int OrgItemId { get; set; }
	[Parameter] public int EmailRouteId { get; set; }
	[Parameter] public EventCallback OnSaved { get; set; }

	[Inject] protected IStringLocalizer<AddConnectorDialog> Loc { get; set; } = default!;
	[Inject] IJSRuntime JS { get; set; } = default!;
	[Inject] IEmailRoutesController EmailRoutesController { get; set; } = default!;
	[Inject] IDomainSelectorController DomainSelectorController { get; set; } = default!;


	//Dropdowns

	SortedDictionary<SenderMatchingTypes, string> SenderMatchingTypesList => new()
	{
		{SenderMatchingTypes.Domains , Loc.GetString("SenderDomainsDescription")},
		{SenderMatchingTypes.SenderIPs, Loc.GetString("SenderIPAddressesDescription")}

	};


	enum SenderMatchingTypes { Domains, SenderIPs };

	/// <summary>
	/// Stays unset until GetDomainsByCustomer has run.
	/// </summary>
	DropdownSelectorItem<string>[] DomainsList { get; set; } = default!;

	async Task GetDomainsByCustomer(int customerId)
		{
		var organizationDomains = await DomainSelectorController.GetOrganizationDomains(customerId,
			false);

		// The "*" entry always comes first, followed by one entry per organization domain, with a
		// null name shown as empty; for example, domains a.com and b.com give *, a.com, b.com.
		DomainsList = organizationDomains
			.Select(x => new DropdownSelectorItem<string>(
				x.DomainName ?? "",
				x.DomainName ?? "",
				false))
			.Prepend(new DropdownSelectorItem<string>("*", "*"))
			.ToArray();
		}



	void OnSelectedDomainsChanged(IReadOnlyList<string> domains)
		{
		// Stores a copy, so later changes to the dropdown's list do not alter the saved selection.
		_selectedDomains = domains.ToArray();
		}



	TalleRex.Core.WebPortal.Components.FormControls.ModalDialog? _connectorDialogRef = null;
	TalleRex.Core.WebPortal.Components.FormControls.ModalDialog? _connectorReviewDialogRef = null;
	EditForm? _connectorForm;
	SenderMatchingTypes SelectedSenderMatchingType;
	string[] _selectedDomains = [];
	NewMailConnectorUI? _model;


	async Task ResetNewConnectorModel()
		{
		await GetDomainsByCustomer(OrgItemId);

		SelectedSenderMatchingType = SenderMatchingTypes.Domains;
		_selectedDomains = [];
		_model = new NewMailConnectorUI();
		}



	public async Task OpenDialog()
		{
		// If the modal has not been bound yet, the call does nothing.
		if (_connectorDialogRef is not null)
			{
			await ResetNewConnectorModel();
			// Re-renders so the fresh model and selection are shown before the dialog opens.
			StateHasChanged();

			await _connectorDialogRef.OpenDialog();
			}
		}

	


	async Task NewConnectorReview()
		{
		if (_connectorReviewDialogRef is not null)
			{
			await _connectorDialogRef!.Close();
			await _connectorReviewDialogRef.OpenDialog();
			}
		}




	async Task SaveConnectorAsync()
		{
		// The spinner is disposed when the method exits, including after an error.
		await using var spinner = await JsHelper.ShowSpinner(JS);

		try
			{
			// If validation fails, nothing is sent and both dialogs stay as they are.
			if (await _connectorForm!.Validate())
				{
				FillDomainsForModel(_model!);
				await EmailRoutesController.CreateEmailConnector(OrgItemId, EmailRouteId, _model!);
				await _connectorReviewDialogRef!.Close();
				await JsHelper.ToastSuccess(JS);

				if (OnSaved.HasDelegate)
					{
					await OnSaved.InvokeAsync();
					}
				await _connectorDialogRef!.Close();
				}
			}
		catch (Exception ex)
			{
			// Any failure from the save or from closing a dialog ends up here as an error toast.
			await ErrorHelper.ToastError(JS, ex);
			}

		}




	/// <summary>
	/// The domain list is always cleared and refilled only in Domains mode, so SenderIPs mode sends
	/// no domains. The IP list is cleared only in Domains mode when domains are not restricted to
	/// IP addresses.
	/// </summary>
	void FillDomainsForModel(NewMailConnectorUI model)
		{
		// Domains
		model.SenderDomainsList.Clear();
		if (SelectedSenderMatchingType is SenderMatchingTypes.Domains)
			{


			foreach (var domain in _selectedDomains)
				{
				model.SenderDomainsList.Add(domain);
				}

			if (!model.RestrictDomainsToIPAddresses)
				{
				model.SenderIPAddressesList.Clear();
				}
			}



		

		}
	}
