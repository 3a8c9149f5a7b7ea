/*
 * Runs the menus, saved progress, ads, sounds and gift timer of a ball-shooting game from one
 * scene component. Game state lives in static fields that ControllerScript, ControllerMultiScript
 * and the button handlers all read and write. Awake signs in to Play Games and wipes PlayerPrefs
 * once on the first run. OnEnable sizes the canvases and camera, loads saved progress and creates
 * the banner, interstitial and rewarded ads. Start builds the ball carousel and starts the
 * promotion download, which then starts the gift countdown. Button handlers switch canvases, save
 * changes to PlayerPrefs at once and call into the controllers, while the multiplayer handlers
 * call MultiScript for replay requests and pass float-array input to ControllerMultiScript.
 */
using Assets.SimpleAndroidNotifications;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Firebase.Analytics;
using Firebase.Messaging;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Networking;
using Spine.Unity;

public class StaticScript : MonoBehaviour
{
    /// <summary>
    /// Pool of instantiated sound objects, each mapped to its sound type (an index into
    /// prefSoundAll). AddSound only ever adds entries, so a type's pool grows to the most instances
    /// of it that were active together.
    /// </summary>
    public static Dictionary<GameObject, int> lstSound = new Dictionary<GameObject, int>();
    public GameObject objsound;
    /// <summary>
    /// objSoundAll and prefSoundAll are static copies of objsound and prefsound, set in OnEnable so
    /// the static AddSound can reach them.
    /// </summary>
    public static GameObject objSoundAll;
    public GameObject[] prefsound;
    public static GameObject[] prefSoundAll;

    /// <summary>
    /// 0 means sound on and 1 means muted. AddSound plays only while this is 0, and the value is
    /// saved under "Sound".
    /// </summary>
    public static int soundVol = 0;
    #region variable single
    /// <summary>
    /// value save, get sound, control sound and player
    /// level: level of game
    /// best: your highest score
    /// score, combo, ballLeft, gem, allBall: current score, combo, ball left, gem and ball you has now.
    /// </summary>
    public static int level;
    public static int best;
    /// <summary>
    /// selectedBall is the equipped ball, saved as "SelectedBall". selectBall is the ball centred
    /// in the menu carousel, which may still be unowned.
    /// </summary>
    public static int score, gem, selectedBall, selectBall;
    /// <summary>
    /// One entry per ball holding its gem price as text, with "0" meaning owned. The index is
    /// shared with lstSprBall, lstSprBallHightColor, lstEffectBall and the carousel children, so
    /// those need at least as many entries.
    /// </summary>
    public static string[] lstStrBall;
    public static int allBall = 10;
    public static int combo = 1, ballLeft = 10;
    public static ControllerScript controller;
    public static ControllerMultiScript multi;
    public static int rate = 0;
    /// <summary>
    /// OnEnable sets this true when the saved "Continue" is 0. ButtonAskAddBall saves 1 there, and
    /// both replay handlers save 0 and set this true again.
    /// </summary>
    public static bool isAdsBall = false;
    public static bool isBuyNoAds = false;
    /// <summary>
    /// Overwritten in OnEnable from the screen shape, so 4 only holds until then.
    /// </summary>
    public static float distanceMax = 4f;

    #region Giftball
    /// <summary>
    /// Cleared when a carousel step starts and set again by Complete when that step's tween ends,
    /// so taps during the 0.3-second move are ignored.
    /// </summary>
    bool isCompleteSelectBall = true;
    bool isRewardGem = false;
    public Sprite[] lstSprBall, lstSprBallHightColor;
    public Transform lstBall;
    public GameObject prefBallMenu;
    /// <summary>
    /// World positions of the three carousel slots, read in Start from lstBall's placeholder
    /// children.
    /// </summary>
    Vector3 posLeft, posMid, posRight;
    #endregion
    #region cv
    /// <summary>
    /// These canvases are shown with SetActive(true) and hidden by firing their Animator's "isHide"
    /// trigger.
    /// </summary>
    public GameObject cvGamePause, cvGameRating, cvGameOver, cvGameMenu, cvGameShop, cvGameOverMulti, cvGameLoading, cvGameMultiPause, cvGameMultiOverAsk, cvGameAskBuyBall, cvGameAskAddBall, cvGameStart;
    public GameObject objGamePlay, objGameMulti;
    public GameObject objEffBuyBall;
    /// <summary>
    /// Single play activates Controller and deactivates Multi, and a multiplayer start does the
    /// reverse. BallMulti is the ball whose sprite is set for multiplayer.
    /// </summary>
    public GameObject Controller, Multi, Ball, BallMulti;
    public GameObject effWinMulti;
    #endregion
    #region Sound
    public Sprite[] sprSounds;
    public GameObject objSound0, objSound1, objSound2;
    #endregion
    #region Ads
    public static BannerView bannerAds;
    public static InterstitialAd fullAds;
    public static RewardBasedVideoAd videoAds;
    string idBanner = "YOUR_BANNER_AD_UNIT_ID";
    string idFull = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    string idVideo = "YOUR_REWARDED_AD_UNIT_ID";
    string id = string.Empty;
    #endregion

