// Stand-in for macOS/Xamarin.Mac: the MobileCoreServices type identifier BellaTo uses (see Host.cs).
using Foundation;

namespace MobileCoreServices
{
    public static class UTType
    {
        public static NSString FileURL { get; } = new NSString("public.file-url");
    }
}
