/*
 * Represents one screen line. The main text and an optional colour name are stored separately, and
 * the shown main text is rebuilt from both whenever either one changes. The sub text lives only in
 * its text component. The line also carries the data channel the shown page gave it, and an
 * optional lock author. A locked line is freed either when that author agrees in TryUnlockReader
 * or when the same author calls UnlockAsAuthor.
 */
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using TMPro;
using UnityEngine;

/// <summary>
/// One screen line beside a line select key: a main text in a named colour and a sub text.
/// </summary>
public class FMCScreenUIElement : MonoBehaviour
{
    public FmclrButton.FmclrSide ButtonLRSide;
    public TextMeshProUGUI mainText;
    public TextMeshProUGUI subText;

    private FmclrButton.FmcFunc _dataChannel = FmclrButton.FmcFunc.NONE;
    private string _mainText = "";
    private string _colorMain;
    private IFmcReaderLockAuthor _lockAuthor;

    private void Awake()
    {
        mainText = new GameObject("Main").AddComponent<TextMeshProUGUI>();
        subText = new GameObject("Sub").AddComponent<TextMeshProUGUI>();
    }

    public FmclrButton.FmcFunc GetDataChannel() => _dataChannel;
    public void SetDataChannel(FmclrButton.FmcFunc channel) => _dataChannel = channel;

    public void SetMainText(string text)
    {
        _mainText = text;
        ShowMainText();
    }

    /// <summary>
    /// Null shows the main text without a colour tag.
    /// </summary>
    public void SetColorMain(string color)
    {
        _colorMain = color;
        ShowMainText();
    }

    private void ShowMainText()
    {
        // Colour "green" and text "LFPG" give "<color=green>LFPG</color>"; a null colour gives
        // "LFPG".
        mainText.text = _colorMain == null ? _mainText : $"<color={_colorMain}>{_mainText}</color>";
    }

    /// <summary>
    /// Reads the shown component, so it returns the last text set, which never carries colour
    /// markup.
    /// </summary>
    public string GetSubText() => subText.text;
    public void SetSubText(string text) => subText.text = text;
    public void SetEmptySubText() => SetSubText("");

    /// <summary>
    /// A second call replaces the current author without asking it.
    /// </summary>
    public void LockReader(IFmcReaderLockAuthor author) => _lockAuthor = author;
    public bool ReaderLocked() => _lockAuthor != null;
    public IFmcReaderLockAuthor GetReaderLockAuthor() => _lockAuthor;

    public bool TryUnlockReader()
    {
        // Call only on a locked line: with no author, this call throws NullReferenceException.
        if (!_lockAuthor.RequestUnlockReader(this)) return false;
        _lockAuthor = null;
        return true;
    }

    public void UnlockAsAuthor(IFmcReaderLockAuthor author)
    {
        // A call from any other author leaves the lock in place.
        if (_lockAuthor == author) _lockAuthor = null;
    }
}
