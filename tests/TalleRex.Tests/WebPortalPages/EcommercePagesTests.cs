using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Ecommerce pages (part 022): a product's picture is shown inline as a data URL whose MIME subtype is
/// the file's extension.</summary>
public class EcommercePagesTests : BunitContext
{
	public EcommercePagesTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		var controller = DispatchProxy.Create<IEcommerceController, FileOnlyController>();
		Services.AddSingleton(controller);
	}

	[Fact]
	public void AProductImageIsShownAsADataUrlTypedByItsExtension()
	{
		var cut = Render<ProductImage>(p => p.Add(x => x.ImageId, 7));

		Assert.Equal("data:image/png;base64,QUJD", cut.Find("img").GetAttribute("src"));
	}

	/// <summary>Answers GetFile only: the one call ProductImage makes.</summary>
	public class FileOnlyController : DispatchProxy
	{
		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
			targetMethod?.Name == nameof(IEcommerceController.GetFile)
				? Task.FromResult(new FileInfoUi { Name = "photo.png", Base64 = "QUJD" })
				: throw new InvalidOperationException(targetMethod?.Name);
	}
}
