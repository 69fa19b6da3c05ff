namespace Code.SOLNETIA_Code.Flight_Plan
{
    /// <summary>
    /// Base of the navigation database records.
    /// </summary>
    public class FMCDataJS
    {
    }
}
