using System;
using System.Collections.Generic;
using UnityEngine;
using EB;
using EB.Sparx;
using Debug = EB.Debug;
public class GachaTableItem : MonoBehaviour
{
    /// <summary>
    /// This colour is excluded from serialization, so it starts as black on every load and is
    /// captured from the prefab at runtime.
    /// </summary>
    [NonSerialized]
    private Color btnDefaultColor = Color.black; // Stores the default color of the free "on" button instance (it's hue-shifted red so need to know)

    public enum Selection
    {
        SelectedHard,
        SelectedSoft,
        SelectedFree,
        Unselected
    }
    public List<UIWidget> tintableElements;
    public List<GameObject> tokenPrefabs; // To load prefab based on table data
    public GachaUI gachaUI;
    public Color highlightedTileBgColor;
    public Color highlightedInnerBgColor;
    public Color highlightedBgOverlayColor;
    public Color highlightedStarburstColor;

    private Selection _selected;
    public GachaManager.GachaTable table { get; private set; } // Only exists when table item data available
    /// <summary>
    /// Free draws take precedence. The free button shows only when the count is above 0, and the
    /// cost buttons are hidden in that case.
    /// </summary>
    public bool IsFree { get { return (int)numFreeSpins > 0; } }
    /// <summary>
    /// This dereferences table, so it must only be read after a null check on table.
    /// </summary>
    public bool IsLocked { get { return Profile.Instance.Level < (int)table.minLevel; } }
    public bool CanPaySoft { get { return table != null && (int)table.softCost > 0; } }
    public bool CanPayHard { get { return table != null && (int)table.hardCost > 0; } }
    public Selection Selected
    {
        get
        {
            return _selected; 
        }
        set
        {
            Debug.Log("GachaTableItem > Selected > " + value);
            _selected = value;

            // Any payment choice (hard, soft or free) counts as highlighted, and only Unselected
            // clears it.
            bool highlightTable = (_selected != Selection.Unselected);
            Rotate(highlightTable);
            
            if (highlightTable && gachaUI != null)
            {
                // This is only reported on highlight, so gachaUI is never told when a tile is
                // deselected.
                gachaUI.SetSelectedTable(this);
            }

            // Apply any color changes based on highlight state
            tileBgLerp.startPoint = tileBg.color;
            tileBgLerp.endPoint = highlightTable ? highlightedTileBgColor : unhighlightedTileBgColor;
            tileBgLerp.animationDuration = Tuning.Instance.Gacha_Table_ColorBlendTime;
            tileBgLerp.BeginAnimation();
            innerBgLerp.startPoint= innerBg.color;
            innerBgLerp.endPoint= highlightTable ? highlightedInnerBgColor : unhighlightedInnerBgColor;
            innerBgLerp.animationDuration = Tuning.Instance.Gacha_Table_ColorBlendTime;
            innerBgLerp.BeginAnimation();
            bgOverlayLerp.startPoint = bgOverlay.color;
            bgOverlayLerp.endPoint = highlightTable ? highlightedBgOverlayColor : unhighlightedBgOverlayColor;
            bgOverlayLerp.animationDuration = Tuning.Instance.Gacha_Table_ColorBlendTime;
            bgOverlayLerp.BeginAnimation();

            // Only make starburst widget colors transition if they exist (null if table is advertising)
            if (starburstColorLerps != null && table != null)
            {
                foreach (LerpColorAnimation lerp in starburstColorLerps)
                {
                    lerp.startPoint = lerp.gameObject.GetComponent<UIWidget>().color;
                    // On unhighlight the starbursts return to the table tint rather than a stored
                    // colour, which matches what TintElements applied.
                    lerp.endPoint = highlightTable ? highlightedStarburstColor : table.tint;
                    lerp.animationDuration = Tuning.Instance.Gacha_Table_ColorBlendTime;
                    lerp.BeginAnimation();
                }
            }
        }
    }

