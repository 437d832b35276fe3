/*
 * Renders and saves the asset manager policy settings page, and only users with View access to
 * this control see it. On initialization it awaits the menu defaults, fetches the policy model for
 * the default user and keeps it in _model, while _isLoading drives the container spinner. The form
 * has a checkbox bound to AssetsEnabled, and the section list is rendered inline only while that
 * flag is set. A valid submit saves through a background action that shows start and success
 * messages and replaces _model with the returned settings. The menu is then reset whether or not
 * the save succeeded.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/documentation/asset-manager/index")]
public class AssetsPolicy : ComponentBase
{
    /// <summary>
    /// Read from the userId query value and used for the save call and the cancel redirect, while
    /// loading uses the menu default user instead; with no userId in the query it stays 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Cascaded from an ancestor component, and HandleSubmit calls it with no null check, so the
    /// page must sit under a provider of BackgroundActions.
    /// </summary>
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }
    [Inject] protected IDocumentationPoliciesController PoliciesController { get; set; }

    [Inject] protected IMenuController MenuController { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Null until a load succeeds, and it stays null after a failed load, which the render treats
    /// as nothing to show.
    /// </summary>
    private AssetsPolicyUi _model;
    private bool _isLoading = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #region <Authorize>

        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        __builder.AddComponentParameter(1, "Control", Control.UserAccountPolicySettings_AssetManager);
        __builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        __builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => __builder2 =>
        {
            __builder2.OpenComponent<PageContainerExt>(4);
            __builder2.AddComponentParameter(5, "Control", Control.UserAccountPolicySettings_AssetManager);
            __builder2.AddComponentParameter(6, "ShowSpinner", _isLoading);
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
            {
                // While loading, the body falls through to the Spinner below; once loading ends, a
                // null model renders an empty body instead of a spinner.
                if (!_isLoading)
                {
                    if (_model == null)
                        return;

                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(8);
                    __builder3.AddComponentParameter(9, "Model", (object)_model);
                    // EditForm calls this only after validation passes, so HandleSubmit always
                    // receives a model that has passed validation.
                    __builder3.AddComponentParameter(10, "OnValidSubmit",
                        EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                    __builder3.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => __builder4 =>
                    {
                        __builder4.OpenComponent<CollapsedPanel>(12);
                        __builder4.AddAttribute(13, "Header", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddContent(14, LocalizationHelper.Localize<AssetsPolicy>(this, "Section.Header"));
                        }));
                        __builder4.AddAttribute(15, "Body", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<CheckBoxFor<bool>>(16);
                            // The For expression identifies the bound field for validation, while
                            // Value and ValueChanged form the two-way binding to AssetsEnabled.
                            __builder5.AddComponentParameter(17, "For", (Expression<Func<bool>>)(() => _model.AssetsEnabled));
                            __builder5.AddComponentParameter(18, "Value", _model.AssetsEnabled);
                            __builder5.AddComponentParameter(19, "ValueChanged",
                                EventCallback.Factory.Create<bool>(this, (bool __value) => { _model.AssetsEnabled = __value; }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();

                        // Because ValueChanged is an event callback on this component, ticking the
                        // checkbox re-renders the page, so the section list appears or disappears
                        // at once, before anything is saved.
                        if (_model.AssetsEnabled)
                        {
                            __builder4.OpenComponent<AssetSections>(20);
                            __builder4.AddComponentParameter(21, "IsModal", false);
                            __builder4.CloseComponent();
                        }

                        __builder4.OpenComponent<SubmitButtonsPanel>(22);
                        __builder4.AddComponentParameter(23, "ShowSaveButton", true);
                        __builder4.AddComponentParameter(24, "ShowCancelAndExitButton", true);
                        __builder4.AddComponentParameter(25, "OnCancelAndExitClick",
                            EventCallback.Factory.Create(this, NavigateBack));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    return;
                }

                __builder3.OpenComponent<Spinner>(26);
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        #endregion
    }

    protected override async Task OnInitializedAsync()
    {
        // Set before the first await so that the render Blazor performs while this method is
        // suspended shows the spinner.
        _isLoading = true;
        try
        {
            //Get the default user of this client.
            var menuDefaults = await Menu.Defaults.Value;
            // GetValueOrDefault turns a missing default user id into 0, and that 0 is what gets
            // requested.
            var model = await PoliciesController.GetAssetsPolicySettings(menuDefaults.UserId.GetValueOrDefault());
           
            _model = model;

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // A load error only raises a toast. The finally block still clears the loading flag,
            // so the render finds a null model and skips the form.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// If the save throws, the error is shown as a toast and _model keeps the user's edits; the
    /// menu reset below runs in both cases.
    /// </summary>
    protected async Task HandleSubmit()
    {
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
            {
                // The returned settings replace the edited model, so after a successful save the
                // form shows what the controller sent back.
                _model = await PoliciesController.SaveAssetsPolicySettings(UserId, _model);
            }, LocalizationHelper.Localize<AssetsPolicy>(this, "Init.Save"), LocalizationHelper.Localize<AssetsPolicy>(this, "Success.Save"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        //Refresh menu.
        await MenuController.ResetMenu();
    }

    protected void NavigateBack()
    {
        // Builds the home URL for the query UserId and redirects there; for a page opened without
        // userId that id is 0.
        NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.Home_Index, UserId));
    }
}
