
/*
 * Gives each resource group a string through its ResourceGroup attribute; None, value 0, has no
 * attribute. The string often equals the member name but not always, as with Os ("OS"),
 * VirtualPrivateServers ("VPS"), MySql ("MySQL") and HostedOrganizations ("Hosted Organizations"),
 * which also contains a space.
 */
namespace TalleRex.Base.Access
{
    public enum ResourceGroup
    {
        None,

        [ResourceGroup("OS")]
        Os,
        [ResourceGroup("Web")]
        Web,
        [ResourceGroup("FTP")]
        Ftp,
        [ResourceGroup("Mail")]
        Mail,
        [ResourceGroup("MsSqlServer")]
        MsSqlServer,
        [ResourceGroup("MySQL")]
        MySql,
        [ResourceGroup("DNS")]
        Dns,
        [ResourceGroup("Statistics")]
        Statistics,

        /// <summary>
        /// SharePoint
        /// </summary>
        [ResourceGroup("SharePoint")]
        SharePoint,
        [ResourceGroup("Sharepoint Enterprise Server")]
        SharepointEnterpriseServer,
        /// <summary>
        /// This string has two spaces between "Sharepoint" and "Server", so it does not equal
        /// "Sharepoint Server" written with one space.
        /// </summary>
        [ResourceGroup("Sharepoint  Server")]
        SharepointServer,
        [ResourceGroup("Sharepoint Server Online")]
        SharepointOnline,

        [ResourceGroup("Exchange")]
        Exchange,

        [ResourceGroup("Hosted Organizations")]
        HostedOrganizations,

        [ResourceGroup("VPS")]
        VirtualPrivateServers,
        [ResourceGroup("CynedexCloudFolders")]
        CynedexCloudFolders,
        [ResourceGroup("ElraLia")]
        ElraLia,
        [ResourceGroup("Service Levels")]
        ServiceLevels,

        [ResourceGroup("Documentations")]
        Documentations,

        [ResourceGroup("RDS")]
        RDS,

        /// <summary>
        /// Five PeerPermGroup members name MicrosoftOnlineServices, among them OrgExchOnline and
        /// OrgSharePointOnline, while no PeerPermGroup member names ExchangeOnline or
        /// SharepointOnline.
        /// </summary>
        [ResourceGroup("MicrosoftOnlineServices")]
        MicrosoftOnlineServices,
        [ResourceGroup("ExchangeOnline")]
        ExchangeOnline,

        [ResourceGroup("EmailSecurity")]
        EmailSecurity,

        [ResourceGroup("Ecommerce")]
        Ecommerce,
        [ResourceGroup("DomainRegistrar")]
        DomainRegistrar,

        [ResourceGroup("System")]
        System,

        [ResourceGroup("Wsus")]
        Wsus,

    }
}
