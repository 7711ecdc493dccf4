/*
 * Replaces this ice with m_destroyPrefab once the tap count completes. It spawns the prefab,
 * shrinks to nothing over 0.1 s, destroys itself and then plays the optional m_playAndComplete.
 */
using UnityEngine;
using com.bravavel.util;

public class OhDeerIce : MonoBehaviour 
{
	public GameObject m_destroyPrefab;
	public Transform m_instantiatePosition;
	public SignalOnTapCount m_emitter;
	public PlayAndComplete m_playAndComplete;
	
	private SignalConnection _signalConnection;
	
	void Awake()
	{
		_signalConnection = m_emitter.TapsCompleteSignal.connect(TapsCompleted);
	}//..	END Awake
	
	void OnDestroy()
	{
		_signalConnection.dispose();
	}
	
	private void TapsCompleted(SignalOnTapCount s)
	{
		Instantiate(m_destroyPrefab, m_instantiatePosition.position, m_destroyPrefab.transform.rotation);
		
		LeanTween.scale(gameObject, Vector3.zero, 0.1f).setOnComplete(
			delegate() {
				GameObject.Destroy(this.gameObject);
				
				// Destroy takes effect at the end of the frame, so this callback can still use its
				// fields.
				if(m_playAndComplete != null)
				{
					m_playAndComplete.Play();
				}
			}
		);
	}//..	END TapsCompleted
}//..	END OhDeerIce
