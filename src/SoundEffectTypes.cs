


/*
 * Holds the game's music fade state machine, plain serializable groups of sound clips, the music
 * track that rotates between its audio sources, and a looping sound with an optional female
 * variant. MusicController owns no audio of its own: each ManualUpdate it writes volumes onto the
 * SoundEffectManager's MusicTracks, scaling the master music volume by a 0 to 1 fade Tween. FadeIn
 * and FadeOut requests only change _state and queue _nextState, so ManualUpdate must be called
 * every frame for any fade to progress. LoopingSound works the same way: TurnOn and TurnOff set a
 * state that Update then ramps.
 */
using System.Collections.Generic;
using UnityEngine;


#region composition classes

public class MusicController {

    private enum eState {

        FadeOut,
        FadeIn,
        Silence,
        Playing,
        SpecalCaseCredits

    }

    public bool Active = true;
    /// <summary>
    /// _state is what ManualUpdate runs now; _nextState and _nextStateParam are the request it
    /// moves to once the current fade ends, so a request made mid-fade is queued rather than
    /// cutting the sound.
    /// </summary>
    private eState _state = eState.Silence;
    private eMusicTrack _stateParam = eMusicTrack.FrontEnd;

    private eState _nextState = eState.Silence;
    private eMusicTrack _nextStateParam = eMusicTrack.FrontEnd;

    private SoundEffectManager _sfxManager;
    private Tween _fadeTween01;
    /// <summary>
    /// Fade-in length carried from a FadeIn request through a fade-out until the queued track
    /// starts.
    /// </summary>
    private float _nextStateFadeDur;

    public MusicController(SoundEffectManager sfxManager) {
        _sfxManager = sfxManager;
    }

    public float TweenValue {
        get {
            if (_fadeTween01 == null) return 0f;
            return _fadeTween01.Value;
        }
    }

    public string State {
        get {
            return _state.ToString();
        }
    }

    public string NextState {
        get {
            return _nextState.ToString();
        }
    }

    public void ManualUpdate() {

        // While deactivated, fades are frozen and no volumes are written, so a fade picks up where
        // it stopped after Activate.
        if (!Active) return;

        

        switch (_state) {

            case eState.FadeIn: {

                    // The tween runs from 0 to 1, so the playing track's volume is the fader times
                    // the master music volume; for example, a fader of 0.5 with a master volume of
                    // 0.8 gives 0.4. Every other track is forced to 0 so no old music leaks
                    // through.
                    _fadeTween01.Update(Time.deltaTime);

                    float faderAlpha = _fadeTween01.Value;
                    float volume = faderAlpha * _sfxManager.MasterMusicVolume;
                    
                    foreach (eMusicTrack key in _sfxManager.MusicTracks.Keys) {
                        if (key == _stateParam) _sfxManager.MusicTracks[key].Source.volume = volume;
                        else _sfxManager.MusicTracks[key].Source.volume = 0;
                    }

                    // Normally _nextState is Playing here, so the track settles at full volume.
                    if (_fadeTween01.IsFinished()) {
                        _state = _nextState;
                        _nextState = eState.Playing;
                    }

                    break;
                }

            case eState.FadeOut: {

                    _fadeTween01.Update(Time.deltaTime);

                    float faderAlpha = _fadeTween01.Value;
                    float volume = faderAlpha * _sfxManager.MasterMusicVolume;
                    // Fading out lowers every track together, since more than one track may still
                    // be audible.
                    foreach (eMusicTrack key in _sfxManager.MusicTracks.Keys) {
                        _sfxManager.MusicTracks[key].Source.volume = volume;
                    }

                    // Music is stopped only after the fade reaches its end, then the queued
                    // request is carried out: a queued FadeIn starts its track from silence, and a
                    // queued Silence just settles.
                    if (_fadeTween01.IsFinished()) {
                        _sfxManager.StopAllMusic();

                        if (_nextState == eState.FadeIn) {
                            eMusicTrack newTrack = _nextStateParam;
                            SilenceToFadeIn(newTrack, _nextStateFadeDur);
                        } else if (_nextState == eState.Silence) {
                            _state = eState.Silence;
                            _nextState = eState.Silence;
                        }
                    }

                    break;
                }

            case eState.Silence:

                break;

            // Each frame, enabled sources are held at the master music volume, so a change to that
            // setting is heard at once.
            case eState.Playing:
                foreach (var k in _sfxManager.MusicTracks.Keys) {
                    if (_sfxManager.MusicTracks[k].Source.enabled) {
                        _sfxManager.MusicTracks[k].Source.volume = _sfxManager.MasterMusicVolume;
                    }
                }
                break;

        }

    }

