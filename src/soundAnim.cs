/*
 * Plays clips one-shot on AudSrc, but only while AudioManager reports audio on. playSnd1 to
 * playSnd4 set the pitch to 1 and play their own clip. The 08, 09, 11 and 12 variants all replay
 * snd1 at pitch 0.8, 0.9, 1.1 or 1.2.
 */
using UnityEngine;

public class soundAnim : MonoBehaviour {
	public AudioSource AudSrc;
	public AudioClip snd1;
	public AudioClip snd2;
	public AudioClip snd3;
	public AudioClip snd4;


	public void playSnd1() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1;
			AudSrc.PlayOneShot(snd1);
		}
	}
	public void playSnd2() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1;
			AudSrc.PlayOneShot(snd2);
		}
	}
	public void playSnd3() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1;
			AudSrc.PlayOneShot(snd3);
		}
	}
	public void playSnd4() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1;
			AudSrc.PlayOneShot(snd4);
		}
	}
	/// <summary>
	/// Pitch belongs to the source and stays at 0.8 until another call changes it, so any later
	/// sound played through AudSrc is affected too.
	/// </summary>
	public void playSnd08() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 0.8f;
			AudSrc.PlayOneShot(snd1);
		}
	}

	public void playSnd09() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 0.9f;
			AudSrc.PlayOneShot(snd1);
		}
	}
	public void playSnd11() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1.1f;
			AudSrc.PlayOneShot(snd1);
		}
	}
	public void playSnd12() {
		if(AudioManager.Instance.isAudioOn) {
			AudSrc.pitch = 1.2f;
			AudSrc.PlayOneShot(snd1);
		}
	}
}
