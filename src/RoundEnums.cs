// The ball variations. FirstVariation and SecondVariation are numbered from 1 because the numbers
// in RivalModeModel.GroupDataJson are their underlying values.

public enum MovementType
{
    Fast,
    Slow,
}

public enum SpeedType
{
    Nothing,
    Impulse,
    ImpulseEaseIn,
    ImpulseEaseOut,
}

public enum FirstVariation
{
    ChangeNothing = 1,
    ChangeFastSlow,
    ChangeFastSlowAndDirection,
    ChangeDirection,
}

public enum SecondVariation
{
    Nothing = 1,
    ImpulseEaseOut,
    ImpulseEaseIn,
    Impulse,
    SuddenlySlow,
}
