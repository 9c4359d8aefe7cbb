/*
 * Sequence action that finds a popup screen by name and sends it a RunTutorial message carrying
 * the run flag. It then fires Finished straight away without waiting for any reply from the
 * screen.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/Run Screen Tutorial")]
public class SequenceAction_RunScreenTutorial : Action
{
    [Property] public bool run = true;
    [Property] public string screenName = string.Empty;

    [Trigger]
    public Trigger Finished = new Trigger();

    [Entry]
    public void Process()
    {
        GameObject popupScreen = ScreenManager.Instance.FindPopup(screenName);
        popupScreen.SendMessage("RunTutorial", run);

        // Call out that we are finished.
        Finished.Invoke();
    }
}