    private bool isInteractive = true;
    private SafeInt numFreeSpins = 0;
    private GameObject inactiveLayout;
    private GameObject lockedLayout;
    private GameObject singleButtonLayout;
    private GameObject dualButtonLayout; 
    private GameObject activeLayout;
    private GameObject tokenInstance;
    private GameObject advertTab;
    private UIWidget tileBg;
    private LerpColorAnimation tileBgLerp;
    private UIWidget innerBg;
    private LerpColorAnimation innerBgLerp;
    private UIWidget bgOverlay;
    private LerpColorAnimation bgOverlayLerp;
    private LerpColorAnimation[] starburstColorLerps;
    private GameObject hardCurrencyBtn;
    private ButtonScript hardBtnScript;
    private GameObject freeCurrencyBtn;
    private ButtonScript freeBtnScript;
    private GameObject softCurrencyBtn;
    private ButtonScript softBtnScript;
    private RotateAtSpeed glowRotator;
    private RotateAtSpeed tokenRotator;
    private GameObject spinCounter;
    private UILabel spinCounterLabel;
    private UILabel multiplierLabel;
    private UIWidget freeBtnWidget;
    private UILabel advertTabLine1;
    private UILabel advertTabLine2;
    private Color advertTabColor;
    // Color of default/unhighlighted background of tile; assigned on awake to preserve the color from prefab editing
    private Color unhighlightedTileBgColor;
    private Color unhighlightedInnerBgColor;
    private Color unhighlightedBgOverlayColor;
    private Vector3 defaultMultiplierLabelSize = Vector3.zero; // Grab default label size, because resizing may modify it, but we want to scale back to default size

    private UITutorialArrow tutorialArrow;

    private Quaternion initialTokenRotation;
    private bool isTokenRotating;

    void Awake()
    {
        GameObject sharedWidget = Util.GetObjectExactMatch(gameObject, "Shared");
        inactiveLayout = Util.GetObjectExactMatch(gameObject, "InactiveLayout");
        singleButtonLayout = Util.GetObjectExactMatch(gameObject, "SingleButtonLayout");
        dualButtonLayout = Util.GetObjectExactMatch(gameObject, "DualButtonLayout");
        lockedLayout = Util.GetObjectExactMatch(gameObject, "LockedLayout");
        // NOTE: Only assign tiled sprite color, which should be left blank for sake of compositing shared background colors with tinted layers on top
        GameObject tiledSprite = Util.GetObjectExactMatch(sharedWidget, "TiledSprite");
        UIWidget widget = Util.FindComponent<UIWidget>(tiledSprite);
        unhighlightedTileBgColor = widget.color;
        tileBg = widget;
        tileBgLerp = Util.FindComponent<LerpColorAnimation>(tiledSprite);

        GameObject innerBackground = Util.GetObjectExactMatch(sharedWidget, "InnerBackground");
        widget = Util.FindComponent<UIWidget>(innerBackground);
        unhighlightedInnerBgColor = widget.color;
        innerBg = widget;
        innerBgLerp = Util.FindComponent<LerpColorAnimation>(innerBackground);

        GameObject bgOverlayObj = Util.GetObjectExactMatch(sharedWidget, "BackgroundOverlay");
        widget = Util.FindComponent<UIWidget>(bgOverlayObj);
        unhighlightedBgOverlayColor = widget.color;
        bgOverlay = widget;
        bgOverlayLerp = Util.FindComponent<LerpColorAnimation>(bgOverlayObj);

        // Get references to common elements
        spinCounter = Util.GetObjectExactMatch(sharedWidget, "Count");
        spinCounterLabel = Util.FindComponent<UILabel>(spinCounter);

        tutorialArrow = Util.FindComponent<UITutorialArrow>(singleButtonLayout);

        // Only show the 'advert' tab if it is shared on table item and not disabled in inspector
        advertTab = Util.GetObjectExactMatch(sharedWidget, "Tab");
        if (advertTab != null)
        {
            // Line1 and Line2 are expected under Tab whenever Tab exists, since GetComponent is
            // called on them without a null check.
            advertTabLine1 = Util.GetObjectExactMatch(advertTab, "Line1").GetComponent<UILabel>();
            advertTabLine2 = Util.GetObjectExactMatch(advertTab, "Line2").GetComponent<UILabel>();
        }
    }

    void Update()
    {
        if(_selected != Selection.Unselected)
        {
            // Only want token to stop rotating if a popup other than GachaUI with a fader is on top of the stack

            if(isTokenRotating && tokenRotator != null)
            {
                EB.Collections.Stack<ScreenManager.PopupInfo> popupStack = ScreenManager.Instance.GetPopupStack();
                ScreenManager.PopupInfo popupStackTop = popupStack.Peek();
                bool tableShouldRotate = true;
                // Only a fading popup that is not GachaUI itself pauses the spin, and the token
                // snaps back to its prefab rotation so it does not resume from an odd angle.
                if (popupStackTop.name != "GachaUI" && popupStackTop.fader)
                {
                    tableShouldRotate = false;
                }
                tokenRotator.enabled = tableShouldRotate;
                if(!tableShouldRotate)
                {
                    tokenRotator.transform.localRotation = initialTokenRotation;
                }
            }
        }
    }

