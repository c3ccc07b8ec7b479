/*
 * Bushes and fences that break when hit. Awake registers the object as its HitMeta's hit listener.
 * For a bush, Awake also raises the sphere collider's center and tags the object "bush", and Start
 * places a randomly turned stump beside it. OnHit plays the break sound and particles, then moves
 * the object to ActorController.ResetPosition instead of destroying it. A bush can also drop an HP
 * pickup.
 */
using UnityEngine;

[RequireComponent(typeof(HitMeta))]
public class Smashable : MonoBehaviour, IHitListener {

    public enum eSmashableType {
        Bush,
        Fence
    }

    public eSmashableType Type;
    public GameObject Stump;

    /// <summary>
    /// RequireComponent guarantees the HitMeta lookup succeeds. The bush branch expects a
    /// SphereCollider on the same object.
    /// </summary>
    public void Awake() {
        var hit = GetComponent<HitMeta>();
        hit.HitListener = this;

        if (Type == eSmashableType.Bush) {
            var sphere = gameObject.GetComponent<SphereCollider>();
            sphere.center = new Vector3(0, 0.5f, 0);
            gameObject.tag = "bush";
        }
    }

    public void Start() {
        if (Type == eSmashableType.Bush) {
            if (MainScript.Main.PrefabStump != null) {
                Stump = (GameObject)Instantiate(MainScript.Main.PrefabStump, gameObject.transform.position, gameObject.transform.rotation);
                // The stump takes this object's parent, not this object, so it stays in place when
                // OnHit moves the bush away.
                Stump.transform.parent = gameObject.transform.parent;
                Stump.transform.Rotate(Vector3.up, Random.value * 360);
            }
        }
    }

    public bool OnHit( Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType ) {
        if (Type == eSmashableType.Bush) {
            // With BushCoinChance 0.25, about one bush in four drops something. The false argument
            // selects the HP pool, not the coin pool.
            if (Random.value < MainScript.Main.BushCoinChance) {
                SpawnResource(false);
            }

            SoundEffectManager.Instance.OnDestroyBush();
            gameObject.transform.position = ActorController.ResetPosition;
            ParticleEffectManager.Instance.Play(eParticleEffect.DestroyBush, hitPos, false);
            MainScript.TrophyManager.IncrementCounter(eTrophyCount.BushSmashAmount, 1);
        }else if (Type == eSmashableType.Fence) {
            SoundEffectManager.Instance.OnDestroyFence();
            gameObject.transform.position = ActorController.ResetPosition;
            ParticleEffectManager.Instance.Play(eParticleEffect.DestroyWoodCrate, hitPos, false);
        }
        

        // The camera shake happens only when the hitter is on the Player layer.
        if (hitter.layer== Layer.Player) {
			MainScript.Main.SmashableDestroyShake();
		}

        return true; //this means we are destroying something
    }

    public Vector3 GetRandomDirectionInCone() {
        return SimpleResource.CalcEjectDir(gameObject.transform.position + Vector3.up, 0.2f );
    }

    /// <summary>
    /// The coin flag picks which pool supplies the resource. It is launched from one unit above
    /// this object's position.
    /// </summary>
    public void SpawnResource(bool coin){
        var eject = GetRandomDirectionInCone();
        var origin = transform.position + Vector3.up;
        SimpleResource res = null;
        if (coin) {
            res = MainScript.Main.Pool.Coin();
        }else
        {
            res = MainScript.Main.Pool.HP();
        }

        res.ExplodeNextFrame(origin, transform.position);
    }

    public void OnHitDrain() {
        
    }

}