    /// <summary>
    /// Cuts all music with no fade and clears any queued track.
    /// </summary>
    public void Stop() {

        if (_state == eState.Silence) return;

        _state = eState.Silence;
        _nextState = eState.Silence;
        _sfxManager.StopAllMusic();

    }

    public void FadeIn(eMusicTrack id) {
        FadeIn(id, _sfxManager.MusicFadeDuration, _sfxManager.MusicFadeDuration);
    }


    /// <summary>
    /// Picks a transition from the current state: from Silence the track starts fading in at once,
    /// a fade-in in progress is turned into a fade-out from its current fader value so the volume
    /// does not jump, full playback fades out from 1, and an existing fade-out keeps running while
    /// only the queued track changes, so the latest request wins.
    /// </summary>
    public void FadeIn(eMusicTrack id, float fadeOutDuration, float fadeInDuration) {

        switch (_state) {

            case eState.Silence: {
                    SilenceToFadeIn(id);
                    break;
                }

            case eState.FadeIn:

                _state = eState.FadeOut;
                // The new tween starts at the current fader value rather than 1, continuing the
                // volume the listener hears now.
                _fadeTween01 = new Tween(_fadeTween01.Value, 0, (1 - _fadeTween01.Value) * fadeOutDuration);
                _nextState = eState.FadeIn;

                _nextStateParam = id;
                _nextStateFadeDur = fadeInDuration;
                break;

            case eState.Playing:           
                _state = eState.FadeOut;
                _fadeTween01 = new Tween(1f, 0f, fadeOutDuration);
                _nextState = eState.FadeIn;

                _nextStateParam = id;
                _nextStateFadeDur = fadeInDuration;
                break;

            case eState.FadeOut:
                _nextState = eState.FadeIn;

                _nextStateParam = id;
                _nextStateFadeDur = fadeInDuration;
                break;

        }

    }

	/// <summary>
	/// Starts a fade-in from silence using the manager's default fade length.
	/// </summary>
	void SilenceToFadeIn( eMusicTrack id )
	{
		SilenceToFadeIn( id, _sfxManager.MusicFadeDuration );
	}


    void SilenceToFadeIn(eMusicTrack id, float duration) {
        _state = eState.FadeIn;
        _nextState = eState.Playing;

        _stateParam = id;
        // The fader starts at 0 and ManualUpdate raises the track's volume from there.
        _fadeTween01 = new Tween(0f, 1f, _sfxManager.MusicFadeDuration);

        var track = _sfxManager.MusicTracks[ _stateParam ];
        // NewTrack picks one of the track's sources and enables it at the fader's start value plus
        // 0.0001, which is 0.0001.
        track.NewTrack( _fadeTween01.Value + 0.0001f );
    }

    public void FadeOut() {

        float fade = _sfxManager.MusicFadeDuration;
        FadeOut(fade);
    }

    /// <summary>
    /// Fades toward silence: nothing happens when already silent, and a fade-out in progress only
    /// has its queued track replaced by silence.
    /// </summary>
    public void FadeOut( float duration ) {

        switch (_state) {

            case eState.Silence:
                break;

            case eState.FadeOut:

                _nextState = eState.Silence;

                break;

            case eState.FadeIn:

                _state = eState.FadeOut;
                _nextState = eState.Silence;
                // Length scales with the current fader so the rate of fall matches a full fade; a
                // fader of 0.4 with a duration of 1 second gives 0.4 seconds.
                _fadeTween01 = new Tween(_fadeTween01.Value, 0, duration * _fadeTween01.Value);

                break;

            case eState.Playing:
                _state = eState.FadeOut;
                _nextState = eState.Silence;
                _fadeTween01 = new Tween(1f, 0f, duration);
                break;

        }

    }

    /// <summary>
    /// Counts a fade-in heading for Playing as playing, then requires the track's current source to
    /// be enabled; a track missing from MusicTracks gives false.
    /// </summary>
    public bool IsPlaying(eMusicTrack track) {

        if (_state != eState.Playing && !(_state == eState.FadeIn && _nextState == eState.Playing)) return false;

        foreach (eMusicTrack key in _sfxManager.MusicTracks.Keys) {
            if (key == track) {
                var source = _sfxManager.MusicTracks[key].Source;
                if (source.enabled) return true;
            }
        }

        return false;
    }

