/*
 * Opens a localized name prompt whose callback is SetPlayerName, then runs the base indicator.
 */
using UnityEngine;

public class TutorialStepName : TutorialStep {

    public override void PlayStep()
    {
        TextboxManager.instance.Open(Localization.Get("rumble_name"), MainMenu.instance.SetPlayerName);

        base.PlayStep();
    }
}
