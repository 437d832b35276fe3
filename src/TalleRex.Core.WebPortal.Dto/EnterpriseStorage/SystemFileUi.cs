/*
 * A file or directory entry with names, URL, UNC path, size, and created and changed times.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class SystemFileUi
{
    public string Name { get; set; }
    public string FullName { get; set; }
    public bool IsDirectory { get; set; }
    public bool IsEmpty { get; set; }
    public string Url { get; set; }
    public string UncPath { get; set; }
    
    public long Size { get; set; }
    public DateTime Created { get; set; }
    public DateTime Changed { get; set; }
}
