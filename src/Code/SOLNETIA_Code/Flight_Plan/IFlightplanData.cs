/*
 * A flight plan section that lists its waypoints, names its section and erases a waypoint.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public interface IFlightplanData
    {
        FlightplanWaypoint[] GetAllWaypoints();
        FlightplanSection GetFlightplanSection();
        void EraseWaypoint(FlightplanWaypoint wp);
    }
}
