/*
 * Drives the CLR key through the base class's helpers on the F-PLN page. The first test turns a
 * waypoint into a discontinuity and refills it with a typed name. It then turns the next line into
 * a discontinuity and erases that, leaving three route waypoints. The second test checks that the
 * origin and destination lines refuse deletion, and that CLR with typed text only clears it.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using Xunit;
using static FMCPage.FMCPageCategory;
using static FmclrButton.FmclrSide;

public class DeletionTests : FmcTest
{
    private static readonly string Discontinuity = FlightplanWaypoint.GetDiscontinuityString();

    [Fact]
    public void ClrTurnsAWaypointIntoADiscontinuityAndErasesADiscontinuity()
    {
        SetRoute("LFPG", "EGLL", "AAA", "BBB");
        Page(F_PLN);

        // With an empty scratchpad, CLR arms deletion; the L2 press sends no input, because the
        // keypad is empty while "CLR" shows.
        Clr();
        Assert.Equal("CLR", Scratchpad);
        Press(L2);
        Assert.Equal(Discontinuity, SubText(L2));
        Assert.Equal("LFPG", Name(L1));
        Assert.Equal("", Scratchpad);

        Type("CCC");
        Press(L2);
        Assert.Equal("CCC", Name(L2));

        // The first CLR and L3 press makes that line a discontinuity; the second erases it.
        Clr();
        Press(L3);
        Clr();
        Press(L3);
        Assert.Equal("", SubText(L3));
        Assert.Equal(3, Route.GetCompleteRouteWaypoints().Length);
    }

    [Fact]
    public void ClrRefusesOriginAndDestinationAndOnlyClearsTypedText()
    {
        SetRoute("LFPG", "EGLL", "AAA");
        Page(F_PLN);

        Clr();
        Press(L1);
        Assert.Equal("NOT ALLOWED", Scratchpad);
        Assert.Equal("LFPG", Name(L1));

        // The first CLR only clears "NOT ALLOWED", since the scratchpad is not empty; the second
        // CLR arms deletion.
        Clr();
        Clr();
        Press(L6);
        Assert.Equal("NOT ALLOWED", Scratchpad);
        Assert.Equal("EGLL", Name(L6));

        Clr();
        Type("XYZ");
        // CLR with "XYZ" typed disarms and clears, so the next L2 press neither deletes nor
        // inserts anything.
        Clr();
        Assert.Equal("", Scratchpad);
        Press(L2);
        Assert.Equal("AAA", MainText(L1));
    }
}
