/*
 * An account id with its display name and principal name for picking a user.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxUserPickerUi
	  {
		    public int AccountId { get; set; }
		    public string DisplayName { get; set; } = string.Empty;
		    public string UserPrincipalName { get; set; } = string.Empty;
	  }
}