    public eMusicTrack DebugStateParam {
        get { return _stateParam; }
    }

    /// <summary>
    /// Applies only in Playing; during a fade, ManualUpdate already recomputes volumes from the
    /// master volume every frame.
    /// </summary>
    internal void ApplyVolume( float volume ) {
        if( _state == eState.Playing ) {
            foreach (eMusicTrack key in _sfxManager.MusicTracks.Keys) {
                if (_sfxManager.MusicTracks[key].Source.enabled) {
                    _sfxManager.MusicTracks[key].Source.volume = volume;
                }
            }
        }
    }

	/// <summary>
	/// Resumes only the sources that Deactivate found enabled and paused.
	/// </summary>
	public void Activate() {

        Active = true;

        foreach (var key in _sfxManager.MusicTracks.Keys) {
            var track = _sfxManager.MusicTracks[key];
            if (track.WasEnabled) {
                track.Source.Play();
            }
        }
    }

    /// <summary>
    /// WasEnabled is reset to false for every track first, so a track that was off at this call is
    /// not resumed by a flag left over from an earlier call.
    /// </summary>
    public void Deactivate() {

        Active = false;

        foreach (var key in _sfxManager.MusicTracks.Keys) {
            var track = _sfxManager.MusicTracks[key];
            track.WasEnabled = false;
            if (track.Source.enabled) {
                track.WasEnabled = true;
                track.Source.Pause();
            }
        }

	}

}
#endregion

#region SFX classes
[System.Serializable]
public class AdjustableSoundEffect{
    public AudioClip Clip;
    
}

[System.Serializable]
public class CritterSoundEffects{
    [ShowFor("USER-PROGRAMMER")]
    public bool HasParent;
    [ShowFor("USER-PROGRAMMER")]
    public eCritterType Parent = eCritterType.Caveman;

    //SFX
    public AdjustableSoundEffect Death;
    public AdjustableSoundEffect Move;
    public AdjustableSoundEffect MoveAlt;
    public AdjustableSoundEffect TakeDamage;
    public AdjustableSoundEffect SpecialAttack;
    public AdjustableSoundEffect SpecialAttackII;
    public AdjustableSoundEffect Attack;
    public AdjustableSoundEffect Stagger;
    public AdjustableSoundEffect CavemanStartSlam;
}

[System.Serializable]
public class CrewSoundEffects{
    public AdjustableSoundEffect Death;
    public AdjustableSoundEffect Move;
    public AdjustableSoundEffect MoveAlt;
    public AdjustableSoundEffect Yawn;
    public AdjustableSoundEffect TakeDamage;
    public AdjustableSoundEffect YayJump;
    public AdjustableSoundEffect OnMeet;
    public AdjustableSoundEffect OnHire;
    public AdjustableSoundEffect OnDismiss;
    public AdjustableSoundEffect OnPickupTablet;
    public AdjustableSoundEffect OnConfirmOrder;

    /// <summary>
    /// A property, so Unity's serializer does not save it; it is filled at runtime by Init.
    /// </summary>
    public float YawnLengthSecs { get; set; }

    /// <summary>
    /// Yawn.Clip must be assigned before this runs, or reading its length fails.
    /// </summary>
    internal void Init() {
        YawnLengthSecs = Yawn.Clip.length;
    }
}

[System.Serializable]
public class HeroUniversal{
    //LANTERN
    public AdjustableSoundEffect LanternOut;
    public AdjustableSoundEffect LanternAway;
	public AdjustableSoundEffect MacheteOut;
	public AdjustableSoundEffect MacheteAway;


    // ATTACK
    public AdjustableSoundEffect MacheteSwing;
    public AdjustableSoundEffect MacheteBackSlash;
    public AdjustableSoundEffect Move;
    public AdjustableSoundEffect MoveAlt;
    public AdjustableSoundEffect OnDash;
    public AdjustableSoundEffect OnRoll;
    public AdjustableSoundEffect OnSpin;
    public AdjustableSoundEffect ShootGun;
    public AdjustableSoundEffect OnInsufficientStamina;
    public AdjustableSoundEffect Whistle;
    
}

