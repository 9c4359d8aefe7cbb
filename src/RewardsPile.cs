/*
 * Reveals a pile of reward sprites one at a time, lowest first, and trims the pile to fit a rank
 * position. Awake gathers and hides every UISprite under this object and sorts them into the queue
 * that Update pops from after StartPoppingIn. SetPosition moves the pile and destroys queued
 * sprites that would sit below zero; sprites already shown have left the queue and are not
 * checked.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class RewardsPile : MonoBehaviour
{
    public float[] yLocationByRank;

    /// <summary>
    /// Holds only sprites still hidden; Update removes each one as it is shown.
    /// </summary>
    private List<UISprite> pile;
    public float timeToPopIn = 0.1f;
    /// <summary>
    /// Starts at zero, so the first sprite appears on the first frame after StartPoppingIn and
    /// later ones every timeToPopIn seconds.
    /// </summary>
    private float timeToNextPopIn;
    bool isPoppingIn;

    public void StartPoppingIn()
    {
        isPoppingIn = true;
    }

    public void SetPosition( int pos )
    {
        // An out-of-range rank leaves both position and pile unchanged.
        if ( pos < 0 || pos >= yLocationByRank.Length )
        {
            return;
        }

        Transform t = gameObject.transform;
        Vector3 pilePos = t.localPosition;
        pilePos.y = yLocationByRank[pos];
        t.localPosition = pilePos;

        List<UISprite> removes = new List<UISprite>();
        foreach( UISprite sprite in pile )
        {
            // Example: pile moved to y -20 and a sprite at local y 15 gives -5, so that sprite is
            // destroyed.
            float y = sprite.transform.localPosition.y + pilePos.y;
            if ( y < 0f )
            {
                removes.Add(sprite);
            }
        }
        EB.Debug.Log( "Removing " + removes.Count + " elements from the pile ..." );
        foreach( UISprite sprite in removes )
        {
            pile.Remove(sprite);
            Destroy( sprite.gameObject );
        }
    }

    void Awake()
    {
        UISprite[] sprites = EB.Util.FindAllComponents<UISprite>(gameObject);
        pile = sprites.ToList();
        pile.Sort(SpriteComparison);
        foreach( UISprite sprite in pile )
        {
            sprite.enabled = false;
        }
    }

    void Update()
    {
        if ( isPoppingIn )
        {
            timeToNextPopIn -= Time.deltaTime;
            if ( timeToNextPopIn <= 0f )
            {
                // Stops if the queue was emptied, for instance by SetPosition, before the next
                // pop.
                if ( pile.Count < 1 )
                {
                    isPoppingIn = false;
                    return;
                }
                UISprite sprite = pile[0];
                pile.RemoveAt(0);
                sprite.enabled = true;
                timeToNextPopIn = timeToPopIn;
                if ( pile.Count < 1 )
                {
                    isPoppingIn = false;
                }
            }
        }
    }

    /// <summary>
    /// Orders by ascending local y, so lower sprites pop in first; equal heights compare as 0.
    /// </summary>
    int SpriteComparison(UISprite a, UISprite b)
    {
        float d = a.transform.localPosition.y - b.transform.localPosition.y;
        if ( d < 0f )
        {
            return -1;
        }
        else if ( d > 0f )
        {
            return 1;
        }
        return 0;
    }
}
