/// <summary>
/// Clear once the menu page named by detailNeedStr is shown.
/// </summary>
public class GoToPageQuest : PlayTypeQuest
{
    protected override bool IsDone()
    {
        // PageManager exists only in the menu scene.
        PageManager pageManager = PageManager.Instance;
        return pageManager != null && pageManager.currentPage != null && pageManager.currentPage.name.Equals(detailNeedStr);
    }
}
