// Stands in for Steamworks.NET's DllCheck.
namespace Steamworks
{
    /// <summary>
    /// Checks that the native libraries are the expected version.
    /// </summary>
    public static class DllCheck
    {
        /// <summary>
        /// True: the in-memory API loads no native library.
        /// </summary>
        public static bool Test()
        {
            return true;
        }
    }
}
