namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

public enum SecurityLayerValuesUi
{
    /// <summary>
    /// RDP is 0 and the unset default; Negotiate and SSL follow as 1 and 2.
    /// </summary>
    RDP = 0,
    //Specifies that the server should negotiate SSL, and if SSL fails, use RDP to established the connection.
    Negotiate,
    //Specifies that the client and server should both use SSL.
    SSL,
    // The name the RDS mappers use.
    Rdp = RDP
}
