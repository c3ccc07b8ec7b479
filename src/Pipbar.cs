using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Animates one pip at a time. State says whether a scale-in, a scale-out or nothing is running.
/// </summary>
public class PipTransition
{
    public ePipOperation State { get; set; }

    private Pipbar _bar;
    private float _inTime;
    private float _outTime;

    private Tween _tween;
    private int _target;

    public PipTransition( Pipbar bar, float inTime, float outTime )
    {
        State = ePipOperation.Nothing;
        _bar = bar;
        _inTime = inTime;
        _outTime = outTime;
    }

    public void ManualUpdate()
    {
        switch( State )
        {
            case ePipOperation.Nothing:
                break;
            case ePipOperation.Adding:
                _tween.Update(Time.deltaTime);
                _bar.SetPipScale01(_target, _tween.Value );
                if( _tween.IsFinished() ) State = ePipOperation.Nothing;
                break;
            case ePipOperation.Removing:
                _tween.Update(Time.deltaTime);
                _bar.SetPipScale01(_target, _tween.Value);
                if( _tween.IsFinished() )
                {
                    // The pip is deactivated only when the shrink ends, so until then it still
                    // counts as displayed.
                    _bar.GetPip(_target).SetActive( false );
                    State = ePipOperation.Nothing;
                }
                break;
        }
    }

    internal void Reverse()
    {
        switch (State)
        {
            case ePipOperation.Adding:
                State = ePipOperation.Removing;
                // The duration scales with the distance left to travel. Example: reversing an add
                // at value 0.6 with outTime 0.3 takes 0.18s back to 0.
                _tween = new Tween(_tween.Value, 0f, _tween.Value * _outTime, Tween.EaseOutSine);
                break;
            case ePipOperation.Removing:
                State = ePipOperation.Adding;
                _tween = new Tween(_tween.Value, 1f, (1f - _tween.Value) * _inTime, Tween.EaseInSine);
                break;                
        }
    }

    public void AddPip()
    {
        State = ePipOperation.Adding;
        _target = _bar.GetNextInactivePipIndex();
        // The pip is activated before it grows, so Update counts it as displayed on the next frame
        // and does not request another add.
        _bar.GetPip( _target ).SetActive( true );
        _bar.SetPipScale01(_target, 0f );
        _tween = new Tween(0.001f, 1f, _inTime, Tween.EaseOutElastic);
    }

    public void RemovePip()
    {
        State = ePipOperation.Removing;
        // Removal always shrinks the last active pip, starting from full scale.
        _target = _bar.GetMostRecentActivePipIndex();
        _tween = new Tween(1f, 0.001f, _outTime, Tween.EaseInSine );
    }
}

/// <summary>
/// The main health bar plus up to PipCacheSize extra pip bars. _bars[0] is the main bar and
/// _bars[1..] are the pips, in layout order.
/// </summary>
public class Pipbar : MonoBehaviour
{
    private const float MainBarAsPercent = 1f;

    public float OverrideMidBarPercent01 { get; set; }

    [ShowFor("USER-PROGRAMMER")]
    public GameObject PipPrefab;          // typically this is the only required setting
    public dfControl PipContainer;

    [Range(0, 5)]
    public int Pips = 0;
    private int _displayedPips;
    public bool OverrideMidBar;

    //required this FlashBar, so you can adjust it's displayed size, and offsets
    public FlashBar MainHealthBar;
    private FlashBar[] _bars;
    private PipTransition _pipTransition;

    public dfControl Control;

    [Range(0f, 1f)]
    public float Percentage01 = 1f;

    [ShowFor("USER-PROGRAMMER")]
    public int PipCacheSize = 5;
    public float PipSpacing = 30f;
    public float PipHPAsPercentOfMainBar= .28f;
    public float MidbarLerpSpeed = 0.6f;
    private float MidBarPercentage01 = 1f;

    void Start()
    {
        _pipTransition = new PipTransition( this, 0.74f, 0.3f );

        // One slot for the main bar plus one for each cached pip.
        _bars = new FlashBar[ PipCacheSize + 1 ];

        _bars[0] = MainHealthBar;


        float offsetX = 0f;

        //spawn Pips first in order.
        for( int i = 0; i < PipCacheSize; i++ )
        {
            dfControl control = PipContainer.AddPrefab( PipPrefab );
            var bar = control.gameObject.GetComponent<FlashBar>();
            _bars[i+1] = bar;
            // Pips are spaced PipSpacing apart from left to right and keep the container's z.
            control.Position = new Vector3(offsetX + i * PipSpacing, 0f, PipContainer.Position.z);            

            //only make the number to match Pip active. The tag part is the pips added, and removed at runtime
            bar.SetActive( Pips > i );
        }

        //also match what is displayed
        _displayedPips = Pips;
    }

