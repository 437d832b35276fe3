/*
 * Password rules whose numeric limits are all nullable, so an unset limit stays distinct from
 * zero, plus a NotEqualToUserName flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class PasswordPolicy
{
    public int? MinLength { get; set; }
    public int? MaxLength { get; set; }
    public int? MinNumbers { get; set; }
    public int? MinUpperCase { get; set; }
    public int? MinSymbols { get; set; }
    public bool NotEqualToUserName { get; set; }
    public int? BreachTolerance { get; set; }
}
