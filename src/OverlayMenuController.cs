/*
 * Slides an overlay menu down from above the screen and back up. It can show a tint behind the
 * menu, and the open button either fades out or is only disabled. Start records the menu's placed
 * position as its on-screen spot and computes a spot above the top edge, then hides the menu and
 * tint. ShowMenu and HideMenu run LeanTween moves and fades on real time. HideMenuAniComplete
 * finishes hiding, brings back the open button and resets time scale. The click handlers are
 * virtual so subclasses can extend them.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayMenuController : MonoBehaviour
{

    public GameObject m_openMenuButton, m_closeMenuButton, m_Menu, m_tint;


    private Vector3 _menuOnScreenLoc, _menuOffScreenLoc;
    public bool m_animated = true;
    public bool m_animateOpenButton = true;
    // Use this for initialization
    void Start()
    {
        RectTransform menuRect = m_Menu.GetComponent<RectTransform>();
        _menuOnScreenLoc = menuRect.position;

        Canvas rootCanvas = m_Menu.GetComponentInParent<Canvas>();

        // The off-screen height is the screen height plus the rect's top extent, converted to
        // pixels by the canvas scale factor. For example, 1080 + 200 × 1.5 = 1380.
        float offScreenYPos = Screen.height + menuRect.rect.yMax * rootCanvas.scaleFactor;

        Debug.Log("menuRect.rect.height:" + menuRect.rect.height);
        Debug.Log(Mathf.Abs(menuRect.rect.yMin));
        _menuOffScreenLoc = new Vector3(_menuOnScreenLoc.x, offScreenYPos, 0);

        Debug.Log(menuRect.rect.size.y);
        if (m_tint != null)
        {
            // A zero-length tween makes the tint transparent at once, so the first show fades it
            // up from clear.
            LeanTween.alpha(m_tint.GetComponent<RectTransform>(), 0f, 0f);
            m_tint.SetActive(false);
        }

        m_openMenuButton.SetActive(true);
        m_Menu.SetActive(false);
    }

    public void ShowMenu()
    {
        if (!m_animateOpenButton)
        {
            // When the button is not animated, it stays visible but cannot be clicked.
            m_openMenuButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            m_openMenuButton.SetActive(false);
        }
        m_Menu.SetActive(true);

        if (m_tint != null)
        {
            m_tint.SetActive(true);
        }

        if (m_animated)
        {
            if (m_animateOpenButton)
            {
                LeanTween.alpha(m_openMenuButton.GetComponent<RectTransform>(), 0, 0.5f).setUseEstimatedTime(true);
            }

            if (m_tint != null)
            {
                LeanTween.alpha(m_tint.GetComponent<RectTransform>(), 0.5f, 0.5f).setUseEstimatedTime(true);
            }

            // The menu is put at the off-screen spot first, so every slide starts from above. The
            // 0.25 s delay lets the fades begin before it moves.
            m_Menu.gameObject.transform.position = _menuOffScreenLoc;
            LeanTween.moveY(m_Menu, _menuOnScreenLoc.y, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f).setUseEstimatedTime(true);
        }
        else
        {
            m_Menu.gameObject.transform.position = _menuOnScreenLoc;
        }
    }

    public void HideMenu()
    {

        if (m_animated)
        {
            // Slows game time to a tenth while the menu hides; HideMenuAniComplete puts it back.
            Time.timeScale = 0.1f;

            if (m_tint != null)
            {
                // In this branch the tint fade's completion calls HideMenuAniComplete, after the
                // 0.25s delay plus 0.5s.
                LeanTween.moveY(m_Menu, _menuOffScreenLoc.y, 0.5f).setEase(LeanTweenType.easeInBack).setUseEstimatedTime(true);
                LeanTween.alpha(m_tint.GetComponent<RectTransform>(), 0f, 0.5f).setDelay(0.25f).setOnComplete(HideMenuAniComplete).setUseEstimatedTime(true);
            }
            else
            {
                LeanTween.moveY(m_Menu, _menuOffScreenLoc.y, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(HideMenuAniComplete).setUseEstimatedTime(true);
            }
        }
        else
        {
            // Without animation, hiding finishes at once and the time scale is left alone.
            HideMenuAniComplete();
        }
    }

    public void HideMenuAniComplete()
    {
        if (!m_animateOpenButton)
        {
            m_openMenuButton.GetComponent<Button>().enabled = true;
        }
        else
        {
            m_openMenuButton.SetActive(true);
        }
        m_Menu.SetActive(false);

        if (m_tint != null)
        {
            m_tint.SetActive(false);
        }

        if (m_animated)
        {
            // This restores the 0.1 time scale that only the animated HideMenu path sets.
            Time.timeScale = 1f;
            if (m_animateOpenButton)
            {
                LeanTween.alpha(m_openMenuButton.GetComponent<RectTransform>(), 1, 0.5f).setUseEstimatedTime(true);
            }

        }
    }

    public virtual void OpenMenuButtonClickedHandler()
    {
        ShowMenu();

    }
    /// <summary>
    /// Both of these handlers are empty hooks for subclasses.
    /// </summary>
    public virtual void MenuButton1ClickedHandler()
    {


    }
    public virtual void MenuButton2ClickedHandler()
    {


    }
    public virtual void CloseMenuButtonClickedHandler()
    {
        HideMenu();
    }

}