    void Update()
    {
        // Clamped so the fill loop never indexes past the cached bars.
        if( Pips > PipCacheSize )
        {
            Debug.LogWarning( "PIPS REQUESTED BIGGER THE PIP CACHE SIZE!!!!!!" );
            Pips = PipCacheSize;
        }

        if (OverrideMidBar)
        {
            // The override can raise the trailing mid bar but never pull it below the current
            // value.
            MidBarPercentage01 = OverrideMidBarPercent01;

            if (MidBarPercentage01 < Percentage01)
            {
                MidBarPercentage01 = Percentage01;
            }
        }
        else
        {

            //handle the lerped bar
            if (MidBarPercentage01 < Percentage01)
            {
                //SNAP UP
                MidBarPercentage01 = Percentage01;
            }

            if (MidBarPercentage01 > Percentage01)
            {
                //GO TO NEW VALUE SLOWLY
                MidBarPercentage01 = Mathf.MoveTowards(MidBarPercentage01, Percentage01, Time.deltaTime * MidbarLerpSpeed);
            }
        }
        //------------

        //1f + %Pip*Pips is the full value, relative to the main helath bar.
        float maxControlScaleMainBar = (MainBarAsPercent + Pips * PipHPAsPercentOfMainBar );

        float remaining = maxControlScaleMainBar * Percentage01;
        float remainingMid = maxControlScaleMainBar * MidBarPercentage01;

        //first clip the remaining ones in favour of the pips value
        float mainBarClipped = Mathf.Min( 1f, remaining );
        remaining -= mainBarClipped;
        float mainBarClippedMid = Mathf.Min( 1f, remainingMid);
        remainingMid -= mainBarClippedMid;

        //then the middle
        _bars[0].SetFill01( mainBarClipped, mainBarClippedMid );
        _pipTransition.ManualUpdate();
        // Recounted from the active bars every frame, so pips that are still shrinking are
        // included.
        _displayedPips = 0;

        //count the active pips
        for( int i = 1; i < _bars.Length; i++ )
        {
            if( _bars[i].IsActive() ) _displayedPips++;
        }


        for( int i = 0; i < Pips; i++ )
        {
            // Pips not active yet get no fill and consume none of the remaining value.
            if (_displayedPips <= i) continue;

            float m = Mathf.Min(PipHPAsPercentOfMainBar, remaining);
            remaining -= m;
            float mm = Mathf.Min(PipHPAsPercentOfMainBar, remainingMid);
            remainingMid -= mm;

            //adjust one method
            float value = U.LerpF(m, 0f, PipHPAsPercentOfMainBar, 0.001f, MainBarAsPercent);
            float valueMid = U.LerpF(mm, 0f, PipHPAsPercentOfMainBar, 0.001f, MainBarAsPercent);

            _bars[i + 1].SetFill01(value, valueMid);
        }

        //PIP ADDED
        if( Pips > _displayedPips )
        {
            switch( _pipTransition.State )
            {
                case ePipOperation.Adding:
                    //in progress, do nothing more, wait for it to finishish
                    break;
                case ePipOperation.Removing:
                    //reverse the remove call into an add call                    
                    _pipTransition.Reverse();
                    break;
                case ePipOperation.Nothing:
                    //do regular pip added to the control
                    _pipTransition.AddPip();
                    break;
            }
        }
        //PIP REMOVED
        else if( Pips < _displayedPips )
        {

            switch (_pipTransition.State)
            {
                case ePipOperation.Adding:
                    //reverse the add call into a remove call                    
                    _pipTransition.Reverse();
                    break;
                case ePipOperation.Removing:
                    //in progress, do nothing more, wait for it to finishish
                    break;
                case ePipOperation.Nothing:
                    //do regular pip removed from the control
                    _pipTransition.RemovePip();
                    break;
            }
        }        
    }

    public int GetNextInactivePipIndex()
    {
        for( int i = 0; i < _bars.Length; i++ )
        {
            if( !_bars[i].IsActive() )
            {
                return i;
            }
        }

        // Returns -1 when every bar is active.
        return -1;
    }

    public int GetMostRecentActivePipIndex()
    {
        // Stops at index 1, so the main bar is never chosen for removal.
        for (int i = _bars.Length-1; i >= 1; i--)
        {
            if (_bars[i].IsActive())
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// This will set the display scale of a pip
    /// </summary>
    /// <param name="index"></param>
    /// <param name="p"></param>
    public void SetPipScale01(int index, float p)
    {
        _bars[index].SetScale01(p);
    }

    public FlashBar GetPip(int index)
    {
        return _bars[index];
    }
}
