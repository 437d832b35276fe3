/*
 * A Blazor page that lists the user role definitions of one organization and package, and lets an
 * administrator create, edit, delete and compare them, and link them to or detach them from
 * templates. When the page starts, OnInitializedAsync loads the role options, the number of
 * offered templates and the user's permissions at the same time. The table pulls its rows through
 * GetUserRoles, which also loads the organization locations and refreshes the totals that drive
 * the intro text, the empty state and the export button. One edit dialog serves both new and
 * existing roles; it works on a copy held in _userRole. The _isTemplateActionBusy flag lets only
 * one template action run at a time, and component references captured during rendering must exist
 * before the handlers that call them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

/// <summary>
/// The page requires an authenticated user and is reached by its route. It reads its organization
/// and package from the orgItemId and packageId query parameters declared further down.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/user-roles/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Reference to the table, captured while rendering. Every change to a role ends with a call to
    /// _table.Reload(), which runs GetUserRoles again.
    /// </summary>
    private SimpleTable<UserRoleDefinitionUi> _table;
    /// <summary>
    /// The copy of the role shown in the edit dialog. It is a JSON clone when editing, or a new
    /// object with Id 0 when creating. While it is null, the dialog shows a spinner instead of the
    /// editor.
    /// </summary>
    private UserRoleDefinitionUi _userRole;
    /// <summary>
    /// The organization locations, used to turn location ids in conditions into names. It is null
    /// until the first load. After a failed load it is an empty array, which also stops
    /// LoadLocationsAsync from trying again.
    /// </summary>
    private OrganizationLocationUi[] _locations;
    /// <summary>
    /// The editor inside the edit form. EditUserRole and OpenCreateDialogAsync call
    /// UserRoleChangedAction on it after opening the dialog, and SaveUserRole reads
    /// SelectedTemplateId from it.
    /// </summary>
    private UserRoleEditor _editor;
    private ModalDialog _modalDialog;
    /// <summary>
    /// The edit form that wraps the editor. SaveUserRole calls Validate on it before anything is
    /// sent to the server.
    /// </summary>
    private global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editFormRef;
    /// <summary>
    /// True while a save is in progress. It blocks a second save and disables both dialog buttons,
    /// and the save button shows its loading state.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// A second dialog, 900px wide, which shows only the comparison of one row's role with its
    /// template. It is separate from the comparison that can be shown inside the edit dialog.
    /// </summary>
    private ModalDialog _compareDialog;
    private UserRoleFollowTemplateDialog _followDialog;
    /// <summary>
    /// The row shown in the compare dialog. OpenCompare sets it and closing the dialog clears it.
    /// StopFollowingTemplate checks it to decide whether the compare dialog should close after a
    /// detach.
    /// </summary>
    private UserRoleDefinitionUi _compareUserRole;
    /// <summary>
    /// When true, the edit dialog hides the editor with the d-none class and shows the template
    /// comparison below it. It is reset each time the dialog opens or closes.
    /// </summary>
    private bool _showCompareInEditor;
    /// <summary>
    /// Lets only one template action run at a time. TryStopFollowingTemplate sets it, it disables
    /// the compare, follow and stop buttons on every row and in both dialogs, and OpenCompare and
    /// OpenFollowTemplate return early while it is set.
    /// </summary>
    private bool _isTemplateActionBusy;
    /// <summary>
    /// The Id of the row whose stop-following button shows a loading state. It is 0 when no detach
    /// is running.
    /// </summary>
    private int _busyUserRoleId;
    /// <summary>
    /// The sum of assigned users over all loaded roles. The export button receives true for
    /// NoUsersWithUserRoles only when this sum is 0.
    /// </summary>
    private int _assignedUsersTotal;
    /// <summary>
    /// How many self service templates are offered. Both create-from-template buttons are rendered
    /// only when this is above zero. Any load failure sets it to 0.
    /// </summary>
    private int _offeredTemplates;
    /// <summary>
    /// Which create button opened the dialog. It picks the dialog title and shows the template hint
    /// alert for a new role (Id 0).
    /// </summary>
    private bool _createFromTemplate;
    private UserRoleAssignedUsersDialog _assignedUsersDialog;
    /// <summary>
    /// True when the user has the R flag on the Users control. Only then does the assigned users
    /// count become a link.
    /// </summary>
    private bool _canOpenActiveUsers;
    /// <summary>
    /// True when the user has the X flag on this page's control. It is passed to the assigned users
    /// dialog as CanCheck.
    /// </summary>
    private bool _canCheck;
    /// <summary>
    /// The pending recheck banner request. The banner is rendered only while this is not null.
    /// </summary>
    private RecheckRequest _recheck;
    /// <summary>
    /// The rendered recheck banner. ShowRecheckBannerAsync reads its IsRunning so that a run in
    /// progress is not replaced.
    /// </summary>
    private UserRoleUsersCheck _recheckBanner;
    /// <summary>
    /// A counter incremented for each recheck request. Its value becomes the banner's key.
    /// </summary>
    private int _recheckVersion;

    /// <summary>
    /// Builds the page: optional alerts and the recheck banner, the roles table with its action
    /// bar, empty state and columns, the edit dialog, the compare dialog, and the follow-template
    /// and assigned-users dialogs. The integer passed first to each builder call is the sequence
    /// number that the renderer uses to match frames between renders, so each position keeps a
    /// fixed value.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "vw-grid user-roles-page");
        __builder.AddAttribute(2, "b-wbt9x3qgd9");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(3);
        __builder.AddComponentParameter(4, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Shared.Consts.Control>(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_UserRoleDefinitions));
        __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // _options starts as a new object and falls back to one if loading fails, so the null
            // check only guards against a null returned by the controller. Both null and false
            // hide the alert.
            if (_options?.IsReadOnlyTenant ?? false)
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.Alert.Alert>(6);
                __builder2.AddComponentParameter(7, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.Alert.AlertStyle>(global::TalleRex.Core.WebPortal.Components.Alert.AlertStyle.Info));
                __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(9, L["ReadOnlyTenant"]);
                }
                ));
                __builder2.CloseComponent();
            }

            // The banner appears only after a save of a role with more than 500 assigned users has
            // created a RecheckRequest.
            if (_recheck != null)
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleUsersCheck>(10);
                __builder2.AddComponentParameter(11, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
                __builder2.AddComponentParameter(12, "UserRoleId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_recheck.UserRoleId));
                __builder2.AddComponentParameter(13, "IdleText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_recheck.Text));
                __builder2.AddComponentParameter(14, "ButtonText", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["Recheck_Button"]));
                __builder2.AddComponentParameter(15, "Class", "vw-grid-inset");
                // Keying on the version makes the renderer treat each new request as a new
                // component instance, so the banner from a previous request does not keep its
                // state. For example, going from version 1 to 2 discards the first banner and
                // starts a fresh one.
                __builder2.SetKey(_recheck.Version);
                __builder2.AddComponentReferenceCapture(16, (__value) => {
                    _recheckBanner = (global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleUsersCheck)__value;
                }
                );
                __builder2.CloseComponent();
            }

            // _totalUserRoles starts at -1, so the intro also shows while loading. It is hidden
            // only once a load has returned zero roles, when the empty template takes its place.
            if (_totalUserRoles != 0)
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(17);
                __builder2.AddComponentParameter(18, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["Intro"]));
                __builder2.AddComponentParameter(19, "IsSmall", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder2.AddComponentParameter(20, "Class", "vw-grid-inset");
                __builder2.CloseComponent();
            }

            // The table gets its rows from the Data delegate. Each Reload calls GetUserRoles
            // again, which also refreshes the totals used elsewhere on the page.
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(21);
            __builder2.AddComponentParameter(22, "ShowInPanel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(23, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(IconsHelper.Class(Control.SpaceExchangeServer_UserRoleDefinitions.Icon)));
            // 25 rows per page by default.
            __builder2.AddComponentParameter(24, "DefaultPageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTablePageSize>>(SimpleTablePageSize._25));
            __builder2.AddComponentParameter(25, "Data", new System.Func<System.Threading.Tasks.Task<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi[]>>(async () => await GetUserRoles()));
            __builder2.AddAttribute(26, "ActionsBar", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(27, "div");
                __builder3.AddAttribute(28, "class", "action-bar-buttons");
                __builder3.AddAttribute(29, "b-wbt9x3qgd9");
                __builder3.OpenElement(30, "div");
                __builder3.AddAttribute(31, "class", "action-bar-left");
                __builder3.AddAttribute(32, "b-wbt9x3qgd9");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(33);
                __builder3.AddComponentParameter(34, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.PrimaryAccess));
                __builder3.AddComponentParameter(35, "IconClass", "brilalin-plus");
                // Opens the edit dialog for a blank role. The Write access level is passed to the
                // button, which decides how to apply it.
                __builder3.AddComponentParameter(36, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, CreateUserRole)));
                __builder3.AddComponentParameter(37, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Write));
                __builder3.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(39, L["CreateUserRole"]);
                }
                ));
                __builder3.CloseComponent();
                // Hidden when no template is offered, or when the count could not be read, so
                // creating from a template is never offered with nothing to choose from.
                if (_offeredTemplates > 0)
                {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(40);
                    __builder3.AddComponentParameter(41, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.SecondaryAccess));
                    __builder3.AddComponentParameter(42, "IconClass", "brilalin-plus");
                    __builder3.AddComponentParameter(43, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, CreateFromTemplate)));
                    __builder3.AddComponentParameter(44, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Write));
                    __builder3.AddAttribute(45, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(46, L["CreateFromTemplate"]);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // The export button is told when no loaded role has any assigned user, which is
                // when _assignedUsersTotal is 0.
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRolesDriftExportButton>(47);
                __builder3.AddComponentParameter(48, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
                __builder3.AddComponentParameter(49, "NoUsersWithUserRoles", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_assignedUsersTotal == 0));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            // The empty state tells two cases apart. When the organization has no roles at all
            // (total 0), a note and the create buttons are shown. Otherwise the table is empty
            // only because of a filter, and a no-match text is shown.
            __builder2.AddAttribute(50, "EmptyTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                if (_totalUserRoles == 0)
                {
                    __builder3.OpenElement(51, "div");
                    __builder3.AddAttribute(52, "class", "vw-grid-empty");
                    __builder3.AddAttribute(53, "b-wbt9x3qgd9");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Note>(54);
                    __builder3.AddComponentParameter(55, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["Empty_Text"]));
                    __builder3.AddComponentParameter(56, "IsSmall", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                    __builder3.AddComponentParameter(57, "Class", "mb-3");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(58, "\r\n                    ");
                    __builder3.OpenElement(59, "div");
                    __builder3.AddAttribute(60, "class", "vw-grid-empty-buttons");
                    __builder3.AddAttribute(61, "b-wbt9x3qgd9");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(62);
                    __builder3.AddComponentParameter(63, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.PrimaryAccess));
                    __builder3.AddComponentParameter(64, "IconClass", "brilalin-plus");
                    __builder3.AddComponentParameter(65, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, CreateUserRole)));
                    __builder3.AddComponentParameter(66, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Write));
                    __builder3.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(68, L["CreateUserRole"]);
                    }
                    ));
                    __builder3.CloseComponent();
                    if (_offeredTemplates > 0)
                    {
                        __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(69);
                        __builder3.AddComponentParameter(70, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.SecondaryAccess));
                        __builder3.AddComponentParameter(71, "IconClass", "brilalin-plus");
                        __builder3.AddComponentParameter(72, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, CreateFromTemplate)));
                        __builder3.AddComponentParameter(73, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Write));
                        __builder3.AddAttribute(74, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(75, L["CreateFromTemplate"]);
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                else
                {
                    __builder3.AddContent(76, L["NoMatchingUserRoles"]);
                }
            }
            ));
            // The columns are the name (sortable, searchable, 25% wide), the conditions, what the
            // role applies, the assigned user count, the template, and the row actions.
            __builder2.AddAttribute(77, "Columns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(78);
                __builder3.AddComponentParameter(79, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi, object>>>(x => x.Name));
                __builder3.AddComponentParameter(80, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(81, "Searchable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(82, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(25));
                __builder3.AddComponentParameter(83, "WidthUnit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit>(SizeUnit.pct));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(84, "\r\n\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(85);
                __builder3.AddComponentParameter(86, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi, object>>>(x => x.Conditions));
                __builder3.AddAttribute(87, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)((context) => (__builder4) => {
                    // The cell shows the text summary from GetConditions, not the raw conditions
                    // list.
                    __builder4.AddContent(88, GetConditions(context));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(89, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(90);
                __builder3.AddComponentParameter(91, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["Applies"]));
                __builder3.AddAttribute(92, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)((context) => (__builder4) => {
                    // The cell shows the labels from GetApplies joined with " - ", or nothing when
                    // the role sets none of them.
                    __builder4.AddContent(93, GetApplies(context));
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(94, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(95);
                __builder3.AddComponentParameter(96, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi, object>>>(x => x.AssignedUsersCount));
                __builder3.AddComponentParameter(97, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddComponentParameter(98, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(120));
                __builder3.AddAttribute(99, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)((context) => (__builder4) => {
                    // The count becomes a link to the filtered user administration only when there
                    // is at least one user and the user may read that control. A count of 0, or
                    // missing permission, shows plain text.
                    if (context.AssignedUsersCount > 0 && _canOpenActiveUsers)
                    {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(100);
                        __builder4.AddComponentParameter(101, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetAssignedUsersUrl(context)));
                        __builder4.AddComponentParameter(102, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["AssignedUsers_Link_Tooltip"]));
                        __builder4.AddAttribute(103, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(104, context.AssignedUsersCount);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.AddContent(105, context.AssignedUsersCount);
                    }
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(106, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(107);
                __builder3.AddComponentParameter(108, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi, object>>>(x => x.TemplateName));
                __builder3.AddComponentParameter(109, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)((context) => (__builder4) => {
                    // No template name means no text and no badge. MatchesTemplate is three-state:
                    // true shows the success badge, false the warning badge, and null shows the
                    // name without a badge.
                    if (!string.IsNullOrEmpty(context.TemplateName))
                    {
                        __builder4.OpenElement(111, "span");
                        __builder4.AddAttribute(112, "b-wbt9x3qgd9");
                        __builder4.AddContent(113, context.TemplateName);
                        __builder4.CloseElement();
                        if (context.MatchesTemplate == true)
                        {
                            __builder4.OpenElement(114, "span");
                            __builder4.AddAttribute(115, "class", "badge badge-success ml-2");
                            __builder4.AddAttribute(116, "title", L["MatchesTemplate_Tooltip"].Value);
                            __builder4.AddAttribute(117, "b-wbt9x3qgd9");
                            __builder4.AddContent(118, L["MatchesTemplate"]);
                            __builder4.CloseElement();
                        }
                        else if (context.MatchesTemplate == false)
                        {
                            __builder4.OpenElement(119, "span");
                            __builder4.AddAttribute(120, "class", "badge badge-warning ml-2");
                            __builder4.AddAttribute(121, "title", L["ChangedSinceTemplate_Tooltip"].Value);
                            __builder4.AddAttribute(122, "b-wbt9x3qgd9");
                            __builder4.AddContent(123, L["ChangedSinceTemplate"]);
                            __builder4.CloseElement();
                        }
                    }
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(124, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(125);
                __builder3.AddComponentParameter(126, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(210));
                __builder3.AddComponentParameter(127, "MinWidth", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(210));
                __builder3.AddComponentParameter(128, "Class", "text-right user-roles-actions");
                __builder3.AddComponentParameter(129, "Collapsible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                // The actions column has a fixed 210px width and cannot collapse, so the row
                // buttons stay visible.
                __builder3.AddAttribute(130, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)((context) => (__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(131);
                    __builder4.AddComponentParameter(132, "Class", "user-role-action");
                    __builder4.AddComponentParameter(133, "IconClass", "brilalin-pencil");
                    __builder4.AddComponentParameter(134, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["EditUserRole"]));
                    __builder4.AddComponentParameter(135, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
                    // Edit is offered at View access, so users who may only view can still open
                    // the editor.
                    __builder4.AddComponentParameter(136, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => EditUserRole(context))));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(137, "\r\n                ");
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(138);
                    __builder4.AddComponentParameter(139, "Class", "user-role-action");
                    __builder4.AddComponentParameter(140, "IconClass", "brilalin-time-user");
                    __builder4.AddComponentParameter(141, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["AssignedUsersAndHistory"]));
                    __builder4.AddComponentParameter(142, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Read));
                    __builder4.AddComponentParameter(143, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OpenAssignedUsers(context))));
                    __builder4.CloseComponent();
                    // A role linked to a template gets the compare and stop-following buttons. An
                    // unlinked role gets the follow button instead.
                    if (context.TemplateId.HasValue)
                    {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(144);
                        __builder4.AddComponentParameter(145, "Class", "user-role-action");
                        __builder4.AddComponentParameter(146, "IconClass", "brilalin-search-list");
                        __builder4.AddComponentParameter(147, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["CompareWithTemplate"]));
                        __builder4.AddComponentParameter(148, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Read));
                        __builder4.AddComponentParameter(149, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                        __builder4.AddComponentParameter(150, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OpenCompare(context))));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(151, "\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(152);
                        __builder4.AddComponentParameter(153, "Class", "user-role-action user-role-action--danger");
                        __builder4.AddComponentParameter(154, "IconClass", "brilalin-circle-cross");
                        __builder4.AddComponentParameter(155, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["StopFollowingTemplate"]));
                        __builder4.AddComponentParameter(156, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
                        // Only the row being detached shows the spinner. The other rows are just
                        // disabled through _isTemplateActionBusy.
                        __builder4.AddComponentParameter(157, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_busyUserRoleId == context.Id));
                        __builder4.AddComponentParameter(158, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                        __builder4.AddComponentParameter(159, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => StopFollowingTemplate(context))));
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(160);
                        __builder4.AddComponentParameter(161, "Class", "user-role-action");
                        __builder4.AddComponentParameter(162, "IconClass", "brilalin-reset");
                        __builder4.AddComponentParameter(163, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(L["FollowTemplate"]));
                        __builder4.AddComponentParameter(164, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
                        __builder4.AddComponentParameter(165, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                        __builder4.AddComponentParameter(166, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OpenFollowTemplate(context))));
                        __builder4.CloseComponent();
                    }
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(167);
                    __builder4.AddComponentParameter(168, "Class", "user-role-action user-role-action--danger user-role-delete");
                    __builder4.AddComponentParameter(169, "IconClass", "brilalin-trash");
                    __builder4.AddComponentParameter(170, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.Remove));
                    // A role with assigned users cannot be deleted from here. The button is
                    // disabled, and its title from GetDeleteTitle explains why.
                    __builder4.AddComponentParameter(171, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(context.AssignedUsersCount > 0));
                    __builder4.AddComponentParameter(172, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetDeleteTitle(context)));
                    __builder4.AddComponentParameter(173, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => RemoveUserRole(context))));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            // Captures the table so handlers can reload it.
            __builder2.AddComponentReferenceCapture(174, (__value) => {
                _table = (global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>)__value;
            }
            );
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(175, "\r\n\r\n    ");

            __builder2.OpenElement(176, "div");
            __builder2.AddAttribute(177, "class", "vw-dialog");
            __builder2.AddAttribute(178, "b-wbt9x3qgd9");
            // The edit dialog hides its built-in OK and Cancel buttons and renders its own.
            // OnClosed resets the comparison mode, so the next opening starts in the editor.
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(179);
            __builder2.AddComponentParameter(180, "Scrollable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(181, "ShowMessageBox", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(182, "ShowOkButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(183, "ShowCancelButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(184, "ShowCloseButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(185, "CloseOnOk", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(186, "Width", "640px");
            __builder2.AddComponentParameter(187, "OnClosed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnEditDialogClosed)));
            __builder2.AddComponentParameter(188, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetEditDialogTitle()));
            __builder2.AddAttribute(189, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // A spinner stands in until a role object has been set by one of the open
                // handlers.
                if (_userRole != null)
                {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.ActiveUserLayout>(190);
                    __builder3.AddAttribute(191, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(192, "div");
                        // The editor is hidden with a class instead of being removed, so the form
                        // and the editor stay in the render tree and keep their values while the
                        // comparison is shown.
                        __builder4.AddAttribute(193, "class", _showCompareInEditor ? "d-none" : null);
                        __builder4.AddAttribute(194, "b-wbt9x3qgd9");
                        // An Id of 0 marks a new role. The hint appears only when the
                        // create-from-template button opened the dialog.
                        if (_userRole.Id == 0 && _createFromTemplate)
                        {
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.Alert.Alert>(195);
                            __builder4.AddComponentParameter(196, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.Alert.AlertStyle>(global::TalleRex.Core.WebPortal.Components.Alert.AlertStyle.Secondary));
                            __builder4.AddAttribute(197, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(198, L["CreateFromTemplate_Hint"]);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(199);
                        __builder4.AddComponentParameter(200, "Model", _userRole);
                        // The editor works on _userRole and can replace it through ModelChanged.
                        // It also raises the compare and stop-following callbacks, which act on
                        // the open copy.
                        __builder4.AddAttribute(201, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleEditor>(202);
                            __builder5.AddComponentParameter(203, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
                            __builder5.AddComponentParameter(204, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(PackageId));
                            __builder5.AddComponentParameter(205, "Options", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleOptionsUi>(_options));
                            __builder5.AddComponentParameter(206, "OnCompareWithTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ShowCompareInEditor)));
                            __builder5.AddComponentParameter(207, "OnStopFollowingTemplate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, StopFollowingFromEditor)));
                            __builder5.AddComponentParameter(208, "TemplateActionBusy", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                            __builder5.AddComponentParameter(209, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>(_userRole));
                            // Assigns the editor's model back to _userRole, so SaveUserRole sends
                            // what the editor holds.
                            __builder5.AddComponentParameter(210, "ModelChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionUi>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _userRole = __value, _userRole))));
                            __builder5.AddComponentReferenceCapture(211, (__value) => {
                                _editor = (global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleEditor)__value;
                            }
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.AddComponentReferenceCapture(212, (__value) => {
                            _editFormRef = (global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value;
                        }
                        );
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(213, "\r\n\r\n                            ");
                        __builder4.OpenElement(214, "div");
                        __builder4.AddAttribute(215, "class", "vw-dialog-buttons");
                        __builder4.AddAttribute(216, "b-wbt9x3qgd9");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(217);
                        __builder4.AddComponentParameter(218, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.SecondaryAccess));
                        __builder4.AddComponentParameter(219, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnCancelDialog)));
                        __builder4.AddComponentParameter(220, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isSaving));
                        // This attribute is passed through to the button, and the click also calls
                        // OnCancelDialog, which closes the dialog.
                        __builder4.AddComponentParameter(221, "data-dismiss", "modal");
                        __builder4.AddAttribute(222, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(223, L["Cancel"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(224, "\r\n                                ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(225);
                        // A submit button that saves through the OnClick handler, SaveUserRole,
                        // which validates the form itself.
                        __builder4.AddComponentParameter(226, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Submit));
                        __builder4.AddComponentParameter(227, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.PrimaryAccess));
                        __builder4.AddComponentParameter(228, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, SaveUserRole)));
                        __builder4.AddComponentParameter(229, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isSaving));
                        __builder4.AddComponentParameter(230, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isSaving));
                        __builder4.AddAttribute(231, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // A role with Id 0 is new, so the button reads "add"; any other Id
                            // reads "save".
                            __builder5.AddContent(232, _userRole == null || _userRole.Id == 0 ? L["AddUserRole"] : L["SaveUserRole"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        // In comparison mode the edit dialog shows the comparison for the open
                        // role, with a way back to the editor and a button that detaches it from
                        // its template.
                        if (_showCompareInEditor)
                        {
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleTemplateComparisonView>(233);
                            __builder4.AddComponentParameter(234, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
                            __builder4.AddComponentParameter(235, "UserRoleId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_userRole.Id));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(236, "\r\n                            ");
                            __builder4.OpenElement(237, "div");
                            __builder4.AddAttribute(238, "class", "vw-dialog-buttons");
                            __builder4.AddAttribute(239, "b-wbt9x3qgd9");
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(240);
                            __builder4.AddComponentParameter(241, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.SecondaryAccess));
                            __builder4.AddComponentParameter(242, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, HideCompareInEditor)));
                            __builder4.AddComponentParameter(243, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                            __builder4.AddAttribute(244, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(245, L["BackToEditing"]);
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(246, "\r\n                                ");
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(247);
                            __builder4.AddComponentParameter(248, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.PrimaryAccess));
                            // Detaches the open role through StopFollowingFromEditor, which also
                            // clears the template fields on the copy.
                            __builder4.AddComponentParameter(249, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, StopFollowingFromEditor)));
                            __builder4.AddComponentParameter(250, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                            __builder4.AddComponentParameter(251, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
                            __builder4.AddAttribute(252, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(253, L["StopFollowingTemplate"]);
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                }
                else
                {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(254);
                    __builder3.CloseComponent();
                }
            }
            ));
            __builder2.AddComponentReferenceCapture(255, (__value) => {
                _modalDialog = (global::TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
            }
            );
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(256, "\r\n\r\n    ");

            __builder2.OpenElement(257, "div");
            __builder2.AddAttribute(258, "class", "vw-dialog");
            __builder2.AddAttribute(259, "b-wbt9x3qgd9");
            // The standalone compare dialog, wider than the edit dialog. OnClosed clears
            // _compareUserRole, which empties its content.
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(260);
            __builder2.AddComponentParameter(261, "Scrollable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(262, "ShowMessageBox", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(263, "ShowOkButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(264, "ShowCancelButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(265, "ShowCloseButton", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.AddComponentParameter(266, "CloseOnOk", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder2.AddComponentParameter(267, "Width", "900px");
            __builder2.AddComponentParameter(268, "OnClosed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnCompareDialogClosed)));
            // The title is formatted with the role name, or an empty name when no role is set.
            __builder2.AddComponentParameter(269, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this.LocalizeFormat("CompareTitle", _compareUserRole?.Name ?? string.Empty)));
            __builder2.AddAttribute(270, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                if (_compareUserRole != null)
                {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.ActiveUserLayout>(271);
                    __builder3.AddAttribute(272, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleTemplateComparisonView>(273);
                        __builder4.AddComponentParameter(274, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
                        __builder4.AddComponentParameter(275, "UserRoleId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_compareUserRole.Id));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(276, "\r\n                        ");
                        __builder4.OpenElement(277, "div");
                        __builder4.AddAttribute(278, "class", "vw-dialog-buttons");
                        __builder4.AddAttribute(279, "b-wbt9x3qgd9");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(280);
                        __builder4.AddComponentParameter(281, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.SecondaryAccess));
                        // Closes the compare dialog. Disabled while a template action is running.
                        __builder4.AddComponentParameter(282, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => _compareDialog.Close())));
                        __builder4.AddComponentParameter(283, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                        __builder4.AddAttribute(284, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(285, L["Close"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(286, "\r\n                            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(287);
                        __builder4.AddComponentParameter(288, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.PrimaryAccess));
                        // On a successful detach, StopFollowingTemplate closes this dialog,
                        // because _compareUserRole is the role that was detached.
                        __builder4.AddComponentParameter(289, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => StopFollowingTemplate(_compareUserRole))));
                        __builder4.AddComponentParameter(290, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_isTemplateActionBusy));
                        __builder4.AddComponentParameter(291, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
                        __builder4.AddAttribute(292, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(293, L["StopFollowingTemplate"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                }
            }
            ));
            __builder2.AddComponentReferenceCapture(294, (__value) => {
                _compareDialog = (global::TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
            }
            );
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(295, "\r\n\r\n        ");
            // Applying a template through this dialog calls OnTemplateLinkChanged, which reloads
            // the table and the offered template count.
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleFollowTemplateDialog>(296);
            __builder2.AddComponentParameter(297, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
            __builder2.AddComponentParameter(298, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(PackageId));
            __builder2.AddComponentParameter(299, "OnFollowed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnTemplateLinkChanged)));
            __builder2.AddComponentReferenceCapture(300, (__value) => {
                _followDialog = (global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleFollowTemplateDialog)__value;
            }
            );
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(301, "\r\n\r\n        ");
            // The assigned users dialog receives the X permission as CanCheck. It is opened from
            // each row by OpenAssignedUsers.
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleAssignedUsersDialog>(302);
            __builder2.AddComponentParameter(303, "OrgItemId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(OrgItemId));
            __builder2.AddComponentParameter(304, "CanCheck", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_canCheck));
            __builder2.AddComponentReferenceCapture(305, (__value) => {
                _assignedUsersDialog = (global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles.UserRoleAssignedUsersDialog)__value;
            }
            );
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    /// <summary>
    /// The number of the organization into which we are currently exploring
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// The number of the package into which we are currently exploring
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Starts as an empty object, so the first render can read it before the options have loaded.
    /// </summary>
    private UserRoleOptionsUi _options = new UserRoleOptionsUi();

    /// <summary>
    /// The total count of user roles in the current scope, used to show the empty state
    /// even when a filter is active. -1 while still loading.
    /// </summary>
    private int _totalUserRoles = -1;


    /// <summary>
    /// The three loads run at the same time. Each catches its own exceptions and leaves a fallback
    /// value, so a failure in one does not discard the others.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await Task.WhenAll(
            LoadOptionsAsync(),
            LoadOfferedTemplatesAsync(),
            LoadPermissionsAsync());
    }

    private async Task LoadOptionsAsync()
    {
        try
        {
            // The options depend on both the organization and the package from the query.
            _options = await UserRolesController.GetUserRoleOptions(OrgItemId, PackageId);
        }
        catch (Exception e)
        {
            // Restores empty options after a failure and shows an error toast, so the page still
            // renders.
            _options = new UserRoleOptionsUi();
            await ErrorHelper.ToastError(Js, e, L["LoadFailed"], 5000);
        }
    }

    /// <summary>
    /// Loads how many Standard (self service) templates are offered to this organization.
    /// The Create from Template action bar button is shown only if there is at least one,
    /// so the button does not appear when there is nothing to create from.
    /// </summary>
    private async Task LoadOfferedTemplatesAsync()
    {
        try
        {
            var templates = await UserRolesController.GetSelfServiceTemplates(OrgItemId, PackageId);
            // Only the count is kept. The templates themselves are loaded by the dialogs that use
            // them.
            _offeredTemplates = templates.Length;
        }
        catch (Exception e)
        {
            // Failing here only hides the create-from-template buttons and writes a console note.
            // No toast is shown.
            _offeredTemplates = 0;
            Console.WriteLine($"User Roles: the templates offered to organization {OrgItemId} could not be read, " +
                $"Create from Template is hidden. {e.Message}");
        }
    }

    /// <summary>
    /// Reads what the current user can do for the linked User Administration control and for
    /// this screen itself, so the Active Users link and the check in the assigned users dialog
    /// follow the user's permissions.
    /// </summary>
    private async Task LoadPermissionsAsync()
    {
        try
        {
            var user = await Auth.GetCurrentUser();
            // Read access on the Users control decides whether assigned user counts are links.
            _canOpenActiveUsers = user.GetPermission(Control.SpaceExchangeServer_Users).HasFlag(RoleAccessTypeUi.R);
            // The X flag on this page's own control decides whether the assigned users dialog
            // allows a check.
            _canCheck = user.GetPermission(Control.SpaceExchangeServer_UserRoleDefinitions).HasFlag(RoleAccessTypeUi.X);
        }
        catch (Exception e)
        {
            // When the permissions cannot be read, both features are turned off rather than
            // offered.
            _canOpenActiveUsers = false;
            _canCheck = false;
            Console.WriteLine($"User Roles: the permissions of the user could not be read. {e.Message}");
        }
    }

    /// <summary>
    /// Asks for a yes/no confirmation showing the role name, or an empty name when it has none.
    /// Declining returns before any server call.
    /// </summary>
    private async Task RemoveUserRole(UserRoleDefinitionUi userRole)
    {
        if (    !await JsHelper.ConfirmYesNo(Js, this.LocalizeFormat("ConfirmDeleteUserRole",
            userRole.Name ?? string.Empty)))
        {
            return;
        }

        try
        {
            // On success it shows a toast and reads the offered template count again. On failure
            // it shows the error.
            await UserRolesController.RemoveUserRole(OrgItemId, userRole.Id);
            await JsHelper.ToastSuccess(Js, this.LocalizeFormat("Success_Deleted", userRole.Name ?? string.Empty));
            await LoadOfferedTemplatesAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, null, 5000);
        }

        // The table reloads after both success and failure, so it shows what the server holds
        // either way.
        await _table.Reload();
    }

    /// <summary>
    /// Picks the delete tooltip from the assigned user count. For example, 1 gives the singular
    /// "cannot delete" text, 3 gives the plural text formatted with 3, and 0 (or any other value)
    /// gives the plain delete title.
    /// </summary>
    private string GetDeleteTitle(UserRoleDefinitionUi userRole)
    {
        return userRole.AssignedUsersCount switch
        {
            1 => L["CannotDelete_Assigned_One"],
            > 1 => this.LocalizeFormat("CannotDelete_Assigned", userRole.AssignedUsersCount),
            _ => L["DeleteUserRole"]
        };
    }

    /// <summary>
    /// Builds a human readable summary of the conditions of a user role, which select the users
    /// who receive it.
    /// </summary>
    private string GetConditions(UserRoleDefinitionUi userRole)
    {
        // A manual-only role shows a single label and ignores its conditions.
        if (userRole.IsManualOnly) return L["ManualOnly"].Value;

        var sb = new System.Text.StringBuilder();
        // Only job title, department and location conditions with a non-empty value are listed.
        // Any other condition adds nothing.
        foreach (var condition in userRole.Conditions)
        {
            if (condition.Type == UserRoleConditionType.JobTitle && !string.IsNullOrEmpty(condition.Value))
            {
                sb.Append($"{L["Condition_JobTitle"]}: {condition.Value}; ");
            }
            else if (condition.Type == UserRoleConditionType.Department && !string.IsNullOrEmpty(condition.Value))
            {
                sb.Append($"{L["Condition_Department"]}: {condition.Value}; ");
            }
            else if (condition.Type == UserRoleConditionType.Location && !string.IsNullOrEmpty(condition.Value))
            {
                // A location is shown by its name, not by its internal id, so it is meaningful
                // to an administrator. A value which is not a known location id is used as is.
                string locationName = _locations?.FirstOrDefault(
                    l => l.Id.ToString() == condition.Value)?.LocationName;

                sb.Append($"{L["Condition_Location"]}: {locationName ?? condition.Value}; ");
            }
        }

        // Removes the trailing separator. For example, "Job title: Sales; Department: IT; "
        // becomes "Job title: Sales; Department: IT". No listed conditions give an empty string.
        return sb.ToString().TrimEnd(';', ' ');
    }

    /// <summary>
    /// Builds a short list of what the role applies to the users besides its conditions.
    /// </summary>
    /// <param name="userRole">The user role being rendered</param>
    private string GetApplies(UserRoleDefinitionUi userRole)
    {
        // Collects one label per kind of setting the role carries, in a fixed order. For example,
        // a VIP role with two security groups yields the VIP and security group labels joined as
        // "A - B".
        var applies = new List<string>();
        // A service level counts only when its id is above 0.
        if (userRole.ServiceLevelId > 0) applies.Add(L["Applies_ServiceLevel"]);
        if (userRole.IsVip) applies.Add(L["Applies_Vip"]);
        if (userRole.LicensesOffers.Length > 0) applies.Add(L["Applies_Licenses"]);
        if (userRole.SecurityGroups.Length > 0) applies.Add(L["Applies_SecurityGroups"]);
        if (userRole.DistributionLists.Length > 0) applies.Add(L["Applies_DistributionLists"]);
        if (userRole.Microsoft365Groups.Length > 0) applies.Add(L["Applies_Microsoft365Groups"]);
        if (userRole.SharedFolders.Length > 0) applies.Add(L["Applies_SharedFolders"]);
        if (userRole.RdsCollectionIds.Length > 0) applies.Add(L["Applies_RdsCollections"]);
        if (userRole.SiteListPermissions.Count > 0) applies.Add(L["Applies_SharePoint"]);
        if (userRole.IntuneOrgApps.Length > 0) applies.Add(L["Applies_IntuneApps"]);
        // The three delegate lists count together. One label appears if any of them has an entry,
        // for example 0 + 2 + 0 = 2.
        if (userRole.FullAccessUsers.Length + userRole.SendAsUsers.Length +
            userRole.SendOnBehalfUsers.Length > 0) applies.Add(L["Applies_Delegates"]);

        return string.Join(" - ", applies);
    }

    /// <summary>
    /// The JSON round trip gives the dialog a separate object. Edits therefore do not show in the
    /// table row, and cancelling leaves the row unchanged.
    /// </summary>
    private async Task EditUserRole(UserRoleDefinitionUi userRole)
    {
        // Clone the object to be edited (we don't want to change the table data):
        _userRole = 
            Newtonsoft.Json.JsonConvert.DeserializeObject<UserRoleDefinitionUi>(
            Newtonsoft.Json.JsonConvert.SerializeObject(userRole));
        // Each edit starts in the editor, not in the comparison.
        _showCompareInEditor = false;
        await _modalDialog.OpenDialog();
        // Runs after the dialog has opened, so the editor captured inside the dialog is notified
        // of the role it now shows.
        await _editor.UserRoleChangedAction();
    }

    /// <summary>
    /// Returns the title of the edit dialog, based on whether the dialog shows the editor,
    /// a new user role or the comparison with a template.
    /// </summary>
    private string GetEditDialogTitle()
    {
        // The title follows the mode: the comparison title with the role name, then "edit" for an
        // existing role, then one of the two create titles for a new one.
        if (_showCompareInEditor)
        {
            return this.LocalizeFormat("CompareTitle", _userRole?.Name ?? string.Empty);
        }

        // The keys are taken from the method names, so renaming EditUserRole or CreateUserRole
        // changes the localization key looked up.
        if (_userRole != null && _userRole.Id != 0) return L[nameof(EditUserRole)].Value;
        return _createFromTemplate ? L["CreateFromTemplateTitle"].Value : L[nameof(CreateUserRole)].Value;
    }

    private Task OnEditDialogClosed()
    {
        // Closing by any route, including the close button, leaves the next opening in editor
        // mode.
        _showCompareInEditor = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Opens the comparison of a user role with its template, in its own dialog.
    /// </summary>
    private async Task OpenCompare(UserRoleDefinitionUi userRole)
    {
        // Ignored while a template action runs. Otherwise it records the row and opens the compare
        // dialog, whose content depends on _compareUserRole.
        if (_isTemplateActionBusy) return;
        _compareUserRole = userRole;
        await _compareDialog.OpenDialog();
    }

    private Task OnCompareDialogClosed()
    {
        // Clearing the row empties the dialog body and its title name.
        _compareUserRole = null;
        return Task.CompletedTask;
    }

    private Task ShowCompareInEditor()
    {
        // Switches the open edit dialog to the comparison, keeping the editor hidden but present.
        _showCompareInEditor = true;
        return Task.CompletedTask;
    }

    private Task HideCompareInEditor()
    {
        // Returns from the comparison to the editor with the form values as they were left.
        _showCompareInEditor = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Opens the dialog which applies a Standard (self service) template to the user role.
    /// </summary>
    private async Task OpenFollowTemplate(UserRoleDefinitionUi userRole)
    {
        // Ignored while a template action runs. Otherwise the follow dialog takes over and reports
        // back through OnFollowed.
        if (_isTemplateActionBusy) return;

        await _followDialog.OpenAsync(userRole.Id, userRole.Name);
    }

    /// <summary>
    /// Reloads the list and the offered templates after the template link changes.
    /// </summary>
    private async Task OnTemplateLinkChanged()
    {
        // Reloads the list before the offered template count, so the rows show the new template
        // link.
        await _table.Reload();
        await LoadOfferedTemplatesAsync();
    }

    /// <summary>
    /// Detaches the user role from its template. The user role keeps all its settings.
    /// </summary>
    /// <param name="userRole">The user role which stops following its template</param>
    private async Task StopFollowingTemplate(UserRoleDefinitionUi userRole)
    {
        // Closes the compare dialog only after a successful detach, and only when the dialog is
        // showing the same role.
        if (await TryStopFollowingTemplate(userRole) &&
                _compareUserRole?.Id == userRole.Id)
        {
            await _compareDialog.Close();
        }
    }

    /// <summary>
    /// Detaches the user role which is being edited in the edit dialog from its template, and
    /// clears the template link on the open copy as well.
    /// </summary>
    private async Task StopFollowingFromEditor()
    {
        // Keeps the role in a local variable, so the clearing below applies to the role that was
        // detached even if _userRole changes during the awaits.
        var userRole = _userRole;
        if (userRole == null || !await TryStopFollowingTemplate(userRole)) return;

        // Clears the template link on the open copy. The editor and the dialog then show the role
        // as unlinked without reloading it; the table itself was already reloaded during the
        // detach.
        userRole.TemplateId = null;
        userRole.TemplateName = null;
        userRole.TemplateAppliedDate = null;
        userRole.MatchesTemplate = null;
        _showCompareInEditor = false;
    }

    /// <summary>
    /// Marks the action busy before asking for confirmation, so every template button stays
    /// disabled while the prompt is open. StateHasChanged renders that state at once. It returns
    /// true only when the detach, the toast and both reloads all completed.
    /// </summary>
    private async Task<bool> TryStopFollowingTemplate(UserRoleDefinitionUi userRole)
    {
        if (_isTemplateActionBusy) return false;

        _isTemplateActionBusy = true;
        _busyUserRoleId = userRole.Id;
        StateHasChanged();

        try
        {
            string userRoleName = userRole.Name ?? string.Empty;
            // A role whose template name is missing is shown with the "unavailable" text in the
            // prompt and the toast.
            string templateName = string.IsNullOrEmpty(userRole.TemplateName)
                ? L["TemplateName_Unavailable"].Value
                : userRole.TemplateName;

            if (!await JsHelper.Confirm(Js, this.LocalizeFormat("ConfirmStopFollowing", userRoleName, templateName)))
            {
                // Declining returns false. The finally block still clears the busy state.
                return false;
            }

            // The role keeps its settings. Only the link to the template is removed on the server.
            await UserRolesController.DetachUserRoleFromTemplate(OrgItemId, userRole.Id);
            await JsHelper.ToastSuccess(Js,
                this.LocalizeFormat("Success_StoppedFollowing", userRoleName, templateName));
            await _table.Reload();
            await LoadOfferedTemplatesAsync();
            return true;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            return false;
        }
        finally
        {
            // Runs on every path, including a declined confirm and an error, and re-renders so the
            // buttons become enabled again.
            _isTemplateActionBusy = false;
            _busyUserRoleId = 0;
            StateHasChanged();
        }
    }

    private async Task SaveUserRole()
    {
        // Blocks a second click while a save runs, and renders the loading state before validation
        // starts.
        if (_isSaving) return;
        _isSaving = true;
        StateHasChanged();
        try
        {
            // Both a failed validation and a missing role give the same warning and leave the
            // dialog open.
            if (    !await _editFormRef.Validate() ||
                    _userRole == null)
            {
                await JsHelper.ToastWarning(Js, L["PleaseCorrectErrors"]);
                return;
            }

            // Wipe the settings of any hidden area, so data switched off does not travel to the
            // server:
            UserRoleEditor.ClearHiddenSettings(_userRole);

            // Takes a snapshot before the server call and the dialog close, so the messages and
            // the recheck decision use the values that were sent even if _userRole is later
            // replaced.
            bool isNew = _userRole.Id == 0;
            int userRoleId = _userRole.Id;
            string userRoleName = _userRole.Name ?? string.Empty;
            int assignedUsers = _userRole.AssignedUsersCount;
            // The template picked in the editor is sent with the role. It is how a role is created
            // from a template.
            await UserRolesController.AddOrUpdateUserRole(OrgItemId, PackageId, _userRole, _editor.SelectedTemplateId);
            await JsHelper.ToastSuccess(Js, this.LocalizeFormat(isNew ? "Success_Added" : "Success_Updated"
                , userRoleName));
            // Closes the dialog before reloading, so the refreshed table is visible right away.
            await _modalDialog.Close();
            await _table.Reload();

            // The follow-up depends on the snapshot. A new role refreshes the offered template
            // count. An existing role with more than 500 users gets the banner, for example 1200
            // users. One with 1 to 500 users gets an info toast, for example 40 uses the plural
            // text. One with 0 users gets nothing.
            if (isNew)
            {
                await LoadOfferedTemplatesAsync();
            }
            else if (assignedUsers > 500)
            {
                // A large recheck runs from a banner at the top of the page, as the dialog is
                // closed now:
                await ShowRecheckBannerAsync(userRoleId, userRoleName, assignedUsers);
            }
            else if (assignedUsers > 0)
            {
                // Exactly one user picks the singular text. Any higher count up to 500 uses the
                // plural text with the number.
                await JsHelper.ToastInfo(Js, assignedUsers == 1
                    ? this.LocalizeFormat("Recheck_Started_One", userRoleName)
                    : this.LocalizeFormat("Recheck_Started_Many", userRoleName, assignedUsers));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // Only the flag is reset here. Any exit, including validation failure, clears it so
            // the buttons become enabled again.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Shows the recheck banner for a user role which was just changed. A run which is already
    /// going is not started again.
    /// </summary>
    /// <param name="userRoleId">The user role to check</param>
    /// <param name="userRoleName">The name of the user role, for the messages</param>
    /// <param name="assignedUsers">The assigned user count from the modal dialog</param>
    private async Task ShowRecheckBannerAsync(int userRoleId, string userRoleName, int assignedUsers)
    {
        // If the current banner is still running a check, the request is refused with a warning
        // and that banner is left as it is.
        if (_recheckBanner?.IsRunning == true)
        {
            await JsHelper.ToastWarning(Js, this.LocalizeFormat("Recheck_Busy", userRoleName));
            return;
        }

        // One user picks the singular banner text. Any other count formats the plural text with
        // the number.
        var text = assignedUsers == 1
            ? this.LocalizeFormat("Recheck_Text_One", userRoleName)
            : this.LocalizeFormat("Recheck_Text_Many", userRoleName, assignedUsers);
        // The pre-increment gives every request a new version. For example, the first banner gets
        // 1 and the next gets 2, and the new key replaces the old banner instance.
        _recheck = new RecheckRequest(++_recheckVersion, userRoleId, text);
    }

    /// <summary>
    /// A check run banner waiting above the table. It is set by a save from the modal dialog,
    /// and the version, used as the banner's key, renews the banner for every request.
    /// </summary>
    /// <param name="Version">A new value for every banner</param>
    /// <param name="UserRoleId">The user role to check</param>
    /// <param name="Text">The banner text</param>
    private sealed record RecheckRequest(int Version, int UserRoleId, string Text);

    private async Task OnCancelDialog()
    {
        // Closing raises OnClosed, which resets the comparison mode. The role copy is left in
        // place until the next opening replaces it.
        await _modalDialog.Close();
    }

    private Task CreateUserRole()
    {
        // Creating from scratch clears the template flag, so the plain title is used and no hint
        // is shown.
        _createFromTemplate = false;
        return OpenCreateDialogAsync();
    }

    /// <summary>
    /// Opens the edit dialog for a new user role which is created from a template.
    /// </summary>
    private Task CreateFromTemplate()
    {
        // Marks the dialog as a template creation, which sets its title and shows the template
        // hint.
        _createFromTemplate = true;
        return OpenCreateDialogAsync();
    }

    private async Task OpenCreateDialogAsync()
    {
        // A fresh object with Id 0 is treated as new by the title, the save button text and
        // SaveUserRole.
        _userRole = new UserRoleDefinitionUi();
        _showCompareInEditor = false;
        // Opens the dialog, then notifies the editor of the new role, the same order as in
        // EditUserRole.
        await _modalDialog.OpenDialog();
        await _editor.UserRoleChangedAction();
    }

    private async Task<UserRoleDefinitionUi[]> GetUserRoles()
    {
        // The organization locations are needed to show a location name instead of an internal id:
        Task locationsTask = LoadLocationsAsync();

        UserRoleDefinitionUi[] userRoles = await UserRolesController.GetUserRoles(OrgItemId, PackageId);
        // Waits for the locations before returning the rows, so the condition cells can already
        // show location names.
        await locationsTask;
        // Replaces the initial -1 with the real count. This switches between the intro and the
        // empty state.
        _totalUserRoles = userRoles.Length;

        // Sums the assigned users of every user role, so the export button knows whether any
        // user has a user role:
        _assignedUsersTotal = userRoles.Sum(r => r.AssignedUsersCount);
        // Re-renders the page, because the intro, the empty state and the export button sit
        // outside the table's own rendering.
        StateHasChanged();
        return userRoles;
    }

    /// <summary>
    /// Opens the dialog with the users currently assigned to the user role.
    /// </summary>
    /// <param name="userRole">The user role whose users are shown</param>
    private async Task OpenAssignedUsers(UserRoleDefinitionUi userRole)
    {
        // Opens the assigned users dialog for this role, passing its id and name.
        await _assignedUsersDialog.OpenAsync(userRole.Id, userRole.Name);
    }

    /// <summary>
    /// Builds the link to the user administration of the organization, filtered on the user role.
    /// </summary>
    /// <param name="userRole">The user role whose assigned users are shown</param>
    private string GetAssignedUsersUrl(UserRoleDefinitionUi userRole)
    {
        // Builds the link for the Users control in this package and organization, filtered by the
        // role id.
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, null, PackageId, OrgItemId,
            new QueryParams
            {
                [QueryParam.SpaceExchangeServer_Users_UserRoleId] =
                    userRole.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)
            });
    }

    /// <summary>
    /// Loads the locations of the organization once, so location conditions can show the name of
    /// the location instead of its internal id. A condition which is not a known location id is
    /// shown as it is.
    /// </summary>
    private async Task LoadLocationsAsync()
    {
        // Loads only once. Reloads of the table reuse the first result, including the empty array
        // left after a failure.
        if (_locations != null) return;

        // Without access to the locations the conditions keep showing the location id, and only
        // a console note is written.
        try
        {
            // A denied or unauthorized request is expected for some users and only writes a
            // console note. Any other error also shows a toast. Both leave an empty array, so
            // location conditions show the raw id.
            _locations = await LocationsController.GetOrganizationLocations(OrgItemId);
        }
        catch (Exception e) when (ErrorHelper.IsAccessDenied(e) || e is UnauthorizedAccessException)
        {
            _locations = Array.Empty<OrganizationLocationUi>();
            Console.WriteLine($"User Roles: the locations of organization {OrgItemId} are not readable for this user, " +
                $"Location conditions show the location id. {e.Message}");
        }
        catch (Exception e)
        {
            _locations = Array.Empty<OrganizationLocationUi>();
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Provides the current user, whose permissions are read once when the page starts.
    /// </summary>
    [Inject] private AuthStateProvider Auth { get; set; }
    /// <summary>
    /// Reads the organization locations used to name location conditions.
    /// </summary>
    [Inject] private ILocationsController LocationsController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Localizes every text on the page. Some keys are built from method names with nameof.
    /// </summary>
    [Inject] private IStringLocalizer<Index> L { get; set; }
    /// <summary>
    /// The server API for listing, saving, removing and detaching roles, and for reading the
    /// options and offered templates.
    /// </summary>
    [Inject] private IUserRolesController UserRolesController { get; set; }
}
