/*
 * A section that takes a waypoint right after a target and reports whether it did.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public interface IInsertableFlightplanData
    {
        bool TryInsertNextWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint target);
    }
}
