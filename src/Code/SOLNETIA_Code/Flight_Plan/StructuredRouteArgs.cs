/*
 * Carries the parts for building a structured route: origin and destination airport selections,
 * plus departure, enroute and arrival waypoint arrays. Each part is read back through its own
 * getter. The arrays are kept by reference and not copied, so changes made to them after
 * construction show through the getters.
 */
namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class StructuredRouteArgs
    {
        private AirportSelection _origin;
        private FlightplanWaypoint[] _departure;
        private FlightplanWaypoint[] _enroute;
        private FlightplanWaypoint[] _arrival;
        private AirportSelection _destination;

        public StructuredRouteArgs(AirportSelection origin, FlightplanWaypoint[] departure,
            FlightplanWaypoint[] enroute, FlightplanWaypoint[] arrival, FlightplanWaypoint[] approach,
            AirportSelection destination)
        {
            _origin = origin;
            _departure = departure;
            _enroute = enroute;
            _arrival = arrival;
            _destination = destination;
        }

        public AirportSelection GetOrigin() => _origin;
        public FlightplanWaypoint[] GetDepartureWaypoints() => _departure;
        public FlightplanWaypoint[] GetEnrouteWaypoints() => _enroute;
        public FlightplanWaypoint[] GetArrivalWaypoints() => _arrival;
        public AirportSelection GetDestination() => _destination;
    }
}
