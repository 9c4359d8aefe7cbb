/*
 * Fits three-part background art to the measured width of a label. Resize runs once, on the first
 * Update after Start, and can be called again when the text changes; only right-pivoted labels
 * move the art.
 */
using UnityEngine;

public class ResizeForText : MonoBehaviour
{

    public UILabel text;
    public GameObject artLeft;
    public GameObject artStretch;
    public GameObject artRight;
    private int framesToDelay;

    public void Resize()
    {
        int textLength = Mathf.CeilToInt(EB.UIUtils.GetLabelTextSize(text).x);

        int anchor = 0;
        switch (text.pivot)
        {
        case UIWidget.Pivot.TopRight:
        case UIWidget.Pivot.Right:
        case UIWidget.Pivot.BottomRight:
            anchor = -1;
            break;
        case UIWidget.Pivot.TopLeft:
        case UIWidget.Pivot.Left:
        case UIWidget.Pivot.BottomLeft:
            anchor = 1;
            break;
        }

        // The text extends leftward from its pivot: with width 120, label x 0 and right art x -10,
        // the stretch piece is scaled to 110 and the left cap placed at -120.
        if (anchor == -1)
        {
            float offset = text.transform.localPosition.x - artRight.transform.localPosition.x;
            Vector3 artScale = artStretch.transform.localScale;
            artScale.x = textLength - offset;
            artStretch.transform.localScale = artScale;

            Vector3 artPos = artLeft.transform.localPosition;
            artPos.x = text.transform.localPosition.x - textLength;
            artLeft.transform.localPosition = artPos;
        }
    }

    void Start()
    {
        framesToDelay = 1;
    }

    void Update()
    {
        // Counts down to zero once; after that Update does nothing and Resize must be called
        // directly.
        if (framesToDelay > 0)
        {
            framesToDelay -= 1;
            if (framesToDelay == 0)
            {
                Resize();
            }
        }
    }
}
