/*
 * Polls every particle system on this object and its children once per frame and destroys the
 * GameObject when none is alive. ALIVE stays true while waiting and turns false for one frame
 * before the destroy.
 */
using UnityEngine;
using System.Collections;

public class ParticleSystemAutoDestroy : MonoBehaviour
{

    public bool ALIVE
    {
        get; set;
    }
    
    ParticleSystem[] m_Particles;

    IEnumerator Start()
    {
        m_Particles = GetComponentsInChildren<ParticleSystem>();
        if (m_Particles != null)
        {            
            // Starts at 1 so the loop body runs at least once; with no particle systems it ends
            // after a single frame.
            int particleAliveCount = 1;
            while(particleAliveCount != 0)
            {
                ALIVE = true;
                particleAliveCount = 0;

                for (int i = 0; i < m_Particles.Length; i++)
                {
                    if (m_Particles[i].IsAlive())
                    {
                        particleAliveCount++;
                    }
                }

                yield return null;
            }
        }

        ALIVE = false;
        
        yield return null;
        GameObject.Destroy(this.gameObject);
    }
}
