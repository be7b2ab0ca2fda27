/*
 * Holds game-wide state in static fields shared by every scene: store and build flags, input and
 * pause flags, links to managers that register themselves at startup, the sound cache and
 * per-level progress. The helper methods read LState to total stars, clear state and score for the
 * current page or all levels. LoadScene fades the screen and loads a scene, refusing to start
 * while another load is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Globals
{
    public enum AndroidMarketType
    {
        GooglePlay = 0,
        AmazonStore = 1,
        SamsungApps = 2,
        None = 3,
        TapJoy = 4
    }

    public static AndroidMarketType AndroidMarket = AndroidMarketType.TapJoy; 
    
    public static bool HDversion = false;
    public static bool EnableAdMob = true;
    /// <summary>
    /// StarsCount and CheckIsPageClear use this with LevelsPage to pick the page's slice of LState.
    /// </summary>
    public static int LevelsPerPage = 20;
    public static int LevelsPage = 1;
    public static int CurrentLevel = 1;

    public static bool TapJoyConnected = false;
    public static bool TapJoyDisplayAdWork = false;
   
    public enum Sounds {
        Baloon = 0,
        Batut,
        Bells,
        BonusControl,
        BonusControlActivate,
        BonusMagnet,
        BonusGlue,
        BonusScore,
        BonusTime,
        BoxClick1,
        BoxClick2,
        BoxClick3,
        BoxClick4,
        BoxClick5,
        BoxClick6,
        BoxClick7,
        BoxClick8,
        BoxClick9,
        BoxClick10,
        BoxClick11,
        BoxClick12,
        BoxClick13,
        Click,
        ClickGlass,
        Conveyor,
        ConveyorStart,
        ConveyorBack,
        ConveyorButton,
        LevelCleared,
        LevelFailed,
        LevelFinished,
        OnGround,
        StarBlow,
        StarPickup,
        Teleport,
        TNT,
        Touch1,
        Touch2,
        Touch3,
        Touch4,
        Touch5,
        Touch6,
        Touch7,
        Touch8,
        UseHint
    }

    public enum Episode {
        first = 0,
        second,
        third,
    }

    public enum Language {
        eng = 0,
        rus,
        chn,
        ger,
        frn,
        itl,
        kor,
        spn,
        jpn,
    }


    public static GameObject PickedObject;
    public static bool MBL;
    public static bool MBLdrag;
    public static Vector3 MouseSpeed;
    public static Vector3 PickPoint;
    public static bool ClickEvent;
    public static bool Pause;
    public static bool StoreOpened;
    public static bool FinishOpened;
    public static bool NeedStarsOpened;

    public static MusicManager MusicManager;
    public static SoundManager SoundM;

    public static FlurryController FlurryC;

    public static FacebookLogic FacebookC;
    public static AdMobController AdMobC;

    public static bool AdMobShowed;
    public static bool LevelLoading;

    public static bool LevelsStateLoaded;
    public static bool DisableGamePlay = false;
    public static int BonusCounter = 0;

    public static int CountStarFB;

    //Levels
    public static int MaxLevels = 180;
    /// <summary>
    /// The array starts with null entries; every index a page or total method reads must be filled
    /// with a LevelState first, or those loops throw.
    /// </summary>
    public static LevelState[] LState = new LevelState[MaxLevels];
    public static Dictionary<string, int> LevelsState = new Dictionary<string, int>();

    public static bool IsSantaOnShelf;
    //Sounds Cache
    public static Dictionary<Sounds, AudioClip> SoundsLib = new Dictionary<Sounds, AudioClip>();
    public static bool SoundsLoaded;

    public static string GetSpriteName(tk2dAnimatedSprite Sprite)
    {
        return Sprite.Collection.spriteDefinitions[Sprite.spriteId].name;
    }

    /// <summary>
    /// Shares the PlayerPrefs key with FacebookLogic.AddStar, so both update the same stored total.
    /// </summary>
    public static void AddStar(int count)
    {
        CountStarFB += count;
        PlayerPrefs.SetInt("CountStarFB", CountStarFB);
    }

    /// <summary>
    /// Searches depth first with the node itself checked before its children, returning the first
    /// match by name or null when the subtree has none.
    /// </summary>
    public static GameObject Traverse(GameObject obj, string childName)
    {
        if (obj.name.Equals(childName))
            return obj;

        foreach (Transform child in obj.transform)
        {
            GameObject ret = Traverse(child.gameObject, childName);
            if (ret != null)
                return ret;
        }
        return null;
    }

    /// <summary>
    /// The LevelLoading flag stops a second call from starting a load while one is pending; the
    /// fade begins before the delay so the screen darkens during the wait.
    /// </summary>
    static public IEnumerator LoadScene(string sceneName, float delay, bool useAsync)
    {
        if (LevelLoading)
            yield break;

        LevelLoading = true;
        Debug.Log("Load scene name: " + sceneName);
        CameraFade.StartAlphaFade(Settings.FadeColor, false, Settings.FadeDuration, Settings.FadeDelay);
        // Unloads unused assets before the new scene loads so the old scene's leftovers do not add
        // to memory during loading.
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(delay);
        
        if (useAsync)
        {
            Application.LoadLevelAsync(sceneName);
        }
        else
        {
            Application.LoadLevel(sceneName);
        }        
    }

    public static int StarsCount()
    {
        int ret = 0;

        // Page numbers start at 1: with LevelsPage 2 and LevelsPerPage 20 this sums indexes 20 to
        // 39.
        for (int i = (LevelsPage - 1) * LevelsPerPage; i < LevelsPage * LevelsPerPage; i++)
            ret += LState[i].Stars;

        return ret;     
    }

    /// <summary>
    /// Returns true only when every level on the current page is cleared; an uncleared level ends
    /// the check early.
    /// </summary>
    public static bool CheckIsPageClear()
    {
        for (int i = (LevelsPage - 1) * LevelsPerPage; i < LevelsPage * LevelsPerPage; i++)
        {
            if (!LState[i].Cleared)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Scores of uncleared levels are skipped, so only finished levels count toward the total.
    /// </summary>
    public static int TotalScoreCount()
    {
        int ret = 0;

        for (int i = 0; i < MaxLevels; i++)
        {
            if(LState[i].Cleared)
                ret += LState[i].Score;
        }

        return ret;
    }
}
