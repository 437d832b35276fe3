/*
 * Reports whether a tenant has an organization and is reachable, with an error message and one
 * check each for gateway, usage, route and routing policy, all pre-created so none is null.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxTenantVoicePoliciesStatusUi
	  {
		    public bool TenantHasOrg { get; set; }
		    public bool Reachable { get; set; }
		    public string ErrorMessage { get; set; } = string.Empty;
		    public PbxVoicePolicyCheckUi PstnGateway { get; set; } = new PbxVoicePolicyCheckUi();
		    public PbxVoicePolicyCheckUi PstnUsage { get; set; } = new PbxVoicePolicyCheckUi();
		    public PbxVoicePolicyCheckUi VoiceRoute { get; set; } = new PbxVoicePolicyCheckUi();
		    public PbxVoicePolicyCheckUi VoiceRoutingPolicy { get; set; } = new PbxVoicePolicyCheckUi();
	  }
}
