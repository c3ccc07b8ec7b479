/*
 * Breakable object that registers with its child HitMeta as the hit listener, loses health on each
 * hit, flashes while further hits are blocked and explodes at zero health. Exploding scatters
 * pooled coins with an upward impulse, optionally releases a pre-made acid block into the level,
 * plays type-specific sound and particles, counts a trophy stat and destroys itself. Start must
 * run first, since OnHit and DoExplode use the pool, HitMeta and acid it sets up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ContainerScript : MonoBehaviour, IHitListener
{
    MainScript Main;
    public bool DropAcid;
    public GameObject PrefabAcid;

    public eParticleEffect OnExplodeEffect;
    public eParticleEffect OnHitEffect;

    PoolScript _pool;

    /// <summary>
    /// Floored at 0 in OnHit; the object explodes only when it reaches exactly 0.
    /// </summary>
    public float Health = 1.0f;
    HitMeta _hitMeta;

    public MeshRenderer Mesh;

    private AcidScript _acid;

    [ShowFor("USER-PROGRAMMER")]
    public float FlashTimeSecs = 0.1f;
    public float ResourceExplodeForce = 1.0f;

    public float ScatterConeRadius = 0.75f;
    public float ScatterHeight = 2.5f;

    public Vector3 SpawnPoint = new Vector3(0, 0.5f, 0);

    public int MinNumberOfResource = 3;
    public int MaxNumberOfResource = 6;

    //------------------------------------------------------------------
    void Start()
    {
        _pool = MainScript.Main.Pool;

        _hitMeta = GetComponentInChildren<HitMeta>();
        // From here on, hits are routed to OnHit.
        _hitMeta.HitListener = this;

        if (Mesh == null)
        {
            Mesh = GetComponent<MeshRenderer>();
        }

        if (DropAcid)
        {
            // Made up front as an inactive child, so it stays hidden until DoExplode releases it.
            var acidblock = Instantiate(PrefabAcid) as GameObject;
            _acid = acidblock.GetComponent<AcidScript>();
            acidblock.transform.parent = gameObject.transform;
            _acid.gameObject.SetActive(false);
        }

        Main = MainScript.Main;
    }

    //------------------------------------------------------------------
    void DoExplode(bool wasPlayer = false)
    {
        SoundEffectManager.Instance.OnDestroyCrate();
        // Unity's integer Random.Range excludes the upper bound, so the defaults give 3 to 5
        // coins.
        int numCreated = UnityEngine.Random.Range(MinNumberOfResource, MaxNumberOfResource);
        for (int i = 0; i < numCreated; ++i)
        {
            SpawnCoin();
        }

        if (DropAcid)
        {
            _acid.gameObject.SetActive(true);
            // Moved under the island before this object is deactivated and destroyed, since as a
            // child it would go with them.
            _acid.gameObject.transform.parent = MainScript.Main.Island.gameObject.transform;
            _acid.gameObject.transform.position = transform.position - Vector3.up * 0.72f;
            _acid.TurnOn();
        }

        gameObject.SetActive(false);


        if (OnExplodeEffect == eParticleEffect.DestroyWoodCrate)
        {
            SoundEffectManager.Instance.OnDestroyCrate();
        }
        else if (OnExplodeEffect == eParticleEffect.DestroyBush)
        {
            // Bushes may also drop a health pickup, with MainScript.Main.BushCoinChance as the
            // probability.
            if (UnityEngine.Random.value < MainScript.Main.BushCoinChance)
            {
                SpawnFruit();
            }

            SoundEffectManager.Instance.OnDestroyBush();
        }
        else if (OnExplodeEffect == eParticleEffect.DestroyMetalCrate)
        {
            SoundEffectManager.Instance.OnDestroyWreck();
        }

        MainScript.TrophyManager.IncrementCounter(eTrophyCount.CrateSmashAmount, 1);

        if (wasPlayer)
        {
            MainScript.Main.ContainerDestroyShake();
        }

        ParticleEffectManager.Instance.Play(OnExplodeEffect, transform.position, false);

        // Every path through DoExplode ends here, so nothing should use this object afterwards.
        DestroyObject(gameObject);
    }

    //------------------------------------------------------------------
    public Vector3 GetRandomDirectionInCone()
    {
        return SimpleResource.CalcEjectDir(SpawnPoint, ScatterConeRadius);
    }

    //------------------------------------------------------------------
    public void SpawnCoin()
    {
        Vector3 dir = GetRandomDirectionInCone();
        Vector3 pos = transform.position + SpawnPoint;

        GameObject resource = null;

        resource = _pool.Coin().gameObject;

        resource.transform.position = pos;

        Rigidbody body = resource.GetComponent<Rigidbody>();

        dir.y += 0.5f;
        // Raising Y by 0.5 and scaling by 1.01 tilts the throw upward: a cone direction with Y 0.2
        // becomes 0.707.
        dir.y = dir.y * 1.01f; //always clear by 1/2

        body.AddForce(dir * ResourceExplodeForce, ForceMode.Impulse);
    }

    //------------------------------------------------------------------
    public void SpawnFruit()
    {
        Vector3 dir = GetRandomDirectionInCone();
        Vector3 pos = transform.position + SpawnPoint;

        GameObject resource = null;

        // Same launch as SpawnCoin, but the object comes from the pool's HP source.
        resource = _pool.HP().gameObject;

        resource.transform.position = pos;

        Rigidbody body = resource.GetComponent<Rigidbody>();

        dir.y += 0.5f;
        dir.y = dir.y * 1.01f; //always clear by 1/2

        body.AddForce(dir * ResourceExplodeForce, ForceMode.Impulse);
    }

    //------------------------------------------------------------------
    IEnumerator OnDamage()
    {
        // Reading Mesh.material gives this renderer its own material instance, so the flash
        // affects only this object; OnDestroy releases it.
        Mesh.material.SetColor("_FlashColor", Color.white);

        yield return new WaitForSeconds(FlashTimeSecs);

        Mesh.material.SetColor("_FlashColor", Color.clear);

        yield return 0;
       
        // Hits resume only after the flash time plus one frame.
        _hitMeta.CanBeHit = true;
    }

    //------------------------------------------------------------------
    public void OnDestroy()
    {
        if (Mesh.material != null)
        {
            Destroy(Mesh.material);
        }
    }

    //------------------------------------------------------------------
    public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType)
    {
        // Blocked first; only the flash coroutine lifts it, and the explode path never starts that
        // coroutine.
        _hitMeta.CanBeHit = false;
        // An int damage against a float health: with the default 1.0, any hit of 1 or more
        // explodes at once.
        Health = Mathf.Max(0, Health - damage);

        if (Health == 0)
        {
            // Only hitters on the player layer trigger the screen shake.
            DoExplode(hitter.layer == Layer.Player);
            return false;
        }
        else
        {
            if (OnHitEffect == eParticleEffect.DamageMetalCrate) //metal odd ball
            {
                SoundEffectManager.Instance.OnHitWreck();
                ParticleEffectManager.Instance.Play(eParticleEffect.DamageMetalCrate, hitPos, false);
            }
        }

        StartCoroutine(OnDamage());
        return false;
    }

    //------------------------------------------------------------------
    public void OnHitDrain()
    {
    }

    internal void DashExplode()
    {
        // Explodes without the player shake and blocks further hits.
        DoExplode(false);
        _hitMeta.CanBeHit = false;
    }
}
