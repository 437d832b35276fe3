/*
 * Reads the tenant's organization record through the Graph client inherited from the base class
 * and maps it to the application's profile and service plan types. It can also write a few profile
 * fields back. Every public method fetches the organization fresh through GetOrganization, which
 * blocks on the async call and takes the first entry returned. The update patches by the fetched
 * Id and reports any failure as a result object instead of throwing.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.Graph.Models;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiClientOrganization(string clientId, string clientSecret, string tenantID) : MicrosoftGraphApiClient(clientId, clientSecret, tenantID)
{


    public O365Profile GetOrganizationDetails()
    {
        var organization = this.GetOrganization();
        var profile = Convert(organization);

        return profile;
    }

    public AssignedServicePlan[] GetAssignedPlans()
    {
        // Plans whose ServicePlanId is null are dropped, and a missing AssignedPlans list yields
        // an empty array. In contrast, Convert keeps every plan and leaves ServicePlans null when
        // the list is missing.
        return (GetOrganization().AssignedPlans ?? new List<AssignedPlan>()).Where(p => p.ServicePlanId != null).Select(p => new AssignedServicePlan
        {
            ServicePlanId = p.ServicePlanId?.ToString(),
            CapabilityStatus = p.CapabilityStatus
        }).ToArray();
    }

    private Organization GetOrganization()
    {
        // Blocking on Result wraps Graph failures in an AggregateException. Indexing with [0]
        // throws if the returned collection is empty.
        return Task.Run(async () => await this.Client.Organization.GetAsync()).Result.Value[0];
    }

    private O365Profile Convert(Organization organization)
    {
        // PreferredLanguage fills both Culture and Language. Only the first business phone and the
        // first notification mail are kept, and a null sync flag becomes false.
        return new O365Profile
        {
            Address = new O365Address
            {
                City = organization.City,
                Region = organization.State,
                Country = organization.Country,
                AddressLine1 = organization.Street,
                PostalCode = organization.PostalCode,
                PhoneNumber = organization.BusinessPhones?.FirstOrDefault()
            },
            Culture = organization.PreferredLanguage,
            Email = organization.TechnicalNotificationMails?.FirstOrDefault(),
            Language = organization.PreferredLanguage,
            CompanyName = organization.DisplayName,
            IsOnPremiseSyncEnabled = organization.OnPremisesSyncEnabled ?? false,
            ServicePlans = organization.AssignedPlans?.Select(x => new OrganizationServicePlan
            {
                ServicePlanId = x.ServicePlanId?.ToString()
            }).ToArray()
        };
    }

    public ResultObject UpdateOrganizationDetails(O365Profile profile)
    {
        try
        {
            // Only language, email and company name are sent, so address fields are never written.
            // The single Email value replaces the whole notification mail list.
            var newOrganizationDetails = new Organization()
            {
                PreferredLanguage = profile.Language,
                TechnicalNotificationMails = [profile.Email],
                DisplayName = profile.CompanyName,
            };

            // A second fetch is needed here because the patch is addressed by the organization's
            // Id.
            var organizationId = GetOrganization().Id;

            Task.Run(async () => await this.Client.Organization[organizationId].PatchAsync(newOrganizationDetails)).Wait();

            return new ResultObject
            {
                IsSuccess = true
            };
        }
        catch (Exception e)
        {

            var message = e.Message;
            if (e is AggregateException excep)
            {
                // The outer message is joined with every inner message, so an outer "A" with inner
                // messages "B" and "C" gives "A, B, C".
                message = (excep.InnerExceptions.Select(ie => ie.Message)).Aggregate(message, (s, s1) => s + ", " + s1);
            }

            return new ResultObject
            {
                IsSuccess = false,
                ErrorCodes = [message]
            };
        }
    }
}
