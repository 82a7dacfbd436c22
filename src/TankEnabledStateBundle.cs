/// <summary>
/// Plain value pair holding an enabled flag and a float delay.
/// </summary>
public struct TankEnabledStateBundle
{
    public bool enabled;
    public float delay;
}
