/*
 * Holds the contents of each flight plan section. The SID, enroute and STAR sections each keep an
 * ordered waypoint list, while origin, destination and alternate each keep a single airport
 * selection. Every list-based class tags each waypoint it adds, inserts or replaces with the
 * section its GetFlightplanSection returns, so a waypoint carries the section it was last placed
 * in. Subclasses change only that return value: ArrivalProcedureData yields STAR,
 * DestinationFlightplanData yields Destination, and AlternateFlightplanData inherits Destination.
 * FlightplanRoute reads these sections in flying order to build the full route and sends
 * replacements to a section by that tag. FrequencyData stands apart and only formats two integers
 * as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    /// <summary>
    /// Adds no members, so it behaves exactly like DestinationFlightplanData, including tagging its
    /// airport waypoint Destination rather than a section of its own.
    /// </summary>
    public class AlternateFlightplanData : DestinationFlightplanData
    {
    }

    /// <summary>
    /// Shares all list handling with DepartureProcedureData; only the overridden section changes,
    /// so waypoints placed here are tagged STAR.
    /// </summary>
    public class ArrivalProcedureData : DepartureProcedureData
    {
        public override FlightplanSection GetFlightplanSection() => FlightplanSection.STAR;
    }

    /// <summary>
    /// Keeps the waypoints in flying order in a private list; callers read copies through
    /// GetAllWaypoints and change the order only through the methods below.
    /// </summary>
    public class DepartureProcedureData : IInsertableFlightplanData, IFlightplanData
    {
        /// <summary>
        /// Entries are compared by reference, since FlightplanWaypoint does not override Equals.
        /// The same instance may appear twice, and Contains, IndexOf and Remove then act on its
        /// first occurrence.
        /// </summary>
        private List<FlightplanWaypoint> _waypoints = new List<FlightplanWaypoint>();

        public void AddWaypoint(FlightplanWaypoint waypoint)
        {
            _waypoints.Add(waypoint);
            // GetFlightplanSection is virtual, so in ArrivalProcedureData this same call tags the
            // waypoint STAR.
            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }

        public void InsertWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint anchorWaypoint, int offset = 0)
        {
            // An empty list or a null anchor falls back to appending, with a warning, instead of
            // failing.
            if (_waypoints.Count == 0 || anchorWaypoint == null)
            {
                AddWaypoint(waypoint);
                Debug.LogWarning(
                    "InsertWaypoint failed due to null or zero waypoints length. Adding waypoint normally.");
                return;
            }

            // An anchor that is not in this list leaves the list unchanged, and the new waypoint
            // keeps whatever section tag it had.
            if (!_waypoints.Contains(anchorWaypoint))
            {
                Debug.LogError("SID does NOT contain " + anchorWaypoint.GetWaypointRealName() + " to insert at.");
                return;
            }

            // This is the slot just after the anchor, moved by offset. Example with the anchor at
            // index 2 in a 5-entry list: offset 0 gives 3 (right after the anchor), offset -1
            // gives 2 (just before it), offset -5 gives -2 and the waypoint is prepended, and
            // offset 3 gives 6 and it is appended.
            int insertIndex = _waypoints.IndexOf(anchorWaypoint) + 1 + offset;

            if (insertIndex < _waypoints.Count)
            {
                if (insertIndex < 0)
                {
                    // List.Insert rejects a negative index, so any index below zero puts the
                    // waypoint at the front by rebuilding the list.
                    var alteredArr = new List<FlightplanWaypoint>();
                    alteredArr.Add(waypoint);
                    alteredArr.AddRange(_waypoints);
                    _waypoints = alteredArr;
                }
                else
                {
                    _waypoints.Insert(insertIndex, waypoint);
                }
            }
            else
            {
                // Indexes at or past the end append through AddWaypoint.
                AddWaypoint(waypoint);
            }

            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }

        /// <summary>
        /// Unlike EraseWaypoint, this also resets the removed waypoint's tag to Undefined, so it no
        /// longer claims this section.
        /// </summary>
        public void TryRemoveWaypoint(FlightplanWaypoint waypoint)
        {
            if (_waypoints.Contains(waypoint))
            {
                _waypoints.Remove(waypoint);
                waypoint.SetWaypointFlightplanSection(FlightplanSection.Undefined);
            }
        }

        /// <summary>
        /// Replaces the whole list with a fresh one and tags each given waypoint in order.
        /// Waypoints dropped from the old list keep their old tag, and passing no arguments empties
        /// the section.
        /// </summary>
        public void SetWaypoints(params FlightplanWaypoint[] waypoints)
        {
            _waypoints = new List<FlightplanWaypoint>();

            foreach (var wp in waypoints)
            {
                AddWaypoint(wp);
            }
        }

        public virtual FlightplanSection GetFlightplanSection() => FlightplanSection.SID;
        /// <summary>
        /// Returns a new array on each call, so changing the array does not change this section.
        /// </summary>
        public FlightplanWaypoint[] GetAllWaypoints() => _waypoints.ToArray();

        /// <summary>
        /// The section tags of the cleared waypoints are left as they were.
        /// </summary>
        public void ClearAllData()
        {
            _waypoints.Clear();
        }

        /// <summary>
        /// Removes only the first occurrence and keeps the waypoint's section tag. No removable
        /// check happens here; FlightplanRoute.EraseWaypoint makes that check before calling.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint wp)
        {
            if (_waypoints.Contains(wp))
            {
                _waypoints.Remove(wp);
                _waypoints.TrimExcess();
                Debug.Log("Erased " + wp.GetWaypointRealName() + " from " + GetFlightplanSection() + ".");
            }
        }

        public bool HasWaypoint(FlightplanWaypoint wp)
        {
            // Goes through GetAllWaypoints, so each lookup copies the list first.
            return GetAllWaypoints().Contains(wp);
        }

        /// <summary>
        /// Keeps the position of the target. When the target isn't in the list nothing changes and
        /// the replacement keeps its old tag.
        /// </summary>
        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement)
        {
            FlightplanWaypoint[] waypoints = GetAllWaypoints();

            if (waypoints.Contains(target))
            {
                // If the target occurs twice, only its first position is replaced, and the target
                // itself keeps its section tag.
                int indexOfTarget = _waypoints.IndexOf(target);

                _waypoints[indexOfTarget] = replacement;
                replacement.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }

        public bool TryInsertNextWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint target)
        {
            // Passes the live list, not a copy, to the shared helper, so whatever the helper
            // changes applies directly to this section.
            return FlightplanDataFunctions.TryInsertNextWaypoint(_waypoints, waypoint, target);
        }
    }

    public class DestinationFlightplanData : OriginFlightplanData
    {
        /// <summary>
        /// Overrides the virtual section used by OriginFlightplanData, which is all that separates
        /// the destination airport from the origin.
        /// </summary>
        public override FlightplanSection GetFlightplanSection() => FlightplanSection.Destination;
    }

    /// <summary>
    /// Follows the same insert, replace and append rules as DepartureProcedureData, on the enroute
    /// list. It differs in erasing, which checks the waypoint itself, and in logging each read and
    /// clear.
    /// </summary>
    public class EnrouteData : IInsertableFlightplanData, IFlightplanData
    {
        private List<FlightplanWaypoint> _enrouteWaypoints = new List<FlightplanWaypoint>();

        public void SetEnrouteWaypoints(params FlightplanWaypoint[] waypoints)
        {
            _enrouteWaypoints = new List<FlightplanWaypoint>();

            foreach (var wp in waypoints)
            {
                AddWaypoint(wp);
            }
        }

        public void AddWaypoint(FlightplanWaypoint waypoint)
        {
            _enrouteWaypoints.Add(waypoint);
            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }

        public void InsertWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint anchorWaypoint, int offset = 0)
        {
            if (_enrouteWaypoints.Count == 0 || anchorWaypoint == null)
            {
                AddWaypoint(waypoint);
                Debug.LogWarning(
                    "InsertWaypoint failed due to null or zero waypoints length. Adding waypoint normally.");
                return;
            }

            if (!_enrouteWaypoints.Contains(anchorWaypoint))
            {
                Debug.LogError("SID does NOT contain " + anchorWaypoint + " to insert at.");
                return;
            }

            // Uses the same index arithmetic as the SID: anchor index + 1 + offset, prepended when
            // below zero and appended at or past the end.
            int insertIndex = _enrouteWaypoints.IndexOf(anchorWaypoint) + 1 + offset;

            if (insertIndex < _enrouteWaypoints.Count)
            {
                if (insertIndex < 0)
                {
                    var alteredArr = new List<FlightplanWaypoint>();
                    alteredArr.Add(waypoint);
                    alteredArr.AddRange(_enrouteWaypoints);
                    _enrouteWaypoints = alteredArr;
                }
                else
                {
                    _enrouteWaypoints.Insert(insertIndex, waypoint);
                }
            }
            else
            {
                AddWaypoint(waypoint);
            }

            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }

        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement)
        {
            FlightplanWaypoint[] waypoints = GetAllWaypoints();

            if (waypoints.Contains(target))
            {
                int indexOfTarget = _enrouteWaypoints.IndexOf(target);
                _enrouteWaypoints[indexOfTarget] = replacement;
                replacement.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }

        public void EraseWaypoint(FlightplanWaypoint waypoint)
        {
            // Null and non-removable waypoints are refused with an error and leave the list
            // unchanged.
            if (waypoint == null)
            {
                Debug.LogError("Can not erase NULL waypoint [???].");
                return;
            }

            if (waypoint.IsRemovable() == false)
            {
                Debug.LogError("Can not erase non-removable waypoint [" + waypoint.GetWaypointRealName() + "].");
                return;
            }

            FlightplanWaypoint[] waypoints = GetAllWaypoints();

            if (waypoints.Contains(waypoint))
            {
                // Rebuilds the list from the copied array and then swaps the field, removing only
                // the first occurrence. The erased waypoint is reset to Undefined.
                var remainingWaypoints = waypoints.ToList();
                remainingWaypoints.Remove(waypoint);
                remainingWaypoints.TrimExcess();
                _enrouteWaypoints = remainingWaypoints;
                waypoint.SetWaypointFlightplanSection(FlightplanSection.Undefined);
            }
        }

        public FlightplanSection GetFlightplanSection() => FlightplanSection.Enroute;

        public FlightplanWaypoint[] GetAllWaypoints()
        {
            // Logs on every call, and HasWaypoint, ReplaceWaypoint and EraseWaypoint call it too,
            // so each of those lookups logs a line.
            Debug.Log(String.Format("Retrieved {0} enroute waypoints.", _enrouteWaypoints.Count));
            return _enrouteWaypoints.ToArray();
        }

        public void ClearAllData()
        {
            Debug.Log(String.Format("Cleared {0} enroute waypoints.", _enrouteWaypoints.Count));
            _enrouteWaypoints.Clear();
        }

        public bool HasWaypoint(FlightplanWaypoint wp)
        {
            return GetAllWaypoints().Contains(wp);
        }

        public bool TryInsertNextWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint target)
        {
            // As in the SID version, the helper gets the live enroute list.
            return FlightplanDataFunctions.TryInsertNextWaypoint(_enrouteWaypoints, waypoint, target);
        }
    }

    /// <summary>
    /// Formats a frequency from two separately stored integers as primary, separator, secondary,
    /// optionally wrapped in the prefix and suffix characters.
    /// </summary>
    public class FrequencyData
    {
        private int _primaryDigits = 0;
        private int _secondaryDigits = 0;
        private char _separator = '.';

        public bool includePrefixAndSuffix = false;
        private char _prefix = '[';
        private char _suffix = ']';

        public FrequencyData(int primaryDigits, int secondaryDigits)
        {
            _primaryDigits = primaryDigits;
            _secondaryDigits = secondaryDigits;
        }

        private string GetConstructedFrequency()
        {
            string primary = _primaryDigits.ToString();
            string secondary = _secondaryDigits.ToString();
            // Each part is plain int text with no fixed width: primary 118 with secondary 5 gives
            // 118.5, while secondary 50 gives 118.50.
            return primary + _separator + secondary;
        }

        public void SetSeparator(char separator)
        {
            _separator = separator;
        }

        private string GetPrefix()
        {
            return includePrefixAndSuffix ? _prefix.ToString() : string.Empty;
        }

        private string GetSuffix()
        {
            return includePrefixAndSuffix ? _suffix.ToString() : string.Empty;
        }

        /// <summary>
        /// The prefix and suffix are empty unless includePrefixAndSuffix is set; with it set, 118
        /// and 5 give [118.5].
        /// </summary>
        public string GetFrequencyAsString()
        {
            string prefix = GetPrefix();
            string suffix = GetSuffix();
            string freq = GetConstructedFrequency();
            return prefix + freq + suffix;
        }

        public int GetPrimaryDigits() => _primaryDigits;
        public int GetSecondaryDigits() => _secondaryDigits;
    }

    /// <summary>
    /// Holds one airport selection rather than a list; the selection's waypoint is the section's
    /// only waypoint.
    /// </summary>
    public class OriginFlightplanData : IFlightplanData
    {
        /// <summary>
        /// Never starts null. It holds a selection with no airport until one is set, and
        /// IsInitialized reports whether an airport is present.
        /// </summary>
        private AirportSelection _selectedAirport = new AirportSelection(null);

        public bool IsInitialized() => GetSelectedAirport().GetAirportJS() != null;
        public AirportSelection GetSelectedAirport() => _selectedAirport;

        public string GetDataName()
        {
            // Reads ident from the selected airport's data, so an airport must be set first; a
            // null ident becomes an empty string.
            string icao = GetSelectedAirport().GetAirportJS().ident;

            if (icao == null)
            {
                return "";
            }

            return icao;
        }

        public void SetSelectedAirport(AirportJSON airport)
        {
            // After the airport is set, the selection's waypoint is marked non-removable, so
            // FlightplanRoute.EraseWaypoint refuses it. It is also tagged with this class's
            // section, which is Destination in the subclasses.
            _selectedAirport.SetAirport(airport);
            _selectedAirport.GetWaypoint().SetRemovable(false);
            _selectedAirport.GetWaypoint().SetWaypointFlightplanSection(GetFlightplanSection());
            Debug.Log("ODD: Departure Airport: " + _selectedAirport.GetAirportJS().ident);
        }

        public void SetSelectedAirport(AirportSelection sel)
        {
            // Swaps in the given selection as is. Unlike the AirportJSON overload, it neither
            // locks nor tags the waypoint, though GetAllWaypoints tags it on the next read.
            _selectedAirport = sel;
            Debug.Log("Updated Departure airport selection.");
        }

        public virtual FlightplanSection GetFlightplanSection() => FlightplanSection.Origin;

        public FlightplanWaypoint[] GetAllWaypoints()
        {
            var selWaypoint = _selectedAirport.GetWaypoint();
            // Retags on every read, so a selection swapped in whole still reports this section.
            selWaypoint.SetWaypointFlightplanSection(GetFlightplanSection());
            return new FlightplanWaypoint[] { selWaypoint };
        }

        public void ClearAllData()
        {
            _selectedAirport.ClearAll();
            Debug.Log("Cleared departure airport data.");
        }

        public void EraseWaypoint(FlightplanWaypoint wp)
        {
            // Matches by reference and, on a match, hands null to the selection's SetWaypoint.
            if (wp == _selectedAirport.GetWaypoint())
                _selectedAirport.SetWaypoint(null);
        }

        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement)
        {
            // Airports are changed only through SetSelectedAirport; this method logs an error and
            // leaves the selection unchanged.
            Debug.LogError("Can not replace departure airport with waypoint through using ReplaceWaypoint().");
        }

        public bool HasWaypoint(FlightplanWaypoint wp)
        {
            return GetAllWaypoints().Contains(wp);
        }
    }
}
