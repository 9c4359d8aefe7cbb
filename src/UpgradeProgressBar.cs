/*
 * Builds a star-row upgrade bar from cloned star sprites and drives up to four layered
 * ClippedProgressBar children. Awake looks up the required "progressOnEntry" bar and the optional
 * "updatedProgress", "nextUpgradeFill" and "nextUpgradeBorder" bars by child name. SetMetadata
 * rebuilds the rows for the character's star count, resizes every panel's clip area to the new row
 * and recenters the bar; SetValue, ShowUpgrade and SetNextUpgrade then set values on the bars.
 * UpdateProgressBar expects an "emptyBar" child holding a "star" template.
 */
using System;
using UnityEngine;

public class UpgradeProgressBar : MonoBehaviour 
{
    public float minScale = 1f;
    public float maxScale = 2f;

	private CharacterDB.MetaData metadata;
    private ClippedProgressBar progressOnEntry;
    private ClippedProgressBar updatedProgress;
    private ClippedProgressBar nextUpgrade;
    private ClippedProgressBar nextUpgradeBorder;

    /// <summary>
    /// Captured in Awake; UpdateProgressBar offsets from it each time, so repeated rebuilds do not
    /// drift.
    /// </summary>
    private Vector3 originalPosition;

    public void SetMetadata(CharacterDB.MetaData md)
    {
        metadata = md;
        UpdateProgressBar(metadata.numUpgradeStars);
    }

	public void SetValue(float val)
	{
		// The entry bar jumps to the value, and the updated bar, if present, is set to match so
		// both start level before ShowUpgrade animates one of them.
		progressOnEntry.SetValueImmediate(val);
        if (updatedProgress != null) 
        {
			updatedProgress.SetValueImmediate(val);
        }
	}

	public void ShowUpgrade(float newVal, EB.Action animCompleteCb)
    {
        // Without the optional updatedProgress child the entry bar animates instead.
        ClippedProgressBar bar = updatedProgress != null ? updatedProgress : progressOnEntry;
        bar.SetValueAnimated(newVal, EB.SafeAction.Wrap(this, () => {
            if(animCompleteCb != null) 
            {
                animCompleteCb();
            }
        }));
    }

    public void SetNextUpgrade(float val)
    {
        if(nextUpgrade != null)
        {
            // Two pixels' worth of value: the fill stops just below val and the border reaches
            // just above it, so a thin border shows at the fill's edge.
            float offset = nextUpgrade.GetValuePerPixel() * 2f;
            nextUpgrade.SetValueImmediate(val - offset);
            nextUpgradeBorder.SetValueImmediate(val + offset);
        }
    }

    void Awake()
    {
        originalPosition = transform.localPosition;

        GameObject childObj = EB.Util.GetObjectExactMatch(gameObject, "progressOnEntry");
        progressOnEntry = EB.Util.FindComponent<ClippedProgressBar>(childObj);

        childObj = EB.Util.GetObjectExactMatch(gameObject, "updatedProgress");
        if(childObj != null)
        {
            updatedProgress = EB.Util.FindComponent<ClippedProgressBar>(childObj);
        }

        childObj = EB.Util.GetObjectExactMatch(gameObject, "nextUpgradeFill");
        if(childObj != null)
        {
            nextUpgrade = EB.Util.FindComponent<ClippedProgressBar>(childObj);
        }

        childObj = EB.Util.GetObjectExactMatch(gameObject, "nextUpgradeBorder");
        if(childObj != null)
        {
            nextUpgradeBorder = EB.Util.FindComponent<ClippedProgressBar>(childObj);
        }
    }

