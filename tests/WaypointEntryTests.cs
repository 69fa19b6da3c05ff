/*
 * Checks how line-key entries on F-PLN change the route: opening a waypoint's data page, appending
 * on an empty line, inserting after the opened waypoint, refusing bad entries, and filling a
 * discontinuity in place.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using Xunit;
using static FMCPage.FMCPageCategory;
using static FmclrButton.FmclrSide;

public class WaypointEntryTests : FmcTest
{
    [Fact]
    public void KeyBesideAWaypointOpensItsPage()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        Page(F_PLN);

        // L2 shows AAA, so its data page opens with the name on L1 and the type in the subtext.
        Press(L2);

        Assert.Equal("AAA", MainText(L1));
        Assert.Equal("<User DATA>", SubText(L1));
    }

    [Fact]
    public void NameOnAnEmptyLineJoinsTheSectionAbove()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        Page(F_PLN);

        // An empty line under the last enroute point appends to the enroute section, and the
        // scratchpad is cleared on success.
        Type("BBB");
        Press(L3);

        Assert.Equal("BBB", Name(L3));
        Assert.Equal(FlightplanSection.Enroute, Route.GetEnrouteData().GetAllWaypoints()[1].GetWaypointFlightplanSection());
        Assert.Equal("", Scratchpad);
    }

    [Fact]
    public void EmptyLineRefusesDuplicateInvalidAndUnderDiscontinuity()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        Page(F_PLN);

        // AAA already exists, so the entry is refused.
        Type("AAA");
        Press(L3);
        Assert.Equal("", SubText(L3));

        // CLR is pressed before the next entry is typed.
        Clr();
        Type("AB-C");
        Press(L3);
        Assert.Equal("", SubText(L3));

        Route.GetEnrouteData().GetAllWaypoints()[0].ConvertToDiscontinuity();
        // The page is loaded again so it redraws with the discontinuity.
        Page(INIT);
        Page(F_PLN);
        Type("BBB");
        Press(L3);
        Assert.Equal("", SubText(L3));
        // The route still holds only the origin, the discontinuity and the destination.
        Assert.Equal(3, Route.GetCompleteRouteWaypoints().Length);
    }

    [Fact]
    public void InsertLineAddsAfterTheOpenedWaypoint()
    {
        SetRoute("LFPG", "EGLL", "AAA", "BBB");
        Page(F_PLN);

        Press(L2);
        Type("LFPO");
        // R3 on AAA's page inserts LFPO after AAA, which pushes BBB down to L4.
        Press(R3);

        Assert.Equal("LFPO", Name(L3));
        Assert.Equal("BBB", Name(L4));
        Assert.Equal("", Scratchpad);

        // Opening the origin and inserting ABC puts it first in the enroute list, typed as a
        // Vordme.
        Press(L1);
        Type("ABC");
        Press(R3);

        Assert.Equal("ABC", Name(L2));
        Assert.Equal(WaypointType.Vordme, Route.GetEnrouteData().GetAllWaypoints()[0].GetWaypointType());
    }

    [Fact]
    public void InsertLineRefusesAfterTheDestination()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        Page(F_PLN);

        // L6 opens the destination, and inserting after it is refused.
        Press(L6);
        Type("LFPO");
        Press(R3);

        Assert.Equal("CANT INSERT AFTER DESTINATION.", Scratchpad);
        Assert.Equal(3, Route.GetCompleteRouteWaypoints().Length);

        FlightplanWaypoint sid = new FlightplanWaypoint("SSS", WaypointType.User);
        Route.GetDepartureProcedureData().SetWaypoints(sid);
        Page(F_PLN);
        Press(L2);
        // SSS is erased while its page is open, so the insert is refused. The page stays on SSS
        // and the route keeps three points.
        Route.GetDepartureProcedureData().EraseWaypoint(sid);
        Type("LFPO");
        Press(R3);

        Assert.Equal("SSS", MainText(L1));
        Assert.Equal(3, Route.GetCompleteRouteWaypoints().Length);
    }

    [Fact]
    public void NameOnADiscontinuityReplacesIt()
    {
        SetRoute("LFPG", "EGLL", "AAA", "BBB");
        Route.GetEnrouteData().GetAllWaypoints()[0].ConvertToDiscontinuity();
        Page(F_PLN);
        // A discontinuity is drawn with its own marker string in place of a name.
        Assert.Equal(FlightplanWaypoint.GetDiscontinuityString(), SubText(L2));

        Type("CCC");
        Press(L2);

        // CCC takes the discontinuity's place, and BBB still follows it.
        Assert.Equal("CCC", Name(L2));
        Assert.Equal("BBB", Name(L3));
        Assert.Equal("", Scratchpad);

        Press(L2);
        // CCC's data page shows it was typed as a Vor.
        Assert.Equal("<Vor DATA>", SubText(L1));
    }
}
