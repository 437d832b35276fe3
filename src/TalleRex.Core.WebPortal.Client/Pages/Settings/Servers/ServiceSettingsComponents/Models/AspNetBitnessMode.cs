/*
 * Bitness modes whose numeric values equal the bit count, 32 or 64.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public enum AspNetBitnessMode
{
    Bit32 = 32,
    Bit64 = 64
}