    public void SetData(GachaManager.GachaTable tableInfo, int freeSpins) 
    {
        table = tableInfo;
        numFreeSpins = freeSpins;
        spinCounter.SetActive((int)numFreeSpins > 0);
        spinCounterLabel.text = numFreeSpins.ToString();
        if (table != null)
        {
            tutorialArrow.ReregisterArrow("gacha_spin_" + table.tableID);
        }
        // The steps run in order. ShowActiveLayout picks activeLayout, LoadToken places the token
        // inside it, and UpdateActiveDisplay then wires buttons and the rotator from that layout
        // and token.
        ShowActiveLayout();
        LoadToken();
        TintElements();
        UpdateActiveDisplay();

        // Setting Selected runs the setter, which stops rotation and fades colours back to their
        // unhighlighted values.
        Selected = Selection.Unselected;

        SetInteractive(true);
    }

    public void SetTabData(string line1, string line2, Color color)
    {
        if (advertTab != null)
        {
            advertTab.SetActive(true);
            if (advertTabLine1 != null)
            {
                advertTabLine1.text = Localizer.GetString(line1);
                // Line2 is assigned whenever Line1 exists.
                advertTabLine2.text = Localizer.GetString(line2);
            }

            // Apply the new color directly, without animating
            UIUtils.ApplyTints(advertTab, "BG", color);
        }
    }

    public void SetInteractive(bool interactive)
    {
        isInteractive = interactive;
        if (hardBtnScript != null)
        {
            hardBtnScript.SetEnabled(isInteractive);
        }
        if (softBtnScript != null)
        {
            softBtnScript.SetEnabled(isInteractive);
        }
        if (freeBtnScript != null)
        {
            freeBtnScript.SetEnabled(isInteractive);   // Handle free button based on active state...
            // The value 0.784313738 is 200/255, a light grey applied when the free button is
            // disabled.
            Color disabledColor = new Color(0.784313738f, 0.784313738f, 0.784313738f, 1f);
            freeBtnWidget.color = isInteractive ? btnDefaultColor : disabledColor;
        }
    }

    // IMPORTANT: No NOT keep your completion callback, it must be responsible for cleaning itself up afterward!
    // Animate token insertion and "purchase"
    public void ScaleToken(bool scaleUp, EB.Action completionCb)
    {
        GameObject tokenContainer = Util.GetObjectExactMatch(activeLayout, "TokenContainer");
        var lerp = Util.FindComponent<LerpScaleAnimation>(tokenContainer);
        lerp.animationDuration = (scaleUp ? Tuning.Instance.Gacha_Token_ScaleUpTime : Tuning.Instance.Gacha_Token_ScaleDownTime);
        lerp.startPoint = (scaleUp ? Vector3.zero : Vector3.one);
        lerp.endPoint = (scaleUp ? Vector3.one : Vector3.zero);
        // The scale is set to the start point before activating so the container never shows a
        // frame at its old scale.
        lerp.transform.localScale = lerp.startPoint;
        tokenContainer.SetActive(true);
        EB.Action callback = null;
        // The callback removes itself after it runs, so one ScaleToken call fires completionCb
        // exactly once even though the lerp is reused by later calls.
        callback = SafeAction.Wrap(this, delegate()
        {
            // Hacky to ensure we produce the final scaled object state. Ditch if too slow, should not affect state.
            tokenContainer.SetActive(scaleUp);
            if (completionCb != null)
            {
                completionCb();
            }
            lerp.animationComplete -= callback;
        });
        lerp.animationComplete += callback;
        lerp.BeginAnimation();
    }

    public GameObject GetCurrentTokenPrefab()
    {
        // Prefabs are matched by name against the table's token, so the first prefab with that
        // name wins. The method returns null if no name matches.
        GameObject tokenPrefab = tokenPrefabs.Find(item => item.name == table.token);
        return tokenPrefab;
    }

    public void PrepareForSpin()
    {
        Rotate(false);
    }

    public void HandlePostSpin()
    {
        Rotate(true);
    }

