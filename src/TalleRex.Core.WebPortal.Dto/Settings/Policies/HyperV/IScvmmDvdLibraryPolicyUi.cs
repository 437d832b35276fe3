namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;

public interface IScvmmDvdLibraryPolicyUi
{
    LibraryItemUi[] ScvmmDvdLibrary { get; set; }
}
