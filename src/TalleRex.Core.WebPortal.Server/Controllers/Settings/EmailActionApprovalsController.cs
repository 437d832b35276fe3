/*
 * Serves the email action approval queue. GetApprovals loads requests from the EmailTriage proxy,
 * maps them to UI rows and fills in organization names. GetIncidents groups those rows into
 * incidents and adds ticket context to each one. Single decisions go straight to the proxy. Bulk
 * decisions share DecideMany, which handles each id on its own and reports which ones failed, so
 * one failure does not stop the rest. Lookups that throw are caught, so one bad organization or
 * ticket still leaves the rest of the list intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class EmailActionApprovalsController : ControllerBaseExt, IEmailActionApprovalsController
    {
        /// <summary>
        /// Only requests with this status count as pending when incidents are ordered; every other
        /// status counts as decided.
        /// </summary>
        private const int PendingStatus = 1;
        /// <summary>
        /// The limit is checked after duplicates are removed, so 150 ids with 60 distinct values
        /// are accepted.
        /// </summary>
        private const int MaxBulkDecisions = 100;

        public EmailActionApprovalsController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<EmailActionApprovalUi[]> GetApprovals(bool includeDecided)
        {
            // No status filtering happens in this controller; includeDecided is only passed on to
            // the proxy.
            var approvals = await Proxies.EmailTriage.GetEmailActionApprovalsAsync(null, includeDecided);

            var result = WebMapper.ToArray(approvals, WebMapper.ToEmailActionApprovalUi);

            // The org name comes from the organizations service, one lookup per distinct organization.
            var names = new Dictionary<int, string>();
            // Distinct keeps the number of lookups equal to the number of organizations. For
            // example, 10 rows spread over 3 organizations make 3 sequential calls.
            foreach (var itemId in result.Select(x => x.ItemId).Distinct())
            {
                try
                {
                    var org = await Proxies.Organizations.GetOrganizationAsync(itemId);
                    // Every distinct id gets an entry, either a name or null, so the lookup below
                    // never misses.
                    names[itemId] = org?.Name;
                }
                catch (Exception)
                {
                    // Unknown organization id: keep the row without a name.
                    names[itemId] = null;
                }
            }

            foreach (var item in result)
            {
                item.OrganizationName = names.GetValueOrDefault(item.ItemId);
            }

            return result;
        }

        [HttpPost]
        public async Task<SocIncidentUi[]> GetIncidents(bool includeDecided)
        {
            // Reusing GetApprovals means every row already has its organization name, so the first
            // row of a group can supply it for the whole incident.
            var approvals = await GetApprovals(includeDecided);

            // Group by incident: organization plus linked incident.
            var incidents = new List<SocIncidentUi>();
            // Rows without a ticket are grouped by organization alone. They form one incident per
            // organization and get no ticket context.
            foreach (var group in approvals.GroupBy(a => (a.ItemId, a.TicketId)))
            {
                var incident = new SocIncidentUi
                {
                    ItemId = group.Key.ItemId,
                    OrganizationName = group.First().OrganizationName,
                    TicketId = group.Key.TicketId,
                    Requests = group.OrderBy(a => a.Status).ThenBy(a => a.CreatedDateUtc).ToArray(),
                };

                // The ticket carries the incident context: the portal link and the investigation.
                // Rows that cannot be resolved are kept.
                if (group.Key.TicketId is int ticketId)
                {
                    try
                    {
                        // There is one context call per ticketed group, made sequentially.
                        var context = await Proxies.EmailTriage.ListSocIncidentActionRequestsAsync(group.Key.ItemId, ticketId);

                        incident.TicketUrl = context?.TicketUrl;
                        incident.Investigation = context?.Investigation?.Investigation;
                        incident.InvestigationUpdatedUtc = context?.Investigation?.UpdatedDateUtc;
                    }
                    catch (Exception)
                    {
                        // Unknown organization or unresolvable ticket id: keep the row without context.
                    }
                }

                incidents.Add(incident);
            }

            // Incidents with a pending request come first, ordered by their earliest pending
            // expiry. For example, A expiring 10:00, B expiring 09:00 and C with nothing pending
            // sort as B, A, C. Incidents with nothing pending get DateTime.MaxValue and keep their
            // grouping order, because OrderBy is stable.
            return incidents
                .OrderBy(i => i.Requests.Any(r => r.Status == PendingStatus) ? 0 : 1)
                .ThenBy(i => i.Requests.Where(r => r.Status == PendingStatus).Select(r => (DateTime?)r.ExpiresAtUtc).Min()
                    ?? DateTime.MaxValue)
                .ToArray();
        }

        [HttpPost]
        public async Task Approve(int id, string comment)
        {
            // A null comment is sent as an empty string; Decline and DecideMany do the same.
            await Proxies.EmailTriage.ApproveEmailActionRequestAsync(id, comment ?? string.Empty);
        }

        [HttpPost]
        public async Task Decline(int id, string comment)
        {
            await Proxies.EmailTriage.DeclineEmailActionRequestAsync(id, comment ?? string.Empty);
        }

        [HttpPost]
        public Task<SocBulkDecisionUi> ApproveMany(int[] ids, string comment)
        {
            return DecideMany(ids, comment, approve: true);
        }

        [HttpPost]
        public Task<SocBulkDecisionUi> DeclineMany(int[] ids, string comment)
        {
            return DecideMany(ids, comment, approve: false);
        }

        private async Task<SocBulkDecisionUi> DecideMany(int[] ids, string comment, bool approve)
        {
            // A null ids array becomes empty, so no proxy calls are made and both result lists
            // come back empty.
            var targets = (ids ?? Array.Empty<int>()).Distinct().ToArray();

            if (targets.Length > MaxBulkDecisions)
            {
                // The limit is checked before any request is decided, so an oversized batch
                // changes nothing.
                throw new ArgumentException($"At most {MaxBulkDecisions} requests are decided at once.", nameof(ids));
            }

            var decided = new List<int>();
            var failed = new List<SocBulkDecisionFailureUi>();

            // Ids are decided one at a time. A failure does not undo earlier successes, so a batch
            // can partly succeed.
            foreach (var id in targets)
            {
                try
                {
                    if (approve)
                    {
                        await Proxies.EmailTriage.ApproveEmailActionRequestAsync(id, comment ?? string.Empty);
                    }
                    else
                    {
                        await Proxies.EmailTriage.DeclineEmailActionRequestAsync(id, comment ?? string.Empty);
                    }

                    decided.Add(id);
                }
                catch (Exception ex)
                {
                    // Only the exception message is kept, paired with the id that failed.
                    failed.Add(new SocBulkDecisionFailureUi { Id = id, Error = ex.Message });
                }
            }

            return new SocBulkDecisionUi
            {
                Decided = decided.ToArray(),
                Failed = failed.ToArray()
            };
        }
    }
}
