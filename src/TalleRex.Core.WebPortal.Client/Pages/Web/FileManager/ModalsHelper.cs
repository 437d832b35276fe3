/*
 * Static helpers for the modals: one joins a folder path and a name with backslashes, and one
 * checks whether a name is already used in a folder.
 */
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager
{
    public static class ModalsHelper
    {
        public static string GetFullRelativePath(string path, string name)
        {
            // The root "\" gives "\a.txt", while "\docs" gives "\docs\a.txt".
            return path == "\\" ? path + name : path + "\\" + name;
        }

        public static async Task<bool> NameExists(IFileManagerController controller, int packageId, string folderPath, string name)
        {
            var files = await controller.GetFiles(packageId, folderPath);
            // Only the given name is trimmed, and names are compared ignoring case, so "
            // Report.TXT" matches "report.txt".
            return files.Any(x => string.Equals(x.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
