/*
 * Partner type: Direct (0) or InDirect (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
public enum CloudSolutionPartnerType 
{
	Direct = 0, InDirect
}
