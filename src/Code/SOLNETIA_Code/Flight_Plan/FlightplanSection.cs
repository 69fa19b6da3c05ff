/*
 * Names the parts of a flight plan; Undefined, as value 0, is the default.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public enum FlightplanSection
    {
        Undefined,
        Origin,
        SID,
        Enroute,
        STAR,
        Approach,
        Destination
    }
}
