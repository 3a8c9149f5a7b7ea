// The host's scene: what the game's Unity scene would hold, built in code. Every inspector field
// of the scripts points at an object named after the field (or one shared name where two
// fields point at the same object). Objects are built inactive, wired, then activated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using PixelArsenal;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Name lookup filled by Make and Prefab. A later object with the same name replaces the entry.
    /// </summary>
    static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Sprite arrays are cached by name, so every field that resolves to the same name shares one
    /// array.
    /// </summary>
    static readonly Dictionary<string, Sprite[]> sprites = new Dictionary<string, Sprite[]>();
    /// <summary>
    /// Each object Make builds, with the active state it gets at the end of Build, in creation
    /// order. Prefabs are not in it.
    /// </summary>
    static readonly List<(GameObject obj, bool active)> built = new List<(GameObject, bool)>();

    /// <summary>
    /// Keys are either "Script.field" for one script or a bare field name for all scripts. The
    /// value "." means the script's own object.
    /// </summary>
    static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
    {
        { "maincam", "Main Camera" }, { "mainCam", "Main Camera" }, { "multiScript", "Main Camera" }, { "controller", "Controller" }, { "objMenu", "cvGameMenu" },
        { "cvStart", "cvGameStart" }, { "cvGameover", "cvGameOver" }, { "cvRating", "cvGameRating" },
        { "cvAsdAdsBall", "cvGameAskAddBall" }, { "objMultiOver", "cvGameOverMulti" }, { "effWin", "effWinMulti" },
        { "objCot", "Cot" }, { "objDuoi", "Duoi" }, { "BallScript.rigid", "." },
        { "ControllerScript.objBall", "Ball" }, { "ControllerMultiScript.objBall", "BallMulti" },
        { "ControllerMultiScript.line", "lineMulti" }, { "ControllerMultiScript.touch", "touchMulti" },
        { "ControllerMultiScript.txtTime", "txtTurnTime" }, { "ControllerMultiScript.txtScoreOver", "txtScoreOverMulti" },
    };

    /// <summary>
    /// Length of each sprite array. A Sprite[] field whose name is missing here makes Sprites throw
    /// KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, int> spriteCounts = new Dictionary<string, int>
    {
        { "lstSprBall", 22 }, { "lstSprBallHightColor", 22 }, { "sprBall", 22 }, { "sprSounds", 4 }, { "sprDot", 4 }, { "sprWinLose", 3 }, { "sprBg", 4 },
    };

    /// <summary>
    /// Each of these gets an isHide clip event that sends EndAnimationDisable.
    /// </summary>
    static readonly string[] hiddenByClip = { "cvGameMenu", "cvGameAskBuyBall", "cvGameShop", "cvGamePause", "cvGameRating", "cvGameOver", "cvGameOverMulti", "cvGameMultiPause", "cvGameMultiOverAsk", "cvGameAskAddBall", "objGem" };

    /// <summary>The scene object of that name, or null.</summary>
    public static GameObject Find(string name)
    {
        // The cached entry is used only if it converts to true. Otherwise the engine's objects are
        // searched by name, and the first match or null is returned.
        return named.TryGetValue(name, out GameObject obj) && obj ? obj : Engine.Objects.FirstOrDefault(o => o.name == name);
    }

    /// <summary>A new start: clears the engine and the stand-ins, then builds and activates the scene.</summary>
    public static void Build()
    {
        // Every static the scripts and stubs keep is reset, so a second Build starts like the
        // first.
        Engine.Clear();
        named.Clear();
        sprites.Clear();
        built.Clear();
        PhotonNetwork.Reset();
        RewardBasedVideoAd.Reset();
        AdService.FailLoading = AdService.CloseNextVideoEarly = false;
        StaticScript.lstSound.Clear();
        StaticScript.objEffectball = null;
        StaticScript.isMulti = StaticScript.isTouch = StaticScript.isTouched = false;
        // isDoneTouched starts true, unlike the other touch flags.
        StaticScript.isDoneTouched = true;
        Input.mousePosition = Vector3.zero;

        Make("Main Camera", null, true, typeof(Camera), typeof(StaticScript), typeof(MultiScript), typeof(PhotonView)).transform.position = new Vector3(0, 0, -10);
        Make("Loading", null, true);
        Make("imgBg", null, true, typeof(Image));
        Make("objsound", null, true);
        foreach (string canvas in new[] { "cvPlay", "cvPopup", "cvCombo" })
        {
            Make(canvas, null, true, typeof(Canvas), typeof(CanvasScaler));
        }
        foreach (string part in new[] { "Cot", "Tren", "Duoi", "Check", "OutSide", "Ground" })
        {
            Make(part, null, true, typeof(BoxCollider2D));
        }
        // Cot and Duoi each get a SkeletonAnimation in addition to the collider every part has.
        Find("Cot").AddComponent<SkeletonAnimation>();
        Find("Duoi").AddComponent<SkeletonAnimation>();
        Make("parPerfect", null, true, typeof(ParticleSystem));
        Make("effWinMulti", null, false);

        // Both controllers start inactive, and each ball is built as a child of its controller.
        Make("Controller", null, false, typeof(ControllerScript));
        Make("Multi", null, false, typeof(ControllerMultiScript));
        Make("Ball", "Controller", false, typeof(BallScript), typeof(Rigidbody2D), typeof(SpriteRenderer));
        Make("BallMulti", "Multi", false, typeof(BallScript), typeof(Rigidbody2D), typeof(SpriteRenderer));

        Make("cvGameMenu", null, false);
        Children("cvGameMenu", true, typeof(Text), "txtBest", "txtGemMenu");
        Children("cvGameMenu", true, typeof(Image), "imgGem", "objSound0");
        Children("cvGameMenu", true, null, "objBallSingle", "lstBall");
        Children("cvGameMenu", false, null, "ImageAds", "ImageAds2", "objBgGift");
        Children("lstBall", true, null, "left", "middle", "right");
        // The three ball slots sit at x -2, 0 and 2 under lstBall.
        Find("left").transform.localPosition = new Vector3(-2, 0);
        Find("right").transform.localPosition = new Vector3(2, 0);
        Make("objGift", "cvGameMenu", false, typeof(Button), typeof(SkeletonGraphic));
        // Make returns giftLabel, whose name becomes txtGift's parent, so the chain is objGift,
        // giftLabel, txtGift.
        Make("txtGift", Make("giftLabel", "objGift", true).name, true, typeof(Text));
        Make("effOpenGift", "cvGameMenu", false, typeof(PixelArsenalRotation)).GetComponent<PixelArsenalRotation>().rotateVector = new Vector3(0, 0, 90);
        Make("tfImgGemGift", "objBgGift", true);
        for (int i = 0; i < 10; i++)
        {
            // Zero scale makes these ten images count as not visible to the show command until
            // something scales them up.
            Make("gemGift" + i, "tfImgGemGift", true, typeof(Image)).transform.localScale = Vector3.zero;
        }

        Make("objGamePlay", null, false);
        Make("objCvPlay", "objGamePlay", false);
        Children("objCvPlay", true, typeof(Text), "txtScore", "txtGem", "txtBallLeft", "txtLevel");
        Make("imgBallLeft", "objCvPlay", true, typeof(Image));
        Make("txtBall", "objGamePlay", true, typeof(Text));
        Children("objGamePlay", false, null, "objEffHand", "touch");
        Make("objGem", "objGamePlay", false, typeof(BoxCollider2D));
        Make("gemBurst", "objGem", false);
        // 50 dots for single play; Dots enables only the first 40.
        Dots("line", "objGamePlay", 50);

        Make("objGameMulti", null, false);
        Children("objGameMulti", true, typeof(Text), "txtOurName", "txtYourScore", "txtOurScore", "txtTurn", "txtTurnTime");
        Children("objGameMulti", false, null, "effectHand", "touchMulti");
        Make("lr", "objGameMulti", true, typeof(LineRenderer));
        // With 40 dots, every dot of the multiplayer line is enabled.
        Dots("lineMulti", "objGameMulti", 40);
        foreach (string side in new[] { "tfYourDot", "tfOurDot" })
        {
            Make(side, "objGameMulti", true);
            for (int i = 0; i < 5; i++)
            {
                Make(side + i, side, true, typeof(Image));
            }
        }

        Children("cvPopup", false, null, "cvGamePause", "cvGameRating", "cvGameOver", "cvGameShop", "cvGameOverMulti", "cvGameLoading",
            "cvGameMultiPause", "cvGameMultiOverAsk", "cvGameAskBuyBall", "cvGameAskAddBall", "cvGameStart", "cvMultiWait");
        Make("objLoadingMulti", "cvPopup", false);
        Make("objTxtDisconect", "cvPopup", false, typeof(Text));
        Children("cvPopup", false, typeof(Text), "txtNotification", "txtAnswer");
        Children("cvPopup", false, null, "objWarningReward", "objEffBuyBall");
        Children("cvCombo", false, typeof(Text), "objEffScore", "objEffCombo", "txtBallAdd");
        Children("cvCombo", false, null, "objEffPerfect", "objEffRo");
        Make("perfectLight", "objEffPerfect", true, typeof(Light), typeof(PixelArsenalLightFade)).GetComponent<Light>().intensity = 2;
        Make("txtStage", "cvGameStart", true, typeof(Text));
        Make("countdown", "cvGameAskAddBall", true);
        Make("txtTime", "cvMultiWait", true, typeof(Text));
        Make("txtAsk", "cvGameMultiOverAsk", true, typeof(Text));
        Make("objSound1", "cvGamePause", true, typeof(Image));
        Make("objSound2", "cvGameMultiPause", true, typeof(Image));
        Children("cvGameOver", true, typeof(Text), "txtScoreOver", "txtBestOver", "txtStageOver");
        Make("objBtnRewardOver", "cvGameOver", false);
        Make("txtWinLoseOver", "cvGameOverMulti", true, typeof(Image));
        Make("txtScoreOverMulti", "cvGameOverMulti", true, typeof(Text));
        Make("objAddGem", "cvGameOverMulti", false);
        // These popups each get a NewBehaviourScript.
        foreach (string popup in new[] { "txtBallAdd", "objEffScore", "objEffCombo", "objEffPerfect", "objEffRo", "txtNotification", "txtAnswer", "objWarningReward", "objEffBuyBall", "objAddGem", "objTxtDisconect" })
        {
            Find(popup).AddComponent<NewBehaviourScript>();
        }

        // Each Clip adds an EndAnimationScript and an Animator clip event with the given trigger,
        // delay and message. A null trigger is passed as is.
        Clip("Loading", null, 2f, "EndAnimationDestroyLoading");
        Clip("cvGameStart", null, 0f, "ChangeBackground");
        Clip("cvGameStart", null, 2f, "EndGameStart");
        Clip("objLoadingMulti", null, 1f, "EndAnimationDisableLoading");
        Clip("countdown", null, 0f, "BeginAnimationAddSound");
        Clip("countdown", null, 5f, "EndGameAskAds");
        Clip("objGift", "isActive", 1f, "OnCompleteAnimationGiftActive");
        foreach (string popup in hiddenByClip)
        {
            Clip(popup, "isHide", 0.5f, "EndAnimationDisable");
        }

        // The inactive holder keeps prefabs out of play; Prefab parents each one under it or under
        // another prefab.
        GameObject prefabs = Make("Prefabs", null, false);
        GameObject ballMenu = Prefab("prefBallMenu", prefabs);
        Prefab("ballPrice", ballMenu).AddComponent<Text>();
        Prefab("ballPriceIcon", ballMenu).AddComponent<Image>();
        Prefab("ballImage", ballMenu).AddComponent<Image>();
        Prefab("ballMark", ballMenu);
        // Sixteen sound prefabs, each with an AudioSource whose clip length is 1 and an
        // EndSoundScript.
        GameObject[] sounds = new GameObject[16];
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i] = Prefab("sound" + i, prefabs);
            sounds[i].AddComponent<AudioSource>().clip = new AudioClip { length = 1 };
            sounds[i].AddComponent<EndSoundScript>();
        }
        // 22 effects, as many as each ball sprite list has sprites. They are built as inactive
        // roots.
        GameObject[] effects = new GameObject[22];
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i] = Make("effectBall" + i, null, false, typeof(ParticleSystem));
        }

        // built is copied first because Wire can call Make through Get for missing names, which
        // appends to built.
        foreach (GameObject obj in built.Select(b => b.obj).ToList())
        {
            // Only scripts from the game's own assembly are wired; Unity and library components
            // are left as built.
            foreach (MonoBehaviour script in obj.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(StaticScript).Assembly))
            {
                Wire(script, sounds, effects);
            }
        }
        Find("Main Camera").GetComponent<StaticScript>().name = string.Empty;
        // Children get their final state first. Their roots are still inactive, so nothing becomes
        // active in the hierarchy until the roots below are set.
        foreach (var entry in built.Where(b => b.obj.transform.parent != null))
        {
            entry.obj.SetActive(entry.active);
        }
        foreach (var entry in built.Where(b => b.obj.transform.parent == null))
        {
            entry.obj.SetActive(entry.active);
        }
    }

    /// <summary>
    /// Objects start inactive so nothing runs while they are wired. Each one gets an Animator,
    /// which Clip relies on.
    /// </summary>
    static GameObject Make(string name, string parent, bool active, params Type[] components)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        if (parent != null)
        {
            // A parent not yet made is created by Get as an inactive root.
            obj.transform.parent = Get(parent).transform;
        }
        obj.AddComponent<Animator>();
        foreach (Type type in components)
        {
            obj.AddComponent(type);
        }
        named[name] = obj;
        built.Add((obj, active));
        return obj;
    }

    static void Children(string parent, bool active, Type component, params string[] names)
    {
        foreach (string name in names)
        {
            Make(name, parent, active, component == null ? new Type[0] : new[] { component });
        }
    }

    /// <summary>The aim dots: the first 40 enabled, as the scripts that place balls expect.</summary>
    static void Dots(string line, string parent, int count)
    {
        // The line holder starts hidden. Its dots are named line + "Dot" + index; with 50 dots,
        // dots 0 to 39 are active and 40 to 49 inactive.
        Make(line, parent, false);
        for (int i = 0; i < count; i++)
        {
            Make(line + "Dot" + i, line, i < 40);
        }
    }

    /// <summary>A prefab lives under the inactive holder and has no Animator.</summary>
    static GameObject Prefab(string name, GameObject parent)
    {
        // Prefabs skip built, the Animator and SetActive, so they keep whatever state they were
        // created with.
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent.transform;
        named[name] = obj;
        return obj;
    }

    static void Clip(string name, string trigger, float delay, string message)
    {
        GameObject obj = Find(name);
        // Only one EndAnimationScript is added, however many clips the object gets.
        if (obj.GetComponent<EndAnimationScript>() == null)
        {
            obj.AddComponent<EndAnimationScript>();
        }
        obj.GetComponent<Animator>().AddClipEvent(trigger, delay, message);
    }

    static GameObject Get(string name)
    {
        // A name nothing built becomes a new empty, inactive root, so a field is never left null.
        return Find(name) ?? Make(name, null, false);
    }

    /// <summary>Points each inspector field of the script at the object named after it.</summary>
    static void Wire(MonoBehaviour script, GameObject[] sounds, GameObject[] effects)
    {
        // Only public instance fields declared on the script's own type are wired; inherited
        // fields are not.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType;
            // Fields marked HideInInspector are skipped, as are fields that are neither Unity
            // objects nor arrays.
            if (field.IsDefined(typeof(HideInInspector)) || !(typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsArray))
            {
                continue;
            }
            string name;
            // A script-specific alias wins over a bare-field alias, which wins over the field
            // name. ControllerMultiScript.objBall resolves to BallMulti, while
            // ControllerScript.objBall resolves to Ball.
            if (!aliases.TryGetValue(script.GetType().Name + "." + field.Name, out name) && !aliases.TryGetValue(field.Name, out name))
            {
                name = field.Name;
            }
            // "." points the field at the script's own object, e.g. BallScript.rigid at the ball's
            // own Rigidbody2D.
            GameObject obj = name == "." ? script.gameObject : null;
            if (type == typeof(Sprite[]))
            {
                field.SetValue(script, Sprites(name));
            }
            else if (type == typeof(GameObject[]))
            {
                // A GameObject[] field named prefsound gets the sound prefabs; every other
                // GameObject[] gets the ball effects.
                field.SetValue(script, name == "prefsound" ? sounds : effects);
            }
            else if (type == typeof(GameObject))
            {
                field.SetValue(script, Get(name));
            }
            else
            {
                obj = obj ?? Get(name);
                // Component fields get the first component of the field's type already on the
                // object, or a new one added.
                field.SetValue(script, obj.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) ?? obj.AddComponent(type));
            }
        }
    }

    static Sprite[] Sprites(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite[] list))
        {
            // Built once per name: sprBall gives 22 sprites named sprBall0 to sprBall21.
            list = sprites[name] = new Sprite[spriteCounts[name]];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = new Sprite { name = name + i };
            }
        }
        return list;
    }
}
