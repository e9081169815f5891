/*
 * Builds in code the object trees that the game's scripts expect, and registers each builder by
 * name: scenes with SceneManager, and prefabs with Resources under the path the scripts load them
 * by. The helpers create a named GameObject under an optional parent, attach one component and
 * return it. Each scene builder can then assign a script's public fields straight to fresh
 * children. Shared pieces such as the coin panel and the flying coin are rebuilt for every scene
 * that uses them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part that the scene files played: builds each scene's and prefab's objects, with
/// just the objects that the scripts' fields and name look-ups need. Art and sound are blank
/// placeholders; panels that a script opens start hidden. The camera shows x -9 to 9, y -5 to 5.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("Splash", SplashScene);
        SceneManager.Register("SelectLevel", SelectLevelScene);
        for (int i = 1; i <= 9; i++)
        {
            // All nine Intro scenes share one builder, a lone Intro object carrying the Intro
            // script, so Intro1 and Intro9 build the same tree.
            SceneManager.Register("Intro" + i, () => Add<Intro>("Intro"));
        }
        SceneManager.Register("Store", StoreScene);
        SceneManager.Register("Main", MainScene);
        SceneManager.Register("Spin", SpinScene);
        SceneManager.Register("Leaderboard", LeaderboardScene);
        for (int i = 1; i <= 5; i++)
        {
            // number copies i because a for loop has one variable for every pass, so builders
            // capturing i would all see 6; for 3 the path is Characters/Pack1/3/Character3.
            int number = i;
            Resources.Register(string.Format("Characters/Pack1/{0}/Character{0}", number), () => CharacterPrefab(number));
        }
        Resources.Register("Characters/Pack1/Bonos/Bonos", BonosPrefab);
    }

    private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null)
        {
            g.transform.parent = parent.transform;
        }
        // The position is set after parenting, so x and y stay an offset from the parent instead
        // of being altered by the parent setter, which keeps the world position.
        g.transform.localPosition = new Vector3(x, y);
        // A hidden object also hides its children, since activeInHierarchy checks every parent.
        g.SetActive(active);
        return g;
    }

    private static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active: active).AddComponent<T>();
    }

    private static Text Txt(string name, GameObject parent)
    {
        return Add<Text>(name, parent);
    }

    private static Image Img(string name, GameObject parent, bool active = true, string sprite = null)
    {
        Image image = Add<Image>(name, parent, active);
        // With no path given, the Image keeps a null sprite and nothing is loaded.
        image.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return image;
    }

    private static void Box(GameObject g, float width, float height)
    {
        // Objects given a box here are ones the show command prints with a position.
        g.AddComponent<Collider2D>().size = new Vector2(width, height);
    }

    private static AudioSource Sound(string name, GameObject parent)
    {
        AudioSource sound = Add<AudioSource>(name, parent);
        // The object's name also picks its clip, so Sound("LifeLost", m) loads Sounds\LifeLost,
        // and renaming a sound object changes its clip.
        sound.clip = Resources.Load<AudioClip>(@"Sounds\" + name);
        return sound;
    }

    private static CoinPanel Coins()
    {
        // Each coin panel is a root object, not a child of the scene's script object, and its
        // BuyCoinPanel child starts hidden.
        CoinPanel panel = Add<CoinPanel>("CoinPanel");
        panel.gameObject.AddComponent<Animator>();
        panel.txtCoin = Txt("txtCoin", panel.gameObject);
        panel.buyCoinPanel = Add<BuyCoin>("BuyCoinPanel", panel.gameObject, false);
        return panel;
    }

    private static CoinFly Fly()
    {
        CoinFly fly = Add<CoinFly>("CoinFly");
        fly.coinFlyUp = Img("CoinFlyUp", fly.gameObject, false);
        fly.coinFlyCenter = Img("CoinFlyCenter", fly.gameObject, false);
        return fly;
    }

    private static ResultMenu Result(string name, GameObject parent)
    {
        // The panel starts hidden with its three texts; MainScene builds two of these.
        ResultMenu panel = Add<ResultMenu>(name, parent, false);
        panel.txtScore = Txt("txtScore", panel.gameObject);
        panel.txtHighScore = Txt("txtHighScore", panel.gameObject);
        panel.txtCoin = Txt("txtCoin", panel.gameObject);
        return panel;
    }

    private static void SplashScene()
    {
        Add<Splash>("Splash");
        // Profile and its menu music are built only here, and Profile's Awake marks its object as
        // kept, so later scenes reach it through Profile.Instance.
        Profile profile = Add<Profile>("Profile");
        profile.musicMenu = Sound("MenuMusic", profile.gameObject);
        Add<LifeLimit>("LifeLimit");
        Add<GiftTimer>("GiftTimer");
        Add<TapsellHelper>("TapsellHelper");
    }

    private static void SelectLevelScene()
    {
        SelectLevel select = Add<SelectLevel>("SelectLevel");
        GameObject s = select.gameObject;
        select.coinPanle = Coins();
        // The level buttons are Level0 to Level34, and each loads a sprite by its index, so Level7
        // uses SelectLevel/SelectLevel7false.
        select.imgLevel = Enumerable.Range(0, 35).Select(i => Img("Level" + i, s, sprite: string.Format("SelectLevel/SelectLevel{0}false", i))).ToArray();
        // txtLevelScore[i] is the txtScore child of imgLevel[i], so the two arrays share indexes.
        select.txtLevelScore = select.imgLevel.Select(level => Txt("txtScore", level.gameObject)).ToArray();
        // There are three hearts, TotalHeart1 to TotalHeart3 at indexes 0 to 2, matching the three
        // lives Profile gives a new player.
        select.imgTotalLife = Enumerable.Range(1, 3).Select(i => Img("TotalHeart" + i, s)).ToArray();
        select.imgLifeLimitPanel = Img("LifeLimitPanel", s, false);
        select.imgBodyGuard = Img("Bodyguard", select.imgLifeLimitPanel.gameObject);
        select.txtLifeTimeDuration = Txt("txtLifeTimeDuration", select.imgLifeLimitPanel.gameObject);
        select.imgtimeDurationHeartPanle = Img("HeartTimerPanel", s, false);
        select.txtLifeTimeDurationHeart = Txt("txtLifeTimeDurationHeart", select.imgtimeDurationHeartPanle.gameObject);
        select.imgLimitBodyguard = Img("LimitBodyguardPanel", s, false);
        select.Help = Img("HelpPanel", s, false);
        select.TapsellErrorHandler = Img("TapsellErrorPanel", s, false);
        select.InternetConnectionError = Img("InternetErrorPanel", s, false);
    }

    private static void StoreScene()
    {
        Store store = Add<Store>("Store");
        store.coinPanell = Coins();
        store.btnSelectGuard = Enumerable.Range(0, 5).Select(i => Img("Guard" + i, store.gameObject, sprite: "btnBuy")).ToArray();
        store.imgSelected = store.btnSelectGuard.Select(button => Img("Selected", button.gameObject)).ToArray();
    }

    private static void MainScene()
    {
        Main main = Add<Main>("Main");
        GameObject m = main.gameObject;
        main.background = Add<SpriteRenderer>("Background", m);
        main.background.sprite = Resources.Load<Sprite>(@"PackAssets\Pack1\Background0");
        main.GlassFrame = Add<SpriteRenderer>("GlassFrame", m);
        main.Avatar = Img("Avatar", m);
        main.GlassPatternNormal = Obj("GlassPatternNormal", m);
        main.GlassPatternAllGreen = Obj("GlassPatternAllGreen", m, active: false);
        main.GlassPatternAllRed = Obj("GlassPatternAllRed", m, active: false);
        main.GlassPatternSlowmotion = Obj("GlassPatternSlowmotion", m, active: false);
        // HelpObjects[0] is Help1, so an index is the help number minus one.
        main.HelpObjects = Enumerable.Range(1, 5).Select(i => Obj("Help" + i, m, active: false)).ToArray();
        main.HelpResultLevel = Obj("HelpResultLevel", m, active: false);
        // ContinueButton is a 3 by 1 box at (0, -4) under the hidden HelpResultLevel, so it is
        // active in the hierarchy only while that object is shown.
        Box(Obj("ContinueButton", main.HelpResultLevel, 0, -4), 3, 1);
        main.dragManager = Add<ToolsDrag>("ToolsDrag", m);
        main.timerObject = Add<TimerObject>("TimerObject", m, false);
        main.timerObject.txtRatio = Txt("txtRatio", main.timerObject.gameObject);
        main.timerObject.txtTimer = Txt("txtTimer", main.timerObject.gameObject);
        // There are four lives, Life1 to Life4 at indexes 0 to 3.
        main.imgLife = Enumerable.Range(1, 4).Select(i => Img("Life" + i, m, sprite: "Main/Heart")).ToArray();
        main.endLevelPanel = Result("EndLevelPanel", m);
        main.resultLevelPanel = Result("ResultLevelPanel", m);
        main.imgLifeAlert = Img("LifeAlert", main.resultLevelPanel.gameObject);
        main.btnRestart = Img("btnRestart", main.resultLevelPanel.gameObject, sprite: @"Result\btnRestart");
        main.coinPanel = Coins();
        main.scorePanel = Add<ScorePanel>("ScorePanel", m);
        main.scorePanel.txtScore = Txt("txtLevelScore", main.scorePanel.gameObject);
        main.flyCoin = Fly();
        main.audioRedToolClick = Sound("RedToolClick", m);
        main.audioLifeLost = Sound("LifeLost", m);
        main.audioToolCollide = Sound("ToolCollide", m);
        main.audioToolThrowUp = Sound("ToolThrowUp", m);
        main.audioTimeIsUp = Sound("TimeIsUp", m);
        main.audioMainMusic = Sound("MainMusic", m);
        main.LoseFlash = Img("LoseFlash", m, false);
        main.BonosFlash = Img("BonosFlash", m, false);
        main.Explosion = Obj("Explosion", m);
        main.Explosion.AddComponent<ParticleSystem>();
        main.Explosion.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Explosion");
        // Walls, the line where a red tool still carried costs a life, and the drop zones.
        Box(Obj("Left", null, -9, 0), 0.2f, 12);
        Box(Obj("Right", null, 9, 0), 0.2f, 12);
        Box(Obj("Up", null, 0, 5), 20, 0.2f);
        Box(Obj("Down", null, 0, -5), 20, 0.2f);
        Box(Obj("RightCollide", null, 7, 0), 0.2f, 12);
        // Left2 and Right2 are 3 by 2.5 boxes centred at (±7.5, -3.75), spanning x 6 to 9 (and -9
        // to -6) and y -5 to -2.5, which fills the bottom corners inside the outer walls at x ±9
        // and y ±5.
        Box(Obj("Left2", null, -7.5f, -3.75f), 3, 2.5f);
        Box(Obj("Right2", null, 7.5f, -3.75f), 3, 2.5f);
    }

    // A body with two animated parts and four hidden tool slots around it.
    private static GameObject CharacterPrefab(int number)
    {
        // Every Instantiate of this prefab runs the builder again, so each copy starts from this
        // fresh tree; the root itself is a 1.2 by 2.4 box.
        GameObject root = Obj("Character" + number);
        Character character = root.AddComponent<Character>();
        root.AddComponent<CollideDetector>();
        Box(root, 1.2f, 2.4f);
        Add<Animator>("Body", root);
        Add<Animator>("Legs", root);
        character.arrTools = new Tool[4];
        for (int i = 0; i < 4; i++)
        {
            // Even i goes left at x -0.6 and odd i right at 0.6, while the first two sit above at
            // y 0.4 and the rest below at -0.4, so i = 3 gives Tool4 at (0.6, -0.4).
            GameObject slot = Obj("Tool" + (i + 1), root, i % 2 == 0 ? -0.6f : 0.6f, i < 2 ? 0.4f : -0.4f, false);
            // GetComponentsInChildren skips the hidden slots until they are shown, but arrTools
            // reaches all four.
            character.arrTools[i] = slot.AddComponent<Tool>();
            slot.AddComponent<CollideDetector>();
            slot.AddComponent<SpriteRenderer>();
            Box(slot, 0.5f, 0.5f);
        }
        return root;
    }

    private static GameObject BonosPrefab()
    {
        GameObject bonos = Obj("Bonos");
        bonos.AddComponent<Bonos>();
        bonos.AddComponent<SpriteRenderer>();
        Box(bonos, 0.8f, 0.8f);
        return bonos;
    }

    // The wheel's eight segments, named by their coin amounts, turn with it under the head at its top.
    private static void SpinScene()
    {
        Spin spin = Add<Spin>("Spin");
        GameObject s = spin.gameObject;
        spin.coinPanel = Coins();
        spin.coinFly = Fly();
        spin.spinTransform = Obj("Wheel", s).transform;
        int[] coins = { 100, 200, 300, 400, 500, 600, 800, 1000 };
        for (int i = 0; i < coins.Length; i++)
        {
            // Segment i sits counterclockwise at 90° plus 45° per step, 2.5 from the centre: 100
            // at (0, 2.5), 200 at about (-1.77, 1.77), and 500 straight down at (0, -2.5).
            double angle = Math.PI / 2 + i * Math.PI / 4;
            Box(Obj(coins[i].ToString(), spin.spinTransform.gameObject, (float)(2.5 * Math.Cos(angle)), (float)(2.5 * Math.Sin(angle))), 1, 1);
        }
        // The head's 0.6 box spans y 2.9 to 3.5 and overlaps the top segment's y 2.0 to 3.0, so
        // whichever segment the wheel turns to the top touches it.
        GameObject head = Obj("SpinHead", s, 0, 3.2f);
        head.AddComponent<SpinHead>();
        Box(head, 0.6f, 0.6f);
        Box(Obj("Spin_Button0", s, 0, -4), 2, 1);
        spin.imgWin = Img("imgWin", s, false);
        spin.imgShowVideoOffer = Img("VideoOfferPanel", s, false);
        spin.imgLimit = Img("LimitPanel", s, false);
        spin.txtGiftTimer = Txt("txtGiftTimer", spin.imgLimit.gameObject);
        spin.rewardMessage = Add<RewardMessage>("RewardMessage", s, false);
        spin.rewardMessage.txtReward = Txt("txtReward", spin.rewardMessage.gameObject);
        // The reward message shares the scene's coin panel instead of getting its own.
        spin.rewardMessage.coinPanel = spin.coinPanel;
    }

    private static void LeaderboardScene()
    {
        Leaderboard board = Add<Leaderboard>("Leaderboard");
        GameObject l = board.gameObject;
        board.coinPanel = Coins();
        board.highScorePanel = Add<HighScorePanel>("HighScorePanel", l);
        board.highScorePanel.txtHighScore = Txt("txtHighScore", board.highScorePanel.gameObject);
        board.txtPlayerScore = Txt("txtPlayerScore", l);
        board.txtPlayerRate = Txt("txtPlayerRate", l);
        board.txtID = Txt("txtID", l);
        // The board has eight rows, where txtUserName[i] pairs with txtUserScore[i] and index 0 is
        // row 1.
        board.txtUserName = Enumerable.Range(1, 8).Select(i => Txt("txtUserName" + i, l)).ToArray();
        board.txtUserScore = Enumerable.Range(1, 8).Select(i => Txt("txtUserScore" + i, l)).ToArray();
        board.imgRegisterName = Img("RegisterPanel", l, false);
        // This InputField sits inside the hidden register panel, and the type command fills only
        // InputFields active in their hierarchy, so the panel must be shown before a name can be
        // typed.
        board.txtPlayerName = Add<InputField>("txtPlayerName", board.imgRegisterName.gameObject);
        PersianInputField field = Add<PersianInputField>("PersianInputField", board.imgRegisterName.gameObject);
        field.myTextBox = board.txtPlayerName;
        field.persianText = Txt("txtNameShown", field.gameObject);
        board.imgLoading = Img("LoadingPanel", l, false);
        board.imgError = Img("ErrorPanel", l, false);
    }
}
