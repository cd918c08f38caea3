namespace DalreRix
{
    /// <summary>
    /// Bookmark levels passed to the document's AutoBookmarks; 0 means no bookmarks.
    /// </summary>
    public enum BookMarkDepth
    {
        Low = 1,
        Medium = 2,
        High = 3,
    }
}
