/*
 * Carries a waypoint to insert and the waypoint it replaces; the base class holds the inserted
 * one.
 */
using Code.SOLNETIA_Code.Flight_Plan;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_
{
    public class DiscontinuityReplacementArgs : WaypointInsertionArgs
    {
        private FlightplanWaypoint _replaced;

        public DiscontinuityReplacementArgs(FlightplanWaypoint replaced, FlightplanWaypoint inserted) : base(inserted)
        {
            _replaced = replaced;
        }

        public FlightplanWaypoint GetReplacedWaypoint() => _replaced;
    }
}
