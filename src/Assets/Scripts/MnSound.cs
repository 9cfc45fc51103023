/*
 * Plays background and effect sounds and registers itself on GameData in Awake. Stores the mute
 * setting under the PlayerPrefs key "SoundMute", where 1 means muted. SetSoundMute applies that
 * setting to the main audio source and to a UI label and sprite at Start and after each toggle.
 */
using UnityEngine;

public class MnSound : MonoBehaviour
{
	public AudioSource _audio;
	public AudioSource _timerAudio;
    public System.Collections.Generic.List<AudioClip> _bgmList = new System.Collections.Generic.List<AudioClip>();
	public System.Collections.Generic.List<AudioClip> _effectList = new System.Collections.Generic.List<AudioClip>();

	void Awake()
	{
		GameData.Instance.SoundMN = this;
	}
	// Use this for initialization
	void Start()
	{
		SetSoundMute();
	}

	public void SoundMute()
	{
		// A missing key or any value other than 1 counts as unmuted, so the first toggle after a
		// fresh install mutes the sound.
		if(PlayerPrefs.GetInt("SoundMute") != 1 || !PlayerPrefs.HasKey("SoundMute"))
		{
			PlayerPrefs.SetInt("SoundMute",1);
		}
		else
		{
			PlayerPrefs.SetInt("SoundMute",0);
		}
		SetSoundMute();
		
	}
	
	public void SetSoundMute()
	{
		// A missing key counts as unmuted, because GetInt returns 0 when the key is absent.
		if(PlayerPrefs.GetInt("SoundMute") == 0 || !PlayerPrefs.HasKey("SoundMute"))
		{
			_audio.mute = false;
			GameData.Instance.UIMN._uiLabel[16].text = "SOUND\nON";
			GameData.Instance.UIMN._uiSprite[2].alpha = 1;
		}
		else
		{
			_audio.mute = true;
			GameData.Instance.UIMN._uiLabel[16].text = "SOUND\nOFF";
			GameData.Instance.UIMN._uiSprite[2].alpha = 0.5f;
		}
	}

	public void PlayEffectSound(int num)
	{
		if(_audio != null && _effectList[num] != null)
		{
	
				_audio.PlayOneShot(_effectList[num]);
		}
	}
	
	public void SetTimerSound(bool use)
	{
		// The timer sound can be unmuted only while the main audio source is unmuted.
		if(!_audio.mute)
		{
				_timerAudio.mute = !use;
		}
		else
		{
			_timerAudio.mute = true;
		}
	}
}
