/*
 * Shows a read-only header for one package: the owning user as a link to that user's page, the
 * plan name, the purchase date and the localized status, plus the server name for administrators
 * only. On initialization it loads the package details first, then the package owner and the
 * signed-in user, storing the results in private fields that the render method reads. Until both
 * the package and the owner are loaded, only a spinner is drawn, so a failed load leaves the
 * spinner in place after the error toast.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Shared.Package;

public class PackageDetailsHeader : ComponentBase
{
    [Parameter] public int PackageId { get; set; }

    /// <summary>
    /// Stays null until GetPackage succeeds; BuildRenderTree checks it, together with _user, before
    /// reading any package value.
    /// </summary>
    private PackageDetailsUi _package { get; set; }
    private UserUi _user { get; set; }
    /// <summary>
    /// Set only when the signed-in user's role is Administrator; stays false if loading the current
    /// user fails, which hides the server row.
    /// </summary>
    private bool _isLoggedUserAdmin;

    /// <summary>
    /// The sequence numbers are fixed literals so the renderer can match frames between renders;
    /// the admin-only block uses its own range, 21 to 29, so showing or hiding it does not shift
    /// the numbers of the rows after it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_package == null || _user == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditorWithLabel>(2);
        builder.AddComponentParameter(3, "Class", "row mb-md-2");
        builder.AddComponentParameter(4, "LabelClass", "col-md-3 text-md-right");
        builder.AddComponentParameter(5, "Label", LocalizationHelper.Localize(this, "User", null));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(userBuilder =>
        {
            userBuilder.OpenComponent<LinkButton>(7);
            userBuilder.AddComponentParameter(8, "Class", "col-md-7");
            // The link's click is bound to RedirectToUser, which builds the target URL from _user.
            userBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, RedirectToUser));
            userBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.AddContent(11, _user.UserName);
            }));
            userBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(12);
        builder.AddComponentParameter(13, "Class", "row mb-md-2");
        builder.AddComponentParameter(14, "LabelClass", "col-md-3 text-md-right");
        builder.AddComponentParameter(15, "Label", LocalizationHelper.Localize(this, "PlanName", null));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(planBuilder =>
        {
            planBuilder.OpenComponent<FormGroup>(17);
            planBuilder.AddComponentParameter(18, "Class", "col-md-7");
            planBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(valueBuilder =>
            {
                valueBuilder.AddContent(20, _package.PlanName);
            }));
            planBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The server row is added only for administrators, so other users see four rows instead of
        // five.
        if (_isLoggedUserAdmin)
        {
            builder.OpenComponent<EditorWithLabel>(21);
            builder.AddComponentParameter(22, "Class", "row mb-md-2");
            builder.AddComponentParameter(23, "LabelClass", "col-md-3 text-md-right");
            builder.AddComponentParameter(24, "Label", LocalizationHelper.Localize(this, "ServerName", null));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(serverBuilder =>
            {
                serverBuilder.OpenComponent<FormGroup>(26);
                serverBuilder.AddComponentParameter(27, "Class", "col-md-7");
                serverBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(valueBuilder =>
                {
                    valueBuilder.AddContent(29, _package.ServerName);
                }));
                serverBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<EditorWithLabel>(30);
        builder.AddComponentParameter(31, "Class", "row mb-md-2");
        builder.AddComponentParameter(32, "LabelClass", "col-md-3 text-md-right");
        builder.AddComponentParameter(33, "Label", LocalizationHelper.Localize(this, "PurchaseDate", null));
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(dateBuilder =>
        {
            dateBuilder.OpenComponent<FormGroup>(35);
            dateBuilder.AddComponentParameter(36, "Class", "col-md-7");
            dateBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(valueBuilder =>
            {
                // The "d" format gives a culture-dependent short date; a null PurchaseDate yields
                // null content and an empty cell.
                valueBuilder.AddContent(38, _package.PurchaseDate?.ToString("d"));
            }));
            dateBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(39);
        builder.AddComponentParameter(40, "Class", "row mb-md-2");
        builder.AddComponentParameter(41, "LabelClass", "col-md-3 text-md-right");
        builder.AddComponentParameter(42, "Label", LocalizationHelper.Localize(this, "StatusId", null));
        builder.AddAttribute(43, "ChildContent", (RenderFragment)(statusBuilder =>
        {
            statusBuilder.OpenComponent<FormGroup>(44);
            statusBuilder.AddComponentParameter(45, "Class", "col-md-7 font-weight-bold");
            statusBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(valueBuilder =>
            {
                // The numeric status is shown through the PackageStatusUi localization rather than
                // as a raw value.
                valueBuilder.AddContent(47, LocalizationHelper.Localize<PackageStatusUi>(_package.StatusId, null));
            }));
            statusBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The package must be loaded first because GetUsers takes the owner's id from _package; if
        // this step failed, _package?.UserId passes null.
        await GetPackage();
        await GetUsers();
        
        await base.OnInitializedAsync();
    }

    private async Task GetPackage()
    {
        try
        {
            _package = await PackageController.GetPackageDetails(PackageId);

            // An empty server name is replaced with a localized "Unknown" on the loaded object, so
            // the admin row never renders blank; a null result from GetPackageDetails makes this
            // line throw, and the catch reports it.
            if (string.IsNullOrEmpty(_package.ServerName))
                _package.ServerName = LocalizationHelper.Localize(this, "Unknown", null);
        }

        catch (Exception e)
        {
            // Errors are shown as a toast through JS interop instead of being rethrown, so
            // initialization still completes.
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task GetUsers()
    {
        try
        {
            // The owner and the current user are fetched in sequence inside one try block, so if
            // the first call throws, the admin flag is never set.
            _user = await UsersController.GetUserInfo(_package?.UserId);
            var currentUser = await UsersController.GetCurrentUserInfo();

            // A null role is compared as the enum's default value, so only an explicit
            // Administrator role enables the server row.
            _isLoggedUserAdmin =
                currentUser.Role.GetValueOrDefault() == UserRoleUi.Administrator;
        }

        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private void RedirectToUser()
    {
        // The link exists only after _user is loaded, so the null-conditional here is defensive;
        // the user id goes into the Home_Index URL.
        var url = UrlInfo.BuildUrl(Control.Home_Index, _user?.UserId);
        NavigationManagerHelper.RedirectTo(Nav, url);
    }

    #region Injection

    /// <summary>
    /// Filled by the component's dependency injection before OnInitializedAsync runs, which is why
    /// the load methods can use these services directly.
    /// </summary>
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IUsersController UsersController { get; set; }
    [Inject] private IPackageController PackageController { get; set; }

    #endregion
}