    /// <summary>
    /// The star scale falls from maxScale to minScale as the count goes from 5 to 10, then is cut
    /// by 10 percent. With minScale 1 and maxScale 2: 5 or fewer stars give 2 × 0.9 = 1.8; 8 stars
    /// give 2 - 0.6 = 1.4, so 1.26; 10 or more give 0.9.
    /// </summary>
    public void UpdateProgressBar(int stars)
    {
        int numStars = stars;
        int starBreak = 5;
        int amtOver = numStars - starBreak;
        float scaleDiff = maxScale - minScale;
        float starScale = maxScale - ((float)amtOver / starBreak) * scaleDiff;
        starScale = Mathf.Clamp(starScale, minScale, maxScale);
        starScale *= 0.9f;
        GameObject emptyBarObj = EB.Util.GetObjectExactMatch(gameObject, "emptyBar");
        RemoveClones(emptyBarObj);
        
        // Fetched before DuplicateChild hides this template; its unscaled height sets the clip
        // center below.
        GameObject starObj = EB.Util.GetObjectExactMatch(emptyBarObj, "star");        
        Vector2 newClipSize = DuplicateChild(emptyBarObj, "star", numStars, starScale);

        GameObject progressObj = progressOnEntry.gameObject;
        GameObject artContainer = EB.Util.GetObjectExactMatch(progressObj, "artContainer");
        RemoveClones(artContainer);
        DuplicateChild(artContainer, "star", numStars, starScale);

        if(updatedProgress != null)
        {
            progressObj = updatedProgress.gameObject;
            artContainer = EB.Util.GetObjectExactMatch(progressObj, "artContainer");
            RemoveClones(artContainer);
            DuplicateChild(artContainer, "star", numStars, starScale);
        }

        if(nextUpgrade != null)
        {
            progressObj = nextUpgrade.gameObject;
            artContainer = EB.Util.GetObjectExactMatch(progressObj, "artContainer");
            RemoveClones(artContainer);
            DuplicateChild(artContainer, "star", numStars, starScale);
        }

        if(nextUpgradeBorder != null)
        {
            progressObj = nextUpgradeBorder.gameObject;
            artContainer = EB.Util.GetObjectExactMatch(progressObj, "artContainer");
            RemoveClones(artContainer);
            DuplicateChild(artContainer, "star", numStars, starScale);
        }

        Vector3 pos = originalPosition;
        // Shifts left by half the row width so the row stays centered on the original position.
        pos.x -= newClipSize.x / 2;
        transform.localPosition = pos;

        foreach(UIPanel panel in EB.Util.FindAllComponents<UIPanel>(gameObject))
        {
            // An NGUI clip range holds the center in x, y and the size in z, w: a center at half
            // the width covers x from 0 to the row's right edge, and y sits half a template star
            // below the origin.
            Vector4 clipRange = panel.clipRange;
            clipRange.z = newClipSize.x;
            clipRange.w = newClipSize.y;
            clipRange.x = newClipSize.x / 2;
            clipRange.y = -starObj.transform.localScale.y / 2;
            
            panel.clipRange = clipRange;
        }

        foreach(ClippedProgressBar progress in EB.Util.FindAllComponents<ClippedProgressBar>(gameObject))
        {
            // Runs after the panels change so each bar recomputes its fill against the new clip
            // size.
            progress.UpdateClipRange();
        }
    }

    /// <summary>
    /// Removes copies left by an earlier rebuild so stars are not stacked twice.
    /// </summary>
    void RemoveClones(GameObject container)
    {
        var objects = EB.Util.GetObjects(container, "(Clone)");
        foreach(var o in objects)
        {
            Destroy(o);
        }
    }

    /// <summary>
    /// Places count copies of the template side by side, each scaled by scale and stepped by the
    /// template width times scale, then hides the template. Returns the right edge and height of
    /// the last copy; with count 0 it returns the unscaled template's. Example: template at x 0,
    /// width 10, scale 1.8 puts 3 copies at 0, 18 and 36, and returns x 36 + 18 = 54.
    /// </summary>
    Vector2 DuplicateChild(GameObject container, string childName, int count, float scale)
    {
        GameObject child = EB.Util.GetObjectExactMatch(container, childName);
        float x = child.transform.localPosition.x + child.transform.localScale.x;
        float y = child.transform.localScale.y;
        for(int i = 0; i < count; ++i)
        {
            GameObject newObj = NGUITools.AddChild(container, child);
            Vector3 pos = child.transform.localPosition;
            Vector3 sc = child.transform.localScale * scale;
            pos.x += child.transform.localScale.x * scale * i;
            newObj.transform.localPosition = pos;
            newObj.transform.localScale = sc;
            x = newObj.transform.localPosition.x + newObj.transform.localScale.x;
            y = newObj.transform.localScale.y;
     
            newObj.SetActive(true);
        }
        child.active = false;
        return new Vector2(x, y);
    }
}
