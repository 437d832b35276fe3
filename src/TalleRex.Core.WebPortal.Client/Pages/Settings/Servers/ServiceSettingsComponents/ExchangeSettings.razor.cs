/*
 * Drives the settings form for an Exchange-type service, written as a hand-built Blazor render
 * tree over the base class's `Model`. `OnInitializedAsync` first awaits the base initialization.
 * It then reads the service's provider id to pick which form groups show, fills null numeric
 * settings with defaults, and unpacks stored strings into editable state. `GetSettingsDictionary`
 * packs that state back into `Model` before the base class builds the dictionary. For newer
 * providers an SBR section asks `ServiceController` whether SBR is installed, shows the matching
 * install, uninstall or manual buttons, and keeps an API key in `Model.SbrApiKey`.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents
{
	[ServiceSettingsComponent("Exchange")]
	public class ExchangeSettings : BaseServiceSettingsComponent<ExchangeSettingsUi>
	{
		#region ProviderId

		/// <summary>
		/// Matched against `serviceInfo.ProviderId` in `OnInitializedAsync`. Any id not listed here
		/// falls into the default branch.
		/// </summary>
		private const int Exchange2010ProviderId = 32;
		private const int Exchange2010Sp2ProviderId = 90;
		private const int Exchange2013ProviderId = 91;
		private const int Exchange2016ProviderId = 92;
		private const int Exchange2019ProviderId = 93;
		private const int ExchangeSubscriptionEditionProviderId = 94;

		#endregion

		#region Default Value

		/// <summary>
		/// Applied in `OnInitializedAsync` only where the model value is null, so a stored 0 is
		/// kept. `DefaultRefreshInterval` fills `SbrRefreshInterval`, and `DefaultLogLevel` is used
		/// when `SbrLogLevel` is null.
		/// </summary>
		public const int DefaultBadItemLimit = 300;
		public const int DefaultLargeItemLimit = 300;
		public const int DefaultKeepDeletedItemsDays = 14;
		public const int DefaultKeepDeletedMailboxesDays = 30;
		public const int DefaultRefreshInterval = 5;
		public const LogLevel DefaultLogLevel = LogLevel.None;

		#endregion

		#region Set Visible

		/// <summary>
		/// Holds the second and later URLs of the stored semicolon-separated list. While editing,
		/// `Model.PowerShellUrl` holds only the first URL.
		/// </summary>
		private readonly List<PowerShellUrl> _powerShellItems = new();

		/// <summary>
		/// All flags start false, so a group renders only where a provider branch in
		/// `OnInitializedAsync` sets it true.
		/// </summary>
		private bool _powerShellUrlVisible;
		private bool _storageGroupVisible;
		private bool _mailboxDatabaseVisible;
		private bool _archivingGroupVisible;
		private bool _keepDeletedItemsDaysGroupVisible;
		private bool _publicFolderServerGroupVisible;
		private bool _oabServerGroupVisible;
		private bool _hubTransportServiceIdGroupVisible;
		private bool _clientAccessServiceIdGroupVisible;
		/// <summary>
		/// Set only by `BindSbr`, which clears all three before each status check.
		/// </summary>
		private bool _btnSbrInstallVisible;
		private bool _btnSbrUninstallVisible;
		private bool _btnSbrManualVisible;

		#endregion

		#region Backing Field

		/// <summary>
		/// Filled once from `ServiceController` and passed as the items of the route dropdown.
		/// </summary>
		private DropdownItem<int>[] _emailSecurityRoutes;
		/// <summary>
		/// Options shared by the hub transport and client access multi-selects.
		/// </summary>
		private Select2Item[] _allServices;
        /// <summary>
        /// Assigned by the reference capture in `BuildSbrSection`, so it stays null until the SBR
        /// section has rendered once. `SbrInstallManual` checks for that.
        /// </summary>
        private ModalDialog _modal = null!;

        /// <summary>
        /// Set true only for the 2013-and-later provider branch. It gates both `BindSbr` and the
        /// rendering of the SBR section.
        /// </summary>
        private bool _sbrSectionVisible;
        private string? _sbrStatusText;
        /// <summary>
        /// True while SBR is reported installed, which locks the log level, URL and refresh
        /// interval inputs.
        /// </summary>
        private bool _sbrFieldsDisabled;

        /// <summary>
        /// The selections are edited as arrays but stored in `Model` as comma-joined strings. Null
        /// means the model string was null and is left untouched on save.
        /// </summary>
        private string[]? _selectedHubTransport;
		private string[]? _selectedClientAccess;
		private bool _clusteredMailboxServerVisible;
		/// <summary>
		/// Nullable enum copies of the model's integer fields, used by the enum dropdowns and cast
		/// back in `GetSettingsDictionary` and `SaveSbrSettings`.
		/// </summary>
		private LogLevel? _logLevel;
		private DomainType? _defaultDomainType;

		#endregion

		#region Inject

		[Inject] private IconsService Icons { get; set; } = null!;

		#endregion

		#region Property

		/// <summary>
		/// Chooses the label of the always-rendered mailbox database input from the visibility
		/// flag.
		/// </summary>
		private string? MailboxDatabaseLabel => _mailboxDatabaseVisible
			? LocalizationHelper.Localize<ExchangeSettings>(this, "MailboxDatabaseName")
			: LocalizationHelper.Localize<ExchangeSettings>(this, "DatabaseAvailabilityGroup");

		#endregion

		protected override async Task OnInitializedAsync()
		{
			try
			{
				// Must finish before `Model` and `ServiceId` are read below.
				await base.OnInitializedAsync();
                
                var serviceInfo = await ServiceController.GetServiceInfo(ServiceId);
				// With no service info the switch is skipped, every visibility flag stays false,
				// and `BindSbr` returns at once.
				if (serviceInfo != null)
				switch (serviceInfo.ProviderId)
				{
					// The 2010 providers show no optional groups. Cluster name and storage group
					// are blanked so these hidden fields hold empty strings.
					case Exchange2010ProviderId or Exchange2010Sp2ProviderId:
						_clusteredMailboxServerVisible = _storageGroupVisible = _powerShellUrlVisible = _mailboxDatabaseVisible = _archivingGroupVisible = false;
						Model.MailboxClusterName = string.Empty;
						Model.StorageGroup = string.Empty;
						break;
					case Exchange2013ProviderId or Exchange2016ProviderId or Exchange2019ProviderId or ExchangeSubscriptionEditionProviderId:
						_clusteredMailboxServerVisible = _storageGroupVisible = _mailboxDatabaseVisible = _keepDeletedItemsDaysGroupVisible = _publicFolderServerGroupVisible = _oabServerGroupVisible = _hubTransportServiceIdGroupVisible = _clientAccessServiceIdGroupVisible = false;
						// The only branch that shows the SBR section and the PowerShell URL list.
						_archivingGroupVisible = _powerShellUrlVisible = _sbrSectionVisible = true;
						Model.MailboxClusterName = string.Empty;
						Model.StorageGroup = string.Empty;
						break;
					// Any other provider id shows the storage group and cluster name and keeps
					// their stored values.
					default:
						_storageGroupVisible = _clusteredMailboxServerVisible = true;
						_archivingGroupVisible = _mailboxDatabaseVisible = false;
						break;
				}

				_allServices = await BindExchangeServices();

                _emailSecurityRoutes = (await ServiceController.GetEmailSecurityRoutes())
					.Select(x => new DropdownItem<int>(x.Key, x.Value)).ToArray();

				// Example: "a;b;c" leaves "a" in the model and adds items "b" and "c". With "a;;b"
				// an empty item is kept, and empty entries are only dropped when saving.
				if (!string.IsNullOrEmpty(Model.PowerShellUrl))
				{
					var powerShellUrls = Model.PowerShellUrl.Split(";");
					Model.PowerShellUrl = powerShellUrls[0];
					if (powerShellUrls.Length > 1)
						_powerShellItems.AddRange(powerShellUrls.Skip(1).Select(x => new PowerShellUrl { Value = x }));
				}

				// A plain cast with no range check, so an undefined number passes through as an
				// enum value.
				_defaultDomainType = (DomainType)Model.DefaultDomainType;
                _logLevel = (LogLevel)(Model.SbrLogLevel ?? (int)DefaultLogLevel);

                // Example: "x,y" selects ["x","y"].
                if (Model.ClientAccess != null) _selectedClientAccess = Model.ClientAccess.Split(',');
                if (Model.HubTransport != null) _selectedHubTransport = Model.HubTransport.Split(',');
                if (Model.BadItemLimit == null) Model.BadItemLimit = DefaultBadItemLimit;
                if (Model.LargeItemLimit == null) Model.LargeItemLimit = DefaultLargeItemLimit;
				if (Model.KeepDeletedItemsDays == null) Model.KeepDeletedItemsDays = DefaultKeepDeletedItemsDays;
				if (Model.KeepDeletedMailboxesDays == null) Model.KeepDeletedMailboxesDays = DefaultKeepDeletedMailboxesDays;
                if (Model.SbrRefreshInterval == null) Model.SbrRefreshInterval = DefaultRefreshInterval;
				// Runs last because it may replace `SbrApiKey`, and it needs `_sbrSectionVisible`
				// to be set already.
				await BindSbr();
			}
			catch (Exception e)
			{
				// Any failure above skips the remaining steps and shows the error as a toast.
				await ErrorHelper.ToastError(JsRuntime, e);
			}
		}

		/// <summary>
		/// Copies UI-only state into `Model` and then temporarily joins all URLs into
		/// `Model.PowerShellUrl` for the base serializer. Example: first URL "a" with items "b" and
		/// "" becomes "a;b". The `finally` block restores the single first URL, even when the base
		/// call throws, so the editor keeps showing only that URL.
		/// </summary>
		public override async Task<Dictionary<string, string>> GetSettingsDictionary()
		{
			// A null log level is stored as `default(LogLevel)` cast to int.
			Model.SbrLogLevel = (int)(_logLevel ?? default);
			if (_defaultDomainType != null) Model.DefaultDomainType = (int)_defaultDomainType;
			if (_selectedHubTransport != null) Model.HubTransport = string.Join(',', _selectedHubTransport);
			if (_selectedClientAccess != null) Model.ClientAccess = string.Join(',', _selectedClientAccess);

            var mainPowerShellUrl = Model.PowerShellUrl;
            var powerShellUrls = _powerShellItems.Select(x => x.Value).ToList();
            if (!string.IsNullOrEmpty(Model.PowerShellUrl))
	            powerShellUrls.Insert(0, Model.PowerShellUrl);

            // With no first URL and no items the model value is left as it was. When every entry
            // is empty the join yields an empty string.
            if (powerShellUrls.Any())
	            Model.PowerShellUrl = string.Join(";", powerShellUrls.Where(x => !string.IsNullOrEmpty(x))) ?? "";

            try
            {
	            return await base.GetSettingsDictionary();
            }
            finally
            {
	            Model.PowerShellUrl = mainPowerShellUrl;
            }
		}

		/// <summary>
		/// Turns the key/value pairs of the service's Exchange resource group into options for the
		/// multi-selects.
		/// </summary>
		private async Task<Select2Item[]> BindExchangeServices()
		{
			return (await ServiceController.GetRawServicesByGroupName(ServiceId, ResourceGroupsUi.Exchange))
				.Select(x => new Select2Item(x.Key, x.Value))
				.ToArray();
		}

		/// <summary>
		/// Appends a blank entry, which `BuildPowerShellUrls` renders as a new input.
		/// </summary>
		private void AddPowerShell()
		{
			_powerShellItems.Add(new PowerShellUrl());
			StateHasChanged();
		}

		/// <summary>
		/// Called through an `EventCallback`, which rerenders this component after the handler
		/// runs.
		/// </summary>
		private void RemovePowerShell(PowerShellUrl item)
		{
			_powerShellItems.Remove(item);
		}

		/// <summary>
		/// Does nothing until the modal has been captured by a render of the SBR section.
		/// </summary>
		private async Task SbrInstallManual()
		{
            if (_modal != null)
            {
                await _modal.OpenDialog();
            }
		}

		/// <summary>
		/// Sends the install request, shows success, stores the SBR settings, then refreshes status
		/// and buttons. Any exception stops the sequence and is shown as a toast.
		/// </summary>
		private async Task SbrInstall()
		{
			try
			{
                // The install request goes out only when both URL and interval are set. A null API
                // key is sent as an empty string.
                if (Model.SbrEsUrl != null && Model.SbrRefreshInterval != null)
				{
					await ServiceController.InstallSbrDll(ServiceId, Model.SbrEsUrl, Model.SbrApiKey ?? string.Empty, (int)(_logLevel ?? default), Model.SbrRefreshInterval.Value);	
				}
                await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize<ExchangeSettings>(this, "SBRUpdated"));
                await SaveSbrSettings();
                await BindSbr();
            }
            catch (Exception e)
			{
				await ErrorHelper.ToastError(JsRuntime, e);
			}
		}

		/// <summary>
		/// After uninstalling, `BindSbr` sees the service as not installed and therefore generates
		/// a new API key.
		/// </summary>
		private async Task SbrUninstall()
		{
			try
			{
				await ServiceController.UninstallSbrDll(ServiceId);
                await BindSbr();
				await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize<ExchangeSettings>(this, "SbrUpdatedSuccessfully"));
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(JsRuntime, e);
			}
		}

		/// <summary>
		/// Refreshes the SBR status text, the button flags and the field lock from
		/// `IsSbrInstalled`.
		/// </summary>
		private async Task BindSbr()
		{
			if (!_sbrSectionVisible) return;
			// Cleared first, so a failed status check leaves no buttons shown.
			_btnSbrInstallVisible = _btnSbrUninstallVisible = _btnSbrManualVisible = false;

			bool installed;
			try
			{
				installed = await ServiceController.IsSbrInstalled(ServiceId);
			}
			catch (Exception)
			{
				// On failure only the status message changes, and the API key and field lock keep
				// their previous values.
				_sbrStatusText = LocalizationHelper.Localize<ExchangeSettings>(this, "SaveExchange");
				return;
			}

			if (installed)
			{
				_sbrStatusText = LocalizationHelper.Localize<ExchangeSettings>(this, "SbrInstalled");
				_btnSbrUninstallVisible = _btnSbrManualVisible = _sbrFieldsDisabled = true;
			}
			else
			{
				_sbrStatusText = LocalizationHelper.Localize<ExchangeSettings>(this, "SbrNotInstalled");
				_btnSbrInstallVisible = _btnSbrManualVisible = true;
				_sbrFieldsDisabled = false;
			}

			// While SBR is not installed, each call creates a fresh key. Once installed, an
			// existing non-empty key is kept.
			if (string.IsNullOrEmpty(Model.SbrApiKey) || !installed)
			{
				Model.SbrApiKey = GenerateApiKey();
			}
		}

		/// <summary>
		/// Fills 32 bytes from the cryptographic generator and encodes them as Base64. 32 bytes
		/// give 11 four-character groups, so the result is a 44-character string ending in one '='.
		/// </summary>
		private static string GenerateApiKey()
		{
			var bytes = new byte[32];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Reads the stored settings, overwrites the four SBR keys named after the model
		/// properties, and writes the whole dictionary back. Other keys keep their stored values,
		/// so unsaved edits elsewhere in the form are not written here.
		/// </summary>
		private async Task SaveSbrSettings()
		{
			var settings = await ServiceController.GetServiceSettings(ServiceId);

			// Keeps `Model.SbrLogLevel` in step with the dropdown before it is written.
			Model.SbrLogLevel = (int)(_logLevel ?? default);
			settings[nameof(ExchangeSettingsUi.SbrLogLevel)] = Model.SbrLogLevel.HasValue
				? Model.SbrLogLevel.Value.ToString(CultureInfo.InvariantCulture)
				: string.Empty;
			settings[nameof(ExchangeSettingsUi.SbrEsUrl)] = Model.SbrEsUrl ?? string.Empty;
			// With a null interval the stored interval entry is left unchanged.
			if (Model.SbrRefreshInterval != null)
				settings[nameof(ExchangeSettingsUi.SbrRefreshInterval)] = Model.SbrRefreshInterval.Value.ToString(CultureInfo.InvariantCulture);
			settings[nameof(ExchangeSettingsUi.SbrApiKey)] = Model.SbrApiKey ?? string.Empty;

			await ServiceController.UpdateServiceSettings(ServiceId, settings);
		}

		#region Render

		/// <summary>
		/// The form renders inside a spinner wrapper driven by the base `IsLoading`.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SpinnerWrapper>(0);
			builder.AddComponentParameter(1, "IsLoading", IsLoading);
			builder.AddComponentParameter(2, "DisplayLabel", true);
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildForm);
			builder.CloseComponent();
		}

		/// <summary>
		/// Nothing is rendered until the base class has provided `Model`.
		/// </summary>
		private void BuildForm(RenderTreeBuilder builder)
		{
			if (Model == null) return;

			builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
			builder.AddComponentParameter(1, "Model", Model);
			// The `EditContext` argument is ignored, and the content reads `Model` directly.
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
			// Keeps the base class's `Form` pointing at the rendered edit form.
			builder.AddComponentReferenceCapture(3, value => Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// The sequence numbers are fixed per source position so Blazor can diff renders. Helpers
		/// open their own region, which restarts numbering inside, so each of them can start at 0.
		/// </summary>
		private void BuildFormContent(RenderTreeBuilder builder)
		{
			if (_powerShellUrlVisible)
			{
				builder.OpenRegion(0);
				BuildPowerShellUrls(builder);
				builder.CloseRegion();
			}

			if (_storageGroupVisible)
				AddTextEditorFor(builder, 1, () => Model.StorageGroup, Model.StorageGroup, value => Model.StorageGroup = value);

			// Rendered for every provider, with only its label changing.
			builder.OpenComponent<EditorWithLabel>(2);
			builder.AddComponentParameter(3, "Label", MailboxDatabaseLabel);
			builder.AddComponentParameter(4, "ChildContent", TextInputFragment(Model.MailboxDatabase, value => Model.MailboxDatabase = value));
			builder.CloseComponent();

			if (_archivingGroupVisible)
			{
				AddTextEditorFor(builder, 5, () => Model.ArchivingDatabase, Model.ArchivingDatabase, value => Model.ArchivingDatabase = value);
				AddTextEditorFor(builder, 6, () => Model.BadItemLimit, Model.BadItemLimit, value => Model.BadItemLimit = value);
				AddTextEditorFor(builder, 7, () => Model.LargeItemLimit, Model.LargeItemLimit, value => Model.LargeItemLimit = value);
				AddEditorFor(builder, 8, () => Model.DefaultDomainType, EnumDropdownFragment(_defaultDomainType, value => _defaultDomainType = value));
			}

			builder.OpenComponent<CheckBoxFor<bool>>(9);
			builder.AddComponentParameter(10, "LabelClass", "form-label");
			builder.AddComponentParameter(11, "Class", "mb-0 mr-2");
			builder.AddComponentParameter(12, "For", (Expression<Func<bool>>)(() => Model.EmailSecurityRoutes));
			builder.AddComponentParameter(13, "Value", Model.EmailSecurityRoutes);
			builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.EmailSecurityRoutes = value));
			builder.CloseComponent();

			// The route dropdown appears only while the checkbox is ticked. Ticking it rerenders
			// through the checkbox callback.
			if (Model.EmailSecurityRoutes)
				AddEditorFor(builder, 15, () => Model.EmailSecurityRoutesId, BuildEmailSecurityRoutesDropdown);

			if (_keepDeletedItemsDaysGroupVisible)
			{
				AddTextEditorFor(builder, 16, () => Model.KeepDeletedItemsDays, Model.KeepDeletedItemsDays, value => Model.KeepDeletedItemsDays = value);
				AddTextEditorFor(builder, 17, () => Model.KeepDeletedMailboxesDays, Model.KeepDeletedMailboxesDays, value => Model.KeepDeletedMailboxesDays = value);
			}

			if (_clusteredMailboxServerVisible)
				AddTextEditorFor(builder, 18, () => Model.MailboxClusterName, Model.MailboxClusterName, value => Model.MailboxClusterName = value);

			if (_publicFolderServerGroupVisible)
				AddTextEditorFor(builder, 19, () => Model.PublicFolderServer, Model.PublicFolderServer, value => Model.PublicFolderServer = value);

			if (_oabServerGroupVisible)
				AddTextEditorFor(builder, 20, () => Model.OabServer, Model.OabServer, value => Model.OabServer = value);

			if (_hubTransportServiceIdGroupVisible)
				AddServiceSelect(builder, 21, "HubTransportService", _selectedHubTransport, value => _selectedHubTransport = value);

			if (_clientAccessServiceIdGroupVisible)
				AddServiceSelect(builder, 22, "ClientAccessService", _selectedClientAccess, value => _selectedClientAccess = value);

			if (_sbrSectionVisible)
			{
				builder.OpenRegion(23);
				BuildSbrSection(builder);
				builder.CloseRegion();
			}

			builder.OpenElement(24, "h2");
			builder.AddAttribute(25, "class", "mt-6 mb-3");
			builder.AddContent(26, LocalizeText("SetupInstructionVariables"));
			builder.CloseElement();

			// The fields from here on render for every provider.
			AddEditorFor(builder, 27, () => Model.SmtpServers, BuildSmtpServersInput);
			AddTextEditorFor(builder, 28, () => Model.AutodiscoverIp, Model.AutodiscoverIp, value => Model.AutodiscoverIp = value);
			AddTextEditorFor(builder, 29, () => Model.AutodiscoverDomain, Model.AutodiscoverDomain, value => Model.AutodiscoverDomain = value);
			AddTextEditorFor(builder, 30, () => Model.OwaUrl, Model.OwaUrl, value => Model.OwaUrl = value);
			AddTextEditorFor(builder, 31, () => Model.ActiveSyncServer, Model.ActiveSyncServer, value => Model.ActiveSyncServer = value);
		}

		/// <summary>
		/// The first URL is bound to `Model.PowerShellUrl`. Each extra entry gets an input and a
		/// remove button whose lambdas capture that entry. The loop repeats the same sequence
		/// numbers and sets no keys, so Blazor matches entries by position.
		/// </summary>
		private void BuildPowerShellUrls(RenderTreeBuilder builder)
		{
			AddTextEditorFor(builder, 0, () => Model.PowerShellUrl, Model.PowerShellUrl, value => Model.PowerShellUrl = value);
			AddButton(builder, 1, ButtonType.Button, IconUi.Plus, "mr-1", EventCallback.Factory.Create(this, AddPowerShell), LocalizeText("AddAdditionalUrl"));

			builder.OpenComponent<FlexLabel>(2);
			builder.AddComponentParameter(3, "Label", string.Empty);
			builder.AddComponentParameter(4, "Body", LabelFragment(LocalizeText("PowerShellExample")));
			builder.CloseComponent();

			foreach (var item in _powerShellItems)
			{
				builder.OpenComponent<EditorWithLabel>(5);
				builder.AddComponentParameter(6, "Label", LocalizeText("AdditionalUrl"));
				builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
				{
					content.AddContent(0, TextInputFragment(item.Value, value => item.Value = value));
					AddButton(content, 1, null, IconUi.Minus, "mt-2", EventCallback.Factory.Create(this, () => RemovePowerShell(item)), LocalizeText("Remove"));
				}));
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Renders the SBR heading, status text and the buttons allowed by `BindSbr`. It also
		/// renders the locked or editable SBR inputs, the read-only API key and the instructions
		/// modal.
		/// </summary>
		private void BuildSbrSection(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "h2");
			builder.AddAttribute(1, "class", "mt-6 mb-3");
			builder.AddContent(2, LocalizeText("SenderBasedRouting"));
			builder.CloseElement();

			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "mt-3 mb-3");
			builder.OpenElement(5, "span");
			builder.AddContent(6, _sbrStatusText);
			builder.CloseElement();
			builder.CloseElement();

			if (_btnSbrInstallVisible)
				AddButton(builder, 7, ButtonType.Button, IconUi.Download, "mr-1 mb-2", EventCallback.Factory.Create(this, SbrInstall), LocalizeText("Install"));

			if (_btnSbrUninstallVisible)
				AddButton(builder, 8, ButtonType.Button, IconUi.Trash, "mr-1 mb-2", EventCallback.Factory.Create(this, SbrUninstall), LocalizeText("Uninstall"));

			if (_btnSbrManualVisible)
				AddButton(builder, 9, ButtonType.Button, IconUi.Book, "mr-1 mb-2", EventCallback.Factory.Create(this, SbrInstallManual), LocalizeText("Manual Instruction"));

			// `_sbrFieldsDisabled` is passed explicitly, so these inputs are locked while SBR is
			// installed.
			AddEditorFor(builder, 10, () => Model.SbrLogLevel, EnumDropdownFragment(_logLevel, value => _logLevel = value, _sbrFieldsDisabled));
			AddTextEditorFor(builder, 11, () => Model.SbrEsUrl, Model.SbrEsUrl, value => Model.SbrEsUrl = value, _sbrFieldsDisabled);
			AddTextEditorFor(builder, 12, () => Model.SbrRefreshInterval, Model.SbrRefreshInterval, value => Model.SbrRefreshInterval = value, _sbrFieldsDisabled);

			builder.OpenComponent<FlexLabel>(13);
			builder.AddComponentParameter(14, "Label", LocalizeText("ApiKey"));
			// Shown as a plain label, so the key can only change through `BindSbr`.
			builder.AddComponentParameter(15, "Body", LabelFragment(Model.SbrApiKey));
			builder.CloseComponent();

			builder.OpenComponent<ModalDialog>(16);
			builder.AddComponentParameter(17, "Title", LocalizeText("HowToInstall"));
			builder.AddComponentParameter(18, "Scrollable", true);
			builder.AddComponentParameter(19, "Centered", true);
			builder.AddComponentParameter(20, "ShowMessageBox", false);
			builder.AddComponentParameter(21, "ShowOkButton", true);
			builder.AddComponentParameter(22, "CancelButtonStyle", ButtonStyle.Light);
			builder.AddComponentParameter(23, "ShowCancelButton", true);
			builder.AddComponentParameter(24, "ChildContent", (RenderFragment)BuildInstallInstructions);
			// Provides `_modal` for `SbrInstallManual`.
			builder.AddComponentReferenceCapture(25, value => _modal = (ModalDialog)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// Renders the localized keys "HowToInstallBody_1" to "HowToInstallBody_10" as list items,
		/// then "HowToInstallBody_11" as a trailing paragraph.
		/// </summary>
		private void BuildInstallInstructions(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "ul");
			for (var step = 1; step <= 10; step++)
			{
				builder.OpenElement(1, "li");
				builder.AddContent(2, LocalizeText($"HowToInstallBody_{step}"));
				builder.CloseElement();
			}
			builder.CloseElement();

			builder.OpenElement(3, "p");
			builder.AddContent(4, LocalizeText("HowToInstallBody_11"));
			builder.CloseElement();
		}

		/// <summary>
		/// A multi-line input bound to `Model.SmtpServers`, followed by the localized hint under
		/// the "OneSmtp" key.
		/// </summary>
		private void BuildSmtpServersInput(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TextAreaInput>(0);
			builder.AddComponentParameter(1, "Value", Model.SmtpServers);
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.SmtpServers = value));
			builder.CloseComponent();

			builder.OpenElement(3, "label");
			builder.AddContent(4, LocalizeText("OneSmtp"));
			builder.CloseElement();
		}

		/// <summary>
		/// Shows the routes loaded in `OnInitializedAsync` and writes the chosen key straight into
		/// `Model.EmailSecurityRoutesId`.
		/// </summary>
		private void BuildEmailSecurityRoutesDropdown(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Dropdown<int>>(0);
			builder.AddComponentParameter(1, "Items", _emailSecurityRoutes);
			builder.AddComponentParameter(2, "Style", ButtonStyle.Primary);
			builder.AddComponentParameter(3, "SelectedKey", Model.EmailSecurityRoutesId);
			builder.AddComponentParameter(4, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => Model.EmailSecurityRoutesId = value));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds a labelled multi-select over `_allServices`. The `setSelected` callback writes
		/// the chosen array back into the caller's field.
		/// </summary>
		private void AddServiceSelect(RenderTreeBuilder builder, int sequence, string labelKey, string[]? selected, Action<string[]> setSelected)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<EditorWithLabel>(0);
			builder.AddComponentParameter(1, "Label", LocalizeText(labelKey));
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<Select2<Select2Item, string>>(0);
				content.AddComponentParameter(1, "Items", _allServices);
				content.AddComponentParameter(2, "Multiple", true);
				content.AddComponentParameter(3, "AllowClear", true);
				content.AddComponentParameter(4, "PlaceHolder", LocalizeText("SelectService"));
				content.AddComponentParameter(5, "SelectedValues", selected);
				content.AddComponentParameter(6, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, setSelected));
				content.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// The `Type` parameter is set only when a type is given. The remove buttons pass null, so
		/// the component's own default applies to them.
		/// </summary>
		private void AddButton(RenderTreeBuilder builder, int sequence, ButtonType? type, IconUi icon, string cssClass, EventCallback onClick, string text)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<Button>(0);
			if (type.HasValue)
				builder.AddComponentParameter(1, "Type", type.Value);
			builder.AddComponentParameter(2, "Style", ButtonStyle.Primary);
			builder.AddComponentParameter(3, "IconClass", Icons.Class(icon, IconSize.Small));
			builder.AddComponentParameter(4, "Class", cssClass);
			builder.AddComponentParameter(5, "OnClick", onClick);
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Wraps any input fragment in a labelled editor bound to the given field expression,
		/// inside its own region.
		/// </summary>
		private static void AddEditorFor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment childContent)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
			builder.AddComponentParameter(1, "For", field);
			builder.AddComponentParameter(2, "ChildContent", childContent);
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Shortcut that pairs `AddEditorFor` with a text input for the same field.
		/// </summary>
		private void AddTextEditorFor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, TValue value, Action<TValue> setValue, bool? disabled = null)
		{
			AddEditorFor(builder, sequence, field, TextInputFragment(value, setValue, disabled));
		}

		/// <summary>
		/// Captures `value` when the fragment is created, so each render builds a new fragment
		/// carrying the current model value. A null `disabled` leaves the parameter unset.
		/// </summary>
		private RenderFragment TextInputFragment<TValue>(TValue value, Action<TValue> setValue, bool? disabled = null) => builder =>
		{
			builder.OpenComponent<TextInput<TValue>>(0);
			if (disabled.HasValue)
				builder.AddComponentParameter(1, "Disabled", disabled.Value);
			builder.AddComponentParameter(2, "Value", value);
			builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
			builder.CloseComponent();
		};

		/// <summary>
		/// Same pattern as `TextInputFragment` for enum values, and a null value is passed through
		/// to the dropdown.
		/// </summary>
		private RenderFragment EnumDropdownFragment<TEnum>(TEnum? value, Action<TEnum?> setValue, bool? disabled = null) where TEnum : struct, Enum => builder =>
		{
			builder.OpenComponent<DropdownEnum<TEnum>>(0);
			if (disabled.HasValue)
				builder.AddComponentParameter(1, "Disabled", disabled.Value);
			builder.AddComponentParameter(2, "Style", ButtonStyle.Primary);
			builder.AddComponentParameter(3, "Value", value);
			builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<TEnum?>(this, setValue));
			builder.CloseComponent();
		};

		private static RenderFragment LabelFragment(string? text) => builder =>
		{
			builder.OpenElement(0, "label");
			builder.AddContent(1, text);
			builder.CloseElement();
		};

		/// <summary>
		/// Looks up keys in this component's localization resources.
		/// </summary>
		private string LocalizeText(string key) => LocalizationHelper.Localize<ExchangeSettings>(this, key);

		#endregion
	}
}
