/*
 * Runs the in-level menu. Update slides MenuButtons toward a hidden or shown height and writes
 * Globals.Pause and Globals.DisableGamePlay every frame from _menuState. The private handlers
 * switch scenes, toggle sound and music, open the store or flip the menu state. The scene-change
 * handlers share _changeSceneProcess, so only one load starts per scene.
 */
using UnityEngine;

public class LevelMenuScript : MonoBehaviour {
	public Transform MenuButtons;
	public tk2dSprite PlayIcon;
	
	public tk2dSprite IconSfx;
	public tk2dSprite IconMusic;
	
	public GameObject Store;
	
	private GameMenuState _menuState;
	private LevelManager _levelManager;
	/// <summary>
	/// Set when a load starts and never cleared here, so later navigation requests in this scene
	/// are ignored.
	/// </summary>
	private bool _changeSceneProcess;
	private float _loadingDelay = 1.5f;
	private float _menuButtonsHidedPos = 35.0f;
	private float _menuButtonsShowedPos = -3.15f;
	private float _menuSlideSpeed = 5.0f;
	private float _sliderMenuDepth = -10.0f;
	public enum GameMenuState{Hided,Showed}
	
	#region Standart operators
	// Use this for initialization
	void Start () {
		_levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
	}
	
	// Update is called once per frame
	void Update () {
		// These flags are rewritten every frame, so while hidden, gameplay is re-enabled even if
		// other code disabled it.
		switch(_menuState)
		{
		case GameMenuState.Hided:
			Globals.DisableGamePlay = false;
			Globals.Pause = false;
			// The Lerp factor 5 * deltaTime closes about 8% of the remaining gap per frame at 60
			// fps.
			MenuButtons.transform.localPosition = new Vector3(MenuButtons.transform.localPosition.x,
															  Mathf.Lerp(MenuButtons.transform.localPosition.y, _menuButtonsHidedPos, _menuSlideSpeed * Time.deltaTime), 
															  _sliderMenuDepth);
			
			
			break;
		case GameMenuState.Showed:
			Globals.DisableGamePlay = true;
			 Globals.Pause = true;
			 MenuButtons.transform.localPosition = new Vector3(MenuButtons.transform.localPosition.x,
			                                                   Mathf.Lerp(MenuButtons.transform.localPosition.y, _menuButtonsShowedPos, _menuSlideSpeed * Time.deltaTime), 
			                                                   _sliderMenuDepth);
			
			break;
		}
		
	}
	
	#endregion
	
	#region GUI Events
	
	private void MainMenu()
	{
		if(_changeSceneProcess)
			return;
		
		_changeSceneProcess = true;
		CameraFade.StartAlphaFade(Settings.FadeColor, false, Settings.FadeDuration, Settings.FadeDelay);
		StartCoroutine(Globals.LoadScene("MainMenu", _loadingDelay,true));
	}
	
	
	private void OpenStore()
	{
		if(Store.activeSelf)
			Store.SetActive(false);
		else
		Store.SetActive(true);
	}
	
	/// <summary>
	/// Runs only after a win. Pages beyond 3 need Episode2 and pages beyond 6 need Episode3 unless
	/// HDversion is set, and moving to a new page needs enough stars. In each of these cases it
	/// falls back to LevelsMenu.
	/// </summary>
	private void NextLevel()
	{
		if(!_levelManager.IsWin)
		   return;
		
		
		// This is the page of the next level. For example, level 45 with 15 per page gives 45 / 15
		// + 1 = 4.
		int nextLevelPage = Globals.CurrentLevel/Globals.LevelsPerPage + 1;
		Debug.Log("next level page: " + nextLevelPage);
		Debug.Log("current level page: " + Globals.LevelsPage);
		if(nextLevelPage > 3 && Settings.Episode2 == false && Globals.HDversion == false)
		{
			LevelsMenu();
			return;
		}
		
		if(nextLevelPage > 6 && Settings.Episode3 == false && Globals.HDversion == false)
		{
			LevelsMenu();
			return;
		}
		
		
		// Moving to a new page requires enough stars on the current page. Staying on the same page does not.
		if(nextLevelPage != Globals.LevelsPage && Globals.StarsCount() < Settings.StarsToNextLevels)
		{
			LevelsMenu();
			
			return;
		}
		
		if(_changeSceneProcess)
			return;
		
		_changeSceneProcess = true;
		CameraFade.StartAlphaFade(Settings.FadeColor, false, Settings.FadeDuration, Settings.FadeDelay);
		Globals.CurrentLevel++;
		// After the increment, level 46 gives (46 - 1) / 15 + 1 = page 4 and loads "Level_046".
		Globals.LevelsPage = (Globals.CurrentLevel - 1)/Globals.LevelsPerPage + 1;
		StartCoroutine(Globals.LoadScene("Level_" + Globals.CurrentLevel.ToString().PadLeft(3, '0'), _loadingDelay, false));
	}
	
	private void LevelsMenu()
	{
		if(_changeSceneProcess)
			return;
		
		_changeSceneProcess = true;
		
	CameraFade.StartAlphaFade(Settings.FadeColor, false, Settings.FadeDuration, Settings.FadeDelay);
	// Each page has its own levels-menu scene, named with the page number appended.
	StartCoroutine(Globals.LoadScene("LevelsMenuR" + Globals.LevelsPage.ToString(), _loadingDelay, false));
	}
	
	/// <summary>
	/// Toggles the effects mute flag, shows the matching icon and saves it as 1 for muted or 0 for
	/// unmuted.
	/// </summary>
	private void SfxOffOn()
	{
		if(Settings.SfxMute)
		{
			Settings.SfxMute=false;
			IconSfx.SetSprite("MenuIconSfxHover");
			
			PlayerPrefs.SetInt("SfxMute",0);
		}
		else
		{
			Settings.SfxMute=true;
			IconSfx.SetSprite("MenuIconSfxPressed");
			
			PlayerPrefs.SetInt("SfxMute",1);
		}
	}
	
	private void MusicOffOn()
	{
		if(Settings.MusicMute)
		{
			Settings.MusicMute=false;
			IconMusic.SetSprite("MenuIconMusicHover");
			
			PlayerPrefs.SetInt("MusMute",0);
		}
		else
		{
			Settings.MusicMute=true;
			IconMusic.SetSprite("MenuIconMusicPressed");
			
			PlayerPrefs.SetInt("MusMute",1);
		}
		
		if(Globals.MusicManager != null)
		{
			// The saved flag and icon are updated first, then the running music manager is told to
			// mute.
			Globals.MusicManager.Mute();
		}
	}
	
	private void Retry()
	{
		if(_changeSceneProcess)
			return;
		
		_changeSceneProcess = true;
		Time.timeScale = 1.0f;
		// Reloads the current scene with zero delay and no fade, and restores normal time first.
		StartCoroutine(Globals.LoadScene(Application.loadedLevelName, 0.0f, false));
	}
	
	
	/// <summary>
	/// Toggles the menu state. Update then slides the buttons and sets the pause flags to match.
	/// </summary>
	private void GameMenu()
	{
		switch(_menuState)
		{
		case GameMenuState.Hided:
			_menuState = GameMenuState.Showed;
			PlayIcon.SetSprite("PlayIconHover");
			break;
			
		case GameMenuState.Showed:
			_menuState = GameMenuState.Hided;
			PlayIcon.SetSprite("MenuIconStopHover");
			break;
		}
	}
	
	public GameMenuState MenuState
	{
		get
		{
			return _menuState;
		}
	}
	
	#endregion
}
