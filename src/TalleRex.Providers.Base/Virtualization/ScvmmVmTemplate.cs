namespace TalleRex.Providers.Base.Virtualization;

public class ScvmmVmTemplate
{
}
