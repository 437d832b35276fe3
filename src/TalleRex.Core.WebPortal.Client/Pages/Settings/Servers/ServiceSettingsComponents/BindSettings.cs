/*
 * Renders the Bind service settings as a hand-built render tree. A spinner wraps a portal edit
 * form, and the form appears only once Model is set. The form holds text editors for six string
 * fields, schedule-interval editors for four integer fields, an IP address list and two child
 * components fed with Settings. Edits flow back into Model through setter lambdas. When settings
 * are collected, the inherited dictionary is built first and then each captured child adds its own
 * entries, so a child's values are included only if it has rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("Bind")]
public class BindSettings : BaseServiceSettingsComponent<BindSettingsUi>
{
    /// <summary>
    /// Set by reference capture when RenderFields renders this child; it stays null while no form
    /// has been rendered, and GetSettingsDictionary then skips it.
    /// </summary>
    private SecondaryDnsService? _secondaryDnsService;
    private EditDomainList? _editDomainList;
    /// <summary>
    /// Three localized titles passed to the domain list as NameTitles; null until initialization
    /// reaches the assignment below.
    /// </summary>
    private string[]? _nameTitles;

    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
        // If the awaited base initialization yields, Blazor can render before the titles are
        // assigned, so an early render may pass null NameTitles.
        await base.OnInitializedAsync();
        _nameTitles =
        [
            LocalizationHelper.Localize<BindSettings>(this, "ServiceNameTitlePrimary"),
            LocalizationHelper.Localize<BindSettings>(this, "ServiceNameTitleSecondary"),
            LocalizationHelper.Localize<BindSettings>(this, "ServiceNameTitleAdditional")
        ];
    }

    public override async System.Threading.Tasks.Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        var dict = await base.GetSettingsDictionary();
        // Children write into the same dictionary after the base entries have been added; the
        // null-conditional call skips a child that was never rendered.
        _secondaryDnsService?.SaveSettings(dict);
        _editDomainList?.SaveSettings(dict);
        // The null-forgiving operator only silences the nullable warning and does not change the
        // returned value.
        return dict!;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SpinnerWrapper>(0);
        builder.AddComponentParameter(1, "IsLoading", IsLoading);
        builder.AddComponentParameter(2, "DisplayLabel", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderForm);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        // With no model, no form, editors or child components are rendered, and their captured
        // references stay unset.
        if (Model is null)
        {
            return;
        }

        builder.OpenComponent<PortalEditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        // The EditContext argument is ignored; the fragment just renders RenderFields, which reads
        // Model again each time the form renders its content.
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)(context => RenderFields));
        // Stores the rendered form instance in the inherited Form property.
        builder.AddComponentReferenceCapture(3, value => Form = (PortalEditForm)value);
        builder.CloseComponent();
    }

    private void RenderFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IpAddressesList>(0);
        builder.AddComponentParameter(1, "ServerId", ServerId);
        builder.AddComponentParameter(2, "Value", Model.ListeningIpAddresses);
        // The callback writes the new list string straight into Model; creating it with this as
        // receiver also re-renders this component after the change.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ListeningIpAddresses = value));
        builder.CloseComponent();

        // Each editor gets the property expression for its label, the value read at this render
        // and a setter; the outer sequence numbers keep the regions apart.
        AddTextEditor(builder, 4, () => Model.AllowZoneTransfers, Model.AllowZoneTransfers, value => Model.AllowZoneTransfers = value);
        AddTextEditor(builder, 5, () => Model.ResponsiblePerson, Model.ResponsiblePerson, value => Model.ResponsiblePerson = value);
        AddTextEditor(builder, 6, () => Model.BindConfigPath, Model.BindConfigPath, value => Model.BindConfigPath = value);
        AddTextEditor(builder, 7, () => Model.ZonesFolderPath, Model.ZonesFolderPath, value => Model.ZonesFolderPath = value);
        AddTextEditor(builder, 9, () => Model.ZoneFileNameTemplate, Model.ZoneFileNameTemplate, value => Model.ZoneFileNameTemplate = value);
        AddTextEditor(builder, 10, () => Model.BindReloadBatch, Model.BindReloadBatch, value => Model.BindReloadBatch = value);

        AddIntervalEditor(builder, 11, () => Model.Refresh, Model.Refresh, value => Model.Refresh = value);
        AddIntervalEditor(builder, 12, () => Model.Retry, Model.Retry, value => Model.Retry = value);
        AddIntervalEditor(builder, 13, () => Model.Expire, Model.Expire, value => Model.Expire = value);
        AddIntervalEditor(builder, 14, () => Model.Ttl, Model.Ttl, value => Model.Ttl = value);

        // Both children get the whole Settings object instead of Model fields, and their edits are
        // pulled later through SaveSettings in GetSettingsDictionary.
        builder.OpenComponent<SecondaryDnsService>(15);
        builder.AddComponentParameter(16, "ServiceId", ServiceId);
        builder.AddComponentParameter(17, "Settings", Settings);
        builder.AddComponentReferenceCapture(18, value => _secondaryDnsService = (SecondaryDnsService)value);
        builder.CloseComponent();

        builder.OpenComponent<EditDomainList>(19);
        builder.AddComponentParameter(20, "Title", LocalizationHelper.Localize<BindSettings>(this, "NameServers"));
        builder.AddComponentParameter(21, "NameTitles", _nameTitles);
        builder.AddComponentParameter(22, "Settings", Settings);
        builder.AddComponentReferenceCapture(23, value => _editDomainList = (EditDomainList)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a text input in a labelled editor; OpenRegion scopes the inner sequence numbers 0 to 2
    /// so every call can reuse them, and the caller's sequence tells the regions apart.
    /// </summary>
    private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(0);
            inner.AddComponentParameter(1, "Value", value);
            inner.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Interval value is handed to ScheduleInterval, and setValue writes its changes back. The
    /// expression supplies the label.
    /// </summary>
    private void AddIntervalEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, int interval, Action<int> setValue)
    {
        // Uses the same region scoping as AddTextEditor, so the four interval editors can share
        // inner sequence numbers.
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<int>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<ScheduleInterval>(0);
            inner.AddComponentParameter(1, "Interval", interval);
            inner.AddComponentParameter(2, "IntervalChanged", EventCallback.Factory.Create<int>(this, setValue));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
