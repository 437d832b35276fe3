/*
 * Prefix choices numbered 0 to 2, with Default also the default value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum PrefixOptionUi
{
    Default = 0,
    Altered = 1,
    CustomPrefix = 2
}
