/*
 * Sets off a group of firework objects when the object named 轮胎_R enters this object's 2D trigger.
 * It removes them four seconds later and plays one of three firework sounds picked at random.
 * Start has to run first so that the particle-system array (the same length as _firework) and the
 * collider reference exist.
 */
using UnityEngine;
using System.Collections;

public class FireworksEvent : MonoBehaviour
{
    public GameObject[] _firework;
    private ParticleSystem[] m_particleSystem;
    private Collider2D m_colldier;

    // Use this for initialization
    void Start()
    {
        m_particleSystem = new ParticleSystem[_firework.Length];
        m_colldier = GetComponent<Collider2D>();

        // Each entry in _firework needs a ParticleSystem component. The array is used for its
        // length in the trigger handler.
        for (int i = 0; i < _firework.Length; i++)
        {
            m_particleSystem[i] = _firework[i].GetComponent<ParticleSystem>();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "轮胎_R")
        {
            for (int i = 0; i < m_particleSystem.Length; i++)
            {
                _firework[i].SetActive(true);
                // Disabling this object's own collider keeps later tire entries from restarting
                // the show. This happens only when at least one firework is assigned.
                m_colldier.enabled = false;
            }
            StartCoroutine(IE_DestroyFirework());
            FireworksAudio();
        }
    }

    IEnumerator IE_DestroyFirework()
    {
        // The objects are destroyed rather than hidden, so the effect can't be replayed.
        yield return new WaitForSeconds(4f);
        for (int i = 0; i < _firework.Length; i++)
        {
            Destroy(_firework[i]);
        }
    }

    private void FireworksAudio()
    {
        // The integer overload excludes the upper bound, so randomValue is 0, 1 or 2, and exactly
        // one sound plays.
        int randomValue = Random.Range(0, 3);
        if (randomValue == 0)
        {
            App.MgrAudio.MultPlay("fireworks_1", 1.0f, 1.0f);
        }

        if (randomValue == 1)
        {
            App.MgrAudio.MultPlay("fireworks_2", 1.0f, 1.0f);
        }

        if (randomValue == 2)
        {
            App.MgrAudio.MultPlay("fireworks_3", 1.0f, 1.0f);
        }
    }
}
