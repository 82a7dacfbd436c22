/// <summary>
/// Holds only a nested enum that has no members.
/// </summary>
public class SummaryScreenField
{
    public enum ActiveSummaryField { }
}
