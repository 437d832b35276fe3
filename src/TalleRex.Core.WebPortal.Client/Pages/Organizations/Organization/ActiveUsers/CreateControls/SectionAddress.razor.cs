/*
 * Keeps the address and phone fields of a user-creation model in step with events raised by the
 * cascaded page. It subscribes two handlers on initialization and removes them in Dispose. A
 * location copies only its non-blank values onto the model, while a user overwrites every field.
 * Each handler then re-renders the component.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionAddress
{
    [Parameter] public OrgUserCreationModel? Model { get; set; }

    [CascadingParameter(Name = "Page")]
    protected Create Page { get; set; }

    [CascadingParameter(Name = "Country")]
    protected CountryParameter Country { get; set; }

    protected override void OnInitialized()
    {
        if (Page != null)
        {
            // Handlers are attached only when the page is cascaded, and Dispose must detach these
            // same handlers so the page stops calling a discarded component.
            Page.OnOrganizationLocationChanged += ApplyLocation;
            Page.OnOrganizationUserChanged += ApplyOrganizationUser;
        }

        base.OnInitialized();
    }

    private void CountryChanged(CountryUi? country)
    {
        // A null selection leaves the country code unchanged and raises no change callback.
        if (Country != null && country != null)
        {
            Country.CountryCode = country.Code;
            Country.ValuesChanged?.Invoke();
        }
    }

    private Task ApplyLocation(OrganizationLocationUi location, bool selectedLocationChanged)
    {
        // Blank location values keep what the model already holds, so a location with an empty
        // City leaves a typed city in place.
        Model!.Address = string.IsNullOrWhiteSpace(location.Address) ? Model.Address : location.Address;
        Model.City = string.IsNullOrWhiteSpace(location.City) ? Model.City : location.City;
        Model.Country = string.IsNullOrWhiteSpace(location.Country) ? Model.Country : location.Country;
        Model.State = string.IsNullOrWhiteSpace(location.State) ? Model.State : location.State;
        Model.Zip = string.IsNullOrWhiteSpace(location.Zip) ? Model.Zip : location.Zip;
        // Unlike its neighbours, a blank location phone clears the business phone to an empty
        // string instead of keeping the old value.
        Model.BusinessPhone = string.IsNullOrWhiteSpace(location.PhoneNumber) ? string.Empty : location.PhoneNumber;
        Model.MobilePhone = string.IsNullOrWhiteSpace(location.SecondaryPhone) ? Model.MobilePhone : location.SecondaryPhone;
        Model.FaxPhone = string.IsNullOrWhiteSpace(location.Fax) ? Model.FaxPhone : location.Fax;

        StateHasChanged();
        return Task.CompletedTask;
    }

    private Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
    {
        // Values are copied as they are, so blank user fields overwrite the model.
        Model!.Address = user.Address;
        Model.City = user.City;
        Model.Country = user.Country;
        Model.State = user.State;
        Model.Zip = user.Zip;
        Model.BusinessPhone = user.BusinessPhone;
        Model.Extension1 = user.Extension1;
        Model.DirectPhone = user.DirectPhone;
        Model.Extension2 = user.Extension2;
        Model.MobilePhone = user.MobilePhone;
        Model.FaxPhone = user.Fax;

        StateHasChanged();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        if (Page != null)
        {
            Page.OnOrganizationLocationChanged -= ApplyLocation;
            Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
        }
    }
}
