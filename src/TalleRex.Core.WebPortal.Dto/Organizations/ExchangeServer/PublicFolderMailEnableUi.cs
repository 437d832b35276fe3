/*
 * Holds the account name and domain strings used when mail-enabling a public folder.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

public class PublicFolderMailEnableUi
{
    public string AccountName { get; set; }
    public string Domain { get; set; }
}
