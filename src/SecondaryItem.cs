/*
 * Drives a pickup that shows one mesh, chosen by Type. The pickup is collected when the player
 * comes within CollectDistance and has a free item slot. Awake calls TurnOn, which leaves the item
 * in WaitCheck. UseForDisplay forces the Off state instead, so Update ignores the item until Show
 * starts a grow, hold and shrink display. Update does nothing while the game is paused or in a
 * menu. Collection hands Type to the player, may push a one-time tutorial cutscene, and then
 * destroys the object.
 */
using UnityEngine;

public class SecondaryItem : MonoBehaviour
{
	PlayerScript _player;
	
	// for the prefabs to work
	[ShowFor("USER-PROGRAMMER")]
	public MeshRenderer[] MeshListDontChangeOrder;
	
	
	MeshRenderer _mesh;
	
	
	Tween _displayTween;
	float _displayWaitCounter;
	
	/// <summary>
	/// Counts down while in the Falling state. TurnOn resets it to FallTimeSecs, and SetFallingTime
	/// sets it directly.
	/// </summary>
	float _fallCount;
	
	public bool UseForDisplay;
	float _waitCheckCount;
	/// <summary>
	/// Adds up the seconds the mesh has been invisible, and resets to 0 as soon as it is seen
	/// again.
	/// </summary>
	float _offScreenCount;
	GameObject _meshGO;
	
	
	
	[ShowFor("USER-PROGRAMMER")]
	public float CollectDistance	= 1;
	public float FallTimeSecs 		= 1;
	[ShowFor("USER-PROGRAMMER")]
	public float OffScreenCountSecs = 0.5f;
	
	
	public eItemType 				Type			= eItemType.HealPlayer;
	eSecondaryItemState _state = eSecondaryItemState.Falling;
	
	public float DisplayDuration = 1.0f;
	public float DisplayScale = 0.6f;
	public float DisplayRotateSpeed = 5.0f;
	
	// unity callbacks
	void Awake()
	{		
		// This is only a first guess. RefreshMesh later replaces it with the mesh chosen by Type.
		_mesh = gameObject.GetComponentInChildren<MeshRenderer>();
		
		// enable ourself VIA THIS FUNCTION!!!
		TurnOn();
		
		// Runs after TurnOn, so a display item ends up Off instead of WaitCheck.
		if (UseForDisplay)
			_state = eSecondaryItemState.Off;
	}
	

	void Start()
	{
		_player = MainScript.Main.PlayerScript;
	}
	
	public void Show(eItemType t)
	{
		// override type
		Type = t;
		
		gameObject.SetActive(true);
		
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one * 0.001f;
		
		RefreshMesh();
		
		// The item grows from almost nothing to DisplayScale over 0.35 of the deltaTime units fed
		// to the tween.
		_displayTween = new Tween(0.001f, DisplayScale, 0.35f, Tween.EaseOutSine);
		
		_state = eSecondaryItemState.Display_In;
	}
	
	
	/// <summary>
	/// The array is indexed by the (int) value of Type, so its order must match eItemType. For
	/// example, a Type value of 2 activates element 2 and deactivates every other element. _meshGO
	/// is cached here for Bob.
	/// </summary>
	public void RefreshMesh()
	{
		// reset mesh
		_mesh = MeshListDontChangeOrder[(int)Type];
		
		// turn off ALL BUT the mesh
		for (int i =0;i<MeshListDontChangeOrder.Length;++i)
		{
			if (i == (int)Type)
			{
				MeshListDontChangeOrder[i].gameObject.SetActive(true);
			}
			else
			{
				MeshListDontChangeOrder[i].gameObject.SetActive(false);
			}
		}
		
		_meshGO = _mesh.gameObject;
	}
	
	
	void MoveToWait()
	{
		_state = eSecondaryItemState.WaitCheck;
		_waitCheckCount = 0;
	}
	
	void MoveToSleep()
	{
		_state = eSecondaryItemState.Sleep;
	}
	
	void MoveToFall()
	{
		_state = eSecondaryItemState.Falling;
	}
	
	void MoveToReadyToCollect()
	{
		_state = eSecondaryItemState.ReadyToCollect;
	}
	
	bool ShouldSleep()
	{
		if (_mesh.isVisible == false)
		{
			_offScreenCount += Time.deltaTime;
		}
		else
		{
			_offScreenCount = 0;
		}
		
		return _offScreenCount > OffScreenCountSecs;
	}
	
