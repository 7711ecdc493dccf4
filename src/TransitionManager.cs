/*
 * Covers scene changes with an animation seen through a child camera drawn on top. With an
 * animator, Awake plays the out animation and hides the UI canvas until the animation-complete
 * signal arrives. GotoScene plays the in animation and loads the next scene when that finishes.
 * Only one signal connection is held; it is replaced before each reconnect and disposed when the
 * object is destroyed. _transitioning makes GotoScene ignore calls while a transition runs.
 */
using UnityEngine;
using com.bravavel.util;

public class TransitionManager : MonoBehaviour
{

    private SignalConnection _aniCompleteSignalConnection;
    public Animator m_animator;
    public GameObject m_uiCanvas;

    private bool _transitioning;

    private Camera _camera;
    private int _nextLevelInt = -1;
    private string _nextLevelString = string.Empty;

    void Awake()
    {
        _camera = GetComponentInChildren<Camera>();

        if (!_camera)
        {
            Debug.LogWarning("NO CAMERA FOUND");
            // Without a camera, Awake stops here, so no animation runs and no signal is connected.
            return;

        }

        // Depth 100 makes this camera render after any camera with a lower depth.
        _camera.depth = 100;

        if(m_animator)
        {
            _transitioning = true;
            if(m_uiCanvas)
            {
                m_uiCanvas.SetActive(false);
            }
            _camera.gameObject.SetActive(true);
            _aniCompleteSignalConnection =
                    m_animator.gameObject.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(OutAnimationComplete);

            // aniIn is cleared before aniOut is set, so the animator never sees both on.
            m_animator.SetBool("aniIn", false);
            m_animator.SetBool("aniOut", true);
        }
        else
        {
            _camera.gameObject.SetActive(false);
        }		
    }

    private void OnDestroy()
    {
        if (_aniCompleteSignalConnection != null)
        {
            _aniCompleteSignalConnection.dispose();
        }
    }

    private void OutAnimationComplete()
    {
        m_animator.SetBool("aniOut", false);
        _camera.gameObject.SetActive(false);
        _transitioning = false;
        if(m_uiCanvas)
        {
            m_uiCanvas.SetActive(true);
        }
    }

    public void GotoScene(string sLevel)
    {
        if(_transitioning)
        {
            return;
        }

        _transitioning = true;
        _nextLevelString = sLevel;
        if (m_animator)
        {
            if (m_uiCanvas)
            {
                m_uiCanvas.SetActive(false);
            }
            _camera.gameObject.SetActive(true);

            // The out-animation connection is disposed, so only InAnimationComplete answers the
            // next completion.
            if (_aniCompleteSignalConnection != null)
                    _aniCompleteSignalConnection.dispose();

            _aniCompleteSignalConnection =
                    m_animator.gameObject.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(InAnimationComplete);

            m_animator.SetBool("aniOut", false);
            m_animator.SetBool("aniIn", true);
        }
        else
        {
            // Without an animator, the scene loads at once.
            InAnimationComplete();
        }
    }

    private void InAnimationComplete()
    {
        if(m_uiCanvas)
        {
            m_uiCanvas.SetActive(true);
        }
		
		// A non-empty name always wins. The index is used only when the name is empty.
		if(_nextLevelString != string.Empty)
			Application.LoadLevel(_nextLevelString);
		else	
			Application.LoadLevel(_nextLevelInt);
    }
}
