/// <summary>
/// What a page shows on one line: its data channel, main text and sub text.
/// </summary>
public class FMCPageElement
{
    /// <summary>
    /// The line select key this element belongs beside; ShowPage matches screen lines to elements
    /// by it.
    /// </summary>
    private FmclrButton.FmclrSide _side;
    private FmclrButton.FmcFunc _dataChannel;
    private string _mainText;
    private string _subText;

    public FMCPageElement(FmclrButton.FmclrSide side, FmclrButton.FmcFunc dataChannel, string mainText,
        string subText)
    {
        _side = side;
        _dataChannel = dataChannel;
        _mainText = mainText;
        _subText = subText;
    }

    public FmclrButton.FmclrSide GetSide() => _side;
    public FmclrButton.FmcFunc GetDataChannel() => _dataChannel;
    public string GetMainText() => _mainText;
    public string GetSubText() => _subText;
    /// <summary>
    /// This changes the page definition itself, so the new text reappears each time the page is
    /// shown.
    /// </summary>
    public void SetSubText(string text) => _subText = text;

    public static bool IsFlightPlanRouteElement(FmclrButton.FmcFunc channel)
    {
        // FP1 to FP6 are consecutive enum values, so exactly those six channels match; NONE,
        // WAYPOINT_INSERT and FROM_TO fall outside the range.
        return channel >= FmclrButton.FmcFunc.FP1 && channel <= FmclrButton.FmcFunc.FP6;
    }
}
