using System;

/// <summary>
/// One grade band of an endless mode: a score in [lowerbound, upperbound) earns className.
/// </summary>
[Serializable]
public class ScoreClassInterval
{
    public string className;
    public string badgeColor;
    public string talkWord;
    public float lowerbound;
    public float upperbound;
}
