/*
 * A Blazor component that loads one user's DVD library policy through the Hyper-V policies
 * controller, lets the user edit the library path and a list of DVD entries, and saves the whole
 * model when the form is validly submitted. OnInitializedAsync fills Model, and BuildRenderTree
 * then hosts BuildFormContent inside FormBase, passing it the model, the loading flag, the submit
 * callback and the back URL. Model is the shared state: rendering reads it, loading and saving
 * replace it, and the add and remove actions swap its DvdLibrary array for a new one. Each text
 * field writes edits back into the model through a setter lambda.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV;

public class DvdLibraryPolicy : ControlBase<DvdLibraryPolicyUi>
{
    #region Properties and Fields

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IconsService IconsService { get; set; }
    [Inject] private IStringLocalizer<FormBase<DvdLibraryPolicyUi>> Localizer { get; set; }
    [Inject] protected IHyperVPoliciesController HyperVPoliciesController { get; set; }

    #endregion

    #region Constructors & Destructors & Initialization

    /// <summary>
    /// Loads the DVD library policy settings of the current user.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // The flag is raised before the base initialisation runs, and the finally block clears it
        // even when loading throws.
        IsLoading = true;

        try
        {
            await base.OnInitializedAsync();
            Model = await HyperVPoliciesController.GetDVDLibraryPolicySettings(UserId);
        }
        catch (Exception exception)
        {
            // On failure, Model keeps whatever value it had before the call, and the error is
            // shown as a toast for 5000 ms.
            await ErrorHelper.ToastError(Js, exception, Localizer["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    #endregion

    #region Methods and Events

    /// <summary>
    /// Handles the asynchronous form submission for editing DVD library policy settings.
    /// </summary>
    /// <returns>A task representing the asynchronous form submission operation.</returns>
    protected override async Task HandleSubmit()
    {
        // The model returned by the controller replaces the local one, so the form then shows what
        // the save produced. Exceptions are not caught here.
        Model = await HyperVPoliciesController.SaveDVDLibraryPolicySettings(UserId, Model);
    }

    private void AddDvd()
    {
        if (Model?.DvdLibrary != null)
        {
            // A new array is built rather than the old one being changed. For example, 2 entries
            // become a new array of 3, with a blank item at the end. When the array is null,
            // nothing is added.
            Model.DvdLibrary = Model.DvdLibrary.Append(new LibraryItemUi()).ToArray();
        }
    }

    private void RemoveDvd(LibraryItemUi item)
    {
        if (Model?.DvdLibrary != null)
        {
            // Entries are matched by reference, so two entries with equal values stay distinct and
            // only the clicked instance is dropped. An item that is not found leaves the contents
            // unchanged.
            Model.DvdLibrary = Model.DvdLibrary.Where(x => !ReferenceEquals(x, item)).ToArray();
        }
    }

    private string GetBackUrl()
    {
        // The back link leads to the user account policy edit page, with query parameters that
        // select the VpsPolicy settings and the SettingsVpsPolicy control.
        return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_EditSettings,
            UserId,
            queryParams: new QueryParams
            {
                {QueryParam.SpaceSettings_EditSettings_SettingsName, "VpsPolicy"},
                {QueryParam.SpaceSettings_EditSettings_SettingsControl, "SettingsVpsPolicy"}
            }
        );
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<DvdLibraryPolicyUi>>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "IsLoading", IsLoading);
        builder.AddComponentParameter(3, "UserId", UserId);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        builder.AddComponentParameter(5, "CustomBackUrl", GetBackUrl());
        // The edit context passed in is ignored, and the fragment always renders BuildFormContent.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenRegion(7);
        BuildTextEditor(builder, () => Model.DvdLibraryPath, Model.DvdLibraryPath, value => Model.DvdLibraryPath = value);
        builder.CloseRegion();

        // With a null list, no cards are rendered, but the add button below still appears.
        // Clicking it does nothing in that case.
        if (Model?.DvdLibrary != null)
        {
            foreach (var item in Model.DvdLibrary)
            {
                // Each entry gets a card with three editors and a remove button. The same sequence
                // numbers repeat on every loop pass, as Blazor expects for loops.
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "card mb-4");
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "card-body");

                // The region scopes the sequence numbers 0 to 5 used inside BuildTextEditor, so
                // they do not clash with the surrounding numbers.
                builder.OpenRegion(17);
                BuildTextEditor(builder, () => item.Name, item.Name, value => item.Name = value);
                builder.CloseRegion();

                builder.OpenRegion(24);
                BuildTextEditor(builder, () => item.Description, item.Description, value => item.Description = value);
                builder.CloseRegion();

                builder.OpenRegion(31);
                BuildTextEditor(builder, () => item.Path, item.Path, value => item.Path = value);
                builder.CloseRegion();

                builder.OpenComponent<Button>(38);
                builder.AddComponentParameter(39, "Style", ButtonStyle.Danger);
                builder.AddComponentParameter(40, "IconClass", IconsService.Class(IconUi.Trash, IconSize.Small));
                // The lambda captures this pass's item, so each button removes its own entry.
                builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, () => RemoveDvd(item)));
                builder.AddAttribute(42, "ChildContent", (RenderFragment)(content => content.AddContent(43, LocalizationHelper.Localize(this, "RemoveDvd", null))));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.OpenComponent<Button>(44);
        builder.AddComponentParameter(45, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(46, "IconClass", IconsService.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, AddDvd));
        builder.AddAttribute(48, "ChildContent", (RenderFragment)(content => content.AddContent(49, LocalizationHelper.Localize(this, "AddDvd", null))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a labelled text input. Here, field is the expression the label wrapper is bound to,
    /// value is the current text, and setValue runs on every change. Because its sequence numbers
    /// start at 0, callers wrap each call in a region.
    /// </summary>
    private void BuildTextEditor(RenderTreeBuilder builder, Expression<Func<string>> field, string value, Action<string> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(3);
            input.AddComponentParameter(4, "Value", value);
            input.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            input.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion
}
