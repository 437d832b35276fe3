/*
 * Collects the input for creating a public folder: parent path, folder name, whether to
 * mail-enable it with an account name and domain, a MailEnabledVisible flag, and a string array of
 * parent folders, all null or false until set.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

public class PublicFolderCreateUi
{
    public bool MailEnabledVisible { get; set; }

    public string ParentFolder { get; set; }
    public string FolderName { get; set; }
    public bool MailEnabled { get; set; }
    public string AccountName { get; set; }
    public string Domain { get; set; }

    public string[] ParentFoders { get; set; }
}
