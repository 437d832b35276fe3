namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;

/// <summary>
/// A rights management (RMS) template of the tenant, offered by the transport rule editor.
/// </summary>
public class ExchangeOnlineRmsTemplateUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
