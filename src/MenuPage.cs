/*
 * Decides whether a pause-menu page is active and caches its scene references. CacheComponents
 * finds them by child name and by looking up the page's GameObject name under the pause menu's
 * title container. ScaleCollider reads the cached title fields, so it must run after
 * CacheComponents.
 */
using UnityEngine;

public class MenuPage : MonoBehaviour
{
    [Mask]
    public Platform showOnPlatform;

    /// <summary>
    /// False when disableForDemo is set while a DemoManager instance exists, or when showOnPlatform
    /// does not include the current platform.
    /// </summary>
    public bool pageActive
    {
        get { return (!disableForDemo || Singleton<DemoManager>.Instance == null) && PlatformManager.IncludesCurrentPlatform(showOnPlatform); }
    }

    public bool disableForDemo;
    public string pageTitle;
    public bool visible;

    public Transform rootTransform;
    public Transform titleTransform;

    public UIWidget containerWidget;
    public UILabel titleLabel;

    public float spacingToNextTitle;

    //draggable panel
    public bool hasPanel;

    [ShowIfBool("hasPanel", true)]
    public UIPanel panel;
    [ShowIfBool("hasPanel", true)]
    public Transform panelTrans;
    [ShowIfBool("hasPanel", true)]
    public UIScrollView vertScrollView;

    /// <summary>
    /// Runs from the editor. A missing container or title logs a warning and leaves that field
    /// unchanged, while a missing draggable panel clears hasPanel.
    /// </summary>
    [ExposeMethodInEditor]
    public void CacheComponents()
    {
        rootTransform = transform;

        if (rootTransform.Find("3 Container") == null)
        {
            Debug.LogWarning("Could not locate container widget for " + rootTransform.gameObject.name);
        }
        else
        {
            containerWidget = rootTransform.Find("3 Container").GetComponent<UIWidget>();
        }

        titleTransform = Singleton<GuiPauseMenu>.Instance.titleContainerTrans.Find(rootTransform.gameObject.name);

        if (titleTransform == null)
        {
            Debug.LogWarning(string.Format("This page ({0}) is missing a title transform. Assign in inspector", rootTransform.gameObject.name));
        }
        else
        {
            titleLabel = titleTransform.GetComponentInChildren<UILabel>();
        }

        pageTitle = titleLabel.text;

        panelTrans = rootTransform.Find("2 Draggable Panel");

        // hasPanel depends only on whether this named child exists, and the ShowIfBool fields
        // follow it.
        if (panelTrans != null)
        {
            hasPanel = true;

            panel = panelTrans.GetComponent<UIPanel>();
            vertScrollView = panelTrans.GetComponent<UIScrollView>();
        }
        else
        {
            hasPanel = false;
        }
    }

    public void ScaleCollider()
    {
        var titleCollider = titleTransform.GetComponent<BoxCollider>();

        if (titleCollider == null)
        {
            Debug.LogWarning("Could not locate title collider for " + rootTransform.gameObject.name);
        }
        else
        {
            // The spacing is divided by the label's x scale so it stays constant after scaling:
            // width 200, spacing 40 and scale 2 give 220. The height is fixed at 100.
            titleCollider.size = new Vector2(titleLabel.width + (Singleton<GuiPauseMenu>.Instance.titleSpacing / titleLabel.cachedTransform.localScale.x), 100);
        }
    }
}
