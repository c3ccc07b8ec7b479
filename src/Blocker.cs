/*
 * Drives a gate that opens and closes in one of two styles. Scale squashes one block mesh and
 * slides it down. MoveMulti lowers a row of spikes spawned in Awake. Open acts only from Closed,
 * and Close only from Open. Each sets up tweens, plays the gate sound and changes the state.
 * Update then advances the tweens until all finish, flips to Open or Closed and hides or shows
 * BlockMesh. Awake can open the gate instantly when StartOpen is set.
 */
using UnityEngine;

public class Blocker : MonoBehaviour 
{
    private enum eState
    {
        Closed,
        Opening,
        Open, 
        Closing
    }

    public enum eOpenStyle
    {
        Scale,
        MoveMulti
    }
    
    /// <summary>
    /// Distance between neighbouring spikes along the locator's right axis.
    /// </summary>
    public float SpearSpacing = 0.9f;
    public int SpearAmount = 20;

    public eOpenStyle OpenStyle;
    /// <summary>
    /// How far spikes drop, and twice the distance the scaled block slides, when fully open.
    /// </summary>
    public float DoorHeightInMeters = 5f;
    public GameObject BlockMesh;
    public GameObject SpearPrefab;
    public GameObject LocatorLeftSpear;
    [ShowFor("USER-PROGRAMMER")]
    public LogSpike[] SpearList;

    public float MoveTimeSeconds = 1f;

    public bool StartOpen;

    private eState _state = eState.Closed;
    private Tween _openTween;
    private Vector3 _originalPos;
    /// <summary>
    /// Only the Y scale is kept, because MoveScaleBlock changes only that axis.
    /// </summary>
    private float _originalScale;

	void Awake () 
    {
        // The original pose is captured only for the Scale style, which is the only style that
        // reads it.
        if (OpenStyle == eOpenStyle.Scale)
        {
            _originalPos = BlockMesh.transform.position;
            _originalScale = BlockMesh.transform.localScale.y;
        }

        // The array is always SpearAmount long, but it is filled only for MoveMulti. Every loop
        // over it is guarded by that style.
        SpearList = new LogSpike[SpearAmount];
        if (OpenStyle == eOpenStyle.MoveMulti)
        {
            for (int i = 0; i < SpearAmount; ++i)
            {
                var spear = GameObject.Instantiate(SpearPrefab) as GameObject;
                spear.gameObject.transform.parent = gameObject.transform;
                // Spike i is placed i * SpearSpacing along the locator's right axis. With spacing
                // 0.9, spike 3 sits 2.7 units to the right.
                spear.gameObject.transform.position = LocatorLeftSpear.gameObject.transform.position + LocatorLeftSpear.transform.right * i * SpearSpacing;
                // A random yaw gives each spike a different facing.
                spear.gameObject.transform.Rotate(Vector3.up, UnityEngine.Random.Range(0, 360));
                SpearList[i] = new LogSpike(spear, LocatorLeftSpear, DoorHeightInMeters);

            }
        }
        if (StartOpen)
        {
            // _state is still Closed here, so OpenInstant's guard passes.
            OpenInstant();
        }
	}
	
