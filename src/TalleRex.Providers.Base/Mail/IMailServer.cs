namespace TalleRex.Providers.Base.Mail
{
    /// <summary>
    /// A mail server: its domains (with DKIM and domain aliases), accounts, aliases (forwardings),
    /// groups and lists, each keyed by name (an account's, alias's, group's or list's name is its
    /// address), as Core.Server's MailServer routes run them.
    /// </summary>
    public interface IMailServer
    {
        bool DomainExists(string domainName);

        MailDomain GetDomain(string domainName);

        /// <summary>The names of the server's mail domains.</summary>
        string[] GetDomains();

        void CreateDomain(MailDomain domain);

        void UpdateDomain(MailDomain domain);

        void DeleteDomain(string domainName);

        /// <summary>The DKIM public key (DNS record value) of the domain.</summary>
        string GetDKIMCert(string domainName);

        /// <summary>Makes a new DKIM key pair for the domain and returns its public key.</summary>
        string GenerateDKIMCert(string domainName);

        /// <summary>Turns DKIM signing of the domain on; true when it is on.</summary>
        bool SetEnableDKIMSigning(string domainName);

        /// <summary>Turns DKIM signing of the domain off; true when it is off.</summary>
        bool SetDisableDKIMSigning(string domainName);

        bool DomainAliasExists(string domainName, string aliasName);

        string[] GetDomainAliases(string domainName);

        void AddDomainAlias(string domainName, string aliasName);

        void DeleteDomainAlias(string domainName, string aliasName);

        bool AccountExists(string accountName);

        MailAccount[] GetAccounts(string domainName);

        MailAccount GetAccount(string accountName);

        void CreateAccount(MailAccount account);

        void UpdateAccount(MailAccount account);

        void DeleteAccount(string accountName);

        bool MailAliasExists(string mailAliasName);

        MailAlias[] GetMailAliases(string domainName);

        MailAlias GetMailAlias(string mailAliasName);

        void CreateMailAlias(MailAlias mailAlias);

        void UpdateMailAlias(MailAlias mailAlias);

        void DeleteMailAlias(string mailAliasName);

        bool GroupExists(string groupName);

        MailGroup[] GetGroups(string domainName);

        MailGroup GetGroup(string groupName);

        void CreateGroup(MailGroup group);

        void UpdateGroup(MailGroup group);

        void DeleteGroup(string groupName);

        bool ListExists(string listName);

        MailList[] GetLists(string domainName);

        MailList GetList(string listName);

        void CreateList(MailList list);

        void UpdateList(MailList list);

        void DeleteList(string listName);
    }
}
