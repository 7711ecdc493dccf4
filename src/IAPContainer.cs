/*
 * Drives a locked purchase panel behind a parental check. On enable it hides the banner, the
 * parent-confirm panel and the restore button, then slides and fades in the lock panel. Clicks on
 * the lock and restore button, and a password success forwarded from ParentsAreaConfirm, are
 * re-emitted as Signals for outside listeners. OnLockSuccess reveals the banner, and clicking the
 * banner reveals the parent-confirm panel. Setting worldIndex switches the whole GameObject on
 * only for JUNGLE.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using CoR=com.bravavel.ActionChain;
using com.bravavel.util;

public class IAPContainer : MonoBehaviour 
{
	public CanvasGroup m_lockCanvasGroup;
	public CanvasGroup m_iapBannerCanvasGroup;
	public ParentsAreaConfirm m_parentAreaConfirm;
	public GameObject m_restoreBtn;
	
	protected CanvasGroup _parentConfirmCanvasGroup;
	protected WorldNameEnum _worldIndex;
	protected Disposer _disposer;
	
	protected CoR.ActionChain _chain;
	/// <summary>
	/// The target anchor for the lock slide, taken from the editor layout in Awake before
	/// ShowLockScreen overwrites the anchors.
	/// </summary>
	protected Vector2 _lockAnchorEndPos;
	protected Signal _passwordSuccessSignal = new Signal();
	protected Signal _lockClickedSignal = new Signal();
	protected Signal _restoreClickedSignal = new Signal();

	public GameObject m_iapProcessingScreen;
	public Text m_txtProcessing;


	protected bool _restoreAvailable;	//	Flag to set based on game state

	//	PROPERTIES
	
	public WorldNameEnum worldIndex
	{
		set 
		{
			_worldIndex = value;
			// Any value other than JUNGLE deactivates this GameObject. Unity then stops coroutines
			// running on it, including a pending ShowLockScreen.
			bool show = _worldIndex == WorldNameEnum.JUNGLE;
			SetIAPVisibility( show );
		}
	}
	
	public Signal passwordSuccessSignal
	{
		get { return _passwordSuccessSignal; }
	}
	
	public Signal lockClickedSignal
	{
		get { return _lockClickedSignal; }
	}
	
	public Signal restoreClickedSignal
	{
		get { return _restoreClickedSignal; }
	}
	
	public bool restoreAvailable {
		get {return _restoreAvailable;}
	}

	//	WORKFLOW

	void Awake()
	{
		// Awake runs before OnEnable, so this group and _lockAnchorEndPos are ready when OnEnable
		// first hides and animates panels.
		_parentConfirmCanvasGroup = m_parentAreaConfirm.GetComponent<CanvasGroup>();

		_disposer = GetComponent<Disposer>();
		// Reuses a Disposer or ActionChain already on the object, and adds one only when absent.
		if (_disposer == null) {
			_disposer = gameObject.AddComponent<Disposer>();
		}
		
		_chain = gameObject.GetComponent<CoR.ActionChain>();
		if (_chain == null) {
			_chain = gameObject.AddComponent<CoR.ActionChain>();
		}

		// A completed parent password arrives here and is passed on through this container's own
		// passwordSuccessSignal.
		_disposer.connect(m_parentAreaConfirm.passwordSuccessSignal, PasswordSuccess);
		
		// Only anchorMin is kept; during the animation anchorMax is set to the same point.
		Vector2 lockAnchors = m_lockCanvasGroup.GetComponent<RectTransform>().anchorMin;
		_lockAnchorEndPos = new Vector2( lockAnchors.x, lockAnchors.y );
	}
	
	void OnEnable()
	{
		_parentConfirmCanvasGroup.gameObject.SetActive( false );
		m_iapBannerCanvasGroup.gameObject.SetActive( false );
		m_restoreBtn.SetActive( false );
		StartCoroutine( ShowLockScreen( 0.75f ) );
	}
	
	public void OnLockClick()
	{
		lockClickedSignal.emit();
	}
	
	public void OnLockSuccess()
	{
		ShowCanvasGroups( m_iapBannerCanvasGroup );
	}
	
	public void OnBannerClick()
	{
		ShowCanvasGroups( _parentConfirmCanvasGroup );
	}
	
	protected void ShowCanvasGroups( CanvasGroup group )
	{
		// Alpha is zeroed before activation so the group does not appear for a frame at its
		// previous opacity.
		group.alpha = 0f;
		group.gameObject.SetActive( true );
		
		// Tweens alpha from 0 to 1 over 0.5 s with quadratic ease-in-out.
		LeanTween.value( group.gameObject, 0f, 1f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnUpdate(
		                (float val)=>
		                {
			group.alpha = val;
		}
		);
	}
	
	public void ShowLockScreen()
	{
		StartCoroutine( ShowLockScreen( 0f ) );
	}

	/// <summary>
	/// Moves the lock from bottom-centre (0.5, 0) toward _lockAnchorEndPos as the tween value
	/// grows. If the end point is (0.5, 0.6), diffVec is (0, 0.6), and at val 0.5 both anchors sit
	/// at (0.5, 0.3).
	/// </summary>
	public IEnumerator ShowLockScreen(float waitTime)
	{
		Vector2 startVec = new Vector2( 0.5f, 0f);
		RectTransform rect = m_lockCanvasGroup.GetComponent<RectTransform>();
		rect.anchorMin = startVec;
		rect.anchorMax = startVec;
		Vector2 diffVec = _lockAnchorEndPos - startVec;
		
		
		m_lockCanvasGroup.alpha = 0f;
		m_lockCanvasGroup.gameObject.SetActive( true );
		
		yield return new WaitForSeconds( waitTime );
		
		LeanTween.value( m_lockCanvasGroup.gameObject, 0f, 1f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnUpdate(
		                (float val)=>
		                {
			m_lockCanvasGroup.alpha = val;
			rect.anchorMin = startVec + (diffVec * val);
			rect.anchorMax = rect.anchorMin;
		}
		);
		
		// This wait matches the 0.5 s tween, so the restore button appears only once the slide and
		// fade have finished.
		yield return new WaitForSeconds( 0.5f );
		
		m_restoreBtn.SetActive( true );
	}
	
	public void SetIAPVisibility(bool show)
	{
		gameObject.SetActive( show );
	}
	
	protected void PasswordSuccess()
	{
		passwordSuccessSignal.emit();
	}
	
	public void OnParentsCloseButtonClicked()
	{
		_parentConfirmCanvasGroup.gameObject.SetActive( false );
	}
	
	public void OnBannerCloseButtonClicked()
	{
		m_iapBannerCanvasGroup.gameObject.SetActive( false );
		// Closing the banner goes straight back to the lock screen, with no delay this time.
		StartCoroutine( ShowLockScreen( 0f ) );
	}
	
	public void OnRestoreClick()
	{
		restoreClickedSignal.emit();
		Debug.Log ("RESTORE PURCHASE CLICKED");
	}
	
	public void RestoreAvailable(bool isAvailable)
	{
		// Keeps the flag and the button's visibility in step.
		_restoreAvailable = isAvailable;
		m_restoreBtn.SetActive (isAvailable);
	}
}
