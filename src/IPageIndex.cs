//页面指示器UI
public interface IPageIndex
{
    void ShowPage();
    /// <summary>
    /// index picks the page to show; implementers set its range.
    /// </summary>
    void ShowPageIndex(int index);
    void HidePage();
}
