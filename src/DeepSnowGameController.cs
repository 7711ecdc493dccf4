/*
 * Runs a two-stage scene: driving a vehicle along a path, then dragging a hook onto a branch.
 * Awake hides the path point meshes and the stage 2 objects, preloads clips and wires each
 * tutorial's completion to start its stage's inactivity signaler. The vehicle's complete signal
 * ends stage 1 with a timed sequence that fades the engine, moves the camera, shows the hook
 * objects and plays tutorial 2. The hook colliding with the branch ends stage 2 with a longer
 * animated sequence that leads to the results scene. The two InactiveSignaler components on this
 * object are used by index: 0 for stage 1 and 1 for stage 2.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;
using UnityEngine.UI;


public class DeepSnowGameController : MonoBehaviour {

    /// <summary>
    /// Must carry a DeepSnowVehicle for the stage 1 signal and an AudioSource for the engine fade.
    /// </summary>
    public GameObject m_vehicle;
    public DeepSnowGameTutorial1 m_tutorial1;
    public DeepSnowGameTutorial2 m_tutorial2;
    public SoundFXPlayer m_soundFx;
    private Disposer _disposer;
    private ActionChain _chain;
    private const string END_MECH1 = "Everest/everest_33_6";
    private const string END_MECH2_2 = "Everest/everest_35_5";
    private const string END_MECH2_3 = "Everest/everest_35_7";
    public GameObject m_pathPoints;
    private GameObject[] _pathColliders;
    public Image m_lineTutorial1;
    public Image m_lineTutorial1Dashed;
    public SpriteRenderer m_lineTutorial2;
    public GameObject m_game2Everest;
    public GameObject m_game2Branch;
    public GameObject m_game2Hook;
    public GameObject m_game2HookParent;
    public GameObject m_game2Rope;
    public GameObject m_game2Tree;
    public GameObject m_game2Turbot;
    private const string INACTIVITY_1 = "Everest/everest_33_5";
    private const string INACTIVITY_2 = "Everest/everest_35_6";
    
    public GameObject m_endPoint;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();
        m_soundFx.LoadAudioClipLocalizable(END_MECH1, END_MECH1);
        m_soundFx.LoadAudioClipLocalizable(END_MECH2_2, END_MECH2_2);
        m_soundFx.LoadAudioClipLocalizable(END_MECH2_3, END_MECH2_3);

        // Each child of m_pathPoints is cached and its MeshRenderer turned off, so every child
        // needs a MeshRenderer or this loop throws.
        _pathColliders = new GameObject[m_pathPoints.transform.childCount];
        for (int i = 0; i < m_pathPoints.transform.childCount; i++ )
        {
            _pathColliders[i] = m_pathPoints.transform.GetChild(i).gameObject;
            _pathColliders[i].transform.GetComponent<MeshRenderer>().enabled = false;
        }

        // Stage 2 objects stay hidden until the sequence after stage 1 turns them on.
        m_game2Everest.SetActive(false);
        m_game2HookParent.SetActive(false);
        m_game2Hook.SetActive(false);
        m_game2Rope.SetActive(false);

        // Connected in Awake, so a hook-branch collision ends stage 2 whenever it happens.
        m_game2Branch.GetComponent<OnCollisionEnterEmitSignal>().OnCollisionSignal.connect(Mechanic2Complete).once();

        m_tutorial1.CompletedSignal.connect(BeginMechanic1).once();
        m_tutorial2.CompletedSignal.connect(BeginMechanic2).once();

        m_soundFx.LoadAudioClipLocalizable(INACTIVITY_1, INACTIVITY_1);
        m_soundFx.LoadAudioClipLocalizable(INACTIVITY_2, INACTIVITY_2);

    }

    private void Start()
    {
        // No intro is played: PlayIntro passes straight through IntroComplete to tutorial 1.
        PlayIntro();

        m_vehicle.GetComponent<DeepSnowVehicle>().SignalComplete.connect(Mechanic1Complete).once();
        m_endPoint.GetComponent<OnTriggerEnterEmitSignal>().OnTriggerSignal.connect(EndConnected).once();
    }

    private void EndConnected(Collider collider)
    {
        // GetComponents returns the signalers in their order on this object, so the first must be
        // the stage 1 one, and a second must exist for stage 2.
        gameObject.GetComponents<InactiveSignaler>()[0].Running = false;
        Debug.Log("END CONNECTED");
    }

    private void PlayInactivity1(bool firstTime)
    {
        Debug.Log("Inactive 1 : " + firstTime);
        // Keeps signaler 0 running after an inactivity signal, and plays the hint clip and the
        // tutorial's inactive animation; firstTime is only logged.
        gameObject.GetComponents<InactiveSignaler>()[0].Running = true;
        m_soundFx.PlaySoundFX(INACTIVITY_1, false);
        m_tutorial1.PlayInactive();
    }

    private void PlayInactivity2(bool firstTime)
    {
        Debug.Log("Inactive 2 : " + firstTime);
        gameObject.GetComponents<InactiveSignaler>()[1].Running = true;
        m_soundFx.PlaySoundFX(INACTIVITY_2, false);
        m_tutorial2.PlayInactive();
    }

    private void SetArrowAlpha(float val)
    {
        m_lineTutorial1.color = new Color(1, 1, 1, val);
        m_lineTutorial1Dashed.color = new Color(1, 1, 1, val);
    }

    private void SetEngineSoundScale(float val)
    {
        // Scales engine pitch by 0.8 and volume by 0.3. The fade tweens val from 1 to 0 over 1.5
        // s, so at val 0.5 the pitch is 0.4 and the volume 0.15.
        m_vehicle.transform.GetComponent<AudioSource>().pitch = val * .8f;
        m_vehicle.transform.GetComponent<AudioSource>().volume = val * .3f;
    }

    private void SetArrow2Alpha(float val)
    {
        // Tweened from 0.5 to 0 over 0.25 s when stage 2 ends.
        m_lineTutorial2.color = new Color(1, 1, 1, val);
    }

    private void PlayIntro()
    {
        IntroComplete();
    }

    private void IntroComplete()
    {
        PlayTutorial1();
    }

    private void PlayTutorial1()
    {
        m_tutorial1.Play();
        
    }

    private void BeginMechanic1()
    {
        // Called when tutorial 1 completes, so inactivity tracking for stage 1 starts only then.
        gameObject.GetComponents<InactiveSignaler>()[0].Running = true;
        gameObject.GetComponents<InactiveSignaler>()[0].InactiveSignal.connect(PlayInactivity1);
    }

    private void Mechanic1Complete()
    {
        gameObject.GetComponents<InactiveSignaler>()[0].Running = false;
        m_lineTutorial1.transform.FindChild("Path").gameObject.SetActive(false);

        // Marks the reward earned whenever the stored value is not already true.
        if(GlobalSettings.rewardEarnedState[RescueRewards.PowerPlower] != true || GlobalSettings.rewardEarnedState[RescueRewards.PowerPlower] == null)
        {
            GlobalSettings.rewardEarnedState[RescueRewards.PowerPlower] = true;
        }

        Debug.Log("MECHANIC 1 COMPLETE");
        // Order matters: the vehicle is disabled and the engine fades, then the end clip plays.
        // The camera transition starts after 0.5 s, the stage 2 objects appear 1.2 s later, and
        // tutorial 2 follows after another 0.5 s.
        _disposer.add(_chain.run(new Sequence(
            new CallFunction(() => {
                m_vehicle.GetComponent<DeepSnowVehicle>().enabled = false;
                LeanTween.value(this.gameObject, SetEngineSoundScale, 1, 0, 1.5f);
                //Stop engine sound
            }),
            new PlaySound(m_soundFx.GetClip(END_MECH1)),
            new Delay(.5f),
            //Go to camera 2
            new CallFunction(( () => {
                Camera.main.GetComponent<Animator>().Play("DeepSnowCameraTransitionPart2");
            })),
            new Delay(1.2f),
            new CallFunction(() => {
                //Enable new gameobjects
                m_game2Everest.SetActive(true);
                m_game2HookParent.SetActive(true);
                m_game2Hook.SetActive(true);
                m_game2Rope.SetActive(true);
            }),
            new Delay(.5f),
            new CallFunction(PlayTutorial2)
        )));
    }

    private void PlayTutorial2()
    {
        m_game2Turbot.GetComponent<Animator>().CrossFade("Turbot_MapAnim", .1f);
        m_tutorial2.Play();
    }

    private void BeginMechanic2()
    {
        gameObject.GetComponents<InactiveSignaler>()[1].Running = true;
        gameObject.GetComponents<InactiveSignaler>()[1].InactiveSignal.connect(PlayInactivity2);
    }

    private void Mechanic2Complete(Collision collision)
    {
        gameObject.GetComponents<InactiveSignaler>()[0].Running = false;
        gameObject.GetComponents<InactiveSignaler>()[1].Running = false;

        Debug.Log("Mechanic 2 Complete");
        // Dragging is turned off and the hook is moved to the branch's HookAnchor before
        // parenting. SetParent keeps world position by default, so the hook sits exactly on the
        // anchor and then moves with it.
        m_game2Hook.GetComponent<SelectAndDrag>().enabled = false;
        m_game2Hook.transform.position = m_game2Branch.transform.FindChild("HookAnchor").transform.position;
        m_game2Hook.transform.SetParent(m_game2Branch.transform.FindChild("HookAnchor").transform);
        // Steps run about half a second apart: the tree and turbot react, then the snow clump
        // falls and hides, and one clip plays. Next the swing animations run and the camera moves
        // to its end shot. The hook and rope are then hidden, and a second clip plays before
        // GameCompleted.
        _disposer.add(_chain.run(new Sequence(
            new CallFunction( () => {
                LeanTween.value(m_lineTutorial2.gameObject, SetArrow2Alpha, .5f, 0, .25f);
                m_game2Tree.GetComponent<Animator>().Play("DeepSnowTreeShakeMini");
                m_game2Turbot.GetComponent<Animator>().CrossFade("Turbot_SnowDrop", .1f);
            }),
            new Delay(.5f),
            new CallFunction(() => {
                // FindChild looks up children by name, so the tree needs a child named
                // DeepSnowClump for these steps.
                m_game2Tree.transform.FindChild("DeepSnowClump").GetComponent<Animator>().Play("DeepSnowClumpFall");
                m_game2Tree.transform.FindChild("DeepSnowClump").GetComponent<AudioSource>().PlayDelayed(.25f);
            }),
            new Delay(.5f),
            new CallFunction(() => {
                m_game2Turbot.transform.FindChild("Particle_SnowFall").GetComponent<ParticleSystem>().Play();
                m_game2Tree.transform.FindChild("DeepSnowClump").gameObject.SetActive(false);
            }),
            new PlaySound(m_soundFx.GetClip(END_MECH2_2)),
            new CallFunction(() => {
                m_game2Everest.transform.GetComponent<Animator>().Play("TurbotSwing");
            }),
            new Delay(.5f),
            new CallFunction(() => {
                m_game2Turbot.GetComponent<Animator>().CrossFade("Turbot_HappyReact", .1f);
                m_game2Everest.transform.parent.GetComponent<Animator>().Play("DeepSnowEverestSwing");
                m_game2Everest.transform.parent.GetComponent<AudioSource>().PlayDelayed(.25f);
                m_game2Tree.GetComponent<Animator>().Play("DeepSnowTreeShake");
            }),
            new Delay(.5f),
            new CallFunction(() => {
                gameObject.GetComponents<InactiveSignaler>()[0].Running = false;
                gameObject.GetComponents<InactiveSignaler>()[1].Running = false;
                Camera.main.GetComponent<Animator>().Play("DeepSnowCameraTransitionEnd");
                
              }),
            new Delay(.5f),
            new CallFunction(() => {
                m_game2Hook.SetActive(false);
                m_game2Rope.SetActive(false);
            }),
            new Delay(.5f),
            new CallFunction(() => {
                m_game2Everest.transform.FindChild("Particle_Snow").GetComponent<ParticleSystem>().Play();
                m_game2Everest.transform.GetComponent<Animator>().Play("HappyReact");
            }),
            new PlaySound(m_soundFx.GetClip(END_MECH2_3)),
            new CallFunction(() => {
                GameCompleted();
            })
        )));

    }

    /// <summary>
    /// Both signalers are stopped again, then the two delays add up to 2 seconds before the results
    /// scene loads.
    /// </summary>
    private void GameCompleted()
    {
        gameObject.GetComponents<InactiveSignaler>()[0].Running = false;
        gameObject.GetComponents<InactiveSignaler>()[1].Running = false;

        _disposer.add(_chain.run(new Sequence(
            new Delay(1.25f),
            new Delay(.75f),
            new CallFunction(() => { LoadingScene.LoadScene("ResultsScene"); })
        )));
    }
}
