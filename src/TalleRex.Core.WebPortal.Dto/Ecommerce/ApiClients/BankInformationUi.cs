/*
 * Bank details with a nested address; the nullable account type starts at D on a new instance,
 * though an explicit null replaces it.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public class BankInformationUi
{
    public string Name { get; set; }
    public AddressBankInfoUi Address { get; set; }
    public string BankId { get; set; }
    public string BankAccountNumber { get; set; }
    public BankAccountType? BankAccountType { get; set; } = TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.BankAccountType.D;
}
