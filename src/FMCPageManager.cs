/*
 * Keeps the fixed F-PLN and INIT page definitions, built once on Awake, and loads them by category
 * through FMCController. FMCController draws the page and calls RaisePageLoaded, which notifies
 * OnFMCPageLoaded listeners. F-PLN gives lines L1 to L6 the channels FP1 to FP6 with empty texts;
 * INIT gives R1 the FROM_TO channel with a box placeholder. These page objects are reused, so sub
 * text written into their elements stays across visits. The waypoint selection page is instead
 * built new on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMCPageManager : MonoBehaviour
{
    public static event Action<FMCPage> OnFMCPageLoaded;

    /// <summary>
    /// LoadPage needs this filled by Awake; FMCStartup adds this component before its first
    /// LoadPage call.
    /// </summary>
    private static Dictionary<FMCPage.FMCPageCategory, FMCPage> _pages;

    private void Awake()
    {
        _pages = new Dictionary<FMCPage.FMCPageCategory, FMCPage>
        {
            {
                FMCPage.FMCPageCategory.F_PLN, new FMCPage(FMCPage.FMCPageCategory.F_PLN,
                    new FMCPageElement(FmclrButton.FmclrSide.L1, FmclrButton.FmcFunc.FP1, "", ""),
                    new FMCPageElement(FmclrButton.FmclrSide.L2, FmclrButton.FmcFunc.FP2, "", ""),
                    new FMCPageElement(FmclrButton.FmclrSide.L3, FmclrButton.FmcFunc.FP3, "", ""),
                    new FMCPageElement(FmclrButton.FmclrSide.L4, FmclrButton.FmcFunc.FP4, "", ""),
                    new FMCPageElement(FmclrButton.FmclrSide.L5, FmclrButton.FmcFunc.FP5, "", ""),
                    new FMCPageElement(FmclrButton.FmclrSide.L6, FmclrButton.FmcFunc.FP6, "", ""))
            },
            {
                FMCPage.FMCPageCategory.INIT, new FMCPage(FMCPage.FMCPageCategory.INIT,
                    new FMCPageElement(FmclrButton.FmclrSide.R1, FmclrButton.FmcFunc.FROM_TO, "FROM/TO ",
                        "□□□□/□□□□"))
            }
        };
    }

    public static void RaisePageLoaded(FMCPage page)
    {
        OnFMCPageLoaded?.Invoke(page);
    }

    /// <summary>
    /// The MCDU's page keys.
    /// </summary>
    public static void LoadPage(FMCPage.FMCPageCategory category)
    {
        // Without forceReload, loading the page already shown does nothing; WAYPOINTSEL is not in
        // the dictionary, so asking for it throws KeyNotFoundException.
        FMCController.Instance.LoadFMCPage(_pages[category], false);
    }

    public static void LoadWaypointSelectionPage(string title, string subtext)
    {
        // A new object on each call never equals the current page, so it is always drawn and the
        // page it replaces becomes the previous page.
        FMCPage page = new FMCPage(FMCPage.FMCPageCategory.WAYPOINTSEL,
            new FMCPageElement(FmclrButton.FmclrSide.L1, FmclrButton.FmcFunc.NONE, title, subtext),
            new FMCPageElement(FmclrButton.FmclrSide.R3, FmclrButton.FmcFunc.WAYPOINT_INSERT, "NEXT WPT ",
                "[      ]"));
        FMCController.Instance.LoadFMCPage(page, false);
    }
}
