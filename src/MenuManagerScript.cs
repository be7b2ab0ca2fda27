/*
 * Sets up the menu and level-select scenes and handles their buttons. Start hides the AdMob
 * banner, creates the RateMe, Flurry and music objects when no tagged copy exists, and sizes the
 * TapJoy banner. The first time in a run it loads saved progress and purchases into Globals and
 * Settings through LoadGame and LoadStore. It then reads Globals.LState for the current page to
 * light decorations, pick arrows and fill the star and score labels. The navigation methods change
 * Globals.LevelsPage or Globals.CurrentLevel and start Globals.LoadScene, and NextLevels and
 * BackLevels do nothing while Globals.LevelLoading is set.
 */
using System;
using UnityEngine;
using System.Collections;

public class MenuManagerScript : MonoBehaviour
{
    public AudioClip MenuMusic;
    public GameObject MusicManager;
    public GameObject Store;
    public GameObject ArrowLeftMenu;
    public GameObject ArrowLeftBack;
    public GameObject ArrowRightNext;
    public GameObject ArrowRightBox;
    public GameObject StarsToNextLevel;
    public GameObject TotalStars;
    public GameObject WindowNeedStars;
    public tk2dTextMesh TotalScore;
    public GameObject RateMe;
    public GameObject Flurry;
    public tk2dSprite FacebookSpr;
    public tk2dTextMesh StarsFromFriends;
    public GameObject TapJoyController;
    public GameObject TapJoyPluginPrefab;
    /// <summary>
    /// The object tagged "Music" if one exists, otherwise the copy of MusicManager that Start
    /// creates.
    /// </summary>
    private GameObject _musManager;
    /// <summary>
    /// Delay passed to Globals.LoadScene by Menu, Play and Credits, while Level uses
    /// _levelLoadingDelay and the page arrows pass 0.
    /// </summary>
    private float _loadingDelay = 0.5f;
    private float _levelLoadingDelay = 0.5f;

 

    private void Start()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = 100;

        // The banner is hidden here only when AdMob is enabled and its controller exists.
        if (Globals.EnableAdMob && Globals.AdMobC != null)
        {
            Globals.AdMobC.HideAdMob();
            Debug.Log("C#  Hide Ad mob");
        }

        // The tag lookup stops a second copy from being made each time a menu scene opens, since
        // RateMe.Start keeps its object alive across scene loads.
        if (GameObject.FindGameObjectWithTag("RateMe") == null && RateMe != null)
        {
            GameObject gm = Instantiate(RateMe, Vector3.zero, Quaternion.identity) as GameObject;
            gm.name = "RateMe";
        }


        if (GameObject.FindGameObjectWithTag("Flurry") == null && Flurry != null)
        {
            Instantiate(Flurry, Vector3.zero, Quaternion.identity);
        }


        // A TapJoy banner is placed only when TapJoy is connected, is the selected market and
        // AdMob is off.
        if (Globals.TapJoyConnected && Globals.AndroidMarket == Globals.AndroidMarketType.TapJoy && !Globals.EnableAdMob)
        {
            // For example, 1280x800 sums to 2080 and gets the 768x90 banner, while 960x640 sums to
            // 1600 and gets the 320x50 one.
            if (Screen.width + Screen.height >= 2000)
            {
                TapjoyPlugin.SetDisplayAdSize(TapjoyDisplayAdSize.SIZE_768X90);
                TapjoyPlugin.MoveDisplayAd(0, 0);
            }
            else
            {
                TapjoyPlugin.SetDisplayAdSize(TapjoyDisplayAdSize.SIZE_320X50);
                TapjoyPlugin.MoveDisplayAd(0, 0);
            }
        }

        if (Globals.FlurryC != null)
            Globals.FlurryC.SendEvent("OpenScene", Application.loadedLevelName, "1");


        // PlayerScript.BonusClock sets the time scale to 0.95 and resets it only after its wait
        // ends, so normal speed is restored here.
        Time.timeScale = 1f;

