/*
 * Restarts every particle system on this object and its children each time it is enabled. All of
 * them are stopped and cleared at once, then played again one frame later.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    /// <summary>
    /// Filled in OnEnable so that the coroutine plays the same systems it stopped.
    /// </summary>
    private ParticleSystem[] systems;

    void OnEnable()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in systems)
        {
            ps.Stop(true);
            ps.Clear(true);
        }

        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        yield return null;
        foreach (var ps in systems)
        {
            ps.Play(true);
        }
    }
}
