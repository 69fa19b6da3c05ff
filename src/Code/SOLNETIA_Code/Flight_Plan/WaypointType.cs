/*
 * Kinds a flight plan waypoint can have; Undefined, as value 0, is the default.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public enum WaypointType
    {
        Undefined,
        Custom,
        Fix,
        Vor,
        Vordme,
        Vortac,
        Ndb,
        Rnav,
        Intersection,
        Airport,
        Runway,
        User,
        discontinuity
    }
}
