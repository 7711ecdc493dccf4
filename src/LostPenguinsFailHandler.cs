/*
 * Plays a localized fail sound whenever a watched object drops under its velocity threshold and
 * the flick target's trigger has not been entered since the last such check. Each under-velocity
 * signal both checks and clears the collision flag, so one collision covers only the next check.
 */
using UnityEngine;
using com.bravavel.util;

public class LostPenguinsFailHandler : MonoBehaviour
{
	public SignalWhenUnderVelocity[] m_underVelocity;
	public OnTriggerEnterEmitSignal m_flickTarget;
	public SoundFXPlayer m_soundFX;
	const string FAIL = "Chase/chase_30_7";
	
	bool _hasHadCollision = false;
	protected Disposer _disposer;
	
	void Awake()
	{
		this._disposer = this.gameObject.AddComponent<Disposer>();
		// The clip is loaded under the same key that CheckForSuccess plays.
		this.m_soundFX.LoadAudioClipLocalizable(FAIL, FAIL, 1f);
	}
	
	void Start()
	{
		this._hasHadCollision = false;
		this._disposer.connect(m_flickTarget.OnTriggerSignal, this.MarkCollision);
		foreach(SignalWhenUnderVelocity s in this.m_underVelocity)
		{
			this._disposer.connect(s.UnderVelocitySignal, this.CheckForSuccess);
		}
	}
	
	public void MarkCollision(Collider c)
	{
		_hasHadCollision = true;
	}
	
	void CheckForSuccess()
	{
		if (!_hasHadCollision)
		{
			m_soundFX.PlaySoundFX(FAIL, true, 1f, false);
		}
		_hasHadCollision = false;
	}
}
