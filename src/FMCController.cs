using UnityEngine;

public class FMCController : MonoBehaviour
{
    public static FMCController Instance;

    private FMCPage _currentPage;
    private FMCPage _previousPage;

    private void Awake()
    {
        Instance = this;
    }

    public FMCPage GetCurrentPage() => _currentPage;
    public FMCPage GetPreviousPage() => _previousPage;

    /// <summary>
    /// Shows the page and tells the page listeners. The page already shown is shown again only
    /// when forceReload is set.
    /// </summary>
    public void LoadFMCPage(FMCPage page, bool forceReload)
    {
        if (page == _currentPage && !forceReload) return;
        if (page != _currentPage) _previousPage = _currentPage;
        _currentPage = page;
        FMCScreenRenderer.Instance.ShowPage(page);
        FMCPageManager.RaisePageLoaded(page);
    }

    public void RefreshFMCPage()
    {
        LoadFMCPage(_currentPage, true);
    }
}
