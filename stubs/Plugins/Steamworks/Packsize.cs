// Stands in for Steamworks.NET's Packsize check.
namespace Steamworks
{
    /// <summary>
    /// Checks that the structs' packing matches the native library's.
    /// </summary>
    public static class Packsize
    {
        /// <summary>
        /// True: the in-memory API has no native structs to mismatch.
        /// </summary>
        public static bool Test()
        {
            return true;
        }
    }
}
