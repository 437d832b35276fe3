/*
 * Three request kinds numbered 0 to 2; Show is an alias that shares View's value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public enum PasswordRequestTypeUi
{
	View = 0,
	Copy = 1,
	Other = 2,
	Show = View,
}
