/*
 * Checks the F-PLN page: how the origin, enroute points and destination are laid out, the dashed
 * screen shown when there is no route, arrow-key scrolling with its limits, and how a scrolled
 * line key maps back to its waypoint.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;
using Xunit;
using static FMCPage.FMCPageCategory;
using static FmclrButton.FmclrSide;

public class FplnPageTests : FmcTest
{
    /// <summary>
    /// Origin plus seven enroute points gives eight lines above the destination, more than the five
    /// scrolling lines, so there is room to scroll.
    /// </summary>
    private static void OpenNinePointRoute()
    {
        SetRoute("LFPG", "EGLL", "W1", "W2", "W3", "W4", "W5", "W6", "W7");
        Page(F_PLN);
    }

    [Fact]
    public void DrawsTheRouteWithOriginAndDestinationPinned()
    {
        SetRoute("LFPG", "EGLL", "AAA", "BBB");
        Page(F_PLN);

        Assert.Equal("<color=lightblue>\t    UTC\t       SPD/ALT</color>", MainText(L1));
        Assert.Equal("LFPG", Name(L1));
        // The UTC column depends on the run, so only a range from 0030z to 0059z is matched.
        Assert.Matches(@"^AAA\t   00[3-5]\dz \t      250/10000$", SubText(L2));
        Assert.Equal("<color=green> </color>", MainText(L2));
        Assert.Equal("BBB", Name(L3));
        // Lines after the last enroute point stay empty, and the destination is pinned to L6.
        Assert.Equal("", SubText(L4));
        Assert.Equal("", SubText(L5));
        Assert.Equal("<color=lightblue> DEST\tTIME\tDIST\tEFOB</color>", MainText(L6));
        Assert.Equal("EGLL\t1234z\t00.0\t00.0", SubText(L6));
    }

    [Fact]
    public void WithoutRouteEveryLineShowsDashes()
    {
        // Only an origin is set, so with no destination the page shows dashes and the scratchpad
        // message.
        Route.GetOriginData().SetSelectedAirport(new AirportJSON { ident = "LFPG" });
        Page(F_PLN);

        foreach (FmclrButton.FmclrSide side in new[] { L1, L2, L3, L4, L5, L6 })
        {
            Assert.Equal("-----", SubText(side));
        }

        Assert.Equal("NO F-PLN FOUND.", Scratchpad);
    }

    [Fact]
    public void ArrowsScrollOneLineAPressAndStopAtBothEnds()
    {
        OpenNinePointRoute();

        // Up at the top of the list does nothing.
        Key(KeyCode.UpArrow);
        Assert.Equal("LFPG", Name(L1));

        Key(KeyCode.DownArrow);
        Assert.Equal("<color=green> </color>", MainText(L1));
        Assert.Equal("W1", Name(L1));

        // Eight points on five lines allow an offset of at most 3, so five down presses in total
        // stop with W3 on L1 and W7 on L5.
        for (int i = 0; i < 4; i++) Key(KeyCode.DownArrow);
        Assert.Equal("W3", Name(L1));
        Assert.Equal("W7", Name(L5));
        Assert.Equal("EGLL", Name(L6));

        Key(KeyCode.UpArrow);
        Assert.Equal("W2", Name(L1));
    }

    [Fact]
    public void AfterScrollingAKeyFindsTheWaypointShownOnItsLine()
    {
        OpenNinePointRoute();
        Key(KeyCode.DownArrow);

        // The key reads the scroll offset, so L1 opens W1, not the origin.
        Press(L1);

        Assert.Equal("W1", MainText(L1));
    }

    [Fact]
    public void LeavingThePageBringsTheListBackToTheTop()
    {
        OpenNinePointRoute();
        Key(KeyCode.DownArrow);

        // Down pressed on another page does not scroll the plan, and reopening F-PLN starts at the
        // top.
        Page(INIT);
        Key(KeyCode.DownArrow);
        Page(F_PLN);

        Assert.Equal("LFPG", Name(L1));
    }
}
