/*
 * Controls a touch particle by real time, so it keeps running when Time.timeScale is changed.
 * StartDrag activates the object and starts looped play. EndDrag deactivates it and turns looping
 * off. When the pool spawns an instance, OnSpawned starts a coroutine that waits the particle's
 * start lifetime in real seconds and then despawns the instance from the touch effect pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TouchParticleIgnoreTimeScale : CacheObject
{
    ParticleSystem particle;

	void Awake()
    {
        // The ParticleSystem must be on the same object; the other methods use it without a check.
        particle = GetComponent<ParticleSystem>();
    }
    public void StartDrag()
    {
        if((SelfObject.activeSelf == false))
            SelfObject.SetActive(true);
   
        // An already playing particle is left alone, so calling this every frame does not restart
        // it.
        if (particle.isPlaying)
            return;
        else
        {
            particle.loop = true;
            particle.Play();
        }
    }
    public void EndDrag()
    {
        // The object is deactivated first, and looping is switched off only if the particle was
        // playing.
        if(SelfObject.activeSelf == true)
            SelfObject.SetActive(false);

        if (particle.isPlaying == false)
            return;
        else
        {
            particle.loop = false;
        }        
    }
    //PoolManager OnSpawned 호출
    public void OnSpawned()
    {
        StartCoroutine(TimedDespawn());
    }

    IEnumerator TimedDespawn()
    {
           // Real seconds are used so a zero timeScale does not hold the effect. A startLifetime
           // of 1.5 despawns it 1.5 real seconds after spawning.
           yield return WaitForRealSeconds(particle.startLifetime);
        // The IsSpawned check skips instances already returned to the pool.
        if(PoolManager.Pools[TouchEffectManager.POOL_NAME].IsSpawned(this.transform))
        {
            PoolManager.Pools[TouchEffectManager.POOL_NAME].Despawn(this.transform);
        }
    }

    IEnumerator WaitForRealSeconds(float _time)
    {
        float start = Time.realtimeSinceStartup;
        // Polls once per frame until the unscaled clock passes the deadline.
        while (Time.realtimeSinceStartup < start + _time)
        {
            yield return null;
        }
    }
}
