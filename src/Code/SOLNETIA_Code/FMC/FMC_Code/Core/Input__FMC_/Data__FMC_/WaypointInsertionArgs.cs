/*
 * Holds the single waypoint of an insertion request; the replacement args extend it with the
 * waypoint replaced.
 */
using Code.SOLNETIA_Code.Flight_Plan;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_
{
    public class WaypointInsertionArgs
    {
        private FlightplanWaypoint _waypoint;

        public WaypointInsertionArgs(FlightplanWaypoint waypoint)
        {
            _waypoint = waypoint;
        }

        public FlightplanWaypoint GetWaypoint() => _waypoint;
    }
}
