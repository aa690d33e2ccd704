/*
 * Persistent music controller that drives a LevelMusicManager between menu music, two alternating
 * level tracks and one-off tracks, honouring a music mute preference. A request to change track
 * sets a pending code and stops the manager. Update starts the new track only once the manager is
 * no longer fading out. Playback volume is the stored music volume times a separate multiplier.
 */
using UnityEngine;

public class scrAudioSequencer : MonoBehaviour {
	
	/// <summary>
	/// Pending request: -1 means none, 0 menu music, 1 the next level track, 2 resume the current
	/// level track.
	/// </summary>
	private int gotoMusic = -1;
	
	public LevelMusicManager mm;
	public float masterVolume;
	public float mVol;
	
	// single instance
    private static scrAudioSequencer instance;
    
	private scrAudioSequencer() {		
    }


    /// <summary>
    /// Returns null outside play mode; otherwise finds and caches the first instance in the scene.
    /// </summary>
    public static scrAudioSequencer Instance {
        get {
			if (!Application.isPlaying)
            	return null;
				
			if (instance==null) {
				instance = (scrAudioSequencer)FindObjectOfType(typeof(scrAudioSequencer));
			}
            return instance;
        }
    }
	
	public void SetMasterVolume(float vol){
		
		masterVolume = vol;		
		mm.volume = masterVolume*mVol;
		
	}
	
	public void SetVolume(float vol){
		
		mVol = vol;		
		mm.volume = masterVolume*mVol;
		
	}
	
	public float pitch{
		
		get{
			return mm.pitch;			
		}
	
		set{
			mm.pitch = value;
		}
		
	
	}
	
	protected bool playing;
	
	private int levelMusicIndex;
	private int currMusicIndex;
	
	private bool levelMusicPlaying;
	private bool PlayApplause;
	
	private float currPitchLevel = 1;


	protected bool mirroring;
	
	// Use this for initialization
	void Awake () {
		
		// Kept across scene loads so music continues between levels.
		DontDestroyOnLoad(this);
		
		playing = false;
		
		masterVolume = PlayerPrefs.GetFloat("volumeMusic", 0.5f);
		mVol = 1;
	}
	
	void Start () {
		
		mm.volume = masterVolume * mVol;
		
		mm.Stop();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(gotoMusic == 0 && !mm.fadingOut){
			
			levelMusicPlaying = false;
			mm.volume = masterVolume*mVol; // ensure theme music is played at an audible volume
			mm.PlayMenuMusic();
			mm.volume = masterVolume*mVol;
			gotoMusic = -1;
									
		} else if (gotoMusic == 1 && !mm.fadingOut){
			
			levelMusicPlaying = true;
			mm.PlayAmbientSound(levelMusicIndex);
			
			currMusicIndex = levelMusicIndex;
			
			// Alternates between tracks 0 and 1, so successive level starts play 0, 1, 0.
			levelMusicIndex = (levelMusicIndex + 1)%2;
			
			gotoMusic = -1;
			
		} else if (gotoMusic == 2 && !mm.fadingOut){
			
			levelMusicPlaying = true;
			mm.PlayAmbientSound(currMusicIndex);
			gotoMusic = -1;
			
		}
		
	}
	
	public void Stop(){
		
		mm.Stop();
		
	}
		
	public void PlayLevelMusic(){
		
		if(PlayerPrefs.GetInt("bgmMute",0)==0){
		
			gotoMusic = 1;
			mm.Stop();
			
		}
		
	}
	
	public void PlayThemeMusic(){
		
		// Skipped when the menu music is already the active track, so that it does not restart.
		if(PlayerPrefs.GetInt("bgmMute",0)==0 && mm.audioTag != LevelMusicManager.TAG_MENU){
			
			gotoMusic = 0;
			mm.Stop();
			
		}
		
	}
	
	public void PlayRainbowMusic(){
		
		levelMusicPlaying = false;
		
		if(PlayerPrefs.GetInt("bgmMute",0)==0){
			// Unlike the queued requests, this plays at once without waiting for a fade.
			mm.PlayAmbientSound(2);
		}
		
	}
	
	public void PlayGameOverMusic(){
				
		if(PlayerPrefs.GetInt("bgmMute",0)==0){
				
			mm.PlayAmbientSound(5);
			
		}
		
	}
	
	public void ResumeLevelMusic(){
		
		if(PlayerPrefs.GetInt("bgmMute",0)==0){
		
			mm.Stop();
			
			gotoMusic = 2;
			
		}
		
	}


	void screenMirroringDidStartEvent()
	{
		mirroring = true;
	}


	void screenMirroringDidStopEvent()
	{
		mirroring = false;
	}
}
