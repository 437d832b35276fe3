/*
 * Holds one row of Get-ConnectionInformation output, which EoRunspaceCache converts into this type
 * to look up the connection for a tenant.
 */
using System;
using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
public class ConnectionInformation
{
    [PsObjectProperty(null)]
    public Guid ConnectionId { get; set; }
    /// <summary>
    /// SaveConnectionId compares this with the credentials' TenantId through EqualsCI to pick the
    /// connection id it keeps.
    /// </summary>
    [PsObjectProperty("TenantID")]
    public string TenantId { get; set; }
    [PsObjectProperty("TokenExpiryTimeUTC")]
    public string TokenExpiryTimeUtc { get; set; }
    [PsObjectProperty(null)]
    public string TokenStatus { get; set; }
    [PsObjectProperty(null)]
    public string Organization { get; set; }
    [PsObjectProperty(null)]
    public bool CertificateAuthentication { get; set; }
}