    private void LoadToken()
    {
        if (table == null)
        {
            return;
        }

        if (tokenInstance != null)
        {
            // The old token must be destroyed before loading, or each SetData would add another
            // token under the container.
            Destroy(tokenInstance);    // NOTE: Consider taking note to NOT copy boardtoken direct children so this is avoided...
            tokenInstance = null;
        }

        GameObject layoutTokenContainer = Util.GetObjectExactMatch(activeLayout, "TokenContainer");
        if (layoutTokenContainer != null)
        {
            GameObject tokenPrefab = GetCurrentTokenPrefab();
            if (tokenPrefab != null)
            {
                tokenInstance = NGUITools.AddChild(layoutTokenContainer, tokenPrefab);
                // The prefab's own scale and rotation are copied onto the instance. That rotation
                // becomes the rest pose restored whenever spinning stops.
                tokenInstance.transform.localScale = tokenPrefab.transform.localScale;
                tokenInstance.transform.localRotation = tokenPrefab.transform.localRotation;
                initialTokenRotation = tokenInstance.transform.localRotation;
            }
            else
            {
                Debug.LogWarning("GachaTableItem > LoadToken > tokenPrefab not found for token: '" + table.token + "'");
            }
        }
    }

    private void TintElements()
    {
        if (table == null)
        {
            return; 
        }
        foreach (var uiWidget in tintableElements)
        {
            uiWidget.color = table.tint;
        }
    }

    // Handle buttons, labels and multi-layout widget
    private void UpdateActiveDisplay()
    {
        if(table != null)
        {
            // Handle free-spin button
            freeCurrencyBtn = Util.GetObjectExactMatch(activeLayout, "ButtonFree");
            if (freeCurrencyBtn != null)
            {
                freeCurrencyBtn.SetActive(IsFree);
                ButtonScript button = Util.FindComponent<ButtonScript>(freeCurrencyBtn);
                // Click handlers are added on every call and never removed, so each SetData stacks
                // another handler on the same button. They only set Selected, which is idempotent
                // for repeated clicks.
                button.onButtonClick += delegate (GameObject go)
                {
                    Debug.Log("GachaTableItem > freeCurrencyBtn > click - isInteractive:" + isInteractive + " IsFree:" + IsFree);
                    if (isInteractive && IsFree) { Selected = Selection.SelectedFree; }
                };

                freeBtnScript = button;
                GameObject backgroundGo = Util.GetObjectExactMatch(freeBtnScript.gameObject, "BackgroundArt");
                freeBtnWidget = Util.FindComponent<UIWidget>(backgroundGo);
                // Black doubles as "not yet captured". Reading the colour again after
                // SetInteractive(false) would store the grey disabled colour as the default.
                if (btnDefaultColor == Color.black) // Only set the default color once, otherwise we'll get a grey mismatch (since we change the button to grey when not interactive!)
                {
                    btnDefaultColor = freeBtnWidget.color;
                }
            }

            // Handle hard-currency button
            hardCurrencyBtn = Util.GetObjectExactMatch(activeLayout, "ButtonHard");
            if (hardCurrencyBtn != null)
            {
                hardCurrencyBtn.SetActive(!IsFree && CanPayHard);
                UILabel buttonLabel = Util.FindComponent<UILabel>(hardCurrencyBtn);
                if (buttonLabel != null)
                {
                    UIUtils.AssignTextAndResize(buttonLabel, table.hardCost.ToString(), buttonLabel.transform.localScale);
                }
                ButtonScript button = Util.FindComponent<ButtonScript>(hardCurrencyBtn);
                button.onButtonClick += delegate (GameObject go)
                {
                    Debug.Log("GachaTableItem > hardCurrencyBtn > click - isInteractive:" + isInteractive + " CanPayHard:" + CanPayHard);
                    if (isInteractive && CanPayHard) { Selected = Selection.SelectedHard; } 
                };

                hardBtnScript = button;
            }

            // Handle soft-currency button
            softCurrencyBtn = Util.GetObjectExactMatch(activeLayout, "ButtonSoft");
            if (softCurrencyBtn != null)
            {
                softCurrencyBtn.SetActive(!IsFree && CanPaySoft);
                UILabel buttonLabel = Util.FindComponent<UILabel>(softCurrencyBtn);
                if (buttonLabel != null)
                {
                    UIUtils.AssignTextAndResize(buttonLabel, table.softCost.ToString(), buttonLabel.transform.localScale);
                }
                ButtonScript button = Util.FindComponent<ButtonScript>(softCurrencyBtn);
                button.onButtonClick += delegate (GameObject go)
                {
                    Debug.Log("GachaTableItem > softCurrencyBtn > click - isInteractive:" + isInteractive + " CanPaySoft:" + CanPaySoft);
                    if (isInteractive && CanPaySoft) { Selected = Selection.SelectedSoft; }
                };
                softBtnScript = button;
            }

            // Handle lock display
            if (IsLocked)
            {
                GameObject lockObject = Util.GetObjectExactMatch(activeLayout, "ItemUnlocksAt");
                UILabel label = Util.FindComponent<UILabel>(lockObject);
                // The minimum level is inserted into a localised "unlocks at" format string.
                label.text = Localizer.Format("ID_UI_GACHA_UNLOCKS_AT", table.minLevel);
            }


            // Table name.
            GameObject nameObject = Util.GetObjectExactMatch(activeLayout, "ItemName");
            UIUtils.SetLabelContents(nameObject, table.name);

            // Loot multiplier
            // NOTE: Deferring to original label for translation; lookups and storage aren't worth it at this time...
            string multiplierText = Localizer.Format("ID_UI_GACHA_MULTIPLIER", table.multiplier);
            UIUtils.AssignTextAndResize(multiplierLabel, multiplierText, defaultMultiplierLabelSize);

            // Animate lerp starbursts in token-bg glow AND token (both containing the same animator component)
            GameObject starburstsContainer = Util.GetObjectExactMatch(activeLayout, "Starbursts");
            starburstColorLerps = Util.FindAllComponents<LerpColorAnimation>(starburstsContainer);

            // Rotate token glow
            GameObject tokenBgGlow = Util.GetObjectExactMatch(starburstsContainer, "TokenStarburstRotator");
            glowRotator = Util.FindComponent<RotateAtSpeed>(tokenBgGlow);

            // Rotate token model independently to create spin-bike effect
            tokenRotator = Util.FindComponent<RotateAtSpeed>(tokenInstance);
            // NOTE: Do NOT reference the 'transform' components in tokenInstance 
            // (else localRotation of initialTokenRotation updates for all tokenInstances!)
        }
    }

