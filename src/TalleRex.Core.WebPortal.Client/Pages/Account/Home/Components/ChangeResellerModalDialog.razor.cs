/*
 * Shows a modal dialog in which a hosting plan is picked for each of the given packages, then
 * sends those picks and a reseller id through IHomeController.UpdateUserReseller. A parent calls
 * OpenDialog with the package details, the plan list and an id. That call builds one UserSpaceUi
 * per package into _userSpaces, rerenders, and opens the ModalDialog whose reference
 * BuildRenderTree captured. Each UserSpaces editor in the body writes its chosen plan id back into
 * its own UserSpaceUi, so OkClick sends the edited list. Closing clears the plan list, which hides
 * the editors until the next OpenDialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components;

public class ChangeResellerModalDialog : ComponentBase
{
    [Inject] private IPackageController PackageController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private IHomeController HomeController { get; set; } = null!;
    [Inject] private IPackageAddonsController PackageAddonsController { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    
    [Parameter] public int UserId { get; set; }
    
    //Props
    private List<HostingPlanInfoUi>? _hostingPlanInfo;
    private PackageDetailsUi[]? _packageDetails;
    private UserSpacesUi _userSpaces = new ();
    private ModalDialog? _modal;
    private int _selectedResellerId ;
    
    //Events
    public async Task OpenDialog(PackageDetailsUi[] packageDetails, List<HostingPlanInfoUi> hostingPlanInfos, int userId)
    {
        // _modal is only set once the first render has captured the reference, so a call before
        // that stores nothing and opens nothing.
        if ( _modal != null )
        {
            var spaces = new List<UserSpaceUi>();
            // The id given to OpenDialog becomes the reseller id that OkClick sends, while the
            // UserId parameter names the user being changed.
            _selectedResellerId = userId;

            _hostingPlanInfo = hostingPlanInfos;

            _packageDetails = packageDetails;

            foreach (var p in _packageDetails!)
            {
                var space = new UserSpaceUi
                {
                    PackageDetails = p
                };
                spaces.Add(space);
            }

            // The whole list is replaced, so choices from an earlier opening are dropped and each
            // new entry waits for its editor to report a plan.
            _userSpaces.UserSpaces = spaces;
            // Rerendering before opening puts the new editors into the dialog body.
            StateHasChanged();
            
            await _modal.OpenDialog();
        }
    }

    public void CloseDialog()
    {
        _hostingPlanInfo = null;
    }

    public async Task OkClick()
    {
        try
        {
            await HomeController.UpdateUserReseller(UserId, _selectedResellerId, _userSpaces); 
            
            await JsHelper.ToastSuccess( JS, "Success" );
        }
        catch (Exception e)
        {
            // A failed update only shows an error toast, and _userSpaces keeps the choices so OK
            // can be tried again.
            await ErrorHelper.ToastError(JS, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "OnClosed", EventCallback.Factory.Create(this, new Action(CloseDialog)));
        builder.AddComponentParameter(2, "OnOkButtonClick", EventCallback.Factory.Create(this, new Func<Task>(OkClick)));
        builder.AddComponentParameter(3, "OkButtonCaption", LocalizationHelper.Localize<ChangeResellerModalDialog>(this, "Ok"));
        builder.AddComponentParameter(4, "CancelButtonCaption", LocalizationHelper.Localize<ChangeResellerModalDialog>(this, "Cancel"));
        builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize<ChangeResellerModalDialog>(this, "Title"));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddContent(8, LocalizationHelper.Localize<ChangeResellerModalDialog>(this, "SelectPlan"));
            content.CloseElement();
            content.AddMarkupContent(9, "<hr>");

            // With no plans, or after CloseDialog has nulled the plan list, the body shows only
            // the prompt and the rule.
            if (_userSpaces.UserSpaces != null && _hostingPlanInfo != null && _hostingPlanInfo.Count > 0)
            {
                foreach (var userSpace in _userSpaces.UserSpaces)
                {
                    content.OpenComponent<UserSpaces>(10);
                    content.AddComponentParameter(11, "HostingPlanInfo", _hostingPlanInfo);
                    content.AddComponentParameter(12, "PackageDetails", userSpace.PackageDetails);
                    content.AddComponentParameter(13, "SelectedPlan", userSpace.SelectedPlanId);
                    content.AddComponentParameter(14, "SelectedPlanChanged",
                        EventCallback.Factory.Create<int>(this, (Action<int>)(value => userSpace.SelectedPlanId = value)));
                    content.CloseComponent();
                }
            }
        }));
        builder.AddComponentReferenceCapture(15, reference => _modal = (ModalDialog)reference);
        builder.CloseComponent();
    }
}
