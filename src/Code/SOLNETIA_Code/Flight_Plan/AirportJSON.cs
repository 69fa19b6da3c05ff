/*
 * An airport record holding only its ident, e.g. "LFPG" from the FROM/TO entry.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class AirportJSON : FMCDataJS
    {
        public string ident;
    }
}
