using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects, each of which can be switched off. An effect is
/// played by name from Resources/Sounds on a source of its own, so a looped one plays until StopSFX.
/// </summary>
public class SoundManager : SA.Common.Pattern.Singleton<SoundManager> {
	private AudioSource bgmSource;
	private Dictionary<string, AudioSource> sfxSources = new Dictionary<string, AudioSource>();
	private bool isEnableBGM;
	private bool isEnableSFX;

	void Awake () {
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
		SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
	}

	/// <summary>
	/// Whether the music is switched on.
	/// </summary>
	public bool IsPlayBGM()
	{
		return isEnableBGM;
	}

	public void SetEnableBGM(bool isEnable)
	{
		isEnableBGM = isEnable;
		bgmSource.mute = !isEnable;
	}

	public void StopBGM()
	{
		bgmSource.Stop();
	}

	public void SetEnableSFX(bool isEnable)
	{
		isEnableSFX = isEnable;
		foreach (AudioSource source in sfxSources.Values) {
			source.mute = !isEnable;
		}
	}

	public void PreloadSFX(string sfxName)
	{
		GetSFXSource(sfxName);
	}

	/// <summary>
	/// Nothing plays while the effects are switched off.
	/// </summary>
	public void PlaySFX(string sfxName, float delay = 0f, bool loop = false)
	{
		if (!isEnableSFX) {
			return;
		}
		AudioSource source = GetSFXSource(sfxName);
		source.loop = loop;
		source.PlayDelayed(delay);
	}

	public void StopSFX(string sfxName)
	{
		AudioSource source;
		if (sfxSources.TryGetValue(sfxName, out source)) {
			source.Stop();
		}
	}

	private AudioSource GetSFXSource(string sfxName)
	{
		AudioSource source;
		if (!sfxSources.TryGetValue(sfxName, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load("Sounds/" + sfxName, typeof(AudioClip)) as AudioClip;
			source.mute = !isEnableSFX;
			sfxSources[sfxName] = source;
		}
		return source;
	}
}
