/*
 * Hands a fixed option set to the sanitizer base through the parameterless constructor, so every
 * instance filters markup under the same rules.
 */
using Ganss.Xss;
using System.Linq;

namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers
{
    /// <summary>
    /// HTML sanitiser — tag, attribute and scheme lists come from <see cref="DefaultHtmlSanitizerDefaults"/>.
    /// </summary>
    public class DefaultHtmlSanitizer : HtmlSanitizerBase
    {
        #region Properties

        /// <summary>
        /// Static, so it is built once and shared by all instances. Attributes, schemes and tags
        /// come from DefaultHtmlSanitizerDefaults, while at-rules, classes, CSS properties and URI
        /// attribute lists come from HtmlSanitizerDefaults.
        /// </summary>
        private static HtmlSanitizerOptions Options { get; } = new()
        {
            AllowedAtRules = HtmlSanitizerDefaults.AllowedAtRules,
            AllowedAttributes = DefaultHtmlSanitizerDefaults.AllowedAttributes,
            AllowedClasses = HtmlSanitizerDefaults.AllowedClasses,
            AllowedCssProperties = HtmlSanitizerDefaults.AllowedCssProperties,
            AllowedSchemes = DefaultHtmlSanitizerDefaults.AllowedSchemes,
            AllowedTags = DefaultHtmlSanitizerDefaults.AllowedTags,
            UriAttributes = HtmlSanitizerDefaults.UriAttributes,
            UriListAttributes = HtmlSanitizerDefaults.UriListAttributes
        };

        #endregion


        #region Constructors

        /// <summary>
        /// Construct 
        /// </summary>
        public DefaultHtmlSanitizer() : base(Options)
        {
        }

        #endregion
    }
}
