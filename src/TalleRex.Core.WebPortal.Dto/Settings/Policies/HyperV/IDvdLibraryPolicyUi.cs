namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

public interface IDvdLibraryPolicyUi
{
    LibraryItemUi[] DvdLibrary { get; set; }
    string DvdLibraryPath { get; set; }
}