        _musManager = GameObject.FindGameObjectWithTag("Music");
        if (_musManager == null)
        {
            // These fields can be set after Instantiate because Unity runs MusicManager.Start
            // later, so Start sees the menu track and IsMenu and keeps the object across scenes.
            _musManager = (GameObject)Instantiate(MusicManager, Vector3.zero, Quaternion.identity);
            _musManager.GetComponent<MusicManager>().MusicTrack = MenuMusic;
            _musManager.GetComponent<MusicManager>().IsMenu = true;
        }

        // Clearing this flag lets NextLevels and BackLevels act again in the new scene.
        Globals.LevelLoading = false;
        Screen.sleepTimeout = 120;
        CameraFade.StartAlphaFade(Settings.FadeColor, true, Settings.FadeDuration, Settings.FadeDelay);

	
        // LoadGame sets Globals.LevelsStateLoaded, so saved state is read only on the first menu
        // visit of a run, and it must run before the page loop below reads LState.
        if (!Globals.LevelsStateLoaded)
        {
            LoadGame();
        }


        // если на текущей странице все уровни пройдены то зажигаем елку звездой
        bool allClear = true;
        // Page p covers indices (p-1)*LevelsPerPage up to p*LevelsPerPage-1; with 20 per
        // page, page 2 checks levels 20 to 39. LState must hold at least
        // LevelsPage*LevelsPerPage entries.
        for (int i = (Globals.LevelsPage - 1) * Globals.LevelsPerPage; i < Globals.LevelsPage * Globals.LevelsPerPage; i++)
        {
            if (!Globals.LState[i].Cleared)
            {
                allClear = false;
                break;
            }
        }
        // Only a page whose levels are all cleared turns the sprites named TreeStar and Garland
        // white, and a single uncleared level ends the scan early.
        if (allClear)
        {
            GameObject treeStar = GameObject.Find("TreeStar");
            GameObject garland = GameObject.Find("Garland");
            if (treeStar != null)
                treeStar.GetComponent<tk2dSprite>().color = Color.white;
            if (garland != null)
                garland.GetComponent<tk2dSprite>().color = Color.white;
        }

        // стрелки влево\вправо

        if (ArrowLeftBack != null && ArrowLeftMenu != null && ArrowRightNext != null)
        {
            // Page 1 shows ArrowLeftMenu instead of ArrowLeftBack, and every other page does the
            // reverse.
            if (Globals.LevelsPage == 1)
            {
                ArrowLeftBack.SetActive(false);
                ArrowLeftMenu.SetActive(true);
            }
            else
            {
                ArrowLeftBack.SetActive(true);
                ArrowLeftMenu.SetActive(false);
            }
            
            // проверка на открытие новой страницы
            int  starCount = Globals.StarsCount();
            Debug.Log("Stars on this page: " + starCount);
            if (TotalStars != null)
            {
                tk2dTextMesh ltm = TotalStars.GetComponentInChildren<tk2dTextMesh>();
				ltm.text = starCount.ToString()+"/60";
                ltm.Commit();

                // StarsFromFriends has no null check of its own, so it must be assigned whenever
                // TotalStars is.
                StarsFromFriends.text = Globals.CountStarFB.ToString();
                StarsFromFriends.Commit();
			}
            if (StarsToNextLevel != null)
            {
                tk2dTextMesh ltm = StarsToNextLevel.GetComponentInChildren<tk2dTextMesh>();
                // Shows progress toward the page lock, for example "42/45" when 42 stars are
                // counted and StarsToNextLevels is 45.
                ltm.text = starCount.ToString() + "/" + Settings.StarsToNextLevels.ToString();
                ltm.Commit();
                
            }
            // TotalScore is written without a null check whenever the three arrow objects are set.
            TotalScore.text = "All score  " + Globals.TotalScoreCount().ToString();
            TotalScore.Commit();

            // At StarsToNextLevels or more the counter and arrow box go, as NextLevels lets the
            // player through at that count.
            if (starCount >= Settings.StarsToNextLevels)
            {
                // StarsToNextLevel is used here without the null check made above, so it must be
                // assigned whenever the star count reaches StarsToNextLevels.
                StarsToNextLevel.SetActive(false);
                if (ArrowRightBox != null)
                {
                    ArrowRightBox.SetActive(false);
                }
            }
        }

