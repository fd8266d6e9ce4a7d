/*
 * Runs one play session of a knife-throwing game: it spawns a thrown knife and a column of six
 * circles 5 units apart, fires the knife on a mouse press, and moves to the next circle when told
 * the current one is done. Shared state (_Stage, _Turn, layer, AllCircles, _CircleCurrent,
 * HeathBar) is advanced by SetStage and _DelayNextTurn and is rebuilt by ResetGame, which
 * StartGame calls first. Every fifth turn builds a boss circle from boss data, and clearing it
 * opens a coin reward panel before play goes on. A loss first offers one timed continue, paid for
 * by a rewarded ad, before the end panel. The knife-bar sprite lists are filled only by
 * SetSpriteKnifeBar, so it must run before StartGame sets the health bars.
 */
using LormeTix.Bridge;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GamePlayCTl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; other code reaches this controller through it, so it is unset until this
    /// component's Start has run.
    /// </summary>
    public static GamePlayCTl _instance;
    public Mode ModeGame;

    [SerializeField] private Coin CoinPrefabs;
    [SerializeField] private Knife _KnifePrefabs;
    /// <summary>
    /// The prefab picked in StartGame by matching Func.instance.CurrentWeapon; if no prefab
    /// matches, it keeps its previous value.
    /// </summary>
    [SerializeField] private Knife _KnifePrefabsCurent;
    [SerializeField] private List<Knife> _AllKnifePreFabs;
    private Knife _KnifeCurrent;
    /// <summary>
    /// False while a spawned knife waits to be thrown. Update fires only while it is false and
    /// InstantiateKnife clears it, so each spawned knife is shot once.
    /// </summary>
    private bool _isHaveKnife;
    [SerializeField] private List<Circle> _AllCirClePrefabs;    
    /// <summary>
    /// Ordered top to bottom; index 0 is always the circle being played, and _DelayNextTurn removes
    /// it and appends a new circle at the bottom.
    /// </summary>
    private List<Circle> AllCircles = new List<Circle>();
    private Circle _CircleCurrent;
    private int Score;
    /// <summary>
    /// _Stage and _Turn start at 1 and are advanced together by SetStage, with _Turn wrapping from
    /// 5 back to 1. So _Stage % 5 == 0 exactly when _Turn is 5, the boss turn.
    /// </summary>
    private int _Stage = 1;
    private int _Turn = 1;
    /// <summary>
    /// Render layer handed to each new circle; it steps through 9 to 13 and wraps, and the hit
    /// light's culling mask is set to the current circle's layer.
    /// </summary>
    private int layer = 9;

    [Space(30)]
    [Header("Set Level")]
    [SerializeField] private List<CircleDataRotation> _TurnNormal;
    [SerializeField] private List<CircleDataRotation> _TurnBoss;

    [Space(30)]
    [Header("UI")]
    [SerializeField] private UILabel _TxtScore;
    [SerializeField] private UILabel _TxtStage;
    [SerializeField] private List<GameObject> _AllDots;
    [SerializeField] private List<int> _AngleApple;
    [Header("Knife Bar")]
    [SerializeField] private UIGrid _GridParent;
    [Header("Knife Bar")]
    [SerializeField] private UIGrid _GridParentDF;
    /// <summary>
    /// Knives left for the current circle: set from the circle's Health, lowered by SetHeathBar and
    /// raised by one on a paid continue.
    /// </summary>
    private int HeathBar = 5;
    private List<UISprite> _AllKnifeBar = new List<UISprite>();
    private List<UISprite> _AllKnifeBarDF = new List<UISprite>();
    [SerializeField] private List<TweenPosition> tweenPositionsTxt;
    [SerializeField] private List<TweenPosition> LeftRighttweenPositions;
    [SerializeField] private List<TweenRotation> LeftRighttweenRotation;
    [SerializeField] private List<TweenScale> LeftRighttweenScale;    
    [SerializeField] private TweenPosition _tweenPositionKnifeDefeated;
    [SerializeField] private TweenLetters _tweenLettersKnifeDefeated;

    [Header("Lose")]
    [Space(20)]
    private bool _IsContinue = true;
    [SerializeField] private UILabel _BtnNoThank;
    [SerializeField] private UILabel _TxtScoreNow;
    [SerializeField] private GameObject _PnlContinue;
    [SerializeField] private GameObject _PnlEndGame;
    [SerializeField] private UI2DSprite _CircleCountDown;
    private Coroutine _CoroTimeCountDown;

    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _SoundTik;
    [SerializeField] private AudioClip _SoundTok;
    [SerializeField] private AudioClip _SoundBossFi;
    [SerializeField] private AudioClip _SoundBossDf;


    [SerializeField] private Light _LightEffect;

    private SimpleJSON.JSONNode node;
    private Circle circle;

    [SerializeField] public CameraFl _cameraFl;
    [SerializeField] private TweenScale _tweenScaleAllMap;
    public GameObject Coc;
    private bool _AnimSlow;

    [Space(30)]
    [Header("UI Boss DF")]
    [SerializeField] private GameObject _PnlBossDF;
    [SerializeField] private UILabel _TxtCoinUGet;
    [SerializeField] private UILabel _TxtXCoin;
    [SerializeField] private GameObject BtnXCoin;
    private int _CoinUCanGet;
    private int _XCoin;

    [Space(30)]
    [Header("Sound")]
    [SerializeField] private AudioSource _audioSource2;
    [SerializeField] private List<AudioClip> _SoundKhen;
    [SerializeField] private List<AudioClip> _SoundChe;




    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
    }

    public void StartGame()
    {
        // ResetGame must run before the spawn loop, because the loop relies on _CircleCurrent
        // being null to pick the first circle and on layer starting at 9.
        ResetGame();
        foreach (Knife knife in _AllKnifePreFabs)
        {
            if(knife.ID == Func.instance.CurrentWeapon)
            {
                _KnifePrefabsCurent = knife;
                break;
            }
        }
        InstantiateKnife();
        // Circles go at y = 1, -4, -9, -14, -19, -24, with turns 1 to 6, so the fifth is the boss
        // and the sixth is a normal circle.
        float InstantiateCirclePos = 1;
        for (int i = 0; i < 6; i++)
        {
            Circle circle = InstantiateCircle(new Vector3(0, InstantiateCirclePos, 0), i + 1);
            if (_CircleCurrent == null)
            {
                _CircleCurrent = circle;
            }
            AllCircles.Add(circle);
            InstantiateCirclePos -= 5;
            layer += 1;
            if (layer > 13)
            {
                layer = 9;
            }
        }
        // Only the first circle starts rotating here; later circles get this through the tween end
        // set up in _DelayNextTurn.
        _CircleCurrent.RotateCircle();
        HeathBar = _CircleCurrent.Health;        
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);
        // The light only lights the layer of the current circle's first child, so hit flashes show
        // on that circle alone.
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).gameObject.layer));
    }

    public void InstantiateKnife()
    {
        _isHaveKnife = false;
        // Spawned under the object pool at the position of the _KnifePrefabs reference, using the
        // selected weapon prefab.
        _KnifeCurrent = _KnifePrefabsCurent.Spawn(ObjectPool._instance.transform, _KnifePrefabs.transform.position);
        _KnifeCurrent.ResetKnife();
        _KnifeCurrent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one circle's settings (knife health, rotation curve, angle, duration, tween style,
    /// pre-stuck knife angles and apple angles) by mode and boss/normal turn, spawns a prefab at
    /// the given position and passes everything to SpawnCircle. The result is also kept in the
    /// circle field.
    /// </summary>
    public Circle InstantiateCircle(Vector3 vector,int turn)
    {
        int Heath = 0;
        List<int> AngleKnife = new List<int>();
        List<int> AngleApple = new List<int>();
        AnimationCurve _animationCurve = null;
        float AngleTo = 0;
        float Duration = 0;
        UITweener.Style tweenerStyle = UITweener.Style.Loop;
        switch (ModeGame)
        {
            case Mode.Normal:
                if (turn % 5 == 0)
                {
                    // Picks a boss prefab ID from 1 to 20; the loop below spawns a prefab whose ID
                    // matches.
                    int TurnBoss = UnityEngine.Random.Range(1, 21);

                    int indexDataBoss = UnityEngine.Random.Range(1, 11);
                    // Stage 5 is the first boss, made by StartGame while _Stage is still 1. It
                    // always uses boss data 1 and, further down, the first normal rotation instead
                    // of the boss rotation.
                    if (_Stage == 1)
                    {
                        indexDataBoss = 1;
                    }
                    node = Func.instance.NodeBossCircleData(indexDataBoss);

                    // The data's Type is 1-based, so Type 1 maps to _TurnBoss[0].
                    _animationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;
                    AngleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    tweenerStyle = _TurnBoss[node["Type"].AsInt - 1].Style;

                    Heath = node["Heath"].AsInt;
                    AngleKnife = Func.instance.ConvertStringToInt(node["AngleKnife"].Value);
                    AngleApple = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                    if (_Stage == 1)
                    {
                        _animationCurve = _TurnNormal[0]._animationCurve;
                        AngleTo = _TurnNormal[0].AngleTo;
                        Duration = _TurnNormal[0].Duration;
                        tweenerStyle = _TurnNormal[0].Style;
                    }

                    foreach (Circle circlePre in _AllCirClePrefabs)
                    {
                        if (circlePre.ID == TurnBoss)
                        {
                            circle = circlePre.Spawn(ObjectPool._instance.transform, vector);
                        }
                    }
                }
                else
                {
                    
                    // Chooses the normal data row. Stage 1 (only StartGame, with turns 1 to 4 and
                    // 6) uses the turn, stages 2 to 4 use rows 7 to 9 (stage 3 gives row 8), and
                    // stage 5 onward draws 3 to 9 but never 5.
                    if (_Stage >= 2 && _Stage < 5)
                    {
                        _CircleDataRow = _Stage + 5;
                    }
                    else if (_Stage >= 5)
                    {
                        do
                        {
                            _CircleDataRow = UnityEngine.Random.Range(3, 10);
                        } while (_CircleDataRow == 5);
                    }
                    else
                    {
                        _CircleDataRow = turn;                       
                    }

                    node = Func.instance.NodeCircleData(_CircleDataRow);
                    _animationCurve = _TurnNormal[node["Type"].AsInt - 1]._animationCurve;
                    AngleTo = _TurnNormal[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnNormal[node["Type"].AsInt - 1].Duration;
                    tweenerStyle = _TurnNormal[node["Type"].AsInt - 1].Style;

                    // Heath holds a "min-max" string; Random.Range on ints excludes the top, so
                    // the +1 makes max reachable. "3-5" gives 3, 4 or 5.
                    Heath = UnityEngine.Random.Range(int.Parse(node["Heath"].Value.Split('-')[0]), int.Parse(node["Heath"].Value.Split('-')[1])+1);

                    int NumKnife;
                    if (_Stage < 5)
                    {
                        // No +1 here, so a "1-3" range yields only 1 or 2 knives; from stage 5 the
                        // count is 2 to 4.
                        NumKnife = UnityEngine.Random.Range(int.Parse(node["NumKnife"].Value.Split('-')[0]), int.Parse(node["NumKnife"].Value.Split('-')[1]));
                    }
                    else
                    {
                        NumKnife = UnityEngine.Random.Range(2, 5);
                    }

                    if (NumKnife != 0)
                    {
                        AngleKnife = Func.instance.AllAngleKnife(NumKnife);
                    }

                    // With a 30% chance, picks 0 to 3 apples. The loop draws random entries from
                    // _AngleApple, skipping angles already used by a knife or an apple, until the
                    // count is reached. A count of 0 makes one pass and adds nothing.
                    float Percent = UnityEngine.Random.Range(0f, 100f);
                    if (Percent < 30)
                    {
                        int NumApple = UnityEngine.Random.Range(0, 4);
                        do
                        {
                            int randomIndexA = UnityEngine.Random.Range(0, _AngleApple.Count);
                            if (!AngleKnife.Contains(_AngleApple[randomIndexA]) && !AngleApple.Contains(_AngleApple[randomIndexA]) && NumApple != 0)
                            {
                                AngleApple.Add(_AngleApple[randomIndexA]);
                            }
                        } while (NumApple != AngleApple.Count && NumApple != 0);
                    }

                    circle = _AllCirClePrefabs[0].Spawn(ObjectPool._instance.transform, vector);
                }
                // Duration is the rotation tween's length, so adding to it slows the circle and
                // subtracting speeds it up. Stages 4 to 9 get +3 here.
                if (_Stage >= 4 && _Stage <= 9)
                {
                    Duration += 3;
                }
                //Speed
                if (_Stage > 20 && _Stage < 30)
                {
                    if (Duration > 5)
                        Duration -= 0.5f;
                }
                else if (_Stage > 30 && _Stage < 40)
                {
                    if (Duration > 5)
                        Duration -= 1;
                }
                else if (_Stage > 40)
                {
                    if (Duration > 5)
                        Duration -= 1.5f;
                }
                break;
            case Mode.Challenges:
                // Challenge normal circles keep 5 to 7 knives; boss data overwrites this below.
                Heath = UnityEngine.Random.Range(5, 8);
                int TurnNormal = 0;
                if (turn % 5 == 0)
                {
                    int indexDataBoss = UnityEngine.Random.Range(1, 11);
                    node = Func.instance.NodeBossCircleData(indexDataBoss);

                    _animationCurve = _TurnBoss[node["Type"].AsInt - 1]._animationCurve;
                    AngleTo = _TurnBoss[node["Type"].AsInt - 1].AngleTo;
                    Duration = _TurnBoss[node["Type"].AsInt - 1].Duration;
                    tweenerStyle = _TurnBoss[node["Type"].AsInt - 1].Style;

                    Heath = node["Heath"].AsInt;
                    AngleKnife = Func.instance.ConvertStringToInt(node["AngleKnife"].Value);
                    AngleApple = Func.instance.ConvertStringToInt(node["AngleApple"].Value);
                }
                else
                {
                    // The first three turns draw only from the first four rotation presets; later
                    // turns use any of them.
                    if (turn <= 3)
                    {
                        TurnNormal = UnityEngine.Random.Range(0, 4);
                    }
                    else
                    {
                        TurnNormal = UnityEngine.Random.Range(0, _TurnNormal.Count);
                    }
                    
                    _animationCurve = _TurnNormal[TurnNormal]._animationCurve;
                    AngleTo = _TurnNormal[TurnNormal].AngleTo;
                    Duration = _TurnNormal[TurnNormal].Duration;
                    tweenerStyle = _TurnNormal[TurnNormal].Style;

                    int NumKnife = UnityEngine.Random.Range(2, 5);

                    if (NumKnife != 0)
                    {
                        AngleKnife = Func.instance.AllAngleKnife(NumKnife);
                    }

                    float Percent = UnityEngine.Random.Range(0f, 100f);
                    if (Percent < 30)
                    {
                        int NumApple = UnityEngine.Random.Range(0, 4);
                        do
                        {
                            int randomIndexA = UnityEngine.Random.Range(0, _AngleApple.Count);
                            if (!AngleKnife.Contains(_AngleApple[randomIndexA]) && !AngleApple.Contains(_AngleApple[randomIndexA]) && NumApple != 0)
                            {
                                AngleApple.Add(_AngleApple[randomIndexA]);
                            }
                        } while (NumApple != AngleApple.Count && NumApple != 0);
                    }
                }               
                // Challenges spawn a random circle prefab for every turn, boss or not, and add 2
                // to the duration.
                circle = _AllCirClePrefabs[UnityEngine.Random.Range(0, _AllCirClePrefabs.Count)].
                                Spawn(ObjectPool._instance.transform, vector);

                Duration += 2;
                break;
        }
        circle.transform.localScale = new Vector3(300, 300, 300);
        // Applies to both modes. Example: a stage 6 normal circle with data duration 5 and a
        // non-first curve gets +3 above and +3 here, so 11.
        if (_Stage > 2 && _Stage <= 8 && _animationCurve != _TurnNormal[0]._animationCurve)
        {
            Duration += 3;
        }
        circle.SpawnCircle(Heath, _animationCurve, Duration, layer, AngleTo, AngleKnife, _KnifePrefabs, AngleApple, CoinPrefabs, tweenerStyle);    
  
        return circle;
    }

    void Update()
    {
        //An chuot ban dao
        if(Input.GetMouseButtonDown(0) && _isHaveKnife == false)
        {
            _isHaveKnife = true;
            _KnifeCurrent.Shot(75);
        }
    }

    /// <summary>
    /// Data row chosen for the latest normal circle in Normal mode.
    /// </summary>
    int _CircleDataRow;

    IEnumerator _Test()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Only runs once per setting of _AnimSlow. It drops time to a fifth, shoots at speed 50,
    /// points the camera at the knife and scales the whole map up from 1/5 to full over 2 seconds.
    /// </summary>
    public void ShotSlowWhenEndTween()
    {
        if (_AnimSlow)
        {
            _AnimSlow = false;
            Time.timeScale = 0.2f;
            _KnifeCurrent.Shot(50f);
            _cameraFl._Target = _KnifeCurrent.transform;
            _KnifeCurrent._AnimSlow(Vector3.one * 10f, Vector3.one, new Vector3(10f, 360f,0f), Vector3.zero, new Vector3(0, 0f, -2.19f), 
                                    Vector3.zero, 0.75f);

            _tweenScaleAllMap.from = Vector3.one/5;
            _tweenScaleAllMap.to = Vector3.one;
            _tweenScaleAllMap.duration = 2;
            _tweenScaleAllMap.ResetToBeginning();
            _tweenScaleAllMap.enabled = true;
            Coc.SetActive(false);
            StartCoroutine(_Test());
        }
    }

    /// <summary>
    /// Steps i by 0.02 / duration each frame, so it takes duration / 0.02 frames: 50 frames for a
    /// duration of 1, which is one second only at 50 fps.
    /// </summary>
    IEnumerator LerpAtoB(float a, float b, float duration)
    {
        float i = 0;
        float rate = 1.0f / duration;
        while(i < 1)
        {
            i += 0.02f * rate;
            Camera.main.orthographicSize = Mathf.Lerp(a, b, i);
            yield return null;
        }
    }

    /// <summary>
    /// Moves play on by one circle after a delay. Each circle below the top tweens to the position
    /// of the one above it, the finished circle leaves the list, and a new one is spawned 5 units
    /// under the last circle.
    /// </summary>
    IEnumerator _DelayNextTurn(float time)
    {
        yield return new WaitForSeconds(time);

        // Same wrap as StartGame: 13 goes back to 9.
        layer += 1;
        if (layer > 13)
        {
            layer = 9;
        }


        // Index 0 is the finished circle and does not move; a destroyed neighbour above makes the
        // circle tween to (0,1,0) instead.
        for (int i = 0; i < AllCircles.Count; i++)
        {
            if(i == 0)
            {
                continue;
            }
            if(AllCircles[i - 1] == null)
            {
                AllCircles[i].MoveTween(new Vector3(0,1,0));
            }
            else
            {
                AllCircles[i].MoveTween(AllCircles[i - 1].transform.localPosition);
            }
            if (i == 1)
            {
                // Index 1 becomes the next current circle, so its tween end is marked.
                AllCircles[i].SetEndTween();
            }
        }


        // The finished circle is only dropped from the list here, not reset.
        AllCircles.Remove(AllCircles[0]);
        _CircleCurrent = AllCircles[0];
        _LightEffect.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(_CircleCurrent.transform.GetChild(0).gameObject.layer));


        Vector3 vectorBornCircle = new Vector3(AllCircles[AllCircles.Count - 1].transform.position.x,
                                            AllCircles[AllCircles.Count - 1].transform.position.y - 5);

        // SetStage has to run before InstantiateCircle so the new circle is built with the
        // advanced _Stage and _Turn. With six circles in a five-turn cycle, the new circle is
        // reached five stages later, when _Turn has the same value again.
        SetStage();

        Circle circle = InstantiateCircle(vectorBornCircle, _Turn);
        switch (ModeGame)
        {
            case Mode.Normal:
                if (_Turn < 5)
                {
                    _TxtStage.text = "Stage " + _Stage.ToString();
                    _TxtStage.color = Color.white;
                }
                else
                {
                    // _Turn 5 here means the newly current circle is the boss built five stages
                    // earlier, so its boss name is shown.
                    _TxtStage.text = "Boss:" + _CircleCurrent.NameBoss;
                    _TxtStage.color = Color.red;
                    EffectBossFight();
                }
                break;
            case Mode.Challenges:
                if (_Turn >= 5)
                {
                    EffectBossFight();
                }
                break;
        }

        AllCircles.Add(circle);
        // Both bars are redrawn from the new circle's health; SetHeathBar later lowers only the
        // knife bar.
        HeathBar = _CircleCurrent.Health;        
        SetHeathKnifeBar(HeathBar);
        SetHeathDFBar(HeathBar);
    }
    
    public void NextTurn()
    {
        // A stage that is a multiple of 5 is the boss, so it goes through the defeat sequence
        // first. The next turn then starts from XCoinWatchVideo or ContinueBossDF.
        if(_Stage % 5 == 0)
        {
            _BossDefeated();
        }
        else
        {
            StartCoroutine(_DelayNextTurn(0));
        }           
    }

    public void SetScore(int score)
    {
        // Zero resets the total; any other value is added. TakeKnife adds 1 per hit.
        if(score == 0)
        {
            Score = 0;
        }
        Score += score;
        _TxtScore.text = Score.ToString();
    }

    private void SetStage()
    {
        _Stage += 1;
        if(ModeGame == Mode.Normal)
        {
            _TxtStage.text = "Stage " + _Stage.ToString();
        }


        // Marks the dot of the turn just finished (turn 1 sets dot 1). From turn 4 on, the fifth
        // dot turns red and slides from x 120 to 50 while the other dots are hidden.
        if (_Turn < 4)
        {
            _AllDots[_Turn].GetComponent<UISprite>().spriteName = "DotDone";
            TweenScale tweenScale = _AllDots[_Turn].GetComponent<TweenScale>();
            tweenScale.ResetToBeginning();
            tweenScale.enabled = true;
        }
        else
        {
            _AllDots[4].GetComponent<UISprite>().color = Color.red;

            TweenScale tweenScale = _AllDots[4].GetComponent<TweenScale>();
            tweenScale.ResetToBeginning();
            tweenScale.enabled = true;

            TweenPosition tweenPos = _AllDots[4].GetComponent<TweenPosition>();

            tweenPos.from = new Vector3(120, 0);
            tweenPos.to = new Vector3(50, 0);

            tweenPos.ResetToBeginning();
            tweenPos.enabled = true;

            foreach (GameObject dot in _AllDots)
            {
                if(_AllDots.IndexOf(dot) != 4)
                {
                    dot.SetActive(false);
                }
            }
        }

        _Turn += 1;
        // After turn 5 the cycle restarts: in Challenges the level goes up, the dots are restored
        // and the fifth dot slides back to x 120.
        if (_Turn > 5)
        {
            _Turn = 1;
            if(ModeGame == Mode.Challenges)
            {
                Func.instance.LevelCurrentModeChallenges += 1;
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;
            }

            foreach (GameObject dot in _AllDots)
            {
                if (_AllDots.IndexOf(dot) != 0 && _AllDots.IndexOf(dot) != 4)
                {
                    dot.GetComponent<UISprite>().spriteName = "Dot";
                }
                else if (_AllDots.IndexOf(dot) == 4)
                {
                    dot.GetComponent<UISprite>().color = Color.white;
                }
                dot.SetActive(true);
            }

            _TxtStage.color = Color.white;

            TweenPosition tweenPos = _AllDots[4].GetComponent<TweenPosition>();
            tweenPos.from = new Vector3(50, 0);
            tweenPos.to = new Vector3(120, 0);

            tweenPos.ResetToBeginning();
            tweenPos.enabled = true;
        }
    }

    public void ResetGame()
    {
        SetScore(0);
        _Turn = 1;
        _Stage = 1;
        switch (ModeGame)
        {
            case Mode.Normal:
                _TxtStage.text = "Stage  " + _Stage.ToString();
                break;
            case Mode.Challenges:
                _TxtStage.text = "Level " + Func.instance.LevelCurrentModeChallenges;
                break;
            default:
                break;

        }

        ResetDot();
        _IsContinue = true;
        layer = 9;
        // Old circles are reset before the list is cleared.
        foreach(Circle circle in AllCircles)
        {
            circle.ResetCircle();
        }
        _CircleCurrent = null;
        AllCircles.Clear();

        // A LeftHand of -1 puts the knife bar at x 51, any other value at x 674. The DF grid
        // copies that position.
        if (Func.instance.LeftHand == -1)
        {
            _GridParent.transform.localPosition = new Vector2(51.00006f, _GridParent.transform.localPosition.y);

            _GridParentDF.transform.localPosition = _GridParent.transform.localPosition;
        }
        else
        {
            _GridParent.transform.localPosition = new Vector2(674f, _GridParent.transform.localPosition.y);

            _GridParentDF.transform.localPosition = _GridParent.transform.localPosition;
        }
    }

    private void ResetDot()
    {
        foreach (GameObject dot in _AllDots)
        {
            if (_AllDots.IndexOf(dot) != 0 && _AllDots.IndexOf(dot) != 4)
            {
                dot.GetComponent<UISprite>().spriteName = "Dot";
            }
        }


        // Puts the dots in the start-of-cycle state: dots 1 to 3 plain, dot 4 white, all shown,
        // dot 4 back at x 120. Dot 0 is left unchanged.
        foreach (GameObject dot in _AllDots)
        {
            if (_AllDots.IndexOf(dot) != 0 && _AllDots.IndexOf(dot) != 4)
            {
                dot.GetComponent<UISprite>().spriteName = "Dot";
            }
            else if (_AllDots.IndexOf(dot) == 4)
            {
                dot.GetComponent<UISprite>().color = Color.white;
            }
            dot.SetActive(true);

        }

        TweenPosition tweenPos = _AllDots[4].GetComponent<TweenPosition>();
        tweenPos.transform.localPosition = new Vector3(120, 0);
        _TxtStage.color = Color.white;
    }

    public void SetSpriteKnifeBar(string nameSprite)
    {
        // The lists are filled once, from the grid children that carry a UISprite, so children
        // added later are not picked up.
        if (_AllKnifeBar.Count == 0)
        {
            for (int j = 0; j < _GridParent.transform.childCount; j++)
            {
                UISprite _spriteKnifeBar = _GridParent.transform.GetChild(j).GetComponent<UISprite>();
                if (_spriteKnifeBar != null)
                {
                    _AllKnifeBar.Add(_spriteKnifeBar);
                }
            }
            for (int j = 0; j < _GridParentDF.transform.childCount; j++)
            {
                UISprite _spriteKnifeBarDF = _GridParentDF.transform.GetChild(j).GetComponent<UISprite>();
                if (_spriteKnifeBarDF != null)
                {
                    _AllKnifeBarDF.Add(_spriteKnifeBarDF);
                }
            }
        }

        foreach (UISprite sprite in _AllKnifeBar)
        {
            sprite.spriteName = nameSprite;
            sprite.MakePixelPerfect();
            sprite.transform.localScale = new Vector3(0.25f, 0.25f);
        }

        foreach (UISprite sprite in _AllKnifeBarDF)
        {
            sprite.spriteName = nameSprite;
            sprite.MakePixelPerfect();
            sprite.transform.localScale = new Vector3(0.25f, 0.25f);
        }
    }

    private void SetHeathKnifeBar(int Heath)
    {
        foreach (UISprite sprite in _AllKnifeBar)
        {
            sprite.gameObject.SetActive(false);
        }
        // Hides all icons, then shows the last Heath entries. With 8 icons and Heath 5, i runs 7
        // down to 3; Heath 0 shows none.
        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - Heath - 1; i--)
        {
            _AllKnifeBar[i].gameObject.SetActive(true);
        }
    }

    private void SetHeathDFBar(int heath)
    {
        foreach (UISprite sprite in _AllKnifeBarDF)
        {
            sprite.gameObject.SetActive(false);
        }
        // The index range comes from _AllKnifeBar's count, so the DF grid must hold at least as
        // many sprites as the knife grid.
        for (int i = _AllKnifeBar.Count - 1; i > _AllKnifeBar.Count - heath - 1; i--)
        {
            _AllKnifeBarDF[i].gameObject.SetActive(true);
        }
    }

    public void SetHeathBar()
    {
        // Only the knife bar drops; the DF bar keeps showing the circle's starting health.
        HeathBar -= 1;
        SetHeathKnifeBar(HeathBar);
    }

    private void _BossDefeated()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossDf);
        }
        _tweenPositionKnifeDefeated.gameObject.SetActive(true);
        // The banner knife slides in. enableBossDefeated hides the letters after 1.2 s and slides
        // it out, and the reward panel opens after 2.5 s. Invoke calls by name, so the string must
        // match the method.
        _tweenPositionKnifeDefeated.from = new Vector3(-469f, 1049f);
        _tweenPositionKnifeDefeated.to = new Vector3(-73, 362f);

        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;

        _tweenLettersKnifeDefeated.gameObject.SetActive(true);
        _tweenLettersKnifeDefeated.ResetToBeginning();
        _tweenLettersKnifeDefeated.enabled = true;
        StartCoroutine(enableBossDefeated());
        Invoke("_ActivePnlBossDF", 2.5f);
    }

    private IEnumerator enableBossDefeated()
    {
        yield return new WaitForSeconds(1.2f);
        _tweenLettersKnifeDefeated.gameObject.SetActive(false);
        _tweenPositionKnifeDefeated.to = new Vector3(544f, -707f);
        _tweenPositionKnifeDefeated.from = new Vector3(-73, 362f);

        _tweenPositionKnifeDefeated.ResetToBeginning();
        _tweenPositionKnifeDefeated.enabled = true;
    }



    private void EffectBossFight()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource.PlayOneShot(_SoundBossFi);
        }
        foreach (TweenPosition tweenPosition in tweenPositionsTxt)
        {
            tweenPosition.gameObject.SetActive(true);
            tweenPosition.ResetToBeginning();
            tweenPosition.enabled = true;
        }
        // Entry 0 slides in from the right (x 599) and entry 1 from the left. Other entries keep
        // their own from/to. The rotation and scale lists share index i, so they must be at least
        // as long.
        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            if (i == 0)
            {
                LeftRighttweenPositions[i].from = new Vector3(599, 310);
                LeftRighttweenPositions[i].to = new Vector3(-7.900097f, 93.9f);
            }
            else if (i == 1)
            {
                LeftRighttweenPositions[i].from = new Vector3(-599f, 310);
                LeftRighttweenPositions[i].to = new Vector3(9f, 82.00001f);
            }


            LeftRighttweenPositions[i].gameObject.SetActive(true);
            LeftRighttweenPositions[i].ResetToBeginning();
            LeftRighttweenRotation[i].ResetToBeginning();
            LeftRighttweenScale[i].ResetToBeginning();


            LeftRighttweenPositions[i].enabled = true;
            LeftRighttweenRotation[i].enabled = true;
            LeftRighttweenScale[i].enabled = true;

        }
        StartCoroutine(_UnEnable());
    }

    /// <summary>
    /// Hides the boss-fight banners 2.5 s after EffectBossFight.
    /// </summary>
    IEnumerator _UnEnable()
    {
        yield return new WaitForSeconds(2.5f);
        foreach (TweenPosition tweenPosition in tweenPositionsTxt)
        {
            tweenPosition.gameObject.SetActive(false);
        }
        for (int i = 0; i < LeftRighttweenPositions.Count; i++)
        {
            LeftRighttweenPositions[i].gameObject.SetActive(false);
        }
    }

    #region Lose
    public void Lose()
    {
        // The first loss in a game starts the continue countdown; any later loss goes to the end
        // panel after 0.5 s.
        if (_IsContinue)
        {
            _IsContinue = false;
            _CoroTimeCountDown = StartCoroutine(_TimeCountDown());
        }
        else
        {
            Invoke("ShowPnlEndGame" , 0.5f);
        }
    }

    private IEnumerator _TimeCountDown()
    {
        float time = 13;
        yield return new WaitForSeconds(0.5f);
        _PnlContinue.SetActive(true);
        _BtnNoThank.gameObject.SetActive(false);

        // After a 0.5 s delay, 13 seconds run in 26 half-second ticks, each removing 1/26 of the
        // fill, so it reaches 0 as the loop ends. Whole seconds play the tik sound and half
        // seconds the tok.
        float per = 1 / (time * 2);
        _CircleCountDown.fillAmount = 1;
        _TxtScoreNow.text = "[b]" + Score.ToString();
        while (time > 0f)
        {
            yield return new WaitForSeconds(0.5f);
            time -= 0.5f;
            // 11 is hit exactly because 0.5 steps are exact in floating point, so the no-thanks
            // button appears two seconds into the countdown.
            if (time == 11f)
            {
                _BtnNoThank.gameObject.SetActive(true);
            }
            if (Func.instance.Sound == 1)
            {
                if(time % 1 == 0)
                {
                    _audioSource.PlayOneShot(_SoundTik);
                }
                else
                {
                    _audioSource.PlayOneShot(_SoundTok);
                }
            }
            _CircleCountDown.fillAmount -= per;
        }
        ShowPnlEndGame();
    }

    private void ShowPnlEndGame()
    {
        _PnlEndGame.SetActive(true);
        _PnlContinue.SetActive(false);
        // Passes the stage reached and the score to the menu before the interstitial ad.
        MainMenu._instance.SetEndGame(_Stage, Score);
        MainMenu._instance.CheckIfEnoughMoneyToBuyKnife();
        BridgeController.instance.ShowIntersitialAd();
    }

    public void NoThank()
    {
        // Stops the countdown so it does not call ShowPnlEndGame a second time.
        StopCoroutine(_CoroTimeCountDown);
        ShowPnlEndGame();
        MainMenu._instance._PlaySoundButton();
    }
    public void WacthVideoToContinue()
    {
        UnityEvent unityEvent = new UnityEvent();
        // Runs only when the rewarded ad grants the reward. It adds one knife, stops the
        // countdown, closes the panel and spawns a new knife. _IsContinue stays false, so the next
        // loss ends the game.
        unityEvent.AddListener(() =>
        {
            HeathBar += 1;
            SetHeathKnifeBar(HeathBar);
            StopCoroutine(_CoroTimeCountDown);
            _PnlContinue.SetActive(false);
            InstantiateKnife();
        });
        BridgeController.instance.ShowRewardedAd(unityEvent);
        MainMenu._instance._PlaySoundButton();
    }
    #endregion

    public void HitEffect()
    {
        _LightEffect.gameObject.SetActive(true);
        Invoke("HideLightEffect", 0.2f);
    }

    private void HideLightEffect()
    {
        _LightEffect.gameObject.SetActive(false);
    }

    public void TakeKnife(Knife knife, Vector3 pos)
    {
        // Hands the stuck knife to the current circle and scores one point.
        _CircleCurrent.TakeKnife(knife, pos);
        SetScore(1);
    }

  
    #region BossDefeated
    private void _ActivePnlBossDF()
    {
        _PnlBossDF.SetActive(true);
        // The base 5 to 8 coins are granted at once; the 2x to 4x multiplier is only offered.
        _CoinUCanGet = UnityEngine.Random.Range(5, 9);
        _TxtCoinUGet.text = "You got " + _CoinUCanGet;
        MainMenu._instance.SetCoin(_CoinUCanGet);
        _XCoin = UnityEngine.Random.Range(2, 5);
        _TxtXCoin.text = "X" + _XCoin + " Coins";
        BtnXCoin.SetActive(true);
    }

    public void XCoinWatchVideo()
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() =>
        {
            BtnXCoin.SetActive(false);
            // Grants base × multiplier on top of the base already given: 6 coins at x3 adds 18, so
            // 24 for that boss, while the label shows 18.
            MainMenu._instance.SetCoin(_CoinUCanGet * _XCoin);
            _TxtCoinUGet.text = "You got "+ (_CoinUCanGet * _XCoin).ToString();
            _PnlBossDF.SetActive(false);
            StartCoroutine(_DelayNextTurn(0));
            
        });
        BridgeController.instance.ShowRewardedAd(unityEvent);
    }

    public void ContinueBossDF()
    {
        // Plays an interstitial, then starts the next turn without the bonus.
        BridgeController.instance.ShowIntersitialAd();
        _PnlBossDF.SetActive(false);
        StartCoroutine(_DelayNextTurn(0));
     }
    #endregion

    public void PlaySoundKhen()
    {
        if (Func.instance.Sound == 1)
        {
            // Plays a random clip only when Func.instance.Sound is 1; PlaySoundChe does the same
            // with its own list.
            _audioSource2.PlayOneShot(_SoundKhen[UnityEngine.Random.Range(0, _SoundKhen.Count)]);
        }
    }
    public void PlaySoundChe()
    {
        if (Func.instance.Sound == 1)
        {
            _audioSource2.PlayOneShot(_SoundChe[UnityEngine.Random.Range(0, _SoundChe.Count)]);
        }
    }

    public enum Mode
    {
        Normal,
        Challenges
    }

    [System.Serializable]
    public class CircleDataRotation
    {
        public AnimationCurve _animationCurve;
        public float AngleTo = 360f;
        public float Duration = 5;
        public UITweener.Style Style = UITweener.Style.Loop;
    }
}
