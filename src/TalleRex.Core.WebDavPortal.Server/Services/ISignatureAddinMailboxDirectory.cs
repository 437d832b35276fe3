/*
 * Declares an async directory that finds an Exchange account by name and asks whether a send right
 * holds, beside two enums naming access outcomes and denial reasons.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebDavPortal.Server.Services;

public interface ISignatureAddinMailboxDirectory
{
    Task<SimpleExchangeAccount> FindAccountAsync(string name);

    Task<bool> HasSendRightAsync(
        SimpleExchangeAccount mailbox,
        string mailboxName,
        Func<string, bool> isUser);
}

public enum SignatureAddinMailboxAccess
{
    Allowed,
    MailboxNotFound,
    Denied,
}

public enum SignatureAddinMailboxDenial
{
    UserHasNoAccount,
    OtherOrganization,
    NoExchangeRight,
}
