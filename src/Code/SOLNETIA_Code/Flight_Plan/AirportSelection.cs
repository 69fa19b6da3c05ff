namespace Code.SOLNETIA_Code.Flight_Plan
{
    /// <summary>
    /// A selected airport and its route waypoint; with no airport the waypoint is an empty
    /// Undefined one.
    /// </summary>
    public class AirportSelection
    {
        private AirportJSON _airport;
        private FlightplanWaypoint _waypoint;

        public AirportSelection(AirportJSON airport)
        {
            SetAirport(airport);
        }

        public AirportJSON GetAirportJS() => _airport;

        public void SetAirport(AirportJSON airport)
        {
            _airport = airport;
            _waypoint = new FlightplanWaypoint(airport);
        }

        public FlightplanWaypoint GetWaypoint() => _waypoint;
        public void SetWaypoint(FlightplanWaypoint waypoint) => _waypoint = waypoint;

        public void ClearAll()
        {
            SetAirport(null);
        }
    }
}
