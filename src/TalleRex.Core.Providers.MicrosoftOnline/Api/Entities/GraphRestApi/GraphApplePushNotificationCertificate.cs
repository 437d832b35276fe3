using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// A single certificate object, not a list. ExpirationDateTime and LastModifiedDateTime are raw
/// strings and must be parsed before comparing with the current time. Certificate holds the
/// certificate content as text, and no decoding is done here.
/// </summary>
public class GraphApplePushNotificationCertificate
{
    /// <summary>
    /// OData context for the request.
    /// </summary>
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }

    /// <summary>
    /// A GUID that represents the certificate identifier on the server.
    /// </summary>
    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The Apple ID that was used to create the certificate.
    /// </summary>
    [JsonProperty( "appleIdentifier" )]
    public string AppleIdentifier { get; set; }

    /// <summary>
    /// The topic identifier that was provided when the certificate was created.
    /// </summary>
    [JsonProperty( "topicIdentifier" )]
    public string TopicIdentifier { get; set; }

    /// <summary>
    /// The date and time that the certificate was last modified.
    /// </summary>
    [JsonProperty( "lastModifiedDateTime" )]
    public string LastModifiedDateTime { get; set; }

    /// <summary>
    /// The expiration date and time of the certificate. All Apple MDM push certificates are valid for a year.
    /// </summary>
    [JsonProperty( "expirationDateTime" )]
    public string ExpirationDateTime { get; set; }

    /// <summary>
    /// The certificate's serial number.
    /// </summary>
    [JsonProperty( "certificateSerialNumber" )]
    public string CertificateSerialNumber { get; set; }

    /// <summary>
    /// The push certificate content which is generated from the corporate identifier using the Microsoft Intune portal.
    /// </summary>
    [JsonProperty( "certificate" )]
    public string Certificate { get; set; }
}
