/// <summary>
/// A page of the MCDU: its category and the lines it gives texts and data channels to.
/// </summary>
public class FMCPage
{
    public enum FMCPageCategory
    {
        F_PLN,
        WAYPOINTSEL,
        INIT
    }

    private FMCPageCategory _category;
    private FMCPageElement[] _elements;

    public FMCPage(FMCPageCategory category, params FMCPageElement[] elements)
    {
        _category = category;
        _elements = elements;
    }

    public FMCPageCategory GetFMCPageCategory() => _category;
    public FMCPageElement[] GetElements() => _elements;
}
