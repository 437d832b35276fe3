/*
 * Gives client code a typed way to call the customer agreement endpoints over HTTP. Every method
 * builds a route under Organizations/Azure/AzureSettings/CustomerAgreement/ ending in its own name
 * and hands that route and a request body to the inherited Post or PostNullable. Each operation
 * comes as a pair: one without extras, and one taking an optional cancellation token and timeout
 * that are passed through unchanged. The class keeps no state of its own, since the HTTP client
 * factory and navigation manager go straight to the base class. It enforces no order between
 * calls, so the caller and the server decide how agreement and attestation steps are sequenced.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure.AzureSettings;

/// <summary>
/// Implements the same controller interface it passes to ProxyBase, so it can be used wherever that
/// interface is expected. A member added to the interface needs both overloads here, with a
/// matching route.
/// </summary>
public class CustomerAgreementProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
    ProxyBase<ICustomerAgreementController>(httpClientFactory, navigationManager), ICustomerAgreementController
{
    /// <summary>
    /// The body is an anonymous object whose property names copy the parameter names, so renaming a
    /// parameter also renames that property in the body.
    /// </summary>
    public async Task<CustomerAgreementModel> BindCustomerAgreement(int orgItemId, int packageId,
        CustomerAgreementModel model)
    {
        return await Post<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/BindCustomerAgreement",
            new { orgItemId, packageId, model });
    }

    /// <summary>
    /// Sends the same request as the overload above. A null token or timeout is simply forwarded to
    /// Post, which decides what it means.
    /// </summary>
    public async Task<CustomerAgreementModel> BindCustomerAgreement(int orgItemId, int packageId,
        CustomerAgreementModel model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/BindCustomerAgreement",
            new { orgItemId, packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike BindCustomerAgreement, model comes before packageId in both the parameter list and
    /// the body object, so callers using positional arguments must follow this order.
    /// </summary>
    public async Task<CustomerAgreementModel> SendCustomerAgreement(int orgItemId, CustomerAgreementModel model,
        int packageId)
    {
        return await Post<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/SendCustomerAgreement",
            new { orgItemId, model, packageId });
    }

    public async Task<CustomerAgreementModel> SendCustomerAgreement(int orgItemId, CustomerAgreementModel model,
        int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/SendCustomerAgreement",
            new { orgItemId, model, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses PostNullable and returns a nullable model, so callers must handle a null result instead
    /// of assuming a model always comes back.
    /// </summary>
    public async Task<CustomerAgreementModel?> ResetCustomerAgreement(int orgItemId, CustomerAgreementModel model,
        int packageId)
    {
        return await PostNullable<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/ResetCustomerAgreement",
            new { orgItemId, model, packageId });
    }

    public async Task<CustomerAgreementModel?> ResetCustomerAgreement(int orgItemId, CustomerAgreementModel model,
        int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<CustomerAgreementModel>("Organizations/Azure/AzureSettings/CustomerAgreement/ResetCustomerAgreement",
            new { orgItemId, model, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The acceptance id string is sent as the whole body rather than being wrapped in an object,
    /// unlike the agreement calls above.
    /// </summary>
    public async Task<CloudAgreementModelDto> GetMSCloudAgreement(string acceptanceId)
    {
        return await Post<CloudAgreementModelDto>("Organizations/Azure/AzureSettings/CustomerAgreement/GetMSCloudAgreement",
           acceptanceId);
    }
    public async Task<CloudAgreementModelDto> GetMSCloudAgreement(string acceptanceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CloudAgreementModelDto>("Organizations/Azure/AzureSettings/CustomerAgreement/GetMSCloudAgreement",
           acceptanceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Has the same shape as GetMSCloudAgreement, but it is keyed by a link code and posts to its
    /// own route.
    /// </summary>
    public async Task<CloudAgreementModelDto> GetMSCloudAgreementByCode(string linkCode)
    {
        return await Post<CloudAgreementModelDto>("Organizations/Azure/AzureSettings/CustomerAgreement/GetMSCloudAgreementByCode",
            linkCode);
    }

    public async Task<CloudAgreementModelDto> GetMSCloudAgreementByCode(string linkCode,CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CloudAgreementModelDto>("Organizations/Azure/AzureSettings/CustomerAgreement/GetMSCloudAgreementByCode",
            linkCode, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the non-generic Post and returns no value to the caller, so completion of the task is
    /// the only result.
    /// </summary>
    public async Task AcceptCloudAgreement(CloudAgreementAcceptanceDto accepatanceDto)
    {
        await Post("Organizations/Azure/AzureSettings/CustomerAgreement/AcceptCloudAgreement", accepatanceDto);
    }

    public async Task AcceptCloudAgreement(CloudAgreementAcceptanceDto accepatanceDto, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSettings/CustomerAgreement/AcceptCloudAgreement", accepatanceDto, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the Guid that Post yields. The status and finalize calls below take an acceptance id
    /// string or the acceptance DTO, not this Guid.
    /// </summary>
    public async Task<Guid> CreateEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto)
    {
        return await Post<Guid>("Organizations/Azure/AzureSettings/CustomerAgreement/CreateEnhancedAttestation",
            acceptanceDto);
    }

    public async Task<Guid> CreateEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<Guid>("Organizations/Azure/AzureSettings/CustomerAgreement/CreateEnhancedAttestation",
            acceptanceDto, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the status as a plain string that this proxy passes back without interpreting it.
    /// </summary>
    public async Task<string> GetEnhancedAttestationStatus(string acceptanceId)
    {
        return await Post<string>("Organizations/Azure/AzureSettings/CustomerAgreement/GetEnhancedAttestationStatus",
            acceptanceId);
    }

    public async Task<string> GetEnhancedAttestationStatus(string acceptanceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/Azure/AzureSettings/CustomerAgreement/GetEnhancedAttestationStatus",
            acceptanceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Like AcceptCloudAgreement, this sends the DTO and returns nothing to the caller.
    /// </summary>
    public async Task FinalizeEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto)
    {
        await Post("Organizations/Azure/AzureSettings/CustomerAgreement/FinalizeEnhancedAttestation", acceptanceDto);
    }

    public async Task FinalizeEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSettings/CustomerAgreement/FinalizeEnhancedAttestation", acceptanceDto, cancellationToken, timeout);
    }
}
