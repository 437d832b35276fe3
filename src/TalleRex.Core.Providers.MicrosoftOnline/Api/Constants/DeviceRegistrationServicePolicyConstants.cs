namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Constants;

/// <summary>
/// Values of the Graph device registration policy (policies/deviceRegistrationPolicy).
/// </summary>
public static class DeviceRegistrationServicePolicyConstants
{
    /// <summary>
    /// The @odata.type of "allowedToJoin" / "allowedToRegister": who may join or register devices.
    /// </summary>
    public static class DeviceRegistrationMembershipOdataType
    {
        public const string None = "#microsoft.graph.noDeviceRegistrationMembership";
        public const string All = "#microsoft.graph.allDeviceRegistrationMembership";
        public const string Selected = "#microsoft.graph.enumeratedDeviceRegistrationMembership";
    }
}
