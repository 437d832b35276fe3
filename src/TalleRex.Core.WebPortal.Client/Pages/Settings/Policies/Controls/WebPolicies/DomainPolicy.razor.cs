/*
 * Edits the domain policy settings and shows the state of the Public Suffix List used by the
 * platform. On initialisation it loads the settings model, then the suffix list metadata, through
 * the injected web policies controller. It then builds the form in code as a FormBase wrapping six
 * collapsible panels, each binding inputs to Model properties through callbacks that assign the
 * new value. Submitting resets the menu, saves, replaces Model with the saved copy and reloads the
 * suffix metadata. The suffix fields are shared by rendering, loading and the sync button handler,
 * and a sync replaces the metadata with the one in its reply.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies
{
    /// <summary>
    /// The editor for the Domain (registration) policy.
    /// </summary>
    public class DomainPolicy : ControlBase<DomainPolicyUi>
    {
        #region Public Dependancies

        /// <summary>
        /// Gets or sets the Web Policies controller
        /// </summary>
        [Inject]
        protected IWebPoliciesController Controller { get; set; }

        /// <summary>
        /// Gets or sets the Menu Controller
        /// </summary>
        [Inject]
        protected IMenuController MenuController { get; set; }

        #endregion

        #region Private Dependancies

        /// <summary>
        /// Used in the shown code only for the message shown when loading the settings fails.
        /// </summary>
        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }

        /// <summary>
        /// Passed to the toast helpers to show success, warning and error messages.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// The effective Public Suffix List metadata for the platform, loaded from the
        /// API. Null until it has loaded or when it could not be fetched.
        /// </summary>
        private PublicSuffixListInfoUi _suffixInfo;

        /// <summary>Set while a Public Suffix List sync is running.</summary>
        private bool _suffixSyncing;

        #endregion

        #region Lifestyle

        /// <summary>
        /// The on initialized method
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Set before the first await so the form renders in its loading state while the API
            // calls run; the finally block clears it whatever the outcome.
            IsLoading = true;

            try
            {
                // If this call throws, the suffix metadata load and the base initialisation are
                // skipped and control goes straight to the error toast.
                Model = await Controller.GetDomainPolicySettings(UserId);

                // LoadPublicSuffixInfo catches its own exceptions, so a failed metadata fetch
                // never reaches the catch below and never hides the loaded settings.
                await LoadPublicSuffixInfo();

                //Call Base
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                // Runs on both success and failure, so the form cannot stay stuck in the loading
                // state.
                IsLoading = false;
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds the policy form and its panels.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 5 only need to be unique within this builder; the panels use
            // their own builder through the child content fragment.
            builder.OpenComponent<FormBase<DomainPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            // HandleSubmit is passed as the form's OnValidSubmit callback; any exception it throws
            // is not caught in this component.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext passed in is ignored, because the panels read and write Model
            // directly.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderPanels));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers passed to RenderPanel (0 to 5) belong to this builder, while each panel
        /// body is a separate fragment with its own range (10s, 20s, 30s and so on) for
        /// readability.
        /// </summary>
        private void RenderPanels(RenderTreeBuilder builder)
        {
            RenderPanel(builder, 0, "Section_Header", body =>
            {
                RenderCheckBox(body, 10, () => Model.WhoisApiEnabled, Model.WhoisApiEnabled,
                    value => Model.WhoisApiEnabled = value);

                // The secret input gets two bound pairs: the key text and the flag saying whether
                // to keep the stored key, each written back to Model by its own callback.
                body.OpenComponent<SecretInputFor>(11);
                body.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.WhoisApiKey));
                body.AddComponentParameter(13, "Value", Model.WhoisApiKey);
                body.AddComponentParameter(14, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.WhoisApiKey = value));
                body.AddComponentParameter(15, "UseExisting", Model.UseExistingWhoisApiKey);
                body.AddComponentParameter(16, "UseExistingChanged",
                    EventCallback.Factory.Create<bool>(this, value => Model.UseExistingWhoisApiKey = value));
                body.CloseComponent();

                // The current value is passed separately from the expression because the
                // expression only identifies the field for the label and validation, while the
                // value feeds the input.
                RenderNumberEditor(body, 17, () => Model.RefreshFrequencyDays, Model.RefreshFrequencyDays,
                    value => Model.RefreshFrequencyDays = value);
            });

            RenderPanel(builder, 1, "Section_PortWhoisSettings", body =>
            {
                RenderDescription(body, 20, "Section_PortWhoisSettings_Description");

                RenderNumberEditor(body, 21, () => Model.WhoisQueryPort, Model.WhoisQueryPort,
                    value => Model.WhoisQueryPort = value);
                RenderNumberEditor(body, 22, () => Model.WhoisQueryTimeoutMs, Model.WhoisQueryTimeoutMs,
                    value => Model.WhoisQueryTimeoutMs = value);
                RenderNumberEditor(body, 23, () => Model.WhoisQueryRetries, Model.WhoisQueryRetries,
                    value => Model.WhoisQueryRetries = value);
                RenderNumberEditor(body, 24, () => Model.WhoisDirectTcpTimeoutMs, Model.WhoisDirectTcpTimeoutMs,
                    value => Model.WhoisDirectTcpTimeoutMs = value);
            });

            RenderPanel(builder, 2, "Section_ExternalDns", body =>
            {
                RenderDescription(body, 30, "Section_ExternalDns_Description");

                // The resolver list is edited as a single free-text string; the placeholder shows
                // semicolon-separated addresses, and nothing here splits or checks the entries.
                body.OpenComponent<EditorWithLabelFor<string>>(31);
                body.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => Model.ExternalDnsResolvers));
                body.AddComponentParameter(33, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(34);
                    editor.AddComponentParameter(35, "Placeholder", "8.8.8.8;8.8.4.4;1.1.1.1");
                    editor.AddComponentParameter(36, "Value", Model.ExternalDnsResolvers);
                    editor.AddComponentParameter(37, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.ExternalDnsResolvers = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                RenderNumberEditor(body, 38, () => Model.ExternalDnsTimeoutMs, Model.ExternalDnsTimeoutMs,
                    value => Model.ExternalDnsTimeoutMs = value);
                RenderNumberEditor(body, 39, () => Model.ExternalDnsRetries, Model.ExternalDnsRetries,
                    value => Model.ExternalDnsRetries = value);
                RenderNumberEditor(body, 40, () => Model.NewlyRegisteredDomainDays, Model.NewlyRegisteredDomainDays,
                    value => Model.NewlyRegisteredDomainDays = value);
            });

            RenderPanel(builder, 3, "Section_PublicSuffix", body =>
            {
                RenderDescription(body, 50, "Section_PublicSuffix_Description");

                // The status block and the sync button render only when metadata has loaded; the
                // include-private checkbox, the local additions box and the auto-sync checkbox
                // below render in every case.
                if (_suffixInfo != null)
                {
                    body.OpenElement(51, "div");
                    body.AddAttribute(52, "class", "mb-3");

                    body.OpenElement(53, "div");
                    body.AddContent(54, PublicSuffixVersionText());
                    body.CloseElement();

                    body.OpenElement(55, "div");
                    // ICANN, private and local rule counts go into one localized format string in
                    // that order.
                    body.AddContent(56, this.LocalizeFormat("PublicSuffix_Rules",
                        _suffixInfo.IcannRuleCount, _suffixInfo.PrivateRuleCount, _suffixInfo.LocalRuleCount));
                    body.CloseElement();

                    body.OpenElement(57, "div");
                    body.AddContent(58, PublicSuffixLastSyncText());
                    body.CloseElement();

                    body.OpenElement(59, "div");
                    body.AddContent(60, this.LocalizeFormat("PublicSuffix_Source", _suffixInfo.SourceUrl));
                    body.CloseElement();

                    body.CloseElement();

                    body.OpenElement(61, "div");
                    body.AddAttribute(62, "class", "mb-3");
                    body.OpenComponent<Button>(63);
                    body.AddComponentParameter(64, "Style", ButtonStyle.Secondary);
                    body.AddComponentParameter(65, "IconClass", "fal fa-sync");
                    // While a sync runs the button shows its loading state, driven by the flag
                    // that SyncPublicSuffixList sets and clears.
                    body.AddComponentParameter(66, "IsLoading", _suffixSyncing);
                    // When the metadata says syncing is not allowed the button is hidden, but the
                    // metadata block above still shows.
                    body.AddComponentParameter(67, "Visible", _suffixInfo.CanSync);
                    body.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, SyncPublicSuffixList));
                    body.AddAttribute(69, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(70, this.Localize("Button_SyncNow"))));
                    body.CloseComponent();
                    body.CloseElement();
                }

                RenderCheckBox(body, 71, () => Model.PublicSuffixIncludePrivate, Model.PublicSuffixIncludePrivate,
                    value => Model.PublicSuffixIncludePrivate = value);

                body.OpenComponent<EditorWithLabelFor<string>>(72);
                body.AddComponentParameter(73, "For", (Expression<Func<string>>)(() => Model.PublicSuffixLocalAdditions));
                body.AddComponentParameter(74, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextAreaInput>(75);
                    editor.AddComponentParameter(76, "Rows", (int?)5);
                    editor.AddComponentParameter(77, "Placeholder", this.Localize("PublicSuffix_LocalAdditionsPlaceholder"));
                    editor.AddComponentParameter(78, "Value", Model.PublicSuffixLocalAdditions);
                    editor.AddComponentParameter(79, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.PublicSuffixLocalAdditions = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                RenderCheckBox(body, 80, () => Model.PublicSuffixAutoSync, Model.PublicSuffixAutoSync,
                    value => Model.PublicSuffixAutoSync = value);
            });

            RenderPanel(builder, 4, "DomainCreationDefaults", body =>
            {
                RenderCheckBox(body, 90, () => Model.CreateNewWebsite, Model.CreateNewWebsite,
                    value => Model.CreateNewWebsite = value);
                RenderCheckBox(body, 91, () => Model.CreateInstantAlias, Model.CreateInstantAlias,
                    value => Model.CreateInstantAlias = value);
            });

            RenderPanel(builder, 5, "Section_DashboardWidgetSettings", body =>
            {
                RenderNumberEditor(body, 100, () => Model.WidgetSettingsDomainsExpiringThreshold,
                    Model.WidgetSettingsDomainsExpiringThreshold,
                    value => Model.WidgetSettingsDomainsExpiringThreshold = value);
            });
        }

        /// <summary>
        /// The region resets sequence numbering, so the fixed inner numbers 0 to 3 can be reused by
        /// all six panels without clashing in the diff; the header text is the localized value of
        /// headerKey.
        /// </summary>
        private void RenderPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, this.Localize(headerKey))));
            builder.AddAttribute(3, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wrapped in a region for the same reason as RenderPanel, so every description can use
        /// inner sequences 0 to 2.
        /// </summary>
        private void RenderDescription(RenderTreeBuilder builder, int sequence, string key)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-muted small mb-2");
            builder.AddContent(2, this.Localize(key));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The expression names the Model field for the label and validation, value is the value at
        /// render time, and setter writes the user's change back to Model through an event callback
        /// on this component.
        /// </summary>
        private void RenderCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field,
            bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same pattern as RenderCheckBox, with the input nested inside a labelled editor; value
        /// and setter are captured by the inner fragment and used when it renders.
        /// </summary>
        private void RenderNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field,
            int value, Action<int> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<int>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<NumberInput<int>>(3);
                editor.AddComponentParameter(4, "Value", value);
                editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, setter));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: the menu is reset first, so that happens even if the save then fails, and
        /// the suffix metadata is reloaded only after a successful save.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            await MenuController.ResetMenu();

            // Model is replaced with the object returned by the save, so the form shows the values
            // as saved rather than as typed.
            Model = await Controller.SaveDomainPolicySettings(UserId, Model);

            // Refreshes the Public Suffix panel from the API after saving; if this fetch fails the
            // metadata block is hidden and no error is shown.
            await LoadPublicSuffixInfo();
        }

        /// <summary>
        /// Loads the effective Public Suffix List metadata from the API. A failure here is
        /// non-fatal - the panel simply does not render metadata.
        /// </summary>
        private async Task LoadPublicSuffixInfo()
        {
            try
            {
                // A successful call replaces any earlier metadata with the latest from the API.
                _suffixInfo = await Controller.GetPublicSuffixListInfo();
            }
            catch (Exception)
            {
                // Any failure clears the metadata rather than keeping stale data, which hides the
                // status block and sync button until a later load succeeds.
                _suffixInfo = null;
            }
        }

        /// <summary>
        /// Runs an operator-initiated sync of the Public Suffix List and
        /// refreshes the panel metadata from the API's reply.
        /// </summary>
        private async Task SyncPublicSuffixList()
        {
            // Set before the await so the button shows its loading state for the whole call; the
            // finally block clears it on every path.
            _suffixSyncing = true;

            try
            {
                PublicSuffixSyncResultUi result = await Controller.SyncPublicSuffixList();

                // The metadata is replaced from the reply whether or not the sync succeeded; if
                // the reply carries no info, the status block disappears.
                _suffixInfo = result.Info;

                // A reply with Success false shows its message as a warning rather than an error,
                // since the call itself completed.
                if (result.Success)
                {
                    await JsHelper.ToastSuccess(JS, result.Message);
                }
                else
                {
                    await JsHelper.ToastWarning(JS, result.Message);
                }
            }
            catch (Exception ex)
            {
                // When the call itself throws, the existing metadata is left unchanged and only an
                // error toast is shown.
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _suffixSyncing = false;
            }
        }

        /// <summary>
        /// Picks one of four results: empty when no metadata, the unknown-version text when Version
        /// is empty, version with commit when Commit is set, otherwise the version alone. For
        /// example, Version set and Commit empty gives the PublicSuffix_Version format with just
        /// the version.
        /// </summary>
        private string PublicSuffixVersionText()
        {
            if (_suffixInfo == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(_suffixInfo.Version))
            {
                return this.Localize("PublicSuffix_VersionUnknown");
            }

            if (!string.IsNullOrEmpty(_suffixInfo.Commit))
            {
                return this.LocalizeFormat("PublicSuffix_VersionCommit",
                    _suffixInfo.Version, _suffixInfo.Commit);
            }

            return this.LocalizeFormat("PublicSuffix_Version", _suffixInfo.Version);
        }

        /// <summary>
        /// Reports never synchronised when the list is the embedded seed, even if a sync time is
        /// present, or when no sync time exists; otherwise it shows the time, adding who ran the
        /// sync when SyncedBy is set.
        /// </summary>
        private string PublicSuffixLastSyncText()
        {
            if (_suffixInfo == null)
            {
                return string.Empty;
            }

            if (_suffixInfo.IsEmbeddedSeed || !_suffixInfo.SyncedUtc.HasValue)
            {
                return this.Localize("PublicSuffix_NeverSynchronised");
            }

            // The stored UTC time is converted to local time and formatted with the "g" pattern,
            // the current culture's short date with short time.
            string whenText = _suffixInfo.SyncedUtc.Value.ToLocalTime()
                .ToString("g", System.Globalization.CultureInfo.CurrentCulture);

            if (!string.IsNullOrEmpty(_suffixInfo.SyncedBy))
            {
                return this.LocalizeFormat("PublicSuffix_LastSyncBy", whenText, _suffixInfo.SyncedBy);
            }

            return this.LocalizeFormat("PublicSuffix_LastSync", whenText);
        }

        #endregion
    }
}
