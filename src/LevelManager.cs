/*
 * Controls one level scene from load to its result. Awake publishes the instance, and Start sets
 * up ads, analytics, music, the background, the level label, highlights and hints. Each Update
 * derives Globals.DisableGamePlay from the pause and finish flags, moves the bells, counts play
 * time into a falling score and tints the HUD stars. Win or Fail stops scoring and starts
 * ShowFinishWindow after a delay. ShowFinishWindow shows the stars and writes the level's progress
 * to Globals.LState and PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened LevelManager.
	/// </summary>
	public static LevelManager Instance;
	
	#region Variables
	
	public AudioClip Track1;
	public AudioClip Track2;
	
	public GameObject SoundManager;
	public GameObject MusicManager;
	
	public tk2dTextMesh ScoreNum;
	public tk2dTextMesh LevelNum;
	
	public GameObject FinishWindow;

	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	
	public GameObject Bells;
	
	public tk2dTextMesh LevelStatus;
	public tk2dTextMesh ScoreStatus;
	public tk2dTextMesh ScoreText;
	
	public tk2dSprite Star1HUD;
	public tk2dSprite Star2HUD;
	public tk2dSprite Star3HUD;
	
	public GameObject[] Bonus;
	
	public tk2dTextMesh HintsCountInfo;
	
	public Transform BellsWithRope;
	public GameObject FriendsWindow;
	
	public bool HasEval = true;
	public GameObject RetryButton;
	public GameObject Store;
	
	// Private:
	private GameObject _musManager;
	private bool _isWin;
	private bool _isFailed;
	private Animation _bellsAnim;
	/// <summary>
	/// ScoreCount recomputes this only while it is above zero. Once it reaches zero or below, the
	/// next call clamps it to 0 and fails the level.
	/// </summary>
	private int _score  = Settings.StartScore;
	private int _starCount = 0;
	
	private List<GameObject> _hints = new List<GameObject>();
	/// <summary>
	/// Holds the HintId that UseHint is currently looking for.
	/// </summary>
	private int _hintPointer = 1;
	
	/// <summary>
	/// Seconds of active play. It grows only while the level is neither won nor failed, gameplay is
	/// enabled and timeScale is exactly 1.
	/// </summary>
	private float _localTime = 0.0f;
	
	//Delays
	private float _starShowInterval = 1.0f;
	private float _finishWindowDelay = 1.0f;
	private float _highlightsRemoveDelay = 7f;
	/// <summary>
	/// Bonus points from AddScore, added on top of the time-based score on every ScoreCount call.
	/// </summary>
	private int _additionalScore = 0;
	
	/// <summary>
	/// Chooses the height BellsController moves the bells toward: y 0 when true, y 7 when false.
	/// </summary>
	private bool _onShelf;
	
	private RemoteLogger _remoteLogger;
	
	
	private bool _evaluation;
	
	private int _difficulty;
	private int _difficultyStar;
	
	#endregion
	
	#region Standart operators
	
	void Awake()
	{
		Instance = this;
	}
	
	
	// Use this for initialization
	void Start () {
		
		
		// Globals.AdMobShowed makes the bottom ad start only once per session.
		if(Globals.EnableAdMob && Globals.AdMobC != null && !Globals.AdMobShowed)
		{
			
			Globals.AdMobC.StartAdMobBottom();
			Globals.AdMobShowed = true;
			
			
			Globals.AdMobC.ShowAdMob();
		}
		
		if(Globals.FlurryC != null)
		{
			Globals.FlurryC.SendEvent("OpenScene", Application.loadedLevelName,"1");
		}
		
		// Runs for as long as this component lives and keeps adding play time to the saved total.
		StartCoroutine( TimeCounterForCode());
		
		
		_remoteLogger = GetComponent<RemoteLogger>();
		
		// Resets timeScale to 1, because _localTime only advances at exactly that scale.
		Time.timeScale = 1.0f;
		Globals.LevelLoading = false;
		SetStartValues();
		
		// Clear Cashed resources
		Resources.UnloadUnusedAssets();
		
		// Fade from black
		CameraFade.StartAlphaFade(Settings.FadeColor, true, Settings.FadeDuration, Settings.FadeDelay);
		
		Instantiate (SoundManager, Vector3.zero, Quaternion.identity);
		
		
		
		// Only the first object found with the Music tag is destroyed before a fresh music manager
		// is created.
		_musManager = GameObject.FindGameObjectWithTag("Music");
		if(_musManager != null)
		{
			Destroy(_musManager);
		}
		_musManager = (GameObject)Instantiate(MusicManager,Vector3.zero, Quaternion.identity);
		// Even levels get Track1 and odd levels Track2. For example, level 4 plays Track1 and
		// level 5 plays Track2.
		_musManager.GetComponent<MusicManager>().MusicTrack = Globals.CurrentLevel%2 == 0?Track1:Track2;
		
		// Get Bells animation
		_bellsAnim = Bells.GetComponent<Animation>();
		
		// The background number is LevelsPage % BackgroundsCount + 1. With a count of 3, page 4
		// gives 4 % 3 + 1 = 2. The HD texture is used only when HDversion is set and width plus
		// height exceeds 3000, as with 2560 + 1440 = 4000.
		GameObject background= GameObject.FindGameObjectWithTag("Background");
		
		if(Globals.HDversion && (Screen.width + Screen.height)>3000)
		{
			background.renderer.material.mainTexture = 
				Resources.Load("Textures/Background" + ((Globals.LevelsPage%Settings.BackgroundsCount) + 1) + "HD", typeof(Texture)) as Texture;
		}
		else
		{
				// The non-HD image is stored as raw bytes in a TextAsset. LoadImage decodes those
				// bytes and replaces the 1366x768 starting size with the image's own size.
				TextAsset asset = Resources.Load("Textures/Background" + ((Globals.LevelsPage%Settings.BackgroundsCount) + 1)
				, typeof(TextAsset)) as TextAsset;
				
				Texture2D texture = new Texture2D(1366, 768);
				texture.LoadImage(asset.bytes);
				
				background.renderer.material.mainTexture = texture;
			
			
			
		}
		
		// Set Level num
		LevelNum.text = Globals.CurrentLevel.ToString().PadLeft(3, '0');
		LevelNum.Commit();
		
		// Highlights
		RemoveHighlights(_highlightsRemoveDelay);
		
		// Hints
		HintsInit();
		
		if(Store != null)
		{
			StartCoroutine(HideStore());
		}
	}
	
	/// <summary>
	/// Adds 10 to the saved "TotalTime" after every 10 seconds of scaled time. Time spent at
	/// timeScale 0 and any partial interval left when the scene ends are not counted.
	/// </summary>
	IEnumerator TimeCounterForCode()
	{
		while(true)
		{
			yield return new WaitForSeconds(10f);
			
			
			
			PlayerPrefs.SetInt("TotalTime", PlayerPrefs.GetInt("TotalTime", 0) + 10);
			
		}
	}
	
	public void AddScore(int score)
	{
		_additionalScore+=score;
	}
	
	/// <summary>
	/// Waits until the end of the first frame, then activates the store's first child, hides the
	/// store itself and re-enables gameplay.
	/// </summary>
	IEnumerator HideStore()
	{
		yield return new WaitForEndOfFrame();
		Store.transform.GetChild(0).gameObject.SetActive(true);
		Store.SetActive(false);
		Globals.DisableGamePlay = false;
	}
	
	private void SetStartValues()
	{
		Globals.BonusCounter=0;
	}
	
	/// <summary>
	/// Each Highlight-tagged object is scheduled for destruction after the delay (7 s from Start).
	/// </summary>
	private void RemoveHighlights(float delay)
	{
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Highlight"))
		{
			Destroy(obj, delay);
		}
	}
	
	/// <summary>
	/// Collects every Hint-tagged object, gives it a random glow sprite and hides it. UseHint later
	/// reveals the hints one at a time by HintId.
	/// </summary>
	private void HintsInit()
	{
		// Initialize _hints list
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Hint"))
		{
			_hints.Add(obj);
			tk2dSprite sprite1 = obj.GetComponent<tk2dSprite>();
			// GetComponentInChildren also searches the object itself. If the root has a
			// tk2dSprite, this can be the same sprite as sprite1.
			tk2dSprite sprite2 = obj.GetComponentInChildren<tk2dSprite>();
			
			// Random.Range with ints returns 0 to 7. Index 0 falls to the default, so green and
			// blue each have a 2-in-8 chance.
			int randomColorIndex = Random.Range(0,8);
			string spriteId;
			switch(randomColorIndex)
			{
			case 1:
				spriteId = "BallGreenGlow";
				break;
			case 2:
				spriteId = "BallBlueGlow";
				break;
			case 3:
				spriteId = "BallPinkGlow";
				break;
			case 4:
				spriteId = "BallRedGlow";
				break;
			case 5:
				spriteId = "BallLBlueGlow";
				break;
			case 6:
				spriteId = "BallBlueGlow";
				break;
			case 7:
				spriteId = "BallVioletGlow";
				break;
			default:
				spriteId = "BallGreenGlow";
				break;
			}
			
			sprite1.SetSprite( spriteId );
			sprite2.SetSprite( spriteId );
			
			obj.SetActive(false);
		}
		
		RefreshHintsInfo();
	}
	
	public void RefreshHintsInfo()
	{
		HintsCountInfo.text = Settings.HintsCount.ToString() + " x Hints";
		HintsCountInfo.Commit();
	}
	
	private void HintsController()
	{
		
	}
	
	/// <summary>
	/// With hints left, this starts at the lowest HintId and walks the ids upward, activating the
	/// first hint that matches and is still inactive. Activating a hint spends one hint, adds
	/// HintScore to the bonus and saves the usage. For example, with ids 1, 2 and 3 where 1 is
	/// already shown, the walk skips 1 and activates 2. The search stops after one activation or
	/// once the pointer passes _hints.Count. With no hints left, it asks the LevelMenu object to
	/// open the store instead.
	/// </summary>
	private void UseHint()
	{
		
		
		
		bool anotherBlock = false;
		
		
		if (Settings.HintsCount> 0)
		{
			anotherBlock =true;
		}
		else
		{
			GameObject.FindGameObjectWithTag("LevelMenu").SendMessage("OpenStore",SendMessageOptions.DontRequireReceiver);
		}
		if(anotherBlock)
		{
			_hintPointer = GetFirstHintId();
			// int.MaxValue means no live hints remain, so nothing is spent.
			if(_hintPointer == int.MaxValue)
			{
				return;
			}
			bool stop = true;
			while(stop)
			{
				foreach(GameObject hint in _hints)
				{
					if(hint!=null)
					{
						if(_hintPointer <= _hints.Count && hint.GetComponent<HintScript>().HintId == _hintPointer && !hint.activeSelf)
						{
							
							AddScore(Settings.HintScore);
							
							Settings.HintsCount--;
							PlayerPrefs.SetInt("HintUsed" + Globals.CurrentLevel.ToString(),1);
							PlayerPrefs.SetInt("Hints", Settings.HintsCount);
							hint.SetActive(true);
							
							if(Globals.SoundM!=null)
							{
								Globals.SoundM.PlaySound(Globals.Sounds.UseHint);
							}
							
							stop = false;
							break;
						}
					}
				}
				_hintPointer++;
				if(_hintPointer>_hints.Count)
				{
					stop = false;
				}
			}
			
			
			RefreshHintsInfo();
		}
		
		
	}
		/// <summary>
		/// Returns the smallest HintId among hints that still exist, or int.MaxValue when there are
		/// none.
		/// </summary>
		private int GetFirstHintId()
	{
		int firstHintId = int.MaxValue;
		foreach(GameObject hint in _hints)
		{
			if(hint!=null)
			{
				int id = hint.GetComponent<HintScript>().HintId;
				if(id<firstHintId)
				{
					firstHintId = id;
				}
			}
		}
		return firstHintId;
	}
	
	/// <summary>
	/// Gameplay is disabled while either Pause or FinishOpened is set. FinishOpened is refreshed
	/// later in Update, so this reads the value from the previous frame.
	/// </summary>
	private void PauseController()
	{
		int pauseConditions = 0;
		pauseConditions+=Globals.Pause?1:0;
		pauseConditions+=Globals.FinishOpened?1:0;
		
		if(pauseConditions == 0)
		{
			Globals.DisableGamePlay = false;
		}
		else
		{
			Globals.DisableGamePlay = true;
		}
	}
	void Update () {
		
		PauseController();
		
		HintsController();
		
		BellsController();
		
		if(FinishWindow.activeSelf)
		{
			Globals.FinishOpened=true;
		}
		else
		{
			Globals.FinishOpened=false;
		}
		
		if(Globals.FinishOpened && Store != null)
			Store.SetActive(false);
		
		
		if(!_isWin && !_isFailed && !Globals.DisableGamePlay)
		{
			if(Time.timeScale == 1.0f)
			{
				
				_localTime+=Time.deltaTime;
			}
			ScoreCount();
		}
		
		// Escape quits the application, and D erases every PlayerPrefs key, including the level
		// progress and hint counts saved here.
		if(Input.GetKeyDown (KeyCode.Escape))
			Application.Quit();
		
		if(Input.GetKeyDown (KeyCode.T))
		{
			
			// For example, level 16 with 15 levels per page gives 16 / 15 + 1 = page 2.
			int nextLevelPage = Globals.CurrentLevel/Globals.LevelsPerPage + 1;
			Debug.Log("next level page: " + nextLevelPage);
			Debug.Log("this page: " + Globals.LevelsPage);
		}
		if(Input.GetKeyDown(KeyCode.D))
		{
			
				PlayerPrefs.DeleteAll();
			
		}
		// Earned stars are drawn opaque and the rest at 35% alpha. Any count outside 1 to 3 dims
		// all three.
		switch(StarCount)
		{
		case 1:
			Star1HUD.color = Color.white;
			Star2HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			Star3HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			break;
		case 2:
			Star1HUD.color = Color.white;
			Star2HUD.color = Color.white;
			Star3HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			break;
			
		case 3:
			Star1HUD.color = Color.white;
			Star2HUD.color = Color.white;
			Star3HUD.color = Color.white;
			break;
		default:
			Star1HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			Star2HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			Star3HUD.color = new Color(1.0f,1.0f,1.0f,0.35f);
			break;
		}
	}
	#endregion
	
	#region Functions
	
	/// <summary>
	/// Stores the star count that ShowFinishWindow uses, plays the bells and shows the finish
	/// window after _finishWindowDelay (1 s).
	/// </summary>
	public void Win(int starCount)
	{
		Debug.Log("C# Win");
		Globals.DisableGamePlay = true;
		_isWin = true;
		_starCount = starCount;
		// Start Bells animation
		_bellsAnim.Play();
		if(Globals.SoundM != null) Globals.SoundM.PlaySound(Globals.Sounds.Bells);
		Time.timeScale = 1.0f;
		StartCoroutine(ShowFinishWindow(_finishWindowDelay));
	}
	
	public void Fail()
	{
		// Guards against repeated calls, since ScoreCount keeps calling Fail on each frame its
		// condition holds.
		if(!_isFailed)
		{
			Debug.Log("C#  Failed");
			
			Globals.DisableGamePlay = true;
			_isFailed = true;
			Time.timeScale = 1.0f;
			StartCoroutine(ShowFinishWindow(_finishWindowDelay));
		}
	}
	
	#endregion
	
	/// <summary>
	/// Using deltaTime as the Lerp factor moves the bells a fraction of the remaining gap each
	/// frame, about 1/60 at 60 fps. x is kept and z is forced to 0.
	/// </summary>
	private void BellsController()
	{
		if(_onShelf)
		{
			BellsWithRope.position = Vector3.Lerp(BellsWithRope.position,new Vector3(BellsWithRope.position.x,0.0f, 0.0f), Time.deltaTime);
		}
		else
		{
			BellsWithRope.position = Vector3.Lerp(BellsWithRope.position,new Vector3(BellsWithRope.position.x,7.0f, 0.0f), Time.deltaTime);
		}
	}
	
	private void ScoreCount()
	{
		if(_score > 0)
		{
			// The cast truncates toward zero. For example, with StartScore 1000, a coefficient of
			// 10, 12.5 s of play and a 50 bonus, the score is 1000 - 125 + 50 = 925.
			_score = Settings.StartScore - (int)((_localTime * Settings.ScoreDecreaseCoef)) + _additionalScore;
		}
		else
		{
			_score = 0;
			Fail();
		}
		
		ScoreNum.text = _score.ToString();
		ScoreNum.Commit();
		
	}
	
	private void ClickEvent()
	{
		Debug.Log("Click event");
	}
	
	
	private void PostWall()
	{
		FacebookLogic.Instance.PostWall();
	}
	
	
	
	
	/// <summary>
	/// Stars appear in turn at 1, 1.75 and 2.5 times _starShowInterval. LState is zero-based, so
	/// index CurrentLevel - 1 is this level and index CurrentLevel is the next one.
	/// </summary>
	private IEnumerator ShowFinishWindow(float delay)
	{
		yield return new WaitForSeconds(delay);
		_bellsAnim.Stop();
		FinishWindow.SetActive( true );
		if(_isWin)
		{
			LevelStatus.text = "Level Cleared";
			if(_starCount!=0)
			{
				StartCoroutine(ShowStar(Star1, _starShowInterval * 1.0f));
			}
			if(_starCount>1)
			{
				StartCoroutine(ShowStar(Star2, _starShowInterval * 1.75f));
			}
			if(_starCount>2)
			{
				StartCoroutine(ShowStar(Star3, _starShowInterval * 2.5f));
			}
			
			
			
			
			// GetInt returns 0 for a missing key, so any positive score on a level's first clear
			// counts as a new highscore.
			if(_score > PlayerPrefs.GetInt("Level" + (Globals.CurrentLevel - 1).ToString() + "Score"))
			{
				ScoreStatus.text = "New highscore";
			}
			else
			{
				ScoreStatus.text = "Score";
			}
			
			ScoreStatus.Commit();
			
			if(Globals.CurrentLevel <Globals.MaxLevels)
			{
				Globals.LState[Globals.CurrentLevel].Open = true;
			}
			else
			{
				StartCoroutine(Globals.LoadScene("Credits", 5, false));
			}
			
			
			// The first clear writes every field. Later clears keep only a higher score, more
			// stars or a shorter time.
			if(!Globals.LState[Globals.CurrentLevel-1].Cleared)
			{
				Globals.LState[Globals.CurrentLevel-1].Score = _score;
				Globals.LState[Globals.CurrentLevel-1].Stars = _starCount;
				Globals.LState[Globals.CurrentLevel-1].TimePlay = _localTime;
				Globals.LState[Globals.CurrentLevel-1].Cleared = true;
				
				// PlayerPrefs
				PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel).ToString() + "Open", 1);
				PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel-1).ToString() + "Score", _score);
				PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel-1).ToString() + "Stars", _starCount);
				PlayerPrefs.SetFloat("Level" + (Globals.CurrentLevel-1).ToString() + "Time", _localTime);
				PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel-1).ToString() + "Cleared", 1);
			}
			else
			{
				if(Globals.LState[Globals.CurrentLevel-1].Score < _score)
				{
					Globals.LState[Globals.CurrentLevel-1].Score = _score;
					PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel-1).ToString() + "Score", _score);
				}
				if(Globals.LState[Globals.CurrentLevel-1].Stars < _starCount)
				{
					Globals.LState[Globals.CurrentLevel-1].Stars = _starCount;
					PlayerPrefs.SetInt("Level" + (Globals.CurrentLevel-1).ToString() + "Stars", _starCount);
				}
				if(Globals.LState[Globals.CurrentLevel-1].TimePlay > _localTime)
				{
					Globals.LState[Globals.CurrentLevel-1].TimePlay = _localTime;
					PlayerPrefs.SetFloat("Level" + (Globals.CurrentLevel-1).ToString() + "Time", _localTime);
				}
			}
			
		}
		if(_isFailed == true)
		{
			LevelStatus.text = "Level Failed";
		}
		LevelStatus.Commit();
		ScoreText.text = _score.ToString();
		ScoreText.Commit();
		
		// When logged in to Facebook, the total score across levels is sent and the friends window
		// is shown.
		if(FB.IsLoggedIn)
		{
			FacebookLogic.Instance.SendScoresFB(Globals.TotalScoreCount());
			
			FriendsWindow.SetActive(true);
			FacebookLogic.Instance.SetWindowFriend(FriendsWindow);
		}
	}
	
	public void SendLog()
	{
		// Sends eleven fields only when both _evaluation and the logger are set. The last three
		// fields are the literal "empty".
		if(_evaluation && _remoteLogger != null)
			_remoteLogger.SendLog(new string[11]{
			Globals.CurrentLevel.ToString(),
			_localTime.ToString(),
			_starCount.ToString(),
			_isWin ? "Win": "Fail",
			_difficulty.ToString(),
			_score.ToString(),
			Globals.LState[Globals.CurrentLevel-1].Tries.ToString(),
			_difficultyStar.ToString(),
			"empty",
			"empty",
			"empty"
			});
	}
	
	private IEnumerator ShowStar(GameObject star, float delay)
	{
		yield return new WaitForSeconds(delay);
		star.SetActive(true);
		star.SendMessage("ShowStar",SendMessageOptions.DontRequireReceiver);
	}
	
	public bool IsWin
	{
		get
		{
			return _isWin;
		}
	}
	
	/// <summary>
	/// The setter lets other code change the count, and Update's HUD tinting shows the new value.
	/// </summary>
	public int StarCount
	{
		get
		{
			return _starCount;
		}
		set
		{
			_starCount = value;
		}
	}
	public bool OnShelf
	{
		get
		{
			return _onShelf;
		}
		set
		{
			_onShelf = value;
		}
	}
}
