/*
 * Hands out pooled game objects from RingBuffer pools for world pickups (coin, XP, HP), effects
 * (explosion, bomb, egg) and on-screen UI icons. Awake initialises every pool on this object. It
 * then switches off the coin and XP pickups and deactivates the effect objects, so those pooled
 * items start hidden. Each world getter takes the next object from its buffer, turns it on or
 * activates it, and resets it where needed before returning it. The screen getters return their
 * object untouched. Item is the exception: it instantiates a fresh prefab on every call.
 */
using UnityEngine;

public class PoolScript : MonoBehaviour
{
	public GameObject PrefabItemMaster;
	
	   	
    public RingBuffer CoinResource;
	public RingBuffer XPResource;
	public RingBuffer HPResource;
	
	public void Awake()
	{
		CoinResource.Init(this.gameObject);
		XPResource.Init(this.gameObject);
		HPResource.Init(this.gameObject);
		
		CoinScreen.Init(this.gameObject);
		XPScreen.Init(this.gameObject);
		KeyScreen.Init(this.gameObject);
		HPScreen.Init(this.gameObject);
		
		// Order matters here: the Items arrays are read only after each pool's Init above has run.
		TurnOffSimpleResource(CoinResource.Items);
		TurnOffSimpleResource(XPResource.Items);
		
		ExplosionBuffer.Init(this.gameObject);
		BombBuffer.Init(this.gameObject);
		EggBuffer.Init(this.gameObject);
		
		TurnOffGeneric(ExplosionBuffer.Items);
		TurnOffGeneric(BombBuffer.Items);
		TurnOffGeneric(EggBuffer.Items);
	}
	
	void TurnOffGeneric(GameObject[] list)
	{
		for (int i=0;i<list.Length;++i)
		{
			list[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Enables decay on each pooled pickup and then turns it off. The SimpleResource may sit on the
	/// root or on a child, and an object with neither is skipped.
	/// </summary>
	void TurnOffSimpleResource(GameObject[] goList)
	{
		for (int i=0;i<goList.Length;++i)
		{
			SimpleResource s = goList[i].GetComponent<SimpleResource>();
			if (s == null)
				s = goList[i].GetComponentInChildren<SimpleResource>();
			
			if (s != null)
			{
				s.DecayEnabled = true;
				s.TurnOff();
			}
		}
	}
	
	
	
	// unity collectables
	public SimpleResource Coin()
	{
		GameObject go = CoinResource.Get();
		
		SimpleResource s = go.GetComponent<SimpleResource>();
		s.TurnOn();
		
		return s;
	}
	
	public SimpleResource HP()
	{
		GameObject go = HPResource.Get();
		
		SimpleResource s = go.GetComponent<SimpleResource>();
		s.TurnOn();
		
		return s;
	}
	
	public SimpleResource XP()
	{
		GameObject go = XPResource.Get();
		
		SimpleResource s = go.GetComponent<SimpleResource>();
		
		// Unlike Coin and HP, XP falls back to a child SimpleResource, the same lookup
		// TurnOffSimpleResource uses.
		if (s == null)
		s = go.GetComponentInChildren<SimpleResource>();
		
		s.TurnOn();
		
		return s;
	}
	
	/// <summary>
	/// Maps a resource kind to its pooled getter (Coin or XP) and moves the returned pickup to pos.
	/// </summary>
	internal SimpleResource Resource(eResource resource, Vector3 pos)
	{
		SimpleResource ret = null;
		
		switch (resource)
		{
		case eResource.Coin:
			{
				ret = Coin();
			}
			break;
		case eResource.XP:
			{
				ret = XP();
			}
			break;
		default:
			break;
		}
		
		ret.gameObject.transform.position = pos;
		
		return ret;
	}
	
	
	public RingBuffer ExplosionBuffer;
	public RingBuffer BombBuffer;
	public RingBuffer EggBuffer;
	
	
	public Explosion Explosion()
	{
		GameObject go = ExplosionBuffer.Get();
		
		Explosion ret = go.GetComponent<Explosion>();
		
		// The object is activated and then reset, so each reuse starts from Explosion's reset
		// state rather than its last use.
		go.SetActive(true);
		
		ret.Reset();
		
		return ret;
	}
	
	
	public Bomb Bomb()
	{
		GameObject go = BombBuffer.Get();
		
		Bomb ret = go.GetComponent<Bomb>();
		
		ret.gameObject.SetActive(true);
		
		
		// keep defaults
		ret.BlastRadius = MainScript.Main.DefaultBlastRadius;
		
		
		// BlastRadius is restored from MainScript's default before Reset, so a radius changed
		// during an earlier use does not carry over to the next one.
		ret.Reset();
		
		return ret;
	}
	
	internal Bomb Egg()
	{
		GameObject go = EggBuffer.Get();
		
		Bomb ret = go.GetComponent<Bomb>();
		
		ret.gameObject.SetActive(true);
		
		
		// keep defaults
		ret.BlastRadius = MainScript.Main.DefaultBlastRadius;
		
		
		// Eggs come from their own pool but use the same Bomb component and the same default
		// radius.
		ret.Reset();
		
		return ret;
	}
	
	
	// screen pool
	
	public RingBuffer CoinScreen;
	public RingBuffer XPScreen;
	public RingBuffer KeyScreen;
	public RingBuffer HPScreen;
	
	
	/// <summary>
	/// The screen getters return the pooled UI object without activating or resetting it.
	/// </summary>
	public GameObject ScreenCoin()
	{
		GameObject go = CoinScreen.Get();
		
		return go;
	}
	
	public GameObject ScreenXP()
	{
		GameObject go = XPScreen.Get();
		
		return go;
	}
	
	internal GameObject ScreenKey()
	{
		GameObject go = KeyScreen.Get();
		
		return go;
	}
	
	
	internal GameObject Item(eItemType item)
	{
		// Items are not pooled: each call creates a new copy of PrefabItemMaster.
		GameObject go = (GameObject)GameObject.Instantiate(PrefabItemMaster);
		SecondaryItem s = go.GetComponent<SecondaryItem>();
		s.Type = item;
		
		// Type must be set first, because RefreshMesh picks which mesh to show from it.
		s.RefreshMesh();
		
		return go;
	}
	
// ==================================================================
// UI Elements

	internal GameObject ScreenHP()
	{
		GameObject go = HPScreen.Get();
		
		return go;
	}
	
}
