/*
 * Configures Serilog logging first, then starts the AppKit application run loop.
 */
namespace BellaTo
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			UtopiaClientSharedResources.Configuration.SerilogConfiguration.Initialize(null, false, false);
				
			AppKit.NSApplication.Init();
			AppKit.NSApplication.Main(args);
		}
	}
}
