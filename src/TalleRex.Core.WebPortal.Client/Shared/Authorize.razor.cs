/*
 * Wraps page content in a Blazor AuthorizeView. The view's policy comes from the requested access
 * type, and its resource is the permission of the target control, taken from the Control parameter
 * or parsed from the current URL. When the user is authorized, the component cascades itself to
 * its descendants and passes the user's permission flags for that control to ChildContent.
 * Otherwise it shows a localized warning alert unless that is suppressed. HasAccess gives
 * descendants an imperative check: it first applies an organization-level read-only rule on
 * customer pages, then compares the user's permission flags with the flag mapped from the access
 * type. Both paths share the control cached in one field.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared;

/// <summary>
/// Implements IAuthorizeControl, and the same instance is cascaded as
/// CascadingValue&lt;Authorize&gt;, so nested components reach HasAccess through the cascade rather
/// than through injection.
/// </summary>
public class Authorize : ComponentBase, IAuthorizeControl
{
    /// <summary>
    /// Used only by HasAccess, to read the read-only settings of the organization whose customer id
    /// appears in the URL.
    /// </summary>
    [Inject] private IOrganizationSharedController OrgSharedController { get; set; } = null!;
    
    /// <summary>
    /// Only used to pull the customer id out of the current URI; its other parsed outputs are
    /// discarded.
    /// </summary>
    [Inject] private Services.MenuSingleton MenuSingleton { get; set; } = null!;

    [Inject] private NavigationManager NavManager { get; set; } = null!;

    /// <summary>
    /// Source of the current user for HasAccess; the render path uses the AuthenticationState that
    /// AuthorizeView supplies instead.
    /// </summary>
    [Inject] private Services.AuthStateProvider Auth { get; set; } = null!;

    /// <summary>
    /// Check access rights for the current page.
    /// </summary>
    [Parameter] public AuthAccessType? Access { get; set; } = AuthAccessType.View;

    /// <summary>
    /// Specific control to check for access rights. If not set, the control is taken from the current URL.
    /// </summary>
    [Parameter] public Control? Control { get; set; }

    /// <summary>
    /// Holds the first resolved control; once set, every later call returns it even if the Control
    /// parameter or the URL changes afterwards.
    /// </summary>
    private Control? _control;
    private Control GetControl()
    {
        if (this._control != null)
        {
            return this._control;
        }
        
        // An explicit Control parameter wins; otherwise the relative URL is parsed and its Control
        // is taken.
        var control = this.Control ?? UrlInfo.Parse(NavigationManagerHelper.RelativeUrl(this.NavManager))
            .Control;

        if (control == null)
        {
            // Throws rather than returning null, so on a URL that maps to no control and with no
            // Control parameter, both the authorized render branch and HasAccess fail with
            // InvalidOperationException.
            throw new InvalidOperationException("Control is null");
        }
        return this._control = control;
    }

    /// <summary>
    /// Receives the user's RoleAccessTypeUi flags for the resolved control, so the content can
    /// enable or hide individual actions per permission.
    /// </summary>
    [Parameter] public RenderFragment<RoleAccessTypeUi>? ChildContent { get; set; }

    /// <summary>
    /// When true, the not-authorized branch renders nothing at all instead of the warning alert.
    /// </summary>
    [Parameter] public bool SuppressWarning { get; set; } = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The policy name is the mapped enum member's name: Access = Write gives
        // RoleAccessTypeUi.WriteAllowed and the policy "WriteAllowed". A null Access gives a null
        // policy and a null resource, so AuthorizeView then only requires an authenticated user.
        var policy = Access.HasValue ? GetRoleAccessTypeUi(Access.Value).ToString() : null;
        // GetControl runs here only when Access has a value, so a null Access cannot throw at this
        // point, though the authorized branch still calls it.
        PeerPerm? resource = Access.HasValue ? GetControl().Perm : null;

        // The authentication state is ignored here because the warning is the same for every user.
        RenderFragment<AuthenticationState> notAuthorized = _ => warningBuilder =>
        {
            if (SuppressWarning)
            {
                return;
            }

            // The warning text is localized under the Authorize type with the key NotAuthorized.
            RenderFragment warningText = textBuilder =>
                textBuilder.AddContent(7, LocalizationHelper.Localize<Authorize>(this, "NotAuthorized"));

            warningBuilder.OpenComponent<Alert>(4);
            warningBuilder.AddComponentParameter(5, "Style", AlertStyle.Warning);
            warningBuilder.AddComponentParameter(6, "ChildContent", warningText);
            warningBuilder.CloseComponent();
        };

        // Permissions are computed from the AuthenticationState handed in by AuthorizeView, not
        // from Auth.GetCurrentUser, so they match the state that AuthorizeView just evaluated.
        RenderFragment<AuthenticationState> authorized = context => contentBuilder =>
        {
            // A null ChildContent yields no inner content, but the cascading wrapper is still
            // rendered.
            RenderFragment content = innerBuilder =>
                innerBuilder.AddContent(12, ChildContent?.Invoke(AuthHelper.GetPermission(context, GetControl())));

            // Cascading this instance lets descendants call HasAccess against the same cached
            // control that decided this view.
            contentBuilder.OpenComponent<CascadingValue<Authorize>>(9);
            contentBuilder.AddComponentParameter(10, "Value", this);
            contentBuilder.AddComponentParameter(11, "ChildContent", content);
            contentBuilder.CloseComponent();
        };

        // Sequence numbers are fixed literals, distinct across this method and its nested
        // fragments. Blazor diffing relies on each number staying tied to one source position, so
        // keep them constant when editing.
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, nameof(AuthorizeView.Policy), policy);
        builder.AddComponentParameter(2, nameof(AuthorizeView.Resource), resource);
        builder.AddComponentParameter(3, nameof(AuthorizeView.NotAuthorized), notAuthorized);
        // Sequence 8 comes after 4 to 7, which the NotAuthorized fragment uses, keeping every
        // literal in this method distinct.
        builder.AddComponentParameter(8, nameof(AuthorizeView.Authorized), authorized);
        builder.CloseComponent();
    }

    /// <summary>
    /// Check if user has access to the current page or control
    /// </summary>
    public async Task<bool> HasAccess(AuthAccessType access)
    {
        // Only the customer id is used; the other out values from URL parsing are discarded.
        MenuSingleton.GetParametersFromUrl(NavManager.Uri, out _, out _, out var customerId, out _);
        
        // The read-only rule applies only when the URL carries a customer id and the URI contains
        // none of the excluded page areas and none of the BlazorUrl values of the excluded
        // controls. All of these are case-insensitive substring matches against the full URI, so a
        // match anywhere in it, query included, skips the rule.
        if (customerId is not null &&
            _excludedPageAreasForAzureReadOnlyCheck.All(a => !NavManager.Uri.Contains(a, StringComparison.OrdinalIgnoreCase)) &&
            _excludedControlsForAzureReadOnlyCheck.All(c => !NavManager.Uri.Contains(c.BlazorUrl, StringComparison.OrdinalIgnoreCase)))
        {
            // Loads the organization's O365 settings for that customer; this awaits on every
            // HasAccess call that gets past the exclusion test.
            var organization = await OrgSharedController.GetOrganizationO365SettingsCashed(customerId.Value);
            // True when the URI contains the BlazorUrl of any control in the user-management list
            // that read-only organizations may still allow.
            var isUserManagementControl = _userManagementControlsForReadOnly.Any(c =>
                NavManager.Uri.Contains(c.BlazorUrl, StringComparison.OrdinalIgnoreCase));

            // Denial needs all four conditions: non-View access, a read-only organization, not
            // (user management allowed and on a user-management page), and a URI without the O365
            // settings control's Name. For example, a read-only organization that allows user
            // management lets a Write check on the EditUser page continue to the role check, while
            // the same Write on another page returns false. The single & evaluates both bools and
            // gives the same result as &&.
            if (access != AuthAccessType.View && organization.AppPermissionsReadOnly &&
                !(organization.AppPermissionsAllowUserManagement & isUserManagementControl) &&
                !NavManager.Uri.Contains(Control.SpaceExchangeServer_OrganizationSettingsO365Settings.Name, StringComparison.OrdinalIgnoreCase))
            {
                // Returns before the role check, so a read-only denial overrides any role the user
                // holds.
                return false;
            }
        }
        
        // View requests, and requests that skip the read-only block, reach this point directly.
        var user = await Auth.GetCurrentUser();
        var control = GetControl();
        
        // Uses the same mapping as the render policy; an unmapped AuthAccessType throws
        // ArgumentOutOfRangeException.
        var permissionToCheck = GetRoleAccessTypeUi(access);
        var currentUserPermission = AuthHelper.GetPermission(user, control);
        // Passes only when every bit of the required flag is set. For example, a user holding View
        // plus ReadAllowed passes a Read check but fails a Write check.
        return currentUserPermission.HasFlag(permissionToCheck);
        
    }
    
    /// <summary>
    /// Maps each AuthAccessType to its RoleAccessTypeUi flag, shared by the render policy and
    /// HasAccess so that both check the same flag.
    /// </summary>
    private static RoleAccessTypeUi GetRoleAccessTypeUi(AuthAccessType access)
    {
        return access switch
        {
            AuthAccessType.Write => RoleAccessTypeUi.WriteAllowed,
            AuthAccessType.Read => RoleAccessTypeUi.ReadAllowed,
            AuthAccessType.Execute => RoleAccessTypeUi.ExecuteAllowed,
            AuthAccessType.Delete => RoleAccessTypeUi.Delete,
            AuthAccessType.View => RoleAccessTypeUi.View,
            AuthAccessType.None => RoleAccessTypeUi.None,
            _ => throw new ArgumentOutOfRangeException(nameof(access))
        };
    }

    // Controls excluded from Azure read-only mode check - these remain editable even when Azure read-only is on
    private readonly Control[] _excludedControlsForAzureReadOnlyCheck =
    [
            // File services controls
            Control.SpaceExchangeServer_EnterpriseStorageFolders,
            Control.SpaceExchangeServer_EnterpriseStoragePersonalFolders,
            Control.SpaceExchangeServer_EnterprisestorageDashboard,
            Control.SpaceExchangeServer_EnterprisestorageDriveMaps,

            // Security controls
            Control.SpaceExchangeServer_OrganizationSettingsPasswordSettings,
            Control.SpaceExchangeServer_Microsoft365_SecuritySettings,
            Control.SpaceExchangeServer_AzureSecuritySettings,

            // PBX controls
            Control.SpaceVoicePbxTenants_Index,
            Control.SpaceVoicePbxTenants_Edit,

            // CRM controls
            // Account Locations
            Control.SpaceExchangeServer_Locations,
            Control.SpaceExchangeServer_LocationsDetails,

            // Documentation controls
            // Passwords
            Control.DocumentationPasswords_Index,
            Control.DocumentationPasswords_Add,
            Control.DocumentationPasswords_Edit,
            Control.DocumentationPasswords_View,
            Control.DocumentationPasswords_History,
            Control.DocumentationPasswords_ShareHistory,
            Control.DocumentationPasswords_Logs,
            Control.DocumentationPasswords_Notes,
            Control.DocumentationPasswords_EditNote,
            Control.DocumentationPasswords_ViewNote,

            // Certificates
            Control.DocumentationCertificates_Index,
            Control.DocumentationCertificates_Add,
            Control.DocumentationCertificates_Edit,
            Control.DocumentationCertificates_View,
            Control.DocumentationCertificates_History,
            Control.DocumentationCertificates_Logs,

            // Notes
            Control.DocumentationNotes_Index,
            Control.DocumentationNotes_Add,
            Control.DocumentationNotes_Edit,
            Control.DocumentationNotes_View,
            Control.DocumentationNotes_Logs,
            Control.DocumentationNotes_Passwords,

            // Documents
            Control.DocumentationDocuments_Index,

            // Photo Gallery
            Control.DocumentationPhotoGallery_Index,
            Control.DocumentationPhotoGallery_Logs,

            // Asset manager
            // Assets
            Control.DocumentationAssetManager_Asset,
            Control.DocumentationAssetManager_AssetIndex,
            Control.DocumentationAssetManager_AssetEditGeneral,
            Control.DocumentationAssetManager_AssetEditPasswords,
            Control.DocumentationAssetManager_AssetEditCertificates,
            Control.DocumentationAssetManager_AssetEditNotes,
            Control.DocumentationAssetManager_AssetEditPhotos,
            Control.DocumentationAssetManager_AssetEditDocuments,
            Control.DocumentationAssetManager_AssetEditPredecessors,
            Control.DocumentationAssetManager_AssetEditLogs,
            Control.DocumentationAssetManager_AssetAdd,
            Control.DocumentationAssetManager_Reassign,
            Control.DocumentationAssetManager_Collect,
            Control.DocumentationAssetManager_Decommission,
            Control.DocumentationAssetManager_Unrecover,
            Control.DocumentationAssetManager_DeletedAssets,
            Control.DocumentationAssetManager_DeletedAsset,
            Control.DocumentationAssetManager_EditNote,
            Control.DocumentationAssetManager_ViewNote,

            // Networking - IP address manager
            Control.SpaceExchangeServer_AllLocationsIpAddresses,
            Control.SpaceExchangeServer_AllLocationsUnallocatedIpsComments,
            Control.SpaceExchangeServer_AllLocationsUnallocatedIpEditComment,
            Control.SpaceExchangeServer_AllLocationsIpAddressesAddNew,
            Control.SpaceExchangeServer_AllLocationsIpAddressesAllocateIp,
            Control.SpaceExchangeServer_AllLocationsIpAddressesEdit,
            
            // Organization settings
            Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings,
            Control.SpaceExchangeServer_OrganizationHome,
            Control.SpaceExchangeServer_AuthorizerSettings,
            
            // Backup controls
            Control.SpaceExchangeServer_VeeamBackupReport,
            Control.SpaceExchangeServer_VeeamBackupReportEvent,
            Control.SpaceExchangeServer_VeeamBackupSettings,
            
            // Email signatures
            Control.SpaceExchangeServer_EmailSignatureManagement,
            Control.SpaceExchangeServer_EditEmailSignature,
            Control.SpaceExchangeServer_AddEmailSignature,
            Control.SpaceExchangeServer_EmailSignatureUsers,
            
            Control.SpaceExchangeOnline_EmailSignatureManagement,
            Control.SpaceExchangeOnline_EditEmailSignature,
            Control.SpaceExchangeOnline_AddEmailSignature,
            Control.SpaceExchangeOnline_EmailSignatureUsers,
            
            // Disclaimers
            Control.SpaceExchangeServer_Disclaimers,
            Control.SpaceExchangeServer_DisclaimerEdit,
            Control.SpaceExchangeServer_DisclaimerUsers,
            Control.SpaceExchangeServer_DisclaimerAdd,
            
            // Remote desktop
            Control.SpaceExchangeServer_RdsCollections,
            Control.SpaceExchangeServer_RdsEditCollection,
            Control.SpaceExchangeServer_RdsCollectionEditApps,
            Control.SpaceExchangeServer_RdsCollectionProfileDisks,
            Control.SpaceExchangeServer_RdsCollectionEditUsers,
            Control.SpaceExchangeServer_RdsCollectionLocalAdmins,
            Control.SpaceExchangeServer_RdsCollectionUserExperience,
            Control.SpaceExchangeServer_RdsEditCollectionSettings,
            Control.SpaceExchangeServer_RdsCollectionUserSessions,
            Control.SpaceExchangeServer_RdsEditCollectionCustomSettings,
            Control.SpaceExchangeServer_RdsEditCollectionCustomApps,
            Control.SpaceExchangeServer_RdsServers,
            
            Control.SpaceExchangeServer_UserViewNotes,
            Control.SpaceExchangeServer_UserViewPhotos,
            Control.SpaceExchangeServer_UserViewPasswords,
            Control.SpaceExchangeServer_UserViewDocuments,
            Control.SpaceExchangeServer_UserEditNote,
            Control.SpaceExchangeServer_UserViewNote,
            
            Control.ScheduledTasks_Index,
            Control.ScheduledTasks_Edit,
            
            Control.SpaceExchangeServer_TeamsUserPlans,
            Control.SpaceExchangeServer_AddTeamsUserPlan
        ];

    // Page areas excluded from Azure read-only mode check - protected pages are always editable
    private static readonly string[] _excludedPageAreasForAzureReadOnlyCheck =
    [
            "web/websites",
            "web/ftp-accounts",
            "web/file-manager",
            "web/shared-ssl-folders",
            "web/advanced-statistics",
            "databases/sql-server",
            "databases/sql-server-linux",
            "databases/my-sql",
            "databases/my-sql-linux",
            "mail/accounts",
            "mail/forwardings",
            "mail/groups",
            "mail/lists",
            "mail/domains",
            "account/domains",
            "account/space-statistics"
    ];
    
    // Controls for user management that can be accessed in read-only mode with AppPermissionsAllowUserManagement setting
    private static readonly Control[] _userManagementControlsForReadOnly =
    [
        Control.SpaceExchangeServer_Users,
        Control.SpaceExchangeServer_EditUser,
        Control.SpaceExchangeServer_CreateUser,
        Control.SpaceExchangeServer_OrganizationUserDelete,
        Control.SpaceExchangeServer_SecurGroups,
        Control.SpaceExchangeServer_SecurGroupSettings,
        Control.SpaceExchangeServer_CreateSecurGroup,
        Control.SpaceExchangeServer_SecurGroupMemberof,
        Control.SpaceExchangeServer_SecurGroupsReport,
        
        Control.UserPeers_Index,
        Control.UserPeers_Edit,
        Control.UserPeers_Create,
        Control.UserPeers_Locations,
        Control.UserPeers_ResetPassword,
        Control.UserPeers_SelfAssess,
        Control.UserPeers_Admin_Index,
        Control.UserPeers_Admin_Edit,
        Control.UserPeers_Admin_Create,
        Control.UserPeers_Admin_Locations,
        Control.UserPeers_Admin_ResetPassword,
        
        Control.PeersInvitations_Index,
        Control.PeersInvitations_Admin_Index,
    ];
}