[System.Serializable]
public class HeroSoundEffects{
    public AdjustableSoundEffect OnShout;
    public AdjustableSoundEffect OnWhistle;
    public AdjustableSoundEffect OnHeroDie;
    public AdjustableSoundEffect OnHeroYawn;
    public AdjustableSoundEffect OnMacheteGrunt;
    public AdjustableSoundEffect OnHeroHurt;
    public AdjustableSoundEffect OnJump;
    public AdjustableSoundEffect OnLand;
    public AdjustableSoundEffect OnPickupTablet;
    public AdjustableSoundEffect OnDropTablet;
}

[System.Serializable]
public class MusicTrack {
    /// <summary>
    /// Alternative sources for one track id; SourceIndex selects the one that Source and IsOn use.
    /// </summary>
    public AudioSource[] SourceList;

    public int SourceIndex { get; set; }
    public AudioSource Source {
        get { return SourceList[SourceIndex]; }
    }

    public bool IsOn() {
        return Source.enabled;
    }

    public eMusicTrack Id;

    private Tween _tween;

    private bool _fadeOut;

    public bool WasEnabled;

    #region track rotation

    /// <summary>
    /// The index chosen by the last call, or -1 before any, so that on the first call every index
    /// is a candidate.
    /// </summary>
    private int _lastTrack = -1;

    public MusicTrack() {
        SourceIndex = 0;
    }

    internal void ChooseRandom() {

        // With a single source, Random.Range(0, 1) gives 0 because the integer overload excludes
        // its upper bound.
        if( SourceList.Length <= 1 ) {
            SourceIndex = Random.Range( 0, SourceList.Length );
            _lastTrack = SourceIndex;
            return;
        }

        // Candidates are every index except the last one chosen; with three sources and a last
        // choice of 1, the candidates are 0 and 2.
        List<int> available = new List<int>();
        for( int e = 0; e < SourceList.Length; e++ ) {
            if( e != _lastTrack ) available.Add( e );
        }

        SourceIndex = U.Pick( available );
        _lastTrack = SourceIndex;

    }

    /// <summary>
    /// Silences and disables the current source before switching, so the previous choice is not
    /// left playing; the new one is enabled at the given starting volume p.
    /// </summary>
    public void NewTrack( float p ) {
        Source.enabled = false;
        Source.volume = 0;

        ChooseRandom();

        Source.enabled = true;
        Source.volume = p;
    }

    #endregion
}

[System.Serializable]
public class Menu {

    //  MENU
    public AdjustableSoundEffect OnNavigate;
    public AdjustableSoundEffect OnBack;
    public AdjustableSoundEffect OnAccept;
    public AdjustableSoundEffect OnCancel;
    public AdjustableSoundEffect OnBuyAbility;
    public AdjustableSoundEffect OnMapOpen;
    public AdjustableSoundEffect OnMapClose;
    public AdjustableSoundEffect OnWorkbenchOpen;
    public AdjustableSoundEffect OnWorkbenchClose;
    public AdjustableSoundEffect OnPauseMenuOpen;
    public AdjustableSoundEffect OnPauseMenuClose;
    public AdjustableSoundEffect OnIslandSelect;
    public AdjustableSoundEffect OnNavigateUpgrade;
    public AdjustableSoundEffect OnNavigateChooseIsland;

    public AdjustableSoundEffect OnIslandArrive;
    public AdjustableSoundEffect OnWorkbencLeaveIsland;
    public AdjustableSoundEffect OnCannotSelect;
}

[System.Serializable]
public class BossSFX {

    public AdjustableSoundEffect OnGateUp;

    public AdjustableSoundEffect OnCannonFire;

    public AdjustableSoundEffect OnCannonFireMine;

    public AdjustableSoundEffect OnCanonExplode;
    public AdjustableSoundEffect OnBombsDrop;
    public AdjustableSoundEffect OnBombsExplode;

    //INTRO
    public AdjustableSoundEffect DanceIntroJungle;
    public AdjustableSoundEffect DanceIntroDesert;
    public AdjustableSoundEffect DanceIntroSwamp;
    public AdjustableSoundEffect DanceIntroSnow;
    public AdjustableSoundEffect DanceIntroAtlantis;

