/*
 * Defines role name string constants and a separate four-value enum of agent role kinds.
 */
using System;

namespace TalleRex.Core.WebDavPortal.Server.Common
{
    public static class AgentRolesConsts
    {
        /// <summary>
        /// Obsolete with no arguments turns any use of AgentFull into a compiler warning, not an
        /// error.
        /// </summary>
        [Obsolete]
        public const string AgentFull = "AgentFull";
        public const string AgentService = "AgentService";
        public const string AgentUser = "AgentUser";
        public const string SignatureAddin = "SignatureAddin";
    }

    public enum AgentRoles
    {
        UserOrApiKey,
        ApiKey,
        User,
        SignatureAddin
    }
}
