using UnityEngine;

/// <summary>
/// The application object of the boot scene, kept across loads: opens the menus and levels, plays
/// the sound effects and saves the preferences when the application pauses or quits.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AppController : MonoBehaviour
{
	const string MainMenuSceneName = "MainMenu";
	const string VictoryScreenSceneName = "VictoryScreen";
	const string FailureScreenSceneName = "FailureScreen";

	#region Static Properties
	static AppController sharedAppController;
	/// <summary>
	/// Null when a level runs without the boot scene.
	/// </summary>
	public static AppController SharedAppController
	{
		get {
			return sharedAppController;
		}
	}
	#endregion

	#region Public Properties
	[SerializeField]
	string[] levelNames;

	string startingMenuName;
	/// <summary>
	/// The menu the main menu opens with.
	/// </summary>
	public string StartingMenuName
	{
		get {
			return startingMenuName;
		}
	}

	[SerializeField]
	AudioClip selectionAudioClip;
	public AudioClip SelectionAudioClip { get { return selectionAudioClip; } }

	[SerializeField]
	AudioClip bonusCollectedBeanAudioClip;
	public AudioClip BonusCollectedBeanAudioClip { get { return bonusCollectedBeanAudioClip; } }

	[SerializeField]
	AudioClip bonusAppearsBeanAudioClip;
	public AudioClip BonusAppearsBeanAudioClip { get { return bonusAppearsBeanAudioClip; } }

	[SerializeField]
	AudioClip playerEatBeanAudioClip;
	public AudioClip PlayerEatBeanAudioClip { get { return playerEatBeanAudioClip; } }

	[SerializeField]
	AudioClip enemyEatBeanAudioClip;
	public AudioClip EnemyEatBeanAudioClip { get { return enemyEatBeanAudioClip; } }

	[SerializeField]
	AudioClip deathAudioClip;
	public AudioClip DeathAudioClip { get { return deathAudioClip; } }

	[SerializeField]
	AudioClip levelCompletedAudioClip;
	public AudioClip LevelCompletedAudioClip { get { return levelCompletedAudioClip; } }

	[SerializeField]
	AudioClip gameOverAudioClip;
	public AudioClip GameOverAudioClip { get { return gameOverAudioClip; } }

	[SerializeField]
	AudioClip evaluationLineAudioClip;
	public AudioClip EvaluationLineAudioClip { get { return evaluationLineAudioClip; } }

	AudioSource audioSource;
	AudioSource SoundEffectsSource
	{
		get {
			if (audioSource == null) {
				audioSource = GetComponent<AudioSource>();
			}
			return audioSource;
		}
	}
	#endregion

	#region MonoBehaviour Methods
	/// <summary>
	/// With no level in the preferences, stores the first level there, so the level screen names the
	/// level that Play loads; its best score is kept under that name.
	/// </summary>
	public void Awake()
	{
		sharedAppController = this;
		DontDestroyOnLoad(gameObject);
		UserPreferencesContext preferences = UserPreferencesContext.CurrentContext;
		if (string.IsNullOrEmpty(preferences.LevelName)) {
			preferences.LevelName = levelNames[0];
		}
	}

	public void Start()
	{
		LoadMainMenu(MainMenuController.SplashscreenMenuName);
	}

	/// <summary>
	/// Nothing else saves the preferences, so they are written whenever the application pauses.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (paused) {
			UserPreferencesContext.CurrentContext.Save();
		}
	}

	public void OnApplicationQuit()
	{
		UserPreferencesContext.CurrentContext.Save();
	}
	#endregion

	#region Scene Loading
	public void LoadMainMenu(string menuName)
	{
		startingMenuName = menuName;
		Application.LoadLevel(MainMenuSceneName);
	}

	/// <summary>
	/// Loads the level named in the preferences.
	/// </summary>
	public void LoadLevel()
	{
		Application.LoadLevel(UserPreferencesContext.CurrentContext.LevelName);
	}

	/// <summary>
	/// The level after the current one, wrapping to the first after the last.
	/// </summary>
	public void LoadNextLevel()
	{
		UserPreferencesContext preferences = UserPreferencesContext.CurrentContext;
		int levelIndex = System.Array.IndexOf(levelNames, preferences.LevelName);
		preferences.LevelName = levelNames[(levelIndex + 1) % levelNames.Length];
		LoadLevel();
	}

	public void LoadVictoryScreen()
	{
		Application.LoadLevelAdditive(VictoryScreenSceneName);
	}

	public void LoadFailureScreen()
	{
		Application.LoadLevelAdditive(FailureScreenSceneName);
	}
	#endregion

	#region Audio and Network
	/// <summary>
	/// Plays the clip once, unless sound effects are muted.
	/// </summary>
	public void PlayAudioClip(AudioClip audioClip)
	{
		if (audioClip == null || SoundEngine.DefaultEngine.SfxMuted) {
			return;
		}
		SoundEffectsSource.PlayOneShot(audioClip);
	}

	public bool canConnectToNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	#endregion
}
