/*
 * Builds the editing form for the archive-removal scheduled task and converts between its stored
 * key/value parameters and the form's fields. SetParametersAsync loads the organization list,
 * fills each private field by looking up its parameter key, then asks for a re-render.
 * BuildRenderTree draws one input per field, and each input's change callback writes straight back
 * into that field. GetParameters reads the fields back out under the same keys, so the constant
 * strings are the only link between saved values and the UI.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class RemoveUsersArchives : ScheduleTaskBase
{
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;

    /// <summary>
    /// Parameter keys used both when loading and when saving; changing a value here means
    /// previously stored schedules no longer map to the field.
    /// </summary>
    private const string TesMode = "TEST_MODE";
    private const string OrganizationId = "ORGANIZATION_ID";
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string RemoveEmptyArchives = "REMOVE_EMPTY_ARCHIVES";
    private const string RemoveArchivesOlderThen = "REMOVE_ARCHIVES_OLDER_THAN";
    private const string ImportArchivesFromBlob = "IMPORT_ARCHIVER_FROM_BLOB";
    private const string ImportArchivesFromStore = "IMPORT_ARCHIVER_FROM_STORE";
    private const string RemoveProcessingArchives = "REMOVE_PROCESSING_ARCHIVES";
    private const string RemoveProcessingArchivesOlderThanDays = "REMOVE_PROCESSING_ARCHIVES_OLDER_THAN_DAYS";

    /// <summary>
    /// Starts empty so the dropdown renders with no items until GetOrganizations succeeds.
    /// </summary>
    private DropdownItem<int>[] _organizations = [];
    private bool _tesMode;
    private int _organizationId;
    private string? _emailAddressToNotify;
    private bool _removeEmptyArchives;
    private bool _removeArchivesOlderThen;
    private bool _importArchivesFromBlob;
    private bool _importArchivesFromStore;
    private bool _removeProcessingArchives;
    /// <summary>
    /// Bound to a NumberInput&lt;int&gt;, so an unset or missing value shows as whatever
    /// SetIntegerParameter returns for an absent key.
    /// </summary>
    private int _removeProcessingArchivesOlderThanDays;

    public override string TaskId { get; } = "SCHEDULE_TASK_REMOVE_ARCHIVES";

    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// Sequence numbers are fixed literals per source position so Blazor's diffing can match
    /// elements across renders; markup between controls only adds spacing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, CheckBoxGroup("TesMode", _tesMode, value => _tesMode = value));
        builder.AddMarkupContent(1, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(2);
        builder.AddComponentParameter(3, "Label", LocalizationHelper.Localize<RemoveUsersArchives>(this, "OrganizationId"));
        builder.AddComponentParameter(4, "LabelClass", "form-label d-block");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(6);
            content.AddAttribute(7, "class", "styled-as-input");
            content.AddComponentParameter(8, "Items", _organizations.ToDropdownSelectorItems());
            content.AddComponentParameter(9, "SelectedValue", _organizationId);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after the field is updated, keeping the dropdown in sync.
            content.AddComponentParameter(10, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _organizationId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(11, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(12);
        builder.AddComponentParameter(13, "Label", LocalizationHelper.Localize<RemoveUsersArchives>(this, "EmailAddressToNotify"));
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(15);
            content.AddComponentParameter(16, "Value", _emailAddressToNotify);
            content.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n\r\n");

        // The current field value is read on every render, so each checkbox reflects the latest
        // state after its callback re-renders the component.
        builder.AddContent(19, CheckBoxGroup("RemoveEmptyArchives", _removeEmptyArchives, value => _removeEmptyArchives = value));
        builder.AddMarkupContent(20, "\r\n\r\n");
        builder.AddContent(21, CheckBoxGroup("RemoveArchivesOlderThen", _removeArchivesOlderThen, value => _removeArchivesOlderThen = value));
        builder.AddMarkupContent(22, "\r\n\r\n");
        builder.AddContent(23, CheckBoxGroup("ImportArchivesFromBlob", _importArchivesFromBlob, value => _importArchivesFromBlob = value));
        builder.AddMarkupContent(24, "\r\n\r\n");
        builder.AddContent(25, CheckBoxGroup("ImportArchivesFromStore", _importArchivesFromStore, value => _importArchivesFromStore = value));
        builder.AddMarkupContent(26, "\r\n\r\n");
        builder.AddContent(27, CheckBoxGroup("RemoveProcessingArchives", _removeProcessingArchives, value => _removeProcessingArchives = value));
        builder.AddMarkupContent(28, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(29);
        builder.AddComponentParameter(30, "Label", LocalizationHelper.Localize<RemoveUsersArchives>(this, "RemoveProcessingArchivesOlderThanDays"));
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(32);
            content.AddComponentParameter(33, "Value", _removeProcessingArchivesOlderThanDays);
            content.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _removeProcessingArchivesOlderThanDays = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that renders inside its own builder, which is why its sequence numbers
    /// can restart at 0 without clashing with the outer tree.
    /// </summary>
    private RenderFragment CheckBoxGroup(string labelKey, bool isChecked, Action<bool> checkedChanged) => builder =>
    {
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(2);
            content.AddComponentParameter(3, "Label", LocalizationHelper.Localize<RemoveUsersArchives>(this, labelKey));
            content.AddComponentParameter(4, "Checked", isChecked);
            content.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, checkedChanged));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// This is a custom overload taking task parameters, not Blazor's ParameterView pipeline, so
    /// nothing re-renders automatically and StateHasChanged is called at the end.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Runs before the key lookups below, and the organizations are awaited before
        // _organizationId is assigned, so the dropdown items exist when the saved selection is
        // applied.
        base.SetParameters(parameters);
        await GetOrganizations();
        _tesMode = SetBooleanParameter(TesMode);
        _organizationId = SetIntegerParameter(OrganizationId);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _removeEmptyArchives = SetBooleanParameter(RemoveEmptyArchives);
        _removeArchivesOlderThen = SetBooleanParameter(RemoveArchivesOlderThen);
        _importArchivesFromBlob = SetBooleanParameter(ImportArchivesFromBlob);
        _importArchivesFromStore = SetBooleanParameter(ImportArchivesFromStore);
        _removeProcessingArchives = SetBooleanParameter(RemoveProcessingArchives);
        _removeProcessingArchivesOlderThanDays = SetIntegerParameter(RemoveProcessingArchivesOlderThanDays);
        StateHasChanged();
    }

    /// <summary>
    /// Produces one entry per key in a fixed order, nine in total; a new field needs a matching
    /// constant, a line here and a line in SetParametersAsync.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var p1 = GetParameter(_tesMode, TesMode);
        var p2 = GetParameter(_organizationId, OrganizationId);
        var p3 = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var p4 = GetParameter(_removeEmptyArchives, RemoveEmptyArchives);
        var p5 = GetParameter(_removeArchivesOlderThen, RemoveArchivesOlderThen);
        var p6 = GetParameter(_importArchivesFromBlob, ImportArchivesFromBlob);
        var p7 = GetParameter(_importArchivesFromStore, ImportArchivesFromStore);
        var p8 = GetParameter(_removeProcessingArchives, RemoveProcessingArchives);
        var p9 = GetParameter(_removeProcessingArchivesOlderThanDays, RemoveProcessingArchivesOlderThanDays);
        return [p1, p2, p3, p4, p5, p6, p7, p8, p9];
    }

    /// <summary>
    /// Builds the dropdown list for the organization selector: first an entry with value 0 labelled
    /// All, then every hosted organization sorted by name, keyed by its OrgItemId.
    /// </summary>
    private async Task GetOrganizations()
    {
        try
        {
            List<DropdownItem<int>> dropdownItems = [];
            // A missing package id falls back to 0 rather than skipping the request.
            var packageId = (await Menu.Defaults.Value).PackageId ?? 0;
            var orgs = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);
            dropdownItems.Add(new DropdownItem<int>(0, LocalizationHelper.Localize<RemoveUsersArchives>(this, "All")));
            foreach (var org in orgs.OrderBy(org => org.Name))
                dropdownItems.Add(new DropdownItem<int>(org.OrgItemId, org.Name));
            // Assigned only after the whole list is built, so a failure part-way leaves the
            // previous array, initially empty, in place.
            _organizations = dropdownItems.ToArray();
        }
        catch (Exception ex)
        {
            // Errors are shown as a toast and swallowed, so SetParametersAsync still goes on to
            // load the remaining parameters.
            await ErrorHelper.ToastError(JS, ex);
        }
    }
}
