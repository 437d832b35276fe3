/*
 * Implements the transport rules controller interface on the client for an organization item. It
 * lists, reads, creates, updates, deletes and reorders rules, and also fetches message
 * classifications and RMS templates. Each method posts to a route under
 * Organizations/ExchangeServer/TransportRules named after itself. The three list calls send
 * orgItemId by itself as the payload, while the other calls wrap their arguments in an anonymous
 * object, so the payload shapes differ between them. Every method has a second overload that
 * passes a nullable cancellation token and timeout to Post.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer
{
    /// <summary>
    /// The class has no fields, and both constructor arguments go to ProxyBase, which supplies the
    /// Post methods used below.
    /// </summary>
    public class TransportRulesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        ProxyBase<ITransportRulesController>(httpClientFactory, navigationManager), ITransportRulesController
    {
        public async Task<TransportRuleRow[]> GetTransportRules(int orgItemId)
        {
            // Here orgItemId is the payload itself rather than part of an object like { orgItemId
            // }, so what Post receives is the int, not an object with an orgItemId property.
            return await Post<TransportRuleRow[]>("Organizations/ExchangeServer/TransportRules/GetTransportRules",
                orgItemId);
        }

        public async Task<TransportRuleRow[]> GetTransportRules(int orgItemId, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            return await Post<TransportRuleRow[]>(
                "Organizations/ExchangeServer/TransportRules/GetTransportRules", orgItemId, cancellationToken,
                timeout);
        }

        /// <summary>
        /// The direction comes from moveDown and is sent as given, and the proxy does not know the
        /// rule's position, so it checks no bounds and the Task returns nothing.
        /// </summary>
        public async Task MoveRule(int orgItemId, string identity, bool moveDown)
        {
            await Post("Organizations/ExchangeServer/TransportRules/MoveRule",
                new { orgItemId, identity, moveDown });
        }

        public async Task MoveRule(int orgItemId, string identity, bool moveDown, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/TransportRules/MoveRule",
                new { orgItemId, identity, moveDown }, cancellationToken, timeout);
        }

        /// <summary>
        /// Deletion is addressed only by the identity string, and this method asks for no
        /// confirmation before sending.
        /// </summary>
        public async Task DeleteRule(int orgItemId, string identity)
        {
            await Post("Organizations/ExchangeServer/TransportRules/DeleteRule",
                new { orgItemId, identity });
        }

        public async Task DeleteRule(int orgItemId, string identity, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/TransportRules/DeleteRule",
                new { orgItemId, identity }, cancellationToken, timeout);
        }

        /// <summary>
        /// This returns a TransportRuleUi, the same type that CreateRule and UpdateRule send, so a
        /// fetched rule can be edited and posted back, while GetTransportRules returns
        /// TransportRuleRow items instead.
        /// </summary>
        public async Task<TransportRuleUi> GetTransportRule(int orgItemId, string identity)
        {
            return await Post<TransportRuleUi>("Organizations/ExchangeServer/TransportRules/GetTransportRule",
                new { orgItemId, identity });
        }

        public async Task<TransportRuleUi> GetTransportRule(int orgItemId, string identity,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TransportRuleUi>(
                "Organizations/ExchangeServer/TransportRules/GetTransportRule",
                new { orgItemId, identity }, cancellationToken, timeout);
        }

        public async Task CreateRule(int orgItemId, TransportRuleUi rule)
        {
            await Post("Organizations/ExchangeServer/TransportRules/CreateRule",
                new { orgItemId, rule });
        }

        public async Task CreateRule(int orgItemId, TransportRuleUi rule, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/TransportRules/CreateRule",
                new { orgItemId, rule }, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike MoveRule and DeleteRule, UpdateRule takes no separate identity argument, so the
        /// payload is just orgItemId and rule.
        /// </summary>
        public async Task UpdateRule(int orgItemId, TransportRuleUi rule)
        {
            await Post("Organizations/ExchangeServer/TransportRules/UpdateRule",
                new { orgItemId, rule });
        }

        public async Task UpdateRule(int orgItemId, TransportRuleUi rule, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/TransportRules/UpdateRule",
                new { orgItemId, rule }, cancellationToken, timeout);
        }

        /// <summary>
        /// As in GetTransportRules, the payload is orgItemId by itself, and the element type comes
        /// from the mailbox rules policy namespace.
        /// </summary>
        public async Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId)
        {
            return await Post<MailboxrRuleMessageClassificationUi[]>(
                "Organizations/ExchangeServer/TransportRules/GetMessageClassifications",
                orgItemId);
        }

        public async Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxrRuleMessageClassificationUi[]>(
                "Organizations/ExchangeServer/TransportRules/GetMessageClassifications", orgItemId, cancellationToken,
                timeout);
        }

        /// <summary>
        /// This is the third call that sends orgItemId by itself, and its cancellable overload
        /// below sends the same value along with the token and timeout.
        /// </summary>
        public async Task<ExchangeRmsTemplateUi[]> GetRmsTemplates(int orgItemId)
        {
            return await Post<ExchangeRmsTemplateUi[]>(
                "Organizations/ExchangeServer/TransportRules/GetRmsTemplates",
                orgItemId);
        }

        public async Task<ExchangeRmsTemplateUi[]> GetRmsTemplates(int orgItemId, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            return await Post<ExchangeRmsTemplateUi[]>(
                "Organizations/ExchangeServer/TransportRules/GetRmsTemplates", orgItemId, cancellationToken, timeout);
        }
    }
}
