/// <summary>
/// Four OSMType values, each given an explicit number from 0 to 3.
/// </summary>
public enum OSMType
{
    DISCOVERY = 0,
    NOTICE = 1,
    PICKUP = 2,
    WARNING = 3,
}
