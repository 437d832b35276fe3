/*
 * Error kinds numbered 0 to 2, with None at 0, so a default value reads as None.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public enum ErrorType
{
	None = 0,
	AccessTokenExpired = 1,
	AccessDenied = 2
}
