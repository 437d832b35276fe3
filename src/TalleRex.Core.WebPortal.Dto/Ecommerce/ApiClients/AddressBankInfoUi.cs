namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

/// <summary>
/// The address of the bank of an ACH account (BankInformationUi.Address). Like its Enterprise Server
/// twin AddressBankInfo, no caller reads a member of it yet.
/// </summary>
public class AddressBankInfoUi
{
}
