/*
 * Plays random tracks from a playlist, and other code steers it through static events without
 * needing a reference. Game code sets a volume factor through SetVolumeEvent, Pause or Play.
 * Update eases the audible volume toward that factor times the user's volume, pauses the source
 * once a pause has faded out, and switches to another random track when the current one's time
 * runs out. Input bindings skip tracks and change the user volume.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    /// <summary>
    /// Each enabled MusicPlayer adds its handlers in OnEnable and removes them in OnDisable.
    /// Callers use ?.Invoke, so nothing happens when no player is enabled.
    /// </summary>
    public static Action<float> SetVolumeEvent;
    public static Action StartNextTrackEvent;
    public static Action StartNextTrackIfPausedEvent;
    public static Action PauseTrackEvent;
    
    [Range(0, 1)] public float maxVolume = 1f;
    [Range(0, 1)] public float defaultVolume = 0.5f;
    /// <summary>
    /// Multiplied by the frame time to give the Lerp factor in Update. At 100 and 60 frames per
    /// second the factor clamps to 1, so a change arrives within a frame.
    /// </summary>
    public float fadeSpeed = 100;
    public MusicPlaylist playlist; 
    
    private float interpolatedVolume;
    /// <summary>
    /// volume is the game's factor: 0 for paused, 1 for playing, or a speed share from
    /// SetVolumeEvent. userVolume is the player's setting. The source plays at their product.
    /// </summary>
    private float volume = 1f;
    private float userVolume;
    /// <summary>
    /// Indices into playlist.tracks, both -1 until a track has been set.
    /// </summary>
    private int currentTrackID = -1;
    private int previousTrackID = -1;
    /// <summary>
    /// Seconds left in the current clip. It is set to the clip's length when a track is set and
    /// counted down in Update.
    /// </summary>
    private float currentTrackPlayTime;
    /// <summary>
    /// Set by Pause so that the source pauses only after the fade has reached zero. Play clears it.
    /// </summary>
    private bool pauseOnZeroVolume;
    
    private ControlBindings controls;
    private AudioSource source;
    

    class Fade
    {
        public enum FadeType
        {
            FadeIn,
            FadeOut,
            CrossFade
        }

        private FadeType fadeType;
        private double start;
        private double end;

        public Fade(FadeType fadeType, double start, double end)
        {
            this.fadeType = fadeType;
            this.start = start;
            this.end = end;
        }

        public float GetVolume(double currentTime)
        {
            if (fadeType == FadeType.FadeIn)
            {
                return Mathf.SmoothStep(0f, 1f, InterpolationValue(currentTime));
            }

            if (fadeType == FadeType.FadeOut)
            {
                return Mathf.SmoothStep(1f, 0f, InterpolationValue(currentTime));
            }
            
            return Mathf.Max(Mathf.SmoothStep(1f, 0f, InterpolationValue(currentTime)), Mathf.SmoothStep(0f, 1f, InterpolationValue(currentTime)));
        }

        public bool Done(double currentTime)
        {
            if (currentTime > end)
            {
                return true;
            }

            return false;
        }

        private float InterpolationValue(double currentTime)
        {
            if (currentTime < start)
            {
                return 0f;
            }
            
            if (currentTime > end)
            {
                return 1f;
            }
            
            return (float)((currentTime - start) / (end - start));
        }

        public double GetEnd()
        {
            return end;
        }
    }

    
    private void OnEnable()
    {
        source = GetComponent<AudioSource>();
        volume = 1f;
        userVolume = defaultVolume;
        SetNextTrack();
        Play();

        controls = new ControlBindings();
        controls.MusicControls.Enable();
        controls.MusicControls.Next.performed += ctx => { NextTrack(); };
        controls.MusicControls.Previous.performed += ctx => { PreviousTrack(); };
        controls.MusicControls.VolumeUp.performed += ctx => { UserVolumeUp(); };
        controls.MusicControls.VolumeDown.performed += ctx => { UserVolumeDown();};
        
        StartNextTrackEvent += StartNextTrack;
        SetVolumeEvent += SetVolume;
        PauseTrackEvent += this.Pause;
        StartNextTrackIfPausedEvent += StartNextTrackIfPaused;
    }

    private void OnDisable()
    {
        controls.MusicControls.Disable();
            
        StartNextTrackEvent -= StartNextTrack;
        SetVolumeEvent -= SetVolume;
        PauseTrackEvent -= this.Pause;
        StartNextTrackIfPausedEvent -= StartNextTrackIfPaused;
    }

    private void Update()
    {
        // Example: with interpolatedVolume 0.2, a target of 0.5 × 1 and a factor of 0.5, the
        // volume moves to 0.35 this frame.
        this.interpolatedVolume = Mathf.Lerp(this.interpolatedVolume, this.userVolume * this.volume, Mathf.Clamp01(Time.deltaTime * fadeSpeed));
        if (this.interpolatedVolume <= 0 && this.pauseOnZeroVolume)
        {
            pauseOnZeroVolume = false;
            this.source.Pause();
        }
        this.source.volume = this.interpolatedVolume;
        // When the track's remaining time runs out, a different random track is chosen. The time
        // stands still while Pause holds the source, so a paused player stays paused.
        if (this.currentTrackPlayTime <= 0)
        {
            this.source.Pause();
            this.SetNextTrack();
            this.source.Play();
        }
        if (this.source.isPlaying || this.volume > 0)
            this.currentTrackPlayTime -= Time.deltaTime;
    }

    /// <summary>
    /// Used when a new race starts. A track that is playing is left alone; otherwise a new random
    /// one starts at full volume.
    /// </summary>
    private void StartNextTrackIfPaused()
    {
        if (!this.source.isPlaying)
        {
            this.SetNextTrack();
            this.Play();
        }
    }
    
    /// <summary>
    /// Switches straight to a new random track at full volume.
    /// </summary>
    private void StartNextTrack()
    {
        this.volume = 1f;
        this.SetNextTrack();
        this.source.Play();
    }
    
    /// <summary>
    /// Draws again until the index differs from the current one. With two or more tracks a track
    /// never repeats straight away; with one track it repeats.
    /// </summary>
    private void SetNextTrack()
    {
        int trackID = Random.Range(0, this.playlist.tracks.Count);
        while (this.playlist.tracks.Count > 1 && this.currentTrackID == trackID)
        {
            trackID = Random.Range(0, this.playlist.tracks.Count);
        }

        SetTrack(trackID);
    }

    /// <summary>
    /// Keeps the outgoing index so PreviousTrack has one to return to, and resets the countdown to
    /// the new clip's full length.
    /// </summary>
    private void SetTrack(int trackID)
    {
        this.previousTrackID = this.currentTrackID;
        this.currentTrackID = trackID;
        this.source.clip = this.playlist.tracks[trackID];
        this.currentTrackPlayTime = this.source.clip.length;
    }

    private void SetVolume(float volume)
    {
        this.volume = volume;
    }

    /// <summary>
    /// Pause only sets a fade target, and Play right after it sets the factor back to 1, so the new
    /// clip starts at once.
    /// </summary>
    public void NextTrack()
    {
        Pause();
        SetNextTrack();
        Play();
    }

    /// <summary>
    /// Goes back to the track that played before the current one; pressed again, it returns.
    /// </summary>
    public void PreviousTrack()
    {
        if (this.previousTrackID < 0)
        {
            return;
        }
        Pause();
        SetTrack(this.previousTrackID);
        Play();
    }
    
    private void UserVolumeUp()
    {
        // Steps of 0.1, clamped to 0 through maxVolume. Example: with maxVolume 1, 0.95 goes up to
        // 1.0, and 0.05 goes down to 0.
        this.userVolume = Mathf.Clamp(this.userVolume + 0.1f, 0f, this.maxVolume);
    }
    
    private void UserVolumeDown()
    {
        this.userVolume = Mathf.Clamp(this.userVolume - 0.1f, 0f, this.maxVolume);
    }

    public void Mute()
    {
        this.source.mute = true;
    }

    public void UnMute()
    {
        this.source.mute = false;
    }

    /// <summary>
    /// Fades out instead of stopping. The factor goes to 0, and Update pauses the source once the
    /// eased volume has reached zero.
    /// </summary>
    public void Pause()
    {
        this.volume = 0f;
        this.pauseOnZeroVolume = true;
    }

    /// <summary>
    /// Starts at once, and the eased volume climbs from wherever it was.
    /// </summary>
    public void Play()
    {
        this.volume = 1f;
        this.pauseOnZeroVolume = false;
        source.Play();
    }
}
