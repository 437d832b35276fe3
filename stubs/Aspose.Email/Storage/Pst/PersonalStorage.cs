// Stand-in for Aspose.Email (a paid library, not used here): a plain stand-in. Reading and writing PST/MSG
// files is not feasible without it, so the entry points that open a file or parse a message refuse with
// NotSupportedException; no licence is ever reported valid.
// A PST file. Opening or creating one needs the real library, so FromFile and Create refuse.
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst;

public class PersonalStorage : IDisposable
{
    private PersonalStorage()
    {
    }

    public FolderInfo RootFolder { get; } = new(string.Empty);

    public static PersonalStorage FromFile(string path, bool writable)
    {
        throw new NotSupportedException("Aspose.Email stand-in: PST files cannot be opened here (" + path + ").");
    }

    public static PersonalStorage Create(string path, FileFormatVersion version)
    {
        throw new NotSupportedException("Aspose.Email stand-in: PST files cannot be written here (" + path + ").");
    }

    public FolderInfo GetFolderById(string entryId) =>
        RootFolder.Find(entryId) ?? throw new ArgumentException("No folder with entry id " + entryId, nameof(entryId));

    public MapiMessage ExtractMessage(MessageInfo messageInfo)
    {
        throw new NotSupportedException("Aspose.Email stand-in: messages cannot be read from a PST here.");
    }

    public void Dispose()
    {
    }
}
