/*
 * Plays a chain of tints on a UIWidget, each step blending from the previous color to its tintTo
 * over its duration.
 */
using UnityEngine;

public class TintAnimation : MonoBehaviour
{
    [System.Serializable]
    public class TintAnimData
    {
        public float duration;
        public Color tintTo;
    }

    public TintAnimData[] tintAnimData;

    public UIWidget target;

    /// <summary>
    /// -1 means idle; Animate sets 0 and Update advances it through tintAnimData until it runs past
    /// the end.
    /// </summary>
    private int animIdx = -1;
    private float animStartTime;
    private Color startColor;

    public void Animate()
    {
        animIdx = 0;
        animStartTime = Time.time;
        startColor = target.color;
    }

    void Update()
    {
        if (animIdx >= 0)
        {
            TintAnimData anim = tintAnimData[animIdx];

            float t = (Time.time - animStartTime) / anim.duration;
            bool doSwitch = false;
            // Clamping makes each step's last frame land exactly on tintTo, which becomes the next
            // step's start color; time beyond the duration is not carried into the next step.
            if (t >= 1.0f)
            {
                t = 1.0f;
                doSwitch = true;
            }

            target.color = Color.Lerp(startColor, anim.tintTo, t);

            if (doSwitch)
            {
                animStartTime = Time.time;
                ++animIdx;
                startColor = anim.tintTo;
                if (animIdx >= tintAnimData.Length)
                {
                    animIdx = -1;
                }
            }
        }
    }
}
