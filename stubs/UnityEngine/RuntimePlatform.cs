// Stands in for the engine's UnityEngine.RuntimePlatform (the platforms the player runs on).

namespace UnityEngine
{
    /// <summary>The platform the game runs on.</summary>
    public enum RuntimePlatform
    {
        /// <summary>Mac editor.</summary>
        OSXEditor = 0,
        /// <summary>Mac player.</summary>
        OSXPlayer = 1,
        /// <summary>Windows player.</summary>
        WindowsPlayer = 2,
        /// <summary>Windows editor.</summary>
        WindowsEditor = 7,
        /// <summary>iOS.</summary>
        IPhonePlayer = 8,
        /// <summary>Xbox 360.</summary>
        XBOX360 = 10,
        /// <summary>PlayStation 3.</summary>
        PS3 = 9,
        /// <summary>Android.</summary>
        Android = 11,
        /// <summary>Linux player.</summary>
        LinuxPlayer = 13,
        /// <summary>Windows Store (x86).</summary>
        MetroPlayerX86 = 18,
        /// <summary>PlayStation Vita.</summary>
        PSP2 = 24,
        /// <summary>PlayStation 4.</summary>
        PS4 = 25,
        /// <summary>Xbox One.</summary>
        XboxOne = 27
    }
}
