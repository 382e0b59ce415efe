/*
 * Keeps one persistent GameObject holding every AudioSource; it is created lazily on first access
 * to instance, survives scene loads, and both volumes are read from PlayerPrefs at that moment.
 * Setters write volumes back. playMusic adds a new looping source per clip and cross-fades from
 * the previous one, which is removed when its fade ends. playSound adds a one-shot source that
 * removes itself.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// This handles the music player.
/// </summary>
public class MusicSoundController
{
	private static GameObject _instance = null;
	/// <summary>
	/// A class unique instance that handles the music player.
	/// </summary>
	public static GameObject instance
	{
		get{
			// The first read of instance runs init, so playMusic and playSound need no separate
			// setup call.
			if(_instance==null){
				init();
			}
			return _instance;
		}
	}
	
	private static float _soundVolume = 1.0f;
	/// <summary>
	/// The volume of the sound effects.
	/// </summary>
	public static float soundVolume
	{
		get{
			return _soundVolume;
		}
		set{
			_soundVolume = value;
			PlayerPrefs.SetFloat("soundVolume",value);
		}
	}
	
	private static float _musicVolume = 1.0f;
	/// <summary>
	/// The volume of the background music.
	/// </summary>
	public static float musicVolume
	{
		get{
			return _musicVolume;
		}
		set{
			// Zero stops the track; any other value restarts it if stopped and applies the level
			// at once, without a fade.
			if(value==0){
				if(currentMusic)currentMusic.Stop();
			}else if(currentMusic){
				if(!currentMusic.isPlaying){
					currentMusic.Play();
				}
				currentMusic.volume = value;
			}
			_musicVolume = value;
			PlayerPrefs.SetFloat("musicVolume",value);
		}
	}
	/// <summary>
	/// Initialises the music player.
	/// </summary>
	public static void init ()
	{
		if(_instance==null){
			_instance = new GameObject("[sound]");
			GameObject.DontDestroyOnLoad(_instance);
			_soundVolume = PlayerPrefs.GetFloat("soundVolume",1);
			_musicVolume = PlayerPrefs.GetFloat("musicVolume",1);
		}
	}
	
	private static AudioSource currentMusic;
	private static AudioClip currentMusicClip = null;
	/// <summary>
	/// Plays a background music with an audioClip.
	/// </summary>
	/// <param name="clip">The audio clip that is going to be played.</param>
	public static void playMusic (AudioClip clip)
	{
		// Requesting the track already chosen does nothing, so it is not restarted.
		if(currentMusicClip == clip)return;
		currentMusicClip = clip;
		if(currentMusic){
			DOTween.Kill(currentMusic);
			// Fade time in seconds equals the volume, e.g. a track at 0.6 fades out over 0.6
			// seconds; the old source is removed when its fade ends.
			ShortcutExtensions.DOFade(currentMusic,0,currentMusic.volume);
			GameObject.Destroy(currentMusic,currentMusic.volume);
		}
		AudioSource newMusic = instance.AddComponent<AudioSource>();
		newMusic.volume = 0;
		ShortcutExtensions.DOFade(newMusic,_musicVolume,_musicVolume);
		newMusic.clip = clip;
		newMusic.loop = true;
		// At volume zero the new track is not started; the musicVolume setter starts it.
		if(_musicVolume>0){
			newMusic.Play();
		}
		currentMusic = newMusic;
	}
	/// <summary>
	/// Plays an audio as a sound effect.
	/// </summary>
	/// <returns>The audio souce that was generated.</returns>
	/// <param name="clip">The audio clip that is going to be played.</param>
	public static AudioSource playSound (AudioClip clip)
	{
		if(_soundVolume>0){
			AudioSource sound = instance.AddComponent<AudioSource>();
			sound.volume = _soundVolume;
			sound.clip = clip;
			sound.Play();
			// Only the component is destroyed after clip.length seconds, so the shared object
			// survives.
			GameObject.Destroy(sound,clip.length);
			return sound;
		}
		return null;
	}
}
