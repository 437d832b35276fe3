using System;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    /// <summary>
    /// Declares that a service operation must be routed through the
    /// bot-oversight gate before it executes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class GuardedActionAttribute : Attribute
    {
        /// <summary>
        /// Tier and policy key are fixed at construction; the other settings are optional named
        /// properties with defaults.
        /// </summary>
        public GuardedActionAttribute(ActionTier tier, string botPolicyKey)
        {
            Tier = tier;
            // A null key throws. An empty string is accepted.
            BotPolicyKey = botPolicyKey ?? throw new ArgumentNullException(nameof(botPolicyKey));
        }

        /// <summary>
        /// Classification tier of the operation.
        /// </summary>
        public ActionTier Tier { get; }

        /// <summary>
        /// Stable bot-policy operation name.
        /// </summary>
        public string BotPolicyKey { get; }

        /// <summary>
        /// Which action parameters identify the target resource (e.g. "itemId").
        /// Empty means resourceless.
        /// </summary>
        public string[] TargetParameters { get; set; } = new string[0];

        /// <summary>
        /// Alternate action-parameter names that identify the target, for actions
        /// whose parameter is named differently from the canonical id.
        /// </summary>
        public string[] TargetAliases { get; set; } = new string[0];

        /// <summary>
        /// Action-parameter name that carries an approval id.
        /// </summary>
        public string ApprovalIdParameter { get; set; } = "approvalId";

        /// <summary>
        /// Action-parameter name that redeems an execution ticket.
        /// </summary>
        public string TicketIdParameter { get; set; } = "ticketId";
        /// <summary>
        /// Whether the read-only tenant gate applies; true by default.
        /// </summary>
        public bool ReadOnlyTenantGate { get; set; } = true;

        public string Reverses { get; set; }
    }
}