    void Update() 
    {
        switch (_state)
        {
            case eState.Closed:
                break;
            case eState.Opening:
                // The shared tween advances for both styles. MoveMulti finishes on the spikes' own
                // tweens instead.
                _openTween.Update(Time.deltaTime);

                var finish = false;
                switch (OpenStyle)
                {
                    case eOpenStyle.Scale:
                        MoveScaleBlock(_openTween.Value, BlockMesh);
                        finish = _openTween.IsFinished();
                        break;
                    case eOpenStyle.MoveMulti:
                        var allFinish = true;
                        for (int i = 0; i < SpearList.Length; ++i)
                        {
                            // Each spike advances its own tween after its own random delay. The
                            // gate counts as open only when every spike's tween is finished.
                            SpearList[i].Update();
                            if (!SpearList[i].Tween.IsFinished())
                            {
                                allFinish = false;
                            }
                        }
                        finish = allFinish;
                        break;
                }

                if (finish)
                {
                    // The block mesh is hidden only after the opening fully completes.
                    BlockMesh.SetActive(false);
                    _state = eState.Open;
                }
                break;
            case eState.Open:
                break;
            case eState.Closing:
                var close = false;
                switch (OpenStyle)
                {
                    case eOpenStyle.Scale:
                        // In the Scale style, closing steps the shared tween from 1 back to 0.
                        _openTween.Update(Time.deltaTime);
                        MoveScaleBlock(_openTween.Value, BlockMesh);
                        close = _openTween.IsFinished();
                        break;
                    case eOpenStyle.MoveMulti:
                        var allFinish = true;
                        for (int i = 0; i < SpearList.Length; ++i)
                        {
                            SpearList[i].Update();
                            if (!SpearList[i].Tween.IsFinished())
                            {
                                allFinish = false;
                            }
                        }
                        close = allFinish;
                        break;
                }

                if (close)
                {
                    // The block mesh comes back only once closing is complete.
                    BlockMesh.SetActive(true);
                    _state = eState.Closed;
                }
                break;
        }
	}

    private void MoveScaleBlock(float value, GameObject block)
    {
        // Value 0 leaves the block at full height in place. Value 1 gives zero height, shifted by
        // half of DoorHeightInMeters against the gate's up axis. With a height of 5 and value 0.5,
        // the block is at half scale and moved 1.25 down.
        var newScale = _originalScale * (1-value);
        block.transform.localScale = new Vector3(block.transform.localScale.x, newScale, block.transform.localScale.z);
        float distToMove = DoorHeightInMeters;
        var dir = gameObject.transform.up;
        var offset = dir * value * distToMove * 0.5f;

        block.transform.position = _originalPos - offset;
    }

    public void OpenInstant()
    {
        if (_state != eState.Closed)
        {
            return;
        }

        switch (OpenStyle)
        {
            case eOpenStyle.Scale:
                MoveScaleBlock(1, BlockMesh);
                break;
            case eOpenStyle.MoveMulti:
                for (int i = 0; i < SpearList.Length; ++i)
                {
                    SpearList[i].OpenInstant();
                }
                break;
        }
        BlockMesh.SetActive(false);
        _state = eState.Open;
    }

	public void Open()
    {
        if (_state != eState.Closed)
        {
            return;
        }

        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnGateUp);

        _state = eState.Opening;
        // Opening eases out in a circle. Each spike gets its own duration, with up to 0.5 s extra.
        // Assigning Tween also re-rolls the spike's start delay.
        _openTween = new Tween(0, 1, MoveTimeSeconds, Tween.EaseOutCirc);
        for (int i = 0; OpenStyle == eOpenStyle.MoveMulti && i < SpearList.Length; ++i)
        {
            SpearList[i].Tween = new Tween(0, 1,  MoveTimeSeconds + UnityEngine.Random.value * 0.5f);
        }
    }

    /// <summary>
    /// Current state name, such as Opening, as text.
    /// </summary>
    public string StateAsStr
    {
        get
        {
            return _state.ToString();
        }
    }

    public void Close()
    {
        if (_state != eState.Open)
        {
            return;
        }

        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnGateUp);

        _state = eState.Closing;
        // Closing uses a bounce ease, and every spike shares the base duration.
        _openTween = new Tween(1, 0, MoveTimeSeconds, Tween.BounceEaseOut);
        for (int i = 0; OpenStyle == eOpenStyle.MoveMulti && i < SpearList.Length; ++i)
        {
            SpearList[i].Tween = new Tween(1, 0, MoveTimeSeconds, Tween.BounceEaseOut);
        }
    }

    public bool IsClosed
    {
        get
        {
            return _state == eState.Closed;
        }
    }

    public bool IsOpen
    {
        get
        {
            return _state == eState.Open;
        }
    }
}
