/*
 * Plays numbered sound effects on two audio sources and fades their volume with coroutines.
 * StartExternalSoundPlay maps an effect number from 0 to 15 to the sfx clip at that index, one of
 * the two sources and a fixed volume, and hands them to PlaySound; any other number plays nothing.
 * FadeAudio and FadeAudioVolume are iterators that have to be run with StartCoroutine, and each
 * does nothing when the given source is disabled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Sound machine.
/// </summary>
public class SoundMachine : MonoBehaviour {

	public AudioSource Track1;
	public AudioSource Track2;
	public AudioSource MusicTrack;

	public bool iPodisRunning = false;
	public float fadeTime = 2.0f;
	public AudioClip[] music = new AudioClip[2];
	public float[] musicvolume = new float[2];
	public AudioClip[] sfx = new AudioClip[16];
	public float[] sfxvolume = new float[16];

	public enum Fade {In,Out}

	void Start () {
	}

	/// <summary>
	/// Effects 3 to 8 go to Track1 and the rest to Track2; since PlaySound replaces the clip on its
	/// source, a new effect on the same source cuts off the one playing there.
	/// </summary>
	public void StartExternalSoundPlay(int effectnumber){
		switch (effectnumber)
		{
		case 0:
			PlaySound(Track2, sfx[0], false, 1.0f);
			break;
		case 1:
			PlaySound(Track2, sfx[1],false,1.1f);
			break;	
		case 2:
			PlaySound(Track2,sfx[2],false,1.3f);
			break;	
		case 3:
			PlaySound(Track1, sfx[3],false,1.0f);
			break;
		case 4:
			PlaySound(Track1, sfx[4],false,1.0f);
			break;
		case 5:
			PlaySound(Track1, sfx[5],false,1.2f);
			break;
		case 6:
			PlaySound(Track1, sfx[6],false,1.2f);
			break;
		case 7:
			PlaySound(Track1, sfx[7],false,1.0f);
			break;
		case 8:
			PlaySound(Track1, sfx[8],false,1.1f);
			break;
		case 9:
			PlaySound(Track2, sfx[9],false,1.3f);
			break;
		case 10:
			PlaySound(Track2, sfx[10],false,1.0f);
			break;
		case 11:
			PlaySound(Track2, sfx[11],false,1.1f);
			break;
		case 12:
			PlaySound(Track2, sfx[12],false,1.0f);
			break;
		case 13:
			PlaySound(Track2,sfx[13],false,1.0f);
			break;
		case 14:
			PlaySound(Track2, sfx[14],false,1.0f);
			break;
		case 15:
			PlaySound(Track2,sfx[15],false,1.0f);
			break;
		}
	}
	
	public IEnumerator FadeAudio(float timer, Fade fadeType, AudioSource track, AudioClip music){
		if (track.enabled == true) {
			if (track.clip != music) {
					track.clip = music;
			}
			
			float start = fadeType == Fade.In ? 0 : 1;
			float end = fadeType == Fade.In ? 1.0f : 0.0f;
			float i = 0.0f;
			// The fraction grows by deltaTime divided by timer each step, so the fade spans about
			// timer seconds of scaled time; with timer 2 and a 0.016 second frame each step adds
			// 0.008. The loop ends once the fraction passes 1, and Lerp clamps that last step to
			// the end volume.
			float step = 1.0f/timer;
			if(!track.isPlaying)
			{			
		        track.Play();	                 
			}
			while (i <= 1.0f) {
				i += step * Time.deltaTime;
				track.volume = Mathf.Lerp(start, end, i);
				yield return new WaitForSeconds(step * Time.deltaTime);
			}
		}
	}

	public IEnumerator FadeAudioVolume(float timer, float volume, AudioSource track){
		if (track.enabled == true) {
			
			float start = track.volume;
			float end = volume;
			float i = 0.0f;
			float step = 1.0f/timer;

			while (i <= 1.0f) {

				i += step * Time.deltaTime;
				track.volume = Mathf.Lerp(start, end, i);
				// Unlike FadeAudio, the fade starts from the source's current volume instead of 0
				// or 1, and the wait is divided by Time.timeScale.
				yield return new WaitForSeconds(step * Time.deltaTime/Time.timeScale);
			}
		}
	}
	
	/// <summary>
	/// Loop, clip and volume are all set before Play so the new effect starts with its own settings
	/// rather than the previous one's.
	/// </summary>
	void PlaySound(AudioSource track, AudioClip clip, bool looping, float volume){
		track.loop = looping;
        track.clip = clip;
		track.volume = volume;
        track.Play();	      
	}
}
