/*
 * Blazor page for viewing and changing an organization's Azure domain service. On load it binds
 * the model through the injected controller, then runs a cascade in which the selected resource
 * group sets the location and virtual network list, the selected network sets the address space
 * and subnet list, and the selected subnet sets the address ranges. Each cascade step first resets
 * the network fields to defaults and then overwrites them with known values, so the steps must run
 * in that order. Create, remove and the two cancel operations go through one confirm-then-call
 * routine that replaces the model with the controller's result. The cascade and the operations all
 * share the Model instance and the _subnets list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/azure/azure-domain-service")]
public partial class AzureDomainService : ComponentBase
{
#pragma warning disable CS8618
	/// <summary>
	/// Used for toasts, error toasts and the confirmation dialog.
	/// </summary>
	[Inject]
	public IJSRuntime Js { get; set; }

	[Inject]
	public IAzureDomainServiceController AzureDomainServiceController { get; set; }

	/// <summary>
	/// Organization item id read from the query string and passed to every controller call.
	/// </summary>
	[Parameter]
	[SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; } = 0;
#pragma warning restore CS8618

	/// <summary>
	/// Stays null until the first successful bind, so every method and status property guards
	/// against null.
	/// </summary>
	private AzureDomainServiceModel? Model { get; set; } = null;
	/// <summary>
	/// Set while a controller operation is in flight, so RunOperation ignores further clicks until
	/// it finishes.
	/// </summary>
	private bool _isUpdating = false;
	private bool _isLoading = true;
	private string? _loadingError = null;
	/// <summary>
	/// Records the running operation and is assigned just before _isUpdating is set.
	/// </summary>
	private Operation _operation;

	/// <summary>
	/// A resource group value carrying the -EMPTY- marker means a new group is to be created, the
	/// same test SetParametersOfSelectedResourceGroup applies.
	/// </summary>
	private bool IsNewResourceGroup => Model?.ResourceGroupName?.StartsWith("-EMPTY-") ?? false;
	/// <summary>
	/// Pending covers both a pending create and a pending remove.
	/// </summary>
	private bool IsPending => (Model?.DomainServicePendingVisible ?? false) || (Model?.DomainServiceRemovePendingVisible ?? false);
	/// <summary>
	/// A service counts as provisioned only when removal is offered and nothing is pending, so
	/// pending always takes priority.
	/// </summary>
	private bool IsProvisioned => (Model?.RemoveDomainServiceVisible ?? false) && !IsPending;

	/// <summary>
	/// Resolution order is pending, then provisioned, then not configured; the badge class and icon
	/// below follow the same order.
	/// </summary>
	private string StatusText => IsPending
		? LocalizationHelper.Localize<AzureDomainService>(this, "StatusPending")
		: IsProvisioned
			? LocalizationHelper.Localize<AzureDomainService>(this, "StatusProvisioned")
			: LocalizationHelper.Localize<AzureDomainService>(this, "StatusNotConfigured");

	private string StatusBadgeClass => IsPending
		? "ads-status ads-status--pending"
		: IsProvisioned
			? "ads-status ads-status--active"
			: "ads-status ads-status--inactive";

	private string StatusBadgeIcon => IsPending
		? "brilalin-refresh"
		: IsProvisioned
			? "brilalin-check"
			: "brilalin-cross";

	/// <summary>
	/// Each of these dropdown sources is rebuilt on every read, and falls back to an empty array
	/// when the model or its list is null; a null Text shows the Value instead.
	/// </summary>
	private DropdownSelectorItem<string>[] ResourceGroups => Model?.ResourceGroupDataSource?.Select(r => new DropdownSelectorItem<string>(r.Value, r.Text ?? r.Value)).ToArray() ?? Array.Empty<DropdownSelectorItem<string>>();
	private DropdownSelectorItem<string>[] ManagedDomains => Model?.ManagedDomainDataSource?.Select(r => new DropdownSelectorItem<string>(r.Value, r.Text ?? r.Value)).ToArray() ?? Array.Empty<DropdownSelectorItem<string>>();
	private DropdownSelectorItem<string>[] AzureLocations => Model?.AzureLocationDataSource?.Select(r => new DropdownSelectorItem<string>(r.Value, r.Text ?? r.Value)).ToArray() ?? Array.Empty<DropdownSelectorItem<string>>();
	private DropdownSelectorItem<string>[] VirtualNetworks => Model?.VirtualNetworks?.Select(r => new DropdownSelectorItem<string>(r.Name, r.Name)).ToArray() ?? Array.Empty<DropdownSelectorItem<string>>();
	/// <summary>
	/// Copies _subnets, which FillSubnetsList rebuilds whenever the selected network changes.
	/// </summary>
	private DropdownSelectorItem<string>[] Subnets => _subnets.ToArray();

	private readonly List<DropdownSelectorItem<string>> _subnets = new();
	/// <summary>
	/// Reference to the page form; it is validated only before a Create.
	/// </summary>
	private global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm = null;

	protected override async Task OnInitializedAsync()
	{
		await LoadPageAsync();
		await base.OnInitializedAsync();
	}

	/// <summary>
	/// Passes the current Model, null on the first call, to the controller, then starts the
	/// resource group cascade with null so the model's own ResourceGroupName is used. On failure
	/// the model is left as is, a localized error is shown and the exception is toasted; loading
	/// always ends in the finally block.
	/// </summary>
	private async Task LoadPageAsync()
	{
		_isLoading = true;
		_loadingError = null;
		try
		{
			Model = await AzureDomainServiceController.BindAzureDomainServiceControls(Model, OrgItemId);
			await SetParametersOfSelectedResourceGroup(null);
		}
		catch (Exception ex)
		{
			_loadingError = LocalizationHelper.Localize<AzureDomainService>(this, "LoadingError");
			await ErrorHelper.ToastError(Js, ex);
		}
		finally
		{
			_isLoading = false;
		}
	}

	/// <summary>
	/// Retrying reruns the whole load, including the network cascade.
	/// </summary>
	private Task RetryLoading() => LoadPageAsync();

	/// <summary>
	/// Does nothing, so a form submit routed here starts no operation; operations only run through
	/// RunOperation.
	/// </summary>
	private static Task IgnoreImplicitSubmit(EditContext _) => Task.CompletedTask;

	private async Task RunOperation(Operation operation)
	{
		if (Model == null || _isUpdating) return;

		// Only Create needs valid form input; if no form reference is set, validation is skipped.
		if (operation == Operation.Create && _editForm != null && !await _editForm.Validate()) return;

		var confirmed = await JsHelper.Confirm(Js, ConfirmMessage(operation), ConfirmIcon(operation));
		if (!confirmed) return;

		// Both flags are set only after the user has confirmed, so a cancelled dialog leaves the
		// page unchanged.
		_operation = operation;
		_isUpdating = true;
		try
		{
			switch (operation)
			{
				case Operation.Create:
					// The returned model replaces the old one, which refreshes the pending and
					// provisioned flags that drive the status badge.
					Model = await AzureDomainServiceController.CreateDomainService(OrgItemId, Model);
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureDomainService>(this, "CreateDomainServiceStarted"));
					break;
				case Operation.Remove:
					Model = await AzureDomainServiceController.RemoveDomainService(OrgItemId, Model);
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureDomainService>(this, "RemoveDomainServiceStarted"));
					break;
				case Operation.CancelCreatePending:
					Model = await AzureDomainServiceController.CancelPendingCreateDomainService(OrgItemId, Model);
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureDomainService>(this, "CancelCreatePendingSuccess"));
					break;
				case Operation.CancelRemovePending:
					Model = await AzureDomainServiceController.CancelPendingRemoveDomainService(OrgItemId, Model);
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AzureDomainService>(this, "CancelRemovePendingSuccess"));
					break;
			}
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
		finally
		{
			_isUpdating = false;
		}
	}

	/// <summary>
	/// The default arm covers CancelRemovePending.
	/// </summary>
	private string ConfirmMessage(Operation operation) => operation switch
	{
		Operation.Create => LocalizationHelper.Localize<AzureDomainService>(this, "ConfirmCreate"),
		Operation.Remove => LocalizationHelper.Localize<AzureDomainService>(this, "ConfirmRemove"),
		Operation.CancelCreatePending => LocalizationHelper.Localize<AzureDomainService>(this, "ConfirmCancelCreatePending"),
		_ => LocalizationHelper.Localize<AzureDomainService>(this, "ConfirmCancelRemovePending"),
	};

	private static string ConfirmIcon(Operation operation) => operation == Operation.Remove ? "brilalin-trash" : "brilalin-info-circle";

	/// <summary>
	/// A null item means the model's current resource group is used, as on the initial load.
	/// </summary>
	private async Task SetParametersOfSelectedResourceGroup(string? item)
	{
		if (Model == null) return;

		var rg = item ?? Model.ResourceGroupName;
		// For an empty or new group the location stays editable and the only network entry is the
		// localized new-network item.
		if (string.IsNullOrEmpty(rg) || rg.StartsWith("-EMPTY-"))
		{
			Model.AzureLocationEnabled = true;
			FillVirtualNetworkList(new[] { new AzureVirtualNetworkUi() { Name = LocalizationHelper.Localize<AzureDomainService>(this, "NewVirtualNetwork") } });
			StateHasChanged();
		}
		else
		{
			// The value is taken as location and group name joined by a colon. For example,
			// "westeurope:rg1" gives location "westeurope" and group "rg1". Without a colon, both
			// parts are the whole string.
			var rgData = rg.Split(':');
			Model.AzureLocation = rgData.First();
			Model.AzureLocationEnabled = false;
			await LoadVirtualNetworks(OrgItemId, rgData.Last());
		}
	}

	/// <summary>
	/// Puts a new-network entry first and appends a new-subnet entry to each network's subnets, so
	/// every listed network has at least one subnet choice. On error the current list is kept and
	/// the error is toasted.
	/// </summary>
	private async Task LoadVirtualNetworks(int orgItemId, string resourceGroup)
	{
		try
		{
			var virtualNetworks = (await AzureDomainServiceController.GetAzureVirtualNetworks(orgItemId, resourceGroup)).ToList();
			virtualNetworks.Insert(0, new AzureVirtualNetworkUi() { Name = LocalizationHelper.Localize<AzureDomainService>(this, "NewVirtualNetwork") });
			foreach (var virtualNetwork in virtualNetworks)
			{
				var subnets = virtualNetwork.Subnets.ToList();
				subnets.Add(new AzureSubnetUi() { Name = LocalizationHelper.Localize<AzureDomainService>(this, "NewSubnet") });
				virtualNetwork.Subnets = subnets.ToArray();
			}

			FillVirtualNetworkList(virtualNetworks.ToArray());
			StateHasChanged();
		}
		catch (Exception ex)
		{
			await ErrorHelper.ToastError(Js, ex);
		}
	}

	/// <summary>
	/// Picks the first entry, but prefers and locks an existing DomainServicesVNet. The defaults
	/// are then applied before the selected network's values.
	/// </summary>
	private void FillVirtualNetworkList(AzureVirtualNetworkUi[] virtualNetworks)
	{
		Model!.VirtualNetworks = virtualNetworks;

		Model.VirtualNetwork = virtualNetworks.First().Name;
		var domainServiceExists = virtualNetworks.Any(vn => vn.Name == "DomainServicesVNet");
		if (domainServiceExists)
			Model.VirtualNetwork = "DomainServicesVNet";
		Model.VirtualNetworkDisabled = domainServiceExists;

		SetNetworkFormDefaultValues();
		SetParametersOfSelectedVirtualNetwork();
	}

	private void SetParametersOfSelectedVirtualNetwork()
	{
		var selectedVn = Model!.VirtualNetwork;
		// Matched against the localized text, so the new-network entry must use exactly that
		// localized name.
		Model.VirtualNetworkNameVisible = selectedVn == LocalizationHelper.Localize<AzureDomainService>(this, "NewVirtualNetwork");

		SetNetworkFormDefaultValues();
		if (!string.IsNullOrEmpty(selectedVn))
			SetNetworkFormValues(selectedVn);
	}

	/// <summary>
	/// Clears the address space lock first so a new or unknown network stays editable. An existing
	/// network supplies its range, locks it and fills the subnet list.
	/// </summary>
	private void SetNetworkFormValues(string selectedVn)
	{
		var vn = SelectedVirtualNetwork(selectedVn);
		Model!.VirtualNetworkAddressSpaceDisabled = false;

		if (vn == null || vn.Name == LocalizationHelper.Localize<AzureDomainService>(this, "NewVirtualNetwork")) return;

		Model.VirtualNetworkAddressSpace = vn.AddressRange;
		Model.VirtualNetworkAddressSpaceDisabled = true;
		if (vn.Subnets.Any())
		{
			FillSubnetsList(vn.Subnets);
			SetParametersOfSelectedSubnet();
		}
	}

	/// <summary>
	/// Starts from a locked domain-service range and an editable workload range, then adjusts them
	/// from the selected network's subnets.
	/// </summary>
	private void SetParametersOfSelectedSubnet()
	{
		Model!.DomainServicesSubnetNameVisible = false;
		Model.WorkloadSubnetAddressRangeDisabled = false;
		Model.DomainServiceSubnetAddressRangeDisabled = true;
		var vn = SelectedVirtualNetwork(Model.VirtualNetwork);
		if (vn == null) return;

		// An existing Workloads subnet supplies the workload range and locks it.
		var workloadSubnet = SelectSubnet(vn.Subnets, "Workloads");
		if (workloadSubnet != null)
		{
			Model.WorkloadSubnetAddressRange = workloadSubnet.AddressRange;
			Model.WorkloadSubnetAddressRangeDisabled = true;
		}

		// A new subnet gets an editable range and default ranges, but an existing workload range
		// is kept.
		if (Model.Subnet == LocalizationHelper.Localize<AzureDomainService>(this, "NewSubnet"))
		{
			Model.DomainServicesSubnetNameVisible = true;
			Model.DomainServiceSubnetAddressRangeDisabled = false;
			Model.SubnetNameNew = "DomainServices";
			if (workloadSubnet == null)
				Model.WorkloadSubnetAddressRange = "10.0.1.0/24";
			Model.DomainServiceSubnetAddressRange = "10.0.0.0/24";
		}
		else
		{
			// An existing subnet supplies its range, which stays locked; the range is null if no
			// subnet has that name.
			var subnet = SelectSubnet(vn.Subnets, Model.Subnet);
			Model.DomainServiceSubnetAddressRange = subnet?.AddressRange;
		}
	}

	private static AzureSubnetUi? SelectSubnet(AzureSubnetUi[] subnets, string? subnetName) => subnetName != null ? subnets.FirstOrDefault(s => s.Name == subnetName) : null;

	private AzureVirtualNetworkUi? SelectedVirtualNetwork(string? selectedVn) => selectedVn != null ? Model?.VirtualNetworks?.FirstOrDefault(n => n.Name == selectedVn) : null;

	/// <summary>
	/// Resets all network fields to editable defaults and limits the subnet list to the new-subnet
	/// entry; later steps override these values.
	/// </summary>
	private void SetNetworkFormDefaultValues()
	{
		var vnRange = "10.0.0.0/16";
		Model!.VirtualNetworkNameNew = "DomainServicesVNet";
		Model.VirtualNetworkAddressSpace = vnRange;
		Model.VirtualNetworkAddressSpacePlaceholder = ExampleOf(vnRange);

		Model.SubnetNameNew = "DomainServices";

		var subnetRange = "10.0.0.0/24";
		Model.DomainServiceSubnetAddressRange = subnetRange;
		Model.DomainServiceSubnetAddressRangePlaceholder = ExampleOf(subnetRange);
		Model.WorkloadSubnetAddressRange = "10.0.1.0/24";
		Model.WorkloadSubnetAddressRangePlaceholder = ExampleOf("10.0.1.0/24");

		Model.VirtualNetworkAddressSpaceDisabled = false;
		Model.DomainServiceSubnetAddressRangeDisabled = false;
		Model.WorkloadSubnetAddressRangeDisabled = false;
		Model.DomainServicesSubnetNameVisible = true;
		FillSubnetsList(new[] { new AzureSubnetUi() { Name = LocalizationHelper.Localize<AzureDomainService>(this, "NewSubnet") } });
	}

	/// <summary>
	/// Builds placeholder text from the localized format, with the default range filled in.
	/// </summary>
	private string ExampleOf(string value) => LocalizationHelper.LocalizeFormat<AzureDomainService>(this, "PlaceholderExample", value);

	private void FillSubnetsList(AzureSubnetUi[] subnets)
	{
		_subnets.Clear();
		foreach (var subnet in subnets)
		{
			if (subnet.Name == "Workloads") continue;
			var text = string.IsNullOrEmpty(subnet.AddressRange) ? subnet.Name : $"{subnet.Name} ({subnet.AddressRange})";
			_subnets.Add(new DropdownSelectorItem<string>(subnet.Name, text));
		}

		// Selects the first remaining entry, or null if every subnet was Workloads.
		Model!.Subnet = _subnets.FirstOrDefault()?.Key;
	}

	/// <summary>
	/// The operations RunOperation can start, each with its own confirmation text and success
	/// toast.
	/// </summary>
	private enum Operation
	{
		Create,
		Remove,
		CancelCreatePending,
		CancelRemovePending,
	}
}
