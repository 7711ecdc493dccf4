/*
 * Loops the drag sound while the SelectAndDrag on this object is selected and stops it on
 * deselect. Both connections are held by an added Disposer.
 */
using UnityEngine;
using com.bravavel.util;

public class ClawDragSoundController : MonoBehaviour {

	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_clawDragSFX;

	private AudioSource _audioSource;

	private Disposer _disposer;

	// Use this for initialization
	void Start () {
		// A SelectAndDrag is required here. DragStopped relies on a selection having started
		// first, because _audioSource is set only in DragStarted.
		SelectAndDrag selectAndDrag = GetComponent<SelectAndDrag>();
		_disposer = gameObject.AddComponent<Disposer>();
	
		_disposer.connect( selectAndDrag.SelectedSignal, DragStarted );
		_disposer.connect( selectAndDrag.DeselectedSignal, DragStopped );
	}
	
	private void DragStarted() {
		_audioSource = m_soundFXPlayer.PlaySoundFXLoop( m_clawDragSFX );
	}

	private void DragStopped() {
		_audioSource.Stop();
	}
}
