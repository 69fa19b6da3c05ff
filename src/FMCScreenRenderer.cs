/*
 * Builds the screen on Awake: one GameObject per FmclrSide value, holding a line reader and a key
 * that points at it, plus the scratchpad text. ShowPage copies a page onto the readers by matching
 * sides. Lines the page does not name are blanked with channel NONE, and locked lines keep their
 * content unless their author agrees to unlock. The typed keypad and the scratchpad text are kept
 * apart: typing appends to both, while a message replaces the scratchpad text and empties the
 * keypad. As a result, a line key pressed while a message shows sends no input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The MCDU screen: twelve lines with their line select keys (L1..L6, R1..R6) and the scratchpad.
/// </summary>
public class FMCScreenRenderer : MonoBehaviour
{
    public static FMCScreenRenderer Instance;

    public TextMeshProUGUI scratchpad;

    private List<FMCScreenUIElement> _readers = new List<FMCScreenUIElement>();
    private List<FmclrButton> _buttons = new List<FmclrButton>();
    private string _keypad = "";

    private void Awake()
    {
        Instance = this;
        // Enum.GetValues returns the sides in declaration order, L1 to R6, so both lists and the
        // screen print follow that order.
        foreach (FmclrButton.FmclrSide side in Enum.GetValues(typeof(FmclrButton.FmclrSide)))
        {
            GameObject line = new GameObject(side.ToString());
            FMCScreenUIElement reader = line.AddComponent<FMCScreenUIElement>();
            reader.ButtonLRSide = side;
            FmclrButton button = line.AddComponent<FmclrButton>();
            button.reader = reader;
            _readers.Add(reader);
            _buttons.Add(button);
        }

        scratchpad = new GameObject("Scratchpad").AddComponent<TextMeshProUGUI>();
    }

    public static int GetPageNumber() => 1;

    public FMCScreenUIElement[] GetButtonUIReaders() => _readers.ToArray();

    public FMCScreenUIElement GetButtonUIReader(FmclrButton.FmcFunc channel)
    {
        // Gives null when no line has the channel; when several lines share it, the first in L1 to
        // R6 order is returned.
        return _readers.FirstOrDefault(reader => reader.GetDataChannel() == channel);
    }

    public FmclrButton.FmcFunc GetUIReaderDataChannel(FmclrButton.FmclrSide side)
    {
        // Every side got a reader in Awake, so First always finds one.
        return _readers.First(reader => reader.ButtonLRSide == side).GetDataChannel();
    }

    public FmclrButton GetButton(FmclrButton.FmclrSide side)
    {
        return _buttons.First(button => button.GetFmclrid() == side);
    }

    public void ShowPage(FMCPage page)
    {
        foreach (FMCScreenUIElement reader in _readers)
        {
            // Unlocking is tried only on locked lines, since it asks the lock author; a line whose
            // author refuses keeps the previous page's channel and texts.
            if (reader.ReaderLocked() && !reader.TryUnlockReader())
            {
                continue;
            }

            FMCPageElement element = page.GetElements().FirstOrDefault(e => e.GetSide() == reader.ButtonLRSide);
            reader.SetDataChannel(element == null ? FmclrButton.FmcFunc.NONE : element.GetDataChannel());
            // The colour is reset before the text is set, so a colour from the previous page does
            // not carry over.
            reader.SetColorMain(null);
            reader.SetMainText(element == null ? "" : element.GetMainText());
            reader.SetSubText(element == null ? "" : element.GetSubText());
        }

        Debug.Log($"Rendered FMC page {page.GetFMCPageCategory()}.");
    }

    /// <summary>
    /// The typed text; a message shown in the scratchpad is not part of it.
    /// </summary>
    public string GetKeypad() => _keypad;

    public void TypeKeypad(string text)
    {
        // Repeated typing builds one entry, e.g. "AB" then "C" gives "ABC".
        _keypad += text;
        scratchpad.text = _keypad;
    }

    public void ClearKeypad()
    {
        _keypad = "";
        scratchpad.text = "";
    }

    public void ThrowFMCMessage(string message)
    {
        // Emptying the keypad means a line key pressed under the message sends nothing.
        _keypad = "";
        scratchpad.text = message;
        Debug.LogWarning("FMC message: " + message);
    }

    public void ThrowFMCError(string message) => ThrowFMCMessage(message);
}
