/*
 * Returns the patterns that FlightplanWaypoint's table gives the Custom, Airport and VOR types, so
 * input checks reuse them.
 */
using Code.SOLNETIA_Code.Flight_Plan;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_
{
    public static class FMCRegex
    {
        public static string GetWaypointRegex() => FlightplanWaypoint.WaypointTypeRegexMap[WaypointType.Custom];
        public static string GetAirportRegex() => FlightplanWaypoint.WaypointTypeRegexMap[WaypointType.Airport];
        public static string GetVORRegex() => FlightplanWaypoint.WaypointTypeRegexMap[WaypointType.Vor];
    }
}