    public GameObject GetTokenInstance()
    {
        return tokenInstance;
    }

    private void ShowActiveLayout()
    {
        if (table == null)
        {
            inactiveLayout.SetActive(true);
            singleButtonLayout.SetActive(false);
            dualButtonLayout.SetActive(false);
            lockedLayout.SetActive(false);
        }
        else
        {         
            lockedLayout.SetActive(IsLocked);
            // A table is single-button when exactly one currency has a cost, or when it has free
            // draws; dual needs both costs and no free draws. Locked overrides all of these, and a
            // table with no costs and no free draws shows the inactive layout.
            singleButtonLayout.SetActive(!IsLocked && ((CanPayHard && !CanPaySoft) || (!CanPayHard && CanPaySoft) || IsFree));
            dualButtonLayout.SetActive(!IsLocked && (CanPayHard && CanPaySoft && !IsFree));
            inactiveLayout.SetActive(!IsLocked && !CanPayHard && !CanPaySoft && !IsFree);
        }

        // Walk layout to get a reference to active layout
        GameObject[] layouts = new[] { inactiveLayout, singleButtonLayout, dualButtonLayout, lockedLayout };
        foreach (var layout in layouts)
        {
            if (layout.activeSelf)
            {
                activeLayout = layout;
                break;
            }
        }
        // Multiplier is here to compact code a little bit; it is always the same regardless of layout and can be grabbed
        GameObject multiplierDisplay = Util.GetObjectExactMatch(activeLayout, "ItemMultiplier");
        if (multiplierDisplay != null)
        {
            multiplierLabel = Util.FindComponent<UILabel>(multiplierDisplay);
            // The label's scale is captured once, because AssignTextAndResize can change it, and
            // later resizes must start from the prefab size.
            if (defaultMultiplierLabelSize == Vector3.zero)
            {
                defaultMultiplierLabelSize = multiplierLabel.transform.localScale;
            }
        }        
    }

    // Any command to start or stop rotation; disables/enables script for starburst and token models
    private void Rotate(bool enable)
    {
        isTokenRotating = enable;
        if (glowRotator != null)
        {
            glowRotator.enabled = enable;
        }
        if (tokenRotator != null)
        {
            tokenRotator.enabled = enable;
            if(!enable)
            {
                tokenRotator.transform.localRotation = initialTokenRotation;
            }
        }
    }
}
