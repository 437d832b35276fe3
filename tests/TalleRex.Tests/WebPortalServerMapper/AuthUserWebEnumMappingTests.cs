using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;
using TalleRex.Providers.Base.Web;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Login results, user statuses, URL rewrite rules and a contact's rich text format reach the page, and go back,
/// as the member they are where the Enterprise Server or provider enum names it otherwise: WebMapper's by-name
/// conversion no longer throws on them.
/// </summary>
public class AuthUserWebEnumMappingTests
{
	[Fact]
	public void Url_rewrite_rule_keeps_the_providers_members_both_ways()
	{
		// A rule as the IIS provider reads it: its own names (Pattern, And, Custom, Matches) and the IIS numbers.
		var ui = WebMapper.ToUrlRewriteRuleUi(new UrlRewriteRule
		{
			MatchThePatternType = UrlRewritePatternTypes.Pattern,
			ConditionGroupingType = UrlRewriteConditionGroupingTypes.And,
			ActionType = UrlRewriteActionTypes.Custom,
			RedirectType = UrlRewriteRedirectTypes.Found,
			Conditions = [new UrlRewriteCondition { MatchType = UrlRewriteConditionMatchTypes.DoesNotMatch }],
		})!;
		Assert.Equal(UrlRewritePatternTypesUi.ECMAScript, ui.MatchThePatternType);
		Assert.Equal(UrlRewriteConditionGroupingTypesUi.MatchAll, ui.ConditionGroupingType);
		Assert.Equal(UrlRewriteActionTypesUi.CustomResponse, ui.ActionType);
		Assert.Equal(UrlRewriteRedirectTypesUi.Found, ui.RedirectType);
		Assert.Equal(UrlRewriteConditionMatchTypesUi.IsNotPattern, ui.Conditions[0].MatchType);

		// The page's choices go to the provider as the same members (a pattern condition was cast to IsDirectory).
		var rule = WebMapper.ToUrlRewriteRule(new UrlRewriteRuleUi
		{
			MatchThePatternType = UrlRewritePatternTypesUi.Wildcard,
			ConditionGroupingType = UrlRewriteConditionGroupingTypesUi.MatchAny,
			ActionType = UrlRewriteActionTypesUi.Redirect,
			RedirectType = UrlRewriteRedirectTypesUi.Temporary,
			Conditions = [new UrlRewriteConditionUi { MatchType = UrlRewriteConditionMatchTypesUi.IsPattern }],
			ServerVariables = [],
		});
		Assert.Equal(UrlRewritePatternTypes.Wildcard, rule.MatchThePatternType);
		Assert.Equal(UrlRewriteConditionGroupingTypes.MatchAny, rule.ConditionGroupingType);
		Assert.Equal(UrlRewriteRedirectTypes.Temporary, rule.RedirectType);
		Assert.Equal(UrlRewriteConditionMatchTypes.Matches, rule.Conditions[0].MatchType);
	}

	[Fact]
	public void Contact_rich_text_format_default_is_exchanges_UseDefaultSettings()
	{
		var contact = WebMapper.ToEOContact(new ExchangeOnlineContact { UseMapiRichTextFormat = UseMapiRichTextFormats.UseDefaultSettings });
		Assert.Equal(MapiRichTextFormat.Default, contact.MapiRichTextFormat);

		Assert.Equal(UseMapiRichTextFormats.UseDefaultSettings, WebMapper.ToExchangeOnlineContact(contact).UseMapiRichTextFormat);
	}

	[Fact]
	public void Login_two_factor_providers_go_by_their_numbers()
	{
		// The providers a login offers reach the page's selector.
		var ui = WebMapper.ToAuthResultUi(new AuthResult
		{
			Result = AuthResultCode.TwoFactorRequired,
			TwoFactorProviders = [TwoFactorProvider.Email, TwoFactorProvider.Authenticator, TwoFactorProvider.SMS],
		});
		Assert.Equal(new[] { TwoFactorProviderUi.EmailCode, TwoFactorProviderUi.OneTimePassword, TwoFactorProviderUi.SmsCode }, ui.TwoFactorProviders);

		// The chosen one goes back with the code.
		var login = WebMapper.ToAuthLogin(new AuthLoginUi { Login = "jane", Password = "pw", TwoFactorProvider = TwoFactorProviderUi.SmsCode })!;
		Assert.Equal(TwoFactorProvider.SMS, login.TwoFactorProvider);
	}

	[Fact]
	public void Login_on_an_old_expired_password_reaches_the_page_as_success()
	{
		// AuthController signs this login in, as a Success.
		Assert.Equal(AuthResultCodeUi.Success, WebMapper.ToAuthResultUi(new AuthResult { Result = AuthResultCode.OldPasswordExpired }).Result);
	}

	[Fact]
	public void Microsoft_sign_in_result_carries_its_login_type()
	{
		var ui = WebMapper.ToExternalAuthResultUi(new ExternalAuthResult { Result = ExternalAuthResultCode.Success, LoginType = ExternalLoginType.AzureADOAuth });

		Assert.Equal(ExternalLoginTypeUi.Microsoft, ui.LoginType);
	}

	[Fact]
	public void Inactive_and_invited_users_keep_their_status()
	{
		Assert.Equal(UserStatusUi.Invited, WebMapper.ToUserStatusUi(UserStatus.Invited));
		Assert.Equal(UserStatus.Inactive, WebMapper.ToUserStatus(UserStatusUi.Inactive));
	}
}
