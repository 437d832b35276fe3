using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    /// <summary>
    /// Represents an unprotected domains report task that is scheduled.
    /// </summary>
    public class UnprotectedDomainsReport : ScheduleTaskBase
    {
        /// <summary>
        /// Represents the constant for the email address to notify.
        /// </summary>
        private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

        /// <summary>
        /// Represents the constant for the organization ID.
        /// </summary>
        private const string OrganizationId = "ORGANIZATION_ID";

        /// <summary>
        /// Represents the constant for enabling DMARC record auto-correction.
        /// </summary>
        private const string EnableDmarcRecordAutoCorrection = "ENABLE_DMARC_RECORD_AUTO_CORRECTION";

        /// <summary>
        /// Represents the constant for enabling MX records mismatch ticket creation.
        /// </summary>
        private const string EnableMxRecordsMismatchTicketCreation = "ENABLE_MX_RECORDS_MISMATCH_TICKET_CREATION";

        /// <summary>
        /// Represents the constant for enabling reject list misconfiguration ticket creation.
        /// </summary>
        private const string EnableRejectListMisconfigurationTicketCreation = "ENABLE_REJECT_LIST_MISCONFIG_TICKET_CREATION";

        /// <summary>
        ///  Represents the constant for enable enhanced filter misconfiguration ticket creation
        /// </summary>
        private const string EnableEnhancedFilterMisconfigurationTicketCreation = "ENABLE_ENHANCED_FILTER_MISCONFIG_TICKET_CREATION";

        /// <summary>
        ///  Represents the constant for enable no connector exists ticket creation
        /// </summary>
        private const string EnableNoConnectorExistsTicketCreation = "ENABLE_NO_CONNECTOR_EXISTS_TICKET_CREATION";

        /// <summary>
        /// Represents the constant for the test mode.
        /// </summary>
        private const string TestMode = "TEST_MODE";

        /// <summary>
        /// Represents the email address to notify.
        /// </summary>
        private string _emailAddressToNotify;

        /// <summary>
        /// Represents the organization ID.
        /// </summary>
        private int _organizationId;

        /// <summary>
        /// Represents whether to enable DMARC record auto-correction.
        /// </summary>
        private bool _enableDmarcRecordAutoCorrection;

        /// <summary>
        /// Represents whether to enable MX records mismatch ticket creation.
        /// </summary>
        private bool _enableMxRecordsMismatchTicketCreation;

        /// <summary>
        /// Represents whether to enable reject list misconfiguration ticket creation.
        /// </summary>
        private bool _enableRejectListMisconfigurationTicketCreation;

        /// <summary>
        /// Represents whether to enable enhanced filter misconfiguration ticket creation.
        /// </summary>
        private bool _enableEnhancedFilterMisconfigurationTicketCreation;

        /// <summary>
        /// Represents whether to enable no connector exists ticket creation.
        /// </summary>
        private bool _enableNoConnectorExistsTicketCreation;

        /// <summary>
        /// Represents whether to enable test mode.
        /// </summary>
        private bool _testMode;

        /// <summary>
        /// Represents the organizations of an unprotected domains report.
        /// </summary>
        private Select2Item[] _organizations;

        /// <summary>
        /// Represents the MenuSingleton object.
        /// </summary>
        /// <remarks>
        /// This field is injected at runtime and should not be modified.
        /// </remarks>
        [Inject]
        private MenuSingleton? Menu { get; set; }

        /// <summary>
        /// Represents the JSRuntime object.
        /// </summary>
        /// <remarks>
        /// This field is injected at runtime and should not be modified.
        /// </remarks>
        [Inject]
        private IJSRuntime JS { get; set; }

        /// <summary>
        /// Represents the AzureDashboardController object.
        /// </summary>
        /// <remarks>
        /// This field is injected at runtime and should not be modified.
        /// </remarks>
        [Inject]
        private IAzureDashboardController AzureDashboardController { get; set; }

        /// <summary>
        /// Represents the TaskId property of the UnprotectedDomainsReport class
        /// </summary>
        public override string TaskId { get; } = "SCHEDULE_TASK_UNPROTECTED_DOMAINS_REPORT";

        /// <summary>
        /// Initializes an instance of the UnprotectedDomainsReport class
        /// </summary>
        /// <remarks>
        /// The UnprotectedDomainsReport class generates a report of unprotected domains.
        /// </remarks>
        public UnprotectedDomainsReport() { }

        /// <summary>
        /// Renders the editors for the task parameters.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "EmailAddressToNotify"));
            // The child content is a lambda, so the field values are read each time the fragment
            // renders and not when the builder is set up.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(3);
                content.AddComponentParameter(4, "Value", _emailAddressToNotify);
                // The callback only stores the typed text. Nothing on this form checks that it is
                // an e-mail address.
                content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            // Literal line breaks keep the spacing between form groups the same as in markup
            // written by hand. Each one uses its own sequence number.
            builder.AddMarkupContent(6, "\r\n\r\n");

            builder.OpenComponent<EditorWithLabel>(7);
            builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize(this, "OrganizationId"));
            builder.AddComponentParameter(9, "LabelClass", "form-label d-block");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<int>>(11);
                content.AddComponentParameter(12, "Class", "styled-as-input");
                // Item values are organization item IDs as strings and are converted to int here,
                // so "0" becomes the all tenants choice.
                content.AddComponentParameter(13, "Items", _organizations.ToDropdownSelectorItems<int>());
                content.AddComponentParameter(14, "Multiple", false);
                content.AddComponentParameter(15, "ShowSearch", true);
                // When the stored organization ID is not in the list, for example because it was
                // filtered out above, the selector has no item that matches it.
                content.AddComponentParameter(16, "SelectedValue", _organizationId);
                content.AddComponentParameter(17, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _organizationId = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\r\n\r\n");

            // Each check box group takes six sequence numbers, from sequence to sequence + 5,
            // which is why the starting numbers go up by seven, with one left for the markup
            // between groups. For example 19 to 24 for test mode, then 25 for the markup.
            AddCheckBoxGroup(builder, 19, "TestMode", _testMode, value => _testMode = value);
            builder.AddMarkupContent(25, "\r\n\r\n");
            AddCheckBoxGroup(builder, 26, "EnableDmarcRecordAutoCorrection", _enableDmarcRecordAutoCorrection, value => _enableDmarcRecordAutoCorrection = value);
            builder.AddMarkupContent(32, "\r\n\r\n");
            AddCheckBoxGroup(builder, 33, "EnableMxRecordsMismatchTicketCreation", _enableMxRecordsMismatchTicketCreation, value => _enableMxRecordsMismatchTicketCreation = value);
            builder.AddMarkupContent(39, "\r\n\r\n");
            AddCheckBoxGroup(builder, 40, "EnableRejectListMisconfigurationTicketCreation", _enableRejectListMisconfigurationTicketCreation, value => _enableRejectListMisconfigurationTicketCreation = value);
            builder.AddMarkupContent(46, "\r\n\r\n");
            AddCheckBoxGroup(builder, 47, "EnableEnhancedFilterMisconfigurationTicketCreation", _enableEnhancedFilterMisconfigurationTicketCreation, value => _enableEnhancedFilterMisconfigurationTicketCreation = value);
            builder.AddMarkupContent(53, "\r\n\r\n");
            AddCheckBoxGroup(builder, 54, "EnableNoConnectorExistsTicketCreation", _enableNoConnectorExistsTicketCreation, value => _enableNoConnectorExistsTicketCreation = value);
        }

        /// <summary>
        /// Renders a form group holding a single check box.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="sequence">The first sequence number used by the group.</param>
        /// <param name="labelKey">The localization key of the label.</param>
        /// <param name="value">The current value of the check box.</param>
        /// <param name="setValue">The action that stores a changed value.</param>
        private void AddCheckBoxGroup(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
        {
            // Sequence numbers are offsets from the caller's start value. They have to stay fixed
            // for each call site so Blazor's diff can match frames between renders, so a new group
            // needs a new block of seven numbers.
            builder.OpenComponent<FormGroup>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CheckBox>(sequence + 2);
                content.AddComponentParameter(sequence + 3, "Label", LocalizationHelper.Localize(this, labelKey));
                // The value is the one captured when the render tree was built, so the check box
                // reflects the field only after the next render.
                content.AddComponentParameter(sequence + 4, "Checked", value);
                content.AddComponentParameter(sequence + 5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Initializes the component and performs necessary setup.
        /// </summary>
        ///
        /// <returns>A task representing the asynchronous operation.</returns>
        protected override async Task OnInitializedAsync()
        {
            // Organizations are fetched before the base initialization so that _organizations is
            // filled before the component first renders with the dropdown.
            await GetOrganizations();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Sets the parameters for the UnprotectedDomainsReport.
        /// </summary>
        /// <param name="parameters">The schedule task parameter info UI array.</param>
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base call has to run first, because the SetStringParameter, SetIntegerParameter
            // and SetBooleanParameter calls below read the parameters that it receives.
            base.SetParameters(parameters);

            this._emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
            // A missing organization parameter most likely comes back as 0, which matches the all
            // tenants entry. This depends on how SetIntegerParameter handles a missing key.
            this._organizationId = SetIntegerParameter(OrganizationId);
            this._enableDmarcRecordAutoCorrection = SetBooleanParameter(EnableDmarcRecordAutoCorrection);
            this._enableMxRecordsMismatchTicketCreation = SetBooleanParameter(EnableMxRecordsMismatchTicketCreation);
            this._enableRejectListMisconfigurationTicketCreation = SetBooleanParameter(EnableRejectListMisconfigurationTicketCreation);
            this._enableEnhancedFilterMisconfigurationTicketCreation = SetBooleanParameter(EnableEnhancedFilterMisconfigurationTicketCreation);
            this._enableNoConnectorExistsTicketCreation = SetBooleanParameter(EnableNoConnectorExistsTicketCreation);
            this._testMode = SetBooleanParameter(TestMode);

            // StateHasChanged is needed here because SetParameters is a plain method and not a
            // Blazor lifecycle step, so new field values would not render otherwise.
            StateHasChanged();
        }

        /// <summary>
        /// Gets the parameters for a scheduled task.
        /// </summary>
        /// <returns>An array of parameters for the scheduled task.</returns>
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var emailAddressToNotifyParam = GetParameter(this._emailAddressToNotify, EmailAddressToNotify);
            var organizationIdParam = GetParameter(this._organizationId, OrganizationId);
            var enableDmarcRecordAutoCorrectionParam = GetParameter(this._enableDmarcRecordAutoCorrection, EnableDmarcRecordAutoCorrection);
            var enableMxRecordsMismatchTicketCreationParam = GetParameter(this._enableMxRecordsMismatchTicketCreation, EnableMxRecordsMismatchTicketCreation);
            var enableRejectListMisconfigurationTicketCreationParam = GetParameter(this._enableRejectListMisconfigurationTicketCreation, EnableRejectListMisconfigurationTicketCreation);
            var enableEnhancedFilterMisconfigurationTicketCreationParam = GetParameter(this._enableEnhancedFilterMisconfigurationTicketCreation, EnableEnhancedFilterMisconfigurationTicketCreation);
            var enableNoConnectorExistsTicketCreationParam = GetParameter(this._enableNoConnectorExistsTicketCreation, EnableNoConnectorExistsTicketCreation);
            var testModeParam = GetParameter(this._testMode, TestMode);

            // Every parameter is returned on every save, including switches that are off, so the
            // stored set always holds all eight keys. The order differs from the form order, with
            // the organization near the end.
            return new[]
            {
                emailAddressToNotifyParam,
                enableDmarcRecordAutoCorrectionParam,
                enableMxRecordsMismatchTicketCreationParam,
                enableRejectListMisconfigurationTicketCreationParam,
                enableEnhancedFilterMisconfigurationTicketCreationParam,
                enableNoConnectorExistsTicketCreationParam,
                organizationIdParam,
                testModeParam
            };
        }

        /// <summary>
        /// Retrieves the organizations from the server and populates the _organizations list.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task GetOrganizations()
        {
            // If loading fails the error is only shown as a toast and _organizations keeps its
            // previous value, which is null on first load, so the dropdown later gets no item list
            // to build from.
            try
            {

                // A missing package ID on the menu defaults becomes 0 through GetValueOrDefault,
                // and that 0 is passed on to the hosted organizations query.
                var packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();
                var hostedByPackage = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

                var takeCentralized = hostedByPackage;

                var organizations = new List<Select2Item>();

                // Value "0" stands for all tenants and is always the first entry, so a stored
                // organization ID of 0 selects every tenant rather than one organization.
                organizations.Add(new Select2Item("0", LocalizationHelper.Localize(this, "AllTenants")));
                // The list is filled only once, in OnInitializedAsync, so organizations added
                // later appear only after the form is opened again.
                organizations.AddRange(takeCentralized.Where(x =>
                {
                    // Organization item ID 1 is left out of the list, and so is any organization
                    // without a name, so the dropdown never shows a blank label.
                    return x.OrgItemId != 1 && !string.IsNullOrEmpty(x.Name);
                }).Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name ?? "")));

                _organizations = organizations.ToArray();
            }
            catch (System.Exception e)
            {
                await ErrorHelper.ToastError(JS, e);
            }
        }
    }
}
