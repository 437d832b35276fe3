/*
 * Two image kinds; Default is 0, the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Auth;

public enum FocusImageType
{
    Default,
    ResetPassword    
}
