/*
 * Checks the FROM/TO field on the INIT page: a valid ORIG/DEST entry builds a new route or
 * replaces the current one, and malformed entries are refused.
 */
using Xunit;
using static FMCPage.FMCPageCategory;
using static FmclrButton.FmclrSide;

public class InitPageTests : FmcTest
{
    [Fact]
    public void FromToBuildsAndReplacesTheRoute()
    {
        Type("LFPG/EGLL");
        Press(R1);
        Assert.Equal("LFPG/EGLL", SubText(R1));
        Assert.Equal("", Scratchpad);

        Page(F_PLN);
        Assert.Equal("LFPG", Name(L1));
        // A new route has no enroute points, so L2 is empty.
        Assert.Equal("", SubText(L2));
        Assert.Equal("EGLL", Name(L6));

        // AAA is added first so the test can show that a new FROM/TO entry drops it.
        Type("AAA");
        Press(L2);
        Page(INIT);
        Type("KJFK/KBOS");
        Press(R1);
        Page(F_PLN);

        Assert.Equal("KJFK", Name(L1));
        Assert.Equal("", SubText(L2));
        Assert.Equal("KBOS", Name(L6));
    }

    [Fact]
    public void FromToRefusesAnythingButTwoAirports()
    {
        Type("LFPG");
        Press(R1);
        Assert.Equal("FORMAT ERROR", Scratchpad);

        // The second half is not an airport, so the field keeps its placeholder boxes.
        Type("LFPG/12");
        Press(R1);
        Assert.Equal("FORMAT ERROR", Scratchpad);
        Assert.Equal("□□□□/□□□□", SubText(R1));

        Page(F_PLN);
        // Refused entries leave no route behind.
        Assert.Equal("NO F-PLN FOUND.", Scratchpad);
    }
}
