/*
 * Three format choices; Never, not Default, is the default value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public enum MapiRichTextFormat
{
    Never = 0,
    Always = 1,
    Default = 2
}
