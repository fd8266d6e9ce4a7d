/*
 * Runs the main menu UI and its side features. Start registers the singleton and resumes the gift
 * countdown from PlayerPrefs. It also fills the best-result labels from Func.instance, checks
 * affordability and the daily bonus, and requests a banner ad. The play methods switch panels and
 * start rounds through GamePlayCTl, and the final stage and score come back via SetEndGame. Coins
 * from gifts, rewarded ads and knife pickups flow through SetCoin into Func.instance.Coin;
 * purchases and ads go through BridgeController callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LormeTix.Bridge;

public class MainMenu : MonoBehaviour {
    /// <summary>
    /// Assigned in Start. Other scripts reach the menu through it; for example, Knife adds coins
    /// via SetCoin.
    /// </summary>
    public static MainMenu _instance;
    //---test

    public Test _test;

    public Transform Parent;
    //-----Shop BuyCoin
    [SerializeField]
    private List<TweenScale> _BtnShopKnife = new List<TweenScale>();
    //---ShopBuyCoin
    [SerializeField]
    private UISprite _SpriteBtnBuyCoins;


    //Gift
    [Header("Gift")]
    [SerializeField]
    private GameObject _PnlGift;

    [SerializeField]
    private UILabel _TxtTimeGiftCountDown;
    [SerializeField]
    private UILabel _TxtTimeGiftCountDown2;
    [SerializeField]
    private UILabel _TxtGiftCoin;

    [SerializeField]
    private ParticleSystem _EffectGetCoin;
    private Coroutine _CoroGetGift;
    //Setting
    [Space(30)]
    [Header("Setting")]
    [SerializeField]
    private GameObject _PnlSetting;
    [SerializeField]
    private List<GameObject> _TweenInSetting = new List<GameObject>();
    //GamePlay
    [Space(30)]
    [Header("Game")]
    [SerializeField]
    private GamePlayCTl _GamePlayCTl;

    [SerializeField]
    private ParticleSystem _EfffectUnderTextKnifeHit;

    [SerializeField]
    private GameObject _PnlGamePlay;
    [SerializeField]
    private GameObject _PnlUIGamePlay;
    [SerializeField]
    private GameObject _PnlUIMainMenu;
    [SerializeField]
    private GameObject _PnlEndGame;
    [SerializeField]
    private UILabel _TxtStageEndGame;
    [SerializeField]
    private UILabel _TxtScoreEndGame;

    [SerializeField]
    private UILabel _TxtBestStage;
    [SerializeField]
    private UILabel _TxtBestScore;

    [SerializeField]
    private UILabel _TxtBestLevel;
    [SerializeField]
    private UILabel _TxtBestScoreChallennges;
    [SerializeField]
    private GameObject BGGamePlay;

    //Shop Knife
    [Space(30)]
    [Header("ShopKnife")]
    [SerializeField]
    private GameObject _PnlShopKnife;
    [SerializeField]
    private List<GameObject> _AllTweenShop = new List<GameObject>();

    //Coin
    [Space(30)]
    [Header("Coin")]
    [SerializeField]
    private UILabel _Coin;

    //Vip
    [Space(30)]
    [Header("Out Connect")]
    [SerializeField]
    private GameObject _BtnRemoveAds1;

    [Space(30)]
    [Header("Out Connect")]
    [SerializeField]
    private GameObject _BtnRemoveAds11;

    [SerializeField]
    private GameObject _BtnRemoveAds2;
    [SerializeField]
    private GameObject _BtnBecomeVip;
    [SerializeField]
    private GameObject _PnlVip;
    //Sound
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioClip _SoundButton;

    [SerializeField]
    private GameObject _PnlDailyBonus;
    [SerializeField]
    private GameObject _EffectShowTextGame;
    [SerializeField]
    private UI2DSprite _SpriteCoc;


    /// <summary>
    /// Loops forever, waiting a freshly chosen 3 to 5 seconds and then instantiating _test under
    /// Parent.
    /// </summary>
    IEnumerator _SpawnTest() {
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 5f));
            Instantiate(_test, Parent);
            Vector3 pos = new Vector3(UnityEngine.Random.Range(248f, 864f), UnityEngine.Random.Range(1154f, 1454f), -10);
            _test.transform.position = pos;
        }


    }
    /// <summary>
    /// The threshold is 250 coins. At 250 or more, every shop-button scale tween runs and the buy
    /// sprite is full white. At 249, the tweens stop and the sprite turns grey (137,137,137).
    /// </summary>
    public void CheckIfEnoughMoneyToBuyKnife() {
        if (Func.instance.Coin >= 250) {
            foreach (TweenScale i in _BtnShopKnife) {
                i.enabled = true;
            }
            _SpriteBtnBuyCoins.color = Color.white;
        } else {
            foreach (TweenScale i in _BtnShopKnife) {
                i.enabled = false;
            }
            _SpriteBtnBuyCoins.color = new Color32(137, 137, 137, 255);
        }

    }




    void Start() {

        // Adding zero leaves the balance unchanged and only refreshes the coin label.
        SetCoin(0);

        _instance = this;
        // The countdown resumes from the seconds saved in TimeGift, so a timer left at 125 shows
        // 02:05 after a restart.
        _CoroGetGift = StartCoroutine(_GiftTimeCountDown(TimeGift));

        _TxtBestStage.text = "Stage:" + Func.instance.StageBest;
        _TxtBestScore.text = "Best:" + Func.instance.ScoreBest;

        _TxtBestScoreChallennges.text = "Score:" + Func.instance.ScoreBestChallenges;
        _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges;
        CheckIfEnoughMoneyToBuyKnife();
        ShowDailyBonus();
        // These purchase flags keep the remove-ads buttons hidden on later launches.
        if (Func.instance.RemoveAds1 == 1) {
            _BtnRemoveAds1.SetActive(false); _BtnRemoveAds11.SetActive(false);
        }
        if (Func.instance.RemoveAds2 == 1) {
            _BtnRemoveAds2.SetActive(false);
        }
        HidePnlVip();
        BridgeController.instance.ShowBannerAd();
        CheckIfEnoughMoneyToBuyKnife();

    }
    /// <summary>
    /// A gift is granted only while _CoroGetGift is null, which the countdown sets when it reaches
    /// Ready. Granting starts a fresh 300-second wait shown as 05:00.
    /// </summary>
    public void GetGift() {
        if (_CoroGetGift != null) {
            return;
        }
        StartCoroutine(ShowPnlGift());
        // The integer Range excludes its upper bound, so the gift is 100 to 199 coins.
        int coin = UnityEngine.Random.Range(100, 200);
        SetCoin(coin);
        _TxtGiftCoin.text = "+" + coin;
        _PnlGift.GetComponent<AudioSource>().Play();
        _CoroGetGift = StartCoroutine(_GiftTimeCountDown(300));
        _PlaySoundButton();
    }
    /// <summary>
    /// The color tweens on both labels are reset and stopped while counting, then re-enabled at
    /// Ready. Each second, the remaining time is written to both labels and saved to TimeGift; with
    /// format 0#, 65 seconds shows 01:05.
    /// </summary>
    IEnumerator _GiftTimeCountDown(float time) {
        TweenColor colorCountDown2 = _TxtTimeGiftCountDown2.GetComponent<TweenColor>();
        colorCountDown2.ResetToBeginning();
        colorCountDown2.enabled = false;

        TweenColor colorCountDown1 = _TxtTimeGiftCountDown.GetComponent<TweenColor>();
        colorCountDown1.ResetToBeginning();
        colorCountDown1.enabled = false;

        int minute = (int)time / 60;
        int second = (int)time % 60;
        _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = minute.ToString("0#") + ":" + second.ToString("0#");
        while (time > 0) {
            yield return new WaitForSeconds(1);
            time--;
            minute = (int)time / 60;
            second = (int)time % 60;
            _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = minute.ToString("0#") + ":" + second.ToString("0#");
            TimeGift = time;
        }
        _TxtTimeGiftCountDown.text = _TxtTimeGiftCountDown2.text = "Ready";
        colorCountDown2.enabled = true;
        colorCountDown1.enabled = true;
        _CoroGetGift = null;
    }
    IEnumerator ShowPnlGift() {
        _PnlGift.SetActive(true);
        _EffectGetCoin.Play();
        yield return new WaitForSeconds(2.5f);
        _PnlGift.SetActive(false);
    }
    /// <summary>
    /// Remaining gift seconds are kept in PlayerPrefs and read as 0 when never saved.
    /// </summary>
    private float TimeGift {
        get {
            return PlayerPrefs.GetFloat("TimeGift", 0);
        }
        set {
            PlayerPrefs.SetFloat("TimeGift", value);
        }
    }
    //Setting
    //tắt mở PnlSetting tween
    public void Setting() {
        // Opening the panel hides the effect under the title text and replays the panel's entry
        // tweens; closing it shows the effect again.
        if (_PnlSetting.activeInHierarchy) {
            _PnlSetting.SetActive(false);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

        } else {
            _PnlSetting.SetActive(true);
            _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
            PlayTween(_TweenInSetting);
        }
        _PlaySoundButton();
    }
    //Tween Từng gameobject
    void PlayTween(List<GameObject> ListTween) {
        foreach (GameObject i in ListTween) {
            i.SetActive(true);
            UITweener[] allTween = i.GetComponents<UITweener>();
            for (int j = 0; j < allTween.Length; j++) {
                allTween[j].ResetToBeginning();
                allTween[j].PlayForward();
            }
        }
    }
    //Tắt mở in Game
    //GamePlay
    public void PlayGame() {
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Normal;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        BridgeController.instance.ShowIntersitialAd();


    }
    /// <summary>
    /// Unlike PlayGame and PlayGameChallenges, this keeps whichever ModeGame was last set and shows
    /// no interstitial.
    /// </summary>
    public void ReplayGame() {
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);

    }

    public void PlayGameChallenges() {
        _GamePlayCTl.ModeGame = GamePlayCTl.Mode.Challenges;
        _PnlGamePlay.SetActive(true);
        _PnlUIGamePlay.SetActive(true);
        _PnlUIMainMenu.SetActive(false);
        _PnlEndGame.SetActive(false);
        _GamePlayCTl.StartGame();
        _PlaySoundButton();
        BGGamePlay.SetActive(true);
        BridgeController.instance.ShowIntersitialAd();
    }
    /// <summary>
    /// Reverses the panel switch made by the play methods and restores the title effect.
    /// </summary>
    public void BackHome() {
        _PnlEndGame.SetActive(false);
        _PnlGamePlay.SetActive(false);
        _PnlUIGamePlay.SetActive(false);
        _PnlUIMainMenu.SetActive(true);
        _PlaySoundButton();
        BGGamePlay.SetActive(false);
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);
    }
    /// <summary>
    /// Which bests are updated depends on ModeGame. In Normal mode, stage and score replace stored
    /// bests only when strictly greater: stage 7 over a best of 5 stores 7, while a tie stores
    /// nothing. In Challenges mode, the end screen and best-level label show the current challenge
    /// level, and only the score is compared. The final score label is set in both modes.
    /// </summary>
    public void SetEndGame(int stage, int score) {
        if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Normal) {
            _TxtStageEndGame.text = "Stage " + stage;
            if (stage > Func.instance.StageBest) {
                Func.instance.StageBest = stage;
                _TxtBestStage.text = "Stage:" + stage;
            }
            if (score > Func.instance.ScoreBest) {
                Func.instance.ScoreBest = score;
                _TxtBestScore.text = "Best:" + score;
            }
        } else if (_GamePlayCTl.ModeGame == GamePlayCTl.Mode.Challenges) {
            _TxtStageEndGame.text = "Level " + Func.instance.LevelCurrentModeChallenges;
            _TxtBestLevel.text = "Level:" + Func.instance.LevelCurrentModeChallenges;
            if (score > Func.instance.ScoreBestChallenges) {
                Func.instance.ScoreBestChallenges = score;
                _TxtBestScoreChallennges.text = "Score:" + score;

            }
        }
        _TxtScoreEndGame.text = score.ToString();
    }
    //tắt mở shop Knife
    public void ShowShopKnife() {
        _PlaySoundButton();
        if (_PnlShopKnife.activeInHierarchy) {
            _PnlShopKnife.SetActive(false);
        } else {
            _PnlShopKnife.SetActive(true);
            PlayTween(_AllTweenShop);
        }
    }

    /// <summary>
    /// Adds coin, which may be zero or negative, to the balance held by Func.instance and shows the
    /// new total.
    /// </summary>
    public void SetCoin(int coin) {
        Func.instance.Coin += coin;
        _Coin.text = Func.instance.Coin.ToString();
    }
    public void HidePnlVip() {
        _PnlVip.SetActive(false);
    }

    ///Hàm Billing
    public void RemoveAds1() {
        _PlaySoundButton();
        UnityStringEvent receiveToken = new UnityStringEvent();
        receiveToken.AddListener((string result) => {
            _BtnRemoveAds1.SetActive(false);
            _BtnRemoveAds11.SetActive(false);
            Func.instance.RemoveAds1 = 1;
        });
        BridgeController.instance.PurchaseProduct("remove_ads_199", receiveToken);
    }
    /// <summary>
    /// Follows the same flow as RemoveAds1 for the second product, affecting only _BtnRemoveAds2.
    /// </summary>
    public void RemoveAds2() {
        _PlaySoundButton();
        UnityStringEvent receiveToken = new UnityStringEvent();
        receiveToken.AddListener((string result) => {
            _BtnRemoveAds2.SetActive(false);
            Func.instance.RemoveAds2 = 1;
        });
        BridgeController.instance.PurchaseProduct("remove_ads_299", receiveToken);
    }
    /// <summary>
    /// The callback passed to RateGame does nothing.
    /// </summary>
    public void Rate() {
        _PlaySoundButton();
        UnityEngine.Events.UnityEvent eventCallback = new UnityEngine.Events.UnityEvent();
        eventCallback.AddListener(delegate {
        });
        BridgeController.instance.RateGame(eventCallback);
    }
    public void TopUp() {
        _PlaySoundButton();
    }
    /// <summary>
    /// Fifty coins are added only from the rewarded-ad callback, not when the button is pressed.
    /// </summary>
    public void Cong50Coin() {
        _PlaySoundButton();
        UnityEngine.Events.UnityEvent eventCallback = new UnityEngine.Events.UnityEvent();
        eventCallback.AddListener(delegate {
            SetCoin(50);
        });
        BridgeController.instance.ShowRewardedAd(eventCallback);
    }

    public void Fb() {
        UnityEngine.Events.UnityEvent eventCallback = new UnityEngine.Events.UnityEvent();
        eventCallback.AddListener(delegate {
        });
        BridgeController.instance.ShowFacebook(eventCallback); _PlaySoundButton();

    }
    public void Termofservices() {
        Application.OpenURL("http://studio.example/terms-of-service/");
        _PlaySoundButton();

    }
    public void Policy() {
        Application.OpenURL("http://studio.example/privacy-policy/");
        _PlaySoundButton();
    }

    //hàm tắt mở PnlVip
    public void ShowPnlVip() {
        // Slides the panel up from y -1454 to 0, restarting the tween on each call, and hides the
        // title effect.
        _PnlVip.SetActive(true);
        TweenPosition tweenPosition = _PnlVip.GetComponent<TweenPosition>();
        tweenPosition.from = new Vector3(0, -1454);
        tweenPosition.to = new Vector3(0, 0);
        tweenPosition.ResetToBeginning();
        tweenPosition.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(false);
    }
    public void UnShowPnlVip() {
        // Runs the slide in reverse, from 0 to -1454. The panel stays active afterwards;
        // HidePnlVip is what deactivates it.
        TweenPosition tweenPosition = _PnlVip.GetComponent<TweenPosition>();
        tweenPosition.to = new Vector3(0, -1454);
        tweenPosition.from = new Vector3(0, 0);
        tweenPosition.ResetToBeginning();
        tweenPosition.enabled = true;
        _PlaySoundButton();
        _EfffectUnderTextKnifeHit.gameObject.SetActive(true);

    }
    public void _PlaySoundButton() {
        // Only a Sound value of -1 mutes the click; any other value plays it.
        if (Func.instance.Sound == -1) {
            return;
        }
        _audioSource.PlayOneShot(_SoundButton);
    }
    /// <summary>
    /// Shows the bonus panel at most once per calendar day, and only while CountDaily is 3 or less
    /// before counting, so the last showing raises it to 4.
    /// </summary>
    void ShowDailyBonus() {
        if (Func.instance.CountDaily <= 3) {
            // Days since DateTime.MinValue give one integer per local calendar date, which is
            // compared with DayLast.
            int today = (DateTime.Today - DateTime.MinValue).Days;
            if (Func.instance.DayLast != today) {
                _PnlDailyBonus.SetActive(true);
                Func.instance.DayLast = today;
                Func.instance.CountDaily++;
                _EffectShowTextGame.SetActive(false);
                // The fill follows the incremented count: 1 gives 0.30, 2 gives 0.50, 3 gives 0.70
                // and 4 fills the sprite.
                switch (Func.instance.CountDaily) {
                    case 0:
                        _SpriteCoc.fillAmount = 0.15f;
                        break;
                    case 1:
                        _SpriteCoc.fillAmount = 0.30f;
                        break;
                    case 2:
                        _SpriteCoc.fillAmount = 0.50f;
                        break;
                    case 3:
                        _SpriteCoc.fillAmount = 0.70f;
                        break;
                    case 4:
                        _SpriteCoc.fillAmount = 1.00f;
                        break;
                    default:
                        break;
                }
            } else {
                // On the same day, or once the bonuses are used up, the text effect stays visible
                // instead.
                _EffectShowTextGame.SetActive(true);
            }
        } else {
            _EffectShowTextGame.SetActive(true);
        }
    }
    /// <summary>
    /// Closes the bonus panel and brings back the text effect that ShowDailyBonus hid.
    /// </summary>
    public void _UnActiveDailyBonus() {
        _PnlDailyBonus.SetActive(false);
        _EffectShowTextGame.SetActive(true);
        _PlaySoundButton();
    }
}
