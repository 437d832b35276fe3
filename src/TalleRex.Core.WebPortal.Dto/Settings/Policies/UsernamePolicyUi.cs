/*
 * Describes a naming rule: an on switch, the allowed symbols, a length range, and a prefix and
 * suffix.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies
{
    public class UsernamePolicyUi
    {
        public bool Enabled { get; set; }

        public string AllowedSymbols { get; set; } = string.Empty;

        /// <summary>
        /// With these defaults the allowed length range is 3 through 10; the class itself does not
        /// compare MinLength with MaxLength.
        /// </summary>
        public int MinLength { get; set; } = 3;

        public int MaxLength { get; set; } = 10;

        public string Prefix { get; set; } = string.Empty;

        public string Suffix { get; set; } = string.Empty;
    }
}
