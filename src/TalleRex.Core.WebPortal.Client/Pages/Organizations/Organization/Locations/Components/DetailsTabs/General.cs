/*
 * Renders, through a hand-built render tree, the general details form for one organization
 * location, used both to create a new location and to edit an existing one. Whenever OrgItemId or
 * Id changes, it loads the location settings from a memory cache and then either fetches the
 * location or starts a blank one seeded with the regional country. A version counter lets only the
 * newest load set the model and the status flags. Rendering shows an error panel with a retry
 * button, a spinner, or the edit form. A valid submit adds or updates the location, shows a toast
 * and then navigates either to the details page of the saved record or to the locations list,
 * depending on which button the captured SubmitButtonsPanel reports.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators.Attributes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs;

    public class General : ComponentBase
    {
        /// <summary>
        /// Part of the load key, the settings cache key and every controller call, so changing it
        /// causes a full reload.
        /// </summary>
        [Parameter]
        public int OrgItemId { get; set; }
        [Parameter]
        public int PackageId { get; set; }
        /// <summary>
        /// Null means a new location is being created; a value means that location is edited. This
        /// choice decides add or update, the advanced section, and the button texts and access
        /// levels.
        /// </summary>
        [Parameter]
        public int? Id { get; set; }
        /// <summary>
        /// Passed unchanged to the buttons panel as its cancel-and-exit handler.
        /// </summary>
        [Parameter]
        public EventCallback OnCancel { get; set; }
        [Inject]
        IJSRuntime JS { get; set; } = null!;
        [Inject]
        IconsService Icons { get; set; } = null!;
        [Inject]
        IMemoryCache MemoryCache { get; set; } = null!;
        [Inject]
        ISystemController SystemController { get; set; } = null!;
        [Inject]
        ILocationsController LocationsController { get; set; } = null!;
        [Inject]
        NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        IStringLocalizer<General> Localize { get; set; } = null!;
        /// <summary>
        /// Stays null until the first load succeeds, which is why BuildRenderTree checks it even
        /// though the type is not nullable.
        /// </summary>
        protected OrganizationLocationUi Model { get; set; } = null!;

        /// <summary>
        /// The verbatim string keeps the backslash literal, so an OrganizationId of "org1" and a
        /// LocationId of 42 give "org1\42". It reads both Settings and Model, so it is only valid
        /// after a load; it is rendered only for existing locations.
        /// </summary>
        private string LocationOU => $@"{Settings.OrganizationId}\{Model.LocationId}";

        /// <summary>
        /// Assigned only together with Model by the current load; RenderFormContent reads
        /// RequireManager from it.
        /// </summary>
        private LocationDetailsSettings Settings { get; set; } = null!;
        /// <summary>
        /// Starts true so the first render, before any load finishes, shows the spinner instead of
        /// touching the null Model.
        /// </summary>
        private bool _isLoading = true;
        private bool _isSaving;
        private bool _loadFailed;
        /// <summary>
        /// The parameter pair of the last load started, or null before the first load; it is
        /// compared on every parameter set.
        /// </summary>
        private (int OrgItemId, int? Id)? _loadedFor;
        /// <summary>
        /// Incremented at the start of each load. A load may only change Model, Settings or the
        /// flags while its own number is still the latest.
        /// </summary>
        private int _loadVersion;
        /// <summary>
        /// Assigned by the component reference capture in RenderButtons, so it is unset until the
        /// form has rendered once; HandleSubmit reads it to decide where to navigate.
        /// </summary>
        private SubmitButtonsPanel _buttonsPanel = null!;

        protected override async Task OnParametersSetAsync()
        {
            // The positional pattern fails on null, so this is true on the first call or when
            // either parameter differs; re-renders with the same parameters do not reload.
            if (_loadedFor is not var (loadedOrgItemId, loadedId)
                || loadedOrgItemId != OrgItemId
                || loadedId != Id)
            {
                // Recorded before awaiting, so a parameter set that arrives during the load
                // compares against the new pair and does not start a duplicate load.
                _loadedFor = (OrgItemId, Id);
                await LoadAsync();
            }

            await base.OnParametersSetAsync();
        }

        private async Task LoadAsync()
        {
            // Captured locally so that, after the awaits, the code can tell whether a retry or a
            // parameter change has started a newer load.
            var version = ++_loadVersion;
            _isLoading = true;
            _loadFailed = false;

            try
            {
                // Settings and details are fetched one after the other, and a throw from either
                // goes to the catch with nothing assigned.
                var settings = await LoadSettings();

                var model = await LoadLocationDetails();

                // A newer load has started since this one began; its results take precedence.
                if (version != _loadVersion)
                    return;

                // Both are assigned together so a render never combines the settings of one load
                // with the model of another.
                Settings = settings;
                Model = model;
            }
            catch (Exception)
            {
                // A failure from an outdated load is ignored, so it cannot hide the result of the
                // current one.
                if (version == _loadVersion)
                    _loadFailed = true;
            }
            finally
            {
                // Only the current load clears the spinner; an older load that finishes first
                // leaves it showing.
                if (version == _loadVersion)
                    _isLoading = false;
            }
        }

        private async Task<LocationDetailsSettings> LoadSettings()
        {
            // One entry per type and org item, for example "General_LoadSettings_7" for OrgItemId
            // 7.
            var cacheKey = $"{GetType().Name}_LoadSettings_{OrgItemId}";
            // The Task itself is cached, so callers inside the expiry window share one request and
            // its result instead of each calling the controller.
            var task = MemoryCache.GetOrCreate(cacheKey, entry =>
            {
                // The entry stays alive for five minutes after its most recent access, not after
                // its creation.
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);

                return LocationsController.GetLocationDetailsSettings(OrgItemId);
            })!;

            try
            {
                return await task;
            }
            catch
            {
                // A faulted task would otherwise be handed out again until it expired. The
                // reference check removes only this failed task and never a newer entry that
                // another caller stored under the same key.
                if (MemoryCache.Get(cacheKey) == task)
                    MemoryCache.Remove(cacheKey);

                // Rethrown so LoadAsync sets _loadFailed and the error panel with Retry appears.
                throw;
            }
        }

        protected async Task<OrganizationLocationUi> LoadLocationDetails()
        {
            // A null result from the controller becomes an exception, so a missing location shows
            // the load-error panel rather than an empty form.
            if (Id != null)
                return await LocationsController.GetOrganizationLocation(OrgItemId, Id!.Value)
                    ?? throw new Exception("Location not found");

            // New locations start empty except for Country, which is prefilled from the system's
            // regional country.
            return new OrganizationLocationUi
            {
                Country = await SystemController.GetRegionalCountry()
            };
        }

        private async Task HandleSubmit()
        {
            // Drives the loading state of whichever save button was pressed; see RenderButtons.
            _isSaving = true;

            // Captured once so the failure message matches the operation that was attempted.
            var isNew = Id == null;

            try
            {
                // Save location
                var data = await SaveOrUpdate(OrgItemId, Model, isNew);

                string targetUrl;

                // Stay on the location details unless "Save & Exit" was clicked
                if (!_buttonsPanel.IsSaveAndExitSubmit)
                {
                    // The details URL carries the saved record's Id as a query parameter, so after
                    // a create the browser moves to the URL of the record the server just made.
                    targetUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_LocationsDetails, null, PackageId, OrgItemId,
                        new()
                        {
                            { QueryParam.SpaceExchangeServer_LocationsDetails_AccountId,      data!.Id.ToString()! }
                        });
                }
                else
                {
                    // Navigate to locations list
                    targetUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Locations, null, PackageId, OrgItemId, null);
                }

                // Replaced with the copy the server returned, so the form shows the saved values
                // if the page is not torn down by navigation.
                Model = data;

                NavigationManager.NavigateTo(targetUrl);
            }
            catch (Exception ex)
            {
                // Nothing is navigated on failure and Model keeps the user's input; the toast text
                // is chosen by create or update and formatted with the location name.
                await ErrorHelper.ToastError(JS, ex,
                        Localize[isNew ? "Message_LocationCreateFailed" : "Message_LocationUpdateFailed", Model.LocationName]);
            }
            finally
            {
                // Runs on success too, so the button spinners stop whether the save succeeded or
                // failed.
                _isSaving = false;
            }
        }

        /// <summary>
        /// The success toast follows the controller call, so a throwing add or update skips it and
        /// reaches the catch in HandleSubmit.
        /// </summary>
        private async Task<OrganizationLocationUi> SaveOrUpdate(int orgItemId, OrganizationLocationUi location, bool isNew)
        {
            OrganizationLocationUi data;

            if (isNew)
            {
                data = await LocationsController.AddOrganizationLocation(orgItemId, location);

                await JsHelper.ToastSuccess(JS, Localize["Message_LocationCreateSuccess", location.LocationName]);
            }
            else
            {
                data = await LocationsController.UpdateOrganizationLocation(orgItemId, location);

                await JsHelper.ToastSuccess(JS, Localize["Message_LocationUpdateSuccess", location.LocationName]);
            }

            return data;
        }

        /// <summary>
        /// The branch order sets precedence: a failure wins over loading, and the form appears only
        /// when loading is done and a model exists. Each branch has its own sequence numbers so the
        /// renderer can tell them apart when switching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "location-general");

            if (_loadFailed)
            {
                // The method group is cast to RenderFragment so it renders as nested content.
                builder.AddContent(2, (RenderFragment)RenderLoadError);
            }
            else if (_isLoading || Model == null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "location-general-loading");
                builder.AddAttribute(5, "role", "status");
                builder.AddAttribute(6, "aria-live", "polite");
                builder.OpenComponent<Spinner>(7);
                builder.AddAttribute(8, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<PortalEditForm>(9);
                builder.AddAttribute(10, "Model", (object)Model);
                // The form invokes HandleSubmit only after validation passes, and the callback
                // targets this component so it re-renders afterward.
                builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                // The EditContext argument is ignored; the form content reads Model directly.
                builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(_ => RenderFormContent));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Retry calls LoadAsync again, which clears _loadFailed and sets _isLoading before its
        /// first await, so the spinner replaces this panel while retrying. Read access is enough to
        /// see the button.
        /// </summary>
        private void RenderLoadError(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "location-general-error");
            builder.AddAttribute(2, "role", "alert");

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "location-general-error-icon");
            builder.AddAttribute(5, "aria-hidden", "true");
            builder.OpenElement(6, "i");
            builder.AddAttribute(7, "class", Icons.Class(IconUi.TriangleExclamation, IconSize.Medium));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "location-general-error-content");
            builder.OpenElement(10, "h3");
            builder.AddContent(11, Localize["Error_LoadFailed"].Value);
            builder.CloseElement();
            builder.OpenElement(12, "p");
            builder.AddContent(13, Localize["Error_LoadFailedDescription"].Value);
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "location-general-error-actions");
            builder.OpenComponent<Button>(16);
            builder.AddAttribute(17, "Style", ButtonStyle.Primary);
            builder.AddAttribute(18, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(19, "IconClass", Icons.Class(IconUi.ArrowRotateRight, IconSize.Medium));
            // LoadAsync runs as the click handler; this component re-renders when it yields and
            // again when it completes.
            builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(0, Localize["Retry"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each helper wraps its output in a region, so the helpers can number their own frames
        /// from zero without clashing with the literal sequence numbers used here.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            // General settings
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "location-general-section");
            builder.AddAttribute(2, "aria-labelledby", "location-general-settings");
            AddSectionHeading(builder, 3, "location-general-settings", Localize["Header_GeneralSettings"], Localize["GeneralSettingsDescription"]);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "location-general-grid");
            // The lambda identifies the property for the label and validation, while the current
            // value and the setter are passed separately for two-way binding.
            AddEditor(builder, 6, () => Model.LocationName, TextInputFor(Model.LocationName, value => Model.LocationName = value));
            AddEditor(builder, 7, () => Model.LocationCode, TextInputFor(Model.LocationCode, value => Model.LocationCode = value));
            AddEditor(builder, 8, () => Model.ManagerAccountId, RenderManagerSelector);
            AddEditor(builder, 9, () => Model.WebsiteUrl, TextInputFor(Model.WebsiteUrl, value => Model.WebsiteUrl = value, "https://"));
            // The opt-out checkbox appears only when the loaded settings require a manager.
            if (Settings.RequireManager)
                AddCheckBox(builder, 10, () => Model.ExcludeFromManagerRequirement, Model.ExcludeFromManagerRequirement,
                    value => Model.ExcludeFromManagerRequirement = value);
            builder.CloseElement();
            builder.CloseElement();

            // Address settings
            builder.OpenElement(11, "section");
            builder.AddAttribute(12, "class", "location-general-section");
            builder.AddAttribute(13, "aria-labelledby", "location-general-address");
            AddSectionHeading(builder, 14, "location-general-address", Localize["Header_AddressSettings"], Localize["AddressSettingsDescription"]);
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "location-general-grid");
            AddEditor(builder, 17, () => Model.Address, TextAreaFor(Model.Address, value => Model.Address = value));
            AddEditor(builder, 18, () => Model.Address2, TextAreaFor(Model.Address2, value => Model.Address2 = value));
            AddEditor(builder, 19, () => Model.City, TextInputFor(Model.City, value => Model.City = value));
            AddEditor(builder, 20, () => Model.Zip, TextInputFor(Model.Zip, value => Model.Zip = value));
            AddEditor(builder, 21, () => Model.Country, RenderCountrySelector);
            // The state list receives Model.Country as its country code, so its options follow the
            // selected country.
            AddEditor(builder, 22, () => Model.State, RenderStateSelector);
            // Phone inputs also receive Model.Country, and they are rebuilt on every render, so
            // they always see the latest country.
            AddEditor(builder, 23, () => Model.PhoneNumber, PhoneInputFor(Model.PhoneNumber, value => Model.PhoneNumber = value));
            AddEditor(builder, 24, () => Model.PhoneNumber2, TextInputFor(Model.PhoneNumber2, value => Model.PhoneNumber2 = value));
            AddEditor(builder, 25, () => Model.SecondaryPhone, PhoneInputFor(Model.SecondaryPhone, value => Model.SecondaryPhone = value));
            AddEditor(builder, 26, () => Model.Fax, PhoneInputFor(Model.Fax, value => Model.Fax = value));
            AddCheckBox(builder, 27, () => Model.UpdateAddressOfAllAssociatedLocationUsers, Model.UpdateAddressOfAllAssociatedLocationUsers,
                value => Model.UpdateAddressOfAllAssociatedLocationUsers = value);
            builder.CloseElement();
            builder.CloseElement();

            // Advanced settings are shown for existing locations only
            if (Id.HasValue)
            {
                builder.OpenElement(28, "section");
                builder.AddAttribute(29, "class", "location-general-section");
                builder.AddAttribute(30, "aria-labelledby", "location-general-advanced");
                AddSectionHeading(builder, 31, "location-general-advanced", Localize["Header_AdvancedSettings"]);
                builder.OpenElement(32, "dl");
                builder.AddAttribute(33, "class", "location-general-info");
                builder.OpenElement(34, "dt");
                builder.AddContent(35, Localize["Label_LocationOU"].Value);
                builder.CloseElement();
                builder.OpenElement(36, "dd");
                // LocationOU is computed on each access, so it reflects Settings and Model as they
                // are now.
                builder.AddAttribute(37, "title", LocationOU);
                builder.AddContent(38, LocationOU);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            RenderButtons(builder, 39);
        }

        /// <summary>
        /// A region isolates the panel's sequence numbers from those of the caller.
        /// </summary>
        private void RenderButtons(RenderTreeBuilder builder, int sequence)
        {
            var isExisting = Id.HasValue;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "location-general-actions");
            builder.OpenComponent<SubmitButtonsPanel>(2);
            builder.AddAttribute(3, "ClearContainerStyle", true);
            builder.AddAttribute(4, "ShowCancelAndExitButton", true);
            builder.AddAttribute(5, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Secondary);
            builder.AddAttribute(6, "CancelAccess", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(7, "CancelAndExitButtonText", Localize["Button_Cancel"].Value);
            builder.AddAttribute(8, "OnCancelAndExitClick", OnCancel);
            builder.AddAttribute(9, "ShowSaveButton", true);
            // Save & Exit is offered only when editing; when creating, only the create button and
            // cancel are shown.
            builder.AddAttribute(10, "ShowSaveAndExitButton", isExisting);
            builder.AddAttribute(11, "SaveButtonText", (isExisting ? Localize["Button_SaveChanges"] : Localize["Button_CreateLocation"]).Value);
            builder.AddAttribute(12, "SaveButtonIconClass", isExisting ? null : Icons.Class(IconUi.Plus, IconSize.Medium));
            builder.AddAttribute(13, "SaveAndExitButtonText", Localize["Button_SaveAndExit"].Value);
            builder.AddAttribute(14, "CompactSaveButtonText", (isExisting ? Localize["Button_SaveCompact"] : Localize["Button_CreateCompact"]).Value);
            builder.AddAttribute(15, "CompactSaveAndExitButtonText", Localize["Button_SaveAndExitCompact"].Value);
            // Creating requires Create access and editing requires Update access; Cancel needs
            // only Read.
            builder.AddAttribute(16, "SaveAccess", (AuthAccessType?)(isExisting ? AuthAccessType.Update : AuthAccessType.Create));
            // The && short-circuits, so on the first render, while _isSaving is false, the
            // still-unassigned _buttonsPanel is never read.
            builder.AddAttribute(17, "IsSaveLoading", _isSaving && !_buttonsPanel.IsSaveAndExitSubmit);
            builder.AddAttribute(18, "IsSaveAndExitLoading", _isSaving && _buttonsPanel.IsSaveAndExitSubmit);
            // Stores the live panel instance so HandleSubmit and later renders can ask which
            // submit button was used.
            builder.AddComponentReferenceCapture(19, value => _buttonsPanel = (SubmitButtonsPanel)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Selecting a user writes the id straight into Model; the callback targets this component,
        /// so it re-renders.
        /// </summary>
        private void RenderManagerSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OrgUsersSelector>(0);
            builder.AddAttribute(1, "OrgItemId", (int?)OrgItemId);
            builder.AddAttribute(2, "Class", "styled-as-input");
            builder.AddAttribute(3, "SelectedValue", Model.ManagerAccountId);
            builder.AddAttribute(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => Model.ManagerAccountId = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// A changed country also updates the state selector and the phone inputs on the next
        /// render, since they read Model.Country.
        /// </summary>
        private void RenderCountrySelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CountrySelector>(0);
            builder.AddAttribute(1, "Class", "w-100 flex-fill");
            builder.AddAttribute(2, "SelectedValue", Model.Country);
            builder.AddAttribute(3, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Country = value));
            builder.CloseComponent();
        }

        private void RenderStateSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StateSelector>(0);
            builder.AddAttribute(1, "CountryCode", Model.Country);
            builder.AddAttribute(2, "Class", "w-100 flex-fill pr-0");
            builder.AddAttribute(3, "SelectedValue", Model.State);
            builder.AddAttribute(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// The fragment captures the value given at build time; because it is rebuilt on every
        /// render, it shows the model's current value. The placeholder attribute is added only when
        /// one is given.
        /// </summary>
        private RenderFragment TextInputFor(string? value, Action<string> setter, string? placeholder = null) => builder =>
        {
            builder.OpenComponent<TextInput<string>>(0);
            if (placeholder != null)
                builder.AddAttribute(1, "Placeholder", placeholder);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        };

        /// <summary>
        /// The same binding pattern as TextInputFor, shown as a three-row text area.
        /// </summary>
        private RenderFragment TextAreaFor(string? value, Action<string> setter) => builder =>
        {
            builder.OpenComponent<TextAreaInput>(0);
            builder.AddAttribute(1, "Rows", (int?)3);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        };

        /// <summary>
        /// Unlike the other input builders, it also reads Model.Country when it renders, to supply
        /// the phone input's country.
        /// </summary>
        private RenderFragment PhoneInputFor(string? value, Action<string> setter) => builder =>
        {
            builder.OpenComponent<PhoneInputExt>(0);
            builder.AddAttribute(1, "Country", Model.Country);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        };

        /// <summary>
        /// T is inferred from the field expression, so the label editor is typed to the property
        /// being edited.
        /// </summary>
        private static void AddEditor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<T>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wrapped in a wide container div, unlike AddEditor, so the checkbox has its own layout
        /// class in the grid.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "location-general-field-wide location-general-check");
            builder.OpenComponent<CheckBoxFor<bool>>(2);
            builder.AddAttribute(3, "For", field);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The heading's id is what the enclosing section's aria-labelledby points to, so both must
        /// use the same string; the paragraph appears only when a description is given, as the
        /// advanced section omits it.
        /// </summary>
        private static void AddSectionHeading(RenderTreeBuilder builder, int sequence, string headingId, string title, string? description = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "location-general-heading");
            builder.OpenElement(2, "h3");
            builder.AddAttribute(3, "id", headingId);
            builder.AddContent(4, title);
            builder.CloseElement();
            if (description != null)
            {
                builder.OpenElement(5, "p");
                builder.AddContent(6, description);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
