/*
 * RoundData holds one round's speed, side (left by default) and movement (Fast by default);
 * GroupData holds two variation lists.
 */
using System;
using System.Collections.Generic;

public class RoundData
{
    public SpeedType  SpeedType;
    public bool       IsFromLeft        = true;
    public MovementType MovementType    = MovementType.Fast;
}


[Serializable]
public class GroupData
{
    public List<FirstVariation>    FirstVariation  = new List<FirstVariation>();
    public List<SecondVariation>   SecondVariation = new List<SecondVariation>();
}
