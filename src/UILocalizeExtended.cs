using UnityEngine;

/// <summary>
/// Localises a label or sprite, wrapping the localised text in wrapString first.
/// </summary>
public class UILocalizeExtended : UILocalize
{
  bool started = false;
  public string wrapString = "{0}";

  public string value
  {
    set
    {
      if (!string.IsNullOrEmpty(value))
      {
        // wrapString must hold a {0}; e.g. "[{0}]" turns "Play" into "[Play]".
        value = string.Format(wrapString, value);
        
        UIWidget widget = GetComponent<UIWidget>();
        UILabel label = widget as UILabel;
        UISprite sprite = widget as UISprite;
        
        if (label != null)
        {
          // Save the normal text
          UIInput input = NGUITools.FindInParents<UIInput>(label.gameObject);
          // A label inside an input field gets the text as its placeholder, so typed input is not
          // replaced.
          if (input != null && input.label == label)
          {
            // input fields don't use localisation strings to feed back data on input fields
            input.defaultText = value;
          }
          else
          {
            label.text = value;
          }
        }
        else if (sprite != null)
        {
          // Romove the unused Sprite if it exists
          UIButton btn = NGUITools.FindInParents<UIButton>(sprite.gameObject);
          if (btn != null && btn.tweenTarget == sprite.gameObject) // only if the widget to be localized is actually the tweenTarget
          {
            // The button keeps the new sprite as its normal state; otherwise its hover tweens
            // would switch back to the old sprite.
            btn.normalSprite = value;
          }
          
          sprite.spriteName = value;
          sprite.MakePixelPerfect();
        }
      }
    }
  }
  
  void OnEnable()
  {
    // Localization is done through OnLocalize() instead
    if (started) OnLocalize();
  }
  
  void Start ()
  {
    started = true;
    OnLocalize();
  }
  
  void OnLocalize ()
  {
    // If no localization key has been specified, use the label's text as the key
    if (string.IsNullOrEmpty(key))
    {
      UILabel lbl = GetComponent<UILabel>();
      // The label's text becomes the key permanently, so later language changes look up the same
      // key.
      if (lbl != null) key = lbl.text;
    }
    
    // If we still don't have a key, leave the value as blank
    if (!string.IsNullOrEmpty(key)) value = Localization.Get(key, true);
  }
}
