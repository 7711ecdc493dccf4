/*
 * A dolphin-guiding mini-game. Hidden path-point colliders each report their first trigger, which
 * moves the toy follower to a fraction of the path. When the dolphin follower reaches its final
 * segment, the first outro makes the dolphin dive and stops touch recording. PlayOutro2 puts the
 * dolphin at its rescued pose and plays the end line, then EndGame grants a reward unless a second
 * touch was recorded, and completes. Idle hints play a voice line with the hand graphic and pause
 * the idle timer until they finish.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class StrandedDolphinGame2 : PlayAndComplete
{
	protected const string TOUCH = "Zuma/zuma_25_20";
	protected const string TOY_TOUCH = "Zuma/zuma_25_24";
	protected const string INACTIVE = "Ryder/ryder_25_25_alt";
	protected const string END_GAME = "Zuma/zuma_25_26";
	
	public SoundFXPlayer m_soundFx;
	public GameObject m_pathPoints;
	public GameObject m_dolphin;
	public Transform m_dolphinRescuedPosition;
	
	public ParticleSystem m_waterParticlesDolphinToy;
	public ParticleSystem m_waterParticlesDolphin;
	public float m_dolphinFollowPercentOffset = 0.1f;
	
	public Pather m_pather;
	public DolphinSegmentFollower m_dolphinPathSegmentFollower;
	public PathSegmentFollower m_dolphinToyPathSegmentFollower;
	
	public GameObject m_tutorialLine;
	public Animator m_zumaAnimator;
	public Animator m_dolphinAnimator;
	public AudioClip m_dolphinSFX;
	
	protected GameObject[] _pathColliders;
	protected Disposer _disposer;
	protected ActionChain _chain;
	protected Signal _endTutorialSignal = new Signal();
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _inactivityRunning;
	protected bool _active;
	
	protected bool _rewardEarned = true;

	private bool _recordingTouches;
	protected bool _touch1Down;
	protected bool _touch1Up;
	protected bool _touch2Down;

	public Signal EndTutorialSignal
	{
		get { return _endTutorialSignal; }
	}

	private void Update()
	{
		// Walks a three-stage touch sequence, advancing at most one stage per frame: first touch
		// down, then all fingers lifted, then a second touch down. Once _touch2Down is set it
		// stays set.
		if (_recordingTouches)
		{
			if (!_touch1Down)
			{
				if (Input.touchCount > 0)
				{
					_touch1Down = true;
				}
			}
			else if (!_touch1Up)
			{
				if (Input.touchCount < 1)
				{
					_touch1Up = true;
				}
			}
			else if (!_touch2Down)
			{
				if (Input.touchCount > 0)
				{
					_touch2Down = true;	
				}
			}
		}
	}

	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(TOUCH, TOUCH, 1f);
		m_soundFx.LoadAudioClipLocalizable(TOY_TOUCH, TOY_TOUCH, 1f);
		m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1f);
		m_soundFx.LoadAudioClipLocalizable(END_GAME, END_GAME, 1f);

		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) { _disposer = gameObject.AddComponent<Disposer>();}
		
		_chain = gameObject.GetComponent<ActionChain>();
		if (!_chain) { _chain = gameObject.AddComponent<ActionChain>();}

		// Collider order follows child order, and PathSegmentCleared turns that index into path
		// progress.
		_pathColliders = new GameObject[m_pathPoints.transform.childCount];
		for(int i=0;i<m_pathPoints.transform.childCount;i++)
		{
			_pathColliders[i] = m_pathPoints.transform.GetChild(i).gameObject;
			_pathColliders[i].transform.GetComponent<MeshRenderer>().enabled = false;
			// once() makes each point report only its first trigger; the disabled mesh keeps the
			// point invisible.
			_pathColliders[i].GetComponent<ChainTrigger>().OnTriggerSignal.connect(PathSegmentCleared).once();
		}

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}

	public override void Play()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_disposer.add(m_dolphinPathSegmentFollower.finalSegmentReachedSignal.connect(PlayOutro1).once());

		_recordingTouches = true;
		_active = true;
	}

	private void PathSegmentCleared(Collider collider)
	{
		// When no path point matches, the index stays -1, which gives a percent of -1 divided by
		// the point count.
		int	index = -1;
		for (int i = 0; i < _pathColliders.Length; i++)
		{
			if (collider == _pathColliders[i].GetComponent<Collider>())
			{
				index = i;
				break;
			}
		}
		m_waterParticlesDolphinToy.Play();
		if (index == 2)
		{
			m_soundFx.PlaySoundFXOneShot(m_dolphinSFX);
		}
		// With 5 points, index 2 gives 0.4. The last point, index 4, gives 0.8, so the toy does
		// not reach 1 through this method.
		float percentComplete = index / (float)(_pathColliders.Length);

		m_dolphinToyPathSegmentFollower.PercentComplete = percentComplete;
	}

	protected void PlayOutro1()
	{
		_recordingTouches = false;
		m_dolphinAnimator.SetTrigger("Dive");
		m_waterParticlesDolphin.Play();
		m_dolphinPathSegmentFollower.PlaySwimSFX();
		m_tutorialLine.SetActive(false);
	}

	public void PlayOutro2()
	{
		Debug.Log("StrandedDolphinGame2::PlayOutro2() ");
		GetComponent<StrandedDolphinTutorial2>().Stop(false);
		m_dolphinAnimator.gameObject.transform.position = m_dolphinRescuedPosition.position;
		m_dolphinAnimator.gameObject.transform.rotation = m_dolphinRescuedPosition.rotation;
		m_soundFx.PlaySoundFXOneShot(m_dolphinSFX);
		
		m_waterParticlesDolphin.Play();
		m_dolphinPathSegmentFollower.PlaySwimSFX();
		
		m_zumaAnimator.SetTrigger("Happy");
		
		_disposer.add(_chain.run(
			new Sequence(
				new Sequence(
					new PlaySound(m_soundFx.GetClip(END_GAME)),
					new CallFunction(EndGame)
				)
			)
			)
		);
	}
	
	protected void EndGame()
	{
		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();

		_chain.stopAll();

		// The reward is granted when no second touch began between Play and the first outro, which
		// includes the player never lifting and touching again.
		if (!_touch2Down)
		{
			GlobalSettings.rewardEarnedState[RescueRewards.ToyingAround] = true;
		}
		
		_disposer.add(_chain.run(
			new Sequence(
				new CallFunction(Complete)
			)
			)
		);
	}

	protected void HandleInactivity(bool firstTime)
	{
		// Idle detection is paused during the hint; the final chain step turns it back on and
		// clears _inactivityRunning.
		_inactiveSignaler.Running = false;
		_inactivityRunning = true;
		
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(INACTIVE)),
					new CallFunction(() => { GetComponent<StrandedDolphinTutorial2>().ShowHandGraphicSequence(); }))
				,
				new CallFunction(()=> 
				{
					_inactiveSignaler.Running = true;
					_inactivityRunning = false;
				})
			)
			)
		);
	}
}
