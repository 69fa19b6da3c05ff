/*
 * Models one point of a flight plan: its name, WaypointType, the section it was last placed in, a
 * removable flag, speed and altitude constraints, and the data record it was built from. Section
 * classes set the tag, and FlightplanRoute reads it to route replacements. A waypoint can be
 * turned in place into a discontinuity, which changes how it displays but not its real name.
 * Static members hold the last waypoint a user interacted with, shared by all instances, and
 * classify typed names against a table of regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class FlightplanWaypoint
    {
        /// <summary>
        /// Shared across all waypoints and routes; null until first set.
        /// </summary>
        private static FlightplanWaypoint _lastClickedWaypoint;

        private FMCDataJS _source = null;
        private string WaypointName = "WP1";
        private bool _removable = true;
        private string waypointTitle = " ";
        private FlightplanSection _waypointSection = FlightplanSection.Undefined;
        private FMCScreenUIElement _linkedReader = null;
        private WaypointType WaypointType = WaypointType.Undefined;
        /// <summary>
        /// These are the constraints until SetConstraints or the setters change them;
        /// ConvertToDiscontinuity sets both to 0.
        /// </summary>
        private int _speedConstraint = 250;
        private int _altitudeConstraint = 10000;
        private IInsertableFlightplanData containerData = null;


        public static FlightplanWaypoint GetLastInteractedWaypoint()
        {
            return _lastClickedWaypoint;
        }

        public static void SetLastInteractedWaypoint(FlightplanWaypoint wpt)
        {
            _lastClickedWaypoint = wpt;
            Debug.Log("Set last-interacted waypoint to: " + _lastClickedWaypoint.GetWaypointRealName());
        }


        /// <summary>
        /// Name and type come from the record's type: an airport uses its ident and a runway its
        /// he_ident. Any other record, or null, gives an empty name and the Undefined type, while
        /// the record is still kept as the source.
        /// </summary>
        public FlightplanWaypoint(FMCDataJS dataset, bool removable = true)
        {
            string name = "";
            WaypointType type = WaypointType.Undefined;

            switch (dataset)
            {
                case AirportJSON airport:
                    name = airport.ident;
                    type = WaypointType.Airport;
                    break;
                case RunwayJS runway:
                    name = runway.he_ident;
                    type = WaypointType.Runway;
                    break;
            }

            WaypointName = name;
            WaypointType = type;
            _removable = removable;
            _source = dataset;
        }

        /// <summary>
        /// For waypoints not backed by a data record; GetDataSource returns null for them.
        /// </summary>
        public FlightplanWaypoint(string name, WaypointType type, bool removable = true)
        {
            WaypointName = name;
            WaypointType = type;
            _source = null;
            _removable = removable;
        }

        public FMCDataJS GetDataSource()
        {
            return _source;
        }

        public void SetWaypointName(string name) => WaypointName = name;
        public bool IsRemovable() => _removable;

        public void SetRemovable(bool removable)
        {
            _removable = removable;
            Debug.Log(string.Format("Set removable to [{0}] for {1}.", _removable, this.GetWaypointRealName()));
        }

        public string GetWaypointTitle() => waypointTitle;
        public void SetWaypointTitle(string title) => waypointTitle = title;

        public FlightplanSection GetWaypointFlightplanSection() => _waypointSection;

        /// <summary>
        /// FlightplanRoute.TryReplaceWaypoint relies on this tag to pick the list to edit, so it
        /// must match the section that holds the waypoint.
        /// </summary>
        public void SetWaypointFlightplanSection(FlightplanSection sect)
        {
            _waypointSection = sect;
            Debug.Log(string.Format("Set waypoint section of {0} to: {1}", GetWaypointRealName(), _waypointSection));
        }

        public static string GetDiscontinuityString()
        {
            return _discontinuityLine;
        }

        public string GetWaypointDisplayName()
        {
            // A discontinuity shows the shared discontinuity line; the stored name stays, and
            // GetWaypointRealName still returns it.
            switch (IsDiscontinuity())
            {
                case true:
                    return _discontinuityLine;
                default:
                    return WaypointName;
            }
        }

        public string GetWaypointRealName() => WaypointName;


        public FMCScreenUIElement GetLinkedReader() => _linkedReader;
        public void SetFMCReader(FMCScreenUIElement reader) => _linkedReader = reader;

        public WaypointType GetWaypointType() => WaypointType;

        public int GetSpeedConstraint() => _speedConstraint;
        public void SetSpeedConstraint(int value) => _speedConstraint = value;

        public int GetAltitudeConstraint() => _altitudeConstraint;
        public void SetAltitudeConstraint(int value) => _altitudeConstraint = value;

        /// <summary>
        /// Sets speed first, then altitude. GetConstraintString formats them in the same order,
        /// e.g. 250/10000 for the defaults.
        /// </summary>
        public void SetConstraints(int speed, int alt)
        {
            SetSpeedConstraint(speed);
            SetAltitudeConstraint(alt);
        }

        public void GetConstraints(out int speed, out int alt)
        {
            speed = _speedConstraint;
            alt = _altitudeConstraint;
        }

        public string GetConstraintString()
        {
            return String.Format("{0}/{1}", GetSpeedConstraint(), GetAltitudeConstraint());
        }

        /// <summary>
        /// Changes this instance in place, so every section holding it sees the change; name,
        /// section tag and removable flag are kept.
        /// </summary>
        public void ConvertToDiscontinuity()
        {
            WaypointType = WaypointType.discontinuity;
            _speedConstraint = 0;
            _altitudeConstraint = 0;
            Debug.Log("Converted " + GetWaypointRealName() + " to Discontinuity");
        }

        public bool IsDiscontinuity()
        {
            return WaypointType == WaypointType.discontinuity;
        }

        /// <summary>
        /// Must stay declared above WaypointTypeRegexMap. Static field initializers run in text
        /// order, and otherwise the map would read null for the entries that use this pattern.
        /// </summary>
        static string defaultWaypointRegex = "^[A-Z0-9]{2,5}$";

        /// <summary>
        /// Several patterns overlap. For example, "ABC" matches Vor, Ndb, Fix, Rnav, Custom and
        /// more, so the entries run from the narrowest pattern to the widest: a lookup that stops
        /// at the first match finds the most specific type ("ABC" Vor, "LFPG" Airport).
        /// </summary>
        public static readonly Dictionary<WaypointType, string> WaypointTypeRegexMap =
            new Dictionary<WaypointType, string>()
            {
                { WaypointType.Vor, "^[A-Z]{3}$" },
                { WaypointType.Vordme, "^[A-Z]{3}$" },
                { WaypointType.Vortac, "^[A-Z]{3}$" },
                { WaypointType.Ndb, "^[A-Z]{1,3}$" },
                { WaypointType.Airport, "^[A-Z]{4}$" },
                { WaypointType.Runway, "^(RWY)?[0-9]{2}[LCR]?$" },
                { WaypointType.Fix, defaultWaypointRegex },
                { WaypointType.Intersection, defaultWaypointRegex },
                { WaypointType.Undefined, defaultWaypointRegex },
                { WaypointType.User, defaultWaypointRegex },
                { WaypointType.Rnav, "^[A-Z0-9]{2,12}$" },
                { WaypointType.Custom, "^[A-Z0-9]{1,12}$" }
            };

        /// <summary>
        /// Upper-cased once at type initialization. The four leading spaces are part of the value,
        /// so comparisons must include them.
        /// </summary>
        private static string _discontinuityLine = "    --- F-PLN Discontinuity ---".ToUpper();

        public static bool CheckDiscontinuityLine(string line)
        {
            // The comparison is case-insensitive but otherwise exact, leading spaces included;
            // line must not be null.
            return line.ToLower() == GetDiscontinuityString().ToLower();
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for types missing from the map, such
        /// as the discontinuity type.
        /// </summary>
        public string GetRegexForWaypointType() => WaypointTypeRegexMap[GetWaypointType()];

        public static bool CheckValidRegex(string input)
        {
            return CheckValidRegex(input, out WaypointType _);
        }

        public static bool CheckValidRegex(string input, out WaypointType waypointType)
        {
            bool success = CheckValidRegex(input, out KeyValuePair<WaypointType, string> foundMapping);
            waypointType = foundMapping.Key;
            return success;
        }

        /// <summary>
        /// Returns the first mapping in the map's enumeration order that matches. Examples: 27 and
        /// RWY27L resolve to Runway, and A1234567 (8 characters) to Rnav. Lowercase abc matches
        /// nothing, because every pattern is uppercase, so the result is false.
        /// </summary>
        public static bool CheckValidRegex(string input, out KeyValuePair<WaypointType, string> foundMapping)
        {
            foreach (var mapping in WaypointTypeRegexMap)
            {
                string regex = mapping.Value;
                bool matches = Regex.IsMatch(input, regex);

                if (matches)
                {
                    foundMapping = mapping;
                    Debug.Log("FlightplanWaypoint.CheckValidRegex: Tested waypoint name " + input +
                              " passed regex: " + regex);
                    return true;
                }
            }

            // On no match the out value is default, so the WaypointType overload reports
            // default(WaypointType), not Undefined.
            foundMapping = default;
            return false;
        }

        /// <summary>
        /// Collects every matching type rather than the first. For example, ABC yields 10 types:
        /// everything from Vor through Custom except Airport and Runway. No match yields a single
        /// Undefined entry.
        /// </summary>
        public static WaypointType[] GetWaypointTypesForString(string input)
        {
            var possibleTypes = new List<WaypointType>();
            foreach (var mapping in WaypointTypeRegexMap)
            {
                string regex = mapping.Value;
                bool matches = Regex.IsMatch(input, regex);
                if (matches) possibleTypes.Add(mapping.Key);
            }

            bool foundAnyType = possibleTypes.Count > 0;

            if (!foundAnyType) return new WaypointType[1] { WaypointType.Undefined };

            switch (foundAnyType)
            {
                case true:
                    return possibleTypes.ToArray();
                default:
                    break;
            }

            return new WaypointType[1] { WaypointType.Undefined };
        }

        public static WaypointType GetFirstWaypointTypeForString(string input)
        {
            // Index 0 always exists, since GetWaypointTypesForString returns at least one entry;
            // for ABC it is Vor.
            return GetWaypointTypesForString(input)[0];
        }

        /// <summary>
        /// Calls the container section with this waypoint as the first argument and next as the
        /// second, and discards the bool result. Without a container it logs an error and changes
        /// nothing.
        /// </summary>
        public void InsertNext(FlightplanWaypoint next)
        {
            if (containerData == null)
            {
                Debug.LogError("Could not insert into waypoint '" + this.GetWaypointRealName() + "': NULL container.");
                return;
            }

            this.containerData.TryInsertNextWaypoint(this, next);
        }
    }
}
