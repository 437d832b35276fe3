/*
 * Provides HTML sanitizers built on Ganss.Xss, plus helpers for enums, date-time values,
 * expression trees, JavaScript interop, service registration and a grid-layout component.
 * MailTemplateSanitizer hides ad markers and standalone #...# template variables inside HTML
 * comments before the base sanitizer runs, then restores them, and it parses with a shared
 * AngleSharp parser that keeps unrecognized CSS. JsHelper forwards confirms, toasts, clipboard
 * copies and spinners to named JavaScript functions. GlobalSpinner ties a spinner's lifetime to
 * its own disposal or to the runtime's Disposing event. ExpressionHelper turns member-access
 * lambdas into dotted paths, reads values back by such paths, and adds null checks to lambdas
 * through AddNullPropagationsVisitor.
 */
namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers
{
	using System.Diagnostics.CodeAnalysis;
	using System.Text.RegularExpressions;

	using AngleSharp;
	using AngleSharp.Css.Parser;
	using AngleSharp.Html.Parser;
	using Ganss.Xss;

	public partial class MailTemplateSanitizer : HtmlSanitizerBase
	{

		/// <summary>
		/// AngleSharp configuration whose CSS parser keeps declarations and rules it does not
		/// recognize and tolerates invalid selectors, so styles common in mail markup are not
		/// dropped while the markup is parsed.
		/// </summary>
		private static readonly IConfiguration DefaultConfiguration = Configuration.Default.WithCss(new CssParserOptions
		{
			IsIncludingUnknownDeclarations = true,
			IsIncludingUnknownRules = true,
			IsToleratingInvalidSelectors = true
		});

		/// <summary>
		/// One parser instance shared by every MailTemplateSanitizer, with scripting enabled and
		/// custom elements accepted in any position; it is bound to a browsing context built from
		/// the CSS configuration above.
		/// </summary>
		private static readonly HtmlParser DefaultHtmlParser = new HtmlParser(new HtmlParserOptions
		{
			IsScripting = true,
			IsAcceptingCustomElementsEverywhere = true
		}, BrowsingContext.New(DefaultConfiguration));

		/// <summary>
		/// Library defaults are used for every list except attributes, schemes and tags, which come
		/// from DefaultHtmlSanitizerDefaults.
		/// </summary>
		private static HtmlSanitizerOptions Options { get; } = new HtmlSanitizerOptions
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

		public MailTemplateSanitizer() : base(Options)
		{
			// Replaces the base parser factory, so each sanitize call parses with the shared,
			// CSS-tolerant parser.
			HtmlParserFactory = () => DefaultHtmlParser;
		}

		[return: NotNullIfNotNull(nameof(html))]
		protected override string? SanitizeBase(string? html, HtmlSanitizerBase.HtmlSanitizeBase sanitizeFunction)
		{
			// Reset before the blank-input early return, so a null or whitespace input also leaves
			// IsRemoved false instead of keeping the previous call's value.
			IsRemoved = false;

			if (string.IsNullOrWhiteSpace(html))
			{
				// Null and whitespace-only input is returned unchanged without reaching the
				// sanitizer, which matches the NotNullIfNotNull annotation.
				return html;
			}

			var beforeSanitized = html;
			// Ad markers are wrapped first so their comments begin with "<" and end with ">"; a
			// variable next to an ad marker, as in "<p>#Name#{{ad:x}}", then sits between tags and
			// is matched by the next step.
			beforeSanitized = WrapAdTagsWithComment(beforeSanitized);
			beforeSanitized = WrapTemplateVariableBetweenTagsWithComment(beforeSanitized);
			var sanitized = sanitizeFunction(beforeSanitized, string.Empty, null);
			// Unwrapping runs in reverse order: template variables are restored while the ad
			// comments still supply the angle brackets their pattern needs. The result is taken as
			// non-null because blank input returned earlier.
			sanitized = UnwrapCommentedTemplateVariableBetweenTags(sanitized!);
			sanitized = UnwrapCommentedAdTags(sanitized!);

			return sanitized;
		}

		private static string WrapTemplateVariableBetweenTagsWithComment(string html)
		{
			return TemplateValueBetweenTags().Replace(html, WrapTemplateVariableWithCommentEvaluator);
		}

		private static string WrapTemplateVariableWithCommentEvaluator(Match match)
		{
			// Only the captured variable is replaced, so the whitespace and brackets around it
			// stay: ">\n  #User.Name#  <" becomes ">\n  <!--##User.Name##-->  <".
			return match.Value.Replace(match.Groups[1].Value, "<!--#" + match.Groups[1].Value + "#-->", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Matches a variable such as #Order.Total# that is the only content between a "&gt;" and
		/// the next "&lt;", with optional whitespace around it; group 1 is the variable with its
		/// hash signs.
		/// </summary>
		[GeneratedRegex(@">[\s\n]*(#[\.\w\d_]+#)[\s\n]*<")]
		private static partial Regex TemplateValueBetweenTags();

		private static string UnwrapCommentedTemplateVariableBetweenTags(string html)
		{
			return CommentedTemplateValueBetweenTags().Replace(html, UnwrapCommentedTemplateVariableBetweenTagsEvaluator);
		}

		private static string UnwrapCommentedTemplateVariableBetweenTagsEvaluator(Match match)
		{
			// Group 1 is the whole comment and group 2 the original variable, so
			// "<!--##User.Name##-->" goes back to "#User.Name#".
			return match.Value.Replace(match.Groups[1].Value, match.Groups[2].Value ?? "", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Commented form of TemplateValueBetweenTags, so only variables produced by the wrap step
		/// are matched, and the tag brackets around them are still required.
		/// </summary>
		[GeneratedRegex(@">[\s\n]*(<!--#(#[\.\w\d_]+#)#-->)[\s\n]*<")]
		private static partial Regex CommentedTemplateValueBetweenTags();

		private static string WrapAdTagsWithComment(string html)
		{
			// Open markers are converted before close markers; the open pattern cannot match a
			// close marker because "{{/ad:" has a slash after the braces. Example: "{{ad:top}}"
			// becomes "<!--{{ad:top}}-->".
			var replacedOpenTags = OpenAdTagPattern().Replace(html, "<!--{{ad:$1}}-->");
			var replacedOpenAndCloseTags = CloseAdTagPattern().Replace(replacedOpenTags, "<!--{{/ad:$1}}-->");

			return replacedOpenAndCloseTags;
		}

		/// <summary>
		/// Group 1 captures the marker name up to the first closing brace, so a name cannot contain
		/// "}".
		/// </summary>
		[GeneratedRegex(@"\{\{ad:([^\}]+)\}\}")]
		private static partial Regex OpenAdTagPattern();

		[GeneratedRegex(@"\{\{/ad:([^\}]+)\}\}")]
		private static partial Regex CloseAdTagPattern();

		private static string UnwrapCommentedAdTags(string html)
		{
			// Reverses WrapAdTagsWithComment: "<!--{{ad:top}}-->" and "<!--{{/ad:top}}-->" return
			// to "{{ad:top}}" and "{{/ad:top}}".
			var replacedCommentedOpenTags = CommentedOpenAdTags().Replace(html, @"{{ad:$1}}");
			var replacedCommentedOpenAndCloseTags = CommentedCloseAdTags().Replace(replacedCommentedOpenTags, @"{{/ad:$1}}");

			return replacedCommentedOpenAndCloseTags;
		}

		[GeneratedRegex(@"<!--\{\{ad:([^\}]+)\}\}-->")]
		private static partial Regex CommentedOpenAdTags();

		[GeneratedRegex(@"<!--\{\{/ad:([^\}]+)\}\}-->")]
		private static partial Regex CommentedCloseAdTags();

	}
}


namespace TalleRex.Core.WebPortal.Components.HtmlSanitizers
{
	using Ganss.Xss;

	public class NoteSanitizer : HtmlSanitizerBase
	{

		/// <summary>
		/// Attributes and CSS properties come from NoteSanitizerDefaults and the other lists from
		/// the library defaults; no parser factory is set, so the base class's parser is used.
		/// </summary>
		private static HtmlSanitizerOptions Options { get; } = new HtmlSanitizerOptions
		{
			AllowedAtRules = HtmlSanitizerDefaults.AllowedAtRules,
			AllowedAttributes = NoteSanitizerDefaults.AllowedAttributes,
			AllowedClasses = HtmlSanitizerDefaults.AllowedClasses,
			AllowedCssProperties = NoteSanitizerDefaults.AllowedCssProperties,
			AllowedSchemes = HtmlSanitizerDefaults.AllowedSchemes,
			AllowedTags = HtmlSanitizerDefaults.AllowedTags,
			UriAttributes = HtmlSanitizerDefaults.UriAttributes,
			UriListAttributes = HtmlSanitizerDefaults.UriListAttributes
		};

		public NoteSanitizer() : base(Options)
		{
		}

	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	public static class ComponentsDateTimeExtensions
	{
		public static TimeOnly? ToTimeSpan(this DateTime? date)
		{
			// Returns the time-of-day part as a TimeOnly; a null date gives null.
			return date == null ? null : TimeOnly.FromDateTime(date.Value);
		}

		public static DateTime? SetTime(this DateTime? date, TimeOnly? time)
		{
			if (date == null || time == null)
			{
				// When only the time is null, the date comes back with its original time, not
				// midnight.
				return date;
			}

			// Keeps the calendar day and replaces the time: a date at 08:15 with a time of 17:30
			// gives the same day at 17:30.
			return date.Value.Date.Add(time.Value.ToTimeSpan()); 
		}
	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	#region Using Directives

	using TalleRex.Core.WebPortal.Components.Attributes;

	#endregion

	/// <summary>
	/// A class for extending the behavior of enumerators.
	/// </summary>
	public static class EnumHelper
	{
		/// <summary>
		/// Gets the Text Attribute for a given Enum.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <exception cref="NullReferenceException">Value is null</exception>
		public static string GetText<T>(this T value) where T : System.Enum
		{
			// T may be System.Enum itself, which is a reference type, so null can reach this
			// check.
			if (value is null)
			{
				throw new NullReferenceException("Value is null");
			}

			// The field is looked up by the value's name; a combined flags value ("A, B") or an
			// undefined number has no such field, so it gives an empty array and ends in the
			// exception below.
			var textAttributes = (TextAttribute[])value.GetType()
				.GetField(value.ToString())?.GetCustomAttributes(typeof(TextAttribute), false) ?? [];

			if (textAttributes.Length <= 0)
			{
				throw new InvalidOperationException("Element need TextAttribute");
			}

			// Only the first TextAttribute is used; inherited attributes are not searched.
			return textAttributes[0].Text;
		}

		/// <summary>
		/// Converts string value to enum type
		/// </summary>
		/// <param name="value">string value to parse</param>
		/// <param name="defaultValue">default value to be used when parsing fails</param>
		/// <returns>Parsed enum or default value.</returns>
		public static T ParseToEnum<T>(string value, T defaultValue) where T : struct
		{
			if (string.IsNullOrEmpty(value))
			{
				return defaultValue;
			}

			T typedValue;

			// Parsing ignores case, and Enum.TryParse also accepts numeric strings, so "7" yields
			// 7 even when no member has that value.
			return Enum.TryParse(value, true, out typedValue) ? typedValue : defaultValue;
		}

		/// <summary>
		/// Converts string value to enum type; an empty or unparsable value gives the enum's default (its first member).
		/// </summary>
		public static T ParseToEnum<T>(this string value) where T : struct => ParseToEnum(value, default(T));
	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	#region Using Directives

	using System.Linq.Expressions;

	#endregion

	public static class ExpressionHelper
	{

		/// <summary>
		/// Get a memberName from a lambda expression
		/// </summary>
		/// <param name="expression">The expression to parse</param>
		public static string GetMemberName(this LambdaExpression expression)
		{
			Expression expr = expression.Body;
			var propertyName = "";

			// Walks from the outermost member access toward the parameter, prepending each name:
			// for x => x.Address.City the first pass sees City, the second Address, giving
			// "Address.City".
			while (expr is not null)
			{
				// Strips a conversion, steps into the target of a method call, then strips another
				// conversion, so x => (object)x.Name.Trim() still reaches Name.
				expr = (expr as UnaryExpression)?.Operand ?? expr;
				expr = (expr as MethodCallExpression)?.Object ?? expr;
				expr = (expr as UnaryExpression)?.Operand ?? expr;

				var member = expr as MemberExpression;
				if (member is null)
				{
					// Reaching the parameter, a constant or any other non-member node ends the
					// walk.
					break;
				}

				// A static member has a null Expression, which ends the loop at the next check.
				expr = member.Expression!;

				// Members declared on Nullable<T>, such as Value, add no name: x =>
				// x.Date.Value.Hour gives "Date.Hour".
				if (!(member.Member.DeclaringType?.IsGenericType ?? false) || member.Member.DeclaringType.GetGenericTypeDefinition() != typeof(Nullable<>))
				{
					propertyName = member.Member.Name + (propertyName == string.Empty ? "" : "." + propertyName);
				}
			}

			return propertyName;
		}


		/// <summary>
		/// Each call builds a new visitor, so the collected members come only from this expression.
		/// </summary>
		public static Expression<Func<T, TResult>>? AddNullPropagations<T, TResult>(this Expression<Func<T, TResult>>? expression)
			=> new AddNullPropagationsVisitor().AddNullPropagations(expression);


		public static object? GetValue(this object? obj, string expression)
		{
			if (obj is null || string.IsNullOrEmpty(expression))
			{
				return null;
			}

			// Example: obj.GetValue("Customer.Address.City") reads Customer, then Address, then
			// City, returning null as soon as a step gives null.
			var parts = expression.Split('.');
			var current = obj;
			foreach (var part in parts)
			{
				if (current is null)
				{
					return null;
				}

				// A public property of that name is read by reflection; exceptions thrown by its
				// getter are not caught here.
				if (current.GetType().GetProperty(part) is var property && property != default)
				{
					current = property.GetValue(current);
				}
				else
				{
					try
					{
						// Without such a property, the segment is used as a string key on a
						// runtime indexer, as on a dictionary; any failure, such as a missing key
						// or no indexer at all, returns null.
						current = ((dynamic)current)[part];
					}
					catch
					{
						return null;
					}
				}
			}

			return current;
		}

	}

	public class AddNullPropagationsVisitor : ExpressionVisitor
	{
		/// <summary>
		/// Filled by VisitMember in visit order, outermost access first, and read by
		/// AddNullPropagations.
		/// </summary>
		private List<MemberExpression> _members = [];

		protected override Expression VisitMember(MemberExpression node)
		{
			try
			{
				// Accesses made directly on the lambda parameter, and static members with a null
				// Expression, are not collected, so the parameter itself never gets a null check.
				if (node.Expression is not null && node.Expression is not ParameterExpression)
				{
					_members.Add(node);
				}

				return base.VisitMember(node);
			}
			catch (Exception ex)
			{
				// The exception is written to the console and rethrown unchanged.
				Console.WriteLine(ex);
				throw;
			}
		}


		public Expression<Func<T, TResult>>? AddNullPropagations<T, TResult>(Expression<Func<T, TResult>>? node)
		{
			if (node is null)
			{
				return default;
			}

			// For x => x.A.B.C the list becomes [x.A.B.C, x.A.B], because each access is recorded
			// before base.VisitMember descends into its target.
			Visit(node);

			if (_members.Count == 0)
			{
				return node;
			}

			Expression? newExpression = null;

			foreach (var member in _members)
			{
				// Only targets that can hold null, reference types or Nullable<T>, get a check.
				if (member.Expression is not null && (!member.Expression.Type.IsValueType || Nullable.GetUnderlyingType(member.Expression.Type) is not null))
				{
					// Each check wraps the previous result, so the shortest path ends up
					// outermost: the example gives x.A == null ? default : (x.A.B == null ?
					// default : x.A.B.C).
					newExpression = Expression.Condition(Expression.Equal(member.Expression, Expression.Constant(null, member.Expression.Type)),
						Expression.Default(node.Body.Type),
						newExpression ?? node.Body);
				}
			}

			// If every collected target was a non-nullable value type, no condition was built and
			// the original lambda is returned.
			return newExpression is null ? node : Expression.Lambda<Func<T, TResult>>(newExpression, node.Parameters);
		}

	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	#region Using Directives

	using JetBrains.Annotations;

	using Microsoft.JSInterop;

	using System.Resources;

	#endregion

	public class GlobalSpinner : IAsyncDisposable
	{
		#region Private Fields
		private readonly IJSRuntime _js;
		/// <summary>
		/// Custom spinner text; when null, Show reads the "Loading" resource instead.
		/// </summary>
		private readonly string? text;
		private readonly bool modal;
		/// <summary>
		/// Set by whichever of OnJsDisposing or DisposeAsync runs first, so the one that runs later
		/// returns without calling hideSpinner again.
		/// </summary>
		private bool _isDisposed;

		#endregion

		#region Private Properties
		/// <summary>
		/// Derived from the instance's hash code, so Show and both hide paths address the same
		/// spinner element for one instance.
		/// </summary>
		private string Id => $"globalSpinner{GetHashCode()}";

		#endregion

		#region Constructors
		/// <summary>
		/// This constructor is used by JSRuntime extension - <see cref="JsHelper.ShowSpinner"/>.
		/// </summary>
		internal GlobalSpinner(IJSRuntime js, string? text, bool modal)
		{
			_js = js;
			this.text = text;
			this.modal = modal;

			// When the runtime raises Disposing, the spinner is hidden even if its owner never
			// disposes this object.
			if (js is IDisposingEvent disposingEvent)
			{
				disposingEvent.Disposing += OnJsDisposing;
			}
		}

		#endregion

		#region Event Handling Methods
		/// <summary>
		/// Being async void, the handler must catch every exception itself; hideSpinner failures
		/// are written to standard error.
		/// </summary>
		private async void OnJsDisposing([CanBeNull] object? sender, [CanBeNull] EventArgs e)
		{
			//Client might not be connected when disposing.
			//So this might throw additional exceptions that should be handled.

			if (_isDisposed)
			{
				return;
			}

			_isDisposed = true;

			try
			{
				await _js.InvokeVoidAsync("hideSpinner", Id);
			}
			catch (Exception exc)
			{
				Console.Error.WriteLine(exc);
			}
		}
		#endregion

		#region Public Methods
		public async Task<GlobalSpinner> Show()
		{
			// The caller's stack trace is captured before any await and sent to autoHideSpinner
			// with the id and 180000 milliseconds (three minutes).
			var trace = Environment.StackTrace;
			// Without custom text, the "Loading" string comes from a resource set named after
			// GlobalSpinner's full type name, in the assembly that holds JsHelper.
			await _js.InvokeVoidAsync("showSpinner", Id, modal,
				text ?? new ResourceManager(baseName: typeof(GlobalSpinner).FullName!,
						assembly: typeof(JsHelper).Assembly)
					.GetString("Loading"));
			await _js.InvokeVoidAsync("autoHideSpinner", Id,
				TimeSpan.FromMinutes(3).TotalMilliseconds, trace);

			// Returning this lets callers write await using var spinner = await js.ShowSpinner();
			// and hide the spinner through disposal.
			return this;
		}

		#endregion

		#region IAsyncDisposable Implementations
		public async ValueTask DisposeAsync()
		{
			if (_js is IDisposingEvent js)
			{
				// Unsubscribes before the disposed check, so the handler is removed even after the
				// Disposing event has already hidden the spinner.
				js.Disposing -= OnJsDisposing;
			}

			if (_isDisposed)
			{
				return;
			}

			_isDisposed = true;

			try
			{
				await _js.InvokeVoidAsync("hideSpinner", Id);
			}
			catch (Exception exc)
			{
				Console.Error.WriteLine(exc);
			}
		}
		#endregion
	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	#region Using Directives

	using TalleRex.Core.WebPortal.Components.Resources;

	using Microsoft.JSInterop;

	#endregion

	public static class JsHelper
	{
		#region Public Methods

		public static async Task<bool> Confirm(this IJSRuntime js, string message, string? iconClass = null, bool smoothAnimation = false)
		{
			// Every public confirm overload ends in the private overload, which passes a null
			// title to swalFire and returns its boolean result.
			return await Confirm(js, message, null, "Ok", "Cancel", iconClass, smoothAnimation);
		}

		public static async Task<bool> Confirm(this IJSRuntime js, string message, string? okButtonTitle,
		string cancelButtonTitle, string? iconClass = null, bool smoothAnimation = false)
		{
			return await Confirm(js, message, null, okButtonTitle, cancelButtonTitle, iconClass, smoothAnimation);
		}

		public static async Task<bool> ConfirmYesNo(this IJSRuntime js, string message, string? iconClass = null, bool smoothAnimation = false)
		{
			return await Confirm(js, message, null, "Yes", "No", iconClass, smoothAnimation);
		}

		private static async Task<bool> Confirm(this IJSRuntime js, string message, string? title,
		string? okButtonTitle, string? cancelButtonTitle, string? iconClass = null, bool smoothAnimation = false)
		{
			return await js.InvokeAsync<bool>("swalFire", title, message, okButtonTitle, cancelButtonTitle, iconClass, smoothAnimation);
		}

		public static async Task Alert(this IJSRuntime js, string message)
		{
			await js.InvokeVoidAsync("alert", message);
		}

		public static async Task ToastSuccess(this IJSRuntime js, string? message = null, string? caption = null, int timeout = 5000)
		{
			// A null message falls back to Messages.RequestComplete; the timeout is passed
			// unchanged to showToast.
			await js.InvokeVoidAsync("showToast", "success", message ?? Messages.RequestComplete, caption, timeout);
		}

		public static async Task ToastInfo(this IJSRuntime js, string message, string? caption = null, int timeout = 5000)
		{
			await js.InvokeVoidAsync("showToast", "info", message, caption, timeout);
		}

		public static async Task ToastError(this IJSRuntime js, string message, string? caption = null, int timeout = 5000)
		{
			await js.InvokeVoidAsync("showToast", "error", message, caption, timeout);
		}

		public static async Task ToastWarning(this IJSRuntime js, string message, string? caption = null, int timeout = 5000)
		{
			await js.InvokeVoidAsync("showToast", "warning", message, caption, timeout);
		}

		public static async Task CopyToClipboard(this IJSRuntime js, string text, bool focusBeforeCopy = false)
		{
			// Null, empty or whitespace text returns without any JavaScript call.
			if (string.IsNullOrWhiteSpace(text)) { return; }

			if (focusBeforeCopy)
			{
				await js.FocusWindowAsync();
			}
			try
			{
				// Only a JSException from copyToClipboard is ignored; other exceptions, and any
				// from FocusWindowAsync, reach the caller.
				await js.InvokeVoidAsync("copyToClipboard", text);
			}
			catch (Microsoft.JSInterop.JSException)
			{
			}

		}

		public static Task<GlobalSpinner> ShowSpinner(this IJSRuntime js, string? text = null, bool modal = false)
		{
			// The returned spinner stays until it is disposed or the runtime raises Disposing.
			return new GlobalSpinner(js, text, modal).Show();
		}

		public static async Task FocusWindowAsync(this IJSRuntime js)
		{
			await js.InvokeVoidAsync("window.focus");
		}


		#endregion
	}
}


namespace TalleRex.Core.WebPortal.Components.Helpers
{
	#region Using Directives

	using Microsoft.Extensions.DependencyInjection;
	using Microsoft.Extensions.DependencyInjection.Extensions;

	using Radzen;

	using TalleRex.Core.WebPortal.Components.Common;
	using TalleRex.Core.WebPortal.Components.SimpleTable;

	#endregion

	public static class ServicesHelper
	{
		public static void AddWebPortalComponents(this IServiceCollection services, string baseAddress)
		{
			// The Add calls register again on every invocation, while the TryAdd calls below
			// register only when the service type has no registration yet.
			services.AddTransient(typeof(IInnerJS<>), typeof(InnerJS<>));
			services.AddTransient(typeof(IRazorInnerJS<>), typeof(RazorInnerJs<>));
			// The factory runs on each resolve, so each injected HttpClient is a new instance, and
			// an invalid baseAddress throws at resolve time rather than here.
			services.AddTransient<HttpClient>(_ => new HttpClient { BaseAddress = new Uri(baseAddress) });

			services.TryAddTransient<CommonJS>();
			services.TryAddScoped<CryptoServiceWebWorker>();
			services.TryAddScoped<TalleRexIndexedDb>();
			// Defaults that a host replaces by registering its own.
			services.TryAddSingleton<IPageSizeProvider, DefaultPageSizeProvider>();
			services.TryAddSingleton<IErrorHandler, DefaultErrorHandler>();

			services.AddRadzenComponents();
		}
	}
}


namespace TalleRex.Core.WebPortal.Components.GridStack
{
	#region Usings

	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Rendering;
	using Microsoft.JSInterop;
	using Radzen;

	#endregion

	#region ConfigurableGridStackItem Component
	/// <summary>
	/// A component that renders a GridStackItem for a widget,
	/// taking its layout from a cascading default layout function.
	/// </summary>
	public class ConfigurableGridStackItem : ComponentBase
	{
	    #region Parameters

	    /// <summary>
	    /// Content to render inside the grid item.
	    /// </summary>
	    [Parameter]
	    public RenderFragment? ChildContent { get; set; }

		#endregion
		#region Properties

		/// <summary>
		/// Widget ID parameter - required for dashboard integration.
		/// </summary>
		[Parameter]
	    public string WidgetId { get; set; } = string.Empty;

	    /// <summary>
	    /// Cascading parameter that provides access to the method for getting default layout based on WidgetId.
	    /// </summary>
	    [CascadingParameter]
	    public Func<string, int, GridItemLayout>? GetDefaultLayoutFunc { get; set; }

	    /// <summary>
	    /// Recomputed on every parameter set; BuildRenderTree renders nothing while it is null.
	    /// </summary>
	    private GridItemLayout? DefaultLayout { get; set; }

		#endregion
		#region Overrides of ComponentBase

		/// <summary>
		/// Build the render tree for this component.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			if (DefaultLayout is not null)
			{
				__builder.OpenComponent<GridStackItem>(0);
				__builder.AddAttribute(1, "Id", WidgetId);
				__builder.AddAttribute(2, "Width", DefaultLayout.W);
				__builder.AddAttribute(3, "Height", DefaultLayout.H);
				__builder.AddAttribute(4, "PositionX", DefaultLayout.X);
				__builder.AddAttribute(5, "PositionY", DefaultLayout.Y);
				__builder.AddAttribute(6, "MinWidth", DefaultLayout.MinW);
				__builder.AddAttribute(7, "MinHeight", DefaultLayout.MinH);
				// Sequence numbers are fixed constants, as Blazor's render-tree diffing expects;
				// ChildContent is placed inside the GridStackItem through a new fragment.
				__builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) =>
				{
					__builder2.AddContent(9, ChildContent);
				}
				));
				__builder.CloseComponent();
			}
		}

	    /// <inheritdoc />
	    protected override void OnParametersSet()
	    {
	        // Get layout from GridStack component based on WidgetId (if not provided, use defaults)
	        if (GetDefaultLayoutFunc is not null && !string.IsNullOrEmpty(WidgetId))
	        {
		        // Use widget-specific width, with option to set via function
	            DefaultLayout = GetDefaultLayoutFunc(WidgetId, 12);
	        }
	        else
	        {
	            // Fallback when no cascading function is present or WidgetId is empty: width 12
	            // and height 10 at position 0,0, with a minimum of 6 by 5.
	            DefaultLayout = new GridItemLayout
	            {
	                Id = WidgetId,
	                W = 12,
	                H = 10,
	                X = 0,
	                Y = 0,
	                MinW = 6,
	                MinH = 5
	            };
	        }
	        
	        base.OnParametersSet();
	    }

		#endregion
	}
	#endregion
}
