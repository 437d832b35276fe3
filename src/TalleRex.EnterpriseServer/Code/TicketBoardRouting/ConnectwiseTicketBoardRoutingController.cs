using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.TicketBoardRouting
{
    /// <summary>
    /// A user's ConnectWise ticket board routing rules, kept one row per rule. Every call is scoped by the user of the
    /// request's userId, which the signed-in user must be able to reach; a rule id of another user is not found.
    /// </summary>
    public class ConnectwiseTicketBoardRoutingController : IConnectwiseTicketBoardRoutingController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public ConnectwiseTicketBoardRoutingController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public async Task<TicketBoardRoutingPolicy> GetBoardRoutingSettings(int userId)
        {
            _security.CheckUserAccess(_db, userId);
            var rows = await _db.TicketBoardRouting.AsNoTracking().Where(r => r.UserID == userId).OrderBy(r => r.Id).ToListAsync();
            return new TicketBoardRoutingPolicy { RoutingRules = rows.Select(ToRule).ToList() };
        }

        public async Task AddRule(int userId, RoutingRule rule)
        {
            _security.CheckUserAccess(_db, userId);
            Validate(rule);
            var row = new TicketBoardRoutingEntity { UserID = userId };
            Apply(row, rule);
            _db.TicketBoardRouting.Add(row);
            await _db.SaveChangesAsync();
            rule.Id = row.Id;
        }

        public async Task UpdateRule(int userId, RoutingRule rule)
        {
            _security.CheckUserAccess(_db, userId);
            Validate(rule);
            var row = await FindRule(userId, rule.Id);
            Apply(row, rule);
            await _db.SaveChangesAsync();
        }

        public async Task DeleteRule(int userId, int ruleId)
        {
            _security.CheckUserAccess(_db, userId);
            _db.TicketBoardRouting.Remove(await FindRule(userId, ruleId));
            await _db.SaveChangesAsync();
        }

        private async Task<TicketBoardRoutingEntity> FindRule(int userId, int ruleId)
            => await _db.TicketBoardRouting.FirstOrDefaultAsync(r => r.Id == ruleId && r.UserID == userId)
               ?? throw new KeyNotFoundException($"Routing rule {ruleId} of user {userId} was not found.");

        /// <summary>
        /// A rule matches tickets by its request and must send them somewhere: to a board other than its sources, or to
        /// the SOC processor. The page's board picker yields 0 for "no board", which is stored as none.
        /// </summary>
        private static void Validate(RoutingRule rule)
        {
            ArgumentNullException.ThrowIfNull(rule);
            if (string.IsNullOrWhiteSpace(rule.Request))
                throw new ArgumentException("A routing rule needs the request that the tickets must match.");
            if (rule.DestinationBoardId is <= 0)
                rule.DestinationBoardId = null;
            if (rule.DestinationBoardId == null && !rule.SendToSocProcessor)
                throw new ArgumentException("A routing rule needs a destination board or the SOC processor.");
            if (rule.DestinationBoardId is { } destination && (rule.SourceBoardIds ?? []).Contains(destination))
                throw new ArgumentException("The destination board cannot be one of the rule's source boards.");
        }

        private static void Apply(TicketBoardRoutingEntity row, RoutingRule rule)
        {
            row.Request = rule.Request.Trim();
            row.SourceBoardIds = string.Join(",", (rule.SourceBoardIds ?? []).Where(id => id > 0).Distinct());
            row.DestinationBoardId = rule.DestinationBoardId;
            row.CompanyIdentifier = rule.CompanyIdentifier?.Trim() ?? string.Empty;
            row.Validation = rule.Validation?.Trim() ?? string.Empty;
            row.SendToSocProcessor = rule.SendToSocProcessor;
        }

        private static RoutingRule ToRule(TicketBoardRoutingEntity row) => new()
        {
            Id = row.Id,
            Request = row.Request,
            SourceBoardIds = (row.SourceBoardIds ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => int.TryParse(s, out var id) ? id : 0).Where(id => id > 0).ToArray(),
            DestinationBoardId = row.DestinationBoardId,
            CompanyIdentifier = row.CompanyIdentifier ?? string.Empty,
            SendToSocProcessor = row.SendToSocProcessor,
            Validation = row.Validation ?? string.Empty
        };
    }
}
