using TalleRex.Core.WebPortal.Server.Services.File;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Cleaning the directory of a file cleans the directory itself, under the space's root, and never
/// names the file.
/// </summary>
public class FileManagerServiceTests
{
	[Fact]
	public async Task The_directory_of_the_file_is_cleaned_without_the_file_name()
	{
		var fakes = new OrganizationServiceFakes();

		await new FileManagerService(fakes.Provider).CleanDirectory(4, "Reports", "ConsumptionReport_org_2026-03-15.xlsx");

		Assert.Equal([4, @"\Reports", true], fakes.ArgsOf("CleanDirectory"));
	}
}
