using AngleSharp;
using AngleSharp.Dom;
using Ganss.Xss;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers
{
    /// <summary>
    /// Html Sanitizer
    /// </summary>
    public class HtmlSanitizerBase : HtmlSanitizer, IHtmlSanitizer
    {
        #region Delegates

        /// <summary>
        /// Sanitize
        /// </summary>
        /// <param name="html"></param>
        /// <param name="baseUrl"></param>
        /// <param name="outputFormatter"></param>
        protected delegate string HtmlSanitizeBase(string html, string baseUrl, IMarkupFormatter outputFormatter);

        #endregion


        #region Fields 

        /// <summary>
        /// Html Sanitizer all remove
        /// </summary>
        protected bool IsRemoved;

        /// <summary>
        /// Separate sanitizer with library defaults, used only to clean comment text. It has no
        /// RemovingComment handler, so comments nested in comment data are simply dropped.
        /// </summary>
        private readonly HtmlSanitizer _sanitizer;
        #endregion


        #region Constructors

        /// <summary>
        /// Construct
        /// </summary>
        public HtmlSanitizerBase(HtmlSanitizerOptions options) : base(options)
        {
            // Every removal sets IsRemoved, except comments, which are kept and cleaned rather
            // than removed.
            RemovingTag += Sanitizer_RemovingTag;
            RemovingAtRule += Sanitizer_RemovingAtRule;
            RemovingAttribute += Sanitizer_RemovingAttribute;
            RemovingStyle += Sanitizer_RemovingStyle;
            RemovingComment += Sanitizer_RemovingComment;
            RemovingCssClass += Sanitizer_RemovingCssClass;
            FilterUrl += Sanitizer_FilterUrl;

            _sanitizer = new HtmlSanitizer();
            _sanitizer .RemovingTag += Sanitizer_RemovingTag;
            _sanitizer .RemovingAtRule += Sanitizer_RemovingAtRule;
            _sanitizer .RemovingAttribute += Sanitizer_RemovingAttribute;
            _sanitizer .RemovingStyle += Sanitizer_RemovingStyle;
            _sanitizer .RemovingCssClass += Sanitizer_RemovingCssClass;
            _sanitizer.FilterUrl += Sanitizer_FilterUrl;
        }

        #endregion

        #region Properties

        #endregion


        #region Methods

        /// <summary>
        /// Sanitize a string representing a html-document or fragment. This will get the markup without an document context (it will behave like an innerHTML call, but execute in a sandboxed environment without style or script execution). Styles and scripts will be ignored as well.
        /// </summary>
        /// <param name="html"></param>
        [return: NotNullIfNotNull(nameof(html))]
        public virtual string? Sanitize(string? html)
        {
            // Input that mentions an html or body tag anywhere, in any case, is parsed as a whole
            // document; anything else is parsed as a fragment.
            return SanitizeBase(html, (htmlString, _, _) => htmlString.Contains("<html", StringComparison.InvariantCultureIgnoreCase) || htmlString.Contains("<body", StringComparison.InvariantCultureIgnoreCase) ? base.SanitizeDocument(htmlString) : base.Sanitize(htmlString));
        }

        /// <summary>
        /// Sanitize a string representing a html-fragment. This can be the innerHTML of an element. Styles and scripts will be ignored.
        /// </summary>
        /// <param name="html"></param>
        [return: NotNullIfNotNull(nameof(html))]
        public virtual string? SanitizeFragment(string? html)
        {
            return SanitizeBase(html, base.Sanitize);
        }

        /// <summary>
        /// Sanitize a string representing a html-document. This is the outerHTML of an html-element. Any styles and scripts will be ignored.
        /// </summary>
        /// <param name="html"></param>
        [return: NotNullIfNotNull(nameof(html))]
        public virtual string? SanitizeDocument(string? html)
        {
            return SanitizeBase(html, base.SanitizeDocument);
        }

        /// <summary>
        /// sanitize 基类非null实现
        /// </summary>
        /// <param name="html"></param>
        /// <param name="sanitizeFunction"></param>
        /// <returns></returns>
        [return: NotNullIfNotNull(nameof(html))]
        protected virtual string? SanitizeBase(string? html, HtmlSanitizeBase sanitizeFunction)
        {
            // Reset on every call, so the flag reflects only this call; the state is per instance,
            // so concurrent calls on one instance would share it.
            IsRemoved = false;

            // Null, empty or whitespace-only input is returned unchanged with IsRemoved still
            // false. The base URL is passed empty and the formatter null.
            return !string.IsNullOrWhiteSpace(html) ? sanitizeFunction.Invoke(html, string.Empty, null) : html;
        }

        /// <summary>
        /// try sanitize检测是否含有Html元素
        /// </summary>
        /// <param name="html"></param>
        /// <param name="cleanedUnwantedHtml"></param>
        /// <returns>true:存在Html元素,false:不存在</returns>
        public bool TrySanitize(string? html, out string? cleanedUnwantedHtml)
        {
            cleanedUnwantedHtml = Sanitize(html);

            // True when anything was stripped or a URL was rewritten, not when the input merely
            // contained HTML; input made only of allowed markup returns false.
            return IsRemoved;
        }

        /// <summary>
        /// try sanitize检测是否含有Html元素
        /// </summary>
        /// <param name="html"></param>
        /// <param name="cleanedUnwantedHtml"></param>
        /// <returns>true:存在Html元素,false:不存在</returns>
        public bool TrySanitizeFragment(string? html,out string? cleanedUnwantedHtml)
        {
            cleanedUnwantedHtml = SanitizeFragment(html);
            return IsRemoved;
        }
        /// <summary>
        /// try sanitize检测是否含有Html元素
        /// </summary>
        /// <param name="html"></param>
        /// <param name="cleanedUnwantedHtml"></param>
        /// <returns>true:存在Html元素,false:不存在</returns>
        public bool TrySanitizeDocument(string? html, out string? cleanedUnwantedHtml)
        {
            cleanedUnwantedHtml = SanitizeDocument(html);
            return IsRemoved;
        }

        /// <summary>
        /// Sanitizer_RemovingTag
        /// </summary>


        protected virtual void Sanitizer_RemovingTag(object? sender, RemovingTagEventArgs e)
        {
            IsRemoved = true;
        }

        /// <summary>
        /// Sanitizer_RemovingStyle
        /// </summary>
        protected virtual void Sanitizer_RemovingStyle(object? sender, RemovingStyleEventArgs e)
        {
            IsRemoved = true;
        }

        /// <summary>
        /// Sanitizer_RemovingAttribute
        /// </summary>
        protected virtual void Sanitizer_RemovingAttribute(object? sender, RemovingAttributeEventArgs e)
        {
            IsRemoved = true;
        }

        /// <summary>
        /// Sanitizer_RemovingAtRule
        /// </summary>
        protected virtual void Sanitizer_RemovingAtRule(object? sender, RemovingAtRuleEventArgs e)
        {
            IsRemoved = true;
        }

        /// <summary>
        /// Sanitizer_RemovingComment
        /// </summary>
        protected virtual void Sanitizer_RemovingComment(object? sender, RemovingCommentEventArgs e)
        {
            // Comments are kept with their text passed through the inner sanitizer; this alone
            // does not set IsRemoved.
            e.Comment.Data = _sanitizer.Sanitize(e.Comment.Data).Replace("--", "&#45;&#45;");

            // Cancelling keeps the comment node in the output.
            e.Cancel = true;
        }

        /// <summary>
        /// Sanitizer_RemovingCssClass
        /// </summary>
        protected virtual void Sanitizer_RemovingCssClass(object? sender, RemovingCssClassEventArgs e)
        {
            IsRemoved = true;
        }


        /// <summary>
        /// Sanitizer_FilterUrl
        /// </summary>
        protected virtual void Sanitizer_FilterUrl(object? sender, FilterUrlEventArgs e)
        {
            // Only a real change counts as removal. A URL that differs only in letter case does
            // not set the flag, while a dropped URL, shown as a null SanitizedUrl, does.
            if (e != null && !string.Equals(e.OriginalUrl, e.SanitizedUrl, StringComparison.InvariantCultureIgnoreCase))
            {
                IsRemoved = true;
            }
        }

        #endregion
    }
}
