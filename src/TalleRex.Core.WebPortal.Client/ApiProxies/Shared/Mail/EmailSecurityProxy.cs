/*
 * Lets client code call IEmailSecurityController by posting to Shared/Mail/EmailSecurity routes
 * through ProxyBase. The operations fetch an auth ticket, read a default report frequency, switch
 * email security or journal email on or off for a list of user principal names, and list routes
 * for a package. Every operation has a plain overload and one that also forwards a nullable
 * cancellation token and timeout, and both of a pair post the same route and body.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared.Mail;

/// <summary>
/// Proxy class for the email security controller
/// </summary>
public class EmailSecurityProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IEmailSecurityController>(httpClientFactory, navigationManager), IEmailSecurityController
{
    /// <inheritdoc />
    public async Task<EmailSecurityResultUi> GetAuthTicket(int packageId, EmailSecurityAuthType type, string id)
    {
        // Here the ! is attached to the Task returned by Post, not to the awaited result, so it
        // only affects the compiler's view of the task, and the result is returned just as Post
        // gives it.
        return await this.Post<EmailSecurityResultUi>("Shared/Mail/EmailSecurity/GetAuthTicket",
            new { packageId, type, id })!;
    }

    /// <inheritdoc />
    public async Task<EmailSecurityResultUi> GetAuthTicket(int packageId, EmailSecurityAuthType type, string id,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<EmailSecurityResultUi>("Shared/Mail/EmailSecurity/GetAuthTicket",
            new { packageId, type, id }, cancellationToken, timeout)!;
    }

    /// <inheritdoc />
    public async Task<EmailSecurityRecipientProtectionReportFrequencyEnumUi> GetDefaultEmailSecurityRecipientProtectionReportFrequency(
        int itemId, int packageId)
    {
        // The type argument is the enum type itself, so the awaited value is that enum rather than
        // a wrapper object.
        return await this.Post<EmailSecurityRecipientProtectionReportFrequencyEnumUi>("Shared/Mail/EmailSecurity/GetDefaultEmailSecurityRecipientProtectionReportFrequency",
            new { itemId, packageId })!;
    }

    /// <inheritdoc />
    public async Task<EmailSecurityRecipientProtectionReportFrequencyEnumUi>
        GetDefaultEmailSecurityRecipientProtectionReportFrequency(
            int itemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // The ! on cancellationToken has no runtime effect, so a null token is forwarded as it is.
        return await this.Post<EmailSecurityRecipientProtectionReportFrequencyEnumUi>("Shared/Mail/EmailSecurity/GetDefaultEmailSecurityRecipientProtectionReportFrequency", 
            new { itemId, packageId }, cancellationToken!, timeout)!;
    }

    /// <inheritdoc />
    public async Task SetEmailSecurityForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, bool restoreDailyJournalEmailState)
    {
        // One call covers every name in userPrincipalNames, and the array, enabled and
        // restoreDailyJournalEmailState travel together in one body object under their parameter
        // names.
        await Post("Shared/Mail/EmailSecurity/SetEmailSecurityForMultipleUsers",
            new { orgItemId, userPrincipalNames,  enabled, restoreDailyJournalEmailState });
    }

    /// <inheritdoc />
    public async Task SetEmailSecurityForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, bool restoreDailyJournalEmailState, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Shared/Mail/EmailSecurity/SetEmailSecurityForMultipleUsers",
            new { orgItemId, userPrincipalNames,  enabled, restoreDailyJournalEmailState }, cancellationToken!, timeout);
    }

    /// <inheritdoc />
    public async Task SetDailyJournalEmailForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, EmailSecurityRecipientProtectionReportFrequencyEnumUi frequencyUi)
    {
        // The frequency goes into the body as frequencyUi, the parameter's name, alongside the
        // same orgItemId, names and enabled flag.
        await Post("Shared/Mail/EmailSecurity/SetDailyJournalEmailForMultipleUsers",
            new { orgItemId, userPrincipalNames,  enabled, frequencyUi });
    }

    /// <inheritdoc />
    public async Task SetDailyJournalEmailForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, EmailSecurityRecipientProtectionReportFrequencyEnumUi frequencyUi, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Shared/Mail/EmailSecurity/SetDailyJournalEmailForMultipleUsers",
            new { orgItemId, userPrincipalNames,  enabled, frequencyUi }, cancellationToken!, timeout);
    }

    /// <inheritdoc />
    public async Task<IReadOnlyCollection<EmailSecurityRouteInfo>> GetEmailSecurityRoutesByPackageId(int packageId)
    {
        // The packageId integer alone is the body, and the result is typed as a read-only
        // collection of EmailSecurityRouteInfo.
        return await this.Post<IReadOnlyCollection<EmailSecurityRouteInfo>>("Shared/Mail/EmailSecurity/GetEmailSecurityRoutesByPackageId",
            packageId)!;
    }

    /// <inheritdoc />
    public async Task<IReadOnlyCollection<EmailSecurityRouteInfo>> GetEmailSecurityRoutesByPackageId(int packageId,
                CancellationToken? cancellationToken, TimeSpan? timeout)
{
        return await this.Post<IReadOnlyCollection<EmailSecurityRouteInfo>>("Shared/Mail/EmailSecurity/GetEmailSecurityRoutesByPackageId",
            packageId, cancellationToken, timeout)!;
    }
}
