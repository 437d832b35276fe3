using System.Xml.Serialization;

namespace TalleRex.Providers.Base.Virtualization.Config;

/// <summary>
/// A virtualization library (OS templates or DVD images) as the text stored in the VPS policy settings: the
/// portal's mapper (WebMapper.VirtualServersPolicy and .EmailSignatures) reads LibraryItems from the stored text and stores Xml back. The
/// text is the library items written by XmlSerializer; a missing or empty text holds no items.
/// </summary>
public class ConfigFile
{
    private static readonly XmlSerializer Serializer = new(typeof(LibraryItem[]));

    public ConfigFile(string xml)
    {
        LibraryItems = string.IsNullOrWhiteSpace(xml)
            ? []
            : (LibraryItem[])Serializer.Deserialize(new StringReader(xml));
    }

    public ConfigFile(LibraryItem[] items)
    {
        LibraryItems = items ?? [];
    }

    public LibraryItem[] LibraryItems { get; }

    public string Xml
    {
        get
        {
            var writer = new StringWriter();
            Serializer.Serialize(writer, LibraryItems);
            return writer.ToString();
        }
    }
}
