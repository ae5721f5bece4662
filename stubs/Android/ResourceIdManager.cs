// Stand-in for Android's Android.Runtime.ResourceIdManager (Mono.Android): there is no Android
// runtime here, so there are no library resource ids to renumber and UpdateIdValues does nothing.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
