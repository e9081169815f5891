/// <summary>
/// Defines four named values, numbered zero through three in declaration order.
/// </summary>
public enum BonosTypes
{
    AllRed,
    AllGreen,
    Slowmotion,
    AddLife
}
