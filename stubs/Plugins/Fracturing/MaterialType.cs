// Stands in for the surface material enum that the fracturing plugin's FracturedObject carries (shared with the game as Enums.MaterialType).
namespace Enums
{
    /// <summary>
    /// The surface a hit lands on; picks the impact sound, debris effect and decal.
    /// </summary>
    public enum MaterialType
    {
        Blood,
        Concrete,
        Glass,
        Sparks,
        Wood,
        Fire,
        Leaves,
        Fabric,
        Clay,
        Metal
    }
}
