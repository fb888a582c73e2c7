/// <summary>
/// A level sub-part with exactly LevelInfoBase's fields; LevelInfo sums their scores.
/// </summary>
[System.Serializable]
public class LevelSubPartInfo : LevelInfoBase
{
}
