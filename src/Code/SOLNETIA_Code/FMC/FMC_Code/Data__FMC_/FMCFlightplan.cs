/*
 * Holds one route, created with the object; GlobalFlightData sets the static instance when it
 * wakes.
 */
using Code.SOLNETIA_Code.Flight_Plan;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_
{
    public class FMCFlightplan
    {
        public static FMCFlightplan instance;

        private FlightplanRoute _route = new FlightplanRoute();

        public FlightplanRoute GetRoute() => _route;
    }
}