    public AdjustableSoundEffect Angry01;
    public AdjustableSoundEffect Angry02;
    public AdjustableSoundEffect Jump;
    public AdjustableSoundEffect JumpOutOfArena;
    public AdjustableSoundEffect Taunt;
    public AdjustableSoundEffect Idle;
    public AdjustableSoundEffect Getup;
    public AdjustableSoundEffect Win;
    public AdjustableSoundEffect JumpAttack;
    public AdjustableSoundEffect Death;
    public AdjustableSoundEffect HitPlayer;    
    public AdjustableSoundEffect HitWall;
    public AdjustableSoundEffect[] Shoot;
    public AdjustableSoundEffect RockKick;
    public AdjustableSoundEffect PortalOn;
    public AdjustableSoundEffect CrowdToPortal;
    public AdjustableSoundEffect HeroThroughPortal;
    public AdjustableSoundEffect CrewRunMale1;
    public AdjustableSoundEffect CrewRunMale2;
    public AdjustableSoundEffect CrewRunFemale1;
    public AdjustableSoundEffect CrewRunFemale2;
}

[System.Serializable]
public class EnvSound {

    public AdjustableSoundEffect OnFindItem;
    public AdjustableSoundEffect OnMeetFool;
    public AdjustableSoundEffect OnCollectCoin;
    public AdjustableSoundEffect OnCollectXP;

    public AdjustableSoundEffect OnDestroyCrate;
    public AdjustableSoundEffect OnDestroyBush;
    public AdjustableSoundEffect OnDestroyFence;
    public AdjustableSoundEffect OnHitWreck;
    public AdjustableSoundEffect OnDestroyWreck;
    public AdjustableSoundEffect OnFruitHeal;
    public AdjustableSoundEffect OnFruitShake;
    public AdjustableSoundEffect OnFruitExpire;
    public AdjustableSoundEffect OnTabletIntoMapTable;
    public AdjustableSoundEffect OnDoorOpen;
    public AdjustableSoundEffect OnGainHPNotHealthPack;
    public AdjustableSoundEffect OnWakeUp;
    public AdjustableSoundEffect OnDig;
    public AdjustableSoundEffect OnChestOpen;
    public AdjustableSoundEffect OnHammer;
    public AdjustableSoundEffect OnBridgePieceAppear;
    public AdjustableSoundEffect OnExplodeGeneric;
    public AdjustableSoundEffect OnFoolScream;

    public AdjustableSoundEffect OnItemUse;

    public AdjustableSoundEffect OnTreasureItem;

    public AdjustableSoundEffect OnMinisaurusClang;

    public AdjustableSoundEffect OnTriggerTrap;
    public AdjustableSoundEffect OnBulletExplodeScatter;
    public AdjustableSoundEffect OnBulletExplode;

    public AdjustableSoundEffect OnBulletOutOfRange;

    /// <summary>
    /// The Coin, grunt and swing values below are tuning read by callers of this class; the runtime
    /// properties at the end are not saved, since Unity serializes fields only.
    /// </summary>
    public float CoinMaxPitch = 2f;
	public float CoinPitchIncrease = 0.2f;
	public float CoinPitchWindowSecs = 0.4f;
	public float CoinMaxDelay = 1f;
	public float CoinDelayIncrease = 0.03f;
	public float CointDelayWindowSecs = 0.2f;
    public float CoinSFXIgnoreCooldown = 0.382f;

    /// <summary>
    /// Range limits the inspector slider to 0 to 1.
    /// </summary>
    [Range(0, 1)]
    public float RandomPitchVariationSwing = 0.1f;
    [Range(0, 1)]
    public float RandomPitchVariationGrunt = 0.1f;
    [Range(0, 1)]
    public float GruntChance = 0.5f;
    public bool RandomlyPlayBackSlash = true;

    public float MinGruntSpacingSecs = 1.5f;
    public float CoinLastPlayTimeStamp { get; set; }
    public float CoinLastCollectTimeStamp { get; set; }

    public float CoinPitch { get; set; }
    public float CoinDelay { get; set; }
    public float LastGruntTimeStamp { get; set; }
}

#endregion

/// <summary>
/// One looping sound with an optional female variant; _currentSound is whichever source TurnOn last
/// chose, and every fade acts on it alone.
/// </summary>
public class LoopingSound {

    private AudioSource _soundMale;
    private AudioSource _soundFemale;

    private AudioSource _currentSound;

