using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // if no particles are alive, delete particle obj
        if (!particleSystem.IsAlive(true))
        {
            // Passing true also counts child particle systems, so the object waits for them too.
            Object.Destroy(gameObject);
        }
    }
}
