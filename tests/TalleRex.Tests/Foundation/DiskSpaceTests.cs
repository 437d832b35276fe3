using TalleRex.Base.Utilities;

namespace TalleRex.Tests.Foundation;

public class DiskSpaceTests
{
	[Fact]
	public void GetCurrentDiskFreeSpacePercents_IsTheFreeShareOfTheApplicationsDisk_InPercent()
	{
		var drive = new DriveInfo(Path.GetPathRoot(AppContext.BaseDirectory)!);
		double expected = drive.AvailableFreeSpace * 100.0 / drive.TotalSize;

		double percents = FileUtils.GetCurrentDiskFreeSpacePercents();

		Assert.InRange(percents, expected - 1, expected + 1);
	}
}
