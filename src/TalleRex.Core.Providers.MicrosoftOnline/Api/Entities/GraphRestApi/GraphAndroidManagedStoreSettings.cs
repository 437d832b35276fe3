using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

/// <summary>
/// A single settings object, not a list. BindStatus, LastAppSyncStatus and EnrollmentTarget are
/// plain strings, so values beyond those listed, such as unknownFutureValue, pass through
/// unchanged. Timestamps are raw strings.
/// </summary>
public class GraphAndroidManagedStoreSettings
{
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }

    [JsonProperty( "id" )]
    public string Id { get; set; }

    /// <summary>
    /// The state of the enterprise bind.
    /// Possible values are: notBound, bindPending, bound, unbinding, bindFailed, deviceOwnerBound, deviceOwnerBindFailed, deviceOwnerUnbinding, unknownFutureValue
    /// </summary>
    [JsonProperty( "bindStatus" )]
    public string BindStatus { get; set; }

    /// <summary>
    /// The last time the Intune service performed a background check to see if the list of provisioned apps for an Android Enterprise device matches what we expect.
    /// </summary>
    [JsonProperty( "lastAppSyncDateTime" )]
    public string LastAppSyncDateTime { get; set; }

    /// <summary>
    /// The current status of Intune's app sync for Android Enterprise devices.
    /// Possible values are: success, deviceNotFound, accountNotFound, managedGooglePlayNotBound, failure, inProgress, syncFailed, unknownFutureValue
    /// </summary>
    [JsonProperty( "lastAppSyncStatus" )]
    public string LastAppSyncStatus { get; set; }

    /// <summary>
    /// The owner user of the account, either the username or the primary email address for the account.
    /// </summary>
    [JsonProperty( "ownerUserPrincipalName" )]
    public string OwnerUserPrincipalName { get; set; }

    [JsonProperty( "ownerOrganizationName" )]
    public string OwnerOrganizationName { get; set; }

    /// <summary>
    /// The last time the properties or status values were modified on the managed Google Play account within the Intune database.
    /// </summary>
    [JsonProperty( "lastModifiedDateTime" )]
    public string LastModifiedDateTime { get; set; }

    /// <summary>
    /// Kept as a string rather than an enum, so any value the service sends is preserved.
    /// </summary>
    [JsonProperty( "enrollmentTarget" )]
    public string EnrollmentTarget { get; set; }

    /// <summary>
    /// Whether or not Intune device admin policies are enabled on non-fully managed Android Enterprise devices.
    /// </summary>
    [JsonProperty( "deviceOwnerManagementEnabled" )]
    public bool DeviceOwnerManagementEnabled { get; set; }

    /// <summary>
    /// Non-nullable, as is DeviceOwnerManagementEnabled. An absent field reads as false and cannot
    /// be told apart from an explicit false.
    /// </summary>
    [JsonProperty( "androidDeviceOwnerFullyManagedEnrollmentEnabled" )]
    public bool AndroidDeviceOwnerFullyManagedEnrollmentEnabled { get; set; }
}
