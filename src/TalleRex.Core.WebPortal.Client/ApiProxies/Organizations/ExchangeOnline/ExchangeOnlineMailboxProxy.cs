/*
 * Forwards Exchange Online mailbox operations from client code to server routes through the Post
 * and PostNullable helpers of ProxyBase. This lets callers program against
 * IExchangeOnlineMailboxController without building requests themselves. Each method makes its
 * route string by appending its own name, taken with nameof, to the shared Route prefix. It sends
 * its arguments either as one bare value or wrapped in an anonymous object whose member names are
 * the parameter names. Every operation comes in two overloads: a short one, and one that also
 * hands a nullable cancellation token and timeout to the same helper. The class keeps no state of
 * its own beyond what its constructor passes to the base.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline;

/// <summary>
/// The factory and navigation manager from the primary constructor go straight to ProxyBase, and
/// nothing here stores them. The class implements the same interface that parameterises its base,
/// so each interface member needs a matching forwarding method in this class.
/// </summary>
public class ExchangeOnlineMailboxProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IExchangeOnlineMailboxController>(httpClientFactory, navigationManager),
        IExchangeOnlineMailboxController
{
    /// <summary>
    /// Shared prefix for every route in this class. The trailing slash lets each method append
    /// nameof(method) with no separator, giving for example
    /// "Organizations/ExchangeOnline/ExchangeOnlineMailbox/GetMailboxUsage". Editing this constant
    /// moves all operations at once.
    /// </summary>
    private const string Route = "Organizations/ExchangeOnline/ExchangeOnlineMailbox/";

    /// <summary>
    /// nameof on the method group yields "GetExchangeOnlineMailboxesPaged" for either overload, so
    /// both overloads hit one route. The payload members are named filter and packageId because
    /// anonymous types take their member names from the identifiers used, so renaming a parameter
    /// silently renames the payload member too.
    /// </summary>
    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged(EOMailboxTablePagedFilter filter, int packageId)
        => await Post<EOMailboxRow[]>(Route + nameof(GetExchangeOnlineMailboxesPaged), new
        {
            filter,
            packageId
        });
    
    /// <summary>
    /// Same route and payload as the short overload. The nullable token and timeout are passed on
    /// untouched, so a null here reaches the helper as null rather than as a default chosen by this
    /// class.
    /// </summary>
    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged(EOMailboxTablePagedFilter filter, int packageId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<EOMailboxRow[]>(Route + nameof(GetExchangeOnlineMailboxesPaged), new
        {
            filter,
            packageId
        }, cancellationToken, timeout);

    /// <summary>
    /// The awaited Post&lt;bool&gt; result is returned as is. The three arguments travel together
    /// as members orgItemId, packageId and emailAddress of one anonymous object.
    /// </summary>
    public async Task<bool> MailboxEmailSecurityEnabled(int orgItemId, int packageId, string emailAddress)
        => await Post<bool>(Route + nameof(MailboxEmailSecurityEnabled), new
        {
            orgItemId,
            packageId,
            emailAddress
        });
    
    /// <summary>
    /// Identical payload to the short form, plus the caller's token and timeout handed to
    /// Post&lt;bool&gt; unchanged.
    /// </summary>
    public async Task<bool> MailboxEmailSecurityEnabled(int orgItemId, int packageId, string emailAddress, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>(Route + nameof(MailboxEmailSecurityEnabled), new
        {
            orgItemId,
            packageId,
            emailAddress
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends exactly the same payload shape as MailboxEmailSecurityEnabled, so the route name built
    /// from nameof is the only thing that tells the two checks apart.
    /// </summary>
    public async Task<bool> MailboxDailyJournalEmailEnabled(int orgItemId, int packageId, string emailAddress)
        => await Post<bool>(Route + nameof(MailboxDailyJournalEmailEnabled), new
        {
            orgItemId,
            packageId,
            emailAddress
        });
    
    /// <summary>
    /// Token and timeout variant; the route and the three payload members match the short overload.
    /// </summary>
    public async Task<bool> MailboxDailyJournalEmailEnabled(int orgItemId, int packageId, string emailAddress, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>(Route + nameof(MailboxDailyJournalEmailEnabled), new
        {
            orgItemId,
            packageId,
            emailAddress
        }, cancellationToken, timeout);

    /// <summary>
    /// Here packageId is posted as a bare int rather than wrapped in an object, unlike most
    /// operations in this class. Wrapping it in new { packageId } would change the payload shape
    /// the route receives.
    /// </summary>
    public async Task<EOMailboxActionTypes[]> GetExchangeOnlineMailboxActions(int packageId)
        => await Post<EOMailboxActionTypes[]>(Route + nameof(GetExchangeOnlineMailboxActions), packageId);
    
    /// <summary>
    /// Keeps the bare packageId body of the short form and only adds the token and timeout.
    /// </summary>
    public async Task<EOMailboxActionTypes[]> GetExchangeOnlineMailboxActions(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EOMailboxActionTypes[]>(Route + nameof(GetExchangeOnlineMailboxActions), packageId, cancellationToken, timeout);

    /// <summary>
    /// accountIds goes as one array, so a single call covers many accounts. An empty or null array
    /// is forwarded with no check here. The method returns a plain Task, so an exception from the
    /// awaited Post surfaces to the caller at the await.
    /// </summary>
    public async Task EnableArchiveForMultipleMailboxes(int orgItemId, int[] accountIds, bool enableAutoExpandingArchive)
        => await Post(Route + nameof(EnableArchiveForMultipleMailboxes), new
        {
            orgItemId,
            accountIds,
            enableAutoExpandingArchive
        });
    
    /// <summary>
    /// Same array payload and route as the short form; only the cancellation token and timeout are
    /// added.
    /// </summary>
    public async Task EnableArchiveForMultipleMailboxes(int orgItemId, int[] accountIds, bool enableAutoExpandingArchive, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(EnableArchiveForMultipleMailboxes), new
        {
            orgItemId,
            accountIds,
            enableAutoExpandingArchive
        }, cancellationToken, timeout);

    /// <summary>
    /// Identifies the account by userPrincipalName rather than by an account id, and sends a single
    /// emailSignatureId.
    /// </summary>
    public async Task SetMailBoxSignatureByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId)
        => await Post(Route + nameof(SetMailBoxSignatureByAccountName), new
        {
            orgItemId,
            userPrincipalName,
            emailSignatureId
        });
    
    /// <summary>
    /// Forwards the same three members as the short form, together with the caller's token and
    /// timeout.
    /// </summary>
    public async Task SetMailBoxSignatureByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SetMailBoxSignatureByAccountName), new
        {
            orgItemId,
            userPrincipalName,
            emailSignatureId
        }, cancellationToken, timeout);

    /// <summary>
    /// Differs from SetMailBoxSignatureByAccountName only by the extra replySignatureId member and
    /// by its route. The mixed casing of MailBox is copied verbatim into the route through nameof,
    /// so changing the method's casing changes the route string.
    /// </summary>
    public async Task SetMailBoxSignaturesByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId, int replySignatureId)
        => await Post(Route + nameof(SetMailBoxSignaturesByAccountName), new
        {
            orgItemId,
            userPrincipalName,
            emailSignatureId,
            replySignatureId
        });
    
    /// <summary>
    /// Sends the four-member payload of the short overload and passes the token and timeout
    /// through.
    /// </summary>
    public async Task SetMailBoxSignaturesByAccountName(int orgItemId, string userPrincipalName, int emailSignatureId, int replySignatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SetMailBoxSignaturesByAccountName), new
        {
            orgItemId,
            userPrincipalName,
            emailSignatureId,
            replySignatureId
        }, cancellationToken, timeout);

    /// <summary>
    /// Another bare packageId body. The result is deserialised as an ExchangeAccountType array by
    /// Post.
    /// </summary>
    public async Task<ExchangeAccountType[]> GetExchangeOnlineMailboxTypes(int packageId)
        => await Post<ExchangeAccountType[]>(Route + nameof(GetExchangeOnlineMailboxTypes), packageId);
    
    /// <summary>
    /// Bare packageId again, with the token and timeout added for the helper.
    /// </summary>
    public async Task<ExchangeAccountType[]> GetExchangeOnlineMailboxTypes(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountType[]>(Route + nameof(GetExchangeOnlineMailboxTypes), packageId, cancellationToken, timeout);

    /// <summary>
    /// Takes the same argument list as SetExtraOptionsForMultipleUsers and builds the same payload
    /// shape. The route name is the only difference between the two calls.
    /// </summary>
    public async Task SetMailboxTypeForMultipleUsers(int orgItemId, ExchangeAccountType accountType,
        ConvertMailboxOptions convertOptions)
        => await Post(Route + nameof(SetMailboxTypeForMultipleUsers), new
        {
            orgItemId,
            accountType,
            convertOptions
        });
    
    /// <summary>
    /// Same orgItemId, accountType and convertOptions members as the short form, plus the token and
    /// timeout.
    /// </summary>
    public async Task SetMailboxTypeForMultipleUsers(int orgItemId, ExchangeAccountType accountType,
        ConvertMailboxOptions convertOptions, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SetMailboxTypeForMultipleUsers), new
        {
            orgItemId,
            accountType,
            convertOptions
        }, cancellationToken, timeout);

    /// <summary>
    /// Payload is identical to SetMailboxTypeForMultipleUsers, so choosing the right method is what
    /// picks the server route.
    /// </summary>
    public async Task SetExtraOptionsForMultipleUsers(int orgItemId, ExchangeAccountType accountType, ConvertMailboxOptions convertOptions)
        => await Post(Route + nameof(SetExtraOptionsForMultipleUsers), new
        {
            orgItemId,
            accountType,
            convertOptions
        });
    
    /// <summary>
    /// Token and timeout variant of the call above; the payload is unchanged.
    /// </summary>
    public async Task SetExtraOptionsForMultipleUsers(int orgItemId, ExchangeAccountType accountType, ConvertMailboxOptions convertOptions, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SetExtraOptionsForMultipleUsers), new
        {
            orgItemId,
            accountType,
            convertOptions
        }, cancellationToken, timeout);

    /// <summary>
    /// The archiving flag is forwarded unchanged next to orgItemId, so one route receives both
    /// values in a single object.
    /// </summary>
    public async Task<ExchangeMailboxPlanUi[]> GetExchangeMailboxPlans(int orgItemId, bool archiving)
        => await Post<ExchangeMailboxPlanUi[]>(Route + nameof(GetExchangeMailboxPlans), new
        {
            orgItemId,
            archiving
        });
    
    /// <summary>
    /// Same two-member payload as the short form, with the token and timeout handed on.
    /// </summary>
    public async Task<ExchangeMailboxPlanUi[]> GetExchangeMailboxPlans(int orgItemId, bool archiving, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeMailboxPlanUi[]>(Route + nameof(GetExchangeMailboxPlans), new
        {
            orgItemId,
            archiving
        }, cancellationToken, timeout);

    /// <summary>
    /// One of two operations in this class routed through PostNullable instead of Post, while the
    /// declared return type is still the non-nullable ExchangeMailboxPlanUi. Replacing the helper
    /// with Post would hand the response to a different base method without any change showing in
    /// the signature.
    /// </summary>
    public async Task<ExchangeMailboxPlanUi> GetExchangeMailboxPlan(int orgItemId, int planId)
        => await PostNullable<ExchangeMailboxPlanUi>(Route + nameof(GetExchangeMailboxPlan), new
        {
            orgItemId,
            planId
        });
    
    /// <summary>
    /// Also uses PostNullable, keeping the short form's handling and adding the token and timeout.
    /// </summary>
    public async Task<ExchangeMailboxPlanUi> GetExchangeMailboxPlan(int orgItemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<ExchangeMailboxPlanUi>(Route + nameof(GetExchangeMailboxPlan), new
        {
            orgItemId,
            planId
        }, cancellationToken, timeout);

    /// <summary>
    /// The other PostNullable call. The string return type gives callers no nullable hint, so the
    /// base helper's behaviour decides what an absent signature name looks like.
    /// </summary>
    public async Task<string> GetMailboxSignatureName(int orgItemId, int accountId)
        => await PostNullable<string>(Route + nameof(GetMailboxSignatureName), new
        {
            orgItemId,
            accountId
        });
    
    /// <summary>
    /// PostNullable with the same orgItemId and accountId payload as the short form, plus the token
    /// and timeout.
    /// </summary>
    public async Task<string> GetMailboxSignatureName(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<string>(Route + nameof(GetMailboxSignatureName), new
        {
            orgItemId,
            accountId
        }, cancellationToken, timeout);

    /// <summary>
    /// Identifies the mailbox both by accountId and by mailboxName, alongside orgItemId and
    /// packageId. SaveMailboxFeatures sends these same four members plus model, so a read followed
    /// by a save uses matching payloads.
    /// </summary>
    public async Task<ExchangeOnlineMailBoxFeaturesUi> GetMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName)
        => await Post<ExchangeOnlineMailBoxFeaturesUi>(Route + nameof(GetMailboxFeatures), new
        {
            orgItemId,
            packageId,
            accountId,
            mailboxName
        });
    
    /// <summary>
    /// Four-member payload as in the short form, with the token and timeout passed through.
    /// </summary>
    public async Task<ExchangeOnlineMailBoxFeaturesUi> GetMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeOnlineMailBoxFeaturesUi>(Route + nameof(GetMailboxFeatures), new
        {
            orgItemId,
            packageId,
            accountId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Posts orgItemId and accountId and returns the ExchangeAccountUi that Post deserialises.
    /// </summary>
    public async Task<ExchangeAccountUi> GetAccountByIdWithOnlineTypes(int orgItemId, int accountId)
        => await Post<ExchangeAccountUi>(Route + nameof(GetAccountByIdWithOnlineTypes), new
        {
            orgItemId,
            accountId
        });
    
    /// <summary>
    /// Same payload as the short form; adds the token and timeout.
    /// </summary>
    public async Task<ExchangeAccountUi> GetAccountByIdWithOnlineTypes(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountUi>(Route + nameof(GetAccountByIdWithOnlineTypes), new
        {
            orgItemId,
            accountId
        }, cancellationToken, timeout);

    /// <summary>
    /// ExchangeOnlineMailboxRuleRemoveFromAll below builds exactly this payload (mailboxRuleId,
    /// orgItemId, isExchangeGlobalRule), so only the route separates applying a rule from removing
    /// it.
    /// </summary>
    public async Task ExchangeOnlineMailboxRuleApplyToAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule)
        => await Post(Route + nameof(ExchangeOnlineMailboxRuleApplyToAll), new
        {
            mailboxRuleId,
            orgItemId,
            isExchangeGlobalRule
        });
    
    /// <summary>
    /// Apply-to-all with the caller's token and timeout; the payload is unchanged.
    /// </summary>
    public async Task ExchangeOnlineMailboxRuleApplyToAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(ExchangeOnlineMailboxRuleApplyToAll), new
        {
            mailboxRuleId,
            orgItemId,
            isExchangeGlobalRule
        }, cancellationToken, timeout);

    /// <summary>
    /// Mirror of ExchangeOnlineMailboxRuleApplyToAll with the same three members. Calling the wrong
    /// one of the pair is not caught here.
    /// </summary>
    public async Task ExchangeOnlineMailboxRuleRemoveFromAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule)
        => await Post(Route + nameof(ExchangeOnlineMailboxRuleRemoveFromAll), new
        {
            mailboxRuleId,
            orgItemId,
            isExchangeGlobalRule
        });
    
    /// <summary>
    /// Remove-from-all variant carrying the token and timeout.
    /// </summary>
    public async Task ExchangeOnlineMailboxRuleRemoveFromAll(int mailboxRuleId, int orgItemId, bool isExchangeGlobalRule, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(ExchangeOnlineMailboxRuleRemoveFromAll), new
        {
            mailboxRuleId,
            orgItemId,
            isExchangeGlobalRule
        }, cancellationToken, timeout);

    /// <summary>
    /// This operation needs no arguments, but every helper call in this class passes a payload, so
    /// it sends an empty anonymous object. The count comes back as the int result.
    /// </summary>
    public async Task<int> GetExchangeMailboxGlobalRulesCount()
        => await Post<int>(Route + nameof(GetExchangeMailboxGlobalRulesCount), new { });
    
    /// <summary>
    /// Still posts new { }, now with the token and timeout.
    /// </summary>
    public async Task<int> GetExchangeMailboxGlobalRulesCount(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>(Route + nameof(GetExchangeMailboxGlobalRulesCount), new { }, cancellationToken, timeout);

    /// <summary>
    /// accountId is sent as a bare int with no orgItemId, unlike most mailbox reads here.
    /// </summary>
    public async Task<ExchangeOnlineMailboxRuleInstanceUi[]> GetExchangeOnlineMailboxAssociatedRules(int accountId)
        => await Post<ExchangeOnlineMailboxRuleInstanceUi[]>(Route + nameof(GetExchangeOnlineMailboxAssociatedRules), accountId);
    
    /// <summary>
    /// Bare accountId body plus the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxRuleInstanceUi[]> GetExchangeOnlineMailboxAssociatedRules(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeOnlineMailboxRuleInstanceUi[]>(Route + nameof(GetExchangeOnlineMailboxAssociatedRules), accountId, cancellationToken, timeout);

    /// <summary>
    /// Returns an array of address models. SaveMailBoxAddresses posts such an array back under the
    /// member name model.
    /// </summary>
    public async Task<ExchangeOnlineEmailAddressUi[]> GetMailboxEmailAddress(int orgItemId, string mailboxName)
        => await Post<ExchangeOnlineEmailAddressUi[]>(Route + nameof(GetMailboxEmailAddress), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Same orgItemId and mailboxName payload, with the token and timeout added.
    /// </summary>
    public async Task<ExchangeOnlineEmailAddressUi[]> GetMailboxEmailAddress(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeOnlineEmailAddressUi[]>(Route + nameof(GetMailboxEmailAddress), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns the bool from Post for the given orgItemId and accountId pair.
    /// </summary>
    public async Task<bool> IsOnPremiseSyncEnabled(int orgItemId, int accountId) 
        => await Post<bool>(Route + nameof(IsOnPremiseSyncEnabled), new
        {
            orgItemId,
            accountId
        });
    
    /// <summary>
    /// Same two-member payload, passing the token and timeout on.
    /// </summary>
    public async Task<bool> IsOnPremiseSyncEnabled(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<bool>(Route + nameof(IsOnPremiseSyncEnabled), new
        {
            orgItemId,
            accountId
        }, cancellationToken, timeout);

    /// <summary>
    /// The whole model array goes in one call, next to both accountId and mailboxName. Nothing here
    /// filters or validates the entries before sending them.
    /// </summary>
    public async Task SaveMailBoxAddresses(int orgItemId, int accountId, string mailboxName, ExchangeOnlineEmailAddressUi[] model)
        => await Post(Route + nameof(SaveMailBoxAddresses), new
        {
            orgItemId,
            accountId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Four-member payload as in the short form, plus the token and timeout.
    /// </summary>
    public async Task SaveMailBoxAddresses(int orgItemId, int accountId, string mailboxName, ExchangeOnlineEmailAddressUi[] model, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SaveMailBoxAddresses), new
        {
            orgItemId,
            accountId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Despite the plural in its name, this takes a single ExchangeOnlineEmailAddressUi, sent under
    /// the member name model, and returns one bool.
    /// </summary>
    public async Task<bool> CheckEmailAddressesAvailability(int orgItemId, ExchangeOnlineEmailAddressUi model) 
        => await Post<bool>(Route + nameof(CheckEmailAddressesAvailability), new
        {
            orgItemId,
            model
        });
    
    /// <summary>
    /// Single model plus orgItemId, forwarded with the caller's token and timeout.
    /// </summary>
    public async Task<bool> CheckEmailAddressesAvailability(int orgItemId, ExchangeOnlineEmailAddressUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<bool>(Route + nameof(CheckEmailAddressesAvailability), new
        {
            orgItemId,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends the same four identifying members as GetMailboxFeatures, with the edited features
    /// object added as model.
    /// </summary>
    public async Task SaveMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName, ExchangeOnlineMailBoxFeaturesUi model)
        => await Post(Route + nameof(SaveMailboxFeatures), new
        {
            orgItemId,
            packageId,
            accountId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Five-member payload, with the token and timeout handed to Post.
    /// </summary>
    public async Task SaveMailboxFeatures(int orgItemId, int packageId, int accountId, string mailboxName, ExchangeOnlineMailBoxFeaturesUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SaveMailboxFeatures), new
        {
            orgItemId,
            packageId,
            accountId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Reads the organization model for a mailbox named by mailboxName; SaveMailboxOrganization
    /// sends the same pair plus model.
    /// </summary>
    public async Task<ExchangeOnlineMailboxOrganizationUi> GetMailboxOrganization(int orgItemId, string mailboxName)
        => await Post<ExchangeOnlineMailboxOrganizationUi>(Route + nameof(GetMailboxOrganization), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Same payload as the short form, with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxOrganizationUi> GetMailboxOrganization(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeOnlineMailboxOrganizationUi>(Route + nameof(GetMailboxOrganization), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Saves by mailboxName rather than accountId, so the name string must match what the read call
    /// used.
    /// </summary>
    public async Task SaveMailboxOrganization(int orgItemId, string mailboxName, ExchangeOnlineMailboxOrganizationUi model)
        => await Post(Route + nameof(SaveMailboxOrganization), new
        {
            orgItemId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Token and timeout variant of the organization save.
    /// </summary>
    public async Task SaveMailboxOrganization(int orgItemId, string mailboxName, ExchangeOnlineMailboxOrganizationUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post(Route + nameof(SaveMailboxOrganization), new
        {
            orgItemId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns the mail flow model for orgItemId and mailboxName.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMailFlowUi> GetMailboxMailFlow(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxMailFlowUi>(Route + nameof(GetMailboxMailFlow), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Same read payload, with the token and timeout forwarded.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMailFlowUi> GetMailboxMailFlow(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxMailFlowUi>(Route + nameof(GetMailboxMailFlow), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// enableForwarding travels as its own member beside model, so the flag and the model reach the
    /// route as separate values.
    /// </summary>
    public async Task SetMailboxMailFlow(int orgItemId, string mailboxName, bool enableForwarding, ExchangeOnlineMailboxMailFlowUi model) 
        => await Post(Route + nameof(SetMailboxMailFlow), new
        {
            orgItemId,
            mailboxName,
            enableForwarding,
            model
        });
    
    /// <summary>
    /// Carries all four members of the short form plus the token and timeout.
    /// </summary>
    public async Task SetMailboxMailFlow(int orgItemId, string mailboxName, bool enableForwarding, ExchangeOnlineMailboxMailFlowUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(SetMailboxMailFlow), new
        {
            orgItemId,
            mailboxName,
            enableForwarding,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// The options object is posted whole beside orgItemId. Any filtering it describes is not
    /// applied here.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetAccounts(int orgItemId, ExchangeOnlineAccountOptions options) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetAccounts), new
        {
            orgItemId,
            options
        });
    
    /// <summary>
    /// Same payload, adding the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetAccounts(int orgItemId, ExchangeOnlineAccountOptions options, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetAccounts), new
        {
            orgItemId,
            options
        }, cancellationToken, timeout);

    /// <summary>
    /// Reads out-of-office settings keyed by orgItemId and mailboxName.
    /// </summary>
    public async Task<ExchangeOnlineOutOfOfficeUi> GetMailboxOofSettings(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineOutOfOfficeUi>(Route + nameof(GetMailboxOofSettings), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Same two-member payload with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineOutOfOfficeUi> GetMailboxOofSettings(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineOutOfOfficeUi>(Route + nameof(GetMailboxOofSettings), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends the settings model back under the member name model, keyed like the read.
    /// </summary>
    public async Task SetMailboxOofSettings(int orgItemId, string mailboxName, ExchangeOnlineOutOfOfficeUi model) 
        => await Post(Route + nameof(SetMailboxOofSettings), new
        {
            orgItemId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Out-of-office save with the caller's token and timeout.
    /// </summary>
    public async Task SetMailboxOofSettings(int orgItemId, string mailboxName, ExchangeOnlineOutOfOfficeUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(SetMailboxOofSettings), new
        {
            orgItemId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Plain usage read; GetMailboxUsageWithUsingOwnRunSpace sends the identical payload to a
    /// different route.
    /// </summary>
    public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsage(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxUsageUi>(Route + nameof(GetMailboxUsage), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Same payload as the short form, plus the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsage(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxUsageUi>(Route + nameof(GetMailboxUsage), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Its name ends in MailTip while the matching save is SaveExchangeOnlineMailboxTip. Both names
    /// go into their routes verbatim through nameof.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMailTipsUi> GetExchangeOnlineMailboxMailTip(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxMailTipsUi>(Route + nameof(GetExchangeOnlineMailboxMailTip), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Mail tip read with the token and timeout added.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMailTipsUi> GetExchangeOnlineMailboxMailTip(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxMailTipsUi>(Route + nameof(GetExchangeOnlineMailboxMailTip), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Posts the mail tips model keyed by orgItemId and mailboxName.
    /// </summary>
    public async Task SaveExchangeOnlineMailboxTip(int orgItemId, string mailboxName, ExchangeOnlineMailboxMailTipsUi model) 
        => await Post(Route + nameof(SaveExchangeOnlineMailboxTip), new
        {
            orgItemId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Same save payload, forwarding the token and timeout.
    /// </summary>
    public async Task SaveExchangeOnlineMailboxTip(int orgItemId, string mailboxName, ExchangeOnlineMailboxMailTipsUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(SaveExchangeOnlineMailboxTip), new
        {
            orgItemId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns the delegation model for the named mailbox.
    /// </summary>
    public async Task<ExchangeOnlineMailboxDelegationUi> GetMailboxDelegation(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxDelegationUi>(Route + nameof(GetMailboxDelegation), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Delegation read with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxDelegationUi> GetMailboxDelegation(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxDelegationUi>(Route + nameof(GetMailboxDelegation), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Saves delegation under the same two keys used by the read.
    /// </summary>
    public async Task SaveMailboxDelegation(int orgItemId, string mailboxName, ExchangeOnlineMailboxDelegationUi model) 
        => await Post(Route + nameof(SaveMailboxDelegation), new
        {
            orgItemId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Delegation save, adding the token and timeout.
    /// </summary>
    public async Task SaveMailboxDelegation(int orgItemId, string mailboxName, ExchangeOnlineMailboxDelegationUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(SaveMailboxDelegation), new
        {
            orgItemId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns the group-membership model; SaveMailboxMemberOf posts it back.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMemberOfUi> GetMailboxMemberOf(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxMemberOfUi>(Route + nameof(GetMailboxMemberOf), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Membership read plus the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxMemberOfUi> GetMailboxMemberOf(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxMemberOfUi>(Route + nameof(GetMailboxMemberOf), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// Filter, sort and paging arguments are passed through as is; for example startRow 20 and
    /// maximumRows 10 are sent as exactly those numbers. No validation or clamping happens here, so
    /// zero, negative or null values reach the route unchanged.
    /// </summary>
    public async Task<ExchangeOnlineDistributionGroupTableItemUi[]> GetExchangeOnlineDistributionGroups(int orgItemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) 
        => await Post<ExchangeOnlineDistributionGroupTableItemUi[]>(Route + nameof(GetExchangeOnlineDistributionGroups), new
        {
            orgItemId,
            filterColumn,
            filterValue,
            sortColumn,
            startRow,
            maximumRows
        });
    
    /// <summary>
    /// All six members as in the short form, together with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineDistributionGroupTableItemUi[]> GetExchangeOnlineDistributionGroups(int orgItemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineDistributionGroupTableItemUi[]>(Route + nameof(GetExchangeOnlineDistributionGroups), new
        {
            orgItemId,
            filterColumn,
            filterValue,
            sortColumn,
            startRow,
            maximumRows
        }, cancellationToken, timeout);

    /// <summary>
    /// Posts the membership model keyed by orgItemId and mailboxName.
    /// </summary>
    public async Task SaveMailboxMemberOf(int orgItemId, string mailboxName, ExchangeOnlineMailboxMemberOfUi model) 
        => await Post(Route + nameof(SaveMailboxMemberOf), new
        {
            orgItemId,
            mailboxName,
            model
        });
    
    /// <summary>
    /// Membership save with the token and timeout.
    /// </summary>
    public async Task SaveMailboxMemberOf(int orgItemId, string mailboxName, ExchangeOnlineMailboxMemberOfUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(SaveMailboxMemberOf), new
        {
            orgItemId,
            mailboxName,
            model
        }, cancellationToken, timeout);

    /// <summary>
    /// Lists devices for the named mailbox as an array.
    /// </summary>
    public async Task<ExchangeOnlineMobileDeviceUi[]> GetMobileDevices(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMobileDeviceUi[]>(Route + nameof(GetMobileDevices), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Device list read, adding the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMobileDeviceUi[]> GetMobileDevices(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMobileDeviceUi[]>(Route + nameof(GetMobileDevices), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// The device goes under the member name id, while GetMobileDevice, WipeDataFromDevice and
    /// CancelRemoteWipeRequest send deviceId. Because the payload key follows the parameter name,
    /// renaming this parameter changes what the route receives.
    /// </summary>
    public async Task RemoveDevice(int orgItemId, string id) 
        => await Post(Route + nameof(RemoveDevice), new
        {
            orgItemId,
            id
        });
    
    /// <summary>
    /// Keeps the id member of the short form and adds the token and timeout.
    /// </summary>
    public async Task RemoveDevice(int orgItemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(RemoveDevice), new
        {
            orgItemId,
            id
        }, cancellationToken, timeout);

    /// <summary>
    /// Reads a single device by deviceId within orgItemId.
    /// </summary>
    public async Task<ExchangeOnlineMobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId) 
        => await Post<ExchangeOnlineMobileDeviceUi>(Route + nameof(GetMobileDevice), new
        {
            orgItemId,
            deviceId
        });
    
    /// <summary>
    /// Single-device read with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMobileDeviceUi>(Route + nameof(GetMobileDevice), new
        {
            orgItemId,
            deviceId
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends only orgItemId and deviceId. No confirmation step exists in this method; the request
    /// goes out as soon as it is awaited.
    /// </summary>
    public async Task WipeDataFromDevice(int orgItemId, string deviceId) 
        => await Post(Route + nameof(WipeDataFromDevice), new
        {
            orgItemId,
            deviceId
        });
    
    /// <summary>
    /// Wipe request with the caller's token and timeout. A cancelled token affects only how the
    /// helper waits, as far as this code shows.
    /// </summary>
    public async Task WipeDataFromDevice(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(WipeDataFromDevice), new
        {
            orgItemId,
            deviceId
        }, cancellationToken, timeout);

    /// <summary>
    /// Uses the same payload shape as WipeDataFromDevice, so only the route distinguishes
    /// cancelling from starting.
    /// </summary>
    public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId) 
        => await Post(Route + nameof(CancelRemoteWipeRequest), new
        {
            orgItemId,
            deviceId
        });
    
    /// <summary>
    /// Cancel request with the token and timeout.
    /// </summary>
    public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(CancelRemoteWipeRequest), new
        {
            orgItemId,
            deviceId
        }, cancellationToken, timeout);

    /// <summary>
    /// Posts orgItemId and a name string, with no return value beyond task completion.
    /// </summary>
    public async Task StartManagedAssistant(int orgItemId, string name) 
        => await Post(Route + nameof(StartManagedAssistant), new
        {
            orgItemId,
            name
        });
    
    /// <summary>
    /// Same payload, adding the token and timeout.
    /// </summary>
    public async Task StartManagedAssistant(int orgItemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(StartManagedAssistant), new
        {
            orgItemId,
            name
        }, cancellationToken, timeout);

    /// <summary>
    /// Same payload and result type as GetMailboxUsage; only the route string differs.
    /// </summary>
    public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsageWithUsingOwnRunSpace(int orgItemId, string mailboxName) 
        => await Post<ExchangeOnlineMailboxUsageUi>(Route + nameof(GetMailboxUsageWithUsingOwnRunSpace), new
        {
            orgItemId,
            mailboxName
        });
    
    /// <summary>
    /// Variant of the call above with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineMailboxUsageUi> GetMailboxUsageWithUsingOwnRunSpace(int orgItemId, string mailboxName, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineMailboxUsageUi>(Route + nameof(GetMailboxUsageWithUsingOwnRunSpace), new
        {
            orgItemId,
            mailboxName
        }, cancellationToken, timeout);

    /// <summary>
    /// The settings object and the updateAccountsWithoutDisclaimer flag go together in one payload
    /// with orgItemId.
    /// </summary>
    public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer) 
        => await Post(Route + nameof(UpdateOrganizationDisclaimerSettings), new
        {
            orgItemId,
            settings,
            updateAccountsWithoutDisclaimer
        });
    
    /// <summary>
    /// Three-member payload plus the token and timeout.
    /// </summary>
    public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(UpdateOrganizationDisclaimerSettings), new
        {
            orgItemId,
            settings,
            updateAccountsWithoutDisclaimer
        }, cancellationToken, timeout);

    /// <summary>
    /// The model is posted bare, with no orgItemId wrapper, so any organization reference must
    /// already be inside it.
    /// </summary>
    public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model) 
        => await Post(Route + nameof(UpdateDisclaimerUsers), model);
    
    /// <summary>
    /// Bare model body with the token and timeout.
    /// </summary>
    public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post(Route + nameof(UpdateDisclaimerUsers), model, cancellationToken, timeout);

    /// <summary>
    /// orgItemId is sent bare, unlike GetExchangeOnlineMailboxesPaged, which wraps a filter and
    /// packageId.
    /// </summary>
    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId) 
        => await Post<EOMailboxRow[]>(Route + nameof(GetExchangeOnlineMailboxes), orgItemId);
    
    /// <summary>
    /// Bare orgItemId plus the token and timeout.
    /// </summary>
    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<EOMailboxRow[]>(Route + nameof(GetExchangeOnlineMailboxes), orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Uses itemId rather than orgItemId as the payload member. The four methods below share this
    /// shape and differ only by route. The caller's mailboxes array is sent in full alongside
    /// mailboxName.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendOfBehalfUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxSendOfBehalfUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        });
    
    /// <summary>
    /// Same three-member payload with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendOfBehalfUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxSendOfBehalfUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        }, cancellationToken, timeout);

    /// <summary>
    /// Same itemId, mailboxName and mailboxes payload as GetMailboxSendOfBehalfUsers, aimed at its
    /// own route.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendAsUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxSendAsUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        });
    
    /// <summary>
    /// Send-as variant with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendAsUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxSendAsUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        }, cancellationToken, timeout);

    /// <summary>
    /// Shares the three-member payload with the other access-user reads in this group.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxFullAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxFullAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        });
    
    /// <summary>
    /// Full-access read plus the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxFullAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxFullAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        }, cancellationToken, timeout);

    /// <summary>
    /// Calendar variant of the same payload shape, routed by its own name.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxCalendarAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        });
    
    /// <summary>
    /// Calendar read with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxCalendarAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        }, cancellationToken, timeout);

    /// <summary>
    /// Contacts variant, again posting itemId, mailboxName and the mailboxes array.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxContactsAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        });
    
    /// <summary>
    /// Contacts read with the token and timeout.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxContactsAccessUsers), new
        {
            itemId,
            mailboxName,
            mailboxes
        }, cancellationToken, timeout);

    /// <summary>
    /// itemId is posted as a bare int, returning the account array that Post deserialises.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxesByItemId(int itemId) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxesByItemId), itemId);
    
    /// <summary>
    /// Bare itemId body, handing the token and timeout to Post.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxesByItemId(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout) 
        => await Post<ExchangeOnlineAccountUi[]>(Route + nameof(GetMailboxesByItemId), itemId, cancellationToken, timeout);
}
