/*
 * Fades the attached Light's intensity linearly from its starting value to finalIntensity over
 * duration seconds. An optional delay keeps the light switched off before the fade begins, and
 * once the fade completes the GameObject can destroy itself.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class CFX_LightIntensityFade : MonoBehaviour
{
    public float delay = 0.0f;
    public float duration = 1.0F;
    public float finalIntensity = 0.0F;

    private float baseIntensity = 1.0F;
    public bool autodestruct = false;
    private float lifetime = 0.0F;

    // Use this for initialization
    void Start()
    {
        baseIntensity = light.intensity;
        if (delay > 0)
            light.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (delay > 0)
        {
            delay -= Time.deltaTime;
            // The light turns back on in the frame the delay runs out, but because of the return
            // the fade starts only in the next frame.
            if (delay <= 0)
                light.enabled = true;

            return;
        }

        if ((lifetime / duration) < 1.0F)
        {
            light.intensity = Mathf.Lerp(baseIntensity, finalIntensity, lifetime / duration);
            lifetime += Time.deltaTime;
        }
        else if (autodestruct)
        {
            Object.Destroy(gameObject);
        }
    }
}
