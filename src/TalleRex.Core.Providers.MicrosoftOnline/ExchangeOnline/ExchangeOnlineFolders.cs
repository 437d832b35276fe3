/*
 * Holds the folder names Calendar and Contacts as string constants.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public static class ExchangeOnlineFolders
{
    public const string Calendar = "Calendar";
    public const string Contacts = "Contacts";
}
