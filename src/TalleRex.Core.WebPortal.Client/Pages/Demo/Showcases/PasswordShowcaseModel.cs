/*
 * Holds a password and its confirmation, both nullable and initially null.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

internal sealed class PasswordShowcaseModel
{
    public string? Password { get; set; }

    public string? ConfirmPassword { get; set; }
}
