/*
 * Stores one shared manager per type T; Initialize assigns it and Instance reads it back.
 */
namespace SharedLogic.PlatformSpecificManagers
{
    public static class PlatformSpecificManagerProvider<T>
    {
        public static T Instance { get; private set; }

        public static void Initialize(T manager)
        {
            Instance = manager;
        }
    }
}