        // The Store is hidden after a short delay instead of at once; see HideStore.
        if (Store != null)
        {
            StartCoroutine(HideStore());
        }
    }


    private void Update()
    {

        // Pressing D wipes every PlayerPrefs key, including level progress, hints and purchase
        // keys, but LState in memory stays as it is until the next run, because LevelsStateLoaded
        // is already true.
        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.Log("delete all prefs");
            PlayerPrefs.DeleteAll();
        }

        // facebook button

        if (Globals.FacebookC != null)
        {
            // With a Facebook controller present, the button is fully opaque only when logged in
            // and drawn at 75% alpha otherwise, and without a controller the button is
            // deactivated.
            if (FacebookSpr != null)
            {
                if (Globals.FacebookC.IsLoggedIn)
                {
                    if (FacebookSpr != null)
                    FacebookSpr.color = Color.white;
                }
                else
                {

                    if (FacebookSpr != null)
                    {
                        FacebookSpr.color = new Color(1f, 1f, 1f, 0.75f);
                    }
                }
            }
            else
            {
                if (FacebookSpr != null)
                    FacebookSpr.color = new Color(1f, 1f, 1f, 0.75f);
            }
        }
        else
        {
            if (FacebookSpr != null && FacebookSpr.gameObject.activeSelf)
                FacebookSpr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one second, then activates the Store's first child before deactivating the Store
    /// itself. The next OpenStore therefore shows it with that child active, and the Store must
    /// have at least one child or GetChild throws.
    /// </summary>
    private IEnumerator HideStore()
    {
        yield return new WaitForSeconds(1f);
        Store.transform.GetChild(0).gameObject.SetActive(true);       
        Store.SetActive(false);
    }

    /// <summary>
    /// Initialises CryptoPrefs, then checks every frame and generates the trash again whenever it
    /// is missing, looping until the coroutine is stopped or its object is destroyed.
    /// </summary>
    IEnumerator CheckStoreValidity()
    {
        CryptoPrefs.Init();                
        while (true)
        {
            if (!CryptoPrefs.IsTrashGenerated())
            {                
                CryptoPrefs.GenerateTrash();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// CryptoPrefs is set up first, either generating trash or loading its keys, before the HD
    /// branch and LoadStore call GetValidKey. Level state is built only after that.
    /// </summary>
    void LoadGame()
    {

        // init trash

        if (!CryptoPrefs.IsInitialized)
        {
            CryptoPrefs.Init();
        }

        if (!CryptoPrefs.IsTrashGenerated())
        {
            CryptoPrefs.GenerateTrash();
        }
        else
        {
            CryptoPrefs.LoadTrashKeys();
        }


        // LoadStore checks only whether these keys exist, so the random values written here are
        // never read back.
        if (Globals.HDversion)
        {
            Settings.NoAds = true;
            Settings.Episode2 = true;
            Settings.Episode3 = true;
            PlayerPrefs.SetString(CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine.ToString()), CryptoPrefs.GetRandomKey());
            PlayerPrefs.SetString(CryptoPrefs.GetValidKey("Episode3", CryptoPrefs.MagicLine.ToString()), CryptoPrefs.GetRandomKey());
        }
		
        LoadStore();


        // default level state
        Globals.LevelsStateLoaded = true;
        // Defaults: only level 0 is open, with stars 0, score 1000 and time 0, and they are
        // overwritten for any level already saved.
        for (int i = 0; i < Globals.MaxLevels; i++)
        {
            bool open;
            if (i == 0)
                open = true;
            else
                open = false;
            Globals.LState[i] = new LevelState(i, open, 0, 1000, 0f);
        }

        // load level state
        for (int i = 0; i < Globals.MaxLevels; i++)
        {
            // Each level is stored under five keys such as "Level12Open" and "Level12Score". Only
            // the Open key decides which branch runs, and any other key that is missing reads as 0
            // from PlayerPrefs.
            if (PlayerPrefs.HasKey("Level" + i + "Open"))
            {

                if (PlayerPrefs.GetInt("Level" + i + "Open") == 1)
                    Globals.LState[i].Open = true;
                else
                    Globals.LState[i].Open = false;

                Globals.LState[i].Score = PlayerPrefs.GetInt("Level" + i + "Score");

                Globals.LState[i].Stars = PlayerPrefs.GetInt("Level" + i + "Stars");

                Globals.LState[i].TimePlay = PlayerPrefs.GetFloat("Level" + i + "Time");

                if (PlayerPrefs.GetInt("Level" + i + "Cleared") == 1)
                    Globals.LState[i].Cleared = true;
                else
                    Globals.LState[i].Cleared = false;
            }
            else
            {
                // First run writes the defaults so later visits take the saved branch. The saved
                // Score comes from the 1000 default above.
                int open;
                if (i == 0)
                    open = 1;
                else
                    open = 0;

                PlayerPrefs.SetInt("Level" + i + "Open", open);
                PlayerPrefs.SetInt("Level" + i + "Score", Globals.LState[i].Score);
                PlayerPrefs.SetInt("Level" + i + "Stars", Globals.LState[i].Stars);
                PlayerPrefs.SetFloat("Level" + i + "Time", Globals.LState[i].TimePlay);
                PlayerPrefs.SetInt("Level" + i + "Cleared", 0);

            }


        }


    }

    /// <summary>
    /// Reads hint, purchase and sound settings from PlayerPrefs into Settings. Purchase flags are
    /// detected only by the presence of CryptoPrefs keys and are never set back to false here.
    /// </summary>
    void LoadStore()
    {
        if (PlayerPrefs.HasKey("Hints"))
        {
            Settings.HintsCount = PlayerPrefs.GetInt("Hints");
        }
        else
        {
            // On first run the player starts with 10 hints, and that count is saved at once.
            PlayerPrefs.SetInt("Hints", 10);
            Settings.HintsCount = 10;
        }




        if (PlayerPrefs.HasKey(CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine.ToString())))
        {
            Settings.Episode2 = true;
        }

        if (PlayerPrefs.HasKey(CryptoPrefs.GetValidKey("Episode3", CryptoPrefs.MagicLine.ToString())))
        {
            Settings.Episode3 = true;
        }

        if (PlayerPrefs.HasKey(CryptoPrefs.GetValidKey("DoubleBonus", CryptoPrefs.MagicLine.ToString())))
        {
            Settings.DoubleBonus = true;
        }
        // NoAds is read before the OpenLevels and Premium checks so that either purchase can still
        // force it to true afterwards.
        if (PlayerPrefs.HasKey("NoAds"))
        {
            Settings.NoAds = PlayerPrefs.GetInt("NoAds") == 1 ? true : false;
        }

        if (PlayerPrefs.HasKey(CryptoPrefs.GetValidKey("OpenLevels", CryptoPrefs.MagicLine.ToString())))
        {
            Settings.OpenLevels = true;
            Settings.NoAds = true;
        }

        // Premium turns on every other unlock and NoAds, whatever the earlier checks found.
        if (PlayerPrefs.HasKey(CryptoPrefs.GetValidKey("Premium", CryptoPrefs.MagicLine.ToString())))
        {
            Settings.Premium = true;
            Settings.Episode2 = true;
            Settings.Episode3 = true;
            Settings.DoubleBonus = true;
            Settings.OpenLevels = true;
            Settings.NoAds = true;
        }

        // A missing key leaves the sound unmuted, and only a stored value of 1 mutes it.
        if (PlayerPrefs.HasKey("SfxMute"))
        {
            Settings.SfxMute = PlayerPrefs.GetInt("SfxMute") == 1 ? true : false;
        }
        else
        {
            Settings.SfxMute = false;
        }

        if (PlayerPrefs.HasKey("MusMute"))
        {
            Settings.MusicMute = PlayerPrefs.GetInt("MusMute") == 1 ? true : false;
        }
        else
        {
            Settings.MusicMute = false;
        }

    }

    /// <summary>
    /// Parses the level number, stores it in Globals.CurrentLevel and loads the scene named from
    /// it. For example "7" gives scene "Level_007", while 1234 keeps all its digits as
    /// "Level_1234". Non-numeric text makes Int32.Parse throw before anything changes.
    /// </summary>
    private void Level(string levelNum)
    {
        int num = Int32.Parse(levelNum);
        Globals.CurrentLevel = num;
        Debug.Log("load level" + levelNum);
        StartCoroutine(Globals.LoadScene("Level_" + num.ToString().PadLeft(3, '0')
            ,_levelLoadingDelay,true));
    }

    /// <summary>
    /// Starts a fade-out (false) and loads MainMenu after _loadingDelay.
    /// </summary>
    private void Menu()
    {
        CameraFade.StartAlphaFade(Settings.FadeColor, false,Settings.FadeDuration,Settings.FadeDelay);
        StartCoroutine(Globals.LoadScene("MainMenu", _loadingDelay,true));
    }

    /// <summary>
    /// Checks its gates in order and returns at the first that fails: a load in progress, the last
    /// page, an uncleared page, too few stars, then the episode locks. Only after all of them is
    /// LevelsPage raised, for example from page 1 to scene "LevelsMenuR2".
    /// </summary>
    private void NextLevels()
    {
        if (Globals.LevelLoading)
            return;

        // Stops at the last page: with 180 levels and 20 per page, page 9 cannot move forward.
        if (Globals.LevelsPage < Globals.MaxLevels / Globals.LevelsPerPage)
        {
            // check open page
            if (!Globals.CheckIsPageClear())
                return;
            

            // замок на следующую страницу по звездам
            if (Globals.StarsCount()+Globals.CountStarFB < Settings.StarsToNextLevels)
            {
                WindowNeedStars.SetActive(true);                                           
                return;
            }

            // замок на episode 2 3            
            if (Globals.LevelsPage==3 && !Settings.Episode2 && !Globals.HDversion)
            {
                OpenStore();
                return;
            }

            if (Globals.LevelsPage == 6 && !Settings.Episode3 && !Globals.HDversion)
            {
                OpenStore();
                return;
            }


            Globals.LevelsPage++;
            Debug.Log("Load Scene: LevelsMenuR" + Globals.LevelsPage.ToString());
            StartCoroutine(Globals.LoadScene("LevelsMenuR" + Globals.LevelsPage.ToString()
                , 0f, false));
        }
        
    }

    private void BackLevels()
    {
        if (Globals.LevelLoading)
            return;

        // Page 1 goes no lower, and page 2 loads "LevelsMenuR1" with no delay and no fade.
        if (Globals.LevelsPage > 1)
        {          
            Globals.LevelsPage--;
            StartCoroutine(Globals.LoadScene("LevelsMenuR" + Globals.LevelsPage.ToString()
                , 0f, false));
        }
       
    }
    

    /// <summary>
    /// Toggles the Store on and off, so a second call closes it.
    /// </summary>
    private void OpenStore()
    {       
        if (Store.activeSelf)
            Store.SetActive(false);
        else
            Store.SetActive(true);
    }

    /// <summary>
    /// Fades out and opens the level-select page stored in LevelsPage, for example "LevelsMenuR1"
    /// on page 1.
    /// </summary>
    private void Play()
    {
        CameraFade.StartAlphaFade(Settings.FadeColor, false,Settings.FadeDuration,Settings.FadeDelay);      
        StartCoroutine(Globals.LoadScene("LevelsMenuR" + Globals.LevelsPage.ToString()
            , _loadingDelay, false));
    }

    private void Credits()
    {
        StartCoroutine(Globals.LoadScene("Credits", _loadingDelay, true));
    }

    private void FBLogin()
    {
        
    }
}
