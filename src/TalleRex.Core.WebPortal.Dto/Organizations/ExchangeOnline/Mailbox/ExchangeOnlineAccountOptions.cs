/*
 * Account option bits combined with |: PublicFolders through GuestUsers are powers of two, so
 * Contacts | GuestUsers is 4 + 32 = 36.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

[Flags]
public enum ExchangeOnlineAccountOptions
{
    /// <summary>
    /// Mailboxes is 0, the same value as None, so it sets no bit and is what an empty combination
    /// holds.
    /// </summary>
    Mailboxes = 0,
    PublicFolders = 1,
    DistributionLists = 2,
    Contacts = 4,
    SecurityGroups = 8,
    DefaultSecurityGroups = 16,
    GuestUsers = 32,
    // No option bits set.
    None = 0
}