    public LoopingSound(AudioSource soundM, AudioSource soundF = null) {
        _soundMale = soundM;
        _soundFemale = soundF;
        _currentSound = soundM;
    }

    private bool _forceRestart;

    private bool _wasActive;

    private eLoopState _state = eLoopState.Ignore;

    public bool IsActive {
        get {
            if (_currentSound == null) return false;
            return _currentSound.enabled;
        }
    }

    /// <summary>
    /// Must be called each frame for the fades started by TurnOn and TurnOff to move.
    /// </summary>
    public void Update() {
        Update(Time.deltaTime);
    }
    private void Update(float dt) {

        switch (_state) {

            case eLoopState.Ignore:

                break;

            case eLoopState.In:
                // Lerp moves dt times 5 of the way to the master SFX volume each step; at 0.0166
                // seconds that is about 8% of the remaining gap per frame.
                _currentSound.volume = Mathf.Lerp(_currentSound.volume, SoundEffectManager.Instance.MasterSfxVolume, dt * 5);

                if (_currentSound.volume == 1) {
                    _state = eLoopState.Ignore;
                }

                break;

            case eLoopState.Out:
                // Fades out four times faster than it fades in; at 0.0166 seconds each step
                // removes about 33% of the remaining volume.
                _currentSound.volume = Mathf.Lerp(_currentSound.volume, 0, dt * 20);

                // Once the volume reaches zero the source is disabled, which is what makes
                // IsActive false.
                if (_currentSound.volume == 0) {
                    _currentSound.enabled = false;
                    _state = eLoopState.Ignore;
                }

                break;

        }

    }

    /// <summary>
    /// When idle, both sources get the new volume; during a fade, only the current source is
    /// capped, so the fade never goes above the new volume.
    /// </summary>
    public void SetVolume(float volume) {

        switch (_state) {

            case eLoopState.Ignore:
                _soundMale.volume = volume;
                if (_soundFemale != null) _soundFemale.volume = volume;
                break;

            case eLoopState.In:
                if (_currentSound.volume > volume)
                    _currentSound.volume = volume;
                break;

            case eLoopState.Out:

                if (_currentSound.volume > volume)
                    _currentSound.volume = volume;

                break;

        }

        // Runs one step of about a frame at 60 frames per second so the change takes effect now,
        // not on the next Update.
        Update(0.0166f);
    }

    /// <summary>
    /// This overload always uses the male source and disables the female one if it exists.
    /// </summary>
    public void TurnOn(bool forceRestart = false) {
        if (_soundFemale) _soundFemale.enabled = false;
        _currentSound = _soundMale;

        _currentSound.enabled = true;
        _state = eLoopState.In;

        if (_forceRestart) {
            _currentSound.Stop();
            _currentSound.time = 0;
        }

        _currentSound.Play();
    }

    /// <summary>
    /// Only the source for the given gender stays enabled; the other is disabled so the two never
    /// play together.
    /// </summary>
    public void TurnOn(eGender gender, float delay, bool forceRestart = false) {
        if (gender == eGender.Male) {
            _soundFemale.enabled = false;
            _currentSound = _soundMale;
        } else {
            _soundMale.enabled = false;
            _currentSound = _soundFemale;
        }

        _currentSound.enabled = true;
        _state = eLoopState.In;

        if (_forceRestart) {
            _currentSound.Stop();
            _currentSound.time = 0;
        }

        // A sound already playing is not restarted, so repeated calls during play keep it
        // continuous.
        if (!_currentSound.isPlaying) {
            // The delay in seconds is converted to samples at 44100 per second; a delay of 0.5
            // gives 22050.
            _currentSound.Play((ulong)Mathf.FloorToInt(44100 * delay));
        }
    }

    public void TurnOff() {
        _state = eLoopState.Out;
    }

    /// <summary>
    /// Records whether the sound was audible so Activate can bring back only that case; with no
    /// current source there is nothing to resume.
    /// </summary>
    public void Deactivate() {

        if( _currentSound == null ) {
            _wasActive = false;	
            return;
        }

        _wasActive = IsActive && _currentSound.isPlaying;
        _currentSound.enabled = false;
	}

	/// <summary>
	/// Play starts the source again after Deactivate disabled it.
	/// </summary>
	public void Activate() {
        if(_wasActive) {
            _currentSound.enabled = true;
            _currentSound.Play();
        }
    }
}
