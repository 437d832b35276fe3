using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Models whose producer leaves a member unset: a payment profile holds either a card or a bank account,
/// and a bot exchange may have recorded no prompt usage. The page gets the profile or the row, the unset
/// member left empty.
/// </summary>
public class EcommerceBotNullMemberMappingTests
{
	[Fact]
	public void Customer_profile_for_import_keeps_a_bank_account_profile_and_a_card_profile()
	{
		var profile = new CustomerProfile
		{
			CustomerProfileId = "501",
			PaymentProfiles =
			[
				new CustomerPaymentProfile { CustomerPaymentProfileId = "1", BankAccount = new CustomerPaymentProfileBankAccount { NameOnAccount = "Ann Lee", BankName = "First Bank" } },
				new CustomerPaymentProfile { CustomerPaymentProfileId = "2", CreditCard = new CustomerPaymentProfileCreditCard { CardNumber = "XXXX1111", ExpirationDateYear = 2030 } }
			]
		};

		var ui = profile.ToCustomerProfileUi();

		// The bank account profile has no card, the card profile no bank account.
		Assert.Equal(2, ui.PaymentProfiles.Length);
		Assert.Null(ui.PaymentProfiles[0].CreditCard);
		Assert.Equal("First Bank", ui.PaymentProfiles[0].BankAccount.BankName);
		Assert.Null(ui.PaymentProfiles[1].BankAccount);
		Assert.Equal("XXXX1111", ui.PaymentProfiles[1].CreditCard.CardNumber);
	}

	[Fact]
	public void Bot_history_row_without_prompt_usage_keeps_its_messages()
	{
		var row = WebMapper.ToBotConversationItemRow(new BotConversationHistoryItem { Id = 7, UserMessage = "Hi", BotMessage = "Hello" })!;

		// No usage was recorded: the export writes its placeholder for the missing list.
		Assert.Equal("Hi", row.UserMessage);
		Assert.Equal("Hello", row.BotMessage);
		Assert.Null(row.PromptUsageInfos);
	}
}
