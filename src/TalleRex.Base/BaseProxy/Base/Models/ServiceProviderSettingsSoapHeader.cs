namespace TalleRex.Base.BaseProxy.Base.Models
{
    /// <summary>
    /// The "Settings" request header: the provider settings of the called service as "Name=Value"
    /// strings.
    /// </summary>
    public class ServiceProviderSettingsSoapHeader
    {
        public string[] Settings { get; set; }
    }
}
