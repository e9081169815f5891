/*
 * Runs one level: the level's map is parsed into a queue of character and bonus entries, Update
 * spawns them on a timer, and callbacks from the drag manager, the characters and the bonuses keep
 * score, lives and bonus effects. Start wires those callbacks, and the shared fields life, bonos,
 * bonosTime, nextGenerate and enemyCounter tie them to the spawn loop. A level ends either when
 * every map entry has spawned and all characters have left, leading to FinishLevelMessage, or when
 * life reaches zero, leading to GameOverLevelMessage and, on the last total life, a play lock kept
 * by LifeLimit. Level 1 runs as a tutorial whose steps are driven by Profile.Instance.HelpStage.
 */
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    public GameObject Explosion;
    public TimerObject timerObject;
    public GameObject GlassPatternNormal;
    public GameObject GlassPatternAllGreen;
    public GameObject GlassPatternAllRed;
    public GameObject GlassPatternSlowmotion;
    public GameObject[] HelpObjects;
    public GameObject HelpResultLevel;
    public ToolsDrag dragManager;
    public Image[] imgLife;
    public Image imgLifeAlert;
    public Image btnRestart;
    public ResultMenu endLevelPanel;
    public ResultMenu resultLevelPanel;
    public CoinPanel coinPanel;
    public ScorePanel scorePanel;
    public CoinFly flyCoin;
    public AudioSource audioRedToolClick;
    public AudioSource audioLifeLost;
    public AudioSource audioToolCollide;
    public AudioSource audioToolThrowUp;
    public AudioSource audioTimeIsUp;
    public AudioSource audioMainMusic;
    public Image LoseFlash;
    public Image BonosFlash;
    public SpriteRenderer background;
    public Image Avatar;
    public SpriteRenderer GlassFrame;

    private BonosTypes bonosMode;
    private bool bonosTime;
    private bool timeIsUp;
    /// <summary>
    /// Lives within the level. It starts at 4 to match the four heart images; after each loss,
    /// imgLife[life] is the heart to grey out.
    /// </summary>
    private int life = 4;
    private int pack = 1;
    public bool StartLevel;
    private bool helpMode;
    private int currentLevel;
    private float mainTimer;
    private float bonosTimer;
    private float bonosTotalTime;

    private int levelScore;
    private int highScore;
    private int totalLife;
    private int currentToolCount;
    private bool lifeLimit;

    /// <summary>
    /// Extra coins added to the 1000 reward for a new high score. It stays 0 unless the guard is 2,
    /// 3 or 4.
    /// </summary>
    private int coinPercent;

    private bool showHelp;
    private bool showResultDialog;
    /// <summary>
    /// One more than the profile's guard value. It picks the frame and avatar sprites and, through
    /// LifeLimit.SetStartTime, the lock length: 1 gives 30 minutes, 2 gives 20, 3 gives 15, 4 gives
    /// 10.
    /// </summary>
    private int currentGuard;
    void Start()
    {
        Profile.Instance.StopMusicMenu();

        totalLife = Profile.Instance.GetTotalLife();
        // For example, a stored guard of 2 gives currentGuard 3, which gives coinPercent 400, so a
        // new high score pays 1400 coins.
        currentGuard = Profile.Instance.GetCurrentGuard() + 1;
        switch (currentGuard)
        {
            case 2:
                coinPercent = 200;
                break;
            case 3:
                coinPercent = 400;
                break;
            case 4:
                coinPercent = 600;
                break;
        }
        // The main music starts 10 seconds after the level loads, through Unity's delayed Invoke.
        Invoke("PlayMainMusic", 10);
        GlassFrame.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\GlassFrame{0}", currentGuard));
        Avatar.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Avatar{0}", currentGuard));
        currentLevel = Profile.Instance.CurrentLevel;
        SetBackground(currentLevel);
        // Read once, here. ToolCollideOperation may overwrite the stored score during play, but
        // this field keeps the start value for the reward check.
        highScore = Profile.Instance.GetLevelScore(currentLevel);
        scorePanel.SetScore(0);
        // Help mode changes the rules. A timeout resets the dragged objects instead of costing a
        // life, and spawning waits on HelpStage. Every other level clears it.
        Profile.Instance.HelpMode = false;
        if (currentLevel == 1)
        {
            helpMode = true;
            Profile.Instance.HelpMode = true;
            Profile.Instance.HelpStage = 0;
        }
        // Must run before AddCharacter, which reads lstLevelCharactersInfo[enemyCounter].
        LoadLevelMap(currentLevel);

        // The first map entry is spawned at once, so the level opens without waiting for the spawn
        // timer.
        AddCharacter();
        StartLevel = true;

        // Called when dragged tools hit. Every hit scores, and a hit flagged red also costs a
        // life. In help mode, stage 1 resumes the stopped character and shortens the next spawn to
        // 2 seconds, and stage 3 resumes it and schedules the timed help steps.
        dragManager.CheckItemCollide((Vector3 position, bool isRed, int toolCount) =>
        {
            if (helpMode)
            {
                switch (Profile.Instance.HelpStage)
                {
                    case 1:
                        lstCharacter[0].StopCharacterStatus(false);
                        nextGenerate = 2;
                        break;
                    case 3:
                        lstCharacter[0].StopCharacterStatus(false);
                        Profile.Instance.HelpStage++;
                        Invoke("ShowHelpStep", 4);
                        break;
                }
            }

            ToolCollideOperation(position, toolCount);

            if (isRed)
            {
                LoseLife();
            }

        });

        // Called when a drag begins. The click sound is picked by tool count, and a timer starts
        // whose timeout destroys the dragged items. In help mode the items are reset; otherwise
        // the timeout costs a life.
        dragManager.CheckStartDragging((int draggedToolCount) =>
        {
            // The clip names run from 1 to 6, so any count above 6 reuses clip 6.
            if (draggedToolCount <= 6)
            {
                audioRedToolClick.clip = Resources.Load<AudioClip>(string.Format(@"Sounds\RedToolClilck{0}", draggedToolCount));
            }
            else
            {
                audioRedToolClick.clip = Resources.Load<AudioClip>(@"Sounds\RedToolClilck6");
            }
            audioRedToolClick.Play();

            // Kept after the drag ends. The level-end branch of Update reads it to decide whether
            // leftover tools must be cleared and scored.
            currentToolCount = draggedToolCount;
            switch (Profile.Instance.HelpStage)
            {
                case 1:
                    HelpObjects[0].SetActive(false);
                    break;
                case 3:
                    HelpObjects[1].SetActive(false);
                    break;
                case 5:
                    {
                        HelpObjects[1].SetActive(false);
                        break;
                    }
            }

            timerObject.ShowRatio(draggedToolCount);
            timerObject.ShowTimer(() =>
            {
                timerObject.HideTimer();
                // Item1 of the returned tuple gives the position where the explosion is played.
                var position = dragManager.DestroyItems().Item1;
                Explosion.transform.position = position;
                Explosion.GetComponent<ParticleSystem>().Play();

                audioTimeIsUp.Stop();
                timeIsUp = false;

                if (helpMode)
                {
                    dragManager.ResetObjects();
                }
                else
                {
                    LoseLife();
                }
            }, () =>
            {
                // timeIsUp lets repeated calls of this callback start the sound only once.
                // Timeout, end of drag and ToolCollideOperation's timer hide each clear or stop
                // it.
                if (!timeIsUp)
                {
                    audioTimeIsUp.Play();
                    timeIsUp = true;
                }

            }, 6);
        });

        dragManager.CheckEndDragging(() =>
        {
            audioToolThrowUp.Play();
            timerObject.HideTimer();

            audioTimeIsUp.Stop();
            timeIsUp = false;
        });

    }
    /// <summary>
    /// Groups of three levels share a background, e.g. level 7 loads Background2. Levels outside
    /// these groups keep the sprite the scene already has.
    /// </summary>
    private void SetBackground(int currentLevel)
    {
        if (currentLevel == 2 || currentLevel == 3 || currentLevel == 4)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background1")); }
        if (currentLevel == 6 || currentLevel == 7 || currentLevel == 8)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background2")); }
        if (currentLevel == 10 || currentLevel == 11 || currentLevel == 12)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background3")); }
        if (currentLevel == 14 || currentLevel == 15 || currentLevel == 16)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background4")); }
        if (currentLevel == 18 || currentLevel == 19 || currentLevel == 20)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background5")); }
        if (currentLevel == 22 || currentLevel == 23 || currentLevel == 24)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background6")); }
        if (currentLevel == 26 || currentLevel == 27 || currentLevel == 28)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background7")); }
        if (currentLevel == 30 || currentLevel == 31 || currentLevel == 32)
        { background.sprite = Resources.Load<Sprite>(string.Format(@"PackAssets\Pack1\Background5")); }
    }

    void Update()
    {
        // Once the last total life is spent, the level is frozen here. Each frame it asks
        // LifeLimit whether the lock still runs, and returns to level select when it has ended.
        if (lifeLimit)
        {
            if (!LifeLimit.Instance.GetLifeLimitStatus())
            {
                SceneManager.LoadScene("SelectLevel");
            }
            return;
        }
        CheckPauseGame();
        if (helpMode)
        {
            if (Input.GetMouseButton(0))
            {
                // A zero-length raycast at the touched world point, on layer mask 1, finds the
                // collider under the pointer.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, 1);
                if (hit.collider!=null)
                { 
                // Pressing Continue at the end of the tutorial disables restart and shows the
                // normal end-of-level panel.
                if (hit.collider.name == "ContinueButton")
                {
                    canRestart = false;
                    HelpResultLevel.SetActive(false);
                    FinishLevelMessage();
                }
                }
            }
        }


        // Once all map entries have spawned, nothing more spawns. The result waits until every
        // character has left and removed itself from lstCharacter through its Run callback.
        if (levelFinished)
        {
            if (!showResultDialog && lstCharacter.Count == 0)
            {
                showResultDialog = true;
                // currentToolCount is never reset, so after any drag this branch runs. It clears
                // dragged items and scores every tool still tagged MasterTool as one hit at the
                // last tool's position, e.g. 3 leftover tools add 9 points.
                if (currentToolCount > 0)
                {
                    Invoke("FinishLevelMessage", 2f);
                    dragManager.DestroyItems();

                    var greenTools = GameObject.FindGameObjectsWithTag("MasterTool").ToList();

                    var count = greenTools.Count;
                    var toolPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    foreach (var tool in greenTools)
                    {
                        toolPosition = tool.transform.position;
                        Destroy(tool);
                    }

                    // The count check means toolPosition always comes from a destroyed tool here,
                    // never from the mouse point it was seeded with.
                    if (count != 0)
                    {

                        ToolCollideOperation(toolPosition, count);
                    }
                }
                else
                {
                    Invoke("FinishLevelMessage", 0.5f);

                }
            }
            return;
        }


        if (StartLevel)
        {
            if (helpMode)
            {
                var lastIndex = lstCharacter.Count - 1;
                var currentCharacter = lstCharacter[lastIndex];
                // new Vector3(0, Screen.width / 2).x is 0, so this tests whether the newest
                // character has crossed world x = 0. There the character is stopped, its tools
                // become draggable and the help hint for the current stage is shown.
                if (!showHelp && currentCharacter.transform.position.x > new Vector3(0, Screen.width / 2).x)
                {
                    showHelp = true;
                    currentCharacter.StopCharacterStatus(true);
                    currentCharacter.DoToolsDragable();

                    switch (Profile.Instance.HelpStage)
                    {
                        case 0:
                            HelpObjects[0].SetActive(true);
                            break;

                        case 2:
                            HelpObjects[1].SetActive(true);
                            break;

                        case 4:
                            HelpObjects[1].SetActive(true);
                            break;
                    }
                    // Paired with the increment at spawn time, each tutorial character moves
                    // HelpStage by two: one when its hint appears, one when the next character
                    // spawns.
                    Profile.Instance.HelpStage++;
                }
            }
            if (bonosTime)
            {
                // Bonus time runs on scaled frame time. When it runs out, the glass goes back to
                // normal, characters go back to speed 1 and the next spawn waits 5 seconds.
                bonosTimer += Time.deltaTime;
                if (bonosTimer >= bonosTotalTime)
                {
                    bonosTime = false;
                    bonosTimer = 0;
                    Time.timeScale = 1;
                    nextGenerate = 5;
                    ResetGlassParent(true);
                    foreach (var item in lstCharacter)
                    {
                        if (item != null)
                        {
                            item.ResetCharacterSpeed(1);
                        }

                    }
                }
            }

            mainTimer += Time.deltaTime;
            // nextGenerate is the wait in seconds before the next map entry. Each character entry
            // sets it from the map, a bonus entry sets 4, and catching a bonus sets 1 until the
            // next spawn replaces it.
            if (mainTimer > nextGenerate)
            {

                if (helpMode)
                {
                    Profile.Instance.HelpStage++;
                    showHelp = false;
                    AddCharacter();
                }
                else
                {
                    // Bonus entries count toward totalEnemy too, so the level ends only after
                    // every entry, character or bonus, has spawned.
                    if (enemyCounter >= totalEnemy)
                    {
                        levelFinished = true;
                        return;
                    }
                    AddCharacter();
                }
                mainTimer = 0;
            }
        }
    }

    private void ToolCollideOperation(Vector3 position, int toolCount)
    {
        timerObject.HideTimer();
        Explosion.transform.position = position;
        Explosion.GetComponent<ParticleSystem>().Play();
        audioToolCollide.Play();

        // The score grows with the square of the tool count, so a 3-tool hit gives 9 points and a
        // 1-tool hit gives 1.
        levelScore += toolCount * toolCount;
        scorePanel.SetScore(levelScore);

        // The best score is saved as soon as it is passed. highScore keeps the value from the
        // start of the level, and FinishLevelMessage compares against it to decide the coin
        // reward.
        if (levelScore > highScore)
        {
            Profile.Instance.SetLevelScore(currentLevel, levelScore);
        }

    }
    /// <summary>
    /// Cleared when the last total life is spent or when the tutorial's Continue is pressed, so the
    /// Main scene is not reloaded then.
    /// </summary>
    private bool canRestart = true;
    public void RestartGame()
    {
        if (canRestart)
        {
            SceneManager.LoadScene("Main");
        }
    }

    private void PlayMainMusic()
    {
        audioMainMusic.Play();
    }
    private bool stop;
    private bool checkResume;
    /// <summary>
    /// Stops characters and bonuses once when Profile.Instance.Pause turns on. stop keeps the stop
    /// from repeating each frame, and checkResume makes the resume run once when the pause ends.
    /// </summary>
    private void CheckPauseGame()
    {
        if (Profile.Instance.Pause)
        {
            if (!stop)
                StopCharacters(true);
            stop = true;
            checkResume = true;
            return;
        }

        if (checkResume)
        {
            StopCharacters(false);
            stop = false;
            checkResume = false;
        }



    }
    /// <summary>
    /// Timed tutorial chain started by the stage-3 collision. Stages 4, 5 and 6 each show the next
    /// hint and call this again after 8, 8 and 14 seconds. Stage 7 hides the hints, saves the level
    /// and shows HelpResultLevel.
    /// </summary>
    private void ShowHelpStep()
    {
        if (Profile.Instance.HelpStage == 4)
        {
            HelpObjects[2].SetActive(true);
            Profile.Instance.HelpStage++;
            Invoke("ShowHelpStep", 8);
            return;
        }
        if (Profile.Instance.HelpStage == 5)
        {
            HelpObjects[2].SetActive(false);
            HelpObjects[3].SetActive(true);
            Profile.Instance.HelpStage++;
            Invoke("ShowHelpStep", 8);
            return;
        }
        if (Profile.Instance.HelpStage == 6)
        {
            HelpObjects[3].SetActive(false);
            HelpObjects[4].SetActive(true);
            Profile.Instance.HelpStage++;
            Invoke("ShowHelpStep", 14);
            return;
        }
        if (Profile.Instance.HelpStage == 7)
        {
            HelpObjects[2].SetActive(false);
            HelpObjects[3].SetActive(false);
            HelpObjects[4].SetActive(false);
            Profile.Instance.SetCurrentLevel(1);
            HelpResultLevel.SetActive(true);
            Profile.Instance.HelpStage++;
        }

    }

    /// <summary>
    /// Turns off the three bonus patterns, and turns on the normal one only when asked.
    /// </summary>
    private void ResetGlassParent(bool showNormalMode)
    {
        GlassPatternAllRed.SetActive(false);
        GlassPatternAllGreen.SetActive(false);
        GlassPatternSlowmotion.SetActive(false);
        if (showNormalMode)
        {
            GlassPatternNormal.SetActive(true);
        }
    }
    private void FinishLevelMessage()
    {
        // highScore is the best score from before this level started, so beating it pays 1000
        // coins plus coinPercent. Otherwise no coins are paid and the old best is shown.
        if (levelScore > highScore)
        {
            endLevelPanel.txtScore.text = levelScore.ToString();
            endLevelPanel.txtHighScore.text = levelScore.ToString();
            var coin = 1000 + coinPercent;
            endLevelPanel.txtCoin.text = coin.ToString();
            flyCoin.ShowUpCoinFly();
            coinPanel.AddCoinAnimation(coin);
        }
        else
        {
            endLevelPanel.txtHighScore.text = highScore.ToString();
            endLevelPanel.txtScore.text = levelScore.ToString();
            endLevelPanel.txtCoin.text = "0";
        }
        endLevelPanel.gameObject.SetActive(true);

    }
    private void GameOverLevelMessage()
    {
        resultLevelPanel.txtScore.text = levelScore.ToString();
        resultLevelPanel.txtCoin.text = "0";
        // The alert image is picked by the lives left, e.g. Heartx2 for two.
        imgLifeAlert.sprite = Resources.Load<Sprite>(string.Format(@"Result\Heartx{0}", totalLife));
        // With no total lives left, restart is shown as unavailable, the lock is started with a
        // length set by the guard, and lifeLimit makes Update poll the lock until it expires.
        if (totalLife == 0)
        {
            canRestart = false;
            btnRestart.sprite = Resources.Load<Sprite>(@"Result\btnRestartFalse");
            LifeLimit.Instance.SetStartTime(currentGuard);
            lifeLimit = true;
            resultLevelPanel.gameObject.SetActive(true);
            return;
        }

        resultLevelPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Spending 1000 coins clears the characters on screen and restarts spawning with one life. The
    /// lock and totalLife go back to 3. enemyCounter is kept, so spawning resumes from the next map
    /// entry rather than from the start.
    /// </summary>
    public void GetCoinToContinue()
    {
        if (coinPanel.GetCoin() >= 1000)
        {
            coinPanel.DecCoinAnimation(1000);
            resultLevelPanel.gameObject.SetActive(false);
            foreach (var item in lstCharacter)
            {
                Destroy(item.gameObject);
            }
            lstCharacter.Clear();
            StartLevel = true;
            levelFinished = false;
            life++;
            imgLife[0].sprite = Resources.Load<Sprite>(@"Main/Heart");
            lifeLimit=false;
            LifeLimit.Instance.RemoveLifeLimit();
            totalLife = 3;
            Profile.Instance.SetTotalLife(3);
        }
        else
        {
            coinPanel.BuyCoinPanelShow();
        }

    }

    public void ContinueGame()
    {
        Profile.Instance.SetLevelStatus(currentLevel + 1, true);
        Profile.Instance.HelpMode = false;
        SceneManager.LoadScene("SelectLevel");
    }

    private List<Character> lstCharacter = new List<Character>();
    List<string> lstLevelCharactersInfo = new List<string>();
    private int enemyCounter;
    private int totalEnemy;
    private bool levelFinished;
    /// <summary>
    /// Spawns map entry enemyCounter. An entry with no '-' is a bonus, and its second character
    /// picks the type. Otherwise it is five '-' fields: type, green tools, red tools, speed, next
    /// wait. For example "1-A,B-C-0.05-3" gives type 1, greens A and B, red C, speed 0.05, and a 3
    /// second wait.
    /// </summary>
    private void AddCharacter()
    {
        var characterInfo = lstLevelCharactersInfo[enemyCounter].Split('-').ToList();

        if (characterInfo.Count == 1)
        {
            nextGenerate = 4;
            var bonosAddress = string.Format(@"Characters/Pack{0}/Bonos/Bonos", pack);
            string bonosType = characterInfo[0].Substring(1, 1);
            Bonos bonosPrefab = Resources.Load<Bonos>(bonosAddress);
            var startPoint = new Vector3(-15, 1.2f, 10);
            Bonos clonedBonos = Instantiate(bonosPrefab, startPoint, transform.rotation);
            lstBonos.Add(clonedBonos);
            
            // An unknown bonus letter leaves the currently active bonus type in place.
            BonosTypes clonedBonosType = bonos;
            switch (bonosType)
            {
                case "R":
                    clonedBonosType = BonosTypes.AllRed;
                    break;
                case "S":
                    clonedBonosType = BonosTypes.Slowmotion;
                    break;
                case "L":
                    clonedBonosType = BonosTypes.AddLife;
                    break;
                case "G":
                    clonedBonosType = BonosTypes.AllGreen;
                    break;
            }
            clonedBonos.Exit(() =>
            {
              lstBonos.Remove(clonedBonos);
            });
            // Catching it makes this bonus's type the active one, which new characters then read.
            clonedBonos.Run(() =>
            {
                bonos = clonedBonosType;
                bonosTime = true;
                BonosFlash.gameObject.SetActive(true);
                Invoke("ResetBonosFlash", 0.5f);
                ChangeGlassParent(bonos);
                nextGenerate = 1;
                bonosTimer = 0;
                switch (bonos)
                {
                    case BonosTypes.AllRed:

                        bonosTotalTime = 25;
                        break;
                    case BonosTypes.AllGreen:

                        bonosTotalTime = 8f;
                        break;
                    case BonosTypes.Slowmotion:

                        bonosTotalTime = 20;
                        break;
                    case BonosTypes.AddLife:
                        // So short that the next Update's frame time ends the bonus, after the
                        // extra life is granted.
                        bonosTotalTime = 0.0005f;
                        // The heart at index life is restored before the count goes up, e.g. life
                        // 2 restores imgLife[2] and becomes 3. At 4 nothing changes.
                        if (life < 4)
                        {
                            imgLife[life].sprite = Resources.Load<Sprite>(@"Main/Heart");
                            life += 1;
                        }
                        break;
                }


            }, clonedBonosType, speed);
        }
        else
        {
            var ctype = characterInfo[0];
            List<string> greenTools = characterInfo[1].Split(',').ToList();
            List<string> redTools = characterInfo[2].Split(',').ToList();
            // The map's numbers use a decimal point whatever the device's region.
            speed = float.Parse(characterInfo[3], CultureInfo.InvariantCulture);
            nextGenerate = float.Parse(characterInfo[4], CultureInfo.InvariantCulture);
            float motionSpeed = 1;
            // While a bonus runs it changes each new character. AllRed makes all its tools red,
            // AllGreen makes all green, and Slowmotion replaces the map speed with 0.03 and halves
            // motion.
            if (bonosTime)
            {
                switch (bonos)
                {
                    case BonosTypes.AllRed:
                        redTools.AddRange(greenTools);
                        greenTools.Clear();
                        break;
                    case BonosTypes.AllGreen:
                        greenTools.AddRange(redTools);
                        redTools.Clear();
                        break;
                    case BonosTypes.Slowmotion:
                        motionSpeed = 0.5f;
                        speed = 0.03f;
                        break;
                    case BonosTypes.AddLife:
                        bonosTotalTime = 0.0005f;
                        break;
                }
            }
            //from 1 to 5
            int rnd = UnityEngine.Random.Range(0, 6);
            if (rnd == 6)
            {
                rnd = 5;
            }
            if (rnd == 0)
            {
                rnd = 1;
            }
            // Picks one of the pack's character prefabs by number. Range(0, 6) returns 0 to 5, and
            // 0 is moved to 1.
            var cAddress = string.Format(@"Characters/Pack{0}/{1}/Character{1}", pack, rnd);
            Character characterPrefab = Resources.Load<Character>(cAddress);
            var startPoint = new Vector3(-15, 0, 10);
            Character clonedCharacter = Instantiate(characterPrefab, startPoint, transform.rotation);
            lstCharacter.Add(clonedCharacter);

            clonedCharacter.ShowRedTools(redTools);
            clonedCharacter.ShowGreenTools(greenTools);

            Character.Mode mode = Character.Mode.Type1;
            switch (ctype)
            {
                case "1":
                    mode = Character.Mode.Type1;
                    break;
                case "2":
                    mode = Character.Mode.Type2;
                    break;
                case "3":
                    mode = Character.Mode.Type3;
                    break;
            }

            // The Run callback removes the character from lstCharacter when it finishes. The
            // level-end check in Update waits for that.
            clonedCharacter.Run(() =>
              {
                  lstCharacter.Remove(clonedCharacter);
              }, mode, speed, motionSpeed);

            // A red tool getting through costs a life, in addition to red hits reported through
            // the drag manager.
            clonedCharacter.CheckRedToolsCollide(() =>
            {
                LoseLife();
            });


        }
        // Counts bonus entries as well as characters, keeping the index in step with
        // lstLevelCharactersInfo.
        enemyCounter++;
    }

    private void ResetLoseFlash()
    {
        LoseFlash.gameObject.SetActive(false);
    }

    private void ResetBonosFlash()
    {
        BonosFlash.gameObject.SetActive(false);
    }
    private void LoseLife()
    {
        // Two red tools can pass in one frame: once the last life is gone, the second costs nothing.
        if (life == 0)
            return;
        // The heart at the new life index is greyed out, so with 4 lives the first loss marks
        // imgLife[3].
        life--;
        audioLifeLost.Play();
        imgLife[life].sprite = Resources.Load<Sprite>(@"Main/HeartLoose");

        LoseFlash.gameObject.SetActive(true);
        Invoke("ResetLoseFlash", 0.5f);

        // The last life in the level stops play, spends one total life in the profile and shows
        // the result panel after 2 seconds.
        if (life == 0)
        {
            StopCharacters(true);
            dragManager.DestroyItems();

            timerObject.HideTimer();
            StartLevel = false;
            totalLife--;
            Profile.Instance.SetTotalLife(totalLife);
            Invoke("GameOverLevelMessage", 2f);
        }
    }

    private void StopCharacters(bool status)
    {
        foreach (var item in lstCharacter)
        {
            if (item != null)
            {
                item.StopCharacterStatus(status);
            }
        }
        foreach (var item in lstBonos)
        {
            if (item != null)
            {
                // Bonuses receive the negated flag, so stopping passes false and resuming passes
                // true.
                item.StopBonos(!status);
            }
        }
    }
    private float speed;
    private float nextGenerate;
    private BonosTypes bonos;

    private List<Bonos> lstBonos = new List<Bonos>();
    private bool CheckGlassIsActive(BonosTypes bonos)
    {
        switch (bonosMode)
        {
            case BonosTypes.AllRed:
                if (GlassPatternAllRed.activeSelf)
                {
                    return true;
                }
                break;

            case BonosTypes.AllGreen:
                if (GlassPatternAllGreen.activeSelf)
                {
                    return true;
                }
                break;

            case BonosTypes.Slowmotion:
                if (GlassPatternSlowmotion.activeSelf)
                {
                    return true;
                }
                break;

            case BonosTypes.AddLife:
                if (GlassPatternNormal.activeSelf)
                {
                    return true;
                }
                break;

        }

        return false;
    }

    /// <summary>
    /// Shows the glass pattern that matches the caught bonus and hides the others. AddLife keeps
    /// the normal pattern.
    /// </summary>
    private void ChangeGlassParent(BonosTypes bonosMode)
    {
        switch (bonosMode)
        {
            case BonosTypes.AllRed:
                GlassPatternAllGreen.SetActive(false);
                GlassPatternNormal.SetActive(false);
                GlassPatternSlowmotion.SetActive(false);
                GlassPatternAllRed.SetActive(true);
                break;

            case BonosTypes.AllGreen:
                GlassPatternAllGreen.SetActive(true);
                GlassPatternNormal.SetActive(false);
                GlassPatternSlowmotion.SetActive(false);
                GlassPatternAllRed.SetActive(false);
                break;

            case BonosTypes.Slowmotion:
                GlassPatternAllGreen.SetActive(false);
                GlassPatternNormal.SetActive(false);
                GlassPatternSlowmotion.SetActive(true);
                GlassPatternAllRed.SetActive(false);
                break;

            case BonosTypes.AddLife:
                GlassPatternAllGreen.SetActive(false);
                GlassPatternNormal.SetActive(true);
                GlassPatternSlowmotion.SetActive(false);
                GlassPatternAllRed.SetActive(false);
                break;

        }
    }

    /// <summary>
    /// Reads the currentLevel field; the only call passes that same value. The lazy pattern takes
    /// the text inside each pair of parentheses in order, so "(a)(b)" gives entries "a" and "b".
    /// </summary>
    private void LoadLevelMap(int levelIndex)
    {
        lstLevelCharactersInfo.Clear();
        var allText = Map.GetLevel(currentLevel);

        string pattern = @"\((.*?)\)";

        foreach (Match match in Regex.Matches(allText, pattern))
        {
            lstLevelCharactersInfo.Add(match.Groups[1].ToString());
        }
        totalEnemy = lstLevelCharactersInfo.Count;
    }

    public void Return()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevel");
    }
}
