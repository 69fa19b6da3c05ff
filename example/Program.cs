/*
 * Reads MCDU actions from standard input and runs each one as a single engine frame against one
 * FMC GameObject. Start is sent once before the loop. Each accepted action is then followed by an
 * Update message, a key release and a screen dump. OnDestroy is sent when input ends. RunAction
 * maps the first word of a line to a page load, typing, CLR, a line select key or an arrow key;
 * any other line is reported and skipped without running a frame. PrintScreen writes each line's
 * side, main text and sub text, then the scratchpad in brackets.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: starts the FMC, then runs one frame for each MCDU action read from
/// standard input and prints the screen after it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameObject fmc = new GameObject("FMC");
        fmc.AddComponent<FMCStartup>();
        // AddComponent runs only Awake, so the host sends Start once; the systems that listen to
        // events subscribe there.
        fmc.SendMessage("Start");
        PrintScreen();

        string action;
        while ((action = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + action);
            if (!RunAction(action))
            {
                Console.WriteLine("Unknown action, skipped: " + action);
                continue;
            }

            // Update runs while the action's key is still held, so a key pressed here counts as
            // down for this one frame; ReleaseKeys keeps it from showing as down in the next
            // frame.
            fmc.SendMessage("Update");
            Input.ReleaseKeys();
            PrintScreen();
        }

        fmc.SendMessage("OnDestroy");
    }

    private static bool RunAction(string action)
    {
        // Splitting into at most two parts keeps everything after the first space as one argument,
        // e.g. "type LFPG/EGLL" gives "LFPG/EGLL"; a line with no space gets "".
        string[] words = action.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "page" when argument == "INIT":
                FMCPageManager.LoadPage(FMCPage.FMCPageCategory.INIT);
                return true;
            case "page" when argument == "F-PLN":
                FMCPageManager.LoadPage(FMCPage.FMCPageCategory.F_PLN);
                return true;
            case "type":
                FMCScreenRenderer.Instance.TypeKeypad(argument);
                return true;
            case "clr" when argument == "":
                FMCDeletionSystem.PressCLR();
                return true;
            // Checking the names first keeps Enum.Parse from throwing; both checks are
            // case-sensitive, so "lsk R1" passes and "lsk r1" falls to default.
            case "lsk" when Enum.GetNames(typeof(FmclrButton.FmclrSide)).Contains(argument):
                FMCScreenRenderer.Instance.GetButton(Enum.Parse<FmclrButton.FmclrSide>(argument)).Press();
                return true;
            case "key" when argument == "down":
                Input.PressKey(KeyCode.DownArrow);
                return true;
            case "key" when argument == "up":
                Input.PressKey(KeyCode.UpArrow);
                return true;
            default:
                return false;
        }
    }

    private static void PrintScreen()
    {
        foreach (FMCScreenUIElement line in FMCScreenRenderer.Instance.GetButtonUIReaders())
        {
            Console.WriteLine($"{line.ButtonLRSide} | {line.mainText.text} | {line.subText.text}");
        }

        Console.WriteLine("[" + FMCScreenRenderer.Instance.scratchpad.text + "]");
        Console.WriteLine();
    }
}
