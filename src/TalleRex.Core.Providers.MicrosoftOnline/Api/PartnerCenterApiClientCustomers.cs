/*
 * Wraps the Partner Center REST customer endpoints: existence checks, paged customer listing,
 * usage budgets, billing profiles, customer creation, deletion, user lookup, enhanced attestations
 * and customer agreements. Every call goes through the base class, either GetObjectByUriAsync with
 * a path under the root or RestApiCalls with a full URL built from RootUrl. The class keeps no
 * state of its own beyond what the constructor hands to the base. CreateCustomer is the only
 * multi-step flow: it validates the address, then checks the domain, then posts the new customer,
 * stopping at the first failure.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Agreements;
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using PartnerCenter.Customers;
using PartnerCenter.Usage;
using PartnerCenter.Validation;

public class PartnerCenterApiClientCustomers : PartnerCenterRestApiClientBase
{
    /// <summary>
    /// Number of customers requested per page; a partner with 25 customers is read in three
    /// requests returning 10, 10 and 5.
    /// </summary>
    private const int CustomerPageSize = 10;

    /// <summary>
    /// Forwards the credentials to the base constructor in a different order, with the partner id
    /// first.
    /// </summary>
    public PartnerCenterApiClientCustomers(string cspApplicationId, string cspApplicationSecret, string partnerId, string refreshToken, IHttpClientFactory httpClientFactory)
        : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory) { }

    /// <summary>
    /// Returns IsSuccess false only on NotFound; any other HTTP error propagates to the caller.
    /// </summary>
    public async Task<BoolResult> IsCustomerExists(Guid tenantId)
    {
        var result = new BoolResult() { IsSuccess = true };
        try
        {
            var customer = await GetObjectByUriAsync<Customer>($"customers/{tenantId}");
            // Value is false when the lookup returns null without an error.
            result.Value = customer != null;
            return result;
        }
        catch (HttpRequestExceptionExt httpReqEx) when (httpReqEx.StatusCode == HttpStatusCode.NotFound)
        {
            // Value stays at its default of false, so callers should check IsSuccess before
            // reading Value.
            result.IsSuccess = false;
            return result;
        }
    }

    public async Task<List<O365Contract>> GetCustomers()
    {
        List<O365Contract> result = [];
        // Null on the first pass, so no continuation header is sent for the first page.
        string continuationToken = null;

        // A NotFound on any page ends paging quietly and keeps the customers already collected;
        // other errors propagate.
        try
        {
            // initial call
            var url = $"{RootUrl}/customers?size={CustomerPageSize}";
            do
            {
                // prepare default headers
                var defaultHeaders = new Dictionary<string, string>();
                // The token returned by the previous page goes back in this header to fetch the
                // next page.
                if (!string.IsNullOrEmpty(continuationToken))
                    defaultHeaders.Add("MS-ContinuationToken", continuationToken);
                var url2 = url;
                var resp = await RestApiCalls.GetAsync<SeekBasedResourceCollection<Customer>>(url2, defaultHeaders);
                if (resp.Items.Any())
                {
                    // Reseller maps to ResellerContract, None or Undefined map to TermedOut, and
                    // any other relationship maps to CspContract; a non-GUID Id throws
                    // FormatException, which is not caught here.
                    var customers = resp.Items.Select(c =>
                        new O365Contract()
                        {
                            TenantId = new Guid(c.Id),
                            DisplayName = c.CompanyProfile.CompanyName,
                            DefaultDomainName = c.CompanyProfile.Domain,
                            Type = c.RelationshipToPartner switch
                            {
                                CustomerPartnerRelationship.Reseller => O365ContractTypes.ResellerContract,
                                CustomerPartnerRelationship.None or CustomerPartnerRelationship.Undefined => O365ContractTypes.TermedOut,
                                _ => O365ContractTypes.CspContract,
                            }
                        });
                    result.AddRange(customers);
                }

                // The loop ends once the response carries a null or empty token.
                continuationToken = resp.ContinuationToken;
                // The interpolated literal yields seekOperation=0; this URL is used for every page
                // after the first, together with the continuation header.
                url = $"{RootUrl}/customers?size={CustomerPageSize}&seekOperation={0}";
            } while (!string.IsNullOrEmpty(continuationToken));
        }
        catch (HttpRequestExceptionExt httpReqEx) when (httpReqEx.StatusCode == HttpStatusCode.NotFound)
        {
        }

        // Returns a new list sorted by DisplayName with the default string comparer.
        return [.. result.OrderBy(c => c.DisplayName)];
    }

    public async Task SetCustomerBudget(Guid tenantId, decimal budget)
    {
        var patchObj = new SpendingBudget() { Amount = budget };
        // The D format writes the tenant GUID with hyphens and no braces, the form used in all the
        // customer URLs here.
        await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId:D}/usagebudget", patchObj);
    }

    public async Task<decimal?> GetCustomerBudget(Guid tenantId)
    {
        var budget = await GetObjectByUriAsync<SpendingBudget>($"customers/{tenantId:D}/usagebudget");
        // A null response becomes a null budget rather than zero.
        return budget?.Amount;
    }

    public async Task<O365Profile> GetCustomerProfile(Guid tenantId)
    {
        var profile = await GetObjectByUriAsync<CustomerBillingProfile>($"customers/{tenantId:D}/profiles/billing");
        // Convert dereferences the profile, so a null response throws NullReferenceException.
        return Convert(profile);
    }

    /// <summary>
    /// The nested Address initializer sets properties on the Address instance that O365Profile
    /// already holds rather than creating a new one; the API's State field becomes Region.
    /// </summary>
    private static O365Profile Convert(CustomerBillingProfile billingProfile)
    {
        return new O365Profile()
        {
            Email = billingProfile.Email,
            CompanyName = billingProfile.CompanyName,
            Culture = billingProfile.Culture,
            Language = billingProfile.Language,
            FirstName = billingProfile.FirstName,
            LastName = billingProfile.LastName,
            Address =
            {
                AddressLine1 = billingProfile.DefaultAddress.AddressLine1,
                AddressLine2 = billingProfile.DefaultAddress.AddressLine2,
                City = billingProfile.DefaultAddress.City,
                Country = billingProfile.DefaultAddress.Country,
                FirstName = billingProfile.DefaultAddress.FirstName,
                LastName = billingProfile.DefaultAddress.LastName,
                PostalCode = billingProfile.DefaultAddress.PostalCode,
                Region = billingProfile.DefaultAddress.State,
                PhoneNumber = billingProfile.DefaultAddress.PhoneNumber
            }
        };
    }

    /// <summary>
    /// Reads the current billing profile, overwrites the fields Copy sets and patches the whole
    /// object back, so any fields Copy does not touch keep the server's values.
    /// </summary>
    public async Task<ResultObject> UpdateProfile(Guid tenantId, O365Profile profile)
    {
        var result = new ResultObject() { IsSuccess = true };
        try
        {
            var billingProfile = await GetObjectByUriAsync<CustomerBillingProfile>($"customers/{tenantId:D}/profiles/billing");
            billingProfile = Copy(billingProfile, profile);
            var url = $"{RootUrl}/customers/{tenantId:D}/profiles/billing";
            await RestApiCalls.PatchAsync(url, billingProfile);
            return result;
        }
        catch (HttpRequestExceptionExt ex)
        {
            result.AddError(ex.Message);
            return result;
        }
    }

    /// <summary>
    /// Mutates and returns the same instance. DefaultAddress must already be non-null, which is why
    /// CreateCustomer creates an empty Address first. Region is written back to State.
    /// </summary>
    private CustomerBillingProfile Copy(CustomerBillingProfile billingProfile, O365Profile profile)
    {
        billingProfile.Email = profile.Email;
        billingProfile.CompanyName = profile.CompanyName;
        billingProfile.Culture = profile.Culture;
        billingProfile.Language = profile.Language;
        billingProfile.FirstName = profile.FirstName;
        billingProfile.LastName = profile.LastName;

        billingProfile.DefaultAddress.AddressLine1 = profile.Address.AddressLine1;
        billingProfile.DefaultAddress.AddressLine2 = profile.Address.AddressLine2;
        billingProfile.DefaultAddress.City = profile.Address.City;
        billingProfile.DefaultAddress.Country = profile.Address.Country;
        billingProfile.DefaultAddress.FirstName = profile.Address.FirstName;
        billingProfile.DefaultAddress.LastName = profile.Address.LastName;
        billingProfile.DefaultAddress.PostalCode = profile.Address.PostalCode;
        billingProfile.DefaultAddress.State = profile.Address.Region;
        billingProfile.DefaultAddress.PhoneNumber = profile.Address.PhoneNumber;
        return billingProfile;
    }

    public async Task<O365CustomerCreateResult> CreateCustomer(O365CreateCustomer profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        var result = new O365CustomerCreateResult() { IsSuccess = true };
        try
        {
            // Only the domain comes straight from the request; the billing fields are filled by
            // Copy just below.
            var customerToCreate = new Customer()
            {
                CompanyProfile = new CustomerCompanyProfile()
                {
                    Domain = profile.Domain,
                },
                BillingProfile = new CustomerBillingProfile()
                {
                    DefaultAddress = new Address(),
                },
                EnableGDAPByDefault = true,
            };
            // Copy needs the empty DefaultAddress created above.
            customerToCreate.BillingProfile = Copy(customerToCreate.BillingProfile, profile.Profile);

            var url1 = RootUrl + "/validations/address";
            var avr = await RestApiCalls.PostAsync<AddressValidationResponse>(url1, customerToCreate.BillingProfile.DefaultAddress);
            // Any status other than Verified or VerifiedShippable stops creation before the domain
            // check, returning the status and message as an error.
            if (!(avr.Status.EqualsCI("Verified") || avr.Status.EqualsCI("VerifiedShippable")))
            {
                result.AddError("Address validation failed: " + avr.Status + ". " + avr.ValidationMessage);
                return result;
            }

            try
            {
                // A successful HEAD means the domain already exists, so creation is refused.
                var url2 = RootUrl + "/domains/" + profile.Domain;
                await RestApiCalls.HeadAsync(url2);
                result.AddError("Domain '" + profile.Domain + "' is unavailable");
                return result;
            }
            catch (HttpRequestExceptionExt httpReqEx) when (httpReqEx.StatusCode == HttpStatusCode.NotFound)
            {
            }

            var url3 = RootUrl + "/customers";
            var cust = await RestApiCalls.PostAsync<Customer>(url3, customerToCreate);
            // CustomerId and TenantId are parsed from the created customer and throw
            // FormatException if either is not a GUID.
            result.CustomerId = new Guid(cust.Id);
            result.TenantId = new Guid(cust.CompanyProfile.TenantId);
            // Takes the password returned in the created customer's UserCredentials.
            result.Password = cust.UserCredentials.Password;
            return result;
        }
        catch (HttpRequestExceptionExt ex)
        {
            // The exception is attached to the error as well as its message.
            result.AddError(ex.Message, ex);
            return result;
        }
    }

    public async Task DeleteCustomer(Guid tenantId)
    {
        await RestApiCalls.DeleteAsync($"{RootUrl}/customers/{tenantId:D}");
    }

    public async Task DeletePartnerCustomerRelationship(Guid tenantId)
    {
        // The patch body sets only the relationship to None; GetCustomers maps such customers to
        // TermedOut.
        var customer = new Customer { RelationshipToPartner = CustomerPartnerRelationship.None };
        await RestApiCalls.PatchAsync($"{RootUrl}/customers/{tenantId:D}", customer);
    }

    public async Task<List<string>> GetUsers(Guid tenantId)
    {
        var result = await GetObjectByUriAsync<ResourceCollection<PartnerCenter.Users.CustomerUser>>($"customers/{tenantId:D}/users");
        // Returns the UserPrincipalName of each user in the single response.
        return result.Items.Select(u => u.UserPrincipalName).ToList();
    }

    public async Task<EnhancedAttestationResponse> CreateEnhancedAttestation(EnhancedAttestationRequest request)
    {
        var url = $"{RootUrl}/attestations/enhanced";
        return await RestApiCalls.PostAsync<EnhancedAttestationResponse>(url, request);
    }

    public async Task<EnhancedAttestationStatus> GetEnhancedAttestationStatus(Guid attestationId)
    {
        return await GetObjectByUriAsync<EnhancedAttestationStatus>($"attestations/enhanced/{attestationId}");
    }

    public async Task CreateCustomerAgreement(string customerId, string userId, MSCloudAgreement cloudAgreement)
    {
        // Fetching the template id costs an extra request before the agreement is posted.
        var agreement = new Agreement
        {
            UserId = userId,
            Type = "MicrosoftCustomerAgreement",
            DateAgreed = cloudAgreement.DateAgreedUtc,
            TemplateId = await GetAgreementTemplateId(),
            AttestationId = cloudAgreement.AttestationId,
        };

        // A contact is sent only when no attestation id is given; with an attestation id,
        // PrimaryContact stays unset.
        if (cloudAgreement.AttestationId == null)
        {
            agreement.PrimaryContact = new Contact
            {
                FirstName = cloudAgreement.Contact.FirstName,
                LastName = cloudAgreement.Contact.LastName,
                Email = cloudAgreement.Contact.Email,
                PhoneNumber = cloudAgreement.Contact.PhoneNumber,
            };
        }

        await RestApiCalls.PostAsync(RootUrl + "/customers/" + customerId + "/agreements", agreement);
    }

    /// <summary>
    /// Only agreements of type MicrosoftCustomerAgreement are requested.
    /// </summary>
    public async Task<MSCloudAgreement[]> GetCustomerAgreements(string customerId)
    {
        var resp = await GetObjectByUriAsync<ResourceCollection<Agreement>>("customers/" + customerId + "/agreements?agreementType=MicrosoftCustomerAgreement");
        // Attestation ids are not carried back; an agreement made with one has no PrimaryContact,
        // so its contact fields stay null.
        return resp.Items.Select(i => new MSCloudAgreement
        {
            DateAgreedUtc = i.DateAgreed,
            TemplateId = i.TemplateId,
            Contact = new AgreementContact
            {
                FirstName = i.PrimaryContact?.FirstName,
                LastName = i.PrimaryContact?.LastName,
                Email = i.PrimaryContact?.Email,
                PhoneNumber = i.PrimaryContact?.PhoneNumber,
            }
        }).ToArray();
    }

    private async Task<string> GetAgreementTemplateId()
    {
        var resp = await GetObjectByUriAsync<ResourceCollection<Agreement>>("agreements?agreementType=MicrosoftCustomerAgreement");
        // Single throws InvalidOperationException when the response holds no template or more than
        // one.
        return resp.Items.Single().TemplateId;
    }
}
