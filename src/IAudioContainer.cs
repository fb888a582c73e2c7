using UnityEngine;

/// <summary>
/// An audio asset that UtilsAudio loads, initialises once and keeps under its asset type.
/// </summary>
public interface IAudioContainer
{
    /// <summary>
    /// Builds the container's lookups; runs once, before the container is used.
    /// </summary>
    void Initialise();

    /// <summary>
    /// A random clip for the category, an int that each container reads as its own enum; null
    /// when there is none.
    /// </summary>
    AudioClip GetRandomClip(int category);

    /// <summary>
    /// The asset type the container holds the clips of.
    /// </summary>
    UtilsAudio.AssetTypes AudioAssetType { get; }
}
