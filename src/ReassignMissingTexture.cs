/*
 * Also runs in the editor; gives a UITexture on this object the assigned fallback texture when its
 * own texture is empty, and leaves a set texture alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReassignMissingTexture : MonoBehaviour
{
    public Texture texture;

    void Awake()
    {
        UITexture ut = gameObject.GetComponent<UITexture>();
        if (ut != null) {
            if (ut.mainTexture == null) {
                ut.mainTexture = texture;
            }
        }
    }
}
