/*
 * Plays sound effects through a rotating pool of audio sources, plus one separate source for
 * looping or long clips, with volumes read from player preferences. Awake loads the effect volume
 * and registers the first instance in a static field. Start mutes every source when the mute flag
 * is set or the stored volume is zero. Callers pick clips by index into the clips array, whose
 * entries pair with the volumes array.
 */
using UnityEngine;
using System.Collections;

public class scrAudioMute : MonoBehaviour {

	

	// Use this for initialization
	void Awake () {
	
		masterVolume = PlayerPrefs.GetFloat("volumeSfx",0.5f);
		
		if(special!=null){
			special.volume = masterVolume;
		}
		
		sTK = scrTimeKeeper.Instance;
		
		// Only the first instance to wake is registered; later ones leave the static field
		// unchanged.
		if(m_AudioMute == null){
			m_AudioMute = this;
		}
		
	}
	
	public static scrAudioMute m_AudioMute;
	
	public AudioSource[] sources;
	
	protected bool muted;
	
	public AudioClip[] clips; // clip used for multiple tracks
	
	public float[] volumes;
	
	public AudioSource special; // this audio source is used by clips longer than 1 second or which loop, it's volume is not affected by timescale, clips must exist in the
	// clips array
	
	protected int slot;
	
	public float masterVolume;
	
	
	// For random cutesy sound at menu
	
	public bool alwaysPlayRandom;
	public float randomDelay = 7f;
	public float baseDelay = 4f;
	protected float currentDelay = 10f;
	
	
	protected scrTimeKeeper sTK;
	
	// Use this for initialization
	void Start () {
		slot = 0;
		
		
		bool mute = false;
		
		if(PlayerPrefs.GetInt("sfxMute",0) == 1 || PlayerPrefs.GetFloat("volumeSfx",0.5f) == 0){
			mute = true;
		}
		
		foreach(AudioSource src in sources){
			src.mute = mute;
		}
		
		if(special != null){
			
			special.mute = mute;
			
		}
		
	}
	
	void Update(){
		
		if(alwaysPlayRandom){
			
			currentDelay -= Time.deltaTime;
			
			// The first random sound comes after 10 seconds, then every baseDelay to baseDelay
			// plus randomDelay seconds, which is 4 to 11 by default.
			if(currentDelay < 0){
				
				currentDelay = baseDelay + (Random.value * randomDelay);
				
				PlaySFX((int)(Random.value * clips.Length));
				
			}
			
		}
		
	}
	
	public void PlaySFX(int index){
		
		if(!muted){
			
			// Stopping the slot first cuts off whatever it was playing. With three sources,
			// successive calls use slots 0, 1, 2, 0 and so on.
			sources[slot].Stop();
			
			sources[slot].volume = volumes[index] * masterVolume;
			
			sources[slot].PlayOneShot(clips[index]);
			
			slot = (slot+1)%sources.Length;
			
		}
		
	}
	
	public bool IsSpecialPlaying(){
		
		return special.isPlaying;
		
	}
	
	public void LoopSpecial(int index){
		
		if(!muted){
			special.Stop();
			
			special.volume = volumes[index] * masterVolume;
			
			special.loop = true;
			
			special.clip = clips[index];
			
			special.Play();
		}
				
	}
	
	public void StopSpecial(){
		
		if(special != null && special.isPlaying){
			special.Stop();
		}
				
	}
	
	public void SetSpecialPitch(float newPitch){
		
		special.pitch = newPitch;
		
		
	}
	
	public void PlaySpecial(int index){
		
		if(!muted && special != null){
			special.Stop();
			
			special.volume = volumes[index] * masterVolume;
			
			special.loop = false;
			
			special.PlayOneShot(clips[index]);
		}
				
	}
	
	public void SetMasterVolume(float vol){
		
		if(special!=null){
			// Rescales the special source in proportion: at 0.4 with master 0.5, a new master of
			// 1.0 gives 0.8.
			special.volume = special.volume*vol/masterVolume;			
		}

		masterVolume = vol;
		
	}
	
	public void PlaySFXDelayed(int index, float waitTime){
		
		StartCoroutine(DelayedSFX(index, waitTime));
		
	}
	
	IEnumerator DelayedSFX(int index, float waitTime){
		
		yield return new WaitForSeconds(waitTime);
		
		// The sound is dropped if the game ended during the wait.
		if(!sTK.b_gameOver){
			PlaySFX(index);
		}
		
	}	
	
	
}
