/*
 * On the first collision, or a direct AnimateAway call, plays a swim-away animation, removes
 * collision components and tweens the Whale child away. The whole object is destroyed when the
 * last tween ends.
 */
using UnityEngine;

public class SeaChickenWhaleController : MonoBehaviour {

	public bool m_facingRight = true;

	private Animator _animator;

	private bool _animatingAway;
	
	// Use this for initialization
	void Start () {
		_animator = GetComponentInChildren<Animator>();
	}

	void OnCollisionEnter(Collision collision) {
		// The flag stops a second collision from restarting the tweens.
		if ( _animatingAway ) {
			return;
		}

		AnimateAway();
	}

	public void AnimateAway() {
		_animatingAway = true;
		_animator.SetTrigger( "SwimAway" + ( m_facingRight ? "Right" : "Left" ) );

		Destroy( GetComponent<OnCollisionEnterEmitSignal>() );
		Destroy( GetComponent<Collider>() );

		// Moves are local: X to -5 when facing right (else 5) over 1.5 s, Y to 4 over 3 s, and Z
		// dipping to -2 and then out to 40.
		GameObject whale = transform.Find("Whale").gameObject;

		LeanTween.moveLocalX( whale, m_facingRight ? -5 : 5, 1.5f )
		.setEase( LeanTweenType.easeInOutQuad );

		LeanTween.moveLocalY( whale, 4, 3 )
		.setEase( LeanTweenType.easeInOutQuad );

		LeanTween.moveLocalZ( whale, -2, 0.6f )
		.setDelay( 0.1f )
		.setEase( LeanTweenType.easeOutQuad );

		LeanTween.moveLocalZ( whale, 40, 5 )
		.setDelay( 0.7f )
		.setEase( LeanTweenType.easeInQuad )
		.setOnComplete( AniComplete );
	}

	private void AniComplete() {

		Destroy( this.gameObject );
	}
}
