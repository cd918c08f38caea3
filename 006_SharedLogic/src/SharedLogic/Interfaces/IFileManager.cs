/*
 * Platform-dependent file contract: a per-path watchability check plus a string prefix property.
 */
namespace SharedLogic.Interfaces
{
    public interface IFileManager
    {
        bool IsWatchableFileOnPlatform(string filePath);
        string DISABLE_STRING_PARSE_PREFIX { get; }
    }
}
