/*
 * Checks route editing rules directly on the route data, without the screen. Covered here are
 * insertion offsets in procedure lists, how a replacement takes its section from the target,
 * erasing when some waypoints are locked, and how a name string is matched to waypoint types.
 */
using System.Linq;
using Code.SOLNETIA_Code.Flight_Plan;
using Xunit;

public class RouteRuleTests : FmcTest
{
    /// <summary>
    /// Waypoints are removable unless the caller passes false.
    /// </summary>
    private static FlightplanWaypoint Point(string name, bool removable = true) =>
        new FlightplanWaypoint(name, WaypointType.User, removable);

    private static string[] Names(FlightplanWaypoint[] waypoints) =>
        waypoints.Select(waypoint => waypoint.GetWaypointRealName()).ToArray();

    [Fact]
    public void InsertOffsetsPlaceAroundTheAnchor()
    {
        DepartureProcedureData sid = Route.GetDepartureProcedureData();
        FlightplanWaypoint a = Point("A");
        FlightplanWaypoint b = Point("B");
        sid.SetWaypoints(a, b);

        // Starting from A,B: C goes right after A, D with -2 lands in front of A, and E with 5
        // lands after B. F's anchor X is not in the list, so F is dropped, which gives D,A,C,B,E.
        sid.InsertWaypoint(Point("C"), a);
        sid.InsertWaypoint(Point("D"), a, -2);
        sid.InsertWaypoint(Point("E"), b, 5);
        sid.InsertWaypoint(Point("F"), Point("X"));

        Assert.Equal(new[] { "D", "A", "C", "B", "E" }, Names(sid.GetAllWaypoints()));
        // Waypoints inserted into the departure data are tagged SID.
        Assert.All(sid.GetAllWaypoints(), waypoint =>
            Assert.Equal(FlightplanSection.SID, waypoint.GetWaypointFlightplanSection()));

        ArrivalProcedureData star = Route.GetArrivalProcedureData();
        FlightplanWaypoint s = Point("S");
        star.SetWaypoints(s, Point("T"));
        Assert.True(star.TryInsertNextWaypoint(Point("U"), s));
        // When the anchor is missing, the method returns false and the list is left unchanged.
        Assert.False(star.TryInsertNextWaypoint(Point("V"), Point("X")));
        Assert.Equal(new[] { "S", "U", "T" }, Names(star.GetAllWaypoints()));
    }

    [Fact]
    public void ReplaceFollowsTheTargetsSectionTag()
    {
        SetRoute("LFPG", "EGLL");
        FlightplanWaypoint star = Point("S");
        Route.GetArrivalProcedureData().SetWaypoints(Point("R"), star);
        FlightplanWaypoint replacement = Point("T");

        // The replacement takes the target's place and its STAR tag.
        Assert.True(Route.TryReplaceWaypoint(star, replacement));
        Assert.Equal(new[] { "R", "T" }, Names(Route.GetArrivalProcedureData().GetAllWaypoints()));
        Assert.Equal(FlightplanSection.STAR, replacement.GetWaypointFlightplanSection());

        // The origin cannot be replaced, and it keeps its name.
        Assert.False(Route.TryReplaceWaypoint(Route.GetCompleteRouteWaypoints()[0], Point("X")));
        Assert.Equal("LFPG", Route.GetCompleteRouteWaypoints()[0].GetWaypointRealName());
    }

    [Fact]
    public void EraseKeepsNonRemovableWaypoints()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        FlightplanWaypoint locked = Point("BBB", false);
        // The locked waypoint is appended after AAA.
        Route.GetEnrouteData().AddWaypoint(locked);
        FlightplanWaypoint aaa = Route.GetEnrouteData().GetAllWaypoints()[0];

        // Erasing the origin and the locked point has no effect. Only AAA is removed, and its
        // section tag resets to Undefined.
        Route.EraseWaypoint(Route.GetCompleteRouteWaypoints()[0]);
        Route.EraseWaypoint(locked);
        Route.EraseWaypoint(aaa);

        Assert.Equal(new[] { "LFPG", "BBB", "EGLL" }, Names(Route.GetCompleteRouteWaypoints()));
        Assert.Equal(FlightplanSection.Undefined, aaa.GetWaypointFlightplanSection());

        // Index 2 is the destination, and removing it through the destination data leaves an
        // invalid route structure.
        Route.GetDestinationData().EraseWaypoint(Route.GetCompleteRouteWaypoints()[2]);
        Assert.False(Route.ValidRouteStructure());
    }

    [Fact]
    public void NamesTakeTheFirstMatchingTypeOfTheMap()
    {
        // LFPG matches the Airport type first, and the full list of matching types also includes
        // Airport.
        Assert.Equal(WaypointType.Airport, FlightplanWaypoint.GetFirstWaypointTypeForString("LFPG"));
        Assert.Contains(WaypointType.Airport, FlightplanWaypoint.GetWaypointTypesForString("LFPG"));
        // A name with no matching type yields only Undefined.
        Assert.Equal(new[] { WaypointType.Undefined }, FlightplanWaypoint.GetWaypointTypesForString("AB-C"));

        Assert.True(FlightplanWaypoint.CheckValidRegex("RWY27L", out WaypointType runway));
        Assert.Equal(WaypointType.Runway, runway);
        // A name this long matches no pattern, and the out value is Undefined.
        Assert.False(FlightplanWaypoint.CheckValidRegex("ABCDEFGHIJKLM", out WaypointType none));
        Assert.Equal(WaypointType.Undefined, none);
    }
}
