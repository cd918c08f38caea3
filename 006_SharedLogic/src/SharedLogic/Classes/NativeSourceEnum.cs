/*
 * Records where a FileItem came from: the watch folder or an import.
 */
namespace SharedLogic.Classes
{
	public enum NativeSourceEnum
	{
		WatchFolder = 1,
		ImportToZenvivo = 2,
	}
}
