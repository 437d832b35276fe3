/*
 * Bitness choices valued at their bit widths; zero names no member.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum AspNetBitnessMode
{
    Bit32 = 32,
    Bit64 = 64
}
