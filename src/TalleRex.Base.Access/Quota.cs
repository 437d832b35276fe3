
/*
 * Lists quota keys: every member but None carries a Quota attribute whose dotted string joins a
 * product prefix, such as "Exchange2007" or "HostedSolution", with the quota name.
 */
namespace TalleRex.Base.Access
{
    public enum Quota
    {
        /// <summary>
        /// None is value 0 and carries no key; every PeerPermGroup member except Org uses it.
        /// </summary>
        None,

        [Quota("Exchange2007.Mailboxes")]
        Exchange2007Mailboxes,
        [Quota("Exchange2007.Contacts")]
        Exchange2007Contacts,
        [Quota("Exchange2007.DistributionLists")]
        Exchange2007DistributionLists,
        [Quota("Exchange2013.DynamicDistributionLists")]
        Exchange2013DynamicDistributionLists,
        [Quota("Exchange2007.PublicFolders")]
        Exchange2007PublicFolders,
        [Quota("Exchange2007.ActiveSyncAllowed")]
        Exchange2007ActiveSyncAllowed,
        [Quota("Exchange2013.MailboxRulesCount")]
        Exchange2013MailboxRulesCount,
        [Quota("Exchange2013.TransportRules")]
        Exchange2013TransportRules,
        [Quota("Exchange2013.AllowRetentionPolicy")]
        Exchange2013AllowRetentionPolicy,
        [Quota("Exchange2007.DisclaimersAllowed")]
        Exchange2007DisclaimersAllowed,
        [Quota("Exchange2013.JournalingRulesUsers")]
        Exchange2013JournalingRulesUsers,
        /// <summary>
        /// HostedSolutionOrganizations is the one quota named by a PeerPermGroup member, Org.
        /// </summary>
        [Quota("HostedSolution.Organizations")]
        HostedSolutionOrganizations,

    }
}
