/*
 * Renders a page for adding a peer role owned by the user named in the userId query string, then
 * saves it and returns to that user's peer role list. OnInitializedAsync loads the owner's info
 * and the module groups, and while it runs, _isInitializing shows a spinner instead of the form.
 * The form binds Name into Model, binds Inheritable only for administrator or operator owners, and
 * lets one ModuleGroup child edit each group's Modules list. On submit, HandleSubmit calls
 * SavePeerRole, which gathers the modules of every group into one PeerRoleUi and sends it, then
 * shows a toast and navigates back. Cancel navigates back without saving.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles
{
    /// <summary>
    /// The page needs an authenticated user who also satisfies the AccessToPeerRoles policy.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "AccessToPeerRoles")]
    [Microsoft.AspNetCore.Components.Route("/account/peer-roles/create")]
    [Microsoft.AspNetCore.Components.Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    public class Create : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Wraps everything in PageContainerExt with its own spinner turned off, because this page
        /// draws its loading state inside the child content. It shows either the spinner or the
        /// form, depending on _isInitializing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "peer-role-create-page");
            __builder.AddAttribute(2, "b-wl4e5aibd5");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(3);
            __builder.AddComponentParameter(4, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Shared.Consts.Control>(TalleRex.Core.WebPortal.Shared.Consts.Control.PeerRoles_Create));
            __builder.AddComponentParameter(5, "ShowSpinner", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            // The access pair passed to the container names the index control with Editing access,
            // not the create control given as Control.
            __builder.AddComponentParameter(6, "AccessControl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Shared.Consts.Control>(TalleRex.Core.WebPortal.Shared.Consts.Control.PeerRoles_Index));
            __builder.AddComponentParameter(7, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.AuthAccessType?>(TalleRex.Core.WebPortal.Components.AuthAccessType.Editing));
            __builder.AddComponentParameter(8, "ContainerClass", "");
            __builder.AddComponentParameter(9, "BodyClass", "panel-content");
            __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The flag starts true and is cleared in the finally block of OnInitializedAsync,
                // so it is cleared even when loading throws.
                if (_isInitializing)
                {
                    __builder2.OpenElement(11, "div");
                    __builder2.AddAttribute(12, "class", "peer-role-create-loading");
                    __builder2.AddAttribute(13, "role", "status");
                    __builder2.AddAttribute(14, "aria-live", "polite");
                    __builder2.AddAttribute(15, "b-wl4e5aibd5");
                    __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(16);
                    __builder2.AddComponentParameter(17, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                else
                {
                    // HandleSubmit is wired to the form's OnValidSubmit callback, and the form
                    // edits the single Model instance in place.
                    __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(18);
                    __builder2.AddComponentParameter(19, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(Model));
                    __builder2.AddComponentParameter(20, "OnValidSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit)));
                    __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                        __builder3.OpenElement(22, "section");
                        __builder3.AddAttribute(23, "class", "peer-role-create-section");
                        __builder3.AddAttribute(24, "b-wl4e5aibd5");
                        __builder3.OpenElement(25, "div");
                        __builder3.AddAttribute(26, "class", "peer-role-create-section-heading");
                        __builder3.AddAttribute(27, "b-wl4e5aibd5");
                        __builder3.OpenElement(28, "h3");
                        __builder3.AddAttribute(29, "b-wl4e5aibd5");
                        __builder3.AddContent(30, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "GeneralSettings"));
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(31, "\r\n                        ");
                        __builder3.OpenElement(32, "p");
                        __builder3.AddAttribute(33, "b-wl4e5aibd5");
                        __builder3.AddContent(34, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "GeneralSettingsDescription"));
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(35, "\r\n\r\n                    ");
                        __builder3.OpenElement(36, "div");
                        __builder3.AddAttribute(37, "class", "peer-role-create-fields");
                        __builder3.AddAttribute(38, "b-wl4e5aibd5");
                        // Two-way binding for the name: the text input receives Model.Name and
                        // writes each changed value back through the inferred callback.
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create.TypeInference.CreateEditorWithLabelFor_0<System.String>(__builder3, 39, 40, () => Model.Name, 41, (__builder4) => {
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create.TypeInference.CreateTextInput_1<System.String>(__builder4, 42, 43, Model.Name, 44, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Name = __value, Model.Name)));
                        });
                        // The checkbox is rendered only when _canSetInheritable is true. For other
                        // owners, Model.Inheritable keeps whatever value Model was created with,
                        // and that value is sent on save.
                        if (_canSetInheritable)
                        {
                            __builder3.OpenElement(45, "div");
                            __builder3.AddAttribute(46, "class", "peer-role-create-checkbox");
                            __builder3.AddAttribute(47, "b-wl4e5aibd5");
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create.TypeInference.CreateCheckBoxFor_2<System.Boolean>(__builder3, 48, 49, () => Model.Inheritable, 50, Model.Inheritable, 51, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Inheritable = __value, Model.Inheritable)));
                            __builder3.CloseElement();
                        }
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        // The permissions section is left out when no module groups were loaded. A
                        // submit in that state always ends in the error toast, because
                        // SavePeerRole finds no modules to send.
                        if (ModuleGroups.Count > 0)
                        {
                            __builder3.OpenElement(52, "div");
                            __builder3.AddAttribute(53, "class", "peer-role-create-modules-heading");
                            __builder3.AddAttribute(54, "b-wl4e5aibd5");
                            __builder3.OpenElement(55, "h3");
                            __builder3.AddAttribute(56, "b-wl4e5aibd5");
                            __builder3.AddContent(57, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "ModulePermissions"));
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(58, "\r\n                        ");
                            __builder3.OpenElement(59, "p");
                            __builder3.AddAttribute(60, "b-wl4e5aibd5");
                            __builder3.AddContent(61, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "ModulePermissionsDescription"));
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                            __builder3.OpenElement(62, "div");
                            __builder3.AddAttribute(63, "class", "peer-role-create-modules");
                            __builder3.AddAttribute(64, "b-wl4e5aibd5");
                            // Each group gets its own ModuleGroup component. Its changed callback
                            // replaces item.Modules with the list it returns, so edits are kept in
                            // ModuleGroups, where SavePeerRole later reads them.
                            foreach (var item in ModuleGroups)
                            {
                                __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Components.ModuleGroup>(65);
                                __builder3.AddComponentParameter(66, "IsOneColumn", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(item.IsOneColumn));
                                __builder3.AddComponentParameter(67, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(item.DisplayName));
                                __builder3.AddComponentParameter(68, "Modules", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleModelUi>>(item.Modules));
                                __builder3.AddComponentParameter(69, "ModulesChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleModelUi>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleModelUi>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.Modules = __value, item.Modules))));
                                __builder3.CloseComponent();
                            }
                            __builder3.CloseElement();
                        }
                        __builder3.OpenElement(70, "div");
                        __builder3.AddAttribute(71, "class", "peer-role-create-actions");
                        __builder3.AddAttribute(72, "b-wl4e5aibd5");
                        // Cancel is disabled while _isLoading is true, so this button can't
                        // navigate away during a save.
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(73);
                        __builder3.AddComponentParameter(74, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary);
                        __builder3.AddComponentParameter(75, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Cancel)));
                        __builder3.AddComponentParameter(76, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isLoading));
                        __builder3.AddAttribute(77, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(78, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "Cancel"));
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(79, "\r\n                    ");
                        // The submit button shows its busy state from _isSubmitting and is
                        // disabled by _isLoading. HandleSubmit always sets and clears both flags
                        // together.
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(80);
                        __builder3.AddComponentParameter(81, "Type", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Submit);
                        __builder3.AddComponentParameter(82, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
                        __builder3.AddComponentParameter(83, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isSubmitting));
                        __builder3.AddComponentParameter(84, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isLoading));
                        __builder3.AddComponentParameter(85, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.AuthAccessType?>(TalleRex.Core.WebPortal.Components.AuthAccessType.Editing));
                        __builder3.AddAttribute(86, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(87, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Create>(this, "Add"));
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #pragma warning restore 1998
#nullable restore
#line 105 "/src/TalleRex.Core.WebPortal.Client/Pages/Account/PeerRoles/Create.razor"
       

    [Microsoft.AspNetCore.Components.Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Used only during initialization, to read the owner's role.
    /// </summary>
    [Microsoft.AspNetCore.Components.Inject]
    private TalleRex.Core.WebPortal.Controllers.Account.IUsersController Users { get; set; }

    /// <summary>
    /// Supplies the module groups for the owner and receives the new peer role on save.
    /// </summary>
    [Microsoft.AspNetCore.Components.Inject]
    private TalleRex.Core.WebPortal.Controllers.Account.IPeerRolesController PeerRolesController
    {
        get;
        set;
    }

    /// <summary>
    /// Handed to the toast helpers for both the success and the error message.
    /// </summary>
    [Microsoft.AspNetCore.Components.Inject]
    private TalleRex.Core.WebPortal.Components.CommonJS CommonJs
    {
        get;
        set;
    }

    /// <summary>
    /// Filled from the userId query string. It selects whose info and module groups are loaded,
    /// becomes Model.OwnerUserId and builds the return address. When the query value is absent it
    /// stays at the int default of 0.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Created once and never replaced, so the bindings and SavePeerRole always see the same
    /// object.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Users.PeerRoleRow Model { get; } = new TalleRex.Core.WebPortal.Dto.Users.PeerRoleRow();

    /// <summary>
    /// Starts empty, so anything that reads it before loading sees zero groups. OnInitializedAsync
    /// replaces it with the loaded list.
    /// </summary>
    private List<TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleGroup> ModuleGroups { get; set; } =
        new List<TalleRex.Core.WebPortal.Dto.Users.PeerRoleModuleGroup>();

    /// <summary>
    /// True until the first load finishes, whether the load succeeds or fails.
    /// </summary>
    private bool _isInitializing = true;
    /// <summary>
    /// Both flags are true only while HandleSubmit runs: _isLoading disables both buttons and
    /// _isSubmitting drives the submit button's busy state.
    /// </summary>
    private bool _isLoading;
    private bool _isSubmitting;
    /// <summary>
    /// Set once from the owner's role during initialization.
    /// </summary>
    private bool _canSetInheritable;

    /// <summary>
    /// Builds the peer role index address for the same owner, so UserId 42 yields the
    /// PeerRoles_Index URL built with 42. Both the success path and Cancel use it.
    /// </summary>
    private string RedirectBackAddress() => TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(Control.PeerRoles_Index, UserId);

    /// <summary>
    /// Loads the user info first, because the owner's role decides whether Inheritable is editable.
    /// It then loads the module groups and only after that stamps OwnerUserId on Model. If either
    /// call throws, the later steps are skipped, but _isInitializing is still cleared.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var user = await Users.GetUserInfo(UserId);
            var role = user.Role;

            // Pattern match that is true for Administrator or Operator and false for every other
            // role value.
            _canSetInheritable = role is (
                TalleRex.Core.WebPortal.Dto.Users.UserRoleUi.Administrator or
                    TalleRex.Core.WebPortal.Dto.Users.UserRoleUi.Operator
                );
            ModuleGroups = await PeerRolesController.GetModuleGroupsList(UserId);
            Model.OwnerUserId = UserId;

            await base.OnInitializedAsync();
        }
        finally
        {
            _isInitializing = false;
        }
    }

    /// <summary>
    /// Sets both busy flags, saves, and on success shows a toast and navigates back. Any exception
    /// from saving, including the no-module check, goes to an error toast and the page stays open
    /// with its edits. The finally block resets both flags in every case.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;
            _isSubmitting = true;

            await SavePeerRole();

            // Reached only when SavePeerRole returned without throwing.
            await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.ToastSuccess(CommonJs);

            NavigationManager.NavigateTo(RedirectBackAddress());
        }
        catch (Exception ex)
        {
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            _isLoading = false;
            _isSubmitting = false;
        }
    }

    private async Task SavePeerRole()
    {
        // Joins the modules of all groups in group order and treats a null Modules list as empty.
        // For example, groups holding 2, null and 3 modules give an array of 5.
        var modules = ModuleGroups
            .SelectMany(res => res.Modules ?? [])
            .ToArray();

        // With no modules at all nothing is sent and an error is raised, so HandleSubmit shows
        // an error toast and the page stays open.
        if (modules.Length == 0)
        {
            throw new InvalidOperationException("At least one module is required.");
        }

        // Modules are sent exactly as the ModuleGroup components left them, with no filtering
        // here. Id is fixed at 0, and the owner, name and flag are copied from Model.
        var peerRole = new TalleRex.Core.WebPortal.Dto.Users.PeerRoleUi
        {
            Id = 0,
            OwnerUserId = Model.OwnerUserId,
            Name = Model.Name,
            Inheritable = Model.Inheritable,
            PeerRoleModules = modules
        };

        // Any failure here propagates to the catch block in HandleSubmit, which shows it as an
        // error toast.
        await PeerRolesController.AddPeerRole(peerRole);
    }

    /// <summary>
    /// Leaves without saving, and the edits in Model are dropped with the page.
    /// </summary>
    private void Cancel()
    {
        NavigationManager.NavigateTo(RedirectBackAddress());
    }
#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