    /// <summary>
    /// Deletes every saved key, then sets "clear" to 1. Awake calls this only while "clear" reads
    /// 0, so the wipe happens once, on the first run.
    /// </summary>
    void ClearData()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("clear", 1);

    }
    #endregion

    #region variable multi
    #region




    #region multi
    /// <summary>
    /// Set true by OnStartMaster and OnStartClient, and false by ButtonMenuSinglePlay.
    /// </summary>
    public static bool isMulti;
    public Text txtOurName;
    public static string ourID = string.Empty, ourName = string.Empty;
    [HideInInspector]
    public new string name;
    [HideInInspector]
    public bool isAskReplay;
    public Text txtAsk;
    public Text txtAnswer;
    bool isGetData;
    public GameObject objLoadingMulti;
    #endregion
    #endregion
    #region effball
    public GameObject[] lstEffectBall;
    /// <summary>
    /// Effect object of the equipped ball, chosen in EnableEffectBall.
    /// </summary>
    public static GameObject objEffectball;
    public static bool isActiveEffectBall = false;
    #endregion
    #region Gift

    public GameObject objGift;
    public GameObject ImageAds;
    public GameObject ImageAds2;
    /// <summary>
    /// Set by Reward_OnAdRewarded, then read and cleared in Reward_OnAdClosed to tell a finished
    /// video from one closed early.
    /// </summary>
    bool isRewarded;
    /// <summary>
    /// Store link of the promoted app, built in getlink and opened by ButtonAdsClick.
    /// </summary>
    string linkApp;
    #endregion
    public GameObject objWarningReward;
    public Canvas cvPlay, cvPopup, cvCombo;
    public Image imgBallLeft;
    public GameObject objBallSingle;
    #endregion

    #region init, start, update
    /// <summary>
    /// Unity calls Awake before OnEnable, so the first-run wipe at the end lands before OnEnable
    /// reads any saved value.
    /// </summary>
    private void Awake()
    {

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.
       Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Instance.Authenticate((bool a) =>
        {

        });
        PlayGamesPlatform.Activate();

        ((PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("LEADERBOARD_BEST_ID");
        // Authentication answers later, and the callback then copies Social.localUser.userName
        // into the name field.
        UnityEngine.Social.localUser.Authenticate(success =>
        {
            name = Social.localUser.userName;
        });
        if (PlayerPrefs.GetInt("clear") == 0)
            ClearData();
    }



    /// <summary>
    /// Fits the view to the screen, loads saved progress into the statics, creates the three ad
    /// objects and sets the sound icons. Unity calls this on every enable, so each enable builds
    /// new ad objects and subscribes their handlers again.
    /// </summary>
    private void OnEnable()
    {
        // Putting the sides in a fixed order makes the ratio tests below give the same answer in
        // portrait and landscape.
        float shortSide, longSide;
        if (Screen.currentResolution.width > Screen.currentResolution.height)
        {
            shortSide = Screen.currentResolution.height;
            longSide = Screen.currentResolution.width;

        }
        else
        {
            shortSide = Screen.currentResolution.width;
            longSide = Screen.currentResolution.height;
        }
        // Tall screens (37:18, 812:375, 21:9, 2:1) scale the canvases by height and all others by
        // width. For example, 1080x2160 gives 2160/2 == 1080, so the match value is 1.
        if ((longSide / 37f == shortSide / 18f) || (longSide / 812f == shortSide / 375f) || (longSide / 21 == shortSide / 9) || (longSide / 2 == shortSide))
        {
            cvPlay.GetComponent< CanvasScaler>().matchWidthOrHeight = 1;
            cvPopup.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            cvCombo.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;

        }
        else
        {
            cvPlay.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            cvPopup.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            cvCombo.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;

        }
        // The camera size is chosen by aspect ratio. For example, 768x1024 gives 1024/4 == 768/3
        // == 256, the 4:3 case, so the size is 4.9. The tests are exact float equalities, and any
        // ratio that matches none of them gets 3.6.
        if (longSide / 4f == shortSide / 3f)
        {
            GetComponent<Camera>().orthographicSize = 4.9f;
        }
        else if (longSide / 15f == shortSide / 9f)
        {
            GetComponent<Camera>().orthographicSize = 3.9f;
        }
        else if (longSide / 3f == shortSide / 2f)
        {
            GetComponent<Camera>().orthographicSize = 4.5f;
        }
        else
        {
            GetComponent<Camera>().orthographicSize = 3.6f;
        }

        // distanceMax is 5 on a 9:16 screen and grows with screen height. For 1080x1920, x = 120
        // and longSide/16 = 120, so the result is 5. For 1080x2160, longSide/16 = 135, so the
        // result is 5 * 1.125 = 5.625.
        float x = shortSide / 9;
        distanceMax = 5 * ((longSide / 16) / x);
        // The component references are cached in statics so other scripts can reach the
        // controllers without a lookup.
        controller = Controller.GetComponent<ControllerScript>();
        multi = Multi.GetComponent<ControllerMultiScript>();

        // Missing keys fall back to the defaults given here, which match what the replay handlers
        // write: level 1, 10 balls, 10 left and combo 1.
        soundVol = PlayerPrefs.GetInt("Sound");
        level = PlayerPrefs.GetInt("Level", 1);
        best = PlayerPrefs.GetInt("Best");
        score = PlayerPrefs.GetInt("Score");
        gem = PlayerPrefs.GetInt("Gem");
        allBall = PlayerPrefs.GetInt("AllBall", 10);
        combo = PlayerPrefs.GetInt("Combo", 1);
        ballLeft = PlayerPrefs.GetInt("BallLeft", 10);
        // "Continue" is 0 until a continue video is requested, so a fresh save starts with
        // isAdsBall true.
        if (PlayerPrefs.GetInt("Continue") == 0)
            isAdsBall = true;
        else
            isAdsBall = false;
        // "Effect" is saved as 1 to turn the ball effect on, and the replay handlers write 0.
        if (PlayerPrefs.GetInt("Effect") == 1)
            isActiveEffectBall = true;
        else
            isActiveEffectBall = false;
        selectedBall = PlayerPrefs.GetInt("SelectedBall", 0);
        // The saved ball's sprite is applied at once. selectBall starts equal to it, so the
        // carousel opens centred on the equipped ball.
        Ball.GetComponent<BallScript>().ChangeSpriteBall(selectedBall);
        selectBall = selectedBall;
        // Without a saved list, the default holds 22 prices where only ball 0 costs "0" and is
        // owned. Splitting on '-' gives one string per ball, and ButtonAskBuyBallYes writes the
        // same format back.
        string StrBall = PlayerPrefs.GetString("ListBall", "0-200-250-250-300-300-350-400-400-400-400-500-500-500-500-500-500-500-500-500-500-500");
        lstStrBall = StrBall.Split('-');

        rate = PlayerPrefs.GetInt("Rate");
        controller.UpdateScore();
        // BannerAds_OnAdLoaded replaces this first banner once it has loaded.
        bannerAds = new BannerView(idBanner, AdSize.Banner, AdPosition.BottomRight);
        AdRequest request = new AdRequest.Builder().Build();
        bannerAds.OnAdLoaded += BannerAds_OnAdLoaded;
        bannerAds.LoadAd(request);

        // After the first interstitial, each one is rebuilt by ReloadFull when it closes or fails.
        fullAds = new InterstitialAd(idFull);

        fullAds.OnAdClosed += Full_OnAdClosed;
        fullAds.OnAdFailedToLoad += Full_OnAdFailedToLoad;
        AdRequest request2 = new AdRequest.Builder().Build();
        fullAds.LoadAd(request2);


        // This is the plugin's shared rewarded-video instance. Each load request names idVideo,
        // and the three handlers decide the reward and the next load.
        videoAds = RewardBasedVideoAd.Instance;

        AdRequest request3 = new AdRequest.Builder().Build();
        videoAds.LoadAd(request3, idVideo);
        videoAds.OnAdRewarded += Reward_OnAdRewarded;
        videoAds.OnAdClosed += Reward_OnAdClosed;
        videoAds.OnAdFailedToLoad += Reward_OnAdFailedToLoad;
        objSoundAll = objsound;
        prefSoundAll = prefsound;
        // Sprites 1 and 3 show sound on, and 0 and 2 show it muted. ButtonMenuSound and
        // ButtonPauseSound switch the same pairs.
        if (soundVol == 0)
        {
            objSound0.GetComponent<Image>().sprite = sprSounds[1];
            objSound1.GetComponent<Image>().sprite = sprSounds[3];
            objSound2.GetComponent<Image>().sprite = sprSounds[3];
        }
        else
        {
            objSound0.GetComponent<Image>().sprite = sprSounds[0];
            objSound1.GetComponent<Image>().sprite = sprSounds[2];
            objSound2.GetComponent<Image>().sprite = sprSounds[2];
        }

    }

    /// <summary>
    /// Builds one carousel entry per ball under lstBall in list order. Child 0 shows the price,
    /// child 1 is shown along with it, child 2 holds the ball image and child 3 marks the equipped
    /// ball.
    /// </summary>
    void EnableSelectBall()
    {
        for (int i = 0; i < lstStrBall.Length; i++)
        {
            GameObject obj = Instantiate(prefBallMenu);
            obj.transform.parent = lstBall.transform;
            obj.transform.GetChild(2).GetComponent<Image>().sprite = lstSprBall[i];
            // An owned ball hides its price parts and shows the marker only if it is the equipped
            // one.
            if (lstStrBall[i] == "0")
            {

                obj.transform.GetChild(0).gameObject.SetActive(false);
                obj.transform.GetChild(1).gameObject.SetActive(false);
                if (i == selectedBall)
                {
                    obj.transform.GetChild(3).gameObject.SetActive(true);
                }
                else obj.transform.GetChild(3).gameObject.SetActive(false);
            }
            else
            {
                obj.transform.GetChild(0).gameObject.SetActive(true);
                obj.transform.GetChild(1).gameObject.SetActive(true);
                obj.transform.GetChild(3).gameObject.SetActive(false);
                obj.transform.GetChild(0).GetComponent<Text>().text = lstStrBall[i];
                int gembuy = int.Parse(lstStrBall[i]);
                // For example, a price of 300 with 250 gems gives the high-colour sprite.
                // CheckBallBuy later repeats this test for every entry.
                if (gembuy > gem)
                {
                    obj.transform.GetChild(2).GetComponent<Image>().sprite = lstSprBallHightColor[i];
                }
            }
            // Neighbour indices wrap around the list. With 22 balls and selectedBall 0, a1 = 21
            // and a2 = 20 sit on the left, and b1 = 1 and b2 = 2 sit on the right.
            int a1 = selectedBall - 1;
            if (a1 < 0) a1 += lstStrBall.Length;
            int a2 = selectedBall - 2;
            if (a2 < 0) a2 += lstStrBall.Length;
            int b1 = selectedBall + 1;
            if (b1 >= lstStrBall.Length) b1 -= lstStrBall.Length;
            int b2 = selectedBall + 2;
            if (b2 >= lstStrBall.Length) b2 -= lstStrBall.Length;
            // The centred ball is full size and its direct neighbours are at 0.7. The second
            // neighbours wait at the side slots at zero scale so the next step can grow them, and
            // all others are hidden at zero scale. When indices coincide on a short list, the
            // first matching branch wins.
            if (i == selectedBall)
            {
                obj.transform.position = posMid;
                obj.transform.localScale = Vector3.one;
            }
            else if (i == a1)
            {
                obj.transform.position = posLeft;
                obj.transform.localScale = new Vector3(0.7f, 0.7f);
            }
            else if (i == a2)
            {
                obj.transform.position = posLeft;
                obj.transform.localScale = Vector3.zero;
            }
            else if (i == b1)
            {
                obj.transform.position = posRight;
                obj.transform.localScale = new Vector3(0.7f, 0.7f);
            }
            else if (i == b2)
            {
                obj.transform.position = posRight;
                obj.transform.localScale = Vector3.zero;
            }
            else obj.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Parks every ball effect inactive under Controller at (0, 10), then activates only the
    /// equipped ball's effect under controller.objBall so it moves with the ball. selectedBall must
    /// be a valid index into lstEffectBall.
    /// </summary>
    void EnableEffectBall()
    {
        for (int i = 0; i < lstEffectBall.Length; i++)
        {
            lstEffectBall[i].SetActive(false);
            lstEffectBall[i].transform.parent = Controller.transform;
            lstEffectBall[i].transform.position = new Vector3(0, 10);
        }
        objEffectball = lstEffectBall[selectedBall];
        objEffectball.transform.parent = controller.objBall.transform;
        objEffectball.SetActive(true);

    }
    private void Start()
    {
      
        // The three children already under lstBall are layout placeholders, and only their
        // positions are kept as the slots.
        posLeft = lstBall.GetChild(0).position;
        posMid = lstBall.GetChild(1).position;
        posRight = lstBall.GetChild(2).position;
        // Destroy takes effect at the end of the frame, so the placeholders are still children
        // while EnableSelectBall appends the new entries after them. Once they are gone, entry i
        // sits at child index i, which is what the carousel handlers rely on in later frames.
        for (int i = lstBall.childCount - 1; i >= 0; i--)
        {
            Destroy(lstBall.GetChild(i).gameObject);
        }
        EnableSelectBall();
        Screen.sleepTimeout = 30;
        Application.targetFrameRate = 30;
 
       
            FirebaseAnalytics.LogEvent(
                    FirebaseAnalytics.EventLogin);
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        // getlink ends by starting CheckGift, so the gift timer starts only after the promotion
        // step has succeeded or failed.
        StartCoroutine(getlink());
        // Drops pending local notifications. CheckGift schedules a new one that matches the
        // remaining gift time.
        NotificationManager.CancelAll();
    }
  

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    /// <summary>
    /// Runs after the first banner loads. It unsubscribes itself, destroys that banner and, unless
    /// isBuyNoAds is set, creates and loads a new banner without an OnAdLoaded handler, so the
    /// replacement happens only once.
    /// </summary>
    private void BannerAds_OnAdLoaded(object sender, EventArgs e)
    {
        bannerAds.OnAdLoaded -= BannerAds_OnAdLoaded;
        bannerAds.Destroy();
        if (!isBuyNoAds)
        {
            bannerAds = new BannerView(idBanner, AdSize.Banner, AdPosition.BottomRight);
            bannerAds.LoadAd(new AdRequest.Builder().Build());
        }
    }
    private void Full_OnAdClosed(object sender, EventArgs e)
    {
        ReloadFull();
    }
    /// <summary>
    /// A failed load retries after 60 seconds. CancelInvoke first keeps at most one retry pending,
    /// and with isBuyNoAds set no retry is scheduled.
    /// </summary>
    private void Full_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        if (!isBuyNoAds)
        {

            CancelInvoke("ReloadFull");
            Invoke("ReloadFull", 60f);
        }
    }
    /// <summary>
    /// Destroys the used interstitial and builds a new one. Both handlers are attached again
    /// because they belonged to the destroyed object.
    /// </summary>
    void ReloadFull()
    {
        fullAds.Destroy();
        fullAds = new InterstitialAd(idFull);

        fullAds.OnAdClosed += Full_OnAdClosed;
        fullAds.OnAdFailedToLoad += Full_OnAdFailedToLoad;
        AdRequest request = new AdRequest.Builder().Build();
        fullAds.LoadAd(request);

    }
    /// <summary>
    /// isRewardGem picks the reward: the shop and game-over buttons set it for 50 gems, and
    /// ButtonAskAddBall clears it for a continue. A continue adds 2 balls capped at 10 (9 becomes
    /// 11, then 10), drops the saved "Posball", turns touch back on and lets the controller finish
    /// the shot. The next video is requested 3 seconds later.
    /// </summary>
    private void Reward_OnAdRewarded(object sender, Reward e)
    {
        isRewarded = true;
        if (isRewardGem)
        {
            gem += 50;
            PlayerPrefs.SetInt("Gem", gem);
            CheckBallBuy();
        }
        else
        {
            allBall += 2;
            if (allBall > 10) allBall = 10;
            PlayerPrefs.SetInt("AllBall", allBall);
            PlayerPrefs.DeleteKey("Posball");
            isTouch = true;
            controller.OnShotDone();
        }
        controller.UpdateScore();
        CancelInvoke("loadReward");
        Invoke("loadReward", 3.0f);

    }

    /// <summary>
    /// After a failed load, the next video request waits 60 seconds instead of 3.
    /// </summary>
    private void Reward_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        CancelInvoke("loadReward");
        Invoke("loadReward", 60.0f);

    }

    /// <summary>
    /// Closing the continue video without a reward ends the game without sound, while a gem video
    /// closed early only loses the gems. isRewarded is then cleared for the next video.
    /// </summary>
    private void Reward_OnAdClosed(object sender, EventArgs e)
    {
        CancelInvoke("loadReward");
        Invoke("loadReward", 3.0f);
        if (!isRewarded && !isRewardGem)
        {
            controller.GameOverNoSound();
        }

        isRewarded = false;
    }
    void loadReward()
    {

        AdRequest request = new AdRequest.Builder().Build();
        videoAds.LoadAd(request, idVideo);
    }

    /// <summary>
    /// Moves the next ball (selectBall + 1) to the middle. The centred ball slides left and shrinks
    /// to 0.7, the left one shrinks away, selectBall + 2 slides in on the right, and selectBall + 3
    /// is put on the right slot at zero scale, ready for the next step. Only the selectBall + 2
    /// tween calls Complete, which unlocks the next tap.
    /// </summary>
    public void ButtonSelectBallLeft()
    {
        AddSound(1);
        if (isCompleteSelectBall)
        {
            // The buy prompt belongs to the ball that is leaving the middle, so it is hidden
            // first.
            cvGameAskBuyBall.GetComponent<Animator>().SetTrigger("isHide");
            isCompleteSelectBall = false;

            for (int i = 0; i < lstStrBall.Length; i++)
            {
                int i0 = selectBall - 1;
                if (i0 < 0) i0 += lstStrBall.Length;
                int i1 = selectBall + 1;
                // i1 reaches the length only when selectBall is the last index, so setting it to 0
                // is the same as subtracting the length.
                if (i1 >= lstStrBall.Length) i1 = 0;
                int i2 = selectBall + 2;
                if (i2 >= lstStrBall.Length) i2 -= lstStrBall.Length;
                int i3 = selectBall + 3;
                if (i3 >= lstStrBall.Length) i3 -= lstStrBall.Length;
                GameObject obj = lstBall.GetChild(i).gameObject;
                if (i == selectBall)
                {
                    iTween.MoveTo(obj, posLeft, 0.3f);
                    iTween.ScaleTo(obj, new Vector3(0.7f, 0.7f), 0.3f);
                }
                else if (i == i0)
                {

                    iTween.ScaleTo(obj, Vector3.zero, 0.3f);
                }
                else if (i == i1)
                {
                    iTween.MoveTo(obj, posMid, 0.3f);
                    iTween.ScaleTo(obj, Vector3.one, 0.3f);
                }
                else if (i == i2)
                {
                    iTween.MoveTo(obj, posRight, 0.3f);
                    iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(0.7f, 0.7f), "time", 0.3f, "oncomplete", "Complete", "oncompletetarget", gameObject));
                }
                else if (i == i3)
                {
                    obj.transform.position = posRight;
                }
            }
            // Wraps around, so with 22 balls index 21 steps to 0.
            selectBall++;
            if (selectBall > lstStrBall.Length - 1) selectBall = 0;
        }
    }

    /// <summary>
    /// Mirror of ButtonSelectBallLeft. The previous ball moves to the middle, selectBall - 2 slides
    /// into the left slot and calls Complete, selectBall - 3 is parked on the left at zero scale,
    /// selectBall + 1 shrinks away, and the index steps down, wrapping from 0 to the last.
    /// </summary>
    public void ButtonSelectBallRight()
    {
        AddSound(1);
        if (isCompleteSelectBall)
        {
            cvGameAskBuyBall.GetComponent<Animator>().SetTrigger("isHide");
            isCompleteSelectBall = false;
            for (int i = 0; i < lstStrBall.Length; i++)
            {
                int i0 = selectBall - 1;
                if (i0 < 0) i0 += lstStrBall.Length;
                int a2 = selectBall - 2;
                if (a2 < 0) a2 += lstStrBall.Length;
                int a3 = selectBall - 3;
                if (a3 < 0) a3 += lstStrBall.Length;
                int i1 = selectBall + 1;
                if (i1 >= lstStrBall.Length) i1 = 0;
                GameObject obj = lstBall.GetChild(i).gameObject;
                if (i == selectBall)
                {

                    iTween.MoveTo(obj, posRight, 0.3f);
                    iTween.ScaleTo(obj, new Vector3(0.7f, 0.7f), 0.3f);
                }
                else if (i == i0)
                {

                    iTween.MoveTo(obj, posMid, 0.3f);
                    iTween.ScaleTo(obj, Vector3.one, 0.3f);
                }
                else if (i == a2)
                {
                    iTween.MoveTo(obj, posLeft, 0.3f);
                    iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(0.7f, 0.7f), "time", 0.3f, "oncomplete", "Complete", "oncompletetarget", gameObject));
                }
                else if (i == a3)
                {

                    obj.transform.position = posLeft;
                }
                else if (i == i1)
                {

                    iTween.ScaleTo(obj, Vector3.zero, 0.3f);
                }
            }
            selectBall--;
            if (selectBall < 0) selectBall = lstStrBall.Length - 1;
        }
    }
    private void Complete()
    {

        isCompleteSelectBall = true;
    }

    /// <summary>
    /// Equips the centred ball if it is owned: the marker (child 3) moves from the old equipped
    /// entry to the new one and the choice is saved. An unowned ball opens the buy prompt instead,
    /// with sound 8.
    /// </summary>
    public void ButtonSelectBall()
    {
        AddSound(1);
        if (lstStrBall[selectBall] == "0")
        {
            lstBall.GetChild(selectedBall).GetChild(3).gameObject.SetActive(false);
            selectedBall = selectBall;
            Ball.GetComponent<BallScript>().ChangeSpriteBall(selectedBall);
            lstBall.GetChild(selectedBall).GetChild(0).gameObject.SetActive(false);
            lstBall.GetChild(selectedBall).GetChild(1).gameObject.SetActive(false);
            lstBall.GetChild(selectedBall).GetChild(3).gameObject.SetActive(true);
            PlayerPrefs.SetInt("SelectedBall", selectedBall);
        }
        else
        {
            AddSound(8);

            cvGameAskBuyBall.SetActive(true);
        }
    }
    /// <summary>
    /// isTouch is cleared by the pause button and set again by resume, both replays and the
    /// continue reward.
    /// </summary>
    public static bool isTouch = false, isTouched = false, isDoneTouched = true;

    /// <summary>
    /// Reports the stored best and the saved "Win" count before opening the leaderboard UI. The
    /// report callbacks ignore the result.
    /// </summary>
    public void ButtonMenuLeaderboard(GameObject obj)
    {
        AddSound(1);
        PunchButton(obj);
        Social.ReportScore(best, "LEADERBOARD_BEST_ID", (bool isDone) => { });
        Social.ReportScore(PlayerPrefs.GetInt("Win"), "LEADERBOARD_WIN_ID", (bool isDone) => { });
        PlayGamesPlatform.Instance.ShowLeaderboardUI(null);
    }
    public void ButtonMenuRate(GameObject obj)
    {
        AddSound(1);
        PunchButton(obj);
        PlayerPrefs.SetInt("rate", 1);
        Application.OpenURL("market://details?id=" + Application.identifier);

    }
    //Sound
    public void ButtonMenuSound(GameObject obj)
    {

        PunchButton(obj);
        // Toggles sound. Muting first deactivates every pooled sound object. The final AddSound(1)
        // plays only if sound is now on, so the click is heard when turning sound on but not when
        // turning it off.
        if (soundVol == 0)
        {
            DisableSound();
            soundVol = 1;
            PlayerPrefs.SetInt("Sound", 1);
            objSound0.GetComponent<Image>().sprite = sprSounds[0];
            objSound1.GetComponent<Image>().sprite = sprSounds[2];
            objSound2.GetComponent<Image>().sprite = sprSounds[2];

        }
        else
        {
            soundVol = 0;
            PlayerPrefs.SetInt("Sound", 0);
            objSound0.GetComponent<Image>().sprite = sprSounds[1];
            objSound1.GetComponent<Image>().sprite = sprSounds[3];
            objSound2.GetComponent<Image>().sprite = sprSounds[3];

        }
        AddSound(1);
    }
    public void ButtonMenuNoAds(GameObject obj)
    {
        AddSound(1);
        PunchButton(obj);
    }
    /// <summary>
    /// Starts single play: equips the ball effect, switches from the multiplayer objects to the
    /// single-player ones, shows the stage banner with the loaded level and hands over to the
    /// controller's start animation.
    /// </summary>
    public void ButtonMenuSinglePlay()
    {
        AddSound(1);
        EnableEffectBall();
        #region multi
        isMulti = false;
        #endregion
        cvGameMenu.GetComponent<Animator>().SetTrigger("isHide");
        Controller.SetActive(true);
        Multi.SetActive(false);
        objGamePlay.SetActive(true);
        objGameMulti.SetActive(false);
        cvGameStart.transform.GetChild(0).GetComponent<Text>().text = "STAGE " + level;
        cvGameStart.SetActive(true);
        AddSound(14);
        imgBallLeft.sprite = lstSprBall[selectedBall];
        controller.AnimationOnStartGame();
        objBallSingle.SetActive(false);
        FirebaseAnalytics.LogEvent("SingleClick");
    }
    /// <summary>
    /// Buys the centred ball if the gems cover its price, and otherwise opens the shop. A purchase
    /// marks the entry "0", takes the gems, equips the ball and saves the list, gem count and
    /// selection at once.
    /// </summary>
    public void ButtonAskBuyBallYes()
    {
        AddSound(1);
        AddSound(2);
        cvGameAskBuyBall.GetComponent<Animator>().SetTrigger("isHide");

        int gembuy = int.Parse(lstStrBall[selectBall]);
        if (gembuy > gem)
        {
            cvGameShop.SetActive(true);
        }
        else
        {
            objEffBuyBall.SetActive(true);
            lstStrBall[selectBall] = "0";
            gem -= gembuy;
            controller.UpdateScore();
            lstBall.GetChild(selectedBall).GetChild(3).gameObject.SetActive(false);
            selectedBall = selectBall;
            Ball.GetComponent<BallScript>().ChangeSpriteBall(selectedBall);
            lstBall.GetChild(selectedBall).GetChild(0).gameObject.SetActive(false);
            lstBall.GetChild(selectedBall).GetChild(1).gameObject.SetActive(false);
            lstBall.GetChild(selectedBall).GetChild(3).gameObject.SetActive(true);
            string saveStr = string.Empty;
            int countOwned = 0;
            for (int i = 0; i < lstStrBall.Length; i++)
            {
                // Joins the entries with '-' and then drops the trailing one, so ["0","200"]
                // becomes "0-200-" and then "0-200", the format OnEnable splits.
                saveStr += lstStrBall[i] + "-";
                if (lstStrBall[i] == "0") countOwned++;
            }
            PlayerPrefs.SetString("ListBall", saveStr.Remove(saveStr.Length - 1));
            PlayerPrefs.SetInt("Gem", gem);
            PlayerPrefs.SetInt("SelectedBall", selectedBall);

            // countOwned counts owned balls including the free ball 0, so countOwned-1 is the
            // number bought. For example, owning three balls logs "Buy2Ball".
            FirebaseAnalytics.LogEvent("Buy"+(countOwned-1) + "Ball");

        }
        // Runs on both paths so the affordability sprites match the current gem count.
        CheckBallBuy();
    }
    public void ButtonAskBuyBallNo()
    {
        AddSound(1);
        cvGameAskBuyBall.GetComponent<Animator>().SetTrigger("isHide");
    }
    public void ButtonShopClose()
    {
        AddSound(1);
        cvGameShop.GetComponent<Animator>().SetTrigger("isHide");
    }
    /// <summary>
    /// Shows the gem video only when it is loaded. Otherwise the warning appears and isRewardGem
    /// keeps its old value.
    /// </summary>
    public void ButtonShopAds()
    {
        AddSound(1);
        if (videoAds.IsLoaded())
        {
            isRewardGem = true;
            videoAds.Show();
        }
        else objWarningReward.SetActive(true);
    }
    public void ButtonAskAddBall()
    {
        AddSound(1);
        FirebaseAnalytics.LogEvent("MoreBallClick");
        // "Continue" is saved before the video shows, so the next OnEnable sets isAdsBall false
        // even if the video is closed early. With isRewardGem false, the reward handler grants
        // balls.
        PlayerPrefs.SetInt("Continue", 1);
        cvGameAskAddBall.SetActive(false);
        isRewardGem = false;
        videoAds.Show();

    }
    public void ButtonAskAddBallNo()
    {
        AddSound(1);
        cvGameAskAddBall.SetActive(false);
        // Declining the continue goes straight to the controller's game over.
        controller.GameOver();
    }
    /// <summary>
    /// Restarts from stage 1. It shows an interstitial if one is ready, resets the run statics and
    /// their saved keys to OnEnable's defaults, clears the saved ball position and the effect flag,
    /// and asks the controller for a new ball.
    /// </summary>
    public void ButtonPauseReplay()
    {
        AddSound(1);
        if (fullAds.IsLoaded())
        {
            fullAds.Show();
        }
        allBall = 10; ballLeft = 10; level = 1; score = 0;
        combo = 1; isAdsBall = true;
        PlayerPrefs.SetInt("AllBall", 10);
        PlayerPrefs.SetInt("BallLeft", 10);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Combo", 1);
        PlayerPrefs.SetInt("Effect", 0);
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.DeleteKey("Posball");
        isActiveEffectBall = false;
        PlayerPrefs.SetInt("Effect", 0);
        cvGamePause.GetComponent<Animator>().SetTrigger("isHide");
        isTouch = true;
        cvGameStart.transform.GetChild(0).GetComponent<Text>().text = "STAGE " + level;
        cvGameStart.SetActive(true);
        objBallSingle.SetActive(false);
        controller.CreateBall(false);
    }
    public void ButtonPauseHome()
    {
        AddSound(1);
        cvGamePause.GetComponent<Animator>().SetTrigger("isHide");
        cvGameMenu.SetActive(true);
        AddSound(13);
        CheckBallBuy();
    }

    /// <summary>
    /// Resume also shows a ready interstitial before hiding the pause canvas and turning touch back
    /// on.
    /// </summary>
    public void ButtonPauseResume()
    {
        AddSound(1);
        if (fullAds.IsLoaded())
        {
            fullAds.Show();
        }
        cvGamePause.GetComponent<Animator>().SetTrigger("isHide");
        isTouch = true;
    }
    /// <summary>
    /// Saves 5 under "Rate", the key OnEnable reads into rate. It then moves on to the game-over
    /// canvas and opens the store page.
    /// </summary>
    public void ButtonRate()
    {
        AddSound(1);
        PlayerPrefs.SetInt("Rate", 5);
        cvGameRating.GetComponent<Animator>().SetTrigger("isHide");
        cvGameOver.SetActive(true);
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
    public void ButtonRateClose()
    {
        AddSound(1);
        cvGameRating.GetComponent<Animator>().SetTrigger("isHide");
        cvGameOver.SetActive(true);
    }
    public void ButtonPlayPause(GameObject obj)
    {
        AddSound(1);
        PunchButton(obj);
        // Touch stays off until resume, a replay or a continue sets isTouch again.
        isTouch = false;
        cvGamePause.SetActive(true);
    }
    public void ButtonOverShare()
    {
        AddSound(1);
        ShareScreenShot();
    }
    public void ButtonOverHome()
    {
        AddSound(1);
        if (fullAds.IsLoaded())
        {
            fullAds.Show();
        }
        cvGameOver.GetComponent<Animator>().SetTrigger("isHide");
        cvGameMenu.SetActive(true);
        AddSound(13);
        CheckBallBuy();
    }
    /// <summary>
    /// Same reset as ButtonPauseReplay, started from the game-over canvas.
    /// </summary>
    public void ButtonOverReplay()
    {
        AddSound(1);
        if (fullAds.IsLoaded())
        {
            fullAds.Show();
        }
        
        cvGameOver.GetComponent<Animator>().SetTrigger("isHide");
        isTouch = true;
        allBall = 10; ballLeft = 10; level = 1; score = 0;
        combo = 1; isAdsBall = true;
        PlayerPrefs.SetInt("AllBall", 10);
        PlayerPrefs.SetInt("BallLeft", 10);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Combo", 1);
        PlayerPrefs.SetInt("Effect", 0);
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.DeleteKey("Posball");
        isActiveEffectBall = false;
        PlayerPrefs.SetInt("Effect", 0);
        cvGamePause.GetComponent<Animator>().SetTrigger("isHide");
        isTouch = true;
        objBallSingle.SetActive(false);
        cvGameStart.transform.GetChild(0).GetComponent<Text>().text = "STAGE " + level;
        cvGameStart.SetActive(true);
        controller.CreateBall(false);
    }
    public void ButtonOverReward(GameObject obj)
    {
        // The button hides itself so this gem video can be started once from this screen.
        obj.SetActive(false);
        isRewardGem = true;
        videoAds.Show();
    }
    #region Multi
    public void ButtonMultiPause(GameObject obj)
    {
        AddSound(1);
        PunchButton(obj);
        cvGameMultiPause.SetActive(true);

    }
    public void ButtonMultiOverShare()
    {
        AddSound(1);
        ShareScreenShot();

    }
    public void ButtonMultiOverLeaderboard()
    {
        AddSound(1);
        Social.ReportScore(best, "LEADERBOARD_BEST_ID", (bool isDone) => { });
        Social.ReportScore(PlayerPrefs.GetInt("Win"), "LEADERBOARD_WIN_ID", (bool isDone) => { });
        PlayGamesPlatform.Instance.ShowLeaderboardUI(null);
    }
    /// <summary>
    /// Returns to the menu from the multiplayer game-over screen and leaves the room only if it is
    /// still joined.
    /// </summary>
    public void ButtonMultiOverHome()
    {
        AddSound(1);
        cvGameOverMulti.GetComponent<Animator>().SetTrigger("isHide");
        cvGameMenu.SetActive(true);
        AddSound(13);
        objGameMulti.SetActive(false);
        effWinMulti.SetActive(false);
        Multi.SetActive(false);
        multi.CancelInvoking();
        CheckBallBuy();
        if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
        {
            PhotonNetwork.LeaveRoom();
        }

    }
    /// <summary>
    /// Sends one replay request. Further taps do nothing until an answer clears isAskReplay.
    /// </summary>
    public void ButtonMultiOverReplay()
    {
        AddSound(1);
        if (!isAskReplay)
        {
            isAskReplay = true;
            GetComponent<MultiScript>().ReplaySend();
        }

    }
    /// <summary>
    /// Accepts a replay invitation. It picks a random start position (x from 3 to 4.8, y from -1.7
    /// to 1), sends it through MultiScript.YesSend and starts this side with OnStart(true) at that
    /// same position. Yes is the matching entry point that starts with OnStart(false) from a
    /// received position.
    /// </summary>
    public void ButtonMultiAskYes()
    {
        AddSound(1);

        float posX = UnityEngine.Random.Range(3f, 4.8f), posY = UnityEngine.Random.Range(-1.7f, 1f);
        GetComponent<MultiScript>().YesSend(posX, posY);
        cvGameMultiOverAsk.GetComponent<Animator>().SetTrigger("isHide");
        cvGameOverMulti.GetComponent<Animator>().SetTrigger("isHide");
        objLoadingMulti.SetActive(true);
        multi.OnStart(true);
        multi.SetPosBall(new Vector2(posX, posY));
    }
    public void ButtonMultiAskNo()
    {
        AddSound(1);
        isAskReplay = false;

        GetComponent<MultiScript>().NoSend();
        cvGameMultiOverAsk.GetComponent<Animator>().SetTrigger("isHide");
    }
    public void ButtonPauseSound()
    {
        // Same toggle as ButtonMenuSound, without the button punch.
        if (soundVol == 0)
        {
            DisableSound();
            soundVol = 1;
            PlayerPrefs.SetInt("Sound", 1);
            objSound0.GetComponent<Image>().sprite = sprSounds[0];
            objSound1.GetComponent<Image>().sprite = sprSounds[2];
            objSound2.GetComponent<Image>().sprite = sprSounds[2];

        }
        else
        {
            soundVol = 0;
            PlayerPrefs.SetInt("Sound", 0);
            objSound0.GetComponent<Image>().sprite = sprSounds[1];
            objSound1.GetComponent<Image>().sprite = sprSounds[3];
            objSound2.GetComponent<Image>().sprite = sprSounds[3];

        }
        AddSound(1);
    }
    /// <summary>
    /// Unlike ButtonMultiOverHome, this leaves the room without checking the connection state.
    /// </summary>
    public void ButtonMultiPauseHome()
    {
        AddSound(1);
        cvGameMultiPause.GetComponent<Animator>().SetTrigger("isHide");
        cvGameMenu.SetActive(true);

        AddSound(13);
        objGameMulti.SetActive(false);
        effWinMulti.SetActive(false);
        Multi.SetActive(false);
        multi.CancelInvoking();
        PhotonNetwork.LeaveRoom();
        CheckBallBuy();
    }
    public void ButtonMultiPauseResume()
    {
        AddSound(1);
        cvGameMultiPause.GetComponent<Animator>().SetTrigger("isHide");
    }
    /// <summary>
    /// Enters a match as the master side. It hides the menus, swaps the single-player objects for
    /// the multiplayer ones, puts the equipped ball sprite on BallMulti, shows _ourName and starts
    /// ControllerMultiScript with OnStart(true) at the given ball position. OnStartClient differs
    /// only by passing false.
    /// </summary>
    public void OnStartMaster(string _ourName, float _x, float _y)
    {
        cvGameLoading.SetActive(false);
        isMulti = true;
        cvGameMenu.GetComponent<Animator>().SetTrigger("isHide");
        Controller.SetActive(false);
        Multi.SetActive(true);
        objGamePlay.SetActive(false);
        objGameMulti.SetActive(true);
        BallMulti.GetComponent<BallScript>().ChangeSpriteBall(selectedBall);
        objLoadingMulti.SetActive(true);
        ourName = _ourName;
        txtOurName.text = ourName;
        multi.OnStart(true);
        multi.SetPosBall(new Vector2(_x, _y));
    }
    public void OnStartClient(string _ourName, float _x, float _y)
    {
        cvGameLoading.SetActive(false);
        isMulti = true;
        cvGameMenu.GetComponent<Animator>().SetTrigger("isHide");
        Controller.SetActive(false);
        Multi.SetActive(true);
        objGamePlay.SetActive(false);
        objGameMulti.SetActive(true);
        BallMulti.GetComponent<BallScript>().ChangeSpriteBall(selectedBall);
        objLoadingMulti.SetActive(true);
        ourName = _ourName;
        txtOurName.text = ourName;
        multi.OnStart(false);
        multi.SetPosBall(new Vector2(_x, _y));
    }
    /// <summary>
    /// In each input array, indices 0 and 1 form a position. MouseDrag and MouseUp also pass index
    /// 2 on as their third value.
    /// </summary>
    public void MouseDown(float[] _fl)
    {
        multi.MouseDown(new Vector2(_fl[0], _fl[1]));
    }
    public void MouseDrag(float[] _fl)
    {
        multi.MouseDrag(new Vector2(_fl[0], _fl[1]), _fl[2]);
    }
    public void MouseUp(float[] _fl)
    {

        multi.MouseUp(new Vector2(_fl[0], _fl[1]), _fl[2]);
    }
    public void Shot(float[] _fl)
    {
        // The ball is placed before the countdown starts, so the timer runs from the received
        // position.
        multi.SetPosBall(new Vector2(_fl[0], _fl[1]));
        multi.StartTimeDown();
    }
    public void Replay()
    {
        // Shows the invitation using the stored ourName.
        txtAsk.text = ourName + " invite you to fight again, do you accept?";
        cvGameMultiOverAsk.SetActive(true);
    }
    /// <summary>
    /// Answers an accepted replay: clears isAskReplay, shows the loading overlay and starts this
    /// side with OnStart(false) at the received position.
    /// </summary>
    public void Yes(float[] _fl)
    {
        isAskReplay = false;
        objLoadingMulti.SetActive(true);

        cvGameOverMulti.GetComponent<Animator>().SetTrigger("isHide");
        multi.OnStart(false);
        multi.SetPosBall(new Vector2(_fl[0], _fl[1]));

    }

    public void No()
    {
        isAskReplay = false;
        txtAnswer.text = ourName + " do not accept your invitation!";
        txtAnswer.gameObject.SetActive(true);
    }
    /// <summary>
    /// Leaves the room and, unless the match has already ended, ends it with GameOver(true) and
    /// sound 4.
    /// </summary>
    public void OnPeersDisconnected()
    {
        PhotonNetwork.LeaveRoom();
        if (!multi.CheckGameOver())
        {
            multi.GameOver(true);
            AddSound(4);
        }
    }
    /// <summary>
    /// Returns to the menu like ButtonMultiOverHome, but always leaves the room and does not call
    /// CheckBallBuy.
    /// </summary>
    public void Disconect()
    {
        cvGameOverMulti.GetComponent<Animator>().SetTrigger("isHide");
        cvGameMenu.SetActive(true);
        AddSound(13);
        objGameMulti.SetActive(false);
        effWinMulti.SetActive(false);
        Multi.SetActive(false);
        multi.CancelInvoking();
        PhotonNetwork.LeaveRoom();

    }
    #endregion
    #endregion
    #region function
    /// <summary>
    /// Shares text, not an image. It builds an Android ACTION_SEND intent of type text/plain with a
    /// subject and a message ending in the store link for Application.identifier, wraps it in a
    /// chooser and starts it from Unity's current activity. The AndroidJavaClass calls work only on
    /// Android.
    /// </summary>
    void ShareScreenShot()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>
        ("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>
        ("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>
        ("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Share With Friends");
        intentObject.Call<AndroidJavaObject>
        ("putExtra", intentClass.GetStatic<string>
        ("EXTRA_TEXT"), "Super sport Basketball Dunk Shoot game <<<<< Enjoy it!  \nhttps://play.google.com/store/apps/details?id=" + Application.identifier);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>
        ("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    void PunchButton(GameObject obj)
    {
        iTween.PunchScale(obj, new Vector3(0.9f, 0.9f), 0.5f);
    }

    /// <summary>
    /// Redraws every carousel entry with the high-colour sprite when its price exceeds the gems,
    /// and the normal sprite otherwise. Owned entries parse as 0, so they get the normal sprite
    /// whenever gem is not negative.
    /// </summary>
    void CheckBallBuy()
    {
        for (int i = 0; i < lstStrBall.Length; i++)
        {
            int gembuy = int.Parse(lstStrBall[i]);
            if (gembuy > gem)
            {
                lstBall.GetChild(i).GetChild(2).GetComponent<Image>().sprite = lstSprBallHightColor[i];
            }
            else lstBall.GetChild(i).GetChild(2).GetComponent<Image>().sprite = lstSprBall[i];
        }
    }
    #endregion
    #region Sound
    /// <summary>
    /// Plays sound typeSound only while soundVol is 0. It reactivates an inactive pooled object of
    /// that type, or instantiates prefSoundAll[typeSound] when none is free. typeSound must be a
    /// valid index into prefsound.
    /// </summary>
    public static void AddSound(int typeSound)
    {
        if (soundVol == 0)
        {
            if (!lstSound.ContainsValue(typeSound))
            {
                GameObject obj = Instantiate(prefSoundAll[typeSound]);
                // Parenting under objSoundAll is what lets DisableSound reach every instance.
                obj.transform.parent = objSoundAll.transform;
                lstSound.Add(obj, typeSound);
            }
            else
            {
                // Only an inactive instance is reused, so two overlapping plays of one type use
                // two objects.
                var sameSounds = lstSound.Where(x => x.Value == typeSound).Select(x => x.Key).ToList();
                bool checkEnable = false;
                for (int i = 0; i < sameSounds.Count; i++)
                {
                    if (!sameSounds[i].gameObject.activeInHierarchy)
                    {
                        checkEnable = true;
                        sameSounds[i].SetActive(true);
                        break;
                    }
                }
                if (!checkEnable)
                {
                    GameObject obj = Instantiate(prefSoundAll[typeSound]);
                    obj.transform.parent = objSoundAll.transform;
                    lstSound.Add(obj, typeSound);
                }

            }
        }
    }
    /// <summary>
    /// Deactivating every child of the sound root stops all pooled sounds and makes each one free
    /// for reuse by AddSound.
    /// </summary>
    void DisableSound()
    {

        for (int i = 0; i < objSoundAll.transform.childCount; i++)
        {
            objSoundAll.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Drives the gift button from server time. A good reply shows the gift locked and reads a
    /// seconds count: the text after the first quote, cut to 10 characters. On a failed request the
    /// gift hides and ReloadGift retries in 100 seconds.
    /// </summary>
    IEnumerator CheckGift()
    {
        WWW ww = new WWW("http://nist.time.gov/actualtime.cgi");
        yield return ww;
        if (ww.error == null && !string.IsNullOrEmpty(ww.text))
        {
            objGift.SetActive(true);
            objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle2", true);
            Text txt = objGift.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            objGift.GetComponent<Button>().interactable = false;
            string s = ww.text;
            s = s.Substring(s.IndexOf('"') + 1);
            s = s.Substring(0, 10);
            int time = (int)double.Parse(s);
            // "Gift" holds the start time of the wait, and 0 means none has started. A new wait
            // saves now, schedules a notification for 8 hours later and counts 28800 seconds, the
            // same 8 hours, down.
            if (PlayerPrefs.GetInt("Gift") == 0)
            {
                PlayerPrefs.SetInt("Gift", time);
                int countDem = 28800;
                NotificationManager.SendWithAppIcon(TimeSpan.FromHours(8), "New Gift", "Your Gift is ready! Open it now!", new Color(0, 0.6f, 1), NotificationIcon.Star);
                // Ticks once a second, shown as TimeSpan text such as 07:59:59, then unlocks the
                // button with "CLAIM".
                while (countDem > 0)
                {
                    countDem--;
                    txt.text = TimeSpan.FromSeconds(countDem).ToString();
                    yield return new WaitForSeconds(1);

                }
                txt.text = "CLAIM";
                objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                objGift.GetComponent<Button>().interactable = true;
            }
            else
            {
                int t = PlayerPrefs.GetInt("Gift");
                objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle2", true);
                DateTime _dtNow = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(time);
                DateTime _dtPref = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(t);
                TimeSpan timeSpan = _dtNow - _dtPref;
                int countDem = 28800;
                // More than 28800 seconds since the saved start makes the gift claimable at once.
                if (timeSpan.TotalSeconds > 28800)
                {
                    txt.text = "CLAIM";
                    objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                    objGift.GetComponent<Button>().interactable = true;

                }
                else
                {
                    // For example, a wait started 1000 seconds ago leaves countDem = 27800, shown
                    // as 07:43:20, and the notification is scheduled for then.
                    countDem -= (int)timeSpan.TotalSeconds;
                    NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(countDem), "New Gift", "Your Gift is ready! Open it now!", new Color(0, 0.6f, 1), NotificationIcon.Star);
                    while (countDem > 0)
                    {
                        countDem--;
                        txt.text = TimeSpan.FromSeconds(countDem).ToString();
                        yield return new WaitForSeconds(1);

                    }
                    txt.text = "CLAIM";
                    objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                    objGift.GetComponent<Button>().interactable = true;
                }
            }

        }
        else
        {
            objGift.SetActive(false);
            CancelInvoke("ReloadGift");
            Invoke("ReloadGift", 100);
        }
    }
    void ReloadGift()
    {
        StartCoroutine(CheckGift());
    }
    /// <summary>
    /// Adds 100 gems and saves them, then deletes "Gift" so the next CheckGift starts a fresh wait,
    /// and triggers the opening animation. The menu count catches up later in GiftShow.
    /// </summary>
    public void ButtonClaimGift(Button btn)
    {
        AddSound(1);
        btn.interactable = false;
        gem += 100;
        PlayerPrefs.SetInt("Gem", gem);
        PlayerPrefs.DeleteKey("Gift");
        objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle2", true);
        objGift.GetComponent<Animator>().SetTrigger("isActive");
        objBgGift.SetActive(true);
    }
    public Transform tfImgGemGift;
    public GameObject objBgGift, effOpenGift;

    /// <summary>
    /// Plays "open" and scatters the first ten children of tfImgGemGift from the centre to random
    /// spots within 1.5 units, then runs GiftShow. tfImgGemGift needs at least ten children.
    /// </summary>
    public void CompleteAnimationGiftShow()
    {
        objGift.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "open", false);
        effOpenGift.SetActive(true);
        AddSound(12);
        for (int i = 0; i < 10; i++)
        {
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), UnityEngine.Random.Range(-1.5f, 1.5f));
            var tfGem = tfImgGemGift.GetChild(i);
            tfGem.transform.localPosition = Vector3.zero;
            tfGem.transform.localScale = Vector3.zero;
            iTween.ScaleTo(tfGem.gameObject, Vector3.one, 1f);
            iTween.MoveTo(tfGem.gameObject, pos, 1f);


        }
        StartCoroutine(GiftShow());
    }
    public Text txtGemMenu;
    public GameObject imgGem;
    /// <summary>
    /// After 1.5 seconds, hides the gift and flies the ten gems to imgGem 0.05 seconds apart. It
    /// then counts the menu text from gem - 100 up to gem over one second, and 2 seconds later
    /// restarts CheckGift, which begins a new wait because "Gift" was deleted.
    /// </summary>
    IEnumerator GiftShow()
    {
        yield return new WaitForSeconds(1.5f);
        objGift.SetActive(false);
        effOpenGift.SetActive(false);
        for (int i = 0; i < 10; i++)
        {

            iTween.MoveTo(tfImgGemGift.GetChild(i).gameObject, imgGem.transform.position, 1.5f);
            yield return new WaitForSeconds(0.05f);
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", gem - 100, "to", gem, "time", 1f, "onupdate", "TextGemAnimation", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(2);
        StartCoroutine(CheckGift());
    }
    /// <summary>
    /// iTween calls this on each update of the count with the current value. Each call plays sound
    /// 15 and punches the text and the gem icon.
    /// </summary>
    void TextGemAnimation(int vl)
    {

        AddSound(15);
        txtGemMenu.text = vl.ToString();
        iTween.PunchScale(txtGemMenu.gameObject, new Vector3(1.3f, 1.3f), 0.1f);
        iTween.PunchScale(imgGem, new Vector3(2.5f, 2.5f), 0.1f);
    }

    /// <summary>
    /// Loads a CSV of cross-promoted apps and drops rows mentioning this app or with fewer than
    /// eight columns. When no row is left after the header, no promotion shows. A row containing
    /// ",1," is preferred. Otherwise a random row is picked from index 1 up, which skips row 0.
    /// Column 1 is the store id, 5 is a banner image, 6 is a second image, and 7 is a video page
    /// used when longer than 10 characters. CheckGift always starts afterwards, even when the
    /// download fails.
    /// </summary>
    IEnumerator getlink()
    {
        WWW www1 = new WWW("https://promo.example/apps/pub?output=csv");
        yield return www1;
        if (www1.error == null)
        {
            var rows = www1.text.Split('\n');
            rows = rows.Where(val => !val.Contains(Application.identifier) && val.Split(',').Length >= 8).ToArray();
            if (rows.Length < 2)
            {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(CheckGift());
                yield break;
            }
            // Random.Range with int bounds excludes the top, so 5 remaining rows give rd from 1 to
            // 4.
            int rd = UnityEngine.Random.Range(1, rows.Length);
            string[] columns;
            // A preferred row wins over the random pick, taking the first row that contains ",1,",
            // which may be row 0.
            if (rows.Where(val => val.Contains(",1,")).ToArray().Length != 0)
            {
                rows = rows.Where(val => val.Contains(",1,")).ToArray();
                columns = rows[0].Split(',');
            }
            else
            {
                columns = rows[rd].Split(',');
            }


            linkApp = "market://details?id=" + columns[1];

            if (columns[7].Length > 10)
            {
                var www3 = new WWW("https://ajax.streamable.com/extract?url=" + columns[7]);
                yield return www3;
                if (www3.error == null)
                {
                    // Cuts the reply down to the playback URL value. It removes everything through
                    // the key plus the two characters after it (14 in all), then up to the next
                    // quote, and keeps the text before the closing quote.
                    string urlVideo = www3.text.Remove(0, www3.text.IndexOf("playback_url") + 14);
                    urlVideo = urlVideo.Remove(0, urlVideo.IndexOf("\"") + 1);
                    urlVideo = urlVideo.Remove(urlVideo.IndexOf("\""));
                    ImageAds.SetActive(true);
                    RawImage rawImage = ImageAds.AddComponent<RawImage>();
                    VideoPlayer videoPlayer = ImageAds.AddComponent<VideoPlayer>();
                    // The image stays transparent until the player is prepared and 3 more seconds
                    // have passed. The video texture is then shown opaque and plays in a loop
                    // without audio.
                    rawImage.color = new Color(1, 1, 1, 0);

                    videoPlayer.playOnAwake = false;
                    videoPlayer.isLooping = true;

                    //We want to play from URL, so set VideoPlayer to ue the URL
                    videoPlayer.source = VideoSource.Url;

                    videoPlayer.url = urlVideo;
                    videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
                    videoPlayer.Prepare();
                    while (!videoPlayer.isPrepared)
                    {
                        yield return null;
                    }
                    yield return new  WaitForSeconds(3);
                    rawImage.texture = videoPlayer.texture;
                    rawImage.color = new Color(1, 1, 1, 1);

                    videoPlayer.Play();
                    videoPlayer.playOnAwake = true;
                }
                else
                {
                    // When the video lookup fails, the banner image from column 5 is used instead.
                    var www2 = new WWW(columns[5]);
                    yield return www2;
                    if (www2.error == null)
                    {

                        ImageAds.AddComponent<Image>();
                        // The sprite covers the whole downloaded texture, with its pivot at the
                        // centre.
                        ImageAds.GetComponent<Image>().sprite = Sprite.Create(www2.texture, new Rect(0, 0, www2.texture.width, www2.texture.height), new Vector2(0.5f, 0.5f));

                        ImageAds.SetActive(true);
                    }
                }
            }
            else
            {
                var www2 = new WWW(columns[5]);
                yield return www2;
                if (www2.error == null)
                {
               
                    ImageAds.AddComponent<Image>();
                    ImageAds.GetComponent<Image>().sprite = Sprite.Create(www2.texture, new Rect(0, 0, www2.texture.width, www2.texture.height), new Vector2(0.5f, 0.5f));

                    ImageAds.SetActive(true);
                }
            }

            // The second image, from column 6, is loaded after either branch.
            var www4 = new WWW(columns[6]);
            yield return www4;
            if (www4.error == null)
            {
                ImageAds2.AddComponent<Image>();
                ImageAds2.GetComponent<Image>().sprite = Sprite.Create(www4.texture, new Rect(0, 0, www4.texture.width, www4.texture.height), new Vector2(0.5f, 0.5f));
                ImageAds2.SetActive(true);
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(CheckGift());
    }

    /// <summary>
    /// Logs the click and opens the promoted app's store page from linkApp.
    /// </summary>
    public void ButtonAdsClick()
    {
        FirebaseAnalytics.LogEvent("AdsLogoClick");
        Application.OpenURL(linkApp);
    }
}
