namespace TalleRex.Core.Server;

/// <summary>The Core.Server agent: an ASP.NET Core Web API over the controllers that run the providers.</summary>
public class Program
{
	public static void Main(string[] args)
	{
		WebApplication app = CreateApp(args);
		app.Run();
	}

	public static WebApplication CreateApp(string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		builder.Services.AddControllers();
		WebApplication app = builder.Build();
		app.MapControllers();
		return app;
	}
}
