/*
 * Lets the user pick a device profile for the new user and writes the chosen profile id into
 * Model.DeviceProfileOverride. OnInitializedAsync fetches the profiles for OrgItemId once and
 * turns them into dropdown items. BuildRenderTree nests a labelled editor, an icon wrapper and a
 * select input, and binds the select to the model both ways. ApplyOrganizationUser copies an
 * existing user's override into the model from outside the component.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public class DeviceProfileSection : ComponentBase
{
    [Inject] private IActiveUserDetailController ActiveUserController { get; set; } = null!;

    [Parameter, EditorRequired] public OrgUserCreationModel? Model { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; } = 0;

    /// <summary>
    /// Keys are profile ids and labels are profile names, built from the controller result in
    /// OnInitializedAsync.
    /// </summary>
    private DropdownItem<int?>[] _deviceProfiles = null!;
    protected override async Task OnInitializedAsync()
    {
        // OrgItemId is read only here, and OnInitializedAsync runs once per instance, so a later
        // change to OrgItemId does not reload the list.
        var profiles = await ActiveUserController.GetWinAgentSettingsDataList(OrgItemId);
        _deviceProfiles = profiles.Select(p => new DropdownItem<int?>
        {
            Key = p.Id,
            Label = p.Name
        }).ToArray();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Returns without effect if Model or user is null. A user with no override leaves the current
    /// selection in place rather than clearing it. StateHasChanged is called because Blazor does
    /// not re-render on its own after a plain public method call, only after its own event
    /// handlers.
    /// </summary>
    public void ApplyOrganizationUser(Dto.Organizations.Organization.OrganizationUserUi? user)
    {
        if (Model is null || user is null)
        {
            return;
        }

        if (user.DeviceProfileOverride.HasValue)
        {
            Model.DeviceProfileOverride = user.DeviceProfileOverride;
            StateHasChanged();
        }
    }
    /// <summary>
    /// While Model is null only a spinner is rendered. Otherwise the select is wrapped in an icon
    /// wrapper inside a labelled editor.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Model is null)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }

        __builder.OpenComponent<EditorWithLabelFor<int?>>(1);
        // The expression tells the labelled editor which model property it stands for.
        __builder.AddComponentParameter(2, "For", (Expression<Func<int?>>)(() => Model.DeviceProfileOverride));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TrailingIconWrapper>(4);
            __builder2.AddComponentParameter(5, "IconClass", "fas fa-desktop");
            __builder2.AddAttribute(6, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<SelectInput<int?>>(7);
                __builder3.AddComponentParameter(8, "Items", _deviceProfiles);
                __builder3.AddComponentParameter(9, "class", "w-auto flex-fill");
                __builder3.AddComponentParameter(10, "Value", Model.DeviceProfileOverride);
                // A callback created with this as receiver writes the pick into the model and
                // re-renders this component.
                __builder3.AddComponentParameter(11, "ValueChanged",
                    EventCallback.Factory.Create<int?>(this, __value => Model.DeviceProfileOverride = __value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
