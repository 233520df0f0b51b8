/*
 * Drives one shared modal dialog. ShowDialog clears the result flags, shows the screen and fills
 * either the standard layout for the given type or the verify layout; the button handlers later
 * set the flags. While the dialog is up, Show dims every other visible panel to 0.2 alpha,
 * restores them to 1 on hiding and puts back the hovered object. The Verify type answers
 * positively only after its buttons are pressed in the order held in requiredSteps.
 */
using UnityEngine;

public class DialogBox : Singleton<DialogBox> {

  public enum Type
  {
    Wait,
    Dismiss,
    Confirm,
    Video,
    Verify
  }

  public UIPanel dialogPanel;
  public GameObject panelObj;
  public GuiScreen dialogScreen;
  public UISprite boxSprite;
  public GameObject standardDialog;
  public GameObject verifyDialog;
  public GameObject buttonConfirmObj;
  public GameObject buttonCancelObj;
  public GameObject buttonDismissObj;
  public GameObject coinObj;
  public GameObject verifyButtonCancelObj;
  public GameObject confirmNormalObj;
  public GameObject confirmVideoObj;
  public UILabel buttonConfirmLabel;
  public UILabel buttonCancelLabel;
  public UILabel buttonDismissLabel;
  public UILabel buttonWatchVideoLabel;
  public UILabel titleMultiLabel;
  public UILabel messageLabel;
  public UILabel verifyTitleLabel;
  public UILabel verifyMessageLabel;
  public UILabel verifyButtonCancelLabel;

  /// <summary>
  /// dialogClicked marks that a choice was made, and dialogResponse is true only for a positive
  /// one. Hide counts as a negative choice.
  /// </summary>
  [HideInInspector]
  public bool dialogClicked = false;
  [HideInInspector]
  public bool dialogResponse = false;

  public float dialogFadeSpeed;

  public GameObject[] verifyButtons;
  public GameObject[] verifyIcons;
  /// <summary>
  /// These are indices into verifyButtons that must be pressed in order, and VerfiyButtonPressed
  /// expects exactly four of them. With {1,3,2,0}, the second button comes first.
  /// </summary>
  public int[] requiredSteps = new int[4]{1,3,2,0};
  private int stepIndex;


  GameObject previousHoveredObject;

  public void Hide()
  {
    Show(false);

    dialogClicked = true;
    dialogResponse = false;
  }

  public void Show(bool show = true)
  {
    // A repeated show call during the fade-in shows the screen again, because the transition has
    // not reached 1 yet.
    if(show && (dialogScreen.screenTransition.currentAnimationValue < 1.0f || !panelObj.activeSelf))
    {
      coinObj.SetActive(false);

      previousHoveredObject = UICamera.hoveredObject;

      GUIManager.Instance.ShowScreen(dialogScreen, true);
    }
    else if(!show && dialogScreen.screenTransition.currentAnimationValue > 0.0f)
    {
      GUIManager.Instance.ShowScreen(dialogScreen, false);

      // Hover is not restored while on the title screen.
      if (GameStateManager.currentGameState != GameState.TitleScreen)
        UICamera.hoveredObject = previousHoveredObject;

    }

    UIPanel[] panels = NGUITools.FindActive<UIPanel>();
    for (int i = 0; i < panels.Length; ++i)
    {
      // Panels already at zero alpha are skipped, so closing the dialog does not reveal hidden
      // panels.
      if(panels[i] != dialogPanel && panels[i].alpha > 0.0f)
        TweenAlpha.Begin(panels[i].gameObject, dialogScreen.screenTransition.duration, show ? 0.2f : 1.0f);
    }
  }

  public void ShowDialog (Type type, string title, string message, string buttonPositive = "OK", string buttonNegative = "Cancel", bool showCoins = false)
  {
    dialogClicked = false;
    dialogResponse = false;
    Show();
    if(type != Type.Verify)
    {
      standardDialog.SetActive(true);
      verifyDialog.SetActive(false);
      titleMultiLabel.text = title;
      messageLabel.text = message;
      buttonCancelLabel.text = buttonNegative;
      buttonConfirmObj.SetActive(false);
      buttonCancelObj.SetActive(false);
      buttonDismissObj.SetActive(false);
      confirmNormalObj.SetActive(false);
      confirmVideoObj.SetActive(false);
      // A Wait dialog has no buttons, so the box's bottom edge sits at -40 instead of the -110
      // used for types with buttons.
      boxSprite.bottomAnchor.absolute = (type == Type.Wait ? -40 : -110);
      switch (type)
      {
      case Type.Dismiss:
        buttonDismissObj.SetActive(true);
        buttonDismissLabel.text = buttonPositive;
        break;
        
      case Type.Confirm:
        buttonConfirmObj.SetActive(true);
        buttonCancelObj.SetActive(true);
        confirmNormalObj.SetActive(true);
        buttonConfirmLabel.text = buttonPositive;
        break;

      case Type.Video:
        buttonConfirmObj.SetActive(true);
        buttonCancelObj.SetActive(true);
        confirmVideoObj.SetActive(true);
        buttonWatchVideoLabel.text = string.Format("        {0}", buttonPositive);
        break;
      }
    }
    else
    {
      standardDialog.SetActive(false);
      verifyDialog.SetActive(true);
      verifyTitleLabel.text = title;
      verifyMessageLabel.text = message;
      verifyButtonCancelLabel.text = buttonNegative;

      // Restarts the sequence and makes every button and icon fully opaque at once, since the
      // duration is zero.
      stepIndex = 0;
      for(int i = 0; i < verifyButtons.Length; ++i)
        TweenAlpha.Begin(verifyButtons[i], 0f, 1.0f);
      for(int i = 0; i < verifyIcons.Length; ++i)
        TweenAlpha.Begin(verifyIcons[i], 0f, 1.0f);
    }

    if (showCoins)
      coinObj.SetActive(true);
  }

  public void ResponsePositive()
  {
    dialogClicked = true;
    dialogResponse = true;
  }

  public void ResponseNegative()
  {
    dialogClicked = true;
    dialogResponse = false;
  }

  public void VerfiyButtonPressed (GameObject pressedButton)
  {
    int pressedIndex = -1;
    // If several entries match, the last one wins, and an unknown object is ignored.
    for (int i = 0; i < verifyButtons.Length; ++i)
    {
      if(verifyButtons[i] == pressedButton)
        pressedIndex = i;
    }
    if(pressedIndex == -1)
      return;

    if(pressedIndex == requiredSteps[stepIndex])
    {
      // The first three correct presses tick and the fourth plays the end sound. A wrong press
      // resets all icons and progress; with {1,3,2,0}, pressing 1, 3, 0 resets on the third press.
      if(stepIndex < 3)
        AudioManager.Instance.PlaySound("CountdownTick");
      TweenAlpha.Begin(verifyIcons[pressedIndex], 0.2f, 0.2f);
      stepIndex++;
    }
    else
    {
      AudioManager.Instance.PlaySound("UI Back");
      for (int i = 0; i < verifyIcons.Length; ++i)
        TweenAlpha.Begin(verifyIcons[i], 0.2f, 1f);
      stepIndex = 0;
    }
    
    if(stepIndex >= 4)
    {
      AudioManager.Instance.PlaySound("EndScore");
      stepIndex = 0;
      ResponsePositive();
    }
  }
}
