/*
 * Keeps one persistent sound player that other code reaches through Instance. Background music
 * loops on musicAsrc, and short interface sounds overlap on effectsAsrc through PlayOneShot.
 * Phone, bell and knocking sounds share passageAudioEffect, and character speech uses talkingSrc.
 * Every Play method first checks isAudioOn, which MuteAudio clears and EnableAudio sets. The
 * background-music methods share one pattern: swap the clip only when it differs, then start the
 * source if it is stopped. The static voice flags, set elsewhere, choose the clip set and pitch
 * for speech.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later copies destroy their own GameObject in Awake.
	/// </summary>
	public static AudioManager Instance;

	public AudioSource musicAsrc;
	public AudioSource effectsAsrc;
	public AudioSource passageAudioEffect;
	public AudioSource talkingSrc;
	public AudioClip closeSnd;
	public AudioClip btnSnd;
	public AudioClip clickSound;
	public AudioClip changeroomSwipeSound;
	public AudioClip textClickSound;
	public AudioClip heartEffSnd;
	public AudioClip FBSnd;

	[Header("BgMusic")]
	public AudioClip splashAudio;
	public AudioClip bookAudio;
	public AudioClip tbedroomAudio;
	public AudioClip innaHouseAudio;
	public AudioClip dayAudio;
	public AudioClip nightAudio;
	public AudioClip partyAudio;
	public AudioClip cafeAudio;
	public AudioClip bobtommyroomAudio;
	public AudioClip innalilyroomAudio;
	public AudioClip dressroomAudio;
	public AudioClip wayschoolInnahouseAudio;
	public AudioClip smallAudio;
	public AudioClip classroomAudio;
	public AudioClip classroom1Audio;
	public AudioClip schoolAudio;
	public AudioClip ExcursionAudio;

	[Header("Phone Effects")]
    public AudioClip outgoingSound;
    public AudioClip ringingSound;
	public AudioClip schoolRingingSound;
	public AudioClip knockingSound;

    /// <summary>
    /// Gate for every Play method, while StopRinging ignores it. Its starting value comes from the
    /// serialized field.
    /// </summary>
    public bool isAudioOn;

	/// <summary>
	/// CharacterTalking checks these in the order male, female, profesor, and the first true flag
	/// wins, so setting two at once plays the earlier one.
	/// </summary>
	public static bool femaleSnd;
	public static bool maleSnd;
	public static bool profesorSnd;

	public AudioClip[] talkingSnds;
	public AudioClip[] talkingSndsFemale;
	
	
	void Awake()
	{
		if(Instance == null)
		{
			
			Instance = this;
		}else if(Instance != this){
			
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
		
	}

    public void MuteAudio()
    {
        musicAsrc.Stop();
        // Clearing the clip makes the next Play*BGMusic call see a different clip and start again.
        // EnableAudio itself restarts no music, so one of those methods must be called after it.
        musicAsrc.clip = null;
        // Effects are muted rather than stopped. talkingSrc is left as it is and is kept quiet
        // only through the isAudioOn check.
        effectsAsrc.mute = true;
        isAudioOn = false;
        passageAudioEffect.Stop();
        passageAudioEffect.mute = true;
        
    }

	public void EnableAudio()
	{
		effectsAsrc.mute = false;
		passageAudioEffect.mute = false;
		isAudioOn = true;
	}


	public void PlayMainMenuMusic()
	{
		// Asking for the track already assigned does nothing, so the music goes on without a
		// restart. Every Play*BGMusic method below repeats this check.
		if(isAudioOn && musicAsrc.clip != splashAudio){
		musicAsrc.clip = splashAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
	}
	public void PlayBookBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != bookAudio ){
		musicAsrc.clip = bookAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}

	public void PlayTbedroomBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != tbedroomAudio ){
		musicAsrc.clip = tbedroomAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}

	public void PlayInnaLilyBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != innalilyroomAudio ){
		musicAsrc.clip = innalilyroomAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}
	public void PlayInnaHouseBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != innaHouseAudio ){
		musicAsrc.clip = innaHouseAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}

	}
	public void PlayClassroomBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != classroomAudio ){
		musicAsrc.clip = classroomAudio;
		if(!musicAsrc.isPlaying)
			musicAsrc.Play();
		}
		
	}
	public void PlayClassroom1BGMusic()
	{
		if(isAudioOn && musicAsrc.clip != classroom1Audio ){
		musicAsrc.clip = classroom1Audio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}
	public void PlayCafeeBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != cafeAudio ){
		musicAsrc.clip = cafeAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}
	public void PlayWayschoolBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != wayschoolInnahouseAudio ){
		musicAsrc.clip = wayschoolInnahouseAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}

	}

	public void PlayBobTomroomBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != bobtommyroomAudio ){
		musicAsrc.clip = bobtommyroomAudio;
		if(!musicAsrc.isPlaying)
			musicAsrc.Play();
		}
		
	}

	public void PlayDayBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != dayAudio ){
		musicAsrc.clip = dayAudio;
		if(!musicAsrc.isPlaying)
			musicAsrc.Play();
		}

	}

	public void PlayDressroomBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != dressroomAudio ){
		musicAsrc.clip = dressroomAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}

	public void PlayNightBGMusic()
	{

		if(isAudioOn && musicAsrc.clip != nightAudio ){
		musicAsrc.clip = nightAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}

	}

	public void PlayPartyBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != partyAudio ){
		musicAsrc.clip = partyAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}

	}
	public void PlaySchoolBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != schoolAudio ){
		musicAsrc.clip = schoolAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}

	}
	public void PlayExcursionBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != ExcursionAudio ){
		musicAsrc.clip = ExcursionAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}
	public void PlaySmallBGMusic()
	{
		if(isAudioOn && musicAsrc.clip != smallAudio ){
		musicAsrc.clip = smallAudio;
				if(!musicAsrc.isPlaying)
					musicAsrc.Play();
		}
		
	}

	public void CharacterTalking()
	{
		if(isAudioOn)
		{
			if(maleSnd){
				// Integer Random.Range excludes its upper bound, so with five clips the index runs
				// from 0 to 4; an empty array throws here.
				talkingSrc.clip = talkingSnds[Random.Range(0, talkingSnds.Length)];
				talkingSrc.pitch = 1.08f;
			}else if(femaleSnd){
				talkingSrc.clip = talkingSndsFemale[Random.Range(0, talkingSndsFemale.Length)];
				talkingSrc.pitch = 1f;
			}else if(profesorSnd){
				// The professor voice reuses the male clips at a lower pitch, 0.82 against 1.08.
				talkingSrc.clip = talkingSnds[Random.Range(0, talkingSnds.Length)];
				talkingSrc.pitch = 0.82f;
			}else{
				// With no voice flag set, no clip is assigned and talkingSrc replays whatever clip
				// it last held.
				talkingSrc.pitch = 1f;
			}
			
			talkingSrc.Play();
		}
	}

	public void PlayRingingSound()
	{
		if(isAudioOn){
            // Phone, bell and knocking sounds share one source, so starting one cuts off any other
            // still playing.
            passageAudioEffect.clip = ringingSound;
            passageAudioEffect.Play();
		}
	}

	public void PlayOutgoingSound()
	{
        if (isAudioOn)
        {
            passageAudioEffect.clip = outgoingSound;
            passageAudioEffect.Play();
            // Only the outgoing sound vibrates, and only while audio is on.
            GameControl.Instance.Vibrate();
        }
	}

	public void PlaySchoolRingingSound()
	{
        if (isAudioOn)
        {
            passageAudioEffect.clip = schoolRingingSound;
            passageAudioEffect.Play();
        }
	}

	public void PlayKnockingSound()
	{
        if (isAudioOn)
        {
            passageAudioEffect.clip = knockingSound;
            passageAudioEffect.Play();
        }
	}

	public void StopRinging(){
        // Not gated by isAudioOn, and it stops whichever passage sound is playing, not just the
        // ringing.
        passageAudioEffect.Stop();
	}


    public void PlayClickSound()
    {
		// PlayOneShot leaves the source's clip unchanged and lets clicks overlap; the effect
		// methods below work the same way.
		if(isAudioOn)
            effectsAsrc.PlayOneShot(clickSound);
    }


   public void PlayCloseSound()
    {
        if (isAudioOn)
            effectsAsrc.PlayOneShot(closeSnd);
    }

    public void PlayBtnSound()
    {
        if (isAudioOn)
            effectsAsrc.PlayOneShot(btnSnd);
    }


    public void PlayChangeSwipeSound()
    {
        if (isAudioOn)
            effectsAsrc.PlayOneShot(changeroomSwipeSound);
    }

    public void PlayTextClickSound()
    {
        if (isAudioOn)
            effectsAsrc.PlayOneShot(textClickSound);
    }

    public void PlayHeartsSnd()
    {
        if(isAudioOn)
            effectsAsrc.PlayOneShot(heartEffSnd);
    }

	public void PlayFBSnd()
	{
		if(isAudioOn)
			effectsAsrc.PlayOneShot(FBSnd);
	}
}