	void Update()
	{
		if (MainScript.Main.PlayerScript.Paused || MainScript.Main.InMenu == true)
			return;
		
		//switch on state!
		switch(_state)
		{
		case eSecondaryItemState.Sleep:
		{
			// are we visible?
			if (_mesh.isVisible)
			{
				MoveToWait();
				_state = eSecondaryItemState.WaitCheck;
			}
			break;
		}
		case eSecondaryItemState.WaitCheck:
		{
			// should we sleep?
			if (ShouldSleep())
			{
				MoveToSleep();
			}
			
			
			// Whatever ShouldSleep returns, the state moves to ReadyToCollect this frame.
			// ShouldSleep is still called so the off-screen timer keeps counting.
			MoveToReadyToCollect();
				
			// bob
			Bob();
			break;
		}
		case eSecondaryItemState.ReadyToCollect:
		{		
			float dis = Distance;
			
			if (dis < CollectDistance && CanCollect)
			{
				DoCollection();
			}
			else
			{
				// When the player is out of range or has no free slot, the item goes back to
				// WaitCheck, which returns here next frame. Distance is therefore tested every
				// second frame.
				MoveToWait();
			}
			
			// bob
			Bob();
			break;
		}
		case eSecondaryItemState.Falling:
		{
			_fallCount -= Time.deltaTime;
			if (_fallCount <= 0)
			{
				MoveToWait();
			}
			
			
			// This range check does not test CanCollect. DoCollection returns early on its own
			// when no slot is free.
			if (Distance < CollectDistance)
			{
				DoCollection();
			}
			
			break;
		}
		case eSecondaryItemState.Display_In:
		{
			// rotate
			gameObject.transform.Rotate(Vector3.up, Time.deltaTime * DisplayRotateSpeed % 360);
			
			// update
			_displayTween.Update(Time.deltaTime);
			
			// update scale
			gameObject.transform.localScale = Vector3.one * _displayTween.Value;
		
			// still scaling?
			if (_displayTween.IsFinished())
			{
				_displayWaitCounter = 0;
				_state = eSecondaryItemState.Display_Show;
			}
			break;
		}
		case eSecondaryItemState.Display_Show:
		{
			// wait
			_displayWaitCounter += Time.deltaTime;
			
			
			// rotate
			gameObject.transform.Rotate(Vector3.up, Time.deltaTime * DisplayRotateSpeed % 360);
			
			// ready to shrink?
			if (_displayWaitCounter >= DisplayDuration)
			{
				// new dis tween
				_displayTween = new Tween(DisplayScale, 0.001f, 0.25f);
				// The shrink tween runs from DisplayScale back to 0.001 over 0.25.
				_state = eSecondaryItemState.Display_Out;
			}
			
			break;
		}
		case eSecondaryItemState.Display_Out:
		{
			// shrink
			// rotate
			gameObject.transform.Rotate(Vector3.up, Time.deltaTime * DisplayRotateSpeed % 360);
			
			// update
			_displayTween.Update(Time.deltaTime);
			
			// update scale
			gameObject.transform.localScale = Vector3.one * _displayTween.Value;
		
			// still scaling?
			if (_displayTween.IsFinished())
			{
				// The display item is only deactivated, not destroyed, so it can be shown again
				// with Show.
				gameObject.SetActive(false);
				_state = eSecondaryItemState.Off;
			}
			break;
		}
		}
	}
	
	void Bob()
	{
		// Offsets only the mesh child by 0.15 × sin(2t), a bob of ±0.15 units that repeats every π
		// seconds (about 3.14 s).
		_meshGO.transform.position = gameObject.transform.position + Vector3.up * 0.15f * Mathf.Sin(Time.time * 2.0f);
	}
	
	// get distance from player
	public float Distance
	{
		get
		{
			// Straight-line distance between the item and the player, including height.
			return (transform.position - _player.gameObject.transform.position).magnitude;
		}
	}
	
	private void DoCollection()
	{
		// Returns with no effects when every slot is full, so the item stays in the world.
		if (!_player.IsThereAFreeItemSlot())
			return;
		
		ParticleEffectManager.Instance.Play(eParticleEffect.CollectItem, transform.position, false);
		
		SoundEffectManager.Instance.OnFindItem(); 
		
		_player.SetSecondaryItem(Type);
		
        if (MainScript.Main.JourneyData.IsTutorial && _player.FirstTimeFoundItem)
        {
            MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
			new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.FindItemMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept)
			}, false);
            MainScript.Main.States.Push(MainScript.Main.Cutscene);

            // Clearing the flag limits the tutorial message to the first item found.
            _player.FirstTimeFoundItem = false;
        }
	
		// remove from world
		TurnOff();
	}
	
	public void TurnOff()
	{
		_state = eSecondaryItemState.Off;
		transform.position = ActorController.ResetPosition;
		gameObject.SetActive(false);
		enabled = false;
		
		// The object is destroyed after being parked at ActorController.ResetPosition, so it
		// cannot be turned on again.
		Destroy(this.gameObject);
	}
	
	internal void TurnOn()
	{
		_state = eSecondaryItemState.Sleep;
		gameObject.SetActive(true);
		enabled = true;
		// Sleep is set above but replaced at once by WaitCheck. The fall timer is refilled without
		// entering Falling.
		MoveToWait();
		_fallCount = FallTimeSecs;
	}
	
	public void SetFallingTime(float t)
	{
		// For example, t = 2 keeps the item in Falling for 2 seconds, then it moves to WaitCheck.
		_fallCount = t;
		MoveToFall();
	}
	
	public bool CanCollect
	{
		 get
		 {
		 	return MainScript.Main.PlayerScript.IsThereAFreeItemSlot();
		 }
	}
}
