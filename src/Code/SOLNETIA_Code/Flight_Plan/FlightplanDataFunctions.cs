/*
 * Inserts a waypoint directly after a target in a section's list, and refuses with a logged error
 * when the target is absent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    public static class FlightplanDataFunctions
    {
        /// <summary>
        /// Puts the waypoint right after the target in the list.
        /// </summary>
        public static bool TryInsertNextWaypoint(List<FlightplanWaypoint> list, FlightplanWaypoint waypoint,
            FlightplanWaypoint target)
        {
            // When the target appears more than once, the first match is used.
            int indexOfTarget = list.IndexOf(target);

            if (indexOfTarget < 0)
            {
                Debug.LogError("Can not insert " + waypoint.GetWaypointRealName() + ": the section does not hold " +
                               target.GetWaypointRealName() + ".");
                return false;
            }

            // A target at index 2 of [A,B,C,D] puts W at index 3, giving [A,B,C,W,D]; a target at
            // the end appends.
            list.Insert(indexOfTarget + 1, waypoint);
            return true;
        }
    }
}
