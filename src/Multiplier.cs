/// <summary>
/// Inspector pair for one combo level: its score factor and how many seconds the level lasts.
/// </summary>
[System.Serializable]
public struct Multiplier
{
    public float multiplier;
    public float duration;
}
