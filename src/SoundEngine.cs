/*
 * Plays looping or one-shot background music, by key or by clip, through one AudioSource on a
 * singleton built from a resource prefab. Initialize, or any read of DefaultEngine, creates that
 * instance once and keeps it across scenes. Start takes the mute flags from user preferences. The
 * toggles flip the flags and store 1 or 0 under their own PlayerPrefs keys; the sfx flag is only
 * stored and exposed here.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEngine : MonoBehaviour {

	public const string MusicMenu		  = "MusicMainTheme";
	public const string MusicPlaying    = "MusicPlayingTheme";


	private const string OptionsMusicMutedKey = "CHD_MusicMuted";
	private const string OptionsSfxMutedKey = "CHD_SfxMuted";


	private static SoundEngine defaultEngine;
	public static SoundEngine DefaultEngine {
		get {
			Initialize();
			return defaultEngine;
		}
	}
	
	
	public static void Initialize() {
		if ( defaultEngine == null ) {
			GameObject go       = Resources.Load( "Prefabs/Default Sound Engine" ) as GameObject;
			GameObject instance = Instantiate( go ) as GameObject;
			
			// Dont destroy (singleton pattern)
			DontDestroyOnLoad( instance );
			defaultEngine = instance.GetComponent<SoundEngine>();
		}
	}




	// Audio / Music
  public AudioClip MenuMusic;
  public AudioClip PlayingMusic;

	/// <summary>
	/// When none is assigned in the inspector, this falls back on first use to the AudioSource on
	/// this object.
	/// </summary>
	[SerializeField] private AudioSource musicAudioSource;
	public AudioSource MusicAudioSource {
		get {
			if ( musicAudioSource == null )
				musicAudioSource = GetComponent<AudioSource>();
			return musicAudioSource;
		}
	}
	
	private Dictionary<string, AudioClip> musics;
	
	private bool musicMuted = false;
	public bool MusicMuted {
		get {
			return musicMuted;
		}
	}
	
	
	private bool sfxMuted = false;
	public bool SfxMuted {
		get {
			return sfxMuted;
		}
	}
	
	/// <summary>
	/// Both keys always exist; a clip left empty in the inspector maps to null, which PlayMusic
	/// ignores.
	/// </summary>
	public void Awake() {
		musics = new Dictionary<string, AudioClip>();
    
    musics.Add( MusicMenu, MenuMusic );
    musics.Add( MusicPlaying, PlayingMusic );
	}
	
	public void Start() {
		UserPreferencesContext configurationContext = UserPreferencesContext.CurrentContext;
		musicMuted			= !configurationContext.MusicEnabled;
		sfxMuted			= !configurationContext.SoundEnabled;
	}
	
	public void PlayMusic( string musicName, bool oneShot = false ) {
		if ( musicName == null )
			return;
		
		AudioClip musicAudioClip = null;
		// Unknown names are ignored silently.
		if ( musics.TryGetValue( musicName, out musicAudioClip ) )
			PlayMusic( musicAudioClip, oneShot );
	}
	
	public void PlayMusic( AudioClip musicAudioClip, bool oneShot = false ) {		
		// Asking for the clip already assigned does nothing, so repeated requests for the same
		// music never restart it.
		if ( musicAudioClip == null || musicAudioClip.Equals( MusicAudioSource.clip ) )
			return;
			
		MusicAudioSource.clip = musicAudioClip;
		MusicAudioSource.loop = !oneShot;
		// While muted, the clip is still assigned, so unmuting through ToggleMusicStatus can start
		// it.
		if ( !musicMuted )
			MusicAudioSource.Play();
	}


	public void StopMusic() {
		MusicAudioSource.Stop();
		// Clearing the clip lets PlayMusic start the same clip again later.
		MusicAudioSource.clip = null;
	}

	
	public void ToggleMusicStatus() {
		musicMuted = !musicMuted;
		
		PlayerPrefs.SetInt( OptionsMusicMutedKey, ( musicMuted ? 1 : 0 ) );
		if ( musicMuted ) {
			MusicAudioSource.Stop();
		} else if ( !MusicAudioSource.isPlaying ) {
			MusicAudioSource.Play();
		}
	}
	
	public void ToggleSoundEffectsStatus() {
		sfxMuted = !sfxMuted;

		PlayerPrefs.SetInt( OptionsSfxMutedKey, ( sfxMuted ? 1 : 0 ) );
	}
}
