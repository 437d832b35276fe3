/*
 * Offers a set of password lengths and a default length for password generation.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class PasswordGenerationOptionsUi
{
    /// <summary>
    /// Static list of 8, 12, 16 and 20 shared by all instances; the instance Lengths array is
    /// separate and starts empty.
    /// </summary>
    public static readonly int[] SupportedLengths = { 8, 12, 16, 20 };
    public int   DefaultLength { get; set; }
    public int[] Lengths       { get; set; } = Array.Empty<int>();
}
