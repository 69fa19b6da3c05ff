/*
 * Builds one flight plan from its section objects: origin, SID, enroute, STAR and destination,
 * plus an alternate and a company route held alongside. Reads flatten the sections in flying order
 * into one array, and the structural checks look for airport waypoints at that array's ends. Edits
 * either search the sections for a waypoint (erase) or follow the section tag stored on the
 * waypoint (replace), so the tags set by the section classes must stay current. Erasing a waypoint
 * refreshes the FMC page and then raises a static event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class FlightplanRoute
    {
        /// <summary>
        /// Static, so it fires for erasures in any route. It is raised only after the section has
        /// removed the waypoint and the FMC page refresh was requested.
        /// </summary>
        public static event Action<FlightplanWaypoint> OnFlightplanWaypointErased;
        public OriginFlightplanData GetOriginData() => _originFlightplanData;
        public DestinationFlightplanData GetDestinationData() => _destinationFlightplanData;
        public AlternateFlightplanData GetAlternateFlightplanData() => _alternateFlightplanData;
        public DepartureProcedureData GetDepartureProcedureData() => _departureProcedureData;
        public EnrouteData GetEnrouteData() => _enrouteData;
        public ArrivalProcedureData GetArrivalProcedureData() => _arrivalProcedureData;
        public CompanyRoute GetCompanyRoute() => _companyRoute;

        public void SetCompanyRoute(CompanyRoute companyRoute) => _companyRoute = companyRoute;

        /// <summary>
        /// Replaces any existing company route with a new one built from the origin and destination
        /// airport data. It passes whatever data the selections hold, null included, so call it
        /// after both airports are selected.
        /// </summary>
        public void BuildCoRoute()
        {
            _companyRoute = new CompanyRoute();
            _companyRoute.SetCoRouteID(_originFlightplanData.GetSelectedAirport().GetAirportJS(),
                _destinationFlightplanData.GetSelectedAirport().GetAirportJS(), 0);
        }

        /// <summary>
        /// Rebuilds the full route array to check it; a null entry at either end or inside counts.
        /// </summary>
        private bool WaypointsHasNull()
        {
            var waypoints = GetCompleteRouteWaypoints();

            foreach (var wp in waypoints)
            {
                if (wp == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Order matters: index 0 is always the origin airport waypoint and the last index is
        /// always the destination's, so the result always has at least 2 entries. With no SID,
        /// enroute or STAR waypoints it holds exactly those 2. With no airport chosen an end is an
        /// empty Undefined waypoint; it is null only once it was erased.
        /// </summary>
        public FlightplanWaypoint[] GetCompleteRouteWaypoints()
        {
            var outputList = new List<FlightplanWaypoint>();
            // The airport waypoints are read straight from the selections, not through
            // GetAllWaypoints, so they are not retagged here. The alternate is never part of this
            // array.
            outputList.Add(GetOriginData().GetSelectedAirport().GetWaypoint());
            var sidWaypoints = GetDepartureProcedureData().GetAllWaypoints();
            outputList.AddRange(sidWaypoints);
            Debug.Log(string.Format("Added {0} SID waypoints.", sidWaypoints.Length));
            var enrouteWaypoints = GetEnrouteData().GetAllWaypoints();
            outputList.AddRange(enrouteWaypoints);
            Debug.Log(string.Format("Added {0} enroute waypoints.", enrouteWaypoints.Length));
            var starWaypoints = GetArrivalProcedureData().GetAllWaypoints();
            outputList.AddRange(starWaypoints);
            Debug.Log(string.Format("Added {0} STAR waypoints.", starWaypoints.Length));
            outputList.Add(GetDestinationData().GetSelectedAirport().GetWaypoint());
            return outputList.ToArray();
        }

        /// <summary>
        /// Searches the sections in a fixed order (origin, destination, alternate, SID, STAR,
        /// enroute) and acts on the first one that holds the waypoint. A waypoint listed in two
        /// sections is erased only from the first. A waypoint found nowhere changes nothing, and
        /// the closing log runs either way.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint waypointToErase)
        {
            var allDatas = new List<IFlightplanData>();

            allDatas.Add(GetOriginData());
            allDatas.Add(GetDestinationData());
            allDatas.Add(GetAlternateFlightplanData());
            allDatas.Add(GetDepartureProcedureData());
            allDatas.Add(GetArrivalProcedureData());
            allDatas.Add(GetEnrouteData());

            Debug.Log("Searching for Waypoint: " + waypointToErase.GetWaypointRealName() + " to erase...");

            foreach (var dataset in allDatas)
            {
                // For origin, destination and alternate, reading the waypoints also retags their
                // airport waypoint as a side effect of GetAllWaypoints.
                var waypointsInSet = dataset.GetAllWaypoints();

                if (waypointsInSet.Contains(waypointToErase))
                {
                    Debug.Log(string.Format("Found Waypoint: {0} in section: {1}.", waypointToErase.GetWaypointRealName(),
                        dataset.GetFlightplanSection()));

                    // The removable flag is checked here for every section. Airport waypoints
                    // locked by the AirportJSON overload of SetSelectedAirport end up in the error
                    // branch.
                    if (waypointToErase.IsRemovable())
                    {
                        dataset.EraseWaypoint(waypointToErase);
                        // Runs after the section has changed, and event listeners are notified
                        // last.
                        FMCController.Instance.RefreshFMCPage();
                        OnFlightplanWaypointErased?.Invoke(waypointToErase);
                        Debug.Log("Erased Waypoint: " + waypointToErase.GetWaypointRealName() + " from waypoints.");
                        break;
                    }

                    Debug.LogError("Unable to Erase Non-Rem. Waypoint: " + waypointToErase.GetWaypointRealName() +
                                   " from waypoints.");
                    break;
                }
            }

            Debug.Log("Waypoint Erase operation has concluded.");
        }

        public bool TryReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement)
        {
            if (target == null)
            {
                Debug.LogError("Received a null target waypoint to replace.");
                return false;
            }

            if (replacement == null)
            {
                Debug.LogError("Received a null replacement waypoint to replace.");
                return false;
            }

            bool withinRoute = false;

            // Dispatch follows the target's section tag, not a search. A tag that no longer
            // matches sends the call to a list that lacks the target, where ReplaceWaypoint
            // changes nothing.
            FlightplanSection targetFpSection = target.GetWaypointFlightplanSection();

            switch (targetFpSection)
            {
                case FlightplanSection.SID:
                    GetDepartureProcedureData().ReplaceWaypoint(target, replacement);
                    withinRoute = true;
                    break;
                case FlightplanSection.Enroute:
                    GetEnrouteData().ReplaceWaypoint(target, replacement);
                    withinRoute = true;
                    break;
                case FlightplanSection.STAR:
                    GetArrivalProcedureData().ReplaceWaypoint(target, replacement);
                    withinRoute = true;
                    break;
                default:
                    Debug.LogError("Found no match for replacement waypoint to insert into Fp route.");
                    break;
            }

            if (withinRoute)
            {
                Debug.Log(string.Format("Replaced {0} with {1} / Section: {2}", target.GetWaypointRealName(),
                    replacement.GetWaypointRealName(), replacement.GetWaypointFlightplanSection()));
            }

            // Returns true whenever the tag is SID, Enroute or STAR, even if that section did not
            // hold the target. Origin, Destination and Undefined tags give false with an error.
            return withinRoute;
        }

        /// <summary>
        /// Appends by section: SID, STAR and Enroute go to their own lists, an Origin section also
        /// goes to the enroute list, and any other section is ignored without a log.
        /// </summary>
        public void AddWaypoint(FlightplanWaypoint waypoint, FlightplanSection section)
        {
            switch (section)
            {
                case FlightplanSection.Origin:
                    _enrouteData.AddWaypoint(waypoint);
                    break;
                case FlightplanSection.SID:
                    _departureProcedureData.AddWaypoint(waypoint);
                    break;
                case FlightplanSection.Enroute:
                    _enrouteData.AddWaypoint(waypoint);
                    break;
                case FlightplanSection.STAR:
                    _arrivalProcedureData.AddWaypoint(waypoint);
                    break;
            }
        }

        /// <summary>
        /// Returns false unless an origin airport is set and both ends of the complete route are
        /// Airport waypoints. Example: with an origin set, a route whose last entry has type
        /// Undefined gives false, even if SID and enroute waypoints exist.
        /// </summary>
        public bool ValidRouteStructure()
        {
            bool validStructure = false;

            if (GetOriginData().IsInitialized())
            {
                FlightplanWaypoint[] waypoints = GetCompleteRouteWaypoints();
                // These log lines run before the length checks; a null end waypoint logs no name.
                Debug.Log("VRS 0 :: " + waypoints[0]?.GetWaypointRealName());
                Debug.Log("VRS ^1 :: " + waypoints[waypoints.Length - 1]?.GetWaypointRealName());

                if (waypoints.Length == 0)
                {
                    return false;
                }

                bool atLeastTwoWaypoints = waypoints.Length >= 2;

                if (atLeastTwoWaypoints == false)
                {
                    return false;
                }

                // The null check only runs for a 2-entry route; with more entries a null end
                // waypoint fails the Airport checks below.
                if (waypoints.Length == 2)
                {
                    if (WaypointsHasNull())
                    {
                        Debug.LogError(
                            "Waypoints has only 2 elements and one of them is NULL. returning INVALID route bool.");
                        return false;
                    }
                }

                // With the null-conditional, a null end gives a null type, which is not Airport,
                // so it fails without throwing.
                bool firstWpIsAirport = waypoints[0]?.GetWaypointType() == WaypointType.Airport;
                bool lastWpIsAirport = waypoints[waypoints.Length - 1]?.GetWaypointType() == WaypointType.Airport;
                bool hasAirportAtBothEnds = firstWpIsAirport && lastWpIsAirport;

                Debug.Log(string.Format("Valid route structure: {0}", hasAirportAtBothEnds));


                validStructure = hasAirportAtBothEnds;
            }
            else
            {
                Debug.LogError("Invalid route structure.");
            }

            return validStructure;
        }

        public bool DirectRouteCreationPossible()
        {
            // Checks only that the selection objects exist, not that they hold an airport. The
            // selections start non-null, so this stays true unless a null selection was assigned
            // through SetSelectedAirport.
            bool originValid = _originFlightplanData.GetSelectedAirport() != null;
            bool destinationValid = _destinationFlightplanData.GetSelectedAirport() != null;

            return originValid && destinationValid;
        }

        /// <summary>
        /// Clears origin, SID, STAR and enroute; the destination, alternate and company route are
        /// left as they are.
        /// </summary>
        public void ClearAllData()
        {
            GetOriginData().ClearAllData();
            GetDepartureProcedureData().ClearAllData();
            GetArrivalProcedureData().ClearAllData();
            GetEnrouteData().ClearAllData();
        }

        /// <summary>
        /// Each section object is created once with the route, and the getters hand out these same
        /// instances, so edits made through them change this route.
        /// </summary>
        private OriginFlightplanData _originFlightplanData = new OriginFlightplanData();
        private DestinationFlightplanData _destinationFlightplanData = new DestinationFlightplanData();
        private AlternateFlightplanData _alternateFlightplanData = new AlternateFlightplanData();
        private DepartureProcedureData _departureProcedureData = new DepartureProcedureData();
        private EnrouteData _enrouteData = new EnrouteData();
        private ArrivalProcedureData _arrivalProcedureData = new ArrivalProcedureData();
        private CompanyRoute _companyRoute = new CompanyRoute();
    }
}
