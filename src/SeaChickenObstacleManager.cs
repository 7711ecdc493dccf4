/*
 * Plays a random localized line whenever any child OnCollisionEnterEmitSignal found in Awake
 * reports a hit. On destroy it grants m_reward unless a collision happened or the reward is None,
 * then disposes every connection.
 */
using UnityEngine;
using com.bravavel.util;

public class SeaChickenObstacleManager : MonoBehaviour {
	public RescueRewards m_reward = RescueRewards.None;

	public SoundFXPlayer m_soundFx;

	private string[] _collisionSounds = new [] { "Ryder/ryder_20_8", "Zuma/zuma_20_6", "Zuma/zuma_20_7" };

	private bool _hadCollision = false;
	private SignalConnection[] _signalConnections;

	void Awake() {
		for (int i = 0; i < _collisionSounds.Length; i++) {
			// Each path is also its own key. The extra argument of 1 is passed through to the
			// sound player.
			m_soundFx.LoadAudioClipLocalizable(_collisionSounds[i], _collisionSounds[i], 1);
		}
		
		OnCollisionEnterEmitSignal[] collisionEmitters = GetComponentsInChildren<OnCollisionEnterEmitSignal>();
		// Only children present at Awake are connected; emitters added later are not tracked.
		_signalConnections = new SignalConnection[ collisionEmitters.Length ];
		for ( int i = 0; i < collisionEmitters.Length; i++ ) {
			_signalConnections[i] = collisionEmitters[i].OnCollisionSignal.connect( CollisionHandler );
		}
	}

	void OnDestroy() {
		if ( !_hadCollision && m_reward != RescueRewards.None ) {
			GlobalSettings.rewardEarnedState[m_reward] = true;
		}

		foreach (SignalConnection signalConnection in _signalConnections) {
			signalConnection.dispose();
		}
	}

	private void CollisionHandler(Collision collision) {
		_hadCollision = true;

		m_soundFx.PlayRandomFX(_collisionSounds);
	}

}
