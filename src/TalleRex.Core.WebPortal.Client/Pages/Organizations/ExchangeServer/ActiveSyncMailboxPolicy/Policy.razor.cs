/*
 * A Blazor page that loads the ActiveSync mailbox policy for the organization item named in the
 * query string, lets the user edit it in a form built by hand in the render tree, and saves it
 * through the injected controller. OnInitializedAsync fetches the model and turns -1 values into
 * null before the first full render; until then a spinner is shown. Submitting validates through
 * the captured EditForm, runs the update as a background action and, when Save-and-exit was used,
 * navigates home. The fields _model, _isUpdating and the two captured component references are
 * shared between the render methods and the event handlers.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.ActiveSyncMailboxPolicy;

/// <summary>
/// Only authenticated users reach this page; the query values orgItemId, userId and packageId bind
/// to the matching properties below.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/active-sync/policy")]
public class Policy : ComponentBase
{
    /// <summary>
    /// Selects which policy is read and written, and is also passed into the return URL.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    /// <summary>
    /// UserId and PackageId are only used to build the return URL in RedirectBack.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    /// <summary>
    /// Provided by an ancestor component; UpdatePolicy calls it without a null check, so the page
    /// needs that ancestor.
    /// </summary>
    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IActiveSyncMailboxPolicyController Controller { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Null until the load succeeds and stays null if the load throws, so BuildContent keeps
    /// showing the spinner in that case.
    /// </summary>
    private ActiveSyncMailboxPolicyUi? _model;
    /// <summary>
    /// True while a save is running; BuildForm reads it to decide which submit button shows a
    /// loading state.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Both references are filled by AddComponentReferenceCapture during rendering, so they are
    /// null before the first render completes.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;
    private EditForm? _editForm;

    /// <summary>
    /// A failed load is shown as a toast rather than thrown, and the base method still runs
    /// afterwards.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _model = await Controller.GetActiveSyncPolicy(OrgItemId);
            SetDefaults();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Replaces -1 with null in six nullable number fields so the editors get null; every other
    /// value, including 0, is left unchanged.
    /// </summary>
    private void SetDefaults()
    {
        if (_model == null) return;
        if (_model.MaxAttachmentSizeKB == -1) _model.MaxAttachmentSizeKB = null;
        if (_model.InactivityLockMin == -1) _model.InactivityLockMin = null;
        if (_model.MaxPasswordFailedAttempts == -1) _model.MaxPasswordFailedAttempts = null;
        if (_model.MinPasswordLength == -1) _model.MinPasswordLength = null;
        if (_model.PasswordExpirationDays == -1) _model.PasswordExpirationDays = null;
        if (_model.RefreshInterval == -1) _model.RefreshInterval = null;
    }

    private async Task UpdatePolicy()
    {
        try
        {
            // If validation fails, nothing is sent and _isUpdating stays false.
            if (await _editForm!.Validate())
            {
                _isUpdating = true;
                await BackgroundActions.RunActionAsync(
                    action: async () =>
                    {
                        // Falls back to a new empty model when _model is null.
                        await Controller.UpdateActiveSyncPolicy(OrgItemId, _model ?? new ActiveSyncMailboxPolicyUi());
                    },
                    initMessage: LocalizationHelper.Localize<Policy>(this, "Init.Update"),
                    successMessage: LocalizationHelper.Localize<Policy>(this, "Success.Update"),
                    errorMessagePrefix: ""
                );

                // IsSaveAndExitSubmit tells which button submitted; plain Save keeps the user on
                // the page.
                if (_buttonsPanel!.IsSaveAndExitSubmit)
                    RedirectBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Sits outside the try so the flag is cleared after both success and an exception.
        _isUpdating = false;
    }

    private void RedirectBack()
    {
        // Passing false for forceLoad keeps this a client-side navigation.
        NavigationManager.NavigateTo(
                        UrlInfo.BuildUrl(
                            Control.Home_Index,
                            userId: UserId,
                            packageId: PackageId,
                            orgItemId: OrgItemId
                        ), false);
    }

    /// <summary>
    /// Sequence numbers are hard-coded and must stay unique and stable within each builder. The
    /// helpers use blocks after their start number, for example AddCheckBox at 10 uses 10–13 and
    /// AddNumberEditor at 15 uses 15–20, so new fields need a gap that large.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_ActivesyncPolicy);
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceExchangeServer_ActivesyncPolicy);
        // Viewing needs Read access; the save button separately asks for Write at SaveAccess.
        builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        if (_model == null)
        {
            builder.OpenComponent<Spinner>(5);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(6);
        builder.AddComponentParameter(7, "Model", _model);
        builder.AddComponentParameter(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, UpdatePolicy));
        // The EditContext argument is ignored and BuildForm is returned as the child fragment.
        builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
        // This reference is what UpdatePolicy validates through, so it must be captured before any
        // submit.
        builder.AddComponentReferenceCapture(124, value => _editForm = (EditForm)value);
        builder.CloseComponent();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        // Each checkbox gets the field expression for its label and validation, the current value,
        // and a setter that writes straight into _model.
        AddCheckBox(builder, 10, () => _model!.AllowNonProvisionableDevices, _model!.AllowNonProvisionableDevices,
            value => _model!.AllowNonProvisionableDevices = value);
        // The getter is passed as a lambda so the number editor reads the value when its inner
        // fragment renders.
        AddNumberEditor(builder, 15, () => _model!.RefreshInterval, () => _model!.RefreshInterval,
            value => _model!.RefreshInterval = value);

        // Each CollapsedPanel takes a localized Header fragment and a Body fragment that holds its
        // editors.
        builder.OpenComponent<CollapsedPanel>(22);
        builder.AddAttribute(23, "Header", (RenderFragment)(header =>
            header.AddContent(24, LocalizationHelper.Localize<Policy>(this, "Label.Application"))));
        builder.AddAttribute(25, "Body", (RenderFragment)(body =>
        {
            AddCheckBox(body, 26, () => _model!.AttachmentsEnabled, _model!.AttachmentsEnabled,
                value => _model!.AttachmentsEnabled = value);
            AddNumberEditor(body, 31, () => _model!.MaxAttachmentSizeKB, () => _model!.MaxAttachmentSizeKB,
                value => _model!.MaxAttachmentSizeKB = value);
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(38);
        builder.AddAttribute(39, "Header", (RenderFragment)(header =>
            header.AddContent(40, LocalizationHelper.Localize<Policy>(this, "Label.UNC"))));
        builder.AddAttribute(41, "Body", (RenderFragment)(body =>
        {
            AddCheckBox(body, 42, () => _model!.UncAccessEnabled, _model!.UncAccessEnabled,
                value => _model!.UncAccessEnabled = value);
            AddCheckBox(body, 47, () => _model!.WssAccessEnabled, _model!.WssAccessEnabled,
                value => _model!.WssAccessEnabled = value);
        }));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(52);
        builder.AddAttribute(53, "Header", (RenderFragment)(header =>
            header.AddContent(54, LocalizationHelper.Localize<Policy>(this, "Label.Password"))));
        // The password body is its own method because it returns early when device passwords are
        // off.
        builder.AddAttribute(55, "Body", (RenderFragment)BuildPasswordSection);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(115);
        builder.AddComponentParameter(116, "ShowSaveButton", true);
        builder.AddComponentParameter(117, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(118, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(119, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(120, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        // The && short-circuit keeps _buttonsPanel from being read on the first render, when it is
        // still null and _isUpdating is false.
        builder.AddComponentParameter(121, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(122, "IsSaveLoading", _isUpdating && !_buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentReferenceCapture(123, value => _buttonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }

    private void BuildPasswordSection(RenderTreeBuilder builder)
    {
        AddCheckBox(builder, 56, () => _model!.DevicePasswordEnabled, _model!.DevicePasswordEnabled,
            value => _model!.DevicePasswordEnabled = value);

        // When device passwords are off, the fields below are not rendered, but their values stay
        // in _model and are still sent on save.
        if (!_model!.DevicePasswordEnabled) return;

        AddCheckBox(builder, 60, () => _model!.AlphanumericPasswordRequired, _model!.AlphanumericPasswordRequired,
            value => _model!.AlphanumericPasswordRequired = value);
        AddCheckBox(builder, 65, () => _model!.PasswordRecoveryEnabled, _model!.PasswordRecoveryEnabled,
            value => _model!.PasswordRecoveryEnabled = value);
        AddCheckBox(builder, 70, () => _model!.DeviceEncryptionEnabled, _model!.DeviceEncryptionEnabled,
            value => _model!.DeviceEncryptionEnabled = value);
        AddCheckBox(builder, 75, () => _model!.AllowSimplePassword, _model!.AllowSimplePassword,
            value => _model!.AllowSimplePassword = value);
        AddNumberEditor(builder, 80, () => _model!.MaxPasswordFailedAttempts, () => _model!.MaxPasswordFailedAttempts,
            value => _model!.MaxPasswordFailedAttempts = value);
        AddNumberEditor(builder, 87, () => _model!.MinPasswordLength, () => _model!.MinPasswordLength,
            value => _model!.MinPasswordLength = value);
        AddNumberEditor(builder, 94, () => _model!.InactivityLockMin, () => _model!.InactivityLockMin,
            value => _model!.InactivityLockMin = value);
        AddNumberEditor(builder, 101, () => _model!.PasswordExpirationDays, () => _model!.PasswordExpirationDays,
            value => _model!.PasswordExpirationDays = value);

        // PasswordHistory is a non-nullable int, so it is built inline with int-typed components
        // instead of through AddNumberEditor, which takes int?.
        builder.OpenComponent<EditorWithLabelFor<int>>(108);
        builder.AddComponentParameter(109, "For", (Expression<Func<int>>)(() => _model!.PasswordHistory));
        builder.AddComponentParameter(110, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<NumberInput<int>>(111);
            inner.AddComponentParameter(112, "Value", _model!.PasswordHistory);
            inner.AddComponentParameter(113, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => _model!.PasswordHistory = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence numbers from sequence to sequence+3; the callers space their start numbers to
    /// fit.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence numbers from sequence to sequence+5, with the inner NumberInput taking
    /// sequence+3 onward inside the child fragment.
    /// </summary>
    private void AddNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int?>> field, Func<int?> getValue, Action<int?> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<int?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<NumberInput<int?>>(sequence + 3);
            inner.AddComponentParameter(sequence + 4, "Value", getValue());
            inner.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
