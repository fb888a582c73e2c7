// Stands in for Steamworks.NET's EResult enum.
namespace Steamworks
{
    /// <summary>
    /// Outcome of a request to the backend.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }
}
